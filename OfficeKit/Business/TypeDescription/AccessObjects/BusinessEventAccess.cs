/*
 * Wraps a reflected event of a business object so that tasks can subscribe to it through the
 * Trigger event of EventAccess. The category is ProvideValue whenever a parent property access is
 * passed in, and Unspecified otherwise. When it is built from a type descriptor provider, its name
 * is prefixed with the provider's path. It also follows the provider's owner: each OwnerChanged
 * moves the subscription from the old sender to the sender resolved for the new owner.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects
{
    class BusinessEventAccess : EventAccess, IBusinessEventAccess
    {
        public BusinessEventAccess(EventInfo Event, Object Owner)
            : base(Event.Name, EventAccessCategory.Unspecified, Event, Owner)
        { }
        public BusinessEventAccess(EventInfo Event, IPropertyAccess ParentPropertyAccess, Object Owner)
            : base(Event.Name, EventAccessCategory.ProvideValue, Event, Owner)
        {
            this.ParentPropertyAccess = ParentPropertyAccess;
        }
        /// <summary>
        /// The name joins the provider path and the event name with a dot, so the path "Order" and
        /// the event "Saved" give "Order.Saved".
        /// </summary>
        public BusinessEventAccess(IBusinessTypeDescriptorProvider Provider, EventInfo Event)
            : base(Provider.GetPath() + "." + Event.Name, EventAccessCategory.Unspecified, Event, Provider.GetOwner())
        {
            this.Provider = Provider;
            Provider.OwnerChanged += new EventHandler(Provider_OwnerChanged);
        }
        public BusinessEventAccess(IBusinessTypeDescriptorProvider Provider, EventInfo Event, IPropertyAccess ParentPropertyAccess)
            : base(Provider.GetPath() + "." + Event.Name, EventAccessCategory.ProvideValue, Event, Provider.GetOwner())
        {
            this.Provider = Provider;
            this.ParentPropertyAccess = ParentPropertyAccess;
            Provider.OwnerChanged += new EventHandler(Provider_OwnerChanged);
        }

        /// <summary>
        /// The sender is always recomputed, but it is disconnected and reconnected only while
        /// Trigger has subscribers. With none, a later subscribe connects straight to the new
        /// owner's sender.
        /// </summary>
        private void Provider_OwnerChanged(Object sender, EventArgs e)
        {
            if (isConnected)
                Connector.Disconnect(this.sender);
            this.sender = Connector.GetSender(Provider.GetOwner());
            if (isConnected)
                Connector.Connect(this.sender);
        }

        private IBusinessTypeDescriptorProvider Provider;

        public IBusinessEventAccess CreateCopy()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
