/*
 * Builds the print data for the article management form and handles its print menus and
 * bulk-change context menu. PerformPrintJob reads the MainCall flag to choose a branch: the main
 * print, started by CmdPrint_Execute, or the 'enthalten in' detail print, started by
 * PrintDetailList. The main branch may ask for a price group and net/gross choice, then picks or
 * reshapes a DataSet before passing it to the base print. FromContext runs the bulk-change dialogs
 * against a RefreshServiceSession from Get_ArtikelBatchDS. It writes back only if no network
 * refresh arrived while the changes were applied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;


using IxvoTia.Wo5.Constants;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using static IxvoTia.OfficeKit.UserAccessRights;

using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Remoting.Data;

using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.DbManager;

using IxvoTia.OfficeKit.GUIBase.BaseForms;

using IxvoTia.Wo5;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Artikel
{
  public sealed partial class ArtikelVerwaltung : Wo5MasterDetailFiltered
  {
    /// <summary>
    /// MainCall, set just before Prepare_PrintJob by the two command handlers, chooses the branch.
    /// Most returns hand a DataSet to base.PerformPrintJob. The only other result is Cancelled,
    /// when the price-list choice dialog is dismissed.
    /// </summary>
    protected override KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, DataSet Data)
    {
      if (MainCall)
      {
        // These defaults, price group 1 and net, stay in effect when no choice dialog is shown.
        // That happens on the Artikelkombination page or for contexts outside the price-list and
        // label group.
        int SelectedPreisgruppe = 1;
        bool Netto = true;
        if (((Control)OkNavigatorContent.SelectedPage).Name != "Artikelkombination")
        { //die Anzahl der Preise in einer Artikelkombination ist eingeschrÃ¤nkt (bzw. kÃ¶nnen AKL-Preise derzeit nicht ausgewÃ¤hlt werden)
          //die Preislistendrucke mit Vorwahl [4ADK]
          if (PrintContext == Local_CallType_Print.Print_Main_Preis_List || PrintContext == Local_CallType_Print.Print_Main_Preis_ListAsPDF
            || PrintContext == Local_CallType_Print.Print_Main_Preis_ListAsEXCEL || PrintContext == Local_CallType_Print.Print_Main_Etiketten)
          {
            // The dialog is shown only for the three price-list outputs and for labels; it
            // supplies the price group and the net/gross choice used below.
            ArtikelListChoices listChoices = new ArtikelListChoices();
            if (listChoices.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
              Dictionary<string, object> PJSpecialSettings = new Dictionary<string, object>();

              Netto = listChoices.RbNetto.Checked;
              // The cast assumes the combo box holds an int in SelectedValue; another type or a
              // null would throw here.
              SelectedPreisgruppe = (int)listChoices.CbxPreisgruppe.SelectedValue;

              PJSpecialSettings.Add(cEinzelpreise_Netto, Netto);
              PJSpecialSettings.Add(cPreisgruppe, SelectedPreisgruppe);

              // The chosen net flag and price group travel to the print job under this key, so the
              // layout can show which prices were used.
              PJ.ExtraSettings["Dokument.Spezialdaten"] = PJSpecialSettings;

              listChoices.Dispose();
            }
            else
            {
              listChoices.Dispose();
              // Closing the dialog other than with OK cancels the whole print job before any data
              // is gathered.
              return KitPrintJobResult.Cancelled;
            }
          }
        }

        DataSet RealData;
        DataSet DataSetToPrint;

        // On the Freitext page the data comes straight from the grid. Nothing later in the method,
        // such as label preparation, runs for it.
        if (((Control)OkNavigatorContent.SelectedPage).Name == "Freitext")
        { //im Freitext-Modus ist keine Preislistenausgabe mÃ¶glich, daher kann der Rest geskippt werden

          // Negating PrintSelectedOnly makes the second argument true when all rows are wanted
          // rather than only the selection.
          return base.PerformPrintJob(PA, PJ, GetSortedFilteredDataSet(DGVMainArtikel, base.GetDataRowsToProceed(DGVMainArtikel, !PJ.PrintSelectedOnly)));
        }

        if (PrintContext == Local_CallType_Print.Print_Main_ArtikelAllePreise_List
          || PrintContext == Local_CallType_Print.Print_Main_ArtikelAllePreise_ListAsPDF
          || PrintContext == Local_CallType_Print.Print_Main_ArtikelAllePreise_ListAsExcel)
        { //hier wird eine Liste aller Artikel mit allen Preisen ausgegeben
          // The three all-prices contexts use the special DataSet "ArtikelMitAllenPreisen". Every
          // other context gets a sorted, filtered copy of the "Artikel" DataSet restricted to the
          // rows being printed.
          RealData = base.Get_SpecialDS("ArtikelMitAllenPreisen", base.GetDataRowsToProceed(DGVMainArtikel, !PJ.PrintSelectedOnly), true);
        }
        else
        {
          RealData = GetSortedFilteredDataSet(GetDataSet("Artikel"), base.GetDataRowsToProceed(DGVMainArtikel, !PJ.PrintSelectedOnly), true);
        }

        //Wenn Etiketten gedruckt werden sollen, muss das DataSet aufbereitet werden
        if (PrintContext == Local_CallType_Print.Print_Main_Etiketten)
        {
          DataTable Artikel;
          DataTable PreisListe;
          // Labels print from a new DataSet holding only the article table, extended by one price
          // column.
          DataSetToPrint = new DataSet("ArtikelEtiketten");

          Artikel = RealData.Tables[TableName_Artikel];
          PreisListe = RealData.Tables[TableName_ArtikelPreisVK];

          // ADO.NET lets a DataTable belong to only one DataSet at a time. Artikel passes through
          // this helper before it is added to DataSetToPrint further down.
          DataSetHelpers.ExtractFromDataSet(Artikel);

          // The extra "Preis VK" column exists only in this print data. It receives one price per
          // article from the price-group table.
          DataColumn temporaryColumnForPrintingEtiketten = new DataColumn("Preis VK");
          Artikel.Columns.Add(temporaryColumnForPrintingEtiketten);
          DataRow[] Rows;
          DataRow Row;
          // The price-group column is looked up by matching against cPreisgruppe, so its actual
          // name in PreisListe is used in the filter.
          string ColPreisgruppeName = DataColumnParser.FindColumn(cPreisgruppe, PreisListe).ColumnName;

          //In der GROSSEN ARTIKELTABELLE BEFINDEN SICH IN DER ZU DRUCKENDEN SPALTE 
          //DIE EINZELPREISE DERZEIT PREISGRUPPEN_ABHÄNGIG!
          //=> Tabelle muss ZU JEDEM ARTIKEL in der Preisgruppentabelle die Einzelpreise AUSLESEN und EINTRAGEN!!!

          for (int i = 0; i < Artikel.Rows.Count; i++)
          {
            // The filter reads, for example, "ArtikelID=42 AND <group column>=2" and should find
            // the single price row for that article in the chosen group.
            Rows = PreisListe.Select(string.Format("{0}={1} AND {2}={3}", Col_ColumnName_ArtikelID, (int)Artikel.Rows[i][Col_ColumnName_ArtikelID], ColPreisgruppeName, SelectedPreisgruppe));
            // Only an exact single match is used. With no match or several matches, the label
            // shows 0.
            if (Rows != null && Rows.Length == 1)
            {
              Row = Rows[0];
              // Net or gross follows the radio button from the choice dialog, or the net default
              // when no dialog was shown.
              if (Netto)
              {
                Artikel.Rows[i][temporaryColumnForPrintingEtiketten] =
                  IDH.GetDouble(Col_NettoVK.ColumnName, Row);
              }
              else
              {
                Artikel.Rows[i][temporaryColumnForPrintingEtiketten] =
                  IDH.GetDouble(Col_BruttoVK.ColumnName, Row);
              }
            }
            else
            {
              Artikel.Rows[i][temporaryColumnForPrintingEtiketten] = 0;
            }
          }

          // The price-enriched article table is now the only table printed for labels.
          DataSetToPrint.Tables.Add(Artikel);
        }
        else
        {
          // Every context except labels prints the gathered data unchanged.
          DataSetToPrint = RealData;
        }

        return base.PerformPrintJob(PA, PJ, DataSetToPrint);
      }
      else
      {
        //Wenn die 'Details gedruckt werden sollen, dann belasse dafür an dieser Stelle die Details und bereite sie entsprechend für den Tabellendruck auf
        //da 'enthalten in' direkt aufgerufen wird, ohne den ContextMenuStrip zu öffnen, ist hier QUASI-statisch (für die Aktuellste Zeile) die Einzelheit zu holen.

        TypedTableTypedKey<TArtikel, int> CurrentArtikelKey = Wo5MainWindow.GetPrimaryKeyOfCurrentRow<TArtikel>(DGVMainArtikel);
        // A key of -1 skips the header data, but the 'enthalten in' list below is still printed.
        if ((int)CurrentArtikelKey.Key != -1)
        {
          Dictionary<string, object> PJSpecialSettings = new Dictionary<string, object>();

          DataTable SingleArtikel = new DataTable();

          // The Artikel page adds unit and VAT details through inner joins on the fixed-choice
          // tables. The other pages query only number and name.
          if (((Control)OkNavigatorContent.SelectedPage).Name == PageName_Artikel)
          {
            sqlSelect = string.Format("SELECT TArtikel.Nummer, TArtikel.Bezeichnung, " +
                "TArtikelEinheit_FixedChoice.Bezeichnung AS Einheit, " +
                "TArtikelMWSt_FixedChoice.Bezeichnung AS [MWSt Bezeichnung], " +
                "TArtikelMWSt_FixedChoice.Wert AS MWSt " +
                "FROM (TArtikel INNER JOIN TArtikelEinheit_FixedChoice ON TArtikel.ArtikelEinheit_FixedChoiceID = TArtikelEinheit_FixedChoice.ArtikelEinheit_FixedChoiceID) INNER JOIN TArtikelMWSt_FixedChoice ON TArtikel.ArtikelMWSt_FixedChoiceID = TArtikelMWSt_FixedChoice.ArtikelMWSt_FixedChoiceID " +
                "WHERE (((TArtikel.ArtikelID)={0}));", (int)CurrentArtikelKey.Key);
          }
          else
          {
            sqlSelect = string.Format("SELECT TArtikel.Nummer, TArtikel.Bezeichnung " +
                "FROM TArtikel " +
                "WHERE (((TArtikel.ArtikelID)={0}));", (int)CurrentArtikelKey.Key);
          }

          // The database access is created on first use, kept in dbAH for later calls, and
          // disposed in OnFormClosed.
          if (dbAH == null) dbAH = DbManager.CreateMainDbAccess("ArtV_Shared(PPJ)");

          dbAH.FillTable(SingleArtikel, sqlSelect);
          // Header data is added only when the query returns exactly one article row.
          if (SingleArtikel != null && SingleArtikel.Rows.Count == 1)
          {
            DataRow ArtikelRow = SingleArtikel.Rows[0];
            foreach (DataColumn C in SingleArtikel.Columns)
            {
              // Each result column becomes a key, for example Nummer, Bezeichnung, Einheit, "MWSt
              // Bezeichnung" and MWSt on the Artikel page.
              PJSpecialSettings.Add(C.ColumnName, ArtikelRow[C]);
            }

            if (PJSpecialSettings.Count > 0) PJ.ExtraSettings["Dokument.Spezialdaten"] = PJSpecialSettings;
          }
        }

        // The detail print lists the rows of the 'enthalten in' grid, using the same
        // all-or-selected rule as the main print.
        return base.PerformPrintJob(PA, PJ, GetSortedFilteredDataSet(DGVDetailEnthaltenIn, base.GetDataRowsToProceed(DGVDetailEnthaltenIn, !PJ.PrintSelectedOnly)));
      }
    }

    /// <summary>
    /// While the split button has focus, its menu is cleared and holds only a "creating..."
    /// heading. The real entries are built when the drop-down opens.
    /// </summary>
    private void OkButtonPrintSplit_GotFocus(object sender, EventArgs e)
    {
      OkButtonPrintSplit.KitContextMenuItems.Items.Clear();
      OkButtonPrintSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("creating..."));
    }

    /// <summary>
    /// The menu items are rebuilt on every drop-down, so they reflect the current state at the
    /// moment of opening.
    /// </summary>
    private void OkButtonPrintSplit_DropDown(object sender, ContextPositionMenuArgs e)
    {
      CreatePrintContextMenuItems();
    }

    /// <summary>
    /// Setting MainCall before Prepare_PrintJob selects the main branch of PerformPrintJob.
    /// </summary>
    protected override void CmdPrint_Execute(object sender, EventArgs e)
    {
      MainCall = true;
      Prepare_PrintJob(sender, e);
    }

    /// <summary>
    /// Rebuilds the detail print menu from scratch each time and shows it. Its three entries carry
    /// different Local_CallType_Print values, but all route to PrintDetailList.
    /// </summary>
    private void CreateCMI_DetailPrint()
    {
      ContextMenuDetail.Items.Clear();

      KryptonContextMenuItems TopOfCMI = new KryptonContextMenuItems();

      TopOfCMI.Items.Add(CMCHelper.CreateMenuHeading("Liste 'enthalten in Vorgängen'"));
      TopOfCMI.Items.Add(CMCHelper.CreateItem("drucken", Local_CallType_Print.Print_Detail_List, PrintDetailList));
      TopOfCMI.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Properties.Resources.Pdf_16, Local_CallType_Print.Print_Detail_ListAsPDF, PrintDetailList));
      TopOfCMI.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Properties.Resources.ExcelExport_16, Local_CallType_Print.Print_Detail_ListAsEXCEL, PrintDetailList));

      ContextMenuDetail.Items.Add(TopOfCMI);

      ContextMenuDetail.Show();
    }

    private void CmdPrintDetail_Execute(object sender, EventArgs e)
    {
      CreateCMI_DetailPrint();
    }

    private void PrintDetailList(object sender, EventArgs e)
    {
      // Setting MainCall to false makes PerformPrintJob take the detail branch that prints the
      // 'enthalten in' grid.
      MainCall = false;
      Prepare_PrintJob(sender, e);
    }

    /// <summary>
    /// After the base close handling, this disposes the database access created in PerformPrintJob
    /// and the article-combination session, if either exists.
    /// </summary>
    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);

      if (dbAH != null) dbAH.Dispose();

      if (_SessionArtikelEinerArtikelkombination != null) SessionArtikelEinerArtikelkombination.Dispose();
    }

    /// <summary>
    /// Builds a refresh session for the DataSet key, covering only the articles to proceed with. It
    /// returns null when there are none, and the callers check for that.
    /// </summary>
    private RefreshServiceSession Get_ArtikelBatchDS(string DataSetKey)
    {
      DataRow[] ArtikelToEdit = GetDataRowsToProceed(DGVMainArtikel, false);

      if (ArtikelToEdit.Length > 0)
      { //wenn Rows-Array 0 ist, wird ZEILENLOS am DGV-MainArtikel rumgewerkelt...
        var ArtikelIDLiterals = new LITERAL<int>[ArtikelToEdit.Length];
        // The ID column is taken from the primary key of the first row's table; every row is
        // assumed to come from that same table.
        DataColumn ArtikelIDColumn = DbManager.EnsurePrimaryKey(ArtikelToEdit[0].Table)[0];

        for (int i = 0; i < ArtikelToEdit.Length; i++)
        {
          ArtikelIDLiterals[i] = new LITERAL<int>((int)ArtikelToEdit[i][ArtikelIDColumn]);
        }

        // The condition reads like "TArtikel primary key IN (3, 7, 12)" for those three selected
        // IDs. It limits the session to exactly the rows being changed.
        IN<int> ArtikelInSet = new IN<int>(new FULLYQUALIFIEDFIELD<int>(new TArtikel().FullyQualifiedPrimaryKey),
                                           new SqlConditionObjectArray<int>(ArtikelIDLiterals));
        string FromClause;
        string RestOfStatement;
        GetDataSetAccessStrings(DataSetKey, out FromClause, out RestOfStatement);

        return new RefreshServiceSession(FromClause, ArtikelInSet, null, ObjectBag.DataBaseManager);
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Each mouse press clears the grid's context menu. The bulk-change entries are added back only
    /// for a right click on the Artikel or Freitext page, with data present and more than one row
    /// selected.
    /// </summary>
    private void DGVMainArtikel_MouseDown(object sender, MouseEventArgs e)
    {
      DGVMainArtikel.KitContextMenuItems.Items.Clear();

      if (((Control)OkNavigatorContent.SelectedPage).Name == PageName_Artikel || ((Control)OkNavigatorContent.SelectedPage).Name == "Freitext")
      { //NUR im Einzelartikel- und Freitext-Tab können Sammeländerungen an Artikeln vorgenommen werden. Daher wird das hier dynamisch für den rechten Mousebutton geengt!
        if (e.Button == MouseButtons.Right)
        {
          if (DataTableInBindingSourceTools.DataAvailable(((BindingSource)DGVMainArtikel.DataSource))
              && DGVMainArtikel.Rows.GetRowCount(DataGridViewElementStates.Selected) > 1)
          { //andernfalls einfach in die Rowwarping-Routine treten...
            DGVMainArtikel.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("Gemeinsame Einstellungen ändern"));

            if (((Control)OkNavigatorContent.SelectedPage).Name == PageName_Artikel)
            {
              // The two pages offer different labels, but both entries route to FromContext, which
              // decides by the current page name.
              DGVMainArtikel.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Matchcode bzw. Bestand ändern...", Local_ContextMenuIdentifiers.ArtikelBatch, FromContext));
            }
            else
            {
              DGVMainArtikel.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("Typ, bzw. Bestand ändern...", Local_ContextMenuIdentifiers.ArtikelBatch, FromContext));
            }
          }
        }
      }
    }

    private void FromContext(object sender, EventArgs e)
    {
      // On the Artikel page, bulk changes also require the write-price right for the article
      // scope; without it nothing happens.
      if (this.ActualPageName == PageName_Artikel)
      {
        if (IxvoTia.Wo5.GUITools.GUIHelpers.HasUserRight(IxvoTia.OfficeKit.UserAccessRights.StandardScopes.Artikel,
            IxvoTia.OfficeKit.UserAccessRights.Right.WritePrice, true))
        {
          using (ArtikelBatchAenderung batchDialog = new ArtikelBatchAenderung())
          {
            // The dialog opens with every change option unchecked and "apply to EK" preselected,
            // so the user must opt in to each kind of change.
            batchDialog.RbAufEKAnwenden.Checked = true;
            batchDialog.ChBestand.Checked = false;
            batchDialog.ChPreise.Checked = false;
            batchDialog.ChMatchcode.Checked = false;
            batchDialog.ChPreiseGruppen.Checked = false;

            if (batchDialog.ShowDialog(this) == DialogResult.OK)
            {
              using (RefreshServiceSession DataBatch = Get_ArtikelBatchDS(DataSetKey_ArtikelBatch))
              {
                if (DataBatch != null && DataBatch.RefreshService != null)
                {
                  // Hooking this callback before loading lets the session record refreshes that
                  // arrive while the batch is applied. ReceivedRefreshSets is checked afterwards.
                  DataBatch.DoRefresh += DataBatch.RememberDataSetCallback;

                  DataSet ArtikelDS = DataBatch.RefreshService.GetDataSet(null, null, null, null);

                  // PerformArtikelBatch fills this map with each changed row and the column that
                  // receives the modification timestamp.
                  Dictionary<DataRow, DataColumn> UpdateCheck = new Dictionary<DataRow, DataColumn>();

                  PerformArtikelBatch(batchDialog, ArtikelDS, UpdateCheck);

                  // If any refresh arrived in the meantime, the local changes are dropped without
                  // saving, because the selected articles were changed elsewhere.
                  if (DataBatch.ReceivedRefreshSets.Length > 0)
                  {
                    MessageBox.Show("Änderungen im Netzwerk haben von Ihnen für Artikeländerungen gewählte Artikel verändert!" + Environment.NewLine + Environment.NewLine +
                            "Der Änderungsvorgang wird abgebrochen!",
                            "Konkurrenz-Fehler: Artikel-Änderungen", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;
                  }
                  else
                  {
                    // One timestamp is taken once and written to every changed row, so all rows of
                    // one batch carry the same modification time.
                    DateTime ModDate = DateTime.Now;

                    foreach (KeyValuePair<DataRow, DataColumn> KVP in UpdateCheck)
                    {
                      KVP.Key[KVP.Value] = ModDate;
                    }

                    // A false result means the update was rejected. The user sees the same
                    // conflict message, and the changes are not saved.
                    if (!DataBatch.RefreshService.UpdateDataSet(ArtikelDS, new DbCallbackMessage(DataBatch, Wo5StatusBarMain.SendMessageHandler)))
                    {
                      MessageBox.Show("Änderungen im Netzwerk haben von Ihnen für Artikeländerungen gewählte Artikel verändert!" + Environment.NewLine + Environment.NewLine +
                          "Der Änderungsvorgang wird abgebrochen!",
                          "Konkurrenz-Fehler: Artikel-Änderungen", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                  }
                }
              }
            }
          }
        }
      }
      else //Freitext-Batchänderungen
      {
        // The Freitext branch follows the same load, check, stamp and update sequence, but uses
        // its own dialog and PerformFreitextBatch. It needs no user-right check.
        using (FreitextBatchAenderung FBA = new FreitextBatchAenderung())
        {
          FBA.ChTypToArtikel.Checked = false;
          FBA.ChBestand.Checked = false;

          if (FBA.ShowDialog(this) == DialogResult.OK)
          {
            using (RefreshServiceSession DataBatch = Get_ArtikelBatchDS(DataSetKey_ArtikelBatch))
            {
              if (DataBatch != null && DataBatch.RefreshService != null)
              {
                DataBatch.DoRefresh += DataBatch.RememberDataSetCallback;

                DataSet ArtikelDS = DataBatch.RefreshService.GetDataSet(null, null, null, null);

                Dictionary<DataRow, DataColumn> UpdateCheck = new Dictionary<DataRow, DataColumn>();

                PerformFreitextBatch(FBA, ArtikelDS, UpdateCheck);

                // As in the article branch, any refresh recorded during the batch aborts the save.
                if (DataBatch.ReceivedRefreshSets.Length > 0)
                {
                  MessageBox.Show("Änderungen im Netzwerk haben von Ihnen für die Freitextänderungen gewählte Freitexte verändert!" + Environment.NewLine + Environment.NewLine +
                          "Der Änderungsvorgang wird abgebrochen!",
                          "Konkurrenz-Fehler: Freitext-Änderungen", MessageBoxButtons.OK, MessageBoxIcon.Error);

                  return;
                }
                else
                {
                  DateTime ModDate = DateTime.Now;

                  foreach (KeyValuePair<DataRow, DataColumn> KVP in UpdateCheck)
                  {
                    KVP.Key[KVP.Value] = ModDate;
                  }

                  if (!DataBatch.RefreshService.UpdateDataSet(ArtikelDS, new DbCallbackMessage(DataBatch, Wo5StatusBarMain.SendMessageHandler)))
                  {
                    MessageBox.Show("Änderungen im Netzwerk haben von Ihnen für Freitextänderungen gewählte Freitexte verändert!" + Environment.NewLine + Environment.NewLine +
                        "Der Änderungsvorgang wird abgebrochen!",
                        "Konkurrenz-Fehler: Freitext-Änderungen", MessageBoxButtons.OK, MessageBoxIcon.Error);
                  }
                }
              }
            }
          }
        }
      }
    }
  }
}
