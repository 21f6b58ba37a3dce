/*
 * A design-time component that holds named property accesses and event accesses for late binding.
 * When it is sited in a designer, it follows the designer's selection and shows a floating editor
 * dialog. Setting Site moves the subscriptions from the old site's component-change and selection
 * services to the new site's services. A selection change then creates or reuses the
 * PropertyAccessEditor, narrows BindingProperties to the entries owned by the selected component,
 * and shows them. The dialog's last size and location live in two serialized fields that the
 * editor's resize and move handlers update. RefreshBindingEvents rebuilds BindingEvents and
 * reports each step to the component-change service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business.TypeDescription;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.Validation;


namespace IxvoTia.OfficeKit.Business
{
    /// <summary>
    /// The toolbox shows this component with the embedded bitmap resource named in the second
    /// attribute.
    /// </summary>
    [ToolboxItem(true)]
    [System.Drawing.ToolboxBitmap(typeof(LateBinder), "ToolboxBitmaps.LateBinder.bmp")]
    public sealed class LateBinder : Component, IValidationManager
    {
        /// <summary>
        /// The Site setter fills this from the current site; it stays null while the component is
        /// unsited.
        /// </summary>
        private IReferenceService ReferenceService;
        /// <summary>
        /// contains the Service to get Notifications from Components
        /// </summary>
        private IComponentChangeService ComponentChangeService;
        /// <summary>
        /// contains the Service to get Selections of all Components
        /// </summary>
        private ISelectionService SelectionService;
        /// <summary>
        /// contains the Service to get all Types based on their BaseType
        /// </summary>
        private ITypeDiscoveryService TypeDiscoveryService;
        /// <summary>
        /// contains the Editor for PropertyAccess
        /// </summary>
        private PropertyAccessEditor Editor;

        /// <summary>
        /// Both collections are created with this binder as their owner, so entries added to them
        /// can reach the binder and each other.
        /// </summary>
        public LateBinder()
        {
            _BindingProperties = new GUIPropertyAccessCollection(this);
            _BindingEvents = new GUIEventAccessCollection(this);
        }

        #region Site
        public override System.ComponentModel.ISite Site
        {
            get
            {
                return base.Site;
            }
            // Handlers are detached from the old site's services before base.Site changes, because
            // GetService answers from the new site afterwards. Without this, the previous
            // designer's services would keep calling into this component. Outside a designer,
            // GetService returns null and every service field stays null.
            set
            {
                //remove old (if any)
                if (ComponentChangeService != null)
                {
                    ComponentChangeService.ComponentAdded -= ComponentChangeService_ComponentAdded;
                    ComponentChangeService.ComponentAdding -= ComponentChangeService_ComponentAdding;
                    ComponentChangeService.ComponentChanged -= ComponentChangeService_ComponentChanged;
                    ComponentChangeService.ComponentChanging -= ComponentChangeService_ComponentChanging;
                    ComponentChangeService.ComponentRemoved -= ComponentChangeService_ComponentRemoved;
                    ComponentChangeService.ComponentRemoving -= ComponentChangeService_ComponentRemoving;
                    ComponentChangeService.ComponentRename -= ComponentChangeService_ComponentRename;
                }
                if (SelectionService != null)
                {
                    SelectionService.SelectionChanged -= SelectionService_SelectionChanged;
                    SelectionService.SelectionChanging -= SelectionService_SelectionChanging;
                }
                
                //call base
                base.Site = value;

                //get services from new Site
                ReferenceService = (IReferenceService)GetService(typeof(IReferenceService));

                // Each service is fetched and subscribed separately, so a site that offers only
                // some of them still works for the ones it has.
                ComponentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
                //register notifications
                if (ComponentChangeService != null)
                {
                    ComponentChangeService.ComponentAdded += ComponentChangeService_ComponentAdded;
                    ComponentChangeService.ComponentAdding += ComponentChangeService_ComponentAdding;
                    ComponentChangeService.ComponentChanged += ComponentChangeService_ComponentChanged;
                    ComponentChangeService.ComponentChanging += ComponentChangeService_ComponentChanging;
                    ComponentChangeService.ComponentRemoved += ComponentChangeService_ComponentRemoved;
                    ComponentChangeService.ComponentRemoving += ComponentChangeService_ComponentRemoving;
                    ComponentChangeService.ComponentRename += ComponentChangeService_ComponentRename;
                }

                SelectionService = (ISelectionService)GetService(typeof(ISelectionService));
                //get Selections
                if (SelectionService != null )
                {
                    SelectionService.SelectionChanged += SelectionService_SelectionChanged;
                    SelectionService.SelectionChanging += SelectionService_SelectionChanging;
                }

                // This service is only stored here.
                TypeDiscoveryService = (ITypeDiscoveryService)GetService(typeof(ITypeDiscoveryService));
            }
        }

        private void ComponentChangeService_ComponentAdded(object sender, ComponentEventArgs e)
        {
        }

        private void ComponentChangeService_ComponentAdding(object sender, ComponentEventArgs e)
        {
        }

        private void ComponentChangeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
        {
        }

        private void ComponentChangeService_ComponentChanging(object sender, ComponentChangingEventArgs e)
        {
        }

        private void ComponentChangeService_ComponentRemoved(object sender, ComponentEventArgs e)
        {
        }

        private void ComponentChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
        {
        }

        private void ComponentChangeService_ComponentRename(object sender, ComponentRenameEventArgs e)
        {
        }




        /// <summary>
        /// This runs on every designer selection change. It keeps a single editor window alive
        /// across selections and repopulates it for the primary selection.
        /// </summary>
        private void SelectionService_SelectionChanged(object sender, EventArgs e)
        {
            // Editor_Disposed sets Editor to null, so a closed dialog is replaced by a fresh one
            // on the next selection.
            if (Editor == null || Editor.IsDisposed)
            {
                Editor = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.PropertyAccessEditor();
                Editor.Disposed += Editor_Disposed;
            }

            // Only PrimarySelection is used; with a multi-selection, the other selected components
            // are ignored.
            object selectedComponent = SelectionService.PrimarySelection;
            bool showEditor = false;
            if (selectedComponent != null)
            {
                Editor.Text = selectedComponent.GetType().FullName;
                // Selecting the binder itself never opens the editor, and neither does an empty
                // selection.
                showEditor = EditOnSelect && selectedComponent != this;
            }
            ShowEditor(showEditor);

            if (showEditor)
            {
                // The filtered list shares the Context of the binder's own collection, so its
                // entries resolve against the same context.
                GUIPropertyAccessCollection ObjProperties = new GUIPropertyAccessCollection(this);
                ObjProperties.Context = BindingProperties.Context;

                // The grid is cleared before the list is rebound, so it does not keep showing an
                // entry from the previous selection.
                Editor.propertyGrid1.SelectedObject = null;
                
                // The cast to object forces a reference comparison between each entry's Owner and
                // the selected component. For example, with three entries of which two are owned
                // by the selected textBox, the list shows those two.
                foreach (GUIPropertyAccess prop in BindingProperties)
                    if ((object)prop.Owner == selectedComponent) ObjProperties.Add(prop);
                
                Editor.listBox1.DataSource = ObjProperties;
                Editor.listBox1.DisplayMember = "Name";
            }
        }

        private void SelectionService_SelectionChanging(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// This drops the reference so SelectionService_SelectionChanged knows to build a new
        /// dialog.
        /// </summary>
        void Editor_Disposed(object sender, EventArgs e)
        {
            Editor = null;
        }

        /// <summary>
        /// This keeps the stored location in step with the dialog while it is attached in
        /// ShowEditor.
        /// </summary>
        void Editor_LocationChanged(object sender, EventArgs e)
        {
            _ConfigDialogLocation = Editor.Location;
        }

        void Editor_SizeChanged(object sender, EventArgs e)
        {
            _ConfigDialogSize = Editor.Size;
        }

        /// <summary>
        /// Showing the dialog restores the stored size and location. Hiding it leaves the stored
        /// values as they were last recorded.
        /// </summary>
        private void ShowEditor(bool doShow)
        {
            if (doShow)
            {
                if (Editor != null)
                {
                    // The move and resize handlers are detached while Show runs, because Show may
                    // place the form at a default position and fire LocationChanged. That event
                    // would overwrite the stored location before it could be applied.
                    Editor.SizeChanged -= Editor_SizeChanged;
                    Editor.LocationChanged -= Editor_LocationChanged;
                    Editor.Show();
                    Editor.SizeChanged += Editor_SizeChanged;
                    Editor.LocationChanged += Editor_LocationChanged;
                    // The handlers are reattached before the stored values are applied, so these
                    // assignments write the same values back into the fields.
                    Editor.SetDesktopLocation(_ConfigDialogLocation.X, _ConfigDialogLocation.Y);
                    Editor.Size = _ConfigDialogSize;
                    Editor.BringToFront();
                }
            }
            else
            {
                // Detaching first means Hide cannot change the recorded size or location.
                Editor.SizeChanged -= Editor_SizeChanged;
                Editor.LocationChanged -= Editor_LocationChanged;
                if (Editor != null)
                    Editor.Hide();
            }
        }

        #endregion


        /// <summary>
        /// Backing field for EditOnSelect. SelectionService_SelectionChanged reads it to decide
        /// whether selecting another component shows the editor.
        /// </summary>
        private bool _EditOnSelect;
        [Description("if true, selecting a Component at DesignTime opens a LateBinding Editor Dialog")]
        [Category("KIT.ConfigDialog")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool EditOnSelect { get { return _EditOnSelect; } set { _EditOnSelect = value; } }

        /// <summary>
        /// Stored dialog size, serialized with the designer. The property getter prefers the live
        /// size while the editor is visible, and the setter also resizes an existing editor.
        /// </summary>
        private Size _ConfigDialogSize;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("KIT.ConfigDialog")]
        [Description("Last Size of the LateBinding Editor Dialog")]
        public Size ConfigDialogSize { get { if (Editor != null && Editor.Visible) return Editor.Size; else return _ConfigDialogSize; } set { _ConfigDialogSize = value; if (Editor != null) Editor.Size = value; } }


        /// <summary>
        /// Stored dialog location, handled the same way as the size. ShowEditor passes its X and Y
        /// to SetDesktopLocation.
        /// </summary>
        private Point _ConfigDialogLocation;
        [Category("KIT.ConfigDialog")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Last Position of the LateBinding Editor Dialog")]
        public Point ConfigDialogLocation { get { if (Editor != null && Editor.Visible) return Editor.Location; else return _ConfigDialogLocation; } set { _ConfigDialogLocation = value; if (Editor != null) Editor.Location = value; } }



        /// <summary>
        /// Content serialization makes the designer write the items of these read-only collections
        /// instead of assigning a new collection.
        /// </summary>
        private GUIPropertyAccessCollection _BindingProperties;
        /// <summary>
        /// hole alle BindingProperties
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("KIT.LateBinding")]
		[Description("Collection of all Named Properties for LateBinding")]
        public GUIPropertyAccessCollection BindingProperties { get { return _BindingProperties; } }

        private GUIEventAccessCollection _BindingEvents;
        /// <summary>
        /// hole alle BindingEvents
        /// </summary>
        [Category("KIT.LateBinding")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Collection of all Named Events for LateBinding")]
        public GUIEventAccessCollection BindingEvents { get { return _BindingEvents; } }

		/// <summary>
		/// Reentrancy guard: adding entries and raising change notifications inside
		/// RefreshBindingEvents could lead back into this method, and the flag makes such nested
		/// calls return at once.
		/// </summary>
		private bool LockRefreshBindingEvents;
        internal void RefreshBindingEvents()
        {
            // A nested or concurrent call returns without doing anything while a refresh is
            // running.
            if (LockRefreshBindingEvents) return;
            LockRefreshBindingEvents = true;
            try
            {
                // The rebuild only happens in the designer; at run time this method only toggles
                // the lock.
                if (DesignMode)
                {

                    IComponentChangeService ServiceCC = (IComponentChangeService)GetService(typeof(IComponentChangeService));

                    //Backup AVs
                    List<GUIEventAccess> EventsBackup = new List<GUIEventAccess>(BindingEvents.Count);
                    // The entries are copied out first because Clear empties the collection, and
                    // they are re-added from the copy.
                    foreach (GUIEventAccess ea in BindingEvents) EventsBackup.Add(ea);
                    BindingEvents.Clear();

                    //Inform Container of change
                    ServiceCC.OnComponentChanged(this, null, null, null);

                    //Restore AVs
                    foreach (GUIEventAccess ea in EventsBackup)
                    {
                        // Each entry is re-added and reported individually, so the designer
                        // registers every event access as changed as well as the binder.
                        BindingEvents.Add(ea);
                        ServiceCC.OnComponentChanged(ea, null, null, null);
                    }

                    // A final notification on the binder follows the restored collection, after
                    // the one sent for the emptied state.
                    ServiceCC.OnComponentChanged(this, null, null, null);
                }
            }
            finally
            {
                // The lock is released in finally, so an exception during the rebuild does not
                // block later refreshes.
                LockRefreshBindingEvents = false;
            }
        }



        #region IValidationManager Member

        event ValidatingEventHandler IValidationManager.Validating
        {
            add { throw new Exception("The method or operation is not implemented."); }
            remove { throw new Exception("The method or operation is not implemented."); }
        }

        event ValidatedEventHandler IValidationManager.Validated
        {
            add { throw new Exception("The method or operation is not implemented."); }
            remove { throw new Exception("The method or operation is not implemented."); }
        }

        bool IValidationManager.isValid(IPropertyAccess PropertyToValidate, ValidationResultCollection Results)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
