/*
 * Prints, exports and e-mails the open-items grid and its dunning letters, and builds the related
 * context menus. Prepare_PrintJob turns the clicked menu item's Tag into an output target, clears
 * both dunning flags and starts PrintList under PrintLock. PerformPrintJob prints the sorted,
 * filtered open-items rows, or, when CreateMahndetails or PrintCopyOfMahnDetail is set, builds a
 * dunning data set through MahnHelper and prints that. After a dunning is printed to a non-e-mail
 * target, the dunning row and the open-item row get the same database timestamp and are saved.
 */
namespace IxvoTia.Wo5.Buchhaltung {
    using IxvoTia.OfficeKit.Business;
    using IxvoTia.OfficeKit.Data;
    using IxvoTia.OfficeKit.DataBase;
    using IxvoTia.OfficeKit.DataBase.DataTableTyping;
    using IxvoTia.OfficeKit.GUIBase;
    using IxvoTia.OfficeKit.GUIBase.BaseForms;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.OfficeKit.Krypton.Navigator;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.OfficeKit.Remoting;
    using IxvoTia.OfficeKit.Remoting.Data;
    using IxvoTia.OfficeKit.Shared;
    using static IxvoTia.OfficeKit.UserAccessRights;
    using IxvoTia.Wo5.Constants;
    using IxvoTia.Wo5.GUIBase;
    using IxvoTia.Wo5.GUITools;
    using IxvoTia.OfficeKit.Printing;
    using IxvoTia.OfficeKit.WinForms;
    using System.Data;
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Windows.Forms;

    public sealed partial class OffenePostenVerwaltung : Wo5MasterDetailFiltered {

