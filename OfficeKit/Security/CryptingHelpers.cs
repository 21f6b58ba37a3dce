using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace IxvoTia.OfficeKit.Security
{
    /// <summary>
    /// Hashing, comparing and en-/decrypting of byte arrays, as the framework uses them for
    /// passwords (salted with the company key), identities and the logon information.
    /// </summary>
    public static class CryptingHelpers
    {
        private static readonly RandomNumberGenerator Random = new RNGCryptoServiceProvider();

        /// <summary>
        /// SHA-1 hash of the text (UTF-8) followed by the salt; a null text counts as empty.
        /// </summary>
        public static byte[] CreateSHAHash(string Text, byte[] Salt)
        {
            return CreateSHAHash(Encoding.UTF8.GetBytes(Text ?? String.Empty), Salt);
        }

        /// <summary>
        /// SHA-1 hash of the data.
        /// </summary>
        public static byte[] CreateSHAHash(byte[] Data)
        {
            return CreateSHAHash(Data, null);
        }

        /// <summary>
        /// SHA-1 hash of the data followed by the salt (20 bytes).
        /// </summary>
        public static byte[] CreateSHAHash(byte[] Data, byte[] Salt)
        {
            byte[] input = Concat(Data, Salt);
            using (SHA1 sha = SHA1.Create())
            {
                return sha.ComputeHash(input);
            }
        }

        /// <summary>
        /// True when both arrays hold the same bytes. A missing (null) array equals nothing, not
        /// even another missing one: a failed decryption must never count as a match.
        /// </summary>
        public static bool ByteArraysEqual(byte[] A, byte[] B)
        {
            if (A == null || B == null)
                return false;
            if (A.Length != B.Length)
                return false;
            for (int i = 0; i < A.Length; i++)
            {
                if (A[i] != B[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Cryptographically random bytes.
        /// </summary>
        public static byte[] CreateRandomArray(int Length)
        {
            byte[] data = new byte[Length];
            lock (Random)
            {
                Random.GetBytes(data);
            }
            return data;
        }

        /// <summary>
        /// Key material of the given length taken from an assembly's identity: its name, public
        /// key token and, if asked for, its version. The same assembly always gives the same bytes.
        /// </summary>
        public static byte[] CreateCryptoArray(Assembly Source, int Length, bool WithVersion)
        {
            if (Source == null)
                throw new ArgumentNullException("Source");

            AssemblyName name = Source.GetName();
            StringBuilder sb = new StringBuilder(name.Name);
            byte[] token = name.GetPublicKeyToken();
            if (token != null)
            {
                foreach (byte b in token)
                    sb.Append(b.ToString("x2"));
            }
            if (WithVersion && name.Version != null)
                sb.Append(name.Version.ToString());

            return CreateCryptoArray(Encoding.UTF8.GetBytes(sb.ToString()), Length);
        }

        /// <summary>
        /// Key material of the given length derived from the source bytes (SHA-256, chained when
        /// more bytes are needed).
        /// </summary>
        public static byte[] CreateCryptoArray(byte[] Source, int Length)
        {
            byte[] result = new byte[Length];
            int filled = 0;
            byte[] block = Source ?? new byte[0];
            using (SHA256 sha = SHA256.Create())
            {
                while (filled < Length)
                {
                    block = sha.ComputeHash(Concat(block, Source));
                    int n = Math.Min(block.Length, Length - filled);
                    Array.Copy(block, 0, result, filled, n);
                    filled += n;
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the data through the transform (an encryptor or decryptor). Returns null when the
        /// transform fails, e.g. when data is decrypted with the wrong key.
        /// </summary>
        public static byte[] Crypt(byte[] Data, ICryptoTransform Transform)
        {
            if (Data == null)
                return null;
            try
            {
                using (Transform)
                using (MemoryStream target = new MemoryStream())
                {
                    using (CryptoStream crypto = new CryptoStream(target, Transform, CryptoStreamMode.Write))
                    {
                        crypto.Write(Data, 0, Data.Length);
                        crypto.FlushFinalBlock();
                    }
                    return target.ToArray();
                }
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        private static byte[] Concat(byte[] A, byte[] B)
        {
            A = A ?? new byte[0];
            B = B ?? new byte[0];
            byte[] result = new byte[A.Length + B.Length];
            Array.Copy(A, 0, result, 0, A.Length);
            Array.Copy(B, 0, result, A.Length, B.Length);
            return result;
        }
    }
}
