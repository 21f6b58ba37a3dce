/*
 * Supplies the import framework with the mapping for an article import session. The only mapped
 * target table is the first table of the fill data set, which is described once and then cached.
 * No existing target records are reported for any input.
 */
using System;
using System.Data;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.ImportFramework;

namespace IxvoTia.Wo5.Vorgang.ArtikelImport
{
    public sealed class ArtikelImportMapping : ImportMapping
    {
        #region Private Fields
        private TargetTableInfo[] TTInfo;
        #endregion

        #region Constructors
        public ArtikelImportMapping(ArtikelImportSession Owner, string Header) : base(Owner, Header) { }
        #endregion

        #region Overriden methidos from Base Classes

        /// <summary>
        /// Methode liefert die TargetTableInfos für die für das Mapping relevanten Tabellen
        /// </summary>
        protected override TargetTableInfo[] GetMappingTargetTableInfos(DataSet FillDataSet)
        {
            base.GetMappingTargetTableInfos(FillDataSet);

            // The info array is built on the first call and reused afterwards, so later calls with
            // a different FillDataSet still get the first table's info.
            if (this.TTInfo == null)
            {
                this.TTInfo = new TargetTableInfo[]
                              {
                                  new TargetTableInfo(FillDataSet.Tables[0])
                              };
            }

            return this.TTInfo;
        }

        public override Object[] FindAllExisting(IDbAccessHelpers Db,
                                                       Int32[] Used2TargetTable, DataTable[] UsedSyncTables,
                                                       String[][] UsedDbFields, Object[][] UsedVals)
        {
            // An empty array means that none of the imported rows matches an existing record.
            return new object[0];
        }

        #endregion

    }
}
