/*
 * Defines workflow tasks that each override Invoke(IEventAccess), read their linked parameters by
 * index through the task indexer, and return a FlowDescision. GridDataSourceBinder copies a source
 * collection into a grid data source and reports whether the binding was first set, kept the same
 * reference or changed. The validation tasks collect results into a ValidationResultCollection,
 * either the linked one or a new one, and map valid to Yes and invalid to Initial. The
 * SetValue<ValueType> base copies a given Value or the event's parent property value into Target,
 * converting when the types are not assignable, and its sealed subclasses fix ValueType.
 */
using System;
using System.Windows.Forms;

using System.Xml.Serialization;

using IxvoTia.Wo5.GUITools;

using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.Business.TypeDescription;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace KIT.GlobalTasks.Binding
{
	#region GridDataSourceBinder
	/// <summary>
	/// The first argument of each TaskParameter attribute is the index that Invoke passes to the
	/// task indexer, taken from the nested Parameters enum.
	/// </summary>
	[TaskDescription("Allows Binding to a Grid.DataSource")]
	[TaskParameter((int)Parameters.GridDataSource, typeof(object), true, true, false, "Grid.DataSource")]
	[TaskParameter((int)Parameters.Source, typeof(BusinessClassCollection), false, true, false, "DB-DetailSource")]

	[TaskEvent(null, null, null, EventAccessCategory.InitializedEvent, "Triggers Initialization")]
	[TaskEvent(null, null, typeof(BusinessClassCollection), EventAccessCategory.ChangedEvent, "Notify Changes in Source")]

	[TaskFlowDescision(FlowDescision.Initial, "Initial-Binding")]
	[TaskFlowDescision(FlowDescision.OK, "Change-Binding")]
	[TaskFlowDescision(FlowDescision.Refresh, "Refresh-Binding")]

	public sealed class GridDataSourceBinder	: OfficeKit.IxvoTia.GlobalTasks.OfficeKit_GlobalTasks_Task
	{
		/// <summary>
		/// GridDataSource is index 0 and Source is index 1, matching the TaskParameter attributes
		/// above.
		/// </summary>
		internal enum Parameters { GridDataSource = 0, Source }

		private OKBindingSource _BS = null;
		/// <summary>
		/// Creates the binding source on first access and returns the same instance afterwards.
		/// </summary>
		private OKBindingSource BS
		{
			get
			{
				if (_BS == null) _BS = new OKBindingSource();

				return _BS;
			}
		}

		public GridDataSourceBinder() : base() { }

		public override FlowDescision Invoke(IEventAccess EventArgs)
		{
			// The linked Source parameter only supplies the value for the initialization event;
			// other events replace it below.
			IPropertyAccessGetValue p = (this[(int)Parameters.Source] as IPropertyAccessGetValue);
			IPropertyAccessGetSetValue d = (this[(int)Parameters.GridDataSource] as IPropertyAccessGetSetValue);
			Type targetType = d.PropertyType;

			// For changed or notified events, the collection comes from the event's parent
			// property instead of the Source parameter.
			if (EventArgs.EventCategory != EventAccessCategory.InitializedEvent)
				p = EventArgs.ParentPropertyAccess as IPropertyAccessGetValue; // Get the Changed or Notified BusinessClassCollection 

			object old = d.Value;
			object newValue = p.Value;

			// Both flags are computed before the assignment, because after it d.Value would always
			// equal newValue and refresh would always be true.
			bool resetSource = (old == null);
			bool refresh = Object.ReferenceEquals(old, newValue);

			// The new value is assigned in every case; the decision only reports what kind of
			// change it was.
			d.Value = newValue;

			// resetSource is checked first, so if old and new are both null, the result is
			// Initial, not Refresh.
			if (resetSource) return FlowDescision.Initial;
			else if (refresh) return FlowDescision.Refresh;
			else return FlowDescision.OK;
		}
	}
	#endregion GridDataSourceBinder
}

namespace KIT.GlobalTasks.Validation
{
	#region ValidationOnBeforeSet

