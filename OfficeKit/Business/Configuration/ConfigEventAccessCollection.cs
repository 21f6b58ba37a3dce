using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.Configuration
{
	[Serializable]
	public sealed class ConfigEventAccessCollection : IEventAccessCollection
	{
		// to support translation from data in serialized container (ConfigPropAccess) to
		// configEvent Container, we need keep Events that dont have a resolved matching Property
		// until the ConfigPropertyAccessCollection is completely resolved;
		// until GetProperties then resolves parent Event in this case.
		private Dictionary<IPropertyAccess, List<ConfigEventAccess>> NeedResolvingList;

		/// <summary>
		/// The IConfigEventAccess branch copies the parent directly; other events wait in
		/// NeedResolvingList for their translated parent.
		/// </summary>
		public ConfigEventAccessCollection(IEventAccessCollection Source)
		{
			ConfigEventAccess DestinationEvent;

			foreach (IEventAccess SourceEvent in Source)
			{
				DestinationEvent = new ConfigEventAccess();

				DestinationEvent.EventCategory = SourceEvent.EventCategory;
				DestinationEvent.Name = SourceEvent.Name;

				if (SourceEvent is IConfigEventAccess)
				{
					IConfigEventAccess
					CEvent = (IConfigEventAccess)SourceEvent;
					DestinationEvent.EventArgsType = CEvent.EventArgsType;
					DestinationEvent.ParentPropertyAccess = CEvent.ParentPropertyAccess;
					DestinationEvent.sender = CEvent.sender;
				}
				else
				{
					DestinationEvent.EventArgsType = SourceEvent.EventArgsType.AssemblyQualifiedName;

					if (SourceEvent.ParentPropertyAccess != null)
						NeedResolving(SourceEvent.ParentPropertyAccess, DestinationEvent);

					// A null sender becomes an empty string, otherwise the type name of the sender
					// object is stored.
					DestinationEvent.sender = SourceEvent.sender == null
												? String.Empty
												: SourceEvent.sender.GetType().AssemblyQualifiedName;
				}

				this.Add(DestinationEvent);
			}
		}

		/// <summary>
		/// ConfigPropertyAccessCollection Translates Events itself, before adding to its local List
		/// ConfigEventAccessCollection can keep track, since it needs to check for Potential ParentProperties
		/// </summary>
		/// <param name="ParentProperty"></param>
		/// <param name="ConfigEvent"></param>
		private void NeedResolving(IPropertyAccess ParentProperty, ConfigEventAccess ConfigEvent)
		{
			if (NeedResolvingList == null)
				NeedResolvingList = new Dictionary<IPropertyAccess, List<ConfigEventAccess>>();

			List<ConfigEventAccess> NRLValue = null;
			if (!NeedResolvingList.TryGetValue(ParentProperty, out NRLValue))
			{
				NRLValue = new List<ConfigEventAccess>();
				NeedResolvingList.Add(ParentProperty, NRLValue);
			}

			NRLValue.Add(ConfigEvent);
		}

		public void TryResolveParentPropertyAccess(IPropertyAccess PA, IConfigPropertyAccess Translated_PA)
		{
			if (NeedResolvingList == null)
				return;

			// this combination means that we're supicios and want to know what went wrong
			if (PA == null && Translated_PA == null)
			{
				System.Text.StringBuilder MessageBuilder = new StringBuilder("LateBinder defined unmatching Properties and Events:" + Environment.NewLine);

				foreach (KeyValuePair<IPropertyAccess, List<ConfigEventAccess>> Item in NeedResolvingList)
				{
					MessageBuilder.Append("Property: ").Append(Item.Key.Name).Append(Environment.NewLine);
					foreach (ConfigEventAccess aEvent in Item.Value)
					{
						MessageBuilder.Append("\tEvent: ").Append(aEvent.Name).Append(Environment.NewLine);
					}
				}
				throw new InvalidOperationException(MessageBuilder.ToString());
			}

			List<ConfigEventAccess> NRLValue = null;
			// Only the first property to arrive for a key resolves it, because the entry is then
			// removed; the list is set back to null when it empties.
			if (NeedResolvingList.TryGetValue(PA, out NRLValue))
			{
				foreach (ConfigEventAccess aConfigEvent in NRLValue)
				{
					aConfigEvent.ParentPropertyAccess = Translated_PA;
				}
				NeedResolvingList.Remove(PA);
				if (NeedResolvingList.Count == 0)
					NeedResolvingList = null;
			}
		}
	}
}
