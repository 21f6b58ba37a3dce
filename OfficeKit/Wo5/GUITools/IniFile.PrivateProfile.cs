// Stands in for the Win32 private profile functions of kernel32 (GetPrivateProfileString,
// WritePrivateProfileString) that 019's IniFile called; kernel32 is not there under Mono.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace IxvoTia.Wo5.GUITools
{
    public partial class IniFile
    {
        /// <summary>
        /// Index of the line "[Section]" (case-insensitive), -1 when missing.
        /// </summary>
        private static int FindSection(List<string> Lines, string Section)
        {
            for (int i = 0; i < Lines.Count; i++)
                if (string.Equals(Lines[i].Trim(), "[" + Section + "]", StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        /// <summary>
        /// Index of the line "Key=..." in the section starting after line Start, -1 when missing;
        /// End is the index after the section's last line.
        /// </summary>
        private static int FindKey(List<string> Lines, int Start, string Key, out int End)
        {
            End = Start + 1;
            while (End < Lines.Count && !Lines[End].TrimStart().StartsWith("["))
                End++;
            for (int i = Start + 1; i < End; i++)
            {
                int eq = Lines[i].IndexOf('=');
                if (eq > 0 && string.Equals(Lines[i].Substring(0, eq).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private static List<string> ReadLines(string filePath)
        {
            return File.Exists(filePath) ? new List<string>(File.ReadAllLines(filePath, Encoding.Default)) : new List<string>();
        }

        private static long WritePrivateProfileString(string section, string key, string val, string filePath)
        {
            List<string> lines = ReadLines(filePath);
            int s = FindSection(lines, section);
            if (s < 0)
            {
                lines.Add("[" + section + "]");
                s = lines.Count - 1;
            }
            int end;
            int k = FindKey(lines, s, key, out end);
            if (k >= 0)
                lines[k] = key + "=" + val;
            else
                lines.Insert(end, key + "=" + val);
            File.WriteAllLines(filePath, lines.ToArray(), Encoding.Default);
            return 1;
        }

        private static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            List<string> lines = ReadLines(filePath);
            int s = FindSection(lines, section);
            int end;
            int k = s < 0 ? -1 : FindKey(lines, s, key, out end);
            string value = k < 0 ? def : lines[k].Substring(lines[k].IndexOf('=') + 1).Trim();
            if (value.Length > size - 1)
                value = value.Substring(0, size - 1);
            retVal.Length = 0;
            retVal.Append(value);
            return value.Length;
        }
    }
}
