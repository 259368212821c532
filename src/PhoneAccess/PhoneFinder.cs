/*
 * Keeps the current phone for the whole program in a static field and picks it at start-up.
 * ChoosePhone reads the FTDI device entries from the registry, keeps those matching the VID:PID
 * pairs in the "VirtualCOMDevices" setting, and tries to open a Norrodex293Phone on each of their
 * COM ports. With no phone found it falls back to a DummyPhone; with several, the user picks one,
 * and the unused ones are disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

using ZalvoLix.GUI;
using ZalvoLix.Config;


namespace ZalvoLix.PhoneAccess
{
    sealed class PhoneFinder
    {
        private static IPhone phone;


        public static IPhone Phone
        {
            get { return phone; }
        }


        public static void Reset()
        {
            // A DummyPhone is swapped in only when a phone is set; with none, phone stays null.
            if (phone != null)
            {
                phone.Dispose();
                phone = DummyPhone.Load();
            }
        }


        public static bool ChoosePhone(string selectionHint)
        {
            bool gotPhone = false;
            List<IPhone> foundPhones;
            DialogWait dlg = new DialogWait();

            while (true)
            {
                dlg.Log(Locale.Translate("detectingPhones"));

                foundPhones = FindPhones(FindComPorts());
                // The loop ends when a phone is found or the user declines to retry, pausing 500
                // ms between scans.
                if (foundPhones.Count != 0
                    || !Common.QuestionRetryCancel(Locale.Translate("noCompatiblePhone")))
                {
                    break;
                }
                Thread.Sleep(500);
            }

            dlg.Close();

            // don't allow permanent absence of a phone
            if (foundPhones.Count == 0)
            {
                // An empty scan still yields a phone, the DummyPhone, and counts as success.
                phone = DummyPhone.Load();
                gotPhone = true;
            }
            else
            {
                if (Debug.IsActive())
                {
                    // In debug mode the DummyPhone is offered too, so even one real phone brings
                    // up the choice dialog.
                    foundPhones.Add(DummyPhone.Load());
                }

                if (foundPhones.Count > 1)
                {
                    DialogChoosePhone choosePhoneDlg = new DialogChoosePhone(foundPhones, selectionHint);
                    choosePhoneDlg.Owner = AppWnd.MainWindow;
                    DialogResult res = choosePhoneDlg.ShowDialog();
                    if (res == DialogResult.OK)
                    {
                        // On cancel phone keeps its previous value and false is returned; the loop
                        // below then disposes every found phone that is not that value.
                        phone = choosePhoneDlg.UserSelection;
                        gotPhone = true;
                    }
                }
                else
                {
                    phone = foundPhones.ElementAt<IPhone>(0);
                    gotPhone = true;
                }

                // dispose all phones that were detected but are not used
                foreach (IPhone value in foundPhones)
                {
                    if (value != phone)
                    {
                        value.Dispose();
                    }
                }
            }

            return gotPhone;
        }


        static List<string> FindComPorts()
        {
            List<string> possibleComPorts = new List<string>();
            try
            {
                Debug.Output(DebugModeBits.PhoneFinder, "Searching for COM ports");

                RegistryKey RK = Registry.LocalMachine;
                RegistryKey RKSub = RK.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\FTDIBUS");

                string userSetup = ProgramConfig.Get("VirtualCOMDevices", "");
                // For example, "1234:ABCD; 5678:EF01" gives two items, each turned into a
                // "VID_1234+PID_ABCD" prefix compared case-insensitively with the registry subkey
                // names.
                string[] virtComs = userSetup.Split(new char[]{',',';',' '}, StringSplitOptions.RemoveEmptyEntries);

                // If the FTDIBUS key is missing, OpenSubKey returns null and the outer catch
                // returns an empty list.
                foreach (string sName in RKSub.GetSubKeyNames())
                {
                    bool deviceMatched = false;
                    foreach (string virtCom in virtComs)
                    {
                        string[] cfgDevice = virtCom.Split(new char[]{':'});
                        string cfgVID = cfgDevice[0].Trim();
                        // An item without ':' throws here; the outer catch then ends the search,
                        // returning the ports found so far.
                        string cfgPID = cfgDevice[1].Trim();
                        string VIDPID = string.Format("VID_{0}+PID_{1}", cfgVID, cfgPID);
                        deviceMatched |= sName.ToLower().StartsWith(VIDPID.ToLower());
                    }
                    // With an empty setting no device matches, so no port is returned.
                    if (!deviceMatched)
                    {
                        continue;
                    }

                    try
                    {
                        // The port name is read from the device's "0000\Device Parameters" subkey;
                        // a device without it is skipped.
                        using (RegistryKey portKey = RKSub.OpenSubKey(sName + "\\0000\\Device Parameters\\"))
                        {
                            possibleComPorts.Add(portKey.GetValue("PortName").ToString());
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                RKSub.Close();
                RK.Close();
            }
            catch (Exception)
            {
            }
            return possibleComPorts;
        }


        static List<IPhone> FindPhones(List<string> comPorts)
        {
            List<IPhone> phones = new List<IPhone>();

            foreach (string cp in comPorts)
            {
                try
                {
                    Debug.Output(DebugModeBits.PhoneFinder, "Searching for Phones on " + cp);
                    // Ports where constructing the phone throws are skipped silently.
                    Norrodex293Phone aPhone = new Norrodex293Phone(cp);
                    phones.Add(aPhone);
                    Debug.Output(DebugModeBits.PhoneFinder, "Phone discovered: " + aPhone.Vendor + " - " + aPhone.Product);
                }
                catch (Exception)
                {
                }
            }

            return phones;
        }
    }
}
