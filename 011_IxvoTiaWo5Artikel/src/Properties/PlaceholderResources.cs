using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace IxvoTia.Wo5.Artikel.Properties
{
	/// <summary>
	/// Component resource manager of the article windows' designer code. The resource files did
	/// not come with the source: a resource the assembly does not carry is null, which leaves the
	/// property (e.g. a command's image) empty.
	/// </summary>
	internal sealed class PlaceholderComponentResourceManager : ComponentResourceManager
	{
		public PlaceholderComponentResourceManager(Type Type)
			: base(Type)
		{
		}

		/// <summary>
		/// The one-argument forms, which under Mono do not go through the culture overloads.
		/// </summary>
		public override object GetObject(string Name)
		{
			return GetObject(Name, null);
		}

		public override string GetString(string Name)
		{
			return GetString(Name, null);
		}

		public override object GetObject(string Name, CultureInfo Culture)
		{
			try
			{
				return base.GetObject(Name, Culture);
			}
			catch (MissingManifestResourceException)
			{
				return null;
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
