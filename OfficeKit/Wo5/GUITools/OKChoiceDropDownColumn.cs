/*
 * Combo box grid column, drawn flat with OKChoiceDropDownCell cells, that makes its choices
 * sortable in a grid bound to a BindingSource. On joining such a grid, it follows the grid table's
 * parent relation to the table behind its own DataSource. There it adds a hidden string expression
 * column holding the parent row's Bezeichnung. HasSortHelperColumn lets later calls reuse that
 * helper, and grids bound otherwise just sort automatically.
 */
using System;
using System.Windows.Forms;
using System.Data;
using IxvoTia.OfficeKit.Security;
using static IxvoTia.OfficeKit.Shared.DataColumnParser;
using System.Security.Permissions;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;

namespace IxvoTia.Wo5.GUITools {
  public sealed class OKChoiceDropDownColumn : DataGridViewComboBoxColumn {
    private DataColumn _SortHelperColumn;
    private DataColumnParseResult pres;

    #region ctor
    public OKChoiceDropDownColumn() {
      CellTemplate = new OKChoiceDropDownCell();
      FlatStyle = FlatStyle.Flat;
    }
    #endregion ctor

    /// <summary>
    /// Runs on adding to or removing from a grid; after removal DataGridView is null and nothing
    /// happens.
    /// </summary>
    protected override void OnDataGridViewChanged() {
      base.OnDataGridViewChanged();
      if (DataGridView != null) {
        if (DataGridView.DataSource is BindingSource) {
          CreateSortHelperColumn();
        } else {
          SortMode = DataGridViewColumnSortMode.Automatic;
        }
      }
    }

    /// <summary>
    /// If the template is another cell type, the getter gives false and the setter does nothing.
    /// </summary>
    public bool ShowEditButton {
      get {
        if (CellTemplate is OKChoiceDropDownCell) {
          return ((OKChoiceDropDownCell)CellTemplate).ShowEditButton;
        }
        return false;
      }
      set {
        if (CellTemplate is OKChoiceDropDownCell) {
          ((OKChoiceDropDownCell)CellTemplate).ShowEditButton = value;
        }
      }
    }

    private bool _PersistedValueHandling = true;
    public bool PersistedValueHandling {
      get { return _PersistedValueHandling; }
      set { _PersistedValueHandling = value; }
    }

    /// <summary>
    /// Example: NotSet on a grid in Fill mode gives Fill, while a grid in None or any unlisted mode
    /// gives None. A set AutoSizeMode, or no grid, is returned unchanged.
    /// </summary>
    internal DataGridViewAutoSizeColumnMode GetInheritedAutoSizeMode(DataGridView dataGridView) {
      if (dataGridView == null || AutoSizeMode != DataGridViewAutoSizeColumnMode.NotSet) {
        return AutoSizeMode;
      }


      switch (dataGridView.AutoSizeColumnsMode) {
        case DataGridViewAutoSizeColumnsMode.ColumnHeader:
          return DataGridViewAutoSizeColumnMode.ColumnHeader;
        case DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader:
          return DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
        case DataGridViewAutoSizeColumnsMode.AllCells:
          return DataGridViewAutoSizeColumnMode.AllCells;
        case DataGridViewAutoSizeColumnsMode.DisplayedCellsExceptHeader:
          return DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
        case DataGridViewAutoSizeColumnsMode.DisplayedCells:
          return DataGridViewAutoSizeColumnMode.DisplayedCells;
        case DataGridViewAutoSizeColumnsMode.Fill:
          return DataGridViewAutoSizeColumnMode.Fill;
      }
      return DataGridViewAutoSizeColumnMode.None;
    }

    public override object Clone() {
      // Only the flag is carried to the clone; the helper column and cached parse are not, so a
      // clone finds or builds its own helper.
      object c = base.Clone();
      if (c is OKChoiceDropDownColumn) {
        ((OKChoiceDropDownColumn)c)._PersistedValueHandling = this._PersistedValueHandling;
      }
      return c;
    }


    /// <summary>Gets if this column has already a Sort Helper column.</summary>
    public bool HasSortHelperColumn {
      // False once the grid is bound to another table or the helper has left its table, so
      // CreateSortHelperColumn then builds a new one.
      get { return _SortHelperColumn != null && _SortHelperColumn.Table != null && DataGridView != null && DataGridView.DataSource is BindingSource && _SortHelperColumn.Table == DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)this.DataGridView.DataSource); }
    }

    /// <summary>Gets and sets the sor thelper column for this grid.</summary>
    public DataColumn SortHelperColumn {
      get { return _SortHelperColumn; }
      set { _SortHelperColumn = value; }
    }

    /// <summary>Creates the the Sort Helper when user clicks on column and column has no helper yet.</summary>
    public bool CreateSortHelperColumn() {
      if (DataGridView == null || !(DataGridView.DataSource is BindingSource)) {
        return false;
      }
      if (HasSortHelperColumn) {
        return true;
      }


      DataColumn result = null;
      DataTable dataTable = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)this.DataGridView.DataSource);
      OKChoiceDropDownColumn column = this;
      DataTable dt2 = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)column.DataSource);
      DataRelation dataRelation = null;

      // The first relation whose parent is the choices table wins; with none, the helper is left
      // null yet true is still returned.
      foreach (DataRelation i in dataTable.ParentRelations)
        if (i.ParentTable == dt2) {
          dataRelation = i;
          break;
        }


      if (dataRelation != null) {
        // Reparsed only when DataPropertyName no longer matches the cached result.
        if (pres == null || pres.DataColumn != DataPropertyName) {
          pres = new DataColumnParseResult(DataPropertyName);
        }

        if (pres.IsGridVisible) {
          string idname = pres.DataColumnName;
          var pres2 = new DataColumnParseResult(idname + "(TextBox)");

          pres2.HasPrefix = true;
          pres2.IsGridColumn = true;
          pres2.IsGridVisible = false;

          pres2.IsFilterVisible = pres.IsFilterVisible;
          pres2.IsSearchBarVisible = pres.IsSearchBarVisible;

          // The name comes from the flagged parse result, so a helper added earlier under it is
          // reused rather than added twice.
          string newcolumnname = pres2.DataColumn;
          result = dataTable.Columns[newcolumnname];
          if (result == null) {
            // Holds the parent row's Bezeichnung via the relation, so sorting this column orders
            // rows by that text.
            result = new DataColumn(newcolumnname, typeof(string), String.Format("parent({0}).[Bezeichnung]", dataRelation.RelationName));
            // OKBindingSource's change events are switched off around the schema change and
            // restored in finally even if Add throws; its counter allows nesting.
            if (this.DataGridView.DataSource is OKBindingSource) {
              ((OKBindingSource)this.DataGridView.DataSource).SuspendListChangedEvents();
              try {
                dataTable.Columns.Add(result);
              } finally {
                ((OKBindingSource)this.DataGridView.DataSource).ResumeListChangedEvents();
              }
            } else {
              dataTable.Columns.Add(result);
            }
          }

          // SortMode becomes Automatic only where a helper exists.
          this.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        }
      }

      this.SortHelperColumn = result;

      return true;
    }


  }
}
