// Stand-in for the ADOX COM library (Microsoft ADO Ext. for DDL and Security, Interop.ADOX):
// Catalog.Create creates the empty database file of a Jet connection string, here an empty SQLite
// file for the Jet engine stand-in.
using System;
using System.IO;

namespace ADOX
{
	/// <summary>
	/// The catalog of a Jet database.
	/// </summary>
	public class Catalog
	{
		/// <summary>
		/// Creates the empty database file the connection string names as Data Source; an existing
		/// file is an error, as with Jet.
		/// </summary>
		public object Create(string ConnectString)
		{
			string file = IxvoTia.Jet.JetConnection.GetDataSourcePath(ConnectString);
			if (string.IsNullOrEmpty(file))
				throw new ArgumentException("Die Verbindungszeichenfolge nennt keine Datenbankdatei.");
			if (File.Exists(file) && new FileInfo(file).Length > 0)
				throw new IOException("Die Datenbank '" + file + "' existiert bereits.");
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			Mono.Data.Sqlite.SqliteConnection.CreateFile(file);
			using (IxvoTia.Jet.JetConnection c = new IxvoTia.Jet.JetConnection(ConnectString))
			{
				c.Open();
				c.Close();
			}
			return null;
		}
	}
}
