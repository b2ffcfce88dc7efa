using System.Windows.Forms;
namespace CheckStock { public class MailSetting : Form { public Config Cfg; public string checkMailSettings() { return null; } public string checkPopSettings() { return null; } } }
