/*
 * Wraps a value in a nullable holder when its type is known only at run time, as a Type or a type
 * name. GetNullable returns reference-type values unchanged. For value types it builds a
 * NullCreator<T> through reflection, and callers work with it through the abstract NullCreator
 * base, either reading the boxed nullable or adding it to a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections;

namespace IxvoTia.OfficeKit.Printing
{
    public static class StaticHelper
    {
        [Serializable()]
        abstract public class NullCreator
        {
            abstract public object GetValue();
            abstract public void AddToCollection(IDictionary Collection, string name);
        }
        [Serializable()]
        sealed private class NullCreator<T> : NullCreator
            where T : struct
        {
            public Nullable<T> Value = null;
            private delegate void CollectionAdding(string name, Nullable<T> value);
            public static implicit operator Nullable<T>(NullCreator<T> Creator)
            {
                return Creator.Value;
            }
            public NullCreator(object value)
            {
                // Only an exact boxed T is kept: with T = int, a boxed long 5 and a null value
                // both give a null Value, and no conversion is tried.
                Value = (value is T) ? new Nullable<T>((T)value) : null;
            }
            public override object GetValue()
            {
                // Boxing a Nullable<T> gives null when it has no value and a boxed T otherwise, so
                // callers never see the Nullable wrapper itself.
                return Value;
            }

            public override void AddToCollection(IDictionary Collection, string name)
            {
                try
                {
                    // Binds only to an Add method taking exactly (string, T?). Anything else, such
                    // as Hashtable's Add(object, object), fails and falls back to IDictionary.Add.
                    CollectionAdding x = (CollectionAdding)Delegate.CreateDelegate(typeof(CollectionAdding), Collection, "Add");
                    x(name, Value);
                }
                catch (Exception)
                {
                    Collection.Add(name, Value);
                }
            }
        }
        public static object GetNullable(Type UnderlyingType, object value)
        {
            if (!UnderlyingType.IsValueType)
            {
                return value;
            }
            Type T = typeof(NullCreator<>).MakeGenericType(UnderlyingType);
            return Activator.CreateInstance(T, value);
        }
        public static object GetNullable(string TypeName, object value)
        {
            // Type.GetType needs a name it can resolve, usually assembly-qualified; if it returns
            // null, the IsValueType check in the overload above throws a NullReferenceException.
            return GetNullable(Type.GetType(TypeName), value);
        }

    }
}
