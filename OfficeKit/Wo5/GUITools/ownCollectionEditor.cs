/*
 * Picks the label for each item in a designer collection editor. It tries, in order, the designer
 * site name of a component, then a public string Name property, then the base editor's own text.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Collection editor of the library's designers; it lists items by their component name or
    /// their "Name" property instead of their type.
    /// </summary>
    public class ownCollectionEditor : CollectionEditor
    {
        public ownCollectionEditor(Type type)
            : base(type)
        {
        }

        protected override string GetDisplayText(object value)
        {
            if (value == null)
                return string.Empty;
            IComponent component = value as IComponent;
            if (component != null && component.Site != null && !string.IsNullOrEmpty(component.Site.Name))
                return component.Site.Name;
            PropertyInfo name = value.GetType().GetProperty("Name", BindingFlags.Instance | BindingFlags.Public);
            // Only a plain string property is read, since GetValue is called with no index
            // arguments.
            if (name != null && name.PropertyType == typeof(string) && name.GetIndexParameters().Length == 0)
            {
                string text = name.GetValue(value, null) as string;
                if (!string.IsNullOrEmpty(text))
                    return text;
            }
            // Reached when the item is unsited and has no usable Name, or when its Name is empty.
            return base.GetDisplayText(value);
        }
    }
}
