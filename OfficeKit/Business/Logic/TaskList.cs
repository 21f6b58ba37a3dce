/*
 * Saves and restores how a task list is wired, using a TaskListInfo memento. The memento records
 * which named events and properties it takes from the shared source collections, the variables it
 * owns, each task's type, init state and parameter bindings, and the flow links between tasks.
 * GetState walks the live lists and turns object references into indexes. SetState rebuilds the
 * list in order: SetStateImpl1 sizes the lists with empty slots, SetStateImpl2 resolves events and
 * properties by name, and SetStateImpl3 creates variables and tasks, links flows and registers
 * triggers. CreateTaskListsFromStates builds many lists at once and replaces SetStateImpl2 with a
 * shared lookup planned by GetLoaderOptimizations, so each distinct name is resolved once. The
 * nested info classes write a leading flag word that marks which optional fields follow it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Business.TypeDescription;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using SimmoTech.Utils.Serialization;
using System.IO;
using System.Reflection;
using IxvoTia.OfficeKit.Business.Configuration;
using System.Threading;

namespace IxvoTia.OfficeKit.Business.Logic
{
	/// <summary>
	/// A task list that can be captured and rebuilt through the memento interface; its Events,
	/// PropertiesAndVars and Tasks lists come from the base class and are addressed by the
	/// positions stored in TaskListInfo.
	/// </summary>
	public class TaskList : DynTaskListBase, IMementoOwner
	{
		#region Constants
		/// <summary>
		/// File pattern passed to Directory.GetFiles; each "*" matches any run of characters, so
		/// text may vary both before and after the marker.
		/// </summary>
		private const string GlobalTaskDllNamePattern = "*.GlobalTasks*.dll";
		#endregion

		#region Constructors/Inits
		public TaskList() : base() { }

		/// <summary>
		/// Second setup step for lists made with the parameterless constructor, as
		/// CreateTaskListsFromStates does: starts with zero events, properties, tasks and variables
		/// and stores the business-logic lock on the list.
		/// </summary>
		internal void Init(List<IEventAccessCollection> EventSources, List<IPropertyAccessCollection> PropertySources, ReaderWriterLock BLSync)
		{
			this.Init(EventSources, 0, PropertySources, 0, 0, 0);
			this.BLSync = BLSync;
		}

		public TaskList(List<IEventAccessCollection> EventSources, int NumEvents, List<IPropertyAccessCollection> PropertySources, int NumProperties, int NumTasks, int NumVars)
			:base(EventSources,NumEvents,PropertySources,NumProperties,NumTasks,NumVars)
		{ 
		}

		/// <summary>
		/// Stores the lock first, then applies the state; a state that SetState rejects (null, not
		/// a TaskListInfo, or source collections not set) raises an exception instead of returning
		/// a half-built list.
		/// </summary>
		public TaskList(List<IEventAccessCollection> EventSources, List<IPropertyAccessCollection> PropertySources, IMemento TaskListInfo, ReaderWriterLock BLSync)
			: base(EventSources, 0, PropertySources, 0, 0, 0)
		{
			this.BLSync = BLSync;
			if (!this.SetState(TaskListInfo))
				throw new Exception("TaskList could not be initialized!");
		}
		#endregion

		#region Static Methods (Including add task types to availables)
		/// <summary>
		/// Adds all tasks of the calling assembly to the specified dictionary.
		/// </summary>
		public static void AddAvailableTasksOfCaller(Dictionary<string, Type> AvailableTypes)
		{
			// GetCallingAssembly yields the assembly whose method called this one, so the caller's
			// own task types are registered.
			AddAvailableTasks(Assembly.GetCallingAssembly(), AvailableTypes);
		}

		/// <summary>
		/// Adds all tasks defined in assemblies in the AppDomain.CurrentDomain.BaseDirectory
		/// that are named after the pattern (*.GlobalTasks*.dll) to the specified dictionary.
		/// Nothing is added if the AppDomain has no relative search path.
		/// </summary>
		public static void AddAvailableTasksOfTaskDlls(Dictionary<string, Type> AvailableTypes)
		{
			if (AppDomain.CurrentDomain.RelativeSearchPath == null)
				return;
			foreach (string TaskDll in System.IO.Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, GlobalTaskDllNamePattern))
			{
				// Each matching file is loaded by its file name with CodeBase pointing at that
				// file, then scanned like any other assembly; a null result skips the file.
				Assembly TaskAssembly = Assembly.Load(new AssemblyName(System.IO.Path.GetFileNameWithoutExtension(TaskDll)) { CodeBase = TaskDll });
				if (TaskAssembly != null)
					AddAvailableTasks(TaskAssembly, AvailableTypes);
			}
		}

		public static void AddAvailableTasks(Assembly SourceAssembly, Dictionary<string, Type> AvailableTypes)
		{
			// A type is added if its full interface set includes ITask, whether it is implemented
			// directly or inherited; the key is the assembly-qualified name, so Dictionary.Add
			// throws if the same type is already present, for instance when one assembly is
			// scanned twice.
			Type[] Types = SourceAssembly.GetTypes();
			foreach (Type T in Types)
				if(new List<Type>(T.GetInterfaces()).Contains(typeof(ITask)))
					AvailableTypes.Add(T.AssemblyQualifiedName, T);
		}
		#endregion

		#region IServiceState Members
		public bool DeserializeState(string Path)
		{
			// Always throws.
			throw new Exception("The method or operation is not implemented.");
		}
		#endregion

		#region IMementoOwner Members
		/// <summary>
		/// Returns the meta data of this TaskList. In other words this does not serialize
		/// the logic objects that will be running; instead those objects work like
		/// job descriptions (you can think of it as a puzzle of which each piece plays 
		/// a specific role in the puzzle), so that the actual TaskList can be reset to
		/// this puzzle at a later point again.
		/// </summary>
		public IMemento GetState()
		{
			// TaskList has not been init'ed correctly
			if (this.allProperties == null || this.allEvents == null)
				return null;

			// The info starts with empty arrays; every reference below becomes an index into one
			// of its arrays or into the source collection lists, so the result holds no live
			// access or task objects.
			TaskListInfo Info = new TaskListInfo();

			// Event sources are deduplicated: an access already recorded under the same name, in a
			// collection that contains it, is skipped. Two Events entries that share one access
			// therefore produce one EventSource entry.
			List<TaskListInfo.Source> UsedEvents = new List<TaskListInfo.Source>(Info.EventSource);

			for (int i = 0; i < this.Events.Count; i++)
			{
				IEventAccess EA = this.Events[i];

				// Check whether it already is used!
				if (-1 != UsedEvents.FindIndex((TaskListInfo.Source Source) => Source.Name == EA.Name && this.allEvents[Source.SourceRefIndex].Contains(EA)))
					continue;

				// Find the IEventAccessCollection this EA belongs to!
				int SubSourceIndex = -1;
				// SourceRefIndex is the position of the first collection in allEvents that
				// contains the access; if no collection does, the whole state is given up and null
				// is returned.
				for (int j = 0; j < this.allEvents.Count; j++)
				{
					IEventAccessCollection Coll = this.allEvents[j];
					if (Coll.Contains(EA))
					{
						SubSourceIndex = j;
						break;
					}
				}

				// This can't be true!!
				if (-1 == SubSourceIndex)
					return null;

				TaskListInfo.Source Src = new TaskListInfo.Source();
				Src.Name = EA.Name;
				Src.SourceRefIndex = SubSourceIndex;
				UsedEvents.Add(Src);
			}
			// EventSource receives exactly the deduplicated list built above.
			Info.EventSource = UsedEvents.ToArray();

			// Serialize the Tasks!
			int NrTasks = this.Tasks.Count, TaskPropIndex, PropIndex;
			TaskListInfo.TaskInfo[] TaskInfos = new TaskListInfo.TaskInfo[NrTasks];
			for (int i = 0; i < NrTasks; i++)
			{
				ITask Current = this.Tasks[i];

				// If this is an Interactive Task use the Configuration!
				TaskListInfo.TaskInfo CurrentInfo;
				// Config-only tasks store a type name built as "FullName, AssemblyName" plus their
				// raw init bytes. Live tasks store their Type and, if they own a memento, its
				// serialized buffer, or null when their GetState returns null.
				if (Current is IConfigTaskInfo)
				{
					CurrentInfo = new TaskListInfo.TaskInfo(((IConfigTaskInfo)Current).TaskTypeFullName + ", " + ((IConfigTaskInfo)Current).TaskTypeAssemblyName);
					CurrentInfo.TaskInitInfo = ((IConfigTaskInfo)Current).InitState;
				}
				else
				{
					CurrentInfo = new TaskListInfo.TaskInfo(Current.GetType());
					if (Current is IMementoOwner)
					{
						IMemento M = ((IMementoOwner)Current).GetState();
						CurrentInfo.TaskInitInfo = (M != null) ? M.SerializeToBuffer() : null;
					}
				}
				TaskInfos[i] = CurrentInfo;
				
				// Store the data sources for each parameter now!
				List<TaskListInfo.Source> PropertyDest = new List<TaskListInfo.Source>(Info.PropertySource);
				TaskPropIndex = Current.ParameterCount;
				CurrentInfo.PropertyRefIndexes = new int[TaskPropIndex];
				for (int j = 0; j < TaskPropIndex; j++)
				{
					// Each parameter slot becomes one int: Int32.MinValue for an unbound slot, a
					// non-negative index into PropertySource, or a negative variable reference
					// from GetStateForVars.
					IPropertyAccess PA = ((ITaskConfig)Current)[j];
					if (PA == null)
					{
						CurrentInfo.PropertyRefIndexes[j] = Int32.MinValue;
						continue;
					}

					// Reuse check: a source with the same name whose collection contains this very
					// access supplies its existing index.
					int SourceExist = PropertyDest.FindIndex((TaskListInfo.Source Source) => Source.Name == PA.Name && this.allProperties[Source.SourceRefIndex].Contains(PA));
					if (SourceExist > -1)
					{
						CurrentInfo.PropertyRefIndexes[j] = SourceExist;
						continue;
					}
					TaskListInfo.Source Src = new TaskListInfo.Source();
					Src.Name = PA.Name;

					PropIndex = -1;
					for (int k = 0; k < this.allProperties.Count; k++)
					{
						IPropertyAccessCollection Coll = this.allProperties[k];
						if (Coll.Contains(PA))
						{
							PropIndex = k;
							break;
						}
					}

					// Accesses found in no collection are treated as variables. GetStateForVars
					// returns a negative reference for a TaskVariable and 0 for anything else, and
					// a non-negative result makes the whole state null.
					if (PropIndex == -1)
					{
						int VarRef = this.GetStateForVars(PA, Info);
						if (VarRef >= 0)
							return null;
						CurrentInfo.PropertyRefIndexes[j] = VarRef;
					}
					else
					{
						// New sources go to the end, so the stored index is the count before
						// adding; for example, with 3 sources so far the parameter gets 3 and the
						// new source sits at position 3.
						CurrentInfo.PropertyRefIndexes[j] = PropertyDest.Count;
						Src.SourceRefIndex = PropIndex;
						PropertyDest.Add(Src);
					}
				}

				Info.PropertySource = PropertyDest.ToArray();
			}
			Info.Tasks = TaskInfos;


			// Serialize the flow connections
			for (int i = 0; i < NrTasks; i++)
			{
				// Flows are written in a second pass, after every TaskInfo exists. Each linked
				// follow-up is stored as its index in Tasks and unset flows are skipped; a
				// follow-up that is not in this list makes the result null.
				ITask Current = this.Tasks[i];

				// store the flow information for each task!
				TaskListInfo.TaskInfo CurrentInfo = Info.Tasks[i];
				int NrFlows = Current.SupportedFlows.Length;
				// The list starts from the TaskInfo's existing flows, which are empty for a
				// freshly built TaskInfo.
				List<TaskListInfo.TaskInfo.FlowInfo> FlowList = new List<TaskListInfo.TaskInfo.FlowInfo>(CurrentInfo.FlowTaskRefIndexes);
				for (int j = 0; j < NrFlows; j++)
				{
					FlowDescision Flow = Current.SupportedFlows[j];
					// The follow-up is read through the running-task indexer; on restore
					// ConnectTask writes it back through the ITaskConfig indexer.
					ITask FollowUp = ((IRunningTask)Current)[Flow] as ITask;
					if (FollowUp == null)
						continue;

					int FollowUpIndex = Tasks.IndexOf(FollowUp);

					// This can't be!
					if (FollowUpIndex == -1)
						return null;

					FlowList.Add(new TaskListInfo.TaskInfo.FlowInfo(Flow, FollowUpIndex));
				}

				CurrentInfo.FlowTaskRefIndexes = FlowList.ToArray();
			}

			return Info;
		}

		/// <summary>
		/// Maps a variable to a negative reference so it stays apart from property-source indexes,
		/// which are 0 or more: a variable at position k in TLI.Variables is returned as -(k+1).
		/// For example, the first variable added gives -1 and a match found at index 2 gives -3.
		/// Variables that FindVarIndex finds equal (same name, type and init bytes) share one
		/// entry. Anything that is not a TaskVariable returns 0, which GetState treats as failure.
		/// </summary>
		protected virtual int GetStateForVars(IPropertyAccess PA, TaskListInfo TLI)
		{
			if (PA is TaskVariable)
			{
				TaskListInfo.VariableInfo Info = new TaskListInfo.VariableInfo(PA.Name, PA.PropertyType);
				// The variable's own state, if it has one, is stored as serialized bytes and takes
				// part in the equality check.
				IMemento PAState = ((TaskVariable)PA).GetState();
				if (PAState != null)
					Info.VariableInitInfo = PAState.SerializeToBuffer();

				int Index = TLI.FindVarIndex(Info);

				// There is no one to find; add one!
				if (Index < 0)
				{
					List<TaskListInfo.VariableInfo> Vars = new List<TaskListInfo.VariableInfo>(TLI.Variables);
					Vars.Add(Info);
					TLI.Variables = Vars.ToArray();

					return -(Vars.Count);
				}
				else
					return -(Index + 1);
			}
			return 0;
		}

		/// <summary>
		/// Writes GetState's result to the given path and throws when GetState returns null.
		/// </summary>
		public void SerializeState(string Path)
		{
			IMemento Data = GetState();
			if (Data != null)
				Data.SerializeToDisk(Path);
			else
				throw new Exception("TaskList State could not be serialized!");
		}

		/// <summary>
		/// Applies a TaskListInfo in three fixed steps, and only the first can refuse. Once it
		/// passes, the previous events, properties and tasks are gone before the later steps run.
		/// </summary>
		public virtual bool SetState(IMemento State)
		{
			// If this is a task list info that can be set.....
			if (State == null)
				return false;

			TaskListInfo TLI = State as TaskListInfo;
			if (TLI == null)
				return false;

			// ...do it now....
			if (!SetStateImpl1(TLI))
				return false;
			SetStateImpl2(TLI);
			SetStateImpl3(TLI);
			return true;
		}

		/// <summary>
		/// Step one refuses if the source collections were never given. Otherwise it unregisters
		/// triggers and replaces the event, property/variable and task lists with null slots sized
		/// from the info, so the later steps can fill them by index. For example, 2 event sources,
		/// 3 property sources and 1 variable give 2 event slots and 4 property slots.
		/// </summary>
		protected bool SetStateImpl1(TaskListInfo TLI)
		{
			// TaskList has not been init'ed correctly
			if (this.allProperties == null || this.allEvents == null)
				return false;

			// Clear the events and init for the incoming number of events

			lock (this.Events)
			{
				// Triggers are unregistered before the event list is cleared, while the old
				// accesses are still in it; the Events lock is held for both steps.
				this.UnregisterTriggerEvents();
				this.Events.Clear();
				this.Events.AddRange(new IEventAccess[TLI.EventSource.Length]);
			}

			// Clear the parameters!
			this.PropertiesAndVars.Clear();
			this.PropertiesAndVars.AddRange(new IPropertyAccess[TLI.PropertySource.Length + TLI.Variables.Length]);
			
			// Clear the tasks and init for the incoming number of tasks
			this.Tasks.Clear();
			this.Tasks.AddRange(new ITask[TLI.Tasks.Length]);
			return true;
		}

		/// <summary>
		/// Step two resolves each event and property source, by collection index and name, into the
		/// slot at the same position; variables are not touched here.
		/// </summary>
		protected void SetStateImpl2(TaskListInfo TLI)
		{
			// Init The event access names
			int length = TLI.EventSource.Length;
			for (int i = 0; i < length; i++)
			{
				TaskListInfo.Source Event = TLI.EventSource[i];
				this.InitEventAccess(i, Event.SourceRefIndex, Event.Name);
			}

			// Init The property access names!
			length = TLI.PropertySource.Length;
			for (int i = 0; i < length; i++)
			{
				TaskListInfo.Source Property = TLI.PropertySource[i];
				this.InitPropertyAccess(i, Property.SourceRefIndex, Property.Name);
			}
		}

		/// <summary>
		/// Step three fills the slots after the property sources with variables, in reverse order.
		/// For example, with 2 property sources and 3 variables, slot 2 gets Variables[2], slot 3
		/// gets Variables[1] and slot 4 gets Variables[0].
		/// </summary>
		protected void SetStateImpl3(TaskListInfo TLI)
		{
			int PropertyAccessCount = TLI.PropertySource.Length;
			int VarsCount = TLI.Variables.Length;
			int VarEndIndex = VarsCount + PropertyAccessCount;

			for (int i = PropertyAccessCount, j = VarsCount - 1; i < VarEndIndex; i++, j--)
			{
				TaskListInfo.VariableInfo VarInfo = TLI.Variables[j];
				// A null Type means only the type name is known, as after
				// ConvertSettingsForDomainCrossing, so the name-based base overload is used.
				if (VarInfo.Type == null)
					base.InitTaskVariables(i, VarInfo.Name, VarInfo.TypeFullName, VarInfo.VariableInitInfo);
				else
					this.InitTaskVariables(i, VarInfo.Name, VarInfo.Type, VarInfo.VariableInitInfo);
			}
			
			// At last do the serialization of the tasks... (we need the event/property sources for this!
			int TasksCount = TLI.Tasks.Length;
			// Tasks are created in order with their parameter references. Stored init bytes are
			// deserialized and applied to the new task, which must then be an IMementoOwner or the
			// cast throws.
			for (int i = 0; i < TasksCount; i++)
			{
				TaskListInfo.TaskInfo CurrentInfo = TLI.Tasks[i];
				// Init the task! Others are constraints!
				if (CurrentInfo.TaskType == null)
					this.InitTask(i, CurrentInfo.TaskTypeFullName, CurrentInfo.PropertyRefIndexes);
				else
					this.InitTask(i, CurrentInfo.TaskType, CurrentInfo.PropertyRefIndexes);

				// If this is an interactive task load the saved state!
				if (CurrentInfo.TaskInitInfo != null)
					((IMementoOwner)this.Tasks[i]).SetState(Memento.Memento.Deserializer.FromBuffer(CurrentInfo.TaskInitInfo));
			}

			// Connect the tasks to their base task now!
			for (int i = 0; i < TasksCount; i++)
			{
				// Flow links are set in a separate pass after every task exists, because a flow
				// may point at a task with a higher index.
				TaskListInfo.TaskInfo CurrentInfo = TLI.Tasks[i];
				this.ConnectTask(i, CurrentInfo.FlowTaskRefIndexes);
			}

			// Triggers are registered only once events, variables, tasks and links are all in
			// place.
			this.RegisterTriggerEvents();
		}

		/// <summary>
		/// Sets each saved flow on the task at index to the task at FlowInfo.TaskIndex; an empty
		/// array leaves the task without links.
		/// </summary>
		protected void ConnectTask(int index, TaskListInfo.TaskInfo.FlowInfo[] FlowInfos)
		{
			ITaskConfig Task = this.Tasks[index];
			for (int i = 0; i < FlowInfos.Length; i++)
			{
				TaskListInfo.TaskInfo.FlowInfo FlowInfo = FlowInfos[i];
				Task[FlowInfo.Flow] = (IRunningTask)this.Tasks[FlowInfo.TaskIndex];
			}
		}
		#endregion

		#region TaskList Cleanup
		/// <summary>
		/// Unregisters the trigger events; the tasks and sources are left as they are.
		/// </summary>
		internal void Disconnect()
		{
			this.UnregisterTriggerEvents();
		}
		#endregion

		#region Fast Deserializer
		/// <summary>
		/// Replaces each Type held in task and variable infos with its assembly-qualified name and
		/// clears the Type, so SetStateImpl3 later takes the name-based paths. The given info is
		/// changed in place and returned; anything that is not a TaskListInfo yields null.
		/// </summary>
		internal static IMemento ConvertSettingsForDomainCrossing(IMemento Config)
		{
			if (Config is TaskListInfo)
			{
				TaskListInfo TaskListInfo = (TaskListInfo)Config;
				foreach (TaskListInfo.TaskInfo Task in TaskListInfo.Tasks)
				{
					if (Task.TaskType != null)
					{
						Task.TaskTypeFullName = Task.TaskType.AssemblyQualifiedName;
						Task.TaskType = null;
					}
				}
				foreach (TaskListInfo.VariableInfo Var in TaskListInfo.Variables)
				{
					if (Var.Type != null)
					{
						Var.TypeFullName = Var.Type.AssemblyQualifiedName;
						Var.Type = null;
					}
				}
				return TaskListInfo;
			}
			return null;
		}

		#region Naming
		/// <summary>
		/// Names of a task list and its tasks, kept apart from the structural state; TaskNames
		/// matches Tasks by position.
		/// </summary>
		[Serializable]
		protected class TaskListNames : NeitherNestedNorInternalDataMemento
		{
			public string[] TaskNames;
			public string TaskListName;

			public override Type MementoOwnerType { get { return typeof(TaskList); } }
		}

		/// <summary>
		/// Applies names only when the number of names equals the task count; otherwise it returns
		/// false with nothing changed. Tasks that are neither TaskBase nor ConfigTaskInfo keep
		/// their names.
		/// </summary>
		public static bool SetNames(TaskList NamingTarget, IMemento NamingInfo)
		{
			TaskListNames TNNames = NamingInfo as TaskListNames;
			if (TNNames == null)
				return false;
			if (TNNames.TaskNames.Length != NamingTarget.Tasks.Count)
				return false;

			NamingTarget.Name = TNNames.TaskListName;
			for (int i = 0; i < TNNames.TaskNames.Length; i++)
			{
				// This is a tasklist that is currently runnings reconfig the task
				ITask Task = NamingTarget.Tasks[i];
				if (Task is TaskBase)
					((TaskBase)Task).TaskName = TNNames.TaskNames[i];
				else if (Task is ConfigTaskInfo)
					((ConfigTaskInfo)Task).TaskName = TNNames.TaskNames[i];
			}
			return true;
		}

		/// <summary>
		/// Captures the list name and each task's name in Tasks order, in the form SetNames
		/// expects.
		/// </summary>
		public static IMemento GetNames(TaskList NamingTarget)
		{
			TaskListNames TNNames = new TaskListNames();

			TNNames.TaskNames = new string[NamingTarget.Tasks.Count];
			TNNames.TaskListName = NamingTarget.Name;
			for (int i = 0; i < TNNames.TaskNames.Length; i++)
				TNNames.TaskNames[i] = NamingTarget.Tasks[i].TaskName;

			return TNNames;
		}
		#endregion
		#region New FastIterator
		/// <summary>
		/// Non-generic entry point that builds plain TaskList instances.
		/// </summary>
		internal static TaskList[] CreateTaskListsFromStates(List<IEventAccessCollection> EventSources, List<IPropertyAccessCollection> PropertySources, IMemento[] States, LoaderOptimization[] EventLoaderOptimizations, LoaderOptimization[] PropertyLoaderOptimizations, bool DebugMode, ReaderWriterLock BLSync)
		{
			return CreateTaskListsFromStates<TaskList>(EventSources, PropertySources, States, EventLoaderOptimizations, PropertyLoaderOptimizations, DebugMode, BLSync);
		}
		/// <summary>
		/// Builds one list per state in three phases. First every list is sized with SetStateImpl1.
		/// Then each shared event and property access is resolved once and placed into every slot
		/// that uses it, in place of SetStateImpl2. Finally SetStateImpl3 creates variables and
		/// tasks. The optimization arrays must come from GetLoaderOptimizations on the same States,
		/// since their user indexes point into these lists and states.
		/// </summary>
		internal static TaskList[] CreateTaskListsFromStates<TaskListType>(List<IEventAccessCollection> EventSources, List<IPropertyAccessCollection> PropertySources, IMemento[] States, LoaderOptimization[] EventLoaderOptimizations, LoaderOptimization[] PropertyLoaderOptimizations, bool DebugMode, ReaderWriterLock BLSync)
			where TaskListType : TaskList,new()
		{
			TaskList[] CreatedTaskLists = new TaskList[States.Length];
			for (int i = 0; i < States.Length; i++)
			{
				TaskList Current = new TaskListType();
				Current.Init(EventSources, PropertySources, BLSync);
				CreatedTaskLists[i] = Current;
				IMemento CurrentTLI = States[i] as TaskListInfo;
				// A state that is not a TaskListInfo stops the whole build with an
				// ArgumentException naming its position.
				if (CurrentTLI == null)
					throw new ArgumentException("State info is not set to a proper instance!", "States[" + i.ToString() + "]");
				CreatedTaskLists[i].SetStateImpl1((TaskListInfo)CurrentTLI);
			}
			foreach (LoaderOptimization EventLeft in EventLoaderOptimizations)
			{
				// The access is resolved from the first user's source only, and that one object is
				// placed in the slot of every user; GetLoaderOptimizations groups by name alone.
				IEventAccess Event = GetEventFastLoad(EventLeft.Users[0], EventSources, PropertySources, States, BLSync);
				foreach (LoaderOptimization.User User in EventLeft.Users)
					CreatedTaskLists[User.TaskListIndex].Events[User.TaskListInfoSourceIndex] = Event;
			}
			foreach (LoaderOptimization PropertyLeft in PropertyLoaderOptimizations)
			{
				IPropertyAccess Property = GetPropertyFastLoad(PropertyLeft.Users[0], PropertySources, States, BLSync);
				foreach (LoaderOptimization.User User in PropertyLeft.Users)
					CreatedTaskLists[User.TaskListIndex].PropertiesAndVars[User.TaskListInfoSourceIndex] = Property;
			}
			for (int i = 0; i < States.Length; i++)
			{
				TaskList Current = CreatedTaskLists[i];
				// DebugMode is set before SetStateImpl3 creates the tasks.
				Current.DebugMode = DebugMode;
				Current.SetStateImpl3((TaskListInfo)States[i]);
			}
			return CreatedTaskLists;
		}
		/// <summary>
		/// Looks up the event by name in the collection at the source's index. If it is absent
		/// there, FindChildEventAccess searches with that event collection and the property
		/// collection at the same index. If the event found has a parent property access, that
		/// access receives the lock.
		/// </summary>
		private static IEventAccess GetEventFastLoad(LoaderOptimization.User User, List<IEventAccessCollection> EventSources, List<IPropertyAccessCollection> PropertySources, IMemento[] States, ReaderWriterLock BLSync)
		{
			TaskListInfo.Source Source = ((TaskListInfo)States[User.TaskListIndex]).EventSource[User.TaskListInfoSourceIndex];
			IEventAccessCollection EventColl = EventSources[Source.SourceRefIndex];
			IEventAccess EA = null;
			if(EventColl.Contains(Source.Name))
				EA = EventColl[Source.Name];
			else
			{
				IPropertyAccessCollection PropertyColl = PropertySources[Source.SourceRefIndex];
				EA = BusinessLogicFactory.FindChildEventAccess(EventColl, PropertyColl, Source.Name, BLSync);
			}
			if (EA.ParentPropertyAccess != null)
				EA.ParentPropertyAccess.SetBusinessLogicSync(BLSync);
			return EA;
		}
		/// <summary>
		/// Same lookup for properties: a direct name match in the collection, otherwise
		/// FindChildPropertyAccess; the result always receives the lock.
		/// </summary>
		private static IPropertyAccess GetPropertyFastLoad(LoaderOptimization.User User, List<IPropertyAccessCollection> PropertySources, IMemento[] States, ReaderWriterLock BLSync)
		{
			TaskListInfo.Source Source = ((TaskListInfo)States[User.TaskListIndex]).PropertySource[User.TaskListInfoSourceIndex];
			IPropertyAccessCollection SourceAccessCollection = PropertySources[Source.SourceRefIndex];
			IPropertyAccess PropertyAccess = null;
			if(SourceAccessCollection.Contains(Source.Name))
				PropertyAccess = SourceAccessCollection[Source.Name];
			else
				PropertyAccess = BusinessLogicFactory.FindChildPropertyAccess(SourceAccessCollection, Source.Name, BLSync);
			PropertyAccess.SetBusinessLogicSync(BLSync);

			return PropertyAccess;
		}
		#endregion
		/// <summary>
		/// Groups every event source and every property source of all states by name; each group
		/// lists (state index, source position) pairs. For example, if states 0 and 1 both use
		/// event "X", at positions 2 and 0, one LoaderOptimization for "X" holds users (0,2) and
		/// (1,0). Any state that is not a TaskListInfo throws.
		/// </summary>
		internal static void GetLoaderOptimizations(IMemento[] States, out LoaderOptimization[] EventOptimizations, out LoaderOptimization[] PropertyOptimizations)
		{
			Dictionary<string, List<LoaderOptimization.User>> UsedEvents = new Dictionary<string, List<LoaderOptimization.User>>();
			Dictionary<string, List<LoaderOptimization.User>> UsedProperties = new Dictionary<string, List<LoaderOptimization.User>>();
			for (int i = 0; i < States.Length; i++)
			{		
				if (!(States[i] is TaskListInfo))
					throw new Exception("Wrong state...");

				TaskListInfo State = (TaskListInfo)States[i];

				for (int j = 0; j < State.EventSource.Length; j++)
				{
					string Name = State.EventSource[j].Name;

					List<LoaderOptimization.User> UserList;
					if (!UsedEvents.TryGetValue(Name, out UserList))
					{
						UserList = new List<LoaderOptimization.User>();
						UsedEvents.Add(Name, UserList);
					}
					// User (i, j) records state i and source position j.
					UserList.Add(new LoaderOptimization.User(i, j));
				}

				for (int j = 0; j < State.PropertySource.Length; j++)
				{
					string Name = State.PropertySource[j].Name;

					List<LoaderOptimization.User> UserList;
					if (!UsedProperties.TryGetValue(Name, out UserList))
					{
						UserList = new List<LoaderOptimization.User>();
						UsedProperties.Add(Name, UserList);
					}
					UserList.Add(new LoaderOptimization.User(i, j));
				}
			}
			EventOptimizations = new LoaderOptimization[UsedEvents.Count];
			int Index = 0;
			foreach (KeyValuePair<string, List<LoaderOptimization.User>> EventLeft in UsedEvents)
			{
				EventOptimizations[Index] = new LoaderOptimization(EventLeft.Key, EventLeft.Value.ToArray());
				Index++;
			}
			PropertyOptimizations = new LoaderOptimization[UsedProperties.Count];
			Index = 0;
			foreach (KeyValuePair<string, List<LoaderOptimization.User>> PropertyLeft in UsedProperties)
			{
				PropertyOptimizations[Index] = new LoaderOptimization(PropertyLeft.Key, PropertyLeft.Value.ToArray());
				Index++;
			}
		}
		#endregion

		/// <summary>
		/// A variable known only by type name and raw init data; the init value is kept as a string
		/// and as a serialized buffer rather than as a live value.
		/// </summary>
		protected class ConfigTaskVariable : TaskVariable, IConfigPropertyAccess
		{
			private string _VariableTypeFullName;
			private byte[] _InitValueSerialized;
			private string _InitValueAsString;

			public ConfigTaskVariable()
				: base(null, null, null) { }
			public ConfigTaskVariable(string name, string VariableTypeFullName)
				: base(name, null, null)
			{
				this.PropertyType = VariableTypeFullName;
			}

			#region Config Info
			public string PropertyType
			{
				get
				{
					return _VariableTypeFullName;
				}
				set
				{
					_VariableTypeFullName = value;
				}
			}

			protected byte[] InitValueSerialized
			{
				get
				{
					return this._InitValueSerialized;
				}
				set
				{
					this._InitValueSerialized = value;
				}
			}

			protected string InitValueAsString
			{
				get
				{
					return this._InitValueAsString;
				}
				set
				{
					this._InitValueAsString = value;
				}
			}
			#endregion

			/// <summary>
			/// Accepts only a TypeInitContainer. A container without an init value is accepted but
			/// leaves the stored values unchanged; otherwise the value's text and the container's
			/// serialized bytes are kept.
			/// </summary>
			public override bool SetState(IMemento State)
			{
				TypeInitContainer Container = State as TypeInitContainer;
				if (Container == null)
					return false;
				if (Container.InitValue == null)
					return true;

				this._InitValueAsString = Container.InitValue.ToString();
				this._InitValueSerialized = Container.SerializeToBuffer();
				return true;
			}

			/// <summary>
			/// Rebuilds the memento from the stored buffer on each call.
			/// </summary>
			public override IMemento GetState()
			{
				return Memento.Memento.Deserializer.FromBuffer(this._InitValueSerialized);
			}

			/// <summary>
			/// Sets both stored forms directly, without checking that they agree.
			/// </summary>
			public void SetState(string InitValueAsString, byte[] InitValueSerialized)
			{
				this._InitValueAsString = InitValueAsString;
				this._InitValueSerialized = InitValueSerialized;
			}
		}

		#region NestedTaskListInfo
		/// <summary>
		/// This is used as a serialization class internally; in other words you should
		/// use this state for operations as serialization and deserialization of task
		/// lists inside the BusinessLogic :)
		/// </summary>
		[Serializable]
		protected sealed class TaskListInfo : NoInternalDataMemento, IOwnedDataSerializableAndRecreatable
		{
			#region NestedTaskInfo (also including a info of  ITasks/IConfigTasks)
			/// <summary>
			/// Records one task: its type as a Type and/or a name, one int per parameter in the
			/// reference scheme used by GetState, its outgoing flows and optional init bytes.
			/// </summary>
			[Serializable]
			public sealed class TaskInfo : IOwnedDataSerializableAndRecreatable
			{
				#region Serialization SGA Flags
				/// <summary>
				/// Bit masks for the flag word; each marks an optional field that follows in the
				/// stream, and the writer and reader test them in the same order.
				/// </summary>
				private const int HasType = 0x01;
				private const int HasTypeFullName = 0x01 << 1;
				private const int HasPropertyRefIndexes = 0x01 << 2;
				private const int HasFlowTaskRefIndexes = 0x01 << 3;
				private const int HasTaskInitInfo = 0x01 << 4;
				#endregion

				public Type TaskType;
				public string TaskTypeFullName;
				public int[] PropertyRefIndexes;
				public FlowInfo[] FlowTaskRefIndexes;
				public byte[] TaskInitInfo;

				/// <summary>
				/// Arrays start empty rather than null, so fields whose flag is clear after reading
				/// stay empty; TaskInitInfo stays null.
				/// </summary>
				public TaskInfo()
				{
					this.PropertyRefIndexes = new int[0];
					this.FlowTaskRefIndexes = new FlowInfo[0];
				}

				public TaskInfo(Type TaskType)
					:this()
				{
					this.TaskType = TaskType;
					// Only the namespace-qualified name is kept here, not the assembly-qualified
					// one.
					this.TaskTypeFullName = TaskType.FullName;
				}

				public TaskInfo(string TaskTypeFullName)
					:this()
				{
					this.TaskTypeFullName = TaskTypeFullName;
				}

				#region IOwnedDataSerializableAndRecreatable Members

				/// <summary>
				/// Empty arrays and strings get a clear flag, so they are not written and read back
				/// as the constructor defaults: empty arrays and a null name. An empty TaskInitInfo
				/// therefore comes back as null.
				/// </summary>
				private BitVector32 GetSerializationFlags()
				{
					BitVector32 Flags = new BitVector32();
					Flags[TaskInfo.HasType] = this.TaskType != null;
					Flags[TaskInfo.HasTypeFullName] = !String.IsNullOrEmpty(this.TaskTypeFullName);
					Flags[TaskInfo.HasPropertyRefIndexes] = (this.PropertyRefIndexes != null) && (this.PropertyRefIndexes.Length > 0);
					Flags[TaskInfo.HasFlowTaskRefIndexes] = (this.FlowTaskRefIndexes != null) && (this.FlowTaskRefIndexes.Length > 0);
					Flags[TaskInfo.HasTaskInitInfo] = (this.TaskInitInfo != null) && (this.TaskInitInfo.Length > 0);
					return Flags;
				}

				/// <summary>
				/// Fields are written in flag order: type, type name, property indexes, flows
				/// (count, then each flow), and init bytes (length, then raw bytes).
				/// DeserializeOwnedData must read them in exactly that order.
				/// </summary>
				public void SerializeOwnedData(SerializationWriter writer, object context)
				{
					BitVector32 Flags = this.GetSerializationFlags();
					writer.WriteOptimized(Flags);
					if (Flags[TaskInfo.HasType])
					{
						writer.WriteOptimized(this.TaskType);
					}
					if (Flags[TaskInfo.HasTypeFullName])
					{
						writer.WriteOptimized(this.TaskTypeFullName);
					}
					if (Flags[TaskInfo.HasPropertyRefIndexes])
					{
						writer.WriteOptimized(this.PropertyRefIndexes);
					}
					if (Flags[TaskInfo.HasFlowTaskRefIndexes])
					{
						writer.WriteOptimized(this.FlowTaskRefIndexes.Length);
						for (int i = 0; i < this.FlowTaskRefIndexes.Length; i++)
						{
							this.FlowTaskRefIndexes[i].SerializeOwnedData(writer, null);
						}
					}
					if (Flags[TaskInfo.HasTaskInitInfo])
					{
						writer.WriteOptimized(this.TaskInitInfo.Length);
						writer.WriteBytesDirect(this.TaskInitInfo);
					}
				}

				public void DeserializeOwnedData(SerializationReader reader, object context)
				{
					BitVector32 Flags = reader.ReadOptimizedBitVector32();
					if (Flags[TaskInfo.HasType])
					{
						this.TaskType = reader.ReadOptimizedType();
					}
					if (Flags[TaskInfo.HasTypeFullName])
						this.TaskTypeFullName = reader.ReadOptimizedString();
					if (Flags[TaskInfo.HasPropertyRefIndexes])
					{
						this.PropertyRefIndexes = reader.ReadOptimizedInt32Array();
					}
					if (Flags[TaskInfo.HasFlowTaskRefIndexes])
					{
						this.FlowTaskRefIndexes = new FlowInfo[reader.ReadOptimizedInt32()];
						for (int i = 0; i < this.FlowTaskRefIndexes.Length; i++)
						{
							this.FlowTaskRefIndexes[i] = new FlowInfo();
							this.FlowTaskRefIndexes[i].DeserializeOwnedData(reader, null);
						}
					}
					if (Flags[TaskInfo.HasTaskInitInfo])
						this.TaskInitInfo = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
				}

				/// <summary>
				/// Exposes the init bytes through pull and push delegates, only when they are
				/// present.
				/// </summary>
				public IEnumerable<Memento.Memento.Accessor> GetInternalData()
				{
					if (this.TaskInitInfo != null)
						yield return new Memento.Memento.Accessor(PullData, PushData);
				}

				/// <summary>
				/// Yields one delegate per flow, each returning that flow.
				/// </summary>
				public IEnumerable<gnesteddel> GetNestedData()
				{
					if (this.FlowTaskRefIndexes != null)
						foreach (FlowInfo item in this.FlowTaskRefIndexes)
							yield return delegate { return item; };
						
				}

				private byte[] PullData() { return this.TaskInitInfo; }
				private void PushData(byte[] data) { this.TaskInitInfo = data; }
				#endregion

				#region NestedFlowInfo
				/// <summary>
				/// One outgoing link: the flow decision and the index in Tasks of the task it leads
				/// to.
				/// </summary>
				[Serializable]
				public sealed class FlowInfo : IOwnedDataSerializableAndRecreatable
				{
					public FlowDescision Flow;
					public int TaskIndex;

					public FlowInfo() { }

					public FlowInfo(FlowDescision Flow, int TaskIndex)
					{
						this.Flow = Flow;
						this.TaskIndex = TaskIndex;
					}

					#region IOwnedDataSerializableAndRecreatable Members
					/// <summary>
					/// An all-clear flag word is written first, and DeserializeOwnedData reads and
					/// discards it, so both methods must keep it; Flow is stored as its Int32
					/// value.
					/// </summary>
					public void SerializeOwnedData(SerializationWriter writer, object context)
					{
						writer.WriteOptimized((new BitVector32()));
						writer.WriteOptimized((Int32)this.Flow);
						writer.WriteOptimized(this.TaskIndex);
					}

					public void DeserializeOwnedData(SerializationReader reader, object context)
					{
						reader.ReadOptimizedBitVector32();
						this.Flow = (FlowDescision)reader.ReadOptimizedInt32();
						this.TaskIndex = reader.ReadOptimizedInt32();
					}

					public IEnumerable<Memento.Memento.Accessor> GetInternalData()
					{
						yield break;
					}

					public IEnumerable<gnesteddel> GetNestedData()
					{
						yield break;
					}
					#endregion
				}
				#endregion
			}
			#endregion

			#region NestedSourceInfo
			/// <summary>
			/// A named access and the index of the source collection it came from.
			/// </summary>
			[Serializable]
			public sealed class Source : IOwnedDataSerializableAndRecreatable
			{
				#region Serialization SGA Flags
				private const int HasName = 0x01;
				private const int IsVarRef = 0x01 << 1;
				#endregion

				public string Name;
				public int SourceRefIndex;

				#region IOwnedDataSerializableAndRecreatable Members
				private BitVector32 GetSerializationFlags()
				{
					BitVector32 Flags = new BitVector32();
					Flags[Source.HasName] = !String.IsNullOrEmpty(this.Name);
					// A negative index sets IsVarRef, and only its magnitude is written; reading
					// negates it back. For example, -3 is written as 3 with the flag set and read
					// back as -3.
					Flags[Source.IsVarRef] = this.SourceRefIndex < 0;
					return Flags;
				}

				public void SerializeOwnedData(SerializationWriter writer, object context)
				{
					BitVector32 Flags = GetSerializationFlags();
					writer.WriteOptimized(Flags);
					if (Flags[Source.HasName])
					{
						writer.WriteOptimized(this.Name);
					}
					if (Flags[Source.IsVarRef])
						writer.WriteOptimized(-this.SourceRefIndex);
					else
						writer.WriteOptimized(this.SourceRefIndex);
				}

				public void DeserializeOwnedData(SerializationReader reader, object context)
				{
					BitVector32 Flags = reader.ReadOptimizedBitVector32();
					if (Flags[Source.HasName])
						this.Name = reader.ReadOptimizedString();
					if (Flags[Source.IsVarRef])
						this.SourceRefIndex = -reader.ReadOptimizedInt32();
					else
						this.SourceRefIndex = reader.ReadOptimizedInt32();
				}

				public IEnumerable<Memento.Memento.Accessor> GetInternalData()
				{
					yield break;
				}

				public IEnumerable<gnesteddel> GetNestedData()
				{
					yield break;
				}

				#endregion
			}
			#endregion

			#region NestedVariableInfo
			/// <summary>
			/// A task variable, identified by name and by Type and/or type name, with optional
			/// serialized init bytes.
			/// </summary>
			[Serializable]
			public sealed class VariableInfo : IOwnedDataSerializableAndRecreatable
			{
				#region Serialization SGA Flags
				private const int HasName = 0x01;
				private const int HasType = 0x01 << 1;
				private const int HasTypeFullName = 0x01 << 2;
				private const int HasVariableInitInfo = 0x01 << 3;
				private const int HasVariableInitValue = 0x01 << 4;
				#endregion

				public string Name;
				public Type Type;
				public string TypeFullName;
				public byte[] VariableInitInfo;

				public VariableInfo() { }
				/// <summary>
				/// Keeps both the Type and its namespace-qualified name.
				/// </summary>
				public VariableInfo(string Name, Type Type)
				{
					this.Name = Name;
					this.Type = Type;
					this.TypeFullName = Type.FullName;
				}
				public VariableInfo(string Name, string TypeFullName)
				{
					this.Name = Name;
					this.TypeFullName = TypeFullName;
				}

				#region IOwnedDataSerializableAndRecreatable Members
				private BitVector32 GetSerializationFlags()
				{
					BitVector32 Flags = new BitVector32();
					Flags[VariableInfo.HasName] = !String.IsNullOrEmpty(this.Name);
					Flags[VariableInfo.HasType] = this.Type != null;
					Flags[VariableInfo.HasTypeFullName] = !String.IsNullOrEmpty(this.TypeFullName);
					Flags[VariableInfo.HasVariableInitInfo] = this.VariableInitInfo != null && this.VariableInitInfo.Length > 0;
					return Flags;
				}

				/// <summary>
				/// Writes name, Type, type name and init bytes (length, then raw bytes) in flag
				/// order; both the Type and the name can be written for one variable.
				/// </summary>
				public void SerializeOwnedData(SerializationWriter writer, object context)
				{
					BitVector32 Flags = this.GetSerializationFlags();
					writer.WriteOptimized(Flags);
					if (Flags[VariableInfo.HasName])
						writer.WriteOptimized(this.Name);
					if (Flags[VariableInfo.HasType])
						writer.WriteOptimized(this.Type);
					if (Flags[VariableInfo.HasTypeFullName])
						writer.WriteOptimized(this.TypeFullName);
					if (Flags[VariableInfo.HasVariableInitInfo])
					{
						writer.WriteOptimized(this.VariableInitInfo.Length);
						writer.WriteBytesDirect(this.VariableInitInfo);
					}
				}

				public void DeserializeOwnedData(SerializationReader reader, object context)
				{
					BitVector32 Flags = reader.ReadOptimizedBitVector32();
					if (Flags[VariableInfo.HasName])
						this.Name = reader.ReadOptimizedString();
					if (Flags[VariableInfo.HasType])
						this.Type = reader.ReadOptimizedType();
					if (Flags[VariableInfo.HasTypeFullName])
						this.TypeFullName = reader.ReadOptimizedString();
					if (Flags[VariableInfo.HasVariableInitInfo])
						this.VariableInitInfo = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
				}

				public IEnumerable<Memento.Memento.Accessor> GetInternalData()
				{
					if (this.VariableInitInfo != null)
						yield return new Memento.Memento.Accessor(PullData, PushData);
				}

				public IEnumerable<gnesteddel> GetNestedData()
				{
					yield break;
				}

				private byte[] PullData() { return this.VariableInitInfo; }
				private void PushData(byte[] data) { this.VariableInitInfo = data; }
				#endregion
			}
			#endregion

			#region Serialization SGA Flags
			/// <summary>
			/// Flags for the four top-level arrays; a clear flag means the array is empty and is
			/// not written.
			/// </summary>
			private const int HasTasks = 0x01;
			private const int HasVariables = 0x01 << 1;
			private const int HasPropertySources = 0x01 << 2;
			private const int HasEventSources = 0x01 << 3;
			#endregion

			/// <summary>
			/// Positions in these arrays are the indexes used elsewhere: a task's slot in Tasks, a
			/// property reference k of 0 or more into PropertySource, a variable reference -(k+1)
			/// into Variables, and EventSource entries by Events slot.
			/// </summary>
			public TaskInfo[] Tasks;
			public VariableInfo[] Variables;
			public Source[] PropertySource;
			public Source[] EventSource;

			/// <summary>
			/// Starts all arrays empty, so an info with nothing to store still reads back with
			/// empty, non-null arrays.
			/// </summary>
			public TaskListInfo()
			{
				Tasks = new TaskInfo[0];
				Variables = new VariableInfo[0];
				EventSource = new Source[0];
				PropertySource = new Source[0];
			}

			/// <summary>
			/// Reports the info's own runtime type as its owner type.
			/// </summary>
			public override Type MementoOwnerType { get { return this.GetType(); } }

			/// <summary>
			/// Returns the index of the first variable that matches Var on name, type and init
			/// bytes, or -1 if none does. Types count as equal when both Type objects are the same,
			/// or when one side's Type.AssemblyQualifiedName, or both type-name strings, equal the
			/// other side's string. Init bytes match when both are null, or when they have the same
			/// length and the same bytes; a null on only one side never matches.
			/// </summary>
			public int FindVarIndex(VariableInfo Var)
			{
				for (int i = 0; i < this.Variables.Length; i++)
				{
					VariableInfo Current = this.Variables[i];
					if (Current.Name != Var.Name)
						continue;
					
					bool EqualTypes = false;
					// Check whether Types are equal
					// Different cases are checked; at least once both inputs are comparable!
					if (Current.Type != null)
					{
						if (Var.Type != null)
						{
							if (Current.Type == Var.Type)
								EqualTypes = true;
						}
						else if (Current.Type.AssemblyQualifiedName == Var.TypeFullName)
							EqualTypes = true;
					}
					else if (Var.Type != null)
					{
						if (Current.TypeFullName == Var.Type.AssemblyQualifiedName)
							EqualTypes = true;
					}
					else if (Current.TypeFullName == Var.TypeFullName)
						EqualTypes = true;
					if (!EqualTypes)
						continue;

					// Check whether the init info is equal
					// Later or earlier this is a lost cause :(  (We need the config TypeConfigurator world for this!
					// For early checks null cases are checked as well!
					if (Current.VariableInitInfo == null)
					{
						if (Var.VariableInitInfo == null)
							return i;
						continue;
					}
					if (Var.VariableInitInfo == null || Current.VariableInitInfo.Length != Var.VariableInitInfo.Length)
						continue;
					bool EqualInitInfo = true;
					for (int j = 0; j < Current.VariableInitInfo.Length; j++)
					{
						if (Current.VariableInitInfo[j] != Var.VariableInitInfo[j])
						{
							EqualInitInfo = false;
							break;
						}
					}

					// This is the case where it seems to be equal!
					if (EqualInitInfo)
						return i;
				}
				return -1;
			}

			#region IMementoOwner Members
			private BitVector32 GetSerializationFlags()
			{
				BitVector32 Flags = new BitVector32();

				Flags[TaskListInfo.HasTasks] = this.Tasks != null && this.Tasks.Length > 0;
				Flags[TaskListInfo.HasVariables] = this.Variables != null && this.Variables.Length > 0;
				Flags[TaskListInfo.HasPropertySources] = this.PropertySource != null && this.PropertySource.Length > 0;
				Flags[TaskListInfo.HasEventSources] = this.EventSource != null && this.EventSource.Length > 0;

				return Flags;
			}

			/// <summary>
			/// Each array is written as its count followed by its items, in the order tasks,
			/// variables, property sources, event sources; reading follows the same order.
			/// </summary>
			public void SerializeOwnedData(SerializationWriter writer, object context)
			{
				BitVector32 Flags = this.GetSerializationFlags();
				writer.WriteOptimized(Flags);
				if (Flags[TaskListInfo.HasTasks])
				{
					writer.WriteOptimized(this.Tasks.Length);
					for (int i = 0; i < this.Tasks.Length; i++)
					{
						this.Tasks[i].SerializeOwnedData(writer, null);
					}
				}
				if (Flags[TaskListInfo.HasVariables])
				{
					writer.WriteOptimized(this.Variables.Length);
					for (int i = 0; i < this.Variables.Length; i++)
					{
						this.Variables[i].SerializeOwnedData(writer, null);
					}
				}
				if (Flags[TaskListInfo.HasPropertySources])
				{
					writer.WriteOptimized(this.PropertySource.Length);
					for (int i = 0; i < this.PropertySource.Length; i++)
					{
						this.PropertySource[i].SerializeOwnedData(writer, null);
					}
				}
				if (Flags[TaskListInfo.HasEventSources])
				{
					writer.WriteOptimized(this.EventSource.Length);
					for (int i = 0; i < this.EventSource.Length; i++)
					{
						this.EventSource[i].SerializeOwnedData(writer, null);
					}
				}
			}

			/// <summary>
			/// An array whose flag is clear keeps the empty array set by the constructor.
			/// </summary>
			public void DeserializeOwnedData(SerializationReader reader, object context)
			{
				BitVector32 Flags = reader.ReadOptimizedBitVector32();
				if (Flags[TaskListInfo.HasTasks])
				{
					this.Tasks = new TaskInfo[reader.ReadOptimizedInt32()];
					for (int i = 0; i < this.Tasks.Length; i++)
					{
						this.Tasks[i] = new TaskInfo();
						this.Tasks[i].DeserializeOwnedData(reader, null);
					}
				}
				if (Flags[TaskListInfo.HasVariables])
				{
					this.Variables = new VariableInfo[reader.ReadOptimizedInt32()];
					for (int i = 0; i < this.Variables.Length; i++)
					{
						this.Variables[i] = new VariableInfo();
						this.Variables[i].DeserializeOwnedData(reader, null);
					}
				}
				if (Flags[TaskListInfo.HasPropertySources])
				{
					this.PropertySource = new Source[reader.ReadOptimizedInt32()];
					for (int i = 0; i < this.PropertySource.Length; i++)
					{
						this.PropertySource[i] = new Source();
						this.PropertySource[i].DeserializeOwnedData(reader, null);
					}
				}
				if (Flags[TaskListInfo.HasEventSources])
				{
					this.EventSource = new Source[reader.ReadOptimizedInt32()];
					for (int i = 0; i < this.EventSource.Length; i++)
					{
						this.EventSource[i] = new Source();
						this.EventSource[i].DeserializeOwnedData(reader, null);
					}
				}
			}

			/// <summary>
			/// Yields all nested items in the order event sources, property sources, tasks,
			/// variables.
			/// </summary>
			public override IEnumerable<gnesteddel> GetNestedData()
			{
				if (this.EventSource != null)
					foreach (Source item in this.EventSource)
						yield return delegate { return item; };
				if (this.PropertySource != null)
					foreach (Source item in this.PropertySource)
						yield return delegate { return item; };
				if (this.Tasks != null)
					foreach (TaskInfo item in Tasks)
						yield return delegate { return item; };
				if (this.Variables != null)
					foreach (VariableInfo item in Variables)
						yield return delegate { return item; };
			}

			#endregion
		}
		#endregion

		/// <summary>
		/// One distinct access name together with every (state, source position) that uses it;
		/// GetLoaderOptimizations builds it and CreateTaskListsFromStates consumes it.
		/// </summary>
		[Serializable]
		internal sealed class LoaderOptimization : IOwnedDataSerializableAndRecreatable
		{
			#region Serialization SGA Flags
			private const int HasAccessName = 0x01;
			private const int HasUsers = 0x01 << 1;
			private const int HasOnlyOneUser = 0x01 << 2;
			#endregion

			internal string AccessName;
			internal User[] Users;

			public LoaderOptimization() { }
			internal LoaderOptimization(string Name, User[] Users)
			{
				this.AccessName = Name;
				this.Users = Users;
			}


			#region IOwnedDataSerializableAndRecreatable
			/// <summary>
			/// HasOnlyOneUser is set only when there are users; the assignment inside the if both
			/// stores HasUsers and tests it.
			/// </summary>
			private BitVector32 GetSerializationFlags()
			{
				BitVector32 Flags = new BitVector32();
				Flags[LoaderOptimization.HasAccessName] = !String.IsNullOrEmpty(this.AccessName);

				if(Flags[LoaderOptimization.HasUsers] = this.Users!=null && this.Users.Length>0)
					Flags[LoaderOptimization.HasOnlyOneUser] = this.Users.Length == 1;

				return Flags;
			}

			/// <summary>
			/// A single user is written without a count; otherwise the count comes first. For
			/// example, one user gives flag word, name, then that user; three users give flag word,
			/// name, 3, then the three users.
			/// </summary>
			public void SerializeOwnedData(SerializationWriter writer, object context)
			{
				BitVector32 Flags = this.GetSerializationFlags();
				writer.WriteOptimized(Flags);
				if (Flags[LoaderOptimization.HasAccessName])
				{
					writer.WriteOptimized(this.AccessName);
				}
				if (Flags[LoaderOptimization.HasUsers])
				{
					if (Flags[LoaderOptimization.HasOnlyOneUser])
						this.Users[0].SerializeOwnedData(writer, null);
					else
					{
						writer.WriteOptimized(this.Users.Length);
						for (int i = 0; i < this.Users.Length; i++)
						{
							this.Users[i].SerializeOwnedData(writer, null);
						}
					}
				}
			}

			public void DeserializeOwnedData(SerializationReader reader, object context)
			{
				// Mirrors SerializeOwnedData: a set HasOnlyOneUser means exactly one user follows,
				// with no count before it.
				BitVector32 Flags = reader.ReadOptimizedBitVector32();
				if (Flags[LoaderOptimization.HasAccessName])
					this.AccessName = reader.ReadOptimizedString();
				if (Flags[LoaderOptimization.HasUsers])
				{
					if (Flags[LoaderOptimization.HasOnlyOneUser])
					{
						User Usr = new User();
						Usr.DeserializeOwnedData(reader, null);
						this.Users = new User[] { Usr };
					}
					else
					{
						this.Users = new User[reader.ReadOptimizedInt32()];
						for (int i = 0; i < this.Users.Length; i++)
						{
							User Usr = new User();
							Usr.DeserializeOwnedData(reader, null);
							this.Users[i] = Usr;
						}
					}
				}
			}

			public IEnumerable<Memento.Memento.Accessor> GetInternalData()
			{
				yield break;
			}

			public IEnumerable<gnesteddel> GetNestedData()
			{
				if (this.Users != null)
					foreach (User U in this.Users)
						yield return delegate { return U; };
			}
			#endregion

			/// <summary>
			/// A slot reference: TaskListIndex picks the state and its list, and
			/// TaskListInfoSourceIndex is the position in that state's EventSource or
			/// PropertySource and in the list's Events or PropertiesAndVars.
			/// </summary>
			[Serializable]
			internal struct User : IOwnedDataSerializableAndRecreatable
			{
				internal int TaskListIndex;
				internal int TaskListInfoSourceIndex;

				internal User(int TaskListIndex, int TaskListInfoSourceIndex)
				{
					this.TaskListIndex = TaskListIndex;
					this.TaskListInfoSourceIndex = TaskListInfoSourceIndex;
				}

				#region IOwnedDataSerializableAndRecreatable
				/// <summary>
				/// Writes an all-clear flag word ahead of the two indexes, which
				/// DeserializeOwnedData reads and discards.
				/// </summary>
				public void SerializeOwnedData(SerializationWriter writer, object context)
				{
					writer.WriteOptimized(new BitVector32());
					writer.WriteOptimized(this.TaskListIndex);
					writer.WriteOptimized(this.TaskListInfoSourceIndex);
				}

				public void DeserializeOwnedData(SerializationReader reader, object context)
				{
					reader.ReadOptimizedBitVector32();
					this.TaskListIndex = reader.ReadOptimizedInt32();
					this.TaskListInfoSourceIndex = reader.ReadOptimizedInt32();
				}

				public IEnumerable<Memento.Memento.Accessor> GetInternalData()
				{
					yield break;
				}

				public IEnumerable<gnesteddel> GetNestedData()
				{
					yield break;
				}
				#endregion
			}
		}
	}
}
