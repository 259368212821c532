using System.IO.Ports;

namespace ZalvoLix.PhoneAccess.NorroDex293
{
    /// <summary>
    /// Sends AT commands and single-byte commands over an already opened serial port. Calls that
    /// read a reply block the calling thread.
    /// </summary>
    class Hayes
    {
        private SerialPort port;

        #region Constructors

        public Hayes(SerialPort port)
        {
            this.port = port;
        }

        #endregion

        public void Accept()
        {
            Debug.Output(DebugModeBits.CTI, "Accepting");
            port.WriteLine("ATA");
            // ReadLine blocks until a line ends or the port's ReadTimeout passes, then throws
            // TimeoutException. Replies end with CR LF, so the LF of the previous reply may lead;
            // any reply other than OK is the phone's refusal.
            if (port.ReadLine().Trim() != "OK")
            {
                throw new System.Exception("CTI: Accept failed");
            }
        }

        public void Dial(string number)
        {
            Debug.Output(DebugModeBits.CTI, "Dialing");
            // The number is inserted as given, right after ATD.
            port.WriteLine(string.Format("ATD{0}", number));
            if (port.ReadLine() != "OK")
            {
            }
        }

        public void HangUp()
        {
            Debug.Output(DebugModeBits.CTI, "Hanging up");
            // No reply is read here, unlike the other AT commands.
            port.WriteLine("ATH");
            // expect connection closed
        }

        public void Redirect()
        {
            Debug.Output(DebugModeBits.CTI, "Redirect");
            // A single raw byte, not an AT line. The one-byte answer is read and not evaluated.
            byte[] command = new byte[] { 0xAF };
            port.Write(command, 0, command.Length);
            byte[] answer = new byte[1];
            port.Read(answer, 0, 1);
        }

        public void Mute()
        {
            Debug.Output(DebugModeBits.CTI, "Muting phone");
            // Same pattern as Redirect: one command byte out, one answer byte read and discarded.
            byte[] command = new byte[] { 0xB0 };
            port.Write(command, 0, command.Length);
            byte[] answer = new byte[1];
            port.Read(answer, 0, 1);
        }

        public void Conference()
        {
            Debug.Output(DebugModeBits.CTI, "Conference");
            port.WriteLine("ATK");
            if (port.ReadLine().Trim() != "OK")
            {
                throw new System.Exception("CTI: Conference failed");
            }
        }
    }
}
