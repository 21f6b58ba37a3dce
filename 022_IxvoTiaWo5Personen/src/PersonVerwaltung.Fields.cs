using System.Data;
using IxvoTia.OfficeKit.Data;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonVerwaltung
    {
        // Working values of the info texts: the field values of the current row that are being
        // written into DocBuilder, and the table whose rows are being read (groups, accounts,
        // own records, preselections). Each use sets them before reading them.
        private string[] CurrentValues;
        private DataTable CurrentTable;

        // Database access held open by the window; released when the window closes.
        private IDbAccessHelpers DbAccessHelper;

        // The address window attaches no context information of its own; the base window's
        // handling (OnContextInformation) applies.
        private void AttachContextInfos()
        {
        }
    }
}
