/*
 * Shows the object passed to the constructor in a docked property grid for viewing and editing its
 * properties.
 */
using System;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Business.Configuration
{
    public partial class TypeInitContainerEditorForm : Form
    {
        public TypeInitContainerEditorForm(Object Container)
        {
            InitializeComponent();
            propertyGrid.SelectedObject = Container;
        }
    }
}
