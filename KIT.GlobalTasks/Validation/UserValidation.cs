/*
 * Asks the user, through a Yes/No message box, whether the value of the property being validated
 * is acceptable. Invoke takes the property from the ValidationEventArgs carried by the event. When
 * the prompt and header parameters are absent, it uses built-in text. On refusal it appends a
 * logical ValidationResult to the event's result collection and returns NotOk. On Yes it returns
 * Ok without adding anything.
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
    [TaskParameter((int)Parameters.Prompt, typeof(string), false, true, true, "User Prompt!")]
    [TaskParameter((int)Parameters.Header, typeof(string), false, true, true, "MessageBox Header")]
    [TaskDescription("Validation by User.")]
    [TaskEvent(typeof(ValidationEventArgs), null, null, EventAccessCategory.View, "Request for the validation.")]
    [TaskFlowDescision(FlowDescision.Ok, "Validation succeeded!")]
    [TaskFlowDescision(FlowDescision.NotOk, "Validation failed!")]
    public sealed class UserValidation : OfficeKit_GlobalTasks_Task
    {
        public UserValidation() { }

        public override FlowDescision Invoke(IEventAccess EventArgs)
        {
            // The default prompt names the property: a property named Amount gives "Is this a
            // valid value for Amount?". The event arguments must be a ValidationEventArgs, or the
            // cast throws.
            string prompt = this[(int)Parameters.Prompt] != null ? (string)((IPropertyAccessGetValue)this[(int)Parameters.Prompt]).Value : "Is this a valid value for " + ((IAccess)((ValidationEventArgs)EventArgs.EventArgs).Property).Name + "?";
            string header = this[(int)Parameters.Header] != null ? (string)((IPropertyAccessGetValue)this[(int)Parameters.Header]).Value : "Validation";

            // Only Yes confirms; No or closing the dialog takes the failure branch. A null
            // property value is shown as empty text.
            if (MessageBox.Show(prompt + Environment.NewLine + Convert.ToString(((IPropertyAccessGetValue)((ValidationEventArgs)EventArgs.EventArgs).Property).Value), header, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                return FlowDescision.Ok;
            }
            else
            {
                // The result's description repeats the prompt that was shown, so later feedback
                // can tell which question the user refused.
                ValidationResult result = new ValidationResult();
                result.TypeOfValidation = ValidationResult.ValidationType.Logical;
                result.ValidationDescription = prompt;
                result.Message = "User did not confirm the given value!";
                

                ((ValidationEventArgs)EventArgs.EventArgs).Results.Add(result);


                return FlowDescision.NotOk;
            }
        }

        internal enum Parameters
        {
            Prompt,
            Header,
        }
    }
}
