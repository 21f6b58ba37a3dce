/*
 * Passes first-start settings from the FirstStart window to receivers supplied from outside,
 * without keeping any of them. FirstStartInfo takes one ICallbackMessages channel per setting in
 * its constructor and has only write-only members, each of which forwards its value at once
 * through the matching channel. Failures are traced, tagged with the failing member's name in
 * Data["Context"], and rethrown. The license channel carries three kinds of message: converted key
 * bytes, an empty array, or null.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using static IxvoTia.OfficeKit.Helpers.OperationThread;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using static IxvoTia.OfficeKit.Remoting.FrameworkSecurity;
using IxvoTia.Wo5.Constants;

namespace IxvoTia.WinOfficePro5.DataBase
{
	public partial class FirstStart : KitWindow
	                        , IModalUIPlugin
	{
		private delegate bool FinishFirstStartOperation(IOperationFeedback Feedback);
		private delegate KitDialogResult OpenModalDelegate();

		/// <summary>
		/// Section path made from Wo5Consts.PrgSectionBase followed by \Daten\, keeping the
		/// trailing backslash.
		/// </summary>
		private static String DataDir_PrgSection = Wo5Consts.PrgSectionBase + @"\Daten\";

		/// <summary>
		/// No setter stores its value, so nothing can be read back; every assignment is one message
		/// on the channel passed for that setting.
		/// </summary>
		private class FirstStartInfo
		{
			private ICallbackMessages<String> _ConnectionString;
			private ICallbackMessages<DataBaseTypes> _DbType;
			private ICallbackMessages<int> _SecurityLevel;
			private ICallbackMessages<Byte[]> _CompanyKey;
			private ICallbackMessages<Byte[]> _LicenseKey;

			public FirstStartInfo(ICallbackMessages<String> ConnectionString,
													  ICallbackMessages<DataBaseTypes> DbType,
														ICallbackMessages<int> SecurityLevel,
														ICallbackMessages<Byte[]> CompanyKey,
														ICallbackMessages<Byte[]> LicenseKey)
			{
				_ConnectionString = ConnectionString;
				_CompanyKey = CompanyKey;
				_DbType = DbType;
				_SecurityLevel = SecurityLevel;
				_LicenseKey = LicenseKey;

			}

			public String ConnectionString
			{
				set
				{
					try
					{
						_ConnectionString.SendMessage(value);
					}
					catch (Exception EE)
					{
						Trace.WriteLineIf(Loader.PublicTrace.TraceError, ErrorHandler.GetErrorDescription(EE), "FirstStartInfo");
						// In a setter, GetCurrentMethod returns the accessor name, such as
						// set_ConnectionString, so the rethrown exception records which setting
						// failed; a bare throw keeps the original stack trace.
						EE.Data["Context"] = MethodBase.GetCurrentMethod().Name;
						throw;
					}
				}
			}

			public DataBaseTypes DbType
			{
				set
				{
					try
					{
						_DbType.SendMessage(value);
					}
					catch (Exception EE)
					{
						Trace.WriteLineIf(Loader.PublicTrace.TraceError, ErrorHandler.GetErrorDescription(EE), "FirstStartInfo");
						EE.Data["Context"] = MethodBase.GetCurrentMethod().Name;
						throw;
					}
				}
			}

			public int SecurityLevel
			{
				set
				{
					try
					{
						_SecurityLevel.SendMessage(value);
					}
					catch (Exception EE)
					{
						Trace.WriteLineIf(Loader.PublicTrace.TraceError, ErrorHandler.GetErrorDescription(EE), "FirstStartInfo");
						EE.Data["Context"] = MethodBase.GetCurrentMethod().Name;
						throw;
					}
				}
			}

			public Byte[] CompanyKey
			{
				set
				{
					try
					{
						_CompanyKey.SendMessage(value);
					}
					catch (Exception EE)
					{
						Trace.WriteLineIf(Loader.PublicTrace.TraceError, ErrorHandler.GetErrorDescription(EE), "FirstStartInfo");
						EE.Data["Context"] = MethodBase.GetCurrentMethod().Name;
						throw;
					}
				}
			}

			public String LicenseKey
			{
				set
				{
					try
					{
						// The text is turned into bytes by SecurityCodeNumbers.ToBytes with 15 as
						// its second argument before sending, so a failed conversion is traced and
						// rethrown just like a failed send.
						Byte[] Data = SecurityCodeNumbers.ToBytes(value, 15);
						_LicenseKey.SendMessage(Data);
					}
					catch (Exception EE)
					{
						Trace.WriteLineIf(Loader.PublicTrace.TraceError, ErrorHandler.GetErrorDescription(EE), "FirstStartInfo");
						EE.Data["Context"] = MethodBase.GetCurrentMethod().Name;
						throw;
					}
				}
			}

			public void OnlineLicenseRequest()
			{
				try
				{
					// Aufgerufen mit leerer Key - Liste ==> Online
					Byte[] Data = new Byte[0];
					_LicenseKey.SendMessage(Data);
				}
				catch (Exception EE)
				{
					Trace.WriteLineIf(Loader.PublicTrace.TraceError, ErrorHandler.GetErrorDescription(EE), "FirstStartInfo");
					EE.Data["Context"] = MethodBase.GetCurrentMethod().Name;
					throw;
				}
			}

			public void RequestNetworkSharedLicense()
			{
				// Unlike every other member here, an exception is swallowed with no trace, so the
				// caller gets no sign that the request failed.
				try
				{
					// Null, not the empty array that OnlineLicenseRequest sends, keeps the two
					// requests apart on the same license channel.
					Byte[] Data = null;
					_LicenseKey.SendMessage(Data);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
