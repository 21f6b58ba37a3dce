using System;
using System.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.Constants;
using static IxvoTia.OfficeKit.UserAccessRights;

namespace IxvoTia.Wo5.Vorgang
{
    /// <summary>
    /// Incoming invoice of a supplier (TVorgangEingang): amounts with VAT, discount as percent or
    /// amount, down payment, and the stock booking of the own order it refers to. Nothing in the
    /// program opens it with a key, so it is reached through the menu: a new incoming invoice from
    /// the template, and the template itself (Grundeinstellung).
    /// </summary>
    [MenuListedPluginExt("KIT", "VorgangEingang", "NeuVonTemplate+Standard", "Eingangsrechnung", "Neu", "Erfassen Sie eine neue Eingangsrechnung.", "#89A100", MenuCategorys.Vorgang, "Eingangsrechnung (neu)", "KIT1.0000", StandardScopes.Self, IxvoTia.OfficeKit.UserAccessRights.Right.Create, "")]
    [MenuListedPluginExt("KIT", "VorgangEingang", "Grundeinstellung+Standard", "Eingangsrechnung", "Voreinstellungen", "Verändern Sie die Voreinstellungen für neue Eingangsrechnungen.", "#561885", MenuCategorys.Grundeinstellungen, "Eingangsrechnung (Voreinstellungen)", "KIT6.0000", StandardScopes.Self, IxvoTia.OfficeKit.UserAccessRights.Right.Configure, "")]
    public sealed partial class VorgangEingang
    {
        #region Felder

        /// <summary>
        /// Highest running number of a year (Maximum of the LaufendeNr box).
        /// </summary>
        private const int MaxLaufendeNr = 99999;

        private const string FieldName_PersonID_Eigen = "PersonID_Eigen";

        private const string _StaticConfigName = "VorgangEingang.Static.mem";

        /// <summary>
        /// Column of the main table holding the incoming-invoice type.
        /// </summary>
        private readonly string VorgangEingangTyp_FixedChoiceID = "VorgangEingangTyp_FixedChoiceID";

        // Key of the invoice to edit or copy (none: the menu opens new invoices and the template);
        // after saving, the key of the saved invoice.
        private TypedTableTypedKey<TVorgangEingang, int> CtorID;

        // Receives the key of a newly saved invoice (no caller hands one in).
        private ICallbackMessages<TypedTableTypedKey<TVorgangEingang, int>> NewVorgangEingangID_Callback;

        private bool IsInsideColumnChanged;

        private bool RefreshCalc_RecursionLock;

        private CalculationDirection bCalculationDirection = CalculationDirection.FromPercentToValue;

        private VorgangEingangSearchStates SearchConfig = new VorgangEingangSearchStates();

        private Memento BezugAufState;

        private ArtikelBestandUpdateInfo[] BestandUpdateInfos = new ArtikelBestandUpdateInfo[0];

        private PrintJobPersonEigenFremdHandling PersonEigenFremd;

        private DataRow[] _DGVMWStDetails_DefaultRows;

        #endregion

        #region Konstruktoren

        public VorgangEingang()
        {
            this.SuspendLayout();
            InitializeComponent();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ResumeLayout(false);

            this.searchTrigger_BezugAuf.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.searchTrigger_BezugAuf_BeforeSearchCall);
            this.searchTrigger_BezugAuf.SearchResultDataAvailable += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.searchTrigger_BezugAuf_SearchResultDataAvailable);
            this.Rechnungsgegenstand.SearchRequest += new IxvoTia.Wo5.GUITools.OKAutoCompleteBox.SearchRequestHandler(this.Rechnungsgegenstand_SearchRequest);
            this.searchTrigger_RechGegenstandLookUp.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.searchTrigger_RechGegenstandLookUp_BeforeSearchCall);
            this.searchTrigger_RechGegenstandLookUp.SearchResultDataAvailable += new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.searchTrigger_RechGegenstandLookUp_SearchResultDataAvailable);
            this.GesamtbetragVorRabatt.ValueTextChanged += new EventHandler(this.RefreshCalculatedValues);
            this.Rabatt.ValueTextChanged += new EventHandler(this.RefreshCalculatedValues);
            this.Rabattbetrag.ValueTextChanged += new EventHandler(this.RefreshCalculatedValues);
            this.Anzahlung.ValueTextChanged += new EventHandler(this.RefreshCalculatedValues);
            this.enthalteneMWSt.ValueTextChanged += new EventHandler(this.RefreshCalculatedValues);
            this.LaufendeNr.ValueChanged += new EventHandler(this.LaufendeNr_ValueChanged);
            this.Konto.EditButtonClick += new IxvoTia.Wo5.GUITools.OKCombobox.EditButtonClickHandler(this.Konto_EditButtonClick);
            this.Konto.Leave += new EventHandler(this.Konto_Leave);
            this.DGVMWStDetails.DataSourceChanged += new EventHandler(this.DGVMWStDetails_DataSourceChanged);
            this.Lieferant.PersonBewertung_FixedChoiceIDChanged += new EventHandler(this.Lieferant_PersonBewertung_FixedChoiceIDChanged);
        }

        /// <summary>
        /// Once the data set is loaded: the stored window state is applied and the VAT detail rows
        /// recalculate gross, net and contained VAT when one of them is edited.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            GetStoredState();
            if (this.WorkingDataSet != null && this.WorkingDataSet.Tables.Contains("TVorgangEingangDetail"))
            {
                this.WorkingDataSet.Tables["TVorgangEingangDetail"].ColumnChanged -= tDetail_ColumnChanged;
                this.WorkingDataSet.Tables["TVorgangEingangDetail"].ColumnChanged += tDetail_ColumnChanged;
            }
        }

        /// <summary>
        /// The VAT lines show the contained VAT beside gross and net ("enth. MWSt", read by
        /// tDetail_ColumnChanged and CalculateGridSumme); TVorgangEingangDetail stores only gross
        /// and net, so the column is added here, holding gross minus net of each stored line. Its
        /// select does not name it, so it is not written back.
        /// </summary>
        protected override DataSet PostAdjustWorkingDataSet(WorkingDataSetType DSType, DataSet WorkingSet, SqlConditionObject<bool> Condition)
        {
            DataTable Details = WorkingSet.Tables["TVorgangEingangDetail"];
            if (Details != null && DataColumnParser.FindColumn("enth. MWSt", Details) == null)
            {
                DataColumn Brutto = DataColumnParser.FindColumn("Brutto", Details), Netto = DataColumnParser.FindColumn("Netto", Details);
                DataColumn EnthMWSt = Details.Columns.Add("_vwcy2_enth. MWSt", typeof(decimal));
                foreach (DataRow Row in Details.Rows)
                {
                    if (Row.RowState == DataRowState.Deleted || !(Row[Brutto] is decimal) || !(Row[Netto] is decimal))
                        continue;
                    bool Unchanged = Row.RowState == DataRowState.Unchanged;
                    Row[EnthMWSt] = (decimal)Row[Brutto] - (decimal)Row[Netto];
                    if (Unchanged)
                        Row.AcceptChanges();
                }
            }
            return base.PostAdjustWorkingDataSet(DSType, WorkingSet, Condition);
        }

        #endregion
    }
}
