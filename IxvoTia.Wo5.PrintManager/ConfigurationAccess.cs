using System.Collections.Generic;
using System.Data;
using System.Reflection;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;

namespace IxvoTia.Wo5.PrintManager
{
	/// <summary>
	/// Read and write access to one stored configuration (by config name and level) holding a
	/// memento of type T: <see cref="Data"/> reads it, setting it stores it.
	/// </summary>
	internal sealed class ConfigurationAccess<T> where T : class, IMemento
	{
		private readonly AssemblyName Assembly;

		internal ConfigurationAccess(string ConfigName, DbConfigLevel Level, AssemblyName Assembly)
		{
			this.ConfigName = ConfigName;
			this.Level = Level;
			this.Assembly = Assembly;
		}

		public string ConfigName { get; private set; }

		public DbConfigLevel Level { get; private set; }

		public T Data
		{
			get { return Memento.Deserializer.FromDbConfigs(null, ConfigName, Level, Assembly) as T; }
			set { value.SerializeToDbConfig(ConfigName, Level, Assembly, false); }
		}

		/// <summary>
		/// The configurations whose names match the pattern (SQL LIKE, e.g. "LL12Print.%").
		/// </summary>
		internal static IEnumerator<ConfigurationAccess<T>> Enumerate(string NamePattern, DbConfigLevel Level, AssemblyName Assembly)
		{
			List<string> names = new List<string>();
			using (IDbAccessHelpers Db = DbManager.CreateMainDbAccess("ConfigurationAccess"))
			{
				bool opened = Db.Open();
				try
				{
					using (DataTable found = Db.DbQueryTable("SELECT AccessString FROM TConfigAccessString WHERE AccessString LIKE @Pattern ORDER BY AccessString",
						Db.CreateParameter(NamePattern, "Pattern")))
					{
						foreach (DataRow row in found.Rows)
							names.Add((string)row["AccessString"]);
					}
				}
				finally
				{
					Db.Close(opened);
				}
			}
			foreach (string name in names)
			{
				ConfigurationAccess<T> access = new ConfigurationAccess<T>(name, Level, Assembly);
				// Names without a stored memento of this type are left out.
				if (access.Data != null)
					yield return access;
			}
		}
	}
}
