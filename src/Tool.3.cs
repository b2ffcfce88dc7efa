using System;
using System.Collections;

namespace CheckStock
{
    public static partial class Tool
    {
        public static bool sendMail(string host, int port, bool startTls, bool auth, string account, string password, bool isHtml, string from, string to, string subject, string body, string attachedFile, out string err) { throw new NotImplementedException(); }
        public static ArrayList receiveMailCommand(string host, int port, bool ssl, string account, string password, int maxMessages, string subjectPrefix, ref string lastMessageId, Form1 f) { throw new NotImplementedException(); }
    }
}
