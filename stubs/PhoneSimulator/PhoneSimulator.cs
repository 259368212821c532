// Stand-in for the Norrodex 293 phone on its FTDI USB serial adapter (VID 0403, PID 6001), the device ZalvoLix
// talks to through src/PhoneAccess/NorroDex293/* and Norrodex293Phone. It acts as the phone on end A of a socat
// pty pair and registers end B in Mono's file registry (the folder MONO_REGISTRY_PATH names) as the adapter's
// PortName under HKLM\SYSTEM\CurrentControlSet\Enum\FTDIBUS\VID_0403+PID_6001+<serial>\0000\Device Parameters.
// It speaks what the program's code asks for: CTI mode (AT commands, call progress), packet mode (identity,
// phone book, call list, appointments and timed control, configuration, announcements) and firmware mode.
// Its state lives in memory for one run; it starts with two phone book entries and three calls.
//   mono PhoneSimulator.exe <pty end A> <pty end B> <serial> [vendor]
// Standard input: "ring <number>" makes an incoming call (RINGING INCOMING) and adds it to the call list.
// Standard output: "ready", then what shows in no answer ("mute", the records of a firmware update).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Win32;

static class PhoneSimulator
{
	// Norrodex293Phone's limits as PhoneLimits binds them: maxMSNs, maxPhoneNumberLength, maxCodeLength,
	// maxPinLength, maxBarredNumbers, maxAnnouncements. They size the configuration (PhoneConfig's layout).
	const int MSNS = 8, NUMBER = 6, CODE = 1, PIN = 1, BARRED = 30, ANNOUNCEMENTS = 10;
	const byte ACK = 0x01, NACK = 0x02, IAM = 0x04;

	enum Mode { CTI, Packet, Firmware }

	static string vendor = "Simulator";
	const string product = "Norrodex 293 simulator";
	static Stream input, output;
	static readonly object wire = new object();	// guards the output, the mode and the call
	static Mode mode = Mode.CTI;
	static readonly List<byte[]> heldFrames = new List<byte[]>();	// call progress kept back outside CTI mode

	static readonly List<byte[]> phoneBook = new List<byte[]>();	// as ADD sent them: name\0 number\0 \0 amount flags
	static readonly List<byte[]> callList = new List<byte[]>();	// "yyMMddHHmm\0number\0"
	static readonly List<byte[]> appointments = new List<byte[]>();	// selector, 0, repeat, "yyMMddHHmm\0", text\0
	static readonly List<byte[]> timedActions = new List<byte[]>();	// as ADD sent them
	static readonly Dictionary<int, byte[]> announcements = new Dictionary<int, byte[]>();	// slot+1; end message slot+11
	static byte[] config = FactoryConfig();
	static readonly List<byte[]> firmware = new List<byte[]>();	// the records of the last update

	static string callNumber = "";
	static char callState = '6', callDirection = '0';	// NearState and Direction digits
	static int callId;	// a new call cancels the progress still planned for the old one

