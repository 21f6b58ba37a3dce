/*
 * Interfaces shared by access objects, each identified by a Name. Property accesses expose a type,
 * read and write flags, a Value through get-only, set-only or get/set views, events and
 * validation. Event accesses expose sender, args, category, the parent property and a Trigger
 * event whose handlers return a FlowDescision. The business and GUI variants add CreateCopy, and
 * the GUI ones also have an owning Component.
 */
using System;
using System.ComponentModel;
using IxvoTia.OfficeKit.Business.Logic;

namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects {
	public interface IAccess {
		string Name {
			get;
		}
	}

	public interface IEventAccess : IAccess {
		event TaskTriggeringEventHandler Trigger;
		EventArgs EventArgs { get; }
		Type EventArgsType { get; }
		EventAccessCategory EventCategory { get; }
		object sender { get; }
		IPropertyAccess ParentPropertyAccess { get; }
	}

	/// <summary>
	/// Handlers receive the event access itself, and their result is the flow decision for the task
	/// run.
	/// </summary>
	public delegate FlowDescision TaskTriggeringEventHandler(IEventAccess Sender);

	public interface IPropertyAccess : IAccess {
		Type PropertyType { get; }
		bool hasReadAccess { get; }
		bool hasWriteAccess { get; }

		void SetBusinessLogicSync(System.Threading.ReaderWriterLock readerWriterLock);
	}

	/// <summary>
	/// Visible only inside this assembly: the reflection member a property access came from, and
	/// its sort position.
	/// </summary>
	internal interface IBusinessPropertyAccessInternal {
		ForwardingPropertyInfo GetPropertyInfo();
		int SortIndex { get; set; }
	}

	/// <summary>
	/// Ties an access object to one slot in an IBusinessEventArrays manager.
	/// </summary>
	internal interface IPropertyAccessEventArraySupport {
		int EventArrayIndex { get; }
		IBusinessEventArrays EventArrayManager { get; }
	}

	public interface IBusinessPropertyAccess : IPropertyAccess, IAccess, IPropertyAccessGetSetValue, IEventAccessProvider, IPropertyAccessValidation {
		IBusinessPropertyAccess CreateCopy();
	}

	/// <summary>
	/// The get-only and set-only views let a property be offered for just one direction of access.
	/// </summary>
	public interface IPropertyAccessGetValue : IPropertyAccess {
		object Value { get; }
	}

	public interface IPropertyAccessSetValue : IPropertyAccess {
		object Value { set; }
	}

	public interface IPropertyAccessGetSetValue : IPropertyAccess {
		object Value { get; set; }
	}

	internal interface IContextProvider {
		System.ComponentModel.ITypeDescriptorContext Context { get; set; }
	}





	public interface ISuspendEvent {
		bool SuspendRecursivCalls { get; set; }
		bool ManualSuspend { get; set; }
	}

	public interface IEventAccessProvider {
		IEventAccessCollection Events { get; }
	}

	public interface IGUIEventAccess : IEventAccess, IAccess {
		IGUIEventAccess CreateCopy();
		System.ComponentModel.Component Owner {
			get;
			set;
		}
	}

	public interface IGUIPropertyAccess : IPropertyAccess, IAccess, IPropertyAccessGetSetValue, IEventAccessProvider, IPropertyAccessValidation {
		IGUIPropertyAccess CreateCopy();
		System.ComponentModel.Component Owner {
			get;
			set;
		}
	}

	#region Event Filtering
	public interface IEventReciever {
		void EventReceiver(object sender, EventArgs Args);
	}
	#endregion

}
