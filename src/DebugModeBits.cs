/*
 * Flag values selecting which layers' debug output appears; All sets every bit.
 */
namespace ZalvoLix
{
    public enum DebugModeBits : uint
    {
        Unspecified = 0,
        TransportLayer = 0x01,
        SessionLayer = 0x02,
        PresentationLayer = 0x04,
        PhoneFinder = 0x08,
        CTI = 0x10,
        All = 0xffffffff
    }
}
