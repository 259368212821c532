using System;
using System.IO;
using System.Threading;
using ZalvoLix.PhoneAccess.Data;
using System.Windows.Forms;

namespace ZalvoLix.PhoneAccess
{
    public interface IPhone: IDisposable
    {
        /// <summary>
        /// Liest die Produktdaten.
        /// </summary>
        void ReadPhoneInfo();

        // Phone product info

        /// <summary>
        /// Produktname.
        /// </summary>
        string Product { get; }
        /// <summary>
        /// Herstellername.
        /// </summary>
        string Vendor { get; }
        /// <summary>
        /// Versionsnummer der Firmware.
        /// </summary>
        string FirmwareVersion { get; }
        /// <summary>
        /// Versionsnummer der Hardware.
        /// </summary>
        string HardwareVersion { get; }

        /// <summary>
        /// Der in den USB-Treiber eingebundene Ereignishandler, wird aktiviert falls ein Anruf eintrifft.
        /// </summary>
        EventHandler<EventArgs> EventHandler { get; set; }

        // Call control

        /// <summary>
        /// Kommando zum AnklopfenAnnehmen.
        /// </summary>
        void Accept();
        /// <summary>
        /// Kommando zum Wählen.
        /// </summary>
        /// <param name="number">Zielrufnummer</param>
        void Dial(string number);
        /// <summary>
        /// Kommando zum Auflegen.
        /// </summary>
        void HangUp();
        /// <summary>
        /// Kommando zum Umleiten.
        /// </summary>
        void Redirect();
        /// <summary>
        /// Kommando zum Stummschalten bzw. zum Aufheben der Stummschaltung.
        /// </summary>
        void Mute();

        // Basic configuration

        /// <summary>
        /// Liest die Konfigurationsdaten.
        /// </summary>
        /// <returns>Objekt vom Konfigurationsdaten</returns>
        object ReadEntireConfig();
        /// <summary>
        /// Schreibt die Konfigurationsdaten.
        /// </summary>
        /// <param name="configData">Konfigurationsdaten</param>
        void WriteEntireConfig(object configData);

        // Phone book

        /// <summary>
        /// Liest die Telefonbucheintrage.
        /// </summary>
        /// <returns>Telefonbuchdaten</returns>
        PhoneBook ReadPhoneBook();
        /// <summary>
        /// Schreibt die Telefonbucheintrage.
        /// </summary>
        /// <param name="phoneBook">Telefonbuchdaten</param>
        void WritePhoneBook(PhoneBook phoneBook);

        // Call list

        /// <summary>
        /// Liest die Anrufliste.
        /// </summary>
        /// <returns>Anruflistedaten</returns>
        CallList ReadCallList();
        /// <summary>
        /// Löscht die Anrufliste.
        /// </summary>
        void ClearCallList();

        // Audio-/Mailboxes

        /// <summary>
        /// Liest die Sprachnachrichten.
        /// </summary>
        /// <returns>Summe des Inhalts der Sprachnachrichten</returns>
        AudioRecordings ReadAudioRecordings();
        /// <summary>
        /// Löscht die Sprachnachricht.
        /// </summary>
        /// <param name="descriptor">Informationen über die zu löschende Mailbox</param>
        void RemoveAudioRecording(AudioRecordingDescriptor descriptor);
        /// <summary>
        /// Löscht die Sprachnachricht.
        /// </summary>
        void ClearAudioRecordings();
        /// <summary>
        /// Liest den Inhalt der Sprachnachricht.
        /// </summary>
        /// <param name="index">Index der Sprachnachricht</param>
        /// <param name="destFilePath">Dateipfat, unter dem die Sprachnachricht gespeichert werden soll</param>
        void ReadAudioRecording(int index, string destFilePath);
        /// <summary>
        /// Schreibt den Inhalt der Sprachnachricht.
        /// </summary>
        /// <param name="srcFilePath">Dateipfat der Sprachnachricht</param>
        void WriteAudioRecording(string srcFilePath);

        // Appointments

        /// <summary>
        /// Liest den Terminliste.
        /// </summary>
        /// <returns>Terminlistedaten</returns>
        Appointments ReadAppointments();

        /// <summary>
        /// Schreibt den Terminliste.
        /// </summary>
        /// <param name="appointments">Terminlistedaten</param>
        void WriteAppointments(Appointments appointments);

        // TimedControl

        /// <summary>
        /// Liest die zeitgesteuerten Dienstmerkmale.
        /// </summary>
        /// <returns>Daten der zeitgesteuerten Dienstmerkmale</returns>
        TimedControl ReadTimedControl();
        /// <summary>
        /// Schreibt die zeitgesteuerten Dienstmerkmale.
        /// </summary>
        /// <param name="timedControl">Daten der zeitgesteuerten Dienstmerkmale</param>
        void WriteTimedControl(TimedControl timedControl);

        // MSN config

        /// <summary>
        /// Liest die MSN/Anlagenanschlusskonfigurationsdaten.
        /// </summary>
        /// <returns>MSN/Anlagenanschlusskonfigurationsdaten</returns>
        MSNConfig ReadMSNConfig();
        /// <summary>
        /// Schreibt die MSN/Anlagenanschlusskonfigurationsdaten.
        /// </summary>
        /// <param name="config">MSN/Anlagenanschlusskonfigurationsdaten</param>
        void WriteMSNConfig(MSNConfig config);

        // Call signalling config

        /// <summary>
        /// Liest die Rufsignalisierungskonfigurationsdaten.
        /// </summary>
        /// <returns>Rufsignalisierungskonfigurationsdaten</returns>
        CallSignallingConfig ReadCallSignallingConfig();
        /// <summary>
        /// Schreibt die Rufsignalisierungskonfigurationsdaten.
        /// </summary>
        /// <param name="config">Rufsignalisierungskonfigurationsdaten</param>
        void WriteCallSignallingConfig(CallSignallingConfig config);

