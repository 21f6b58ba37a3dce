/*
 * Holds the settings of one configured event as plain values: the event-args type name, the
 * category, the sender, the name and an optional parent property access. The IEventAccess members
 * are implemented explicitly as inert stubs. Subscribing to Trigger through the interface does
 * nothing, and EventArgs, EventArgsType and sender return null there. The stored strings can
 * therefore be read only through the class's own public properties.
 */
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using System;
namespace IxvoTia.OfficeKit.Business.Configuration
{
    [Serializable]
    public sealed class ConfigEventAccess :IConfigEventAccess, IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IEventAccess, IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IAccess

    {
        private String _EventArgsType;
        public String EventArgsType
        {
            get { return _EventArgsType; }
            set { _EventArgsType = value; }
        }

        private EventAccessCategory _EventCategory;
        public EventAccessCategory EventCategory 
        {
            get { return _EventCategory; }
            set { _EventCategory = value; }
        }
        
        string _sender;
        public String sender 
        {
            get { return _sender;}
            set { _sender = value; }
        }

        /// <summary>
        /// Handlers added or removed through IEventAccess are discarded, so this object never
        /// raises Trigger.
        /// </summary>
        event TaskTriggeringEventHandler IEventAccess.Trigger
        {
            add { }
            remove { }
        }

        System.EventArgs IEventAccess.EventArgs
        {
            get { return null;}
        }

        /// <summary>
        /// Through IEventAccess the type is null; the string EventArgsType above is a separate
        /// member and is not resolved into a Type.
        /// </summary>
        System.Type IEventAccess.EventArgsType
        {
            get { return null; }
        }

        object IEventAccess.sender
        {
            get { return null; }
        }
        
        IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccess _ParentPropertyAccess;
        public IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccess ParentPropertyAccess
        {
            get { return _ParentPropertyAccess; }
            set { _ParentPropertyAccess = value; }
        }

        /// <summary>
        /// Returns the parent's Name, or an empty string when no parent is set, so reading this
        /// does not fail for a missing parent.
        /// </summary>
        public string ParentPropertyAccessName
        {
            get
            {
                if (ParentPropertyAccess != null) return ParentPropertyAccess.Name;
                return string.Empty;
            }
        }
  
        private string _Name;
        public String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
        
    }
}
