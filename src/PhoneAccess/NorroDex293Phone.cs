using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System;
using System.Text;
using System.Globalization;
using ZalvoLix.PhoneAccess.NorroDex293;
using ZalvoLix.PhoneAccess.Data;
using ZalvoLix.Utils;


namespace ZalvoLix.PhoneAccess
{
	/// <summary>
	/// This class implements the IPhone interface and provides access to a NorroDex293-phone
	/// through a serial port.
	/// The interface to the phone differs between CTI and SLURP modes. This class manages
	/// opening and closing of the sessions required.
	/// </summary>
	class Norrodex293Phone : IPhone, IDisposable
	{
		/**************** public part of the interface ****************/

		private static PhoneLimits phoneLimits = new PhoneLimits(
			100,	// number of entries in phone book
			20,		// number of messages forwarding entries
			25,		// number of entries in callforwardings
			6,		// number of entries in call list
			16,		// number of entries in barred numbers list
			51,		// number of appointments
			9,		// number of timed control actions
			6,		// number of MSN entries
			1,		// is MSN supported?
			9,		// number of announcements
			1,		// are end messages supported?
			50,		// max ent-messages
			10,		// max. enter memo messages
			10,		// enter memo message codes
			4,		// supplimentary services
			20,		// regstr-notify-service
			8,		// timed-control-exec-times,
            30,		// no. of entries in dialling list's numbers
            10      // no of memos on the switch (this is in reality 92 but phone gets confused so we limit them here)
			);


		/// <summary>
		/// Looks for a NorroDex293 phone on the specified com port
		/// (replaces explicitly specifying com ports known from the registry)
		/// </summary>
		public Norrodex293Phone(string comPortName)
		{
			// The port settings are 9600 baud, 8 data bits, no parity, one stop bit and no
			// handshake. Replies are lines ended by a carriage return only, so ReadLine and
			// WriteLine use "\r".
			serialPort = new SerialPort(comPortName, 9600, Parity.None, 8, StopBits.One);
			serialPort.Handshake = Handshake.None;
			serialPort.ReadTimeout = 2000;
			serialPort.WriteTimeout = 2000;
			serialPort.NewLine = "\r";

			// Anything left over from an earlier session is discarded so the first byte read
			// belongs to the firmware-update probe below.
			serialPort.Open();
			try
			{
				serialPort.DiscardInBuffer();
				serialPort.DiscardOutBuffer();

				// The probe runs while currentTransferMode is still INVALID, the enum default, and
				// before pres exists. If the probe fails, the mode goes back to INVALID and the
				// CTI/SLURP layers are built afterwards.
				if (IsReadyForFirmwareUpdate(1))
				{
					// phone not started properly, wants firmware update
					currentTransferMode = TransferMode.BINARY;

					// No identification can be read from a phone waiting for firmware, so placeholders
					// fill the info properties.
					this.vendor = this.product = "???";
					this.firmwareVersion = "N/A";
					this.hardwareVersion = "N/A";
				}
				else
				{
					// upto now we use the assumption that the phone was in CTI mode at startup
					this.pres = new PresentationLayer(new SessionLayer(new TransportLayer(serialPort)));

					// ReadPhoneInfo switches to SLURP and then restores INVALID. Only the following
					// call puts the phone into CTI.
					ReadPhoneInfo();

					// startup state for communication is CTI
					SwitchTransferMode(TransferMode.CTI);
				}
			}
			catch
			{
				// No phone object reaches the caller, so the port opened above is closed here.
				Dispose();
				throw;
			}
		}


		/// <summary>
		/// The communication with the phone is primarily done
		/// using an unbuffered SerialStream
		/// </summary>
		public void Dispose()
		{
			// The timer is stopped first so its callback can no longer read from the port while
			// the port is being closed. Any error during disposal is only logged.
			try
			{
				DestroyTimer();

				if (this.pres != null)
				{
					this.pres.Dispose();
					this.pres = null;
				}

				if (this.serialPort != null)
				{
					if (this.serialPort.IsOpen)	
					{
						this.serialPort.Close();
					}
					this.serialPort.Dispose();
					this.serialPort = null;
				}
			}
			catch (Exception e)
			{
				Debug.Output("Error while disposing the phone: " + e.Message);
			}
		}


		public enum TransferMode
		{
			INVALID = 0,
			SLURP,
			CTI,
			BINARY
		}


