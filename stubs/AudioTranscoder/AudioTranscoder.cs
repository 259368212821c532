// Stand-in for AudioTranscoder.exe, the Norrodex 293's audio codec program that Utils/AudioTranscoder starts
// from beside ZalvoLix.exe (under Mono, Process.Start runs this managed exe with mono).
// The phone's codec itself is not rebuilt: the stand-in's "phone format" is the samples themselves, i.e. the raw
// little-endian 16-bit samples of an 8 kHz mono PCM wave, without any header.
//   --encode "<wav>" "<temp wav>" "<bin>" <quality>   exit code: Utils/AudioTranscoder.EncodingResultCode
//   --decode "<bin>" "<wav>"                          exit code: Utils/AudioTranscoder.DecodingResultCode
// On Linux a process exit status has 8 bits, so the negative encoding codes reach the caller as 256 + code.
using System;
using System.IO;
using System.Text;

static class AudioTranscoder
{
    // EncodingResultCode
    const int INPUT_WAVE_FILE_INACCESSABLE = -2, OUTPUT_WAVE_FILE_INACCESSABLE = -3, OUTPUT_BINARY_FILE_INACCESSABLE = -4,
        INVALID_QUALITY_SETTING = -5, CORRUPT_WAVE_HEADER = -6, FORMAT_NOT_PCM = -7, FORMAT_NOT_MONO = -8,
        FORMAT_NOT_8KHZ16BIT = -9, INPUT_ERROR = -10;
    // DecodingResultCode
    const int OUTPUT_WAVEFILE_INACCESSABLE = 3, INPUT_BINARYFILE_INACCESSABLE = 4, CORRUPTED_BINARY_FILE = 11;

    static int Main(string[] args)
    {
        if (args.Length == 5 && args[0] == "--encode") { return Encode(args[1], args[2], args[3], args[4]); }
        if (args.Length == 3 && args[0] == "--decode") { return Decode(args[1], args[2]); }
        return INPUT_ERROR;
    }

    static int Encode(string wavePath, string tempWavePath, string binaryPath, string quality)
    {
        // EncodingQuality: HIGH, LOW, STANDARD
        int q;
        if (!int.TryParse(quality, out q) || q < 0 || q > 2) { return INVALID_QUALITY_SETTING; }

        byte[] wave;
        try { wave = File.ReadAllBytes(wavePath); }
        catch (Exception) { return INPUT_WAVE_FILE_INACCESSABLE; }

        if (wave.Length < 12 || Tag(wave, 0) != "RIFF" || Tag(wave, 8) != "WAVE") { return CORRUPT_WAVE_HEADER; }
        int fmt = -1, data = -1, dataSize = 0;
        for (int pos = 12; pos + 8 <= wave.Length; )
        {
            int size = BitConverter.ToInt32(wave, pos + 4);
            if (size < 0 || size > wave.Length - pos - 8) { return CORRUPT_WAVE_HEADER; }
            if (Tag(wave, pos) == "fmt " && size >= 16) { fmt = pos + 8; }
            if (Tag(wave, pos) == "data") { data = pos + 8; dataSize = size; }
            pos += 8 + size + (size & 1);
        }
        if (fmt < 0 || data < 0) { return CORRUPT_WAVE_HEADER; }
        if (BitConverter.ToInt16(wave, fmt) != 1) { return FORMAT_NOT_PCM; }
        if (BitConverter.ToInt16(wave, fmt + 2) != 1) { return FORMAT_NOT_MONO; }
        if (BitConverter.ToInt32(wave, fmt + 4) != 8000 || BitConverter.ToInt16(wave, fmt + 14) != 16) { return FORMAT_NOT_8KHZ16BIT; }

        byte[] samples = new byte[dataSize & ~1];
        Array.Copy(wave, data, samples, 0, samples.Length);

        // The caller discards this output wave; the original writes the decoded result there.
        try { File.WriteAllBytes(tempWavePath, Wave(samples)); }
        catch (Exception) { return OUTPUT_WAVE_FILE_INACCESSABLE; }

        try { File.WriteAllBytes(binaryPath, samples); }
        catch (Exception) { return OUTPUT_BINARY_FILE_INACCESSABLE; }
        return 0;
    }

    static int Decode(string binaryPath, string wavePath)
    {
        byte[] samples;
        try { samples = File.ReadAllBytes(binaryPath); }
        catch (Exception) { return INPUT_BINARYFILE_INACCESSABLE; }
        if (samples.Length == 0 || samples.Length % 2 != 0) { return CORRUPTED_BINARY_FILE; }

        try { File.WriteAllBytes(wavePath, Wave(samples)); }
        catch (Exception) { return OUTPUT_WAVEFILE_INACCESSABLE; }
        return 0;
    }

    static string Tag(byte[] b, int pos) { return Encoding.ASCII.GetString(b, pos, 4); }

    /// <summary>
    /// Canonical 44-byte header (8 kHz, mono, 16-bit PCM) followed by the samples.
    /// </summary>
    static byte[] Wave(byte[] samples)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples.Length); w.Write(Encoding.ASCII.GetBytes("WAVE"));
        w.Write(Encoding.ASCII.GetBytes("fmt ")); w.Write(16); w.Write((short)1); w.Write((short)1);
        w.Write(8000); w.Write(8000 * 2); w.Write((short)2); w.Write((short)16);
        w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples.Length); w.Write(samples);
        return ms.ToArray();
    }
}
