/*
 * Defines the code-behind of a master-detail article management form that is registered in the
 * menu three times, once each for single articles, free texts and article combinations; the three
 * attributes differ only in scope key, page label, description, menu text and the KIT0/KIT1/KIT2
 * code. The constructor builds the designer controls, applies the grid appearances and attaches
 * event handlers to the grids, navigators, split buttons and commands. When the "Artikel" data set
 * is first fetched, GetDataSet resolves display columns from four typed tables and caches them in
 * fields. FinishInitDefault attaches the on-demand detail handler to the master grid's
 * BindingSource and UnbindForReninitialization detaches it, so the two must stay paired across
 * reinitialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Artikel
{
    [ IxvoTia.Wo5.Constants.MenuListedPluginExtAttribute(
          "KIT"
        , "ArtikelVerwaltung"
        , "Allgemein+Einzelartikel"
        , "Artikel"
        , "Einzelartikel"
        , "Verwalten Sie Ihre Artikel."
        , "#A10038"
        , MenuCategorys.Artikel
        , "Artikel (verwalten)"
        , "KIT0.0000"
        , StandardScopes.Allgemein
        , IxvoTia.OfficeKit.UserAccessRights.Right.Right__DROP
        , ""
        )
    ]
    [ IxvoTia.Wo5.Constants.MenuListedPluginExtAttribute(
          "KIT"
        , "ArtikelVerwaltung"
        , "Allgemein+Freitext"
        , "Artikel"
        , "Freitext"
        , "Verwalten Sie Ihre Artikelfreitexte."
        , "#A10038"
        , MenuCategorys.Artikel
        , "Artikelfreitexte (verwalten)"
        , "KIT1.0000"
        , StandardScopes.Allgemein
        , IxvoTia.OfficeKit.UserAccessRights.Right.Right__DROP
        , ""
        )
    ]
    [ IxvoTia.Wo5.Constants.MenuListedPluginExtAttribute(
          "KIT"
        , "ArtikelVerwaltung"
        , "Allgemein+Artikelkombination"
        , "Artikel"
        , "Artikelkombination"
        , "Verwalten Sie Ihre Artikelkombinationen."
        , "#A10038"
        , MenuCategorys.Artikel
        , "Artikelkombinationen (verwalten)"
        , "KIT2.0000"
        , StandardScopes.Allgemein
        , IxvoTia.OfficeKit.UserAccessRights.Right.Right__DROP
        , ""
        )
    ]
    /// <summary/>
    public sealed partial class ArtikelVerwaltung : Wo5MasterDetailFiltered
    {
		#region private - constants

        /// <summary>
        /// Composite format with four placeholders: the first is followed by a dot and the other
        /// three are concatenated, so ("KIT", "A", "B", "C") yields "KIT.ABC".
        /// </summary>
        private const string CreationIdFormat						= "{0}.{1}{2}{3}";

        /// <summary>
        /// Company part and plugin part joined by a dot, the same shape as the first part of
        /// CreationIdFormat.
        /// </summary>
        private const string CompanyID_PluginID_Vorgang				= "KIT.VorgangDiskret";

        /// <summary>
        /// Print category values pair with the PrintDisplay_ constants below by suffix; categories
        /// stay ASCII and abbreviate the "enthalten" entries, while the display texts carry umlauts
        /// and full phrases.
        /// </summary>
        private const string PrintCategory_Etiketten				= "Etiketten";
        private const string PrintCategory_Artikel					= "Artikel";
        private const string PrintCategory_Preise					= "Preise";
        private const string PrintCategory_Bestaende				= "Bestaende";
        private const string PrintCategory_Freitext					= "Freitext";
        private const string PrintCategory_Artikelkombination		= "Artikelkombination";
        private const string PrintCategory_EnthalteneArtikel		= "enthArtikel";
        private const string PrintCategory_EnthalteneFreitexte		= "enthFreitexte";
        private const string PrintCategory_EnthalteneArtikelkombinationen		= "enthArtikelkombis";
        private const string PrintCategory_ArtikelMitAllenPreisen	= "ArtikelMitAllenPreisen";

        private const string PrintDisplay_Etiketten					= "Etiketten";
        private const string PrintDisplay_Artikel					= "Artikel";
        private const string PrintDisplay_Preise					= "Preise";
        private const string PrintDisplay_Bestaende					= "Bestände";
        private const string PrintDisplay_Freitext					= "Freitext";
        private const string PrintDisplay_Artikelkombination		= "Artikelkombination";
        private const string PrintDisplay_EnthalteneArtikel			= "In Vorgängen enthaltene Artikel";
        private const string PrintDisplay_EnthalteneFreitexte		= "In Vorgängen enthaltene Freitexte";
        private const string PrintDisplay_EnthalteneArtikelkombinationen = "In Vorgängen enthaltene Artikelkombinationen";
        private const string PrintDisplay_ArtikelMitAllenPreisen	= "Artikel mit allen Preisen";

        /// <summary>
        /// cPreisgruppe is also the mapping key GetDataSet uses to resolve Col_Preisgruppe from the
        /// sales price table.
        /// </summary>
        private const string cEinzelpreise_Netto					= "Einzelpreise_Netto";
        private const string cPreisgruppe							= "Preisgruppe";

        /// <summary>
        /// Each value equals the name of one detail page field declared in the designer region, for
        /// example PageDetailAuswahlArtikel.
        /// </summary>
        private const string PageName_DetailDetails					= "PageDetailDetails";
        private const string PageName_DetailFreitext				= "PageDetailFreitext";
        private const string PageName_DetailEnthaltenIn				= "PageDetailEnthaltenIn";
        private const string PageName_DetailAuswertung				= "PageDetailAuswertung";
        private const string PageName_DetailAuswahlArtikel			= "PageDetailAuswahlArtikel";

        private const string Col_ColumnName_VorgangID				= "VorgangID";

        private const string FieldName_VorgangTyp_FixedChoiceID		= "VorgangTyp_FixedChoiceID";

        /// <summary>
        /// DataSetKey_Artikel is the only key GetDataSet, FinishInitDefault and
        /// UnbindForReninitialization act on; every other key falls through to the base behaviour
        /// unchanged.
        /// </summary>
        private const string DataSetKey_Artikel						= "Artikel";
        private const string DataSetKey_ArtikelMitAllenPreisen		= "ArtikelMitAllenPreisen";
        private const string DataSet_ArtikelMain					= "TArtikel";
        private const string DataSetKey_ArtikelEnthaltenIn			= "ArtikelIn";
        private const string DataSetKey_ArtikelEinerArtikelkombination = "ArtikelnKombi";
        private const string DataSetKey_ArtikelBatch				= "ArtikelBatch";
        private const string DataSet_ArtikelPreisVKDetails			= "TArtikel_TArtikelPreisVK";
        private const string DataSet_ArtikelEinkauf					= "TArtikel_TArtikelEinkauf";


        /// <summary>
        /// These values match the page label argument of the three menu attributes
        /// ("Einzelartikel", "Freitext", "Artikelkombination").
        /// </summary>
        private const string PageName_Artikel						= "Einzelartikel";
        private const string PageName_Freitext						= "Freitext";
        private const string PageName_ArtikelAuswahlKopf			= "Artikelkombination";

        /// <summary>
        /// Filter expression on the article type; with a fixed-choice ID of 2 in {0} it becomes
        /// "[ArtikelTyp_FixedChoiceID] = 2".
        /// </summary>
        private const string PageConditionFormat					= "[ArtikelTyp_FixedChoiceID] = {0}";
		#endregion

        #region private - variables

        /// <summary>
        /// Static, so one regex instance is shared by every form instance.
        /// </summary>
        private static System.Text.RegularExpressions.Regex rgxLines = new IxvoTia.RegularExpression.FindLineBreakesParser();
        private string[] sLines;

        private string sqlSelect = string.Empty;

        #region "Liste"

        /// <summary>
        /// Table and Mapping are scratch fields: GetDataSet overwrites them table by table, so
        /// after it runs they hold the group assignment table and its mapping.
        /// </summary>
        private IDbAccessHelpers dbAH;
        private DataTable dt;
        private DataTable Table;
        private DataColumnParser.ColumnMappingDictionary Mapping;

        /// <summary>
        /// These three column names are static fields rather than constants, so their values are
        /// shared by all instances.
        /// </summary>
        private static string						Col_ColumnName_ArtikelID					= "ArtikelID";
        private static string						Col_ColumnName_PersonID						= "PersonID";
        private static string						Col_ColumnName_ArtikelGruppe_FixedChoiceID	= "ArtikelGruppe_FixedChoiceID";
        /// <summary>
        /// The DataColumn fields stay null until GetDataSet handles the "Artikel" key;
        /// Col_ArtikelNummer being null is the signal that the resolution has not happened yet.
        /// </summary>
        private DataColumn							Col_ArtikelNummer;
        private DataColumn							Col_Bezeichnung;
        private DataColumn							Col_Nachkommastellen;
        private DataColumn							Col_LArtikelNummer;
        private DataColumn							Col_LPersonID;
        private DataColumn							Col_NettoEK;
        private DataColumn							Col_Marge;
        private DataColumn							Col_LAnrede;
        private DataColumn							Col_LTitel;
        private DataColumn							Col_LVorname;
        private DataColumn							Col_LNachname;
        private DataColumn							Col_LFirma;
        private DataColumn							Col_LZusatz1;
        private DataColumn							Col_LZusatz2;
        private DataColumn							Col_LLand;
        private DataColumn							Col_LPLZ;
        private DataColumn							Col_LStrasse;
        private DataColumn							Col_LOrt;
        private DataColumn							Col_NettoVK; 
        private DataColumn							Col_BruttoVK;
        private DataColumn							Col_Preisgruppe;
        private DataColumn							Col_EANCode;
        private DataColumn							Col_Matchcode;
        private DataColumn							Col_Gewicht;
        private DataColumn							Col_Breite;
        private DataColumn							Col_Hoehe;
        private DataColumn							Col_Tiefe;
        private DataColumn							Col_GBezeichnung;
        private DataColumn							Col_GVisible;

        #endregion

        #region Menü
        private OKToolStripMenuItem MenuItem_DetailPreis;
        private OKToolStripMenuItem MenuItem_DetailVorgaenge;
        private OKToolStripMenuItem MenuItem_DetailAuswahlArtikel;
        private OKToolStripMenuItem MenuItem_DetailFreitextText;
        #endregion

        private ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();

        #region private - Strings

        /// <summary>
        /// Physical table names; TableName_ArtikelSetDetail also qualifies the ArtikelID_Kopf field
        /// below.
        /// </summary>
        private static string TableName_Artikel						= "TArtikel";
        private static string TableName_ArtikelSetDetail			= "TArtikelSetDetail";
        private static string TableName_ArtikelPreisVK				= "TArtikelPreisVK";
        private static string TableName_ArtikelEinkauf				= "TArtikelEinkauf";
        private static string TableName_ArtikelGruppenZuordnung		= "TArtikelGruppenZuordnung";

        private string StartPageMaster								= string.Empty;

        private bool IsRefreshing									= false;
        private bool Helper											= false;
        #endregion

        private System.Text.StringBuilder sB					= new System.Text.StringBuilder();
        private System.Text.StringBuilder sBTemp				= new System.Text.StringBuilder();
        private string[] s;
        private DataRow[] Rows;
        #endregion

        #region  Artikelkombination

        private LITERAL<int> ArtikelIDMaster;
        private SqlConditionObject<bool> ArtikelIDMaster_Gleich_ArtikelID_Kopf;

        /// <summary>
        /// Static field reference to the head article ID column of the set detail table, built once
        /// and shared by all instances.
        /// </summary>
        private static FULLYQUALIFIEDFIELD<int> ArtikelID_Kopf = new FULLYQUALIFIEDFIELD<int>(
              TableName_ArtikelSetDetail
            , IxvoTia.OfficeKit.DataBase.DataTableTyping.TArtikelSetDetail.Col_ColumnName_ArtikelID_Kopf
            );


        /// <summary>
        /// Static ascending sort on IndexID, shared by all instances.
        /// </summary>
        private static SORT ArtikelEinerArtikelkombination = new SORT(
            new ASC<object>(new COLUMN("IndexID"))
        );
        private IxvoTia.OfficeKit.Plugin.DbManager.ISession _SessionArtikelEinerArtikelkombination;
        #endregion

        private bool _MainCall;

        private Local_CallType_Print PrintContext;

        #region Designer

        private System.ComponentModel.IContainer components;
        private OKGrid DGVMainArtikel;
        private OKNavigator OkNavigatorDetail;
        private OKGrid DGVDetailEnthaltenIn;
        private OKGrid DGVDetailArtikelAuswahl;
        private System.Windows.Forms.TableLayoutPanel LPDetail;
        private OKHeader HDetailEinkauf;
        private OKRichTextBox RtfDetailEinkauf;
        private OKHeader HDetailZusaetze;
        private OKHeader HDetailVerkauf;
        private OKRichTextBox RtfDetailZusaetze;
        private OKRichTextBox RtfDetailBeschreibung;
        private OKHeader HDetailBeschreibung;
        private System.Windows.Forms.TableLayoutPanel LPText;
        private OKRichTextBox RtfDetailTextBeschreibung;
        private OKHeader HDetailTextBeschreibung;
        private OKRichTextBox RtfDetailTextZusaetze;
        private OKHeader HDetailTextZusaetze;
        private OKRichTextBox RtfDetailVerkauf;
        private OKCommand CmdPrintDetail;
        private OKContextMenu ContextMenuDetail;
        private OKGroup OkDetailButtonBar;
        private System.Windows.Forms.Label BtnDetailsInfo;
        private OKButton BtnPrintDetail;
        private OKButton BtnEditDetail;
        private OKCommand CmdEditDetail;
        private OKButton BtnGemeinsam;
        private OKPage PageDetailEnthaltenIn;
        private OKPage PageDetailDetails;
        private OKPage PageDetailAuswahlArtikel;
        private OKPage PageDetailFreitext;
        private OKPage PageDetailAuswertung;

        #endregion

        /// <summary>
        /// Maps a page key to a detail page object; it starts empty.
        /// </summary>
        private Dictionary<string, KryptonPage> PageKeyToActualDetailPage = new Dictionary<string, KryptonPage>();
        /// <summary>
        /// Dedicated object to lock on for print operations.
        /// </summary>
        private object PrintLock = new object();


        /// <summary/>
        public ArtikelVerwaltung()
        {
            // Layout is suspended around InitializeComponent so the designer controls are not laid
            // out once per added control; ResumeLayout(false) then resumes without forcing an
            // immediate layout pass.
            this.SuspendLayout();

            this.InitializeComponent();
            // Set after InitializeComponent, so DPI scaling at a 96 DPI baseline overrides
            // whatever scaling the designer code assigned.
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            this.ResumeLayout(false);

            // The ampersand makes "A" the mnemonic key of the main tab menu text.
            this.TabPagesMainMenuText = "&Artikeltypen";

            AttachContextInfos();

            // The master grid is read-only; the detail grids get the read-only detail appearance.
            this.SetGridLayout(
                this.DGVMainArtikel,
                Wo5MainWindow.GridAppearance.MasterReadOnly
                );

            this.SetGridLayout(
                DGVDetailEnthaltenIn,
                Wo5MainWindow.GridAppearance.DetailReadOnly);
            // Assigned after SetGridLayout, so row headers stay visible whatever the appearance
            // set.
            this.DGVDetailEnthaltenIn.RowHeadersVisible = true;





            this.SetGridLayout(
                DGVDetailArtikelAuswahl,
                Wo5MainWindow.GridAppearance.DetailReadOnly);
            // The article selection grid also shows row headers and is put into non-sortable mode.
            this.DGVDetailArtikelAuswahl.RowHeadersVisible = true;
            this.DGVDetailArtikelAuswahl.NonSortableMode = true;
            // Selected and SelectedPageChanged on the detail navigator, and cancelable Selecting
            // plus SelectedPageChanged on the content navigator, are all attached here once per
            // instance.
            this.OkNavigatorDetail.Selected += new EventHandler<KryptonPageEventArgs>(OkNavigatorDetail_Selected);
            this.OkNavigatorDetail.SelectedPageChanged += new EventHandler(OkNavigatorDetail_SelectedPageChanged);
            this.OkNavigatorContent.Selecting += new EventHandler<KryptonPageCancelEventArgs>(OkNavigatorContent_Selecting);
            this.OkNavigatorContent.SelectedPageChanged += new EventHandler(OkNavigatorContent_SelectedPageChanged);

            // The New split button reacts both to gaining focus and to opening its drop-down,
            // which receives the menu position in its arguments.
            this.OkButtonNewSplit.GotFocus += new EventHandler(OkButtonNewSplit_GotFocus);
            this.OkButtonNewSplit.DropDown += new EventHandler<ContextPositionMenuArgs>(OkButtonNewSplit_DropDown);
            // Double-click, key and mouse-down on the master grid are attached here; the
            // double-click on the EnthaltenIn detail grid is attached below.
            this.DGVMainArtikel.CellDoubleClick += new DataGridViewCellEventHandler(DGVMainArtikel_CellDoubleClick);
            this.DGVMainArtikel.KeyDown += new KeyEventHandler(DGVMainArtikel_KeyDown);
            this.DGVMainArtikel.MouseDown += new MouseEventHandler(DGVMainArtikel_MouseDown);


            // The print and edit commands for the detail area are bound through their Execute
            // events, not through button clicks.
            this.CmdPrintDetail.Execute += new EventHandler(CmdPrintDetail_Execute);
            this.CmdEditDetail.Execute += new EventHandler(CmdEditDetail_Execute);
            this.DGVDetailEnthaltenIn.CellDoubleClick += new DataGridViewCellEventHandler(DGVDetailEnthaltenIn_CellDoubleClick);

            // The Print split button is wired the same way as the New split button: focus plus
            // positioned drop-down.
            this.OkButtonPrintSplit.GotFocus += new EventHandler(OkButtonPrintSplit_GotFocus);
            this.OkButtonPrintSplit.DropDown += new EventHandler<ContextPositionMenuArgs>(OkButtonPrintSplit_DropDown);

            //kein übliche Abstand um Detailliste
            this.OkNavigatorDetail.StateNormal.Back.Color1 = Wo5Colors.DetailAreaMarginColor;
            this.OkSplitContainerMasterDetail.Panel2.StateNormal.Color1 = Wo5Colors.DetailAreaMarginColor;

            // The detail navigator's size changes are observed after its background colour has
            // been set.
            this.OkNavigatorDetail.SizeChanged += new EventHandler(OkNavigatorDetail_SizeChanged);

            // The info label uses the shared description text colour.
            BtnDetailsInfo.ForeColor = Wo5Colors.DescriptionLableForeColor;

            // Artikel zusammenfassen 
            BtnGemeinsam.Enabled = true;
            // BtnGemeinsam is explicitly enabled before its Click handler is attached.
            BtnGemeinsam.Click += new EventHandler(BtnGemeinsam_Click);

		}




        /// <summary/>
        protected override DataSet GetDataSet(string DataSetKey)
        {
            // The base implementation supplies the data set; a null result is returned unchanged
            // and nothing is resolved.
            var ds = base.GetDataSet(DataSetKey);

            if (null != ds)
            {
                switch (DataSetKey)
                {
                    case DataSetKey_Artikel:
                        // Runs only on the first fetch: once Col_ArtikelNummer is assigned, later
                        // calls skip the whole block and keep the cached columns.
                        if (null == Col_ArtikelNummer)
                        {
                            // The mapping dictionary is keyed by display-style names such as
                            // "Höhe" or "Netto VK", not by database column names.
                            this.Table = ds.Tables[new TArtikel().Name];
                            this.Mapping = DataColumnParser.GetMappingDictionary(this.Table);
                            this.Col_ArtikelNummer		= Mapping["Nummer"];
                            this.Col_Bezeichnung		= Mapping["Bezeichnung"];
                            this.Col_Nachkommastellen	= Mapping["Nachkommastellen"];
                            this.Col_EANCode			= Mapping["EANCode"];
                            this.Col_Matchcode			= Mapping["Matchcode"];
                            this.Col_Gewicht			= Mapping["Gewicht"];
                            this.Col_Breite				= Mapping["Breite"];
                            this.Col_Hoehe				= Mapping["Höhe"];
                            this.Col_Tiefe				= Mapping["Tiefe"];

                            // "Nummer" is looked up again here, but in the purchase table's
                            // mapping, so Col_LArtikelNummer is a different column from
                            // Col_ArtikelNummer.
                            this.Table = ds.Tables[new TArtikelEinkauf().Name];
                            this.Mapping = DataColumnParser.GetMappingDictionary(this.Table);
                            this.Col_LArtikelNummer		= Mapping["Nummer"];
                            this.Col_LPersonID			= Mapping["Person"];
                            this.Col_NettoEK			= Mapping["Netto"];
                            this.Col_Marge				= Mapping["Marge"];
                            this.Col_LAnrede			= Mapping["Anrede"];
                            this.Col_LTitel				= Mapping["Titel"];
                            this.Col_LVorname			= Mapping["Vorname"];
                            this.Col_LNachname			= Mapping["Nachname"];
                            this.Col_LFirma				= Mapping["Firma"];
                            this.Col_LZusatz1			= Mapping["Zusatz1"];
                            this.Col_LZusatz2			= Mapping["Zusatz2"];
                            this.Col_LLand				= Mapping["Land"];
                            this.Col_LPLZ				= Mapping["PLZ"];
                            this.Col_LStrasse			= Mapping["Strasse"];
                            this.Col_LOrt				= Mapping["Ort"];

                            // The sales price table supplies the price group and both the net and
                            // gross selling price columns.
                            this.Table = ds.Tables[new TArtikelPreisVK().Name];
                            this.Mapping = DataColumnParser.GetMappingDictionary(this.Table);
                            this.Col_Preisgruppe		= Mapping[cPreisgruppe];
                            this.Col_NettoVK			= Mapping["Netto VK"];
                            this.Col_BruttoVK			= Mapping["Brutto VK"];

                            // The group assignment table is resolved last, which is why Table and
                            // Mapping end up pointing at it.
                            this.Table = ds.Tables[new TArtikelGruppenZuordnung().Name];
                            this.Mapping = DataColumnParser.GetMappingDictionary(this.Table);
                            this.Col_GBezeichnung		= Mapping["Bezeichnung"];
                            this.Col_GVisible			= Mapping["Visible"];
                        }
                        break;
                    
                }
            }
            // The same data set from the base is returned, whether or not columns were resolved.
            return ds;
        }



        /// <summary/>
        protected override void OnContextInformation(object sender, OKInfoEventArgs e)
        {
            base.OnContextInformation(sender, e);
        }

        /// <summary>
        /// Wird aufgerufen um den Detailbereich einzurichten.
        /// </summary>
        protected override bool FinishInitDefault(string DataSetKey, bool IsDataSetOnDemand)
        {
            // The base setup runs first and its result is passed back unchanged.
            var res = base.FinishInitDefault(DataSetKey, IsDataSetOnDemand);

            switch (DataSetKey)
            {
                case DataSetKey_Artikel:
                    // The DataSource is cast to BindingSource directly, so any other kind of
                    // source throws InvalidCastException here.
                    if (null != this.DGVMainArtikel.DataSource)
                    {
                        // sicher gehen, dass nicht doppelt registriert wird.
                        ((BindingSource)this.DGVMainArtikel.DataSource).CurrentItemChanged -= this.UpdateOnDemandDetailDataHandler;
                        ((BindingSource)this.DGVMainArtikel.DataSource).CurrentItemChanged += this.UpdateOnDemandDetailDataHandler;
                    }
                    break;
                
            }

            return res;
        }




        /// <summary/>
        protected override bool UnbindForReninitialization(string DataSetKey)
        {
            // The handler is detached before the base unbinds, so a following FinishInitDefault
            // attaches it again exactly once.
            switch (DataSetKey)
            {
                case DataSetKey_Artikel:
                    if (null != this.DGVMainArtikel.DataSource)
                    {
                        ((BindingSource)this.DGVMainArtikel.DataSource).CurrentItemChanged -= this.UpdateOnDemandDetailDataHandler;
                    }
                    break;

            }

            // The base result decides the return value.
            return base.UnbindForReninitialization(DataSetKey);
        }

    }
}
