/*
 * Shows notification text in one reusable topmost window. showWindow replaces the text and shows
 * the window modeless. Both the close button and the user's close box only hide it, so the same
 * instance can be shown again.
 */
using System;
using System.Windows.Forms;

namespace CheckStock
{
	/// <summary>
	/// 通知ウインドウ。showWindow is called from timer work, so the window is shown modeless and
	/// the one instance is reused: closing it only hides it.
	/// </summary>
	public class FormAlert : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox tbMsg;
		private System.Windows.Forms.Button btnOK;

		public FormAlert()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows msg (lines separated by "\r\n") in place of the previous message and brings the
		/// window to the front.
		/// </summary>
		public void showWindow(string msg)
		{
			tbMsg.Text = msg;
			// Puts the caret at the start with nothing selected, so the new text does not appear
			// highlighted.
			tbMsg.Select(0, 0);
			this.Show();
			this.Activate();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			this.Hide();
		}

		private void FormAlert_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Other close reasons, such as the application shutting down, let the form really
			// close.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				this.Hide();
			}
		}

		private void InitializeComponent()
		{
			this.tbMsg = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// tbMsg
			// 
			this.tbMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbMsg.Location = new System.Drawing.Point(12, 12);
			this.tbMsg.Multiline = true;
			this.tbMsg.Name = "tbMsg";
			this.tbMsg.ReadOnly = true;
			this.tbMsg.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbMsg.Size = new System.Drawing.Size(396, 170);
			this.tbMsg.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(333, 190);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "閉じる";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// FormAlert
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(420, 225);
			this.Controls.Add(this.tbMsg);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAlert";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "通知";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormAlert_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
