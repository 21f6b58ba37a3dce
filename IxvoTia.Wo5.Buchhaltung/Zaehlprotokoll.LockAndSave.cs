using System;
using System.Data;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;

using IxvoTia.OfficeKit.Memento;

using SimmoTech.Utils.Serialization;
using IxvoTia.OfficeKit.Remoting.Data;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.Buchhaltung.Properties;


namespace IxvoTia.Wo5.Buchhaltung
{
    public partial class Zaehlprotokoll : KitModelessWindow
    {
        #region " --- Steuerelemente im Nicht-Code-Behind-Teil --- "

        /// <summary>
        /// Erzeugt das Kontextmenü zum DropDown des Druckbutton (Zählprotokoll)
        /// </summary>
        private void CreatePrintZaehlprotokollContextMenuItems()
        {
            // Clearing first keeps entries from piling up when the menu is rebuilt.
            OkButtonPrintZaehlprotokollSplit.KitContextMenuItems.Items.Clear();

            OkButtonPrintZaehlprotokollSplit.KitContextMenuItems.Items
                .Add(CMCHelper.CreateMenuHeading("Zählprotokoll"));

            OkButtonPrintZaehlprotokollSplit.KitContextMenuItems.Items.Add(
                    CMCHelper.CreateItem("drucken",
                    Local_CallType_Print.Print_Zaehlprotokoll,
                    cmdPrint_Execute));

            OkButtonPrintZaehlprotokollSplit.KitContextMenuItems.Items.Add(
                    CMCHelper.CreateItem("als PDF abspeichern",
                    Resources.Pdf_16,
                    Local_CallType_Print.Print_Zaehlprotokoll_AsPDF,
                    cmdPrint_Execute));
        }


        /// <summary>
        /// Numbering starts at 1, so the default value 0 is not a valid print type.
        /// </summary>
        private enum Local_CallType_Print
        {
            /// <summary>
            /// Zählprotokoll drucken
            /// </summary>
            Print_Zaehlprotokoll = 1,
            /// <summary>
            /// Zählprotokoll als PDF-Datei abspeichern
            /// </summary>
            Print_Zaehlprotokoll_AsPDF,
            /// <summary>
            /// Tagesbericht drucken
            /// </summary>
            Print_Tagesbericht,
            /// <summary>
            /// Tagesbericht als PDF-Datei abspeichern
            /// </summary>
            Print_Tagesbericht_AsPDF
        }

        /// <summary>
        /// Setzt das Kontextmenü des Druckbuttons (Tagesbericht) auf einen Platzhalter zurück
        /// </summary>
        private void OkButtonPrintTagesberichtSplit_GotFocus(object sender, EventArgs e)
        {
            // On focus, the old menu is replaced by a placeholder heading. The real entries are
            // built only when the list drops down.
            OkButtonPrintTagesberichtSplit.KitContextMenuItems.Items.Clear();

            OkButtonPrintTagesberichtSplit.KitContextMenuItems.Items
                .Add(CMCHelper.CreateMenuHeading("creating..."));
        }

        /// <summary>
        /// Erzeugt das Kontextmenü zum DropDown des Druckbutton (Tagesbericht)
        /// </summary>
        private void OkButtonPrintTagesberichtSplit_DropDown(object sender, ContextPositionMenuArgs e)
        {
            CreatePrintTagesberichtContextMenuItems();
        }

        /// <summary>
        /// Erzeugt die Kontextmenü-Items des Druckbuttons (Tagesbericht)
        /// </summary>
        private void CreatePrintTagesberichtContextMenuItems()
        {
            // The list is rebuilt on every drop-down, so clearing keeps the placeholder and
            // earlier entries from remaining.
            OkButtonPrintTagesberichtSplit.KitContextMenuItems.Items.Clear();

            OkButtonPrintTagesberichtSplit.KitContextMenuItems.Items
                .Add(CMCHelper.CreateMenuHeading("Tagesbericht"));

            OkButtonPrintTagesberichtSplit.KitContextMenuItems.Items.Add(
                    CMCHelper.CreateItem("drucken",
                    Local_CallType_Print.Print_Tagesbericht,
                    cmdPrint_Execute));

            OkButtonPrintTagesberichtSplit.KitContextMenuItems.Items.Add(
                    CMCHelper.CreateItem("als PDF abspeichern",
                    Resources.Pdf_16,
                    Local_CallType_Print.Print_Tagesbericht_AsPDF,
                    cmdPrint_Execute));
        }

