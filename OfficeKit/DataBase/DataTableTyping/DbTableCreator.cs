/*
 * Looks up table types by full name, only within the assembly that holds DbTableCreator, and
 * creates them through their parameterless constructor.
 */
using System;
using System.Reflection;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
	public sealed class DbTableCreator {
		public static AnyTable CreateDbTable(string TypeName) {
			return Activator.CreateInstance(CreateDbTableType(TypeName)) as AnyTable;
		}

		public static Type CreateDbTableType(string TypeName) {
			// Returns null for a name that is not found here. CreateDbTable then passes that null
			// on to Activator.CreateInstance.
			return typeof(DbTableCreator).Assembly.GetType(TypeName);
		}
	}
}
