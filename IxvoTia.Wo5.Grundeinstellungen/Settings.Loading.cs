/*
 * Loads and configures a settings window whose behaviour depends on ConfigId.
 * HandleConfigIdFsOnInitialization builds CallID from company, plugin and ConfigId and sets up
 * layout and grid per ConfigId. InitializeNavigation picks the buttons in the button bar. OnLoad
 * fills the category list from TSettingsMapping, selects the category whose CallID matches, shows
 * its name as the detail heading and loads its details. If a typed primary key was passed in,
 * OnLoad also selects the matching detail row. OnLoad relies on the CallID value that the
 * initialization step sets.
 */
using IxvoTia.Wo5.GUITools;
namespace IxvoTia.Wo5.Grundeinstellungen
{
	using System;
	using System.CodeDom.Compiler;
	using System.Data;
	using System.Windows.Forms;
	
	using IxvoTia.OfficeKit.Data;
	using IxvoTia.Wo5.Constants;
	using IxvoTia.OfficeKit.Plugin;
	using IxvoTia.Wo5.GUITools;
	using IxvoTia.OfficeKit.GUIBase.BaseForms;
	
	using IxvoTia.OfficeKit.DataBase.DataTableTyping;
	using static IxvoTia.OfficeKit.UserAccessRights;

	public sealed partial class Settings : Wo5MaskOnlyInputWindow
	{
		#region OnLoad 
		/// <summary>
		/// Runs the base load first, then selects the category and, if possible, a detail row.
		/// Nothing happens beyond the base load when the category query returned no rows.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
		    base.OnLoad(e);

		    // -1 means "no row to preselect"; only a value above zero leads to a row selection
		    // below.
		    var CallIDPrimaryKeyValue = -1;
		    var CallIDPrimaryKeyName = string.Empty;

            initialize_KategorieList();

