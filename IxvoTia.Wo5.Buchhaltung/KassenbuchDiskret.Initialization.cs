/*
 * Builds and runs a cash-book editing window. Every constructor chains into the parameterless one,
 * which lays out the form, styles the grids and info fields, and wires the lookup searches and
 * change events; the richer constructors then store the record id, the callback and the presets.
 * Initialize switches between a reduced layout and a full layout with totals, applies an optional
 * start-date preset, and then calls the base Initialize. OnShown prepares the grid and dirty
 * tracking and defers binding an extras context menu, which is rebuilt on every opening to copy
 * rows or append them from the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Properties;
using static IxvoTia.OfficeKit.UserAccessRights;
using System.Data.Common;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using static IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo;
using System.Data;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.Plugin.Communication;

namespace IxvoTia.Wo5.Buchhaltung {
	public sealed partial class KassenbuchDiskret : Wo5MaskOnlyInputWindow {
		/// <summary>
		/// Copy of the base ConfigIdP, taken in Initialize; the value "Grundeinstellung" selects
		/// the layout without totals.
		/// </summary>
		private string Local_ConfigIdP = string.Empty;
		private ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();
		/// <summary>
		/// Stays DateTime.MinValue unless a StartDate preset or the internal constructor's
		/// StartDate argument sets it.
		/// </summary>
		private DateTime dNewStartDate = DateTime.MinValue;
		/// <summary>
		/// Menu part that is registered into the grid's context menu; ExtrasMenuShowing clears and
		/// refills its items on every opening.
		/// </summary>
		private KryptonContextMenuItems ExtrasMenu = new KryptonContextMenuItems();
		private bool? __firstGUIReadOnlyCall = null;
		private int RowForCalculationRefresh = -2;

		#region Events

		/// <summary>
		/// Every other constructor reaches this one through its chain, so the layout, styling and
		/// event wiring below run exactly once per instance.
		/// </summary>
		public KassenbuchDiskret() {
			SuspendLayout();
			InitializeComponent();
			// DPI scaling is set between SuspendLayout and ResumeLayout, so the layout is
			// recalculated only once.
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			ResumeLayout(false);
			base.WorkingDataSetUsesGeloeschtFlag = true;
			AttachContextInfos();
			SetGridLayout(DGVPositionen, GridAppearance.MasterEditable);

			// Cells enter edit mode on a keystroke or F2, rows are selected through their headers,
			// and per-row error icons are hidden.
			DGVPositionen.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
			DGVPositionen.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
			DGVPositionen.ShowRowErrors = false;

			SetGridLayout(DGVHistorie, GridAppearance.DetailReadOnly);
			DGVHistorie.NonSortableMode = true;

			GUIHelpers.SetInputControlInfoStyle(SummeAusgaben, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
			GUIHelpers.SetInputControlInfoStyle(SummeEinnahmen, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
			GUIHelpers.SetInputControlInfoStyle(SummeMWStAusgaben, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
			GUIHelpers.SetInputControlInfoStyle(SummeMWStEinnahmen, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
			GUIHelpers.SetInputControlInfoStyle(AktuellerBestand, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);

			this.BorderSearchHeaderBottom.StateCommon.Color1 = Wo5Colors.BorderColorAdminWindows;
			this.BorderSearchHeaderBottom.StateCommon.ColorStyle = PaletteColorStyle.Solid;
			this.BorderSearchFooterBottom.StateCommon.Color1 = Wo5Colors.BorderColorAdminWindows;
			this.BorderSearchFooterBottom.StateCommon.ColorStyle = PaletteColorStyle.Solid;

			PanelKopf.StateNormal.Color1 = Wo5Colors.HeaderFooterAdminColor;
			PanelKopf.StateNormal.ColorStyle = PaletteColorStyle.Solid;
			PanelFuss.StateNormal.Color1 = Wo5Colors.HeaderFooterAdminColor;
			PanelFuss.StateNormal.ColorStyle = PaletteColorStyle.Solid;

			SetLableForeColors();

			searchTrigger_VerwendungLookup.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(searchTrigger_VerwendungLookup_BeforeSearchCall);
			searchTrigger_MWStLookup.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(searchTrigger_MWStLookup_BeforeSearchCall);
			searchTrigger_KontoLookup.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(searchTrigger_KontoLookup_BeforeSearchCall);
			searchTrigger_VerwendungLookup.SearchResultDataAvailable += new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(searchTrigger_VerwendungLookup_SearchResultDataAvailable);
			searchTrigger_MWStLookup.SearchResultDataAvailable += new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(searchTrigger_MWStLookup_SearchResultDataAvailable);
			searchTrigger_KontoLookup.SearchResultDataAvailable += new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(searchTrigger_KontoLookup_SearchResultDataAvailable);
			Lookup_Verwendung.NewPluginID = "KIT.Settings.Kassenbuch_Verwendungszweck";
			Lookup_MWSt.NewPluginID = "KIT.Settings.Artikel_MWSt";
			Lookup_Konto.NewPluginID = "KIT.Settings.Kassenbuch_Konto";

			Lookup_Verwendung.Settings.DropDown_NewButtonText = "Neue Beschreibung...";
			Lookup_MWSt.Settings.DropDown_NewButtonText = "Neue MWSt...";
			Lookup_Konto.Settings.DropDown_NewButtonText = "Neues Konto...";

			DGVPositionen.CellEnter += new DataGridViewCellEventHandler(DGVPositionen_CellEnter);
			OkButtonPrintSplit.GotFocus += new EventHandler(OkButtonPrintSplit_GotFocus);
			BtnSortierung.Click += new EventHandler(BtnSortierung_Click);
			DatumStart.DateChanged += new EventHandler(DatumStart_DateChanged);
			BestandVormonat.ValueTextChanged += new EventHandler(BestandVormonat_ValueTextChanged);

			Beschreibung.MaxLength = 50;
		}

		private void BestandVormonat_ValueTextChanged(object sender, EventArgs e) {
			// Runs only once IsBLInitialized is set, so a value loaded during setup does not
			// trigger a calculation; BeginInvoke queues Calculate(-1) on the UI thread to run
			// after the current event finishes.
			if (IsBLInitialized) BeginInvoke(new Action<int>(Calculate), -1);
		}

		/// <summary>
		/// Chains through the two-argument constructor with a null template id, so CtorID ends up
		/// null.
		/// </summary>
		public KassenbuchDiskret(CallbackMessages<TypedTableTypedKey<TKassenBuch, int>> NewKassenBuchID_Callback)
			: this((TypedTableTypedKey<TKassenBuch, int>)null, NewKassenBuchID_Callback) {
		}

		/// <summary>
		/// The presets are only stored here and are read later by Initialize, where only the
		/// "StartDate" key has an effect.
		/// </summary>
		public KassenbuchDiskret(CallbackMessages<TypedTableTypedKey<TKassenBuch, int>> NewKassenBuchID_Callback,
			Dictionary<string, string> Presets)
			: this() {
			this.NewKassenBuchID_Callback = NewKassenBuchID_Callback;
			this.CtorPresets = Presets;
		}

		public KassenbuchDiskret(TypedTableTypedKey<TKassenBuch, int> ExistingID)
			: this(ExistingID, (CallbackMessages<TypedTableTypedKey<TKassenBuch, int>>)null) { }

		public KassenbuchDiskret(TypedTableTypedKey<TKassenBuch, int> TemplateID, CallbackMessages<TypedTableTypedKey<TKassenBuch, int>> NewKassenBuchID_Callback)
			: this(TemplateID, NewKassenBuchID_Callback, null) {
		}

		/// <summary>
		/// Remote entry point: it sets both config ids and IsRemote, then calls Initialize and
		/// OnLoad itself. Because IsRemote is true, OnShown returns at once. A StartDate given here
		/// is stored before Initialize runs; no presets are passed, so Initialize cannot overwrite
		/// it.
		/// </summary>
		internal KassenbuchDiskret(TypedTableTypedKey<TKassenBuch, int> TemplateID, TypedTableTypedKey<TPerson, int> PersonEigenID, PluginInitInfo PluginInitInfo, FrameworksGlobalObjects ObjectBag, DateTime? StartDate = null)
			: this(TemplateID, (CallbackMessages<TypedTableTypedKey<TKassenBuch, int>>)null) {
			this.CtorPersonEigenID = PersonEigenID;
			configIdP = "Bearbeiten";
			configIdF = "Aktuell";
			IsRemote = true;

			if (StartDate != null)
				dNewStartDate = StartDate.Value;

			Initialize(PluginInitInfo, ObjectBag);
			OnLoad(EventArgs.Empty);
		}

		public KassenbuchDiskret(TypedTableTypedKey<TKassenBuch, int> TemplateID, CallbackMessages<TypedTableTypedKey<TKassenBuch, int>> NewKassenBuchID_Callback,
			Dictionary<string, string> Presets)
			: this() {
			this.CtorID = TemplateID;
			this.NewKassenBuchID_Callback = NewKassenBuchID_Callback;
			this.CtorPresets = Presets;
		}

		protected override void OnContextInformation(object sender, OKInfoEventArgs e) {
			base.OnContextInformation(sender, e);
		}

		private void AttachContextInfos() {
		}

		/// <summary>
		/// Appends a separator and then a menu entry that runs CmdResetConfig_Execute after the
		/// base class has added its Aktionen entries.
		/// </summary>
		protected override void AfterLastAktionenItem() {
			base.AfterLastAktionenItem();
			AktionenMenu.DropDownItems.Add(CreateMenuSeparator("DefaultSep"));

			ToolStripMenuItem m = new ToolStripMenuItem("Tabellenansichten auf Grundeinstellungen setzen", null, CmdResetConfig_Execute);
			AktionenMenu.DropDownItems.Add(m);
		}

		protected override void Initialize() {
			// The lock helper is set up first, using the object bag's database manager cast to
			// DbManager.
			KassenBuchSperrHelper.Initialize((DbManager)ObjectBag.DataBaseManager);

			Local_ConfigIdP = base.ConfigIdP;
			// "Grundeinstellung" hides the start-date label, all five totals and their labels, and
			// shows the two Beschreibung option controls; any other config id does the reverse.
			if (Local_ConfigIdP == "Grundeinstellung") {
				LblDatumStart.Visible = false;
				SummeEinnahmenLbl.Visible = false;
				SummeAusgabenLbl.Visible = false;
				SummeMWStEinnahmenLbl.Visible = false;
				SummeMWStAusgabenLbl.Visible = false;
				AktuellerBestandLbl.Visible = false;
				SummeEinnahmen.Visible = false;
				SummeAusgaben.Visible = false;
				SummeMWStEinnahmen.Visible = false;
				SummeMWStAusgaben.Visible = false;
				AktuellerBestand.Visible = false;

				Beschreibung_OnlyBasic.Visible = true;
				Beschreibung_AdditionalValues.Visible = true;
			}
			else {
				SummeEinnahmenLbl.Visible = true;
				SummeAusgabenLbl.Visible = true;
				SummeMWStEinnahmenLbl.Visible = true;
				SummeMWStAusgabenLbl.Visible = true;
				AktuellerBestandLbl.Visible = true;
				SummeEinnahmen.Visible = true;
				SummeAusgaben.Visible = true;
				SummeMWStEinnahmen.Visible = true;
				SummeMWStAusgaben.Visible = true;
				AktuellerBestand.Visible = true;

				Beschreibung_OnlyBasic.Visible = false;
				Beschreibung_AdditionalValues.Visible = false;
			}

			// Only the "StartDate" key is recognised and other keys are ignored. An empty value
			// leaves dNewStartDate unchanged, and text that Convert.ToDateTime cannot parse
			// throws. For example, "01.03.2024" under a German culture sets the start date to 1
			// March 2024.
			if (CtorPresets != null) {
				foreach (KeyValuePair<string, string> item in CtorPresets) {
					switch (item.Key) {
						case "StartDate":
							if (!string.IsNullOrEmpty(item.Value))
								dNewStartDate = Convert.ToDateTime(item.Value);
							break;
					}
				}
			}

			// Called last, after the layout and the start date have been set.
			base.Initialize();
		}

		protected override void OnShown(EventArgs e) {
			// A remote instance skips all of the following, including base.OnShown.
			if (IsRemote) return;
			BtnSortierung_Click(null, EventArgs.Empty);
			FocusFirstNeededControl(String.Empty);

			foreach (DataGridViewColumn item in DGVPositionen.Columns)
				item.SortMode = DataGridViewColumnSortMode.NotSortable;

			// The dirty handlers are attached only after the sorting and focus steps above, and
			// IsDirty is then reset, so the window opens in a clean state.
			Beschreibung.TextChanged += new EventHandler(SetIsDirty);
			DGVPositionen.CurrentCellDirtyStateChanged += new EventHandler(SetIsDirty);
			IsDirty = false;

			base.OnShown(e);

			// Context-Menu binden
			BeginInvoke(new System.Threading.ThreadStart(InitExtraContextMenu));
		}

		/// <summary>
		/// Uses the first available menu name and the first menu access, so First() throws if none
		/// exist. Setting _ExtrasMenuEnabled last keeps ExtrasMenuShowing inert until the
		/// registration is complete.
		/// </summary>
		private void InitExtraContextMenu() {
			DGVPositionen.KitContextMenu.RegisterMenuPart(DGVPositionen.KitContextMenu.AvailableMenuNames.First(), ExtrasMenu);
			DGVPositionen.KitContextMenu.AvailableMenuAccesses[0].ContextMenuShowing += new EventHandler(ExtrasMenuShowing);
			this._ExtrasMenuEnabled = true;
		}

		private void ExtrasMenuShowing(object sender, EventArgs e) {
			if (!this._ExtrasMenuEnabled) return;
			// This local helper hides the CMCHelper field of the same name.
			ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();

			ExtrasMenu.Items.Clear();
			ExtrasMenu.Items.Add(CMCHelper.CreateMenuHeading("Kassenbucheinträge"));

			// Because the flag starts as true, no separator is added before either copy entry.
			// With a current row and a selection, the menu reads: heading, copy current row, copy
			// selected rows.
			bool SeparatorCreated = true;

			if (DGVPositionen.CurrentRow != null) {
				if (!SeparatorCreated) ExtrasMenu.Items.Add(CMCHelper.CreateSeparator());
				SeparatorCreated = true;
				ExtrasMenu.Items.Add(
					CMCHelper.CreateItem("aktuelle Zeile kopieren", null, ExtrasMenu_CopyRow));
			}

			if (DGVPositionen.Rows.GetRowCount(DataGridViewElementStates.Selected) > 0) {
				if (!SeparatorCreated) ExtrasMenu.Items.Add(CMCHelper.CreateSeparator());
				ExtrasMenu.Items.Add(
					CMCHelper.CreateItem("markierte Zeilen kopieren", null, ExtrasMenu_CopyRows));
			}

			// Offered only when the clipboard holds row data and the grid can be edited; this
			// entry always gets a separator in front of it.
			if (ClipboardHasRows && !DGVPositionen.ReadOnly) {
				ExtrasMenu.Items.Add(CMCHelper.CreateSeparator());

				ExtrasMenu.Items.Add(
					CMCHelper.CreateItem("am Ende anhängen", null, ExtrasMenu_Append));
			}
		}

		private void ExtrasMenu_CopyRow(object sender, EventArgs e) {
			// Open edits on the current row, whether it is new or existing, are committed first,
			// so the copied DataRow carries the values shown in the grid.
			DataRowView CurrentRowView = (DataRowView)((BindingSource)DGVPositionen.DataSource).Current;
			if (CurrentRowView.IsNew)
				CurrentRowView.EndEdit();// Dann fehlen die Eigenschaften
			if (CurrentRowView.IsEdit)
				CurrentRowView.EndEdit();

			DataRow CurrentRow = CurrentRowView.Row;
			// The single row is wrapped in a list so it goes through the same clipboard routine as
			// a multi-row copy.
			CopyRowsToClipBoard(new List<DataRow>(new DataRow[] { CurrentRow }));
		}

		private void ExtrasMenu_CopyRows(object sender, EventArgs e) {
			CopyRowsToClipBoard();
		}

		private void ExtrasMenu_Append(object sender, EventArgs e) {
			// NewRowIndex is the position of the grid's new-row placeholder, so the pasted rows
			// are inserted at the end.
			PasteRowsFromClipBoard(DGVPositionen.NewRowIndex);
		}

		#region ClipBoard

		public bool ClipboardHasRows {
			get {
				// Checks for the clipboard format whose name is the full type name of
				// ClipboardRowData; the paste menu entry depends on this.
				return Clipboard.ContainsData(typeof(ClipboardRowData).FullName);
			}
		}

		#endregion
		#endregion

		private KassenbuchDiskretSearchStates SearchConfig = new KassenbuchDiskretSearchStates();
		List<string> AddedColumnNames = new List<string>();
		StringBuilder sB = new StringBuilder();
	}
}
