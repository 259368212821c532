using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoLix.PhoneAccess.NorroDex293
{
    /// <summary>
    /// Wire layout: size byte, type byte, payload, then a CRC16 sent high byte first. The checksum
    /// covers size, type and payload.
    /// </summary>
    class Packet
    {
        private byte size;
        private PacketContentType type;
        private IEnumerable<byte> data;
        private ushort crcCheckSum;

        public static int MaxPayloadSize
        {
            get
            {
                // Upper limit for a payload. The size travels in a single byte.
                return 112;
            }
        }

		public class ExceptionChecksumError : Exception
		{
			public ExceptionChecksumError(string message) : base(message) {}
		}
		
        #region Constructors

        public Packet(PacketContentType type) : this(type, new byte[0]) { }

        public Packet(PacketContentType type, IEnumerable<byte> data)
        {
            // calculate total size
            size = (byte)data.Count();

            // fill values
            this.type = type;
            // The sequence is stored as given, not copied. Changing its source later alters the
            // payload but not the stored checksum.
            this.data = data;

            // calculate checksum of the packet
            var verificationData =
                GetByteEnumerable(size).Concat(
                    GetByteEnumerable((byte)this.type).Concat(
                        this.data));
            crcCheckSum = CRC16.CalculateChecksum(verificationData.ToArray());
        }

        /// <summary>
        /// Default constructor. Use processHeader and processPayload to fill the packet with data.
		/// If done, you might want to check the checksum using verifyCheckSum()
        /// </summary>
        public Packet() { }

		/// <summary>
		/// Verifies the checksum of this packet. 
		/// When the data inside the packet changed, the checksum has to be recalculated manually.
		/// </summary>
		public void VerifyCheckSum()
		{
            // Recomputes the checksum over size, type and payload, and throws
            // ExceptionChecksumError on a mismatch.
            var verificationData =
                GetByteEnumerable(size).Concat(
                    GetByteEnumerable((byte)type).Concat(
                        data));
            ushort checksum = CRC16.CalculateChecksum(verificationData.ToArray());
			if (checksum != crcCheckSum)
			{
				// Find the bad data
				string errorString = string.Empty;
				foreach (byte errorByte in verificationData)
				{
					errorString += errorByte.ToString("X2") + " ";
				}
				Debug.Output("Found invalid checksum for data: " + errorString);
				throw new ExceptionChecksumError("Transmission error: Invalid checksum");
			}
		}

        #endregion

        #region Header processing

        /// <summary>
        /// Returns the number of bytes that have to be read
        /// </summary>
        public int HeaderSize
        {
            get
            {
                // header as 2 byte before data starts
                return 2;
            }
        }

        /// <summary>
        /// Feeds the packet with its data.
        /// </summary>
        /// <param name="data">Enumerable of bytes received</param>
        /// <returns>A zero, if there are enough bytes for the header or if the packet is a status packet, otherwise the number of missing bytes.</returns>
        public int ProcessHeader(IEnumerable<byte> data)
        {
            // check for start byte
            if (data.ElementAt(0) == 0x02)
            {
                // read the second element and convert it into a byte
                if (data.Count() < 3)
                {
                    // Returns 1 however many bytes are actually missing.
                    return 1;
                }
                // skip start byte
                size = data.ElementAt(1);
                type = (PacketContentType)data.ElementAt(2);

                if (type == PacketContentType.STATUS)
                {
                    return 0;
                }
            }

            // Without a leading 0x02, the first two bytes are size and type. At least two bytes
            // are needed, or ElementAt throws. Passing more than HeaderSize bytes gives a negative
            // result, for example 3 bytes give -1.
            size = data.ElementAt(0);
            type = (PacketContentType)data.ElementAt(1);

            // Return missing bytes
            return HeaderSize - data.Count();
        }

        /// <summary>
        /// Returns the total number of bytes that have to be read to complete the entire packet
        /// </summary>
        public int PacketSizeWithoutHeader
        {
            // Payload plus the two CRC bytes, for example size 10 means 12 more bytes.
            get { return size + 2; }
        }

        /// <summary>
        /// Returns the number of bytes that have to be read to complete the payload
        /// </summary>
        public int PayloadSize
        {
            get { return size; }
        }

        /// <summary>
        ///   Process the payload that follows the header
        /// </summary>
        /// <param name="data">An array containing the data. Does not have to have the data length.</param>
        public void ProcessPayload(byte[] data)
        {
            // copy data
            this.data = data.Take(size);

            // process checksum
            IEnumerable<byte> checksumBytes = data.Skip(size).Take(2);
            // The CRC arrives high byte first, so bytes 0x12 0x34 give 0x1234. The array needs at
            // least size + 2 bytes.
            crcCheckSum = (ushort)(checksumBytes.ElementAt(1) | checksumBytes.ElementAt(0) << 8);

            switch (type)
            {
                case PacketContentType.PING:
                    break;

                case PacketContentType.ACK:
                    break;

                case PacketContentType.NACK:
                    break;

                case PacketContentType.WHOAREYOU:
                    break;

                case PacketContentType.IAM:
                    break;

                case PacketContentType.DISCONNECT:
                    break;

                case PacketContentType.PARAM_G:
                    break;

                case PacketContentType.PARAM_V:
                    break;

                case PacketContentType.PARAM_S:
                    break;

                case PacketContentType.PARAM_R:
                    break;

                case PacketContentType.TEST_G:
                    break;

                case PacketContentType.ERGEB:
                    break;

                case PacketContentType.TEST_A:
                    break;

                case PacketContentType.TEST_R:
                    break;
            }
        }

        #endregion
        #region convert to byte stream
        public PacketContentType Type
        {
            get
            {
                return this.type;
            }
        }

        public IEnumerable<byte> Data
        {
            get
            {
                return this.data;
            }
        }

        /// <summary>
        /// Same byte order as the checksum input, followed by the CRC high byte first. No 0x02
        /// start byte is added.
        /// </summary>
        public byte[] ToByteArray()
        {
            var completeData =
                GetByteEnumerable(size).Concat(
                GetByteEnumerable((byte)type).Concat(
                data.Concat(
                GetByteEnumerableBigEndian(crcCheckSum))));
            return completeData.ToArray();
        }

        /// <summary>
        /// Check if two packet types are equal.
        /// </summary>
        /// <returns>True, if type1 equals type2</returns>
        public static bool Equal(PacketContentType type1, PacketContentType type2)
        {
            // DATA matches any type byte above 0x7F. For example, DATA and 0x85 are equal, but
            // 0x85 and 0x86 are not.
            return (type1 == type2)
                || (type1 == PacketContentType.DATA && (byte)type2 > 0x7F)
                || ((byte)type1 > 0x7F && type2 == PacketContentType.DATA);
        }
        #endregion
        #region tool methods
        //convert value into Enumerable
        protected IEnumerable<byte> GetByteEnumerable(byte data)
        {
            return new[] { data };
        }

        protected IEnumerable<byte> GetByteEnumerableLittleEndian(ushort data)
        {
            return new[] { (byte)(data & 0xff), (byte)(data >> 8) };
        }

        protected IEnumerable<byte> GetByteEnumerableBigEndian(ushort data)
        {
            return new[] { (byte)(data >> 8), (byte)(data & 0xff) };
        }

        public override string ToString()
        {
            return ToString(20);
        }

        public string ToString(int printMaxPayloadChars)
        {
            // print only a few characters of the payload, not the hole package payload
            bool addDots = true;
            // Shorter payloads are printed in full without dots. A payload of exactly
            // printMaxPayloadChars bytes still gets the dots.
            if (this.data.Count() < printMaxPayloadChars)
            {
                printMaxPayloadChars = this.data.Count();
                addDots = false;
            }

            string dataString = string.Empty;
            foreach (byte dataByte in this.data.Take(printMaxPayloadChars))
            {
                dataString += dataByte.ToString("X2") + " ";
            }

            if (addDots)
            {
                dataString += "...";
            }

            return string.Format("Packet[type={0}({1}), size={2}, crc={3} data={4}]",
                this.type.ToString(),
                "0x" + ((int)this.type).ToString("X2"),
                this.size,
                ((byte)(this.crcCheckSum >> 8)).ToString("X2") + " " + ((byte)(this.crcCheckSum)).ToString("X2"),
                dataString);
        }
        #endregion
        #region content types

        /// <summary>
        /// Values are the type bytes sent on the wire.
        /// </summary>
        public enum PacketContentType
        {
            PING = 0x00,
            ACK = 0x01,
            NACK = 0x02,
            WHOAREYOU = 0x03,
            IAM = 0x04,
            DISCONNECT = 0x05,
            PARAM_G = 0x06,
            PARAM_V = 0x07,
            PARAM_S = 0x08,
            PARAM_R = 0x09,
            TEST_G = 0x0A,
            ERGEB = 0x0B,
            TEST_A = 0x0C,
            TEST_R = 0x0D,
            D_KANAL = 0x0E,
            // no reply
            STATUS = 0x14,
            /// <summary>
            /// In Equal, DATA also stands for every type byte above 0x7F.
            /// </summary>
            DATA = 0x7F
        }
        #endregion
    }
}
