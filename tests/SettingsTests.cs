/*
 * Tests the settings layer against real files in fresh temporary folders: config write and
 * read-back, recovery from a leftover .bak, rollback and reporting when a write fails, defaults
 * for absent or broken files, keyed password encryption, trial-file rules, license checks and key
 * validation, and the report window's URL templating. The failing-write test depends on
 * App.Messages and App.closeBoxes. The license test works on the file at SyneVio.getSettingPath
 * rather than a temporary one, so what it writes stays after the test.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CheckStock;
using SyneVio;
using Xunit;

namespace CheckStock.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Makes a new GUID-named folder under the temp path on each call so tests never share
        /// files; only the folder is created, not the file.
        /// </summary>
        static string tempFile(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "cs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        [Fact]
        public void configWrittenIsReadBackAndAnInterruptedWriteBakWins()
        {
            string path = tempFile("CheckStock.xml");
            Config cfg = new Config();
            cfg.mailTo = "me@localhost";
            cfg.smtpPort = 2525;
            cfg.smtpPwEncrypt = PasswordEncoder.Encrypt("secret", "PASSWORD_KEY_PLACEHOLDER");
            Assert.True(Config.WriteFile(path, cfg));
            Config back = Config.ReadFile(path);
            Assert.Equal("me@localhost", back.mailTo);
            Assert.Equal(2525, back.smtpPort);
            Assert.Equal("secret", PasswordEncoder.Decrypt(back.smtpPwEncrypt, "PASSWORD_KEY_PLACEHOLDER"));

            // A write cut off after the rename leaves the good copy as .bak and a half file.
            File.Move(path, path + ".bak");
            // The truncated XML plays the half-written file; ReadFile must take the .bak instead,
            // and the next assert expects the .bak to be gone afterwards.
            File.WriteAllText(path, "<Config><mailTo>half");
            back = Config.ReadFile(path);
            Assert.Equal("me@localhost", back.mailTo);
            Assert.False(File.Exists(path + ".bak"));

            // A write that fails (the serializer refuses a type it does not know) is reported and
            // puts the file from before back.
            var closer = new Timer();
            // A WinForms timer ticks on the message loop, which a modal box keeps running, so
            // every 100 ms it calls App.closeBoxes and the error box from the failing write cannot
            // block the test.
            closer.Interval = 100;
            closer.Tick += (s, e) => App.closeBoxes();
            closer.Start();
            // Cleared so the Contains check below can only match a message raised by this write.
            App.Messages.Clear();
            Assert.False(Config.WriteFile(path, new UnknownConfig()));
            closer.Dispose();
            Assert.Contains(App.Messages, m => m.Contains("設定ファイルの書き込みが出来ません。"));
            Assert.Equal("me@localhost", Config.ReadFile(path).mailTo);
        }

        /// <summary>
        /// Adds no members; its type alone makes the XmlSerializer for Config throw, because the
        /// serializer was never told about this subclass.
        /// </summary>
        public class UnknownConfig : Config { }

        [Fact]
        public void configAbsentOrBrokenGivesDefaults()
        {
            string path = tempFile("CheckStock.xml");
            // No file exists yet, so ReadFile gives defaults: SMTP port 25.
            Assert.Equal(25, Config.ReadFile(path).smtpPort);
            File.WriteAllText(path, "not xml");
            // Unparsable content also gives defaults, here POP3 port 110.
            Assert.Equal(110, Config.ReadFile(path).pop3Port);
        }

        [Fact]
        public void passwordDecryptsOnlyWithItsKey()
        {
            byte[] enc = PasswordEncoder.Encrypt("パスワード", "PASSWORD_KEY_PLACEHOLDER");
            Assert.Equal("パスワード", PasswordEncoder.Decrypt(enc, "PASSWORD_KEY_PLACEHOLDER"));
            string other = null;
            // A wrong key may throw CryptographicException, leaving other null, or may decrypt to
            // other text; the test passes either way.
            try { other = PasswordEncoder.Decrypt(enc, "ANOTHER_KEY"); } catch (System.Security.Cryptography.CryptographicException) { }
            Assert.NotEqual("パスワード", other);
        }

        [Fact]
        public void trialFileMissingStartsNowAndOldVersionsGetTheirRule()
        {
            string path = tempFile("tsasf.xml");
            ConfigApp app = ConfigApp.ReadFile(path);
            Assert.Equal(SyneVio.SyneVio.Version, app.swVer);
            Assert.Equal(1, app.ver);
            // With no trial file, the current version, layout version 1 and a first use of now are
            // expected.
            Assert.True((DateTime.Now - app.firstUsed).TotalMinutes < 1);

            // A stored layout version below 1 is raised to 1 and the first use moves 10 days on.
            app.ver = -1;
            // Written with the plain serializer so that ReadFile's upgrade rule sees the old
            // values unchanged.
            app.firstUsed = new DateTime(2020, 1, 2);
            XmlWrite(path, app);
            ConfigApp back = ConfigApp.ReadFile(path);
            Assert.Equal(1, back.ver);
            // The old 2020 date is dropped: first use becomes now plus 10 days, within a minute.
            Assert.True(Math.Abs((back.firstUsed - DateTime.Now.AddDays(10)).TotalMinutes) < 1);
        }

        static void XmlWrite(string path, ConfigApp app)
        {
            using (var sw = new StreamWriter(path))
                new System.Xml.Serialization.XmlSerializer(typeof(ConfigApp)).Serialize(sw, app);
        }

        [Fact]
        public void checkLicenseRecordsFirstUseAndKeepsIt()
        {
            ConfigApp app = null;
            TimeSpan span = TimeSpan.Zero;
            // A null app is filled in, and the first use is stored together with the version and
            // the agreement text.
            Assert.True(SyneVio.SyneVio.checkLicense(SyneVio.SyneVio.Version, "agreement", ref app, ref span));
            ConfigApp stored = ConfigApp.ReadFile(SyneVio.SyneVio.getSettingPath());
            Assert.Equal(app.firstUsed, stored.firstUsed);
            Assert.Equal(SyneVio.SyneVio.Version, stored.swVer);
            Assert.Equal("agreement", stored._agreement);

            ConfigApp again = null;
            // A null agreement on a later call keeps the stored first use.
            Assert.True(SyneVio.SyneVio.checkLicense(SyneVio.SyneVio.Version, null, ref again, ref span));
            Assert.Equal(stored.firstUsed, again.firstUsed);
            Assert.True(span >= TimeSpan.Zero);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("3579010100100")]      // 13 digits
        [InlineData("1234010100100 ")]     // wrong prefix
        [InlineData("35790101001004")]     // check digits off by one
        [InlineData("3579ab0100100x")]     // not digits
        public void malformedLicenseKeysAreRefused(string key)
        {
            Assert.Equal(0, SyneVio.SyneVio.isGoodRLicenseKey(key));
        }

        [Fact]
        public void reportWindowFillsCodeNameAndMarketIntoItsUrls()
        {
            using (FormMsg msg = new FormMsg())
            {
                // %CODE%, %MKT% and %NAME% are placeholders; the name is URL-encoded, so its space
                // becomes "+".
                msg.tbUrl1.Text = "http://q.example/?c=%CODE%.%MKT%&n=%NAME%";
                msg.tbUrl2.Text = "http://k.example/%CODE%";
                msg.setCode("7203", "トヨタ 自動車", "東証ＪＱ", "");
                // url1 and url2 are private, so they are read through reflection.
                string url1 = (string)typeof(FormMsg).GetField("url1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(msg);
                Assert.Equal("http://q.example/?c=7203.q&n=" + System.Web.HttpUtility.UrlEncode("トヨタ 自動車"), url1);
                msg.setCode("6758", "ソニー", "東証１部", "");
                Assert.Equal("http://k.example/6758", (string)typeof(FormMsg).GetField("url2", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(msg));
                // Market "東証１部" is expected to give "t", just as "東証ＪＱ" gave "q" in url1 above.
                Assert.Equal("t", msg.market);
            }
        }
    }
}
