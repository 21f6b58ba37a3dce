/*
 * Drives focus, read-only styling, detail-table totals and printing for a payment-entry form whose
 * behaviour is chosen by a payment-kind configuration string. After a customer search, or when the
 * form is first focused, focus moves to the first input that still needs data for the current
 * kind. The GUILock property switches every input between editable and read-only info styling and
 * then raises GUILockChanged. Column changes in the detail tables recompute a per-row Netto value
 * and write a column sum into Scheckbetrag. The print entry points send a form job either to the
 * Print target or to the Json target.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;

using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools;
using System.Data.SqlClient;

namespace IxvoTia.Wo5.Zahlungsverkehr
{
    public sealed partial class ZahlungsVorgangDiskret : Wo5MaskOnlyInputWindow
    {
        #region GUILockChanged
        /// <summary>
        /// Picks the next control after a successful customer search: the bank-code field if the
        /// customer's bank data for this payment kind is incomplete, otherwise the own-account
        /// selector if nothing is selected there, otherwise the first purpose line. For example, a
        /// SEPA transfer with a blank BIC goes to Kunde._BLZ even when an own account is already
        /// selected.
        /// </summary>
        private void Kunde_SearchSuccessful(object sender, EventArgs e)
        {
            // Stays null when no case applies or the chosen control cannot take focus, so focus is
            // left where it is.
            Control nxtControl = null;
            switch (configIdF)
            {
                case "SEPA-Überweisung":
                    {
                        // SEPA transfers need both IBAN and BIC before the customer is complete.
                        if ((string.IsNullOrEmpty(Kunde.IBAN)) || (string.IsNullOrEmpty(Kunde.BIC)))
                        {
                            if (Kunde._BLZ.CanFocus)
                                nxtControl = GUIHelpers.TabControlTranslator(Kunde._BLZ);
                        }
                        else if (EigenesKonto.SelectedIndex > -1)
                        {
                            if (VZweck1.CanFocus)
                                nxtControl = GUIHelpers.TabControlTranslator(VZweck1);
                        }
                        else if (EigenesKonto.CanFocus)
                            nxtControl = GUIHelpers.TabControlTranslator(EigenesKonto);
                    }; break;
                case "Überweisung":
                    {
                        // Classic transfers check bank code, account number and bank name instead
                        // of IBAN/BIC.
                        if ((string.IsNullOrEmpty(Kunde.BLZ)) || (string.IsNullOrEmpty(Kunde.Kontonummer)) || (string.IsNullOrEmpty(Kunde.Bank)))
                        {
                            if (Kunde._BLZ.CanFocus)
                                nxtControl = GUIHelpers.TabControlTranslator(Kunde._BLZ);
                        }
                        else if (EigenesKonto.SelectedIndex > -1)
                        {
                            if (VZweck1.CanFocus)
                                nxtControl = GUIHelpers.TabControlTranslator(VZweck1);
                        }
                        else if (EigenesKonto.CanFocus)
                            nxtControl = GUIHelpers.TabControlTranslator(EigenesKonto);
                    }; break;
                // These kinds skip the customer bank-data check and only require an own account.
                case "SEPA-Eigenüberweisung":
                case "Eigenüberweisung":
                case "Verrechnungsscheck":
                case "Nachnahme":
                    {
                        if (EigenesKonto.SelectedIndex > -1)
                        {
                            if (VZweck1.CanFocus)
                                nxtControl = GUIHelpers.TabControlTranslator(VZweck1);
                        }
                        else if (EigenesKonto.CanFocus)
                            nxtControl = GUIHelpers.TabControlTranslator(EigenesKonto);
                    }; break;
                default:
                    { }; break;//nothing to do (Vorlage)
            }
            // Focus is applied once, after the switch has picked a target.
            if (nxtControl != null) nxtControl.Focus();


        }
        /// <summary>
        /// Sets the initial focus: while unlocked it depends on the payment kind, and while locked
        /// only the print button is offered because the inputs are read-only.
        /// </summary>
        private void FocusFirstNeededControl(string PageName)
        {
            Control setFocus = null;
            if (!GUILock)
            {
                switch (ConfigIdF)
                {
                    case "SEPA-Überweisung":
                    case "Überweisung":
                    case "SEPA-Eigenüberweisung":
                    case "Eigenüberweisung":
                    case "Verrechnungsscheck":
                    case "Nachnahme":
                        {
                            // For these kinds the tab chain runs from Datum straight to the print
                            // button.
                            Datum.NextTabControl = OkButtonPrint;
                            if (Kunde.CanFocus)
                                setFocus = Kunde;
                        }
                        break;
                    case "Scheckeinreicher":
                        {
                            // Scheckeinreicher ends the tab chain at Valuta instead and takes its
                            // purposes from the DGVVZweck grid rather than from the single purpose
                            // lines.
                            Valuta.NextTabControl = OkButtonPrint;
                            if (EigenesKonto.SelectedIndex > -1)
                            {
                                if (DGVVZweck.CanFocus)
                                    setFocus = DGVVZweck;
                            }
                            else
                            {
                                if (EigenesKonto.CanFocus)
                                    setFocus = GUIHelpers.TabControlTranslator(EigenesKonto);
                            }
                        }; break;
                    default:
                        { }; break;//vorlage
                }

            }
            else
            {
                // Locked form: the print button is the only useful target.
                if (OkButtonPrint.CanFocus)
                    setFocus = OkButtonPrint;
            }
            if (setFocus != null) setFocus.Focus();
        }

        /// <summary>
        /// Sets and Releases a Lock against Changes of the Mask Data
        /// </summary>  
        [Category("KIT.BusinessLogic")]
        [Description("Sets and Releases a Lock against Changes of the Mask Data")]
        [DefaultValue(false)]
        public bool GUILock
        {
            get
            {
                return this._GUILock;
            }
            // Only a real change does anything, so assigning the current value again neither
            // restyles the controls nor raises GUILockChanged.
            set
            {
                if (this._GUILock != value)
                {
                    if (value)
                        SetGUILock();
                    else
                        ReleaseGUILock();
                    // The flag is stored after the styling, so during SetGUILock or ReleaseGUILock
                    // the getter still returns the old value; subscribers are notified only after
                    // both steps.
                    this._GUILock = value;
                    // No subscribers leaves the delegate null, hence the check.
                    if (ChangedHandler != null)
                        ChangedHandler(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Custom accessors store subscribers in ChangedHandler, which the GUILock setter invokes.
        /// </summary>
        public event EventHandler GUILockChanged
        {
            add { ChangedHandler += value; }
            remove { ChangedHandler -= value; }
        }
        /// <summary>
        /// Reverses SetGUILock: the customer search becomes editable again and each input gets the
        /// normal colours with the flag false. Both methods style the same controls, so a new input
        /// must be added to both.
        /// </summary>
        private void ReleaseGUILock()
        {
            // Layout is suspended while many controls restyle, and the finally block resumes it
            // even if a styling call throws.
            SuspendLayout();
            try
            {
                Kunde.ShowMode = OKMaskSearch.Mode.search_editable_with_editbutton;
                GUIHelpers.SetInputControlInfoStyle(EigenesKonto, Backcolor1, ContentShortTextColor1, false);
                GUIHelpers.SetInputControlInfoStyle(VZweck1, Backcolor1, ContentShortTextColor1, false);
                GUIHelpers.SetInputControlInfoStyle(VZweck2, Backcolor1, ContentShortTextColor1, false);
                GUIHelpers.SetInputControlInfoStyle(Betrag, Backcolor1, ContentShortTextColor1, false);
                GUIHelpers.SetInputControlInfoStyle(NNBetrag, Backcolor1, ContentShortTextColor1, false);
                GUIHelpers.SetInputControlInfoStyle(Bemerkung, Backcolor1, ContentShortTextColor1, false);
                GUIHelpers.SetInputControlInfoStyle(Datum, Backcolor1, ContentShortTextColor1, false);
                GUIHelpers.SetInputControlInfoStyle(Valuta, Backcolor1, ContentShortTextColor1, false);
                GUIHelpers.SetInputControlInfoStyle(Scheckbetrag, Backcolor1, ContentShortTextColor1, false);
                // The grid call takes an extra false argument in both the lock and release paths.
                GUIHelpers.SetInputControlInfoStyle(DGVVZweck, Backcolor1, ContentShortTextColor1, false, false);
            }
            finally
            {
                ResumeLayout();
            }
        }
        private void SetGUILock()
        {
            SuspendLayout();
            try
            {
                // Customer search becomes non-editable and loses its edit button while locked.
                Kunde.ShowMode = OKMaskSearch.Mode.search_not_editable_without_editbutton;
                GUIHelpers.SetInputControlInfoStyle(EigenesKonto, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true);
                GUIHelpers.SetInputControlInfoStyle(VZweck1, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true);
                GUIHelpers.SetInputControlInfoStyle(VZweck2, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true);
                GUIHelpers.SetInputControlInfoStyle(Betrag, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true);
                GUIHelpers.SetInputControlInfoStyle(NNBetrag, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true);
                GUIHelpers.SetInputControlInfoStyle(Bemerkung, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true);
                GUIHelpers.SetInputControlInfoStyle(Datum, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true);
                GUIHelpers.SetInputControlInfoStyle(Valuta, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true);
                GUIHelpers.SetInputControlInfoStyle(Scheckbetrag, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true);
                GUIHelpers.SetInputControlInfoStyle(DGVVZweck, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true, false);
            }
            finally
            {
                ResumeLayout();
            }
        }
        #endregion GUILockChanged

        #region DGVDetailChanged
        /// <summary>
        /// Wird ausgeführt, wenn im VZweck(Ver.) die Beträge geändert werden
        /// Formatiert den Netto-Tabellenwert im VZweck(Ver.)
        /// </summary>
        private void VerrechnungsScheckDetailChanged(object sender, System.Data.DataColumnChangeEventArgs e)
        {
            // Events without a column or row carry nothing to recompute.
            if (e.Column == null) return;
            if (e.Row == null) return;
            DataTable cSource = e.Column.Table;
            DataColumn cBrutto = DataColumnParser.FindColumn("Brutto", cSource);
            DataColumn cSkonto = DataColumnParser.FindColumn("Skonto", cSource);
            // Only Brutto or Skonto edits affect Netto. isSkonto is evaluated only when the column
            // is not Brutto.
            Boolean isBrutto = string.Equals(e.Column.ColumnName, cBrutto.ColumnName);
            Boolean isSkonto = !isBrutto && string.Equals(e.Column.ColumnName, cSkonto.ColumnName);
            if (isBrutto || isSkonto)
            {
                // The edited column's value comes from ProposedValue and the other from the row,
                // so the pair reflects the edit whether or not the row already holds it.
                object changedBrutto = isBrutto ? e.ProposedValue : e.Row[cBrutto];
                object changedSkonto = isSkonto ? e.ProposedValue : e.Row[cSkonto];

                DataColumn cNetto = DataColumnParser.FindColumn("Netto", cSource);
                // Neu netto zuweisen
                decimal newNetto = ZAHelpers.CalculateNetto(changedBrutto, changedSkonto);
                // A result of exactly zero clears the cell to DBNull instead of storing 0.
                if (newNetto != 0)
                    e.Row[cNetto] = newNetto;
                else
                    e.Row[cNetto] = DBNull.Value;

                // Detail-Summe neu berechnen
                RefreshVerrechnungsScheckDetailSum(cSource);
                // Repaints the form so the new Netto and sum are shown at once.
                Refresh();
            }
        }
        /// <summary>
        /// Schreibt die Summe des VZweck(Ver.)
        /// </summary>
        private void RefreshVerrechnungsScheckDetailSum(DataTable t)
        {
            // Select() with no filter returns the table's current rows, so deleted rows are left
            // out of the sum.
            DataRow[] selRows = t.Select();
            // Sums the Netto column starting from 0M and writes the result as text into
            // Scheckbetrag.
            Scheckbetrag.ValueText = Calculations.AddPositions(0M, DataColumnParser.FindColumn("Netto", t), selRows);
        }
        /// <summary>
        /// For the Scheckeinreicher grid, any column change, whichever column it is, recomputes the
        /// total.
        /// </summary>
        private void CalculateScheckeinreicherGesamt(object sender, System.Data.DataColumnChangeEventArgs e)
        {
            if (e.Column == null) return;
            if (e.Row == null) return;
            DataTable cSource = e.Column.Table;
            RefreshScheckeinreicherDetailSum(cSource);
            Refresh();
        }
        /// <summary>
        /// Schreibt die Summe des DGVVZweck(Schein)
        /// </summary>
        private void RefreshScheckeinreicherDetailSum(DataTable t)
        {
            DataRow[] selRows = t.Select();
            // Unlike the Verrechnungsscheck total, this one sums the Brutto column.
            Scheckbetrag.ValueText = Calculations.AddPositions(0M, DataColumnParser.FindColumn("Brutto", t), selRows);
        }
        #endregion DGVDetailChanged

        #region PLUGIN_METHODS
        /// <summary>
        /// A set serial call type overrides configIdP with its enum description before the form is
        /// loaded. A ConfigIdP of "Print" then goes to the Print target and every other value goes
        /// to Json, with performPrint passed through.
        /// </summary>
        protected override KitPrintJobResult InvokeRemotePrinting(bool performPrint = true)
        {
            if (SerialCallTyp != ZahlungsverkehrTyp.None)
                configIdP = EnumProperties<ZahlungsverkehrTyp>.GetDescription(SerialCallTyp);
            // Runs the load handling explicitly so the form is initialised with the configuration
            // just set before Print is called.
            OnLoad(EventArgs.Empty);
            switch (ConfigIdP)
            {
                case "Print":
                    return Print(PrintOwner, ConfigIdF, PrintJob.Targets.Print, PrintJob.Types.Form, performPrint);
                default: return Print(PrintOwner, ConfigIdF, PrintJob.Targets.Json, PrintJob.Types.Form, performPrint);
            }
        }
        #endregion PLUGIN_METHODS

        #region GUIPlugin_METHODS
        /// <summary>
        /// Form -> Print | PDFViewer
        /// </summary>
        protected override void CmdPrint_Execute(object sender, EventArgs e)
        {
            // Preview is the default when the sender is not a context menu item. For menu items,
            // the Tag must hold a CallType_PrintSend value or the cast throws.
            Wo5MainWindow.CallType_PrintSend sendtype = Wo5MainWindow.CallType_PrintSend.ToPrintPreview;
            if (sender is KryptonContextMenuItem) sendtype = (Wo5MainWindow.CallType_PrintSend)((KryptonContextMenuItem)sender).Tag;
            switch (sendtype)
            {
                // Preview maps to Targets.Print, while the printer choice maps to Targets.Json.
                case Wo5MainWindow.CallType_PrintSend.ToPrintPreview: Print(PrintOwner, this.ConfigIdF, PrintJob.Targets.Print, PrintJob.Types.Form, true); break;
                case Wo5MainWindow.CallType_PrintSend.ToPrinter: Print(PrintOwner, this.ConfigIdF, PrintJob.Targets.Json, PrintJob.Types.Form, true); break;
                // Any other send type shows a message and prints nothing.
                default: MessageBox.Show("Dieser Drucktyp wird nicht unterstützt."); break;
            }
        }
        #endregion GUIPlugin_METHODS

        #region GENERAL
        /// <summary>
        /// Passes straight through to the base implementation with no change.
        /// </summary>
        protected override KitPrintJobResult Print(string PrintOwner, string DisplayName)
        {
            return base.Print(PrintOwner, DisplayName);
        }
        #endregion GENERAL
    }
}
