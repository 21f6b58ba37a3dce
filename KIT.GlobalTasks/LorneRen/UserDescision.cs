/*
 * Asks the user in a Yes/No/Cancel message box and maps the answer to a flow decision, so jump,
 * next and exit paths can be tried by hand. Prompt and header come from the task parameters when
 * they are set. Otherwise the stored default strings are used. Those defaults can be captured and
 * restored through the IMementoOwner interface as a TaskInitState snapshot.
 */
using System;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.BusinessGUI;
using OfficeKit.IxvoTia.GlobalTasks;

namespace LorneRen
{
	[TaskDescription("Allows to test Flows jump, next and exit by asking user what to do")]
	[TaskParameter((int)Parameters.Prompt, typeof(string), false, true, true, "User Prompt to be answered with Yes, No or Cancel")]
	[TaskParameter((int)Parameters.Header, typeof(string), false, true, true, "MessageBox Header")]
	[TaskFlowDescision(FlowDescision.Equal, "User selected Yes!")]
	[TaskFlowDescision(FlowDescision.Unequal, "User selected No!")]
	[TaskFlowDescision(FlowDescision.FailJump, "User selected Cancel!")]
	public sealed class UserDescision : OfficeKit_GlobalTasks_Task, IMementoOwner
	{
		internal enum Parameters
		{
			Prompt = 0,
			Header = 1
		}
		
		/// <summary>
		/// Serializable snapshot holding the two default strings; MementoOwnerType ties it to
		/// UserDescision.
		/// </summary>
		[Serializable()]
        private sealed class TaskInitState : IxvoTia.OfficeKit.Memento.NeitherNestedNorInternalDataMemento
		{
			public string Prompt;
			public string Header;

			public override System.Type MementoOwnerType 
			{
				get { return typeof(UserDescision); }
			}

		}

		private string promptDefault="TestTask! Next (Yes), Jump (No) or Exit (Cancel)?";
		private string headerDefault="BusinessLogic";

		[IsTaskInitStateAttribute()]
		public string PromptDefault 
		{ get{ return promptDefault; } set{ promptDefault = value; }}

		[IsTaskInitStateAttribute()]
		public string HeaderDefault 
		{get{ return headerDefault; } set{ headerDefault = value; }}
		
		#region interface IMementoOwner
		/// <summary>
		/// Copies the current defaults into a new snapshot, so later changes to the task do not
		/// alter a snapshot already taken.
		/// </summary>
		IMemento IMementoOwner.GetState()
		{
			TaskInitState state = new TaskInitState();
			state.Header = headerDefault;
			state.Prompt = promptDefault;
			return state;
		}

		/// <summary>
		/// Accepts only a TaskInitState. A null or foreign memento returns false and leaves both
		/// defaults unchanged.
		/// </summary>
		bool IMementoOwner.SetState(IMemento State)
		{
			TaskInitState tiState = State as TaskInitState;
			if (tiState == null)
				return false;
			
			promptDefault = tiState.Prompt;
			headerDefault = tiState.Header;

			return true;
		}
		
		void IMementoOwner.SerializeState(string Path)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		bool IMementoOwner.DeserializeState(string Path)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		#endregion

		#region Task overrides
		public override FlowDescision Invoke(IEventAccess EventArgs)
		{
			// A parameter that is set takes priority even when its value is null, and that null is
			// then shown. A non-string value makes the cast throw InvalidCastException.
			string prompt = this[(int)Parameters.Prompt] != null ? (string) ((IPropertyAccessGetValue)this[(int)Parameters.Prompt]).Value : this.promptDefault;
			string header = this[(int)Parameters.Header] != null ? (string) ((IPropertyAccessGetValue)this[(int)Parameters.Header]).Value : this.headerDefault;
			// The event's ToString text is shown on a new line below the prompt, so the user can
			// see which event triggered the question.
			DialogResult DR = MessageBox.Show(prompt + Environment.NewLine + EventArgs.ToString(), header, MessageBoxButtons.YesNoCancel);
			switch(DR)
			{
				case DialogResult.Cancel:
					return FlowDescision.FailJump;
				case DialogResult.No:
					return FlowDescision.Unequal;
				case DialogResult.Yes:
					return FlowDescision.Equal;
			}
			// Any result other than the three handled ones falls back to FailJump, the same
			// outcome as Cancel.
			return FlowDescision.FailJump;
		}
		#endregion
	}
}
