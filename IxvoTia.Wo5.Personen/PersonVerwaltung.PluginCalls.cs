/*
 * Handles double-clicks and the new, copy and edit commands of the person management view, routing
 * each to a plugin call chosen by the selected main page. Get_PageSpecific_PluginCall_Settings
 * fills the shared fields _configIdFragment, _pluginId, _colID_ColumnName and _dgv from a page
 * name. CreateCMI_MainNew and CmdNewEditRemote_FromGrid call it first, then build menu items or
 * call NewEdit from those fields. Detail-page commands dispatch on the selected detail page name.
 */
namespace IxvoTia.Wo5.Personen
{
	using System;
	using System.Windows.Forms;
	using IxvoTia.OfficeKit.Business;
	using IxvoTia.OfficeKit.DataBase.DataTableTyping;
	using IxvoTia.OfficeKit.GUIBase.BaseForms;
	using IxvoTia.OfficeKit.Krypton.Navigator;
	using IxvoTia.OfficeKit;
	using static IxvoTia.OfficeKit.UserAccessRights;
	using IxvoTia.Wo5.Constants;
	using IxvoTia.Wo5.GUITools;
	using OfficeKit.Krypton.Toolkit;
	using IxvoTia.Wo5.Personen.Properties;

	public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
	{
		// methods
		private void DGVMainXXX_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			bool rightsGranted = true;

			// The own-persons page requires the broader right that includes deleting; every other
			// page only needs AnsehenEinAusBlendenAendern, both checked in scope PersonenEigen.
			if (OkNavigatorContent.SelectedPage.Name == PageName_Eigen)
			{
				rightsGranted = GUIHelpers.HasUserRight(StandardScopes.PersonenEigen,
					UserAccessRights.Right.AnsehenEinAusBlendenBearbeitenLoeschenUndAendern, true);	
			}
			else
			{
				rightsGranted = GUIHelpers.HasUserRight(StandardScopes.PersonenEigen,
					UserAccessRights.Right.AnsehenEinAusBlendenAendern, true);	
			}
			
			if (rightsGranted)
			 {
				// Startet den Edit Command wenn ein Doppelclick auf eine nicht-leere Zelle gemacht wird
				if (e.RowIndex != -1)
				{
					// A RowIndex of -1 is the column header row, so header double-clicks never
					// start editing.
					this.CmdEdit.PerformExecute();
				}
			}
		}
		/// <summary>
		/// Menüaufbau "Neu" für Personenbezogene Haupt-Seite
		/// </summary>
		private void CreateCMI_MainNew(string mainPageName)
		{
			// Löscht die Menüitems zum NeuButton
			OkButtonNewSplit.KitContextMenuItems.Items.Clear();
			
			// Mennüsektion WO4Pages
			OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading(OkNavigatorContent.SelectedPage.Text));

			// Must run before the items are built, because GetPluginCall and the DataAvailable
			// check below read the fields it sets.
			Get_PageSpecific_PluginCall_Settings(mainPageName, ref _configIdFragment, ref _pluginId, ref _colID_ColumnName, ref _dgv);
			OkButtonNewSplit.KitContextMenuItems.Items.Add(
				CMCHelper.CreateItem("mit Voreinstellungen", CmdNewSplit.ShortcutKeyDisplayString,
					GetPluginCall (_pluginId, "NeuVonTemplate", "+", _configIdFragment, 
					Wo5MainWindow.CallMode.TemplateNew_ResultingId, _dgv, _colID_ColumnName),
					NewPerson<TPerson>));

