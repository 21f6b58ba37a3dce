/*
 * Collects event-access items for the designer and passes the collection's designer context and
 * late binder on to each item as it is inserted, replaced or keyed. On insert, an item whose name
 * is already present is dropped silently instead of replacing the existing entry.
 */
using System.ComponentModel;

using IxvoTia.Wo5.GUITools.Design;
using System.Drawing.Design;

using IxvoTia.OfficeKit.Business.TypeDescription;

namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects
{
	[Editor("IxvoTia.Wo5.GUITools.Design.GUIEventAccessCollectionEditor", typeof(UITypeEditor))]
	public sealed class GUIEventAccessCollection : IEventAccessCollection, IContextProvider
	{
		private LateBinder Owner;
		public GUIEventAccessCollection(LateBinder Owner)
		{
			this.Owner = Owner;
		}

		protected override string GetKeyForItem(IEventAccess item)
		{
			SpreadContext(item);
			return base.GetKeyForItem(item);
		}

		protected override void InsertItem(int index, IEventAccess item)
		{
			if (Contains(item.Name))
				return;
			SpreadContext(item);
			base.InsertItem(index, item);
		}

		protected override void SetItem(int index, IEventAccess item)
		{
			SpreadContext(item);
			base.SetItem(index, item);
		}

		private void SpreadContext(IEventAccess item)
		{
			// The context is handed on only once one has been set, so setting Context to null
			// never clears an item's existing context.
			if (item is IContextProvider && _Context != null)
				((IContextProvider)item).Context = _Context;

			if (item is IxvoTia.Wo5.GUITools.Design.IOwnedByLateBinder)
				((IOwnedByLateBinder)item).LateBinder = Owner;
		}

		private ITypeDescriptorContext _Context = null;
		/// <summary>
		/// Setting this only stores the value; items already in the collection receive it the next
		/// time they pass through SpreadContext.
		/// </summary>
		public ITypeDescriptorContext Context
		{
			get { return _Context; }
			set { _Context = value; }
		}
	}
}