		/// <summary>
		/// Switches the phone's current channel to another mode
		/// (e.g., from 'SLURP' to 'CTI')
		/// </summary>
		/// <returns>the previous transfermode</returns>
		public TransferMode SwitchTransferMode(TransferMode newTransferMode)
		{
			// Switching to the current mode does nothing and returns that same mode. Callers can
			// therefore nest "switch, work, restore" blocks freely.
			if (newTransferMode == this.currentTransferMode)
			{
				return this.currentTransferMode;
			}

			TransferMode oldMode = this.currentTransferMode;

			try
			{
				// The old mode is left first, then the new one is entered. Leaving CTI stops the
				// call-progress timer so it stops consuming bytes meant for SLURP replies.
				if (this.currentTransferMode == TransferMode.SLURP)
				{
					Debug.Output("Leaving SLURP transfer mode");
					pres.Disconnect();
				}

				if (this.currentTransferMode == TransferMode.CTI)
				{
					Debug.Output("Leaving CTI transfer mode");
					DestroyTimer();

					this.hayes = null;
				}
				if (this.currentTransferMode == TransferMode.BINARY)
				{
					Debug.Output("Leaving BINARY transfer mode");
				}


				if (newTransferMode == TransferMode.SLURP)
				{
					Debug.Output("Entering SLURP transfer mode");

					if (this.pres == null)
					{
						// In BINARY mode without a presentation layer (phone booted into
						// firmware-update state) no SLURP session can be built on this port.
						if (this.currentTransferMode == TransferMode.BINARY)
						{
							throw new Exception(Locale.Translate("serviceNotAvailable"));
						}
						else
						{
							this.pres = new PresentationLayer(new SessionLayer(new TransportLayer(serialPort)));
						}
					}

					this.pres.Connect();
				}

				if (newTransferMode == TransferMode.CTI)
				{
					Debug.Output("Entering CTI transfer mode");
					this.hayes = new Hayes(serialPort);

					CreateTimer();
				}

				if (newTransferMode == TransferMode.BINARY)
				{
					Debug.Output("Entering BINARY transfer mode");
				}

				// switch (was)ful
				this.currentTransferMode = newTransferMode;
			}
			catch (Exception e)
			{
				// After a failed switch the mode is INVALID. The next switch then leaves nothing
				// and only enters the requested mode.
				this.currentTransferMode = TransferMode.INVALID;

				// re-throw
				throw e;
			}


			return oldMode;
		}


		/// <summary>
		/// Throws unless the phone is currently in the given mode.
		/// </summary>
		private void AssertTransferMode(TransferMode mode)
		{
			if (this.currentTransferMode != mode)
			{
				throw new Exception(string.Format("wrong transfermode: {0} instead of {1}", this.currentTransferMode, mode));
			}
		}


		public string Vendor
		{
			get
			{
				return this.vendor;
			}
		}


		public string Product
		{
			get
			{
				return this.product;
			}
		}


		public string FirmwareVersion
		{
			get
			{
				return this.firmwareVersion;
			}
		}


		public string HardwareVersion
		{
			get
			{
				return this.hardwareVersion;
			}
		}


		public string PortName
		{
			get
			{
				return serialPort.PortName;
			}
		}


		public override string ToString()
		{
			return Vendor + " " + Product + " (" + this.serialPort.PortName + ")";
		}


