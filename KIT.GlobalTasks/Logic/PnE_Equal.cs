/*
 * Compares the single configured property's value with the value of the property that raised the
 * event, and turns the outcome into a flow decision. Invoke returns FailJump when the event offers
 * no readable source property; otherwise Object.Equals chooses between Equal and Unequal.
 */
using System;
using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using OfficeKit.IxvoTia.GlobalTasks;

namespace KIT.GlobalTasks.Logic
{
    [TaskDescription("Compare a Property to an Events PropertySource")]
    [TaskParameter((int)Parameters.Property, typeof(object), false, true, true, "Property tested against the Events PropertySource")]
    [TaskEvent(null, null, null, EventAccessCategory.PropertySource, "Provides Property as a part for Equal Testing")]
    [TaskFlowDescision(FlowDescision.FailJump, "Comparing failed!")]
    [TaskFlowDescision(FlowDescision.Equal, "==")]
    [TaskFlowDescision(FlowDescision.Unequal, "!=")]
    public sealed class PnE_Equal : OfficeKit_GlobalTasks_Task
    {
        internal enum Parameters : int
        {
            Property = 0
        }

        public override FlowDescision Invoke(IEventAccess EventArgs)
        {
            IPropertyAccessGetValue p1 = (IPropertyAccessGetValue)this[0];
            // The as cast yields null when the event's parent access cannot supply a value, and
            // the check below then ends the task with FailJump.
            IPropertyAccessGetValue p2 = EventArgs.ParentPropertyAccess as IPropertyAccessGetValue;
            if (p2 == null)
            {
                return FlowDescision.FailJump;
            }
            // An unset parameter counts as null, so it is equal to a source whose value is null
            // and unequal to any other value.
            object v1 = p1 == null ? null : p1.Value;
            if (Object.Equals(v1, p2.Value))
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
