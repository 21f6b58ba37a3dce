/*
 * Shows a single-select, read-only grid of restore entries and closes with the clicked button's
 * result: Yes means restore and delete, OK means restore and keep, Cancel means skip. The caller
 * reads Selection afterwards.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.ErrorHandling
{
	partial class WiederherstellungsAuswahl : Form
    {
        public WiederherstellungsAuswahl()
        {
            this.InitializeComponent();
            this.GridWiederherstellungsdaten.MultiSelect = false;
        }
        internal WiederherstellungsAuswahl(List<WiederherstellungsInfo> FileInfos): this()
        {
            this.GridWiederherstellungsdaten.DataSource = FileInfos;
        }
        internal WiederherstellungsInfo Selection
        {
            get
            {
                System.Diagnostics.Debug.Assert(GridWiederherstellungsdaten.MultiSelect == false, "GridWiederherstellungsdaten may only have single selection!");
                
                // GetFirstRow returns -1 when no row is selected. Users cannot add or delete rows,
                // so a row index is also an index into the bound list.
                int iFirst = GridWiederherstellungsdaten.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                
                if (iFirst < 0) return null;

                return ((List<WiederherstellungsInfo>)GridWiederherstellungsdaten.DataSource)[iFirst];
            }
        }
    }
}
