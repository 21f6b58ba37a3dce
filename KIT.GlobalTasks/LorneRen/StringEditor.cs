/*
 * Opens a modal EditBox<string> prefilled with the EditValue parameter, optionally titled from
 * Header and with its group box captioned from Description. The edited text is written back only
 * when the dialog closes with OK.
 */
using System;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.Business.TypeDescription;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace LorneRen
{
    /// <summary>
    /// This Plugin shows an Overlay that can be used to enter a String Value
    /// </summary>
    [TaskDescriptionAttribute("Allows the user to edit a String value in a seperate dialog")]
    [TaskEventAttribute(null, null, null, EventAccessCategory.UncategorizedEvents, "not used")]
    [TaskParameterAttribute((int)Parameters.Description, typeof(string), false, true, true, "EditValue Description")]
    [TaskParameterAttribute((int)Parameters.Header, typeof(string), false, true, true, "Dialog Header")]
    [TaskParameterAttribute((int)Parameters.EditValue, typeof(string), true, true, false, "String to be edited")]
    [TaskFlowDescisionAttribute(FlowDescision.NoFlowAction, "User selected Cancel. Edited Value is not set")]
    [TaskFlowDescisionAttribute(FlowDescision.EventSuccessfull, "User selected OK - value is set")]
    public sealed class StringEditor : OfficeKit.IxvoTia.GlobalTasks.OfficeKit_GlobalTasks_Task
    {
        /// <summary>
        /// The values are the parameter indexes used by the attributes above and the this[...]
        /// lookups in Invoke.
        /// </summary>
        internal enum Parameters : int
        {
            Description = 0,
            Header = 1,
            EditValue = 2
        }
        public StringEditor()
        {
        }
        public override FlowDescision Invoke(IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IEventAccess EventArgs)
        {
            EditBox<string> EditDialog = new EditBox<string>();
            // The EditValue accessor is cast without a check because its parameter is the only one
            // the attributes do not mark optional.
            EditDialog.EditValue = (string)((IPropertyAccessGetValue)this[(int)Parameters.EditValue]).Value;
            // Description and Header are applied only when configured; otherwise the dialog keeps
            // its own caption texts.
            if (this[(int)Parameters.Description] != null)
                EditDialog.groupBox1.Text = (string)((IPropertyAccessGetValue)this[(int)Parameters.Description]).Value;
            if (this[(int)Parameters.Header] != null)
                EditDialog.Text = (string)((IPropertyAccessGetValue)this[(int)Parameters.Header]).Value;
            // Any result other than OK, including closing the window, counts as cancel.
            if (EditDialog.ShowDialog() == DialogResult.OK)
            {
                ((IPropertyAccessSetValue)this[(int)Parameters.EditValue]).Value = EditDialog.EditValue;
                return FlowDescision.EventSuccessfull;
            }
            else
            {
                // On cancel, the bound property keeps its earlier value.
                return FlowDescision.NoFlowAction;
            }
        }
    }
}
