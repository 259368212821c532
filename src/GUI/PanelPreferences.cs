/*
 * Presents a combined preferences page that forwards load, save, read and write to six preference
 * panels taken from the main window. Each operation walks GetCombinedPanels in a fixed order. File
 * operations hand the same open stream to every panel in turn, so each panel reads or writes its
 * section right after the previous one's. Loading consumes the stream in the same order that
 * saving filled it, so the type list in GetCombinedPanels is also the file layout. An error from
 * any panel ends the operation and is shown as one localized message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;

namespace ZalvoLix.GUI
{
    public class PanelPreferences : PanelBase
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelCenter;
        private System.Windows.Forms.TextBox textBoxInfo;

        public PanelPreferences()
        {
            InitializeComponent();
            Localize();
        }
		
        #region Controlling Methods from MainWindow

        /// <summary>
        /// Activating the panel only refreshes the toolbar state.
        /// </summary>
        public override void OnActivation()
        {
            EnableAppropriateToolBarButtons();
        }
        
		/// <summary>
		/// Returns a wildcard pattern rather than a bare extension.
		/// </summary>
		protected override string GetFileExtension()
		{
			return "*.preferences";
		}

        private void Localize()
        {
            textBoxInfo.Text = Locale.Translate("pr_info") + "\r\n" + Locale.Translate("pr_notSavingAnnouncements");
        }

		/// <summary>
		/// All four toolbar actions stay enabled on this page, since each one is passed on to the
		/// sub-panels.
		/// </summary>
		public override void EnableAppropriateToolBarButtons()
		{
            AppWnd.MainWindow.EnableLoadButton(true);
            AppWnd.MainWindow.EnableReadButton(true);
            AppWnd.MainWindow.EnableSaveButton(true);
            AppWnd.MainWindow.EnableWriteButton(true);
		}

        /// <summary>
        /// Load the phone data from file.
        /// </summary>
        /// <param name="fileNameStr">File name as string.</param>
        public override void LoadFromFile(Object fileNameStr)
        {
            // A non-string argument fails the cast and lands in the same catch, as does a file
            // that cannot be opened.
            try
            {
                string fileName = (string)fileNameStr;
                using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Panels that ran before a failing one keep what they already loaded; the
                    // panels after it are skipped.
                    foreach (PanelBase panel in GetCombinedPanels())
                    {
                        panel.LoadFromCombinedFile(fileStream);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.ErrorMessage(Locale.Translate("loadingData"), Locale.Translate("fileNotLoaded"), ex.Message);
            }
        }

        /// <summary>
        /// Send phone data to device.
        /// </summary>
        /// <param name="progressDialog">Current progress window</param>
        public override void WriteToPhone(Object progressDialog)
        {
            try
            {
                // The same progress dialog object goes to every sub-panel in turn; an exception
                // from one stops the loop, so the later panels are not written.
                foreach (PanelBase panel in GetCombinedPanels())
                {
                    panel.WriteToPhone(progressDialog);
                }
            }
            catch (Exception ex)
            {
                Common.ErrorMessage(Locale.Translate("writingData"), Locale.Translate("phoneDataNotWritten"), ex.Message);
            }
        }

        /// <summary>
        /// Receive preferences data from the connected device.
        /// </summary>
        /// <param name="progressDialog">Current progress window</param>
        public override void ReadFromPhone(Object progressDialog)
        {
            try
            {
                foreach (PanelBase panel in GetCombinedPanels())
                {
                    panel.ReadFromPhone(progressDialog);
                }
            }
            catch (Exception ex)
            {
                Common.ErrorMessage(Locale.Translate("readingData"), Locale.Translate("phoneDataNotRead"), ex.Message);
            }
        }

        /// <summary>
        /// Save preferences data to file.
        /// </summary>
        /// <param name="fileNameStr">The file name to save to.</param>
        public override void SaveToFile(Object fileNameStr)
        {
            try
            {
                string fileName = (string)fileNameStr;
                // FileMode.Create truncates an existing file, so a save that fails partway leaves
                // only the sections written before the failure.
                using (FileStream saveStrm = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    foreach (PanelBase panel in GetCombinedPanels())
                    {
                        panel.SaveToCombinedFile(saveStrm);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.ErrorMessage(Locale.Translate("savingData"), Locale.Translate("fileNotSaved"), ex.Message);
            }
        }

        protected override void UpdateView()
        {
            AppWnd.MainWindow.Status = string.Empty;
            EnableAppropriateToolBarButtons();
        }

        /// <summary>
        /// Get an enumerator of all sub preference panels, in the right order.
        /// </summary>
        /// <returns>A preferences panel enumerator</returns>
        private System.Collections.IEnumerable GetCombinedPanels()
        {
            // The order of this array is the order in which sections are stored in the combined
            // file and the order in which the phone is accessed; files saved with a different
            // order would load into the wrong panels.
            var panelOrders = new[] {
                    typeof(PanelPrefBarredNumbers),
                    typeof(PanelPrefAnswerMachine),
                    typeof(PanelPrefCallForwarding),
                    typeof(PanelPrefCallSignalling),
                    typeof(PanelPrefMessageForwarding),
                    typeof(PanelPrefMSN),
                };

            PanelBase[] panels = AppWnd.MainWindow.Panels;

            foreach (var panelType in panelOrders)
            {
                // First throws InvalidOperationException when no panel of a type exists; because
                // the enumeration is lazy, this happens inside the caller's loop, and the caller's
                // catch reports it.
                yield return panels.First(curPanel => curPanel.GetType() == panelType);
            }
        }
        #endregion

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
            this.panelCenter = new System.Windows.Forms.Panel();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCenter
            // 
            this.panelCenter.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.panelCenter.Controls.Add(this.textBoxInfo);
            this.panelCenter.Location = new System.Drawing.Point(73, 85);
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.Size = new System.Drawing.Size(430, 119);
            this.panelCenter.TabIndex = 5;
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.textBoxInfo.Location = new System.Drawing.Point(0, 0);
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            this.textBoxInfo.Size = new System.Drawing.Size(430, 116);
            this.textBoxInfo.TabIndex = 0;
            // 
            // PanelPreferences
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelCenter);
            this.Name = "PanelPreferences";
            this.Size = new System.Drawing.Size(577, 288);
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
