/*
 * Provides a DateOffset box that serves as a DataGridView editor. The formatted value is the
 * string form of DateOffset_Value, and setting it accepts either a parseable string or a
 * DateOffset object. Every text change marks the control changed and flags the grid's current cell
 * dirty. Detach closes the date popup menu and is called by the value cell before the editor is
 * detached.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using IxvoTia.OfficeKit;

namespace IxvoTia.Wo5.GUITools {
	/// <summary>A DataGridViewEditingControlfor DateOffsets.</summary>
	public class OKDateOffsetEditingControl : OKDateOffsetBox, IDataGridViewEditingControl, IEditingControlDetaching {
		private DataGridView dataGridView;
		private bool valueChanged;
		private int rowIndex;

		public OKDateOffsetEditingControl() {
		}

		public object EditingControlFormattedValue {
			get {
				OfficeKit.DateOffset X = DateOffset_Value;
				if (X != null) {
					return X.ToString();
				} else {
					return string.Empty;
				}
			}
			// Null, empty strings and non-string values fall to the cast. For example, "" yields
			// null and clears the offset, while a DateOffset object is taken directly.
			set {
				string s = value as string;
				if (!string.IsNullOrEmpty(s)) {
					DateOffset_Value = OfficeKit.DateOffset.Parse(s);
				} else {
					DateOffset_Value = value as OfficeKit.DateOffset;
				}
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) {
			return EditingControlFormattedValue;
		}


		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
			this.Font = dataGridViewCellStyle.Font;
			try {
				this.ForeColor = dataGridViewCellStyle.ForeColor;
				this.BackColor = dataGridViewCellStyle.BackColor;
			} catch {
				//Do nothing if the transmitted colors make difficulties
			}
		}

		public int EditingControlRowIndex {
			get {
				return rowIndex;
			}
			set {
				rowIndex = value;
			}
		}

		/// <summary>
		/// Up/Left and Down/Right stay in the box while text is selected or the caret can still
		/// move that way. For example, with the caret at 0, nothing selected and the grid wanting
		/// the key, Left returns false and the grid moves to the previous cell.
		/// </summary>
		public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey) {
			bool result = false;
			switch (key & Keys.KeyCode) {
				case Keys.Left:
				case Keys.Up:
					result = (this.SelectionStart != 0) || (SelectionLength != 0) || !dataGridViewWantsInputKey;
					break;
				case Keys.Right:
				case Keys.Down:
					result = (this.SelectionStart != Text.Length) || (SelectionLength != 0) || !dataGridViewWantsInputKey;
					break;
				case Keys.Prior:
				case Keys.Next:
				case Keys.End:
				case Keys.Home:
					result = true;
					break;
				default:
					result = false;
					break;
			}
			return result;
		}

		public void PrepareEditingControlForEdit(bool selectAll) {
		}

		public bool RepositionEditingControlOnValueChange {
			get {
				return false;
			}
		}

		public DataGridView EditingControlDataGridView {
			get {
				return dataGridView;
			}
			set {
				dataGridView = value;
			}
		}

		public bool EditingControlValueChanged {
			get {
				return valueChanged;
			}
			set {
				valueChanged = value;
			}
		}

		public Cursor EditingPanelCursor {
			get {
				return base.Cursor;
			}
		}

		protected override void OnTextChanged(EventArgs e) {
			this.valueChanged = true;
			// This relies on the grid having been assigned before the text first changes.
			this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
			base.OnTextChanged(e);
		}

		public void Detach() {
			// Closes the date popup so it does not stay open after the editor leaves the cell.
			ContextMenuDate.Close(ToolStripDropDownCloseReason.CloseCalled);
		}
	}
}
