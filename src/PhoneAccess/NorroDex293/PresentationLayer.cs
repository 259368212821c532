using ZalvoLix.PhoneAccess.Data;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.IO;

namespace ZalvoLix.PhoneAccess.NorroDex293
{
	/// <summary>
	/// PresentationLayer provides additional read and write methods on the SessionLayer.
	/// They abstract away the byte-level handling and provide methods that use appliance specific
	/// data types to communicate with the NORRODEX294.
	/// </summary>
	class PresentationLayer : IDisposable
	{
		/// <summary>
		/// Owned by this instance: Dispose disposes it and sets it to null, so no method may be
		/// called after Dispose.
		/// </summary>
		SessionLayer session;

		/// <summary>
		/// Set only after session.Connect returns, so a failed connect leaves it false and neither
		/// Dispose nor the finalizer will try to disconnect.
		/// </summary>
		bool connected;

		public PresentationLayer(SessionLayer session)
		{
			this.session = session;
		}

		/// <summary>
		/// Finalizer fallback for a connection left open; it runs only while the session is still
		/// set, and any exception is logged instead of thrown on the finalizer thread.
		/// </summary>
		~PresentationLayer() {
			try
			{
				if (session != null && connected)
				{
					this.Disconnect();
				}
			}
			catch (Exception ex)
			{
				Debug.Output("Error while destructing PresentationLayer: " + ex.Message);
			}
		}

		/// <summary>
		/// Dispose class.
		/// </summary>
		public void Dispose() {
			// Disconnects before disposing the session, because Disconnect goes through the
			// session, which is null once Dispose has run.
			if (this.connected) {
				this.Disconnect();
			}
			this.session.Dispose();
			this.session = null;
		}

		/// <summary>
		/// Connect to NORRODEX293.
		/// </summary>
		public void Connect() {
			session.Connect();
			this.connected = true;
		}

		/// <summary>
		/// Disconnect again.
		/// </summary>
		public void Disconnect() {
			// Cleared before calling into the session so that a throwing Disconnect is not retried
			// by Dispose or the finalizer.
			this.connected = false;
			session.Disconnect();
		}

		/// <summary>
		/// Identify connected PABX.
		/// </summary>
		/// <returns>Returns vendor string, manufacturer and version.</returns>
		public string[] IdentifyPhone() {
			Debug.Output(DebugModeBits.PresentationLayer, "Identifying phone");

			session.WhoAreYou();
			Packet answer = session.ExpectIAm();

			IEnumerable<Byte> data = answer.Data;
			String identification = ReadASCIIString(ref data);
			// The reply is a single zero-terminated string whose fields are separated by newlines.
			return identification.Split('\n');
		}
		#region Phone book access

		/// <summary>
		/// Count number of entries in phone book.
		/// </summary>
		/// <returns>Number of entries in phone book.</returns>
		public UInt16 GetPhoneBookSize() {
			Debug.Output(DebugModeBits.PresentationLayer, "Getting phone book size");

			Packet answer = session.DataGet(SessionLayer.DataSource.PHONE, SessionLayer.ReadDataCommand.COUNT);
			IEnumerable<Byte> data = answer.Data;
			UInt16 size = ReadWord(ref data);
			Debug.Output(DebugModeBits.PresentationLayer, size.ToString());

			return size;
		}

		/// <summary>
		/// Read the phone book entry with the given index from the NORRODEX293.
		/// </summary>
		/// <param name="index">Absolute index into the phone book.</param>
		/// <returns>The phone book entry with the given index or null if it does not exist.</returns>
		public PhoneBookEntry ReadPhoneBookEntry(UInt16 index) {
			Debug.Output(DebugModeBits.PresentationLayer, "Reading phone book entry");

			Packet answer = session.DataGet(SessionLayer.DataSource.PHONE, SessionLayer.ReadDataCommand.READ, index);
			IEnumerable<Byte> data = answer.Data;
			// The record starts with a word that is read and dropped so the name field lines up.
			ReadWord(ref data);
			string name = ReadASCIIString(ref data);
			string phoneNumber = ReadASCIIString(ref data);
			// Third string field; AddPhoneBookEntry always writes it empty.
			string unknown = ReadASCIIString(ref data);
			// Unlike the leading word, the charge amount is little endian, e.g. bytes 0x2C 0x01
			// give 300.
			UInt16 chargeAmount = ReadWordLittleEndian(ref data);
			byte flags = ReadByte(ref data);
			// Bit 4 holds the charge-count flag and bits 6-7 hold the call filter, so the filter
			// can only be 0 to 3; AddPhoneBookEntry packs the same layout.
			bool chargeCountActive = (flags & (1 << 4)) != 0;
			PhoneBookEntry.CallFilter filter = (PhoneBookEntry.CallFilter)((flags & 0xFF) >> 6);

			return new PhoneBookEntry(name, phoneNumber, chargeCountActive, chargeAmount, filter);
		}

