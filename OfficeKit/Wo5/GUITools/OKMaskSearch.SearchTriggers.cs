/*
 * Connects the person search component and the address lookups to this control. Before each search
 * it gives the trigger the current person key, the search column and a saved search configuration
 * memento. It also registers an AfterSearchCall handler that removes itself and writes the
 * possibly changed memento back. When full search or primary key lookup results arrive, address,
 * contact and payment account values are copied from the result DataSet into the control's
 * properties, with SearchBeforeCopyingResult raised before the copy and SearchSuccessful after it.
 * Further handlers pick the plugin creation IDs for the new and edit buttons, while EndInit binds
 * the component and the memento members save and restore the search configurations.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.IO;
using System.Security;
using System.Windows.Forms;
using System.Xml.Serialization;

using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.Shared.DataBaseSearch;

namespace IxvoTia.Wo5.GUITools
{
	public sealed partial class OKMaskSearch : UserControl, ISupportInitialize, IGUIPropertyAccessProvider, IGUIEventAccessProvider, IGUIAccessorProvider, IMementoOwner
	{
		#region KIT specific methods

		#region Event handling

		/// <summary>
		/// Wenn sich das Suchergebnis in das Formular kopiert wird
		/// </summary>
		[System.ComponentModel.Category("KIT.Event")]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
		public event EventHandler SearchBeforeCopyingResult;

		/// <summary>
		/// Raised by the result handler after a non-null DataSet has arrived and before any table
		/// is copied, so subscribers still see the control's previous values.
		/// </summary>
		private void OnSearchBeforeCopyingResult()
		{
			if (SearchBeforeCopyingResult != null)
				SearchBeforeCopyingResult(this, EventArgs.Empty);
		}

		/// <summary>
		/// Wenn der Suchvorgang erfolgreich abgeschlossen wurde.
		/// </summary>
		[System.ComponentModel.Category("KIT.Event")]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
		public event EventHandler SearchSuccessful;

		/// <summary>
		/// Raised only at the very end of a successful copy, after ManualInput has been set to
		/// false.
		/// </summary>
		private void OnSearchSuccessful()
		{
			if (SearchSuccessful != null)
				SearchSuccessful(this, EventArgs.Empty);
		}

		#endregion

		#region CTL_SearchComponent

		/// <summary>
		/// Prepares the drop-down fast search: the trigger gets the search text box, the selected
		/// fast search definition, the current person key and that definition's display name as the
		/// search column. When an entry in SucheInFeld is selected, the memento stored for that
		/// definition is handed to the owner, and a cleanup handler stores the owner's memento back
		/// into the same slot after the search.
		/// </summary>
		private void _SearchComponent_DropDownFastSearchTrigger_BeforeSearchCall(object sender, CancelEventArgs e)
		{

			OKDataBaseSearch.SearchTrigger_Command ST = (sender as OKDataBaseSearch.SearchTrigger_Command);

			// Senders that are not command triggers are ignored, so no cleanup handler is
			// registered for them.
			if (ST == null)
				return;

			//Die ausführungsdaten vorbelegen
			ST.DropDownKryptonTextBox = this.Suchfeld;
			ST.FastSearch = GetFastSearchDefinition();
			ST.InitialPrimaryKey = this.PersonID;
			ST.SearchColumn = ST.FastSearch.DisplayName;

			//Den aktiven Konfigurationsindex belegen.
			int ConfigIndex = SucheInFeld.SelectedIndex;
			// SelectedIndex is -1 when nothing is selected; then no memento is passed in, and
			// because the handler captures ConfigIndex, none is saved back either.
			if (ConfigIndex >= 0)
				ST.Owner.SearchMemento = SearchPersonDropConfig[ConfigIndex];

			//Den Cleanup registrieren
			EventHandler AfterSearchCleanup = null;
			// The variable is declared as null first so that the anonymous method can refer to
			// itself and unsubscribe. Without this removal, every later search would add another
			// handler and write the memento back several times.
			AfterSearchCleanup = delegate(object Sender, EventArgs args)
			{
				// ST is read again from the enclosing handler's sender, which the anonymous method
				// captures, and not from its own Sender argument.
				ST = (sender as OKDataBaseSearch.SearchTrigger_Command);
				if (ST == null)
					return;
				ST.AfterSearchCall -= AfterSearchCleanup;

				if (ConfigIndex >= 0)
					SearchPersonDropConfig[ConfigIndex] = ST.Owner.SearchMemento;
			};
			ST.AfterSearchCall += AfterSearchCleanup;
		}

		//LookupDataForPrimaryKeyTrigger

		private void _SearchComponent_LookupDataForPrimaryKeyTrigger_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			// A primary key lookup is handled by the same copying logic as the full search, so
			// both fill the control identically.
			this._SearchComponent_FullSearchTrigger_SearchResultDataAvailable(sender, e);
		}

		/// <summary>
		/// Sets up a lookup that does not start with the full set and hides that option, starts
		/// from the current PersonID and switches AutoOkWithOneResult on.
		/// </summary>
		private void _SearchComponent_LookupDataForPrimaryKeyTrigger_BeforeSearchCall(object sender, CancelEventArgs e)
		{
			OKDataBaseSearch.SearchTrigger_Command ST = (sender as OKDataBaseSearch.SearchTrigger_Command);

			if (ST == null)
				return;

			//Setup selective small given row
			ST.Owner.Settings.InitWithFullSet = false;
			ST.Owner.Settings.InitWithFullSetVisible = false;
			ST.InitialPrimaryKey = PersonID;
			ST.AutoOkWithOneResult = true;

			//Create temporary cleanup
			EventHandler AfterSearchCleanup = null;
			// Unlike the other cleanups, this one restores no memento; it only detaches itself so
			// that repeated lookups do not accumulate handlers.
			AfterSearchCleanup = delegate(object Sender, EventArgs args)
			{
				ST = (sender as OKDataBaseSearch.SearchTrigger_Command);
				if (ST == null)
					return;

				ST.AfterSearchCall -= AfterSearchCleanup;
			};
			ST.AfterSearchCall += AfterSearchCleanup;
		}


		/// <summary>
		/// Wenn diese sekundäre Suche ein Ergebnis liefert, muss sich die primäre Suche
		/// wieder neue evaluieren lassen können.
		/// </summary>
		private void _SearchComponent_FullSearchTrigger_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			// Any action other than ContinueOperation leaves the control unchanged and raises
			// neither event.
			switch (e.Action)
			{
				case RequestedAction.ContinueOperation:
					break;
				default:
					return;
			}

			DataColumnParser.DataColumnParseResult ColumnParseResult = null;
			DataTable Table = null;
			DataRow Row = null;



			// When no DataSet is returned, nothing is copied and neither event is raised.
			DataSet SearchResult = e.GetFullDataSet();

			if (SearchResult != null)
			{
				//Adressdaten
				OnSearchBeforeCopyingResult();

				// DataSet.Tables returns null for a missing table name, so CopyFremdAdresse may
				// receive null here.
				Table = SearchResult.Tables["TPerson"];
				CopyFremdAdresse(Table);


				// Delivery addresses are copied only when the search mode is neither Lieferant nor
				// Vertreter.
				if (searchMode != Search.Lieferant && searchMode != Search.Vertreter)
				{
					Table = SearchResult.Tables["TPersonAdresse"];
					CopyFremdLieferAdresse(Table);
				}

				//Kontaktdaten

				Table = SearchResult.Tables["TPersonKommunikationsDaten"];

				// Only the first row is read. Column names are compared through
				// DataColumnParseResult.DataColumnName rather than the raw ColumnName, and any
				// column other than Fax and Email is ignored.
				if (Table != null && Table.Rows.Count > 0)
				{
					Row = Table.Rows[0];
					foreach (DataColumn Column in Table.Columns)
					{
						ColumnParseResult = new DataColumnParser.DataColumnParseResult(Column.ColumnName);
						switch (ColumnParseResult.DataColumnName)
						{
							case "Fax":
								// The "as string" cast yields null for DBNull or non-string
								// values, so an empty column clears the property instead of
								// keeping the old value.
								Fax = Row[Column] as string;
								break;
							case "Email":
								EMail = Row[Column] as string;
								break;
						}
					}
				}

				//ZV daten
				Table = SearchResult.Tables["TZahlungsverkehrKonto"];

				if (Table != null && Table.Rows.Count > 0)
				{
					Row = Table.Rows[0];
					foreach (DataColumn Column in Table.Columns)
					{
						ColumnParseResult = new DataColumnParser.DataColumnParseResult(Column.ColumnName);
						switch (ColumnParseResult.DataColumnName)
						{
							//Kennung
							case "ZahlungsverkehrKonto":
								// The account ID is taken only when the cell holds a boxed Int32.
								// DBNull or another numeric type leaves ZahlungsverkehrKontoID at
								// its previous value, unlike the string fields, which are set to
								// null.
								if (Row[Column] is Int32)
									ZahlungsverkehrKontoID = (Int32)Row[Column];
								break;
							//Bezeichnung
							case "Bezeichnung":
								Beschreibung = Row[Column] as string;
								break;
							case "Inhaber":
								Inhaber = Row[Column] as string;
								break;
							case "BLZ":
								BLZ = Row[Column] as string;
								break;
							case "Konto":
								Kontonummer = Row[Column] as string;
								break;
							case "Bank":
								Bank = Row[Column] as string;
								break;
							case "IBAN":
								IBAN = Row[Column] as string;
								break;
							case "BIC":
								BIC = Row[Column] as string;
								break;
							case "MandatsrefNr":
								MandatsrefNr = Row[Column] as string;
								break;
						}
					}
				}
				// Marks the current values as coming from a search result rather than from typing.
				ManualInput = false;
				OnSearchSuccessful();
			}
		}

		/// <summary>
		/// Full search: passes the current PersonID and the saved SearchPersonConfig memento, and
		/// uses the text of SucheInFeld as the search column. The cleanup stores the owner's
		/// memento back into SearchPersonConfig.
		/// </summary>
		private void _SearchComponent_FullSearchTrigger_BeforeSearchCall(object sender, CancelEventArgs e)
		{
			OKDataBaseSearch.SearchTrigger_Command ST = (sender as OKDataBaseSearch.SearchTrigger_Command);

			if (ST == null)
				return;

			//Ausführungstendenz sichern
			ST.InitialPrimaryKey = this.PersonID;

			//Das korrekte Config für die Suche setzen
			ST.Owner.SearchMemento = this.SearchPersonConfig;

			// Without the insert right on persons, the edit button and the new button's split
			// entries are removed. This method only turns them off and never turns them back on.
			if (!UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Person, UserAccessRights.Right.Insert))
			{
				ST.Owner.Settings.UseEditButton = false;
				ST.Owner.Settings.NewButtonSplitEntries = null;
			}

			//Das für die FastSearch zutreffende suchfeld übergeben
			ST.SearchColumn = this.SucheInFeld.Text;

			//Nach anschließen wieder auf den letzten Suchzustand der Config einstellen.	
			EventHandler AfterSearchCleanup = null;
			AfterSearchCleanup = delegate(object Sender, EventArgs args)
			{
				ST = (sender as OKDataBaseSearch.SearchTrigger_Command);
				if (ST == null)
					return;
				ST.AfterSearchCall -= AfterSearchCleanup;

				SearchPersonConfig = ST.Owner.SearchMemento;
			};
			ST.AfterSearchCall += AfterSearchCleanup;
		}

		#region Neu/Bearbeiten Triggers
		/// <summary>
		/// Ermittelt die Creation ID des beim ändern auszuübenden Plugins
		/// </summary>
		private void _SearchComponent_FullSearchTrigger_RequestEditPluginCreationID(object sender, OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDEventArgs e)
		{
			// Reads the first row of the first result table. If it has a PersonTyp column holding
			// an int, Kunde, Lieferant or Vertreter map to the matching edit plugin and the method
			// returns. If the table is empty, the column is missing or the value is not an int
			// (for example DBNull), the method falls through to the SearchMode fallback.
			DataTable StateTable = e.ResultSet.Tables[0];
			DataRow StateRow;
			DataColumn StateColumn;
			object Transporter;
			if (StateTable.Rows.Count > 0)
			{
				//Der Editdialog braucht den verwendeten Plugintyp
				//Wir sehen anhand der Statemetadaten und anhand des SelectedRow zu, welche
				//Person bearbeitet wird
				StateRow = StateTable.Rows[0];
				StateColumn = DataColumnParser.FindColumn("PersonTyp", StateTable);
				if (StateColumn != null)
				{
					Transporter = StateRow[StateColumn];
					if (Transporter is int)
					{
						switch ((TPersonTyp_FixedChoice.ID)(int)Transporter)
						{
							case TPersonTyp_FixedChoice.ID.Kunde:
								e.CreationID = GetEditPluginCreationID(Search.Kunde);
								break;
							case TPersonTyp_FixedChoice.ID.Lieferant:
								e.CreationID = GetEditPluginCreationID(Search.Lieferant);
								break;
							case TPersonTyp_FixedChoice.ID.Vertreter:
								e.CreationID = GetEditPluginCreationID(Search.Vertreter);
								break;
							default:
								// An unrecognised int person type ends with a null CreationID and
								// does not reach the SearchMode fallback.
								e.CreationID = null;
								break;
						}
						return;
					}
				}
			}


			//Wenn irgendetwas nicht stimmt wird das sicherheitshalber mit dem plugin durchgeführt.
			e.CreationID = GetEditPluginCreationID(SearchMode);
		}

		/// <summary>
		/// Ermittelt die Creation ID des beim ändern auszuübenden Plugins
		/// </summary>
		private void _SearchComponent_FullSearchTrigger_RequestNewPluginCreationID(object sender, OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDEventArgs e)
		{
			// TemplateData stays All, meaning no template person, unless the first result row has
			// a PersonTyp of Kunde, Lieferant or Vertreter.
			Search TemplateData = Search.All;

			//Am meisten Aussagekraft hat der zuletzt ausgewählte Person, so fern er existiert.
			if (e.HasResultSet)
			{
				DataTable StateTable = e.ResultSet.Tables[0];
				DataRow StateRow;
				DataColumn StateColumn;
				object Transporter;
				if (StateTable.Rows.Count > 0)
				{
					//Der Neudialog ist auch daran interessiert, wie die letzte ausgewählte Person aussah.
					StateRow = StateTable.Rows[0];
					StateColumn = DataColumnParser.FindColumn("PersonTyp", StateTable);
					if (StateColumn != null)
					{
						Transporter = StateRow[StateColumn];
						switch ((TPersonTyp_FixedChoice.ID)(int)Transporter)
						{
							case TPersonTyp_FixedChoice.ID.Kunde:
								TemplateData = Search.Kunde;
								break;
							case TPersonTyp_FixedChoice.ID.Lieferant:
								TemplateData = Search.Lieferant;
								break;
							case TPersonTyp_FixedChoice.ID.Vertreter:
								TemplateData = Search.Vertreter;
								break;
							default:break;
						}
						
					}
				}
			}

			
			//Danach ist das zuletzt verwendete Tab am beste Indikator, ob eine neue Kundenpersson
			//angelegt werden soll, oder ob das standardtemplate verwendet werden soll.
			switch (this.SearchMode)
			{
				// With a fixed search mode, the mode alone decides the plugin type, and
				// TemplateData only decides between copying and using the template. A SearchMode
				// outside these four values leaves CreationID as it was received.
				case Search.Kunde:
					e.CreationID = GetNewPlugingCreationID(this.SearchMode, TemplateData);
					break;
				case Search.Lieferant:
					e.CreationID = GetNewPlugingCreationID(this.SearchMode, TemplateData);
					break;
				case Search.Vertreter:
					e.CreationID = GetNewPlugingCreationID(this.SearchMode, TemplateData);					
					break;
				// In All mode, SubAction picks the type: -1 and 0 give Kunde, 1 gives Lieferant
				// and 2 gives Vertreter. Any other value passes All, which opens the type
				// selection dialog.
				case Search.All:
					//Wenn die Suche auch die Tagcontrols umfasst, wählen wir das markierte aus.
					switch (e.SubAction)
					{
						case -1://Keine Suche ermittelbar?
						case 0:
							e.CreationID = GetNewPlugingCreationID(Search.Kunde, TemplateData);
							break;
						case 1:
							e.CreationID = GetNewPlugingCreationID(Search.Lieferant, TemplateData);
							break;
						case 2:
							e.CreationID = GetNewPlugingCreationID(Search.Vertreter, TemplateData);
							break;
						default:
							e.CreationID = GetNewPlugingCreationID(Search.All, TemplateData);
							break;
					}
					break;
			}

			//Es kann sein, dass der Dialog nicht gezeigt werden soll
			if (e.CreationID == string.Empty)
				e.TriggerFinishing = RequestedAction.Cancel;
		}
		
		/// <summary>
		/// Shorthand for the GUI variant, which builds "KIT.PersonDiskret." IDs.
		/// </summary>
		private string GetNewPlugingCreationID(Search SearchMode, Search TemplateData)
		{
			return this.GetNewPlugingCreationID(SearchMode, TemplateData, true);
		}

		/// <summary>
		/// Builds an ID from a prefix ("KIT.PersonDiskret." with GUI, "KIT.PersonDiskretService."
		/// without), then "NeuAlsKopie+" or "NeuVonTemplate+", then the mode name. Example:
		/// Lieferant with template Lieferant gives "KIT.PersonDiskret.NeuAlsKopie+Lieferant";
		/// Lieferant with template Kunde falls back to All and gives
		/// "KIT.PersonDiskret.NeuVonTemplate+Lieferant".
		/// </summary>
		private string GetNewPlugingCreationID(Search SearchMode, Search TemplateData, bool ShowGUI)
		{
			#region Pfusch: Kundentab = Alle wo nicht Kunde ist der Gruppen
			// A template person whose type differs from the target mode is discarded, so a copy is
			// only made within the same person type.
			if (SearchMode != Search.All && SearchMode != TemplateData)
				TemplateData = Search.All;
			#endregion

			if (ShowGUI)
			{
				switch (SearchMode)
				{
					case Search.Kunde:
					case Search.Lieferant:
					case Search.Vertreter:
						string PluginID = "KIT.PersonDiskret.";

						if (TemplateData != Search.All)
							PluginID += "NeuAlsKopie+";
						else
							PluginID += "NeuVonTemplate+";

						// Enum ToString yields the member name, for example "Kunde".
						return PluginID + SearchMode.ToString(); ;
					case Search.All:
					default:
						// Any mode other than the three types shows a PersonTypAuswahl dialog.
						// Vertreter takes precedence over Lieferant, and Kunde is the default. The
						// recursive call passes a concrete mode, so the dialog is not reopened.
						// Cancelling returns string.Empty, which the new handler turns into a
						// cancelled trigger.
						using ( PersonTypAuswahl Dialog = new PersonTypAuswahl()) {
							Dialog.ShowDialog(this.FindForm());
							if (Dialog.DialogResult == DialogResult.OK)
							{
								if (Dialog.Vertreter.Checked)
									return GetNewPlugingCreationID(Search.Vertreter, TemplateData);
								else if (Dialog.Lieferant.Checked)
									return GetNewPlugingCreationID(Search.Lieferant, TemplateData);
								else
									return GetNewPlugingCreationID(Search.Kunde, TemplateData);

							}
							return string.Empty;	
						}				
				}
			}
			else
			{
				switch (SearchMode)
				{
					case Search.Kunde:
					case Search.Lieferant:
					case Search.Vertreter:
						string PluginID = "KIT.PersonDiskretService.";

						if (TemplateData != Search.All)
							PluginID += "NeuAlsKopie+";
						else
							PluginID += "NeuVonTemplate+";

						return PluginID + SearchMode.ToString(); ;
					case Search.All:
					default:
						// This branch also shows the type selection dialog; the choice is resolved
						// with ShowGUI kept false, so the result carries the Service prefix.
						using (PersonTypAuswahl Dialog = new PersonTypAuswahl())
						{
							Dialog.ShowDialog(this.FindForm());
							if (Dialog.DialogResult == DialogResult.OK)
							{
								if (Dialog.Vertreter.Checked)
									return GetNewPlugingCreationID(Search.Vertreter, TemplateData, ShowGUI);
								else if (Dialog.Lieferant.Checked)
									return GetNewPlugingCreationID(Search.Lieferant, TemplateData, ShowGUI);
								else
									return GetNewPlugingCreationID(Search.Kunde, TemplateData, ShowGUI);

							}
							return string.Empty;
						}
				}
			}
		}

		/// <summary>
		/// Shorthand for the GUI variant, which builds "KIT.PersonDiskret." IDs.
		/// </summary>
		private string GetEditPluginCreationID(Search SearchMode)
		{
			return GetEditPluginCreationID(SearchMode, true);
		}
		/// <summary>
		/// The three person modes map directly to fixed IDs. For All or any other mode, the
		/// control's own PersonTyp_FixedChoiceID decides, and a type outside the three throws an
		/// ArgumentException.
		/// </summary>
		private string GetEditPluginCreationID(Search SearchMode, bool ShowGUI)
		{
			if (ShowGUI)
			{
				switch (SearchMode)
				{
					case Search.Kunde:
						return "KIT.PersonDiskret.Bearbeiten+Kunde";
					case Search.Lieferant:
						return "KIT.PersonDiskret.Bearbeiten+Lieferant";
					case Search.Vertreter:
						return "KIT.PersonDiskret.Bearbeiten+Vertreter";
					case Search.All:
					default:
						switch(PersonTyp_FixedChoiceID)
						{
							case (int)TPersonTyp_FixedChoice.ID.Kunde:
								return "KIT.PersonDiskret.Bearbeiten+Kunde";
							case (int)TPersonTyp_FixedChoice.ID.Lieferant:
								return "KIT.PersonDiskret.Bearbeiten+Lieferant";
							case (int)TPersonTyp_FixedChoice.ID.Vertreter:
								return "KIT.PersonDiskret.Bearbeiten+Vertreter";
							default:
								throw new ArgumentException(String.Format("Der Personentyp {0} wird nicht unterstützt!",PersonTyp_FixedChoiceID));										
						}
						
				}
			}
			else
			{
				switch (SearchMode)
				{
					case Search.Kunde:
						return "KIT.PersonDiskretService.Bearbeiten+Kunde";
					case Search.Lieferant:
						return "KIT.PersonDiskretService.Bearbeiten+Lieferant";
					case Search.Vertreter:
						return "KIT.PersonDiskretService.Bearbeiten+Vertreter";
					case Search.All:
					default:
						switch (PersonTyp_FixedChoiceID)
						{
							case (int)TPersonTyp_FixedChoice.ID.Kunde:
								return "KIT.PersonDiskretService.Bearbeiten+Kunde";
							case (int)TPersonTyp_FixedChoice.ID.Lieferant:
								return "KIT.PersonDiskretService.Bearbeiten+Lieferant";
							case (int)TPersonTyp_FixedChoice.ID.Vertreter:
								return "KIT.PersonDiskretService.Bearbeiten+Vertreter";
							default:
								throw new ArgumentException(String.Format("Der Personentyp {0} wird nicht unterstützt!", PersonTyp_FixedChoiceID));
						}

				}
			}	
		}

		#endregion

		#endregion

		#endregion

		#region CTL_SearchComponent

		#region Search Session Init

		/// <summary>
		/// Initialized stays false until EndInit has bound the search component and the fast search
		/// list.
		/// </summary>
		void System.ComponentModel.ISupportInitialize.BeginInit()
		{
			this.Initialized = false;
		}

		/// <summary>
		/// Creates the search component from SearchMode if none is set, gives it one memento slot
		/// per fast search definition and assigns the three commands. It then claims unowned
		/// definitions, binds SucheInFeld to the definitions and applies any layout that was
		/// deferred during initialization.
		/// </summary>
		void System.ComponentModel.ISupportInitialize.EndInit()
		{
			if (_SearchComponent == null)
				SetSearchComponent(this.SearchMode);

			// Allocates one null byte[] slot per fast search definition. The array is recreated on
			// every EndInit, so drop configurations restored before this point are replaced by
			// empty slots.
			SearchPersonDropConfig = new byte[this.SearchComponent.FastSearchDataSets.Count][];

			//Search Templates laden
			_SearchComponent.BeginInit();
			// The finally block ends the component's initialization even when the ownership check
			// below throws.
			try
			{
				_SearchComponent.FullSearchTriggerCommand = this.CmdFullSearch;
				_SearchComponent.DropDownFastSearchCommand = this.CmdFastSearch;
				_SearchComponent.LookupDataForPrimaryKeyCommand = this.CmdLookupDataForPrimaryKey;

				foreach (OKSearchDataSetDefinitionBase FastSearchDefinition in _SearchComponent.FastSearchDataSets)
				{
					//OKSearchDataSetDefinition kann owned sein!
					if (FastSearchDefinition is OKSearchDataSetDefinition)
					{
						// Definitions without an owner are taken over by this control.
						if (((OKSearchDataSetDefinition)FastSearchDefinition).Owner == null)
						{
							((OKSearchDataSetDefinition)FastSearchDefinition).Owner = this;
						}
						else
						{
							// Reached only when the base Owner is already set; the exception is
							// thrown just for an OKSearchDataSetDefinition_PluginOwned whose
							// Owner, read through that type, is null.
							if (FastSearchDefinition is OKSearchDataSetDefinition_PluginOwned
								&& ((OKSearchDataSetDefinition_PluginOwned)FastSearchDefinition).Owner == null)
							{
								throw new NotSupportedException("PluginOwned SearchSession cannot be a MaskSearch SearchSession!");
							}
						}
					}
				}
				
			}
			finally
			{
				_SearchComponent.EndInit();
			}
	
			//Je nachdem welche Spalten existieren Overrides vornehmen
			SucheInFeld.DisplayMember = "DisplayName";
			// DisplayMember is set before DataSource so the list shows each definition's
			// DisplayName, and the drop-down is sized to the field's current width.
			SucheInFeld.DropDownWidth = this.SucheInFeld.Width;
			SucheInFeld.DataSource = this._SearchComponent.FastSearchDataSets;
			Initialized = true;

			// Layout requested while Initialized was false is applied only now.
			if (this.needsLayout)
				AdjustLayout();
		}

		#endregion

		#region Anrede
		private void _Anrede_SearchRequest(object sender, EventArgs e)
		{
			// Each lookup follows the same chain: the field's search request executes its command,
			// BeforeSearchCall prepares the trigger and SearchResultDataAvailable writes the
			// chosen value back into the field.
			Cmd_Lookup_Anrede.PerformExecute();
		}

		/// <summary>
		/// The drop-down is limited to the field's width and starts with the search text "*".
		/// </summary>
		private void Lookup_Anrede_SearchTrigger_BeforeSearchCall(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Lookup_Anrede_SearchTrigger.DropDown_MaxWidth = _Anrede.Width;
			Lookup_Anrede_SearchTrigger._InitialSearchText = "*";
		}

		private void Lookup_Anrede_SearchTrigger_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			// Assigns the result's "Anrede" column to the field.
			DBSHelpers.AssignLookup("Anrede", _Anrede, e);
		}

		#endregion

		#region LieferAnrede
		private void _LieferAnrede_SearchRequest(object sender, EventArgs e)
		{
			Cmd_Lookup_LieferAnrede.PerformExecute();
		}

		private void Lookup_LieferAnrede_SearchTrigger_BeforeSearchCall(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Lookup_LieferAnrede_SearchTrigger.DropDown_MaxWidth = _LieferAnrede.Width;
			Lookup_LieferAnrede_SearchTrigger._InitialSearchText = "*";
		}

		private void Lookup_LieferAnrede_SearchTrigger_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			// The delivery fields read the same result column names as the main fields.
			DBSHelpers.AssignLookup("Anrede", _LieferAnrede, e);
		}
		#endregion

		#region Titel
		private void _Titel_SearchRequest(object sender, EventArgs e)
		{
			Cmd_Lookup_Titel.PerformExecute();
		}

		private void Lookup_Titel_SearchTrigger_BeforeSearchCall(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Lookup_Titel_SearchTrigger.DropDown_MaxWidth = _Titel.Width;
			Lookup_Titel_SearchTrigger._InitialSearchText = "*";
		}

		private void Lookup_Titel_SearchTrigger_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			DBSHelpers.AssignLookup("Titel", _Titel, e);
		}
		#endregion

		#region LieferTitel
		private void _LieferTitel_SearchRequest(object sender, EventArgs e)
		{
			Cmd_Lookup_LieferTitel.PerformExecute();
		}

		private void Lookup_LieferTitel_SearchTrigger_BeforeSearchCall(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Lookup_LieferTitel_SearchTrigger.DropDown_MaxWidth = _LieferTitel.Width;
			Lookup_LieferTitel_SearchTrigger._InitialSearchText = "*";
		}

		private void Lookup_LieferTitel_SearchTrigger_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			DBSHelpers.AssignLookup("Titel", _LieferTitel, e);
		}
		#endregion

		#region Land
		private void _Land_SearchRequest(object sender, EventArgs e)
		{
			Cmd_Lookup_Land.PerformExecute();
		}

		/// <summary>
		/// Country lookups set only the initial text; the drop-down width stays at its configured
		/// value.
		/// </summary>
		private void Lookup_Land_SearchTrigger_BeforeSearchCall(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Lookup_Land_SearchTrigger._InitialSearchText = "*";
		}

		private void Lookup_Land_SearchTrigger_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			DBSHelpers.AssignLookup("Land", _Land, e);
		}
		#endregion

		#region LieferLand
		private void _LieferLand_SearchRequest(object sender, EventArgs e)
		{
			Cmd_Lookup_LieferLand.PerformExecute();
		}

		private void Lookup_LieferLand_SearchTrigger_BeforeSearchCall(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Lookup_LieferLand_SearchTrigger._InitialSearchText = "*";
		}

		private void Lookup_LieferLand_SearchTrigger_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			DBSHelpers.AssignLookup("Land", _LieferLand, e);
		}
		#endregion

		#region PLZ
		/// <summary>
		/// Runs before every postcode search: fixed drop-down width of 550, no initial full set,
		/// and the session's main select replaced on each call.
		/// </summary>
		private void Lookup_PLZ_searchTrigger_BeforeSearchCall(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Lookup_PLZ_searchTrigger.DropDown_MaxWidth = 550;
			Lookup_PLZ_searchTrigger._InitialSearchText = "*";

			//Full search kann wg 2500 einträge lügt.
			Lookup_PLZ_searchTrigger.Owner.Settings.InitWithFullSet = false;

			//DoSearch kann auch unlimitiert suchen!
			Lookup_PLZ_Definition.SearchSession.MaxRowCount = int.MinValue;
			
			// The inner GROUP BY returns each distinct PLZ, Ort and Strasse combination from
			// TPerson once. The aliases carry the _v_fs_ prefix, results are ordered by PLZ, and
			// the literal {1} placeholder remains in the WHERE clause.
			const string BaseSQL = 
			 "SELECT [TPerson].[PLZ] AS [_v_fs_PLZ]," +
					"[TPerson].[Ort] AS [_v_fs_Ort]," +
					"[TPerson].[Strasse] AS [_v_fs_Strasse] " +
			"FROM (SELECT [PLZ], [Ort], [Strasse] " +           //Hole alle [PLZ, Ort, Strasse] Kombinationen
				 "FROM (SELECT [a].[PLZ], [a].[Ort], [a].[Strasse] FROM [TPerson] AS [a] " +
				 "GROUP BY [a].[PLZ], [a].[Ort], [a].[Strasse]) AS [b] ) AS [TPerson] " + //Die für die Person definiert sind

			"WHERE {1} " +
			"ORDER BY [TPerson].[PLZ] ASC";
			DbManager.SearchSessionSetMainSelect(Lookup_PLZ_Definition.SearchSession, BaseSQL);
		}

		private void Lookup_PLZ_searchTrigger_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			// Ort and PLZ are always overwritten, while Strasse is filled only when the street
			// field is empty, so a street the user already typed is kept.
			DBSHelpers.AssignLookup("Ort", _Ort, e);
			if(String.IsNullOrEmpty(_Strasse.Text))
				DBSHelpers.AssignLookup("Strasse", _Strasse, e);
			DBSHelpers.AssignLookup("PLZ", _PLZ, e);
		}

		/// <summary>
		/// An empty postcode field does not start a lookup; one character is enough.
		/// </summary>
		private void _PLZ_SearchRequest(object sender, EventArgs e)
		{
			//Erst suchen wenn zumindest das erste Zeichen eingegeben wurde
			if (((Control)sender).Text.Length >= 1)
				Cmd_Lookup_PLZ.PerformExecute();
		}
		#endregion

		#endregion

		#region Memento Owner

		/// <summary>
		/// Captures the dialog mementos of the Anrede, Land, Titel and PLZ lookups, the selected
		/// fast search index and both person search configurations. The drop-down configuration
		/// array is stored by reference, not copied.
		/// </summary>
		public IMemento GetState()
		{
			return new State()
			{
				LookupAnredeConfig = Lookup_Anrede.Settings.SearchDialogMemento,
				LookupLandConfig = Lookup_Land.Settings.SearchDialogMemento,
				LookupTitelConfig = Lookup_Titel.Settings.SearchDialogMemento,
				LookupPLZConfig = Lookup_PLZ.Settings.SearchDialogMemento,

				SearchInIndex = SucheInFeld.SelectedIndex,

				SearchPersonConfig = this.SearchPersonConfig,
				SearchPersonDropDownConfig = this.SearchPersonDropConfig
			};
		}

		/// <summary>
		/// Returns false without changing anything for null or any memento that is not an
		/// OKMaskSearch.State.
		/// </summary>
		public bool SetState(IMemento State)
		{
			if (!(State is State))
				return false;
			
			OKMaskSearch.State CastedState = (OKMaskSearch.State) State;

			Lookup_Anrede.Settings.SearchDialogMemento = CastedState.LookupAnredeConfig;
			Lookup_Land.Settings.SearchDialogMemento = CastedState.LookupLandConfig;
			Lookup_Titel.Settings.SearchDialogMemento = CastedState.LookupTitelConfig;
			Lookup_PLZ.Settings.SearchDialogMemento = CastedState.LookupPLZConfig;

			//Die letztgenutzte fastsearch ersetzen
			if(CastedState.SearchInIndex >= 0 && SucheInFeld.Items.Count > CastedState.SearchInIndex)
				SucheInFeld.SelectedIndex = CastedState.SearchInIndex;

			//Die letzte Personsuche
			SearchPersonConfig = CastedState.SearchPersonConfig;

			//...und die fastsearches, wenn die SearchComponent bereits initialisiert wurde.
			if (CastedState.SearchPersonDropDownConfig != null)
			{
				//Ganzes Array kopierbar?
				if (CastedState.SearchPersonDropDownConfig.Length == SearchComponent.FastSearchDataSets.Count)
					this.SearchPersonDropConfig = CastedState.SearchPersonDropDownConfig;
				else
				{
					// When the lengths differ, only the overlapping prefix is copied. Example: 3
					// saved slots and 5 definitions replace slots 0 to 2 and keep slots 3 and 4.
					// With equal lengths, the saved array itself is adopted.
					for (int i = 0; i < Math.Min(CastedState.SearchPersonDropDownConfig.Length, SearchComponent.FastSearchDataSets.Count); i++)
						SearchPersonDropConfig[i] = CastedState.SearchPersonDropDownConfig[i];
				}
			}

			return true;
		}

		/// <summary>
		/// Kann den Zustand der Konfiguration auf die Festplatte serialisieren.
		/// </summary>
		/// <param name="Path">Der Dateipfad, unter der die Datei serialisiert werden soll</param>
		public void SerializeState(string Path)
		{
			// Saves the same snapshot that GetState returns.
			IMemento State = this.GetState();
			if (State != null)
				State.SerializeToDisk(Path);
		}

		/// <summary>
		/// Kann den Zustand der Konfiguration von der Festplatte laden und wiederherstellen.
		/// </summary>
		/// <param name="Path">Der Dateipfad, von den die Datei deserialisiert werden soll</param>
		public bool DeserializeState(string Path)
		{
			// The loaded object goes straight to SetState, so a file that does not yield a State
			// returns false.
			return SetState(Memento.Deserializer.FromDisk(Path, false));
		}
		#endregion
	}
}
