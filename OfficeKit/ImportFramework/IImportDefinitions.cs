/*
 * Supplies an import's schema.ini text, its mapping lines and its name.
 */
namespace IxvoTia.OfficeKit.ImportFramework
{
	public interface IImportDefinitions
	{
		string GetSchemaIni();

		string[] GetImportMappingLines();
		
		string GetName();

	}
}
