using System.Collections.Generic;
using System.Threading;

namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// The host's manager instances and the tasks to run after logout.
    /// </summary>
    internal static class Managers
    {
        internal static ComponentManager Components;

        internal static RequiredComponentsManager RequiredComponents;

        private static readonly List<KeyValuePair<ParameterizedThreadStart, object>> _TasksAfterLogout = new List<KeyValuePair<ParameterizedThreadStart, object>>();

        /// <summary>
        /// Tasks run on the framework thread after a logout by the user, when no other instance runs.
        /// </summary>
        internal static KeyValuePair<ParameterizedThreadStart, object>[] TasksAfterLogout
        {
            get
            {
                lock (_TasksAfterLogout)
                {
                    return _TasksAfterLogout.ToArray();
                }
            }
        }

        internal static void AppendTaskAfterLogout(ParameterizedThreadStart Task, object TaskContext)
        {
            lock (_TasksAfterLogout)
            {
                _TasksAfterLogout.Add(new KeyValuePair<ParameterizedThreadStart, object>(Task, TaskContext));
            }
        }
    }
}
