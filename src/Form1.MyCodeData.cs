/*
 * Opens a chosen HTML report from the working directory's report folder in Internet Explorer, then
 * resets the command box to index 0. MyCodeData keeps one code string in a text file under the
 * common application data folder. Reads and writes both take a named mutex, so other processes
 * that open the same mutex name are serialized with this one. Loading rereads the file only when
 * its last-write time has changed, and saving skips the write when the code equals the cached
 * value. IfisData is a serializable record holding a code, a name, a weather value and a closing
 * day.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Diagnostics;


namespace CheckStock
{
	public partial class Form1 : System.Windows.Forms.Form
	{


		private void cbbxCommand_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string rootDir = System.IO.Directory.GetCurrentDirectory();
			string reportFileName = "";

			// Indices 1 to 10 each map to one report file, while index 0 leaves the name empty and
			// opens nothing.
			if(cbbxCommand.SelectedIndex==1)
				reportFileName = rootDir + "/report/rep_newreg.html";
			if(cbbxCommand.SelectedIndex==2)
				reportFileName = rootDir + "/report/rep_emerging.html";
			if(cbbxCommand.SelectedIndex==3)
				reportFileName = rootDir + "/report/rep_emerging1.html";
			if(cbbxCommand.SelectedIndex==4)
				reportFileName = rootDir + "/report/rep_emerging2.html";
			if(cbbxCommand.SelectedIndex==5)
				reportFileName = rootDir + "/report/rep_emerging3.html";
			if(cbbxCommand.SelectedIndex==6)
				reportFileName = rootDir + "/report/rep_emerging4.html";
			if(cbbxCommand.SelectedIndex==7)
				reportFileName = rootDir + "/report/rep_emerging5.html";
			if(cbbxCommand.SelectedIndex==8)
				reportFileName = rootDir + "/report/rep_technique.html";
			if(cbbxCommand.SelectedIndex==9)
				reportFileName = rootDir + "/report/rep_reach.html";
			if(cbbxCommand.SelectedIndex==10)
				reportFileName = rootDir + "/report/rep_backtest.html";

			if(0<cbbxCommand.SelectedIndex)
			{
				if(File.Exists(reportFileName)==false)
					printStatus(PrintMode.ErrMsgBox, "最新のファイルがありませんでした。");
				else
					Process.Start("IExplore.exe", "file://" + reportFileName);
			}

			// Resetting to 0 lets the same report be chosen again; the reset raises this event
			// once more with index 0, which does nothing.
			cbbxCommand.SelectedIndex=0;
		}

		static bool		isFirst = true;
		static string FirstDouiCodeForToku = "";

		public class MyCodeData
		{
			private static Mutex MtxMyCodeData      = new Mutex(false, "mycode");
			private static string sakoPath 			= Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/HpData/";
			public static readonly string dbFname	= sakoPath + "mycode.txt";

			public string MyCode = "";
			private DateTime DtMyCodeData_LastWriteTime = DateTime.MinValue;

			/// <summary>
			/// Returns true only when the file's time differs from the one kept at the last read,
			/// and the first call compares against DateTime.MinValue. dtSaved receives the file
			/// time whenever the file exists, even if nothing was reloaded.
			/// </summary>
			public bool loadMyCodeDataWhenChanged(ref DateTime dtSaved)
			{
				bool res = false;
				if(!Tool.mutexWaitOne(ref MtxMyCodeData))
					return res;
				try
				{
					if(File.Exists(dbFname))
					{
						dtSaved = File.GetLastWriteTime(dbFname);
						if(dtSaved != DtMyCodeData_LastWriteTime)
						{
							System.IO.StreamReader sr = null;
							try
							{
								sr = new System.IO.StreamReader(dbFname);
								// Only the first line is kept, and an empty file yields null.
								MyCode = sr.ReadLine();
								sr.Close();
							}
							catch
							{
								if(sr != null)
									sr.Close();
							}
							DtMyCodeData_LastWriteTime = dtSaved;
							res = true;
						}
					}
				}
				finally
				{
					MtxMyCodeData.ReleaseMutex();
				}
				return res;
			}

			public void saveMyCodeData(string myCode)
			{
				// This check runs before the mutex is taken and compares against this instance's
				// cached value only.
				if(MyCode == myCode)
					return;
				if(!Tool.mutexWaitOne(ref MtxMyCodeData))
					return;
				try
				{
					System.IO.StreamWriter sw = null;
					try
					{
						// The false argument truncates the file, so the previous code is replaced.
						sw = new System.IO.StreamWriter(dbFname, false);
						sw.WriteLine(myCode);
						sw.Close();
					}
					catch
					{
						if(sw != null)
							sw.Close();
						return;
					}
					// MyCode is updated only after a successful write, so a later save of the same
					// code is skipped.
					MyCode = myCode;
				}
				finally
				{
					MtxMyCodeData.ReleaseMutex();
				}
			}
		}

		private static Mutex		MxProcList = new Mutex();
		private static string		FirstDouiCode = "";
	}

	[Serializable]
	public class IfisData
	{
		public string		sCode = "";
		public string		sName = "";
        public int          ifisWeather = -1;
        public DateTime		closingDay = DateTime.MinValue;
	}
}
