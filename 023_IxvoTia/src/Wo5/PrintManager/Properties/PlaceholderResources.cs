using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace IxvoTia.Wo5.PrintManager.Properties
{
	/// <summary>
	/// Stands in for the print manager's resources, whose resource files did not come with the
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

	/// <summary>
	/// Component resource manager of a window's designer code: the window's resources, else
	/// placeholders (a missing text is null and leaves the property empty).
	/// </summary>
	internal sealed class PlaceholderComponentResourceManager : ComponentResourceManager
	{
		public PlaceholderComponentResourceManager(Type Type)
			: base(Type)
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

		public override void ApplyResources(object Value, string ObjectName, CultureInfo Culture)
		{
			try
			{
				base.ApplyResources(Value, ObjectName, Culture);
			}
			catch (MissingManifestResourceException)
			{
			}
		}
	}
}
