using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.Logic
{
	/// <summary>
	/// A task of a task list: it describes itself (ITaskInfo), runs on a trigger event
	/// (IRunningTask) and gets its parameters and follow-up tasks wired by the list (ITaskConfig).
	/// </summary>
	public interface ITask : ITaskInfo, IRunningTask, ITaskConfig
	{
	}
}
