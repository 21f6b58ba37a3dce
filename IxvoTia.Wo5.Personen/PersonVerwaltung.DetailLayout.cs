/*
 * Registers the person-management plugin's menu entries, lays out the detail tabs according to the
 * user's rights, and wires the on-demand loading of detail data. Each AdjustLayout method either
 * stretches a tab's grid above the footer panel or replaces the grid with a notice label when the
 * user lacks the right for that scope. The navigation overrides remember, for each master page,
 * which detail tab was last shown. They suspend detail selection while the page switches, then
 * restore that tab and reload its data once the page is shown. InitOnDemandDetailDataHandler maps
 * master pages to grids and detail pages to the person ID column. RefreshOnDemandDetailData sends
 * a detail tab name to its refresh methods, and the two data-set overrides describe how each set
 * loads and where its filter configuration is stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Personen
{
    // Eight menu attributes attach this one class to several menu commands. Each pairs a
    // PluginMainMenuIdCommand and a SectionItemID with a scope and a required right, so the same
    // form opens for own accounts, other accounts, customers, and the article lookups from the
    // article and dunning menus. Entries with an empty title rely on their section text alone.
    [MenuListedPluginExt("KIT",//CompanyId
                     nameof(PersonVerwaltung),//PluginId
                     "Allgemein+EigeneKonten",//PluginMainMenuIdCommand
                     "Adressen",//category
                     "Eigene Konten",//title
                     "Verwalten Sie ihre Kunden, Lieferanten und Vertreter.",//desc
                     "#00A169",//circleColor
                     MenuCategorys.Personen,//Id in MenuPluginCategorys
                     "Eigene Konten (verwalten)",//section
                     "KIT5.0000",//SectionItemID
                     StandardScopes.PersonenMitAdresse,//Scope
                     UserAccessRights.Right.ExecuteAccess,//RequiredAccessRight
                     "")]//IconBase64Img        

    [MenuListedPluginExt("KIT",//CompanyId
                     nameof(PersonVerwaltung),//PluginId
                     "Allgemein+Kunde",//PluginMainMenuIdCommand
                     "Adressen",//category
                     "Kunden",//title
                     "Verwalten Sie ihre Kunden, Lieferanten und Vertreter.",//desc
                     "#00A169",//circleColor
                     MenuCategorys.Personen,//Id in MenuPluginCategorys
                     "Adressen (verwalten)",//section
                     "KIT0.0000",//SectionItemID
                     StandardScopes.PersonenMitAdresse,//Scope
                     UserAccessRights.Right.ReadAccess,//RequiredAccessRight
                     "")]//IconBase64Img        

    [MenuListedPluginExt("KIT",//CompanyId
                     nameof(PersonVerwaltung),//PluginId
                     "Allgemein+ArtikelbezugEinesKundenAusArtikel",//PluginMainMenuIdCommand
                     "Adressen",//category
                     "Kunden",//title
                     "Schlagen Sie nach, welche Artikel ein Kunde bezogen hat.",//desc
                     "#00A169",//circleColor
                     MenuCategorys.Artikel,//Id in MenuPluginCategorys
                     "Artikelbezug eines Kunden (ansehen)",//section
                     "KIT3.0000",//SectionItemID
                     StandardScopes.VerkaufteArtikel,//Scope
                     UserAccessRights.Right.ReadAccess,//RequiredAccessRight
                     "")]//IconBase64Img        

    [MenuListedPluginExt("KIT",//CompanyId
                     nameof(PersonVerwaltung),//PluginId
                     "Allgemein+ArtikelEinesLieferantenAusArtikel",//PluginMainMenuIdCommand
                     "Adressen",//category
                     "Lieferanten",//title
                     "Schlagen Sie nach, welche Artikel von welchem Lieferanten sind.",//desc
                     "#00A169",//circleColor
                     MenuCategorys.Artikel,//Id in MenuPluginCategorys
                     "Artikel eines Lieferanten (ansehen)",//section
                     "KIT3.0001",//SectionItemID
                     StandardScopes.ArtikelVonLieferant,//Scope
                     UserAccessRights.Right.ReadAccess,//RequiredAccessRight
                     "")]//IconBase64Img        

    [MenuListedPluginExt("KIT",//CompanyId
                     nameof(PersonVerwaltung),//PluginId
                     "Allgemein+ArtikelbezugEinesKundenAusMahnung",//PluginMainMenuIdCommand
                     "Adressen",//category
                     "",//title
                     "Verwalten Sie ihre Kunden, Lieferanten und Vertreter.",//desc
                     "#00A169",//circleColor
                     MenuCategorys.Buchhaltung,//Id in MenuPluginCategorys
                     "Artikelbezug eines Kunden (ansehen)",//section
                     "KIT4.0001",//SectionItemID
                     StandardScopes.VerkaufteArtikel,//Scope
                     UserAccessRights.Right.ReadAccess,//RequiredAccessRight
                     "")]//IconBase64Img        

    [MenuListedPluginExt("KIT",//CompanyId
                     nameof(PersonVerwaltung),//PluginId
                     "Allgemein+ArtikelEinesLieferantenAusMahnung",//PluginMainMenuIdCommand
                     "Adressen",//category
                     "",//title
                     "Verwalten Sie ihre Kunden, Lieferanten und Vertreter.",//desc
                     "#00A169",//circleColor
                     MenuCategorys.Buchhaltung,//Id in MenuPluginCategorys
                     "Artikel eines Lieferanten (ansehen)",//section
                     "KIT4.0002",//SectionItemID
                     StandardScopes.ArtikelVonLieferant,//Scope
                     UserAccessRights.Right.ReadAccess,//RequiredAccessRight
                     "")]//IconBase64Img        

    [MenuListedPluginExt("KIT",//CompanyId
                     nameof(PersonVerwaltung),//PluginId
                     "Allgemein+EigeneDaten",//PluginMainMenuIdCommand
                     "Adressen",//category
                     "verwalten",//title
                     "Verwalten Sie ihre Kunden, Lieferanten und Vertreter.",//desc
                     "#00A169",//circleColor
                     MenuCategorys.Personen,//Id in MenuPluginCategorys
                     "Anderen eigenen Datensatz wählen",//section
                     "KIT0.0001",//SectionItemID
                     StandardScopes.PersonenMitAdresse,//Scope
                     UserAccessRights.Right.SkipAccess,//RequiredAccessRight
                     "")]//IconBase64Img        

    [MenuListedPluginExt("KIT",//CompanyId
                     nameof(PersonVerwaltung),//PluginId
                     "Allgemein+FremdeKonten",//PluginMainMenuIdCommand
                     "Adressen",//category
                     "Fremde Konten",//title
                     "Verwalten Sie ihre Kunden, Lieferanten und Vertreter.",//desc
                     "#00A169",//circleColor
                     MenuCategorys.Personen,//Id in MenuPluginCategorys
                     "Fremde Konten (verwalten)",//section
                     "KIT5.0001",//SectionItemID
                     StandardScopes.PersonenMitAdresse,//Scope
                     UserAccessRights.Right.ExecuteAccess,//RequiredAccessRight
                     "")]//IconBase64Img        
    public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
    {
        #region Layout Correction, Distortions, Resolution

        // Uses the same pattern as the other AdjustLayout methods, keyed on read access to the
        // scope of a customer's transactions. With the right, the grid sits just below the page's
        // top padding and fills the rest of the page above the footer panel. Without it, a
        // full-page label explains why the grid is empty.
        private void AdjustLayout_PageDetailVorgaenge()
        {
            // Suspending layout batches the moves and resizes below into one pass; the finally
            // block resumes layout even if the rights check throws.
            this.SuspendLayout();
            try
            {
                if (HasUserRight(StandardScopes.VorgaengeEinesKunden, UserAccessRights.Right.ReadAccess))
                {
                    DetailVorgaengeLbl.Visible = false;
                    // Starting at Padding.Top rather than zero keeps the grid clear of the page's
                    // top padding band.
                    DGVDetailVorgaenge.Location = new Point(0, PageDetailVorgaenge.Padding.Top);
                    // The height leaves room for the footer panel and the padding. For example, a
                    // page 500 high with a footer of 40 and top padding 8 gives a grid 452 high.
                    DGVDetailVorgaenge.Height = PageDetailVorgaenge.Height - PanelFuss.Height - PageDetailVorgaenge.Padding.Top;
                    DGVDetailVorgaenge.Width = PageDetailVorgaenge.Width;
                    // Anchoring on all four sides makes the grid grow and shrink with the page
                    // after this one-time sizing.
                    DGVDetailVorgaenge.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                }
                else
                {
                    DetailVorgaengeLbl.Visible = true;
                    // The label fills the whole page, so the notice replaces the grid visually.
                    DetailVorgaengeLbl.Dock = DockStyle.Fill;
                    DetailVorgaengeLbl.Text = "Die Aufträge können mit den aktuellen Benutzerrechten nicht eingesehen werden.";
                    // The grid is collapsed to zero height and the footer panel is hidden, so
                    // nothing related to the hidden data stays visible.
                    DGVDetailVorgaenge.Height = 0;
                    PanelFuss.Visible = false;
                }
            }
            finally
            {
                // ResumeLayout(false) lifts the suspension without forcing an immediate layout
                // pass; the queued changes apply on the next normal layout.
                this.ResumeLayout(false);
            }
        }

        // Follows the same rights-driven layout for the tab of articles offered to a customer,
        // checked against the scope of sold articles.
        private void AdjustLayout_PageDetailArtikel0()
        {
            this.SuspendLayout();
            try
            {
                if (HasUserRight(StandardScopes.VerkaufteArtikel, UserAccessRights.Right.ReadAccess))
                {
                    DetailArtikel0Lbl.Visible = false;
                    DGVDetailArtikel0.Location = new Point(0, PageDetailArtikel0.Padding.Top);
                    DGVDetailArtikel0.Height = PageDetailArtikel0.Height - PanelFuss.Height - PageDetailArtikel0.Padding.Top;
                    DGVDetailArtikel0.Width = PageDetailArtikel0.Width;
                    DGVDetailArtikel0.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                }
                else
                {
                    DetailArtikel0Lbl.Visible = true;
                    DetailArtikel0Lbl.Dock = DockStyle.Fill;
                    DetailArtikel0Lbl.Text = "Die dem Kunden angebotenen Artikel können mit den aktuellen Benutzerrechten nicht eingesehen werden.";
                    // In this branch the page itself is set to height zero, while the grid's size
                    // is left as it was.
                    PageDetailArtikel0.Height = 0;
                    PanelFuss.Visible = false;
                }
            }
            finally
            {
                this.ResumeLayout(false);
            }
        }

        // The Artikel tab serves both customers and suppliers. Which right is checked depends on
        // the selected master page: the Kunden page checks the sold-articles scope, and every
        // other master page checks the articles-of-supplier scope.
        private void AdjustLayout_PageDetailArtikel()
        {
            this.SuspendLayout();
            try
            {
                // The initial true is always overwritten by one of the two rights checks below.
                bool hasUserRight = true;
                // Comparing the selected master page's name with the customer page name decides
                // the scope, the notice text and which grids are sized.
                bool isKunde = (OkNavigatorContent.SelectedPage.Name == PageName_Kunden);

                if (isKunde)
                    hasUserRight = HasUserRight(StandardScopes.VerkaufteArtikel, UserAccessRights.Right.ReadAccess);
                else
                    hasUserRight = HasUserRight(StandardScopes.ArtikelVonLieferant, UserAccessRights.Right.ReadAccess);

                if (hasUserRight)
                {
                    DetailArtikelLbl.Visible = false;

                    // DGVDetailArtikel is laid out only for customers; on any other master page it
                    // keeps its previous position and size.
                    if (isKunde)
                    {
                        DGVDetailArtikel.Location = new Point(0, PageDetailArtikel.Padding.Top);
                        DGVDetailArtikel.Height = PageDetailArtikel.Height - PanelFuss.Height - PageDetailArtikel.Padding.Top;
                        DGVDetailArtikel.Width = PageDetailArtikel.Width;
                        DGVDetailArtikel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                    }

                    // DGVDetailArtikel1 gets the same geometry on every master page, so for
                    // customers both grids occupy the same area of the page.
                    DGVDetailArtikel1.Location = new Point(0, PageDetailArtikel.Padding.Top);
                    DGVDetailArtikel1.Height = PageDetailArtikel.Height - PanelFuss.Height - PageDetailArtikel.Padding.Top;
                    DGVDetailArtikel1.Width = PageDetailArtikel.Width;
                    DGVDetailArtikel1.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                }
                else
                {
                    DetailArtikelLbl.Visible = true;
                    DetailArtikelLbl.Dock = DockStyle.Fill;

                    // The notice names the kind of account, customer or supplier, whose articles
                    // cannot be shown.
                    if (isKunde)
                    {
                        DetailArtikelLbl.Text = "Die vom Kunden gekauften Artikel können mit den aktuellen Benutzerrechten nicht eingesehen werden.";
                    }
                    else
                    {
                        DetailArtikelLbl.Text = "Die Artikel des Lieferanten können mit den aktuellen Benutzerrechten nicht eingesehen werden.";
                    }

                    // As in the Artikel0 tab, the page rather than a grid is collapsed to zero
                    // height.
                    PageDetailArtikel.Height = 0;
                    PanelFuss.Visible = false;
                }
            }
            finally
            {
                this.ResumeLayout(false);
            }
        }

        // Lays out the tab listing a sales representative's customers. The rights check uses the
        // sold-articles scope, not a scope of its own.
        private void AdjustLayout_PageDetailKundenVonV()
        {
            this.SuspendLayout();
            try
            {
                if (HasUserRight(StandardScopes.VerkaufteArtikel, UserAccessRights.Right.ReadAccess))
                {
                    DetailKundenVonVLbl.Visible = false;
                    DGVDetailKundenVonV.Location = new Point(0, PageDetailKundenVonV.Padding.Top);
                    DGVDetailKundenVonV.Height = PageDetailKundenVonV.Height - PanelFuss.Height - PageDetailKundenVonV.Padding.Top;
                    DGVDetailKundenVonV.Width = PageDetailKundenVonV.Width;
                    DGVDetailKundenVonV.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                }
                else
                {
                    DetailKundenVonVLbl.Visible = true;
                    DetailKundenVonVLbl.Dock = DockStyle.Fill;
                    DetailKundenVonVLbl.Text = "Die Kunden des Vertreters können mit den aktuellen Benutzerrechten nicht eingesehen werden.";
                    DGVDetailKundenVonV.Height = 0;
                    PanelFuss.Visible = false;
                }
            }
            finally
            {
                this.ResumeLayout(false);
            }
        }

        // The tab of linked files requires execute access on persons with address, a stronger
        // right than the read checks of the other tabs.
        private void AdjustLayout_PageDetailVerknuepfteDateien()
        {
            this.SuspendLayout();
            try
            {
                if (HasUserRight(StandardScopes.PersonenMitAdresse, UserAccessRights.Right.ExecuteAccess))
                {
                    DetailVerknuepfteDateienLbl.Visible = false;
                    // Docking the grid to fill the page replaces the manual position and size
                    // calculation used by the other tabs.
                    DGVDetailVerknuepfteDateien.Dock = DockStyle.Fill;
                }
                else
                {
                    // Docking must be cleared first: while docked to fill, the grid's height
                    // follows its container and the zero height set below would have no effect.
                    DGVDetailVerknuepfteDateien.Dock = DockStyle.None;
                    DetailVerknuepfteDateienLbl.Visible = true;
                    DetailVerknuepfteDateienLbl.Dock = DockStyle.Fill;
                    DetailVerknuepfteDateienLbl.Text = "Fehlende Benutzerrechte.";
                    DGVDetailVerknuepfteDateien.Height = 0;
                    PanelFuss.Visible = false;
                }
            }
            finally
            {
                this.ResumeLayout(false);
            }
        }

        // When the form is at least as wide as OptimizedResolution, the extra width is split
        // evenly into the outer columns 0 and 4 of both master-data table layouts. This centres
        // the content between them. Both layouts need at least five column styles.
        private void OkNavigatorDetail_SizeChanged(object sender, EventArgs e)
        {
            this.OkNavigatorDetail.SuspendLayout();
            try
            {
                // Below the optimized width nothing is changed, so the outer columns keep whatever
                // widths they were last given.
                if (this.Width >= OptimizedResolution.Width)
                {
                    // For example, a form 1600 wide with an optimized width of 1400 gives a
                    // surplus of 200, so each outer column gets 100. Integer division drops an odd
                    // pixel: a surplus of 201 also gives 100 per column.
                    int surplusWidth = this.Width - OptimizedResolution.Width;

                    // Each layout is checked for null separately, so the adjustment works when
                    // only one of the two master-data tabs exists.
                    if (LPDetailStammdatenEigen != null)
                    {
                        LPDetailStammdatenEigen.ColumnStyles[0].Width = surplusWidth / 2;
                        LPDetailStammdatenEigen.ColumnStyles[4].Width = surplusWidth / 2;
                    }

                    if (LPDetailStammdatenFremd != null)
                    {
                        LPDetailStammdatenFremd.ColumnStyles[0].Width = surplusWidth / 2;
                        LPDetailStammdatenFremd.ColumnStyles[4].Width = surplusWidth / 2;
                    }
                }
            }
            finally
            {
                this.OkNavigatorDetail.ResumeLayout(false);
            }
        }
        #endregion

        #region OfficeKit / Navigation and Events (High Level)

        /// <summary>
        /// merkt sich welche detail page für das parent aktuell angezeigt wurde
        /// </summary>
        /// <param name="ActualPage"></param>
        /// <param name="PageToShow"></param>
        protected override void CleanupPageContents_PostStoreSelections(KryptonPage ActualPage, KryptonPage PageToShow)
        {
            // A detail tab is remembered only when the user really leaves a master page.
            // Re-showing the same page leaves the stored entry untouched.
            if (ActualPage != null && ActualPage != PageToShow)
                PageKeyToActualDetailPage[ActualPage.Name] = OkNavigatorDetail.SelectedPage;

            // Detail selection is suspended here and stays suspended until
            // AdjustPageContents_PostShown resumes it, so switching pages does not fire
            // selection-driven reloads in between.
            OkNavigatorDetail.SuspendSelect();
            // The on-demand handler is updated for the page about to be shown before the base
            // class finishes its cleanup.
            base.UpdateOnDemandDetailDataHandler(PageToShow.Name);
            base.CleanupPageContents_PostStoreSelections(ActualPage, PageToShow);
        }

        protected override void AdjustPageContents_PostShown(KryptonPage PageToShow, List<GridSelectionRestoreInfos> GridsToPaint)
        {
            // The base class finishes showing the page first; the remembered detail tab is
            // selected afterwards so it is not overridden.
            base.AdjustPageContents_PostShown(PageToShow, GridsToPaint);

            // Three outcomes are possible. A stored tab is restored and reloaded. A stored null
            // entry resumes selection and reloads for the shown page's name. A page with no stored
            // entry only resumes selection, with no extra reload.
            if (PageKeyToActualDetailPage.TryGetValue(PageToShow.Name, out KryptonPage ActualDetailPage))
            {
                if (ActualDetailPage != null)
                {
                    // Restores the remembered detail tab and reloads its data as a page-change
                    // trigger, with both the where condition and the data refreshed. While
                    // Initialize still runs (a start page other than the first) the data sets wait
                    // for its end: the tab is loaded when FinishInit shows the page again.
                    OkNavigatorDetail.ResumeSelect(ActualDetailPage);
                    if (Wo5MasterDetailFiltered_Created == null)
                        base.UpdateOnDemandDetailDataHandler((TriggerTyp.ActualDetailPage), RefreshData.Always, ActualDetailPage.Name);
                }
                else
                {
                    // With no specific tab to restore, selection resumes on whatever tab the
                    // navigator holds, and data is refreshed unconditionally for the master page
                    // being shown.
                    OkNavigatorDetail.ResumeSelect();
                    base.UpdateOnDemandDetailDataHandler((TriggerTyp.ActualDetailPage), RefreshData.Always, PageToShow.Name);
                }
            }
            else
            {
                OkNavigatorDetail.ResumeSelect();
            }
            // Button sets are updated only after selection has resumed, so they match the detail
            // tab and master page that are actually selected now.
            SetAdditionalDetailButtons(OkNavigatorDetail.SelectedPage.Name);
            SetAdditionalMainButtons(OkNavigatorContent.SelectedPage.Name);
        }

        // ConfigId is not used. During initialization, a page already held in ActualPage wins;
        // otherwise the base lookup runs with the master start page in place of the configuration
        // ID.
        protected override KryptonPage GetFinishInitPage(string ConfigId, ref bool FoundPage)
        {
            if (ActualPage == null)
                return base.GetFinishInitPage(StartPageMaster, ref FoundPage);

            return ActualPage;
        }
        #endregion

        #region OnDemand / Befüllung Details, Conditions und Datenbankabfragen

        // Builds the two maps the on-demand base handler works from: which master grid supplies
        // the selected row for each master page, and which key column each detail page is filtered
        // by.
        protected override void InitOnDemandDetailDataHandler()
        {
            Dictionary<string, OKGrid> PageKeyToAttachedMasterGrid = new Dictionary<string, OKGrid>();
            //Stammdaten
            PageKeyToAttachedMasterGrid.Add(PageName_Kunden, DGVMainPersonenFremd);
            PageKeyToAttachedMasterGrid.Add(PageName_Vertreter, DGVMainPersonenFremd);
            PageKeyToAttachedMasterGrid.Add(PageName_Lieferanten, DGVMainPersonenFremd);

            //Eigene Stammdaten wieder als OnDemand
            PageKeyToAttachedMasterGrid.Add(PageName_Eigen, DGVMainPersonenEigen);

            // Every detail page is keyed on the person ID column. The trailing numbers match those
            // in RefreshOnDemandDetailData, which makes the pairing easy to trace.
            Dictionary<string, DetailPage> PageKeyToDetailPage = new Dictionary<string, DetailPage>();
            //Stammdaten
            PageKeyToDetailPage.Add(PageName_PageDetailStammdatenFremd, new DetailPage(Col_ColumnName_PersonID)); //1
            PageKeyToDetailPage.Add(PageName_PageDetailKorrespondenz, new DetailPage(Col_ColumnName_PersonID)); //2 
            PageKeyToDetailPage.Add(PageName_PageDetailVorgaenge, new DetailPage(Col_ColumnName_PersonID)); //3
            PageKeyToDetailPage.Add(PageName_PageDetailUmsaetze, new DetailPage(Col_ColumnName_PersonID)); //4
            PageKeyToDetailPage.Add(PageName_PageDetailArtikel0, new DetailPage(Col_ColumnName_PersonID)); //5
            PageKeyToDetailPage.Add(PageName_PageDetailArtikel, new DetailPage(Col_ColumnName_PersonID)); //6
            PageKeyToDetailPage.Add(PageName_PageDetailKundenVonV, new DetailPage(Col_ColumnName_PersonID)); //7
            PageKeyToDetailPage.Add(PageName_PageDetailOffenePosten, new DetailPage(Col_ColumnName_PersonID)); // 8
            PageKeyToDetailPage.Add(PageName_PageDetailStammdatenEigen, new DetailPage(Col_ColumnName_PersonID)); //9

            // Dictionary.Add throws on a duplicate key, so every detail page name constant here
            // must be distinct.
            PageKeyToDetailPage.Add(PageName_PageDetailVerknuepfteDateien, new DetailPage(Col_ColumnName_PersonID)); //10

            // Both maps and the detail navigator are handed to the base class, which drives the
            // later calls to RefreshOnDemandDetailData.
            base.InitOnDemandDetailDataHandler(PageKeyToAttachedMasterGrid, PageKeyToDetailPage, OkNavigatorDetail);
        }

        // Sends a detail tab name to the refresh methods that fill its data for the given master
        // row and ID. A name with no matching case refreshes nothing, yet filter handling still
        // runs.
        protected override void RefreshOnDemandDetailData(string detailPageName, DataRowView dataRowView, int masterID, RefreshData refreshData)
        {
            switch (detailPageName)
            {
                //Stammdaten
                case PageName_PageDetailStammdatenEigen:
                    RefreshDetailStammDatenEigenAndAttach(dataRowView, masterID); //9
                    break;
                // The master-data tab of another person also refreshes the open items, so both
                // data sets follow the same selected person.
                case PageName_PageDetailStammdatenFremd:
                    RefreshDetailStammDatenFremdAndAttach(dataRowView, masterID); //1
                    RefreshDetailOffenePostenAndAttach(dataRowView, masterID);// 8
                    break;
                case PageName_PageDetailKorrespondenz:
                    RefreshDetailKorrespondenzAndAttach(dataRowView, masterID); //2
                    break;
                case PageName_PageDetailVorgaenge:
                    RefreshDetailVorgaengeAndAttach(dataRowView, masterID); //3
                    break;
                case PageName_PageDetailUmsaetze:
                    RefreshDetailUmsaetzeAndAttach(dataRowView, masterID); //4
                    break;
                case PageName_PageDetailArtikel0:
                    RefreshDetailArtikel0AndAttach(dataRowView, masterID); //5
                    break;
                case PageName_PageDetailArtikel:
                    RefreshDetailArtikelAndAttach(dataRowView, masterID); //6
                    break;
                case PageName_PageDetailKundenVonV:
                    RefreshDetailKundeVonVAndAttach(dataRowView, masterID); //7
                    break;
                case PageName_PageDetailOffenePosten:
                    RefreshDetailOffenePostenAndAttach(dataRowView, masterID); // 8
                    break;
                case PageName_PageDetailVerknuepfteDateien:
                    RefreshDetailVerknuepfteDateien(dataRowView, masterID); //10
                    break;
            }
            // Runs after every refresh, whichever branch was taken, so the filter state follows
            // the newly loaded detail data.
            HandleFilterChanges(null, false, null);
        }

        // Adjusts the base loader description for each data-set key. Specific cases set their
        // extras and then jump, using goto case, to a shared tail: AllMain, AllDetailOnDemand or
        // AllDetailDirectQuery. Each tail sets the where condition and returns. An unknown key
        // throws.
        protected override DataSetLoaderInfos GetDataSetLoaderInfos(string DataSetKey)
        {
            DataSetLoaderInfos i = base.GetDataSetLoaderInfos(DataSetKey);
            switch (DataSetKey)
            {
                case DataSetKey_PersonenFremd:
                    {
                        i.AttachServices = DataSet_AttachServices;
                        i.Mode = DataSetLoaderMode.RefreshService;

                        // The set of other persons loads on demand only while the own-accounts
                        // page is active; on the other master pages it is part of the regular
                        // load.
                        if (ActualPageName == PageName_Eigen)
                            i.DataSetOnDemand = true;

                        // Any saved person is refreshed by key with the AllePersonen condition, so
                        // this set can take in persons of every type.
                        i.ExtraRefreshWhereCondition = AllePersonen;
                        goto case "AllMain";
                    }
                case DataSetKey_PersonenEigen:
                    {
                        i.AttachServices = DataSet_AttachServices;
                        i.Mode = DataSetLoaderMode.RefreshService;

                        // This is the mirror image of the rule for other persons: own persons load
                        // on demand unless the own-accounts page is active.
                        if (ActualPageName != PageName_Eigen)
                            i.DataSetOnDemand = true;

                        // A person saved elsewhere is refreshed by its key in every set of persons; this one takes only own
                        // persons, as it loads them.
                        i.ExtraRefreshWhereCondition = new IxvoTia.OfficeKit.Data.Conditions.Compare.EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(TableName_Person, "PersonTyp_FixedChoiceID"),
                            new LITERAL<int>((int)IxvoTia.OfficeKit.DataBase.DataTableTyping.TPersonTyp_FixedChoice.ID.Eigen));
                        goto case "AllMain";
                    }
                // Each session-based detail set first registers the session object that loads it,
                // keyed by the same data-set key, before continuing to the shared session tail.
                case DataSetKey_Vorgaenge:
                    {
                        DataSetKeyToLoaderHelper[DataSetKey_Vorgaenge] = SessionVorgaengeEinesKunden;
                        goto case "AllDetailOnDemand";
                    }
                case DataSetKey_Korrespondenz:
                    {
                        DataSetKeyToLoaderHelper[DataSetKey_Korrespondenz] = SessionKorrespondenzEinesKunden;
                        goto case "AllDetailOnDemand";
                    }
                // Umsätze and KundenVonV are keyed by literal strings rather than constants, so
                // any rename must change both the case label and the dictionary key.
                case "Umsätze":
                    {
                        DataSetKeyToLoaderHelper["Umsätze"] = SessionUmsaetzeEinesKunden;
                        goto case "AllDetailOnDemand";
                    }
                // The three article sets register query methods instead of sessions. The cast to
                // DirectQueryHandler turns each method group into the delegate the loader helper
                // map stores.
                case DataSetKey_ArtikelMitAllenPreisen:
                {
                    DataSetKeyToLoaderHelper[DataSetKey_ArtikelMitAllenPreisen] = (DirectQueryHandler)DirectQueryArtikel;
                    goto case "AllDetailDirectQuery";
                }
                case DataSetKey_ArtikelMitAllenPreisen1:
                {
                    DataSetKeyToLoaderHelper[DataSetKey_ArtikelMitAllenPreisen1] = (DirectQueryHandler)DirectQueryArtikel1;
                    goto case "AllDetailDirectQuery";
                }
                case DataSetKey_ArtikelMitAllenPreisen0:
                {
                    DataSetKeyToLoaderHelper[DataSetKey_ArtikelMitAllenPreisen0] = (DirectQueryHandler)DirectQueryArtikel0;
                    goto case "AllDetailDirectQuery";
                }
                case "KundenVonV":
                {
                        DataSetKeyToLoaderHelper["KundenVonV"] = SessionKundenEinesVertreters;
                        goto case "AllDetailOnDemand";
                }
                case DataSetKey_OffenePosten:
                {
                    DataSetKeyToLoaderHelper[DataSetKey_OffenePosten] = SessionOffenePostenEinesKunden;
                    goto case "AllDetailOnDemand";
                }
                // Session-loaded detail sets use the service attachments and begin with
                // CONST_LITERAL.FALSE_BOOL as their where condition rather than a person filter.
                case "AllDetailOnDemand":
                    {
                        i.AttachServices = DataSet_AttachServices;
                        i.Mode = DataSetLoaderMode.Session;
                        i.WhereCondition = CONST_LITERAL.FALSE_BOOL;
                        return i;
                    }
                // Direct-query sets share the same attachments and starting condition as the
                // session sets, but use the direct-query loader mode.
                case "AllDetailDirectQuery":
                    {
                        i.AttachServices = DataSet_AttachServices;
                        i.Mode = DataSetLoaderMode.DirectQueryAccess;
                        i.WhereCondition = CONST_LITERAL.FALSE_BOOL;
                        return i;
                    }
                // Both master sets take their where condition from the preselect bar entry of
                // their own key, so the preselect bar must hold an entry for each of them.
                case "AllMain":
                    {
                        i.WhereCondition = OkPreselectBarMaster[DataSetKey];
                        return i;
                    }
                // Reaching the default means the key has no definition here. Loading such a set
                // fails with an exception instead of running with an unconfigured loader.
                default:
                    throw new Exception(string.Format("Keine Definitionen für DataSetKey: {1}", Environment.NewLine, DataSetKey));
            }
        }
        // The filter configuration name joins the plugin's company ID, its plugin ID and the
        // data-set key. With CompanyId KIT and PluginId PersonVerwaltung, the key Umsätze gives
        // KIT.PersonVerwaltung_Umsätze. The data-set URI is built for the client target from that
        // name, the plugin's info and the Allgemein part.
        protected override void GetDataSetAccessStrings(string DataSetKey, out string DataSetURL, out string FilterConfigName)
        {
            FilterConfigName = $"{PluginInit.CompanyId}.{PluginInit.PluginId}_{DataSetKey}";
            // The explicit cast to IPluginHelperHandling reaches GetPluginInfo, which the form
            // implements through that interface.
            DataSetURL = OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.Client, ((IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IPluginHelperHandling)this).GetPluginInfo(), FilterConfigName, "Allgemein");
        }
        #endregion
    }
}
