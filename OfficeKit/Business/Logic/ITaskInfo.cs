using System;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.Logic{
	public interface ITaskInfo {
		/// <summary>
		/// The Parameter arrays describe parameters by position; ParameterCount gives how many
		/// there are.
		/// </summary>
		Type[] ParameterTypes { get; }
		bool[] ParameterNeedsWriteAccess { get; }
		bool[] ParameterNeedsReadAccess { get; }
		bool[] ParameterNullIsAllowed { get; }

		string[] ParameterDescriptions { get; }
		int ParameterCount { get; }

		/// <summary>
		/// The triggering-event arrays likewise describe accepted events by position.
		/// </summary>
		Type[] TriggeringEventArgType { get; }
		Type[] TriggeringEventSenderType { get; }
		Type[] TriggeringEventParentType { get; }
		EventAccessCategory[] TriggeringEventCategory { get; }
		/// <summary>
		/// Describing how the Event and the Task interact
		/// </summary>
		string[] EventInteractionDescription { get; }

		/// <summary>
		/// Describes the Task's function
		/// </summary>
		string TaskDescription { get; }
		/// <summary>
		/// The name this Task will get, or can be called 
		/// </summary>
		string TaskName {
			get;
		}

		/// <summary>
		/// Describes the Task's owner
		/// </summary>
		string Owner { get; }

		/// <summary>
		/// SupportedFlowsDescription pairs with SupportedFlows by index.
		/// </summary>
		FlowDescision[] SupportedFlows { get; }
		string[] SupportedFlowsDescription { get; }
	}
}
