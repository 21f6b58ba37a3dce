/*
 * Event handlers and save logic for an incoming-invoice form that can be linked to a purchase
 * order of the selected supplier. Picking an order in the BezugAuf search copies its head values,
 * deposit and per-rate sums into WorkingDataSet, and rebuilds the stock-update infos that
 * BtnBestandBuchen later shows. The MWSt lookup writes a chosen rate into the grid's editing cell.
 * Both searches load their dialog memento from SearchConfig before opening and write it back
 * through a one-shot AfterSearchCall handler. On closing, OnValidateOnExit checks the supplier and
 * the running number, then OnSaveOnExit sets the stock flag, assigns the running number, writes
 * the dataset and reports the saved primary key.
 */
namespace IxvoTia.Wo5.Vorgang
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Diagnostics;
	using System.Text;
	using System.Windows.Forms;
	using IxvoTia.OfficeKit.Krypton.Toolkit;

	using IxvoTia.OfficeKit.Data;
	using IxvoTia.OfficeKit.DataBase.DataTableTyping;
	using IxvoTia.OfficeKit.Plugin.Communication;
	using IxvoTia.OfficeKit.Shared;
	using static IxvoTia.OfficeKit.Shared.DataBaseSearch;
	using IxvoTia.OfficeKit.Plugin;
	using IxvoTia.OfficeKit.GUIBase.BaseForms;
	using IxvoTia.OfficeKit.Data.Conditions;
	using IxvoTia.OfficeKit.Data.Conditions.Objects;
	using IxvoTia.OfficeKit.Data.Conditions.Compare;

	using IxvoTia.Wo5.Constants;
	using IxvoTia.Wo5.GUITools;
	using static IxvoTia.Wo5.GUITools.OKDataBaseSearch;
	using static IxvoTia.Wo5.GUITools.OKGridBase;

	public sealed partial class VorgangEingang : Wo5MaskOnlyInputWindow
	{
		//
		// Plugin definitions
		//
		void searchTrigger_BezugAuf_BeforeSearchCall(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A sender of any other type makes the handler return without touching settings or
			// cancelling, so the search opens unconfigured.
			SearchTrigger Trigger = sender as SearchTrigger;
			if(Trigger == null) return;

			// Checked memento items change the whole appearence of the search box.
			Trigger.Owner.Settings.SearchDialogMemento = SearchConfig.BezugAufSearch;

			//
			// Only if vendor is selected!
			//
			if(Lieferant.PersonID > 0)
			{
				// Restricts the order list to TVorgang rows whose PersonID_Fremd equals the
				// selected supplier's PersonID; for example, supplier 17 shows only orders with
				// PersonID_Fremd = 17.
				Trigger.Owner.Settings.Preselect = new EQUAL<int>(
					new FULLYQUALIFIEDFIELD<int>(new DBTABLE("TVorgang"), new DBFIELD<int>("PersonID_Fremd")),
					new LITERAL<int>(Lieferant.PersonID)
				);

				// With no initial text and ShowDefaultView, the dialog lists the preselected
				// orders directly instead of searching for typed text.
				Trigger._InitialSearchText = null;
				Trigger.Owner.Settings.SearchBehavior = SearchSettings.Behavior.ShowDefaultView;
			}
			else
			{
				// Without a supplier the preselect filter cannot be built, so the search is
				// cancelled and focus moves to the supplier field.
				MessageBox.Show("Bitte wählen Sie zuerst einen Lieferanten aus!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
				if(Lieferant.Suchfeld.CanFocus) Lieferant.Suchfeld.Focus();
				e.Cancel = true;
				return;
			}
			
			// The variable is declared before the lambda is assigned so that the lambda can refer
			// to itself and unsubscribe.
			EventHandler AfterSearchCall_Once = null; 
			AfterSearchCall_Once = (Sender, Args) =>
			{
				// Unsubscribing first keeps repeated searches from stacking handlers on the same
				// trigger; the memento the user changed in the dialog is then kept for the next
				// search.
				Trigger.AfterSearchCall -= AfterSearchCall_Once;
				SearchConfig.BezugAufSearch = Trigger.Owner.Settings.SearchDialogMemento;
			};
			Trigger.AfterSearchCall += AfterSearchCall_Once;
		}

		/// <summary>
		/// Only RequestedAction.SelectionMade changes the form; every other action is ignored.
		/// </summary>
		void searchTrigger_BezugAuf_SearchResultDataAvailable(object sender, SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			switch(e.Action)
			{
				case RequestedAction.SelectionMade:
					DataSet Data = e.GetFullDataSet();
					// safety
					if(Data == null) return;
					// Tables[0] is the order head; only its first row is used below.
					DataTable Data_Head = Data.Tables[0];
					// maybe also safety
					if(Data_Head == null) return;
					if(Data_Head.Rows.Count == 0) return;

					// 1. MWSt von Positionen lesen, wenn alle gleich, dann MWSt-Index lesen.
					// kein 1:1-Mapping von MWSt auf MWSt-Index für's Drop Box mehr!
					DataTable Data_Details = Data.Tables["TVorgangDetail"];
					if(Data_Details != null && Data_Details.Rows.Count > 0)
					{
						bool UnifyiedMWSt = true;
						decimal TempMWStValue, TempMemoMWStValue;
						TempMemoMWStValue = new decimal(0);
						TempMWStValue = new decimal(0);

						foreach(DataRow Row in Data_Details.Rows)
						{
							if((bool)Row["Sichtbar"])
							{
								object TempMWStObject = Row["MWSt"];
								if(TempMWStObject != DBNull.Value)
								{
									TempMemoMWStValue = Convert.ToDecimal(TempMWStObject);

									if(TempMWStValue == new decimal(0))
									{
										TempMWStValue = TempMemoMWStValue;
									}
									else if(TempMWStValue != TempMemoMWStValue)
									{
										UnifyiedMWSt = false;
									}
								}
							}
						}

						if(UnifyiedMWSt) {
							string MWStIndexQuery = @"SELECT TArtikelMWSt_FixedChoice.Bezeichnung, TArtikelMWSt_FixedChoice.Wert FROM TArtikelMWSt_FixedChoice WHERE ((Not (TArtikelMWSt_FixedChoice.Wert) Is Null)) ORDER BY TArtikelMWSt_FixedChoice.Bezeichnung;";
							DataTable Data_MWStIndex = new DataTable("dtMWStIndex");
							using(IDbAccessHelpers DBHelper = DbManager.CreateMainDbAccess("VgEig_BZ_SRA")) {
								DBHelper.FillTable(Data_MWStIndex, MWStIndexQuery);
							}
						}
					}

					//
					// Anzahlung auf negativen Wert übernehmen
					//
					DataTable Data_Zusatz = Data.Tables["TVorgangZuschlagAbzug"];
					// The deposit field is left unchanged when the order has no surcharge or
					// discount rows.
					if(Data_Zusatz != null && Data_Zusatz.Rows.Count > 0)
					{
						decimal AnzahlungTemp = new decimal(0);
						foreach(DataRow Row in Data_Zusatz.Rows)
						{
							object Tempvalue = Row["Wert"];
							if(Tempvalue != DBNull.Value) {
								// DBNull values are skipped. For example, Wert rows of 100, null
								// and 50 sum to 150, and the deposit is shown as -150.
								AnzahlungTemp += Convert.ToDecimal(Tempvalue); 
							}
						}
						Anzahlung.ValueText = new decimal(-1) * AnzahlungTemp;
					}

					//
					// Summenzeilen ....
					//
					DataTable Data_Columns = Data.Tables["TVorgangSummen"];
					if(Data_Columns != null && Data_Columns.Rows.Count > 0)
					{
						//
						// Daten in lokale Tabelle übernehmen
						//
						DataTable EinngangsDetails = WorkingDataSet.Tables["TVorgangEingangDetail"];
						// These columns link the invoice's per-rate sum rows to the form's
						// TVorgangEingangDetail table; the Data_Column_* columns read the order's
						// TVorgangSummen rows.
						DataColumn VorgangEingangEigang = DataColumnParser.FindColumn("VorgangEingang", EinngangsDetails);
						DataColumn EinngangsDetails_Brutto = DataColumnParser.FindColumn("Brutto", EinngangsDetails);
						DataColumn EinngangsDetails_Netto = DataColumnParser.FindColumn("Netto", EinngangsDetails);
						DataColumn EinngangsDetails_MWST = DataColumnParser.FindColumn("MWSt", EinngangsDetails);

						DataColumn Data_Column_Brutto = DataColumnParser.FindColumn("Brutto", Data_Columns);
						DataColumn Data_Column_Netto = DataColumnParser.FindColumn("Netto", Data_Columns);
						DataColumn Data_Column_MWSt = DataColumnParser.FindColumn("MWSt", Data_Columns);

						// The order type decides whether the sums are copied as gross (Brutto) or
						// net (Netto); the other amount column of the inserted rows stays unset.
						bool IsVorgangNetto = TVorgangTyp_FixedChoice.IsNetto((int)Data_Head.Rows[0]["VorgangTyp_FixedChoiceID"]);

						// BeginLoadData suspends notifications and constraint checks during the
						// bulk replace; the finally block turns them back on even when an insert
						// throws.
						EinngangsDetails.BeginLoadData();
						try
						{
							// 1. Alles löschen
							foreach(DataRow Row in EinngangsDetails.Select(null, null, DataViewRowState.CurrentRows))
							{
								// Select returns an array snapshot, so rows can be deleted while
								// looping. Delete only marks them, so they are removed from the
								// database when the dataset is written.
								Row.Delete();
							}

							// 2. Alles neu einfügen						
							DataRow[] SummenSortiert = Data_Columns.Select(null, "MWSt", DataViewRowState.CurrentRows);
							// Each new row is keyed to this invoice's primary key, read from the
							// first row of WorkingDataSet's first table.
							int VorgangEingangID = (int)WorkingDataSet.Tables[0].Rows[0][DbManager.EnsurePrimaryKey(WorkingDataSet.Tables[0])[0]];
							// One detail row is added per tax rate, in ascending MWSt order
							// because of the Select sort.
							foreach(DataRow Row in SummenSortiert)
							{
								DataRow InsertRow = EinngangsDetails.NewRow();
								InsertRow[VorgangEingangEigang] = VorgangEingangID;
								if(!IsVorgangNetto) {
									InsertRow[EinngangsDetails_Brutto] = Row[Data_Column_Brutto];
								} else {
									InsertRow[EinngangsDetails_Netto] = Row[Data_Column_Netto];
								}
								InsertRow[EinngangsDetails_MWST] = Row[Data_Column_MWSt];
								EinngangsDetails.Rows.Add(InsertRow);
							}
						}
						finally
						{
							EinngangsDetails.EndLoadData();
						}
					}

					//
					// Weitere Anpassungen
					//
					DataRow EigeneBestellung = Data_Head.Rows[0];
					if(EigeneBestellung != null)
					{
						EigeneBestellung_VorgangNummer.Text = EigeneBestellung["Bestellnummer"] as string;
						GesamtbetragVorRabatt.ValueText = Convert.ToDecimal(EigeneBestellung["_vcy_Gesamtbetrag"]);
						Zahlbetrag.ValueText = Convert.ToDecimal(EigeneBestellung["_vcy_Zahlungsbetrag"]);
						// The stock-update infos are rebuilt only when the linked order changes,
						// so reselecting the same order keeps the quantities already prepared.
						if(WorkingDataSet.Tables[0].Rows[0]["VorgangID"] != EigeneBestellung["VorgangID"])
						{
							WorkingDataSet.Tables[0].Rows[0]["VorgangID"] = EigeneBestellung["VorgangID"];
							CreateBestandUpdateInfos(Data);
						}
					}
					// The booking date is filled with today only when it is empty or holds
					// DateTime.MinValue; a date the user entered is kept.
					if(DateBuchung.Date == null || DateTime.Compare((DateTime)DateBuchung.Date, DateTime.MinValue) == 0) DateBuchung.Date = DateTime.Today;

					if(EigeneBestellung_VorgangNummer.CanFocus) EigeneBestellung_VorgangNummer.Focus();
					// The order link and the stock tables have just changed, so the stock-booking
					// button state is recomputed.
					EnableDisable_BtnBestandBuchen();
					break;
				default:
					break;
			}
		}

		void searchTrigger_MWSt_Lookup_BeforeSearchCall(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A direct cast is used here, so a sender of another type throws InvalidCastException
			// instead of being skipped.
			SearchTrigger_DGVColumn Trigger = (SearchTrigger_DGVColumn)sender;

			// Checked memento items change the whole appearence of the search box.
			Trigger.Owner.Settings.SearchDialogMemento = SearchConfig.MWStSearch;
			Trigger.DropDown_MaxHeight = 0;

			// The same one-shot pattern as the BezugAuf search keeps the MWSt dialog memento in
			// SearchConfig.MWStSearch.
			EventHandler AfterSearchCall_Once = null; 
			AfterSearchCall_Once = (Sender, Args) =>
			{
				Trigger.AfterSearchCall -= AfterSearchCall_Once;
				SearchConfig.MWStSearch = Trigger.Owner.Settings.SearchDialogMemento;
			};
			Trigger.AfterSearchCall += AfterSearchCall_Once;
		}

		void searchTrigger_MWSt_Lookup_SearchResultDataAvailable(object sender, SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			switch(e.Action)
			{
				case RequestedAction.SelectionMade:

					//
					// Copy data to the edited control.
					//
					using(DataSet Data = e.GetFullDataSet())
					{
						if(Data == null) break;
						DataTable Samples = Data.Tables[0];
						if(Samples == null || Samples.Rows.Count == 0) break;

						// Only the first result row's Wert is used as the chosen rate.
						DataColumn MWStValueColumn = DataColumnParser.FindColumn("Wert", Samples);
						IDataGridViewEditingControl EditingControl = searchTrigger_MWSt_Lookup.EditingControl;
						if(EditingControl == null) break;
						DataGridView Grid = EditingControl.EditingControlDataGridView;
						// The cell is found from the grid's current column and the editing
						// control's row.
						DataGridViewCell Cell = Grid[Grid.CurrentCellAddress.X, EditingControl.EditingControlRowIndex];

						// Calculate preview.
						object PreviousCellValue = Cell.Value;
						// The raw value is briefly put into the cell to obtain the grid's
						// formatted text, then the old value is restored so the cell itself is
						// unchanged; the row's amounts are not recalculated for the preview (its
						// restore cleared the amounts the preview had filled in).
						IsInsideColumnChanged = true;
						Cell.Value = Samples.Rows[0][MWStValueColumn];
						string PreviewText = Cell.FormattedValue as string;
						Cell.Value = PreviousCellValue;
						IsInsideColumnChanged = false;

						((TextBoxBase)EditingControl).Text = PreviewText;
					
						((SearchTrigger)sender).Owner.Searching = false;
						// Only grid-column triggers take a follow-up move; Right moves the caret
						// to the next cell once the selection is applied.
						if(e is SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
						{
							((SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishingNavigation = CellNav_StandardAction.Right;
						}
					}
					break;
				// These search-flow actions are left to the trigger; no navigation or finishing
				// action is set for them.
				case RequestedAction.DBSearchInstead:
				case RequestedAction.SearchWithoutList:
				case RequestedAction.SearchstringNotFound:
				case RequestedAction.SearchstringGoToList:
					break;
				default:
					// Any other action is passed on unchanged as the trigger's finishing action.
					if(e is SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
					{
						((SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishing = e.Action;
					}
					break;
			}
		}

		//
		// Member functions.
		//
		protected override void OnValidateOnExit(System.Windows.Forms.FormClosingEventArgs e)
		{
			// An earlier handler may already have cancelled the close; in that case nothing is
			// validated or asked.
			if(!e.Cancel)
			{
				switch(ConfigIdP)
				{
					// 8.5.1.004 Kein Validate-Fehler beim Drucken!
					case "Print":
					// Printing and sending configurations close without supplier or number checks.
					case "PrintAsPDF":
					case "SendAsEMail":
					case "SendAsFax":
						break;
					default:
						// OK means save, so the required fields are checked; a non-OK close of a
						// dirty form asks instead whether the changes should be discarded.
						if(DialogResult == DialogResult.OK) // Prevent showing message after cancelled test
						{
							// The Grundeinstellung configuration skips both the supplier and the
							// running-number checks.
							if(ConfigIdP != "Grundeinstellung")
							{
								if(Lieferant.PersonID <= 0)
								{
									MessageBox.Show("Damit eine Eingangsrechnung gespeichert werden kann muß mindestens ein Lieferant ausgewählt werden!", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information);
									FocusFirstNeededControl(string.Empty);
									e.Cancel = true;
								}

								// The running-number check needs a database query and only runs
								// when the supplier check did not already cancel the close.
								if(!e.Cancel) // Give all other fields a chance to block as well before validating 'Laufende Nr.'
								{
									if(MustCreateLaufendeNrManuell())
									{
										MessageBox.Show(
											"Die nächste Laufende Nr. konnte nicht bestimmt werden."+Environment.NewLine+Environment.NewLine+
											"Bitte geben Sie einmalig die Laufende Nr. händisch ein."+Environment.NewLine+
											"Ab der nächsten Eingangsrechnung wird die Laufende Nr. dann automatisch vergeben!",
											"Nummer Erzeugung fehlgeschlagen",
											MessageBoxButtons.OK,
											MessageBoxIcon.Warning);
										e.Cancel = true;
										if(LaufendeNr.CanFocus) LaufendeNr.Focus();
									}
								}
							}
						} 
						else if(IsDirty)
						{
							// Button2 (No) is the default; answering No keeps the form open, while
							// Yes closes it without saving.
							if(MessageBox.Show("Es sind Änderungen in der Eingangsrechnung die noch nicht gespeichert wurden."+Environment.NewLine+Environment.NewLine+"Wollen Sie wirklich abbrechen?",
								"Bestätigung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) e.Cancel = true;
						}
						break;
				}
			}
		}

		/// <summary>
		/// We need to update DateLfdNrErzeugung <b>before</b> settings are being saved so that we don't override this update with old values
		/// still held in the UI component.
		/// </summary>
		protected override void OnSaveOnExit(FormClosingEventArgs e)
		{
			bool Result = true;

			// The base implementation runs first and may set e.Cancel, which prevents any database
			// write below.
			base.OnSaveOnExit(e);
			// Saving happens only for an OK close that was not cancelled and when a WorkingDataSet
			// exists.
			if(!e.Cancel && DialogResult == DialogResult.OK) if(WorkingDataSet != null)
			{
				//
				// BestandBuchen
				//
				if(CalculateBestandChanges())
				{
					// When CalculateBestandChanges reports true, the invoice row is marked as
					// stock-booked within the same write.
					DataColumn BestandGebucht = DataColumnParser.FindColumn("BestandGebucht", WorkingDataSet.Tables[0]);
					WorkingDataSet.Tables[0].Rows[0][BestandGebucht] = true;
				}

				// The running number is assigned before HasChanges is checked, so a freshly set
				// number alone makes the dataset dirty and gets written; the template
				// (Grundeinstellung) gets none, as its validation skips the number checks.
				if(ConfigIdP != "Grundeinstellung") createLaufendeNrIfNeeded();
				if(WorkingDataSet.HasChanges())
				{
					// WorkingDataSet_IsInsideUpdate stays true for the whole write and is reset in
					// the finally block, even when the update throws.
					WorkingDataSet_IsInsideUpdate = true;
					ApplyTouchDate("TouchDate");
					try
					{
						if(WorkingDataSet_RefreshService != null)
						{
							// A failed update cancels the close, so the form stays open with its
							// data.
							Result = WorkingDataSet_RefreshService.UpdateDataSet(WorkingDataSet);
							e.Cancel = !Result;

							if(WorkingDataSet.Tables.Count > 0 && WorkingDataSet.Tables[0].Rows.Count > 0)
							{
								// only NewVorgangEingangID_Callback is expected!
								CtorID = new TypedTableTypedKey<TVorgangEingang, int>((int)WorkingDataSet.Tables[0].Rows[0][WorkingDataSet.Tables[0].PrimaryKey[0]]);
							}
						}
					}
					finally
					{
						// Result starts as true, so conflict handling runs only for a failed
						// update; without a refresh service nothing is written, Result stays true
						// and IsDirty is cleared.
						if(!Result) GUIHelpers.KonkurrenzSimpleHandling(this);

						IsDirty = !Result;
						WorkingDataSet_IsInsideUpdate = false;
					}
				}
			}

			// The cleanup runs only for a close that is not cancelled, including non-OK closes; it
			// disposes the refresh service, reports the key and saves the form state.
			if(!e.Cancel)
			{
				// Do any cleanup.
				if(WorkingDataSet_RefreshService != null) WorkingDataSet_RefreshService.Dispose();

				if(NewVorgangEingangID_Callback != null
						&& WorkingDataSet != null && WorkingDataSet.Tables[0].Rows.Count > 0)
				{
					// The callback gets the primary key of the first row, so the caller learns the
					// ID of the invoice just saved.
					NewVorgangEingangID_Callback.SendMessage(new TypedTableTypedKey<TVorgangEingang, int>(
							(int)WorkingDataSet.Tables[0].Rows[0][WorkingDataSet.Tables[0].PrimaryKey[0]]));
				}

				SaveState();
			}
		}

		/// <summary>
		/// Returns true when the next number cannot be derived automatically: LaufendeNr is still
		/// 0, the last creation date lies before today, and no undeleted invoice of the current
		/// year has a number. For example, a creation date in December, today in January and no
		/// invoices yet this year give true.
		/// </summary>
		bool MustCreateLaufendeNrManuell()
		{
			bool Result = false;
			if(LaufendeNr.Value == 0
				&& DateLfdNrErzeugung.Date is DateTime
				&& DateTime.Compare(DateTime.Today, (DateTime)DateLfdNrErzeugung.Date) > 0) // Already prepared
			{
				DataTable temp_MaxLaufendeNr = new DataTable("temp_MaxLaufendeNr");
				using(
						IDbAccessHelpers DBHelper = DbManager.CreateMainDbAccess("VgEin_cLfdNr"))
				{
					StringBuilder Query = new StringBuilder()
						.Append(@"SELECT Max(TVorgangEingang.LaufendeNummer) AS MaxvonLaufendeNummer ")
						.Append(@"FROM TVorgangEingang ")
						.Append(@"WHERE (Geloescht = false) AND ((Year(Now())=Year([TVorgangEingang].[LfdNrErzeugungsDatum])))");

					DBHelper.FillTable(temp_MaxLaufendeNr, Query.ToString());

					if(temp_MaxLaufendeNr != null && temp_MaxLaufendeNr.Rows.Count > 0)
					{
						DataRow Reader = temp_MaxLaufendeNr.Rows[0];
						// MAX over no rows returns DBNull rather than an Int32, which is how an
						// empty year is detected.
						if(!(Reader["MaxvonLaufendeNummer"] is Int32)) // gibt es das Jahr bereits im Anflug (nach dem Jahreswechsel?)
						{
							Result = true;
						}
					}
					else
					{
						// An empty result table is also treated as "no number found".
						Result = true;
					}
				}
			}
			return Result;
		}
		/// <summary>
		/// Fills LaufendeNr only while it is 0, using the highest undeleted number of the current
		/// year plus one; the number is not written to the database here but saved with the
		/// dataset.
		/// </summary>
		bool createLaufendeNrIfNeeded()
		{
			bool Result = true;
			if(LaufendeNr.Value == 0)
			{
				DataTable temp_MaxLaufendeNr = new DataTable("temp_MaxLaufendeNr");
				using(
						IDbAccessHelpers DBHelper = DbManager.CreateMainDbAccess("VgEin_cLfdNr"))
				{
					StringBuilder Query = new StringBuilder()
						.Append(@"SELECT Max(TVorgangEingang.LaufendeNummer) AS MaxvonLaufendeNummer ")
						.Append(@"FROM TVorgangEingang ")
						.Append(@"WHERE (Geloescht = false) AND ((Year(Now())=Year([TVorgangEingang].[LfdNrErzeugungsDatum])))");

					DBHelper.FillTable(temp_MaxLaufendeNr, Query.ToString());

					if(temp_MaxLaufendeNr != null && temp_MaxLaufendeNr.Rows.Count > 0)
					{
						DataRow Reader = temp_MaxLaufendeNr.Rows[0];
						if(Reader["MaxvonLaufendeNummer"] is Int32) // gibt es das Jahr bereits im Anflug (nach dem Jahreswechsel?)
						{
							// For example, a highest number of 41 gives 42; if the result exceeds
							// MaxLaufendeNr, the number stays 0, a warning is shown and false is
							// returned.
							int NextValue = ((int)Reader["MaxvonLaufendeNummer"])+1;
							if(NextValue > MaxLaufendeNr)
							{
								Result = false; // Aufbruch
								MessageBox.Show(
									"Die Laufende Nr. konnte nicht erzeugt werden, da Sie über dem Wert " + MaxLaufendeNr.ToString() + " liegen würde." +Environment.NewLine+
									"Bitte wenden Sie sich an den Support", "Nummer Erzeugung fehlgeschlagen",
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
							}
							else
							{
								LaufendeNr.Value = NextValue;
							}
						}
						else
						{
							// With no numbered invoice this year, numbering restarts at 1.
							LaufendeNr.Value = new decimal(1);
						}
					}
					else
					{
						LaufendeNr.Value = new decimal(1);
					}
				}
			}
			return Result;
		}

		/// <summary>
		/// Each change of the running number stamps today as its creation date, which
		/// MustCreateLaufendeNrManuell compares against today.
		/// </summary>
		void LaufendeNr_ValueChanged(object sender, EventArgs e)
		{
			// Ermöglicht manuelle Korrektur in einem neuen Jahr
			DateLfdNrErzeugung.Date = DateTime.Today;
		}

		void Konto_EditButtonClick(object sender, EventArgs e)
		{
			// -1 marks "nothing chosen"; the account is written back only when the plugin returned
			// a result other than -1.
			using(TypedPrimaryKeyCallback<TVorgangEingangKonto_FixedChoice, int> CallBack = new TypedPrimaryKeyCallback<TVorgangEingangKonto_FixedChoice, int>(this, -1))
			{
				int SelectedIndex = Convert.ToInt16(WorkingDataSet.Tables["TVorgangEingang"].Rows[0]["VorgangEingangKonto_FixedChoiceID"]);
				// Changes on Konto are suspended while the modal settings plugin is open and
				// resumed in the finally block, even when the plugin throws.
				Konto.SuspendChanges();
				try
				{
					GUIHelpers.ShowModalPlugin("KIT.Settings.Vorgang_EingangKonto", new object[]{
						TableKeyCreator.CreateTypedTableKey(typeof(TVorgangEingangKonto_FixedChoice), SelectedIndex), CallBack.CallBack});
				}
				finally
				{
					Konto.ResumeChanges();
				}

				if(CallBack.ResultReceived && CallBack.Result != -1)
				{
					WorkingDataSet.Tables["TVorgangEingang"].Rows[0]["VorgangEingangKonto_FixedChoiceID"] = CallBack.Result;
				}
			}
		}
		/// <summary>
		/// A DBNull or non-boolean BestandGebucht value counts as not booked.
		/// </summary>
		bool IsBestandGebucht()
		{
			DataColumn BestandGebucht = DataColumnParser.FindColumn("BestandGebucht", WorkingDataSet.Tables[0]);
			bool Result = WorkingDataSet.Tables[0].Rows[0][BestandGebucht] is Boolean ? (Boolean)WorkingDataSet.Tables[0].Rows[0][BestandGebucht] : false;

			return Result;
		}
		/// <summary>
		/// An order counts as attached only when VorgangID is set and positive.
		/// </summary>
		bool IsBestellungAttached()
		{
			if(WorkingDataSet.Tables[0].Rows[0]["VorgangID"] != DBNull.Value && (int)WorkingDataSet.Tables[0].Rows[0]["VorgangID"] > 0)
				return true;
			return false;
		}

		/// <summary>
		/// True when any checked Zusaetze item has VorgangEingangZusaetzeTyp 1; items that are not
		/// DataRowView are skipped, and a list without a data source gives false.
		/// </summary>
		public bool BestandAutomatischBuchen
		{
			get
			{
				if(Zusaetze.DataSource == null) return false;
				DataTable Data = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)Zusaetze.DataSource);
				DataColumn Zusaetzetyp = DataColumnParser.FindColumn("VorgangEingangZusaetzeTyp", Data);

				foreach(object O in Zusaetze.CheckedItems)
				{
					if(O is DataRowView) {
						DataRow row = ((DataRowView)O).Row;
						Object obj2 = row[Zusaetzetyp];
						if(obj2 is Int32 && (Int32)obj2 == 1) {
							return true;
						}
					}
				}

				return false;
			}
		}

		/// <summary>
		/// The button is enabled only for a not-yet-booked invoice with an attached order and
		/// automatic booking checked. Once the invoice is booked its caption is replaced, and this
		/// method does not restore it.
		/// </summary>
		void EnableDisable_BtnBestandBuchen()
		{
			if(!IsBestandGebucht() && IsBestellungAttached() && BestandAutomatischBuchen) {
				BtnBestandBuchen.Enabled = true;
			} else {
				BtnBestandBuchen.Enabled = false;
			}
			if(IsBestandGebucht()) {
				BtnBestandBuchen.Text = "Artikelbestand wurde bereits gebucht!";
			}
		}
		void Zusaetze_SelectedValueChanged(object sender, EventArgs e)
		{
			EnableDisable_BtnBestandBuchen();
		}
		void BtnBestandBuchen_Click(object sender, EventArgs e)
		{
			if(BestandUpdateInfos == null) Trace.TraceError("#ERROR#: BestandBuchen soll angezeigt werden, es sind aber keine Infos geladen!");
			// Only OK or Yes keep the quantities entered in the dialog; any other result zeroes
			// every update info through SetZeroAll.
			using(VorgangEingangBestandBuchung instance = new VorgangEingangBestandBuchung(BestandUpdateInfos)) {
				switch(instance.ShowDialog()) {
					case DialogResult.OK:
					case DialogResult.Yes:
						break;
					default:
						ArtikelBestandUpdateInfo.SetZeroAll(BestandUpdateInfos);
						break;
				}
			}
		}

		/// <summary>
		/// Replaces the form's TVorgangDetail and TArtikelBestand rows with the order's and builds
		/// the stock-update infos from the result. A null order keeps the current rows and only
		/// rebuilds the infos.
		/// </summary>
		void CreateBestandUpdateInfos(DataSet Bestellung)
		{
			// First: Clear then Synchronize
			DataTable EinngangsDetails = WorkingDataSet.Tables["TVorgangDetail"];
			if(Bestellung != null)
			{
				DataTable OrderTable = Bestellung.Tables["TVorgangDetail"];
				// Rows.Clear removes the rows outright instead of marking them deleted. Merge with
				// preserveChanges false and MissingSchemaAction.Ignore copies only the columns the
				// local table already has.
				EinngangsDetails.Rows.Clear();
				EinngangsDetails.Merge(OrderTable, false, MissingSchemaAction.Ignore);

				// Also adjust TArtikelBestand-Table
				{
					DataTable LocalBestand = WorkingDataSet.Tables["TArtikelBestand"];
					DataTable OrderBestand = Bestellung.Tables["TArtikelBestand"];
					LocalBestand.Rows.Clear();
					LocalBestand.Merge(OrderBestand, false, MissingSchemaAction.Ignore);
				}
			}

			// Then: Use WorkingDataSet
			BestandUpdateInfos = ArtikelBestandUpdateInfo.CreateFromBestellung(EinngangsDetails);
		}
	}
}
