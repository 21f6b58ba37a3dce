/*
 * Models a set of database tables as a graph of helpers and turns it into either load descriptors
 * or a direct refresh fill of a DataSet. Each TableHelper holds one DataTable, its definition and
 * parallel lists that describe each relation to a parent helper. A helper builds its SQL from
 * nested "IN (SELECT …)" conditions, so a child table only selects rows whose keys appear in its
 * parents' results. The main table's condition can add TOP-N or paging subqueries. Walks down the
 * graph are parent-first and guarded by isLoaded: a helper whose parent is still pending hands
 * control to that parent and returns. The refresh path reads parent rows already filled and
 * restricts each child by their key values.
 */
namespace IxvoTia.OfficeKit.DataBase
{
    using System;
    using System.Text;
    using System.Threading;
    using System.Diagnostics;
    using System.Collections;
    using System.Collections.Generic;
    using System.Security;
    using System.Security.Permissions;
    using System.Data;
    using System.Data.SqlClient;

    using IxvoTia.OfficeKit;
    using IxvoTia.OfficeKit.Data;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.OfficeKit.LifetimeServices;

    using IxvoTia.OfficeKit.Plugin.Communication;
    using IxvoTia.OfficeKit.Data.Conditions;
    using IxvoTia.OfficeKit.Data.Conditions.Objects;
    using IxvoTia.OfficeKit.Data.Conditions.Compare;
    using IxvoTia.OfficeKit.Data.Conditions.Logic;
    using IxvoTia.OfficeKit.RemoteLoader;
    using IxvoTia.OfficeKit.RemoteLoader.Plugin_Interfaces_and_Attributes;

    using SORT = IxvoTia.OfficeKit.Data.Conditions.Sorting.SORT;
    using DataSetTableInfo = IxvoTia.OfficeKit.Plugin.DbManager.DataSetTableInfo;
    using DataSetRelationInfo = IxvoTia.OfficeKit.Plugin.DbManager.DataSetRelationInfo;
    using OKConstraintException = IxvoTia.OfficeKit.Plugin.DbManager.OKConstraintException;

    public sealed partial class DataBaseManager : DataBaseManagerBase
    {
        #region DataSetFactory
			
        protected sealed partial class DataSetFactory : DataSetFactoryBase
        {
            #region TreeStuff
            /// <summary>
            /// Graph node that may have several parents and several children. Nothing here keeps
            /// the two lists in step. Whoever links nodes must add both directions if the upward
            /// and downward walks below are both to reach them.
            /// </summary>
            internal class TreeNode
            {
                #region TreeNodeCollection

                /// <summary>
                /// Collection&lt;T&gt; with no extra checks, so duplicate and null entries are
                /// accepted.
                /// </summary>
                public sealed class TreeNodeCollection : System.Collections.ObjectModel.Collection<DataBaseManager.DataSetFactory.TreeNode>
                {
                    public TreeNodeCollection()
                        : base()
                    { }
                }

                #endregion

                /// <summary>
                /// Returns true unless Node turns up among its own ancestors, that is, unless
                /// climbing through Parents from Node leads back to Node.
                /// </summary>
                public static bool isNotInCircularConnection(TreeNode Node)
                {
                    return !Node.IsAncestorOf(Node);
                }

                /// <summary>
                /// Depth-first over Node's parents, each parent checked directly and then climbed
                /// recursively. Example: C has parent B and B has parent A. A.IsAncestorOf(C) sees
                /// B ≠ A, recurses into A.IsAncestorOf(B), finds A there and returns true. A node
                /// with no parents gives false.
                /// </summary>
                public bool IsAncestorOf(TreeNode Node)
                {
                    // Every parent is examined, each one followed up through its own ancestors.
                    foreach (TreeNode AncestorNode in Node.Parents)
                    {
                        if (AncestorNode == this)
                        {
                            return true;
                        }
                        if (this.IsAncestorOf(AncestorNode))
                        {
                            return true;
                        }
                    }
                    return false;
                }

                public TreeNodeCollection Parents;
                public TreeNodeCollection Children;

                public TreeNode()
                {
                    Parents = new TreeNodeCollection();
                    Children = new TreeNodeCollection();
                }
            }


            /// <summary>
            /// Per-table state for building or refreshing one DataTable of a DataSet. Its relation
            /// lists are filled elsewhere, and its generated SQL texts are cached in private fields
            /// after the first build.
            /// </summary>
            sealed class TableHelper : TreeNode, IEnumerable, IRefreshTableHelper
            {
                /// <summary>
                /// Walks the flat Next chain that starts at the root found by climbing first
                /// parents. Which node the enumeration was started from does not matter, only which
                /// root it leads to.
                /// </summary>
                sealed class Enumerator : IEnumerator
                {
                    TableHelper Start;
                    TableHelper _Current;