	static int Main(string[] args)
	{
		if (args.Length < 3)
		{
			Console.Error.WriteLine("usage: mono PhoneSimulator.exe <pty end A> <pty end B> <serial> [vendor]");
			return 2;
		}
		if (args.Length > 3)
		{
			vendor = args[3];
		}
		input = new FileStream(args[0], FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		output = new FileStream(args[0], FileMode.Open, FileAccess.Write, FileShare.ReadWrite);
		using (RegistryKey key = Registry.LocalMachine.CreateSubKey(
			@"SYSTEM\CurrentControlSet\Enum\FTDIBUS\VID_0403+PID_6001+" + args[2] + @"\0000\Device Parameters"))
		{
			key.SetValue("PortName", args[1]);
			key.Flush();
		}

		phoneBook.Add(Ascii("Anna\0" + "4711\0\0").Concat(new byte[] { 0, 0, 0 }).ToArray());
		phoneBook.Add(Ascii("Bernd\0" + "0815\0\0").Concat(new byte[] { 0, 0, 0 }).ToArray());
		AddCall(DateTime.Now.AddHours(-3), "4711");
		AddCall(DateTime.Now.AddDays(-1), "0815");
		AddCall(DateTime.Now.AddDays(-2), "123456");

		new Thread(ReadCommands) { IsBackground = true }.Start();
		Console.WriteLine("ready: {0} {1} on {2} (configuration {3} bytes)", vendor, product, args[1], config.Length);
		Console.Out.Flush();
		try
		{
			while (true)
			{
				int b = Next();
				if (mode == Mode.Packet)
				{
					Dispatch(ReadPacket(b));
				}
				else if (mode == Mode.Firmware)
				{
					Firmware(b);
				}
				else
				{
					Cti(b);
				}
			}
		}
		catch (IOException)	// the pty pair is gone
		{
			return 0;
		}
	}

	//////////////////////////////////////////////////////////////////////////////
	// CTI mode: '?' enters packet mode, AT lines end with CR, 0xAF (redirect) and 0xB0 (mute) are single bytes

	static readonly StringBuilder line = new StringBuilder();

	static void Cti(int b)
	{
		if (b == '?')
		{
			line.Clear();
			SetMode(Mode.Packet, 0x21);
		}
		else if (b == 0xAF || b == 0xB0)
		{
			lock (wire)
			{
				Write(new byte[] { 0x06 });
				if (b == 0xAF && callState == '2')	// a redirected call rings elsewhere
				{
					Progress('6');
				}
				if (b == 0xB0)	// muting shows in no call progress: the log tells it
				{
					Console.WriteLine("mute");
				}
			}
		}
		else if (b == '\r')
		{
			At(line.ToString());
			line.Clear();
		}
		else if (b != '\n')
		{
			line.Append((char)b);
		}
	}

	static void At(string command)
	{
		lock (wire)
		{
			if (command.StartsWith("ATD"))
			{
				WriteLine("OK");
				int id = ++callId;
				callNumber = command.Substring(3);
				callDirection = '1';
				Later(300, id, '1');	// DIALING OUTGOING, a moment later ACTIVE
				Later(2300, id, '3');
			}
			else if (command == "ATA")
			{
				WriteLine("OK");
				if (callState == '2')
				{
					Progress('3');
				}
			}
			else if (command == "ATH")	// no answer
			{
				++callId;
				if (callState != '6')
				{
					Progress('6');
				}
			}
			else if (command == "ATK")
			{
				WriteLine("OK");
			}
			else if (command == "AT&FWUPDATE")
			{
				mode = Mode.Firmware;
				Write(new byte[] { 0x06, 0x06 });
			}
			else if (command.Length > 0)
			{
				WriteLine("ERROR");
			}
		}
	}

	static void ReadCommands()
	{
		string s;
		while ((s = Console.ReadLine()) != null)
		{
			string[] words = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 2 && words[0] == "ring")
			{
				lock (wire)
				{
					++callId;
					callNumber = words[1];
					callDirection = '2';
					AddCall(DateTime.Now, words[1]);
					Progress('2');
				}
			}
			else if (words.Length > 0)
			{
				Console.Error.WriteLine("unknown command (known: ring <number>): " + s);
			}
		}
	}

	static void AddCall(DateTime time, string number)
	{
		lock (callList)
		{
			callList.Add(Ascii(time.ToString("yyMMddHHmm") + "\0" + number + "\0"));
		}
	}

	static void Later(int ms, int id, char state)
	{
		new Thread(() =>
		{
			Thread.Sleep(ms);
			lock (wire)
			{
				if (id == callId)
				{
					Progress(state);
				}
			}
		}) { IsBackground = true }.Start();
	}

	// Call progress: 0x02, length n, type 0x14, n text bytes (slot digit, NearState digit, Direction digit, peer
	// number), CRC16 over length, type and text. Caller holds the wire lock. As a serial line delivers a frame
	// over time, its text arrives in two parts, the second after a pause longer than the program's poll period.
	static void Progress(char state)
	{
		callState = state;
		byte[] text = Ascii("0" + state + callDirection + callNumber);
		byte[] body = new byte[] { (byte)text.Length, 0x14 }.Concat(text).ToArray();
		byte[] frame = new byte[] { 0x02 }.Concat(body).Concat(Crc(body)).ToArray();
		if (mode == Mode.CTI)
		{
			Write(frame.Take(4).ToArray());
			Thread.Sleep(600);
			Write(frame.Skip(4).ToArray());
		}
		else
		{
			heldFrames.Add(frame);
		}
	}

