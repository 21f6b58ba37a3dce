/*
 * Makes every Control seen by the designer expose an ErrorChanged event that is routed through the
 * owning OKErrorProvider. Each filter method first lets the wrapped previous service run on the
 * same dictionary, then FilterEvents places a ProvidedEventDescriptor under the "ErrorChanged"
 * key, keeping any descriptor already there as a fallback. Attaching or detaching a handler
 * through that descriptor calls the owner's add or remove method and then forwards to the kept
 * descriptor. All three filters return true and ignore what the previous service returned.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools {
	public class EventExtenderProviderDesignerFilterService : ITypeDescriptorFilterService {
		//The old Object
		public ITypeDescriptorFilterService oldService;

		//The class that gives this functionality to the designer
		public OKErrorProvider Owner;

		public EventExtenderProviderDesignerFilterService() {
		}

		public EventExtenderProviderDesignerFilterService(OKErrorProvider Owner)
			: this() {
			this.Owner = Owner;
		}

		public EventExtenderProviderDesignerFilterService(OKErrorProvider Owner, ITypeDescriptorFilterService oldService)
			: this(Owner) {
			this.oldService = oldService;
		}

		/// <summary>
		/// Adds nothing of its own. Returning true tells the designer that the filtered result may
		/// be cached.
		/// </summary>
		public bool FilterAttributes(IComponent component, IDictionary attributes) {
			//The old Service does its work
			if (oldService != null) {
				oldService.FilterAttributes(component, attributes);
			}
			return true;
		}

		public bool FilterEvents(System.ComponentModel.IComponent component, System.Collections.IDictionary events) {
			//The old Service does its work
			if (oldService != null) {
				oldService.FilterEvents(component, events);
			}
			//Add ErrorChanged Event
			if (component is Control) {
				// Assigning by key replaces the entry, so there is only ever one ErrorChanged
				// descriptor. The previous one is handed in so that its handlers are still
				// attached.
				if (events.Contains("ErrorChanged")) {
					// If the existing entry is not an EventDescriptor, "as" yields null and the
					// result matches the else branch.
					EventDescriptor OldEvent = events["ErrorChanged"] as EventDescriptor;
					events["ErrorChanged"] = new ProvidedEventDescriptor(component, Owner, OldEvent);
				} else {
					events["ErrorChanged"] = new ProvidedEventDescriptor(component, Owner, null);
				}
			}
			//Return the final result
			return true;
		}

		public bool FilterProperties(System.ComponentModel.IComponent component, System.Collections.IDictionary properties) {
			//The old Service does its work
			if (oldService != null) {
				oldService.FilterProperties(component, properties);
			}
			return true;
		}

		//Make a specific EventDescriptor to enable the call of AddErrorChangedEventHandler and RemoveErrorChangedEventHandler
		private sealed class ProvidedEventDescriptor : EventDescriptor, IExtenderEventDescriptor {
			private OKErrorProvider Owner;
			private IComponent component;
			private EventDescriptor oldEvent;

			/// <summary>
			/// The name is fixed to "ErrorChanged" and no attributes are passed to the base
			/// descriptor.
			/// </summary>
			public ProvidedEventDescriptor(IComponent component, OKErrorProvider Owner, EventDescriptor oldEvent)
				: base("ErrorChanged", null) {
				this.Owner = Owner;
				this.component = component;
				this.oldEvent = oldEvent;
			}

			/// <summary>
			/// The provider records the handler first. The kept descriptor, if any, then receives
			/// the same handler for the same component.
			/// </summary>
			public override void AddEventHandler(object component, Delegate value) {
				Owner.AddErrorChangedEventHandler(component, value);
				if (oldEvent != null) {
					oldEvent.AddEventHandler(component, value);
				}
			}

			/// <summary>
			/// Reports the runtime type of the component this descriptor was built for, not the one
			/// passed to Add or Remove.
			/// </summary>
			public override Type ComponentType {
				get {
					return component.GetType();
				}
			}

			public override Type EventType {
				get {
					return typeof(EventHandler);
				}
			}

			public override bool IsMulticast {
				get {
					return true;
				}
			}

			public override void RemoveEventHandler(object component, Delegate value) {
				Owner.RemoveErrorChangedEventHandler(component, value);
				if (oldEvent != null) {
					oldEvent.RemoveEventHandler(component, value);
				}
			}

			/// <summary>
			/// The explicit implementation exposes the owner as an IExtenderEventProvider, so code
			/// holding only the descriptor interface can reach the provider.
			/// </summary>
			IExtenderEventProvider IExtenderEventDescriptor.Owner {
				get {
					return Owner;
				}
			}
		}

		public interface IExtenderEventDescriptor {
			IExtenderEventProvider Owner { get; }
		}

		public interface IExtenderEventProvider {
			AddRemoveProvidedEventDelegate GetAddDelegate(string EventName);
			AddRemoveProvidedEventDelegate GetRemoveDelegate(string EventName);
		}

		/// <summary>
		/// The shared signature for adding or removing a handler on an owner object.
		/// </summary>
		public delegate void AddRemoveProvidedEventDelegate(object Owner, Delegate Handler);
	}
}
