using System;

namespace IxvoTia.OfficeKit.Helpers
{
    /// <summary>
    /// Kind of a feedback message. Each kind belongs to one of four groups that the feedback
    /// windows show differently: doing (replaces the current operation text), done (appended to
    /// the log), error (appended to the log with debug info) and user (appended as info).
    /// </summary>
    public enum KitMessageType
    {
        // doing: an operation is running
        Status,
        Wait,
        Busy,
        BoldLabel,
        Information,
        Message,
        // done: an operation has finished
        Info,
        Confirm,
        Ready,
        Debug,
        // error
        Error,
        MsgStop,
        // user
        Warning,
    }

    /// <summary>
    /// Receives one message of an operation; ID identifies the sender.
    /// </summary>
    public delegate void KitMessageHandler(int ID, KitMessage Message);

    /// <summary>
    /// One message of a running operation, passed by value across AppDomains.
    /// </summary>
    [Serializable]
    public class KitMessage
    {
        public string Message;
        public string Context;
        public KitMessageType Type;
        public string DebugInfo;

        public KitMessage(string Message, string Context, KitMessageType Type)
            : this(Message, Context, Type, null)
        {
        }

        public KitMessage(string Message, string Context, KitMessageType Type, string DebugInfo)
        {
            this.Message = Message;
            this.Context = Context;
            this.Type = Type;
            this.DebugInfo = DebugInfo;
        }

        public bool IsDoingMessage
        {
            get
            {
                switch (Type)
                {
                    case KitMessageType.Status:
                    case KitMessageType.Wait:
                    case KitMessageType.Busy:
                    case KitMessageType.BoldLabel:
                    case KitMessageType.Information:
                    case KitMessageType.Message:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool IsDoneMessage
        {
            get
            {
                switch (Type)
                {
                    case KitMessageType.Info:
                    case KitMessageType.Confirm:
                    case KitMessageType.Ready:
                    case KitMessageType.Debug:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool IsErrorMessage
        {
            get { return Type == KitMessageType.Error || Type == KitMessageType.MsgStop; }
        }

        public bool IsUserMessage
        {
            get { return Type == KitMessageType.Warning; }
        }

        public override string ToString()
        {
            return string.Format("{0}: {1} ({2})", Type, Message, Context);
        }
    }
}
