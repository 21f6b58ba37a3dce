/*
 * Designer collection editor for ToolStrip item lists: it opens each menu item's drop-down before
 * editing and labels items by name and type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools.Design
{
	internal sealed class ToolStripItemCollectionEditor : ownCollectionEditor
    {

        public ToolStripItemCollectionEditor(Type type)
            : base(type)
        {

        }


        /// <summary>
        /// Each ToolStripMenuItem in the list opens its drop-down before the base editor runs;
        /// other item types are left alone.
        /// </summary>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value is System.Collections.IList)
                foreach (var item in (System.Collections.IList)value)
                    if (item is ToolStripMenuItem)
                        ((ToolStripMenuItem)item).ShowDropDown();
            return base.EditValue(context, provider, value);
        }

        protected override string GetDisplayText(object value)
        {
            // A menu item named "fileMenu" is listed as "fileMenu (ToolStripMenuItem)". Values
            // that are not ToolStripItems keep the base text.
            if (value is ToolStripItem)
                return ((ToolStripItem)value).Name + " (" + value.GetType().Name + ")";
            return base.GetDisplayText(value);
        }
    }
}
