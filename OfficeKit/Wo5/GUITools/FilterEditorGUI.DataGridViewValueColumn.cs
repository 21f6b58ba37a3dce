/*
 * Defines a DataGridView column whose cells are FilterEditorGUI_DataGridViewValueCell and which
 * finds two other columns of the same grid by name: a type source, "OperationColumn" by default,
 * and a combo box relation source, "ColumnColumn" by default. Each column is looked up on first
 * read and kept in a field. The column must already belong to a grid when either property is first
 * read.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class FilterEditorGUI_DataGridViewValueColumn : DataGridViewColumn
    {
        public FilterEditorGUI_DataGridViewValueColumn()
            : base(new FilterEditorGUI_DataGridViewValueCell())
        { }


        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }

            set
            {
                // A null template skips the check and goes on to the base setter.
                if (value != null && !value.GetType().IsAssignableFrom(typeof(FilterEditorGUI_DataGridViewValueCell)))
                    throw new InvalidCastException("Must be a FilterEditorGUI_DataGridViewValueCell");
                
                base.CellTemplate = value;
            }
        }


        private FilterEditorGUI_DataGridViewValueCell MyCellTemplate
        {
            get
            {
                return this.CellTemplate as FilterEditorGUI_DataGridViewValueCell;
            }
        }


        private DataGridViewColumn _TypeSourceColumn = null;
        [Browsable(false)]
        internal DataGridViewColumn TypeSourceColumn
        {
            get
            {
                // While the cached column is still null, each read repeats the lookup. A column
                // found once stays cached even if the name changes later.
                if (_TypeSourceColumn == null && !String.IsNullOrEmpty(TypeSourceColumnName))
                {
                    _TypeSourceColumn = DataGridView.Columns[TypeSourceColumnName];
                }
                return _TypeSourceColumn;
            }
            set
            {
                _TypeSourceColumn = value;
            }
        }


        private string _TypeSourceColumnName = "OperationColumn";
        [DefaultValue("OperationColumn")]
        public string TypeSourceColumnName
        {
            get
            {
                return _TypeSourceColumnName;
            }
            set
            {
                _TypeSourceColumnName = value;
            }
        }


        private DataGridViewComboBoxColumn _RelationSourceColumn = null;
        [Browsable(false)]
        internal DataGridViewComboBoxColumn RelationSourceColumn
        {
            get
            {
                if (_RelationSourceColumn == null && !String.IsNullOrEmpty(RelationSourceColumnName))
                {
                    // The "as" cast gives null when the named column is not a combo box column, so
                    // that case reads as null, like a missing one.
                    _RelationSourceColumn = DataGridView.Columns[RelationSourceColumnName] as DataGridViewComboBoxColumn;
                }
                return _RelationSourceColumn;
            }
            set
            {
                _RelationSourceColumn = value;
            }
        }


        private string _RelationSourceColumnName = "ColumnColumn";
        [DefaultValue("ColumnColumn")]
        public string RelationSourceColumnName
        {
            get
            {
                return _RelationSourceColumnName;
            }
            set
            {
                _RelationSourceColumnName = value;
            }
        }

        /// <summary>
        /// Make copy of this column type
        /// </summary>
        public override object Clone()
        {
            // The base copy does not carry over these two settings, so the source column names are
            // copied here. This lets the clone find columns of the same names.
            FilterEditorGUI_DataGridViewValueColumn myClone = (FilterEditorGUI_DataGridViewValueColumn)base.Clone();
            myClone.RelationSourceColumnName = RelationSourceColumnName;
            myClone.TypeSourceColumnName = TypeSourceColumnName;

            return myClone;
        }
    }
}
