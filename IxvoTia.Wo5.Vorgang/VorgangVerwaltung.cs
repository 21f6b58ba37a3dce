/*
 * Partial master/detail form for Vorgänge (order records) and their histories, offered as two menu
 * entries. Once the Vorgänge data set is bound, handlers on its BindingSource and grid keep two
 * payment totals current, for all rows and for the selected rows, and drive on-demand detail
 * loading; before rebinding, the same handlers are removed. Two detail views, the dunning history
 * and the amount-based surcharges/deductions, each read through their own lazily created session,
 * filtered by one Vorgang ID. Navigator events reset the title, load the detail content and
 * re-apply the commands of the selected main page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using ISession = IxvoTia.OfficeKit.Plugin.DbManager.ISession;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Remoting;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUIBase;


namespace IxvoTia.Wo5.Vorgang
{
    #region Attribute
    // Registers two menu entries for the same VorgangVerwaltung plugin: the first names the
    // PageDetailMahnungsablauf page after "Allgemein+" and asks for Right.Read at
    // StandardScopes.UserGroup, the second names "Alle Vorgänge" and asks for Right.All at
    // StandardScopes.Self.
    [MenuListedPluginExt("KIT"
        , "VorgangVerwaltung"
        , "Allgemein+PageDetailMahnungsablauf"
        , "Aufträge"
        , "Mahnungsverlauf einer Rechnung"
        , "Schlagen Sie Mahnungen bzw. Zahlungs-Erinnerungen zu einer bestimmten Rechnung nach."
        , "#89A100"
        , MenuCategorys.Vorgang
        , "Mahnungsverlauf einer Rechnung (ansehen)"
        , "KIT2.0001"
        , StandardScopes.UserGroup
        , IxvoTia.OfficeKit.UserAccessRights.Right.Read
        , "")]

    [MenuListedPluginExt("KIT"
        , "VorgangVerwaltung"
        , "Allgemein+Alle Vorgänge"
        , "Aufträge"
        , "Alle Vorgänge"
        , "Verwalten Sie Ihre Aufträge."
        , "#89A100"
        , MenuCategorys.Vorgang
        , "Aufträge (verwalten)"
        , "KIT0.0000"
        , StandardScopes.Self
        , IxvoTia.OfficeKit.UserAccessRights.Right.All
        , "")]
    #endregion

    public sealed partial class VorgangVerwaltung : Wo5MasterDetailFiltered
    {
        #region Konstanten        
        private static string Col_ColumnName_VorgangID;

        private static string Col_ColumnName_VorgangHistorieID;

        /// <summary>
        /// Four placeholders: {0} is followed by a dot, and {1}, {2} and {3} are joined with no
        /// separator.
        /// </summary>
        private const string CreationIdFormat = "{0}.{1}{2}{3}";

        private const string CompanyID_PluginID_Vorgang = "KIT.VorgangDiskret";

        private const string CompanyID_PluginID_VorgangHistorie = "KIT.VorgangHistorie";

        private const string PageName_PageDetailMahnungsablauf = "PageDetailMahnungsablauf";

        private const string PageName_PageDetailPositionen = "PageDetailPositions";

        private const string PageName_PageDetailAbzuegeZuschlaege = "PageDetailAbzuegeZuschlaege";

        /// <summary>
        /// Must equal the page's Name exactly, because OkNavigatorContent_Deselecting matches
        /// e.Item.Name against this constant in a switch to decide whether the title is kept.
        /// </summary>
        private const string PageName_AlleVorgaenge = "Alle Vorgänge";

        private const string PageName_Angebot = "Angebot";

        private const string PageName_Kostenschaetzung = "Kostenschätzung";

        private const string PageName_Auftragsbestaetigung = "Auftragsbestätigung";

        private const string PageName_Rechnung = "Rechnung";

        private const string PageName_Lieferschein = "Lieferschein";

        private const string PageName_Gutschrift = "Korrekturrechnung";

        private const string PageName_Bestellung = "Bestellung";

        private const string PageName_History = "Historie";

        private const string PrintCategory_Vorgaenge = "Vorgaenge";

        private const string PrintCategory_Historien = "Historien";

        private const string PrintCategory_VEinerH = "VEinerH";

        private const string PrintDisplay_Historien = "Historien";

        private const string PrintDisplay_VEinerH = "Vorgänge einer Historie";

        private static string TableName_Vorgang;

        private static string TableName_VorgangDetail;

        private static string TableName_VorgangHistorie;

        private static string TableName_VorgangMahnung;

        private static string TableName_VorgangMahnungDetail_FixedChoice;

        private static string TableName_VorgangZuschlagAbzug;

        private const string Col_VorgangMahnungStufe_FixedChoiceID_ColumnName = "VorgangMahnungStufe_FixedChoiceID";

        private const string Col_VorgangTyp_FixedChoiceID_ColumnName = "VorgangTyp_FixedChoiceID";

        private const string Col_VorgangDetailTyp_FixedChoiceIDColumnName = "VorgangDetailTyp_FixedChoiceID";
        #endregion



        #region Felder

        private ContextMenuCreationHelper CMCHelper;

        private OKToolStripMenuItem MenuItem_DetailPositions;

        private OKToolStripMenuItem MenuItem_DetailAbzuegeZuschlaege;

        private OKToolStripMenuItem MenuItem_DetailMahnungsablauf;

        private OKToolStripMenuItem MenuItem_DetailVorgaenge;

        #region Splitcontainer
        /// <summary>
        /// Gibt die Mindestbreite des linken (Master-)Bereichs an.
        /// </summary>
        private int localSplitContainerMasterDetailMinSplitterDistance;

        private const string FieldName_VorgangNetto = "_Netto";
        #endregion

        #region Felder-Mahnungsablauf

        private static string Col_VorgangID_ColumnName;

        private static string Col_VorgangHistorieID_ColumnName;

        /// <summary>
        /// Spaltenname Datum der Mahnung
        /// </summary>
        private const string FieldName_MahnungsDatum = "Datum";

        /// <summary>
        /// Spaltenname "PositionIntern"
        /// </summary>        
        private const string FieldName_PositionIntern = "PositionIntern";

        /// <summary>
        /// Spaltenname VorgangMahnungStufe_FixedChoiceID
        /// </summary>
        private const string FieldName_VorgangMahnungStufe_FixedChoiceID = "VorgangMahnungStufe_FixedChoiceID";

        /// <summary>
        /// Spaltenname VorgangTyp_FixedChoiceID
        /// </summary>
        private const string FieldName_VorgangTyp_FixedChoiceID = "VorgangTyp_FixedChoiceID";

        /// <summary>
        /// DataSetKey "Historie"
        /// </summary>        
        private const string DataSetKey_History = "Historie";

        /// <summary>
        /// DataSet "Master"
        /// </summary>
        private const string DataSet_HistoryMain = "TVorgangHistorie";

        /// <summary>
        /// DataSet "PrimaryKey"
        /// </summary>
        private const string PrimaryKey_History = "VorgangHistorieID";

        /// <summary>
        /// DataSet "Detail"
        /// </summary>
        private const string DataSet_HistoryDetails = "TVorgangHistorie_TVorgangHistorieDetail";

        /// <summary>
        /// Datensatz Contents
        /// </summary>   
        private const string DataSetKey_Vorgaenge = "Vorgänge";

        private const string DataSet_VorgaengeMain = "TVorgang";

        /// <summary>
        /// DataSet "PrimaryKey"
        /// </summary>
        private const string PrimaryKey_Vorgang = "VorgangID";

        private const string DataSet_VorgaengeDetails = "TVorgang_TVorgangDetail";

        private const string DataSet_ZuschlagAbzug = "TVorgang_TVorgangZuschlagAbzug";

        /// <summary>
        /// Condition-Format
        /// </summary>
        /// <remarks>
        /// {0}: VorgangTyp_FixedChoiceID
        /// </remarks>
        private const string PageConditionFormat = "([VorgangTyp_FixedChoiceID] = {0}) Or ([VorgangTyp_FixedChoiceID] = {1})";

        /// <summary>
        /// Four placeholders, each compared with VorgangTyp_FixedChoiceID and joined by Or, so a
        /// row passes when its type equals any one of the four values.
        /// </summary>
        private const string PageConditionFormat_Rechnung = "([VorgangTyp_FixedChoiceID] = {0}) Or ([VorgangTyp_FixedChoiceID] = {1}) Or ([VorgangTyp_FixedChoiceID] = {2}) Or ([VorgangTyp_FixedChoiceID] = {3})";

        /// <summary>
        /// Single placeholder and no Or, so only one type value passes.
        /// </summary>
        private const string PageConditionFormat_Lieferschein = "[VorgangTyp_FixedChoiceID] = {0}";
                
        private static OfficeKit.Data.Conditions.Objects.FULLYQUALIFIEDFIELD<DateTime> Datum;

        private static OfficeKit.Data.Conditions.Objects.FULLYQUALIFIEDFIELD<int> VorgangMahnungStufe_FixedChoiceID;

        /// <summary>
        /// Sort order handed to CreateSession when SessionMahnungEinerRechnung builds its session
        /// on first access.
        /// </summary>
        private static SORT MahnungEinerRechnungSorting;

        /// <summary>
        /// Left side of the equality in RefreshMahnungsverlaufDataAndAttach; dunning rows are
        /// selected where this field equals the chosen Vorgang ID.
        /// </summary>
        private static FULLYQUALIFIEDFIELD<int> VorgangIDDetail;

        /// <summary>
        /// DataSetKey "Mahnungsverlauf einer Rechnung"
        /// </summary>        
        private const string DataSetKey_Mahnungsverlauf = "Mahnungsverlauf";
        
        /// <summary>
        /// Eigene Session, da mit einer Vorgangs-Historie mehr als 1 Vorgang zu tun haben kann.
        /// </summary>
        private ISession _SessionMahnungEinerRechnung;
        #endregion



        #region Felder

        private static FULLYQUALIFIEDFIELD<string> VorgangDetail_PositionIntern;

        /// <summary>
        /// Sort order handed to CreateSession when SessionAbZuBetragsmaessigVorRBEinerRechnung
        /// builds its session on first access.
        /// </summary>
        private static SORT AbZuBetragsmaessigVorRBEinerRechnungSorting;

        /// <summary>
        /// Compared with the chosen Vorgang ID in
        /// RefreshAbZuBetragsmaessigVorRBEinerRechnungDataAndAttach, as the first part of its ALL
        /// condition.
        /// </summary>
        private static FULLYQUALIFIEDFIELD<int> VorgangIDDetail1;

        /// <summary>
        /// Detail type field that the surcharge/deduction filter requires to be 9 or 10.
        /// </summary>
        private static FULLYQUALIFIEDFIELD<int> VorgangDetailTyp_FixedChoiceID;

        /// <summary>
        /// DataSetKey "Abzuege_Zuschlaege_betragsmäßig"
        /// </summary>        
        private const string DataSetKey_AbZuBetragsmaessigVorRBEinerRechnung = "AbZuBeVorRBEinerRechnung";

        /// <summary>
        /// Eigene Session, da mit einer Vorgangs-Historie mehr als 1 Vorgang zu tun haben kann.
        /// </summary>
        private ISession _SessionAbZuBetragsmaessigVorRBEinerRechnung;
        #endregion



        #region Felder

        // Extra Felder um Vorgänge in der letzten Woche zu finden
        private static FULLYQUALIFIEDFIELD<DateTime> TouchDateVorgaenge;

        private static SqlConditionObject<bool> LastSevenDaysVorgaenge;

        // Extra Felder um Vorgänge im letzten Jahr zu finden
        private static SqlConditionObject<bool> Last12MonthVorgaenge;

        // Extra Felder um Vorgänge in den letzten beiden Jahren zu finden
        private static SqlConditionObject<bool> Last24MonthVorgaenge;

        // Extra Felder um Vorgänge in den letzten drei Jahren zu finden
        private static SqlConditionObject<bool> Last36MonthVorgaenge;

        // Extra Felder um Vorgänge im aktuellen Monat zu finden
        private static SqlConditionObject<bool> ThisMonthVorgaenge;

        // Extra Felder um Vorgänge im letzten Monat zu finden
        private static SqlConditionObject<bool> LastMonthVorgaenge;

        // Extra Felder um Vorgänge im aktuellen Quartal zu finden
        private static SqlConditionObject<bool> ThisQuarterYearVorgaenge;

        // Extra Felder um Vorgänge im aktuellen Halbjahr zu finden
        private static SqlConditionObject<bool> ThisHalfYearVorgaenge;

        // Extra Felder um Vorgänge im aktuellen Jahr zu finden
        private static SqlConditionObject<bool> ThisYearVorgaenge;

        // Extra Felder um Vorgänge im letzten Jahr zu finden
        private static SqlConditionObject<bool> LastYearVorgaenge;

        // Extra Felder um Vorgänge im vorletzten Jahr zu finden
        private static SqlConditionObject<bool> BeforeLastYearVorgaenge;

        private static FULLYQUALIFIEDFIELD<int> ZaehlerVorgaenge;

        private static SqlConditionObject<bool> NoVorgaenge;



        // Extra Felder um Vorgänge in der letzten Woche zu finden
        private static FULLYQUALIFIEDFIELD<DateTime> TouchDateHistorie;

        private static SqlConditionObject<bool> LastSevenDaysHistorie;

        // Extra Felder um Vorgänge im letzten Jahr zu finden
        private static SqlConditionObject<bool> Last12MonthHistorie;

        // Extra Felder um Vorgänge in den letzten beiden Jahren zu finden
        private static SqlConditionObject<bool> Last24MonthHistorie;

        // Extra Felder um Vorgänge in den letzten drei Jahren zu finden
        private static SqlConditionObject<bool> Last36MonthHistorie;

        // Extra Felder um Vorgänge im aktuellen Monat zu finden
        private static SqlConditionObject<bool> ThisMonthHistorie;

        // Extra Felder um Vorgänge im letzten Monat zu finden
        private static SqlConditionObject<bool> LastMonthHistorie;

        // Extra Felder um Vorgänge im aktuellen Quartal zu finden
        private static SqlConditionObject<bool> ThisQuarterYearHistorie;

        // Extra Felder um Vorgänge im aktuellen Halbjahr zu finden
        private static SqlConditionObject<bool> ThisHalfYearHistorie;

        // Extra Felder um Vorgänge im aktuellen Jahr zu finden
        private static SqlConditionObject<bool> ThisYearHistorie;

        // Extra Felder um Vorgänge im letzten Jahr zu finden
        private static SqlConditionObject<bool> LastYearHistorie;

        // Extra Felder um Vorgänge im vorletzten Jahr zu finden
        private static SqlConditionObject<bool> BeforeLastYearHistorie;

        private static FULLYQUALIFIEDFIELD<int> ZaehlerHistorie;

        private static SqlConditionObject<bool> NoHistorie;
        #endregion

        private Dictionary<string, KryptonPage> PageKeyToActualDetailPage;        

        private string StartPageMaster;

        private const string FilterName_Ohne_Rechnung = "Ohne Rechnung";

        private const string FilterName_Ohne_Lieferschein = "Ohne Lieferschein";

        private bool CallFromMainVorgaenge;

        private bool _MainCall;

        private Wo5MainWindow.CallType_PrintSend PrintContext;

        private object PrintLock;
        #endregion



        #region Steuerelemente
        private IContainer components;

        /// <summary>
        /// Its DataSource is cast to BindingSource by the init, unbind and sum methods, so it must
        /// hold a BindingSource whenever it is not null.
        /// </summary>
        private OKGrid DGVMainVorgaenge;

        private OKNavigator OkNavigatorDetail;

        private OKGrid DGVDetailPositions;

        private OKGrid DGVDetailAbzuegeZuschlaege;

        /// <summary>
        /// Target grid for the dunning rows that RefreshMahnungsverlaufDataAndAttach loads.
        /// </summary>
        private OKGrid DGVDetailMahnungsablauf;

        private OKGrid DGVDetailVorgaenge;

        private OKGrid DGVMainHistory;

        private KryptonContextMenuHeading kryptonContextMenuHeading1;

        private KryptonContextMenuItem kryptonContextMenuItem1;

        private KryptonContextMenuItem kryptonContextMenuItem2;

        private OKSplitButton OkButtonNewBruttoSplit;

        private OKCommand CmdNewBruttoSplit;

        private OKPanel PanelFuss;

        private System.Windows.Forms.Label SumZahlungsbetraegeLbl;

        /// <summary>
        /// Shows the formatted Zahlungsbetrag total over all rows of DGVMainVorgaenge, set by
        /// CalculateAllRowsSum.
        /// </summary>
        private OKTextboxLight SumZahlungsbetraege;

        private OKContextMenu ContextMenuDetail;

        private OKCommand CmdNewDetail;

        private OKCommand CmdEditDetail;

        private OKCommand CmdDeleteDetail;

        private OKCommand CmdPrintDetail;

        private System.Windows.Forms.Label SumZahlungsbetraegeMarkiertLbl;

        /// <summary>
        /// Shows the formatted Zahlungsbetrag total over the selected rows only, set by
        /// CalculateSelectedRowSum.
        /// </summary>
        private OKTextboxLight SumZahlungsbetraegeMarkiert;

        private OKGroup OkDetailButtonBar;

        private System.Windows.Forms.Label BtnDetailsInfo;

        private OKButton BtnPrintDetail;

        private OKButton BtnDeleteDetail;

        private OKButton BtnEditDetail;

        private OKButton BtnNewDetail;

        private OKPage PageDetailAbzuegeZuschlaege;

        private OKPage PageDetailPositions;

        private OKPage PageDetailVorgaenge;

        private OKPage PageDetailMahnungsablauf;

        /// <summary>
        /// Target grid for the type 9/10 detail rows loaded by
        /// RefreshAbZuBetragsmaessigVorRBEinerRechnungDataAndAttach.
        /// </summary>
        private OKGrid DGVDetailAbzuegeZuschlaegeBetragsmaessig;

        private OKLabel DetailMahnungsVerlaufLbl;
        #endregion



        #region  Konstruktoren, CatchContextInformation(), Init & Final
        /// <summary>
        /// Only forwards to the base implementation, so context information is handled exactly as
        /// in the base form.
        /// </summary>
        protected override void OnContextInformation(object sender, OKInfoEventArgs e)
        {
            base.OnContextInformation(sender, e);
        }

        /// <summary>
        /// Runs the base initialization first and returns its result unchanged; only for the
        /// Vorgänge data set, and only when the grid already has a data source, it attaches the
        /// detail and sum handlers.
        /// </summary>
        protected override bool FinishInitDefault(string DataSetKey, bool IsDataSetOnDemand)
        {
            bool res = base.FinishInitDefault(DataSetKey, IsDataSetOnDemand);
            // Each handler is removed before it is added, so calling this again for the same data
            // source leaves exactly one subscription instead of stacking duplicates that would
            // fire twice.
            if (DataSetKey == DataSetKey_Vorgaenge && DGVMainVorgaenge.DataSource != null)
            {
                ((BindingSource)DGVMainVorgaenge.DataSource).CurrentItemChanged -= this.UpdateOnDemandDetailDataHandler;
                ((BindingSource)DGVMainVorgaenge.DataSource).CurrentItemChanged += this.UpdateOnDemandDetailDataHandler;
                ((BindingSource)DGVMainVorgaenge.DataSource).ListChanged -= CalculateAllRowsSum;
                ((BindingSource)DGVMainVorgaenge.DataSource).ListChanged += CalculateAllRowsSum;
                // Selecting or deselecting rows in the grid changes only the selected-rows total,
                // so only that calculation is wired here.
                DGVMainVorgaenge.SelectionChanged -= CalculateSelectedRowSum;
                DGVMainVorgaenge.SelectionChanged += CalculateSelectedRowSum;
            }
            return res;
        }

        /// <summary>
        /// Finds the DataTable behind the grid's BindingSource, looks up its "Zahlungsbetrag"
        /// column and sums it as decimal over the selected rows; the result is formatted with the
        /// global euro format string from the settings.
        /// </summary>
        private void CalculateSelectedRowSum(object sender, EventArgs e)
        {
            DataTable t = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DGVMainVorgaenge.DataSource);
            DataColumn col = DataColumnParser.FindColumn("Zahlungsbetrag", t);
            // The setting is cast to string, so the euro format setting must hold a string for
            // this line to work.
            SumZahlungsbetraegeMarkiert.Text = GUIHelpers.CaluculateColumnSum_SelectedRows<decimal>(DGVMainVorgaenge, col, true).ToString((string)SettingsManager.GetSetting(SettingsManager.GlobalSetting.StringFormat_Euro));
        }

        /// <summary>
        /// Fires on every list change of the BindingSource (rows added, removed or edited) and
        /// refreshes both totals, because such a change can alter the selected rows as well as the
        /// full sum.
        /// </summary>
        private void CalculateAllRowsSum(object sender, ListChangedEventArgs e)
        {
            // ListChangedEventArgs derives from EventArgs, so the list event can be passed
            // straight to the selection handler.
            CalculateSelectedRowSum(sender, e);            
            DataTable t = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DGVMainVorgaenge.DataSource);
            DataColumn col = DataColumnParser.FindColumn("Zahlungsbetrag", t);           
            // Same lookup and format as the selected-rows sum, but summed over all rows of the
            // grid.
            SumZahlungsbetraege.Text = GUIHelpers.CalculateColumnSum<decimal>(DGVMainVorgaenge, col, true).ToString((string)SettingsManager.GetSetting(SettingsManager.GlobalSetting.StringFormat_Euro));
        }

        /// <summary>
        /// Counterpart of FinishInitDefault: for the Vorgänge data set it removes the same three
        /// handlers before the base unbinds, so totals and on-demand detail loading are not
        /// triggered while the data set is being replaced.
        /// </summary>
        protected override bool UnbindForReninitialization(string DataSetKey)
        {

            if (DataSetKey == DataSetKey_Vorgaenge && DGVMainVorgaenge.DataSource != null)
            {
                ((BindingSource)DGVMainVorgaenge.DataSource).CurrentItemChanged -= this.UpdateOnDemandDetailDataHandler;
                ((BindingSource)DGVMainVorgaenge.DataSource).ListChanged -= CalculateAllRowsSum;
                DGVMainVorgaenge.SelectionChanged -= CalculateSelectedRowSum;
            }

            // Handlers are removed before this call; swapping the order would leave them attached
            // while the base unbinds.
            return base.UnbindForReninitialization(DataSetKey);
        }
        #endregion



        #region Mahnverlauf

        /// <summary>
        /// Lazily creates the dunning-history session on first access and returns the same instance
        /// afterwards.
        /// </summary>
        public ISession SessionMahnungEinerRechnung
        {
            get
            {
                if (this._SessionMahnungEinerRechnung == null)
                {
                    string strTableNames, strPrimaryKeyName;
                    // Resolves the table names registered for the Mahnungsverlauf key; the primary
                    // key name is returned too, but only the table names feed the session.
                    GetDataSetAccessStrings(DataSetKey_Mahnungsverlauf, out strTableNames, out strPrimaryKeyName);

                    // Uses the DbManager from the ObjectBag and the fixed dunning sort order.
                    this._SessionMahnungEinerRechnung = DbManager.CreateSession((DbManager)base.ObjectBag.DataBaseManager, strTableNames, MahnungEinerRechnungSorting);
                }

                return this._SessionMahnungEinerRechnung;
            }
        }

        /// <summary>
        /// Loads the dunning rows of one Vorgang and shows them in the dunning grid; for ID 42 the
        /// condition becomes VorgangIDDetail = 42, and the rows of TableName_VorgangMahnung from
        /// the returned data set are attached to DGVDetailMahnungsablauf.
        /// </summary>
        private void RefreshMahnungsverlaufDataAndAttach(DataRowView drv, int ID)
        {
            var rightSide = new LITERAL<int>(ID);

            var condition = new EQUAL<int>(VorgangIDDetail, rightSide);
            
            // Goes through the dedicated session, not the form's main session, so this query
            // leaves the master data set alone.
            var ds = this.SessionMahnungEinerRechnung.GetDataSet(condition);

            AttachDataToDetailGrid(ds, TableName_VorgangMahnung, this.DGVDetailMahnungsablauf);
        }
        #endregion



        #region AbZuBetragsmaessigVorRBEinerRechnung
        /// <summary>
        /// Lazily creates the session for amount-based surcharges and deductions on first access
        /// and returns the same instance afterwards; built like SessionMahnungEinerRechnung but
        /// with its own data set key and sort order.
        /// </summary>
        public ISession SessionAbZuBetragsmaessigVorRBEinerRechnung
        {
            get
            {
                if (this._SessionAbZuBetragsmaessigVorRBEinerRechnung == null)
                {
                    string strTableNames, strPrimaryKeyName;
                    GetDataSetAccessStrings(DataSetKey_AbZuBetragsmaessigVorRBEinerRechnung, out strTableNames, out strPrimaryKeyName);
                    
                    this._SessionAbZuBetragsmaessigVorRBEinerRechnung = DbManager.CreateSession((DbManager)base.ObjectBag.DataBaseManager, strTableNames, AbZuBetragsmaessigVorRBEinerRechnungSorting);
                }

                return this._SessionAbZuBetragsmaessigVorRBEinerRechnung;
            }
        }
        /// <summary>
        /// Loads the amount-based surcharge/deduction rows of one Vorgang and attaches the
        /// TableName_VorgangDetail table to DGVDetailAbzuegeZuschlaegeBetragsmaessig.
        /// </summary>
        private void RefreshAbZuBetragsmaessigVorRBEinerRechnungDataAndAttach(DataRowView drv, int ID)
        {
            var rightSide = new LITERAL<int>(ID);

            // ALL requires both parts: the Vorgang ID must match and the detail type must be 9 or
            // 10; for ID 42 a row with type 10 passes, a row with ID 42 and type 3 does not, nor
            // does a type 9 row of ID 7.
            var condition = new ALL(new SqlConditionObjectArray<bool>(new SqlConditionObject<bool>[] {
                                    new EQUAL<int>(VorgangIDDetail1, rightSide),
                                    new OR(new EQUAL<int>(VorgangDetailTyp_FixedChoiceID, new LITERAL<int>(9)),
                                           new EQUAL<int>(VorgangDetailTyp_FixedChoiceID, new LITERAL<int>(10))) }));

            var ds = this.SessionAbZuBetragsmaessigVorRBEinerRechnung.GetDataSet(condition);

            AttachDataToDetailGrid(ds, TableName_VorgangDetail, this.DGVDetailAbzuegeZuschlaegeBetragsmaessig);
        }


        /// <summary>
        /// Applying the preselect bar rebuilds the filtered data set manager, so the master grid is
        /// reloaded under the new preselection.
        /// </summary>
        private void OkPreselectBarMaster_ApplyPreselect(object sender, EventArgs e)
        {
            InitFilteredDataSetManager();
        }

        #endregion

        #region Panelwechsel_Detail
        /// <summary>
        /// Fires before a main page loses selection and resets the title for every page except
        /// "Alle Vorgänge".
        /// </summary>
        private void OkNavigatorContent_Deselecting(object sender, KryptonPageCancelEventArgs e)
        {
            // Titel wieder zurück auf Default setzen
            switch (e.Item.Name)
            {
                // The switch compares e.Item.Name with the constant exactly, including case; any
                // other name falls into the default branch.
                case VorgangVerwaltung.PageName_AlleVorgaenge:
                    // Titel nicht zurücksetzen
                    break;

                default:
                    this.ResetTitle();
                    break;
            }
        }

        /// <summary>
        /// Runs before a main page becomes selected: the first sort info provider of both master
        /// grids gets the page name as header text, then the commands are set for that page.
        /// </summary>
        private void OkNavigatorContent_Selecting(object sender, KryptonPageCancelEventArgs e)
        {
            // Set the HeaderText for UserMenu
            DGVMainVorgaenge.SortInfoProviders[0].HeaderText = e.Item.Name;
            // Index 0 expects each grid to have at least one sort info provider.
            DGVMainHistory.SortInfoProviders[0].HeaderText = e.Item.Name;
            SetCmdsInAddictionToTabPageContext(e.Item.Name);
        }

        /// <summary>
        /// Runs after a detail page is selected: resets the title unless it is the dunning page,
        /// asks the on-demand handler to load content for that page by name, then re-applies the
        /// commands of the current main page.
        /// </summary>
        private void OkNavigatorDetail_Selected(object sender, KryptonPageEventArgs e)
        {
            // Titel wieder zurück auf Default setzen
            if (e.Item.Name != PageDetailMahnungsablauf.Name)
                this.ResetTitle();

            // On Demand Kontent Laden bei Bedarf (Mahnungsverlauf, betragsmäßige_Zu_Abschlag)
            UpdateOnDemandDetailDataHandler(default(TriggerTyp), default(RefreshData), e.Item.Name);

            // the commands follow the selected main page (its detail commands stay as the main page sets them)
            if (OkNavigatorContent.SelectedPage != null) SetCmdsInAddictionToTabPageContext(OkNavigatorContent.SelectedPage.Name);
        }


        /// <summary>
        /// Set the HeaderText for UserMenu
        /// </summary>
        private void OkNavigatorContent_SelectedPageChanged(object sender, EventArgs e)
        {
            // Re-applies the commands for the newly selected main page; when no main page is
            // selected, nothing changes.
            if (OkNavigatorContent.SelectedPage != null) SetCmdsInAddictionToTabPageContext(OkNavigatorContent.SelectedPage.Name);
        }
        #endregion
    }
}
