using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace ZalvoLix.Utils
{
    /// <summary>
    /// Transcodes wave files to the phone's binary audio format and vice versa.
    /// Uses the external program AudioTranscoder.exe.
    /// </summary>
    class AudioTranscoder
    {
        /// <summary>
        /// Last argument to program AudioTranscoder.exe when encoding.
        /// </summary>
        public enum EncodingQuality
        {
            /// <summary>
            /// The declaration order sets the values passed as the last argument: HIGH 0, LOW 1,
            /// STANDARD 2. Reordering changes that argument.
            /// </summary>
            HIGH, LOW, STANDARD,
        }

        /// <summary>
        /// Exit codes of AudioTranscoder.exe when encoding.
        /// </summary>
        public enum EncodingResultCode
        {
            /// <summary>
            /// The exit code is cast directly, so an unlisted code gives an unnamed value whose
            /// message key ends in the number.
            /// </summary>
            SUCCESS = 0,
            DLL_ERROR = -1,
            INPUT_WAVE_FILE_INACCESSABLE = -2,
            OUTPUT_WAVE_FILE_INACCESSABLE = -3,
            OUTPUT_BINARY_FILE_INACCESSABLE = -4,
            INVALID_QUALITY_SETTING = -5,
            CORRUPT_WAVE_HEADER = -6,
            FORMAT_NOT_PCM = -7,
            FORMAT_NOT_MONO = -8,
            FORMAT_NOT_8KHZ16BIT = -9,
            INPUT_ERROR = -10,
            EXTERNAL_PROGRAM_ERROR = -99,
        }

        /// <summary>
        /// The Unicode charset binds the wide-character function, which accepts the \\?\ prefix.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        static extern int GetShortPathName
            ([MarshalAs(UnmanagedType.LPTStr)] string path,
             [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath,
             int shortPathLength);

        public class ExceptionEncodingFailed : System.Exception
        {
            public ExceptionEncodingFailed(EncodingResultCode code)
                : base(Locale.Translate("EncodingResult" + code))
            {
            }
        }

        /// <summary>
        /// Encodes a wave file into the binary format.
        /// </summary>
        /// <param name="inputWaveFilePath"></param>
        /// <param name="outputBinaryFilePath"></param>
        public static void Encode(string inputWaveFilePath, string outputBinaryFilePath)
        {
            if (!File.Exists(inputWaveFilePath))
            {
                throw new ExceptionEncodingFailed(EncodingResultCode.INPUT_WAVE_FILE_INACCESSABLE);
            }

            // The resulting output wave file is discarded but is necessary as a temporary file.
            // The input and output files cant be the same.
            string tempOutputBinaryFilePath = System.IO.Path.GetTempFileName();

            EncodingResultCode code;
            try
            {
                // Paths are shortened and quoted so spaces cannot split the arguments.
                // GetShortPath also creates the output file if it is missing.
                string commandLine =
                     string.Format(
                        @"--encode ""{0}"" ""{1}"" ""{2}"" {3}",
                        GetShortPath(inputWaveFilePath),
                        GetShortPath(tempOutputBinaryFilePath),
                        GetShortPath(outputBinaryFilePath),
                        ((int)EncodingQuality.STANDARD).ToString());

                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = transcoderApp;
                processStartInfo.Arguments = commandLine;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                processStartInfo.CreateNoWindow = true;
                Process process = Process.Start(processStartInfo);
                // Blocks without a timeout until the transcoder exits.
                process.WaitForExit();

                code = (EncodingResultCode) process.ExitCode;
                process.Close();
            }
            finally
            {
                // Always deleted, even upon failure.
                if (File.Exists(tempOutputBinaryFilePath))
                {
                    File.Delete(tempOutputBinaryFilePath);
                }
            }

            // Reached only when the process ran, so code has been assigned.
            if (code != EncodingResultCode.SUCCESS)
            {
                throw new ExceptionEncodingFailed(code);
            }
        }

        /// <summary>
        /// Decoding codes are positive, unlike the encoding codes; only the values matter, not
        /// their order.
        /// </summary>
        public enum DecodingResultCode
        {
            SUCCESS = 0,
            OUTPUT_WAVEFILE_INACCESSABLE = 3,
            INPUT_BINARYFILE_INACCESSABLE = 4,
            DLL_ERROR = 1,
            CORRUPTED_BINARY_FILE = 11,
            EXTERNAL_PROGRAM_ERROR = 99,
        }

        public class ExceptionDecodingFailed : System.Exception
        {
            public ExceptionDecodingFailed(DecodingResultCode code)
                : base(Locale.Translate("DecodingResult" + code))
            {
            }
        }

        /// <summary>
        /// Decodes a binary audio file into a wave file.
        /// </summary>
        /// <param name="inputBinaryFilePath"></param>
        /// <param name="outputWaveFilePath"></param>
        public static void Decode(string inputBinaryFilePath, string outputWaveFilePath)
        {
            if (!File.Exists(inputBinaryFilePath))
            {
                throw new ExceptionDecodingFailed(DecodingResultCode.INPUT_BINARYFILE_INACCESSABLE);
            }

            string commandLine =
                string.Format(
                    @"--decode ""{0}"" ""{1}""",
                    GetShortPath(inputBinaryFilePath),
                    GetShortPath(outputWaveFilePath));

            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.FileName = transcoderApp;
            processStartInfo.Arguments = commandLine;
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            processStartInfo.CreateNoWindow = true;
            Process process = Process.Start(processStartInfo);
            process.WaitForExit();

            DecodingResultCode code = (DecodingResultCode) process.ExitCode;
            process.Close();
            if (code != DecodingResultCode.SUCCESS)
            {
                throw new ExceptionDecodingFailed(code);
            }
        }

        /// <summary>
        /// Finds out the Windows short (8.3) path for a file. The file is created
        /// first if it does not exist, since GetShortPathName needs an existing file.
        /// Where there is no short path (the call fails or needs a larger buffer), the
        /// path is kept as it is.
        /// </summary>
        /// <param name="longPath">The full path of the file.</param>
        /// <returns></returns>
        static string GetShortPath(string longPath)
        {
            // As a side effect, an empty file is left at longPath.
            if (!File.Exists(longPath))
            {
                File.Create(longPath).Close(); // Needed for GetShortPathName.
            }

            StringBuilder sb = new StringBuilder(512);
            // The prefix lifts the classic path length limit and needs a full path. The result
            // carries the same prefix.
            int length = GetShortPathName(@"\\?\" + longPath, sb, sb.Capacity);
            // Zero means failure; a larger value is the buffer size that would be needed.
            if (length == 0 || length > sb.Capacity)
            {
                return longPath;
            }
            // Strips the four-character \\?\ prefix.
            return (sb.Remove(0, 4)).ToString();
        }

        /// <summary>
        /// Resolved once from the application directory.
        /// </summary>
        private static string transcoderApp = Path.Combine(Common.GetAppDirPath(), @"AudioTranscoder.exe");
    }
}
