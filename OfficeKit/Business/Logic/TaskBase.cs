/*
 * Serves as the abstract base for tasks. Subclasses describe their parameters, triggering events
 * and possible flow outcomes through abstract array properties, and implement Invoke, which
 * returns a FlowDescision. The base supplies a display name tagged with the concrete type name, a
 * parameter count taken from ParameterTypes and a default Owner equal to the type's namespace. It
 * also supplies DebugInvoke, which runs Invoke between two overridable notification hooks.
 */
using System;
using System.Text;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.Logic
{
    public abstract class TaskBase : ITask, IRunningTask, ITaskInfo, ITaskConfig
    {
        private string _TaskName;
        public virtual string TaskName
        {
            get
            {
                // With no name set, only the type name is shown; otherwise name "Send" on a class
                // MailTask reads "Send (MailTask)".
                if (String.IsNullOrEmpty(_TaskName)) return this.GetType().Name;
                return _TaskName + " (" + this.GetType().Name + ")";
            }
            set
            {
                // Strips the " (TypeName)" suffix that the getter appends, so a value read from
                // TaskName and assigned back is not doubled: "Send (MailTask)" stores "Send".
                // Replace removes every occurrence of the suffix, not just a trailing one.
                string endswith = String.Format(" ({0})", this.GetType().Name );
                if (value.Contains(endswith))
                {
                    _TaskName = value.Replace(endswith, string.Empty);
                }
                else
                _TaskName = value;
            }
        }

        public int ParameterCount
        {
            // The count comes from ParameterTypes alone, not from the other parameter arrays.
            get { return ParameterTypes.Length; }
        }

        public abstract IRunningTask this[FlowDescision Flow] { get; set; }

        public virtual string Owner
        {
            get { return this.GetType().Namespace; }
        }

        public abstract IPropertyAccess this[int ParameterIndex] { get; set; }
        public abstract Type[] ParameterTypes { get; }
        public abstract bool[] ParameterNeedsWriteAccess { get; }
        public abstract bool[] ParameterNeedsReadAccess { get; }
        public abstract bool[] ParameterNullIsAllowed { get; }
        public abstract string[] ParameterDescriptions { get; }
        public abstract Type[] TriggeringEventArgType { get; }
        public abstract Type[] TriggeringEventSenderType { get; }
        public abstract Type[] TriggeringEventParentType { get; }
        public abstract EventAccessCategory[] TriggeringEventCategory { get; }
        public abstract string[] EventInteractionDescription { get; }
        public abstract string TaskDescription { get; }
        public abstract FlowDescision[] SupportedFlows { get;  }
        public abstract string[] SupportedFlowsDescription { get; }

        
        public abstract FlowDescision Invoke(IEventAccess EventArgs);

        /// <summary>
        /// Calls the before hook with the event, runs Invoke, hands its result to the after hook
        /// and returns that same result.
        /// </summary>
        public virtual FlowDescision DebugInvoke(IEventAccess EventArgs)
        {
            this.DebugNotifyBeforeInvoke(EventArgs);
            FlowDescision retval = this.Invoke(EventArgs);
            this.DebugNotifyAfterInvoke(retval);
            return retval;
        }

        /// <summary>
        /// Empty by default; overrides receive the flow result that Invoke returned.
        /// </summary>
        protected virtual void DebugNotifyAfterInvoke(FlowDescision retval)
        {
        }

        /// <summary>
        /// Builds text such as "Call Task: Send (MailTask)(Click)" from TaskName and the event's
        /// Name, so EventArgs must not be null here.
        /// </summary>
        protected virtual void DebugNotifyBeforeInvoke(IEventAccess EventArgs)
        {
            StringBuilder msg = new StringBuilder();
            msg.Append("Call Task: ");
            msg.Append(this.TaskName);
            msg.Append('(');
            msg.Append(EventArgs.Name);
            msg.Append(')');            
        }
    }
}
