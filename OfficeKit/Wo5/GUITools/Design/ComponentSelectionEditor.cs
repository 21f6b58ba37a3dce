namespace IxvoTia.Wo5.GUITools.Design
{
    using System.Windows.Forms.Design;
    using System.ComponentModel.Design;
    using System;
    using System.Reflection;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Data;
    using System.Collections.Generic;
    using System.Drawing.Design;
    using System.Security.Permissions;

    /// <summary>
    /// Editor to choose one Component from all available Components
    /// </summary>
    [ReflectionPermission(SecurityAction.Demand, Unrestricted = true)]
    internal sealed class ComponentSelectionEditor : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// Creator
        /// </summary>
        public ComponentSelectionEditor()
        {
        }

        /// <summary>
        /// gets Value from Property and starts edit dialog
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [ReflectionPermission(SecurityAction.Demand, Unrestricted = true)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value != null && value.GetType().IsInstanceOfType(typeof(IComponent)))
            {
                return value;
            }

            // Access the editor service from the service provider.
            IWindowsFormsEditorService editorService =
                (IWindowsFormsEditorService)
               provider.GetService(typeof(IWindowsFormsEditorService));

            // Without the editor service the value is returned unchanged.
            if (editorService != null)
            {
                IReferenceService refsrv = (IReferenceService)provider.GetService(typeof(IReferenceService));
                IDesignerHost host = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
                // Without a designer host there is no root component to check fields against, so
                // the value is kept.
                if (host == null)
                {
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    return value;
                }

                IComponent RootComponent = host.RootComponent;
                // Every sited Component the reference service knows; CreateDataSource decides
                // which of them are listed.
                object[] components = refsrv.GetReferences(typeof(System.ComponentModel.Component));
                DataTable dt = CreateDataSource(RootComponent, components);
                OKBindingSource bs = new OKBindingSource();
                bs.DataSource = dt;
                ComponentSelectionDropDown listBox = new ComponentSelectionDropDown(editorService);
                listBox.DataSource = bs;
                // An existing component is preselected by a row filter on its site name and its
                // type name.
                Component TheComponent = value as Component;
                if (TheComponent != null && TheComponent.Site != null)
                    listBox.SetSelection(string.Format("[Name] = '{0}' AND [Type] = '{1}'", TheComponent.Site.Name, TheComponent.GetType().Name));

                // Display the drop-down control.
                editorService.DropDownControl(listBox);

                // Return the selected component.
                string Selection = listBox.Selection;
                // A null or empty selection keeps the old value; otherwise the site name is
                // resolved back to the component.
                if (!String.IsNullOrEmpty(Selection))
                {
                    value = refsrv.GetReference(Selection);
                }
            }
            return value;
        }

        /// <summary>
        /// Fills special structure with filled Values
        /// </summary>
        /// <param name="RootComponent">Root Window's Base class instance</param>
        /// <param name="components">All Components</param>
        /// <returns></returns>
        private DataTable CreateDataSource(IComponent RootComponent, object[] components)
        {
            DataTable dt = new DataTable();
            // The drop-down's filter and its Selection rely on these two column names.
            dt.Columns.AddRange(new DataColumn[2] { new DataColumn("Name", typeof(string)), new DataColumn("Type", typeof(string)) });
            foreach (object obj in components)
            {
                IComponent Component = obj as IComponent;
                if (Component.Site != null)
                {
                    string Name = Component.Site.Name;
                    Type Type = Component.GetType();

                    // A component whose name matches a field on the root type is listed only if
                    // that field passes the access check below; otherwise a message box names it
                    // and it is left out. Components with no matching field are always listed.
                    FieldInfo fieldInfo = RootComponent.GetType().GetField(Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
                    //Add Component only if no field exists or the field is not private and from same Assembly or public. 
                    if (fieldInfo == null || (fieldInfo.Attributes & FieldAttributes.FieldAccessMask) != FieldAttributes.Private && (fieldInfo.DeclaringType.Assembly == RootComponent.GetType().Assembly || (fieldInfo.Attributes & FieldAttributes.FieldAccessMask & FieldAttributes.Family) != 0))
                        dt.LoadDataRow(new object[2] { Name, Type.Name }, true);
                    else
                        System.Windows.Forms.MessageBox.Show(Name + " is private or inaccessible internal Field in BaseClass!");
                }
            }
            return dt;
        }
        /// <summary>
        /// Indicates whether the drop-down editor is resizable or a fixed size.
        /// 
        /// </summary>
        public override bool IsDropDownResizable { get { return true; } }

        /// <summary>
        /// Gets the editing style of the Edit method. This method is called to 
        /// identify the kind of UI Microsoft Visual Designer should display for the 
        /// object.
        /// </summary>
        /// <param name="context">The context</param>
        /// <returns>The editing style</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // DropDown makes the property grid show an arrow button and host the control through
            // DropDownControl.
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Determines whether an entry in a drop-down editor 
        /// should paint itself.
        /// </summary>
        /// <param name="context">A type descriptor from which to extract additional information.</param>
        /// <returns>true if an entry should paint itself, otherwise false.</returns>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
