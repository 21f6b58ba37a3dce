/*
 * Loads and reloads the data sets behind this master-detail window and merges pushed refreshes
 * into them while keeping grid selections. InitFilteredDataSetManager waits on the shared
 * DataInitSync event for a running load and asks that load to abort once. When a load had already
 * finished, it unbinds the grids before handing the keys to filteredDataSetManager. LoadDataSet
 * fetches one set according to its loader mode, keeping per-key loader helpers in
 * DataSetKey2LoaderHelpers; refresh-service helpers push later changes through the callback from
 * GetRefreshCallback. Posted refreshes run one after another, and RefreshDataSetImp merges each
 * with bindings suspended, resuming masters before details.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;

using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.Remoting.Data;
using IxvoTia.OfficeKit.Helpers;
using static IxvoTia.OfficeKit.Helpers.OperationThread;
using IxvoTia.OfficeKit.Memento;
using static IxvoTia.OfficeKit.Memento.ConfigAccess;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;

using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.Wo5.GUITools;

using GuiFilterCond = IxvoTia.OfficeKit.Data.Conditions.SqlConditionObject;
using PluginDbManager = IxvoTia.OfficeKit.Plugin.PluginInterfaces.IDataBaseManager;
using RefreshService = IxvoTia.OfficeKit.Data.IRefreshService;
using RefreshedDs = System.Data.DataSet;
using DbSyncMessages = IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<System.Data.DataSet>;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
	public partial class Wo5MasterDetailFiltered : Wo5MasterDetailWindow, IMementoOwner
	{
		#region Data Init
		/// <summary>
		/// Starts or restarts the load of every data set key; DataInitSync is the one event shared
		/// by successive loads and is reset here before it is reused.
		/// </summary>
		protected void InitFilteredDataSetManager()
		{
			// Called inside the finish of the running load (its status bar pumps messages): the wait below would
			// wait for that finish, lower on this stack, to return. The new load begins once it has.
			if (this.IsFininshingInit)
			{
				this.InitRequestedWhileFinishing = true;
				return;
			}
			using (ConfigAccessSession Session = new ConfigAccessSession())
			{
				if (DataInitSync != null)	// Bedeutet, dass die Daten-Initialisierung noch im gange ist!
				{
					const int SingleShot = 50;	// Zeit die zwischen zwei Abfragen gewartet wird (in Millisekunden)
					bool IsFirstTry = true;	// Abbruch-Anforderung nur einmal absetzen

					// The bar's enabled state is saved so the finally block puts back exactly what
					// it was, not simply true.
					bool EnableStateBackup = this.OkPreselectBarMaster.Enabled;
					
					try
					{
						// Polls in 50 ms steps instead of blocking, so the dispose check and
						// message pumping run between waits.
						while (!DataInitSync.WaitOne(SingleShot, false))
						{
							if (IsFirstTry)
							{
								// The flag is only set while a caller is polling here; a second
								// caller polling at the same time throws, and the exception leaves
								// this method after the finally below has run.
								if (this.InitAbortRequestPending)
								{
									throw new InvalidOperationException("Mehrfach Aufträge an Daten-Initialisierung sind nicht möglich.");
								}

								this.InitAbortRequestPending = true;

								this.OkPreselectBarMaster.Enabled = false;	// Eingaben im GUI abschalten, um neuen Request zu verhindern
								filteredDataSetManager.RequestInitAbort();
								IsFirstTry = false;
							}

							// If the window closes while waiting, no new load is started; the
							// finally still resets the event, the flag and the bar.
							if (this.IsDisposed || this.Disposing)
							{
								return;
							}

							if (!this.IsFininshingInit)	// Vermeidet Doppeltes ausführen nach einem forzierten Sync-Event!
							{
								Application.DoEvents();	// Präventiv Doppelinitialisierung bei vielem User-Input verhindern
							}
						}
					}
					finally
					{
						// Reset makes the event unsignalled again so the load started below can
						// signal it when it ends; this also runs on the dispose return and on a
						// throw.
						DataInitSync.Reset();
						this.InitAbortRequestPending = false;
						this.OkPreselectBarMaster.Enabled = EnableStateBackup;
					}
				}
				else
				{
					// On the first call the event is created unsignalled and handed to the manager
					// with the keys.
					DataInitSync = new ManualResetEvent(false);
				}
				
				try
				{
					// Wenn notwendig alles rund ums GUI aushängen:
					string[] DataSetKeys;

					if (this.InitFinished)	// Zu On-Demand: Erneute Init-Notwendigkeit entstanden (z.B. Master-Parameter Änderung)
					{
						// If pending edits cannot be saved, no reload happens and the event is
						// signalled again, so a later call finds no load running.
						if (!this.SaveAllDataSets())
						{
							this.DataInitSync.Set();
							return;
						}
							
						this.InitFinished = false;
						// Layout and refreshes stay suspended while the active page's selections
						// are stored and the state is passed through GetState and SetState.
						this.SuspendLayout();
						this.filteredDataSetManager.SuspendRefreshes();
						try
						{
							this.StoreSelections(ActualPage);
							this.SetState(this.GetState());
						}
						finally
						{
							this.filteredDataSetManager.ResumeRefreshes(false);
							this.ResumeLayout();
						}

						// Refresh-service helpers are disposed and dropped so LoadDataSet creates
						// new ones on the next load; session helpers stay registered. Keys are
						// collected first because the dictionary cannot change while it is
						// enumerated.
						Stack<string> DropKeyStack = new Stack<string>();
						foreach (KeyValuePair<string, object> Pair in DataSetKey2LoaderHelpers)
						{
							if (Pair.Value is RefreshService)
							{
								((IDisposable)Pair.Value).Dispose();
								DropKeyStack.Push(Pair.Key);
							}
						}
						while (DropKeyStack.Count > 0)
						{
							DataSetKey2LoaderHelpers.Remove(DropKeyStack.Pop());
						}

						// Keys come from the grid mapping dictionary, and each one is unbound
						// before the manager loads it again.
						DataSetKeys = this.GetDataSetKeys();
						foreach (string DataSetKey in DataSetKeys)
						{
							this.UnbindForReninitialization(DataSetKey);
						}
					}
					else
					{
						DataSetKeys = this.GetDataSetKeys();
					}
						
					// Whether the manager loads in the background follows _BackgroundInit.
					this.filteredDataSetManager.Initialize(this.Wo5StatusBarMain, this, DataSetKeys, DataInitSync, this._BackgroundInit);
				}
				catch (Exception Exception)
				{
					// Failures from saving, unbinding or starting the load end up here and are
					// shown to the user.
					MessageBox.Show(this, String.Format("Ein Fehler hat die Initialisierung der Daten unterbrochen:{0}{1}"
																, Environment.NewLine
																, Exception.Message),
							"Daten-Initialisierung",
							MessageBoxButtons.OK,
							MessageBoxIcon.Exclamation);
 
						DataInitSync.Set();	// Falls was im Wege ist... Achtung: Damit wird bestätigt, es seien alle Daten da!
				}
			}
		}

		#region Data Refreshing
		/// <summary>
		/// Entry point for pushed refreshes: during this key's own database update the refresh is
		/// applied directly; otherwise it is posted with BeginInvoke and queued in arrival order.
		/// </summary>
		protected virtual void RefreshDataSet(DbSyncMessages sender, RefreshedDs RefreshSet, string DataSetKey)
		{
			if (IsInsideDbUpdate(DataSetKey))
			{
				this.RefreshDataSetImp(sender, RefreshSet, DataSetKey);
			}
			else
			{
				this.BeginInvoke(new RefreshDataSetInvoker(this.RefreshDataSetInOrder), sender, RefreshSet, DataSetKey);
			}
		}

		/// <summary>
		/// Filled only by RefreshDataSetInOrder, which runs through BeginInvoke, so the queue is
		/// only touched on the form's thread.
		/// </summary>
		private readonly Queue<Action> PostedRefreshes = new Queue<Action>();
		private bool ApplyingPostedRefreshes;

		/// <summary>
		/// Applies the posted refreshes one after the other, in the order they came. Applying one pumps messages
		/// (DoEvents, the status bar), which runs the refreshes posted meanwhile: applied inside it, a newer set
		/// was merged over by the older one when that went on (a printed payment's tick taken back by the refresh
		/// of its load). So one posted while another is applied waits for it.
		/// </summary>
		private void RefreshDataSetInOrder(DbSyncMessages sender, RefreshedDs RefreshSet, string DataSetKey)
		{
			PostedRefreshes.Enqueue(() => this.RefreshDataSetImp(sender, RefreshSet, DataSetKey));
			if (ApplyingPostedRefreshes)
				return;
			// If a refresh throws, the flag is still cleared, and any entries left over are
			// applied by the next posted refresh.
			ApplyingPostedRefreshes = true;
			try
			{
				while (PostedRefreshes.Count > 0)
					PostedRefreshes.Dequeue()();
			}
			finally
			{
				ApplyingPostedRefreshes = false;
			}
		}

		/// <summary>
		/// Merges RefreshSet into the set held for the key while every bound grid is suspended,
		/// then restores bindings and selections; on every path past the dispose checks RefreshSet
		/// is cleaned at the end.
		/// </summary>
		protected virtual void RefreshDataSetImp(DbSyncMessages sender, RefreshedDs RefreshSet, string DataSetKey)
		{
			if (this.Disposing || this.IsDisposed) { return; }		// Beim Schließen des Fensters...

			bool IsStatusBarChanged = false;
			// The status bar is only used while the window is visible and no modal plugin is open.
			if (this.Visible && !ModalPluginOpened)
			{
				// Pumping messages can close the window, which is why disposal is checked again
				// right after.
				Application.DoEvents();		// Falls sich gerade was getan hat ;-)

				if (this.Disposing || this.IsDisposed) { return; }		// Beim Schließen des Fensters...
				
				this.Wo5StatusBarMain.UseMainProcesseFeedback = true;
				this.Wo5StatusBarMain.SendMessage("Daten werden aktualisiert!", "Synchronisation", KitMessageType.Information);
				IsStatusBarChanged = true;
			}

			//**********

			// Bei Änderung in DataSet muss auch Bindings-Abwicklung stattfinden...
			Dictionary<string, BindingSourceToDataGridMapping> SourceMapping;
			// A key with no grid mappings has nothing to refresh; the status bar is reset if it
			// was switched on above and the pushed data set is cleaned before returning.
			if (!DataSetKey2BindingSourceToDataGridMappings.TryGetValue(DataSetKey, out SourceMapping))
			{
				if (IsStatusBarChanged)
				{
					this.Wo5StatusBarMain.UseMainProcesseFeedback = false;
					this.Wo5StatusBarMain.Finished();
				}
				DataSetHelpers.CleanDS(RefreshSet);
				return;
			}

			// Masters and details are kept apart so the finally block can work in order: master
			// bindings, master selections, detail bindings, detail selections.
			Stack<KeyValuePair<DataGridView, GridSelectionSettings>> BlindGridStateStack = new Stack<KeyValuePair<DataGridView, GridSelectionSettings>>();
			Stack<KeyValuePair<DataGridView, GridSelectionSettings>> BlindDetailGridStateStack = new Stack<KeyValuePair<DataGridView, GridSelectionSettings>>();

			Stack<BindingSourceToDataGridMapping> BlindMasterStack = new Stack<BindingSourceToDataGridMapping>();
			Stack<BindingSourceToDataGridMapping> BlindDetailStack = new Stack<BindingSourceToDataGridMapping>();

			foreach (BindingSourceToDataGridMapping Mapping in SourceMapping.Values)	// Binding ausklinken...
			{
				GridSelectionSettings SelectionSettings;
				if (Mapping.ParentInRelation == null)	// Master:
				{
					BlindMasterStack.Push(Mapping);
					if (Mapping.Grid != null)
					{
						// The selection is captured against the table attached to the binding
						// source before binding is suspended.
						SelectionSettings = GridSelectionSettings.CreateInstance(Mapping.Grid, DataTableInBindingSourceTools.GetAttachedDataTable(Mapping.Source));
						BlindGridStateStack.Push(new KeyValuePair<DataGridView, GridSelectionSettings>(Mapping.Grid, SelectionSettings));
					}
				}
				else									// Kind:
				{
					BlindDetailStack.Push(Mapping);
					if (Mapping.Grid != null)
					{
						SelectionSettings = GridSelectionSettings.CreateInstance(Mapping.Grid, DataTableInBindingSourceTools.GetAttachedDataTable(Mapping.Source));
						BlindDetailGridStateStack.Push(new KeyValuePair<DataGridView, GridSelectionSettings>(Mapping.Grid, SelectionSettings));
					}
				}

				// OKGrid grids stop painting while other grids get their list-changed events
				// suspended; the resume below makes the same choice for each mapping.
				if (Mapping.Grid is OKGrid) { ((OKGridBase)Mapping.Grid).SuspendPaint(); }
				else { Mapping.Source.SuspendListChangedEvents(); }
				
				Mapping.Source.SuspendBinding();
			}
			// The AppStarting cursor stays until the finally block sets Default.
			Cursor.Current = Cursors.AppStarting;
			try
			{
				// Daten aktualisieren...
				DataSet _RefreshedDS = GetDataSet(DataSetKey);
				// With no set held for the key nothing is merged, and the status bar only reports
				// that no update was needed.
				if (_RefreshedDS == null)
				{
					this.Wo5StatusBarMain.SendMessage("nicht notwendig...", "Synchronisation", KitMessageType.Information);
					IsStatusBarChanged = true;
				}
				else
				{
					// RefreshJobBreak is passed to the merge as its job-break callback.
					DbManager.RefreshDataSet(_RefreshedDS, RefreshSet, this.IsInsideDbUpdate(DataSetKey), new DbManager.JobBreak(this.RefreshJobBreak));

					if (this.Visible && !ModalPluginOpened)
					{
						this.Wo5StatusBarMain.SendMessage("aktualisierte Daten werden bereitgestellt!", "Synchronisation", KitMessageType.Information);
						IsStatusBarChanged = true;
					}
				}
			}
			finally
			{
				// ...Binding wieder einhängen:
				while (BlindMasterStack.Count > 0)
				{
					// Each resume is wrapped on its own, so one failing mapping does not keep the
					// rest suspended.
					try
					{
						BindingSourceToDataGridMapping Mapping = BlindMasterStack.Pop();
						
						Mapping.Source.ResumeBinding();

						if (Mapping.Grid is OKGrid) { ((OKGridBase)Mapping.Grid).ResumePaint(false); }
						else { Mapping.Source.ResumeListChangedEvents(); }
						
						// ResetBindings(false) makes bound controls re-read the values; it does
						// not signal a schema change.
						Mapping.Source.ResetBindings(false);
					}
					catch { }
				}

				while (BlindGridStateStack.Count > 0)
				{
					try
					{
						KeyValuePair<DataGridView, GridSelectionSettings> Pair = BlindGridStateStack.Pop();
						Pair.Value.Restore(Pair.Key);

						// A current row that is off screen is scrolled to the top: with rows 0 to
						// 30 displayed and row 120 current, FirstDisplayedScrollingRowIndex
						// becomes 120. Y is -1 when there is no current cell, which skips this
						// step.
						Point _CurrentCell = Pair.Key.CurrentCellAddress;
						int _RowIndex = _CurrentCell.Y;
						if (_RowIndex >= 0)				// Sichtbarkeit an den Anfang der GridView bringen...
						{
							if ((Pair.Key.Rows.GetRowState(_RowIndex) & DataGridViewElementStates.Displayed) == 0)
							{
								Pair.Key.FirstDisplayedScrollingRowIndex = _RowIndex;
							}
						}
					}
					catch { }
				}

				// Details are only resumed after every master is resumed and has its selection
				// back.
				while (BlindDetailStack.Count > 0)
				{
					try
					{
						BindingSourceToDataGridMapping Mapping = BlindDetailStack.Pop();

						Mapping.Source.ResumeBinding();

						if (Mapping.Grid is OKGrid) { ((OKGridBase)Mapping.Grid).ResumePaint(false); }
						else { Mapping.Source.ResumeListChangedEvents(); }
						
						Mapping.Source.ResetBindings(false);
					}
					catch { }
				}
				while (BlindDetailGridStateStack.Count > 0)
				{
					try
					{
						KeyValuePair<DataGridView, GridSelectionSettings> Pair = BlindDetailGridStateStack.Pop();
						Pair.Value.Restore(Pair.Key);
						
						int _RowIndex = Pair.Key.CurrentCellAddress.Y;
						if (_RowIndex >= 0)				// Sichtbarkeit an den Anfang der GridView bringen...
						{
							if ((Pair.Key.Rows.GetRowState(_RowIndex) & DataGridViewElementStates.Displayed) == 0)
							{
								Pair.Key.FirstDisplayedScrollingRowIndex = _RowIndex;
							}
						}
					}
					catch { }
				}

				// ...und Status-Rückstellung:
				if (this.Visible && !ModalPluginOpened)
				{
					this.Wo5StatusBarMain.SendMessage("aktualisierte Daten werden angezeigt!", "Synchronisation", KitMessageType.Information);
					IsStatusBarChanged = true;
				}

				// The empty message clears the text that was just shown.
				if (this.Visible && !ModalPluginOpened)
				{
					this.Wo5StatusBarMain.SendMessage(String.Empty, String.Empty, KitMessageType.Information);
					IsStatusBarChanged = true;
				}

				// Finished runs only if this call switched the bar on or wrote to it.
				if (IsStatusBarChanged)
				{
					this.Wo5StatusBarMain.UseMainProcesseFeedback = false;
					this.Wo5StatusBarMain.Finished();
				}
				
				DataSetHelpers.CleanDS(RefreshSet);
				Cursor.Current = Cursors.Default;
			}
		}
		
		/// <summary>
		/// Job-break callback for the merge: while the window is visible it returns false at once;
		/// while it is hidden it pumps messages and returns true.
		/// </summary>
		private bool RefreshJobBreak()
		{
			if (this.Visible) { return false; }

			Application.DoEvents();
			return true;
		}

		/// <summary>
		/// Each callback captures its own key, so a pushed set is routed to RefreshDataSet for the
		/// key the callback was created for.
		/// </summary>
		protected virtual DbSyncMessages GetRefreshCallback(string DataSetKey)
		{
            return new DbSyncMessages(this, delegate(DbSyncMessages sender, RefreshedDs RefreshSet)
            {
					this.RefreshDataSet(sender, RefreshSet, DataSetKey);
            });
		}

		/// <summary>
		/// Re-reads the grid bindings of a key without touching its data; an unknown key does
		/// nothing.
		/// </summary>
		protected virtual void RefreshTablesOnGUI(string DataSetKey)
		{
			Dictionary<string, BindingSourceToDataGridMapping> SourceMapping;
			if (!DataSetKey2BindingSourceToDataGridMappings.TryGetValue(DataSetKey, out SourceMapping))
			{
				return;
			}
			
			foreach (BindingSourceToDataGridMapping Mapping in SourceMapping.Values)
			{
				Mapping.Source.ResetBindings(false);
			}
		}
		#endregion

		/// <summary>
		/// Returns the keys of the grid mapping dictionary in its enumeration order.
		/// </summary>
		protected virtual string[] GetDataSetKeys()
		{
			List<string> Result = new List<string>();
			
			foreach (string Key in DataSetKey2BindingSourceToDataGridMappings.Keys)
			{
				Result.Add(Key);
			}

			return Result.ToArray();
		}
		
		protected virtual DataSetLoaderInfos GetDataSetLoaderInfos(string DataSetKey)
		{
			string _DataSetURL, _FilterConfigName;
			GetDataSetAccessStrings(DataSetKey, out _DataSetURL, out _FilterConfigName);
			return new DataSetLoaderInfos(_DataSetURL, _FilterConfigName);
		}

		/// <summary>
		/// For example, company id C, plugin P and key Orders give the filter name "C.P_Orders",
		/// and the URL for the default server is built from that name.
		/// </summary>
		protected virtual void GetDataSetAccessStrings(string DataSetKey, out string DataSetURL, out string FilterConfigName)
		{
			FilterConfigName = String.Format("{0}.{1}_{2}", PluginInit.CompanyId, PluginInit.PluginId, DataSetKey);
            DataSetURL = OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.DefaultServer, ((IPluginHelperHandling)this).GetPluginInfo(), FilterConfigName);
		}

		/// <summary>
		/// Binds when the set is not on demand, or when it is on demand and a first load has
		/// already finished; otherwise only the hook runs. It returns false only when the key has
		/// no mappings.
		/// </summary>
		protected virtual bool FinishInitDefault(string DataSetKey, bool IsDataSetOnDemand)
		{
			if ( (IsDataSetOnDemand && this.InitFinished) || !IsDataSetOnDemand)
			{
				Dictionary<string, BindingSourceToDataGridMapping> Mappings;
				if (!this.DataSetKey2BindingSourceToDataGridMappings.TryGetValue(DataSetKey, out Mappings))
				{
					return false;
				}

				this.FinishInitDefault_PreBinding(DataSetKey, Mappings);

				foreach (BindingSourceToDataGridMapping Mapping in Mappings.Values)
				{
					Mapping.Grid.DataSource = Mapping.Source;

					// A null result means the manager has no filter info for this source; the grid
					// is then bound and nothing else is done.
					FilteredDataSetManager.DataTableFilterInfo FilterInfo = this.filteredDataSetManager[Mapping.Source];
					if (FilterInfo != null)
					{
						if (Mapping.ExtraFilter != null)
						{
							FilterInfo.TabCondition = Mapping.ExtraFilter;
						}
						if (Mapping.Grid is OKGridBase)
						{
							FilterInfo.DataGridsForPaintSuspend.Add((OKGridBase)Mapping.Grid);
						}
					}

					// Repaint über Parent managen:
					if (Mapping.ParentInRelation != null)
					{
						BindingSourceToDataGridMapping Parent = Mapping.ParentInRelation;
						FilteredDataSetManager.DataTableFilterInfo ParentFilterInfo = this.filteredDataSetManager[Parent.Source];
						if ((ParentFilterInfo != null) && (Mapping.Grid is OKGridBase))
						{
							ParentFilterInfo.DataGridsForPaintSuspend.Add((OKGridBase)Mapping.Grid);
						}
					}
				}

				this.FinishInitDefault_PostBinding(DataSetKey, Mappings);
				return true;
			}

			this.FinishInitDefault_NoBindingDemandYet(DataSetKey);
			return true;
		}

		// Überschriebene Klassen können ohne weiteren OnIdle-Check vor der Bindung den GUI-Anfangszustand richten
		// (z.B. Zeilenanzahl setzen...)
		protected virtual void FinishInitDefault_PreBinding(string DataSetKey, Dictionary<string, BindingSourceToDataGridMapping> Mappings)
		{
			// ERGAENZUNG: Überschreibbar!
		}

		protected virtual void FinishInitDefault_PostBinding(string DataSetKey, Dictionary<string, BindingSourceToDataGridMapping> Mappings)
		{
			// ERGAENZUNG: Überschreibbar!
		}
		protected virtual void FinishInitDefault_NoBindingDemandYet(string DataSetKey)
		{
			// ERGAENZUNG: Überschreibbar!
		}

		/// <summary>
		/// Returns the pages whose Key equals the data set key, in page-list order, or an empty
		/// array.
		/// </summary>
		private PageInfo[] GetPagesDefault(string DataSetKey, bool IsDataSetOnDemand)
		{
			List<PageInfo> Result = Pages.FindAll( delegate(PageInfo Testee) { return (Testee.Key == DataSetKey); } );
			return Result.ToArray();
		}

		/// <summary>
		/// After init this is the selected page; before that, it is the page named by ConfigId.
		/// </summary>
		protected KryptonPage GetFinishInitPage(ref bool FoundPage)
		{
			if (this.InitFinished)
			{
				return this.OkNavigatorContent.SelectedPage;
			}
			return GetFinishInitPage(ConfigId, ref FoundPage);
		}

		/// <summary>
		/// The fallback to the first page leaves FoundPage unchanged, so a caller can tell a match
		/// from a fallback.
		/// </summary>
		protected virtual KryptonPage GetFinishInitPage(string ConfigId, ref bool FoundPage)
		{
			if (this.OkNavigatorContent.Pages.Count == 0) { return null; } // Fenster ist ohne Tabs (z.B. Design-Mode ;-) )

			KryptonPage Page = this.OkNavigatorContent.Pages[ConfigId];
			if (Page != null)
			{
				FoundPage = true;
                return Page;
			}
			return this.OkNavigatorContent.Pages[0];
		}

		/// <summary>
		/// Every mapping is first unbound from the GUI, then unbound from its data in reverse of
		/// the sorted order.
		/// </summary>
		protected virtual bool UnbindForReninitialization(string DataSetKey)
		{
			Dictionary<string, BindingSourceToDataGridMapping> Mappings;
			if (!this.DataSetKey2BindingSourceToDataGridMappings.TryGetValue(DataSetKey, out Mappings))
			{
				return false;
			}

			List<BindingSourceToDataGridMapping> Mappings4Dynamic = new List<BindingSourceToDataGridMapping>();
			foreach (BindingSourceToDataGridMapping Mapping in Mappings.Values)
			{
				Mapping.UndindFromGUI();
				Mappings4Dynamic.Add(Mapping);
			}
			Mappings4Dynamic.Sort();			// Die Abhängigkeiten sind nur soweit klopapier-rollig implentiert, dass so funktionieren sollte:

			// ...und soweit wie möglich von den Abhängigkeiten lösen:
			int Tick = Mappings4Dynamic.Count;
			// Tick-- > 0 visits the indices from Count-1 down to 0; with 3 mappings it visits 2, 1
			// and 0.
			while (Tick-- > 0)
			{
				BindingSourceToDataGridMapping MappingCursor = Mappings4Dynamic[Tick];
				MappingCursor.UnbindFromData();
			}

			return true;
		}
		#endregion

		#region *** Specialized Methods ***
		/// <summary>
		/// Fetches one set for e.Key according to Infos.Mode. Modes other than Standard look up or
		/// create a per-key helper that is kept for later loads. Returns null if the form is
		/// disposed or the mode is unknown.
		/// </summary>
		private DataSet LoadDataSet(IOperationFeedback Feedback, FilteredDataSetManager.DataSetRequestEventArgs e, DataSetLoaderInfos Infos)
		{
			string DataSetKey = e.Key;
			DbManager.DbCallbackMessage[] KitMessages;			

			// Loader messages go to the feedback's handler, and the callback object is disposed
			// when the method returns.
			using (DbManager.DbCallbackMessage CallbackMessage = new DbManager.DbCallbackMessage(this, Feedback.SendMessageHandler))
			{
				KitMessages = new DbManager.DbCallbackMessage[] { CallbackMessage };

				DataSet Result = null;

				if (this.IsDisposed) { return Result; }	// Datenzeigiger-Manager ist entsorgt...

				DataSetLoaderMode LoaderMode = Infos.Mode;
                object LoaderHelper = null;

				switch (LoaderMode)
				{
                    case DataSetLoaderMode.RefreshService:
                    case DataSetLoaderMode.RefreshService_BigSet:
                    case DataSetLoaderMode.DirectQueryAccess:
                    case DataSetLoaderMode.PageSession:
                    case DataSetLoaderMode.TopSession:
                    case DataSetLoaderMode.Session:
						if (DataSetKey2LoaderHelpers.TryGetValue(DataSetKey, out LoaderHelper)) { break; }					// Nur beim Erstaufrauf besorgen...

						// DirectQueryAccess has no case here, so if no helper is registered for
						// its key it reaches default and throws.
						switch (LoaderMode)
						{
                            case DataSetLoaderMode.RefreshService:
                            case DataSetLoaderMode.RefreshService_BigSet:
								DbSyncMessages DbSyncCallback = GetRefreshCallback(e.Key);
								// The refresh service gets the URL, the wrapped where condition
								// and the marshalled form of the key's callback.
								LoaderHelper = KitService.GetService<RefreshService>
                                    ((KitService)ObjectBag.DataBaseManager,
                                    Infos.DataSetURL,
                                    new IxvoTia.OfficeKit.Data.Conditions.WrappedSqlConditionObject((GuiFilterCond)Infos.WhereCondition), DbSyncCallback.Marshalled);
                                if (Infos.ExtraRefreshWhereCondition != null)
                                {
                                    ((RefreshService)LoaderHelper).ExtraRefreshCondition = (GuiFilterCond)Infos.ExtraRefreshWhereCondition;
                                }

								break;

                            case DataSetLoaderMode.PageSession:
                                LoaderHelper = DbManager.CreatePagedSession((DbManager)ObjectBag.DataBaseManager, Infos.DataSetURL, Infos.Sorting);
								break;

                            case DataSetLoaderMode.TopSession:
                                LoaderHelper = DbManager.CreateTopSession((DbManager)ObjectBag.DataBaseManager, Infos.DataSetURL, Infos.Sorting);
								break;

                            case DataSetLoaderMode.Session:
                                LoaderHelper = DbManager.CreateSession((DbManager)ObjectBag.DataBaseManager, Infos.DataSetURL, Infos.Sorting);
								break;

                            default:
                                throw new InvalidProgramException("DirectQueryAccess-LoaderHelper must be registered manually in GetDataSetLoaderInfos");
						}

						this.DataSetKey2LoaderHelpers.Add(DataSetKey, LoaderHelper);
						break;
					
                    // Standard modes need no helper and go straight to the fetch below.
                    case DataSetLoaderMode.Standard:
                    case DataSetLoaderMode.Standard_BigSet:
						// Diese Objekte müssen nicht erst instanziert werden :-)
						break;

					default:	// Diese Lademode exisiter (noch) nicht :-(
						return Result;
				}

				if (this.IsDisposed) { return Result; }	// Datenzeigiger-Manager ist entsorgt...
				
				switch (LoaderMode)
				{
					case DataSetLoaderMode.Standard:
                        Result = ObjectBag.DataBaseManager.GetDataSet(Infos.DataSetURL,
							(GuiFilterCond) Infos.WhereCondition,
							Infos.Sorting,
							KitMessages
						);
						break;

                    case DataSetLoaderMode.Standard_BigSet:
                        Result = DbManager.GetDataSet((DbManager)ObjectBag.DataBaseManager,
							Infos.DataSetURL,
							Infos.WhereCondition,
							KitMessages
						);
						break;

					case DataSetLoaderMode.RefreshService:
                        Result = ((PluginDbManager)((RefreshService)LoaderHelper)).GetDataSet(null, null,	// null, null => Bedingungen, die im RefreshService hinterlegt wurden!
							Infos.Sorting,
							KitMessages
						);
						break;


                    // The big-set path also receives the feedback and the manager's
                    // InitFinishedSync.
                    case DataSetLoaderMode.RefreshService_BigSet:
                        Result = DbManager.GetDataSet
                            (Infos.DataSetURL,
								(DbManager)ObjectBag.DataBaseManager,
							(RefreshService) LoaderHelper,
							KitMessages,
							Feedback,
							e.InitFinishedSync
						);
						break;

                    case DataSetLoaderMode.PageSession:
                        Result = ((DbManager.IPagedSession)LoaderHelper).GetDataSet(
							Infos.WhereCondition,
							Infos.Count,
							Infos.Page,
							KitMessages
						);
						break;

                    case DataSetLoaderMode.TopSession:
                        Result = ((DbManager.ITopSession)LoaderHelper).GetDataSet(
							Infos.WhereCondition,
							Infos.Count,
							KitMessages
						);
						break;

                    case DataSetLoaderMode.Session:
                        Result = ((DbManager.ISession)LoaderHelper).GetDataSet(
							Infos.WhereCondition,
							KitMessages
						);
						break;

					case DataSetLoaderMode.DirectQueryAccess:
						// A DirectQueryAccess helper is a delegate that is called with the where
						// condition and the sorting.
						Result = ((DirectQueryHandler)LoaderHelper)(Infos.WhereCondition, Infos.Sorting);
						break;
				}
				return Result;
			}
		}
		#endregion
	}
}
