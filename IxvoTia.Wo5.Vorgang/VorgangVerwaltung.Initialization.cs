/*
 * Sets up a master-detail form for business documents ("Vorgänge") and their history, with one
 * master tab per document kind. Initialize picks the start page from ConfigIdF, creates the
 * detail-tab menu items, the date preselections, the data bindings and the page definitions that
 * tie each master tab to a filter and its components, and only then calls base.Initialize. The
 * overridden hooks add those menu items to the tab and action menus and set the tab order of the
 * button bar. SetCmdsInAddictionToTabPageContext switches commands per master tab and user right,
 * and the layout methods size the grids and the detail navigator. PageKeyToActualDetailPage is
 * shared state: Initialize seeds it for the start page, and
 * CleanupPageContents_PostStoreSelections keeps it up to date so each master tab gets back its
 * last detail tab.
 */
#region Usings

using System;
using System.Data.Common;
using System.Windows.Forms;
using System.ComponentModel;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;

using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;


#endregion

#pragma warning disable 150

namespace IxvoTia.Wo5.Vorgang
{
        public sealed partial class VorgangVerwaltung : Wo5MasterDetailFiltered
        {
            #region Doc
            /// <summary>
            /// Die (Button-)Kommandos werden kontextbezogen geschaltet
            /// </summary>
            #endregion
            private void SetCmdsInAddictionToTabPageContext(string mainPageName)
            { 
                // Layout is suspended while many command states change and is resumed in the
                // finally block, so it also resumes if an access-rights check throws.
                OkNavigatorDetail.SuspendLayout();
                try
                {  
                    // Zuerst gemeinsame Kommandos ausschalten
                    CmdNewDetail.Enabled = false;
                    // The four detail commands start out disabled for every tab; only the
                    // "Historie" case turns them on again, so on all other tabs they stay off.
                    CmdEditDetail.Enabled = false;
                    CmdDeleteDetail.Enabled = false;
                    CmdPrintDetail.Enabled = false;

                    // mainPageName is matched against the master page names used in Initialize;
                    // the history tab is matched by its literal name, which must stay the same as
                    // the name given to Add_PageDefinition("Historie", ...).
                    switch (mainPageName)
                    {
                        // All document-type tabs, including "all documents", share one command
                        // set: a plain "Neu" button without a split drop-down, plus copy and
                        // delete.
                        case PageName_AlleVorgaenge:
                        case PageName_Angebot:
                        case PageName_Auftragsbestaetigung:
                        case PageName_Kostenschaetzung:
                        case PageName_Rechnung:
                        case PageName_Gutschrift:
                        case PageName_Bestellung:
                        case PageName_Lieferschein:
                            CmdNewSplit.Visible = true;
                            CmdNewSplit.Text = "Neu";
                            OkButtonNewSplit.Splitter = false;

                            CmdNewAsCopy.Visible = true;
                            CmdDelete.Visible = true;
                            // The gross-amount split command is hidden on every document tab.
                            CmdNewBruttoSplit.Visible = false;

                            // The Editing right on the Assignment scope governs new, copy, edit
                            // and print together; without it all four are disabled, though they
                            // stay visible.
                            if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Assignment, UserAccessRights.Right.Editing))
                            {
                                CmdNewSplit.Enabled = true;
                                CmdNewAsCopy.Enabled = true;
                                CmdEdit.Enabled = true;
                                CmdPrintSplit.Enabled = true;
                            }
                            else
                            {
                                CmdNewSplit.Enabled = false;
                                CmdNewAsCopy.Enabled = false;
                                CmdEdit.Enabled = false;
                                CmdPrintSplit.Enabled = false;
                            }

                            // Delete has its own Deleting right, so a user may be able to edit but
                            // not delete, or the other way round.
                            if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Assignment, UserAccessRights.Right.Deleting))
                            {
                                CmdDelete.Enabled = true;
                            }
                            else
                            {
                                CmdDelete.Enabled = false;
                            }
                            break;

