/*
 * Drives a cash-count form for one day report of a cash book. The data constructor builds a
 * date-sorted view of the report rows, and BS.Current in that view selects the report that every
 * grid, filter and sum refers to. OnLoad binds the count grid to the current report's count rows
 * and adds a computed value column. Each column change posts a ticketed recalculation to the UI
 * thread; only the newest posted call runs. That recalculation totals the count, compares it with
 * the book balance, writes an RTF summary and refreshes the closing page, while page changes call
 * InitGUI and attach expense detail rows.
 */
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace IxvoTia.Wo5.Buchhaltung
{
    public partial class Zaehlprotokoll : IxvoTia.OfficeKit.GUIBase.BaseForms.KitModelessWindow
    {
        private readonly ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();

        /// <summary>
        /// Guards every read and write of CalcInvokeTicket, so a posted calculation can tell
        /// whether a newer one has replaced it.
        /// </summary>
        private readonly object CalcSyncRoot = new object();

        private DateTime? CurrentSelectedDay = null;

        /// <summary>
        /// One shared RTF builder for all rich-text boxes; each document clears it with Length = 0
        /// before it starts.
        /// </summary>
        private readonly StringBuilder sB = new StringBuilder();
        private readonly StringBuilder sBInfo = new StringBuilder();

        private bool? _isZusatzkassenbuch = null;
        private int? _EigenHistID = null;
              

        /// <summary>
        /// Scales the designer layout by DPI against a 96 dpi base, styles the info fields and
        /// wires the split buttons. It also removes PageKassenbuchInformationen from the navigator,
        /// so that page never shows.
        /// </summary>
        public Zaehlprotokoll()
        {
            SuspendLayout();
            InitializeComponent();
            AutoScaleDimensions = new SizeF(96, 96);
            AutoScaleMode = AutoScaleMode.Dpi;
            this.ResumeLayout(false);

            this.txtAbschlussNummer.SetInputControlInfoStyle(Color.WhiteSmoke, Wo5Colors.InfoForeColor);
            this.dtVom.SetInputControlInfoStyle(Color.WhiteSmoke, Wo5Colors.InfoForeColor);
            this.dtGesperrt.SetInputControlInfoStyle(Color.WhiteSmoke, Wo5Colors.InfoForeColor);
            this.fbSumme.SetInputControlInfoStyle(Color.WhiteSmoke, Wo5Colors.InfoForeColor);
            this.DGVAusgabenBetrieblich.SetInputControlInfoStyle(Color.WhiteSmoke, Wo5Colors.InfoForeColor);

            this.DGVZaehlprotokoll.NonSortableMode = true;
            this.DGVAusgabenBetrieblich.NonSortableMode = true;

            OkButtonPrintZaehlprotokollSplit.GotFocus += OkButtonPrintZaehlprotokollSplit_GotFocus;
            OkButtonPrintZaehlprotokollSplit.DropDown += OkButtonPrintZaehlprotokollSplit_DropDown;

            OkButtonPrintTagesberichtSplit.GotFocus += OkButtonPrintTagesberichtSplit_GotFocus;
            OkButtonPrintTagesberichtSplit.DropDown += OkButtonPrintTagesberichtSplit_DropDown;

            BtnLockPrevious.Click += BtnLockPrevious_Click;
           
            OKNavigatorContent.Pages.Remove(PageKassenbuchInformationen);

            BtnForewardOK.Click += BtnForewardOK_Click;
        }

        /// <summary>
        /// Hides the base Owner with a typed view; the "as" cast yields null when the owner is not
        /// a KassenbuchDiskret. Only the data constructor can set it.
        /// </summary>
        public KassenbuchDiskret Owner
        {
            get
            {
                return base.Owner as KassenbuchDiskret;
            }
            private set
            {
                base.Owner = value;
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor for the GUI, then stores the data set, the
        /// callbacks and the row-type helper and resolves the tables and columns that later steps
        /// use.
        /// </summary>
        internal Zaehlprotokoll(KassenbuchDiskret Owner, DataSet DS, DateTime InitDatum, DateTime? MinDate, DateTime? MaxDate, GetTagesabschlussDataHandler GetData,
            SaveWorkingDataSet4KassenberichtSperrungHandler SaveCurrentKassenBuchChanges, KassenbuchDetail_RowTypesHelper rth) 
            : this()
        {
            this.Owner = Owner;
            this.rth = rth;
            this.DS = DS;
            TKassenbericht = this.DS.Tables[Constants.CurrentTableNames.TKassenbericht] as global::System.Data.DataTable;
            TKassenBuch = this.DS.Tables[Constants.CurrentTableNames.TKassenBuch] as global::System.Data.DataTable;
            TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice = this.DS.Tables[Constants.CurrentTableNames.TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice] as global::System.Data.DataTable;

            colLaufendeNummer = DataColumnParser.FindColumn(Constants.KassenberichtColumnNames.LaufendeNummer, TKassenbericht);
            colDatum = DataColumnParser.FindColumn(Constants.KassenberichtColumnNames.Datum, TKassenbericht);
            
            colDatumSperrung = DataColumnParser.FindColumn(Constants.KassenberichtColumnNames.DatumSperrung, TKassenbericht);
            colPersonID = DataColumnParser.FindColumn(Constants.KassenBuchColumnNames.Person, TKassenBuch);
            colPersonEigenHistID = DataColumnParser.FindColumn(Constants.KassenBuchColumnNames.PersonEigenHistorie, TKassenBuch);

            // Only current rows, sorted by date, so moving BS walks the reports in date order.
            DV = new DataView(TKassenbericht, null, colDatum.ColumnName, DataViewRowState.CurrentRows);
            BS = new OKBindingSource(DV, null);

            this.GetData = GetData;
            this.SaveCurrentKassenBuchChanges = SaveCurrentKassenBuchChanges;
            
            // Attached only here, after BS exists, because the handler reads BS.Current.
            OKNavigatorContent.SelectedPageChanged += OKNavigatorContent_SelectedPageChanged;

            this.InitDatum = InitDatum;

            DGVZaehlprotokoll.CellDeleteKeyExecuted += DGVZaehlprotokoll_CellDeleteKeyExecuted;
        }

        /// <summary>
        /// Clears just the current cell to DBNull when Delete is pressed. It does nothing if the
        /// grid is read-only, if whole rows are selected, if there is no current cell, or if the
        /// column or cell is read-only.
        /// </summary>
        private void DGVZaehlprotokoll_CellDeleteKeyExecuted(object sender, KeyEventArgs e)
        {
            if (DGVZaehlprotokoll.ReadOnly)
                return;

            if (DGVZaehlprotokoll.Rows.GetRowCount(DataGridViewElementStates.Selected) > 0)
                return;

            if(DGVZaehlprotokoll.CurrentCellAddress.X == -1) return;
            if(DGVZaehlprotokoll.CurrentCellAddress.Y == -1) return;

            var colInner = DGVZaehlprotokoll.Columns[DGVZaehlprotokoll.CurrentCellAddress.X];
            var cellInner = DGVZaehlprotokoll.CurrentCell;
        
            if(colInner.ReadOnly || cellInner.ReadOnly) return;

            // DBNull passes CellValidating, and the row's computed value then becomes null, which
            // Sum skips.
            cellInner.Value = global::System.DBNull.Value;
        }

        /// <summary>
        /// On every page switch the GUI is rebuilt first, then the expense rows are linked to the
        /// report now current.
        /// </summary>
        private void OKNavigatorContent_SelectedPageChanged(object sender, EventArgs e)
        {
            var page = OKNavigatorContent.SelectedPage;
            InitGUI(sender, false);
            ConnectKorrespondingKassenbuchDetails();
        }

        /// <summary>
        /// Takes the detail table from the first returned position row, or from DS if there are
        /// none. It ensures the parent/child relation, then assigns the current report's ID to
        /// positions that have no integer foreign key yet. As their children, those positions then
        /// appear in DGVAusgabenBetrieblich.
        /// </summary>
        private void ConnectKorrespondingKassenbuchDetails()
        {
            DataRow[] rows = CurrentData.GetKassenbuchPositionen();
            var tKassenBuchDetail = rows != null && rows.Length > 0 ? rows[0].Table : DS.Tables[CurrentTableNames.TKassenBuchDetail];
            var colKassenberichtForeignKey = tKassenBuchDetail != null ? DataColumnParser.FindColumn(Constants.KassenBuchDetailColumnNames.Kassenbericht, tKassenBuchDetail) : null;
            var rCurrentKassenBericht = ((DataRowView)BS.Current).Row;
            var tKassenbericht = rCurrentKassenBericht?.Table;

            if(tKassenBuchDetail != null && tKassenbericht != null)
            {
                EnsureRelationKassenberichtKassenbuchdetail(tKassenbericht, tKassenBuchDetail, colKassenberichtForeignKey);

                int iKassenberichtId = (int)rCurrentKassenBericht[KassenberichtColumnNames.KassenberichtID];
                // A null result is treated as an empty array, so only the relation and the
                // rebinding run.
                foreach(DataRow row in rows ?? new DataRow[0])
                {
                    // Rows already linked to any report keep their key; only unlinked rows, for
                    // example DBNull, are claimed by the current report.
                    if(!(row[colKassenberichtForeignKey] is int))
                        row[colKassenberichtForeignKey] = iKassenberichtId;
                }
               
                ((BindingSource)DGVAusgabenBetrieblich.DataSource).ResetBindings(false);

                // Reapplies the saved grid state after ResetBindings, so column layout survives
                // the rebind.
                if (KBMemento.KassPosGrid != null)
                    DGVAusgabenBetrieblich.SetState(KBMemento.KassPosGrid);
            }
        }

        /// <summary>
        /// Runs its body once: after relKBericht2KBPositionen is cached it returns at once. The
        /// grid's binding source is therefore created and filtered only on the first call. An
        /// existing relation of the same name is reused instead of added again.
        /// </summary>
        private void EnsureRelationKassenberichtKassenbuchdetail(DataTable tParent, DataTable tChild,  DataColumn colChild)
        {
            if (relKBericht2KBPositionen != null)
                return;

            // Relation name is parent and child table names joined by an underscore, for example
            // TKassenbericht_TKassenBuchDetail.
            var strRelName = string.Format("{0}_{1}", tParent.TableName, tChild.TableName); //TKassenbericht_TKassenBuchDetail

            if (!tParent.ChildRelations.Contains(strRelName))
                relKBericht2KBPositionen = tParent.ChildRelations.Add(strRelName, tParent.EnsurePrimaryKey()[0], colChild);
            else
                relKBericht2KBPositionen = tParent.ChildRelations[strRelName];

            var colTyp = DataColumnParser.FindColumn(KassenBuchDetailColumnNames.Typ, tChild);
            var colAusgabe = DataColumnParser.FindColumn(KassenBuchDetailColumnNames.Ausgabe, tChild);
            var colIsCurrent = DataColumnParser.FindColumn(KassenBuchDetailColumnNames.IsCurrent, tChild);

            // Binding through the relation name on top of BS makes the child list follow
            // BS.Current.
            var bs = new OKBindingSource();
            bs.DataMember = strRelName;
            bs.DataSource = this.BS;

            // Shows only current rows of type 1 with a non-null, non-zero Ausgabe: Ausgabe 12.50
            // is listed, while 0 or null is hidden.
            bs.Filter = "[" + colIsCurrent.ColumnName + "]=True AND [" + colTyp.ColumnName + "]=1 AND NOT([" + colAusgabe.ColumnName + "] IS NULL) AND [" + colAusgabe.ColumnName + "]<>0";

            DGVAusgabenBetrieblich.DataSource = bs;
        }

        #region Helpers

        /// <summary>
        /// Fills the daily-closing page from CurrentData and the count total, then renders two RTF
        /// blocks above and below the expense grid.
        /// </summary>
        private void BindPage3()
        {
            fbBank2Kasse.ValueText = CurrentData.BANK_Ein;
            fbKasse2Bank.ValueText = CurrentData.BANK_Aus;
            fbPrivat2Kasse.ValueText = CurrentData.PRIVAT_Ein;
            fbKasse2Privat.ValueText = CurrentData.PRIVAT_Aus;
            fbBar2Kasse.ValueText = CurrentData.BAR_Ein;
            fbKasse2Bar.ValueText = CurrentData.BAR_Aus;
            fbSumBetrieblAusgaben.ValueText = CurrentData.MANUELL_Aus;
            fbKassenbestandKassenbuch.ValueText = CurrentData.Endstand;
            fbKassenendbestand.ValueText = fbSumme.ValueText;
            fbKassenanfangsbestand.ValueText = CurrentData.Anfangsstand;
            // Day difference is final stock (the count total, or 0 if not a decimal) minus opening
            // stock. Example: count 500, opening 300 gives 200; with KassenEinlagen 50,
            // BarEinnahmen on the next line is 150.
            fbTagesdifferenz.ValueText = (fbKassenendbestand.ValueText is decimal ? (decimal)fbKassenendbestand.ValueText : 0M) - (decimal)fbKassenanfangsbestand.ValueText;
            fbBarEinnahmen.ValueText = (decimal)fbTagesdifferenz.ValueText - CurrentData.KassenEinlagen;


            sB.Length = 0;

            // The RTF document uses the target box's own font so the rendered text matches the
            // control.
            IDH.StartDoc(sB, _Size.Standard, RtfTagesabschlussOben.Font.Name.ToString());

            IDH.AddParagraph(sB, "Kasse", FontStyle.Regular, _Color.Dark);

            IDH.AddSingleText(sB, "Zählprotokoll:");
            IDH.Tab(sB, 2);
            IDH.AddParagraph(sB, fbSumme.Text, FontStyle.Regular, _Color.Normal);

            IDH.AddSingleText(sB, "Anfangsbestand:");
            IDH.Tab(sB, 1);
            IDH.AddParagraph(sB, fbKassenanfangsbestand.Text, FontStyle.Regular, _Color.Mid);

            IDH.AddSingleText(sB, "Zwischensumme:");
            IDH.Tab(sB, 1);
            IDH.AddParagraph(sB, fbTagesdifferenz.Text, FontStyle.Regular, _Color.Black);

            IDH.AddParagraph(sB, EmptyRendering.Normal);

            IDH.AddSingleText(sB, "Ausgaben", FontStyle.Regular, _Color.Dark);

            IDH.EndDoc(sB);

            RtfTagesabschlussOben.Rtf = sB.ToString();



            // Builder is cleared again, because it still holds the upper document.
            sB.Length = 0;

            IDH.StartDoc(sB, _Size.Standard, RtfTagesabschlussUnten.Font.Name.ToString());

            IDH.AddSingleText(sB, "Summe:");
            IDH.Tab(sB, 2);
            IDH.AddParagraph(sB, fbSumBetrieblAusgaben.Text, FontStyle.Regular, _Color.Normal);
            IDH.AddParagraph(sB, EmptyRendering.Normal);
            IDH.AddParagraph(sB, "Abschluss", FontStyle.Regular, _Color.Dark);
            IDH.AddSingleText(sB, "Bar Einnahmen");
            IDH.Tab(sB, 2);
            IDH.AddParagraph(sB, fbBarEinnahmen.Text, FontStyle.Regular, _Color.Black);


            IDH.EndDoc(sB);

            RtfTagesabschlussUnten.Rtf = sB.ToString();

            // Marks the closing page as filled from the current data.
            IsInitializedPage3 = true;
        }

        #endregion Helpers

        #region General

        /// <summary>
        /// Binds the count grid once the form is loaded, restricts editing to the count column,
        /// restores the saved grid layout and runs the first InitGUI.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ZaehlProtTable = DS.Tables[CurrentTableNames.TZaehlprotokoll];

            colZaehlAnzahl = DataColumnParser.FindColumn(ZaehlprotokollColumnNames.Anzahl, ZaehlProtTable);
           
            // Guarded because adding a second column of the same name throws. The expression
            // multiplies the parent's _vcy2_Wert_EURO by the count: a parent value of 2 and Anzahl
            // 15 gives 30.
            if(!ZaehlProtTable.Columns.Contains("_vcy2_Wert"))
            {
                ZaehlProtTable.Columns.Add(
                                                new DataColumn(
                                                    "_vcy2_Wert", 
                                                    typeof(decimal), 
                                                    "parent(TZaehlprotokoll_TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice).[_vcy2_Wert_EURO]*[" + colZaehlAnzahl.ColumnName + "]"
                                                )
                                            );
            }
           
            // Relation-based source under BS, so only count rows of the current report are listed.
            var bs = new OKBindingSource();
            bs.DataMember = Constants.DataBindingNames.TKassenbericht_TZaehlprotokoll;
            bs.DataSource = BS;

            var dvInner = bs.GetAttachedDataView();

            // Sort goes to the attached view when one exists, otherwise to the binding source,
            // both by Zahlungsmittel_FixedChoiceID.
            if(dvInner != null)
            {
                dvInner.Sort = String.Format("[{0}]", ZaehlprotokollColumnNames.Zahlungsmittel_FixedChoiceID);
                                
            }else
            {
                bs.Sort = String.Format("[{0}]", ZaehlprotokollColumnNames.Zahlungsmittel_FixedChoiceID);
            }

            DGVZaehlprotokoll.DataSource = bs;

            // Any column change in the count table, including changes made in code, schedules a
            // recalculation.
            ZaehlProtTable.ColumnChanged += ZaehlProtTable_ColumnChanged;

            // Every column except Anzahl becomes read-only, so the user can enter only counts.
            foreach(DataGridViewColumn col in DGVZaehlprotokoll.Columns)
            {
                if(col.DataPropertyName != colZaehlAnzahl.ColumnName)
                {
                    col.ReadOnly = true;
                }
            }

            DGVZaehlprotokoll.DoOfficeKitColumnBinding();

            if(KBMemento.ZaehlProtGrid != null)
                DGVZaehlprotokoll.SetState(KBMemento.ZaehlProtGrid);

            DGVZaehlprotokoll.CellValidating += DGVZaehlprotokoll_CellValidating;

          
            dtInit.Date = InitDatum;

            // First GUI build; sender is null because no page change caused it.
            InitGUI(null, false);
        }
        #endregion General

        #region Zaehlprotokoll

        /// <summary>
        /// Checks only the Anzahl column. An int must be at least 0. A string must parse as an int
        /// of at least 0 or be empty, so "12" and "" pass while "-3" and "abc" fail. DBNull passes
        /// and any other type fails; a failure shows a message and keeps the cell in edit.
        /// </summary>
        private void DGVZaehlprotokoll_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if(e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                var col = DGVZaehlprotokoll.Columns[e.ColumnIndex];

                if(col.DataPropertyName == colZaehlAnzahl.ColumnName)
                {
                    if(e.FormattedValue is int)
                    {
                        e.Cancel = (int)e.FormattedValue < 0;
                    }else if(e.FormattedValue is string)
                    {
                        int iInner = 0;
                        if(int.TryParse((string)e.FormattedValue, out iInner))
                        {
                            e.Cancel = iInner < 0;
                        }else
                        {
                            e.Cancel = !string.IsNullOrEmpty((string)e.FormattedValue);
                        }

                    }else if(e.FormattedValue is DBNull)
                    {
                            e.Cancel = false;

                    }else
                    {
                        e.Cancel = true;
                    }

                    if(e.Cancel)
                    {
                        MessageBox.Show("Der Wert muss eine positive ganze Zahl sein!", "Zählprotokoll", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }//if(col.DataPropertyName == colZaehlAnzahl.ColumnName)
            }
        }

        /// <summary>
        /// Changes that arrive after disposal are ignored, since the recalculation touches
        /// controls.
        /// </summary>
        private void ZaehlProtTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (IsDisposed) return;
            InvokeCalculateSum();
        }

        /// <summary>
        /// Runs the calculation at once under a fresh ticket; the monitor is re-entrant, so calling
        /// this inside the lock in InvokeCalculateSum does not block.
        /// </summary>
        private void CalculateSum()
        {
            lock (CalcSyncRoot)
            {
                CalcInvokeTicket = new object();
                CalculateSumImpl(CalcInvokeTicket);
            }
        }

        /// <summary>
        /// With a window handle the work is posted via BeginInvoke under a new ticket. A burst of
        /// changes, such as several columns of one row, leaves only the last ticket valid, so one
        /// posted call computes. Without a handle it runs synchronously.
        /// </summary>
        private void InvokeCalculateSum()
        {
            lock (CalcSyncRoot)
            {
                if (IsHandleCreated)
                {
                    CalcInvokeTicket = new object();
                    BeginInvoke(new ParameterizedThreadStart(CalculateSumImpl), new object[] { CalcInvokeTicket });

                }
                else
                {
                    CalculateSum();
                }

            }
        }

        /// <summary>
        /// A posted call whose ticket is no longer current returns without work.
        /// </summary>
        private void CalculateSumImpl(object Ticket)
        {
            lock (CalcSyncRoot)
            {
                if (!object.ReferenceEquals(Ticket, CalcInvokeTicket)) return;
            }

            // Pending grid and binding edits are committed first, so Compute sees the value just
            // typed.
            DGVZaehlprotokoll.EndEdit();

            (DGVZaehlprotokoll.DataSource as BindingSource).EndEdit();

            // Restricts the sum to the current report, for example "[KassenberichtID]=17" with the
            // key column's name.
            var tmpTagIDFilter = String.Format("[{0}]={1}", KassenberichtColumnNames.KassenberichtID, ((DataRowView)(BS.Current)).Row[KassenberichtColumnNames.KassenberichtID]);
            // Sum over no matching rows, or only null values, returns DBNull, which the next line
            // replaces with 0.
            fbSumme.ValueText = ZaehlProtTable.Compute("Sum([_vcy2_Wert])", tmpTagIDFilter); ;
            if (!(fbSumme.ValueText is decimal)) fbSumme.ValueText = 0M;

            // Difference is count minus book balance: 480 against 500 gives -20. If the count is
            // not a decimal, the negated balance is used; with no balance it is null.
            fbKassendifferenz.ValueText = fbSumme.ValueText is decimal && fbKassenbuchSoll.ValueText is decimal ? (decimal)fbSumme.ValueText - (decimal)fbKassenbuchSoll.ValueText :
                (fbKassenbuchSoll.ValueText is decimal ? -(decimal)fbKassenbuchSoll.ValueText : (decimal?)null);

            // Any non-zero difference is highlighted; otherwise the field keeps its style color.
            fbKassendifferenz.BackColor = fbKassendifferenz.ValueText is decimal && (decimal)fbKassendifferenz.ValueText != 0M ? Color.LightCyan : fbKassendifferenz.StateCommon.Back.Color1;


            sB.Length = 0;
            IDH.StartDoc(sB, _Size.Standard, RtfZaehlprotokoll.Font.Name.ToString());
            // A zero count with a non-zero difference means nothing was counted yet, so only a
            // prompt to count is rendered.
            if (fbSumme.ValueText is decimal && (decimal)fbSumme.ValueText == 0M && fbKassendifferenz.ValueText is decimal && (decimal)fbKassendifferenz.ValueText != 0M)
            {
                IDH.AddParagraph(sB, EmptyRendering.Normal);
                IDH.AddParagraph(sB, EmptyRendering.Normal);
                IDH.AddParagraph(sB, EmptyRendering.Normal);
                IDH.AddParagraph(sB, EmptyRendering.Normal);
                IDH.AddParagraph(sB, EmptyRendering.Normal);
                IDH.AddParagraph(sB, EmptyRendering.Normal);
                IDH.AddParagraph(sB, EmptyRendering.Normal);
                IDH.Tab(sB, 1);
                IDH.AddParagraph(sB, "Bitte Kasse zählen", FontStyle.Regular, _Color.Dark);
            }
            else
            {

                IDH.AddParagraph(sB, "Summen Abgleich", FontStyle.Regular, _Color.Dark);

                IDH.AddSingleText(sB, "Kassenbuch:");
                IDH.Tab(sB, 2);
                IDH.AddParagraph(sB, fbKassenbuchSoll.Text, FontStyle.Regular, _Color.Black);


                IDH.AddSingleText(sB, "Zählprotokoll:");
                IDH.Tab(sB, 2);
                IDH.AddParagraph(sB, fbSumme.Text, FontStyle.Regular, _Color.Black);

                IDH.AddParagraph(sB, " ");

                IDH.AddParagraph(sB, EmptyRendering.Normal);

                IDH.AddParagraph(sB, "--------------------------------------------------");


                IDH.AddParagraph(sB, EmptyRendering.Normal);


                // Positive differences render as surplus, negative as shortfall, each with a
                // prompt to balance the cash.
                if (fbKassendifferenz.ValueText is decimal && (decimal)fbKassendifferenz.ValueText != 0M)
                {
                    IDH.AddParagraph(sB, "Differenz", FontStyle.Regular, _Color.Dark);
                    if ((decimal)fbKassendifferenz.ValueText > 0M)
                    {
                        IDH.AddSingleText(sB, "Überschuss:");
                        IDH.Tab(sB, 2);
                        IDH.AddParagraph(sB, fbKassendifferenz.Text, FontStyle.Regular, _Color.Normal);
                    }
                    else
                    {
                        IDH.AddSingleText(sB, "Fehlbetrag:");
                        IDH.Tab(sB, 2);
                        IDH.AddParagraph(sB, fbKassendifferenz.Text, FontStyle.Regular, _Color.Mid);
                    }
                    IDH.AddParagraph(sB, EmptyRendering.Normal);
                    IDH.AddParagraph(sB, EmptyRendering.Normal);
                    IDH.AddParagraph(sB, EmptyRendering.Normal);
                    IDH.Tab(sB, 1);
                    IDH.AddSingleText(sB, "Bitte Kasse ausgleichen!", FontStyle.Regular, _Color.Dark);
                }
                else
                {
                    IDH.AddSingleText(sB, "Kasse ausgeglichen", FontStyle.Regular, _Color.Normal);
                }
            }

            IDH.EndDoc(sB);
            RtfZaehlprotokoll.Rtf = sB.ToString();

            // The closing page copies fbSumme, so it is refreshed after every recalculation.
            BindPage3();
        }

        #endregion Zaehlprotokoll

       
    }
}
