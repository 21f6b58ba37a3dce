/*
 * Provides business-layer debugging aids: a per-thread stack of Context records that each describe
 * an accessor being read or written, pass-through helpers that read or write an accessor's Value,
 * and a watcher that hooks a DataTable's change events and throws on clears or column changes.
 * Context.ToString formats a record, and ItemVersions renders every stored version of one cell.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.ComponentModel;

namespace IxvoTia.OfficeKit.Business.DebugHelpers
{
    public static class BL_DEBUG
    {
        /// <summary>
        /// The initializer runs only on the thread that first touches the class, so on any other
        /// thread ContextStack starts out null and readers must check for that.
        /// </summary>
        [ThreadStatic]
        static public Stack<Context> ContextStack = new Stack<Context>();
        static public Context CurrentContext
        {
            // Returns the top entry without removing it, or null when the stack is missing or
            // empty, so reading this property never throws.
            get
            {
                if (ContextStack != null && ContextStack.Count > 0)
                    return ContextStack.Peek();
                else return null;
            }

        }
        public static object GetValue(IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessGetSetValue Source, object optional = null)
        {
            // The cast routes a read/write accessor to the get-only overload, so both accessor
            // kinds read through one path.
            return GetValue((IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessGetValue)Source, optional);
        }
        public static object GetValue(IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessGetValue Source, object optional = null)
        {
            return Source.Value;
        }

        public static object SetValue(IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessGetSetValue Target, object Value, object optional = null)
        {
            return SetValue((IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessSetValue)Target, Value, optional);
        }
        public static object SetValue(IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessSetValue Target, object Value, object optional = null)
        {
            // The result is the value of the assignment expression, that is, the Value just
            // written to Target.
            return Target.Value = Value;
        }

    }
    /// <summary>
    /// Holds either a source accessor or a target accessor plus an extra payload; each constructor
    /// sets one accessor and leaves the other null.
    /// </summary>
    public sealed class Context
    {
        IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessGetValue Source;
        object optional;
        IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessSetValue Target;

        public Context(IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessGetValue Source, object optional)
        {
            this.Source = Source;
            this.optional = optional;

        }
        public Context(IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccessSetValue Target, object optional)
        {
            this.Target = Target;
            this.optional = optional;

        }
        /// <summary>
        /// Reports the source when it is set, otherwise the target. Example: a Source printing as
        /// "P1" with optional 5 gives "Source: P1", a newline, then "-5".
        /// </summary>
        public override string ToString()
        {
            string s;
            object o;
            if (Source == null)
            {
                s = "Target";
                o = Target;
            }
            else
            {
                s = "Source";
                o = Source;
            }
            return string.Format("{1}: {2}{0}-{3}", Environment.NewLine, s, o, optional);
        }
    }


    /// <summary>
    /// Subscribes to the change events of one DataTable at construction, so the table's event lists
    /// keep references to this watcher.
    /// </summary>
    public class DataSetStateChange_Watcher
    {
        private DataTable Table;
        public DataSetStateChange_Watcher(DataTable Table)
        {
            this.Table = Table;
            Table.ColumnChanged += new DataColumnChangeEventHandler(Table_ColumnChanged);
            Table.ColumnChanging += new DataColumnChangeEventHandler(Table_ColumnChanging);

            Table.RowChanged += new DataRowChangeEventHandler(Table_RowChanged);
            Table.RowChanging += new DataRowChangeEventHandler(Table_RowChanging);
            Table.RowDeleted += new DataRowChangeEventHandler(Table_RowDeleted);
            Table.RowDeleting += new DataRowChangeEventHandler(Table_RowDeleting);

            Table.TableNewRow += new DataTableNewRowEventHandler(Table_TableNewRow);
            Table.TableCleared += new DataTableClearEventHandler(Table_TableCleared);
            Table.TableClearing += new DataTableClearEventHandler(Table_TableClearing);
            // Column additions and removals are raised by the column collection itself, not by the
            // table.
            Table.Columns.CollectionChanged += new CollectionChangeEventHandler(Columns_CollectionChanged);

        }

        /// <summary>
        /// The exception propagates out of the call that changed the columns, so any schema change
        /// is reported where it was made.
        /// </summary>
        private void Columns_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            throw new Exception("Column Collection should never change!!.");
        }

        private void Table_TableCleared(object sender, DataTableClearEventArgs e)
        {
            throw new Exception("Table should never be cleared!");
        }

        /// <summary>
        /// This event is raised before the rows are removed, so the exception stops Clear before
        /// the table is emptied.
        /// </summary>
        private void Table_TableClearing(object sender, DataTableClearEventArgs e)
        {
            throw new Exception("Table should never be cleared!");
        }

        private void Table_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {

        }

        private void Table_RowDeleting(object sender, DataRowChangeEventArgs e)
        {

        }

        private void Table_RowDeleted(object sender, DataRowChangeEventArgs e)
        {

        }

        private void Table_RowChanging(object sender, DataRowChangeEventArgs e)
        {

        }

        private void Table_RowChanged(object sender, DataRowChangeEventArgs e)
        {

        }

        private void Table_ColumnChanging(object sender, DataColumnChangeEventArgs e)
        {

        }

        private void Table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {

        }
        /// <summary>
        /// Lists the cell under each row version as "&lt;Version:value&gt;". A version the row
        /// lacks makes the indexer throw after "&lt;Version:" is written, so the error text takes
        /// the value's place; for a newly added row, Original shows as "&lt;Original:" plus the
        /// message plus "&gt;".
        /// </summary>
        string ItemVersions(DataRow Row, DataColumn Column)
        {
            StringBuilder sb = new StringBuilder();
            DataRowVersion drv;
            // Each of the four versions (Original, Current, Proposed, Default) is tried
            // separately, so one missing version does not stop the rest.
            foreach (object o in Enum.GetValues(typeof(DataRowVersion)))
            {
                try
                {
                    drv= (DataRowVersion)o;
                    sb.Append("<");
                    sb.Append(drv.ToString());
                    sb.Append(":");
                    sb.Append(Row[Column, drv].ToString());
                    sb.Append(">");
                }
                catch (Exception ex)
                {
                    sb.Append(ex.Message);
                    sb.Append(">");
                }
            }
            
            return sb.ToString();
        }
    }
}
