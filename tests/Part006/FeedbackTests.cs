using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part006
{
    /// <summary>
    /// The host's progress window ("#Internal.OperationFeedback") for an operation of a plug-in
    /// domain, as 001's first start runs the creation of the databases.
    /// </summary>
    [Collection("Plugin host")]
    public class FeedbackTests
    {
        [Fact]
        public void AnOperationOfAPluginDomainShowsTheHostsProgressWindowAndClosesItWhenItEnds()
        {
            object components = PluginHost.Components;
            AppDomain domain = AppDomain.CreateDomain("feedback", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // the domain's loader asks the host's component manager, as for every plug-in domain
                IRemoteLoader loader = Loader.GetRemoteLoader(domain, null);
                MethodInfo answer = PluginHost.Manager.GetMethod("RemoteLoader_PluginCreationRequested", BindingFlags.NonPublic | BindingFlags.Instance);
                Loader.ConnectPluginRequestHandler(loader, (RequestPluginHandler)Delegate.CreateDelegate(typeof(RequestPluginHandler), components, answer));

                domain.DoCallBack(RunOperationWithFeedback);

                // a proxy of the host's window, shown while the operation runs; the operation's result
                Assert.Equal("True True True", string.Join(" ", domain.GetData("proxy"), domain.GetData("shown"), domain.GetData("result")));
                // the window of the host's domain is closed, though only the plug-in domain ran a message loop
                Assert.Empty(Application.OpenForms.OfType<OperationFeedbackForm>());
            }
            finally
            {
                Loader.UnregisterRemoteLoader(domain);
                AppDomain.Unload(domain);
            }
        }

        /// <summary>In the plug-in domain: an operation started from a window's message loop that takes a feedback and is given none.</summary>
        static void RunOperationWithFeedback()
        {
            Thread ui = new Thread(() =>
            {
                Form window = new Form();
                // the operation runs from the message loop, as from a button's click
                window.Shown += delegate { window.BeginInvoke(new MethodInvoker(delegate
                {
                    try
                    {
                        AppDomain.CurrentDomain.SetData("result", OperationThread.PerformOperationWait("Datenbank", "Datenbank", TimeSpan.Zero,
                            new Func<OperationThread.IOperationFeedback, bool>(feedback =>
                            {
                                AppDomain.CurrentDomain.SetData("proxy", RemotingServices.IsObjectOutOfAppDomain(feedback));
                                Thread.Sleep(500);
                                AppDomain.CurrentDomain.SetData("shown", feedback is Control && ((Control)feedback).Visible);
                                return true;
                            })));
                    }
                    finally
                    {
                        window.Close();
                    }
                })); };
                Application.Run(window);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (!ui.Join(TimeSpan.FromMinutes(2))) throw new TimeoutException("the window running the operation not closed within 2 minutes");
        }
    }
}
