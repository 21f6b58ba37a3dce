/*
 * Provides a combobox editor for relation values inside a DataGridView. The grid reads and writes
 * the control's text as the formatted value, while Value exposes the selected key, which the value
 * cell stores on commit. Every selection change marks the control changed and flags the grid's
 * current cell dirty.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using IxvoTia.OfficeKit;

namespace IxvoTia.Wo5.GUITools {
	/// <summary>Custom Editing control for relations in the <see cref="FilterEditorGUI"/> control.</summary>
	internal sealed class FilterGUI_RelationEditingControl : OKCombobox, IDataGridViewEditingControl {
		#region IDataGridViewEditingControl Member
		private DataGridView _EditingControlDataGridView;
		private int _EditingControlRowIndex;
		private bool _EditingControlValueChanged;

		/// <summary>Create a new FilterGUI_RelationEditingControl.</summary>
		public FilterGUI_RelationEditingControl() : base() {
			ShowEditButton = false;
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
			this.Font = dataGridViewCellStyle.Font;
			this.BackColor = dataGridViewCellStyle.BackColor;
			this.ForeColor = dataGridViewCellStyle.ForeColor;
		}

		public DataGridView EditingControlDataGridView {
			get {
				return _EditingControlDataGridView;
			}
			set {
				_EditingControlDataGridView = value;
			}
		}

		public object EditingControlFormattedValue {
			get {
				return Text;
			}
			set {
				string NewText = value as string;
				if (NewText != null) {
					this.Text = NewText;
					// If the text read back differs from the one assigned, ignoring case, the
					// selection is cleared so Value does not keep the old key.
					if (string.Compare(NewText, Text, true, System.Globalization.CultureInfo.CurrentCulture) != 0) {
						SelectedIndex = -1;
					}
				}
			}
		}

		public int EditingControlRowIndex {
			get {
				return _EditingControlRowIndex;
			}
			set {
				_EditingControlRowIndex = value;
			}
		}

		public bool EditingControlValueChanged {
			get {
				return _EditingControlValueChanged;
			}
			set {
				_EditingControlValueChanged = value;
			}
		}

		public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey) {
			// Paging, Home, End and the arrow keys stay in the combobox. Every other key is left
			// to the grid.
			switch (key & Keys.KeyCode) {
				case Keys.Prior:
				case Keys.Next:
				case Keys.End:
				case Keys.Home:
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					return true;
				default:
					return false;
			}
		}

		public Cursor EditingPanelCursor {
			get {
				return Cursors.Default;
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) {
			return EditingControlFormattedValue;
		}

		public void PrepareEditingControlForEdit(bool selectAll) {
			//empty
		}

		public bool RepositionEditingControlOnValueChange {
			get {
				return false;
			}
		}
		#endregion

		protected override void OnSelectedValueChanged(EventArgs e) {
			_EditingControlValueChanged = true;
			// This relies on EditingControlDataGridView having been assigned before any selection
			// change.
			EditingControlDataGridView.NotifyCurrentCellDirty(true);
			base.OnSelectedValueChanged(e);
		}

		/// <summary>
		/// Hides the inherited Value and maps it to SelectedValue, the ValueMember column of the
		/// bound parent table.
		/// </summary>
		public new Object Value {
			get {
				return base.SelectedValue;
			}
			set {
				base.SelectedValue = value;
			}
		}
	}
}
