/*
 * Sets up this main window's data grids, builds the plugin heading, answers menu commands and
 * opens plugins from a grid. Plugins are created through the local loader, either by a creation ID
 * alone or with a positional parameter array. The grid-driven methods share one pattern. The
 * shared ModalPluginOpened flag blocks a second call while one is running. A callback object is
 * handed to the plugin, and it writes the returned key into a captured local. The flag is always
 * cleared in a finally block, so the next call can open a plugin again.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Krypton.Toolkit;

using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Plugin.Communication;
using static IxvoTia.OfficeKit.Plugin.DbManager;

using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.LifetimeServices;

using IxvoTia.OfficeKit.DataBase.DataTableTyping;

using IxvoTia.Wo5.GUITools;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.ErrorHandling;

using IxvoTia.OfficeKit.Printing;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
	public partial class Wo5MainWindow : Wo5BasisWindow
	{
		#region GridRowHeight
		/// <summary>
		/// Applies the settings every grid gets, then adds the settings for the chosen appearance.
		/// The _NoAutomaticLayout variants match their counterparts except that they leave Dock
		/// untouched, so the caller positions the grid itself. Any property a case does not set
		/// keeps its current value, and an appearance with no case gets only the common block.
		/// </summary>
		protected void SetGridLayout(OKGridLight grid, GridAppearance gridAppearance)
		{
			grid.ColumnHeadersVisible				= true;
			grid.ColumnHeadersHeight				= _GridColumnHeadersHeight;
			grid.ColumnHeadersHeightSizeMode		= DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			grid.EditMode							= DataGridViewEditMode.EditOnEnter;
			grid.AllowUserToDeleteRows				= false;
			grid.AllowUserToResizeRows				= true;
			grid.ShowCellToolTips					= true;


			// DetailReadOnly hides row headers and allows multi-row selection. SettingsEditable
			// forbids new rows and column reordering. Only the two read-only appearance groups
			// also turn off row error display.
			switch (gridAppearance)
			{
				case GridAppearance.MasterReadOnly:
					grid.Dock							= DockStyle.Fill;
					grid.ReadOnly						= true;
					grid.AllowUserToAddRows				= false;
					grid.SelectionMode					= DataGridViewSelectionMode.FullRowSelect;
					grid.ShowCellErrors					= false;
					grid.ShowRowErrors					= false;
					break;
				case GridAppearance.MasterReadOnly_NoAutomaticLayout:
					grid.ReadOnly						= true;
					grid.AllowUserToAddRows				= false;
					grid.SelectionMode					= DataGridViewSelectionMode.FullRowSelect;
					grid.ShowCellErrors					= false;
					grid.ShowRowErrors					= false;
					break;
				case GridAppearance.MasterEditable:
					grid.Dock							= DockStyle.Fill;
					grid.ReadOnly						= false;
					grid.AllowUserToAddRows				= true;
					grid.SelectionMode					= DataGridViewSelectionMode.CellSelect;
					grid.ShowCellErrors					= false;
					break;
				case GridAppearance.MasterEditable_NoAutomticLayout:
					grid.ReadOnly						= false;
					grid.AllowUserToAddRows				= true;
					grid.SelectionMode					= DataGridViewSelectionMode.CellSelect;
					grid.ShowCellErrors					= false;
					break;
				case GridAppearance.DetailReadOnly:
					grid.ReadOnly						= true;
					grid.RowHeadersVisible				= false;
					grid.AllowUserToAddRows				= false;
					grid.MultiSelect					= true;
					grid.SelectionMode					= DataGridViewSelectionMode.FullRowSelect;
					grid.ShowCellErrors					= false;
					grid.ShowRowErrors					= false;
					break;
				case GridAppearance.SettingsEditable:
					grid.Dock							= DockStyle.Fill;
					grid.ReadOnly						= false;
					grid.AllowUserToAddRows				= false;
					grid.AllowUserToOrderColumns		= false;
					grid.SelectionMode					= DataGridViewSelectionMode.CellSelect;
					grid.ShowCellErrors					= false;
					break;
			}
		}

		/// <summary>
		/// Same settings as the OKGridLight overload, applied to an OKGrid. Both overloads must
		/// change together, or the two grid kinds will look and behave differently for the same
		/// appearance value.
		/// </summary>
		protected void SetGridLayout(OKGrid grid, GridAppearance gridAppearance)
		{
			grid.ColumnHeadersVisible = true;
			grid.ColumnHeadersHeight = _GridColumnHeadersHeight;
			grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			grid.EditMode = DataGridViewEditMode.EditOnEnter;
			grid.AllowUserToDeleteRows = false;
			grid.AllowUserToResizeRows = true;
			grid.ShowCellToolTips = true;


			switch (gridAppearance)
			{
				case GridAppearance.MasterReadOnly:
					grid.Dock = DockStyle.Fill;
					grid.ReadOnly = true;
					grid.AllowUserToAddRows = false;
					grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
					grid.ShowCellErrors = false;
					grid.ShowRowErrors = false;
					break;
				case GridAppearance.MasterReadOnly_NoAutomaticLayout:
					grid.ReadOnly = true;
					grid.AllowUserToAddRows = false;
					grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
					grid.ShowCellErrors = false;
					grid.ShowRowErrors = false;
					break;
				case GridAppearance.MasterEditable:
					grid.Dock = DockStyle.Fill;
					grid.ReadOnly = false;
					grid.AllowUserToAddRows = true;
					grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
					grid.ShowCellErrors = false;
					break;
				case GridAppearance.MasterEditable_NoAutomticLayout:
					grid.ReadOnly = false;
					grid.AllowUserToAddRows = true;
					grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
					grid.ShowCellErrors = false;
					break;
				case GridAppearance.DetailReadOnly:
					grid.ReadOnly = true;
					grid.RowHeadersVisible = false;
					grid.AllowUserToAddRows = false;
					grid.MultiSelect = true;
					grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
					grid.ShowCellErrors = false;
					grid.ShowRowErrors = false;
					break;
				case GridAppearance.SettingsEditable:
					grid.Dock = DockStyle.Fill;
					grid.ReadOnly = false;
					grid.AllowUserToAddRows = false;
					grid.AllowUserToOrderColumns = false;
					grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
					grid.ShowCellErrors = false;
					break;
			}
		}
		#endregion GridRowHeight


		/// <summary>
		/// Joins the title parts, skipping any part that is empty. For example, title "A", subtitle
		/// "B" and sub-subtitle "C" give "A: B (C)". With an empty subtitle the result is "A (C)",
		/// and with both parts empty it is just "A".
		/// </summary>
		protected void UpdatePluginTitelValues()
		{
			string Title = PluginTitle;

			if (PluginSubTitle.Length > 0)
			{
				Title = Title + ": " + PluginSubTitle;
			}

			if (PluginSubSubTitle.Length > 0)
			{
				Title = Title + " (" + PluginSubSubTitle + ")";
			}

			OkHeaderGroupMain.ValuesPrimary.Heading = Title;
			// The header's description line shows PluginDate, not part of the title.
			OkHeaderGroupMain.ValuesPrimary.Description = PluginDate;
		}


        /// <summary>
        /// Switches the history list between per-workstation and shared storage, but only for a
        /// user with the options right. The change is confirmed by dialog and only takes effect
        /// after the application restarts.
        /// </summary>
        private void Settings_History(object sender, EventArgs e)
        {
            if (GUIHelpers.HasUserRight(UserAccessRights.StandardScopes.Einstellungen,
                                              UserAccessRights.Einstellungen.Datei_Optionen,
                                              true))
            {
                string LocalStorage_Txt = string.Empty;
                string Default_Shared_Txt = string.Empty;

                // The two texts swap with the current mode. The first names what is shown now and
                // the second what will be shown after the change. For example, with
                // UseGlobalStorage true, the user reads that shared entries are shown now and
                // local entries will be shown after restart.
                if (HistoryService.UseGlobalStorage)
                {
                    LocalStorage_Txt = "die gemeinsamen Einträge aller Arbeitsplätze";
                    Default_Shared_Txt = "jeweils die Einträge des lokalen Arbeitsplatzes";
                }
                else
                {
                    LocalStorage_Txt = "jeweils die Einträge des lokalen Arbeitsplatzes";
                    Default_Shared_Txt = "die gemeinsamen Einträge aller Arbeitsplätze";
                }

                DialogResult Res = MessageBox.Show("In der Liste 'Zuletzt bearbeitete Aufträge, Adressen und Schriftverkehr' werden im Moment " + LocalStorage_Txt + " angezeigt" + Environment.NewLine +
                                                   Environment.NewLine +
                                                   "Wollen Sie dies ändern?" + Environment.NewLine +
                                                   Environment.NewLine +
                                                   "Nach einem Neustart werden in der Liste dann " + Default_Shared_Txt + " angezeigt." + Environment.NewLine +
                                                   Environment.NewLine +
                                                   "Soll die Einstellung auf die neue Variante geändert werden?" + Environment.NewLine +
                                                   Environment.NewLine +
                                                   "(Damit die Einstellung wirksam werden wird WinOffice pro 5.3 beendet." + Environment.NewLine +
                                                   "Bitte starten Sie WinOffice pro 5.3 nach der Beendigung neu.)",
                                                   "Einstellung: Zuletzt bearbeitete Aufträge, Adressen und Schriftverkehr",
                                                   MessageBoxButtons.YesNo,
                                                   MessageBoxIcon.Question);

                if (Res == DialogResult.Yes)
                {
                    // The inverted flag is saved before the throw, because the exception leaves
                    // the method at once. ForceShutDownException is what ends the application, so
                    // the new setting is read on the next start.
                    ObjectBag.ConfiguratonManager.SetSetting(GlobalSetting.UseGlobalHistory, !HistoryService.UseGlobalStorage);
                    throw new ErrorHandler.ForceShutDownException("Neustart erforderlich!");
                }
            }
        }


        // menue: new mandant
        private void NewMandant(object sender, EventArgs e)
        {
            MessageBox.Show("<NewMandant> Must be implemented!");
        }


		// menue: open mandant
        private void OpenMandant(object sender, EventArgs e)
        {
            MessageBox.Show("<OpenMandant> Must be implemented!");
        }


        // menue: import
        private void ImportWo4xData(object sender, EventArgs e)
        {
            MessageBox.Show("<ImportWo4xData> Must be implemented!");
        }


        #region Sonstiges / WORT

		// DB Struct Test
        private void DBStructTest(object sender, EventArgs e)
        {
            // Runs a database structure update after an admin-right check and a Yes/No
            // confirmation.
            if (GUIHelpers.HasUserRight(UserAccessRights.StandardScopes.In_WORT,
                                              UserAccessRights.In_WORT.Administration_In_WORT,
                                              true))
            {
                string Msg = "Die Datenbankstruktur soll getestet und gegebenenfalls ergänzt werden." + Environment.NewLine + "Dies kann einige Zeit in anspruch nehmen." + Environment.NewLine + Environment.NewLine + "Soll jetzt fortgefahren werden?";

                if (MessageBox.Show(Msg, "Bestätigung", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
					IDataBaseManager DBManager = ObjectBag.DataBaseManager;
					// A return of 0 is treated as success. Any other value offers exactly one
					// repeat of the same update, whose result is not shown to the user.
					if (DBManager.UpdateDataBase(null) == 0)
					{
						MessageBox.Show("Die Struktur der Datenbanken wurde getestet und ergänzt.", "WinOffice pro 5.3");
					}
					else
					{
						if(MessageBox.Show("Die Struktur der Datenbanken konnte nicht ergänzt werden!" + Environment.NewLine + "Soll der Strukturtest noch einmal durchgeführt werden?", "WinOffice pro 5.3", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							DBManager.UpdateDataBase(null);
						}
					}
                }
            }
        }


		// user manager
        private void CmdBenutzerverwaltung_Execute(object sender, EventArgs e)
        {
			// Starts the plugin registered under this creation ID, with no parameters.
			Loader.GetLocalLoader().CreatePluginInstance("#Internal.UserManagement.Allgemein+Benutzer");
        }
		#endregion Sonstiges / WORT

		#region Administration - Datenbank
        /// <summary>
        /// This handler and the three that follow each create the same DbAdminTools plugin. The
        /// single string in the parameter array picks the action, so these strings must match what
        /// that plugin expects.
        /// </summary>
        private void MdacMSJetRepair(object sender, EventArgs e)
        {
			Loader.GetLocalLoader().CreatePluginInstance("#Internal.DbAdminTools", new object[] { "DB_MdacMsjetRepair" });
        }

        private void DBBackup(object sender, EventArgs e)
        {
			Loader.GetLocalLoader().CreatePluginInstance("#Internal.DbAdminTools", new object[] { "DB_Backup" });
		}
        private void DBRestoreBackup(object sender, EventArgs e)
        {
			Loader.GetLocalLoader().CreatePluginInstance("#Internal.DbAdminTools", new object[] { "DB_RestoreBackup" });
		}

		private void DBReorganize(object sender, EventArgs e)
		{
			Loader.GetLocalLoader().CreatePluginInstance("#Internal.DbAdminTools", new object[] { "DB_Reorganize" });
		}
		#endregion Administration - Datenbank


		


		#region -TypedGrid: X_TableType

		/// <summary>
		/// Opens the plugin named by CreationID and returns the key it reports back through the
		/// callback. It returns -1 when another plugin from this window is already open. It returns
		/// 0 when no modal plugin could be obtained or the callback never fired.
		/// </summary>
		protected int BezugAufRemote_FromGrid<TableType>(OKGrid DGV,
														 string CreationID,
														 CallMode Mode,
														 DataTableInBindingSourceTools.CurrentRowSelector Selector,
														 TableKey RelatedID,
														 TypedTableTypedKey<TVorgang, int>[] BezugAuf_ImportIDs,
														 TypedTableTypedKey<TVorgangHistorie, int> BezugAuf_History,
														 bool UseInfoRows,
														 bool UseEmptyRows)

		    where TableType : AnyTable, new()
		{
			// Re-entry guard. The flag is only checked and set here and in the sibling methods, so
			// one window runs at most one such plugin at a time.
			if (ModalPluginOpened)
			{
				return -1;
			}

			int ID = 0;

			try
			{
				ModalPluginOpened = true;
				// The anonymous delegate captures the local ID. Each callback from the plugin
				// overwrites the value this method returns and, when a selector is given, moves
				// the grid's current row to that key.
				CallbackMessageHandler<TypedTableTypedKey<TableType, int>> CB = delegate(CallbackMessages<TypedTableTypedKey<TableType, int>> sender, TypedTableTypedKey<TableType, int> ttID)
																			   {
																				   ID = ttID.TypedKey;
																				   if (Selector != null)
																				   {
																					   Selector.SelectCurrentRowByKey(ID);
																				   }
																			   };

				// The callback object is disposed after the plugin call returns.
				using (CallbackMessages<TypedTableTypedKey<TableType, int>> cbm = new CallbackMessages<TypedTableTypedKey<TableType, int>>(this, CB))
				{
					Cursor.Current = Cursors.WaitCursor;

					// This positional order is what the created plugin receives. Changing the
					// order or the count means changing the plugin that reads it.
					object[] PluginParams = new object[] { cbm, RelatedID, BezugAuf_ImportIDs, BezugAuf_History, UseInfoRows, UseEmptyRows, true };

					ILocalLoader LocLoader = Loader.GetLocalLoader();
					// In Remoting_NoResult mode the instance is driven as a print remoter with
					// this window's handle. Its print result is not used here, so only the
					// callback can set the returned ID.
					if (Mode == CallMode.Remoting_NoResult)
					{
						using (IDisposable IPL = LocLoader.CreatePluginInstance(CreationID, PluginParams) as IDisposable)
						{
							    using (PluginContainer<IPrintRemoter> Pl = new PluginContainer<IPrintRemoter>(IPL as MarshalByRefObject))
							    {
							    	switch (Pl.Plugin.InvokeRemotePrinting(Handle, true))
							    	{
							    		case KitPrintJobResult.Aborted:
							    			break;
							    		case KitPrintJobResult.Printed:
							    			break;
							    		case KitPrintJobResult.WarningsExisted:
							    			break;
							    	}
							    }
						}


					}
					else
					{
						using (PluginContainer<IModalUIPlugin> Pl = new PluginContainer<IModalUIPlugin>(LocLoader.CreatePluginInstance(CreationID, PluginParams) as MarshalByRefObject))
						{
							// If no modal plugin is available, the method returns 0 without
							// opening anything. The finally block still clears the guard flag.
							if (Pl.Plugin == null)
							{
								return 0;
							}

							Pl.Plugin.OpenModal();
						}
					}

					Cursor.Current = Cursors.Default;
				}
			}
			finally
			{
				// Clearing the flag in finally keeps exceptions and early returns from leaving it
				// set. If it stayed set, every later call would return -1.
				ModalPluginOpened = false;
			}

			return ID;
		}


		// TypedGrid
		protected int CmdNewEditRemote_FromGrid<TableType>(OKGrid DGV,
															string CreationID,
															CallMode Mode,
															DataTableInBindingSourceTools.CurrentRowSelector Selector,
															TableKey RelatedID,
															Dictionary<string, string> Presets)

		    where TableType : AnyTable, new()
		{
			// DialogResult
			KitDialogResult Ident;
			// Convenience overload for callers that do not need the dialog result; it is
			// discarded.
			return CmdNewEditRemote_FromGrid<TableType>(DGV, CreationID, Mode, Selector, RelatedID, Presets, out Ident);
			// EndDialogResult
		}


		// TypedGrid
		protected int CmdNewEditRemote_FromGrid<TableType>(OKGrid DGV,
															string CreationID,
															CallMode Mode,
															DataTableInBindingSourceTools.CurrentRowSelector Selector,
															TableKey RelatedID,
															Dictionary<string, string> Presets,
				out				KitDialogResult DialogResult)

		    where TableType : AnyTable, new()
		{
			// DialogResult
			DialogResult = KitDialogResult.Cancel;
			// EndDialogResult

			if (ModalPluginOpened)
			{
				// DialogResult was already set to Cancel above, because an out parameter must be
				// assigned before any return. The -1 and 0 paths therefore report Cancel.
				return -1;
			}

			// ID is the return value. It stays 0 unless a current-row key is read or the callback
			// reports a key.
			int ID = 0;

			try
			{
				ModalPluginOpened = true;
				CallbackMessageHandler<TypedTableTypedKey<TableType, int>> CB = delegate(CallbackMessages<TypedTableTypedKey<TableType, int>> sender, TypedTableTypedKey<TableType, int> ttID)
																			   {
																				   ID = ttID.TypedKey;
																				   if (Selector != null)
																				   {
																					   Selector.SelectCurrentRowByKey(ID);
																				   }
																			   };

				using (CallbackMessages<TypedTableTypedKey<TableType, int>> cbm = new CallbackMessages<TypedTableTypedKey<TableType, int>>(this, CB))
				{
					// Without a grid, the method shows an error message and returns 0 with
					// DialogResult Cancel.
					if (DGV != null)
					{
						Cursor.Current = Cursors.WaitCursor;
						// A double-click opens the window in its plug-in's domain while the grid still holds the
						// mouse (Mono: one X connection per domain): the grid lets it go, else it keeps every click.
						DGV.Capture = false;

						object[] PluginParams = null;

						CallMode CalleeInterfaceSignature = Mode;

						// Builds the positional parameter array for each mode. Only the
						// ResultingId modes pass the callback object, so only they can have a new
						// key reported back.
						switch (CalleeInterfaceSignature)
						{
							#region EmptyNew_ResultingId, TemplateNew_ResultingId
							case CallMode.EmptyNew_ResultingId:
							case CallMode.TemplateNew_ResultingId:
								{
									// The callback always comes first, then RelatedID if present,
									// then Presets if present. For example, a null RelatedID with
									// non-null Presets gives { cbm, Presets }, and both present
									// give { cbm, RelatedID, Presets }.
									if (Presets != null)
									{
										if (RelatedID == null)
										{
											PluginParams = new object[] { cbm, Presets };
										}
										else
										{
											PluginParams = new object[] { cbm, RelatedID, Presets };
										}
									}
									else
									{
										if (RelatedID == null)
										{
											PluginParams = new object[] { cbm };
										}
										else
										{
											PluginParams = new object[] { cbm, RelatedID };
										}
									}
								}
								break;
							#endregion EmptyNew_ResultingId, TemplateNew_ResultingId


							#region FromExistingNew_NoResult, Edit_NoResult, Remoting_NoResult
							case CallMode.FromExistingNew_NoResult:
							case CallMode.Edit_NoResult:
							case CallMode.Remoting_NoResult:
								{
									// These modes work on the grid's current row. Its typed
									// primary key is sent to the plugin and also becomes the
									// returned ID, since no callback is passed.
									TypedTableTypedKey<TableType, int> CreateInstanceParameters = GetPrimaryKeyOfCurrentRow<TableType>(DGV);

									if (CreateInstanceParameters == null)
									{
										// With no current row, the method returns 0 and nothing is
										// opened.
										return 0;
									}

									ID = CreateInstanceParameters.TypedKey;

									if (Presets != null)
									{
										PluginParams = new object[] { CreateInstanceParameters, Presets };
									}
									else
									{
										PluginParams = new object[] { CreateInstanceParameters };
									}
								}
								break;
							#endregion FromExistingNew_NoResult, Edit_NoResult, Remoting_NoResult

							#region FromExistingNew_ResultingID
							case CallMode.FromExistingNew_ResultingId:
								{
									// The current row's key is passed first and the callback
									// second. ID starts as the source row's key, and the plugin
									// can replace it with a new key through the callback.
									TypedTableTypedKey<TableType, int> CreateInstanceParameters = GetPrimaryKeyOfCurrentRow<TableType>(DGV);

									if (CreateInstanceParameters == null)
									{
										return 0;
									}

									ID = CreateInstanceParameters.TypedKey;

									if (Presets != null)
									{
										PluginParams = new object[] { CreateInstanceParameters, cbm, Presets };
									}
									else
									{
										PluginParams = new object[] { CreateInstanceParameters, cbm };
									}

								}
								break;
							#endregion FromExistingNew_ResultingID

							// Any other mode passes only Presets, or an empty array. RelatedID and
							// the callback are not sent.
							default:
								{
									if (Presets != null)
									{
										PluginParams = new object[] { Presets };
									}
									else
									{
										PluginParams = new object[0];
									}
								}
								break;
						}

						ILocalLoader LocLoader = Loader.GetLocalLoader();
						// Remoting_NoResult is the only mode that runs the instance as a print
						// remoter instead of opening it modally.
						if (Mode == CallMode.Remoting_NoResult)
						{
							using (IDisposable IPL = LocLoader.CreatePluginInstance(CreationID, PluginParams) as IDisposable)
							{
								    using (PluginContainer<IPrintRemoter> Pl = new PluginContainer<IPrintRemoter>(IPL as MarshalByRefObject))
								    {
										// DialogResult
								    	switch (Pl.Plugin.InvokeRemotePrinting(Handle, true))
								    	{
								    		// Mapping of print results: Aborted gives Abort,
								    		// WarningsExisted gives Ignore, and Printed or any
								    		// other value gives OK.
								    		case KitPrintJobResult.Aborted:
								    			DialogResult = KitDialogResult.Abort;
								    			break;
								    		case KitPrintJobResult.Printed:
								    		default:
								    			DialogResult = KitDialogResult.OK;
								    			break;
								    		case KitPrintJobResult.WarningsExisted:
								    			DialogResult = KitDialogResult.Ignore;
								    			break;
										}
										// EndDialogResult
								    }
							}
						}
						else
						{
							// The instance is wrapped as a modal UI plugin. If it is not
							// available, the method returns 0 with DialogResult still Cancel.
							using (PluginContainer<IModalUIPlugin> Pl = new PluginContainer<IModalUIPlugin>(LocLoader.CreatePluginInstance(CreationID, PluginParams) as MarshalByRefObject))
							{
								if (Pl.Plugin == null)
								{
									return 0;
								}

								// The dialog result comes from the plugin's OpenModal. Any
								// callback that arrives before the container is disposed can still
								// change ID.
								DialogResult = Pl.Plugin.OpenModal();
							}
						}

						Cursor.Current = Cursors.Default;
					}
					else
					{
						MessageBox.Show("Das zughörige Datengrid ist nicht angebunden.", "Neu", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
			finally
			{
				ModalPluginOpened = false;
			}

			return ID;
		}


		// TypedGrid
		protected int CmdNewEditRemote_FromGrid<TableType>(OKGrid DGV,
															string CreationID,
															CallMode Mode,
															DataTableInBindingSourceTools.CurrentRowSelector Selector)

		    where TableType : AnyTable, new()
		{
			// Shortest overload. It passes no RelatedID and no Presets, so for example
			// EmptyNew_ResultingId sends just { cbm }.
			return CmdNewEditRemote_FromGrid<TableType>(DGV, CreationID, Mode, Selector, null, null);
		}
		#endregion -TypedGrid: X_TableType
    }
}