        /// <summary>
        /// The dunning branch prints MahndetailInfoSet instead of the incoming Data. Any MahnHelper
        /// step that returns false ends the job with AbortedByCaller, before anything is printed.
        /// </summary>
        protected override KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, DataSet Data) {
            KitPrintJobResult KPJR = default(KitPrintJobResult);

            int MahnungDetailID = -1;
            int MahnungStufeID = -1;
            // Both IDs start at -1 and are filled through the ref parameters.
            GetNeededMahnungAktionDetails (ref MahnungDetailID, ref MahnungStufeID);
            if (CreateMahndetails || PrintCopyOfMahnDetail) {

                // The current open-items row supplies the TVorgang key, cast to int, that the
                // dunning data set is loaded for.
                int CurrentVorgangID = (int)GetPrimaryKeyOfCurrentRow<TVorgang>(DGVMainOffenePosten).Key;
                DataSet MahndetailInfoSet = GetDataSet_Mahnung(CurrentVorgangID, DGVMainOffenePosten.CurrentRow);

                try {

                    // MahnHelper reports through this callback. Errors show only an OK button with
                    // the Hand icon. Other messages offer OK and Cancel with the Information icon,
                    // and the result is converted through ModalDialogUIHandling.
                    MahnHelper MH = new MahnHelper(MahndetailInfoSet, DGVMainOffenePosten.DataSource, delegate(string m, string h, bool iserr) {
                        return ModalDialogUIHandling.ConvertDialogResult(System.Windows.Forms.MessageBox.Show(m, h, iserr ? MessageBoxButtons.OK : MessageBoxButtons.OKCancel, iserr ? MessageBoxIcon.Hand : MessageBoxIcon.Information));
                    });
                    int? SerialLetterID=null;
                    if (CreateMahndetails) {
                        // A new dunning is prepared at the level in wantedMahnstufe.
                        if (!MH.PrepareNew(CurrentVorgangID, (TVorgangMahnungStufe_FixedChoice.ID)(this.wantedMahnstufe))) {
                            return KitPrintJobResult.AbortedByCaller;
                        }
                        // For e-mail output no serial letter is stored, so SerialLetterID stays
                        // null. For other targets a null result cancels the job.
                        if (PJ.OutputTarget != PrintJob.Targets.EMail) {
                            SerialLetterID = MH.PersistPersonEigenToNew();
                            if (SerialLetterID == null) {
                                return KitPrintJobResult.AbortedByCaller;
                            }
                        }
                    } else {
                        // For a copy, the dunning to reprint is the current row of the history
                        // grid. Prepare4Existing returns its serial letter ID through the out
                        // parameter.
                        int Vormahnung = (int)GetPrimaryKeyOfCurrentRow<TVorgangMahnung>(DGVDetailMahnungsverlauf).Key;
                        if (!MH.Prepare4Existing(CurrentVorgangID, Vormahnung, out SerialLetterID)) {
                            return KitPrintJobResult.AbortedByCaller;
                        }
                    }
                    // The helper's extra data reaches the print template under the key
                    // "Dokument.Spezialdaten".
                    PJ.ExtraSettings["Dokument.Spezialdaten"] = MH.extraPrintSettings;
                    //Basisdaten
                    SettingsManager.SettingsDictionaryContainer sdic = SettingsManager.GetSettings();
                    // AdjustSettings changes the settings container and returns the value that is
                    // passed as the alternative subject.
                    int AlternativeBetreff = MH.AdjustSettings(sdic);
                    PrintJobPersonEigenFremdHandling.AddEigenDatenDic2PrintJob(AlternativeBetreff, SerialLetterID, PJ, sdic);
                    KPJR = base.PerformPrintJob(PA, PJ, MahndetailInfoSet);

                    // Only a printed dunning sent to a non-e-mail target is stored.
                    if (KPJR == KitPrintJobResult.Printed &&  PJ.OutputTarget != PrintJob.Targets.EMail) {
                        DataRow MahnRow = MahndetailInfoSet.Tables[0].Rows[0];
                        DataRow OPRow = DataTableInBindingSourceTools.GetDataRow(this.DGVMainOffenePosten.DataSource, DGVMainOffenePosten.CurrentCellAddress.Y);
                        // Both rows get one timestamp, so the dunning and its open item show the
                        // same change time.
                        DateTime touch = DbAccessHelpers.Db_Now_Short;
                        MahnRow[DataColumnParser.FindColumn("TouchDate", MahnRow.Table)] = touch;
                        OPRow[DataColumnParser.FindColumn("Änderungsdatum", OPRow.Table)] = touch;
                        // If the save fails, the user is told the data will only be stored when
                        // the window is closed with Schließen.
                        if (!UpdateDataSetWithLoader("TVorgang", MahndetailInfoSet, RefreshType.Current)) {
                            MessageBox.Show("Der Mahnungs-Vorgang konnte nicht in der Db angelegt werden! Die Speicherung erfolgt nur, wenn Sie das Offene-Posten Fenster mit Schließen beenden!", 
                                            "Verzögerte Speicherung!");
                        }
                    }

                } finally {
                    // This runs on every exit from the try block, including the early
                    // AbortedByCaller returns.
                    DataSetHelpers.CleanDS(MahndetailInfoSet);
                }
            } else {
                // List printing takes the rows of DataSetKey_OffenePosten, chosen by the negated
                // PrintSelectedOnly flag.
                KPJR = base.PerformPrintJob(PA, PJ, base.GetSortedFilteredDataSet(base.GetDataSet(DataSetKey_OffenePosten), base.GetDataRowsToProceed(DGVMainOffenePosten, !PJ.PrintSelectedOnly), true));
            }
            return KPJR;
        }

        /// <summary>
        /// The recipient comes from the "Person(Fremd)" column of the current row. Any value that
        /// is not an int, such as DBNull, passes a null person key.
        /// </summary>
        protected override void SendAsEmail(Dictionary<string, byte[]> Attachments) {
            DataRow DR = DataTableInBindingSourceTools.GetDataRow(DGVMainOffenePosten.DataSource, DGVMainOffenePosten.CurrentCellAddress.Y);
            DataColumn DC = DataColumnParser.FindColumn("Person(Fremd)", DR.Table);
            Object o = DR[DC];
            base.SendAsEmail(SettingsManager.GetSettings(), o is int ? new TypedTableTypedKey<TPerson, int>((int)o) : null, Attachments, PrintDisplay_OffenePosten);
        }

