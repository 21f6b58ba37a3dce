/*
 * Provides a Windows Forms base for modal UI plugins that ties the form into the plugin host. The
 * host calls Initialize with the init info and the global object bag, which are stored before the
 * overridable parameterless Initialize runs. A configuration id may hold two parts joined by "+",
 * and ConfigIdP and ConfigIdF read those parts lazily. When the form is shown, any required
 * license, either set explicitly or taken from a menu entry, is looked up through PluginLicense,
 * which calls back into the overridable missing-license, validity and state handlers. A failed
 * lookup runs NoLicenseAction, which disables the form and throws a fatal plugin error.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;

using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.RemoteLoader;
using static IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo;
using IxvoTia.OfficeKit.Logon;
using static IxvoTia.OfficeKit.Logon.PrincipalAccess.LizenceManagement;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Plugin.HandlingImplementations;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;

using IxvoTia.Wo5.GUIBase.Properties;

using License = IxvoTia.OfficeKit.Logon.License;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
	#region [[  KitPluginForm :...  ]]
	public class KitPluginForm : 
		KITKryptonForm, 
		IPlugin, 
		IPluginEqualityHandling, 
		IKitLifetimeHandling,
		IKitCallbackHandling,
		IPluginHelperHandling, IProvidePluginInitInfoDelegate
	{
		#region fields
		private IContainer components;
		private PluginInitInfo _PluginInit;
		/// <summary>
		/// Caches for ConfigIdP and ConfigIdF; null means not yet computed, and once set they are
		/// never recomputed.
		/// </summary>
		protected string configIdP = null;
		protected string configIdF = null;
		
		private FrameworksGlobalObjects _ObjectBag;
		#endregion fields

		#region private delegate void DisposeInvoker(bool disposing)
		/// <summary>
		/// Matches Dispose(bool), so a dispose request from another thread can be marshalled to the
		/// UI thread with BeginInvoke.
		/// </summary>
		private delegate void DisposeInvoker(bool disposing);
		#endregion private delegate void DisposeInvoker(bool disposing)

		#region protected override void Dispose( bool disposing )
		protected override void 
		Dispose( bool disposing )
		{
			// Off the UI thread with disposing true, disposal is queued on the UI thread and this
			// call returns at once; the queued call re-enters with true on the UI thread. A call
			// with disposing false runs on the current thread.
			if ( this.InvokeRequired )
			{
				if ( disposing )
				{
					this.BeginInvoke( new DisposeInvoker( this.Dispose ), new Object[] { true } );
					return;
				}
			}
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion protected override void Dispose( bool disposing )

		#region private void InitializeComponent()
		
		private void 
		InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Text = "KitPluginForm";			
		}
		#endregion private void InitializeComponent()

		public KitPluginForm()
		{
			ApplicationErrorHandling.AddGlobalErrorHandler();
			
			InitializeComponent();			
			
			this.Icon = Resources.Wo5Logo;
		}

		#region public Type PluginType { get; }
		public Type 
		PluginType
		{
			get
			{
				// Always reports IModalUIPlugin as the plugin kind, whatever the derived form is.
				return typeof(IModalUIPlugin);
			}
		}
		#endregion public Type PluginType { get; }

		#region protected PluginInitInfo PluginInit { get; }
		protected PluginInitInfo 
		PluginInit
		{
			get
			{
				return _PluginInit;
			}
		}
		#endregion protected PluginInitInfo PluginInit { get; }

		#region multiple configID's support

		#region protected string ConfigId { get; }
		protected string 
		ConfigId
		{
			get
			{
				// Throws NullReferenceException if read before Initialize has supplied init info.
				return this.PluginInit.ConfigurationId;
			}
		}
		#endregion protected string ConfigId { get; }

		#region protected string ConfigIdP { get; }
		
		#region {{ stringSeparators }}
		/// <summary>
		/// Separator between the two parts of a compound configuration id, e.g. "A+B" splits into
		/// "A" and "B".
		/// </summary>
		private string[] stringSeparators = new string[] { "+" };
		#endregion {{ stringSeparators }}

		protected string 
		ConfigIdP
		{
			get
			{
				if (this.configIdP == null)
				{
					string[] IdParts = this.ConfigIdParts();
					
					// Only a compound id yields a prefix: "A+B" gives "A", while a plain "A" (one
					// part) gives an empty string, not "A"; "A+B+C" also gives "A".
					if (IdParts.Length > 1)
					{
						this.configIdP = IdParts[0];
					}
					else
					{
						this.configIdP = String.Empty;
					}
				}
				
				return this.configIdP;
			}
		}
		#endregion protected string ConfigIdP { get; }

		#region protected string ConfigIdF { get; }
		protected string 
		ConfigIdF
		{
			get
			{
				if (this.configIdF == null)
				{
					string[] IdParts = this.ConfigIdParts();
					if (IdParts.Length > 1)
					{
						// Takes the second part: "A+B" gives "B", and "A+B+C" also gives "B", so
						// any further parts are ignored.
						this.configIdF = this.ConfigIdParts()[1];
					}
					else
					{
						this.configIdF = String.Empty;
					}
				}
				
				return this.configIdF;
			}
		}
		#endregion protected string ConfigIdF { get; }

		private string[] ConfigIdParts()
		{
			// StringSplitOptions.None keeps empty parts, so "+B" gives an empty first part and "B"
			// as the second.
			return this.ConfigId.Split(stringSeparators, StringSplitOptions.None);
		}

		#endregion multiple configID's support

		#region public void Initialize(PluginInitInfo PluginInit, FrameworksGlobalObjects ObjectBag)
		public void 
		Initialize(PluginInitInfo PluginInit, FrameworksGlobalObjects ObjectBag)
		{
			// Init info is kept from the first call only and later calls cannot replace it, while
			// the object bag is overwritten and the derived Initialize runs again on every call.
			if (_PluginInit == null) _PluginInit = PluginInit;
			_ObjectBag = ObjectBag;
			
			this.Initialize();
		}
		#endregion public void Initialize(PluginInitInfo PluginInit, FrameworksGlobalObjects ObjectBag)

		#region GetPluginInfo
		/// <summary>
		/// Builds plugin info from the object bag, the configuration id (null while there is no
		/// init info, which keeps ConfigId from throwing), the storage folder of the concrete
		/// form's assembly, and that assembly's name.
		/// </summary>
		PluginInfo 
		IPluginHelperHandling.GetPluginInfo()
		{
			Assembly ThisPluginAssembly = this.GetType().Assembly;
			
			PluginInfo ThisPluginHandlingInfo = 
				new PluginInfo(this.ObjectBag, 
				this.PluginInit == null ? null : this.ConfigId, 
				OfficeKitHelpers.GetAssemblyStorageFolder(ThisPluginAssembly), 
				ThisPluginAssembly.GetName());
			
			return ThisPluginHandlingInfo;
		}
		#endregion GetPluginInfo

		#region protected FrameworksGlobalObjects ObjectBag { get; }
		protected FrameworksGlobalObjects 
		ObjectBag
		{
			get
			{
				return _ObjectBag;
			}
		}
		#endregion protected FrameworksGlobalObjects ObjectBag { get; }

		#region protected virtual void Initialize()
		/// <summary>
		/// Hook for derived forms; it runs at the end of every Initialize(PluginInitInfo,
		/// FrameworksGlobalObjects) call, after the init info and object bag are in place.
		/// </summary>
		protected virtual void 
		Initialize()
		{
			;
		}
		#endregion protected virtual void Initialize()

		#region protected string RequiredLicense { get; set; }
		private string requiredLicense;
		protected string 
		RequiredLicense
		{
			set
			{
				this.requiredLicense = value;
			}
			get
			{
				// An explicitly set value wins, even an empty string, which turns off the check in
				// OnShown. Otherwise the menu entry's license is used when the GUI info is a
				// MenuEntryInfo, and an empty string is returned in every other case.
				if (this.requiredLicense != null) return this.requiredLicense;
				
				if (this._PluginInit != null && this._PluginInit.GuiInfo is MenuEntryInfo)
				{
					return ((MenuEntryInfo)this._PluginInit.GuiInfo).RequiredLicense;
				}
				
				return String.Empty;
			}
		}
		#endregion protected string RequiredLicense { get; set; }

		#region public bool IsEqual(IPluginEqualityHandling Testee)
		public bool 
		IsEqual(IPluginEqualityHandling Testee)
		{
			return PluginEqualityHandling.IsEqual(this, Testee);
		}
		#endregion public bool IsEqual(IPluginEqualityHandling Testee)

		#region public bool IsEqualInstance(IPluginEqualityHandling Testee)
		public bool 
		IsEqualInstance(IPluginEqualityHandling Testee)
		{
			return PluginEqualityHandling.IsEqualInstance(this, Testee);
		}
		#endregion public bool IsEqualInstance(IPluginEqualityHandling Testee)

		#region public bool IsEqualType(IPluginEqualityHandling Testee)
		public bool 
		IsEqualType(IPluginEqualityHandling Testee)
		{
			return PluginEqualityHandling.IsEqualType(this, Testee);
		}
		#endregion public bool IsEqualType(IPluginEqualityHandling Testee)
		
		#region #  ##  IKitCallbackHandling Member ##  #

		#region  public virtual void KitCallBack(string CallBackId)
		public virtual void 
		KitCallBack(string CallBackId)
		{
		}
		#endregion  public virtual void KitCallBack(string CallBackId)

		#region  public virtual void KitCallBack(string CallBackId, params object[] Params)
		public virtual void 
		KitCallBack(string CallBackId, params object[] Params)
		{
		}
		#endregion  public virtual void KitCallBack(string CallBackId, params object[] Params)

		#endregion #  ##  IKitCallbackHandling Member ##  #
		
		#region IProvidePluginInitInfoDelegate []Member

		#region GetDelegate()
		GetInitInfoDelegate 
		IProvidePluginInitInfoDelegate.GetDelegate()
		{
			// The delegate reads PluginInit when it is invoked, not when it is created, so it
			// returns the current value, which is null before Initialize.
			return delegate()
			{
				return this.PluginInit;
			};
		}
		#endregion GetDelegate()

		#endregion IProvidePluginInitInfoDelegate []Member		

		#region __________ base methods __________  (plugin lifecycle) __________
		
		#region ##__________ protected override void OnShown(EventArgs e) __________##
		
		#region protected override void OnShown(EventArgs e)

		protected override void 
		OnShown(EventArgs e)
		{
			// The license check runs after base.OnShown, so the form is already visible when
			// NoLicenseAction disables it.
			base.OnShown(e);

			if(!String.IsNullOrEmpty(this.RequiredLicense))
			{
				this.CheckPluginLicense(this.RequiredLicense);
			}			
		}
		#endregion

		#region protected void CheckPluginLicense(string LicenseUID)
		
		#region protected void CheckPluginLicense(string LicenseUID)
      protected void
      CheckPluginLicense(string LicenseUID)
      {
			string LicError;

			// GetLicenseFromDb receives three overridable handlers: one to obtain a missing
			// license, one to judge validity and one to react to the license state. LicError is
			// not read; only a false result leads to NoLicenseAction.
			if (!PluginLicense.GetLicenseFromDb(
				LicenseUID,
				this.HandleMissingPluginLicense,
				this.IsPluginLicenseValid,
				this.HandleLicenseState,				
				out LicError
				))
			{
				NoLicenseAction();
			}
      }
		#endregion

		#region protected virtual void NoLicenseAction()
		protected virtual void 
		NoLicenseAction()
		{
			// Sets Abort and disables the form before the owner-less message box appears; the
			// method then always ends by throwing FatalPluginErrorException, which propagates out
			// through CheckPluginLicense and OnShown.
			this.DialogResult = DialogResult.Abort;
			this.Enabled = false;
			
			MessageBox.Show(null, "Zur Nutzung dieser Komponente liegt keine gültige Lizenz vor. Das Plugin wird geschlossen!"
				, "Lizenz", 
				MessageBoxButtons.OK, MessageBoxIcon.Information);

			throw new ErrorHandler.FatalPluginErrorException(null);
		}
		#endregion protected virtual void NoLicenseAction()

		#region ModalUIPluginFactory

		#region private static IModalUIPlugin ModalUIPluginFactory(string CreationID, params object[] Parameters)
		
		private static IModalUIPlugin 
		ModalUIPluginFactory(string CreationID, params object[] Parameters)
		{
			// Creates a plugin through the local loader; the as-cast yields null when the instance
			// is not an IModalUIPlugin. Online activation receives this method as its factory.
			return 
				Loader.GetLocalLoader().CreatePluginInstance(CreationID, Parameters) as IModalUIPlugin;
		}
		#endregion

		#region protected virtual License HandleMissingPluginLicense(string LicenseUID)
		protected virtual License 
		HandleMissingPluginLicense(string LicenseUID)
		{
			string _ProductID = "WinOffice";
			string _WorkingAreaID = "Wo53";

			License[] AvailableLicenses;
			License PluginLicense;
			
			// Tries online activation for this single license UID with fixed product and
			// working-area identifiers. On success the returned licenses are searched first for
			// the UID itself and then for its test-license UID. Returns null when activation fails
			// or neither UID is found.
			if (OnlineLicense.ActivatePluginLicense(_ProductID, _WorkingAreaID, new string[]{LicenseUID}, 
						ModalUIPluginFactory, out AvailableLicenses))
			{
				if (OnlineLicense.GetPluginLicenseWithUID(LicenseUID, AvailableLicenses, out PluginLicense))
				{
					return PluginLicense;
				}
				if (OnlineLicense.GetPluginLicenseWithUID(OnlineLicense.GetLicenseTestUID(LicenseUID), AvailableLicenses, out PluginLicense))
				{
					return PluginLicense;
				}
			}
			
			return null;
		}  
		#endregion protected virtual License HandleMissingPluginLicense(string LicenseUID)
		
		#endregion ModalUIPluginFactory

		#region protected virtual bool IsPluginLicenseValid(License PluginLicense)
		protected virtual bool 
		IsPluginLicenseValid(License PluginLicense)
		{
			// Null counts as invalid; otherwise the result is License.IsValid.
			if (PluginLicense == null)
			{
				return false;
			}
			if (PluginLicense.IsValid)
			{
				return true;
			}
			
			return false;
		}  
		#endregion protected virtual bool IsPluginLicenseValid(License PluginLicense)

		#region protected virtual void HandleLicenseState(LizenceState LicState)
		protected virtual void 
		HandleLicenseState(LizenceState LicState)
		{
			// Every state is listed but none triggers any action; derived forms override this
			// method to respond.
			switch (LicState)
			{
				case LizenceState.Expired:
					break;
				case LizenceState.FreeOrganizationAccount:
					break;
				case LizenceState.Invalid:
					break;
				case LizenceState.Maintenance:
					break;
				case LizenceState.NoLizence:
					break;
				case LizenceState.RevisionMode:
					break;
				case LizenceState.SecurityDelay:
					break;
				case LizenceState.Unknown:
					break;
				case LizenceState.Valid:
					break;
			}
		}
		#endregion protected virtual void HandleLicenseState(LizenceState LicState)
		#endregion protected void CheckPluginLicense(string LicenseUID)
		#endregion ##__________ protected override void OnShown(EventArgs e) __________##

		#endregion __________ base methods __________  (plugin lifecycle) __________
	}
	#endregion [[  KitPluginForm :...  ]]
}
