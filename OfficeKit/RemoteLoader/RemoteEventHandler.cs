using System;
using System.Collections.Generic;
using System.Reflection;
using IxvoTia.OfficeKit.LifetimeServices;

namespace IxvoTia.OfficeKit.RemoteLoader
{
    /// <summary>
    /// Event arguments of an event raised in another AppDomain. GetEventArgs returns the arguments
    /// themselves when they can travel; single values are read and written back by name.
    /// </summary>
    public interface IEventArgsWrapped
    {
        EventArgs GetEventArgs();

        object GetEventArg(string Name);

        void SetEventArg(string Name, object Value);
    }

    public delegate void TransmittedEventHandler(MarshalByRefObject sender, IEventArgsWrapped e);

    /// <summary>
    /// Listener side of a RemoteEventHandler; implemented by RemoteEventHandlerProxy in the host.
    /// </summary>
    public interface IRemoteEventListener
    {
        void Transmit(MarshalByRefObject sender, IEventArgsWrapped e);
    }

    /// <summary>
    /// Lives in the plug-in's domain, subscribed to one event of the plug-in by name, and hands every
    /// raise on to the listeners registered from other domains.
    /// </summary>
    public sealed class RemoteEventHandler : KITMarshalByRefObject
    {
        private object Client;
        private EventInfo Event;
        private Delegate Subscription;
        private readonly List<IRemoteEventListener> Listeners = new List<IRemoteEventListener>();

        public RemoteEventHandler()
        {
        }

        /// <summary>
        /// Subscribes a new handler to the client's event EventName.
        /// </summary>
        public static RemoteEventHandler AddHandler(object Client, string EventName)
        {
            if (Client == null) throw new ArgumentNullException("Client");
            EventInfo eventInfo = Client.GetType().GetEvent(EventName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (eventInfo == null)
            {
                throw new ArgumentException(string.Format("{0} hat kein Ereignis {1}.", Client.GetType().FullName, EventName), "EventName");
            }
            RemoteEventHandler handler = new RemoteEventHandler();
            handler.Client = Client;
            handler.Event = eventInfo;
            MethodInfo raise = typeof(RemoteEventHandler).GetMethod("OnEvent", BindingFlags.Instance | BindingFlags.NonPublic);
            handler.Subscription = Delegate.CreateDelegate(eventInfo.EventHandlerType, handler, raise);
            eventInfo.AddEventHandler(Client, handler.Subscription);
            handler.LiveWith(Client);
            return handler;
        }

        /// <summary>
        /// Unsubscribes the handler from the client's event; false when it was not subscribed there.
        /// </summary>
        public static bool RemoveHandler(object Client, string EventName, RemoteEventHandler Handler)
        {
            if (Handler == null || Handler.Client == null) return false;
            if (!object.ReferenceEquals(Handler.Client, Client) || Handler.Event.Name != EventName) return false;
            Handler.Detach();
            return true;
        }

        private void Detach()
        {
            if (Client != null && Event != null && Subscription != null)
            {
                Event.RemoveEventHandler(Client, Subscription);
                LiveWithout(Client);
            }
            Client = null;
            Subscription = null;
            lock (Listeners)
            {
                Listeners.Clear();
            }
        }

        public void AddListener(IRemoteEventListener Listener)
        {
            lock (Listeners)
            {
                if (!Listeners.Contains(Listener)) Listeners.Add(Listener);
            }
        }

        public void RemoveListener(IRemoteEventListener Listener)
        {
            lock (Listeners)
            {
                Listeners.Remove(Listener);
            }
        }

        private void OnEvent(object sender, EventArgs e)
        {
            IRemoteEventListener[] listeners;
            lock (Listeners)
            {
                listeners = Listeners.ToArray();
            }
            if (listeners.Length == 0) return;
            EventArgsWrapped wrapped = new EventArgsWrapped(e);
            MarshalByRefObject source = sender as MarshalByRefObject ?? this;
            foreach (IRemoteEventListener listener in listeners)
            {
                try
                {
                    listener.Transmit(source, wrapped);
                }
                catch (System.Runtime.Remoting.RemotingException)
                {
                    // A listener whose domain is gone is dropped.
                    RemoveListener(listener);
                }
            }
        }

        /// <summary>
        /// The arguments stay in the plug-in's domain; changes made by name reach the raising code.
        /// </summary>
        private sealed class EventArgsWrapped : MarshalByRefObject, IEventArgsWrapped
        {
            private readonly EventArgs Args;

            internal EventArgsWrapped(EventArgs Args)
            {
                this.Args = Args ?? EventArgs.Empty;
            }

            public EventArgs GetEventArgs()
            {
                return Args;
            }

            public object GetEventArg(string Name)
            {
                PropertyInfo property = Args.GetType().GetProperty(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                if (property != null) return property.GetValue(Args, null);
                FieldInfo field = Args.GetType().GetField(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                if (field != null) return field.GetValue(Args);
                throw new ArgumentException(string.Format("{0} hat kein Argument {1}.", Args.GetType().FullName, Name), "Name");
            }

            public void SetEventArg(string Name, object Value)
            {
                PropertyInfo property = Args.GetType().GetProperty(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(Args, Value, null);
                    return;
                }
                FieldInfo field = Args.GetType().GetField(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                if (field != null)
                {
                    field.SetValue(Args, Value);
                    return;
                }
                throw new ArgumentException(string.Format("{0} hat kein änderbares Argument {1}.", Args.GetType().FullName, Name), "Name");
            }
        }
    }

    /// <summary>
    /// The host's side of a RemoteEventHandler: registers itself as listener and raises Transmitter
    /// for every event the plug-in raises.
    /// </summary>
    public sealed class RemoteEventHandlerProxy : KITMarshalByRefObject, IRemoteEventListener
    {
        private readonly RemoteEventHandler Handler;

        public event TransmittedEventHandler Transmitter;

        public RemoteEventHandlerProxy(RemoteEventHandler Handler)
        {
            this.Handler = Handler;
            if (Handler != null)
            {
                Handler.AddListener(this);
                Handler.LiveWith(this);
            }
        }

        public void Transmit(MarshalByRefObject sender, IEventArgsWrapped e)
        {
            TransmittedEventHandler transmitter = Transmitter;
            if (transmitter != null)
            {
                transmitter(sender, e);
            }
        }
    }
}
