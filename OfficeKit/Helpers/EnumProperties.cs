using System;
using System.ComponentModel;
using System.Reflection;

namespace IxvoTia.OfficeKit.Helpers
{
    /// <summary>
    /// Text shown to the user for an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class EnumDisplayTextAttribute : Attribute
    {
        public EnumDisplayTextAttribute(string DisplayText)
        {
            this.DisplayText = DisplayText;
        }

        public string DisplayText { get; private set; }
    }

    /// <summary>
    /// Reads the attributes of an enum member: EnumDisplayText (display), Description and
    /// DefaultValue.
    /// </summary>
    public class EnumProperties<T> where T : struct
    {
        private readonly T _Enum;

        protected EnumProperties(T value)
        {
            _Enum = value;
        }

        public T Enum
        {
            get { return _Enum; }
        }

        /// <summary>
        /// The member name, which stays the same whatever display text it carries.
        /// </summary>
        public string EnumText
        {
            get { return _Enum.ToString(); }
        }

        public string Display
        {
            get { return GetDisplay(_Enum); }
        }

        public string Description
        {
            get { return GetDescription(_Enum); }
        }

        public object DefaultValue
        {
            get { return GetDefaultValue(_Enum); }
        }

        public static EnumProperties<T>[] GetAll()
        {
            T[] values = (T[])System.Enum.GetValues(typeof(T));
            EnumProperties<T>[] all = new EnumProperties<T>[values.Length];
            for (int i = 0; i < values.Length; i++)
                all[i] = new EnumProperties<T>(values[i]);
            return all;
        }

        private static A GetAttribute<A>(T value) where A : Attribute
        {
            FieldInfo fi = typeof(T).GetField(value.ToString());
            // Mono names a value that several members share (aliases of a [Flags] enum) by all of them joined with
            // commas: then the first member of that value is the one asked for
            if (fi == null)
                fi = Array.Find(typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static), f => value.Equals(f.GetValue(null)));
            if (fi == null)
                return null;
            object[] attributes = fi.GetCustomAttributes(typeof(A), false);
            return attributes.Length > 0 ? (A)attributes[0] : null;
        }

        /// <summary>
        /// The EnumDisplayText of the member, or its name when it has none.
        /// </summary>
        public static string GetDisplay(T value)
        {
            EnumDisplayTextAttribute a = GetAttribute<EnumDisplayTextAttribute>(value);
            return a != null ? a.DisplayText : value.ToString();
        }

        /// <summary>
        /// The Description of the member, or its display text when it has none.
        /// </summary>
        public static string GetDescription(T value)
        {
            DescriptionAttribute a = GetAttribute<DescriptionAttribute>(value);
            return a != null ? a.Description : GetDisplay(value);
        }

        /// <summary>
        /// The DefaultValue of the member, or null when it has none.
        /// </summary>
        public static object GetDefaultValue(T value)
        {
            DefaultValueAttribute a = GetAttribute<DefaultValueAttribute>(value);
            return a != null ? a.Value : null;
        }
    }
}
