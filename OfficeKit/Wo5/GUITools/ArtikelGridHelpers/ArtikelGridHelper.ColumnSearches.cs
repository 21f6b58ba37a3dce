namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Windows.Forms;

	using IxvoTia.OfficeKit.Data.Conditions;
	using Objects = IxvoTia.OfficeKit.Data.Conditions.Objects;
	using Compare = IxvoTia.OfficeKit.Data.Conditions.Compare;
	using IxvoTia.OfficeKit.DataBase;
	using IxvoTia.OfficeKit.DataBase.DataTableTyping;
	using IxvoTia.OfficeKit.Krypton.Navigator;
	using IxvoTia.OfficeKit.Krypton.Toolkit;
	using IxvoTia.OfficeKit.Memento;
	using IxvoTia.OfficeKit.Plugin;
	using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
	using static IxvoTia.OfficeKit.Plugin.SettingsManager;
	using IxvoTia.OfficeKit.Shared;
	using static IxvoTia.OfficeKit.Shared.DataBaseSearch;
	using IxvoTia.Wo5.GUITools.Controls;
	
	/// <summary>
	/// Helper-Component that adds a line-detail-Grid to be used by instances of a <see cref="OKDialog"/>
	/// </summary>
	public partial class ArtikelGridHelper :
		Component,
		System.ComponentModel.ISupportInitialize ,
		IMementoOwner ,
		INeedOwnedSearchDefinitionExtender
	{
		#region Calculation
		
		/// <summary>
		/// Forwarding event of our calculation engine
		/// </summary>
		[Description("The ResultsAvailabe event of the Attached CalculationManager - but managed: only fired when valid!")]
		public event ArtikelCalculationManager.CalculationResultsAvailableHandler CalculationResultsAvailable
		{
			add { ei += value; }
			remove { ei -= value; }
		}
		
		/// <summary>
		/// Initialize our calculation engine
		/// </summary>
		/// <param name="ConnectEvents">If true, it connects the trigger events</param>
		private void InitDetailCalculation(bool ConnectEvents)
		{
			if(Calculation != null)
			{
				// disconnect an optional connection
				Calculation.ResultsAvailable -= this.Calculation_ResultsAvailable;
				// disconnect any trigger events
				Calculation.DisconnectTriggerEvents();
				// find out our underlying data table's name
				String DataTableName = DataTableInBindingSourceTools.GetAttachedDataTable(DGVArtikel.DataSource).TableName;
				// make sure our DGV recreates any column assigning
				DGVArtikel.AutoGenerateColumns = false;
				DGVArtikel.AutoGenerateColumns = true;
				// initialize calculation
				if(IsNetto)
				{
					Calculation.Init<Calculations.RowCalculatorNetto>(OwnerForm, WorkingDataSet, DataTableName, Settings);
				}
				else
				{
					Calculation.Init<Calculations.RowCalculatorBrutto>(OwnerForm, WorkingDataSet, DataTableName, Settings);
				}
				// if requested, connect any trigger events
				if(ConnectEvents)
				{
					Calculation.ConnectTriggerEvents(true);
				}
				// connect calculation complete event
				Calculation.ResultsAvailable -= this.Calculation_ResultsAvailable;
				Calculation.ResultsAvailable += this.Calculation_ResultsAvailable;
				// additionally, adjust all columns
				DGVArtikel.DataSource.ResetBindings(true);
				DGVArtikel.DoOwnBinding();
				// The currency format is set only on the full initialisation path, after
				// DoOwnBinding has created the Brutto and Netto result columns that the indexer
				// looks up.
				if(ConnectEvents)
				{
					String DisplayFormat = FloatFormatHelpers.AdjustCurrencyFormat(
						GlobalSetting.Waehrung_Anzeigeformat,
						PersistedGlobalSettings.Settings,
						(Int32)PersistedGlobalSettings.Settings[GlobalSetting.Waehrung_NachKommaStellen],
						(String)PersistedGlobalSettings.Settings[GlobalSetting.Waehrung_Symbol]
					);
					((DataGridView)this.DGVArtikel).Columns[CalculationMgr.BruttoResult.ColumnName].DefaultCellStyle.Format = DisplayFormat;
					((DataGridView)this.DGVArtikel).Columns[CalculationMgr.NettoResult.ColumnName].DefaultCellStyle.Format = DisplayFormat;
				}
			}
		}
		
		/// <summary>
		/// Event forwarding
		/// </summary>
		private void Calculation_ResultsAvailable(object sender, ArtikelCalculationManager.CalculationResultsAvailableEventArgs e)
		{
			if (this.ei != null) this.ei(sender, e);
		}
		
		#endregion Calculation

		#region Databinding

		/// <summary>
		/// Event-Handler, wird ausgelöst, wenn sich die Bindung der
		/// DGV ändert
		/// </summary>
		private void DGVArtikel_DataSourceChanged(object sender, EventArgs e)
		{
			OKBindingSource Source = DGVArtikel.DataSource;
			if(Source == null)
			{
				if(Calculation != null)
				{
					Calculation.ResultsAvailable -= this.Calculation_ResultsAvailable;
				}
				return;
			}
			
			Source.AddingNew -= BS_AddingNew;
			Source.AddingNew += BS_AddingNew;
			
			// Without a sort the grid finishes its own binding later, so the follow-up work waits
			// for OwnBindingComplete. With a sort it runs at once.
			if(string.IsNullOrEmpty(Source.Sort))
			{
				DGVArtikel.OwnBindingComplete -= DGVArtikel_OwnBindingComplete;
				DGVArtikel.OwnBindingComplete += DGVArtikel_OwnBindingComplete;
			}
			else
			{
				DGVArtikel_OwnBindingComplete(sender, e);
			}
		}
		

		/// <summary>
		/// Event-Handler, wird ausgelöst, wenn die DGV eine eigene Bindungs-
		/// Logik absolviert hat
		/// </summary>
		private void DGVArtikel_OwnBindingComplete(object sender, EventArgs e)
		{
			// disassociate event on the DGV
			DGVArtikel.OwnBindingComplete -= DGVArtikel_OwnBindingComplete;

			// after binding the grid, we may update our column trigger configurations
			InitColumnTriggers();
			
			// and we may as well apply our filters
			EnsureFilters();

			// initialize our calculation engine
			InitDetailCalculation(true);
		}

		#endregion Databinding

		#region Column Search Triggers

		/// <summary>
		/// Event-Handler, wird ausgelöst, wenn sich der Filter geändert
		/// hat. In diesem Fall prüfen wir unseren Standardfilter. Wir
		/// passen den Filter also nur an, wenn er vom Standard abweicht.
		/// Das wird NUR durch Bedienung der GUI möglich sein!
		/// </summary>
		private void BS_FilterChanged(object sender, EventArgs e)
		{
			EnsureFilters();
		}
		
		/// <summary>
		/// Entireties the filter related updates for our binding source (and all affected lists)
		/// </summary>
		private void EnsureFilters()
		{
			EnsureFilters(null);
		}

		/// <summary>
		/// Entireties the filter related updates for our binding source (and all affected lists)
		/// </summary>
		private void EnsureFilters(String oldTypeFilter)
		{
			OKBindingSource Source = DGVArtikel.DataSource;
			DataTable SourceTable = DataTableInBindingSourceTools.GetAttachedDataTable(Source);
			// presence of an 'Sichtbar' is optional
			DataColumn cSichtbar = DataColumnParser.FindColumn("Sichtbar", SourceTable);
			DataColumn cTyp = DataColumnParser.FindColumn("Typ", SourceTable);
			
			// current src filter
			String CurrentSourceFilter = Source.Filter;
			Boolean ModifiedFilter = false;
			
			// prepare visible filter
			if(cSichtbar != null)
			{
				// The visibility clause is only added when the filter doesn't already name the
				// Sichtbar column. Example: "[Typ]=3" becomes "([Typ]=3) AND ([Sichtbar]=True)".
				if(String.IsNullOrEmpty(CurrentSourceFilter))
				{
					CurrentSourceFilter = String.Format("[{0}]={1}", cSichtbar.ColumnName, bool.TrueString);
					ModifiedFilter = true;
				}
				else if(! CurrentSourceFilter.Contains(cSichtbar.ColumnName))
				{
					CurrentSourceFilter = String.Format("({0}) AND ([{1}]={2})", CurrentSourceFilter, cSichtbar.ColumnName, bool.TrueString);
					ModifiedFilter = true;
				}
			}
			
			// apply extra types filter & do the bindings
			if(cTyp != null)
			{
				// our bindingsource
				if((!string.IsNullOrEmpty(ExtraTypeFilter)) && String.IsNullOrEmpty(CurrentSourceFilter))
				{
					CurrentSourceFilter = ExtraTypeFilter;
					ModifiedFilter = true;
				}
				else if((!string.IsNullOrEmpty(ExtraTypeFilter)) && (!CurrentSourceFilter.Contains(ExtraTypeFilter)))
				{
					CurrentSourceFilter = String.Format("({0}) AND ({1})", CurrentSourceFilter, ExtraTypeFilter);
					ModifiedFilter = true;
				}

				// get our selection list bindingsource, if any
				OKChoiceDropDownColumn DGVColumn = (OKChoiceDropDownColumn)((DataGridView)DGVArtikel).Columns[cTyp.ColumnName];
				if(DGVColumn != null)
				{
					// prepare filters
					OKBindingSource Lister = (OKBindingSource)DGVColumn.DataSource;
					DataColumn pPrimary = DbManager.EnsurePrimaryKey(DataTableInBindingSourceTools.GetAttachedDataTable(Lister))[0];
					// The type filter is written against the Typ column; on the choice list the
					// same expression has to name the list's primary key. Example: "Typ IN (1,2)"
					// becomes "ID IN (1,2)" when the key is ID.
					string WorkingTypeFilter = (ExtraTypeFilter ?? String.Empty).Replace(cTyp.ColumnName, pPrimary.ColumnName);
					
					// unsubscribe
					Lister.FilterChanged -= TypSource_FilterChanged;
					
					// sync the column-to-lister filter
					if(String.IsNullOrEmpty(Lister.Filter))
					{
						Lister.Filter = WorkingTypeFilter;
					}
					else
					{
						if((!String.IsNullOrEmpty(oldTypeFilter)) && Lister.Filter.Contains(oldTypeFilter.Replace(cTyp.ColumnName, pPrimary.ColumnName)))
						{
							// An empty new filter still has to replace the old clause, so it
							// becomes True and the surrounding AND expression stays valid.
							if(String.IsNullOrEmpty(WorkingTypeFilter)) { WorkingTypeFilter = bool.TrueString; }
							Lister.Filter = Lister.Filter.Replace(oldTypeFilter.Replace(cTyp.ColumnName, pPrimary.ColumnName), WorkingTypeFilter);
						}
						else
						{						
							if(! Lister.Filter.Contains(WorkingTypeFilter))
							{
								Lister.Filter = String.Format("({0}) AND ({1})", Lister.Filter, WorkingTypeFilter);
							}
						}
					}
					
					// resubscribe
					Lister.FilterChanged += TypSource_FilterChanged;
				}
			}
			
			// submit the complete filter to the source
			if(ModifiedFilter) { Source.Filter = CurrentSourceFilter; }
		}
		
		/// <summary>
		/// Event-Handler, wird ausgelöst, wenn sich der Life-Most-Recent-Typ-Filter geändert
		/// hat. In diesem Fall prüfen wir nur, ob es hier noch Spielraum in der Anzeige gibt.
		/// </summary>
		private void TypSource_FilterChanged(object sender, EventArgs e)
		{
			EnsureFilters();
		}

		/// <summary>
		/// Defines an extra filter for the type column. Supply an optional expression. The derived expression
		/// is NOT enforced on the source lister itself, it must be honored already in the source list!
		/// </summary>
		public String ExtraTypeFilter
		{
			get { return _ExtraTypeFilter; }
			set
			{
				if(! String.Equals(_ExtraTypeFilter, value))
				{
					// The old value goes to EnsureFilters so its text can be replaced inside the
					// list filter instead of being ANDed with the new one.
					String OldTypeFilter = _ExtraTypeFilter;
					_ExtraTypeFilter = value;
					EnsureFilters(OldTypeFilter);
				}
			}
		}

		/// <summary>
		/// Helper
		/// </summary>
		private void InitColumnTriggers()
		{
			String ColumnHeader;
			IColumnSearchDropDownHandling SearchCol;
			// A column receives a trigger whose TriggerColumnName equals its header text, so
			// renaming a header detaches its lookup.
			foreach(DataGridViewColumn DGVCol in ((DataGridView)DGVArtikel).Columns)
			{
				if(DGVCol is IColumnSearchDropDownHandling)
				{
					ColumnHeader = DGVCol.HeaderText;
					SearchCol = (IColumnSearchDropDownHandling)DGVCol;
					
					if(string.Equals(searchTrigger_ArtikelBezeichnung.TriggerColumnName, ColumnHeader))
					{
						SearchCol.SearchTrigger = this.searchTrigger_ArtikelBezeichnung;
					}
					
					if(string.Equals(searchTrigger_ArtikelNummer.TriggerColumnName, ColumnHeader))
					{
						SearchCol.SearchTrigger = this.searchTrigger_ArtikelNummer;
					}
					
					if(string.Equals(searchTrigger_ArtikelPreis.TriggerColumnName, ColumnHeader))
					{
						SearchCol.SearchTrigger = this.searchTrigger_ArtikelPreis;
						// additionally, set the (more) proper SearchColumnName on the trigger
						searchTrigger_ArtikelPreis.SearchColumn = IsNetto ? "Netto" : "Brutto";
					}
					
					if(string.Equals(searchTrigger_ArtikelPreisNetto.TriggerColumnName, ColumnHeader))
					{
						SearchCol.SearchTrigger = this.searchTrigger_ArtikelPreisNetto;
					}
					
					if(string.Equals(searchTrigger_ArtikelPreisBrutto.TriggerColumnName, ColumnHeader))
					{
						SearchCol.SearchTrigger = this.searchTrigger_ArtikelPreisBrutto;
					}
					
					if(string.Equals(searchTrigger_EinheitLookup.TriggerColumnName, ColumnHeader))
					{
						SearchCol.SearchTrigger = this.searchTrigger_EinheitLookup;
					}

					if(string.Equals(searchTrigger_MWStLookup.TriggerColumnName, ColumnHeader))
					{
						SearchCol.SearchTrigger = this.searchTrigger_MWStLookup;
					}
				}
			}
		}

		/// <summary>
		/// Search trigger (export preset available) - reset preset
		/// </summary>
		private void searchTrigger_ArtikelPreis_BeforeSearchCall(object sender, CancelEventArgs e)
		{
			// identify our sender
			if(
				(! object.ReferenceEquals(sender, this.searchTrigger_ArtikelPreis)) &&
				(! object.ReferenceEquals(sender, this.searchTrigger_ArtikelPreisNetto)) &&
				(! object.ReferenceEquals(sender, this.searchTrigger_ArtikelPreisBrutto))
			)
			{
				e.Cancel = true;
				return;
			}
			OKDataBaseSearch.SearchTrigger_DGVColumnOptional Trigger = (OKDataBaseSearch.SearchTrigger_DGVColumnOptional)sender;

			// get current control
			if(((DataGridView)Trigger.ColumnOwner).EditingControl == null)
			{
				e.Cancel = true;
				return;
			}
			IDataGridViewEditingControl Editor = (IDataGridViewEditingControl)((DataGridView)Trigger.ColumnOwner).EditingControl;
			Int32 RowIndex = Editor.EditingControlRowIndex;
			
			// get the current row
			DataRow CurrentRow = DataTableInBindingSourceTools.GetDataRow(Trigger.ColumnOwner.DataSource, RowIndex);
			
			// this needs a proper selection. do apply it mostly
			DataColumn cArtikel = DataColumnParser.FindColumn("Artikel", CurrentRow.Table);
			Object ArtikelID = CurrentRow[cArtikel];
			// A search only runs for a row with a stored article ID of 1 or more; a new or DBNull
			// article cancels it.
			if( !(ArtikelID is Int32) || (((Int32)ArtikelID) < 1) )
			{
				e.Cancel = true;
				return;
			}
			else
			{
				// apply search preset
				Trigger.Owner.Settings.Preselect =
					new Compare.EQUAL<Int32>(
						new Objects.FULLYQUALIFIEDFIELD<Int32>(
							new Objects.DBTABLE(((AnyTable)new TArtikelPreisVK()).Name),
							new Objects.DBFIELD<Int32>("ArtikelID")
						),
						new Objects.LITERAL<Int32>((Int32)ArtikelID)
					);
				
				// preset search definition
				Trigger.Owner.Settings.SearchDialogMemento = this.Config.PreisSearch;
				Trigger.DropDown_MaxWidth = 0;

				// reacquire search defintion
				EventHandler AfterSearchCall_Once = null;
				AfterSearchCall_Once =
					delegate(object Sender, EventArgs Args)
					{
						Trigger.AfterSearchCall -= AfterSearchCall_Once;
						// The search dialog layout the user may have changed is written back so
						// the next price search opens the same way.
						Config.PreisSearch = Trigger.Owner.Settings.SearchDialogMemento;
					};
				Trigger.AfterSearchCall += AfterSearchCall_Once;
			}
		}

		/// <summary>
		/// Search Trigger - Process found data
		/// </summary>
		private void searchTrigger_ArtikelPreis_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			// Only Export fills the cell. The listed actions are ignored, and any other action is
			// handed back to the trigger to finish.
			switch(e.Action)
			{
				case RequestedAction.Export:
					// The returned data set is disposed by the using block once the price has been
					// read.
					DataSet _Result = e.GetFullDataSet();
					if(_Result == null) { return; }
					using(DataSet Result = _Result)
					{
						IDataGridViewEditingControl dataGridViewControl = searchTrigger_ArtikelPreis.EditingControl;
						if(dataGridViewControl == null) { return; }
						DataGridView dataGridView = dataGridViewControl.EditingControlDataGridView;
						
						DataTable SourceTable = Result.Tables[0];
						Object Preis;
						if(this.IsNetto)
						{
							Preis = SourceTable.Rows[0][DataColumnParser.FindColumn("Netto", SourceTable)];
						}
						else
						{
							Preis = SourceTable.Rows[0][DataColumnParser.FindColumn("Brutto", SourceTable)];
						}
					    // A missing or DBNull price becomes 0 instead of failing in
					    // Convert.ToDecimal; only the first row of the first result table is read.
					    if(! (Preis is IConvertible) || Convert.IsDBNull(Preis)) Preis = (double)0;
					    Decimal newValue = Convert.ToDecimal((IConvertible)Preis);
                        // The places come from the found price row but never fall below two, so a
                        // DecimalPlace of 0 or 1 still rounds to 2 places (12.5 shows as 12.50). A
                        // DBNull DecimalPlace converts to 0 and so yields 2.
                        Int32 NachKommaStellen = Math.Max(2, Convert.IsDBNull(SourceTable.Rows[0][DataColumnParser.FindColumn("DecimalPlace", SourceTable)]) ? 0 : Convert.ToInt32((SourceTable.Rows[0][DataColumnParser.FindColumn("DecimalPlace", SourceTable)] as IConvertible)));
					    DataGridViewCell cel = dataGridView[dataGridView.CurrentCellAddress.X, dataGridViewControl.EditingControlRowIndex];
					    
						//apply the user's selection to the current cell
						((TextBoxBase)dataGridViewControl).Text = Calculations.Round(newValue, NachKommaStellen).ToString();
						// switch indicators
						((OKDataBaseSearch.SearchTrigger)sender).Owner.Searching = false;
						
						// also proceed cell navigation
						if(e is OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
						{
							((OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishingNavigation = OKGridBase.CellNav_StandardAction.Down;
						}
					}
					break;
				case RequestedAction.Ignore_AlreadyExists : break;
				case RequestedAction.CancelAutoAssignment : break;
				case RequestedAction.Edit : break;
				case RequestedAction.Delete : break;
				case RequestedAction.Preview : break;
				default:
					if(e is OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
					{
						((OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishing = e.Action;
					}
					break;
			}
		}
		
		/// <summary>
		/// Search Trigger - Process found data
		/// </summary>
		private void searchTrigger_ArtikelPreisNetto_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			switch(e.Action)
			{
				case RequestedAction.Export:
					DataSet _Result = e.GetFullDataSet();
					if(_Result == null) { return; }
					using(DataSet Result = _Result)
					{
						IDataGridViewEditingControl dataGridViewControl = searchTrigger_ArtikelPreisNetto.EditingControl;
						if(dataGridViewControl == null) { return; }
						DataGridView dataGridView = dataGridViewControl.EditingControlDataGridView;
						
						DataTable SourceTable = Result.Tables[0];
						Object Preis = SourceTable.Rows[0][DataColumnParser.FindColumn("Netto", SourceTable)];
					    if(! (Preis is IConvertible) || Convert.IsDBNull(Preis)) Preis = (double)0;
					    decimal newValue = Convert.ToDecimal(Preis as IConvertible);
                        Int32 NachKommaStellen = Math.Max(2, Convert.IsDBNull(SourceTable.Rows[0][DataColumnParser.FindColumn("DecimalPlace", SourceTable)]) ? 0 : Convert.ToInt32((SourceTable.Rows[0][DataColumnParser.FindColumn("DecimalPlace", SourceTable)] as IConvertible)));
					    DataGridViewCell cel = dataGridView[dataGridView.CurrentCellAddress.X, dataGridViewControl.EditingControlRowIndex];
					    
						//apply the user's selection to the current cell
						((TextBoxBase)dataGridViewControl).Text = Calculations.Round(newValue, NachKommaStellen).ToString();
						// switch indicators
						((OKDataBaseSearch.SearchTrigger)sender).Owner.Searching = false;
						
						// also proceed cell navigation
						if(e is OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
						{
							((OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishingNavigation = OKGridBase.CellNav_StandardAction.Down;
						}
					}
					break;
				case RequestedAction.Ignore_AlreadyExists : break;
				case RequestedAction.CancelAutoAssignment : break;
				case RequestedAction.Edit : break;
				case RequestedAction.Delete : break;
				case RequestedAction.Preview : break;
				default:
					if(e is OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
					{
						((OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishing = e.Action;
					}
					break;
			}
		}
		
		/// <summary>
		/// Search Trigger - Process found data
		/// </summary>
		private void searchTrigger_ArtikelPreisBrutto_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			switch(e.Action)
			{
				case RequestedAction.Export:
					DataSet _Result = e.GetFullDataSet();
					if(_Result == null) { return; }
					using(DataSet Result = _Result)
					{
						IDataGridViewEditingControl dataGridViewControl = searchTrigger_ArtikelPreisBrutto.EditingControl;
						if(dataGridViewControl == null) { return; }
						DataGridView dataGridView = dataGridViewControl.EditingControlDataGridView;
						
						DataTable SourceTable = Result.Tables[0];
						Object Preis = SourceTable.Rows[0][DataColumnParser.FindColumn("Brutto", SourceTable)];
					    if(! (Preis is IConvertible) || Convert.IsDBNull(Preis)) Preis = (double)0;
					    decimal newValue = Convert.ToDecimal(Preis as IConvertible);
                        Int32 NachKommaStellen = Math.Max(2, Convert.IsDBNull(SourceTable.Rows[0][DataColumnParser.FindColumn("DecimalPlace", SourceTable)]) ? 0 : Convert.ToInt32((SourceTable.Rows[0][DataColumnParser.FindColumn("DecimalPlace", SourceTable)] as IConvertible)));
					    DataGridViewCell cel = dataGridView[dataGridView.CurrentCellAddress.X, dataGridViewControl.EditingControlRowIndex];
					    
						//apply the user's selection to the current cell
						((TextBoxBase)dataGridViewControl).Text = Calculations.Round(newValue, NachKommaStellen).ToString();
						// switch indicators
						((OKDataBaseSearch.SearchTrigger)sender).Owner.Searching = false;
						
						// also proceed cell navigation
						if(e is OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
						{
							((OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishingNavigation = OKGridBase.CellNav_StandardAction.Down;
						}
					}
					break;
				case RequestedAction.Ignore_AlreadyExists : break;
				case RequestedAction.CancelAutoAssignment : break;
				case RequestedAction.Edit : break;
				case RequestedAction.Delete : break;
				case RequestedAction.Preview : break;
				default:
					if(e is OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
					{
						((OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishing = e.Action;
					}
					break;
			}
		}
		
		#endregion Column Search Triggers

		#region Row DrawFocus/Selection Handling
		/// <summary>
		/// identisch mit ArtikelDGV_CellDeleteKeyExecuted (auch hier
		/// genüg 1 OP, der ist immer vorhanden, wirklich
		/// </summary>
		private void DGVArtikel_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e) {
			// Deletion by the grid is always cancelled; rows are removed only through the
			// delete-key path.
			DGVArtikel_CellDeleteKeyExecuted(sender, null);
			e.Cancel = true;
		}
		
		/// <summary>
		/// Event-Handler, wird ausgelöst, noch bevor eine Zeile gezeichnet wird
		/// Es soll die DefaultCellStyle umgestellt werden, wenn es in der Zeile eine Schlussrechnung gibt
		/// </summary>
		private void DGVArtikel_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
		{
			DataRow row = DataTableInBindingSourceTools.GetDataRow(DGVArtikel.DataSource, e.RowIndex);
			if(row == null) { return; }
			
			DataColumn cTyp = DataColumnParser.FindColumn("Typ", row.Table);
			if(cTyp == null) { return; }
			Object Typ = row[cTyp];
			// A Typ that is DBNull or not Int32 is painted as Artikel, so new rows without a type
			// get the template style.
			if(!(Typ is Int32)) { Typ = (Int32)TVorgangDetailTyp_FixedChoice.ID.Artikel; }
			switch((TVorgangDetailTyp_FixedChoice.ID)Typ)
			{
				case TVorgangDetailTyp_FixedChoice.ID.WarenPosition		:
				case TVorgangDetailTyp_FixedChoice.ID.WarenPositionMaterial:
				case TVorgangDetailTyp_FixedChoice.ID.Artikel			:
					{
						// Ordinary article rows fall back to the template style so that a row
						// reused after a type change loses any special colour.
						if(((DataGridView)DGVArtikel).Rows.SharedRow(e.RowIndex).DefaultCellStyle != ((DataGridView)DGVArtikel).RowTemplate.DefaultCellStyle)
						{
							((DataGridView)DGVArtikel).Rows[e.RowIndex].DefaultCellStyle = ((DataGridView)DGVArtikel).RowTemplate.DefaultCellStyle;
						}
					}
					break;
				case TVorgangDetailTyp_FixedChoice.ID.Rueckgabe			:
				case TVorgangDetailTyp_FixedChoice.ID.Falschlieferung	:
					{
						if(((DataGridView)DGVArtikel).Rows.SharedRow(e.RowIndex).DefaultCellStyle != ((DataGridView)DGVArtikel).RowTemplate.DefaultCellStyle)
						{
							((DataGridView)DGVArtikel).Rows[e.RowIndex].DefaultCellStyle = ((DataGridView)DGVArtikel).RowTemplate.DefaultCellStyle;
						}
					}
					break;
				case TVorgangDetailTyp_FixedChoice.ID.Suchgutartikel	:
					{
						if(((DataGridView)DGVArtikel).Rows.SharedRow(e.RowIndex).DefaultCellStyle != ((DataGridView)DGVArtikel).RowTemplate.DefaultCellStyle)
						{
							((DataGridView)DGVArtikel).Rows[e.RowIndex].DefaultCellStyle = ((DataGridView)DGVArtikel).RowTemplate.DefaultCellStyle;
						}
					}
					break;
				case TVorgangDetailTyp_FixedChoice.ID.Schlussrechnung_Ueberschrift			:
					{
						// Styles are compared with Equals, so a style set earlier is not assigned
						// again on every paint.
						if(! ((DataGridView)DGVArtikel).Rows.SharedRow(e.RowIndex).DefaultCellStyle.Equals(this.ZWKCellStyle))
						{
							((DataGridView)DGVArtikel).Rows[e.RowIndex].DefaultCellStyle = this.ZWKCellStyle;
						}
					}
					break;
				case TVorgangDetailTyp_FixedChoice.ID.ZusammenFassung			:
					{
						if(! ((DataGridView)DGVArtikel).Rows.SharedRow(e.RowIndex).DefaultCellStyle.Equals(this.ZWGCellStyle))
						{
							((DataGridView)DGVArtikel).Rows[e.RowIndex].DefaultCellStyle = this.ZWGCellStyle;
						}
					}
					break;
				case TVorgangDetailTyp_FixedChoice.ID.Seitenwechsel				:
					{
						if(! ((DataGridView)DGVArtikel).Rows.SharedRow(e.RowIndex).DefaultCellStyle.Equals(this.SeitenwechselCellStyle))
						{
							((DataGridView)DGVArtikel).Rows[e.RowIndex].DefaultCellStyle = this.SeitenwechselCellStyle;
						}
					}
					break;
				case TVorgangDetailTyp_FixedChoice.ID.Schlussrechnung_Detail			:
				case TVorgangDetailTyp_FixedChoice.ID.Vorauszahlung		:
					{
						// Schlussrechnung_Detail and Vorauszahlung rows share SchlussrechnungCellStyle, whereas
						// Schlussrechnung_Ueberschrift rows use ZWKCellStyle.
						if(! ((DataGridView)DGVArtikel).Rows.SharedRow(e.RowIndex).DefaultCellStyle.Equals(this.SchlussrechnungCellStyle))
						{
							((DataGridView)DGVArtikel).Rows[e.RowIndex].DefaultCellStyle = this.SchlussrechnungCellStyle;
						}
					}
					break;
				// Unknown types keep whatever style the row already has.
				default :
					{
					}
					break;
			}
		}

		#endregion Row DrawFocus/Selection Handling
	}
}