        #endregion


        /// <summary>
        /// Klasse, um ein Druck- oder ANzeigebericht-Vorgang,
        /// bei dem der Kassenbericht gesperrt werden musste, enthält
        /// und nach beendigung den Lock auch wieder zurücknimmt 
        /// </summary>
        public class LockAndSaveSession : IDisposable
        {
            #region " --- Construction --- "
            /// <summary>
            /// initialisiert die Lock-Session...
            /// </summary>
            /// <param name="PrintDataSet"></param>
            public LockAndSaveSession(Zaehlprotokoll Owner, DataSet PrintDataSet, bool IsPreview)
                : this(Owner, ((DataRowView)Owner.BS.Current).Row, PrintDataSet, IsPreview)
            {
            }

            /// <summary>
            /// initialisiert die Lock-Session...
            /// </summary>
            public LockAndSaveSession(Zaehlprotokoll Owner, DataRow KassenberichtRow,
                DataSet PrintDataSet,
                bool IsPreview)
            {
                this.IsPreview = IsPreview;
                this.Owner = Owner;
                this.PrintDataSet = PrintDataSet;

                DR = KassenberichtRow;
                // The child and parent rows are collected once here. Rows added to the relations
                // after construction are not checked or locked.
                ZaehlProtRows = DR.GetChildRows("TKassenbericht_TZaehlprotokoll");
                KassenBuchPosRows = DR.GetChildRows(Owner.relKBericht2KBPositionen);
                KassenBuchRow = DR.GetParentRow("TKassenBuch_TKassenbericht");

                ErrorMessage = string.Empty;
                // Init runs last because it needs the rows, the data set and the preview flag set
                // above.
                Init();
            }
            #endregion

            #region " --- Angelegte Daten --- "
            private readonly Zaehlprotokoll Owner;
            private readonly DataRow DR;
            private readonly DataSet PrintDataSet;
            private readonly DataRow[] ZaehlProtRows;
            private readonly DataRow[] KassenBuchPosRows;
            private readonly DataRow KassenBuchRow;

            /// <summary>
            /// Zeigt an, ob es sich um eine Vorschau handelt, bei der
            /// ein noch ungesperrter Kassenbericht nicht gesperrt wird.
            /// </summary>
            public readonly bool IsPreview;

            /// <summary>
            /// Holt oder liefert das Datum, an dem der Kassenbericht gesperrt wurde
            /// </summary>
            public DateTime LockDate { get; private set; }
            /// <summary>
            /// Zeigt an, ob der Kassenbericht bereits vorher gesperrt war
            /// </summary>
            public bool WasAlreadyLocked { get; private set; }
            /// <summary>
            /// Zeigt an, ob die nachfolgende explizite Persistenz erforderlich ist
            /// </summary>
            public bool NeedsPersisting { get; private set; }

            private DataColumn _colDatumSperrung;

            /// <summary>
            /// Liefert die Sperrdatum-Spalte der Kassenbuchpositionen
            /// </summary>
            private DataColumn colDatumSperrung
            {
                get
                {
                    // The column is looked up once on first use and cached. It belongs to the
                    // position table, not to the report table.
                    if (_colDatumSperrung == null)
                    {
                        _colDatumSperrung = DataColumnParser.FindColumn("DatumSperrung", Owner.relKBericht2KBPositionen.ChildTable);
                    }
                    return _colDatumSperrung;
                }
            }
            #endregion

