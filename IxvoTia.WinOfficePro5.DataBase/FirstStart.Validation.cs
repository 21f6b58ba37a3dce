/*
 * Runs a first-start wizard that collects the license, the deployment mode (single seat, server or
 * client) and the data-migration choice, checks each wizard page, and then creates or attaches the
 * databases. The constructor wraps the host's callbacks in FirstStartInfo and hands out a
 * license-details callback. When that callback fires, it stores the packed LicenseDetails value
 * that the page-update and label code read later. Pressing OK hides the form and runs the version,
 * deployment and migration checks in that order. It then runs the database work on an
 * OperationThread, waits for its bool result, and finally passes the security level and company
 * key back and writes the attach or create settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.WinForms;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;
using Tools = IxvoTia.OfficeKit.Helpers.OfficeKitHelpers;

namespace IxvoTia.WinOfficePro5.DataBase
{
	public partial class FirstStart : KitWindow, IModalUIPlugin
	{
		#region Constructors


		/// <summary>
		/// instantiates the form using callback objects to retrieve and transmit
		/// eshential properties that constitute the database connection
		/// </summary>
		/// <param name="ConnectionString">the callback object retaining the conneciton string</param>
		/// <param name="DbType">the callback object that encloses the database type</param>
		/// <param name="SecurityLevel">the callback object denoting the current security level</param>
		/// <param name="LicenseKey">the callback object denoting the current license key</param>
		/// <param name="CompanyKey">the callback object denoting the current company key</param>
		/// <param name="LicDetails">the callback object denoting the current license details</param>
		public FirstStart(ICallbackMessages<string> ConnectionString, ICallbackMessages<DataBaseTypes> DbType,
			ICallbackMessages<int> SecurityLevel,
			 ICallbackMessages<Byte[]> CompanyKey, ICallbackMessages<Byte[]> LicenseKey, ICallbackMessages<ICallbackMessages<int>> LicDetails)
			: this()
		{
			// Later code writes LicenseKey, SecurityLevel and CompanyKey through this object and
			// asks it for a network-shared license, so it must exist before the callback below is
			// sent out.
			FirstStartCallbacks = new FirstStartInfo(ConnectionString, DbType, SecurityLevel, CompanyKey, LicenseKey);
			// The receiver stores the packed license value and refreshes the license label at
			// once, whenever the other side answers.
			LicDetailsCallback = new CallbackMessages<Int32>(this,
					(sender, args) =>
					{
						LicenseDetails = args;
						ShowLicenseDetails();
					});
			// The callback is handed to whoever holds LicDetails, and that party decides when
			// LicenseDetails gets filled in.
			LicDetails.SendMessage(LicDetailsCallback);
		}

      protected override void Initialize()
        {
            base.Initialize();
        }

		#endregion

      private string BasePath
        {
            get;
            set;
        }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Setup hints are read from the Setup.Hint file in the installation base directory.
			string InstallationBasePath = OfficeKitHelpers.GetInstallationBasePath();
			string SetupHintPath = Path.Combine(InstallationBasePath, "Setup.Hint");
			SetupHints = SetupHint.Read(SetupHintPath);
         // Only the welcome page starts visible; the validators below make a page visible again
         // when they send the user back to it.
         OkNavigatorContent.Pages[PageName_Willkommen].Visible = true;
         OkNavigatorContent.Pages[PageName_Version].Visible = false;
         OkNavigatorContent.Pages[PageName_Einsatzsart].Visible = false;
         OkNavigatorContent.Pages[PageName_Migration].Visible = false;
         OkNavigatorContent.Pages[PageName_Start].Visible = false;


			StartDebugMode.Visible = false;
		}

		/// <summary>
		/// If called from a non-UI thread, the call is re-dispatched to the UI thread through
		/// Invoke, and the boxed result is cast back to KitDialogResult.
		/// </summary>
		public KitDialogResult OpenModal()
		{
			if (this.InvokeRequired)
			{
				return (KitDialogResult)this.Invoke(new OpenModalDelegate(this.OpenModal));
			}
			else
			{
				return ModalDialogUIHandling.OpenModal(this);
			}
		}

		/// <summary>
		/// When leaving the version page with the client version chosen, a network-shared license
		/// is requested first, so the deployment page can be evaluated against it.
		/// </summary>
		private void OkNavigatorContent_Deselecting(object sender, KryptonPageCancelEventArgs e)
		{
			if (e.Item.Name == PageName_Version)
			{
				if (OptionClientversion.Checked)
				{
					FirstStartCallbacks.RequestNetworkSharedLicense();
				}
				GUIUpdate_PageEinsatzart();
			}
		}

		/// <summary>
		/// Every call first re-enables both network options and resets the group caption, so a
		/// restriction from an earlier pass does not stick. With the test version chosen it stops
		/// there and all options stay free.
		/// </summary>
		private void GUIUpdate_PageEinsatzart()
		{
			bool IsLicKeyValid = false;
			OptionServer.Enabled = true;
			OptionClient.Enabled = true;
			GrpEinsatzart.Text = "Einzelplatz, oder Netzwerkeinsatz";

			if (OptionTestversion.Checked)
			{
				return;
			}
			// Called without error messages; this returns true for a full version whose key could
			// be stored, or for an online version whose license was just fetched.
			IsLicKeyValid = isLizenzKeyValid(false);
			if (IsLicKeyValid)
			{
				if (LicenseDetails.HasValue)
				{
					// A value of -1 means no license settings exist, so the options are left
					// unrestricted.
					bool bNoSettings = (LicenseDetails.Value == -1);
					if (bNoSettings)
					{
						return;
					}
					int users;
					int computers;
					GetLicenseDetails(out users, out computers);
					// Users is the low byte of LicenseDetails; a value of 0x0301 gives 1 user and
					// the single-seat case. A value of 0 gives 0 users: with the client version
					// checked this forces client setup with license takeover, otherwise it falls
					// through to single seat. Any other user count matches no case and leaves the
					// options open.
					switch (users)
					{
						case 0:
							if (!OptionClientversion.Checked)
							{
								goto case 1;
							}
							OptionClient.Checked = true;
							// Option_Click is called directly so the forced choice goes through
							// the same handling as a user click on an option.
							Option_Click(null, EventArgs.Empty);
							OptionServer.Enabled = false;
							OptionEinzelplatz.Enabled = false;
							GrpEinsatzart.Text = "Clienteinrichtung mit Lizenzübernahme";
							break;
						case 1:
							OptionEinzelplatz.Checked = true;
							Option_Click(null, EventArgs.Empty);
							OptionServer.Enabled = false;
							OptionClient.Enabled = false;
							GrpEinsatzart.Text = "Einzelplatz-Lizenz";
							break;
					}
				}
				else
				{
					// The key passed but no license details have arrived, so the user is asked to
					// enter the code again.
					MessageBox.Show("Die Lizenzüberprüfung ist fehlgeschlagen." + Environment.NewLine
						+ "Bitte geben Sie den Lizenzcode nochmals ein.", "Lizenzüberprüfung", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// GetLicenseDetails is called only for its side effect of updating LblLizenzInfo; the
		/// decoded numbers are discarded.
		/// </summary>
		private void ShowLicenseDetails()
		{
			int LicUsers;
			int LicComputers;
			GetLicenseDetails(out LicUsers, out LicComputers);
		}

		/// <summary>
		/// Decodes the packed value: bits 0–7 are users and bits 8–15 are computers, so 0x0A05
		/// shows "5 Benutzer, 10 Computer". Otherwise both outputs are 0 when the value is exactly
		/// 0, and -1 when it is missing or negative.
		/// </summary>
		private void GetLicenseDetails(out Int32 Users, out Int32 Computers)
		{
			if (LicenseDetails.HasValue && LicenseDetails.Value > 0)
			{
				Users = LicenseDetails.Value & 0x000000ff;
				Computers = (LicenseDetails.Value & 0x0000FF00) >> 8;
				LblLizenzInfo.Text = string.Format("Lizenz: {0} Benutzer, {1} Computer", Users, Computers);
			}
			else
			{
				LblLizenzInfo.Text = "keine Lizenz abgeholt.";
				Users = Computers = (LicenseDetails.HasValue && LicenseDetails.Value == 0) ? 0 : -1;
			}
		}

		/// <summary>
		/// Reading or storing the key may throw; the exception text is shown and the method returns
		/// false. An online version whose details are already present, and any other edition, also
		/// return false.
		/// </summary>
		private bool isLizenzKeyValid(bool withErrMsg)
		{
			try
			{
				if (LizenzEingabe.Enabled && OptionVollversion.Checked)
				{
					var LicenceKey = LizenzEingabe.LisenceKey;
					FirstStartCallbacks.LicenseKey = LicenceKey;
				}
				else if (OptionOnlineversion.Checked && !LicenseDetails.HasValue)
				{
					OnlineLicenseHolen_LinkClicked(null, EventArgs.Empty);
				}
				else
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only the full version is checked. On failure the wizard jumps to the version page and
		/// focuses the control that TabControlTranslator returns for the first key field, if any.
		/// </summary>
		private bool is_PageVersion_valid()
		{
			if (OptionVollversion.Checked)
			{
				if (!isLizenzKeyValid(true))
				{
					PageVersion.Visible = true;
               OkNavigatorContent.SelectedPage = PageVersion;
					Control C = null;
					if (LizenzEingabe.LizKey_1.CanFocus)
					{
						C = GUIHelpers.TabControlTranslator(LizenzEingabe.LizKey_1);
					}
					if (C != null)
					{
						C.Focus();
					}
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Client setup requires the path of an existing file named Wo5_Benutzer.lw. Server setup
		/// shares the data directory, and single seat needs no check.
		/// </summary>
		private bool is_PageEinsatzart_valid()
		{
			if (OptionClient.Checked)
			{
				if (!(InfoDbBenutzer.Text.Length > 0 &&
					 InfoDbBenutzer.Text.EndsWith("Wo5_Benutzer.lw", StringComparison.OrdinalIgnoreCase) &&
					 File.Exists(InfoDbBenutzer.Text)))
				{
					MessageBox.Show("Sie haben als Einsatzart 'Arbeitsplatz' gewählt. Bitte wählen Sie die Datei Wo5_Benutzer.lw auf Ihrem Server aus.",
						"WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.PageEinsatzsart.Visible = true;
					this.OkNavigatorContent.SelectedPage = PageEinsatzsart;
					if (this.SearchDbBenutzer.CanFocus)
					{
						SearchDbBenutzer.Focus();
					}
					return false;
				}
			}
			else if (OptionServer.Checked)
			{
				bool Success = false;
				string Path = InfoDirData.Text;
				// SetDirAs_NetShare may rewrite Path through ref. If it changed, the originally
				// entered directory is still created before the text box takes the returned path.
				Success = UserRequestHandlers.SetDirAs_NetShare(ref Path, "Wo53_Daten", "IxvoTia WinOffice pro 5.3 Netzwerkfreigabe");
				if (Success)
				{
					if (Path != InfoDirData.Text)
					{
						OfficeKitHelpers.EnsureDirectoryExists(InfoDirData.Text, true);
					}
					InfoDirData.Text = Path;
				}
				else
				{
					PageEinsatzsart.Visible = true;
					OkNavigatorContent.SelectedPage = PageEinsatzsart;
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// No migration is needed when no data transfer is chosen or for a client setup.
		/// </summary>
		private bool is_PageMigration_valid()
		{
			if (KeineDatenuebernahme.Checked || OptionClient.Checked)
			{
				return true;
			}

			// A WinOffice pro 4 source must be an existing Wo4dat.lw; an empty path gets its own
			// message asking the user to pick a file.
			if (opDatenAusWinOfficePro4.Checked)
			{
				if (InfoWo4x.Text.Length > 0)
				{
					if (!(InfoWo4x.Text.EndsWith("Wo4dat.lw", StringComparison.OrdinalIgnoreCase) &&
						 File.Exists(InfoWo4x.Text)))
					{
						MessageBox.Show("Sie haben eine alte nicht korrekte Datendatei zur Datenübernahme gewählt. Bitte überprüfen Sie Ihre Wahl.",
							"WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						PageMigration.Visible = true;
						this.OkNavigatorContent.SelectedPage = PageMigration;

						if (this.SearchWo4x.CanFocus)
						{
							SearchWo4x.Focus();
						}
						return false;
					}
				}
				else
				{
					MessageBox.Show("Sie haben noch keine alte Datendatei gewählt. Bitte wählen Sie jetzt eine alte WinOffice pro 4 Datendatei aus.",
						"WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					PageMigration.Visible = true;
					this.OkNavigatorContent.SelectedPage = PageMigration;

					if (this.SearchWo4x.CanFocus)
					{
						SearchWo4x.Focus();
					}
					return false;
				}
			}
			else
			{
				// Any other source must be an existing Wo5_Daten.lw, checked the same way as the
				// version 4 file.
				if (InfoWo5x.Text.Length > 0)
				{
					if (!(InfoWo5x.Text.EndsWith("Wo5_Daten.lw", StringComparison.OrdinalIgnoreCase) &&
						File.Exists(InfoWo5x.Text)))
					{
						MessageBox.Show("Sie haben eine alte nicht korrekte Datendatei zur Datenübernahme gewählt. Bitte überprüfen Sie Ihre Wahl.",
							"WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						PageMigration.Visible = true;
						this.OkNavigatorContent.SelectedPage = PageMigration;

						if (this.SearchWo5x.CanFocus)
						{
							SearchWo5x.Focus();
						}
						return false;
					}
				}
				else
				{
					MessageBox.Show("Sie haben noch keine alte Datendatei gewählt. Bitte wählen Sie jetzt eine alte WinOffice pro 5 Datendatei aus.",
						"WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					PageMigration.Visible = true;
					this.OkNavigatorContent.SelectedPage = PageMigration;
					if (this.SearchWo5x.CanFocus)
					{
						SearchWo5x.Focus();
					}
					return false;
				}
			}
			return true;
		}

		private void opDatenAusWinOfficePro4_CheckedChanged(object sender, EventArgs e)
		{
			GUIUpdate_PageMigration();
		}

		/// <summary>
		/// Shows only the migration panels that match the chosen source; the version 5 panel is
		/// moved to Left 37 because the version 4 panels are hidden.
		/// </summary>
		private void GUIUpdate_PageMigration()
		{
			if (KeineDatenuebernahme.Checked)
			{
				DatenuebernahmeContentOk4.Visible = false;
				DatenuebernahmeIniOk.Visible = false;
				DatenuebernahmeAusVersionX.Visible = false;
				DatenuebernahmeContentOk5.Visible = false;
			}
			else
			{
				DatenuebernahmeAusVersionX.Visible = true;
				if (opDatenAusWinOfficePro4.Checked)
				{
					DatenuebernahmeContentOk4.Visible = true;
					DatenuebernahmeIniOk.Visible = true;
					DatenuebernahmeContentOk5.Visible = false;
				}
				else
				{
					DatenuebernahmeContentOk4.Visible = false;
					DatenuebernahmeIniOk.Visible = false;
					DatenuebernahmeContentOk5.Left = 37;
					DatenuebernahmeContentOk5.Visible = true;
				}
			}
		}

		private void KeineDatenuebernahme_CheckedChanged(object sender, EventArgs e)
		{
			GUIUpdate_PageMigration();
		}

		private void BtnDeleteWo4IniPath_Click(object sender, EventArgs e)
		{
			this.InfoWo4xIni.Text = string.Empty;
		}

		private void BtnDeleteWo4Path_Click(object sender, EventArgs e)
		{
			this.InfoWo4x.Text = string.Empty;
		}

		private void BtnDeleteWo5Path_Click(object sender, EventArgs e)
		{
			this.InfoWo5x.Text = string.Empty;
		}

		private void WizController_CancelClick(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// The form is hidden and DoEvents lets that take effect before the long-running work. On
		/// success, Close is queued with BeginInvoke so it runs after this handler returns; on
		/// failure the form reappears so the user can correct it.
		/// </summary>
		private void WizController_OKClick(object sender, EventArgs e)
		{
			this.Visible = false;
			Application.DoEvents();
			if (Execute_WizController_OKClick())
			{
				this.DialogResult = DialogResult.OK;
				this.BeginInvoke(new ThreadStart(this.Close));
			}
			else
			{
				this.Visible = true;
			}
		}

		private bool Execute_WizController_OKClick()
		{
			// The && chain stops at the first failing page, so only that page is shown to the
			// user.
			if(is_PageVersion_valid() && is_PageEinsatzart_valid() && is_PageMigration_valid())
			{
				OperationThread FinishOperation = OperationThread.PerformOperationNoWait(
					"Datenbank erstellen, bzw. alte Daten übernehmen",
					"Context", TimeSpan.Zero, new FinishFirstStartOperation(Execute_WizController_OKClick));
				// A failure inside the operation is shown through ErrorHandler's description
				// before the result is read.
				FinishOperation.OperationFinished +=
					delegate(object s, EventArgs args)
					{
						if (FinishOperation.Exception != null)
						{
							MessageBox.Show(ErrorHandler.GetErrorDescription(FinishOperation.Exception), "WinOffice pro 5.3",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					};
				FinishOperation.WaitForResult();
				// WaitForResult blocks until the worker finishes, and its Result is unboxed as the
				// worker overload's bool.
				return (bool)FinishOperation.Result;
			}
			
			return false;
		}

		/// <summary>
		/// Runs on the operation thread. Single seat and server create the user database and then
		/// either an empty data database or one filled from old data; client setup only builds the
		/// connection string for the user database.
		/// </summary>
		private bool Execute_WizController_OKClick(OperationThread.IOperationFeedback Feedback)
		{
			byte[] CompanyKey = new byte[0];

			if (OptionEinzelplatz.Checked || OptionServer.Checked)
			{
				// Whether the files existed is recorded before creation, because
				// FinishBenutzerDbActions receives these flags afterwards.
				bool dbBenutzerExists = File.Exists(GetDBBenutzerPath());
				bool dbDatenExists = File.Exists(GetDBDatenPath());
				if (!CreateBenutzerDb(Feedback))
				{
					MessageBox.Show("Es ist ein Fehler bei der Erzeugung der Benutzerdatenbank aufgetreten. " + Environment.NewLine
						+ "Bitte prüfen Sie, ob das Verzeichnis: " + InfoDirData.Text + " vorhanden " + Environment.NewLine
						+ " und nicht schreibgeschützt ist.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				if (KeineDatenuebernahme.Checked || OptionClient.Checked)
				{
					if (!CreateDatenDb(Feedback))
					{
						MessageBox.Show("Es ist ein Fehler bei der Erzeugung der Daten-Datenbank aufgetreten. " + Environment.NewLine
							+ "Bitte prüfen Sie, ob das Verzeichnis: " + InfoDirData.Text + " vorhanden " + Environment.NewLine
							+ " und nicht schreibgeschützt ist.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
				}
				else
				{
					if (!CreateDatenDbAndMigrateOldData(Feedback))
					{
						return false;
					}
				}
				// The same CompanyKey array is passed here and later handed to the callbacks.
				FinishBenutzerDbActions(Feedback, CompanyKey, dbBenutzerExists, dbDatenExists);
			}
			else
			{
				CreateConStrForBenutzerDb(Feedback);
			}
			// Every path that gets this far sets security level 4.
			FirstStartCallbacks.SecurityLevel = 4;
			FirstStartCallbacks.CompanyKey = CompanyKey;
			
			// Server and client setups attach with UseMyDocuments on, while single seat uses
			// create mode with it off; both use a 60-second connection timeout.
			if (OptionServer.Checked || OptionClient.Checked)
			{
				ObjectBag.ConfiguratonManager.UnsaveSetSettings(
					new KeyValuePair<GlobalSetting, object>(GlobalSetting.OpenMode, SettingsRefreshMode.Attach),
					new KeyValuePair<GlobalSetting, object>(GlobalSetting.DbConnectionTimeout, 60),
					new KeyValuePair<GlobalSetting, object>(GlobalSetting.UseMyDocuments, true));
			}
			else
			{
				ObjectBag.ConfiguratonManager.UnsaveSetSettings(
					new KeyValuePair<GlobalSetting, object>(GlobalSetting.OpenMode, SettingsRefreshMode.Create),
					new KeyValuePair<GlobalSetting, object>(GlobalSetting.DbConnectionTimeout, 60),
					new KeyValuePair<GlobalSetting, object>(GlobalSetting.UseMyDocuments, false));
			}

			return true;
		}
	}
}