		/// <summary>
		/// Clear phone book.
		/// </summary>
		public void ClearPhoneBook() {
			Debug.Output(DebugModeBits.PresentationLayer, "Clearing phone book");
			// Request contains the phone book size as word, this is used as some kind of password
			session.DataSet(SessionLayer.DataSource.PHONE, SessionLayer.WriteDataCommand.RESET, this.WriteWord(this.GetPhoneBookSize()));
		}

		/// <summary>
		/// Adds a new phone book entry to the norrodex 293 phone's phone book.
		/// </summary>
		/// <param name="entry">The entry to add.</param>
		public void AddPhoneBookEntry(PhoneBookEntry entry)
		{
			Debug.Output(DebugModeBits.PresentationLayer, "Adding phone book entry");

			session.DataSet(SessionLayer.DataSource.PHONE, SessionLayer.WriteDataCommand.ADD,
							this.WriteASCIIString(entry.Name)
							.Concat(this.WriteASCIIString(entry.Number))
							.Concat(this.WriteASCIIString(""))
							.Concat(this.WriteWordLittleEndian(entry.ChargeAmount))
							.Concat(this.WriteByte((byte)((entry.ChargeCountActive ? (1 << 4) : 0) | ((int)entry.Filter << 6)))));
		}
		#endregion
		#region Call list access

		/// <summary>
		/// Count number of entries in call list.
		/// </summary>
		/// <returns>Number of entries in call list.</returns>
		public UInt16 GetCallListSize() {
			Debug.Output(DebugModeBits.PresentationLayer, "Getting call list size");

			Packet answer = session.DataGet(SessionLayer.DataSource.CALLLIST, SessionLayer.ReadDataCommand.COUNT);
			IEnumerable<Byte> data = answer.Data;
			UInt16 size = ReadWord(ref data);
			Debug.Output(DebugModeBits.PresentationLayer, size.ToString());

			return size;
		}

