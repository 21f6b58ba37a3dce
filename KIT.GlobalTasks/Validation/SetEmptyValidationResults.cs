/*
 * Replaces whatever the single parameter holds with a fresh, empty validation result collection
 * and always reports Ok.
 */
using System;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.Validation;
using IxvoTia.OfficeKit.Business.Logic;
using OfficeKit.IxvoTia.GlobalTasks;

namespace KIT.GlobalTasks.Validation
{
    [TaskParameter((int)Parameters.ValidationResultsCollection, typeof(ValidationResultCollection), true, false, false, "Collecting Validation Results. New Results are added to existing ones.")]
    [TaskDescription("Sets ValidationResults to new Empty Collection (needs no read access to Collection object!).")]
    [TaskFlowDescision(FlowDescision.Ok, "not used!")]
    [TaskEvent(null, null, null, EventAccessCategory.View, "not used!")]
    public sealed class SetEmptyValidationResults : OfficeKit_GlobalTasks_Task
    {
        public SetEmptyValidationResults() { }

        /// <summary>
        /// Only the set accessor is used, so the old value is never read. Unlike clearing in place,
        /// any other reference to the previous collection keeps its old results.
        /// </summary>
        public override FlowDescision Invoke(IEventAccess EventArgs)
        {
            ((IPropertyAccessSetValue)this[(int)Parameters.ValidationResultsCollection]).Value = new ValidationResultCollection();

            return FlowDescision.Ok;
        }

        internal enum Parameters
        {
            ValidationResultsCollection,
        }
    }
}
