/*
 * Static helpers for version text, the shared settings path, file checksums and license keys.
 * checkLicense ties them together: it loads the ConfigApp, measures time since first use, warns if
 * a newer version already stamped the file, then stamps this version and writes it back.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SyneVio {
	class SyneVio {
		public static int Version=60002;
		public static int LmitDaysForUse=16;
		public static String getVersionString(int verNum) {
			// For example 60002 gives 6, "00" and "02", so "V6.00.02".
			String ver=(verNum/10000).ToString();		// 10000の位以上
			String rel=((verNum/100)%100).ToString("00");	// 100以上10000未満
			String lvl=(verNum%100).ToString("00");		// 100未満
			return "V"+ver+"."+rel+"."+lvl;
		}
		public static String getSettingPath() {
			return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)+"/tsasf.xml";
		}
		public static bool getExeInfo(String path, ref long fsize, ref ulong fsum) {
			bool ret=true;
			try {
				FileInfo info=new FileInfo(path);
				fsize=info.Length;
				FileStream fr=new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				byte[] bs=new byte[fr.Length];
				BinaryReader br=new BinaryReader(fr);
				br.Read(bs, 0, (int)fr.Length);
				fsum=0;
				// The checksum is a plain sum of all byte values. Any exception returns false,
				// possibly with fsize already updated.
				for (int i=0; i<fr.Length; i++) {
					fsum+=bs[i];
				}
				br.Close();
				fr.Close();
			} catch {
				ret=false;
			}
			return ret;
		}
		/// <summary>
		/// Returns 0 for a rejected key, 1 for an accepted one, and 2 when all three fields are 90.
		/// A key has 14 characters: a fixed prefix, two two-digit fields, a three-digit field, and
		/// a three-digit check equal to their sum mod 1000. Non-numeric parts throw and give 0.
		/// </summary>
		public static int isGoodRLicenseKey(String key) {	// 合計値判定。
			int ret=0;
			try {
				if (key==null) return 0;
				if (key.Length!=14) return 0;
				if (key.Substring(0, 4)!="3579") return 0;
				int day=System.Convert.ToInt32(key.Substring(4, 2));
				int mon=System.Convert.ToInt32(key.Substring(6, 2));
				int mny=System.Convert.ToInt32(key.Substring(8, 3));
				if (System.Convert.ToInt32(key.Substring(11, 3))!=(day+mon+mny)%1000) return 0;
				ret=1;
				if (day==90 && mon==90 && mny==90) ret=2;
			} catch {
				ret=0;
			}
			return ret;
		}
		public static bool checkLicense(int swVer, String agreement, ref ConfigApp cnfApp, ref TimeSpan timeSpanAfter1stUse) {
			bool ret=true;
			try {
				cnfApp=ConfigApp.ReadFile(getSettingPath());
				timeSpanAfter1stUse=DateTime.Now-cnfApp.firstUsed;
				if (swVer < cnfApp.swVer) {
					String msg="最新版が他のフォルダで一度利用されています。\r\n\r\nこのソフトウエアは古い可能性がありますので、\r\n起動ソフトで再起動して最新版をダウンロードしてください。";
					MessageBox.Show(msg, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				cnfApp.swVer=swVer;
				if (agreement!=null) cnfApp._agreement=agreement;
				// A failed write becomes an exception, so the shared catch reports it and returns
				// false.
				if (!ConfigApp.WriteFile(getSettingPath(), cnfApp)) throw new IOException();
			} catch {
				MessageBox.Show("設定ファイルの書き込みが出来ませんので終了します。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
				ret=false;
			}
			return ret;
		}
	}
}