                    public Enumerator(TableHelper Owner)
                    {
                        TreeNode Node = Owner;

                        // Only the first parent is followed up to a root, and enumeration then
                        // runs along the Next chain from there. The cycle check fires when
                        // this walk comes back to a node it has already passed.
                        List<TreeNode> Visited = new List<TreeNode>();
                        while (Node.Parents.Count > 0)
                        {
                            Visited.Add(Node);
                            Node = Node.Parents[0];

                            if (Visited.Contains(Node))
                            {
                                throw new Exception("Zirkulär aufgebauter DataTable-Tree!");
                            }
                        }

                        this._Current = null;
                        // The cast throws InvalidCastException if the root reached is a plain
                        // TreeNode rather than a TableHelper.
                        this.Start = (TableHelper) Node;
                    }

                    public object Current
                    {
                        get
                        {
                            return this._Current;
                        }
                    }

                    /// <summary>
                    /// The first call moves onto Start. Later calls follow Next until it is null.
                    /// After the end, _Current stays on the last helper and every further call
                    /// returns false until Reset.
                    /// </summary>
                    public bool MoveNext()
                    {
                        if (this._Current == null)
                        {
                            this._Current = this.Start;
                            return (this._Current != null);
                        }
                        else if (this._Current.Next != null)
                        {
                            this._Current = this._Current.Next;
                            return true;
                        }
                        return false;
                    }

                    public void Reset()
                    {
                        // Clearing _Current makes the next MoveNext begin again at Start, the root
                        // found in the constructor.
                        this._Current = null;
                    }
                }

                /// <summary>
                /// The lists from here to MyKeysOrdinal are parallel and share index i, one entry
                /// per relation to a parent. CreateRelations and GetSubSelect read them together,
                /// so entries must be added to all of them in the same order.
                /// </summary>
                public List<string> ParentRelationNames = new List<string>();
                public List<TableHelper> RelationParentTables = new List<TableHelper>();
                public List<bool> NeedsReversedRelation = new List<bool>();
                public List<string> MyParentsKeys = new List<string>();
                public List<int> MyParentKeysOrdinal = new List<int>();
                public List<string> MyKeys = new List<string>();
                public List<int> MyKeysOrdinal = new List<int>();
                /// <summary>
                /// Link used only by Enumerator to run from the root across helpers, independent of
                /// the Parents/Children graph.
                /// </summary>
                public TableHelper Next;

                public TableDefinition Definition;
                public bool isChoice;
                /// <summary>
                /// isChoice and isMainTable both make GetSubSelect skip the parent subselects;
                /// isMainTable also switches on the TOP/paging condition.
                /// </summary>
                public bool isMainTable;

                /// <summary>
                /// Used as a set, with each key mapped to itself. Refresh and RefreshChild copy it
                /// as the choice keys, and TypedTableKeysToINClause turns it into an IN list.
                /// </summary>
                public Dictionary<PrimaryKey, PrimaryKey> KeysToValidRows = new Dictionary<PrimaryKey, PrimaryKey>();

                public IDbAccessHelpers Db;
                public DataSet DataSet;
                public DataTable Table;

                /// <summary>
                /// When set, a constraint failure in CreateRelations() is repaired by adding
                /// placeholder parent rows instead of failing at once.
                /// </summary>
                public bool isRefresh;
                /// <summary>
                /// Parent-first guard: a child is processed only after every parent has this set,
                /// and a helper with it set is skipped on later visits.
                /// </summary>
                public bool isLoaded;

                /// <summary>
                /// Caches shared by GetSubSelect and CreateMainTableConditionFormat. Both write
                /// _SubSelectCondition, so whichever runs first on a helper fixes the text the
                /// other returns.
                /// </summary>
                string _SubSelect;
                string _SubSelectCondition;

                /// <summary>
                /// Encodes the mode: both zero means neither, RowsPerPage ≠ 0 with PageOffset 0
                /// means TOP-N, and both ≠ 0 means paging. -1 marks a mode that is on without real
                /// counts.
                /// </summary>
                internal int RowsPerPage;
                internal int PageOffset;

                internal SORT Sorting;

                TableFieldToFieldInfoDictionary _TF2FID;

                /// <summary>
                /// Builds relation descriptors for a loader instead of creating relations. For
                /// relation i, the parent column comes from MyParentKeysOrdinal[i] and the child
                /// column from MyKeysOrdinal[i]. Reversal swaps which table is passed first and
                /// which ordinal goes with it.
                /// </summary>
                internal void CreateRelations(List<DataSetRelationInfo> TableRelationInfos)
                {
                    int CountOfParents = this.ParentRelationNames.Count;

                    for (int i = 0; i < CountOfParents; i++)
                    {
                        DataTable ParentTable = this.RelationParentTables[i].Table;
                        int ParentKeyOrdinal = this.MyParentKeysOrdinal[i];

                        int ChildKeyOrdinal = this.MyKeysOrdinal[i];

                        bool NeedsReversedRelation = this.NeedsReversedRelation[i];

                        DataSetRelationInfo DRI = NeedsReversedRelation ?
                            new DataSetRelationInfo(this.ParentRelationNames[i], this.Table, ParentTable, ChildKeyOrdinal, ParentKeyOrdinal)
                            :
                            new DataSetRelationInfo(this.ParentRelationNames[i], ParentTable, this.Table, ParentKeyOrdinal, ChildKeyOrdinal);
                        TableRelationInfos.Add(DRI);
                    }
                }

