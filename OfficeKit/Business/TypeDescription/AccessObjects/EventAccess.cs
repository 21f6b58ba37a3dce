/*
 * Base for event wrappers that let tasks subscribe to a source event through Trigger. An
 * IEventConnector hides how the source event is hooked: by property value-change notification,
 * EventDescriptor, reflected EventInfo, forwarding EventInfo or add/remove callbacks. Every
 * connector routes the raised event into EventReceiver. The connector is attached to sender only
 * while Trigger has subscribers: the first add connects, removing the last disconnects, and
 * ChangeEvent swaps connector and sender while keeping that state. During dispatch, sender and
 * EventArgs briefly hold the raising object and its arguments, then are restored.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Reflection;

namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects
{
    public abstract class EventAccess : IEventAccess, IEventReciever
    {
        /// <summary>
        /// A PropertyDescriptor is watched for value changes. Any other descriptor is cast to
        /// EventDescriptor, so a different descriptor type throws InvalidCastException. The sender
        /// is Owner exactly as given.
        /// </summary>
        public EventAccess(String Name, EventAccessCategory EventCategory, MemberDescriptor MD, Object Owner)
        {
            if (MD is PropertyDescriptor)
            {
                Init(Name, Owner, EventCategory);
                Connector = new PropertyChangedEventConnector((PropertyDescriptor)MD, new EventHandler(EventReceiver));
            }
            else //default is EventDescriptor
            {
                Init(Name, Owner, EventCategory);
                Connector = new EventDescriptorConnector((EventDescriptor)MD, Delegate.CreateDelegate(((EventDescriptor)MD).EventType, this, this.GetType().GetMethod("EventReceiver")));
            }
        }
        /// <summary>
        /// The connector is built before Init because the stored sender comes from
        /// Connector.GetSender. For a forwarding event, that call resolves the forwarded object
        /// from Owner, which must then implement IBusinessTypeDescriptorForward or the cast throws.
        /// </summary>
        public EventAccess(String Name, EventAccessCategory EventCategory, EventInfo EI, Object Owner)
        {
            if (EI is ForwardingEventInfo)
            {
                Connector = new ForwardingEventInfoConnector((ForwardingEventInfo)EI, CreateReceiverDelegate(EI.EventHandlerType), (IBusinessTypeDescriptorForward)Owner);
            }
            else
            {
                Connector = new EventInfoConnector(EI, CreateReceiverDelegate(EI.EventHandlerType));
            }
            Init(Name, Connector.GetSender(Owner), EventCategory);
        }
        /// <summary>
        /// EventHandler types get a plain EventHandler bound by method name. Any other handler type
        /// is bound to EventReceiver as that delegate type, and Delegate.CreateDelegate throws if
        /// its signature cannot bind to (Object, EventArgs).
        /// </summary>
        private Delegate CreateReceiverDelegate(Type EventHandlerType)
        {
            //not argument type checked!!!  this is definitly an oversimplyfication!
            if (EventHandlerType == typeof(EventHandler) || EventHandlerType.IsSubclassOf(typeof(EventHandler)))
                return Delegate.CreateDelegate(typeof(EventHandler), this, "EventReceiver");
            else
                return Delegate.CreateDelegate(EventHandlerType, this, this.GetType().GetMethod("EventReceiver"));
        }

        /// <summary>
        /// Leaves Connector, sender and Name unset. While sender is null, subscribing to Trigger
        /// connects nothing, so a subclass supplies the source through ChangeEvent.
        /// </summary>
        protected internal EventAccess()
        {
        }
        /// <summary>
        /// Copies name, sender and category, and clones the prototype's connector with a delegate
        /// bound to this instance, so the copy's Trigger fires independently. Init takes
        /// ParentPropertyAccess only from a sender that is itself an IPropertyAccess. The copy
        /// stays unconnected until its Trigger gets a subscriber.
        /// </summary>
        protected EventAccess(EventAccess Prototype)
        {
            Init(Prototype.Name, Prototype.sender, Prototype.EventCategory);
            Connector = Prototype.Connector.CreateCopyForNewHandler(CreateReceiverDelegate(Prototype.Connector.HandlerType));
        }

        /// <summary>
        /// Disconnects from the old sender only when subscribers, a connector and a sender all
        /// exist. It then replaces sender and connector and reconnects to the new owner if
        /// subscribers remain, so they keep receiving without subscribing again.
        /// </summary>
        protected void ChangeEvent(Object Owner, PropertyDescriptor PD)
        {
            if (_Trigger != null && Connector != null && sender != null)
                Connector.Disconnect(sender);
            sender = Owner;
            ArgsType = typeof(EventArgs);
            Connector = new PropertyChangedEventConnector(PD, new EventHandler(EventReceiver));
            if (_Trigger != null)
                Connector.Connect(Owner);
        }
        protected void ChangeEvent(Object Owner, EventDescriptor ED)
        {
            if (_Trigger != null && Connector != null && sender != null)
                Connector.Disconnect(sender);
            sender = Owner;
            // Takes the type of the delegate's second Invoke parameter. For an (Object,
            // CancelEventArgs) handler, ArgsType becomes CancelEventArgs; a delegate with fewer
            // than two parameters makes the index throw.
            ArgsType = ED.EventType.GetMethod("Invoke").GetParameters()[1].ParameterType;
            Connector = new EventDescriptorConnector(ED, Delegate.CreateDelegate(ED.EventType, this, this.GetType().GetMethod("EventReceiver")));
            if (_Trigger != null)
                Connector.Connect(Owner);
        }
        /// <summary>
        /// Used for events added and removed through the two callbacks; the handler is always an
        /// EventHandler, so ArgsType stays EventArgs.
        /// </summary>
        protected void ChangeEvent(Wo5.GUITools.EventExtenderProviderDesignerFilterService.AddRemoveProvidedEventDelegate Adding, Wo5.GUITools.EventExtenderProviderDesignerFilterService.AddRemoveProvidedEventDelegate Removing, Component Owner)
        {
            if (_Trigger != null && Connector != null && sender != null)
                Connector.Disconnect(sender);
            sender = Owner;
            ArgsType = typeof(EventArgs);
            Connector = new EventProviderConnector(Adding, Removing, Delegate.CreateDelegate(typeof(EventHandler), this, this.GetType().GetMethod("EventReceiver")));
            if (_Trigger != null)
                Connector.Connect(Owner);
        }

        private void Init(String Name, Object Owner, EventAccessCategory EventCategory)
        {
            _Name = Name;
            // An Owner that is an IPropertyAccess becomes ParentPropertyAccess; otherwise the
            // current parent is kept, which is null on a new instance.
            if (Owner is IPropertyAccess)
                EventProvider = (IPropertyAccess)Owner;
            _EventCategory = EventCategory;
            _sender = Owner;
        }

        /// <summary>
        /// Non-null only while EventReceiver is dispatching Trigger.
        /// </summary>
        public EventArgs EventArgs
        {
            get { return Args; }
        }
        public Type EventArgsType
        {
            // Order of lookup: an explicit ArgsType, then the runtime type of the arguments being
            // dispatched, then the connector's type (stored into ArgsType), then EventArgs.
            get
            {
                if (ArgsType != null) return ArgsType;
                if (Args != null) return Args.GetType();
                if (Connector != null) return ArgsType = Connector.EventArgsType;
                return typeof(EventArgs);
            }
        }
        [Description("Provide a category that is used by tasks to decide if this Event can/should be handled")]
        public virtual EventAccessCategory EventCategory
        {
            get { return _EventCategory; }
            set { _EventCategory = value; }
        }
        /// <summary>
        /// The object the connector is hooked to. While Trigger runs it is temporarily the object
        /// that raised the event.
        /// </summary>
        public Object sender
        {
            get { return _sender; }
            protected set { _sender = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(false), DefaultValue(null), RefreshProperties(RefreshProperties.All)]
        public virtual IPropertyAccess ParentPropertyAccess
        {
            get { return EventProvider; }
            set { EventProvider = value; }
        }

        /// <summary>
        /// Whether this backing delegate is null is the connection flag that isConnected, Trigger
        /// and ChangeEvent test.
        /// </summary>
        private event TaskTriggeringEventHandler _Trigger;

        public event TaskTriggeringEventHandler Trigger
        {
            add
            {
                // Connects only on the change from no subscribers to the first. A null value or a
                // null sender connects nothing, and a later ChangeEvent connects because _Trigger
                // is then non-null.
                if (_Trigger == null && value != null && sender != null)
                    Connector.Connect(sender);
                _Trigger += value;
            }
            remove
            {
                _Trigger -= value;
                // Once the last subscriber is removed, the source event is unhooked from sender.
                if (_Trigger == null && sender != null)
                    Connector.Disconnect(sender);
            }
        }
        [Browsable(false)]
        protected Boolean isConnected { get { return _Trigger != null; } }

        public virtual String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Public, because the constructors and ChangeEvent find it by name through reflection.
        /// Handlers that read sender or EventArgs during Trigger see the raising object and its
        /// arguments; both are restored afterwards.
        /// </summary>
        public void EventReceiver(Object sender, EventArgs Args)
        {
            if (_Trigger != null && AllowTriggerEvent(sender, Args))
            {
                this.Args = Args;
                Object OldSender = _sender;
                _sender = sender;
                _Trigger(this);
                _sender = OldSender;
                this.Args = null;
            }
        }

        protected Boolean AllowTriggerEvent(Object sender, EventArgs Args)
        {
            return true;
        }

        public override string ToString()
        {
            // For example "BusinessEventAccess(<ProvideValue>EventArgs Order.Saved)", with the
            // type name from EventArgsType.
            return string.Format("{0}(<{1}>{2} {3})", GetType().Name, EventCategory, EventArgsType.Name, Name);
        }

        private EventArgs Args;
        protected IEventConnector Connector;
        protected Type ArgsType;

        private EventAccessCategory _EventCategory;
        private Object _sender;
        private IPropertyAccess EventProvider;
        private String _Name;

        /// <summary>
        /// Connect and Disconnect take the sender. GetSender maps the owner handed to the access to
        /// the object that really carries the event. HandlerType is the delegate type that
        /// CreateCopyForNewHandler must be given.
        /// </summary>
        protected interface IEventConnector
        {
            void Connect(Object Owner);
            void Disconnect(Object Owner);
            IEventConnector CreateCopyForNewHandler(Delegate Handler);
            Type HandlerType { get; }
            Type EventArgsType { get; }
            Object GetSender(Object OfficialOwner);
        }

        /// <summary>
        /// Hooks PropertyDescriptor value-change notifications on the owner. A copy needs an
        /// EventHandler, or the cast throws.
        /// </summary>
        protected class PropertyChangedEventConnector : IEventConnector
        {
            private PropertyDescriptor PD;
            private EventHandler Handler;

            public PropertyChangedEventConnector(PropertyDescriptor PD, EventHandler Handler)
            {
                this.PD = PD;
                this.Handler = Handler;
            }

            void IEventConnector.Connect(Object Owner)
            {
                PD.AddValueChanged(Owner, Handler);
            }

            void IEventConnector.Disconnect(Object Owner)
            {
                PD.RemoveValueChanged(Owner, Handler);
            }

            IEventConnector IEventConnector.CreateCopyForNewHandler(Delegate Handler)
            {
                return new PropertyChangedEventConnector(PD, (EventHandler)Handler);
            }

            Type IEventConnector.HandlerType
            {
                get { return typeof(EventHandler); }
            }
            Type IEventConnector.EventArgsType { get { return typeof(EventArgs); } }

            Object IEventConnector.GetSender(Object OfficialOwner)
            {
                return OfficialOwner;
            }
        }

        /// <summary>
        /// Hooks a reflected event directly on the given object, which is also the sender.
        /// </summary>
        protected class EventInfoConnector : IEventConnector
        {
            private EventInfo EI;
            private Delegate Handler;

            public EventInfoConnector(EventInfo EI, Delegate Handler)
            {
                this.EI = EI;
                this.Handler = Handler;
            }

            void IEventConnector.Connect(Object Owner)
            {
                // the add/remove method itself, as .NET's AddEventHandler calls it: Mono's builds a
                // delegate from it, which the business objects' own EventInfos cannot give
                EI.GetAddMethod(true).Invoke(Owner, new object[] { Handler });
            }

            void IEventConnector.Disconnect(Object Owner)
            {
                // As with the add accessor, passing true also finds a non-public remove accessor.
                EI.GetRemoveMethod(true).Invoke(Owner, new object[] { Handler });
            }

            IEventConnector IEventConnector.CreateCopyForNewHandler(Delegate Handler)
            {
                return new EventInfoConnector(EI, Handler);
            }

            Type IEventConnector.HandlerType
            {
                get { return EI.EventHandlerType; }
            }
            private Type _EventArgsType;
            Type IEventConnector.EventArgsType
            {
                get
                {
                    if (_EventArgsType != null)
                        return _EventArgsType;
                    // Scans the Invoke parameters from last to first and caches the first one that
                    // is EventArgs or derives from it. For (Object, MouseEventArgs) it gives
                    // MouseEventArgs. With no match it returns null uncached, so every call scans
                    // again.
                    var PIs = EI.EventHandlerType.GetMethod("Invoke").GetParameters();
                    int i = PIs.Length;
                    while (i-- > 0)
                    {
                        var PI = PIs[i];
                        if (PI.ParameterType == typeof(EventArgs))
                            return _EventArgsType = typeof(EventArgs);
                        else if (PI.ParameterType.IsSubclassOf(typeof(EventArgs)))
                            return _EventArgsType = PI.ParameterType;
                    }
                    return null;
                }
            }

            Object IEventConnector.GetSender(Object OfficialOwner)
            {
                return OfficialOwner;
            }
        }

        /// <summary>
        /// The event lives on a forwarded object that the owner returns for
        /// ForwardObjectIdentityIndex. Connect and Disconnect accept either that forwarded sender
        /// or a forwarding owner, and they always pass a forwarding owner, not the sender, to the
        /// ForwardingEventInfo.
        /// </summary>
        protected internal class ForwardingEventInfoConnector : IEventConnector
        {
            private ForwardingEventInfo EI;
            private Delegate Handler;
            private Object Owner;

            internal ForwardingEventInfoConnector(ForwardingEventInfo EI, Delegate Handler, IBusinessTypeDescriptorForward Owner)
            {
                this.EI = EI;
                this.Handler = Handler;
                this.Owner = Owner;
            }

            void IEventConnector.Connect(Object OwnerOrSender)
            {
                // Resolves the owner's forwarded object again, so the comparison is made against
                // what the owner forwards to right now.
                Object CurrentSender = ((IEventConnector)this).GetSender(this.Owner);
                if (OwnerOrSender == CurrentSender)
                {
                    EI.AddEventHandler(Owner, Handler);
                    return;
                }
                if (OwnerOrSender is IBusinessTypeDescriptorForward)
                {
                    EI.AddEventHandler(OwnerOrSender, Handler);
                    return;
                }
                // An argument that is neither the current sender nor a forwarding owner is ignored
                // when the owner forwards to null. Otherwise it throws, for example when the
                // sender passed in was resolved before the owner's forwarded object changed.
                if (CurrentSender != null)
                {
                    throw new ArgumentException("Value cannot be validated!", "OwnerOrSender");
                }
            }

            void IEventConnector.Disconnect(Object OwnerOrSender)
            {
                // Mirrors Connect, so a handler is removed from the same owner it was added to.
                Object CurrentSender = ((IEventConnector)this).GetSender(this.Owner);
                if (OwnerOrSender == CurrentSender)
                {
                    EI.RemoveEventHandler(Owner, Handler);
                    return;
                }
                if (OwnerOrSender is IBusinessTypeDescriptorForward)
                {
                    EI.RemoveEventHandler(OwnerOrSender, Handler);
                    return;
                }
                if (CurrentSender != null)
                {
                    throw new ArgumentException("Value cannot be validated!", "OwnerOrSender");
                }
            }

            IEventConnector IEventConnector.CreateCopyForNewHandler(Delegate Handler)
            {
                // The copy keeps the forwarding owner, so it hooks the event on that owner as this
                // connector does.
                return new ForwardingEventInfoConnector(EI, Handler, (IBusinessTypeDescriptorForward)Owner); 
            }

            Type IEventConnector.HandlerType
            {
                get { return EI.EventHandlerType; }
            }
            private Type _EventArgsType;
            Type IEventConnector.EventArgsType
            {
                get
                {
                    if (_EventArgsType != null)
                        return _EventArgsType;
                    var PIs = EI.EventHandlerType.GetMethod("Invoke").GetParameters();
                    int i = PIs.Length;
                    while (i-- > 0)
                    {
                        var PI = PIs[i];
                        if (PI.ParameterType == typeof(EventArgs))
                            return _EventArgsType = typeof(EventArgs);
                        else if (PI.ParameterType.IsSubclassOf(typeof(EventArgs)))
                            return _EventArgsType = PI.ParameterType;
                    }
                    return null;
                }
            }

            /// <summary>
            /// Side effect: a forwarding argument replaces the stored Owner, which later Connect
            /// and Disconnect calls then use. Any other argument is returned unchanged and leaves
            /// Owner as it was.
            /// </summary>
            Object IEventConnector.GetSender(Object OfficialOwner)
            {
                if (OfficialOwner is IBusinessTypeDescriptorForward)
                {
                    Owner = OfficialOwner;
                    return ((IBusinessTypeDescriptorForward)OfficialOwner).GetForwardObject(EI.ForwardObjectIdentityIndex);
                }
                else
                    return OfficialOwner;
            }
        }

        /// <summary>
        /// Hooks the event through the component model's EventDescriptor on the given object.
        /// </summary>
        protected class EventDescriptorConnector : IEventConnector
        {
            private EventDescriptor ED;
            private Delegate Handler;

            public EventDescriptorConnector(EventDescriptor ED, Delegate Handler)
            {
                this.ED = ED;
                this.Handler = Handler;
            }

            void IEventConnector.Connect(Object Owner)
            {
                ED.AddEventHandler(Owner, Handler);
            }

            void IEventConnector.Disconnect(Object Owner)
            {
                ED.RemoveEventHandler(Owner, Handler);
            }

            IEventConnector IEventConnector.CreateCopyForNewHandler(Delegate Handler)
            {
                return new EventDescriptorConnector(ED, Handler);
            }

            Type IEventConnector.HandlerType
            {
                get { return ED.EventType; }
            }
            Type IEventConnector.EventArgsType { get { throw new Exception("The method or operation is not implemented."); } }

            Object IEventConnector.GetSender(Object OfficialOwner)
            {
                return OfficialOwner;
            }
        }

        /// <summary>
        /// Leaves the hooking to the supplied add and remove callbacks, which receive the owner and
        /// the handler.
        /// </summary>
        protected class EventProviderConnector : IEventConnector
        {
            private Wo5.GUITools.EventExtenderProviderDesignerFilterService.AddRemoveProvidedEventDelegate Adding, Removing;
            private Delegate Handler;

            public EventProviderConnector(Wo5.GUITools.EventExtenderProviderDesignerFilterService.AddRemoveProvidedEventDelegate Adding, Wo5.GUITools.EventExtenderProviderDesignerFilterService.AddRemoveProvidedEventDelegate Removing, Delegate Handler)
            {
                this.Adding = Adding;
                this.Removing = Removing;
                this.Handler = Handler;
            }

            void IEventConnector.Connect(Object Owner)
            {
                Adding(Owner, Handler);
            }

            void IEventConnector.Disconnect(Object Owner)
            {
                Removing(Owner, Handler);
            }

            IEventConnector IEventConnector.CreateCopyForNewHandler(Delegate Handler)
            {
                return new EventProviderConnector(Adding, Removing, Handler);
            }

            Type IEventConnector.HandlerType
            {
                get { return typeof(EventHandler); }
            }
            Type IEventConnector.EventArgsType { get { throw new Exception("The method or operation is not implemented."); } }

            Object IEventConnector.GetSender(Object OfficialOwner)
            {
                return OfficialOwner;
            }
        }
    }
}
