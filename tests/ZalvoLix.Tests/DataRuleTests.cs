/*
 * Checks the rules that keep bad data off the phone. These cover file rows with a bad number,
 * filter or amount, a phone book over the entry limit, and numbers, MSNs and PINs that break their
 * character or length rules. They also cover a file or stream naming a serialized type from
 * outside the program. A configuration image built byte by byte shows that PhoneConfig writes back
 * exactly what it read, except the fields that were edited. ForeignType counts deserializations,
 * so the binder test can show that none happened.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Xunit;
using ZalvoLix.GUI;
using ZalvoLix.PhoneAccess;
using static ZalvoLix.PhoneAccess.PhoneFinder;

namespace ZalvoLix.Tests
{
	/// <summary>A type from outside the program: it counts how often a formatter created it.</summary>
	[Serializable]
	public class ForeignType
	{
		/// <summary>
		/// CountCreation raises this for each instance a formatter finishes deserializing; the
		/// binder test resets it to 0 first.
		/// </summary>
		public static int Created;

		[OnDeserialized]
		void CountCreation(StreamingContext context)
		{
			Created++;
		}
	}

	[Collection("phone")]
	public class DataRuleTests
	{
		[Fact]
		public void PhoneBookFileWithABadNumberOrFilterIsRefusedAndAnOverLimitBookIsNotWritten()
		{
			PanelPhoneBook panel = DataPanels.Get<PanelPhoneBook>();
			string file = DataJobTests.TempFile(".phonebook");
			// The names on the phone before the test; neither a refused file nor an over-limit
			// write may change them.
			string[] before = Phone.ReadPhoneBook().Select(entry => entry.Name).ToArray();
			panel.ReadFromPhone(null);
			using (Dialogs dialogs = DataPanels.Answer())
			{
				// each after a good row; the book in the panel stays as read
				foreach (string line in new[] { "Bad\t12-3\t0\t0\t0", "Bad\t123\t0\t0\t4", "Bad\t123\t0\t70000\t0" })
				{
					File.WriteAllLines(file, new[] { "Good\t1\t0\t0\t0", line }, Encoding.Unicode);
					panel.LoadFromFile(file);
				}
				// Three refused files give three fileNotLoaded messages.
				Assert.Equal(Enumerable.Repeat(Locale.Translate("fileNotLoaded"), 3), dialogs.MessageBoxTexts);
			}
			panel.SaveToFile(file);
			// Saving shows the panel still holds the book read from the phone, with none of the
			// Good rows loaded.
			Assert.Equal(before, File.ReadAllLines(file, Encoding.Unicode).Select(line => line.Split('\t')[0]));

			int limit = Phone.Limits.maxPhoneBookEntries;
			// Writes limit + 1 rows; they load, but the write that follows must be refused.
			File.WriteAllLines(file, Enumerable.Range(0, limit + 1).Select(i => "Many" + i + "\t" + i + "\t0\t0\t0"), Encoding.Unicode);
			using (Dialogs dialogs = DataPanels.Answer())
			{
				panel.LoadFromFile(file);
				panel.WriteToPhone(null);
				// The refused write shows one message naming the limit.
				Assert.Equal(new[] { string.Format(Locale.Translate("maxPhoneBookEntries0"), limit) }, dialogs.MessageBoxTexts);
			}
			File.Delete(file);
			Assert.Equal(before, Phone.ReadPhoneBook().Select(entry => entry.Name));
		}

		/// <summary>
		/// A configuration image as the phone keeps it (PhoneConfig's field order, sized by the limits), with
		/// call signalling volume 9 and increasing for MSN 0, volume 3 for the others, the given blockDialing
		/// byte and an undocumented tail; volumeAt and blockAt are where those bytes are.
		/// </summary>
		static byte[] ConfigImage(PhoneLimits l, byte blockDialing, out int volumeAt, out int blockAt)
		{
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			// Texts are padded with zero bytes to their size, so a number field is one byte longer
			// than the longest number.
			int number = l.maxPhoneNumberLength + 1, msns = l.maxMSNs;
			Action<int, string, int> texts = (count, text, size) =>
			{
				// Writes count fields of size bytes each: the ASCII text followed by zeros.
				for (int i = 0; i < count; i++) w.Write(Encoding.ASCII.GetBytes(text.PadRight(size, '\0')));
			};
			Action<int, byte> bytes = (count, value) => w.Write(Enumerable.Repeat(value, count).ToArray());
			// An eight-byte date: three zeros, then the day and the month. The year follows, low
			// byte then high byte, and 7 comes last.
			Action<DateTime> date = d => w.Write(new byte[] { 0, 0, 0, (byte)d.Day, (byte)d.Month, (byte)d.Year, (byte)(d.Year >> 8), 7 });

			texts(msns, "12345", 17);
			bytes(1, 3);	// msnAct
			bytes(msns, 2); bytes(msns, 6); bytes(msns, 1); bytes(msns, 2); bytes(msns, 1);	// answer machine
			bytes(2, 9); bytes(3, 1);	// telCli, telKlop, remote query, erase, pre-query
			texts(3, "5", l.maxCodeLength + 1);
			texts(msns, "33", number); texts(msns, "info", 40); texts(msns, "44", number); bytes(msns, 2); bytes(msns, 1);
			bytes(msns, 66);	// melody
			// Offset of MSN 0's volume byte, where the test checks the written volumes.
			volumeAt = (int)m.Position;
			bytes(1, 9); bytes(msns - 1, 3);
			bytes(1, 1); bytes(msns - 1, 0);	// increasing
			bytes(1, 5);	// contrast
			w.Write(60u);	// charge unit in thousandths: 0.06 is no exact float
			w.Write((ushort)0xBEEF);
			texts(1, "7", l.maxPinLength + 1);
			// Offset of the blocking byte, whose bits the test checks.
			blockAt = (int)m.Position;
			bytes(1, blockDialing);
			texts(l.maxBarredNumbers, "0190", number); texts(l.maxBarredNumbers, "110", number);
			bytes(1, 1); texts(1, "9", number); texts(1, "fxo", 5); bytes(5, 1); texts(1, "8", number); bytes(1, 0x42);
			bytes(14 * number, 0xAB);	// macros
			bytes(1, 2); w.Write((ushort)0x1234);	// version, crc
			for (int i = 0; i < msns; i++)
			{
				bytes(1, 0); bytes(1, 1); bytes(1, 0); texts(3, "66", number);	// call forwarding BUSY
			}
			for (int i = 0; i < msns; i++) w.Write(10u);
			for (int i = 0; i < msns; i++) date(new DateTime(2024, 3, 10));	// a Sunday: day of week 7
			w.Write(10u * (uint)msns);
			w.Write(new byte[] { 0, 0, 0, 0, 0, 0, 0, 1 });	// global reset: none
			w.Write(new byte[] { 0xDE, 0xAD, 0x00, 0xFF });	// undocumented
			return m.ToArray();
		}

		static byte[] StreamLine(PhoneConfig config)
		{
			MemoryStream m = new MemoryStream();
			// StreamLine writes the configuration into the stream; the bytes are returned for
			// comparison.
			config.StreamLine(m);
			return m.ToArray();
		}

		[Fact]
		public void PhoneConfigIsWrittenBackByteForByteWithVolumeNineForIncreasingRingAndTheBlockingBits()
		{
			// Blocking byte 1 | 4 is 5: menu and register and dialing are blocked, the keypad is
			// not.
			byte[] image = ConfigImage(Phone.Limits, 1 | 4, out int volumeAt, out int blockAt);
			PhoneConfig config = new PhoneConfig(image, Phone.Limits);
			// Reading and writing without edits must give the image back exactly, tail included.
			Assert.Equal(image, StreamLine(config));

			// volume 9 on the phone is increasing ring (shown as volume 4); bits 1, 2, 4: menu and register, keypad, dialing
			Assert.Equal("4 True 3 False", string.Join(" ", config.callSignallingConfig[0].volume, config.callSignallingConfig[0].increasing,
				config.callSignallingConfig[1].volume, config.callSignallingConfig[1].increasing));
			Assert.Equal("True False True", string.Join(" ", config.barredNumbersConfig.blockMenuAndRegister,
				config.barredNumbersConfig.blockKeypad, config.barredNumbersConfig.blockDialing));

			config.callSignallingConfig[1].increasing = true;
			config.barredNumbersConfig.blockMenuAndRegister = false;
			config.barredNumbersConfig.blockKeypad = true;
			byte[] written = StreamLine(config);
			// MSN 1 is now increasing too, so it is written as volume 9 as well: 9, 9 and MSN 2's
			// unchanged 3.
			Assert.Equal(new byte[] { 9, 9, 3 }, written.Skip(volumeAt).Take(3));
			// Menu and register are cleared and the keypad is set, while dialing stays blocked: 2
			// | 4 is 6.
			Assert.Equal(2 | 4, written[blockAt]);
			// The edits must not change the image's length.
			Assert.Equal(image.Length, written.Length);
		}

		[Fact]
		public void NumbersMSNsAndPINsAreCheckedForTheirCharactersAndTheirLengthLimits()
		{
			PhoneLimits limits = Phone.Limits;
			// A digit string of the given length, e.g. 12 gives 012345678955 and 5 gives 01234.
			Func<int, string> digits = length => "0123456789".PadRight(length, '5').Substring(0, length);

			// An empty number is valid.
			Assert.True(Common.IsValidPhoneNumber(""));
			// # and * are valid characters and count towards the length: this string is exactly
			// maxPhoneNumberLength long.
			Assert.True(Common.IsValidPhoneNumber("#*" + digits(limits.maxPhoneNumberLength - 2)));
			Assert.False(Common.IsValidPhoneNumber(digits(limits.maxPhoneNumberLength + 1)));
			Assert.False(Common.IsValidPhoneNumber("1-2"));
			Assert.False(Common.IsValidPhoneNumber("1 2"));

			Assert.True(Common.IsValidMSN(digits(limits.maxMSNLength)));
			Assert.False(Common.IsValidMSN(digits(limits.maxMSNLength + 1)));
			Assert.False(Common.IsValidMSN("12a"));

			// A PIN may contain * as well.
			Assert.True(Common.IsValidPIN("*" + digits(limits.maxPinLength - 1)));
			Assert.False(Common.IsValidPIN(digits(limits.maxPinLength + 1)));
			Assert.False(Common.IsValidPIN("x"));
		}

		[Fact]
		public void EveryPanelWithFilesHasAFileTypeOfItsOwn()
		{
			DataPanels.Get<PanelPhoneBook>();
			MethodInfo extension = typeof(PanelBase).GetMethod("GetFileExtension", BindingFlags.NonPublic | BindingFlags.Instance);
			// Only panels that declare their own GetFileExtension take part.
			string[] types = AppWnd.MainWindow.Panels
				.Where(panel => panel.GetType().GetMethod("GetFileExtension", BindingFlags.NonPublic | BindingFlags.Instance).DeclaringType == panel.GetType())
				.Select(panel => (string)extension.Invoke(panel, null)).ToArray();
			// Distinct keeps the order, so the two are equal only if no extension repeats.
			Assert.Equal(types.Distinct(), types);
		}

		[Fact]
		public void SerializationBindersRefuseAFileOrStreamNamingAForeignType()
		{
			MemoryStream foreign = new MemoryStream();
			// The file holds a BinaryFormatter stream of a type from outside the program.
			new BinaryFormatter().Serialize(foreign, new ForeignType());
			string file = DataJobTests.TempFile(".foreign");
			File.WriteAllBytes(file, foreign.ToArray());
			ForeignType.Created = 0;

			PanelBase[] panels = { DataPanels.Get<PanelAppointments>(), DataPanels.Get<PanelTimedControl>(), DataPanels.Get<PanelPrefMSN>(),
				DataPanels.Get<PanelPrefMessageForwarding>(), DataPanels.Get<PanelPrefBarredNumbers>(), DataPanels.Get<PanelPrefAnswerMachine>(),
				DataPanels.Get<PanelPrefCallForwarding>(), DataPanels.Get<PanelPrefCallSignalling>() };
			using (Dialogs dialogs = DataPanels.Answer())
			{
				foreach (PanelBase panel in panels)
				{
					panel.LoadFromFile(file);
				}
				// Every panel refuses the file with fileNotLoaded.
				Assert.Equal(Enumerable.Repeat(Locale.Translate("fileNotLoaded"), panels.Length), dialogs.MessageBoxTexts);
			}
			File.Delete(file);
			// The same stream written as the entire configuration throws SerializationException.
			Assert.Throws<SerializationException>(() => Phone.WriteEntireConfig(foreign));
			// No ForeignType was ever deserialized, so each refusal came before any object was
			// built.
			Assert.Equal(0, ForeignType.Created);
		}
	}
}