	//////////////////////////////////////////////////////////////////////////////
	// Packet mode: [size][type][payload][CRC16 over size, type and payload, high byte first]

	static void Dispatch(Tuple<byte, byte[]> packet)
	{
		byte type = packet.Item1;
		byte[] d = packet.Item2;
		byte[] stored;
		switch (type)
		{
			case 0x00:	// PING
				SendPacket(ACK);
				break;
			case 0x03:	// WHOAREYOU
				SendPacket(IAM, Ascii(vendor + "\n" + product + "\nSW: 1.0\nHW: 1.0\0"));
				break;
			case 0x05:	// DISCONNECT
				SetMode(Mode.CTI);
				break;
			case ACK:
			case NACK:
				break;

			case 0x80:	// phone book COUNT
				SendPacket(type, Word(phoneBook.Count));
				break;
			case 0x81:	// phone book READ, 1-based
				SendItem(type, phoneBook, Word(d));
				break;
			case 0xC4:	// phone book ADD
				phoneBook.Add(d);
				SendPacket(ACK);
				break;
			case 0xC7:	// phone book RESET: its word is the current count
				if (Word(d) != phoneBook.Count)
				{
					SendPacket(NACK);
					break;
				}
				phoneBook.Clear();
				SendPacket(ACK);
				break;

			case 0xA0:	// call list COUNT, READ, RESET
			case 0xA1:
			case 0xE7:
				lock (callList)
				{
					if (type == 0xA0)
					{
						SendPacket(type, Word(callList.Count));
					}
					else if (type == 0xA1)
					{
						SendItem(type, callList, Word(d));
					}
					else
					{
						callList.Clear();
						SendPacket(ACK);
					}
				}
				break;

			case 0x88:	// appointments and timed control COUNT
				SendPacket(type, new[] { (byte)appointments.Count, (byte)timedActions.Count });
				break;
			case 0x89:	// READ [i,0]: appointment i; [0,i]: timed action i (1-based)
				if (d[0] != 0)
				{
					SendItem(type, appointments, d[0], false);
				}
				else
				{
					SendItem(type, timedActions, d[1], false);
				}
				break;
			case 0xCC:	// ADD: 1 appointment (ten digits and text without a zero between), 0 timed action
				if (d[0] == 1)
				{
					appointments.Add(d.Take(13).Concat(new byte[1]).Concat(d.Skip(13)).ToArray());
				}
				else
				{
					timedActions.Add(d);
				}
				SendPacket(ACK);
				break;
			case 0xCF:	// RESET [n,0] appointments, [0,n] timed actions
				if (d[0] != 0)
				{
					appointments.Clear();
				}
				if (d[1] != 0)
				{
					timedActions.Clear();
				}
				SendPacket(ACK);
				break;

			case 0xBA:	// configuration GET
				SendSequence(type, config);
				break;
			case 0xFA:	// configuration SET: each packet is [0 + chunk], [0] alone ends it
				SendPacket(ACK);
				stored = ReceiveSequence(type, 1);
				if (stored != null)
				{
					config = stored;
				}
				break;

			case 0x90:	// announcements COUNT: per slot, bit 0 announcement, bit 1 end message
				SendPacket(type, Enumerable.Range(0, ANNOUNCEMENTS).Select(slot => (byte)(
					(announcements.ContainsKey(slot + 1) ? 1 : 0) | (announcements.ContainsKey(slot + 11) ? 2 : 0))).ToArray());
				break;
			case 0x91:	// READ
				SendSequence(type, announcements.TryGetValue(Word(d), out stored) ? stored : new byte[0]);
				break;
			case 0xD5:	// WRITE (0x100 marks an end message; the low byte is the index)
				SendPacket(ACK);
				stored = ReceiveSequence(type, 0);
				if (stored != null)
				{
					announcements[Word(d) & 0xFF] = stored;
				}
				break;
			case 0xD6:	// DELETE: the item, then a check value
				announcements.Remove(Word(d));
				SendPacket(ACK);
				break;

			default:
				SendPacket(NACK);
				break;
		}
	}

