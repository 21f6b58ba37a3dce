/*
 * Prepares and runs print, PDF, Excel and e-mail output for the person management form.
 * HandlePrintJob rejects unsupported contexts, flags whether detail data is needed and presets
 * PrintSelectedOnly from the grid of the active page before passing the job to the base
 * implementation. PerformPrintJob builds the DataSet to print: repeated label rows for own
 * persons, filtered foreign persons, or the rows of the active detail grid. MainCall, set to true
 * by CmdPrint_Execute, decides in both methods whether the main grids or the detail grids are
 * used. Print_Distinct sends the current process or correspondence row to a remote plugin under a
 * composed config id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.Wo5.GUITools;




//Wo5.Constants
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Plugin;


namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
    {
        #region "Printing && StartupPhase"

        /// <summary>
        ///  Führt operationen in Bezug auf den gewählten Print_Type aus.
        ///  -->
        ///  Gibt HandlePrintJob(PA, PJ, PerformPrint) zurück
        /// </summary>
        /// <returns>KitPrintJobResult</returns>
        protected override KitPrintJobResult HandlePrintJob(IPrintAdapter PA, PrintJob PJ, bool performPrint = true)
        {
            // Every supported context enables the choice between all and selected rows. The
            // Stammdaten contexts, including the one-per-page variants, also set DetailDataNeeded;
            // all other cases leave it as it was. Any context not listed ends the job with
            // NotImplementedException before anything is printed.
            switch (this.PrintContext)
            {

                case Local_CallType_PrintSend.Print_Main_List:
                    PJ.AllowSelectAllOrSelected = true;
                    break;
                case Local_CallType_PrintSend.Print_Main_ListAsPDF:

                    PJ.AllowSelectAllOrSelected = true;

                    break;
                case Local_CallType_PrintSend.Print_Main_ListAsEXCEL:

                    PJ.AllowSelectAllOrSelected = true;

                    break;

                // Master-data output sets DetailDataNeeded, which the main-list branch of
                // PerformPrintJob passes on to GetSortedFilteredDataSet.
                case Local_CallType_PrintSend.Print_Main_Stammdaten:

                    DetailDataNeeded = true;
                    PJ.AllowSelectAllOrSelected = true;

                    break;
                case Local_CallType_PrintSend.Print_Main_StammdatenAsPDF:
                    

                    DetailDataNeeded = true;
                    PJ.AllowSelectAllOrSelected = true;

                    break;
                case Local_CallType_PrintSend.Print_Main_StammdatenAsEXCEL:

                    DetailDataNeeded = true;
                    PJ.AllowSelectAllOrSelected = true;

                    break;

                // The label contexts only enable the all-or-selected choice and do not touch
                // DetailDataNeeded.
                case Local_CallType_PrintSend.Print_Main_Eti70x50_8_MitStammdaten:
                    PJ.AllowSelectAllOrSelected = true;


                    break;

                case Local_CallType_PrintSend.Print_Main_Stammdaten_JedesAufSeite:
                    DetailDataNeeded = true;
                    PJ.AllowSelectAllOrSelected = true;


                    break;
                case Local_CallType_PrintSend.Print_Main_StammdatenAsPDF_JedesAufSeite:
                    
                    PJ.AllowSelectAllOrSelected = true;

                    DetailDataNeeded = true;

                    break;
                case Local_CallType_PrintSend.Print_Main_StammdatenAsEXCEL_JedesAufSeite:

                    PJ.AllowSelectAllOrSelected = true;

                    DetailDataNeeded = true;

                    break;
                case Local_CallType_PrintSend.Print_Main_Eti70x42_2_MitStammdaten:
                    PJ.AllowSelectAllOrSelected = true;

                    break;
                case Local_CallType_PrintSend.Print_Main_Eti148x105_MitStammdaten:
                    PJ.AllowSelectAllOrSelected = true;

                    break;
                case Local_CallType_PrintSend.Print_Main_Visitenkarten:
                    PJ.AllowSelectAllOrSelected = true;

                    break;
                case Local_CallType_PrintSend.Print_Main_Eti70x50_8_MitLieferdaten:
                    PJ.AllowSelectAllOrSelected = true;
                    break;
                case Local_CallType_PrintSend.Print_Main_Eti70x42_2_MitLieferdaten:
                    PJ.AllowSelectAllOrSelected = true;
                    break;
                case Local_CallType_PrintSend.Print_Main_Eti148x105_MitLieferdaten:
                    PJ.AllowSelectAllOrSelected = true;

                    break;


                // Detail contexts are accepted here; which detail grid they read is decided below
                // from the selected detail page.
                case Local_CallType_PrintSend.Print_Detail_List:
                    PJ.AllowSelectAllOrSelected = true;

                    break;
                case Local_CallType_PrintSend.Print_Detail_ListAsPDF:
                    PJ.AllowSelectAllOrSelected = true;

                    break;
                case Local_CallType_PrintSend.Print_Detail_ListAsEXCEL:
                    PJ.AllowSelectAllOrSelected = true;

                    break;

                case Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_List:
                    PJ.AllowSelectAllOrSelected = true;

                    break;
                case Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_ListAsPDF:
                    PJ.AllowSelectAllOrSelected = true;

                    break;
                case Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_ListAsExcel:
                    PJ.AllowSelectAllOrSelected = true;

                    break;



                default:
                    throw new NotImplementedException("Diese Ausgabe-Art wird nicht unterstützt.");
            }



            //man liest vom PrintSelectedOnly das, was im Kontextmenü steht, bzw. überschreibt es
            if ((MainCall))
            {
                // The preset comes from the grid of the active content page: own persons on the
                // Eigen page, foreign persons on any other page. PerformPrintJob uses the same
                // grids when it picks rows, so both places must stay in step.
                if (this.OkNavigatorContent.SelectedPage.Name == PageName_Eigen)
                {
                    PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVMainPersonenEigen);
                }
                else
                {
                    PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVMainPersonenFremd);
                }
            }
            else
            {
                // Each printable detail page maps to one grid. This mapping is repeated in
                // PerformPrintJob, which throws the same exception for any other page.
                switch (this.OkNavigatorDetail.SelectedPage.Name)
                {

                    //Hier wird nochmals gesondert ein Sschalter verwendet, da die Drückenden Buttons im Detail befindlich sind
                    case PageName_PageDetailVorgaenge:
                        PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVDetailVorgaenge);
                        break;

                    case PageName_PageDetailKorrespondenz:
                        PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVDetailKorrespondenz);
                        break;
                    case PageName_PageDetailUmsaetze:
                        PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVDetailUmsaetze);
                        break;
                    //erster part vom artikelbezug
                    case PageName_PageDetailArtikel0:
                        PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVDetailArtikel0);
                        break;
                    //zweiter part vom artikelbezug
                    case PageName_PageDetailArtikel:
                        // The Artikel detail page is backed by two grids: DGVDetailArtikel while
                        // the Kunden content page is active, DGVDetailArtikel1 otherwise.
                        if (this.OkNavigatorContent.SelectedPage.Name == PageName_Kunden)
                        {
                            PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVDetailArtikel);
                        }
                        else
                        {
                            PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVDetailArtikel1);
                        }
                        break;

                    case PageName_PageDetailKundenVonV:
                        PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVDetailKundenVonV);
                        break;
                    case PageName_PageDetailOffenePosten:
                        PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVDetailOffenePosten);
                        break;
                    default:
                        throw new NotImplementedException("Von dieser Detailseite aus kann nicht gedruckt werden.");
                }
            }

            //Nochmals in den PrintAdapter rein!
            return base.HandlePrintJob(PA, PJ, performPrint);
        }
        /// <summary>
        ///  Führt die eigentliche Herausgabe aus.
        /// </summary>
        /// <returns></returns>
        protected override KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, DataSet Data)
        {
            // Dic collects extra values for the report, which are stored in PJ.ExtraSettings under
            // the key Dokument.Spezialdaten.
            Dictionary<string, object> Dic = new Dictionary<string, object>();
            DataSet DS;

            if (MainCall)
            {
                // On the Eigen page every person is printed as a run of identical labels.
                // PrintContext is not consulted on this path, so any main context ends up in this
                // layout.
                if (this.OkNavigatorContent.SelectedPage.Name == PageName_Eigen)
                {
                    int ColNr = 10; int CopyNr = 0; //Spalte und Anzahl Kopien bei Eigen und Etikett

                    DataSet Data1 = GetDataSet(DataSetKey_PersonenEigen);

                    // Rows come from the own-persons DataSet, limited through
                    // GetDataRowsToProceed, which receives the inverse of PrintSelectedOnly.
                    DataSet DSF = GetSortedFilteredDataSet(Data1, GetDataRowsToProceed(DGVMainPersonenEigen, !PJ.PrintSelectedOnly), DetailDataNeeded);

                    DS = new DataSet("EigenEtiketten");
                    // The filtered person table is copied out of DSF before labelTable is filled
                    // from its rows.
                    DataTable ownPersonTable = DSF.Tables[TableName_Person].Copy();
                    // Clone copies only the schema, so labelTable starts empty and holds nothing but
                    // the repeated copies.
                    DataTable labelTable = ownPersonTable.Clone();
                    DataRow NewRow;

                    for (int i = 0; i < ownPersonTable.Rows.Count; i++)
                    {
                        // ColNr is used as the number of copies per person. Each copy's first
                        // column is set to (i + 1) * 10 + CopyNr, so the first person yields 10 to
                        // 19 and the second 20 to 29. With ten copies the values stay distinct
                        // across persons.
                        for (CopyNr = 0; CopyNr < ColNr; CopyNr++)
                        {
                            NewRow = labelTable.NewRow();
                            NewRow.ItemArray = ownPersonTable.Rows[i].ItemArray;
                            NewRow[0] = (i + 1) * 10 + CopyNr;
                            labelTable.Rows.Add(NewRow);
                        }
                    }
                    // Only labelTable goes into the DataSet named EigenEtiketten, so the report
                    // receives no other tables on this path.
                    DS.Tables.Add(labelTable);
                    return base.PerformPrintJob(PA, PJ, DS);
                }

                // Both 148x105 label contexts first ask for label settings. If the dialog is
                // cancelled, the job ends with KitPrintJobResult.Cancelled and nothing is printed.
                if ((PrintContext == Local_CallType_PrintSend.Print_Main_Eti148x105_MitStammdaten) | (PrintContext == Local_CallType_PrintSend.Print_Main_Eti148x105_MitLieferdaten))
                {
                    VerEtiEinstellungen F = new VerEtiEinstellungen();

                    if (F.ShowDialog(this) == DialogResult.OK)
                    {
                        bool Umrandung = F.ChDruckeUmrandung.Checked;
                        // SelectedValue is converted with ToString, so the shipping combo box
                        // needs a selected value when OK is pressed.
                        string Versendung = F.CbbVersandart.SelectedValue.ToString();

                        Dic.Add("DruckeUmrandung", Umrandung);
                        Dic.Add("Versandart", Versendung);

                        PJ.ExtraSettings["Dokument.Spezialdaten"] = Dic;
                        F.Dispose();
                    }
                    else
                    {
                        F.Dispose();
                        return KitPrintJobResult.Cancelled;
                    }
                }
                else
                {
                    // Every other main context passes the content page's Name to the report as its
                    // caption value.
                    Dic.Add("Beschriftung", this.OkNavigatorContent.SelectedPage.Name);
                }

                // This assignment after both branches lets the caption case reach the report. In
                // the dialog case it stores the same dictionary a second time.
                PJ.ExtraSettings["Dokument.Spezialdaten"] = Dic;


                // Everything outside the Eigen page prints from the foreign-persons DataSet,
                // filtered by the rows of DGVMainPersonenFremd.
                DataSet Data2 = GetDataSet(DataSetKey_PersonenFremd);
                DataSet DSF2 = GetSortedFilteredDataSet(Data2, GetDataRowsToProceed(DGVMainPersonenFremd, !PJ.PrintSelectedOnly), DetailDataNeeded);

                return base.PerformPrintJob(PA, PJ, DSF2);
            }
            else
            {
                //---------------------------------Tab Page-------------------------------
                #region "Detailtabpage"
                OKGrid DGV;
                // Picks the grid whose rows and data source feed the detail print, using the same
                // page-to-grid mapping as HandlePrintJob.
                switch (this.OkNavigatorDetail.SelectedPage.Name)
                {
                    case PageName_PageDetailVorgaenge:
                        DGV = DGVDetailVorgaenge;
                        break;
                    case PageName_PageDetailKorrespondenz:
                        DGV = DGVDetailKorrespondenz;
                        break;
                    case PageName_PageDetailUmsaetze:
                        DGV = DGVDetailUmsaetze;
                        break;
                    //erster part vom artikelbezug
                    case PageName_PageDetailArtikel0:
                        DGV = DGVDetailArtikel0;
                        break;
                    //zweiter part vom artikelbezug
                    case PageName_PageDetailArtikel:
                        if (this.OkNavigatorContent.SelectedPage.Name == PageName_Kunden)
                        {
                            DGV = DGVDetailArtikel;
                        }
                        else
                        {
                            DGV = DGVDetailArtikel1;
                        }
                        break;

                    case PageName_PageDetailKundenVonV:
                        DGV = DGVDetailKundenVonV;
                        break;
                    case PageName_PageDetailOffenePosten:
                        DGV = DGVDetailOffenePosten;
                        break;
                    default:
                        throw new NotImplementedException("Von dieser Detailseite aus kann nicht gedruckt werden.");
                }
                #endregion

                switch (this.OkNavigatorDetail.SelectedPage.Name)
                {
                    case PageName_PageDetailArtikel0:
                    case PageName_PageDetailArtikel:
                        // The two article pages pass the page's displayed Text as the caption,
                        // while the main branch passes the page Name.
                        Dic.Add("Beschriftung", this.OkNavigatorDetail.SelectedPage.Text);
                        PJ.ExtraSettings["Dokument.Spezialdaten"] = Dic;
                        break;

                }

                // Whichever detail page prints, the job also receives data for the person
                // currently selected in DGVMainPersonenFremd. That person's primary key is cast to
                // int.
                PrintJobPersonEigenFremdHandling.GetFremdDatenDic(PJ, (int)OfficeKit.GUIBase.BaseForms.Wo5MainWindow.GetPrimaryKeyOfCurrentRow<TPerson>(DGVMainPersonenFremd).Key, SettingsManager.GetSettings());

                OKBindingSource Source = DGV.DataSource;

                // On the Artikel page, the three all-prices contexts print the special DataSet for
                // articles with all prices instead of the grid data. That DataSet is built from
                // the same selected or all rows.
                if (this.OkNavigatorDetail.SelectedPage.Name == PageName_PageDetailArtikel)
                {
                    if (PrintContext == Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_List | PrintContext == Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_ListAsExcel | PrintContext == Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_ListAsPDF)
                    {
                        //Wir überschreiben das DS mit dem in der BaseForms vorhandenen
                        return base.PerformPrintJob(PA, PJ, this.Get_SpecialDS(DataSetKey_ArtikelMitAllenPreisen, GetDataRowsToProceed(DGV, !PJ.PrintSelectedOnly), true));
                    }
                }

                DS = null;
                // When the source has an empty DataMember, the rows are read through the grid
                // itself. Otherwise the source's DataSource is taken as a DataSet and filtered
                // with detail data turned off.
                if ((object)Source != null && Source.DataMember.Length == 0)
                {
                    DS = GetSortedFilteredDataSet(DGV, GetDataRowsToProceed(DGV, !PJ.PrintSelectedOnly));
                }
                else
                {
                    DS = GetSortedFilteredDataSet((DataSet)Source.DataSource, GetDataRowsToProceed(DGV, !PJ.PrintSelectedOnly), false);
                }

                switch (this.OkNavigatorDetail.SelectedPage.Name)
                {
                    case PageName_PageDetailArtikel0:
                    case PageName_PageDetailArtikel:
                        // Both article pages rename the table TArtikel to Artikel before printing.
                        // A DataSet without TArtikel is passed on unchanged.
                        DataTable DT = DS.Tables["TArtikel"];
                        if ((DT != null))
                        {
                            DT.TableName = "Artikel";
                        }
                        break;
                }

                return base.PerformPrintJob(PA, PJ, DS);
            }
        }

        /// <summary>
        ///     wird vom EventHandler aufgerufen bei einem Klick auf eine der Drucken-Buttons
        ///     Aufrufe:
        ///         -->
        ///         Prepare_PrintJob(Sender, e)
        /// </summary>
        protected override void CmdPrint_Execute(object sender, System.EventArgs e)
        {
            // MainCall has to be set before Prepare_PrintJob, because HandlePrintJob and
            // PerformPrintJob read it to choose between main and detail grids.
            MainCall = true;

            Prepare_PrintJob(sender, e);
        }
        private void CmdPrintDetail_Execute(object sender, EventArgs e)
        {
            // Detail printing starts by building the print context menu for the active detail
            // page, keyed by the page Name.
            CreateCMI_DetailPrint(this.OkNavigatorDetail.SelectedPage.Name);
        }
        #endregion
        #region "Print Handling"
        /// <summary>
        ///     Wird von OBSendEmail und OBPrint angesteuert.
        /// </summary>
        /// <param name="sender">
        ///     Sender
        /// </param>
        /// <param name="e">
        ///     Eventargs
        /// </param>
        private bool Print_Distinct(object sender, EventArgs e)
        {
            // While a modal plugin is open nothing is sent, yet the method still returns true. It
            // returns false only when the grid in question has no data.
            if (ModalPluginOpened == false)
            {
                //Prüfung ob in der welchen GridView sind wir 
                if (OkNavigatorDetail.SelectedPage == PageDetailVorgaenge)
                {
                    if (DataTableInBindingSourceTools.DataAvailable(DGVDetailVorgaenge.DataSource) == false)
                    {
                        return false;
                    }
                }
                else
                {
                    if (DataTableInBindingSourceTools.DataAvailable(DGVDetailKorrespondenz.DataSource) == false)
                    {
                        return false;
                    }
                }


                CallType_PrintSend Ctxt = Wo5MainWindow.CallType_PrintSend.Unknown;
                DataTableInBindingSourceTools.CurrentRowSelector RowSelector;
                string CD;

                if (sender is KryptonContextMenuItem)
                {
                    // The Tag is unboxed as int before the enum cast, so it must hold a boxed int.
                    // A sender that is not a context menu item leaves Ctxt at Unknown, which keeps
                    // the Print command.
                    Ctxt = (CallType_PrintSend)(int)(((KryptonContextMenuItem)sender).Tag);
                }

                string outputCommand = "Print";

                // The detail menu's document entries carry the Distinct codes (the same numbers in both
                // enums): PDF, Excel and e-mail change the operation name; all other output types keep "Print".
                switch (Ctxt)
                {

                    case CallType_PrintSend.Print_Main_List:
                        //nothing to do, default
                        outputCommand = "Print";
                        break;
                    case CallType_PrintSend.Print_Detail_DistinctAsPDF :
                        outputCommand = "PrintAsPDF";
                        break;
                    case CallType_PrintSend.Print_Detail_DistinctAsEXCEL:
                        outputCommand = "PrintAsEXCEL";
                        break;
                    case CallType_PrintSend.Send_Detail_DistinctAsEMail:
                        outputCommand = "SendAsEMail";
                        break;
                }

                RowSelector = null;
                CD = string.Empty;
                int ID = -1;

                if (OkNavigatorDetail.SelectedPage == PageDetailVorgaenge)
                {
                    // RowSelector records the key column so that the same process row can be
                    // selected again after the remote call.
                    RowSelector = new DataTableInBindingSourceTools.CurrentRowSelector(DGVDetailVorgaenge, Col_ColumnName_VorgangID);


                    // CD is filled into CreationIdFormat from the process plugin id, the output
                    // command, a plus sign and the config fragment for the process type of the
                    // current row.
                    CD = string.Format(CreationIdFormat, CompanyID_PluginID_Vorgang, outputCommand, "+",
                        PCHelpers.GetConfigIdFragment_VorgangTyp(DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<TVorgangTyp_FixedChoice>(DGVDetailVorgaenge)));

                    //Call RC Plugin with (async) ID 2, not modal - more clients able to call this to prevent dependency on UserAccessRights
                    ID = CmdNewEditRemote_FromGrid<TVorgang>(DGVDetailVorgaenge, CD, OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallMode.Remoting_NoResult, RowSelector);
                }
                else
                {
                    // Same flow as for processes, but it uses the correspondence grid, its key
                    // column and the correspondence plugin id.
                    RowSelector = new DataTableInBindingSourceTools.CurrentRowSelector(DGVDetailKorrespondenz, Col_ColumnName_KorrespondenzID);

                    CD = string.Format(CreationIdFormat, CompanyID_PluginID_Korrespondenz, outputCommand, "+",
                            PCHelpers.GetConfigIdFragment_KorrespondenzTyp(DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<TKorrespondenzTyp_FixedChoice>(DGVDetailKorrespondenz)));

                    //Call RC Plugin with (async) ID 2, not modal - more clients able to call this to prevent dependency on UserAccessRights
                    ID = CmdNewEditRemote_FromGrid<TKorrespondenz>(DGVDetailKorrespondenz, CD, OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallMode.Remoting_NoResult, RowSelector);

                }

                // A positive ID is a record key returned by the call. The detail data is reloaded,
                // then the row with that key is selected again; RowSelector is set in both
                // branches above.
                if (ID > 0)
                {
                    //Call UpdateOnDemand with Key Parameters
                    UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always, string.Empty);

                    RowSelector.SelectCurrentRowByKey(ID);
                }
            }
            return true;
        }

        #endregion

        private void OkButtonPrintSplit_GotFocus(object sender, EventArgs e) {
			//4.9.13: Error if context menu greater than 150 - make sure this is always reset
			this.OkButtonPrintSplit.KitContextMenuItems.Items.Clear();
			// This placeholder heading fills the menu until the drop-down builds the real entries.
			this.OkButtonPrintSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("creating..."));
		}

		/// <summary>
		/// The main print menu is rebuilt each time the split button drops down.
		/// </summary>
		private void OkButtonPrintSplit_DropDown(object sender, ContextPositionMenuArgs e) {
			//Anlegen des Druckmenüs "Main" - ruft intern überflüssigerweise DataAvailabilityInDgvIsRequiredForPrinting() auf, was OK ist, da CreateCMI_MainPrint hier nicht beim Laden aufgerufen werden kann
			this.CreateCMI_MainPrint();
		}
    }
}
