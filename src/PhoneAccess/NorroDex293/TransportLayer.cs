/*
 * Runs packet exchange over a serial port. Connect performs a one-byte handshake with retries,
 * Write sends a packet's bytes with retries, and Read assembles one packet. Read takes a
 * fixed-size header, asks the packet for any further header bytes, reads the payload and then
 * verifies the checksum. Read(timeout) changes the port's read timeout only for the duration of
 * one read.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using System.Linq;

namespace ZalvoLix.PhoneAccess.NorroDex293
{
	class TransportLayer
	{
		private SerialPort port;

		//////////////////////////////////////////////////////////////////////////////

		public TransportLayer(SerialPort port)
		{
			this.port = port;
		}

		//////////////////////////////////////////////////////////////////////////////

		public void Connect()
		{
			Debug.Output(DebugModeBits.TransportLayer, "Connecting");
			byte[] buffer = { 0x3f }; // '?'
			// This allows three attempts in total: after failures the count goes 3 to 2 (retry), 2
			// to 1 (retry), then 1 to 0 and the exception is rethrown.
			int retries = 3;
			int rc;
			while (true)
			{
				try
				{
					// write 0x3f control byte to start connection
					buffer[0] = 0x3f;
					// The buffer is set again on every attempt because the previous read overwrote
					// it with the reply.
					port.Write(buffer, 0, buffer.Length);

					// expect to receive a 0x21 control byte back
					rc = port.Read(buffer, 0, buffer.Length);

					// The reply must be exactly one byte with the value 0x21.
					if (rc != 1 || buffer[0] != 0x21) // '!'
					{
						throw new Exception("TRANSPORT: Connection failed!");
					}
				}
				catch (Exception e)
				{
					if (--retries > 0)
					{
						Debug.Output(DebugModeBits.TransportLayer, string.Format(
							"Connection failed! Will retry {0} times", retries));
						Thread.Sleep(200);
						continue;
					}
					throw e;
				}
				break;
			}
			Debug.Output(DebugModeBits.TransportLayer, "Connection established");
		}

		//////////////////////////////////////////////////////////////////////////////

		public void ResetInput()
		{
			port.DiscardInBuffer();
		}

		//////////////////////////////////////////////////////////////////////////////

		public void ResetOutput()
		{
			port.DiscardOutBuffer();
		}

		//////////////////////////////////////////////////////////////////////////////

		public void Write(Packet packet)
		{
			Debug.Output(DebugModeBits.TransportLayer, "Writing " + packet.ToString());
			byte[] data = packet.ToByteArray();
			// Writes get the same three attempts as Connect, with a 500 ms pause between them.
			int retries = 3;
			while (true)
			{
				try
				{
					port.Write(data, 0, data.Length);
				}
				catch (Exception e)
				{
					if (--retries > 0)
					{
						Debug.Output(DebugModeBits.TransportLayer, string.Format(
							"Write failed! Will retry {0} times", retries));
						Thread.Sleep(500);
						continue;
					}
					throw e;
				}
				break;
			}
		}

		//////////////////////////////////////////////////////////////////////////////

		public Packet Read(int timeout)
		{
			int oldTimeout = port.ReadTimeout;
			// The old timeout is restored also when Read throws, e.g. on a timeout.
			port.ReadTimeout = timeout;
			try
			{
				return Read();
			}
			finally
			{
				port.ReadTimeout = oldTimeout;
			}
		}

		//////////////////////////////////////////////////////////////////////////////

		public Packet Read()
		{
			Packet p = new Packet();
			IEnumerable<byte> rawPacket;
			int total, recd;

			int len = p.HeaderSize;
			byte[] header = new byte[len];
			total = 0;
			while (total < len)
			{
				// SerialPort.Read may return fewer bytes than requested, so the loop repeats until
				// the whole header has arrived. A timeout throws.
				total += port.Read(header, total, len - total);
			}
			if (total != len)
			{
				throw new Exception("Communication error while reading packet header");
			}

			rawPacket = header;
			int bytesNeeded;
			byte[] data;
			// A positive return value is the number of further bytes the header needs, and those
			// bytes are read and appended. A zero or negative value ends the loop.
			while ((bytesNeeded = p.ProcessHeader(rawPacket)) > 0)
			{
				data = new byte[bytesNeeded];
				// Only the bytes actually received are appended, and ProcessHeader is asked again
				// with the longer sequence.
				recd = port.Read(data, 0, bytesNeeded);
				rawPacket = rawPacket.Concat(data.Take(recd));
			}
			
			// The magnitude is the number of trailing bytes already read that belong to the
			// payload. For example, -2 moves the last two bytes into payload[0] and payload[1],
			// and the rest is read from the port.
			int checkSize = Math.Abs(bytesNeeded);
			rawPacket = (checkSize == 0) ?
				new byte[0] :
				rawPacket.Reverse().Take(checkSize).Reverse();

			len = p.PacketSizeWithoutHeader;
			// When the packet has no payload, processing goes straight to the checksum check.
			if (len != 0)
			{
				byte[] payload = new byte[len];
				total = 0;
				if (rawPacket.Count() > 0)
				{
					total = rawPacket.Count();
					for (int n = 0; n < rawPacket.Count(); n++)
					{
						payload[n] = rawPacket.ElementAt(n);
					}
				}
				while (total < len)
				{
					total += port.Read(payload, total, len - total);
				}

				if (total != len)
				{
					throw new Exception("Communication error while reading packet payload");
				}

				p.ProcessPayload(payload);
			}
			// The checksum is verified only after both the header and the payload have been
			// processed.
			p.VerifyCheckSum();
			return p;
		}
	}
}
