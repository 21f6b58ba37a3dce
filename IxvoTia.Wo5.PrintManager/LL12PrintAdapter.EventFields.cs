namespace IxvoTia.Wo5.PrintManager
{
	internal sealed partial class LL12PrintAdapter
	{
		/// <summary>
		/// Handlers of <see cref="StoreTempFilesExt"/>; the event's accessors combine into it.
		/// </summary>
		private StoreTempFilesEventHandler StoreTempFilesExtHandlers;

		/// <summary>
		/// Handlers of <see cref="GetReportExt"/>.
		/// </summary>
		private GetReportExtHandler GetReportExtHandlers;
	}
}
