namespace IxvoTia.OfficeKit.Remoting.Caching
{
    /// <summary>
    /// One cached value per key type: a static slot per closed generic type.
    /// </summary>
    public static class StaticCache<TKey, TValue>
    {
        private static TValue _CachedValue;
        private static volatile bool _IsValid;

        public static bool IsValid
        {
            get { return _IsValid; }
        }

        /// <summary>Setting a value makes the cache valid.</summary>
        public static TValue CachedValue
        {
            get { return _CachedValue; }
            set
            {
                _CachedValue = value;
                _IsValid = true;
            }
        }
    }

    /// <summary>
    /// A key made of types only, for StaticCache.
    /// </summary>
    public sealed class Ctxt<T1, T2>
    {
        private Ctxt()
        {
        }
    }
}
