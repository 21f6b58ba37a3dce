/*
 * Extends a Krypton combo box with an image button that raises EditButtonClick (Ctrl+B does the
 * same), colour changes and ProvidInfo notifications on enter and leave, and Tab or Enter
 * navigation through NextTabControl and PreviousTabControl. When DataSource is an OKBindingSource
 * whose table has the column named by DeletedColumnName, the caller's source stays the visible
 * DataSource. The base list is instead bound to a second source over the same table, filtered to
 * drop rows flagged in that column. SelectedIndex translates between positions in the two lists,
 * and position and list-change handlers mirror each side onto the other, guarded by one shared
 * re-entry flag. SuspendChanges and ResumeChanges freeze the selection with a nesting counter and
 * apply an item when the outermost call ends.
 */
namespace IxvoTia.Wo5.GUITools
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Reflection;
    using System.Threading;

    using IxvoTia.OfficeKit.Shared;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.Wo5.Constants;
    using IxvoTia.OfficeKit.Krypton.Toolkit;

    /*******************************************************************/
    public partial class OKCombobox : KryptonComboBox, GUIHelpers.ICustomTabOrder
    /*******************************************************************/
    {
        /// <summary>
        /// InitializeComponent runs first so the designer container exists before the edit button
        /// is added to ButtonSpecs.
        /// </summary>
        public OKCombobox() {
            this.InitializeComponent();
            this.AlwaysActive = false;
            this.AddEditButton();
        }

        #region "EditButton"
        /***************************/
        private void AddEditButton()
        /***************************/
        {
            _EditButton = new ButtonSpecAny();
            Assembly CurrentAssembly = Assembly.GetExecutingAssembly();
            // GetManifestResourceStream yields null for a name that is not embedded, and the
            // Bitmap constructor then fails, so this name must match the embedded resource
            // exactly.
            System.IO.Stream s = CurrentAssembly.GetManifestResourceStream("IxvoTia.Wo5.GUITools.Resources.EditButton.png");
            Bitmap bmp = new Bitmap(s);
            this._EditButton.Image = bmp;
            this._EditButton.Type = PaletteButtonSpecStyle.Generic;
            // Black pixels in the image are drawn transparent.
            this._EditButton.ImageTransparentColor = Color.Black;
            this._EditButton.Style = PaletteButtonStyle.Gallery;
            this.ButtonSpecs.Add(this._EditButton);

            // A click on the edit button raises EditButtonClick; a click on the box drops its list.
            this._EditButton.Click += new EventHandler(this.OnEditButtonClick);
        }

        /***************************************************/
        [Category("KIT.Event")]
        [Description("If the user clicked the EditButton.")]
        /***************************************************/
        public event EditButtonClickHandler EditButtonClick;
        /******************************************************/
        protected virtual void OnEditButtonClick(object sender, EventArgs e)
        /******************************************************/
        {
            // Raises EditButtonClick only when a handler is attached. A button click passes the
            // button spec as sender, while the Ctrl+B shortcut passes this control and null event
            // args.
            if (EditButtonClick != null)
            {
                EditButtonClick(sender, e);
            }
        }
        #endregion

        #region "ProvidInfo Implementation"
        /**********************************************/
        [Description("If a control has ProvidedInfo set and gets the focus.")]
        [Category("KIT.Event")]
        /**********************************************/
        public event ProvidInfoHandler ProvidInfo;
        #endregion

        #region "Local Definitions"
        /**********/
        // Public
        /**********/

        /***********************************************************************************************************/
        [Category("KIT.Appearance")]
        [Description("Provide EditButton for changes in inherited Forms.")]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        /***********************************************************************************************************/
        public ButtonSpecAny EditButton { get { return _EditButton; } set { _EditButton = value; } }

        /*******************************************/
        [Category("KIT.Appearance")]
        [Description("Provides Info Text for ProvideInfo Event. Use it for Context-Informations.")]
        /*******************************************/
        public string ProvidedInfo {
            // Text sent through ProvidInfo on enter. It must not be null while ProvidInfo has
            // handlers, because OnEnter reads its Length.
            get { 
                return _ProvidedInfo; 
            } 
            set { 
                _ProvidedInfo = value; 
            } 
        }

        /***************************/
        [Category("KIT.Behavior")]
        [Description("If TabOnEnterKey=true: after EnterKey the focus is set to the next control.")]
        /***************************/
        public bool TabOnEnterKey { get { return _TabOnEnterKey; } set { _TabOnEnterKey = value; } }

        /**********************************************/
        [Category("KIT.Behavior")]
        [Description("Determine if EditButton should bei Visible or not.")]
        /**********************************************/
        public bool ShowEditButton { 
            get { 
                return this._ShowEditButton; 
            } 
            // The flag is stored even before the button exists; once it exists, setting the flag
            // shows or hides the button at once.
            set {
                this._ShowEditButton = value;
                // Sicherstellen das Button schon initialisiert ist bevor auf die property zugegriffen wird
                if (_EditButton!=null)
                    this._EditButton.Visible = value;
            } 
        }
        
        /****************************************************/
        [Category("KIT.Behavior")]
        [Description("Determine if this control should mark the complete text OnEnter Control.")]
        /****************************************************/
        public bool MarkTextOnEnter { get { return _MarkTextOnEnter; } set { _MarkTextOnEnter = value; } }

        /**************************************/
        [Category("KIT.Behavior")]
        [Description("Next Control or ControlContainer in TAB-Order")]
        [DefaultValue(null)]
        /**************************************/
        public System.Windows.Forms.Control NextTabControl { get { return _NextTabControl; } set { _NextTabControl = value; } }

        /**************************************/
        [Category("KIT.Behavior")]
        [Description("Previous Control or ControlContainer in TAB-Order")]
        [DefaultValue(null)]
        /**************************************/
        public System.Windows.Forms.Control PreviousTabControl { get { return _PreviousTabControl; } set { _PreviousTabControl = value; } }

        #endregion
        #region "Local Event Implementations"
        /************************************************/
        protected override void OnEnter(EventArgs e)
        /************************************************/
        {
            // Colours the active state before the base handler runs. A disabled control takes the
            // info colours, an enabled one the active input background with black text.
            if (!this.Enabled)
            {
                this.StateActive.ComboBox.Back.Color1 = Wo5Colors.InfoBackColor;
                this.StateActive.ComboBox.Content.Color1 = Wo5Colors.InfoForeColor;                
            }
            else
            {
                this.StateActive.ComboBox.Back.Color1 = Wo5Colors.InputControlActiveBack;
                this.StateActive.ComboBox.Content.Color1 = System.Drawing.Color.Black;
            }
            base.OnEnter(e);
            if (this.MarkTextOnEnter)
            {
                // MarkTextOnEnter defaults to true, so entering normally selects the whole text.
                this.SelectAll();
            }           
            // ProvidInfo is raised on enter only for a non-empty ProvidedInfo. The same
            // OKInfoEventArgs instance is reused on every raise, so its ProvidedInfo is
            // overwritten on the next enter or leave.
            if (this.ProvidInfo != null && this.ProvidedInfo.Length > 0)
            {
                this.OkIEArg.ProvidedInfo = this.ProvidedInfo;
                this.ProvidInfo(this, this.OkIEArg);
            }
        }//EoM OnEnter

        /************************************************/
        protected override void OnLeave(EventArgs e)
        /************************************************/
        {
            // On leave, an enabled control switches its active state to the info colours, while a
            // disabled one copies the common back colour into both its back and content colour.
            if (this.Enabled)
            {
                this.StateActive.ComboBox.Back.Color1 = Wo5Colors.InfoBackColor;
                this.StateActive.ComboBox.Content.Color1 = Wo5Colors.InfoForeColor;
            }
            else
            {
                this.StateActive.ComboBox.Back.Color1 = StateCommon.ComboBox.Back.Color1;
                this.StateActive.ComboBox.Content.Color1 = StateCommon.ComboBox.Back.Color1;
            }
            base.OnLeave(e);
            // Closes an open drop-down list so it does not stay open after focus has moved away.
            if (base.ComboBox.DroppedDown)
            {
                base.ComboBox.DroppedDown = false;
            }
            // Unlike OnEnter, leaving raises ProvidInfo whenever a handler exists, with an empty
            // string, so listeners can clear what was shown on enter.
            if (this.ProvidInfo != null) 
            {
                this.OkIEArg.ProvidedInfo = String.Empty;
                this.ProvidInfo(this, this.OkIEArg);
            }
        }       

        /*****************************************************/
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        /*****************************************************/
        {
            // The base handler runs first, so KeyDown subscribers see every key before these
            // shortcuts. Ctrl+B acts like a click on the edit button and skips the switch.
            base.OnKeyDown(e);
            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.B)
            {
                OnEditButtonClick(this, null);
                return;
            }
            switch (e.KeyCode)
            {
                // F2 toggles the selection: when any text is selected the caret moves to the end
                // with nothing selected, otherwise all text is selected.
                case System.Windows.Forms.Keys.F2: //Edit
                    {
                        if (this.SelectionLength > 0)
                        {
                            this.SelectionStart = this.Text.Length;
                            this.SelectionLength = 0;
                        }
                        else
                        {
                            this.SelectAll();
                        }
                        break;
                    }
                case System.Windows.Forms.Keys.Tab: //Tab
                    {
                        // Shift+Tab goes to PreviousTabControl and Tab goes to NextTabControl;
                        // either may be null.
                        System.Windows.Forms.Control NextControl = e.Shift ? _PreviousTabControl : _NextTabControl;
                        if (this.DroppedDown)
                        {
                            this.DroppedDown = false;
                        }                        
                        if (NextControl == null)
                        {
                            // Without an explicit target, GUIHelpers walks the normal tab order
                            // forward, or backward with Shift. The key press is suppressed so
                            // default handling does not move focus a second time.
                            GUIHelpers.GoToNextControlInTabOrder(this, !e.Shift);
                            e.SuppressKeyPress = true;
                        }
                        else
                        {                            
                            // If the named target cannot take focus, focus moves on from that
                            // target in the same direction.
                            if (NextControl.CanFocus && NextControl.TabStop)
                            {                                
                                NextControl.Focus();                                
                            }
                            else
                            {
                                GUIHelpers.GoToNextControlInTabOrder(NextControl, !e.Shift);
                            }                                                                              

                            // Suppressing the key press keeps the Tab from also reaching default
                            // handling after focus has already moved.
                            e.SuppressKeyPress = true;                       
                        }
                        break;
                    }
                case System.Windows.Forms.Keys.Return: //Enter
                    {
                        // Enter acts like Tab when TabOnEnterKey is set (default true) and Ctrl is
                        // not held, so Ctrl+Enter keeps ordinary Enter handling. The goto reuses
                        // the Tab branch with the same e.Shift, so Shift+Enter moves backward.
                        if (this.TabOnEnterKey & !e.Control)
                        {
                            goto case System.Windows.Forms.Keys.Tab;
                        }
                        break;
                    }
            }//EoS switch (e.KeyCode)
        }//EoM OnKeyDown

        #endregion
        /**********/
        // Private
        /**********/
        private const string DeletedColumnNameDefault = "Geloescht";

        private bool _ShowEditButton = false;

        /// <summary>
        /// Created in the constructor; the EditButton setter can replace it, and ShowEditButton
        /// then acts on whichever instance is stored.
        /// </summary>
        private ButtonSpecAny _EditButton;          

        private bool _MarkTextOnEnter = true;

        private bool _TabOnEnterKey = true;

        /// <summary>
        /// Explicit tab targets; null means the normal tab order is used.
        /// </summary>
        private System.Windows.Forms.Control _NextTabControl;
        private System.Windows.Forms.Control _PreviousTabControl;

        /// <summary>
        /// The list actually bound in the base control. With special delete handling this is the
        /// filtered copy, otherwise the caller's source, or null when base.DataSource is not an
        /// OKBindingSource.
        /// </summary>
        private OKBindingSource BaseSource
        {
            get
            {
                return (base.DataSource as OKBindingSource);
            }
        }
        /// <summary>
        /// Holds the caller's source while special delete handling is on; the DataSource getter
        /// returns it in place of the filtered copy.
        /// </summary>
        private OKBindingSource SpecialDeleteHandlingDataSource;

        private string _ProvidedInfo = String.Empty;

        private OKInfoEventArgs OkIEArg = new OKInfoEventArgs();

        /// <summary>
        /// Re-entry guard shared by the four synchronisation handlers. While one of them changes a
        /// position, sort or selection, events raised by that change return at once instead of
        /// mirroring back, which would bounce between the two sources.
        /// </summary>
        private bool SynchronizingCurrentItems;

        #region "Special Delete Handling"
        public override object DataSource
        {
            // Callers see the source they assigned, even while the base control is bound to the
            // internal filtered copy.
            get { return (this._UsesSpecialDeleteHandling ? SpecialDeleteHandlingDataSource : base.DataSource); }
            set
            {
                if (value is OKBindingSource)
                {
                    DataView oDataView = ((OKBindingSource)value).GetAttachedDataView();
                    DataTable oTable = (oDataView == null ? null : oDataView.Table);
                    bool bHasDeleteColumnName = !String.IsNullOrEmpty(this._DeletedColumnName);
                    // Special handling needs an OKBindingSource with an attached DataView and
                    // table, a non-empty DeletedColumnName, and FindColumn locating that column in
                    // the table; in every other case the code falls through to plain binding
                    // below.
                    if ((oTable != null) && (bHasDeleteColumnName != false))
                    {
                        DataColumn dtColumnToAdd = DataColumnParser.FindColumn(this._DeletedColumnName, oTable);
                        if (dtColumnToAdd != null)
                        {
                            // The copy view shares the table, row filter, sort and row state
                            // filter of the caller's view, so both lists start with the same rows
                            // in the same order. Its binding source then takes the caller's
                            // Filter, which SetBaseDataSourceFilter extends.
                            DataView oFilteredView = new DataView(oTable, oDataView.RowFilter, oDataView.Sort, oDataView.RowStateFilter);
                            OKBindingSource oForSelectingSource = new OKBindingSource(oFilteredView, null);
                            oForSelectingSource.Filter = ((OKBindingSource)value).Filter;
                            // The flag and the stored caller source are set before binding, so
                            // SetBaseDataSourceFilter does not return early and can read the
                            // caller's Filter.
                            this._UsesSpecialDeleteHandling = true;
                            SpecialDeleteHandlingDataSource = (OKBindingSource)value;
                            base.DataSource = oForSelectingSource;
                            // Hides flagged rows, keeping the selected row visible only when
                            // PersistedValueHandling is on and a row is selected.
                            SetBaseDataSourceFilter(base.SelectedItem as DataRowView);
                            KeepCurrentItemsSynchronized((OKBindingSource)value, oForSelectingSource);
                            return;
                        }
                    }
                    else if (oDataView == null)
                    {
                        // When the caller's source has no DataView yet, the check is retried once
                        // that source gets its data, through a handler that re-assigns DataSource.
                        // Without a deleted-column name nothing is deferred.
                        if (bHasDeleteColumnName)
                        {
                            ((OKBindingSource)value).DataSourceChanged += OKCombobox_DataSourceChanged;
                        }
                    }
                }
                // Plain binding clears special handling, so the getter returns base.DataSource
                // again.
                this._UsesSpecialDeleteHandling = false;
                base.DataSource = value;
            }
        }

        /*****************************************************/
        private void OKCombobox_DataSourceChanged(object sender, EventArgs e)
        /*****************************************************/
        {
            OKBindingSource bs = (OKBindingSource)sender;
            // Acts only once the source has data; the handler then detaches itself, and rebinds
            // only if that source is still this control's DataSource.
            if (bs.DataSource != null)
            {
                bs.DataSourceChanged -= OKCombobox_DataSourceChanged;
                if (bs == this.DataSource)
                {
                    // Deleting Data and Opening a new Data-Connection may cause an error "Parameter mismatch..."
                    // because all BindingSources are still referencing the same DataContainer...
                    // therefore delay refreshing (invoke on async. thread) until all current actions have been completed.
                    this.BeginInvoke(new ThreadStart(delegate
                    {
                        // Re-assigning runs the DataSource setter again, which now finds the
                        // DataView and may switch special delete handling on.
                        this.DataSource = bs;
                    }));
                }
            }
        }

        /*********************************************************/
        private void KeepCurrentItemsSynchronized(OKBindingSource MainBS, OKBindingSource BaseBS)
        /*********************************************************/
        {
            // Remove Eventhandlers to avoid Stack overflows etc.
            MainBS.PositionChanged -= MainBS_PositionChanged;
            BaseBS.PositionChanged -= BaseBS_PositionChanged;
            MainBS.ListChanged -= MainBS_ListChanged;
            BaseBS.ListChanged -= BaseBS_ListChanged;

            // Readd Eventhandlers
            MainBS.PositionChanged += MainBS_PositionChanged;
            // Together with the removals above, each handler stays attached at most once per
            // source, even when DataSource is assigned repeatedly with the same caller source.
            BaseBS.PositionChanged += BaseBS_PositionChanged;
            MainBS.ListChanged += MainBS_ListChanged;
            BaseBS.ListChanged += BaseBS_ListChanged;
        }

        /*************************************************************************************/
        private void BaseBS_ListChanged(object sender, ListChangedEventArgs e)
        /*************************************************************************************/
        {
            // A reset of the filtered list copies its Sort onto the caller's source so both order
            // rows the same way; other change types are ignored.
            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                    {
                        if (SynchronizingCurrentItems)
                        {
                            return;
                        }
                        SynchronizingCurrentItems = true;
                        try
                        {
                            if (!String.Equals(BaseSource.Sort, this.SpecialDeleteHandlingDataSource.Sort))
                            {
                                this.SpecialDeleteHandlingDataSource.Sort = BaseSource.Sort;
                            }
                        }
                        finally
                        {
                            SynchronizingCurrentItems = false;
                        }
                        break;
                    }
            }
        }

        /**********************************************************************/
        private void MainBS_ListChanged(object sender, ListChangedEventArgs e)
        /**********************************************************************/
        {
            // A reset of the caller's source pushes its Sort onto the filtered list. Re-sorting
            // can put a different row at the current position there, so the row view current
            // before the sort is looked up by IndexOf and made current again.
            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                    {
                        if (SynchronizingCurrentItems)
                        {
                            return;
                        }
                        SynchronizingCurrentItems = true;
                        try
                        {
                            if (!String.Equals(BaseSource.Sort, this.SpecialDeleteHandlingDataSource.Sort))
                            {
                                DataRowView rvCurrent = BaseSource.Current as DataRowView;
                                BaseSource.Sort = this.SpecialDeleteHandlingDataSource.Sort;
                                DataRowView rvNewCurrent = ((OKBindingSource)(base.DataSource)).Current as DataRowView;
                                if ((rvCurrent != null) && (rvNewCurrent != null) && (!Object.ReferenceEquals(rvCurrent.Row, rvNewCurrent.Row)))
                                {
                                    BaseSource.Position = BaseSource.IndexOf(rvCurrent);
                                }
                            }
                        }
                        finally
                        {
                            SynchronizingCurrentItems = false;
                        }
                        break;
                    }
                // When an item moves in the caller's source, the caller's Position number is
                // copied onto the filtered list.
                case ListChangedType.ItemMoved:
                    {
                        // Normally this should never happen ;)
                        if (SynchronizingCurrentItems)
                        {
                            return;
                        }
                        SynchronizingCurrentItems = true;
                        try
                        {
                            BaseSource.Position = this.SpecialDeleteHandlingDataSource.Position;
                        }
                        finally
                        {
                            SynchronizingCurrentItems = false;
                        }
                        break;
                    }
            }
        }

        /**********************************************************/
        private void BaseBS_PositionChanged(object sender, EventArgs e)
        /**********************************************************/
        {
            // The caller's source is moved to SelectedIndex, which the getter maps from the
            // filtered item to the same row's index in the caller's list. Once special handling is
            // off, the handler detaches itself from the sender on its first call.
            if (this._UsesSpecialDeleteHandling && (this.SpecialDeleteHandlingDataSource != null))
            {
                if (SynchronizingCurrentItems)
                {
                    return;
                }
                SynchronizingCurrentItems = true;
                try
                {
                    this.SpecialDeleteHandlingDataSource.Position = this.SelectedIndex;
                }
                finally
                {
                    SynchronizingCurrentItems = false;
                }
            }
            else
            {
                ((System.Windows.Forms.BindingSource)sender).PositionChanged -= BaseBS_PositionChanged;
            }
        }

        /**********************************************************/
        private void MainBS_PositionChanged(object sender, EventArgs e)
        /**********************************************************/
        {
            // The caller's Position is written to SelectedIndex, whose setter maps it back to the
            // filtered item showing the same row; with caller rows A, B, C and B hidden, Position
            // 2 selects base index 1.
            if (this._UsesSpecialDeleteHandling && (this.SpecialDeleteHandlingDataSource != null))
            {
                if (SynchronizingCurrentItems)
                {
                    return;
                }
                SynchronizingCurrentItems = true;
                try
                {
                    this.SelectedIndex = this.SpecialDeleteHandlingDataSource.Position;
                }
                finally
                {
                    SynchronizingCurrentItems = false;
                }
            }
            else
            {
                ((System.Windows.Forms.BindingSource)sender).PositionChanged -= MainBS_PositionChanged;
            }
        }

        /// <summary>
        /// True while the base control is bound to the internal filtered copy; only the DataSource
        /// setter changes it.
        /// </summary>
        private bool _UsesSpecialDeleteHandling;
        /**********************/
        public bool UsesSpecialDeleteHandling
        /**********************/
        {
            get { return _UsesSpecialDeleteHandling; }
        }

        /// <summary>
        /// Read only by SetBaseDataSourceFilter, so a change takes effect at the next filter
        /// rebuild.
        /// </summary>
        private bool _PersistedValueHandling = false;
        /************************************************/
        [Category("KIT.SpecialDeleteHandling")]
        [DefaultValue(false)]
        [Description("TRUE tries to treat the Selected value as persisted value, if special delete handling is available")]
        /************************************************/
        public bool PersistedValueHandling
        /************************************************/
        {
            get { return _PersistedValueHandling; }
            set { _PersistedValueHandling = value; }
        }

        /// <summary>
        /// Read when DataSource is assigned; a null or empty name turns special handling off at the
        /// next assignment, and a change has no effect until then.
        /// </summary>
        private string _DeletedColumnName = OKCombobox.DeletedColumnNameDefault;
        /***************************************/
        [Category("KIT.SpecialDeleteHandling")]
        [DefaultValue(OKCombobox.DeletedColumnNameDefault)]
        [Description("if a Column with this name is present in the DataSources underlying table, special Deleted Handling is applied.")]
        /***************************************/
        public string DeletedColumnName
        /***************************************/
        {
            get { return _DeletedColumnName; }
            set { _DeletedColumnName = value; }
        }

        /*********************************************/
        public override int SelectedIndex
        /*********************************************/
        {
            get
            {
                // While changes are suspended, the index comes from the held item rather than the
                // live selection.
                if (this.IsChangeSuspended)
                {
                    if (!this._UsesSpecialDeleteHandling)
                    {
                        // IndexOf gives -1 when the held item is null or not among the items.
                        return base.Items.IndexOf(this.SuspendedItem);
                    }
                    // The held item is a row view of the filtered list, so its row is looked up in
                    // the full list, as below.
                    DataRowView rvSuspended = (this.SuspendedItem as DataRowView);
                    // Returns the caller-list index of the first row view holding the same
                    // DataRow; no match, or a held item that is not a DataRowView, gives -1.
                    foreach (DataRowView rvView in ((OKBindingSource)(this.DataSource)))
                    {
                        if ((rvSuspended != null) && Object.Equals(rvSuspended.Row, rvView.Row))
                        {
                            return ((OKBindingSource)(this.DataSource)).IndexOf(rvView);
                        }
                    }
                    return -1;
                }

                // Maps the base index to its row view, then to the caller-list index of the same
                // DataRow. Example: caller rows A, B, C with B flagged give filtered items A, C;
                // selecting C gives base index 1 and returns 2.
                if (this._UsesSpecialDeleteHandling)
                {
                    int nBaseSelectedIndex = base.SelectedIndex;
                    if (nBaseSelectedIndex == -1)
                    {
                        return -1;
                    }
                    DataRowView rvCurrentIndex = (base.Items[nBaseSelectedIndex] as DataRowView);
                    if (rvCurrentIndex == null)
                    {
                        return -1;
                    }
                    foreach (DataRowView rvView in ((OKBindingSource)(this.DataSource)))
                    {
                        if (Object.Equals(rvCurrentIndex.Row, rvView.Row))
                        {
                            return ((OKBindingSource)(this.DataSource)).IndexOf(rvView);
                        }
                    }
                    return -1;
                }
                else
                {
                    return base.SelectedIndex;
                }
            }
            set
            {
                // Writes are ignored while changes are suspended.
                if (this.IsChangeSuspended)
                {
                    return;
                }
                if (this._UsesSpecialDeleteHandling)
                {
                    // Here value is an index into the caller's list. The filter is rebuilt around
                    // that row first, so under PersistedValueHandling a flagged row becomes
                    // visible before the base items are searched; every base item must be a
                    // DataRowView for the cast below. If no base item holds the row, IndexOf gives
                    // -1.
                    DataRowView oDataViewItem = (((OKBindingSource)(this.DataSource))[value]) as DataRowView;
                    SetBaseDataSourceFilter(oDataViewItem);
                    if (oDataViewItem != null)
                    {
                        foreach (object oBaseItem in base.Items)
                        {
                            if (Object.Equals(((DataRowView)oBaseItem).Row, oDataViewItem.Row))
                            {
                                oDataViewItem = (DataRowView)oBaseItem;
                                break;
                            }
                        }
                    }
                    base.SelectedIndex = base.Items.IndexOf(oDataViewItem);
                }
                else
                {
                    base.SelectedIndex = value;
                }
            }
        }

        /***************************************************/
        private void SetBaseDataSourceFilter(DataRowView item)
        /***************************************************/
        {
            if (!this._UsesSpecialDeleteHandling)
            {
                return;
            }
            // Builds the filtered list's Filter from the caller's Filter and the deleted column X.
            // With no row or PersistedValueHandling off, caller filter F gives "(F) AND (NOT
            // [X])", or "NOT [X]" alone. Otherwise the selected row stays visible even if flagged:
            // key column Id with value 5 gives "(F) AND ((NOT [X]) OR ([Id]=5))".
            string sFullFilter = SpecialDeleteHandlingDataSource.Filter;
            bool bHasOriginalFilter = !String.IsNullOrEmpty(sFullFilter);
            string sFilterFormat;
            string sPkColumn;
            object oPkValue;
            if ((item == null) || !(this._PersistedValueHandling))
            {
                sFilterFormat = bHasOriginalFilter ? "(" + sFullFilter + ") AND (NOT [{0}])" : "NOT [{0}]";
                // In the hiding-only format, placeholders {1} and {2} do not occur, so the empty
                // column name and DBNull passed for them have no effect.
                sPkColumn = String.Empty;
                oPkValue = DBNull.Value;
            }
            else
            {
                sFilterFormat = bHasOriginalFilter ? "(" + sFullFilter + ") AND ((NOT [{0}]) OR ([{1}]={2}))" : "(NOT [{0}]) OR ([{1}]={2})";
                // Only the first primary key column is used in the expression.
                sPkColumn = DbManager.EnsurePrimaryKey(item.DataView.Table)[0].ColumnName;
                oPkValue = item[sPkColumn];
            }
            this.BaseSource.Filter = String.Format(sFilterFormat, this._DeletedColumnName, sPkColumn, oPkValue);
        }
        #endregion

        #region "SuspendChanges"

        /// <summary>
        /// Selection held while SuspendChangesCount is above zero; the count lets suspend and
        /// resume calls nest.
        /// </summary>
        private object SuspendedItem = null;
        private int SuspendChangesCount = 0;

        /**********************************/
        public bool IsChangeSuspended
        /**********************************/
        {
            get { return this.SuspendChangesCount > 0; }
        }

        /***********************/
        public object SuspendChanges()
        /***********************/
        {
            // Only the outermost call captures the base selection; nested calls return the held
            // item, which an inner ResumeChanges(item) may have replaced.
            if (this.SuspendChangesCount++ == 0)
            {
                this.SuspendedItem = base.SelectedItem;
            }
            return this.SuspendedItem;
        }
        /***********************/
        public void ResumeChanges()
        /***********************/
        {
            // Resumes with whatever item is held, which is the selection captured by the first
            // SuspendChanges unless a nested ResumeChanges(item) replaced it.
            this.ResumeChanges(this.SuspendedItem);
        }
        /*****************************************/
        public void ResumeChanges(object item)
        /*****************************************/
        {
            // Only the outermost resume writes the item to base.SelectedItem and clears it; an
            // inner one just replaces the held item. Example: Suspend, Suspend, Resume(x),
            // Resume() drops the count 2, 1, 0 and selects x.
            if (--this.SuspendChangesCount == 0)
            {                
                base.SelectedItem = item;                
                this.SuspendedItem = null;                
            }
            else
            {
                this.SuspendedItem = item;
            }
        }      
        #endregion

        /******************/
        // -- Delegates --
        /******************/
        /******************************************************************************************/
        public delegate void EditButtonClickHandler(object sender, EventArgs e);
        /******************************************************************************************/
        public delegate void ProvidInfoHandler(object sender, OKInfoEventArgs e);
    }
}
