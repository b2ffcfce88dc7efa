using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace CheckStock
{
    public static partial class Tool
    {
        /// <summary>
        /// SMTPでメールを送信する。件名と本文はUTF-8で送る（件名はencoded-word）。
        /// startTls turns on STARTTLS, auth sends account and password. On success err is null
        /// and the result true; otherwise err holds the reason and the result is false.
        /// </summary>
        public static bool sendMail(string host, int port, bool startTls, bool auth, string account, string password, bool isHtml, string from, string to, string subject, string body, string attachedFile, out string err)
        {
            err = null;
            try
            {
                using (MailMessage msg = new MailMessage(from, to))
                using (SmtpClient smtp = new SmtpClient(host, port))
                {
                    msg.Subject = subject;
                    msg.SubjectEncoding = Encoding.UTF8;
                    msg.Body = body;
                    msg.BodyEncoding = Encoding.UTF8;
                    msg.IsBodyHtml = isHtml;
                    if (attachedFile != null) msg.Attachments.Add(new Attachment(attachedFile));

                    smtp.EnableSsl = startTls;
                    if (auth) smtp.Credentials = new NetworkCredential(account, password);
                    smtp.Send(msg);
                }
                return true;
            }
            catch (Exception ex)
            {
                err = "メールを送信できませんでした：" + ex.Message + (ex.InnerException != null ? "（" + ex.InnerException.Message + "）" : "");
                return false;
            }
        }

        /// <summary>
        /// POP3で新着メールの件名を読む。Only messages after lastMessageId (a UIDL) count as new,
        /// at most the maxMessages newest of them; lastMessageId then becomes the newest message's
        /// UIDL. Subjects that start with subjectPrefix are returned without it, newest first, so
        /// callers that walk the list from its end handle them oldest first. Messages stay on the
        /// server. Null means the server could not be reached, refused the login or failed.
        /// </summary>
        public static ArrayList receiveMailCommand(string host, int port, bool ssl, string account, string password, int maxMessages, string subjectPrefix, ref string lastMessageId, Form1 f)
        {
            ArrayList subjects = new ArrayList();
            List<string[]> uidl = new List<string[]>();
            int first = 0;
            try
            {
                using (TcpClient tcp = new TcpClient(host, port))
                {
                    tcp.ReceiveTimeout = 30000;
                    Stream st = tcp.GetStream();
                    if (ssl)
                    {
                        SslStream sst = new SslStream(st);
                        sst.AuthenticateAsClient(host);
                        st = sst;
                    }
                    StreamReader sr = new StreamReader(st, Encoding.UTF8);
                    StreamWriter sw = new StreamWriter(st, new UTF8Encoding(false));
                    sw.NewLine = "\r\n";
                    sw.AutoFlush = true;

                    pop3Command(sr, sw, null);
                    pop3Command(sr, sw, "USER " + account);
                    pop3Command(sr, sw, "PASS " + password);
                    pop3Command(sr, sw, "UIDL");
                    // 「番号 UIDL」の行が古い順に並ぶ
                    foreach (string line in pop3ReadLines(sr))
                    {
                        uidl.Add(line.Split(' '));
                    }
                    // An id no longer on the server, or "", makes every message new.
                    for (int i = 0; i < uidl.Count; i++)
                    {
                        if (uidl[i][1] == lastMessageId) first = i + 1;
                    }
                    first = Math.Max(first, uidl.Count - maxMessages);

                    for (int i = uidl.Count - 1; i >= first; i--)
                    {
                        pop3Command(sr, sw, "TOP " + uidl[i][0] + " 0");
                        string subject = getMailSubject(pop3ReadLines(sr));
                        if (subject.StartsWith(subjectPrefix)) subjects.Add(subject.Substring(subjectPrefix.Length));
                    }
                    pop3Command(sr, sw, "QUIT");
                }
            }
            catch (Exception ex)
            {
                if (f != null) f.printStatus(PrintMode.Err, "メールを受信できませんでした：" + ex.Message);
                return null;
            }

            if (uidl.Count > 0) lastMessageId = uidl[uidl.Count - 1][1];
            if (f != null && uidl.Count > first) f.printStatus("新着メール" + (uidl.Count - first) + "通を確認しました。");
            return subjects;
        }

        /// <summary>
        /// Sends one POP3 command (none for the greeting) and returns the status line; a reply
        /// other than +OK, or a closed connection, throws with the server's text.
        /// </summary>
        private static string pop3Command(StreamReader sr, StreamWriter sw, string command)
        {
            if (command != null) sw.WriteLine(command);
            string res = sr.ReadLine();
            if (res == null) throw new IOException("サーバーが接続を切りました。");
            if (!res.StartsWith("+OK")) throw new IOException(res);
            return res;
        }

        /// <summary>
        /// Reads a multi-line POP3 reply up to its "." line and removes the byte-stuffed dots.
        /// </summary>
        private static List<string> pop3ReadLines(StreamReader sr)
        {
            List<string> lines = new List<string>();
            string line;
            while ((line = sr.ReadLine()) != null && line != ".")
            {
                lines.Add(line.StartsWith("..") ? line.Substring(1) : line);
            }
            return lines;
        }

        /// <summary>
        /// Subject header of a header block, unfolded and RFC 2047-decoded; "" when there is none.
        /// </summary>
        private static string getMailSubject(List<string> header)
        {
            string subject = null;
            foreach (string line in header)
            {
                if (subject == null)
                {
                    if (line.StartsWith("Subject:", StringComparison.OrdinalIgnoreCase)) subject = line.Substring(8);
                }
                else if (line.StartsWith(" ") || line.StartsWith("\t"))
                {
                    subject += line;
                }
                else break;
            }
            return subject == null ? "" : decodeMimeHeader(subject).Trim();
        }

        /// <summary>
        /// Decodes the encoded words (=?charset?B?…?= and =?charset?Q?…?=) of a header, e.g.
        /// "=?ISO-2022-JP?B?GyRCJUYlOSVIGyhC?=" gives "テスト". A word with an unknown charset
        /// stays as it is.
        /// </summary>
        private static string decodeMimeHeader(string text)
        {
            // Whitespace between two encoded words is not part of the text (RFC 2047 6.2).
            text = Regex.Replace(text, @"(\?=)\s+(=\?)", "$1$2");
            return Regex.Replace(text, @"=\?([^?*]+)(\*[^?]*)?\?([BbQq])\?([^?]*)\?=", m =>
            {
                try
                {
                    byte[] bytes;
                    if (m.Groups[3].Value == "B" || m.Groups[3].Value == "b")
                    {
                        bytes = Convert.FromBase64String(m.Groups[4].Value);
                    }
                    else
                    {
                        List<byte> q = new List<byte>();
                        string s = m.Groups[4].Value;
                        for (int i = 0; i < s.Length; i++)
                        {
                            if (s[i] == '_') q.Add((byte)' ');
                            else if (s[i] == '=' && i + 2 < s.Length) { q.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
                            else q.Add((byte)s[i]);
                        }
                        bytes = q.ToArray();
                    }
                    return Encoding.GetEncoding(m.Groups[1].Value).GetString(bytes);
                }
                catch
                {
                    return m.Value;
                }
            });
        }
    }
}
