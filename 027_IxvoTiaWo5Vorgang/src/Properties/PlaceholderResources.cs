using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace IxvoTia.Wo5.Vorgang.Properties
{
	/// <summary>
	/// Stands in for the business transactions' resources, whose resource files did not come with the
	/// source: a missing image named with its size ("Print_16") is a blank transparent bitmap of
	/// that size, any other missing resource is null.
	/// </summary>
	internal static class PlaceholderResource
	{
		internal static object Get(string Name)
		{
			int cut = Name == null ? -1 : Name.LastIndexOf('_');
			int size;
			if (cut < 0 || !int.TryParse(Name.Substring(cut + 1), NumberStyles.None, CultureInfo.InvariantCulture, out size) || size <= 0 || size > 256)
				return null;
			Bitmap blank = new Bitmap(size, size);
			using (Graphics g = Graphics.FromImage(blank))
				g.Clear(Color.Transparent);
			return blank;
		}
	}

	/// <summary>
	/// Resource manager of <see cref="Resources"/>: the assembly's resources, else placeholders.
	/// </summary>
	internal sealed class PlaceholderResourceManager : ResourceManager
	{
		public PlaceholderResourceManager(string BaseName, Assembly Assembly)
			: base(BaseName, Assembly)
		{
		}

		public override object GetObject(string Name, CultureInfo Culture)
		{
			try
			{
				return base.GetObject(Name, Culture);
			}
			catch (MissingManifestResourceException)
			{
				return PlaceholderResource.Get(Name);
			}
		}

		public override string GetString(string Name, CultureInfo Culture)
		{
			try
			{
				return base.GetString(Name, Culture);
			}
			catch (MissingManifestResourceException)
			{
				return null;
			}
		}
	}
}
