/*
 * Static helpers shared across the program. They cover phone digit validation against the twelve
 * keypad characters, program identity and folder paths, localized message boxes, and an MD5
 * fingerprint of a type's serializable field layout. Identity strings come from Config and the
 * executing assembly's version, and GetUserAppDataPath builds its folder from them and creates it
 * on demand. Every message helper goes through ShowMessageBox, which prefers the main window as
 * owner and maps Yes, OK or Retry to true. The PhoneBook and ChargeIncrement properties hold
 * process-wide values that callers set.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoLix
{
	class Common
	{
        #region Validation functions

        public static bool IsValidPhoneNumberDigit(char c)
        {
            return ValidPhoneDigitsString.Contains(c);
        }

        public static bool IsValidPhoneNumber(string s)
        {
            // Union yields the distinct characters of s followed by any keypad characters not yet
            // seen, so the count stays at 12 only when every character of s is in the set: "12#"
            // gives 12 and passes, "12a" gives 13 and fails. An empty string passes the character
            // test; the length cap comes from Phone.Limits.
            return s.ToCharArray().Union(ValidPhoneDigits).Count() == ValidPhoneDigits.Length && s.Length <= PhoneAccess.PhoneFinder.Phone.Limits.maxPhoneNumberLength;
        }

        /// <summary>
        /// Same character test as IsValidPhoneNumber, capped at the MSN length limit instead.
        /// </summary>
        public static bool IsValidMSN(string s)
        {
            return s.ToCharArray().Union(ValidPhoneDigits).Count() == ValidPhoneDigits.Length && s.Length <= PhoneAccess.PhoneFinder.Phone.Limits.maxMSNLength;
        }

        /// <summary>
        /// Same character test as IsValidPhoneNumber, capped at the PIN length limit.
        /// </summary>
        public static bool IsValidPIN(string s)	// e.g. voicebox access PIN
        {
            return s.ToCharArray().Union(ValidPhoneDigits).Count() == ValidPhoneDigits.Length && s.Length <= PhoneAccess.PhoneFinder.Phone.Limits.maxPinLength;
        }

        /// <summary>
        /// Builds a new array from ValidPhoneDigitsString on each access.
        /// </summary>
        public static char[] ValidPhoneDigits
        {
            get
            {
                return ValidPhoneDigitsString.ToCharArray();
            }
        }

        public static string ValidPhoneDigitsString
        {
            get
            {
                return "0123456789#*";
            }
        }
        #endregion

        #region Paths and program identification functions

        public static string GetTrademark()
        {
            return Config.ProgramConfig.Get("ProgramTrademark", "Trademark");
        }

        public static string GetAppName()
        {
            return Config.ProgramConfig.Get("ProgramName", "Program Name");
        }

        /// <summary>
        /// Only major and minor are used, so builds of the same release share one version string
        /// and therefore one per-user data folder in GetUserAppDataPath.
        /// </summary>
        public static string GetAppVersion()
        {
            return String.Format("{0}.{1}",
                Assembly.GetExecutingAssembly().GetName().Version.Major,
                Assembly.GetExecutingAssembly().GetName().Version.Minor);
        }

        public static string GetAppVersionAndBuildNumber()
        {
            return String.Format("{0}.{1}.{2}",
                Assembly.GetExecutingAssembly().GetName().Version.Major,
                Assembly.GetExecutingAssembly().GetName().Version.Minor,
                Assembly.GetExecutingAssembly().GetName().Version.Build);
        }

        public static string GetAppDirPath()
        {
            // location of the application itself
            return Application.StartupPath;
        }

        /// <summary>
        /// Builds ApplicationData, then trademark, then program name, then major.minor; for version
        /// 2.5 the last segment is "2.5". Missing folders are created before returning, so callers
        /// can write into the path at once.
        /// </summary>
        public static string GetUserAppDataPath()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            path = Path.Combine(path, GetTrademark());
            path = Path.Combine(path, GetAppName());
            path = Path.Combine(path, GetAppVersion());
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public static string GetUserDataPath()
        {
            // The user's documents folder, created if it does not exist.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public static string GetHelpFilePath()
        {
            // return the path to the current HTML Help Compiled file
            string helpFile = String.Format("{0}.chm", Locale.CurrentLocaleID);
            // The file name follows the current locale, so each language needs its own compiled
            // help file in the Help folder; whether the file exists is not checked here.
            return Path.Combine(Application.StartupPath, Path.Combine("Help", helpFile));
        }

        public static string GetRuntimeFilesPath()
        {
            return Path.Combine(Application.StartupPath, "Runtime");
        }
        #endregion

        #region Message boxes
        public static void WarningMessage(string message)
        {
            WarningMessage("", message);
        }

        /// <summary>
        /// The title is the program name and the translated "warning" text, followed by ": " and
        /// the given title only when that title is non-empty.
        /// </summary>
        public static void WarningMessage(string messageTitle, string message)
        {
            string title = String.Format("{0} {1}{2}", GetAppName(), Locale.Translate("warning"),
                messageTitle.Length > 0 ? ": " + messageTitle : String.Empty);

            ShowMessageBox(message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void ErrorMessage(string message)
        {
            ErrorMessage("", message, "");
        }

        /// <summary>
        /// Message and details always go to Debug.Output, but the user sees the details only while
        /// debug mode is active.
        /// </summary>
        public static void ErrorMessage(string messageTitle, string message, string details)
        {
            string fullMessage = message + "\r\n\r\n" + details;
            Debug.Output(fullMessage);

            string title = String.Format("{0} {1}{2}", GetAppName(), Locale.Translate("error"),
                messageTitle.Length > 0 ? ": " + messageTitle : String.Empty);

            string userMessage = Debug.IsActive() ? fullMessage : message;

            ShowMessageBox(userMessage, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        public static void InfoMessage(string message)
        {
            ShowMessageBox(message, GetAppName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Returns true only for Yes; QuestionOkCancel and QuestionRetryCancel likewise return true
        /// only for OK or Retry, and any other way of closing the box gives false.
        /// </summary>
        public static Boolean QuestionYesNo(string message)
        {
            return ShowMessageBox(message, GetAppName(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static Boolean QuestionOkCancel(string message)
        {
            return ShowMessageBox(message, GetAppName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
        }

        public static Boolean QuestionRetryCancel(string message)
        {
            return ShowMessageBox(message, GetAppName(), MessageBoxButtons.RetryCancel, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Shows the box owned by the main window when that window exists and has a handle, keeping
        /// it modal to the window. Otherwise, or when the owned attempt throws
        /// InvalidOperationException, it shows an unowned box. Yes, OK and Retry map to true and
        /// every other result maps to false.
        /// </summary>
        private static Boolean ShowMessageBox(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            DialogResult dr = DialogResult.None;
            bool byOwner;
            try
            {
                byOwner = (GUI.AppWnd.MainWindow != null) && GUI.AppWnd.MainWindow.IsHandleCreated;

                if (byOwner)
                {
                    dr = MessageBox.Show(GUI.AppWnd.MainWindow, message, caption, buttons, icon);
                }
                else
                {
                    // Fallback if no main window instance can be found (when called from the GUI thread, i.e. schedule item execution context).
                    byOwner = false;
                }
            }
            catch (System.InvalidOperationException)
            {
                // GUI not yet completely initialized -- display unowned message box
                byOwner = false;
            }

            // Reached whenever no owned box was shown, including when the owned Show call itself
            // threw.
            if (!byOwner)
            {
                dr = MessageBox.Show(message, // owner => null
                                     caption, buttons, icon);
            }

            switch (dr)
            {
                case DialogResult.Yes:
                    return true;
                case DialogResult.OK:
                    return true;
                case DialogResult.Retry:
                    return true;
                default:
                    return false;
            }
        }
        #endregion

        #region Miscellaneous helper functions

        /// <summary>
        /// Walks the type breadth-first, recording each serializable field's name and type string.
        /// It descends into array element types, nested classes and structs, and generic arguments,
        /// and adds enum member names and values. The strings are joined without separators and
        /// hashed with MD5 over their ASCII bytes. The 16-byte result changes when any reached
        /// field is renamed, retyped, added or removed, or an enum's members change.
        /// </summary>
        public static byte[] GetTypeHash(Type t)
        {
            List<Type> typeQueue = new List<Type>();
            typeQueue.Add(t);
            // Each type is queued once, so a type that reaches itself through its fields ends the walk.
            HashSet<Type> queued = new HashSet<Type> { t };
            List<string> namesAndTypes = new List<string>();
            while (typeQueue.Count != 0)
            {
                // The front of the queue is removed only after all its fields are handled, so
                // types queued meanwhile wait their turn behind it.
                List<MemberInfo> fields = FormatterServices.GetSerializableMembers(typeQueue.ElementAt(0)).ToList();
                foreach (FieldInfo field in fields)
                {
                    namesAndTypes.Add(field.Name);
                    namesAndTypes.Add(field.FieldType.ToString());
                    Type fieldType = field.FieldType;
                    // Primitive and interface fields contribute only their name and type string.
                    // Arrays queue their element type, enums add their names and values, and other
                    // classes and structs queue themselves.
                    if (!fieldType.IsPrimitive && !fieldType.IsInterface)
                    {
                        if (fieldType.HasElementType)
                        {
                            if (queued.Add(fieldType.GetElementType())) typeQueue.Add(fieldType.GetElementType());
                        }
                        else if (fieldType.IsClass || (fieldType.IsValueType && !fieldType.IsEnum))
                        {

                            if (queued.Add(fieldType)) typeQueue.Add(fieldType);
                        }
                        else if (fieldType.IsEnum)
                        {
                            // Names and then values are appended, so adding, renaming or
                            // renumbering an enum member changes the hash.
                            foreach (string s in Enum.GetNames(fieldType))
                            {
                                namesAndTypes.Add(s);
                            }
                            foreach (int value in Enum.GetValues(fieldType))
                            {
                                namesAndTypes.Add(value.ToString());
                            }
                        }
                        else
                        {
                            // A field type that fits none of the branches aborts the whole
                            // fingerprint instead of being skipped.
                            throw new Exception(String.Format("Type {0} could not be processed in class fingerprint generation", fieldType.ToString()));
                        }
                    }
                    // Runs regardless of the branches above, so a generic class field such as
                    // List<T> queues the list type itself and also its argument T.
                    if (fieldType.IsGenericType)
                    {
                        foreach (Type argument in fieldType.GetGenericArguments())
                        {
                            if (queued.Add(argument)) typeQueue.Add(argument);
                        }
                    }
                }
                typeQueue.RemoveAt(0);
            }
            string assembled = String.Empty;
            foreach (string name in namesAndTypes)
            {
                assembled += name;
            }
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            return md5.ComputeHash(Encoding.ASCII.GetBytes(assembled));
        }

        public static PhoneAccess.Data.PhoneBook PhoneBook
        {
            get;
            set;
        }

        /// <summary>
        /// Static auto-properties start as null and zero until some caller assigns them, and one
        /// value is shared by the whole process.
        /// </summary>
        public static Double ChargeIncrement
        {
            get;
            set;
        }
        #endregion
    }
}
