/*
 * Keeps named SQL-style condition trees and applies one of them to a DataTable by driving a bool
 * filter column. The usual route is a computed column expression; a row-by-row fallback writes the
 * values instead. ApplyFilter renders the named tree, adds, reuses or removes helper columns for
 * sub-selects, and then either sets the expression alone or combines it with the previous result
 * by OR, AND or XOR. The service also opens a modeless editor plugin on a cloned DataSet, and that
 * plugin calls back here to apply a filter by name. Static helpers save and load the condition
 * trees as mementos, either in the database configuration or on disk, and the load path rebuilds
 * services that are not yet bound to a table.
 */
using System;
using System.Text;
using System.Data;
using System.Diagnostics;
using System.Collections.Generic;


using IxvoTia.OfficeKit.Framework;
using IxvoTia.OfficeKit.Framework.Shared;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Plugin.Communication;
using SimmoTech.Utils.Serialization;
using IxvoTia.OfficeKit.RemoteLoader;

using Remoting=System.Runtime.Remoting;
using O=IxvoTia.OfficeKit.Data;

namespace IxvoTia.OfficeKit.Data
{
    public sealed class FilterService_DataTable : KITDisposableMarshalByRefObject, IFilterService_DataTable
    {
        /// <summary>
        /// Runs once, before the type is first used.
        /// </summary>
        static FilterService_DataTable()
        {
            RegisterWithAssemblyInfo.Register();
        }

        /// <summary>
        /// Maps each filter name to its condition tree. A name that is not in the map reads back as
        /// the constant TRUE condition.
        /// </summary>
        private Dictionary<string, SqlConditionObject> Filters = new Dictionary<string, SqlConditionObject>();

        /// <summary>
        /// Der Standardfiltername für die Anzeige aller Datensätze
        /// </summary>
        public const string ShowAll = "_ShowAll_";

        /// <summary>
        /// Name prefixes that GetDisplayName strips and that IsCustomFilter treats as non-custom.
        /// </summary>
        public const string Prefix_Template = "Template_";
        public const string Prefix_Preset = "Preset_";

        /// <summary>
        /// Set by either Init overload. A second Init call throws.
        /// </summary>
        private bool InitDone = false;

        private DataTable _TableToFilter = null;
        private DataColumn _FilterColumn = null;

        private String _SelectedFilter;
        /// <summary>
        /// The render result whose helper columns are currently in the tables. It starts with no
        /// SubSelectInfos, which is why HandleHelperColumns checks for null.
        /// </summary>
        RenderResult _lastFilterRenderResult = new RenderResult();

        /// <summary>
        /// Eventhandler zur Auslösung des GUIRefreshs
        /// </summary>
        private EventHandler GUIRefreshNeeded_Handler;

        private DataTableFilterMode _StandardFilterMode;

        #region ChildGUI
        /// <summary>
        /// Created lazily by CreateFilterEditorGUI. End or a failed Start sets it back to null, so
        /// the next Start builds a new one.
        /// </summary>
        LifetimeServices.PluginContainer<IModelessUIPlugin> FilterEditorGUI = null;
        String FilterEditorGUI_CreationID = "KIT.Filterfenster.DataTable";
        object[] FilterEditorGUI_ExtraCtorParams = new object[0];
        #endregion

        /// <summary>
        /// Passed to the editor plugin so it can apply a filter by name through
        /// ApplyFilter(string), which uses StandardFilterMode.
        /// </summary>
        private ICallbackMessages ApplyFilterCallback;

        #region ctors
        /// <summary>
        /// Leaves the service unbound to any table. The memento code uses this constructor, and
        /// Init must follow before any filter is applied.
        /// </summary>
        public FilterService_DataTable()
        {
            ApplyFilterCallback = new CallbackMessages(this, (sender, FilterName) => { ApplyFilter(FilterName); });
        }
        public FilterService_DataTable(DataColumn FilterColumn) : this()
        {
            Init(FilterColumn);
        }

        public FilterService_DataTable(DataTable TableToFilter, string FilterColumnName) : this()
        {
            Init(TableToFilter, FilterColumnName);
        }
        #endregion

        #region Init
        /// <summary>
        /// Grundinitialisierung des Filter
        /// </summary>
        /// <param name="FilterColumn">Die zu füllende boolsche Spalte</param>
        public void Init(DataColumn FilterColumn)
        {
            // The checks run in this order: repeat init, column type, then owning table. A column
            // that has no table fails only after the type check passes.
            if (InitDone)
                throw InitAllowedOnlyOnce();
            if (FilterColumn.DataType != typeof(bool))
                throw NoBoolColumn(FilterColumn);
            if (FilterColumn.Table == null)
                throw NoTableAvailable();

            this._TableToFilter = FilterColumn.Table;
            this._FilterColumn = FilterColumn;

            // Starts with the expression "TRUE", so every row passes until a named filter is
            // applied.
            ApplyFilter("TRUE", false, false, DataTableFilterMode.Actual);

            InitDone = true;
        }

        /// <summary>
        /// Grundinitialisierung des Filter
        /// </summary>
        /// <param name="TableToFilter">Der zu filternde Table</param>
        /// <param name="FilterColumnName">Die Filterspalte</param>
        public void Init(DataTable TableToFilter, String FilterColumnName)
        {
            if (InitDone)
                throw InitAllowedOnlyOnce();

            if (TableToFilter == null)
                throw NoTableAvailable();
            this._TableToFilter = TableToFilter;
            // Reuses an existing column with this name, or adds a new bool column to the table.
            if ((this._FilterColumn = TableToFilter.Columns[FilterColumnName]) == null)
            {
                this._FilterColumn = TableToFilter.Columns.Add(FilterColumnName, typeof(bool));
            }
            else
            {
                // FilterColumn here reads the _FilterColumn that was just assigned above.
                if (FilterColumn.DataType != typeof(bool))
                    throw NoBoolColumn(FilterColumn);
            }

            ApplyFilter("TRUE", false, false, DataTableFilterMode.Actual);

            InitDone = true;
        }
        #endregion

