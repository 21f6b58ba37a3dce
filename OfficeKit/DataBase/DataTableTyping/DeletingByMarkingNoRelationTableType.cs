/*
 * Base for table types whose delete data set comes from GetDeleteDataSet_DeletingByMarking for the
 * key type. INTMarkDelNoRelTT fixes that key type to int.
 */
using System;
using System.Data;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public abstract class DeletingByMarkingNoRelationTableType<PrimaryKeyType> : AnyTable where PrimaryKeyType : struct {
	protected override System.Data.DataSet GetDeleteDataSet(TableKey[] KeysForDelete) {
		return GetDeleteDataSet_DeletingByMarking<PrimaryKeyType>(KeysForDelete);
	}
}

[Serializable]
public abstract class INTMarkDelNoRelTT : DeletingByMarkingNoRelationTableType<int> {
}
}