                        // On the history tab the master-level new, copy and delete buttons are
                        // hidden and work moves to the detail commands. There is no else branch
                        // because the opening reset already disabled them when the user lacks the
                        // rights.
                        case "Historie":
                            CmdNewSplit.Visible = false;
                            CmdNewAsCopy.Visible = false;
                            CmdDelete.Visible = false;

                            if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Assignment, UserAccessRights.Right.Editing))
                            {
                                CmdNewDetail.Enabled = true;
                                CmdEditDetail.Enabled = true;
                                CmdPrintDetail.Enabled = true;
                            }
                            if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Assignment, UserAccessRights.Right.Deleting))
                            {
                                CmdDeleteDetail.Enabled = true;
                            }
                            break;

                        // Any other tab name only resets the "Neu" button's look; no Enabled state
                        // is changed here, so master commands keep whatever state they had before.
                        default:
                            CmdNewSplit.Visible = true;
                            CmdNewSplit.Text = "Neu";
                            OkButtonNewSplit.Splitter = false;
                            break;
                    }
                }
                finally
                {
                    OkNavigatorDetail.ResumeLayout();
                }
            }

            #region Doc
            /// <summary>
	        /// Fügt dem (Main-)Detail-Menu für die NavigatorSeiten individuelle Menüpunkte hinzu;
	        /// aliquot (anteilig) angelegt
	        /// </summary>
            #endregion
            protected override void AfterLastMainTabPagesItem()
            {
                // The base menu entries come first, then a separator, then the four detail-tab
                // entries, so they appear below the standard items.
                base.AfterLastMainTabPagesItem();

                TabPagesMenu.DropDownItems.Add(CreateMenuSeparator("MasterDetailSeparator"));
                // The MenuItem_Detail* fields are created in Initialize, so this hook relies on
                // Initialize having run first.
                TabPagesMenu.DropDownItems.AddRange(new ToolStripItem[] {MenuItem_DetailPositions, MenuItem_DetailAbzuegeZuschlaege, MenuItem_DetailMahnungsablauf, MenuItem_DetailVorgaenge});

            }

            /// <summary>
            /// Shared click handler for the four detail-tab menu items. Initialize creates them
            /// with the numbers 1 to 4, which select pages in OkNavigatorDetail.
            /// </summary>
            private void OnDetailNavMenuItemClick(object sender, EventArgs e)
            {
                // The explicit cast needs Tag to hold a boxed int; any other value throws
                // InvalidCastException, and a null Tag throws NullReferenceException when
                // unboxing.
                int index = (int)((OKToolStripMenuItem)sender).Tag;
                if (OkNavigatorDetail.Pages[index] != null)
                {
                    // Disabled detail pages are not selected, so the menu cannot open a tab that
                    // the current master page has switched off.
                    if (OkNavigatorDetail.Pages[index].Enabled == true)
                    {
                        OkNavigatorDetail.SelectedIndex = index;
                    }
                }
            }


            #region Doc
            /// <summary>
            /// Fügt dem Aktionenmenu im Anschluss an den Button mit der Nummer <index>,
            /// an diesen Button angegliedert und alle nachfolgenden, 
            /// die individuellen Aktionenpunkte der Unterklasse hinzu
            /// </summary>
            /// <param name="Index">Aktionenbuttonnummer unter welcher individuelle Menünodes angehängt werden sollen</param>
            #endregion
            protected override void AfterAktionenItem(int Index)
            {
                // Only after action button number 2 is the copy command added. It is added before
                // calling base, so it sits ahead of whatever the base appends at this position.
                if (Index == 2)
                    AktionenMenu.DropDownItems.Add(CreateMenuItem(CmdNewAsCopy, "Aktionen"));
                // Every index, including 2, is still passed to the base so its own items are
                // added.
                base.AfterAktionenItem(Index);
            }

            #region Doc
            /// <summary>
            /// InitializeNavigation bindet die OK-Buttons an die Tabulatorkette fest ein
            /// </summary>
            #endregion
            protected override void InitializeNavigation()
            {
                // In the "Grundeinstellung" configuration the form acts as a dialog: only OK and
                // Cancel are in the tab chain, with OK first.
                if (ConfigIdP == "Grundeinstellung")
                {
                    base.InitializeNavigation(OkPanelButtonBar,
                        OkButtonOK, OkButtonCancel);
                    OkButtonOK.TabIndex = 0;
                    OkButtonCancel.TabIndex = 1;

                }
                else
                {
                    // In every other configuration the button bar starts with Close, followed by
                    // the split, edit, delete, print, sort and filter buttons, and the TabIndex
                    // values below set that order.
                    base.InitializeNavigation(OkPanelButtonBar,
                        OkButtonClose,
                        OkButtonNewSplit, OkButtonEdit, OkButtonDelete, OkButtonPrintSplit,
                        OkButtonSortSplit, OkButtonFilterSplit
                        );
                    OkButtonClose.TabIndex = 0;
                    OkButtonNewSplit.TabIndex = 1;
                    OkButtonEdit.TabIndex = 3;
                    OkButtonDelete.TabIndex = 4;

                    OkButtonPrintSplit.TabIndex = 5;

                    OkButtonSortSplit.TabIndex = 6;
                    OkButtonFilterSplit.TabIndex = 7;
                }



            }

            /// <summary>
            /// Both payment-sum labels use the shared description label color from Wo5Colors.
            /// </summary>
            private void SetLableForeColors()
            {
               SumZahlungsbetraegeMarkiertLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
               SumZahlungsbetraegeLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            }


            #region Doc
            /// <summary>
            /// Initialize initialisiert die Oberfläche
            /// setzt:
            /// - alle sonstigen (nicht in PageDefinition mit zu berücksichtigenden) Kontrollen fest
            /// 
            /// 
            /// </summary>
            #endregion
            protected override void Initialize()
            {
                // ConfigIdF decides the start master page and the detail tab shown first;
                // PageKeyToActualDetailPage maps a master page name to its detail page.
                string PageToSetModal = ConfigIdF;

                switch (PageToSetModal)
                {
                    // When opened for the dunning history, the form starts on the invoice page
                    // with the dunning detail tab, and the sub-subtitle copies the plugin
                    // subtitle.
                    case PageName_PageDetailMahnungsablauf:
                        StartPageMaster = PageName_Rechnung;
                        PluginSubSubTitle = PluginSubTitle;
                        PageKeyToActualDetailPage[StartPageMaster] = PageDetailMahnungsablauf;
                        break;
                    // Any other value of ConfigIdF, including null, starts on "all documents" with
                    // the positions tab as detail.
                    default:
                        StartPageMaster = PageName_AlleVorgaenge;
                        PageKeyToActualDetailPage[StartPageMaster] = PageDetailPositions;
                        break;
                }

                // The last argument of each item (1 to 4) is the detail navigator index that
                // OnDetailNavMenuItemClick reads back. The captions come from the page texts, so
                // renaming a page also renames its menu entry.
                MenuItem_DetailPositions = CreateMenuItem("DetailPositions", PageDetailPositions.Text, OnDetailNavMenuItemClick, 1);
                MenuItem_DetailAbzuegeZuschlaege = CreateMenuItem("DetailAbzuegeZuschlaege", PageDetailAbzuegeZuschlaege.Text, OnDetailNavMenuItemClick, 2);
                MenuItem_DetailMahnungsablauf = CreateMenuItem("DetailMahnungsablauf", PageDetailMahnungsablauf.Text, OnDetailNavMenuItemClick, 3);
                MenuItem_DetailVorgaenge = CreateMenuItem("DetailVorgaenge", PageDetailVorgaenge.Text, OnDetailNavMenuItemClick, 4);

                #region Master_Preselection


                // Each preselection holds two where conditions, one for the documents data set and
                // one for "Historie", so choosing a time range filters the master grid and the
                // history grid together.
                OKPreselectBar.Preselection preselectLastSevenDaysVorgaenge =
                   new OKPreselectBar.Preselection("Vorgänge der letzten 7 Tage");
                preselectLastSevenDaysVorgaenge.WhereConditions.Add(DataSetKey_Vorgaenge, LastSevenDaysVorgaenge);
                preselectLastSevenDaysVorgaenge.WhereConditions.Add("Historie", LastSevenDaysHistorie);

                OKPreselectBar.Preselection preselectLastTwelveMonthVorgaenge =
                   new OKPreselectBar.Preselection("Vorgänge der letzten 12 Monate");
                preselectLastTwelveMonthVorgaenge.WhereConditions.Add(DataSetKey_Vorgaenge, Last12MonthVorgaenge);
                preselectLastTwelveMonthVorgaenge.WhereConditions.Add("Historie", Last12MonthHistorie);
                
                OKPreselectBar.Preselection preselectLastTwentyFourMonthsVorgaenge =
                   new OKPreselectBar.Preselection("Vorgänge der letzten 24 Monate");
                preselectLastTwentyFourMonthsVorgaenge.WhereConditions.Add(DataSetKey_Vorgaenge, Last24MonthVorgaenge);
                preselectLastTwentyFourMonthsVorgaenge.WhereConditions.Add("Historie", Last24MonthHistorie);
                
                OKPreselectBar.Preselection preselectLastThirtySixMonthsVorgaenge =
                   new OKPreselectBar.Preselection("Vorgänge der letzten 36 Monate");
                preselectLastThirtySixMonthsVorgaenge.WhereConditions.Add(DataSetKey_Vorgaenge, Last36MonthVorgaenge);
                preselectLastThirtySixMonthsVorgaenge.WhereConditions.Add("Historie", Last36MonthHistorie);

                OKPreselectBar.Preselection preselectThisMonthVorgaenge =
                   new OKPreselectBar.Preselection("Vorgänge aus diesem Monat");
                preselectThisMonthVorgaenge.WhereConditions.Add(DataSetKey_Vorgaenge, ThisMonthVorgaenge);
                preselectThisMonthVorgaenge.WhereConditions.Add("Historie", ThisMonthHistorie);

                OKPreselectBar.Preselection preselectLastMonthVorgaenge =
                   new OKPreselectBar.Preselection("Vorgänge aus dem letzten Monat");
                preselectLastMonthVorgaenge.WhereConditions.Add(DataSetKey_Vorgaenge, LastMonthVorgaenge);
                preselectLastMonthVorgaenge.WhereConditions.Add("Historie", LastMonthHistorie);

                OKPreselectBar.Preselection preselectThisQuarterYearVorgaenge =
                   new OKPreselectBar.Preselection("Vorgänge aus diesem Quartal");
                preselectThisQuarterYearVorgaenge.WhereConditions.Add(DataSetKey_Vorgaenge, ThisQuarterYearVorgaenge);
                preselectThisQuarterYearVorgaenge.WhereConditions.Add("Historie", ThisQuarterYearHistorie);
                
                OKPreselectBar.Preselection preselectThisHalfYearVorgaenge =
                   new OKPreselectBar.Preselection("Vorgänge aus diesem Halbjahr");
                preselectThisHalfYearVorgaenge.WhereConditions.Add(DataSetKey_Vorgaenge, ThisHalfYearVorgaenge);
                preselectThisHalfYearVorgaenge.WhereConditions.Add("Historie", ThisHalfYearHistorie);

                OKPreselectBar.Preselection preselectThisYearVorgaenge =
                   new OKPreselectBar.Preselection("Vorgänge aus diesem Jahr");
                preselectThisYearVorgaenge.WhereConditions.Add(DataSetKey_Vorgaenge, ThisYearVorgaenge);
                preselectThisYearVorgaenge.WhereConditions.Add("Historie", ThisYearHistorie);

                OKPreselectBar.Preselection preselectLastYearVorgaenge =
                   new OKPreselectBar.Preselection("Vorgänge aus dem letzten Jahr");
                preselectLastYearVorgaenge.WhereConditions.Add(DataSetKey_Vorgaenge, LastYearVorgaenge);
                preselectLastYearVorgaenge.WhereConditions.Add("Historie", LastYearHistorie);

                OKPreselectBar.Preselection preselectBeforeLastYearVorgaenge =
                   new OKPreselectBar.Preselection("Vorgänge vor dem letzten Jahr");
                preselectBeforeLastYearVorgaenge.WhereConditions.Add(DataSetKey_Vorgaenge, BeforeLastYearVorgaenge);
                preselectBeforeLastYearVorgaenge.WhereConditions.Add("Historie", BeforeLastYearHistorie);

                // The "Keine Vorgänge" preselection uses the NoVorgaenge and NoHistorie conditions
                // for the two data sets.
                OKPreselectBar.Preselection preselectNoVorgaenge =
                   new OKPreselectBar.Preselection("Keine Vorgänge");
                preselectNoVorgaenge.WhereConditions.Add(DataSetKey_Vorgaenge, NoVorgaenge);
                preselectNoVorgaenge.WhereConditions.Add("Historie", NoHistorie);

                
                // The preselections are listed in the order they are passed here: first a
                // preselection named after the "all documents" page with no where conditions, then
                // "Keine Vorgänge", then the time ranges.
                OKPreselectBar.SessionInfo session = new OKPreselectBar.SessionInfo(0, 
                    new OKPreselectBar.Preselection(PageName_AlleVorgaenge),
                    preselectNoVorgaenge,
                    preselectLastSevenDaysVorgaenge, 
                    preselectLastTwelveMonthVorgaenge,
                    preselectLastTwentyFourMonthsVorgaenge,
                    preselectLastThirtySixMonthsVorgaenge, 
                    preselectThisMonthVorgaenge,
                    preselectLastMonthVorgaenge,
                    preselectThisQuarterYearVorgaenge,
                    preselectThisHalfYearVorgaenge, 
                    preselectThisYearVorgaenge,
                    preselectLastYearVorgaenge, 
                    preselectBeforeLastYearVorgaenge);

                // The complete session is assigned to the master preselection bar at once.
                OkPreselectBarMaster.SessionState = session;
            #endregion

            #region Master_DetailBinding
            // Datenbindungen erzeugen

            var b_OKScheinTypen =
                Add_DataSetBinding(
                    DataSetKey_Vorgaenge, 
                    DataSet_VorgaengeMain,
                    DGVMainVorgaenge);

            // The detail bindings take the master binding b_OKScheinTypen as their parent, so the
            // master binding has to be created first. The positions grid and the
            // surcharge/deduction grid then follow the selected master row.
            Add_DataSetBinding(
                DataSetKey_Vorgaenge, 
                DataSet_VorgaengeDetails, 
                b_OKScheinTypen,
                DGVDetailPositions);

            Add_DataSetBinding(
                DataSetKey_Vorgaenge, 
                DataSet_ZuschlagAbzug,
                b_OKScheinTypen, 
                DGVDetailAbzuegeZuschlaege);


            // History gets its own master binding under the "Historie" key, separate from the
            // document bindings, and history preselection conditions are stored under that same
            // key.
            var b_OKScheinTypenHist =
                Add_DataSetBinding(
                    "Historie",
                    DataSet_HistoryMain,
                    DGVMainHistory);

            // The history detail grid is bound as a child of the history master binding, in the
            // same way as the document details above.
            Add_DataSetBinding(
                "Historie",
                DataSet_HistoryDetails,
                b_OKScheinTypenHist,
                DGVDetailVorgaenge);


           #endregion

           #region PageDefinition


            // 'Alle Seiten' //////////////

            IComponent[] vorgaengeComponentsMitMahnung = new IComponent[] {
                DGVMainVorgaenge, 
                DGVDetailPositions, DGVDetailAbzuegeZuschlaege, DGVDetailAbzuegeZuschlaegeBetragsmaessig, DGVDetailMahnungsablauf, 
                PageDetailPositions, PageDetailAbzuegeZuschlaege, PageDetailMahnungsablauf,
                MenuItem_DetailPositions, MenuItem_DetailAbzuegeZuschlaege, MenuItem_DetailMahnungsablauf,
                PanelFuss };

            // Same as the list above but without the dunning page and its menu item, so only pages
            // given the "MitMahnung" list offer the dunning detail tab.
            IComponent[] vorgaengeComponents = new IComponent[] {
                DGVMainVorgaenge, 
                DGVDetailPositions, DGVDetailAbzuegeZuschlaege, DGVDetailAbzuegeZuschlaegeBetragsmaessig, DGVDetailMahnungsablauf, 
                PageDetailPositions, PageDetailAbzuegeZuschlaege, 
                MenuItem_DetailPositions, MenuItem_DetailAbzuegeZuschlaege,
                PanelFuss };

            // "All documents" has no condition on its page source and uses the component list that
            // includes dunning.
            Add_PageDefinition(PageName_AlleVorgaenge,
            new PageSource[] { new PageSource(DataSetKey_Vorgaenge) },
            vorgaengeComponentsMitMahnung);

            // Each document-type page fills PageConditionFormat with its own pair of numbers (here
            // 3 and 5) to narrow the documents data set to that tab.
            Add_PageDefinition(PageName_Angebot,
            new PageSource[] { new PageSource(DataSetKey_Vorgaenge, string.Format(PageConditionFormat, 3, 5)) },
            vorgaengeComponents);

            Add_PageDefinition(PageName_Kostenschaetzung,
            new PageSource[] { new PageSource(DataSetKey_Vorgaenge, string.Format(PageConditionFormat, 23, 25)) },
            vorgaengeComponents);

            Add_PageDefinition(PageName_Auftragsbestaetigung,
            new PageSource[] { new PageSource(DataSetKey_Vorgaenge, string.Format(PageConditionFormat, 7, 9)) },
            vorgaengeComponents);

            // Invoices use a separate four-value format and, like "all documents", get the dunning
            // components.
            Add_PageDefinition(PageName_Rechnung,
            new PageSource[] { new PageSource(DataSetKey_Vorgaenge, string.Format(PageConditionFormat_Rechnung, 11, 13, 27, 29)) },
            vorgaengeComponentsMitMahnung);

            // Delivery notes use their own format with a single value.
            Add_PageDefinition(PageName_Lieferschein,
            new PageSource[] { new PageSource(DataSetKey_Vorgaenge, string.Format(PageConditionFormat_Lieferschein, 1)) },
            vorgaengeComponents);

            Add_PageDefinition(PageName_Gutschrift,
            new PageSource[] { new PageSource(DataSetKey_Vorgaenge, string.Format(PageConditionFormat, 15, 17)) },
            vorgaengeComponents);

            Add_PageDefinition(PageName_Bestellung,
            new PageSource[] { new PageSource(DataSetKey_Vorgaenge, string.Format(PageConditionFormat, 19, 21)) },
            vorgaengeComponents);

            
            // 'Historie' /////////////////

            IComponent[] historieComponents = new IComponent[] {
                DGVMainHistory, 
                DGVDetailVorgaenge, 
                PageDetailVorgaenge,
                MenuItem_DetailVorgaenge };

            // The history page uses only the history components and the "Historie" source without
            // a condition.
            Add_PageDefinition("Historie",
            new PageSource[] { new PageSource("Historie") },
            historieComponents);
 
            // Without the Seeing right for RS_Eing_Rechnung, the footer panel is collapsed to
            // height 0. It stays in the component lists but takes no space, which matches
            // AdjustLayout giving the grid the full panel height in that case.
            if (!UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.RS_Eing_Rechnung, UserAccessRights.Right.Seeing))
            {
                PanelFuss.Height = 0;
            }

            //--------------------------------------------------------------------
            base.Initialize();
            //--------------------------------------------------------------------

            #endregion

        }


            /// <summary>
            /// With no master page selected, nothing happens. The history tab keeps the base
            /// splitter behaviour, while document tabs are clamped so the splitter never goes above
            /// localSplitContainerMasterDetailMinSplitterDistance.
            /// </summary>
            protected override void SplitContainerMasterDetail_SplitterMoved(object sender, SplitterEventArgs e)
            {
                if (OkNavigatorContent.SelectedPage != null)
                {
                    if (OkNavigatorContent.SelectedPage.Name == "Historie")
                    {
                        base.SplitContainerMasterDetail_SplitterMoved(sender, e);
                    }
                    else if (OkSplitContainerMasterDetail.SplitterDistance < localSplitContainerMasterDetailMinSplitterDistance)
                    {
                        // Setting SplitterDistance here can move the splitter again; when the
                        // distance is already at the minimum, the clamp branch is not taken again.
                        OkSplitContainerMasterDetail.SplitterDistance = localSplitContainerMasterDetailMinSplitterDistance;
                    }
                }
            }

            #region Doc
            /// <summary>
            /// CustomLayout gleicht diverse Controls (z.B. Tabs im NavigationControl) auf die Fenstergröße ab
            /// </summary>
            #endregion
            protected override void CustomLayout()
            {
                // The base layout runs first, then the detail navigator is fitted to the updated
                // Panel2 size.
                base.CustomLayout();
                AdjustDetailLayout();
            }

            #region private
            #region Doc
            /// <summary>
            /// AdjustLayout passt die (Master-)DGVen in Breite
            /// und Höhe an die jeweilige Containersituation an
            /// </summary>
            #endregion
            private void AdjustLayout()
            {
                // ResumeLayout(false) at the end resumes layout without forcing an immediate pass,
                // so the new sizes take effect on the next layout.
                this.SuspendLayout();
                try
                {
                    DGVMainVorgaenge.Location = new System.Drawing.Point(0, 0);

                    // When the user may see invoice data, the footer sits below the grid. Example:
                    // Panel1 height 400 and PanelFuss height 60 give a grid height of 340; without
                    // the right the grid gets all 400.
                    if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.RS_Eing_Rechnung, UserAccessRights.Right.Seeing))
                    {
                        DGVMainVorgaenge.Height = OkSplitContainerMasterDetail.Panel1.Height - PanelFuss.Height;

                    }
                    else 
                    { 
                        DGVMainVorgaenge.Height = OkSplitContainerMasterDetail.Panel1.Height;
                    }

                    DGVMainVorgaenge.Width = OkSplitContainerMasterDetail.Panel1.Width;
                    // Anchoring on all four sides keeps the grid stretching with Panel1 after this
                    // first sizing.
                    DGVMainVorgaenge.Anchor = 
                        AnchorStyles.Top |  AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                }
                finally
                {
                    this.ResumeLayout(false);
                }
            }

            #region Doc
            /// <summary>
            /// AdjustLayout passt das (Detail-)Navigationcontrol
            /// an die jeweilige Containersituation an
            /// </summary>
            #endregion
            private void AdjustDetailLayout()
            {
                this.SuspendLayout();
                try
                {
                    // Padding is summed per axis so the navigator fits inside Panel2 and leaves
                    // room for the detail button bar.
                    int PaddingVertical = OkSplitContainerMasterDetail.Panel2.Padding.Top
                        + OkSplitContainerMasterDetail.Panel2.Padding.Bottom;
                    int PaddingHorizontal = OkSplitContainerMasterDetail.Panel2.Padding.Left
                        + OkSplitContainerMasterDetail.Panel2.Padding.Right;

                    OkNavigatorDetail.Top = OkSplitContainerMasterDetail.Panel2.Padding.Top;
                    OkNavigatorDetail.Left = OkSplitContainerMasterDetail.Panel2.Padding.Left;
                    // Example: Panel2 of 300×200 with padding 5 on each side and a 30-pixel button
                    // bar places the navigator at (5,5), 290 wide and 200−30−10 = 160 high.
                    OkNavigatorDetail.Width = OkSplitContainerMasterDetail.Panel2.Width - PaddingHorizontal;
                    OkNavigatorDetail.Height = OkSplitContainerMasterDetail.Panel2.Height
                        - OkDetailButtonBar.Height - PaddingVertical;

                    OkNavigatorDetail.Anchor =
                    AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    // The detail button bar is docked to the bottom, which is why its height is
                    // subtracted from the navigator height.
                    OkDetailButtonBar.Dock = DockStyle.Bottom;
                }
                finally
                {
                    this.ResumeLayout(false);
                }
            }

            #region Doc
            /// <summary>
            /// AdjustLayout_PageDetailMahnungsablauf passt die DGV-Mahnungsablauf
            /// in Breite und Höhe an die Containersituation an
            /// </summary>
            #endregion
            private void AdjustLayout_PageDetailMahnungsablauf()
            {
                this.SuspendLayout();
                try
                {
                    // This check uses the Editing right of RS_Eing_Rechnung, not the Seeing right
                    // used for the footer elsewhere. With it, the dunning grid sits below the
                    // page's top padding and leaves room for the footer height.
                    if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.RS_Eing_Rechnung, UserAccessRights.Right.Editing))
                    {
                        DetailMahnungsVerlaufLbl.Visible = false;

                        DGVDetailMahnungsablauf.Location = new System.Drawing.Point(0, PageDetailMahnungsablauf.Padding.Top);
                        DGVDetailMahnungsablauf.Height =
                            PageDetailMahnungsablauf.Height - PanelFuss.Height - PageDetailMahnungsablauf.Padding.Top;
                        DGVDetailMahnungsablauf.Width = PageDetailMahnungsablauf.Width;
                        DGVDetailMahnungsablauf.Anchor =
                            AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    }
                    else
                    {
                        // Without that right, the explanation label fills the page, the grid is
                        // collapsed to height 0 and the footer panel is hidden, so no dunning data
                        // is visible.
                        DetailMahnungsVerlaufLbl.Visible = true;
                        DetailMahnungsVerlaufLbl.Dock = DockStyle.Fill;
                        DetailMahnungsVerlaufLbl.Text = "Der Mahnungsverlauf kann mit den aktuellen Benutzerrechten nicht eingesehen werden.";
                        DGVDetailMahnungsablauf.Height = 0;
                        PanelFuss.Visible = false;
                    }

                }
                finally
                {
                    this.ResumeLayout(false);
                }
            }

            #endregion private

                #region Doc
                /// <summary>
                /// CleanupPageContents_PostStoreSelections bereinigt die Inhalte des Master- und Detailcontainers
                /// (macht die DGVen unsichtbar) und richtet die Auswahllisten neu her.
                /// Der Detailcontainer wird im Anschluss mittels Datenbindung neu gefüllt (aber nur bei Bedarf)
                /// </summary>
                /// <param name="ActualPage">die momentan aktuelle KryptonPage im Master-Container</param>
                /// <param name="PageToShow">die als Nächstes anzuzeigende KryptonPage im Master-Container</param> 
                #endregion
                protected override void CleanupPageContents_PostStoreSelections(KryptonPage ActualPage, KryptonPage PageToShow)
                {
                    // The detail tab is stored only when really leaving one master page for
                    // another, keyed by the name of the page being left; on the first call
                    // ActualPage is null and nothing is stored.
                    if (ActualPage != null)
                    {
                        if (ActualPage != PageToShow)
                        {
                            // Speichern der unteren Tab-Seite aus dem alten in den neuen DetailKontext
                            PageKeyToActualDetailPage[ActualPage.Name] = OkNavigatorDetail.SelectedPage;
                        }
                    }
                    // Detail selection is suspended before the on-demand detail data is updated
                    // and the base cleanup runs, so the navigator does not react to selection
                    // changes during the switch.
                    OkNavigatorDetail.SuspendSelect();

                    // PageToShow.Name is read without a null check, so PageToShow must not be
                    // null. The on-demand detail data is prepared for the incoming page before the
                    // base cleanup.
                    base.UpdateOnDemandDetailDataHandler(PageToShow.Name);

                    base.CleanupPageContents_PostStoreSelections(ActualPage, PageToShow);
                }
        }
}
#pragma warning restore 150
