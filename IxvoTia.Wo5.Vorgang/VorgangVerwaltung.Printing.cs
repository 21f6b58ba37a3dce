#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using static IxvoTia.OfficeKit.HistoryService;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Printing;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Constants;

#endregion

namespace IxvoTia.Wo5.Vorgang
{
  /// <summary>
  /// Zeigt Vorgänge einer HistorieID in einer Master/Detail-Ansicht an.
  /// Oder gibt die Vorgänge in einer Übersichtsform wieder.
  /// </summary>
  public sealed partial class VorgangVerwaltung : Wo5MasterDetailFiltered
  {

    #region EventHandler

    private void CmdDeleteDetail_Execute(object sender, EventArgs e)
    {
      if (GUIHelpers.HasUserRight(StandardScopes.Mandant,
                                  IxvoTia.OfficeKit.UserAccessRights.Right.Delete,
                                  true) &&
          DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVDetailVorgaenge.DataSource) &&
          ConfirmDeletion(DGVDetailVorgaenge,
                          false))
      {
        // Holding the lock and setting InsideDbUpdate to "Historie" marks the history data set as
        // being written. It is reset to null in finally, even when nothing is deleted.
        lock (InsideDbUpdateLock)
        {
          try
          {
            InsideDbUpdate = "Historie";
            var rows = GetDataRowsToProceed(DGVDetailVorgaenge,
                                            false);
            // Purifies the rows passed by ref and decides whether deleting is still wanted. Only
            // the rows that remain are passed to DeleteRows.
            var shouldDelete = GUIHelpers.shouldDeletePurifiedVorgangRows("_ve_Vorgangsnummer",
                                                                          "VorgangTyp_FixedChoiceID",
                                                                          ref rows,
                                                                          false);
            // The key and the selector of the current history row are taken before deleting, so
            // the same history row can be selected again in finally once the detail rows are gone.
            var selectedHistoryID = (int)GetPrimaryKeyOfCurrentRow<TVorgangHistorie>(DGVMainHistory).Key;
            var rowSelector = new DataTableInBindingSourceTools.CurrentRowSelector(DGVMainHistory,
                                                                                   Col_ColumnName_VorgangHistorieID);
            
            if (shouldDelete)
            {
              Cursor.Current = Cursors.WaitCursor;
              // Painting stays suspended during the deletion. The finally block always resumes it,
              // even if the delete throws.
              DGVDetailVorgaenge.SuspendPaint();
              try
              {
                // Wir wollen alle vom Löschen betroffenen Zeilen verwalten!
                Dictionary<string, List<DataRow>> DeletedRows = new Dictionary<string, List<DataRow>>();

                // DeletedRows is filled with all affected rows, grouped by the full type name of
                // their table. The returned handler must run after the result message to clean up
                // the data set used.
                var success = AnyTable.DeleteRows(DataSetKeyToLoaderHelper["Historie"] as IDataBaseManager,
                                                  rows,
                                                  false,
                                                  DeletedRows,
                                                  out AnyTable.CleanUpUsedDataSetHandler handler);
                if (success)
                {
                  DGVDetailVorgaenge.ClearSelection();
                  // Only after a successful delete are the window history entries of the deleted
                  // Vorgang rows removed.
                  RemoveWindowHistoryEntries(DeletedRows);
                }
                Cursor.Current = Cursors.Default;
                InformDeletionResult(success);
                handler();
              }
              finally
              {
                Cursor.Current = Cursors.Default;
                rowSelector.SelectCurrentRowByKey(selectedHistoryID);
                DGVDetailVorgaenge.ResumePaint(true);
              }
            }
          }
          finally
          {
            InsideDbUpdate = null;
          }
        }
      }
    }
    
