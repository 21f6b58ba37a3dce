namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
    using System;
    
    using IxvoTia.OfficeKit.ErrorHandling;
    using IxvoTia.OfficeKit.LifetimeServices;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
    using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
    using IxvoTia.OfficeKit.Shared;
    using IxvoTia.OfficeKit.RemoteLoader;
    using Wo5.GUITools;

    using System.Drawing;

    public class KitMainWindow : KitWindow, IMainWindowParameters, IWindowParameters, IWindowParametersCallback, IWindowNotify, System.Windows.Forms.IWin32Window, ISuppressUnFocusRendering, IModalUIPlugin, IPlugin, IPluginEqualityHandling, IKitLifetimeHandling, IModalDialogUIHandling, IFatalErrorDispose
    {
        protected enum MainWindowHandlingCommand
        {
            Start,
            Stop
        }

        protected KitMainWindow()
        {
        }

        protected void MainWindowHandling(MainWindowHandlingCommand Command)
        {
            KitService ws = (KitService)Loader.GetLocalLoader().CreatePluginInstance("KIT.WindowingServices.Default");
            if (ws != null)
            {
                IMainWindowHandlingInit windowHandlingInit = KitService.GetService<IMainWindowHandlingInit>(ws);

                switch (Command)
                {
                    case MainWindowHandlingCommand.Start:
                        {
                            MainWindowParameters mwpStart = new MainWindowParameters(this);
                            windowHandlingInit.Init(mwpStart);
                        } break;
                    case MainWindowHandlingCommand.Stop:
                        {
                            IWindowParameters iwpStop = windowHandlingInit.Exit();
                            ((IDisposable)iwpStop).Dispose();
                        } break;
                    default: break;
                }
            }
        }

        protected IMainWindowHandling GetWindowHelper()
        {
            KitService ws = (KitService)Loader.GetLocalLoader().CreatePluginInstance("KIT.WindowingServices.Default");
            return KitService.GetService<IMainWindowHandling>(ws);
        } 

        [System.Diagnostics.DebuggerStepThrough]
        public virtual KitDialogResult OpenModal()
        {
            IMainWindowHandling windowHandling = GetWindowHelper();

            KitDialogResult rr = KitDialogResult.Cancel;
            using (MainWindowParameters mwp = new MainWindowParameters(this))
            {
                try
                {
                    rr = windowHandling.OpenModal(mwp);
                }
                catch (ErrorHandler.FatalPluginErrorException)
                {
                    if (!this.IsDisposed)
                    {
                        this.FatalPluginErrorDispose();
                    }

                    throw;
                }
                catch (ErrorHandler.ForceShutDownException)
                {
                    if (!this.IsDisposed)
                    {
                        this.FatalPluginErrorDispose();
                    }

                    throw;
                }
            }

            return rr;
        }

        protected virtual void FatalPluginErrorDispose()
        {
            this.Dispose(!this.Disposing);
        }

        private IWindowParameters _PreviousWindow = null;

        IWindowParameters IMainWindowParameters.PreviousWindow
        {
            get
            {
                return _PreviousWindow;
            }
            set
            {
                _PreviousWindow = value;
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // KitMainWindow
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "KitMainWindow";
            this.ResumeLayout(false);

        }

        public override void KitCallBack(string CallBackId)
        {
            if (CallBackId == "KIT.ContextHelpShowing")
            {
                KitService ws = (KitService)Loader.GetLocalLoader().CreatePluginInstance("KIT.ContextHelpServices.Default");
                if (ws != null)
                {
                    IRemoteDockableClient dockable = KitService.GetService<IRemoteDockableClient>(ws);
                    if (dockable != null)
                        dockable.DockToHost(new MainWindowParameters(this));
                }
            }
            else
            {
                base.KitCallBack(CallBackId);
            }
        }

        void IFatalErrorDispose.FatalErrorDispose()
        {
            this.FatalPluginErrorDispose();
        }

        bool IWindowParameters.Visible
        {
            get
            {
                return this.Visible;
            }
            set
            {
                this.Visible = value;
            }
        }

        int IWindowParameters.Top
        {
            get
            {
                return this.Top;
            }
            set
            {
                this.Top = value;
            }
        }

        int IWindowParameters.Left
        {
            get
            {
                return this.Left;
            }
            set
            {
                this.Left = value;
            }
        }

        int IWindowParameters.Width
        {
            get
            {
                return this.Width;
            }
            set
            {
                this.Width = value;
            }
        }

        int IWindowParameters.Height
        {
            get
            {
                return this.Height;
            }
            set
            {
                this.Height = value;
            }
        }

        Point IWindowParameters.Location
        {
            get
            {
                return this.Location;
            }
            set
            {
                this.Location = value;
            }
        }

        Size IWindowParameters.Size
        {
            get
            {
                return this.Size;
            }
            set
            {
                this.Size = value;
            }
        }

        Rectangle IWindowParameters.Bounds
        {
            get { return this.Bounds; }
            set
            {
                this.Bounds = value;
            }
        }

        System.Windows.Forms.FormWindowState IWindowParameters.WindowState
        {
            get
            {
                return this.WindowState;
            }
            set
            {
                this.WindowState = value;
            }
        }

        System.Windows.Forms.FormStartPosition IWindowParameters.StartPosition
        {
            get
            {
                return this.StartPosition;
            }
            set
            {
                this.StartPosition = value;
            }
        }

        double IWindowParameters.Opacity
        {
            get
            {
                return this.Opacity;
            }
            set
            {
                this.Opacity = value;
            }
        }
    }
}
