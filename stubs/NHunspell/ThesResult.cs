using System.Collections.Generic;

namespace NHunspell
{
	/// <summary>
	/// Holds a list of thesaurus meanings and a flag.
	/// </summary>
	public sealed class ThesResult
	{
		//Axtributes
    private bool generatedByStem;
		private List<ThesMeaning> meanings;

		//Construction
		public ThesResult(List<ThesMeaning> meanings, bool generatedByStem)
		{
			this.meanings = meanings;
			this.generatedByStem = generatedByStem;
		}

		//Public Properties
		public bool IsGenerated
		{
			get
			{
				return generatedByStem;
			}
		}
		public List<ThesMeaning> Meanings
		{
			get
			{
				return this.meanings;
			}
		}
	}
}