	static void SendItem(byte type, List<byte[]> list, int index, bool withIndex = true)
	{
		if (index < 1 || index > list.Count)
		{
			SendPacket(NACK);
			return;
		}
		SendPacket(type, (withIndex ? Word(index) : new byte[0]).Concat(list[index - 1]).ToArray());
	}

	// Packets of at most 112 bytes, then an empty one; the program ACKs each.
	static void SendSequence(byte type, byte[] data)
	{
		for (int offset = 0; ; offset += 112)
		{
			byte[] chunk = data.Skip(offset).Take(112).ToArray();
			while (true)
			{
				SendPacket(type, chunk);
				Tuple<byte, byte[]> reply = ReadPacket(Next());
				if (reply.Item1 == ACK)
				{
					break;
				}
				if (reply.Item1 != NACK)	// the program gave up: take what it sent instead
				{
					Dispatch(reply);
					return;
				}
			}
			if (chunk.Length == 0)
			{
				return;
			}
		}
	}

	// Data packets of the given type after the command was ACKed; each one is ACKed, one holding only the
	// prefix bytes ends it. Null if the program sent something else.
	static byte[] ReceiveSequence(byte type, int prefix)
	{
		List<byte> data = new List<byte>();
		while (true)
		{
			Tuple<byte, byte[]> packet = ReadPacket(Next());
			if (packet.Item1 != type)
			{
				Dispatch(packet);
				return null;
			}
			SendPacket(ACK);
			if (packet.Item2.Length <= prefix)
			{
				return data.ToArray();
			}
			data.AddRange(packet.Item2.Skip(prefix));
		}
	}

	// Reads the rest of a packet whose size byte came first; a wrong checksum is answered by NACK (the
	// program then sends it again) and the next packet is read.
	static Tuple<byte, byte[]> ReadPacket(int size)
	{
		while (true)
		{
			byte[] raw = new byte[size + 4];
			raw[0] = (byte)size;
			for (int i = 1; i < raw.Length; i++)
			{
				raw[i] = (byte)Next();
			}
			byte[] body = raw.Take(size + 2).ToArray();
			if (Crc(body).SequenceEqual(raw.Skip(size + 2)))
			{
				return Tuple.Create(raw[1], raw.Skip(2).Take(size).ToArray());
			}
			SendPacket(NACK);
			size = Next();
		}
	}

	static void SendPacket(byte type, byte[] data = null)
	{
		byte[] body = new byte[] { (byte)(data ?? new byte[0]).Length, type }.Concat(data ?? new byte[0]).ToArray();
		lock (wire)
		{
			Write(body.Concat(Crc(body)).ToArray());
		}
	}

	//////////////////////////////////////////////////////////////////////////////
	// Firmware mode: '&' and a HEX record's bytes (length, address, type, data, checksum)

	static void Firmware(int b)
	{
		if (b == '?')	// a phone whose update was broken off still runs its old image
		{
			SetMode(Mode.Packet, 0x21);
			return;
		}
		if (b != '&')
		{
			return;
		}
		int length = Next();
		byte[] record = new byte[length + 5];
		record[0] = (byte)length;
		for (int i = 1; i < record.Length; i++)
		{
			record[i] = (byte)Next();
		}
		if ((record.Sum(x => x) & 0xFF) != 0)
		{
			lock (wire)
			{
				Write(new byte[] { 0x15 });	// NACK
			}
			return;
		}
		if (record[3] == 0x01)	// end record
		{
			Console.WriteLine("firmware: {0} records received", firmware.Count);
			firmware.Clear();
			SetMode(Mode.CTI);
			return;
		}
		firmware.Add(record);
	}

	//////////////////////////////////////////////////////////////////////////////

	static void SetMode(Mode newMode, int answer = -1)
	{
		lock (wire)
		{
			mode = newMode;
			if (answer >= 0)
			{
				Write(new byte[] { (byte)answer });
			}
			if (newMode == Mode.CTI)
			{
				foreach (byte[] frame in heldFrames)
				{
					Write(frame);
				}
				heldFrames.Clear();
			}
		}
	}

