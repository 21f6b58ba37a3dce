using System;
using IxvoTia.OfficeKit.LifetimeServices;

namespace IxvoTia.OfficeKit.Plugin.Communication
{
    /// <summary>
    /// A channel a plug-in sends messages back through, usually to another AppDomain.
    /// </summary>
    public interface ICallbackMessages<MessageType>
    {
        void SendMessage(MessageType Message);
    }

    /// <summary>A channel for text messages.</summary>
    public interface ICallbackMessages : ICallbackMessages<string>
    {
    }

    public delegate void CallbackMessageHandler<MessageType>(CallbackMessages<MessageType> sender, MessageType Message);

    public delegate void CallbackMessageHandler(CallbackMessages sender, string Message);

    /// <summary>
    /// The receiving end of a callback channel: it lives in the owner's domain, lives as long as its
    /// owner, and hands every message to its handler. Marshalled is what is given to the other side.
    /// </summary>
    public class CallbackMessages<MessageType> : KITDisposableMarshalByRefObject, ICallbackMessages<MessageType>
    {
        private CallbackMessageHandler<MessageType> Handler;
        private readonly object Owner;

        public CallbackMessages(object Owner, CallbackMessageHandler<MessageType> Handler)
        {
            this.Owner = Owner;
            this.Handler = Handler;
            if (Owner != null)
            {
                LiveWith(Owner);
            }
        }

        protected void SetHandler(CallbackMessageHandler<MessageType> Handler)
        {
            this.Handler = Handler;
        }

        /// <summary>
        /// The channel as it is passed to a plug-in; crossing an AppDomain it travels by reference.
        /// </summary>
        public MarshalByRefObject Marshalled
        {
            get { return this; }
        }

        public void SendMessage(MessageType Message)
        {
            if (IsDisposed) throw new ObjectDisposedException(GetType().Name);
            CallbackMessageHandler<MessageType> handler = Handler;
            if (handler != null)
            {
                handler(this, Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Handler = null;
                if (Owner != null) LiveWithout(Owner);
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A callback channel for text messages.
    /// </summary>
    public class CallbackMessages : CallbackMessages<string>, ICallbackMessages
    {
        public CallbackMessages(object Owner, CallbackMessageHandler Handler)
            : base(Owner, null)
        {
            if (Handler != null)
            {
                SetHandler(delegate (CallbackMessages<string> sender, string Message) { Handler(this, Message); });
            }
        }
    }
}
