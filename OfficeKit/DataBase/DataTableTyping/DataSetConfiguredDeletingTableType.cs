/*
 * Base for table types whose delete data set comes from GetDeleteDataSet_Configured for the key
 * type. INTConfDelTT fixes that key type to int.
 */
using System;
using System.Data;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public abstract class DataSetConfiguredDeletingTableType<PrimaryKeyType> : AnyTable where PrimaryKeyType : struct {
	protected override System.Data.DataSet GetDeleteDataSet(TableKey[] KeysForDelete) {
		return GetDeleteDataSet_Configured<PrimaryKeyType>(KeysForDelete);
	}
}

[Serializable]
public abstract class INTConfDelTT : DataSetConfiguredDeletingTableType<int> {
}
}
