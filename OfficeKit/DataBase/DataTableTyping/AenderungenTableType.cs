/*
 * Base for table types tied to an owner table. One static TableType instance per closed generic
 * type, created once through new(), supplies the owner's primary key and name.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public abstract class AenderungenTableType<TableType> : INTHardDelNoRelTT where TableType : AnyTable, new() {
	private static TableType OwnerType = new TableType();

	public TableType OwnerTableType { get { return OwnerType; } }
	public string OwnerPrimaryKey { get { return OwnerTableType.PrimaryKey; } }
	public string OwnerTableName { get { return OwnerTableType.Name; } }
}
}