            private void Init()
            {
                LockedAndSaved = false;

                var KassenBuchTable = KassenBuchRow.Table;
                var col = DataColumnParser.FindColumn("DatumSperrung", KassenBuchTable);
                DateTime? LockDate = null;

                // The primary key is read as an int from the first key column. The lock state is
                // asked of the whole data set, not only of this row.
                WasAlreadyLocked = KassenBuchSperrHelper
                    .IsKassenberichtGesperrt(DR.Table.DataSet, 
                    (int)DR[DbManager.EnsurePrimaryKey(DR.Table)[0]],
                    out LockDate,
                    false);

                // LockDate keeps its default value when the helper reports no date.
                if (LockDate.HasValue)
                {
                    this.LockDate = LockDate.Value;
                }

                // A preview of an unlocked report leaves everything untouched. NeedsPersisting
                // stays false and LockedAndSaved stays false, so IsAllowed2PrintDocument is false.
                if (!WasAlreadyLocked)
                {
                    if (!IsPreview)
                    {
                        // The lock date comes from the database clock rather than the local
                        // machine. It is written both to the live report row and to the first row
                        // of the first table of the print data set, so the printout shows the date
                        // that will be saved.
                        this.LockDate = DbAccessHelpers.Db_Now_Short;
                        DR[Owner.colDatumSperrung] = this.LockDate;
                        PrintDataSet.Tables[0].Rows[0][Owner.colDatumSperrung.ColumnName] = this.LockDate;

                        // This must come after LockDate is set, because positions without a lock
                        // date receive this value.
                        LockRelatedKassenBuchPositions();

                        // Only this branch changes data, so only here must the caller save before
                        // printing.
                        NeedsPersisting = true; // explizites Persistieren (speichern) ist erforderlich
                    }
                }
                else
                {
                    // An already locked report is never written again. It is only checked for
                    // unsaved changes and for consistent lock dates.
                    NeedsPersisting = false; //Persistenz hier nicht erforderlich

                    CheckKassenbericht();
                    CheckZaehlprotokoll();
                    CheckKassenBuchPositions();
                }

            }

            #region " --- Überprüfungen --- "

            /// <summary>
            /// Zeigt an, ob der Kassenbericht unverändert ist, und ansonsten eine Fehlermeldung
            /// </summary>
            private void CheckKassenbericht()
            {
                // Any row state other than Unchanged counts, including Added, Modified and
                // Deleted.
                KassenBerichtUnchanged = DR.RowState == DataRowState.Unchanged;

                if (!KassenBerichtUnchanged)
                {
                    ErrorMessage += @"In einem gesperrten Kassenbericht darf es keine ungespeicherten Änderungen geben!" + Environment.NewLine;
                }

            }

            /// <summary>
            /// Zeigt an, ob das Zählprotokoll unverändert ist, und ansonsten eine Fehlermeldung
            /// </summary>
            private void CheckZaehlprotokoll()
            {
                bool unch = true;
                // One changed count record is enough. The loop stops so the message appears only
                // once.
                foreach (DataRow r in ZaehlProtRows)
                {
                    if (r.RowState != DataRowState.Unchanged)
                    {
                        unch = false;
                        ErrorMessage += @"In einem gesperrten Kassenbericht darf es keine ungespeicherten Änderungen im zugehörigen Zählprotokoll geben!" + Environment.NewLine;
                        break;
                    }
                }
                ZaehlprotokollUnchanged = unch;
            }

