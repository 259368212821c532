/*
 * Sets up Windows Forms and has PhoneFinder choose a phone; only if that succeeds does it run the
 * main window, and after that window closes it disposes the phone and closes Preferences.
 */
using System;
using System.Windows.Forms;
using ZalvoLix.Config;
using ZalvoLix.GUI;
using ZalvoLix.PhoneAccess;

namespace ZalvoLix
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The panels' field initialisers read Phone.Limits, so the phone is chosen first.
            if (!PhoneFinder.ChoosePhone(null))
            {
                return;
            }

            Application.Run(new AppWnd());

            // Application.Run has returned, so no window is using the phone any more.
            PhoneFinder.Phone.Dispose();
            Preferences.Close();
        }
    }
}
