/*
 * Runs a record search as a plugin window and sends the user's choice back as a packed byte
 * buffer. The constructors unpack the settings, create a DataBaseSearch, load an initial result
 * set and pick one of two layouts: a full dialog, or a borderless drop-down placed under the
 * caller's bounds. Results reach the grid through SearchBindingSource, which is rebound whenever
 * DbSearch raises RefreshSearchResultBinding. For each query, IsConnectedSearchNeeded decides
 * between a new database query and a filter on rows already loaded, and records what it decided in
 * the LastConnected* and WildCardSearch fields. In drop-down mode the caller drives the form
 * through RemoteHandler messages and gets keys and focus back through SendFocusToCallerWithKey.
 * Every command ends in SendResult, which packs the action, the rows and the dialog memento for
 * ReturnValueSender.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingImplementations;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.WinForms;
using IxvoTia.RegularExpression;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Tools.Search_Extra_Controls;
using SimmoTech.Utils.Serialization;

namespace IxvoTia.Wo5.Tools
{
	/// <summary>
	/// Search dialog as a self-contained plugin. The searching itself takes place
	/// in another plugin (main part), which receives the results of this dialog.
	/// </summary>
	[GUIPlugin("KIT", "SearchWindow", "Modeless", typeof(IModelessUIPlugin),
		"Suche", "", "Sucht nach Datensätzen in der Datenbank", "#38F39F")]
	[GUIPlugin("KIT", "SearchWindow", "Modal",
		"Suche", "", "Sucht nach Datensätzen in der Datenbank", "#38F39F")]
	public partial class Suche
		: KitModalWindow, IMementoOwner, IModelessUIPlugin, IPlugin, IPluginEqualityHandling, IKitLifetimeHandling,
		IModelessDialogUIHandling, IPluginStateHandling, IDisposableHandling
	{
        #region Designconstants

		/// <summary></summary>
		private int DropDownSearchNewButtonHeight;
		/// <summary></summary>
		private int DropDownSearchDivHeight = 1;
        /// <summary></summary>
		private int DropDownSearchDescriptionHeight = 20;
		/// <summary></summary>
		private const int maxCountOfDropDownItems = 10;
		/// <summary></summary>
		private int SearchDGVBorderWidth = 1;

		/// <summary></summary>
		private float ColumnHeaderHeight = 22;
		/// <summary></summary>
		private SizeF ScaledToDPI = new SizeF(96, 96);
		/// <summary></summary>
		private Color ForeColorActiveColumnHeader = Color.White;
		/// <summary></summary>
		private Color BackColorActiveColumnHeader = Color.DarkGray;

		#endregion

		/// <summary></summary>
        private OKBindingSource SearchBindingSource = new OKBindingSource();
		/// <summary></summary>
        private bool IsDropDownLayout = false;
		/// <summary></summary>
		private bool IsInitialSearch = true;

		/// <summary></summary>
		private DbManager.InjectDbAccessHelpersSession<DbManager.ISession> InjectDb;
        /// <summary></summary>
        private DataBaseSearch.SearchSettings Settings;
        /// <summary></summary>
        private ISearchFilter SearchBarSession;
        /// <summary></summary>
		private DataBaseSearch DbSearch;
        /// <summary></summary>
        private ICallbackMessages<byte[]> ReturnValueSender;
        /// <summary></summary>
        private bool HasExtraControl;
        /// <summary></summary>
        private DataBaseSearch.IResultProvider ExtraControl;
        /// <summary></summary>
        private bool HasExtraView;
        /// <summary></summary>
        private ExtraControlBase ExtraView;
        /// <summary></summary>
        private int PrimaryKey;
        /// <summary></summary>
        private static KeysConverter kc = new KeysConverter();
        /// <summary></summary>
        private Point DropDownLocation;
        /// <summary></summary>
        private Size MaxDropDownSize;
        /// <summary></summary>
        private DataBaseSearch.SearchSettings.Behavior PositioningMode;
        /// <summary></summary>
        private bool Searching = false;
        /// <summary></summary>
        private string LastConnectedSearchColumn;
        /// <summary></summary>
        private string[] LastConnectedSearchTextParts = null;
        /// <summary></summary>
        private bool WildCardSearch = false;
        /// <summary></summary>
        private string LastConnectedSearch;

        /// <summary></summary>
		private Point _NormalLocation;
		/// <summary></summary>
		private Size _NormalSize;
        /// <summary></summary>
        private IMemento _RuntimeGridMemento;
        /// <summary></summary>
        private static Regex WildCardMatch = new HasWildcardsParser_Standard();
        /// <summary></summary>
        private bool GridShowsContextMenu = false;
        /// <summary></summary>
        private System.Windows.Forms.Timer UnFocusTimer;
        /// <summary></summary>
        private bool IgnoreDeactivateOnce;

        /// <summary>Key codes that are passed on to the search text.</summary>
        private const Keys TextInputKeyMask = (Keys)0xFF48;

	    #region Ctors
		/// <summary></summary>
		private Suche()
		{
			// Layout is suspended while the designer builds the controls and is resumed with
			// ResumeLayout(false) below, so no layout pass runs on half-configured controls.
			SuspendLayout();

			// The designer controls must exist before the next lines, because DoScaling reads
			// AutoScaleFactor, and that factor only has meaning once the designer values and the
			// scaling mode are in place.
			InitializeComponent();
			// The designer sets AutoScaleMode to Inherit. Switching here to Dpi with a 96x96 base
			// makes the form scale from a 96-DPI design, so at 144 DPI every designer size grows
			// by 1.5.
			this.AutoScaleDimensions = ScaledToDPI;
			this.AutoScaleMode = AutoScaleMode.Dpi;
			// DoScaling scales the non-designer values ColumnHeaderHeight and ScaledToDPI by the
			// same factor that WinForms applies to the controls.
			DoScaling();

			// Passing false skips an immediate layout pass; the public constructors run their own
			// SuspendLayout/ResumeLayout pair after applying the settings.
			ResumeLayout(false);
            
            // Every constructor goes through this one, so the search bar always has this handler.
            // It sets SearchBar.Connected for each query to choose between a database query and a
            // local filter.
            SearchBar.ConnectHandlingOnDemand += SearchBar_ConnectHandlingOnDemand;
		}

		/// <summary>
		/// Multiplies ColumnHeaderHeight and ScaledToDPI by the current AutoScaleFactor. Because it
		/// scales the stored values in place, a second call would apply the factor twice. Example:
		/// factor 1.25 turns header height 22 into 27.5, and the 96x96 base into 120x120.
		/// </summary>
		private void DoScaling()
		{
			if (this.AutoScaleFactor.Height != 1.0f)
				ColumnHeaderHeight *= this.AutoScaleFactor.Height;

			// The base size after scaling is kept in ScaledToDPI; with a factor of 1.5 it becomes
			// 144x144.
			ScaledToDPI = new SizeF(ScaledToDPI.Width * this.AutoScaleFactor.Width,
			 						this.AutoScaleFactor.Height * ScaledToDPI.Height);
		}

        /// <summary>
        /// Ctor for initialisation from main part of the plugin.
        /// </summary>
        /// <param name="InputValues">Packed input values</param>
        /// <param name="ReturnValueSender">Receiver of resulting values</param>
		public Suche(byte[] InputValues, ICallbackMessages<byte[]> ReturnValueSender) : this()
		{
			// The whole setup runs inside try/finally, so ResumeLayout at the end runs even when
			// unpacking the settings or the database initialisation throws.
			SuspendLayout();
			try
			{
                // The drop-down "new" button is made exactly one grid row high. DropDownSize and
                // LayoutAsDropDown both add this height when they reserve footer space.
                DropDownSearchNewButtonHeight = SearchDataGridView.RowTemplate.Height;

				// The header height becomes the DPI-scaled value and is then frozen (no auto-size,
				// no row resizing). DropDownSize can then compute the drop-down height from fixed
				// numbers: header + rows × row height + borders.
				SearchDataGridView.ColumnHeadersHeight = (int)Math.Round(ColumnHeaderHeight);
				SearchDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
				SearchDataGridView.AllowUserToResizeRows = false;

			  // SendResult sends every outcome (select, new, edit, delete, cancel) through this
			  // sender, so it must be set before any code below that can call SendResult.
			  this.ReturnValueSender = ReturnValueSender;

                // The settings arrive as a packed byte buffer. Drop-down mode is chosen only by a
                // non-empty Bounds_DropDownMode rectangle; any other rectangle content means the
                // caller wants a drop-down at that place.
                Settings = DataBaseSearch.UnpackSettings(InputValues);
                IsDropDownLayout = Settings.Bounds_DropDownMode != Rectangle.Empty;

                // A null or empty header text falls back to the title "Suche"; the description
                // goes to the extra caption text of the base window.
                this.Text = string.IsNullOrEmpty(Settings.HeaderText) ? "Suche" : Settings.HeaderText;
                base.TextExtra = Settings.Description;

                // The designer sets an empty combination column array; it is replaced only when
                // the settings provide one.
                if (Settings.CombiColumns != null)
                    SearchBar.CombinationColumns = Settings.CombiColumns;

                // Opens the database injection for the search session. It stays open for the
                // form's lifetime and is disposed in Dispose together with DbSearch.
                InjectDb = DbManager.CreateSearchSessionMainDbInjection<DbManager.ISession>(
                    "Search.Ctor", Settings.SearchSession, TimeSpan.Zero);
                // Normalises the row limit by sign. A positive value is replaced by the global
                // MaxRowCount setting, a negative value is made positive (-200 becomes 200), zero
                // stays zero, and int.MinValue is left alone because negating it would overflow
                // back to int.MinValue.
                if (Settings.SearchSession.MaxRowCount > 0)
						Settings.SearchSession.MaxRowCount = (int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.MaxRowCount);
                else if (Settings.SearchSession.MaxRowCount != int.MinValue)
                    Settings.SearchSession.MaxRowCount = -Settings.SearchSession.MaxRowCount;

                // GetColumnDescription is the callback that creates or re-initialises
                // SearchBarSession for the result columns. It is the only place that assigns
                // SearchBarSession, so the code that uses the session relies on DbSearch having
                // called it.
                DbSearch = new DataBaseSearch(Settings.SearchSession, GetColumnDescription);
                // After this subscription, each new result table from DbSearch is rebound into
                // SearchBindingSource and the grid.
                DbSearch.RefreshSearchResultBinding += DbSearch_RefreshSearchResultBinding;

                // TooManyRows records a truncated initial load. InitWithFullSet keeps the caller's
                // original flag for the checkbox, because Settings.InitWithFullSet may be cleared
                // below. InitSearchDone stops the later fallback initialisations.
                bool TooManyRows = false;
                bool InitWithFullSet = Settings.InitWithFullSet;
                bool InitSearchDone = false;
                // Because && binds tighter than ||, the whole table is loaded when the behaviour
                // is neither ByCurrentPosition nor AskUserForSelectionList, or whenever
                // InitWithFullSet is requested. A preselect condition, if present, limits that
                // load.
                if (Settings.SearchBehavior != DataBaseSearch.SearchSettings.Behavior.ByCurrentPosition &&
                    Settings.SearchBehavior != DataBaseSearch.SearchSettings.Behavior.AskUserForSelectionList ||
                    Settings.InitWithFullSet)
                {
                    //Immer die SearchResult-Tabelle holen, egal mit welcher Datenquelle
                    //ist in beiden Fällen gleich, nur die Quelle der Daten ist unterschiedlich
                    if (SqlConditionObject<bool>.IsNullOrTRUE(Settings.Preselect))
                        DbSearch.InitializeGetAll();
                    else
                        DbSearch.Initialize((SqlConditionObject<bool>)Settings.Preselect);

                    // The table loaded by the initialisation becomes the displayed result, so the
                    // grid shows the full set before any text is typed.
                    DbSearch.SetInitTableAsSearchResultDisplay();

                    // DbSearch marks a table cut off at the row limit with the "TOMANYROWS"
                    // extended property. Only a complete load counts as done; a truncated one is
                    // treated as if no full set existed.
                    TooManyRows = DbSearch.SearchResultDisplay.ExtendedProperties.ContainsKey("TOMANYROWS");
                    if (!TooManyRows)
                    {
                        // Records that a complete, unfiltered set is loaded: a non-null, empty
                        // parts array makes EmptySearch false and lets IsConnectedSearchNeeded
                        // treat every later text as a narrowing of it, so it can be filtered
                        // locally.
                        LastConnectedSearch = " ";
                        LastConnectedSearchTextParts = new string[] { };
                        LastConnectedSearchColumn = Settings.SelectedColumn;

                        InitSearchDone = true;
                    }
                    else
                        Settings.InitWithFullSet = false;    //keep it - but the Db was too big -> dont take this again
                }

                // If no full set was loaded and a primary key was given (-1 means none), the
                // search starts with just that record, further limited by the preselect condition.
                if ((!InitSearchDone) && Settings.PrimaryKey != -1)
                {
                    string MainTable = Settings.SearchSession.GetMainTableType();
                    AnyTable table = DbTableCreator.CreateDbTable(MainTable);
                    DbSearch.Initialize(new FULLYQUALIFIEDFIELD<int>(table.FullyQualifiedPrimaryKey),
                        Settings.PrimaryKey, (SqlConditionObject<bool>)Settings.Preselect);
                    // SearchBindingSource is filled by DbSearch_RefreshSearchResultBinding, so
                    // this count reflects whatever that handler bound. Exactly one matching row is
                    // sent back at once as a single-record selection.
                    InitSearchDone = true;

                    //If only ONE, send it back
                    if (SearchBindingSource.Count == 1)
                        SendResult(SearchBindingSource.GetDataRow(0), DataBaseSearch.RequestedAction.SingleRecordSelect);
                }

                // Neither a full set nor a key record was loaded, so DbSearch is initialised
                // without data.
                if (!InitSearchDone)
                    DbSearch.Initialize();

				// Connected starts as true. SearchBar_ConnectHandlingOnDemand recomputes it before
				// each query, so this default matters only until that handler first runs.
				SearchBar.Connected = true; //Default value -> force Connection..
				SearchBar.SearchSessionTriggered += new EventHandler(SearchBar_SearchSessionTriggered);
                SearchBar.GUIRefreshNeeded += SearchBar_GUIRefreshNeeded;

                // AskUserForSelectionList is searched like ByCurrentPosition, so the search code
                // only has to tell "new query" apart from "locate in loaded rows". The
                // multi-select difference is kept by the MultiSelect setting below.
                PositioningMode = (Settings.SearchBehavior == DataBaseSearch.SearchSettings.Behavior.AskUserForSelectionList) ?
                    DataBaseSearch.SearchSettings.Behavior.ByCurrentPosition : Settings.SearchBehavior;

                // A preset text is applied through SetSearchQuery, and a single hit is sent back
                // at once. Without text, a preset column still selects the combobox entry, with an
                // empty search text.
                if (!string.IsNullOrEmpty(Settings.InitialSearchtext))
                {
                    SetSearchQuery(Settings.InitialSearchtext, Settings.SelectedColumn);
                    
                    //If only ONE, send it back
                    if (SearchBindingSource.Count == 1)
                        SendResult(SearchBindingSource.GetDataRow(0), DataBaseSearch.RequestedAction.SingleRecordSelect);
                } 
                else if (!string.IsNullOrEmpty(Settings.SelectedColumn))
                    SetSearchQuery(String.Empty, Settings.SelectedColumn);

                //Last Step: restore dialog-memento
                if (Settings.SearchDialogMemento != null)
                    this.SetState(Memento.Deserializer.FromBuffer(Settings.SearchDialogMemento));

                //DataGrid MultiSelect-Mode setzen
                this.SearchDataGridView.MultiSelect = Settings.SearchBehavior == DataBaseSearch.SearchSettings.Behavior.AskUserForSelectionList;

                //Falls im DropDown Modus, fenster klein machen
                if (Settings.Bounds_DropDownMode != Rectangle.Empty)
                {
                    // The designer minimum of 640x420 would stop the form from shrinking to a few
                    // grid rows, so it is removed for the drop-down.
                    this.MinimumSize = new Size(0, 0);

                    // Painting is suspended while DropDownSize toggles headers and scroll bars, so
                    // the interim states are not drawn; ResumePaint(false) runs in finally.
                    SearchDataGridView.SuspendPaint();
                    try
                    {
                        // The drop-down is placed directly below the caller's rectangle: the
                        // top-left corner moves down by its height. Example: a caller box at
                        // (100,200) of height 24 puts the drop-down at (100,224); LayoutAsDropDown
                        // may move it to stay on screen.
                        Size ddSize = DropDownSize();
                        LayoutAsDropDown(new Rectangle(Point.Add(Settings.Bounds_DropDownMode.Location,
                            new Size(0, Settings.Bounds_DropDownMode.Height)), ddSize));
                        // The context menu is hidden in drop-down mode, where a right click would
                        // take focus away from the caller.
                        SearchDataGridView.HideKontextMenu = true;
                    }
                    finally { SearchDataGridView.ResumePaint(false); }

                    // Only the drop-down keeps the last row scrolled into view when it becomes
                    // current; the full dialog scrolls normally.
                    SearchDataGridView.CurrentCellChanged += SearchDataGridView_CurrentCellChanged;
                }
                else
                {
                    // Full layout: the search bar's "all" button is shown, and the optional extra
                    // controls and views are built from the settings.
                    SearchBar.BtnSpcAlle.Visible = true;

                    //Falls nicht im DropDown Modus -> Standardlayout für umfangreichere Suche               
                    ExtraControlBase control = null;
                    // Only ButtonDownList creates an extra selection control, and only when its
                    // init settings are present. Any other value leaves control null, which gives
                    // the layout without the side panel.
                    switch (Settings.ExtraSelectionControl)
                    {
                        case DataBaseSearch.SearchSettings.ExtraSelection.ButtonDownList:
                            if (Settings.ExtraControlInitSettings != null)
                            {
                                DataBaseSearch.ExtraControlSettings init = Settings.ExtraControlInitSettings;
                                control = new ButtonSelect(init.HeaderText, init.Description, this.SearchDataGridView, init.SelectionDisplayText, init.SelectionExtraText, init.SelectionExtraValues);
                            }
                            break;
                    }
                    // The drop-down footer (new button, description and their dividers) is hidden
                    // and given zero height in the full layout.
                    SetAdditionalDropDownControls(false);
                    // The extra control fills the side panel. The panel takes the control's width,
                    // and that width is used below to split the space between the panel and
                    // SearchG.
                    if (control != null)
                    {
                        this.HasExtraControl = true;
                        this.ExtraControl = control as DataBaseSearch.IResultProvider;
                        this.okPnlSpecializedControl.Width = control.Width;
                        this.okPnlSpecializedControl.Controls.Add(control);
                        control.Dock = DockStyle.Fill;
                    }

                    // With a side panel, SearchG fills the width that is left and the panel sits
                    // at its right edge. Example: a 665-wide container and a 163-wide panel give
                    // SearchG a width of 502 and place the panel at x = 502. The anchors keep this
                    // split when the form is resized.
                    if (this.HasExtraControl)
                    {
                        this.SearchG.StateNormal.Border.Color1 = Color.DarkGray;
                        this.SearchG.StateNormal.Border.DrawBorders = PaletteDrawBorders.Top | PaletteDrawBorders.Bottom | PaletteDrawBorders.Right;
                        this.SearchG.Location = new Point(0, 0);
                        this.SearchG.Size = new Size(okSplitContainer1.Width - okPnlSpecializedControl.Width, okSplitContainer1.Panel1.Height);
                        this.okPnlSpecializedControl.Location = new Point(SearchG.Width, 0);
                        this.okPnlSpecializedControl.Height = okSplitContainer1.Panel1.Height;
                        this.okPnlSpecializedControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
                        this.SearchG.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
                    }
                    else
                    {
                        // Without an extra control, the side panel is hidden, SearchG fills the
                        // whole upper pane, and only top and bottom borders are drawn.
                        this.SearchG.StateNormal.Border.Color1 = Color.DarkGray;
                        this.SearchG.StateNormal.Border.DrawBorders = PaletteDrawBorders.Top | PaletteDrawBorders.Bottom;
                        this.okPnlSpecializedControl.Visible = false;
                        this.SearchG.Dock = DockStyle.Fill;
                    }
                    
                    // The grid is placed by hand at the top-left of SearchG and made 2 ×
                    // SearchDGVBorderWidth (2 px) shorter than SearchG, so the group's top and
                    // bottom borders stay visible; the anchors then follow resizes.
                    this.SearchDataGridView.Dock = DockStyle.None;
                    this.SearchDataGridView.Location = new System.Drawing.Point(0, 0);
                    this.SearchDataGridView.Width = this.SearchG.Width;
                    this.SearchDataGridView.Height = this.SearchG.Height - 2*SearchDGVBorderWidth;
                    this.SearchDataGridView.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
                    
                    ExtraControlBase extraView = null;
                    // The detail view type comes from the settings. Each view is given the same
                    // SearchBindingSource that the grid uses. Any other value creates no view.
                    switch (Settings.ExtraDetailView)
                    {
                        case DataBaseSearch.SearchSettings.ExtraView.Text:
                            extraView = new TextView(SearchBindingSource, Settings.ExtraDetailInitSettings);
                            break;
                        case DataBaseSearch.SearchSettings.ExtraView.RichText:
                            extraView = new RTFView(SearchBindingSource, Settings.ExtraDetailInitSettings);
                            break;
                        case DataBaseSearch.SearchSettings.ExtraView.Grid:
                            extraView = new GridView(SearchBindingSource, Settings.ExtraDetailInitSettings);
                            break;
                    }
                    // With a detail view, the splitter is movable and 5 px wide. Without one, the
                    // splitter is pushed to the bottom with zero width and fixed, so the upper
                    // pane takes the whole height.
                    if (extraView != null)
                    {
                        this.HasExtraView = true;
                        this.ExtraView = extraView;
                        this.okSplitContainer1.Panel2.Controls.Add(extraView);
                        extraView.Dock = DockStyle.Fill;
                        this.okSplitContainer1.SplitterWidth = 5;
                        this.okSplitContainer1.IsSplitterFixed = false;
                    }
                    else
                    {
                        okSplitContainer1.SplitterDistance = okSplitContainer1.Height;
                        this.okSplitContainer1.SplitterWidth = 0;
                        this.okSplitContainer1.IsSplitterFixed = true;
                    }

                    // Delete is always hidden and disabled in the full layout. Its shortcut and
                    // the remote action still call PerformExecute on the command.
                    this.CmdDelete.Visible = false;
                    this.CmdDelete.Enabled = false;
                    // The "new" button depends on the entry count: none disables the command; one
                    // shows the plain button (with the entry as text unless it is empty); two or
                    // more show the split button with one menu item per entry. The entry index is
                    // given to the helper, and CmdNewSplit_Execute reads the sub type from the
                    // clicked item's Tag.
                    if (Settings.NewButtonSplitEntries == null ||
                        Settings.NewButtonSplitEntries.Length == 0)
                        this.CmdNew.Enabled = false;
                    else if (Settings.NewButtonSplitEntries.Length == 1)
                    {
                        if (!string.IsNullOrEmpty(Settings.NewButtonSplitEntries[0]))
                            this.CmdNew.Text = Settings.NewButtonSplitEntries[0];
                        this.OkButtonNew.BringToFront();
                        this.OkButtonNewSplit.SendToBack();
                        this.OkButtonNewSplit.Enabled = false;
                        this.OkButtonNewSplit.Visible = false;
                    }
                    else
                    {
                        this.OkButtonNewSplit.BringToFront();
                        this.OkButtonNew.SendToBack();
                        this.OkButtonNew.Enabled = false;
                        this.OkButtonNew.Visible = false;

                        ContextMenuCreationHelper helper = new ContextMenuCreationHelper();
                        for (int i = 0; i < Settings.NewButtonSplitEntries.Length; i++)
                        {
                            string text = Settings.NewButtonSplitEntries[i];
                            this.OkButtonNewSplit.KitContextMenuItems.Items.Add(
                                (KryptonContextMenuItemBase)
                                helper.CreateItem(text, i, CmdNewSplit_Execute)
                            );
                        }
                    }
                    
                    // The edit button is shown only when the caller asks for it.
                    this.OkButtonEdit.Visible = Settings.UseEditButton;

                    // The checkbox shows the caller's original InitWithFullSet, even when a
                    // truncated load cleared Settings.InitWithFullSet. SendResult returns the
                    // checkbox state, so the user's choice persists.
                    this.CbxInitWithFullSet.Checked = InitWithFullSet;
                    this.CbxInitWithFullSet.Visible = Settings.InitWithFullSetVisible;
                }

                //Don't mix up the values
                Settings.InitWithFullSet &= !TooManyRows;

                //Keys-Relevant Action
                SearchBar.TextBoxSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleKeyDown);
                // The search text box and the grid both route KeyDown through HandleKeyDown, so
                // navigation keys typed in the text box move the grid selection and printable keys
                // typed in the grid go to the text box.
                SearchDataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleKeyDown);
            }
			finally
			{
				// Matches the SuspendLayout at the start of the constructor and triggers the
				// layout pass for all changes above.
				ResumeLayout();
			}
		}
        #endregion

        /// <summary>
        /// Interpret and send key to control
        /// </summary>
        /// <param name="s">Sender</param>
        /// <param name="e">Keyseq</param>
        private void HandleKeyDown(object s, KeyEventArgs e)
        {
            // Picks a target control per key and forwards the key only when that target differs
            // from the sender. Example: Down in the text box targets the grid and is forwarded;
            // Down in the grid targets the grid itself, so the grid handles it as usual. Command
            // shortcuts are run here directly and marked handled.
            Control from = s as Control;
            Control to = from;
            switch (e.KeyData)
            {
                // Vertical, page and Ctrl+Left/Right keys belong to the grid selection;
                // SendKeyToSearchResultSelection turns them into row moves or horizontal
                // scrolling.
                case Keys.Down:
                case Keys.Up:
                case Keys.Prior:
                case Keys.Next:
                case Keys.Left | Keys.Control:
                case Keys.Right | Keys.Control:
                    to = SearchDataGridView;
                    break;
                // Plain Left/Right belong to the text box, so in the grid they move the text caret
                // instead of the current column.
                case Keys.Left:
                case Keys.Right:
                    to = SearchBar.TextBoxSearch;
                    break;
                // Tab with any modifier keeps target = sender, so nothing is forwarded and normal
                // focus traversal applies.
                case Keys.Tab:
                case Keys.Tab | Keys.Shift:
                case Keys.Tab | Keys.Control:
                case Keys.Tab | Keys.Shift | Keys.Control:
                case Keys.Tab | Keys.Alt:
                case Keys.Tab | Keys.Shift | Keys.Alt:
                case Keys.Tab | Keys.Control | Keys.Alt:
                case Keys.Tab | Keys.Shift | Keys.Control | Keys.Alt:
                    break;
                // Plain Return in the text box is left to the search bar. Ctrl+Return anywhere, or
                // Return in the grid, runs OK, and the key press is suppressed so the grid does
                // not also move to the next row.
                case Keys.Return:
                case Keys.Return | Keys.Control:
                    if (e.KeyData == Keys.Return && object.ReferenceEquals(from, SearchBar.TextBoxSearch))
                        break;
                    CmdOk.PerformExecute();
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    break;
                // Escape follows the same rule: plain Escape in the text box stays with the search
                // bar, while Ctrl+Escape or Escape in the grid cancels the dialog.
                case Keys.Escape:
                case Keys.Escape | Keys.Control:
                    if (e.KeyData == Keys.Escape && object.ReferenceEquals(from, SearchBar.TextBoxSearch))
                        break;
                    CmdCancel.PerformExecute();
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    break;
                // Ctrl+L, Ctrl+B and Ctrl+N run delete, edit and new through their commands, so
                // the same SendResult path as the buttons is used.
                case Keys.L | Keys.Control:
                    CmdDelete.PerformExecute();
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    break;
                case Keys.B | Keys.Control:
                    CmdEdit.PerformExecute();
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    break;
                case Keys.N | Keys.Control:
                    CmdNew.PerformExecute();
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    break;
                // Any other key that shares a bit with TextInputKeyMask is treated as text input
                // and sent to the search box; keys that share none stay with the sender.
                default:
                    if ((e.KeyData & TextInputKeyMask) != 0)
                        to = SearchBar.TextBoxSearch;
                    else
                        to = from;
                    break;
            }
            // Forwarding happens only for a change of control; the helpers mark the event handled,
            // so the sender does not process the key again.
            if (!object.ReferenceEquals(from, to))
            {
                if (object.ReferenceEquals(to, SearchDataGridView))
                    this.SendKeyToSearchResultSelection(e);
                else if (object.ReferenceEquals(to, SearchBar.TextBoxSearch))
                    this.SendKeyToSearchText(e);
            }
        }

        /// <summary>
        /// Set selection in grid depending on given keys-seq
        /// </summary>
        /// <param name="e">Keyseq</param>
        private void SendKeyToSearchResultSelection(KeyEventArgs e)
        {
            // Moves the grid's current cell for one navigation key. In drop-down mode, the "new"
            // check button acts as an extra stop beyond the rows: newCategory tracks whether it is
            // highlighted, it is cleared at the start and set again at the end when the move lands
            // on it. With no rows at all, the drop-down simply highlights the button.
            int FirstPossibleRow = 0;
            int LastPossibleRow = SearchDataGridView.RowCount - 1;
            if (LastPossibleRow >= 0)
            {
                int currentRow = SearchDataGridView.CurrentCellAddress.Y;
                int currentCol = SearchDataGridView.CurrentCellAddress.X;
                DataGridViewElementStates state = DataGridViewElementStates.Visible;
                bool newCategory = CheckButtonNew.Checked;
                CheckButtonNew.Checked = false;
                Point nextSelection = new Point(-1, -1);
                bool exclusive = true;

                // Shift with more than one selected row confines movement to the selection: first
                // and last become the first and last selected rows, and GetNextRow/GetPreviousRow
                // with the Selected|Visible state skip unselected rows. RemoteHandlerImp maps the
                // MoveInsideSelectionOnly flag to this Shift.
                if (e.Shift &&
                    SearchDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected | DataGridViewElementStates.Visible) > 1)
                {
                    state = DataGridViewElementStates.Selected | DataGridViewElementStates.Visible;
                    FirstPossibleRow = SearchDataGridView.Rows.GetFirstRow(state);
                    LastPossibleRow = SearchDataGridView.Rows.GetLastRow(state);
                }

                switch (e.KeyData)
                {
                    // Down in drop-down mode: from the highlighted button with no current column,
                    // the button is left and nextSelection stays (-1,-1), so the current cell is
                    // cleared below. From the last row, the button becomes highlighted when a
                    // button text exists. With no current row, the move goes to the first row of
                    // the first visible column. Otherwise it goes to the next row, capped at the
                    // last row.
                    case Keys.Down:
                    case Keys.Down | Keys.Shift:
                        if (IsDropDownLayout && Settings.DropDown_NewButtonText != null && newCategory && currentCol == -1)
                            newCategory = false;
                        else if (currentRow == LastPossibleRow && IsDropDownLayout)
                        {
                            if (Settings.DropDown_NewButtonText != null)
                                newCategory = true;
                        }
                        else if (IsDropDownLayout && (currentRow == -1 && !newCategory || 
                            (Settings.DropDown_NewButtonText == null && currentRow == -1)))
                        {
                            nextSelection = new Point(SearchDataGridView.Columns.FirstColumn(DataGridViewElementStates.Visible).Index, FirstPossibleRow);
                            newCategory = false;
                        }
                        else
                        {
                            nextSelection = new Point(currentCol, Math.Min(LastPossibleRow, SearchDataGridView.Rows.GetNextRow(currentRow, state)));
                            newCategory = false;
                        }
                        break;
                    // Up: from the first row of the drop-down, nextSelection stays (-1,-1), so the
                    // current cell is cleared below. With no current column and a button text, the
                    // button becomes highlighted. From the highlighted button in the drop-down,
                    // the move goes to the last row. Otherwise it goes to the previous row,
                    // floored at the first row.
                    case Keys.Up:
                    case Keys.Up | Keys.Shift:
                        if (currentRow == FirstPossibleRow && IsDropDownLayout)
                        {
                            if (Settings.DropDown_NewButtonText != null)
                                newCategory = false;
                        }
                        else if (currentCol == -1 && Settings.DropDown_NewButtonText != null && !newCategory)
                            newCategory = true;
                        else if (IsDropDownLayout && (currentRow == -1 && newCategory != false ||
                            (Settings.DropDown_NewButtonText == null && currentRow == -1)))
                        {
                            nextSelection = new Point(SearchDataGridView.Columns.FirstColumn(DataGridViewElementStates.Visible).Index, LastPossibleRow);
                            newCategory = false;
                        }
                        else
                        {
                            nextSelection = new Point(currentCol, Math.Max(FirstPossibleRow, SearchDataGridView.Rows.GetPreviousRow(currentRow, state)));
                            newCategory = false;
                        }
                        break;
                    // Page Down/Up jump straight to the last or first possible row in the current
                    // column; within a Shift-confined selection these are the selection's ends.
                    case Keys.Next:
                    case Keys.Next | Keys.Shift:
                        nextSelection = new Point(currentCol, LastPossibleRow);
                        newCategory = false;
                        break;
                    case Keys.Prior:
                    case Keys.Prior | Keys.Shift:
                        nextSelection = new Point(currentCol, FirstPossibleRow);
                        newCategory = false;
                        break;
                    // Ctrl+Left scrolls one column left by making the visible column before the
                    // first displayed one the first displayed cell; at the left edge it falls back
                    // to the first visible column. exclusive=false leaves the selection unchanged.
                    case Keys.Left | Keys.Control:
                        {
                            DataGridViewColumn firstCol = SearchDataGridView.Columns.
                                PreviousColumn(SearchDataGridView.Columns.
                                FirstColumn(DataGridViewElementStates.Displayed),
                                DataGridViewElementStates.Visible, DataGridViewElementStates.None);
                            if (firstCol == null)
                                firstCol = SearchDataGridView.Columns.FirstColumn(DataGridViewElementStates.Visible);
                            SearchDataGridView.FirstDisplayedCell = SearchDataGridView[firstCol.Index, SearchDataGridView.FirstDisplayedScrollingRowIndex];
                        }
                        exclusive = false;
                        break;
                    // Ctrl+Right scrolls one column right in the same way, falling back to the
                    // last visible column. Only the scroll position changes, not the current cell.
                    case Keys.Right | Keys.Control:
                        {
                            DataGridViewColumn lastCol = SearchDataGridView.Columns.
                                NextColumn(SearchDataGridView.Columns.
                                FirstColumn(DataGridViewElementStates.Displayed),
                                DataGridViewElementStates.Visible, DataGridViewElementStates.None);
                            if (lastCol == null)
                                lastCol = SearchDataGridView.Columns.LastColumn(DataGridViewElementStates.Visible,
                                    DataGridViewElementStates.None);
                            SearchDataGridView.FirstDisplayedCell = SearchDataGridView[lastCol.Index, SearchDataGridView.FirstDisplayedScrollingRowIndex];
                        }
                        exclusive = false;
                        break;
                }
                // Scroll-only keys skip the selection update entirely.
                if (exclusive)
                {
                    // Landing on the "new" button: the current row is deselected and the current
                    // cell cleared before the button is checked, so only the button appears
                    // active.
                    if (newCategory)
                    {
                        if (SearchDataGridView.CurrentRow != null)
                            SearchDataGridView.CurrentRow.Selected = false;
                        SearchDataGridView.CurrentCell = null;
                        CheckButtonNew.Checked = newCategory;
                    }
                    else
                    {
                        //No current column: use the first displayed one
                        if (nextSelection.X == -1 && nextSelection.Y != -1)
                        {
                            DataGridViewColumn column = SearchDataGridView.Columns.FirstColumn(
                                                            DataGridViewElementStates.Displayed | DataGridViewElementStates.Visible);
                            if (column != null)
                                nextSelection.X = column.Index;
                        }

                        //Case of moving up / down on first / last element: (prevent = deselect)
                        if (nextSelection.Y == LastPossibleRow)
                        {
                            SearchDataGridView.SuspendPaint(false);
                            try
                            {
                                DataGridViewSelectedRowCollection selRows = null;
                                if (state != DataGridViewElementStates.Visible)
                                    //Save to add them again after setting the current cell ( = Deselect)
                                    selRows = SearchDataGridView.SelectedRows;

                                SearchDataGridView.CurrentCell = SearchDataGridView[nextSelection.X, nextSelection.Y];

                                if (selRows != null && selRows.Count > 1)
                                    //Add them again.
                                    foreach (DataGridViewRow row in selRows)
                                        row.Selected = true;

                                Application.DoEvents();
                            }
                            finally
                            {
                                SearchDataGridView.ResumePaint(false);
                            }
                        }
                        else
                        {
                            // Other targets use the same save-and-reselect step without the paint
                            // suspension. A target of (-1,-1) clears the current cell.
                            DataGridViewSelectedRowCollection selRows = null;
                            if (state != DataGridViewElementStates.Visible)
                                //Save to add them again after setting the current cell ( = Deselect)
                                selRows = SearchDataGridView.SelectedRows;

                            if (nextSelection.X != -1 && nextSelection.Y != -1)
                                SearchDataGridView.CurrentCell = SearchDataGridView[nextSelection.X, nextSelection.Y];
                            else
                                SearchDataGridView.CurrentCell = null;

                            if (selRows != null && selRows.Count > 1)
                                //Add them again.
                                foreach (DataGridViewRow row in selRows)
                                    row.Selected = true;
                        }
                    }
                }
            }
            else if (IsDropDownLayout)
                CheckButtonNew.Checked = true;

            // A remote-controlled drop-down keeps focus with the caller's input, so the grid takes
            // focus only in the full layout or in a drop-down without a remote.
            if (!IsDropDownLayout || RemoteControl == null)
                SearchDataGridView.Focus();

            // The key is always consumed, so the grid's own handling does not move the selection a
            // second time.
            e.SuppressKeyPress = true;
            e.Handled = true;
        }

        /// <summary>
        /// Drop-down only: when the last bound row becomes current, the grid scrolls so that the
        /// last maxCountOfDropDownItems rows are shown. Example: 25 rows, current index 24, gives
        /// first displayed index 15; with 6 rows, Math.Max clamps it to 0. The early return skips
        /// the scroll while the grid is unbound during a rebind.
        /// </summary>
        private void SearchDataGridView_CurrentCellChanged(object sender, EventArgs e)
        {
            if (SearchDataGridView.DataSource == null)
                return;

            int BindingSourceIndexUpperLimit = SearchBindingSource.Count - 1;
            if (SearchDataGridView.CurrentCellAddress.Y == BindingSourceIndexUpperLimit)
            {
                int scroll = Math.Max(0, BindingSourceIndexUpperLimit + 1 - maxCountOfDropDownItems);
                if (SearchDataGridView.FirstDisplayedScrollingRowIndex != scroll)
                    SearchDataGridView.FirstDisplayedScrollingRowIndex = scroll;
            }
        }

        /// <summary>
        /// Turns a key into text input. Key names of one character from the KeysConverter count as
        /// typed characters; all others are treated as caret movement. In the drop-down the key
        /// goes to the caller instead of the local search box.
        /// </summary>
        private void SendKeyToSearchText(KeyEventArgs e)
        {
            //Look, if we can use the action as text
            string text = kc.ConvertToString(e.KeyCode);
            if (text.Length == 1)
            {
                if (IsDropDownLayout)
                {
                    // Handing the key to the caller is expected to move activation to the caller's
                    // window, so the next OnDeactivate is told to skip its tooltip handling once.
                    this.IgnoreDeactivateOnce = e.KeyCode != Keys.None;
                    this.SendFocusToCallerWithKey.SendMessage(e.KeyCode);
                }
                else
                {
                    // Replaces the current selection in the search box with the character, in
                    // lower case unless Shift is held. Example: Keys.A without Shift inserts "a".
                    SearchBar.TextBoxSearch.SelectedText =
                        e.Shift ? text : text.ToLower();

                    SearchBar.TextBoxSearch.Focus();
                }
            }
            else
            {
                //Else: If allowed send movements -> will simply set the cursor to that position
                if (IsDropDownLayout)
                {
                    // Non-character keys in the drop-down also go to the caller, which moves its
                    // own caret; the null check allows a drop-down built without a key channel.
                    this.IgnoreDeactivateOnce = e.KeyCode != Keys.None;
                    if (SendFocusToCallerWithKey != null)
                        this.SendFocusToCallerWithKey.SendMessage(e.KeyCode);
                }
                else
                {
                    // MarkTextOnEnter is switched off around the Focus call, so focusing does not
                    // select the whole text and undo the caret move; the old value is restored
                    // afterwards.
                    bool set = SearchBar.TextBoxSearch.MarkTextOnEnter;
                    SearchBar.TextBoxSearch.MarkTextOnEnter = false;
                    switch (e.KeyCode)
                    {
                        // Left moves the caret one place left, never below 0, and collapses the
                        // selection.
                        case Keys.Left:
                            SearchBar.TextBoxSearch.Select(Math.Max(0,
                                SearchBar.TextBoxSearch.SelectionStart - 1), 0);
                            break;
                        // Right moves the caret to the end of the selection, or at least one place
                        // right, capped at the text length. Example: text "abc" with selection
                        // start 1 and length 2 gives Math.Max(3, 2) = 3, so the caret ends at 3;
                        // with no selection at 1 it ends at 2.
                        case Keys.Right:
                            int TextLength = SearchBar.TextBoxSearch.Text.Length;
                            int ValueRight = SearchBar.TextBoxSearch.SelectionStart +
                                SearchBar.TextBoxSearch.SelectionLength;
                            SearchBar.TextBoxSearch.Select(Math.Min(TextLength,
                                Math.Max(ValueRight, SearchBar.TextBoxSearch.SelectionStart + 1)), 0);
                            break;
                    }
                    SearchBar.TextBoxSearch.Focus();
                    SearchBar.TextBoxSearch.MarkTextOnEnter = set;
                }
            }

            // Marked handled, so the originating control does not act on the key as well.
            e.SuppressKeyPress = true;
            e.Handled = true;
        }

        /// <summary>
        /// A single row without a sub type; -1 is the ActionSubType used when no split-button entry
        /// applies.
        /// </summary>
        private void SendResult(DataRow DataRow, DataBaseSearch.RequestedAction Action)
        {
            SendResult(DataRow, Action, -1);
        }

        /// <summary>
        /// Several rows without a sub type; used for multi-selection results and for row-less
        /// results such as cancel.
        /// </summary>
        private void SendResult(DataRow[] DataRow, DataBaseSearch.RequestedAction Action)
        {
            SendResult(DataRow, Action, -1);
        }

        /// <summary>
        /// A null row becomes an empty array, so the array overload gets no result set for it
        /// instead of a null element.
        /// </summary>
        private void SendResult(DataRow DataRow, DataBaseSearch.RequestedAction Action, int ActionSubType)
        {
            SendResult(DataRow == null ? new DataRow[0] : new DataRow[] { DataRow }, Action, ActionSubType);
        }

        // Packed result for this plugin that is callbacked to main-Part of plugin
        private void SendResult(DataRow[] DataRow, DataBaseSearch.RequestedAction Action, int ActionSubType)
        {
            // Builds the result that goes back to the main part: the action and sub type, the
            // current sort, the minimized rows, the dialog memento, the extra control result and
            // view memento, the displayed search text and column, and the full-set checkbox. It is
            // packed into bytes and sent through ReturnValueSender.
            DataBaseSearch.SearchResultInfos result =
                new DataBaseSearch.SearchResultInfos();
            result.Action = Action;
            result.ActionSubType = ActionSubType;
            // The binding source's sort string is sent back, so the main part can know the order
            // the user saw.
            result.SortString = SearchBindingSource.Sort;
            // Only a non-empty row set is reduced by DbSearch to a minimized data set; cancel or
            // "new" without a template leaves ResultSet unset.
            if (DataRow != null && DataRow.Length > 0)
                result.ResultSet = DbSearch.GetMinimizedDataSetForRow(DataRow);
            // The dialog memento (normal size and grid layout) goes with every result, so the next
            // start can restore it through Settings.SearchDialogMemento.
            result.SearchDialogMemento = this.GetState().SerializeToBuffer();
            // The extra control's result and the detail view's memento are added only when such
            // components were created in the full layout.
            if (ExtraControl != null)
                result.ExtraControlResult = ExtraControl.GetResult();

            if (ExtraView is IMementoOwner)
            {
                IMemento memento = ((IMementoOwner)ExtraView).GetState();
                result.ExtraViewMemento = memento == null ? null : memento.SerializeToBuffer();
            }

            //need the display-version of them - not the DataView!
            result.SearchText = SearchBar.TextBoxSearch.Text;
            // The combobox's display text is sent, not its SelectedValue; SetSearchQuery sets
            // ComboboxSearch.Text from a column string in the same way.
            result.SearchColumn = SearchBar.ComboboxSearch.Text;
            // Returns the user's current choice for loading the full set at start.
            result.InitWithFullSet = this.CbxInitWithFullSet.Checked;

            // All results take this one path; ReturnValueSender is set in the data constructor
            // before any result can be produced.
            ReturnValueSender.SendMessage(DataBaseSearch.PackResult(result));
        }

        /// <summary>
        /// Lays out the form as dropdown area.
        /// </summary>
        /// <param name="_Bounds">The _ bounds.</param>
        /// <returns>Bounds of the form before the layout change.</returns>
        private Rectangle LayoutAsDropDown(Rectangle _Bounds)
        {
            //Change layout of form: rounded corners with border
            this.StateCommon.Border.Rounding = 1;
            // Drop-down styling: a thin black rounded border on the group, a sheet grid style and
            // a flat navy text button for "new" replace the dialog look.
            this.SearchG.StateNormal.Border.Width = 1;
            this.SearchG.StateNormal.Border.Rounding = 1;
            this.SearchG.StateNormal.Border.Color1 = Color.Black;
            //Grid Style
            this.SearchDataGridView.GridStyles.Style = DataGridViewStyle.Sheet;
            //FootBox
            this.DivSearchNew.StateNormal.Color1 = Color.FromArgb(230, 230, 230);
            this.CheckButtonNew.ButtonStyle = ButtonStyle.NavigatorMini;
            this.CheckButtonNew.StateCommon.Content.ShortText.Color1 = Color.Navy;
            this.CheckButtonNew.StateCommon.Border.Draw = InheritBool.False;
            //Misc
            this.SearchDataGridView.AlternateRowBackColor = Color.White;
            // Drag-drop, column reordering, resizing and sorting are switched off, so the
            // drop-down's layout stays as DropDownSize computed it.
            this.SearchDataGridView.AllowDrop = false;
            this.SearchDataGridView.AllowUserToOrderColumns = false;
            this.SearchDataGridView.AllowUserToResizeColumns = false;
            this.SearchDataGridView.AllowUserToResizeRows = false;
            this.SearchDataGridView.NonSortableMode = true;
            //Da immer header angezeigt wird, wenn > 1 spalte vorhanden,
            //und scrollbar nur gesetzt, wenn nötig
            //bleibt nur vertikalen abzugleichen

            int FooterCount = 0;
            // The footer height is the room under the grid for the optional "new" button and
            // description, each with a 1 px divider. Example: row height 22 and both texts present
            // give 22+1 + 20+1 = 44.
            if (!string.IsNullOrEmpty(Settings.NewButtonText_DropDownMode))
                FooterCount = DropDownSearchNewButtonHeight + DropDownSearchDivHeight;

            if (!string.IsNullOrEmpty(Settings.Description_DropDownMode))
                FooterCount += DropDownSearchDescriptionHeight + DropDownSearchDivHeight;

            //height given by master is max height!
            MaxDropDownSize = _Bounds.Size;

            // The flag is set before NormalSize and NormalLocation are assigned: with it set,
            // those setters only store the values and do not resize or move the form.
            // OnLocationChanged and OnSizeChanged also stop updating them, so the saved dialog
            // bounds survive the drop-down.
            this.IsDropDownLayout = true;

            // The dialog bounds from before the change are returned and kept as
            // NormalSize/NormalLocation, so RestoreNormalLayout can go back to them.
            Rectangle OldWindowsRespondRectangle = this.Bounds;
            this.NormalSize = OldWindowsRespondRectangle.Size;
            this.NormalLocation = OldWindowsRespondRectangle.Location;

            // Layout is suspended for the visibility, border and bounds changes and resumed in
            // finally.
            this.SuspendLayout();

            try
            {
                //Toggle needed areas' visibilty
                this.CbxInitWithFullSet.Visible = false;
                this.SearchBar.Visible = false;
                this.ButtonContainer.Visible = false;
                //Toggle out of window mode
                this.FormBorderStyle = FormBorderStyle.None;
                this.okPnlSpecializedControl.Visible = false;
                //Correct position / size
                this.StartPosition = FormStartPosition.Manual;
                // The working area of the screen that contains the drop-down's corner limits where
                // it may appear.
                Rectangle SizeRequest = Screen.GetWorkingArea(_Bounds.Location);

                // Are we off to the right?
                int right = ((_Bounds.Location.X + MaxDropDownSize.Width) - SizeRequest.Right);
                // How far down are we?
                int bottom = ((_Bounds.Location.Y + MaxDropDownSize.Height) - SizeRequest.Bottom);

                // Are we off to the right?
                if (right > 0)
                    _Bounds.Offset(-right, 0);

                // Are we too far down?
                if (bottom > 0)
                    _Bounds.Offset(0, -MaxDropDownSize.Height - Settings.Bounds_DropDownMode.Height);

                // Overflow on the right moves the drop-down left by the overflow. Overflow at the
                // bottom flips it above the caller's box. Example: caller at y=900 with height 24
                // puts the drop-down at y=924; with height 200 and a working-area bottom of 1040
                // the overflow is 84, so y becomes 924 - 200 - 24 = 700 and the drop-down ends
                // just above the caller.
                this.Bounds = _Bounds;

                // SearchG is undocked for sizing, given the drop-down's height and docked again at
                // the end, after the grid and footer have been placed inside it.
                this.SearchG.Dock = DockStyle.None;
                this.SearchG.Size = _Bounds.Size;
                this.SearchG.Height = MaxDropDownSize.Height;

                // The footer controls are shown only when a "new" button text exists; the
                // description is shown only along with that button.
                if (!string.IsNullOrEmpty(Settings.NewButtonText_DropDownMode))
                    SetAdditionalDropDownControls(true);
                else
                    SetAdditionalDropDownControls(false);
                this.SearchDataGridView.Dock = DockStyle.None;
                this.SearchDataGridView.Location = new Point(0, 0);
                // The grid takes the height that is left after the footer, minus 1 px for the
                // group's border. Example: 250 - 44 - 1 = 205.
                this.SearchDataGridView.Height = MaxDropDownSize.Height - FooterCount - 1;
                this.SearchDataGridView.Width = this.SearchDataGridView.Parent.Width;
                this.SearchDataGridView.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
                this.SearchG.Dock = DockStyle.Fill;

                // The detail pane is collapsed, so only the grid area shows in the drop-down.
                this.okSplitContainer1.Panel2Collapsed = true;
            }
            finally { this.ResumeLayout(); }

            return OldWindowsRespondRectangle;
        }

        /// <summary>
        /// Calculation of Column-/DataRow-Count to calc bounds and toggle scrollbars
        /// </summary>
        private Size DropDownSize()
        {
            //Calc how many rows / columns we have (first set scrollbars)
            int ItemCount = Math.Min(maxCountOfDropDownItems,
                    SearchBindingSource.Count);

            // Column headers are shown only with more than one visible column; a single-column
            // list needs no caption, and this saves header height.
            SearchDataGridView.ColumnHeadersVisible =
                SearchDataGridView.Columns.ColumnCount(DataGridViewElementStates.Visible) > 1;

            // The height covers at most maxCountOfDropDownItems rows. Example: 3 rows, row height
            // 22 and no divider give 66 px of data; with 25 rows only 10 count, so 220 px.
            int rowHeight = SearchDataGridView.RowTemplate.Height + SearchDataGridView.RowTemplate.DividerHeight;
            int TotalDataHeight = rowHeight * ItemCount;

            //Fixed:
            //1 Header
            //1 TopEdge of Grid
            //n*rowheight   DataArea
            //2 Borderwidth

            int FormHeight = 1 + TotalDataHeight + SearchDGVBorderWidth * 2;
            // Base height = 1 top edge + data + 2 borders. Visible headers add their height minus
            // 2. An empty result adds one row of height for the "no data" text. Example: 3 rows,
            // one column: 1 + 66 + 2 = 69.
            if (SearchDataGridView.ColumnHeadersVisible)
                FormHeight += SearchDataGridView.ColumnHeadersHeight - 2;
            if (ItemCount == 0)
                FormHeight += SearchDataGridView.RowTemplate.Height;

            // The footer parts add the same heights that LayoutAsDropDown reserves, so the grid
            // and the footer fit exactly.
            if (!string.IsNullOrEmpty(Settings.NewButtonText_DropDownMode))
                //New-Button + DivWith
                FormHeight += (DropDownSearchNewButtonHeight + DropDownSearchDivHeight);

            if (!string.IsNullOrEmpty(Settings.Description_DropDownMode))
                //Description + DivWith
                FormHeight += (DropDownSearchDescriptionHeight + DropDownSearchDivHeight);

            // With headers, the width is a configured maximum width if one is given, otherwise the
            // visible columns' width plus borders, plus a vertical scroll bar when more rows exist
            // than are shown. The scroll bar is switched on only in that case. Without headers,
            // the configured width is used as it is.
            if (SearchDataGridView.ColumnHeadersVisible)
            {
                bool IsToHighWithTheStandardHeight =
                    SearchBindingSource.Count > ItemCount;

                //if a specified size is existing - use it
                if (Settings.MaxSize_DropDownMode.Width > 0)
                    MaxDropDownSize.Width = Settings.MaxSize_DropDownMode.Width;
                else
                {
                    //Fixed
                    int ColWidth = SearchDataGridView.Columns.ColumnsWidth(
                        DataGridViewElementStates.Visible) +
                        SearchDGVBorderWidth * 2 + 1; //last 1: RowBorder
                    MaxDropDownSize.Width = ((IsToHighWithTheStandardHeight ?
                        SystemInformation.VerticalScrollBarWidth : 0) +
                        ColWidth);
                }

                //Toggle Scrollbars
                SearchDataGridView.ScrollBars = IsToHighWithTheStandardHeight ? ScrollBars.Vertical :
                    ScrollBars.None;
            }
            else
            {
                //if a specified size is existing - use it
                MaxDropDownSize.Width = Settings.MaxSize_DropDownMode.Width;
            }

            //External Input of Height
            if (Settings.MaxSize_DropDownMode.Height > FormHeight)
                FormHeight = Settings.MaxSize_DropDownMode.Height;

            // The computed size is stored in MaxDropDownSize, which LayoutAsDropDown uses to
            // position and clamp the form.
            MaxDropDownSize.Height = FormHeight;

            return new Size(MaxDropDownSize.Width, MaxDropDownSize.Height);
        }

        /// <summary>
        /// Toggle the NavigatorStack and the TopEdge etc of the extra added
        /// controls to the GUI.
        /// </summary>
        /// <param name="showControls"></param>
        private void SetAdditionalDropDownControls(bool showControls)
        {
            // Stacks the footer upward from the bottom of SearchG's panel: description, its
            // divider, the "new" button, its divider. Example: panel height 200, description 20,
            // dividers 1, button 22 put the description at 180, its divider at 179, the button at
            // 157 and the top divider at 156.
            if (showControls)
            {
                this.CheckButtonNew.Text = Settings.NewButtonText_DropDownMode;
                this.CheckButtonNew.Height = this.DropDownSearchNewButtonHeight;
                this.CheckButtonNew.Width = this.CheckButtonNew.Parent.Width;
                this.CheckButtonNew.Visible = true;
                this.DivSearchNew.StateNormal.Width = this.DropDownSearchDivHeight;
                this.DivSearchNew.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
                this.DivSearchNew.Width = this.CheckButtonNew.Width;
                this.DivSearchNew.Visible = true;

                // FooterHeight starts at the panel's bottom and is reduced by each control placed,
                // giving the next control's top.
                int FooterHeight = this.DescriptionDropDownSearch.Parent.Height;
                if (!string.IsNullOrEmpty(Settings.Description_DropDownMode))
                {
                    this.DivDropDownSearchDescription.StateNormal.Width = this.DropDownSearchDivHeight;
                    this.DivDropDownSearchDescription.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
                    this.DivDropDownSearchDescription.Width = this.DescriptionDropDownSearch.Parent.Width;
                    this.DivDropDownSearchDescription.Visible = true;

                    this.DescriptionDropDownSearch.Height = this.DropDownSearchDescriptionHeight;
                    this.DescriptionDropDownSearch.Width = this.DescriptionDropDownSearch.Parent.Width;
                    this.DescriptionDropDownSearch.Visible = true;
                    this.DescriptionDropDownSearch.Text = Settings.Description_DropDownMode;

                    FooterHeight -= this.DescriptionDropDownSearch.Height;
                    this.DescriptionDropDownSearch.Location = new Point(0, FooterHeight);
                    FooterHeight -= this.DivDropDownSearchDescription.Height;
                    this.DivDropDownSearchDescription.Location = new Point(0, FooterHeight);

                    // The footer controls are anchored to the bottom, so they stay at the foot
                    // when the drop-down is resized.
                    this.DescriptionDropDownSearch.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
                }
                else
                {
                    // Without a description, its controls get zero height and are hidden, and the
                    // "new" button sits directly at the bottom.
                    this.DivDropDownSearchDescription.StateNormal.Width = 0;
                    this.DivDropDownSearchDescription.Visible = false;
                    this.DescriptionDropDownSearch.Height = 0;
                    this.DescriptionDropDownSearch.Visible = false;
                }

                FooterHeight -= this.CheckButtonNew.Height;
                this.CheckButtonNew.Location = new Point(0, FooterHeight);
                FooterHeight -= this.DivSearchNew.Height;
                this.DivSearchNew.Location = new Point(0, FooterHeight);

                this.CheckButtonNew.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            }
            else
            {
                // Hiding sets heights and border widths to zero as well, so no footer space is
                // left in either layout.
                this.CheckButtonNew.Height = 0;
                this.CheckButtonNew.Visible = false;
                this.DivSearchNew.StateNormal.Width = 0;
                this.DivSearchNew.Visible = false;

                this.DivDropDownSearchDescription.StateNormal.Width = 0;
                this.DivDropDownSearchDescription.Visible = false;
                this.DescriptionDropDownSearch.Height = 0;
                this.DescriptionDropDownSearch.Visible = false;
            }
        }

        /// <summary>
        /// All controls visible, main view back to default 'not drop-down'
        /// </summary>
        private void RestoreNormalLayout()
        {
            // Only acts when the drop-down layout is in use. The drop-down position is saved
            // first, because a later DropDownSearchDialog message lays the drop-down out again at
            // DropDownLocation.
            if (this.IsDropDownLayout)
            {
                this.DropDownLocation = this.Location;

                this.SuspendLayout();

                try
                {
                    // Shows again the parts that LayoutAsDropDown hid: the checkbox (if allowed),
                    // the search bar, the buttons, the sizable border and the detail pane. The
                    // side panel is shown only when it holds a control.
                    CbxInitWithFullSet.Visible = Settings.InitWithFullSetVisible;
                    this.SearchDataGridView.Dock = DockStyle.None;
                    this.okSplitContainer1.Panel2Collapsed = false;
                    this.SearchBar.Visible = true;
                    this.ButtonContainer.Visible = true;
                    this.FormBorderStyle = FormBorderStyle.Sizable;
                    this.okPnlSpecializedControl.Visible = this.okPnlSpecializedControl.Controls.Count > 0;

                    // While IsDropDownLayout is set, NormalLocation and NormalSize return the
                    // stored fields, which are the bounds saved when the drop-down layout was
                    // applied.
                    this.Bounds = new Rectangle(this.NormalLocation, this.NormalSize);

                    // The grid is placed right of the side panel and below the search bar, and
                    // fills the client height that the search bar and the button bar leave.
                    this.SearchDataGridView.Location = new Point(
                        this.okPnlSpecializedControl.Width, this.SearchBar.Bottom);
                    this.SearchDataGridView.Size = new Size(this.SearchBar.Width - this.okPnlSpecializedControl.Width,
                        this.ClientSize.Height - this.ButtonContainer.Height -
                        this.SearchBar.Height);

                    this.SearchDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
                }
                finally { this.ResumeLayout(); }
            }
        }

        /// <summary>
        /// Resize grid on request (from IPC)
        /// </summary>
        private void RefreshLayout()
        {
            // In the drop-down, the form is resized to fit the new row count; the non-client area
            // is repainted only when the size really changed.
            if (IsDropDownLayout)
            {
                // Grösse kalkulieren
                Size dropdownSize = DropDownSize();
                if (this.Size != dropdownSize)
                {
                    this.Size = dropdownSize;
                    this.InvalidateNonClient(this.RealWindowRectangle, false);
                }
            }

            // An empty result gets a message instead of a blank grid: the first search with empty
            // text asks for a search term, a table marked "TOMANYROWS" reports too much data, and
            // anything else reports no match.
            if (this.SearchBindingSource.Count == 0)
            {
                if (IsInitialSearch && string.IsNullOrEmpty(SearchBarSession.SearchText))
                    SearchDataGridView.InfoGridNoData = "Bitte Suchbegriff eingeben!";
                else
                {
                    DataTable attachedDataTable = SearchBindingSource.GetAttachedDataTable();
                    SearchDataGridView.InfoGridNoData = (attachedDataTable != null &&
                        attachedDataTable.ExtendedProperties.ContainsKey("TOMANYROWS")) ?
                        "Zu viele Daten!" : "Kein Datensatz gefunden.";
                }
                SearchDataGridView.DrawInfoNoData = true;
            }
        }

        /// <summary>
        /// Rebinds the grid to DbSearch's new result table. Resetting the data source rebuilds the
        /// columns, so the grid state (column layout) and the names of highlighted columns are
        /// saved first and applied again afterwards.
        /// </summary>
        private void DbSearch_RefreshSearchResultBinding(object sender, EventArgs e)
        {
            //Hook it here -> don't have IPC between
            RuntimeGridMemento = SearchDataGridView.GetState();

            List<string> highlightedColumnNames = new List<string>();
            foreach (DataGridViewColumn column in SearchDataGridView.Columns)
            {
                // The highlight is found by reference: ColumnHeaderHighlightStyle is a single
                // cached instance, so only columns given exactly that style match.
                if (column.HeaderCell.Style == ColumnHeaderHighlightStyle)
                    highlightedColumnNames.Add(column.Name);
            }

            SearchDataGridView.SuspendPaint();
            try
            {
                //Only have to adopt the BindingSource and refresh the grid
                SearchDataGridView.DataSource = null;
                // The sort is kept across the rebind. If the new table lacks a sort column,
                // setting it throws; the catch leaves the list unsorted instead of failing the
                // search.
                string sort = SearchBindingSource.Sort;
                SearchBindingSource.Sort = null;
                SearchBindingSource.DataSource = null;
                // A filter from a previous local search is dropped; it belonged to the old table
                // and could hide rows of the new one.
                SearchBindingSource.RemoveFilter();
                // DataMember is set before DataSource, so the source binds straight to the result
                // table within its data set.
                SearchBindingSource.DataMember = DbSearch.SearchResultDisplay.TableName;
                SearchBindingSource.DataSource = DbSearch.SearchResultDisplay.DataSet;
                try { SearchBindingSource.Sort = sort; }
                catch { }
                SearchDataGridView.DataSource = SearchBindingSource;
                // The saved grid state is applied after binding, when the rebuilt columns exist.
                SearchDataGridView.SetState(RuntimeGridMemento);
                // RefreshLayout resizes the drop-down to the new row count and sets the
                // empty-result message.
                RefreshLayout();

                // A single visible column is stretched to the full grid width.
                if (SearchDataGridView.Columns.ColumnCount(DataGridViewElementStates.Visible) == 1)
                    SearchDataGridView.Columns.FirstColumn(DataGridViewElementStates.Visible).AutoSizeMode =
                        DataGridViewAutoSizeColumnMode.Fill;

                foreach (string columnName in highlightedColumnNames)
                {
                    SearchDataGridView.Columns[columnName].HeaderCell.Style = ColumnHeaderHighlightStyle;
                }
            }
            finally
            {
                if (SearchDataGridView.ScrollBars != ScrollBars.None)
                    SearchDataGridView.ScrollBars = ScrollBars.None;
                SearchDataGridView.ResumePaint();
            }
        }

        /// <summary>
        /// Applies the search bar's local filter to the rows already loaded, without a database
        /// query. The session's filter column is a boolean column in the result table, and the
        /// binding source shows only rows where it is true. The grid state and highlights are saved
        /// and restored as in DbSearch_RefreshSearchResultBinding.
        /// </summary>
        private void SearchBar_GUIRefreshNeeded(object sender, EventArgs e)
        {
            //Hook it here -> don't have IPC between
            RuntimeGridMemento = SearchDataGridView.GetState();

            List<string> hilightedColumnNames = new List<string>();
            foreach (DataGridViewColumn column in SearchDataGridView.Columns)
            {
                if (column.HeaderCell.Style == ColumnHeaderHighlightStyle)
                    hilightedColumnNames.Add(column.Name);
            }

            SearchDataGridView.SuspendPaint();
            try
            {

                SearchDataGridView.DataSource = null;
                SearchBindingSource.RemoveFilter();
                // A DataColumn can belong to one table only, so the filter column is removed from
                // its current table before it is added to the result table; this happens only when
                // the table lacks a column of that name.
                if (!DbSearch.SearchResultDisplay.Columns.Contains(SearchBarSession.FilterColumn.ColumnName))
                {
                    SearchBarSession.FilterColumn.Table.Columns.Remove(SearchBarSession.FilterColumn);
                    DbSearch.SearchResultDisplay.Columns.Add(SearchBarSession.FilterColumn);
                }
                // The filter is the column name in brackets, so rows pass when that boolean column
                // is true. Example: a column named X gives "[X]".
                SearchBindingSource.Filter = string.Format("[{0}]", SearchBarSession.FilterColumn.ColumnName);
                SearchDataGridView.DataSource = SearchBindingSource;
                SearchDataGridView.SetState(RuntimeGridMemento);
                RefreshLayout();

                if (SearchDataGridView.Columns.ColumnCount(DataGridViewElementStates.Visible) == 1)
                    SearchDataGridView.Columns.FirstColumn(DataGridViewElementStates.Visible).AutoSizeMode =
                        DataGridViewAutoSizeColumnMode.Fill;

                foreach (string columnName in hilightedColumnNames)
                {
                    SearchDataGridView.Columns[columnName].HeaderCell.Style = ColumnHeaderHighlightStyle;
                }
            }
            finally
            {
                if (SearchDataGridView.ScrollBars != ScrollBars.None)
                    SearchDataGridView.ScrollBars = ScrollBars.None;
                SearchDataGridView.ResumePaint();
            }

            // In the full layout, the first filtered row becomes current, so OK has a row to
            // return.
            if (!IsDropDownLayout && SearchBindingSource.Count > 0)
                SearchBindingSource.Position = 0;
        }

        /// <summary>
        /// Runs a new search with the condition of the search bar, or selects
        /// the matching entries depending on the selected positioning mode.
        /// </summary>
        private void SearchBar_SearchSessionTriggered(object sender, EventArgs e)
        {
            // Guards against re-entry while a search runs. The search bar is disabled and the wait
            // cursor shown until the finally block restores both, even when the search throws.
            if (this.Searching)
                return;

            this.SearchBar.Enabled = false;

            Cursor.Current = Cursors.WaitCursor;

            this.Searching = true;
            // The caret position is saved so that, after the search, focus and caret go back to
            // where the user was typing.
            int savedSelectionStart = SearchBar.TextBoxSearch.SelectionStart;
            try
            {
                // EmptySearch means no wildcards and no recorded text parts; the query then runs
                // without a condition.
                if (EmptySearch)
                    DbSearch.DoSearch((SqlConditionObject<bool>)null);
                else
                {
                    SqlConditionObject<bool> Expression, PKExpression;

                    // Damit bei Connect, GetCondition aufgerufen wird, sonst lücken!
                    // Das geht sonst einfach nicht,
                    // weil nach Connect->GetCondition, bekannt gegeben werden muß, welche
                    // Verknüpfung
                    // es benutzt hat.
                    bool ignorelocate = IsInitialSearch && Settings.PrimaryKey != -1 && Settings.InitWithFullSet;
                    bool connected = this.SearchBar.Connected;
                    {
                        // Connected is narrowed while the condition is built: it stays true only
                        // in ByCurrentPosition mode without ignorelocate, and the finally block
                        // restores the previous value. The sender must be the ISearchFilter;
                        // CmdSearch_Execute passes SearchBarSession for that reason.
                        SearchBar.Connected = connected && PositioningMode == DataBaseSearch.SearchSettings.Behavior.ByCurrentPosition && !ignorelocate;
                        try { ((ISearchFilter)sender).GetSearchCondition(DbSearch.GetAliasResolve(), out Expression, out PKExpression); }
                        finally { SearchBar.Connected = connected; }
                    }

                    if (PositioningMode == DataBaseSearch.SearchSettings.Behavior.ByCurrentPosition)
                    {
                        // A missing condition becomes TRUE, so ANDing the preselect and ORing the
                        // key below always have an operand.
                        if (Expression == null)
                            Expression = CONST_LITERAL.TRUE_BOOL;

                        if (!SqlConditionObject<bool>.IsNullOrTRUE(Settings.Preselect))
                            Expression = new AND(Settings.Preselect, Expression);

                        // On the first search for a key record, the key's row is ORed into the
                        // condition so it is part of the result. Its selection is posted with
                        // BeginInvoke, so it runs after this handler and the rebinding.
                        // BeginInvoke needs a window handle, so one is created first if missing.
                        // IsInitialSearch is cleared, so only the first search does this.
                        if (Settings.PrimaryKey != -1 && IsInitialSearch)
                        {
                            string MainTable = Settings.SearchSession.GetMainTableType();
                            AnyTable table = DbTableCreator.CreateDbTable(MainTable);
                            SqlConditionObject<bool> PKExp =
                                new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(table.FullyQualifiedPrimaryKey),
                                    new LITERAL<int>(Settings.PrimaryKey));
                            Expression = new OR(PKExp, Expression);

                            if (!this.IsHandleCreated)
                                this.CreateHandle();
                            this.BeginInvoke(new SearchSelectingInvoker(this.SearchSelecting), PKExp);

                            IsInitialSearch = false;
                        }

                        if (ignorelocate)
                        {
                            System.Collections.Generic.List<object> @params = new List<object>();
                            // The condition is rendered in DataColumn expression syntax into the
                            // filter column, and the local filter refresh is then called directly
                            // to apply it.
                            SearchBarSession.FilterColumn.Expression = Expression.Render<EXPRESSION_RenderingAttribute>(new StringBuilder(), @params, null).ToString();
                            this.SearchBar_GUIRefreshNeeded(null, null);
                        }
                        else
                            DbSearch.DoSearch(Expression);

                        // A drop-down whose behaviour is not one of the two positioning modes
                        // starts with no current row; otherwise the first row becomes current.
                        if (IsDropDownLayout &&
                            Settings.SearchBehavior != DataBaseSearch.SearchSettings.Behavior.ByCurrentPosition &&
                            Settings.SearchBehavior != DataBaseSearch.SearchSettings.Behavior.AskUserForSelectionList)
                            SearchDataGridView.CurrentCell = null;
                        else if (SearchBindingSource.Count > 0)
                            SearchBindingSource.Position = 0;
                    }
                    else
                        SearchSelecting(Expression);
                }
            }
            finally
            {
                this.Searching = false;
                this.SearchBar.Enabled = true;
                Cursor.Current = Cursors.Default;
            }

            // In the full layout, focus and caret go back to the search box at the saved position
            // after the search.
            if (!IsDropDownLayout)
            {
                this.SearchBar.TextBoxSearch.Focus();
                this.SearchBar.TextBoxSearch.SelectionLength = 0;
                this.SearchBar.TextBoxSearch.SelectionStart = savedSelectionStart;
            }
        }

        /// <summary>
        /// Signature used to post SearchSelecting with BeginInvoke.
        /// </summary>
        private delegate void SearchSelectingInvoker(SqlConditionObject<bool> Expression);

        /// <summary>
        /// Search mentioned entries again.
        /// </summary>
        private void SearchSelecting(SqlConditionObject<bool> Expression)
        {
            // Finds the rows that match the condition in the table already bound and makes the
            // first of them current. A null condition matches every row.
            if (Expression == null) 
                Expression = CONST_LITERAL.TRUE_BOOL;

            DataTable attachedDataTable = SearchBindingSource.GetAttachedDataTable();

            // The condition is rendered as a DataTable filter string, so DataTable.Select can
            // evaluate it against the loaded rows.
            string filter = Expression.Render<EXPRESSION_RenderingAttribute>(new StringBuilder(), null, null).ToString();
            // The search column may list several combined columns separated by commas; when there
            // is more than one, each trimmed name is mapped through the table's column mapping to
            // the real column name.
            string[] ColumnNames = SearchBarSession.ComboboxSearchColumn.Split(',');
            if (ColumnNames.Length > 1)
            {
                Dictionary<string, DataColumn> mapping =
                    DataColumnParser.GetMappingDictionary(attachedDataTable);
                for (int i = 0; i < ColumnNames.Length; i++)
                {
                    DataColumn column;
                    if (mapping.TryGetValue(ColumnNames[i].Trim(), out column))
                        ColumnNames[i] = column.ColumnName;
                }
            }
            // Matches are sorted by the search column(s), so the first match is the first in that
            // order. Example: "Name, City" gives the sort "[Name],[City]" once both names map.
            StringBuilder sbSorting = new StringBuilder();
            sbSorting.Append('[').Append(ColumnNames[0]).Append(']');
            if (ColumnNames.Length > 1)
            {
                for (int i = 1; i < ColumnNames.Length; i++)
                {
                    sbSorting.Append(",[").Append(ColumnNames[i]).Append(']');
                }
            }

            // The first match is looked up in the binding source, which applies its own sort and
            // filter; a negative index means the row is not shown, and the selection is then left
            // cleared.
            DataRow[] found = attachedDataTable.Select(filter, sbSorting.ToString());
            if (found.Length > 0)
            {
                // Select the first one
                this.SearchDataGridView.ClearSelection();
                this.SearchDataGridView.MultiSelect = Settings.SearchBehavior == DataBaseSearch.SearchSettings.Behavior.AskUserForSelectionList;
                int RowIndex = DataTableInBindingSourceTools.GetRowsIndexInBindingSource(SearchBindingSource, found[0]);
                if (RowIndex >= 0)
                {
                    SearchDataGridView.Rows[RowIndex].Selected = true;
                    SetCurrentRow(RowIndex);
                }
            }
            else
            {
                // No match leaves no selected row and no current cell.
                this.SearchDataGridView.ClearSelection();
                this.SearchDataGridView.CurrentCell = null;
            }
        }

        /// <summary>
        /// Sets the current row keeping the current column (or the first displayed one).
        /// </summary>
        /// <param name="RowIndex">Index of the row.</param>
        /// <returns></returns>
        private bool SetCurrentRow(int RowIndex)
        {
            // Keeps the current column when there is one, otherwise takes the first displayed
            // column, then the first visible one. Returns true for any non-negative row index,
            // false for -1.
            if (RowIndex > -1)
            {
                int ColumnIndex = SearchDataGridView.CurrentCellAddress.X;
                if (ColumnIndex == -1)
                {
                    DataGridViewColumn column = SearchDataGridView.Columns.
                        FirstColumn(DataGridViewElementStates.Displayed);
                    if (column == null)
                        column = SearchDataGridView.Columns.
                            FirstColumn(DataGridViewElementStates.Visible);
                    ColumnIndex = column.Index;
                }

                if (ColumnIndex > -1)
                    SearchDataGridView.CurrentCell = SearchDataGridView[ColumnIndex, RowIndex];

                return true;
            }
            return false;
        }

        /// <summary>
        /// Hook for Connection with databinding if needed.
        /// </summary>
        private void SearchBar_ConnectHandlingOnDemand(object sender, OKSearchBar.ConnectHandlingOnDemandEventArgs e)
        {
            // Runs before each query. The search bar must query the database when
            // IsConnectedSearchNeeded says so, in any mode other than ByCurrentPosition, and on
            // the first key-record search with the full set loaded.
            bool ignorelocate = IsInitialSearch && Settings.PrimaryKey != -1 && Settings.InitWithFullSet;
            SearchBar.Connected = IsConnectedSearchNeeded(e.SearchFilter.ComboboxSearchColumn, e.SearchFilter.SearchText)
                 || (PositioningMode != DataBaseSearch.SearchSettings.Behavior.ByCurrentPosition) ||
                 ignorelocate;

            if (Loader.PublicTrace.TraceVerbose)
                Trace.WriteLine(string.Format("SearchBar_ConnectedOnDemand: -> connected({0})", SearchBar.Connected), "Suche");
        }

        /// <summary>
        /// True when the last database query recorded neither wildcards nor text parts, i.e. it was
        /// a search without a condition.
        /// </summary>
        private bool EmptySearch
        {
            get { return !WildCardSearch && LastConnectedSearchTextParts == null; }
        }

        /// <summary>
        /// Decides whether a new text needs a database query or can filter the rows already loaded.
        /// A query is needed when the column changed, no text was recorded before, the new text is
        /// not a narrowing of the old one, the new text has inner wildcards, or it is empty. Except
        /// for wildcards, each reason is ignored when the full set is loaded. Example: "mei" after
        /// "me" narrows the old search; "ma" after "me" does not.
        /// </summary>
        private bool IsConnectedSearchNeeded(string SearchColumn, string SearchText)
        {
            // it's important to ensure a database call if anything changed that can modify
            // the data-set that is the result of the search. What could have been changed?
            // - the query itself (SearchText / SearchColumn)
            // - the wildcards
            // - the empty-state

            string[] NewSearchParts = SearchText.Split(',');

            // The text is split at commas into one part per combined column.
            bool IsEmpty = false;
            bool ContainsWildcards = false;

            bool Connected = (SearchColumn != LastConnectedSearchColumn) && !Settings.InitWithFullSet;
            Connected |= LastConnectedSearchTextParts == null && !Settings.InitWithFullSet;
            Connected |= !NewSearchIsSubsetOfOld(NewSearchParts, LastConnectedSearchTextParts, out IsEmpty, out ContainsWildcards) && !Settings.InitWithFullSet;
            Connected |= ContainsWildcards;

            // Empty is a string of commas as long as the text, so the comparison is true only for
            // text made of commas alone, or an empty string. Example: ",," equals it; "a," does
            // not.
            string Empty = new string(',', SearchText.Length);
            Connected |= IsEmpty && string.Equals(SearchText, Empty) && !Settings.InitWithFullSet;

            //another Situation can also occur: the database was big, so we have no data -> check this:
            if (!Connected)
            {
                // A truncated ("TOMANYROWS") table never holds all matches, so a local filter
                // could miss rows, and a query is forced.
                DataTable attachedDataTable = SearchBindingSource.GetAttachedDataTable();
                Connected |= attachedDataTable != null && attachedDataTable.ExtendedProperties.ContainsKey("TOMANYROWS");
            }

            // After a query decision the new state is recorded. Wildcards or comma-only text store
            // null parts, which makes EmptySearch true without wildcards. Text that trims to empty
            // but contains other characters stores an empty array.
            if (Connected)
            {
                if (ContainsWildcards)
                    NewSearchParts = null;
                else if (IsEmpty)
                {
                    if (SearchText == Empty)
                        NewSearchParts = null;
                    else
                        NewSearchParts = new string[] { };
                }

                LastConnectedSearchColumn = SearchColumn;
                LastConnectedSearchTextParts = NewSearchParts;

                WildCardSearch = ContainsWildcards;
            }

            if (Loader.PublicTrace.TraceInfo)
                Trace.WriteLine(string.Format("IsConnectedSearchNeeded: -> SearchType: need connected({0}), isEmpty({1}), inner Wildcards({2})", Connected, IsEmpty, ContainsWildcards), "Suche");
            return Connected;
        }

        /// <summary>
        /// Compares the new text with the last queried one, comma part by comma part. Each part is
        /// split at '|' into alternatives and paired with the old ones. Missing new parts count as
        /// empty, and extra new parts are compared with nothing. The out flags report whether every
        /// new part is empty and whether any has an inner wildcard.
        /// </summary>
        private bool NewSearchIsSubsetOfOld(string[] NewSearchConditions, string[] OldSearchConditions, 
            out bool NewIsCompletelyEmpty, out bool NewContainsInnerWildcards)
        {
            NewIsCompletelyEmpty = true;
            NewContainsInnerWildcards = false;
            bool IsSubset = true;
            int index = 0;
            if (OldSearchConditions != null)
            {
                while (index < OldSearchConditions.Length)
                {
                    // "||"
                    string oldsc = OldSearchConditions[index].Trim();
                    string newsc = NewSearchConditions.Length > index ? NewSearchConditions[index].Trim() : string.Empty;
                    string[] splitForOldONs = oldsc.Split(constOrSeperatorArraySplit, StringSplitOptions.RemoveEmptyEntries);
                    string[] splitForNewONs = newsc.Split(constOrSeperatorArraySplit, StringSplitOptions.RemoveEmptyEntries);
                    // With alternatives on either side, they are paired up in
                    // NewSearchIsSubsetOfOldImpl. When both sides are only pipes or empty, the
                    // pipes are removed and the two strings are compared directly. Example: old
                    // "ma" and new "" pair "" with "ma", and "" does not start with "ma", so
                    // clearing a part forces a query.
                    if (splitForNewONs.Length > 0)
                        NewSearchIsSubsetOfOldImpl(splitForNewONs, splitForOldONs, ref IsSubset, ref NewIsCompletelyEmpty, ref NewContainsInnerWildcards);
                    else
                        if (splitForOldONs.Length > 0)
                            NewSearchIsSubsetOfOldImpl(splitForNewONs, splitForOldONs, ref IsSubset, ref NewIsCompletelyEmpty, ref NewContainsInnerWildcards);
                        else
                            NewSearchIsSubsetOfOld(newsc.Replace(constOrSeperatorString, string.Empty), oldsc.Replace(constOrSeperatorString, string.Empty), ref IsSubset, ref NewIsCompletelyEmpty, ref NewContainsInnerWildcards);
                    index++;
                }
            }
            // New parts beyond the old ones have nothing to narrow, so they keep the subset state
            // but are still checked for emptiness and wildcards.
            while (index < NewSearchConditions.Length)
            {
                string newsc = NewSearchConditions[index].Trim();
                string[] splitForNewONs = newsc.Split(constOrSeperatorArraySplit, StringSplitOptions.RemoveEmptyEntries);
                if (splitForNewONs.Length > 0)
                    NewSearchIsSubsetOfOldImpl(splitForNewONs, new string[] { }, ref IsSubset, ref NewIsCompletelyEmpty, ref NewContainsInnerWildcards);
                else
                    NewSearchIsSubsetOfOld(newsc.Replace(constOrSeperatorString, string.Empty), null, ref IsSubset, ref NewIsCompletelyEmpty, ref NewContainsInnerWildcards);
                index++;
            }
            return IsSubset;
        }

        /// <summary>
        /// Checks one pair. The new value narrows the old one when the old value is empty or the
        /// new one starts with it; "meier" narrows "mei". Once false, the subset flag stays false.
        /// </summary>
        private void NewSearchIsSubsetOfOld(string NewCondition, string OldCondition, ref bool NewIsSubset,
            ref bool NewIsCompletelyEmpty, ref bool NewContainsInnerWildcards)
        {
            if (NewIsSubset != false)
                NewIsSubset &= string.IsNullOrEmpty(OldCondition) || NewCondition.StartsWith(OldCondition);
            // Wildcards are looked for from the second character on, so one only at the very start
            // does not count as inner. Once found, later pairs skip the check.
            if (!NewContainsInnerWildcards && NewCondition.Length > 0)
                NewContainsInnerWildcards |= WildCardMatch.IsMatch(NewCondition, 1);
            NewIsCompletelyEmpty &= NewCondition == string.Empty;
        }

        private static readonly char[] constOrSeperatorArraySplit = { '|' };
        private static readonly string constOrSeperatorString = "|";

        /// <summary>
        /// Sorts both alternative lists and merges them in ordinal order. Equal or prefix-related
        /// alternatives are paired, an old one without a partner is paired with "", and a new one
        /// without a partner is paired with "". Example: old "ma|me" and new "mai|me" pair ma–mai
        /// and me–me, so the new search narrows the old one; new "mo" with old "ma" pairs ma with
        /// "", so it does not.
        /// </summary>
        private void NewSearchIsSubsetOfOldImpl(string[] NewORs, string[] OldORs, 
            ref bool NewIsSubset, ref bool NewIsCompletelyEmpty, ref bool NewContainsInnerWildcards)
        {
            Array.Sort(NewORs);
            Array.Sort(OldORs);
            int count = NewORs.Length + OldORs.Length;
            string[] NewEqivalentMembers = new string[count];
            string[] OldEquivalentMembers = new string[count];
            int index = 0;
            int newIndex = 0;
            int oldIndex = 0;
            for (; index < count && oldIndex < OldORs.Length && newIndex < NewORs.Length; index++)
            {
                // Prefix pairing covers both directions. When the new alternative is the shorter
                // one, the pair is still formed, and the StartsWith check in the pair test then
                // rejects it as a widening.
                int comparecode = string.CompareOrdinal(OldORs[oldIndex], NewORs[newIndex]);
                if (comparecode == 0 || (comparecode < 0 && NewORs[newIndex].StartsWith(OldORs[oldIndex])) ||
                    (comparecode > 0 && OldORs[oldIndex].StartsWith(NewORs[newIndex])))
                {
                    NewEqivalentMembers[index] = NewORs[newIndex++];
                    OldEquivalentMembers[index] = OldORs[oldIndex++];
                }
                else if (comparecode < 0)
                {
                    NewEqivalentMembers[index] = string.Empty;
                    OldEquivalentMembers[index] = OldORs[oldIndex++];
                }
                else
                {
                    NewEqivalentMembers[index] = NewORs[newIndex++];
                    OldEquivalentMembers[index] = string.Empty;
                }
            }
            // After the merge, leftovers from only one side get "" partners, so every alternative
            // is checked once.
            if (oldIndex < OldORs.Length)
                for (; index < count && oldIndex < OldORs.Length; index++, oldIndex++)
                {
                    NewEqivalentMembers[index] = string.Empty;
                    OldEquivalentMembers[index] = OldORs[oldIndex];
                }
            else if (newIndex < NewORs.Length)
            {
                for (; index < count && newIndex < NewORs.Length; index++, newIndex++)
                {
                    NewEqivalentMembers[index] = NewORs[newIndex];
                    OldEquivalentMembers[index] = string.Empty;
                }
            }
            // Every collected pair goes through the single-pair test, which accumulates the three
            // flags.
            while (index-- > 0)
            {
                NewSearchIsSubsetOfOld(NewEqivalentMembers[index], OldEquivalentMembers[index], ref NewIsSubset,
                    ref NewIsCompletelyEmpty, ref NewContainsInnerWildcards);
            }
        }

        /// <summary>
        /// This is the datasource for the combobox which is used to tell
        /// the system which field is to use for searching.
        /// </summary>
        /// <param name="ResultDataSetStructure">Actually selected data.</param>
        /// <param name="ColumnName_DisplayName">out: The column name of the columns display name.</param>
        /// <param name="ColumnName_Name">Name of the column name.</param>
        /// <param name="ColumnName_Type">Name of the column type.</param>
        /// <returns>valid datatable</returns>
        private DataTable GetColumnDescription(DataSet ResultDataSetStructure,
            out string ColumnName_DisplayName, out string ColumnName_Name, out string ColumnName_Type)
        {
            // Called by DbSearch with the result structure. The first call creates
            // SearchBarSession on the first table; later calls re-initialise the same session. It
            // returns the session's searchable-column table together with the names of its
            // display, name and type columns.
            if (this.SearchBarSession == null)
                this.SearchBarSession = this.SearchBar.Init(OKSearchBar.Mode.DataColumnExpression, ResultDataSetStructure.Tables[0], "_Search");
            else
                this.SearchBarSession.Init(OKSearchBar.Mode.DataColumnExpression, ResultDataSetStructure.Tables[0], "_Search");

            ColumnName_DisplayName = "Disp";
            ColumnName_Name = "Nam";
            ColumnName_Type = "Tp";
            return SearchBarSession.SearchableColumnSource;
        }

        /// <summary>
        /// Sets search query from outside in search else it will be triggered from
        /// the input per key.
        /// </summary>
        private void SetSearchQuery(string SearchText, string SearchColumn)
        {
            // PreParse covers the first query of a form opened for a key record with the full set
            // loaded. ForceRefresh is set when SetDropDownIndexAsSelection mode gets a text or a
            // column; otherwise it takes the PreParse value.
            bool PreParseWhenSettingPKAndInitWithFullSet = 
                Settings.InitWithFullSet && Settings.PrimaryKey != -1 && IsInitialSearch;
            bool ForceRefresh =
                this.PositioningMode == DataBaseSearch.SearchSettings.Behavior.SetDropDownIndexAsSelection &&
                    (SearchText != null || SearchColumn != null) ? true : PreParseWhenSettingPKAndInitWithFullSet;

            // Both changes are made between Suspend and ResumeValueChanges; the finally block
            // resumes them even if one assignment throws.
            SearchBarSession.SuspendValueChanges();
            try
            {
                if (SearchText != null)
                {
                    if (Loader.PublicTrace.TraceInfo)
                        Trace.WriteLine(string.Format("SetSearchQuery: -> Searchtext to <{0}>", SearchText), "Suche");
                    // ForceRefresh survives only when the new text equals the text already in the
                    // session.
                    ForceRefresh &= string.Equals(SearchBarSession.SearchText, SearchText);
                    SearchBarSession.SearchText = SearchText;
                }

                if (SearchColumn != null)
                {
                    if (Loader.PublicTrace.TraceInfo)
                        Trace.WriteLine(string.Format("SetSearchQuery: -> SearchColumn to <{0}>", SearchColumn), "Suche");
                    // The column is chosen by its display text; SelectedValue gives the column's
                    // value when the combobox resolves it, otherwise the string passed in is used
                    // as it is.
                    SearchBar.ComboboxSearch.Text = SearchColumn;
                    string column = SearchBar.ComboboxSearch.SelectedValue as string;
                    SearchBarSession.ComboboxSearchColumn = column == null ? SearchColumn : column;
                }
            }
            finally
            {
                SearchBarSession.ResumeValueChanges();
            }

            // The refresh builds the condition with Connected off (restored in finally). For
            // PreParse it is the key equality, otherwise the session's condition. SearchSelecting
            // then selects the matching row within the rows already loaded.
            if (ForceRefresh || PreParseWhenSettingPKAndInitWithFullSet)
            {
                SqlConditionObject<bool> Expression, PKExpression;

                // Damit bei Connect, GetCondition aufgerufen wird, sonst lücken!
                // Das geht sonst einfach nicht,
                // weil nach Connect->GetCondition, bekannt gegeben werden muß, welche
                // Verknüpfung
                // es benutzt hat.

                bool connected = this.SearchBar.Connected;
                {
                    SearchBar.Connected = false;
                    try
                    {
                        if (PreParseWhenSettingPKAndInitWithFullSet)
                        {
                            string MainTable = Settings.SearchSession.GetMainTableType();
                            AnyTable table = DbTableCreator.CreateDbTable(MainTable);
                            Expression =
                                new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(table.FullyQualifiedPrimaryKey),
                                    new LITERAL<int>(Settings.PrimaryKey));
                        }
                        else
                            SearchBarSession.GetSearchCondition(DbSearch.GetAliasResolve(), out Expression, out PKExpression);
                    }
                    finally { SearchBar.Connected = connected; }
                }

                if (Expression != null)
                    SearchSelecting(Expression);
            }
            // only the first query locates the key row (the by-position search ends it itself)
            IsInitialSearch &= !PreParseWhenSettingPKAndInitWithFullSet;
        }

        /// <summary>
        /// Tracks the dialog position only in the normal window state and outside the drop-down, so
        /// neither maximised coordinates nor drop-down moves are saved as the dialog's place.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            if (!this.IsDropDownLayout && this.WindowState == FormWindowState.Normal)
                this.NormalLocation = this.Location;
            //Else: will never be changed: remains always Location / Size of the 'normal' dialog.
        }

        /// <summary>
        /// Same rule for the size: NormalSize follows resizing only in the normal window state and
        /// outside the drop-down.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (!this.IsDropDownLayout && this.WindowState == FormWindowState.Normal)
                this.NormalSize = this.Size;
            //Else: will never be changed: remains always Location / Size of the 'normal' dialog.
        }

        /// <summary>
        /// Only used in normal layout to serialize so no minimize/maximize states slip into the save
        /// </summary>
        public Point NormalLocation
        {
            // In the drop-down the stored dialog position is returned, otherwise the live one. The
            // setter moves the form only outside the drop-down but always stores the value.
            get { return IsDropDownLayout ? this._NormalLocation : this.Location; }
            set 
            { if (!this.IsDropDownLayout)  this.Location = value; this._NormalLocation = value; }
        }

        /// <summary>
        /// Only used in normal layout to serialize so no minimize/maximize states slip into the save
        /// </summary>
        public Size NormalSize
        {
            // Same pattern for the size: in the drop-down the setter only stores the value, so
            // restoring a memento does not resize the drop-down.
            get { return IsDropDownLayout ? this._NormalSize : this.Size; }
            set 
            { if (!this.IsDropDownLayout) this.Size = value; this._NormalSize = value; }
        }

        /// <summary>
        /// Grid state saved before each rebind and applied after it; SetState also updates it, so a
        /// restored memento survives the next rebind.
        /// </summary>
        public IMemento RuntimeGridMemento
        {
            get { return this._RuntimeGridMemento; }
            set { this._RuntimeGridMemento = value; }
        }

        #region Memento

        /// <summary>
        /// The memento holds the normal dialog size and the grid state; Location is left empty, so
        /// it is not serialised.
        /// </summary>
        public IMemento GetState()
        {
            return new SucheState() { Size = this.NormalSize, GridMemento = SearchDataGridView.GetState() as IOwnedDataSerializable };
        }

        /// <summary>
        /// Returns false for a null or foreign memento. An empty size keeps the current size. The
        /// grid state is applied now and also kept as RuntimeGridMemento, so the next rebind
        /// applies it again.
        /// </summary>
        public bool SetState(IMemento State)
        {
            SucheState state = State as SucheState;
            if (state == null)
                return false;

            if (state.Size != Size.Empty)
                this.NormalSize = state.Size;
            SearchDataGridView.SetState(state.GridMemento as IMemento);
            this.RuntimeGridMemento = state.GridMemento as IMemento;
            
            return true;
        }

        public void SerializeState(string Path)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool DeserializeState(string Path)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Serialisable dialog memento. A bit vector written first records which of location, size
        /// and grid state follow, and DeserializeOwnedData must read them in the same order.
        /// </summary>
        private sealed class SucheState : NoInternalDataMemento, IOwnedDataSerializableAndRecreatable, ISerializationDataNesting
        {
            public Point Location;
            public Size Size;
            public IOwnedDataSerializable GridMemento;

            /// <summary>
            /// Used as masks with BitVector32's int indexer, so each flag is one distinct bit: 1, 2
            /// and 4.
            /// </summary>
            const int HasLocation = 1;
            const int HasSize = 2;
            const int HasGridMemento = 4;

            public SucheState()
            { }

            public override Type MementoOwnerType { get { return typeof(Suche); } }

            /// <summary>
            /// A member is marked present only when it differs from its empty value, so default
            /// members cost no space.
            /// </summary>
            private BitVector32 GetSerializationContext()
            {
                BitVector32 result = new BitVector32();
                result[HasLocation] = Location != Point.Empty;
                result[HasSize] = Size != Size.Empty;
                result[HasGridMemento] = GridMemento != null;
                return result;
            }

            /// <summary>
            /// The write order here (flags, X/Y as full Int32, width/height as optimised ints, grid
            /// object) must match the reads in DeserializeOwnedData exactly.
            /// </summary>
            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                BitVector32 serctxt = GetSerializationContext();
                writer.WriteOptimized(serctxt);
                if (serctxt[HasLocation])
                {
                    writer.Write(Location.X);
                    writer.Write(Location.Y);
                }
                if (serctxt[HasSize])
                {
                    writer.WriteOptimized(Size.Width);
                    writer.WriteOptimized(Size.Height);
                }
                if (serctxt[HasGridMemento])
                    writer.WriteObject(GridMemento);
            }

            /// <summary>
            /// Reads the flags first, then only the members they mark, each in the same encoding it
            /// was written with.
            /// </summary>
            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                BitVector32 serctxt = reader.ReadOptimizedBitVector32();
                if (serctxt[HasLocation])
                    Location = new Point(reader.ReadInt32(), reader.ReadInt32());
                if (serctxt[HasSize])
                {
                    Size = new Size(reader.ReadOptimizedInt32(), reader.ReadOptimizedInt32());
                    Trace.WriteLine(string.Format("Marke-SucheState 1: this.Size ({0}) ", this.Size, DateTime.Now.Ticks), "Suche");
                }
                if (serctxt[HasGridMemento])
                    GridMemento = reader.ReadObject() as IOwnedDataSerializable;
            }

            /// <summary>
            /// Exposes the grid memento as nested data, and only when it exists.
            /// </summary>
            public override IEnumerable<gnesteddel> GetNestedData()
            {
                if (GridMemento != null)
                    yield return new gnesteddel(delegate() { return GridMemento; });
            }
        }
        #endregion

        #region IModelessUIPlugin Members

        /// <summary>
        /// Start, Pause and End hand the form to the shared modeless-dialog handling and store the
        /// state it returns, which raises PluginStateChanged when the state changes.
        /// </summary>
        public void Start()
        {
            PluginState = ModelessDialogUIHandling.Start(this);
        }

        public void Pause()
        {
            PluginState = ModelessDialogUIHandling.Pause(this);
        }

        public void End()
        {
            PluginState = ModelessDialogUIHandling.End(this);
        }

        private State _PluginState = State.FullyFormed;
        /// <summary>
        /// The event is raised only on a real change; the handler is copied to a local first, so an
        /// unsubscribe between the check and the call cannot leave a null handler.
        /// </summary>
        public State PluginState
        {
            get { return _PluginState; }
            private set
            {
                State oldState = _PluginState;
                if (oldState != value)
                {
                    _PluginState = value;
                    PluginStateChangedHandler PSChanged = this.PluginStateChanged; if (PSChanged != null) PSChanged(this, new
                    	PluginStateChangedEventArgs(oldState, value));
                }
            }
        }

        /// <summary>
        /// Remote subscription to state changes is delegated to the shared handling helper, which
        /// works with this plugin instance.
        /// </summary>
        public RemoteEventHandler AddStateChangedEventHandler()
        {
            return PluginStateHandling.AddStateChangedEventHandler(this);
        }

        public bool RemoveStateChangedEventHandler(RemoteEventHandler Handler)
        {
            return PluginStateHandling.RemoveStateChangedEventHandler(this, Handler);
        }

        public event PluginStateChangedHandler PluginStateChanged;
        #endregion

        #region IDisposablePlugin Members

        /// <summary>
        /// The dispose-on-end setting cannot be changed here: the request is refused and the plugin
        /// is always disposed at its end.
        /// </summary>
        bool IDisposableHandling.TrySetDisposeOnEnd(bool DisposePlugin) { return false;   }
        bool IDisposableHandling.DisposePluginOnEnd { get { return true; } }

        #endregion

        /// <summary>
        /// Double-click confirms only in the full dialog; in the drop-down a single click already
        /// confirms through SearchDataGridView_MouseClick.
        /// </summary>
        private void SearchDataGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (!IsDropDownLayout)
                CmdOk.PerformExecute();
        }

        // Layout
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Traces sizes during layout when verbose tracing is on; the layout itself is
            // unchanged.
            if (Loader.PublicTrace.TraceVerbose)
                Trace.WriteLine(string.Format("OnLayout: -> Size/Bounds: {0}/{1}", this.Size, this.Bounds), "Suche");
            base.OnLayout(levent);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Loader.PublicTrace.TraceVerbose)
                Trace.WriteLine(string.Format("OnPaint: -> Size/Bounds/Clip: {0}/{1}/{2}", this.Size, this.Bounds, e.ClipRectangle), "Suche");

            base.OnPaint(e);
        }

        /// <summary>
        /// Selected rows that are not the current row are drawn with an Azure background instead of
        /// the normal selection colour, so in multi-select the current row stands out. The
        /// selected-cell back style is switched to Solid only while these cells paint and restored
        /// after; Handled skips the default painting of the row.
        /// </summary>
        private void SearchDataGridView_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            if ((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
            {
                if (e.RowIndex != SearchDataGridView.CurrentCellAddress.Y &&
                    (e.PaintParts & (
                        DataGridViewPaintParts.Background |
                        DataGridViewPaintParts.ContentBackground |
                        DataGridViewPaintParts.SelectionBackground
                        )) != 0)
                {
                    e.PaintParts &= ~(
                        DataGridViewPaintParts.Background |
                        DataGridViewPaintParts.ContentBackground |
                        DataGridViewPaintParts.SelectionBackground
                        );
                    e.Graphics.FillRectangle(System.Drawing.Brushes.Azure, e.RowBounds);
                    PaletteColorStyle o = SearchDataGridView.StateSelected.DataCell.Back.ColorStyle;
                    SearchDataGridView.StateSelected.DataCell.Back.ColorStyle = PaletteColorStyle.Solid;
                    e.PaintCells(e.ClipBounds, e.PaintParts);
                    SearchDataGridView.StateSelected.DataCell.Back.ColorStyle = o;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Makes the grid the active control when nothing else took focus, and restores the current
        /// cell captured in OnCreateControl. A captured cell with a negative row index is skipped;
        /// a null one clears the current cell.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (this.ActiveControl == null)
                this.ActiveControl = SearchDataGridView;
            if (StartupCurrent == null || StartupCurrent.RowIndex >= 0)
                SearchDataGridView.CurrentCell = StartupCurrent;
        }

        DataGridViewCell StartupCurrent = null;

        /// <summary>
        /// Captures the current cell before the base class creates the control, because creating it
        /// can change the grid's current cell.
        /// </summary>
        protected override void OnCreateControl()
        {
            StartupCurrent = SearchDataGridView.CurrentCell;
            base.OnCreateControl();
        }

        #region RemoteControl activities

        private CallbackMessages<byte[]> RemoteControl = null;
        private ICallbackMessages<Keys> SendFocusToCallerWithKey = null;

        /// <summary>
        /// Constructor for the remote-controlled drop-down. It publishes a callback through which
        /// the caller sends commands to RemoteHandler, and hands the caller the window handle
        /// either now or once it is created. It also wires the handlers that return focus to the
        /// caller after mouse use in the grid.
        /// </summary>
        public Suche(byte[] InputValues,
            ICallbackMessages<byte[]> ReturnValueSender,
            ICallbackMessages<ICallbackMessages<byte[]>> RemoteControlProvider,
            ICallbackMessages<Keys> SendFocusToCallerWithKey, 
            ICallbackMessages<IntPtr> HWndProvider)
            : this(InputValues, ReturnValueSender)
        {
            this.ShowInTaskbar = false;
            this.SendFocusToCallerWithKey = SendFocusToCallerWithKey;
            if (RemoteControlProvider != null)
            {
                // The callback object is sent to the caller, which sends packed remoting messages
                // through it; RemoteControl != null marks the form as remote-controlled
                // throughout.
                RemoteControl = new CallbackMessages<byte[]>(this, RemoteHandler);
                RemoteControlProvider.SendMessage(RemoteControl);
            }
            if (this.IsHandleCreated)
                HWndProvider.SendMessage(this.Handle);
            else
            {
                // The handler removes itself on first use, so the handle is sent only once even if
                // the handle is recreated.
                EventHandler HandleSender = null;
                HandleSender = delegate
                {
                    this.HandleCreated -= HandleSender;
                    HWndProvider.SendMessage(this.Handle);

                };
                this.HandleCreated += HandleSender;
            }

            // After each mouse move, wheel or tooltip request in the grid the timer restarts; 500
            // ms after the last such event, or when the mouse leaves, focus goes back to the
            // caller.
            this.UnFocusTimer = new System.Windows.Forms.Timer();
            UnFocusTimer.Interval = 500;
            UnFocusTimer.Tick += new EventHandler(UnFocusTimer_Tick);

            //Monitor if we have a focus
            SearchDataGridView.GotFocus += new EventHandler(SearchDataGridView_GotFocus);
            SearchDataGridView.MouseMove += new MouseEventHandler(SearchDataGridView_MouseMove);
            SearchDataGridView.MouseWheel += new MouseEventHandler(SearchDataGridView_MouseWheel);
            SearchDataGridView.MouseClick += new MouseEventHandler(SearchDataGridView_MouseClick);
            SearchDataGridView.MouseLeave += new EventHandler(SearchDataGridView_MouseLeave);

            //'new' button: execute on click / focus, deselect the grid while hovering
            CheckButtonNew.MouseClick += new MouseEventHandler(CheckButtonNew_MouseClick);
            CheckButtonNew.GotFocus += new EventHandler(CheckButtonNew_GotFocus);
            CheckButtonNew.MouseEnter += new EventHandler(CheckButtonNew_MouseEnter);
            CheckButtonNew.MouseLeave += new EventHandler(CheckButtonNew_MouseLeave);
            // Losing focus or visibility reuses the mouse-leave handler, so the grid's current row
            // is selected again whenever the "new" button stops being the highlighted target.
            CheckButtonNew.LostFocus += new EventHandler(CheckButtonNew_MouseLeave);
            CheckButtonNew.VisibleChanged += new EventHandler(CheckButtonNew_MouseLeave);

            SearchDataGridView.CellToolTipTextNeeded += new DataGridViewCellToolTipTextNeededEventHandler(SearchDataGridView_OnCellToolTipTextNeeded);
            // While the grid's context menu is open, the flag is set and a one-time closing
            // handler is added.
            SearchDataGridView.KitContextMenu.AvailableMenuAccesses[0].ContextMenuShowing += Suche_ContextMenuShowing;
        }

        /// <summary>
        /// Marks the open menu and subscribes to its closing; the closing handler removes itself,
        /// so each showing adds exactly one subscription.
        /// </summary>
        private void Suche_ContextMenuShowing(object sender, EventArgs e)
        {
            GridShowsContextMenu = true;
            SearchDataGridView.KitContextMenu.AvailableMenuAccesses[0].ContextMenuClosing += Suche_ContextMenuClosing;
        }

        /// <summary>
        /// Clears the flag, unsubscribes itself and activates this form again, since the menu held
        /// activation while open.
        /// </summary>
        private void Suche_ContextMenuClosing(object sender, EventArgs e)
        {
            GridShowsContextMenu = false;
            SearchDataGridView.KitContextMenu.AvailableMenuAccesses[0].ContextMenuClosing -= Suche_ContextMenuClosing;
            this.Activate();
        }

        /// <summary>
        /// A running timer means recent mouse use; leaving the grid ends that period at once and
        /// hands focus back to the caller.
        /// </summary>
        private void SearchDataGridView_MouseLeave(object sender, EventArgs e)
        {
            if (UnFocusTimer.Enabled)
            {
                UnFocusTimer.Enabled = false;
                SendFocusToRemoter();
            }
        }

        /// <summary>
        /// Selects the current row again after the pointer leaves the "new" button, undoing the
        /// deselect from MouseEnter.
        /// </summary>
        private void CheckButtonNew_MouseLeave(object sender, EventArgs e)
        {
            if (SearchDataGridView.CurrentRow != null)
                SearchDataGridView.CurrentRow.Selected = true;
        }

        /// <summary>
        /// Hovering over the "new" button in the remote drop-down clears the grid selection, so
        /// only one of the two looks like the target.
        /// </summary>
        private void CheckButtonNew_MouseEnter(object sender, EventArgs e)
        {
            if (IsDropDownLayout && RemoteControl != null)
                SearchDataGridView.ClearSelection();
        }

        /// <summary>
        /// In the remote drop-down a click on the "new" button creates a new record straight away.
        /// </summary>
        private void CheckButtonNew_MouseClick(object sender, MouseEventArgs e)
        {
            if (IsDropDownLayout && RemoteControl != null)
                CmdNew.PerformExecute();
        }

        private void CheckButtonNew_GotFocus(object sender, EventArgs e)
        {
            // Focus taken by a mouse press is left to the click: creating closes this form, and
            // the press goes on to capture the mouse for the button it would have disposed.
            if (IsDropDownLayout && RemoteControl != null && MouseButtons == MouseButtons.None)
                CmdNew.PerformExecute();
        }

        /// <summary>
        /// In the remote drop-down a click confirms: the row under the pointer is made current when
        /// it differs, then OK runs. A click outside any cell confirms whatever row is current.
        /// </summary>
        private void SearchDataGridView_MouseClick(object sender, MouseEventArgs e)
        {
            // If over an element with the mouse -> make it current and execute click
            if (IsDropDownLayout && RemoteControl != null)
            {
                Point point = GetFieldsCellFromPosition(e.X, e.Y);
                if (point.Y != -1)
                {
                    if (SearchDataGridView.CurrentCellAddress.Y != point.Y)
                        SearchDataGridView.CurrentCell = SearchDataGridView[point.X, point.Y];
                }
                CmdOk.PerformExecute();
            }
        }

        /// <summary>
        /// The timer is one-shot: it stops itself and runs the focus handler, which returns focus
        /// to the caller when the other conditions hold.
        /// </summary>
        private void UnFocusTimer_Tick(object sender, EventArgs e)
        {
            UnFocusTimer.Enabled = false;
            SearchDataGridView_GotFocus(this, e);
        }

        /// <summary>
        /// Restarts the timer and posts a mouse-move with the wheel's coordinates, so the row under
        /// the pointer becomes current after the grid has scrolled.
        /// </summary>
        private void SearchDataGridView_MouseWheel(object sender, MouseEventArgs e)
        {
            // Called on mousewheel to ensure current element is the visible - else one can't click on it ;-)
            if (IsDropDownLayout && RemoteControl != null)
            {
                //Restart the timer
                UnFocusTimer.Enabled = false;
                UnFocusTimer.Enabled = true;
                this.BeginInvoke(new MouseEventHandler(this.SearchDataGridView_MouseMove),
                    new object[] { sender, e });
            }
        }

        /// <summary>
        /// Returns the cell under the point, or (-1,-1) for headers, borders, scroll bars or empty
        /// space.
        /// </summary>
        private Point GetFieldsCellFromPosition(int X, int Y)
        {
            DataGridView.HitTestInfo hitInfo = SearchDataGridView.HitTest(X, Y);
            if (hitInfo.Type != DataGridViewHitTestType.Cell)
                return new Point(-1, -1);

            return new Point(hitInfo.ColumnIndex, hitInfo.RowIndex);
        }

        private void SearchDataGridView_MouseMove(object sender, MouseEventArgs e)
        {
            // Called with mousemovement or mousewheel to ensure, only element with mouse is selected
            if (IsDropDownLayout && RemoteControl != null)
            {
                // Makes the cell under the pointer current, so hovering selects in the remote
                // drop-down. When the columns are wider than the grid and the pointer is over the
                // last displayed column, the previous visible column (but never one before the
                // first displayed) is used instead, because making the partly hidden last column
                // current would scroll the grid sideways.
                Point point = GetFieldsCellFromPosition(e.X, e.Y);

                if (point.X != -1)
                {
                    bool ScrollBarVisible = SearchDataGridView.DisplayRectangle.Width <
                        (SearchDataGridView.Columns.ColumnsWidth(DataGridViewElementStates.Displayed) -
                         SearchDataGridView.FirstDisplayedScrollingColumnHiddenWidth);
                    bool CurrentCellIsLast = SearchDataGridView.Columns.LastColumn(DataGridViewElementStates.Displayed,
                        DataGridViewElementStates.None).Index == point.X;

                    SearchDataGridView.SuspendLayout();
                    try
                    {
                        int changedX;
                        if (ScrollBarVisible && CurrentCellIsLast)
                        {
                            DataGridViewColumn first = SearchDataGridView.Columns.FirstColumn(DataGridViewElementStates.Displayed);
                            DataGridViewColumn previous = SearchDataGridView.Columns.PreviousColumn
                                (SearchDataGridView.Columns[point.X], DataGridViewElementStates.Visible, DataGridViewElementStates.None);
                            if (first != null)
                            {
                                if (previous != null)
                                    changedX = Math.Max(first.Index, previous.Index);
                                else
                                    changedX = first.Index;
                            }
                            else
                                changedX = previous != null ? previous.Index : -1;
                        }
                        else
                            changedX = point.X;

                        SearchDataGridView.CurrentCell = SearchDataGridView[changedX, point.Y];
                    }
                    finally { SearchDataGridView.ResumeLayout(); }
                    //Unheighlight the NewGroup-Button (do here instead of
                    //SearchDataGridView_MouseEnter because of issues with scrollbars)
                    CheckButtonNew.Checked = false;
                }
                // Every move restarts the timer and focuses the grid; the timer then returns focus
                // to the caller after 500 ms without mouse activity.
                UnFocusTimer.Enabled = false;
                UnFocusTimer.Enabled = true;
                SearchDataGridView.Focus();
            }
        }

        /// <summary>
        /// Focus goes back to the caller only when the timer has run out, no tooltip is showing,
        /// the drop-down is active and this form is the active form. A showing tooltip is repainted
        /// and brought in front, since the form's activation may have covered it. Nothing runs once
        /// the form is disposing.
        /// </summary>
        private void SearchDataGridView_GotFocus(object sender, EventArgs e)
        {
            if (this.Disposing || this.IsDisposed)
                return;
            if (!UnFocusTimer.Enabled && !SearchDataGridView.ShowingToolTip && IsDropDownLayout &&
                Form.ActiveForm == this)
            {
                SendFocusToRemoter();
            }
            //When the cursor moved into a field, the tool-tip might be covered by our form since we now have
            //a focus. Bring it to front!
            if (SearchDataGridView.ShowingToolTip)
            {
                SearchDataGridView.Refresh();
                SearchDataGridView.BringToolTipToFront();
            }
        }

        /// <summary>
        /// Activation can place the form over a showing tooltip, so the tooltip is brought to the
        /// front again.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (!this.Disposing && !this.IsDisposed && SearchDataGridView.ShowingToolTip)
                SearchDataGridView.BringToolTipToFront();
        }

        /// <summary>
        /// Each tooltip request restarts a running timer, so focus does not move back to the caller
        /// while a tooltip is about to show.
        /// </summary>
        private void SearchDataGridView_OnCellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            // Until tooltip is shown, suspend timeout
            if (UnFocusTimer.Enabled)
            {
                UnFocusTimer.Enabled = false;
                UnFocusTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Remote drop-down only. The deactivation caused by handing a key to the caller is skipped
        /// once and the flag reset; any other deactivation keeps a showing tooltip in front.
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (this.RemoteControl != null)
            {
                if (!this.IgnoreDeactivateOnce)
                {
                    //if current element shows a tooltip, keep it in front
                    if (!this.Disposing && !this.IsDisposed && SearchDataGridView.ShowingToolTip)
                    {
                        SearchDataGridView.Refresh();
                        SearchDataGridView.BringToolTipToFront();
                        return;
                    }
                }
                else
                    this.IgnoreDeactivateOnce = false;
            }
        }

        /// <summary>
        /// After showing, focus goes to the caller (drop-down) or to the control after the search
        /// box (dialog), and the detail view is connected once the form is on screen.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (Loader.PublicTrace.TraceVerbose)
                Trace.WriteLine("OnShown", "Suche");

            SendFocusToRemoter();
            if (this.ExtraView != null)
                this.ExtraView.Connect();
        }

        /// <summary>
        /// Closing puts the plugin back into FullyFormed, raising PluginStateChanged when that is a
        /// change.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (Loader.PublicTrace.TraceVerbose)
                Trace.WriteLine("Closed", "Suche");
            PluginState = State.FullyFormed;
            base.OnClosed(e);
        }

        /// <summary>
        /// In the remote drop-down a ShiftKey is sent through SendKeyToSearchText; its name is
        /// longer than one character, so it takes the caller path and hands focus over without
        /// typing anything. In the dialog, focus goes to the control that
        /// GUIHelpers.TabControlTranslator returns for the search box, when the box can take focus.
        /// </summary>
        private void SendFocusToRemoter()
        {
            if (IsDropDownLayout && RemoteControl != null)
                SendKeyToSearchText(new KeyEventArgs(Keys.ShiftKey));
            else if (!IsDropDownLayout)
            {
                Control next = null;
                if (SearchBar.TextBoxSearch.CanFocus)
                    next = GUIHelpers.TabControlTranslator(SearchBar.TextBoxSearch);
                if (next != null)
                    next.Focus();
            }
        }

        /// <summary>
        /// Messages are ignored once the form is disposing. After creation they are posted with
        /// BeginInvoke to run on the form's thread; before creation there is no handle to post to,
        /// so they run directly.
        /// </summary>
        private void RemoteHandler(CallbackMessages<byte[]> sender, byte[] Message)
        {
            if (this.Disposing || this.IsDisposed)
                return;
            if (this.Created)
                this.BeginInvoke(new CallbackMessageHandler<byte[]>(RemoteHandlerImp),
                    new object[] { sender, Message });
            else
                RemoteHandlerImp(sender, Message);
        }

        /// <summary>
        /// Applies one remote message: first a grid movement or a layout switch, then the requested
        /// action. Grid movements reuse the keyboard path with the matching key, and the
        /// MoveInsideSelectionOnly flag becomes Shift.
        /// </summary>
        private void RemoteHandlerImp(CallbackMessages<byte[]> sender, byte[] Message)
        {
            DataBaseSearch.SearchRemoting remoting = DataBaseSearch.UnpackRemoter(Message);

            // GUIRemote holds the MoveInsideSelectionOnly flag, handled as Shift, plus an action code.
            Keys m = (remoting.GUIRemote & DataBaseSearch.GUIRemoting.MoveInsideSelectionOnly) != 0 ?
                Keys.Shift : Keys.None;
            // The flag is masked off, so each movement code matches with or without it.
            switch (remoting.GUIRemote & ~DataBaseSearch.GUIRemoting.MoveInsideSelectionOnly)
            {
                case DataBaseSearch.GUIRemoting.GridSelection_Up:
                    SendKeyToSearchResultSelection(new KeyEventArgs(m | Keys.Up));
                    break;
                case DataBaseSearch.GUIRemoting.GridSelection_Down:
                    SendKeyToSearchResultSelection(new KeyEventArgs(m | Keys.Down));
                    break;
                case DataBaseSearch.GUIRemoting.GridSelection_Left:
                    SendKeyToSearchResultSelection(new KeyEventArgs(m | Keys.Left | Keys.Control));
                    break;
                case DataBaseSearch.GUIRemoting.GridSelection_Right:
                    SendKeyToSearchResultSelection(new KeyEventArgs(m | Keys.Right | Keys.Control));
                    break;
                case DataBaseSearch.GUIRemoting.GridSelection_Top:
                    SendKeyToSearchResultSelection(new KeyEventArgs(m | Keys.Prior));
                    break;
                case DataBaseSearch.GUIRemoting.GridSelection_Bottom:
                    SendKeyToSearchResultSelection(new KeyEventArgs(m | Keys.Next));
                    break;
                // "None" is Page Up followed by Up. In the drop-down the Up from the first row
                // leaves no current cell, so together they clear the selection.
                case DataBaseSearch.GUIRemoting.GridSelection_None:
                    SendKeyToSearchResultSelection(new KeyEventArgs(Keys.Prior));
                    SendKeyToSearchResultSelection(new KeyEventArgs(Keys.Up));
                    break;
                // Switches to the full dialog and restores its layout and bounds.
                case DataBaseSearch.GUIRemoting.FullSearchDialog:
                    this.Activate();
                    this.RestoreNormalLayout();
                    break;
                // Switches back to the drop-down at the position saved by RestoreNormalLayout,
                // with the footer matching the settings.
                case DataBaseSearch.GUIRemoting.DropDownSearchDialog:
                    if (!string.IsNullOrEmpty(Settings.NewButtonText_DropDownMode))
                        SetAdditionalDropDownControls(true);
                    else
                        SetAdditionalDropDownControls(false);
                    Size dropdownSize = DropDownSize();
                    LayoutAsDropDown(new Rectangle(DropDownLocation, dropdownSize));
                    break;
            }

            //If the 'new' button is highlighted, selecting means creating a new record
            if (CheckButtonNew.Checked && remoting.Action == DataBaseSearch.RequestedAction.SingleRecordSelect)
                remoting.Action = DataBaseSearch.RequestedAction.CreateNewRecord;

            // Each action runs through its command, so remote requests take the same SendResult
            // and close path as buttons and keys.
            switch (remoting.Action)
            {
                case DataBaseSearch.RequestedAction.CreateNewRecord:
                    CmdNew.PerformExecute(); 
                    break;
                case DataBaseSearch.RequestedAction.EditRecord:
                    CmdEdit.PerformExecute(); 
                    break;
                case DataBaseSearch.RequestedAction.DeleteRecord:
                    CmdDelete.PerformExecute(); 
                    break;
                case DataBaseSearch.RequestedAction.SingleRecordSelect:
                    CmdOk.PerformExecute();
                    break;
                case DataBaseSearch.RequestedAction.Cancel:
                    CmdCancel.PerformExecute(); 
                    break;
                default:
                    // Without an action, the message carries a highlight and a query. A null
                    // highlight leaves the headers unchanged, an empty one clears them, and a name
                    // matching a column or a header text highlights that column alone; an unknown
                    // name clears all highlights. When several headers match the text, the last
                    // one found is used.
                    if (remoting.HighlightColumn != null)
                    {
                        if (remoting.HighlightColumn == string.Empty)
                            ClearColumnHighlight();
                        else
                        {
                            if (SearchDataGridView.Columns.Contains(remoting.HighlightColumn))
                            {
                                ClearColumnHighlight();
                                SearchDataGridView.Columns[remoting.HighlightColumn].HeaderCell.Style =
                                    ColumnHeaderHighlightStyle;
                            }
                            else
                            {
                                //maybe display name instead of dataproperty name
                                string alternative = string.Empty;
                                foreach (DataGridViewColumn col in SearchDataGridView.Columns)
                                {
                                    if (col.HeaderText == remoting.HighlightColumn)
                                        alternative = col.DataPropertyName;
                                }
                                if (SearchDataGridView.Columns.Contains(alternative))
                                {
                                    ClearColumnHighlight();
                                    SearchDataGridView.Columns[alternative].HeaderCell.Style = ColumnHeaderHighlightStyle;
                                }
                                else
                                    ClearColumnHighlight();
                            }
                        }
                    }
                    // The query is applied, and exactly one result row is sent back at once with
                    // action None, without closing the form.
                    SetSearchQuery(remoting.SearchText, remoting.SearchColumn);

                    if (SearchDataGridView.RowCount == 1)
                        this.SendResult(GetCurrentDataRow(), DataBaseSearch.RequestedAction.None);
                    break;
            }
        }

        /// <summary>
        /// Resets every header to its default style, removing any highlight.
        /// </summary>
        private void ClearColumnHighlight()
        {
            foreach (DataGridViewColumn column in SearchDataGridView.Columns)
            {
                column.HeaderCell.Style = null;
            }
        }

        private DataGridViewCellStyle _ColumnHeaderHighlightStyle;

        /// <summary>
        /// Created once and reused, so the rebind handlers can find highlighted headers by
        /// reference equality.
        /// </summary>
        private DataGridViewCellStyle ColumnHeaderHighlightStyle
        {
            get 
            {
                if (_ColumnHeaderHighlightStyle == null)
                {
                    _ColumnHeaderHighlightStyle = new DataGridViewCellStyle();
                    _ColumnHeaderHighlightStyle.BackColor = BackColorActiveColumnHeader;
                    _ColumnHeaderHighlightStyle.ForeColor = ForeColorActiveColumnHeader;
                }
                return _ColumnHeaderHighlightStyle; 
            }
        }
        #endregion

        #region IModalWindow Members
        /// <summary></summary>
        private DataRow[] GetSelectedDataRows()
        {
            // In AskUserForSelectionList mode, the selected rows are collected in grid order; grid
            // row indexes match binding source indexes because the grid is bound to
            // SearchBindingSource. Otherwise, or when nothing is selected, the current row is
            // returned alone, or an empty array when there is none.
            DataRow[] result = null;
            if (this.Settings.SearchBehavior == DataBaseSearch.SearchSettings.Behavior.AskUserForSelectionList)
            {
                result = new DataRow[SearchDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected)];
                int index = 0;
                int RowIndex = SearchDataGridView.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                while (RowIndex >= 0)
                {
                    result[index++] = SearchBindingSource.GetDataRow(RowIndex);
                    RowIndex = SearchDataGridView.Rows.GetNextRow(RowIndex, DataGridViewElementStates.Selected);
                }
            }
            if (result == null || result.Length == 0)
            {
                DataRow current = GetCurrentDataRow();
                if (current != null)
                    result = new DataRow[] { current };
                else
                    result = new DataRow[] { };
            }
            return result;
        }

        /// <summary></summary>
        private DataRow GetCurrentDataRow()
        {
            // The current binding item as a DataRow, or null when the source is empty or its item
            // is not a DataRowView.
            DataRowView rowView = SearchBindingSource.Current as DataRowView;
            if (rowView == null)
                return null;
            return rowView.Row;
        }

    	private void CmdOk_Execute(object sender, EventArgs e)
		{
			// Without a current row, or with no rows to return, OK falls back to the no-row
			// handling. Tooltips are switched off before the result is sent and the form closes.
			if (SearchDataGridView.CurrentRow == null)
			{
				CmdOK_NoCurrentRow_Execute();
				return;
			}

			DataRow[] selectedRows = GetSelectedDataRows();
			if (selectedRows == null || selectedRows.Length == 0)
			{
				CmdOK_NoCurrentRow_Execute();
				return;
			}

			SearchDataGridView.ShowCellToolTips = false;
			SendResult(selectedRows, DataBaseSearch.RequestedAction.SingleRecordSelect);

			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}

		private void CmdOK_NoCurrentRow_Execute()
		{
			// In the dialog, OK without a row acts as cancel. In the drop-down it sends a
			// single-record selection with no rows, so the caller still learns that the user
			// confirmed.
			if (!IsDropDownLayout)
			{
				CmdCancel.PerformExecute();
				return;
			}

			SearchDataGridView.ShowCellToolTips = false;
			SendResult((DataRow[])null, DataBaseSearch.RequestedAction.SingleRecordSelect);

			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}

		private void CmdCancel_Execute(object sender, EventArgs e)
		{
			// Cancel sends no rows, then closes with DialogResult.Cancel.
			SearchDataGridView.ShowCellToolTips = false;
			SendResult((DataRow[])null, DataBaseSearch.RequestedAction.Cancel);

			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close();
		}

		private void CmdNew_Execute(object sender, EventArgs e)
		{
			SearchDataGridView.ShowCellToolTips = false;
			// Holding Ctrl sends the current row along with the "new" request; otherwise no row is
			// sent.
			DataRow _current = (ModifierKeys == Keys.Control) ? GetCurrentDataRow() : null;
			SendResult(_current, DataBaseSearch.RequestedAction.CreateNewRecord);

			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}

		private void CmdNewSplit_Execute(object sender, EventArgs e)
		{
			SearchDataGridView.ShowCellToolTips = false;
			DataRow _current = (ModifierKeys == Keys.Control) ? GetCurrentDataRow() : null;
            // The clicked menu item's Tag becomes the action sub type when it is an int, otherwise
            // 0, so the main part knows which split entry was chosen.
            object toc = ((KryptonContextMenuItem)sender).Tag;
            SendResult(_current, DataBaseSearch.RequestedAction.CreateNewRecord,
                toc is int ? (int)toc : 0);

			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}

		private void CmdEdit_Execute(object sender, EventArgs e)
		{
			// Edit and delete need a current row backed by a DataRow; otherwise they do nothing
			// and the form stays open.
			if (SearchDataGridView.CurrentRow == null)
				return;

			DataRow _current = GetCurrentDataRow();
			if (_current == null)
				return;

			SearchDataGridView.ShowCellToolTips = false;
			SendResult(_current, DataBaseSearch.RequestedAction.EditRecord);

			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}

		private void CmdDelete_Execute(object sender, EventArgs e)
		{
			if (SearchDataGridView.CurrentRow == null)
				return;

			DataRow _current = GetCurrentDataRow();
			if (_current == null)
				return;

			SearchDataGridView.ShowCellToolTips = false;
			SendResult(_current, DataBaseSearch.RequestedAction.DeleteRecord);

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void CmdSearch_Execute(object sender, EventArgs e)
		{
			// Reuses the search-bar handler and passes SearchBarSession as sender, because that
			// handler casts its sender to ISearchFilter to build the condition.
			this.SearchBar_SearchSessionTriggered(SearchBarSession, EventArgs.Empty);
		}
		#endregion
    }
}