                /// <summary>
                /// Creates the relations directly on the loaded tables, so every table in
                /// RelationParentTables must already hold its DataTable with the referenced
                /// columns.
                /// </summary>
                internal void CreateRelations()
                {
                    int CountOfParents = ParentRelationNames.Count;

                    // Trace.WriteIf writes only when the counts differ, and only with error
                    // tracing on. A shorter list still throws ArgumentOutOfRangeException in the
                    // loop below.
                    if(Loader.PublicTrace.TraceError)
                    {
                        Trace.WriteIf(CountOfParents != MyParentKeysOrdinal.Count, "ParentRelationNames und ParentKeyOrdinals entsprechen sich nicht!", sTraceDataBaseManager);
                        Trace.WriteIf(CountOfParents != RelationParentTables.Count, "ParentRelationNames und RelationParentTables entsprechen sich nicht!", sTraceDataBaseManager);
                        Trace.WriteIf(CountOfParents != MyKeysOrdinal.Count, "ParentRelationNames und ChildKeyOrdinals entsprechen sich nicht!", sTraceDataBaseManager);
                    }

                    for (int i = 0; i < CountOfParents; i++)
                    {
                        DataColumn ChildColumn = Table.Columns[MyKeysOrdinal[i]];

                        DataTable ParentTable = RelationParentTables[i].Table;

                        bool NeedsReversedRelation = this.NeedsReversedRelation[i];
                        DataColumn ParentColumn = ParentTable.Columns[MyParentKeysOrdinal[i]];

                        string ConstraintName = this.ParentRelationNames[i];

                        // With NeedsReversedRelation, this table's column takes the parent role
                        // and the parent table's column the child role.
                        try
                        {
                            if (NeedsReversedRelation)
                            {
                                DbManager.CreateRelations(ConstraintName, ChildColumn.Table, ParentColumn.Table, ChildColumn.Ordinal, ParentColumn.Ordinal);
                            }
                            else
                            {
                                DbManager.CreateRelations(ConstraintName, ParentColumn.Table, ChildColumn.Table, ParentColumn.Ordinal, ChildColumn.Ordinal);
                            }
                        }
                        catch (OKConstraintException ex)
                        {
                            // A refresh may fill a child with rows whose parents were not loaded
                            // again. Those parents are made up so the constraint can hold.
                            if (this.isRefresh)
                            {
                                DataRow[] Rows = ex.CreateNeededParentRows();

                                foreach (DataRow CreatedParent in Rows)
                                {
                                    // special refresh connection, because we do not refresh the parent table it is delete on accept!
                                    CreatedParent.RowError = "<MissingRefreshParent/>";
                                    // Rows are added to the exception's parent table, which may be
                                    // a different table from this helper's parent when the
                                    // relation is reversed.
                                    ex.ParentColumn.Table.Rows.Add(CreatedParent);
                                    // AcceptChanges leaves the added row Unchanged, so the DataSet
                                    // does not count it as a pending insert.
                                    CreatedParent.AcceptChanges();
                                }

                                // throw; rethrows the original exception with its stack when the
                                // retry still fails.
                                if(!ex.TryCreateConstraint())
                                {   // was does not match the original relation any more
                                    throw;
                                }
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }

                /// <summary>
                /// Maps each child column name (MyKeys[i]) to the distinct parent key values now
                /// present in that relation's parent table. Two relations on the same child column
                /// share one set. Example: parent rows with keys 3, 3, 7 and DBNull yield {3, 7}.
                /// </summary>
                internal Dictionary<string, Hashtable> NeededSubTableEntriesDictionary()
                {
                    Dictionary<string, Hashtable> NeededRelationRowsQueries = new Dictionary<string, Hashtable>();

                    int count = this.RelationParentTables.Count;

                    for (int i = 0; i < count; i++)
                    {
                        string ChildColumnName = this.MyKeys[i];
                        Hashtable NeededRowsKeysSet;

                        if (!NeededRelationRowsQueries.TryGetValue(ChildColumnName, out NeededRowsKeysSet))
                        {   // NOT KEY COMPARER, THE NeedesRelationRowKeys MUST BE EXACTLY EQUAL DIFFERENT DATA TYPES ARE NOT ALLOWED
                            NeededRowsKeysSet = new Hashtable();
                            NeededRelationRowsQueries.Add(ChildColumnName, NeededRowsKeysSet);
                        }

                        DataTable ParentTable = RelationParentTables[i].Table;

                        int ParentColumnOrdinal = this.MyParentKeysOrdinal[i];

                        foreach (DataRow DalaRow in ParentTable.Rows)
                        {
                            // Reading a field of a Deleted row throws
                            // DeletedRowInaccessibleException, so those rows are skipped first.
                            if (DalaRow.RowState != DataRowState.Deleted)
                            {
                                object ParentKey = DalaRow[ParentColumnOrdinal];

                                if (ParentKey != null && !(ParentKey is DBNull))
                                {
                                    // Assigning through the indexer overwrites an existing key
                                    // instead of throwing, which removes duplicates.
                                    NeededRowsKeysSet[ParentKey] = ParentKey;
                                }
                            }
                        }
                    }
                    return NeededRelationRowsQueries;
                }

                /// <summary>
                /// Builds "primary key IN (…)" from KeysToValidRows. Only the first component of
                /// each key is used, converted to text.
                /// </summary>
                internal sqlIN TypedTableKeysToINClause()
                {
                    List<string> Keys = new List<String>();

                    foreach (PrimaryKey ParentKey in this.KeysToValidRows.Keys)
                    {
                        Keys.Add(ParentKey[0].ToString());
                    }
                    return new sqlIN(this.Definition.GetPrimaryKeyFullNameSelect(), Keys);
                }

                /// <summary>
                /// Picks only the key set whose column name equals this table's primary key select
                /// name, which happens when a relation's child column is the table's own key. Each
                /// value becomes a PrimaryKey. Without that entry the result is empty.
                /// </summary>
                internal Dictionary<PrimaryKey, PrimaryKey> NeededPrimaryKeys(Dictionary<string, Hashtable> NeededRelationRowsQueries)
                {
                    Dictionary<PrimaryKey, PrimaryKey> AllNeededRows = new Dictionary<PrimaryKey, PrimaryKey>();

                    string ColumnName = this.Definition.GetPrimaryKeyFullNameSelect();

                    Hashtable NeededRowsKeys;

                    if (NeededRelationRowsQueries.TryGetValue(ColumnName, out NeededRowsKeys))
                    {
                        foreach (object NeededKey in NeededRowsKeys.Values)
                        {
                            PrimaryKey KeyObject = new PrimaryKey(NeededKey);
                            // Dictionary.Add throws on a duplicate key, so two values the
                            // Hashtable kept apart must not compare equal as PrimaryKeys.
                            AllNeededRows.Add(KeyObject, KeyObject);
                        }
                    }
                    return AllNeededRows;
                }

                internal bool usePaging
                {
                    get
                    {
                        // True only when both fields are nonzero. The -1 sentinels set below also
                        // count as on.
                        return RowsPerPage != 0 && PageOffset != 0;
                    }

                    set
                    {
                        // Returning early when the mode already matches keeps existing counts.
                        // Turning either mode off zeroes both fields, which also ends the other
                        // mode.
                        if (this.usePaging == value)
                        {
                            return;
                        }
                        else if (!value)
                        {
                            PageOffset = RowsPerPage = 0;
                        }
                        else
                        {
                            // Paging is switched on with sentinels only; the real values must be
                            // stored in RowsPerPage and PageOffset afterwards.
                            RowsPerPage = PageOffset = -1;
                        }
                    }
                }

                internal bool useTopN
                {
                    get
                    {
                        // True for a nonzero RowsPerPage with PageOffset 0, so it never holds
                        // together with usePaging.
                        return RowsPerPage != 0 && PageOffset == 0;
                    }

                    set
                    {
                        if (this.useTopN == value)
                        {
                            return;
                        }
                        else if (!value)
                        {
                            PageOffset = RowsPerPage = 0;
                        }
                        else
                        {
                            PageOffset = 0;
                            // Clearing PageOffset first separates TOP-N from paging, and -1 marks
                            // the row count as not yet given.
                            RowsPerPage = -1;
                        }
                    }
                }

                /// <summary>
                /// Gives the real count only when PageOffset is positive. Otherwise it returns the
                /// text "{2}", so the placeholder survives CreateMainTableSelect's AppendFormat for
                /// a later formatting pass. In TOP-N mode (PageOffset 0) it always returns "{2}".
                /// </summary>
                internal string RowsPerPageString
                {
                    get
                    {
                        if (PageOffset > 0)
                        {
                            return RowsPerPage.ToString();
                        }
                        return "{2}";
                    }
                }

                /// <summary>
                /// Same rule as RowsPerPageString: a positive offset is written as a number,
                /// otherwise the placeholder "{3}" is kept.
                /// </summary>
                internal string PageOffsetString
                {
                    get
                    {
                        if (PageOffset > 0)
                        {
                            return PageOffset.ToString();
                        }
                        return "{3}";
                    }
                }

                /// <summary>
                /// Returns false when no parent subselects apply; the condition is then the
                /// main-table format or "{0}". Otherwise it returns true with the parent-restricted
                /// condition, cached after the first call.
                /// </summary>
                public bool GetSubSelect(out string SubSelects, out string Condition)
                {
                    if (this.isChoice || RelationParentTables.Count == 0)
                    {
                        if (isMainTable)
                        {
                            Condition = CreateMainTableConditionFormat();
                        }
                        else
                        {
                            Condition = "{0}";
                        }
                        SubSelects = null;
                        return false;
                    }
                    
                    if (this._SubSelect != null)
                    {
                        SubSelects = this._SubSelect;
                        Condition = _SubSelectCondition;
                        return true;
                    }

                    StringBuilder SubSelecTables = new StringBuilder();
                    StringBuilder Conditions = new StringBuilder();

                    int CountOfRelations = this.RelationParentTables.Count;
                    // Relations are joined with OR. Each parent's own condition is taken
                    // recursively, so restrictions chain up to the root. Example with two parents
                    // whose conditions are "{0}": "(A.x IN (SELECT P.id FROM P WHERE {0})) OR (A.y
                    // IN (SELECT Q.id FROM Q WHERE {0}))".
                    for (int i = 0; i < CountOfRelations; i++)
                    {
                        TableHelper ParentHelper = this.RelationParentTables[i];
                        string subSelecTable, subCondition;
                        ParentHelper.GetSubSelect(out subSelecTable, out subCondition); // other tables! but is correct for this table, because SUBSELECT!

                        if (Conditions.Length > 0)
                        {
                            Conditions.Append(" OR ");
                        }

                        Conditions
                            .Append('(')
                            .Append(MyKeys[i])
                            .Append(" IN (")
                                .Append("SELECT ")
                                .Append(MyParentsKeys[i])
                                .Append(" FROM ")
                                .Append(ParentHelper.GetFROMClause())
                                .Append(" WHERE ")
                                .Append(subCondition) // other tables! but is correct for this table, because SUBSELECT!
                            .Append("))");
                    }
                    Condition = _SubSelectCondition = Conditions.ToString();
                    SubSelects = this._SubSelect = SubSelecTables.ToString();
                    return true;
                }

                /// <summary>
                /// Returns a format text for the main table with placeholders {1} (condition), {2}
                /// (row count) and {3} (offset) left open, cached in _SubSelectCondition. With
                /// neither mode on, it returns the bare "{1}".
                /// </summary>
                public string CreateMainTableConditionFormat()
                {
                    string Condition;
                    if (usePaging)
                    {
                        if (this._SubSelectCondition != null)
                        {
                            Condition = _SubSelectCondition;
                        }
                        else
                        {
                            StringBuilder Buffer = new StringBuilder();
                            // The rendered sort text decides whether a sort prefix goes into the
                            // ORDER BY clauses of the subqueries.
                            string Text = Sorting.Render<WHERE_RenderingAttribute>(Buffer, null, null).ToString();

                            string Format;
                                
                            string orderbyString;

                            if (Text.Length > 0)
                            {
                                // Paging picks the top {4} keys in descending order inside, then
                                // the top {3} of those in ascending order outside. The inverted
                                // sort is rendered for the inner ORDER BY.
                                Format = "{0} IN (SELECT TOP {3} [{2}] FROM {1} WHERE [{2}] IN (SELECT TOP {4} {0} FROM {5} WHERE {6} ORDER BY {8}, {0} DESC) ORDER BY {7}, [{2}] ASC)";
                                Buffer.Length = 0;
                                orderbyString = Sorting.RenderInverted<WHERE_RenderingAttribute>(Buffer, null, null).ToString();
                            }
                            else
                            {
                                Format = "{0} IN (SELECT TOP {3} [{2}] FROM {1} WHERE [{2}] IN (SELECT TOP {4} {0} FROM {5} WHERE {6} ORDER BY {0} DESC) ORDER BY [{2}] ASC)";
                                orderbyString = string.Empty;
                            }

                            // The placeholders meant for later are passed as literal arguments.
                            // Example without sort, key T.Id, name Id, table T: "T.Id IN (SELECT
                            // TOP {2} [Id] FROM T WHERE [Id] IN (SELECT TOP {3} T.Id FROM <from>
                            // WHERE {1} ORDER BY T.Id DESC) ORDER BY [Id] ASC)".
                            this._SubSelectCondition = Condition = string.Format(Format, Definition.GetPrimaryKeyFullNameSelect(), Definition.TableName, Definition.GetPrimaryKeyName(), "{2}", "{3}", GetFROMClause(), "{1}", Text, orderbyString);
                        }
                    }
                    else if(useTopN)
                    {
                        if (this._SubSelectCondition != null)
                        {
                            Condition = _SubSelectCondition;
                        }
                        else
                        {
                            StringBuilder Buffer = new StringBuilder();
                            string Text = Sorting.Render<WHERE_RenderingAttribute>(Buffer, null, null).ToString();
                            
                            string Format;
                            if (Text.Length > 0)
                            {
                                Format = "{0} IN (SELECT TOP {1} {0} FROM {2} WHERE {3} ORDER BY {5}, {0} ASC)";
                            }
                            else
                            {
                                Format = "{0} IN (SELECT TOP {1} {0} FROM {2} WHERE {3} ORDER BY {0} ASC)";
                            }

                            // Argument 1 becomes "{2}" (row count) and argument 3 becomes "{1}"
                            // (condition). Argument 4 is not used by either format.
                            this._SubSelectCondition = Condition = string.Format(Format, Definition.GetPrimaryKeyFullNameSelect(), "{2}", GetFROMClause(), "{1}", "{0}", Text);
                        }
                    }
                    else
                    {
                        Condition = "{1}";
                    }
                    return Condition;
                }

                string _FROMClause;

                /// <summary>
                /// _FROMClause and _SELECTClause are set together by CreateClauses, so a null FROM
                /// clause means neither has been built.
                /// </summary>
                internal string GetFROMClause()
                {
                    if (_FROMClause == null)
                    {
                        this.CreateClauses();
                    }
                    return _FROMClause;
                }

                string _SELECTClause;

                internal string GetSelectClause()
                {
                    if (_FROMClause == null)
                    {
                        this.CreateClauses();
                    }
                    return _SELECTClause;
                }

                private void CreateClauses()
                {
                    // Assumes SelectCommand starts with "SELECT " (seven characters) and uses the
                    // first "FROM ". Example: "SELECT a, b FROM T" gives FROMStart 12, FROM clause
                    // "T" and select list Substring(7, 4) = "a, b". Without "FROM ", the length
                    // turns negative and Substring throws.
                    int FROMStart = Definition.SelectCommand.IndexOf("FROM ");
                    _FROMClause = Definition.SelectCommand.Substring(FROMStart + 5);
                    _SELECTClause = Definition.SelectCommand.Substring(7, FROMStart - 1 - 7);
                }

                public IEnumerator GetEnumerator()
                {
                    // Each call returns a new enumerator starting from the root, so several walks
                    // can run side by side.
                    return new Enumerator(this);
                }

                #region IRefreshTableHelper Members

                /// <summary>
                /// Explicit interface members give the refresh service access to the helper's
                /// fields. Setting RefreshTable replaces the DataTable the helper works on.
                /// </summary>
                DataTable IRefreshTableHelper.RefreshTable
                {
                    get
                    {
                        return this.Table;
                    }
                    set
                    {
                        this.Table = value;
                    }
                }

                Dictionary<PrimaryKey, PrimaryKey> IRefreshTableHelper.RequestedRefreshRows
                {
                    get
                    {
                        return this.KeysToValidRows;
                    }
                }

                bool IRefreshTableHelper.isLoaded
                {
                    get
                    {
                        return isLoaded;
                    }
                    set
                    {
                        isLoaded = value;
                    }
                }

                TableDefinition IRefreshTableHelper.TableDefinition
                {
                    get
                    {
                        return Definition;
                    }
                }

                bool IRefreshTableHelper.isChoice
                {
                    get
                    {
                        return this.isChoice;
                    }
                }

                bool IRefreshTableHelper.isMainTable
                {
                    get
                    {
                        return this.isMainTable;
                    }
                }

                /// <summary>
                /// Builds the complete main-table select. ConditionString fills {1}, and "{0}" is
                /// passed back in so that placeholder stays in the text.
                /// </summary>
                internal string CreateMainTableSelect(string ConditionString)
                {
                    string SubSelects;
                    string SubCondition;
                    this.GetSubSelect(out SubSelects, out SubCondition);

                    StringBuilder CommandBuffer = new StringBuilder();
                    CommandBuffer
                        .Append("SELECT ").Append(GetSelectClause())
                            .Append(" FROM ").Append(this.GetFROMClause())
                            .Append(" WHERE ");

                    // AppendFormat turns SubCondition's {1}, {2} and {3} into the condition, row
                    // count and offset texts. Those texts may themselves be placeholders, as in
                    // ProvideTableInfo's "{1}".
                    CommandBuffer.AppendFormat(SubCondition, "{0}", ConditionString, RowsPerPageString, PageOffsetString);

                    // The ORDER BY is rendered after the WHERE part, from the same Sorting used
                    // for the paging subqueries.
                    Sorting.RenderIncludingORDERBY<WHERE_RenderingAttribute>(CommandBuffer, false, null);

                    return CommandBuffer.ToString();
                }

                public TableFieldToFieldInfoDictionary TF2FID
                {
                    get
                    {
                        return this._TF2FID;
                    }
                    set
                    {
                        this._TF2FID = value;
                    }
                }

                #endregion

                public override string ToString()
                {
                    // Parents.Count is argument 2 and Children.Count is argument 1, so each count
                    // lands on its own label.
                    return string.Format("{0}: Parents:{2} Children:{1} Main:{3}, Choice:{4} - {5}", Definition, this.Children.Count, this.Parents.Count, isMainTable, isChoice, isLoaded ? "loaded" : "pending");
                }
            }
            #endregion

            #region ConstructDataSetStructure
            #region CreateTreeConnection
            delegate void CreateTreeConnection();
            #endregion

            /// <summary>
            /// Fills the start table only with its choice keys, adds it to the DataSet, marks it
            /// loaded and then spreads to its children. The dictionaries passed are copies, so
            /// FillTable may change them without touching KeysToValidRows.
            /// </summary>
            static void Refresh(TableHelper TH, RefreshService RS)
            {
                Dictionary<PrimaryKey, PrimaryKey> ChoiceKeys = new Dictionary<PrimaryKey, PrimaryKey>(TH.KeysToValidRows);
                RS.FillTable(TH.Table, TH, ChoiceKeys, new Dictionary<PrimaryKey, PrimaryKey>(), null);

                TH.DataSet.Tables.Add(TH.Table);

                TH.isLoaded = true;

                foreach (TableHelper ChildHelper in TH.Children)
                {
                    RefreshChild(ChildHelper, RS);
                }
            }

            /// <summary>
            /// Parent-first fill: a pending parent is handled first and this call returns. This
            /// table is reached again only if it is in that parent's Children.
            /// </summary>
            private static void RefreshChild(TableHelper TH, RefreshService RS)
            {
                if (TH.isLoaded)
                {
                    return;
                }

                foreach (TableHelper ParentHelper in TH.Parents)
                {
                    if (!ParentHelper.isLoaded)
                    {
                        RefreshChild(ParentHelper, RS);
                        return;
                    }
                }
                DataSet DataSet = TH.DataSet;
                TableDefinition SlaveTableDefinition = TH.Definition;



                Dictionary<PrimaryKey, PrimaryKey> ChoiceKeys = new Dictionary<PrimaryKey, PrimaryKey>(TH.KeysToValidRows);

                // Collects the parent key values already loaded, per child column, to restrict
                // what this table loads.
                Dictionary<string, Hashtable> NeededRelationRowsQueries = TH.NeededSubTableEntriesDictionary();

                // Keys that point at this table's own primary key go to FillTable as required
                // rows.
                Dictionary<PrimaryKey, PrimaryKey> NeededPrimaryKeys = TH.NeededPrimaryKeys(NeededRelationRowsQueries);

                SqlConditionObject<bool> ExtraCondition = null;

                // Only non-empty key sets give a group, so OR joins only groups that were
                // actually written.
                foreach(KeyValuePair<string, Hashtable> NeededRelationRowsPair in NeededRelationRowsQueries)
                {
                    if(NeededRelationRowsPair.Value.Count > 0)
                    {
                        // Each group is rendered as "(col IN (v1, v2, ...))", the values going to
                        // the command as parameters, so keys of any type (text, dates) match.
                        List<SqlConditionObject<object>> Values = new List<SqlConditionObject<object>>();
                        foreach(DictionaryEntry NeededDictionaryValue in  NeededRelationRowsPair.Value )
                        {
                            Values.Add(new PARAMETER<object>(NeededDictionaryValue.Value));
                        }
                        SqlConditionObject<bool> Group = new IN<object>(new FULLYQUALIFIEDFIELD<object>(NeededRelationRowsPair.Key), new SqlConditionObjectArray<object>(Values));
                        ExtraCondition = ExtraCondition == null ? Group : new OR(ExtraCondition, Group);
                    }
                }

                // The condition stays null when no parent supplied any key.
                RS.FillTable(TH.Table, TH, ChoiceKeys, NeededPrimaryKeys, ExtraCondition);

                // The table joins the DataSet before CreateRelations() runs. Its parents were
                // added when they were loaded.
                DataSet.Tables.Add(TH.Table);

                // Relations are created only after the fill, so a missing parent can still be
                // repaired through the isRefresh path.
                TH.CreateRelations();

                TH.isLoaded = true;

                foreach(TableHelper ChildHelper in TH.Children)
                {
                    RefreshChild(ChildHelper, RS);
                }
            }
            
            private void ProvideTableInfoTopN(
                TableHelper TH, 
                List<DataSetTableInfo> TableLoaderInfos,
                List<DataSetRelationInfo> TableRelationInfos,
                SORT Sorting
            )
            {
                // Sets only the TOP-N sentinels; the shared path below builds the select.
                TH.useTopN = true;
                ProvideTableInfo(TH, TableLoaderInfos, TableRelationInfos, Sorting);
            }

            private static void ProvideTableInfoPaging(
                TableHelper TH, 
                List<DataSetTableInfo> TableLoaderInfos, 
                List<DataSetRelationInfo> TableRelationInfos,
                SORT Sorting
            )
            {
                // Turning paging off first zeroes both fields, so the next line always writes the
                // -1 sentinels. If paging were already on, the setter would return and old counts
                // would stay.
                TH.usePaging = false;
                new List<object>();
                TH.usePaging = true;
                ProvideTableInfo(TH, TableLoaderInfos, TableRelationInfos, Sorting);
            }

            /// <summary>
            /// Prepares the root table's load command and then walks its children, parent-first,
            /// into TableLoaderInfos and TableRelationInfos.
            /// </summary>
            static void ProvideTableInfo(
                TableHelper TH, 
                List<DataSetTableInfo> TableLoaderInfos, 
                List<DataSetRelationInfo> TableRelationInfos,
                SORT Sorting
            )
            {
                // A missing sort becomes an empty SORT, so rendering always has an object to work
                // on.
                TH.Sorting = Sorting == null ? new SORT() : Sorting;

                // Passing "{1}" keeps the condition placeholder in the command. With no mode on,
                // the WHERE part is just "{1}".
                TableLoaderInfos.Add(new DataSetTableInfo(TH.Table, TH.CreateMainTableSelect("{1}")));
                TH.isLoaded = true;

                foreach(TableHelper ChildHelper in TH.Children)
                {
                    ProvideTableInfoChild(ChildHelper, TableLoaderInfos, TableRelationInfos);
                }
            }

            /// <summary>
            /// Builds a load command for a non-root table once all its parents are done, then adds
            /// its relation descriptors and goes on to its children.
            /// </summary>
            private static void ProvideTableInfoChild(
                TableHelper TH, 
                List<DataSetTableInfo> TableLoaderInfos,
                List<DataSetRelationInfo> TableRelationInfos
            )
            {
                if (TH.isLoaded)
                {
                    return;
                }

                // A pending parent is handled first and this call returns. This helper is reached
                // again only through that parent's Children.
                foreach (TableHelper ParentHelper in TH.Parents)
                {
                    if (!ParentHelper.isLoaded)
                    {
                        ProvideTableInfoChild(ParentHelper, TableLoaderInfos, TableRelationInfos);
                        return;
                    }
                }

                TableDefinition SlaveTableDefinition = TH.Definition;
                StringBuilder CommandBuilder = new StringBuilder();
                // The full SelectCommand is used here, unlike the main table's command, which
                // CreateMainTableSelect rebuilds from the split clauses.
                CommandBuilder.Append(SlaveTableDefinition.SelectCommand);



                {
                    string SubSelects;
                    string Condition;
                    // When parents restrict the table, the condition contains their nested
                    // subselects and no WhereRestriction is passed.
                    if(TH.GetSubSelect(out SubSelects, out Condition))
                    {
                        CommandBuilder.Append(" WHERE ").Append(Condition);
                        string Command = CommandBuilder.ToString();

                        TableLoaderInfos.Add(new DataSetTableInfo(TH.Table, Command));
                    }
                    else
                    {
                        // Without parent subselects, the condition is "{0}" or the main-table
                        // format, and the definition's WhereRestriction is passed along with it.
                        if (!string.IsNullOrEmpty(Condition))
                        {
                            CommandBuilder.Append(" WHERE ").Append(Condition);
                        }

                        string Command = CommandBuilder.ToString();

                        
                        TableLoaderInfos.Add(new DataSetTableInfo(TH.Table, Command, SlaveTableDefinition.WhereRestriction));
                    }
                        
                    // Relations are only described here, so the loader can create them once all
                    // tables are filled.
                    TH.CreateRelations(TableRelationInfos);

                    TH.isLoaded = true;

                    foreach (TableHelper ChildHelper in TH.Children)
                    {
                        ProvideTableInfoChild(ChildHelper, TableLoaderInfos, TableRelationInfos);
                    }
                }
            }

			#endregion
		}
        #endregion

        #region RefreshService
        [KitDisposableService]
        protected sealed partial class RefreshService : KITDisposableMarshalByRefObject, IRefreshService
        {
            /// <summary>
            /// Fixed count of 1000, named as the size that counts as a big refresh set.
            /// </summary>
            const int BigRefreshSet = 1000;

			bool usesRemoting;
            private string ConfigId;
            DataBaseManager Owner;

            string URI;
            SqlConditionObject<bool> Condition;
			string Query;
			ICallbackMessages<DataSet> RefreshCallback;
            
            ThreadStart CreateRefreshThread;
            private bool disposed;

            #region RefreshPool

            /// <summary>
            /// Rows grouped first by a string key and then by primary key, with several DataRows
            /// allowed per key.
            /// </summary>
            Dictionary<string, Dictionary<PrimaryKey, List<DataRow>>> RefreshPool;

            #endregion

            IPluginOwnershipInfo OwnerShipInfo;

            #region RefreshMembersForThread

            IDbAccessHelpers RefreshDb;
            DataSetFactory RefreshFactory;
            IRefreshTableHelper RefreshTree;
            bool IsBigRefreshSet;
            SqlConditionObject _ExtraRefreshCondition;

            #endregion

            /// <summary>
            /// Uses a WrappedSqlConditionObject around CONST_LITERAL.TRUE_BOOL as the condition and
            /// leaves the rest to the five-argument constructor.
            /// </summary>
            public RefreshService(
                string ConfigId, 
                DbManager Owner, 
                string URI, 
                ICallbackMessages<DataSet> 
                RefreshCallback)
                : this(ConfigId, Owner, URI, new WrappedSqlConditionObject(CONST_LITERAL.TRUE_BOOL), RefreshCallback)
            {
            }
        }
		#endregion
	}
}
