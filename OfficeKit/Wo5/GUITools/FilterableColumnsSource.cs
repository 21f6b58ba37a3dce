using System.Data;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using System.Windows.Forms;
using System.Collections.Generic;
using System;
using IxvoTia.OfficeKit.Data.Conditions;
using System.Text;
using IxvoTia.OfficeKit.Shared;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Helferklasse für die in dem KombiSuchfeld wählbaren <see cref="DataColumn"/>s
    /// und den Anzeigenamen.
    /// </summary>
    public static class FilterableColumnsSource
    {
        /// <summary>
        /// Einzelsuchfelderverfügbarkeit
        /// </summary>
        public enum VisibilityType
        {
            /// <summary>
            /// Alle <see cref="DataColumn"/>s sollen verfügbar sein.
            /// </summary>
            All,
            /// <summary>
            /// Nur Felder die durch das Suffix "Suchfeld" verfügbar sind sollen angezeigt werden.
            /// </summary>
            Search,
            /// <summary>
            /// Nur Felder die durch das Suffix "Filter" verfügbar sind sollen angezeigt werden.
            /// </summary>
            Filter,
            /// <summary>
            /// Nur Felder die durch das Suffixen "Suchfeld" und "Filter" verfügbar sind sollen angezeigt werden
            /// (beide müssen zutreffen).
            /// </summary>
            SearchAndFilter,
            /// <summary>
            /// Nur Felder die durch das Suffixen "Suchfeld" oder "Filter" verfügbar sind sollen angezeigt werden
            /// (ein Suffix muss zutreffen).
            /// </summary>
            SearchOrFilter,
        }
        /// <summary>
        /// Spalte in der das <see cref="DataColumn"/> gehalten wird.
        /// </summary>
        public const string ColumnName_Object = "Obj";
        /// <summary>
        /// Short column names of the source table; each getter below reads its cell by one of these
        /// names.
        /// </summary>
        public const string ColumnName_DBFIELD = "DBF";
        public const string ColumnName_DisplayName = "Disp";
        public const string ColumnName_ConfigName = "Conf";
        public const string ColumnName_Name = "Nam";
        public const string ColumnName_TypeName = "TpN";
        public const string ColumnName_Type = "Tp";
        public const string ColumnName_Relation = "R";
        public const string ColumnName_RelationName = "RN";
        public const string ColumnName_Visible = "V";
        public const string ColumnName_IDType= "ID";
        public const string ColumnName_Child = "Cld";
        public const string ColumnName_ChildRelation = "CR";
        public const string ColumnName_ChildRelationName = "CRN";
        public const string ColumnName_CombinedColumns = "Combi";
        /// <summary>
        /// The columns of the source table by name, for nameof and ToString.
        /// </summary>
        public enum DataSourceColumn { Obj, DBF, Disp, Conf, Nam, TpN, Tp, R, RN, V, ID, Cld, CR, CRN, Combi }

        /// <summary>
        /// Liefert ein mapping von <see cref="DataColumn.ColumnName"/> zu den <see cref="DataGridViewColumn.HeaderText"/>/>n für
        /// die DGVColumns.
        /// </summary>
        public static Dictionary<string, string> GetDataPropertyToColumnHeaderMapping(DataGridViewColumnCollection DGVColumnsForMapping)
        {
            if (DGVColumnsForMapping == null)
            {
                return null;
            }

            Dictionary<string, string> MyDGVDisplayNames = new Dictionary<string, string>();
            foreach (DataGridViewColumn column in DGVColumnsForMapping)
            {
                // Columns without a data property or without a header text are skipped; a later
                // column with the same DataPropertyName overwrites an earlier one.
                if (!string.IsNullOrEmpty(column.DataPropertyName) && !string.IsNullOrEmpty(column.HeaderText))
                {
                    MyDGVDisplayNames[column.DataPropertyName] = column.HeaderText;
                }
            }
            return MyDGVDisplayNames;
        }
        /// <summary>
        /// Erstellt ein Table für die KombiSuchfeldKnöpfe...
        /// (Anzeigename, Name, Typ).
        /// </summary>
        /// <param name="Columns">Die Columns des <see cref="DataTable"/>s die ausgewählt wurden.</param>
        /// <param name="AddRowEmpty">Soll eine Zeile vorne eingefügt werden, mit der deine 
        /// Zelle ausgewählt wurde?</param>
        /// <param name="FilterIDsWithoutRelation">Sollen Fremdschlüssel Felder welches keine Relation mit einem nachvollziehbaren Anzeigenamen besitzen rausge-
        /// filtert werden?</param>
        /// <param name="VisibilityType"><see cref="VisibilityType"/></param>
        /// <param name="DGVColumnsForMapping">Um einen Mapping zu <see cref="DataGridViewColumn.HeaderText"/> zu erstellen.</param>
        /// <returns>source</returns>
        public static DataTable CreateSource(DataColumnCollection Columns, bool AddRowEmpty,
            bool FilterIDsWithoutRelation, VisibilityType VisibilityType, DataGridViewColumnCollection DGVColumnsForMapping)
        {
            return CreateSource(Columns, AddRowEmpty, FilterIDsWithoutRelation, VisibilityType,
                GetDataPropertyToColumnHeaderMapping(DGVColumnsForMapping));
        }
        /// <summary>
        /// Erstellt ein Table für die KombiSuchfeldKnöpfe...
        /// (Anzeigename, Name, Typ).
        /// </summary>
        /// <param name="Columns">Die Columns des <see cref="DataTable"/>s die ausgewählt wurden.</param>
        /// <param name="AddRowEmpty">Soll eine Zeile vorne eingefügt werden, mit der deine 
        /// Zelle ausgewählt wurde?</param>
        /// <param name="FilterIDsWithoutRelation">Sollen Fremdschlüssel Felder welches keine Relation mit einem nachvollziehbaren Anzeigenamen besitzen rausge-
        /// filtert werden?</param>
        /// <param name="VisibilityType"><see cref="VisibilityType"/></param>
        /// <returns>source</returns>
        public static DataTable CreateSource(DataColumnCollection Columns, bool AddRowEmpty,
            bool FilterIDsWithoutRelation, VisibilityType VisibilityType)
        {
            // The cast picks the dictionary overload, since a bare null would match both the
            // collection and the dictionary overloads.
            return CreateSource(Columns, AddRowEmpty, FilterIDsWithoutRelation, VisibilityType, (Dictionary<string, string>) null);
        }
        /// <summary>
        /// Erstellt ein Table für die KombiSuchfeldKnöpfe...
        /// (Anzeigename, Name, Typ).
        /// </summary>
        /// <param name="Columns">Die Columns des <see cref="DataTable"/>s die ausgewählt wurden.</param>
        /// <param name="AddRowEmpty">Soll eine Zeile vorne eingefügt werden, mit der deine 
        /// Zelle ausgewählt wurde?</param>
        /// <param name="FilterIDsWithoutRelation">Sollen Fremdschlüssel Felder welches keine Relation mit einem nachvollziehbaren Anzeigenamen besitzen rausge-
        /// filtert werden?</param>
        /// <param name="VisibilityType"><see cref="VisibilityType"/></param>
        /// <param name="ColumnToDisplayNameMapping">Mapping von(<see cref="DataColumn.ColumnName"/> oder [<see cref="DataColumn.Table"/>.<see cref="DataColumn.ColumnName"/>] (\[tablename\].\[columnname\])) zu DisplayName</param>
        public static DataTable CreateSource(DataColumnCollection Columns, bool AddRowEmpty,
            bool FilterIDsWithoutRelation, VisibilityType VisibilityType, Dictionary<string, string> ColumnToDisplayNameMapping)
        {
            // Only this private table type passes the check in RefreshSource and the row getters.
            DataTable MySource = new FilterableColumnsSourceTable();

            RefreshSource(ref MySource, Columns, AddRowEmpty, FilterIDsWithoutRelation, VisibilityType, ColumnToDisplayNameMapping);
            return MySource;
        }
        /// <summary>
        /// Erstellt ein Table für die KombiSuchfeldKnöpfe...
        /// (Anzeigename, Name, Typ).
        /// </summary>
        /// <param name="FilterableColumns">Das Table.</param>
        /// <param name="Columns">Das <see cref="DataTable"/> bei dem die Columns ausgewählt wurden.</param>
        /// <param name="AddRowEmpty">Soll eine Zeile vorne eingefügt werden, mit der deine 
        /// Zelle ausgewählt wurde?</param>
        /// <param name="FilterIDsWithoutRelation">Sollen Fremdschlüssel Felder welches keine Relation mit einem nachvollziehbaren Anzeigenamen besitzen rausge-
        /// filtert werden?</param>
        /// <param name="VisibilityType"><see cref="VisibilityType"/></param>
        public static void RefreshSource(ref DataTable FilterableColumns, DataColumnCollection Columns, bool AddRowEmpty,
            bool FilterIDsWithoutRelation, VisibilityType VisibilityType)
        {
            RefreshSource(ref FilterableColumns, Columns, AddRowEmpty, FilterIDsWithoutRelation, VisibilityType, (Dictionary<string, string>) null);
        }
        /// <summary>
        /// Erstellt ein Table für die KombiSuchfeldKnöpfe...
        /// (Anzeigename, Name, Typ).
        /// </summary>
        /// <param name="FilterableColumns">Das Table.</param>
        /// <param name="Columns">Das <see cref="DataTable"/> bei dem die Columns ausgewählt wurden.</param>
        /// <param name="AddRowEmpty">Soll eine Zeile vorne eingefügt werden, mit der deine 
        /// Zelle ausgewählt wurde?</param>
        /// <param name="FilterIDsWithoutRelation">Sollen Fremdschlüssel Felder welches keine Relation mit einem nachvollziehbaren Anzeigenamen besitzen rausge-
        /// filtert werden?</param>
        /// <param name="VisibilityType"><see cref="VisibilityType"/></param>
        /// <param name="DGVColumnsForMapping">Um einen Mapping zu <see cref="DataGridViewColumn.HeaderText"/> zu erstellen.</param>
        public static void RefreshSource(ref DataTable FilterableColumns, DataColumnCollection Columns, bool AddRowEmpty,
            bool FilterIDsWithoutRelation, VisibilityType VisibilityType, DataGridViewColumnCollection DGVColumnsForMapping)
        {
            RefreshSource(ref FilterableColumns, Columns, AddRowEmpty, FilterIDsWithoutRelation, VisibilityType,
                GetDataPropertyToColumnHeaderMapping(DGVColumnsForMapping));
        }
        /// <summary>
        /// Erstellt ein Table für die KombiSuchfeldKnöpfe...
        /// (Anzeigename, Name, Typ).
        /// </summary>
        /// <param name="FilterableColumns">Das Table.</param>
        /// <param name="Columns">Das <see cref="DataTable"/> bei dem die Columns ausgewählt wurden.</param>
        /// <param name="AddRowEmpty">Soll eine Zeile vorne eingefügt werden, mit der deine 
        /// Zelle ausgewählt wurde?</param>
        /// <param name="FilterIDsWithoutRelation">Sollen Fremdschlüssel Felder welches keine Relation mit einem nachvollziehbaren Anzeigenamen besitzen rausge-
        /// filtert werden?</param>
        /// <param name="VisibilityType"><see cref="VisibilityType"/></param>
        /// <param name="ColumnToDisplayNameMapping">Mapping von(<see cref="DataColumn.ColumnName"/> oder [<see cref="DataColumn.Table"/>.<see cref="DataColumn.ColumnName"/>] (\[tablename\].\[columnname\])) zu DisplayName</param>
        public static void RefreshSource(ref DataTable FilterableColumns, DataColumnCollection Columns, bool AddRowEmpty,
            bool FilterIDsWithoutRelation, VisibilityType VisibilityType,
            Dictionary<string, string> ColumnToDisplayNameMapping)
        {
            // BeginLoadData suspends notifications and constraints while rows are rebuilt; the
            // finally makes sure EndLoadData always runs, even when the type check throws.
            FilterableColumns.BeginLoadData();
            try
            {
                // The check runs after BeginLoadData, so a wrong table is still passed to
                // EndLoadData through the finally.
                if (!(FilterableColumns is FilterableColumnsSourceTable))
                {
                    throw new ArgumentException(string.Format("Der zum Refresh übergebene Table muss durch {1}.CreateSource() erzeugt worden sein!", Environment.NewLine, typeof(FilterableColumnsSource).Name),
                        "FilterableColumns");
                }
                // Rows are cleared on every refresh but the schema is kept; columns are only
                // created on the first call, when the table is still empty.
                FilterableColumns.Rows.Clear();

                if (FilterableColumns.Columns.Count == 0)
                {
                    //Columns anlegen!
                    FilterableColumns.Columns.AddRange(new DataColumn[]{
                            new DataColumn(ColumnName_Object, typeof(DataColumn)),
                            new DataColumn(ColumnName_DisplayName, typeof(string)),
                            new DataColumn(ColumnName_ConfigName, typeof(string)),
                            new DataColumn(ColumnName_Name, typeof(string)),
                            new DataColumn(ColumnName_Type, typeof(Type)),
                            new DataColumn(ColumnName_DBFIELD, typeof(SqlConditionObject)),
                            new DataColumn(ColumnName_Relation, typeof(DataRelation)),
                            new DataColumn(ColumnName_RelationName, typeof(string)),
                            new DataColumn(ColumnName_CombinedColumns, typeof(DataRow[])),
                            new DataColumn(ColumnName_TypeName, typeof(string)),
                            new DataColumn(ColumnName_IDType, typeof(int)),
                            new DataColumn(ColumnName_Visible, typeof(bool)),
                            new DataColumn(ColumnName_Child, typeof(bool)),
                            new DataColumn(ColumnName_ChildRelation, typeof(DataRelation)),
                            new DataColumn(ColumnName_ChildRelationName, typeof(string))
                        });
                }
                if (AddRowEmpty)
                {
                    // Fifteen values in the order of the AddRange above; only Visible is true and
                    // Child false, the display name is empty and everything else null.
                    FilterableColumns.Rows.Add(null, string.Empty, null, null, null, null, null, null,
                        null, null, null, true, false, null, null);
                }
                // All columns are assumed to belong to the table of the first one; an empty
                // collection leaves only the optional empty row.
                if (Columns.Count > 0)
                {
                    Dictionary<DataColumn, DataRelation> Relations = new Dictionary<DataColumn, DataRelation>();
                    DataTable MainTable = Columns[0].Table;
                    if (MainTable != null)
                    {
                        foreach (DataRelation item in MainTable.ChildRelations)
                        {
                            string RelName = item.RelationName;

                            DataTable ChildTable = item.ChildTable;
                            // Self-relations are skipped, so a table never lists its own columns
                            // as detail fields.
                            if (MainTable == ChildTable)
                            {
                                continue;
                            }
                            // Each child table gets its own relation map; the main table is
                            // excluded as a parent, so the foreign key back to it gets no relation
                            // name.
                            Relations.Clear();
                            AddParentRelations(ChildTable, MainTable, Relations);
                            foreach (DataColumn column in ChildTable.Columns)
                            {
                                DataRelation ColumnRelation = null;
                                string RelationName = null;
                                if (Relations.TryGetValue(column, out ColumnRelation))
                                {
                                    RelationName = ColumnRelation.RelationName;
                                }

                                // Child table rows are added before the main table's own columns,
                                // so detail fields come first in the source.
                                AddRowForColumn(column, FilterableColumns, ColumnToDisplayNameMapping, RelationName,
                                    ColumnRelation, VisibilityType, FilterIDsWithoutRelation, MainTable, RelName, item);
                            }
                        }

                        Relations.Clear();
                        // Passing null excludes no parent, so every parent relation of the main
                        // table is mapped.
                        AddParentRelations(MainTable, null, Relations);
                        foreach (DataColumn item in Columns)
                        {
                            DataRelation ColumnRelation = null;
                            string RelationName = null;
                            if (Relations.TryGetValue(item, out ColumnRelation))
                            {
                                RelationName = ColumnRelation.RelationName;
                            }
                            AddRowForColumn(item, FilterableColumns, ColumnToDisplayNameMapping, RelationName,
                                    ColumnRelation, VisibilityType, FilterIDsWithoutRelation, MainTable);
                        }
                    }
                }
            }
            finally
            {
                FilterableColumns.EndLoadData();
            }
        }
        /// <summary>
        /// Fügt die Columns die auf <paramref name="current"/> verweisen in <paramref name="Relations"/>
        /// </summary>
        private static void AddParentRelations(DataTable current, DataTable excludedParent,
            Dictionary<DataColumn, DataRelation> Relations)
        {
            DataRelation CurrentParent = null;
            try
            {
                DataRelationCollection RCol = current.ParentRelations;
                for (int i = 0; i < RCol.Count; i++)
                {
                    CurrentParent = RCol[i];
                    if (CurrentParent.ParentTable != excludedParent)
                    {
                        // Keyed by the first child column only; two parent relations on the same
                        // first column make Add throw, which is rethrown below with the relation
                        // names collected so far.
                        Relations.Add(CurrentParent.ChildColumns[0], CurrentParent);
                    }
                }
            }
            catch (Exception ex)
            {
                StringBuilder RelationNames = new StringBuilder();
                foreach (DataRelation item in Relations.Values)
                {
                    RelationNames.Append('<').Append(item.RelationName).Append('>');
                }
                // CurrentParent is the relation being added when the Add failed; placeholder {0}
                // is the line break.
                throw new Exception(string.Format(
                    @"ParentRelations zu Table {1} können nicht in Dictionary nach mit ChildColumn Keys eingefügt werden!{0}Relationen in Dictionary: {2}{0}Relation causing Error: {3}"
                    , Environment.NewLine
                    , current.TableName
                    , RelationNames.ToString()
                    , CurrentParent.RelationName), ex);
            }
        }

        /// <summary>
        /// Fügt für <paramref name="Column"/> eine Zeile in <paramref name="FilterableColumns"/> ein.
        /// </summary>
        private static void AddRowForColumn(DataColumn Column, DataTable FilterableColumns,
            Dictionary<string, string> ColumnToDisplayNameMapping, string RelationName, DataRelation Relation
            , VisibilityType VisibilityType, bool FilterIDsWithoutRelation, DataTable MainTable, string ChildRelationName = null, DataRelation ChildRelation = null)
        {
            // Visibility, ID type and config name come from the parsed column name, not from the
            // raw ColumnName.
            DataColumnParser.DataColumnParseResult ParsedColumnName = new DataColumnParser.DataColumnParseResult(Column.ColumnName);

            SqlConditionObject Selector;
            bool HasChildRelation = (ChildRelation != null);

            //Typen die für die nachfolgende Field-Objekte benötigt werden generieren
            //Und ein Selectorfeld erstellen
            {
                // Builds DBFIELD<T> with T set to the column's data type and the column name as
                // constructor argument.
                Type SqlTypeWithGenericType = SqlField.MakeGenericType(Column.DataType);
                Selector = (SqlConditionObject)Activator.CreateInstance(SqlTypeWithGenericType, Column.ColumnName);
            }
            //Felding gegebenenfalls zu einem RELATEDFIELD umbauen
            string DetailRelationDisplay = "Detail";
            if (HasChildRelation)
            {
                // The join is always typed as int on the first parent and child columns, whatever
                // the key column types are.
                RELATION Rel = new RELATION<int>(new FULLYQUALIFIEDFIELD<int>(ChildRelation.ParentTable.TableName,
                    ChildRelation.ParentColumns[0].ColumnName),
                    new FULLYQUALIFIEDFIELD<int>(ChildRelation.ChildTable.TableName,
                        ChildRelation.ChildColumns[0].ColumnName));
                Type RelSqlTypeWithGenericType = RelSqlField.MakeGenericType(Column.DataType);

                // The plain field is wrapped, so a detail column's selector is a RELATEDFIELD
                // holding the join and the DBFIELD.
                Selector = (SqlConditionObject)Activator.CreateInstance(RelSqlTypeWithGenericType,
                    Rel, Selector);


                // Substring(1) drops the first character of the child table name, e.g. "TAdresse"
                // gives " (Adresse)"; a table name of one character gives " ()".
                DetailRelationDisplay = " (" + ChildRelation.ChildTable.TableName.Substring(1) + ")";
            }

            //Visibility ermitteln
            bool IsVisible = true;
            switch (VisibilityType)
            {
                case FilterableColumnsSource.VisibilityType.Search:
                    // Detail columns from child tables never show in the search bar, only in the
                    // filter.
                    IsVisible = ParsedColumnName.IsSearchBarVisible && !HasChildRelation;
                    break;
                case FilterableColumnsSource.VisibilityType.Filter:
                    IsVisible = ParsedColumnName.IsFilterVisible;
                    break;
                case FilterableColumnsSource.VisibilityType.SearchAndFilter:
                    IsVisible = ParsedColumnName.IsFilterVisible && ParsedColumnName.IsSearchBarVisible && !HasChildRelation;
                    break;
                case FilterableColumnsSource.VisibilityType.SearchOrFilter:
                    IsVisible = ParsedColumnName.IsSearchBarVisible || ParsedColumnName.IsFilterVisible;
                    break;
                case FilterableColumnsSource.VisibilityType.All:
                default:
                    break;
            }
            //Nun alle Speziellen Anzeige/Columnnamen ermitteln
            string MyDBFColumnName = ParsedColumnName.DataColumnName;
            // Detail columns are looked up first by "[table].[column]" so two tables with the same
            // column name can carry different display names.
            string MyColumnNameForMapping = !HasChildRelation ? Column.ColumnName :
                string.Format("[{0}].[{1}]", Column.Table.TableName, Column.ColumnName);
            string MyFrameWorkDisplayName;
            if (ColumnToDisplayNameMapping == null ||
                   !ColumnToDisplayNameMapping.TryGetValue(MyColumnNameForMapping, out MyFrameWorkDisplayName))
            {
                if (ColumnToDisplayNameMapping == null ||
                   !ColumnToDisplayNameMapping.TryGetValue(Column.ColumnName, out MyFrameWorkDisplayName))
                {
                    // Without any mapping a detail column reads as the parsed name plus "
                    // (Table)"; for a main table column DetailRelationDisplay stays "Detail" but
                    // is not used.
                    MyFrameWorkDisplayName = HasChildRelation ? (MyDBFColumnName + DetailRelationDisplay) : MyDBFColumnName;
                }
                else
                {
                    // Only reached for detail columns matched by their plain name, so the suffix
                    // is always the table part here.
                    MyFrameWorkDisplayName += DetailRelationDisplay;
                }
            }
            //Neue Zeile für die Quelle erstellen
            FilterableColumns.Rows.Add(Column, MyFrameWorkDisplayName, MyDBFColumnName,
                Column.ColumnName, Column.DataType, Selector, Relation, RelationName, null,
                Column.DataType.Name, (int)ParsedColumnName.IDType,
                IsVisible && (!FilterIDsWithoutRelation
                    || ParsedColumnName.IDType == DataColumnParser.IDTypes.None
                    || RelationName != null), !(ChildRelation == null), ChildRelation, ChildRelationName);

        }

        /// <summary>
        /// <see cref="DBFIELD{T}"/>-<see cref="Type"/>
        /// </summary>
        private static Type SqlField = typeof(DBFIELD<>);
        /// <summary>
        /// <see cref="RELATEDFIELD{T}"/>-<see cref="Type"/>
        /// </summary>
        private static Type RelSqlField = typeof(RELATEDFIELD<>);
        /// <summary>
        /// Überprüft ob die Zeile anhand des Tables erzeugt wurde.
        /// </summary>
        private static void Check(DataRow Row)
        {
            // Also covers NewRow, whose Table is the target table, so combi rows can only go into
            // a source table.
            if (!(Row.Table is FilterableColumnsSourceTable))
            {
                throw new ArgumentException("Die Zeile muss aus einem von FilterableColumnsSource erzeugten Table stammen!",
                    "Row");
            }
        }
        /// <summary>
        /// In der Zelle wird das <see cref="DataColumn"/> gehalten.
        /// </summary>
        public static DataColumn GetColumn(DataRow Row)
        {
            Check(Row);
            return Row[FilterableColumnsSource.ColumnName_Object] as DataColumn;
        }
        /// <summary>
        /// Zellen in der der Anzeigename vermerkt wird.
        /// </summary>
        public static string GetDisplayName(DataRow Row)
        {
            Check(Row);
            return (string)Row[FilterableColumnsSource.ColumnName_DisplayName];
        }
        /// <summary>
        /// Zellen in der der ConfigName vermerkt wird.
        /// </summary>
        public static string GetConfigName(DataRow Row)
        {
            Check(Row);
            return (string)Row[FilterableColumnsSource.ColumnName_ConfigName];
        }
        /// <summary>
        /// Zellen in der der Name vermerkt wird.
        /// </summary>
        public static string GetName(DataRow Row)
        {
            Check(Row);
            return (string)Row[FilterableColumnsSource.ColumnName_Name];
        }
        /// <summary>
        /// Zelle in denen der <see cref="DataColumn.DataType"/> vermerkt wird.
        /// </summary>
        public static Type GetType(DataRow Row)
        {
            Check(Row);
            return (Type)Row[FilterableColumnsSource.ColumnName_Type];
        }
        public static SqlConditionObject GetDBFIELD(DataRow Row)
        {
            Check(Row);
            return (SqlConditionObject)Row[FilterableColumnsSource.ColumnName_DBFIELD];
        }
        public static DataRelation GetRelation(DataRow Row)
        {
            Check(Row);
            return Row[FilterableColumnsSource.ColumnName_Relation] as DataRelation;
        }
        public static string GetRelationName(DataRow Row)
        {
            Check(Row);
            return Row[FilterableColumnsSource.ColumnName_RelationName] as string;
        }
        public static string GetTypeName(DataRow Row)
        {
            Check(Row);
            return (string)Row[FilterableColumnsSource.ColumnName_TypeName];
        }
        public static bool GetVisibile(DataRow Row)
        {
            Check(Row);
            return (bool)Row[FilterableColumnsSource.ColumnName_Visible];
        }
        /// <summary>
        /// Appends a combined search row; only DisplayName, CombinedColumns and Visible are set,
        /// the other cells stay null.
        /// </summary>
        public static void AddCombiSource(DataTable ColumnsTable, string[] CombiColumn, DataRow[] CombiColumnRows, char Seperator)
        {
            var NewRow = ColumnsTable.NewRow();
            Check(NewRow);
            foreach (DataRow item in CombiColumnRows)
            {
                Check(item);
            }

            // CombiColumn must hold at least one name; e.g. {"PLZ","Nachname"} with ',' gives
            // "PLZ,Nachname".
            StringBuilder NewRowDisplayName = new StringBuilder(CombiColumn[0]);
            for (int i = 1; i < CombiColumn.Length; i++)
            {
                NewRowDisplayName.Append(Seperator);
                NewRowDisplayName.Append(CombiColumn[i]);
            }
            NewRow[ColumnName_DisplayName] = NewRowDisplayName.ToString();
            NewRow[ColumnName_CombinedColumns] = CombiColumnRows;
            NewRow[FilterableColumnsSource.ColumnName_Visible] = true;

            ColumnsTable.Rows.Add(NewRow);
        }
        /// <summary>
        /// Table für die Quelle des KombiSuchfeldes. (Anzeigename - Type)
        /// </summary>
        private sealed class FilterableColumnsSourceTable : DataTable
        {
            public FilterableColumnsSourceTable()
            {
            }
        }
    }
}
