/*
 * Exposes one event of a chosen component: either the value-changed notification of a property
 * reached through a parent property accessor, or a named event found on the component or on an
 * extender provider. Setting Owner, Event, Provider or the parent accessor funnels into
 * RefreshEventSource, which finds the matching descriptor and passes it to the inherited
 * ChangeEvent, or disconnects the current Connector when there is no owner or no event. A
 * value-changed hookup asked for before the parent accessor is known is held back until that
 * accessor is assigned. Name follows an automatic "Provider.ValueChanged" name unless it is set
 * explicitly.
 */
using System.Linq;
using System.ComponentModel.Design;
using System.ComponentModel;

using IxvoTia.Wo5.GUITools.Design;
using System.Diagnostics;
using System.Drawing.Design;
using IxvoTia.Wo5.GUITools;
using static IxvoTia.Wo5.GUITools.EventExtenderProviderDesignerFilterService;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;


namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects
{
	public class GUIEventAccess :EventAccess,IGUIEventAccess,IOwnedByLateBinder
	{
		#region Konstruktion

        protected GUIEventAccess(string Name, EventAccessCategory Category, MemberDescriptor MD, object Owner) : base(Name, Category, MD, Owner)
		{}

		/// <summary>
		/// A property descriptor selects value-changed mode; any other member selects its own event
		/// by name. Owner is written to the field rather than the property, so no hookup happens
		/// here; it happens on a later Owner, Event or Provider change.
		/// </summary>
		public GUIEventAccess(string Name, EventAccessCategory Category, MemberDescriptor MD, IGUIPropertyAccess EventProvider,System.ComponentModel.Component Owner)
			: base(string.Empty,Category, MD, Owner)
		{
			if (MD is PropertyDescriptor)
				_Event = VALUECHANGED;
			else
			{
				_Event = MD.Name;
				_EventIsValueChanged = false;
			}

			ParentPropertyAccess = EventProvider;
			_Owner = Owner;
		}
        public GUIEventAccess() : base() { }
		#endregion

        /// <summary>
        /// Set when a value-changed hookup was asked for before a parent accessor existed; the
        /// ParentPropertyAccess setter consumes it.
        /// </summary>
        private bool CreateEventsOnParentPropertyAccess = false;
        internal const string VALUECHANGED = "ValueChanged";

        protected System.ComponentModel.Component _Owner = null;

        public override IPropertyAccess ParentPropertyAccess
        {
            get
            {
                return base.ParentPropertyAccess;
            }
            set
            {
                base.ParentPropertyAccess = value;
                // Runs the held-back hookup against the current owner and clears the request.
                if (value != null && CreateEventsOnParentPropertyAccess)
                {
                    CreateEventsOnParentPropertyAccess = false;
                    this.RefreshEventSource(_Owner, _Owner);
                }
            }
        }

        /// <summary>
        /// Copies fields directly instead of going through their properties, so the copy gets no
        /// event hookup of its own; CreateCopy builds copies with this constructor.
        /// </summary>
        protected GUIEventAccess(GUIEventAccess Prototype)
            : base(Prototype)
        {
            this.ParentPropertyAccess = Prototype.ParentPropertyAccess;
            this._Event = Prototype._Event;
            this._EventIsValueChanged = Prototype._EventIsValueChanged;
            _Owner = Prototype._Owner;
            _Name = Prototype._Name;
            _Provider = Prototype._Provider;
        }

        

        [Editor("IxvoTia.Wo5.GUITools.Design.ComponentSelectionEditor", typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(null), Category("KIT.Data")]
        [Description("Component that acts as Source for the Exposed Event")]
        public System.ComponentModel.Component Owner
        {
            get
            {
                return _Owner;
            }
            set
            {
                // Assigning the same component again is ignored, so no second hookup happens; each
                // branch refreshes with the old and new owner before storing the new one.
                if (!object.ReferenceEquals(_Owner, value))
                {
                    System.ComponentModel.Component oldOwner = _Owner;
                    // Refreshes whenever the component is replaced, so the hookup follows the new
                    // component.
                    if( (_Owner == null) ||  (value == null) )
                    {
                        RefreshEventSource(oldOwner, value);
                        _Owner = value;
                        return;
                    }
                    if(_Owner.GetType() != value.GetType())
                    {

                        RefreshEventSource(oldOwner, value);
                        _Owner = value;
                        return;
                    }
                    RefreshEventSource(oldOwner, value);
                    _Owner = value;

                }
            }

        }
        [Editor("IxvoTia.Wo5.GUITools.Design.ComponentSelectionEditor", typeof(UITypeEditor))]
        [Category("KIT.Data")]
        [Description("PropertyAccessObject that acts as Provider for the Exposed Event")]
        public string EventProvider
        {
            get
            {
                if (ParentPropertyAccess == null)
                    return string.Empty;
                return ParentPropertyAccess.Name;
            }
            
        }
		#region IGUIEventAccess Members
        private void RefreshEventSource(System.ComponentModel.Component oldOwner, System.ComponentModel.Component newOwner)
        {
            // A missing owner or an empty Event name falls through to disconnecting the current
            // Connector from the old owner.
            if ((newOwner != null) && !string.IsNullOrEmpty(Event))
            {
                if (_EventIsValueChanged)
                {
                    // Without a parent accessor the property name is unknown, so the hookup is
                    // only flagged for later.
                    if (ParentPropertyAccess == null)
                    {
                        CreateEventsOnParentPropertyAccess = true;
                    }
                    else
                    {
                        // The parent accessor must be a GUIPropertyAccess, since the cast throws
                        // otherwise; its Property name is looked up on the new owner's type.
                        PropertyDescriptor pd = OKTypeDescriptor.GetProperty(newOwner.GetType(), ((GUIPropertyAccess)(object)ParentPropertyAccess).Property);
                        ChangeEvent(newOwner, pd);
                    }
                }
                else //Not ValueChanged
                {
                    if (Provider == null)
                    {
                        // Without an explicit Provider, the event is looked up by name on the
                        // owner's type.
                        EventDescriptor ed = OKTypeDescriptor.GetEvent(newOwner.GetType(), Event);
                        if (ed != null)
                        {
                            // Extender events live on the extender provider, so its add and remove
                            // delegates are used; the provider is stored in the field, not the
                            // Provider property, whose setter would start another refresh.
                            if (ed is IExtenderEventDescriptor)
                            {
                                IExtenderEventProvider iep = ((IExtenderEventDescriptor)ed).Owner;
                                ChangeEvent(iep.GetAddDelegate(Event), iep.GetRemoveDelegate(Event), newOwner);
                                _Provider = iep as Component;
                            }
                            else
                            {
                                ChangeEvent(newOwner, ed);
                            }
                        }
                        else//EventDescriptor==null
                        {
                            // An event name not found on the owner hooks nothing; with a debugger
                            // attached, execution stops here.
                            if (Debugger.IsAttached)
                                Debugger.Break();
                        }
                    }
                    else//Provider!=null
                    {
                        // An explicit Provider must implement IExtenderEventProvider, or the cast
                        // throws.
                        IExtenderEventProvider iep = (IExtenderEventProvider)Provider;
                        ChangeEvent(iep.GetAddDelegate(Event), iep.GetRemoveDelegate(Event), newOwner);
                    }
                }
            }
            else
            {
                if (Connector != null)
                {
                    Connector.Disconnect(oldOwner);
                    Connector = null;
                }
            }
        }
        private Component _Provider = null;
        [DefaultValue(null)]
        public Component Provider
        {
            get
            {
                return _Provider;
            }
            set
            {
                // Changing the provider re-hooks the current owner through the new provider.
                if (_Provider != value)
                {
                    _Provider = value;
                    RefreshEventSource(_Owner, _Owner);
                }
            }
        }
		private string _Name = null;
        [Description("Name exposed to Binding Mapper and BusinessLogic")]
        [Category("KIT.Binding")]
		public override string Name
		{
			get
			{
				// An empty _Name means the name follows the auto name, which is synced into
				// base.Name. Example: provider "Customer" gives "Customer.ValueChanged". The
				// auto name is not cached in _Name.
				if (string.IsNullOrEmpty(_Name))
				{
					string autoName = GetAutoName();
					if (base.Name != autoName)
						base.Name = autoName;
					return autoName;
				}
				else
					return base.Name;
			}
			set
			{
				// A name equal to the automatic name is stored as empty, so it keeps following the
				// automatic name. Example: with provider "Customer", setting
				// "Customer.ValueChanged" follows later provider renames, while "OnSave" stays
				// fixed; null or empty also falls back to the automatic name.
				if (value == GetAutoName())
				{
					_Name = string.Empty;
					base.Name = value;
				}
				else
				{
					if(string.IsNullOrEmpty(value))
						base.Name = GetAutoName();
					else
						base.Name = value;
					_Name = value;
				}
			}
		}
		protected string GetAutoName()
		{
		    
            // Only value-changed mode has an automatic name; with no parent accessor it is
            // ".ValueChanged", and for named events it is empty.
            if (_EventIsValueChanged)
                return  this.EventProvider + ".ValueChanged";
            return string.Empty;
		}

        protected bool _EventIsValueChanged = true;
        public bool EventIsValueChanged
        {
            get
            {
                return _EventIsValueChanged;
            }
        }

		protected string _Event = VALUECHANGED;

		[RefreshProperties(RefreshProperties.All)]
		[Editor("IxvoTia.Wo5.GUITools.Design.EventDescriptorEditor", typeof(UITypeEditor))]
		[DefaultValue(VALUECHANGED), Category("KIT.ExposedParts"), Description("Event that gets exposed")]
		public virtual string Event
		{
			get
			{
				return _Event;
			}
			set
			{
				// The mode flag is updated before refreshing because RefreshEventSource branches
				// on it; the match with "ValueChanged" is exact and case-sensitive.
				if(_Event != value)
				{
					_Event = value;
                    _EventIsValueChanged = (_Event == VALUECHANGED);
					RefreshEventSource(_Owner, _Owner);
				}
			}
		}
        #endregion
        
        #region IGUIEventAccess Members

        public IGUIEventAccess CreateCopy()
        {
            return new GUIEventAccess(this);
        }

        #endregion

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        LateBinder IOwnedByLateBinder.LateBinder
        {
            get { return _LateBinder; }
            set
            {
                // A pending binding-event refresh runs once, and only when the new binder is
                // sited; otherwise the request stays pending.
                if (!object.ReferenceEquals(_LateBinder, value))
                {
                    _LateBinder = value;
                    if (_LateBinder != null && _LateBinder.Site != null && LateBinder_RefreshBindingEventsRequired)
                    {
                        _LateBinder.RefreshBindingEvents();
                        LateBinder_RefreshBindingEventsRequired = false;
                    }
                }
            }
        }
        private bool LateBinder_RefreshBindingEventsRequired = false;
        private LateBinder _LateBinder = null;
        
	}
}