			// Mennüsektion CopyAsNew
			if (DataTableInBindingSourceTools.DataAvailable((BindingSource)_dgv.DataSource))
			{
				// The copy entry is only offered when the grid's BindingSource holds data; the
				// cast expects DataSource to be a BindingSource.
				OkButtonNewSplit.KitContextMenuItems.Items.Add(
					CMCHelper.CreateItem("als Kopie", CmdNewAsCopy.ShortcutKeyDisplayString,
					Resources.Copy_16,
					GetPluginCall (_pluginId, "NeuAlsKopie", "+", _configIdFragment, Wo5MainWindow.CallMode.FromExistingNew_ResultingId, _dgv, _colID_ColumnName),
					NewPerson<TPerson>));
			}
			else
			{
				// Without data, a disabled entry is shown in place of the copy command.
				var copyItem = CMCHelper.CreateItem("als Kopie: (funktioniert nur mit ausgewähltem Datensatz)");
				copyItem.Enabled = false;
				OkButtonNewSplit.KitContextMenuItems.Items.Add(copyItem);
			}
		}
		/// <summary>
		/// Picks the plugin action from the sender: CmdNewSplit creates from a template,
		/// CmdNewAsCopy copies the current row, and any other OKCommand edits it.
		/// </summary>
		protected override void CmdNewEditRemote_FromGrid(object sender, EventArgs e)
		{
			if (sender is OKCommand)
			{
				string uniqueID = string.Empty;
				// Refreshes the shared fields from the currently selected page before the id is
				// formatted.
				Get_PageSpecific_PluginCall_Settings(OkNavigatorContent.SelectedPage.Name, ref _configIdFragment, ref _pluginId, ref _colID_ColumnName, ref _dgv);
				if (sender == CmdNewSplit)
				{
					// The id passes the plugin id, action name, "+" and config fragment, in that
					// order, into CreationIdFormat.
					uniqueID = string.Format(CreationIdFormat, _pluginId, "NeuVonTemplate", "+", _configIdFragment);
					NewEdit<TPerson>(_dgv, _colID_ColumnName, uniqueID, Wo5MainWindow.CallMode.TemplateNew_ResultingId, true);
				}
				else if (sender == CmdNewAsCopy)
				{
					uniqueID = string.Format(CreationIdFormat, _pluginId, "NeuAlsKopie", "+", _configIdFragment);
					NewEdit<TPerson>(_dgv, _colID_ColumnName, uniqueID, Wo5MainWindow.CallMode.FromExistingNew_ResultingId, true);
				}
				else
				{
					uniqueID = string.Format(CreationIdFormat, _pluginId, "Bearbeiten", "+", _configIdFragment);
					NewEdit<TPerson>(_dgv, _colID_ColumnName, uniqueID, Wo5MainWindow.CallMode.Edit_NoResult, true);
				}
			}
			// Runs even when the sender is not an OKCommand, so the extra buttons always match the
			// selected page.
			SetAdditionalMainButtons(OkNavigatorContent.SelectedPage.Name);
		}

		/// <summary>
		/// Kunden, Lieferanten and Vertreter share the discrete plugin and DGVMainPersonenFremd and
		/// differ only in the config fragment. An unmatched page name writes nothing, so the ref
		/// values keep whatever they held before.
		/// </summary>
		private void Get_PageSpecific_PluginCall_Settings(string mainPageName, ref string _configIdFragement,
			ref string _pluginId, ref string _colID_ColumnName, ref OKGrid _dgv)
		{
			switch (mainPageName)
			{
				case PageName_Kunden :
					_configIdFragement = PageName_Kunden;
					_pluginId = CompanyID_PluginID_PersonDiskret;
					_dgv = DGVMainPersonenFremd;
					_colID_ColumnName = Col_ColumnName_PersonID;
					break;
				case PageName_Lieferanten:
					_configIdFragement = PageName_Lieferanten;
					_pluginId = CompanyID_PluginID_PersonDiskret;
					_dgv = DGVMainPersonenFremd;
					_colID_ColumnName = Col_ColumnName_PersonID;
					break;
				case PageName_Vertreter :
					_configIdFragement = PageName_Vertreter;
					_pluginId = CompanyID_PluginID_PersonDiskret;
					_dgv = DGVMainPersonenFremd;
					_colID_ColumnName = Col_ColumnName_PersonID;
					break;
				case PageName_Eigen :
					_configIdFragement = PageName_Eigen;
					_pluginId = CompanyID_PluginID_PersonEigen;
					_dgv = DGVMainPersonenEigen;
					_colID_ColumnName = Col_ColumnName_PersonID;
					break;
			}
		}
	
		/// <summary>
		/// The linked-files page creates an entry at once; every other detail page gets a context
		/// menu built for it.
		/// </summary>
		private void CmdNewDetail_Execute(object sender, EventArgs e)
		{
			string detailPageName = OkNavigatorDetail.SelectedPage.Name;
			switch (detailPageName)
			{
				case PageName_PageDetailVerknuepfteDateien :
					NewVerknuepfteDatei();
					break;
				default:
					CreateCMI_DetailNew(OkNavigatorDetail.SelectedPage.Name) ;
					break;
			}
		}
	
		/// <summary>
		/// Passes a null sender, so the Edit handlers reached through CmdEditDetail_Execute must
		/// accept one.
		/// </summary>
		private void DGVDetailKorrespondenz_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Startet den Edit Command wenn ein Doppelclick auf eine nicht-leere Zelle gemacht wird
			if (e.RowIndex != -1)
			{
				// edit menu item auswählen
				this.CmdEditDetail_Execute(null, EventArgs.Empty);
			}
		}
	
		/// <summary>
		/// Dispatches on the selected detail page; an unlisted page does nothing.
		/// </summary>
		private void CmdEditDetail_Execute(object sender, EventArgs e)
		{
			switch (OkNavigatorDetail.SelectedPage.Name)
			{
				case PageName_PageDetailVorgaenge:
					EditVorgang(sender, e);
					break;
				case PageName_PageDetailKorrespondenz :
					EditKorrespondenz(sender, e);
					break;
				case PageName_PageDetailKundenVonV :
					EditKunden(sender, e);
					break;
				case PageName_PageDetailOffenePosten :
					EditOffenenPosten(sender, e);
					break;
				case PageName_PageDetailVerknuepfteDateien :
					CreateCMI_DetailEdit(OkNavigatorDetail.SelectedPage.Name);
					break;
				default:
					break;
			}
		}
	}
}
