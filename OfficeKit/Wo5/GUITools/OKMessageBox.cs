using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Message box of the OfficeKit; shows the standard Windows message box.
    /// </summary>
    public static class OKMessageBox
    {
        public static DialogResult Show(string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon)
        {
            return MessageBox.Show(Text, Caption, Buttons, Icon);
        }
    }
}
