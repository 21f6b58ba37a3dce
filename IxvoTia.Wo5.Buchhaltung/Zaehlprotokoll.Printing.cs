/*
 * Prints either the count protocol or the daily cash report for the selected day, and sets up the
 * form for that day. Before printing, cmdPrint_Execute stops if the shown cash difference is a
 * nonzero decimal or if the cash book has an error up to InitDatum. It then builds a separate
 * DataSet snapshot of the current report and passes it to PrintHandling.PrintList, which calls
 * back through HandlePrintJob into PerformPrintJob. PerformPrintJob adds summary amounts from the
 * form fields and saves inside a LockAndSaveSession before the real print. InitGUI uses
 * GetKassenberichtIndex and GetKassenberichtState to classify the chosen date and shows or hides
 * controls to match. When the count page is editable, InitGUI also adds one grid row for each
 * payment means the grid is still missing.
 */
namespace IxvoTia.Wo5.Buchhaltung
{
    using IxvoTia.OfficeKit.Krypton.Navigator;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.OfficeKit.GUIBase.BaseForms;
    using IxvoTia.OfficeKit.Plugin;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    using System.Security.AccessControl;
    using System.Security.Principal;
    using IxvoTia.OfficeKit.Printing;
    using IxvoTia.OfficeKit.Shared;
    using IxvoTia.OfficeKit.Business;
    using static IxvoTia.OfficeKit.Plugin.SettingsManager;
    using IxvoTia.Wo5.GUITools;
    using IxvoTia.OfficeKit.Remoting.Data;
    using IxvoTia.Wo5.GUITools.Controls;
    using SimmoTech.Utils.Data;

    public partial class Zaehlprotokoll
    {
        #region Druck-Handling

