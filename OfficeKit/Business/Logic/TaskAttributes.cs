using System;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.Logic
{
	/// <summary>
	/// Describes what a Task does; read by Task.TaskDescription.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public sealed class TaskDescriptionAttribute : Attribute
	{
		private readonly string _Description;

		public TaskDescriptionAttribute(string Description)
		{
			_Description = Description;
		}

		public string Description
		{
			get { return _Description; }
		}
	}

	/// <summary>
	/// Describes the parameter at Index: its type, whether the task writes and reads it, whether it
	/// may stay unbound, and a text for the configuration.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class TaskParameterAttribute : Attribute
	{
		private readonly int _Index;
		private readonly Type _ParameterType;
		private readonly bool _NeedsWriteAccess;
		private readonly bool _NeedsReadAccess;
		private readonly bool _NullIsAllowed;
		private readonly string _Description;

		public TaskParameterAttribute(int Index, Type ParameterType, bool NeedsWriteAccess, bool NeedsReadAccess, bool NullIsAllowed, string Description)
		{
			_Index = Index;
			_ParameterType = ParameterType;
			_NeedsWriteAccess = NeedsWriteAccess;
			_NeedsReadAccess = NeedsReadAccess;
			_NullIsAllowed = NullIsAllowed;
			_Description = Description;
		}

		public int Index { get { return _Index; } }
		public Type ParameterType { get { return _ParameterType; } }
		public bool NeedsWriteAccess { get { return _NeedsWriteAccess; } }
		public bool NeedsReadAccess { get { return _NeedsReadAccess; } }
		public bool NullIsAllowed { get { return _NullIsAllowed; } }
		public string Description { get { return _Description; } }
	}

	/// <summary>
	/// Describes an event that may trigger the task. A null type means any type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class TaskEventAttribute : Attribute
	{
		private readonly Type _EventArgType;
		private readonly Type _SenderType;
		private readonly Type _ParentType;
		private readonly EventAccessCategory _Category;
		private readonly string _Description;

		public TaskEventAttribute(Type EventArgType, Type SenderType, Type ParentType, EventAccessCategory Category, string Description)
		{
			_EventArgType = EventArgType;
			_SenderType = SenderType;
			_ParentType = ParentType;
			_Category = Category;
			_Description = Description;
		}

		public Type EventArgType { get { return _EventArgType; } }
		public Type SenderType { get { return _SenderType; } }
		public Type ParentType { get { return _ParentType; } }
		public EventAccessCategory Category { get { return _Category; } }
		public string Description { get { return _Description; } }
	}

	/// <summary>
	/// Names a flow decision the task can return, with a text for the configuration.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class TaskFlowDescisionAttribute : Attribute
	{
		private readonly FlowDescision _Flow;
		private readonly string _Description;

		public TaskFlowDescisionAttribute(FlowDescision Flow, string Description)
		{
			_Flow = Flow;
			_Description = Description;
		}

		public FlowDescision Flow { get { return _Flow; } }
		public string Description { get { return _Description; } }
	}

	/// <summary>
	/// Marks a task property that belongs to the task's stored init state; the init state editor
	/// shows only these properties.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class IsTaskInitStateAttribute : Attribute
	{
		public IsTaskInitStateAttribute()
		{
		}
	}
}
