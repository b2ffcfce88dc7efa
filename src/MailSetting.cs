/*
 * Edits the mail settings that Form1 keeps in a shared Config. Each time the dialog becomes
 * visible, it reloads every box from Cfg. OK trims the text boxes and stores them back,
 * re-encrypting both passwords with PwKey. Cancel leaves Cfg untouched, and the next opening
 * reloads from Cfg, so abandoned edits are lost. checkMailSettings and checkPopSettings read Cfg
 * without showing the dialog, and each reports only the first missing setting as a ready-to-show
 * message.
 */
using System;
using System.Windows.Forms;

namespace CheckStock
{
	/// <summary>
	/// メール設定ダイアログ。Form1 hands in its live Config through Cfg; the dialog shows the
	/// SMTP and POP3 settings of that Config each time it opens and writes them back on OK, the
	/// passwords encrypted under the key that Form1 decrypts them with.
	/// </summary>
	public class MailSetting : System.Windows.Forms.Form
	{
		/// <summary>
		/// Must be assigned before the dialog is first shown or either check is called; every
		/// handler and check dereferences it.
		/// </summary>
		public Config Cfg;
		/// <summary>
		/// The same key both encrypts on OK and decrypts on show. Changing it makes every stored
		/// password fail to decrypt, so the boxes come up empty.
		/// </summary>
		private const string PwKey = "PASSWORD_KEY_PLACEHOLDER";

		private System.Windows.Forms.GroupBox gbSmtp;
		private System.Windows.Forms.GroupBox gbPop3;
		private System.Windows.Forms.Label lblMailTo;
		private System.Windows.Forms.Label lblMailFrom;
		private System.Windows.Forms.Label lblSmtpServer;
		private System.Windows.Forms.Label lblSmtpPort;
		private System.Windows.Forms.Label lblSmtpAccount;
		private System.Windows.Forms.Label lblSmtpPw;
		private System.Windows.Forms.Label lblPop3Server;
		private System.Windows.Forms.Label lblPop3Port;
		private System.Windows.Forms.Label lblPop3Account;
		private System.Windows.Forms.Label lblPop3Pw;
		private System.Windows.Forms.TextBox tbMailTo;
		private System.Windows.Forms.TextBox tbMailFrom;
		private System.Windows.Forms.TextBox tbSmtpServer;
		private System.Windows.Forms.NumericUpDown nudSmtpPort;
		private System.Windows.Forms.TextBox tbSmtpAccount;
		private System.Windows.Forms.TextBox tbSmtpPw;
		private System.Windows.Forms.CheckBox ckbxSmtpStartTls;
		private System.Windows.Forms.CheckBox ckbxSmtpAuth;
		private System.Windows.Forms.TextBox tbPop3Server;
		private System.Windows.Forms.NumericUpDown nudPop3Port;
		private System.Windows.Forms.TextBox tbPop3Account;
		private System.Windows.Forms.TextBox tbPop3Pw;
		private System.Windows.Forms.CheckBox ckbxPop3Ssl;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public MailSetting()
		{
			InitializeComponent();
		}

		/// <summary>
		/// SMTP送信に必要な設定が揃っていればnull、足りなければ表示用のメッセージを返す。
		/// The SMTP password must have been stored even without authentication, because every
		/// send decrypts it.
		/// </summary>
		public string checkMailSettings()
		{
			// The checks run in this order and stop at the first gap. For example, with no
			// recipient and no server, only 送信先アドレス is named.
			string missing = null;
			if (string.IsNullOrEmpty(Cfg.mailTo)) missing = "送信先アドレス";
			else if (string.IsNullOrEmpty(Cfg.mailFrom)) missing = "送信元アドレス";
			else if (string.IsNullOrEmpty(Cfg.smtpServer)) missing = "SMTPサーバー";
			else if (Cfg.smtpDoRequireAuth && string.IsNullOrEmpty(Cfg.smtpAccount)) missing = "SMTPアカウント";
			else if (Cfg.smtpPwEncrypt == null) missing = "SMTPパスワード";
			// A null here means every SMTP check passed, so the result is null.
			return missingMessage(missing);
		}

