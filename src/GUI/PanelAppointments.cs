/*
 * Shows the appointment collection in a three-column list view and moves it between the phone,
 * binary files and edit dialogs. The appointments field is the shared state: reading from the
 * phone, loading a file or clearing replaces it, while new, edit and delete change it in place.
 * The list is rebuilt only by UpdateView, which adds one row per appointment in collection order,
 * so a row index is also a collection index. Toolbar buttons follow the row count and the
 * selection. Files are loaded through a binder that limits which types deserialization may create.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ZalvoLix.PhoneAccess;
using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.GUI
{
	public class PanelAppointments : PanelBase
	{
		private IContainer components;
		private ListView listView;
		private ColumnHeader columnTime;
		private ColumnHeader columnRepeat;
		private ColumnHeader columnInformation;

		//////////////////////////////////////////////////////////////////

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//////////////////////////////////////////////////////////////////

		private void InitializeComponent()
		{
			listView = new ListView();
			columnTime = new ColumnHeader();
			columnRepeat = new ColumnHeader();
			columnInformation = new ColumnHeader();
			SuspendLayout();
			//
			// listView
			//
			listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom
				| AnchorStyles.Left | AnchorStyles.Right;
			listView.Columns.AddRange(new ColumnHeader[]
			{
				columnTime,
				columnRepeat,
				columnInformation
			});
			listView.FullRowSelect = true;
			listView.GridLines = true;
			listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			listView.Location = new Point(0, 0);
			listView.Name = "listView";
			listView.Size = new Size(400, 300);
			listView.TabIndex = 1;
			listView.UseCompatibleStateImageBehavior = false;
			listView.View = View.Details;
			listView.SelectedIndexChanged += new EventHandler(listView_SelectedIndexChanged);
			listView.DoubleClick += new EventHandler(listView_DoubleClick);
			//
			// columnTime
			//
			columnTime.Text = "Time";
			columnTime.Width = 136;
			//
			// columnRepeat
			//
			columnRepeat.Text = "Repeat";
			columnRepeat.Width = 97;
			//
			// columnInformation
			//
			columnInformation.Text = "Information";
			columnInformation.Width = 168;
			//
			// PanelAppointments
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(listView);
			Name = "PanelAppointments";
			Size = new Size(400, 300);
			ResumeLayout(false);
		}

		//////////////////////////////////////////////////////////////////

		Appointments appointments = new Appointments();

		//////////////////////////////////////////////////////////////////
	
		public PanelAppointments()
		{
			// Localize must run after InitializeComponent because it builds its keys from the
			// column texts set there.
			InitializeComponent();

			Localize();
		}

		//////////////////////////////////////////////////////////////////

		public override void OnActivation()
		{
			EnableAppropriateToolBarButtons();
		}

		/////////////////////////////////////////////////////////////////

		protected override string GetFileExtension()
		{
			return "*.appointments";
		}

		//////////////////////////////////////////////////////////////////

		public override void ReadFromPhone(Object ignored)
		{
			try
			{
				// The field is assigned only after ReadAppointments returns, so a failed read
				// keeps the previous collection.
				appointments = PhoneAccess.PhoneFinder.Phone.ReadAppointments();
			}
			catch (Exception ex)
			{
				Common.ErrorMessage(
					Locale.Translate("readingData"),
					Locale.Translate("phoneDataNotRead"),
					ex.Message);
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void LoadFromFile(Object fileNameStr)
		{
			try
			{
				// A non-string argument throws InvalidCastException, which the catch below reports
				// like any other load error.
				string fileName = (string) fileNameStr;
				using (FileStream fs = new FileStream(fileName, FileMode.Open,
					FileAccess.Read, FileShare.Read))
				{
					BinaryFormatter bf = new BinaryFormatter();
					// Each type named in the stream goes through this binder, and a type it
					// rejects aborts the load with a SerializationException.
					bf.Binder = new AppointmentsBinder();
					// A stream whose root object is not Appointments fails this cast and leaves
					// the earlier collection in place.
					appointments = (Appointments) bf.Deserialize(fs);
				}
			}
			catch (Exception ex)
			{
				Common.ErrorMessage(
					Locale.Translate("loadingData"),
					Locale.Translate("fileNotLoaded"),
					ex.Message);
			}
		}

		//////////////////////////////////////////////////////////////////
	
		public override void WriteToPhone(Object ignored)
		{
			try
			{
				PhoneFinder.Phone.WriteAppointments(appointments);
			}
			catch (Exception ex)
			{
				Common.ErrorMessage(
					Locale.Translate("writingData"),
					Locale.Translate("phoneDataNotWritten"),
					ex.Message);
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void SaveToFile(Object fileNameStr)
		{
			try
			{
				string fileName = (string) fileNameStr;
				// FileMode.Create truncates an existing file, so a failed save can leave it partly
				// written.
				using (FileStream fs = new FileStream(fileName, FileMode.Create,
					FileAccess.Write))
				{
					BinaryFormatter bf = new BinaryFormatter();
					bf.Serialize(fs, appointments);
				}
			}
			catch (Exception ex)
			{
				Common.ErrorMessage(
					Locale.Translate("savingData"),
					Locale.Translate("fileNotSaved"),
					ex.Message);
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void OnButtonNew()
		{
			// The limit is checked before the dialog opens; with a limit of 3 and 3 entries, only
			// the message is shown.
			if (appointments.Count >= PhoneFinder.Phone.Limits.maxAppointments)
			{
				Common.InfoMessage(
    				string.Format(Locale.Translate("maxAppointments0"),
					PhoneFinder.Phone.Limits.maxAppointments));
				return;
			}

			Appointment appointment;
			// A null argument opens the dialog for a new entry, and the result comes back through
			// the out parameter.
			EditAppointment edit = new EditAppointment(null);
			DialogResult rc = edit.ShowDialog(this, out appointment);
			if (rc == DialogResult.OK)
			{
				appointments.Add(appointment);
				UpdateView();
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void OnButtonEdit()
		{
			// Edit is enabled only when exactly one row is selected, and that row's index is also
			// the appointment's position in the collection.
			int index = listView.SelectedIndices[0];
			// The dialog gets a new Appointment built from the stored entry, and the stored entry
			// is replaced only on OK.
			Appointment appointment = new Appointment(appointments.ElementAt(index));
			EditAppointment edit = new EditAppointment(appointment);
			DialogResult rc = edit.ShowDialog(this, out appointment);
			if (rc == DialogResult.OK)
			{
				// Removing and then inserting at the same index keeps the edited entry in its
				// original position.
				appointments.RemoveAt(index);
				appointments.Insert(index, appointment);
				UpdateView();
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void OnButtonDelete()
		{
			IEnumerable<int> list = listView.SelectedIndices.OfType<int>();

			// Deleting from the last index backwards keeps the earlier indices valid: with rows 1
			// and 3 selected, 3 is removed first and row 1 stays where it was.
			foreach (int index in list.Reverse())
			{
				appointments.RemoveAt(index);
			}

			UpdateView();
		}

		//////////////////////////////////////////////////////////////////

		public override void OnButtonClear()
		{
			appointments = new Appointments();
			UpdateView();
		}

        //////////////////////////////////////////////////////////////////

		void Localize()
		{
			foreach (ColumnHeader ch in listView.Columns)
			{
				// The designer text becomes part of the key, so "Time" is looked up as
				// "ap_columnTime".
				ch.Text = Locale.Translate(string.Format("ap_column{0}", ch.Text));
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void EnableAppropriateToolBarButtons()
		{
			bool hasItems = listView.Items.Count > 0;
			bool hasSelections = listView.SelectedIndices.Count > 0;
			bool isSingleSelection = listView.SelectedIndices.Count == 1;

			AppWnd.MainWindow.EnableReadButton(true);
			AppWnd.MainWindow.EnableLoadButton(true);
			AppWnd.MainWindow.EnableNewButton(true);
			// Edit needs exactly one selected row because OnButtonEdit reads only
			// SelectedIndices[0].
			AppWnd.MainWindow.EnableEditButton(isSingleSelection);
			AppWnd.MainWindow.EnableDeleteButton(hasSelections);
			AppWnd.MainWindow.EnableClearButton(hasItems);
			AppWnd.MainWindow.EnableWriteButton(true);
			AppWnd.MainWindow.EnableSaveButton(true);
		}

		//////////////////////////////////////////////////////////////////

		protected override void UpdateView()
		{
			listView.Items.Clear();
			string[] items;
			foreach (Appointment ap in appointments)
			{
				// An entry whose year equals EditAppointment.TimeOnlyYear is shown with the time
				// format only. The repeat text is looked up as "ap_repeat" followed by the enum
				// name.
				items = new string[]
				{
					ap.dateTime.Year == EditAppointment.TimeOnlyYear ?
						ap.dateTime.ToString(Locale.Translate("timeFormat")) :
						ap.dateTime.ToString(Locale.Translate("dateTimeFormat")),
					Locale.Translate(string.Format("ap_repeat{0}", ap.repeat.ToString())),
					ap.information
				};
				listView.Items.Add(new ListViewItem(items));
			}

			AppWnd.MainWindow.Status = string.Format(
				Locale.Translate("numberOfEntries0"),
				listView.Items.Count);

			EnableAppropriateToolBarButtons();
		}

		//////////////////////////////////////////////////////////////////

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableAppropriateToolBarButtons();
		}

		//////////////////////////////////////////////////////////////////

		private void listView_DoubleClick(object sender, EventArgs e)
		{
			// A double-click edits only when the Edit button is enabled, which means exactly one
			// row is selected.
			if (AppWnd.MainWindow.IsButtonEditEnabled())
			{
				OnButtonEdit();
			}
		}

		//////////////////////////////////////////////////////////////////

		private sealed class AppointmentsBinder : SerializationBinder
		{
			/// <summary>
			/// Rebuilds an assembly-qualified name such as "typeName, assemblyName". A type that
			/// does not resolve or is not permitted stops deserialization.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
				if (type == null || !IsPermitted(type))
				{
					throw new SerializationException(
						string.Format("Unexpected type {0} in appointments file", typeName));
				}
				return type;
			}

			/// <summary>
			/// Checks the type recursively. Arrays are judged by their element type. Generic types
			/// must be List&lt;&gt; or defined in the Appointments assembly, and every type
			/// argument must pass too, so List&lt;string&gt; passes and
			/// Dictionary&lt;string,int&gt; is rejected at its definition. Other types pass if they
			/// come from that assembly or are primitives, enums, string, DateTime, TimeSpan or
			/// decimal.
			/// </summary>
			private static bool IsPermitted(Type type)
			{
				if (type.IsArray)
				{
					return IsPermitted(type.GetElementType());
				}
				if (type.IsGenericType)
				{
					Type def = type.GetGenericTypeDefinition();
					if (def != typeof(List<>) && def.Assembly != typeof(Appointments).Assembly)
					{
						return false;
					}
					return type.GetGenericArguments().All(IsPermitted);
				}
				return type.Assembly == typeof(Appointments).Assembly
					|| type.IsPrimitive || type.IsEnum
					|| type == typeof(string) || type == typeof(DateTime)
					|| type == typeof(TimeSpan) || type == typeof(decimal);
			}
		}
	}
}
