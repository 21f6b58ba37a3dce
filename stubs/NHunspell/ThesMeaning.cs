/*
 * Holds a thesaurus meaning with its synonyms.
 */
using System.Collections.Generic;

namespace NHunspell
{
  public sealed class ThesMeaning
  {
    private string description;
    private List<string> synonyms;

    public ThesMeaning(string description, List<string> synonyms)
    {
      this.description = description;
      this.synonyms = synonyms;
    }

    public string Description
    {
      get { return this.description; }
    }
    public List<string> Synonyms
    {
      get { return this.synonyms; }
    }
  }
}
