using System;
using System.Diagnostics;
using System.IO;

namespace CheckStock.Tests
{
    /// <summary>
    /// Starts the site stand-in (stubs/sitestub.py) once, on the pages under tests/pages, and
    /// points Tool's HTTP access at it through CHECKSTOCK_SITE.
    /// </summary>
    public static class Site
    {
        static Process server;
        public static readonly string Root = findRoot();
        public static string Pages { get { return Path.Combine(Root, "tests", "pages"); } }

        static string findRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "sitestub.py"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        public static void Start()
        {
            if (server != null) return;
            var psi = new ProcessStartInfo("python3", "\"" + Path.Combine(Root, "stubs", "sitestub.py") + "\" \"" + Pages + "\" 0");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardInput = true;   // the stand-in stops when this pipe closes with the tests
            server = Process.Start(psi);
            string port = server.StandardOutput.ReadLine();
            Environment.SetEnvironmentVariable("CHECKSTOCK_SITE", "http://127.0.0.1:" + port);
        }
    }
}
