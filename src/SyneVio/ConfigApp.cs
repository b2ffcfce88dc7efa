/*
 * Holds per-machine application settings and stores them as XML through XmlSerializer, so every
 * public field is written and read back by name. ReadFile returns a loaded instance, or a fresh
 * one when the file is missing or unreadable, and then raises ver to at least 1. WriteFile stores
 * an instance and marks the file hidden. Callers read, change fields and write back, in that
 * order.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace SyneVio {
	public class ConfigApp {	// アプリケーションの環境設定を保持するクラス
		public int ver;
		public int swVer;
		public long _fsize;
		public ulong _fsum;
		/// <summary>
		/// These initializers run on every construction, including deserialization before stored
		/// values overwrite them, so firstUsed and userId take the current time only when the file
		/// lacks them.
		/// </summary>
		public DateTime firstUsed=DateTime.Now;
		public string lcsKey="";
		public string userId=DateTime.Now.ToString("yyyyMMddHHmmssfff");
		public string _agreement="";
		public string _relNote="";

		/// <summary>
		/// XML形式で設定ファイルに書き込む
		/// </summary>
		/// <param name="xmlPath">書き込むファイルのパス</param>
		/// <param name="cfg">保存する内容を持ったConfigオブジェクト</param>
		public static bool WriteFile(string xmlPath, ConfigApp cfg) {
			// The file is hidden after writing. The read-only and hidden flags are cleared
			// first, or the rewrite can fail.
			System.IO.StreamWriter sr=null;
			try {
				if (System.IO.File.Exists(xmlPath)) {
					FileInfo fi=new FileInfo(xmlPath);	// ファイルの読み取り専用を解除する
					fi.Attributes=(fi.Attributes&~(FileAttributes.ReadOnly|FileAttributes.Hidden));
				}
				XmlSerializer serializer=new XmlSerializer(typeof(ConfigApp));
				sr=new System.IO.StreamWriter(xmlPath);
				serializer.Serialize(sr, cfg);
				sr.Close();
				sr=null;
				if (System.IO.File.Exists(xmlPath)) {
					FileInfo fi=new FileInfo(xmlPath);	// ファイルを隠し属性に設定する
					fi.Attributes=(fi.Attributes|FileAttributes.Hidden);
				}
				return true;
			} catch (System.Exception e) {
				MessageBox.Show(e.ToString()+":設定ファイルの書き込みが出来ません。", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				if (sr != null) sr.Close();
				// Deletes the partly written file on failure, so the next ReadFile starts from
				// defaults.
				System.IO.File.Delete(xmlPath);
				return false;
			}
		}

		/// <summary>
		/// xmlファイルから、設定を読み込む
		/// </summary>
		/// <param name="xmlPath">設定ファイルのパス</param>
		public static ConfigApp ReadFile(string xmlPath) {
			ConfigApp cfg=new ConfigApp();
			if (!File.Exists(xmlPath)) {
				// Only a missing file stamps swVer with the running version; a corrupt file falls
				// back to swVer 0.
				cfg.swVer=SyneVio.Version;
			} else {
				FileStream sr=null;
				try {
					XmlSerializer serializer=new XmlSerializer(typeof(ConfigApp));
					sr=new FileStream(xmlPath, FileMode.Open, FileAccess.Read);    //ファイルを開く
					cfg=new ConfigApp();
					cfg=(ConfigApp)serializer.Deserialize(sr);
					sr.Close();
					sr=null;
				} catch {
					if (sr != null) sr.Close();
					cfg=new ConfigApp();
				}
			}
			// A ver of 0 becomes 1 with firstUsed untouched, while a negative ver also becomes 1
			// but moves firstUsed ten days ahead.
			int oldVer=1;	// バージョンアップ処理
			if (cfg.ver==0)
				cfg.ver=oldVer;
			else if (cfg.ver<oldVer) {
				cfg.ver=oldVer;
				cfg.firstUsed=DateTime.Now.AddDays(10);	// 新しいライセンスキーを考慮して、１０日分追加する
			}
			return cfg;
		}
	}
}