	[TaskDescription("Calls Validation for a new value before the new value is set to the property. Provides Results as Collection and as FlowDescision.")]
	[TaskEvent(typeof(IxvoTia.OfficeKit.Business.BusinessObjects.BeforePropertySetExtraArg), null, null, EventAccessCategory.TriggeredEvent, "Calls Validation for the ParentPropertyAccess of the Event.")]
	[TaskParameter((int)Parameters.ValidationResultsCollection, typeof(IxvoTia.OfficeKit.Business.Validation.ValidationResultCollection), true, true, true, "Collecting Validation Results. New Results are added to existing ones.")]
	[TaskFlowDescision(FlowDescision.Yes, "Validation has been successfull.")]
	[TaskFlowDescision(FlowDescision.Initial, "Validation failed.")]

	public sealed class ValidationOnBeforeSet : OfficeKit.IxvoTia.GlobalTasks.OfficeKit_GlobalTasks_Task
	{
		/// <summary>
		/// The single parameter at index 0 holds the collection that gathers results across calls.
		/// </summary>
		internal enum Parameters { ValidationResultsCollection = 0 }

		public ValidationOnBeforeSet() : base() { }

		public override FlowDescision Invoke(IEventAccess EventArgs)
		{
			IxvoTia.OfficeKit.Business.Validation.ValidationResultCollection c = null;
			// p is null when the parameter is not linked or does not support both get and set;
			// results are then gathered but not stored.
			IPropertyAccessGetSetValue p = (this[(int)Parameters.ValidationResultsCollection] as IPropertyAccessGetSetValue);

			bool pLinked = (p != null);

			if (pLinked)
				c = p.Value as IxvoTia.OfficeKit.Business.Validation.ValidationResultCollection;

			// A fresh collection is used when none is linked or the linked value is null, so
			// isValid always receives a non-null target.
			if (c == null)
			{
				c = new IxvoTia.OfficeKit.Business.Validation.ValidationResultCollection();
			}

			// Validates the proposed value carried by BeforePropertySetExtraArg before it is
			// applied. The hard cast throws if the event carries another argument type, and the
			// parent property must implement IPropertyAccessValidation.
			FlowDescision r = (
			    (EventArgs.ParentPropertyAccess as IPropertyAccessValidation).isValid(((BeforePropertySetExtraArg)EventArgs.EventArgs).newValue, c)
			    ? FlowDescision.Yes
			    : FlowDescision.Initial
			    );

			// Writing back stores a newly created collection in the parameter; an existing
			// collection is simply reassigned with its added results.
			if (pLinked)
				p.Value = c;

			return r;
		}
	}
	#endregion ValidationOnBeforeSet

	#region ValidationOnTrigger

	[TaskDescription("Calls Validation for the parent property of the trigger event. Provides Results as Collection and as FlowDescision.")]
	[TaskEvent(null, null, null, EventAccessCategory.TriggeredEvent, "Calls Validation for the ParentPropertyAccess of the Event.")]
	[TaskParameter((int)Parameters.ValidationResultsCollection, typeof(IxvoTia.OfficeKit.Business.Validation.ValidationResultCollection), true, true, true, "Collecting Validation Results. New Results are added to existing ones.")]
	[TaskFlowDescision(FlowDescision.Yes, "Validation has been successfull.")]
	[TaskFlowDescision(FlowDescision.Initial, "Validation failed.")]

	public sealed class ValidationOnTrigger : OfficeKit.IxvoTia.GlobalTasks.OfficeKit_GlobalTasks_Task
	{
		internal enum Parameters { ValidationResultsCollection = 0 }

		public ValidationOnTrigger() : base() { }

		public override FlowDescision Invoke(IEventAccess EventArgs)
		{
			IxvoTia.OfficeKit.Business.Validation.ValidationResultCollection c = null;

			// Linkage is tested on the raw indexer value, so a linked parameter must also
			// implement IPropertyAccessGetValue and IPropertyAccessSetValue for the casts below.
			bool pLinked = (this[(int)Parameters.ValidationResultsCollection] != null);

			if (pLinked)
			{
				c = (this[(int)Parameters.ValidationResultsCollection] as IPropertyAccessGetValue).Value as IxvoTia.OfficeKit.Business.Validation.ValidationResultCollection;
			}

			if (c == null)
			{
				c = new IxvoTia.OfficeKit.Business.Validation.ValidationResultCollection();
			}

			// Validates the current value of the event's parent property rather than a pending new
			// value.
			FlowDescision r = (
			    (EventArgs.ParentPropertyAccess as IPropertyAccessValidation).isValid(c)
			    ? FlowDescision.Yes
			    : FlowDescision.Initial
			    );

			if (pLinked)
				(this[(int)Parameters.ValidationResultsCollection] as IPropertyAccessSetValue).Value = c;

			return r;
		}
	}
	#endregion ValidationOnTrigger