        #region Exceptions
        private Exception NoBoolColumn(DataColumn column)
        {
            // The message uses only argument {1}, the column name.
            return new ArgumentException(
                string.Format("Die Spalte '{1}' ist kein Wahrheitswert. Eine Nutzung als Filterspalte ist daher nicht möglich.", Environment.NewLine, column.ColumnName));
        }
        private Exception NoTableAvailable()
        {
            return new System.ArgumentException("Es wurde keine Information über den zu filternden Table übergeben!");
        }
        private Exception InitAllowedOnlyOnce()
        {
            return new System.InvalidOperationException("Filter können nur einmalig initialisiert werden!");
        }
        #endregion


        /// <summary>
        /// Gibt den zu filternden Table zurück
        /// </summary>
        public DataTable TableToFilter { get { return _TableToFilter; } }

        /// <summary>
        /// Gibt die bool-Spalte zurück, welche die Filterinformation hält
        /// </summary>
        public DataColumn FilterColumn { get { return _FilterColumn; } }

        /// <summary>
        /// Gibt den momentanen Filtername zurück, gibt string.Empty, wenn der Filter zusammengesetzt
        /// wurde oder es sich um einen Presetfilter handelte
        /// </summary>
        public string SelectedFilter { get { return _SelectedFilter; } }

        /// <summary>
        /// Applies the named filter in the given mode and records it in SelectedFilter. Each
        /// leading "!" flips the inversion. For example, "!!A" with InvertFilter set in Mode flips
        /// twice, so it still applies A inverted. Any failure restores the previous expression and
        /// helper columns, writes a trace error, and returns without changing SelectedFilter.
        /// </summary>
        public void ApplyFilter(string FilterName, O::DataTableFilterMode Mode)
        {
            string OriginalFilterName = FilterName;

            bool InvertFilter = (Mode & O::DataTableFilterMode.InvertFilter) == O::DataTableFilterMode.InvertFilter;

            while (FilterName.StartsWith("!"))
            {
                FilterName = FilterName.Substring(1);
                InvertFilter = !InvertFilter;
            }

            bool InvertOld = (Mode & O::DataTableFilterMode.InvertOldResult) == O::DataTableFilterMode.InvertOldResult;

            // Only the LogicOr and LogicAnd bits are kept from Mode as the combining mode.
            O::DataTableFilterMode LogicMode = Mode & (O::DataTableFilterMode.LogicOr | O::DataTableFilterMode.LogicAnd);

            var oldExpression = _FilterColumn.Expression;
            var oldResult = _lastFilterRenderResult;
            try
            {
                // An unknown name renders the constant TRUE condition.
                var filterResult = Renderer[FilterName];

                string condition = filterResult.RenderedString;

                if (filterResult.SubSelectInfos.Length > 0 && LogicMode != DataTableFilterMode.Actual)
                    throw new Exception("SubSelect not supported in LogicModes other than LogicMode.Actual");

                // Replaces the expression with "FALSE" first, so the filter column no longer
                // refers to any helper column while those columns are removed or rebuilt.
                _FilterColumn.Expression = "FALSE";
                
                HandleHelperColumns(filterResult);
                _lastFilterRenderResult = filterResult;
                ApplyFilter(condition, InvertFilter, InvertOld, LogicMode);
            }
            catch (Exception ex)
            {
                // Rebuilds the helper columns of the previous result, comparing them against
                // whichever result is current at this point. Errors during the rollback are
                // ignored, so the original exception is the one traced.
                try
                {
                    HandleHelperColumns(oldResult);
                    _lastFilterRenderResult = oldResult;
                    _FilterColumn.Expression = oldExpression;
                }
                catch{}
                Trace.TraceError(ErrorHandler.GetDebugInfo(ex));
                return;
            }
            // In Actual mode with an expression in force, SelectedFilter holds the name with its
            // effective "!" prefix. A combined filter, or one the row-by-row fallback computed,
            // reports an empty name.
            if (LogicMode == DataTableFilterMode.Actual && !String.IsNullOrEmpty(_FilterColumn.Expression))
                _SelectedFilter = ((InvertFilter) ? "!" : string.Empty) + FilterName;
            else
                _SelectedFilter = string.Empty;
        }

