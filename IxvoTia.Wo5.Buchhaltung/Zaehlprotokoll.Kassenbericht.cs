/*
 * Renders the cash-report part of the form as RTF, creates and numbers new report rows, and checks
 * whether and how the preceding report must be locked before a new one may be created.
 * MustLockVorbericht only inspects state. VorberichtSperren asks the user, then writes lock dates
 * into the in-memory report rows and the previous month's cash book. Refreshes are queued through
 * BeginInvoke with a ticket, so only the most recent request does any work. Closing warns about
 * unsaved report rows and cleans a grid's data view. A memento is loaded lazily from a file beside
 * the assembly and shared by all instances.
 */
namespace IxvoTia.Wo5.Buchhaltung
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using IxvoTia.Wo5.GUITools;

    public partial class Zaehlprotokoll
    {
        #region RenderingParts

        /// <summary>
        /// Fills two rich text boxes from one day's data: a status box chosen by
        /// GetKassenberichtState and a box of balances and movements. It also copies the end
        /// balance into the target field.
        /// </summary>
        private void Render_KassenbuchTagesInfos(TagesabschlussData TData, int index, bool bRefreshFromKassenbuch)
        {
            // sBInfo and sB are reused fields, so their length is reset first; otherwise the new
            // document would be appended to the previous one.
            sBInfo.Length = 0;

            IDH.StartDoc(sBInfo, _Size.Size12, this.RtfInfo.Font.Name.ToString());

            // When the caller flags a refresh caused by a cash book change, a red warning is
            // placed above the state message.
            if (bRefreshFromKassenbuch)
            {
                IDH.AddSingleText(sBInfo, "Achtung: Änderung im Kassenbuch betrifft gewähltes Datum!", FontStyle.Regular, _Color.Red);
                IDH.AddParagraph(sBInfo);
            }

            // States without a case, such as Vague, add nothing, so the status box may show only
            // the optional warning.
            switch (GetKassenberichtState(TData, index))
            {
                case KassenberichtState.Exist_Locked:
                    IDH.AddSingleText(sBInfo, "Die Einträge zum gewählten Datum sind bereits gesperrt!", FontStyle.Regular, _Color.Red);
                    break;
                // Differs from Exist_Locked only by the extra black line saying that no report
                // exists yet for the locked entries.
                case KassenberichtState.NotExist_Locked:
                    IDH.AddSingleText(sBInfo, "Die Einträge zum gewählten Datum sind bereits gesperrt!", FontStyle.Regular, _Color.Red);
                    IDH.AddParagraph(sBInfo);
                    IDH.AddSingleText(sBInfo, "Für diese Einträge wurde noch kein Kassenbericht erzeugt!", FontStyle.Regular, _Color.Black);
                    break;
                case KassenberichtState.NotExist_CannotCreate:
                    IDH.AddSingleText(sBInfo, "Für die Einträge zum gewählten Datum wurde kein Kassenbericht erzeugt!", FontStyle.Regular, _Color.Black);
                    IDH.AddParagraph(sBInfo);
                    IDH.AddSingleText(sBInfo, "Kassenberichte können nur für den heutigen Tag erzeugt werden!", FontStyle.Regular, _Color.Red);
                    break;
                // This is the only state that says the user can proceed with "Weiter >>" and the
                // only one drawn in green.
                case KassenberichtState.NotExist_CanCreate:
                    IDH.AddSingleText(sBInfo, "Für die Einträge zum heutigen Datum kann ein Kassenbericht erzeugt werden. (Weiter >>)", FontStyle.Regular, _Color.Green);
                    break;
                // The red second line asks for the previous report to be printed or locked first;
                // BtnLockPrevious_Click does this through VorberichtSperren.
                case KassenberichtState.NotExist_MustLockExisting:
                    IDH.AddSingleText(sBInfo, "Für die Einträge zum heutigen Datum kann ein Kassenbericht erzeugt werden.", FontStyle.Regular, _Color.Black);
                    IDH.AddParagraph(sBInfo);
                    IDH.AddSingleText(sBInfo, "Der vorhergehende Kassenbericht muss dafür jedoch zuerst gedruckt oder gesperrt werden!", FontStyle.Regular, _Color.Red);
                    break;
                default:
                    break;
            }

            IDH.EndDoc(sBInfo);
            // The whole string built between StartDoc and EndDoc replaces the box content in one
            // assignment.
            RtfInfo.Rtf = sBInfo.ToString();

            sB.Length = 0;

            IDH.StartDoc(sB, _Size.Size12, this.RtfKassenbuchInformationen.Font.Name.ToString());

            // Each value row is a black label, some tabs and a coloured value paragraph; the
            // shorter label "Ende:" gets three tabs where "Anfang:" gets two.
            IDH.AddParagraph(sB, "Tagesstände", FontStyle.Regular, _Color.Blue, EmptyRendering.AddLineBefore);
            IDH.AddSingleText(sB, "Ende:", FontStyle.Regular, _Color.Black);
            IDH.Tab(sB, 3);
            // The colours follow a fixed pattern: end balance and every outflow (Aus) in green,
            // start balance and every inflow (Ein) in red.
            IDH.AddParagraph(sB, GetAsCurrency(TData.Endstand), FontStyle.Regular, _Color.Green);
            IDH.AddSingleText(sB, "Anfang:", FontStyle.Regular, _Color.Black);
            IDH.Tab(sB, 2);
            IDH.AddParagraph(sB, GetAsCurrency(TData.Anfangsstand), FontStyle.Regular, _Color.Red);
            // The change line is built from three single texts plus an empty paragraph, giving
            // "Änderung (amount)" in black.
            IDH.AddSingleText(sB, "Änderung (", FontStyle.Regular, _Color.Black);
            IDH.AddSingleText(sB, GetAsCurrency(TData.UmsatzBerechnet), FontStyle.Regular, _Color.Black);
            IDH.AddSingleText(sB, ")", FontStyle.Regular, _Color.Black);
            IDH.AddParagraph(sB);
            IDH.AddParagraph(sB);

            IDH.AddParagraph(sB, "------------------------------------------------------------");
            IDH.AddParagraph(sB);
            IDH.AddParagraph(sB, "Privat", FontStyle.Regular, _Color.Blue);
            IDH.AddSingleText(sB, "Entnahmen:", FontStyle.Regular, _Color.Black);
            IDH.Tab(sB, 2);
            IDH.AddParagraph(sB, GetAsCurrency(TData.PRIVAT_Aus), FontStyle.Regular, _Color.Green);
            IDH.AddSingleText(sB, "Einlagen:", FontStyle.Regular, _Color.Black);
            IDH.Tab(sB, 2);
            IDH.AddParagraph(sB, GetAsCurrency(TData.PRIVAT_Ein), FontStyle.Regular, _Color.Red);
            IDH.AddParagraph(sB, EmptyRendering.AddLineBefore);

            IDH.AddParagraph(sB, "Kasse", FontStyle.Regular, _Color.Blue);
            IDH.AddSingleText(sB, "zu Bank:", FontStyle.Regular, _Color.Black);
            IDH.Tab(sB, 2);
            IDH.AddParagraph(sB, GetAsCurrency(TData.BANK_Aus), FontStyle.Regular, _Color.Green);
            IDH.AddSingleText(sB, "von Bank:", FontStyle.Regular, _Color.Black);
            IDH.Tab(sB, 2);
            IDH.AddParagraph(sB, GetAsCurrency(TData.BANK_Ein), FontStyle.Regular, _Color.Red);
            IDH.AddParagraph(sB, EmptyRendering.AddLineBefore);

            IDH.AddParagraph(sB, "Bar", FontStyle.Regular, _Color.Blue);
            IDH.AddSingleText(sB, "Entnahmen:", FontStyle.Regular, _Color.Black);
            IDH.Tab(sB, 2);
            IDH.AddParagraph(sB, GetAsCurrency(TData.BAR_Aus), FontStyle.Regular, _Color.Green);
            IDH.AddSingleText(sB, "Einlagen:", FontStyle.Regular, _Color.Black);
            IDH.Tab(sB, 2);
            IDH.AddParagraph(sB, GetAsCurrency(TData.BAR_Ein), FontStyle.Regular, _Color.Red);
            IDH.AddParagraph(sB);
            IDH.AddParagraph(sB, "------------------------------------------------------------");

            IDH.EndDoc(sB);

            RtfKassenbuchInformationen.Rtf = sB.ToString();
            // The target field receives the same end balance shown above, so it matches the
            // computed Endstand.
            fbKassenbuchSoll.ValueText = TData.Endstand;
        }

        #endregion RenderingParts

        #region BindingStuff

        /// <summary>
        /// Creates the row through the binding source helper, fills date, running number and
        /// KassenBuchID, and adds it to TKassenbericht. Only then does it look up the index. If the
        /// current maximum number is 7 the new row gets 8; with no earlier rows GetMaxLNum returns
        /// 0 and the row gets 1.
        /// </summary>
        private int CreateNewKassenbericht()
        {
            int index = -1;
            System.Data.DataRow drTKB = DataTableInBindingSourceTools.CreateNewShownDataRow(BS);
            drTKB[colDatum] = dtInit.Date;
            drTKB[colLaufendeNummer] = GetMaxLNum((DateTime)dtInit.Date) + 1;
            // The cash book ID is copied from the first row of DS's first table, so that row must
            // exist.
            drTKB["KassenBuchID"] = DS.Tables[0].Rows[0]["KassenBuchID"];
            TKassenbericht.Rows.Add(drTKB);
            index = GetKassenberichtIndex();
            return index;
        }

        #endregion BindingStuff

        #region LockingStuff

        private bool FrageVorberichtSperren(DateTime Datum)
        {
            // {0} becomes a line break and {1} the date as dd.MM.yyyy; only the Yes button yields
            // true.
            return MessageBox.Show(string.Format("Bevor ein neuer Kassenbericht erzeugt werden kann,{0}muss der Kassenbericht vom {1}{0}und die zugehörigen und vorhergehenden Kassenbuch-Positionen gesperrt werden.{0}{0}Wollen Sie diesen Kassenbericht jetzt sperren?", Environment.NewLine, Datum.ToString("dd.MM.yyyy")), "Kassenbericht: Sperrung", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Reads the KassenBuchTyp column once and caches whether it equals the Zusatz ID in the
        /// nullable _isZusatzkassenbuch; later changes to that row are not seen.
        /// </summary>
        private bool IsZusatzkassenbuch
        {
            get
            {
                if (_isZusatzkassenbuch == null)
                {
                    System.Data.DataColumn dCol = IxvoTia.OfficeKit.Shared.DataColumnParser.FindColumn("KassenBuchTyp", DS.Tables[0]);
                    _isZusatzkassenbuch = (int)DS.Tables[0].Rows[0][dCol] == (int)IxvoTia.OfficeKit.DataBase.DataTableTyping.TKassenBuchTyp_FixedChoice.ID.Zusatz;
                }
                if (_isZusatzkassenbuch == null)
                    return false;

                return (bool)_isZusatzkassenbuch;
            }
        }

        /// <summary>
        /// Read-only counterpart of VorberichtSperren. With no earlier report rows, an additional
        /// cash book always needs locking, and a normal one does only if last month's cash book
        /// exists and is still unlocked. Otherwise only the latest earlier row decides.
        /// </summary>
        private bool MustLockVorbericht(DateTime Datum)
        {
            // The condition object renders to a "date < Datum" expression for DataTable.Select,
            // and sorting by the date column puts the latest earlier row last.
            OfficeKit.Data.Conditions.SqlConditionObject<bool> filter = new OfficeKit.Data.Conditions.Compare.LESS<DateTime>(new OfficeKit.Data.Conditions.Objects.DBFIELD<DateTime>(colDatum.ColumnName), new OfficeKit.Data.Conditions.Objects.LITERAL<DateTime>(Datum));
            System.Data.DataRow[] rws = TKassenbericht.Select(filter.Render<OfficeKit.Data.Conditions.EXPRESSION_RenderingAttribute>(new StringBuilder(), new List<object>(), null).ToString(), colDatum.ColumnName);
            if (rws == null || rws.Length == 0)
            {
                if (IsZusatzkassenbuch)
                {
                    return true;
                }

                // The first of Datum's month minus one day is the last day of the previous month:
                // a day in March gives the end of February, and a January day gives 31 December of
                // the year before.
                DateTime previousDay = (new DateTime(Datum.Year, Datum.Month, 1)).AddDays(-1);
                KassenBuchSperrHelper KBH = new KassenBuchSperrHelper(previousDay, GetPersonEigen(), IxvoTia.OfficeKit.DataBase.DataTableTyping.TKassenBuchTyp_FixedChoice.ID.Normal);
                if (!KBH.IsKassenbuchExisting || KBH.IsKassenbuchGesperrt)
                    return false;

                return true;
            }
            // DBNull fails the "is DateTime" test, so only a real lock date counts as locked.
            if (rws[rws.Length - 1][colDatumSperrung] is DateTime)
                return false;

            return true;
        }

        /// <summary>
        /// Entweder ist schon heute der Bericht fertig
        /// oder das gewählte Datum wurde gewählt und der Vortag war der letzte Eintrag im Kassenbericht
        /// -> dann darf das gesperrt werden - sonst nicht
        /// </summary>
        private bool VorberichtSperren(DateTime Datum)
        {
            OfficeKit.Data.Conditions.SqlConditionObject<bool> filter = new OfficeKit.Data.Conditions.Compare.LESS<DateTime>(new OfficeKit.Data.Conditions.Objects.DBFIELD<DateTime>(colDatum.ColumnName), new OfficeKit.Data.Conditions.Objects.LITERAL<DateTime>(Datum));
            System.Data.DataRow[] rws = TKassenbericht.Select(filter.Render<OfficeKit.Data.Conditions.EXPRESSION_RenderingAttribute>(new StringBuilder(), new List<object>(), null).ToString(), colDatum.ColumnName);

            // With no earlier report rows, locking targets last month's cash book instead of
            // report rows.
            if (rws == null || rws.Length == 0)
            {
                if (IsZusatzkassenbuch)
                {
                    // Additional cash books cannot be determined automatically, so the user is
                    // only told to lock them by hand, and the method reports success without
                    // locking anything.
                    MessageBox.Show(@"Vorhergehende, zugehörige Zusatzkassenbücher
dürfen jetzt nicht mehr bearbeitet werden.
Da diese jedoch nicht automatisch ermittelt werden können,
sollten Sie diese anschließend händisch sperren!"
                    , "Zusatzkassenbücher sperren", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return true;
                }

                DateTime previousDay = (new DateTime(Datum.Year, Datum.Month, 1)).AddDays(-1);
                KassenBuchSperrHelper KBH = new KassenBuchSperrHelper(previousDay, GetPersonEigen(), IxvoTia.OfficeKit.DataBase.DataTableTyping.TKassenBuchTyp_FixedChoice.ID.Normal);
                // Nothing left to lock counts as success.
                if (!KBH.IsKassenbuchExisting || KBH.IsKassenbuchGesperrt)
                    return true;

                // Declining this prompt falls through to the final return false.
                if (FrageVorberichtSperren(previousDay))
                {
                    return KBH.KassenbuchSperren(IxvoTia.OfficeKit.Data.DbAccessHelpers.Db_Now_Short, true);
                }
            }
            else
            {
                // Only the latest earlier row is checked; if it is locked, all earlier rows are
                // assumed to be handled.
                if (rws[rws.Length - 1][colDatumSperrung] is DateTime)
                    return true;

                // The prompt names the date of the latest earlier report, not Datum.
                if (FrageVorberichtSperren((DateTime)rws[rws.Length - 1][colDatum]))
                {
                    DateTime sperrDay = Datum.Date;
                    // Entries are locked up to the day before Datum; for Datum a Tuesday, entries
                    // through Monday are locked.
                    DateTime sperrVeryFinalDate = sperrDay.AddDays(-1);
                    try
                    {
                        // Every earlier row without a lock date gets today's date; rows already
                        // locked keep their date. These are edits to the in-memory table.
                        DateTime d = DateTime.Today;
                        foreach (System.Data.DataRow item in rws)
                            if (!(item[colDatumSperrung] is DateTime))
                                item[colDatumSperrung] = d;

                        this.rth.ZeilenSperren(sperrVeryFinalDate);
                        // Last month's normal cash book is locked as well when it exists and is
                        // unlocked; unlike the branch above, its result does not affect the return
                        // value.
                        KassenBuchSperrHelper KBH = new KassenBuchSperrHelper((new DateTime(Datum.Year, Datum.Month, 1)).AddDays(-1), GetPersonEigen(), IxvoTia.OfficeKit.DataBase.DataTableTyping.TKassenBuchTyp_FixedChoice.ID.Normal);
                        if (KBH.IsKassenbuchExisting && !KBH.IsKassenbuchGesperrt)
                        {
                            KBH.KassenbuchSperren(IxvoTia.OfficeKit.Data.DbAccessHelpers.Db_Now_Short, true);
                        }
                        this.Owner.LockStartAmountInGUI();
                    }
                    catch (Exception ex)
                    {
                        // Rows already stamped stay changed in the table, which is why the message
                        // asks to close without saving. The wrapped exception is rethrown after
                        // logging.
                        OfficeKit.ErrorHandling.ApplicationErrorHandling.WriteMessageFileToLog("KassenBuchError.log", "Fehler beim Sperren der Einträge bis " + sperrVeryFinalDate.ToShortDateString() + "!" + Environment.NewLine + OfficeKit.ErrorHandling.ErrorHandler.GetDebugInfo(ex), IxvoTia.OfficeKit.Remoting.Data.DbAccessCore.DataErrorMessage.LogItemType.FatalError);
                        MessageBox.Show("Fehler beim Sperren der notwendigen Einträge!" + Environment.NewLine + "Das Kassenbuch muss ohne Speichern geschlossen werden, um Fehler in der Datenbank zu vermeiden." + Environment.NewLine + "Öffnen Sie das Kassenbuch anschließend erneut, um den Vorgang zu wiederholen.", "Kassenbuch: Fehler", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        throw new OfficeKit.ErrorHandling.ErrorHandler.FatalPluginErrorException(ex);
                    }

                    return true;
                }
            }

            // Reached when the user answered No to either prompt.
            return false;
        }

        /// <summary>
        /// Locks relative to today and rebuilds the GUI only when locking succeeded or was not
        /// needed.
        /// </summary>
        private void BtnLockPrevious_Click(object sender, EventArgs e)
        {
            if (VorberichtSperren(DateTime.Today))
            {
                InitGUI(sender, false);
            }
        }

        /// <summary>
        /// First takes the maximum running number of the rows in TKassenbericht that match the
        /// view's row filter. Only if that is not an int, for example DBNull when no rows match,
        /// does it query the database for the maximum within Date4Year's year. For example, local
        /// numbers 3 and 5 give 5, and with no numbers anywhere the result is 0.
        /// </summary>
        private int GetMaxLNum(DateTime Date4Year)
        {
            object oMaxLaufendeNummer = this.TKassenbericht.Compute("MAX([" + colLaufendeNummer.ColumnName + "])", this.DV.RowFilter);
            if (oMaxLaufendeNummer is int == false)
            {
                const string qry = "SELECT MAX([LaufendeNummer]) FROM TKassenbericht WHERE YEAR([Datum])={0}";

                // The year is formatted into the query as an integer, and the access object is
                // disposed after the single scalar call.
                using (var dbAccess = OfficeKit.Plugin.DbManager.CreateMainDbAccess("KasBer_MaxLNum"))
                    oMaxLaufendeNummer = dbAccess.ExecuteScalarExt(string.Format(qry, Date4Year.Year));
            }
            if (oMaxLaufendeNummer is int == false)
                return 0;

            return (int)oMaxLaufendeNummer;
        }

        private int GetPersonEigen()
        {
            // Returns -1 when the Person column cannot be found.
            System.Data.DataColumn dCol = OfficeKit.Shared.DataColumnParser.FindColumn("Person", DS.Tables[0]);
            if (dCol != null)
            {
                return (int)DS.Tables[0].Rows[0][dCol];
            }

            return -1;
        }

        #endregion LockingStuff

        #region Settings

        public OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer Settings
        {
            get;
            private set;
        }
        #endregion Settings

        /// <summary>
        /// Die EigenHistID kann null sein. (!!!)
        /// </summary>
        public int? EigenHistID
        {
            // null is also the "not yet read" marker, so when the column value is not an int the
            // row is read again on every access.
            get
            {
                if (_EigenHistID == null)
                {
                    object o = DS.Tables[0].Rows[0][colPersonEigenHistID];
                    this._EigenHistID = (o is int) ? (int?)o : null;
                }
                return _EigenHistID;
            }
        }

        public int EigenID
        {
            get
            {
                // Not cached; read from the first row on every access.
                return (int)DS.Tables[0].Rows[0][colPersonID];
            }
        }

        #region RefreshKassenbuch

        internal void InvokeRefreshData()
        {
            // Each call stores a new ticket object and queues RefreshData on the form's thread,
            // which makes any earlier queued call stale.
            this.BeginInvoke(new System.Threading.ParameterizedThreadStart(RefreshData), this.RefreshInvokeTicket = new object());
        }

        private void RefreshData(object InvokeTicket)
        {
            // Tickets are compared by reference, so when several refreshes are queued quickly only
            // the last one proceeds and the others return here.
            if (RefreshInvokeTicket != InvokeTicket)
            {
                return;
            }

            TagesabschlussData Data;
            // Nothing happens without a selected day, when no data is found, or when the data
            // equals CurrentData; this avoids needless rebuilds.
            if (CurrentSelectedDay.HasValue && GetData(CurrentSelectedDay.Value, out Data))
            {
                if (CurrentData.Equals(Data))
                    return;
                InitGUI(null, true);
                BindPage3();
            }
        }

        #endregion RefreshKassenbuch

        #region Navigation

        private void BtnForewardOK_Click(object sender, EventArgs e)
        {
            // The GUI is initialised on every click, even when the page does not change.
            InitGUI(sender, false);

            if (this.OKNavigatorContent.SelectedPage == this.PageZaehlprotokoll)
            {
                // The Contains check ensures the Tagesabschluss page is added only once, however
                // often this button is pressed.
                if (!this.OKNavigatorContent.Pages.Contains(this.PageTagesabschluss))
                    this.OKNavigatorContent.Pages.Add(this.PageTagesabschluss);
                ConnectKorrespondingKassenbuchDetails();
                BindPage3();
                this.BtnForewardOK.Visible = true; //do not hide this, because here from Tagesabschluss is possible to allow adding a new kassenbericht
                this.OKNavigatorContent.SelectedPage = this.PageTagesabschluss;
            }
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            // DialogResult is set before base.End so the caller sees OK.
            this.DialogResult = DialogResult.OK;

            base.End();
        }
        #endregion Navigation

        #region FormHandling

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Boolean bChanges = false;

            // A report row counts as a change when it is added, deleted or modified; the same test
            // is then applied to TZaehlprotokoll.
            System.Data.DataRow[] rwsKasBer = TKassenbericht.Select(null, null, System.Data.DataViewRowState.Added | System.Data.DataViewRowState.Deleted | System.Data.DataViewRowState.ModifiedCurrent);
            bChanges = bChanges || rwsKasBer.Length > 0;
            rwsKasBer = this.DS.Tables["TZaehlprotokoll"].Select(null, null, System.Data.DataViewRowState.Added | System.Data.DataViewRowState.Deleted | System.Data.DataViewRowState.ModifiedCurrent);
            bChanges = bChanges || rwsKasBer.Length > 0;

            TagesabschlussData Data;
            // Stays Vague with index -1 when no data exists for dtInit's date, and the warning is
            // then skipped.
            KassenberichtState State = KassenberichtState.Vague;
            int index = -1;
            if (GetData((DateTime)dtInit.Date, out Data))
            {
                index = GetKassenberichtIndex();
                State = GetKassenberichtState(Data, index);
            }

            //Rechtzeitige Warnung zu GetDataRowState.NotExist_MustLockExisting
            if (bChanges && State == KassenberichtState.NotExist_MustLockExisting)
            {
                MessageBox.Show("Ein oder mehrere Kassenberichte enthalten noch ungespeicherte Informationen." + Environment.NewLine +
                                "Diese Daten werden direkt beim 'Drucken -> Kassenbericht' gespeichert, " + Environment.NewLine +
                                Environment.NewLine + "oder sie werden beim Schließen bzw. Abbrechen des Kassenbuchs" + Environment.NewLine +
                                "gemeinsam mit anderen Kassenbuchänderungen gespeichert bzw. verworfen.",
                                "Kassenbericht",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
            }

            // The base may still cancel closing; the data views are cleaned only when the close
            // really goes ahead.
            base.OnClosing(e);
            //Verwende letztendliche Entscheidung von diesem Form (da kann nochmals abgebrochen werden)
            if (!e.Cancel)
            {
                CleanupDataViews();
            }
        }

        internal IxvoTia.Wo5.GUITools.OKBindingSource[] BindingSources4Cleanup4Save
        {
            get
            {
                // A disposed form returns an empty array instead of touching its grids.
                if (this.IsDisposed)
                    return new OKBindingSource[0];

                //neue Zeilen einer DataView werden erst nach dem Save angezeigt. Diese Defaulteinträge sind notwendig um den Cleanup komplimenntieren zu können
                List<OKBindingSource> Cleanup = new List<OKBindingSource>();
                // Only sources whose list is a DataView are returned, so the array holds zero to
                // two entries.
                if (this.DGVZaehlprotokoll.DataSource != null &&
                    this.DGVZaehlprotokoll.DataSource.List is System.Data.DataView)
                {
                    Cleanup.Add(this.DGVZaehlprotokoll.DataSource);
                }
                if (this.DGVAusgabenBetrieblich.DataSource != null &&
                    this.DGVAusgabenBetrieblich.DataSource.List is System.Data.DataView)
                {
                    Cleanup.Add(this.DGVAusgabenBetrieblich.DataSource);
                }

                return Cleanup.ToArray();
            }
        }

        private void CleanupDataViews()
        {
            // neue oder gelöschte Zeilen werden sonst nach einem Save nicht beachtet -> Cleanup        
            System.Data.DataView dv = IxvoTia.Wo5.GUITools.DataTableInBindingSourceTools.GetAttachedDataView(DGVAusgabenBetrieblich.DataSource);
            // When no view is attached, nothing is cleaned. Otherwise the grid is unbound before
            // CleanDV so it is no longer bound to the view being cleaned.
            if (dv != null)
            {
                DGVAusgabenBetrieblich.DataSource = null;
                OfficeKit.Remoting.Data.DataSetHelpers.CleanDV(dv);
            }
        }

        #endregion FormHandling

        #region Memento

        /// <summary>
        /// Static, so one memento is shared by all instances. A missing file, or content that is
        /// not a KassenberichtMemento (so "as" yields null), results in a new empty memento.
        /// </summary>
        private static KassenberichtMemento KBMemento
        {
            get
            {
                if (_Memento == null)
                {
                    string sAssemblyStorageFolder;
                    sAssemblyStorageFolder = GetMementoPath();
                    if (System.IO.File.Exists(sAssemblyStorageFolder))
                        _Memento = OfficeKit.Memento.Memento.Deserializer.FromDisk(sAssemblyStorageFolder, false) as KassenberichtMemento;
                    if (_Memento == null)
                        _Memento = new KassenberichtMemento();
                }
                return _Memento;
            }
        }

        private static string GetMementoPath()
        {
            //MUSS IN INSTALLFOLDER - sonst kann Plugin nur nach Adminrecht aktualisiert werden, da nicht schreibberechtigter Ordner - siehe ReportPluginBase
            string ToInstallationLocationRelativeMementoPath = System.IO.Path.Combine(OfficeKit.Helpers.OfficeKitHelpers.GetAssemblyStorageFolder(typeof(Zaehlprotokoll).Assembly), typeof(Zaehlprotokoll).Name + ".mem");
            // Path.Combine drops the first part when the second is rooted, so if the storage
            // folder is an absolute path the installation base path is ignored.
            return System.IO.Path.Combine(OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), ToInstallationLocationRelativeMementoPath);
        }
        #endregion Memento

        #region Printing

        private void OkButtonPrintZaehlprotokollSplit_GotFocus(object sender, EventArgs e)
        {
            // Receiving focus replaces the menu with a single "creating..." heading; the real
            // items are built when the menu drops down.
            OkButtonPrintZaehlprotokollSplit.KitContextMenuItems.Items.Clear();
            OkButtonPrintZaehlprotokollSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("creating..."));
        }

        private void OkButtonPrintZaehlprotokollSplit_DropDown(object sender, OfficeKit.Krypton.Toolkit.ContextPositionMenuArgs e)
        {
            CreatePrintZaehlprotokollContextMenuItems();
        }

        #endregion Printing
    }
}
