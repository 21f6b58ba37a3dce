using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace IxvoTia.OfficeKit.LifetimeServices
{
    /// <summary>
    /// The lease handling shared by all lifetime clients (KITForm, KITKryptonForm, KITMarshalByRefObject ...).
    /// A client sponsors its own lease: it is renewed as long as the client is not disposed and, when
    /// guards were bound with LiveWith, as long as one of them is still alive.
    /// </summary>
    public static class KITLifetimeService
    {
        /// <summary>Initial lease time of a remoted lifetime client.</summary>
        public static readonly TimeSpan InitialLeaseTime = TimeSpan.FromMinutes(5);
        /// <summary>Renewal granted on each call and on each sponsor request.</summary>
        public static readonly TimeSpan RenewalTime = TimeSpan.FromMinutes(2);

        public static object InitializeLifetimeService(IKitLifetimeClient Client, ILease Lease)
        {
            if (Lease != null && Lease.CurrentState == LeaseState.Initial)
            {
                Lease.InitialLeaseTime = InitialLeaseTime;
                Lease.RenewOnCallTime = RenewalTime;
                Lease.SponsorshipTimeout = TimeSpan.FromMinutes(1);
                Lease.Register(Client);
            }
            return Lease;
        }

        public static void LiveWith(IKitLifetimeClient Client, object LifetimeGuard)
        {
            if (Client == null || LifetimeGuard == null) return;
            List<IKitSponsor> guards = Client.LifetimeGuards;
            lock (guards)
            {
                foreach (IKitSponsor sponsor in guards)
                {
                    if (object.ReferenceEquals(sponsor.LifetimeGuard, LifetimeGuard)) return;
                }
                guards.Add(new KitSponsor(LifetimeGuard));
            }
        }

        public static void LiveWithout(IKitLifetimeClient Client, object LifetimeGuard)
        {
            if (Client == null) return;
            List<IKitSponsor> guards = Client.LifetimeGuards;
            lock (guards)
            {
                guards.RemoveAll(delegate (IKitSponsor sponsor) { return object.ReferenceEquals(sponsor.LifetimeGuard, LifetimeGuard); });
            }
        }

        public static TimeSpan SponsorRenewal(IKitLifetimeClient Client, ILease Lease)
        {
            if (Client == null || Client.IsDisposed) return TimeSpan.Zero;
            List<IKitSponsor> guards = Client.LifetimeGuards;
            lock (guards)
            {
                if (guards.Count > 0)
                {
                    // Dead guards are dropped; when the last one is gone, the client is let go.
                    guards.RemoveAll(delegate (IKitSponsor sponsor) { return !sponsor.IsGuardAlive; });
                    if (guards.Count == 0) return TimeSpan.Zero;
                }
            }
            return RenewalTime;
        }

        public static void Dispose(IKitLifetimeClient Client)
        {
            if (Client == null) return;
            List<IKitSponsor> guards = Client.LifetimeGuards;
            lock (guards)
            {
                guards.Clear();
            }
            try
            {
                MarshalByRefObject mbr = Client as MarshalByRefObject;
                if (mbr != null)
                {
                    ILease lease = RemotingServices.GetLifetimeService(mbr) as ILease;
                    if (lease != null) lease.Unregister(Client);
                    // a disposed client (a closed window with its data) is let go, not held by its lease for minutes
                    RemotingServices.Disconnect(mbr);
                }
            }
            catch (RemotingException) { }
            catch (InvalidOperationException) { }
        }

        /// <summary>
        /// Holds one guard. A guard counts as alive while it is not disposed and, if it is a remote
        /// object, while it still answers.
        /// </summary>
        [Serializable]
        private sealed class KitSponsor : IKitSponsor
        {
            private readonly object _LifetimeGuard;

            internal KitSponsor(object LifetimeGuard)
            {
                _LifetimeGuard = LifetimeGuard;
            }

            public object LifetimeGuard
            {
                get { return _LifetimeGuard; }
            }

            public bool IsGuardAlive
            {
                get
                {
                    try
                    {
                        IDisposedState state = _LifetimeGuard as IDisposedState;
                        if (state != null) return !state.IsDisposed;
                        System.Windows.Forms.Control control = _LifetimeGuard as System.Windows.Forms.Control;
                        if (control != null) return !control.IsDisposed;
                        if (RemotingServices.IsTransparentProxy(_LifetimeGuard))
                        {
                            // Any call reaches the guard or fails when it is gone.
                            _LifetimeGuard.GetHashCode();
                        }
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }

            public TimeSpan Renewal(ILease lease)
            {
                return IsGuardAlive ? KITLifetimeService.RenewalTime : TimeSpan.Zero;
            }
        }
    }
}
