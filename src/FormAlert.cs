using System.Windows.Forms;
namespace CheckStock { public class FormAlert : Form { public void showWindow(string msg) { } } }
