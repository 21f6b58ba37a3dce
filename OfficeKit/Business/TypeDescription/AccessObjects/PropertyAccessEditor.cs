/*
 * Shows a list of objects beside a property grid; choosing an item in the list puts that item into
 * the grid for viewing and editing.
 */
using System;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Remoting.Data;

namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects
{
    public partial class PropertyAccessEditor : Form
    {
        public PropertyAccessEditor()
        {
            InitializeComponent();
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            propertyGrid1.SelectedObject = listBox1.SelectedItem;
            propertyGrid1.Invalidate();
        }
    }
}