            /// <summary>
            /// Zeigt an, ob die zugehörigen Kassenbuchpositionen unverändert sind, ansonsten eine Fehlermeldung
            /// </summary>
            private void CheckKassenBuchPositions()
            {
                bool unch = true, newRowsAreLocked = true;

                foreach (DataRow r in KassenBuchPosRows)
                {
                    if (r.RowState != DataRowState.Unchanged)
                    {
                        // hier noch unterscheiden, ob die Änderung ganz am Schluss dazu addiert wurde
                        bool addedToEnd = true;
                        // A changed position is tolerated only if every column that differs
                        // between its original and current version is one the owner window reports
                        // as added. Without an owner, any change counts as a real change.
                        if (Owner != null && Owner.Owner != null)
                        {
                            string[] colNames = Owner.Owner.GetAddedColumnNames();
                            foreach (ColumnCompareInfo compareInfo in r.CompareRowVersions(DataRowVersion.Original, DataRowVersion.Current).FindDifferences())
                            {
                                // A single differing column outside that list is enough to treat
                                // the row as changed.
                                if (!Array.Exists(colNames, compareInfo2 => compareInfo2 == compareInfo.ColumnName))
                                {
                                    addedToEnd = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            addedToEnd = false;
                        }

                        if (!addedToEnd)
                        {
                            unch = false;
                            ErrorMessage += @"In einem gesperrten Kassenbericht darf es keine ungespeicherten Änderungen in zugehörigen Kassenbuch-Positionszeilen geben!" + Environment.NewLine;
                            break;
                        }
                    }
                    // Runs for every position, changed or not. The first position without a lock
                    // date ends the loop, so later rows are not checked.
                    if (!(r[colDatumSperrung] is DateTime))
                    {
                        newRowsAreLocked = false;
                        ErrorMessage += @"Es gibt ungesperrte zugehörige Kassenbuch-Positionszeilen zum am " + LockDate + " gesperrten Kassenbericht! Dies ist nicht zulässig!" + Environment.NewLine;
                        break;
                    }
                    // A position locked later than the report marks the data invalid but does not
                    // stop the loop, so every such row adds its own message.
                    if (LockDate < (DateTime)r[colDatumSperrung])
                    {
                        InvalidData = true;
                        ErrorMessage += @"Im Kassenbericht dürfen die zugehörigen Kassenbuch-Positionszeilen nicht später als der Kassenbericht gesperrt worden sein!" + Environment.NewLine;
                    }
                }
                // Both conditions must hold: no disallowed change and every position carries a
                // lock date.
                KassenBuchPosUnchangedAndLocked = unch && newRowsAreLocked;
            }

            /// <summary>
            /// Sperrt die zugehörigen Kassenbuchpositionen
            /// </summary>
            private void LockRelatedKassenBuchPositions()
            {
                foreach (DataRow r in KassenBuchPosRows)
                {
                    // Positions without a lock date take the report's lock date. Positions that
                    // already have one keep it, unless it is later than the report's, which marks
                    // the data invalid.
                    if (!(r[colDatumSperrung] is DateTime))
                    {
                        r[colDatumSperrung] = LockDate;
                    }
                    else if (LockDate < (DateTime)r[colDatumSperrung])
                    {
                        InvalidData = true;
                        // Unlike the checks, this assignment replaces any message collected so far
                        // instead of appending to it.
                        ErrorMessage = @"Im Kassenbericht dürfen die zugehörigen Kassenbuchzeilen nicht später als der Kassenbericht gesperrt worden sein!";
                    }
                    // The owner's row locking is called with the report's lock date.
                    Owner.rth.ZeilenSperren(LockDate);
                }
            }
            #endregion


            #region " --- Save und Exit --- "

            /// <summary>
            /// Speichert die Änderungen vor dem Druck und zeigt an, ob dies gelungen ist
            /// </summary>
            public bool SaveBeforePrint()
            {
                // On failure the message is appended to earlier messages, and LockedAndSaved is
                // reset so Dispose will not lock the start amount.
                if (this.Owner.SaveCurrentKassenBuchChanges())
                {
                    LockedAndSaved = true;
                }
                else
                {
                    LockedAndSaved = false;
                    ErrorMessage += "Das Kassenbuch konnte nicht gespeichert werden!";
                }
                return LockedAndSaved;
            }

            /// <summary>
            /// Sperrt den Start-Betrag in der Oberfläche, sofern gedruckt werden darf
            /// oder gesperrt und gespeichert wurde.
            /// </summary>
            private void Exit()
            {
                // When printing is not allowed and nothing was locked and saved, the start amount
                // stays editable.
                if ((!IsAllowed2PrintDocument) && (!this.LockedAndSaved))
                    return;
                Owner.Owner.LockStartAmountInGUI();
            }
            #endregion

            #region IDisposable Members

            /// <summary>
            /// Disposing is the point where the start amount is locked in the window, so the
            /// session should be used in a using block around printing.
            /// </summary>
            public void Dispose()
            {
                Exit();
            }

            #endregion

            #region " --- Ergänzende Properties --- "
            /// <summary>
            /// Holt oder liefert, ob es fehlerhafte Daten gibt
            /// </summary>
            public bool InvalidData { get; private set; }
            /// <summary>
            /// Holt die gesammelten Fehlermeldungen
            /// </summary>
            public string ErrorMessage { get; private set; }
            /// <summary>
            /// Zeigt an, ob der Kassenbericht unverändert ist
            /// </summary>
            public bool KassenBerichtUnchanged { get; private set; }
            /// <summary>
            /// Zeigt an, ob das Zählprotokoll unverändert ist
            /// </summary>
            public bool ZaehlprotokollUnchanged { get; private set; }
            /// <summary>
            /// Zeigt an, ob die Kassenbuchpositionen unverändert und gesperrt sind
            /// </summary>
            public bool KassenBuchPosUnchangedAndLocked { get; private set; }
            /// <summary>
            /// Zeigt an, dass die Sperrung durchgeführt und gespeichert wurde
            /// </summary>
            public bool LockedAndSaved { get; private set; }
            /// <summary>
            /// Zeigt an, ob die Datenlage bei Ausdrucken des Kassenberichts einwandfrei ist
            /// </summary>
            public bool IsAllowed2PrintDocument
            {
                get
                {
                    // Two valid paths exist. An already locked report needs unchanged report,
                    // count records and positions, with all positions locked. A newly locked
                    // report needs a successful save. Invalid data blocks both.
                    return (!InvalidData) &&
                        ((WasAlreadyLocked &&
                                KassenBerichtUnchanged &&
                                ZaehlprotokollUnchanged &&
                                KassenBuchPosUnchangedAndLocked)
                            ||
                            (!WasAlreadyLocked && LockedAndSaved));
                }
            }
            #endregion
        }

        /// <summary>
        /// Speichert alle Kassenbericht-Formular- und DataGridView-Settings 
        /// wie Spalten-Breiten
        /// </summary>
        private class KassenberichtMemento : NoInternalDataMemento, IOwnedDataSerializableAndRecreatable, IOwnedDataSerializable, ISerializationDataNesting
        {

            public KassenberichtMemento()
            {
                IsDirty = false;
            }

            /// <summary>
            /// Holt oder liefert den den Typ des zugehörigen Plugins
            /// </summary>
            public override Type MementoOwnerType
            {
                get { return typeof(Zaehlprotokoll); }
            }

            /// <summary>
            /// Legt die Datengrid-Settings für das Zählprotokoll und die KassBos-Liste fest
            /// </summary>
            public KassenberichtMemento SetSettings(IMemento ZaehlProtGrid, IMemento KassPosGrid)
            {
                if (ZaehlProtGrid != null)
                {
                    // The dirty flag is raised only when a different instance is passed, and a
                    // null argument keeps the current setting. It is never cleared here, only by
                    // serializing or deserializing.
                    IsDirty |= !object.ReferenceEquals(this.ZaehlProtGrid, ZaehlProtGrid);
                    this.ZaehlProtGrid = ZaehlProtGrid;
                }

                if (KassPosGrid != null)
                {
                    IsDirty |= !object.ReferenceEquals(this.KassPosGrid, KassPosGrid);
                    this.KassPosGrid = KassPosGrid;
                }

                return this;
            }


            #region " --- Steuerwerte --- "

            private const int HasZaehlProtGrid = 1;
            private const int HasKassPosGrid = 1;


            #endregion 

            #region " --- Member --- "
            /// <summary>
            /// Holt oder liefert die Datengrid-Settings für 
            /// das Zählprotokoll
            /// </summary>
            public IMemento ZaehlProtGrid { get; private set; }

            /// <summary>
            /// Holt oder liefert die Datengrid-Settings für 
            /// das die KassBos-Liste
            /// </summary>
            public IMemento KassPosGrid { get; private set; }

            /// <summary>
            /// Zeigt an, ob die Daten sich verändert haben und 
            /// serialisiert werden müssen, damit die Änderungen zum
            /// nächsten Sitzungsbeginn wieder hergestellt werden können
            /// </summary>
            public bool IsDirty { get; private set; }

            #region ISerializationDataNesting Members

            public override IEnumerable<gnesteddel> GetNestedData()
            {
                // The nested values are returned as delegates, so they are read when the caller
                // evaluates them, not when this method runs.
                yield return new gnesteddel(() => ZaehlProtGrid);
                yield return new gnesteddel(() => KassPosGrid);
            }
            #endregion

            #endregion

            private BitVector32 GetSerializationFlags()
            {
                return new BitVector32()
                {
                    // Both grids share one flag (the stored layout): it is set when either
                    // exists, and then both are written.
                    [HasZaehlProtGrid] = ZaehlProtGrid != null || KassPosGrid != null
                };
            }

            #region IRestorableState Members

            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                BitVector32 Flags = GetSerializationFlags();

                // The flags are written before the objects they describe. DeserializeOwnedData
                // must read them in the same order.
                writer.WriteOptimized(Flags);
                if (Flags[HasZaehlProtGrid])
                    writer.WriteObject(ZaehlProtGrid);
                if (Flags[HasKassPosGrid])
                    writer.WriteObject(KassPosGrid);

                // After writing, the stored state matches memory, so no further save is needed
                // until a setting changes.
                IsDirty = false;
            }

            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                BitVector32 Flags = reader.ReadOptimizedBitVector32();
                if (Flags[HasZaehlProtGrid])
                    ZaehlProtGrid = reader.ReadObject() as IMemento;
                if (Flags[HasKassPosGrid])
                    KassPosGrid = reader.ReadObject() as IMemento;

                // Freshly restored settings count as saved.
                IsDirty = false;
            }