    private void RemoveWindowHistoryEntries(Dictionary<string, List<DataRow>> DeletedRows)
    {
      // Only rows of TVorgang are relevant. If there are none, nothing is removed.
      if (DeletedRows.TryGetValue(typeof(TVorgang).FullName, 
                                  out List<DataRow> deletedVorgangRows))
      {
        // Wir nehmen als "Schlüssel" den Ausweg und übergeben den Editiermode. Natürlich ist das
        // nicht den wirklichen Schlüssel sämtlicher diskreten Fassungen des Plugins, da pro Kunde
        // ein anderer in Betracht kommt. Allerdings schließt der Editiermode aus, dass die 
        // betreffende Zeile woanders noch offen ist. Ganz ohne Schlüssel ginge es leider nicht.
        string pluginID = String.Format(CompanyID_PluginID_Vorgang + ".{0}{1}",
                                        "Bearbeiten",
                                        PluginCallSeparationSign);
        foreach (var deletedRow in deletedVorgangRows)
        {
          // The first primary key column of the deleted row's table serves as the window history
          // key. The plugin ID is always the edit mode one built above.
          var key = new TableKey(deletedRow[DbManager.EnsurePrimaryKey(deletedRow.Table)[0]]);
          WindowHistoryPusher.RemoveEntry(pluginID,
                                          key);
        }
      }
    }

    #region Drucken
    /// <summary>
    /// Zugriff auf die aktuellen Daten der Hauptktl wobei die Detail-Ktl nachgeholt wird.
    /// </summary>
    private bool MainCall
    {
      get
      {
        return this._MainCall;
      }

      set
      {
        this._MainCall = value;
      }
    }

