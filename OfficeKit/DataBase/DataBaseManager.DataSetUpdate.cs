/*
 * Writes the changes of a DataSet back to the database inside a registered transaction, and
 * resolves the configuration files that define data sets. UpdateDataSetImpl turns each changed
 * table that carries a SELECT into update infos and splits join tables into part tables per
 * database table. OptimizeTablesForUpdate then merges rows that several data tables write to the
 * same SQL table, and an UpdateJob runs the sorted order. CreateRowWithDesiredState rebuilds
 * merged rows with the state they need. The URL methods map a data-set URL through a regex to a
 * configuration file, and create that file through a configuration dialog when it is missing.
 */
namespace IxvoTia.OfficeKit.DataBase
{
  #region Usings

  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;
  using System.Reflection;
  using System.Security.Permissions;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.Threading;
  using System.Web;
  using IxvoTia.OfficeKit.Data;
  using IxvoTia.OfficeKit.Data.Conditions;
  using IxvoTia.OfficeKit.Data.Conditions.Sorting;
  using IxvoTia.OfficeKit.Helpers;
  using IxvoTia.OfficeKit.LifetimeServices;
  using IxvoTia.OfficeKit.Plugin;
  using IxvoTia.OfficeKit.Plugin.Communication;
  using static IxvoTia.OfficeKit.Plugin.DbManager;
  using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
  using IxvoTia.OfficeKit.RemoteLoader;
  using static IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo;
  using IxvoTia.OfficeKit.RemoteLoader.Plugin_Interfaces_and_Attributes;

  #endregion

  public sealed partial class DataBaseManager : DataBaseManagerBase, IDataBaseManager
  {
    #region private Methods

    /// <summary>
    /// Decides whether a refresh for the plugin described by Info counts as background. It is true
    /// when there is no info, when no refresh-service owner is recorded for the calling thread, or
    /// when the ownership distance from that owner is negative or above the MaxSyncRelationDistance
    /// setting. With a limit of 2, a distance of 3 gives true and a distance of 1 gives false.
    /// </summary>
    private bool IsBackgroundRefresh(IPluginOwnershipInfo Info)
    {
      var
        DistToCloneablePluginLimit = OfficeKit.DataBase.Properties.Settings.Default.MaxSyncRelationDistance;

      if(Info == null)
        return true;

      // The owner is looked up by the calling thread, so the answer depends on which thread's
      // update is in progress.
      IPluginOwnershipInfo
        RunningUpdateRefreshingPlugin = RunningRefreshServiceOwners[Thread.CurrentThread];

      if(RunningUpdateRefreshingPlugin == null)
        return true;

      int
        CurrentDist = RunningUpdateRefreshingPlugin.OwnershipDistance(Info);

      return ((CurrentDist < 0) || (CurrentDist > DistToCloneablePluginLimit));
    }

    /// <summary>
    /// Passes the statement, the status message and the parameters to the access helper unchanged.
    /// </summary>
    protected override int ExecuteQueryImpl(string cmdString, IDbAccessHelpers Db, string message, params Object[] Parameters)
    {
      return Db.ExecuteQuery(cmdString, message, Parameters);
    }

    public override void Initialize(PluginInitInfo PluginInit, FrameworksGlobalObjects ObjectBag)
    {
      base.Initialize(PluginInit, ObjectBag);

      // A configuration manager from the object bag is taken only when none is set yet, so one
      // that was set earlier stays.
      if(ObjectBag.ConfiguratonManager != null && this.SettingsManager == null)
        this.SettingsManager = ObjectBag.ConfiguratonManager;
    }

