namespace ZalvoLix.GUI
{
    partial class PanelPrefMessageForwarding
    {
        System.ComponentModel.IContainer components;
        System.Windows.Forms.ListView listView;
        System.Windows.Forms.ColumnHeader columnMSN;
        System.Windows.Forms.ColumnHeader columnForward;
        System.Windows.Forms.ColumnHeader columnTargetNumber;
        System.Windows.Forms.ColumnHeader columnGroupCall;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView = new System.Windows.Forms.ListView();
            this.columnMSN = new System.Windows.Forms.ColumnHeader();
            this.columnForward = new System.Windows.Forms.ColumnHeader();
            this.columnTargetNumber = new System.Windows.Forms.ColumnHeader();
            this.columnGroupCall = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnMSN,
            this.columnForward,
            this.columnTargetNumber,
            this.columnGroupCall});
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(400, 300);
            this.listView.TabIndex = 1;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            // 
            // columnMSN
            // 
            this.columnMSN.Text = "MSN";
            this.columnMSN.Width = 40;
            // 
            // columnForward
            // 
            this.columnForward.Text = "Forward";
            this.columnForward.Width = 97;
            // 
            // columnTargetNumber
            // 
            this.columnTargetNumber.Text = "TargetNumber";
            this.columnTargetNumber.Width = 187;
            // 
            // columnGroupCall
            // 
            this.columnGroupCall.Text = "GroupCall";
            this.columnGroupCall.Width = 103;
            // 
            // PanelPrefMessageForwarding
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView);
            this.Name = "PanelPrefMessageForwarding";
            this.Size = new System.Drawing.Size(400, 300);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
