using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data.Conditions;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// A search session of a search bar over one data table: it marks matching rows in its
    /// filter column and renders its search as condition for the database.
    /// </summary>
    public interface ISearchFilter
    {
        ISearchFilterOwner Owner { get; }

        void Init(OKSearchBar.Mode SearchBarMode, DataColumn Column);

        void Init(OKSearchBar.Mode SearchBarMode, DataTable Table, string ColumnName);

        /// <summary>
        /// The bool column holding the per-row result of the search.
        /// </summary>
        DataColumn FilterColumn { get; }

        string ComboboxSearchColumn { get; set; }

        string SearchText { get; set; }

        event EventHandler GUIRefreshNeeded;

        /// <summary>
        /// Holds SessionValuesChanged until the matching ResumeValueChanges.
        /// </summary>
        void SuspendValueChanges();

        void ResumeValueChanges();

        event EventHandler SessionValuesChanged;

        /// <summary>
        /// Makes this session the one its owner's bar shows; false without an owner.
        /// </summary>
        bool ShowSearchFilter();

        DataTable SearchableColumnSource { get; }

        void GetSearchCondition(Dictionary<string, string> AliasResolve, out SqlConditionObject<bool> Expression, out SqlConditionObject<bool> NotExpression);

        void SetActualDisplayNames(DataGridViewColumnCollection DGVColumns_NameSource);
    }

    /// <summary>
    /// The search bar a search session belongs to.
    /// </summary>
    public interface ISearchFilterOwner
    {
        ISearchFilter ActualSearchFilter { get; set; }

        /// <summary>
        /// The session's column list is rebuilt; the bar lets go of it meanwhile.
        /// </summary>
        void BeginRefreshingColumnSource(ISearchFilter Caller);

        void EndRefreshingColumnSource(ISearchFilter Caller);

        /// <summary>
        /// The column combinations offered besides the single columns; never null.
        /// </summary>
        string[][] GetCombinationColumnNames();
    }

    /// <summary>
    /// Marks a component whose searches need the plugin that owns it, supplied through an
    /// OwnedSearchDefinitionExtender of the form.
    /// </summary>
    public interface INeedOwnedSearchDefinitionExtender
    {
    }
}
