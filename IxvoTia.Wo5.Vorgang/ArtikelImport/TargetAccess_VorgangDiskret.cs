/*
 * Acts as an import target that pastes imported article rows into an article grid instead of
 * writing them to a database. GetEmptyTargetDataSet builds the TVorgangDetail table schema and
 * adds copies of two choice tables taken from the DataSet bound to the grid. GetTargetDataSet
 * returns the same empty set whatever condition is passed. WriteDataSetToTarget hands the rows of
 * the first table to the grid helper, and the alias dictionary maps each column name to itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUITools.ArtikelGridHelpers;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.ImportFramework;
using static IxvoTia.OfficeKit.Plugin.DbManager;

namespace IxvoTia.Wo5.Vorgang.ArtikelImport
{
    internal class TargetAccess_VorgangDiskret : TargetAccess
    {
        #region Static Fields
        /// <summary>
        /// Shared by all instances and filled from the first table passed in, so later calls with
        /// other tables get that same mapping.
        /// </summary>
        private static Dictionary<string, string> _AliasToDbFieldDictionary;
        #endregion

        internal ArtikelGridHelper AGH { get; set; }

        public TargetAccess_VorgangDiskret(ArtikelGridHelper AGH) : base()
        {
            this.AGH = AGH;
        }

        public override DataSet GetEmptyTargetDataSet()
        {
            DataSet tds = new DataSet();

            DataTable dt = new DataTable("TVorgangDetail");

            dt.Columns.AddRange(new DataColumn[]
                                   {
                                       new DataColumn("VorgangDetailID", typeof (int)),
                                       new DataColumn("Artikel Nr", typeof (string)),
                                       new DataColumn("Bezeichnung", typeof (string)),
                                       new DataColumn("TypID", typeof (int)),
                                       new DataColumn("Einheit", typeof (string)),
                                       new DataColumn("MWSt", typeof (decimal)),
                                       new DataColumn("ArtikelID", typeof (int)),
                                       new DataColumn("Brutto", typeof (decimal)),
                                       new DataColumn("Netto", typeof (decimal)),
                                       new DataColumn("Preis", typeof (decimal)),
                                       new DataColumn("Abzug", typeof (decimal)),
                                       new DataColumn("Anzahl", typeof (decimal)),
                                       new DataColumn("GruppeID", typeof (int)),
                                       new DataColumn("Position", typeof (string))
                                   });
            // Column 0 numbers new rows itself and serves as the primary key, so imported rows get
            // distinct ids without the source having to supply them.
            dt.Columns[0].AutoIncrement = true;
            dt.Columns[0].Unique = true;
            dt.PrimaryKey = new DataColumn[] {dt.Columns[0]};

            tds.Tables.Add(dt);

            // Resolves the DataTable behind the grid's BindingSource to reach its DataSet; the
            // grid's DataSource must be a BindingSource, or the cast throws.
            var srcTables = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)this.AGH.ArtikelGrid.DataSource).DataSet;

            DataTable srcTVorgangDetailTyp_FixedChoice = srcTables.Tables["TVorgangDetailTyp_FixedChoice"];
            DataTable srcTBerechnungsGruppe_FixedChoice = srcTables.Tables["TBerechnungsGruppe_FixedChoice"];

            // Copies are needed because a DataTable can belong to only one DataSet at a time, so
            // the original tables stay with the grid.
            tds.Tables.Add(srcTVorgangDetailTyp_FixedChoice.Copy());
            tds.Tables.Add(srcTBerechnungsGruppe_FixedChoice.Copy());

            return tds;
        }
        
        public override Boolean WriteDataSetToTarget(DataSet TargetDataSet, DbCallbackMessage[] Callbacks)
        {
            // Select() with no filter yields the current rows, which excludes deleted ones; these
            // rows are passed to the grid helper to be pasted.
            DataRow[] rows = TargetDataSet.Tables[0].Select();
            
            this.AGH.PasteCopiedRows(rows);
            
            return true;
        }

        public override Dictionary<string, string> GetAliasToDbFieldDictionary(DataTable TargetDataTable)
        {
            if (_AliasToDbFieldDictionary == null)
            {
                _AliasToDbFieldDictionary = new Dictionary<string, string>();

                foreach (DataColumn col in TargetDataTable.Columns)
                {
                    _AliasToDbFieldDictionary[col.ColumnName] = col.ColumnName;
                }

            }

            return _AliasToDbFieldDictionary;
        }

        public override DataSet GetTargetDataSet(IxvoTia.OfficeKit.Data.Conditions.Compare.IN<int> WHERE)
        {
            return this.GetEmptyTargetDataSet();
        }
    }
}
