/*
 * Manages open items and their dunning history in a master/detail form. A main grid lists the open
 * items, and detail controls show the remark of the selected order, the remark and rating of its
 * customer, and a grid of dunning entries. After the base class loads the open-items data set,
 * FinishInitDefault builds the binding sources and bindings for those detail controls and hooks up
 * change tracking. UnbindForReninitialization tears the same bindings down before a reload, so the
 * two methods must stay symmetric. When the current open item changes, the customer-extras source
 * is moved to that item's customer, and edits flow back through one shared Parse handler that
 * writes only changed values and stamps a modification time.
 */
#region  Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

#endregion

namespace IxvoTia.Wo5.Buchhaltung
{    
    /// <summary>
    /// OPs
    /// </summary>
    [GUIPluginAttribute(
        "KIT",
        "OffenePosten",
        "Bearbeiten+Gefiltert",
        "Offener Posten",
        "",
        "Bearbeiten Sie die noch nicht gebuchte Rechnung.",
        "#8A19CA")]
    [MenuListedPluginExtAttribute(
        "KIT",
        "OffenePosten",
        "Allgemein",
        "Offene Posten",
        "",
        "Verwalten Sie die offenen Posten und Mahnungsvorgänge.",
        "#8A19CA",
        MenuCategorys.Buchhaltung,
        "Offene Posten und Mahnungsverlauf (verwalten)",
        "KIT2.0000",
       StandardScopes.Permission_All,
       IxvoTia.OfficeKit.UserAccessRights.Right.Execute,
       "")]        
    public sealed partial class OffenePostenVerwaltung : Wo5MasterDetailFiltered
    {        
        #region Konstanten        
        
        private const string PageDetailOffenePosten_Name = "PageDetailOffenePosten";
        /// <summary>
        /// The five print categories and the five display names below pair up by order: open items,
        /// payment reminder, then the first, second and third dunning level.
        /// </summary>
        private const string PrintCategory_OffenePosten = "OffenePosten";
        private const string PrintCategory_Zahlungserinnerung = "ZAErinnerung";
        private const string PrintCategory_ErsteMahnung = "ErsteMahnung";
        private const string PrintCategory_ZweiteMahnung = "ZweiteMahnung";
        private const string PrintCategory_DritteMahnung = "DritteMahnung";
        private const string PrintDisplay_OffenePosten = "Offene Posten";
        private const string PrintDisplay_Zahlungserinnerung = "Zahlungserinnerung";
        private const string PrintDisplay_ErsteMahnung = "Erste Mahnung";
        private const string PrintDisplay_ZweiteMahnung = "Zweite Mahnung";
        private const string PrintDisplay_DritteMahnung = "Dritte Mahnung";
        /// <summary>
        /// Key column of the main table; the filtering constructor compares it with the key it is
        /// given.
        /// </summary>
        private const string FieldName_VorgangID = "VorgangID";
        private const string FieldName_Mahnstufe_FixedChoiceID  = "_v_fs_Mahnstufe_FixedChoiceID";
        private const string FieldName_ActualDueDate = "_v_fs_Aktuelle Fälligkeit";
        /// <summary>
        /// FinishInitDefault and UnbindForReninitialization only act on this key; every other data
        /// set key passes straight through to the base class.
        /// </summary>
        private const string DataSetKey_OffenePosten = "Offeneposten";
        private const string DataSetKey_Mahnen = "Mahnen";
        private const string DataSet_OffenePostenMain = "TVorgang";
        /// <summary>
        /// Relation name used as the DataMember of the order-extras binding source, so that source
        /// follows the current row of the main grid.
        /// </summary>
        private const string DataSet_VorgangBemerkung = "TVorgang_TVorgangBemerkung";
        private const string DataSet_Mahnungsverlauf = "TVorgang_TVorgangMahnung";
        private const string Page_OffenePosten = "offene Posten";
        const string TableName_Vorgang = "TVorgang";
        const string CalcSourceColumnName = "Zahlungsbetrag";