    /// <summary>
    /// Initialisiert den Ablauf im Druckmodul.
    /// </summary>
    /// <param name="sender">Wer löst das Ereignis aus.</param>
    /// <param name="e">Argumente für das auszulösende Ereignis.</param>
    private bool Prepare_PrintJob(Object sender,
                                  EventArgs e)
    {
      // Dürfen wir primär arbeiten
      if (!this.ModalPluginOpened)
      {
        // Enthält die Hauptktl Daten (jene sind bevorr.)
        if (this.MainCall)
        {
          // On the history page the history grid has to contain data. On every other main page the
          // Vorgang grid is checked.
          if (this.ActualPageName == "Historie")
          {
            if (!DataTableInBindingSourceTools.DataAvailable((BindingSource)this.DGVMainHistory.DataSource))
            {
              return false;
            }
          }
          else
          {
            // Keine Daten vorhanden, dann raus hier
            if (!DataTableInBindingSourceTools.DataAvailable((BindingSource)this.DGVMainVorgaenge.DataSource))
            {
              return false;
            }
          }
        }
        // Ansonsten die Detailktl prüfen
        else
        {
          // Keine Daten vorhanden, dann raus hier
          if(!DataTableInBindingSourceTools.DataAvailable((BindingSource)this.DGVDetailVorgaenge.DataSource))
          {
            return false;
          }
        }

        // Bestimmen wir ob über das Toolstrip bzw. über ein Event (Doppelklick etc.) aufgerufen wird
        Wo5MainWindow.CallType_PrintSend callType = Wo5MainWindow.CallType_PrintSend._ostShow; // Default
        // Only a context menu item carries a CallType in its Tag. Any other sender, such as a
        // double click, keeps _ostShow.
        if (sender is KryptonContextMenuItem)
        {
          // Aufruf erfolgt über Toolstrip, also hat der Aufruf die default (_ostShow)-Signatur, ansonsten:
          callType = (Wo5MainWindow.CallType_PrintSend)((KryptonContextMenuItem)sender).Tag;
        }

        // Wir fragen ab wie die aktuellen Settings für das (PLugin/Print)-Handling aussehen sollen
        string printSettingsIDLocal = String.Empty;
        string printSettingsKeyDisplay = String.Empty;
        if (this.MainCall)
        {
          // Every Vorgang page shares the print category "Vorgaenge" and is told apart only by the
          // display key, which is the page name. An unknown page name throws.
          switch (((KryptonNavigator)this.OkNavigatorContent).SelectedPage.Name)
          {
            case VorgangVerwaltung.PageName_AlleVorgaenge:
            case VorgangVerwaltung.PageName_Angebot:
            case VorgangVerwaltung.PageName_Kostenschaetzung:
            case VorgangVerwaltung.PageName_Auftragsbestaetigung:
            case VorgangVerwaltung.PageName_Rechnung:
            case VorgangVerwaltung.PageName_Lieferschein:
            case VorgangVerwaltung.PageName_Gutschrift:
            case VorgangVerwaltung.PageName_Bestellung:
              printSettingsIDLocal = VorgangVerwaltung.PrintCategory_Vorgaenge;
              printSettingsKeyDisplay = ((KryptonNavigator)this.OkNavigatorContent).SelectedPage.Name;
              break;
            case "Historie":
              printSettingsIDLocal = "Historien";
              printSettingsKeyDisplay = "Historien";
              break;
            default:
              throw new NotImplementedException("Dieser Vorgangstyp wird nicht unterstützt.");
          }
        }
        else
        {
          printSettingsIDLocal = VorgangVerwaltung.PrintCategory_VEinerH;
          printSettingsKeyDisplay = VorgangVerwaltung.PrintDisplay_VEinerH;
        }

        // Eindeutiger Name im cd(Company/Plugin/DokumentTyp)
        string printSettingsID = String.Format("{0}.{1}.{2}",
                                               this.PluginInit.CompanyId,
                                               this.PluginInit.PluginId,
                                               printSettingsIDLocal);

        // Ermitteln wohin soll gedruckt bzw. verschickt werden
        PrintJob.Targets Target = PrintJob.Targets.None;
        switch (callType)
        {
          case Wo5MainWindow.CallType_PrintSend._ostExport:
          case Wo5MainWindow.CallType_PrintSend._ostExportGemahnte:
          case Wo5MainWindow.CallType_PrintSend._ostExportKlaren:
            Target = PrintJob.Targets.PDF;
            break;
          case Wo5MainWindow.CallType_PrintSend._ostSend:
          case Wo5MainWindow.CallType_PrintSend._ostSendGemahnte:
          case Wo5MainWindow.CallType_PrintSend._ostSendKlaren:
            Target = PrintJob.Targets.Mail;
            break;
          case Wo5MainWindow.CallType_PrintSend._ostShow:
          case Wo5MainWindow.CallType_PrintSend._ostShowGemahnte:
          case Wo5MainWindow.CallType_PrintSend._ostShowKlaren:
            Target = PrintJob.Targets.Print;
            break;
          default:
            throw new NotImplementedException("Diese Druck-Ausgabe wird nicht unterstützt.");
        }

        // Unknown call types throw before this point, so Target is never None here. The check
        // remains as a guard.
        if (Target != PrintJob.Targets.None)
        {
          lock (PrintLock)
          {
            // PrintContext is stored under PrintLock because HandlePrintJob reads it later during
            // PrintList.
            PrintContext = callType;
            // An welchem Punkt im Ablauf soll am ehesten informiert werden
            PrintJob.Types HookupBeforePrint = PrintJob.Types.AfterPreparedBeforePrinting;

            // Prepare-Call ausführen
            this.PrintList(printSettingsID,
                           printSettingsKeyDisplay,
                           Target,
                           HookupBeforePrint,
                           null);
          }
        }
      }
      return true;
    }

