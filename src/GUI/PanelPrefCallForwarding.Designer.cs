namespace ZalvoLix.GUI
{
    partial class PanelPrefCallForwarding
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader columnMSN;
        private System.Windows.Forms.ColumnHeader columnForward;
        private System.Windows.Forms.ColumnHeader columnTargetNumber;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listView = new System.Windows.Forms.ListView();
            this.columnMSN = new System.Windows.Forms.ColumnHeader();
            this.columnForward = new System.Windows.Forms.ColumnHeader();
            this.columnTargetNumber = new System.Windows.Forms.ColumnHeader();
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
            this.columnTargetNumber});
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView.HideSelection = false;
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
            this.columnMSN.Width = 39;
            // 
            // columnForward
            // 
            this.columnForward.Text = "Forward";
            this.columnForward.Width = 78;
            // 
            // columnTargetNumber
            // 
            this.columnTargetNumber.Text = "TargetNumber";
            this.columnTargetNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnTargetNumber.Width = 278;
            // 
            // PanelPrefCallForwarding
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView);
            this.Name = "PanelPrefCallForwarding";
            this.Size = new System.Drawing.Size(400, 300);
            this.ResumeLayout(false);
        }
    }
}
