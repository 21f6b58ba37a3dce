/*
 * Copies property access descriptions into serializable ConfigPropertyAccess entries that keep the
 * name, the read and write flags and the property type as a string. The second constructor also
 * passes each kept source and copy pair to the related event collection, so events that point at
 * the source property are repointed at its copy. TranslateToConfigObjects decides for each
 * property whether it is kept, and asks the user through a message box when the type is missing.
 */
using System;
using System.Linq;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.Configuration
{
	[Serializable]
	public sealed class ConfigPropertyAccessCollection : IPropertyAccessCollection
	{
		public ConfigPropertyAccessCollection(IPropertyAccessCollection Source)
		{
			ConfigPropertyAccess Destination;
			foreach (IPropertyAccess SourceProperty in Source)
			{
				Destination = new ConfigPropertyAccess();
				if (TranslateToConfigObjects(SourceProperty, Destination))
					this.Add(Destination);
			}
		}

		public ConfigPropertyAccessCollection(IPropertyAccessCollection Source, ConfigEventAccessCollection RelatedEvents)
		{
			ConfigPropertyAccess Destination;
			foreach (IPropertyAccess SourceProperty in Source)
			{
				Destination = new ConfigPropertyAccess();
				if (TranslateToConfigObjects(SourceProperty, Destination))
				{
					this.Add(Destination);
					// Resolving right after Add matches events keyed by this exact source
					// instance; a property dropped by TranslateToConfigObjects never resolves its
					// events.
					RelatedEvents.TryResolveParentPropertyAccess(SourceProperty, Destination);
				}
			}
			// The null/null call is the closing check: it throws InvalidOperationException naming
			// each property whose events are still unmatched, and returns quietly when nothing is
			// pending.
			RelatedEvents.TryResolveParentPropertyAccess(null, null);
		}

		public static bool TranslateToConfigObjects(IPropertyAccess Source, ConfigPropertyAccess Destination)
		{
			Destination.Name = Source.Name;
			Destination.hasReadAccess = Source.hasReadAccess;
			Destination.hasWriteAccess = Source.hasWriteAccess;

			if (Source is IConfigPropertyAccess)
			{
				// Sources that are already config objects carry the type as a string, so it is
				// copied unchanged.
				Destination.PropertyType = (Source as IConfigPropertyAccess).PropertyType;
			}
			else
			{
				Type PropertyType = Source.PropertyType;

				if (PropertyType == null)
				{
					switch (System.Windows.Forms.MessageBox.Show(
						String.Format("LateBinder defines invalid PropertyAccess {1}:{0}" +
										"PropertyType not available!{0}{0}" +
										"Do you want to remove the Property from the BL-Configs available Properties?{0}" +
										"(Recommended: Yes, if the only or first invalid Property, no if the second or multiple exist...){0}{0}" +
										"Please solve the problem in the Plugins Designer.",
										Environment.NewLine,
										Source.Name),
						"BusinessLogic Konfiguration",
						System.Windows.Forms.MessageBoxButtons.YesNo,
						System.Windows.Forms.MessageBoxIcon.Exclamation))
					{
						// Yes, and any other result, drops the property; No keeps it without a
						// PropertyType being assigned to the destination.
						default:
						case System.Windows.Forms.DialogResult.Yes:
							return false;
						case System.Windows.Forms.DialogResult.No:
							return true;
					}
				}
				else
				{
					Destination.PropertyType = PropertyType.AssemblyQualifiedName;
				}
			}

			return true;
		}
	}
}
