namespace IxvoTia.OfficeKit.Remoting.Helpers
{
    /// <summary>
    /// Identifies one queued (BeginInvoke) call: the call only does its work while its ticket is still
    /// the current one, so a later request supersedes earlier ones.
    /// </summary>
    public sealed class InvokeTicket
    {
    }
}
