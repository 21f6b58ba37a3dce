/*
 * Exposes the rows of a DataSet through a binding source as business objects of one fixed type.
 * Each DataRow gets its business object lazily, and the object is cached in a hidden column of the
 * row's table. For the type description layer, the list describes itself as its own Sort property
 * and events plus the properties and events of the business object in the Current row, forwarded
 * through index 0. A Sort assigned while list-changed events are suspended is held back and
 * applied when the events resume.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Reflection;
using IxvoTia.OfficeKit.Business.TypeDescription;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.Wo5.GUITools;
using SimmoTech.Utils.Serialization;

namespace IxvoTia.OfficeKit.Business.BusinessObjects {
	/// <summary>
	/// Represents a List of Business Classes that is bindable to BindingSources
	/// </summary>
	public sealed class BusinessClassCollection : OKBindingSource, IBOList, IBusinessTypeDescriptor, IBusinessTypeDescriptorSources, IBusinessTypeDescriptorForward, IFastSerializeAsNull {
		/// <summary>
		/// Type of BusinessClass this List holds
		/// </summary>
		private Type Type;

		/// <summary>
		/// Container for the BusinessClasses
		/// </summary>
		private DataSet DataSet;

		/// <summary>
		/// Describes Relation with data this list is based on
		/// </summary>
		private KeyValuePair<string, object> _DetailRelation = new KeyValuePair<string, object>();

		/// <summary>
		/// Built on the first descriptor call by EnsureSources and then reused for the lifetime of
		/// the list.
		/// </summary>
		private IxvoTia.OfficeKit.Business.TypeDescription.BusinessTypeDescriptor.BusinessAccessSources Sources;

		/// <summary>
		/// Initializes a new Instance with the specified type
		/// </summary>
		/// <param name="BusinessClassType">Type of BusinessClass this list holds</param>
		/// <param name="ContainingDataSet">Container for the BusinessClasses</param>
		public BusinessClassCollection(Type BusinessClassType, DataSet ContainingDataSet) {
			// Only the type is checked here; ContainingDataSet is stored as given, and a null
			// value is not rejected.
			if (BusinessClassType == null)
				throw new ArgumentException("BusinessClassType can not be null!");
			if (!(BusinessClassType.IsSubclassOf(typeof(BusinessClassBase))))
				throw new ArgumentException("BusinessClassType needs to be derived from BusinessClassBase!");
			this.Type = BusinessClassType;
			this.DataSet = ContainingDataSet;
		}

		/// <summary>
		/// The type stored in this Collection
		/// </summary>
		public Type ListedType {
			get { return this.Type; }
		}
		/// <summary>
		/// Describes Relation with data this list is based on
		/// </summary>
		public KeyValuePair<string, object> DetailRelation {
			get { return this._DetailRelation; }
			set { this._DetailRelation = value; }
		}

		#region IBusinessTypeDescriptor Members

		private void EnsureSources() {
			if (null == this.Sources) {
				this.Sources = IxvoTia.OfficeKit.Business.TypeDescription.BusinessTypeDescriptor.BusinessAccessSources.CreateSources(this);
			}
		}

		IBusinessPropertyAccessCollection IBusinessTypeDescriptor.GetProperties() {
			this.EnsureSources();
			return BusinessTypeDescriptor.GetProperties(Sources);
		}

		IBusinessPropertyAccessCollection IBusinessTypeDescriptor.GetDetailProperties() {
			this.EnsureSources();
			return BusinessTypeDescriptor.GetDetailProperties(Sources);
		}

		IBusinessPropertyAccessCollection IBusinessTypeDescriptor.GetChoiceProperties() {
			this.EnsureSources();
			return BusinessTypeDescriptor.GetChoiceProperties(Sources);
		}

		IBusinessEventAccessCollection IBusinessTypeDescriptor.GetEvents() {
			this.EnsureSources();
			return BusinessTypeDescriptor.GetEvents(Sources);
		}

		#endregion
		#region IBusinessTypeDescriptorSources Members

		/// <summary>
		/// Needs a row to use as a template. When nothing is current, AddNew creates a temporary
		/// row (this goes through OnAddingNew), and that row is removed again after its business
		/// object's properties are read. Every template property is wrapped so that it resolves
		/// against whatever row is current at access time.
		/// </summary>
		PropertyInfo[] IBusinessTypeDescriptorSources.GetProperties() {
			List<PropertyInfo> propertyInfos = new List<PropertyInfo>();

			// Sort is described from this list's own type and is not forwarded.
			propertyInfos.Add(GetType().GetProperty("Sort"));

			bool AddingNew_Activated = false;
			DataRowView row = (DataRowView) this.Current;
			if (row == null) {
				row = this.AddNew() as DataRowView;
				AddingNew_Activated = true;
			}
			BusinessClassBase bCB = this.GetBOFromRow(row.Row);
			IBusinessTypeDescriptorSources template = bCB as IBusinessTypeDescriptorSources;

			foreach (PropertyInfo pInfo in template.GetProperties()) {
				propertyInfos.Add(new ForwardingPropertyInfo(pInfo, (int) ForwardedTypes.Current));
			}
			if (AddingNew_Activated) { this.Remove(row); }

			return propertyInfos.ToArray();
		}

		/// <summary>
		/// Properties described by this list provide no per-property events.
		/// </summary>
		EventInfo[] IBusinessTypeDescriptorSources.GetPropertyEvents(IBusinessPropertyAccessCollection Properties) {
			return new EventInfo[0];
		}

		/// <summary>
		/// Uses the same temporary-row handling as GetProperties: this list's own events come
		/// first, then the template object's events, wrapped to forward to the Current row.
		/// </summary>
		EventInfo[] IBusinessTypeDescriptorSources.GetObjectEvents() {
			List<EventInfo> eventInfos = new List<EventInfo>();
			eventInfos.AddRange(GetType().GetEvents());

			bool AddingNew_Activated = false;
			DataRowView row = (DataRowView) this.Current;
			if (row == null) {
				row = this.AddNew() as DataRowView;
				AddingNew_Activated = true;
			}
			BusinessClassBase bCB = this.GetBOFromRow(row.Row);
			IBusinessTypeDescriptorSources template = bCB as IBusinessTypeDescriptorSources;

			foreach (EventInfo evtInfo in template.GetObjectEvents()) {
				eventInfos.Add(new ForwardingEventInfo(evtInfo, (int) ForwardedTypes.Current));
			}
			if (AddingNew_Activated) { this.Remove(row); }

			return eventInfos.ToArray();
		}

		/// <summary>
		/// The integer stored in the forwarding wrappers; GetForwardObject maps it back to the
		/// object that receives the forwarded call.
		/// </summary>
		private enum ForwardedTypes {
			Current = 0
		}

		/// <summary>
		/// Returns null when there is no current row (Position -1) or the index is unknown, so
		/// forwarded members have no target in those cases.
		/// </summary>
		object IBusinessTypeDescriptorForward.GetForwardObject(int index) {
			ForwardedTypes t = (ForwardedTypes) index;
			switch (t) {
				case ForwardedTypes.Current:
					if (this.Position == -1) { return null; }
					DataRowView currentRow = (DataRowView) (this.Current);
					return GetBOFromRow(currentRow.Row);
				default:
					return null;
			}
		}

		/// <summary>
		/// Collects each forwarded object that implements the interface; with no current row the
		/// list is empty.
		/// </summary>
		List<Interface> IBusinessTypeDescriptorForward.TestForInterface<Interface>() {
			List<Interface> list = new List<Interface>();
			object temp;

			foreach (ForwardedTypes t in Enum.GetValues(typeof(ForwardedTypes))) {
				temp = ((IBusinessTypeDescriptorForward) this).GetForwardObject((int) t);
				if (temp is Interface) {
					list.Add((Interface) temp);
				}
			}

			return list;
		}

		/// <summary>
		/// The itembase for a databinding 
		/// </summary>
		/// <remarks>
		/// By Item we mean any Property on any Object within this list
		/// </remarks>
		public IBOList BOs {
			get { return this; }
		}
		/// <summary>
		/// Maps a list position to its row's business object, creating the object on first access.
		/// </summary>
		BusinessClassBase IBOList.this[int index] {
			get {
				DataRow rowItem = ((DataRowView) (this[index])).Row;
				return this.GetBOFromRow(rowItem);
			}
		}
		#endregion
		/// <summary>
		/// The first call on a table adds the hidden column to that DataTable's schema. A new
		/// business object is told its row's index within the table, not its position in this list.
		/// </summary>
		BusinessClassBase GetBOFromRow(DataRow Row) {
			if (!Row.Table.Columns.Contains("__RowsBusinessObject")) {
				Row.Table.Columns.Add("__RowsBusinessObject", typeof(BusinessClassBase));
			}
			BusinessClassBase ToReturn = Row["__RowsBusinessObject"] as BusinessClassBase;
			if (ToReturn == null) {
				DataRowState originalState = Row.RowState;
				ToReturn = BusinessClassBase.CreateInstance(this.Type, this.DataSet, Row.Table.Rows.IndexOf(Row));
				Row["__RowsBusinessObject"] = ToReturn;
				// Caching the object counts as an edit. A freshly loaded row goes from Unchanged
				// to Modified, and AcceptChanges puts it back to Unchanged. Added or already
				// modified rows keep their state.
				if ((originalState == DataRowState.Unchanged)
					&& (Row.RowState == DataRowState.Modified)) {
					Row.AcceptChanges();
				}
			}
			return ToReturn;
		}

		#region OKBindingSource
		protected override void OnAddingNew(System.ComponentModel.AddingNewEventArgs e) {
			// New rows are created by DataTableInBindingSourceTools before the base raises its
			// AddingNew handling.
			DataTableInBindingSourceTools.AddingNewHandler(this, e);
			base.OnAddingNew(e);
		}
		#endregion

		#region Sorting
		/// <summary>
		/// Holds a sort that is waiting to be applied; null means nothing is pending.
		/// </summary>
		private string SuspendedSort;
		[BusinessLogicProperty]
		public string Sort {
			get {
				// While events are suspended, a pending sort is reported, so the getter shows the
				// last value assigned.
				if (IsEventSuspended && (this.SuspendedSort != null)) return this.SuspendedSort;
				else return base.Sort;
			}
			set {
				if (!IsEventSuspended) base.Sort = value;
				else this.SuspendedSort = value;
			}
		}
		public override void ResumeListChangedEvents() {
			// Records whether events were suspended before resuming, so a pending sort is applied
			// only on the transition to unsuspended.
			bool SortWasSuspended = this.IsEventSuspended;
			try {
				base.ResumeListChangedEvents();
			} finally {
				// If events are still suspended after the base call, the pending sort stays stored
				// for a later resume.
				if (!this.IsEventSuspended) {
					if (SortWasSuspended && (this.SuspendedSort != null)) {
						try {
							// Each failure resets the bindings before the next try: first without,
							// then with, metadata change. A third failure propagates.
							// SuspendedSort is cleared in every case.
							try {
								base.Sort = this.SuspendedSort;
							} catch (Exception) {
								this.ResetBindings(false);
								try {
									base.Sort = this.SuspendedSort;
								} catch (Exception) {
									this.ResetBindings(true);
									base.Sort = this.SuspendedSort;
								}
							}
						} finally {
							this.SuspendedSort = null;
						}
					}
				}
			}
		}
		#endregion
	}
}
