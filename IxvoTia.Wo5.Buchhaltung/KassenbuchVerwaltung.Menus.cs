namespace IxvoTia.Wo5.Buchhaltung
{
    using IxvoTia.OfficeKit.GUIBase.BaseForms;
    using IxvoTia.OfficeKit.Krypton.Toolkit;

    public sealed partial class KassenbuchVerwaltung
    {
        /// <summary>
        /// The status bar shows what this window is for until a control sends its own info.
        /// </summary>
        private void AttachContextInfos()
        {
            ContextInformation = "Verwalten Sie Ihre Kassenbücher und Zusatzkassenbücher.";
        }

        /// <summary>
        /// Builds the print menu: the list of cash books to printer, PDF or Excel
        /// (Prepare_PrintJob), and the selected cash book itself (Print_Distinct).
        /// </summary>
        private void CreateCMI_MasterPrint()
        {
            OkButtonPrintSplit.KitContextMenuItems.Items.Clear();

            KryptonContextMenuItems list = new KryptonContextMenuItems();
            list.Items.Add(CMCHelper.CreateMenuHeading("Kassenbücher"));
            list.Items.Add(CMCHelper.CreateItem("drucken", Properties.Resources.Print_16, Wo5MainWindow.CallType_PrintSend.Print, CmdPrint_Execute));
            list.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Properties.Resources.Pdf_16, Wo5MainWindow.CallType_PrintSend.PDF, CmdPrint_Execute));
            list.Items.Add(CMCHelper.CreateItem("als EXCEL-Datei abspeichern", Properties.Resources.ExcelExport_16, Wo5MainWindow.CallType_PrintSend.EXCEL, CmdPrint_Execute));
            OkButtonPrintSplit.KitContextMenuItems.Items.Add(list);

            KryptonContextMenuItems distinct = new KryptonContextMenuItems();
            distinct.Items.Add(CMCHelper.CreateMenuHeading("Markiertes Kassenbuch"));
            distinct.Items.Add(CMCHelper.CreateItem("drucken", Properties.Resources.Print_16, Wo5MainWindow.CallType_PrintSend.Print_New, PrintMasterDistinct));
            distinct.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Properties.Resources.Pdf_16, Wo5MainWindow.CallType_PrintSend.Print_PDF_New, PrintMasterDistinct));
            distinct.Items.Add(CMCHelper.CreateItem("als EXCEL-Datei abspeichern", Properties.Resources.ExcelExport_16, Wo5MainWindow.CallType_PrintSend.Print_EXCEL_New, PrintMasterDistinct));
            OkButtonPrintSplit.KitContextMenuItems.Items.Add(distinct);
        }
    }
}
