using System;
using System.Collections.Generic;
using System.IO;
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

        public static Form1 start(params string[] args)
        {
            Site.Start();
            Messages.Clear();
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

        static void closeBoxes()
        {
            foreach (Form box in new List<Form>(Application.OpenForms.Cast()))
            {
                if (box.GetType().Name != "MessageBoxForm") continue;
                Messages.Add((string)box.GetType().GetField("msgbox_text", All).GetValue(box));
                box.DialogResult = Answer;
                box.Close();
            }
        }

        static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form f in forms) yield return f;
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
