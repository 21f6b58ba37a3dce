/*
 * Extends the ArtikelGridHelper partial class with a search-settings memento's list of flag
 * accessors, several callback delegate types and enumerations for search kinds, number-generation
 * filters and call modes. It also defines an abstract Windows Forms import worker that overrides
 * the import framework's hooks to switch the wait cursor, report each import outcome in a message
 * box and ask the user how to treat rows with unmappable or missing values. Every outcome handler
 * first turns off the feedback object's main and sub process reporting and calls Finished before
 * it shows its dialog. The two row-error handlers return the user's choice through out parameters
 * instead of acting on the rows themselves.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.ErrorHandling;

using IOperationFeedback = IxvoTia.OfficeKit.Helpers.OperationThread.IOperationFeedback;

#endregion Using Directives


namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers
{
    public partial class ArtikelGridHelper
    {
		#region Life and Death -------------------------------------------------------

		#region SearchGridConfigs

		private sealed partial class SearchGridConfigs : IxvoTia.OfficeKit.Memento.Memento, SimmoTech.Utils.Serialization.IOwnedDataSerializableAndRecreatable,
				SimmoTech.Utils.Serialization.IOwnedDataSerializable, IxvoTia.OfficeKit.Memento.ISerializationDataNesting
		{
			#region Accessors

			/// <summary>
			/// Each Accessor pairs a getter and setter for one search checkbox flag held by this
			/// memento, as a one-byte buffer.
			/// </summary>
			private IEnumerable<Accessor> GetAccessors()
			{
                // BitConverter.GetBytes on a bool yields a one-byte array, {1} for true and {0}
                // for false, and ToBoolean reads only index 0, treating any nonzero byte as true.
                // Each getter reads its field when it is invoked, not when the sequence is
                // enumerated, because the anonymous methods capture this. The entries carry no
                // name, so their yield order is the only thing that tells them apart; inserting or
                // reordering a line changes which flag each position stands for.
                yield return new Accessor(delegate { return BitConverter.GetBytes(this.cbUserArtikelSearch); }, delegate(byte[] value) { this.cbUserArtikelSearch = BitConverter.ToBoolean(value, 0); });
                yield return new Accessor(delegate { return BitConverter.GetBytes(this.cbWorkAreaArtikelSearch); }, delegate(byte[] value) { this.cbWorkAreaArtikelSearch = BitConverter.ToBoolean(value, 0); });
                yield return new Accessor(delegate { return BitConverter.GetBytes(this.cbCustomerGroupArtikelSearch); }, delegate(byte[] value) { this.cbCustomerGroupArtikelSearch = BitConverter.ToBoolean(value, 0); });
                yield return new Accessor(delegate { return BitConverter.GetBytes(this.cbArtikelTypSearch); }, delegate(byte[] value) { this.cbArtikelTypSearch = BitConverter.ToBoolean(value, 0); });
                yield return new Accessor(delegate { return BitConverter.GetBytes(this.cbArtikelNummerStompingSearch); }, delegate(byte[] value) { this.cbArtikelNummerStompingSearch = BitConverter.ToBoolean(value, 0); });
                yield return new Accessor(delegate { return BitConverter.GetBytes(this.cbHerstellerNummerSearch); }, delegate(byte[] value) { this.cbHerstellerNummerSearch = BitConverter.ToBoolean(value, 0); });
                yield return new Accessor(delegate { return BitConverter.GetBytes(this.cbArtikelNummerSearch); }, delegate(byte[] value) { this.cbArtikelNummerSearch = BitConverter.ToBoolean(value, 0); });
                yield return new Accessor(delegate { return BitConverter.GetBytes(this.cbArtikelBezeichnungSearch); }, delegate(byte[] value) { this.cbArtikelBezeichnungSearch = BitConverter.ToBoolean(value, 0); });
                yield return new Accessor(delegate { return BitConverter.GetBytes(this.cbArtikelKategorieSearch); }, delegate(byte[] value) { this.cbArtikelKategorieSearch = BitConverter.ToBoolean(value, 0); });
                yield return new Accessor(delegate { return BitConverter.GetBytes(this.cbHerstellerSearch); }, delegate(byte[] value) { this.cbHerstellerSearch = BitConverter.ToBoolean(value, 0); });
                yield return new Accessor(delegate { return BitConverter.GetBytes(this.cbLocationSearch); }, delegate(byte[] value) { this.cbLocationSearch = BitConverter.ToBoolean(value, 0); });
			}

			#endregion Accessors
		}
		#endregion SearchGridConfigs

		#endregion Life and Death ----------------------------------------------------


		#region Methoden-Delegaten ------------------------------------------------------------

		#region ReloadAll

		/// <summary>
		/// Lets a caller hand over a function that produces an int identifier on demand, instead of
		/// a fixed value.
		/// </summary>
		public delegate int GetIDCallback();

		#endregion  ReloadAll

		#region ArtikelEditRequest

		/// <summary>
		/// Carries both the article ID and its typed fixed-choice article type, so a receiver can
		/// tell what kind of article edit is being requested without another lookup.
		/// </summary>
		public delegate void ArtikelEditRequestNotification(int ArtikelID, IxvoTia.OfficeKit.DataBase.DataTableTyping.TArtikelTyp_FixedChoice.ID Typ);

		#endregion  ArtikelEditRequest

		#endregion Methoden-Delegaten ---------------------------------------------------------

		#region Enumerations -------------------------------------------------

		/// <summary>
		/// Values are sequential rather than bit flags, so only one search type applies at a time;
		/// Unknown is 0 and is therefore the value of an uninitialised field of this type.
		/// </summary>
		private enum ArtikelSearchType
		{
			Unknown = 0,
			FullSearch_Single = 1,
			FullSearch_Combi = 2,
			FullSearch_Unfiltered = 3,
			DropDown_Artikel = 4,
			DropDown_Freitext = 5,
		}

		/// <summary>
		/// Apart from Default (0), every value is a distinct power of two, so filters can be
		/// combined with bitwise OR. For example, Artikel | FreiText gives 1 + 8 = 9, and testing
		/// (value &amp; FreiText) != 0 detects the FreiText bit. The type has no Flags attribute,
		/// so ToString on a combined value prints the number, not the names. EnumDisplayText
		/// supplies the German label for each value.
		/// </summary>
		public enum AutoGenerateNumbersFilter
		{
			[EnumDisplayText("Standard")]
			Default = 0,
			[EnumDisplayText("Artikel")]
			Artikel = 1,
			[EnumDisplayText("freie Artikel")]
			FreierArtikel = 2,
			[EnumDisplayText("Alternativ-Artikel")]
			AlternativArtikel = 4,
			[EnumDisplayText("Freitext")]
			FreiText = 8,
			[EnumDisplayText("Zwischensumme")]
			Zwischensumme = 16,
			[EnumDisplayText("Kopfzeile")]
			Kopfzeile = 32,
			[EnumDisplayText("Beilagen")]
			Beilagen = 64,
			[EnumDisplayText("Fußzeile")]
			Fusszeile = 128,
			[EnumDisplayText("Bedingungen")]
			Bedingungen = 256,
			[EnumDisplayText("Positionen")]
			PositionsFilter = 512,
		}

		/// <summary>
		/// Standard is 0 and is therefore the default for an unassigned field of this type.
		/// </summary>
		public enum CallModes
		{
			Standard = 0,
			Grundeinstellung = 1,
			Bestellung = 2,
		}
		#endregion Enumerations ----------------------------------------------

		#region Typ-Deklarationen ---------------------------------------------

        public delegate DataRow[] GetDataRowsCallback();

		#endregion Typ-Deklarationen ------------------------------------------

    }
}

namespace IxvoTia.GUITools.ImportFramework
{
    #region ImportWorkerForms

    /// <summary>
    /// Supplies only the user-interface side of an import: cursor changes, dialogs and user
    /// decisions. Subclasses must still provide whatever the base ImportWorker leaves abstract.
    /// </summary>
    public abstract class ImportWorkerForms : OfficeKit.ImportFramework.ImportWorker
    {
        public ImportWorkerForms(OfficeKit.ImportFramework.ImportSession Session)
            : base(Session)
        {
        }

        protected override void SignalWorking()
        {
            // Cursor.Current changes the cursor for the calling UI thread only until Windows Forms
            // next resets it; SignalFinished sets it back to Default.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
        }
        protected override void SignalFinished()
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Format slots are {0} newline, {1} UpdateCnt, {2} TotalCnt, {3} new rows (UpdateCnt -
        /// SyncCnt), {4} updated rows (SyncCnt) and {7} the trailing remark. For example, TotalCnt
        /// 10, UpdateCnt 8 and SyncCnt 3 give "Von 10 … 8 verarbeitet (neu: 5, aktualisiert: 3 )".
        /// Because 10 - 8 = 2 &gt; 0, the note that the remaining records were removed from the
        /// import is appended.
        /// </summary>
        protected override void HandleImportUpdateSucceeded(IOperationFeedback Feedback, int UpdateCnt, int TotalCnt, int SyncCnt, int MultiSyncCnt)
        {
            // The feedback is finished before MessageBox.Show, which blocks until the user closes
            // the dialog.
            Feedback.UseMainProcesseFeedback = false;
            Feedback.UseSubProcesseFeedback = false;
            Feedback.Finished();
            System.Windows.Forms.MessageBox.Show(
                string.Format("Von {2} Datensätzen wurden {1} verarbeitet (neu: {3}, aktualisiert: {4} ).{0}{7}",
                System.Environment.NewLine, UpdateCnt, TotalCnt, UpdateCnt - SyncCnt, SyncCnt, SyncCnt, MultiSyncCnt,
                TotalCnt - UpdateCnt > 0 ? "Die restlichen Datensätze wurden aus dem Import entfernt!" : string.Empty),
                "Import", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }
        /// <summary>
        /// Always reports false back to the base class after telling the user that the import
        /// failed.
        /// </summary>
        protected override bool HandleImportUpdateFailed(IOperationFeedback Feedback, int UpdateCnt, int TotalCnt, int SyncCnt, int MultiSyncCnt)
        {
            Feedback.UseMainProcesseFeedback = false;
            Feedback.UseSubProcesseFeedback = false;
            Feedback.Finished();
            System.Windows.Forms.MessageBox.Show("Der Import ist fehlgeschlagen!",
                "Import", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            return false;
        }
        protected override void HandleImportUpdateException(IOperationFeedback Feedback, System.Exception DbEx, int UpdateCnt, int TotalCnt, int SyncCnt, int MultiSyncCnt)
        {
            Feedback.UseMainProcesseFeedback = false;
            Feedback.UseSubProcesseFeedback = false;
            Feedback.Finished();
            // The description is computed once and used in two places: as a format argument and as
            // the text put on the clipboard.
            string errorDescription = ErrorHandler.GetErrorDescription(DbEx);

            System.Windows.Forms.MessageBox.Show(
                string.Format("Der Import ist fehlgeschlagen!{0}{0}Beim Import größerer Datenmengen kann es in Ausnahmefällen zu Fehlern kommen.{0}"
                        + "(Der Fehlertext wurde in der Zwischenablage hinterlegt.)"
                        + "Der Fehler wurde abgefangen und die Datenbank wurde nicht beschädigt!{0}Daten wurden nicht importiert.{0}{0}Bitte versuchen Sie den Import erneut.{0}",
                     System.Environment.NewLine, UpdateCnt, TotalCnt, SyncCnt, MultiSyncCnt, errorDescription),
                "Import", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            // Runs only after the user has dismissed the modal dialog, whose text already says the
            // error was copied to the clipboard. Clipboard access in Windows Forms requires an STA
            // thread.
            System.Windows.Forms.Clipboard.SetText(errorDescription);
        }
        /// <summary>
        /// {5} holds the remark. It is shown when TotalCnt &gt; 0, meaning records were selected
        /// but none were imported, for example TotalCnt 4 and UpdateCnt 0.
        /// </summary>
        protected override void HandleNoDataToImport(IOperationFeedback Feedback, int UpdateCnt, int TotalCnt, int SyncCnt, int MultiSyncCnt)
        {
            Feedback.UseMainProcesseFeedback = false;
            Feedback.UseSubProcesseFeedback = false;
            Feedback.Finished();
            System.Windows.Forms.MessageBox.Show(
                string.Format("Es wurden keine Daten importiert.{0}" + "{5}",
                    System.Environment.NewLine, UpdateCnt, TotalCnt, SyncCnt, MultiSyncCnt,
                    TotalCnt > 0 ? "Alle ausgewählten Datensätze wurden aus dem Import entfernt!" : string.Empty),
                "Import", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }
        /// <summary>
        /// Unlike the other handlers, this one shows no dialog and raises a DataException that
        /// propagates to whoever triggered the preparation.
        /// </summary>
        protected override void HandlePrepareImportFailed()
        {
            throw new System.Data.DataException("Initialisierung zur Mehrfachbenutzung der Importdaten fehlgeschlagen. Bitte starten Sie das Importplugin erneut.");
        }

        /// <summary>
        /// Shows the validator's own message text unchanged, with the default OK button and no
        /// icon.
        /// </summary>
        protected override void HandleMappingRequirementsNotMet(MappingInfosValid MLValidator)
        {
            System.Windows.Forms.MessageBox.Show(MLValidator.Message, "Zuweisungsfehler");
        }
        /// <summary>
        /// Uses the same text as HandleNoSyncField but with an error icon instead of a warning
        /// icon.
        /// </summary>
        protected override void HandleSyncRequirementsNotMet()
        {
            System.Windows.Forms.MessageBox.Show(
                string.Format("Damit Daten synchronisiert werden können muss bei der 'Feldzuordnung' " +
                    "bei mindestens einer Verknüpfung in der Spalte '(*)' ein Häkchen gesetzt werden, damit in der Datenbank auf schon vorhandene Daten geprüft werden kann.{0}{0}Bitte setzen Sie jetzt das Häkchen bei der Verknüpfung deren Daten auf Gleicheit geprüft werden sollen.",
                    System.Environment.NewLine, "WinOffice pro 5.3"),
                "WinOffice pro 5.3", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
        protected override void HandleNoMappingAvailable()
        {
            System.Windows.Forms.MessageBox.Show(
                string.Format("Damit Daten importiert werden können muss bei der 'Feldzuordnung' mindestens ein{0}"
                    + "'ImportFeld' (aus Ihrer zu importierenden Datei) mit dem entsprechenden{0}"
                    + "'ZielFeld' (aus der {1} Datenbank) verknüpft werden.{0}{0}Bitte nehmen Sie jetzt die Verknüpfung vor.",
                    System.Environment.NewLine, "WinOffice pro 5.3"),
                "WinOffice pro 5.3", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
        /// <summary>
        /// maxCnt is the only format argument and fills slot {0} with the allowed number of ticked
        /// links.
        /// </summary>
        protected override void HandleToManySyncFields(int maxCnt)
        {
            System.Windows.Forms.MessageBox.Show(
                string.Format("Damit Daten synchronisiert werden können darf bei der 'Felderzuordnung' " +
                    "nur bei höchstens {0} Verknüpfungen in der Spalte '(*)' " +
                    "ein Häkchen gesetzt werden, damit in der Datenbank auf schon vorhandene Daten geprüft werden kann.", maxCnt),
                "WinOffice pro 5.3", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }
        /// <summary>
        /// Shows a warning icon; the wording matches HandleSyncRequirementsNotMet.
        /// </summary>
        protected override void HandleNoSyncField()
        {
            System.Windows.Forms.MessageBox.Show(
                string.Format("Damit Daten synchronisiert werden können muss bei der 'Felderzuordnung' " +
                    "bei mindestens einer Verknüpfung in der Spalte '(*)' ein Häkchen gesetzt werden, damit in der Datenbank auf schon vorhandene Daten geprüft werden kann.{0}{0}Bitte setzen Sie jetzt das Häkchen bei der Verknüpfung deren Daten auf Gleicheit geprüft werden sollen.",
                    System.Environment.NewLine, "WinOffice pro 5.3"),
                "WinOffice pro 5.3", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }

        /// <summary>
        /// KVErrors pairs one column with the locations of its unmappable values. The user's answer
        /// becomes the out parameters: Yes leaves both false, so rows are imported with the field
        /// empty; No sets removeRows; Cancel sets abortAll.
        /// </summary>
        protected override void HandleValuesThatCannotBeMapped(System.Collections.Generic.KeyValuePair<System.Data.DataColumn, ErrorLocationList> KVErrors, out bool abortAll, out bool removeRows)
        {
            // Both out parameters get a value before the dialog, so every path out of the switch
            // leaves them assigned, including any result that no case matches.
            abortAll = false;
            removeRows = false;

            // {1} is the column name and {2} is the number of entries in the error location list
            // for that column.
            string msg = string.Format(
                "Im Feld '{1}' existieren Werte, die nicht zugewiesen werden können.{0}"
                + (KVErrors.Value.Count > 1
                    ? "Betroffen sind hiervon {2} Daten-Zeilen.{0}"
                    : "Betroffen sind hiervon {2} Daten-Zeilen.{0}")
                + "{0}Sollen die betroffenen Zeilen trotzdem importiert werden (das Feld bleibt dabei leer)?",
                    System.Environment.NewLine, KVErrors.Key.ColumnName, KVErrors.Value.Count);
            // With YesNoCancel buttons, closing the dialog through its title bar also returns
            // Cancel, so that counts as aborting.
            switch (System.Windows.Forms.MessageBox.Show(msg, "Fehler beim Importieren", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Asterisk))
            {
                case System.Windows.Forms.DialogResult.Cancel:
                    System.Windows.Forms.MessageBox.Show("Der Import wurde abgebrochen!", "Import",
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    // Set only after the confirmation box is closed; the caller reads it once this
                    // method returns.
                    abortAll = true;
                    break;
                case System.Windows.Forms.DialogResult.No: removeRows = true;
                    break;
                case System.Windows.Forms.DialogResult.Yes: // leere Spalte trotzdem importiert werden
                    break;
            }
        }
        /// <summary>
        /// Offers only OK or Cancel: OK leaves abortAll false and accepts that the affected rows
        /// are skipped, while Cancel aborts the whole import. This method does not return a
        /// row-removal flag.
        /// </summary>
        protected override void HandleMissingValueErrors(System.Collections.Generic.KeyValuePair<System.Data.DataColumn, ErrorLocationList> KVErrors, out bool abortAll)
        {
            abortAll = false;
            string msg = string.Format(
                "Im Feld '{1}' fehlen Werte, um einen korrekten Import zu ermöglichen.{0}"
                + (KVErrors.Value.Count > 1
                    ? "Betroffen sind hiervon {2} Daten-Zeilen.{0}"
                    : "Betroffen sind hiervon {2} Daten-Zeilen.{0}")
                + "{0}Die betroffenen Zeilen werden nicht importiert!",
                    System.Environment.NewLine, KVErrors.Key.ColumnName, KVErrors.Value.Count);

            switch (System.Windows.Forms.MessageBox.Show(msg, "Fehler beim Importieren",
                    System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk))
            {
                // Nothing to set here, because abortAll was already initialised to false before
                // the dialog.
                case System.Windows.Forms.DialogResult.OK: break;
                case System.Windows.Forms.DialogResult.Cancel:
                    System.Windows.Forms.MessageBox.Show("Der Import wurde abgebrochen!", "Import", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    // As in HandleValuesThatCannotBeMapped, the abort notice is shown first and
                    // the flag is then returned to the base class.
                    abortAll = true;
                    break;
            }
        }
    }
    #endregion
}
