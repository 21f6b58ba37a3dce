using System;
using System.Collections;

namespace IxvoTia.combit.ListLabel12
{
    /// <summary>One named value of a data record.</summary>
    internal sealed class LlDataItem
    {
        public LlDataItem(DictionaryEntry entry) { Name = (string)entry.Key; Value = entry.Value; }
        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    internal static class StaticHelper
    {
        /// <summary>The value itself, with DBNull as null.</summary>
        public static object GetNullable(Type type, object value) { return value is DBNull ? null : value; }
        public static object GetNullable(string typeName, object value) { return value is DBNull ? null : value; }
    }
}