            if (ListKategorie.Items.Count > 0)
            {
                if (CallingPrimaryKey != null)
                {
                    // Compares exact runtime types, so only these closed TypedTableTypedKey<…,
                    // int> types match; for any other type the key column name stays empty.
                    var type = CallingPrimaryKey.GetType();

                    // Each branch maps the key's table type to that table's primary key column
                    // name, which the CurrentRowSelector below uses to find the row.
                    if (type == typeof(TypedTableTypedKey<TVorgangVersandArt_FixedChoice, int>))
                    {
                        CallIDPrimaryKeyName = new TVorgangVersandArt_FixedChoice().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TVorgangBestellArt_FixedChoice, int>))
                    {
                        CallIDPrimaryKeyName = new TVorgangBestellArt_FixedChoice().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TVorgangZahlungsArt_FixedChoice, int>))
                    {
                        CallIDPrimaryKeyName = new TVorgangZahlungsArt_FixedChoice().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TVorgangKopfText_LookUp, int>))
                    {
                        CallIDPrimaryKeyName = new TVorgangKopfText_LookUp().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TVorgangFussText_LookUp, int>))
                    {
                        CallIDPrimaryKeyName = new TVorgangFussText_LookUp().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TVorgangZahlungsZiel_Choice, int>))
                    {
                        CallIDPrimaryKeyName = new TVorgangZahlungsZiel_Choice().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TVorgangSkonto_Choice, int>))
                    {
                        CallIDPrimaryKeyName = new TVorgangSkonto_Choice().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TVorgangZuschlagAbzugArt_LookUp, int>))
                    {
                        CallIDPrimaryKeyName = new TVorgangZuschlagAbzugArt_LookUp().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TVorgangEingangKonto_FixedChoice, int>))
                    {
                        CallIDPrimaryKeyName = new TVorgangEingangKonto_FixedChoice().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TVorgangEingangGegenstand_LookUp, int>))
                    {
                        CallIDPrimaryKeyName = new TVorgangEingangGegenstand_LookUp().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TArtikelMWSt_FixedChoice, int>))
                    {
                        CallIDPrimaryKeyName = new TArtikelMWSt_FixedChoice().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TArtikelGruppe_FixedChoice, int>))
                    {
                        CallIDPrimaryKeyName = new TArtikelGruppe_FixedChoice().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TArtikelEinheit_FixedChoice, int>))
                    {
                        CallIDPrimaryKeyName = new TArtikelEinheit_FixedChoice().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TLagerOrt_FixedChoice, int>))
                    {
                        CallIDPrimaryKeyName = new TLagerOrt_FixedChoice().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TPersonGruppe_FixedChoice, int>))
                    {
                        CallIDPrimaryKeyName = new TPersonGruppe_FixedChoice().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TPersonAnrede_LookUp, int>))
                    {
                        CallIDPrimaryKeyName = new TPersonAnrede_LookUp().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TPersonTitel_LookUp, int>))
                    {
                        CallIDPrimaryKeyName = new TPersonTitel_LookUp().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TPersonLand_LookUp, int>))
                    {
                        CallIDPrimaryKeyName = new TPersonLand_LookUp().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TKassenBuchVerwendung_LookUp, int>))
                    {
                        CallIDPrimaryKeyName = new TKassenBuchVerwendung_LookUp().PrimaryKey;
                    }
                    else if (type == typeof(TypedTableTypedKey<TKassenBuchKonto_LookUp, int>))
                    {
                        CallIDPrimaryKeyName = new TKassenBuchKonto_LookUp().PrimaryKey;
                    }

                    // Key must hold a boxed int, otherwise this cast throws InvalidCastException;
                    // it is read even when no type branch matched.
                    CallIDPrimaryKeyValue = (int) CallingPrimaryKey.Key;

                    // A key value of 1 is treated like no key: it becomes -1, so no detail row is
                    // preselected.
                    if (CallIDPrimaryKeyValue == 1)
                    {
                        CallIDPrimaryKeyValue = -1;
                    }
                }

                // Falls back to index 0, the first category, when no row's CallID equals this
                // window's CallID.
                ListKategorie.SelectedIndex = GetListIndexFromCallID(CallID);

                // The heading is the GUI name column of the selected category row.
                HGpDetail.ValuesPrimary.Heading = ((DataRowView)ListKategorie.Items[ListKategorie.SelectedIndex]).Row[ColName_GUI].ToString();

                load_Details();

                // Both conditions are needed: a real key (e.g. 7, not -1) and a non-empty grid,
                // otherwise the selector is not created.
                if (CallIDPrimaryKeyValue > 0 && DGV_Details.RowCount > 0)
                {
                    // Looks up the row by the column name chosen above, e.g. the primary key
                    // column of TArtikelEinheit_FixedChoice, and makes it current.
                    var cr = new GUITools.DataTableInBindingSourceTools.CurrentRowSelector(DGV_Details, CallIDPrimaryKeyName);
                    cr.SelectCurrentRowByKey(CallIDPrimaryKeyValue);
                }
            }
        }
		#endregion

		#region Eigene Prozeduren

		#region Kategorieliste

		/// <summary>
		/// For the listed ConfigIds the query returns every mapping row. For any other ConfigId it
		/// returns only rows with SettingsEditorTyp_FixedChoiceID = 1. Either way the rows are
		/// sorted by GUI name.
		/// </summary>
		private void initialize_KategorieList()
		{
			var sql = string.Empty;
			switch (ConfigId)
			{
				case "Artikel_Preisgruppen":
				case "Vorgang_Vorgangsnummern":
				case "Vorgang_Typ":
				case "Vorgang_Waehrung":
				case "Vorgang_ZuschlagAbzugVRB":
				case "Vorgang_ZuschlagAbzugNRB":
				case "Person_Kundennummern":
				case "Netzwerk":
				case "Sucheinstellungen":
					sql =
						@"SELECT TSettingsMapping.CallID, TSettingsMapping.SettingsEditorTyp_FixedChoiceID, TSettingsMapping.DataSetKey_Name, TSettingsMapping.GUI_Name, TSettingsMapping.Table_Name, TSettingsMapping.SortField_Name, TSettingsMapping.Config_Name FROM TSettingsMapping ORDER BY TSettingsMapping.GUI_Name;";
                    break;
				default:
					sql = @"SELECT TSettingsMapping.CallID, TSettingsMapping.SettingsEditorTyp_FixedChoiceID, TSettingsMapping.DataSetKey_Name, TSettingsMapping.GUI_Name, TSettingsMapping.Table_Name, TSettingsMapping.SortField_Name, TSettingsMapping.Config_Name " +
						  @"FROM TSettingsMapping " +
						  @"WHERE SettingsEditorTyp_FixedChoiceID = " + 1 +
						  @" ORDER BY TSettingsMapping.GUI_Name;";
					break;
			}

			// The database access is created only once and reused on later calls.
			if (dbAH == null)
			{ dbAH = DbManager.CreateMainDbAccess("Sttgs_Ktgs"); }

			var dt = new DataTable("Kategorie");

            dbAH.FillTable(dt, sql);
            
            // With an empty result the list gets no data source, so Items.Count stays 0 and OnLoad
            // skips selection and detail loading.
            if (dt.Rows.Count > 0)
			{
				ListKategorie.DataSource = dt;
				ListKategorie.DisplayMember = ColName_GUI;
			}

			// The handler is attached after the data source is bound, so binding the list does not
			// fire it during setup.
			ListKategorie.SelectedValueChanged += ListKategorie_SelectedValueChanged;
		}

		/// <summary>
		/// Keeps heading and detail grid in step with the chosen category whenever the selection
		/// changes.
		/// </summary>
		private void ListKategorie_SelectedValueChanged(object sender, EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected; indexing Items with it would throw.
			if (ListKategorie.SelectedIndex != -1)
			{
				HGpDetail.ValuesPrimary.Heading = ((DataRowView)ListKategorie.Items[ListKategorie.SelectedIndex]).Row[ColName_GUI].ToString();
				load_Details();
			}
		}

		/// <summary>
		/// Scans the list in order and returns the first index whose CallID column equals the given
		/// CallID, e.g. "X.Y.Vorgang_Typ". It returns 0 when nothing matches or the list is empty.
		/// The comparison uses string.CompareTo, which is culture-sensitive.
		/// </summary>
		private int GetListIndexFromCallID(string CallID)
		{
			for (var i = 0; i < ListKategorie.Items.Count; i++)
			{
				if (((DataRowView)ListKategorie.Items[i]).Row[ColName_CallID].ToString().CompareTo(CallID) == 0)
				{
				  return i;
				}
			}

			return 0;
		}

		#endregion

		#region Navigation 

		/// <summary>
		/// "Grundeinstellung+Alle" shows only a close button and the top button bar.
		/// "Vorgang_Waehrung" shows OK, Cancel and a third button, and switches the grid to virtual
		/// mode. The listed special configs show OK and Cancel. The default also relabels OK and
		/// Cancel and shows the top bar. Tab indexes follow the button order in each array.
		/// </summary>
		protected override void InitializeNavigation()
		{
			switch (ConfigId)
			{
				case  "Grundeinstellung+Alle":
					InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonClose });
					OkButtonClose.TabIndex = 0;
                    BE_ButtonBar_Top.Visible = true;
					break;

				case "Vorgang_Waehrung":
					DGV_Details.VirtualMode = true;
					InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonOK, OkButtonCancel, OkBtnSetEigenAsStandard });
					OkButtonOK.TabIndex = 0;
					OkButtonCancel.TabIndex = 1;
					OkBtnSetEigenAsStandard.TabIndex = 2;
					break;

				case "Person_Kundennummern":
				case "Netzwerk":
				case "Sucheinstellungen":
				case "Vorgang_Vorgangsnummern":
				case "Vorgang_Typ":
				case "Artikel_Preisgruppen":
					InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonOK, OkButtonCancel });
					OkButtonOK.TabIndex = 0;
					OkButtonCancel.TabIndex = 1;
					break;
				default:
					InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonOK, OkButtonCancel });
					OkButtonOK.TabIndex = 0;
					OkButtonCancel.TabIndex = 1;
					// For the default case the OK command loses its small image and is relabelled,
					// together with Cancel.
					CmdOk.ImageSmall = null;
					CmdOk.Text = "Übernehmen";
					CmdCancel.Text = "Abbrechen";
                    BE_ButtonBar_Top.Visible = true;
					break;
			}
		}
        #endregion

		#region KomponentenInit ConfigId
		/// <summary>
		/// Calls the base initialization first, then sets CallID, then configures layout and grid
		/// for the current ConfigId.
		/// </summary>
		protected override void HandleConfigIdFsOnInitialization()
		{
			base.HandleConfigIdFsOnInitialization();
			// Example: CompanyId "X", PluginId "Y" and ConfigId "Vorgang_Typ" give
			// "X.Y.Vorgang_Typ", the value matched against the CallID column in
			// GetListIndexFromCallID.
			CallID = string.Format(@"{0}.{1}.{2}", PluginInit.CompanyId, PluginInit.PluginId, ConfigId);
			switch (ConfigId)
			{
				// The overview configuration uses a read-only grid with single-row selection,
				// tooltips, double-click and key handlers, and focuses the category list if it can
				// take focus.
				case "Grundeinstellung+Alle":
					AdjustLayout_Auswahlbox();
					SetGridLayout(DGV_Details, Wo5MainWindow.GridAppearance.MasterReadOnly);
					DGV_Details.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
					DGV_Details.MultiSelect = false;
					
					DGV_Details.ShowCellToolTips = true;
					DGV_Details.CellDoubleClick += DGV_Details_CellDoubleClick;
					((Control)DGV_Details).KeyDown += DGV_Details_KeyDown;

					if (ListKategorie.CanFocus) { ListKategorie.Focus(); }
				break;

				// The special editors use the editable grid layout with single-row selection.
				case "Vorgang_Typ":
					AdjustLayout_Spezial(ConfigId);
					SetGridLayout(DGV_Details, Wo5MainWindow.GridAppearance.SettingsEditable);
					DGV_Details.MultiSelect = false;
					DGV_Details.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
					break;

				case "Artikel_Preisgruppen":
					AdjustLayout_Spezial(ConfigId);
					SetGridLayout(DGV_Details, Wo5MainWindow.GridAppearance.SettingsEditable);
					DGV_Details.MultiSelect = false;
					DGV_Details.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;

					break;

				case "Vorgang_Vorgangsnummern":
					AdjustLayout_Spezial(ConfigId);
					SetGridLayout(DGV_Details, Wo5MainWindow.GridAppearance.SettingsEditable);
					DGV_Details.MultiSelect = false;
					DGV_Details.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
					// The number editors also react to changes of the current cell.
					DGV_Details.CurrentCellChanged += DGV_Details_CurrentCellChanged;
					break;

				case "Person_Kundennummern":
					AdjustLayout_Spezial(ConfigId);
					SetGridLayout(DGV_Details, Wo5MainWindow.GridAppearance.SettingsEditable);
					DGV_Details.MultiSelect = false;
					DGV_Details.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
                    DGV_Details.CurrentCellChanged += DGV_Details_CurrentCellChanged;
			break;

				// These configurations hide the detail grid entirely.
				case "Netzwerk": 
					AdjustLayout_Spezial(ConfigId);
					DGV_Details.Visible = false;
					break;
				case "Sucheinstellungen":
					AdjustLayout_Spezial(ConfigId);
					DGV_Details.Visible = false;
					break;
				case "Vorgang_Waehrung":
					AdjustLayout_Spezial(ConfigId);
					SetGridLayout(DGV_Details, Wo5MainWindow.GridAppearance.SettingsEditable);
					DGV_Details.MultiSelect = false;
					DGV_Details.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
					break;

				// Any other ConfigId uses the standard layout with a read-only grid and opens
				// entries by double-click; it sets no selection mode here.
				default:
					AdjustLayout_Standard();
					SetGridLayout(DGV_Details, Wo5MainWindow.GridAppearance.MasterReadOnly);
					DGV_Details.MultiSelect = false;
					DGV_Details.CellDoubleClick += DGV_Details_CellDoubleClick;
				break;
			}
            // Applies to every configuration, including those where the grid was hidden above.
            DGV_Details.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            DGV_Details.Dock = DockStyle.Fill;
        }
        #endregion
        #endregion
	}
}
