using System.ComponentModel;

namespace IxvoTia.OfficeKit.Business
{
	/// <summary>
	/// Where a composite control keeps one of its exposed properties or events: the inner
	/// component and the name of the member on it. Both stay null for a name the control does not
	/// map.
	/// </summary>
	public sealed class GUIAccessParams
	{
		private Component _InternalOwner;
		private string _InternalAccessName;

		public Component InternalOwner
		{
			get { return _InternalOwner; }
			set { _InternalOwner = value; }
		}

		public string InternalAccessName
		{
			get { return _InternalAccessName; }
			set { _InternalAccessName = value; }
		}
	}

	/// <summary>
	/// A control that forwards its public properties to inner controls.
	/// </summary>
	public interface IGUIPropertyAccessProvider
	{
		GUIAccessParams this[string PropertyName] { get; }
	}

	/// <summary>
	/// A control that forwards its public events to inner controls.
	/// </summary>
	public interface IGUIEventAccessProvider
	{
		GUIAccessParams this[string EventName] { get; }
	}

	public interface IGUIAccessorProvider
	{
		IGUIEventAccessProvider Events { get; }
		IGUIPropertyAccessProvider Properties { get; }
	}
}
