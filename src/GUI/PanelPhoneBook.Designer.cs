namespace ZalvoLix.GUI
{
    partial class PanelPhoneBook
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnNumber;
        private System.Windows.Forms.ColumnHeader columnChargeCount;
        private System.Windows.Forms.ColumnHeader columnChargeAmount;
        private System.Windows.Forms.ColumnHeader columnCallFilter;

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
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnNumber = new System.Windows.Forms.ColumnHeader();
            this.columnChargeCount = new System.Windows.Forms.ColumnHeader();
            this.columnChargeAmount = new System.Windows.Forms.ColumnHeader();
            this.columnCallFilter = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnNumber,
            this.columnChargeCount,
            this.columnChargeAmount,
            this.columnCallFilter});
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(454, 374);
            this.listView.TabIndex = 0;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            // 
            // columnName
            // 
            this.columnName.Text = "Name";
            this.columnName.Width = 107;
            // 
            // columnNumber
            // 
            this.columnNumber.Text = "Number";
            this.columnNumber.Width = 91;
            // 
            // columnChargeCount
            // 
            this.columnChargeCount.Text = "ChargeCount";
            this.columnChargeCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnChargeCount.Width = 88;
            // 
            // columnChargeAmount
            // 
            this.columnChargeAmount.Text = "ChargeAmount";
            this.columnChargeAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnChargeAmount.Width = 85;
            // 
            // columnCallFilter
            // 
            this.columnCallFilter.Text = "CallFilter";
            this.columnCallFilter.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // PanelPhoneBook
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.listView);
            this.Name = "PanelPhoneBook";
            this.Size = new System.Drawing.Size(454, 374);
            this.ResumeLayout(false);
        }
    }
}
