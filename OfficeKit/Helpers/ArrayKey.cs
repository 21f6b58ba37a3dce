using System;
using System.Collections;

namespace IxvoTia.OfficeKit.Helpers
{
    /// <summary>
    /// A dictionary key made of several values; two keys are equal when they hold equal values
    /// in the same order.
    /// </summary>
    [Serializable]
    public class ArrayKey
    {
        /// <summary>
        /// The values of the key, an object[]; subclasses fill it in their constructors.
        /// </summary>
        protected object Keys;

        protected ArrayKey()
        {
            Keys = new object[0];
        }

        public ArrayKey(params object[] Keys)
        {
            this.Keys = Keys ?? new object[0];
        }

        public object this[int index]
        {
            get { return ((object[])Keys)[index]; }
        }

        public int Length
        {
            get { return ((object[])Keys).Length; }
        }

        public override bool Equals(object obj)
        {
            ArrayKey other = obj as ArrayKey;
            if (other == null)
                return false;
            if (object.ReferenceEquals(this, other))
                return true;
            object[] mine = (object[])Keys;
            object[] theirs = (object[])other.Keys;
            if (mine.Length != theirs.Length)
                return false;
            for (int i = 0; i < mine.Length; i++)
            {
                if (!object.Equals(mine[i], theirs[i]))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (object o in (object[])Keys)
                hash = unchecked(hash * 31 + (o == null ? 0 : o.GetHashCode()));
            return hash;
        }

        public override string ToString()
        {
            return string.Join("|", Array.ConvertAll((object[])Keys, o => o == null ? "<null>" : o.ToString()));
        }
    }
}
