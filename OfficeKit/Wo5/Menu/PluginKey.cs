/*
 * Value key for a plug-in made of two byte arrays. They are compared byte by byte, so separately
 * created arrays with the same contents count as equal and hash alike, as a dictionary or set key
 * needs.
 */
using System;

namespace IxvoTia.Wo5.Menu
{
    /// <summary>
    /// Identifies a plug-in by its GUID and the hash of its assembly's public key, as stored in
    /// TPlugin; two keys are equal when both byte sequences are equal.
    /// </summary>
    internal sealed class PluginKey : IEquatable<PluginKey>
    {
        private readonly byte[] GUID;
        private readonly byte[] PublicKeyHash;

        public PluginKey(byte[] GUID, byte[] PublicKeyHash)
        {
            // A null argument becomes an empty array, so SameBytes and GetHashCode never meet
            // null, and null counts the same as empty.
            this.GUID = GUID ?? new byte[0];
            this.PublicKeyHash = PublicKeyHash ?? new byte[0];
        }

        public bool Equals(PluginKey other)
        {
            return other != null && SameBytes(this.GUID, other.GUID) && SameBytes(this.PublicKeyHash, other.PublicKeyHash);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as PluginKey);
        }

        public override int GetHashCode()
        {
            int Hash = 17;
            foreach (byte B in this.GUID)
            {
                // Example: GUID {1,2} with an empty hash gives (17*31+1)*31+2 = 16370; unchecked
                // lets long inputs wrap instead of throwing.
                Hash = unchecked(Hash * 31 + B);
            }
            foreach (byte B in this.PublicKeyHash)
            {
                Hash = unchecked(Hash * 31 + B);
            }
            return Hash;
        }

        private static bool SameBytes(byte[] Left, byte[] Right)
        {
            if (Left.Length != Right.Length)
            {
                return false;
            }
            for (int i = 0; i < Left.Length; i++)
            {
                if (Left[i] != Right[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
