/*
 * Builds typed TableKey values. A type name is first resolved through
 * DbTableCreator.CreateDbTableType, and the work is then handed to TableKey.CreateTypedTableKey.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
	public sealed class TableKeyCreator {
		public static TableKey CreateTypedTableKey(string TypeName, object Key) {
			return CreateTypedTableKey(DbTableCreator.CreateDbTableType(TypeName), Key);
		}

		public static TableKey CreateTypedTableKey(Type TableType, object Key) {
			return TableKey.CreateTypedTableKey(TableType, Key);
		}
	}
}