		public void ReadPhoneInfo()
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);
			try
			{
				string[] answer = pres.IdentifyPhone();

				this.vendor = answer[0];
				this.product = answer[1];
				// Four characters are removed when the prefix is present. For example "SW: 1.2"
				// becomes "1.2". Entries without the prefix are kept unchanged.
				this.firmwareVersion = (answer[2].StartsWith("SW:") ? answer[2].Substring(4) : answer[2]);
				this.hardwareVersion = (answer[3].StartsWith("HW:") ? answer[3].Substring(4) : answer[3]);
			}
			finally
			{
				this.SwitchTransferMode(oldMode);
			}
		}


		/// <summary>
		/// Retrieves the entire configuration of the phone and serializes it
		/// </summary>
		public object ReadEntireConfig()
		{
			// The backup is a binary-serialized Queue in a fixed order: phone book, appointments,
			// timed control, MSN, call signalling, answering machine, call forwarding, message
			// forwarding, barred numbers. WriteEntireConfig dequeues in exactly this order, so
			// both methods must change together.
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			MemoryStream serializationStream = new MemoryStream();
			BinaryFormatter serializer = new BinaryFormatter();

			try
			{
				Queue<object> entireConfig = new Queue<object>();
				entireConfig.Enqueue(ReadPhoneBook());

				entireConfig.Enqueue(ReadAppointments());
				entireConfig.Enqueue(ReadTimedControl());

				entireConfig.Enqueue(ReadMSNConfig());
				entireConfig.Enqueue(ReadCallSignallingConfig());
				entireConfig.Enqueue(ReadAnswerMachineConfig());
				entireConfig.Enqueue(ReadCallForwardingConfig());
				entireConfig.Enqueue(ReadMessageForwardingConfig());
				entireConfig.Enqueue(ReadBarredNumbersConfig());

				// do the serialization
				serializer.Serialize(serializationStream, entireConfig);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

			// The MemoryStream is returned positioned at its end. WriteEntireConfig seeks back to
			// 0 before reading.
			return serializationStream;
		}


		/// <summary>
		/// Reinstalls a configuration from a serialized stream
		/// </summary>
		public void WriteEntireConfig(object configData)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				// configData must be the MemoryStream produced by ReadEntireConfig. Any other
				// object makes the cast throw.
				MemoryStream serializationStream = (MemoryStream)configData;
				serializationStream.Seek(0, SeekOrigin.Begin);

				BinaryFormatter serializer = new BinaryFormatter();
				// The binder limits which types the backup stream may instantiate.
				serializer.Binder = new ConfigSerializationBinder();
				Queue<object> entireConfig = (Queue<object>)serializer.Deserialize(serializationStream);

				// Each Write* call below replaces the matching section on the phone. If one call
				// fails, the sections before it are already written and the ones after it are not.
				WritePhoneBook((PhoneBook)entireConfig.Dequeue());

				WriteAppointments((Appointments)entireConfig.Dequeue());
				WriteTimedControl((TimedControl)entireConfig.Dequeue());

				WriteMSNConfig((MSNConfig)entireConfig.Dequeue());
				WriteCallSignallingConfig((CallSignallingConfig)entireConfig.Dequeue());
				WriteAnswerMachineConfig((AnswerMachineConfig)entireConfig.Dequeue());
				WriteCallForwardingConfig((CallForwardingConfig)entireConfig.Dequeue());
				WriteMessageForwardingConfig((MessageForwardingConfig)entireConfig.Dequeue());
				WriteBarredNumbersConfig((BarredNumbersConfig)entireConfig.Dequeue());
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		/// <summary>
		/// Restricts deserialization of configuration data to the program's own types,
		/// simple value types and collections
		/// </summary>
		private sealed class ConfigSerializationBinder : SerializationBinder
		{
			/// <summary>
			/// Arrays are judged by their element type. For example "PhoneBookEntry[]" passes
			/// because PhoneBookEntry belongs to this assembly. Unknown or unlisted types throw
			/// SerializationException, which stops deserialization.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName, false);
				Type checkedType = ((type != null) && type.IsArray) ? type.GetElementType() : type;

				if ((checkedType != null)
					&& ((checkedType.Assembly == typeof(Norrodex293Phone).Assembly)
						|| checkedType.IsPrimitive
						|| checkedType.IsEnum
						|| (checkedType == typeof(string))
						|| (checkedType == typeof(decimal))
						|| (checkedType == typeof(DateTime))
						|| (checkedType == typeof(TimeSpan))
						|| (checkedType.IsGenericType && (checkedType.GetGenericTypeDefinition() == typeof(Nullable<>)))
						|| (checkedType.Namespace == "System.Collections")
						|| (checkedType.Namespace == "System.Collections.Generic")))
				{
					return type;
				}

				throw new SerializationException("Unexpected type in configuration data: " + typeName);
			}
		}



		#region call progress
		/// <summary>
		/// Gets called with current call progress information sent by the phone
		/// (needed to implement a phone book, call history etc.)
		/// </summary>
		public EventHandler<EventArgs> EventHandler { get; set; }


		public class StringEventArg : EventArgs
		{
			private string arg;

			public string Argument {
				get {
					return arg;
				}
			}

			public StringEventArg(string arg)
			{
				this.arg = arg;
			}
		}

		/// <summary>
		/// Polls the serial port for the check for progress messages of the phone.
		/// The implementation is very tolerant in that it throws away anything that
		/// is not interpretable as (part of) a progress message.
		/// Messages that can be identified as bugs or errors, such as partial call
		/// progress messages or AT request messages are removed from the serial port
		/// input buffer and are signalled to te programmer. Remaining input is simply
		/// removed.
		/// </summary>
		public void HandlePhoneInput(object obj)
		{
			// A poll still reading a message makes the next timer tick return at once.
			if (!Monitor.TryEnter(phoneInputLock))
			{
				return;
			}
			try
			{
				// The timer calls this every 500 ms. Each call handles at most one call-progress
				// message and returns once the input buffer is empty.
				while (true)
				{
					// is there anything on the control channel?
					if ((this.serialPort == null)
						|| (!this.serialPort.IsOpen)
						|| (this.serialPort.BytesToRead == 0))
					{
						return;
					}

					int ch = this.serialPort.ReadByte();
					// Line feeds (10) between messages are skipped.
					if (ch == 10)
					{
						// just ignore
						continue;
					}

					// Byte 3 marks the end of the boot sequence. Nothing further is read in this
					// call.
					if (ch == 3)
					{
						// boot-up finished (00 03 00 07)
						Debug.Output("Phone boot-up finished.");
						return;
					}

					string other = string.Empty;
					// Bytes before the start marker 2 are collected. An "OK" or "ERROR" reply that
					// arrives before it was requested ends the call so the stray text is not
					// forwarded as a message.
					while (ch != 2)
					{
						other = other + (char)ch;
						if ((other == "ERROR\r\n") || (other == "OK\r\n"))
						{
							// this happens if phone writes answer to serial port before we requested it
							return;
						}

						ch = this.serialPort.ReadByte();
					}

					if ((other.Length > 0) && (other != "ERROR\r\n") && (other != "OK\r\n"))
					{
						StringBuilder builder = new StringBuilder();
						foreach (char unexpectedChar in other)
						{
							builder.Append(unexpectedChar + " (" + ((byte)unexpectedChar).ToString("X2") + ") ");
						}

						Debug.Output("Skipped bytes in call progress message to synchronize: " + builder);
					}

					// the first byte gives the number of bytes to follow reduced by two
					// which usually is three
					int remainingBytes = this.serialPort.ReadByte();
					// The length byte counts two bytes less than what follows the type byte. For
					// example a length byte of 3 means 5 more bytes: 3 text bytes and a 2-byte
					// checksum.
					remainingBytes += 2;

					// the second byte indicates the kind of message we received
					// it usually is 0x14 (20)
					int messageType = this.serialPort.ReadByte();
					if (messageType != (int)Packet.PacketContentType.STATUS)
					{
						Debug.Output("Received call progress message of unknown type: " + messageType.ToString());
					}

					// now read the remaining bytes of the message
					byte[] bytes = new byte[remainingBytes + 1];
					// The array is one byte larger than the number of bytes read. Reading goes on
					// until remainingBytes have arrived, as the line may deliver them in parts.
					for (int read = 0; read < remainingBytes; )
					{
						read += this.serialPort.Read(bytes, read, remainingBytes - read);
					}

					// throw out the checksum
					string msg = new string(Encoding.ASCII.GetChars(bytes, 0, remainingBytes - 2));

					// call all the event handlers
					if (EventHandler != null)
					{
						// The handler runs on the timer's thread pool thread, not on the UI
						// thread.
						EventHandler(this, new StringEventArg(msg));
					}
					else
					{
						Debug.Output("No handler for call progress message: " + msg);
					}

					return;
				}
			}
			catch (Exception e)
			{
				// Read errors, including a 2-second ReadTimeout inside a partial message, are only
				// logged. The next timer tick resynchronises on the next start marker.
				Debug.Output("Error while reading call progress information: " + e.Message);
			}
			finally
			{
				Monitor.Exit(phoneInputLock);
			}
		}
		#endregion call progress



		#region hayes commands
		public void Accept()
		{
			this.SwitchTransferMode(TransferMode.CTI);

			// The timer is stopped around each Hayes command so the poll cannot take the command's
			// reply off the port. It is recreated afterwards, also when the command fails.
			DestroyTimer();
			try
			{
				this.hayes.Accept();
			}
			finally
			{
				CreateTimer();
			}
		}

		public void Dial(string number)
		{
			this.SwitchTransferMode(TransferMode.CTI);

			DestroyTimer();

			try
			{
				// Any exception from dialing is swallowed so the timer is always restarted.
				this.hayes.Dial(number);
			}
			catch (Exception)
			{
				// Hayes can't answer with OK to ATD
			}
			CreateTimer();
		}

		public void HangUp()
		{
			this.SwitchTransferMode(TransferMode.CTI);

			DestroyTimer();
			try
			{
				this.hayes.HangUp();
			}
			finally
			{
				CreateTimer();
			}
		}

		public void Redirect()
		{
			this.SwitchTransferMode(TransferMode.CTI);

			DestroyTimer();
			try
			{
				this.hayes.Redirect();
			}
			finally
			{
				CreateTimer();
			}
		}

		public void Mute()
		{
			this.SwitchTransferMode(TransferMode.CTI);

			DestroyTimer();
			try
			{
				this.hayes.Mute();
			}
			finally
			{
				CreateTimer();
			}
		}
		#endregion hayes commands



		private SerialPort serialPort;
		private TransferMode currentTransferMode;

		private PresentationLayer pres;
		private Hayes hayes;

		private Timer phoneInputTimer;
		private readonly object phoneInputLock = new object();

		private string vendor;
		private string product;
		private string firmwareVersion;
		private string hardwareVersion;



		#region info and data requests
		public PhoneBook ReadPhoneBook()
		{
			PhoneBook phoneBook = new PhoneBook();

			// In BINARY mode the phone is not queried and an empty phone book is returned.
			if (this.currentTransferMode == TransferMode.BINARY)
			{
				// don't communicate with phone
				return phoneBook;
			}

			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);
			try
			{
				int noOfEntries = pres.GetPhoneBookSize();
				// Progress goes from 0 up to (n-1)*100/n. For example with 100 entries it reaches
				// 99. With 0 entries the loop never runs, so no division happens.
				for (ushort i = 0; i < noOfEntries; ++i)
				{
					phoneBook.Add(pres.ReadPhoneBookEntry(i));
					ShowProgress(i * 100 / noOfEntries);
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

			return phoneBook;
		}


		public void WritePhoneBook(PhoneBook phoneBook)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);
			try
			{
				// The phone book on the phone is cleared first, so its content becomes exactly the
				// given entries.
				pres.ClearPhoneBook();
				int noOfEntries = phoneBook.Count;

				int i = 0;
				foreach (PhoneBookEntry entry in phoneBook)
				{
					pres.AddPhoneBookEntry(entry);
					// Progress reaches 100 on the last entry. For example with 4 entries it shows
					// 25, 50, 75, 100. An empty phone book never enters the loop, so Count 0 is
					// never used as a divisor.
					ShowProgress(++i * 100 / noOfEntries);
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		public CallList ReadCallList()
		{
			TransferMode oldMode = this.SwitchTransferMode(TransferMode.SLURP);

			CallList callList = new CallList();

			try
			{
				int noOfEntries = pres.GetCallListSize();
				for (ushort i = 0; i < noOfEntries; ++i)
				{
					callList.Add(pres.ReadCallListEntry(i));
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

			return callList;
		}

		public void ClearCallList()
		{
			TransferMode oldMode = this.SwitchTransferMode(TransferMode.SLURP);

			try
			{
				pres.ClearCallList();
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		#region AudioRecordings

		/// <summary>
		/// Returns a list of audio recordings
		/// </summary>
		/// <returns>a list of audio recordings</returns>
		public AudioRecordings ReadAudioRecordings()
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			// The capacity comes from the phone found by PhoneFinder, not from this instance's
			// Limits.
			AudioRecordings recordings = new AudioRecordings(PhoneFinder.Phone.Limits.maxAudioRecordings);

			try
			{
				ushort number = pres.GetNumberOfAudioRecordings();
				for (ushort i = 0; i < number; ++i)
				{
					recordings.Add(pres.ReadAudioRecordingDescriptor(i));
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

			return recordings;
		}


		/// <summary>
		/// Deletes a single audio recording from the phone
		/// </summary>
		public void RemoveAudioRecording(AudioRecordingDescriptor descriptor)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);
			
			try
			{
				// Recordings are addressed by the descriptor's positionNumber, not by their index
				// in the list.
				pres.RemoveAudioRecording(descriptor.positionNumber);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		/// <summary>
		/// Deletes all audio recordings from the phone
		/// </summary>
		public void ClearAudioRecordings()
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				pres.ClearAudioRecordings();
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		/// <summary>
		/// Retrieves an audio recording from the phone and stores it locally in
		/// a .wav file, transcoding it from G723.1 to PCM
		/// </summary>
		public void ReadAudioRecording(int index, string destFilePath)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				// The raw recording is first written to a temp file because the transcoder works
				// on file paths.
				string tmpFilePath = Path.GetTempFileName();
				FileStream tmpStream = null;
				try
				{
					tmpStream = new FileStream(tmpFilePath, FileMode.Create, FileAccess.Write);
					pres.ReadAudioRecording((ushort)index, tmpStream);
					tmpStream.Close();
				}
				catch (Exception)
				{
					// finally braucht man nicht erst seit C#
					try
					{
						// The original exception is rethrown. The 500 ms pause comes before the
						// temp file is deleted, also when the stream was never opened.
						tmpStream?.Close();
						Thread.Sleep(500);
						if (File.Exists(tmpFilePath))
						{
							File.Delete(tmpFilePath);
						}
					}
					catch (Exception) {}

					throw;
				}

				// we have the raw data in a temp file now
				// transcode to wave file
				try
				{
					AudioTranscoder.Decode(tmpFilePath, destFilePath);
				}
				finally
				{
					if (File.Exists(tmpFilePath))
					{
						File.Delete(tmpFilePath);
					}
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		/// <summary>
		/// Copies a *.phone audio file to the phone, transcoding it from PCM to G723.1 on the fly
		/// </summary>
		public void WriteAudioRecording(string sourceFilePath)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				// we don't want any recording to get lost
				// the phone's maximum number of recordings is restricted to the maximum
				// position number its file system supports
				string tmpFilePath = Path.GetTempFileName();

				// transcode source file to temp file
				AudioTranscoder.Encode(sourceFilePath, tmpFilePath);

				using (FileStream tmpStream = new FileStream(tmpFilePath, FileMode.Open, FileAccess.Read))
				{
					// The new recording gets the position equal to the current count, so it is
					// appended after the existing ones.
					ushort index = pres.GetNumberOfAudioRecordings();
					
					pres.AddAudioRecording(index, tmpStream);
				}

				if (File.Exists(tmpFilePath))
				{
					File.Delete(tmpFilePath);
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}
		#endregion AudioRecordings


		public Appointments ReadAppointments()
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			Appointments appointments = new Appointments();

			try
			{
				// The count is read once. Entries are then fetched from 1 to count.
				int noOfEntries = pres.GetNumberOfAppointments();

				for (int i = 0; i < noOfEntries; ++i)
				{
					// the parameter to ReadAppointment is 1-indexed!
					appointments.Add(pres.ReadAppointment(i + 1));
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

			return appointments;
		}


		public void WriteAppointments(Appointments appointments)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);
			try
			{
				// Appointments are replaced as a whole: clear first, then add each entry.
				pres.ClearAppointments();

				foreach (Appointment appointment in appointments)
				{
					pres.AddAppointment(appointment);
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		public TimedControl ReadTimedControl()
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			TimedControl timedControl = new TimedControl();

			try
			{
				int noOfEntries = pres.GetNumberOfTimedControlActions();

				for (int i = 0; i < noOfEntries; ++i)
				{
					// the parameter to ReadTimedControlAction is 1-indexed!
					timedControl.Add(pres.ReadTimedControlAction(i + 1));
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

			return timedControl;
		}


		public void WriteTimedControl(TimedControl timedControl)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);
			try
			{
				// Timed control actions are replaced as a whole: clear first, then add each entry.
				pres.ClearTimedControlActions();

				foreach (TimedControlAction entry in timedControl)
				{
					pres.AddTimedControlAction(entry);
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		#region configuration
		public MSNConfig ReadMSNConfig()
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			PhoneConfig config = new PhoneConfig();

			try
			{
				// Each Read*Config reads the whole phone configuration and returns only one
				// section. ReadEntireConfig therefore fetches it six times.
				config = pres.ReadPhoneConfig(Limits);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

			return config.msnConfig;
		}


		public void WriteMSNConfig(MSNConfig config)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				// two steps: first get the entire config than insert a new config for MSN then set the entire config
				PhoneConfig entireConfig = pres.ReadPhoneConfig(Limits);
				entireConfig.msnConfig = config;

				pres.WritePhoneConfiguration(entireConfig);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		public CallSignallingConfig ReadCallSignallingConfig()
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			PhoneConfig config = new PhoneConfig();

			try
			{
				config = pres.ReadPhoneConfig(Limits);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

			return config.callSignallingConfig;

		}


		public void WriteCallSignallingConfig(CallSignallingConfig config)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				// two steps: first get the entire config than insert a new config for CallSignalling then set the entire config
				PhoneConfig entireConfig = pres.ReadPhoneConfig(Limits);
				entireConfig.callSignallingConfig = config;

				pres.WritePhoneConfiguration(entireConfig);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		public AnswerMachineConfig ReadAnswerMachineConfig()
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			PhoneConfig config = new PhoneConfig();

			try
			{
				config = pres.ReadPhoneConfig(Limits);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

			return config.answerMachineConfig;
		}


		public void WriteAnswerMachineConfig(AnswerMachineConfig config)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				// two steps: first get the entire config than insert a new config for AnswerMachine then set the entire config
				PhoneConfig entireConfig = pres.ReadPhoneConfig(Limits);
				entireConfig.answerMachineConfig = config;

				pres.WritePhoneConfiguration(entireConfig);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}

		#region Announcements

		/// <summary>
		/// Gets a list of announcements (ie, .wav descriptors) on the phone
		/// </summary>
		public Announcements ReadAnnouncements()
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			// Every slot up to Limits.maxAnnouncements (9) is read, whether or not it holds an
			// announcement.
			Announcements announcements = new Announcements(Limits.maxAnnouncements);

			try
			{
				announcements.Clear();
				for (int i = 0; i < Limits.maxAnnouncements; i++)
				{
					announcements.Add(pres.ReadAnnouncementDescr(i));
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

			return announcements;
		}


		/// <summary>
		/// Loads an announcement file (destination file's name must be a valid .wav)
		/// </summary>
		public void ReadAnnouncement(int index, string destFilePath)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				string tmpFilePath = Path.GetTempFileName();
				FileStream tmpStream = null;
				try
				{
					tmpStream = new FileStream(tmpFilePath, FileMode.Create, FileAccess.Write);
					// The index is narrowed to a byte, so only values 0 to 255 keep their meaning.
					pres.ReadAnnouncement((byte)index, tmpStream);
					tmpStream.Close();
				}
				catch (Exception)
				{
					// finally braucht man nicht erst seit C#
					try
					{
						tmpStream?.Close();
						Thread.Sleep(500);
						if (File.Exists(tmpFilePath))
						{
							File.Delete(tmpFilePath);
						}
					}
					catch (Exception) { }

					throw;
				}

				// we have the raw data in a temp file now
				// transcode to wave file
				try
				{
					AudioTranscoder.Decode(tmpFilePath, destFilePath);
				}
				finally
				{
					if (File.Exists(tmpFilePath))
					{
						File.Delete(tmpFilePath);
					}
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		/// <summary>
		/// Loads an end-message file (destination file's name must be a valid .wav)
		/// </summary>
		public void ReadEndMessage(int index, string destFilePath)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				string tmpFilePath = Path.GetTempFileName();
				FileStream tmpStream = null;
				try
				{
					tmpStream = new FileStream(tmpFilePath, FileMode.Create, FileAccess.Write);
					// The index is narrowed to a byte, so only values 0 to 255 keep their meaning.
					pres.ReadEndMessage((byte)index, tmpStream);
					tmpStream.Close();
				}
				catch (Exception)
				{
					// finally braucht man nicht erst seit C#
					try
					{
						tmpStream?.Close();
						Thread.Sleep(500);
						if (File.Exists(tmpFilePath))
						{
							File.Delete(tmpFilePath);
						}
					}
					catch (Exception) { }

					throw;
				}

				// we have the raw data in a temp file now
				// transcode to wave file
				try
				{
					AudioTranscoder.Decode(tmpFilePath, destFilePath);
				}
				finally
				{
					if (File.Exists(tmpFilePath))
					{
						File.Delete(tmpFilePath);
					}
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		/// <summary>
		/// Copies an announcement (destination file's name must be a valid .wav) to the phone
		/// </summary>
		public void WriteAnnouncement(int index, string sourceFilePath)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				// we don't want any previous recording to get lost
				// the phone's maximum number of recordings is restricted to the maximum
				// position number its file system supports
				string tmpFilePath = Path.GetTempFileName();

				// transcode source file to temp file
				AudioTranscoder.Encode(sourceFilePath, tmpFilePath);

				using (FileStream tmpStream = new FileStream(tmpFilePath, FileMode.Open, FileAccess.Read))
				{
					// The announcement slot is given explicitly. Whatever the phone holds at that
					// index is written to.
					pres.WriteAnnouncement((ushort)index, tmpStream);
				}

				if (File.Exists(tmpFilePath))
				{
					File.Delete(tmpFilePath);
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

		}


		/// <summary>
		/// Copies an end-message (destination file's name must be a valid .wav) to the phone
		/// </summary>
		public void WriteEndMessage(int index, string sourceFilePath)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				// we don't want any previous recording to get lost
				// the phone's maximum number of recordings is restricted to the maximum
				// position number its file system supports
				string tmpFilePath = Path.GetTempFileName();

				// transcode source file to temp file
				AudioTranscoder.Encode(sourceFilePath, tmpFilePath);

				using (FileStream tmpStream = new FileStream(tmpFilePath, FileMode.Open, FileAccess.Read))
				{
					pres.WriteEndMessage((ushort)index, tmpStream);
				}

				if (File.Exists(tmpFilePath))
				{
					File.Delete(tmpFilePath);
				}
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

		}


		/// <summary>
		/// Deletes an announcement message from the phone
		/// </summary>
		public void RemoveAnnouncement(int index)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				pres.RemoveAnnouncement((ushort)index);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}		
		}


		/// <summary>
		/// Deletes an end-message from the phone
		/// </summary>
		public void RemoveEndMessage(int index)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				pres.RemoveEndMessage((ushort)index);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}		
		}

		#endregion Announcements


		public CallForwardingConfig ReadCallForwardingConfig()
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			PhoneConfig config = new PhoneConfig();

			try
			{
				config = pres.ReadPhoneConfig(Limits);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

			return config.callForwardingConfig;
		}


		public void WriteCallForwardingConfig(CallForwardingConfig config)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				// two steps: first get the entire config than insert a new config for CallForwarding then set the entire config
				PhoneConfig entireConfig = pres.ReadPhoneConfig(Limits);
				entireConfig.callForwardingConfig = config;

				pres.WritePhoneConfiguration(entireConfig);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		public MessageForwardingConfig ReadMessageForwardingConfig()
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			PhoneConfig config = new PhoneConfig();

			try
			{
				config = pres.ReadPhoneConfig(Limits);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

			return config.messageForwardingConfig;
		}

		public void WriteMessageForwardingConfig(MessageForwardingConfig config)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				// two steps: first get the entire config than insert a new config for MessageForwarding then set the entire config
				PhoneConfig entireConfig = pres.ReadPhoneConfig(Limits);
				entireConfig.messageForwardingConfig = config;

				pres.WritePhoneConfiguration(entireConfig);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}


		public BarredNumbersConfig ReadBarredNumbersConfig()
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			PhoneConfig config = new PhoneConfig();

			try
			{
				config = pres.ReadPhoneConfig(Limits);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}

			return config.barredNumbersConfig;
		}


		public void WriteBarredNumbersConfig(BarredNumbersConfig config)
		{
			TransferMode oldMode = SwitchTransferMode(TransferMode.SLURP);

			try
			{
				// two steps: first get the entire config then insert a new config for BarredNumbers then set the entire configuration
				PhoneConfig entireConfig = pres.ReadPhoneConfig(Limits);
				entireConfig.barredNumbersConfig = config;

				pres.WritePhoneConfiguration(entireConfig);
			}
			finally
			{
				SwitchTransferMode(oldMode);
			}
		}

		#endregion configuration
		#endregion info and data requests



		#region Firmware update

		/// <summary>
		/// Checks whether the phone will be ready for a firmware update
		/// </summary>
		public bool IsReadyForFirmwareUpdate(int timeoutSec)
		{
			// On success the method returns with the mode left at BINARY. Only a failure restores
			// the previous mode.
			TransferMode oldMode = SwitchTransferMode(TransferMode.BINARY);
			int oldTimeout = serialPort.ReadTimeout;
			// Old input is discarded so only bytes arriving during the timeout count.
			serialPort.DiscardInBuffer(); 
			bool success;

			try
			{
				// set timeout (-1 means infinite)
				serialPort.ReadTimeout = (timeoutSec == -1? -1 : timeoutSec * 1000);


				// Ready means two consecutive ACK bytes (0x06). A timeout or any other first byte
				// counts as not ready.
				int ch = serialPort.ReadByte();
				if (ch != (char)0x06)	// ACK
				{
					success = false;
				}
				else
				{
					ch = serialPort.ReadByte();
					success = ((ch == (char)0x06));		// ACK
				}
			}
			catch (Exception)
			{
				success = false;
			}

			// restore timeout
			serialPort.ReadTimeout = oldTimeout;

			if (!success)
			{
				this.SwitchTransferMode(oldMode);
			}

			return success;
		}


		/// <summary>
		/// Tries to tell the phone to switch to the 'firmware update' mode
		/// the phone will indicate its readyness by sending two  ACK's (0x06 0x06)
		/// On success the transfermode is explicitly set to BINARY
		/// </summary>
		public bool PrepareForFirmwareUpdate(int timeoutSec)
		{
			// A single ACK after the command counts as success, and the mode stays BINARY.
			// Otherwise the rest of the line (the error code) is consumed and the previous mode is
			// restored.
			TransferMode oldMode = SwitchTransferMode(TransferMode.BINARY);

			bool success;

			// save old timeout
			int oldTimeout = serialPort.ReadTimeout;
			serialPort.DiscardInBuffer();

			try
			{
				// tell the phone to switch to the firmware update mode
				serialPort.WriteLine("AT&FWUPDATE");


				// set timeout (-1 means infinite)
				serialPort.ReadTimeout = (timeoutSec == -1 ? -1 : timeoutSec * 1000);


				// see what the phone tells us
				int ch = serialPort.ReadByte();
				if (ch == (char)0x06)	// ACK
				{
					success = true;
				}
				else
				{
					serialPort.ReadLine();		// read error-code
					success = false;
				}
			}
			catch (Exception e)
			{
				Debug.Output("Could not switch to firmware update mode: " + e.Message);
				success = false;
			}

			// restore timeout
			serialPort.ReadTimeout = oldTimeout;

			if (!success)
			{
				this.SwitchTransferMode(oldMode);
			}

			return success;
		}


		/// <summary>
		/// Writes the actual Intel HEX firmware stream
		/// </summary>
		public void WriteFirmware(StreamReader reader, long streamByteLength)
		{
			SwitchTransferMode(TransferMode.BINARY);
			// XOn/XOff flow control applies only while firmware is being sent. The finally block
			// resets it to None.
			serialPort.Handshake = Handshake.XOnXOff;

			try
			{
				long byteCount = 0;

				// just to be on the save side
				serialPort.DiscardInBuffer();
				serialPort.DiscardOutBuffer();

				while (!reader.EndOfStream)
				{
					string line = reader.ReadLine();

					// Every line must start with ':'. An empty line makes line[0] throw.
					if (line[0] != ':')
					{
						// hmm, could read the .hex file but with unexpected content
						throw new InvalidDataException(); // unexpected Intel HEX line
					}
					// The remainder is read as hex pairs. An odd trailing character is ignored by
					// the integer division.
					string data = line.Substring(1);

					
					// convert hex data into byte sequence
					int byteNum = data.Length / 2;

					// Progress counts the characters of each line without its line break against
					// streamByteLength. For example 5,000 characters of 20,000 give 25.
					byteCount += line.Length;
					ShowProgress((int)(byteCount * 100 / streamByteLength));

					// Each line is sent as '&' (0x26) followed by the decoded bytes. For example
					// ":0A1B" is sent as 26 0A 1B.
					byte[] bytes = new byte[byteNum + 1];

					// the first byte must be 0x26 (&)
					bytes[0] = 0x26;

					for (int j = 0; j < byteNum; j++)
					{
						string byteString = data.Substring(j * 2, 2);
						bytes[j + 1] = Byte.Parse(byteString, NumberStyles.HexNumber);
					}

					// write to the port
					serialPort.Write(bytes, 0, bytes.Length);

					// Replies are checked without waiting. A NACK (0x15) at the start of pending
					// input aborts the update.
					if (serialPort.BytesToRead > 0)
					{
						// check whether there was an error
						string answer = serialPort.ReadExisting();
						if (answer[0] == 0x15)	// NACK?
						{
							throw new Exception(Locale.Translate("phoneDataNotWritten"));
						}
					}
				}
			}
			catch (Exception e)
			{
				// bubble up
				throw e;
			}
			finally
			{
				serialPort.Handshake = Handshake.None;

				// always restore our usual mode
				SwitchTransferMode(TransferMode.CTI);
			}
		}

		#endregion Firmware update


		#region ProgressIndicator
		private Action<int> displayProgressPercentAction;

		public Action<int> ProgressAction
		{
			get
			{
				return displayProgressPercentAction;
			}
			set
			{
				this.displayProgressPercentAction = value;
			}
		}

		public PhoneLimits Limits
		{
			get
			{
				return phoneLimits;
			}
		}



		/// <summary>
		/// If the progress callback throws once, it is dropped and no further progress is reported.
		/// </summary>
		private void ShowProgress(int percent)
		{
			try
			{
				if (displayProgressPercentAction != null)
				{
					displayProgressPercentAction(percent);
				}
			}
			catch (Exception)
			{
				// some problems with cross-thread-exceptions on Delphi...

				displayProgressPercentAction = null;	// disables further accesses to displaying stuff...
			}
		}
		#endregion ProgressIndicator

		#region threads
		private void CreateTimer()
		{
			// start up a timer that periodically checks for call progress while in CTI mode
			// period = 500 ms
			phoneInputTimer = new Timer(HandlePhoneInput, null, 500, 500);
		}


		private void DestroyTimer()
		{
			// destroy the periodically called callback
			if (phoneInputTimer != null)
			{
				phoneInputTimer.Dispose();
				phoneInputTimer = null;
				// A poll already running finishes before the port is used for anything else.
				lock (phoneInputLock) { }
			}
		}
		#endregion threads
	}
}
