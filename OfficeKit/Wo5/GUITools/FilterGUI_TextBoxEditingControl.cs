using System.Windows.Forms;
using System.Drawing;

namespace IxvoTia.Wo5.GUITools {
	/// <summary>Custom Editor because of Backcolor.</summary>
	internal sealed class FilterGUI_TextBoxEditingControl : DataGridViewTextBoxEditingControl {
		/// <summary>
		/// Forcing white before the base call makes the editor take on that colour too.
		/// </summary>
		public override void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
			//Hack for GTK. Workaround for GTK initialization bug that makes this cell trunsparent at first EditingControl panel launch.
			dataGridViewCellStyle.BackColor = Color.White;
			base.ApplyCellStyleToEditingControl(dataGridViewCellStyle);
		}
	}
}