		/// <summary>
		/// POP3受信に必要な設定が揃っていればnull、足りなければ表示用のメッセージを返す。
		/// </summary>
		public string checkPopSettings()
		{
			string missing = null;
			if (string.IsNullOrEmpty(Cfg.pop3Server)) missing = "POP3サーバー";
			else if (string.IsNullOrEmpty(Cfg.pop3Account)) missing = "POP3アカウント";
			else if (Cfg.pop3PwEncrypt == null) missing = "POP3パスワード";
			return missingMessage(missing);
		}

		private string missingMessage(string missing)
		{
			// Null is the "nothing missing" result that callers test for.
			if (missing == null) return null;
			return "メール設定の「" + missing + "」が設定されていません。\r\n「メール設定」ボタンで設定し、OKを押してください。";
		}

		/// <summary>
		/// A password saved under another key, or none, shows as an empty box.
		/// </summary>
		private string decryptPw(byte[] pwEncrypt)
		{
			if (pwEncrypt == null) return "";
			try
			{
				return PasswordEncoder.Decrypt(pwEncrypt, PwKey);
			}
			catch (System.Security.Cryptography.CryptographicException)
			{
				return "";
			}
		}

		private void MailSetting_VisibleChanged(object sender, EventArgs e)
		{
			// VisibleChanged also fires when the dialog hides. Skipping that case keeps the boxes
			// from being refilled after OK has already written them back.
			if (!this.Visible) return;

			tbMailTo.Text = Cfg.mailTo;
			tbMailFrom.Text = Cfg.mailFrom;
			tbSmtpServer.Text = Cfg.smtpServer;
			// NumericUpDown.Value throws if the stored port lies outside the designer's 1–65535
			// range.
			nudSmtpPort.Value = Cfg.smtpPort;
			tbSmtpAccount.Text = Cfg.smtpAccount;
			tbSmtpPw.Text = decryptPw(Cfg.smtpPwEncrypt);
			ckbxSmtpStartTls.Checked = Cfg.smtpDoRequireStartTls;
			ckbxSmtpAuth.Checked = Cfg.smtpDoRequireAuth;
			tbPop3Server.Text = Cfg.pop3Server;
			nudPop3Port.Value = Cfg.pop3Port;
			tbPop3Account.Text = Cfg.pop3Account;
			tbPop3Pw.Text = decryptPw(Cfg.pop3PwEncrypt);
			ckbxPop3Ssl.Checked = Cfg.pop3DoRequireSsl;
		}

		/// <summary>
		/// btnOK's DialogResult closes the dialog after this has written the settings back.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			// Values are trimmed so that stray spaces do not defeat the IsNullOrEmpty checks or
			// end up in addresses and host names.
			Cfg.mailTo = tbMailTo.Text.Trim();
			Cfg.mailFrom = tbMailFrom.Text.Trim();
			Cfg.smtpServer = tbSmtpServer.Text.Trim();
			Cfg.smtpPort = (int)nudSmtpPort.Value;
			Cfg.smtpAccount = tbSmtpAccount.Text.Trim();
			Cfg.smtpPwEncrypt = PasswordEncoder.Encrypt(tbSmtpPw.Text, PwKey);
			Cfg.smtpDoRequireStartTls = ckbxSmtpStartTls.Checked;
			Cfg.smtpDoRequireAuth = ckbxSmtpAuth.Checked;
			Cfg.pop3Server = tbPop3Server.Text.Trim();
			Cfg.pop3Port = (int)nudPop3Port.Value;
			Cfg.pop3Account = tbPop3Account.Text.Trim();
			Cfg.pop3PwEncrypt = PasswordEncoder.Encrypt(tbPop3Pw.Text, PwKey);
			Cfg.pop3DoRequireSsl = ckbxPop3Ssl.Checked;
		}

