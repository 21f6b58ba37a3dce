using System;
using System.Collections.Generic;

namespace IxvoTia.OfficeKit.Remoting.Caching
{
    /// <summary>
    /// Caches the results of one method per owner type: the method is set once with Initialize, each
    /// key is computed once and then taken from the cache; safe for several threads.
    /// </summary>
    public static class CachedMethodResults<TOwner, TKey, TValue>
    {
        private static Func<TKey, TValue> Method;
        private static readonly Dictionary<TKey, TValue> Results = new Dictionary<TKey, TValue>();

        public static void Initialize(Func<TKey, TValue> Method)
        {
            lock (Results)
            {
                CachedMethodResults<TOwner, TKey, TValue>.Method = Method;
                Results.Clear();
            }
        }

        public static TValue GetValueSynchronized(TKey Key)
        {
            lock (Results)
            {
                TValue value;
                if (!Results.TryGetValue(Key, out value))
                {
                    if (Method == null)
                    {
                        throw new InvalidOperationException(typeof(TOwner).Name + ": CachedMethodResults ist nicht initialisiert.");
                    }
                    value = Method(Key);
                    Results.Add(Key, value);
                }
                return value;
            }
        }
    }
}
