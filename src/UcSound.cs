using System;
using System.IO;
using System.Media;
using System.Threading;
using System.Windows.Forms;

namespace HpAnd2Ch
{
	/// <summary>
	/// 通知音の行：wavファイルのパス。Form1 keeps the path in its settings through
	/// tbWavPath and calls playSound whenever there is news; an empty path or a file that is not
	/// there plays nothing.
	/// </summary>
	public class UcSound : UserControl
	{
		public System.Windows.Forms.TextBox tbWavPath;
		private System.Windows.Forms.Label lblWav;

		public UcSound()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Plays the file in tbWavPath on a background thread, so the caller does not wait for it.
		/// A file that cannot be played (not a wav, no sound device) is skipped there: Mono loads
		/// the file on a pool thread inside Play, where a failure would end the program.
		/// </summary>
		public void playSound()
		{
			string path = tbWavPath.Text;
			if (!File.Exists(path)) return;
			Thread th = new Thread(() =>
			{
				try
				{
					using (SoundPlayer sp = new SoundPlayer(path)) sp.PlaySync();
				}
				catch (Exception)
				{
				}
			});
			th.IsBackground = true;
			th.Start();
		}

		private void InitializeComponent()
		{
			this.lblWav = new System.Windows.Forms.Label();
			this.tbWavPath = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lblWav
			// 
			this.lblWav.AutoSize = true;
			this.lblWav.Location = new System.Drawing.Point(3, 7);
			this.lblWav.Name = "lblWav";
			this.lblWav.Size = new System.Drawing.Size(53, 12);
			this.lblWav.TabIndex = 0;
			this.lblWav.Text = "通知音：";
			// 
			// tbWavPath
			// 
			this.tbWavPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbWavPath.Location = new System.Drawing.Point(60, 4);
			this.tbWavPath.Name = "tbWavPath";
			this.tbWavPath.Size = new System.Drawing.Size(583, 19);
			this.tbWavPath.TabIndex = 1;
			// 
			// UcSound
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblWav);
			this.Controls.Add(this.tbWavPath);
			this.Name = "UcSound";
			this.Size = new System.Drawing.Size(648, 28);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
