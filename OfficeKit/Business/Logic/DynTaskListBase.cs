/*
 * Runs a configured chain of tasks whenever one of its registered events fires, as the base for
 * generated task lists. `Init` sizes the event, property/variable and task tables, and the `Init*`
 * methods fill them by index. `ConnectTask` then links each task to the next one for every flow
 * decision, and `RegisterTriggerEvents` hooks `Invoke` or `DebugInvoke` onto every event. Each
 * trigger starts at `Tasks[0]` and follows the links until no successor is set. A lazily created
 * static factory, chosen by `ConfigurationMode`, builds instances of the task list types.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.Configuration;
using IxvoTia.OfficeKit.Memento;
using System.Security.Permissions;
using System.Threading;

namespace IxvoTia.OfficeKit.Business.Logic
{
    /// <summary>
    /// Basisklasse für dynamisch erzeugte TaskListen
    /// </summary>
    public class DynTaskListBase
    {
        #region TaskVariable
        /// <summary>
        /// A named, typed slot that tasks read and write like any other property. Every interface
        /// view of `Value` reads and writes the same `_Value` field, so a change through one view
        /// shows through all the others.
        /// </summary>
        protected class TaskVariable : IMementoOwner, IPropertyAccess, IPropertyAccessGetValue, IPropertyAccessSetValue, IPropertyAccessGetSetValue
        {
            ReaderWriterLock BLSync;
            public TaskVariable(string name, Type VariableType, ReaderWriterLock BLSync)
            {
                this.BLSync = BLSync;
                this.PropertyType = VariableType;
                this.Name = name;
            }

            #region IPropertyAccess implementation
            public Type PropertyType { get; private set; }
            public bool hasReadAccess { get { return true; } }
            public bool hasWriteAccess { get { return true; } }

            private string _Name;
            public string Name
            {
                get { return _Name; }
                protected set { _Name = value; }
            }

            private object _Value;
            public object Value
            {
                get { return _Value; }
                set { _Value = value; }
            }

            object IPropertyAccessGetValue.Value { get { return _Value; } }
            object IPropertyAccessSetValue.Value { set { _Value = value; } }
            void IPropertyAccess.SetBusinessLogicSync(System.Threading.ReaderWriterLock readerWriterLock) { BLSync = readerWriterLock; }
            #endregion

            #region IMementoOwner implementation
            /// <summary>
            /// The memento carries both the current value and the declared `PropertyType`.
            /// </summary>
            public virtual IMemento GetState()
            {
                return new TypeInitContainer(Value, this.PropertyType);
            }
            /// <summary>
            /// Only a `TypeInitContainer` is accepted. Any other memento, or null, returns false
            /// and leaves `Value` unchanged.
            /// </summary>
            public virtual bool SetState(IMemento State)
            {
                var r = State as TypeInitContainer;
                if (r == null)
                    return false;

                Value = r.InitValue;
                return true;
            }
            public void SerializeState(string Path)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            public bool DeserializeState(string Path)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            #endregion

            #region IPropertyAccessGetSetValue Members

            object IPropertyAccessGetSetValue.Value
            {
                get
                {
                    return _Value;
                }
                set
                {
                    _Value = value;
                }
            }

            #endregion
        }
        #endregion

        #region Factory
        /// <summary>
        /// Cached factory instance, shared by all task lists.
        /// </summary>
        static ITaskListFactory _Factory;
        public static ITaskListFactory Factory
        {
            get
            {
                // Created on first access. The kind of factory depends on `_ConfigurationMode` at
                // that moment.
                if (_Factory == null)
                    _Factory = _ConfigurationMode ? (ITaskListFactory)new TaskListConfigurationFactory() : new TaskListFactory();
                return _Factory;
            }
        }

        static bool _ConfigurationMode = false;
#pragma warning disable 0618
        public static bool ConfigurationMode
        {
            get { return _ConfigurationMode; }
            // Changing the mode drops the cached factory, so the next `Factory` read builds the
            // other kind. Setting the current value again keeps the existing instance.
            set
            {
                if (value != _ConfigurationMode)
                {
                    _Factory = null;
                    _ConfigurationMode = value;
                }
            }
        }
#pragma warning restore 0618

        protected abstract class TaskListFactoryBase : ITaskListFactory
        {
            public abstract Type GetTaskListType(string Name);

            /// <summary>
            /// The name is first resolved to a type, then instantiated through the `Type` overload.
            /// </summary>
            public DynTaskListBase GetTaskListInstance(string Name) { return GetTaskListInstance(GetTaskListType(Name)); }

            public DynTaskListBase GetTaskListInstance(Type TaskListType)
            {
                // An unresolved type gives null instead of an exception.
                if (TaskListType == null)
                    return null;

                // Uses the type's parameterless constructor, and the result must derive from
                // `DynTaskListBase` or the cast throws.
                return (DynTaskListBase)Activator.CreateInstance(TaskListType);
            }
        }
        protected class TaskListFactory : TaskListFactoryBase
        {
            public override System.Type GetTaskListType(string Name)
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }
        protected class TaskListConfigurationFactory : TaskListFactoryBase, ITaskListConfigurationFactory
        {
            public override Type GetTaskListType(string Name)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public Type CreateTaskListType(string Name, TaskConfigurationCollection TaskDescriptions, IEventAccessCollection TriggeringEvents)
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public interface ITaskListFactory
        {
            Type GetTaskListType(string Name);
            DynTaskListBase GetTaskListInstance(string Name);
            DynTaskListBase GetTaskListInstance(Type TaskListType);
        }
        public interface ITaskListConfigurationFactory
        {
            Type CreateTaskListType(string Name, TaskConfigurationCollection TaskDescriptions, IEventAccessCollection TriggeringEvents);
        }
        #endregion

        #region fields
        /// <summary>
        /// Lock handed to every property and task variable so they share one synchronisation
        /// object.
        /// </summary>
        protected ReaderWriterLock BLSync;
        protected List<IEventAccess> Events;
        /// <summary>
        /// Holds registered properties and task variables in one index space. Task parameters in
        /// `InitTask` refer to positions in this list.
        /// </summary>
        protected List<IPropertyAccess> PropertiesAndVars;
        protected List<ITask> Tasks;
        /// <summary>
        /// Source collections used only while the tables are filled. `PostInitCleanup` releases
        /// them.
        /// </summary>
        protected List<IEventAccessCollection> allEvents;
        protected List<IPropertyAccessCollection> allProperties;
        private bool HasRegisteredEvents = false;
        #endregion

        #region ctor
        protected internal DynTaskListBase() { }
        protected DynTaskListBase(List<IEventAccessCollection> allEvents, int NumOfRegEvents,
            List<IPropertyAccessCollection> allProperties, int NumOfRegProperties, int NumOfTasks, int NumOfVariables)
        {
            Init(allEvents, NumOfRegEvents, allProperties, NumOfRegProperties, NumOfTasks, NumOfVariables);
        }
        #endregion

        #region Init-Methods
        protected internal void Init(List<IEventAccessCollection> allEvents, int NumOfRegEvents,
            List<IPropertyAccessCollection> allProperties, int NumOfRegProperties, int NumOfTasks, int NumOfVariables)
        {
            this.allEvents = allEvents;
            // The lists are padded with nulls to their full size because the `List<T>` indexer
            // throws for an index at or beyond `Count`, and the `Init*` methods assign slots by
            // index in any order.
            Events = new List<IEventAccess>(NumOfRegEvents);
            Events.AddRange(new IEventAccess[NumOfRegEvents]);

            this.allProperties = allProperties;
            // One table sized for both registered properties and variables, for example 4
            // properties plus 2 variables gives slots 0 to 5.
            PropertiesAndVars = new List<IPropertyAccess>(NumOfRegProperties + NumOfVariables);
            PropertiesAndVars.AddRange(new IPropertyAccess[NumOfRegProperties + NumOfVariables]);

            Tasks = new List<ITask>(NumOfTasks);
            Tasks.AddRange(new ITask[NumOfTasks]);
        }
        /// <summary>
        /// Must run only after every `InitEventAccess` and `InitPropertyAccess` call, since both
        /// read the collections cleared here.
        /// </summary>
        protected void PostInitCleanup()
        {
            allEvents = null;
            allProperties = null;
        }
        protected void InitEventAccess(int index, int SourceIndex, string name)
        {
            // Picks the event by name from the source collection at `SourceIndex` and stores it in
            // slot `index`.
            var e = allEvents[SourceIndex][name];
            Events[index] = e;
        }
        protected void InitPropertyAccess(int index, int SourceIndex, string name)
        {
            var source = allProperties[SourceIndex][name];
            // The property receives this list's lock before it is stored.
            source.SetBusinessLogicSync(BLSync);
            PropertiesAndVars[index] = source;
        }
        protected virtual void InitTaskVariables(int index, string name, string TypeFullName, byte[] InitValueInfo)
        {
            // The type is resolved by its full name, and the resolved type is passed on to the
            // `Type` overload.
            var type = Type.GetType(TypeFullName);
            InitTaskVariables(index, name, type, InitValueInfo);
        }
        protected void InitTaskVariables(int index, string name, Type VariableType, byte[] InitValueInfo)
        {
            var rVariable = new TaskVariable(name, VariableType, BLSync);
            // Without init data the variable starts with a null value.
            if (InitValueInfo != null)
                rVariable.SetState(Memento.Memento.Deserializer.FromBuffer(InitValueInfo));
            PropertiesAndVars[index] = rVariable;
        }
        protected void InitTask(int index, string TaskFullName, int[] Parameters)
        {
            var newTask = Task.GetTaskInstance(TaskFullName);
            InitTask(index, newTask, Parameters);
        }
        protected void InitTask(int index, Type TaskType, int[] Parameters)
        {
            var newTask = Activator.CreateInstance(TaskType) as ITask;
            InitTask(index, newTask, Parameters);
        }
        /// <summary>
        /// Each entry of `Parameters` selects the property or variable bound to the task's
        /// parameter slot of the same position. The finished task is stored in `Tasks[index]`.
        /// </summary>
        protected void InitTask(int index, ITask newTask, int[] Parameters)
        {
            int pLength = Parameters.Length;
            int varsAndPropsLength = PropertiesAndVars.Count;
            for (int i = 0; i < pLength; i++)
            {
                int p = Parameters[i];
                // Negative indexes count from the end of the table. With 6 entries, -1 maps to 5
                // and -6 maps to 0.
                if (p < 0)
                    p = p + varsAndPropsLength;
                // An index still negative after the shift, such as -7 with 6 entries, leaves the
                // parameter slot null.
                if (p < 0)
                {
                    ((ITaskConfig)newTask)[i] = null;
                    continue;
                }

                var prop = PropertiesAndVars[p];
                ((ITaskConfig)newTask)[i] = prop;
            }
            Tasks[index] = newTask;
        }

        /// <summary>
        /// Pairs `Flow[i]` with `TaskIndexForFlow[i]`, so after decision `Flow[i]` the task at
        /// `index` continues with that task. Target tasks must already be stored in `Tasks`.
        /// </summary>
        protected void ConnectTask(int index, FlowDescision[] Flow, int[] TaskIndexForFlow)
        {
            ITaskConfig taskConfig = Tasks[index];
            int iFlow = Flow.Length;
            for (int i = 0; i < iFlow; i++)
                taskConfig[Flow[i]] = (IRunningTask)Tasks[TaskIndexForFlow[i]];
        }
        #endregion

        #region Event-Handling
        protected void RegisterTriggerEvents()
        {
            // The handler is chosen from `DebugMode`, so events only switch between normal and
            // debug runs through re-registration.
            TaskTriggeringEventHandler Invoker = null;
            if (DebugMode)
                Invoker = DebugInvoke;
            else
                Invoker = Invoke;

            lock (Events)
            {
                CheckTriggerEvents();
                // Any earlier registration is removed first so that no event ends up calling the
                // handler twice.
                if (HasRegisteredEvents)
                    UnregisterTriggerEvents();
                foreach (var e in this.Events)
                    e.Trigger += Invoker;
                // Counts as registered only when at least one event exists.
                HasRegisteredEvents = Events.Count > 0;
            }
        }
        private void CheckTriggerEvents()
        {
        }
        protected void UnregisterTriggerEvents()
        {
            lock (Events)
            {
                foreach (var e in this.Events)
                {
                    // Both handlers are removed because the one attached depends on the
                    // `DebugMode` active at registration.
                    e.Trigger -= Invoke;
                    e.Trigger -= DebugInvoke;
                }
                HasRegisteredEvents = false;
            }
        }

        /// <summary>
        /// Static and shared by every task list. When true, debug runs step through each task's
        /// `DebugInvoke`, and when false they run the normal `Invoke` path.
        /// </summary>
        static bool _DebugStepThruTasks = true;
        public static bool DebugStepThruTasks
        {
            get { return _DebugStepThruTasks; }
            set { _DebugStepThruTasks = value; } 
        }
        bool _DebugMode;
        public bool DebugMode
        {
            get { return _DebugMode; }
            set
            {
                // The lock on `Events` is reentrant, so the nested locks in
                // `UnregisterTriggerEvents` and `RegisterTriggerEvents` do not block here.
                lock (Events)
                {
                    if (_DebugMode != value)
                    {
                        // Unregistering before the flag flips and re-registering after it replaces
                        // the attached handler with the one for the new mode.
                        UnregisterTriggerEvents();
                        _DebugMode = value;
                        RegisterTriggerEvents();
                    }
                }
            }
        }
        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        protected FlowDescision DebugInvoke(IEventAccess Event)
        {
            var retVal = FlowDescision.Exit;
            if (TriggerEventsSuspended)
                return retVal;
            DebugNotifyBefore(Event);
            // In step mode the chain is walked here with each task's `DebugInvoke`, mirroring
            // `Invoke`.
            if (_DebugStepThruTasks)
            {
                IRunningTask task = Tasks[0];
                while (task != null)
                {
                    retVal = task.DebugInvoke(Event);
                    task = task[retVal];
                }
            }
            else
                retVal = Invoke(Event);
            DebugNotifyAfter(retVal);
            return retVal;
        }
        private void DebugNotifyAfter(FlowDescision Flow)
        {
        }

        private void DebugNotifyBefore(IEventAccess Event)
        {
            StringBuilder msg = new StringBuilder();
            msg.Append("Call TaskList: ");
            // Falls back to the type's full name when no name is set.
            msg.Append(this.Name);
            msg.Append('(');
            msg.Append(Event.Name);
            msg.Append(')');
        }

        string _Name;
        public string Name
        {
            get
            {
                // A null or empty `_Name` yields the runtime type's full name.
                if (string.IsNullOrEmpty(_Name))
                    return this.GetType().FullName;
                else
                    return _Name;
            }
            set { _Name = value; }
        }

        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        protected FlowDescision Invoke(IEventAccess Event)
        {
            // `Exit` is returned when events are suspended. It is also the result if the chain
            // never runs a task.
            var rVal = FlowDescision.Exit;
            if (TriggerEventsSuspended)
                return rVal;
            // The chain always starts at slot 0, so the first task must be stored there.
            IRunningTask task = Tasks[0];
            while (task != null)
            {
                rVal = task.Invoke(Event);
                // Each task's result selects its successor. For example, a task returning `Exit`
                // with no successor linked for `Exit` ends the loop, and its result is returned.
                task = task[rVal];
            }
            return rVal;
        }
        /// <summary>
        /// Checked at the start of each trigger. While suspended, triggers still arrive but return
        /// without running any task.
        /// </summary>
        bool TriggerEventsSuspended = false;
        internal void SuspendTriggerEvents() {  TriggerEventsSuspended = true; }
        internal void ResumeTriggerEvents() { TriggerEventsSuspended = false; }
        #endregion
    }
}
