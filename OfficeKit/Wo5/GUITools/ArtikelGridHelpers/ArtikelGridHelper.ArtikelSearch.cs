/*
 * Prepares the article search dialog or dropdown just before it opens, choosing its settings by
 * which trigger fired and, for dropdowns, by the type of the current grid row. Each branch sets
 * access-dependent buttons, a preselect SQL condition, the saved dialog state from Config and the
 * detail view. An optional article prefilter is then merged into the preselect. A handler that
 * runs once after the search writes the user's column choice, view and dialog state back into
 * Config, so the next call of the same kind reopens as it was left.
 */
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.Shared.DataBaseSearch;
using static IxvoTia.OfficeKit.UserAccessRights;
using UserAccessRights = IxvoTia.OfficeKit.UserAccessRights;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;
namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers { public partial class ArtikelGridHelper : Component, ISupportInitialize, IMementoOwner, Wo5.GUITools.INeedOwnedSearchDefinitionExtender {
	// Normal - SQL-Bedingungen
	static SqlConditionObject<Boolean> sqlArtikelDrop { get { if (_sqlArtikelDrop == null) { TArtikel T1 = new TArtikel(); TArtikelTyp_FixedChoice T2 = new TArtikelTyp_FixedChoice(); _sqlArtikelDrop = new IN<Int32>(new FULLYQUALIFIEDFIELD<Int32>(T1.Name, T2.PrimaryKey), new SqlConditionObjectArray<Int32>(new SqlConditionObject<Int32>[] { new LITERAL<Int32>((Int32)TArtikelTyp_FixedChoice.ID.Artikel), new LITERAL<Int32>((Int32)TArtikelTyp_FixedChoice.ID.Dienstleistung), new LITERAL<Int32>((Int32)TArtikelTyp_FixedChoice.ID.ArtikelAuswahlKopf) })); } return _sqlArtikelDrop; } }
	/// <summary>
	/// Cancellable pre-search handler: senders that are not a SearchTrigger are ignored. The
	/// initial primary key comes from the current grid row's "Artikel" column, unless the grid is
	/// leaving a cell in its new row; a value that is not Int32, such as DBNull, gives -1. The
	/// search column list is saved first so the dropdown branch can narrow it and the after-search
	/// handler can restore it.
	/// </summary>
	private void BeforeSearchCall_Artikel(object sender, CancelEventArgs e) { OKDataBaseSearch.SearchTrigger Trigger = sender as OKDataBaseSearch.SearchTrigger; if (Trigger == null) { return; } 		Boolean ImDGVNeueZeileVerlassen = this.searchTrigger_ArtikelBezeichnung.DGV_LeavingCellInNewRow; 		Object Nr = null; if (!ImDGVNeueZeileVerlassen) { Int32 Row = DGVArtikel.CurrentCellAddress.Y; if (Row > -1) { DataRow dr = DGVArtikel.DataSource.GetDataRow(Row); if (dr != null) { Nr = dr[DataColumnParser.FindColumn("Artikel", dr.Table)]; } } } 		Trigger.InitialPrimaryKey = (Nr is Int32) ? (Int32)Nr : -1; 		String LastSearchColumns = Trigger.SearchColumn; 		ArtikelSearchType SearchType = ArtikelSearchType.Unknown;
		// globale Anpassungen für alle Suchen mit diesem Modul
		if (object.ReferenceEquals(Trigger, this.searchTrigger_ArtikelFull_Single))
		{
			// Without the edit right the edit button is hidden; without the create right the split
			// entries of the new button are removed. The same two checks repeat in the combination
			// and plain full-search branches.
			if (!UserAccessRights.HasUserRight(StandardScopes.Artikel, Right.Bearbeiten)) { Trigger.Owner.Settings.UseEditButton = false; } 			if (!UserAccessRights.HasUserRight(StandardScopes.Artikel, Right.ObjektNeu)) { Trigger.Owner.Settings.NewButtonSplitEntries = null; } 			TArtikel Artikel = new TArtikel();
			// The single-article search lists only rows whose article type key is Artikel or
			// Freitext.
			TArtikelTyp_FixedChoice ArtikelTyps = new TArtikelTyp_FixedChoice(); 			Trigger.Owner.Settings.Preselect = new OR(new EQUAL<Int32>(new FULLYQUALIFIEDFIELD<Int32>(Artikel.Name, ArtikelTyps.PrimaryKey), new LITERAL<Int32>( 		(Int32)IxvoTia.OfficeKit.DataBase.DataTableTyping.TArtikelTyp_FixedChoice.ID.Artikel)),
													new EQUAL<Int32>(new FULLYQUALIFIEDFIELD<Int32>(Artikel.Name, ArtikelTyps.PrimaryKey), new LITERAL<Int32>( 		(Int32)IxvoTia.OfficeKit.DataBase.DataTableTyping.TArtikelTyp_FixedChoice.ID.Freitext)) );
			// individuelle Anpassungen für diesen Aufruf
			Trigger.Owner.Settings.ExtraDetailView = SearchSettings.ExtraView.SelectionPreviewGrid;
			Trigger.Owner.Settings.ExtraDetailInitSettings = this.ArtikelPreisViewSettings;
			// A saved search column replaces the trigger's own only when it is not empty, so a
			// fresh Config keeps the trigger's default.
			if (!String.IsNullOrEmpty(this.Config.EinzelArtikelSearch_SearchColumn)) { Trigger.SearchColumn = this.Config.EinzelArtikelSearch_SearchColumn; }
			Trigger.Owner.Settings.ExtraDetailInitSettings.ExtraViewMemento = this.Config.EinzelArtikelSearch_ExtraView;
			Trigger.Owner.Settings.SearchDialogMemento = this.Config.EinzelArtikelSearch;
			// The detail view column name is the article table name and the price table name
			// joined by an underscore.
			Trigger.Owner.Settings.ExtraDetailInitSettings.ColumnName = new TArtikel().Name + "_" + new TArtikelPreisVK().Name;
			// The initial search text is cleared, so the dialog does not open pre-filled.
			Trigger._InitialSearchText = null;
			Trigger.Owner.Settings.NewButtonSubTypes = new String[] { "Einzelartikel", "Freitext" };
			Trigger.Owner.Settings.InitWithFullSet = this.Config.EinzelArtikelSearch_InitWithFullSet;
			// Einzelheiten für die Suchprozedur
			SearchType = ArtikelSearchType.FullSearch_Single;
		}
		else if (object.ReferenceEquals(Trigger, this.searchTrigger_ArtikelFull_Combi))
		{
			if (!UserAccessRights.HasUserRight(StandardScopes.Artikel, Right.Bearbeiten)) { Trigger.Owner.Settings.UseEditButton = false; } 			if (!UserAccessRights.HasUserRight(StandardScopes.Artikel, Right.ObjektNeu)) { Trigger.Owner.Settings.NewButtonSplitEntries = null; } 			TArtikel Artikel = new TArtikel();
			// The full combination search is restricted by the combination condition instead of a
			// type list.
			Trigger.Owner.Settings.Preselect = sqlArtikelCombi;
			// individuelle Anpassungen für diesen Aufruf
			Trigger.Owner.Settings.ExtraDetailView = SearchSettings.ExtraView.SelectionPreviewGrid;
			Trigger.Owner.Settings.ExtraDetailInitSettings = this.ArtikelGroupDetailViewSettings;
			if (!String.IsNullOrEmpty(this.Config.KombiArtikelSearch_SearchColumn)) { Trigger.SearchColumn = this.Config.KombiArtikelSearch_SearchColumn; }
			Trigger.Owner.Settings.ExtraDetailInitSettings.ExtraViewMemento = this.Config.KombiArtikelSearch_ExtraView;
			Trigger.Owner.Settings.SearchDialogMemento = this.Config.KombiArtikelSearch;
			Trigger.Owner.Settings.ExtraDetailInitSettings.ColumnName = new TArtikel().Name + "_" + new TArtikelSetDetail().Name;
			Trigger._InitialSearchText = null;
			// A single empty subtype is offered for the new button here.
			Trigger.Owner.Settings.NewButtonSubTypes = new String[] { String.Empty };
			Trigger.Owner.Settings.InitWithFullSet = this.Config.KombiArtikelSearch_InitWithFullSet;
			// Einzelheiten für die Suchprozedur
			SearchType = ArtikelSearchType.FullSearch_Combi;
			// This overrides the key taken from the grid row, so the combination search never
			// starts with a preselected row.
			Trigger.InitialPrimaryKey = -1;
		}
		else
		{
			// Anpassungen bei Dropdown
			Trigger.Owner.Settings.Preselect = null;
			// Triggers other than the two full searches either open the plain full search or, as a
			// dropdown, a search chosen by row type.
			if (!Trigger.IsDropDown)
			{
				// globale Anpassungen für alle "normalen" Suchen mit diesem Modul
				if (!UserAccessRights.HasUserRight(StandardScopes.Artikel, Right.Bearbeiten)) { Trigger.Owner.Settings.UseEditButton = false; } 				if (!UserAccessRights.HasUserRight(StandardScopes.Artikel, Right.ObjektNeu)) { Trigger.Owner.Settings.NewButtonSplitEntries = null; } 				// individuelle Anpassungen für diesen Aufruf
				Trigger.Owner.Settings.ExtraDetailView = SearchSettings.ExtraView.SelectionPreviewGrid;
				Trigger.Owner.Settings.ExtraDetailInitSettings = this.ArtikelPreisViewSettings;
				Trigger.Owner.Settings.SearchDialogMemento = this.Config.EinzelArtikelSearch;
				if (!String.IsNullOrEmpty(this.Config.ArtikelSearch_SearchColumn)) { Trigger.SearchColumn = this.Config.ArtikelSearch_SearchColumn; }
				Trigger.Owner.Settings.ExtraDetailInitSettings.ExtraViewMemento = this.Config.ArtikelSearch_ExtraView;
				Trigger.Owner.Settings.SearchDialogMemento = this.Config.ArtikelSearch;
				Trigger.Owner.Settings.ExtraDetailInitSettings.ColumnName = new TArtikel().Name + "_" + new TArtikelPreisVK().Name;
				Trigger._InitialSearchText = null;
				// The plain search is the only one that offers all three kinds of new object.
				Trigger.Owner.Settings.NewButtonSubTypes = new String[] { "Einzelartikel", "Freitext", "Artikelkombination" };
				Trigger.Owner.Settings.InitWithFullSet = this.Config.ArtikelSearch_InitWithFullSet;
				// Einzelheiten für die Suchprozedur
				SearchType = ArtikelSearchType.FullSearch_Unfiltered;
			}
			else
			{
				// The dropdown search depends on the "Typ" column of the row currently bound to
				// the grid.
				DataRowView DataRow = DGVArtikel.DataSource.Current as DataRowView;
				DataColumn Column = DataColumnParser.FindColumn("Typ", DataRow.Row.Table);
				Object Val = DataRow[Column.ColumnName];
				// A Typ value that is not Int32, such as DBNull, becomes the enum's default value
				// and takes whichever case matches it.
				TVorgangDetailTyp_FixedChoice.ID Typ = Val is Int32 ? (TVorgangDetailTyp_FixedChoice.ID)Val : default(TVorgangDetailTyp_FixedChoice.ID);  				switch (Typ)
				{
					case TVorgangDetailTyp_FixedChoice.ID.Artikel: 					case TVorgangDetailTyp_FixedChoice.ID.Dienstleistung: 					case TVorgangDetailTyp_FixedChoice.ID.Kombi:
						TArtikel Artikel = new TArtikel();
						TArtikelTyp_FixedChoice ArtikelTyp = new TArtikelTyp_FixedChoice();
						// In Grundeinstellung mode only the Artikel type is offered; otherwise
						// sqlArtikelDrop allows Artikel, Dienstleistung and ArtikelAuswahlKopf,
						// built once and cached in a static field.
						if (this.CallMode == CallModes.Grundeinstellung)
						{
							Trigger.Owner.Settings.Preselect = new IN<Int32>(new FULLYQUALIFIEDFIELD<Int32>(Artikel.Name, ArtikelTyp.PrimaryKey), new SqlConditionObjectArray<Int32>(new SqlConditionObject<Int32>[] { new LITERAL<Int32>((Int32)IxvoTia.OfficeKit.DataBase.DataTableTyping.TArtikelTyp_FixedChoice.ID.Artikel) }));
						}
						else
						{
							Trigger.Owner.Settings.Preselect = sqlArtikelDrop;
						}
						Trigger.Owner.Settings.SearchDialogMemento = this.Config.ArtikelDropDownSearch;
						Trigger.Owner.Settings.DropDown_NewButtonText = "Neuer Artikel";
						SearchType = ArtikelSearchType.DropDown_Artikel;
						break;
					case TVorgangDetailTyp_FixedChoice.ID.Freitext:
						TArtikel Freitext = new TArtikel();
						TArtikelTyp_FixedChoice FreitextTyp = new TArtikelTyp_FixedChoice();
						// Free-text rows may only pick articles of type Freitext.
						Trigger.Owner.Settings.Preselect = new EQUAL<Int32>(new FULLYQUALIFIEDFIELD<Int32>(Freitext.Name, FreitextTyp.PrimaryKey), new LITERAL<Int32>((Int32)IxvoTia.OfficeKit.DataBase.DataTableTyping.TArtikelTyp_FixedChoice.ID.Freitext));
						Trigger.Owner.Settings.SearchDialogMemento = this.Config.FreitextDropDownSearch;
						Trigger.Owner.Settings.DropDown_NewButtonText = "Neuer Freitext";
						SearchType = ArtikelSearchType.DropDown_Freitext;
						break;
					case TVorgangDetailTyp_FixedChoice.ID.Beschreibung:
						case TVorgangDetailTyp_FixedChoice.ID.ServiceAutomat:
						case TVorgangDetailTyp_FixedChoice.ID.KompaktartikelAutomat:
						case TVorgangDetailTyp_FixedChoice.ID.Rabatt:
					// Other row types cancel the search and return before the prefilter or the
					// after-search handler are applied, so nothing is written back to Config.
					default:
						e.Cancel = true;
						return;
				}
				// bei aktivem Drop-Down und fehlendem Zellenwechsel soll nur die Bezeichnung gesucht werden
				if (!DGVArtikel.IsCurrentCellDirty)
				{
					// With the dropdown open and the cell unchanged, a comma in both the column
					// list and the cell text narrows the search to the first column; for "A,B"
					// only "A" is searched. The full list is restored after the search.
					if (Trigger.SearchColumn.Contains(",") &&
						DGVArtikel.CurrentCell.Value.ToString().Contains(","))
					{
						Trigger.SearchColumn = LastSearchColumns.Substring(0, LastSearchColumns.IndexOf(','));
					}
				}
				// Dropdowns never show a detail view, so the detail settings are cleared.
				Trigger.Owner.Settings.ExtraDetailView = SearchSettings.ExtraView.None;
				Trigger.Owner.Settings.ExtraDetailInitSettings = null;
			}
		}
		// für alle möglichen Searches
		Int32[][] ExtraValues = new Int32[Trigger.Owner.Settings.ExtraControlInitSettings.SelectionDisplayText.Length][];
		// One pair per selection display text: its index and 1 when that index equals Preisgruppe,
		// else 0. With three texts and Preisgruppe 1 this gives {0,0}, {1,1}, {2,0}. The array is
		// filled after assignment, which works because the settings hold the same array reference.
		Trigger.Owner.Settings.ExtraControlInitSettings.SelectionExtraValues = ExtraValues;
		for (Int32 i = 0; i < ExtraValues.Length; i++)
		{
			ExtraValues[i] = new Int32[] { i, (i == Preisgruppe ? 1 : 0) };
		}
		// für die globale Preselection gibt es eine führende Bedingung
		if (this.ArtikelPreFilter != null)
		{
			// The full combination search is left without the prefilter. Single and free-text
			// searches are ANDed with it; the other two kinds use (prefilter OR combination
			// condition), so combination articles stay listed even when the prefilter would drop
			// them.
			switch (SearchType)
			{
				case ArtikelSearchType.FullSearch_Single:
				case ArtikelSearchType.DropDown_Freitext:
					if (Trigger.Owner.Settings.Preselect == null)
					{
						Trigger.Owner.Settings.Preselect = this.ArtikelPreFilter;
					}
					else
					{
						// The existing preselect is cast to a boolean SQL condition before being
						// ANDed behind the prefilter.
						Trigger.Owner.Settings.Preselect = new AND(this.ArtikelPreFilter, (SqlConditionObject<Boolean>)Trigger.Owner.Settings.Preselect);
					}
					break;
				case ArtikelSearchType.FullSearch_Unfiltered:
				case ArtikelSearchType.DropDown_Artikel:

					SqlConditionObject<Boolean> OrPreselect = new OR(this.ArtikelPreFilter, sqlArtikelCombi);
					if (Trigger.Owner.Settings.Preselect == null)
					{
						// In the plain full search the preselect was set to null earlier, so this
						// OR condition becomes the whole preselect there.
						Trigger.Owner.Settings.Preselect = OrPreselect;
					}
					else
					{
						Trigger.Owner.Settings.Preselect = new AND(OrPreselect, (SqlConditionObject<Boolean>)Trigger.Owner.Settings.Preselect);
					}
					break;
			}
		}
		// für alle möglichen Searches
		EventHandler AfterSearchCall_Once = null;
		// The handler removes itself before doing anything else, so repeated search calls on the
		// same trigger do not stack handlers. It captures Trigger, SearchType and
		// LastSearchColumns from this call.
		AfterSearchCall_Once = new EventHandler((Object Sender, EventArgs Args) =>
			{
				Trigger.AfterSearchCall -= AfterSearchCall_Once;
				switch (SearchType)
				{
					default:
						return;
					case ArtikelSearchType.FullSearch_Combi:
						// The current detail settings replace the stored combination view
						// settings; the column, view memento, dialog memento and full-set flag go
						// into the Kombi entries of Config.
						this.ArtikelGroupDetailViewSettings = Trigger.Owner.Settings.ExtraDetailInitSettings;
						this.Config.KombiArtikelSearch_SearchColumn = Trigger.SearchColumn;
						this.Config.KombiArtikelSearch_ExtraView = Trigger.Owner.Settings.ExtraDetailInitSettings.ExtraViewMemento;
						this.Config.KombiArtikelSearch = Trigger.Owner.Settings.SearchDialogMemento;
						this.Config.KombiArtikelSearch_InitWithFullSet = Trigger.Owner.Settings.InitWithFullSet;
						break;
					case ArtikelSearchType.FullSearch_Single:
						// Single and plain full searches both write their detail settings to
						// ArtikelPreisViewSettings but keep separate Config entries.
						this.ArtikelPreisViewSettings = Trigger.Owner.Settings.ExtraDetailInitSettings;
						this.Config.EinzelArtikelSearch_SearchColumn = Trigger.SearchColumn;
						this.Config.EinzelArtikelSearch_ExtraView = Trigger.Owner.Settings.ExtraDetailInitSettings.ExtraViewMemento;
						this.Config.EinzelArtikelSearch = Trigger.Owner.Settings.SearchDialogMemento;
						this.Config.EinzelArtikelSearch_InitWithFullSet = Trigger.Owner.Settings.InitWithFullSet;
						break;
					case ArtikelSearchType.FullSearch_Unfiltered:
						this.ArtikelPreisViewSettings = Trigger.Owner.Settings.ExtraDetailInitSettings;
						this.Config.ArtikelSearch_SearchColumn = Trigger.SearchColumn;
						this.Config.ArtikelSearch_ExtraView = Trigger.Owner.Settings.ExtraDetailInitSettings.ExtraViewMemento;
						this.Config.ArtikelSearch = Trigger.Owner.Settings.SearchDialogMemento;
						this.Config.ArtikelSearch_InitWithFullSet = Trigger.Owner.Settings.InitWithFullSet;
						break;
					case ArtikelSearchType.DropDown_Artikel:
						// Dropdown searches restore the column list that may have been narrowed
						// before the search and store only their dialog memento.
						Trigger.SearchColumn = LastSearchColumns;
						this.Config.ArtikelDropDownSearch = Trigger.Owner.Settings.SearchDialogMemento;
						break;
					case ArtikelSearchType.DropDown_Freitext:
						Trigger.SearchColumn = LastSearchColumns;
						this.Config.FreitextDropDownSearch = Trigger.Owner.Settings.SearchDialogMemento;
						break;

				}
			});
		Trigger.AfterSearchCall += AfterSearchCall_Once;
		// The dropdown width limit is set on every call, after the handler has been registered.
		Trigger.DropDown_MaxWidth = 1024;
	}
	}
}
