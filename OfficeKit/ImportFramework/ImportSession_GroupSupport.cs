/*
 * Gives an import session a sorted list of the groups that imported records can be assigned to,
 * for display. When the tables are published, it first builds a view over the fixed-choice group
 * table and only then runs the base publishing. The view hides the row whose key is 1 and the row
 * named like the import group. The name column is exposed as the display member, and the chosen
 * group keys are held in SelectedGroupIDs.
 */
using System.Data;
using System.Data.SqlClient;

namespace IxvoTia.OfficeKit.ImportFramework {
    public class ImportSession_GroupSupport : ImportSession {


        /// <summary>
        /// Inits a new instance of the ImportSession_GroupSupport class.
        /// </summary>
        /// <param name="TargetAccess">A wo5 database connection used to store newly imported dancers.</param>
        public ImportSession_GroupSupport(TargetAccess TargetAccess)
            : base(TargetAccess) {
            // The import group name is fixed here; the private setter means no other code can
            // change it, so the filter in PublishGroupTable always excludes this same name.
            this.NameOfImportGroup = "importiert";
        }
        protected string TableName_GroupFixedChoice = "TGruppe_FixedChoice";

        protected string ColumnName_GroupPrimaryKey = "Gruppe_FixedChoiceID";

        protected string ColumnName_GroupName = "Bezeichnung";


        protected override void PublishTablesAndFields(bool IsRefresh) {
            // The group view is rebuilt before the base tables are published, on the first publish
            // and on each refresh.
            PublishGroupTable();

            base.PublishTablesAndFields(IsRefresh);
        }

        public string NameOfImportGroup {
            get;
            private set;
        }


        protected virtual void PublishGroupTable() {

            DataTable Table_Groups = base.FillDataSet.Tables[TableName_GroupFixedChoice];

            // With the default name this yields "([Gruppe_FixedChoiceID]<>1) AND
            // ([Bezeichnung]<>'importiert')". The name is inserted unescaped, so a quote in it
            // would break the expression.
            string filter = string.Format("([{0}]<>1) AND ([{1}]<>'{2}')",
                ColumnName_GroupPrimaryKey,
                ColumnName_GroupName,
                this.NameOfImportGroup);

            string sort = "[" + ColumnName_GroupName + "]";

            // CurrentRows shows added and modified rows as they are now, and leaves deleted rows
            // out.
            this.GruppenView = new DataView(
                Table_Groups,
                filter,
                sort,
                DataViewRowState.CurrentRows);

            this.GruppenBS_DisplayMember = ColumnName_GroupName;
        }


        public DataView GruppenView { get; private set; }

        public string GruppenBS_DisplayMember { get; private set; }


        public int[] SelectedGroupIDs { get; set; }
    }
}
