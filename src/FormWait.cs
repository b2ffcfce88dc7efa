using System;
using System.Windows.Forms;

namespace CheckStock
{
	/// <summary>
	/// 「処理中」ウインドウ。Form1 shows and hides the one instance around long work and places it
	/// itself, so it has no close box and a user's close only hides it.
	/// </summary>
	public class FormWait : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblWait;

		public FormWait()
		{
			InitializeComponent();
		}

		private void FormWait_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				this.Hide();
			}
		}

		private void InitializeComponent()
		{
			this.lblWait = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblWait
			// 
			this.lblWait.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblWait.Name = "lblWait";
			this.lblWait.TabIndex = 0;
			this.lblWait.Text = "処理中です。しばらくお待ちください…";
			this.lblWait.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// FormWait
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(300, 60);
			this.ControlBox = false;
			this.Controls.Add(this.lblWait);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormWait";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "お待ちください";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormWait_FormClosing);
			this.ResumeLayout(false);
		}
	}
}