	#region SpecificValidationOnTrigger

	[TaskDescription("Calls Validation for the parameter if triggered by event. Provides Results as Collection and as FlowDescision.")]
	[TaskEvent(null, null, null, EventAccessCategory.TriggeredEvent, "Triggers Validation.")]
	[TaskParameter((int)Parameters.ValidationResultsCollection, typeof(IxvoTia.OfficeKit.Business.Validation.ValidationResultCollection), true, true, true, "Collecting Validation Results. New Results are added to existing ones.")]
	[TaskParameter((int)Parameters.PropertyToValidate, typeof(object), false, true, false, "Property to be validated.")]
	[TaskFlowDescision(FlowDescision.Yes, "Validation has been successfull.")]
	[TaskFlowDescision(FlowDescision.Initial, "Validation failed.")]

	public sealed class SpecificValidationOnTrigger : OfficeKit.IxvoTia.GlobalTasks.OfficeKit_GlobalTasks_Task
	{
		/// <summary>
		/// PropertyToValidate at index 1 names the property to check, independent of which property
		/// raised the event.
		/// </summary>
		internal enum Parameters { ValidationResultsCollection = 0, PropertyToValidate = 1 }

		public SpecificValidationOnTrigger() : base() { }

		public override FlowDescision Invoke(IEventAccess EventArgs)
		{
			IxvoTia.OfficeKit.Business.Validation.ValidationResultCollection c = null;

			bool pLinked = (this[(int)Parameters.ValidationResultsCollection] != null);

			if (pLinked)
			{
				c = (this[(int)Parameters.ValidationResultsCollection] as IPropertyAccessGetValue).Value as IxvoTia.OfficeKit.Business.Validation.ValidationResultCollection;
			}

			if (c == null)
			{
				c = new IxvoTia.OfficeKit.Business.Validation.ValidationResultCollection();
			}

			// Only the PropertyToValidate parameter is validated; the event is used purely as a
			// trigger, so the parameter must implement IPropertyAccessValidation.
			FlowDescision r = (
			    (this[(int)Parameters.PropertyToValidate] as IPropertyAccessValidation).isValid(c)
			    ? FlowDescision.Yes
			    : FlowDescision.Initial
			    );

			if (pLinked)
				(this[(int)Parameters.ValidationResultsCollection] as IPropertyAccessSetValue).Value = c;

			return r;
		}
	}
	#endregion SpecificValidationOnTrigger

	#region NullValidationResults

	[TaskDescription("Nulls ValidationResults (needs no read access to Collection object!).")]
	[TaskEvent(null, null, null, EventAccessCategory.TriggeredEvent, "not used!")]
	[TaskParameter((int)Parameters.ValidationResultsCollection, typeof(IxvoTia.OfficeKit.Business.Validation.ValidationResultCollection), true, false, false, "Collecting Validation Results. New Results are added to existing ones.")]
	[TaskFlowDescision(FlowDescision.Yes, "not used!")]

	public sealed class NullValidationResults : OfficeKit.IxvoTia.GlobalTasks.OfficeKit_GlobalTasks_Task
	{
		internal enum Parameters { ValidationResultsCollection = 0 }

		public NullValidationResults() : base() { }

		/// <summary>
		/// Writes null without reading the collection, so a write-only link is enough. The event is
		/// ignored and the result is always Yes.
		/// </summary>
		public override FlowDescision Invoke(IEventAccess EventArgs)
		{
			(this[(int)Parameters.ValidationResultsCollection] as IPropertyAccessSetValue).Value = null;

			return FlowDescision.Yes;
		}
	}
	#endregion NullValidationResults
}

