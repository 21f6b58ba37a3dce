using System.ComponentModel;

namespace IxvoTia.OfficeKit.Remoting.ErrorHandler
{
    /// <summary>
    /// Shows and reads the error text attached to a component.
    /// </summary>
    public interface IObjectErrorHandling
    {
        void SetError(IComponent ErrorOwner, string Error);

        string GetError(IComponent ErrorOwner);
    }
}
