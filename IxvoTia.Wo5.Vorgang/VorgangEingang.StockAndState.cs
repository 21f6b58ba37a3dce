/*
 * Part of the VorgangEingang window, covering three concerns. It turns the pending
 * BestandUpdateInfos into changed TArtikelBestand rows in the working data set, loading or
 * creating one row per ArtikelID. It loads and saves the window's memento (grid, Lieferant search,
 * search config, BezugAufState), merging a per-user state with an optional static file. It also
 * fills new rows of the DGVMWStDetails grid from default rows queried once and cached. The state
 * methods skip all persistence when ConfigIdP is one of the print, PDF, Excel or e-mail
 * configurations.
 */
#region Using directives

using System;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;

using IxvoTia.OfficeKit.DataBase.DataTableTyping;

using IxvoTia.OfficeKit.Shared;

using IxvoTia.OfficeKit.Remoting.Data;

using IxvoTia.OfficeKit.Remoting;

using IxvoTia.OfficeKit.Memento;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;

using IxvoTia.OfficeKit.Plugin;

using IxvoTia.OfficeKit.GUIBase.BaseForms;


using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools;

using IxvoTia.Wo5.Constants;


using static IxvoTia.OfficeKit.UserAccessRights;

using IxvoTia.OfficeKit.Helpers;



#endregion