namespace KIT.GlobalTasks.Binding
{
	#region SetValue Base Class
	/// <summary>
	/// ValueType is the type that the event's parent property type must be assignable to before its
	/// value is copied on change or nullify events.
	/// </summary>
	public abstract class SetValue<ValueType> : OfficeKit.IxvoTia.GlobalTasks.OfficeKit_GlobalTasks_Task
	{
		public SetValue() : base() { }

		/// <summary>
		/// This field is private and only set here, so while it stays true, the fallback condition
		/// below depends only on the type check.
		/// </summary>
		private bool _UseEventsWhenPossible = true;

		public override FlowDescision Invoke(IEventAccess EventArgs)
		{
			IPropertyAccessSetValue p = (this[(int)Parameters.Target] as IPropertyAccessSetValue);
			IPropertyAccessGetValue v = (this[(int)Parameters.Value] as IPropertyAccessGetValue);

			// nv stays null for event categories the switch does not handle, so Target is then set
			// to null and OK is returned.
			object nv = null;

			Type pType = p.PropertyType;

			switch (EventArgs.EventCategory)
			{
				// These categories always copy from the Value parameter and ignore the event's
				// parent property.
				case EventAccessCategory.TriggeredEvent:
				case EventAccessCategory.InitializedEvent:
				case EventAccessCategory.NotifiedEvent:
					return SetGivenValue(p, v, pType);
				case EventAccessCategory.ChangedEvent:
				case EventAccessCategory.NullifiedEvent:
				case EventAccessCategory.NullifiedExternalEvent:
					// Because && binds tighter than ||, the test reads (not using events and a
					// Value is linked) or (parent type not assignable to ValueType). For example,
					// SetInt32Value receiving a change from a string property falls back to the
					// given Value.
					if (_UseEventsWhenPossible == false && v != null ||
					    typeof(ValueType).IsAssignableFrom(EventArgs.ParentPropertyAccess.PropertyType) == false)
						return SetGivenValue(p, v, pType);

					// Copies the value directly when Target accepts the parent's type; otherwise
					// it converts. For example, with SetObjectValue, an int parent value of 5 and
					// a string Target become "5".
					if (pType.IsAssignableFrom(EventArgs.ParentPropertyAccess.PropertyType))
					{
						nv = (EventArgs.ParentPropertyAccess as IPropertyAccessGetValue).Value;
					}
					else
					{
						// Convert.ChangeType throws if the value cannot be converted, and a null
						// value converts to null only for a reference-type Target.
						nv = Convert.ChangeType((EventArgs.ParentPropertyAccess as IPropertyAccessGetValue).Value, pType);
					}
					break;
			}

			p.Value = nv;

			return FlowDescision.OK;
		}

		/// <summary>
		/// Shared path for the trigger, initialize and notify events, and for the fallback on
		/// change events.
		/// </summary>
		private static FlowDescision SetGivenValue(IPropertyAccessSetValue p, IPropertyAccessGetValue v, Type pType)
		{
			// With no gettable Value parameter linked, Target is left unchanged but OK is still
			// returned.
			if (v == null)
				return FlowDescision.OK;

			object nv = null;

			// Uses the same copy-or-convert rule as the event path, but decides on the Value
			// parameter's declared type.
			if (pType.IsAssignableFrom(v.PropertyType))
			{
				nv = v.Value;
			}
			else
			{
				nv = Convert.ChangeType(v.Value, pType);
			}

			p.Value = nv;

			return FlowDescision.OK;
		}

		/// <summary>
		/// Target is index 0 and Value is index 1; the subclasses' attributes refer to these
		/// through inheritance.
		/// </summary>
		internal enum Parameters { Target = 0, Value = 1 }
	}
	#endregion SetValue Base Class

	#region SetObjectValue 

	/// <summary>
	/// With ValueType as object, any parent property type passes the type check, so change events
	/// always copy from the event.
	/// </summary>
	[TaskDescription("Allows setting a Property from ProvideValue Events or a given Value.")]
	[TaskParameter((int)Parameters.Target, typeof(object), true, false, false, "Property to set")]
	[TaskParameter((int)Parameters.Value, typeof(object), false, true, true, "Value to set")]

