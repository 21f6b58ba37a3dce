/*
 * Holds a business-logic unit: variables it owns, plus task lists that react to events and
 * properties from its own sources and from outside ones, all rebuilt from and saved to mementos.
 * SetState tears down the old task lists and variables, rebuilds the variables into slot 0 of the
 * event and property sources, then builds the task lists. It uses the fast optimized loader only
 * when both optimization arrays are present, and the simple per-list loader otherwise. Variables
 * are BusinessLogicVariable objects that raise get, change and validation events, each wrapped as
 * a BLVarEvent. A variable named by InitTriggerPropertyName instead exposes one trigger event,
 * which InvokeInitializeTrigger fires by assigning true.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.Business.Configuration;
using IxvoTia.OfficeKit.Business.TypeDescription;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.Validation;
using IxvoTia.OfficeKit.Memento;

#endregion Using

namespace IxvoTia.OfficeKit.Business.Logic
{
    /// <summary>
    /// Owns the memento round trip for a set of task lists and their shared variables; TaskLists
    /// stays null until SetState runs, so GetState, SuspendEvents, ResumeEvents and the naming
    /// helpers need a prior successful SetState.
    /// </summary>
    public class BusinessLogic : IMementoOwner
    {
        /// <summary>
        /// A variable saved under this exact name becomes the init trigger: it exposes only a
        /// trigger event, and its value always reads as false.
        /// </summary>
        public const string InitTriggerPropertyName = "_BLInitTrigger";

        /// <summary>
        /// Index 0 is created by the constructor and holds the events of this logic's own
        /// variables; the caller's sources follow from index 1, so index 0 must never be replaced
        /// or removed.
        /// </summary>
        protected List<IEventAccessCollection> EventSources;

        /// <summary>
        /// Index 0 holds this logic's own variables, mirroring EventSources; GetState, SetState and
        /// GetInitTriggerProperty look only at this slot.
        /// </summary>
        protected List<IPropertyAccessCollection> PropertySources;

        /// <summary>
        /// Not used for locking here; it is handed to every task list created by SetState.
        /// </summary>
        private ReaderWriterLock BLSync;

        /// <summary>
        /// Rebuilt on every SetState; it stays in the same order as the TaskListInfos it came from,
        /// which the naming helpers depend on.
        /// </summary>
        protected List<TaskList> TaskLists;

        /// <summary>
        /// Remembered so task lists created by a later SetState get the same DebugMode as the ones
        /// that already exist.
        /// </summary>
        private bool _UseDebugger;

        /// <summary>
        /// Copies the caller's lists rather than keeping them, after first putting in an empty
        /// collection at index 0 for this logic's own variables and their events.
        /// </summary>
        public BusinessLogic(List<IEventAccessCollection> EventSources, List<IPropertyAccessCollection> PropertySources, ReaderWriterLock BLSync)
        {
            this.EventSources = new List<IEventAccessCollection>();
            this.EventSources.Add(new IEventAccessCollection());
            this.EventSources.AddRange(EventSources);

            this.PropertySources = new List<IPropertyAccessCollection>();
            this.PropertySources.Add(new IPropertyAccessCollection());
            this.PropertySources.AddRange(PropertySources);

            this.BLSync = BLSync;
        }

        /// <summary>
        /// Runs the base constructor first, so slot 0 exists before SetState fills it; throws
        /// ArgumentException when the memento is null or not a BusinessLogicInfo.
        /// </summary>
        public BusinessLogic(List<IEventAccessCollection> EventSources, List<IPropertyAccessCollection> PropertySources, IMemento BusinessLogicInfo, ReaderWriterLock BLSync)
            : this(EventSources, PropertySources, BLSync)
        {
            if (!SetState(BusinessLogicInfo))
                throw new ArgumentException("Wrong Type or null!", "BusinessLogicInfo");
        }

        /// <summary>
        /// Returns false when no variable in slot 0 has the trigger name or when it can't be set;
        /// otherwise setting it raises AfterChange, which the trigger BLVarEvent turns into a task
        /// trigger.
        /// </summary>
        internal bool InvokeInitializeTrigger()
        {
            // get the initialize trigger
            var trigger = GetInitTriggerProperty() as IPropertyAccessSetValue;
            if (trigger == null)
                return false;

            // Assigning true is always a real change: set only raises BeforeChange/AfterChange
            // when the new value differs from the current one, and for the init trigger the
            // current value always reads as false.
            trigger.Value = true;

            return true;
        }

        /// <summary>
        /// Looks the name up only in slot 0, so a property with the same name in an outside source
        /// is never treated as the trigger.
        /// </summary>
        private IPropertyAccess GetInitTriggerProperty()
        {
            if (PropertySources == null)
                return null;
            if (PropertySources.Count == 0)
                return null;
            if (PropertySources[0].Contains(InitTriggerPropertyName))
                return PropertySources[0][InitTriggerPropertyName];
            return null;
        }

        /// <summary>
        /// Builds the memento from each task list's own state plus the state of every slot-0
        /// property that is an IMementoOwner, then adds loader optimizations computed from the task
        /// list states.
        /// </summary>
        public IMemento GetState()
        {
            // it is aware of its
            // - tasklist
            // - variables

            var BLI = new BusinessLogicInfo(TaskLists.ToArray());

            // get variable info
            var vbis = new List<IMemento>();
            // Only slot 0 is saved; variables that come from outside sources are not part of this
            // memento.
            foreach (IPropertyAccess pa in PropertySources[0])
            {
                var pom = pa as IMementoOwner;
                if (pom != null)
                    vbis.Add(pom.GetState());
            }
            BLI.BLVariableInfos = vbis.ToArray();

            // The optimizations are computed from the just-gathered TaskListInfos, so they match
            // this exact list order and count.
            TaskList.GetLoaderOptimizations(BLI.TaskListInfos, out BLI.EventOptimization, out BLI.PropertyOptimization);

            return BLI;
        }

        /// <summary>
        /// Returns false, leaving the current state as it is, when the memento is null or of
        /// another type; once the type matches, the old state is cleared before anything new is
        /// built.
        /// </summary>
        public bool SetState(IMemento State)
        {
            if (State == null)
                return false;

            var BLI = State as BusinessLogicInfo;

            if (BLI == null)
                return false;

            // clear existing
            SetStateImpl1();

            // BusinessLogic variables
            SetStateImpl_BLVarSources<BusinessLogicVariable>(BLI);

            // create tasks
            if (BLI.EventOptimization == null || BLI.PropertyOptimization == null)
                SetStateImpl2Simple<TaskList>(BLI);
            else
                SetStateImpl2Optimized<TaskList>(BLI);

            return true;
        }

        /// <summary>
        /// Disconnects every task list before dropping it, so no list keeps reacting to sources
        /// after being replaced; then it empties slot 0 of both sources, leaving outside sources
        /// alone.
        /// </summary>
        protected void SetStateImpl1()
        {
            // clear tasks
            if (TaskLists != null)
            {
                foreach (TaskList TL in TaskLists)
                {
                    TL.Disconnect();
                }
                TaskLists.Clear();
            }

            // clear variables
            if (PropertySources[0].Count > 0)
            {
                // Properties and events in slot 0 are cleared together, because each variable put
                // its events into EventSources[0] when it was added.
                PropertySources[0].Clear();
                EventSources[0].Clear();
            }
        }

        /// <summary>
        /// For each saved variable state it creates a new variable, restores it and adds it to slot
        /// 0 with its events. Events is read after SetState has set the Name, so the init trigger
        /// variable gives only its trigger event and the others give their six events.
        /// </summary>
        protected virtual void SetStateImpl_BLVarSources<BusinessLogicVariableType>(BusinessLogicInfo BLI)
            where BusinessLogicVariableType : BusinessLogicVariable, new()
        {
            BusinessLogicVariable BLVar;
            // BLVariableInfos is null when no variables were saved; then nothing is added.
            if (BLI.BLVariableInfos != null)
            foreach (IMemento BLVarInfo in BLI.BLVariableInfos)
            {
                BLVar = new BusinessLogicVariableType();
                // The bool result is ignored, so a state of the wrong type still adds a variable,
                // with an unset name and type.
                BLVar.SetState(BLVarInfo);
                PropertySources[0].Add(BLVar);
                foreach (IEventAccess EA in ((IEventAccessProvider)BLVar).Events)
                {
                    EventSources[0].Add(EA);
                }
            }
        }

        /// <summary>
        /// Builds every task list in one call, passing the stored optimizations, the debugger flag
        /// and the lock; used only when both optimization arrays are non-null.
        /// </summary>
        protected void SetStateImpl2Optimized<TaskListType>(BusinessLogicInfo BLI)
            where TaskListType : TaskList, new()
        {
            TaskLists = new List<TaskList>(TaskList.CreateTaskListsFromStates<TaskListType>(EventSources, PropertySources,
                                                   BLI.TaskListInfos, BLI.EventOptimization,
                                                   BLI.PropertyOptimization, _UseDebugger, BLSync));
        }

        /// <summary>
        /// Creates, initializes and restores the task lists one by one in saved order, throwing at
        /// the first list whose state is refused. Lists created before the failing one are already
        /// in TaskLists.
        /// </summary>
        protected void SetStateImpl2Simple<TaskListType>(BusinessLogicInfo BLI)
            where TaskListType : TaskList, new()
        {
            TaskLists = new List<TaskList>();
            TaskList TL;
            if (BLI.TaskListInfos != null)
            foreach (IMemento TLI in BLI.TaskListInfos)
            {
                TL = new TaskListType();
                // Init has to come before SetState, so the list has its sources and lock when it
                // restores its state.
                TL.Init(EventSources, PropertySources, BLSync);
                if (!TL.SetState(TLI))
                {
                    throw new Exception("TaskList could not be initialized!");
                }
                TaskLists.Add(TL);
                // DebugMode is set after the list is restored, from the current _UseDebugger
                // value.
                TL.DebugMode = _UseDebugger;
            }
        }

        /// <summary>
        /// Writes the memento that GetState builds to the given path; DeserializeState reads it
        /// back through SetState and returns its result.
        /// </summary>
        public void SerializeState(String Path)
        {
            GetState().SerializeToDisk(Path);
        }

        public bool DeserializeState(String Path)
        {
            return SetState(Memento.Memento.Deserializer.FromDisk(Path, false));
        }

        /// <summary>
        /// Changes only when the value really differs, and applies it at once to any existing task
        /// lists; lists created later pick it up from the field.
        /// </summary>
        internal void UseDebugger(bool p)
        {
            if (p != _UseDebugger)
            {
                _UseDebugger = p;
                if (TaskLists != null)
                    foreach (TaskList TL in TaskLists)
                    {
                        TL.DebugMode = p;
                    }
            }
        }

        /// <summary>
        /// Converts each task list state in place, in the same memento object, and returns it; any
        /// other memento type gives null. The optimizations are dropped, so a later SetState takes
        /// the simple per-list path.
        /// </summary>
        internal static IMemento ConvertSettingsForDomainCrossing(IMemento Config)
        {
            if (Config is BusinessLogicInfo)
            {
                var BLI = (BusinessLogicInfo)Config;
                for (int i = 0; i < BLI.TaskListInfos.Length; i++)
                {
                    IMemento converted = TaskList.ConvertSettingsForDomainCrossing(BLI.TaskListInfos[i]);
                    // A failure throws midway, so entries before the failing index have already
                    // been replaced in the passed memento.
                    if (converted == null)
                        throw new Exception("TaskList cannot be translated for Domain crossing!");
                    BLI.TaskListInfos[i] = converted;
                }
                BLI.PropertyOptimization = null;
                BLI.EventOptimization = null;
                return BLI;
            }
            return null;
        }

        /// <summary>
        /// Applies one naming memento per task list, matched by index. It returns false for a wrong
        /// memento type or a count mismatch, and throws on the first list whose names are refused.
        /// </summary>
        public static bool SetNamingInfos(BusinessLogic TargetBL, IMemento NamingInfos)
        {
            // the NamingInfos have to be for a BusinessLogic derived from BusinessLogic
            var BLN = NamingInfos as BusinessLogicNames;
            if (BLN == null)
                return false;

            // get the task number first
            if (BLN.TaskListNamingInfos.Length != TargetBL.TaskLists.Count)
                return false;

            bool successfull = true;
            int i = 0;
            // The loop stops after the first failure, and i has already been incremented by then:
            // if list index 2 fails, i is 3, so the message gives a one-based list number.
            for (; i < BLN.TaskListNamingInfos.Length && successfull != false; i++)
            {
                successfull = successfull && TaskList.SetNames(TargetBL.TaskLists[i], BLN.TaskListNamingInfos[i]);
            }
            if (!successfull)
                throw new Exception("Setting Naming Infos failed for TaskList Nr. " + i + "!");

            return true;
        }

        /// <summary>
        /// Produces the counterpart for SetNamingInfos: one naming memento per task list, in
        /// TaskLists order, so the result can be applied to a logic with the same number of task
        /// lists.
        /// </summary>
        public static IMemento GetNamingInfos(BusinessLogic TargetBL)
        {
            var BLN = new BusinessLogicNames();
            BLN.TaskListNamingInfos = new IMemento[TargetBL.TaskLists.Count];
            for (int i = 0; i < BLN.TaskListNamingInfos.Length; i++)
            {
                BLN.TaskListNamingInfos[i] = TaskList.GetNames(TargetBL.TaskLists[i]);
            }
            return BLN;
        }

        /// <summary>
        /// Forwards to every task list; ResumeEvents undoes it the same way, and both need
        /// TaskLists to have been built by SetState.
        /// </summary>
        internal void SuspendEvents()
        {
            foreach (TaskList TL in TaskLists)
            {
                TL.SuspendTriggerEvents();
            }
        }

        internal void ResumeEvents()
        {
            foreach (TaskList TL in TaskLists)
            {
                TL.ResumeTriggerEvents();
            }
        }

        /// <summary>
        /// The saved form of a BusinessLogic: the task list states, optional loader optimizations,
        /// and the states of the logic's own variables.
        /// </summary>
        [Serializable]
        protected class BusinessLogicInfo : NoInternalDataMemento,
            SimmoTech.Utils.Serialization.IOwnedDataSerializableAndRecreatable,
            SimmoTech.Utils.Serialization.IOwnedDataSerializable,
            ISerializationDataNesting
        {
            #region SerializationFlags

            /// <summary>
            /// These are BitVector32 masks, not bit indexes, so each must be a distinct power of
            /// two; for example, lists plus optimizations and no variables give flags 1 | 2 = 3.
            /// </summary>
            private const int HasTaskListInfos = 1;
            private const int HasOptimizations = 2;
            private const int HasBLVariables = 4;

            #endregion SerializationFlags

            public IMemento[] TaskListInfos;

            /// <summary>
            /// Kept only together with PropertyOptimization; SetState uses the optimized loader
            /// only when both are non-null.
            /// </summary>
            internal TaskList.LoaderOptimization[] EventOptimization;

            internal TaskList.LoaderOptimization[] PropertyOptimization;

            /// <summary>
            /// Null when no variables were saved or when an empty array was serialized, because an
            /// empty array is not written.
            /// </summary>
            internal IMemento[] BLVariableInfos;

            public BusinessLogicInfo() { }

            /// <summary>
            /// Stores the state of every given task list in the same order.
            /// </summary>
            public BusinessLogicInfo(TaskList[] TaskLists)
            {
                TaskListInfos = new IMemento[TaskLists.Length];
                for (int i = 0; i < TaskLists.Length; i++)
                {
                    TaskListInfos[i] = TaskLists[i].GetState();
                }
            }

            public override Type MementoOwnerType
            {
                get { return typeof(BusinessLogic); }
            }

            #region Serialization

            /// <summary>
            /// Arrays that are null or empty are not flagged, so after a round trip they come back
            /// as null, not empty. Optimizations are flagged only when task lists exist and both
            /// optimization arrays have items; otherwise neither is written.
            /// </summary>
            private BitVector32 GetSerializationFlags()
            {
                var SerializationFlags = new BitVector32();
                // Optimizations are only flagged when at least one task list exists; variables are
                // flagged on their own.
                SerializationFlags[HasTaskListInfos] = TaskListInfos != null && TaskListInfos.Length > 0;

                if (SerializationFlags[HasTaskListInfos])
                {
                    SerializationFlags[HasOptimizations] = EventOptimization != null &&
                                                           PropertyOptimization != null
                                                           && EventOptimization.Length > 0 && PropertyOptimization.Length > 0;
                }

                SerializationFlags[HasBLVariables] = BLVariableInfos != null && BLVariableInfos.Length > 0;

                return SerializationFlags;
            }

            /// <summary>
            /// Writes the flags, then task lists (count and items), then event and property
            /// optimizations (each count and items), then variables (count and items);
            /// DeserializeOwnedData must read in exactly this order.
            /// </summary>
            public void SerializeOwnedData(SimmoTech.Utils.Serialization.SerializationWriter writer, object context)
            {
                BitVector32 SerializationFlags = GetSerializationFlags();
                writer.WriteOptimized(SerializationFlags);
                if (SerializationFlags[HasTaskListInfos])
                {
                    writer.WriteOptimized(TaskListInfos.Length);
                    for (int i = 0; i < TaskListInfos.Length; i++)
                    {
                        writer.WriteObject(TaskListInfos[i]);
                    }

                    if (SerializationFlags[HasOptimizations])
                    {
                        writer.WriteOptimized(EventOptimization.Length);
                        for (int i = 0; i < EventOptimization.Length; i++)
                        {
                            writer.WriteObject(EventOptimization[i]);
                        }
                        writer.WriteOptimized(PropertyOptimization.Length);
                        for (int i = 0; i < PropertyOptimization.Length; i++)
                        {
                            writer.WriteObject(PropertyOptimization[i]);
                        }
                    }
                }

                if (SerializationFlags[HasBLVariables])
                {
                    writer.WriteOptimized(BLVariableInfos.Length);
                    for (int i = 0; i < BLVariableInfos.Length; i++)
                    {
                        writer.WriteObject(BLVariableInfos[i]);
                    }
                }
            }

            /// <summary>
            /// Mirrors SerializeOwnedData step by step; a field whose flag is clear is left
            /// untouched, which is null on a freshly created instance.
            /// </summary>
            public void DeserializeOwnedData(SimmoTech.Utils.Serialization.SerializationReader reader, object context)
            {
                BitVector32 SerializationFlags = reader.ReadOptimizedBitVector32();
                if (SerializationFlags[HasTaskListInfos])
                {
                    TaskListInfos = new IMemento[reader.ReadOptimizedInt32()];
                    for (int i = 0; i < TaskListInfos.Length; i++)
                    {
                        TaskListInfos[i] = (IMemento)reader.ReadObject();
                    }

                    if (SerializationFlags[HasOptimizations])
                    {
                        EventOptimization = new TaskList.LoaderOptimization[reader.ReadOptimizedInt32()];
                        for (int i = 0; i < EventOptimization.Length; i++)
                        {
                            EventOptimization[i] = (TaskList.LoaderOptimization)reader.ReadObject();
                        }
                        PropertyOptimization = new TaskList.LoaderOptimization[reader.ReadOptimizedInt32()];
                        for (int i = 0; i < PropertyOptimization.Length; i++)
                        {
                            PropertyOptimization[i] = (TaskList.LoaderOptimization)reader.ReadObject();
                        }
                    }
                }

                if (SerializationFlags[HasBLVariables])
                {
                    BLVariableInfos = new IMemento[reader.ReadOptimizedInt32()];
                    for (int i = 0; i < BLVariableInfos.Length; i++)
                    {
                        BLVariableInfos[i] = (IMemento)reader.ReadObject();
                    }
                }
            }

            #endregion Serialization

            #region Nesting

            /// <summary>
            /// Yields one delegate per nested memento, covering task lists, both optimization
            /// arrays and variables in that order, skipping any array that is null.
            /// </summary>
            public override IEnumerable<gnesteddel> GetNestedData()
            {
                if (TaskListInfos != null)
                    foreach (IMemento item in TaskListInfos)
                        yield return delegate { return item; };

                if (EventOptimization != null)
                    foreach (TaskList.LoaderOptimization item in EventOptimization)
                        yield return delegate { return item; };
                if (PropertyOptimization != null)
                    foreach (TaskList.LoaderOptimization item in PropertyOptimization)
                        yield return delegate { return item; };

                if (BLVariableInfos != null)
                    foreach (IMemento item in BLVariableInfos)
                        yield return delegate { return item; };
            }

            #endregion Nesting
        }

        /// <summary>
        /// A variable owned by a BusinessLogic: it holds a value, raises before/after get and
        /// change events, and acts as its own validation manager. Each event is exposed to task
        /// lists through a BLVarEvent in Events.
        /// </summary>
        protected class BusinessLogicVariable : PropertyAccess, IPropertyAccessGetSetValue, IPropertyAccessGetValue,
            IPropertyAccessSetValue, IEventAccessProvider, IMementoOwner, IValidationManager
        {
            // This enum contains the event types supported by BusinessLogicVariables. If you add a new type, add the type also to the switch statement in the method: "BLVarEvent.init(Owner, EventType);"
            private static BusinessEventArrays.EventTypes[] supportedEventTypes =
                new[]
                    {
                        BusinessEventArrays.EventTypes.beforeGet, BusinessEventArrays.EventTypes.afterGet,
                        BusinessEventArrays.EventTypes.beforeChange,
                        BusinessEventArrays.EventTypes.afterChange, BusinessEventArrays.EventTypes.validated,
                        BusinessEventArrays.EventTypes.validating
                    };

            /// <summary>
            /// The stored value. Reads go through _value, which hides it for the init trigger
            /// variable.
            /// </summary>
            private Object __value;

            /// <summary>
            /// Created on first use by the TriggerEvent property; only the init trigger variable
            /// reads it.
            /// </summary>
            private IEventAccessCollection _TriggerEvent;
            private IEventAccessCollection _Events;

            /// <summary>
            /// The raw buffer that SetInitInfo last decoded successfully, saved back unchanged by
            /// GetState.
            /// </summary>
            private byte[] _InitValueSerialized;
            private string _InitValueAsString;

            /// <summary>
            /// CreateEventAccesses is virtual and runs from this constructor, so an override runs
            /// before the subclass constructor body.
            /// </summary>
            public BusinessLogicVariable()
            {
                CreateEventAccesses();
            }

            protected virtual void CreateEventAccesses()
            {
                CreateEventAccesses<BLVarEvent>();
            }

            /// <summary>
            /// Creates one event access per supported event type, in the array's order; each
            /// BLVarEvent subscribes to the matching event of this variable during init.
            /// </summary>
            protected void CreateEventAccesses<VarEventType>()
                where VarEventType : BLVarEvent, new()
            {
                _Events = new IEventAccessCollection();

                BLVarEvent Evt;
                foreach (BusinessEventArrays.EventTypes EvtTyp in supportedEventTypes)
                {
                    Evt = new VarEventType();
                    Evt.init(this, EvtTyp);
                    Events.Add(Evt);
                }
            }

            protected virtual IEventAccessCollection CreateTriggerEvent()
            {
                return CreateTriggerEvent<BLVarEvent>();
            }

            /// <summary>
            /// Casting -1 to the enum picks no named type, so BLVarEvent.init takes its default
            /// branch and builds the trigger: it listens to AfterChange and is named with the
            /// "_Triggered" suffix.
            /// </summary>
            protected IEventAccessCollection CreateTriggerEvent<VarEventType>()
                where VarEventType : BLVarEvent, new()
            {
                var TriggerEvents = new IEventAccessCollection();

                BLVarEvent Evt = new VarEventType();
                Evt.init(this, (BusinessEventArrays.EventTypes)(-1));

                TriggerEvents.Add(Evt);

                return TriggerEvents;
            }

            #region Implementing PropertyAccess

            /// <summary>
            /// For the init trigger variable this always returns false, even after a true value has
            /// been stored, so each later set to true counts as a change again.
            /// </summary>
            private Object _value
            {
                get
                {
                    if (Name.Equals(InitTriggerPropertyName)) 
                        return false;
                    return __value;
                }
            }
            
            /// <summary>
            /// Both get events are raised before the value is read, so a handler of either one that
            /// changes the value affects what this call returns.
            /// </summary>
            public override Object get()
            {
                OnBeforeGet();

                OnAfterGet();

                return _value;
            }

            /// <summary>
            /// What is stored is ChangedEventArgs.newValue as it stands after the BeforeChange
            /// handlers have run, not the argument itself. If that ends up equal to the current
            /// value, nothing is stored and AfterChange is not raised.
            /// </summary>
            public override void set(Object value)
            {
                if (value != _value)
                {
                    var ChangedEventArgs = new BeforePropertySetExtraArg(_value, value);
                    OnBeforeChange(ChangedEventArgs);
                    if (ChangedEventArgs.newValue != _value)
                    {
                        __value = ChangedEventArgs.newValue;
                        OnAfterChange();
                    }
                }
            }

            /// <summary>
            /// These raisers call their events without a null check; the event accesses built by
            /// CreateEventAccesses subscribe to all six events.
            /// </summary>
            private void OnAfterGet()
            {
                AfterGet(this, EventArgs.Empty);
            }

            private void OnBeforeGet()
            {
                BeforeGet(this, EventArgs.Empty);
            }

            private void OnBeforeChange(BeforePropertySetExtraArg ChangedEventArgs)
            {
                BeforeChange(this, ChangedEventArgs);
            }

            private void OnAfterChange()
            {
                AfterChange(this, EventArgs.Empty);
            }

            protected event EventHandler<EventArgs> AfterGet;

            protected event EventHandler<EventArgs> BeforeGet;

            protected event EventHandler<BeforePropertySetExtraArg> BeforeChange;

            protected event EventHandler<EventArgs> AfterChange;

            protected event ValidatingEventHandler Validating;

            protected event ValidatedEventHandler Validated;

            /// <summary>
            /// The variable validates itself, so validation handlers attach to the variable's own
            /// Validating and Validated events.
            /// </summary>
            public override IValidationManager ValidationManager
            {
                get { return this; }
            }

            public override PropertyAccess CreateCopy()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override bool hasReadAccess
            {
                get { return true; }
            }

            public override bool hasWriteAccess
            {
                get { return true; }
            }

            private IEventAccessCollection TriggerEvent
            {
                get { return _TriggerEvent ?? (_TriggerEvent = CreateTriggerEvent()); }
            }

            /// <summary>
            /// The init trigger variable exposes only its trigger collection; every other variable
            /// exposes its six event accesses. Because this depends on Name, callers must read it
            /// after Name is set.
            /// </summary>
            public IEventAccessCollection Events
            {
                get
                {
                    return !string.Equals(Name, InitTriggerPropertyName)
                               ? _Events
                               : TriggerEvent;
                }
            }

            protected byte[] InitValueSerialized
            {
                get { return _InitValueSerialized; }
                set { _InitValueSerialized = value; }
            }

            protected string InitValueAsString
            {
                get { return _InitValueAsString; }
                set { _InitValueAsString = value; }
            }

            #endregion Implementing PropertyAccess

            #region SerializationRecreation

            /// <summary>
            /// Saves the name, the type and the raw init buffer. A variable that is also an
            /// IConfigPropertyAccess saves the type from that interface rather than PropertyType.
            /// </summary>
            public IMemento GetState()
            {
                BLVariableInfo Info = this is IConfigPropertyAccess
                                          ? new BLVariableInfo(Name, ((IConfigPropertyAccess)this).PropertyType)
                                          : new BLVariableInfo(Name, PropertyType);

                Info.VariableInitInfo = InitValueSerialized;
                return Info;
            }

            /// <summary>
            /// Returns false only for a memento of another type. The stored Type is used first;
            /// otherwise the type is resolved from TypeFullName with throwOnError true, so an
            /// unknown name throws.
            /// </summary>
            public bool SetState(IMemento State)
            {
                var Info = State as BLVariableInfo;
                if (Info == null)
                    return false;

                Name = Info.Name;

                if (Info.Type != null)
                    PropertyType = Info.Type;
                else
                    PropertyType = Type.GetType(Info.TypeFullName, true);

                SetInitInfo(Info.VariableInitInfo);

                return true;
            }

            /// <summary>
            /// When the buffer does not decode to a TypeInitContainer, the value is set to null but
            /// InitValueSerialized keeps its earlier content.
            /// </summary>
            protected virtual void SetInitInfo(byte[] InitInfo)
            {
                var init = Memento.Memento.Deserializer.FromBuffer(InitInfo) as TypeInitContainer;
                if (init != null)
                {
                    __value = init.InitValue;
                    InitValueSerialized = InitInfo;
                }
                else
                    __value = null;
            }

            public void SerializeState(String Path)
            {
                GetState().SerializeToDisk(Path);
            }

            public bool DeserializeState(String Path)
            {
                return SetState(Memento.Memento.Deserializer.FromDisk(Path, false));
            }

            /// <summary>
            /// The saved form of one variable; the type is kept both as a Type and as its full
            /// name, so it can be resolved from the name when no Type was read.
            /// </summary>
            [Serializable]
            internal sealed class BLVariableInfo :
                Memento.Memento,
                SimmoTech.Utils.Serialization.IOwnedDataSerializableAndRecreatable,
                SimmoTech.Utils.Serialization.IOwnedDataSerializable,
                ISerializationDataNesting
            {
                #region SerializationFlags

                /// <summary>
                /// Bit masks for BitVector32; each field is written only when its flag is set.
                /// </summary>
                private const int HasName = 0x0001;
                private const int HasType = 0x0002;
                private const int HasTypeFullName = 0x0004;
                private const int HasVariableInitInfo = 0x0008;

                #endregion SerializationFlags

                public string Name;
                public Type Type;
                public string TypeFullName;

                public byte[] VariableInitInfo;

                public BLVariableInfo()
                {
                }

                /// <summary>
                /// Also records Type.FullName, so the saved state can still be resolved by name.
                /// </summary>
                public BLVariableInfo(string Name, Type Type)
                {
                    this.Name = Name;
                    this.Type = Type;
                    TypeFullName = Type.FullName;
                }

                public BLVariableInfo(string Name, string TypeFullName)
                {
                    this.Name = Name;
                    this.TypeFullName = TypeFullName;
                }

                public override Type MementoOwnerType
                {
                    get { return typeof(BusinessLogicVariable); }
                }

                #region Serialization

                /// <summary>
                /// An empty name, type name or init buffer is treated the same as null and is not
                /// written.
                /// </summary>
                private BitVector32 GetSerializationFlags()
                {
                    var SerializationFlags = new BitVector32
                    {
                        [HasName] = !(String.IsNullOrEmpty(Name)),
                        [HasType] = Type != null,
                        [HasTypeFullName] = !(String.IsNullOrEmpty(TypeFullName)),
                        [HasVariableInitInfo] = VariableInitInfo != null && VariableInitInfo.Length > 0
                    };

                    return SerializationFlags;
                }

                /// <summary>
                /// The init buffer is written as its length followed by its raw bytes;
                /// DeserializeOwnedData reads the length first and then exactly that many bytes.
                /// </summary>
                public void SerializeOwnedData(SimmoTech.Utils.Serialization.SerializationWriter writer, object context)
                {
                    BitVector32 SerializationFlags = GetSerializationFlags();
                    writer.WriteOptimized(SerializationFlags);
                    if (SerializationFlags[HasName])
                    {
                        writer.WriteOptimized(Name);
                    }
                    if (SerializationFlags[HasType])
                    {
                        writer.WriteOptimized(Type);
                    }
                    if (SerializationFlags[HasTypeFullName])
                    {
                        writer.WriteOptimized(TypeFullName);
                    }
                    if (SerializationFlags[HasVariableInitInfo])
                    {
                        writer.WriteOptimized(VariableInitInfo.Length);
                        writer.WriteBytesDirect(VariableInitInfo);
                    }
                }

                public void DeserializeOwnedData(SimmoTech.Utils.Serialization.SerializationReader reader, object context)
                {
                    BitVector32 SerializationFlags = reader.ReadOptimizedBitVector32();

                    if (SerializationFlags[HasName])
                    {
                        Name = reader.ReadOptimizedString();
                    }
                    if (SerializationFlags[HasType])
                    {
                        Type = reader.ReadOptimizedType();
                    }
                    if (SerializationFlags[HasTypeFullName])
                    {
                        TypeFullName = reader.ReadOptimizedString();
                    }
                    if (SerializationFlags[HasVariableInitInfo])
                    {
                        VariableInitInfo = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
                    }
                }

                #endregion Serialization

                #region Memento implementation

                /// <summary>
                /// Exposes the init buffer as its one internal data entry, through a getter and a
                /// setter on the field.
                /// </summary>
                public override IEnumerable<Accessor> GetInternalData()
                {
                    yield return new Accessor(() => VariableInitInfo, v => VariableInitInfo = v);
                }

                public override IEnumerable<gnesteddel> GetNestedData()
                {
                    yield break;
                }

                #endregion Memento implementation
            }

            #endregion SerializationRecreation

            #region IValidationManager Members

            /// <summary>
            /// Forwards the interface events to the private events, the same ones the validation
            /// BLVarEvents subscribe to.
            /// </summary>
            event ValidatingEventHandler IValidationManager.Validating
            {
                add
                {
                    Validating += value;
                }
                remove
                {
                    Validating -= value;
                }
            }

            event ValidatedEventHandler IValidationManager.Validated
            {
                add
                {
                    Validated += value;
                }
                remove
                {
                    Validated -= value;
                }
            }

            /// <summary>
            /// Raises Validating and then Validated with the same args, and reports valid only if
            /// the results collection is empty afterwards; for example, one handler adding a single
            /// result gives Count 1, so false.
            /// </summary>
            bool IValidationManager.isValid(IPropertyAccess PropertyToValidate, ValidationResultCollection Results)
            {
                var valArgs = new ValidationEventArgs(PropertyToValidate, Results);
                Validating(this, valArgs);
                Validated(this, valArgs);
                return Results.Count == 0;
            }

            #endregion IValidationManager Members

            #region IPropertyAccessGetSetValue Members

            /// <summary>
            /// All three interface Value properties go through get() and set(), so reads and writes
            /// through any interface raise the same events as direct calls.
            /// </summary>
            object IPropertyAccessGetSetValue.Value
            {
                get
                {
                    return get();
                }
                set
                {
                    set(value);
                }
            }

            #endregion IPropertyAccessGetSetValue Members

            #region IPropertyAccessGetValue Members

            object IPropertyAccessGetValue.Value
            {
                get
                {
                    return get();
                }
            }

            #endregion IPropertyAccessGetValue Members

            #region IPropertyAccessSetValue Members

            object IPropertyAccessSetValue.Value
            {
                set
                {
                    set(value);
                }
            }

            #endregion IPropertyAccessSetValue Members

            /// <summary>
            /// Adapts one event of a BusinessLogicVariable to IEventAccess: it forwards that event
            /// to its Trigger subscribers and exposes the args while they run.
            /// </summary>
            protected class BLVarEvent : IEventAccess, IAccess, IEventReciever
            {
                private BusinessLogicVariable Owner;
                /// <summary>
                /// Set from the enum member name, e.g. "_beforeChange", or "_Triggered" for the
                /// trigger, so Name gives, say, "Total_beforeChange" for a variable named Total.
                /// </summary>
                private string NamePostfix; // required to distinguish between events

                private EventArgs _EventArgs;
                private Type _EventArgsType;
                private EventAccessCategory _EventCategory;

                public BLVarEvent() { }

                /// <summary>
                /// Must be called once after construction. It picks the args type and category for
                /// the event type and subscribes EventReceiver to the owner's matching event; an
                /// event type with no named case becomes the trigger.
                /// </summary>
                public void init(BusinessLogicVariable Owner, BusinessEventArrays.EventTypes EventType)
                {
                    this.Owner = Owner;
                    NamePostfix = "_" + EventType;

                    switch (EventType)
                    {
                        case BusinessEventArrays.EventTypes.beforeGet:
                            _EventArgsType = typeof(EventArgs);
                            _EventCategory = EventAccessCategory.ProvideValue;
                            Owner.BeforeGet += EventReceiver;
                            break;

                        case BusinessEventArrays.EventTypes.afterGet:
                            _EventArgsType = typeof(EventArgs);
                            _EventCategory = EventAccessCategory.ProvideValue;
                            Owner.AfterGet += EventReceiver;
                            break;

                        case BusinessEventArrays.EventTypes.beforeChange:
                            _EventArgsType = typeof(BeforePropertySetExtraArg);
                            _EventCategory = EventAccessCategory.ProvideValue;
                            Owner.BeforeChange += EventReceiver;
                            break;

                        case BusinessEventArrays.EventTypes.afterChange:
                            _EventArgsType = typeof(EventArgs);
                            _EventCategory = EventAccessCategory.ProvideValue;
                            Owner.AfterChange += EventReceiver;
                            break;

                        case BusinessEventArrays.EventTypes.validated:
                            _EventArgsType = typeof(ValidationEventArgs);
                            _EventCategory = EventAccessCategory.ValidateValue;
                            Owner.Validated += EventReceiver;
                            break;

                        case BusinessEventArrays.EventTypes.validating:
                            _EventArgsType = typeof(ValidationEventArgs);
                            _EventCategory = EventAccessCategory.ValidateValueCancel;
                            Owner.Validating += EventReceiver;
                            break;

                        default: // this is the Trigger!
                            _EventArgsType = typeof(EventArgs);
                            _EventCategory = EventAccessCategory.TriggerAction;
                            Owner.AfterChange += EventReceiver;
                            NamePostfix = "_Triggered";
                            break;
                    }
                }

                #region IEventAccess Implementation

                public EventArgs EventArgs
                {
                    get { return _EventArgs; }
                }

                public Type EventArgsType
                {
                    get { return _EventArgsType; }
                }

                public EventAccessCategory EventCategory
                {
                    get { return _EventCategory; }
                }

                public event TaskTriggeringEventHandler Trigger;

                #endregion IEventAccess Implementation

                #region IEventReciever Members

                public object sender
                {
                    get { return Owner; }
                }

                public IPropertyAccess ParentPropertyAccess
                {
                    get { return Owner; }
                }
                #endregion

                #region IAccess Members

                /// <summary>
                /// Built from the owner's current name each time, so it follows later renames of
                /// the owner.
                /// </summary>
                public string Name
                {
                    get { return Owner.Name + NamePostfix; }
                }

                #endregion

                /// <summary>
                /// The args are stored only while the Trigger handlers run and cleared afterwards,
                /// so EventArgs reads null outside a trigger callback; when nobody listens, nothing
                /// is stored.
                /// </summary>
                public void EventReceiver(object sender, EventArgs Args)
                {
                    if (Trigger != null)
                    {
                        _EventArgs = Args;
                        Trigger(this);
                        _EventArgs = null;
                    }
                }
            }
        }

        /// <summary>
        /// Holds the per-task-list naming mementos, in the same order as TaskLists, used by
        /// GetNamingInfos and SetNamingInfos.
        /// </summary>
        [Serializable]
        protected class BusinessLogicNames : NoInternalDataMemento
        {
            public IMemento[] TaskListNamingInfos;

            public override Type MementoOwnerType
            {
                get { return typeof(BusinessLogic); }
            }

            public override IEnumerable<gnesteddel> GetNestedData()
            {
                if (TaskListNamingInfos != null)
                    foreach (IMemento item in TaskListNamingInfos)
                        yield return delegate { return item; };
            }
        }
    }
}