namespace IxvoTia.Wo5.Vorgang
{
	public sealed partial class VorgangEingang : Wo5MaskOnlyInputWindow
	{
        /// <summary>
        /// Returns true when TArtikelBestand holds added or modified rows after the pending booking
        /// quantities are applied, and false when there is nothing to book. Each call starts again
        /// from the unchanged table, because RejectChanges drops the rows and values left by an
        /// earlier call. Repeated calls therefore never add the same quantities twice.
        /// </summary>
        private bool CalculateBestandChanges()
        {
            DataTable ArtikelBestand = this.WorkingDataSet.Tables["TArtikelBestand"];
            ArtikelBestand.RejectChanges();
            
            // The earlier changes are already rejected here, so switching automatic booking off
            // also leaves the table with no pending stock edits.
            if (!BestandAutomatischBuchen) return false;
            
            DataTable RechnungsDetails = this.WorkingDataSet.Tables[new TVorgangDetail().Name];

            var ArtikelBestand_Defs = DataColumnParser.GetMappingDictionary(ArtikelBestand);
            var RechnungsDetails_Defs = DataColumnParser.GetMappingDictionary(RechnungsDetails);

            var col_Det_Anzahl = RechnungsDetails_Defs["Anzahl"];
            var col_Det_ArtikelID = RechnungsDetails_Defs["Artikel"];
            var col_ArtBst_ArtikelID = ArtikelBestand_Defs["Artikel"];
            var col_ArtBst_BestandFrei = ArtikelBestand_Defs["BestandFrei"];
            // The first dictionary holds the summed quantity per ArtikelID. The second holds the
            // one TArtikelBestand row that receives that sum, so each article is looked up only
            // once.
            var ArtikelAnzaehlungDic = new System.Collections.Generic.Dictionary<int, decimal>();
            var ArtikelBestandRowsDic = new System.Collections.Generic.Dictionary<int, DataRow>();
            using (var DbAccess = DbManager.CreateMainDbAccess("VgEgBstUpd"))
            {
                bool isOpen = false;
                try
                {
                    foreach (var UpdateInfo in this.BestandUpdateInfos)
                    {
                        var ArtikelID = UpdateInfo.ArtikelID;
                        // Filter string for DataTable.Select. ArtikelID is an int, so the value
                        // can be put into the expression without quoting.
                        var FindStr = string.Format("([{0}]={1})", col_ArtBst_ArtikelID.ColumnName, ArtikelID);

                        bool InsertedOrMerged = false;
                        DataRow ArtikelBestandRow;
                        // Cache miss: the row is looked for in the table, then in the database,
                        // and is created as a last resort.
                        if (!ArtikelBestandRowsDic.TryGetValue(ArtikelID, out ArtikelBestandRow))
                        {
                            ArtikelBestandRow = null;
                            var FoundRows = ArtikelBestand.Select(FindStr, null, DataViewRowState.CurrentRows);
                            switch (FoundRows.Length)
                            {
                                // The row is not in memory yet. It is loaded from the database
                                // only if one exists there; otherwise a new row with BestandFrei 0
                                // is added.
                                case 0:
                                    isOpen = DbAccess.Open();
                                    if (DbAccess.TestExistance("TArtikelBestand", new string[] { "ArtikelID" }, new object[] { ArtikelID }))
                                    {
                                        var dtArtikelBestand = DbAccess.DbQueryTable(string.Concat("SELECT ArtikelBestandID, ArtikelID, BestandFrei FROM TArtikelBestand WHERE ArtikelID=", ArtikelID));
                                        if (dtArtikelBestand.Rows.Count > 0)
                                        {
                                            // The merge keeps local changes (preserveChanges
                                            // true). Select is then run again so the row found is
                                            // the table's own row and not the one from the query
                                            // result.
                                            ArtikelBestand.Merge(dtArtikelBestand, true);
                                            FoundRows = ArtikelBestand.Select(FindStr, null, DataViewRowState.CurrentRows);
                                            switch (FoundRows.Length)
                                            {
                                                case 0: break;
                                                case 1:
                                                    ArtikelBestandRow = FoundRows[0];
                                                    break;
                                                default:
                                                    throw new Exception(string.Concat("Doppelte Bestands Zeile in TArtikelBestand für ArtikelID=", ArtikelID, ". Bitte setzen Sie sich mit dem Support in Verbindung."));
                                            }
                                        }
                                    }
                                    if (ArtikelBestandRow == null)
                                    {
                                        ArtikelBestandRow = ArtikelBestand.NewRow();
                                        ArtikelBestandRow[col_ArtBst_ArtikelID] = ArtikelID;
                                        ArtikelBestandRow[col_ArtBst_BestandFrei] = 0;
                                        ArtikelBestand.Rows.Add(ArtikelBestandRow);
                                    }
                                    break;
                                case 1:
                                    ArtikelBestandRow = FoundRows[0];
                                    break;
                                default:
                                    throw new Exception(string.Concat("Doppelte Bestands Zeile in TArtikelBestand für ArtikelID=", ArtikelID, ". Bitte setzen Sie sich mit dem Support in Verbindung."));
                            }
                            // This is set for every cache miss, so the row chosen above is always
                            // stored in ArtikelBestandRowsDic for the second loop.
                            InsertedOrMerged = true;
                        }

                        decimal Sum;
                        if (!ArtikelAnzaehlungDic.TryGetValue(ArtikelID, out Sum))
                            Sum = 0M;
                        
                        // Quantities for the same article are added up. For example, entries of 3
                        // and -1 for ArtikelID 5 give a sum of 2.
                        ArtikelAnzaehlungDic[ArtikelID] = Sum + (decimal)UpdateInfo.MengeBuchen;

                        if (InsertedOrMerged)ArtikelBestandRowsDic[ArtikelID] = ArtikelBestandRow;
                    }
                    foreach (var AnzaehlungKvp in ArtikelAnzaehlungDic)
                    {
                        // A net sum of zero leaves the row unchanged. A row created with
                        // BestandFrei 0 for it is removed further down.
                        if (AnzaehlungKvp.Value == 0) continue;
                        var TargetRow = ArtikelBestandRowsDic[AnzaehlungKvp.Key];
                        object OldBestand = null;
                        // For a Modified row the Original version is read, so the sum is added to
                        // the loaded value and not to an edited one. Deleted or detached rows are
                        // skipped.
                        switch (TargetRow.RowState)
                        {
                            case DataRowState.Unchanged:
                            case DataRowState.Added:
                                OldBestand = TargetRow[col_ArtBst_BestandFrei];
                                break;
                            case DataRowState.Modified:
                                OldBestand = TargetRow[col_ArtBst_BestandFrei, System.Data.DataRowVersion.Original];
                                break;
                            default:
                                continue;
                        }
                        decimal OldDecimal = 0M;
                        // Only decimal, double and int are converted. DBNull or any other type
                        // counts as 0. With a stored 10 and a sum of 2, BestandFrei becomes 12.
                        if (OldBestand is decimal) OldDecimal = (decimal)OldBestand;
                        else if (OldBestand is double) OldDecimal = (decimal)(double)OldBestand;
                        else if (OldBestand is int) OldDecimal = (int)OldBestand;
                        var NewBestand = OldDecimal + AnzaehlungKvp.Value;
                        TargetRow[col_ArtBst_BestandFrei] = NewBestand;
                    }
                    string FindStr2 = string.Format("[{0}] is NULL OR [{0}]=0", col_ArtBst_BestandFrei);

                    // Added rows whose BestandFrei is null or 0 would only book nothing. Deleting
                    // an Added row removes it from the table.
                    foreach(var Unnoetigerdatensatz in ArtikelBestand.Select(FindStr2, null, DataViewRowState.Added))Unnoetigerdatensatz.Delete();

                    // Only rows that are still added or modified count as a change that needs
                    // saving.
                    if (ArtikelBestand.Select(null, null, DataViewRowState.Added |DataViewRowState.ModifiedCurrent).Length > 0)
                        return true;
                }
                finally
                {
                    // The connection is closed in finally, so a duplicate-row exception still
                    // closes a connection opened in the loop.
                    DbAccess.Close(isOpen);
                }
            }
            return false;
        }

