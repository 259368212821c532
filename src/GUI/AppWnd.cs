/*
 * Main application window: a navigation tree on the left picks which of the fourteen panels is
 * docked on the right, and the toolbar buttons forward their clicks to that panel. On load it
 * localizes the menus, tree and toolbar, sizes the tree to fit its text, and reads the phone book
 * and MSN settings from the phone under a progress dialog. WndProc watches Windows device-change
 * broadcasts for serial ports. When a port goes away it resets the phone link, and when a port
 * arrives it waits three seconds before asking PhoneFinder to choose a phone. AdjustToPhoneType
 * then re-enables or disables navigation for the phone that was found.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using ZalvoLix.Config;
using ZalvoLix.PhoneAccess;
using ZalvoLix.Properties;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZalvoLix.GUI
{
	/// <summary>
	/// The window is a single instance reached through the static MainWindow property, which the
	/// constructor sets. Panels call back into it to enable toolbar buttons and to show status
	/// text.
	/// </summary>
	public class AppWnd : Form
	{
		#region Designer

		private IContainer components;
		private TreeView treeDialogSelector;
		private MenuStrip menuStrip;
		private ToolStripMenuItem menuFile;
		private ToolStripSeparator menuSeparatorFileExit;
		private ToolStripMenuItem menuFileExit;
		private ToolStripMenuItem menuLanguage;
		private ToolStripMenuItem menuHelp;
		private ToolStripMenuItem menuHelpContent;
		private ToolStripMenuItem menuHelpIndex;
		private ToolStripSeparator menuSeparatorHelpPhoneStatus;
		private ToolStripMenuItem menuHelpPhoneStatus;
		private ToolStripMenuItem menuHelpAbout;
		private StatusStrip statusStrip;
		private ToolStripContainer toolStripContainer;
		private SplitContainer splitContainer;
		private ToolStrip toolStrip;
		private ToolStripButton toolButtonReadFromPhone;
		private ToolStripButton toolButtonLoadFromFile;
		private ToolStripButton toolButtonClear;
		private ToolStripButton toolButtonWriteToPhone;
		private ToolStripButton toolButtonSaveToFile;
		private ToolStripButton toolButtonNew;
		private ToolStripButton toolButtonEdit;
		private ToolStripButton toolButtonDelete;
		private ToolStripButton toolButtonDial;
		private ToolStripStatusLabel labelStatus;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mithilfe des Code-Editors geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Phone book");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Call List");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Appointments");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Timed Control");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("MSN");
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Call Signalling");
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Answer Machine");
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("Announcements");
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("Call Forwarding");
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("Message Forwarding");
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("Barred Numbers");
            System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("Preferences", new System.Windows.Forms.TreeNode[] {
            treeNode5,
            treeNode6,
            treeNode7,
            treeNode8,
            treeNode9,
            treeNode10,
            treeNode11});
            System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("Firmware");
            System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("Dialing");
            this.treeDialogSelector = new System.Windows.Forms.TreeView();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.labelStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolButtonReadFromPhone = new System.Windows.Forms.ToolStripButton();
            this.toolButtonWriteToPhone = new System.Windows.Forms.ToolStripButton();
            this.toolButtonNew = new System.Windows.Forms.ToolStripButton();
            this.toolButtonEdit = new System.Windows.Forms.ToolStripButton();
            this.toolButtonDelete = new System.Windows.Forms.ToolStripButton();
            this.toolButtonClear = new System.Windows.Forms.ToolStripButton();
            this.toolButtonDial = new System.Windows.Forms.ToolStripButton();
            this.toolButtonLoadFromFile = new System.Windows.Forms.ToolStripButton();
            this.toolButtonSaveToFile = new System.Windows.Forms.ToolStripButton();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparatorFileExit = new System.Windows.Forms.ToolStripSeparator();
            this.menuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpContent = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpIndex = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparatorHelpPhoneStatus = new System.Windows.Forms.ToolStripSeparator();
            this.menuHelpPhoneStatus = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip.SuspendLayout();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeDialogSelector
            // 
            this.treeDialogSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeDialogSelector.HideSelection = false;
            this.treeDialogSelector.Location = new System.Drawing.Point(0, 0);
            this.treeDialogSelector.Name = "treeDialogSelector";
            treeNode1.Name = "PhoneBook";
            treeNode1.Text = "Phone book";
            treeNode2.Name = "CallList";
            treeNode2.Text = "Call List";
            treeNode3.Name = "Appointments";
            treeNode3.Text = "Appointments";
            treeNode4.Name = "TimedControl";
            treeNode4.Text = "Timed Control";
            treeNode5.Name = "PrefMSN";
            treeNode5.Text = "MSN";
            treeNode6.Name = "PrefCallSignalling";
            treeNode6.Text = "Call Signalling";
            treeNode7.Name = "PrefAnswerMachine";
            treeNode7.Text = "Answer Machine";
            treeNode8.Name = "PrefAnnouncements";
            treeNode8.Text = "Announcements";
            treeNode9.Name = "PrefCallForwarding";
            treeNode9.Text = "Call Forwarding";
            treeNode10.Name = "PrefMessageForwarding";
            treeNode10.Text = "Message Forwarding";
            treeNode11.Name = "PrefBarredNumbers";
            treeNode11.Text = "Barred Numbers";
            treeNode12.Name = "Preferences";
            treeNode12.Text = "Preferences";
            treeNode13.Name = "Firmware";
            treeNode13.Text = "Firmware";
            treeNode14.Name = "Dialing";
            treeNode14.Text = "Dialing";
            this.treeDialogSelector.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3,
            treeNode4,
            treeNode12,
            treeNode13,
            treeNode14});
            this.treeDialogSelector.Size = new System.Drawing.Size(92, 319);
            this.treeDialogSelector.TabIndex = 1;
            this.treeDialogSelector.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeDialogSelector_AfterSelect);
            this.treeDialogSelector.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeDialogSelector_BeforeSelect);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.labelStatus});
            this.statusStrip.Location = new System.Drawing.Point(0, 401);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(652, 22);
            this.statusStrip.TabIndex = 38;
            this.statusStrip.Text = "statusStrip";
            // 
            // labelStatus
            // 
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripContainer
            // 
            this.toolStripContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // toolStripContainer.ContentPanel
            // 
            this.toolStripContainer.BottomToolStripPanelVisible = false;
            this.toolStripContainer.ContentPanel.Controls.Add(this.splitContainer);
            this.toolStripContainer.ContentPanel.Size = new System.Drawing.Size(652, 319);
            this.toolStripContainer.LeftToolStripPanelVisible = false;
            this.toolStripContainer.Location = new System.Drawing.Point(0, 27);
            this.toolStripContainer.Name = "toolStripContainer";
            this.toolStripContainer.RightToolStripPanelVisible = false;
            this.toolStripContainer.Size = new System.Drawing.Size(652, 371);
            this.toolStripContainer.TabIndex = 39;
            this.toolStripContainer.Text = "toolStripContainer1";
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.toolStrip);
            this.toolStripContainer.TopToolStripPanel.MaximumSize = new System.Drawing.Size(0, 52);
            this.toolStripContainer.TopToolStripPanel.MinimumSize = new System.Drawing.Size(0, 52);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.IsSplitterFixed = true;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.treeDialogSelector);
            this.splitContainer.Size = new System.Drawing.Size(652, 319);
            this.splitContainer.SplitterDistance = 92;
            this.splitContainer.TabIndex = 0;
            // 
            // toolStrip
            // 
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolButtonReadFromPhone,
            this.toolButtonWriteToPhone,
            this.toolButtonNew,
            this.toolButtonEdit,
            this.toolButtonDelete,
            this.toolButtonClear,
            this.toolButtonDial,
            this.toolButtonLoadFromFile,
            this.toolButtonSaveToFile});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(652, 52);
            this.toolStrip.Stretch = true;
            this.toolStrip.TabIndex = 2;
            this.toolStrip.TabStop = true;
            // 
            // toolButtonReadFromPhone
            // 
            this.toolButtonReadFromPhone.Image = global::ZalvoLix.Properties.Resources.ToolbarButtonReadFromPhone;
            this.toolButtonReadFromPhone.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonReadFromPhone.Name = "toolButtonReadFromPhone";
            this.toolButtonReadFromPhone.Size = new System.Drawing.Size(94, 49);
            this.toolButtonReadFromPhone.Text = "Read from phone";
            this.toolButtonReadFromPhone.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolButtonReadFromPhone.Click += new System.EventHandler(this.toolButtonReadFromPhone_Click);
            // 
            // toolButtonWriteToPhone
            // 
            this.toolButtonWriteToPhone.Image = global::ZalvoLix.Properties.Resources.ToolbarButtonWriteToPhone;
            this.toolButtonWriteToPhone.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonWriteToPhone.Name = "toolButtonWriteToPhone";
            this.toolButtonWriteToPhone.Size = new System.Drawing.Size(83, 49);
            this.toolButtonWriteToPhone.Text = "Write to phone";
            this.toolButtonWriteToPhone.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolButtonWriteToPhone.Click += new System.EventHandler(this.toolButtonWriteToPhone_Click);
            // 
            // toolButtonNew
            // 
            this.toolButtonNew.Image = global::ZalvoLix.Properties.Resources.ToolbarButtonNew;
            this.toolButtonNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonNew.Name = "toolButtonNew";
            this.toolButtonNew.Size = new System.Drawing.Size(36, 49);
            this.toolButtonNew.Text = "New";
            this.toolButtonNew.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolButtonNew.Click += new System.EventHandler(this.toolButtonNew_Click);
            // 
            // toolButtonEdit
            // 
            this.toolButtonEdit.Image = global::ZalvoLix.Properties.Resources.ToolbarButtonEdit;
            this.toolButtonEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonEdit.Name = "toolButtonEdit";
            this.toolButtonEdit.Size = new System.Drawing.Size(36, 49);
            this.toolButtonEdit.Text = "Edit";
            this.toolButtonEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolButtonEdit.Click += new System.EventHandler(this.toolButtonEdit_Click);
            // 
            // toolButtonDelete
            // 
            this.toolButtonDelete.Image = global::ZalvoLix.Properties.Resources.ToolbarButtonDelete;
            this.toolButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonDelete.Name = "toolButtonDelete";
            this.toolButtonDelete.Size = new System.Drawing.Size(42, 49);
            this.toolButtonDelete.Text = "Delete";
            this.toolButtonDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolButtonDelete.Click += new System.EventHandler(this.toolButtonDelete_Click);
            // 
            // toolButtonClear
            // 
            this.toolButtonClear.Image = global::ZalvoLix.Properties.Resources.ToolbarButtonClear;
            this.toolButtonClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonClear.Name = "toolButtonClear";
            this.toolButtonClear.Size = new System.Drawing.Size(36, 49);
            this.toolButtonClear.Text = "Clear";
            this.toolButtonClear.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolButtonClear.Click += new System.EventHandler(this.toolButtonClear_Click);
            // 
            // toolButtonDial
            // 
            this.toolButtonDial.Image = global::ZalvoLix.Properties.Resources.ToolbarButtonDial;
            this.toolButtonDial.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonDial.Name = "toolButtonDial";
            this.toolButtonDial.Size = new System.Drawing.Size(36, 49);
            this.toolButtonDial.Text = "Dial";
            this.toolButtonDial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolButtonDial.Click += new System.EventHandler(this.toolButtonDial_Click);
            // 
            // toolButtonLoadFromFile
            // 
            this.toolButtonLoadFromFile.Image = global::ZalvoLix.Properties.Resources.ToolbarButtonLoadFromFile;
            this.toolButtonLoadFromFile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonLoadFromFile.Name = "toolButtonLoadFromFile";
            this.toolButtonLoadFromFile.Size = new System.Drawing.Size(76, 49);
            this.toolButtonLoadFromFile.Text = "Load from file";
            this.toolButtonLoadFromFile.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolButtonLoadFromFile.Click += new System.EventHandler(this.toolButtonLoadFromFile_Click);
            // 
            // toolButtonSaveToFile
            // 
            this.toolButtonSaveToFile.Image = global::ZalvoLix.Properties.Resources.ToolbarButtonSaveToFile;
            this.toolButtonSaveToFile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonSaveToFile.Name = "toolButtonSaveToFile";
            this.toolButtonSaveToFile.Size = new System.Drawing.Size(65, 49);
            this.toolButtonSaveToFile.Text = "Save to file";
            this.toolButtonSaveToFile.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolButtonSaveToFile.Click += new System.EventHandler(this.toolButtonSaveToFile_Click);
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuLanguage,
            this.menuHelp});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(652, 24);
            this.menuStrip.TabIndex = 37;
            this.menuStrip.Text = "menuStrip";
            // 
            // menuFile
            // 
            this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuSeparatorFileExit,
            this.menuFileExit});
            this.menuFile.Name = "menuFile";
            this.menuFile.Size = new System.Drawing.Size(35, 20);
            this.menuFile.Text = "File";
            // 
            // menuSeparatorFileExit
            // 
            this.menuSeparatorFileExit.Name = "menuSeparatorFileExit";
            this.menuSeparatorFileExit.Size = new System.Drawing.Size(100, 6);
            // 
            // menuFileExit
            // 
            this.menuFileExit.Name = "menuFileExit";
            this.menuFileExit.Size = new System.Drawing.Size(103, 22);
            this.menuFileExit.Text = "Exit";
            this.menuFileExit.Click += new System.EventHandler(this.menuFileExit_Click);
            // 
            // menuLanguage
            // 
            this.menuLanguage.Name = "menuLanguage";
            this.menuLanguage.Size = new System.Drawing.Size(66, 20);
            this.menuLanguage.Text = "Language";
            // 
            // menuHelp
            // 
            this.menuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuHelpContent,
            this.menuHelpIndex,
            this.menuSeparatorHelpPhoneStatus,
            this.menuHelpPhoneStatus,
            this.menuHelpAbout});
            this.menuHelp.Name = "menuHelp";
            this.menuHelp.Size = new System.Drawing.Size(40, 20);
            this.menuHelp.Text = "Help";
            // 
            // menuHelpContent
            // 
            this.menuHelpContent.Name = "menuHelpContent";
            this.menuHelpContent.Size = new System.Drawing.Size(190, 22);
            this.menuHelpContent.Text = "Content...";
            this.menuHelpContent.Click += new System.EventHandler(this.menuHelpContent_Click);
            // 
            // menuHelpIndex
            // 
            this.menuHelpIndex.Name = "menuHelpIndex";
            this.menuHelpIndex.Size = new System.Drawing.Size(190, 22);
            this.menuHelpIndex.Text = "Index...";
            this.menuHelpIndex.Click += new System.EventHandler(this.menuHelpIndex_Click);
            // 
            // menuSeparatorHelpPhoneStatus
            // 
            this.menuSeparatorHelpPhoneStatus.Name = "menuSeparatorHelpPhoneStatus";
            this.menuSeparatorHelpPhoneStatus.Size = new System.Drawing.Size(187, 6);
            // 
            // menuHelpPhoneStatus
            // 
            this.menuHelpPhoneStatus.Name = "menuHelpPhoneStatus";
            this.menuHelpPhoneStatus.Size = new System.Drawing.Size(190, 22);
            this.menuHelpPhoneStatus.Text = "PhoneFinder status...";
            this.menuHelpPhoneStatus.Click += new System.EventHandler(this.menuHelpPhoneStatus_Click);
            // 
            // menuHelpAbout
            // 
            this.menuHelpAbout.Name = "menuHelpAbout";
            this.menuHelpAbout.Size = new System.Drawing.Size(190, 22);
            this.menuHelpAbout.Text = "About...";
            this.menuHelpAbout.Click += new System.EventHandler(this.menuHelpAbout_Click);
            // 
            // AppWnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(652, 423);
            this.Controls.Add(this.menuStrip);
            this.Controls.Add(this.toolStripContainer);
            this.Controls.Add(this.statusStrip);
            this.MinimumSize = new System.Drawing.Size(640, 450);
            this.Name = "AppWnd";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ZalvoLix";
            this.Load += new System.EventHandler(this.AppWnd_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AppWnd_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.toolStripContainer.ContentPanel.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.PerformLayout();
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		
		#endregion

		#region Constructor

		public AppWnd()
		{
			InitializeComponent();

			mainWindow = this;
			// A tree node is paired with a panel whose Name equals "Panel" plus the node's Name,
			// compared case-insensitively in treeDialogSelector_AfterSelect. Because of this, the
			// array order does not need to follow the tree order, but each node needs a panel with
			// a matching name.
			panels = new PanelBase[] {
			                         	new PanelPhoneBook(),
			                         	new PanelCallList(),
			                         	new PanelAppointments(),
			                         	new PanelTimedControl(),
			                         	new PanelPreferences(),
			                         	new PanelPrefMSN(),
			                         	new PanelPrefCallSignalling(),
			                         	new PanelPrefAnswerMachine(),
			                         	new PanelPrefAnnouncements(),
			                         	new PanelPrefCallForwarding(),
			                         	new PanelPrefMessageForwarding(),
			                         	new PanelPrefBarredNumbers(),
			                         	new PanelFirmware(),
			                         	new PanelDialing()
			                         };
			// The icon file is loaded from the runtime files folder, so a missing Program.ico
			// makes the constructor throw.
			Icon = new Icon(Path.Combine(Common.GetRuntimeFilesPath(), @"Program.ico"));
		}

		#endregion

		#region Private members

		/// <summary>
		/// These are the Windows WM_DEVICECHANGE message and its wParam event codes that WndProc
		/// handles.
		/// </summary>
		private const int WM_DEVICECHANGE = 0x0219;
		private const int DBT_DEVICEARRIVAL = 0x8000;
		private const int DBT_DEVICEQUERYREMOVE = 0x8001;
		private const int DBT_DEVICEQUERYREMOVEFAILED = 0x8002;
		private const int DBT_DEVICEREMOVEPENDING = 0x8003;
		private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
		private const uint DBT_DEVTYP_PORT = 3;
		private const int BROADCAST_QUERY_DENY = 0x424D5144;

		private static AppWnd mainWindow;
		/// <summary>
		/// This is the panel that receives the toolbar clicks and the OnRemoval check. It is null
		/// while no tree node maps to a panel, and then every toolbar handler does nothing.
		/// </summary>
		private PanelBase currentToolStripTarget;
		private PanelBase[] panels;
		/// <summary>
		/// This is set just before Application.Restart so that AppWnd_FormClosing skips its
		/// unsaved-data question.
		/// </summary>
		private bool closeImmediately;

		/// <summary>
		/// This timer is used to clear temporary status bar messages that appear
		/// for a certain number of seconds.
		/// </summary>
		private System.Threading.Timer statusTimer;

		/// <summary>
		/// This timer is used to poll for the availability of a new Norrodex device.
		/// </summary>
		/// <seealso cref="PhoneFinder"/>
		private System.Threading.Timer deviceTimer;

		#endregion

		#region Public members
		
		public static AppWnd MainWindow { get { return mainWindow; } }
		
		public PanelBase[] Panels { get { return panels; } }
		
		/// <summary>
		/// The name of the selected tree node, for example "PrefMSN".
		/// </summary>
		public string CurrentPanelName { get { return treeDialogSelector.SelectedNode.Name; } }

		/// <summary>
		/// Setting any value, including an empty string, shows it and starts a new 3000 ms
		/// clear-out timer.
		/// </summary>
		public string Status
		{ 
			get
			{
				return labelStatus.Text;
			}
			set
			{
				if (labelStatus != null)
				{
					labelStatus.Text = value;

					if (statusTimer != null)
						statusTimer.Dispose();

					// The callback runs on a thread-pool thread 3000 ms after the last Status
					// change and clears the text on the UI thread. Each new message disposes the
					// earlier timer, and an earlier timer that has fired already leaves the newer
					// text and timer alone.
					System.Threading.Timer thisTimer = null;
					thisTimer = statusTimer = new System.Threading.Timer((object obj) => {
						if (IsHandleCreated) BeginInvoke((MethodInvoker)delegate {
							if (statusTimer == thisTimer)
							{
								labelStatus.Text = string.Empty;
								statusTimer.Dispose();
								statusTimer = null;
							}
						});
					}, null, 3000, Timeout.Infinite);
				}
			}
		}
	
		public void EnableReadButton(bool value) { toolButtonReadFromPhone.Enabled = value; }
		public void EnableLoadButton(bool value) { toolButtonLoadFromFile.Enabled = value; }
		public void EnableNewButton(bool value) { toolButtonNew.Enabled = value; }
		public void EnableEditButton(bool value) { toolButtonEdit.Enabled = value; }
		public bool IsButtonEditEnabled() { return toolButtonEdit.Enabled; }
		public void EnableDeleteButton(bool value) { toolButtonDelete.Enabled = value; }
		public void EnableClearButton(bool value) { toolButtonClear.Enabled = value; }
		public void EnableWriteButton(bool value) { toolButtonWriteToPhone.Enabled = value; }
		public void EnableSaveButton(bool value) { toolButtonSaveToFile.Enabled = value; }
		
		/// <summary>
		/// The dial button stays enabled whenever a call is active or being dialed, even if the
		/// caller passes false, so the button can always hang up. Its caption switches between the
		/// translated dial and hang-up texts to match.
		/// </summary>
		public void EnableDialButton(bool value) 
		{
			bool hangUp = DialingPanel.connectionState.HasActiveConnection() || DialingPanel.connectionState.HasDialingConnection();
			toolButtonDial.Enabled = value || hangUp; 
			toolButtonDial.Text = hangUp ? Locale.Translate("toolButtonHangUp") : Locale.Translate("toolButtonDial");
		}

		#endregion
		
		#region Private methods

		/// <summary>
		/// Localization runs before AdjustNavigationTreeWidth, so the tree width is measured from
		/// the translated node texts.
		/// </summary>
		private void AppWnd_Load(object sender, EventArgs e)
		{
			Localize();
			FillLanguageMenu();
			LocalizeToolBar();
			AdjustNavigationTreeWidth();
			AdjustToPhoneType();

			DialogProgress dialogProgress = new DialogProgress(Locale.Translate("examiningPhone") + "...", false);
			// ReadPhoneData runs through ObservableWorkerThread, paired with a progress dialog
			// that is created with false as its second argument.
			new ObservableWorkerThread(dialogProgress, ReadPhoneData, null);

			// The dialing panel is activated once so that its OnActivation runs. The first panel
			// in the array, the phone book, then replaces it in the right-hand pane.
			switchToPanel(DialingPanel);
			switchToPanel(panels.First());
		}

		/// <summary>
		/// Each tree level returns its widest text or its widest child level, whichever is larger,
		/// plus one Indent. With an indent of 19, a widest top text of 80 px and a widest child
		/// text of 70 px, the child level gives 89. The top level then takes max(80, 89) = 89 and
		/// adds 19 to give 108. The margin and 5 more pixels are added before Panel1MinSize is set.
		/// </summary>
		private void AdjustNavigationTreeWidth()
		{
			Graphics graphics = treeDialogSelector.CreateGraphics();
			Func<TreeNodeCollection, int> recursiveGetWidth = null;
			recursiveGetWidth = (TreeNodeCollection nodes) => {
				// An empty collection gives 0, so leaf nodes add no indent of their own.
				if (nodes.Count == 0) return 0;
				
				int result = 0;
				foreach (TreeNode n in nodes)
				{
					int thisWidth = (int)graphics.MeasureString(n.Text, treeDialogSelector.Font).Width;
					int subWidth = recursiveGetWidth(n.Nodes);
					if (thisWidth > result) result = thisWidth;
					if (subWidth > result) result = subWidth;
				}
				
				return result + treeDialogSelector.Indent;
			};
			
			int width = recursiveGetWidth(treeDialogSelector.Nodes) + treeDialogSelector.Margin.Horizontal + 5;
			graphics.Dispose();
			
			// Cf. MS KB 305444
			splitContainer.Panel1MinSize = width;
		}
		
		/// <summary>
		/// Only two levels are translated: the categories and their direct children. The tree texts
		/// are used as translation keys.
		/// </summary>
		private void Localize()
		{
			Text = Common.GetAppName();
			foreach (TreeNode category in treeDialogSelector.Nodes)
			{
				foreach (TreeNode node in category.Nodes)
				{
					node.Text = Locale.Translate(node.Text);
				}
				
				category.Text = Locale.Translate(category.Text);
			}
			
			LocalizeMenu(menuStrip.Items);
		}
		
		/// <summary>
		/// Menu items are translated by their Name rather than their Text. Items of any other type,
		/// such as separators, are skipped.
		/// </summary>
		private void LocalizeMenu(ToolStripItemCollection items)
		{
			foreach (object obj in items)
			{
				if (obj.GetType() == typeof(ToolStripMenuItem))
				{
					ToolStripMenuItem menuItem = (ToolStripMenuItem)obj;
					LocalizeMenu(menuItem.DropDownItems);
					menuItem.Text = Locale.Translate(menuItem.Name);
				}
			}
		}

		/// <summary>
		/// Each locale ID is paired by position with the display name at the same index. This
		/// relies on AvailableLocalesByName listing its names in the same order and number as
		/// AvailableLocalesByID. The menu item for the current locale is checked.
		/// </summary>
		private void FillLanguageMenu()
		{
			ToolStripMenuItem[] menuItems = new ToolStripMenuItem[Locale.AvailableLocalesByName.Count];

			int i = 0;
			foreach (string localeCode in Locale.AvailableLocalesByID)
			{
				menuItems[i] = new ToolStripMenuItem();
				menuItems[i].Name = localeCode;
				menuItems[i].Text = Locale.AvailableLocalesByName.ElementAt(i);
				menuItems[i].Click += new EventHandler(menuLocale_Click);
				if (localeCode == Locale.CurrentLocaleID)
					menuItems[i].CheckState = CheckState.Checked;
				
				i++;
			}
			
			menuLanguage.DropDownItems.AddRange(menuItems);
		}
		
		/// <summary>
		/// The cast in the foreach requires that every toolbar item is a ToolStripButton. Each
		/// button's Name is used as its translation key.
		/// </summary>
		private void LocalizeToolBar()
		{
			foreach (ToolStripButton item in toolStrip.Items)
			{
				item.Text = Locale.Translate(item.Name);
			}
		}

		#region Event handlers

		void menuFileExit_Click(object sender, EventArgs e) { Close(); }
		
		/// <summary>
		/// The new locale is stored before the user is asked, so it stays stored even if the
		/// restart is declined. A temporary locale is used to phrase the question in the newly
		/// chosen language.
		/// </summary>
		void menuLocale_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			if (Locale.CurrentLocaleID == item.Name) return;
			
			Preferences.Set("locale", item.Name);
			Locale locale = Locale.GetTemporaryLocale();
			
			if (Common.QuestionYesNo(locale.TranslateForeign("programRestartRequired")))
			{
				Preferences.Close();
				Thread.Sleep(500);
				closeImmediately = true;
				Application.Restart();
			}
		}
		
		void menuHelpContent_Click(object sender, EventArgs e)
		{
			try
			{
				Help.ShowHelp(this, Common.GetHelpFilePath());
			}
			catch (Exception)
			{
				Common.WarningMessage(Locale.Translate("onlineHelp"), Locale.Translate("fileNotFound"));
			}
		}

		void menuHelpIndex_Click(object sender, EventArgs e)
		{
			try
			{
				Help.ShowHelpIndex(this, Common.GetHelpFilePath());
			}
			catch (Exception)
			{
				Common.WarningMessage(Locale.Translate("onlineHelp"), Locale.Translate("fileNotFound"));
			}
		}
		
		void menuHelpAbout_Click(object sender, EventArgs e)
		{
			DialogAboutBox about = new DialogAboutBox();
			about.ShowDialog(this);
		}

		void menuHelpPhoneStatus_Click(object sender, EventArgs e)
		{
			DialogPhoneInfo phoneInfo = new DialogPhoneInfo();
			phoneInfo.ShowDialog(this);
		}

		/// <summary>
		/// A panel whose OnRemoval returns false vetoes the change of node, so the current panel
		/// stays shown.
		/// </summary>
		void treeDialogSelector_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			if (currentToolStripTarget != null)
			{
				// Check if the data in this panel was modified
				if (currentToolStripTarget.OnRemoval() == false)
					e.Cancel = true;
			}
		}

		/// <summary>
		/// All toolbar buttons are disabled first, and the selected panel then re-enables the ones
		/// it supports. For example, node "Pref MSN" becomes "PanelPrefMSN" and matches a panel
		/// named "panelprefmsn" regardless of case. If no panel matches, the previous panel stays
		/// docked but is no longer the toolbar target.
		/// </summary>
		void treeDialogSelector_AfterSelect(object sender, TreeViewEventArgs e)
		{
			this.SuspendLayout();
			labelStatus.Text = string.Empty;
			foreach (ToolStripButton btn in toolStrip.Items)
				btn.Enabled = false;

			PanelBase selectedPanel = null;
			currentToolStripTarget = null;
			string newPanelName = "Panel" + e.Node.Name.Replace(" ", "");
			
			foreach (PanelBase panel in panels)
			{
				if (panel.Name.ToLower() == newPanelName.ToLower())
				{
					selectedPanel = panel;
					switchToPanel(selectedPanel);
					selectedPanel.EnableAppropriateToolBarButtons();
					
					Text = Common.GetAppName() + " - " + e.Node.Text;
					break;
				}
			}
			this.ResumeLayout();
		}
		
		/// <summary>
		/// Panel2 holds at most one panel at a time. A null argument empties the pane and leaves
		/// currentToolStripTarget unchanged.
		/// </summary>
		void switchToPanel(PanelBase currentPanel)
		{
			splitContainer.Panel2.Controls.Clear();
			
			if (currentPanel != null)
			{
				currentPanel.Dock = DockStyle.Fill;
				splitContainer.Panel2.Controls.Add(currentPanel);
				currentToolStripTarget = currentPanel;
				currentPanel.OnActivation();
			}
		}

		void toolButtonReadFromPhone_Click(object sender, EventArgs e)
		{
			if (currentToolStripTarget != null)
				currentToolStripTarget.OnButtonReadFromPhone();
		}

		void toolButtonLoadFromFile_Click(object sender, EventArgs e)
		{
			if (currentToolStripTarget != null)
				currentToolStripTarget.OnButtonLoadFromFile();
		}
		
		void toolButtonNew_Click(object sender, EventArgs e)
		{
			if (currentToolStripTarget != null)
				currentToolStripTarget.OnButtonNew();
		}
		
		void toolButtonEdit_Click(object sender, EventArgs e)
		{
			if (currentToolStripTarget != null)
				currentToolStripTarget.OnButtonEdit();
		}
		
		void toolButtonDelete_Click(object sender, EventArgs e)
		{
			if (currentToolStripTarget != null)
				currentToolStripTarget.OnButtonDelete();
		}

		void toolButtonClear_Click(object sender, EventArgs e)
		{
			if (currentToolStripTarget != null)
				currentToolStripTarget.OnButtonClear();
		}

		void toolButtonDial_Click(object sender, EventArgs e)
		{
			if (currentToolStripTarget != null)
				currentToolStripTarget.OnButtonDial();
		}

		/// <summary>
		/// The panel's ValidateData must succeed before anything is written, and the same check
		/// guards saving to a file.
		/// </summary>
		void toolButtonWriteToPhone_Click(object sender, EventArgs e)
		{
			if (currentToolStripTarget != null && currentToolStripTarget.ValidateData())
				currentToolStripTarget.OnButtonWriteToPhone();
		}

		void toolButtonSaveToFile_Click(object sender, EventArgs e)
		{
			if (currentToolStripTarget != null && currentToolStripTarget.ValidateData())
				currentToolStripTarget.OnButtonSaveToFile();
		}

		/// <summary>
		/// The help topic is the selected node's Name plus ".html", for example "PhoneBook.html".
		/// </summary>
		private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
		{
			try
			{
				Help.ShowHelp(this, Common.GetHelpFilePath(), HelpNavigator.Topic, treeDialogSelector.SelectedNode.Name + ".html");
			}
			catch (Exception)
			{ 
				Common.WarningMessage(Locale.Translate("onlineHelp"), Locale.Translate("fileNotFound"));
			}
		}

		/// <summary>
		/// The question is skipped when the debug mode is active or when a locale change triggers
		/// the restart.
		/// </summary>
		private void AppWnd_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!Debug.IsActive() && !closeImmediately && !Common.QuestionOkCancel(Locale.Translate("unsavedData")))
				e.Cancel = true;
		}

		/// <summary>
		/// The device messages are handled on the UI thread, so the code here may touch deviceTimer
		/// and the controls directly. base.WndProc runs for every message, including the ones
		/// handled above.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// Listen for operating system messages.
			if (m.Msg == WM_DEVICECHANGE)
			{
				// Refuse requests to remove a device
				if (m.WParam.ToInt32() == DBT_DEVICEQUERYREMOVE)
				{
					m.Result = new IntPtr(BROADCAST_QUERY_DENY);
				}
				// Removal events
				else if (m.WParam.ToInt32() == DBT_DEVICEREMOVEPENDING ||
				         m.WParam.ToInt32() == DBT_DEVICEREMOVECOMPLETE)
				{
					uint devType;

					// The dbch_devicetype field of the broadcast header follows dbch_size,
					// so it is located at byte offset 4.
					devType = unchecked((uint)Marshal.ReadInt32(m.LParam, 1 * 4));
					
					// Only port-type broadcasts are examined, and the port name is read as a
					// Unicode string from the structure.
					if (devType == DBT_DEVTYP_PORT)
					{
						// The dbcp_name field of a DEV_BROADCAST_PORT structure is located at byte offset 12.
						IntPtr stringPointer = new IntPtr((long)m.LParam + (3 * 4));
						string portName = Marshal.PtrToStringUni(stringPointer);

						if (PhoneFinder.Phone != null)
						{
							// The physical device was taken away
							if (PhoneFinder.Phone.GetType() == typeof(Norrodex293Phone) &&
							    ((Norrodex293Phone)PhoneFinder.Phone).PortName == portName)
							{
								PhoneFinder.Reset();
							}
						}
						else
							// This is our lookup timer, kill it
							if (deviceTimer != null)
							{
								deviceTimer.Dispose();
								deviceTimer = null;
							}
					}
				}
				// Arrival events
				else if (m.WParam.ToInt32() == DBT_DEVICEARRIVAL ||
				         m.WParam.ToInt32() == DBT_DEVICEQUERYREMOVEFAILED)
				{
					uint devType;
					
					// The dbch_devicetype field of the broadcast header is located at byte offset 4. See above.
					devType = unchecked((uint)Marshal.ReadInt32(m.LParam, 1 * 4));
					
					if (devType == DBT_DEVTYP_PORT)
					{
						// The dbcp_name field of a DEV_BROADCAST_PORT structure is located at byte offset 12. See above.
						IntPtr stringPointer = new IntPtr((long)m.LParam + (3 * 4));
						string portName = Marshal.PtrToStringUni(stringPointer);

						// A new port is examined only while no real phone is connected, that is,
						// when there is no phone or only the dummy phone.
						if (PhoneFinder.Phone == null || PhoneFinder.Phone.GetType() == typeof(DummyPhone))
						{
							// Poll the device status till we can be sure that it is ready; a further
							// arrival starts the wait again
							if (deviceTimer != null)
								deviceTimer.Dispose();
							deviceTimer = new System.Threading.Timer((object obj) =>
							                                         {
							                                         	// The timer callback runs on a thread-pool thread,
							                                         	// so the timer, the dialog and the control changes are
							                                         	// handled on the UI thread, as the device messages are.
							                                         	BeginInvoke((MethodInvoker)delegate {
							                                         		// Only check once; a removal may have killed the timer
							                                         		if (deviceTimer == null)
							                                         			return;
							                                         		deviceTimer.Dispose();
							                                         		deviceTimer = null;
							                                         		
							                                         		// If the user cancels the phone selection dialog, the program ends
							                                         		if (!PhoneFinder.ChoosePhone(portName))
							                                         			Application.Exit();
							                                         		AdjustToPhoneType();
							                                         	});
							                                         }, null, 3000, Timeout.Infinite);
						}
					}
				}
			}

			base.WndProc(ref m);
		}

		#endregion // Event handlers
		
		/// <summary>
		/// First throws if the array holds no PanelDialing. The constructor adds exactly one.
		/// </summary>
		public PanelDialing DialingPanel
		{
			get { return (PanelDialing)panels.First(pan => pan.GetType() == typeof(PanelDialing)); }
		}

		/// <summary>
		/// This method is static and ignores its argument so that it fits the worker-thread
		/// callback. If the MSN read fails after the phone book read has succeeded,
		/// Common.PhoneBook keeps the new book and ChargeIncrement keeps its old value.
		/// </summary>
		public static void ReadPhoneData(object ignored)
		{
			try
			{
				Common.PhoneBook = PhoneFinder.Phone.ReadPhoneBook();
				
				ZalvoLix.PhoneAccess.Data.MSNConfig msnConfig = PhoneFinder.Phone.ReadMSNConfig();
				Common.ChargeIncrement = msnConfig.chargeIncrement;
			}
			catch (Exception e)
			{
				Common.ErrorMessage(Locale.Translate("readingData"),
				                    Locale.Translate("phoneDataNotRead"),
				                    e.Message);
			}
		}
		
		/// <summary>
		/// Phone events are routed to the dialing panel, which updates the call state that
		/// EnableDialButton reads.
		/// </summary>
		public void AdjustToPhoneType()
		{
			PhoneFinder.Phone.EventHandler = new EventHandler<EventArgs>(DialingPanel.HandlePhoneEvent);
			
			bool dummyPhone = PhoneFinder.Phone != null &&
				PhoneFinder.Phone.GetType() == typeof(DummyPhone);
			
			// Disable the navigation tree and the status bar for the dummy phone
			treeDialogSelector.Enabled = !dummyPhone;
			splitContainer.Enabled = !dummyPhone;
			
			// AfterSelect runs again for the selected node, so that the toolbar buttons follow the
			// phone type (setting SelectedNode to itself raises no AfterSelect).
			if (treeDialogSelector.SelectedNode != null)
				treeDialogSelector_AfterSelect(treeDialogSelector, new TreeViewEventArgs(treeDialogSelector.SelectedNode));
		}
		#endregion
	}
}
