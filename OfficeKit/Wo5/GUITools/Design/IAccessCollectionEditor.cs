/*
 * Provides collection editors for designer properties that hold access objects. The base editor
 * passes a type-descriptor context between the editor and the edited value, records the edited
 * list and its owner, and lists IAccess items by Name. The GUI property access editor lets the
 * user edit a List copy of the collection and then rebuilds the original collection. During the
 * rebuild, plain GUIPropertyAccess items that target a control's Text become ControlText_GUIPA
 * objects, their event bindings move across, and items that throw are reported in a Retry/Cancel
 * box. The editor form's position and size are restored from application settings and saved when
 * it closes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace IxvoTia.Wo5.GUITools.Design
{
    using OfficeKit.Business;
    using OfficeKit.Business.TypeDescription.AccessObjects;
    using System.ComponentModel;
    using System.Windows.Forms.Design;
    using System.ComponentModel.Design;

    /// <summary>
    /// Base for editors whose new items need the edited list, its owner and a context; subclass
    /// CreateInstance overrides read the fields set in EditValue.
    /// </summary>
    internal class IAccessCollectionEditor : ownCollectionEditor
    {
        //Parameter to encapsulate BindingSource for choosing LateBinder
        protected object EditListOwner;

        /// <summary>
        /// Holds the last value passed to EditValue, so a subclass that edits a copy finds the copy
        /// here, not its original collection.
        /// </summary>
        protected object EditList;
        /// <summary>
        /// Createor
        /// </summary>
        /// <param name="type"></param>
        public IAccessCollectionEditor(Type type)
            : base(type)
        {

        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value is IContextProvider)
            {
                // A context already stored on the value wins over the one passed in; otherwise the
                // value adopts the caller's context, so both end up with the same one.
                if (((IContextProvider)value).Context != null)
                    context = ((IContextProvider)value).Context;
                else
                    ((IContextProvider)value).Context = context;
            }

            //Holding the former EditList to be handled in later on Edit or Created Items
            if (value is IOwnedList)
                EditListOwner = ((IOwnedList)value).Owner;
            else
                EditListOwner = null;
            // Overwritten on each call, so these fields refer only to the most recent edit.
            EditList = value;

            return base.EditValue(context, provider, value);
        }

        protected override string GetDisplayText(object value)
        {
            if (value is IAccess)
                return ((IAccess)value).Name;
            else
                return base.GetDisplayText(value);
        }
    }

    /// <summary>
    /// Editor for GUIPropertyAccesses
    /// </summary>
    internal sealed class GUIPropertyAccessCollectionEditor : IAccessCollectionEditor
    {
        /// <summary>
        /// Creator
        /// </summary>
        /// <param name="type"></param>
        public GUIPropertyAccessCollectionEditor(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// The original collection of the current edit, set before the dialog opens so
        /// CreateInstance can link new items to it instead of the temporary List copy.
        /// </summary>
        private GUIPropertyAccessCollection OwnedValue;

        /// <summary>
        /// Returns a List of possible GUIPropertyAccesses
        /// </summary>
        /// <returns></returns>
        protected override Type CreateCollectionItemType()
        {
            return typeof(IGUIPropertyAccess);
        }

        /// <summary>
        /// Helper to sign IPropertyAccesses
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        protected override object CreateInstance(Type itemType)
        {
            object NewObj = base.CreateInstance(itemType);
            // New items get the editor's context and are tied to the real collection and its owner
            // before the dialog shows them.
            if (NewObj is IContextProvider)
                ((IContextProvider)NewObj).Context = Context;
            if (NewObj is IOwnedByList)
                ((IOwnedByList)NewObj).ContainerList = (OwnedValue as System.Collections.ICollection) ?? (System.Collections.ICollection)EditList;
            if (NewObj is IOwnedByLateBinder)
                ((IOwnedByLateBinder)NewObj).LateBinder =  (IxvoTia.OfficeKit.Business.LateBinder)(OwnedValue != null ? OwnedValue.Owner : EditListOwner);
            return NewObj;
        }

        /// <summary>
        /// Overridden to insert Replace Control Text Access
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The value must be a GUIPropertyAccessCollection; any other type throws here.
            GUIPropertyAccessCollection CurrentValue = (GUIPropertyAccessCollection)value;
            OwnedValue = CurrentValue;

            //Make new List out of GUIProprertyAccessCollection
            List<IGUIPropertyAccess> NewValue = new List<IGUIPropertyAccess>();
            // The dialog edits this copy, so the original collection is untouched until the dialog
            // returns.
            foreach (IGUIPropertyAccess item in CurrentValue)
            {
                NewValue.Add(item);
            }

            // Display a Collection editor dialog box.
            List<IGUIPropertyAccess> ErrorValue;
            System.Text.StringBuilder sbErrors;
            do
            {
                // On Retry the dialog reopens with the list as last edited, including the items
                // that failed.
                NewValue = (List<IGUIPropertyAccess>)base.EditValue(context, provider, NewValue);
                // Cleared on each pass, so a retry rebuilds the collection without duplicates.
                CurrentValue.Clear();
                ErrorValue = new List<IGUIPropertyAccess>();
                sbErrors = new StringBuilder();

                foreach (IGUIPropertyAccess DisPA in NewValue)
                {
                    try
                    {
                        // Exact type check, so items already replaced by ControlText_GUIPA and
                        // other derived types are kept as they are.
                        if (DisPA.GetType() == typeof(GUIPropertyAccess))
                        {
                            // Direct case: the access reads a control's own Text property, so a
                            // ControlText_GUIPA for that control replaces it.
                            if (String.Equals(((GUIPropertyAccess)DisPA).Property, "Text") && DisPA.Owner is System.Windows.Forms.Control)
                            {
                                //Replace Generic access with ControlText_GUIPA
                                IEventAccessCollection Events = DisPA.Events;
                                if (Events != null && Events.Count > 0)
                                {//remove old Events
                                    // Events are removed from the owner's BindingEvents first so
                                    // they can be added again pointing at the replacement.
                                    LateBinder lb = ((IOwnedByLateBinder)DisPA).LateBinder;
                                    if (lb != null)//if belongs to form
                                    {//remove binding from form
                                        foreach (IGUIEventAccess Event in Events)
                                            lb.BindingEvents.Remove(Event);
                                    }

                                    IGUIPropertyAccess TextPA = new ControlText_GUIPA( DisPA.Name,(System.Windows.Forms.Control)DisPA.Owner);
                                    CurrentValue.Add(TextPA);

                                    //create new Bindings (No PropertyChangedBinding)
                                    if (lb != null)//if belongs to form
                                    {
                                        foreach (IGUIEventAccess Event in Events)
                                        {//set binding from form
                                            // An event whose name is still in BindingEvents after
                                            // the removal is not added again and keeps its old
                                            // parent access.
                                            if (!lb.BindingEvents.Contains(Event.Name))
                                            {
                                                ((GUIEventAccess)Event).ParentPropertyAccess = TextPA;
                                                ((GUIEventAccess)Event).Provider = ((GUIPropertyAccess)TextPA).Owner;
                                                lb.BindingEvents.Add(Event);
                                            }
                                        }
                                    }
                                }
                                else
                                    CurrentValue.Add(new ControlText_GUIPA(DisPA.Name, (System.Windows.Forms.Control)DisPA.Owner));
                            }
                            else if (DisPA.Owner is IGUIPropertyAccessProvider)
                            {
                                // Indirect case: the provider maps the property name to its real
                                // owner and member, and the access is replaced only when that is a
                                // control's Text.
                                GUIAccessParams TextParams = ((IGUIPropertyAccessProvider)DisPA.Owner)[((GUIPropertyAccess)DisPA).Property];
                                if (TextParams.InternalOwner is System.Windows.Forms.Control && String.Equals(TextParams.InternalAccessName, "Text"))
                                {
                                    //Replace Generic access with ControlText_GUIPA
                                    IEventAccessCollection Events = DisPA.Events;
                                    if (Events != null && Events.Count > 0)
                                    {//remove old Events
                                        LateBinder lb = ((IOwnedByLateBinder)DisPA).LateBinder;
                                        if (lb != null)//if belongs to form
                                        {//remove binding from form
                                            foreach (IGUIEventAccess Event in Events)
                                                lb.BindingEvents.Remove(Event);
                                        }

                                        // Same rebinding as the direct case, but the replacement
                                        // is built from the provider and the property name.
                                        IGUIPropertyAccess TextPA = new ControlText_GUIPA(DisPA.Name, ((GUIPropertyAccess)DisPA).Property, (IGUIPropertyAccessProvider)DisPA.Owner);
                                        CurrentValue.Add(TextPA);

                                        //create new Bindings (No PropertyChangedBinding)
                                        if (lb != null)//if belongs to form
                                        {
                                            foreach (IGUIEventAccess Event in Events)
                                            {//set binding from form
                                                if (!lb.BindingEvents.Contains(Event.Name))
                                                {
                                                    ((GUIEventAccess)Event).ParentPropertyAccess = TextPA;
                                                    ((GUIEventAccess)Event).Provider = ((GUIPropertyAccess)TextPA).Owner;
                                                    lb.BindingEvents.Add(Event);
                                                }
                                            }
                                        }
                                    }
                                    else
                                        CurrentValue.Add(new ControlText_GUIPA(DisPA.Name, ((GUIPropertyAccess)DisPA).Property, (IGUIPropertyAccessProvider)DisPA.Owner));
                                }
                                else//no Text Property, so no replacement
                                    CurrentValue.Add(DisPA);
                            }
                            else //Owner is somewhere else
                                CurrentValue.Add(DisPA);
                        }
                        else
                            CurrentValue.Add(DisPA);
                    }
                    catch (Exception ex)
                    {
                        // The failing item is left out of the rebuilt collection and reported, and
                        // the remaining items are still processed.
                        ErrorValue.Add(DisPA);
                        // Produces, for each failing item, "Item <name> creates Exception:", a
                        // line break, the message and a blank line.
                        sbErrors.AppendFormat("Item {1} creates Exception:{0}{2}{0}{0}", System.Environment.NewLine, DisPA.Name, ex.Message);
                    }
                }
            } while (ErrorValue.Count > 0 && System.Windows.Forms.MessageBox.Show(sbErrors.ToString(), "PropertyCollection Fehler", System.Windows.Forms.MessageBoxButtons.RetryCancel, System.Windows.Forms.MessageBoxIcon.Error) == System.Windows.Forms.DialogResult.Retry);

            // After Cancel on the error box, the returned collection lacks the items that failed.
            return CurrentValue;
        }

        /// <summary>
        /// Wrapper to Resize/ReLocate EditForm
        /// </summary>
        /// <returns></returns>
        protected override System.ComponentModel.Design.CollectionEditor.CollectionForm CreateCollectionForm()
        {
            System.ComponentModel.Design.CollectionEditor.CollectionForm form = base.CreateCollectionForm();
            // Removing before adding keeps one subscription of each handler.
            form.LocationChanged -= new EventHandler(form_LocationChanged);
            form.SizeChanged -= new EventHandler(form_SizeChanged);
            // Point.Empty and Size.Empty mean nothing has been saved yet, so the form keeps its
            // default placement.
            if (OfficeKit.Business.Properties.Settings.Default.PropertyAccessCollectionLocation != System.Drawing.Point.Empty)
            {//zu setzende Location atsgespeichert.
                //Willkürliches setzen (da er sich von selbst vertut) um Soll-Location zu erhalten...
                form.Location = OfficeKit.Business.Properties.Settings.Default.PropertyAccessCollectionLocation;
                // A manual start position stops the form from replacing the restored location when
                // it is shown.
                form.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            }
            if (OfficeKit.Business.Properties.Settings.Default.PropertyAccessCollectionSize != System.Drawing.Size.Empty)
            {//zu setzende Size gespeichert
                form.Size = OfficeKit.Business.Properties.Settings.Default.PropertyAccessCollectionSize;
            }
            //Nach Ändernung Location und Size speichern
            form.LocationChanged += new EventHandler(form_LocationChanged);
            // Attached only after restoring, so the restored values are not written back; later
            // moves and resizes update the settings in memory.
            form.SizeChanged += new EventHandler(form_SizeChanged);

            form.FormClosed -= new System.Windows.Forms.FormClosedEventHandler(form_FormClosed);
            form.FormClosed += new System.Windows.Forms.FormClosedEventHandler(form_FormClosed);

            return form;
        }

        private void form_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // Settings are saved to storage only when the form closes.
            OfficeKit.Business.Properties.Settings.Default.Save();
        }

        void form_SizeChanged(object sender, EventArgs e)
        {
            OfficeKit.Business.Properties.Settings.Default.PropertyAccessCollectionSize = ((System.ComponentModel.Design.CollectionEditor.CollectionForm)sender).Size;
        }
        void form_LocationChanged(object sender, EventArgs e)
        {
            OfficeKit.Business.Properties.Settings.Default.PropertyAccessCollectionLocation = ((System.ComponentModel.Design.CollectionEditor.CollectionForm)sender).Location;
        }
    }
}
