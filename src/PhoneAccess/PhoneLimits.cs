namespace ZalvoLix.PhoneAccess
{
    /// <summary>
    /// Sizes of a phone's data. The constructor takes the parameters DummyPhone names, in its order;
    /// only the fields the program reads are kept. maxAppointments comes from
    /// lastPhoneBookEntryNameOffset (Norrodex293Phone's comment there: number of appointments), and
    /// minRecordingLength is 1, since no parameter names a floor.
    /// </summary>
    public class PhoneLimits
    {
        public readonly int maxPhoneBookEntries;
        public readonly int maxAppointments;
        public readonly int maxPhoneNumberLength;
        public readonly int maxMSNLength;
        public readonly int maxCodeLength;
        public readonly int maxPinLength;
        public readonly int minRecordingLength = 1;
        public readonly int maxRecordingLength;
        public readonly int maxAudioRecordings;
        public readonly int maxMSNs;
        public readonly int maxBarredNumbers;
        public readonly int maxAnnouncements;

        public PhoneLimits(int nEntriesPhoneBook, int nEntriesCallLog, int nEntriesAnnouncements,
            int nMessageFilterEntries, int maxLenAnnouncementFile, int lastPhoneBookEntryNameOffset,
            int maxPhoneBookEntryNameLen, int maxPhoneBookEntryDigitLen, int maxKeyDigitLen,
            int maxMSNDigitLen, int maxRemoteCodeLen, int barredNumbersCapacity, int maxComfortNumbers,
            int maxVIPNumbers, int maxAdditionalHandsets, int maxAudioRecordings, int maxMSNs,
            int maxBarredNumbers, int maxAnnouncements)
        {
            maxPhoneBookEntries = nEntriesPhoneBook;
            maxAppointments = lastPhoneBookEntryNameOffset;
            maxPhoneNumberLength = maxPhoneBookEntryDigitLen;
            maxMSNLength = maxMSNDigitLen;
            maxCodeLength = maxRemoteCodeLen;
            maxPinLength = maxKeyDigitLen;
            maxRecordingLength = maxLenAnnouncementFile;
            this.maxAudioRecordings = maxAudioRecordings;
            this.maxMSNs = maxMSNs;
            this.maxBarredNumbers = maxBarredNumbers;
            this.maxAnnouncements = maxAnnouncements;
        }
    }
}
