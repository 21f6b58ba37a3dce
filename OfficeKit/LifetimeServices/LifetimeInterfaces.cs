using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;

namespace IxvoTia.OfficeKit.LifetimeServices
{
    /// <summary>
    /// An object whose remoting lifetime can be bound to one or more other objects (its guards).
    /// </summary>
    public interface IKitLifetimeHandling
    {
        void LiveWith(object LifetimeGuard);

        void LiveWithout(object LifetimeGuard);
    }

    /// <summary>
    /// Tells whether an instance has been released already.
    /// </summary>
    public interface IDisposedState
    {
        bool IsDisposed { get; }
    }

    /// <summary>
    /// A lifetime-handled object that sponsors its own lease and keeps the list of its guards.
    /// </summary>
    public interface IKitLifetimeClient : IKitLifetimeHandling, ISponsor, IDisposedState
    {
        List<IKitSponsor> LifetimeGuards { get; }
    }

    /// <summary>
    /// One binding between a client and a guard; the client stays alive while the guard does.
    /// </summary>
    public interface IKitSponsor : ISponsor
    {
        object LifetimeGuard { get; }

        bool IsGuardAlive { get; }
    }
}
