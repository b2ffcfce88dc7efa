/*
 * Drives the program's mail code against SMTP and POP3 servers on the loopback address: sending
 * with Tool.sendMail, reading subjects with Tool.receiveMailCommand, and the MailSetting checks
 * and OK handler. Each test tags its mail with a random prefix from newPrefix, so messages from
 * other tests in the shared mailbox are ignored. drop writes messages straight into the Maildir
 * and skips SMTP, and settle waits for postfix's queue to empty before a test counts the newest
 * messages. The last test checks that closing FormWait and FormAlert hides them, and that
 * UcSound.playSound is called with a missing file and with an empty path.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CheckStock;
using Xunit;

namespace CheckStock.Tests
{
    /// <summary>
    /// Mail through the local servers that .ci/mail-servers sets up: postfix (SMTP) delivers to the
    /// Maildir of the user mailtest, which dovecot-pop3d serves.
    /// </summary>
    public class MailTests
    {
        const string Host = "127.0.0.1";
        const int SmtpPort = 25;
        const int Pop3Port = 110;
        const string User = "mailtest";
        const string Password = "mailtest-pw";
        const string Address = "mailtest@localhost";
        /// <summary>
        /// drop writes here directly, so this must be the Maildir that the POP3 server reads for
        /// User.
        /// </summary>
        const string Maildir = "/home/mailtest/Maildir";
        /// <summary>
        /// The decrypt assertions pass only if this is the key that MailSetting encrypts passwords
        /// with.
        /// </summary>
        const string Key = "PASSWORD_KEY_PLACEHOLDER";

        /// <summary>
        /// A prefix no other message in the mailbox has, so each test sees only its own mail.
        /// </summary>
        static string newPrefix()
        {
            // "N" gives 32 hex digits, and the first 8 are wrapped in brackets, so a prefix looks
            // like "[1a2b3c4d]" (10 characters).
            return "[" + Guid.NewGuid().ToString("N").Substring(0, 8) + "]";
        }

        /// <summary>
        /// Judging by the tests below, this returns the subjects that start with prefix, with the
        /// prefix removed, newest first, and only those newer than lastMessageId. It moves
        /// lastMessageId to the newest message it saw, and returns null on a failed connection or
        /// login.
        /// </summary>
        static ArrayList receive(string prefix, ref string lastMessageId, int maxMessages = 1000)
        {
            return Tool.receiveMailCommand(Host, Pop3Port, false, User, Password, maxMessages, prefix, ref lastMessageId, null);
        }

        /// <summary>
        /// Puts a message with this raw Subject value straight into the mailbox. The logins before
        /// and after make dovecot number what came before it, then it, so it is the newest message
        /// and messages keep the order they are dropped in.
        /// </summary>
        internal static void drop(string subject)
        {
            string last = "";
            // This one-message login makes the server take in everything already in the mailbox
            // before the new file arrives.
            receive("", ref last, 1);
            // Ticks plus a GUID keep file names unique when drop is called in quick succession.
            string name = DateTime.Now.Ticks + "." + Guid.NewGuid().ToString("N") + ".test";
            File.WriteAllText(Maildir + "/tmp/" + name, "From: test@localhost\nTo: " + Address + "\nSubject: " + subject + "\n\nbody\n");
            // The file is written in tmp and then moved into new, so a reader never sees a
            // half-written message.
            File.Move(Maildir + "/tmp/" + name, Maildir + "/new/" + name);
            receive("", ref last, 1);
        }

        /// <summary>
        /// Waits until postfix has delivered what earlier tests sent, so that no mail arrives
        /// while a test counts the newest messages.
        /// </summary>
        static void settle()
        {
            // Polls for at most about 10 seconds (100 × 100 ms), then returns without failing.
            for (int i = 0; i < 100; i++)
            {
                // Standard output can only be redirected with UseShellExecute off, and it must be
                // redirected to be read.
                var psi = new System.Diagnostics.ProcessStartInfo("/usr/sbin/postqueue", "-p") { UseShellExecute = false, RedirectStandardOutput = true };
                using (var p = System.Diagnostics.Process.Start(psi))
                {
                    if (p.StandardOutput.ReadToEnd().Contains("Mail queue is empty")) return;
                }
                Thread.Sleep(100);
            }
        }

        internal static string utf8B(string text)
        {
            // This is an RFC 2047 B-encoded word; for example, "AB" becomes "=?UTF-8?B?QUI=?=".
            return "=?UTF-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + "?=";
        }

        static string q(byte[] bytes)
        {
            // Escapes every byte, ASCII included, as =XX in uppercase hex; for example, {0x41,
            // 0x0A} becomes "=41=0A".
            return string.Concat(bytes.Select(b => "=" + b.ToString("X2")));
        }

        static void setText(MailSetting ms, string field, string text)
        {
            ((TextBox)typeof(MailSetting).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ms)).Text = text;
        }

        [Fact]
        public void settingsChecksReportWhatIsMissing()
        {
            MailSetting ms = new MailSetting();
            ms.Cfg = new Config();
            // With an empty Config, both checks return a message instead of null.
            Assert.NotNull(ms.checkMailSettings());
            Assert.NotNull(ms.checkPopSettings());

            ms.Cfg.mailTo = Address;
            ms.Cfg.mailFrom = Address;
            ms.Cfg.smtpServer = Host;
            ms.Cfg.smtpDoRequireAuth = true;
            // Authentication is required but no account is set, so the message names the SMTP
            // account.
            Assert.Contains("SMTPアカウント", ms.checkMailSettings());
            // Every send decrypts the SMTP password, so none saved is incomplete too.
            ms.Cfg.smtpAccount = User;
            Assert.Contains("SMTPパスワード", ms.checkMailSettings());

            ms.Cfg.pop3Server = Host;
            ms.Cfg.pop3Account = User;
            // A POP3 server and account without a password still fail the check.
            Assert.Contains("POP3パスワード", ms.checkPopSettings());
        }

        [Fact]
        public void dialogOkStoresSettingsThatTheCallersDecrypt()
        {
            MailSetting ms = new MailSetting();
            ms.Cfg = new Config();
            setText(ms, "tbMailTo", Address);
            setText(ms, "tbMailFrom", "checkstock@localhost");
            setText(ms, "tbSmtpServer", Host);
            setText(ms, "tbSmtpPw", "送信パスワード");
            setText(ms, "tbPop3Server", Host);
            setText(ms, "tbPop3Account", User);
            setText(ms, "tbPop3Pw", Password);
            // Calls the private OK handler with a null sender, as the form would on a click; this
            // copies the text boxes into Cfg.
            typeof(MailSetting).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ms, new object[] { null, EventArgs.Empty });

            Assert.Null(ms.checkMailSettings());
            Assert.Null(ms.checkPopSettings());
            Assert.Equal(Host, ms.Cfg.pop3Server);
            // The stored SMTP password decrypts back to the Japanese text, so non-ASCII passwords
            // survive the round trip.
            Assert.Equal("送信パスワード", PasswordEncoder.Decrypt(ms.Cfg.smtpPwEncrypt, Key));
            Assert.Equal(Password, PasswordEncoder.Decrypt(ms.Cfg.pop3PwEncrypt, Key));
        }

        [Fact]
        public void sendMailDeliversJapaneseSubjectAndBody()
        {
            string prefix = newPrefix();
            // The sender address carries the prefix's 8 hex digits, so that this message's raw
            // file can be found below.
            string from = "cs" + prefix.Substring(1, 8) + "@localhost";
            string err;
            Assert.True(Tool.sendMail(Host, SmtpPort, false, false, "", "", true, from, Address, prefix + "急騰急落銘柄のお知らせ", "<pre>７２０３ トヨタ自動車　急騰</pre>", null, out err));
            Assert.Null(err);

            // postfix delivers in the background.
            ArrayList got = new ArrayList();
            // Retries for up to about 10 seconds.
            for (int i = 0; i < 50 && got.Count == 0; i++)
            {
                Thread.Sleep(200);
                // last is reset on each try, so every message with the prefix is counted again.
                string last = "";
                got = receive(prefix, ref last);
            }
            Assert.Equal(new object[] { "急騰急落銘柄のお知らせ" }, got.ToArray());

            // Single fails unless exactly one file holds the unique sender address.
            string raw = Directory.GetFiles(Maildir, "*", SearchOption.AllDirectories).Select(File.ReadAllText).Single(m => m.Contains(from));
            // The header ends at the first blank line.
            string header = raw.Substring(0, raw.IndexOf("\n\n"));
            Assert.Contains("text/html; charset=utf-8", header);
            Assert.Contains("Content-Transfer-Encoding: base64", header);
            // The body after the header is the base64 of the UTF-8 HTML text.
            Assert.Equal("<pre>７２０３ トヨタ自動車　急騰</pre>", Encoding.UTF8.GetString(Convert.FromBase64String(raw.Substring(header.Length).Trim())));
        }

        [Fact]
        public void refusedConnectionsAndLoginsAreReported()
        {
            // Port 0 lets the OS pick a free port, and stopping the listener leaves nothing
            // listening on it, so connections to it are refused.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            string err;
            Assert.False(Tool.sendMail(Host, closedPort, false, false, "", "", false, Address, Address, "テスト", "テスト", null, out err));
            Assert.NotNull(err);

            string last = "unchanged";
            // A wrong password and a refused port both return null, and neither changes last.
            Assert.Null(Tool.receiveMailCommand(Host, Pop3Port, false, User, "wrong-pw", 2, "", ref last, null));
            Assert.Null(Tool.receiveMailCommand(Host, closedPort, false, User, Password, 2, "", ref last, null));
            Assert.Equal("unchanged", last);
        }

        [Fact]
        public void receiveReturnsNewPrefixedSubjectsNewestFirst()
        {
            // Mail still queued from other tests would otherwise land among the newest messages
            // being counted.
            settle();
            string prefix = newPrefix();
            // This subject contains the prefix but does not start with it, so it is never
            // returned.
            drop(utf8B("other " + prefix));
            drop(utf8B(prefix + "AL／1301／極洋／／買／3000"));
            drop(utf8B(prefix + "ML／7203／トヨタ／memo／売／2500"));

            string last = "";
            Assert.Equal(new object[] { "ML／7203／トヨタ／memo／売／2500", "AL／1301／極洋／／買／3000" }, receive(prefix, ref last).ToArray());
            string seen = last;
            Assert.NotEqual("", seen);
            // With last already at the newest message, nothing is new and last stays the same.
            Assert.Empty(receive(prefix, ref last));
            Assert.Equal(seen, last);

            drop(utf8B(prefix + "AL／6758／ソニー／／買／3000"));
            Assert.Equal(new object[] { "AL／6758／ソニー／／買／3000" }, receive(prefix, ref last).ToArray());
            Assert.NotEqual(seen, last);

            // maxMessages counts the newest messages on the server.
            last = "";
            // Only the single newest message is examined, even though last is empty.
            Assert.Equal(new object[] { "AL／6758／ソニー／／買／3000" }, receive(prefix, ref last, 1).ToArray());
        }

        [Fact]
        public void receiveDecodesJapaneseSubjects()
        {
            string prefix = newPrefix();
            Encoding jis = Encoding.GetEncoding("iso-2022-jp");
            Encoding sjis = Encoding.GetEncoding("shift_jis");
            drop("=?ISO-2022-JP?B?" + Convert.ToBase64String(jis.GetBytes(prefix + "AL／7203／トヨタ")) + "?=");
            // Folded over two encoded words: the space between them is not text.
            drop("=?Shift_JIS?Q?" + q(sjis.GetBytes(prefix + "ML／")) + "?=\n =?shift_jis?q?" + q(sjis.GetBytes("ソニー")) + "?=");
            // In Q encoding "_" stands for a space, and the plain " x" after the encoded word is
            // kept, so the subject reads "売 A x".
            drop("=?utf-8?q?" + q(Encoding.UTF8.GetBytes(prefix + "売")) + "_A?= x");

            string last = "";
            ArrayList got = receive(prefix, ref last);
            // Newest first: the reverse of the order the messages were dropped.
            Assert.Equal(new object[] { "売 A x", "ML／ソニー", "AL／7203／トヨタ" }, got.ToArray());
        }

        [Fact]
        public void windowsHideOnCloseAndSoundSkipsMissingFiles()
        {
            FormWait wait = new FormWait();
            FormAlert alert = new FormAlert();
            // A second round works only because Close hides these forms instead of disposing them.
            for (int i = 0; i < 2; i++)
            {
                wait.Show();
                wait.Close();
                alert.showWindow("収集した銘柄\r\n\r\n7203 トヨタ");
                Assert.True(alert.Visible);
                alert.Close();
                Assert.False(alert.Visible);
            }
            Assert.False(wait.IsDisposed);
            Assert.False(alert.IsDisposed);

            HpAnd2Ch.UcSound sound = new HpAnd2Ch.UcSound();
            // This path does not exist where the tests run; the test passes if neither this call
            // nor the one with an empty path throws.
            sound.tbWavPath.Text = "C:\\WINDOWS\\Media\\ding.wav";
            sound.playSound();
            sound.tbWavPath.Text = "";
            sound.playSound();
        }
    }
}
