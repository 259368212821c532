namespace ZalvoLix.GUI
{
    partial class PanelPrefAnswerMachine
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelRemoteQueryCode = new System.Windows.Forms.Label();
            this.labelMessageCode = new System.Windows.Forms.Label();
            this.labelVIPCode = new System.Windows.Forms.Label();
            this.textBoxRemoteQueryCode = new System.Windows.Forms.TextBox();
            this.textBoxMessageCode = new System.Windows.Forms.TextBox();
            this.textBoxVIPCode = new System.Windows.Forms.TextBox();
            this.checkBoxRemoteReady = new System.Windows.Forms.CheckBox();
            this.checkBoxRemoteErase = new System.Windows.Forms.CheckBox();
            this.checkBoxRemotePreQuery = new System.Windows.Forms.CheckBox();
            this.listView = new System.Windows.Forms.ListView();
            this.columnMSN = new System.Windows.Forms.ColumnHeader();
            this.columnAnswerMachine = new System.Windows.Forms.ColumnHeader();
            this.columnMonitor = new System.Windows.Forms.ColumnHeader();
            this.columnAnnouncement = new System.Windows.Forms.ColumnHeader();
            this.columnRecordingLength = new System.Windows.Forms.ColumnHeader();
            this.columnCallDelay = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // labelRemoteQueryCode
            // 
            this.labelRemoteQueryCode.AutoSize = true;
            this.labelRemoteQueryCode.Location = new System.Drawing.Point(3, 12);
            this.labelRemoteQueryCode.Name = "labelRemoteQueryCode";
            this.labelRemoteQueryCode.Size = new System.Drawing.Size(97, 13);
            this.labelRemoteQueryCode.TabIndex = 0;
            this.labelRemoteQueryCode.Text = "RemoteQueryCode";
            // 
            // labelMessageCode
            // 
            this.labelMessageCode.AutoSize = true;
            this.labelMessageCode.Location = new System.Drawing.Point(3, 38);
            this.labelMessageCode.Name = "labelMessageCode";
            this.labelMessageCode.Size = new System.Drawing.Size(75, 13);
            this.labelMessageCode.TabIndex = 1;
            this.labelMessageCode.Text = "MessageCode";
            // 
            // labelVIPCode
            // 
            this.labelVIPCode.AutoSize = true;
            this.labelVIPCode.Location = new System.Drawing.Point(3, 64);
            this.labelVIPCode.Name = "labelVIPCode";
            this.labelVIPCode.Size = new System.Drawing.Size(49, 13);
            this.labelVIPCode.TabIndex = 2;
            this.labelVIPCode.Text = "VIPCode";
            // 
            // textBoxRemoteQueryCode
            // 
            this.textBoxRemoteQueryCode.Location = new System.Drawing.Point(126, 9);
            this.textBoxRemoteQueryCode.Name = "textBoxRemoteQueryCode";
            this.textBoxRemoteQueryCode.Size = new System.Drawing.Size(100, 20);
            this.textBoxRemoteQueryCode.TabIndex = 3;
            this.textBoxRemoteQueryCode.Leave += new System.EventHandler(this.textBoxRemoteQueryCode_Leave);
            // 
            // textBoxMessageCode
            // 
            this.textBoxMessageCode.Location = new System.Drawing.Point(126, 35);
            this.textBoxMessageCode.Name = "textBoxMessageCode";
            this.textBoxMessageCode.Size = new System.Drawing.Size(100, 20);
            this.textBoxMessageCode.TabIndex = 4;
            this.textBoxMessageCode.Leave += new System.EventHandler(this.textBoxMessageCode_Leave);
            // 
            // textBoxVIPCode
            // 
            this.textBoxVIPCode.Location = new System.Drawing.Point(126, 61);
            this.textBoxVIPCode.Name = "textBoxVIPCode";
            this.textBoxVIPCode.Size = new System.Drawing.Size(100, 20);
            this.textBoxVIPCode.TabIndex = 5;
            this.textBoxVIPCode.Leave += new System.EventHandler(this.textBoxVIPCode_Leave);
            // 
            // checkBoxRemoteReady
            // 
            this.checkBoxRemoteReady.AutoSize = true;
            this.checkBoxRemoteReady.Location = new System.Drawing.Point(257, 11);
            this.checkBoxRemoteReady.Name = "checkBoxRemoteReady";
            this.checkBoxRemoteReady.Size = new System.Drawing.Size(94, 17);
            this.checkBoxRemoteReady.TabIndex = 6;
            this.checkBoxRemoteReady.Text = "RemoteReady";
            this.checkBoxRemoteReady.UseVisualStyleBackColor = true;
            this.checkBoxRemoteReady.CheckedChanged += new System.EventHandler(this.checkBoxRemoteReady_CheckedChanged);
            // 
            // checkBoxRemoteErase
            // 
            this.checkBoxRemoteErase.AutoSize = true;
            this.checkBoxRemoteErase.Location = new System.Drawing.Point(257, 38);
            this.checkBoxRemoteErase.Name = "checkBoxRemoteErase";
            this.checkBoxRemoteErase.Size = new System.Drawing.Size(90, 17);
            this.checkBoxRemoteErase.TabIndex = 7;
            this.checkBoxRemoteErase.Text = "RemoteErase";
            this.checkBoxRemoteErase.UseVisualStyleBackColor = true;
            this.checkBoxRemoteErase.CheckedChanged += new System.EventHandler(this.checkBoxRemoteErase_CheckedChanged);
            // 
            // checkBoxRemotePreQuery
            // 
            this.checkBoxRemotePreQuery.AutoSize = true;
            this.checkBoxRemotePreQuery.Location = new System.Drawing.Point(257, 63);
            this.checkBoxRemotePreQuery.Name = "checkBoxRemotePreQuery";
            this.checkBoxRemotePreQuery.Size = new System.Drawing.Size(107, 17);
            this.checkBoxRemotePreQuery.TabIndex = 8;
            this.checkBoxRemotePreQuery.Text = "RemotePreQuery";
            this.checkBoxRemotePreQuery.UseVisualStyleBackColor = true;
            this.checkBoxRemotePreQuery.CheckedChanged += new System.EventHandler(this.checkBoxRemotePreQuery_CheckedChanged);
            // 
            // listView
            // 
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnMSN,
            this.columnAnswerMachine,
            this.columnMonitor,
            this.columnAnnouncement,
            this.columnRecordingLength,
            this.columnCallDelay});
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 87);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(606, 213);
            this.listView.TabIndex = 9;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            // 
            // columnMSN
            // 
            this.columnMSN.Text = "MSN";
            this.columnMSN.Width = 36;
            // 
            // columnAnswerMachine
            // 
            this.columnAnswerMachine.Text = "AnswerMachine";
            this.columnAnswerMachine.Width = 137;
            // 
            // columnMonitor
            // 
            this.columnMonitor.Text = "Monitor";
            this.columnMonitor.Width = 80;
            // 
            // columnAnnouncement
            // 
            this.columnAnnouncement.Text = "Announcement";
            this.columnAnnouncement.Width = 182;
            // 
            // columnRecordingLength
            // 
            this.columnRecordingLength.Text = "RecordingLength";
            this.columnRecordingLength.Width = 99;
            // 
            // columnCallDelay
            // 
            this.columnCallDelay.Text = "CallDelay";
            this.columnCallDelay.Width = 83;
            // 
            // PanelPrefAnswerMachine
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView);
            this.Controls.Add(this.checkBoxRemotePreQuery);
            this.Controls.Add(this.checkBoxRemoteErase);
            this.Controls.Add(this.checkBoxRemoteReady);
            this.Controls.Add(this.textBoxVIPCode);
            this.Controls.Add(this.textBoxMessageCode);
            this.Controls.Add(this.textBoxRemoteQueryCode);
            this.Controls.Add(this.labelVIPCode);
            this.Controls.Add(this.labelMessageCode);
            this.Controls.Add(this.labelRemoteQueryCode);
            this.Name = "PanelPrefAnswerMachine";
            this.Size = new System.Drawing.Size(606, 300);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelRemoteQueryCode;
        private System.Windows.Forms.Label labelMessageCode;
        private System.Windows.Forms.Label labelVIPCode;
        private System.Windows.Forms.TextBox textBoxRemoteQueryCode;
        private System.Windows.Forms.TextBox textBoxMessageCode;
        private System.Windows.Forms.TextBox textBoxVIPCode;
        private System.Windows.Forms.CheckBox checkBoxRemoteReady;
        private System.Windows.Forms.CheckBox checkBoxRemoteErase;
        private System.Windows.Forms.CheckBox checkBoxRemotePreQuery;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader columnMSN;
        private System.Windows.Forms.ColumnHeader columnAnswerMachine;
        private System.Windows.Forms.ColumnHeader columnMonitor;
        private System.Windows.Forms.ColumnHeader columnAnnouncement;
        private System.Windows.Forms.ColumnHeader columnRecordingLength;
        private System.Windows.Forms.ColumnHeader columnCallDelay;
    }
}
