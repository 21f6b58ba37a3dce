/*
 * Builds the drop-down menu behind the split button for creating a new document, choosing entries
 * from the active page name and the type of the document in the main grid. A single method empties
 * the menus and then adds headings, separators and items in a fixed order: a netto group, a brutto
 * group and a neutral delivery-note group. Each item pairs a label with a plugin call descriptor
 * and the shared NewVorgang handler. Template entries are offered per page. Copy entries appear
 * only when the grid holds data and its type ID equals the exact netto, brutto or neutral type
 * that entry copies.
 */
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase;
using DataTableTyping = IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Vorgang.Properties;

namespace IxvoTia.Wo5.Vorgang
{
    public sealed partial class VorgangVerwaltung : Wo5MasterDetailFiltered
    {
        /// <summary>
        /// Rebuilds the menu from scratch on each call, so its result depends on the page name
        /// passed in and on the grid's state at call time. It reads the grid once to get a type ID
        /// and then runs through fixed blocks. Each block tests the page name and the ID, then
        /// appends items in source order. The IsNettoButton argument is not read in this method.
        /// For example, on PageName_AlleVorgaenge with an empty grid the ID stays -1 and no copy
        /// items appear. The menu then holds 20 items: netto heading, 7 templates, separator,
        /// brutto heading, 7 templates, separator, neutral heading and one Lieferschein template.
        /// </summary>
        private void CreateCMI_MainNew(string mainPageName, bool IsNettoButton)
        {
            #region Buttons Neuer Vorgang : KontextMenu für diese Buttons (Verhalten des DropDown-Pfeils des SplitButtons) erstellen

            // Alle Items des kontextMenus entfernen
            if (mainPageName != "Historie")
            {
                // Both split buttons' item lists are emptied before rebuilding, so repeated calls
                // do not pile up duplicate entries. Every Add below targets OkButtonNewSplit,
                // brutto entries included.
                OkButtonNewSplit.KitContextMenuItems.Items.Clear();
                OkButtonNewBruttoSplit.KitContextMenuItems.Items.Clear();

                // -1 acts as the "no match" value: the copy conditions below compare it against
                // the typed ID constants. While it stays -1 every copy entry is skipped, leaving
                // only template entries.
                int vorgangTypID = -1; //nichts ausgewählt bzw. 'Alle' gegeben
                // The grid's DataSource must be a BindingSource here; the direct cast throws
                // InvalidCastException for any other source type, and a null source yields null
                // passed to DataAvailable.
                if (DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMainVorgaenge.DataSource))
                {
                    // The ID returned here decides which single type, if any, also gets an "(als
                    // Kopie)" entry. Because netto and brutto variants have separate IDs, at most
                    // one copy entry matches among the netto and brutto groups.
                    vorgangTypID = DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<DataTableTyping.TVorgangTyp_FixedChoice>(DGVMainVorgaenge);
                }
                #region Auftrag

                // On the delivery-note page the whole netto/brutto block is skipped, so that page
                // only reaches the neutral block further down. Any other page, including an
                // unrecognised name, still gets the headings and the separator from this block.
                if (mainPageName != PageName_Lieferschein)
                {
                    // The heading goes first so it sits above the netto items. Even when no netto
                    // item matches the page, the heading and later the separator and brutto
                    // heading are still added.
                    OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("Vorgang - netto"));

                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Angebot)
                    {
                        // New entries call "NeuVonTemplate" with CallMode.TemplateNew_ResultingId. Copy entries call
                        // "NeuAlsKopie" with CallMode.FromExistingNew_ResultingId. Both pass the grid and the ID
                        // column name so the call can resolve the selected document.
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            PageName_Angebot,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "AngebotNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        // Trace for the Angebot page with an Angebot_netto row selected: the menu
                        // becomes netto heading, Angebot, Angebot (als Kopie), separator, brutto
                        // heading, Angebot. No brutto copy entry appears, because the selected ID
                        // is the netto one.
                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Angebot_netto) //Anbot wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Angebot (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "AngebotNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                    // Same two-step pattern as the Angebot block: the template entry depends only
                    // on the page, the copy entry also needs the grid's type ID to match. The
                    // plugin key passed is "KostenschaetzungNetto", spelled without the umlaut,
                    // unlike the ID constant's name.
                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Kostenschaetzung)
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            PageName_Kostenschaetzung,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "KostenschaetzungNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        // The copy entry shows the shortcut display text of CmdNewAsCopy and the
                        // Copy_16 icon. It calls "NeuAlsKopie" with the same plugin key as the
                        // template entry above, so template and copy for one type share that key.
                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Kostenschätzung_netto) //Kostenschätzung wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Kostenschätzung (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "KostenschaetzungNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                    // The plugin keys for this type contain "ä" ("AuftragsbestätigungNetto"),
                    // while the page-name constant's identifier is spelled with "ae". Changing
                    // either spelling changes what the plugin call receives.
                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Auftragsbestaetigung)
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            PageName_Auftragsbestaetigung,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "AuftragsbestätigungNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Auftragsbestätigung_netto) //Auftragsbestätigung wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Auftragsbestätigung (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "AuftragsbestätigungNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                    // The Rechnung page matches this block and the next one. On that page both the
                    // Rechnung and the Schlussrechnung template entries are added, in that order.
                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Rechnung)
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            PageName_Rechnung,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "RechnungNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Rechnung_netto) //Rechnung wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Rechnung (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "RechnungNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                    // No Schlussrechnung page name is tested; the final-invoice entries are
                    // reachable only from the all-documents page or the Rechnung page. The label
                    // is a literal string rather than a page-name constant.
                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Rechnung)
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            "Schlussrechnung",
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "SchlussrechnungNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        // Copying a final invoice requires a row typed Schlussrechnung_netto. A
                        // plain Rechnung_netto row only gets the Rechnung copy entry from the
                        // previous block, even on the Rechnung page.
                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Schlussrechnung_netto) //Schlussrechnung wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Schlussrechnung (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "SchlussrechnungNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                    // The template entry is labelled with the Gutschrift page name and uses the
                    // plugin key "GutschriftNetto".
                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Gutschrift)
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            PageName_Gutschrift,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "GutschriftNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        // The copy entry is keyed on the Korrekturrechnung_netto type ID and
                        // labelled "Korrekturrechnung (als Kopie)", yet it passes the same
                        // "GutschriftNetto" plugin key as the Gutschrift template entry above.
                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Korrekturrechnung_netto) //Gutschrift wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Korrekturrechnung (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "GutschriftNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                    // Last netto entry. Because items are appended in source order, reordering
                    // these blocks reorders the visible menu.
                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Bestellung)
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            PageName_Bestellung,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "BestellungNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Bestellung_netto) //Bestellung wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Bestellung (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "BestellungNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                    //Senkrechter Trenner
                    var sepTrenner = new KryptonContextMenuSeparator();
                    // Horizontal = false makes this a vertical separator, dividing the netto group
                    // from the brutto group that follows. It is added even when neither group
                    // contains items for the current page.
                    sepTrenner.Horizontal = false;
                    OkButtonNewSplit.KitContextMenuItems.Items.Add(sepTrenner);

                    // The brutto group is placed in the same OkButtonNewSplit menu, below its own
                    // heading, and mirrors the netto blocks above with the same page tests.
                    OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("- brutto"));

                    // Each brutto block passes a "...Brutto" plugin key and tests the matching
                    // *_brutto type ID. A netto row never produces a copy entry in this group.
                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Angebot)
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            PageName_Angebot,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "AngebotBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        // With an Angebot_brutto row on the Angebot page, the netto group shows
                        // only the template entry. This group shows the template plus "Angebot
                        // (als Kopie)".
                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Angebot_brutto) //Angebot wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Angebot (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "AngebotBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                    // Brutto counterpart of the Kostenschaetzung block; the plugin key
                    // "KostenschaetzungBrutto" again avoids the umlaut.
                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Kostenschaetzung)
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            PageName_Kostenschaetzung,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "KostenschaetzungBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Kostenschätzung_brutto) //Kostenschätzung wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Kostenschätzung (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "KostenschaetzungBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                    // Brutto counterpart of the Auftragsbestaetigung block; both plugin keys here
                    // use the "ä" spelling "AuftragsbestätigungBrutto".
                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Auftragsbestaetigung)
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            PageName_Auftragsbestaetigung,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "AuftragsbestätigungBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Auftragsbestätigung_brutto) //Auftragsbestätigung wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Auftragsbestätigung (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "AuftragsbestätigungBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                    // As in the netto group, the Rechnung page matches this block and the
                    // following Schlussrechnung block.
                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Rechnung)
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            PageName_Rechnung,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "RechnungBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Rechnung_brutto) //Rechnung wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Rechnung (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "RechnungBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                    // Final-invoice entries for brutto, again labelled with a literal string and
                    // reachable only from the all-documents or Rechnung page.
                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Rechnung)
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            "Schlussrechnung",
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "SchlussrechnungBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Schlussrechnung_brutto) //Schlussrechnung wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Schlussrechnung (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "SchlussrechnungBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                    // Template entry labelled with the Gutschrift page name and keyed
                    // "GutschriftBrutto".
                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Gutschrift)
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            PageName_Gutschrift,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "GutschriftBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        // Matches Korrekturrechnung_brutto. The label says Korrekturrechnung,
                        // while the plugin key stays "GutschriftBrutto", as in the netto group.
                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Korrekturrechnung_brutto) //Gutschrift wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Korrekturrechnung (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "GutschriftBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                    // Last brutto entry; after it the netto/brutto region ends. On the
                    // Lieferschein page none of the code since the earlier page-name test has run.
                    if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Bestellung)
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            PageName_Bestellung,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "BestellungBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));

                        if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Bestellung_brutto) //Bestellung wählen
                        {
                            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                                "Bestellung (als Kopie)",
                                CmdNewAsCopy.ShortcutKeyDisplayString,
                                Resources.Copy_16,
                                     GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "BestellungBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                                NewVorgang));
                        }
                    }

                }

                #endregion


                #region Lieferschein

                // The neutral delivery-note group is added on the all-documents page and the
                // Lieferschein page. On the Lieferschein page it is the only content, since the
                // netto/brutto block was skipped there.
                if (mainPageName == PageName_AlleVorgaenge || mainPageName == PageName_Lieferschein)
                {
                    //Senkrechter Trenner
                    var sepTrenner = new KryptonContextMenuSeparator();
                    // A second vertical separator is built here, so on the all-documents page the
                    // neutral group is divided from the brutto group. On the Lieferschein page
                    // this separator is the menu's first item, ahead of the "- neutral" heading.
                    sepTrenner.Horizontal = false;
                    OkButtonNewSplit.KitContextMenuItems.Items.Add(sepTrenner);

                    // The heading reads "- neutral" because delivery notes have a single type ID,
                    // with no netto or brutto variant.
                    OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("- neutral"));

                    // Here PageName_Lieferschein is used both as the label and as the plugin key
                    // for the "NeuVonTemplate" call. A change to that constant changes both.
                    OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                        PageName_Lieferschein,
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", PageName_Lieferschein, Wo5MainWindow.CallMode.TemplateNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                        NewVorgang));

                    // Only the single Lieferschein type ID enables this copy entry. With the -1
                    // default from an empty grid, the group ends after the template entry.
                    if (vorgangTypID == (int)DataTableTyping.TVorgangTyp_FixedChoice.ID.Lieferschein) //Lieferschein wählen
                    {
                        OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(
                            "Lieferschein (als Kopie)",
                            CmdNewAsCopy.ShortcutKeyDisplayString,
                            Resources.Copy_16,
                                 GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", PageName_Lieferschein, Wo5MainWindow.CallMode.FromExistingNew_ResultingId,
                                               DGVMainVorgaenge, Col_ColumnName_VorgangID),
                            NewVorgang));
                    }

                }
                #endregion

            } //IsHistorie

            #endregion

        }

    }
}
