/*
 * A late-binding property access that reads and writes the Text of a WinForms Control under the
 * shared BLSync reader/writer lock. Its owner control is either given directly or resolved through
 * a Provider from the chosen property name. With no Provider, Property is pinned to "Text". Once a
 * LateBinder is reachable, CreateEventAccess registers one companion ControlText_GUIEA named
 * "<Name>.ValueChanged" in both this access's Events and the binder's BindingEvents.
 * CreateEventsCollectionOnDemand rebuilds that Events list from the binder's events.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools.Design;
using IxvoTia.OfficeKit.Business.Validation;

namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects
{

	public sealed class ControlText_GUIPA : GUIPropertyAccess, IGUIPropertyAccess, IPropertyAccessValidation
    {

		/// <summary>
		/// Property is fixed to "Text" and the descriptor is cleared, so get and set go straight to
		/// Control.Text. If no binder is reachable yet, CreateEventAccess only sets the deferral
		/// flag.
		/// </summary>
		public ControlText_GUIPA(string Name, Control Owner)
            :base(Name,typeof(String))
        {
            _Property = "Text";
            _Owner = Owner;
            this.PD = null;
            CreateEventAccess();
        }


        /// <summary>
        /// This leaves Owner and the event access unset; the Owner and Property setters fill them
        /// later.
        /// </summary>
        public ControlText_GUIPA()
            : base(String.Empty, typeof(String))
        {
        }


        /// <summary>
        /// Erstellt eine Kopie des Property Access
        /// !ohne Verweis auf das Business Objekt
        /// !ohne Verweis auf den Binder
        /// </summary>
        private ControlText_GUIPA(ControlText_GUIPA Prototype)
            :base(Prototype.Name,Prototype.PropertyType)
        {
            // The copy shares the prototype's Owner control and keeps its Name and type. Its event
            // access is created anew rather than copied.
            _Property = "Text";
            _Owner = Prototype._Owner;
            this.PD = null;
            CreateEventAccess();
        }



        #region Für ContainerView

        [Editor("IxvoTia.Wo5.GUITools.Design.ComponentSelectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
        [Category("KIT.Data")]
		[Description("Component that acts as Source for the Exposed Event")]
        public override System.ComponentModel.Component Owner
        {
            get
            {
                return base.Owner;
            }
            set
            {
                // Owner is only replaced when a different object is given; assigning the same
                // reference again changes nothing.
                if (!Object.ReferenceEquals(_Owner, value))
                {
                    this._Owner = value;
                }
            }
        }

        /// <summary>
        /// Owner is written to designer code only when no Provider is set, since with a Provider
        /// the Owner is derived from it in the Provider and Property setters.
        /// </summary>
        private bool ShouldSerializeOwner()
        {
            return this.Provider == null;
        }


        private IGUIPropertyAccessProvider _Provider;
        [DefaultValue((string)null)]
        public IGUIPropertyAccessProvider Provider
        {
            get { return _Provider; }
            // Changing the Provider re-resolves Owner through the indexer for the current property
            // name and adds the ValueChanged event access. Equal values are ignored.
            set
            {
                if (!Object.Equals(_Provider, value))
                {
                    _Provider = value;
                    if (_Property != null && _Provider != null)
                    {
                        Owner = _Provider[_Property].InternalOwner;
                        this.CreateEventAccess();
                    }
                }
            }
        }


        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("Text")]
        [Editor("IxvoTia.Wo5.GUITools.Design.PropertyDescriptorEditor", typeof(System.Drawing.Design.UITypeEditor))]
        [Category("KIT.ExposedParts")]
		[Description("Property that gets exposed")]
        public override string Property
        {
            get
            {
                // With a Provider, the stored name is returned as is. Without one, the getter
                // forces and returns "Text", so any other stored value is replaced on first read.
                if (_Provider != null)
                {
                    return _Property;
                }
                else
                {
                    return _Property = "Text";
                }
            }
            set
            {
                // Setting a new name with a Provider present looks up that name's InternalOwner
                // and becomes its new Owner. For example, setting "Title" takes Owner from the
                // Provider's "Title" entry.
                if (!Object.Equals(_Property, value))
                {
                    _Property = value;
                    if (_Provider != null)
                    {
                        Owner = _Provider[_Property].InternalOwner;
                        this.CreateEventAccess();
                    }
                }
            }
        }

        #endregion

        protected override void CreateEventAccess()
        {
            // Event creation needs the binder. When none is reachable, the flag records that the
            // event list still has to be built, and nothing is added.
            LateBinder Binder = ((IOwnedByLateBinder)this).LateBinder;
            if (Binder == null)
            {
                this.createEventListOnLateBinderSet = true;
                return;
            }

            // For an access named "Customer", the key is "Customer.ValueChanged". If the binder
            // already holds an event under that key, no second one is created.
            string ex = Name + ".ValueChanged";
            if (!Binder.BindingEvents.Contains(ex))
            {
                GUIEventAccess cea = new ControlText_GUIEA(ex, this, _Owner);
                ((IOwnedByLateBinder)cea).LateBinder = Binder;
                // The same event access goes into both this access's Events and the binder's
                // BindingEvents.
                this.Events.Add(cea);
                Binder.BindingEvents.Add(cea);
            }
        }

        protected override bool CreateEventsCollectionOnDemand()
        {
            LateBinder Binder = ((IOwnedByLateBinder)this).LateBinder;
            // A missing binder throws here instead of yielding an empty event list.
            if (Binder == null) throw new NullReferenceException("LateBinder not set on GUIPropertyAccess!");

            _Events = new GUIEventAccessCollection(Binder);

            Boolean r = false;
            // Only binder events whose ParentPropertyAccess is this instance are collected. The
            // result is true if at least one of them is a ValueChanged event.
            foreach (IEventAccess iea in Binder.BindingEvents)
            {
                if (iea.ParentPropertyAccess == this)
                {
                    Events.Add(iea);
                    if (((GUIEventAccess)iea).EventIsValueChanged) r = true;
                }
            }
            return r;
        }

        #region Access Control

        public override object get()
        {
            object RetVal =null;
            // The read waits on BLSync with a timeout of 60000 ms.
            BLSync.AcquireReaderLock(60000);
            try
            {
                RetVal = ((Control)_Owner).Text;
            }
            finally
            {
                if (BLSync.IsWriterLockHeld) BLSync.ReleaseWriterLock(); else BLSync.ReleaseReaderLock();
            }
            return RetVal;
        }

        public override void set(object value)
        {
            // If this thread already holds a reader lock, it upgrades instead of acquiring a
            // writer lock, which with a ReaderWriterLock would wait on the thread's own reader
            // lock. The cookie then restores the reader lock in the finally block.
            if (BLSync.IsReaderLockHeld)
            {
                System.Threading.LockCookie Cookie = BLSync.UpgradeToWriterLock(60000);
                try
                {
                    ((Control)_Owner).Text = (String)value;
                }
                finally
                {
                    BLSync.DowngradeFromWriterLock(ref Cookie);
                }
            }
            else
            {
                // If no reader lock is held, a plain writer lock with a timeout of 60000 ms guards
                // the assignment, and it is always released afterwards.
                BLSync.AcquireWriterLock(60000);
                try
                {
                    ((Control)_Owner).Text = (String)value;
                }
                finally
                {
                    BLSync.ReleaseWriterLock();
                }
            }
        }

        #endregion


		public override PropertyAccess CreateCopy()
		{
			// Both CreateCopy overloads use the private copy constructor, so copies behave the
			// same through either interface.
			return new ControlText_GUIPA(this);
		}
        
        /// <summary>
        /// Control.Text is always readable and writable, so both access flags are constant.
        /// </summary>
        public override bool hasReadAccess
        {
            get { return true; }
        }

        public override bool hasWriteAccess
        {
            get { return true; }
        }

        #region IPropertyAccessGUI Member

        IGUIPropertyAccess IGUIPropertyAccess.CreateCopy()
        {
			return new ControlText_GUIPA(this);
        }


        #endregion

        #region IPropertyGetSetValidation Member

        bool IPropertyAccessValidation.isValid(ValidationResultCollection Results)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        /// <summary>
		/// Erstellt eine globale Verknüpfung vom ContainerView auf eine bestimmte
		/// AppView.
		/// Name und PropertyAccess sind z.B. "UniqueAppViewName.Text" "AppViewProperty"
		/// IContainerViewRoot muss von dem AppView unterstützt werden und das AppView
		/// muss der haupt AppView sein, aber nicht als einziges.
        /// Dies bedeutet aber auch, dass ContainerView.Text bereits auf Meldungen und
        ///	AppView.PropertyAccess reagieren muss
		/// </summary>
		/// <remarks>
		/// weil dieses GUIPA selber die ValueChanged Methode des Zielobjektes definiert
		/// und keine von einem ContainerViewBindingsFieldSupplyManager verwendet wird,
		/// müssen selbst folgende Operationen ausgeführt werden.
		/// </remarks>
		internal ControlText_GUIPA(String Name, String Property, IGUIPropertyAccessProvider iGUIPropertyAccessProvider)
			:base(Name, typeof(String))
		{
            // Property is assigned before Provider so the Provider setter finds the name and
            // resolves Owner and the event access in one step.
            this.Property = Property;
            this.Provider = iGUIPropertyAccessProvider;
		}
	}
}