    protected override KitPrintJobResult HandlePrintJob(IPrintAdapter PA,
                                                        PrintJob PJ,
                                                        bool performPrint = true)
    {
      // Entscheiden ob Anwender die Ausgabeart bestimmen darf
      switch (this.PrintContext)
      {
        case Wo5MainWindow.CallType_PrintSend._ostExport:
        case Wo5MainWindow.CallType_PrintSend._ostSend:
        case Wo5MainWindow.CallType_PrintSend._ostShow:
        case Wo5MainWindow.CallType_PrintSend._ostExportGemahnte:
        case Wo5MainWindow.CallType_PrintSend._ostSendGemahnte:
        case Wo5MainWindow.CallType_PrintSend._ostShowGemahnte:
        case Wo5MainWindow.CallType_PrintSend._ostExportKlaren:
        case Wo5MainWindow.CallType_PrintSend._ostSendKlaren:
        case Wo5MainWindow.CallType_PrintSend._ostShowKlaren:
          PJ.AllowSelectAllOrSelected = true;
          break;
        default:
          throw new NotImplementedException("Diese Ausgabe-Art wird nicht unterstützt.");
      }
      
      // Entscheiden welche (GUI-)Bezugsebene im Mastermode aktuell für die Aufbereitung der zu druckenden Daten zuständig ist
      if (MainCall)
      {
        // The grid that supplies the selection preset must match the one PerformPrintJob takes its
        // rows from.
        if (((KryptonNavigator)OkNavigatorContent).SelectedPage.Name == "Historie")
        {
          PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVMainHistory);
        }
        else
        {
          PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVMainVorgaenge);
        }
        
      }
      else
      {
        PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVDetailVorgaenge);
      }

      return base.HandlePrintJob(PA,
                                 PJ,
                                 performPrint);
    }

    protected override KitPrintJobResult PerformPrintJob(IPrintAdapter PA,
                                                         PrintJob PJ,
                                                         DataSet Data)
    {
      // Entscheiden welche (GUI-)Bezugsebene im Mastermode aktuell für die Aufbereitung der zu druckenden Daten zuständig ist
      if (MainCall)
      {
        if (((KryptonNavigator)OkNavigatorContent).SelectedPage.Name == "Historie")
        {
          return base.PerformPrintJob(PA,
                                      PJ,
                                      GetSortedFilteredDataSet(GetDataSet("Historie"),
                                                               GetDataRowsToProceed(DGVMainHistory,
                                                               !PJ.PrintSelectedOnly),
                                                               true));
        }
        else
        {
          // Transport des aktuellen Seitennamen, damit im Druck-Script entsprechende differenzierungen machbar sind
          var extraSettings = new Dictionary<string,
                                             object>();
          // The page name travels under "Beschriftung", so the print script can tell the document
          // types apart on the shared "Vorgaenge" category.
          extraSettings.Add("Beschriftung",
                            ((KryptonNavigator)OkNavigatorContent).SelectedPage.Name);

          // für nächsten Prepare ins Settings rein
          PJ.ExtraSettings["Dokument.Spezialdaten"] = extraSettings;

          return base.PerformPrintJob(PA,
                                      PJ,
                                      GetSortedFilteredDataSet(GetDataSet(VorgangVerwaltung.DataSetKey_Vorgaenge),
                                                               GetDataRowsToProceed(DGVMainVorgaenge,
                                                               !PJ.PrintSelectedOnly),
                                                               false));
        }
      }
      else
      {
        return base.PerformPrintJob(PA,
                                    PJ,
                                    GetSortedFilteredDataSet(GetDataSet("Historie"),
                                                             GetDataRowsToProceed(DGVDetailVorgaenge,
                                                             !PJ.PrintSelectedOnly),
                                                             false));
      }
    }
    #endregion Drucken

    #region Print Many Distinct 


    private bool Print_Distinct(object sender, EventArgs e)
    {
      // Dürfen wir primär arbeiten
      if (!this.ModalPluginOpened)
      {
        // Enthält die Hauptktl Daten (jene sind bevorr.)
        if (this.MainCall)
        {
          // Keine Daten vorhanden, dann raus hier
          if (!DataTableInBindingSourceTools.DataAvailable((BindingSource)this.DGVMainVorgaenge.DataSource))
          {
            return false;
          }
        }
        // Ansonsten die Detailktl prüfen
        else
        {
          // Keine Daten vorhanden, dann raus hier
          if (!DataTableInBindingSourceTools.DataAvailable((BindingSource)this.DGVDetailVorgaenge.DataSource))
          {
            return false;
          }
        }

        // Bestimmen wir ob über das Toolstrip bzw. über ein Event (Doppelklick etc.) aufgerufen wird
        Wo5MainWindow.CallType_PrintSend callType = Wo5MainWindow.CallType_PrintSend._ostShow; // Default
        if (sender is KryptonContextMenuItem)
        {
          // Aufruf erfolgt über Toolstrip, also hat der Aufruf die default (_ostShow)-Signatur, ansonsten:
          callType = (Wo5MainWindow.CallType_PrintSend)((KryptonContextMenuItem)sender).Tag;
        }

        #region Ermitteln, welche CallID bzw. ein anderes publiziertes Dialog-Type-Doc

        // No case exists for _ostSend and _ostSendGemahnte, so they keep "Print".
        string printSettingsIDLocal = "Print"; // default _ostShow
        switch (callType)
        {
          case Wo5MainWindow.CallType_PrintSend._ostShow:
          case Wo5MainWindow.CallType_PrintSend._ostShowGemahnte:
            printSettingsIDLocal = "Print";
            break;

          case Wo5MainWindow.CallType_PrintSend._ostExport:
          case Wo5MainWindow.CallType_PrintSend._ostExportGemahnte:
            printSettingsIDLocal = "PrintAsPDF";
            break;

          case Wo5MainWindow.CallType_PrintSend._ostExportKlaren:
            printSettingsIDLocal = "PrintAsEXCEL";
            break;

          case Wo5MainWindow.CallType_PrintSend._ostShowKlaren:
          case Wo5MainWindow.CallType_PrintSend._ostSendKlaren:
            printSettingsIDLocal = "SendAsEMail";
            break;
        }

        // aktuelles Grid ermitteln, historien müssen vor dem Aufruf svg werden
        OKGrid ReferenceGrid = this.DGVMainVorgaenge;
        GUITools.DataTableInBindingSourceTools.CurrentRowSelector r = null;
        int CurHistID = -1;

        // In detail mode the current history row is stored first, because the remote call below
        // can change the master selection. It is restored after the call.
        if (!this.MainCall)
        {
          // alten Aufruf speichern, damit dieser wieder hergestellt weden kann
          CurHistID = (int)GetPrimaryKeyOfCurrentRow<TVorgangHistorie>(this.DGVMainHistory).Key;

          // ausgewählte Postion merken
          r = new DataTableInBindingSourceTools.CurrentRowSelector(this.DGVMainHistory, Col_ColumnName_VorgangHistorieID);

          // jetzt muss das Child-Grid übermittelt werden, damit die selektierten Einträge ermittelt werden können
          ReferenceGrid = this.DGVDetailVorgaenge;
        }

        // Eindeutige CreationID bestimmen
        string creationIDLocal = String.Format(VorgangVerwaltung.CreationIdFormat,
                                               VorgangVerwaltung.CompanyID_PluginID_Vorgang,
                                               printSettingsIDLocal,
                                               PluginCallSeparationSign,
                                               PCHelpers.GetConfigIdFragment_VorgangTyp(DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<TVorgangTyp_FixedChoice>(ReferenceGrid)));

        // Plugin is visible und callt DetailModul eines Vorganges im Historie Grid zum Editieren
        if (this.MainCall)
        {
          // Hauptgrid, welche Ktl ist sichtar
          if (((KryptonNavigator)OkNavigatorContent).SelectedPage.Name == VorgangVerwaltung.PageName_Angebot ||
            ((KryptonNavigator)OkNavigatorContent).SelectedPage.Name == VorgangVerwaltung.PageName_Kostenschaetzung ||
            ((KryptonNavigator)OkNavigatorContent).SelectedPage.Name == VorgangVerwaltung.PageName_Auftragsbestaetigung ||
            ((KryptonNavigator)OkNavigatorContent).SelectedPage.Name == VorgangVerwaltung.PageName_Rechnung ||
            ((KryptonNavigator)OkNavigatorContent).SelectedPage.Name == VorgangVerwaltung.PageName_Lieferschein ||
            ((KryptonNavigator)OkNavigatorContent).SelectedPage.Name == VorgangVerwaltung.PageName_Gutschrift ||
            ((KryptonNavigator)OkNavigatorContent).SelectedPage.Name == VorgangVerwaltung.PageName_Bestellung)
          {
            // Sind mehr als eine Zeile selektiert
            if (ReferenceGrid.SelectedRows.Count > 1)
            {
              var mbResult = MessageBox.Show("Sollen alle ausgewählten Datensätze ausgedruckt werden?",
                                             "Datensätze für Druck wählen",
                                             MessageBoxButtons.YesNoCancel,
                                             MessageBoxIcon.Question,
                                             MessageBoxDefaultButton.Button1);
              switch (mbResult)
              {
                case DialogResult.Yes:
                  // MainCall is always true inside this branch, so the key is always the Vorgang
                  // data set.
                  return Print_Distincts(ReferenceGrid,
                                         creationIDLocal,
                                         MainCall ? VorgangVerwaltung.DataSetKey_Vorgaenge : "Historie") == KitPrintJobResult.Success;

                // No falls through to printing just the current row. Cancel ends without printing.
                case DialogResult.No:
                  break;

                default:
                  return false;
              }
            }
          }
        }
        #endregion Ermitteln, welche CallID bzw. ein anderes publiziertes Dialog-Type-Doc

        // Call des Dialoges
        int recID = 0;
        GUITools.DataTableInBindingSourceTools.CurrentRowSelector rs2 = new DataTableInBindingSourceTools.CurrentRowSelector(ReferenceGrid, Col_ColumnName_VorgangID);
        recID = this.CmdNewEditRemote_FromGrid<TVorgang>(ReferenceGrid, // aktuell angezeigte Liste oder Detail
                                                         creationIDLocal, // zusammengesetzte CallID Master/Detail + Parameter-Teilen + TypKey
                                                         CallMode.Remoting_NoResult, // das von ViewDC unterschiedliche Ergebnis
                                                         rs2); // Verweis auf die aktuelle Zeile

        if (!this.MainCall)
        {
          r.SelectCurrentRowByKey(CurHistID);
        }

        // ist ein neuer Datensatz angelegt worden, einfügen benennen
        if (recID > 0)
        {
          // Daten der Detail-Gridcontrol werden nachgeholt, wenn wir nicht von oben gerufen wurden!
          this.UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged,
                                               RefreshData.Always,
                                               String.Empty);
          // Cursor wieder an den Neueinträg setzen
          rs2.SelectCurrentRowByKey(recID);
        }
      }
      return true;
    }
    #endregion Print Many Distinct
    #endregion EventHandler

    #region Helper


    #region Many Distinct
    private KitPrintJobResult Print_Distincts(OKGrid _DGV, string creationId, string DataSetKey)
    {
      var rows = GetDataRowsToProceed(_DGV, false);

      // Without checked rows nothing is printed. The user gets a hint and the result is Cancel.
      if (rows.Length == 0)
      {
        MessageBox.Show("Sie können nur Datensätze drucken für die ein Häckchen gesetzt wurde!",
                                    "WinOffice pro 5.3",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
        return KitPrintJobResult.Cancel;
      }

      // DS holen und sortieren
      var ds = GetSortedFilteredDataSet(GetDataSet(DataSetKey), rows, false);
      var dt = ds.Tables[0];
      // gibt es im Ds Datensätze
      int countAll = dt.Rows.Count;

      // Shared state for the whole batch: the row count and this form's handle, which each plugin
      // receives as its print owner.
      var state = new PrintDistincs_ParallelExecutionState(countAll, this.Handle);

      var adapter = new GetPluginDelegate(PrintDistincs_HandlePrintItem);
      KitPrintJobResult ex;
      int printedIndex = 0;
      // The rows are handed over one at a time in the sorted and filtered order of the data set.
      // Printed and CurrentPrintState are only updated after a Success.
      foreach(DataRow row in dt.Rows)
      {
        // nur das erste Plugin initialisiert den Ablauf
        ex = adapter(creationId, row, state, printedIndex);
        // The loop stops at the first result other than Success. The method then returns the last
        // successful state, not this failed result.
        if (ex != KitPrintJobResult.Success)
        {
          break;
        }
        state.CurrentPrintState = ex;
        state.Printed = printedIndex;
        ++printedIndex;
      }

      return state.CurrentPrintState;
    }


    private static KitPrintJobResult PrintDistincs_HandlePrintItem(string creationID, DataRow row, PrintDistincs_ParallelExecutionState State, int ItemIndex)
    {
      try
      {
      // Alle Plugins bis zum letztendliches wird hier Asynchron vorbereitet!
      if (ItemIndex > 0)
      {
        // Items after the first wait for two conditions. The item just before must already be
        // prepared or preparing. No more than three items may be ahead of the one currently
        // printing. Example: with CurrentlyPrinting at 2, item 6 keeps waiting and item 5 may go
        // on. The wait stops early once CurrentPrintState is neither Success nor WorkOnBackground,
        // so a failure is not waited out.
        while ((State.CurrentlyPrepared + 1 < ItemIndex || // mind. ein Plugin muss fertig- bzw. in der Vorbereitung sein
                State.CurrentlyPrinting + 3 < ItemIndex) &&  // es können max. 3 Plugins parallel vorbereitet werden
               (State.CurrentPrintState == KitPrintJobResult.Success || State.CurrentPrintState == KitPrintJobResult.WorkOnBackground))
        {
          // A short sleep instead of a wait handle, because the state fields are only polled. Each
          // check is at most 25 ms late.
          Thread.Sleep(25);
        }
      }
      switch (State.CurrentPrintState)
      {
        case KitPrintJobResult.WorkOnBackground:
          // For WorkOnBackground, only the first item, or the case where something is prepared and
          // nothing is printing yet (CurrentlyPrinting == -1), may go on. Every other item returns
          // AllJobsFailed.
          if (ItemIndex != 0 && !(State.CurrentlyPrinting == -1 && State.CurrentlyPrepared >= 0))
          {
            return KitPrintJobResult.AllJobsFailed;
          }
          break;

        case KitPrintJobResult.Success:
          break;

        default:
          return KitPrintJobResult.AllJobsFailed;
      }

      // PrintDistincs_GetPrintItem may return null. In that case this item ends with Cancel, and
      // Print_Distincts then stops the whole loop.
      using (var pc = PrintDistincs_GetPrintItem(creationID, row))
      {
        if (pc != null)
        {
          using (var Callback = pc.Plugin)
          {
            pc.Plugin.PrintOwnerHandle = State.Handle;
            var wrapPA = pc.Plugin.WrappedPA;
            // Locking on the wrapped print adapter serialises preparation and printing of items
            // that share the same adapter instance.
            lock (wrapPA)
            {
              // This is set before waiting, so the next item's outer wait (CurrentlyPrepared + 1 <
              // ItemIndex) can release while this one still waits for its predecessor to finish
              // printing.
              State.CurrentlyPrepared = ItemIndex;
              // hinter dem Statusobjekt müssen die bisher gedruckten Plugins soweit sein, dass sie mit diesem Init können a) Daten- sowie b) Printer-touching
              if (ItemIndex > 0)
              {
                // Preparation may overlap, but the data and printer work of this item must wait
                // until every earlier item is counted as printed (Printed == ItemIndex - 1).
                while (State.Printed + 1 < ItemIndex &&
                       (State.CurrentPrintState == KitPrintJobResult.Success || State.CurrentPrintState == KitPrintJobResult.WorkOnBackground))
                {
                  Thread.Sleep(25);
                }
              }
              switch (State.CurrentPrintState)
              {
                case KitPrintJobResult.WorkOnBackground:
                  // Same rule as above, but checked after the print-order wait. Under
                  // WorkOnBackground, later items may only go on while printing has started and
                  // nothing is counted as printed yet.
                  if (ItemIndex != 0 && !(State.CurrentlyPrinting >= 0 && State.Printed == -1))
                  {
                    return KitPrintJobResult.AllJobsFailed;
                  }
                  break;

                case KitPrintJobResult.Success:
                  break;

                default:
                  return KitPrintJobResult.AllJobsFailed;
              }

              object o;
              // Only the first item runs the full setup, which may involve the user. Its result is
              // kept in State.Settings and handed to every following item through
              // PrintDistincs_FollowUpInit.
              if (ItemIndex == 0)
              {
                // Initiales Setup des Plugin(goutingelements) 
                o = PrintDistincs_FirstInit(pc);
                // jetzt muss noch beachtet werden das der Callback des einmalig aufgerufenen, abweichende Werte für
                // weitere Jobs zurückgeben vh wird hier ein Callback verarbeitet dessen Rückgabewert den aktuellen Ablauf ändern kann
                if (o is KitPrintJobResult)
                {
                  // A KitPrintJobResult from the first setup ends this item with that result. A
                  // null result counts as Cancel. Either way, Print_Distincts stops at the first
                  // non-Success result.
                  return (KitPrintJobResult)o;
                }
                else if (o == null)
                {
                  return KitPrintJobResult.Cancel;
                }
                else
                {
                  State.Settings = o;
                }
              }
              else
              {
                PrintDistincs_FollowUpInit(pc, State.Settings);
              }
              switch (State.CurrentPrintState)
              {
                case KitPrintJobResult.WorkOnBackground:
                  // The state is checked a third time after initialisation, because another item
                  // may have changed CurrentPrintState during it.
                  if (ItemIndex != 0 && State.Printed != -1)
                  {
                    return KitPrintJobResult.AllJobsFailed;
                  }
                  break;

                case KitPrintJobResult.Success:
                  break;

                default:
                  return KitPrintJobResult.AllJobsFailed;
              }
              // Setting this releases the outer wait of later items (CurrentlyPrinting + 3 <
              // ItemIndex). It must happen before the print call, not after.
              State.CurrentlyPrinting = ItemIndex;
              return PrintDistincs_PerformPrint(pc);
            }
          }
        }
        return KitPrintJobResult.Cancel;
      }
      }
      catch (Exception ex)
      {
        // Any exception while preparing or printing is traced and turned into AllJobsFailed, so
        // the batch loop stops instead of throwing.
        Trace.TraceError(ErrorHandler.GetDebugInfo(ex));
        return KitPrintJobResult.AllJobsFailed;
      }
    }
    #endregion Many Distinct

    /// <summary>
    /// Polls the wait handle in 10 ms steps until the time span has passed. It returns true as soon
    /// as the asynchronous call has completed and false on timeout.
    /// </summary>
    private static bool WaitOne(IAsyncResult Async, TimeSpan ts)
    {
      var c = DateTime.Now;
      // mit Endlosschleife Gui nicht update fähig!
      while (DateTime.Now < c.Add(ts))
      {
        if (Async.IsCompleted)
        {
          return true;
        }
        // The short timeout keeps each wait brief. exitContext true leaves the synchronization
        // context during the wait.
        if(Async.AsyncWaitHandle.WaitOne(10, true))
        {
          return true;
        }
      }
      return false;
    }

    #endregion Helper
  }
}
