// Stand-in for NHunspell's Hunspell class: spelling and suggestions hand on to the WeCantSpell.Hunspell package.
using System;
using System.Collections.Generic;
using System.Linq;
using WeCantSpell.Hunspell;

namespace NHunspell
{
    public class Hunspell : IDisposable
    {
        private WordList words;

        public Hunspell(string affFile, string dictFile)
        {
            words = WordList.CreateFromFiles(dictFile, affFile);
        }

        public bool IsDisposed { get; private set; }

        /// <summary>Adds the words of a further dictionary file (one word per line, an optional count first).</summary>
        public bool AddDictionary(string dictFile)
        {
            foreach (string line in System.IO.File.ReadAllLines(dictFile).Skip(1))
            {
                string word = line.Split('/')[0].Trim();
                if (word.Length > 0) words.Add(word);
            }
            return true;
        }

        public bool Spell(string word) { return words.Check(word); }

        // WeCantSpell ends a search for suggestions after a time on the clock (by default 250 ms in all, 50 ms a step): on a loaded
        // machine it ended before the first suggestion and the list was empty. Here 2.5 s in all, 1 s a step.
        static readonly QueryOptions Limits = new QueryOptions { TimeLimitSuggestGlobal = TimeSpan.FromMilliseconds(2500), TimeLimitSuggestStep = TimeSpan.FromSeconds(1), TimeLimitCompoundSuggest = TimeSpan.FromSeconds(1) };

        public List<string> Suggest(string word) { return words.Suggest(word, Limits).ToList(); }

        public bool Add(string word) { return words.Add(word); }

        /// <summary>Adds a word with the affix flags of an example word of the dictionary.</summary>
        public bool AddWithAffix(string word, string example)
        {
            WordEntryDetail[] details = words[example];
            if (details == null || details.Length == 0) return words.Add(word);
            return words.Add(word, details[0]);
        }

        public bool Remove(string word) { return words.Remove(word) > 0; }

        /// <summary>The morphological descriptions the dictionary holds for the word.</summary>
        public List<string> Analyze(string word)
        {
            WordEntryDetail[] details = words[word];
            return details == null ? new List<string>() : details.SelectMany(d => d.Morphs).ToList();
        }

        /// <summary>The word itself when it is a root word of the dictionary; nothing else is derived.</summary>
        public List<string> Stem(string word)
        {
            return words.ContainsEntriesForRootWord(word) ? new List<string> { word } : new List<string>();
        }

        /// <summary>The word itself when it is spelled correctly; no forms are generated.</summary>
        public List<string> Generate(string word, string sample)
        {
            return words.Check(word) ? new List<string> { word } : new List<string>();
        }

        public void Dispose()
        {
            words = null;
            IsDisposed = true;
        }
    }
}