        private void cmdPrint_Execute(object sender, EventArgs e)
        {
            // Printing is blocked only when ValueText holds a decimal other than zero; a null or
            // non-decimal value lets printing go on.
            if (fbKassendifferenz.ValueText is decimal && (decimal)fbKassendifferenz.ValueText != 0)
            {
                MessageBox.Show("Das Kasse (Zählprotokoll <> Kasse) muss ausgeglichen werden, bevor gedruckt werden kann!", "Kasse ausgleichen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The user is taken back to the count page, where the difference can be corrected,
                // but only if the day-closing page is the one shown.
                if (OKNavigatorContent.Visible && OKNavigatorContent.SelectedPage == PageTagesabschluss)
                {
                    OKNavigatorContent.SelectedPage = PageZaehlprotokoll;
                }
                return;
            }

            // The cash book is checked before CreatePrintDataSet runs, so a broken book never
            // reaches the snapshot and recalculation steps.
            if (!IsKassbuchCorrect(InitDatum)) return;

            var cAndS = CreatePrintDataSet();
            // A direct call prints the count protocol. Context menu items carry their call type in
            // Tag, and that Tag must hold a Local_CallType_Print, or the unboxing cast throws.
            Local_CallType_Print cType = Local_CallType_Print.Print_Zaehlprotokoll;
            if (sender is KryptonContextMenuItem)
            {
                cType = (Local_CallType_Print)((KryptonContextMenuItem)sender).Tag;
            }

            string subRapPath;
            string printName;
            // The first switch picks the report path and display name. The second picks the output
            // target: plain types go to Targets.Delegate and the AsPDF types go to Targets.File.
            // Any other type throws in both switches, so a new type must be added to each of them.
            switch (cType)
            {
                case Local_CallType_Print.Print_Zaehlprotokoll:
                case Local_CallType_Print.Print_Zaehlprotokoll_AsPDF:
                    subRapPath = "Buchhaltung.Zaehlprotokoll";
                    printName = "Zählprotokoll";
                    break;
                case Local_CallType_Print.Print_Tagesbericht:
                case Local_CallType_Print.Print_Tagesbericht_AsPDF:
                    subRapPath = "Buchhaltung.Kassenbericht";
                    printName = "Kassenbericht";
                    break;
                default:
                    throw new NotImplementedException("Diese Druck-Ausgabe wird nicht unterstützt.");
            }

            PrintJob.Targets PrintTarget = default;
            switch (cType)
            {
                case Local_CallType_Print.Print_Zaehlprotokoll:
                case Local_CallType_Print.Print_Tagesbericht:
                    PrintTarget = PrintJob.Targets.Delegate;
                    break;
                case Local_CallType_Print.Print_Zaehlprotokoll_AsPDF:
                case Local_CallType_Print.Print_Tagesbericht_AsPDF:
                    PrintTarget = PrintJob.Targets.File;
                    break;
                default:
                    throw new NotImplementedException("Diese Druck-Ausgabe wird nicht unterstützt.");
            }            

            // HandlePrintJob is passed as the callback that PrintHandling uses to run the job
            // later, with the snapshot built above as the data.
            PrintHandling.PrintList(this.Handle, subRapPath, printName, PrintTarget, PrintJob.Types.Word, cAndS, new PrintHandling.HandlePrintJobDelegate(HandlePrintJob));
        }

        private bool IsKassbuchCorrect(DateTime KassenberichtDatum)
        {
            int i;
            string LfdNummer;
            string errorDescription;
            // When the check fails, the out values give the failing row, its running number and a
            // description. The row is shown one higher: i = 4 with LfdNummer "17" reads "In
            // Kassenbuchzeile 5 mit der lfd. Nr. <17>", then a line break, "liegt ein Fehler
            // vor:", another line break and the description. An empty number leaves out the "mit
            // der lfd. Nr." part.
            bool ok = Owner.AreKassenbuchEntriesCorrectUntil(KassenberichtDatum, out i, out LfdNummer, out errorDescription);
            if (!ok)
            {
                errorDescription = string.Format("In Kassenbuchzeile {1} {2}{0}liegt ein Fehler vor:{0}{3}", Environment.NewLine, i + 1, string.IsNullOrEmpty(LfdNummer) ? string.Empty : "mit der lfd. Nr. <" + LfdNummer + ">", errorDescription);
                MessageBox.Show(errorDescription, "Kassenbuch korrigieren", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            return ok;
        }

        private KitPrintJobResult HandlePrintJob(IPrintAdapter PA, PrintJob PJ, bool PerformPrint)
        {
            // Hands PerformPrintJob to the shared handler as the step that does the actual
            // printing.
            return PrintHandling.HandlePrintJob(PA, PJ, PerformPrint, new PrintHandling.PerformPrintJobDelegate(this.PerformPrintJob));
        }

        private KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, DataSet Data)
        {
            // Each amount field goes through StaticHelper.GetNullable with decimal as the type and
            // is stored under a fixed key. The whole dictionary travels with the job as
            // ExtraSettings "Dokument.Spezialdaten", so renaming a key changes which entry the job
            // carries.
            Dictionary<string, object> rapData = new Dictionary<string, object>();
            rapData.Add("ZaehlProtokollSumme", StaticHelper.GetNullable(typeof(decimal), fbSumme.ValueText));
            rapData.Add("KassenbuchSoll", StaticHelper.GetNullable(typeof(decimal), fbKassenbuchSoll.ValueText));
            rapData.Add("Kassendifferenz", StaticHelper.GetNullable(typeof(decimal), fbKassendifferenz.ValueText));
            rapData.Add("Kassenanfangsbestand", StaticHelper.GetNullable(typeof(decimal), fbKassenanfangsbestand.ValueText));
            rapData.Add("Tagesdifferenz", StaticHelper.GetNullable(typeof(decimal), fbTagesdifferenz.ValueText));
            rapData.Add("SummeBetrieblicheAusgaben", StaticHelper.GetNullable(typeof(decimal), fbSumBetrieblAusgaben.ValueText));
            rapData.Add("BankZuKasse", StaticHelper.GetNullable(typeof(decimal), fbBank2Kasse.ValueText));
            rapData.Add("KasseZuBank", StaticHelper.GetNullable(typeof(decimal), fbKasse2Bank.ValueText));
            rapData.Add("PrivatZuKasse", StaticHelper.GetNullable(typeof(decimal), fbPrivat2Kasse.ValueText));
            rapData.Add("KasseZuPrivat", StaticHelper.GetNullable(typeof(decimal), fbKasse2Privat.ValueText));
            rapData.Add("BarZuKasse", StaticHelper.GetNullable(typeof(decimal), fbBar2Kasse.ValueText));
            rapData.Add("KasseZuBar", StaticHelper.GetNullable(typeof(decimal), fbKasse2Bar.ValueText));
            rapData.Add("BarEinnahmen", StaticHelper.GetNullable(typeof(decimal), fbBarEinnahmen.ValueText));
            PJ.ExtraSettings["Dokument.Spezialdaten"] = rapData;

            // Adds the owner's own company data for EigenID and EigenHistID to the job.
            // PrintAsList = false then marks the job as a single document, not a list.
            PrintJobPersonEigenFremdHandling.AddEigenDatenDic2PrintJob(this.EigenID, this.EigenHistID, PJ, this.Settings);
            PJ.PrintAsList = false;
            KitPrintJobResult rapResult = KitPrintJobResult.CompletedSuccessful;
            // The session counts as a preview only when the job targets Preview. Disposing it at
            // the end of the using block ends the session whichever branch ran.
            using (LockAndSaveSession session = new LockAndSaveSession(this, Data, PJ.OutputTarget == PrintJob.Targets.Preview))
            {
                // && binds tighter than ||, so a preview always prints. Otherwise the session must
                // need no saving or save successfully, and printing must also be allowed.
                // SaveBeforePrint is only called when NeedsPersisting is true.
                if (session.IsPreview || (!session.NeedsPersisting || session.SaveBeforePrint()) && session.IsAllowed2PrintDocument)
                {
                    // SendEmail is passed as the e-mail callback, and it throws
                    // NotSupportedException whenever it is called.
                    rapResult = PrintHandling.PerformPrintJob(PA, PJ, Data, new PrintHandling.SendAsEmailDelegate(this.SendEmail));
                }
                else
                {
                    MessageBox.Show(session.ErrorMessage, "Kassenbericht-Druck", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            return rapResult;
        }

        private void SendEmail(Dictionary<string, byte[]> data)
        {
            throw new NotSupportedException("E-Mail-Versand wird derzeit nicht unterstützt!");
        }

        private DataSet CreatePrintDataSet()
        {
            // These three steps run before BS.Current and its child rows are read, so the rows
            // copied below are the ones left after they ran.
            CalculateSum();
            ConnectKorrespondingKassenbuchDetails();
            BindPage3();

            DataTable TKassenBuchDetail = DS.Tables["TKassenBuchDetail"];
            // BS.Current must be a DataRowView of a report row; a null current item makes this
            // cast fail.
            DataRow KBericht = ((DataRowView)BS.Current).Row;
            DataRow[] ZProts = KBericht.GetChildRows("TKassenbericht_TZaehlprotokoll");
            DataRow[] KBuchDetails = KBericht.GetChildRows(relKBericht2KBPositionen);
            KBericht.GetParentRow("TKassenBuch_TKassenbericht");

            // Every table added to rapDS is a clone or copy, because a DataTable that already
            // belongs to the form's DataSet cannot be added to a second DataSet. Later edits on
            // the form therefore do not change the print data.
            DataSet rapDS = new FastSerializableDataSet();
            // Clone copies only the schema, and ImportRow then adds the one current report row
            // together with its values.
            DataTable tKassenbericht = TKassenbericht.Clone();
            tKassenbericht.ImportRow(KBericht);
            // The count rows are copied into a clone of the grid's table, so the print table has
            // the grid's columns.
            DataTable tKassenBuchZaehlprotokoll = DataSetHelpers.Clone(DGVZaehlprotokoll.DataSource.GetAttachedDataTable());
            foreach (DataRow r in ZProts)
            {
                tKassenBuchZaehlprotokoll.ImportRow(r);
            }
            DataTable tKassenBuchZaehlprotokollZahlungsmittel_FixedChoice = TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice.Copy();
            // Column names are looked up in the source TKassenBuchDetail, so the print table uses
            // exactly the same names. The copy loop below depends on this when it reads
            // r[col.ColumnName]. colTyp is kept in a variable because the type lookup relation
            // needs it later.
            DataColumn colTyp = new DataColumn(DataColumnParser.FindColumn("Typ", TKassenBuchDetail).ColumnName, typeof(int));
            DataTable tKassenBuchDetail = new DataTable("TKassenBuchDetail");
            tKassenBuchDetail.Columns.AddRange(new DataColumn[]{
                new DataColumn("KassenBuchDetailID", typeof(int)),
                new DataColumn(DataColumnParser.FindColumn("Kassenbericht", TKassenBuchDetail).ColumnName, typeof(int)),
                colTyp,
                new DataColumn(DataColumnParser.FindColumn("Datum", TKassenBuchDetail).ColumnName, typeof(DateTime)),
                new DataColumn(DataColumnParser.FindColumn("Einnahme", TKassenBuchDetail).ColumnName, typeof(decimal)),
                new DataColumn(DataColumnParser.FindColumn("Ausgabe", TKassenBuchDetail).ColumnName, typeof(decimal)),
                new DataColumn(DataColumnParser.FindColumn("MWSt Einnahme", TKassenBuchDetail).ColumnName, typeof(decimal)),
                new DataColumn(DataColumnParser.FindColumn("MWSt Ausgabe", TKassenBuchDetail).ColumnName, typeof(decimal)),
                new DataColumn(DataColumnParser.FindColumn("Beschreibung", TKassenBuchDetail).ColumnName, typeof(string)),
                new DataColumn(DataColumnParser.FindColumn("lfd Nummer", TKassenBuchDetail).ColumnName, typeof(string)),
                new DataColumn(DataColumnParser.FindColumn("MWSt", TKassenBuchDetail).ColumnName, typeof(decimal)),
                new DataColumn(DataColumnParser.FindColumn("Konto", TKassenBuchDetail).ColumnName, typeof(string))
            });
            DataColumn colIsCurrent = DataColumnParser.FindColumn("IsCurrent", TKassenBuchDetail);
            foreach(DataRow r in KBuchDetails)
            {
                // Only detail rows whose IsCurrent holds boolean true are copied; false or DBNull
                // rows are skipped. Each value is copied column by column through the shared
                // column names.
                if(r[colIsCurrent] is bool && ((bool)r[colIsCurrent]))
                {
                    DataRow dr = tKassenBuchDetail.NewRow();
                    foreach(DataColumn col in tKassenBuchDetail.Columns)
                    {
                        dr[col] = r[col.ColumnName];
                    }
                    tKassenBuchDetail.Rows.Add(dr);
                }
            }
            DataTable tKassenBuchDetailTyp_FixedChoice = TKassenbericht.DataSet.Tables["TKassenBuchDetailTyp_FixedChoice"].Copy();
            DataTable tKassenBuch = TKassenbericht.DataSet.Tables["TKassenBuch"].Copy();
            // tKassenBuch serves only as a source; its clone-and-copy over all selected rows is
            // the table that goes into rapDS.
            DataTable tKassenBuch_2 = DataSetHelpers.CloneAndCopy(tKassenBuch, tKassenBuch.Select());
            DataTable tKassenBuchTyp_FixedChoice = TKassenbericht.DataSet.Tables["TKassenBuchTyp_FixedChoice"].Copy();
            rapDS.Tables.AddRange(new DataTable[]{
                tKassenbericht, tKassenBuchZaehlprotokoll, tKassenBuchZaehlprotokollZahlungsmittel_FixedChoice, tKassenBuchDetail, tKassenBuchDetailTyp_FixedChoice, tKassenBuch_2, tKassenBuchTyp_FixedChoice
            });
            // Adding a DataRelation also adds a unique constraint on the parent key and a foreign
            // key constraint on the child. Every child value must therefore have a matching parent
            // row, or AddRange throws. The two lookup relations name their child column explicitly
            // because it is not named like the lookup's key.
            rapDS.Relations.AddRange(new DataRelation[]{
                CreateRelation(tKassenbericht, tKassenBuchZaehlprotokoll),
                CreateRelation(tKassenbericht, tKassenBuchDetail),
                CreateRelation(tKassenBuch_2, tKassenbericht),
                CreateRelation(tKassenBuchTyp_FixedChoice, tKassenBuch_2),
                CreateRelation(tKassenBuchDetailTyp_FixedChoice, tKassenBuchDetail, colTyp),
                CreateRelation(tKassenBuchZaehlprotokollZahlungsmittel_FixedChoice, tKassenBuchZaehlprotokoll, tKassenBuchZaehlprotokoll.Columns[IxvoTia.Wo5.Constants.ZaehlprotokollColumnNames.Zahlungsmittel_FixedChoiceID])
            });
            return rapDS;
        }

        private DataRelation CreateRelation(DataTable tParent, DataTable tChild, DataColumn colChild = null)
        {
            // The relation name joins the two table names with an underscore, so parent "A" and
            // child "B" give "A_B". Each pair of tables may appear only once within rapDS.
            string relName = string.Format("{0}_{1}", tParent.TableName, tChild.TableName);
            // Only the first primary key column is used, so every parent here is linked through a
            // single key column. Without an explicit child column, the child must have a column
            // with the same name as that key.
            DataColumn colParent = tParent.EnsurePrimaryKey()[0];
            if (colChild == null)
            {
                colChild = tChild.Columns[colParent.ColumnName];
            }
            return new DataRelation(relName, colParent, colChild);
        }

        #endregion

        private string GetAsCurrency(decimal value)
        {
            // The format string comes from the global currency setting and is cast to string, so
            // the setting must hold a string.
            return value.ToString((string)PersistedGlobalSettings.Settings[GlobalSetting.CurrencyFormat]);
        }

        private void InitGUI(object sender, bool bRefreshFromKassenbuch)
        {
            // The displayed fields are cleared first, so nothing from the previously shown day
            // remains if loading fails.
            dtVom.Date = null;
            dtGesperrt.Date = null;
            txtAbschlussNummer.Text = null;
            fbSumme.ValueText = null;
            fbKassenendbestand.ValueText = null;
            TagesabschlussData curData;
            KassenberichtState originalState;
            int idx = -1;
            OKNavigatorContent.Visible = true;
            BtnForewardOK.Visible = true;
            // dtInit.Date is cast to DateTime here, so it must not be null when InitGUI is called.
            if (GetData((DateTime)dtInit.Date, out curData))
            {
                idx = GetKassenberichtIndex();
                originalState = GetKassenberichtState(curData, idx);
                BtnLockPrevious.Visible = false;
                // Exist states keep the content visible. For NotExist_CanCreate, the closing page
                // is removed, a new report is created, its index replaces idx, and from then on
                // the state counts as Exist_Editable. The lock button shows only for
                // NotExist_MustLockExisting. The other NotExist states hide the content and the
                // forward button.
                switch (originalState)
                {
                    case KassenberichtState.Exist_Locked:
                    case KassenberichtState.Exist_Editable:
                        BtnForewardOK.Visible = true;
                        break;
                    case KassenberichtState.NotExist_Locked:
                        OKNavigatorContent.Visible = false;
                        BtnForewardOK.Visible = false;
                        break;
                    case KassenberichtState.NotExist_CanCreate:
                        OKNavigatorContent.Pages.Remove(PageTagesabschluss);
                        idx = CreateNewKassenbericht();
                        originalState = KassenberichtState.Exist_Editable;
                        BtnForewardOK.Visible = true;
                        break;
                    case KassenberichtState.NotExist_MustLockExisting:
                        OKNavigatorContent.Visible = false;
                        BtnForewardOK.Visible = false;
                        BtnLockPrevious.Visible = true;
                        break;
                    case KassenberichtState.NotExist_CannotCreate:
                        OKNavigatorContent.Visible = false;
                        BtnForewardOK.Visible = false;
                        break;
                }
                BS.Position = idx;
                if (originalState == KassenberichtState.Exist_Locked || 
                    originalState == KassenberichtState.Exist_Editable || 
                    originalState == KassenberichtState.NotExist_CanCreate)
                {
                    if (BS.Current != null)
                    {
                        // Number, date and lock date are read from the now-current report row, but
                        // only for states where a report exists or has just been created.
                        txtAbschlussNummer.Text = ((DataRowView)BS.Current).Row[colLaufendeNummer].ToString();
                        dtVom.Date = ((DataRowView)BS.Current).Row[colDatum];
                        dtGesperrt.Date = ((DataRowView)BS.Current).Row[colDatumSperrung];
                    }
                }
                CurrentSelectedDay = (DateTime)dtInit.Date;
                CurrentData = curData;
                Render_KassenbuchTagesInfos(curData, idx, bRefreshFromKassenbuch);
            }
            else
            {
                // For a day GetData rejects, a warning is written into the info box as RTF and
                // then the exception is thrown. The exception leaves InitGUI, so the code after
                // this branch never runs for such a date.
                OKNavigatorInfos.Visible = false;
                OKNavigatorContent.Visible = false;
                BtnForewardOK.Enabled = false;
                sBInfo.Length = 0;
                IDH.StartDoc(sBInfo, _Size.Font, RtfInfo.Font.Name.ToString());
                IDH.AddSingleText(sBInfo, "Achtung: Das gewählte Datum ist nicht gültig!", FontStyle.Regular, _Color.Color1);
                IDH.AddParagraph(sBInfo, EmptyRendering.Zeilenvorschub);
                IDH.EndDoc(sBInfo);
                RtfInfo.Rtf = sBInfo.ToString();
                throw new InvalidProgramException("Ein ungültiges Datum, sollte eigentlich nicht möglich sein." + Environment.NewLine 
                    + "Bitte schließen Sie das Fenster und öffnen Sie es erneut, und" + Environment.NewLine
                    + "kontaktieren Sie den Support, wenn das Problem erneut auftritt.");
            }
            var PageCurrrent = OKNavigatorContent.SelectedPage;
            // The day counts as locked if the report has a lock date or the day data itself is
            // marked as locked.
            bool isLocked = dtGesperrt.Date is DateTime || CurrentData.gesperrt;
            // The grid is only set up when the content is visible and the count page is the
            // selected page.
            if(OKNavigatorContent.Visible && PageCurrrent == PageZaehlprotokoll)
            {
               if (isLocked)
                {
                    DGVZaehlprotokoll.ReadOnly = true;
                    ZaehlProtTable_ColumnChanged(null, null);
                }
                else
                {
                    DGVZaehlprotokoll.ReadOnly = false;
                    // The cache holds the IDs of payment means that are not marked Geloescht,
                    // sorted by their Wert_EURO column. It is built only once and reused as long
                    // as it is not empty.
                    if (_cacheCurrentZahlungsmittelIDs == null || _cacheCurrentZahlungsmittelIDs.Length == 0)
                    {
                        var colWert = DataColumnParser.FindColumn("Wert_EURO", TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice);
                        var rs = TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice.Select("Geloescht<>true", "[" + colWert.ColumnName + "]", DataViewRowState.CurrentRows);

                        _cacheCurrentZahlungsmittelIDs = new int[rs.Length];
                        var colTKassenBuchZaehlprotokollZahlungsmittel_FixedChoice_ID = TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice.EnsurePrimaryKey()[0];
                        for (int i = 0; i < rs.Length; i++)
                        {
                            _cacheCurrentZahlungsmittelIDs[i] = (int)rs[i][colTKassenBuchZaehlprotokollZahlungsmittel_FixedChoice_ID];
                        }
                    }
                    // Every cached ID starts out as missing and is removed when a grid row already
                    // uses it. For example, with the cache [3, 1, 7] and grid rows for 1 and 7,
                    // only 3 remains and gets one new row. Grid IDs that are not in the cache are
                    // ignored.
                    var remainingIDs = new List<int>(_cacheCurrentZahlungsmittelIDs);
                    var gridBS = DGVZaehlprotokoll.DataSource;
                    var gridTable = gridBS.GetAttachedDataTable();
                    var gridColZM = gridTable.Columns[IxvoTia.Wo5.Constants.ZaehlprotokollColumnNames.Zahlungsmittel_FixedChoiceID];
                    for (int i = 0; i < gridBS.Count; i++)
                    {
                        if (gridBS[i] is DataRowView drv)
                        {
                            // The payment means column is cast directly to int, so a DBNull value
                            // in a grid row would throw.
                            int ZahlMittelID = (int)drv.Row[gridColZM];
                            if (Array.FindIndex(_cacheCurrentZahlungsmittelIDs, testee => testee == ZahlMittelID) >= 0)
                            {
                                remainingIDs.Remove(ZahlMittelID);
                            }
                        }
                    }
                    foreach (var ZM in remainingIDs)
                    {
                        var dr = gridBS.CreateNewShownDataRow();
                        dr[gridColZM] = ZM;
                        // Each added row is linked to the current report through KassenberichtID,
                        // so BS.Current must be set here.
                        dr["KassenberichtID"] = ((DataRowView)BS.Current).Row["KassenberichtID"];
                        gridTable.Rows.Add(dr);
                    }
                    // Called only after all missing rows are added, so it sees the complete grid.
                    ZaehlProtTable_ColumnChanged(null, null);
                }
            }
        }

        private KassenberichtState GetKassenberichtState(TagesabschlussData TData, int index)
        {
            // Every branch below sets a state, so Vague is never what gets returned. A locked day
            // gives Exist_Locked or NotExist_Locked. An unlocked day with no report is
            // NotExist_CannotCreate unless the date is today. For today it depends on
            // MustLockVorbericht whether the state is MustLockExisting or CanCreate. An existing
            // report on an unlocked day is Exist_Editable.
            KassenberichtState originalState = KassenberichtState.Vague;
            if (TData.gesperrt)
            {
                if (index >= 0)
                {
                    originalState = KassenberichtState.Exist_Locked;
                }
                else
                {
                    originalState = KassenberichtState.NotExist_Locked;
                }
            }
            else if ((DateTime)dtInit.Date != DateTime.Today.Date && index < 0)
            {
                originalState = KassenberichtState.NotExist_CannotCreate;
            }
            else if (index < 0)
            {
                if (MustLockVorbericht((DateTime)dtInit.Date))
                {
                    originalState = KassenberichtState.NotExist_MustLockExisting;
                }
                else
                {
                    originalState = KassenberichtState.NotExist_CanCreate;
                }
            }
            else
            {
                originalState = KassenberichtState.Exist_Editable;
            }
            return originalState;
        }

        private int GetKassenberichtIndex()
        {
            // DataView.Find searches DV by its sort key, so DV must be sorted on the date. Find
            // returns -1 when no row matches, and -1 is the value GetKassenberichtState treats as
            // having no report.
            return DV.Find(dtInit.Date);
        }
    }
}
