/*
 * Exposes a WinForms Control's TextChanged event as a GUI event access named after its provider
 * with a ".ValueChanged" suffix. Assigning an owner rebinds that event through ChangeEvent, while
 * clearing the owner disconnects and drops the Connector. Assigning a ControlText_GUIPA as parent
 * property can also set the owner. Name follows an automatic value until a different name is set,
 * and Event cannot be changed.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects {
	[Serializable]
	public sealed class ControlText_GUIEA : GUIEventAccess {
		/// <summary>
		/// Looked up once from Control and shared by all instances; ChangeEvent binds it to
		/// whichever owner is set.
		/// </summary>
		private static EventDescriptor ED = TypeDescriptor.GetEvents(typeof(Control))["TextChanged"];
		private Component _Provider;
		private string _Name;

		public ControlText_GUIEA(string Name, IGUIPropertyAccess EventProvider, Component Owner) : base(string.Empty, EventAccessCategory.ProvideValue, ED, Owner) {
			_Event = VALUECHANGED;
			this.ParentPropertyAccess = EventProvider;
			// Written to the field, so this assignment skips the rebinding done by the Owner
			// setter.
			this._Owner = Owner;
		}

		public ControlText_GUIEA() {
		}

		public override IPropertyAccess ParentPropertyAccess {
			get { return base.ParentPropertyAccess; }
			set {
				base.ParentPropertyAccess = value;
				// The owner is copied only from a ControlText_GUIPA whose Provider is set; other
				// parent accesses leave Owner as it is.
				if ((value is ControlText_GUIPA) && (((ControlText_GUIPA)value).Provider != null)) {
					this.Owner = ((ControlText_GUIPA)value).Owner;
				}
			}
		}

		#region InterfaceMembers
		#region Clone
		/// <summary>
		/// Used by CreateCopy; the explicit name and the provider are copied, and the rest is left
		/// to the base copy.
		/// </summary>
		private ControlText_GUIEA(ControlText_GUIEA Prototype) : base(Prototype) {
			_Name = Prototype._Name;
			_Provider = Prototype._Provider;
		}
		#endregion
		[Category("KIT.Data")]
		[DefaultValue(null)]
		[Editor("IxvoTia.Wo5.GUITools.Design.ComponentSelectionEditor", typeof(UITypeEditor))]
		[Description("Component that acts as Source for the Exposed Event")]
		[RefreshProperties(RefreshProperties.All)]
		public Component Owner {
			get { return _Owner; }
			set {
				// Rebinding happens whenever the owner is replaced, so the event follows the new
				// owner.
				if (!(object.ReferenceEquals(this._Owner, value))) {
					// RefreshEventSource is given the previous owner before the field changes, so
					// a Connector can be disconnected from it when the new value is null.
					Component oldOwner = this._Owner;
					if ((this._Owner == null) || (value == null)) {
						RefreshEventSource(oldOwner, value);
						_Owner = value;
					} else if (this._Owner.GetType() != value.GetType()) {
						RefreshEventSource(oldOwner, value);
						_Owner = value;
					} else {
						RefreshEventSource(oldOwner, value);
						_Owner = value;
					}
				}
			}
		}

		/// <summary>
		/// A non-null new owner is bound through ChangeEvent with the TextChanged descriptor. With
		/// null, any Connector is disconnected from the old owner and cleared.
		/// </summary>
		private void RefreshEventSource(Component oldOwner, Component newOwner) {
			if (newOwner != null) {
				ChangeEvent(newOwner, ED);
				return;
			}
			if (this.Connector != null) { this.Connector.Disconnect(oldOwner); this.Connector = null; }
		}

		[DefaultValue(null)]
		public Component Provider {
			get {
				return _Provider;
			}
			set {
				if ((this._Provider != value)) {
					_Provider = value;
					// The current owner is passed as both old and new, so with an owner the event
					// is rebound, and without one the Connector is dropped.
					RefreshEventSource(_Owner, _Owner);
				}
			}
		}

		[Description("Name exposed to Binding Mapper and BusinessLogic")]
		[Category("KIT.Binding")]
		public override string Name {
			get {
				// With no explicit name, the automatic name is recomputed on each read and written
				// into base.Name when it differs.
				if (string.IsNullOrEmpty(_Name)) {
					string temp = GetAutoName();
					if (base.Name != temp) base.Name = temp;
					return temp;
				} else {
					return base.Name;
				}
			}
			set {
				// A value equal to the automatic name clears _Name, so the name keeps following
				// the provider. An empty value also leaves _Name empty but puts the automatic name
				// into base.Name. For example, with auto name "P.ValueChanged", setting "Changed"
				// keeps "Changed", and setting "P.ValueChanged" returns to automatic naming.
				string temp = GetAutoName();
				if (temp != value) {
					base.Name = string.IsNullOrEmpty(value) ? temp : value;
					_Name = value;
				} else {
					_Name = string.Empty;
					base.Name = value;
				}
			}
		}

		protected string GetAutoName() {
			return this.EventProvider + ".ValueChanged";
		}

		[Editor("IxvoTia.Wo5.GUITools.Design.EventDescriptorEditor", typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("ValueChanged")]
		[Category("KIT.ExposedParts")]
		[ReadOnly(true)]
		[Description("Event that gets exposed")]
		public override string Event {
			get { return this._Event; }
			// Assignments are ignored, so Event keeps the value set by the constructor.
			set { }
		}

		#endregion

		#region IGUIExposedEvent
		public IGUIEventAccess CreateCopy() {
			return new ControlText_GUIEA(this);
		}

		#endregion
	}
}