	[TaskEvent(null, null, typeof(object), EventAccessCategory.ChangedEvent, "ParentProperties Value of the Event is copied to Target Parameter")]
	[TaskEvent(null, null, null, EventAccessCategory.TriggeredEvent, "Triggers Setting from given Value")]

	[TaskFlowDescision(FlowDescision.OK, "not used")]
	public sealed class SetObjectValue : SetValue<object>
	{
		public SetObjectValue() : base() { }
	}

	#endregion SetObjectValue

	#region SetBusinessClassCollectionValue 

	/// <summary>
	/// Change events copy from the event only when the parent property type is assignable to
	/// BusinessClassCollection.
	/// </summary>
	[TaskDescription("Allows setting a Property from ProvideValue Events or a given Value.")]
	[TaskParameter((int)Parameters.Target, typeof(BusinessClassCollection), true, false, false, "Property to set")]
	[TaskParameter((int)Parameters.Value, typeof(BusinessClassCollection), false, true, true, "Value to set")]

	[TaskEvent(null, null, typeof(BusinessClassCollection), EventAccessCategory.ChangedEvent, "ParentProperties Value of the Event is copied to Target Parameter")]
	[TaskEvent(null, null, null, EventAccessCategory.TriggeredEvent, "Triggers Setting from given Value")]

	[TaskFlowDescision(FlowDescision.OK, "not used")]
	public sealed class SetBusinessClassCollectionValue : SetValue<BusinessClassCollection>
	{
		public SetBusinessClassCollectionValue() : base() { }
	}

	#endregion SetBusinessClassCollectionValue

	#region SetBindingSourceValue 

	/// <summary>
	/// Change events copy from the event only when the parent property type is assignable to
	/// BindingSource; otherwise the given Value is used.
	/// </summary>
	[TaskDescription("Allows setting a Property from ProvideValue Events or a given Value.")]
	[TaskParameter((int)Parameters.Target, typeof(BindingSource), true, false, false, "Property to set")]
	[TaskParameter((int)Parameters.Value, typeof(BindingSource), false, true, true, "Value to set")]

	[TaskEvent(null, null, typeof(BindingSource), EventAccessCategory.ChangedEvent, "ParentProperties Value of the Event is copied to Target Parameter")]
	[TaskEvent(null, null, null, EventAccessCategory.TriggeredEvent, "Triggers Setting from given Value")]

	[TaskFlowDescision(FlowDescision.OK, "not used")]
	public sealed class SetBindingSourceValue : SetValue<BindingSource>
	{
		public SetBindingSourceValue() : base() { }
	}
	#endregion SetBindingSourceValue

	#region SetBoolValue 
	/// <summary>
	/// The parent property must be exactly bool for event values to be used, since no other type is
	/// assignable to bool.
	/// </summary>
	[TaskDescription("Allows setting a Property from ProvideValue Events or a given Value.")]
	[TaskParameter((int)Parameters.Target, typeof(bool), true, false, false, "Property to set")]
	[TaskParameter((int)Parameters.Value, typeof(bool), false, true, true, "Value to set")]

	[TaskEvent(null, null, typeof(bool), EventAccessCategory.ChangedEvent, "ParentProperties Value of the Event is copied to Target Parameter")]
	[TaskEvent(null, null, null, EventAccessCategory.TriggeredEvent, "Triggers Setting from given Value")]

	[TaskFlowDescision(FlowDescision.OK, "not used")]
	public sealed class SetBoolValue : SetValue<bool>
	{
		public SetBoolValue() : base() { }
	}
	#endregion SetBoolValue

	#region SetInt32Value
	/// <summary>
	/// Only an int parent property passes the type check; any other type falls back to the given
	/// Value.
	/// </summary>
	[TaskDescription("Allows setting a Property from ProvideValue Events or a given Value.")]
	[TaskParameter((int)Parameters.Target, typeof(int), true, false, false, "Property to set")]
	[TaskParameter((int)Parameters.Value, typeof(int), false, true, true, "Value to set")]

	[TaskEvent(null, null, typeof(int), EventAccessCategory.ChangedEvent, "ParentProperties Value of the Event is copied to Target Parameter")]
	[TaskEvent(null, null, null, EventAccessCategory.TriggeredEvent, "Triggers Setting from given Value")]

