using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools.Controls;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;

namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers
{
    /// <summary>
    /// The state of the article grid helper the other parts work on: the article grid it is
    /// attached to (its event handlers are connected when the grid is set), the window and data
    /// it serves, the calculation, the row sorting and the settings of its searches.
    /// </summary>
    public partial class ArtikelGridHelper
    {
        private IContainer components;

        /// <summary>
        /// The unit and VAT drop-downs copy the picked entry into the edited cell through their handlers
        /// (ArtikelGridHelpers.cs), which the designer code does not connect.
        /// </summary>
        public ArtikelGridHelper()
        {
            InitializeComponent();
            searchTrigger_EinheitLookup.BeforeSearchCall += searchTrigger_EinheitLookup_BeforeSearchCall;
            searchTrigger_EinheitLookup.SearchResultDataAvailable += searchTrigger_EinheitLookup_SearchResultDataAvailable;
            searchTrigger_MWStLookup.BeforeSearchCall += searchTrigger_MWStLookup_BeforeSearchCall;
            searchTrigger_MWStLookup.SearchResultDataAvailable += searchTrigger_MWStLookup_SearchResultDataAvailable;
        }

        public ArtikelGridHelper(IContainer container)
            : this()
        {
            container.Add(this);
        }

        #region events

        private ArtikelCalculationManager.CalculationResultsAvailableHandler ei;
        private ArtikelEditRequestNotification ej;
        private EventHandler ek;

        #endregion

        #region grid

        private OKGrid _DGVArtikel;

        /// <summary>
        /// The article grid; its events are handled by this helper while it is attached.
        /// </summary>
        [Category("KIT.Data"), DefaultValue(null)]
        public OKGrid DGVArtikel
        {
            get { return _DGVArtikel; }
            set
            {
                if (object.ReferenceEquals(_DGVArtikel, value))
                    return;
                if (_DGVArtikel != null)
                    ConnectGridEvents(_DGVArtikel, false);
                _DGVArtikel = value;
                if (_DGVArtikel != null)
                    ConnectGridEvents(_DGVArtikel, true);
            }
        }

        /// <summary>
        /// The article grid, as the importers address it.
        /// </summary>
        [Browsable(false)]
        public OKGrid ArtikelGrid
        {
            get { return DGVArtikel; }
        }

        private void ConnectGridEvents(OKGrid Grid, bool Connect)
        {
            DataGridView dgv = Grid;
            if (Connect)
            {
                dgv.CellValidating += DGVArtikel_CellValidating;
                dgv.CellValidated += DGVArtikel_CellValidated;
                dgv.CurrentCellChanged += DGVArtikel_CurrentCellChanged;
                dgv.DataSourceChanged += DGVArtikel_DataSourceChanged;
                dgv.RowPrePaint += DGVArtikel_RowPrePaint;
                dgv.UserDeletingRow += DGVArtikel_UserDeletingRow;
                Grid.CalculateNavigationWrapsRow += DGVArtikel_CalculateNavigationWrapsRow;
            }
            else
            {
                dgv.CellValidating -= DGVArtikel_CellValidating;
                dgv.CellValidated -= DGVArtikel_CellValidated;
                dgv.CurrentCellChanged -= DGVArtikel_CurrentCellChanged;
                dgv.DataSourceChanged -= DGVArtikel_DataSourceChanged;
                dgv.RowPrePaint -= DGVArtikel_RowPrePaint;
                dgv.UserDeletingRow -= DGVArtikel_UserDeletingRow;
                Grid.CalculateNavigationWrapsRow -= DGVArtikel_CalculateNavigationWrapsRow;
            }
        }

        /// <summary>
        /// Sorting extender of the article grid.
        /// </summary>
        [Category("KIT.Data"), DefaultValue(null)]
        public OKGridRowSorting okGridRowSortingArtikel { get; set; }

        private OKGridRowSorting RowSortingHelper
        {
            get { return okGridRowSortingArtikel; }
        }

        /// <summary>
        /// Shows the description of the current article row.
        /// </summary>
        [Category("KIT.Data"), DefaultValue(null)]
        public Control Bezeichnung { get; set; }

        /// <summary>
        /// The editing control of the description cell while it is edited.
        /// </summary>
        private Control BezeichnungEditingControl;

        private int LastCurrRowIndex = -1;
        private object LastCurrentRowType;

        /// <summary>
        /// Values new rows start with (the first row counts).
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataRow[] DGVArtikel_DefaultRows { get; set; }

        private bool DGVArtikel_TypeChangeCausedContextChange;

        private readonly DataGridViewCellStyle ZWKCellStyle = new DataGridViewCellStyle { BackColor = System.Drawing.Color.Gainsboro, Font = new System.Drawing.Font(Control.DefaultFont, System.Drawing.FontStyle.Bold) };
        private readonly DataGridViewCellStyle ZWGCellStyle = new DataGridViewCellStyle { BackColor = System.Drawing.Color.WhiteSmoke, Font = new System.Drawing.Font(Control.DefaultFont, System.Drawing.FontStyle.Italic) };
        private readonly DataGridViewCellStyle SeitenwechselCellStyle = new DataGridViewCellStyle { BackColor = System.Drawing.Color.LightSteelBlue };
        private readonly DataGridViewCellStyle SchlussrechnungCellStyle = new DataGridViewCellStyle { BackColor = System.Drawing.Color.LightYellow, Font = new System.Drawing.Font(Control.DefaultFont, System.Drawing.FontStyle.Bold) };

        #endregion

        #region owner and data

        private Form _OwnerPlugin;

        /// <summary>
        /// The plugin window the grid lies on.
        /// </summary>
        [Category("KIT.Data"), DefaultValue(null)]
        public Form Owner
        {
            get { return _OwnerPlugin; }
            set { _OwnerPlugin = value; }
        }

        private Form OwnerForm
        {
            get { return _OwnerPlugin; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataSet WorkingDataSet { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SettingsDictionaryContainer Settings { get; set; }

        [Category("KIT.Data"), DefaultValue(null)]
        public OKPersistedGlobalSettings PersistedGlobalSettings { get; set; }

        [Category("KIT.Behavior"), DefaultValue(CallModes.Standard)]
        public CallModes CallMode { get; set; }

        /// <summary>
        /// Prices are net prices (else gross).
        /// </summary>
        [Category("KIT.Behavior"), DefaultValue(false)]
        public bool IsNetto { get; set; }

        /// <summary>
        /// Price group (1-5) new articles take their price from.
        /// </summary>
        [Category("KIT.Behavior"), DefaultValue(1)]
        public int Preisgruppe { get; set; } = 1;

        /// <summary>
        /// Detail type a row without one counts as.
        /// </summary>
        [Category("KIT.Behavior")]
        public TVorgangDetailTyp_FixedChoice.ID StandardVorgangDetailTyp { get; set; }

        /// <summary>
        /// Condition every article search is limited to, or null.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SqlConditionObject<Boolean> ArtikelPreFilter { get; set; }

        private string _ExtraTypeFilter;

        private static SqlConditionObject<Boolean> _sqlArtikelDrop;
        private static SqlConditionObject<Boolean> _sqlArtikelCombi;

        #endregion

        #region calculation

        /// <summary>
        /// Calculation of the article rows' sums.
        /// </summary>
        [Category("KIT.Data"), DefaultValue(null)]
        public ArtikelCalculationManager Calculation { get; set; }

        private ArtikelCalculationManager CalculationMgr
        {
            get { return Calculation; }
        }

        private bool NettoBruttoTranslateNeeded;
        private bool NeedsUserAnswerInsertSetPrices = true;
        private bool InsertArtikelSetPrices;

        #endregion

        #region search settings

        private SearchGridConfigs Config = new SearchGridConfigs();
        private DataBaseSearch.ExtraViewSettings ArtikelPreisViewSettings = new DataBaseSearch.ExtraViewSettings();
        private DataBaseSearch.ExtraViewSettings ArtikelGroupDetailViewSettings = new DataBaseSearch.ExtraViewSettings();

        #endregion
    }
}
