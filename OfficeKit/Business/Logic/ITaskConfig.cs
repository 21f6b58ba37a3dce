/*
 * Configuration counterpart of a running task: a settable next task for each flow outcome, and a
 * property access for each parameter index.
 */
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.BusinessObjects;

namespace IxvoTia.OfficeKit.Business.Logic {
	public interface ITaskConfig {
		IRunningTask this[FlowDescision Flow] { get; set; }
		IPropertyAccess this[int ParameterIndex] { get; set; }
	}
}
