// Stand-in for the List & Label 12 engine (combit): the variable, field and dictionary collections. Each value is kept
// as given and handed to the job's LlCore, which prints it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;

namespace combit.ListLabel12
{
    public abstract class ElementCollection : IDisposable
    {
        private readonly object owner;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        protected ElementCollection(object owner) { this.owner = owner; }

        protected LlCore Core { get { return LlCore.For(owner); } }

        public int Count { get { return values.Count; } }

        public bool TryGetValue(string name, out object value) { return values.TryGetValue(name, out value); }

        public bool Contains(string name) { return values.ContainsKey(name); }

        public void Add(string name, object value)
        {
            values[name] = value;
            LlCore core = Core;
            if (core != null) Define(core, name, ToText(value));
        }

        protected abstract void Define(LlCore core, string name, string contents);

        internal static string ToText(object value)
        {
            // a value the program hands on as nullable (003's StaticHelper.GetNullable) is printed as the value it holds
            if (value is IxvoTia.OfficeKit.Printing.StaticHelper.NullCreator) value = ((IxvoTia.OfficeKit.Printing.StaticHelper.NullCreator)value).GetValue();
            if (value == null || value is DBNull) return string.Empty;
            if (value is bool) return (bool)value ? "True" : "False";
            // Every value reaches the core as text made here with the current culture, while List
            // & Label defines numbers, dates and booleans with their own field types.
            if (value is DateTime) return ((DateTime)value).ToString("g", CultureInfo.CurrentCulture);
            var f = value as IFormattable;
            return f != null ? f.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
        }

        public void AddFromDataRow(DataRow row) { AddFromDataRow(row, row.Table.TableName, null); }
        public void AddFromDataRow(DataRow row, string prefix) { AddFromDataRow(row, prefix, null); }
        public void AddFromDataRow(DataRow row, AutoDefineElementHandler handler) { AddFromDataRow(row, row.Table.TableName, handler); }

        public void AddFromDataRow(DataRow row, string prefix, AutoDefineElementHandler handler)
        {
            int progress = 0;
            AddFromDataRow(row, prefix, handler, ref progress);
        }

        /// <summary>Adds every column of the row as prefix.column (a relation chain "Parent@Child:" takes the column directly); a handler may rename, change or suppress each.</summary>
        public void AddFromDataRow(DataRow row, string prefix, AutoDefineElementHandler handler, ref int progressPercent)
        {
            if (row == null) return;
            foreach (DataColumn column in row.Table.Columns)
            {
                string name = string.IsNullOrEmpty(prefix) ? column.ColumnName : prefix + (prefix.EndsWith(":") ? "" : ".") + column.ColumnName;
                object value = row.RowState == DataRowState.Deleted ? null : row[column];
                if (handler != null)
                {
                    var e = new AutoDefineElementEventArgs(false, name, value, progressPercent);
                    handler(owner, e);
                    progressPercent = e.ProgressPercent;
                    if (e.Suppress) continue;
                    name = e.Name;
                    value = e.Value;
                }
                Add(name, value);
            }
        }

        /// <summary>Adds the public properties and fields of an object as prefix.member.</summary>
        public void AddFromObject(string prefix, object source)
        {
            if (source == null) return;
            foreach (PropertyInfo p in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (p.GetIndexParameters().Length == 0 && p.CanRead)
                    Add(prefix + "." + p.Name, p.GetValue(source, null));
            foreach (FieldInfo f in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                Add(prefix + "." + f.Name, f.GetValue(source));
        }

        public void AddFromDictionary(IDictionary dictionary) { AddFromDictionary(null, dictionary); }

        public void AddFromDictionary(string prefix, IDictionary dictionary)
        {
            if (dictionary == null) return;
            foreach (DictionaryEntry entry in dictionary)
                Add(string.IsNullOrEmpty(prefix) ? entry.Key.ToString() : prefix + (prefix.EndsWith(".") ? "" : ".") + entry.Key, entry.Value);
        }

        public void Clear() { values.Clear(); }

        public void Dispose() { values.Clear(); }
    }

    public class VariableCollection : ElementCollection
    {
        private readonly Dictionary<string, Delegate[]> userObjects = new Dictionary<string, Delegate[]>(StringComparer.OrdinalIgnoreCase);

        public VariableCollection(object owner) : base(owner) { }

        protected override void Define(LlCore core, string name, string contents) { core.LlDefineVariableExt(name, contents, 0); }

        public void AddUserObject(string name, string parameters, DrawUserObjectHandler draw) { AddUserObject(name, parameters, draw, null); }

        /// <summary>A user-drawn object: the stand-in prints its parameters as the value.</summary>
        public void AddUserObject(string name, string parameters, DrawUserObjectHandler draw, EditUserObjectHandler edit)
        {
            userObjects[name] = new Delegate[] { draw, edit };
            Add(name, parameters);
        }
    }

    public class FieldCollection : ElementCollection
    {
        public FieldCollection(object owner) : base(owner) { }

        protected override void Define(LlCore core, string name, string contents) { core.LlDefineFieldExt(name, contents, 0); }
    }

    public class ChartFieldCollection : ElementCollection
    {
        public ChartFieldCollection(object owner) : base(owner) { }

        /// <summary>
        /// Chart fields never reach the core in this stub; List &amp; Label defines each added
        /// chart field in the print engine, which this empty Define skips.
        /// </summary>
        protected override void Define(LlCore core, string name, string contents) { }
    }

    /// <summary>Display names of fields and sort orders in the designer.</summary>
    public class ListLabelDictionary
    {
        public ListLabelDictionary(object owner)
        {
            Fields = new DisplayNames();
            Variables = new DisplayNames();
            SortOrders = new DisplayNames();
            Tables = new DisplayNames();
        }

        public DisplayNames Fields { get; private set; }
        public DisplayNames Variables { get; private set; }
        public DisplayNames SortOrders { get; private set; }
        public DisplayNames Tables { get; private set; }

        public class DisplayNames
        {
            private readonly Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public void Add(string name, string displayName) { names[name] = displayName; }

            public bool Contains(string name) { return names.ContainsKey(name); }

            /// <summary>The display name given for the item, else its name (only its last part when asked).</summary>
            public string GetItemDisplayName(string name, bool lastPartOnly)
            {
                string display;
                if (names.TryGetValue(name, out display)) return display;
                if (lastPartOnly && name.Contains(".")) return name.Substring(name.LastIndexOf('.') + 1);
                return name;
            }
        }
    }
}
