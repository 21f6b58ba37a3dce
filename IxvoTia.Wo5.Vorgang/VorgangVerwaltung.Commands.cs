/*
 * Handles the commands of the Vorgang management window: creating, copying and editing Vorgang
 * records from the main grid, opening history entries, adding further Vorgang records to a history
 * through a context menu on the detail grid, editing detail rows and deleting main-grid rows. Each
 * plugin call is identified by a string built with CreationIdFormat from a plugin ID, an action
 * name, "+" and a config-ID fragment taken from the Vorgang type or the page. After a plugin
 * returns with a positive ID, the history and detail data are reloaded, and CurrentRowSelector
 * instances select the affected rows again by key. Deletion runs while holding InsideDbUpdateLock,
 * with InsideDbUpdate naming the data set being changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using IxvoTia.Wo5.Constants;

using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.UserAccessRights;

namespace IxvoTia.Wo5.Vorgang
{
	public sealed partial class VorgangVerwaltung : Wo5MasterDetailFiltered
	{
		#region ReDefined Base Event

		#region  CmdNewEditRemote_FromGrid

		/// <summary>
		/// Only OKCommand senders are handled; any other sender does nothing. Outside the Historie
		/// page a Vorgang type and fragment are worked out first. On the Historie page sFragment
		/// stays empty, and only the plain edit command goes to the history plugin, while split and
		/// copy still take their own branches.
		/// </summary>
		protected override void CmdNewEditRemote_FromGrid(object sender, EventArgs e)
		{
			if (sender is GUITools.OKCommand)
			{
				int iOriginalVorgangTypID = -1;
				string mainPageName = ((Control) OkNavigatorContent.SelectedPage).Name;

				string sSenderID = string.Empty;
				string sFragment = string.Empty;

				if (mainPageName != "Historie")
				{
					// With rows present, the current row's fixed-choice type is used instead of
					// the page, so a copy or edit follows the selected record.
					if (GUITools.DataTableInBindingSourceTools.DataAvailable((BindingSource) DGVMainVorgaenge.DataSource))
					{
						iOriginalVorgangTypID =
							GUITools.DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<TVorgangTyp_FixedChoice>(
								DGVMainVorgaenge);
					}
					else
					{
						// An empty grid leaves only the page to go by. CmdNewSplit asks for the
						// netto type and every other command for the brutto one. For example, on
						// the Rechnung page CmdNewSplit yields Rechnung_netto.
						iOriginalVorgangTypID = GetVorgangTypFromMainPage(mainPageName, sender == this.CmdNewSplit);
					}

					// GetVorgangTypFromMainPage returns -1 for a page without a mapping, after
					// showing a message, and that ends the command here.
					if (iOriginalVorgangTypID < 0)
					{
						return;
					}

					// Split commands take their fragment from the page, not from the type found
					// above, with CmdNewSplit again meaning netto.
					if (sender == this.CmdNewSplit || sender == this.CmdNewBruttoSplit)
					{
						sFragment = GetConfigIdFragment(mainPageName, sender == this.CmdNewSplit);
					}
					else
					{
						// Copy and edit take their fragment from the type, so each type opens its
						// own configuration.
						sFragment = PCHelpers.GetConfigIdFragment_VorgangTyp(iOriginalVorgangTypID);
					}
				}

				// ReSharper disable ArrangeRedundantParentheses

				if (sender == this.CmdNewSplit || sender == this.CmdNewBruttoSplit)
				{
					// The action name (NeuVonTemplate, NeuAlsKopie, Bearbeiten) placed into
					// CreationIdFormat selects what the plugin does with the fragment's type.
					sSenderID = string.Format(CreationIdFormat, CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+",
						sFragment);
					// TemplateNew_ResultingId creates a record from a template and returns the new
					// ID to the main grid.
					NewEdit<TVorgang>(DGVMainVorgaenge, Col_ColumnName_VorgangID, sSenderID,
						CallMode.TemplateNew_ResultingId, true);
				}
				else if (sender == this.CmdNewAsCopy)
				{
					// FromExistingNew_ResultingId builds the new record from the selected row.
					sSenderID = string.Format(CreationIdFormat, CompanyID_PluginID_Vorgang, "NeuAlsKopie", "+", sFragment);
					NewEdit<TVorgang>(DGVMainVorgaenge, Col_ColumnName_VorgangID, sSenderID,
						CallMode.FromExistingNew_ResultingId, true);
				}
				else
				{
					if (mainPageName != "Historie")
					{
						sSenderID = string.Format(CreationIdFormat, CompanyID_PluginID_Vorgang, "Bearbeiten", "+", sFragment);
						// Edit_NoResult opens the selected row for editing without a resulting ID.
						NewEdit<TVorgang>(DGVMainVorgaenge, Col_ColumnName_VorgangID, sSenderID,
							CallMode.Edit_NoResult, true);
					}
					else
					{
						// Without a history row there is nothing to open.
						if (!GUITools.DataTableInBindingSourceTools.DataAvailable((BindingSource) DGVMainHistory.DataSource))
						{
							return;
						}

						int dID_CurrentVorgangHistorie = -1;

						// The key of the current history row is unboxed to int and passed as a
						// typed TVorgangHistorie key, so the VorgangHistorie plugin opens that
						// entry modally.
						dID_CurrentVorgangHistorie =
							(int)
								GetPrimaryKeyOfCurrentRow<TVorgangHistorie>(DGVMainHistory)
									.Key;

						sSenderID = string.Format(CreationIdFormat, CompanyID_PluginID_VorgangHistorie, "Bearbeiten", "+",
							"Historie");
						GUITools.GUIHelpers.ShowModalPlugin(sSenderID,
							new IxvoTia.OfficeKit.DataBase.DataTableTyping.TableKey[]
							{TableKeyCreator.CreateTypedTableKey(typeof (TVorgangHistorie), dID_CurrentVorgangHistorie)});
					}
				}

				// ReSharper restore ArrangeRedundantParentheses
			}
		}

		/// <summary>
		/// Gets the type of the Vorgang by calling page.
		/// </summary>
		/// <param name="mainPageName">Name of the main page.</param>
		/// <param name="isNetto">if set to <c>true</c> [is netto].</param>
		/// <returns></returns>
		private int GetVorgangTypFromMainPage(string mainPageName, bool isNetto)
		{
			// Maps each known page name to its fixed-choice type. Lieferschein has a single type,
			// so isNetto does not matter for it.
			switch (mainPageName)
			{
				case PageName_Angebot:
					return isNetto ? (int)TVorgangTyp_FixedChoice.ID.Angebot_netto : (int)TVorgangTyp_FixedChoice.ID.Angebot_brutto;
				case PageName_Kostenschaetzung:
					return isNetto ? (int)TVorgangTyp_FixedChoice.ID.Kostenschätzung_netto : (int)TVorgangTyp_FixedChoice.ID.Kostenschätzung_brutto;
				case PageName_Auftragsbestaetigung:
					return isNetto ? (int)TVorgangTyp_FixedChoice.ID.Auftragsbestätigung_netto : (int)TVorgangTyp_FixedChoice.ID.Auftragsbestätigung_brutto;
				case PageName_Lieferschein:
					return (int)TVorgangTyp_FixedChoice.ID.Lieferschein;
				case PageName_Rechnung:
					return isNetto ? (int)TVorgangTyp_FixedChoice.ID.Rechnung_netto : (int)TVorgangTyp_FixedChoice.ID.Rechnung_brutto;
				case PageName_Gutschrift:
					return isNetto ? (int)TVorgangTyp_FixedChoice.ID.Korrekturrechnung_netto : (int)TVorgangTyp_FixedChoice.ID.Korrekturrechnung_brutto;
				case PageName_Bestellung:
					return isNetto ? (int)TVorgangTyp_FixedChoice.ID.Bestellung_netto : (int)TVorgangTyp_FixedChoice.ID.Bestellung_brutto;
			}
			// Pages not listed above get a message box and -1, which the caller takes as "no
			// type".
			MessageBox.Show(string.Format("Die Seite {0} hat keine eindeutige Typzuordnung", MainPageName));

			return -1;
		}

		#endregion  CmdNewEditRemote_FromGrid

		#region CmdNewDetail_Execute

		private void CmdNewDetail_Execute(object sender, EventArgs e)
		{
			// Requires the Create right on Vorgaenge; without it the command silently does
			// nothing.
			if (HasUserRight(StandardScopes.Vorgaenge, IxvoTia.OfficeKit.UserAccessRights.Right.Create))
			{
				CreateCMI_DetailNew();
			}
		}

		#endregion //CmdNewDetail_Execute

		#region CmdEditDetail_Execute

		private void CmdEditDetail_Execute(object sender, EventArgs e)
		{
			// Editing is checked against the Create right as well, through the GUIHelpers overload
			// with true as third argument.
			if (GUITools.GUIHelpers.HasUserRight(StandardScopes.Vorgaenge, IxvoTia.OfficeKit.UserAccessRights.Right.Create, true))
			{
				EditVorgang(sender, e);
			}
		}

		#endregion //CmdEditDetail_Execute

		#region DataGridView_CellDoubleClick

		private void DGVDetailVorgaenge_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (GUITools.GUIHelpers.HasUserRight(StandardScopes.Vorgaenge, IxvoTia.OfficeKit.UserAccessRights.Right.Create, true))
			{
				// RowIndex -1 is the column header, so a double-click on a header opens nothing.
				if (e.RowIndex != -1)
				{
					EditVorgang(sender, EventArgs.Empty);
				}
			}
		}

		#endregion //DataGridView_CellDoubleClick

		#endregion //ReDefined Base Event

		#region Private auxiliary

		#region Detail-Grid Context-Event

		#region Aggregators

		/// <summary>
		/// Creates the Context-Menu for Detail-New (New is already selected).
		/// </summary>
		private void CreateCMI_DetailNew()
		{
			// Runs only when the detail grid has rows, and reads the key of DGVMainHistory's
			// current row, so a history row must be selected.
			if (GUITools.DataTableInBindingSourceTools.DataAvailable((BindingSource) DGVDetailVorgaenge.DataSource))
			{
				int iVorgangHistorieID = (int) GetPrimaryKeyOfCurrentRow<TVorgangHistorie>(DGVMainHistory).Key;
				int highestDependency = -1;
				// Set only to netto or brutto below; it follows the Art of the last
				// non-Lieferschein row seen.
				int dConfigIdFragmentCountIDX = (int) GUITools.GUIHelpers.VArt.netto;
				int dCurrentVorgangTyp = -1;

				DataColumnParser.ColumnMappingDictionary columnMappingDictionary;
				DataTable dtVorg = null;
				DataRow[] drSelect_DisplayedVorgaenge = null;
				DataRow[] drSelect_FilteredMenuItems = null;

				DataColumn dcDependency = null;
				DataColumn dcFK_VorgangHistorie = null;
				DataColumn dcVorgangTyp = null;

				StringBuilder sbFilter = new StringBuilder();

				//Templates
				DataTable dtTemplates = new DataTable();

				// In-memory table of every possible menu item, filtered later with
				// DataTable.Select, so these column names must match the names used in the filter
				// string (VorgangTyp, Art, Dependency).
				dtTemplates.Columns.Add("Text", typeof (string));
				dtTemplates.Columns.Add("Art", typeof (int));
				dtTemplates.Columns.Add("ConfigIdFragment", typeof (string));
				dtTemplates.Columns.Add("Dependency", typeof (int));
				dtTemplates.Columns.Add("VorgangTyp", typeof (int));
				dtTemplates.Columns.Add("LocalMenuIdentifier", typeof (int));

				//Angebot
				dtTemplates.Rows.Add("Angebot - netto", 1, "AngebotNetto", 0, 3, GUITools.GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate);
				dtTemplates.Rows.Add("Angebot - brutto", 2, "AngebotBrutto", 0, 5, GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate);

				//Kostenschätzung
				dtTemplates.Rows.Add("Kostenschätzung - netto", 1, "KostenschaetzungNetto", 0, 23, GUITools.GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate);
				dtTemplates.Rows.Add("Kostenschätzung - brutto", 2, "KostenschaetzungBrutto", 0, 25, GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate);

				//Auftragsbestätigung
				dtTemplates.Rows.Add("Auftragsbestätigung - netto", 1, "AuftragsbestätigungNetto", 1, 7,
					GUITools.GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate);
				dtTemplates.Rows.Add("Auftragsbestätigung - brutto", 2, "AuftragsbestätigungBrutto", 1, 9,
					GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate);

				//Rechnung
				dtTemplates.Rows.Add("Rechnung - netto", 1, "RechnungNetto", 2, 11, GUITools.GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate);
				dtTemplates.Rows.Add("Rechnung - brutto", 2, "RechnungBrutto", 2, 13, GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate);

				//Lieferschein
				dtTemplates.Rows.Add(PageName_Lieferschein, 0, PageName_Lieferschein, 2, 1, GUITools.GUIHelpers.BezugAuf_LCMI.Lieferschein_OpenCreate);

				//Gutschrift
				dtTemplates.Rows.Add("Korrekturrechnung - netto", 1, "GutschriftNetto", 3, 15,
					GUITools.GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate);
				dtTemplates.Rows.Add("Korrekturrechnung - brutto", 2, "GutschriftBrutto", 3, 17,
					GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate);

				//Bestellung
				dtTemplates.Rows.Add("Bestellung - netto", 1, "BestellungNetto", 3, 19, GUITools.GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate);
				dtTemplates.Rows.Add("Bestellung - brutto", 2, "BestellungBrutto", 3, 21, GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate);

				// An empty or missing detail table ends the method without showing a menu.
				dtVorg = GUITools.DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource) DGVDetailVorgaenge.DataSource);
				if (dtVorg != null && dtVorg.Rows.Count > 0)
				{
					columnMappingDictionary = DataColumnParser.GetMappingDictionary(dtVorg);

					dcDependency = columnMappingDictionary["Dependency"];
					dcFK_VorgangHistorie = columnMappingDictionary["VorgangHistorie"];
					dcVorgangTyp = columnMappingDictionary["VorgangTyp"];

					// Only rows of the current history are taken, through the mapped column names,
					// sorted by Dependency so the last row has the highest rank.
					drSelect_DisplayedVorgaenge = dtVorg.Select(
						string.Format("{0} = {1}", dcFK_VorgangHistorie.ColumnName, iVorgangHistorieID),
						dcDependency.ColumnName + " ASC");

					if (drSelect_DisplayedVorgaenge != null && drSelect_DisplayedVorgaenge.Length > 0)
					{
						for (int i = 0; i < drSelect_DisplayedVorgaenge.Length; i++)
						{
							dCurrentVorgangTyp = (int) drSelect_DisplayedVorgaenge[i][dcVorgangTyp];

							//Determine, which Vorgang-Types shouldn't be displayed
							if (i == 0) //first
							{
								// Every displayed type except Lieferschein is excluded, so a type
								// already in the history is not offered again. Lieferschein is
								// never removed by a type condition.
								if (dCurrentVorgangTyp != (int)TVorgangTyp_FixedChoice.ID.Lieferschein)
								{
									sbFilter.Append(String.Format("(VorgangTyp <> {0}) ", dCurrentVorgangTyp));
								}
							}
							else //all others ==> Skip Lieferschein
							{
								if (dCurrentVorgangTyp != (int)TVorgangTyp_FixedChoice.ID.Lieferschein)
								{
									// The first condition gets no AND and later ones are joined
									// with AND, so the string stays a valid filter expression.
									if (sbFilter.Length > 0)
									{
										sbFilter.Append(String.Format("AND (VorgangTyp <> {0}) ", dCurrentVorgangTyp));
									}
									else
									{
										sbFilter.Append(String.Format("(VorgangTyp <> {0}) ", dCurrentVorgangTyp));
									}
								}
							}

							//Depending on previous Choices: Create default value (if no choice was made yet)...
							if (dConfigIdFragmentCountIDX != (int) GUITools.GUIHelpers.VArt.neutral && dCurrentVorgangTyp != (int)TVorgangTyp_FixedChoice.ID.Lieferschein)
							{
								//Previous choice was "Netto"...
								if (IsCurrentVorgangNetto(dCurrentVorgangTyp))
								{
									//Preference: Brutto
									if (sbFilter.Length > 0)
									{
										// A netto row removes templates whose Art equals the
										// brutto value. A history holding both netto and brutto
										// rows collects both conditions.
										sbFilter.Append(string.Format("AND (Art <> {0}) ", (int) GUITools.GUIHelpers.VArt.brutto));
									}
									else
									{
										sbFilter.Append(string.Format("(Art <> {0}) ", (int) GUITools.GUIHelpers.VArt.brutto));
									}

									dConfigIdFragmentCountIDX = (int) GUITools.GUIHelpers.VArt.netto;
								}
									//...or with previous choice of "Brutto"
								else
								{
									//preference: Netto
									if (sbFilter.Length > 0)
									{
										// A non-netto row removes templates whose Art equals the
										// netto value.
										sbFilter.Append(string.Format("AND (Art <> {0}) ", (int) GUITools.GUIHelpers.VArt.netto));
									}
									else
									{
										sbFilter.Append(string.Format("(Art <> {0}) ", (int) GUITools.GUIHelpers.VArt.netto));
									}

									dConfigIdFragmentCountIDX = (int) GUITools.GUIHelpers.VArt.brutto;
								}
							}
						} //for (int i = 0; i < drSelect_DisplayedVorgaenge.Length; i++)

						//Ensure, that no Items with lower Dependency than the dependency of the last element of drSelect_DisplayedVorgaenge are displayed
						highestDependency = (int) drSelect_DisplayedVorgaenge[drSelect_DisplayedVorgaenge.Length - 1][dcDependency];
						// The ascending sort makes the last row's Dependency the highest, and
						// templates below it drop out. Example: rows with Dependency 0 and 1 add
						// "Dependency >= 1", which removes the Angebot and Kostenschätzung
						// templates.
						if (sbFilter.Length > 0)
						{
							sbFilter.Append(String.Format("AND (Dependency >= {0}) ", highestDependency));
						}
						else
						{
							sbFilter.Append(String.Format("(Dependency >= {0}) ", highestDependency));
						}
					} //if (drSelect_DisplayedVorgaenge != null && drSelect_DisplayedVorgaenge.Length > 0)

					// If the history has no rows in the detail table, the filter is empty and
					// Select returns all thirteen templates. Results are ordered by Dependency,
					// then Text.
					drSelect_FilteredMenuItems = dtTemplates.Select(sbFilter.ToString(), "Dependency ASC, Text ASC");

					if (drSelect_FilteredMenuItems != null && drSelect_FilteredMenuItems.Length > 0)
					{
						// Old items are cleared, so each call rebuilds the menu. If no template
						// matches, the menu is neither rebuilt nor shown.
						ContextMenuDetail.Items.Clear();

						KryptonContextMenuItems kcmis = new KryptonContextMenuItems();

						kcmis.Items.Add(CMCHelper.CreateMenuHeading("Zu Historie hinzufügen"));

						foreach (DataRow singleMenuItem in drSelect_FilteredMenuItems)
						{
							// Each item carries a NeuVonTemplate plugin call with the template's
							// fragment and menu identifier, aimed at the detail grid. A click runs
							// NewBezugVorgangWith_RelatedID, which reads that call back from the
							// item's Tag.
							kcmis.Items.Add(
								this.CMCHelper.CreateItem(singleMenuItem["Text"].ToString(),
									GetPluginCall(CompanyID_PluginID_Vorgang, "NeuVonTemplate", "+",
										singleMenuItem["ConfigIdFragment"].ToString(),
										CallMode.TemplateNew_ResultingId,
										DGVDetailVorgaenge, Col_ColumnName_VorgangID, (int) singleMenuItem["LocalMenuIdentifier"]),
									NewBezugVorgangWith_RelatedID));
						}

						ContextMenuDetail.Items.Add(kcmis);

						ContextMenuDetail.Show();
					}
				}
			}
		}

		#endregion //Aggregators

		#region Generic

		/// <summary>
		/// Edits a Vorgang
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void EditVorgang(object sender, EventArgs e)
		{
			// Edits the selected detail row in its type's Bearbeiten plugin. It is skipped when
			// the detail grid is empty or a modal plugin is already open.
			if (GUITools.DataTableInBindingSourceTools.DataAvailable((BindingSource) DGVDetailVorgaenge.DataSource))
			{
				if (!ModalPluginOpened)
				{
					int vorgangTypID = -1;

					int hchID_Preserve = -1;

					GUITools.DataTableInBindingSourceTools.CurrentRowSelector hcrs;
					GUITools.DataTableInBindingSourceTools.CurrentRowSelector rowSelector;

					// The history key and a selector for the history grid are kept before the
					// plugin runs, so the history row can be selected again once it returns.
					hchID_Preserve =
						(int)
							GetPrimaryKeyOfCurrentRow<TVorgangHistorie>(DGVMainHistory)
								.Key;

					hcrs = new GUITools.DataTableInBindingSourceTools.CurrentRowSelector(DGVMainHistory,
						Col_ColumnName_VorgangHistorieID);

					// The selected detail row's type picks the fragment and thereby the edit
					// configuration.
					vorgangTypID =
						GUITools.DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<TVorgangTyp_FixedChoice>(
							DGVDetailVorgaenge);
					string concerningFragment = PCHelpers.GetConfigIdFragment_VorgangTyp(vorgangTypID);

					string pluginID = string.Format(CreationIdFormat, CompanyID_PluginID_Vorgang, "Bearbeiten", "+", concerningFragment);

					rowSelector = new GUITools.DataTableInBindingSourceTools.CurrentRowSelector(DGVDetailVorgaenge, Col_ColumnName_VorgangID);

					// The base call returns the edited row's ID; a value of 0 or less skips the
					// reload and reselection below.
					int currentVorgangID = base.CmdNewEditRemote_FromGrid<TVorgang>(DGVDetailVorgaenge, pluginID,
						CallMode.Edit_NoResult,
						rowSelector);
					// The history row is restored whether or not the edit succeeded.
					hcrs.SelectCurrentRowByKey(hchID_Preserve);
					if (currentVorgangID > 0)
					{
						// Detail data is reloaded and the edited row selected again by key, since
						// the reload replaces the grid's rows.
						UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always,
							string.Empty);
						rowSelector.SelectCurrentRowByKey(currentVorgangID);
					}
				}
			}
		}

		/// <summary>
		/// Creates a new Vorgang from the plugin call tagged at the clicked context menu item.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NewVorgang(object sender, EventArgs e)
		{
			// sender must be a KryptonContextMenuItem, or the cast throws. A null Tag does
			// nothing; otherwise the record is created on the main grid and the Historie page is
			// reloaded, whatever NewEdit did.
			PluginCall pcI = (PluginCall) ((KryptonContextMenuItem) sender).Tag;

			if (pcI != null)
			{
				base.NewEdit<TVorgang>(DGVMainVorgaenge, Col_ColumnName_VorgangID,
					pcI.CreationId, pcI.Mode, true);
				RefreshHistorie();
			}
		}

		/// <summary>
		/// The document window writes a new document's history (and a follow-up's place in it) with its own SQL, which
		/// reaches no refresh service: the Historie page's rows are taken anew through the list's refresh service.
		/// </summary>
		private void RefreshHistorie()
		{
			object historie;
			// Without a Historie loader the page stays as it is. The data set is fetched with all
			// four arguments null.
			if (DataSetKeyToLoaderHelper.TryGetValue("Historie", out historie))
			{
				RefreshDataSetImp(null, ((IDataBaseManager)historie).GetDataSet(null, null, null, null), "Historie");
			}
		}

		/// <summary>
		/// Creates a Vorgang related to the current history from the plugin call tagged at the clicked context menu item.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
		private void NewBezugVorgangWith_RelatedID(object sender, EventArgs e)
		{
			// Nothing happens while a modal plugin is open.
			if (!ModalPluginOpened)
			{
				PluginCall pcI = (PluginCall) ((KryptonContextMenuItem) sender).Tag;

				TableKey dChangedIdentifier;
				TypedTableTypedKey<TVorgang, int>[] overridingRelatedIdentifier;

				TypedTableTypedKey<TVorgangHistorie, int> ttk_FK_VorgangHistorie;
				TypedTableTypedKey<TVorgangHistorie, int> ttk_ID_CurrentVorgangHistorie;
				TypedTableTypedKey<TVorgang, int> ttk_FK_Vorgang;

				int iPersonID = -1;

				// The current history row determines which history the new Vorgang joins.
				ttk_ID_CurrentVorgangHistorie = GetPrimaryKeyOfCurrentRow<TVorgangHistorie>(DGVMainHistory);

				// This gets the Vorgang with the lowest Dependency in the history and, through
				// iPersonID, its person. The new document is linked to both.
				int dID_Fremd_Vorgang = GetPrimaryIDOfHighestDependencyRow(
					(int) ttk_ID_CurrentVorgangHistorie.Key, out iPersonID);

				// The `as` casts yield null if the created key is not of the expected generic
				// type. If the history has no detail rows, the Vorgang and person IDs are both -1,
				// and the keys are built from -1.
				dChangedIdentifier =
					TableKeyCreator.CreateTypedTableKey(typeof (TPerson), iPersonID) as TypedTableTypedKey<TPerson, int>;
				ttk_FK_VorgangHistorie =
					TableKeyCreator.CreateTypedTableKey(typeof (TVorgangHistorie),
						(int) ttk_ID_CurrentVorgangHistorie.Key) as TypedTableTypedKey<TVorgangHistorie, int>;
				ttk_FK_Vorgang =
					TableKeyCreator.CreateTypedTableKey(typeof (TVorgang), dID_Fremd_Vorgang) as
						TypedTableTypedKey<TVorgang, int>;

				// The related Vorgang is passed as a one-element array of overriding related
				// identifiers.
				overridingRelatedIdentifier = new TypedTableTypedKey<TVorgang, int>[] {ttk_FK_Vorgang};

				GUITools.DataTableInBindingSourceTools.CurrentRowSelector cmrs = null;

				int iNewVorgangID = -1;

				// The selector works on the grid named in the plugin call, which is the detail
				// grid for items built by CreateCMI_DetailNew.
				cmrs = new GUITools.DataTableInBindingSourceTools.CurrentRowSelector(pcI.DGV,
					pcI.ColId_ColumnName);

				iNewVorgangID = base.BezugAufRemote_FromGrid<TVorgang>(pcI.DGV, pcI.CreationId, pcI.Mode, cmrs,
					dChangedIdentifier, overridingRelatedIdentifier,
					ttk_FK_VorgangHistorie, true, false);
				// Only a positive new ID triggers the follow-up: the history is reloaded first,
				// then the detail data, then the new row is selected by key.
				if (iNewVorgangID > 0)
				{
					RefreshHistorie();
					UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always,
						string.Empty);
					cmrs.SelectCurrentRowByKey(iNewVorgangID);
				}
			}
		}

		/// <summary>
		/// Obtains the ID of the Vorgang and of its related person from the first detail row
		/// of the given VorgangHistory, ordered by Dependency.
		///
		///	The VorgangHistory defines the current context, so it's the current master row.
		///
		/// </summary>
		/// <param name="iVorgangHistorieID">Current VorgangHistory - This is the current Master-Row-ID</param>
		/// <param name="iRelatedID">Update callback of the RelatedID </param>
		/// <returns></returns>
		private int GetPrimaryIDOfHighestDependencyRow(int iVorgangHistorieID, out int iRelatedID)
		{
			// The filter uses the literal column names VorgangHistorieID and _Dependency, while
			// the values are read through the mapping dictionary.
			DataRow[] drVorg = GUITools.DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource) DGVDetailVorgaenge.DataSource).Select(
				"VorgangHistorieID = " + iVorgangHistorieID, "_Dependency ASC");

			// Both results default to -1 and keep that value when no row matches or the table is
			// empty.
			int retRes = -1;
			iRelatedID = -1;

			if (drVorg != null)
			{
				if (drVorg.Length > 0)
				{
					DataColumn dcRef = null;
					DataColumn DC_ReferencePerson = null;
					DataTable dt = GUITools.DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource) DGVDetailVorgaenge.DataSource);
					if (dt != null && dt.Rows.Count > 0)
					{
						//Die Spaltennamen der Detailgrid-Tabelle ermitteln
						DataColumnParser.ColumnMappingDictionary colmapDict = DataColumnParser.GetMappingDictionary(dt);

						dcRef = colmapDict["Vorgang"];
						DC_ReferencePerson = colmapDict["Person(Fremd)"];

						// Both values come from the first sorted row, through the mapped names of
						// the Vorgang and Person(Fremd) columns.
						retRes = (int) drVorg[0][dcRef.ColumnName];
						iRelatedID = (int) drVorg[0][DC_ReferencePerson.ColumnName];
					}
				}
			}

			return retRes;
		}

		#endregion //Generic

		#endregion //Detail-Grid Context-Event

		#endregion //Private auxiliary

		#region Delete Event

		#region Main Grid

		private void DGVMain_KeyDown(object sender, KeyEventArgs e)
		{
			// The Delete key starts the same delete command as the button, with null sender and
			// args.
			if (e.KeyCode == Keys.Delete)
			{
				CmdDelete_Execute(null, null);
			}
		}

		/// <summary>
		/// Wird ausgelöst, wenn der Benutzer per Klick auf das entsprechende Kommando
		/// (ContextMenu oder Button) einen Grid-spezifischen Datensatz löschen möchte.<br/>
		/// <br/>
		/// Es werden stets nur aktuell editierbare Zeilen des Grids an den grid-unabhängigen Code gesendet.<br/>
		/// </summary>
		/// <param name="sender">Setzt sich aus dem grid-spezifischen Event-Sender und dem Standart-Kommando zusammen.</param>
		/// <param name="e"></param>
		protected override void CmdDelete_Execute(object sender, EventArgs e)
		{
			// Requires the Delete right, and nothing is deleted while the Historie page is
			// selected.
			bool result = false;
			if (GUITools.GUIHelpers.HasUserRight(StandardScopes.Vorgaenge, IxvoTia.OfficeKit.UserAccessRights.Right.Delete, true))
			{
				if (((Control) OkNavigatorContent.SelectedPage).Name == "Historie")
				{
					return;
				}
				// Only a deletion the user confirms goes on to take the lock.
				if (ConfirmDeletion(DGVMainVorgaenge, false))
				{
					// Monitor.Enter sits before the try, so Exit in finally runs only once the
					// lock is held. InsideDbUpdate names the data set being changed while the lock
					// is held and is reset to null before release.
					Monitor.Enter(InsideDbUpdateLock);
					try
					{
						this.InsideDbUpdate = DataSetKey_Vorgaenge;
						{
							// shouldDeletePurifiedVorgangRows may replace drToDelete through ref
							// and returns whether deletion may go on. When it returns false,
							// nothing is deleted and no message is shown here.
							DataRow[] drToDelete = GetDataRowsToProceed(DGVMainVorgaenge, false);

							//Mandatory Modify for safety reasons
							bool deletePermission = GUITools.GUIHelpers.shouldDeletePurifiedVorgangRows("_ve_fs_Vorgangsnummer",
								"VorgangTyp_FixedChoiceID", ref drToDelete, true);
							if (deletePermission)
							{
								//Fix #0001026 - Lock DGVMainVorgaenge during the delete process
								Cursor.Current = Cursors.WaitCursor;
								// Painting is resumed and the cursor reset in finally, so an
								// exception cannot leave the grid frozen or the wait cursor
								// showing.
								DGVMainVorgaenge.SuspendPaint();
								try
								{
									Dictionary<string, List<DataRow>> deletedRows = new Dictionary<string, List<DataRow>>();

									AnyTable.CleanUpUsedDataSetHandler cleanUpUsedDataSetHandler;

									// DeleteRows fills deletedRows with the rows it removed and
									// returns a cleanup delegate, which is called after the result
									// message.
									result = AnyTable.DeleteRows(
										DataSetKeyToLoaderHelper[DataSetKey_Vorgaenge] as IDataBaseManager,
										drToDelete, false, deletedRows, out cleanUpUsedDataSetHandler);
									if (result == true)
									{
										DGVMainVorgaenge.ClearSelection();
										// On success the selection is cleared and the
										// window-history entries for the deleted rows are removed.
										RemoveWindowHistoryEntries(deletedRows);
									}

									Cursor.Current = Cursors.Default;
									InformDeletionResult(result);


									// ReSharper disable ImplicitlyCapturedClosure
									cleanUpUsedDataSetHandler();
									// ReSharper restore ImplicitlyCapturedClosure
								}
								finally
								{
									Cursor.Current = Cursors.Default;
									DGVMainVorgaenge.ResumePaint(true);
									// An emptied grid has its bindings reset. The selected detail
									// page is then refreshed in every case.
									if (GUITools.DataTableInBindingSourceTools.DataAvailable((BindingSource) DGVMainVorgaenge.DataSource) == false)
									{
										((BindingSource) DGVMainVorgaenge.DataSource).ResetBindings(true);
									}

									UpdateOnDemandDetailDataHandler(TriggerTyp.ActualDetailPage, RefreshData.Always,
										((Control) OkNavigatorDetail.SelectedPage).Name);
								}
							}
						}
					}
					finally
					{
						InsideDbUpdate = null;
						Monitor.Exit(InsideDbUpdateLock);
					}
				}
			}
		}

		#endregion //Main Grid

		#region Detail Grid
		private void DGVDetailVorgaenge_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				// Delete in the detail grid goes to the detail delete command with null arguments.
				CmdDeleteDetail_Execute(null, null);
			}
		}

		#endregion //Detail Grid

		#endregion //Delete Event
	}
}