    /// <summary>
    /// Returns true when there is nothing to write, that is a null or unchanged DataSet, and
    /// otherwise whether the update job had no errors. Any exception rolls back, disposes the
    /// helper and is rethrown.
    /// </summary>
    protected override bool UpdateDataSetImpl(DataSet theDataSet, IDbAccessHelpers Db, ICallbackMessages<Object> ResultNotify)
    {
      if(theDataSet == null)
      {
        if(Loader.PublicTrace.TraceWarning)
          Trace.WriteLine("UpdateDataSetImpl: #Warning# DataSet == null!", sTraceUpdate);

        return true;
      }

      // Only a DataSet with changes opens a transaction. The registered kind is needed because the
      // network refresh callback is hooked to its TransactionCommitted event.
      if(theDataSet.HasChanges())
      {
        // Transaktion beginnen
        Db.OpenRegisterTransaction();

        var
          UpdateSucessfull = true;
        var
          IsAbortedOnCatch = false;

        try
        {
          var
            Refreshes = new RowsForRefreshDictionary();
          var
            auj = new UpdateJob(Refreshes, Db, this);
          auj.TotalRowCount = 0;

          bool
            WantTouchDates = false;

          // Constraint checking is switched off on the caller's DataSet, and this method does not
          // switch it back on.
          theDataSet.EnforceConstraints = false;
          // The loop indexes the change set's tables with the same i as theDataSet, so it relies
          // on both keeping the same table order.
          DataSet theCompleteChangeSet = theDataSet.GetChanges();

          var
            UpdateInfos = new Dictionary<string, TableUpdateInfo.TableUpdateInfoCollection>(); // needs initialization, if multiple tables use a common sql table

          var
            UpdateOrder = new LinkedList<TableUpdateInfo.TableUpdateInfoCollection> (); // needs initialization, so an update order may be maintained

          for(int i = 0; i < theDataSet.Tables.Count; i++)
          {
            DataTable theUpdateTable = theDataSet.Tables[i];
            // Only tables that carry a SELECT can be written back; all other tables are skipped.
            if(theUpdateTable.ExtendedProperties.ContainsKey("SELECT"))
            {
              int ConcurrencyValue;
              // A missing or unparsable concurrency property falls back to UserWriteWins.
              if (!int.TryParse((string)theUpdateTable.ExtendedProperties[ExProp_Concurrency],out ConcurrencyValue))
                  ConcurrencyValue=(int) DataBaseManagerBase.TableDefinition.ConcurrencyType.UserWriteWins;

              var ConcurrencyMode = (TableDefinition.ConcurrencyType) ConcurrencyValue;
              // Under DataBaseStateWins the table of theDataSet itself is used, with all its rows.
              // Otherwise the change-set copy is used, which holds only the changed rows.
              if (TableDefinition.ConcurrencyType.DataBaseStateWins != ConcurrencyMode)
                  theUpdateTable = theCompleteChangeSet.Tables[i];

              // Wollen wir auch Tabellen überspringen,
              // bei denen in der Updateroutine null Zeilen
              // geliefert werden?
              bool
                  NeedsUpdate = false;
              // Stops at the first Added, Deleted or Modified row. A table with none of these is
              // skipped entirely and adds nothing to the row count.
              foreach(DataRow row in theUpdateTable.Rows)
              {
                  switch(row.RowState)
                  {
                  default:
                      continue;
                  case DataRowState.Unchanged: continue;
                  case DataRowState.Detached | DataRowState.Unchanged: continue;

                  case DataRowState.Added :
                  case DataRowState.Deleted :
                  case DataRowState.Modified :
                      break;
                  }

                  NeedsUpdate = true;
                  break;
              }

              if(!NeedsUpdate)
                  continue;

              // Maps each database table and alias the columns come from to their field infos. It
              // is stored on the table as DbToAlias, which MergeTablesForUpdate reads later.
              TableFieldToFieldInfoDictionary
                  TableInfoDictionary = CreateTableFieldToFieldInfo(theUpdateTable);

              theUpdateTable.ExtendedProperties.Add("DbToAlias", TableInfoDictionary);

              // More than one entry means a join, so each database table part becomes its own part
              // table. The first part is created as the main table, passed AutoIncMainTable as
              // true; every later part is a sub table.
              if(TableInfoDictionary.Count > 1)
              {
                bool AutoIncMainTable = true;
                foreach(var TableAliasFieldToFieldInfoDic in TableInfoDictionary)
                {
                  TableAliasFieldToFieldInfoDictionary
                      SplitTableFieldToFieldInfo = TableAliasFieldToFieldInfoDic.Value;

                  foreach(var CurTableFieldsToFieldInfo in SplitTableFieldToFieldInfo)
                  {
                    TableUpdateInfo.RequiredUpdateTypes
                        RequiredUpdateType = TableUpdateInfo.RequiredUpdateTypes.None;

                    // Maps each foreign key's first child column to its constraint, so
                    // CreatePartTable can find the join keys.
                    var Child2Constraints = CreateChildColumn2ForeignKeyConstraint(theUpdateTable);

                    var CreatedTable = CreatePartTable(TableAliasFieldToFieldInfoDic.Key, CurTableFieldsToFieldInfo, Child2Constraints, theUpdateTable, AutoIncMainTable, out RequiredUpdateType);

                    // A null part table means its join key is missing. That part is only reported
                    // as a warning and is not written.
                    if(CreatedTable != null)
                    {
                      // When a part has a TouchDate field, its column name is put on the part
                      // table: the alias, or TouchDate when there is no alias. Network update
                      // infos are then collected for the whole update.
                      if(CurTableFieldsToFieldInfo.Value.ContainsKey("TouchDate"))
                      {
                        KitField field = CurTableFieldsToFieldInfo.Value["TouchDate"];
                        CreatedTable.ExtendedProperties["TouchDate"] = string.IsNullOrEmpty(field.Alias) ? "TouchDate" : field.Alias;
                        WantTouchDates = true;
                      }

                      TableUpdateInfo.AddToTablesForUpdate(UpdateInfos, UpdateOrder, theUpdateTable, CreatedTable, (string)CreatedTable.ExtendedProperties["SELECT"], RequiredUpdateType);

                      auj.TotalRowCount += CreatedTable.Rows.Count;
                    }
                    else
                    {
                      // For example, a missing key on a later part gives "Join-SubTable
                      // <key>/<part>: No Update! JoinKey missing!".
                      var
                          msg = string.Format("Join-{2}Table {0}/{1}: No Update! JoinKey missing!", TableAliasFieldToFieldInfoDic.Key, CurTableFieldsToFieldInfo.Key, AutoIncMainTable ? "Main" : "Sub");
                      Db.SendMessage(msg, "DataBaseManager.UpdateDataSet", KitMessageType.Warning);

                      if(Loader.PublicTrace.TraceWarning)
                        Trace.WriteLine("UpdateDataSetImpl: -> " + msg, sTraceUpdate);
                    }

                    // Only the first part of the first entry is created as the main table.
                    AutoIncMainTable = false;
                  }
                }
              }
              else
              {
                // Single-table case: the required update type is built from the Added rows and the
                // current Modified rows. Deleted rows set no flag here.
                TableUpdateInfo.RequiredUpdateTypes
                    RequiredUpdateType = TableUpdateInfo.RequiredUpdateTypes.None;

                // gibt es Added-Rows
                if(theUpdateTable.Select(null, null, DataViewRowState.Added).Length > 0)
                  RequiredUpdateType |= TableUpdateInfo.RequiredUpdateTypes.Insert;

                // gibt es Modified-Rows
                if(theUpdateTable.Select(null, null, DataViewRowState.ModifiedCurrent).Length > 0)
                  RequiredUpdateType |= TableUpdateInfo.RequiredUpdateTypes.Update;

                // Maps the namespace of each foreign key's parent table to the key's first child
                // column name. Dictionary.Add throws when two keys point to tables with the same
                // namespace.
                var
                  SplitTableFieldToFieldInfo = new Dictionary<string,string>();
                foreach(Constraint constraint in theUpdateTable.Constraints)
                {
                  ForeignKeyConstraint
                    fkc = constraint as ForeignKeyConstraint;

                  if(fkc != null)
                    SplitTableFieldToFieldInfo.Add(fkc.RelatedTable.Namespace, fkc.Columns[0].ColumnName);
                }

                theUpdateTable.ExtendedProperties.Add(ExProp_Constraints, SplitTableFieldToFieldInfo);

                // Only the first field group of the first entry is checked for TouchDate; both
                // loops end after one pass.
                foreach(KeyValuePair<string, TableAliasFieldToFieldInfoDictionary> TableAliasFieldToFieldInfoDic in TableInfoDictionary)
                {
                  TableAliasFieldToFieldInfoDictionary
                    fields = TableAliasFieldToFieldInfoDic.Value;

                  foreach(var x in fields)
                  {
                    if(x.Value.ContainsKey("TouchDate"))
                    {
                      var
                          FieldInfo = x.Value["TouchDate"];

                          theUpdateTable.ExtendedProperties["TouchDate"] = string.IsNullOrEmpty(FieldInfo.Alias) ? "TouchDate" : FieldInfo.Alias;

                          WantTouchDates = true;
                    }
                    break;
                  }

                  break;
                }

                TableUpdateInfo.AddToTablesForUpdate(UpdateInfos, UpdateOrder, theUpdateTable, theUpdateTable.ExtendedProperties["SELECT"].ToString(), RequiredUpdateType);
                // TotalRowCount counts all rows of the queued table, changed or not. For example,
                // a DataBaseStateWins table of 100 rows with 1 change adds 100.
                auj.TotalRowCount += theUpdateTable.Rows.Count;

              }
            }
          }

          // Merging has to run before sorting, because it appends the merged tables to the
          // collections that Sort orders.
          OptimizeTablesForUpdate(Db, UpdateInfos);

          TableUpdateInfo.Sort(UpdateInfos, UpdateOrder);

          // Network update infos are collected only when some table has a TouchDate column.
          auj.CollectNetworkUpdateInfos = WantTouchDates;
          auj.Update(UpdateOrder);
          // Keys the database assigned to inserted rows are copied back into the caller's DataSet
          // only when every row succeeded.
          if(!auj.UpdateHadErrors)
            auj.TakeInsertedKeys(theDataSet);

          if((UpdateSucessfull = !auj.UpdateHadErrors) == false)
            if(Loader.PublicTrace.TraceWarning)
              Trace.WriteLine("UpdateDataSetImpl: -> Update failed...", sTraceUpdate);

          // The outcome is sent to the caller before any refresh starts.
          if(ResultNotify != null)
          {
            ResultNotify.SendMessage(UpdateSucessfull);
          }

          // Refreshes run only when no error broke the update. The network notice is hooked to
          // TransactionCommitted, so it depends on the commit that the finally block performs.
          if(auj.UpdateBreakingException == null)
            if(Refreshes.Count > 0)
            {
              Db.TransactionCommitted += auj.NetworkRefreshCallback;
              RefreshFrom(Db, Refreshes, UpdateSucessfull);
            }

          return UpdateSucessfull;
        }
        catch(Exception ex)
        {
          if(Loader.PublicTrace.TraceError)
            Trace.WriteLine(string.Format("UpdateDataSetImpl: -> Update Exception: {0}", ex.Message), sTraceUpdate);

          // On any exception the transaction is rolled back and the helper disposed before the
          // exception is rethrown. IsAbortedOnCatch keeps the finally block from closing the
          // transaction a second time.
          UpdateSucessfull = false;
          Db.CloseUnregisterTransaction(false);

          // Bei allen Ausnahmen den aktuellen Datenbankzugriff abbrechen
          // die verwendete Verbindung wird damit explizit
          // aus dem Verbindungspool entfernt!
          Db.Dispose();

          if(Loader.PublicTrace.TraceError)
            Trace.WriteLine("UpdateDataSetImpl: -> Requested Transaction-Rolleback and Conncetion-Closing. Both may still be in use.", sTraceUpdate);

          IsAbortedOnCatch = true;
          throw;
        }
        finally
        {
          // A normal exit commits when the update succeeded and rolls back when it had errors, so
          // an update with failed rows leaves none of its writes behind.
          if(IsAbortedOnCatch == false)
            Db.CloseUnregisterTransaction(UpdateSucessfull);

        }
      }

      return true;
    }

