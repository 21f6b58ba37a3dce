using System.Windows.Forms;

namespace IxvoTia.OfficeKit.GUIBase
{
	/// <summary>
	/// Relays the window events of a single IWindowParameters owner to local subscribers. Each
	/// public event keeps its own local handler list (the _-prefixed events). The proxy puts at
	/// most one of its own On* callbacks on the owner's matching event and takes it off again when
	/// the last local handler leaves. When an owner event fires, the matching On* method re-raises
	/// it to the local handlers with the proxy as sender. Owner must be non-null before any public
	/// event is touched, because every add and remove calls into it.
	/// </summary>
	public class WindowsParameterCallBackProxy : OfficeKit.LifetimeServices.KITMarshalByRefObject, IWindowParametersCallback
    {
        /// <summary>
        /// The event source that every add and remove accessor subscribes to or unsubscribes from.
        /// It is set once in the constructor.
        /// </summary>
        internal protected IWindowParameters Owner;

        public WindowsParameterCallBackProxy(IWindowParameters Owner)
            : this(Owner, true)
        { }

        /// <summary>
        /// The one-argument constructor passes true here, so LiveWith(Owner) runs unless a caller
        /// opts out.
        /// </summary>
        public WindowsParameterCallBackProxy(IWindowParameters Owner, bool LiveWithOwner)
        {
            this.Owner = Owner;
            if (LiveWithOwner) 
                this.LiveWith(Owner);
        }

        /// <summary>
        /// Raised through the owner subscription. The incoming sender is ignored, and local
        /// handlers see this proxy as sender while the window argument is passed through unchanged.
        /// </summary>
        internal protected virtual void OnAfterShown(IWindowParametersCallback sender, IWindowParameters window)
        {
            this._AfterShown(this, window);
        }
        internal protected virtual void OnBeforeClosing(IWindowParametersCallback sender, IWindowParameters window)
        {
            this._BeforeClosing(this, window);
        }
        internal protected virtual void OnVisibleChange(IWindowParametersCallback sender, IWindowParameters window)
        {
            this._VisibleChange(this, window);
        }
        internal protected virtual void OnLocationChange(IWindowParametersCallback sender, IWindowParameters window)
        {
            this._LocationChange(this, window);
        }
        internal protected virtual void OnSizeChange(IWindowParametersCallback sender, IWindowParameters window)
        {
            this._SizeChange(this, window);
        }
        internal protected virtual void OnMaximizingView(IWindowParametersCallback sender, IWindowParameters window)
        {
            this._MaximizingView(this, window);
        }
        internal protected virtual void OnMinimizingView(IWindowParametersCallback sender, IWindowParameters window)
        {
            this._MinimizingView(this, window);
        }
        internal protected virtual void OnNormalizingView(IWindowParametersCallback sender, IWindowParameters window)
        {
            this._NormalizingView(this, window);
        }

        /// <summary>
        /// These private-facing lists hold the local handlers. The public events below only manage
        /// them and the owner subscription, and the On* methods invoke them.
        /// </summary>
        internal protected event MainWindowCallback _AfterShown;
        internal protected event MainWindowCallback _BeforeClosing;
        internal protected event MainWindowCallback _VisibleChange;
        internal protected event MainWindowCallback _LocationChange;
        internal protected event MainWindowCallback _SizeChange;
        internal protected event MainWindowCallback _MaximizingView;
        internal protected event MainWindowCallback _MinimizingView;
        internal protected event MainWindowCallback _NormalizingView;

        #region IWindowParametersCallback Members

        public event MainWindowCallback AfterShown
        {
            add
            {
                //ensure only one function is registered + localremotesubscription
                Owner.AfterShown -= new MainWindowCallback(this.OnAfterShown);
                // Removing before adding keeps one copy per delegate. For example, adding handler
                // h twice leaves _AfterShown holding h once, not twice.
                _AfterShown -= value;
                _AfterShown += value;
                // The On* callback was removed just above, so re-adding it leaves one proxy
                // subscription on the owner no matter how many local handlers exist.
                Owner.AfterShown += new MainWindowCallback(this.OnAfterShown);
            }
            remove
            {
                try
                {
                    // Delegate subtraction yields null when value was the only handler left (or
                    // the list was already empty). Example: with handlers h1 and h2, removing h1
                    // leaves h2 and the owner subscription stays, while removing h2 afterwards
                    // yields null and the proxy unsubscribes.
                    if ((_AfterShown - value) == null)
                    Owner.AfterShown -= new MainWindowCallback(this.OnAfterShown);
                }
                catch (System.Runtime.Remoting.RemotingException)
                { /* proceed */

                }
                finally
                {
                    // The owner subscription is dropped only when the last local handler is
                    // removed.
                    _AfterShown -= value;
                }
            }
        }

        /// <summary>
        /// Same pattern as AfterShown: a deduplicated local list and one owner subscription,
        /// dropped when the last local handler goes.
        /// </summary>
        public event MainWindowCallback BeforeClosing
        {
            add
            {
                //ensure only one function is registered + localremotesubscription
                Owner.BeforeClosing -= new MainWindowCallback(this.OnBeforeClosing);
                _BeforeClosing -= value;
                _BeforeClosing += value;
                Owner.BeforeClosing += new MainWindowCallback(this.OnBeforeClosing);
            }
            remove
            {
                try
                {
                    if ((_BeforeClosing - value) == null)
                    Owner.BeforeClosing -= new MainWindowCallback(this.OnBeforeClosing);
                }
                catch (System.Runtime.Remoting.RemotingException)
                { /* proceed */ }
                finally
                {
                    // Runs even when the owner call throws a RemotingException, so the local
                    // handler is still removed when the owner cannot be reached.
                    _BeforeClosing -= value;
                }
            }
        }

