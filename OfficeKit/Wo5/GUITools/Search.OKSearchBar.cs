/*
 * Provides a search bar that filters a DataTable as the user types. A nested Session holds the
 * search state for one table: the boolean filter column, the list of searchable columns shown in
 * the combobox, the search text and the chosen column. The bar shows one session at a time;
 * switching sessions first copies the current text and selection back into the outgoing session.
 * Each text change restarts a 300 ms timer, and when it fires the session either writes a LIKE
 * expression into its filter column or, if the bar is Connected, raises SearchSessionTriggered so
 * a handler can run the search elsewhere. Sessions must be initialised with a table before they
 * are shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Shared;

namespace IxvoTia.Wo5.GUITools {
    /// <summary>
    /// <para>Benutzerdefinierte Steuerung zur Suche nach Beziehungen.</para>
    /// <para>Diese Steuerung gehört in fast jedes Formular des Programms und nimmt die Aufgabe der Filterung der untergeordneten 
    /// Darstellungen ab.</para>
    /// </summary>
    /// <remarks>
    /// <para><b>Gestaltung/Verhalten zur Laufzeit</b></para>
    /// <para>Der Suchtext wird im Textfeld eingegeben, die zu durchsuchende Spalte wird in einer Combobox gewählt.
    /// Die Suche wird nach einer kurzen Verzögerung ausgelöst.</para>
    /// </remarks>
    public sealed class OKSearchBar : UserControl , ISearchFilterOwner {
        /// <summary>
        /// Name of the column in the searchable-columns table that marks a column as visible; the
        /// combobox source is filtered to rows where it is true.
        /// </summary>
        private const string cMarkVisible = "V";
        /// <summary>
        /// Name of the display-text column in the searchable-columns table, used to find columns by
        /// their shown name.
        /// </summary>
        private const string cMarkDisp = "Disp";
        /// <summary>
        /// Separates column names inside a combination entry, both in CombinationColumns and when
        /// the search text is split across a combination.
        /// </summary>
        private const char cCombinationColumnsSeperator = ',';
        /// <summary>
        /// Separates alternatives within one search entry; "A|B" searches for A or B.
        /// </summary>
        private const char cEntryXORSeperator = '|';

        /// <summary>
        /// <para>Welche Variante der Filterung ist implementiert?</para>
        /// <para>- DataColumnExpression (default): Ergebnis der Suche wird als Ausdruck der Filterspalte gesetzt.</para>
        /// <para>- FixedCalculation: Der Ausdruck der Filterspalte wird nicht gesetzt.</para>
        /// </summary>
        public enum Mode { DataColumnExpression = 0, FixedCalculation };
        /// <summary>
        /// Kapselt die Operationen auf eine Suche
        /// </summary>
        private sealed class Session : ISearchFilter {
            /// <summary>
            /// Replaced by UpdateGUI and ApplyFilter with the bar that is working on this session.
            /// </summary>
            private ISearchFilterOwner _Owner;
            private OKSearchBar.Mode _SearchBarMode;
            private DataTable _AttachedDataTable;
            /// <summary>
            /// Boolean column of the attached table whose Expression holds the search result in
            /// DataColumnExpression mode.
            /// </summary>
            private DataColumn _FilterColumn;
            private string _SearchText;
            private string _ComboboxSearchColumn;
            /// <summary>
            /// Binds the combobox to _FilterFields; after Init it only shows rows whose visible
            /// mark is true.
            /// </summary>
            private OKBindingSource _ComboboxSearchSource = new OKBindingSource();
            /// <summary>
            /// Searchable-columns table built from the attached table's columns, plus one row per
            /// valid combination entry.
            /// </summary>
            private DataTable _FilterFields;
            /// <summary>
            /// Leaves the owner null, so ShowSearchFilter returns false until UpdateGUI or
            /// ApplyFilter sets one.
            /// </summary>
            public Session() { }
            public Session(ISearchFilterOwner Owner) {
                _Owner = Owner;
            }

            /// <summary>
            /// Delegiert den Zugriffswunsch auf den OKSearchBar
            /// </summary>
            public ISearchFilterOwner Owner => _Owner;
            /// <summary>
            /// Basis-Initialisierung für Instanz von Session über eine Data-Spalte
            /// </summary>
            /// <param name="Column">DataColumn die auf jeden Fall Löschfester Bestandteil der bezogenen DataTable ist.</param>
            public void Init(OKSearchBar.Mode SearchBarMode, DataColumn Column) {
                // Needs a bool column already added to a table; a detached or non-bool column
                // throws ArgumentException.
                if (Column.Table != null) {
                    if (Column.DataType == typeof(bool)) {
                        this.Init(SearchBarMode, Column.Table, Column);
                    }
                    else {
                        throw new ArgumentException("Spalte für Searchbar muss einen WahrheitsTyp enthalten.");
                    }
                }
                else {
                    throw new ArgumentException("Spalte für Searchbar muss einem Table hinzugefügt sein.");
                }
            }
            /// <summary>
            /// Reuses the named column when it is bool, adds a new bool column when none exists,
            /// and throws when the name belongs to a column of another type.
            /// </summary>
            public void Init(OKSearchBar.Mode SearchBarMode, DataTable Table, string ColumnName) {
                var C = Table.Columns[ColumnName];
                if (C == null) {
                    C = Table.Columns.Add(ColumnName, typeof(bool));
                }
                else if (C.DataType != typeof(bool)) {
                    throw new ArgumentException("Spalte für gegebenen SpaltenNamen existiert, enthält jedoch keinen WahrheitsTyp.");
                }
                this.Init(SearchBarMode, Table, C);
            }
            /// <summary>
            /// Basis-Initialisierung für Instanz von Session über eine DataTable-Instanz
            /// </summary>
            private void Init(OKSearchBar.Mode SearchBarMode, DataTable Table, DataColumn Column) {
                if (Table != null) {
                    _AttachedDataTable = Table;
                    this._FilterColumn = Column;
                    _SearchBarMode = SearchBarMode;

                    // Builds the searchable-column list before the visibility filter is set on its
                    // binding source.
                    CreateDropDownSource(Table.Columns);
                    // With bool.TrueString the filter reads "[V]=True", so hidden columns stay out
                    // of the dropdown.
                    this.ComboboxSearchSource.Filter = string.Format("[{0}]={1}", OKSearchBar.cMarkVisible,
                                                                                  bool.TrueString);
                }
            }

            internal OKBindingSource ComboboxSearchSource {
                get {
                    return _ComboboxSearchSource;
                }
                set {
                    _ComboboxSearchSource = value;
                }
            }

            /// <summary>
            /// ist die Spalte, welche die Ergebnisberechnung der Suche bereitstellt.
            /// </summary>
            public DataColumn FilterColumn => _FilterColumn;

            /// <summary>
            /// Name der aktuell gewählten Suchspalte (oder ein Vergleichswort)
            /// </summary>
            public string ComboboxSearchColumn {
                // Setting an equal value raises no SessionValuesChanged, so repeated
                // GUI-to-session copies do not refilter.
                get => _ComboboxSearchColumn;
                set {
                    if (value != _ComboboxSearchColumn) {
                        _ComboboxSearchColumn = value;
                        OnSessionValuesChanged(EventArgs.Empty);
                    }
                }
            }

            /// <summary>
            /// Aktuelles Suchwort
            /// </summary>
            public string SearchText {
                get => _SearchText;
                set {
                    // As with the column, only a real change raises SessionValuesChanged, and a
                    // suspended session only records that a change happened.
                    if (value != _SearchText) {
                        _SearchText = value;
                        OnSessionValuesChanged(EventArgs.Empty);
                    }
                }
            }

            internal OKSearchBar.Mode FilterMode => _SearchBarMode;

            /// <summary>
            /// Fügt die Optionen, die vom Suchalgoryhtmus erwartet werden, in die ComboboxSearchSource ein.
            /// </summary>
            private void CreateDropDownSource(DataColumnCollection Columns) {
                this.CreateDropDownSource(Columns, null);
            }
            /// <summary>
            /// The first call creates the source table sorted by display text; later calls refresh
            /// the same table in place so the binding source keeps its reference.
            /// </summary>
            private void CreateDropDownSource(DataColumnCollection Columns, DataGridViewColumnCollection DGVColumnsForMapping) {
                if (FilterFields == null) {
                    _FilterFields = FilterableColumnsSource.CreateSource(Columns, false, false, FilterableColumnsSource.VisibilityType.Search, DGVColumnsForMapping);
                    _FilterFields.DefaultView.Sort = "Disp ASC";
                }
                else {
                    FilterableColumnsSource.RefreshSource(ref _FilterFields, 
                        Columns, false, false, FilterableColumnsSource.VisibilityType.Search, DGVColumnsForMapping);
                }
                
                // Adds a row for each combination whose names all match a display text; e.g.
                // "Name, Ort" is added only if rows with Disp 'Name' and Disp 'Ort' both exist.
                string[][] Arr = Owner.GetCombinationColumnNames();
                if (Arr.Length > 0) {
                    // Load mode is ended in finally so the table leaves it even if adding a
                    // combination throws.
                    _FilterFields.BeginLoadData();
                    try {
                        foreach (string[] A in Arr) {
                            DataRow[] Rows = new DataRow[A.Length];
                            bool Selected = true;
                            for (int i = 0; i < A.Length; i++) {
                                // Single quotes in a name are doubled so the Select filter string
                                // stays a valid literal.
                                DataRow[] Filter = _FilterFields.Select
                            (string.Format("[{0}]='{1}'", OKSearchBar.cMarkDisp, A[i].Trim().Replace("'", "''")));
                                // Stops at the first name with no matching row and marks the whole
                                // combination as not added.
                                if (!(Selected = Filter.Length > 0)) { break; }
                                Rows[i] = Filter[0];
                            }
                            if (Selected) {
                                FilterableColumnsSource.AddCombiSource(_FilterFields, A, Rows, cCombinationColumnsSeperator);
                            }
                        }
                    }
                    finally {
                        _FilterFields.EndLoadData();
                    }
                }
                // Setting the data source to null first forces the binding source to rebind to the
                // refreshed table.
                this.ComboboxSearchSource.DataSource = null;
                this.ComboboxSearchSource.DataSource = FilterFields;
                this.ComboboxSearchSource.ResetBindings(true);
            }
            internal DataTable FilterFields => _FilterFields;

            /// <summary>
            /// Wird vom OKSearchBar aufgerufen, wenn der aktuell verbundene Owner die Ui für diese Instanz von ISearchFilter anzeigt.
            /// </summary>
            internal void UpdateGUI(OKSearchBar Owner) {
                _Owner = Owner;
                if (string.IsNullOrEmpty(this.SearchText) || string.IsNullOrEmpty(this.ComboboxSearchColumn)) {
                    Owner.ApplyFilter(this);
                }
            }
            /// <summary>
            /// Returns true only when the session itself had handlers, so the bar raises its own
            /// GUIRefreshNeeded only as a fallback.
            /// </summary>
            internal bool OnGUIRefreshNeeded() {
                if(_GUIRefreshNeeded == null) { return false; }
                _GUIRefreshNeeded(this, EventArgs.Empty);
                return true;
            }
            private EventHandler _GUIRefreshNeeded;
            public event EventHandler GUIRefreshNeeded {
                // Lock-free subscription: the handler list is combined from a snapshot and stored
                // only if no other thread changed the field meanwhile, otherwise the loop retries.
                add {
                    EventHandler TempGUIRefreshNeeded;
                    EventHandler NewGUIRefreshNeeded;
                    do {
                        TempGUIRefreshNeeded = _GUIRefreshNeeded;
                        NewGUIRefreshNeeded = (EventHandler)Delegate.Combine(TempGUIRefreshNeeded, value);
                    }
                    while (System.Threading.Interlocked.CompareExchange(ref _GUIRefreshNeeded, NewGUIRefreshNeeded, TempGUIRefreshNeeded) != TempGUIRefreshNeeded);
                }
                remove {
                    EventHandler TempGUIRefreshNeeded;
                    EventHandler NewGUIRefreshNeeded;
                    do {
                        TempGUIRefreshNeeded = _GUIRefreshNeeded;
                        NewGUIRefreshNeeded = (EventHandler)Delegate.Remove(TempGUIRefreshNeeded, value);
                    }
                    while (System.Threading.Interlocked.CompareExchange(ref _GUIRefreshNeeded, NewGUIRefreshNeeded, TempGUIRefreshNeeded) != TempGUIRefreshNeeded);
                }
            }

            /// <summary>
            /// Der Ausdruck der FilterColumn wird hier entsprechend der aktuellen Parameterwerte gesetzt.
            /// </summary>
            internal void ApplyFilter(OKSearchBar Owner) {
                _Owner = Owner;
                SqlConditionObject<bool> Expression;
                SqlConditionObject<bool> NotExpression;

                // No alias map is used for the local column expression; aliases only matter for
                // the database condition built by GetSearchCondition.
                this.CreateFilterExpressions(null, out Expression, out NotExpression);

                switch (this.FilterMode) {
                    case Mode.FixedCalculation:
                        break;

                    case Mode.DataColumnExpression:
                        // A null expression (empty text or no column) yields "TRUE", so every row
                        // passes the filter.
                        this.FilterColumn.Expression = Expression?.Render<EXPRESSION_RenderingAttribute>(new StringBuilder(), null, null).ToString() ?? "TRUE";
                        Owner.OnGUIRefreshNeeded(this);
                        break;

                    default:
                        break;
                }
            }

            /// <summary>
            /// Zusammenstellung des aktuellen Filterausdrucks
            /// </summary>
            private void CreateFilterExpressions(Dictionary<string, string> AliasResolve, out SqlConditionObject<bool> Expression, out SqlConditionObject<bool> NotExpression) {
                // Sets the shared pattern to match *, ?, #, %, _ and double quotes not preceded by
                // '[', which ApplyEscapesAndStandardWildCard then rewrites for database search.
                FilterEscapes = new Regex("(?<!\\[)(\\*|\\?|\\#|\\%|_|\\\")");

                // Connected switches to database escaping and the % wildcard.
                bool IsDataBaseSearch = ((OKSearchBar)Owner).Connected;

                Expression = NotExpression = null;
                if (string.IsNullOrEmpty(this.SearchText) || string.IsNullOrEmpty(this.ComboboxSearchColumn)) {
                    // wird im Autofilter mit leeren Suchbedingungen verwendet.
                    return;
                }

                // hier kommt auf jeden Fall ein Ergebnis der Auswahl raus, wenn code nicht fehlerhaft
                string EscapedSearchColumn = this.ComboboxSearchColumn.Replace("'", "''");
                // The selection may be a column name (Nam) or a display text (Disp); the first
                // matching row is used, and no match throws.
                DataRow[] Source = this.FilterFields.Select(
                    $"[{nameof(FilterableColumnsSource.DataSourceColumn.Nam)}]='{EscapedSearchColumn}' OR [{nameof(FilterableColumnsSource.DataSourceColumn.Disp)}]='{EscapedSearchColumn}'");
                if (Source.Length == 0) { throw new Exception("Keine Suchvorgänge definiert für selektierte Such-Spalte!"); }
                DataRow FilterRow = Source[0];
                string FilterText = SearchText;
                if (string.IsNullOrEmpty(FilterText)) { return; }
                KeyValuePair<DataRow, object>[] Filters;
                // A plain column gets the whole search text; a combination row holds its member
                // rows in Combi, and DataBaseSearch.Parse splits the text over them at the comma
                // separator.
                if (FilterRow["Combi"] == null || FilterRow["Combi"] is DBNull) {
                    Filters = new KeyValuePair<DataRow, object>[] { new KeyValuePair<DataRow, object>(FilterRow, FilterText) };
                }
                else {
                    Filters = DataBaseSearch.Parse((DataRow[])FilterRow["Combi"], FilterText, new string[] { cCombinationColumnsSeperator.ToString() }, DataBaseSearch.FilterFilters.LIKE);
                }
                // Each filter value is treated as a string; several non-empty '|' parts become an
                // array of alternatives for the same column, e.g. "Mei|Sch" locally becomes "Mei*"
                // and "Sch*".
                for (int i = 0; i < Filters.Length; i++) {
                    string Entry = (string)Filters[i].Value;
                    string[] subEntries;

                    subEntries = Entry.Split(new char[] { cEntryXORSeperator }, StringSplitOptions.RemoveEmptyEntries);
                    // für einen oder
                    if (subEntries.Length > 1) {
                        KeyValuePair<DataRow, object>[] OrFilters = new KeyValuePair<DataRow, object>[subEntries.Length];
                        DataRow DR = Filters[i].Key;
                        for (int j = 0; j < subEntries.Length; j++) {
                            OrFilters[j] = new KeyValuePair<DataRow, object>(DR, ApplyEscapesAndStandardWildCard(subEntries[j], IsDataBaseSearch, AutoWildCards.Back));
                        }
                        Filters[i] = new KeyValuePair<DataRow, object>(DR, OrFilters);
                        // für eine einzelne Option
                    }
                    else if (1 == subEntries.Length && !string.Equals(subEntries[0], Entry)) {
                        Filters[i] = new KeyValuePair<DataRow, object>(Filters[i].Key, ApplyEscapesAndStandardWildCard(subEntries[0], IsDataBaseSearch, AutoWildCards.Back));

                        // für eine einzelne Option
                    }
                    else {
                        // A single space, as set by the Alle button, trims to empty and becomes
                        // the bare wildcard, "*" locally or "%" for database search.
                        Filters[i] = new KeyValuePair<DataRow, object>(Filters[i].Key, ApplyEscapesAndStandardWildCard(Entry, IsDataBaseSearch, AutoWildCards.Back));
                    }
                }

                // The alias map is passed only for database search; the local expression works on
                // the table's own column names.
                Expression = DataBaseSearch.CreateFilter(Filters, true, DataBaseSearch.FilterFilters.LIKE, IsDataBaseSearch, IsDataBaseSearch ? AliasResolve : null);
                NotExpression = DataBaseSearch.CreateFilter(Filters, false, DataBaseSearch.FilterFilters.NOT_LIKE, IsDataBaseSearch, IsDataBaseSearch ? AliasResolve : null);
                return;
            }

            /// <summary>
            /// Shared by all sessions; CreateFilterExpressions assigns a new pattern to it before
            /// the escaping below runs.
            /// </summary>
            private static Regex FilterEscapes = new RegularExpression.HasWildcardsParser_DataColumnExpression();

            /// <summary>
            /// Bit flags; Front and Back can be combined to wrap a value in wildcards.
            /// </summary>
            private enum AutoWildCards { None = 0, Front = 1, Back = 2 };
            /// <summary>
            /// Vorwiegend für Suche in Datenbankvorgang bestimmt.
            /// </summary>
            private static string ApplyEscapesAndStandardWildCard(string value, bool IsDataBaseSearch, AutoWildCards ApplyWildCards) {
                value = value.Trim();
                string LocalWildCard;
                if (IsDataBaseSearch) {
                    value = FilterEscapes.Replace(value, DbEscapingMatchEvaluator);
                    LocalWildCard = "%";
                }
                else {
                    // Local search escapes the text as a DataColumn expression string literal and
                    // uses * as the wildcard.
                    value = OfficeKit.Framework.Shared.Helpers.DataTableExpressionHelpers.ExpressionStringLiteralEscaping(value);
                    LocalWildCard = "*";
                }
                // The wildcard is added only if the value does not already start or end with it,
                // so a user-typed wildcard is not doubled.
                if ((ApplyWildCards & AutoWildCards.Front) != 0) {
                    value = value.StartsWith(LocalWildCard) ? value : LocalWildCard + value;
                }
                if ((ApplyWildCards & AutoWildCards.Back) != 0) {
                    value = value.EndsWith(LocalWildCard) ? value : value + LocalWildCard;
                }
                return value;
            }
            /// <param name="m">trifft nur zu, wenn Regex-Ausdruck gültig</param>
            private static string DbEscapingMatchEvaluator(Match m) {
                switch (m.Value) {
                    case "*":
                        return "%";
                    case "?":
                        return "_";
                    case "#":
                        return "[#]";
                    case "_":
                        return "[_]";
                    case "%":
                        return "[%]";
                    default:
                        return m.Value;
                }
            }

            private object[] ApplyFilterToRows(string Expression, bool FilterValue) {
                DataRow[] DataRows = this._AttachedDataTable.Select(Expression);
                return new object[] { DataRows, ApplyFilterToRows(DataRows, FilterValue) };
            }

            private DataRowState[] ApplyFilterToRows(DataRow[] Rows, bool FilterValue) {
                // datensatz soll nicht automatisch in modifiziert gehen, wird sonst bei update ausgelassen.
                DataRowState[] Memory = new DataRowState[Rows.Length];
                for (int i = 0; i < Rows.Length; i++) {
                    DataRow DR = Rows[i];
                    Memory[i] = DR.RowState;
                    DR[_FilterColumn] = FilterValue;
                }
                return Memory;
            }
            private void ResetRowStates(DataRow[] Rows, DataRowState[] States) {
                for (int i = 0; i < Rows.Length; i++) {
                    OfficeKitHelpers.EnsureRowState(Rows[i], States[i]);
                }
            }

            #region ISearchFilter
            /// <summary>
            /// Counter rather than a flag, so nested Suspend/Resume pairs fire the change only when
            /// the outermost pair resumes.
            /// </summary>
            private bool Suspended => SuspendCount > 0;

            private int SuspendCount;
            private bool ValuesChanged;
            public void SuspendValueChanges() {
                SuspendCount++;
            }

            /// <summary>
            /// Raises one SessionValuesChanged for all changes made while suspended, and only when
            /// the count drops back to zero.
            /// </summary>
            public void ResumeValueChanges() {
                SuspendCount--;
                if (!Suspended && ValuesChanged) {
                    OnSessionValuesChanged(EventArgs.Empty);
                }
            }

            /// <summary>
            /// While suspended the change is only recorded; the flag is cleared once the event has
            /// been raised.
            /// </summary>
            protected void OnSessionValuesChanged(EventArgs e) {
                if (Suspended) {
                    ValuesChanged = true;
                    return;
                }
                _SessionValuesChanged?.Invoke(this, e);
                ValuesChanged = false;
            }
            private EventHandler _SessionValuesChanged;

            public event EventHandler SessionValuesChanged {
                add {
                    EventHandler TempSessionValuesChanged;
                    EventHandler NewSessionValuesChanged;
                    do {
                        TempSessionValuesChanged = _SessionValuesChanged;
                        NewSessionValuesChanged = (EventHandler)Delegate.Combine(TempSessionValuesChanged, value);
                    }
                    while (System.Threading.Interlocked.CompareExchange(ref _SessionValuesChanged, NewSessionValuesChanged, TempSessionValuesChanged) != TempSessionValuesChanged);
                }
                remove {
                    EventHandler TempSessionValuesChanged;
                    EventHandler NewSessionValuesChanged;
                    do {
                        TempSessionValuesChanged = _SessionValuesChanged;
                        NewSessionValuesChanged = (EventHandler)Delegate.Remove(TempSessionValuesChanged, value);
                    }
                    while (System.Threading.Interlocked.CompareExchange(ref _SessionValuesChanged, NewSessionValuesChanged, TempSessionValuesChanged) != TempSessionValuesChanged);
                }
            }

            /// <summary>
            /// Makes this session the one shown by its owner bar; false when the session has no
            /// owner.
            /// </summary>
            public bool ShowSearchFilter() {
                if (Owner == null) {
                    return false;
                }
                Owner.ActualSearchFilter = this;
                return true;
            }

            public DataTable SearchableColumnSource => FilterFields;

            /// <summary>
            /// Builds the conditions with the given alias map; in database mode the aliases are
            /// passed on to DataBaseSearch.CreateFilter.
            /// </summary>
            public void GetSearchCondition(Dictionary<string, string> AliasResolve, out SqlConditionObject<bool> Expression, out SqlConditionObject<bool> NotExpression) {
                CreateFilterExpressions(AliasResolve, out Expression, out NotExpression);
            }
            /// <summary>
            /// Detaches the session from the bar while the dropdown is rebuilt with the grid's
            /// column names and reattaches it after, so RefreshGUI binds the new list; value
            /// changes are batched into one event.
            /// </summary>
            public void SetActualDisplayNames(DataGridViewColumnCollection DGVColumns_NameSource) {
                SuspendValueChanges();
                Owner.BeginRefreshingColumnSource(this);
                try {
                    CreateDropDownSource(_AttachedDataTable.Columns, DGVColumns_NameSource);
                }
                finally {
                    Owner.EndRefreshingColumnSource(this);
                    ResumeValueChanges();
                }
            }
            #endregion
        }

        /// <summary>
        /// Rejects empty names when CombinationColumns splits an entry.
        /// </summary>
        private static readonly Predicate<string> MeintanceSuchbarsplitColumns = Testee => !string.IsNullOrEmpty(Testee);

        /// <summary>
        /// Carries the session a ConnectHandlingOnDemand handler must decide about; the handler
        /// reports its decision by setting the bar's Connected.
        /// </summary>
        public class ConnectHandlingOnDemandEventArgs : EventArgs {
            private ISearchFilter S;
            public ConnectHandlingOnDemandEventArgs(ISearchFilter S) {
                this.S = S;
            }
            /// <summary>
            /// Gets the session that is holding the filter definition for which a connect decision will be made on base of below rules:
            /// A session bound to a flat datatable may not connect to database by definition, 
            /// whereas a session bound to a database might not connect to database in the specific situation. 
            /// The owner will not connect if another connected session to database is beeing hosted.
            /// </summary>
            public ISearchFilter SearchFilter => S;
        }
        public delegate void ConnectHandlingOnDemandHandler(object sender, ConnectHandlingOnDemandEventArgs e);

        /// <summary>
        /// Rescales the layout sizes from the DPI they were last set for to the current one; e.g.
        /// 96 to 144 DPI gives factor 1.5, so height 40 becomes 60 and 23 becomes 34 because
        /// Math.Round rounds 34.5 to even.
        /// </summary>
        private bool AdjustConstsToDpi() {
            if (object.Equals(ConstsAtDpi, this.CurrentAutoScaleDimensions)) { return false; }
            float FactorHeight = CurrentAutoScaleDimensions.Height / ConstsAtDpi.Height;
            float FactorWidth = CurrentAutoScaleDimensions.Width / ConstsAtDpi.Width;
            _SearchBarHeight = (int)Math.Round(_SearchBarHeight * FactorHeight);
            cComboboxHeight = (int)Math.Round(cComboboxHeight * FactorHeight);
            cTextboxHeight = (int)Math.Round(cTextboxHeight * FactorHeight);
            cPaddingBetweenControls = (int)Math.Round(cPaddingBetweenControls * FactorWidth);
            cPaddingBetweenRelatedControls = (int)Math.Round(cPaddingBetweenRelatedControls * FactorWidth);
            cPaddingLeftRight = (int)Math.Round(cPaddingLeftRight * FactorWidth);
            ConstsAtDpi = CurrentAutoScaleDimensions;
            return true;
        }
        /// <summary>
        /// Base scaling runs only when the DPI changed, so a repeated call at the same DPI does not
        /// scale the child controls twice.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
            if (AdjustConstsToDpi()) {
                base.ScaleControl(factor, specified);
            }
        }

        public OKSearchBar() {
            this.SuspendLayout();
            this.InitializeComponent();
            // 96 DPI matches the ConstsAtDpi baseline, so the layout sizes start unscaled.
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ResumeLayout(false);

            if (this.DesignMode) {
                this.AdjustLayout();
            }

            // Zwangsformatierung erforderlich
            this.LabelSearch1.StateNormal.ShortText.Color1 = Constants.Wo5Colors.DescriptionLableForeColor;
            this.LabelSearch2.ForeColor = Constants.Wo5Colors.DescriptionLableForeColor;
            // The Alle button puts a single space into the text box, which matches every value as
            // shown in ApplyEscapesAndStandardWildCard.
            BtnSpcAlle.Click += BtnSpcAlle_Click;

            this.ComboboxSearch.ProvidedInfo = "Wählen Sie die Spalte aus, in der gesucht werden soll.";
            this.TextBoxSearch.ProvidedInfo = "Geben Sie einen Suchtext ein. Mit <STRG+ENTER> wechseln Sie zu der Spaltenauswahl <in Feld:>.";
        }

        private bool _ShowTopBorder = false;
        /// <summary>
        /// Layout sizes in pixels at 96 DPI; AdjustConstsToDpi rescales them in place and records
        /// the new DPI in ConstsAtDpi.
        /// </summary>
        private int _SearchBarHeight = 40;
        private int cComboboxHeight = 23;
        private int cTextboxHeight = 23;
        private int cPaddingBetweenControls = 20;
        private int cPaddingBetweenRelatedControls = 3;
        private int cPaddingLeftRight = 15;
        private SizeF ConstsAtDpi = new SizeF(96F, 96F);

        /// <summary>
        /// Gibt die instanz der aktuell aktiven Suche zurück bzw. setzt sie.
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISearchFilter ActualSearchFilter {
            get {
                return this._ActualSession;
            }
            // wird von den Init-Methoden als Setter wiederverwendet.
            set {
                // Only sessions created by an OKSearchBar, or null, are accepted; any other
                // ISearchFilter throws outside design mode.
                if (value is Session || value is null) {
                    if (!ReferenceEquals(_ActualSession, value)) {
                        // The outgoing session first receives the current text and column, so
                        // switching back restores what the user left there.
                        StoreStateToSession(_ActualSession);
                        // The handler moves with the active session, so only the shown session
                        // pushes its changes into the controls.
                        if (_ActualSession != null) { _ActualSession.SessionValuesChanged -= ActualSession_SessionValuesChanged; }
                        _ActualSession = (Session)value;
                        if (_ActualSession != null) { _ActualSession.SessionValuesChanged += ActualSession_SessionValuesChanged; }
                        this.RefreshGUI();
                    }
                }
                else if (!this.DesignMode) { throw new ArgumentException("Nur ISearchFilter die von OKSearchBar erzeugt wurden können zugewiesen werden!"); }
            }
        }
        private void ActualSession_SessionValuesChanged(object sender, EventArgs e) {
            this.SuspendLayout();
            try {
                // A name containing the comma separator is a combination entry and is selected by
                // its text; any other name is selected by value, and errors while selecting are
                // ignored.
                if (!string.IsNullOrEmpty(_ActualSession.ComboboxSearchColumn)) {
                    try {
                        if (_ActualSession.ComboboxSearchColumn.Contains(cCombinationColumnsSeperator.ToString())) {
                            this.ComboboxSearch.Text = _ActualSession.ComboboxSearchColumn;
                        }
                        else {
                            this.ComboboxSearch.SelectedValue = _ActualSession.ComboboxSearchColumn;
                        }
                    }
                    catch {
                    }
                }
                // Falls back to the first column when the stored name could not be selected.
                if (this.ComboboxSearch.SelectedIndex < 0 && this.ComboboxSearch.Items.Count > 0) {
                    this.ComboboxSearch.SelectedIndex = 0;
                }
                this.TextBoxSearch.Text = _ActualSession.SearchText;
                // Changes that come from typing are left to the timer; other changes, such as set
                // in code, filter at once.
                if (!IsInsideTimerTrigger) {
                    ApplyFilter((Session)sender);
                }
            }
            finally {
                this.ResumeLayout();
            }
        }

        private Session _ActualSession;
        /// <summary>
        /// Takes the combobox value (the Nam column); when it is null or DBNull it takes the
        /// selected row's display text, and with no selection it clears the column.
        /// </summary>
        private void StoreStateToSession(Session S) {
            if (ReferenceEquals(S, null)) { return; }
            this.SuspendLayout();
            // Batches the two property changes so at most one SessionValuesChanged is raised.
            S.SuspendValueChanges();

            try {
                if (this.ComboboxSearch.SelectedValue != null && !(this.ComboboxSearch.SelectedValue is DBNull)) {
                    S.ComboboxSearchColumn = this.ComboboxSearch.SelectedValue as string;
                }
                else if (this.ComboboxSearch.SelectedItem != null) {
                    S.ComboboxSearchColumn = ((DataRowView)this.ComboboxSearch.SelectedItem)[nameof(FilterableColumnsSource.DataSourceColumn.Disp)] as string;
                }
                else {
                    S.ComboboxSearchColumn = null;
                }
                S.SearchText = this.TextBoxSearch.Text;
            }
            finally {
                S.ResumeValueChanges();
                this.ResumeLayout();
            }
        }

        private bool IsRefreshingGUI;
        private bool IsInsideTimerTrigger;
        /// <summary>
        /// IsRefreshingGUI is saved and restored rather than reset, so a nested call does not let
        /// TextChanged through early.
        /// </summary>
        private void RefreshGUI() {
            var S = _ActualSession;
            this.SuspendLayout();
            bool WasRefreshingGUI = IsRefreshingGUI;
            IsRefreshingGUI = true;
            try {
                this.ComboboxSearch.DisplayMember = FilterableColumnsSource.DataSourceColumn.Disp.ToString();
                this.ComboboxSearch.ValueMember = FilterableColumnsSource.DataSourceColumn.Nam.ToString();

                if (S == null) {
                    this.ComboboxSearch.DataSource = null;
                    this.TextBoxSearch.Text = string.Empty;
                    this.ComboboxSearch.Text = string.Empty;
                }
                else {
                    this.ComboboxSearch.DataSource = S.ComboboxSearchSource;
                    // The bar is disabled when the session offers no searchable columns.
                    this.Enabled = S.ComboboxSearchSource.Count > 0;
                    if (!string.IsNullOrEmpty(S.ComboboxSearchColumn)) {
                        try {
                            if (S.ComboboxSearchColumn.Contains(cCombinationColumnsSeperator.ToString())) {
                                this.ComboboxSearch.Text = S.ComboboxSearchColumn;
                            }
                            else {
                                this.ComboboxSearch.SelectedValue = S.ComboboxSearchColumn;
                            }
                        }
                        catch {
                        }
                    }
                    if (this.ComboboxSearch.SelectedIndex < 0 && this.ComboboxSearch.Items.Count > 0) {
                        this.ComboboxSearch.SelectedIndex = 0;
                    }
                    this.TextBoxSearch.Text = S.SearchText;
                    // Writes back what the controls actually show, e.g. the first-item fallback,
                    // so session and GUI agree.
                    this.StoreStateToSession(_ActualSession);
                }
                this.BackColor = Color.Transparent;
                this.UpdateGUI();
            }
            finally {
                this.ResumeLayout();
                IsRefreshingGUI = WasRefreshingGUI;
            }
        }

        /// <summary>
        /// Erstellt eine Kapsel zum Suchen, die diesem OKSearchBar zugeordnet ist.
        /// </summary>
        public ISearchFilter CreateSession() {
            return new Session(this);
        }
        /// <summary>
        /// Creates a session, attaches it to the table and its filter column, and makes it the
        /// shown session.
        /// </summary>
        public ISearchFilter Init(Mode mode, DataTable dataTable, string SearchColumnName) {
            var Result = this.CreateSession();
            Result.Init(mode, dataTable, SearchColumnName);
            this.ActualSearchFilter = Result;
            return Result;
        }

        /// <summary>
        /// Skipped in design mode and when no session is shown.
        /// </summary>
        private void UpdateGUI() {
            if (!this.DesignMode && this._ActualSession != null) {
                this._ActualSession.UpdateGUI(this);
            }
        }

        private void OKSearchBar_Layout(object sender, LayoutEventArgs e) {
            // Relayouts only for layout events that name both an affected control and property.
            if (e.AffectedControl != null && e.AffectedProperty != null) {
                AdjustLayout();
            }
        }
        /// <summary>
        /// Lays out label, text box, second label and combobox left to right at fixed gaps; with
        /// the designer widths the text box starts at 15+56+3=74, the second label at 74+115+20=209
        /// and the combobox at 209+52+3=264.
        /// </summary>
        private void AdjustLayout() {
            TopBorder.Visible = ShowTopBorder;
            int CenterLineY = SearchBarHeight / 2;

            this.SuspendLayout();
            try {
                this.Height = SearchBarHeight;
                this.LabelSearch1.Top = ControlTop(LabelSearch1.Height, CenterLineY);
                this.LabelSearch1.Left = cPaddingLeftRight;
                this.TextBoxSearch.Top = ControlTop(TextBoxSearch.Height, CenterLineY);
                this.TextBoxSearch.Left = cPaddingLeftRight + LabelSearch1.Width + cPaddingBetweenRelatedControls;
                this.TextBoxSearch.Height = cTextboxHeight;

                this.LabelSearch2.Top = ControlTop(this.LabelSearch2.Height, CenterLineY);
                this.LabelSearch2.Left = cPaddingLeftRight + LabelSearch1.Width + cPaddingBetweenRelatedControls + TextBoxSearch.Width + cPaddingBetweenControls;

                this.ComboboxSearch.Top = ControlTop(ComboboxSearch.Height, CenterLineY);
                this.ComboboxSearch.Left = cPaddingLeftRight + LabelSearch1.Width + cPaddingBetweenRelatedControls + TextBoxSearch.Width + cPaddingBetweenControls + LabelSearch2.Width + cPaddingBetweenRelatedControls;
                this.ComboboxSearch.Height = cComboboxHeight;

            }
            finally {
                this.ResumeLayout(true);
            }
        }
        /// <summary>
        /// Centres a control on the bar's middle line, moved down by the border height when the top
        /// border shows; e.g. height 40, control 20 gives 10, or 11 with a 1-pixel border.
        /// </summary>
        private int ControlTop(int ControlHeight, int CenterLineY) {
            if (_ShowTopBorder) {
                return CenterLineY - (ControlHeight / 2) + TopBorder.Height;
            }
            else {
                return CenterLineY - (ControlHeight / 2);
            }
        }

        /// <summary>
        /// Debounces typing: disabling and re-enabling the timer restarts its interval, and the tag
        /// records which session to filter when it fires.
        /// </summary>
        private void TextBoxSearch_TextChanged(object sender, EventArgs e) {
            if (ReferenceEquals(_ActualSession, null)) { return; }
            // Text set by RefreshGUI itself is not treated as user input.
            if (IsRefreshingGUI) { return; }
            this.IsInsideTimerTrigger = true;
            try {
                this.timer1.Enabled = false;
                this.StoreStateToSession(_ActualSession);
                this.timer1.Tag = _ActualSession;
                this.timer1.Enabled = true;
            }
            finally {
                IsInsideTimerTrigger = false;
            }
        }
        /// <summary>
        /// Reuses the text-change path so a new column is stored and filtered after the same delay,
        /// then moves focus back to the search field.
        /// </summary>
        private void ComboboxSearch_SelectionChangeCommitted(object sender, EventArgs e) {
            this.TextBoxSearch_TextChanged(null, null);
            Cursor.Current = Cursors.Arrow;
            Control R = null;
            if (TextBoxSearch.CanFocus) {
                R = GUIHelpers.TabControlTranslator(this.TextBoxSearch);
            }
            if (R != null) {
                R.Focus();
            }
        }
        private void ComboboxSearch_KeyDown(object sender, KeyEventArgs e) {
        }
        /// <summary>
        /// Ctrl+Enter moves to the column box; SuppressKeyPress keeps the Enter from reaching the
        /// text box.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e) {
            if (e.Control && e.KeyCode == Keys.Return) {
                e.Handled = true;
                e.SuppressKeyPress = true;
                this.ComboboxSearch.Focus();
            }
        }

        /// <summary>
        /// Gets/Sets the value indicating whether to show or hide the border control at the top
        /// </summary>
        [Category("KIT.Appearance")]
        [Description("Decide if the TopBorder should be visible")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowTopBorder {
            get {
                return _ShowTopBorder;
            }
            set {
                // Takes effect at the next AdjustLayout.
                _ShowTopBorder = value;
            }
        }
        [Category("KIT.Appearance")]
        [Description("Sets the height of the Control.")]
        public int SearchBarHeight {
            get {
                return _SearchBarHeight;
            }
            set {
                _SearchBarHeight = value;
                this.UpdateGUI();
            }
        }
        /// <summary>
        /// Read by ApplyFilter and by CreateFilterExpressions; ConnectHandlingOnDemand handlers may
        /// change it just before each search.
        /// </summary>
        private bool _Connected;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Connected {
            get {
                return _Connected;
            }
            set {
                _Connected = value;
            }
        }

        private EventHandler _SearchSessionTriggered;
        public event EventHandler SearchSessionTriggered {
            add {
                EventHandler TempSearchSessionTriggered;
                EventHandler NewSearchSessionTriggered;
                do {
                    TempSearchSessionTriggered = _SearchSessionTriggered;
                    NewSearchSessionTriggered = (EventHandler)Delegate.Combine(TempSearchSessionTriggered, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _SearchSessionTriggered, NewSearchSessionTriggered, TempSearchSessionTriggered) != TempSearchSessionTriggered);
            }
            remove {
                EventHandler TempSearchSessionTriggered;
                EventHandler NewSearchSessionTriggered;
                do {
                    TempSearchSessionTriggered = _SearchSessionTriggered;
                    NewSearchSessionTriggered = (EventHandler)Delegate.Remove(TempSearchSessionTriggered, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _SearchSessionTriggered, NewSearchSessionTriggered, TempSearchSessionTriggered) != TempSearchSessionTriggered);
            }
        }

        /// <summary>
        /// Moves focus to the search field, sets a single space and selects it so the next
        /// keystroke replaces it.
        /// </summary>
        private void BtnSpcAlle_Click(object sender, EventArgs e) {
            Control R = null;
            if (TextBoxSearch.CanFocus) {
                R = GUIHelpers.TabControlTranslator(this.TextBoxSearch);
            }
            if (R != null) {
                R.Focus();
            }
            TextBoxSearch.Text = " ";
            TextBoxSearch.SelectAll();
        }

        /// <summary>
        /// The tag is cleared before filtering so the tick handles only the session it was started
        /// for.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e) {
            Timer T = sender as Timer;
            T.Enabled = false;
            Session S = T.Tag as Session;
            T.Tag = null;
            // WinForms hands an error of a tick to the thread's error handler; Mono's timer lets it leave the window's
            // message loop, which closed the list (a search text the filter can't read, "[M").
            try { ApplyFilter(S); }
            catch (Exception x) { Application.OnThreadException(x); }
        }
        /// <summary>
        /// Stops the timer so a pending tick does not filter again; handlers of
        /// ConnectHandlingOnDemand run first and may set Connected, which sends the search to
        /// SearchSessionTriggered instead of the local filter column.
        /// </summary>
        private void ApplyFilter(Session S) {
            this.timer1.Enabled = false;
            if (S != null) {
                this.OnConnectHandlingOnDemand(S);
                if (this.Connected) {
                    _SearchSessionTriggered?.Invoke(S, EventArgs.Empty);
                    return;
                }
                // The parent's layout is suspended while the filter column's expression is
                // recalculated.
                this.Parent.SuspendLayout();
                try {
                    S.ApplyFilter(this);
                }
                finally {
                    this.Parent.ResumeLayout();
                }
            }
        }

        private ConnectHandlingOnDemandHandler _ConnectHandlingOnDemand;
        private void OnConnectHandlingOnDemand(Session S) {
            _ConnectHandlingOnDemand?.Invoke(this, new ConnectHandlingOnDemandEventArgs(S));
        }
        public event ConnectHandlingOnDemandHandler ConnectHandlingOnDemand {
            add {
                ConnectHandlingOnDemandHandler TempConnectHandlingOnDemand;
                ConnectHandlingOnDemandHandler NewConnectHandlingOnDemand;
                do {
                    TempConnectHandlingOnDemand = _ConnectHandlingOnDemand;
                    NewConnectHandlingOnDemand = (ConnectHandlingOnDemandHandler)Delegate.Combine(TempConnectHandlingOnDemand, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _ConnectHandlingOnDemand, NewConnectHandlingOnDemand, TempConnectHandlingOnDemand) != TempConnectHandlingOnDemand);
            }
            remove {
                ConnectHandlingOnDemandHandler TempConnectHandlingOnDemand;
                ConnectHandlingOnDemandHandler NewConnectHandlingOnDemand;
                do {
                    TempConnectHandlingOnDemand = _ConnectHandlingOnDemand;
                    NewConnectHandlingOnDemand = (ConnectHandlingOnDemandHandler)Delegate.Remove(TempConnectHandlingOnDemand, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _ConnectHandlingOnDemand, NewConnectHandlingOnDemand, TempConnectHandlingOnDemand) != TempConnectHandlingOnDemand);
            }
        }

        /// <summary>
        /// Session-level handlers take precedence; the bar's own event is raised only when the
        /// session has none.
        /// </summary>
        private void OnGUIRefreshNeeded(Session S) {
            if (S.OnGUIRefreshNeeded()) { return; }
            _GUIRefreshNeeded?.Invoke(this, EventArgs.Empty);
        }
        private EventHandler _GUIRefreshNeeded;
        public event EventHandler GUIRefreshNeeded {
            add {
                EventHandler TempGUIRefreshNeeded;
                EventHandler NewGUIRefreshNeeded;
                do {
                    TempGUIRefreshNeeded = _GUIRefreshNeeded;
                    NewGUIRefreshNeeded = (EventHandler)Delegate.Combine(TempGUIRefreshNeeded, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _GUIRefreshNeeded, NewGUIRefreshNeeded, TempGUIRefreshNeeded) != TempGUIRefreshNeeded);
            }
            remove {
                EventHandler TempGUIRefreshNeeded;
                EventHandler NewGUIRefreshNeeded;
                do {
                    TempGUIRefreshNeeded = _GUIRefreshNeeded;
                    NewGUIRefreshNeeded = (EventHandler)Delegate.Remove(TempGUIRefreshNeeded, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _GUIRefreshNeeded, NewGUIRefreshNeeded, TempGUIRefreshNeeded) != TempGUIRefreshNeeded);
            }
        }

        /// <summary>
        /// Re-runs the search for the shown session at once, without waiting for the timer.
        /// </summary>
        public void RefreshSearchFilter() {
            if (_ActualSession!= null) { 
                ApplyFilter(_ActualSession);
            }
        }

        private string[][] _CombinationColumnNames;

        /// <summary>
        /// Defines combination columns, each given as display names separated by comma. 
        /// Entries with less than two names or with empty names are ignored.
        /// </summary>
        [Category("KIT.Behavior")]
        [Description("Defines DropDownEntries for Combined Columns. Use the Columns DisplayNames seperated by colons.")]
        public string[] CombinationColumns {
            // Joins each stored combination back with commas, e.g. ["Name","Ort"] gives
            // "Name,Ort".
            get {
                if (_CombinationColumnNames == null || _CombinationColumnNames.Length == 0) {
                    return new string[0];
                }

                StringBuilder Sb = new StringBuilder();
                List<string> TestResult = new List<string>();

                for (int i = 0; i < _CombinationColumnNames.Length; i++) {
                    if (_CombinationColumnNames[i].Length > 0) {
                        Sb.Length = 0;
                        Sb.Append(_CombinationColumnNames[i][0]);
                        for (int j = 1; j < _CombinationColumnNames[i].Length; j++) {
                            Sb.Append(',');
                            Sb.Append(_CombinationColumnNames[i][j]);
                        }
                        TestResult.Add(Sb.ToString());
                    }
                }
                return TestResult.ToArray();
            }
            // Keeps only entries with at least two comma-separated names that are all non-empty
            // after trimming; e.g. "Name, Ort" is kept as ["Name","Ort"], while "Name" and
            // "Name,,Ort" are dropped.
            set {
                List<string[]> TestResult = new List<string[]>();
                foreach (var D in value) {
                    var Arr = D.Split(cCombinationColumnsSeperator);
                    if (Arr.Length > 1) {
                        for (int i = 0; i < Arr.Length; i++) {
                            Arr[i] = Arr[i].Trim();
                        }
                        if (Array.TrueForAll(Arr, MeintanceSuchbarsplitColumns)) {
                            TestResult.Add(Arr);
                        }
                    }
                }
                _CombinationColumnNames = TestResult.ToArray();
            }
        }
        /// <summary>
        /// Returns an empty array when no combinations were set, so CreateDropDownSource can loop
        /// without a null check.
        /// </summary>
        public string[][] GetCombinationColumnNames() {
            return _CombinationColumnNames ?? new string[0][];
        }

        /// <summary>
        /// Detaches the caller only if it is the shown session; EndRefreshingColumnSource
        /// reattaches it when nothing else was shown meanwhile.
        /// </summary>
        public void BeginRefreshingColumnSource(ISearchFilter Caller) {
            if (ReferenceEquals(Caller, this.ActualSearchFilter)) {
                this.ActualSearchFilter = null;
            }
        }

        public void EndRefreshingColumnSource(ISearchFilter Caller) {
            if (ActualSearchFilter == null) {
                ActualSearchFilter = Caller;
            }
        }

        #region Designer
        private IContainer components;
        private Timer timer1;
        private OKLabel LabelSearch1;
        private OKPanel OkContainer;
        public OKTextboxLight TextBoxSearch;
        public OKCombobox ComboboxSearch;
        private OKBorderEdge TopBorder;
        private Label LabelSearch2;
        public ButtonSpecAny BtnSpcAlle;

        /// <summary>
        /// Disposing the components container also disposes the timer created on it.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls; the timer interval of 300 ms is the delay between the last
        /// keystroke and the search.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            this.timer1 = new Timer(this.components);
            this.OkContainer = new OKPanel();
            this.LabelSearch2 = new Label();
            this.TopBorder = new OKBorderEdge();
            this.TextBoxSearch = new OKTextboxLight();
            this.BtnSpcAlle = new ButtonSpecAny();
            this.LabelSearch1 = new OKLabel();
            this.ComboboxSearch = new OKCombobox();
            ((ISupportInitialize)(this.OkContainer)).BeginInit();
            this.OkContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 300;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // OkContainer
            // 
            this.OkContainer.Controls.Add(this.LabelSearch2);
            this.OkContainer.Controls.Add(this.TopBorder);
            this.OkContainer.Controls.Add(this.TextBoxSearch);
            this.OkContainer.Controls.Add(this.LabelSearch1);
            this.OkContainer.Controls.Add(this.ComboboxSearch);
            this.OkContainer.Dock = DockStyle.Fill;
            this.OkContainer.Location = new Point(0, 0);
            this.OkContainer.Name = "OkContainer";
            this.OkContainer.PanelBackStyle = (PaletteBackStyle)52;
            this.OkContainer.Size = new Size(957, 40);
            this.OkContainer.TabIndex = 9;
            // 
            // LabelSearch2
            // 
            this.LabelSearch2.BackColor = Color.Transparent;
            this.LabelSearch2.Location = new Point(202, 8);
            this.LabelSearch2.Name = "LabelSearch2";
            this.LabelSearch2.Size = new Size(52, 20);
            this.LabelSearch2.TabIndex = 15;
            this.LabelSearch2.Text = "in Feld:";
            this.LabelSearch2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // TopBorder
            // 
            this.TopBorder.Dock = DockStyle.Top;
            this.TopBorder.Location = new Point(0, 0);
            this.TopBorder.Name = "TopBorder";
            this.TopBorder.Size = new Size(957, 1);
            this.TopBorder.StateCommon.Color1 = Color.DarkGray;
            this.TopBorder.StateCommon.ColorStyle = PaletteColorStyle.Solid;
            this.TopBorder.StateCommon.Width = 1;
            this.TopBorder.TabIndex = 12;
            this.TopBorder.TabStop = false;
            this.TopBorder.Text = "okBorderEdge1";
            // 
            // TextBoxSearch
            // 
            this.TextBoxSearch.ButtonSpecs.AddRange(new ButtonSpecAny[] { this.BtnSpcAlle });
            this.TextBoxSearch.Chars_Allowed = "";
            this.TextBoxSearch.Location = new Point(86, 8);
            this.TextBoxSearch.MarkTextOnEnter = true;
            this.TextBoxSearch.Name = "TextBoxSearch";
            this.TextBoxSearch.ProvidedInfo = "";
            this.TextBoxSearch.Size = new Size(115, 20);
            this.TextBoxSearch.TabIndex = 0;
            this.TextBoxSearch.TabOnEnterKey = true;
            this.TextBoxSearch.WordWrap = false;
            this.TextBoxSearch.KeyDown += new KeyEventHandler(this.TextBoxSearch_KeyDown);
            this.TextBoxSearch.TextChanged += new EventHandler(this.TextBoxSearch_TextChanged);
            // 
            // BtnSpcAlle
            // 
            this.BtnSpcAlle.Style = (PaletteButtonStyle)10;
            this.BtnSpcAlle.Text = "Alle";
            this.BtnSpcAlle.UniqueName = "FF4A195CD72C4000FF4A195CD72C4000";
            this.BtnSpcAlle.Visible = false;
            // 
            // LabelSearch1
            // 
            this.LabelSearch1.AutoSize = false;
            this.LabelSearch1.Location = new Point(29, 8);
            this.LabelSearch1.Name = "LabelSearch1";
            this.LabelSearch1.Size = new Size(56, 20);
            this.LabelSearch1.StateCommon.ShortText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.LabelSearch1.StateCommon.ShortText.TextH = PaletteRelativeAlign.Far;
            this.LabelSearch1.TabIndex = 11;
            this.LabelSearch1.TabStop = false;
            this.LabelSearch1.Values.Text = "Suche:";
            // 
            // ComboboxSearch
            // 
            this.ComboboxSearch.AlwaysActive = false;
            this.ComboboxSearch.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboboxSearch.DropDownWidth = 200;
            this.ComboboxSearch.FormattingEnabled = false;
            this.ComboboxSearch.Location = new Point(260, 8);
            this.ComboboxSearch.MarkTextOnEnter = false;
            this.ComboboxSearch.Name = "ComboboxSearch";
            this.ComboboxSearch.ProvidedInfo = "";
            this.ComboboxSearch.ShowEditButton = false;
            this.ComboboxSearch.Size = new Size(248, 20);
            this.ComboboxSearch.TabIndex = 1;
            this.ComboboxSearch.TabOnEnterKey = false;
            this.ComboboxSearch.TabStop = false;
            this.ComboboxSearch.SelectionChangeCommitted += new EventHandler(this.ComboboxSearch_SelectionChangeCommitted);
            this.ComboboxSearch.KeyDown += new KeyEventHandler(this.ComboboxSearch_KeyDown);
            // 
            // OKSearchBar
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = Color.Gainsboro;
            this.Controls.Add(this.OkContainer);
            this.Name = "OKSearchBar";
            this.Size = new Size(957, 40);
            this.Layout += new LayoutEventHandler(this.OKSearchBar_Layout);
            ((ISupportInitialize)(this.OkContainer)).EndInit();
            this.OkContainer.ResumeLayout(false);
            this.OkContainer.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
