/*
 * Exposes one property of a designer component, given by Owner and a property name, as a
 * late-bound property access. Setting Owner or Property looks up the PropertyDescriptor through
 * OKTypeDescriptor and derives PropertyType from it. When the descriptor supports change events, a
 * "<Name>.ValueChanged" event is registered both in this instance's Events and in the LateBinder's
 * BindingEvents. Registering events needs the LateBinder, so when none is set a flag defers that
 * work until the LateBinder setter runs. Values are read and written under BLSync reader and
 * writer locks, and Events is built on first use from those binding events whose parent is this
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Business.Validation;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using IxvoTia.Wo5.GUITools.Design;
using System.Reflection;

namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects
{
	public class GUIPropertyAccess : PropertyAccess, IGUIPropertyAccess, IPropertyAccessGetValue, IPropertyAccessSetValue, IContextProvider, IOwnedByLateBinder
	{
		// protected variables
		protected Component _Owner;
		protected PropertyDescriptor PD;
		protected string _Property;
		protected IEventAccessCollection _Events;
		protected bool createEventListOnLateBinderSet;
		private ITypeDescriptorContext _Context;
		private LateBinder _LateBinder;

		// constructors
		public GUIPropertyAccess() { }

		protected GUIPropertyAccess(string Name, Type Type) : base(Name, Type) { }

		/// <summary>
		/// Copy constructor used by both CreateCopy methods: it shares Owner, property name and
		/// descriptor but not events, context or LateBinder, so its CreateEventAccess call only
		/// sets the deferral flag.
		/// </summary>
		private GUIPropertyAccess(GUIPropertyAccess Prototype)
			: base(Prototype.Name, Prototype.PropertyType)
		{
			_Property = Prototype._Property;
			_Owner = Prototype._Owner;
			PD = Prototype.PD;

			if (PD != null)
				CreateEventAccess();
		}

		IGUIPropertyAccess IGUIPropertyAccess.CreateCopy()
		{
			return new GUIPropertyAccess(this);
		}

		[Category("KIT.Data")]
		[Description("Component that acts as Source for the Exposed Event")]
		[Editor("IxvoTia.Wo5.GUITools.Design.ComponentSelectionEditor", typeof(UITypeEditor))]
		public virtual Component Owner
		{
			get { return _Owner; }
			set
			{
				// Reference comparison means that assigning the same component again does not
				// repeat the descriptor lookup or the event registration.
				if (!Object.ReferenceEquals(_Owner, value))
				{
					this._Owner = value;
					GetPropertyDescriptor();
				}
			}
		}

		[DefaultValue(null)]
		[Category("KIT.Binding")]
		[Description("Name exposed to Binding Mapper and BusinessLogic")]
		public new string Name
		{
			get { return GetName(); }
			set
			{
				// GetAutoName returns String.Empty, so only an empty value is stored as
				// String.Empty; null is passed to the base unchanged.
				if (value != GetAutoName())
					base.Name = value;
				else
					base.Name = String.Empty;
			}
		}

		[Category("KIT.ExposedParts")]
		[Description("Property that gets exposed")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor("IxvoTia.Wo5.GUITools.Design.PropertyDescriptorEditor", typeof(UITypeEditor))]
		public virtual string Property
		{
			get { return _Property; }
			set
			{
				if (_Property != value)
				{
					this._Property = value;
					GetPropertyDescriptor();
				}
			}
		}

		public override PropertyAccess CreateCopy()
		{
			return new GUIPropertyAccess(this);
		}

		protected override string GetName()
		{
			string name = base.GetName();

			return name;
		}

		protected String GetAutoName() { return String.Empty; }

		#region get/set Accessors
		/// <summary>
		/// Rebuilds _Events from the LateBinder's BindingEvents, taking only events whose parent is
		/// this instance, and returns whether one of them is a ValueChanged event. It throws when
		/// no LateBinder is set, so reading Events before the LateBinder is assigned fails. Each
		/// matching event is cast to GUIEventAccess.
		/// </summary>
		protected virtual Boolean CreateEventsCollectionOnDemand()
		{
			var lateBinder = ((IOwnedByLateBinder)this).LateBinder;
			if (lateBinder == null)
				throw new NullReferenceException("LateBinder not set on GUIPropertyAccess!");

			_Events = new GUIEventAccessCollection(lateBinder);

			bool foundValueChanged = false;

			// there are several Internal Sources for Events
			// Events can also have Events in Turn
			var bindingEvents = lateBinder.BindingEvents;
			foreach (IEventAccess anEvent in bindingEvents)
				if (anEvent.ParentPropertyAccess == this)
				{
					Events.Add(anEvent);
					if (((GUIEventAccess)anEvent).EventIsValueChanged)
						foundValueChanged = true;
				}

			return foundValueChanged;
		}

		private void GetPropertyDescriptor()
		{
			// Does nothing until both Owner and Property are set, so the two may be assigned in
			// either order.
			if (_Owner != null && _Property != null)
			{
				var oldPD = PD;

				PD = OKTypeDescriptor.GetProperty(_Owner.GetType(), _Property);
				// business breake
				if (_Owner.Site != null && _Owner.Site.DesignMode && PD != null)
				{
					var ExtProv = (ExtenderProvidedPropertyAttribute)PD.Attributes[typeof(ExtenderProvidedPropertyAttribute)];
					if (ExtProv.Provider != null && Debugger.IsAttached)
						Debugger.Break();
				}

				// PropertyType is cleared before the null check, so a name that does not resolve
				// leaves PropertyType null and both access flags false.
				PropertyType = null;

				if (PD == null)
					return;

				// A LateBinderTypeAttribute on the descriptor overrides the declared property
				// type.
				var LBTypeAttrib = PD.Attributes[typeof(LateBinderTypeAttribute)] as LateBinderTypeAttribute;
				PropertyType = LBTypeAttrib == null
								? PD.PropertyType
								: LBTypeAttrib.PropertyType;

				// The removal branch runs only when the previous descriptor supported change
				// events and the new one does not; this instance's ValueChanged events then leave
				// both Events and BindingEvents.
				if (PD.SupportsChangeEvents)
					CreateEventAccess();
				else
					// Property no longer supports Change Events, remove ValueChanged Event
				if (oldPD != null && oldPD.SupportsChangeEvents)
				{
					// Events are collected first and removed afterwards, because removing while
					// enumerating Events would invalidate the enumerator.
					Stack<IEventAccess> RemovalList = new Stack<IEventAccess>();
					foreach (IEventAccess Event in Events)
					{
						if (Event.ParentPropertyAccess == this && ((GUIEventAccess)Event).EventIsValueChanged)
							RemovalList.Push(Event);
					}

					while (RemovalList.Count > 0)
					{
						IEventAccess anEvent = RemovalList.Pop();
						// there are several Internal Sources for Events
						// Events can also have Events in Turn
						Events.Remove(anEvent);
						var bindingEvents = ((IOwnedByLateBinder)this).LateBinder.BindingEvents;
						bindingEvents.Remove(anEvent);
					}
				}
			}
		}

		protected virtual void CreateEventAccess()
		{
			LateBinder lateBinder = ((IOwnedByLateBinder)this).LateBinder;
			if (lateBinder == null)
			{
				createEventListOnLateBinderSet = true;
				return;
			}

			// The name is taken from GetName, for example "Amount.ValueChanged" for a property
			// named Amount; the Contains check on that name prevents a second registration when
			// Owner or Property change again.
			String EventFullName = Name + ".ValueChanged";
			var bindingEvents = lateBinder.BindingEvents;
			// An existing ValueChanged event of this instance is hooked anew, so it follows the
			// current Owner and Property and keeps its name, category and subscribers.
			foreach (IEventAccess Event in Events)
			{
				if (Event.ParentPropertyAccess == this && ((GUIEventAccess)Event).EventIsValueChanged)
				{
					((GUIEventAccess)Event).Owner = null;
					((GUIEventAccess)Event).Owner = _Owner;
				}
			}
			// Reading Events above may already have built the collection from BindingEvents.
			if (!bindingEvents.Contains(EventFullName))
			{
				GUIEventAccess NewEvent = new GUIEventAccess(EventFullName, EventAccessCategory.ProvideValue, PD, this, _Owner);
				((IOwnedByLateBinder)NewEvent).LateBinder = lateBinder;
				Events.Add(NewEvent);
				bindingEvents.Add(NewEvent);
			}
		}

		public override object @get()
		{
			object value = null;

			// Reads wait up to 60000 ms for the reader lock, and PD must be set, which is what
			// hasReadAccess reports.
			BLSync.AcquireReaderLock(60000);
			try
			{
				value = PD.GetValue(this._Owner);
			}
			finally
			{
				// When the thread already holds the writer lock, the finally releases the writer
				// lock instead of a reader lock.
				if (BLSync.IsWriterLockHeld)
					BLSync.ReleaseWriterLock();
				else
					BLSync.ReleaseReaderLock();
			}
			return value;
		}

		public override void @set(object value)
		{
			// A thread that already holds a reader lock upgrades and then downgrades, so it still
			// holds its reader lock after the write; other threads take and release a writer lock.
			if (BLSync.IsReaderLockHeld)
			{
				var cookie = BLSync.UpgradeToWriterLock(60000);
				try
				{
					PD.SetValue(_Owner, value);
				}
				finally
				{
					BLSync.DowngradeFromWriterLock(ref cookie);
				}
			}
			else
			{
				BLSync.AcquireWriterLock(60000);
				try
				{
					PD.SetValue(_Owner, value);
				}
				finally
				{
					BLSync.ReleaseWriterLock();
				}
			}
		}

		#region IPropertyAccessValidation
		public override bool hasReadAccess
		{
			// Reading is possible exactly when a descriptor was found for Owner and Property.
			get { return PD != null; }
		}

		public override bool hasWriteAccess
		{
			get
			{
				if (PD == null)
					return false;
				else
					return !PD.IsReadOnly;
			}
		}
		#endregion

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get { return @get(); }
			set { @set(value); }
		}

		object IPropertyAccessGetValue.Value
		{
			get { return Value; }
		}

		object IPropertyAccessSetValue.Value
		{
			set { Value = value; }
		}
		#endregion

		[Browsable(false)]
		public IEventAccessCollection Events
		{
			get
			{
				// The first access builds the collection, which requires the LateBinder to be set.
				if (_Events == null)
					CreateEventsCollectionOnDemand();
				return _Events;
			}
		}

		public GUIEventAccessCollection GUIEvents
		{
			// Returns the backing field without building it, so it stays null until Events has
			// been read.
			get { return (GUIEventAccessCollection)_Events; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITypeDescriptorContext Context
		{
			get
			{
				// When the context is unset, it is taken from the events collection; the setter
				// pushes a new value to the collection once it exists.
				if (_Context == null && _Events != null)
					_Context = ((IContextProvider)_Events).Context;

				return _Context;
			}
			set
			{
				_Context = value;
				if (_Events != null)
					((IContextProvider)_Events).Context = value;
			}
		}

		public override String ToString()
		{
			return Name;
		}

		#region IOwnedByLateBinder
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		LateBinder IOwnedByLateBinder.LateBinder
		{
			get
			{
				return _LateBinder;
			}
			set
			{
				_LateBinder = value;
				// A non-null LateBinder runs the deferred CreateEventAccess once, and the flag is
				// cleared afterwards.
				if (value != null && createEventListOnLateBinderSet)
				{
					CreateEventAccess();
					createEventListOnLateBinderSet = false;
				}
			}
		}
		#endregion

		public override IValidationManager ValidationManager
		{
			get
			{
				// The LateBinder serves as the validation manager, so this is null until one is
				// set.
				return _LateBinder;
			}
		}
	}
}
