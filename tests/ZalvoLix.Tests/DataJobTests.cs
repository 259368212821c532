/*
 * Drives the data panels against the phone as a user would, and checks what reaches the phone.
 * DataPanels finds a panel in the main window, creating the window when needed. It installs a
 * Dialogs watcher that answers every message box with Yes, records its text, and hands any other
 * dialog to a fill action. Most tests write data through Phone and read it through a panel. They
 * save or edit it, write it back through the panel, then read the phone again to compare. The
 * tests share the phone and the main window, and some leave data that others read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZalvoLix.GUI;
using ZalvoLix.PhoneAccess.Data;
using static ZalvoLix.PhoneAccess.PhoneFinder;

namespace ZalvoLix.Tests
{
	/// <summary>The panels as AppWnd holds them, and a user's answers to the dialogs they open.</summary>
	static class DataPanels
	{
		/// <summary>
		/// Returns the one panel of type T among the main window's panels; Single throws if there
		/// is none or more than one.
		/// </summary>
		public static T Get<T>() where T : PanelBase
		{
			// A closed or never-created main window is replaced; constructing AppWnd is enough for
			// MainWindow to refer to it, as the next line relies on.
			if (AppWnd.MainWindow == null || AppWnd.MainWindow.IsDisposed)
			{
				new AppWnd();
			}
			T panel = AppWnd.MainWindow.Panels.OfType<T>().Single();
			IntPtr handle = panel.Handle;	// as shown: Mono's ListView keeps a selection only with a handle
			return panel;
		}

		/// <summary>
		/// Says Yes/OK to every message box and keeps its text; any other dialog is handed to fill
		/// (after the watcher has let go of it, so that fill may open message boxes itself).
		/// </summary>
		public static Dialogs Answer(Action<Form> fill = null)
		{
			// Declared before it is assigned, so the callback can reach the watcher's
			// MessageBoxTexts list.
			Dialogs dialogs = null;
			dialogs = new Dialogs(form =>
			{
				// A form counts as a message box when it has a private instance field named
				// msgbox_text; that field's value is the text recorded.
				FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (text != null)
				{
					// The lock keeps the callback's adds apart from other access to the list.
					lock (dialogs.MessageBoxTexts)
					{
						dialogs.MessageBoxTexts.Add((string)text.GetValue(form));
					}
					// Setting DialogResult closes the modal box as if Yes had been chosen, so the
					// code that opened it continues.
					form.DialogResult = DialogResult.Yes;
				}
				else if (fill != null)
				{
					// BeginInvoke queues fill on the form's own thread and returns at once, so
					// this callback finishes before fill runs.
					form.BeginInvoke(fill, form);
				}
				return false;
			});
			return dialogs;
		}

		/// <summary>DialogPIN answered with the given PIN (a wrong one is refused, then the dialog is cancelled).</summary>
		public static Dialogs AnswerPIN(string pin)
		{
			return Answer(form =>
			{
				Set(form, "textBoxPIN", pin);
				Click(form, "buttonOK");
				// The right PIN has closed the dialog by now; Cancel is clicked only if it is
				// still shown, so the dialog cannot stay open.
				if (!form.IsDisposed && form.Visible)
				{
					Click(form, "buttonCancel");
				}
			});
		}

		/// <summary>Sets a dialog's control as a user would: text, number, tick or list entry.</summary>
		public static void Set(Form form, string name, object value)
		{
			Control control = form.Controls.Find(name, true).Single();
			// The property set depends on the control's type, and the value must fit it. A
			// CheckBox takes a bool and a ComboBox takes one of its items. A NumericUpDown takes
			// any number Convert.ToDecimal accepts. Any other control takes a string.
			if (control is NumericUpDown number) number.Value = Convert.ToDecimal(value);
			else if (control is CheckBox check) check.Checked = (bool)value;
			else if (control is ComboBox combo) combo.SelectedItem = value;
			else control.Text = (string)value;
		}

		/// <summary>
		/// PerformClick raises the button's Click event as a user's click would.
		/// </summary>
		public static void Click(Form form, string button)
		{
			((Button)form.Controls.Find(button, true).Single()).PerformClick();
		}

		/// <summary>Selects a row of the panel's list and edits it with OnButtonEdit, the dialog filled by fill and OKed.</summary>
		public static void EditRow(PanelBase panel, int row, Action<Form> fill, string list = "listView")
		{
			// The panel is activated, as when the user switches to it, before its list is used.
			panel.OnActivation();
			ListView listView = (ListView)panel.Controls.Find(list, true).Single();
			// The list's handle is forced into existence so the selection below is kept, as in
			// Get.
			IntPtr handle = listView.Handle;
			listView.Items[row].Selected = true;
			// The dialog opened by OnButtonEdit is filled and then confirmed with OK; the watcher
			// is disposed once the edit returns.
			using (Answer(form => { fill(form); Click(form, "buttonOK"); }))
			{
				panel.OnButtonEdit();
			}
		}
	}

	/// <summary>
	/// Tests in the phone collection do not run in parallel, so they never use the phone at the
	/// same time.
	/// </summary>
	[Collection("phone")]
	public class DataJobTests
	{
		/// <summary>
		/// A GUID in the name keeps the temporary files of different tests apart.
		/// </summary>
		public static string TempFile(string extension)
		{
			return Path.Combine(Path.GetTempPath(), "zalvolix-test-" + Guid.NewGuid() + extension);
		}

		static string Text(PhoneBookEntry e)
		{
			// Joins an entry's fields with spaces, e.g. Carla 1234 True 300 VIP, so that books can
			// be compared as strings.
			return string.Join(" ", e.Name, e.Number, e.ChargeCountActive, e.ChargeAmount, e.Filter);
		}

		[Fact]
		public void PhoneBookIsWrittenToThePhoneReadBackAndRoundTripsThroughAPhonebookFile()
		{
			Phone.WritePhoneBook(new PhoneBook
			{
				new PhoneBookEntry("Carla", "1234", true, 300, PhoneBookEntry.CallFilter.VIP),
				new PhoneBookEntry("Dieter", "*31#", false, 0, PhoneBookEntry.CallFilter.DEFLECT)
			});
			Assert.Equal(new[] { "Carla 1234 True 300 VIP", "Dieter *31# False 0 DEFLECT" }, Phone.ReadPhoneBook().Select(Text));

			// the panel saves what it read as tab-separated UTF-16 and writes what it loads (here the
			// simulator's first book again, which other tests read)
			PanelPhoneBook panel = DataPanels.Get<PanelPhoneBook>();
			string file = TempFile(".phonebook");
			panel.ReadFromPhone(null);
			panel.SaveToFile(file);
			// In the file the flag becomes 1 or 0 and the filter its number: VIP is 2 and DEFLECT
			// is 3.
			Assert.Equal(new[] { "Carla\t1234\t1\t300\t2", "Dieter\t*31#\t0\t0\t3" }, File.ReadAllLines(file, Encoding.Unicode));
			// The file starts with the UTF-16 little-endian byte order mark.
			Assert.Equal(new byte[] { 0xFF, 0xFE }, File.ReadAllBytes(file).Take(2));

			// Quotes around a name are removed on loading, so the second row reads back as Bernd;
			// filter 1 is CALL and 0 is OFF.
			File.WriteAllLines(file, new[] { "Anna\t4711\t1\t7\t1", "\"Bernd\"\t0815\t0\t0\t0" }, Encoding.Unicode);
			panel.LoadFromFile(file);
			panel.WriteToPhone(null);
			File.Delete(file);
			Assert.Equal(new[] { "Anna 4711 True 7 CALL", "Bernd 0815 False 0 OFF" }, Phone.ReadPhoneBook().Select(Text));

			// The status bar shows the number of entries read; three seconds later the UI thread clears it.
			IntPtr window = AppWnd.MainWindow.Handle;
			panel.OnButtonReadFromPhone();
			// The expected status is the translation with the count 2 filled in, for the two
			// entries just written.
			string entries = string.Format(Locale.Translate("numberOfEntries0"), 2);
			Assert.Equal(entries, AppWnd.MainWindow.Status);
			// Sleeping blocks this thread, on which the main window was created, so the clear due
			// after three seconds has not happened yet.
			Thread.Sleep(3500);
			Assert.Equal(entries, AppWnd.MainWindow.Status);
			// Waits until the status has become empty.
			CallAndFirmwareTests.WaitFor(() => AppWnd.MainWindow.Status == "");
			Assert.Equal("", AppWnd.MainWindow.Status);
		}

		[Fact]
		public void CallListIsReadAndClearedOnThePhoneAfterConfirmation()
		{
			// Relies on the phone's call list holding a call from 0815 dated yesterday.
			Assert.Contains(Phone.ReadCallList(), call => call.callerID == "0815" && call.dateTime.Date == DateTime.Today.AddDays(-1));

			using (Dialogs dialogs = DataPanels.Answer())
			{
				// Clearing asks for confirmation; the watcher answers Yes and records the
				// question, and it must be the only box shown.
				DataPanels.Get<PanelCallList>().OnButtonClear();
				Assert.Equal(new[] { Locale.Translate("cl_confirmClear") }, dialogs.MessageBoxTexts);
			}
			Assert.Empty(Phone.ReadCallList());
		}

		[Fact]
		public void AppointmentsAreWrittenToThePhoneReadBackAndRoundTripThroughAnAppointmentsFile()
		{
			// Formats each appointment as date, time, repeat and text, e.g. 2031-05-06 07:08 ONCE
			// Zahnarzt.
			Func<Appointments, string[]> text = list => list.Select(a => a.dateTime.ToString("yyyy-MM-dd HH:mm ") + a.repeat + " " + a.information).ToArray();
			Phone.WriteAppointments(new Appointments
			{
				new Appointment(new DateTime(2031, 5, 6, 7, 8, 0), Appointment.Repeat.ONCE, "Zahnarzt"),
				new Appointment(new DateTime(2099, 1, 1, 6, 30, 0), Appointment.Repeat.DAILY, "Wecker")
			});
			string[] expected = { "2031-05-06 07:08 ONCE Zahnarzt", "2099-01-01 06:30 DAILY Wecker" };
			Assert.Equal(expected, text(Phone.ReadAppointments()));

			PanelAppointments panel = DataPanels.Get<PanelAppointments>();
			string file = TempFile(".appointments");
			panel.ReadFromPhone(null);
			panel.SaveToFile(file);
			// The panel and the phone are emptied first, so the final read matches only if the
			// file brought the appointments back.
			panel.OnButtonClear();
			Phone.WriteAppointments(new Appointments());
			panel.LoadFromFile(file);
			panel.WriteToPhone(null);
			File.Delete(file);
			Assert.Equal(expected, text(Phone.ReadAppointments()));
		}

		[Fact]
		public void TimedControlActionsAreWrittenToThePhoneReadBackAndRoundTripThroughATimedControlFile()
		{
			// Hours and minutes are not padded: 7:05 shows as 7:5.
			Func<TimedControl, string[]> text = list => list.Select(a => a.dayTime.hour + ":" + a.dayTime.minute + " " + string.Join(",", a.actions)).ToArray();
			TimedControlAction.Action on = TimedControlAction.Action.SWITCH_ON, off = TimedControlAction.Action.SWITCH_OFF, none = TimedControlAction.Action.DO_NOTHING;
			Phone.WriteTimedControl(new TimedControl
			{
				new TimedControlAction(new TimedControlAction.DayTime(7, 5), new[] { none, on, on, on, on, on, none }),
				new TimedControlAction(new TimedControlAction.DayTime(22, 30), new[] { off, none, none, none, none, none, off })
			});
			string[] expected = { "7:5 " + string.Join(",", none, on, on, on, on, on, none), "22:30 " + string.Join(",", off, none, none, none, none, none, off) };
			Assert.Equal(expected, text(Phone.ReadTimedControl()));

			PanelTimedControl panel = DataPanels.Get<PanelTimedControl>();
			string file = TempFile(".timedcontrol");
			panel.ReadFromPhone(null);
			panel.SaveToFile(file);
			// The panel and the phone are emptied first, so only the loaded file can restore the
			// expected actions.
			panel.OnButtonClear();
			Phone.WriteTimedControl(new TimedControl());
			panel.LoadFromFile(file);
			panel.WriteToPhone(null);
			File.Delete(file);
			Assert.Equal(expected, text(Phone.ReadTimedControl()));
		}

		[Fact]
		public void EditedMSNIsWrittenToThePhoneAndReadBack()
		{
			PanelPrefMSN panel = DataPanels.Get<PanelPrefMSN>();
			panel.ReadFromPhone(null);
			// Row 1 is the second MSN; the edit dialog's number field gets the new number.
			DataPanels.EditRow(panel, 1, form => DataPanels.Set(form, "textBoxNumber", "444555666"));
			panel.WriteToPhone(null);
			Assert.Equal("444555666", Phone.ReadMSNConfig()[1].number);
		}

		[Fact]
		public void EditedCallSignallingIsWrittenToThePhoneAndReadBack()
		{
			PanelPrefCallSignalling panel = DataPanels.Get<PanelPrefCallSignalling>();
			panel.ReadFromPhone(null);
			// The third row's volume is set to 7 through the dialog's numeric field.
			DataPanels.EditRow(panel, 2, form => DataPanels.Set(form, "numericVolume", 7));
			panel.WriteToPhone(null);
			Assert.Equal(7, Phone.ReadCallSignallingConfig()[2].volume);
		}

		[Fact]
		public void AnswerMachineCodeIsCheckedAndWrittenToThePhoneWithAnEditedMSN()
		{
			PanelPrefAnswerMachine panel = DataPanels.Get<PanelPrefAnswerMachine>();
			panel.ReadFromPhone(null);
			DataPanels.EditRow(panel, 3, form => { DataPanels.Set(form, "checkBoxActive", true); DataPanels.Set(form, "numericDelay", 12); });
			// The remote query code is edited on the panel itself, not in a dialog, and
			// ValidateData checks it.
			TextBox code = (TextBox)panel.Controls.Find("textBoxRemoteQueryCode", true).Single();
			code.Text = "a";
			using (Dialogs dialogs = DataPanels.Answer())
			{
				// A letter fails validation with one warning that names the valid digits and the
				// maximum code length.
				Assert.False(panel.ValidateData());
				Assert.Equal(new[] { string.Format(Locale.Translate("validPhoneCode"), Common.ValidPhoneDigitsString, Phone.Limits.maxCodeLength) },
					dialogs.MessageBoxTexts);
			}
			code.Text = "7";
			Assert.True(panel.ValidateData());
			// Once validation passes, one write stores both the code and the row edited above.
			panel.WriteToPhone(null);

			AnswerMachineConfig read = Phone.ReadAnswerMachineConfig();
			Assert.Equal("7", read.remoteCode);
			Assert.True(read[3].active);
			Assert.Equal(12, read[3].signalDelaySeconds);
		}

		/// <summary>
		/// The user clicks the code field, types and clicks the next field: real X events from xdotool, as Mono's
		/// focus handling raised Leave again after the warning and kept the field from being corrected.
		/// </summary>
		[Fact]
		public void AnswerMachineCodeLeftWrongIsWarnedOnceAndCanThenBeCorrected()
		{
			// A panel of its own in a window of this thread, which the X events reach.
			DataPanels.Get<PanelPrefAnswerMachine>();
			// The panel tested is a separate instance from the one Get returns, placed in its own
			// form below.
			PanelPrefAnswerMachine panel = new PanelPrefAnswerMachine();
			panel.ReadFromPhone(null);
			Control code = panel.Controls.Find("textBoxVIPCode", true).Single(), next = panel.Controls.Find("textBoxMessageCode", true).Single();
			Func<Control, string> click = control =>
			{
				// Aims 10 pixels from the control's left edge at half its height, converted to
				// screen coordinates for xdotool.
				System.Drawing.Point at = control.PointToScreen(new System.Drawing.Point(10, control.Height / 2));
				return string.Format("mousemove {0} {1} click 1", at.X, at.Y);
			};
			Action<string> typeAndLeave = text =>
			{
				// Each round clicks into the code field and deletes its last character with End
				// and BackSpace. It then types the text and clicks the next field to leave the
				// code field.
				foreach (string step in new[] { click(code), "key End BackSpace " + text, click(next) })
				{
					Process user = Process.Start(new ProcessStartInfo("xdotool", step) { UseShellExecute = false });
					// Pumps messages while xdotool runs and for at least one second, so the form
					// handles the X events and any warning box is shown and answered.
					for (Stopwatch watch = Stopwatch.StartNew(); !user.HasExited || watch.ElapsedMilliseconds < 1000; Thread.Sleep(50))
					{
						Application.DoEvents();
					}
				}
			};
			using (Form window = new Form())
			using (Dialogs dialogs = DataPanels.Answer())
			{
				window.Controls.Add(panel);
				window.Show();
				typeAndLeave("a");
				Assert.Equal(new[] { string.Format(Locale.Translate("validPhoneCode"), Common.ValidPhoneDigitsString, Phone.Limits.maxCodeLength) },
					dialogs.MessageBoxTexts);
				typeAndLeave("7");
				// Correcting to 7 and leaving again must add no second warning.
				Assert.Single(dialogs.MessageBoxTexts);
			}
			panel.WriteToPhone(null);
			Assert.Equal("7", Phone.ReadAnswerMachineConfig().vipCode);
		}

		[Fact]
		public void EditedCallForwardingIsWrittenToThePhoneAndReadBack()
		{
			PanelPrefCallForwarding panel = DataPanels.Get<PanelPrefCallForwarding>();
			panel.ReadFromPhone(null);
			DataPanels.EditRow(panel, 4, form =>
			{
				// A combo box is set by its item: here the translated BUSY status text.
				DataPanels.Set(form, "comboBoxStatus", Locale.Translate("cf_forwardingStatusBUSY"));
				DataPanels.Set(form, "textBoxTargetBusy", "0171");
			});
			panel.WriteToPhone(null);
			CallForwardingPerMSN read = Phone.ReadCallForwardingConfig()[4];
			Assert.Equal("BUSY 0171", read.status + " " + read.TargetExtensionForBUSY);
		}

		[Fact]
		public void EditedMessageForwardingIsWrittenToThePhoneAndReadBack()
		{
			PanelPrefMessageForwarding panel = DataPanels.Get<PanelPrefMessageForwarding>();
			panel.ReadFromPhone(null);
			DataPanels.EditRow(panel, 5, form =>
			{
				DataPanels.Set(form, "checkBoxActive", true);
				DataPanels.Set(form, "textBoxTarget", "22");
				DataPanels.Set(form, "numericGroupCall", 3);
			});
			panel.WriteToPhone(null);
			MessageForwardingPerMSN read = Phone.ReadMessageForwardingConfig()[5];
			Assert.Equal("True 22 3", string.Join(" ", read.active, read.targetExtension, read.groupCall));
		}

		[Fact]
		public void BarredNumbersAreWrittenOnlyAfterTheRightPIN()
		{
			PanelPrefBarredNumbers panel = DataPanels.Get<PanelPrefBarredNumbers>();
			panel.ReadFromPhone(null);
			string pin = Phone.ReadBarredNumbersConfig().pin;
			DataPanels.EditRow(panel, 0, form => DataPanels.Set(form, "textBoxNumber", "0900"), "listViewDisallowedNumbers");

			// Any PIN but the phone's: 2 if the phone's PIN is 1, otherwise 1.
			using (Dialogs dialogs = DataPanels.AnswerPIN(pin == "1" ? "2" : "1"))
			{
				panel.WriteToPhone(null);
				// The wrong PIN gives exactly one warning, and nothing is written.
				Assert.Equal(new[] { string.Format(Locale.Translate("dpin_wrongPIN"), Locale.Translate("dpin_labelPIN")) }, dialogs.MessageBoxTexts);
			}
			// Row 0 of the disallowed numbers must still hold its old value.
			Assert.NotEqual("0900", Phone.ReadBarredNumbersConfig().disallowedNumbers[0]);

			using (DataPanels.AnswerPIN(pin))
			{
				panel.WriteToPhone(null);
			}
			Assert.Equal("0900", Phone.ReadBarredNumbersConfig().disallowedNumbers[0]);
		}

		[Fact]
		public void AllPreferencesAreReadWrittenAndRoundTripThroughOnePreferencesFile()
		{
			// the phone's values when all are read and saved to one file ...
			CallSignallingConfig signalling = Phone.ReadCallSignallingConfig();
			MSNConfig msns = Phone.ReadMSNConfig();
			// Known values are put on the phone before saving: melody 70 and number 987654 for MSN
			// 6.
			signalling[6].melody = 70;
			msns[6].number = "987654";
			Phone.WriteCallSignallingConfig(signalling);
			Phone.WriteMSNConfig(msns);
			PanelPreferences panel = DataPanels.Get<PanelPreferences>();
			string file = TempFile(".preferences");
			panel.ReadFromPhone(null);
			panel.SaveToFile(file);

			// ... are on the phone again after it changed and the file was loaded and all written
			signalling[6].melody = 71;
			msns[6].number = "1";
			Phone.WriteCallSignallingConfig(signalling);
			Phone.WriteMSNConfig(msns);
			panel.LoadFromFile(file);
			// Writing all preferences includes the barred numbers, which asks for the PIN, so the
			// phone's own PIN is given.
			using (DataPanels.AnswerPIN(Phone.ReadBarredNumbersConfig().pin))
			{
				panel.WriteToPhone(null);
			}
			File.Delete(file);
			Assert.Equal(70, Phone.ReadCallSignallingConfig()[6].melody);
			Assert.Equal("987654", Phone.ReadMSNConfig()[6].number);
		}
	}
}
