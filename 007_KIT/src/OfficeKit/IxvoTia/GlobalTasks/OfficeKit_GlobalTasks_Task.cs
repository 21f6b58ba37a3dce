using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Business.UI.Projects;

namespace OfficeKit.IxvoTia.GlobalTasks
{
    /// <summary>
    /// Static constructor runs once before any task subclass is first used, so every task assembly
    /// caches its calling assembly up front.
    /// </summary>
    public abstract class OfficeKit_GlobalTasks_Task : IxvoTia.OfficeKit.Business.Logic.Task
    {
        static OfficeKit_GlobalTasks_Task()
        {
            AssemblyInfo.CacheCallingAssembly();
        }
    }
}
