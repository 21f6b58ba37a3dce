/*
 * Part of the main window class: designer-visible layout properties, a printing and email chain,
 * deletion dialogs, grid-selection helpers, and shared enums and delegates. Printing runs as a
 * chain of overridable steps. PrintList hands HandlePrintJob to PrintHandling.PrintList,
 * HandlePrintJob hands PerformPrintJob to PrintHandling.HandlePrintJob, and PerformPrintJob hands
 * SendAsEmail to PrintHandling.PerformPrintJob. A subclass can override any step and the rest of
 * the chain still calls it. Around a delete, ConfirmDeletion asks first and InformDeletionResult
 * reports afterwards. GetDataRowsToProceed picks DataRows from a grid, and
 * GetSortedFilteredDataSet can turn them into a DataSet for printing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Framework.Shared.GUIBase.Wo5.BaseForms;

using IxvoTia.OfficeKit.Business;

using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.DataBase;
using System.Diagnostics.CodeAnalysis;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Constants;


namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
    /// <summary>
    /// Stellt die Infrastruktur für alle WindowsForms mit Symbolbalken, Inhaltsbereich und Statusleiste zur Verfügung.
    /// Ermöglicht vertikale oder horizontale Button-Gruppen auf dem Symbolbalken, sowie dynamisch änderbaren Inhalt im Inhaltsbereich
    /// </summary>
    public partial class Wo5MainWindow : Wo5BasisWindow
    {

        #region - Properties

        [Description("Set the resolution for which the Window is optimized.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("KIT.Form")]
        public Size OptimizedResolution { get { return _OptimizedResolution; } set { _OptimizedResolution = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("KIT.MenuStrip"), Description("Height of the Main Menu-Strip if shown.")]
        public int MenuStripHeight
        {
            get { return _MenuStripHeight; }
            // Unlike the other size properties here, this setter calls AdjustLayout, so a new menu
            // height takes effect at once rather than on the next layout pass.
            set { _MenuStripHeight = value; AdjustLayout(); }
        }

        [Category("KIT.Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("Set the Main-Text of the automatically created Tabpages Menu.")]
        public string TabPagesMainMenuText { 
            get {return _TabPagesMainMenuText;} 
            set { _TabPagesMainMenuText=value;} 
        }


        [Description("Height of the Main Status-Bar if shown.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("KIT.StatusBar")]
        public int StatusBarHeight
        {
            get { return _StatusBarHeight; }
            // Only stores the value. No relayout is triggered, so a change shows only when layout
            // runs for another reason.
            set { _StatusBarHeight = value; }
        }

        [Category("KIT.BusinessLogic"), Description("Show TouchDate if it is available")]
        public string TouchInfo
        {
            // Returns the status bar's WorkInfo text, which holds the formatted sentence, not the
            // raw value once the setter has run.
            get { return Wo5StatusBarMain.WorkInfo; }
            set {
                            // A null or empty value leaves the previous WorkInfo unchanged, so
                            // this setter cannot clear the text. A value "X" becomes "zuletzt
                            // bearbeitet am X.".
                            if (!string.IsNullOrEmpty(value))
                            {
                                Wo5StatusBarMain.WorkInfo = string.Format("zuletzt bearbeitet am {0}.", value);
                            }

                }
        }


        [Category("KIT.ButtonBar"), Description("When set then draws Button - Bar Background with Plugin-Colors"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ButtonBarWithPluginColor
        {
            get { return _ButtonBarWithPluginColor; }
            set { _ButtonBarWithPluginColor = value; }
        }
        /// <summary>
        /// Width of the Button - Bar.
        /// </summary>
        [Description("Width of the Button - Bar."), Category("KIT.ButtonBar"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int ButtonBarWidth
        {
            get { return _ButtonBarWidth; }
            set { _ButtonBarWidth = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("KIT.ButtonBar"), Description("Height of a Button - Bar Child Control.")]
        public int ChildHeight
        {
            get { return _ChildHeight; }
            set { _ChildHeight = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Distance between Child Controls in the Button - Bar."), Category("KIT.ButtonBar")]
        public int ChildDist
        {
            get { return _ChildDist; }
            set { _ChildDist = value; }
        }

        [Category("KIT.ButtonBar"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("(Null) Distance between Child Controls in the Button - Bar.")]
        public int ChildNullDist
        {
            get { return _ChildNullDist; }
            set { _ChildNullDist = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("KIT.ButtonBar"), Description("Padding of the Button - Bar to the child Controls.")]
        public Padding PaddingButtonBar
        {
            get { return _PaddingButtonBar; }
            set { _PaddingButtonBar = value; }
        }

        [Category("KIT.ContentArea"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("When set then draws Borders for the Content-Area Region when Conten-Area Region is fixed and Size greater OptimizedResolution")]
        public bool ContentAreaBorders
        {
            get { return this._ContentAreaBorders; }
            set { this._ContentAreaBorders = value; }
        }

        [Category("KIT.ContentArea"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("Set a fixed Size Layout for the Content-Area Region")]
        public bool ContentAreaFixedSize
        {
            get { return this._ContentAreaFixedSize; }
            set { this._ContentAreaFixedSize = value; }
        }

        #endregion

        #region - Printing

        /// <summary>
        /// Passes PerformPrintJob as the callback, so PrintHandling calls back into this window and
        /// an override of PerformPrintJob is honoured. performPrint defaults to true.
        /// </summary>
        protected virtual KitPrintJobResult HandlePrintJob(IPrintAdapter PA, PrintJob PJ, bool performPrint = true)
        {
            return PrintHandling.HandlePrintJob(PA, PJ, performPrint, PerformPrintJob);
        }

        protected virtual KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, DataSet Data)
        {
            try
            {
                // The wait cursor is reset to Default in the finally block, even when
                // PrintHandling throws.
                Cursor.Current = Cursors.WaitCursor;

                // SendAsEmail is handed over as a callback, so any mail that PrintHandling
                // triggers goes through this window's overridable method.
                return PrintHandling.PerformPrintJob(PA, PJ, Data, SendAsEmail);
            }
            finally
            {
                Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }



        /// <summary>
        /// Entry point with attachments only. Settings, receiver and subject are passed on as null
        /// to the full overload.
        /// </summary>
        protected virtual void SendAsEmail(Dictionary<string, byte[]> Attachments)
        {
            SendAsEmail(null, null, Attachments, null);
        }

        protected void SendAsEmail(SettingsDictionaryContainer ActualSettings, TypedTableTypedKey<TPerson, int> ReceiverPersonID, Dictionary<string, byte[]> Attachments, string Subject)
        {
            //Email wird mit der Methode des Korrespondenz Plugins von diesem erstellt.
            ILocalLoader Loader = RemoteLoader.Loader.GetLocalLoader();

            var SL = Loader;
            // The plugin identifier is built from fixed parts as
            // "KIT.KorrespondenzDiskret.NeuVonTemplate+EMail". Receiver, subject, attachments and
            // settings are forwarded positionally, nulls included.
            object PluginObject = SL.CreatePluginInstance(string.Format("{0}.{1}.{2}{3}{4}", "KIT", "KorrespondenzDiskret", "NeuVonTemplate", "+", "EMail"), ReceiverPersonID, Subject, Attachments, ActualSettings);

            // The type test is also false when CreatePluginInstance returns null, so a missing
            // plugin and a plugin of the wrong type both end in the error box below.
            if (PluginObject is IModalUIPlugin)
            {
                // The plugin object is cast to MarshalByRefObject for the container. An instance
                // of any other kind would raise InvalidCastException here.
                PluginContainer<IModalUIPlugin> mc = new PluginContainer<IModalUIPlugin>((MarshalByRefObject)PluginObject);

                try
                {
                    // The container is disposed in the finally block whether OpenModal returns
                    // normally or throws.
                    mc.Plugin.OpenModal();
                }
                finally
                {
                    if (mc != null)
                    {
                        ((IDisposable)mc).Dispose();
                    }
                }
            }
            else
            {
                // Passing this as owner makes the message box modal to this window.
                MessageBox.Show(this, "Versand per Email fehlgeschlagen: Email-Plugin wurde nicht gefunden!", "Email Versand");
            }
        }

        /// <summary>
        /// Top of the printing chain. The window handle serves as owner for whatever PrintHandling
        /// shows, and HandlePrintJob is given as the per-job callback.
        /// </summary>
        protected virtual KitPrintJobResult PrintList(string PrintOwner, string DisplayName,
            PrintJob.Targets Target, PrintJob.Types ProjectType, DataSet Data)
        {
            try
            {
                // The cursor is restored in the finally block on both normal return and exception.
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                return PrintHandling.PrintList(this.Handle, PrintOwner, DisplayName, Target, ProjectType, Data, HandlePrintJob);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns null when SortedMainRows is null or empty, so callers must test the result
        /// before use. Otherwise DataBaseSearch builds the reduced set, with detail rows only when
        /// IncludeDetails is true.
        /// </summary>
        protected DataSet GetSortedFilteredDataSet(DataSet Source, DataRow[] SortedMainRows, bool IncludeDetails)
        {
            if (SortedMainRows != null && SortedMainRows.Length >= 1)
            {
                return DataBaseSearch.GetMinimizedDataSetForRows(SortedMainRows, Source, IncludeDetails);
            }
            else
            {
                return null;
            }
        }

        protected DataSet GetSortedFilteredDataSet(OKGrid DGV, DataRow[] SortedMainRows)
        {
            // The result holds exactly one table, taken from the grid's attached DataTable and the
            // given rows. No detail tables are added, unlike the other overload.
            DataSet CopyDataSet = new SimmoTech.Utils.Data.FastSerializableDataSet();
            DataTable Src = DataTableInBindingSourceTools.GetAttachedDataTable((OKBindingSource)DGV.DataSource);
            // SortedMainRows is passed on without a null or length check, unlike the other
            // overload.
            DataTable Target = Remoting.Data.DataSetHelpers.CloneAndCopy(Src, SortedMainRows);
            CopyDataSet.Tables.Add(Target);
            return CopyDataSet;
        }
        #endregion

        #region - Dialog´s

        /// <summary>
        /// Plain stored value with no side effects on set.
        /// </summary>
        protected string PrintOwner { get { return _PrintOwner; } set { _PrintOwner = value; } }

        /// <summary>
        /// Informiert den User über das Ergebnis eines Löschvorganges.
        /// </summary>
        protected void InformDeletionResult(bool DeletionResult)
        {
            // An empty string makes the failure message show no extra text.
            this.InformDeletionResult(DeletionResult, string.Empty);
        }

        /// <summary>
        /// Informiert den User über das Ergebnis eines Löschvorganges.
        ///  (Einschließlich einer Begründung bei Misserfolg)
        /// </summary>
        protected void InformDeletionResult(bool DeletionResult, string AdditionalInformationOnFailure)
        {
            string Message = string.Empty;

            // AdditionalInformationOnFailure must not be null, because Length is read directly.
            // When it is not empty, a blank line is put in front of it so it stands apart from the
            // main sentence.
            if (AdditionalInformationOnFailure.Length > 0)
                AdditionalInformationOnFailure = Environment.NewLine + Environment.NewLine + AdditionalInformationOnFailure;

            if (DeletionResult)
            {
                // The success branch ignores the additional text and returns right after the
                // information box.
                Message = string.Format("Der Löschvorgang war erfolgreich.");
                MessageBox.Show(Message, "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            else
            {
                // The format string uses only {1}, so the NewLine argument at {0} does not appear.
                // The text ends with the prefixed reason followed by a trailing space.
                Message = string.Format("Der Löschvorgang war nicht erfolgreich.{1} ",
                                        Environment.NewLine,
                                        AdditionalInformationOnFailure);
                MessageBox.Show(Message, "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Informiert den User um sich zu vergewissern, dass die selektierten Datensätze in der Datenbank gelöscht werden sollen.
        /// </summary>
        protected bool ConfirmDeletion(OKGrid DGV, bool WithNewRow)
        {
            // An empty additional text makes the confirmation show the question alone.
            return this.ConfirmDeletion(DGV, string.Empty, WithNewRow);
        }

        /// <summary>
        /// Informiert den User um sich zu vergewissern, dass die selektierten Datensätze in der Datenbank gelöscht werden sollen. 
        /// Zusätzliche Hinweise die angezeigt werden sollen können in 'AdditionalInformation' angegeben werden.
        /// </summary>
        protected bool ConfirmDeletion(OKGrid DGV, string AdditionalInformation, bool WithNewRow)
        {
            // This first count may include the new-row placeholder. It is corrected below, and in
            // WithNewRow mode it is recounted after cell selections are turned into row
            // selections.
            int RowsSelectedCount = DGV.Rows.GetRowCount(DataGridViewElementStates.Selected);

            // If the grid reports that its last selection change cannot be trusted, the user is
            // warned and false is returned before any selection is touched, so nothing is deleted.
            if (!DGV.LastSelectionChangedCanBeTrusted)
            {
                System.Windows.Forms.MessageBox.Show("Bitte wählen Sie die zu löschende(n) Zeile(n) erneut."
                        + Environment.NewLine + Environment.NewLine + "Die Auswahlüberprüfung hat Unstimmigkeiten ergeben."
                        + Environment.NewLine + "Es wird daher nichts gelöscht!", "Information zur Löschauswahl", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // WithNewRow is meant only for grids that show a new-row placeholder, because
            // NewRowIndex is -1 otherwise and is used here as an index. A selected placeholder is
            // deselected and taken out of the count.
            if (WithNewRow && (DGV.Rows.GetRowState(DGV.NewRowIndex) & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
            {
                RowsSelectedCount--;
                //Zeile deaktivieren...
                DGV.Rows[DGV.NewRowIndex].Selected = false;
            }

            string Message = string.Empty;
            // A blank line is put in front of the extra hint so it sits apart from the question.
            if (AdditionalInformation.Length > 0)
                AdditionalInformation = Environment.NewLine + Environment.NewLine + AdditionalInformation;

            if (WithNewRow)
            {
                // In WithNewRow mode a cell selection counts as well as a row selection. Every
                // selected cell whose row is not fully selected selects that row, except cells of
                // the new row, which are deselected. No selected cell at all returns false.
                int CellInSelection = DGV.GetCellCount(DataGridViewElementStates.Selected);
                if (CellInSelection > 0)
                {
                    DataGridViewCell[] TempCell = new DataGridViewCell[CellInSelection];
                    // The selection is copied to an array first, so the loop does not walk
                    // SelectedCells while it changes the selection.
                    DGV.SelectedCells.CopyTo(TempCell, 0);

                    foreach (DataGridViewCell cell in TempCell)
                    {
                        if ((DGV.Rows.GetRowState(cell.RowIndex) & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected)
                        {
                            if (cell.RowIndex != DGV.NewRowIndex)
                            {
                                DGV.Rows[cell.RowIndex].Selected = true;
                            }
                            else //deselect columns who o far selected New Row
                            {
                                cell.Selected = false;
                            }
                        }
                    }
                    // Recounts after the promotion. Cells selected in two different rows plus one
                    // cell in the new row give a count of 2.
                    RowsSelectedCount = DGV.Rows.GetRowCount(DataGridViewElementStates.Selected);

                }
                else
                    return false;
            }
            else
            {
                // Without WithNewRow, only whole selected rows count. None selected returns false
                // without a dialog.
                if (RowsSelectedCount <= 0)
                {
                    return false;
                }
            }

            if (RowsSelectedCount == 1)
            {
                // {0} is not used by this format. The hint, already prefixed, is appended at {1}.
                Message = string.Format("Soll der ausgewählte Datensatz wirklich gelöscht werden?{1}",
                Environment.NewLine, AdditionalInformation);
            }
            else
            {
                // The count goes into {1} and the hint into {2}. Three selected rows give "Sollen
                // die 3 ausgewählten Datensätze wirklich gelöscht werden?" followed by the hint.
                Message = string.Format("Sollen die {1} ausgewählten Datensätze wirklich gelöscht werden?{2}",
                                        Environment.NewLine, RowsSelectedCount, AdditionalInformation);
            }


            // The second button (No) is the default, so pressing Enter does not confirm. Only Yes
            // returns true.
            if (MessageBox.Show(Message, "Bestätigung", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region - PreSets

        /// <summary>
        /// Returns true when the grid has exactly one row, or exactly one selected row. Any other
        /// count, including zero selected, gives false.
        /// </summary>
        protected bool Preset_DeleteSingle(OKGrid DGV)
        {
            var RowCount = DGV.RowCount;
            if (RowCount == 1)
            {
                return true;
            }
            else
            {
                int RowsSelectedCount = DGV.Rows.GetRowCount(DataGridViewElementStates.Selected);
                if (RowsSelectedCount == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Returns false for a one-row grid, or when exactly one row or every row is selected. With
        /// 10 rows, 3 selected gives true, 1 or 10 gives false, and 0 gives true.
        /// </summary>
        protected bool Preset_PrintSelectedOnly(OKGrid DGV)
        {
            var RowCount = DGV.RowCount;
            if (RowCount == 1)
            {
                return false;
            }
            else
            {
                int RowsSelectedCount = DGV.Rows.GetRowCount(DataGridViewElementStates.Selected);
                if (RowsSelectedCount == 1 || RowsSelectedCount == RowCount)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Liefert die Datenzeilen der selektierten Zeilen, bzw. aller sichtbaren Zeilen, wenn ChooseAll gesetzt oder nichts selektiert ist.
        /// </summary>
        protected DataRow[] GetDataRowsToProceed(OKGrid DGV, bool ChooseAll)
        {
            // When ChooseAll is true, short-circuiting skips the assignment inside the condition,
            // so RowCount is set in the block instead. It is also set there when nothing is
            // selected, so the method falls back to all visible rows.
            DataGridViewElementStates ElementState = DataGridViewElementStates.Selected;
            DataGridViewRowCollection RowCollection = DGV.Rows;
            int RowCount;
            if (ChooseAll || (RowCount = RowCollection.GetRowCount(ElementState)) == 0)
            {
                ElementState = DataGridViewElementStates.Visible;
                RowCount = DGV.Rows.GetRowCount(ElementState);
            }

            // The array is sized from the same state flag that the loop below walks, so each slot
            // is filled exactly once.
            DataRow[] ResultRows = new DataRow[RowCount];

            OKBindingSource BS = DGV.DataSource;

            int RowIndex = 0;
            // GetFirstRow and GetNextRow return -1 once no further row has the state, which ends
            // the loop. Rows come out in grid display order.
            int CurrentDataGridViewRowIndex = RowCollection.GetFirstRow(ElementState);
            while (CurrentDataGridViewRowIndex > -1)
            {
                // The binding source maps each grid index to its underlying DataRow.
                ResultRows[RowIndex] = DataTableInBindingSourceTools.GetDataRow(BS, CurrentDataGridViewRowIndex);
                RowIndex++;
                CurrentDataGridViewRowIndex = RowCollection.GetNextRow(CurrentDataGridViewRowIndex, ElementState);
            }
            return ResultRows;
        }

        /// <summary>
        /// Liefert die Datenzeilen, die sowohl dem Filter der BindingSource als auch dem zusätzlichen Filter entsprechen.
        /// </summary>
        protected DataRow[] GetDataRowsToProceed(OKGrid DGV, string ExtraFilterExpression)
        {
            OKBindingSource BS = DGV.DataSource;

            // The grid's own filter is kept, and the extra expression is ANDed with it. With
            // Filter "Aktiv = 1" and extra "Ort = 'X'" the result is "(Aktiv = 1) AND (Ort =
            // 'X')". The parentheses keep an OR inside either part grouped.
            string BSDefaultFilterExpression = BS.Filter;
            string NewFilterExpression;
            //sowohl Filter auf Grid (BindingSource.Filter) als auch der andere Filter werden ANDed
            NewFilterExpression = string.IsNullOrEmpty(BSDefaultFilterExpression) ? string.Format("({0})", ExtraFilterExpression) : string.Format("({0}) AND ({1})", BSDefaultFilterExpression, ExtraFilterExpression);

            DataTable BaseTable = DataTableInBindingSourceTools.GetAttachedDataTable(BS);
            // The row last edited in the grid is committed first: Mono's grid leaves it in edit when the grid is left
            // (.NET commits it on row validation), and Select reads only the rows' current values.
            BS.EndEdit();
            // Reusing BS.Sort keeps the order the grid shows. CurrentRows leaves out deleted rows
            // and reads current values.
            return BaseTable.Select(NewFilterExpression, BS.Sort, DataViewRowState.CurrentRows);
        }




        #endregion

        #region - Hilfsklassen

        /// <summary>
        /// Private helper type that hides System.Drawing.Rectangle inside this class. It holds two
        /// corner points and compares by value.
        /// </summary>
        private class Rectangle
        {
            private Point UpLeft;
            private Point DownRight;

            public Rectangle()
            {
                // default(Point) is (0,0), so a new instance reports IsMinimnized as true.
                UpLeft = default(Point);
                DownRight = default(Point);
            }

            public Rectangle(int upLeftX, int upLeftY, int downRightX, int downRightY)
            {
                UpLeft = new Point(upLeftX, upLeftY);
                DownRight = new Point(downRightX, downRightY);
            }

            public void Values(int upLeftX, int upLeftY, int downRightX, int downRightY)
            {
                // Point is a struct, so the fields are changed in place without new Point values
                // being created.
                UpLeft.X = upLeftX;
                UpLeft.Y = upLeftY;
                DownRight.X = downRightX;
                DownRight.Y = downRightY;
            }

            public bool IsMinimnized()
            {
                // True only when all four coordinates are zero, as set by the parameterless
                // constructor or by Values(0, 0, 0, 0).
                if (UpLeft.X == 0 && UpLeft.Y == 0 && DownRight.X == 0 && DownRight.Y == 0)
                {
                    return true;
                }
                return false;
            }

            public override bool Equals(object obj)
            {
                // The exact runtime types must match, so a derived instance never equals a base
                // one.
                if (obj == null || GetType() != obj.GetType())
                {
                    return false;
                }
                Rectangle Other = (Rectangle)obj;
                return UpLeft.Equals(Other.UpLeft) && DownRight.Equals(Other.DownRight);
            }

            public override int GetHashCode()
            {
                // Combines the same two corners that Equals compares, so equal instances give
                // equal hash codes.
                return UpLeft.GetHashCode() ^ DownRight.GetHashCode();
            }
        }

        #endregion

        #region - Dicts
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no named member.
        /// </summary>
        protected enum CallType
        {
            /// <summary>
            /// Numbered explicitly, so the stored values do not depend on member order.
            /// </summary>
            NewWithSettings = 1,
            NewAsCopy = 2,
            Edit = 3
        }

        public enum CallType_PrintSend
        {
            /// <summary>
            /// Values 1 to 16 follow a pattern. Main before Detail, List before Distinct, and
            /// within each group plain print, then PDF, then Excel. The send entries follow at 13
            /// to 16.
            /// </summary>
            Print_Main_List = 1,
            Print_Main_ListAsPDF = 2,
            Print_Main_ListAsEXCEL = 3,
            Print_Detail_List = 4,
            Print_Detail_ListAsPDF = 5,
            Print_Detail_ListAsEXCEL = 6,
            Print_Main_Distinct = 7,
            Print_Main_DistinctAsPDF = 8,
            Print_Main_DistinctAsEXCEL = 9,
            Print_Detail_Distinct = 10,
            Print_Detail_DistinctAsPDF = 11,
            Print_Detail_DistinctAsEXCEL = 12,
            Send_Main_DistinctAsEMail = 13,
            Send_Detail_DistinctAsEMail = 14,
            Send_Main_DistinctAsFax = 15,
            Send_Detail_DistinctAsFax = 16,
            // Print and send calls the plugins offer besides the list and distinct prints.
            Default = 17,
            DefaultSenden = 18,
            Details = 19,
            DirectMail = 20,
            DirectPreview = 21,
            Directprint = 22,
            EXCEL = 23,
            Forum = 24,
            HTML = 25,
            JustPrevideContextMenu = 26,
            Mail = 27,
            OnlyMaskToActivePrinter = 28,
            OnlyMaskToExcel = 29,
            OnlyMaskToPDF = 30,
            PDF = 31,
            Preview = 32,
            Print = 33,
            PrintAsEXCEL = 34,
            PrintAsPDF = 35,
            PrintDistinctAsEXCEL = 36,
            PrintDistinctAsPDF = 37,
            Print_Detail_ArtikelAllePreise_List = 38,
            Print_Detail_ArtikelAllePreise_ListAsExcel = 39,
            Print_Detail_ArtikelAllePreise_ListAsPDF = 40,
            Print_EXCEL_New = 41,
            Print_Main_Eti148x105_MitLieferdaten = 42,
            Print_Main_Eti148x105_MitStammdaten = 43,
            Print_Main_Eti70x42_2_MitLieferdaten = 44,
            Print_Main_Eti70x42_2_MitStammdaten = 45,
            Print_Main_Eti70x50_8_MitLieferdaten = 46,
            Print_Main_Eti70x50_8_MitStammdaten = 47,
            Print_Main_SendAsEmail = 48,
            Print_Main_Stammdaten = 49,
            Print_Main_StammdatenAsEXCEL = 50,
            Print_Main_StammdatenAsEXCEL_JedesAufSeite = 51,
            Print_Main_StammdatenAsPDF = 52,
            Print_Main_StammdatenAsPDF_JedesAufSeite = 53,
            Print_Main_Stammdaten_JedesAufSeite = 54,
            Print_Main_Visitenkarten = 55,
            Print_New = 56,
            Print_PDF_New = 57,
            SaveAsEXCEL = 58,
            SaveAsPDF = 59,
            SendAsEMail = 60,
            SendAsFax = 61,
            SendPDFAsEMail = 62,
            ToPrintPreview = 63,
            ToPrinter = 64,
            Unknown = 65,
            _ostExport = 66,
            _ostExportGemahnte = 67,
            _ostExportKlaren = 68,
            _ostSend = 69,
            _ostSendGemahnte = 70,
            _ostSendKlaren = 71,
            _ostShow = 72,
            _ostShowGemahnte = 73,
            _ostShowKlaren = 74,
        }

        public enum CallMode
        {
            /// <summary>
            /// For the three New variants, NoResult is even and ResultingId is the next odd number.
            /// For example, TemplateNew_NoResult is 2 and TemplateNew_ResultingId is 3.
            /// </summary>
            EmptyNew_NoResult = 0,
            EmptyNew_ResultingId = 1,
            TemplateNew_NoResult = 2,
            TemplateNew_ResultingId = 3,
            FromExistingNew_NoResult = 4,
            FromExistingNew_ResultingId = 5,
            Edit_NoResult = 6, // => Edit
            Remoting_NoResult = 7, // Nach Erstellen einer Instanz durch Remoting
        }

        protected enum GridAppearance
        {
            /// <summary>
            /// No values are given, so members number from 0 to 5 in declaration order, and
            /// reordering them changes stored values.
            /// </summary>
            MasterReadOnly,
            MasterReadOnly_NoAutomaticLayout,
            MasterEditable,
            MasterEditable_NoAutomticLayout,
            DetailReadOnly,
            SettingsEditable

        }
        #endregion

        #region - Delegates

        /// <summary>
        /// All four delegates share the EventHandler signature but are distinct types, so one
        /// cannot be assigned to another without wrapping.
        /// </summary>
        public delegate void InitNewIdPDelegate(object sender, EventArgs e);
        public delegate void InitEditIdPDelegate(object sender, EventArgs e);
        public delegate void InitFromItselfIdPDelegate(object sender, EventArgs e);
        public delegate void InitSettingsIdPDelegate(object sender, EventArgs e);

        #endregion
    }
}
