/*
 * Base class for these tasks; its static constructor calls AssemblyInfo.CacheCallingAssembly once,
 * before the first task instance is created.
 */
using IxvoTia.OfficeKit.RemoteLoader;

namespace OfficeKit.IxvoTia.GlobalTasks
{
    public abstract class OfficeKit_GlobalTasks_Task : global::IxvoTia.OfficeKit.Business.Logic.Task
    {
        static OfficeKit_GlobalTasks_Task()
        {
            AssemblyInfo.CacheCallingAssembly();
        }
    }
}