    #endregion

    #region Nested Contents



    #region UpdateNetwork

    /// <summary>
    /// Finds the public static NotifyTableChangesToNetwork method on the typed table
    /// TTableUpdateRequest, created from the typed-table namespace. It is null when that type has
    /// no such method.
    /// </summary>
    private static MethodInfo TableUpdateRequestNotify_MI
    {
      get
      {
        var
          StructType = DataTableTyping.AnyTable.CreateTypedTable(TableTypingNamespace + ".TTableUpdateRequest");

        return StructType.GetMethod("NotifyTableChangesToNetwork", BindingFlags.Static | BindingFlags.Public);
      }
    }

    /// <summary>
    /// Creates the delegate on first use and caches it. A missing method throws
    /// InvalidProgramException, so network notices need that typed table type.
    /// </summary>
    private static TableUpdateRequestInvoker TableUpdateRequestNotify
    {
      get
      {
        if(_TableUpdateRequestNotify == null)
        {
          var
            m = TableUpdateRequestNotify_MI;

          if(m == null)
            throw new InvalidProgramException("DatenbankManager Plugin: Typ TTableUpdateRequest in Wo5.DbTyping.dll muss verfügbar sein!");

          _TableUpdateRequestNotify = (TableUpdateRequestInvoker)Delegate.CreateDelegate(typeof(TableUpdateRequestInvoker), m);
        }
        return _TableUpdateRequestNotify;
      }
    }

