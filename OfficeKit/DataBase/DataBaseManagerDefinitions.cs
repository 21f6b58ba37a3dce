/*
 * Holds the nested types that DataBaseManager uses to load and refresh data. DataSetFactory turns
 * its TableDefinitions into a chain of TableHelper nodes whose head is the main table, and links
 * them into a parent and child tree. Fill loads the main table inside a transaction, then
 * FillChild loads each child once all of its parents are loaded, and every child gets the main
 * condition's SQL text and parameters. GetDataSetLoaderInfos builds the same tree without a
 * database or dataset and returns table and relation descriptions plus a count template. Trees
 * passed in by ref are reused, and each node gets a fresh empty table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using SimmoTech.Utils.Data;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace IxvoTia.OfficeKit.DataBase
{
  public sealed partial class DataBaseManager
  {
    #region Refresh Typen
    /// <summary>
    /// Table name mapped to primary key, mapped to the rows waiting for refresh under that key.
    /// </summary>
    protected sealed class RowsForRefreshDictionary : Dictionary<string, Dictionary<PrimaryKey, List<DataRow>>>
    {
      /// <summary>
      /// Merges in place: for a known table, rows under an existing key are appended and a new key
      /// takes the incoming list object. An unknown table takes the incoming inner dictionary
      /// object. Example: this holds T→{k1:[a]} and the incoming one holds T→{k1:[b], k2:[c]},
      /// which gives T→{k1:[a,b], k2:[c]}. Inner collections are stored by reference, so later
      /// changes to them show up in both dictionaries.
      /// </summary>
      internal void AddMerge(RowsForRefreshDictionary XtraRefreshes)
      {
        Dictionary<PrimaryKey, List<DataRow>> TableRows;
        List<DataRow> Rows;
        foreach (KeyValuePair<string, Dictionary<PrimaryKey, List<DataRow>>> TableRowsPair in XtraRefreshes)
          if (this.TryGetValue(TableRowsPair.Key, out TableRows))
          {
            foreach (KeyValuePair<PrimaryKey, List<DataRow>> RowsPair in TableRowsPair.Value)
              if (TableRows.TryGetValue(RowsPair.Key, out Rows))
                Rows.AddRange(RowsPair.Value);
              else
                TableRows[RowsPair.Key] = RowsPair.Value;
          }
          else
            this[TableRowsPair.Key] = TableRowsPair.Value;
      }
    }
    #endregion // Refresh Typen

    #region Updating
    #region UpdatingInternal Typen
    /// <summary>
    /// DataTable whose rows are UpdateDataRow instances. GetRowType reports that row type, and
    /// NewRowFromBuilder builds it.
    /// </summary>
    internal sealed class UpdateDataTable : DataTable
    {

      public UpdateDataTable() : base() { }
      public UpdateDataTable(string tableName) : base(tableName) { }
      public UpdateDataTable(string tableName, string tableNamespace) : base(tableName, tableNamespace) { }
      /// <summary>
      /// Constructor for the DataTable serialization pattern.
      /// </summary>
      public UpdateDataTable(SerializationInfo info, StreamingContext context) : base(info, context) { }
      protected override Type GetRowType()
      {
        return typeof(UpdateDataRow);
      }

      protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
      {
        return new UpdateDataRow(builder);
      }
    }
    internal sealed class UpdateDataRow : DataRow
    {
      /// <summary>
      /// Chooses where JoinMainTable_DataRowState reads and writes: in a private field when true,
      /// or in the row's own RowState when false.
      /// </summary>
      internal bool FromJoinedTable = false;
      private DataRowState _JoinMainTable_DataRowState = DataRowState.Unchanged;

      public UpdateDataRow(DataRowBuilder builder) : base(builder) { }

      /// <summary>
      /// For ordinary rows the getter returns RowState and the setter does nothing. Only rows
      /// marked FromJoinedTable keep a separate stored state, which starts as Unchanged.
      /// </summary>
      internal DataRowState JoinMainTable_DataRowState
      { 
        get
        {
          return this.FromJoinedTable? _JoinMainTable_DataRowState : this.RowState;
        }
        set
        {
          if (this.FromJoinedTable)
            _JoinMainTable_DataRowState = value;
        }
      }
    }
    #endregion // UpdatingInternal Typen
    #endregion // Updating

    #region Filling
    
    #region FillingInternal Typen
    /// <summary>
    /// First level of a three-level lookup: table, then alias, then field name, ending in a
    /// KitField.
    /// </summary>
    protected sealed class TableFieldToFieldInfoDictionary : Dictionary<string, TableAliasFieldToFieldInfoDictionary>
    {
      public override string ToString()
      {
        return null;
      }
    }
    protected sealed class TableAliasFieldToFieldInfoDictionary : Dictionary<string, FieldToFieldInfoDictionary>
    {
      public override string ToString()
      {
        return null;
      }
    }
    protected sealed class FieldToFieldInfoDictionary : Dictionary<string, KitField>
    {
      public override string ToString()
      {
        return null;
      }
    }
    /// <summary>
    /// Column information for one field: its alias, its ordinal in the result set (-1 until
    /// selected), and, for a child join key, the partner field it joins to.
    /// </summary>
    protected sealed class KitField
    {
      private string alias = string.Empty;
      private int ordinal = -1;

      private string joincondition = string.Empty;
      private string joinconditionalias = string.Empty;
      private string joinfieldname = string.Empty;
      private KitField joinfield;

      /// <summary>
      /// A field counts as selected once it has been given a non-negative ordinal.
      /// </summary>
      internal bool IsSelected { get { return this.ordinal >= 0; } }
      internal bool IsChildJoinKey { get { return this.joinfield != null; } }
      /// <summary>
      /// True only for a child join key where both this field and its partner are selected, so both
      /// join values can be read from the result.
      /// </summary>
      internal bool IsJoinInfoAvailable
      {
        get
        {
          if (!this.IsChildJoinKey)
            return false;
          return this.IsSelected && this.joinfield.IsSelected;
        }
      }
      /// <summary>
      /// Weaker than IsJoinInfoAvailable: one selected side is enough.
      /// </summary>
      internal bool CanJoinBeVerified
      {
        get
        {
          if (!this.IsChildJoinKey)
            return false;
          return this.IsSelected || this.joinfield.IsSelected;
        }
      }
      public string Alias
      {
        get { return this.alias; }
        set { this.alias = value; }
      }
      public int Ordinal
      {
        get { return this.ordinal; }
        set { this.ordinal = value; }
      }
      public string JoinCondition
      {
        get { return this.joincondition; }
        set { this.joincondition = value; }
      }
      public string JoinConditionAlias
      {
        get { return this.joinconditionalias; }
        set { this.joinconditionalias = value; }
      }
      /// <summary>
      /// Reads and writes the partner field's ordinal, not this field's. JoinFieldInfo must be set
      /// first, or the access throws a NullReferenceException.
      /// </summary>
      public int Joinfield
      {
        get { return this.joinfield.ordinal; }
        set { this.joinfield.ordinal = value; }
      }
      public string JoinfieldName
      {
        get { return this.joinfieldname; }
        set { this.joinfieldname = value; }
      }
      public KitField JoinFieldInfo
      {
        get { return joinfield; }
        set { joinfield = value; }
      }
    }
    #endregion

    #region Filling Im-/Export

    #region ClientSpecificJobs
    private class ClientSpecificJob
    {
      /// <summary>
      /// Database access for derived job classes, given once at construction.
      /// </summary>
      protected IDbAccessHelpers Db;
      internal ClientSpecificJob(IDbAccessHelpers Db)
      {
        this.Db = Db;
      }
    }
    #endregion // ClientSpecificJobs

    #region DataSetFactory
    [Serializable]
    protected sealed partial class DataSetFactory : DataBaseManagerBase.DataSetFactoryBase, IMementoOwner
    {
      #region Attribute
      /// <summary>
      /// Used by GetDataSet and RefreshDataSet when they build a new tree. GetDataSetLoaderInfos
      /// builds its trees without it.
      /// </summary>
      internal IDbAccessHelpers Db;
      #endregion

      #region Konstruktor
      public DataSetFactory(IDbAccessHelpers Db)
      {
        this.Db = Db;
      }
      #endregion

      #region GetDataSet
      /// <summary>
      /// The ref variable is local, so a new tree is built for this call and then dropped.
      /// </summary>
      public override DataSet GetDataSet(SqlConditionObject<bool> MainTableCondition, SORT Sorting, bool allChoices)
      {
        IRefreshTableHelper NullForFirstUnusedRefreshTableHelper = null;
        return GetDataSet(ref NullForFirstUnusedRefreshTableHelper, MainTableCondition, Sorting, allChoices);
      }
      /// <summary>
      /// A null first makes this build a new tree bound to Db and the new dataset, and hands it
      /// back through first for reuse. Otherwise each node gets a fresh empty table pointed at the
      /// new dataset and is marked not loaded, so one tree can fill several datasets. A reused tree
      /// keeps the Db its nodes were built with.
      /// </summary>
      public DataSet GetDataSet(ref IRefreshTableHelper first, SqlConditionObject<bool> Condition, SORT Sorting, bool allChoices)
      {
        FastSerializableDataSet myDataSet = new FastSerializableDataSet();
        bool BuildNewTree = first == null;
        if (BuildNewTree)
          first = (IRefreshTableHelper)BuildFillTree(Db, myDataSet, allChoices, Tables);
        else
        {
          // Walks every node of the existing tree, main table included.
          foreach (TableHelper TH in (System.Collections.IEnumerable)first)
          {
            SetEmptyTable(TH, myDataSet);
            TH.isLoaded = false;
          }
        }

        ((TableHelper)first).Db.OpenTransaction();
        try
        {
          Fill((TableHelper)first, Condition, Sorting);
        }
        finally
        {
          ((TableHelper)first).Db.CloseTransaction(true);
        }

        return myDataSet;
      }
      #endregion // GetDataSet

      #region GetDataSetLoaderInfos
      /// <summary>
      /// Without a caller condition, the result's MainCondition is just the main table's
      /// WhereRestriction.
      /// </summary>
      public DataSetInfos GetDataSetLoaderInfos(SORT Sorting, bool allChoices, GetDataSetMode Mode)
      {
        IRefreshTableHelper NullForFirstUnusedRefreshTableHelper = null;
        return GetDataSetLoaderInfos(ref NullForFirstUnusedRefreshTableHelper, Sorting, allChoices, Mode);
      }
      /// <summary>
      /// If the main table's restriction is null or TRUE, the caller's condition replaces it,
      /// unless the caller's condition is also null or TRUE. Otherwise both are joined with the
      /// caller's first: restriction A and caller condition B give AND(B, A).
      /// </summary>
      public DataSetInfos GetDataSetLoaderInfos(ref IRefreshTableHelper first, SqlConditionObject<bool> MainTableCondition, SORT Sorting, bool allChoices, GetDataSetMode Mode)
      {
        DataSetInfos XDSI = this.GetDataSetLoaderInfos(ref first, Sorting, allChoices, Mode);
        if (SqlConditionObject<bool>.IsNullOrTRUE(XDSI.MainCondition))
        {
          if (!SqlConditionObject<bool>.IsNullOrTRUE(MainTableCondition))
            XDSI.MainCondition = MainTableCondition;
        }
        else
          if (!SqlConditionObject<bool>.IsNullOrTRUE(MainTableCondition))
            XDSI.MainCondition = new AND(MainTableCondition, XDSI.MainCondition);
        return XDSI;
      }
      /// <summary>
      /// The tree is built or reset with no Db and no dataset, because only descriptions are
      /// gathered and no rows are read.
      /// </summary>
      public DataSetInfos GetDataSetLoaderInfos(ref IRefreshTableHelper first, SORT Sorting, bool allChoices, GetDataSetMode Mode)
      {
        bool BuildNewTree = first == null;
        if (BuildNewTree)
          first = (IRefreshTableHelper)BuildFillTree(null, null, allChoices, Tables);
        else
        {
          foreach (TableHelper TH in (System.Collections.IEnumerable)first)
          {
            SetEmptyTable(TH, null);
            TH.isLoaded = false;
          }
        }
        List<DataSetTableInfo> TableInfos = new List<DataSetTableInfo>();
        List<DataSetRelationInfo> RelationInfos = new List<DataSetRelationInfo>();
        // The as-cast gives null for a restriction that is not boolean, and the result's
        // MainCondition is then null.
        SqlConditionObject<bool> BasicWhere = ((TableHelper)first).Definition.WhereRestriction as SqlConditionObject<bool>;
        DataSetInfos DataSetLoaderInfos = null;
        // Only the paging and TopN branches set Mode on the result. The Normal branch, which also
        // takes unknown values, does not assign it.
        switch (Mode)
        {
          case GetDataSetMode.RecordsPaging:
            ProvideTableInfoPaging((TableHelper)first, TableInfos, RelationInfos, Sorting);
            DataSetLoaderInfos = new DataSetInfos(TableInfos.ToArray(), RelationInfos.ToArray());
            DataSetLoaderInfos.GetCountCommand = GetCountCommand((TableHelper)first);
            DataSetLoaderInfos.Mode = Mode;
            break;
          case GetDataSetMode.RecordsTopN:
            ProvideTableInfoTopN((TableHelper)first, TableInfos, RelationInfos, Sorting);
            DataSetLoaderInfos = new DataSetInfos(TableInfos.ToArray(), RelationInfos.ToArray());
            DataSetLoaderInfos.GetCountCommand = GetCountCommand((TableHelper)first);
            DataSetLoaderInfos.Mode = Mode;
            break;
          case GetDataSetMode.Normal:
          default:
            ProvideTableInfo((TableHelper)first, TableInfos, RelationInfos, Sorting);
            DataSetLoaderInfos = new DataSetInfos(TableInfos.ToArray(), RelationInfos.ToArray());
            DataSetLoaderInfos.GetCountCommand = GetCountCommand((TableHelper)first);
            break;
        }
        DataSetLoaderInfos.MainCondition = BasicWhere;
        return DataSetLoaderInfos;
      }
      /// <summary>
      /// Produces a template with {0} left as a format item, for example "SELECT COUNT(*) FROM
      /// Orders WHERE {0}". It must be filled with a condition before it is run.
      /// </summary>
      private string GetCountCommand(TableHelper TH)
      {
        StringBuilder SB = new StringBuilder();
        SB.Append("SELECT COUNT(*) FROM ").Append(TH.GetFROMClause()).Append(" WHERE ").Append("{0}");
        return SB.ToString();
      }
      #endregion // GetDataSetLoaderInfos

      #region RefreshDataSet
      /// <summary>
      /// Works like GetDataSet, but every node is marked isRefresh, and RS supplies the requested
      /// keys for each node before Refresh runs. A new tree is built with allChoices true.
      /// </summary>
      public DataSet RefreshDataSet(ref IRefreshTableHelper first, RefreshService RS)
      {
        FastSerializableDataSet myDataSet = new FastSerializableDataSet();
        bool BuildNewTree = first == null;
        if (BuildNewTree)
          first = (IRefreshTableHelper)BuildFillTree(this.Db, myDataSet, true, Tables);

        foreach (TableHelper TH in (System.Collections.IEnumerable)first)
        {
          // Only a reused tree needs resetting, because a new tree already has fresh tables in
          // myDataSet.
          if (!BuildNewTree)
          {
            SetEmptyTable(TH, myDataSet);
            TH.isLoaded = false;
          }
          TH.isRefresh = true;
          RS.SetRequestedKeysForRefresh(TH);
        }

        Refresh((TableHelper)first, RS);
        return myDataSet;
      }
      #endregion // RefreshDataSet

      #region DataSetHelpers
      /// <summary>
      /// Gives the node a new empty DataTable named by the alias, or by the table name if there is
      /// no alias. The table is tagged with type info, the SELECT text and the concurrency mode as
      /// an integer string. The previous table's field map is carried over if present. The target
      /// dataset may be null, and the table is only added to it later by the fill. The returned
      /// name is BuildFillTree's lookup key.
      /// </summary>
      private static string SetEmptyTable(TableHelper TableHelperTreeNode, DataSet TargetDataSet)
      {
        TableDefinition TD = TableHelperTreeNode.Definition;
        string TableNameAlias = TD.TableNameAlias == null ? TD.TableName : TD.TableNameAlias;
        DataTable myDT = new DataTable(TableNameAlias);
        DataBaseManager.AddTableTypeInfo(TD.TableName, myDT);
        myDT.ExtendedProperties.Add("SELECT", TD.SelectCommand);
        if (TableHelperTreeNode.Table != null)
        {
          TableFieldToFieldInfoDictionary FTFID;
          if ((FTFID = TableHelperTreeNode.Table.ExtendedProperties[ExProp_DbToAlias] as TableFieldToFieldInfoDictionary) != null)
            myDT.ExtendedProperties.Add(ExProp_DbToAlias, FTFID);
        }
        myDT.ExtendedProperties.Add(ExProp_Concurrency, ((int)TD.ConcurrencyHandling).ToString());
        TableHelperTreeNode.Table = myDT;
        TableHelperTreeNode.DataSet = TargetDataSet;
        return TableNameAlias;
      }
      /// <summary>
      /// Erzeugt anhand der TableDefinitions eine DataTable/ DataSet Relations baumartige Struktur (TreeNode). 
      /// Zusätzlich zu jeder DataTable wird ein TableHelper erzeugt (Helperklasse zum Füllen der Tabelle.
      /// Die Knoten der TableHelper lassen sich auch auf eigene DataSets anwenden, sodaß die gesamte Struktur
      /// von mehreren Benutzern genutzt werden kann.
      /// </summary>
      /// <param name="Tables">Liste von TableDefinitions, die die Fillparameter der Tabellen enthalten, auf
      /// deren Basis die DataTables erzeugt werden.</param>
      /// <param name="myDataSet">Das Ziel-DataSet der DataTables</param>
      internal static TreeNode BuildFillTree(IDbAccessHelpers Db, DataSet myDataSet, bool allChoices, List<TableDefinition> Tables)
      {
        // erst alle TableHelper in der richtigen Reihenfolge anlegen.
        Dictionary<string, TableHelper> TableNameToTableHelper = new Dictionary<string,TableHelper>();
        // The loop runs backwards and each helper is linked in front of the previous one, so the
        // Next chain follows list order with Tables[0] at its head as the main table. An empty
        // list leaves myPreTableHelper null, and setting isMainTable then throws.
        TableHelper myTableHelper, myPreTableHelper = null;

        for (int i = Tables.Count - 1 ; i > -1 ; i--)
        {
          TableDefinition TD = Tables[i];
          myTableHelper = new TableHelper();
          myTableHelper.Definition = TD;
          string TableNameAlias = SetEmptyTable(myTableHelper, myDataSet);
          myTableHelper.Db = Db;
          myTableHelper.Next = myPreTableHelper;
          myPreTableHelper = myTableHelper;
          // The key is the alias, or the table name, so RelationChildTableNames must use the same
          // names. A repeated name makes Add throw an ArgumentException.
          TableNameToTableHelper.Add(TableNameAlias, myTableHelper);
        }
        // und dann als TreeNode umkehren.
        myPreTableHelper.isMainTable = true;
        // Second pass: the relation arrays of each definition are parallel and indexed by i.
        for (TableHelper CurrTableHelper = myPreTableHelper; CurrTableHelper != null; CurrTableHelper = CurrTableHelper.Next)
        {
          DataTable CurrDataTable = CurrTableHelper.Table;
          TableDefinition CurrSubTableDefinition = CurrTableHelper.Definition;
          // Beziehungen erneut aufbauen!
          for (int i = 0; i < CurrSubTableDefinition.ChildRelationNames.Length; i++)
          {
            string ParentColumnName = CurrSubTableDefinition.MyKeys[i];
            int ParentColumnOrdinal = CurrSubTableDefinition.MyKeyOrdinals[i];
            TableHelper ChildTableHelper = TableNameToTableHelper[CurrSubTableDefinition.RelationChildTableNames[i]];
            // Every relation type except privateDetail is marked as needing a reversed relation.
            bool NeedsReversedRelation = CurrSubTableDefinition.RelationType[i] != TableDefinition.RelationTypes.privateDetail;
            DataTable ChildDataTable = ChildTableHelper.Table;
            string ChildColumnName = CurrSubTableDefinition.MyChildrensKeys[i];
            int ChildColumnOrdinal = CurrSubTableDefinition.MyChildrenKeysOrdinals[i];
            string RelationName = CurrSubTableDefinition.ChildRelationNames[i];
            // The tables have no columns before they are filled, so only the tree is linked here;
            // the child's TableHelper.CreateRelations adds the DataRelation after its fill (a
            // sharedDetail or Choice one from the child to this table, a privateDetail one from this table to the child).
            CreateTreeConnection NewCreateTreeConnection = delegate()
            {
                // The delegate is invoked right away. Each call appends one entry to each of the
                // child's parallel lists, so entry n across Parents, ParentRelationNames,
                // NeedsReversedRelation and the key lists describes the same relation and the
                // lists must stay in step.
                CurrTableHelper.Children.Add(ChildTableHelper);
                ChildTableHelper.Parents.Add(CurrTableHelper);
                ChildTableHelper.ParentRelationNames.Add(RelationName);
                ChildTableHelper.RelationParentTables.Add(CurrTableHelper);
                ChildTableHelper.NeedsReversedRelation.Add(NeedsReversedRelation);
                ChildTableHelper.MyParentsKeys.Add(ParentColumnName);
                ChildTableHelper.MyParentKeysOrdinal.Add(ParentColumnOrdinal);
                ChildTableHelper.MyKeys.Add(ChildColumnName);
                ChildTableHelper.MyKeysOrdinal.Add(ChildColumnOrdinal);
            };
            // The cycle check runs only when the child already has a parent.
            if (ChildTableHelper.Parents.Count > 0)
            {
              // This asks whether the child helper is an ancestor of the current table, to detect a cycle
              // before another parent is linked.
              if (ChildTableHelper.IsAncestorOf(CurrTableHelper))
                throw new Exception("Recursive DataSet Relations!");
              // isChoice is set only when allChoices is true. Otherwise a Choice child is linked
              // and loaded like any other child.
              if (CurrSubTableDefinition.RelationType[i] == TableDefinition.RelationTypes.Choice)
              {
                if (allChoices)
                  ChildTableHelper.isChoice = true;
              }
              NewCreateTreeConnection();
            }
            else
            {
              if (CurrSubTableDefinition.RelationType[i] == TableDefinition.RelationTypes.Choice)
              {
                if (allChoices)
                  ChildTableHelper.isChoice = true;
              }
              NewCreateTreeConnection();
            }
          }
        }
        // The head of the chain, Tables[0], is the main table and the tree's root.
        return myPreTableHelper;
      }
      /// <summary>
      /// Builds the tree from this factory's own TableDefinitions.
      /// </summary>
      internal DataBaseManager.DataSetFactory.TreeNode BuildFillTree(IDbAccessHelpers Db, DataSet DataSetToBeFilled, bool allChoices)
      {
        return BuildFillTree(Db, DataSetToBeFilled, allChoices, this.Tables);
      }
      #endregion // DataSetHelpers

      #region DataSetFiller
      /// <summary>
      /// The row limit reaches the select through TH.RowsPerPage, which Fill's select building
      /// reads.
      /// </summary>
      private static void FillTopN(TableHelper TH, SqlConditionObject<bool> MainCondition, SORT Sorting, int RowCount)
      {
        TH.RowsPerPage = RowCount;
        Fill(TH, MainCondition, Sorting);
      }
      /// <summary>
      /// Counts the rows matching MainCondition, ANDed with the table's WhereRestriction when one
      /// is set, and sets PageOffset = RowCount − RowsPerPage × Page. Example: 45 rows at 20 per
      /// page with page 2 give offset 5. Page 3 gives −15, so it throws and reports Ceiling(45/20)
      /// = 3 pages.
      /// </summary>
      private static void FillPaging(TableHelper TH, SqlConditionObject<bool> MainCondition, SORT Sorting, int RowsPerPage, int Page)
      {
        TH.usePaging = false;
        List<object> Params = new List<object>();
        string s = SqlConditionObject<bool>.IsNullOrTRUE(TH.Definition.WhereRestriction)
          ? new StringBuilder().Append("SELECT COUNT(*) FROM ").Append(TH.GetFROMClause()).Append(" WHERE ").Append(CreateMainCondition(TH.Db.GetDbType(), MainCondition, Params)).ToString()
          : new StringBuilder().Append("SELECT COUNT(*) FROM ").Append(TH.GetFROMClause()).Append(" WHERE ").Append(CreateMainCondition(TH.Db.GetDbType(), new AND(MainCondition, (SqlConditionObject<bool>)TH.Definition.WhereRestriction), Params)).ToString();
        // Unboxing with (int) needs the scalar to be a boxed int; another numeric type such as
        // long throws an InvalidCastException.
        int RowCount = (int)TH.Db.ExecuteScalarExt(s, Params.ToArray());
        if ((TH.PageOffset = RowCount - RowsPerPage * Page) < 0)
          throw new Exception(
            string.Format("Seite {1} existiert nicht! Es gibt nur {2} Seiten!",
            Environment.NewLine, Page, Math.Ceiling(((double)RowCount) / ((double)RowsPerPage))));
        TH.RowsPerPage = RowsPerPage;
        Fill(TH, MainCondition, Sorting);
      }
      /// <summary>
      /// Merges the main condition with the table's WhereRestriction the same way
      /// GetDataSetLoaderInfos does. It renders the result once to SQL text and a parameter list,
      /// loads the main table, and passes that text and those parameters to every child.
      /// </summary>
      private static void Fill(TableHelper TH, SqlConditionObject<bool> MainCondition, SORT Sorting)
      {
        // A null Sorting becomes an empty SORT, so later code can read TH.Sorting without a null
        // check.
        TH.Sorting = Sorting == null ? new SORT() : Sorting;
        List<object> Params = new List<object>();

        if (SqlConditionObject<bool>.IsNullOrTRUE(MainCondition))
        {
          if (!SqlConditionObject<bool>.IsNullOrTRUE(TH.Definition.WhereRestriction))
            MainCondition = (SqlConditionObject<bool>)TH.Definition.WhereRestriction;
        }
        else
          if (!SqlConditionObject<bool>.IsNullOrTRUE(TH.Definition.WhereRestriction))
            MainCondition = new AND(MainCondition, (SqlConditionObject<bool>)TH.Definition.WhereRestriction);

        string CMC = CreateMainCondition(TH.Db.GetDbType(), MainCondition, Params);
        object[] Prms = Params.ToArray();

        // AddWithKey brings primary key information into the new table's schema along with the
        // columns.
        TH.Db.FillTable(TH.Table, TH.CreateMainTableSelect(CMC), MissingSchemaAction.AddWithKey, Prms);

        // The table joins the dataset only after it is filled. TH.DataSet must not be null, so
        // trees built by GetDataSetLoaderInfos cannot be filled.
        TH.DataSet.Tables.Add(TH.Table);
        TH.isLoaded = true;

        foreach (TableHelper Child in TH.Children)
          FillChild(Child, CMC, Prms);
      }
      /// <summary>
      /// Skips a loaded table. If any parent is not loaded yet, that parent is loaded first and
      /// this call returns. The child is loaded later, when that parent's loop over its Children
      /// reaches it again, so a child with several parents is loaded only after all of them.
      /// </summary>
      private static void FillChild(TableHelper TH, string MainTableCondition, object[] Params)
      {
        if (TH.isLoaded)
          return;
        foreach (TableHelper Parent in TH.Parents)
          if (!Parent.isLoaded)
          {
            FillChild(Parent, MainTableCondition, Params);
            return;
          }
        DataSet XtraDataSet = TH.DataSet;
        TableDefinition XtraTableDefinition = TH.Definition;
        StringBuilder SB = new StringBuilder();
        SB.Append(XtraTableDefinition.SelectCommand);
        string SubSelectCommand, SubSelectConditions, CompoundSelect;
        // With a sub-select, the SELECT plus WHERE text is used as a format string: {0} takes this
        // table's rendered WhereRestriction and {1} takes the main table's condition text. Any
        // literal brace in SelectCommand must therefore be doubled.
        if (TH.GetSubSelect(out SubSelectCommand, out SubSelectConditions))
        {
          SB.Append(" WHERE ").Append(SubSelectConditions);
          CompoundSelect = string.Format(SB.ToString(),
            CreateMainCondition(TH.Db.GetDbType(), (SqlConditionObject<bool>)TH.Definition.WhereRestriction, null),
            MainTableCondition);
        }
        else
        {
          // Without a sub-select, the restriction is added only if it is not null or FALSE and
          // SubSelectConditions has text.
          if (!SqlConditionObject<bool>.IsNullOrFALSE(TH.Definition.WhereRestriction) && !string.IsNullOrEmpty(SubSelectConditions))
          {
            SB.Append(" WHERE ");
            DbAccessHelpers.RenderSqlCondition(TH.Db.GetDbType(), SB, (SqlConditionObject<bool>)TH.Definition.WhereRestriction, null);
          }
          CompoundSelect = SB.ToString();
        }
        // The parameters are the main condition's, the same array for every child, matching the
        // main condition text placed into the sub-select.
        TH.Db.FillTable(TH.Table, CompoundSelect, MissingSchemaAction.AddWithKey, Params);
        XtraDataSet.Tables.Add(TH.Table);
        // This runs after the table is in the dataset and filled. The parent check above ensures
        // every parent table is filled too.
        TH.CreateRelations();
        TH.isLoaded = true;
        // Each child repeats the parent check, so the recursion follows relations down the tree
        // and not the Next chain's order.
        foreach (TableHelper Child in TH.Children)
          FillChild(Child, MainTableCondition, Params);
      }
      #endregion // DataSetFiller
    }
    #endregion // DataSetFactory
    #endregion // FillingIm-/Export
    #endregion // Filling
  }
}
