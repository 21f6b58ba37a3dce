using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace IxvoTia.WinOfficePro5.DataBase.Properties
{
    /// <summary>
    /// Serves the resources the forms of this part read (Properties.Resources images, the
    /// designer's "$this.Icon" and texts) as plain placeholders made in code, since the .resx
    /// files with the original pictures and texts are not part of the tree: an image named
    /// "..._16" or "..._64" is an empty bitmap of that size, an icon is the system's application
    /// icon, a text is a short neutral text.
    /// </summary>
    internal sealed class PlaceholderResources : ComponentResourceManager
    {
        private readonly Type ResourceSource;

        public PlaceholderResources(Type ResourceSource)
            : base(ResourceSource)
        {
            this.ResourceSource = ResourceSource;
        }

        public override object GetObject(string name)
        {
            return GetObject(name, null);
        }

        public override string GetString(string name)
        {
            return GetString(name, null);
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (name.EndsWith(".Icon", StringComparison.Ordinal))
                return (Icon)SystemIcons.Application.Clone();

            if (name.EndsWith(".Text", StringComparison.Ordinal))
                return GetString(name, culture);

            int size;
            int sep = name.LastIndexOf('_');
            if (sep >= 0 && int.TryParse(name.Substring(sep + 1), NumberStyles.None, CultureInfo.InvariantCulture, out size) && size > 0)
                return new Bitmap(size, size);

            return null;
        }

        public override string GetString(string name, CultureInfo culture)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            switch (ResourceSource.Name + "/" + name)
            {
                case "FirstStart/okRichTextBox1.Text":
                    return "Mit der Vollversion (Online) wird die Lizenz über das Internet abgeholt und freigeschaltet.";
                default:
                    return string.Empty;
            }
        }
    }
}
