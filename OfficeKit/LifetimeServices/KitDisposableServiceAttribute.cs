using System;

namespace IxvoTia.OfficeKit.LifetimeServices
{
    /// <summary>
    /// Marks a service class whose instances are disposed by the one who requested them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class KitDisposableServiceAttribute : Attribute
    {
    }
}
