/*
 * Holds accessor objects keyed by their Name. The GUI variant also hands each accessor the
 * collection's design-time context and owning LateBinder whenever the accessor is inserted,
 * replaced or its key is read.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections.ObjectModel;
using IxvoTia.Wo5.GUITools;
using System.Drawing.Design;
using IxvoTia.Wo5.GUITools.Design;

namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects
{
    [Serializable]
    public class IAccessCollection<AccessType>:KeyedCollection<string, AccessType>
                    where AccessType:IAccess
    {
        /// <summary>
        /// A null comparer means the default string comparer, so keys are case-sensitive; a lookup
        /// dictionary is built only after more than 20 items are held.
        /// </summary>
        public IAccessCollection():base(null, 20)
        {
        }
        protected override string GetKeyForItem(AccessType item)
        {
            return item.Name;
        }
        /// <summary>
        /// Adds the items in their order (the form the designer writes for a whole list).
        /// </summary>
        public void AddRange(AccessType[] items)
        {
            // A duplicate Name makes Add throw, leaving the items before it already added.
            foreach (AccessType item in items)
            {
                Add(item);
            }
        }
    }
    [Serializable]
    public class IPropertyAccessCollection : IAccessCollection<IPropertyAccess>
    {
        public IPropertyAccessCollection()
            : base()
        {
        }
    }

    [Editor("IxvoTia.Wo5.GUITools.Design.GUIPropertyAccessCollectionEditor", typeof(UITypeEditor))]
    public sealed class GUIPropertyAccessCollection : IPropertyAccessCollection, IContextProvider
    {
        /// <summary>
        /// Given as LateBinder to every item owned by a late binder.
        /// </summary>
        public LateBinder Owner;
        public GUIPropertyAccessCollection(LateBinder Owner)
            :base()
        {
            this.Owner = Owner;
        }

        /// <summary>
        /// Key reads come from KeyedCollection itself as well as from inserts, so an item also
        /// receives context and owner whenever its key is read.
        /// </summary>
        protected override string GetKeyForItem(IPropertyAccess item)
        {
            SpreadContext(item);
            return base.GetKeyForItem(item);
        }
        protected override void InsertItem(int index, IPropertyAccess item)
        {
            SpreadContext(item);
            base.InsertItem(index, item);
        }
        protected override void SetItem(int index, IPropertyAccess item)
        {
            SpreadContext(item);
            base.SetItem(index, item);
        }
        private void SpreadContext(IPropertyAccess item)
        {
            // A null context is not pushed, so items keep any context they had; setting Context
            // later reaches existing items only on their next insert, replace or key read.
            if (item is IContextProvider && _Context != null)
                ((IContextProvider)item).Context = _Context;
            if (item is IxvoTia.Wo5.GUITools.Design.IOwnedByLateBinder)
                ((IxvoTia.Wo5.GUITools.Design.IOwnedByLateBinder)item).LateBinder = Owner;
        }
        ITypeDescriptorContext _Context;
        public ITypeDescriptorContext Context
        {
            get
            {
                return _Context;
            }
            set
            {
                _Context = value;
            }
        }
    }
}
