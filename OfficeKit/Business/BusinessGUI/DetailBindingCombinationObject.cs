/*
 * Presents the detail bindings of an OKDetailBusinessObjectToControlBinder through the
 * component-model type-descriptor interfaces. GetProperties builds one descriptor per entry in
 * Owner.ExposedBindingDetails, and GetEvents builds one event descriptor from each of those
 * properties; both results are cached in fields. Each descriptor carries only a column name and
 * hands reads, writes and handler changes back to the internal methods of this object. Those
 * methods resolve the name through the string indexer to a binding and act on its ValueObject or
 * ValueObjectChanged. The ISourcePropertyInfo members use the same name lookup to report value
 * type and maximum length.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using IxvoTia.Wo5.GUITools;

namespace IxvoTia.OfficeKit.Business.BusinessGUI
{
	/// <summary>
	/// The designer edits this collection with the ownCollectionEditor type; the class adds nothing
	/// to Collection&lt;T&gt;.
	/// </summary>
	[Editor(typeof(IxvoTia.Wo5.GUITools.ownCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	public sealed class DetailBindingCombinationObjectCollection : Collection<DetailBindingCombinationObject>
	{
	}

	/// <summary>
	/// Exposes each detail binding of the owner as a dynamic property and a matching
	/// "&lt;column&gt;Changed" event, so the designer can bind to columns that are not real members
	/// of this type.
	/// </summary>
	public sealed class DetailBindingCombinationObject : ICustomTypeDescriptor, ISourcePropertyInfo
	{
		public AttributeCollection GetAttributes()
		{
			// The object itself reports no attributes; only its dynamic properties carry meaning.
			return new AttributeCollection(new Attribute[] { });
		}

		public string GetClassName()
		{
			return GetType().Name;
		}

		public string GetComponentName()
		{
			// The component name is the same as the class name, "DetailBindingCombinationObject".
			return ((ICustomTypeDescriptor)this).GetClassName();
		}

		public TypeConverter GetConverter()
		{
			return new TypeConverter();
		}

		public EventDescriptor GetDefaultEvent()
		{
			// GetEvents builds its cache from GetProperties, so an unset Owner fails here as well.
			if (((ICustomTypeDescriptor)this).GetEvents().Count <= 0)
				return null;
			// The default event is the Changed event of the first binding in ExposedBindingDetails
			// order.
			return ((ICustomTypeDescriptor)this).GetEvents()[0];
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			if (((ICustomTypeDescriptor)this).GetProperties().Count <= 0)
				return null;
			// The default property is the column of the first binding in ExposedBindingDetails
			// order.
			return ((ICustomTypeDescriptor)this).GetProperties()[0];
		}

		public object GetEditor(Type editorBaseType)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			// The attribute filter is not applied: both branches return the full cached event
			// collection.
			if (attributes == null || attributes.Length == 0)
			{
				return ((ICustomTypeDescriptor)this).GetEvents();
			}

			return ((ICustomTypeDescriptor)this).GetEvents();
		}

		/// <summary>
		/// Cached on first use; bindings added to the owner later do not appear as events.
		/// </summary>
		EventDescriptorCollection Events;
		public EventDescriptorCollection GetEvents()
		{
			if (Events == null)
			{
				List<EventDescriptor> IEvents = new List<EventDescriptor>();
				foreach (PropertyDescriptor PD in ((ICustomTypeDescriptor)this).GetProperties())
				{
					// Each column property yields an event named after it, for example "Amount"
					// gives "AmountChanged".
					if (PD is DetailBindingCombinationObjectProperty)
						IEvents.Add(new DetailBindingCombinationObjectEvent(PD.Name + "Changed"));
				}
				Events = new EventDescriptorCollection(IEvents.ToArray());
			}
			return Events;
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// As with events, the attribute filter is not applied and the full cached collection
			// is returned.
			if (attributes == null || attributes.Length == 0)
			{
				return ((ICustomTypeDescriptor)this).GetProperties();
			}

			return ((ICustomTypeDescriptor)this).GetProperties();
		}

		/// <summary>
		/// Cached on first use; Owner must be set before the first call, and later changes to
		/// ExposedBindingDetails are not picked up.
		/// </summary>
		PropertyDescriptorCollection Props;
		public PropertyDescriptorCollection GetProperties()
		{
			if (Props == null)
			{
				List<PropertyDescriptor> IProps = new List<PropertyDescriptor>();
				// Descriptor order follows ExposedBindingDetails, which in turn picks the default
				// property and default event.
				foreach (IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB in Owner.ExposedBindingDetails)
				{
					// The descriptor name is the column name, which the indexer below uses as the
					// lookup key.
					IProps.Add(new DetailBindingCombinationObjectProperty(DB.ColumnName, DB.GetValueType()));
				}
				Props = new PropertyDescriptorCollection(IProps.ToArray());
			}
			return Props;
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			// Descriptors therefore always receive this object as their component, which is the
			// only type their casts accept.
			return this;
		}

		/// <summary>
		/// Holds only a column name and a value type; every operation casts the component to
		/// DetailBindingCombinationObject and forwards by name, throwing NotSupportedException for
		/// any other component.
		/// </summary>
		sealed class DetailBindingCombinationObjectProperty : PropertyDescriptor
		{
			private Type _PropertyType;

			public DetailBindingCombinationObjectProperty(String Name, Type PropertyType)
				: base(Name, null)
			{
				_PropertyType = PropertyType;
			}
			public override bool CanResetValue(object component)
			{
				DetailBindingCombinationObject O = component as DetailBindingCombinationObject;
				if (O == null)
					throw new NotSupportedException("PropertyDescriptor only for types of DetailBindingCombinationObject");

				// The owner's CanResetValue returns false for every name, so resetting is never
				// offered.
				return O.CanResetValue(Name);
			}

			public override Type ComponentType
			{
				get { return typeof(DetailBindingCombinationObject); }
			}
			public override object GetValue(object component)
			{
				DetailBindingCombinationObject O = component as DetailBindingCombinationObject;
				if (O == null)
					throw new NotSupportedException("PropertyDescriptor only for types of DetailBindingCombinationObject");

				return O.GetValue(Name);
			}

			public override bool IsReadOnly
			{
				// Reported as writable even for unknown columns, because SetValue on the owner
				// drops those writes without an error.
				get { return false; }
			}

			public override Type PropertyType
			{
				// The type is taken from the binding's GetValueType when the descriptor collection
				// is first built, and is not refreshed afterwards.
				get { return _PropertyType; }
			}

			public override void ResetValue(object component)
			{
				DetailBindingCombinationObject O = component as DetailBindingCombinationObject;
				if (O == null)
					throw new NotSupportedException("PropertyDescriptor only for types of DetailBindingCombinationObject");

				O.ResetValue(Name);
			}

			public override void SetValue(object component, object value)
			{
				DetailBindingCombinationObject O = component as DetailBindingCombinationObject;
				if (O == null)
					throw new NotSupportedException("PropertyDescriptor only for types of DetailBindingCombinationObject");

				O.SetValue(Name, value);
			}

			public override bool ShouldSerializeValue(object component)
			{
				// Values live in the bindings, not in this object, so the designer never
				// serializes them.
				return false;
			}
		}

		/// <summary>
		/// Describes a "&lt;column&gt;Changed" event; adding or removing a handler goes through the
		/// owner, which strips the suffix to find the binding.
		/// </summary>
		sealed class DetailBindingCombinationObjectEvent : EventDescriptor
		{
			public DetailBindingCombinationObjectEvent(String Name)
				: base(Name, null)
			{
			}

			public override void AddEventHandler(object component, Delegate value)
			{
				DetailBindingCombinationObject O = component as DetailBindingCombinationObject;
				if (O == null)
					throw new NotSupportedException("PropertyDescriptor only for types of DetailBindingCombinationObject");

				O.AddEventHandler(Name, value);

			}

			public override Type ComponentType
			{
				get { return typeof(DetailBindingCombinationObject); }
			}

			public override Type EventType
			{
				// The owner casts each handler to EventHandler, so a delegate of any other type
				// causes an InvalidCastException when it is attached.
				get { return typeof(EventHandler); }
			}

			public override bool IsMulticast
			{
				get { return true; }
			}

			public override void RemoveEventHandler(object component, Delegate value)
			{
				DetailBindingCombinationObject O = component as DetailBindingCombinationObject;
				if (O == null)
					throw new NotSupportedException("PropertyDescriptor only for types of DetailBindingCombinationObject");

				O.RemoveEventHandler(Name, value);
			}
		}

		/// <summary>
		/// Assigning a new owner does not clear the cached Props or Events, so descriptors built
		/// from an earlier owner stay in use.
		/// </summary>
		private OKDetailBusinessObjectToControlBinder _Owner;
		[Description("Provides the RowHandling for this object"), Category("KIT.Data"), DefaultValue(null),
DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(true)]
		public OKDetailBusinessObjectToControlBinder Owner
		{
			get { return _Owner; }
			set
			{
				_Owner = value;
			}
		}

		public IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding this[string index]
		{
			get
			{
				// Returns the first binding whose column name matches exactly, or null when none
				// does.
				return Owner.ExposedBindingDetails.Find((Testee => { return Testee.ColumnName == index; }));
			}
		}



		internal bool CanResetValue(string p)
		{
			// Resetting is not supported for any column, whatever its name.
			return false;
		}

		internal object GetValue(string p)
		{
			IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding B = this[p];
			// An unknown column reads as null instead of throwing.
			return B != null ? B.ValueObject : null;
		}

		internal object ResetValue(string p)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		internal void SetValue(string p, object value)
		{
			IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding B = this[p];
			// Writes to an unknown column are dropped silently.
			if (B != null)
				B.ValueObject = value;
		}

		internal void AddEventHandler(string p, Delegate value)
		{
			if (p.EndsWith("Changed"))
			{
				// Removes the seven characters of "Changed", for example "AmountChanged" gives
				// "Amount". Names without the suffix are ignored.
				IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding B = this[p.Substring(0, p.Length - 7)];
				if (B != null)
					B.ValueObjectChanged += (EventHandler)value;
			}
		}

		internal void RemoveEventHandler(string p, Delegate value)
		{
			if (p.EndsWith("Changed"))
			{
				// Mirrors AddEventHandler: it strips "Changed" and detaches the handler from the
				// same binding's ValueObjectChanged.
				IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding B = this[p.Substring(0, p.Length - 7)];
				if (B != null)
					B.ValueObjectChanged -= (EventHandler)value;
			}
		}

		#region ISourcePropertyInfo Members

		public PropertyDescriptor GetProperty(string PropertyName)
		{
			// The collection's name indexer returns null when no column has this name;
			// GetValueType then also yields null.
			return ((ICustomTypeDescriptor)this).GetProperties()[PropertyName];
		}

		public Type GetValueType(PropertyDescriptor Property)
		{
			// A null property yields a null type here, while GetMaxLength throws for the same
			// input.
			if (Property == null)
				return null;

			return Property.PropertyType;
		}

		#endregion

		#region ISourcePropertyInfo-Members
		public int GetMaxLength(PropertyDescriptor Property)
		{
			if (Property == null)
				throw new ArgumentNullException("Property");

			IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding B = this[Property.Name];
			// Returns -1 when no binding has this property's name.
			return B != null ? B.GetMaxLength() : -1;
		}
		#endregion
	}

}
