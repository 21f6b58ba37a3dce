using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Text editing control of a grid cell that holds a whole number: only digits and a leading
    /// minus can be typed.
    /// </summary>
    public class OKIntegerEditingControl : DataGridViewTextBoxEditingControl
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            if (!char.IsControl(c) && !char.IsDigit(c) && !(c == '-' && SelectionStart == 0 && !Text.Contains("-")))
            {
                e.Handled = true;
                return;
            }
            base.OnKeyPress(e);
        }
    }
}
