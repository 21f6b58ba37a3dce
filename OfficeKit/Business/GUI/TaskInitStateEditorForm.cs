/*
 * A modal dialog edits a task object in place: EditTaskInitState builds the form, sets its title,
 * gives the object to a property grid that shows only init-state properties, and reports whether
 * OK closed it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business.Logic;

namespace IxvoTia.OfficeKit.Business.GUI
{
	/// <summary>
	/// Dialog that edits the init state of a task: a property grid on the task instance that shows
	/// only the properties marked with IsTaskInitStateAttribute.
	/// </summary>
	public class TaskInitStateEditorForm : Form
	{
		private PropertyGrid propertyGrid1;
		private Button buttonOK;
		private Button buttonCancel;

		public TaskInitStateEditorForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.propertyGrid1 = new PropertyGrid();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.propertyGrid1.BrowsableAttributes = new AttributeCollection(new Attribute[] { new IsTaskInitStateAttribute() });
			this.propertyGrid1.Location = new System.Drawing.Point(12, 12);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(360, 280);
			this.propertyGrid1.TabIndex = 0;
			this.propertyGrid1.ToolbarVisible = false;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(216, 302);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(297, 302);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Abbrechen";
			// 
			// TaskInitStateEditorForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(384, 337);
			this.Controls.Add(this.propertyGrid1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.MinimizeBox = false;
			this.Name = "TaskInitStateEditorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shows the dialog for the task; the edits stay on the instance in any case, the result
		/// tells whether the user confirmed them.
		/// </summary>
		public static bool EditTaskInitState(object TaskInstance)
		{
			using (TaskInitStateEditorForm Form = new TaskInitStateEditorForm())
			{
				// An ITaskInfo supplies its own TaskName as the title, and any other object falls
				// back to its type name.
				Form.Text = TaskInstance is ITaskInfo ? ((ITaskInfo)TaskInstance).TaskName : TaskInstance.GetType().Name;
				Form.propertyGrid1.SelectedObject = TaskInstance;
				// Both buttons carry a DialogResult, so either one closes the dialog, and Escape
				// maps to Cancel through CancelButton.
				return Form.ShowDialog() == DialogResult.OK;
			}
		}
	}
}
