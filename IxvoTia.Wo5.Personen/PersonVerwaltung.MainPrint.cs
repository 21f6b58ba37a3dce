/*
 * Fills the main print button's drop-down menu from scratch, choosing its entries by the page
 * currently shown. The own-accounts page gets a single business-card entry. Every other page gets
 * five headed groups whose entries all call the same CmdPrint_Execute handler and differ only by
 * their call-type value. The menu follows ActualPageName at the moment of the call, so it has to
 * be rebuilt after the page changes to stay in step.
 */
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.Personen.Properties;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonVerwaltung
    {
        /// <summary>
        /// Builds the drop-down of the main print button for the page shown: the address list,
        /// the master data (all on one page or each address on its own page) and the labels in
        /// three sizes with the master or the delivery address; for the own records the business
        /// cards. Each entry carries its Local_CallType_PrintSend value as Tag, which
        /// Prepare_PrintJob reads when CmdPrint_Execute runs.
        /// </summary>
        private void CreateCMI_MainPrint()
        {
            KryptonContextMenuItems CMIS_ = this.OkButtonPrintSplit.KitContextMenuItems;
            // Clearing first keeps repeated calls from stacking duplicate entries when the user
            // switches between pages.
            CMIS_.Items.Clear();

            // The own-accounts check comes first and returns early, so none of the address,
            // master-data or label entries appear on that page.
            if (ActualPageName == PageName_Eigen)
            {
                CMIS_.Items.Add(CMCHelper.CreateMenuHeading(PrintDisplay_VKarten));
                // Only printing is offered here; business cards have no PDF or Excel variant.
                CMIS_.Items.Add(CMCHelper.CreateItem("drucken", Resources.Print_16, Local_CallType_PrintSend.Print_Main_Visitenkarten, CmdPrint_Execute));
                return;
            }

            // The three address-list entries differ only in output: printer, PDF file or Excel
            // file.
            CMIS_.Items.Add(CMCHelper.CreateMenuHeading(PrintDisplay_Adressen));
            CMIS_.Items.Add(CMCHelper.CreateItem("drucken", Resources.Print_16, Local_CallType_PrintSend.Print_Main_List, CmdPrint_Execute));
            CMIS_.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Resources.Pdf_16, Local_CallType_PrintSend.Print_Main_ListAsPDF, CmdPrint_Execute));
            CMIS_.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Resources.ExcelExport_16, Local_CallType_PrintSend.Print_Main_ListAsEXCEL, CmdPrint_Execute));

            CMIS_.Items.Add(CMCHelper.CreateMenuHeading(PrintDisplay_Stammdaten));
            CMIS_.Items.Add(CMCHelper.CreateItem("drucken", Resources.Print_16, Local_CallType_PrintSend.Print_Main_Stammdaten, CmdPrint_Execute));
            CMIS_.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Resources.Pdf_16, Local_CallType_PrintSend.Print_Main_StammdatenAsPDF, CmdPrint_Execute));
            CMIS_.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Resources.ExcelExport_16, Local_CallType_PrintSend.Print_Main_StammdatenAsEXCEL, CmdPrint_Execute));

            // This group repeats the three master-data outputs with each address on its own page,
            // using separate call-type values.
            CMIS_.Items.Add(CMCHelper.CreateMenuHeading(PrintDisplay_Stammdaten_JedesAufSeite));
            CMIS_.Items.Add(CMCHelper.CreateItem("drucken", Resources.Print_16, Local_CallType_PrintSend.Print_Main_Stammdaten_JedesAufSeite, CmdPrint_Execute));
            CMIS_.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Resources.Pdf_16, Local_CallType_PrintSend.Print_Main_StammdatenAsPDF_JedesAufSeite, CmdPrint_Execute));
            CMIS_.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Resources.ExcelExport_16, Local_CallType_PrintSend.Print_Main_StammdatenAsEXCEL_JedesAufSeite, CmdPrint_Execute));

            // Both label groups list the same three sizes in the same order, so a new size should
            // be added to both groups.
            CMIS_.Items.Add(CMCHelper.CreateMenuHeading("Etiketten mit Stammdaten"));
            CMIS_.Items.Add(CMCHelper.CreateItem(PrintDisplay_Eti70x50_8_MitStammdaten, Resources.Print_16, Local_CallType_PrintSend.Print_Main_Eti70x50_8_MitStammdaten, CmdPrint_Execute));
            CMIS_.Items.Add(CMCHelper.CreateItem(PrintDisplay_Eti70x42_2_MitStammdaten, Resources.Print_16, Local_CallType_PrintSend.Print_Main_Eti70x42_2_MitStammdaten, CmdPrint_Execute));
            CMIS_.Items.Add(CMCHelper.CreateItem(PrintDisplay_Eti148x105_MitStammdaten, Resources.Print_16, Local_CallType_PrintSend.Print_Main_Eti148x105_MitStammdaten, CmdPrint_Execute));

            // Uses the same sizes as the group above, but under the delivery-address heading with
            // its own call-type values.
            CMIS_.Items.Add(CMCHelper.CreateMenuHeading("Etiketten mit Lieferanschrift"));
            CMIS_.Items.Add(CMCHelper.CreateItem(PrintDisplay_Eti70x50_8_MitLieferdaten, Resources.Print_16, Local_CallType_PrintSend.Print_Main_Eti70x50_8_MitLieferdaten, CmdPrint_Execute));
            CMIS_.Items.Add(CMCHelper.CreateItem(PrintDisplay_Eti70x42_2_MitLieferdaten, Resources.Print_16, Local_CallType_PrintSend.Print_Main_Eti70x42_2_MitLieferdaten, CmdPrint_Execute));
            CMIS_.Items.Add(CMCHelper.CreateItem(PrintDisplay_Eti148x105_MitLieferdaten, Resources.Print_16, Local_CallType_PrintSend.Print_Main_Eti148x105_MitLieferdaten, CmdPrint_Execute));
        }
    }
}
