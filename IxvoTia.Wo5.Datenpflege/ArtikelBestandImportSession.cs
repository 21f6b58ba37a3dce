/*
 * Configures an import session for Artikel stock data. The constructor names the group
 * fixed-choice table and its key for the group-support base. CreateExtraImportColumns adds an int
 * type column, defaulting to 1, to the first import table, and mapping then skips that column. The
 * session also holds the ValueMode and EmptyMode settings that the worker's HandleSync reads.
 */
using System;

using System.Data;

using Db = IxvoTia.OfficeKit.Plugin.DbManager;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.ImportFramework;
using IxvoTia.OfficeKit.Plugin;

namespace IxvoTia.Wo5.Datenpflege
{
    class ArtikelBestandImportSession
        :
        ImportSession_GroupSupport
    {
        protected const string ColumnName_TypeColumn = "_Artikeltyp_FixedChoiceID";
        

        public ArtikelBestandImportSession(TargetAccess TargetAccess)
            :
            base(TargetAccess)
        {
            // The base uses these names for group handling; they have to match the tables the
            // worker's group handler writes to.
            this.TableName_GroupFixedChoice = "TArtikelGruppe_FixedChoice";
            this.ColumnName_GroupPrimaryKey = "ArtikelGruppe_FixedChoiceID";
        }

        public DataColumn TypeColumn
        { 
            get; 
            set;
        }

        protected override bool UseImportDataSetColumn4Mapping(DataColumn Column)
        {
            // This relies on CreateExtraImportColumns having set TypeColumn first; while
            // TypeColumn is null, the Equals call throws.
            return base.UseImportDataSetColumn4Mapping(Column) && !TypeColumn.Equals(Column);
        }

        protected override ImportMapping CreateMappingInfrastructure()
        {
            return new ArtikelBestandImportMapping(this, "WINOFFICE PRO 5.2 - IMPORTMAPPING ARTIKELBESTAND");
        }

        protected override void CreateExtraImportColumns()
        {
            base.CreateExtraImportColumns();

            DataTable T_ID = base.ImportDataSet.Tables[0];

            DataColumn DC_Typ = new DataColumn(ColumnName_TypeColumn, typeof(int));
            // When the column is added, existing import rows get the default of 1, and new rows
            // get it too.
            DC_Typ.DefaultValue = 1;
            T_ID.Columns.Add(DC_Typ);
            this.TypeColumn = DC_Typ;
        }

        public new ArtikelBestandImportMapping Mapping
        {
            get
            {
                // The cast holds only for a mapping built by CreateMappingInfrastructure above.
                return (ArtikelBestandImportMapping)base.Mapping;
            }
        }

        public BestandValueMode ValueMode
        {
            get;
            set;
        }
        public BestandNullMode EmptyMode
        {
            get;
            set;
        }
    }
}
