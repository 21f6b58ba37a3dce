/*
 * Controls how the article grid behaves per row and chooses the plugin creation IDs used when a
 * search trigger asks to edit or create an article. DGVArtikel_CalculateNavigationWrapsRow cancels
 * its grid event unless DGVArtikel_SetColumnReadOnlyForRow succeeds for the target row. That
 * method reads the row's Typ value, caches it in LastCurrentRowType and sets read-only and
 * drop-down search flags on every column. BS_AddingNew fills new rows with defaults, and
 * AutoGeneratePosNumbers writes position numbers in sort order using a filter built by
 * CreateFilter. The memento methods store, split and merge the search configuration, and
 * BeginInit/EndInit keep drop search watching off until ExtraInit has run.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Shared;

namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers {
    public partial class ArtikelGridHelper : Component, ISupportInitialize, IMementoOwner, INeedOwnedSearchDefinitionExtender {
        #region Ereignisse

        /// <summary>
        /// Signalisiert, dass das DataGridView(Artikel) bearbeitet wird
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event ArtikelEditRequestNotification NotifyArtikelEditRequest {
            // Handlers added here are called by RequestEditPluginID_Artikel only when a non-null
            // edit creation ID was chosen; they receive the first result row's primary key value
            // and its article type.
            add { ej += value; }
            remove { ej -= value; }
        }

        /// <summary>
        /// Signalisiert, dass sich Werte geändert haben
        /// </summary>
        public event EventHandler NotifyDataChange {
            // Handlers added here are called by SetDirty with this helper as sender and empty
            // event args.
            add { ek += value; }
            remove { ek -= value; }
        }
        #endregion

        #region private Funktionen

        /// <summary>
        /// Returns false when the row cannot be prepared; the caller turns that into e.Cancel. If
        /// the row's type equals LastCurrentRowType, the columns are already set for that type, so
        /// the loop is skipped and true is returned.
        /// </summary>
        private bool DGVArtikel_SetColumnReadOnlyForRow(int index) {
            // A read-only grid needs no per-row setup; clearing the cache makes the next editable
            // row reconfigure its columns.
            if (DGVArtikel.ReadOnly) {
                LastCurrentRowType = null;
                return false;
            }
            var bs = DGVArtikel.DataSource;
            if (bs == null) {
                return false;
            }
            // index may equal Count because the grid's new-row placeholder sits one past the last
            // bound item.
            if (index < 0 || index > bs.Count) {
                return false;
            }
            // Fallback type, kept when the row's Typ value is not an int (for example a DBNull in
            // a fresh row).
            var TheTyp = StandardVorgangDetailTyp;
            if (index == bs.Count) {
                // Index == Count is accepted only when it really is the grid's new row; otherwise
                // it lies outside the data.
                if (DGVArtikel.NewRowIndex != index) {
                    return false;
                }
                //Neue Zeile
                if (DGVArtikel_DefaultRows != null && DGVArtikel_DefaultRows.Length > 0) {
                    //Von einem Template 

                    var C = DataColumnParser.FindColumn("Typ", DGVArtikel_DefaultRows[0].Table);
                    // A new row takes its type from the first default row, as that row's values
                    // are the template for the new one.
                    object o = DGVArtikel_DefaultRows[0][C.Ordinal];
                    if (Object.Equals(o, LastCurrentRowType)) {
                        return true;
                    }

                    LastCurrentRowType = o;

                    if (o is int) {
                        TheTyp = (TVorgangDetailTyp_FixedChoice.ID)o;
                    }
                } else {
                    // Without default rows the cache is cleared, so each visit to the new row
                    // re-applies the standard type's column setup.
                    LastCurrentRowType = null;
                }

            } else {
                // Existing rows read Typ from the bound DataRowView; FindColumn resolves the
                // actual column name in the row's table.
                DataRowView item = bs[index] as DataRowView;
                DataColumn column = DataColumnParser.FindColumn("Typ", item.Row.Table);
                object currentTyp = item[column.ColumnName];
                if (Object.Equals(currentTyp, LastCurrentRowType)) {
                    return true;
                }
                LastCurrentRowType = currentTyp;
                if (currentTyp is int) {
                    TheTyp = (TVorgangDetailTyp_FixedChoice.ID)currentTyp;
                }
            }

            // Columns named here become read-only for this row type in addition to those the data
            // property name already marks as read-only.
            string[] extraReadOnly = DGVArtikel_GetExtraReadOnlyColumns(TheTyp);
            foreach (DataGridViewColumn col in DGVArtikel.Columns) {
                var Result = new DataColumnParser.DataColumnParseResult(col.DataPropertyName);
                // A column is read-only when its parsed data property says so, or when its parsed
                // column name equals one of the extra names (ordinal, case-sensitive comparison).
                bool ro = Result.IsReadOnly || Array.Exists(extraReadOnly, delegate (string Testee) { return String.Equals(Result.DataColumnName, Testee); });
                // The cell style is re-applied only when the flag actually changes, avoiding a
                // restyle of every column on each row change.
                if (col.ReadOnly != ro) {
                    col.ReadOnly = ro;
                    DGVArtikel.ApplySpecialColumnCellStyle(col);
                }

                // Only columns that support drop-down search need the search flag below; all
                // others are done here.
                if (!(col is IColumnSearchDropDownHandling)) {
                    continue;
                }
                IColumnSearchDropDownHandling kcol = (IColumnSearchDropDownHandling)col;
                // Search is never offered in a read-only cell.
                if (ro) {
                    kcol.IsDropDownSearch = false;
                    continue;
                }
                // Name and number search are on for the Artikel, AlternativArtikel, Kopfzeile and
                // FreierArtikel row types; each trigger matches by its configured trigger column
                // name.
                if (searchTrigger_ArtikelBezeichnung.TriggerColumnName == Result.DataColumnName) {
                    kcol.IsDropDownSearch = TheTyp == TVorgangDetailTyp_FixedChoice.ID.Artikel
                                            || TheTyp == TVorgangDetailTyp_FixedChoice.ID.AlternativArtikel
                                            || TheTyp == TVorgangDetailTyp_FixedChoice.ID.Kopfzeile
                                            || TheTyp == TVorgangDetailTyp_FixedChoice.ID.FreierArtikel;
                } else if (searchTrigger_ArtikelNummer.TriggerColumnName == Result.DataColumnName) {
                    kcol.IsDropDownSearch = TheTyp == TVorgangDetailTyp_FixedChoice.ID.Artikel
                                            || TheTyp == TVorgangDetailTyp_FixedChoice.ID.AlternativArtikel
                                            || TheTyp == TVorgangDetailTyp_FixedChoice.ID.Kopfzeile
                                            || TheTyp == TVorgangDetailTyp_FixedChoice.ID.FreierArtikel;
                } else if (searchTrigger_ArtikelPreis.TriggerColumnName == Result.DataColumnName) {
                    // Price search follows the same types minus FreierArtikel and is also turned
                    // off when IsBestellung is true.
                    kcol.IsDropDownSearch = (TheTyp == TVorgangDetailTyp_FixedChoice.ID.Artikel
                                             || TheTyp == TVorgangDetailTyp_FixedChoice.ID.AlternativArtikel
                                             || TheTyp == TVorgangDetailTyp_FixedChoice.ID.Kopfzeile)
                                            && !IsBestellung();
                } else if (searchTrigger_ArtikelPreisBrutto.TriggerColumnName == Result.DataColumnName) {
                    kcol.IsDropDownSearch = TheTyp == TVorgangDetailTyp_FixedChoice.ID.Artikel
                                            || TheTyp == TVorgangDetailTyp_FixedChoice.ID.AlternativArtikel
                                            || TheTyp == TVorgangDetailTyp_FixedChoice.ID.Kopfzeile;
                } else if (searchTrigger_ArtikelPreisNetto.TriggerColumnName == Result.DataColumnName) {
                    kcol.IsDropDownSearch = TheTyp == TVorgangDetailTyp_FixedChoice.ID.Artikel
                                            || TheTyp == TVorgangDetailTyp_FixedChoice.ID.AlternativArtikel
                                            || TheTyp == TVorgangDetailTyp_FixedChoice.ID.Kopfzeile;
                } else if (searchTrigger_EinheitLookup.TriggerColumnName == Result.DataColumnName) {
                    // Einheit and MWSt lookups stay on for every row type as long as the column is
                    // editable.
                    kcol.IsDropDownSearch = true;
                } else if (searchTrigger_MWStLookup.TriggerColumnName == Result.DataColumnName) {
                    kcol.IsDropDownSearch = true;
                } else {
                    // Drop-down columns not bound to a known trigger get no search.
                    kcol.IsDropDownSearch = false;
                }

            }

            return true;
        }


        private bool IsBestellung() {
            // True only when Owner implements IPluginHelperHandling and its plugin ConfigId
            // contains the text "Bestellung" (case-sensitive substring match).
            return Owner is IPluginHelperHandling && ((IPluginHelperHandling)Owner).GetPluginInfo().ConfigId.Contains("Bestellung");
        }


        private void DGVArtikel_CalculateNavigationWrapsRow(object sender, DataGridViewCellCancelEventArgs e) {
            // Cancels the grid event when the target row could not be prepared, e.g. an index past
            // the new row.
            e.Cancel = !DGVArtikel_SetColumnReadOnlyForRow(e.RowIndex);
        }

        /// <summary>
        /// Makes every added row start from the default values, whether the BindingSource already
        /// created a row or left NewObject null.
        /// </summary>
        private void BS_AddingNew(object sender, AddingNewEventArgs e) {
            if (e.NewObject is System.Data.DataRowView) {
                DGVArtikel_CopyDefaults(((System.Data.DataRowView)e.NewObject).Row);
            } else if (e.NewObject == null) {
                // With no object supplied, a row is added directly to the attached DataView and
                // handed back through e.NewObject, so the BindingSource uses that prepared row.
                DataView attachedView = ((BindingSource)sender).GetAttachedDataView();
                DataRowView row = attachedView.AddNew();
                DGVArtikel_CopyDefaults(row.Row);
                e.NewObject = row;
            }
        }

        #endregion

        #region ISupportInitialize-Stuff

        /// <summary>
        /// Called before designer properties are set; search watching is paused so property changes
        /// during setup do not trigger it. The null check covers a grid not assigned yet.
        /// </summary>
        public void BeginInit() {
            if (DGVArtikel != null) {
                DGVArtikel_DeactivateDropSearchWatching();
            }
        }

        /// <summary>
        /// Called after all properties are set: ExtraInit runs first, then watching is turned back
        /// on.
        /// </summary>
        public void EndInit() {
            ExtraInit();
            DGVArtikel_ActivateDropSearchWatching();
        }

        #endregion

        #region Request Item Edit

        /// <summary>
        /// Maps the type of the first row of the first result table to an edit creation ID;
        /// FreierArtikel and unlisted types get null.
        /// </summary>
        private void RequestEditPluginID_Artikel(object sender, OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDEventArgs e) {
            if (!e.HasResultSet) {
                return;
            }
            DataTable resultSet = e.ResultSet.Tables[0];
            DataColumn typeColumn = DataColumnParser.FindColumn("ArtikelTyp", resultSet);
            // Precondition: the result set has at least one row and its ArtikelTyp value is
            // castable to the enum.
            var type = (TArtikelTyp_FixedChoice.ID)resultSet.Rows[0][typeColumn];
            switch (type) {
                case TArtikelTyp_FixedChoice.ID.Artikel:
                    e.CreationID = "KIT.ArtikelDiskret.Bearbeiten+Einzelartikel";
                    break;
                case TArtikelTyp_FixedChoice.ID.FreierArtikel:
                    e.CreationID = null;
                    break;
                case TArtikelTyp_FixedChoice.ID.ArtikelAuswahlKopf:
                    e.CreationID = "KIT.ArtikelKombinationDiskret.Bearbeiten+Artikelkombination";
                    break;
                case TArtikelTyp_FixedChoice.ID.Freitext:
                    e.CreationID = "KIT.ArtikelDiskret.Bearbeiten+Freitext";
                    break;
                default:
                    e.CreationID = null;
                    break;
            }
            // The edit event is raised only when an ID was set; the first primary key column's
            // value must be an int.
            if (e.CreationID != null && ej != null) {
                ej((int)resultSet.Rows[0][resultSet.EnsurePrimaryKey()[0]], type);
            }
        }

        #endregion

        #region Request Item New


        /// <summary>
        /// Builds a creation ID of the form "KIT.&lt;entity&gt;.&lt;mode&gt;+&lt;DataType&gt;".
        /// mode is NeuAlsKopie when the selected result row has the same kind as the new item,
        /// otherwise NeuVonTemplate. Example: sender searchTrigger_ArtikelFull_Combi with a
        /// selected ArtikelAuswahlKopf row gives
        /// "KIT.ArtikelKombinationDiskret.NeuAlsKopie+Artikelkombination".
        /// </summary>
        private void RequestNewPluginID_Artikel(object sender, OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDEventArgs e) {
            String DataType = "Einzelartikel";

            OKDataBaseSearch search = null;
            // Value cast from -1 used when no result set is present, so the copy mode is chosen
            // only when a row was actually selected.
            var SearchSubject_Type = (TArtikelTyp_FixedChoice.ID)(-1);
            if (e.HasResultSet) {
                var resultSet = e.ResultSet.Tables[0];
                DataColumn typeColumn = DataColumnParser.FindColumn("ArtikelTyp", resultSet);
                SearchSubject_Type = (TArtikelTyp_FixedChoice.ID)resultSet.Rows[0][typeColumn];
            }

            // Senders are matched by reference to know which search raised the request; only these
            // three set search and so allow the sub-type override below.
            if (ReferenceEquals(sender, searchTrigger_ArtikelFull)) {
                search = searchTrigger_ArtikelFull.Owner;
            } else if (ReferenceEquals(sender, searchTrigger_ArtikelFull_Single)) {
                search = searchTrigger_ArtikelFull_Single.Owner;
            } else if (ReferenceEquals(sender, searchTrigger_ArtikelFull_Combi)) {
                DataType = "Artikelkombination";
                search = searchTrigger_ArtikelFull_Combi.Owner;
            } else if (ReferenceEquals(sender, searchTrigger_ArtikelNummer) || ReferenceEquals(sender, searchTrigger_ArtikelBezeichnung)) {
                // Number and name searches choose between Freitext and Einzelartikel from the
                // drop-down mode text; a null mode returns early and leaves CreationID unchanged.
                string dropDownMode = ((OKDataBaseSearch.SearchTrigger)sender).Owner.Settings.NewButtonText_DropDownMode;
                if (dropDownMode == null) {
                    return;
                }
                if (dropDownMode.Contains("Freitext")) {
                    DataType = "Freitext";
                } else {
                    DataType = "Einzelartikel";
                }
            }

            // A valid SubAction indexes the search's NewButtonSubTypes; a non-empty entry replaces
            // DataType. Out-of-range or negative indexes keep the current DataType.
            if (search != null && e.SubAction >= 0 && e.SubAction < search.Settings.NewButtonSubTypes.Length) {
                string DataTypeCode = search.Settings.NewButtonSubTypes[e.SubAction];
                if (!string.IsNullOrEmpty(DataTypeCode)) {
                    DataType = DataTypeCode;
                }
            }

            switch (DataType) {
                case "Einzelartikel": {
                        e.CreationID = "KIT.ArtikelDiskret." + ((SearchSubject_Type == TArtikelTyp_FixedChoice.ID.Artikel) ? "NeuAlsKopie" : "NeuVonTemplate") + "+" + DataType;
                    }
                    break;
                case "Freitext": {
                        e.CreationID = "KIT.ArtikelDiskret." + ((SearchSubject_Type == TArtikelTyp_FixedChoice.ID.Freitext) ? "NeuAlsKopie" : "NeuVonTemplate") + "+" + DataType;
                    }
                    break;
                case "Artikelkombination": {
                        e.CreationID = "KIT.ArtikelKombinationDiskret." + (
                        (SearchSubject_Type == TArtikelTyp_FixedChoice.ID.ArtikelAuswahlKopf) ? "NeuAlsKopie" : "NeuVonTemplate")
                        + "+" + DataType;

                    }
                    break;
                // Any other DataType, e.g. an unrecognized sub-type code, falls back to an
                // Einzelartikel creation ID.
                default:
                    e.CreationID = "KIT.ArtikelDiskret." + ((SearchSubject_Type == TArtikelTyp_FixedChoice.ID.Artikel) ? "NeuAlsKopie" : "NeuVonTemplate") + "+Einzelartikel";
                    break;
            }

        }

        #endregion

        #region Hilfsfunktionen


        /// <summary>
        /// Returns true when the row belongs to the grid's attached table and matches a default
        /// row. Inside the column loop, only the primary key column can mark a default row as not
        /// matching, when its values differ.
        /// </summary>
        public bool DGVArtikel_IsDefaultRow(DataRow dataRow) {
            if (DGVArtikel_DefaultRows == null) {
                return false;
            }

            // Rows from any other table never count as default rows.
            if (dataRow.Table == DGVArtikel.DataSource.GetAttachedDataTable()) {
                foreach (var DefaultRow in DGVArtikel_DefaultRows) {
                    bool FoundRow = true;
                    for (int i = 0; i < DefaultRow.ItemArray.Length; i++) {
                        if (object.ReferenceEquals(dataRow.Table.Columns[i], dataRow.Table.EnsurePrimaryKey()[0]) && !object.Equals(dataRow.ItemArray[i], DefaultRow.ItemArray[i])) {
                            FoundRow = false;
                            break;
                        }
                    }
                    if (FoundRow == true) {
                        return true;
                    }
                }
                return false;
            } else {
                return false;
            }

        }

        public void ApplySortStringsToRowArray(DataRow[] RowsToSort) {
            // Sorting is delegated to the grid's row sorting component.
            this.okGridRowSortingArtikel.ApplySorting(RowsToSort);
        }

        #endregion

        #region Memento

        public OfficeKit.Memento.IMemento GetState() {
            // The current Config object itself is returned as the state.
            return Config;
        }

        /// <summary>
        /// State replaces Config only when it is a SearchGridConfigs; other mementos are ignored.
        /// The result is false in every case.
        /// </summary>
        public bool SetState(IMemento State) {
            if (State is SearchGridConfigs) {
                Config = (SearchGridConfigs)State;
            }
            return false;
        }

        public void SerializeState(string Path) {
            this.GetState().SerializeToDisk(Path);
        }


        public bool DeserializeState(string Path) {
            // Reads a memento from the file and applies it through SetState, so its return value
            // is the same as SetState's.
            return this.SetState(IxvoTia.OfficeKit.Memento.Memento.Deserializer.FromDisk(Path, false));
        }

        /// <summary>
        /// Moves the five search settings from FullState into a new SearchGridConfigs and sets them
        /// to null in FullState, so the given object is changed. Returns null when FullState is not
        /// a SearchGridConfigs or none of the five settings was set.
        /// </summary>
        public static IxvoTia.OfficeKit.Memento.Memento SeperateStaticFromUserState(OfficeKit.Memento.Memento FullState) {
            if (!(FullState is SearchGridConfigs)) {
                return null;
            }
            SearchGridConfigs old = (SearchGridConfigs)FullState;
            SearchGridConfigs retval = new SearchGridConfigs();
            bool retvalIsSeperate = false;
            if (old.EinheitSearch != null) {
                retval.EinheitSearch = old.EinheitSearch;
                retvalIsSeperate = true;
                old.EinheitSearch = null;
            }
            if (old.MWStSearch != null) {
                retval.MWStSearch = old.MWStSearch;
                retvalIsSeperate = true;
                old.MWStSearch = null;
            }
            if (old.PreisSearch != null) {
                retval.PreisSearch = old.PreisSearch;
                retvalIsSeperate = true;
                old.PreisSearch = null;
            }

            if (old.FreitextDropDownSearch != null) {
                retval.FreitextDropDownSearch = old.FreitextDropDownSearch;
                retvalIsSeperate = true;
                old.FreitextDropDownSearch = null;
            }
            if (old.ArtikelDropDownSearch != null) {
                retval.ArtikelDropDownSearch = old.ArtikelDropDownSearch;
                retvalIsSeperate = true;
                old.ArtikelDropDownSearch = null;
            }
            // retvalIsSeperate avoids returning an object with no settings; callers get null
            // instead.
            return retvalIsSeperate ? retval : null;


        }

        /// <summary>
        /// Fills each of the five search settings that are null in User from Static, changing User
        /// in place. If Static is not a SearchGridConfigs, User is returned as is; if User is not
        /// one, Static is returned. It puts back what SeperateStaticFromUserState moved out.
        /// </summary>
        public static IxvoTia.OfficeKit.Memento.Memento MergeStaticWithUserState(OfficeKit.Memento.Memento Static, OfficeKit.Memento.Memento User) {
            if (!(Static is SearchGridConfigs)) {
                return User;
            }
            if ((User is SearchGridConfigs)) {
                SearchGridConfigs Y = (SearchGridConfigs)User;
                SearchGridConfigs X = (SearchGridConfigs)Static;
                if (Y.PreisSearch == null) {
                    Y.PreisSearch = X.PreisSearch;
                }
                if (Y.MWStSearch == null) {
                    Y.MWStSearch = X.MWStSearch;
                }
                if (Y.EinheitSearch == null) {
                    Y.EinheitSearch = X.EinheitSearch;
                }
                if (Y.ArtikelDropDownSearch == null) {
                    Y.ArtikelDropDownSearch = X.ArtikelDropDownSearch;
                }
                if (Y.FreitextDropDownSearch == null) {
                    Y.FreitextDropDownSearch = X.FreitextDropDownSearch;
                }
                return User;
            } else {
                return Static;
            }
        }

        #endregion

        #region Spezielle Positionsnummer-Vergabe-Routinen

        /// <summary>
        /// Builds a filter expression for DataTable.Select from a flag combination. Example:
        /// Artikel | Zwischensumme adds the literals 1, 5 and 11 and renders an AND of "Sichtbar is
        /// true" and "Typ IN (...)".
        /// </summary>
        public string CreateFilter(AutoGenerateNumbersFilter Filter) {
            DataTable DGVTable = this.DGVArtikel.DataSource.GetAttachedDataTable();
            // Only the exact PositionsFilter value takes this shortcut, giving "[<Sichtbar
            // column>]=True" without a type condition.
            if (Filter == AutoGenerateNumbersFilter.PositionsFilter) {
                DataColumn visiblility = DataColumnParser.FindColumn("Sichtbar", DGVTable);
                return String.Format("[{0}]={1}", visiblility.ColumnName, Boolean.TrueString);
            }
            var Mapping = DataColumnParser.GetMappingDictionary(DGVTable);
            var LitIds = new System.Collections.Generic.List<OfficeKit.Data.Conditions.SqlConditionObject<int>>();
            foreach (var AGNF in OfficeKit.Helpers.EnumProperties<AutoGenerateNumbersFilter>.GetAll()) {
                // Each enum member whose bits are all set in Filter is handled; members without a
                // literal here add nothing.
                if ((AGNF.Enum & Filter) == AGNF.Enum) {
                    switch (AGNF.Enum) {
                        case AutoGenerateNumbersFilter.Kopfzeile:
                        case AutoGenerateNumbersFilter.Beilagen:
                        case AutoGenerateNumbersFilter.Fusszeile:
                        case AutoGenerateNumbersFilter.Bedingungen:
                        case AutoGenerateNumbersFilter.PositionsFilter:
                            break;
                        case AutoGenerateNumbersFilter.Artikel:
                            LitIds.Add(new OfficeKit.Data.Conditions.Objects.LITERAL<int>(1));
                            break;
                        case AutoGenerateNumbersFilter.AlternativArtikel:
                            LitIds.Add(new OfficeKit.Data.Conditions.Objects.LITERAL<int>(2));
                            break;
                        case AutoGenerateNumbersFilter.FreierArtikel:
                            LitIds.Add(new OfficeKit.Data.Conditions.Objects.LITERAL<int>(3));
                            break;
                        case AutoGenerateNumbersFilter.FreiText:
                            LitIds.Add(new OfficeKit.Data.Conditions.Objects.LITERAL<int>(4));
                            break;
                        case AutoGenerateNumbersFilter.Zwischensumme:
                            LitIds.Add(new OfficeKit.Data.Conditions.Objects.LITERAL<int>(5));
                            LitIds.Add(new OfficeKit.Data.Conditions.Objects.LITERAL<int>(11));
                            break;
                    }
                }
            }
            // If no type literal was collected, the string "False" is returned, which as a Select
            // filter matches no rows.
            if (LitIds.Count > 0) {
                var Visible = Mapping["Sichtbar"];
                var Type = Mapping["Typ"];
                if (Visible == null) {
                    throw new NullReferenceException("Sichtbar Column kann nicht gefunden werden!");
                }
                if (Type == null) {
                    throw new NullReferenceException("RowTyp Column kann nicht gefunden werden!");
                }
                var Filter1 = new OfficeKit.Data.Conditions.Logic.AND(new OfficeKit.Data.Conditions.Compare.EQUAL<OfficeKit.Data.Conditions.Objects.eBit>(new OfficeKit.Data.Conditions.Objects.DBFIELD<OfficeKit.Data.Conditions.Objects.eBit>(Visible.ColumnName), OfficeKit.Data.Conditions.Objects.CONST_LITERAL.TRUE_BIT), new OfficeKit.Data.Conditions.Compare.IN<int>(new OfficeKit.Data.Conditions.Objects.DBFIELD<int>(Type.ColumnName), new OfficeKit.Data.Conditions.SqlConditionObjectArray<int>(LitIds.ToArray())));
                return Filter1.Render<OfficeKit.Data.Conditions.EXPRESSION_RenderingAttribute>(new System.Text.StringBuilder(), null, null).ToString();
            } else {
                return Boolean.FalseString;
            }
        }

        public void AutoGeneratePosNumbers(AutoGenerateNumbersFilter Filter, int CountOffset) {
            this.AutoGeneratePosNumbers(Filter, null, CountOffset);
        }

        /// <summary>
        /// Converts the flags into a filter string through CreateFilter before numbering.
        /// </summary>
        public void AutoGeneratePosNumbers(AutoGenerateNumbersFilter Filter, string PositionsFormat, int CountOffset) {
            this.AutoGeneratePosNumbers(CreateFilter(Filter), PositionsFormat, CountOffset);
        }
        /// <summary>
        /// Numbers the matching current rows (deleted rows excluded) in the order of the sorting
        /// column, starting at CountOffset. Example: offset 1 and format "{0}." write "1.", "2.",
        /// "3." into the Position column.
        /// </summary>
        public void AutoGeneratePosNumbers(string Filter, string PositionsFormat, int CountOffset) {
            DataTable DGVTable = this.DGVArtikel.DataSource.GetAttachedDataTable();
            var sortedRows = DGVTable.Select(Filter, this.okGridRowSortingArtikel.SortingColumnName, DataViewRowState.CurrentRows);
            DataColumn PosCol = DataColumnParser.FindColumn("Position", DGVTable);
            if (PosCol == null) {
                throw new NullReferenceException("Automatisches Generieren von Positionsnummern ist nicht möglich: Die Spalte Position existiert nicht!");
            }
            if (PositionsFormat == null) {
                // A null format writes the bare counter value.
                PositionsFormat = "{0}";
            }
            int CoN = CountOffset;
            foreach (var item in sortedRows) {
                item[PosCol] = String.Format(PositionsFormat, CoN++);
            }
        }

        #endregion

        /// <summary>
        /// Raises NotifyDataChange only when handlers are attached.
        /// </summary>
        private void SetDirty() {
            if (ek != null) {
                ek(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Disposes the contained components only on explicit disposal, then lets the base
        /// Component finish.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