    #endregion

    #region Table Modifications for Updates

    /// <summary>
    /// Indexes the foreign keys by their first child column. A second key that starts on the same
    /// column makes Add throw.
    /// </summary>
    private static Dictionary<DataColumn, ForeignKeyConstraint> CreateChildColumn2ForeignKeyConstraint(DataTable t)
    {
      var
        ret = new Dictionary<DataColumn, ForeignKeyConstraint>();

      foreach(var c in t.Constraints)
      {
        ForeignKeyConstraint
          fc = c as ForeignKeyConstraint;

        if(fc != null)
        {
          ret.Add(fc.Columns[0], fc);
        }
      }

      return ret;
    }

    /// <summary>
    /// Looks only at SQL tables that more than one data table writes to, and groups their rows by
    /// primary key. A key found in several tables is a row written more than once. Such rows are
    /// grouped again by the combination of tables they appear in, and each combination is merged
    /// into one table.
    /// </summary>
    private void OptimizeTablesForUpdate(IDbAccessHelpers Db, Dictionary<string, TableUpdateInfo.TableUpdateInfoCollection> TablesForUpdate)
    {
      foreach(var TableForUpdateKVP in TablesForUpdate)
      {
        // seek for StateAttribute ...
        if(TableForUpdateKVP.Value.Count > 1)
        {
          var
            AllRowsForUpdate = new Dictionary<PrimaryKey, List<RowUpdateInfo>>();

          foreach(var TblForUpdate in TableForUpdateKVP.Value)
            foreach(DataRow TblForUpdateRow in TblForUpdate.Table.Rows)
              RowUpdateInfo.AddToRowsForUpdate(AllRowsForUpdate, TblForUpdateRow, TblForUpdate);

          if(AllRowsForUpdate.Count > 0)
          {
            // some rows may be present in more than one
            // table within the same sql table. try to
            // sort, and if to be modified more than once,
            // do so...

            var
              TableCombination = new Dictionary<TableCombinationKey, List<List<RowUpdateInfo>>>();

            // at first detect similar depending rows
            // for example:
            // a db-table has no alias and is one two
            // data tables
            // individual/groupnames has identical change-states
            foreach(var RowForUpdate in AllRowsForUpdate)
            {
              // A key that appears in only one table needs no merge and is left out.
              if(RowForUpdate.Value.Count > 1)
              {
                var
                  TblCombinationKey = new TableCombinationKey(RowForUpdate.Value);

                List<List<RowUpdateInfo>>
                  MergeRows;

                if(TableCombination.TryGetValue(TblCombinationKey, out MergeRows) == false)
                {
                  MergeRows = new List<List<RowUpdateInfo>>();
                  TableCombination.Add(TblCombinationKey, MergeRows);
                }

                MergeRows.Add(RowForUpdate.Value);
              }
            }

            // merge affected rows...
            if(TableCombination.Count > 0)
            {
              var
                MergedTables = new List<TableUpdateInfo>();

              foreach(var TableCombinationKVP in TableCombination)
              {
                // TableCombinationKVP.Key describes the affected NameSpaces
                // MergeTable and EditedRowSets describes a collection of
                // tables, which may be changed,inserted or deleted at the
                // same time
                // TableForUpdateKVP.Key describes the table, the changes are
                // write to...
                MergeTablesForUpdate(Db, TableForUpdateKVP.Key, MergedTables, TableCombinationKVP.Value);
              }

              // Merged tables are added next to the original tables of the same SQL table; the
              // originals stay in the collection.
              TableForUpdateKVP.Value.AddRange(MergedTables);
            }
          }
        }
      }
    }

