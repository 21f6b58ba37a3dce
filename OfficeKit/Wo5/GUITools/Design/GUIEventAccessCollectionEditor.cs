/*
 * Designer collection editor for a LateBinder's event accesses. New items are wired to the edited
 * list's context, list and binder as they are created. Editing works on a plain list copy that is
 * written back into the real collection item by item. Items whose Add throws are reported in a
 * message box that offers Retry, and Retry reopens the editor with the same list. The dialog's
 * position and size are restored from and saved to application settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.Validation;

namespace IxvoTia.Wo5.GUITools.Design
{
    using Properties = IxvoTia.OfficeKit.Business.Properties;

    internal sealed class GUIEventAccessCollectionEditor : IAccessCollectionEditor
    {

        public GUIEventAccessCollectionEditor(Type type)
            : base(type)
        {

        }

        protected override Type CreateCollectionItemType()
        {
            return typeof(IGUIEventAccess);
        }

        /// <summary>
        /// Each new item receives the editor's Context, the list being edited, and the binder that
        /// owns the edited collection. It gets each of these only if it implements the matching
        /// interface.
        /// </summary>
        protected override object CreateInstance(Type itemType)
        {
            object newAccess = base.CreateInstance(itemType);
            if (newAccess is IContextProvider) ((IContextProvider)newAccess).Context = Context;
            if (newAccess is IOwnedByList) ((IOwnedByList)newAccess).ContainerList = (System.Collections.ICollection)EditList;
            if (newAccess is IOwnedByLateBinder) ((IOwnedByLateBinder)newAccess).LateBinder = (LateBinder)this.EditListOwner;
            return newAccess;
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The collection is copied into a List, so the base editor works on the copy while the
            // real collection is rebuilt afterwards.
            GUIEventAccessCollection curcoll = (GUIEventAccessCollection)value;
            List<IGUIEventAccess> eal = new List<IGUIEventAccess>();
            foreach (IGUIEventAccess ea in curcoll)
            {
                eal.Add(ea);
            }

            while (true)
            {
                // Every pass reopens the editor with the full list from the previous pass,
                // including items that failed to add.
                eal = (List<IGUIEventAccess>)base.EditValue(context, provider, eal);

                // The real collection is cleared and refilled from the edited list. Items whose
                // Add throws stay out of it and are collected in lx.
                curcoll.Clear();
                List<IGUIEventAccess> lx = new List<IGUIEventAccess>();
                StringBuilder sb = new StringBuilder();

                foreach (var ea in eal)
                {
                    try
                    {
                        curcoll.Add(ea);
                    }
                    catch (Exception ex)
                    {
                        lx.Add(ea);
                        // For an item "Save" that throws "Duplicate name", this appends "Item Save
                        // creates Exception:", a newline, the message, and two more newlines.
                        sb.AppendFormat("Item {1} creates Exception:{0}{2}{0}{0}", Environment.NewLine, ea.Name, ex.Message );
                    }
                }
                if (lx.Count == 0) break;
                // Cancel, or closing the box, ends the loop with the failing items left out of the
                // returned collection.
                if (MessageBox.Show(sb.ToString(), "EventCollection Fehler", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) != DialogResult.Retry) break;
                
            }
            return curcoll;
        }


        protected override CollectionForm CreateCollectionForm()
        {
            CollectionForm frm = base.CreateCollectionForm();

            // Handlers are removed before being added, so a form passed through here more than
            // once is not subscribed twice.
            frm.LocationChanged -= form_LocationChanged;
            frm.SizeChanged -= form_SizeChanged;

            // An empty point means no location has been saved yet. A saved location also needs a
            // Manual start position, or the form would ignore it.
            if (Properties.Settings.Default.EventAccessCollectionLocation != Point.Empty)
            {
                frm.Location = Properties.Settings.Default.EventAccessCollectionLocation;
                frm.StartPosition = FormStartPosition.Manual;
            }
            if (Properties.Settings.Default.EventAccessCollectionSize != Size.Empty)
            {
                frm.Size = Properties.Settings.Default.EventAccessCollectionSize;
            }

            // The move and resize handlers are attached only after the saved values are applied,
            // so restoring does not trigger a write back to the settings.
            frm.LocationChanged += form_LocationChanged;
            frm.SizeChanged += form_SizeChanged;

            frm.FormClosed -= form_FormClosed;
            frm.FormClosed += form_FormClosed;

            return frm;
        }

        private void form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The handlers only change the in-memory settings; they are persisted when the form
            // closes.
            Properties.Settings.Default.Save();
        }

        void form_SizeChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.EventAccessCollectionSize = ((CollectionForm)sender).Size;
        }

        void form_LocationChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.EventAccessCollectionLocation = ((CollectionForm)sender).Location;
        } 
    }
}
