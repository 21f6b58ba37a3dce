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
    /// with its size ("Add_16" gives 16×16), else null; the ratings' pictures (Good_16, Warning_16,
    /// Stop_16: the ratings of 020, 022, 027 and 028) are green, orange and red discs, as they tell the rating.
    /// </summary>
    public static class PlaceholderResource
    {
        private static readonly Regex SizeSuffix = new Regex(@"_(?<Size>\d{1,3})$", RegexOptions.Compiled);

        public static object Get(string name)
        {
            // An image list's stream: blank images, as many as designer code names at the most.
            if (name != null && name.EndsWith(".ImageStream", StringComparison.Ordinal))
            {
                var images = new Image[64];
                var list = new System.Windows.Forms.ImageList();
                for (int i = 0; i < images.Length; i++)
                    list.Images.Add(images[i] = new Bitmap(16, 16));
                var streamer = list.ImageStream;
                // Mono's streamer taken from a list carries no images of its own (only deserialized
                // ones do): hand it the blank images so that a list it is given holds them.
                FieldInfo held = typeof(System.Windows.Forms.ImageListStreamer).GetField("images", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo heldSize = typeof(System.Windows.Forms.ImageListStreamer).GetField("image_size", BindingFlags.NonPublic | BindingFlags.Instance);
                if (held != null && heldSize != null && held.GetValue(streamer) == null)
                {
                    held.SetValue(streamer, images);
                    heldSize.SetValue(streamer, new Size(16, 16));
                }
                return streamer;
            }
            Match m = SizeSuffix.Match(name ?? string.Empty);
            if (!m.Success)
                return null;
            int size = int.Parse(m.Groups["Size"].Value, CultureInfo.InvariantCulture);
            if (size <= 0)
                return null;
            Bitmap blank = new Bitmap(size, size);
            Color sign = name == "Good_16" ? Color.Green : name == "Warning_16" ? Color.Orange : name == "Stop_16" ? Color.Red : Color.Empty;
            using (Graphics g = Graphics.FromImage(blank))
            {
                g.Clear(Color.Transparent);
                if (!sign.IsEmpty)
                    using (Brush brush = new SolidBrush(sign))
                        g.FillEllipse(brush, 2, 2, 12, 12);
            }
            return blank;
        }
    }

    /// <summary>
    /// The resource set of a type whose resources did not come with the source: it holds no entries
    /// and answers each lookup with a placeholder, also for Mono's GetObject(string), which does not
    /// reach the resource manager's virtual overloads.
    /// </summary>
    internal sealed class PlaceholderResourceSet : ResourceSet
    {
        internal static readonly PlaceholderResourceSet Instance = new PlaceholderResourceSet();

        private PlaceholderResourceSet() { Table = new System.Collections.Hashtable(); }

        public override object GetObject(string name) { return PlaceholderResource.Get(name); }
        public override object GetObject(string name, bool ignoreCase) { return PlaceholderResource.Get(name); }
        public override string GetString(string name) { return null; }
        public override string GetString(string name, bool ignoreCase) { return null; }
    }

    /// <summary>
    /// Resource manager of the strongly typed Resources class: looks in the assembly's resources,
    /// and falls back to placeholders when they are not there.
    /// </summary>
    public sealed class PlaceholderResourceManager : ResourceManager
    {
        public PlaceholderResourceManager(string baseName, Assembly assembly)
            : base(baseName, assembly)
        {
        }

        protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            try
            {
                return base.InternalGetResourceSet(culture, createIfNotExists, tryParents);
            }
            catch (MissingManifestResourceException)
            {
                return PlaceholderResourceSet.Instance;
            }
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            return base.GetObject(name, culture) ?? PlaceholderResource.Get(name);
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
    public sealed class PlaceholderComponentResourceManager : ComponentResourceManager
    {
        public PlaceholderComponentResourceManager(Type type)
            : base(type)
        {
        }

        protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            try
            {
                return base.InternalGetResourceSet(culture, createIfNotExists, tryParents);
            }
            catch (MissingManifestResourceException)
            {
                return PlaceholderResourceSet.Instance;
            }
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            return base.GetObject(name, culture) ?? PlaceholderResource.Get(name);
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
