using System;
using System.Text;

namespace IxvoTia.OfficeKit.Remoting
{
    /// <summary>
    /// Security helpers shared by the framework and its tools.
    /// </summary>
    public static class FrameworkSecurity
    {
        /// <summary>
        /// Writes byte arrays (identities, keys, licence codes) as readable code numbers and back:
        /// the bytes are one big-endian number written in base 32 with the digits 0-9 and the
        /// letters A-Z without I, L, O and U, 5 bits a digit. 15 bytes are 24 digits, 20 bytes 32.
        /// </summary>
        public static class SecurityCodeNumbers
        {
            private const string Digits = "0123456789ABCDEFGHJKMNPQRSTVWXYZ";

            /// <summary>
            /// True when the character is a code digit (upper case).
            /// </summary>
            public static bool IsValid(char c)
            {
                return Digits.IndexOf(c) >= 0;
            }

            /// <summary>
            /// The code of the bytes with as many digits as the bytes need (all bits, leading
            /// zero digits included), so ToShortestByteArray gives the bytes back.
            /// </summary>
            public static string ToString(byte[] Data)
            {
                if (Data == null)
                    return String.Empty;
                return ToString(Data, (Data.Length * 8 + 4) / 5);
            }

            /// <summary>
            /// The code of the bytes with at least the given number of digits (leading zeros).
            /// </summary>
            public static string ToString(byte[] Data, int Length)
            {
                Data = Data ?? new byte[0];
                StringBuilder sb = new StringBuilder();
                // read the number from its lowest bit up, 5 bits a digit
                int bitCount = Data.Length * 8;
                for (int bit = 0; bit < bitCount; bit += 5)
                {
                    int value = 0;
                    for (int k = 0; k < 5; k++)
                    {
                        int b = bit + k;
                        if (b < bitCount && ((Data[Data.Length - 1 - b / 8] >> (b % 8)) & 1) == 1)
                            value |= 1 << k;
                    }
                    sb.Insert(0, Digits[value]);
                }
                while (sb.Length < Length)
                    sb.Insert(0, Digits[0]);
                return sb.ToString();
            }

            /// <summary>
            /// The bytes of a code, as a number of exactly Length bytes. Throws a FormatException
            /// for a character that is no code digit and an OverflowException when the number does
            /// not fit.
            /// </summary>
            public static byte[] ToBytes(string Code, int Length)
            {
                Code = Code ?? String.Empty;
                byte[] result = new byte[Length];
                for (int i = 0; i < Code.Length; i++)
                {
                    int digit = Digits.IndexOf(Code[i]);
                    if (digit < 0)
                        throw new FormatException(String.Format("'{0}' ist kein gültiges Zeichen eines Codes.", Code[i]));

                    // result = result * 32 + digit
                    int carry = digit;
                    for (int j = Length - 1; j >= 0; j--)
                    {
                        int v = (result[j] << 5) | carry;
                        result[j] = (byte)(v & 0xFF);
                        carry = v >> 8;
                    }
                    if (carry != 0)
                        throw new OverflowException("Der Code ist zu lang.");
                }
                return result;
            }

            /// <summary>
            /// The bytes of a code, as many as its digits hold in full (5 bits a digit): the
            /// counterpart of ToString(byte[]).
            /// </summary>
            public static byte[] ToShortestByteArray(string Code)
            {
                Code = Code ?? String.Empty;
                return ToBytes(Code, Code.Length * 5 / 8);
            }

            /// <summary>
            /// The code without its leading zero digits; a code of zeros only gives an empty string.
            /// </summary>
            public static string RemoveLeadingZeros(string Code)
            {
                if (Code == null)
                    return String.Empty;
                return Code.TrimStart(Digits[0]);
            }
        }
    }
}
