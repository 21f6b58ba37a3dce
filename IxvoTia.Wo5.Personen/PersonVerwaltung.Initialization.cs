/*
 * Sets up a master-detail window for persons. Initialize takes the configuration id and picks the
 * start master page and its detail page. It then creates the detail menu entries and builds the
 * preselection list: two fixed entries plus one for each visible, non-deleted person group read
 * from the database. Next it binds data sets to tables and grids and registers four page
 * definitions, and only then calls the base Initialize. CustomLayout runs the base layout and then
 * fits the detail navigator above the bottom-docked button bar, while three AdjustLayout methods
 * show either a grid or a rights message, each wrapped in SuspendLayout/ResumeLayout(false).
 */
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools;
using static IxvoTia.Wo5.GUITools.OKPreselectBar;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit;
using static IxvoTia.OfficeKit.UserAccessRights; // Entsprechend der verwendeten Rechte.

namespace IxvoTia.Wo5.Personen {
  public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered {

    /// <summary>
    /// Every registration here (menu items, preselections, bindings, page definitions) happens
    /// before base.Initialize, which is called last.
    /// </summary>
    protected override void Initialize() {
      // Startseite und zugehörige Detailseite anhand der Konfiguration bestimmen.
      switch (ConfigIdF) {
        // Each pair of ids shares one result, and only the map entry for the chosen start page is
        // written. For example, "ArtikelEinesLieferantenAusMahnung" starts on the Lieferanten page
        // with the Artikel detail page.
        case "ArtikelbezugEinesKundenAusArtikel":
        case "ArtikelbezugEinesKundenAusMahnung":
          StartPageMaster = PageName_Kunden; PageKeyToActualDetailPage[PageName_Kunden] = PageDetailArtikel; break;
        case "ArtikelEinesLieferantenAusArtikel":
        case "ArtikelEinesLieferantenAusMahnung":
          StartPageMaster = PageName_Lieferanten; PageKeyToActualDetailPage[PageName_Lieferanten] = PageDetailArtikel; break;
        case "ArtikelEinesVertretersAusArtikel":
        case "ArtikelEinesVertretersAusMahnung":
          StartPageMaster = PageName_Vertreter; PageKeyToActualDetailPage[PageName_Vertreter] = PageDetailArtikel; break;
        // The literal "EigeneKonten" and the value of PageName_Eigen both lead to the own-persons
        // page with its own master data detail page.
        case "EigeneKonten":
        case PageName_Eigen:
          StartPageMaster = PageName_Eigen; PageKeyToActualDetailPage[PageName_Eigen] = PageDetailStammdatenEigen; break;
        // PageName_Kunden, "FremdeKonten" and any unknown id all produce the same setup: the
        // Kunden page with the foreign master data detail page.
        case PageName_Kunden:
          StartPageMaster = PageName_Kunden; PageKeyToActualDetailPage[PageName_Kunden] = PageDetailStammdatenFremd; break;
        case "FremdeKonten":
          StartPageMaster = PageName_Kunden; PageKeyToActualDetailPage[PageName_Kunden] = PageDetailStammdatenFremd; break;
        default:
          StartPageMaster = PageName_Kunden; PageKeyToActualDetailPage[PageName_Kunden] = PageDetailStammdatenFremd; break;
      }

      // Menüeinträge für Detailseiten manuell anlegen.
      MenuItem_DetailStammdatenFremd = CreateMenuItem("DetailPositions", PageDetailStammdatenFremd.Text, OnDetailNavMenuItemClick, 1);
      MenuItem_DetailVorgaenge = CreateMenuItem("DetailPositions", PageDetailVorgaenge.Text, OnDetailNavMenuItemClick, 2);
      MenuItem_DetailKorrespondenz = CreateMenuItem("DetailPositions", PageDetailKorrespondenz.Text, OnDetailNavMenuItemClick, 3);
      MenuItem_DetailUmsaetze = CreateMenuItem("DetailPositions", PageDetailUmsaetze.Text, OnDetailNavMenuItemClick, 4);
      MenuItem_DetailArtikel0 = CreateMenuItem("DetailPositions", PageDetailArtikel0.Text, OnDetailNavMenuItemClick, 5);
      MenuItem_DetailArtikel = CreateMenuItem("DetailPositions", PageDetailArtikel.Text, OnDetailNavMenuItemClick, 6);
      MenuItem_DetailKundenVonV = CreateMenuItem("DetailPositions", PageDetailKundenVonV.Text, OnDetailNavMenuItemClick, 7);
      MenuItem_DetailOffenePosten = CreateMenuItem("DetailPositions", PageDetailOffenePosten.Text, OnDetailNavMenuItemClick, 8);
      MenuItem_DetailStammdatenEigen = CreateMenuItem("DetailPositions", PageDetailStammdatenEigen.Text, OnDetailNavMenuItemClick, 9);
      // Named "DetailPositions" like the other nine detail entries; the menu order comes from
      // AfterLastMainTabPagesItem.
      MenuItem_DetailVerknuepfteDateien = CreateMenuItem("DetailPositions", PageDetailVerknuepfteDateien.Text, OnDetailNavMenuItemClick, 10);

      // Vorauswahlen für die OkPreselectBar erstellen und eine Bindung für die Gruppen hinzufügen.
      var OkPreselectBarMasterPreselectionAlle = new Preselection("Alle Fremdadressen");
      // The first fixed preselection applies the AllePersonen condition to the foreign-person data
      // set.
      OkPreselectBarMasterPreselectionAlle.WhereConditions.Add(DataSetKey_PersonenFremd, AllePersonen);
      var OkPreselectBarMasterPreselectionBezugsObjektZugewiesen = new Preselection("Keine Fremdadressen");
      // The second fixed preselection applies NoPersonen to the same data set.
      OkPreselectBarMasterPreselectionBezugsObjektZugewiesen.WhereConditions.Add(DataSetKey_PersonenFremd, NoPersonen);
      // The {0} placeholder is filled in the FillTable call below with the rendered group
      // condition. Ordering by Bezeichnung makes the group preselections appear alphabetically.
      sqlSelect = "SELECT TPersonGruppe_FixedChoice.PersonGruppe_FixedChoiceID, TPersonGruppe_FixedChoice.Bezeichnung FROM TPersonGruppe_FixedChoice WHERE " + "{0}" + " ORDER BY TPersonGruppe_FixedChoice.Bezeichnung;";
      // Only group rows with Visible set and Geloescht not set are read.
      var Condition = new AND(new EQUAL<eBit>(new FULLYQUALIFIEDFIELD<eBit>("TPersonGruppe_FixedChoice", "Visible"), CONST_LITERAL.TRUE_BIT), new EQUAL<eBit>(new FULLYQUALIFIEDFIELD<eBit>("TPersonGruppe_FixedChoice", "Geloescht"), CONST_LITERAL.FALSE_BIT));
      CurrentTable = new DataTable("PreInfo");
      // The database access object is created only when none exists yet and is reused otherwise.
      if (dbAH == null) { dbAH = DbManager.CreateMainDbAccess("PV_shared(InitEditCall)"); }
      // The condition is rendered for the database type reported by dbAH before it is substituted
      // into the select text.
      dbAH.FillTable(CurrentTable, string.Format(sqlSelect, DbAccessHelpers.RenderSqlCondition(dbAH.GetDbType(), new StringBuilder(), Condition, null)));
      // The two fixed entries take indices 0 and 1, so group entries always follow them, and
      // SelectionIndex 0 below selects "Alle Fremdadressen".
      IList<Preselection> Preselections = new List<Preselection>
      {
        OkPreselectBarMasterPreselectionAlle,
        OkPreselectBarMasterPreselectionBezugsObjektZugewiesen
      };
      // Each group row adds one preselection that filters Gruppe by that row's id. For example, a
      // row with id 4 and Bezeichnung "Stamm" yields "Gruppe: Stamm" with Gruppe = 4. With no rows
      // only the two fixed entries remain.
      for (int i = 0; i < CurrentTable.Rows.Count; i++) {
        // The unboxing cast requires the id column to hold an int; any other stored type throws.
        var OkPreselectBarMasterPreselectionGruppe = new EQUAL<int>(Gruppe, new LITERAL<int>((int)CurrentTable.Rows[i][Col_ColumnName_PersonGruppe_FixedChoiceID]));
        var OkPreselectBarMasterPreselectionVorgaenge = new Preselection("Gruppe: " + CurrentTable.Rows[i]["Bezeichnung"]);
        OkPreselectBarMasterPreselectionVorgaenge.WhereConditions.Add(DataSetKey_PersonenFremd, OkPreselectBarMasterPreselectionGruppe);
        Preselections.Add(OkPreselectBarMasterPreselectionVorgaenge);
      }
      // The list is wrapped in a BindingList and handed to the master preselect bar with the first
      // entry selected.
      OkPreselectBarMaster.SessionState = new SessionInfo { SelectionIndex = 0, ConditionSource = new BindingList<Preselection>(Preselections) };

      // Datensätze an ihre Tabellen und Tabellenansichten binden.
      Add_DataSetBinding(DataSetKey_PersonenFremd, "TPerson", DGVMainPersonenFremd);
      Add_DataSetBinding(DataSetKey_Vorgaenge, "TVorgang", DGVDetailVorgaenge);
      Add_DataSetBinding(DataSetKey_Korrespondenz, "TKorrespondenz", DGVDetailKorrespondenz);
      // Umsätze, Vorgaenge and OffenePosten are separate data sets over the same table, each with
      // its own grid.
      Add_DataSetBinding("Umsätze", "TVorgang", DGVDetailUmsaetze);
      Add_DataSetBinding("KundenVonV", "TPerson", DGVDetailKundenVonV);
      Add_DataSetBinding(DataSetKey_OffenePosten, "TVorgang", DGVDetailOffenePosten);
      Add_DataSetBinding(DataSetKey_ArtikelMitAllenPreisen, "TArtikel", DGVDetailArtikel);
      Add_DataSetBinding(DataSetKey_ArtikelMitAllenPreisen0, "Artikel", DGVDetailArtikel0);
      Add_DataSetBinding(DataSetKey_ArtikelMitAllenPreisen1, "TArtikel", DGVDetailArtikel1);
      Add_DataSetBinding(DataSetKey_PersonenEigen, "TPerson", DGVMainPersonenEigen);

      // Seitendefinitionen mit allen Komponenten einer Seite hinterlegen.
      var Page0 = new IComponent[] { DGVMainPersonenFremd, DGVDetailVorgaenge, DGVDetailKorrespondenz, DGVDetailUmsaetze, DGVDetailArtikel0, DGVDetailArtikel, DGVDetailOffenePosten, DGVDetailOffenePostenSimple, DGVDetailVerknuepfteDateien, PageDetailStammdatenFremd, PageDetailVorgaenge, PageDetailKorrespondenz, PageDetailUmsaetze, PageDetailArtikel0, PageDetailArtikel, PageDetailOffenePosten, PageDetailVerknuepfteDateien, MenuItem_DetailStammdatenFremd, MenuItem_DetailVorgaenge, MenuItem_DetailKorrespondenz, MenuItem_DetailUmsaetze, MenuItem_DetailArtikel0, MenuItem_DetailArtikel, MenuItem_DetailOffenePosten, MenuItem_DetailVerknuepfteDateien, OkPreselectBarMaster, CmdFilterDropDown, CmdFilterDetail };
      // The Lieferanten page uses the DGVDetailArtikel1 grid instead of Artikel0/Artikel, but
      // keeps PageDetailArtikel and its menu item.
      var Page1 = new IComponent[] { DGVMainPersonenFremd, DGVDetailVorgaenge, DGVDetailKorrespondenz, DGVDetailUmsaetze, DGVDetailArtikel1, DGVDetailOffenePosten, DGVDetailOffenePostenSimple, DGVDetailVerknuepfteDateien, PageDetailStammdatenFremd, PageDetailVorgaenge, PageDetailKorrespondenz, PageDetailUmsaetze, PageDetailArtikel, PageDetailOffenePosten, PageDetailVerknuepfteDateien, MenuItem_DetailStammdatenFremd, MenuItem_DetailVorgaenge, MenuItem_DetailKorrespondenz, MenuItem_DetailUmsaetze, MenuItem_DetailArtikel, MenuItem_DetailOffenePosten, MenuItem_DetailVerknuepfteDateien, OkPreselectBarMaster, CmdFilterDropDown, CmdFilterDetail };
      // The Vertreter page replaces the article components with the KundenVonV grid, page and menu
      // item.
      var Page2 = new IComponent[] { DGVMainPersonenFremd, DGVDetailVorgaenge, DGVDetailKorrespondenz, DGVDetailUmsaetze, DGVDetailKundenVonV, DGVDetailOffenePosten, DGVDetailOffenePostenSimple, DGVDetailVerknuepfteDateien, PageDetailStammdatenFremd, PageDetailVorgaenge, PageDetailKorrespondenz, PageDetailUmsaetze, PageDetailKundenVonV, PageDetailOffenePosten, PageDetailVerknuepfteDateien, MenuItem_DetailStammdatenFremd, MenuItem_DetailVorgaenge, MenuItem_DetailKorrespondenz, MenuItem_DetailUmsaetze, MenuItem_DetailKundenVonV, MenuItem_DetailOffenePosten, MenuItem_DetailVerknuepfteDateien, OkPreselectBarMaster, CmdFilterDropDown, CmdFilterDetail };
      // Only the first source (the master data set) gets a condition, built from
      // PageConditionFormat with 1 here, 3 for Lieferanten and 5 for Vertreter. The other sources
      // carry no condition.
      Add_PageDefinition(PageName_Kunden, new[] { new PageSource(DataSetKey_PersonenFremd, string.Format(PageConditionFormat, 1)), new PageSource(DataSetKey_Vorgaenge), new PageSource(DataSetKey_Korrespondenz), new PageSource("Umsätze"), new PageSource(DataSetKey_ArtikelMitAllenPreisen), new PageSource(DataSetKey_ArtikelMitAllenPreisen0), new PageSource(DataSetKey_OffenePosten) }, Page0);
      // The Lieferanten page loads ArtikelMitAllenPreisen1 where the Kunden page loads
      // ArtikelMitAllenPreisen.
      Add_PageDefinition(PageName_Lieferanten, new[] { new PageSource(DataSetKey_PersonenFremd, string.Format(PageConditionFormat, 3)), new PageSource(DataSetKey_Vorgaenge), new PageSource(DataSetKey_Korrespondenz), new PageSource("Umsätze"), new PageSource(DataSetKey_ArtikelMitAllenPreisen1), new PageSource(DataSetKey_ArtikelMitAllenPreisen0), new PageSource(DataSetKey_OffenePosten) }, Page1);
      // This page has six sources and loads no article data sets.
      Add_PageDefinition(PageName_Vertreter, new[] { new PageSource(DataSetKey_PersonenFremd, string.Format(PageConditionFormat, 5)), new PageSource(DataSetKey_Vorgaenge), new PageSource(DataSetKey_Korrespondenz), new PageSource("Umsätze"), new PageSource("KundenVonV"), new PageSource(DataSetKey_OffenePosten) }, Page2);
      // The own-persons page is minimal: its grid, its master data detail page and menu item, and
      // the command to set it as standard.
      var Page3 = new IComponent[] { DGVMainPersonenEigen, PageDetailStammdatenEigen, MenuItem_DetailStammdatenEigen, CmdSetEigenAsStandard };
      // The own-persons data set is loaded without any page condition.
      Add_PageDefinition(PageName_Eigen, new[] { new PageSource(DataSetKey_PersonenEigen) }, Page3);

      // Basis Initialize aufrufen.
      base.Initialize();
    }

    /// <summary>
    /// The override adds nothing and only forwards the event to the base handler.
    /// </summary>
    protected override void SplitContainerMasterDetail_SplitterMoved(object sender, SplitterEventArgs e) {
      // Die Basis-Funktionalität aufrufen.
      base.SplitContainerMasterDetail_SplitterMoved(sender, e);
    }

    /// <summary>
    /// The base layout runs first so that AdjustDetailLayout has the last word on the detail area.
    /// </summary>
    protected override void CustomLayout() {
      base.CustomLayout();

      AdjustDetailLayout();
    }

    private void AdjustDetailLayout() {
      SuspendLayout();
      try {
        // Navigator im Detailbereich unter Berücksichtigung der Innenabstände positionieren.
        int BottomBorderHeigth = OkSplitContainerMasterDetail.Panel2.Padding.Top + OkSplitContainerMasterDetail.Panel2.Padding.Bottom;
        int PersonenRightDetailBorderWidth = OkSplitContainerMasterDetail.Panel2.Padding.Left + OkSplitContainerMasterDetail.Panel2.Padding.Right;
        OkNavigatorDetail.Top = OkSplitContainerMasterDetail.Panel2.Padding.Top;
        OkNavigatorDetail.Left = OkSplitContainerMasterDetail.Panel2.Padding.Left;
        // For example, with Panel2 600 wide, padding left 5 and right 5, the navigator becomes 590
        // wide and starts at x 5.
        OkNavigatorDetail.Width = OkSplitContainerMasterDetail.Panel2.Width - PersonenRightDetailBorderWidth;
        // For example, with Panel2 400 high, padding 5 above and below and a 30-high button bar,
        // the height is 400 - 30 - 10 = 360.
        OkNavigatorDetail.Height = OkSplitContainerMasterDetail.Panel2.Height - OkDetailButtonBar.Height - BottomBorderHeigth;
        // Anchoring on all sides keeps the navigator tracking Panel2 size changes after this
        // initial placement, while the button bar stays docked at the bottom.
        OkNavigatorDetail.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        OkDetailButtonBar.Dock = DockStyle.Bottom;
      } finally {
        ResumeLayout(false);
      }
    }

    /// <summary>
    /// The Bearbeiten right on the Umsaetze scope decides between a filling grid and a message
    /// label.
    /// </summary>
    private void AdjustLayout_PageDetailStammdatenFremd() {
      SuspendLayout();
      try {
        if (HasUserRight(StandardScopes.Umsaetze, UserAccessRights.Right.Bearbeiten)) {
          DetailOffenePostenSimpleLbl.Visible = false;
          DGVDetailOffenePostenSimple.Dock = DockStyle.Fill;
        } else {
          // Without the right, the grid is undocked and shrunk to zero height, the label fills the
          // page, and PanelFuss is hidden.
          DGVDetailOffenePostenSimple.Dock = DockStyle.None;
          DetailOffenePostenSimpleLbl.Visible = true;
          DetailOffenePostenSimpleLbl.Dock = DockStyle.Fill;
          DetailOffenePostenSimpleLbl.Text = "Fehlende Benutzerrechte.";
          DGVDetailOffenePostenSimple.Height = 0;
          PanelFuss.Visible = false;
        }
      } finally {
        ResumeLayout(false);
      }
    }

    /// <summary>
    /// Uses the same Bearbeiten check as the master data page.
    /// </summary>
    private void AdjustLayout_PageDetailOffenePosten() {
      SuspendLayout();
      try {
        if (HasUserRight(StandardScopes.Umsaetze, UserAccessRights.Right.Bearbeiten)) {
          DetailOffenePostenLbl.Visible = false;
          // The grid starts below the page's top padding and leaves room for PanelFuss. For
          // example, with a page 300 high, padding top 8 and PanelFuss 40, it sits at y 8 with
          // height 252.
          DGVDetailOffenePosten.Location = new Point(0, PageDetailOffenePosten.Padding.Top);
          DGVDetailOffenePosten.Height = PageDetailOffenePosten.Height - PanelFuss.Height - PageDetailOffenePosten.Padding.Top;
          DGVDetailOffenePosten.Width = PageDetailOffenePosten.Width;
          DGVDetailOffenePosten.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        } else {
          // Without the right, the message label fills the page, the grid collapses to zero height
          // and PanelFuss is hidden.
          DetailOffenePostenLbl.Visible = true;
          DetailOffenePostenLbl.Dock = DockStyle.Fill;
          DetailOffenePostenLbl.Text = "Die Offenen Posten können mit den aktuellen Benutzerrechten nicht eingesehen werden.";
          DGVDetailOffenePosten.Height = 0;
          PanelFuss.Visible = false;
        }
      } finally {
        ResumeLayout(false);
      }
    }

    /// <summary>
    /// Unlike the two methods above, this one checks Bearbeiten_Lesen_Export rather than
    /// Bearbeiten.
    /// </summary>
    private void AdjustLayout_PageDetailUmsaetze() {
      SuspendLayout();
      try {
        if (HasUserRight(StandardScopes.Umsaetze, UserAccessRights.Right.Bearbeiten_Lesen_Export)) {
          DetailUmsaetzeLbl.Visible = false;
          // Placement follows the same top-padding and PanelFuss arithmetic as the open-items
          // grid.
          DGVDetailUmsaetze.Location = new Point(0, PageDetailUmsaetze.Padding.Top);
          DGVDetailUmsaetze.Height = PageDetailUmsaetze.Height - PanelFuss.Height - PageDetailUmsaetze.Padding.Top;
          DGVDetailUmsaetze.Width = PageDetailUmsaetze.Width;
          DGVDetailUmsaetze.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        } else {
          // Without the right, the message label replaces the grid and PanelFuss is hidden.
          DetailUmsaetzeLbl.Visible = true;
          DetailUmsaetzeLbl.Dock = DockStyle.Fill;
          DetailUmsaetzeLbl.Text = "Die Umsätze können mit den aktuellen Benutzerrechten nicht eingesehen werden.";
          DGVDetailUmsaetze.Height = 0;
          PanelFuss.Visible = false;
        }
      } finally {
        ResumeLayout(false);
      }
    }


  }

}
