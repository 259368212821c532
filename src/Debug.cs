using System;

namespace ZalvoLix
{
    /// <summary>
    /// Debug output on standard error. The mode is the DebugModeBits value that DebugMode in
    /// Program.cfg names (names or a number); empty or an unknown name means Unspecified, which is inactive.
    /// </summary>
    static class Debug
    {
        private static readonly DebugModeBits mode = Enum.TryParse(
            Config.ProgramConfig.Get("DebugMode", DebugModeBits.Unspecified.ToString()), true, out DebugModeBits named) ? named : DebugModeBits.Unspecified;

        public static bool IsActive()
        {
            return mode != DebugModeBits.Unspecified;
        }

        /// <summary>
        /// Writes only when the mode has one of the given bits.
        /// </summary>
        public static void Output(DebugModeBits bits, string message)
        {
            if ((mode & bits) != 0)
            {
                Console.Error.WriteLine("{0:HH:mm:ss.fff} {1}", DateTime.Now, message);
            }
        }

        public static void Output(string message)
        {
            Output(DebugModeBits.All, message);
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                Output("Assertion failed: " + message);
            }
        }
    }
}
