/*
 * Supplies a payment form's print job with document-specific values and, after a successful print,
 * advances the stored check number and saves the form. PerformPrintJob picks those values by
 * ConfigIdF and passes them to the base print through PJ.ExtraSettings. On a printed result it
 * sets SuccesFullPrinted, which OnSaveOnExit later reads. Closing runs OnValidateOnExit first,
 * then OnSaveOnExit, which saves through SaveDataSetImp. The GUI refresh overrides suspend and
 * resume BL events as a pair, and CmdClearPerson_Execute removes a linked person from the dataset.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;
using System.Text;

using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.GUI;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.UserAccessRights;

namespace IxvoTia.Wo5.Zahlungsverkehr 
{
  public sealed partial class ZahlungsVorgangDiskret
    : Wo5MaskOnlyInputWindow
  {   
    #region Print_ 

    /// <summary>
    /// Fills SpecialDataCollection according to ConfigIdF and then calls the base print. The result
    /// is returned unchanged; only Printed triggers the check-number increment and the save.
    /// </summary>
    protected override KitPrintJobResult PerformPrintJob(OfficeKit.Printing.IPrintAdapter PA, OfficeKit.Printing.PrintJob PJ, DataSet Data)
    {
        Dictionary<string, object> SpecialDataCollection = new Dictionary<string, object>();
      bool _ExtraSettings_MultiTables = false;
      DataTable DTable = null;
      DataRow _DataRow = null;
      DataRow _DataRow1 = null;
      string _VZweck1 = string.Empty;
      string _VZweck2 = string.Empty;
      KitPrintJobResult Result = KitPrintJobResult.None;

      switch (ConfigIdF)
      {
        case "SEPA-Überweisung":
        case "Überweisung":
        case "SEPA-Eigenüberweisung":
        case "Eigenüberweisung":
          {
            // "SEPA-Überweisung" and "Überweisung" get "16"; the two Eigenüberweisung variants get
            // "08".
            SpecialDataCollection.Add("Textschlüssel", (ConfigIdF == "SEPA-Überweisung" || ConfigIdF == "Überweisung") ? "16" : "08");

            DTable = WorkingDataSet.Tables["TZahlungsverkehrVorgangDetail"];

            if (DTable != null)
            {
              // Only the first two detail rows are read, as VZweck1 and VZweck2. With one row
              // VZweck2 stays empty, with none both stay empty, and any further rows are ignored.
              if (DTable.Rows.Count > 0)
              {
                _DataRow = DTable.Rows[0];
                _VZweck1 = _DataRow["VerwendungsZweck"].ToString();
              }

              if (DTable.Rows.Count > 1)
              {
                _DataRow1 = DTable.Rows[1];
                _VZweck2 = _DataRow1["VerwendungsZweck"].ToString();
              }
            }

            SpecialDataCollection.Add("VZweck1", _VZweck1);
            SpecialDataCollection.Add("VZweck2", _VZweck2);
            break;
          }
        case "Verrechnungsscheck":
          {
            String _CheckNr = string.Empty;

            // The stored account number is used only while the number is unlocked and the form is
            // not yet printed. Otherwise the value in EVScheckNr stands, so a reprint keeps its
            // number.
            if ((LockVScheckNr == false) && (Gedruckt.Text != Boolean.TrueString))
            {

              DataTable DT_VCheck = new DataTable("temp_KontoZusaetze");
              using (OfficeKit.Data.IDbAccessHelpers DB_Helper = OfficeKit.Plugin.DbManager.CreateMainDbAccess("ZVD_PPJ"))
              {
                // The account ID is the first column of the selected EigenesKonto row, appended as
                // an int. A missing selection throws before the query runs.
                StringBuilder CmdT_SEL = new StringBuilder()
                  .Append(" SELECT VScheckNr ")
                  .Append(" FROM TZahlungsverkehrKontoZusaetze ")
                  .Append(" WHERE ZahlungsverkehrKontoID = ").Append((int)((DataRowView)EigenesKonto.SelectedItem)[0]);

                DB_Helper.FillTable(DT_VCheck, CmdT_SEL.ToString());

                if (DT_VCheck != null && DT_VCheck.Rows.Count > 0)
                {
                  _CheckNr = DT_VCheck.Rows[0][FieldName_VScheckNr].ToString();
                }
                else
                {
                  // An account without a TZahlungsverkehrKontoZusaetze row falls back to the
                  // number typed in the form.
                  _CheckNr = EVScheckNr.Text;
                }
              }
            }
            else
            {
              _CheckNr = EVScheckNr.Text;
            }

            // An empty number starts the sequence at "1".
            if (string.IsNullOrEmpty(_CheckNr))
            {
              _CheckNr = "1";
            }

            try
            {
              // Normalizes the number, for example "-42" gives "42" and "007" gives "7".
              // Non-numeric or out-of-range text, including int.MinValue whose Abs overflows,
              // falls into the catch and becomes "1". Writing it back to EVScheckNr matters
              // because the post-print increment reads that box.
              _CheckNr = Convert.ToString(Math.Abs(Convert.ToInt32(_CheckNr)));
              EVScheckNr.Text = _CheckNr;
            }
            catch (Exception)
            {
              _CheckNr = "1";
              EVScheckNr.Text = _CheckNr;
            }


            DataTable DT_Scheck = WorkingDataSet.Tables["TZahlungsverkehrVorgang"];
            DataRow DR_Scheck = null;
            // The check amount and bank data come only from the first TZahlungsverkehrVorgang row.
            // Without one the print is aborted by the exception.
            if (DT_Scheck != null && DT_Scheck.Rows.Count > 0)
            {
              DR_Scheck = DT_Scheck.Rows[0];
            }
            else
            {
              throw new Exception("Es wurden keine Daten für die Aufbereitung der OCR-Zeile und des BetragInWorten gefunden.");
            }

            object SumValue = DR_Scheck["Betrag"];
            // A DBNull amount is treated as 0, so the amount in words and the OCR lines are still
            // built.
            decimal Sum = SumValue is DBNull ? 0m : Convert.ToDecimal(SumValue);
            string EKonto = DR_Scheck["EKonto"].ToString();
            string EBLZ = DR_Scheck["EBLZ"].ToString();

            string EIBAN = DR_Scheck["EIBAN"].ToString();
            string EBIC = DR_Scheck["EBIC"].ToString();


            // Both OCR variants are always supplied: one from account number and BLZ, one from
            // IBAN and BIC.
            SpecialDataCollection.Add("BetragInWorten", GetBetragInWorten(Sum));
            SpecialDataCollection.Add("OCR", GetOCR(Sum, _CheckNr, EKonto, EBLZ));
            SpecialDataCollection.Add("OCR_IBAN", GetOCR_IBAN(Sum, _CheckNr, EIBAN, EBIC));
            break;
          }
        case "Scheckeinreicher":
          // Stueck.Text must parse as an int; otherwise Convert.ToInt32 throws and no print
          // happens.
          SpecialDataCollection.Add("Anzahl Schecks", Convert.ToInt32(Stueck.Text));
          _ExtraSettings_MultiTables = true;
          break;
        case "Nachnahme":
          DTable = WorkingDataSet.Tables["TZahlungsverkehrVorgangDetail"];

          if (DTable != null)
          {
            if (DTable.Rows.Count > 0)
            {
              _DataRow = DTable.Rows[0];
              _VZweck1 = _DataRow["VerwendungsZweck"].ToString();
            }

            if (DTable.Rows.Count > 1)
            {
              _DataRow1 = DTable.Rows[1];
              _VZweck2 = _DataRow1["VerwendungsZweck"].ToString();
            }
          }

          SpecialDataCollection.Add("VZweck1", _VZweck1);
          SpecialDataCollection.Add("VZweck2", _VZweck2);

          DataTable DT_Nachnahme = WorkingDataSet.Tables["TZahlungsverkehrVorgangZusaetzeNN"];
          DataRow DR_Nachnahme = null;
          string Bemerkung = string.Empty;
          decimal Nachnahmebetrag = 0m;

          // Bemerkung and Nachnahmebetrag default to empty and 0 when no
          // TZahlungsverkehrVorgangZusaetzeNN row exists, and only the first row is used.
          if (DT_Nachnahme != null && DT_Nachnahme.Rows.Count > 0)
          {
            if (DT_Nachnahme.Rows.Count > 0)
            {
              DR_Nachnahme = DT_Nachnahme.Rows[0];
              Bemerkung = DR_Nachnahme["Bemerkung"].ToString();

              object _NachnahmeBetrag = DR_Nachnahme["Betrag"];
              Nachnahmebetrag = (_NachnahmeBetrag is DBNull ? 0m : Convert.ToDecimal(_NachnahmeBetrag));
            }
          }

          SpecialDataCollection.Add("Bemerkung", Bemerkung);
          SpecialDataCollection.Add("Nachnahmebetrag", Nachnahmebetrag);
          break;
      }

      // Global settings are always attached. The special data key is set only when a case added
      // entries, so an unmatched ConfigIdF leaves any previous "Dokument.Spezialdaten" value
      // untouched.
      PJ.ExtraSettings["Global.Einstellungen"] = PersistedGlobalSettings.Settings;

      if (SpecialDataCollection.Count > 0)
      {
        PJ.ExtraSettings["Dokument.Spezialdaten"] = SpecialDataCollection;
      }

      // The ContainsKey check keeps an existing MultiTables value and prevents Add from throwing
      // on a duplicate key.
      if (_ExtraSettings_MultiTables == true && (PJ.ExtraSettings.ContainsKey(OfficeKit.Printing.PrintJob.XtraS_PrintControl.MultiTables) == false))
      {
        PJ.ExtraSettings.Add(OfficeKit.Printing.PrintJob.XtraS_PrintControl.MultiTables, true);
      }

      Result = base.PerformPrintJob(PA, PJ, Data);

      if (Result == KitPrintJobResult.Printed)
      {
        SuccesFullPrinted = true;
        // After printing, the account's stored number becomes the printed number plus one; for
        // example, EVScheckNr "41" stores "42". LockVScheckNr is set afterwards even when the
        // account row was missing, so later prints in this form neither read nor advance the
        // stored number.
        if (ConfigIdF == "Verrechnungsscheck" && LockVScheckNr == false)
        {
          if (Gedruckt.Text != Boolean.TrueString)
          {
            DataTable DT_VCheck = new DataTable("temp_KontoZusaetze1");

            using (OfficeKit.Data.IDbAccessHelpers DB_Helper = OfficeKit.Plugin.DbManager.CreateMainDbAccess("ZVD_PPJ"))
            {
              StringBuilder CmdT_SEL = new StringBuilder()
                .Append(" SELECT TZahlungsverkehrKontoZusaetze.ZahlungsverkehrKontoZusaetzeID, TZahlungsverkehrKontoZusaetze.VScheckNr, TZahlungsverkehrKontoZusaetze.ZahlungsverkehrKontoID ")
                .Append(" FROM TZahlungsverkehrKontoZusaetze ")
                .Append(" WHERE ZahlungsverkehrKontoID = ").Append((int)((DataRowView)EigenesKonto.SelectedItem)[0]);

              DB_Helper.FillTable(DT_VCheck, CmdT_SEL.ToString());

              if (DT_VCheck != null && DT_VCheck.Rows.Count > 0)
              {
                int _VScheckNr = Math.Abs(Convert.ToInt32(EVScheckNr.Text));
                _VScheckNr++;

                DT_VCheck.Rows[0][FieldName_VScheckNr] = _VScheckNr.ToString();
                // Writes the changed row back with the same SELECT that loaded it.
                DB_Helper.UpdateDataTable(DT_VCheck, CmdT_SEL.ToString(), null);
              }
              else
              {
                MessageBox.Show("Die VScheckNr im ausgewählten Konto konnte nicht erhöht werden. Bitte prüfen Sie das eigene Konto.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
              }
            }

            LockVScheckNr = true;
          }
        }

        // A single call marks the form printed and saves the dataset directly. Serial calls store
        // their data through their own path instead.
        if (this.SerialCallTyp == ZahlungsverkehrTyp.None)
        {
          Gedruckt.Text = Boolean.TrueString;
          this.SaveDataSetImp();
        }
        else
        {
          this.SerialCallStoreZahlungsVorgangData();
        }
      }
      return Result;
    }

    #endregion // Print

    #region FormClosing

    /// <summary>
    /// The four output modes Print, PrintAsPDF, SendAsEMail and SendAsFax skip all checks. Every
    /// other ConfigIdP is validated differently for OK and for a dirty cancel.
    /// </summary>
    protected override void OnValidateOnExit(FormClosingEventArgs e)
    {
      if (e.Cancel == false)
      {
        switch (ConfigIdP)
        {
          case "Print":
              break;
          case "PrintAsPDF":
              break;
          case "SendAsEMail":
              break;
          case "SendAsFax":
              break;
          default:
            {
              StringBuilder strMsg = new StringBuilder();
              if (DialogResult == DialogResult.OK)
              {
                // Outside "Grundeinstellung", confirming with OK requires a selected own account;
                // otherwise the close is cancelled and focus moves to the account field.
                if (ConfigIdP != "Grundeinstellung" && EigenesKonto.SelectedIndex < 0)
                {
                  strMsg.Append("Damit");
                  // Only the article in the message depends on ConfigIdF: "der" for the two check
                  // forms and "die" for all others.
                  switch (ConfigIdF)
                  {
                    case "Scheckeinreicher":
                    case "Verrechnungsscheck":
                      strMsg.Append(" der ");
                      break;
                    default:
                      strMsg.Append(" die ");
                      break;
                  }
                  strMsg.Append(this.PluginTitle);
                  strMsg.Append(" gespeichert werden kann muß mindestens ein eigenes Konto ausgewählt werden.");
                  MessageBox.Show(strMsg.ToString(), "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information);
                  Control ctl = null;
                  // Focus goes to the control returned by TabControlTranslator for EigenesKonto;
                  // if that returns null, focus goes to the first needed control.
                  ctl = GUIHelpers.TabControlTranslator(EigenesKonto);
                  if (ctl != null)
                  {
                    ctl.Focus();
                  }
                  else
                  {
                    FocusFirstNeededControl(string.Empty);
                  }
                  e.Cancel = true;
                  return;
                }
              }
              else if (this.IsDirty)
              {
                strMsg.Append("Es sind Änderungen in");
                switch (ConfigIdF)
                {
                  case "Scheckeinreicher":
                  case "Verrechnungsscheck":
                    strMsg.Append(" dem ");
                    break;
                  default:
                    strMsg.Append(" der ");
                    break;
                }
                strMsg.Append(this.PluginTitle);
                strMsg.Append(" gemacht worden, die noch nicht gespeichert wurden.");
                strMsg.Append(Environment.NewLine);
                strMsg.Append(Environment.NewLine);
                strMsg.Append("Wollen Sie wirklich abbrechen?");
                

                // Button2 (No) is the default, so pressing Enter keeps the form open and the
                // changes with it.
                if (MessageBox.Show(strMsg.ToString(), "Bestätigung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                  e.Cancel = true;
                  return;
                }
              }
            }
            break;
        }
      }
    }


    /// <summary>
    /// Runs the base save first and then saves only on OK with pending changes. A failed save
    /// cancels the close, so the user stays in the form.
    /// </summary>
    protected override void OnSaveOnExit(FormClosingEventArgs e)
    {
      base.OnSaveOnExit(e);

      if ((e.Cancel == false) && (this.DialogResult == DialogResult.OK))
      {
        // SuccesFullPrinted comes from a Printed result in PerformPrintJob during this session.
        if (this.SuccesFullPrinted)
        {
          Gedruckt.Text = Boolean.TrueString;
        }

        //beim editieren und schliessen 
        //Änderungen speichern

        if ((WorkingDataSet != null) && (WorkingDataSet.HasChanges()))
        {
          e.Cancel = (this.SaveDataSetImp() == false);
        }
      }

      // Cleanup and the ID callback run only when the close actually goes ahead, whether saving or
      // not.
      if (e.Cancel == false)
      {
        if (WorkingDataSet_RefreshService != null)
        {
          WorkingDataSet_RefreshService.Dispose();
        }

        if (this.NewZahlungsVorgangID_Callback != null)
        {
          if (WorkingDataSet != null && WorkingDataSet.Tables[0].Rows.Count > 0)
          {
            // Reports the primary key of the first row of the first table, which is the
            // TZahlungsverkehrVorgang key, to whoever registered the callback.
            this.NewZahlungsVorgangID_Callback.SendMessage(new OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<OfficeKit.DataBase.DataTableTyping.TZahlungsverkehrVorgang, int>((int)WorkingDataSet.Tables[0].Rows[0][WorkingDataSet.Tables[0].PrimaryKey[0]]));
          }
        }
      }
    }
    #endregion //FormClosing

    #region Save

    /// <summary>
    /// Saves WorkingDataSet through the refresh service and returns whether it succeeded. With no
    /// refresh service nothing is written, yet the method reports success and clears IsDirty.
    /// </summary>
    private bool SaveDataSetImp()
    {
      bool SUCCESS = true;
      // The inside-update flag is set before the touch date is applied and reset in finally, so it
      // is reset whether or not the update throws.
      WorkingDataSet_IsInsideUpdate = true;

      ApplyTouchDate(FieldName_TouchDate);

      try
      {
        if (WorkingDataSet_RefreshService != null)
        {
          SUCCESS = WorkingDataSet_RefreshService.UpdateDataSet(WorkingDataSet, null, RefreshType.Acceptable);

          if (WorkingDataSet.Tables.Count > 0 && WorkingDataSet.Tables[0].Rows.Count > 0)
          {
            // Refreshes CtorID from the saved row's primary key, so a newly inserted record is
            // known by its database ID afterwards.
            CtorID = new OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<OfficeKit.DataBase.DataTableTyping.TZahlungsverkehrVorgang, int>((int)WorkingDataSet.Tables[0].Rows[0][WorkingDataSet.Tables[0].PrimaryKey[0]]);
          }
        }
      }
      finally
      {
        // On failure KonkurrenzSimpleHandling is called and IsDirty stays true, so closing asks
        // again.
        if (SUCCESS == false)
        {
          GUIHelpers.KonkurrenzSimpleHandling(this);
        }

        IsDirty = !SUCCESS;
        WorkingDataSet_IsInsideUpdate = false;
      }
      
      return SUCCESS;
    }

    #endregion // Save

    #region DataSetSpecific

    protected override object WorkingDataSet_DisconnectBeforeRefreshGUI()
    {
      // BL events stay suspended until WorkingDataSet_ConnectGUIAfterRefresh resumes them, so both
      // overrides must stay paired.
      BL.SuspendEvents();
      
      return base.WorkingDataSet_DisconnectBeforeRefreshGUI();
    }

    protected override void WorkingDataSet_ConnectGUIAfterRefresh(object RestoreInfo)
    {
      // The base receives null rather than RestoreInfo, so whatever the disconnect step returned
      // is not used here.
      base.WorkingDataSet_ConnectGUIAfterRefresh(null);

      BL.ResumeEvents();

      this.Refresh();
    }

    #endregion

    #region Person(Fremd)

    // Removes the linked person and its dependent rows from the dataset and empties the foreign
    // key. The rows are the address's own (its TPersonFremdZusaetze row), so they are detached, not
    // deleted: the next save stores only the emptied key, and the address keeps its data.
    private void CmdClearPerson_Execute(Object sender, EventArgs e)
    {
      DataTable DT = WorkingDataSet.Tables[0];
      // The foreign key column is found by its display name "Person(Fremd)" in the first table.
      DataColumn DC_FCol = DataColumnParser.FindColumn("Person(Fremd)", DT);

      List<DataRelation> DRL_Children = new List<DataRelation>();
      // Child relations are matched by reference on their first parent column, so a relation keyed
      // on another column is left alone.
      foreach (DataRelation DR in DT.ChildRelations)
      {
        if (object.ReferenceEquals(DR.ParentColumns[0], DC_FCol))
        {
          DRL_Children.Add(DR);
        }
      }

      List<DataRelation> DRL_Parent = new List<DataRelation>();
      foreach (DataRelation DR in DT.ParentRelations)
      {
        if (object.ReferenceEquals(DR.ChildColumns[0], DC_FCol))
        {
          DRL_Parent.Add(DR);
        }
      }

      //actual clear
      Stack<DataRow> DataRows = new Stack<DataRow>();
      foreach (DataRelation DR in DRL_Children)
      {
        DataRow[] Rows = DT.Rows[0].GetChildRows(DR);
        foreach (DataRow Row in Rows)
        {
          DataRows.Push(Row);
        }
      }

      foreach (DataRelation DR in DRL_Parent)
      {
        // Of the parent relations, only a TPersonFremdZusaetze parent row is removed; other parent
        // tables keep their rows.
        switch (DR.ParentTable.TableName)
        {
          case "TPersonFremdZusaetze":
            DataRow Row = DT.Rows[0].GetParentRow(DR);
            if (Row != null)
            {
              DataRows.Push(Row);
            }
            break;
        }
      }

      // Kunde is emptied before the rows are removed.
      Kunde.Clear();

      // Rows come off the stack in reverse order: the parent row, pushed last, is removed first,
      // followed by the child rows.
      while (DataRows.Count > 0)
      {
        DataRow Row = DataRows.Pop();
        Row.Table.Rows.Remove(Row);
      }

      // The key is cleared only after the rows are gone, so the next save stores just the empty
      // foreign key.
      DT.Rows[0][DC_FCol] = DBNull.Value;
    }

    #endregion
  }
}
