/*
 * Provides a value cell for the filter editor whose value type and editor change from row to row.
 * ValueType is derived from the row's type-source cell, which holds either a Type or a condition
 * object. EditType picks an editing control from that type, or the relation combobox when the
 * row's relation-source cell selects a DataRelation. GetValueRelation finds that relation by
 * matching the relation cell's displayed text against the "Disp" column of the bound table and
 * reading its "R" column. For relation rows, stored keys are displayed as the parent row's
 * "Bezeichnung" text, and on commit the selected key is stored in place of the text. Date offsets
 * are likewise stored as objects.
 */
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System;

namespace IxvoTia.Wo5.GUITools {
	/// <summary>A DataGridViewCell for the Value Column in the <see cref="FilterEditorGUI"/> component.</summary>
	internal sealed class FilterEditorGUI_DataGridViewValueCell : DataGridViewTextBoxCell {
		/// <summary>The Columnname of the relation source to a user friendly display.</summary>
		const string RelationDisplayMember = "Bezeichnung";

		/// <summary>Creates a new FilterEditorGUI_DataGridViewValueCell.</summary>
		public FilterEditorGUI_DataGridViewValueCell()
			: base() {
		}

		/// <summary>
		/// The relation combobox is rebound before base initialization, so the base sets its text
		/// against the new list.
		/// </summary>
		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
			if (DataGridView.EditingControl is FilterGUI_RelationEditingControl) {
				FilterGUI_RelationEditingControl ctl = (FilterGUI_RelationEditingControl)DataGridView.EditingControl;

				//Get values
				DataRelation rel = GetValueRelation();

				//Set initial values
				ctl.DataSource = null;
				// Clearing all three members first means the new ValueMember is never checked
				// against the previous table.
				ctl.ValueMember = null;
				ctl.DisplayMember = null;

				ctl.ValueMember = rel.ParentColumns[0].ColumnName;
				ctl.DisplayMember = RelationDisplayMember;
				ctl.DataSource = rel.ParentTable;
			}
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			// After base initialization, the cell value is converted to ValueType. For example,
			// "42" with an Int32 type becomes 42 and is pushed into the editor. If the conversion
			// fails, o stays null.
			Type t = this.ValueType;
			object o;
			try {
				if (t == typeof(OfficeKit.DateOffset) && Value is string) {
					o = OfficeKit.DateOffset.Parse((string)Value);
				} else if (t == typeof(OfficeKit.DateOffsetExtra) && Value is string) {
					o = OfficeKit.DateOffsetExtra.Parse((string)Value);
				} else {
					o = Convert.ChangeType(Value, t);
				}
			} catch {
				o = null;
			}
			if (o != null) {
				try {
					// The property is looked up by name on whichever editor type is in use. Any
					// failure is swallowed, and the editor keeps what base initialization set.
					this.EditType.GetProperty("EditingControlFormattedValue").SetValue(this.DataGridView.EditingControl, o, null);
				} catch { }
			} else {
				((IDataGridViewEditingControl)this.DataGridView.EditingControl).EditingControlValueChanged = true;
				// When the value cannot be converted, the editor is marked changed and the cell
				// dirty, so the edit is committed through ParseFormattedValue.
				this.DataGridView.NotifyCurrentCellDirty(true);
			}
		}

		/// <summary>
		/// Swaps committed display text for the underlying object. For example, if the combobox
		/// shows "Alpha" for key 3 and value is "Alpha", the cell stores 3.
		/// </summary>
		protected override bool SetValue(int rowIndex, object value) {
			if (DataGridView != null) {
				if (DataGridView.EditingControl is FilterGUI_RelationEditingControl) {
					FilterGUI_RelationEditingControl ECTL = ((FilterGUI_RelationEditingControl)(DataGridView.EditingControl));
					if (ECTL.Text.Equals(value)) {
						return base.SetValue(rowIndex, ECTL.Value);
					}
				} else if (DataGridView.EditingControl is OKDateOffsetEditingControl) {
					OKDateOffsetEditingControl ECTL = ((OKDateOffsetEditingControl)(DataGridView.EditingControl));
					// The DateOffset object is stored only when its string form equals the
					// committed text.
					if (ECTL.DateOffset_Value != null && ECTL.DateOffset_Value.ToString().Equals(value)) {
						return base.SetValue(rowIndex, ECTL.DateOffset_Value);
					}
				}
			}
			return base.SetValue(rowIndex, value);
		}

