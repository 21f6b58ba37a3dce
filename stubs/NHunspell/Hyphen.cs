// Stand-in for NHunspell's Hyphen class: plain Liang hyphenation over the patterns of a hyph_*.dic file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NHunspell
{
    public class HyphenResult
    {
        public HyphenResult(string word, string hyphenatedWord)
        {
            Word = word;
            HyphenatedWord = hyphenatedWord;
        }

        public string Word { get; private set; }

        /// <summary>The word with '=' at each break point.</summary>
        public string HyphenatedWord { get; private set; }
    }

    public class Hyphen : IDisposable
    {
        private readonly Dictionary<string, int[]> patterns = new Dictionary<string, int[]>();
        private int maxPattern;

        public Hyphen(string dictFile)
        {
            string[] lines = File.ReadAllLines(dictFile, Encoding.GetEncoding("ISO-8859-1"));
            Encoding enc = lines.Length > 0 && lines[0].Trim().ToUpperInvariant().Replace("-", "") == "UTF8" ? Encoding.UTF8 : null;
            if (enc != null) lines = File.ReadAllLines(dictFile, enc);
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                // Lines such as LEFTHYPHENMIN, RIGHTHYPHENMIN and COMPOUND settings, and
                // non-standard patterns containing '/', are skipped in this stub, whereas
                // libhyphen, which NHunspell wraps, reads those settings and applies them.
                if (line.Length == 0 || line[0] == '#' || line[0] == '%' || line.StartsWith("LEFTHYPHENMIN") || line.StartsWith("RIGHTHYPHENMIN")
                    || line.StartsWith("COMPOUND") || line.StartsWith("NOHYPHEN") || line.Contains("/")) continue;
                var letters = new StringBuilder();
                var values = new List<int> { 0 };
                foreach (char c in line)
                {
                    if (char.IsDigit(c)) values[values.Count - 1] = c - '0';
                    else { letters.Append(char.ToLowerInvariant(c)); values.Add(0); }
                }
                patterns[letters.ToString()] = values.ToArray();
                maxPattern = Math.Max(maxPattern, letters.Length);
            }
        }

        public bool IsDisposed { get; private set; }

        public HyphenResult Hyphenate(string word)
        {
            string w = "." + word.ToLowerInvariant() + ".";
            int[] points = new int[w.Length + 1];
            for (int start = 0; start < w.Length; start++)
                for (int len = 1; len <= maxPattern && start + len <= w.Length; len++)
                {
                    int[] values;
                    if (!patterns.TryGetValue(w.Substring(start, len), out values)) continue;
                    for (int k = 0; k < values.Length; k++)
                        points[start + k] = Math.Max(points[start + k], values[k]);
                }
            var sb = new StringBuilder();
            for (int i = 0; i < word.Length; i++)
            {
                // a break before letter i, keeping two letters at either end
                if (i >= 2 && i <= word.Length - 2 && points[i + 1] % 2 == 1) sb.Append('=');
                sb.Append(word[i]);
            }
            return new HyphenResult(word, sb.ToString());
        }

        public void Dispose()
        {
            patterns.Clear();
            IsDisposed = true;
        }
    }
}
