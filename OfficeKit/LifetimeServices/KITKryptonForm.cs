/*
 * Joins a Krypton-styled window to the remoting lifetime service. Lease setup, sponsor renewal,
 * guard registration and disposal are forwarded to KITLifetimeService, which is passed the form
 * itself. The form holds the list of lifetime guards that the service uses and exposes IsDisposed
 * through IDisposedState.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Remoting;

using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Lifetime;

using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.OfficeKit.LifetimeServices
{
	public class KITKryptonForm : KryptonForm, IKitLifetimeClient, ISponsor, IDisposedState
	{
		#region Constructor, Destructor

		#region public KITKryptonForm()
		public KITKryptonForm()
		{
			// If the application is not rendering with visual styles, they are enabled for the
			// whole process and set to cover both client and non-client areas.
			if (!Application.RenderWithVisualStyles)
			{
				Application.EnableVisualStyles();
				if (Application.VisualStyleState != System.Windows.Forms.VisualStyles.VisualStyleState.ClientAndNonClientAreasEnabled)
				{
					Application.VisualStyleState = System.Windows.Forms.VisualStyles.VisualStyleState.ClientAndNonClientAreasEnabled;
				}
			}
		}
		#endregion public KITKryptonForm()

		#region public override object InitializeLifetimeService()
		public override object 
		InitializeLifetimeService()
		{
			// The base lease is cast to ILease and passed to the service with this form; whatever
			// the service returns becomes the lifetime object.
			return LifetimeServices.KITLifetimeService.InitializeLifetimeService(this,
				base.InitializeLifetimeService() as ILease);
		}
		#endregion public override object InitializeLifetimeService()

		#endregion Constructor, Destructor

		#region private List<IKitSponsor> _LifetimeGuards;
		private List<IKitSponsor> _LifetimeGuards;
		#endregion private List<IKitSponsor> _LifetimeGuards;

		#region #  ##  IKitLifetimeClient Member ##  #

		#region  public void LiveWith(Object LifetimeGuard)
		public void 
		LiveWith(Object LifetimeGuard)
		{
			LifetimeServices.KITLifetimeService.LiveWith(this, LifetimeGuard);
		}
		#endregion  public void LiveWith(Object LifetimeGuard)

		#region  public void LiveWithout(Object LifetimeGuard)
		public void 
		LiveWithout(Object LifetimeGuard)
		{
			LifetimeServices.KITLifetimeService.LiveWithout(this, LifetimeGuard);
		}
		#endregion  public void LiveWithout(Object LifetimeGuard)

		#region TimeSpan ISponsor.Renewal(ILease lease)
		TimeSpan ISponsor.
		Renewal(ILease lease)
		{
			return KITLifetimeService.SponsorRenewal(this, lease);
		}
		#endregion TimeSpan ISponsor.Renewal(...)

		#region List<IKitSponsor> IKitLifetimeClient.LifetimeGuards { get; }
		List<IKitSponsor> 
		IKitLifetimeClient.LifetimeGuards
		{
			get 
			{
				// Created on first read, so callers of the interface never receive null.
				if (this._LifetimeGuards == null)
				{
					this._LifetimeGuards = new List<IKitSponsor>();
				}
				
				return this._LifetimeGuards;
			}
		}
		#endregion List<IKitSponsor> IKitLifetimeClient.LifetimeGuards { get; }

		#endregion #  ##  IKitLifetimeClient Member ##  #

		#region bool IDisposedState.IsDisposed { get; }
		bool 
		IDisposedState.IsDisposed
		{
			get
			{
				return this.IsDisposed;
			}
		}
		#endregion bool IDisposedState.IsDisposed { get; }

		#region protected override void Dispose(bool disposing)
		protected override void 
		Dispose(bool disposing)
		{
			// Only an explicit dispose unregisters the form from the lifetime service; with
			// disposing false, only the base dispose runs.
			if (disposing)
			{
				KITLifetimeService.Dispose(this);
			}
			
			base.Dispose(disposing);
		}
		#endregion protected override void Dispose(bool disposing)

		#region Destructor ~KITKryptonForm()
		~KITKryptonForm()
		{
			// Passes false, so KITLifetimeService.Dispose is skipped on the finalizer thread.
			Dispose(false);
		}
		#endregion Destructor ~...()

		#region [[ ##  designer generated code  ## ]]
		
		private void 
		InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// KITKryptonForm
			// 
			this.ResumeLayout(false);
		}
		#endregion [[ ##  designer generated code  ## ]]
	}
}
