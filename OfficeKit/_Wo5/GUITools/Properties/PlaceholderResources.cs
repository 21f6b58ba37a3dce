using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;

namespace IxvoTia.Wo5.GUITools.Properties
{
    /// <summary>
    /// Stands in for the resources of the controls whose resource files did not come with the
    /// source: a resource that is missing gives a blank transparent bitmap when its name ends
    /// with its size ("Add_16" gives 16×16), else null.
    /// </summary>
    internal static class PlaceholderResource
    {
        private static readonly Regex SizeSuffix = new Regex(@"_(?<Size>\d{1,3})$", RegexOptions.Compiled);

        internal static object Get(string name)
        {
            Match m = SizeSuffix.Match(name ?? string.Empty);
            if (!m.Success)
                return null;
            int size = int.Parse(m.Groups["Size"].Value, CultureInfo.InvariantCulture);
            if (size <= 0)
                return null;
            Bitmap blank = new Bitmap(size, size);
            using (Graphics g = Graphics.FromImage(blank))
                g.Clear(Color.Transparent);
            return blank;
        }
    }

    /// <summary>
    /// Resource manager of the strongly typed Resources class: looks in the assembly's resources,
    /// and falls back to placeholders when they are not there.
    /// </summary>
    internal sealed class PlaceholderResourceManager : ResourceManager
    {
        public PlaceholderResourceManager(string baseName, Assembly assembly)
            : base(baseName, assembly)
        {
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            try
            {
                return base.GetObject(name, culture);
            }
            catch (MissingManifestResourceException)
            {
                return PlaceholderResource.Get(name);
            }
        }

        public override string GetString(string name, CultureInfo culture)
        {
            try
            {
                return base.GetString(name, culture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Component resource manager of the designer code of a control: looks in the control's
    /// resources, and falls back to placeholders (or null, leaving the property unset) when they
    /// are not there.
    /// </summary>
    internal sealed class PlaceholderComponentResourceManager : ComponentResourceManager
    {
        public PlaceholderComponentResourceManager(Type type)
            : base(type)
        {
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            try
            {
                return base.GetObject(name, culture);
            }
            catch (MissingManifestResourceException)
            {
                return PlaceholderResource.Get(name);
            }
        }

        public override void ApplyResources(object value, string objectName, CultureInfo culture)
        {
            try
            {
                base.ApplyResources(value, objectName, culture);
            }
            catch (MissingManifestResourceException)
            {
            }
        }
    }
}
