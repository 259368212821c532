/*
 * Lets the user view and edit a phone's barred-numbers settings: three blocking flags, a PIN and
 * two lists of allowed and disallowed numbers, all held in one BarredNumbersConfig. Reading from
 * the phone, loading a binary-serialized file, clearing, and the edit, delete, checkbox and PIN
 * handlers each replace or change that one object. UpdateView then rebuilds the checkboxes and
 * both list views from it and refreshes the main window's toolbar buttons. Writing to the phone or
 * saving to a file sends the same object out, and each phone write is preceded by a PIN prompt.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;

using ZalvoLix.PhoneAccess;
using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.GUI {

	public partial class PanelPrefBarredNumbers : PanelBase {

		//===================================================================================================
		private BarredNumbersConfig bnConfig = new BarredNumbersConfig(PhoneFinder.Phone.Limits.maxBarredNumbers);


		/// <summary>
		/// The bnConfig field initializer runs before this body and reads PhoneFinder.Phone.Limits,
		/// so a phone object must be present when the panel is created.
		/// </summary>
		public PanelPrefBarredNumbers() {
			InitializeComponent();
			Localize();
		}


		//--------------------------------------------------------------------------------------------------
		private void Localize() {

            // allowed numbers
            foreach (ColumnHeader c in this.listViewAllowedNumbers.Columns)
            {
                // The designer's column text serves as the translation key, for example
                // "AllowedID" becomes "bn_columnAllowedID". Because the text is then overwritten
                // with the translation, a second Localize call would build its keys from already
                // translated text.
                c.Text = Locale.Translate("bn_column" + c.Text);
            }
            // disallowed numbers
            foreach (ColumnHeader c in this.listViewDisallowedNumbers.Columns) {
				c.Text = Locale.Translate("bn_column" + c.Text);
			}
            // button and check boxes
			Control[] localizedControls = 
				{ 	this.buttonChangePIN, 
					this.checkBoxBlockMenuAndRegister, 
					this.checkBoxBlockKeypad,
					this.checkBoxBlockDialing,
				};

			foreach (Control c in localizedControls) {
				// These keys come from control names, for example "bn_buttonChangePIN", so unlike
				// the column keys they stay the same on repeated calls.
				c.Text = Locale.Translate("bn_" + c.Name);
			}
		}

		//--------------------------------------------------------------------------------------------------
		public override void OnActivation() {
			// Rebuilds the view from bnConfig each time the panel is shown, so changes made while
			// it was hidden, such as by ReadFromPhone, become visible.
			UpdateView();
		}

		//--------------------------------------------------------------------------------------------------
		protected override string GetFileExtension() {
			return "*.barrednumbers";
		}

		//--------------------------------------------------------------------------------------------------
		public override void ReadFromPhone(object ignored) {
			// On failure the error is shown and bnConfig keeps its previous contents. The view is
			// not refreshed here.
			try {
				bnConfig = PhoneFinder.Phone.ReadBarredNumbersConfig();
			} catch (Exception ex) {
				Common.ErrorMessage(Locale.Translate("readingData"), Locale.Translate("phoneDataNotRead"), ex.Message);
			}
		}

		//--------------------------------------------------------------------------------------------------
		public override void LoadFromFile(object fileNameStr) {
			try {
				string fileName = ((string)fileNameStr);
				// FileMode.Open throws if the file does not exist. That error, and any error from
				// deserializing, lands in the catch below.
				using (System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
					LoadFromCombinedFile(fileStream);
				}
			} catch (Exception ex) {
				Common.ErrorMessage(Locale.Translate("loadingData"), Locale.Translate("fileNotLoaded"), ex.Message);
			}
		}

		//--------------------------------------------------------------------------------------------------
		public override void LoadFromCombinedFile(System.IO.FileStream fileStream)  {
			// The binder limits which types the stream may name, and a type outside
			// RestrictedTypeBinder's rules makes Deserialize throw SerializationException. This
			// method catches nothing, so callers such as LoadFromFile must handle its errors,
			// including an InvalidCastException when the root object is not a BarredNumbersConfig.
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new RestrictedTypeBinder();

			bnConfig = (BarredNumbersConfig)formatter.Deserialize(fileStream);
		}

		//--------------------------------------------------------------------------------------------------
		public override void WriteToPhone(object progressDialog) {
			try {
				// The PIN dialog is given the configured PIN, and the phone is written only when
				// the dialog returns OK, so cancelling leaves the phone untouched. progressDialog
				// must be a Form, because it is used as the owner window.
				DialogPIN dialogPIN = new DialogPIN(bnConfig.pin);
				DialogResult response = dialogPIN.ShowDialog((Form)progressDialog);
				if (response == System.Windows.Forms.DialogResult.OK) {
					PhoneFinder.Phone.WriteBarredNumbersConfig(bnConfig);
				}
			} catch (Exception ex) {
				Common.ErrorMessage(Locale.Translate("writingData"), Locale.Translate("phoneDataNotWritten"), ex.Message);
			}
		}

		//--------------------------------------------------------------------------------------------------
		public override void SaveToFile(object fileNameStr) {
			try {
				string fileName = ((string)fileNameStr);
				// FileMode.Create replaces an existing file, truncating it before writing.
				using(System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
					SaveToCombinedFile(fileStream);
				}
			} catch (Exception ex) {
				Common.ErrorMessage(Locale.Translate("savingData"), Locale.Translate("fileNotSaved"), ex.Message);
			}
		}

		//--------------------------------------------------------------------------------------------------
		public override void SaveToCombinedFile(System.IO.FileStream fileStream) {
			BinaryFormatter formatter = new BinaryFormatter();

			// Writes the whole bnConfig graph. LoadFromCombinedFile can read it back only if every
			// type in that graph passes RestrictedTypeBinder.
			formatter.Serialize(fileStream, bnConfig);
		}


		//--------------------------------------------------------------------------------------------------
		public override void OnButtonEdit() {
			ListView activeListView = null;
			System.Collections.Generic.List<string> activeNumbers = null;
			// The allowed list wins when both lists hold a selection. The Leave handlers clear a
			// list's selection when focus moves away, which normally leaves only one list
			// selected.
			if (listViewAllowedNumbers.SelectedIndices.Count > 0) {
				activeListView = listViewAllowedNumbers;
				activeNumbers = bnConfig.allowedNumbers;
			} else if (listViewDisallowedNumbers.SelectedIndices.Count > 0) {
				activeListView = listViewDisallowedNumbers;
				activeNumbers = bnConfig.disallowedNumbers;
			}


			// Only the first selected row is edited. The toolbar enables Edit only when one of the
			// lists has exactly one selected row.
			int idx = activeListView.SelectedIndices[0];
			string prevNumber = activeNumbers.ElementAt(idx);
			
			// "open" the edit dialog
			EditPrefBarredNumber dialogEditNumber = new EditPrefBarredNumber(prevNumber);
			DialogResult response = dialogEditNumber.ShowDialog(this);

			// work if the user pressed the OK button
			if (response == System.Windows.Forms.DialogResult.OK) {
				// Replacing the entry at the same index keeps both the row position and the list
				// length unchanged.
				activeNumbers.RemoveAt(idx);
				activeNumbers.Insert(idx, dialogEditNumber.number);
				UpdateView();
			}
		}

		//--------------------------------------------------------------------------------------------------
		public override void OnButtonDelete() {
			ListView activeListView = null;
			System.Collections.Generic.List<string> activeNumbers = null;
			if (listViewAllowedNumbers.SelectedIndices.Count > 0) {
				activeListView = listViewAllowedNumbers;
				activeNumbers = bnConfig.allowedNumbers;
			} else if (listViewDisallowedNumbers.SelectedIndices.Count > 0) {
				activeListView = listViewDisallowedNumbers;
				activeNumbers = bnConfig.disallowedNumbers;
			}

			int selectedCount = activeListView.SelectedIndices.Count;

			var selectedIndices = activeListView.SelectedIndices.OfType<int>();

			// Indices are removed from highest to lowest so that each removal does not shift the
			// positions still waiting to be removed.
			foreach (int idx in selectedIndices.Reverse()) {
				activeNumbers.RemoveAt(idx);
			}
			// One empty entry is appended for each removed number, so the list keeps its length.
			// For example, five numbers with rows 1 and 3 selected lose index 3 and then index 1,
			// leaving three, and two empty strings added at the end bring the count back to five.
			for(; selectedCount > 0; selectedCount--) {
				activeNumbers.Add(string.Empty);
			}
			UpdateView();
		}

		//--------------------------------------------------------------------------------------------------
		public override void OnButtonClear() {
			// Replaces the whole config, so the flags and PIN return to a new object's defaults
			// along with the lists.
			bnConfig = new BarredNumbersConfig(PhoneFinder.Phone.Limits.maxBarredNumbers);
			UpdateView();
		}

		//--------------------------------------------------------------------------------------------------
		public override void EnableAppropriateToolBarButtons() {
			// This method always enables read, load, write and save. Edit needs exactly one
			// selected row in either list, delete needs any selection, and clear needs at least
			// one row.
			bool barredNumbersListContainsEntries = (this.listViewAllowedNumbers.Items.Count > 0) || (this.listViewDisallowedNumbers.Items.Count > 0);
			bool numbersAreSelected = (this.listViewAllowedNumbers.SelectedIndices.Count > 0) || (this.listViewDisallowedNumbers.SelectedIndices.Count > 0);
			bool oneNumberSelected = (this.listViewAllowedNumbers.SelectedIndices.Count == 1) || (this.listViewDisallowedNumbers.SelectedIndices.Count == 1);

			AppWnd.MainWindow.EnableReadButton(true);
			AppWnd.MainWindow.EnableLoadButton(true);
			AppWnd.MainWindow.EnableEditButton(oneNumberSelected);
			AppWnd.MainWindow.EnableDeleteButton(numbersAreSelected);
			AppWnd.MainWindow.EnableClearButton(barredNumbersListContainsEntries);
			AppWnd.MainWindow.EnableWriteButton(true);
			AppWnd.MainWindow.EnableSaveButton(true);
		}

		//--------------------------------------------------------------------------------------------------
		protected override void UpdateView() {

			// Setting Checked raises CheckedChanged only when the value changes, and those
			// handlers write the same value back into bnConfig.
			this.checkBoxBlockDialing.Checked = this.bnConfig.blockDialing;
			this.checkBoxBlockKeypad.Checked = this.bnConfig.blockKeypad;
			this.checkBoxBlockMenuAndRegister.Checked = this.bnConfig.blockMenuAndRegister;


			this.listViewAllowedNumbers.Items.Clear();
			this.listViewDisallowedNumbers.Items.Clear();

			int i = 0;
			foreach (string number in this.bnConfig.allowedNumbers) {
				// Row numbers start at 1 and are zero-padded to two digits, so the first number
				// shows as "01", the twelfth as "12" and a hundredth as "100".
				string[] itemsAllowed = { (++i).ToString("D2"),number };
				this.listViewAllowedNumbers.Items.Add(new ListViewItem(itemsAllowed));
			}
			i = 0;
			foreach (string number in this.bnConfig.disallowedNumbers) {
				string[] itemsDisallowed = { (++i).ToString("D2"),number };
				this.listViewDisallowedNumbers.Items.Add(new ListViewItem(itemsDisallowed));
			}

			AppWnd.MainWindow.Status = string.Empty;
			EnableAppropriateToolBarButtons();
		}


		//--------------------------------------------------------------------------------------------------
		private void checkBoxBlockDialing_CheckedChanged(object sender, EventArgs e) {
			// Each checkbox writes straight into bnConfig, so the flag is included in the next
			// save or phone write with no further step.
			this.bnConfig.blockDialing = checkBoxBlockDialing.Checked;
		}

		//--------------------------------------------------------------------------------------------------
		private void checkBoxBlockKeypad_CheckedChanged(object sender, EventArgs e) {
			this.bnConfig.blockKeypad = checkBoxBlockKeypad.Checked;
		}

		//--------------------------------------------------------------------------------------------------
		private void checkBoxBlockMenuAndRegister_CheckedChanged(object sender, EventArgs e) {
			this.bnConfig.blockMenuAndRegister = checkBoxBlockMenuAndRegister.Checked;
		}

		//--------------------------------------------------------------------------------------------------
		private void listViewAllowedNumbers_SelectedIndexChanged(object sender, EventArgs e) {
			EnableAppropriateToolBarButtons();
		}
		//--------------------------------------------------------------------------------------------------
		private void listViewDisallowedNumbers_SelectedIndexChanged(object sender, EventArgs e) {
			EnableAppropriateToolBarButtons();
		}
		//--------------------------------------------------------------------------------------------------

		private void listViewAllowedNumbers_Leave(object sender, EventArgs e) {
			// Clearing the selection when focus leaves keeps the selection-based choice in
			// OnButtonEdit and OnButtonDelete pointed at the list the user is working in.
			foreach (ListViewItem item in this.listViewAllowedNumbers.Items) {
				item.Selected = false;
			}
		}
		//--------------------------------------------------------------------------------------------------
		private void listViewDisallowedNumbers_Leave(object sender, EventArgs e) {
			foreach (ListViewItem item in this.listViewDisallowedNumbers.Items) {
				item.Selected = false;
			}
		}
		//--------------------------------------------------------------------------------------------------
		private void buttonChangePIN_Click(object sender, EventArgs e) {
			EditPIN dialog = new EditPIN(bnConfig.pin);
			// The new PIN is stored in bnConfig only on OK. It reaches the phone or a file only
			// with the next write or save.
			DialogResult response = dialog.ShowDialog();
			if (response == System.Windows.Forms.DialogResult.OK) {
				this.bnConfig.pin = dialog.newPIN;
			}
 		}
		//--------------------------------------------------------------------------------------------------
		private void listViewAllowedNumbers_DoubleClick(object sender, EventArgs e) {
			// A double-click follows the toolbar state, so it edits only when exactly one row is
			// selected in one of the lists.
			if (AppWnd.MainWindow.IsButtonEditEnabled()) {
				this.OnButtonEdit();
			}
		}
		//--------------------------------------------------------------------------------------------------
		private void listViewDisallowedNumbers_DoubleClick(object sender, EventArgs e) {
			if (AppWnd.MainWindow.IsButtonEditEnabled()) {
				this.OnButtonEdit();
			}
		}

		//--------------------------------------------------------------------------------------------------
		// only lets the program's own data types, primitives, strings and lists of them be read from a file
		internal sealed class RestrictedTypeBinder : SerializationBinder {
			public override Type BindToType(string assemblyName, string typeName) {
				// throwOnError is false, so a name that cannot be resolved yields null and is
				// rejected with the same SerializationException as a disallowed type.
				Type type = Type.GetType(typeName + ", " + assemblyName, false);
				if (type == null || !IsAllowed(type)) {
					throw new SerializationException("Type not allowed: " + typeName);
				}
				return type;
			}

			private static bool IsAllowed(Type type) {
				if (type.IsArray) {
					// An array is judged by its element type, recursively: int[][] checks int[]
					// and then int.
					return IsAllowed(type.GetElementType());
				}
				// Delegates are refused before the assembly check, so even delegate types declared
				// in the data assembly are rejected.
				if (typeof(Delegate).IsAssignableFrom(type)) {
					return false;
				}
				// Any type from the assembly that defines BarredNumbersConfig is accepted.
				if (type.Assembly == typeof(BarredNumbersConfig).Assembly) {
					return true;
				}
				if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal)) {
					return true;
				}
				// List<T> is the only generic type accepted, and only when its type argument
				// passes too: List<string> is accepted, but List<object> or a Dictionary is not.
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) {
					return type.GetGenericArguments().All(IsAllowed);
				}
				return false;
			}
		}
	}
}