    /// <summary>
    /// Builds one table for one combination of data tables. Its name joins the table names with
    /// &amp;, e.g. Orders&amp;OrderList, and its columns are the union of their fields. Each row
    /// set becomes one row with a merged state, and a SELECT on DbTableName is restricted by IN on
    /// the key values. Every inner list must have as many entries as the first, in the same table
    /// order, because all of them are read by the first list's count.
    /// </summary>
    private void MergeTablesForUpdate(IDbAccessHelpers Db, string DbTableName, List<TableUpdateInfo> MergeTables, List<List<RowUpdateInfo>> RowSetsForMerge)
    {
      // index0: table/row 0
      // index1: table/row 1
      var
        MergeTableName = new StringBuilder(RowSetsForMerge[0][0].TableForUpdate.Table.TableName);

      for(int k = 1; k < RowSetsForMerge[0].Count; k++)
      {
        RowUpdateInfo
          RowForMerge = RowSetsForMerge[0][k];

        MergeTableName.Append('&');
        MergeTableName.Append(RowForMerge.TableForUpdate.Table.TableName);
      }

      string
        MergeTableNameStr = MergeTableName.ToString();

      var
        MergeTable = new DataTable(MergeTableNameStr);

      MergeTable.BeginLoadData();

      try
      {
        TableUpdateInfo.RequiredUpdateTypes
          MergedRecordUpdateType = TableUpdateInfo.RequiredUpdateTypes.None;

        var
          ResultTableInfo = new TableFieldToFieldInfoDictionary();

        var
          ResultFieldInfo = new FieldToFieldInfoDictionary();

        var
          SelectFields = new List<string>();

        var
          WhereFields = new List<string>();

        string
            KeyColumn = null;

        // Column pass: only the first alias group of DbToAlias is read, with the field infos
        // stored under the table's own name.
        for(int j = 0;j < RowSetsForMerge[0].Count;j++)
        {
          var
            dt = RowSetsForMerge[0][j].TableForUpdate.Table;

          var
            tfi = (TableFieldToFieldInfoDictionary)dt.ExtendedProperties["DbToAlias"];

          var
            tafInfo = tfi.Values.GetEnumerator();
          tafInfo.MoveNext();

          var
            afInfo = tafInfo.Current;

          var
            fInfo = afInfo[dt.TableName];

          foreach(var c in fInfo)
          {
            KitField
                curField;

            // A field name already seen in an earlier table is not added again, so the first table
            // that has a field decides its column position.
            if(!ResultFieldInfo.TryGetValue(c.Key, out curField))
            {
              curField = new KitField();

              ResultFieldInfo.Add(c.Key, curField);

                if(string.Equals(c.Key, "TouchDate"))
                {
                    KitField
                        field = c.Value;

                    MergeTable.ExtendedProperties["TouchDate"] = string.IsNullOrEmpty(field.Alias) ? "TouchDate" : field.Alias;
                }

              var
                newCol = MergeTable.Columns.Add(c.Key);

              curField.Ordinal = newCol.Ordinal;

              SelectFields.Add(c.Key);

              // The first field of the first table becomes the key column for the IN clause, and
              // that table's namespace is given to the merged table.
              if(KeyColumn == null)
              {
                KeyColumn = c.Key;

                MergeTable.Namespace = dt.Namespace;
              }
            }
          }
        }

        bool firstField = true;

        SetCurrentValuesHelper schTemp = null;

        // Row pass: one merged row is built for each row set.
        for(int rowId = 0;rowId < RowSetsForMerge.Count;rowId++)
        {
          var
            CurMergeRow = MergeTable.NewRow();

          firstField = true;

          var
            mergedRowState = DataRowState.Detached;

          for(int k = 0;k < RowSetsForMerge[0].Count;k++)
          {
            var
              RowForMerge = RowSetsForMerge[rowId][k];

            var
              t = RowForMerge.TableForUpdate.Table;

            var
              tfi = (TableFieldToFieldInfoDictionary)t.ExtendedProperties["DbToAlias"];

            var
              tafInfo = tfi.Values.GetEnumerator();
            tafInfo.MoveNext();

            var
              afInfo = tafInfo.Current;

            var
              fInfo = afInfo[t.TableName];

            var
              Row1B = RowForMerge.Row;

            // Merged state: the first row sets it. Added and Deleted must match exactly, while
            // Modified and Unchanged may mix and give Modified. For example, Unchanged then
            // Modified gives Modified, and Added then Modified is invalid.
            if(mergedRowState == DataRowState.Detached)
            {
              mergedRowState = Row1B.RowState;
            }
            else
            {
              bool
                InvalidRowState = false;

              switch(Row1B.RowState)
              {
              case DataRowState.Deleted:
              case DataRowState.Added:
                InvalidRowState = !(mergedRowState == Row1B.RowState);
                break;

              case DataRowState.Modified:
                InvalidRowState = !((mergedRowState == DataRowState.Modified) || (mergedRowState == DataRowState.Unchanged));

                if(!InvalidRowState)
                  mergedRowState = DataRowState.Modified;
                break;

              case DataRowState.Unchanged:
                InvalidRowState = !((mergedRowState == DataRowState.Modified) || (mergedRowState == DataRowState.Unchanged));
                break;

              default:
                InvalidRowState = true;
                break;
              }

              // On a mismatch an error message is sent and the whole merge ends. MergeTable is not
              // added, so those rows stay only in their original tables.
              if(InvalidRowState)
              {
                Db.SendMessage(
                  string.Format(
                    "Eine Zeile soll mehrfach upgedated werden,{0}der Zustand der Zeilen ist jedoch nicht identisch!{0}Table: {1}, RowKey: {2}, RowStates {3}, {4}",
                    Environment.NewLine,
                    t.TableName,
                    Row1B[t.PrimaryKey[0]],
                    mergedRowState,
                    Row1B.RowState),
                  "DataBaseManager.UpdateDataSet.MergeTablesForUpdate",
                  KitMessageType.Error);

                return;
              }
            }

            bool
              CurMergeRowIsNotSet = true;

            foreach(var c in fInfo)
            {
              var
                curKitField = ResultFieldInfo[c.Key];

              var
                curDestColumn = MergeTable.Columns[curKitField.Ordinal];

              var
                curSrcColumn = t.Columns[c.Value.Ordinal];

              // Only the first field of each row set, the key of its first table, is copied from
              // the original version, and its text is added to the IN list. Row sets with keys 5
              // and 7 put "5" and "7" into WhereFields.
              if(firstField)
              {
                object
                  srcVal = Row1B[curSrcColumn, DataRowVersion.Original];

                CurMergeRow[curDestColumn] = srcVal;
                WhereFields.Add(srcVal.ToString());
              }
              else if((CurMergeRowIsNotSet == false) && (CurMergeRow[curDestColumn] == null))
              {
                CurMergeRow[curDestColumn] = Row1B[curSrcColumn, DataRowVersion.Original];

                curDestColumn.ExtendedProperties.Remove("IsSet");
              }

              firstField = false;
              CurMergeRowIsNotSet = false;
            }
          }

          // The value setter is created once. It captures the loop variable rowId, so each call
          // copies the current values of the row set being built at that moment.
          if(schTemp == null)
          {
            schTemp = new SetCurrentValuesHelper(delegate(DataRow DestinationRow)
            {
              foreach(var RowForSet in RowSetsForMerge[rowId])
              {
                var tSet = RowForSet.TableForUpdate.Table;
                var fSet = ((TableFieldToFieldInfoDictionary)tSet.ExtendedProperties["DbToAlias"]).Values.First()[tSet.TableName];
                foreach(var c in fSet)
                  DestinationRow[MergeTable.Columns[ResultFieldInfo[c.Key].Ordinal]] = RowForSet.Row[tSet.Columns[c.Value.Ordinal]];
              }
            });
          }

          // The merged row holds only original values at this point; the setter supplies the
          // current values where the state needs them.
          CreateRowWithDesiredState(CurMergeRow, mergedRowState, MergeTable, schTemp);
        }

        // The SELECT reads the merged columns from the SQL table, aliased as the merged table's
        // name, for the rows whose key is in the collected list.
        var
          SelectClause = new sqlSELECT(SelectFields);

        var
          WhereClause = new sqlWHERE(new sqlIN(KeyColumn, WhereFields));

        var
          FromClause = new sqlFROM(DbTableName + " AS " + MergeTable.TableName);


        string
          CmdString = new SQLClause(SelectClause, FromClause, WhereClause, null).CreateSQLClause();

        var
          newTableInfo = new TableAliasFieldToFieldInfoDictionary();
        newTableInfo.Add(MergeTableNameStr, ResultFieldInfo);
        ResultTableInfo.Add(DbTableName, newTableInfo);
        // DbToAlias and SELECT are set the same way as on loaded tables, so the update job treats
        // the merged table like any other.
        MergeTable.ExtendedProperties.Add("DbToAlias", ResultTableInfo);

        MergeTable.ExtendedProperties.Add("SELECT", CmdString);

        MergeTables.Add(new TableUpdateInfo(MergeTable, CmdString, MergedRecordUpdateType));
      }
      finally
      {
        // EndLoadData also runs on the early return after an invalid row state.
        MergeTable.EndLoadData();
      }
    }

