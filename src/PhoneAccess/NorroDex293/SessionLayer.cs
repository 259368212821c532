/*
 * Runs the request and reply protocol with the phone on top of a TransportLayer. Commands go out
 * through WriteRecoverable, which remembers the packet last sent, and replies are awaited by
 * Expect, which retries on checksum errors, resends the remembered packet after a NACK, skips
 * STATUS packets, and reconnects before rethrowing when the phone disconnects or answers with the
 * wrong type. Data commands build their packet type by ORing a direction, a data source and a
 * command. Connect must come first, since it opens the transport and pings the phone; Dispose or
 * the finalizer disconnects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;

namespace ZalvoLix.PhoneAccess.NorroDex293
{
    class SessionLayer : IDisposable
    {
        #region exception classes

        /// <summary>
        /// Reaches callers when the phone answers NACK and no packet is kept for resending.
        /// </summary>
        public class ExceptionOperationDenied : Exception
        {
            public ExceptionOperationDenied(string message) : base(message) {}
        }


        /// <summary>
        /// Reaches callers after the phone sends DISCONNECT while a reply is awaited; a reconnect
        /// has been tried first.
        /// </summary>
        public class ExceptionConnectionEnded : Exception
        {
            public ExceptionConnectionEnded(string message) : base(message) {}
        }


        public class ExceptionTransferInterrupted : Exception
        {
            public ExceptionTransferInterrupted(string message) : base(message) {}
        }


        /// <summary>
        /// Reaches callers when a reply has a type other than the awaited one, after a disconnect
        /// and reconnect were tried.
        /// </summary>
        public class ExceptionUnexpectedPacket : Exception
        {
            public ExceptionUnexpectedPacket(string message) : base(message) {}
        }


        /// <summary>
        /// Thrown when every attempt in Expect ended in a checksum error or a resent packet.
        /// </summary>
        public class ExceptionConnectionUnstable : Exception
        {
            public ExceptionConnectionUnstable(string message) : base(message) {}
        }
        #endregion


        #region private and protected constants

        /// <summary>
        /// Used by Ping and by Expect when no timeout is given.
        /// </summary>
        const int defaultReadTimeoutMS = 2000;

        #endregion

        #region private and protected variables

        TransportLayer transport;
        bool connected;
        /// <summary>
        /// Set by every WriteRecoverable call and cleared when Expect gets the awaited type; Expect
        /// resends it when the phone answers NACK.
        /// </summary>
        Packet lastUnacknowledgedPacket;

        /// <summary>
        /// Attempts per Expect call; DataSetSequence raises it to 20 for one wait.
        /// </summary>
        int transmissionErrorRetries = 3;
        /// <summary>
        /// Pause before resending after a NACK; DataSetSequence raises it to 10 s for one wait.
        /// </summary>
        int delayAfterTransmissionErrorMS = 250;

        #endregion


        #region constructor and destructor

        public SessionLayer(TransportLayer transport)
        {
            this.transport = transport;
        }


        /// <summary>
        /// Disconnects if still connected and only logs errors. After Dispose, transport is null
        /// and nothing is sent.
        /// </summary>
        ~SessionLayer()
        {
            try
            {
                if (transport != null && connected)
                {
                    Disconnect();
                }
            }
            catch (Exception e)
            {
                Debug.Output("Error while destructing SessionLayer: " + e.Message);
            }
        }


        public void Dispose()
        {
            if (connected)
            {
                Disconnect();
            }
            // Clearing transport makes the finalizer skip its disconnect.
            transport = null;
        }


        #endregion


        #region public methods

        public void Connect()
        {
            Debug.Output(DebugModeBits.SessionLayer, "Connecting");
            transport.Connect();

            // wait for other side to become available
            Ping();
            // connected becomes true only after the ping is acknowledged, so a failed Connect
            // leaves the layer marked disconnected.
            connected = true;
        }


        public void Disconnect()
        {
            // Cleared before writing, so the layer counts as disconnected even when the write
            // throws.
            connected = false;

            Debug.Output(DebugModeBits.SessionLayer, "Disconnecting");
            Packet packet = new Packet(Packet.PacketContentType.DISCONNECT);
            transport.Write(packet);
        }


        public void Ping()
        {
            // Ping talks to the transport directly, without the retries of Expect; any reply other
            // than ACK sends DISCONNECT and throws.
            Packet packet = new Packet(Packet.PacketContentType.PING);
            transport.Write(packet);

            Packet receivedPacket = transport.Read(SessionLayer.defaultReadTimeoutMS);
            if (receivedPacket.Type != Packet.PacketContentType.ACK)
            {
                transport.Write(new Packet(Packet.PacketContentType.DISCONNECT));
                throw new Exception("Communication error: Ping was not acknowledged");
            }
        }


        public void Ack()
        {
            Packet packet = new Packet(Packet.PacketContentType.ACK);
            WriteRecoverable(packet);
        }


        public void NAck()
        {
            Packet packet = new Packet(Packet.PacketContentType.NACK);
            WriteRecoverable(packet);
        }


        public void WhoAreYou()
        {
            Packet packet = new Packet(Packet.PacketContentType.WHOAREYOU);
            transport.Write(packet);
        }


        public Packet ExpectIAm()
        {
            return Expect(Packet.PacketContentType.IAM);
        }


        public void IAm()
        {
            // Sends the ASCII bytes of this fixed string as the IAM payload.
            string version = "ZALVOLIX2";
            ASCIIEncoding enc = new ASCIIEncoding();
            Byte[] versionAsBytes = enc.GetBytes(version);

            Packet packet = new Packet(Packet.PacketContentType.IAM, versionAsBytes);
            transport.Write(packet);
        }


        public void ParamGet(ConnectionParameter param)
        {
            IEnumerable<byte> data = new byte[] { (byte)param };
            // The PARAM_V reply that follows is awaited but its content is discarded.
            WriteRecoverable(new Packet(Packet.PacketContentType.PARAM_G, data));

            // phone responds with a PARAM_V packet which tells us the current connection properties
            Expect(Packet.PacketContentType.PARAM_V);
        }


        public void ParamSet(ConnectionParameter param, UInt16 value)
        {
            Debug.Output(DebugModeBits.SessionLayer, "Setting transfer speed");
            // The value goes high byte first: CHARSET with 0x1234 gives bytes 0x10, 0x12, 0x34.
            IEnumerable<byte> data = new byte[]
            {
                (byte)param,
                (byte)(value >> 8),
                (byte)value
            };

            WriteRecoverable(new Packet(Packet.PacketContentType.PARAM_S, data));

            // phone responds with an acknowledge packet
            Expect(Packet.PacketContentType.ACK);
        }


        public Packet DataGet(DataSource dataSource, ReadDataCommand command)
        {
            // An empty payload carries only the packet type.
            Data((byte)DataDirection.GET, (byte)dataSource, (byte)command, new byte[0]);

            return Expect(Packet.PacketContentType.DATA);
        }


        public Packet DataGet(DataSource dataSource, ReadDataCommand command, UInt16 index)
        {
            // Index 4 therefore goes out as bytes 0x00, 0x05; as a UInt16, 65535 wraps to 0.
            ++index;    // phone protocol starts indices at 1, so we have to increment here

            Data((byte)DataDirection.GET, (byte)dataSource, (byte)command, new byte[] { (byte)(index >> 8), (byte)index });

            return Expect(Packet.PacketContentType.DATA);
        }


        public Packet DataGet(DataSource dataSource, ReadDataCommand command, byte[] param)
        {
            Data((byte)DataDirection.GET, (byte)dataSource, (byte)command, param);

            return Expect(Packet.PacketContentType.DATA);
        }


        public IEnumerable<byte> DataGetSequence(DataSource dataSource, ReadDataCommand command, UInt16 index)
        {
            // Unlike the indexed DataGet, the index is sent as given, high byte first, without
            // adding 1.
            return DataGetSequenceWithParam(dataSource, command, new byte[] { (byte)(index >> 8), (byte)index });
        }


        public IEnumerable<byte> DataGetSequenceWithParam(DataSource dataSource, ReadDataCommand command, byte[] parameters)
        {
            Data((byte)DataDirection.GET, (byte)dataSource, (byte)command, parameters);

            IEnumerable<byte> receivedData = new byte[0];
            Packet receivedPacket;

            do
            {
                // Each reply gets up to 5 s and the full retry handling of Expect; every DATA
                // packet, including the empty one that ends the sequence, is acknowledged.
                receivedPacket = Expect(Packet.PacketContentType.DATA, 5000);
                if (dataSource == DataSource.ACTION_SAVE_DATA)
                {
                    // For ACTION_SAVE_DATA the first byte of each packet is dropped before
                    // concatenating.
                    receivedData = receivedData.Concat(receivedPacket.Data.Skip<byte>(1));
                }
                else
                {
                    receivedData = receivedData.Concat<byte>(receivedPacket.Data);
                }
                Ack();
                Debug.Output(DebugModeBits.SessionLayer, "Received sequential packet: " + receivedPacket.ToString(1000));
            }
            while (receivedPacket.PayloadSize != 0);

            // Concat and Skip are lazy, so the bytes are taken from the received packets only when
            // the result is enumerated.
            return receivedData;
        }


        public void DataSet(DataSource dataSource, WriteDataCommand command, IEnumerable<byte> data)
        {
            Data((byte)DataDirection.SET, (byte)dataSource, (byte)command, data);

            // the phone must respond with an Acknowledge packet
            Expect(Packet.PacketContentType.ACK);
        }


        public void DataSetSequence(DataSource dataSource, WriteDataCommand command, UInt16 index, Stream stream)
        {
            Debug.Output(DebugModeBits.SessionLayer, "Writing data sequence");

            // send command packet
            Data((byte)DataDirection.SET, (byte)dataSource, (byte)command, new byte[] { (byte)(index >> 8), (byte)index });

            // wait for ack packet, set extended timeout and allow more error recovery tries since the first ACK packet can take some time
            int saveErrorRetries = transmissionErrorRetries;
            transmissionErrorRetries = 20;
            int saveErrorDelay = delayAfterTransmissionErrorMS;

            delayAfterTransmissionErrorMS = 10000;

            try
            {
                Expect(Packet.PacketContentType.ACK, 20000);
            }
            finally
            {
                // Restored even when Expect throws, so later calls use the normal retry count and
                // delay.
                transmissionErrorRetries = saveErrorRetries;
                delayAfterTransmissionErrorMS = saveErrorDelay;
            }

            Debug.Output(DebugModeBits.SessionLayer, "ACK received, sending data sequence");

            // send payload sequence
            Byte[] buffer = new Byte[Packet.MaxPayloadSize];
            int count = 0;
            do
            {
                // Stream.Read returns 0 only at the end, so the loop always finishes by sending an
                // empty packet as end marker. With a payload size of 100, say, 250 bytes go out as
                // 100, 100, 50 and then 0.
                count = stream.Read(buffer, 0, buffer.Length);

                Data((byte)DataDirection.SET, (byte)dataSource, (byte)command, buffer.Take(count));

                // last packet must have a timeout of 10s since the phone can take some time to write its flash
                if (count == 0)
                {
                    Expect(Packet.PacketContentType.ACK, 10000);
                }
                else
                {
                    Expect(Packet.PacketContentType.ACK);
                }
            }
            while (count > 0);

            Debug.Output(DebugModeBits.SessionLayer, "Data sequence complete");
        }


        public void DataSetSequenceWithParam(DataSource dataSource, WriteDataCommand command, byte param, Stream stream)
        {
            // send command packet
            Data((byte)DataDirection.SET, (byte)dataSource, (byte)command, new byte[] { param });

            // wait for ack packet
            Expect(Packet.PacketContentType.ACK);

            // send payload sequence
            Byte[] buffer = new Byte[Packet.MaxPayloadSize-1];
            int count = 0;
            do
            {
                // The buffer is one byte short of the payload size because each packet starts with
                // param; the closing packet carries param alone, since count is 0.
                count = stream.Read(buffer, 0, buffer.Length);

                Data((byte)DataDirection.SET, (byte)dataSource, (byte)command, new byte[]{param}.Concat(buffer.Take(count)));

                // last packet must have a timeout of 10s since the phone can take some time to write its flash
                if (count == 0)
                {
                    Expect(Packet.PacketContentType.ACK, 10000);
                }
                else
                {
                    Expect(Packet.PacketContentType.ACK);
                }
            }
            while (count > 0);
        }

        #endregion


        #region private methods

        void Data(Byte getOrSet, Byte dataSource, Byte command, IEnumerable<Byte> data)
        {
            // For example, GET (0x80) | CALLLIST (0x20) | READ (0x01) gives type 0xA1, and SET
            // (0xc0) | APPOINTMENTS (0x08) | ADD (0x04) gives 0xCC.
            Packet.PacketContentType type = (Packet.PacketContentType)(getOrSet | dataSource | command);
            WriteRecoverable(new Packet(type, data));
        }


        void WriteRecoverable(Packet packet)
        {
            try
            {
                // Remembered before writing, so Expect can resend it after a NACK. Ack and NAck
                // also pass through here and so become the remembered packet.
                lastUnacknowledgedPacket = packet;
                transport.Write(packet);
            }
            catch (Exception e)
            {
                Debug.Output(DebugModeBits.SessionLayer, "Error while writing packet: " + e.Message);
                try
                {
                    // On a failed write the output is reset and the connection rebuilt; errors
                    // from that are swallowed and the original exception is rethrown.
                    transport.ResetOutput();
                    Disconnect();
                    Connect();
                }
                catch (Exception)
                {
                }
                throw e;
            }
        }


        Packet Expect(Packet.PacketContentType expectedType)
        {
            return Expect(expectedType, defaultReadTimeoutMS);
        }


        Packet Expect(Packet.PacketContentType expectedType, int timeoutMS)
        {
            Debug.Output(DebugModeBits.SessionLayer, "Expecting packet of type " + expectedType.ToString());

            Packet received;
            // Each pass is one attempt; paths that continue use one up, except STATUS, which adds
            // one back.
            for (int retries = transmissionErrorRetries; retries > 0; --retries)
            {
                try
                {
                    received = transport.Read(timeoutMS);

                    // A wrong type is turned into an exception here and handled by the catch
                    // blocks of this same try.
                    if (!Packet.Equal(received.Type, expectedType))
                    {
                        if (received.Type == Packet.PacketContentType.NACK)
                        {
                            throw new ExceptionOperationDenied(Locale.Translate("operationDenied"));
                        }
                        else if (received.Type == Packet.PacketContentType.DISCONNECT)
                        {
                            throw new ExceptionConnectionEnded(Locale.Translate("connectionEnded"));
                        }
                        else if (received.Type == Packet.PacketContentType.STATUS)
                        {
                            // strange status messages can be received while session layer is not initialized, just ignore them
                            Debug.Output("Received status message while transfering data!");
                            // Together with the loop's decrement this leaves the count unchanged,
                            // so STATUS packets use no attempt.
                            ++retries;
                            continue;
                        }
                        else
                        {
                            throw new ExceptionUnexpectedPacket(
                                string.Format("Received packet of type {0} instead of {1}",
                                received.Type.ToString(), expectedType.ToString()));
                        }
                    }

                    // The awaited reply counts as acknowledging the last sent packet.
                    lastUnacknowledgedPacket = null;

                    Debug.Output(DebugModeBits.SessionLayer, "Packet received.");
                    return received;
                }
                catch (Packet.ExceptionChecksumError)
                {
                    Debug.Output(DebugModeBits.SessionLayer, "Checksum error, ask for retransmission");
                    // NAck goes through WriteRecoverable, so the NACK becomes the packet resent if
                    // the phone itself answers NACK next.
                    NAck();
                    continue;
                }
                catch (ExceptionOperationDenied e)
                {
                    // After the wait the remembered packet is resent and the next attempt reads
                    // again; with nothing remembered the denial reaches the caller.
                    if (lastUnacknowledgedPacket != null)
                    {
                        Debug.Output(DebugModeBits.SessionLayer, "Received NACK: wait, then retransmit");
                        Thread.Sleep(delayAfterTransmissionErrorMS);
                        WriteRecoverable(lastUnacknowledgedPacket);
                        continue;
                    }

                    throw e;
                }
                catch (ExceptionConnectionEnded e)
                {
                    try
                    {
                        // The phone closed the session, so no DISCONNECT is sent; a reconnect is
                        // tried and its failure ignored before rethrowing.
                        connected = false;
                        Thread.Sleep(250);
                        Connect();
                    }
                    catch (Exception) {}
                    throw e;
                }
                catch (ExceptionUnexpectedPacket e)
                {
                    try
                    {
                        // Here the session is closed from this side before reconnecting, and
                        // reconnect errors are swallowed.
                        Disconnect();
                        Thread.Sleep(250);
                        Connect();
                    }
                    catch (Exception) {}
                    throw e;
                }
            }

            // Reached only when every attempt ended in a checksum error or a NACK resend.
            throw new ExceptionConnectionUnstable(Locale.Translate("connectionUnstable"));
        }

        #endregion


        #region enums

        /// <summary>
        /// Sent as the first payload byte of PARAM_G and PARAM_S.
        /// </summary>
        public enum ConnectionParameter : int
        {
            BPS = 0x00,
            CHARSET = 0x10
        }


        /// <summary>
        /// The direction bits of a data packet type, ORed with a DataSource and a command in Data.
        /// </summary>
        enum DataDirection : int
        {
            GET = 0x80,
            SET = 0xc0
        }


        public enum DataSource : int
        {
            PHONE = 0x00,
            APPOINTMENTS = 0x08,
            PLAYBACK = 0x10,
            RECORDING = 0x18,
            CALLLIST = 0x20,
            ACTION_SAVE_DATA = 0x39,
            ACTION_LOAD_DATA = 0x3a,
            ACTION_RESET_DATA = 0x3e
        }


        public enum ReadDataCommand : int
        {
            CONFIG = 0x00,
            /// <summary>
            /// COUNT has the same value as CONFIG, so both send the same command bits.
            /// </summary>
            COUNT = 0x00,
            READ = 0x01,
            DATE = 0x03
        }


        public enum WriteDataCommand : int
        {
            CONFIG = 0x00,
            DATE = 0x03,
            ADD = 0x04,
            WRITE = 0x05,
            DELETE = 0x06,
            RESET = 0x07
        }

        #endregion
    }
}
