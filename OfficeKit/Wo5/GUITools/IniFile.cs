using System;
using System.Text;
using System.Runtime.InteropServices;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Thin wrapper over the private profile functions (IniFile.PrivateProfile.cs) for one INI file.
    /// </summary>
    public partial class IniFile
    {
        public string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        /// <summary>
        /// Reads a string value out of ini-file-definition.
        /// </summary>
        /// <param name="Section">
        ///          Section in which the wished value is located. </param>
        /// <param name="Key">
        ///          Key of wished value in section. </param>
        /// <returns> Value of key in given section. Empty String if there is no key-value pair or no section existing with specific
        ///          searched key. </returns>
        public string ReadString(string Section, string Key)
        {
            // Values longer than 254 characters are cut off by the API, since the buffer includes
            // the terminating null.
            System.Text.StringBuilder temp = new System.Text.StringBuilder(255);

            int i = GetPrivateProfileString(Section, Key, "", temp, 255, this.path);

            // A return of 0 covers both a missing key and a key with an empty value.
            if (i == 0)
            {
                return string.Empty;
            }
            else
            {
                return temp.ToString();
            }
        }

        /// <summary>
        /// Reads an integer(Int32) value out of ini-file-definition.
        /// </summary>
        /// <param name="Section">
        ///          Section in which the wished value is located. </param>
        /// <param name="Key">
        ///          Key of wished value in section. </param>
        /// <returns> Value of key in given section. (-1) if there is no key-value pair or no section existing with specific searched
        ///          key. </returns>
        public int ReadInteger(string Section, string Key)
        {
            System.Text.StringBuilder temp = new System.Text.StringBuilder(255);

            int i = GetPrivateProfileString(Section, Key, "", temp, 255, this.path);

            // -1 also means "missing", so a stored -1 cannot be told apart from an absent key. A
            // non-numeric text throws a FormatException.
            if (i == 0)
                return -1;
            else
                return Convert.ToInt32(temp.ToString());
        }

        /// <summary>
        /// Reads an double value out of ini-file-definition.
        /// </summary>
        /// <param name="Section">
        ///          Section in which the wished value is located. </param>
        /// <param name="Key">
        ///          Key of wished value in section. </param>
        /// <returns> Value of key in given section. (-1) if there is no key-value pair or section containing given key. </returns>
        public double ReadDouble(string Section, string Key)
        {
            System.Text.StringBuilder temp = new System.Text.StringBuilder(255);

            int i = GetPrivateProfileString(Section, Key, "", temp, 255, this.path);

            if (i == 0)
                return -1;
            else
                return Convert.ToDouble(temp.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
