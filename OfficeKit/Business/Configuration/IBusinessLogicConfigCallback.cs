using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin.Communication;

namespace IxvoTia.OfficeKit.Business.Configuration
{
	/// <summary>
	/// What the business logic configuration plug-in sees of its caller: the saved configuration
	/// and names it starts from, the messages it sends back, and the type comparison it needs.
	/// </summary>
	public interface IBusinessLogicConfigCallback : ICallbackMessages<BusinessLogicConfigCallback.BLConfigCallbackMessage>, ITypeComparer
	{
		IMemento OriginalBusinessLogicInfo { get; }
		IMemento OriginalBusinessLogicNamingInfo { get; }
	}
}