		/// <summary>
		/// Read the call list entry with the given index from the NORRODEX293.
		/// </summary>
		/// <param name="index">Absolute index into the call list.</param>
		/// <returns>Returns the Call read from the NORRODEX293.</returns>
		public Call ReadCallListEntry(UInt16 index) {
			Debug.Output(DebugModeBits.PresentationLayer, "Reading call list entry");

			Packet answer = session.DataGet(SessionLayer.DataSource.CALLLIST, SessionLayer.ReadDataCommand.READ, index);
			IEnumerable<Byte> data = answer.Data;
			ReadWord(ref data);
			string dateTime10 = ReadASCIIString(ref data);
			DateTime timestamp = DateTime.ParseExact("20" + dateTime10, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
			string phonenumber = ReadASCIIString(ref data);

			return new Call(timestamp, phonenumber);
		}

		/// <summary>
		/// Clear call list.
		/// </summary>
		public void ClearCallList() {
			Debug.Output(DebugModeBits.PresentationLayer, "Clearing call list");

			// The call list reset is sent with a zero word rather than the current size.
			session.DataSet(SessionLayer.DataSource.CALLLIST, SessionLayer.WriteDataCommand.RESET, WriteWord(0));
		}

		#endregion
		#region Appointments

		/// <summary>
		/// Get number of appointments.
		/// </summary>
		/// <returns>Number of appointments.</returns>
		public byte GetNumberOfAppointments() {
			Debug.Output(DebugModeBits.PresentationLayer, "Getting number of appointments");

			Packet answer = session.DataGet(SessionLayer.DataSource.APPOINTMENTS, SessionLayer.ReadDataCommand.COUNT);
			IEnumerable<Byte> data = answer.Data;
			byte size = ReadByte(ref data);
			// The COUNT reply for this source holds two bytes: the first is the appointment count,
			// the second is the timed control action count read by GetNumberOfTimedControlActions.
			byte timedControlActionCount = ReadByte(ref data);
			Debug.Output(DebugModeBits.PresentationLayer, size.ToString());

			return size;
		}

		/// <summary>
		/// Read the appointment with the given index from the NORRODEX293.
		/// </summary>
		/// <param name="index">Absolute index into the appointment list.</param>
		/// <returns>Returns the appointment read from the NORRODEX293.</returns>
		public Appointment ReadAppointment(int index) {
			Debug.Output(DebugModeBits.PresentationLayer, "Reading appointment");

			// Appointments and timed control actions share one source; an appointment index goes
			// in the first byte with the second byte zero, and the index is truncated to 0-255.
			Packet answer = session.DataGet(SessionLayer.DataSource.APPOINTMENTS, SessionLayer.ReadDataCommand.READ, new byte[] { (byte)index, 0x00 });
			IEnumerable<Byte> data = answer.Data;
			byte appointmentSelectorChar = ReadByte(ref data); // ('2')
			// Skips the byte after the selector; AddAppointment writes 0 there.
			data = data.Skip(1);
			Appointment.Repeat repeat = (Appointment.Repeat)(ReadByte(ref data));
			// Trimmed before parsing; ParseExact throws if the text is not exactly yyMMddHHmm
			// after the "20" prefix.
			string dateTime10 = ReadASCIIString(ref data).Trim();
			DateTime timestamp = DateTime.ParseExact("20" + dateTime10, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
			string text = ReadASCIIString(ref data);
			return new Appointment(timestamp, repeat, text);
		}

		/// <summary>
		/// Clear appointments.
		/// </summary>
		public void ClearAppointments() {
			Debug.Output(DebugModeBits.PresentationLayer, "Clearing appointments");

			// The reset carries the current appointment count in the first byte and zero in the
			// second, mirroring the timed control reset.
			session.DataSet(SessionLayer.DataSource.APPOINTMENTS, SessionLayer.WriteDataCommand.RESET, WriteByte(GetNumberOfAppointments()).Concat(WriteByte(0)));
		}

		/// <summary>
		/// Adds an appointment.
		/// </summary>
		/// <param name="entry">The appointment to write.</param>
		public void AddAppointment(Appointment entry) {
			Debug.Output(DebugModeBits.PresentationLayer, "Adding appointment");
			// Written as ten digits with no terminator, followed directly by the zero-terminated
			// text; ReadAppointment reads both back as one string up to the first zero.
			string dateTime = entry.dateTime.ToString("yyMMddHHmm", CultureInfo.InvariantCulture);

			session.DataSet(SessionLayer.DataSource.APPOINTMENTS, SessionLayer.WriteDataCommand.ADD,
							WriteByte(1).Concat(WriteByte(0)).Concat(WriteByte((byte)(entry.repeat)))
							.Concat(WriteASCIIStringWithoutTermination(dateTime).Concat(WriteASCIIString(entry.information))));
		}

		#endregion
		#region Control times

		/// <summary>
		/// Get number of control actions.
		/// </summary>
		/// <returns>Number of control actions.</returns>
		public byte GetNumberOfTimedControlActions() {
			Debug.Output(DebugModeBits.PresentationLayer, "Getting number of control actions");

			Packet answer = session.DataGet(SessionLayer.DataSource.APPOINTMENTS, SessionLayer.ReadDataCommand.COUNT);
			// Skips the appointment count to reach the second byte of the shared COUNT reply.
			IEnumerable<Byte> data = answer.Data.Skip(1);
			return ReadByte(ref data);
		}

		/// <summary>
		/// Read the control action with the given index from the NORRODEX293.
		/// </summary>
		/// <param name="index">Absolute index into the timed control action list.</param>
		/// <returns>Returns the timed control action read from the NORRODEX293.</returns>
		public TimedControlAction ReadTimedControlAction(int index) {
			Debug.Output(DebugModeBits.PresentationLayer, "Reading timed control action");

			// Timed control actions use the second byte of the index pair, with the first byte
			// zero.
			Packet answer = session.DataGet(SessionLayer.DataSource.APPOINTMENTS, SessionLayer.ReadDataCommand.READ, new byte[] { 0x00, (byte)index });
			IEnumerable<Byte> data = answer.Data;
			data = data.Skip(1);	// First byte indicates action type. We can ignore that as it is always 0x00
			byte unknown = ReadByte(ref data);
			byte weekdays = ReadByte(ref data);
			// Bit 7 gives the single action for all days: set means switch on. Bits 0-6 pick the
			// days, e.g. 0x85 switches on for days 0 and 2.
			TimedControlAction.Action mainAction = (weekdays & 0x80) == 0x80 ? TimedControlAction.Action.SWITCH_ON : TimedControlAction.Action.SWITCH_OFF;
			TimedControlAction.Action[] days = new TimedControlAction.Action[7];
			for(int i = 0; i < 7; i++) {
				int bit = (1 << i);
				days[i] = (weekdays & bit) == bit ? mainAction : TimedControlAction.Action.DO_NOTHING;
			}

			string dateTime10 = ReadASCIIString(ref data).Trim();
			// Only hour and minute are kept; the date part is a placeholder, which
			// AddTimedControlAction always writes as 990101.
			DateTime timestamp = DateTime.ParseExact("20" + dateTime10, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
			TimedControlAction.DayTime timeFrame = new TimedControlAction.DayTime(timestamp.Hour, timestamp.Minute);

			return new TimedControlAction(timeFrame, days);
		}

		/// <summary>
		/// Clear timed control actions.
		/// </summary>
		public void ClearTimedControlActions() {
			Debug.Output(DebugModeBits.PresentationLayer, "Clearing timed control");

			session.DataSet(SessionLayer.DataSource.APPOINTMENTS, SessionLayer.WriteDataCommand.RESET, WriteByte(0).Concat(WriteByte(GetNumberOfTimedControlActions())));
		}

		/// <summary>
		/// Adds a timed control action.
		/// </summary>
		/// <param name="entry">The timed control action to write.</param>
		public void AddTimedControlAction(TimedControlAction entry) {
			Debug.Output(DebugModeBits.PresentationLayer, "Adding timed control action");

			// One byte can hold only one action for all days, so the first non-idle action wins.
			// Mixed on and off days are reduced to it, and a rule with no active day defaults to
			// switch on.
			TimedControlAction.Action mainAction = TimedControlAction.Action.SWITCH_ON;
			foreach(TimedControlAction.Action act in entry.actions) {
				if(act != TimedControlAction.Action.DO_NOTHING) {
					mainAction = act;
					break;
				}
			}

			byte weekdays = 0;
			for(int i = 0; i < 7; i++) {
				byte bit = ((byte)(1 << i));
				weekdays |= (byte)((entry.actions[i] == TimedControlAction.Action.DO_NOTHING) ? 0 : bit);
			}
			weekdays |= ((mainAction == TimedControlAction.Action.SWITCH_ON) ? (byte)(1 << 7) : (byte)0);

			// Placeholder date plus HHmm, e.g. 7:05 gives "9901010705", which makes the time
			// string the same ten-digit length as an appointment's.
			string dateTime = "990101" + entry.dayTime.hour.ToString("D2") + entry.dayTime.minute.ToString("D2");

			session.DataSet(SessionLayer.DataSource.APPOINTMENTS, SessionLayer.WriteDataCommand.ADD,
							WriteByte(0).Concat(WriteByte(1)).Concat(WriteByte(weekdays))
							.Concat(WriteASCIIStringWithoutTermination(dateTime))
							.Concat(WriteASCIIString(String.Empty)));
		}
		#endregion
		#region Configuration
		/// <summary>
		/// Reads the configuration from the Appliance.
		/// </summary>
		public PhoneConfig ReadPhoneConfig(PhoneLimits limits) {
			Debug.Output(DebugModeBits.PresentationLayer, "Reading phone configuration");

			var data = session.DataGetSequenceWithParam(SessionLayer.DataSource.ACTION_LOAD_DATA, SessionLayer.ReadDataCommand.CONFIG, new byte[] { 0x00 });

			int count = data.Count();
			Debug.Output(DebugModeBits.PresentationLayer, "received " + count + " bytes of config data");
			// we can't read unsigned variables in .NET without copying so .. this is a ugly workaround:
			var sb = new StringBuilder(count * 3);
			foreach(byte b in data) {
				sb.Append(b.ToString("X2")).Append(" ");
			}
			Debug.Output(DebugModeBits.PresentationLayer, sb.ToString());

			// Decode the data bytes
			return new PhoneConfig(data, limits);
		}

		/// <summary>
		/// Writes a configuration to the Appliance.
		/// </summary>
		public void WritePhoneConfiguration(PhoneConfig config) {
			Debug.Output(DebugModeBits.PresentationLayer, "Writing phone configuration");
			// The whole configuration is buffered first so that the length can be logged and the
			// stream replayed from the start.
			MemoryStream ms = new MemoryStream();

			config.StreamLine(ms);

			Debug.Output(DebugModeBits.PresentationLayer, "Writing " + ms.Length + " bytes of config data...");
			// we can't read unsigned variables in .NET without copying so .. this is a ugly workaround:
			StringBuilder sb = new StringBuilder((int)ms.Length * 3);
			foreach(byte b in ms.ToArray()) {
				sb.Append(b.ToString("X2")).Append(" ");
			}
			Debug.Output(DebugModeBits.PresentationLayer, sb.ToString());

			// Rewinds after StreamLine has written to the stream, otherwise the session would read
			// from the end and send nothing.
			ms.Seek(0, SeekOrigin.Begin);

			session.DataSetSequenceWithParam(SessionLayer.DataSource.ACTION_LOAD_DATA, SessionLayer.WriteDataCommand.CONFIG, 0x00, ms);
		}
		#endregion
		#region Audio Recordings

		/// <summary>
		/// Gets the number of audio recordings.
		/// </summary>
		/// <returns>The number of audio recordings.</returns>
		public UInt16 GetNumberOfAudioRecordings() {
			Debug.Output(DebugModeBits.PresentationLayer, "Getting number of audio recordings");

			Packet answer = session.DataGet(SessionLayer.DataSource.RECORDING, SessionLayer.ReadDataCommand.COUNT);
			IEnumerable<byte> data = answer.Data;
			var count = ReadWord(ref data);
			Debug.Output(DebugModeBits.PresentationLayer, count.ToString() + " audio recordings");
			return count;
		}

		/// <summary>
		/// Gets descriptor for the desired audio recording.
		/// </summary>
		/// <param name="index">The index of the audio recording descriptor.</param>
		/// <returns>Returns the audio recording descriptor.</returns>
		public AudioRecordingDescriptor ReadAudioRecordingDescriptor(UInt16 index) {
			Debug.Output(DebugModeBits.PresentationLayer, "Getting audio recording descriptor for #" + index.ToString());

			Packet answer = session.DataGet(SessionLayer.DataSource.RECORDING, SessionLayer.ReadDataCommand.DATE, index);
			IEnumerable<byte> data = answer.Data;
			// No leading word here, unlike the phone book and call list records.
			string dateTime10 = ReadASCIIString(ref data);		// yyMMddHHmm
			DateTime timestamp = DateTime.ParseExact("20" + dateTime10, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
			byte unknown = ReadByte(ref data);
			
			return new AudioRecordingDescriptor(index, timestamp);
		}

		/// <summary>
		/// Reads an audio recording from the Appliance.
		/// </summary>
		/// <param name="index">Index of the desired audio recording.</param>
		/// <param name="outputStream">The outputstream to write the audio recording to.</param>
		public void ReadAudioRecording(UInt16 index, System.IO.Stream outputStream) {
			Debug.Output(DebugModeBits.PresentationLayer, "Reading audio recording");
			// for recordings, the index is 0-based. Index ranges from 0 - n-1
			// where n is the number of items in the Announcements  list.
			index++;

			var data = session.DataGetSequence(SessionLayer.DataSource.RECORDING, SessionLayer.ReadDataCommand.READ, index);
			outputStream.Write(data.ToArray(), 0, data.Count());
		}

		/// <summary>
		/// Stores an audio recording in the Appliance.
		/// </summary>
		/// <param name="index">Index where to store this audio recording.</param>
		/// <param name="fileStream">The inputstream containing the audio data.</param>
		public void AddAudioRecording(UInt16 index, System.IO.FileStream fileStream) {
			Debug.Output(DebugModeBits.PresentationLayer, "Writing audio recording");
			
			session.DataSetSequence(SessionLayer.DataSource.RECORDING, SessionLayer.WriteDataCommand.WRITE, index, fileStream);
		}

		/// <summary>
		/// Removes an audio recording from the Appliance.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAudioRecording(UInt16 index) {
			UInt16 mx = GetNumberOfAudioRecordings();

			Debug.Output(DebugModeBits.PresentationLayer, "Removing audio recording #" + index.ToString() + " of " + mx.ToString());
			// Start and end of the delete range are the same index, so exactly one recording is
			// removed; the count read above is used only for logging.
			session.DataSet(SessionLayer.DataSource.RECORDING, SessionLayer.WriteDataCommand.DELETE, WriteWord(index).Concat(WriteWord(index)));
		}

		/// <summary>
		/// Removes all audio recordings from the Appliance.
		/// </summary>
		public void ClearAudioRecordings() {
			Debug.Output(DebugModeBits.PresentationLayer, "Removing all audio recordings");
			// Repeats the reset until the count reaches zero, because one reset may not clear
			// everything. If the device never reports zero, this loop never ends.
			while (GetNumberOfAudioRecordings() != 0)
				session.DataSet(SessionLayer.DataSource.RECORDING, SessionLayer.WriteDataCommand.RESET, this.WriteWord(50));
		}
		#endregion// Audio Recordings
		#region Answering machine

		/// <summary>
		/// Returns the highest index whose announcement or end message
		/// is in use on the answer machine.
		/// </summary>
		/// <returns></returns>
		private int GetMaxAnnouncementIndexUsed() {
			Debug.Output(DebugModeBits.PresentationLayer, "Getting number of answer machine announcements");

			// The COUNT reply has one status byte per line: bit 0 means an announcement is
			// present, bit 1 an end message.
			Packet answer = session.DataGet(SessionLayer.DataSource.PLAYBACK, SessionLayer.ReadDataCommand.COUNT);
			IEnumerable<byte> data = answer.Data;
			int mx = 0;
			int index = 0;
			foreach (var b in data) {
				if ((b & 0x3) != 0)
					// Number is one less than actual index
					mx = index;
				index++;
			}
			// Returns the zero-based position of the last byte with either bit set, or 0 if none
			// is set, which can't be told apart from only the first slot in use.
			return mx;
		}

		/// <summary>
		/// Returns the count of the end messages recorded on the answer machine.
		/// This count is not included in the answer of a normal count from the
		/// controller. here is no explicit command to get the count of the
		/// end messages.
		/// </summary>
		/// <returns></returns>
		private int GetNumberOfEndMessages() {
			Debug.Output(DebugModeBits.PresentationLayer, "Getting number of answer machine end messages");

			Packet answer = session.DataGet(SessionLayer.DataSource.PLAYBACK, SessionLayer.ReadDataCommand.COUNT);
			IEnumerable<byte> data = answer.Data;
			int count = 0;
			foreach (var b in data) {
				// bit 1 of a slot's status byte is its end message
				if ((b & 0x2) != 0)
					count++;
			}
			return count;
		}

		/// <summary>
		/// Reads the descriptor for the MSN of the requested index. The descriptor does contain
		/// the mode for the announcement and the end message and the
		/// size of the end message and the annauncement.

		/// </summary>
		/// <param name="index">The index of the MSN.</param>
		/// <returns>Returns descriptor of the MSN.</returns>
		public AnnouncementsPerMSN ReadAnnouncementDescr(int index) {
			Debug.Output(DebugModeBits.PresentationLayer, "Reading answer machine announcements");

			Packet answer = session.DataGet(SessionLayer.DataSource.PLAYBACK, SessionLayer.ReadDataCommand.COUNT);
			IEnumerable<byte> data = answer.Data;
			// ElementAt throws if the index is beyond the status bytes the device returns.
			byte b = data.ElementAt(index);
			// Only the device state is known here, so everything present is reported as PHONE;
			// FILE and DELETE are set elsewhere.
			return new AnnouncementsPerMSN(((b & 0x1) != 0) ? AnnouncementsPerMSN.Status.PHONE : AnnouncementsPerMSN.Status.NONE, ((b & 0x2) != 0) ? AnnouncementsPerMSN.Status.PHONE : AnnouncementsPerMSN.Status.NONE);
		}

		/// <summary>
		/// Reads an announcement from the Appliance.
		/// </summary>
		/// <param name="index">Index of the desired announcement.</param>
		/// <param name="outputStream">The outputstream to write the announcement to.</param>
		public void ReadAnnouncement(byte index, Stream outputStream) {
			Debug.Output(DebugModeBits.PresentationLayer, "Reading answer machine announcement");
			// for announcements, the index is 0-based. Index ranges from 0 - 10
			// where 10 is the end message officially belonging to the 11th
			// CallForwardingTarget
			index++;

			var data = session.DataGetSequence(SessionLayer.DataSource.PLAYBACK, SessionLayer.ReadDataCommand.READ, index);
			outputStream.Write(data.ToArray(), 0, data.Count());
		}

		/// <summary>
		/// Reads an end message from the Appliance.
		/// </summary>
		/// <param name="index">Index of the desired end message.</param>
		/// <param name="outputStream">The outputstream to write the end message to.</param>
		public void ReadEndMessage(byte index, Stream outputStream) {
			Debug.Output(DebugModeBits.PresentationLayer, "Reading answer machine end message");
			// for end messages, the index is 10-based. Index ranges from 10 - n+9
			// where n is the number of items in the EndMessages list.
			index += 11;

			var data = session.DataGetSequence(SessionLayer.DataSource.PLAYBACK, SessionLayer.ReadDataCommand.READ, index);
			outputStream.Write(data.ToArray(), 0, data.Count());
		}

		/// <summary>
		/// Stores an announcement in the Appliance.
		/// </summary>
		/// <param name="index">Index where to store this announcement.</param>
		/// <param name="fileStream">The inputstream containing the announcement.</param>
		public void WriteAnnouncement(UInt16 index, System.IO.FileStream fileStream) {
			Debug.Output(DebugModeBits.PresentationLayer, "Writing answer machine announcement");
			// for announcements, the index is 0-based. Index ranges from 0 - 10
			// where 10 is the end message officially belonging to the 11th
			// CallForwardingTarget
			index++;

			session.DataSetSequence(SessionLayer.DataSource.PLAYBACK, SessionLayer.WriteDataCommand.WRITE, index, fileStream);
		}

		/// <summary>
		/// Stores an end message in the Appliance.
		/// </summary>
		/// <param name="index">Index where to store this end message.</param>
		/// <param name="fileStream">The inputstream containing the end message.</param>
		public void WriteEndMessage(UInt16 index, System.IO.FileStream fileStream) {
			Debug.Output(DebugModeBits.PresentationLayer, "Writing answer machine end message");
			// for end messages, the index is 10-based. Index ranges from 10 - n+9
			// where n is the number of items in the EndMessages list.
			index += 11;
			// end message (index > 9) means bit 9 is set
			index |= 0x100;
			// end message and announcement message of the 11th CallForwardingTarget use the same index (10)

			session.DataSetSequence(SessionLayer.DataSource.PLAYBACK, SessionLayer.WriteDataCommand.WRITE, index, fileStream);
		}

		/// <summary>
		/// Removes an announcement from the Appliance.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAnnouncement(UInt16 index) {
			Debug.Output(DebugModeBits.PresentationLayer, "Removing announcement");
			// for announcements, the index is 0-based. Index ranges from 0 - 10
			// where 10 is the end message officially belonging to the 11th
			// CallForwardingTarget

			session.DataSet(SessionLayer.DataSource.PLAYBACK, SessionLayer.WriteDataCommand.DELETE, WriteWord(index + 1).Concat(WriteWord(this.GetMaxAnnouncementIndexUsed())));
		}

		/// <summary>
		/// Removes an end message from the Appliance.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveEndMessage(UInt16 index) {
			Debug.Output(DebugModeBits.PresentationLayer, "Removing end message");
			// for end messages, the index is 10-based. Index ranges from 10 - n+9
			// where n is the number of items in the EndMessages list.
			index += 10;

			// end messages and announcement messages of the 11th CallForwardingTarget use the same index (10)
			session.DataSet(SessionLayer.DataSource.PLAYBACK, SessionLayer.WriteDataCommand.DELETE, WriteWord(index + 1).Concat(WriteWord(this.GetNumberOfEndMessages())));
		}
		#endregion
		#region Helpful low level converter functions

		/// <summary>
		/// Read a string from its data bytes.
		/// </summary>
		/// <param name="data">IEnumerable of bytes from which to read the string. This enumerable's underlying data will be modified after this method has returned.</param>
		/// <returns>Returns the string presenting the bytes (decoded using IBM850).</returns>
		string ReadASCIIString(ref IEnumerable<byte> data) {
			Debug.Output(DebugModeBits.PresentationLayer, "Reading string");
			// Strings end at the first zero byte; if none is present the whole rest of the data is
			// taken.
			Func<Byte, bool> pred = (byte currentByte) => currentByte != (byte)0;
			Encoding encoding = Encoding.Default;
			try {
				// Falls back to the system code page if IBM 850 is not available.
				encoding = Encoding.GetEncoding("ibm850");
			} catch {

			}
			string result = new string(encoding.GetChars(data.TakeWhile(pred).ToArray()));
			// Skips by character count, which equals the byte count only because IBM 850 is
			// single-byte, plus one for the terminator.
			data = data.Skip(result.Length + 1);	// Skip zero terminator as well
			return result;
		}

		/// <summary>
		/// Read a word from its data bytes. A word is assumed to be a unsigned 2 byte value saved in network byte order.
		/// </summary>
		/// <param name="data">IEnumerable of bytes from which to read the word. This enumerable's underlying data will be modified after this method has returned.</param>
		/// <returns>Returns the UInt16 presenting the bytes.</returns>
		UInt16 ReadWord(ref IEnumerable<Byte> data) {
			Debug.Output(DebugModeBits.PresentationLayer, "Reading word");
			// Big endian, e.g. 0x01 0x2C gives 300. Fewer than two bytes makes ElementAt throw.
			UInt16 result = (UInt16)((data.ElementAt(0) << 8) | data.ElementAt(1));
			data = data.Skip(2);
			return result;
		}

		/// <summary>
		/// Read a word from its data bytes. A word is assumed to be a unsigned 2 byte value saved in host byte order.
		/// </summary>
		/// <param name="data">IEnumerable of bytes from which to read the word. This enumerable's underlying data will be modified after this method has returned.</param>
		/// <returns>Returns the UInt16 presenting the bytes.</returns>
		UInt16 ReadWordLittleEndian(ref IEnumerable<Byte> data) {
			Debug.Output(DebugModeBits.PresentationLayer, "Reading word");
			UInt16 result = (UInt16)(data.ElementAt(0) | (data.ElementAt(1) << 8));
			data = data.Skip(2);
			return result;
		}

		/// <summary>
		/// Read a byte from its data bytes.
		/// </summary>
		/// <param name="data">IEnumerable of bytes from which to read the value. This enumerable's underlying data will be modified after this method has returned.</param>
		/// <returns>Returns the byte from the data.</returns>
		byte ReadByte(ref IEnumerable<Byte> data) {
			Debug.Output(DebugModeBits.PresentationLayer, "Reading byte");
			// Throws if the data is empty.
			byte result = data.First();
			data = data.Skip(1);
			return result;
		}

		/// <summary>
		/// Create bytes for writing a string.
		/// </summary>
		/// <param name="s">String to write.</param>
		/// <returns>Returns an IEnumerable of bytes corresponding to the given string. The returned data have been encoded using a 0 terminated IBM-850 sequence.</returns>
		IEnumerable<Byte> WriteASCIIString(String s) {
			Debug.Output(DebugModeBits.PresentationLayer, "Writing string");
			return this.WriteASCIIStringWithoutTermination(s).Concat(new byte[] { 0x00 });
		}

		/// <summary>
		/// Create bytes for writing a string.
		/// </summary>
		/// <param name="s">String to write.</param>
		/// <returns>Returns an IEnumerable of bytes corresponding to the given string.
		/// The returned data has been IBM-850 encoded without termination byte.</returns>
		IEnumerable<Byte> WriteASCIIStringWithoutTermination(String s) {
			Debug.Output(DebugModeBits.PresentationLayer, "Writing string");
			byte[] unicode_bytes = UnicodeEncoding.Unicode.GetBytes(s);
			Encoding encoding = Encoding.Default;
			try {
				encoding = Encoding.GetEncoding("ibm850");
			} catch {
			}
			
			// Characters missing from the target code page are replaced by the encoder's fallback,
			// so the device may receive other text.
			return Encoding.Convert(UnicodeEncoding.Unicode, encoding, unicode_bytes);
		}

		/// <summary>
		/// Create bytes for writing a word value.
		/// </summary>
		/// <param name="num">Number to write.</param>
		/// <returns>Returns an IEnumerable of bytes corresponding to the given word. The return value is two bytes in network byte order.</returns>
		IEnumerable<Byte> WriteWord(int num) {
			Debug.Output(DebugModeBits.PresentationLayer, "Writing word");
			// Values outside 0-65535 wrap silently when cast.
			UInt16 us = (UInt16)num;
			return new byte[] { (byte)(us >> 8), (byte)(us) };
		}

		/// <summary>
		/// Create bytes for writing a word value in little endian format.
		/// </summary>
		/// <param name="num">Number to write.</param>
		/// <returns>Returns an IEnumerable of bytes corresponding to the given word. The return value is two bytes in host byte order.</returns>
		IEnumerable<Byte> WriteWordLittleEndian(int num) {
			Debug.Output(DebugModeBits.PresentationLayer, "Writing word");
			UInt16 us = (UInt16)num;
			return new byte[] { (byte)(us), (byte)(us >> 8) };
		}

		/// <summary>
		/// Create bytes for writing a single byte.
		/// </summary>
		IEnumerable<Byte> WriteByte(byte b) {
			Debug.Output(DebugModeBits.PresentationLayer, "Writing byte");
			return new byte[] { b };
		}
		#endregion
	}


}
