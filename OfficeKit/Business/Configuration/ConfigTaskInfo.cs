/*
 * Holds a serializable description of a task: its name, type identity, and its parameter,
 * trigger-event and flow metadata, kept as parallel arrays. Types are stored as assembly-qualified
 * name strings rather than Type objects. The internal constructor fills these arrays from any
 * ITask, converting Type values to names, and Copy reuses it on an existing instance. The nested
 * Parameter, Flow and TriggerEvent classes are index-based views over those arrays, and their
 * TaskAllows methods test whether a property or event fits a parameter slot or a trigger rule.
 * Configured bindings live in two stores: a per-flow dictionary of exit targets and a per-index
 * array of bound properties.
 */
using System;
using System.Collections.Generic;
using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.Configuration
{
    /// <summary>
    /// As DataTables cannot be serialized with the BinaryFormatter, we need a class which serializes all what we need
    /// to configure an ITask
    /// </summary>
    [Serializable]
    public sealed class ConfigTaskInfo : ITask, ITaskConfig, IConfigTaskInfo
    {
        /// <summary>
        /// Assembly-qualified type names, one per parameter; index i lines up with index i of the
        /// access, null-allowed and description arrays, and this array's length alone defines
        /// ParameterCount.
        /// </summary>
        string[] _ParameterTypes;
        public string[] ParameterTypes
        {
            get { return _ParameterTypes; }
            set { _ParameterTypes = value; }
        }

        /// <summary>
        /// One entry per trigger rule, parallel to the sender, parent, category and description
        /// arrays; an empty string means the rule places no constraint on that type, and this
        /// array's length sets how many TriggerEventRules are produced.
        /// </summary>
        string[] _TriggeringEventArgType;
        public string[] TriggeringEventArgType
        {
            get { return _TriggeringEventArgType; }
            set { _TriggeringEventArgType = value; }
        }


        string[] _TriggeringEventSenderType;
        public string[] TriggeringEventSenderType
        {
            get { return _TriggeringEventSenderType; }
            set { _TriggeringEventSenderType = value; }
        }

        string[] _TriggeringEventParentType;
        public string[] TriggeringEventParentType
        {
            get { return _TriggeringEventParentType; }
            set { _TriggeringEventParentType = value; }
        } 
        
        /// <summary>
        /// Set by the internal constructor, either copied from another ConfigTaskInfo or taken from
        /// whether the source task implements IMementoOwner.
        /// </summary>
        bool _isMementoOwner;
        public bool isMementoOwner
        {
            get
            {
                return _isMementoOwner;
            }
            set
            {
                _isMementoOwner = value;
            }
        }

        byte[] _InitState;
        public byte[] InitState
        {
            get { return _InitState; }
            set { _InitState = value; }
        }

        /// <summary>
        /// The ITaskInfo views of the type arrays always return null, because this class only keeps
        /// type names; callers needing names must use the public string arrays.
        /// </summary>
        Type[] ITaskInfo.ParameterTypes
        {
            get { return null; }
        }

        Type[] ITaskInfo.TriggeringEventArgType
        {
            get { return null; }
        }

        Type[] ITaskInfo.TriggeringEventSenderType
        {
            get { return null; }
        }

        Type[] ITaskInfo.TriggeringEventParentType
        {
            get { return null; }
        }

        /// <summary>
        /// Performs no work and always takes the first supported flow, so SupportedFlows must hold
        /// at least one entry.
        /// </summary>
        public FlowDescision Invoke(IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IEventAccess EventArgs)
        {
            return this.SupportedFlows[0];
        }

        /// <summary>
        /// Wraps any exception in a new one whose message names the task, keeping the original as
        /// the inner exception for diagnosis.
        /// </summary>
        public FlowDescision DebugInvoke(IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IEventAccess EventArgs)
        {
            try
            {
                return this.Invoke(EventArgs);
            }
            catch (Exception ex)
            {
                throw new Exception("Error in Task: " + this.TaskName, ex);
            }
        }

        /// <summary>
        /// Read-only public access to the configured exit target for a flow; it forwards to the
        /// explicit ITaskConfig indexer, which returns null when no target is set.
        /// </summary>
        public IRunningTask this[FlowDescision Flow]
        {
            get
            {
                return ((ITaskConfig)this)[Flow];
            }
        }

        bool[] _ParameterNeedsWriteAccess;
        public bool[] ParameterNeedsWriteAccess
        {
            get
            {
                return _ParameterNeedsWriteAccess;
            }
            set
            {
                _ParameterNeedsWriteAccess = value;
            }
        }


        bool[] _ParameterNeedsReadAccess;
        public bool[] ParameterNeedsReadAccess
        {
            get
            {
                return _ParameterNeedsReadAccess;
            }
            set
            {
                _ParameterNeedsReadAccess = value;
            }
        }


        bool[] _ParameterNullIsAllowed;
        public bool[] ParameterNullIsAllowed
        {
            get
            {
                return _ParameterNullIsAllowed;
            }
            set
            {
                _ParameterNullIsAllowed = value;
            }
        }

        string[] _ParameterDescriptions;
        public string[] ParameterDescriptions
        {
            get
            {
                return _ParameterDescriptions;
            }
            set
            {
                _ParameterDescriptions = value;
            }
        }



        /// <summary>
        /// A live view of one parameter slot: it stores only the owner and an index, so every
        /// getter reads the owner's current arrays and goes out of range if those arrays are
        /// shorter than the index.
        /// </summary>
        [Serializable]
        public sealed class Parameter
        {
            int ParameterIndex; ConfigTaskInfo Owner;
            internal Parameter(int index, ConfigTaskInfo Owner)
            {
                this.Owner = Owner;
                this.ParameterIndex = index;
            }

            public string ParameterType
            {
                get { return Owner.ParameterTypes[ParameterIndex]; }
            }

            public bool ParameterNeedsWriteAccess
            {
                get { return Owner.ParameterNeedsWriteAccess[ParameterIndex]; }
            }

            public bool ParameterNeedsReadAccess
            {
                get { return Owner.ParameterNeedsReadAccess[ParameterIndex]; }
            }

            public bool ParameterNullIsAllowed
            {
                get { return Owner.ParameterNullIsAllowed[ParameterIndex]; }
            }

            public string ParameterDescriptions
            {
                get { return Owner.ParameterDescriptions[ParameterIndex]; }
            }

            /// <summary>
            /// The binding is held in the owner's TaskProperties array, so setting it here changes
            /// the owner directly.
            /// </summary>
            public IPropertyAccess UsedProperty
            {
                get
                {
                    return ((ITaskConfig)Owner)[ParameterIndex];
                }
                set
                {
                    ((ITaskConfig)Owner)[ParameterIndex] = value;
                }
            }

            /// <summary>
            /// Gives an empty string for an unbound slot, so display code never sees null.
            /// </summary>
            public string UsedPropertyName
            {
                get
                {
                    IPropertyAccess prop = UsedProperty;
                    return prop == null ? string.Empty : prop.Name;
                }
            }

            /// <summary>
            /// Decides whether a candidate property may be bound to this parameter, first by access
            /// rights and then by type compatibility.
            /// </summary>
            public bool TaskAllows(IConfigPropertyAccess configPropertyAccess, ITypeComparer Comparer)
            {
                // Access is only checked where the parameter demands it; for example, a parameter
                // needing read but not write accepts a read-only property, while one needing write
                // rejects it.
                if ((ParameterNeedsReadAccess && configPropertyAccess.hasReadAccess != ParameterNeedsReadAccess) 
                    || (ParameterNeedsWriteAccess && configPropertyAccess.hasWriteAccess != ParameterNeedsWriteAccess))
                    return false;

                // The parameter type sits on the left, so the property's type must be acceptable
                // to the parameter, not the other way round.
                if ((Comparer.GetTypeRelationship(ParameterType, configPropertyAccess.PropertyType) & TypeRelationship.LeftAcceptsRight) == 0)
                    return false;

                return true;
            }


        }

        /// <summary>
        /// A live view of one supported flow, reading the owner's flow arrays and exit-target
        /// dictionary by index.
        /// </summary>
        [Serializable]
        public sealed class Flow
        {
            int FlowIndex; ConfigTaskInfo Owner;
            internal Flow(int index, ConfigTaskInfo Owner)
            {
                this.Owner = Owner;
                this.FlowIndex = index;
            }

            public FlowDescision SupportedFlow
            {
                get { return Owner.SupportedFlows[FlowIndex]; }
            }

            public string SupportedFlowsDescription
            {
                get { return Owner.SupportedFlowsDescription[FlowIndex]; }
            }


            /// <summary>
            /// Targets are stored as IRunningTask and exposed as ITask, so both the getter and the
            /// setter cast between the two interfaces.
            /// </summary>
            public ITask FlowTarget
            {
                get
                {
                    return (ITask)((ITaskConfig)Owner)[SupportedFlow];
                }
                set
                {
                    ((ITaskConfig)Owner)[SupportedFlow] = (IRunningTask)value;
                }
            }

            public string FlowTargetName
            {
                get
                {
                    ITask flow= FlowTarget;
                    // A flow with no configured target ends the task list, and it is shown with
                    // this marker text.
                    return flow == null ? "<EXIT TASKLIST>" : flow.TaskName;
                }
            }


        }

        /// <summary>
        /// A live view of one trigger rule, reading the owner's parallel event arrays at a fixed
        /// index.
        /// </summary>
        [Serializable]
        public sealed class TriggerEvent
        {
            int EventIndex; ConfigTaskInfo Owner;
            internal TriggerEvent(int index, ConfigTaskInfo Owner)
            {
                this.Owner = Owner;
                this.EventIndex = index;
            }

            public string TriggeringEventArgType
            {
                get { return Owner.TriggeringEventArgType[EventIndex]; }
            }

            public string TriggeringEventSenderType
            {
                get { return Owner.TriggeringEventSenderType[EventIndex]; }
            }


            public string TriggeringEventParentType
            {
                get { return Owner.TriggeringEventParentType[EventIndex]; }
            }


            public EventAccessCategory TriggeringEventCategory
            {
                get { return Owner.TriggeringEventCategory[EventIndex]; }
            }

            public string EventInteractionDescription
            {
                get
                {
                    return Owner.EventInteractionDescription[EventIndex];
                }
            }

            public bool TaskAllows(IConfigEventAccess EventAccess, ITypeComparer Comparer)
            {
                // A rule category of None matches any event, equal categories match, and a Cancel
                // rule also matches a ValidateValueCancel event; for example, a Cancel rule
                // against a Validate event falls to the else branch and returns false.
                if (TriggeringEventCategory == EventAccessCategory.None ||
                    TriggeringEventCategory == EventAccess.EventCategory
                    || ((TriggeringEventCategory == EventAccessCategory.Cancel && EventAccess.EventCategory == EventAccessCategory.ValidateValueCancel)))
                {
                    // Each type test is skipped when its rule string is null or empty, which is
                    // how the constructor encodes an absent type.
                    if (!string.IsNullOrEmpty(TriggeringEventArgType))
                    {
                        TypeRelationship evtArg = Comparer.GetTypeRelationship(TriggeringEventArgType, EventAccess.EventArgsType);
                        if ((evtArg & TypeRelationship.LeftAcceptsRight) == 0)
                            return false;
                    }

                    if (!string.IsNullOrEmpty(TriggeringEventSenderType))
                    {
                        TypeRelationship evtSender = Comparer.GetTypeRelationship(TriggeringEventSenderType, EventAccess.sender);
                        if ((evtSender & TypeRelationship.LeftAcceptsRight) == 0)
                            return false;
                    }

                    if (!string.IsNullOrEmpty(TriggeringEventParentType))
                    {
                        // A rule naming a parent type can only match events that carry a parent
                        // property.
                        if (EventAccess.ParentPropertyAccess == null)
                            return false;

                        // The parent property is cast to ConfigPropertyAccess to read its type
                        // name.
                        TypeRelationship evtParent = Comparer.GetTypeRelationship(TriggeringEventParentType, ((ConfigPropertyAccess)EventAccess.ParentPropertyAccess).PropertyType);
                        if ((evtParent & TypeRelationship.LeftAcceptsRight) == 0)
                            return false;
                    }
                }
                else
                    return false;

                return true;

            }
        }
        /// <summary>
        /// One category per trigger rule, parallel to TriggeringEventArgType.
        /// </summary>
        EventAccessCategory[] _TriggeringEventCategory;
        public EventAccessCategory[] TriggeringEventCategory
        {
            get { return _TriggeringEventCategory; }
            set { _TriggeringEventCategory = value; }
        }

        string[] _EventInteractionDescription;
        public string[] EventInteractionDescription
        {
            get { return _EventInteractionDescription; }
            set
            {
                _EventInteractionDescription = value;
            }
        }

        string _TaskDescription;
        public string TaskDescription
        {
            get { return _TaskDescription; }
            set { _TaskDescription = value; }
        }

        string _TaskName;
        public string TaskName
        {
            get { return _TaskName; }
            set { _TaskName = value; }
        }

        string _Owner;
        public string Owner
        {
            get { return _Owner; }
            set { _Owner = value; }
        }

        FlowDescision[] _SupportedFlows;
        public FlowDescision[] SupportedFlows
        {
            get { return _SupportedFlows; }
            set { _SupportedFlows = value; }
        }

        string[] _SupportedFlowsDescription;
        public string[] SupportedFlowsDescription
        {
            get { return _SupportedFlowsDescription; }
            set { _SupportedFlowsDescription = value; }
        }






        //--------------------------------------------------------------------------------
        //Flow dictionary
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Intended Exit path for each FlowDescision
        /// </summary>
        Dictionary<FlowDescision, IRunningTask> FlowTargets = new Dictionary<FlowDescision, IRunningTask>();

        #region ITaskConfig Members

        IRunningTask ITaskConfig.this[FlowDescision Flow]
        {
            get
            {
                // Returns null for a flow with no target, the same value FlowTargetName shows as
                // the exit marker.
                if (FlowTargets.ContainsKey(Flow))
                    return FlowTargets[Flow];
                return null;
            }
            set
            {
                // Assigning null removes the entry, so the dictionary only ever holds non-null
                // targets and clearing an unset flow does nothing.
                if (FlowTargets.ContainsKey(Flow))
                {
                    if (value != null)
                        FlowTargets[Flow] = value;
                    else
                        FlowTargets.Remove(Flow);
                }
                else
                {
                    if (value != null)
                        FlowTargets.Add(Flow, value);
                }
            }
        }
        #endregion


        //--------------------------------------------------------------------------------
        //TaskProperties
        //--------------------------------------------------------------------------------
        IPropertyAccess[] TaskProperties;
        
        #region ITaskConfig Members

        IPropertyAccess ITaskConfig.this[int ParameterIndex]
        {
            get
            {
                // The array is resized on every access because ParameterCount follows the
                // ParameterTypes array, which its setter can replace at any time.
                EnsureTaskPropertiesExist();
                return TaskProperties[ParameterIndex];
            }
            set
            {
                EnsureTaskPropertiesExist();
                TaskProperties[ParameterIndex] = value;
            }
        }

        /// <summary>
        /// When ParameterCount grows, existing bindings keep their indices and new slots are null.
        /// If ParameterCount has become smaller than the stored array, bindings past the new count
        /// are dropped.
        /// </summary>
        private void EnsureTaskPropertiesExist()
        {
            if (TaskProperties == null)
                TaskProperties = new IPropertyAccess[ParameterCount];
            else if (ParameterCount != TaskProperties.Length)
            {
                IPropertyAccess[] NewProps = new IPropertyAccess[ParameterCount];
                // With four stored bindings and a new count of two, Math.Min gives two, so only
                // indices 0 and 1 are kept.
                Array.Copy(TaskProperties, NewProps, Math.Min(TaskProperties.Length, NewProps.Length));
                TaskProperties = NewProps;
            }
        }

        #endregion



        /// <summary>
        /// Derived rather than stored, so it reads 0 before ParameterTypes is set.
        /// </summary>
        public int ParameterCount
        {
            get
            {
                return _ParameterTypes == null ? 0 :  _ParameterTypes.Length;
            }
        }


        public ConfigTaskInfo()
        {
            
        }

        /// <summary>
        /// Captures a task's description so it can be configured without the task type loaded; the
        /// description, access and flow arrays are assigned by reference and so are shared with the
        /// source, while the type-name arrays are newly allocated. FlowTargets and TaskProperties
        /// are not carried over and start empty.
        /// </summary>
        internal ConfigTaskInfo(ITask Task, string AssemblyFullName, string TypeFullName) : this()
        {
            TaskTypeAssemblyName = AssemblyFullName;
            TaskTypeFullName = TypeFullName;

            TaskName = Task.TaskName;
            TaskDescription = Task.TaskDescription;

            int ParCount = Task.ParameterCount;

            this.ParameterDescriptions = Task.ParameterDescriptions;
            this.ParameterNeedsReadAccess = Task.ParameterNeedsReadAccess;
            this.ParameterNeedsWriteAccess = Task.ParameterNeedsWriteAccess;
            this.ParameterNullIsAllowed = Task.ParameterNullIsAllowed;

            ParameterTypes = new string[ParCount];

            // The number of trigger rules is taken from the description array, so the source's
            // other event arrays must be at least that long.
            int EventCount = Task.EventInteractionDescription.Length;
            this.EventInteractionDescription = Task.EventInteractionDescription;
            this.TriggeringEventCategory = Task.TriggeringEventCategory;
            TriggeringEventArgType = new string[EventCount];
            TriggeringEventParentType = new string[EventCount];
            TriggeringEventSenderType = new string[EventCount];

            SupportedFlows = Task.SupportedFlows;
            SupportedFlowsDescription = Task.SupportedFlowsDescription;


            // A ConfigTaskInfo already holds names, so its strings are copied; any other task
            // provides Type objects, which are converted to assembly-qualified names.
            if (Task is ConfigTaskInfo)
            {
                ConfigTaskInfo ConfigTask = (ConfigTaskInfo)Task;
                this.isMementoOwner = ConfigTask.isMementoOwner;

                //copy the arrays!!
                for (int i = 0; i < ParCount; i++)
                    this.ParameterTypes[i] = ConfigTask.ParameterTypes[i];
                for (int i = 0; i < EventCount; i++)
                {
                    // Null names become empty strings, which TriggerEvent.TaskAllows treats as no
                    // constraint.
                    TriggeringEventArgType[i] = ConfigTask.TriggeringEventArgType[i] != null ? ConfigTask.TriggeringEventArgType[i] : string.Empty;
                    TriggeringEventParentType[i] = ConfigTask.TriggeringEventParentType[i] != null ? ConfigTask.TriggeringEventParentType[i] : string.Empty;
                    TriggeringEventSenderType[i] = ConfigTask.TriggeringEventSenderType[i] != null ? ConfigTask.TriggeringEventSenderType[i] : string.Empty;
                }
            }
            else
            {
                // Without a stored flag, memento ownership is worked out from the task's runtime
                // type.
                this.isMementoOwner = Task is IxvoTia.OfficeKit.Memento.IMementoOwner;

                //copy the arrays!!
                for (int i = 0; i < ParCount; i++)
                    this.ParameterTypes[i] = Task.ParameterTypes[i].AssemblyQualifiedName;
                for (int i = 0; i < EventCount; i++)
                {
                    // A null Type becomes an empty string, matching how the ConfigTaskInfo branch
                    // normalises nulls.
                    TriggeringEventArgType[i] = Task.TriggeringEventArgType[i] != null ? Task.TriggeringEventArgType[i].AssemblyQualifiedName : string.Empty;
                    TriggeringEventParentType[i] = Task.TriggeringEventParentType[i] != null ? Task.TriggeringEventParentType[i].AssemblyQualifiedName : string.Empty;
                    TriggeringEventSenderType[i] = Task.TriggeringEventSenderType[i] != null ? Task.TriggeringEventSenderType[i].AssemblyQualifiedName : string.Empty;
                }
            }
        }

        string _TaskTypeFullName;
        public string TaskTypeFullName
        {
            get { return _TaskTypeFullName; }
            set { _TaskTypeFullName = value; }
        }

        string _TaskTypeAssemblyName;
        public string TaskTypeAssemblyName
        {
            get { return _TaskTypeAssemblyName; }
            set { _TaskTypeAssemblyName = value; }
        }


        /// <summary>
        /// Builds a name in the form "TypeFullName, AssemblyName", the same shape as an
        /// assembly-qualified type name.
        /// </summary>
        string IAccess.Name
        {
            get { return TaskTypeFullName + ", " + TaskTypeAssemblyName; }
        }

        List<Parameter> _Parameters;
        /// <summary>
        /// Each read clears and refills the same list instance, so a list obtained earlier changes
        /// on the next read; it holds one fresh Parameter view per index up to ParameterCount.
        /// </summary>
        public List<Parameter> Parameters
        {
            get
            {
                if (_Parameters == null)
                {
                    _Parameters = new List<Parameter>();
                }
                else
                    _Parameters.Clear();

                for (int i = 0; i < ParameterCount; i++)
                    _Parameters.Add(new Parameter(i, this));
               
                return _Parameters;
            }
        }

        List<Flow> _Flows;
        /// <summary>
        /// Reuses one list the same way as Parameters, holding one Flow view per entry of
        /// SupportedFlows.
        /// </summary>
        public List<Flow> Flows
        {
            get
            {
                if (_Flows == null)
                    _Flows = new List<Flow>();
                else
                    _Flows.Clear();

                for (int i = 0; i < this.SupportedFlows.Length; i++)
                    _Flows.Add(new Flow(i, this));

                return _Flows;
            }
        }

        /// <summary>
        /// Unlike Parameters and Flows, this returns a new list on each read, with one rule per
        /// TriggeringEventArgType entry.
        /// </summary>
        public List<TriggerEvent> TriggerEventRules
        {
            get
            {
                List<TriggerEvent> tmp = new List<TriggerEvent>();
                for (int i = 0; i < TriggeringEventArgType.Length; i++)
                    tmp.Add(new TriggerEvent(i, this));
                return tmp;
            }
        }

        /// <summary>
        /// Goes through the internal constructor, so the copy shares the description and flow
        /// arrays with this instance but has no flow targets or parameter bindings.
        /// </summary>
        public ConfigTaskInfo Copy()
        {
            return new ConfigTaskInfo(this, this.TaskTypeAssemblyName, this.TaskTypeFullName);
        }

        public override bool Equals(object obj)
        {
            ConfigTaskInfo ConfigTask = obj as ConfigTaskInfo;
            if (ConfigTask == null)
                return false;
            // Identity rests only on type full name, assembly name and task name; two
            // configurations with different bindings but the same three values are equal.
            return TaskTypeFullName.Equals(ConfigTask.TaskTypeFullName) &&
                   TaskTypeAssemblyName.Equals(ConfigTask.TaskTypeAssemblyName) &&
                   TaskName.Equals(ConfigTask.TaskName);
        }

        public override int GetHashCode()
        {
            // Uses the same three fields as Equals, so equal instances always hash alike.
            return TaskTypeAssemblyName.GetHashCode() ^ TaskTypeFullName.GetHashCode() ^ TaskName.GetHashCode();
        }
    }
}
