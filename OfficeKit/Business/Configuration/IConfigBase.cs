using System;
using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.Configuration {
	/// <summary>
	/// Types are passed as assembly-qualified name strings rather than Type objects.
	/// </summary>
	public interface ITypeComparer {
		TypeRelationship GetTypeRelationship(string Type1_AssemblyQualifiedName, string Type2_AssemblyQualifiedName);

		string GetTypeName(string AssemblyQualifiedName);

		bool Initializable(string AssemblyQualifiedName);
		void InitType(string AssemblyQualifiedName, out string ValueAsString, ref byte[] ValueSerialized);
		IxvoTia.OfficeKit.Memento.IMemento InitType(string TypeFullName, byte[] InitValueInfo);

		byte[] EditTaskInitState(IConfigTaskInfo Task);
	}

	public interface ITypeInitContainer {
		object InitValue { get; set; }
		void Editor();
	}

	/// <summary>
	/// Values combine as bits. 1 and 2 mark which side accepts the other, and 4 or 8 is added for
	/// the kind of relation. Identity 3 is 2|1, Derived_Base 5 is 4|1, and Interface_Implementor 10
	/// is 8|2. None is 0, which is the default value.
	/// </summary>
	public enum TypeRelationship {
		/// <summary>
		/// the types are exactly the same
		/// </summary>
		Identity = 3,
		/// <summary>
		/// the second type is a descendant of the first 
		/// </summary>
		Derived_Base = 5,
		/// <summary>
		/// the first type is a descendant of of the second
		/// </summary>
		Base_Derived = 6,
		Interface_Implementor = 10,
		Implementor_Interface = 9,
		/// <summary>
		/// no supports is needed
		/// </summary>
		None = 0,
		/// <summary>
		/// the first type is acceptable when the second type is provided
		/// </summary>
		LeftAcceptsRight = 2,
		/// <summary>
		/// the second type is accepteble when the first type is provided
		/// </summary>
		RightAcceptsLeft = 1
	}

	/// <summary>
	/// Redeclares ITaskInfo's type arrays as type-name strings, which hide the Type[] members of
	/// the same names.
	/// </summary>
	public interface IConfigTaskInfo : ITaskInfo, IAccess {
		string[] ParameterTypes { get; }

		string[] TriggeringEventArgType { get; }

		string[] TriggeringEventSenderType { get; }

		string[] TriggeringEventParentType { get; }

		string TaskTypeFullName { get; }
		string TaskTypeAssemblyName { get; }

		bool isMementoOwner { get; }

		byte[] InitState { get; set; }


	}

	public interface IConfigPropertyAccess : IPropertyAccess, IAccess {
		string PropertyType { get; }
	}

	/// <summary>
	/// Name, EventCategory and ParentPropertyAccess are redeclared read-only. sender is a string
	/// here, while IEventAccess has it as an object.
	/// </summary>
	public interface IConfigEventAccess : IEventAccess, IAccess {
		string sender { get; }
		string EventArgsType { get; }

		new String Name { get; }
		new EventAccessCategory EventCategory { get; }

		new IPropertyAccess ParentPropertyAccess { get; }
	}
}
