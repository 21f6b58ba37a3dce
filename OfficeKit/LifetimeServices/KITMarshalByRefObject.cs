using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;

namespace IxvoTia.OfficeKit.LifetimeServices
{
    /// <summary>
    /// MarshalByRefObject whose lease is sponsored by itself through KITLifetimeService, so it stays
    /// reachable while it is used and while its guards live.
    /// </summary>
    public class KITMarshalByRefObject : MarshalByRefObject, IKitLifetimeClient
    {
        private List<IKitSponsor> _LifetimeGuards;

        public override object InitializeLifetimeService()
        {
            return KITLifetimeService.InitializeLifetimeService(this, base.InitializeLifetimeService() as ILease);
        }

        public void LiveWith(object LifetimeGuard)
        {
            KITLifetimeService.LiveWith(this, LifetimeGuard);
        }

        public void LiveWithout(object LifetimeGuard)
        {
            KITLifetimeService.LiveWithout(this, LifetimeGuard);
        }

        TimeSpan ISponsor.Renewal(ILease lease)
        {
            return KITLifetimeService.SponsorRenewal(this, lease);
        }

        List<IKitSponsor> IKitLifetimeClient.LifetimeGuards
        {
            get
            {
                if (_LifetimeGuards == null)
                {
                    _LifetimeGuards = new List<IKitSponsor>();
                }
                return _LifetimeGuards;
            }
        }

        bool IDisposedState.IsDisposed
        {
            get { return IsDisposedState; }
        }

        /// <summary>
        /// False for objects that cannot be disposed; KITDisposableMarshalByRefObject reports its state.
        /// </summary>
        internal virtual bool IsDisposedState
        {
            get { return false; }
        }
    }

    /// <summary>
    /// KITMarshalByRefObject with the dispose pattern; after Dispose the lease is no longer renewed.
    /// </summary>
    public class KITDisposableMarshalByRefObject : KITMarshalByRefObject, IDisposable
    {
        private bool _IsDisposed;

        public bool IsDisposed
        {
            get { return _IsDisposed; }
        }

        internal override bool IsDisposedState
        {
            get { return _IsDisposed; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_IsDisposed) return;
            _IsDisposed = true;
            if (disposing)
            {
                KITLifetimeService.Dispose(this);
            }
        }

        ~KITDisposableMarshalByRefObject()
        {
            Dispose(false);
        }
    }
}
