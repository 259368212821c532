/*
 * Shows a modal progress dialog while a worker thread runs, and closes it when that thread ends.
 * ObservableWorkerThread starts an observer thread, then blocks in ShowDialog. The observer starts
 * the worker with the given parameter, switches the bar to marquee, polls every 250 ms until the
 * worker ends, and then closes the dialog. Updates from other threads reach the form only through
 * BeginInvoke, via ShowProgress or the percent callback from MakeProgressAction.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ZalvoLix.GUI
{
    internal class ObservableWorkerThread
    {
        private DialogProgress progressWindow;
        private Thread observerThread;
        private object parameter;

        /// <summary>
        /// The constructor returns only after the dialog has closed, because ShowDialog blocks the
        /// calling thread until then.
        /// </summary>
        public ObservableWorkerThread(DialogProgress progressWindow, ParameterizedThreadStart delegateCall, object parameter)
        {
            this.progressWindow = progressWindow;
            this.parameter = parameter;

            // Start observer thread
            this.observerThread = new Thread(new ParameterizedThreadStart(Observe));
            this.observerThread.Start(delegateCall);

            // Show progress dialog (modal)
            progressWindow.ShowDialog();
        }

        private void Observe(object worker)
        {
            // Give the worker some time to set the progressbar control to 'enabled'.
            Thread.Sleep(500);

            // Start the worker thread
            Thread workerThread = new Thread((ParameterizedThreadStart)worker);
            // The worker receives the parameter given to the constructor, while the delegate
            // itself arrives through the observer thread's start argument.
            workerThread.Start(parameter);

            // Set the progressbar to 'infinite progress' modus.
            progressWindow.ShowProgress(-1);

            // Wait until worker thread is done.
            while (workerThread.IsAlive)
                Thread.Sleep(250);

            // Close progress window
            progressWindow.BeginInvoke(new Action(() => 
            {
                progressWindow.Close();
            }));
        }
    }

	public class DialogProgress : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonAbort;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelMessage;

        public DialogProgress(string text) : this(text, false) { }

        public DialogProgress(string text, bool abortable)
        {
            InitializeComponent();
            
			Localize();

            // The bar stays hidden until the first ShowProgress call makes it visible.
            progressBar.Visible = false;
            Text = Common.GetAppName();

            labelMessage.Text = text;
            if (abortable == false)
            {
                buttonAbort.Visible = false;
            }

            if (ParentForm == null)
            {
                StartPosition = FormStartPosition.CenterScreen;
            }
        }

        /// <summary>
        /// Sets the progress value between 0 and 100. Or sets progressbar to infinite value otherwise.
        /// </summary>
        public void ShowProgress(int percent)
        {
            this.BeginInvoke(new Action(() =>
            {
                // Values from 0 to 100 give a block bar, so 40 shows 40 percent; any other value,
                // such as the -1 the observer sends, gives a marquee bar.
                if (percent >= 0 && percent <= 100)
                {
                    this.progressBar.Style = ProgressBarStyle.Blocks;
                    this.progressBar.Value = percent;
                }
                else
                {
                    this.progressBar.Style = ProgressBarStyle.Marquee;
                }
                this.progressBar.Visible = true;
            }));
        }

        /// <summary>
        /// Wraps a dialog passed as object into a percent callback. An object of another type fails
        /// the cast and yields null, while a null argument casts without error.
        /// </summary>
        public static Action<int> MakeProgressAction(object progressDialogObj)
        {
            try
            {
                DialogProgress progressDialog = (DialogProgress)progressDialogObj;
                return new Action<int>((percent) =>
                {
                    progressDialog.ShowProgress(percent);
                });
            }
            catch(Exception)
            {
                return null;
            }
        }

        public string Message
        {
            get
            {
                return this.labelMessage.Text;
            }
            set
            {
                labelMessage.Text = value;
            }
        }

        private void Localize()
        {
            this.buttonAbort.Text = Locale.Translate("buttonCancel");
        }

        /// <summary>
        /// Closing the form ends the ShowDialog call that blocks ObservableWorkerThread's
        /// constructor.
        /// </summary>
        private void buttonAbort_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton and CancelButton are both the abort button, so Enter and Escape also close
        /// the dialog, and turning ControlBox off removes the title bar close box.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonAbort = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonAbort
            // 
            this.buttonAbort.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buttonAbort.AutoSize = true;
            this.buttonAbort.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.buttonAbort.Location = new System.Drawing.Point(133, 137);
            this.buttonAbort.Margin = new System.Windows.Forms.Padding(3, 12, 3, 12);
            this.buttonAbort.Name = "buttonAbort";
            this.buttonAbort.Size = new System.Drawing.Size(100, 23);
            this.buttonAbort.TabIndex = 0;
            this.buttonAbort.Text = "Abort";
            this.buttonAbort.UseVisualStyleBackColor = true;
            this.buttonAbort.Click += new System.EventHandler(this.buttonAbort_Click);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.progressBar.Location = new System.Drawing.Point(12, 103);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(343, 20);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 1;
            // 
            // labelMessage
            // 
            this.labelMessage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.labelMessage.Location = new System.Drawing.Point(12, 9);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(343, 91);
            this.labelMessage.TabIndex = 2;
            this.labelMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DialogProgress
            // 
            this.AcceptButton = this.buttonAbort;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonAbort;
            this.ClientSize = new System.Drawing.Size(367, 172);
            this.ControlBox = false;
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.buttonAbort);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogProgress";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DialogProgress";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
