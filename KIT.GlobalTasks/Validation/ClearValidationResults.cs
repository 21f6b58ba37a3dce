/*
 * Empties the validation result collection bound to the task's single parameter, or creates one
 * when the parameter holds null, and always reports Ok. Invoke reads and writes the parameter
 * through the get/set accessor, so the parameter must support both.
 */
using System;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.Validation;
using IxvoTia.OfficeKit.Business.Logic;
using OfficeKit.IxvoTia.GlobalTasks;

namespace KIT.GlobalTasks.Validation
{
    [TaskEvent(null, null, null, EventAccessCategory.View, "not used!")]
    [TaskDescription("Clear ValidationResults.")]
    [TaskFlowDescision(FlowDescision.Ok, "not used!")]
    [TaskParameter((int)Parameters.ValidationResultsCollection, typeof(ValidationResultCollection), true, true, false, "Collecting Validation Results. New Results are added to existing ones.")]
    public sealed class ClearValidationResults : OfficeKit_GlobalTasks_Task
    {
        public ClearValidationResults() { }

        public override FlowDescision Invoke(IEventAccess EventArgs)
        {
            IPropertyAccessGetSetValue parameter = this[(int)Parameters.ValidationResultsCollection] as IPropertyAccessGetSetValue;

            // Clearing in place keeps the same collection object, so anything else holding a
            // reference to it also sees it emptied. A new collection is created only when none
            // exists yet.
            if (parameter.Value == null)
            {
                parameter.Value = new ValidationResultCollection();
            }
            else
            {
                ((ValidationResultCollection)parameter.Value).Clear();
            }

            return FlowDescision.Ok;
        }

        internal enum Parameters
        {
            ValidationResultsCollection,
        }
    }
}
