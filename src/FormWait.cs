using System.Windows.Forms;
namespace CheckStock { public class FormWait : Form { } }
