/*
 * Keeps a list of charge records in a binary file in the user's application data folder. Load
 * reads the file into the static instance, or starts an empty log when the file does not exist.
 * The log is written back at process exit and from the finalizer, and any failure while saving is
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary; // BinaryFormatter

namespace ZalvoLix.PhoneAccess.Data {
    [Serializable]
    public class ChargeLog : List<Charge>
    {
        public static ChargeLog instance;

        private static string StorageFileName { get { return "ChargeLog.bin"; } }

        public static ChargeLog Load() {
            // A finalizer need not run at exit, so the log, once there is one, is saved when the
            // process ends.
            AppDomain.CurrentDomain.ProcessExit += delegate { if (ChargeLog.instance != null) Save(ChargeLog.instance); };
            try {
                string filePath = Path.Combine(Common.GetUserAppDataPath(), StorageFileName);
                using(FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
                    BinaryFormatter formatter = new BinaryFormatter();
                    ChargeLog log = (ChargeLog)formatter.Deserialize(fileStream);
                    ChargeLog.instance = log;
                    return log;
                }
            }
            // Only a missing file starts a new log; a damaged one throws to the caller and is not
            // overwritten.
            catch (FileNotFoundException) {
            }

            // Reached only after FileNotFoundException, so the new empty log replaces the missing
            // file at the next save.
            ChargeLog.instance = new ChargeLog();
            return ChargeLog.instance;
        }

        protected ChargeLog() {
        }

        ~ChargeLog() {
            Save(this);
        }

        private static void Save(ChargeLog log) {
            try {
                string filePath = Path.Combine(Common.GetUserAppDataPath(), StorageFileName);
                // FileMode.Create overwrites the previous file with the whole current list.
                using(FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write)) {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(fileStream, log);
                }
            }
            catch(Exception) {
            }
        }
    }

    [Serializable]
    public class Charge
    {
        public readonly DateTime dateTime;
        public readonly float chargeAmount;
        public readonly string number;
        public readonly string costAuthority;

        /// <summary>
        /// Gives an empty record: the default DateTime, zero amount and empty strings.
        /// </summary>
        public Charge() : this(new DateTime(), 0.0f, "", "") {
        }

        public Charge(DateTime dateTime, float chargeAmount, string number, string costAuthority) {
            this.dateTime = dateTime;
            this.chargeAmount = chargeAmount;
            this.number = number;
            this.costAuthority = costAuthority;
        }
    }
}
