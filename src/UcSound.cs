using System.Windows.Forms;
namespace HpAnd2Ch { public class UcSound : UserControl { public TextBox tbWavPath = new TextBox(); public void playSound() { } } }
