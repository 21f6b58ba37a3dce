/*
 * Builds the document list's shared query pieces once per type and wires up each new window. The
 * static constructor first reads the table names and key columns from the typed tables, then
 * builds the fields, sort orders and period conditions from them. The `Between` helper makes
 * closed periods from two relative dates. The instance constructor lays out the form and creates
 * the print lock, the page map and the menu helper. It then subscribes the navigator, grid,
 * split-button and command events, and `CreateCMI_MasterPrint` rebuilds the print drop-down from
 * scratch on each call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Vorgang
{
    /// <summary>
    /// Construction of the document list: the table and column names, the conditions of the
    /// period preselections and the sortings of the detail sessions (static), and the window with
    /// its event wiring, the print lock and the helpers (instance).
    /// </summary>
    public sealed partial class VorgangVerwaltung
    {
        /// <summary>
        /// Separates the prefix of a creation id from its fragment ("KIT.VorgangDiskret.Bearbeiten+RechnungNetto").
        /// </summary>
        private const string PluginCallSeparationSign = "+";

        static VorgangVerwaltung()
        {
            // Each typed table is created only to read its `Name`, and these names must be set
            // first because every field built below refers to them.
            TableName_Vorgang = new TVorgang().Name;
            TableName_VorgangDetail = new TVorgangDetail().Name;
            TableName_VorgangHistorie = new TVorgangHistorie().Name;
            TableName_VorgangMahnung = new TVorgangMahnung().Name;
            TableName_VorgangMahnungDetail_FixedChoice = new TVorgangMahnungDetail_FixedChoice().Name;
            TableName_VorgangZuschlagAbzug = new TVorgangZuschlagAbzug().Name;

            // The key names come from the typed tables' `PrimaryKey`, so the conditions follow any
            // change there.
            Col_ColumnName_VorgangID = new TVorgang().PrimaryKey;
            Col_ColumnName_VorgangHistorieID = new TVorgangHistorie().PrimaryKey;
            // The `_ColumnName` aliases hold the same strings as the fields just set, so both
            // spellings name the same column.
            Col_VorgangID_ColumnName = Col_ColumnName_VorgangID;
            Col_VorgangHistorieID_ColumnName = Col_ColumnName_VorgangHistorieID;

            // Dunning history of one invoice: its dunning rows, oldest first.
            Datum = new FULLYQUALIFIEDFIELD<DateTime>(TableName_VorgangMahnung, FieldName_MahnungsDatum);
            // Rows that share a dunning date are ordered by this stage id, ascending, as the
            // second sort key.
            VorgangMahnungStufe_FixedChoiceID = new FULLYQUALIFIEDFIELD<int>(TableName_VorgangMahnung, FieldName_VorgangMahnungStufe_FixedChoiceID);
            // The `VorgangID` column name is taken from `TVorgang`'s key and qualified with the
            // dunning table, so it points at the dunning table's copy of that column.
            VorgangIDDetail = new FULLYQUALIFIEDFIELD<int>(TableName_VorgangMahnung, Col_VorgangID_ColumnName);
            // Example: two dunning rows on the same date with stage ids 2 and 1 come out as 1,
            // then 2.
            MahnungEinerRechnungSorting = new SORT(new ASC<DateTime>(Datum), new ASC<int>(VorgangMahnungStufe_FixedChoiceID));

            // Surcharges and deductions by amount of one invoice, in position order.
            VorgangDetail_PositionIntern = new FULLYQUALIFIEDFIELD<string>(TableName_VorgangDetail, FieldName_PositionIntern);
            // The column name is the same as in `VorgangIDDetail`, but qualified with the detail
            // table instead of the dunning table.
            VorgangIDDetail1 = new FULLYQUALIFIEDFIELD<int>(TableName_VorgangDetail, Col_VorgangID_ColumnName);
            VorgangDetailTyp_FixedChoiceID = new FULLYQUALIFIEDFIELD<int>(TableName_VorgangDetail, Col_VorgangDetailTyp_FixedChoiceIDColumnName);
            // The only sort key is typed as a string, so the order follows string comparison, not
            // numeric position values.
            AbZuBetragsmaessigVorRBEinerRechnungSorting = new SORT(new ASC<string>(VorgangDetail_PositionIntern));

            // Period preselections of the documents (document date) ...
            TouchDateVorgaenge = new FULLYQUALIFIEDFIELD<DateTime>(TableName_Vorgang, "[Datum]");
            // The open-ended periods set only a lower bound, so a document dated after today still
            // matches.
            LastSevenDaysVorgaenge = new MOREOREQUAL<DateTime>(TouchDateVorgaenge, DTI.LastSevenDays);
            Last12MonthVorgaenge = new MOREOREQUAL<DateTime>(TouchDateVorgaenge, DTI.Last12Month);
            Last24MonthVorgaenge = new MOREOREQUAL<DateTime>(TouchDateVorgaenge, DTI.Last24Month);
            Last36MonthVorgaenge = new MOREOREQUAL<DateTime>(TouchDateVorgaenge, DTI.Last36Month);
            ThisMonthVorgaenge = new MOREOREQUAL<DateTime>(TouchDateVorgaenge, DTI.ThisMonth);
            // Last month uses this month's start as its exclusive end, so a document dated on the
            // 1st of this month falls under `ThisMonth`, not `LastMonth`.
            LastMonthVorgaenge = Between(TouchDateVorgaenge, DTI.LastMonth, DTI.ThisMonth);
            ThisQuarterYearVorgaenge = new MOREOREQUAL<DateTime>(TouchDateVorgaenge, DTI.ThisQuarterYear);
            ThisHalfYearVorgaenge = new MOREOREQUAL<DateTime>(TouchDateVorgaenge, DTI.ThisHalfYear);
            ThisYearVorgaenge = new MOREOREQUAL<DateTime>(TouchDateVorgaenge, DTI.ThisYear);
            // Like `LastMonthVorgaenge`, the upper bound is the start of this year and is
            // excluded.
            LastYearVorgaenge = Between(TouchDateVorgaenge, DTI.LastYear, DTI.ThisYear);
            // A strict `LESS` against last year's start means this period and `LastYearVorgaenge`
            // never overlap.
            BeforeLastYearVorgaenge = new LESS<DateTime>(TouchDateVorgaenge, DTI.LastYear);
            ZaehlerVorgaenge = new FULLYQUALIFIEDFIELD<int>(TableName_Vorgang, Col_ColumnName_VorgangID);
            // Compares the primary key with the literal -1, so it matches only rows whose key is
            // -1.
            NoVorgaenge = new EQUAL<int>(ZaehlerVorgaenge, new LITERAL<int>(-1));

            // ... and of the histories (history date).
            TouchDateHistorie = new FULLYQUALIFIEDFIELD<DateTime>(TableName_VorgangHistorie, "[Datum]");
            // The same set of periods again, but on the history table's own `[Datum]`, so history
            // preselections do not depend on document dates.
            LastSevenDaysHistorie = new MOREOREQUAL<DateTime>(TouchDateHistorie, DTI.LastSevenDays);
            Last12MonthHistorie = new MOREOREQUAL<DateTime>(TouchDateHistorie, DTI.Last12Month);
            Last24MonthHistorie = new MOREOREQUAL<DateTime>(TouchDateHistorie, DTI.Last24Month);
            Last36MonthHistorie = new MOREOREQUAL<DateTime>(TouchDateHistorie, DTI.Last36Month);
            ThisMonthHistorie = new MOREOREQUAL<DateTime>(TouchDateHistorie, DTI.ThisMonth);
            LastMonthHistorie = Between(TouchDateHistorie, DTI.LastMonth, DTI.ThisMonth);
            ThisQuarterYearHistorie = new MOREOREQUAL<DateTime>(TouchDateHistorie, DTI.ThisQuarterYear);
            ThisHalfYearHistorie = new MOREOREQUAL<DateTime>(TouchDateHistorie, DTI.ThisHalfYear);
            ThisYearHistorie = new MOREOREQUAL<DateTime>(TouchDateHistorie, DTI.ThisYear);
            LastYearHistorie = Between(TouchDateHistorie, DTI.LastYear, DTI.ThisYear);
            BeforeLastYearHistorie = new LESS<DateTime>(TouchDateHistorie, DTI.LastYear);
            ZaehlerHistorie = new FULLYQUALIFIEDFIELD<int>(TableName_VorgangHistorie, Col_ColumnName_VorgangHistorieID);
            // Compares the history key with -1, the same way `NoVorgaenge` does for documents.
            NoHistorie = new EQUAL<int>(ZaehlerHistorie, new LITERAL<int>(-1));
        }

        /// <summary>
        /// Half-open range [From, To).
        /// </summary>
        private static SqlConditionObject<bool> Between(FULLYQUALIFIEDFIELD<DateTime> Field, RELATIVEDATELITERAL From, RELATIVEDATELITERAL To)
        {
            // Both parts must hold. For `LastMonth` the range runs from the start of last month
            // (inclusive) to the start of this month (exclusive).
            return new ALL(new SqlConditionObjectArray<bool>(new SqlConditionObject<bool>[] {
                new MOREOREQUAL<DateTime>(Field, From),
                new LESS<DateTime>(Field, To) }));
        }

        public VorgangVerwaltung()
            : base()
        {
            // Layout stays suspended while the designer controls are created and DPI scaling is
            // set. `ResumeLayout(false)` then resumes without forcing an immediate layout pass.
            SuspendLayout();
            InitializeComponent();
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ResumeLayout(false);
            // the document list fills Panel1 above the footer, the history list all of it, the dunning grid its page
            AdjustLayout();
            // Only the history grid is set up here, with a read-only master appearance.
            SetGridLayout(DGVMainHistory, GridAppearance.MasterReadOnly);
            AdjustLayout_PageDetailMahnungsablauf();

            // A dedicated object for `lock` statements around printing.
            PrintLock = new object();
            // Starts empty. `AdjustPageContents_PostShown` looks master page names up here, and a
            // page with no entry only resumes the detail selection.
            PageKeyToActualDetailPage = new Dictionary<string, KryptonPage>();
            // The mouse-down handlers pass this helper by `ref` to `CreateBezugAufContextMenu`, so
            // the field may be replaced there.
            CMCHelper = new ContextMenuCreationHelper();

            ((KryptonNavigator)OkNavigatorContent).Selecting += OkNavigatorContent_Selecting;
            ((KryptonNavigator)OkNavigatorContent).Deselecting += OkNavigatorContent_Deselecting;
            ((KryptonNavigator)OkNavigatorContent).SelectedPageChanged += OkNavigatorContent_SelectedPageChanged;
            ((KryptonNavigator)OkNavigatorDetail).Selected += OkNavigatorDetail_Selected;

            // Right-click menus are attached to the main and detail document grids only; the
            // history grid gets no `MouseDown` handler.
            DGVMainVorgaenge.MouseDown += DGVMainVorgaenge_MouseDown;
            // Both master grids share one double-click handler and one key handler.
            DGVMainVorgaenge.CellDoubleClick += DGVMainXXX_CellDoubleClick;
            DGVMainVorgaenge.KeyDown += DGVMain_KeyDown;
            DGVMainHistory.CellDoubleClick += DGVMainXXX_CellDoubleClick;
            DGVMainHistory.KeyDown += DGVMain_KeyDown;
            DGVDetailVorgaenge.MouseDown += DGVDetailVorgaenge_MouseDown;
            DGVDetailVorgaenge.CellDoubleClick += DGVDetailVorgaenge_CellDoubleClick;
            DGVDetailVorgaenge.KeyDown += DGVDetailVorgaenge_KeyDown;

            // The net and gross split buttons share the same focus and drop-down handlers.
            OkButtonNewSplit.GotFocus += OkButtonNewSplit_GotFocus;
            OkButtonNewSplit.DropDown += OkButtonNewSplit_DropDown;
            OkButtonNewBruttoSplit.GotFocus += OkButtonNewSplit_GotFocus;
            OkButtonNewBruttoSplit.DropDown += OkButtonNewSplit_DropDown;
            OkButtonPrintSplit.GotFocus += OkButtonPrintSplit_GotFocus;
            OkButtonPrintSplit.DropDown += OkButtonPrintSplit_DropDown;

            // The detail-page commands each get their own handler.
            CmdNewDetail.Execute += CmdNewDetail_Execute;
            CmdEditDetail.Execute += CmdEditDetail_Execute;
            CmdDeleteDetail.Execute += CmdDeleteDetail_Execute;
            CmdPrintDetail.Execute += CmdPrintDetail_Execute;
        }

        /// <summary>
        /// Puts the window title back to the plug-in's main title (a detail page may have changed it).
        /// </summary>
        private void ResetTitle()
        {
            this.Text = MainTitle;
        }

        /// <summary>
        /// The print menu of the master list: the list itself (Prepare_PrintJob) or the selected
        /// documents one by one (Print_Distinct), to printer, PDF or mail.
        /// </summary>
        private void CreateCMI_MasterPrint()
        {
            // Clearing first means repeated calls replace the two groups instead of adding
            // duplicates.
            OkButtonPrintSplit.KitContextMenuItems.Items.Clear();

            KryptonContextMenuItems list = new KryptonContextMenuItems();
            list.Items.Add(CMCHelper.CreateMenuHeading("Liste"));
            // All three list items share `CmdPrint_Execute`. They differ only in the call type
            // passed with them: show, export or send.
            list.Items.Add(CMCHelper.CreateItem("drucken", Properties.Resources.Print_16, Wo5MainWindow.CallType_PrintSend._ostShow, new EventHandler(CmdPrint_Execute)));
            list.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Properties.Resources.Pdf_16, Wo5MainWindow.CallType_PrintSend._ostExport, new EventHandler(CmdPrint_Execute)));
            list.Items.Add(CMCHelper.CreateItem("als EMail senden", Properties.Resources.SendMail_16, Wo5MainWindow.CallType_PrintSend._ostSend, new EventHandler(CmdPrint_Execute)));
            OkButtonPrintSplit.KitContextMenuItems.Items.Add(list);

            KryptonContextMenuItems single = new KryptonContextMenuItems();
            single.Items.Add(CMCHelper.CreateMenuHeading("Vorgang"));
            // The single-document items route through `PrintMasterDistinct` instead of the list
            // print handler.
            single.Items.Add(CMCHelper.CreateItem("drucken", Properties.Resources.Print_16, Wo5MainWindow.CallType_PrintSend._ostShow, new EventHandler(PrintMasterDistinct)));
            single.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Properties.Resources.Pdf_16, Wo5MainWindow.CallType_PrintSend._ostExport, new EventHandler(PrintMasterDistinct)));
            // The single-document mail entry carries `_ostSendKlaren`, while the list's mail entry
            // uses `_ostSend`.
            single.Items.Add(CMCHelper.CreateItem("als EMail senden", Properties.Resources.SendMail_16, Wo5MainWindow.CallType_PrintSend._ostSendKlaren, new EventHandler(PrintMasterDistinct)));
            OkButtonPrintSplit.KitContextMenuItems.Items.Add(single);
        }
    }
}
