using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;

using IxvoTia.OfficeKit.LifetimeServices;

namespace IxvoTia.OfficeKit.LifetimeServices
{
    /// <summary>
    /// KITForm ist abgeleitet von System.Windows.Forms.Form und implementiert zusätzlich die Remoting-Lifetimefähigkeit
    /// </summary>
    public class KITForm : System.Windows.Forms.Form, IKitLifetimeClient
    {
        #region Variablen

        /// <summary>
        /// Created lazily by the LifetimeGuards getter, so it stays null until a sponsor is first
        /// registered.
        /// </summary>
        private List<IKitSponsor> _LifetimeGuards;

        #endregion Variablen

        #region Remoting Lifetime

        /// <summary>
        /// Über InitializeLifetimeService wird die Zeit festgelegt, die ein Objekt nach der Erstellung am Leben gehalten wird
        /// Wenn das Sponsoring-Vertrag gewählt wird, dann ist die Lebenszeit durch den Sponsor definiert (nutzt Ping Mechanismen)
        /// </summary>
        /// <returns>Spezifikation der Verweil-Zeit des Objekts im RAM</returns>
        /// <remarks>hier wird der .NET Lifetime-Service autorisiert - hier sind Initialzeit und Auffrischung zu definieren</remarks>
        public override object InitializeLifetimeService()
        {
            // The base lease is handed to KITLifetimeService so it can set initial time and
            // renewal; the returned object, not the base lease directly, becomes this form's
            // lease.
            return KITLifetimeService.InitializeLifetimeService(this, base.InitializeLifetimeService() as ILease);
        }

        /// <summary>
        /// Binde an ein Objekt unter Erstellung eines Sponsors
        /// </summary>
        /// <param name="LifetimeGuard">Definition des Object-Typs, an den dieses Objekt gebunden werden soll</param>
        /// <remarks>Eine Instanz kann an eine oder mehrere andere Instanzen gebunden sein</remarks>
        public void LiveWith(object LifetimeGuard)
        {
            KITLifetimeService.LiveWith(this, LifetimeGuard);
        }

        /// <summary>
        /// löst die Bindung an ein Objekt, wenn "Lifetime Wächter" entfernt wurde
        /// </summary>
        /// <param name="LifetimeGuard">Lifetime Wächter, d.h. zur bindende Instanz</param>
        public void LiveWithout(object LifetimeGuard)
        {
            KITLifetimeService.LiveWithout(this, LifetimeGuard);
        }

        /// <summary>
        /// Bei abgelaufenem Vertrag trägt "Renewal" einen Zeitpunkt für einen potenziellen Ungültigkeit des Lifetimevertrages ein. 
        /// </summary>
        /// <param name="lease">Sponsoring Leasing</param>
        /// <returns>Zeitpunkt der Erkennung der Klasse deren Lifetimevertrag abgelaufen bzw. gelöscht wurde inkl. Nutzung der zeitl. Definition</returns>
        TimeSpan ISponsor.Renewal(ILease lease)
        {
            // Called by the remoting infrastructure when the lease runs out; the returned span
            // decides how long the form stays reachable for remote callers.
            return KITLifetimeService.SponsorRenewal(this, lease);
        }

        
        /// <summary>
        /// LifetimeGuards repräsentiert sämtliche Lifetimefähige Instanzen
        /// </summary>
        List<IKitSponsor> IKitLifetimeClient.LifetimeGuards
        {
            get
            {
                // Lazy creation means callers through IKitLifetimeClient never see null, even on a
                // form that was never bound with LiveWith.
                if (_LifetimeGuards == null)
                {
                    _LifetimeGuards = new List<IKitSponsor>();
                }

                return _LifetimeGuards;
            }
        }

        #endregion Remoting Lifetime

        /// <summary>
        /// Gibt an, ob die Instanz bereits freigegeben wurde
        /// </summary>
        bool IDisposedState.IsDisposed
        {
            get
            {
                return this.IsDisposed;
            }
        }

        /// <summary>
        /// Freigabe sämtlicher für das Lifetimemangement angelegter Bindungen an Sponsor-Objekte
        /// </summary>
        /// <param name="disposing">
        /// Wenn true, dann wird vom Dispose-Aufruf aus dem Benutzer-Code aufgerufen, so wird sowohl die aktuelle Instanz als auch
        /// die verknüpfte Instanz (in diesem Fall verweisende) disposed. 
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Sponsor bindings are released only on an explicit Dispose; on the finalizer path
                // other managed objects may already be collected, so they are not touched.
                KITLifetimeService.Dispose(this);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~KITForm()
        {
            // Passes false so only base cleanup runs and KITLifetimeService is not called from the
            // finalizer thread.
            Dispose(false);
        }
        
    }
}
