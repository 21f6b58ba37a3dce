/*
 * Wraps an OKDataBaseSearch for person searches and exposes its three command triggers: full
 * search, lookup by primary key and drop-down fast search. InitializeComponent builds the search,
 * the full-search data set definition and the triggers. Every constructor runs it before the
 * search mode names the full-search session. The trigger commands and events forward to those
 * trigger objects, and command changes are wrapped in BeginInit/EndInit, which count nesting so
 * only the outermost pair reaches the search. TryNameFirmaOptimizing rewrites a session's main
 * SELECT so it also returns computed columns that fall back from one name field to the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Microsoft.Win32;

using IxvoTia.OfficeKit.Krypton.Toolkit;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.Wo5.Constants;


namespace IxvoTia.Wo5.GUITools
{
    public class OKMaskSearchSearches : Component, ISupportInitialize
    {
        /// <summary>
        /// Aliases of the two computed columns added by TryNameFirmaOptimizing; the same text is
        /// used in the outer SELECT and in the alias map.
        /// </summary>
        private const string AliasNachnameFirma = "_i_fs_Nachname (Firma)";
        private const string AliasFirmaNachname = "_i_fs_Firma (Nachname)";
        /// <summary>
        /// Column references exactly as they must appear in the SELECT text, brackets and case
        /// included, for the rewrite to recognise them.
        /// </summary>
        private const string DbNachname = "[TPerson].[NachName]";
        private const string DbFirma = "[TPerson].[Firma]";

        /// <summary>
        /// Cached main database type: -1 means not yet read, -2 means the lookup threw; any other
        /// value is what PrincipalAccess.GetMainDbType returned.
        /// </summary>
        private static DataBaseTypes _DbType = (DataBaseTypes)(-1); 


        /// <summary>
        /// Nesting depth of BeginInit calls; only the step from 0 to 1 and the return to 0 are
        /// passed on to DataBaseSearch.
        /// </summary>
        private int BeginInitCount = 0;

        private IContainer components;


        protected OKDataBaseSearch.SearchTrigger_Command FullSearchCommandTrigger;
        protected OKDataBaseSearch.SearchTrigger_Command LookupDataForPrimaryKeyCommandTrigger;
        protected OKDataBaseSearch.SearchTrigger_Command DropDownFastSearchCommandTrigger;

        protected OKDataBaseSearch DataBaseSearch;
        protected OKSearchDataSetDefinition FullSearchDataSetDefinition;

        /// <summary>
        /// Filled through the designer's content serialization, since FastSearchDataSets has only a
        /// getter.
        /// </summary>
        private List<OKSearchDataSetDefinitionBase> _FastSearchDataSets = new List<OKSearchDataSetDefinitionBase>();

        /// <summary>
        /// These constructors are private, so derived classes must go through the protected ones,
        /// which also apply a search mode.
        /// </summary>
        private OKMaskSearchSearches()
        {
            this.InitializeComponent();
        }

        private OKMaskSearchSearches(IContainer container)
        {
            // The component joins the container before its parts are built, so disposing that
            // container also disposes this object.
            container.Add(this);

            this.InitializeComponent();
        }

        protected OKMaskSearchSearches(OKMaskSearch.Search SearchMode)
            : this()
        {
            this.ApplySearchMode(SearchMode);
        }

        protected OKMaskSearchSearches(OKMaskSearch.Search SearchMode, IContainer container)
            : this(container)
        {
            this.ApplySearchMode(SearchMode);
        }

        private void ApplySearchMode(OKMaskSearch.Search SearchMode)
        {
            // For a mode whose text is M the session name becomes PersonMFullSearch;
            // FullSearchDataSetDefinition already exists here because the chained constructor ran
            // InitializeComponent.
            FullSearchDataSetDefinition.GlobalSearchSessionName = String.Format("Person{0}FullSearch",SearchMode.ToString());
        }

        #region Hilfsproperties


        #region FastSearchDataSets (D)

        [Category("KIT.Data"), Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Suchen für Suchoptionen aus DropDown 'in Feld'...")]
        [Editor(typeof(ownCollectionEditor), typeof(UITypeEditor))]
        internal List<OKSearchDataSetDefinitionBase> FastSearchDataSets
        {
            get
            {
                return _FastSearchDataSets;
            }
        }

        #endregion FastSearchDataSets (D)

        #region FullSearchCommandTrigger (D)

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public OKCommand FullSearchTriggerCommand
        {
            get
            {
                return FullSearchCommandTrigger.TriggerCommand;
            }
            set
            {
                // An equal command is ignored; otherwise the trigger changes inside an init
                // bracket, and the finally block keeps the counter balanced if the assignment
                // throws.
                if (!Object.Equals(FullSearchTriggerCommand, value))
                {
                    BeginInit();
                    try
                    {
                        FullSearchCommandTrigger.TriggerCommand = value;
                    }
                    finally
                    {
                        EndInit();
                    }
                }
            }
        }

        [Browsable(false)]
        internal event CancelEventHandler FullSearchTrigger_BeforeSearchCall
        {
            // Handlers are stored on the trigger object itself, so they stay attached when only
            // the trigger's command is replaced.
            add
            {
                FullSearchCommandTrigger.BeforeSearchCall += value;
            }
            remove
            {
                FullSearchCommandTrigger.BeforeSearchCall -= value;
            }
        }

        [Browsable(false)]
        internal event EventHandler FullSearchTrigger_AfterSearchCall
        {
            add
            {
                FullSearchCommandTrigger.AfterSearchCall += value;
            }
            remove
            {
                FullSearchCommandTrigger.AfterSearchCall -= value;
            }
        }

        [Browsable(false)]
        internal event OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler FullSearchTrigger_SearchResultDataAvailable
        {
            add
            {
                FullSearchCommandTrigger.SearchResultDataAvailable += value;
            }
            remove
            {
                FullSearchCommandTrigger.SearchResultDataAvailable -= value;
            }
        }

        [Browsable(false)]
        internal event OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler FullSearchTrigger_RequestEditPluginCreationID
        {
            add
            {
                FullSearchCommandTrigger.RequestEditPluginCreationID += value;
            }
            remove
            {
                FullSearchCommandTrigger.RequestEditPluginCreationID -= value;
            }
        }

        [Browsable(false)]
        internal event OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler FullSearchTrigger_RequestNewPluginCreationID
        {
            add
            {
                FullSearchCommandTrigger.RequestNewPluginCreationID += value;
            }
            remove
            {
                FullSearchCommandTrigger.RequestNewPluginCreationID -= value;
            }
        }

        #endregion FullSearchCommandTrigger (D)

        #region LookupDataForPrimaryKeyCommandTrigger (D)

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public OKCommand LookupDataForPrimaryKeyCommand
        {
            get
            {
                return LookupDataForPrimaryKeyCommandTrigger.TriggerCommand;
            }
            set
            {
                // Same pattern as FullSearchTriggerCommand: equal values are skipped and the
                // change is made inside an init bracket.
                if (!Object.Equals(LookupDataForPrimaryKeyCommand, value))
                {
                    BeginInit();

                    try
                    {
                        LookupDataForPrimaryKeyCommandTrigger.TriggerCommand = value;
                    }
                    finally
                    {
                        EndInit();
                    }
                }
            }
        }

        /// <summary>
        /// These forward to the lookup trigger, which InitializeComponent configures with
        /// AutoOkWithOneResult set to true.
        /// </summary>
        [Browsable(false)]
        internal event CancelEventHandler LookupDataForPrimaryKeyTrigger_BeforeSearchCall
        {
            add
            {
                LookupDataForPrimaryKeyCommandTrigger.BeforeSearchCall += value;
            }
            remove
            {
                LookupDataForPrimaryKeyCommandTrigger.BeforeSearchCall -= value;
            }
        }

        [Browsable(false)]
        internal event EventHandler LookupDataForPrimaryKeyTrigger_AfterSearchCall
        {
            add
            {
                LookupDataForPrimaryKeyCommandTrigger.AfterSearchCall += value;
            }
            remove
            {
                LookupDataForPrimaryKeyCommandTrigger.AfterSearchCall -= value;
            }
        }

        [Browsable(false)]
        internal event OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler LookupDataForPrimaryKeyTrigger_SearchResultDataAvailable
        {
            add
            {
                LookupDataForPrimaryKeyCommandTrigger.SearchResultDataAvailable += value;
            }
            remove
            {
                LookupDataForPrimaryKeyCommandTrigger.SearchResultDataAvailable -= value;
            }
        }

        #endregion LookupDataForPrimaryKeyCommandTrigger (D)

        #region DropDownFastSearchCommandTrigger (D)

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public OKCommand DropDownFastSearchCommand
        {
            get
            {
                return DropDownFastSearchCommandTrigger.TriggerCommand;
            }
            set
            {
                if (!Object.Equals(DropDownFastSearchCommand, value))
                {
                    BeginInit();

                    try
                    {
                        DropDownFastSearchCommandTrigger.TriggerCommand = value;
                    }
                    finally
                    {
                        EndInit();
                    }
                }
            }
        }

        /// <summary>
        /// These forward to the fast-search trigger, which InitializeComponent configures with
        /// UseFullSearch set to false.
        /// </summary>
        [Browsable(false)]
        internal event CancelEventHandler DropDownFastSearchTrigger_BeforeSearchCall
        {
            add
            {
                DropDownFastSearchCommandTrigger.BeforeSearchCall += value;
            }
            remove
            {
                DropDownFastSearchCommandTrigger.BeforeSearchCall -= value;
            }
        }

        [Browsable(false)]
        internal event EventHandler DropDownFastSearchTrigger_AfterSearchCall
        {
            add
            {
                DropDownFastSearchCommandTrigger.AfterSearchCall += value;
            }
            remove
            {
                DropDownFastSearchCommandTrigger.AfterSearchCall -= value;
            }
        }

        [Browsable(false)]
        internal event OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler DropDownFastSearchTrigger_SearchResultDataAvailable
        {
            add
            {
                DropDownFastSearchCommandTrigger.SearchResultDataAvailable += value;
            }
            remove
            {
                DropDownFastSearchCommandTrigger.SearchResultDataAvailable -= value;
            }
        }

        #endregion DropDownFastSearchCommandTrigger (D)

        #region OwnerControl (D)

        /// <summary>
        /// Holds no state of its own; reads and writes go straight to DataBaseSearch.OwnerControl.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal ContainerControl OwnerControl
        {
            get
            {
                return DataBaseSearch.OwnerControl;
            }
            set
            {
                DataBaseSearch.OwnerControl = value;
            }
        }

        protected bool Initializing
        {
            get
            {
                return BeginInitCount > 0;
            }
        }

        #endregion OwnerControl (D)

        #endregion Hilfsproperties

        #region Interfaces

        /// <summary>
        /// Example: two BeginInit calls raise the count to 2 but call DataBaseSearch.BeginInit
        /// once; the first EndInit leaves 1 and does nothing, and the second reaches 0 and calls
        /// DataBaseSearch.EndInit.
        /// </summary>
        public virtual void BeginInit()
        {
            if (!Initializing)
            {
                ((ISupportInitialize)DataBaseSearch).BeginInit();
            }

            BeginInitCount++;
        }

        public virtual void EndInit()
        {
            // The decrement comes before the check, so the call that brings the count back to 0 is
            // the one that forwards; an EndInit without a matching BeginInit makes the count
            // negative and still forwards.
            BeginInitCount--;

            if (!Initializing)
            {
                ((ISupportInitialize)DataBaseSearch).EndInit();
            }
        }

        #endregion Interfaces

        /// <summary>
        /// Looks the type up once for all instances and caches it in _DbType; a failed lookup is
        /// cached as -2 and not retried.
        /// </summary>
        private static DataBaseTypes DbType
        {
            get
            {
                if (_DbType == (DataBaseTypes)(-1))
                {
                    try
                    {
                        _DbType = PrincipalAccess.GetMainDbType();
                    }
                    catch
                    {
                        _DbType = (DataBaseTypes)(-2);
                    }
                }

                return _DbType;
            }
        }

        /// <summary>
        /// Returns true when the SELECT was rewritten and stored back into the session, and false
        /// when the session keeps its statement.
        /// </summary>
        protected bool TryNameFirmaOptimizing(DbManager.ISession SearchSession)
        {
            // The old row limit is restored only on the false path; after a rewrite the session
            // keeps Int32.MinValue.
            var OldMaxRowCount = SearchSession.MaxRowCount;
            SearchSession.MaxRowCount = Int32.MinValue;
            String SQL = DbManager.SearchSessionGetMainSelect(SearchSession);
            // The case-sensitive search takes the first WHERE; when there is none, the whole
            // statement serves as the select part used for the alias map.
            Int32 WhereIndex = SQL.IndexOf("WHERE");
            String SelectSQL = (WhereIndex > -1 ? SQL.Substring(0, WhereIndex) : SQL).Trim();

            Dictionary<String, String> AliasDictionary = DbManager.GetAliasToDbFieldDictionary(SearchSession, SelectSQL);

            // Matches a bracketed table.column reference, with an optional AS [alias], that is
            // directly followed by a comma or by FROM; Db captures the reference and Item the
            // whole match, alias included.
            Regex rgxDBItemPattern = new Regex(@"(?<Item>(?<Db>\[[^\]]+\].\[[^\]]+\])( AS (?<Alias>\[[^\]]+\]))?)(?=\s*FROM|,)", RegexOptions.ExplicitCapture);

            // The replacement runs over the full statement, WHERE part included, but only
            // references followed by a comma or FROM are touched.
            String NewSelect = rgxDBItemPattern.Replace(SQL, NameFirmaOptimizer_InnerSelect);
            
            // Any textual change from the replacement counts as a rewrite.
            Boolean Optimized = !String.Equals(NewSelect, SQL);
            if (Optimized)
            {
                // Example: for SELECT [TPerson].[ID],[TPerson].[NachName] FROM TPerson, the outer
                // list is the text before the first " FROM" and gains ,[_i_fs_Nachname (Firma)],
                // because the inner select now contains that alias.
                String OuterSelect = SQL.Substring(0, SQL.IndexOf(" FROM"));
                if (NewSelect.Contains(AliasFirmaNachname))
                {
                    OuterSelect = String.Format("{0},[{1}]", OuterSelect, AliasFirmaNachname);
                }

                if (NewSelect.Contains(AliasNachnameFirma))
                {
                    OuterSelect = String.Format("{0},[{1}]", OuterSelect, AliasNachnameFirma);
                }

                // The result selects from the inner statement as a derived table, OuterSelect FROM
                // (NewSelect), so any WHERE condition stays inside the parentheses.
                SQL = String.Format("{1} FROM ({0})", NewSelect, OuterSelect);
                // Both aliases are added whether or not their column occurred, and Dictionary.Add
                // throws ArgumentException if the map already holds either key.
                AliasDictionary.Add(AliasNachnameFirma, "[_i_fs_Nachname (Firma)]");
                AliasDictionary.Add(AliasFirmaNachname, "[_i_fs_Firma (Nachname)]");


                DbManager.SearchSessionSetMainSelect(SearchSession, SQL, AliasDictionary);
            }
            else
            {
                SearchSession.MaxRowCount = OldMaxRowCount;
            }

            return Optimized;
        }

        /// <summary>
        /// Replacement callback for Regex.Replace. A recognised column is kept and followed by a
        /// computed column that yields the other field when this one is null, or when it is empty
        /// and the other is not null. For example, NachName '' with Firma 'X' gives 'X', while
        /// NachName 'Y' gives 'Y'. Other matches are reduced to the Db group.
        /// </summary>
        private static String NameFirmaOptimizer_InnerSelect(Match m)
        {
            switch (m.Groups["Db"].Value)
            {
                case DbNachname:
                    return DbNachname + String.Format(",IIF(ISNULL({0}) OR ({0}='' AND NOT ISNULL({1})), {1}, {0}) AS [{2}]", DbNachname, DbFirma, AliasNachnameFirma);

                case DbFirma:
                    return DbFirma + String.Format(",IIF(ISNULL({0}) OR ({0}='' AND NOT ISNULL({1})), {1}, {0}) AS [{2}]", DbFirma, DbNachname, AliasFirmaNachname);

                default:
                    return m.Groups["Db"].Value;
            }
        }

        /// <summary>
        /// Applies the same fallback rule written with IS NULL tests; unrecognised matches keep the
        /// whole Item, alias included.
        /// </summary>
        private static String NameFirmaOptimizer_Access(Match m)
        {
            switch (m.Groups["Db"].Value)
            {
                case DbNachname:
                    return String.Format("{0},IIF(({0} IS NULL) OR ({0}='' AND NOT ({1} IS NULL)), {1}, {0}) AS [{2}]", DbNachname, DbFirma, AliasNachnameFirma);

                case DbFirma:
                    return String.Format("{0},IIF(({0} IS NULL) OR ({0}='' AND NOT ({1} IS NULL)), {1}, {0}) AS [{2}]", DbFirma, DbNachname, AliasFirmaNachname);

                default:
                    return m.Groups["Item"].Value;
            }
        }

        /// <summary>
        /// Applies the same fallback rule with CASE WHEN instead of IIF; unrecognised matches also
        /// keep the whole Item.
        /// </summary>
        private static String NameFirmaOptimizer_SQLServer(Match m)
        {
            switch (m.Groups["Db"].Value)
            {
                case DbNachname:
                    return String.Format("{0},CASE WHEN ({0} IS NULL) OR ({0}='' AND NOT ({1} IS NULL)) THEN {1} ELSE {0} END AS [{2}]", DbNachname, DbFirma, AliasNachnameFirma);

                case DbFirma:
                    return String.Format("{0},CASE WHEN ({0} IS NULL) OR ({0}='' AND NOT ({1} IS NULL)) THEN {1} ELSE {0} END AS [{2}]", DbFirma, DbNachname, AliasFirmaNachname);

                default:
                    return m.Groups["Item"].Value;
            }
        }
        #region IDisposable Member

        /// <summary>
        /// Disposing the designer container also disposes FullSearchDataSetDefinition, which was
        /// created with that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion IDisposable Member

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            DataBaseSearch = new OKDataBaseSearch();
            FullSearchDataSetDefinition = new OKSearchDataSetDefinition(components);
            FullSearchCommandTrigger = new OKDataBaseSearch.SearchTrigger_Command();
            LookupDataForPrimaryKeyCommandTrigger = new OKDataBaseSearch.SearchTrigger_Command();
            DropDownFastSearchCommandTrigger = new OKDataBaseSearch.SearchTrigger_Command();

            ((ISupportInitialize)(DataBaseSearch)).BeginInit();

            DataBaseSearch.SearchDataSetConfig_Full = FullSearchDataSetDefinition;
            DataBaseSearch.Settings.NewButtonSplitEntries = new string[]
            {
                "Kunde", 
                "Lieferant", 
                "Vertreter"
            };

            DataBaseSearch.Trigger.Add(FullSearchCommandTrigger);
            DataBaseSearch.Trigger.Add(LookupDataForPrimaryKeyCommandTrigger);
            DataBaseSearch.Trigger.Add(DropDownFastSearchCommandTrigger);

            FullSearchDataSetDefinition.DisplayName = null;
            FullSearchDataSetDefinition.MyProperty = 0;
            FullSearchDataSetDefinition.Sorting = new string[]
            {
                "TPerson.NachName,asc", 
                "TPerson.PLZ,asc"
            };

            LookupDataForPrimaryKeyCommandTrigger.AutoOkWithOneResult = true;

            DropDownFastSearchCommandTrigger.UseFullSearch = false;


            ((ISupportInitialize)(DataBaseSearch)).EndInit();


        }

        #endregion Component Designer generated code
    }
}
