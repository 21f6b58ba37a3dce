/*
 * Compares the values of the two configured properties and maps the result to a flow decision; the
 * triggering event is never read. Invoke returns only Equal or Unequal.
 */
using System;
using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using OfficeKit.IxvoTia.GlobalTasks;

namespace KIT.GlobalTasks.Logic
{
    [TaskDescription("Compare a Property to an Events PropertySource")]
    [TaskParameter((int)Parameters.Property1, typeof(object), false, true, true, "Property1 tested against the Property2 (empty == null)")]
    [TaskParameter((int)Parameters.Property2, typeof(object), false, true, true, "Property2 tested against the Property2 (empty == null)")]
    [TaskEvent(null, null, null, EventAccessCategory.NoEvent, "just a Trigger")]
    [TaskFlowDescision(FlowDescision.FailJump, "Comparing failed!")]
    [TaskFlowDescision(FlowDescision.Equal, "==")]
    [TaskFlowDescision(FlowDescision.Unequal, "!=")]
    public sealed class PnP_Equal : OfficeKit_GlobalTasks_Task
    {
        internal enum Parameters : int
        {
            Property1 = 0,
            Property2 = 1
        }

        public override FlowDescision Invoke(IEventAccess EventArgs)
        {
            IPropertyAccessGetValue p1 = (IPropertyAccessGetValue)this[0];
            IPropertyAccessGetValue p2 = (IPropertyAccessGetValue)this[1];
            // Unset parameters become null, so two unset parameters compare equal. Object.Equals
            // first handles nulls and then calls the first value's Equals override: boxed 3 and
            // boxed 3 are equal, but boxed 3 and boxed 3L are not, because Int32.Equals rejects an
            // Int64.
            object v1 = p1 == null ? null : p1.Value;
            object v2 = p2 == null ? null : p2.Value;
            if (Object.Equals(v1, v2))
            {
                return FlowDescision.Equal;
            }
            else
            {
                return FlowDescision.Unequal;
            }
        }
    }
}
