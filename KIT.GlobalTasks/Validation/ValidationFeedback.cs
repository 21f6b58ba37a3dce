/*
 * Shows the collected validation results in a message box below a prompt line, and always returns
 * Ok. The prompt and header parameters are optional and fall back to built-in text. The results
 * parameter supplies the collection whose MessagesToString output forms the message body.
 */
using System;
using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.TypeDescription;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business.Validation;
using OfficeKit.IxvoTia.GlobalTasks;

namespace KIT.GlobalTasks.Validation
{
    [TaskParameter((int)Parameters.Prompt, typeof(string), false, true, true, "User Prompt shown above the Validation Results")]
    [TaskParameter((int)Parameters.Header, typeof(string), false, true, true, "MessageBox Header")]
    [TaskParameter((int)Parameters.ValidationResults, typeof(ValidationResultCollection), false, true, false, "Validation Results")]
    [TaskDescription("Displays the results of a negative validation.")]
    [TaskEvent(null, null, null, EventAccessCategory.View, "not used!")]
    [TaskFlowDescision(FlowDescision.Ok, "not used!")]
    public sealed class ValidationFeedback : OfficeKit_GlobalTasks_Task
    {
        public ValidationFeedback() { }

        public override FlowDescision Invoke(IEventAccess EventArgs)
        {
            string prompt = this[(int)Parameters.Prompt] != null ? (string)((IPropertyAccessGetValue)this[(int)Parameters.Prompt]).Value : "Validation failed because of the following reasons:";
            string header = this[(int)Parameters.Header] != null ? (string)((IPropertyAccessGetValue)this[(int)Parameters.Header]).Value : "Validation";

            // Unlike prompt and header, the results parameter is read without a null check, so it
            // must be bound to a collection. The box has only an OK button, so the flow does not
            // depend on the user's answer.
            MessageBox.Show(prompt + Environment.NewLine + ((ValidationResultCollection)((IPropertyAccessGetValue)this[(int)Parameters.ValidationResults]).Value).MessagesToString(), header);

            return FlowDescision.Ok;
        }

        internal enum Parameters
        {
            Prompt,
            Header,
            ValidationResults,
        }
    }
}