        /// <summary>
        /// Moves the helper columns from the current render result to the new one. An old
        /// sub-select matches a new one when its detail table, helper column name and helper column
        /// type are all equal. Unmatched old columns are removed, unmatched new ones are created,
        /// and matched ones are prepared again. For example, old {A,B} and new {B,C} remove A,
        /// create C and prepare B. Removal runs first, so a name that comes back with a different
        /// type is dropped before it is recreated.
        /// </summary>
        private void HandleHelperColumns(RenderResult result)
        {
            bool hasOldHelperColumns = _lastFilterRenderResult.SubSelectInfos != null && _lastFilterRenderResult.SubSelectInfos.Length > 0;
            bool hasNewHelperColumns = result.SubSelectInfos != null && result.SubSelectInfos.Length > 0;

            var newHelperColumns = hasNewHelperColumns ? new List<object>(result.SubSelectInfos) : new List<object>();
            var reused = new List<object>();

            int subSelIndex;
            if (hasOldHelperColumns)
            {
                foreach (var oldSubSel in _lastFilterRenderResult.SubSelectInfos)
                {
                    SubSelectInfo subSelInf = oldSubSel as SubSelectInfo;
                    if(subSelInf != null)
                    {
                        subSelIndex = newHelperColumns.FindIndex(Testee => Testee is SubSelectInfo && (Testee as SubSelectInfo).DetailTableName == subSelInf.DetailTableName && (Testee as SubSelectInfo).HelperColumnName == subSelInf.HelperColumnName && (Testee as SubSelectInfo).HelperColumnType == subSelInf.HelperColumnType);
                        if (subSelIndex >= 0)
                        {
                            reused.Add(newHelperColumns[subSelIndex]);
                            // Taking the match out of the list stops it from being created again
                            // in the loop below.
                            newHelperColumns.RemoveAt(subSelIndex);
                        }
                        else
                        {
                            RemoveHelperColumn(subSelInf);
                        }
                    }
                }
            }

            foreach (var subSel in newHelperColumns)
            {
                SubSelectInfo subSelInf = subSel as SubSelectInfo;
                if(subSelInf != null)
                    CreateHelperColumn(subSelInf);
            }

            foreach (var subSel in reused)
            {
                SubSelectInfo subSelInf = subSel as SubSelectInfo;
                if (subSelInf != null)
                    ModifyHelperColumn(subSelInf);
            }
        }

        /// <summary>
        /// Differs from CreateHelperColumn only in its error message. Both throw when
        /// PrepareForSubSelects returns false, and the caller's rollback handles that exception.
        /// </summary>
        private void ModifyHelperColumn(SubSelectInfo subSelInf)
        {
            if (!subSelInf.PrepareForSubSelects(_TableToFilter))
                throw new Exception("Reuse of HelperColumn " + subSelInf.HelperColumn + " for Filter failed!");
        }
        private void CreateHelperColumn(SubSelectInfo subSelInf)
        {
            if (!subSelInf.PrepareForSubSelects(_TableToFilter))
                throw new Exception("Creating of HelperColumn " + subSelInf.HelperColumn + " for Filter failed!");
        }
        private void RemoveHelperColumn(SubSelectInfo subSelInf)
        {
            // Looks up the detail table in the filtered table's DataSet, so the filtered table
            // must belong to a DataSet.
            DataTable subSelTable = GetSubSelTable(subSelInf);
            subSelTable.Columns.Remove(subSelInf.HelperColumnName);
        }

        private DataTable GetSubSelTable(SubSelectInfo subSelInf)
        {
            return _TableToFilter.DataSet.Tables[subSelInf.DetailTableName];
        }

        /// <summary>
        /// Wendet den gewünschten BedingungssQL-Ausdruck an
        /// </summary>
        /// <param name="Condition">Die Bedingung</param>
        /// <param name="LogicMode">Der Modus, wie die Bedingung zu interpretieren ist</param>
        private void ApplyFilter(string Condition, bool InvertFilter, bool InvertOld, DataTableFilterMode LogicMode)
        {
            // Uses a column expression when the mode is Actual, or when an expression is already
            // in force that it can extend. If the current values are stored values from the
            // fallback, a combining mode goes straight to the row-by-row path.
            if ((LogicMode == DataTableFilterMode.Actual) || (!String.IsNullOrEmpty(_FilterColumn.Expression)))
            {
                #region Ausdruck verwenden, wenn möglich
                try
                {
                    string oldFilterExpression = _FilterColumn.Expression;

                    // In the combining modes, the inversions are folded into the expression string
                    // itself, so ApplyFilterExpression is called without inversion. Example: old
                    // "A=1", new "B=2", LogicAnd, InvertFilter set, gives "(A=1) AND NOT(B=2)".
                    switch (LogicMode)
                    {
                        case DataTableFilterMode.Actual:
                            ApplyFilterExpression(Condition, InvertFilter);
                            break;
                        case DataTableFilterMode.LogicOr:
                            // With no expression, or the plain "TRUE" expression, there is nothing
                            // to combine with, so the new condition is applied on its own.
                            if (String.IsNullOrEmpty(_FilterColumn.Expression) || _FilterColumn.Expression == "TRUE")
                                goto case DataTableFilterMode.Actual;
                            Condition = String.Format("{0} OR {1}", String.Format(InvertOld ? "NOT({0})" : "({0})", _FilterColumn.Expression),
                                String.Format(InvertFilter ? "NOT({0})" : "({0})", Condition));
                            ApplyFilterExpression(Condition, false);
                            break;
                        case DataTableFilterMode.LogicAnd:
                            if (String.IsNullOrEmpty(_FilterColumn.Expression) || _FilterColumn.Expression == "TRUE")
                                goto case DataTableFilterMode.Actual;
                            Condition = String.Format("{0} AND {1}", String.Format(InvertOld ? "NOT({0})" : "({0})", _FilterColumn.Expression),
                                String.Format(InvertFilter ? "NOT({0})" : "({0})", Condition));
                            ApplyFilterExpression(Condition, false);
                            break;
                        case DataTableFilterMode.LogicXor:
                            if (String.IsNullOrEmpty(_FilterColumn.Expression) || _FilterColumn.Expression == "TRUE")
                                goto case DataTableFilterMode.Actual;
                            // Writes XOR as (X OR Y) AND (NOT(X) OR NOT(Y)), where X and Y are the
                            // old and new parts with their inversions already applied.
                            Condition = String.Format("({0} OR {1}) AND (NOT({0}) OR NOT({1}))",
                                    String.Format(InvertOld ? "NOT({0})" : "({0})", _FilterColumn.Expression),
                                    String.Format(InvertFilter ? "NOT({0})" : "({0})", 
                                        Condition));
                            ApplyFilterExpression(Condition, false);
                            break;
                    }
                    return;
                }
                catch (FilterObjectParameterException)
                {
                    // Parameter errors reach the caller. Any other failure in building or setting
                    // the expression drops through to the row-by-row path.
                    throw;
                }
                catch{ }
                #endregion
            }
            // Ausdruck fehlgeschlagen oder andere Methode angefordert, benutze altes Fallback-System ersteinmal.
            if(!String.IsNullOrEmpty(_FilterColumn.Expression))
                _FilterColumn.Expression = null;

            #region Alternativer Ablauf
            DataColumn filterColumn = FilterColumn;

            // Select() with no arguments returns the table's current rows.
            DataRow[] rows = TableToFilter.Select();
            bool[] oldValues = null;
            // Setting a field marks an unchanged row as modified. The states recorded here are
            // handed back through EnsureRowState once all the writes are done.
            DataRowState[] rowStates = new DataRowState[rows.Length];

            if (LogicMode == DataTableFilterMode.Actual)
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    DataRow row = rows[i];
                    rowStates[i] = row.RowState;
                    // Sets every row to the "no match" value first. The matching rows are flipped
                    // below.
                    row[filterColumn] = InvertFilter;
                }
            }
            else
            {
                oldValues = new bool[rows.Length];
                for (int i = 0; i < rows.Length; i++)
                {
                    DataRow row = rows[i];
                    rowStates[i] = row.RowState;
                    // Reads the previous stored flag and applies InvertOld to it. For example,
                    // stored true with InvertOld set gives false.
                    oldValues[i] = ((bool)row[filterColumn]) ^ (InvertOld);
                    row[filterColumn] = InvertFilter;
                }
            }

