/*
 * Builds the print menus and print entry points of the Vorgang management form, and labels its
 * filter menu for each navigator page. Static helpers run a print plugin for one data row in
 * stages: create it from the row's integer primary key, try a first print call, apply the job and
 * setup bytes that call returned, then perform the print. FirstInit's two-element byte[][] is
 * exactly the shape FollowUpInit accepts. The menu and command handlers set MainCall, true for the
 * master list and false for the detail, before delegating to the shared Prepare_PrintJob or
 * Print_Distinct. Closing and disposal release the form's sessions and components.
 */
using System;
using System.Data;
using System.Windows.Forms;

using SimmoTech.Utils.Serialization;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Constants;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.Vorgang
{
	public sealed partial class VorgangVerwaltung : Wo5MasterDetailFiltered
	{
		private static PluginContainer<IPrintRemoter> PrintDistincs_GetPrintItem(string CreationID, DataRow row)
		{
			ILocalLoader loader = Loader.GetLocalLoader();
			// The key is taken from the first primary-key column of the row's table and cast to
			// Int32, so a non-integer key column throws here instead of yielding null.
			TypedTableTypedKey<TVorgang, System.Int32> primkey = new TypedTableTypedKey<TVorgang, int>((System.Int32)row[DbManager.EnsurePrimaryKey(row.Table)[0]]);
			IPlugin plugin = loader.CreatePluginInstance(CreationID, primkey);
			// A plugin that is not an IPrintRemoter gives null rather than an exception, so
			// callers must check the result.
			if (!(plugin is IPrintRemoter)) { return null; }
			// The plugin must derive from MarshalByRefObject, or this cast throws
			// InvalidCastException.
			return new PluginContainer<IPrintRemoter>((MarshalByRefObject)plugin);
		}

		private static object PrintDistincs_FirstInit(PluginContainer<IPrintRemoter> printitem)
		{
			// The first attempt passes false. Only the Uncalled and RequiresSetup results lead to
			// capturing the setup.
			KitPrintJobResult initset = printitem.Plugin.InvokeRemotePrinting(false);
			switch (initset)
			{
				case KitPrintJobResult.Uncalled:
				case KitPrintJobResult.RequiresSetup:
					byte[] jobinfoserialized;
					// The plugin must also implement IPrintAdapter. Its job infos are written into
					// a byte array so they can be stored and applied later by FollowUpInit.
					using (SerializationWriter writer = new SerializationWriter()) { ((IPrintAdapter)printitem.Plugin).PrintJobInfos.SerializeOwnedData(writer, null); jobinfoserialized = writer.ToArray(); }
					byte[] printsetupserialized = ((IPrintAdapter)printitem.Plugin).GetProviderSpecificPrintSetupParts(PrintSetupParts.All);
					// Element 0 holds the job info and element 1 the provider setup bytes, the
					// same order that FollowUpInit reads.
					return ((object)new byte[][] { jobinfoserialized, printsetupserialized });
				// Any other result comes back as a boxed KitPrintJobResult. Because it is not a
				// byte[][], FollowUpInit rejects it and returns false.
				default: return initset;
			}
		}
		private static bool PrintDistincs_FollowUpInit(PluginContainer<IPrintRemoter> printitem, object Settings)
		{
			// A wrong type or length returns false before the plugin is touched, so a failed check
			// leaves the plugin unchanged.
			if (!(Settings is byte[][])) { return false; }
			byte[][] sets = (byte[][])Settings;
			if (sets.Length != 2) { return false; }
			PrintJob jobinfo;
			// A fresh PrintJob is rebuilt from the bytes that FirstInit wrote, then assigned to
			// the plugin.
			using (SerializationReader reader = new SerializationReader(sets[0])) { jobinfo = new PrintJob(); jobinfo.DeserializeOwnedData(reader, null); }
			((IPrintAdapter)printitem.Plugin).PrintJobInfos = jobinfo;
			((IPrintAdapter)printitem.Plugin).SetProviderSpecificPrintSetupParts(PrintSetupParts.All, sets[1]);
			// Initialisation runs only after both the job infos and the setup parts have been
			// applied.
			printitem.Plugin.InvokeRemotePrinting_init();
			return true;
		}
		private static KitPrintJobResult PrintDistincs_PerformPrint(PluginContainer<IPrintRemoter> printitem)
		{
			KitPrintJobResult ret = printitem.Plugin.InvokeRemotePrinting_performPrinting();
			// Printed is folded into Success, so callers test for a single success value. Every
			// other result passes through unchanged.
			return ret == KitPrintJobResult.Printed ? KitPrintJobResult.Success : ret;
		}

		private void OkButtonPrintSplit_GotFocus(object sender, System.EventArgs e)
		{
			// Focus resets the drop-down to a single placeholder heading. The drop-down handler
			// calls CreateCMI_MasterPrint only for users with the Manage right.
			this.OkButtonPrintSplit.KitContextMenuItems.Items.Clear();
			this.OkButtonPrintSplit.KitContextMenuItems.Items.Add(this.CMCHelper.CreateMenuHeading("creating..."));
		}
		private void OkButtonPrintSplit_DropDown(object sender, ContextPositionMenuArgs e)
		{
			if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.GlobalHost, UserAccessRights.Right.Manage))
			{
				CreateCMI_MasterPrint();
			}
		}

		protected override void CmdPrint_Execute(object sender, EventArgs e)
		{
			// The master command sets MainCall true, and the detail handlers set it false, before
			// the same shared print routines run.
			this.MainCall = true;
			this.Prepare_PrintJob(sender, e);
		}
		private void PrintMasterDistinct(object sender, EventArgs e)
		{
			this.MainCall = true;
			this.Print_Distinct(sender, e);
		}

		#region Detail

		private void CreateCMI_DetailPrint()
		{
			// The detail menu is rebuilt from scratch on each call. Every entry routes to
			// PrintDetailDistinct, and each item carries its own CallType_PrintSend value.
			this.ContextMenuDetail.Items.Clear();
			KryptonContextMenuItems kcmis = new KryptonContextMenuItems();
			kcmis.Items.Add(this.CMCHelper.CreateMenuHeading("Vorgang"));
			kcmis.Items.Add(this.CMCHelper.CreateItem("drucken", IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType_PrintSend._ostShow, new System.EventHandler( PrintDetailDistinct )));
			kcmis.Items.Add(this.CMCHelper.CreateItem("als PDF abspeichern", Properties.Resources.Pdf_16, IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType_PrintSend._ostExport, new System.EventHandler( PrintDetailDistinct )));
			// The Excel export entry appears only for users with the Individual03 right.
			if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.GlobalHost, UserAccessRights.Right.Individual03))
			{
				kcmis.Items.Add(this.CMCHelper.CreateItem("in EXCEL Datei abspeichern", Properties.Resources.ExcelExport_16, IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType_PrintSend._ostExportKlaren, new System.EventHandler( PrintDetailDistinct )));
			}
			kcmis.Items.Add(this.CMCHelper.CreateSeparator());
			kcmis.Items.Add(this.CMCHelper.CreateItem("als EMail senden", Properties.Resources.SendMail_16, IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType_PrintSend._ostSendKlaren, new System.EventHandler( PrintDetailDistinct )));
			this.ContextMenuDetail.Items.Add(kcmis);
			this.ContextMenuDetail.Show();
		}
		private void CmdPrintDetail_Execute(object sender, EventArgs e)
		{
			// Without the Manage right the command does nothing and no menu is shown.
			if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.GlobalHost, UserAccessRights.Right.Manage))
			{
				this.CreateCMI_DetailPrint();
			}
		}
		private void PrintDetailList(object sender, System.EventArgs e)
		{
			this.MainCall = false;
			this.Prepare_PrintJob(sender, e);
		}
		private void PrintDetailDistinct(object sender, System.EventArgs e)
		{
			this.MainCall = false;
			this.Print_Distinct(sender, e);
		}

		#endregion

		#region TypedEvents

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			// The base close runs first. Each session is then disposed and nulled, so a repeated
			// close does not dispose it twice.
			if (this._SessionMahnungEinerRechnung != null)
			{
				this._SessionMahnungEinerRechnung.Dispose();
				this._SessionMahnungEinerRechnung = null;
			}
			if (this._SessionAbZuBetragsmaessigVorRBEinerRechnung != null)
			{
				this._SessionAbZuBetragsmaessigVorRBEinerRechnung.Dispose();
				this._SessionAbZuBetragsmaessigVorRBEinerRechnung = null;
			}
		}

		#endregion

		private void filteredDataSetManager_PrepareFilterContextMenu(object sender, IxvoTia.Wo5.GUIBase.Helpers.FilteredDataSetManager.PrepareFilterContextMenuEventArgs e)
		{
			// Every filter name passes through a per-page switch, which hides it, gives it a
			// page-specific label, or uses its default display name.
			foreach (string filtername in e.Names)
			{
				switch (this.OkNavigatorContent.SelectedPage.Name)
				{
					// These pages hide both "Ohne" filters and list every other filter under its
					// display name.
					case PageName_AlleVorgaenge:
					case PageName_Gutschrift:
					case PageName_Bestellung:
						if (filtername == FilterName_Ohne_Rechnung) { continue; }
						if (filtername == FilterName_Ohne_Lieferschein) { continue; }
						e.SortedNamedFilters.Add(e.GetDisplayName(filtername), filtername);
						continue;
					case PageName_Angebot:
						if (filtername == FilterName_Ohne_Rechnung) { e.SortedNamedFilters.Add("Angebote für die noch keine Rechnung geschrieben wurde.", filtername); continue; }
						// Angebot is the only case that breaks instead of continuing, so only its
						// names reach the code after the switch.
						break;
					case PageName_Kostenschaetzung:
						if (filtername == FilterName_Ohne_Rechnung) { e.SortedNamedFilters.Add("Kostenschätzungen für die noch keine Rechnung geschrieben wurde.", filtername); continue; }
						if (filtername == FilterName_Ohne_Lieferschein) { e.SortedNamedFilters.Add("Kostenschätzungen für die noch kein Lieferschein geschrieben wurde.", filtername); continue; }
						e.SortedNamedFilters.Add(e.GetDisplayName(filtername), filtername);
						continue;
					case PageName_Auftragsbestaetigung:
						if (filtername == FilterName_Ohne_Rechnung) { e.SortedNamedFilters.Add("Auftragsbestätigungen für die noch keine Rechnung geschrieben wurde.", filtername); continue; }
						if (filtername == FilterName_Ohne_Lieferschein) { e.SortedNamedFilters.Add("Auftragsbestätigungen für die noch kein Lieferschein geschrieben wurde.", filtername); continue; }
						e.SortedNamedFilters.Add(e.GetDisplayName(filtername), filtername);
						continue;
					// Invoices hide the without-invoice filter but give the without-delivery-note
					// filter a specific label.
					case PageName_Rechnung:
						if (filtername == FilterName_Ohne_Rechnung) { continue; }
						if (filtername == FilterName_Ohne_Lieferschein) { e.SortedNamedFilters.Add("Rechnungen für die noch kein Lieferschein geschrieben wurde.", filtername); continue; }
						e.SortedNamedFilters.Add(e.GetDisplayName(filtername), filtername);
						continue;
					case PageName_Lieferschein:
						if (filtername == FilterName_Ohne_Rechnung) { e.SortedNamedFilters.Add("Lieferscheine für die noch keine Rechnung geschrieben wurde.", filtername); continue; }
						if (filtername == FilterName_Ohne_Lieferschein) { continue; }
						e.SortedNamedFilters.Add(e.GetDisplayName(filtername), filtername);
						continue;
					// Pages not listed show every filter under its default display name.
					default:
						e.SortedNamedFilters.Add(e.GetDisplayName(filtername), filtername);
						continue;
				}
				// On the Angebot page, FilterName_Ohne_Lieferschein gets the Angebote
				// delivery-note label here. Other names fall through to GetDisplayName on the next
				// line.
				if (filtername == FilterName_Ohne_Lieferschein) { e.SortedNamedFilters.Add("Angebote für die noch kein Lieferschein geschrieben wurde.", filtername); continue; }
				e.SortedNamedFilters.Add(e.GetDisplayName(filtername), filtername);
			}
			// Handled is set once, after every name has been processed.
			e.Handled = true;
		}

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			// Components are disposed only on an explicit dispose, not from a finalizer; the base
			// class is disposed in both cases.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
