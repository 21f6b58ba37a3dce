using System.Collections.Generic;
using System.Data;
using IxvoTia.OfficeKit.Shared;

namespace IxvoTia.Wo5.PrintManager
{
	/// <summary>
	/// Clears the prefix and postfix codes (see <see cref="DataColumnParser"/>) out of the relation
	/// names of a data set, so the report engine gets relation paths of plain words that its field
	/// parsers (LL12_RelationFieldParser) can read.
	/// </summary>
	internal static class DataSetPrePostFixCleaner
	{
		internal static void CleanRelations(DataSet Data)
		{
			if (Data == null)
				return;

			List<string> usedNames = new List<string>();
			foreach (DataRelation relation in Data.Relations)
				usedNames.Add(relation.RelationName);

			foreach (DataRelation relation in Data.Relations)
			{
				string cleanName, idExtension;
				DataColumnParser.GetDataColumnFlags(relation.RelationName, out cleanName, out idExtension);
				// A name that is already clean, empty after cleaning or taken by another relation
				// stays as it is.
				if (string.IsNullOrEmpty(cleanName) || cleanName == relation.RelationName || usedNames.Contains(cleanName))
					continue;
				usedNames.Remove(relation.RelationName);
				relation.RelationName = cleanName;
				usedNames.Add(cleanName);
			}
		}
	}
}