    #endregion

    #region Helper for Custom Row Creation

    /// <summary>
    /// Adds DestinationRow to the table so that it ends in DesiredState. Added: the current values
    /// are set, then the row is added. Deleted: the row is added and accepted with its original
    /// values, then deleted, so its current values are never set. Any other state: the row is added
    /// and accepted, so its values become the original version, and the current values are set on
    /// top.
    /// </summary>
    private void CreateRowWithDesiredState(DataRow DestinationRow, DataRowState DesiredState, DataTable DestinationTable, SetCurrentValuesHelper SetCurrentVals)
    {
      var
        NeedsModifiedFupForUnchanged = false;

      switch(DesiredState)
      {
      case DataRowState.Added:
        if(SetCurrentVals != null)
          SetCurrentVals(DestinationRow);

        DestinationTable.Rows.Add(DestinationRow);
        return;

      case DataRowState.Deleted:
        DestinationTable.Rows.Add(DestinationRow);
        DestinationRow.AcceptChanges();
        DestinationRow.Delete();
        return;

      case DataRowState.Modified:
        NeedsModifiedFupForUnchanged = true;
        break;
      }

      DestinationTable.Rows.Add(DestinationRow);
      DestinationRow.AcceptChanges();
      if(SetCurrentVals != null)
      {
        SetCurrentVals(DestinationRow);
      }

      // When Modified is wanted but setting the current values left the row Unchanged, it is
      // marked Modified so the update job still writes it. With a debugger attached, execution
      // stops here first.
      if(NeedsModifiedFupForUnchanged && (DestinationRow.RowState == DataRowState.Unchanged))
      {
        if(System.Diagnostics.Debugger.IsAttached)
          System.Diagnostics.Debugger.Break();

        DestinationRow.SetModified();
      }
    }

