/*
 * Wraps the NHunspell spell checker, hyphenator and thesaurus behind ISpellingService as a
 * disposable marshal-by-ref object. The constructor resolves dictionary paths through
 * NHunspellInfo.GetInfo. It loads an optional user.dic and optional thesaurus files from the
 * folder of the main spelling dictionary. Each array overload calls the single-word operation per
 * element and returns results at the same indices. Dispose releases the speller and the
 * hyphenator.
 */
using System;
using System.Collections.Generic;
using System.IO;

using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.Wo5.GUITools.Controls.OKRichTextEditor;

using NHunspell;

namespace IxvoTia.Wo5.Tools
{
    internal class SpellingService : KITDisposableMarshalByRefObject, ISpellingService
    {
        private Hunspell Speller;
        private Hyphen Hyphener;
        private MyThes Thesaurus;

        public SpellingService()
        {
            NHunspellInfo Info = NHunspellInfo.GetInfo();
            // The folder of the main dictionary is reused for user.dic and both thesaurus files,
            // so these must sit next to it.
            string Path = System.IO.Path.GetDirectoryName(Info.Spelling_DIC_Filename);
            string UserDic = System.IO.Path.Combine(Path, "user.dic");
            
            this.Speller = new Hunspell(Info.Spelling_AFF_Filename, Info.Spelling_DIC_Filename);
            // user.dic is optional; when present its words are added on top of the base
            // dictionary.
            if(File.Exists(UserDic))
                this.Speller.AddDictionary(UserDic);
            
            this.Hyphener = new Hyphen(Info.Hyphen_DIC_Filename);
            // Any failure while loading the thesaurus is swallowed and leaves Thesaurus null,
            // which makes ThesLookup return null while spelling and hyphenation stay usable.
            try
            {
                this.Thesaurus = new MyThes(System.IO.Path.Combine(Path, "th_de_DE.idx"), System.IO.Path.Combine(Path,"th_de_DE.dat"));
            }
            catch (Exception)
            {
                //no thesaurus, so lookup can return null
            }
        }

        #region ISpellingService Members

        public bool SpellCheck(string Word)
        {
            return Speller.Spell(Word);
        }
        /// <summary>
        /// One result per word at the same index; an empty array yields an empty result.
        /// </summary>
        public bool[] SpellCheck(string[] Words)
        {
            bool[] Result = new bool[Words.Length];
            for (int i = 0; i < Words.Length; i++)
                Result[i] = this.Speller.Spell(Words[i]);
            return Result;
        }

        public string[] SpellSuggest(string Word)
        {
            return this.Speller.Suggest(Word).ToArray();
        }
        /// <summary>
        /// Each inner array holds the suggestions for the word at the same index, and may be empty
        /// when the speller has none.
        /// </summary>
        public string[][] SpellSuggest(string[] Words)
        {
            string[][] Result = new string[Words.Length][];
            for (int i = 0; i < Words.Length; i++)
                Result[i] = this.Speller.Suggest(Words[i]).ToArray();
            return Result;
        }

        /// <summary>
        /// Changes only the loaded speller instance; nothing in this class writes the word to
        /// user.dic.
        /// </summary>
        public bool SpellAdd(string Word)
        {
            return this.Speller.Add(Word);
        }
        public bool SpellAddWithAffix(string Word, string Affix)
        {
            return this.Speller.AddWithAffix(Word, Affix);
        }

        public bool SpellRemove(string Word)
        {
            return this.Speller.Remove(Word);
        }

        /// <summary>
        /// Adds another dictionary file to the running speller, in the same way the constructor
        /// adds user.dic.
        /// </summary>
        public bool SpellAddDictionary(string DicName)
        {
            return this.Speller.AddDictionary(DicName);
        }

        public string[] SpellAnalyse(string Word)
        {
            return this.Speller.Analyze(Word).ToArray();
        }

        public string[] SpellStem(string Word)
        {
            return this.Speller.Stem(Word).ToArray();
        }

        public string[] SpellGenerate(string Word, string Sample)
        {
            return this.Speller.Generate(Word, Sample).ToArray();
        }


        /// <summary>
        /// Splits the hyphenated form at its '=' marks into pieces, e.g. "ab=cd=ef" gives ["ab",
        /// "cd", "ef"].
        /// </summary>
        public string[] HyphenSuggest(string Word)
        {
            HyphenResult Result = this.Hyphener.Hyphenate(Word);
            return Result.HyphenatedWord.Split('=');
        }
        public string[][] HyphenSuggest(string[] Words)
        {
            string[][] Result = new string[Words.Length][];
            for (int i = 0; i < Words.Length; i++)
                Result[i] = this.HyphenSuggest(Words[i]);
            return Result;
        }


        /// <summary>
        /// Each returned row is one meaning. Index 0 holds the description and the following
        /// indices hold its synonyms, e.g. description D with synonyms S1 and S2 becomes [D, S1,
        /// S2]. Returns null when no thesaurus was loaded or the lookup found nothing.
        /// </summary>
        public string[][] ThesLookup(string Word)
        {
            if (this.Thesaurus != null)
            {
                ThesResult Result = this.Thesaurus.Lookup(Word, this.Speller);
                if (Result == null)
                    return null;
                string[][] Meanings = new string[Result.Meanings.Count][];
                for (int i = 0; i < Meanings.Length; i++)
                {
                    string[] Meaning = new string[Result.Meanings[i].Synonyms.Count + 1];
                    Meaning[0] = Result.Meanings[i].Description;
                    for (int j = 1; j < Meaning.Length; j++)
                        Meaning[j] = Result.Meanings[i].Synonyms[j - 1];
                    Meanings[i] = Meaning;
                }
                return Meanings;
            }
            else
                return null;
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Each native object is released once, and its field is nulled so a second call skips it.
        /// This runs both for explicit disposal and from the finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (Speller != null && !Speller.IsDisposed)
            {
                this.Speller.Dispose();
                this.Speller = null;
            }
            if (Hyphener != null && !Hyphener.IsDisposed)
            {
                this.Hyphener.Dispose();
                this.Hyphener = null;
            }
            base.Dispose(disposing);
        }
        ~SpellingService()
        {
            this.Dispose(false);
        }
        #endregion
    }
}