		private void InitializeComponent()
		{
			this.gbSmtp = new System.Windows.Forms.GroupBox();
			this.gbPop3 = new System.Windows.Forms.GroupBox();
			this.lblMailTo = new System.Windows.Forms.Label();
			this.lblMailFrom = new System.Windows.Forms.Label();
			this.lblSmtpServer = new System.Windows.Forms.Label();
			this.lblSmtpPort = new System.Windows.Forms.Label();
			this.lblSmtpAccount = new System.Windows.Forms.Label();
			this.lblSmtpPw = new System.Windows.Forms.Label();
			this.lblPop3Server = new System.Windows.Forms.Label();
			this.lblPop3Port = new System.Windows.Forms.Label();
			this.lblPop3Account = new System.Windows.Forms.Label();
			this.lblPop3Pw = new System.Windows.Forms.Label();
			this.tbMailTo = new System.Windows.Forms.TextBox();
			this.tbMailFrom = new System.Windows.Forms.TextBox();
			this.tbSmtpServer = new System.Windows.Forms.TextBox();
			this.nudSmtpPort = new System.Windows.Forms.NumericUpDown();
			this.tbSmtpAccount = new System.Windows.Forms.TextBox();
			this.tbSmtpPw = new System.Windows.Forms.TextBox();
			this.ckbxSmtpStartTls = new System.Windows.Forms.CheckBox();
			this.ckbxSmtpAuth = new System.Windows.Forms.CheckBox();
			this.tbPop3Server = new System.Windows.Forms.TextBox();
			this.nudPop3Port = new System.Windows.Forms.NumericUpDown();
			this.tbPop3Account = new System.Windows.Forms.TextBox();
			this.tbPop3Pw = new System.Windows.Forms.TextBox();
			this.ckbxPop3Ssl = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nudSmtpPort)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPop3Port)).BeginInit();
			this.gbSmtp.SuspendLayout();
			this.gbPop3.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbSmtp
			// 
			this.gbSmtp.Controls.Add(this.lblMailTo);
			this.gbSmtp.Controls.Add(this.tbMailTo);
			this.gbSmtp.Controls.Add(this.lblMailFrom);
			this.gbSmtp.Controls.Add(this.tbMailFrom);
			this.gbSmtp.Controls.Add(this.lblSmtpServer);
			this.gbSmtp.Controls.Add(this.tbSmtpServer);
			this.gbSmtp.Controls.Add(this.lblSmtpPort);
			this.gbSmtp.Controls.Add(this.nudSmtpPort);
			this.gbSmtp.Controls.Add(this.lblSmtpAccount);
			this.gbSmtp.Controls.Add(this.tbSmtpAccount);
			this.gbSmtp.Controls.Add(this.lblSmtpPw);
			this.gbSmtp.Controls.Add(this.tbSmtpPw);
			this.gbSmtp.Controls.Add(this.ckbxSmtpStartTls);
			this.gbSmtp.Controls.Add(this.ckbxSmtpAuth);
			this.gbSmtp.Location = new System.Drawing.Point(12, 12);
			this.gbSmtp.Name = "gbSmtp";
			this.gbSmtp.Size = new System.Drawing.Size(400, 196);
			this.gbSmtp.TabIndex = 0;
			this.gbSmtp.TabStop = false;
			this.gbSmtp.Text = "送信（SMTP）";
			// 
			// lblMailTo
			// 
			this.lblMailTo.AutoSize = true;
			this.lblMailTo.Location = new System.Drawing.Point(10, 24);
			this.lblMailTo.Name = "lblMailTo";
			this.lblMailTo.Text = "送信先アドレス";
			// 
			// tbMailTo
			// 
			this.tbMailTo.Location = new System.Drawing.Point(110, 21);
			this.tbMailTo.Name = "tbMailTo";
			this.tbMailTo.Size = new System.Drawing.Size(280, 19);
			this.tbMailTo.TabIndex = 0;
			// 
			// lblMailFrom
			// 
			this.lblMailFrom.AutoSize = true;
			this.lblMailFrom.Location = new System.Drawing.Point(10, 49);
			this.lblMailFrom.Name = "lblMailFrom";
			this.lblMailFrom.Text = "送信元アドレス";
			// 
			// tbMailFrom
			// 
			this.tbMailFrom.Location = new System.Drawing.Point(110, 46);
			this.tbMailFrom.Name = "tbMailFrom";
			this.tbMailFrom.Size = new System.Drawing.Size(280, 19);
			this.tbMailFrom.TabIndex = 1;
			// 
			// lblSmtpServer
			// 
			this.lblSmtpServer.AutoSize = true;
			this.lblSmtpServer.Location = new System.Drawing.Point(10, 74);
			this.lblSmtpServer.Name = "lblSmtpServer";
			this.lblSmtpServer.Text = "SMTPサーバー";
			// 
			// tbSmtpServer
			// 
			this.tbSmtpServer.Location = new System.Drawing.Point(110, 71);
			this.tbSmtpServer.Name = "tbSmtpServer";
			this.tbSmtpServer.Size = new System.Drawing.Size(160, 19);
			this.tbSmtpServer.TabIndex = 2;
			// 
			// lblSmtpPort
			// 
			this.lblSmtpPort.AutoSize = true;
			this.lblSmtpPort.Location = new System.Drawing.Point(280, 74);
			this.lblSmtpPort.Name = "lblSmtpPort";
			this.lblSmtpPort.Text = "ポート";
			// 
			// nudSmtpPort
			// 
			this.nudSmtpPort.Location = new System.Drawing.Point(320, 71);
			this.nudSmtpPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this.nudSmtpPort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.nudSmtpPort.Name = "nudSmtpPort";
			this.nudSmtpPort.Size = new System.Drawing.Size(70, 19);
			this.nudSmtpPort.TabIndex = 3;
			this.nudSmtpPort.Value = new decimal(new int[] { 25, 0, 0, 0 });
			// 
			// lblSmtpAccount
			// 
			this.lblSmtpAccount.AutoSize = true;
			this.lblSmtpAccount.Location = new System.Drawing.Point(10, 99);
			this.lblSmtpAccount.Name = "lblSmtpAccount";
			this.lblSmtpAccount.Text = "アカウント";
			// 
			// tbSmtpAccount
			// 
			this.tbSmtpAccount.Location = new System.Drawing.Point(110, 96);
			this.tbSmtpAccount.Name = "tbSmtpAccount";
			this.tbSmtpAccount.Size = new System.Drawing.Size(280, 19);
			this.tbSmtpAccount.TabIndex = 4;
			// 
			// lblSmtpPw
			// 
			this.lblSmtpPw.AutoSize = true;
			this.lblSmtpPw.Location = new System.Drawing.Point(10, 124);
			this.lblSmtpPw.Name = "lblSmtpPw";
			this.lblSmtpPw.Text = "パスワード";
			// 
			// tbSmtpPw
			// 
			this.tbSmtpPw.Location = new System.Drawing.Point(110, 121);
			this.tbSmtpPw.Name = "tbSmtpPw";
			this.tbSmtpPw.PasswordChar = '*';
			this.tbSmtpPw.Size = new System.Drawing.Size(280, 19);
			this.tbSmtpPw.TabIndex = 5;
			// 
			// ckbxSmtpStartTls
			// 
			this.ckbxSmtpStartTls.AutoSize = true;
			this.ckbxSmtpStartTls.Location = new System.Drawing.Point(110, 148);
			this.ckbxSmtpStartTls.Name = "ckbxSmtpStartTls";
			this.ckbxSmtpStartTls.TabIndex = 6;
			this.ckbxSmtpStartTls.Text = "STARTTLSで暗号化する";
			this.ckbxSmtpStartTls.UseVisualStyleBackColor = true;
			// 
			// ckbxSmtpAuth
			// 
			this.ckbxSmtpAuth.AutoSize = true;
			this.ckbxSmtpAuth.Location = new System.Drawing.Point(110, 170);
			this.ckbxSmtpAuth.Name = "ckbxSmtpAuth";
			this.ckbxSmtpAuth.TabIndex = 7;
			this.ckbxSmtpAuth.Text = "SMTP認証を行う";
			this.ckbxSmtpAuth.UseVisualStyleBackColor = true;
			// 
			// gbPop3
			// 
			this.gbPop3.Controls.Add(this.lblPop3Server);
			this.gbPop3.Controls.Add(this.tbPop3Server);
			this.gbPop3.Controls.Add(this.lblPop3Port);
			this.gbPop3.Controls.Add(this.nudPop3Port);
			this.gbPop3.Controls.Add(this.lblPop3Account);
			this.gbPop3.Controls.Add(this.tbPop3Account);
			this.gbPop3.Controls.Add(this.lblPop3Pw);
			this.gbPop3.Controls.Add(this.tbPop3Pw);
			this.gbPop3.Controls.Add(this.ckbxPop3Ssl);
			this.gbPop3.Location = new System.Drawing.Point(12, 214);
			this.gbPop3.Name = "gbPop3";
			this.gbPop3.Size = new System.Drawing.Size(400, 124);
			this.gbPop3.TabIndex = 1;
			this.gbPop3.TabStop = false;
			this.gbPop3.Text = "受信（POP3、メールコマンド用）";
			// 
			// lblPop3Server
			// 
			this.lblPop3Server.AutoSize = true;
			this.lblPop3Server.Location = new System.Drawing.Point(10, 24);
			this.lblPop3Server.Name = "lblPop3Server";
			this.lblPop3Server.Text = "POP3サーバー";
			// 
			// tbPop3Server
			// 
			this.tbPop3Server.Location = new System.Drawing.Point(110, 21);
			this.tbPop3Server.Name = "tbPop3Server";
			this.tbPop3Server.Size = new System.Drawing.Size(160, 19);
			this.tbPop3Server.TabIndex = 0;
			// 
			// lblPop3Port
			// 
			this.lblPop3Port.AutoSize = true;
			this.lblPop3Port.Location = new System.Drawing.Point(280, 24);
			this.lblPop3Port.Name = "lblPop3Port";
			this.lblPop3Port.Text = "ポート";
			// 
			// nudPop3Port
			// 
			this.nudPop3Port.Location = new System.Drawing.Point(320, 21);
			this.nudPop3Port.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this.nudPop3Port.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.nudPop3Port.Name = "nudPop3Port";
			this.nudPop3Port.Size = new System.Drawing.Size(70, 19);
			this.nudPop3Port.TabIndex = 1;
			this.nudPop3Port.Value = new decimal(new int[] { 110, 0, 0, 0 });
			// 
			// lblPop3Account
			// 
			this.lblPop3Account.AutoSize = true;
			this.lblPop3Account.Location = new System.Drawing.Point(10, 49);
			this.lblPop3Account.Name = "lblPop3Account";
			this.lblPop3Account.Text = "アカウント";
			// 
			// tbPop3Account
			// 
			this.tbPop3Account.Location = new System.Drawing.Point(110, 46);
			this.tbPop3Account.Name = "tbPop3Account";
			this.tbPop3Account.Size = new System.Drawing.Size(280, 19);
			this.tbPop3Account.TabIndex = 2;
			// 
			// lblPop3Pw
			// 
			this.lblPop3Pw.AutoSize = true;
			this.lblPop3Pw.Location = new System.Drawing.Point(10, 74);
			this.lblPop3Pw.Name = "lblPop3Pw";
			this.lblPop3Pw.Text = "パスワード";
			// 
			// tbPop3Pw
			// 
			this.tbPop3Pw.Location = new System.Drawing.Point(110, 71);
			this.tbPop3Pw.Name = "tbPop3Pw";
			this.tbPop3Pw.PasswordChar = '*';
			this.tbPop3Pw.Size = new System.Drawing.Size(280, 19);
			this.tbPop3Pw.TabIndex = 3;
			// 
			// ckbxPop3Ssl
			// 
			this.ckbxPop3Ssl.AutoSize = true;
			this.ckbxPop3Ssl.Location = new System.Drawing.Point(110, 98);
			this.ckbxPop3Ssl.Name = "ckbxPop3Ssl";
			this.ckbxPop3Ssl.TabIndex = 4;
			this.ckbxPop3Ssl.Text = "SSLで接続する";
			this.ckbxPop3Ssl.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(256, 346);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(337, 346);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// MailSetting
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(424, 381);
			this.Controls.Add(this.gbSmtp);
			this.Controls.Add(this.gbPop3);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MailSetting";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "メール設定";
			this.VisibleChanged += new System.EventHandler(this.MailSetting_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.nudSmtpPort)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPop3Port)).EndInit();
			this.gbSmtp.ResumeLayout(false);
			this.gbSmtp.PerformLayout();
			this.gbPop3.ResumeLayout(false);
			this.gbPop3.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
