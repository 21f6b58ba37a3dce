/*
 * Opens an editing dialog for a configured task's initial state, restores any stored state into a
 * fresh task instance, and writes the state back only when the dialog confirms.
 */
using System.Windows.Forms;

using IxvoTia.OfficeKit.Business.Configuration;
using IxvoTia.OfficeKit.Business.GUI;

namespace IxvoTia.OfficeKit.Business.Logic
{
	static internal class TaskInitStateEditor
	{
		internal static void Edit(IConfigTaskInfo TaskToEdit)
		{
			// The type name is joined in assembly-qualified form, as in "Ns.MyTask, MyAssembly".
			// The resulting instance must implement IMementoOwner, or the cast throws.
			IxvoTia.OfficeKit.Memento.IMementoOwner Instance = (IxvoTia.OfficeKit.Memento.IMementoOwner)Task.GetTaskInstance(
				TaskToEdit.TaskTypeFullName + ", "
				+ TaskToEdit.TaskTypeAssemblyName
				);
			// Any exception from deserializing or applying the stored state is swallowed, so the
			// dialog then shows the instance as it was created.
			try
			{
				if (TaskToEdit.InitState != null)
					Instance.SetState(IxvoTia.OfficeKit.Memento.Memento.Deserializer.FromBuffer(TaskToEdit.InitState));
			}
			catch { }
			if (TaskInitStateEditorForm.EditTaskInitState(Instance))
			{
				TaskToEdit.InitState = TaskToEdit.InitState = Instance.GetState().SerializeToBuffer();
			}
		}
	}
}
