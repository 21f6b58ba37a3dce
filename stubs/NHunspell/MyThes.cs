// Stand-in for NHunspell's MyThes class: plain reader of a MyThes .dat thesaurus (the .idx file is not needed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NHunspell
{
    public class MyThes
    {
        private readonly Dictionary<string, List<ThesMeaning>> entries = new Dictionary<string, List<ThesMeaning>>(StringComparer.OrdinalIgnoreCase);

        public MyThes(string idxFile, string datFile)
        {
            // The first line of a MyThes .dat file names its encoding, but this stub skips it and
            // reads the whole file as UTF-8, unlike NHunspell's MyThes, which uses the encoding
            // that line names.
            string[] lines = File.ReadAllLines(datFile, Encoding.UTF8);
            for (int i = 1; i < lines.Length; i++)
            {
                string[] head = lines[i].Split('|');
                int count;
                if (head.Length != 2 || !int.TryParse(head[1], out count)) continue;
                var meanings = new List<ThesMeaning>();
                for (int j = 0; j < count && i + 1 < lines.Length; j++)
                {
                    string[] parts = lines[++i].Split('|');
                    var synonyms = new List<string>();
                    for (int k = 2; k < parts.Length; k++) synonyms.Add(parts[k]);
                    meanings.Add(new ThesMeaning(parts.Length > 1 ? parts[1] : parts[0], synonyms));
                }
                entries[head[0]] = meanings;
            }
        }

        /// <summary>The meanings of the word, else of its stems; null when nothing is found.</summary>
        public ThesResult Lookup(string word, Hunspell stemming)
        {
            List<ThesMeaning> meanings;
            if (entries.TryGetValue(word, out meanings)) return new ThesResult(meanings, false);
            if (stemming != null)
                foreach (string stem in stemming.Stem(word))
                    if (entries.TryGetValue(stem, out meanings)) return new ThesResult(meanings, true);
            return null;
        }
    }
}