        /// <summary>
        /// Returns false only when the grid has no data. While a modal plugin is open it does
        /// nothing and returns true.
        /// </summary>
        private bool Prepare_PrintJob(object sender, EventArgs e) {
            if (!ModalPluginOpened) {
                if (!DataTableInBindingSourceTools.DataAvailable(DGVMainOffenePosten.DataSource)) {
                    return false;
                }
                Local_CallType_OffenePostenMahnen ctAction = Local_CallType_OffenePostenMahnen.Print_Main_List;
                // Context menu items carry their call type in Tag. Any other sender, such as a
                // toolbar command, prints the main list to the printer.
                if (sender is KryptonContextMenuItem) {
                    ctAction = (Local_CallType_OffenePostenMahnen)((KryptonContextMenuItem)sender).Tag;
                }
                string PrintCategory = string.Format("{0}.{1}.{2}", PluginInit.CompanyId, PluginInit.PluginId, PrintCategory_OffenePosten);

                //INITIALISIERUNGEN FÜR DIE LISTENSTEUERUNG
                PrintJob.Targets Output = PrintJob.Targets.Undefinied;
                // Only the three list call types are handled here. Any other call type, such as a
                // dunning tag, throws.
                switch (ctAction) {
                    //LISTEN PRINTS
                    case Local_CallType_OffenePostenMahnen.Print_Main_List:
                        Output = PrintJob.Targets.Printer;
                        break;
                    case Local_CallType_OffenePostenMahnen.Print_Main_ListAsPDF:
                        Output = PrintJob.Targets.PDF;
                        break;
                    case Local_CallType_OffenePostenMahnen.Print_Main_ListAsEXCEL:
                        Output = PrintJob.Targets.Excel;
                        break;
                    default:
                        throw new NotImplementedException("Diese Druck-Ausgabe wird nicht unterstützt.");
                }
                // Clearing both flags makes PerformPrintJob take the list branch instead of the
                // dunning branch.
                CreateMahndetails= false;
                PrintCopyOfMahnDetail = false;
                //DRUCK STARTEN
                if (Output != PrintJob.Targets.Undefinied) {
                    // PrintContext is set and the print is started inside the same lock, so the
                    // two always go together.
                    lock (PrintLock) {
                        PrintContext = ctAction;
                        PrintList(PrintCategory, PrintDisplay_OffenePosten, Output, PrintJob.Types.PrintWindow, null);
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Focusing the print split button rebuilds the master print menu.
        /// </summary>
        private void OkButtonPrintSplit_GotFocus(object sender, EventArgs e)
        {
            CreateCMI_MasterPrint();          
        }

        protected override void CmdPrint_Execute(object sender, EventArgs e) {
            Prepare_PrintJob(sender, e);
        }

        /// <summary>
        /// The detail print command only opens the dunning-process menu; printing starts from its
        /// items.
        /// </summary>
        private void CmdPrintDetail_Execute(object sender, EventArgs e) {
            CreateCMI_DetailPrint();
        }
        private void CmdNewDetail_Execute(object sender, EventArgs e)
        {
            // Builds the dunning menu with false, whereas a mouse press on the main grid passes
            // true.
            CreateCMIDetail_Mahnen(false);
        }

        private void DGVMainOffenePosten_MouseDown(object sender, MouseEventArgs e)
        {
            CreateCMIDetail_Mahnen(true);
        }
    
        /// <summary>
        /// Clearing first stops items from piling up when the menu is rebuilt. Each item passes its
        /// call type and the Mahnen handler.
        /// </summary>
        private void CreateCMI_DetailPrint()
        {
            ContextMenuDetail.Items.Clear();
            KryptonContextMenuItems KCMI = new KryptonContextMenuItems();
            KCMI.Items.Add(CMCHelper.CreateMenuHeading("Mahnvorgang"));
            KCMI.Items.Add(CMCHelper.CreateItem("drucken",Properties.Resources.Print_16,Local_CallType_OffenePostenMahnen.BestehendenMahnvorgang_Print, Mahnen));
            KCMI.Items.Add(CMCHelper.CreateItem("als PDF abspeichern",Properties.Resources.Pdf_16,Local_CallType_OffenePostenMahnen.BestehendenMahnvorgang_AsPDF, Mahnen));
            KCMI.Items.Add(CMCHelper.CreateItem("als EMail senden",Properties.Resources.SendMail_16 ,Local_CallType_OffenePostenMahnen.BestehendenMahnvorgang_AsEMail, Mahnen));
            ContextMenuDetail.Items.Add(KCMI);
            ContextMenuDetail.Show();
        }
    }
}