            #endregion
        }

        /// <summary>
        /// Numbering starts at 1, so a default value 0 is not a valid state.
        /// </summary>
        public enum KassenberichtState
        {
            /// <summary>
            /// Der Zustand ist wage
            /// </summary>
            Vague = 1,
            /// <summary>
            /// Der angezeigte Kassenbericht ist besteht und gesperrt
            /// </summary>
            Exist_Locked,
            /// <summary>
            /// Der angezeigte Kassenbericht besteht und kann bearbeitet werden
            /// </summary>
            Exist_Editable,
            /// <summary>
            /// Der Kassenbericht ist gesperrt, hat aber keine Positionen
            /// </summary>
            NotExist_Locked,
            /// <summary>
            /// Der Kassenbericht wird in Kürze automatisch erzeugt, kann/darf aber manuell
            /// <b>nicht</b> erzeugt und gesperrt werden
            /// </summary>
            NotExist_CannotCreate,
            /// <summary>
            /// Der Kassenbericht besteht nicht und kann/muss # von Hand angelegt werden
            /// </summary>
            NotExist_CanCreate,
            /// <summary>
            /// Dieser Kassenbericht existiert nicht, ist aber bereits mit ID/Datum
            /// gesperrt, sodass er manuell angelegt 
            /// und gesperrt werden <b>muss</b>
            /// </summary>
            NotExist_MustLockExisting

        }
    }
}
