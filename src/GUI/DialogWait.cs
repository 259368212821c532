/*
 * Modeless wait window; Log replaces its centered label text and forces an immediate repaint.
 */
using System.Windows.Forms;

namespace ZalvoLix.GUI
{
	public partial class DialogWait : System.Windows.Forms.Form
	{
		public DialogWait()
		{
			InitializeComponent();
			
			Text = Locale.Translate(Common.GetAppName());
			
			Show();
		}	

		public void Log(string str)
		{
			labelLog.Text = str + "\r\n";
			this.Update();
		}
	}
}
