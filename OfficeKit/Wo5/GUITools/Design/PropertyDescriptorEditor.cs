/*
 * Drop-down editor that lets the user pick the name of one property of the owner component behind
 * the edited IGUIPropertyAccess. EditValue groups the owner's properties by category, puts a
 * header entry before each group, and sorts each group by type name and then property name. It
 * shows the list in a GridDropDown through the editor service. The chosen entry's name becomes the
 * new value; non-string values, a missing service or owner, and a selection index below 0 leave
 * the value unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.Wo5.GUITools.Design
{
    // > .APPLIED Referenzierung wegen VS-Anforderung
    internal sealed class PropertyDescriptorEditor : UITypeEditor
    // < .APPLIED Referenzierung wegen VS-Anforderung
    {
        public PropertyDescriptorEditor()
            : base()
        { }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Only null or string values are edited; anything else is returned as it is.
            if (value != null && value.GetType() != typeof(String))
            {
                return value;
            }
            // Access the Property Browser's UI display service
            IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(
                typeof(IWindowsFormsEditorService));
            if (svc != null)
            {
                // The edited instance must be an IGUIPropertyAccess; otherwise the cast throws.
                Component Owner = ((IGUIPropertyAccess)context.Instance).Owner;
                if (Owner != null)
                {
                    PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(Owner);
                    Dictionary<String, List<NameNType>> DictCategories = new Dictionary<string, List<NameNType>>();
                    List<NameNType> Sources = new List<NameNType>();
                    String CategoryName;
                    foreach (PropertyDescriptor pd in pdc)
                    {
                        // Properties without a category are gathered under no Category.
                        CategoryName = String.IsNullOrEmpty(pd.Category) ? "no Category" : pd.Category;
                        if (!DictCategories.ContainsKey(CategoryName))
                        {
                            DictCategories.Add(CategoryName, new List<NameNType>());
                        }
                        DictCategories[CategoryName].Add(new NameNType(pd.Name, pd.PropertyType, pd.Description));
                    }
                    foreach (KeyValuePair<String, List<NameNType>> kvp in DictCategories)
                    {
                        Sources.Add(new NameNType(kvp.Key));

                        // Culture-sensitive order by type name, then by name: an Int32 property
                        // comes before any String property, and two String properties follow their
                        // names.
                        kvp.Value.Sort(delegate(NameNType v1, NameNType v2)
                            {
                                int Result = String.Compare(v1.Type.Name, v2.Type.Name);
                                return Result == 0
                                        ? String.Compare(v1.Name, v2.Name)
                                        : Result;
                            });

                        foreach (NameNType nnt in kvp.Value)
                        {
                            Sources.Add(nnt);
                        }
                    }
                    GridDropDown gdp = null;
                    // The PropertyDescriptorCollection indexer returns null when no property has
                    // that name, so no preselection is made.
                    PropertyDescriptor CurrentItem = value == null ? null : pdc[(String)value];
                    int CurrentSelectionIndex = CurrentItem == null
                            ? -1 : Sources.IndexOf(new NameNType(CurrentItem.Name, CurrentItem.PropertyType));
                    // Index 0 always holds a category header, so only indexes above 0 can be
                    // properties; -1 means the current name was not found.
                    if (CurrentSelectionIndex > 0)
                    {
                        gdp = new GridDropDown(CurrentSelectionIndex, svc);
                    }
                    if (gdp == null)
                    {
                        gdp = new GridDropDown(svc);
                    }
                    gdp.DataSource = Sources;
                    // DropDownControl returns when the drop-down closes; any Selection below 0
                    // keeps the old value.
                    svc.DropDownControl(gdp);
                    int Selection = gdp.Selection;
                    if (Selection > -1)
                    {
                        value = Sources[Selection].Name;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// The user may resize the drop-down.
        /// </summary>
        public override bool IsDropDownResizable
        {
            get { return true; }
        }

        // > .APPLIED Referenzierung wegen VS-Anforderung
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        // < .APPLIED Referenzierung wegen VS-Anforderung
        {
            return UITypeEditorEditStyle.DropDown;
        }

        // > .APPLIED Referenzierung wegen VS-Anforderung
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        // < .APPLIED Referenzierung wegen VS-Anforderung
        {
            return false;
        }
    }
}
