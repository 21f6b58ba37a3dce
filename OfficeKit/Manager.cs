namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// Base of the host's managers: they report their progress through InitializationMessage, which
    /// the splash screen shows.
    /// </summary>
    internal abstract class Manager
    {
        internal event SplashScreenBase.InitializationMessageHandler InitializationMessage;

        protected void OnInitMessage(string Message)
        {
            SplashScreenBase.InitializationMessageHandler handler = InitializationMessage;
            if (handler != null)
            {
                handler(this, new SplashScreenBase.InitializationMessageEventArgs(Message));
            }
        }
    }
}
