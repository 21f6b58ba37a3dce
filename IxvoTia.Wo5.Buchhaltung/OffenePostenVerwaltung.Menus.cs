namespace IxvoTia.Wo5.Buchhaltung
{
    using IxvoTia.OfficeKit.Krypton.Toolkit;

    public sealed partial class OffenePostenVerwaltung
    {
        /// <summary>
        /// The status bar shows what this window is for until a control sends its own info.
        /// </summary>
        private void AttachContextInfos()
        {
            ContextInformation = "Verwalten Sie die offenen Posten und Mahnungsvorgänge.";
        }

        /// <summary>
        /// Builds the print menu of the open-items list to printer, PDF or Excel (Prepare_PrintJob).
        /// </summary>
        private void CreateCMI_MasterPrint()
        {
            OkButtonPrintSplit.KitContextMenuItems.Items.Clear();

            KryptonContextMenuItems list = new KryptonContextMenuItems();
            list.Items.Add(CMCHelper.CreateMenuHeading(PrintDisplay_OffenePosten));
            list.Items.Add(CMCHelper.CreateItem("drucken", Properties.Resources.Print_16, Local_CallType_OffenePostenMahnen.Print_Main_List, CmdPrint_Execute));
            list.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Properties.Resources.Pdf_16, Local_CallType_OffenePostenMahnen.Print_Main_ListAsPDF, CmdPrint_Execute));
            list.Items.Add(CMCHelper.CreateItem("als EXCEL-Datei abspeichern", Properties.Resources.ExcelExport_16, Local_CallType_OffenePostenMahnen.Print_Main_ListAsEXCEL, CmdPrint_Execute));
            OkButtonPrintSplit.KitContextMenuItems.Items.Add(list);
        }
    }
}
