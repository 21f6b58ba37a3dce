/*
 * Base for table types whose delete data set comes from GetDeleteDataSet_HardDeleting for the key
 * type. INTHardDelNoRelTT fixes that key type to int.
 */
using System;
using System.Data;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public abstract class HardDeletingNoRelationTableType<PrimaryKeyType> : AnyTable where PrimaryKeyType : struct {
	protected override System.Data.DataSet GetDeleteDataSet(TableKey[] KeysForDelete) {
		return GetDeleteDataSet_HardDeleting<PrimaryKeyType>(KeysForDelete);
	}
}

[Serializable]
public abstract class INTHardDelNoRelTT : HardDeletingNoRelationTableType<int> {
}
}