        // Answer machine config

        /// <summary>
        /// Liest die Anrufbeantworterkonfigurationsdaten.
        /// </summary>
        /// <returns>Anrufbeantworterkonfigurationsdaten</returns>
        AnswerMachineConfig ReadAnswerMachineConfig();
        /// <summary>
        /// Schreibt die Anrufbeantworterkonfigurationsdaten.
        /// </summary>
        /// <param name="config">Anrufbeantworterkonfigurationsdaten</param>
        void WriteAnswerMachineConfig(AnswerMachineConfig config);

        // Announcements

        /// <summary>
        /// Liest die Ansagen.
        /// </summary>
        /// <returns>Summe des Inhalts der Ansagen</returns>
        Announcements ReadAnnouncements();
        /// <summary>
        /// Liest den Inhalt der Ansage.
        /// </summary>
        /// <param name="index">Index der Ansage</param>
        /// <param name="destFilePath">Dateipfat, unter dem die Ansage gespeichert werden soll</param>
        void ReadAnnouncement(int index, string destFilePath);
        /// <summary>
        /// Liest den Inhalt der Endeansage.
        /// </summary>
        /// <param name="index">Index der Endeansage</param>
        /// <param name="destFilePath">Dateipfat, unter dem die Ansage gespeichert werden soll</param>
        void ReadEndMessage(int index, string destFilePath);
        /// <summary>
        /// Schreibt den Inhalt der Ansage.
        /// </summary>
        /// <param name="index">Index der Ansage</param>
        /// <param name="srcFilePath">Dateipfat der Ansage</param>
        void WriteAnnouncement(int index, string srcFilePath);
        /// <summary>
        /// Schreibt den Inhalt der Endeansage.
        /// </summary>
        /// <param name="index">Index der Endeansage</param>
        /// <param name="srcFilePath">Dateipfat der Ansage</param>
        void WriteEndMessage(int index, string srcFilePath);
        /// <summary>
        /// Löscht den Inhalt der Ansage.
        /// </summary>
        /// <param name="index">Index der Ansage</param>
        void RemoveAnnouncement(int index);
        /// <summary>
        /// Löscht den Inhalt der Endeansage.
        /// </summary>
        /// <param name="index">Index der Endeansage</param>
        void RemoveEndMessage(int index);

        // Call forwarding config

        /// <summary>
        /// Liest die Anrufweiterleitungskonfigurationsdaten.
        /// </summary>
        /// <returns>Anrufweiterleitungskonfigurationsdaten</returns>
        CallForwardingConfig ReadCallForwardingConfig();
        /// <summary>
        /// Schreibt die Anrufweiterleitungskonfigurationsdaten.
        /// </summary>
        /// <param name="config">Anrufweiterleitungskonfigurationsdaten</param>
        void WriteCallForwardingConfig(CallForwardingConfig config);

        // Message forwarding config

        /// <summary>
        /// Liest die Mitteilungsumleitungskonfigurationsdaten.
        /// </summary>
        /// <returns>Mitteilungsumleitungskonfigurationsdaten</returns>
        MessageForwardingConfig ReadMessageForwardingConfig();
        /// <summary>
        /// Schreibt die Mitteilungsumleitungskonfigurationsdaten.
        /// </summary>
        /// <param name="config">Mitteilungsumleitungskonfigurationsdaten</param>
        void WriteMessageForwardingConfig(MessageForwardingConfig config);

        // Barred numbers config

        /// <summary>
        /// Liest die Sperrlistekonfigurationsdaten.
        /// </summary>
        /// <returns>Sperrlistekonfigurationsdaten</returns>
        BarredNumbersConfig ReadBarredNumbersConfig();
        /// <summary>
        /// Schreibt die Sperrlistekonfigurationsdaten.
        /// </summary>
        /// <param name="config">Sperrlistekonfigurationsdaten</param>
        void WriteBarredNumbersConfig(BarredNumbersConfig config);

        // Firmware update

        /// <summary>
        /// Testet ob Telefon für die Firmwareaktualisierung bereit ist.
        /// </summary>
        /// <param name="timeoutSec">Timeout in Sekunden</param>
        /// <returns>Flag ob die Telefon für die Firmwareaktualisierung bereit ist</returns>
        bool IsReadyForFirmwareUpdate(int timeoutSec);
        /// <summary>
        /// Prüft ob das Telefon für die Aktualisierung bereit ist, wenn nicht - startet den Aktualisierungsprozess.
        /// </summary>
        /// <param name="timeoutSec">Timeout in Sekunden</param>
        /// <returns>Flag ob das Telefon für die Aktualisierung bereit ist</returns>
        bool PrepareForFirmwareUpdate(int timeoutSec);
        /// <summary>
        /// Schreibt neue Firmware in das Flash des Telefons.
        /// </summary>
        /// <param name="reader">Aus dem Firmwaredatei geöffnete Stream</param>
        /// <param name="streamByteLength">Länge des Streams in Byte</param>
        void WriteFirmware(StreamReader reader, long streamByteLength);

        /// <summary>
        /// Delegat, der über Fortschritt der Aktualisierung informiert.
        /// </summary>
        Action<int> ProgressAction { get; set; }

        /// <summary>
        /// Read-only limits reported by the phone, with no setter in this contract. Use them to
        /// bound the data sent through the Write methods instead of hard-coding sizes in callers.
        /// </summary>
        PhoneLimits Limits { get; }
    }
}