    #endregion

    #endregion

    /// <summary>
    /// Splits a data-set URL with the URLScan regex into the Path, Target, ID and Query groups. A
    /// URL that does not match throws with the URL in Data, and a missing Query group gives an
    /// empty string.
    /// </summary>
    private string GetDataSetDefinitionFile(string URL, out string Query)
    {
      var
          match = URLScan.Match(URL);

      if(!match.Success)
      {
        Query = null;
        throw new Exception("DatenStrukur Anforderung fehlerhaft!" + Environment.NewLine + URL)
              {
                Data =
                {
                  { "URL", URL }
                }
              };
      }

      Query = (match.Groups["Query"].Success) ? match.Groups["Query"].Value : string.Empty;

      var
          relPath = match.Groups["Path"].Value;
      var
          targetName = match.Groups["Target"].Value;
      var
          modeName = match.Groups["ID"].Value;

      return EnsureConfigFileExists(relPath, targetName, modeName);
    }

    /// <summary>
    /// Relative paths are resolved under the installation base path.
    /// </summary>
    private static string RootedPath(string RelativePath)
    {
      return Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), RelativePath);
    }

    /// <summary>
    /// Ew. Konfiguration anlegen...
    /// </summary>
    private string EnsureConfigFileExists(string RelativePath, string Target, string ID)
    {
      string
        CfgFilePath = RootedPath(RelativePath);

      string
        CfgFileName = DataSetFactoryBase.MakeFileName(CfgFilePath, Target, ID);

      // When the file made from the rooted directory, target and ID does not exist, the simple
      // data-set configuration plugin is opened modally with the connection key and these values.
      // The file is then checked again, and if it is still missing this throws with the file name
      // in Data.
      if(!File.Exists(CfgFileName))
      {
        var
            KnApi = Loader.GetLocalLoader().CreatePluginInstance("KIT.DataSetKonfiguration.Simple", new object[] { ConnectionKey, CfgFilePath, Target, ID }) as IModalUIPlugin;

        if(KnApi != null)
          KnApi.OpenModal();

        if(!File.Exists(CfgFileName))
        {
          throw new Exception(string.Format("Informationen zur DatenStruktur <{1}> konnten nicht gefunden werden!",
                                             Environment.NewLine,
                                             Path.GetFileName(CfgFileName)))
                {
                  Data =
                  {
                    { "DataSetConfig", CfgFileName }
                  }
                };
        }
      }
      return CfgFileName;
    }

    /// <summary>
    /// Each call builds a new factory and loads the configuration into it; nothing is cached.
    /// </summary>
    private DataSetFactory GetDataSetFactory(string configName, IDbAccessHelpers Db)
    {
      var
          ds = new DataSetFactory(Db);

      ds.ConfigSet(configName);
      return ds;
    }

    /// <summary>
    /// Query receives the query part of the URL, or an empty string when there is none.
    /// </summary>
    private DataSetFactory GetDataSetFactory(string URL, IDbAccessHelpers Db, out string Query)
    {
      var
          queryDefinitionFile = GetDataSetDefinitionFile(URL, out Query);
      if(queryDefinitionFile == null)
        return null;

      return GetDataSetFactory(queryDefinitionFile, Db);
    }

    /// <summary>
    /// Takes the URL-decoded mainCondition parameter of the query as raw condition text. For
    /// example, mainCondition=Id%3D5 gives Id=5.
    /// </summary>
    private sqlWHERE GetWhereFromQuery(string Query)
    {
      var
          queryParms = HttpUtility.ParseQueryString(Query);
      var
          whereClauseStr = queryParms["mainCondition"];

      return new sqlWHERE(new sqlConditionString(whereClauseStr));
    }

    /// <summary>
    /// The out value named DataSetConfig receives the URL's query part, not a file. The factory is
    /// made without an access helper and is asked for loader infos with GetAllChoices set.
    /// </summary>
    protected override DataSetInfos GetDataSetInfos(string URL, SORT Sorting, GetDataSetMode Mode, DbCallbackMessage[] CallbackHandler)
    {
      string
        DataSetConfig;

      var
        DataSet = GetDataSetFactory(URL, null, out DataSetConfig);

      if(DataSet == null)
        throw new Exception("Datenstruktur konnte nicht erzeugt werden!")
              {
                Data =
                {
                  { "URL", URL }
                }
              };

      return DataSet.GetDataSetLoaderInfos(Sorting, true, Mode);
    }

    #region IDataBaseManager Members

    /// <summary>
    /// Handlers are added and removed without a lock. The new delegate is built from the value
    /// read, and CompareExchange stores it only if the field still holds that value. Otherwise the
    /// loop retries with the value another thread wrote, so no concurrent change is lost.
    /// </summary>
    public static event ExecutedQueryEventHandler ExecutedQuery
    {
      add
      {
        ExecutedQueryEventHandler
          prevHandler = executedQuery;
        ExecutedQueryEventHandler
          expectedHandler;

        do
        {
          expectedHandler = prevHandler;

          var
            newHandler =
            (ExecutedQueryEventHandler)Delegate.Combine(expectedHandler, value);

          prevHandler = Interlocked.CompareExchange(ref executedQuery, newHandler, expectedHandler);

        } while(prevHandler != expectedHandler);
      }
      remove
      {
        ExecutedQueryEventHandler
          prevHandler = executedQuery;
        ExecutedQueryEventHandler
          expectedHandler;

        do
        {
          expectedHandler = prevHandler;

          var
            newHandler =
            (ExecutedQueryEventHandler)Delegate.Remove(expectedHandler, value);

          prevHandler = Interlocked.CompareExchange(ref executedQuery, newHandler, expectedHandler);

        } while(prevHandler != expectedHandler);
      }
    }
    #endregion
  }
}