        /// <summary>
        /// Same add pattern as AfterShown, but its remove has no RemotingException handling.
        /// </summary>
        public event MainWindowCallback VisibleChange
        {
            add
            {
                //ensure only one function is registered + localremotesubscription
                Owner.VisibleChange -= new MainWindowCallback(this.OnVisibleChange);
                _VisibleChange -= value;
                _VisibleChange += value;
                Owner.VisibleChange += new MainWindowCallback(this.OnVisibleChange);
            }
            remove
            {
                // An exception from the owner call here propagates out of remove before the next
                // line runs, so the local handler stays registered in that case.
                if ((_VisibleChange - value) == null)
                Owner.VisibleChange -= new MainWindowCallback(this.OnVisibleChange);
                _VisibleChange -= value;
            }
        }

        /// <summary>
        /// Same pattern as VisibleChange: a deduplicated local list, one owner subscription, and no
        /// exception handling on remove.
        /// </summary>
        public event MainWindowCallback LocationChange
        {
            add
            {
                //ensure only one function is registered + localremotesubscription
                Owner.LocationChange -= new MainWindowCallback(this.OnLocationChange);
                _LocationChange -= value;
                _LocationChange += value;
                Owner.LocationChange += new MainWindowCallback(this.OnLocationChange);
            }
            remove
            {
                if ((_LocationChange - value) == null)
                Owner.LocationChange -= new MainWindowCallback(this.OnLocationChange);
                _LocationChange -= value;
            }
        }

        /// <summary>
        /// Same pattern as VisibleChange, and the owner unsubscription on remove is likewise
        /// unguarded.
        /// </summary>
        public event MainWindowCallback SizeChange
        {
            add
            {
                //ensure only one function is registered + localremotesubscription
                Owner.SizeChange -= new MainWindowCallback(this.OnSizeChange);
                _SizeChange -= value;
                _SizeChange += value;
                Owner.SizeChange += new MainWindowCallback(this.OnSizeChange);
            }
            remove
            {
                if ((_SizeChange - value) == null)
                Owner.SizeChange -= new MainWindowCallback(this.OnSizeChange);
                _SizeChange -= value;
            }
        }

        /// <summary>
        /// Same pattern as AfterShown, with a RemotingException from the owner ignored so the local
        /// removal always completes.
        /// </summary>
        public event MainWindowCallback MaximizingView
        {
            add
            {
                //ensure only one function is registered + localremotesubscription
                Owner.MaximizingView -= new MainWindowCallback(this.OnMaximizingView);
                _MaximizingView -= value;
                _MaximizingView += value;
                Owner.MaximizingView += new MainWindowCallback(this.OnMaximizingView);
            }
            remove
            {
                try
                {
                    if ((_MaximizingView - value) == null)
                    Owner.MaximizingView -= new MainWindowCallback(this.OnMaximizingView);
                }
                catch (System.Runtime.Remoting.RemotingException)
                { /* proceed */ }
                finally
                {
                    _MaximizingView -= value;
                }
            }
        }

        /// <summary>
        /// Same guarded pattern as MaximizingView: one owner subscription, and local removal in
        /// finally.
        /// </summary>
        public event MainWindowCallback MinimizingView
        {
            add
            {
                //ensure only one function is registered + localremotesubscription
                Owner.MinimizingView -= new MainWindowCallback(this.OnMinimizingView);
                _MinimizingView -= value;
                _MinimizingView += value;
                Owner.MinimizingView += new MainWindowCallback(this.OnMinimizingView);
            }
            remove
            {
                try
                {
                    if ((_MinimizingView - value) == null)
                    Owner.MinimizingView -= new MainWindowCallback(this.OnMinimizingView);
                }
                catch (System.Runtime.Remoting.RemotingException)
                { /* proceed */ }
                finally
                {
                    _MinimizingView -= value;
                }
            }
        }

        /// <summary>
        /// Same guarded pattern as MaximizingView. The owner subscription goes away only with the
        /// last local NormalizingView handler.
        /// </summary>
        public event MainWindowCallback NormalizingView
        {
            add
            {
                //ensure only one function is registered + localremotesubscription
                Owner.NormalizingView -= new MainWindowCallback(this.OnNormalizingView);
                _NormalizingView -= value;
                _NormalizingView += value;
                Owner.NormalizingView += new MainWindowCallback(this.OnNormalizingView);
            }
            remove
            {
                try
                {
                    if ((_NormalizingView - value) == null)
                    Owner.NormalizingView -= new MainWindowCallback(this.OnNormalizingView);
                }
                catch (System.Runtime.Remoting.RemotingException)
                { /* proceed */ }
                finally
                {
                    // Always executed, so a NormalizingView handler never outlives its removal
                    // even when the owner is unreachable.
                    _NormalizingView -= value;
                }
            }
        }

        #endregion
    }
}
