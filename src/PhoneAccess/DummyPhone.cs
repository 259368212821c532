/*
 * Simulates a phone entirely in memory: every Read method returns the stored object itself, and
 * every Write replaces it with a new instance built from the argument. Call-control actions only
 * show an info message. State survives between runs through Load and Save, which store a type hash
 * followed by the serialized object in DummyPhone.dat. Load falls back to a fresh instance on any
 * error and seeds sample calls and recordings when those lists are empty; Dispose saves.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using ZalvoLix.PhoneAccess.Data;
using System.Linq;
using System.Threading;

namespace ZalvoLix.PhoneAccess
{
	[Serializable()]
	class DummyPhone : IPhone, IDisposable
	{
		PhoneBook dummyPhoneBook = new PhoneBook();
		
		CallList dummyCallList = new CallList();
		
	    AudioRecordings dummyAudioRecordings = new AudioRecordings(phoneLimits.maxAudioRecordings);
		
		Appointments dummyAppointments = new Appointments();
		
		TimedControl dummyTimedControl = new TimedControl();
		
		/// <summary>
		/// Capacities come from the static phoneLimits: maxMSNs 8 gives eight default per-MSN
		/// entries in the MSN, call-signalling and answer-machine configs.
		/// </summary>
		MSNConfig dummyMSNConfig   = new MSNConfig(phoneLimits.maxMSNs);
		
		CallSignallingConfig dummyCallSignallingConfig = new CallSignallingConfig(phoneLimits.maxMSNs);
		
		AnswerMachineConfig dummyAnswerMachineConfig   = new AnswerMachineConfig(phoneLimits.maxMSNs);
		
		Announcements dummyAnnouncements = new Announcements(phoneLimits.maxAnnouncements);
		
		CallForwardingConfig dummyCallForwardingConfig = new CallForwardingConfig(phoneLimits.maxMSNs);
		
		MessageForwardingConfig dummyMessageForwardingConfig = new MessageForwardingConfig(phoneLimits.maxMSNs);
		
        BarredNumbersConfig dummyBarredNumbersConfig = new BarredNumbersConfig(phoneLimits.maxBarredNumbers);
		
		/// <summary>
		/// Not serialized, so after Load restores a saved instance this is null until EventHandler
		/// is set again.
		/// </summary>
		[NonSerializedAttribute()]
		EventHandler<EventArgs> eventHandler   = null;

		/// <summary>
		/// Private, so outside code obtains an instance only through Load.
		/// </summary>
		DummyPhone()
		{
		}
		
		/// <summary>
		/// Persists state on disposal; any failure is ignored here, and Save already catches and
		/// logs its own errors.
		/// </summary>
		public void Dispose()
		{
			try
			{
				Save(this);
			}
			catch(Exception)
			{}
		}
		
		public string Product
		{
			get
			{
				return "Software Dummy";
			}
		}
		
		public string Vendor
		{
			get
			{
				return string.Empty;
			}
		}
		
		public string FirmwareVersion
		{
			get
			{
				return "1.0";
			}
		}
		
		public string HardwareVersion
		{
			get
			{
				return "1.0";
			}
		}
		
		/// <summary>
		/// Vendor is empty, so the first branch applies and the result is just "Software Dummy"; a
		/// vendor "X" would give "X Software Dummy".
		/// </summary>
		public override string ToString()
		{
			return (Vendor.Length == 0 ? Vendor : Vendor + " ") + Product;
		}
		
		public EventHandler<EventArgs> EventHandler
		{
			get 
			{
				return eventHandler;
			}
			set 
			{
				eventHandler   = value;
			}
		}

		/// <summary>
		/// Returns a boxed 1 as a placeholder, and WriteEntireConfig ignores its argument, so no
		/// whole-config round trip takes place.
		/// </summary>
		public object ReadEntireConfig()
		{
		    return 1; // Dummy config;
		}
		
		public void WriteEntireConfig(object configData)
		{}

		/// <summary>
		/// Call-control operations only display a message and change no state.
		/// </summary>
		public void Accept()
		{
			Common.InfoMessage("Simulated accept");
		}
		
	    public void HangUp()
		{
			Common.InfoMessage("Simulated hangup");
		}

		public void Dial(String number)
		{
			Common.InfoMessage(String.Format("Simulated dialing: {0}", number));
		}
		
		
		public void Redirect()
		{
			Common.InfoMessage("Simulated redirect");
		}
		
		public void Mute()
		{
			Common.InfoMessage("Mute");
		}
		
		public void ReadPhoneInfo()
		{
		}
		
		/// <summary>
		/// Returns the live object, so a caller's edits change the dummy state even without a Write
		/// call.
		/// </summary>
		public PhoneBook ReadPhoneBook()
		{
			return dummyPhoneBook;
		}
		
		/// <summary>
		/// Stores a new PhoneBook whose entries are new PhoneBookEntry objects, so later edits to
		/// the caller's book or entries do not reach the dummy.
		/// </summary>
		public void WritePhoneBook(PhoneBook phoneBook)
		{ 
			dummyPhoneBook = new PhoneBook(phoneBook);			
		}
		
		public CallList ReadCallList()
		{
			return dummyCallList;
		}
		
		/// <summary>
		/// Replaces the list with an empty one; if it is saved empty, Load seeds two sample calls
		/// on the next start.
		/// </summary>
		public void ClearCallList()
		{
			dummyCallList = new CallList();
		}
		
		public AudioRecordings ReadAudioRecordings()
		{
			return dummyAudioRecordings;
		}
		
		public void RemoveAudioRecording(AudioRecordingDescriptor descriptor)
		{
			dummyAudioRecordings.Remove(descriptor);
		}
		
		public void ClearAudioRecordings()
		{
		    // Capacity is read from PhoneFinder.Phone.Limits rather than from the phoneLimits
		    // field.
		    dummyAudioRecordings = new AudioRecordings(PhoneFinder.Phone.Limits.maxAudioRecordings);
		}
		
		/// <summary>
		/// Ignores index and copies ding.wav from %SystemRoot%\Media over destFileName; if
		/// SystemRoot is unset, Path.Combine throws on the null path.
		/// </summary>
		public void ReadAudioRecording(int index, string destFileName)
		{
		    string fileName = Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("SystemRoot"), "Media"), "ding.wav");
		    File.Copy(fileName, destFileName, true);
		}
		
		public void WriteAudioRecording(string sourceFilePath)
		{
		}
		
		public Appointments ReadAppointments()
		{
			return dummyAppointments;
		}
		
		public void WriteAppointments(Appointments appointments)
		{
			dummyAppointments = new Appointments(appointments);
		}
		
		public TimedControl ReadTimedControl()
		{
			return dummyTimedControl;
		}
		
		public void WriteTimedControl(TimedControl timedControl)
		{
			dummyTimedControl = new TimedControl(timedControl);
		}
		
		public MSNConfig ReadMSNConfig()
		{
			return dummyMSNConfig;
		}
		
		public void WriteMSNConfig(MSNConfig config)
		{
			dummyMSNConfig = new MSNConfig(config);
		}
		
		public CallSignallingConfig ReadCallSignallingConfig()
		{
			return dummyCallSignallingConfig;
		}
		
		public void WriteCallSignallingConfig(CallSignallingConfig config)
		{
			dummyCallSignallingConfig = new CallSignallingConfig(config);
		}
		
		public AnswerMachineConfig ReadAnswerMachineConfig()
		{
			return dummyAnswerMachineConfig;
		}
		
		public void WriteAnswerMachineConfig(AnswerMachineConfig config)
		{
			dummyAnswerMachineConfig = new AnswerMachineConfig(config);
		}
		
		public Announcements ReadAnnouncements()
		{
			return dummyAnnouncements;
		}		
		
		/// <summary>
		/// Announcement and end-message transfers and removals are accepted and do nothing, as does
		/// WriteAudioRecording.
		/// </summary>
		public void ReadAnnouncement(int index, string destFilePath)
		{
		}
		
		public void ReadEndMessage(int index, string destFilePath)
		{
		}
		
		public void WriteAnnouncement(int index, string srcFilePath)
		{
		}
		
		public void WriteEndMessage(int index, string srcFilePath)
		{
		}
		
		public void RemoveAnnouncement(int index)
		{
		}
		
		public void RemoveEndMessage(int index)
		{
		}
		
		public CallForwardingConfig ReadCallForwardingConfig()
		{
			return dummyCallForwardingConfig;
		}
		
		public void WriteCallForwardingConfig(CallForwardingConfig config)
		{
			dummyCallForwardingConfig = new CallForwardingConfig(config);
		}
		
		public MessageForwardingConfig ReadMessageForwardingConfig()
		{
			return dummyMessageForwardingConfig;
		}

		public void WriteMessageForwardingConfig(MessageForwardingConfig config)
		{
			dummyMessageForwardingConfig = new MessageForwardingConfig(config);
		}

		public BarredNumbersConfig ReadBarredNumbersConfig()
		{
			return dummyBarredNumbersConfig;
		}

		public void WriteBarredNumbersConfig(BarredNumbersConfig config)
		{
			dummyBarredNumbersConfig = new BarredNumbersConfig(config);
		}

		/// <summary>
		/// Firmware checks report ready at once without waiting for timeoutSec, and WriteFirmware
		/// reads nothing from the reader.
		/// </summary>
		public bool IsReadyForFirmwareUpdate(int timeoutSec)
		{
			return true;
		}
		
		public bool PrepareForFirmwareUpdate(int timeoutSec)
		{
			return true;
		}
		
		public void WriteFirmware(StreamReader reader, long streamByteLength)
		{
		}
		
		/// <summary>
		/// Reads always return null and any assigned callback is dropped, so no progress is ever
		/// reported.
		/// </summary>
		public Action<int> ProgressAction
		{
			get
			{
				return null;
			}
			set
			{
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
		/// Shared by all instances and by the field initializers above, which size their
		/// collections from it.
		/// </summary>
		static PhoneLimits phoneLimits   = new PhoneLimits(
			nEntriesPhoneBook: 100,
			nEntriesCallLog: 20,
			nEntriesAnnouncements: 25,
			nMessageFilterEntries: 6,
			maxLenAnnouncementFile: 16,
			lastPhoneBookEntryNameOffset: 51,
			maxPhoneBookEntryNameLen: 9,
			maxPhoneBookEntryDigitLen: 6,
			maxKeyDigitLen: 1,
			maxMSNDigitLen: 9,
			maxRemoteCodeLen: 1,
			barredNumbersCapacity: 50,
			maxComfortNumbers: 10,
			maxVIPNumbers: 10,
			maxAdditionalHandsets: 4,
			maxAudioRecordings: 20,
			maxMSNs: 8,
			maxBarredNumbers: 3,
			maxAnnouncements: 10);

	    /// <summary>
	    /// Full path of the persistence file that Save writes.
	    /// </summary>
	    static string StorageFileName
	    {
	        get
	        {
	            return Path.Combine(Common.GetUserAppDataPath(), "DummyPhone.dat");
	        }
	    }

		/// <summary>
		/// Never returns null: any read or validation failure produces a fresh instance, and
		/// seeding runs on both paths.
		/// </summary>
		public static DummyPhone Load()
		{
			DummyPhone res = null;
			try
			{
				string filePath = Path.Combine(Common.GetUserAppDataPath(), StorageFileName);
				using(FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{  
					BinaryFormatter formatter = new BinaryFormatter();
					// The hash is read first because Save writes it first; the two Deserialize
					// calls must stay in that order.
					byte[] serializedTypeHash = (byte[]) formatter.Deserialize(stream);
					
					byte[] actualTypeHash = Common.GetTypeHash(typeof(DummyPhone));
					
					// A mismatch means the stored data came from a different DummyPhone type
					// definition; the throw routes to the catch, which discards the file's
					// contents.
					if(! serializedTypeHash.SequenceEqual(actualTypeHash))
						throw new Exception("DummyPhone changed!");
					
					res = (DummyPhone) formatter.Deserialize(stream);
				}

			}
			catch(Exception)
			{
				// Any failure, including a missing file, yields a new instance with default
				// collections.
				res = new DummyPhone();
			}
			
            // Seeding also runs for a loaded instance whose list was saved empty; the first sample
            // call is stamped in UTC, the second in local time.
            if (res.dummyCallList.Count == 0)
            {
                res.dummyCallList.Add(new Call(DateTime.UtcNow, "012345"));
                res.dummyCallList.Add(new Call(DateTime.Now, "543210"));
            }
            
            if (res.dummyAudioRecordings.Count == 0)
            {
				// Pre-increment gives the three descriptors the uids 1, 2 and 3.
				ushort uid = 0;
                res.dummyAudioRecordings.Add(new AudioRecordingDescriptor(++uid, DateTime.Now));
                res.dummyAudioRecordings.Add(new AudioRecordingDescriptor(++uid, DateTime.Today));
                res.dummyAudioRecordings.Add(new AudioRecordingDescriptor(++uid, DateTime.UtcNow));
            }
			return res;
		}
		
		/// <summary>
		/// Writes the type hash and then the object, matching the read order in Load.
		/// </summary>
		public static void Save(DummyPhone dummy)
		{
			try
			{
				// Every save is delayed by half a second before the file is opened.
				Thread.Sleep(500);
				// FileMode.Create truncates any existing file, so a write that fails part-way
				// leaves a damaged file, which Load then discards in favour of a fresh instance.
				using(FileStream stream = new FileStream(StorageFileName, FileMode.Create, FileAccess.Write))
				{  
					BinaryFormatter formatter = new BinaryFormatter();
					byte[] typeHash = Common.GetTypeHash(typeof(DummyPhone));
					formatter.Serialize(stream, typeHash); // Store type hash to detect changes!
					formatter.Serialize(stream, dummy);
					stream.Flush();
				}
			}
			catch(Exception e)
			{
			    // Errors are logged and not rethrown, so callers such as Dispose never see them.
			    Debug.Output("Software Dummy could not save data:" + e.Message);
			}
		}
	}
}
