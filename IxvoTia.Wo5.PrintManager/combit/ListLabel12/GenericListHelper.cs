/*
 * Flattens an object, or a generic collection of objects, into a DataSet of related tables, with
 * one table for each type reached through nested members. ReturnDatasetFromEnumInterface starts
 * AddDataTableFromObject with link ID 0. That method builds the table's columns from scalar public
 * members and writes one row per item. For each member that is a List<> or a non-string class, it
 * calls itself, giving the child rows the parent row's ID as their link. A DataRelation joins each
 * parent's __LL__ID to its child's __LL__LinkID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace IxvoTia.combit.ListLabel12
{
    internal sealed class GenericListHelper
    {
        /// <summary>
        /// Every table created by this instance ends up here and nothing clears it, so repeated
        /// calls append to the same tables.
        /// </summary>
        private System.Data.DataSet resultSet = new DataSet();

        /// <summary>
        /// visitedTypeStack holds the nested types on the current recursion path, and a type
        /// already on it is skipped. For example, a root Node with a List&lt;Node&gt; Children
        /// member gets a Node_Children table, but inside that call Node is on the stack, so
        /// Children is not expanded again.
        /// </summary>
        public void AddDataTableFromObject(DataSet dataSet, object passedObj, Type targetType, string tableName, int foreignKeyID, List<Type> visitedTypeStack)
        {
            PropertyInfo[] targetProperties = null;
            FieldInfo[] targetFields = null;
            if (visitedTypeStack == null)
            {
                visitedTypeStack = new List<Type>();
            }

            // IDs start at 1 in a new table and otherwise continue after the existing rows. For
            // example, if a child table holds 3 items from the first parent, the second parent's
            // items get IDs 4, 5 and so on.
            int dt_id = 1;
            DataTable dt = dataSet.Tables[tableName];

            if (dt != null)
            {
                dt_id = dt.Rows.Count + 1;
            }
            else
            {
                // An empty name falls back to the type name, and that name then also prefixes the
                // child table names.
                if (tableName.Length == 0)
                {
                    tableName = targetType.Name;
                }
                dt = new DataTable(tableName);
                dt.BeginLoadData();
                try
                {
                    // The table goes into resultSet, which is the dataSet argument in every call
                    // reached from ReturnDatasetFromEnumInterface, so later lookups by name find
                    // it.
                    resultSet.Tables.Add(dt);
                    dt.Columns.Add("__LL__ID", typeof(int));
                    dt.Columns.Add("__LL__LinkID", typeof(int));

                    targetProperties = targetType.GetProperties();
                    foreach (PropertyInfo pi in targetProperties)
                    {
                        if (pi.CanRead && pi.GetIndexParameters().Length == 0)
                        {
                            Type tp = pi.PropertyType;
                            // Only scalar members get columns, while List<> members and non-string
                            // classes become child tables. The same test, inverted, sorts members
                            // when rows are filled, so columns and written values line up.
                            if ((!tp.IsGenericType || !tp.GetGenericTypeDefinition().Equals(typeof(List<>))) && (!tp.IsClass || tp == typeof(String)))
                            {
                                // DataColumn does not accept Nullable<T>, so the column takes T. A
                                // boxed nullable value is either null or a T, which the row code
                                // stores as DBNull or as the value.
                                if (tp.IsGenericType && (tp.GetGenericTypeDefinition().Equals(typeof(Nullable<>))))
                                {
                                    tp = tp.GetGenericArguments()[0];
                                }
                                dt.Columns.Add(pi.Name, tp);
                            }
                        }
                    }

                    targetFields = targetType.GetFields();
                    foreach (FieldInfo fi in targetFields)
                    {
                        Type tf = fi.FieldType;
                        if ((!tf.IsGenericType || !tf.GetGenericTypeDefinition().Equals(typeof(List<>))) && (!tf.IsClass || tf == typeof(String)))
                        {
                            if (tf.IsGenericType && (tf.GetGenericTypeDefinition().Equals(typeof(Nullable<>))))
                            {
                                tf = tf.GetGenericArguments()[0];
                            }
                            dt.Columns.Add(fi.Name, tf);
                        }
                    }
                }
                finally
                {
                    dt.EndLoadData();
                }
            }

            // Load mode suspends notifications and index upkeep while rows are added, and the
            // finally block ends it even if a getter throws.
            dt.BeginLoadData();

            try
            {
                object obj = null;
                // A null object adds no rows, but the table above still exists, so the caller's
                // relation can always find it.
                if (passedObj != null)
                {

                    IEnumerable ie = null;
                    // Only an object with a generic runtime type is enumerated; any other object
                    // is written as a single row.
                    if (passedObj.GetType().IsGenericType)
                    {
                        ie = (IEnumerable)passedObj;
                    }

                    IEnumerator enumerator = ie == null ? null : ie.GetEnumerator();
                    if (enumerator != null) enumerator.Reset();

                    // Without an enumerator, the loop runs once for passedObj and leaves through
                    // the break at its end.
                    while (enumerator == null || enumerator.MoveNext())
                    {
                        bool hasSubtypes = false;

                        List<PropertyInfo> subtypeProperties = new List<PropertyInfo>();

                        List<FieldInfo> subtypeFields = new List<FieldInfo>();

                        DataRow dr = dt.NewRow();
                        dr["__LL__ID"] = dt_id;
                        dr["__LL__LinkID"] = foreignKeyID;

                        if (enumerator != null)
                        {
                            obj = enumerator.Current;
                        }
                        else
                        {
                            obj = passedObj;
                        }

                        // These arrays are still null only when the table already existed. Members
                        // then come from the target type, whose members the table's columns are.
                        if (targetProperties == null)
                        {
                            targetProperties = targetType.GetProperties();
                        }
                        if (targetFields == null)
                        {
                            targetFields = targetType.GetFields();
                        }

                        foreach (PropertyInfo pi in targetProperties)
                        {
                            if (pi.CanRead && pi.GetIndexParameters().Length == 0)
                            {


                                // Nested members are only collected here and are handled after
                                // this row is added.
                                if ((pi.PropertyType.IsGenericType && pi.PropertyType.GetGenericTypeDefinition().Equals(typeof(List<>))) || ((pi.PropertyType.IsClass && pi.PropertyType != typeof(String))))
                                {
                                    subtypeProperties.Add(pi);
                                    hasSubtypes = true;
                                }
                                else
                                {
                                    object val = pi.GetValue(obj, null);
                                    // A null value becomes DBNull.Value, the marker a DataRow uses
                                    // for a missing value.
                                    dr[pi.Name] = val != null ? val : DBNull.Value;
                                }
                            }
                        }

                        foreach (FieldInfo fi in targetFields)
                        {
                            if ((fi.FieldType.IsGenericType && fi.FieldType.GetGenericTypeDefinition().Equals(typeof(List<>))) || ((fi.FieldType.IsClass && fi.FieldType != typeof(String))))
                            {
                                subtypeFields.Add(fi);
                                hasSubtypes = true;
                            }
                            else
                            {
                                object val = fi.GetValue(obj);
                                dr[fi.Name] = val != null ? val : DBNull.Value;
                            }
                        }

                        // The row is added before recursing, so the parent ID that the child rows
                        // link to already exists in this table.
                        dt.Rows.Add(dr);

                        if (hasSubtypes)
                        {
                            Type pit = null;

                            foreach (PropertyInfo pi in subtypeProperties)
                            {
                                pit = pi.PropertyType;
                                // For List<T> the child table uses T; for a plain class member it
                                // uses the class itself, and that single object becomes one child
                                // row.
                                Type subtype = pit.IsGenericType ? pit.GetGenericArguments()[0] : pit;
                                // Pushing before the call and popping after it limits the check to
                                // the current path, so the same type can still be expanded in
                                // sibling branches.
                                if (!visitedTypeStack.Contains(subtype))
                                {
                                    visitedTypeStack.Add(subtype);
                                    // The child table is named from the parent and member names,
                                    // such as Order_Items, and receives this row's ID as its link.
                                    AddDataTableFromObject(dataSet, pi.GetValue(obj, null), subtype, tableName + "_" + pi.Name, dt_id, visitedTypeStack);
                                    visitedTypeStack.Remove(subtype);
                                    // The relation, named like Order2Items, is added only while
                                    // the first row of the table is handled, so it is created once
                                    // per table pair rather than once per row.
                                    if (dt_id == 1)
                                    {
                                        dataSet.Relations.Add(tableName + "2" + pi.Name, dataSet.Tables[tableName].Columns["__LL__ID"], dataSet.Tables[tableName + "_" + pi.Name].Columns["__LL__LinkID"]);
                                    }
                                }
                            }

                            // Field members go through the same steps as the properties above.
                            foreach (FieldInfo fi in subtypeFields)
                            {
                                pit = fi.FieldType;
                                Type subtype = pit.IsGenericType ? pit.GetGenericArguments()[0] : pit;
                                if (!visitedTypeStack.Contains(subtype))
                                {
                                    visitedTypeStack.Add(subtype);
                                    AddDataTableFromObject(dataSet, fi.GetValue(obj), subtype, tableName + "_" + fi.Name, dt_id, visitedTypeStack);
                                    visitedTypeStack.Remove(subtype);
                                    if (dt_id == 1)
                                    {
                                        dataSet.Relations.Add(tableName + "2" + fi.Name, dataSet.Tables[tableName].Columns["__LL__ID"], dataSet.Tables[tableName + "_" + fi.Name].Columns["__LL__LinkID"]);
                                    }
                                }
                            }
                        }

                        dt_id++;

                        if (enumerator == null)
                        {
                            break;
                        }
                    }
                }
            }
            finally
            {
                dt.EndLoadData();
            }
        }

        /// <summary>
        /// Starts at link ID 0 with a fresh type stack and returns the shared DataSet, which also
        /// holds whatever earlier calls added.
        /// </summary>
        public System.Data.DataSet ReturnDatasetFromEnumInterface(IEnumerable baseInterface, Type targetType, string baseTableName)
        {
            AddDataTableFromObject(resultSet, baseInterface, targetType, baseTableName, 0, null);

            return resultSet;
        }
    }
}
