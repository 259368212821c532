using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;
using ZalvoLix.PhoneAccess;
using ZalvoLix.PhoneAccess.NorroDex293;
using PacketType = ZalvoLix.PhoneAccess.NorroDex293.Packet.PacketContentType;

namespace ZalvoLix.Tests
{
    /// <summary>
    /// A socat pty pair: the program's TransportLayer and SessionLayer on one end (a SerialPort as
    /// Norrodex293Phone opens it), the test as the phone on the other.
    /// </summary>
    sealed class SerialPeer : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        readonly Process socat;
        readonly SerialPort phoneEnd;
        public readonly SerialPort ProgramEnd;
        public readonly TransportLayer Transport;
        public readonly SessionLayer Session;

        public SerialPeer()
        {
            Directory.CreateDirectory(folder);
            string phonePath = Path.Combine(folder, "phone"), programPath = Path.Combine(folder, "program");
            socat = Process.Start(new ProcessStartInfo("socat",
                string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", phonePath, programPath)) { UseShellExecute = false });
            for (int wait = 0; wait < 50 && !(File.Exists(phonePath) && File.Exists(programPath)); wait++)
            {
                Thread.Sleep(100);
            }
            phoneEnd = new SerialPort(phonePath) { ReadTimeout = 3000 };
            phoneEnd.Open();
            ProgramEnd = new SerialPort(programPath, 9600, Parity.None, 8, StopBits.One) { ReadTimeout = 2000, WriteTimeout = 2000 };
            ProgramEnd.Open();
            Transport = new TransportLayer(ProgramEnd);
            Session = new SessionLayer(Transport);
        }

        /// <summary>[size][type][payload][CRC16 over size, type and payload, high byte first]</summary>
        public static byte[] Frame(PacketType type, params byte[] payload)
        {
            byte[] body = new[] { (byte)payload.Length, (byte)type }.Concat(payload).ToArray();
            ushort crc = CRC16.CalculateChecksum(body);
            return body.Concat(new[] { (byte)(crc >> 8), (byte)crc }).ToArray();
        }

        public void Send(params byte[][] chunks)
        {
            byte[] bytes = chunks.SelectMany(chunk => chunk).ToArray();
            phoneEnd.Write(bytes, 0, bytes.Length);
        }

        public byte[] Receive(int count)
        {
            byte[] bytes = new byte[count];
            for (int total = 0; total < count; )
            {
                total += phoneEnd.Read(bytes, total, count - total);
            }
            return bytes;
        }

        public void Dispose()
        {
            Session.Dispose();
            ProgramEnd.Close();
            phoneEnd.Close();
            socat.Kill();
            socat.WaitForExit();
            Directory.Delete(folder, true);
        }
    }

    public class ProtocolTests
    {
        static readonly byte[] Ack = SerialPeer.Frame(PacketType.ACK), Nack = SerialPeer.Frame(PacketType.NACK);

        /// <summary>The call list reset, a DataSet that expects an ACK: type SET 0xC0 | CALLLIST 0x20 | RESET 0x07.</summary>
        static readonly byte[] ClearCallList = SerialPeer.Frame((PacketType)0xE7, 0);

        static void ClearTheCallList(SerialPeer peer)
        {
            peer.Session.DataSet(SessionLayer.DataSource.CALLLIST, SessionLayer.WriteDataCommand.RESET, new byte[] { 0 });
        }

        [Fact]
        public void Crc16IsTheArcVariantAndTravelsHighByteFirst()
        {
            // CRC-16/ARC (reflected polynomial 0xA001, start 0, no final XOR): published check value 0xBB3D.
            byte[] check = Encoding.ASCII.GetBytes("123456789");
            Assert.Equal(0xBB3D, CRC16.CalculateChecksum(check));
            Assert.Equal(0, CRC16.CalculateChecksum(new byte[0]));

            // The checksum covers size, type and payload: 09 04 "123456789".
            ushort crc = CRC16.CalculateChecksum(new byte[] { 9, (byte)PacketType.IAM }.Concat(check).ToArray());
            Assert.Equal(new byte[] { 9, (byte)PacketType.IAM }.Concat(check).Concat(new[] { (byte)(crc >> 8), (byte)crc }),
                new Packet(PacketType.IAM, check).ToByteArray());
        }

        [Fact]
        public void TransportTellsAStatusFrameAfterItsStartByteFromASizeTwoPacket()
        {
            using (SerialPeer peer = new SerialPeer())
            {
                // Call progress: 02, then a packet of type STATUS with the text "031".
                peer.Send(new byte[] { 0x02 }, SerialPeer.Frame(PacketType.STATUS, Encoding.ASCII.GetBytes("031")));
                Packet status = peer.Transport.Read(2000);
                Assert.Equal(PacketType.STATUS, status.Type);
                Assert.Equal("031", Encoding.ASCII.GetString(status.Data.ToArray()));

                // A packet of size 2 also starts with 02; its type and first payload byte are not STATUS.
                peer.Send(SerialPeer.Frame(PacketType.PARAM_V, 0xAA, 0xBB));
                Packet sizeTwo = peer.Transport.Read(2000);
                Assert.Equal(PacketType.PARAM_V, sizeTwo.Type);
                Assert.Equal(new byte[] { 0xAA, 0xBB }, sizeTwo.Data);

                // A damaged checksum is refused.
                byte[] damaged = SerialPeer.Frame(PacketType.ACK);
                damaged[3] ^= 1;
                peer.Send(damaged);
                Assert.Throws<Packet.ExceptionChecksumError>(() => peer.Transport.Read(2000));

                // Nothing comes: the read times out, and the port's own timeout holds again.
                Assert.Throws<TimeoutException>(() => peer.Transport.Read(300));
                Assert.Equal(2000, peer.ProgramEnd.ReadTimeout);
            }
        }

        [Fact]
        public void TransportConnectSendsTheRequestOnEveryTry()
        {
            using (SerialPeer peer = new SerialPeer())
            {
                // A NACK left over (e.g. after a refused firmware record), then the answer to the repeated '?'.
                peer.Send(new byte[] { 0x15, 0x21 });
                peer.Transport.Connect();
                Assert.Equal(new byte[] { 0x3F, 0x3F }, peer.Receive(2));
            }
        }

        [Fact]
        public void SessionResendsOnNackGivesUpAfterThreeAndPassesANackWithNothingToResend()
        {
            using (SerialPeer peer = new SerialPeer())
            {
                // Nothing of the program's is waiting for an answer: the NACK is the caller's error.
                peer.Send(Nack);
                peer.Session.WhoAreYou();
                Assert.Throws<SessionLayer.ExceptionOperationDenied>(() => peer.Session.ExpectIAm());
                Assert.Equal(SerialPeer.Frame(PacketType.WHOAREYOU), peer.Receive(4));

                peer.Send(Nack, Ack);
                ClearTheCallList(peer);
                Assert.Equal(ClearCallList.Concat(ClearCallList), peer.Receive(2 * ClearCallList.Length));

                peer.Send(Nack, Nack, Nack);
                Assert.Throws<SessionLayer.ExceptionConnectionUnstable>(() => ClearTheCallList(peer));
                Assert.Equal(Enumerable.Repeat(ClearCallList, 4).SelectMany(frame => frame), peer.Receive(4 * ClearCallList.Length));
            }
        }

        [Fact]
        public void SessionAnswersAChecksumErrorWithNackAndTakesTheRepeatedReply()
        {
            using (SerialPeer peer = new SerialPeer())
            {
                byte[] damaged = SerialPeer.Frame(PacketType.ACK);
                damaged[2] ^= 0x80;
                peer.Send(damaged, Ack);
                ClearTheCallList(peer);
                Assert.Equal(ClearCallList.Concat(Nack), peer.Receive(ClearCallList.Length + Nack.Length));
            }
        }

        [Fact]
        public void SessionReconnectsAfterAnUnexpectedPacketAndReportsIt()
        {
            using (SerialPeer peer = new SerialPeer())
            {
                // An IAM instead of the ACK; then the phone's answers to the reconnection: '!' to '?', ACK to PING.
                peer.Send(SerialPeer.Frame(PacketType.IAM, 0x41), new byte[] { 0x21 }, Ack);
                Assert.Throws<SessionLayer.ExceptionUnexpectedPacket>(() => ClearTheCallList(peer));
                byte[] expected = ClearCallList.Concat(SerialPeer.Frame(PacketType.DISCONNECT)).Concat(new byte[] { 0x3F })
                    .Concat(SerialPeer.Frame(PacketType.PING)).ToArray();
                Assert.Equal(expected, peer.Receive(expected.Length));
            }
        }

        [Fact]
        public void ConnectionStateRulesLookAtAllThreeSlots()
        {
            PhoneConnectionState state = new PhoneConnectionState();
            Assert.True(state.IsIdle());
            Assert.False(state.HasActiveConnection() || state.HasDialingConnection());

            state.nearState[2] = PhoneConnectionState.NearState.DIALING;
            Assert.True(state.HasDialingConnection());
            Assert.False(state.HasActiveConnection() || state.IsIdle());

            state.nearState[2] = PhoneConnectionState.NearState.ACTIVE;
            Assert.True(state.HasActiveConnection());
            Assert.False(state.HasDialingConnection() || state.IsIdle());

            // A slot on hold, ringing or not yet known keeps the phone from being idle.
            state.nearState[2] = PhoneConnectionState.NearState.TERMINATED;
            state.nearState[1] = PhoneConnectionState.NearState.ON_HOLD;
            Assert.False(state.HasActiveConnection() || state.HasDialingConnection() || state.IsIdle());
            state.nearState[1] = PhoneConnectionState.NearState.INVALID;
            Assert.False(state.IsIdle());
        }
    }
}
