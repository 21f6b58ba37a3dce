/*
 * Sets up a person import on the group-supporting import base by naming its group fixed-choice
 * table and key, adding an int type column to the first import table and keeping that column out
 * of field mapping. On the first publish it adds a filtered copy of the person type choice table
 * and relates it as parent to the type column. TypeColumn must be set by CreateExtraImportColumns
 * before mapping checks or publishing use it.
 */
namespace IxvoTia.Wo5.Datenpflege.ArtikelImport
{
    using IxvoTia.OfficeKit.ImportFramework;
    using System;
    using System.Data;
    using IxvoTia.OfficeKit.Plugin;

    public sealed class PersonImportSession : ImportSession_GroupSupport
    {
        protected const string ColumnName_TypeColumn = "_vw_Adresstyp_FixedChoiceID";


        public PersonImportSession( TargetAccess TargetAccess )
            : base( TargetAccess )
        {
            this.TableName_GroupFixedChoice = "TPersonGruppe_FixedChoice";
            this.ColumnName_GroupPrimaryKey = "PersonGruppe_FixedChoiceID";
        }

        public DataColumn TypeColumn { get; set; }

        protected override bool UseImportDataSetColumn4Mapping( DataColumn Column )
        {
            return base.UseImportDataSetColumn4Mapping( Column )
                && TypeColumn.Equals( Column ) == false;

        }
        protected override ImportMapping CreateMappingInfrastructure()
        {
            return new PersonImportMapping( this, "WINOFFICE PRO 5.1 - IMPORTMAPPING PERSON" );
        }

        protected override void CreateExtraImportColumns()
        {
            base.CreateExtraImportColumns();
            DataTable table = this.ImportDataSet.Tables[0];

            this.TypeColumn = new DataColumn( ColumnName_TypeColumn, typeof( int ) );
            // Value 1 is not among the IDs removed in PublishTablesAndFields, so defaulted rows
            // can still find a parent row.
            this.TypeColumn.DefaultValue = 1;
            table.Columns.Add( this.TypeColumn );
        }

        protected override void PublishTablesAndFields( bool IsRefresh )
        {
            // Skipped on refresh, as adding the same table and relation again would clash with the
            // existing ones.
            if ( IsRefresh == false )
            {
                DataTable personTypeFixedChoice = FillDataSet.Tables[ "TPersonTyp_FixedChoice" ];

                // Working on a copy keeps the rows in FillDataSet unchanged.
                DataTable table = personTypeFixedChoice.Copy();

                DataRow[] filter = table.Select( "[PersonTyp_FixedChoiceID] IN(2,4,6, 7, 8)" );

                // Rows are selected first and then removed, since removing them while enumerating
                // the Rows collection would fail.
                foreach ( DataRow item in filter )
                {
                    table.Rows.Remove( item );
                }

                ImportDataSet.Tables.Add( table );
                // The copied table's first key column becomes the parent and TypeColumn the child.
                ImportDataSet.Tables[0].ParentRelations.Add( DbManager.EnsurePrimaryKey( table )[0], TypeColumn );
            }

            base.PublishTablesAndFields( IsRefresh );
        }

        public int Preisgruppe { get; set; }

        public new PersonImportMapping Mapping
        {
            get
            {
                // Casts the base mapping, which CreateMappingInfrastructure creates as a
                // PersonImportMapping.
                return (PersonImportMapping) base.Mapping;
            }
        }

    }
	
}
