/*
 * Declares the flow outcomes a task can return, and running tasks that take an event access,
 * return an outcome, and give through the indexer the task to run next for that outcome.
 */
using System;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.Logic {
	public enum FlowDescision {
		Exit = 0,
		Continue = 1,
		Next = 2,
		Jump = 3,
		FailJump,
		Equal,
		Unequal,
		Ok,
		NotOk,
		OK,
		Yes,
		Initial,
		Refresh,
		EventSuccessfull,
		NoFlowAction,
		UnsuccessfulValidation,
		AbortEvent
	}

	public interface IRunningTask {
		FlowDescision Invoke(IEventAccess EventArgs);
		FlowDescision DebugInvoke(IEventAccess EventArgs);

		IRunningTask this[FlowDescision Flow] { get; }
	}
}
