namespace IxvoTia.Wo5.Buchhaltung
{
    using IxvoTia.OfficeKit.GUIBase.BaseForms;
    using IxvoTia.OfficeKit.Krypton.Toolkit;

    public sealed partial class KassenbuchDiskret
    {
        /// <summary>
        /// Builds the print menu of the cash book: printer, PDF or Excel, each carrying its print
        /// mode in Tag for CmdPrint_Execute.
        /// </summary>
        private void CreatePrintContextMenuItems()
        {
            OkButtonPrintSplit.KitContextMenuItems.Items.Clear();

            KryptonContextMenuItems items = new KryptonContextMenuItems();
            items.Items.Add(CMCHelper.CreateMenuHeading("Kassenbuch"));
            items.Items.Add(CMCHelper.CreateItem("drucken", Properties.Resources.Print_16, Wo5MainWindow.CallType_PrintSend.OnlyMaskToActivePrinter, CmdPrint_Execute));
            items.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Properties.Resources.Pdf_16, Wo5MainWindow.CallType_PrintSend.OnlyMaskToPDF, CmdPrint_Execute));
            items.Items.Add(CMCHelper.CreateItem("als EXCEL-Datei abspeichern", Properties.Resources.ExcelExport_16, Wo5MainWindow.CallType_PrintSend.OnlyMaskToExcel, CmdPrint_Execute));
            OkButtonPrintSplit.KitContextMenuItems.Items.Add(items);
        }
    }
}
