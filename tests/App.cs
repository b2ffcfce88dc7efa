using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace CheckStock.Tests
{
    /// <summary>
    /// Starts Form1 as Main does, in a fresh working folder, and drives it: message boxes are
    /// answered with Answer and their texts kept in Messages; private members are reached by name.
    /// </summary>
    public static class App
    {
        public static readonly List<string> Messages = new List<string>();
        public static DialogResult Answer = DialogResult.OK;
        /// <summary>Answers for the next message boxes in turn; Answer for any box after them.</summary>
        static readonly Queue<DialogResult> Answers = new Queue<DialogResult>();
        static System.Windows.Forms.Timer boxCloser;
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>A new empty working folder as the current directory.</summary>
        public static string workFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A working folder used before: its settings file is there, so the start takes no
        /// first-use path (that one starts monitoring at once).
        /// </summary>
        public static void usedFolder(Config cfg = null)
        {
            workFolder();
            Directory.CreateDirectory("data");
            Config.WriteFile("data/CheckStock.xml", cfg ?? new Config());
        }

        public static Form1 start(params string[] args)
        {
            Site.Start();
            Messages.Clear();
            Answers.Clear();
            Answer = DialogResult.OK;
            if (boxCloser == null)
            {
                boxCloser = new System.Windows.Forms.Timer();
                boxCloser.Interval = 100;
                boxCloser.Tick += (s, e) => closeBoxes();
                boxCloser.Start();
            }
            Form1 f = new Form1(args);
            f.Show();
            pump(1500);
            return f;
        }

        /// <summary>Answers the next message boxes with seq in turn, and any box after them with then.</summary>
        public static void answers(DialogResult then, params DialogResult[] seq)
        {
            Answers.Clear();
            foreach (DialogResult r in seq) Answers.Enqueue(r);
            Answer = then;
        }

        internal static void closeBoxes()
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
            {
                if (box.GetType().Name != "MessageBoxForm") continue;
                Messages.Add((string)box.GetType().GetField("msgbox_text", All).GetValue(box));
                box.DialogResult = Answers.Count > 0 ? Answers.Dequeue() : Answer;
                box.Close();
            }
        }

        /// <summary>The status list's lines.</summary>
        public static string status(Form1 f)
        {
            return string.Join("\n", get<ListBox>(f, "lbStatus").Items.Cast<object>());
        }

        /// <summary>The text FormAlert shows.</summary>
        public static string alertText(Form1 f)
        {
            return get<TextBox>(f.FrmAlert, "tbMsg").Text;
        }

        /// <summary>
        /// Puts stubs/ on PATH, so pages opened in Internet Explorer go to the IExplore stand-in,
        /// which lists them in ie.log of the working folder.
        /// </summary>
        public static string ieLog()
        {
            string stubs = Path.Combine(Site.Root, "stubs");
            string path = Environment.GetEnvironmentVariable("PATH");
            if (!path.StartsWith(stubs + ":")) Environment.SetEnvironmentVariable("PATH", stubs + ":" + path);
            string log = Path.GetFullPath("ie.log");
            Environment.SetEnvironmentVariable("IEXPLORE_LOG", log);
            return log;
        }

        /// <summary>Runs the message loop for a while, so timers and posted work happen.</summary>
        public static void pump(int ms = 300)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static object call(object target, string name, params object[] args)
        {
            Type t = target as Type ?? target.GetType();
            foreach (MethodInfo m in t.GetMethods(All))
            {
                if (m.Name == name && m.GetParameters().Length == args.Length)
                {
                    try { return m.Invoke(target is Type ? null : target, args); }
                    catch (TargetInvocationException e) { throw e.InnerException; }
                }
            }
            throw new MissingMethodException(t.Name, name);
        }

        public static T get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, All).GetValue(target);
        }

        public static void set(object target, string name, object value)
        {
            target.GetType().GetField(name, All).SetValue(target, value);
        }

        public static void click(Form1 f, string button)
        {
            get<Button>(f, button).PerformClick();
            pump();
        }
    }
}