	static int Next()
	{
		int b = input.ReadByte();
		if (b < 0)
		{
			throw new EndOfStreamException();
		}
		return b;
	}

	static void Write(byte[] bytes)
	{
		output.Write(bytes, 0, bytes.Length);
		output.Flush();
	}

	static void WriteLine(string s)
	{
		Write(Ascii(s + "\r\n"));
	}

	static byte[] Ascii(string s)
	{
		return Encoding.ASCII.GetBytes(s);
	}

	static byte[] Word(int value)
	{
		return new[] { (byte)(value >> 8), (byte)value };
	}

	static int Word(byte[] data)
	{
		return data[0] << 8 | data[1];
	}

	// CRC-16 (polynomial 0xA001, least significant bit first, start 0), high byte first
	static byte[] Crc(byte[] data)
	{
		int crc = 0;
		foreach (byte d in data)
		{
			crc ^= d;
			for (int i = 0; i < 8; i++)
			{
				crc = (crc >> 1) ^ ((crc & 1) != 0 ? 0xA001 : 0);
			}
		}
		return new[] { (byte)(crc >> 8), (byte)crc };
	}

	// The SRAM image PhoneConfig reads, holding factory values equal to the data model's defaults
	static byte[] FactoryConfig()
	{
		MemoryStream m = new MemoryStream();
		BinaryWriter w = new BinaryWriter(m);
		Action<int, int> zeros = (count, size) => w.Write(new byte[count * size]);
		Action<int, byte> each = (count, value) => w.Write(Enumerable.Repeat(value, count).ToArray());
		Action<DateTime> date = d => w.Write(new byte[] { 0, 0, 0, (byte)d.Day, (byte)d.Month,
			(byte)d.Year, (byte)(d.Year >> 8), (byte)(d.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)d.DayOfWeek) });

		zeros(MSNS, 17);	// MSNs
		zeros(1, 1);	// msnAct
		each(MSNS, 1);	// answer machine (AnswerMachinePerMSN()): announcement
		each(MSNS, 6);	//   signal delay in seconds
		zeros(MSNS, 1);	//   monitor
		each(MSNS, 2);	//   recording length in minutes
		zeros(MSNS, 1);	//   active
		zeros(5, 1);	// telCli, telKlop, remote query, remote erase, remote pre-query
		zeros(3, CODE + 1);	// remote, VIP and message code
		zeros(MSNS, NUMBER + 1);	// message forwarding (MessageForwardingPerMSN()): target
		zeros(MSNS, 40);	//   info
		zeros(MSNS, NUMBER + 1);	//   ident
		each(MSNS, 1);	//   group call
		zeros(MSNS, 1);	//   active
		each(MSNS, 66);	// call signalling (CallSignalling()): melody
		each(MSNS, 4);	//   volume
		zeros(MSNS, 1);	//   increasing
		zeros(1, 1);	// contrast
		w.Write(60u);	// charge unit in thousandths (0.06)
		zeros(1, 2);	// dummy
		w.Write(Ascii("000".Substring(0, PIN).PadRight(PIN + 1, '\0')));	// PIN, as long as maxPinLength allows
		zeros(1, 1);	// block dialing
		zeros(2 * BARRED, NUMBER + 1);	// disallowed and allowed numbers
		zeros(1, 1);	// direct
		zeros(1, NUMBER + 1 + 5 + 5 + NUMBER + 1 + 1);	// dir, fxo, five switches, CD, ISDN services
		zeros(14, NUMBER + 1);	// macros
		zeros(1, 3);	// version, crc
		zeros(MSNS, 3 + 3 * (NUMBER + 1));	// call forwarding per MSN: three switches, three targets
		zeros(MSNS, 4);	// charge count per MSN
		for (int i = 0; i < MSNS; i++)
		{
			date(DateTime.Today);	// last reset per MSN (MSN(): now)
		}
		zeros(1, 4);	// global charge count
		zeros(1, 7);	// global reset: none (day of week 1)
		each(1, 1);
		return m.ToArray();
	}
}