        #endregion Konstanten
        
        #region Felder

        /// <summary>
        /// Session, filter, binding and print state shared by the handlers of this form.
        /// </summary>
        IxvoTia.OfficeKit.Plugin.DbManager.ISession _SessionMahnung;
        private SqlConditionObject<bool> FilterCondition = null;
        private ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();
        private bool IsRefreshing = false;
        private bool Helper = false;
        /// <summary>
        /// The three bindings are created anew on each open-items initialisation and removed again
        /// on unbinding; they stay null until the first initialisation.
        /// </summary>
        private Binding KundeBemerkung = null;
        private Binding KundeBewertung = null;
        private Binding AuftragBemerkung = null;
        /// <summary>
        /// Binding sources kept across re-initialisations. The order-extras source follows the main
        /// grid through the remark relation, while the customer-extras source holds a whole table
        /// and is positioned by hand when the current open item changes.
        /// </summary>
        private OKBindingSource BSKundeZusaetze = null;
        private OKBindingSource BSRechnungZusaetze = null;
        private int localSplitContainerMasterDetailMinSplitterDistance = 140;
        StringBuilder sB = new StringBuilder();
        StringBuilder sBTemp = new StringBuilder();

        /// <summary>
        /// Both are set back to null in UnbindForReninitialization, so a reload does not carry a
        /// relation or column over from the previous data set.
        /// </summary>
        private DataRelation Relation_Mahnstufe = null;
        private DataColumn Col_Mahnstufe = null;
        private DataColumn Col_LastDueDate = null;
        private bool CreateMahndetails;
        private bool PrintCopyOfMahnDetail = false;
        private Local_CallType_OffenePostenMahnen PrintContext;            
        private LITERAL<int> AktVorgangID;
        private SqlConditionObject<bool> AktVorgangID_Gleich_VorgangID;
        private SqlConditionObject<bool> Mahnung_Condition;
        private bool isDisposing = false;
        private string sRechnungCondition;
        private string sGutschriftCondition;
        private static MahnHelper.MahnMessageCall af;
        
        private object PrintLock = new object();

        /// <summary>
        /// Starts at -1.
        /// </summary>
        private int wantedMahnstufe = -1;

        #endregion Felder

        #region Steuerelemente

        private System.ComponentModel.IContainer components;
        private OKGrid DGVMainOffenePosten;
        private OKNavigator OkNavigatorDetail;
        private OKRichTextBox RtfDetailKorrespondenz;
        private OKHeader HDetailKorrespondenz;
        private TableLayoutPanel LPDetailDetailinformationen;
        private OKHeader HDetailDetailBemAuftrag;
        private OKTextbox TxtDetailDetailBemAuftrag;
        private OKPanel PanelFuss;
        private Label LblSumZahlungsbetraege;
        private OKTextboxLight SumZahlungsbetraege;
        private Label LblDatumKontoauszug;
        private OKDateBox DatumBuchung;
        private OKTextbox TxtDetailDetailBemKunde;
        private OKHeader HDetailDetailBemKunde;
        private OKSplitButton OkButtonMahnenSplit;
        private OKCommand cmdMahnenSplit;
        private OKCombobox Bewertung;
        private OKGroup GPDetailMahnungsverlauf;
        private OKGrid DGVDetailMahnungsverlauf;
        private OKGroup OkDetailButtonBar;
        private Label BtnDetailsInfo;
        private OKButton BtnDeleteDetail;
        private OKCommand CmdDeleteDetail;
        private OKButton BtnNewDetail;
        private OKCommand CmdNewDetail;
        private OKContextMenu ContextMenuDetail;
        private OKPage PageDetailOffenePosten;
        private Label LblSumGesamtbetraege;
        private OKTextboxLight SumGesamtbetraege;
        private KryptonDataGridViewCheckBoxColumn GebuchtColumn;
        private OKDateColumn GebuchtDatumColumn;
        private OKButton BtnPrintDetail;
        private OKCommand CmdPrintDetail;
        private OKCommand CmdPdfDetail;

