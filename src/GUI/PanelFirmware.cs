/*
 * A WinForms panel that lets the user choose a .hex firmware file and writes it to the phone
 * reached through PhoneFinder.Phone. LoadFromFile stores the path in fileName. UpdateView copies
 * it into the read-only text box, which both the write button state and WriteToPhone read.
 * WriteToPhone runs in two stages that share savedConfig. The first stage optionally reads the
 * configuration and puts the phone into update mode. The second streams the file and writes the
 * configuration back. The configuration must be read before the phone switches modes, because no
 * reading is attempted once it is already in update mode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using ZalvoLix.PhoneAccess;

namespace ZalvoLix.GUI
{
    public class PanelFirmware : PanelBase
    {
        /// <summary>
        /// Path received by LoadFromFile; it reaches the screen only when UpdateView runs.
        /// </summary>
        private string fileName;

        private System.ComponentModel.IContainer components;
        private Panel panelCenter;
        private Label labelFirmwareFile;
        private TextBox textBoxFileName;
        private CheckBox checkBoxSaveAndRestoreConfig;
        private Button buttonBrowse;

        /// <summary>
        /// Localize must run after InitializeComponent, because it sets text on controls that the
        /// designer code creates.
        /// </summary>
        public PanelFirmware()
        {
            InitializeComponent();
            Localize();
        }

        public override void OnActivation()
        {
            EnableAppropriateToolBarButtons();
        }

        /// <summary>
        /// A non-string argument fails the cast and is reported, leaving fileName unchanged; a null
        /// argument casts to null without error.
        /// </summary>
        public override void LoadFromFile(object fileNameStr)
        {
            try
            {
                fileName = (string)fileNameStr;
            }
            catch (Exception ex)
            {
                Common.ErrorMessage(Locale.Translate("loadingData"), Locale.Translate("fileNotLoaded"), ex.Message);
            }
        }

        protected override void UpdateView()
        {
            textBoxFileName.Text = fileName;

            EnableAppropriateToolBarButtons();
        }

        /// <summary>
        /// Any failure in the preparation stage returns before the file is opened, so a write is
        /// only tried once preparation has finished.
        /// </summary>
        public override void WriteToPhone(object progressDialogObj)
        {
            Debug.Output("Starting firmware update");

            DialogProgress progressDialog = (DialogProgress)progressDialogObj;
            object savedConfig = null;
            bool SaveAndRestoreConfig = false;
            try
            {
                progressDialog.Message = Locale.Translate("fw_preparingPhone");

                // save the option from GUI thread
                SaveAndRestoreConfig = (bool)this.Invoke((Func<bool>)delegate { return checkBoxSaveAndRestoreConfig.Checked; });

                Debug.Output("Waiting for immediate update mode");
                // If the phone is already in update mode, bootLoaderMode is true and the
                // configuration save is skipped, so savedConfig stays null.
                bool bootLoaderMode = PhoneFinder.Phone.IsReadyForFirmwareUpdate(5);
                if (SaveAndRestoreConfig && !bootLoaderMode)
                {
                    // save current configuration
                    Debug.Output("Saving current configuration");
                    progressDialog.Message = Locale.Translate("fw_savingConf");
                    savedConfig = PhoneFinder.Phone.ReadEntireConfig();
                }
                Debug.Output("Switching to update mode");
                progressDialog.Message = Locale.Translate("fw_enteringUpdateMode");
                // Preparation is attempted only when the phone is not yet in update mode. If it
                // fails, the user may cancel, which ends the method silently, or confirm and wait
                // with -1.
                if (!bootLoaderMode && !PhoneFinder.Phone.PrepareForFirmwareUpdate(10))
                {
                    if (!Common.QuestionOkCancel(Locale.Translate("fw_startUpdateMode")))
                        return;
                    Debug.Output("Waiting for update mode (forever)");
                    if (!PhoneFinder.Phone.IsReadyForFirmwareUpdate(-1))
                        throw new Exception("phone is not in update mode");
                }
            }
            catch (Exception ex)
            {
                // No firmware is written to a phone that was not prepared for it.
                Common.ErrorMessage(Locale.Translate("readingData"), Locale.Translate("phoneDataNotRead"), ex.Message);
                return;
            }

            try
            {
                // write firmware
                Debug.Output("Writing firmware data");
                progressDialog.Message = Locale.Translate("fw_writingData");
                string fileNameToUse = textBoxFileName.Text;
                // The file is opened read-only, and its byte length is passed to WriteFirmware
                // together with the ASCII reader.
                using (FileStream fileStream = new FileStream(fileNameToUse, FileMode.Open, FileAccess.Read))
                using (StreamReader fileStreamReader = new StreamReader(fileStream, System.Text.Encoding.ASCII))
                {
                    // The progress action is attached before WriteFirmware so that the dialog can
                    // follow the write.
                    PhoneAccess.PhoneFinder.Phone.ProgressAction = DialogProgress.MakeProgressAction(progressDialogObj);
                    PhoneAccess.PhoneFinder.Phone.WriteFirmware(fileStreamReader, fileStream.Length);
                }
                Common.InfoMessage(Locale.Translate("fw_waitForInit"));

                if (SaveAndRestoreConfig)
                {
                    // savedConfig is still null when the phone started in update mode. The user is
                    // then told to set the preferences again.
                    if (savedConfig != null)
                    {
                        // restore the configuration
                        Debug.Output("Restoring configuration");
                        progressDialog.Message = Locale.Translate("fw_restoringConf");
                        PhoneAccess.PhoneFinder.Phone.WriteEntireConfig(savedConfig);
                    }
                    else
                    {
                        Common.ErrorMessage(Locale.Translate("fw_couldNotSaveConfig") + "\r\n"
                            + string.Format(Locale.Translate("fw_goto0"), Locale.Translate("Preferences")));
                    }                        
                }
            }
            catch (Exception ex)
            {
                // Failures while opening the file, writing firmware, or restoring the
                // configuration all end here.
                Common.ErrorMessage(Locale.Translate("writingData"), Locale.Translate("phoneDataNotWritten"), ex.Message);
            }
        }

        protected override string GetFileExtension()
        {
            return "*.hex";
        }

        private void Localize()
        {
            labelFirmwareFile.Text = Locale.Translate("fw_labelFileName");
            checkBoxSaveAndRestoreConfig.Text = Locale.Translate("fw_saveAndRestore");
            buttonBrowse.Text = Locale.Translate("fw_browse");
        }

        /// <summary>
        /// Loading is always allowed, while writing needs a shown path; for example, an empty text
        /// box gives Length 0 and disables Write.
        /// </summary>
        public override void EnableAppropriateToolBarButtons()
        {
            AppWnd.MainWindow.EnableLoadButton(true);
            AppWnd.MainWindow.EnableWriteButton(textBoxFileName.Text.Length > 0);
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            // Browsing reuses the base panel's load action.
            base.OnButtonLoadFromFile();
        }

        protected override void Dispose(bool disposing)
        {
            // components may be null, so it is disposed only when it exists.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The checkbox starts checked, so save-and-restore is on by default. The text box is
        /// read-only, so the path changes only through loading.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelCenter = new Panel();
            this.buttonBrowse = new Button();
            this.checkBoxSaveAndRestoreConfig = new CheckBox();
            this.labelFirmwareFile = new Label();
            this.textBoxFileName = new TextBox();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCenter
            // 
            this.panelCenter.Anchor = AnchorStyles.None;
            this.panelCenter.Controls.Add(this.buttonBrowse);
            this.panelCenter.Controls.Add(this.checkBoxSaveAndRestoreConfig);
            this.panelCenter.Controls.Add(this.labelFirmwareFile);
            this.panelCenter.Controls.Add(this.textBoxFileName);
            this.panelCenter.Location = new Point(22, 64);
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.Size = new Size(430, 119);
            this.panelCenter.TabIndex = 4;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.AutoSize = true;
            this.buttonBrowse.Location = new Point(342, 44);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new Size(86, 23);
            this.buttonBrowse.TabIndex = 5;
            this.buttonBrowse.Text = "...";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new EventHandler(this.buttonBrowse_Click);
            // 
            // checkBoxSaveAndRestoreConfig
            // 
            this.checkBoxSaveAndRestoreConfig.AutoSize = true;
            this.checkBoxSaveAndRestoreConfig.Checked = true;
            this.checkBoxSaveAndRestoreConfig.CheckState = CheckState.Checked;
            this.checkBoxSaveAndRestoreConfig.Location = new Point(3, 90);
            this.checkBoxSaveAndRestoreConfig.Name = "checkBoxSaveAndRestoreConfig";
            this.checkBoxSaveAndRestoreConfig.Size = new Size(137, 17);
            this.checkBoxSaveAndRestoreConfig.TabIndex = 8;
            this.checkBoxSaveAndRestoreConfig.Text = "SaveAndRestoreConfig";
            this.checkBoxSaveAndRestoreConfig.UseVisualStyleBackColor = true;
            // 
            // labelFirmwareFile
            // 
            this.labelFirmwareFile.AutoSize = true;
            this.labelFirmwareFile.Location = new Point(3, 28);
            this.labelFirmwareFile.Name = "labelFirmwareFile";
            this.labelFirmwareFile.Size = new Size(65, 13);
            this.labelFirmwareFile.TabIndex = 7;
            this.labelFirmwareFile.Text = "Firmware file";
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.Location = new Point(3, 44);
            this.textBoxFileName.Multiline = true;
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.ReadOnly = true;
            this.textBoxFileName.Size = new Size(333, 23);
            this.textBoxFileName.TabIndex = 5;
            this.textBoxFileName.WordWrap = false;
            // 
            // PanelFirmware
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BorderStyle = BorderStyle.Fixed3D;
            this.Controls.Add(this.panelCenter);
            this.Name = "PanelFirmware";
            this.Size = new Size(474, 243);
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