        /// <summary>
        /// Checking the box resets the update infos and runs the booking button's handler straight
        /// away. Unchecking sets all quantities to zero, but only when some update is still
        /// pending.
        /// </summary>
        void chbBestandBuchen_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chbBestandBuchen.Checked)
            {
                this.BtnBestandBuchen.Enabled = this.chbBestandBuchen.Enabled;
                ArtikelBestandUpdateInfo.ResetAll(this.BestandUpdateInfos);
                this.BtnBestandBuchen_Click(null, null);
            }
            else
            {
                if(ArtikelBestandUpdateInfo.NeedBestandUpdate(this.BestandUpdateInfos))ArtikelBestandUpdateInfo.SetZeroAll(this.BestandUpdateInfos);
            }
        }

        /// <summary>
        /// Loads the saved memento and applies it to the window. Print, PDF, Excel and e-mail
        /// configurations keep their layout untouched.
        /// </summary>
        void GetStoredState()
        {
            switch (this.ConfigIdP)
            {
                case "Print":
                case "PrintAsPDF":
                case "PrintAsEXCEL":
                case "SendAsEMail":
                    return;
            }
            // A null name format is passed here; the override below uses its own fixed format.
            var State  = this.GetStoredState(null) as VorgangEingangState;
            if (State != null)
            {
                AttachState(State);
            }
        }
        void AttachState(VorgangEingangState State)
        {
            DGVMWStDetails.SetState(State.DetailGridState);
            
            Lieferant.SetState(State.MaskSearchState);
            // The search config is replaced only when the stored object has the expected type;
            // otherwise the current one stays.
            if (State.VorgangEingangSearchStates is VorgangEingangSearchStates) this.SearchConfig = (VorgangEingangSearchStates)State.VorgangEingangSearchStates;
            this.BezugAufState = State.BezugAufState;
        }
        /// <summary>
        /// Returns null for the output configurations. For all others it reads the user state under
        /// a fixed name format and ignores NameFormat. When the static config file exists, that
        /// file's state is merged in, with the user object as the result.
        /// </summary>
        protected override IMemento GetStoredState(string NameFormat)
        {
            VorgangEingangState UserState = null;
            switch (this.ConfigIdP)
            {
                case "Print":
                case "PrintAsPDF":
                case "PrintAsEXCEL":
                case "SendAsEMail":
                    break;
                default:
                    {
                        const string FormatStr = "{0}.{1}.State_{4}";
                        UserState = base.GetStoredState(FormatStr) as VorgangEingangState;

                        if (File.Exists(StaticConfigPath))
                        {
                            var StaticState = Memento.Deserializer.FromDisk(StaticConfigPath, false) as VorgangEingangState;
                            UserState = MergeStaticWithUserState(StaticState, UserState);
                        }
                        break;
                    }
            }
            return UserState;
        }
        /// <summary>
        /// Collects the grid, Lieferant search, search config and BezugAufState into one memento.
        /// It uses the same members that AttachState applies, so a value added in one place needs
        /// adding in the other.
        /// </summary>
        void SaveState()
        {
            switch (this.ConfigIdP)
            {
                case "Print":
                case "PrintAsPDF":
                case "PrintAsEXCEL":
                case "SendAsEMail":
                    return;
            }
            var State = new VorgangEingangState();
            State.DetailGridState = (Memento)DGVMWStDetails.GetState();
            State.MaskSearchState = (Memento)Lieferant.GetState();
            State.VorgangEingangSearchStates = this.SearchConfig;
            State.BezugAufState = this.BezugAufState;
            this.SecureSaveState(null, State);
        }
        /// <summary>
        /// For the output configurations it reports success without writing anything.
        /// </summary>
        protected override bool SaveState(string NameFormat, Memento State)
        {
            switch (this.ConfigIdP)
            {
                case "Print":
                case "PrintAsPDF":
                case "PrintAsEXCEL":
                case "SendAsEMail":
                    return true;
                default:
                    {
                        const string FormatStr = "{0}.{1}.State_{4}";
                        // The return value is not used, but the call still matters. It replaces
                        // State.VorgangEingangSearchStates in place with the result of
                        // SeperateUserFromStaticState, so the state saved next holds that result
                        // instead of the full search states.
                        var StaticState = SeperateStaticFromUserState((VorgangEingangState)State);
                        return base.SaveState(FormatStr, State);
                    }
            }
        }
        /// <summary>
        /// Changes FullState. Result receives the full search states and the static part of
        /// MaskSearchState. It returns null only when the split search states and the static mask
        /// search part are both null.
        /// </summary>
        static VorgangEingangState SeperateStaticFromUserState(VorgangEingangState FullState)
        {
            VorgangEingangState Result = new VorgangEingangState();
            bool NoMatch = false;
            if (FullState.VorgangEingangSearchStates != null)
            {
                Result.VorgangEingangSearchStates = FullState.VorgangEingangSearchStates;
                FullState.VorgangEingangSearchStates = VorgangEingangSearchStates.SeperateUserFromStaticState(Result.VorgangEingangSearchStates as VorgangEingangSearchStates);
                NoMatch = (FullState.VorgangEingangSearchStates != null);
            }

            if(FullState.MaskSearchState != null)
            {
                Result.MaskSearchState = OKMaskSearch.SeperateStaticFromUserState(FullState.MaskSearchState);
                // This keeps the result from the search settings, so a result is returned when
                // either part is present.
                NoMatch = NoMatch || (Result.MaskSearchState != null);
            }
            if (!NoMatch) return null;
            else return Result;
        }
        /// <summary>
        /// If either side is null the other is returned as it is. Otherwise the search states and
        /// mask search state are merged into the User object, and DetailGridState and BezugAufState
        /// come from User alone.
        /// </summary>
        static VorgangEingangState MergeStaticWithUserState(VorgangEingangState Static, VorgangEingangState User)
        {
            if (Static == null)
                return User;
            else if (User == null)
                return Static;
            else
            {
                User.VorgangEingangSearchStates = VorgangEingangSearchStates.MergeStaticWithUserState(Static.VorgangEingangSearchStates as VorgangEingangSearchStates, User.VorgangEingangSearchStates as VorgangEingangSearchStates);
                User.MaskSearchState = OKMaskSearch.MergeStaticWithUserState(Static.MaskSearchState, User.MaskSearchState);

                return User;
            }
        }
        /// <summary>
        /// The static state file is _StaticConfigName inside the assembly's storage folder under
        /// the installation base path.
        /// </summary>
        static string StaticConfigPath
        {
            get
            {
                return Path.Combine(Path.Combine(OfficeKitHelpers.GetInstallationBasePath(),
                                                OfficeKitHelpers.GetAssemblyStorageFolder(typeof(VorgangEingang).Assembly)),
                                                _StaticConfigName);
            }
        }
        #region DGVMWStDetails Defaults
        /// <summary>
        /// Loaded on first access and then cached. If the attached table has no SELECT extended
        /// property, the field stays null and the query is tried again on the next access.
        /// </summary>
        private DataRow[] DGVMWStDetails_DefaultRows
        {
            get
            {
                if (_DGVMWStDetails_DefaultRows == null)
                {
                    // A wait cursor is shown during the database query and restored in finally,
                    // even when the query throws.
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        DataTable AttachedDataTable = this.DGVMWStDetails.DataSource.GetAttachedDataTable();
                        var Query = AttachedDataTable.ExtendedProperties["SELECT"] as string;
                        if (Query != null)
                        {
                            // This wraps the grid's own SELECT so it returns the detail rows of
                            // one TVorgangEingang record matching the template condition: SELECT
                            // ... WHERE [VorgangEingangID] IN(SELECT TOP 1 [VorgangEingangID] FROM
                            // [TVorgangEingang] WHERE <condition>).
                            var TotalQueryBuilder = new System.Text.StringBuilder(Query).Append(" WHERE [").Append("VorgangEingangID").Append("] IN(SELECT TOP 1 [")
                                .Append("VorgangEingangID").Append("] FROM [TVorgangEingang] WHERE ");
                            SqlConditionObject<bool> condition = GetTemplateCondition(new TVorgangEingang());
                            // The result is filled into a clone, so the defaults have the same
                            // column layout as the grid's table and are not added to the grid
                            // itself.
                            DataTable ResultTable = DataSetHelpers.Clone(AttachedDataTable);
                            using (var DbAccess = DbManager.CreateMainDbAccess("VE_dflts"))
                            {
                                var Parameters = new System.Collections.Generic.List<object>();
                                // The condition is rendered into the builder as SQL for this
                                // database type, and its values go into Parameters. The closing
                                // parenthesis ends the IN subquery.
                                DbAccessHelpers.RenderSqlCondition(DbAccess.GetDbType(), TotalQueryBuilder, condition, Parameters).Append(")");
                                DbAccess.FillTable(ResultTable, TotalQueryBuilder.ToString(), Parameters.ToArray());
                            }
                            
                            this._DGVMWStDetails_DefaultRows = ResultTable.Select();
                        }
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
                return _DGVMWStDetails_DefaultRows;    
            }
        }
        /// <summary>
        /// A row counts as a default row when every column except the first primary key column
        /// equals the matching column of some cached default row. Columns are matched by index,
        /// which depends on the cloned layout.
        /// </summary>
        public bool DGVMWStDetails_IsDefaultRow(DataRow dataRow)
        {
            if (this.DGVMWStDetails_DefaultRows == null)return false;
            // Only rows of the grid's attached table are compared; rows from any other table
            // return false.
            if (dataRow.Table == this.DGVMWStDetails.DataSource.GetAttachedDataTable())
            {
                foreach (var Default in DGVMWStDetails_DefaultRows)
                {
                    bool NoMatch = false;
                    for (int i = 0; i < Default.ItemArray.Length; i++)
                    {
                        if (dataRow.Table.Columns[i] != dataRow.Table.EnsurePrimaryKey()[0])
                        {
                            if (!object.Equals(dataRow.ItemArray[i], Default.ItemArray[i]))
                            {
                                NoMatch = true;
                                break;
                            }
                        }
                    }
                    if (!NoMatch) return true;
                }
                return false;
            }
            else return false;
        }
        /// <summary>
        /// When the binding source has already created a DataRowView, that row gets the defaults.
        /// When NewObject is null, the row is created through the attached DataView and handed back
        /// in e.NewObject, so the binding source uses that row.
        /// </summary>
        void BS_AddingNew(object sender, AddingNewEventArgs e)
        {
            if (e.NewObject is System.Data.DataRowView)
                DGVMWStDetails_CopyDefaults(((System.Data.DataRowView)e.NewObject).Row);
            else if (e.NewObject == null)
            {
                var AttachedDataView = ((BindingSource)sender).GetAttachedDataView();
                var newRowView = AttachedDataView.AddNew();
                DGVMWStDetails_CopyDefaults(newRowView.Row);
                e.NewObject = newRowView;
            }
        }
        /// <summary>
        /// Only null or DBNull cells are filled, so values already set on the new row are kept. The
        /// row is then linked to the first row of the data set's first table.
        /// </summary>
        void DGVMWStDetails_CopyDefaultRowData(DataRow DefaultRow, DataRow TargetRow)
        {
            for (int i = 0; i < DefaultRow.ItemArray.Length; i++)
            {
                    var CurrVal = TargetRow[i];
                    if(CurrVal == null || CurrVal is DBNull)TargetRow[i] = DefaultRow[i];
            }
            TargetRow.SetParentRow(TargetRow.Table.DataSet.Tables[0].Rows[0]);
        }
        /// <summary>
        /// If there are cached default rows, the first one is copied. Otherwise the row is linked
        /// to the first row of the data set's first table, and a Visible or Sichtbar column, if
        /// present, is set to true.
        /// </summary>
        void DGVMWStDetails_CopyDefaults(DataRow TargetRow)
        {
            DataRow FirstRow = null;
            if (this.DGVMWStDetails_DefaultRows != null)
            {
                if (this.DGVMWStDetails_DefaultRows.Length > 0)
                {
                    FirstRow = this.DGVMWStDetails_DefaultRows[0];
                }
            }
            if (FirstRow != null)
            {
                DGVMWStDetails_CopyDefaultRowData(FirstRow, TargetRow);
            }
            else
            {
                foreach (DataRelation Relation in TargetRow.Table.ParentRelations)
                {
                    var ParentTable = Relation.ParentTable;
                    if (object.ReferenceEquals(ParentTable, ParentTable.DataSet.Tables[0]))
                    {
                        var column = Relation.ChildColumns[0];
                        // The row is only linked when its int foreign key is not yet set and the
                        // parent table has a row to point to.
                        if (!(TargetRow[column] is int) && column.DataType == typeof(int) && Relation.ParentTable.Rows.Count > 0)
                        {
                            TargetRow.SetParentRow(Relation.ParentTable.Rows[0]);
                        }
                    }
                }
                DataColumn VoColumn = DataColumnParser.FindColumn("Visible", TargetRow.Table);
                if (VoColumn == null) VoColumn = DataColumnParser.FindColumn("Sichtbar", TargetRow.Table);
                if (VoColumn != null)
                {
                    TargetRow[VoColumn] = true;
                }
            }
        }
        private void DGVMWStDetails_DataSourceChanged(object sender, EventArgs e)
        {
            var bs = this.DGVMWStDetails.DataSource;
            if (bs != null)
            {
                // Removing the handler before adding it keeps exactly one BS_AddingNew
                // subscription per binding source, even when the data source is set again.
                bs.AddingNew -= new AddingNewEventHandler(BS_AddingNew);
                bs.AddingNew += new AddingNewEventHandler(BS_AddingNew);
            }
        }
        #endregion DGVMWStDetails Defaults

        #region eventHandler
        /// <summary>
        /// Leaving Konto moves focus to the detail grid, but only when the grid can take focus.
        /// </summary>
        void Konto_Leave(object sender, EventArgs e)
        {
            Control targ = null;
            if (this.DGVMWStDetails.CanFocus) targ = this.DGVMWStDetails;
            if (targ != null) targ.Focus();
        }
        #endregion eventHandler

        #region IDisposable implementation
        /// <summary>
        /// Disposes the object.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The designer components are disposed only on an explicit dispose, not from a
            // finalizer. The base class is always called afterwards.
            if ( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion
	}
}
