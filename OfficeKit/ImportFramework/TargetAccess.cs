/*
 * Abstract contract an import target implements: an empty DataSet in the target's shape, writing a
 * DataSet back with callback messages, an alias-to-field map per table, and a DataSet selected by
 * an IN<Int32> condition.
 */
using System;
using System.Data;
using System.Collections.Generic;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using IxvoTia.OfficeKit.Data.Conditions.Compare;

namespace IxvoTia.OfficeKit.ImportFramework
{
    public abstract class TargetAccess
    {
        public abstract DataSet GetEmptyTargetDataSet();
        public abstract bool WriteDataSetToTarget(DataSet TargetDataSet, DbCallbackMessage[] Callbacks);
        public abstract Dictionary<String, String> GetAliasToDbFieldDictionary(DataTable TargetDataTable);
        public abstract DataSet GetTargetDataSet(IN<Int32> WHERE);
    }
}