            foreach (DataRow row in TableToFilter.Select(Condition))
            {
                // Matching rows get true, or false when InvertFilter is set. Together with the
                // pre-fill, each row then holds match XOR InvertFilter.
                row[filterColumn] = !InvertFilter;
            }
            // Combines each row's new flag with its saved old value. Actual mode has no case here
            // and keeps the new flags as they are.
            switch (LogicMode)
            {
                case DataTableFilterMode.LogicOr:
                    for (int i = 0; i < rows.Length; i++)
                    {
                        rows[i][filterColumn] = oldValues[i] || ((bool)rows[i][filterColumn]);
                    }
                    break;
                case DataTableFilterMode.LogicAnd:
                    for (int i = 0; i < rows.Length; i++)
                    {
                        rows[i][filterColumn] = oldValues[i] && ((bool)rows[i][filterColumn]);
                    }
                    break;
                case DataTableFilterMode.LogicXor:
                    for (int i = 0; i < rows.Length; i++)
                    {
                        rows[i][filterColumn] = oldValues[i] ^ ((bool)rows[i][filterColumn]);
                    }
                    break;
            }

            for (int i = 0; i < rows.Length; i++)
            {
                rows[i].EnsureRowState(rowStates[i]);
            }

            // Values computed row by row have no filter name to report.
            _SelectedFilter = string.Empty;
            #endregion
        }

        /// <summary>
        /// Within this class, this is the only caller of OnGUIRefreshNeeded, so the row-by-row path
        /// does not raise GUIRefreshNeeded.
        /// </summary>
        void ApplyFilterExpression(string Condition, bool InvertFilter)
        {
            _FilterColumn.Expression = InvertFilter ? String.Format("NOT({0})", Condition) : Condition;
            OnGUIRefreshNeeded();
        }

        /// <summary>
        /// Soll anzeigen, dass Anzeigeaktualisierungen notwendig sind
        /// </summary>
        private void OnGUIRefreshNeeded()
        {
            if (GUIRefreshNeeded_Handler != null)
                GUIRefreshNeeded_Handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fired, wenn der Filter die Anzeige "auffordert"
        /// </summary>
        public event EventHandler GUIRefreshNeeded
        {
            // Adds the handler without a lock. The loop builds the new delegate from the value it
            // last read, and retries if another thread changed the field before CompareExchange
            // ran.
            add
            {
                EventHandler prev, latest = GUIRefreshNeeded_Handler;
                do
                {
                    prev = latest;
                    latest = System.Threading.Interlocked.CompareExchange<EventHandler>(ref GUIRefreshNeeded_Handler, (EventHandler)Delegate.Combine(prev, value), prev);
                } while (latest != prev);
            }
            remove
            {
                EventHandler prev, latest = GUIRefreshNeeded_Handler;
                do
                {
                    prev = latest;
                    latest = System.Threading.Interlocked.CompareExchange<EventHandler>(ref GUIRefreshNeeded_Handler, (EventHandler)Delegate.Remove(prev, value), prev);
                } while (latest != prev);
            }
        }


        /// <summary>
        /// Benutzt den Ausdruck eines Namens, um den Filter anzupassen.
        /// </summary>
        public void ApplyFilter(string FilterName)
        {
            // A null name is ignored and nothing is applied.
            if (FilterName == null)
                return;

            ApplyFilter(FilterName, StandardFilterMode);
        }

        /// <summary>
        /// Der Standardmodus, den dieser Filter bei Applyings nutzt.
        /// Dies ist der Modus, welcher dann genutzt wird, wenn der zum Anwenden
        /// genutzte Filter nicht den Modus bestimmt. Dies kann z.B. bei den Standardfiltern 
        /// der Fall sein.
        /// </summary>
        public DataTableFilterMode StandardFilterMode
        { 
            get { return _StandardFilterMode; }
            set { _StandardFilterMode = value; }
        }

        /// <summary>
        /// Gibt die eigltiche Filter-Klasse zurück, um die Eigenschaften frei zu setzen
        /// </summary>
        public IModelessDialogUIHandling FilterEditor
        {
            get
            {
                // The service itself implements the dialog handling and forwards each call to the
                // editor plugin.
                return this;
            }
        }



        /// <summary>
        /// Gibt alle verfügbaren Filter zurück
        /// </summary>
        /// <returns>Alle Filternamen</returns>
        public string[] GetAvailableFilterNames()
        {
            // A copy of the keys, in the dictionary's enumeration order. Later changes to Filters
            // do not affect the returned array.
            string[] filters = new string[Filters.Count];
            Filters.Keys.CopyTo(filters, 0);
            return filters;
        }

        #region Filter Collections

        /// <summary>
        /// Both properties return this object, cast to the interface, which gives access to the
        /// explicit implementations below.
        /// </summary>
        public IFilterObjectTreeAccess Objects
        {
            get { return this; }
        }

        public IFilterRenderer<Conditions.EXPRESSION_RenderingAttribute> Renderer
        {
            get { return this; }
        }

        SqlConditionObject IFilterObjectTreeAccess.this[string FilterName]
        {
            get 
            {
                SqlConditionObject result;
                if (Filters.TryGetValue(FilterName, out result))
                    return result;
                else
                    return Conditions.Objects.CONST_LITERAL.TRUE_BOOL;
            }
            set
            {
                // Assigning null or the TRUE constant deletes the entry. Reading that name still
                // returns TRUE, so the result looks the same.
                if (value == null || value == Conditions.Objects.CONST_LITERAL.TRUE_BOOL)
                    Filters.Remove(FilterName);
                else
                    Filters[FilterName] = value;
             }
        }


        KeyValuePair<string, SqlConditionObject>[] IFilterObjectTreeAccess.GetAvailableFilters()
        {
            KeyValuePair<string, SqlConditionObject>[] result = new KeyValuePair<string,SqlConditionObject>[Filters.Count];
            int i = 0;
            foreach (var pair in Filters)
            {
                result[i++] = pair;
            }
            return result;
        }


        /// <summary>
        /// Renders the named tree with the expression rendering attribute. The text, the parameters
        /// and the sub-select infos collected along the way are copied into a new RenderResult.
        /// </summary>
        RenderResult IFilterRenderer<EXPRESSION_RenderingAttribute>.this[string FilterName]
        {
            get 
            {
                RenderResult result = new RenderResult();
                List<object> parameters = new List<object>();
                List<object> subSelectInfo = new List<object>();
                StringBuilder sb = new StringBuilder();
                Objects[FilterName].Render<Conditions.EXPRESSION_RenderingAttribute>(sb, parameters, subSelectInfo);
                result.RenderedString = sb.ToString();
                result.Parameters = parameters.ToArray();
                result.SubSelectInfos = subSelectInfo.ToArray();

                return result;
            }
        }
        KeyValuePair<string, RenderResult>[] IFilterRenderer<Conditions.EXPRESSION_RenderingAttribute>.GetAvailableFilters()
        {
            string[] filters = GetAvailableFilterNames();
            var renderResults = new KeyValuePair<string, RenderResult>[filters.Length];
            for (int i = 0; i < filters.Length; i++)
			{
			    // Renders each filter name, in the same order as GetAvailableFilterNames.
			    renderResults[i] = new KeyValuePair<string, RenderResult>(filters[i],Renderer[filters[i]]);
			}
            return renderResults;
        }

        #endregion


        /// <summary>
        /// Takes effect only the next time the editor is created. An editor that is already open
        /// keeps its plugin ID and parameters.
        /// </summary>
        public void SetFilterEditorGUI(string CreationID, params object[] ExtraParameter)
        {
            this.FilterEditorGUI_CreationID = CreationID;

            this.FilterEditorGUI_ExtraCtorParams = ExtraParameter;
        }

        public delegate void NameMappingNeededEventHandler(object sender, NameMappingNeededEventArgs e);
        public sealed class NameMappingNeededEventArgs : EventArgs
        {
            Dictionary<string, string> _NameMapping;

            public Dictionary<string, string> NameMapping
            {
                get { return _NameMapping; }
                // Stays null unless a NameMappingNeeded handler sets it, and is passed to the
                // editor as it is.
                set { _NameMapping = value; }
            }
        }

        public event NameMappingNeededEventHandler NameMappingNeeded;

        /// <summary>
        /// Builds the editor plugin. The plugin works on a schema copy of the DataSet, and the
        /// lookup rows it needs are imported into that copy. The constructor arguments are, in
        /// order: the condition tree access, the cloned DataSet, the table name, the name mapping,
        /// the apply callback, and then the extra parameters.
        /// </summary>
        private void CreateFilterEditorGUI()
        {
            //GUI-Klasse laden
            NameMappingNeededEventArgs nameMappingEventArgs = new NameMappingNeededEventArgs();
            if (NameMappingNeeded != null)
                NameMappingNeeded(this, nameMappingEventArgs);
            // DataSet.Clone copies the structure without rows. The filtered table's own data is
            // never passed in.
            DataSet DataSetCloned = TableToFilter.DataSet.Clone();

            // The array holds a reference to DataSetCloned, so the rows imported below are visible
            // to the plugin.
            object[] baseParams = new object[] { this.Objects, DataSetCloned, TableToFilter.TableName,  nameMappingEventArgs.NameMapping, ApplyFilterCallback };
            #region Vorelternknoten in DataSetCloned importieren
            foreach (DataRelation dataRelation in TableToFilter.ParentRelations)
            {
                // Skips self-relations. Rows of every other parent table are copied in full.
                if (TableToFilter != dataRelation.ParentTable)
                {
                    DataTable dataTable = DataSetCloned.Tables[dataRelation.ParentTable.TableName];
                    foreach (DataRow dataRow in dataRelation.ParentTable.Rows)
                    {
                        dataTable.ImportRow(dataRow);
                    }
                }
            }
            #endregion
            #region Kindeskindknoten, die der Übergabetable nicht personell hat, zusätzlich importieren.
            // Man beachte, dass der Filter für diese Werte nicht greift.

            foreach (DataRelation dataRelationChild in TableToFilter.ChildRelations)
            {
                if (TableToFilter != dataRelationChild.ChildTable)
                {
                    foreach (DataRelation dataRelationOfChild in dataRelationChild.ChildTable.ParentRelations)
                    {
                        if ((TableToFilter != dataRelationOfChild.ParentTable) && (dataRelationOfChild.ChildTable != dataRelationOfChild.ParentTable))
                        {
                            DataTable dataTable = DataSetCloned.Tables[dataRelationOfChild.ParentTable.TableName];
                            // Imports a table only if it is still empty. A table reached through
                            // several relations, or already filled above, is not imported twice.
                            if (dataTable.Rows.Count <= 0)
                            {
                                foreach (DataRow dataRow in dataRelationOfChild.ParentTable.Rows)
                                {
                                    dataTable.ImportRow(dataRow);
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            List<object> ctorParams = new List<object>(baseParams);
            ctorParams.AddRange(FilterEditorGUI_ExtraCtorParams);

            MarshalByRefObject tmpMarsh = Loader.GetLocalLoader().CreatePluginInstance(FilterEditorGUI_CreationID, ctorParams.ToArray()) as MarshalByRefObject;

            FilterEditorGUI = new OfficeKit.LifetimeServices.PluginContainer<IModelessUIPlugin>(tmpMarsh);


        }

        /// <summary>
        /// Makes at most three attempts to start the editor. After a failed attempt it disposes the
        /// editor and, except after the third attempt, creates a new one. If all three attempts
        /// fail, the last exception is rethrown. For example, two failures followed by a success
        /// start normally and throw nothing.
        /// </summary>
        void IModelessDialogUIHandling.Start()
        {
            if (FilterEditorGUI == null)
                CreateFilterEditorGUI();
            Exception lastEx = null;
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    FilterEditorGUI.Plugin.Start();
                    lastEx = null;
                    break;
                }
                catch(Exception ex)
                {
                    lastEx = ex;
                    FilterEditorGUI.Dispose();
                    FilterEditorGUI = null;
                    if (i < 2)
                        CreateFilterEditorGUI();
                }
            }
            if (lastEx != null)
                throw lastEx;
        }

        void IModelessDialogUIHandling.Pause()
        {
            if (FilterEditorGUI != null)
                FilterEditorGUI.Plugin.Pause();
        }

        /// <summary>
        /// Setting the field to null after disposing means the next Start creates a new editor.
        /// </summary>
        void IModelessDialogUIHandling.End()
        {
            if (FilterEditorGUI == null)
                return;
            FilterEditorGUI.Plugin.End();
            FilterEditorGUI.Dispose();
            FilterEditorGUI = null;
        }



        State IPluginStateHandling.PluginState
        {
            get
            {
                // Reports Closed when no editor exists.
                if (FilterEditorGUI == null)
                    return State.Closed;
                return FilterEditorGUI.Plugin.PluginState;
            }
        }

        /// <summary>
        /// Returns null when no editor exists, and the remove method below returns true in the same
        /// case.
        /// </summary>
        RemoteEventHandler IPluginStateHandling.AddStateChangedEventHandler()
        {
            if (FilterEditorGUI == null)
                return null;
            return FilterEditorGUI.Plugin.AddStateChangedEventHandler();
        }

        bool IPluginStateHandling.RemoveStateChangedEventHandler(RemoteEventHandler Handler)
        {
            if (FilterEditorGUI == null)
                return true;
            return FilterEditorGUI.Plugin.RemoveStateChangedEventHandler(Handler);
        }

        event PluginStateChangedHandler IPluginStateHandling.PluginStateChanged
        {
            // Handlers are forwarded only to the editor that exists at that moment. A subscription
            // made before creation, or one made to an editor that is later replaced, is not
            // carried over.
            add
            {
                if (FilterEditorGUI != null)
                    FilterEditorGUI.Plugin.PluginStateChanged += value;
            }
            remove
            {
                if (FilterEditorGUI != null)
                    FilterEditorGUI.Plugin.PluginStateChanged -= value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Closes and disposes the editor on explicit disposal only.
                FilterEditor.End();
            }
            base.Dispose(disposing);
        }

        public static FilterService_DataTable[] LoadFilters(IPluginHelperHandling PluginInfo, String ConfigName)
        {
            return LoadFilters(PluginInfo, ConfigName, DbConfigLevel.User);
        }
        public static FilterService_DataTable[] LoadFilters(IPluginHelperHandling PluginInfo, String ConfigName, DbConfigLevel ConfigAccessLevel)
        {
            // Default name format "{0}.{2}", which ignores ConfigId. For example, "Orders" becomes
            // "Orders.FL".
            return LoadFilters(PluginInfo, ConfigName, ConfigAccessLevel, "{0}.{2}");
        }
        public static FilterService_DataTable[] LoadFilters(IPluginHelperHandling PluginInfo, String ConfigName, DbConfigLevel ConfigAccessLevel, string ConfigFormatString)
        {
            // Returns an empty array when the database is inactive or no list memento is stored.
            // The loaded services are not bound to any table.
            if (!PrincipalAccess.DbInactive)
            {
                PluginInfo info = PluginInfo.GetPluginInfo();
                ConfigName = String.Format(ConfigFormatString, ConfigName, info.ConfigId, "FL");

                FilterListMemento tmpInfo = Memento.Memento.Deserializer.FromDbConfigs(info.PluginPath, ConfigName, ConfigAccessLevel, info.AssemblyName) as FilterListMemento;
                if (tmpInfo != null)
                {
                    return tmpInfo.GetFilterList();
                }
            }

            return new FilterService_DataTable[0];
        }
        /// <summary>
        /// Das ist die entsprechende Methode zu LoadFilters, welche - wenn möglich - den gegebenen
        /// Filterschlüssel zum Speichern benutzt. Ist dieser nicht vorhanden, wird der User-Schlüssel benutzt
        /// und gleich gespeichert.
        /// </summary>
        /// <param name="ConfigName">Der zu benutzende Configurationsname ohne Spezialisierung (z.B. User etc.)</param>
        /// <param name="Filters">Die zu speichernden Filter</param>
        public static void SaveFilters(IPluginHelperHandling PluginInfo, String ConfigName, FilterService_DataTable[] Filters)
        {
            // Only this overload checks for a current identity. The four-argument overload saves
            // without that check.
            if (PrincipalAccess.CurrentIdentity == null)
                return;

            SaveFilters(PluginInfo, ConfigName, Filters, "{0}.{2}");
        }
        /// <summary>
        /// Das ist die entsprechende Methode zu LoadFilters, welche - wenn möglich - den gegebenen
        /// Filterschlüssel zum Speichern benutzt. Ist dieser nicht vorhanden, wird der User-Schlüssel benutzt
        /// und gleich gespeichert.
        /// </summary>
        /// <param name="ConfigName">Der zu benutzende Konfigurationsname ohne Spezialisierung (z.B. User etc.)</param>
        /// <param name="Filters">Die zu speichernden Filter</param>
        public static void SaveFilters(IPluginHelperHandling PluginInfo, String ConfigName, FilterService_DataTable[] Filters, string NamingFormat)
        {
            PluginInfo info = PluginInfo.GetPluginInfo();
            ConfigName = String.Format(NamingFormat, ConfigName, info.ConfigId, "FL");

            FilterListMemento memento = new FilterListMemento(Filters);
            // Always written at the User level, whatever level LoadFilters was called with.
            memento.SerializeToDbConfig(ConfigName, DbConfigLevel.User, info.AssemblyName, false);
        }

        #region Memento Handling
        public static IMemento GetState(FilterService_DataTable Filter)
        {
            return new FilterMemento(Filter);
        }
        /// <summary>
        /// Returns null when the memento is not a FilterMemento. Otherwise it returns a new,
        /// unbound service that holds the stored trees.
        /// </summary>
        public static FilterService_DataTable GetFilterService(IMemento State)
        {
            FilterMemento memento = State as FilterMemento;
            if (memento == null)
                return null;
            return memento.GetFilter();
        }
        public static bool SetState(FilterService_DataTable Filter, IMemento State)
        {
            return SetState(Filter, State, true);
        }
        /// <summary>
        /// Returns false when the memento has the wrong type or rebuilding throws. With ClearFirst
        /// false, stored names are added to the existing ones and replace any that share a name.
        /// </summary>
        public static bool SetState(FilterService_DataTable Filter, IMemento State, bool ClearFirst)
        {
            FilterMemento memento = State as FilterMemento;
            if (memento == null)
                return false;
            try
            {
                memento.GetFilter(Filter, ClearFirst);
                return true;
            }
            catch { return false; }
        }

        IMemento IMementoOwner.GetState()
        {
            return GetState(this);
        }

        bool IMementoOwner.SetState(IMemento State)
        {
            return SetState(this, State, true);
        }
        void IMementoOwner.SerializeState(string Path)
        {
            (this as IMementoOwner).GetState().SerializeToDisk(Path);
        }

        bool IMementoOwner.DeserializeState(string Path)
        {
            return (this as IMementoOwner).SetState(Memento.Memento.Deserializer.FromDisk(Path, false));
        }
        #endregion

        [Serializable]
        private sealed class FilterListMemento : NoInternalDataMemento, IOwnedDataSerializableAndRecreatable, ISerializationDataNesting
        {
            FilterMemento[] Filters;

            /// <summary>
            /// Takes one FilterMemento snapshot per service, in array order.
            /// </summary>
            public FilterListMemento(FilterService_DataTable[] Filters)
                : this()
            {
                this.Filters = new FilterMemento[Filters.Length];
                for (int i = 0; i < Filters.Length; i++)
                {
                    FilterService_DataTable Filter = Filters[i];
                    this.Filters[i] = new FilterMemento(Filter);
                }
            }
            public override Type MementoOwnerType
            {
                get { return typeof(FilterService_DataTable[]); }
            }
            /// <summary>
            /// Rebuilds one new unbound service per stored snapshot, keeping the order.
            /// </summary>
            internal FilterService_DataTable[] GetFilterList()
            {
                FilterService_DataTable[] result = new FilterService_DataTable[Filters.Length];
                for (int i = 0; i < Filters.Length; i++)
                {
                    result[i] = Filters[i].GetFilter();
                }
                return result;
            }

            public FilterListMemento()
            {
            }
            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                
                writer.WriteTypedArray(Filters);
            }
            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                Filters = (FilterMemento[])reader.ReadTypedArray();
            }

            public override IEnumerable<gnesteddel> GetNestedData()
            {
                if (Filters == null)
                    yield break;
                gnesteddel tmpItem = null;
                foreach (FilterMemento item in Filters)
                {
                    tmpItem = new gnesteddel(delegate { return item; });
                    yield return tmpItem;
                }
            }
        }
        [Serializable]
        private sealed class FilterMemento : NoInternalDataMemento, IOwnedDataSerializableAndRecreatable, ISerializationDataNesting
        {
            /// <summary>
            /// Parallel arrays: FilterInfos[i] holds the serialized tree for FilterNames[i].
            /// </summary>
            String[] FilterNames;
            IOwnedDataSerializable[][] FilterInfos;
            FilterMemento() { }

            public FilterMemento(FilterService_DataTable Filter) : this()
            {
                FilterNames = Filter.GetAvailableFilterNames();
                FilterInfos = new IOwnedDataSerializable[FilterNames.Length][];
                for (int i = 0; i < FilterNames.Length; i++)
                {
                    SqlConditionObject conditionObject = Filter.Objects[FilterNames[i]];
                    FilterInfos[i] = conditionObject.GetSqlConditionSerialization();
                }
            }
            public override Type MementoOwnerType
            {
                get { return typeof(FilterService_DataTable); }
            }

            /// <summary>
            /// The new service has no table, so Init is needed before it can apply a filter.
            /// </summary>
            internal FilterService_DataTable GetFilter()
            {
                FilterService_DataTable result = new FilterService_DataTable();
                GetFilter(result, false);
                return result;
            }
            internal void GetFilter(FilterService_DataTable Filter, bool ClearFirst)
            {
                // All trees are built before the target is cleared. If BuildObjectTree throws, the
                // existing filters are left untouched.
                SqlConditionObject[] conds = new SqlConditionObject[FilterNames.Length];
                for (int j = 0; j < FilterNames.Length; j++)
                {
                    conds[j] = SqlConditionObject.BuildObjectTree(FilterInfos[j]);
                }

                if (ClearFirst)
                    Filter.Clear();
                for (int j = 0; j < FilterNames.Length; j++)
                {
                    // Goes through the Objects indexer, so a tree equal to the TRUE constant is
                    // not stored.
                    Filter.Objects[FilterNames[j]] = conds[j];
                }
            }

            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                // Writes the names first, then one typed array per name in the same order.
                // DeserializeOwnedData reads them back in that order and relies on the name count
                // to know how many arrays follow.
                writer.WriteOptimized(FilterNames);
                for (int i = 0; i < FilterNames.Length; i++)
                {
                    writer.WriteTypedArray(FilterInfos[i]);
                }
            }

            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                FilterNames = reader.ReadOptimizedStringArray();
                FilterInfos = new IOwnedDataSerializable[FilterNames.Length][];
                
                for (int i = 0; i < FilterNames.Length; i++)
                {
                    FilterInfos[i] = (IOwnedDataSerializable[])reader.ReadTypedArray();
                }
            }

            public override IEnumerable<gnesteddel> GetNestedData()
            {
                if(FilterInfos == null)
                    yield break;
                gnesteddel tmpItem = null;
                foreach (IOwnedDataSerializable[] set in FilterInfos)
                {
                    // Skips name slots that have no serialized tree.
                    if (set == null)
                        continue;
                    foreach (IOwnedDataSerializable item in set)
                    {
                        tmpItem = new gnesteddel(delegate { return item; });
                        yield return tmpItem;
                    }
                }
            }


        } // end: FilterMemento



        /// <summary>
        /// Removes only the named condition trees. The current column expression and the helper
        /// columns stay as they are.
        /// </summary>
        internal void Clear()
        {
            Filters.Clear();
        }



        /// <summary>
        /// Gibt den angezeigten Filternamen zum Ein-/Ausblenden zurück
        /// </summary>
        /// <param name="FilterName">Der Filtername inkl. Prefix</param>
        public static string GetDisplayName(string FilterName)
        {
            // The prefix is checked before ShowAll. For example, "Template_Sales" and
            // "Preset_Sales" both display as "Sales", and ShowAll displays as an empty string.
            if (FilterName.StartsWith(Prefix_Template))
                return FilterName.Substring(Prefix_Template.Length);
            if (FilterName.StartsWith(Prefix_Preset))
                return FilterName.Substring(Prefix_Preset.Length);
            if (FilterName == ShowAll)
                return String.Empty;
            return FilterName;
        }

        /// <summary>
        /// Bestimmt, ob der Filter ein eigener Filter ist. Templates/Presets gehören nicht dazu.
        /// </summary>
        /// <param name="FilterName">Der Filtername inkl. Prefix</param>
        public static bool IsCustomFilter(string FilterName)
        {
            // ShowAll and any name with a template or preset prefix are not custom. Every other
            // name is custom.
            if (FilterName == ShowAll)
                return false;
            if (FilterName.StartsWith(Prefix_Template))
                return false;
            if (FilterName.StartsWith(Prefix_Preset))
                return false;
            return true;
        }
    }
}
