/*
 * Hosts a modal online-license dialog whose steps are driven by string-array commands arriving
 * through a callback receiver. The constructor keeps the reply channel, builds the receiver, and
 * hands the status bar and the receiver's marshalled form back to the caller through the other two
 * channels. Each command is moved onto the UI thread and dispatched by its first element. Step
 * commands swap in the matching input control, while wait and text commands only change the
 * displayed state. Pressing OK asks the current control for its reply and sends it back over the
 * reply channel.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace IxvoTia.WinOfficePro5.DataBase
{
    using IxvoTia.OfficeKit.ErrorHandling;
    using IxvoTia.OfficeKit.GUIBase.BaseForms;
    using static IxvoTia.OfficeKit.Helpers.OperationThread;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.OfficeKit.Plugin.Communication;
    using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
    using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
    using IxvoTia.OfficeKit.WinForms;
    using IxvoTia.WinOfficePro5.DataBase.OnlineLicenseControls;

    [ServicePlugin("KIT", "DbAdminTools", "HandleOnlineLicense")]
    public partial class HandleOnlineLicense: KitWindow, IModalUIPlugin
    {
        /// <summary>
        /// HandleRemoteCommand compares these tags with element 0 of each command, and any other
        /// tag falls through to ShowMessage.
        /// </summary>
        private const string Credentials = "cred";
        private const string LicSelect = "sel";
        private const string LicCode = "code";
        private const string ForceExit = "exit";
        private const string WaitNotification = "wait";

        public HandleOnlineLicense (): base()
        {
            InitializeComponent();
        }

        public HandleOnlineLicense (
                ICallbackMessages<string[]> MessageChannel, 
                ICallbackMessages<IOperationFeedback> CreateFeedback,
                ICallbackMessages<ICallbackMessages<string[]>> CreateRemoteControl
            ): this()
        {
            this.MessageChannel = MessageChannel;
            RemoteControlReceiver = new CallbackMessages<string[]>
            (
                this, 
                (CallbackMessages<string[]> s, string[] m) => 
                {
                    HandleRemoteCommand(m);
                }
            );
            CreateFeedback.SendMessage(wo5StatusBar1);
            CreateRemoteControl.SendMessage(RemoteControlReceiver.Marshalled as ICallbackMessages<string[]>);
            // CurrentControl is still null here, so only the height fix runs, and the wait cursor
            // and disabled OK button remain until the first step command arrives.
            DetachFromGUI(CurrentControl);
        }

        private IOLControl CurrentControl;
        private ICallbackMessages<string[]> MessageChannel;
        private CallbackMessages<string[]> RemoteControlReceiver;

        private delegate void CommandInvoker(string[] c);
        /// <summary>
        /// Commands can arrive off the UI thread, so BeginInvoke reposts them without making the
        /// sender wait. Each command needs at least one element, because c[0] is read
        /// unconditionally.
        /// </summary>
        private void HandleRemoteCommand(string[]c)
        {
            if(InvokeRequired)
            {
                BeginInvoke(new CommandInvoker(HandleRemoteCommand), new object[] { c });
            }
	        else
	        {
		        switch(c[0])
                {  
                    case Credentials:
                    {
                        GetCredentials(c);
                        break;
                    }
                    case LicSelect:
                    {
                        SelectLicenses(c);
                        break;
                    }
                    case LicCode:
                    {
                        GetLicenseCode(c);
                        break;
                    }
                    case WaitNotification:
                    {
                        WaitNotify(c);
                        break;
                    }
                    case ForceExit:
                    {
                        // The comparison is ordinal and case-sensitive against true.ToString().
                        // For example, {"exit","True"} gives OK, while {"exit"} or {"exit","true"}
                        // give Abort.
                        DialogResult = (c.Length>1 && c[1]==true.ToString())
                            ? DialogResult.OK
                            : DialogResult.Abort;
                        Close();
                        break;
                    }
                    default:
                    {
                        ShowMessage(c);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A control of the same type is kept and only re-initialised, and any other control is
        /// detached and disposed before the new one is created. The finally block always re-enables
        /// the control, the cursor and OK, undoing WaitNotify or DetachFromGUI. The callers shown
        /// discard the return value.
        /// </summary>
        private IOLControl EnsureControl<ControlType>(string[] c) where ControlType: IOLControl, new()
        {
            try
            {
                if (!(CurrentControl is ControlType))
                {
                    if (CurrentControl != null)
                    {
                        DetachFromGUI(CurrentControl);
                        CurrentControl.Dispose();
                        CurrentControl = null;
                    }
                    CurrentControl = new ControlType();
                    CurrentControl.Init(c);
                    AttachToGUI(CurrentControl);
                    (CurrentControl as Control).Focus();
                }
                else
                {
                    CurrentControl.Init(c);
                }
                return CurrentControl;
            }
            finally
            {
                if(CurrentControl is Control)
                {
                    (CurrentControl as Control).Enabled = true;
                }
                Cursor = Cursors.Default;
                btnOK.Enabled = true;
            }
        }

        /// <summary>
        /// The parameter shadows the field of the same name. Afterwards the dialog stays busy, with
        /// the wait cursor shown and OK disabled, until EnsureControl's finally block resets it.
        /// </summary>
        private void DetachFromGUI(IOLControl CurrentControl)
        {
            if(CurrentControl is Control)
            {
                var c = CurrentControl as Control;
                c.Parent.Controls.Remove(c);
                c.Parent = null;
            }
            FixHeight();
            Cursor = Cursors.WaitCursor;
            btnOK.Enabled = false;
        }
        
        /// <summary>
        /// SendToBack puts PaneInfo last in z-order, so WinForms docks it first and it stays at the
        /// top edge above the other Top-docked panes.
        /// </summary>
        private void AttachToGUI(IOLControl CurrentControl)
        {
            var c = CurrentControl as Control;
            PaneContainer.Controls.Add(c);
            c.Parent = PaneContainer;
            PaneNav.Dock = DockStyle.None;
            wo5StatusBar1.Dock = DockStyle.None;
            c.Dock = DockStyle.Top;
            wo5StatusBar1.Dock = DockStyle.Top;
            PaneNav.Dock = DockStyle.Top;
            PaneInfo.SendToBack();
            FixHeight();
        }

        /// <summary>
        /// Height minus PaneContainer.Height is the space outside the container, so the window ends
        /// just below the nav pane. For example, with Height 600 and container 563 the space is 37,
        /// and PaneNav.Bottom 198 gives Height 235.
        /// </summary>
        private void FixHeight()
        {
            Height = PaneNav.Bottom + (Height - PaneContainer.Height);
        }

        private void GetLicenseCode(string[] c)
        {
            EnsureControl<OLEnterLicenseCodeControl>(c);
        }

        private void SelectLicenses(string[] c)
        {
            EnsureControl<OLLicenseSelectControl>(c);
        }

        private void GetCredentials(string[] c)
        {
            EnsureControl<OLLoginControl>(c);
        }
        
        /// <summary>
        /// The disabled state lasts until the next step command passes through EnsureControl.
        /// </summary>
        private void WaitNotify(string[] c)
        {
            if(CurrentControl is Control)
            {
                (CurrentControl as Control).Enabled = false;
            }
            Cursor = Cursors.WaitCursor;
            btnOK.Enabled = false;
            ShowMessage(c);
        }

        /// <summary>
        /// Element 1 goes to the step control, element 2 to the info label, and element 3 to the
        /// caption, which is only read when element 2 is non-empty. For example,
        /// {"x","msg","","Title"} only sets GUI_Message.
        /// </summary>
        private void ShowMessage(string[] c)
        {
            if (c!=null && c.Length>1)
	        {
                if (CurrentControl != null)
                {
                    CurrentControl.GUI_Message = c[1];
                }
		        if (c.Length>2 && !string.IsNullOrEmpty(c[2]))
		        {
		            LblInfotext.Text = c[2];
			        if (c.Length>3 && !string.IsNullOrEmpty(c[3]))
			        {
			            Text = c[3];
			        }
		        }
	        }
        }

        private delegate KitDialogResult OpenModalDelegate();
        /// <summary>
        /// Unlike HandleRemoteCommand, this uses the synchronous Invoke, so a caller on another
        /// thread blocks until the dialog returns its result.
        /// </summary>
        public KitDialogResult OpenModal()
        {
            if(InvokeRequired)
            {
                return (KitDialogResult)Invoke(new OpenModalDelegate(OpenModal));
            }
            else
            {
                return ModalDialogUIHandling.OpenModal(this);
            }
        }

        /// <summary>
        /// Nothing is sent when there is no control or its Exit returns false. If sending fails,
        /// the details are traced and logged, the dialog closes with DialogResult.None, and the
        /// exception is thrown again.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string[] message;
            if(CurrentControl!=null && CurrentControl.Exit(out message))
            {
                Cursor = Cursors.WaitCursor;
                try
                {
                    MessageChannel.SendMessage(message);
                }
                catch (Exception exc)
                {
                    string details = ErrorHandler.GetDebugInfo(exc);
                    Trace.TraceError(details);
                    ApplicationErrorHandling.WriteMessageFileToLog("HandleOnlineLicense.err", details, 3);
                    DialogResult = DialogResult.None;
                    Close();
                    throw exc;
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }
    }
}
