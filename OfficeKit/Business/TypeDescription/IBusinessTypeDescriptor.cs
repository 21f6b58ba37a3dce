/*
 * Contracts for self-describing business types: one returns property and event accesses, one
 * supplies the reflection members they are built from, and one resolves a forwarding index to the
 * object that receives the member calls.
 */
using System;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using System.Collections.Generic;
using System.Reflection;

namespace IxvoTia.OfficeKit.Business.TypeDescription {
	public interface IBusinessTypeDescriptor {
		IBusinessPropertyAccessCollection GetProperties();
		IBusinessPropertyAccessCollection GetDetailProperties();
		IBusinessPropertyAccessCollection GetChoiceProperties();
		IBusinessEventAccessCollection GetEvents();
	}

	/// <summary>
	/// Has no access modifier, so it is internal to this assembly.
	/// </summary>
	interface IBusinessTypeDescriptorForward {
		object GetForwardObject(int index);
		List<Interface> TestForInterface<Interface>();
	}

	public interface IBusinessTypeDescriptorSources {
		PropertyInfo[] GetProperties();
		EventInfo[] GetPropertyEvents(IBusinessPropertyAccessCollection Properties);
		EventInfo[] GetObjectEvents();
	}

	public interface IBusinessTypeDescriptorProvider {
		string GetPath();
		object GetOwner();
		event EventHandler OwnerChanged;
	}
}
