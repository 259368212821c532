/*
 * Converts a phone configuration between its raw byte layout and a set of per-topic model objects
 * that the rest of the program edits. The constructor reads every raw field in a fixed order from
 * a byte sequence, sized by the phone's reported limits. It then copies the editable values into
 * the public model objects. StreamLine works the other way: it copies the model objects back into
 * the raw fields, then writes every field to a stream in the same order as they were read. Raw
 * fields with no model counterpart are written back unchanged, so the read order and the write
 * order must always match field for field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.IO;
using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.PhoneAccess
{
    /// <summary>
    /// Structure and methods for accessing the PhoneConfig array in SRAM.
    /// </summary>
    internal struct PhoneConfig
    {
        /// <summary>
        /// Public model objects built by the constructor and read back by StreamLine; each holds
        /// one entry per MSN slot (or per barred-number slot), in slot order.
        /// </summary>
        public MSNConfig msnConfig;
        public CallSignallingConfig callSignallingConfig;
        public AnswerMachineConfig answerMachineConfig;
        public CallForwardingConfig callForwardingConfig;
        public MessageForwardingConfig messageForwardingConfig;
        public BarredNumbersConfig barredNumbersConfig;

        /// <summary>
        /// holds limits read from phone
        /// </summary>
        private PhoneLimits limits;

        /// <summary>
        /// Raw fields in storage order; the constructor reads them and StreamLine writes them in
        /// this sequence, so adding or reordering one shifts every later field. Char arrays keep
        /// their fixed on-device length, with unused positions padded by NUL characters.
        /// </summary>
        private char[][] msns;
        private byte msnAct;
        private byte[] answerMachineAnnouncements;
        private byte[] answerMachineDelay;
        private bool[] answerMachineMonitor;
        private byte[] answerMachineRecordingLength;
        private bool[] answerMachineActive;
        private byte telCli;
        private byte telKlop;
        private bool answerMachineRemoteQuery;
        private bool answerMachineRemoteErase;
        private bool answerMachineRemotePreQuery;
        private char[] answerMachineCode;
        private char[] answerMachineVIPCode;
        private char[] answerMachineMessageCode;

        private char[][] messageForwardingTarget;
        private char[][] messageForwardingInfo;
        private char[][] messageForwardingIdent;
        private byte[] messageForwardingGroup;
        private bool[] messageForwardingActive;
        private byte[] callSignallingMelody;
        private byte[] callSignallingVolume;
        private bool[] callSignallingIncreasing;
        private byte contrast;
        private uint chargeUnit;
        private ushort dummy;
        private char[] dialPIN;
        private byte blockDialing;
        private char[][] disallowedNumbers;
        private char[][] allowedNumbers;
        private bool direct;
        private char[] dir;
        private char[] fxo;
        private bool verMod;
        private bool AWLMod;
        private bool HoldNMod;
        private bool MCIDMod;
        private bool ZeitOn;
        private char[] CD;
        private byte ISDNdienste;
        /// <summary>
        /// Read and written as a flat block of 14 rows of (maxPhoneNumberLength + 1) bytes each,
        /// row by row.
        /// </summary>
        private byte[,] macro;
        private byte version;
        private ushort crc;
        private bool[][] callForwarding;
        private char[][][] callForwardingTargets;
        private uint[] chargeCountPerMSN;
        private DateTime[] chargeCountClearDatePerMSN;
        private uint globalChargeCount;
        private DateTime globalChargeCountClearDate;
        /// <summary>
        /// All bytes left after the last known field, kept so StreamLine can append them unchanged.
        /// </summary>
        private byte[] undocumented;

        /// <summary>
        /// Reads the configuration from the raw phone data
        /// </summary>
        /// <param name="data">Data Stream.</param>
        public PhoneConfig(IEnumerable<byte> data, PhoneLimits limits)
        {
            // Kept so StreamLine loops over the same slot counts that were used here to size the
            // arrays.
            this.limits = limits;
            // Each read consumes its bytes by replacing data with a Skip over them, so every
            // following read starts where the previous one ended. Running out of bytes makes
            // ReadByte, ReadWord or ReadDWord throw.
            msns = ReadStringArray(ref data, limits.maxMSNs, 17);
            msnAct = ReadByte(ref data);
            answerMachineAnnouncements = ReadByteArray(ref data, limits.maxMSNs);
            answerMachineDelay = ReadByteArray(ref data, limits.maxMSNs);
            answerMachineMonitor = ReadBoolArray(ref data, limits.maxMSNs);
            answerMachineRecordingLength = ReadByteArray(ref data, limits.maxMSNs);
            answerMachineActive = ReadBoolArray(ref data, limits.maxMSNs);
            telCli = ReadByte(ref data);
            telKlop = ReadByte(ref data);
            answerMachineRemoteQuery = ReadBool(ref data);
            answerMachineRemoteErase = ReadBool(ref data);
            answerMachineRemotePreQuery = ReadBool(ref data);
            // The +1 leaves room for a terminating NUL, which ConstantSizeCharArray always keeps
            // when writing back.
            answerMachineCode = ReadCharArray(ref data, limits.maxCodeLength + 1);
            answerMachineVIPCode = ReadCharArray(ref data, limits.maxCodeLength + 1);
            answerMachineMessageCode = ReadCharArray(ref data, limits.maxCodeLength + 1);
            messageForwardingTarget = ReadStringArray(ref data, limits.maxMSNs, limits.maxPhoneNumberLength + 1);
            messageForwardingInfo = ReadStringArray(ref data, limits.maxMSNs, 40);
            messageForwardingIdent = ReadStringArray(ref data, limits.maxMSNs, limits.maxPhoneNumberLength + 1);
            messageForwardingGroup = ReadByteArray(ref data, limits.maxMSNs);
            messageForwardingActive = ReadBoolArray(ref data, limits.maxMSNs);
            callSignallingMelody = ReadByteArray(ref data, limits.maxMSNs);
            callSignallingVolume = ReadByteArray(ref data, limits.maxMSNs);
            callSignallingIncreasing = ReadBoolArray(ref data, limits.maxMSNs);
            contrast = ReadByte(ref data);
            // Both multi-byte integers are little-endian, as BinaryReader reads them and
            // BinaryWriter writes them.
            chargeUnit = ReadDWord(ref data);
            dummy = ReadWord(ref data);
            dialPIN = ReadCharArray(ref data, limits.maxPinLength + 1);
            blockDialing = ReadByte(ref data);
            disallowedNumbers = ReadStringArray(ref data, limits.maxBarredNumbers, limits.maxPhoneNumberLength + 1);
            allowedNumbers = ReadStringArray(ref data, limits.maxBarredNumbers, limits.maxPhoneNumberLength + 1);
            direct = ReadBool(ref data);
            dir = ReadCharArray(ref data, limits.maxPhoneNumberLength + 1);
            fxo = ReadCharArray(ref data, 5);
            verMod = ReadBool(ref data);
            AWLMod = ReadBool(ref data);
            HoldNMod = ReadBool(ref data);
            MCIDMod = ReadBool(ref data);
            ZeitOn = ReadBool(ref data);
            CD = ReadCharArray(ref data, limits.maxPhoneNumberLength + 1);
            ISDNdienste = ReadByte(ref data);
            macro = Read2DByteArray(ref data, 14, limits.maxPhoneNumberLength + 1);
            version = ReadByte(ref data);
            crc = ReadWord(ref data);
            // Each MSN slot is stored as three flags followed by three target numbers, in the
            // order ALWAYS, BUSY, DELAYED; the flags and targets for one slot are interleaved with
            // those of the next slot rather than grouped.
            callForwarding = new bool[limits.maxMSNs][];
            callForwardingTargets = new char[limits.maxMSNs][][];
            for (int i = 0; i < limits.maxMSNs; i++)
            {
                callForwarding[i] = new bool[3];
                for (int j = 0; j < 3; j++)
                {
                    callForwarding[i][j] = ReadBool(ref data);
                }
                callForwardingTargets[i] = new char[3][];
                for (int j = 0; j < 3; j++)
                {
                    callForwardingTargets[i][j] = ReadCharArray(ref data, limits.maxPhoneNumberLength + 1);
                }

            }
            chargeCountPerMSN = new uint[limits.maxMSNs];
            for (int i = 0; i < limits.maxMSNs; i++)
            {
                chargeCountPerMSN[i] = ReadDWord(ref data);
            }
            chargeCountClearDatePerMSN = new DateTime[limits.maxMSNs];
            for (int i = 0; i < limits.maxMSNs; i++)
            {
                chargeCountClearDatePerMSN[i] = ReadDateTime(ref data);
            }
            globalChargeCount = ReadDWord(ref data);
            globalChargeCountClearDate = ReadDateTime(ref data);
            // data.Count() is the number of bytes still unread, so this takes the whole remainder
            // of the input.
            undocumented = ReadByteArray(ref data, data.Count());

            // Convert to data model
            msnConfig = new MSNConfig(limits.maxMSNs);
            // Cleared so that the Add calls below leave exactly maxMSNs entries, with entry i
            // matching slot i; StreamLine reads them back by that index.
            msnConfig.Clear();
            msnConfig.chargeIncrement = chargeUnit / 1000.0;
            msnConfig.globalChargeCount = globalChargeCount;
            msnConfig.globalResetDate = globalChargeCountClearDate;
            for (int i = 0; i < limits.maxMSNs; i++)
            {
                // MakeCleanString strips the NUL padding, so an unused slot becomes an empty
                // string.
                msnConfig.Add(new MSN(MakeCleanString(msns[i]), chargeCountPerMSN[i], chargeCountClearDatePerMSN[i]));
            }

            callSignallingConfig = new CallSignallingConfig(limits.maxMSNs);
            callSignallingConfig.Clear();
            for (int i = 0; i < limits.maxMSNs; i++)
            {
                // Stored volumes above 8 are shown as 4 in the model. A stored 9 is what
                // StreamLine writes when increasing is set, so stored 9 with increasing true
                // becomes volume 4, and writes back as 9.
                callSignallingConfig.Add(new CallSignalling(callSignallingMelody[i], callSignallingVolume[i] <= 8 ? callSignallingVolume[i] : 4, callSignallingIncreasing[i]));
            }

            answerMachineConfig = new AnswerMachineConfig(limits.maxMSNs);
            answerMachineConfig.Clear();
            answerMachineConfig.remoteAccess = answerMachineRemoteQuery;
            answerMachineConfig.remoteErase = answerMachineRemoteErase;
            answerMachineConfig.remotePreQuery = answerMachineRemotePreQuery;
            answerMachineConfig.remoteCode = MakeCleanString(answerMachineCode);
            answerMachineConfig.messageCode = MakeCleanString(answerMachineMessageCode);
            answerMachineConfig.vipCode = MakeCleanString(answerMachineVIPCode);
            for (int i = 0; i < limits.maxMSNs; i++)
            {
                answerMachineConfig.Add(new AnswerMachinePerMSN(answerMachineActive[i],
                    answerMachineMonitor[i], answerMachineAnnouncements[i],
                    answerMachineRecordingLength[i], answerMachineDelay[i]));
            }

            callForwardingConfig = new CallForwardingConfig(limits.maxMSNs);
            callForwardingConfig.Clear();
            for (int i = 0; i < limits.maxMSNs; i++)
            {
                // The first set flag wins, checked in ALWAYS, BUSY, DELAYED order; for example,
                // flags false, true, true give BUSY. All three targets are kept whatever the
                // status is.
                CallForwardingPerMSN.Status status = callForwarding[i][0] ?CallForwardingPerMSN.Status.ALWAYS :
                    callForwarding[i][1] ? CallForwardingPerMSN.Status.BUSY :
                    callForwarding[i][2] ?CallForwardingPerMSN.Status.DELAYED :
                    CallForwardingPerMSN.Status.OFF;
                callForwardingConfig.Add(
                    new CallForwardingPerMSN(
                        status,
                        MakeCleanString(callForwardingTargets[i][0]),
                        MakeCleanString(callForwardingTargets[i][1]),
                        MakeCleanString(callForwardingTargets[i][2])));
            }

            messageForwardingConfig = new MessageForwardingConfig(limits.maxMSNs);
            messageForwardingConfig.Clear();
            for (int i = 0; i < limits.maxMSNs; i++)
            {
                messageForwardingConfig.Add(
                    new MessageForwardingPerMSN(
                        messageForwardingActive[i],
                        MakeCleanString(messageForwardingTarget[i]),
                        messageForwardingGroup[i])
                    );
            }

            barredNumbersConfig = new BarredNumbersConfig(limits.maxBarredNumbers);
            // blockDialing is a bit field: bit 1 blocks menu and register, bit 2 the keypad, bit 4
            // dialing. For example, a stored 5 sets blockMenuAndRegister and blockDialing.
            barredNumbersConfig.blockMenuAndRegister = !((blockDialing & 1) == 0);
            barredNumbersConfig.blockKeypad = !((blockDialing & 2) == 0);
            barredNumbersConfig.blockDialing = !((blockDialing & 4) == 0);
            barredNumbersConfig.pin = MakeCleanString(dialPIN);
            barredNumbersConfig.allowedNumbers.Clear();
            barredNumbersConfig.disallowedNumbers.Clear();
            for (int i = 0; i < limits.maxBarredNumbers; i++)
            {
                barredNumbersConfig.allowedNumbers.Add(MakeCleanString(allowedNumbers[i]));
                barredNumbersConfig.disallowedNumbers.Add(MakeCleanString(disallowedNumbers[i]));
            }
        }

        /// <summary>
        /// write the whole struct into a stream of bytes
        /// </summary>
        /// <param name="stream">stream where we want to write to</param>
        public void StreamLine(Stream stream)
        {
            // Converts back to the stored integer, which is in thousandths. For example, 0.12
            // becomes 120; rounding keeps the value that was read, which the float only
            // approximates.
            chargeUnit = (uint)Math.Round(msnConfig.chargeIncrement * 1000.0);
            // Sums the per-MSN counts so the assertion below can check that they add up to the
            // global count; the assertion only runs in debug builds.
            uint globalCount = 0;
            for (int i = 0; i < limits.maxMSNs; i++)
            {
                MSN msn = msnConfig.ElementAt(i);
                msns[i] = ConstantSizeCharArray(msns[i], msn.number);
                chargeCountPerMSN[i] = msn.chargeCount;
                globalCount += msn.chargeCount;
                // Removes the hour, minute and second so only the date part is stored; for
                // example, 14:30:05 on some day is written with zero time bytes. A
                // DateTime.MinValue date passes through unchanged, and WriteDate then writes it as
                // all-zero fields.
                chargeCountClearDatePerMSN[i] = msn.lastReset.Subtract(new TimeSpan(msn.lastReset.Hour, msn.lastReset.Minute, msn.lastReset.Second));
            }
            Debug.Assert(globalCount == msnConfig.globalChargeCount, "MSNConfig data corrupt?!");
            globalChargeCount = msnConfig.globalChargeCount;
            globalChargeCountClearDate = msnConfig.globalResetDate.Subtract(new TimeSpan(msnConfig.globalResetDate.Hour, msnConfig.globalResetDate.Minute, msnConfig.globalResetDate.Second)); ;

            for (int i = 0; i < limits.maxMSNs; i++)
            {
                CallSignalling c = callSignallingConfig.ElementAt(i);
                callSignallingMelody[i] = (byte)c.melody;
                callSignallingIncreasing[i] = c.increasing;
                // Increasing volume is stored as volume 9, so the model's own volume is written
                // only when increasing is off.
                callSignallingVolume[i] = (byte)(callSignallingIncreasing[i] == true ? 9 : c.volume);
            }

            answerMachineRemoteQuery = answerMachineConfig.remoteAccess;
            answerMachineRemoteErase = answerMachineConfig.remoteErase;
            answerMachineRemotePreQuery = answerMachineConfig.remotePreQuery;
            answerMachineCode = ConstantSizeCharArray(answerMachineCode, answerMachineConfig.remoteCode);
            answerMachineMessageCode = ConstantSizeCharArray(answerMachineMessageCode, answerMachineConfig.messageCode);
            answerMachineVIPCode = ConstantSizeCharArray(answerMachineVIPCode, answerMachineConfig.vipCode);
            for (int i = 0; i < limits.maxMSNs; i++)
            {
                AnswerMachinePerMSN a = answerMachineConfig.ElementAt(i);
                answerMachineActive[i] = a.active;
                answerMachineMonitor[i] = a.monitor;
                answerMachineAnnouncements[i] = (byte)a.announcement;
                answerMachineRecordingLength[i] = (byte)a.recordingLengthMinutes;
                answerMachineDelay[i] = (byte)a.signalDelaySeconds;
            }

            for (int i = 0; i < limits.maxMSNs; i++)
            {
                CallForwardingPerMSN c = callForwardingConfig.ElementAt(i);
                // At most one flag is set here, so a stored record that had several flags set
                // keeps only the one the constructor chose.
                callForwarding[i][0] = (c.status == CallForwardingPerMSN.Status.ALWAYS);
                callForwarding[i][1] = (c.status == CallForwardingPerMSN.Status.BUSY);
                callForwarding[i][2] = (c.status == CallForwardingPerMSN.Status.DELAYED);
                callForwardingTargets[i][0] = ConstantSizeCharArray(callForwardingTargets[i][0], c.TargetExtensionForALWAYS);
                callForwardingTargets[i][1] = ConstantSizeCharArray(callForwardingTargets[i][1], c.TargetExtensionForBUSY);
                callForwardingTargets[i][2] = ConstantSizeCharArray(callForwardingTargets[i][2], c.TargetExtensionForDELAYED);
            }

            for (int i = 0; i < limits.maxMSNs; i++)
            {
                MessageForwardingPerMSN m = messageForwardingConfig.ElementAt(i);
                messageForwardingActive[i] = m.active;
                messageForwardingTarget[i] = ConstantSizeCharArray(messageForwardingTarget[i], m.targetExtension);
                messageForwardingGroup[i] = (byte)m.groupCall;
            }

            // Rebuilds the bit field from the three model flags; any other bits that were read
            // from the phone are not kept.
            blockDialing = (byte)((barredNumbersConfig.blockMenuAndRegister == false ? 0 : 1) |
                (barredNumbersConfig.blockKeypad == false ? 0 : 2) |
                (barredNumbersConfig.blockDialing == false ? 0 : 4));
            dialPIN = ConstantSizeCharArray(dialPIN, barredNumbersConfig.pin);
            for (int i = 0; i < limits.maxBarredNumbers; i++)
            {
                // ElementAt(i) needs both number lists to still hold at least maxBarredNumbers
                // entries.
                allowedNumbers[i] = ConstantSizeCharArray(allowedNumbers[i], barredNumbersConfig.allowedNumbers.ElementAt(i));
                disallowedNumbers[i] = ConstantSizeCharArray(disallowedNumbers[i], barredNumbersConfig.disallowedNumbers.ElementAt(i));
            }

            // With ASCII encoding, each char in a char[] is written as one byte, so each
            // fixed-size array produces exactly as many bytes as it had when it was read.
            BinaryWriter w = new BinaryWriter(stream, Encoding.ASCII);
            foreach (char[] msn in msns)
            {
                w.Write(msn);
            }
            w.Write(msnAct);
            w.Write(answerMachineAnnouncements);
            w.Write(answerMachineDelay);
            foreach (bool monitor in answerMachineMonitor)
            {
                w.Write(monitor);
            }
            w.Write(answerMachineRecordingLength);
            foreach (bool active in answerMachineActive)
            {
                w.Write(active);
            }
            w.Write(telCli);
            w.Write(telKlop);
            w.Write(answerMachineRemoteQuery);
            w.Write(answerMachineRemoteErase);
            w.Write(answerMachineRemotePreQuery);
            w.Write(answerMachineCode);
            w.Write(answerMachineVIPCode);
            w.Write(answerMachineMessageCode);
            foreach (char[] target in messageForwardingTarget)
            {
                w.Write(target);
            }
            // messageForwardingInfo and messageForwardingIdent have no model counterpart, so they
            // are written exactly as they were read.
            foreach (char[] info in messageForwardingInfo)
            {
                w.Write(info);
            }
            foreach (char[] ident in messageForwardingIdent)
            {
                w.Write(ident);
            }
            w.Write(messageForwardingGroup);
            foreach (bool active in messageForwardingActive)
            {
                w.Write(active);
            }
            w.Write(callSignallingMelody);
            w.Write(callSignallingVolume);
            foreach (bool increasing in callSignallingIncreasing)
            {
                w.Write(increasing);
            }
            w.Write(contrast);
            w.Write(chargeUnit);
            w.Write(dummy);
            w.Write(dialPIN);
            w.Write(blockDialing);
            foreach (char[] number in disallowedNumbers)
            {
                w.Write(number);
            }
            foreach (char[] number in allowedNumbers)
            {
                w.Write(number);
            }
            w.Write(direct);
            w.Write(dir);
            w.Write(fxo);
            w.Write(verMod);
            w.Write(AWLMod);
            w.Write(HoldNMod);
            w.Write(MCIDMod);
            w.Write(ZeitOn);
            w.Write(CD);
            w.Write(ISDNdienste);
            // Writes the bytes row by row, matching the order used by Read2DByteArray.
            for (int i = macro.GetLowerBound(0); i <= macro.GetUpperBound(0); i++)
            {
                for (int j = macro.GetLowerBound(1); j <= macro.GetUpperBound(1); j++)
                {
                    w.Write(macro[i, j]);
                }
            }
            w.Write(version);
            w.Write(crc);
            // Writes the three flags and then the three targets for each slot, which is the
            // interleaving the constructor expects.
            for (int x = 0; x < limits.maxMSNs; x++)
            {
                foreach (bool ca in callForwarding[x])
                {
                    w.Write(ca);
                }
                foreach (char[] targets in callForwardingTargets[x])
                {
                    w.Write(targets);
                }
            }
            foreach (uint count in chargeCountPerMSN)
            {
                w.Write(count);
            }
            foreach (DateTime date in chargeCountClearDatePerMSN)
            {
                WriteDate(date, w);
            }
            w.Write(globalChargeCount);
            WriteDate(globalChargeCountClearDate, w);
            // Bytes left after the last known field go out as they came in, so the output length
            // matches the input length.
            foreach (byte b in undocumented)
            {
                w.Write(b);
            }
        }

        /// <summary>
        /// Reads arraySize fixed-length strings back to back, each one stringSize bytes long.
        /// </summary>
        private static char[][] ReadStringArray(ref IEnumerable<byte> data, int arraySize, int stringSize)
        {
            char[][] arr = new char[arraySize][];
            for (int i = 0; i < arraySize; i++)
            {
                arr[i] = ReadCharArray(ref data, stringSize);
            }
            return arr;
        }

        private static bool[] ReadBoolArray(ref IEnumerable<byte> data, int arraySize)
        {
            bool[] arr = new bool[arraySize];
            for (int i = 0; i < arraySize; i++)
            {
                arr[i] = ReadBool(ref data);
            }
            return arr;
        }

        private static byte[] ReadByteArray(ref IEnumerable<byte> data, int arraySize)
        {
            byte[] arr = new byte[arraySize];
            for (int i = 0; i < arraySize; i++)
            {
                arr[i] = ReadByte(ref data);
            }
            return arr;
        }

        private static byte[,] Read2DByteArray(ref IEnumerable<byte> data, int arraySize0, int arraySize1)
        {
            byte[,] arr = new byte[arraySize0, arraySize1];
            for (int i = 0; i < arraySize0; i++)
            {
                for (int j = 0; j < arraySize1; j++)
                {
                    arr[i, j] = ReadByte(ref data);
                }
            }
            return arr;
        }

        /// <summary>
        /// Decodes the next arraySize bytes as ASCII characters, one char per byte. If fewer bytes
        /// remain, ReadChars returns a shorter array and Skip simply empties the sequence.
        /// </summary>
        private static char[] ReadCharArray(ref IEnumerable<byte> data, int arraySize)
        {
            byte[] bytes = data.Take(arraySize).ToArray();
            var reader = new BinaryReader(new MemoryStream(bytes), Encoding.ASCII);
            char[] result = reader.ReadChars(arraySize);
            data = data.Skip(arraySize);
            return result;
        }

        private static bool ReadBool(ref IEnumerable<byte> data)
        {
            byte value = ReadByte(ref data);
            // Any non-zero byte counts as true; when written back, BinaryWriter stores it as 1.
            if (value > 1) value = 1;
            return value != 0;
        }

        /// <summary>
        /// ElementAt(0) throws if the sequence is already empty.
        /// </summary>
        private static byte ReadByte(ref IEnumerable<byte> data)
        {
            byte value = data.ElementAt(0);
            data = data.Skip(1);
            return value;
        }

        /// <summary>
        /// Takes two bytes and decodes them little-endian; BinaryReader throws if fewer than two
        /// are left.
        /// </summary>
        private static ushort ReadWord(ref IEnumerable<byte> data)
        {
            var reader = new BinaryReader(new MemoryStream(data.Take(2).ToArray()), Encoding.ASCII);
            ushort value = reader.ReadUInt16();
            data = data.Skip(2);
            return value;

        }

        private static uint ReadDWord(ref IEnumerable<byte> data)
        {
            var reader = new BinaryReader(new MemoryStream(data.Take(4).ToArray()), Encoding.ASCII);
            uint value = reader.ReadUInt32();
            data = data.Skip(4);
            return value;
        }

        /// <summary>
        /// The stored layout is 8 bytes: second, minute, hour, day, month, a two-byte little-endian
        /// year, and a day-of-week byte that is read but not used.
        /// </summary>
        private static DateTime ReadDateTime(ref IEnumerable<byte> data)
        {
            var reader = new BinaryReader(new MemoryStream(data.Take(8).ToArray()), Encoding.ASCII);
            byte second = reader.ReadByte();
            byte minute = reader.ReadByte();
            byte hour = reader.ReadByte();
            byte day = reader.ReadByte();
            byte month = reader.ReadByte();
            ushort year = reader.ReadUInt16();
            byte dayOfWeek = reader.ReadByte();
            data = data.Skip(8);
            // A zero day, month or year marks a date that was never set, and it maps to
            // DateTime.MinValue, which WriteDate turns back into zeros.
            if (day == 0 || month == 0 || year == 0)
            {
                return DateTime.MinValue;
            }
            // Values that are out of range, such as month 13 or hour 25, make the DateTime
            // constructor throw, and they are then also treated as unset.
            try
            {
                return new DateTime(year, month, day, hour, minute, second);
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Reverses the padding added by ConstantSizeCharArray by trimming NUL, space and tab from
        /// both ends.
        /// </summary>
        private static String MakeCleanString(char[] source)
        {
            return new string(source).Trim(new char[] { '\0', ' ', '\t' });
        }

        /// <summary>
        /// Fits str into the length of charArray; only that length is used, not the contents. For
        /// example, with a 17-char array, "123" becomes "123" followed by 14 NULs, and a 20-char
        /// string keeps its first 16 chars plus one NUL.
        /// </summary>
        private static char[] ConstantSizeCharArray(char[] charArray, string str)
        {
            int size = charArray.Length;
            StringBuilder builder = new StringBuilder();
            // Keeping at most size - 1 characters guarantees at least one trailing NUL. str must
            // not be null, since Substring is called on it.
            builder.Append(str.Substring(0, Math.Min(size - 1, str.Length)));
            for (int i = size - builder.Length; i > 0; i--)
            {
                builder.Append("\0");
            }
            if (builder.Length != size)
            {
                throw new Exception("PhoneConfig: Constructed char array has wrong size!");
            }
            return builder.ToString().ToCharArray();
        }

        /// <summary>
        /// Writes the same 8-byte layout that ReadDateTime reads.
        /// </summary>
        private static void WriteDate(DateTime d, BinaryWriter writer)
        {
            if (d == DateTime.MinValue)
            {
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((UInt16)0);
                // Unset dates are written as all zeros, with the day-of-week byte set to 1.
                writer.Write((byte)1);
            }
            else
            {
                writer.Write((byte)d.Second);
                writer.Write((byte)d.Minute);
                writer.Write((byte)d.Hour);
                writer.Write((byte)d.Day);
                writer.Write((byte)d.Month);
                writer.Write((UInt16)d.Year);
                // DayOfWeek numbers Sunday as 0 and Monday to Saturday as 1 to 6, so mapping
                // Sunday to 7 stores weekdays as 1 to 7, starting with Monday.
                writer.Write(d.DayOfWeek == DayOfWeek.Sunday ? (byte)7 : (byte)d.DayOfWeek);
            }
        }
    }
}