	[TaskFlowDescision(FlowDescision.OK, "not used")]
	public sealed class SetInt32Value : SetValue<int>
	{
		public SetInt32Value() : base() { }
	}
	#endregion SetInt32Value

	#region SetDoubleValue 
	/// <summary>
	/// A parent property of another numeric type, such as int, is not assignable to Double, so the
	/// given Value is used instead.
	/// </summary>
	[TaskDescription("Allows setting a Property from ProvideValue Events or a given Value.")]
	[TaskParameter((int)Parameters.Target, typeof(Double), true, false, false, "Property to set")]
	[TaskParameter((int)Parameters.Value, typeof(Double), false, true, true, "Value to set")]

	[TaskEvent(null, null, typeof(Double), EventAccessCategory.ChangedEvent, "ParentProperties Value of the Event is copied to Target Parameter")]
	[TaskEvent(null, null, null, EventAccessCategory.TriggeredEvent, "Triggers Setting from given Value")]

	[TaskFlowDescision(FlowDescision.OK, "not used")]
	public sealed class SetDoubleValue : SetValue<Double>
	{
		public SetDoubleValue() : base() { }
	}
	#endregion SetDoubleValue

	#region SetDecimalValue
	/// <summary>
	/// As with Double, only a Decimal parent property supplies the value directly on change events.
	/// </summary>
	[TaskDescription("Allows setting a Property from ProvideValue Events or a given Value.")]
	[TaskParameter((int)Parameters.Target, typeof(Decimal), true, false, false, "Property to set")]
	[TaskParameter((int)Parameters.Value, typeof(Decimal), false, true, true, "Value to set")]

	[TaskEvent(null, null, typeof(Decimal), EventAccessCategory.ChangedEvent, "ParentProperties Value of the Event is copied to Target Parameter")]
	[TaskEvent(null, null, null, EventAccessCategory.TriggeredEvent, "Triggers Setting from given Value")]

	[TaskFlowDescision(FlowDescision.OK, "not used")]
	public sealed class SetDecimalValue : SetValue<Decimal>
	{
		public SetDecimalValue() : base() { }
	}
	#endregion SetDecimalValue

	#region SetStringValue
	/// <summary>
	/// Only a string parent property passes the check; a Target of another type gets the string
	/// converted through Convert.ChangeType.
	/// </summary>
	[TaskDescription("Allows setting a Property from ProvideValue Events or a given Value.")]
	[TaskParameter((int)Parameters.Target, typeof(string), true, false, false, "Property to set")]
	[TaskParameter((int)Parameters.Value, typeof(string), false, true, true, "Value to set")]

	[TaskEvent(null, null, typeof(string), EventAccessCategory.ChangedEvent, "ParentProperties Value of the Event is copied to Target Parameter")]
	[TaskEvent(null, null, null, EventAccessCategory.TriggeredEvent, "Triggers Setting from given Value")]

	[TaskFlowDescision(FlowDescision.OK, "not used")]
	public sealed class SetStringValue : SetValue<string>
	{
		public SetStringValue() : base() { }
	}
	#endregion SetStringValue

	#region SetDateValue 
	/// <summary>
	/// Only a DateTime parent property supplies event values; a string Value is converted to
	/// DateTime by Convert.ChangeType, which throws if the text cannot be parsed.
	/// </summary>
	[TaskDescription("Allows setting a Property from ProvideValue Events or a given Value.")]
	[TaskParameter((int)Parameters.Target, typeof(DateTime), true, false, false, "Property to set")]
	[TaskParameter((int)Parameters.Value, typeof(DateTime), false, true, true, "Value to set")]

	[TaskEvent(null, null, typeof(DateTime), EventAccessCategory.ChangedEvent, "ParentProperties Value of the Event is copied to Target Parameter")]
	[TaskEvent(null, null, null, EventAccessCategory.TriggeredEvent, "Triggers Setting from given Value")]

	[TaskFlowDescision(FlowDescision.OK, "not used")]
	public sealed class SetDateValue : SetValue<DateTime>
	{
		public SetDateValue() : base() { }
	}
	#endregion SetDateValue

}