        #endregion Steuerelemente
        
        #region Datenstrukturen


        #endregion Datenstrukturen
       
        #region Initialisierung

        public OffenePostenVerwaltung()
        {            
            // Layout is suspended while the designer code runs, and ResumeLayout(false) resumes it
            // without forcing an immediate layout pass.
            this.SuspendLayout();
            this.InitializeComponent();

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ResumeLayout(false);

            // ensure GebuchtDatumColumn is set to DateTime
            if (this.GebuchtDatumColumn.ValueType != typeof(DateTime))
            {
                this.GebuchtDatumColumn.ValueType = typeof(DateTime);
            }

            // The cell template is checked on its own, so cells created from it also hold DateTime
            // values.
            if (this.GebuchtDatumColumn.CellTemplate.ValueType != typeof(DateTime))
            {
                this.GebuchtDatumColumn.CellTemplate.ValueType = typeof(DateTime);
            }
            
            // The booking date defaults to today.
            this.DatumBuchung.Date = DateTime.Today;
            this.AttachContextInfos();
            // explicitly set it here to be sure that it is FALSE
            this.SetGridLayout(this.DGVMainOffenePosten, GridAppearance.MasterEditable);
            // These settings come after SetGridLayout, so they win over whatever the layout preset
            // set for adding, deleting, selection and row errors.
            this.DGVMainOffenePosten.AllowUserToAddRows = false;
            this.DGVMainOffenePosten.AllowUserToDeleteRows = false;
            this.DGVMainOffenePosten.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.DGVMainOffenePosten.ShowRowErrors = false;

            // The dunning grid is read-only, but its row headers stay visible so a whole row can
            // be selected; user deletion is routed through
            // DGVDetailMahnungsverlauf_UserDeletingRow.
            this.SetGridLayout(this.DGVDetailMahnungsverlauf, GridAppearance.DetailReadOnly);
            this.DGVDetailMahnungsverlauf.RowHeadersVisible = true;

            //indicates that this inputcontrol holds an info about money stuff
            GUIHelpers.SetInputControlInfoStyle(this.SumZahlungsbetraege, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            //indicates that this inputcontrol holds an info about money stuff
            GUIHelpers.SetInputControlInfoStyle(this.SumGesamtbetraege, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            
            this.AdjustLayout();

            // Switching the content page renames the first sort provider's header; see
            // OkNavigatorContent_Selecting.
            this.OkNavigatorContent.Selecting += new EventHandler<KryptonPageCancelEventArgs>(this.OkNavigatorContent_Selecting);
            this.OkButtonPrintSplit.GotFocus += new EventHandler(this.OkButtonPrintSplit_GotFocus);
            this.OkButtonMahnenSplit.GotFocus += new EventHandler(this.OkButtonMahnenSplit_GotFocus);
            this.DGVDetailMahnungsverlauf.UserDeletingRow += new DataGridViewRowCancelEventHandler(this.DGVDetailMahnungsverlauf_UserDeletingRow);
            this.DGVMainOffenePosten.MouseDown += new MouseEventHandler(this.DGVMainOffenePosten_MouseDown);

            //Detail Buttonbar Commands
            this.CmdPrintDetail.Execute += new EventHandler(this.CmdPrintDetail_Execute);
            // Each detail command runs its own handler.
            this.CmdDeleteDetail.Execute += new EventHandler(this.CmdDeleteDetail_Execute);
            this.CmdNewDetail.Execute += new EventHandler(this.CmdNewDetail_Execute);

            // All four description labels share one fore colour.
            this.LblDatumKontoauszug.ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.LblSumZahlungsbetraege.ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.LblSumGesamtbetraege.ForeColor = Wo5Colors.DescriptionLableForeColor;
            this.BtnDetailsInfo.ForeColor = Wo5Colors.DescriptionLableForeColor;
        }

        /// <summary>
        /// Runs the default constructor first, then restricts the form to a single record.
        /// </summary>
        public OffenePostenVerwaltung(TypedTableTypedKey<TVorgang, int> FilterKey)
            : this()
        {            
            // The filter compares the fully qualified VorgangID field of the Vorgang table with
            // the typed key, so only the record with that key is loaded.
            this.FilterCondition = new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(TableVorgang, FieldName_VorgangID), new LITERAL<int>(FilterKey.TypedKey));
        }
        
        #endregion Initialisierung

        #region Abstract & Virtual Overrides

        /// <summary>
        /// Adds nothing and only defers to the base class.
        /// </summary>
        protected override void OnContextInformation(object sender, OKInfoEventArgs e)
        {
            base.OnContextInformation(sender, e);
        }

        /// <summary>
        /// Runs after the base class has loaded a data set. For the open-items key it rebuilds the
        /// bindings of the detail controls. For every key it hooks dirty tracking and then clears
        /// IsDirty.
        /// </summary>
        protected override bool FinishInitDefault(string DataSetKey, bool IsDataSetOnDemand)
        {
            bool result = base.FinishInitDefault(DataSetKey, IsDataSetOnDemand);
            
            switch (DataSetKey)
            {
                case DataSetKey_OffenePosten:                    
                    // Old bindings are removed first. Any exception on removal is swallowed, so a
                    // binding already detached by UnbindForReninitialization does not stop the
                    // rebuild.
                    if(this.KundeBemerkung != null)
                    {
                        try
                        {
                            this.TxtDetailDetailBemKunde.DataBindings.Remove( this.KundeBemerkung);
                        }
                        catch
                        {
                        }
                    }
                    if(this.KundeBewertung != null)
                    {
                        try
                        {
                            this.Bewertung.DataBindings.Remove( this.KundeBewertung);
                        }
                        catch
                        {
                        }
                    }
                    if(this.AuftragBemerkung != null)
                    {
                        try
                        {
                            this.TxtDetailDetailBemAuftrag.DataBindings.Remove(this.AuftragBemerkung);
                        }
                        catch
                        {
                        }
                    }
                    // Without a grid data source there is nothing to bind, and the whole detail
                    // setup is skipped.
                    if(this.DGVMainOffenePosten.DataSource != null)
                    {
                        // Removing before adding keeps exactly one subscription however often this
                        // runs. A freshly created delegate compares equal to the earlier one by
                        // target and method, so the removal finds it.
                        this.DGVMainOffenePosten.DataSource.CurrentItemChanged -= new EventHandler(this.OffenePostenDataSource_CurrentItemChanged);
                        this.DGVMainOffenePosten.DataSource.CurrentItemChanged += new EventHandler(this.OffenePostenDataSource_CurrentItemChanged);

                        // The source is created once and later only repointed, so anything holding
                        // a reference to it stays valid.
                        if (this.BSRechnungZusaetze == null)
                        {
                            this.BSRechnungZusaetze = new OKBindingSource(this.DGVMainOffenePosten.DataSource, OffenePostenVerwaltung.DataSet_VorgangBemerkung);
                        }
                        else
                        {
                            this.BSRechnungZusaetze.DataSource = this.DGVMainOffenePosten.DataSource;
                            this.BSRechnungZusaetze.DataMember = OffenePostenVerwaltung.DataSet_VorgangBemerkung;
                        }

                        DataSet DataSet = this.GetDataSet(DataSetKey);
                        // The customer extras come from the TPersonFremdZusaetze table of the same
                        // data set, bound directly with no member.
                        DataTable KundeZusaetze = DataSet.Tables["TPersonFremdZusaetze"];
                        if (this.BSKundeZusaetze == null)
                        {
                            this.BSKundeZusaetze = new OKBindingSource(KundeZusaetze, string.Empty);
                        }  
                        else
                        {
                            this.BSKundeZusaetze.DataSource = KundeZusaetze; 
                            // Any DataMember is cleared, because the source must show the table
                            // itself.
                            if (this.BSKundeZusaetze.DataMember != null)
                            {
                                this.BSKundeZusaetze.DataMember = null;
                            }
                        }
                        //data changed event 
                        this.TxtDetailDetailBemAuftrag.TextChanged -= new EventHandler(this.TxtDetailDetailBemAuftrag_TextChanged);
                        // Guarded the same way as CurrentItemChanged against double subscription.
                        this.TxtDetailDetailBemAuftrag.TextChanged += new EventHandler(this.TxtDetailDetailBemAuftrag_TextChanged);

                        //Binds all to the field [Bemerkung]
                        this.AuftragBemerkung = new Binding("Text", this.BSRechnungZusaetze,"Bemerkung", false, DataSourceUpdateMode.OnValidation, string.Empty);
                        // Both remarks write back only on validation, and a null value shows as an
                        // empty string.
                        this.KundeBemerkung = new Binding("Text", this.BSKundeZusaetze, "Bemerkung", false, DataSourceUpdateMode.OnValidation, string.Empty);

                        #region DataSource "Bewertung"
                        // The rating combobox lists the fixed-choice table, showing Bezeichnung
                        // and using its primary key as the value.
                        var MBewertungen = new TPersonBewertung_FixedChoice();
                        this.Bewertung.DataSource = this.GetDataSet(DataSetKey).Tables[MBewertungen.Name];
                        this.Bewertung.DisplayMember = "Bezeichnung";
                        this.Bewertung.ValueMember = MBewertungen.PrimaryKey;
                        #endregion

                        // The selected rating is written back as soon as it changes, and a null in
                        // the source shows as rating key 1.
                        this.KundeBewertung = new Binding("SelectedValue", this.BSKundeZusaetze, MBewertungen.PrimaryKey, false, DataSourceUpdateMode.OnPropertyChanged, 1);

                        this.TxtDetailDetailBemAuftrag.DataBindings.Add(this.AuftragBemerkung);
                        this.TxtDetailDetailBemKunde.DataBindings.Add(this.KundeBemerkung);
                        this.Bewertung.DataBindings.Add(this.KundeBewertung);

                        // All three bindings share the one Parse handler, which writes the parsed
                        // value into the current row itself; remove-then-add prevents doubled
                        // calls.
                        this.AuftragBemerkung.Parse -= new ConvertEventHandler(this.KundeBemerkung_Parse);
                        this.KundeBemerkung.Parse -= new ConvertEventHandler(this.KundeBemerkung_Parse);
                        this.KundeBewertung.Parse -= new ConvertEventHandler(this.KundeBemerkung_Parse);
                        this.AuftragBemerkung.Parse += new ConvertEventHandler(this.KundeBemerkung_Parse);
                        this.KundeBemerkung.Parse += new ConvertEventHandler(this.KundeBemerkung_Parse);
                        this.KundeBewertung.Parse += new ConvertEventHandler(this.KundeBemerkung_Parse);

                        // Calculations on the main grid source are attached here and detached in
                        // UnbindForReninitialization.
                        this.BindCalculation(this.DGVMainOffenePosten.DataSource);

                    }
                    break;
            }

            // These hooks are set up for every data set key, again removed before being added so
            // repeated initialisation does not stack them.
            this.DGVMainOffenePosten.CurrentCellDirtyStateChanged -= base.SetIsDirty;
            this.DGVMainOffenePosten.CurrentCellDirtyStateChanged += base.SetIsDirty;
            this.TxtDetailDetailBemAuftrag.TextChanged -= base.SetIsDirty;
            this.TxtDetailDetailBemAuftrag.TextChanged += base.SetIsDirty;
            this.TxtDetailDetailBemKunde.TextChanged -= base.SetIsDirty;
            this.TxtDetailDetailBemKunde.TextChanged += base.SetIsDirty;
            this.Bewertung.SelectedIndexChanged -= base.SetIsDirty;
            this.Bewertung.SelectedIndexChanged += base.SetIsDirty;

            // Cleared last, because building the bindings above can raise change events that mark
            // the form dirty.
            this.IsDirty = false;
            return result;
        }

        /// <summary>
        /// Makes sure the order-extras source has a current row before the typed text is written
        /// back.
        /// </summary>
        private void TxtDetailDetailBemAuftrag_TextChanged(object sender, EventArgs e)
        {
             Binding Binding = this.AuftragBemerkung;
             OKBindingSource OkSource = (OKBindingSource)Binding.DataSource;
             // With no remark row for the current order, typing creates one, and position 0 then
             // points the binding at it.
             if (OkSource.Count==0)
             {
                 ( (DataView)OkSource.List).AddNew();
             }
             if (OkSource.Position==-1)
             {
                 OkSource.Position = 0;

             }
        }

        /// <summary>
        /// Writes a value parsed from a control into the current row of the binding's source.
        /// </summary>
        private void KundeBemerkung_Parse(object sender, ConvertEventArgs e)
        {
            Binding Binding = (Binding)sender;
            OKBindingSource OkSource = (OKBindingSource)Binding.DataSource;
            DataRowView Row = (DataRowView)OkSource.Current;

            // Only a changed value is written, so refocusing a control does not produce an edit or
            // a new timestamp. For example, "abc" replaced by "abc" does nothing.
            if (!Object.Equals(Row[Binding.BindingMemberInfo.BindingField], e.Value))
            {
                Row.BeginEdit();
                Row[Binding.BindingMemberInfo.BindingField] = e.Value;
                // If setting TouchDate throws, the parent row, reached through the relation named
                // by the source's DataMember, gets its Änderungsdatum column set instead.
                try{Row["TouchDate"]=DateTime.Now;}catch
                {                        
                    DataRow ParentRow = Row.Row.GetParentRow(OkSource.DataMember);
                    ParentRow[(DataColumnParser.FindColumn("Änderungsdatum", ParentRow.Table))] = DateTime.Now;
                }
                // The edit is committed here, so the row is already changed when the binding goes
                // on.
                Row.EndEdit();
            }
        }
       
        /// <summary>
        /// Undoes the open-items part of FinishInitDefault before a data set is reloaded, then lets
        /// the base class unbind.
        /// </summary>
        protected override bool UnbindForReninitialization(string DataSetKey)
        {
            switch (DataSetKey)
            {
                case DataSetKey_OffenePosten:
                    if (this.KundeBemerkung != null)
                    {
                        this.KundeBemerkung.Parse -= new ConvertEventHandler(this.KundeBemerkung_Parse);
                        this.TxtDetailDetailBemKunde.DataBindings.Remove(this.KundeBemerkung);
                    }
                    if (this.KundeBewertung != null)
                    {
                        this.KundeBewertung.Parse -= new ConvertEventHandler(this.KundeBemerkung_Parse);
                        this.Bewertung.DataBindings.Remove( this.KundeBewertung);
                    }
                    if (this.AuftragBemerkung != null)
                    {
                        this.AuftragBemerkung.Parse -= new ConvertEventHandler(this.KundeBemerkung_Parse);
                        this.TxtDetailDetailBemAuftrag.DataBindings.Remove(this.AuftragBemerkung);
                    }
                    if (this.DGVMainOffenePosten.DataSource != null)
                    {
                        //remove handlers for CurrentItemChange
                        this.DGVMainOffenePosten.DataSource.CurrentItemChanged -= new EventHandler(this.OffenePostenDataSource_CurrentItemChanged);
                    }
                    // Both fields are cleared together whenever either is set.
                    if (this.Relation_Mahnstufe != null || this.Col_Mahnstufe != null)
                    {
                        this.Relation_Mahnstufe = null;
                        this.Col_Mahnstufe=null;
                    }
                    this.TxtDetailDetailBemAuftrag.TextChanged -= new EventHandler(this.TxtDetailDetailBemAuftrag_TextChanged);
                    // Detaches what BindCalculation attached to the same grid source.
                    this.UnbindCalculation(this.DGVMainOffenePosten.DataSource);
                    break;
            }
            return base.UnbindForReninitialization(DataSetKey);
        }

        #endregion Abstract & Virtual Overrides

        #region Eigene Methoden

        /// <summary>
        /// Follows the main grid. It moves the customer-extras source to the row whose PersonID
        /// matches the current item's Person(Fremd) column and enables the customer controls.
        /// </summary>
        private void OffenePostenDataSource_CurrentItemChanged(object sender, EventArgs e)
        {            
            OKBindingSource SourceZ = this.KundeBemerkung.DataSource as OKBindingSource;
            if (SourceZ != null)
            {
                DataRowView Row =  this.DGVMainOffenePosten.DataSource.Current as DataRowView;                
                
                if(Row!=null)
                {
                    // Repositioning the source can raise change events that call SetIsDirty, so
                    // the flag is saved here and restored afterwards.
                    bool isDirty = base.IsDirty;  
                    object PersonID = Row.Row[DataColumnParser.FindColumn("Person(Fremd)", Row.Row.Table)];
                    // Find yields the index of the first matching row, and that index becomes the
                    // current position.
                    SourceZ.Position = SourceZ.Find("PersonID", PersonID);
                    this.TxtDetailDetailBemKunde.Enabled=true;
                    this.Bewertung.Enabled=true;

                    base.IsDirty=isDirty;
                    return;
                }
            }
            // Without a current open item, the customer source is left with no position, and the
            // customer remark and rating are disabled.
            SourceZ.Position = -1;
            this.TxtDetailDetailBemKunde.Enabled = false;
            this.Bewertung.Enabled = false;
        }

        /// <summary>
        /// Applying a preselection rebuilds the filtered data set manager, which reloads the data.
        /// </summary>
        private void OkPreselectBarMaster_ApplyPreselect(object sender, EventArgs e)
        {
            this.InitFilteredDataSetManager();
        }

        /// <summary>
        /// The first sort provider's header takes the name of the page being selected.
        /// </summary>
        private void OkNavigatorContent_Selecting(object sender, KryptonPageCancelEventArgs e)
        {
            this.DGVMainOffenePosten.SortInfoProviders[0].HeaderText = e.Item.Name;            
        }

        /// <summary>
        /// The filtered configuration shows only OK, Cancel and Print. Every other configuration
        /// also shows Sort and Filter, and the tab order follows the button order.
        /// </summary>
        protected override void InitializeNavigation()
        {
            if (this.ConfigIdF == "Gefiltert")
            {
                this.InitializeNavigation(this.OkPanelButtonBar, this.OkButtonOK, this.OkButtonCancel, null, null, this.OkButtonPrintSplit);
                this.OkButtonOK.TabIndex = 0;
                this.OkButtonCancel.TabIndex = 1;
                this.OkButtonPrintSplit.TabIndex = 2;
            }
            else
            {
                this.InitializeNavigation(this.OkPanelButtonBar, this.OkButtonOK, this.OkButtonCancel, null, null, this.OkButtonPrintSplit, null, this.OkButtonSortSplit, this.OkButtonFilterSplit);
                this.OkButtonOK.TabIndex = 0;
                this.OkButtonCancel.TabIndex = 1;
                this.OkButtonPrintSplit.TabIndex = 2;
                this.OkButtonSortSplit.TabIndex = 3;
                this.OkButtonFilterSplit.TabIndex = 4;
            }
            
        }
        #endregion Eigene Methoden

    }
}
