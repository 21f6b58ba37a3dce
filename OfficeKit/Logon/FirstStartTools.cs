/*
 * Handles first start and license changes: it checks for Windows administrator rights and can
 * restart the program elevated, then opens modal plugins that report database settings, keys and
 * license data back through callback message objects. CreateUserDbAccess and ChangeLicenseInfo run
 * the admin check first and only then their Imp helpers. Each helper builds message objects on one
 * lock object, passes their marshalled forms to a plugin and reads values only after the dialog
 * returns OK. CallDataBaseAdminstrationTools starts database tool plugins from a string array
 * whose layout depends on whether its first element contains a dot. DB_BackupAutomaticCheck and
 * the TrySolve methods fill such arrays from the current identity.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using System.Windows.Forms;
using Microsoft.Win32;
using SimmoTech.Utils.Serialization;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.ErrorHandling;
using static IxvoTia.OfficeKit.Managers;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Security;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.Wo5.GUITools;


namespace IxvoTia.OfficeKit.Logon
{
	
	/// <summary>
	/// Static helper class with no fields. Each call builds its own lock object and message
	/// objects, so no state carries over between calls.
	/// </summary>
	internal static class FirstStartTools
	{
		/// <summary>
		/// Returns true at once for a Windows administrator. Otherwise it asks the user. OK starts
		/// a second copy of the same executable elevated and ends this one by throwing. Cancel, or
		/// a failed start, returns false.
		/// </summary>
		internal static bool EnsureAdminForFirstStart()
		{
            if (!FrameworkSecurityHelper.IsWindowsAdministrator())
			{
                if (DialogResult.OK == OKMessageBox.Show(string.Format("Sie ben\u00F6tigen f\u00FCr den ersten Start einmalig Administrator-Rechte.{0}Dies ist n\u00F6tig um einen sicheren Datenbank-Zugriff zu konfigurieren.{0}{0}" +
							     "Bitte starten Sie das Programm mit der rechten Maustaste \u00FCber die Option{0}" +
                                 "\"als Administrator ausf\u00FChren\"{0}{0}" +
                                 "<OK> Programm erneut starten mit M\u00f6glichkeit zur Anmeldung als Administrator (empfohlen).{0}" +
                                 "<Abbruch> Programm beenden.", Environment.NewLine), 
                                 "Erster Start", 
                                 MessageBoxButtons.OKCancel, 
                                 MessageBoxIcon.Asterisk))
				{
                    // The "runas" verb makes the shell show the elevation prompt for the new
                    // process, so the new copy runs with administrator rights.
                    ProcessStartInfo psi = new ProcessStartInfo(Application.ExecutablePath);
					psi.Verb = "runas";
					try{Process.Start(psi);}
					catch{return false;}// User denies Admin-Rights
                    // This is reached only after the elevated copy has started. The caller never
                    // gets a return value here; the exception unwinds toward the shutdown
                    // handling.
                    throw new ErrorHandler.ForceShutDownException("Admin-Restart");
				}
				return false;
			}
			return true;
		}


		/// <summary>
		/// Every out value gets a default before anything can fail, so a false return still leaves
		/// all of them assigned: MsAccess, no connection string, the machine name, two fresh
		/// 20-byte random arrays, SecurityLevel int.MaxValue and no license. DebuggerStepThrough
		/// makes the debugger step over this method.
		/// </summary>
		[DebuggerStepThrough]
		internal static bool CreateUserDbAccess(out DataBaseTypes DbType, out string ConnectionString, out string ComputerName, out byte[] ComputerIdentity, out byte[] CompanyKey, out byte[] LicenseBytes, out int SecurityLevel)
		{
			DbType = DataBaseTypes.MsAccess;
			ConnectionString = null;
			ComputerName = Environment.MachineName;
            ComputerIdentity = CryptingHelpers.CreateRandomArray(20);
            CompanyKey = CryptingHelpers.CreateRandomArray(20);
			SecurityLevel = int.MaxValue;
			LicenseBytes = null;

			// 1. Check: is user the "Administrator" of the Computer?
			if(!EnsureAdminForFirstStart())
				{return false;}

			// The values are passed by ref so the dialog can overwrite some of them. ComputerName
			// and ComputerIdentity are never reassigned in the Imp, so the machine name and the
			// random identity are what the caller gets.
			bool retVal = CreateUserDbAccessImp(ref DbType, ref ConnectionString, ref ComputerName, ref ComputerIdentity, ref CompanyKey, ref LicenseBytes, ref SecurityLevel);
			return retVal;
		}

		/// <summary>
		/// Checks the code-access permission level first, then runs the first-start plugin dialog.
		/// It writes the ref values only when the dialog returns OK and all four required callbacks
		/// were set; otherwise the defaults from the caller remain.
		/// </summary>
		[DebuggerStepThrough]
		private static bool CreateUserDbAccessImp(ref DataBaseTypes DbType, ref string ConnectionString, ref string ComputerName, ref byte[] ComputerIdentity, ref byte[] CompanyKey, ref byte[] LicenseBytes, ref int SecurityLevel)
		{
			// Demands named permission sets from broadest to narrowest. The first Demand that does
			// not throw ends the chain and keeps its name; if all four throw, the label is
			// "Unbekannt". The notice box appears only when FullTrust itself was denied. For
			// example, if FullTrust and Everything fail but LocalIntranet succeeds, it shows
			// "LocalIntranet".
			string PermisionSetString = "FullTrust";
			PermissionSet PermissionsFull = new NamedPermissionSet("FullTrust");
			try{PermissionsFull.Demand();}
			catch
			{
				PermisionSetString = "Everything";
				PermissionsFull = new NamedPermissionSet("Everything");
				try{PermissionsFull.Demand();}
				catch
				{
					PermisionSetString = "LocalIntranet";
					PermissionsFull = new NamedPermissionSet("LocalIntranet");
					try{PermissionsFull.Demand();}
					catch
					{
						PermisionSetString = "Internet";
						PermissionsFull = new NamedPermissionSet("Internet");
						try{PermissionsFull.Demand();}
						catch
						{
							PermisionSetString = "Unbekannt";
						}
					}
				}
				MessageBox.Show("Sehr geehrter Tester,\nan dieser Stelle war in useren Testszenarien immer voller Zugriff auf den Rechner erlaubt.\nDies ist jetzt nicht der Fall.\nEs könnte daher zu uns unbekanntem unerwünschten Verhalten kommen.\nBitte melden Sie uns alle Auffälligkeiten bis zum nächsten Programmstart.\n\nBitte geben Sie als Kontext folgendes an:\n Rechte: " + PermisionSetString + " - erster Start\n\nDanke!", "BETA-Test");
			}

			// All message objects receive this same lock object instance.
			object lockObject = new object();

			FirstStartCallbackMessages<string> messageString = new FirstStartCallbackMessages<string>(lockObject);
			FirstStartCallbackMessages<DataBaseTypes> messageDbType = new FirstStartCallbackMessages<DataBaseTypes>(lockObject);
			FirstStartCallbackMessages<int> messageSecLevel = new FirstStartCallbackMessages<int>(lockObject);
			FirstStartCallbackMessages<byte[]> messageCompanyKey = new FirstStartCallbackMessages<byte[]>(lockObject);
			// The license message object is given the details-request object. The plugin also
			// receives the details-request object's marshalled form as its last argument.
			FirstStartLicenseDetailsRequestMessages messageLicenseDetailsRequestMessages = new FirstStartLicenseDetailsRequestMessages(lockObject);
			FirstStartLicenseCallbackMessages messageLicense = new FirstStartLicenseCallbackMessages(lockObject, messageLicenseDetailsRequestMessages);

			// The container holds the five callback objects while the plugin runs. The finally
			// block also disposes each of them explicitly.
			using(ObjectContainer<KITMarshalByRefObject> objectcontainer = new ObjectContainer<KITMarshalByRefObject>(new KITMarshalByRefObject[] {
				      messageString,
				      messageDbType,
				      messageSecLevel,
				      messageCompanyKey,
				      messageLicense}))
			{
				try
				{
					// The arguments are positional. Their order (string, database type, security
					// level, company key, license, license details request) must match what the
					// plugin named here takes.
					IModalUIPlugin plugin = ComponentManager.GetInstance().CreatePlugin<IModalUIPlugin>("KIT.DbAdminTools.FirstStart",
					                                                                                       messageString.Marshalled,
					                                                                                       messageDbType.Marshalled,
					                                                                                       messageSecLevel.Marshalled,
					                                                                                       messageCompanyKey.Marshalled,
					                                                                                       messageLicense.Marshalled,
					                                                                                       messageLicenseDetailsRequestMessages.Marshalled);

					using(PluginContainer<IModalUIPlugin> wharehouseOrderTakeOutPC = new PluginContainer<IModalUIPlugin>((MarshalByRefObject)plugin))
					{
						// Any result other than OK, including a cancel, returns false and leaves
						// the caller's defaults untouched.
						if(((IModalDialogUIHandling)wharehouseOrderTakeOutPC.Plugin).OpenModal() != KitDialogResult.OK)
							{return false;}

						// The connection string, database type, security level and company key
						// must all have been reported. The license is optional and is handled
						// below.
						if(!messageCompanyKey.IsSet ||
						   !messageString.IsSet ||
						   !messageDbType.IsSet ||
						   !messageSecLevel.IsSet)
							{return false;}

						ConnectionString = messageString.Value;
						DbType = messageDbType.Value;
						SecurityLevel = messageSecLevel.Value;
						// LicenseBytes is chosen in three steps. If the plugin delivered license
						// bytes, their serialized license info is used. Otherwise it stays null
						// when the NetworkLicenseCount switch is supported and no license was set.
						// In every other case CreateTestLicense is used, which itself returns null
						// when its caller check fails.
						CompanyKey = messageCompanyKey.Value;
						// LicenseBytes
						if(messageLicense.IsSet && messageLicense.LicenseBytes != null)
							{LicenseBytes = messageLicense.GetLicenseInfoBytes();}
						else if(OfficeKitConsts.Supports(OfficeKitConsts.SoftwareVersionSwitches.NetworkLicenseCount) && !messageLicense.IsSet && messageLicense.Value == null)
							{LicenseBytes = null;} // DemoLicense
						else{LicenseBytes = CreateTestLicense();}

						return true;
					}
				}
				finally
				{
					// Runs whether the dialog returned OK, was cancelled, or plugin creation
					// threw, so every callback object is released.
					messageString.Dispose();
					messageDbType.Dispose();
					messageSecLevel.Dispose();
					messageCompanyKey.Dispose();
					messageLicense.Dispose();
				}
			}
		}

		/// <summary>
		/// Same flow as EnsureAdminForFirstStart, but the caller supplies the prompt text and
		/// caption. It returns true only for an existing administrator.
		/// </summary>
		internal static bool IsAdminTestWithRestartOption(string InfoText, string InfoHeader)
		{
            if (!FrameworkSecurityHelper.IsWindowsAdministrator())
			{
                if (DialogResult.OK == OKMessageBox.Show(InfoText,
                                 InfoHeader, 
                                 MessageBoxButtons.OKCancel, 
                                 MessageBoxIcon.Asterisk))
				{
                    ProcessStartInfo psi = new ProcessStartInfo(Application.ExecutablePath);
					psi.Verb = "runas";
					try{Process.Start(psi);}
					catch{return false;}// User denies Admin-Rights
                    throw new ErrorHandler.ForceShutDownException("Admin-Restart");
				}
				return false;
			}
			return true;
		}
		/// <summary>
		/// Only Ask leads to the online-license question in ChangeLicenseInfo. Default and
		/// FileLicense both go straight to license-key entry.
		/// </summary>
		internal enum ChangeLicenseInfoMode
		{
			Default,
			FileLicense,
			Ask,
		}
		/// <summary>
		/// Runs the admin check, then optionally an online activation, then the key-entry dialog.
		/// LicenseRequired picks the opening sentence of the prompt and, together with
		/// CalledFromMenu, decides whether the user is asked about showing the window again. It
		/// returns true when either the online license or the key-entry dialog succeeds.
		/// </summary>
		[DebuggerStepThrough]
		internal static bool ChangeLicenseInfo(bool LicenseRequired, bool CalledFromMenu, ChangeLicenseInfoMode Mode, out byte[] LicenseBytes)
		{
			LicenseBytes = null;

			// 1. Check: is user the "Administrator" of the Computer?
            if (!IsAdminTestWithRestartOption(
                                String.Format((!LicenseRequired ? "Es wurde ein neues Lizenzpaket installiert.{0}{0}" : "Der System-Status erfordert eine Anpassung der Lizenzinformationen.{0}{0}") +
                                              "Damit Sie Ihre aktuelle Lizenz ver\u00E4ndern k\u00F6nnen m\u00FCssen Sie mit Administratorrechten angemeldet sein.{0}{0}" +
                                              "'OK'{0}-> Programm erneut starten. (M\u00f6glichkeit zur Anmeldung als Administrator. Dieses Vorgehen ist empfohlen).{0}{0}" +
                                              "'Abbrechen'{0}-> Programm mit alter Lizenz ausf\u00FChren.", Environment.NewLine), 
                                              "Das Lizenzpaket wurde installiert"
                ))
                {
                    LicenseBytes = null;
                    return false;
                }
				
			// Evaluation stops at the first false condition. The Yes/No question is shown only in
			// Ask mode with the OnlineLicence switch supported, and GetOnlineLicense runs only
			// after Yes. If activation fails, the method continues to key entry.
			if(Mode != ChangeLicenseInfoMode.FileLicense &&
			   OfficeKitConsts.Supports(OfficeKitConsts.SoftwareVersionSwitches.OnlineLicence) &&
			   Mode == ChangeLicenseInfoMode.Ask &&
                DialogResult.Yes == MessageBox.Show(
                        String.Format("Es gibt zwei M\u00F6glichkeiten der Lizenzfreischaltung:{0}" +
                                 	  " 1) Lizenzinstaller mit Lizenzkey{0}" +
							          " 2) OnlineLizenz{0}" +
                                 	  "Wollen Sie eine OnlineLizenz abholen und freischalten?",Environment.NewLine), 
                                 "Lizenzfreischaltung", 
                                 MessageBoxButtons.YesNo, 
                                 MessageBoxIcon.Question) &&
			   GetOnlineLicense(out LicenseBytes))
			{
			 	return true;
			}
			
			// Opening the registry key with write access serves as the permission check. If it
			// throws, an explanation is shown and the method returns false without opening the
			// key-entry dialog.
			RegistryKey wo5Key = null;
            // 2. Check: is user a "Admin" of the Framework-Permissions?
            try { wo5Key = RequiredComponents.Registry_Wo5Key(RegistryPermissionAccess.Write); }
            catch {
				if(wo5Key != null){wo5Key.Close();}
                MessageBox.Show(String.Format("Es wurde ein neues Lizenzpaket installiert.{0}{0}" +
							           "Sie sind als Windows Administrator angemeldet, verf\u00FCgen zur \u00C4nderung{0}"+
							           "ihrer aktuellen Lizenz aber trotzdem nicht \u00FCber die n\u00F6tigen Rechte.{0}{0}" +
							           "Um die Lizenz ver\u00E4ndern zu k\u00F6nnen \u00FCberpr\u00FCfen/\u00C4ndern Sie die .Net-Rechte dieses Programms (.Net Sicherheit):{0}{0}"+
							           "Voller Funktionsumfang ist derzeit nur mit \"FULLTRUST\" m\u00F6glich.", 
                                       Environment.NewLine), 
                                       "Lizenzpaket wurde installiert",
                                       MessageBoxButtons.OK, 
                                       MessageBoxIcon.Information);
                LicenseBytes = null;
                return false;
            }

            // A using block accepts a null key, and the SetValue below checks for null, so a null
            // result from Registry_Wo5Key does not throw here.
            using (wo5Key)
            {
                bool isSuccesful = ChangeLicenseInfoImp(ref LicenseBytes);

                // NewLicenseAvailable is reset to 0 after a successful entry. On a cancelled entry
                // it is reset only when the license is not required, the call did not come from
                // the menu, and the user answers No. The default button is No. For example, a
                // required license that is cancelled leaves the value unchanged, and no question
                // is shown.
                if (isSuccesful ||
                    (!LicenseRequired && !CalledFromMenu &&
                     DialogResult.No == MessageBox.Show(String.Format("Die Lizenzeingabe wurde abgebrochen.{0}{0}Soll das Fenster f\u00FCr die " +
                                                             "Lizenz-Code Eingabe{0}beim n\u00E4chsten" +
                                                             " Start erneut angezeigt werden?", Environment.NewLine),
                                                             "WinOffice pro 5.3",
                                                             MessageBoxButtons.YesNo, 
                                                             MessageBoxIcon.Question,
                                                             MessageBoxDefaultButton.Button2)))
                {
                    if(wo5Key != null)
                        wo5Key.SetValue("NewLicenseAvailable", 0, RegistryValueKind.DWord);
                }


                return isSuccesful;
            }
        }



		/// <summary>
		/// Builds a test license only if two checks pass on the strong name of the caller that
		/// GetCallingStrongName reports. The low byte of IdentifyPublicKey must equal 1, and the
		/// public key must match the one of License's assembly. It then serializes a TestLicense_53
		/// and wraps it in a serialized LicenseInfo. Otherwise it traces an error with the caller's
		/// full name and returns null.
		/// </summary>
		[DebuggerStepThrough]
		internal static byte[] CreateTestLicense()
		{
			AssemblyName assemblyName;
			AssemblyName licenseAssemblyName;
			StrongName sn = FrameworkSecurityHelper.GetCallingStrongName(out assemblyName);

            // The public key blobs are compared through their string form, so key contents are
            // compared, not object references.
            if (((int)FrameworkSecurityHelper.IdentifyPublicKey(sn) & 0xFF) == 1 &&
			    sn.PublicKey.ToString() == FrameworkSecurityHelper.GetStrongName(typeof(License).Assembly, out licenseAssemblyName).PublicKey.ToString())
			{
				return new LicenseInfo(new TestLicense_53().SerializeToBuffer(), null).SerializeToBuffer();
			}
			else
			{
				Trace.TraceError("##Illegal call to TestLicense creation by Assembly "+assemblyName.FullName);
				return null;
			}
		}

		/// <summary>
		/// Opens the key-entry plugin with a single license message that has no details-request
		/// object. OK with no license bytes still returns true, with LicenseBytes set to null. Any
		/// other result returns false without assigning LicenseBytes.
		/// </summary>
		[DebuggerStepThrough]
		private static bool ChangeLicenseInfoImp(ref byte[] LicenseBytes)
		{
			object lockObject = new object();
			FirstStartLicenseCallbackMessages messageLicense = new FirstStartLicenseCallbackMessages(lockObject, null);
			using(ObjectContainer<KITMarshalByRefObject> objectContainer = new ObjectContainer<KITMarshalByRefObject>(new KITMarshalByRefObject[] {messageLicense}))
			{
				try
				{
					IModalUIPlugin plugin = ComponentManager.GetInstance().CreatePlugin<IModalUIPlugin>("KIT.DbAdminTools.EnterLisenceKey", messageLicense.Marshalled);

					using(PluginContainer<IModalUIPlugin> pluginContainer = new PluginContainer<IModalUIPlugin>((MarshalByRefObject)plugin))
					{
						KitDialogResult result = ((IModalDialogUIHandling)pluginContainer.Plugin).OpenModal();
                        if (result != KitDialogResult.OK)
                            return false;

                        if(messageLicense.IsSet && messageLicense.LicenseBytes != null)
						{
							LicenseBytes = messageLicense.GetLicenseInfoBytes();
						}
						else
						{
							LicenseBytes = null;
						}

						return true;
					}
				}
				finally
				{
					messageLicense.Dispose();
				}
			}
		}


		/// <summary>
		/// Recognizes the four nested test license types. A null license gives false, because "is"
		/// is false for null.
		/// </summary>
		internal static bool IsTestLicense(License License)
		{
			return (License is TestLicense || License is TestLicense_51 || License is TestLicense_52 || License is TestLicense_53);
		}


		/// <summary>
		/// The test license types differ only in their base class. Each passes today's date and
		/// spans of 50 and 10 days to its base constructor, and reports FirstStartTools as
		/// MementoOwnerType. CreateTestLicense builds only TestLicense_53; the other types are only
		/// recognized by IsTestLicense.
		/// </summary>
		private sealed class TestLicense : License, IOwnedDataSerializableAndRecreatable, IOwnedDataSerializable, ISerializationDataNesting
		{
            public TestLicense() : base(DateTime.Today, TimeSpan.FromDays(50), TimeSpan.FromDays(10)) {
            }

			public override Type MementoOwnerType { get {return typeof(FirstStartTools);} }

		}

		private sealed class TestLicense_51 : License_51, IOwnedDataSerializableAndRecreatable, IOwnedDataSerializable, ISerializationDataNesting
		{
			public TestLicense_51()
                : base(DateTime.Today, TimeSpan.FromDays(50), TimeSpan.FromDays(10))
            { }
			
			public override Type MementoOwnerType { get {return typeof(FirstStartTools);} }
		}

		private sealed class TestLicense_52 : License_52, IOwnedDataSerializableAndRecreatable, IOwnedDataSerializable, ISerializationDataNesting
		{
            public TestLicense_52()
                : base(DateTime.Today, TimeSpan.FromDays(50), TimeSpan.FromDays(10))
            { }
			
			public override Type MementoOwnerType { get {return typeof(FirstStartTools);} }

		}

		private sealed class TestLicense_53 : License_53, IOwnedDataSerializableAndRecreatable, IOwnedDataSerializable, ISerializationDataNesting
		{
            public TestLicense_53()
                : base(DateTime.Today, TimeSpan.FromDays(50), TimeSpan.FromDays(10))
            { }
			
			public override Type MementoOwnerType { get {return typeof(FirstStartTools);} }

		}

		/// <summary>
		/// Passes CreatePlugin as a factory delegate, so ActivateMainLicense can open its own
		/// plugins and return the license bytes through the out parameter.
		/// </summary>
		internal static bool GetOnlineLicense(out byte[] LicenseBytes)
		{
			return OnlineLicense.ActivateMainLicense( "WinOffice",
                                                      "Wo53",
                                                      ComponentManager.GetInstance().CreatePlugin<IModalUIPlugin>,
			                                          out LicenseBytes);
		}

        /// <summary>
        /// Param is read with "as", so a non-string argument becomes a null backup time and the
        /// call goes on. A null Param does nothing. The array starts with a name that has no dot,
        /// so CallDataBaseAdminstrationTools takes its short branch. That branch maps only the
        /// first four elements into its dictionary, by position.
        /// </summary>
        internal static void DB_BackupAutomaticCheck(object Param)
		{
            if (Param != null)
            {
                string backuptimeString = Param as string;

                int ClientSideUserID = PrincipalAccess.CurrentIdentity.BenutzerID;
                string ClientSideUserID_asString = ClientSideUserID.ToString();
                string ClientDataBaseName = PrincipalAccess.SelectedDataBase;
                string ClientCompID_asString = FrameworkSecurity.SecurityCodeNumbers.ToString(PrincipalAccess.CurrentIdentity.ComputerUID);
                string ClientComapny_asString = FrameworkSecurity.SecurityCodeNumbers.ToString(PrincipalAccess.CurrentIdentity.CompanyKey);
                string[] Param_ = new string[] {"DB_BackupAutomaticCheck", backuptimeString, ClientDataBaseName, ClientSideUserID_asString, ClientCompID_asString, ClientComapny_asString};
                FirstStartTools.CallDataBaseAdminstrationTools(Param_);
            }
		}



		/// <summary>
		/// A null or empty array returns false. Otherwise the active splash screen, if there is
		/// one, is hidden while a tool dialog runs and is shown again in finally.
		/// </summary>
		internal static bool CallDataBaseAdminstrationTools(string[] callargs)
		{
            if (callargs == null || callargs.Length == 0)
                return false;

			SplashScreenBase splashscreen = ((Form.ActiveForm as SplashScreenBase));
			if(splashscreen != null)
				{splashscreen.Visible = false;}

			try
			{
                int BenutzerID;

                // In this branch the array needs eight elements: [0] plugin name, [1] connection
                // string (also given to the database manager), [2] database name, [3] user id, [4]
                // and [5] security-code strings turned into byte arrays, [6] and [7] integers. If
                // [3] does not parse, the method returns false. Too few elements throw
                // IndexOutOfRangeException, and int.Parse throws on bad input.
                if (callargs[0].Contains("."))
				{
                    if (Debugger.IsAttached)
                        Debugger.Launch();

                    if(! int.TryParse(callargs[3], out BenutzerID))
						return false;

                    var manager = ComponentManager.GetInstance();
                    // Registers every assembly in Plugins/KIT_Required that carries PluginInfo
                    // before the requested plugin is created, so names from that folder resolve.
                    // Assemblies without PluginInfo are skipped.
                    var Plugins = manager.CheckFolderForPlugins(Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Plugins/KIT_Required"));

                    foreach (RemoteLoader.AssemblyInfo Plugin in Plugins)
                    {
                        if (Plugin.PluginInfo != null)
                        {
                            manager.AddPluginsToFramework(Plugin, true);
                        }
                    }

                    // The equality test needs Control to be the only modifier key held at this
                    // moment. Ctrl+Shift does not open the folder picker.
                    if (Control.ModifierKeys == Keys.Control)
                    {
                        using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
                        {
                            folderDialog.Description = "Externen Plugin Ordner wählen";
                            DialogResult folderResult = folderDialog.ShowDialog();
                            if (folderResult == DialogResult.OK || folderResult == DialogResult.Yes)
                            {
                                Plugins = manager.CheckFolderForPlugins(folderDialog.SelectedPath);
                                foreach (RemoteLoader.AssemblyInfo ExternalPlugin in Plugins)
                                {
                                    if (ExternalPlugin.PluginInfo != null)
                                    {
                                        manager.AddPluginsToFramework(ExternalPlugin, false);
                                    }
                                }
                            }
                        }
                    }

                    // If no database manager is created, this branch skips the dialog and the
                    // method reaches the final return true.
                    var dbManager = manager.CreatePlugin<IDataBaseManager>("KIT.DataBaseManager.Default", callargs[1]);

                    if (dbManager != null)
					{
                        var plugin = manager.CreatePlugin<IModalUIPlugin>(callargs[0], callargs[1], callargs[2], BenutzerID, FrameworkSecurity.SecurityCodeNumbers.ToShortestByteArray(callargs[4]), FrameworkSecurity.SecurityCodeNumbers.ToShortestByteArray(callargs[5]), int.Parse(callargs[6]), int.Parse(callargs[7]));

						if(plugin == null) { return false; }

						// For this name no dialog opens. An internal DbAdminTools creation request
						// is sent with the backup parameters, and the method returns true.
						if(callargs[0] == "DB_BackupAutomaticCheck")
						{
							manager.RemoteLoader_PluginCreationRequested("#Internal.DbAdminTools", new RemoteLoader.ParamContainer("DB_BackupAutomatic", "WithoutQuery"));
							return true;
						}

						using(PluginContainer<IModalUIPlugin> pluginContainer = new PluginContainer<IModalUIPlugin>((MarshalByRefObject)plugin))
						{
							// The plugin receives a fresh object bag holding the shared
							// configuration manager and this call's database manager. Initialize
							// must run before OpenModal.
							FrameworksGlobalObjects FrameworkObjectBagInstance = new FrameworksGlobalObjects();
							FrameworkObjectBagInstance.ConfiguratonManager = RequiredComponentsManager.GetInstance().ObjectBag.ConfiguratonManager;
                            FrameworkObjectBagInstance.DataBaseManager = dbManager;
							pluginContainer.Plugin.Initialize(null, FrameworkObjectBagInstance);

                            if (((IModalDialogUIHandling)pluginContainer.Plugin).OpenModal() != KitDialogResult.OK)
								{return false;}

							return true;
						}
					}
				}
				else
				{
					// In this branch the name gets the "KIT.DbTools." prefix. Up to three further
					// elements go into the dictionary under fixed keys, and any later ones are
					// ignored. For example, {"Repair","conn"} creates "KIT.DbTools.Repair" with
					// only ConStr_DBBenutzer set.
					int callargCount = callargs.Length;
					string plugin_name = "KIT.DbTools."+callargs[0];
                    IModalUIPlugin Plugin = null;

                    if (callargCount > 1)
                    {
                        var parameter = new Dictionary<string, string>();
                        parameter.Add("ConStr_DBBenutzer", callargs[1]);

                        if (callargCount > 2)
                            { parameter.Add("DBName_DBDaten", callargs[2]); }

                        if (callargCount > 3)
                            { parameter.Add("BenutzerID", callargs[3]); }

                        Plugin = ComponentManager.GetInstance().CreatePlugin<IModalUIPlugin>(plugin_name, parameter);
                    }
                    else
                    {
                        Plugin = ComponentManager.GetInstance().CreatePlugin<IModalUIPlugin>(plugin_name);
                    }

					if(Plugin == null)
					{
						return false;
					}

					// Without administrator rights the backup check does not open its dialog. The
					// empty using block releases the created plugin at once, and then the internal
					// backup request is sent; the method returns false. Administrators get the
					// normal dialog.
					if(callargs[0] == "DB_BackupAutomaticCheck" && !FrameworkSecurityHelper.IsWindowsAdministrator())
					{
						using(new PluginContainer<IModalUIPlugin>((MarshalByRefObject)Plugin)) {}
						ComponentManager.GetInstance().RemoteLoader_PluginCreationRequested("#Internal.DbAdminTools", new RemoteLoader.ParamContainer("DB_BackupAutomatic", "WithoutQuery"));
						return false;
					}

					using(PluginContainer<IModalUIPlugin> pluginContainer = new PluginContainer<IModalUIPlugin>((MarshalByRefObject)Plugin))
					{
                        if (((IModalDialogUIHandling)pluginContainer.Plugin).OpenModal() != KitDialogResult.OK)
						{return false;}

						return true;
					}
				}
				return true;
			}
			finally
			{
				// Restores the splash screen on every exit path, including exceptions and early
				// returns.
				if (splashscreen!=null)
				{splashscreen.Visible = true;}
			}
		}

        /// <summary>
        /// Shows a warning, then opens the tenant administration plugin. Its name contains a dot,
        /// so it takes the eight-element branch, with user id, computer id and company key taken
        /// from the current identity. The result is whether that dialog returned OK.
        /// </summary>
        internal static bool TrySolveInavailableDataDbPath(string DataDbName, DataBaseTypes dataBaseTypes, string UserCon, int LicUserCount, int MandantCount)
		{
            MessageBox.Show(string.Format("Die Daten des ausgewählten Mandanten konnten nicht gefunden werden!{0}{0}Eventuell wurden die Daten gelöscht, verschoben oder der Name des Datenverzeichnisses hat sich geändert.{0}Es wird jetzt die Mandantenverwaltung geöffnet. Dort können Sie den Mandanten suchen, bzw. einen neuen Mandanten anlegen.",Environment.NewLine), "Daten wurden nicht gefunden", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            return CallDataBaseAdminstrationTools(new string[]{"KIT.MandantenVerwaltung.Allgemein+Mandanten", 
                                                               UserCon, 
                                                               DataDbName, 
                                                               PrincipalAccess.CurrentIdentity.BenutzerID.ToString(),
                                                               FrameworkSecurity.SecurityCodeNumbers.ToString(PrincipalAccess.CurrentIdentity.ComputerUID),
                                                               FrameworkSecurity.SecurityCodeNumbers.ToString(PrincipalAccess.CurrentIdentity.CompanyKey), 
                                                               LicUserCount.ToString(), 
                                                               MandantCount.ToString()});
		}
        /// <summary>
        /// Same call as TrySolveInavailableDataDbPath, but the warning says the database could not
        /// be opened, so the user can start a repair in tenant administration.
        /// </summary>
        internal static bool TrySolveInCorrectDataDb(string DataDbName, DataBaseTypes dataBaseTypes, string UserCon, int LicUserCount, int MandantCount)
		{
            MessageBox.Show(string.Format("Die Datenbank konnte nicht geöffnet werden!{0}{0}Eventuell ist die Datendatei verletzt.{0}Es wird jetzt die Mandantenverwaltung geöffnet. Dort können Sie die Reparatur ausführen.",Environment.NewLine), "Daten wurden nicht gefunden", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            return CallDataBaseAdminstrationTools(new string[]{"KIT.MandantenVerwaltung.Allgemein+Mandanten", 
                                                               UserCon, 
                                                               DataDbName, 
                                                               PrincipalAccess.CurrentIdentity.BenutzerID.ToString(),
                                                               FrameworkSecurity.SecurityCodeNumbers.ToString(PrincipalAccess.CurrentIdentity.ComputerUID),
                                                               FrameworkSecurity.SecurityCodeNumbers.ToString(PrincipalAccess.CurrentIdentity.CompanyKey), 
                                                               LicUserCount.ToString(), 
                                                               MandantCount.ToString()});
		}
	}
}
