/*
 * Connects the search text box and search-field selector to the full and fast search commands, and
 * swaps the search setup object by search mode, moving this control's trigger subscriptions from
 * the old object to the new one. It builds a composed address line, either from the name fields on
 * the control or, when those are all empty, from the TPerson row for the current person id. Most
 * of the rest are string properties with no backing field: they read and write the Text of inner
 * controls, and each Changed event forwards to that control's TextChanged. ZahlungsverkehrKontoID
 * is the exception: it keeps its own field, raises its event only on a real change, and keeps its
 * handler list with compare-and-swap updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.Wo5.Constants;

namespace IxvoTia.Wo5.GUITools
{
	public sealed partial class OKMaskSearch
	{
		#region Handlers

		/// <summary>
		/// Forwards the search request to CmdFullSearch, so the full search runs through that
		/// command's execute path rather than in this handler.
		/// </summary>
		private void Suchfeld_SearchRequest(object sender, EventArgs e)
		{
			this.CmdFullSearch.PerformExecute();
		}

		/// <summary>
		/// Forwards the fast search request to CmdFastSearch, the same path that a committed change
		/// of the search field uses.
		/// </summary>
		private void Suchfeld_FastSearchRequest(object sender, EventArgs e)
		{
			this.CmdFastSearch.PerformExecute();
		}

		/// <summary>
		/// A newly committed search field triggers a fast search only when at least two characters
		/// are already typed: with "M" nothing happens, with "Mü" the search runs at once against
		/// the newly chosen field.
		/// </summary>
		private void SucheInFeld_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (this.Suchfeld.Text.Length >= 2)
			{
				// Calls the text box handler directly, passing the combo's sender and arguments,
				// so both entry points end in CmdFastSearch.
				this.Suchfeld_FastSearchRequest(sender, e);
			}
		}

		#endregion

		#region Methods

		#region GetFastSearchDefinition

		#region GetFastSearchDefinition

		/// <summary>
		/// Gibt die aktuelle Schnellsuch-Definition zurück.
		/// </summary>
		private OKSearchDataSetDefinitionBase GetFastSearchDefinition()
		{
			// The combo's selected position is used directly as an index into FastSearchDataSets,
			// so the combo entries must stay in the same order and count as that list.
			int selectedSearchDefinitionIndex = this.SucheInFeld.SelectedIndex;

			// Returns null when nothing is selected (index -1) or the index is past the list, e.g.
			// index 3 with three definitions; callers have to handle a null definition.
			if (selectedSearchDefinitionIndex < 0 || this._SearchComponent.FastSearchDataSets.Count <= selectedSearchDefinitionIndex)
			{
				return null;
			}

			OKSearchDataSetDefinitionBase selectedDefinition = this._SearchComponent.FastSearchDataSets[selectedSearchDefinitionIndex];

			return selectedDefinition;
		}

		#endregion

		#endregion

		#region SearchComponent

		#region SearchComponent

		/// <summary>
		/// Hidden from the designer and never serialized, because the object is created in code by
		/// SetSearchComponent and not set as a design-time value.
		/// </summary>
		[DescriptionAttribute("Setup used for Searching")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("KIT.InfoOnly")]
		private OKMaskSearchSearches SearchComponent
		{
			// Returns the field as it is; it stays null until SetSearchComponent has run once.
			get { return _SearchComponent; }
		}

		#endregion

		#region SetSearchFromSearchMode

		/// <summary>
		/// Kunde, Lieferant and Vertreter each get their own search setup class; All and any other
		/// enum value fall to the All setup, so the field is never left null after this call.
		/// </summary>
		private void SetSearchComponent(Search searchMode)
		{
			// The old object is kept so it can be detached and disposed only after its replacement
			// exists.
			OKMaskSearchSearches oldSearchComponent = this._SearchComponent;
			Search n = searchMode;
			switch (n)
				{
				case Search.Kunde:
					this._SearchComponent = new OKMaskSearch_KundeSearch();
					break;
				case Search.Lieferant:
					this._SearchComponent = new OKMaskSearch_LieferantSearch();
					break;
				case Search.Vertreter:
					this._SearchComponent = new OKMaskSearch_VertreterSearch();
					break;
				case Search.All:
				default:
					this._SearchComponent = new OKMaskSearch_AllSearch();
					break;
				}
			// On the first call there is no previous object to release.
			if (oldSearchComponent != null)
			{
				// Unsubscribing first stops the disposed object from calling this control's
				// handlers, and keeps its event lists from holding a reference to this control.
				UnregisterSearchTriggerEvents(oldSearchComponent);
				// The three command links are set to null before Dispose, so the old object holds
				// no reference to the commands when it is disposed.
				oldSearchComponent.DropDownFastSearchCommand = null;
				oldSearchComponent.FullSearchTriggerCommand = null;
				oldSearchComponent.LookupDataForPrimaryKeyCommand = null;
				oldSearchComponent.Dispose();
			}
			// Handlers are attached once per new object; as long as each registration is paired
			// with the unregister above, no handler runs twice for one search.
			RegisterSearchTriggerEvents(this._SearchComponent);
			// The owner is set last, after the event subscriptions are in place.
			this._SearchComponent.OwnerControl = this;
		}
		
		/// <summary>
		/// Subscribes eight handlers on three triggers: full search (new and edit plugin creation
		/// ids, the cancelable before-call and results), primary key lookup (before-call and
		/// results) and drop-down fast search (before-call and results). The parameter hides the
		/// SearchComponent property, so inside this method the name refers to the argument.
		/// </summary>
		private void RegisterSearchTriggerEvents(OKMaskSearchSearches SearchComponent)
		{
			SearchComponent.FullSearchTrigger_RequestNewPluginCreationID += new OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler(_SearchComponent_FullSearchTrigger_RequestNewPluginCreationID);
			SearchComponent.FullSearchTrigger_RequestEditPluginCreationID += new OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler(_SearchComponent_FullSearchTrigger_RequestEditPluginCreationID);
			SearchComponent.FullSearchTrigger_BeforeSearchCall += new CancelEventHandler(_SearchComponent_FullSearchTrigger_BeforeSearchCall);
			SearchComponent.FullSearchTrigger_SearchResultDataAvailable += new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(_SearchComponent_FullSearchTrigger_SearchResultDataAvailable);

			SearchComponent.LookupDataForPrimaryKeyTrigger_BeforeSearchCall += new CancelEventHandler(_SearchComponent_LookupDataForPrimaryKeyTrigger_BeforeSearchCall);
			SearchComponent.LookupDataForPrimaryKeyTrigger_SearchResultDataAvailable += new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(_SearchComponent_LookupDataForPrimaryKeyTrigger_SearchResultDataAvailable);

			SearchComponent.DropDownFastSearchTrigger_BeforeSearchCall += new CancelEventHandler(_SearchComponent_DropDownFastSearchTrigger_BeforeSearchCall);
			SearchComponent.DropDownFastSearchTrigger_SearchResultDataAvailable += new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(_SearchComponent_DropDownFastSearchTrigger_SearchResultDataAvailable);

		}
		/// <summary>
		/// Removing a freshly created delegate works because delegates compare equal by target and
		/// method, so each -= takes out the entry added by the matching +=. Both methods must list
		/// the same events, or a subscription would stay on the disposed object.
		/// </summary>
		private void UnregisterSearchTriggerEvents(OKMaskSearchSearches SearchComponent)
		{
			SearchComponent.FullSearchTrigger_RequestNewPluginCreationID -= new OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler(_SearchComponent_FullSearchTrigger_RequestNewPluginCreationID);
			SearchComponent.FullSearchTrigger_RequestEditPluginCreationID -= new OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDHandler(_SearchComponent_FullSearchTrigger_RequestEditPluginCreationID);
			SearchComponent.FullSearchTrigger_BeforeSearchCall -= new CancelEventHandler(_SearchComponent_FullSearchTrigger_BeforeSearchCall);
			SearchComponent.FullSearchTrigger_SearchResultDataAvailable -= new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(_SearchComponent_FullSearchTrigger_SearchResultDataAvailable);

			SearchComponent.LookupDataForPrimaryKeyTrigger_BeforeSearchCall -= new CancelEventHandler(_SearchComponent_LookupDataForPrimaryKeyTrigger_BeforeSearchCall);
			SearchComponent.LookupDataForPrimaryKeyTrigger_SearchResultDataAvailable -= new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(_SearchComponent_LookupDataForPrimaryKeyTrigger_SearchResultDataAvailable);

			SearchComponent.DropDownFastSearchTrigger_BeforeSearchCall -= new CancelEventHandler(_SearchComponent_DropDownFastSearchTrigger_BeforeSearchCall);
			SearchComponent.DropDownFastSearchTrigger_SearchResultDataAvailable -= new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(_SearchComponent_DropDownFastSearchTrigger_SearchResultDataAvailable);
		}

		/// <summary>
		/// Drop-down fast search results are processed exactly like full search results, by passing
		/// the same sender and arguments on to the full search handler.
		/// </summary>
		private void _SearchComponent_DropDownFastSearchTrigger_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
		{

			_SearchComponent_FullSearchTrigger_SearchResultDataAvailable(sender, e);
		}
		#endregion

		#endregion

		#region SetInfoAnschrift

		/// <summary>
		/// Stellt die Anschrift zusammen
		/// </summary>
		private void SetInfoAnschrift()
		{
			// While ImportUpdateLook is set, nothing is recomputed and InfoAnschrift keeps its
			// current text.
			if (!ImportUpdateLook)
			{
				// The database is read only when Nachname, Firma, Zusatz1 and Zusatz2 are all null
				// or empty; if any one has text, the line is built from the control's own fields
				// instead.
				if (String.IsNullOrEmpty(this.Nachname) && String.IsNullOrEmpty(this.Firma) && String.IsNullOrEmpty(this.Zusatz1) && String.IsNullOrEmpty(this.Zusatz2))
				{
					// A person id of 0 means there is no person to load, and InfoAnschrift is left
					// unchanged.
					if (this._PersonID != 0)
					{
						// The using block disposes the database access helper even when the query
						// throws.
						using (IDbAccessHelpers helper = DbManager.CreateMainDbAccess("MS_sInfAnschr"))
						{
							// The statement ends at WHERE on purpose; RenderSqlCondition appends
							// the condition to the same builder.
							StringBuilder sb = new StringBuilder(@"SELECT TPerson.NachName, TPerson.Firma, TPerson.Zusatz1, TPerson.Zusatz2  FROM TPerson WHERE ");

							// Matches only a row that is not flagged Geloescht and has this
							// PersonID, so a deleted person returns no row.
							SqlConditionObject<bool> sco = new AND
							(
								new EQUAL<eBit>
								(
									new FULLYQUALIFIEDFIELD<eBit>("TPerson", "Geloescht"),
									CONST_LITERAL.FALSE_BIT
								),
								new EQUAL<int>
								(
									new FULLYQUALIFIEDFIELD<int>("TPerson", "PersonID"),
									new LITERAL<int>(this._PersonID)
								)
							);

							// The condition is written in the SQL dialect reported by
							// helper.GetDbType, and the person id goes in as a LITERAL condition
							// object rather than as text pasted in here.
							DbAccessHelpers.RenderSqlCondition(helper.GetDbType(), sb, sco, null);

							DataTable dtPerson = new DataTable();
							helper.FillTable(dtPerson, sb.ToString());
							// With no matching row (missing or deleted person), InfoAnschrift
							// keeps its previous text.
							if (dtPerson.Rows.Count > 0)
							{
								// Uses the first row only, in the order Firma, NachName, Zusatz2,
								// Zusatz1, with Zusatz2 before Zusatz1 as the InfoAnschrift
								// summary states. ToString on a DBNull column gives an empty
								// string, so null columns do not throw.
								InfoAnschrift = OfficeKitHelpers.ConcatStrings(new string[] { dtPerson.Rows[0]["Firma"].ToString(), dtPerson.Rows[0]["NachName"].ToString(), dtPerson.Rows[0]["Zusatz2"].ToString(), dtPerson.Rows[0]["Zusatz1"].ToString() }, ", ");
							}
						}
					}
				}
				else
				{
					// Built from the current control values in the order Firma, Nachname, Zusatz1,
					// Zusatz2, which differs from the database branch in where the two Zusatz
					// fields go.
					InfoAnschrift = OfficeKitHelpers.ConcatStrings(new string[] { Firma, Nachname, Zusatz1, Zusatz2 }, ", ");
				}
			}
		}

		#endregion

		#endregion

		#region Properties

		#region BIC
		/// <summary>
		/// Wert für BIC des Partners.
		/// </summary>
		[DefaultValue("")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[Browsable(true)]
		[ValueExport]
		public string BIC
		{
			get
			{
				// There is no separate field: the value is whatever text the inner _BIC control
				// currently holds, so user edits and code changes are the same thing.
				return this._BIC.Text;
			}
			set
			{
				_BIC.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler BICChanged
		{
			// Handlers are attached to the inner control's TextChanged, so they fire for typing
			// and for writes through the setter, and the sender is the inner control rather than
			// this OKMaskSearch.
			add { this._BIC.TextChanged += value; }
			remove { this._BIC.TextChanged -= value; }
		}

		#endregion

		#region Beschreibung
		/// <summary>
		/// Freies Beschreibungsfeld.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		public string Beschreibung
		{
			get
			{
				// Beschreibung is stored only in the _Beschreibung text control and, unlike the
				// bank and delivery fields, carries no ValueExport attribute.
				return this._Beschreibung.Text;
			}
			set
			{
				this._Beschreibung.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler BeschreibungChanged
		{
			add { this._Beschreibung.TextChanged += value; }
			remove { this._Beschreibung.TextChanged -= value; }
		}

		#endregion

		#region BLZ
		/// <summary>
		/// Bankleitzahl
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string BLZ
		{
			get
			{
				// Like BIC, BLZ has no field of its own and passes the text straight through to
				// and from the inner control.
				return this._BLZ.Text;
			}
			set
			{
				_BLZ.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler BLZChanged
		{
			add { this._BLZ.TextChanged += value; }
			remove { this._BLZ.TextChanged -= value; }
		}

		#endregion

		#region Kontonummer
		/// <summary>
		/// Kontonummer
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string Kontonummer
		{
			get
			{
				return this._Kontonummer.Text;
			}
			set
			{
				this._Kontonummer.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler KontonummerChanged
		{
			add { this._Kontonummer.TextChanged += value; }
			remove { this._Kontonummer.TextChanged -= value; }
		}

		#endregion

		#region Bank
		/// <summary>
		/// Name der Bank
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string Bank
		{
			get
			{
				return this._Bank.Text;
			}
			set
			{
				_Bank.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler BankChanged
		{
			add { this._Bank.TextChanged += value; }
			remove { this._Bank.TextChanged -= value; }
		}

		#endregion

		#region Inhaber
		/// <summary>
		/// Name des Kontoinhabers
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string Inhaber
		{
			get
			{
				return this._Inhaber.Text;
			}
			set
			{
				this._Inhaber.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler InhaberChanged
		{
			add { this._Inhaber.TextChanged += value; }
			remove { this._Inhaber.TextChanged -= value; }
		}

		#endregion

		#region IBAN
		/// <summary>
		/// IBAN-Wert des Partners.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string IBAN
		{
			get
			{
				return this._IBAN.Text;
			}
			set
			{
				this._IBAN.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler IBANChanged
		{
			add { this._IBAN.TextChanged += value; }
			remove { this._IBAN.TextChanged -= value; }
		}

		#endregion

		#region MandatsrefNr
		/// <summary>
		/// Mandatsreferenz
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string MandatsrefNr
		{
			get
			{
				return this._MandatsrefNr.Text;
			}
			set
			{
				this._MandatsrefNr.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler MandatsrefNrChanged
		{
			add { this._MandatsrefNr.TextChanged += value; }
			remove { this._MandatsrefNr.TextChanged -= value; }
		}

		#endregion

		#region Fax
		/// <summary>
		/// Fax-Wert des Partners.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string Fax
		{
			get
			{
				return this._Fax.Text;
			}
			set
			{
				this._Fax.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler FaxChanged
		{
			add { this._Fax.TextChanged += value; }
			remove { this._Fax.TextChanged -= value; }
		}

		#endregion

		#region Email

		/// <summary>
		/// E-Mail-Adresse des Partner.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string EMail
		{
			get
			{
				return this._EMail.Text;
			}
			set
			{
				this._EMail.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler EMailChanged
		{
			add { this._EMail.TextChanged += value; }
			remove { this._EMail.TextChanged -= value; }
		}

		#endregion

		#region InfoAnschrift

		/// <summary>
		/// Zusammengestellte Adresse des Partner (Firma, NAchName, Zusatz2, Zusatz1)
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		public string InfoAnschrift
		{
			get
			{
				// InfoAnschrift is the control that SetInfoAnschrift fills; writing here raises
				// InfoAnschriftChanged through the inner control's TextChanged. Like Beschreibung,
				// it carries no ValueExport attribute.
				return this._InfoAnschrift.Text;
			}
			set
			{
				this._InfoAnschrift.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler InfoAnschriftChanged
		{
			add { this._InfoAnschrift.TextChanged += value; }
			remove { this._InfoAnschrift.TextChanged -= value; }
		}

		#endregion

		#region LieferTitel

		/// <summary>
		/// For LieferTitel only the event is declared here; it forwards the TextChanged of
		/// _LieferTitel.
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler LieferTitelChanged
		{
			add { this._LieferTitel.TextChanged += value; }
			remove { this._LieferTitel.TextChanged -= value; }
		}


		#endregion

		#region LieferVorname
		/// <summary>
		/// Gibt den Vornamen der Lieferadresse des Partners wieder.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string LieferVorname
		{
			get
			{
				// The delivery address properties from here on all keep their value only in the
				// matching inner control and pass Text through unchanged.
				return this._LieferVorname.Text;
			}
			set
			{
				this._LieferVorname.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler LieferVornameChanged
		{
			add { this._LieferVorname.TextChanged += value; }
			remove { this._LieferVorname.TextChanged -= value; }
		}

		#endregion

		#region LieferNachname
		/// <summary>
		/// Gibt den Nachnamen der Lieferadresse des Partners wieder.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string LieferNachname
		{
			get
			{
				return this._LieferNachname.Text;
			}
			set
			{
				this._LieferNachname.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler LieferNachnameChanged
		{
			add { this._LieferNachname.TextChanged += value; }
			remove { this._LieferNachname.TextChanged -= value; }
		}

		#endregion

		#region LieferFirma

		/// <summary>
		/// Gibt den Namen der Lieferadresse des Partners wieder.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string LieferFirma
		{
			get
			{
				return this._LieferFirma.Text;
			}
			set
			{
				this._LieferFirma.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler LieferFirmaChanged
		{
			add { this._LieferFirma.TextChanged += value; }
			remove { this._LieferFirma.TextChanged -= value; }
		}

		#endregion

		#region LieferZusatz1

		/// <summary>
		/// Gibt den Zusatz1 der Lieferadresse des Partners wieder.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string LieferZusatz1
		{
			get
			{
				return this._LieferZusatz1.Text;
			}
			set
			{
				this._LieferZusatz1.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler LieferZusatz1Changed
		{
			add { this._LieferZusatz1.TextChanged += value; }
			remove { this._LieferZusatz1.TextChanged -= value; }
		}

		#endregion

		#region LieferZusatz2

		/// <summary>
		/// Gibt den Zusatz2 der Lieferadresse des Partners wieder.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string LieferZusatz2
		{
			get
			{
				return this._LieferZusatz2.Text;
			}
			set
			{
				this._LieferZusatz2.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler LieferZusatz2Changed
		{
			add { this._LieferZusatz2.TextChanged += value; }
			remove { this._LieferZusatz2.TextChanged -= value; }
		}

		#endregion

		#region LieferStrasse
		/// <summary>
		/// Gibt die Strasse der Lieferadresse des Partners wieder.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string LieferStrasse
		{
			get
			{
				return this._LieferStrasse.Text;
			}
			set
			{
				this._LieferStrasse.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler LieferStrasseChanged
		{
			add { this._LieferStrasse.TextChanged += value; }
			remove { this._LieferStrasse.TextChanged -= value; }
		}

		#endregion

		#region LieferLand


		/// <summary>
		/// Gibt das Land der Lieferadresse des Partners wieder.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string LieferLand
		{
			get
			{
				return this._LieferLand.Text;
			}
			set
			{
				this._LieferLand.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler LieferLandChanged
		{
			add { this._LieferLand.TextChanged += value; }
			remove { this._LieferLand.TextChanged -= value; }
		}

		#endregion

		#region LieferPLZ
		/// <summary>
		/// Gibt die Postleitzahl der Lieferadresse des Partners wieder.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string LieferPLZ
		{
			get
			{
				return this._LieferPLZ.Text;
			}
			set
			{
				this._LieferPLZ.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler LieferPLZChanged
		{
			add { this._LieferPLZ.TextChanged += value; }
			remove { this._LieferPLZ.TextChanged -= value; }
		}

		#endregion

		#region LieferOrt

		/// <summary>
		/// Gibt den Ort der Lieferadresse des Partners wieder.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		[ValueExport]
		public string LieferOrt
		{
			get
			{
				return this._LieferOrt.Text;
			}
			set
			{
				this._LieferOrt.Text = value;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler LieferOrtChanged
		{
			add { this._LieferOrt.TextChanged += value; }
			remove { this._LieferOrt.TextChanged -= value; }
		}

		#endregion

		#region ZahlungsverkehrKontoID
		/// <summary>
		/// Wert für BankverbindungAdressen des Partners.
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Property")]
		public int ZahlungsverkehrKontoID
		{
			get
			{
				return this._ZahlungsverkehrKontoID;
			}
			set
			{
				// Assigning the current value does nothing: setting 5 twice raises the event only
				// once.
				if (value != this._ZahlungsverkehrKontoID)
				{
					// The field is updated before the event fires, so handlers that read
					// ZahlungsverkehrKontoID see the new value.
					this._ZahlungsverkehrKontoID = value;

					this.OnZahlungsverkehrKontoIDChanged();
				}
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Category("KIT.Event")]
		public event EventHandler ZahlungsverkehrKontoIDChanged
		{
			// Adds a handler without a lock: read the current list, combine it with the new
			// handler, and store the result with CompareExchange only if the field still holds the
			// list that was read; otherwise retry with the newer list.
			add
			{
				EventHandler handlerToAdd;
				EventHandler originalHandler = this._ZahlungsverkehrKontoIDChanged;
				do
				{
					handlerToAdd = originalHandler;


					EventHandler modifiedHandler = (EventHandler)Delegate.Combine(handlerToAdd, value);
					originalHandler = System.Threading.Interlocked.CompareExchange(ref this._ZahlungsverkehrKontoIDChanged, modifiedHandler, handlerToAdd);
				}
				while ((Object)originalHandler != (Object)handlerToAdd);
			}
			// Removal follows the same retry loop; Delegate.Remove drops the last matching entry,
			// and removing a handler that is not subscribed leaves the list unchanged.
			remove
			{
				EventHandler handlerToAdd;
				EventHandler originalHandler = this._ZahlungsverkehrKontoIDChanged;
				do
				{
					handlerToAdd = originalHandler;

					EventHandler modifiedHandler = (EventHandler)Delegate.Remove(handlerToAdd, value);
					originalHandler = System.Threading.Interlocked.CompareExchange(ref this._ZahlungsverkehrKontoIDChanged, modifiedHandler, handlerToAdd);
				}
				while ((Object)originalHandler != (Object)handlerToAdd);
			}
		}

		/// <summary>
		/// Raises the event with this control as sender and EventArgs.Empty; with no subscribers it
		/// does nothing.
		/// </summary>
		private void OnZahlungsverkehrKontoIDChanged()
		{
			if (this._ZahlungsverkehrKontoIDChanged != null)
			{this._ZahlungsverkehrKontoIDChanged.Invoke(this, EventArgs.Empty); }
		}
		#endregion

		#endregion
	}
}
