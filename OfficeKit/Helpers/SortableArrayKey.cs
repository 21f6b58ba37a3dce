using System;
using System.Collections;

namespace IxvoTia.OfficeKit.Helpers
{
    /// <summary>
    /// An ArrayKey that sorts by its values, the first value first; values of one position are
    /// compared with the default comparer, null sorts first, a shorter key before a longer one
    /// that starts alike.
    /// </summary>
    [Serializable]
    public class SortableArrayKey : ArrayKey, IComparable<SortableArrayKey>, IComparable
    {
        public SortableArrayKey(params object[] Keys)
            : base(Keys)
        {
        }

        public int CompareTo(SortableArrayKey other)
        {
            if (object.ReferenceEquals(other, null))
                return 1;
            object[] mine = (object[])Keys;
            object[] theirs = (object[])other.Keys;
            int n = Math.Min(mine.Length, theirs.Length);
            for (int i = 0; i < n; i++)
            {
                int c = Comparer.Default.Compare(mine[i], theirs[i]);
                if (c != 0)
                    return c;
            }
            return mine.Length.CompareTo(theirs.Length);
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as SortableArrayKey);
        }
    }
}
