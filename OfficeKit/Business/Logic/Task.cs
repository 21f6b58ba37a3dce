/*
 * Turns the attributes on a task class into the arrays that ITaskInfo exposes, and holds each
 * instance's wiring for ITaskConfig. Description reads the attributes when its constructor runs,
 * and GetDescription caches the result per concrete type under a lock. Each instance gets its own
 * parameter-binding array, sized from the described parameter count, and its own map of flow
 * targets. GetTaskInstance resolves a type name, falling back to a search of the loaded
 * assemblies, and creates the task through its parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.Logic
{
	/// <summary>
	/// Base of the tasks that describe themselves through attributes (TaskDescription,
	/// TaskParameter, TaskEvent, TaskFlowDescision); a derived task only implements Invoke.
	/// The description is read once per task type and shared by all its instances.
	/// </summary>
	public abstract class Task : TaskBase
	{
		#region Description read from the attributes
		private sealed class Description
		{
			internal string TaskDescription = string.Empty;

			internal Type[] ParameterTypes;
			internal bool[] ParameterNeedsWriteAccess;
			internal bool[] ParameterNeedsReadAccess;
			internal bool[] ParameterNullIsAllowed;
			internal string[] ParameterDescriptions;

			internal Type[] TriggeringEventArgType;
			internal Type[] TriggeringEventSenderType;
			internal Type[] TriggeringEventParentType;
			internal EventAccessCategory[] TriggeringEventCategory;
			internal string[] EventInteractionDescription;

			internal FlowDescision[] SupportedFlows;
			internal string[] SupportedFlowsDescription;

			internal Description(Type TaskType)
			{
				// TaskDescriptionAttribute allows only one instance, so inherit=true yields at
				// most the most derived one. Without it, the text stays empty.
				foreach (TaskDescriptionAttribute A in TaskType.GetCustomAttributes(typeof(TaskDescriptionAttribute), true))
					TaskDescription = A.Description;

				// Parameters are placed by their index; a gap is an unused slot of type object
				// that may stay unbound.
				object[] Params = TaskType.GetCustomAttributes(typeof(TaskParameterAttribute), true);
				// Count is one past the highest index: attributes at indexes 0 and 2 give Count 3,
				// with slot 1 left as a gap.
				int Count = 0;
				foreach (TaskParameterAttribute A in Params)
					Count = Math.Max(Count, A.Index + 1);
				ParameterTypes = new Type[Count];
				ParameterNeedsWriteAccess = new bool[Count];
				ParameterNeedsReadAccess = new bool[Count];
				ParameterNullIsAllowed = new bool[Count];
				ParameterDescriptions = new string[Count];
				// Gap defaults are type object, null allowed and empty text; write and read access
				// stay false.
				for (int i = 0; i < Count; i++)
				{
					ParameterTypes[i] = typeof(object);
					ParameterNullIsAllowed[i] = true;
					ParameterDescriptions[i] = string.Empty;
				}
				foreach (TaskParameterAttribute A in Params)
				{
					// A null ParameterType also falls back to object. When two attributes share an
					// index, the one enumerated later overwrites the earlier one.
					ParameterTypes[A.Index] = A.ParameterType ?? typeof(object);
					ParameterNeedsWriteAccess[A.Index] = A.NeedsWriteAccess;
					ParameterNeedsReadAccess[A.Index] = A.NeedsReadAccess;
					ParameterNullIsAllowed[A.Index] = A.NullIsAllowed;
					ParameterDescriptions[A.Index] = A.Description;
				}

				// The five event arrays run in parallel, so index i in each describes the same
				// attribute, in the order reflection returns them; the flow arrays below follow
				// the same rule.
				object[] Events = TaskType.GetCustomAttributes(typeof(TaskEventAttribute), true);
				TriggeringEventArgType = new Type[Events.Length];
				TriggeringEventSenderType = new Type[Events.Length];
				TriggeringEventParentType = new Type[Events.Length];
				TriggeringEventCategory = new EventAccessCategory[Events.Length];
				EventInteractionDescription = new string[Events.Length];
				for (int i = 0; i < Events.Length; i++)
				{
					TaskEventAttribute A = (TaskEventAttribute)Events[i];
					TriggeringEventArgType[i] = A.EventArgType;
					TriggeringEventSenderType[i] = A.SenderType;
					TriggeringEventParentType[i] = A.ParentType;
					TriggeringEventCategory[i] = A.Category;
					EventInteractionDescription[i] = A.Description;
				}

				object[] Flows = TaskType.GetCustomAttributes(typeof(TaskFlowDescisionAttribute), true);
				SupportedFlows = new FlowDescision[Flows.Length];
				SupportedFlowsDescription = new string[Flows.Length];
				for (int i = 0; i < Flows.Length; i++)
				{
					TaskFlowDescisionAttribute A = (TaskFlowDescisionAttribute)Flows[i];
					SupportedFlows[i] = A.Flow;
					SupportedFlowsDescription[i] = A.Description;
				}
			}
		}

		/// <summary>
		/// One cache serves all task types and threads, and nothing ever removes its entries.
		/// </summary>
		private static readonly Dictionary<Type, Description> Descriptions = new Dictionary<Type, Description>();

		private static Description GetDescription(Type TaskType)
		{
			// The lock covers both lookup and construction. Without it, two threads could build
			// the same type at once and the second Add would throw on the duplicate key.
			lock (Descriptions)
			{
				Description D;
				if (!Descriptions.TryGetValue(TaskType, out D))
				{
					D = new Description(TaskType);
					Descriptions.Add(TaskType, D);
				}
				return D;
			}
		}
		#endregion

		private readonly Description Info;
		private readonly IPropertyAccess[] Parameters;
		/// <summary>
		/// Kept per instance, so wiring one task's flows never affects another instance of the same
		/// type.
		/// </summary>
		private readonly Dictionary<FlowDescision, IRunningTask> FlowTargets = new Dictionary<FlowDescision, IRunningTask>();

		protected Task()
		{
			// GetType returns the most derived class, so every concrete task type gets its own
			// Description.
			Info = GetDescription(this.GetType());
			// Creates one binding slot per described parameter, and every slot starts as null,
			// meaning unbound.
			Parameters = new IPropertyAccess[Info.ParameterTypes.Length];
		}

		/// <summary>
		/// Creates a task from its type name ("Namespace.Type, Assembly"). A type that the
		/// loader can not resolve by name is looked up in the assemblies already loaded, such as
		/// the global task assemblies loaded by TaskList.
		/// </summary>
		public static ITask GetTaskInstance(string TaskTypeName)
		{
			// Passing false makes a type name that cannot be resolved return null instead of
			// throwing.
			Type TaskType = Type.GetType(TaskTypeName, false);
			if (TaskType == null)
			{
				// The fallback drops the assembly part, so "Ns.SendTask, TaskLib" becomes
				// "Ns.SendTask". It then searches every loaded assembly and takes the first match.
				string TypeName = TaskTypeName.Split(',')[0].Trim();
				foreach (Assembly A in AppDomain.CurrentDomain.GetAssemblies())
				{
					TaskType = A.GetType(TypeName, false);
					if (TaskType != null)
						break;
				}
			}
			if (TaskType == null)
				throw new TypeLoadException("Task type '" + TaskTypeName + "' could not be found!");
			// The type needs a public parameterless constructor and must implement ITask,
			// otherwise the cast throws InvalidCastException.
			return (ITask)Activator.CreateInstance(TaskType);
		}

		#region ITaskConfig
		/// <summary>
		/// Unwired flows read as null, which ends the task list; null removes a wiring.
		/// </summary>
		public override IRunningTask this[FlowDescision Flow]
		{
			get
			{
				IRunningTask Target;
				return FlowTargets.TryGetValue(Flow, out Target) ? Target : null;
			}
			set
			{
				if (value == null)
					FlowTargets.Remove(Flow);
				else
					FlowTargets[Flow] = value;
			}
		}

		/// <summary>
		/// Null means the parameter is not bound.
		/// </summary>
		public override IPropertyAccess this[int ParameterIndex]
		{
			// An index outside 0..ParameterCount-1 throws IndexOutOfRangeException from the array
			// access.
			get { return Parameters[ParameterIndex]; }
			// The access object is stored as given; its type is not checked against
			// ParameterTypes, and null is not checked against ParameterNullIsAllowed.
			set { Parameters[ParameterIndex] = value; }
		}
		#endregion

		#region ITaskInfo
		/// <summary>
		/// These properties return the cached arrays themselves, so writing into one changes it for
		/// every instance of the type.
		/// </summary>
		public override Type[] ParameterTypes { get { return Info.ParameterTypes; } }
		public override bool[] ParameterNeedsWriteAccess { get { return Info.ParameterNeedsWriteAccess; } }
		public override bool[] ParameterNeedsReadAccess { get { return Info.ParameterNeedsReadAccess; } }
		public override bool[] ParameterNullIsAllowed { get { return Info.ParameterNullIsAllowed; } }
		public override string[] ParameterDescriptions { get { return Info.ParameterDescriptions; } }
		public override Type[] TriggeringEventArgType { get { return Info.TriggeringEventArgType; } }
		public override Type[] TriggeringEventSenderType { get { return Info.TriggeringEventSenderType; } }
		public override Type[] TriggeringEventParentType { get { return Info.TriggeringEventParentType; } }
		public override EventAccessCategory[] TriggeringEventCategory { get { return Info.TriggeringEventCategory; } }
		public override string[] EventInteractionDescription { get { return Info.EventInteractionDescription; } }
		public override string TaskDescription { get { return Info.TaskDescription; } }
		public override FlowDescision[] SupportedFlows { get { return Info.SupportedFlows; } }
		public override string[] SupportedFlowsDescription { get { return Info.SupportedFlowsDescription; } }
		#endregion
	}
}
