/*
 * Links an imported main row to groups through a connector table and checks those links before an
 * update. HandleGroups adds connector rows for group 1, for each selected group ID and for an
 * import group row, then defers to the base handler. The import group row is created on first use
 * and reused afterwards. ValidateGroupsForUpdate indexes connector rows by main row and group,
 * settles duplicate pairs by their row states, and checks that each main row keeps group 1. It
 * shows a message box and returns false on the first conflict.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using IxvoTia.OfficeKit.Plugin;

namespace IxvoTia.OfficeKit.ImportFramework
{
    public class StdALLEGroupHandler : ImportWorker.GroupHandler
    {
        public StdALLEGroupHandler(
            DataSet FillDataSet, int[] SelectedGroupIDs
            , string GroupConnector_TableName
            , string MainTableID_in_GroupConnector_ColumnName, string GroupFixedChoiceID_in_GroupConnector_ColumnName
            , string GroupFixedChoice_TableName, string GroupName_ColumnName)
            : base(FillDataSet, GroupFixedChoice_TableName, GroupName_ColumnName)
        {
            // Looks up the connector table and its two columns by name in the filled DataSet. An
            // unknown table name leaves nothing to read columns from, and the next line throws
            // NullReferenceException.
            TargetTableGruppenZuordung = FillDataSet.Tables[GroupConnector_TableName];
            GruppenZuordnungChildKey = TargetTableGruppenZuordung.Columns[MainTableID_in_GroupConnector_ColumnName];
            GruppenZuordnung_GruppenID = TargetTableGruppenZuordung.Columns[GroupFixedChoiceID_in_GroupConnector_ColumnName];
            this.SelectedGroupIDs = SelectedGroupIDs;
        }

        public DataTable TargetTableGruppenZuordung { get; private set; }
        public DataColumn GruppenZuordnungChildKey { get; private set; }
        public DataColumn GruppenZuordnung_GruppenID { get; private set; }
        /// <summary>
        /// Each of these IDs is linked to every handled main row, in addition to group 1.
        /// </summary>
        public int[] SelectedGroupIDs { get; private set; }

        public override bool HandleGroups(ImportWorker.RowCopyJob RCJ)
        {
            DataRow TargetRow = RCJ.NewTargetRows[0];
            // Only the first new target row and the first primary key column of the first target
            // table are read; that key value is what every connector row for this import stores.
            object MainRowID = TargetRow[RCJ.TargetTables[0].PrimaryKey[0]];
            AddGroup(MainRowID, 1);
            // If SelectedGroupIDs also contains 1, a second connector row for the same pair is
            // added.
            foreach (int id in this.SelectedGroupIDs) AddGroup(MainRowID, id);
            // The import group row is created only when ImportGruppenRows is empty, so later main
            // rows link to the same stored row.
            if (ImportGruppenRows.Length == 0)
            {
                DataRow[] temp;
                ImportGruppenRows = temp = new[] { this.TargetTableGruppen.NewRow() };
                temp[0]["Bezeichnung"] = this.Name_ImportGruppe;
                temp[0]["Visible"] = true;
                temp[0]["Geloescht"] = false;
                this.TargetTableGruppen.Rows.Add(temp[0]);
            }
            // Links to the import group through the value in the first primary key column of the
            // group table.
            AddGroup(MainRowID, ImportGruppenRows[0][DbManager.EnsurePrimaryKey(TargetTableGruppen)[0]]);
            return base.HandleGroups(RCJ);
        }

        /// <summary>
        /// Adds one connector row in Added state without checking whether the pair already exists.
        /// </summary>
        private void AddGroup(object MainRowID, object GroupID)
        {
            DataRow GruppenZuordnung = TargetTableGruppenZuordung.NewRow();
            GruppenZuordnung[GruppenZuordnungChildKey] = MainRowID;
            GruppenZuordnung[GruppenZuordnung_GruppenID] = GroupID;
            TargetTableGruppenZuordung.Rows.Add(GruppenZuordnung);
        }

        #region internal classes

        /// <summary>
        /// Maps a main row ID to its GroupDic, which maps a group ID to the first connector row
        /// kept for that pair.
        /// </summary>
        private class GroupValidationDic : Dictionary<int, GroupDic>
        {
            public GroupValidationDic() { }
        }
        private class GroupDic : Dictionary<int, DataRow>
        {
            public GroupDic() { }
        }
        #endregion

        public override bool ValidateGroupsForUpdate(ImportWorker.RowCopyJob RCJ)
        {
            //ALLE Gruppe mit ID 1 muss bei Import enthalten sein und darf nicht (genau gelöscht werden), d.h nicht GEÄNDERT
            DataRow[] GZs = TargetTableGruppenZuordung.Select();
            GroupValidationDic MainRows = new GroupValidationDic();
            int RowID, GruppenID;
            GroupDic RowDic;
            DataRow ExistingRow;
            foreach (DataRow row in GZs)
            {
                // Both columns are cast to int, so connector values must be boxed integers; DBNull
                // throws InvalidCastException.
                RowID = (int)row[GruppenZuordnungChildKey];
                GruppenID = (int)row[GruppenZuordnung_GruppenID];
                if (!MainRows.TryGetValue(RowID, out RowDic)) { RowDic = new GroupDic(); MainRows[RowID] = RowDic; }
                // For a repeated pair, the outcome depends on both row states. Example: main row 7
                // has a loaded Unchanged (7,1) and an imported Added (7,1). Whichever comes first
                // becomes ExistingRow. In either order the Added row is deleted, which detaches
                // it, and the Unchanged row stays mapped. Two Added rows, or a Modified new row,
                // end with a message and false.
                if (!RowDic.TryGetValue(GruppenID, out ExistingRow)) RowDic[GruppenID] = row;
                else
                {
                    switch (row.RowState)
                    {
                        case DataRowState.Detached:
                            break;
                        case DataRowState.Detached | DataRowState.Unchanged:
                            break;
                        case DataRowState.Added:
                            switch (ExistingRow.RowState)
                            {
                                case DataRowState.Detached | DataRowState.Unchanged:
                                    break;
                                case DataRowState.Added:
                                    MessageBox.Show("Fehler beim Synchronisieren der Gruppen.");
                                    return false;
                                case DataRowState.Deleted:
                                    // An Added row meeting a Deleted one cancels out. Both leave
                                    // the table outright and the pair leaves the dictionary, so a
                                    // cancelled group 1 pair is then reported missing.
                                    RowDic.Remove(GruppenID);
                                    ExistingRow.Table.Rows.Remove(ExistingRow);
                                    row.Table.Rows.Remove(row);
                                    break;
                                case DataRowState.Detached:
                                    RowDic[GruppenID] = row;
                                    break;
                                case DataRowState.Modified:
                                    MessageBox.Show("Fehler beim Synchronisieren der Gruppen.");
                                    return false;
                                case DataRowState.Unchanged:
                                    row.Delete();
                                    break;
                            }
                            break;
                        case DataRowState.Deleted:
                            switch (ExistingRow.RowState)
                            {
                                case DataRowState.Detached | DataRowState.Unchanged:
                                    break;
                                case DataRowState.Added:
                                case DataRowState.Deleted:
                                    RowDic.Remove(GruppenID);
                                    ExistingRow.Table.Rows.Remove(ExistingRow);
                                    row.Table.Rows.Remove(row);
                                    break;
                                case DataRowState.Detached:
                                    RowDic[GruppenID] = row;
                                    break;
                                case DataRowState.Modified:
                                    MessageBox.Show("Fehler beim Synchronisieren der Gruppen.");
                                    return false;
                                case DataRowState.Unchanged:
                                    // The Unchanged row is removed without a deletion record, and
                                    // the Deleted row takes its place, so the group 1 check below
                                    // still sees the deletion.
                                    ExistingRow.Table.Rows.Remove(ExistingRow);
                                    RowDic[GruppenID] = row;
                                    break;
                            }
                            break;
                        case DataRowState.Modified:
                            MessageBox.Show("Fehler beim Synchronisieren der Gruppen.");
                            return false;
                        case DataRowState.Unchanged:
                            switch (ExistingRow.RowState)
                            {
                                case DataRowState.Detached | DataRowState.Unchanged:
                                    break;
                                case DataRowState.Added:
                                    RowDic[GruppenID] = row;
                                    ExistingRow.Delete();
                                    break;
                                case DataRowState.Deleted:
                                    // The earlier Deleted row wins; the Unchanged duplicate is
                                    // removed outright, so the pair stays recorded as deleted.
                                    row.Table.Rows.Remove(row);
                                    break;
                                case DataRowState.Detached:
                                    RowDic[GruppenID] = row;
                                    break;
                                case DataRowState.Unchanged:
                                case DataRowState.Modified:
                                    MessageBox.Show("Fehler beim Synchronisieren der Gruppen.");
                                    return false;
                            }
                            break;
                    }
                }
            }
            // Every main row with at least one connector row must map group 1 to a row that is not
            // Deleted. Main rows without any connector row are not checked.
            foreach (GroupDic Row in MainRows.Values)
            {
                if (Row.TryGetValue(1, out ExistingRow))
                {
                    if (ExistingRow.RowState == DataRowState.Deleted)
                    {
                        MessageBox.Show("ALLE Gruppe darf durch Import nicht gelöscht werden!");
                        return false;
                    }
                    else continue;
                }
                else
                {
                    MessageBox.Show("ALLE Gruppe fehlt im Import!");
                    return false;
                }
            }
            return true;
        }
    }
}
