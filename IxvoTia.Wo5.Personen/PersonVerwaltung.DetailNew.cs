/*
 * Builds and shows the detail-area context menu that creates new records for the person shown in
 * the master view, choosing its entries by which detail page is active. For the Vorgang page it
 * lists a template-based entry for each document kind in net, gross and neutral groups. For the
 * Korrespondenz page it lists letter, short letter, fax and email entries. A copy entry for a kind
 * is added next to its template entry only when the row currently selected in that page's grid has
 * that kind's type ID. Each entry carries a plugin call built from the grid and its ID column,
 * plus the handler that runs when the entry is picked.
 */
using System.Windows.Forms;
using IxvoTia.Wo5.GUIBase;
using System.Runtime.Serialization.Formatters.Binary;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using System.Drawing.Imaging;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered {


        /// <summary>
        /// Takes the name of the active detail page and compares it against the page-name
        /// constants; any other name leaves the menu with no entries but still shows it.
        /// </summary>
        private void CreateCMI_DetailNew(string detailPageName)
        {

            // Clears the old entries first so that each call starts from an empty menu and
            // repeated openings don't stack copies of the same group.
            ContextMenuDetail.Items.Clear();

            // All entries go into this single items group, which is added to the menu only after
            // the switch has filled it.
            KryptonContextMenuItems kCmis = new KryptonContextMenuItems();

            //Neuer Detaildatensatz

            switch (detailPageName)
            {
                // Each template entry here calls the Vorgang plugin with the action
                // "NeuVonTemplate" and a template key ending in Netto, Brutto or neither, and each
                // copy entry uses "NeuAlsKopie" with the same key.
                case PageName_PageDetailVorgaenge:

                    // -1 is the value used when the grid has no data; no copy condition below
                    // tests for -1, so an empty grid yields only template entries.
                    int currentVorgangTypID = -1;

                    // The DataSource is cast straight to BindingSource, so this line throws
                    // InvalidCastException if the grid is bound to any other kind of source.
                    if (DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVDetailVorgaenge.DataSource))
                    {
                        // Reads the fixed-choice type ID of the grid's current row; this one value
                        // decides which single copy entry, if any, appears in the whole Vorgang
                        // menu.
                        currentVorgangTypID = DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<TVorgangTyp_FixedChoice>(DGVDetailVorgaenge);
                    }

                    // The heading marks the start of the net group; the later "- brutto" and "-
                    // neutral" headings read as continuations of it.
                    kCmis.Items.Add(CMCHelper.CreateMenuHeading("Neuer Vorgang - netto"));

                    // Template entries carry no icon, while every copy entry passes the Copy_16
                    // image, which is how the two kinds look different in the menu.
                    kCmis.Items.Add(CMCHelper.CreateItem("Angebot",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "AngebotNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    // Each net and gross kind checks its own type ID, and no two conditions share
                    // an ID, so at most one copy entry is added per menu; e.g. a current row with
                    // ID 3 adds only "Angebot (als Kopie)" after the net "Angebot".
                    if (currentVorgangTypID == 3)
                    {
                        // Copy entries use CallMode.FromExistingNew_ResultingId and the NewVorgang handler.
                        // Template entries use CallMode.TemplateNew_ResultingId and NewVorgangWithID. Keep this pairing when
                        // adding a new document kind.
                        kCmis.Items.Add(CMCHelper.CreateItem("Angebot (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "AngebotNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    // The template key uses "ae" for the umlaut while the label shows "ä"; the key
                    // passed to the plugin is what counts, not the label.
                    kCmis.Items.Add(CMCHelper.CreateItem("Kostenschätzung",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "KostenschaetzungNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    // This copy entry repeats the template call with "NeuAlsKopie" and
                    // FromExistingNew_ResultingId, and with NewVorgang as the handler.
                    if (currentVorgangTypID == 23)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Kostenschätzung (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "KostenschaetzungNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    // This key keeps the umlaut "ä", unlike the Kostenschätzung key, so keys must
                    // be copied exactly as the plugin expects them rather than derived from the
                    // label.
                    kCmis.Items.Add(CMCHelper.CreateItem("Auftragsbestätigung",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "AuftragsbestätigungNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    if (currentVorgangTypID == 7)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Auftragsbestätigung (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "AuftragsbestätigungNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    // The net and gross Rechnung entries have the same label and differ only in
                    // the template key suffix and in the type ID that enables their copy entry.
                    kCmis.Items.Add(CMCHelper.CreateItem("Rechnung",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "RechnungNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    if (currentVorgangTypID == 11)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Rechnung (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "RechnungNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    // The entry is placed in the same order in the net and gross groups, so the
                    // two groups line up item for item.
                    kCmis.Items.Add(CMCHelper.CreateItem("Schlussrechnung",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "SchlussrechnungNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    if (currentVorgangTypID == 27)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Schlussrechnung (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "SchlussrechnungNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    // The label reads Korrekturrechnung but the template key is GutschriftNetto;
                    // label and key are independent, so renaming the label doesn't change which
                    // template the plugin opens.
                    kCmis.Items.Add(CMCHelper.CreateItem("Korrekturrechnung",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "GutschriftNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    if (currentVorgangTypID == 15)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Korrekturrechnung (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "GutschriftNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    // Bestellung is the last net kind; its copy entry, like the others, appears
                    // only when the current row's type ID matches the constant in its condition.
                    kCmis.Items.Add(CMCHelper.CreateItem("Bestellung",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "BestellungNetto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    if (currentVorgangTypID == 19)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Bestellung (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "BestellungNetto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    // A separator with Horizontal set to false is placed between the net block and
                    // the gross block; a new instance is created for each place it is used.
                    KryptonContextMenuSeparator cms = new KryptonContextMenuSeparator(); cms.Horizontal = false;
                    kCmis.Items.Add(cms);
                    // The gross group repeats the same seven kinds as the net group, with Brutto
                    // keys and a different set of type IDs for its copy conditions.
                    kCmis.Items.Add(CMCHelper.CreateMenuHeading("- brutto"));


                    // Same label as the net entry above it; only the "AngebotBrutto" key tells the
                    // two apart for the plugin.
                    kCmis.Items.Add(CMCHelper.CreateItem("Angebot",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "AngebotBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    // Gross kinds use their own IDs, so a row of the net type with the same label
                    // does not bring up this gross copy entry, and the reverse holds too.
                    if (currentVorgangTypID == 5)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Angebot (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "AngebotBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    kCmis.Items.Add(CMCHelper.CreateItem("Kostenschätzung",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "KostenschaetzungBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    if (currentVorgangTypID == 25)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Kostenschätzung (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "KostenschaetzungBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    kCmis.Items.Add(CMCHelper.CreateItem("Auftragsbestätigung",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "AuftragsbestätigungBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    if (currentVorgangTypID == 9)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Auftragsbestätigung (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "AuftragsbestätigungBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    kCmis.Items.Add(CMCHelper.CreateItem("Rechnung",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "RechnungBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    if (currentVorgangTypID == 13)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Rechnung (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "RechnungBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    kCmis.Items.Add(CMCHelper.CreateItem("Schlussrechnung",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "SchlussrechnungBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    if (currentVorgangTypID == 29)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Schlussrechnung (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "SchlussrechnungBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    // As in the net group, this entry is labelled Korrekturrechnung but opens the
                    // GutschriftBrutto template.
                    kCmis.Items.Add(CMCHelper.CreateItem("Korrekturrechnung",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "GutschriftBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    if (currentVorgangTypID == 17)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Korrekturrechnung (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "GutschriftBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    kCmis.Items.Add(CMCHelper.CreateItem("Bestellung",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "BestellungBrutto", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    if (currentVorgangTypID == 21)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Bestellung (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "BestellungBrutto", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }

                    // The variable cms is reused but given a fresh separator, so the
                    // gross-to-neutral divider is a separate object from the first one.
                    cms = new KryptonContextMenuSeparator(); cms.Horizontal = false;
                    kCmis.Items.Add(cms);
                    kCmis.Items.Add(CMCHelper.CreateMenuHeading("- neutral"));

                    // The neutral group has one kind, and its template key has no Netto or Brutto
                    // suffix.
                    kCmis.Items.Add(CMCHelper.CreateItem("Lieferschein",
                        GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+", "Lieferschein", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgangWithID));

                    // Type ID 1 here is checked against the Vorgang type read above; it is
                    // unrelated to the Korrespondenz ID 1 tested further down, because each page
                    // reads its own fixed-choice type.
                    if (currentVorgangTypID == 1)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Lieferschein (als Kopie)", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", "Lieferschein", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailVorgaenge, Col_ColumnName_VorgangID), NewVorgang));
                    }


                    // Leaves the switch with the Vorgang entries in kCmis; nothing from the
                    // Korrespondenz branch is added.
                    break;
                // Follows the same template-then-copy pattern as the Vorgang page, but with the
                // Korrespondenz plugin, grid, ID column and handlers, and without net or gross
                // groups.
                case PageName_PageDetailKorrespondenz:

                    // Starts at -1 so that, with no rows in the grid, none of the copy conditions
                    // match and only the four template entries appear.
                    int currentKorrespondenzTypID = -1;

                    // The same cast and data check as for the Vorgang grid, applied to the
                    // Korrespondenz grid, guard the type lookup on the next line.
                    if (DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVDetailKorrespondenz.DataSource))
                    {
                        currentKorrespondenzTypID = DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<TKorrespondenzTyp_FixedChoice>(DGVDetailKorrespondenz);
                    }

                    // A single heading covers all correspondence entries, so no separators are
                    // added in this branch.
                    kCmis.Items.Add(CMCHelper.CreateMenuHeading("Neues Dokument"));

                    // Template entries here use NewKorrespondenzWithID, and copy entries use
                    // NewKorrespondenz, mirroring the handler pairing of the Vorgang page.
                    kCmis.Items.Add(CMCHelper.CreateItem("Brief",
                        GetPluginCall(CompanyID_PluginID_Korrespondenz, "NeuVonTemplate", "+", "Brief", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailKorrespondenz, Col_ColumnName_KorrespondenzID), NewKorrespondenzWithID));

                    // Copy labels on this page read "als Kopie" without parentheses, unlike the
                    // Vorgang labels; the matching is done by ID, so the text is free to differ.
                    if (currentKorrespondenzTypID == 1)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Brief als Kopie", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Korrespondenz, "NeuAlsKopie", "+", "Brief", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailKorrespondenz, Col_ColumnName_KorrespondenzID), NewKorrespondenz));
                    }

                    // IDs for this page are 1, 5, 3 and 7 for the four kinds in menu order, so the
                    // order of entries does not follow the order of their IDs.
                    kCmis.Items.Add(CMCHelper.CreateItem("Kurzbrief",
                        GetPluginCall(CompanyID_PluginID_Korrespondenz, "NeuVonTemplate", "+", "Kurzbrief", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailKorrespondenz, Col_ColumnName_KorrespondenzID), NewKorrespondenzWithID));

                    if (currentKorrespondenzTypID == 5)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Kurzbrief als Kopie", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Korrespondenz, "NeuAlsKopie", "+", "Kurzbrief", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailKorrespondenz, Col_ColumnName_KorrespondenzID), NewKorrespondenz));
                    }

                    kCmis.Items.Add(CMCHelper.CreateItem("Fax",
                        GetPluginCall(CompanyID_PluginID_Korrespondenz, "NeuVonTemplate", "+", "Fax", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailKorrespondenz, Col_ColumnName_KorrespondenzID), NewKorrespondenzWithID));

                    if (currentKorrespondenzTypID == 3)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("Fax als Kopie", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Korrespondenz, "NeuAlsKopie", "+", "Fax", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailKorrespondenz, Col_ColumnName_KorrespondenzID), NewKorrespondenz));
                    }

                    // EMail goes through the same plugin action as the other correspondence kinds;
                    // only its template key and its copy ID 7 set it apart.
                    kCmis.Items.Add(CMCHelper.CreateItem("EMail",
                        GetPluginCall(CompanyID_PluginID_Korrespondenz, "NeuVonTemplate", "+", "EMail", Wo5MainWindow.CallMode.TemplateNew_ResultingId, DGVDetailKorrespondenz, Col_ColumnName_KorrespondenzID), NewKorrespondenzWithID));

                    if (currentKorrespondenzTypID == 7)
                    {
                        kCmis.Items.Add(CMCHelper.CreateItem("EMail als Kopie", IxvoTia.Wo5.Personen.Properties.Resources.Copy_16,
                            GetPluginCall(CompanyID_PluginID_Korrespondenz, "NeuAlsKopie", "+", "EMail", Wo5MainWindow.CallMode.FromExistingNew_ResultingId, DGVDetailKorrespondenz, Col_ColumnName_KorrespondenzID), NewKorrespondenz));
                    }

                    // Ends the Korrespondenz branch; the entries gathered so far are attached
                    // below.
                    break;

                // Any other page name adds no entries, yet the empty group is still attached and
                // the menu is still shown.
                default: break;
            }

            // The group is attached only after every entry is in place, then the menu is displayed
            // with whatever the chosen branch produced.
            ContextMenuDetail.Items.Add(kCmis);
            // Show is called with no position argument, so where the menu appears is left to the
            // Krypton context menu's own default.
            ContextMenuDetail.Show();
        }
    }
}