		/// <summary>
		/// This is the reverse of SetValue. A relation key is shown as its display text, and a
		/// non-empty string in a date-offset cell is parsed into a DateOffset before base
		/// formatting.
		/// </summary>
		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context) {
			Type t = EditType;
			object OA = value;
			if (t == typeof(FilterGUI_RelationEditingControl)) {
				OA = GetDisplayValueFor(value);
			} else if (t == typeof(OKDateOffsetEditingControl)) {
				if (value is string && !String.IsNullOrEmpty((string)value)) {
					OA = OfficeKit.DateOffset.Parse((string)value);
				}
			}
			return base.GetFormattedValue(OA, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
		}

		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter) {
			// Empty text in a non-string cell becomes DBNull rather than failing conversion. The
			// test compares by reference, so it matches only the shared empty-string instance.
			if (ReferenceEquals(formattedValue, string.Empty) && ValueType != typeof(string)) {
				return DBNull.Value;
			}
			if (formattedValue == null) {
				return DBNull.Value;
			}
			return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
		}

		/// <summary>
		/// Returns the value unchanged when there is no relation, no matching row, or the
		/// conversion throws.
		/// </summary>
		private object GetDisplayValueFor(object value) {
			DataRelation rel = GetValueRelation();
			if (rel != null) {
				Type c = rel.ParentColumns[0].DataType;
				try {
					// Looks up the first current row whose key equals the converted value. If
					// conversion throws, the raw value is shown instead.
					object key = Convert.ChangeType(value, c);
					foreach (DataRow Zeile in rel.ParentTable.Rows) {
						// Deleted rows are skipped because reading their current values throws.
						if (Zeile.RowState != DataRowState.Deleted && key.Equals(Zeile[rel.ParentColumns[0]])) {
							return Zeile[RelationDisplayMember];
						}
					}
				} catch { }
			}
			return value;
		}

		/// <summary>
		/// Lets editors that implement IEditingControlDetaching close their popups before the base
		/// detaches the control.
		/// </summary>
		public override void DetachEditingControl() {
			if (DataGridView != null) {
				if (DataGridView.EditingControl is IEditingControlDetaching) {
					((IEditingControlDetaching)DataGridView.EditingControl).Detach();
				}
			}
			base.DetachEditingControl();
		}

		/// <summary>
		/// A relation always wins. A DBNull type gives no editor at all. The object check must come
		/// before the IsAssignableFrom tests, because object is assignable from DateTime and every
		/// other type.
		/// </summary>
		public override Type EditType {
			get {
				if (GetValueRelation() == null) {
					Type VT = this.ValueType;
					if (VT == typeof(DBNull)) {
						return null;
					} else if (VT == typeof(object)) {
						return typeof(FilterGUI_TextBoxEditingControl);
					} else if (VT.IsAssignableFrom(typeof(DateTime))) {
						return typeof(OKDateEditingControl);
					} else if (VT.IsAssignableFrom(typeof(OfficeKit.DateOffset)) || VT.IsAssignableFrom(typeof(OfficeKit.DateOffsetExtra))) {
						return typeof(OKDateOffsetEditingControl);
					} else if (VT.IsAssignableFrom(typeof(System.Int32))) {
						return typeof(OKIntegerEditingControl);
					} else {
						return typeof(FilterGUI_TextBoxEditingControl);
					}
				} else {
					return typeof(FilterGUI_RelationEditingControl);
				}
			}
		}

		/// <summary>
		/// Returns null for header rows, when there is no relation column, BindingSource or table,
		/// or when no row matches.
		/// </summary>
		private DataRelation GetValueRelation() {
			if (this.RowIndex < 0) {
				return null;
			}
			DataGridViewComboBoxColumn ValueRelationColumn = ((FilterEditorGUI_DataGridViewValueColumn)this.OwningColumn).RelationSourceColumn;
			if (ValueRelationColumn == null) {
				return null;
			}
			BindingSource BSRelationen = ValueRelationColumn.DataSource as BindingSource;
			if (BSRelationen == null) {
				return null;
			}
			DataTable TRelationen = DataTableInBindingSourceTools.GetAttachedDataTable(BSRelationen);
			if (TRelationen == null) {
				return null;
			}

			// If the relation cell displays X, the filter is [Disp] = 'X' and the first matching
			// row's "R" value is used.
			string Filter = string.Format("[{0}] = '{1}'", "Disp", ((DataGridViewComboBoxCell)(DataGridView[ValueRelationColumn.Index, this.RowIndex])).FormattedValue);
			DataRow[] Zeilen = TRelationen.Select(Filter);

			if (Zeilen.Length > 0) {
				return Zeilen[0]["R"] as DataRelation;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Header rows use the base type. A Type that GetSqlConditionTypes resolves with a
		/// parameter yields that parameter type, or the relation-source type when the parameter is
		/// null. A Type matched only by the single-out overload yields DBNull. Any other Type is
		/// returned as is. For a non-Type object, the base chain is searched for
		/// SqlCondition&lt;,&gt;; a class deriving from SqlCondition&lt;A,int&gt; would yield int.
		/// </summary>
		public override Type ValueType {
			get {
				if (this.RowIndex < 0) {
					return base.ValueType;
				}
				FilterEditorGUI_DataGridViewValueColumn ctl = this.OwningColumn as FilterEditorGUI_DataGridViewValueColumn;
				if (ctl != null && ctl.TypeSourceColumn != null) {
					object ztyp = DataGridView[ctl.TypeSourceColumn.Index, this.RowIndex].Value;
					if (ztyp is Type) {
						Type baseType;
						Type parameterType;
						if (OfficeKit.Data.Conditions.SqlConditionAnalysis.GetSqlConditionTypes((Type)ztyp, out baseType, out parameterType)) {
							if (parameterType == null) {
								return GetValueTypeFromRelationSource();
							} else {
								return parameterType;
							}
						} else if (OfficeKit.Data.Conditions.SqlConditionAnalysis.GetSqlConditionTypes((Type)ztyp, out baseType)) {
							return typeof(DBNull);
						} else {
							return (Type)ztyp;
						}
					} else if (ztyp != null) {
						Type t;
						for (t = ztyp.GetType(); t != null; t = t.BaseType) {
							if (t.IsGenericType && typeof(OfficeKit.Data.Conditions.SqlCondition<,>) == t.GetGenericTypeDefinition()) {
								return t.GetGenericArguments()[1];
							}
						}
					}
				}
				return base.ValueType;
			}
		}

		/// <summary>
		/// Walks the base chain of the relation cell's value for SqlConditionObject&lt;&gt;. If the
		/// type argument is still an open generic parameter, the search stops and the base type is
		/// used.
		/// </summary>
		private Type GetValueTypeFromRelationSource() {
			DataGridViewComboBoxColumn relSource = ((FilterEditorGUI_DataGridViewValueColumn)(this.OwningColumn)).RelationSourceColumn;
			if (relSource != null) {
				object relSourceCell = DataGridView[relSource.Index, this.RowIndex].Value;
				if (relSourceCell is OfficeKit.Data.Conditions.SqlConditionObject) {
					Type t;
					for (t = relSourceCell.GetType(); t != null; t = t.BaseType) {
						if (t.IsGenericType && typeof(OfficeKit.Data.Conditions.SqlConditionObject<>) == t.GetGenericTypeDefinition()) {
							Type gta = t.GetGenericArguments()[0];
							if (gta.IsGenericParameter) {
								break;
							}
							return gta;
						}
					}
				}
			}
			return base.ValueType;
		}

		/// <summary>
		/// New rows start with null instead of the base default.
		/// </summary>
		public override object DefaultNewRowValue {
			get {
				return null;
			}
		}

		public override Rectangle PositionEditingPanel(Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow) {
			//Hack for GTK. Workaround for GTK initialization bug that makes this cell empty and transparent at first EditingControl panel launch.
			cellStyle.BackColor = Color.White;
			return base.PositionEditingPanel(cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);
		}
	}
}
