/*
 * Builds and shows the detail-area context menu with print, PDF, Excel and email entries, choosing
 * them by the name of the selected detail page. CreateCMI_DetailPrint clears ContextMenuDetail,
 * fills one KryptonContextMenuItems group for the page, adds that group and shows the menu. Each
 * entry carries a Local_CallType_PrintSend value and one of two handlers. List output goes through
 * PrintDetailList to Prepare_PrintJob, and single-record output goes through PrintDetailDistinct
 * to Print_Distinct. Both handlers set MainCall to false before they delegate. Some Excel and
 * price-list entries appear only when HasUserRight grants u_PrintData for a given scope.
 */
using System;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.Wo5.Personen.Properties;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit;
using static IxvoTia.OfficeKit.UserAccessRights;
using static IxvoTia.Wo5.Constants.PCHelpers;
using static IxvoTia.Wo5.GUITools.DataTableInBindingSourceTools;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
    {
        #region Detail druck contextmenu

        /// <summary>
        /// detailPageName is matched against the page-name constants. A name that matches no case,
        /// like PageName_PageDetailStammdatenFremd, leaves the group empty, but the menu is still
        /// filled with that empty group and shown.
        /// </summary>
        private void CreateCMI_DetailPrint(string detailPageName)
        {
            // The menu is rebuilt from scratch on every call, so clearing first keeps entries from
            // an earlier page from piling up.
            ContextMenuDetail.Items.Clear();

            // Every entry for the page goes into this one group, which is attached to the menu
            // once, after the switch.
            KryptonContextMenuItems CMIS_ = new KryptonContextMenuItems();

            switch(detailPageName)
            {
                case PageName_PageDetailStammdatenFremd:
                    break;

                // The Vorgaenge page gets a list block and a single-record block, and both Excel
                // entries are checked against the Verkauf scope.
                case PageName_PageDetailVorgaenge:
                    // Detail druck
                    CMIS_.Items.Add(CMCHelper.CreateMenuHeading("Liste"));
                    // The three list entries share PrintDetailList and differ only in their
                    // Local_CallType_PrintSend value and icon, so the output format is carried by
                    // the call type, not by the handler.
                    CMIS_.Items.Add(CMCHelper.CreateItem("drucken", Local_CallType_PrintSend.Print_Detail_List, PrintDetailList));
                    CMIS_.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Resources.Pdf_16, Local_CallType_PrintSend.Print_Detail_ListAsPDF, PrintDetailList));
                    if(HasUserRight(StandardScopes.Verkauf, UserAccessRights.Right.u_PrintData))
                    {
                        CMIS_.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Resources.ExcelExport_16, Local_CallType_PrintSend.Print_Detail_ListAsEXCEL, PrintDetailList));
                    }

                    // Vorgang druck
                    CMIS_.Items.Add(CMCHelper.CreateMenuHeading("Vorgang"));
                    CMIS_.Items.Add(CMCHelper.CreateItem("drucken", Local_CallType_PrintSend.Print_Detail_Distinct, PrintDetailDistinct));
                    CMIS_.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Resources.Pdf_16, Local_CallType_PrintSend.Print_Detail_DistinctAsPDF, PrintDetailDistinct));
                    // Only the Excel entry needs u_PrintData in Verkauf; the email entry that
                    // follows the separator is added without any right check.
                    if(HasUserRight(StandardScopes.Verkauf, UserAccessRights.Right.u_PrintData))
                    {
                        CMIS_.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Resources.ExcelExport_16, Local_CallType_PrintSend.Print_Detail_DistinctAsEXCEL, PrintDetailDistinct));
                    }

                    // sep
                    CMIS_.Items.Add(CMCHelper.CreateSeparator());

                    // Vorgang Email
                    CMIS_.Items.Add(CMCHelper.CreateItem("als EMail senden", Resources.SendMail_16, Local_CallType_PrintSend.Send_Detail_DistinctAsEMail, PrintDetailDistinct));
                    break;

                // On the Korrespondenz page the print rights are checked against the Wawibox scope
                // instead of Verkauf.
                case PageName_PageDetailKorrespondenz:
                    // Detail druck
                    CMIS_.Items.Add(CMCHelper.CreateMenuHeading("Liste"));
                    CMIS_.Items.Add(CMCHelper.CreateItem("drucken", Local_CallType_PrintSend.Print_Detail_List, PrintDetailList));
                    CMIS_.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Resources.Pdf_16, Local_CallType_PrintSend.Print_Detail_ListAsPDF, PrintDetailList));
                    if(HasUserRight(StandardScopes.Wawibox, UserAccessRights.Right.u_PrintData))
                    {
                        CMIS_.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Resources.ExcelExport_16, Local_CallType_PrintSend.Print_Detail_ListAsEXCEL, PrintDetailList));
                    }

                    // Vorgang druck
                    if(DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVDetailKorrespondenz.DataSource))
                    {
                        // This runs only when the grid's BindingSource has data. The fixed-choice
                        // type of the grid's current data becomes a config fragment, and that
                        // fragment is used as the heading text.
                        string cfgKorrTyp = GetConfigIdFragment_KorrespondenzTyp(DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<TKorrespondenzTyp_FixedChoice>(DGVDetailKorrespondenz));
                        CMIS_.Items.Add(CMCHelper.CreateMenuHeading(cfgKorrTyp));
                        switch(cfgKorrTyp)
                        {
                            // Only the "EMail" type adds a send entry and a separator; any other
                            // type gets its heading followed directly by the print entries.
                            case "EMail":
                                CMIS_.Items.Add(CMCHelper.CreateItem("senden", Resources.SendMail_16, Local_CallType_PrintSend.Send_Detail_DistinctAsEMail, PrintDetailDistinct));
                                CMIS_.Items.Add(CMCHelper.CreateSeparator());
                                break;
                        }
                    }
                    // These print and PDF entries are added even when the grid has no data. In
                    // that case no type heading comes before them, so they follow the list block
                    // directly.
                    CMIS_.Items.Add(CMCHelper.CreateItem("drucken", Local_CallType_PrintSend.Print_Detail_Distinct, PrintDetailDistinct));
                    CMIS_.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Resources.Pdf_16, Local_CallType_PrintSend.Print_Detail_DistinctAsPDF, PrintDetailDistinct));
                    if(HasUserRight(StandardScopes.Wawibox, UserAccessRights.Right.u_PrintData))
                    {
                        CMIS_.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Resources.ExcelExport_16, Local_CallType_PrintSend.Print_Detail_DistinctAsEXCEL, PrintDetailDistinct));
                    }
                    break;

                // The heading here uses ActualPage.Text, and this page's Excel entry is not gated
                // by any right.
                case PageName_PageDetailUmsaetze:
                    // Detail druck
                    CMIS_.Items.Add(CMCHelper.CreateMenuHeading("Umsätze mit " + ActualPage.Text));
                    CMIS_.Items.Add(CMCHelper.CreateItem("drucken", Local_CallType_PrintSend.Print_Detail_List, PrintDetailList));
                    CMIS_.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Resources.Pdf_16, Local_CallType_PrintSend.Print_Detail_ListAsPDF, PrintDetailList));
                    CMIS_.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Resources.ExcelExport_16, Local_CallType_PrintSend.Print_Detail_ListAsEXCEL, PrintDetailList));
                    break;

                // The heading takes the visible text of the selected detail page plus " Liste".
                case PageName_PageDetailArtikel:
                    // Detail druck
                    CMIS_.Items.Add(CMCHelper.CreateMenuHeading(OkNavigatorDetail.SelectedPage.Text + " Liste"));
                    CMIS_.Items.Add(CMCHelper.CreateItem("drucken", Local_CallType_PrintSend.Print_Detail_List, PrintDetailList));
                    CMIS_.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Resources.Pdf_16, Local_CallType_PrintSend.Print_Detail_ListAsPDF, PrintDetailList));
                    CMIS_.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Resources.ExcelExport_16, Local_CallType_PrintSend.Print_Detail_ListAsEXCEL, PrintDetailList));

                    // The price-list block needs both the content navigator on the Lieferanten
                    // page and u_PrintData in Verkauf. Its Excel entry also needs the ArtikelDB
                    // right. For example, a user with Verkauf but not ArtikelDB sees price-list
                    // print and PDF, but no Excel.
                    if(OkNavigatorContent.SelectedPage.Name == PageName_Lieferanten && HasUserRight(StandardScopes.Verkauf, UserAccessRights.Right.u_PrintData))
                    {
                        CMIS_.Items.Add(CMCHelper.CreateMenuHeading("Preisliste (mit allen Preisen)"));
                        CMIS_.Items.Add(CMCHelper.CreateItem("drucken", Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_List, PrintDetailList));
                        CMIS_.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Resources.Pdf_16, Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_ListAsPDF, PrintDetailList));
                        if(HasUserRight(StandardScopes.ArtikelDB, UserAccessRights.Right.u_PrintData))
                        {
                            CMIS_.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Resources.ExcelExport_16, Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_ListAsExcel, PrintDetailList));
                        }
                    }
                    break;

                // The "or" pattern lets both page names share one branch, and both get the same
                // three list entries with no right check.
                case PageName_PageDetailArtikel0 or PageName_PageDetailKundenVonV:
                    // Detail druck
                    CMIS_.Items.Add(CMCHelper.CreateMenuHeading(OkNavigatorDetail.SelectedPage.Text + " Liste"));
                    CMIS_.Items.Add(CMCHelper.CreateItem("drucken", Local_CallType_PrintSend.Print_Detail_List, PrintDetailList));
                    CMIS_.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Resources.Pdf_16, Local_CallType_PrintSend.Print_Detail_ListAsPDF, PrintDetailList));
                    CMIS_.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Resources.ExcelExport_16, Local_CallType_PrintSend.Print_Detail_ListAsEXCEL, PrintDetailList));
                    break;

                // On the Offene Posten page the Excel entry is gated by the Buchhaltung scope.
                case PageName_PageDetailOffenePosten:
                    // Detail druck
                    CMIS_.Items.Add(CMCHelper.CreateMenuHeading(OkNavigatorDetail.SelectedPage.Text + " Liste"));
                    CMIS_.Items.Add(CMCHelper.CreateItem("drucken", Local_CallType_PrintSend.Print_Detail_List, PrintDetailList));
                    CMIS_.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Resources.Pdf_16, Local_CallType_PrintSend.Print_Detail_ListAsPDF, PrintDetailList));
                    if(HasUserRight(StandardScopes.Buchhaltung, UserAccessRights.Right.u_PrintData))
                    {
                        CMIS_.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Resources.ExcelExport_16, Local_CallType_PrintSend.Print_Detail_ListAsEXCEL, PrintDetailList));
                    }
                    break;

                default:
                    break;

            }

            // The group is added after the switch, so every path, including default, adds exactly
            // one group.
            ContextMenuDetail.Items.Add(CMIS_);
            // Show is called whether or not the group received any entries.
            ContextMenuDetail.Show();
        }

        /// <summary>
        /// Handler for every list-style entry. MainCall is reset before the call, so
        /// Prepare_PrintJob runs with the flag false whenever it is reached from the detail menu.
        /// </summary>
        private void PrintDetailList(object sender, EventArgs e)
        {
            this.MainCall = false;
            Prepare_PrintJob(sender, e);
        }

        /// <summary>
        /// Handler for every single-record entry, including email send. It clears MainCall the same
        /// way before handing the sender and arguments to Print_Distinct.
        /// </summary>
        private void PrintDetailDistinct(object sender, EventArgs e)
        {
            this.MainCall = false;
            Print_Distinct(sender, e);
        }

        #endregion
    }
}
