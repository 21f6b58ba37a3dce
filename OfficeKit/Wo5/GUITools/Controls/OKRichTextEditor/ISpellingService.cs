namespace IxvoTia.Wo5.GUITools.Controls.OKRichTextEditor
{
    /// <summary>
    /// Spelling, hyphenation and thesaurus of the text editors.
    /// </summary>
    public interface ISpellingService
    {
        bool SpellCheck(string Word);
        bool[] SpellCheck(string[] Words);

        string[] SpellSuggest(string Word);
        string[][] SpellSuggest(string[] Words);

        /// <summary>Adds a word to the user dictionary.</summary>
        bool SpellAdd(string Word);
        bool SpellAddWithAffix(string Word, string Affix);
        bool SpellRemove(string Word);
        bool SpellAddDictionary(string DicName);

        string[] SpellAnalyse(string Word);
        string[] SpellStem(string Word);
        string[] SpellGenerate(string Word, string Sample);

        /// <summary>The parts of the word between its hyphenation points.</summary>
        string[] HyphenSuggest(string Word);
        string[][] HyphenSuggest(string[] Words);

        /// <summary>Meanings of the word, each with its synonyms.</summary>
        string[][] ThesLookup(string Word);
    }
}
