using combit.ListLabel12;
using IxvoTia.OfficeKit.LifetimeServices;
using System.Windows.Forms;
using System.Drawing.Printing;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Helpers;
using static IxvoTia.OfficeKit.Helpers.OperationThread;
using IxvoTia.Wo5.GUIBase;
using PMProps = IxvoTia.Wo5.PrintManager.Properties.Settings;
using IxvoTia.OfficeKit.Printing;

namespace IxvoTia.Wo5.PrintManager
{
	/// <summary>
	/// Druckadapter zur ListLabel12-Druckausgabe. Fremde Assemblies sollten die ListLabel Dll niemals direkt
	/// referenzieren, hierfür ist der Adapter vorhanden.
	/// </summary>
	internal sealed partial class LL12PrintAdapter : KITDisposableMarshalByRefObject, IPrintAdapter
	{
		#region calldefinitions

		/// <summary>
		/// Lets a handler supply a report through the out parameter; the bool result tells whether
		/// it did.
		/// </summary>
		internal delegate bool GetReportExtHandler(LL12PrintAdapter sender, out ReportContainer Report);
		/// <summary>
		/// Gives a handler the report whose temporary files are to be stored.
		/// </summary>
		internal delegate bool StoreTempFilesEventHandler(LL12PrintAdapter sender, ReportContainer Report);
		/// <summary>
		/// Runs a print job with progress feedback and returns the job result.
		/// </summary>
		private delegate KitPrintJobResult PerformPrintJobHandler(IOperationFeedback Feedback);

		#endregion

	}
}
