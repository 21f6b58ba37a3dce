/*
 * Drives the first-start setup wizard: it sets which license, data-directory and migration
 * controls are visible or enabled, builds database paths, and creates, migrates or connects the
 * user and data databases. When a page is about to be selected, OkNavigatorContent_Selecting
 * applies the SetupHints presets for that page on its first visit, refreshes the page, and can
 * advance the wizard itself to skip pages the hints hide. The database helpers derive file paths
 * from InfoDirData.Text and run UserRequestHandlers. They store the resulting connection strings
 * in BenutzerConString and DatenDbConString, and FinishBenutzerDbActions reads both, so both must
 * be set before it runs. Each browse handler takes a selected path only if it exists on disk.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Operations;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.Operations.Maintenance;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.Maintenance;
using IxvoTia.OfficeKit.Helpers;
using static IxvoTia.OfficeKit.Helpers.OperationThread;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.Remoting.FrameworkSecurity;
using IxvoTia.OfficeKit.GUIBase.BaseForms;

namespace IxvoTia.WinOfficePro5.DataBase {
    public partial class FirstStart : KitWindow, IModalUIPlugin {

        /// <summary>
        /// Brings the version page in line with the current radio selection. The page-selection
        /// handler calls it with a null sender, so the method must not depend on sender or args.
        /// </summary>
        private void GUIUpdate_Version(object sender, EventArgs args) {

            // online license logic for current version?
            if(!OfficeKitConsts.Supports(OfficeKitConsts.SoftwareVersionSwitches.EncryptedLicenses))
            {
                // The online option is unchecked as well as hidden, so the later
                // OptionOnlineversion.Checked branch cannot pick an unsupported mode.
                OptionOnlineversion.Enabled = false;
                OptionOnlineversion.Checked = false;
                OptionOnlineversion.Visible = false;
            }

            // shared license logic for current version?
            if (!OfficeKitConsts.Supports(OfficeKitConsts.SoftwareVersionSwitches.SharedLicensing))
            {
                OptionClientversion.Enabled = false;
                OptionClientversion.Checked = false;
                OptionClientversion.Visible = false;
            }

            // Whether the full version can be chosen depends only on a License.Kit file in
            // BasePath. The info text is reset here on every call, so a text set by an earlier
            // call (test-only or client) does not remain.
            bool hasLicenseFile = File.Exists(Path.Combine(BasePath, "License.Kit"));
            Rtf60TageVersion.Rtf = RtfTestVersionText;

            // check for existing license file
            if (!(OptionVollversion.Enabled = hasLicenseFile))
            {
                // No license file => this is a free version!
                if (OptionVollversion.Checked)
                {
                    // still checked => set default choice again!
                    OptionVollversion.Checked = false;
                    // Falls back to the test version so that a visible option stays checked once
                    // the full version is disabled.
                    OptionTestversion.Checked = true;
                }
                Rtf60TageVersion.Rtf = RtfInfo_OnlyTestVersion;
                OptionVollversion.Visible = false;
                LizenzEingabe.Visible = false;
            }
            else
            {
                OptionVollversion.Visible = true;
                // License entry is shown only when the full version is both allowed and selected.
                // Without a license file, the branch above has already hidden it.
                LizenzEingabe.Visible = OptionVollversion.Enabled && OptionVollversion.Checked;
                LizenzEingabe.Enabled = OptionVollversion.Enabled;
            }

            // The first matching branch wins: full version, then test, online and client. If no
            // option is checked, the panels keep the visibility set above or by earlier calls.
            if (OptionVollversion.Checked && OptionVollversion.Enabled) {
                LizenzEingabe.Visible = true;
                LizenzEingabe.Enabled = true;
                OnlineLicenseRequest.Visible = false;
                OnlineLicenseRequest.Enabled = false;
                grbTestVersion.Visible = false;
            }
            else if (OptionTestversion.Checked) {
                grbTestVersion.Visible = true;
                OnlineLicenseRequest.Visible = false;
                LizenzEingabe.Visible = false;
            }
            else if (OptionOnlineversion.Checked) {
                LizenzEingabe.Visible = false;
                grbTestVersion.Visible = false;
                OnlineLicenseRequest.Visible = true;
                OnlineLicenseRequest.Enabled = OptionOnlineversion.Enabled;
            }
            else if (OptionClientversion.Checked) {
                // A client install shows the test-version group box, but with the license-sharing
                // text in place of the test-version text.
                Rtf60TageVersion.Rtf = RtfInfo_ClientInstallRequiresLicenseSharing;
                grbTestVersion.Visible = true;
                OnlineLicenseRequest.Visible = false;
                LizenzEingabe.Visible = false;
            }

            // Highlights the selection: a checked option is brought to the front and gets a
            // WhiteSmoke background, and every other option takes its parent's background.
            pnlVersionProps.BringToFront();
            foreach (OKRadioButton rb in new OKRadioButton[] { OptionClientversion, OptionTestversion, OptionVollversion, OptionOnlineversion })
            {
                if (rb.Checked)
                {
                    rb.BringToFront();
                    rb.BackColor = Color.WhiteSmoke;
                }
                else
                {
                    rb.BackColor = rb.Parent.BackColor;
                }
            }
        }

        /// <summary>
        /// Requests a license online through FirstStartCallbacks. The guard matches
        /// GUIUpdate_Version, which hides the online option when encrypted licenses are
        /// unsupported.
        /// </summary>
        private void OnlineLicenseHolen_LinkClicked(object sender, EventArgs e) {
            if (!OfficeKitConsts.Supports(OfficeKitConsts.SoftwareVersionSwitches.EncryptedLicenses))
                throw new InvalidProgramException("Online License not supported!");

            // A positive LicenseDetails value means a license was already obtained, so the user
            // must confirm with Yes before it is replaced.
            if (LicenseDetails.HasValue && LicenseDetails.Value > 0) {
                DialogResult dret = MessageBox.Show("Sie haben bereits eine Lizenz ermittelt. Wollen Sie dennoch eine Online-Lizenz abholen?", "FirstStart", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dret != DialogResult.Yes) {
                    return;
                }
            }
            // The finally block restores the default cursor even if the request throws.
            Cursor = Cursors.WaitCursor;
            try {
                FirstStartCallbacks.OnlineLicenseRequest();
            }
            catch (Exception exp) {
                // A null sender means the handler was called from code rather than by a click, so
                // the exception goes back to the caller instead of to a message box.
                if (sender == null) {
                    throw;
                }
                MessageBox.Show(exp.Message, "WinOffice pro 5.3: Online-Lizenz", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally {
                Cursor = Cursors.Default;
            }

        }

        /// <summary>
        /// Shows one of two panels and highlights one of three info labels. Single-user and server
        /// both use the data-folder panel, and any other choice (client) uses the data-file panel.
        /// The labels use cActiveForeColor and cInActiveForeColor.
        /// </summary>
        private void Option_Click(object sender, EventArgs e) {
            if (OptionEinzelplatz.Checked) {
                PanelDatendatei.Visible = false;
                PanelDatenOrdner.Visible = true;
                PanelDatenOrdner.BringToFront();
                EinzelplatzInfo.ForeColor = cActiveForeColor;
                ServerInfo.ForeColor = cInActiveForeColor;
                ArbeitsplatzInfo.ForeColor = cInActiveForeColor;
            }
            else if (OptionServer.Checked) {
                PanelDatendatei.Visible = false;
                PanelDatenOrdner.Visible = true;
                PanelDatenOrdner.BringToFront();
                EinzelplatzInfo.ForeColor = cInActiveForeColor;
                ServerInfo.ForeColor = cActiveForeColor;
                ArbeitsplatzInfo.ForeColor = cInActiveForeColor;
            }
            else {
                PanelDatenOrdner.Visible = false;
                PanelDatendatei.Visible = true;
                PanelDatendatei.BringToFront();
                EinzelplatzInfo.ForeColor = cInActiveForeColor;
                ServerInfo.ForeColor = cInActiveForeColor;
                ArbeitsplatzInfo.ForeColor = cActiveForeColor;
            }
        }

        /// <summary>
        /// Creates a new Access 2000 user database at GetDBBenutzerPath. On null it returns false
        /// and leaves BenutzerConString and the callback settings unchanged. On success it stores
        /// the connection string both here and in FirstStartCallbacks.
        /// </summary>
        private bool CreateBenutzerDb(IOperationFeedback Feedback) {

            string BenutzerDbPath = GetDBBenutzerPath();
            string BenutzerConString = UserRequestHandlers.CreateNewUserDB(Feedback, BenutzerDbPath, DataBaseTypes.Access2000, "");
            if(BenutzerConString == null)
                return false;
            this.BenutzerConString = BenutzerConString;
            FirstStartCallbacks.ConnectionString = BenutzerConString;
            FirstStartCallbacks.DbType = DataBaseTypes.Access2000;
            return true;
        }
        /// <summary>
        /// Creates no database: it builds an Access 2000 connection string for the existing file
        /// named in InfoDbBenutzer.Text and passes it only to FirstStartCallbacks, leaving
        /// BenutzerConString untouched.
        /// </summary>
        private void CreateConStrForBenutzerDb(IOperationFeedback Feedback) {

            string benutzerConStr = string.Empty;
            benutzerConStr = OfficeKit.DataBase.Maintenance.MSAccess.GetConnectionString(InfoDbBenutzer.Text, "", OfficeKit.DataBase.Maintenance.MSAccess.DbVersions.Access2000, false);
            FirstStartCallbacks.ConnectionString = benutzerConStr;
            FirstStartCallbacks.DbType = DataBaseTypes.Access2000;

        }

        /// <summary>
        /// Example: InfoDirData "D:\Wo5" gives "D:\Wo5\Wo5_Benutzer.lw". An empty text falls back
        /// to the application-data path under DataDir_PrgSection\Daten.
        /// </summary>
        private string GetDBBenutzerPath() {
            string path = string.Empty;
            if (InfoDirData.Text.Length > 0) {
                path = this.InfoDirData.Text + @"\Wo5_Benutzer.lw";
            }
            else {
                path = OfficeKitHelpers.GetApplicationDataPath(DataDir_PrgSection + @"\Daten\Wo5_Benutzer.lw");
            }
            return path;
        }

        /// <summary>
        /// Has no fallback for an empty data directory, unlike GetDBBenutzerPath; the result is
        /// always the folder text plus \Wo5_Daten.lw.
        /// </summary>
        private string GetDBDatenPath() {
            return this.InfoDirData.Text + @"\Wo5_Daten.lw";
        }

        /// <summary>
        /// DatenDbConString is overwritten even when creation fails, in which case it becomes null
        /// and the method returns false.
        /// </summary>
        private bool CreateDatenDb(IOperationFeedback Feedback) {

            string DatenDbPath = GetDBDatenPath();
            DatenDbConString = UserRequestHandlers.CreateNewDatenDB(Feedback, DatenDbPath, DataBaseTypes.Access2000, "");
            if(DatenDbConString == null)
                return false;
            return true;
        }
        /// <summary>
        /// Builds the same data path as GetDBDatenPath and fills it by migrating either an older
        /// version 4 database (InfoWo4x) or a version 5 database (InfoWo5x).
        /// </summary>
        private bool CreateDatenDbAndMigrateOldData(IOperationFeedback Feedback) {

            string DatenDbPath = this.InfoDirData.Text + @"\Wo5_Daten.lw";
            
            if (this.opDatenAusWinOfficePro4.Checked) {
                string iniPath = string.Empty;

                // The INI path is passed only when one is entered, "no migration" is unchecked and
                // the file exists; in every other case it stays empty.
                if (this.InfoWo4xIni.Text.Length > 0 && !KeineDatenuebernahme.Checked) {
                    if (File.Exists(InfoWo4xIni.Text)) {
                        iniPath = this.InfoWo4xIni.Text;
                    }
                    else {
                        iniPath = string.Empty;
                    }
                }
                DatenDbConString = UserRequestHandlers.Migrate4DataBase(Feedback, InfoWo4x.Text, DatenDbPath, "", DataBaseTypes.Access2000, iniPath);
            }
            else {
                DatenDbConString = UserRequestHandlers.Migrate5DataBase(Feedback, InfoWo5x.Text, DatenDbPath);
            }
            // Success here means a non-empty connection string, while CreateDatenDb checks only
            // for null.
            return (!(string.IsNullOrEmpty(this.DatenDbConString)));
        }

        public string BenutzerConString {
            get {
                return _BenutzerConString;
            }
            set {
                _BenutzerConString = value;
            }
        }
        public string DatenDbConString {
            get {
                return _DatenDbConString;
            }
            set {
                _DatenDbConString = value;
            }
        }

        /// <summary>
        /// Opens a helper on the user database and forwards its messages to Feedback when one is
        /// given. It then passes the data connection string, the type name, CompanyKey and the
        /// reuse flags to UpdateStandardDataBase under the standard database name. The using block
        /// disposes the helper afterwards.
        /// </summary>
        private void FinishBenutzerDbActions(IOperationFeedback Feedback, byte[] CompanyKey, bool reusedBenutzer, bool reusedDaten) {


            using (IDbAccessHelpers dbm = DbAccessHelpers.New("FS_FBDBA", _BenutzerConString, DataBaseTypes.Access2000)) {
                if (Feedback != null) {
                    dbm.Message += new DbAccessHelpers.DbAccessMessageHandler(Feedback.SendMessageHandler);
                }

                DataBaseWinOffice5Benutzer.UpdateStandardDataBase(dbm, GUIDataBaseProcess.StandardDatabaseName, _DatenDbConString, DataBaseTypes.Access2000.ToString(), CompanyKey, reusedBenutzer, reusedDaten);
            }
        }

        /// <summary>
        /// Re-entrancy guard: setting block.Text below can raise change events that call this
        /// handler again. The flag makes that inner call return at once, and the finally block
        /// clears it even on exceptions.
        /// </summary>
        private void LicenseCodeBlock_Validate(object sender, EventArgs e) {
            if (InsideLicenseCodeBlock_Validate)
                return;
            InsideLicenseCodeBlock_Validate = true;
            try {
                OfficeKit.Krypton.Toolkit.KryptonTextBox block = sender as OfficeKit.Krypton.Toolkit.KryptonTextBox;

                // The selection is saved and clamped around the rewrite. Example: "ab12 " with the
                // caret at 5 becomes "AB12" (length 4), so pos becomes 4 and the selection length
                // becomes min(0, len) = 0.
                int len = block.SelectionLength;
                int pos = block.SelectionStart;

                block.Text = block.Text.ToUpper().Trim();
                pos = Math.Min(block.Text.Length, pos);
                block.Select(pos, Math.Min(block.Text.Length - pos, len));

                if (block == null)
                    return;

                StringBuilder details = new StringBuilder();
                // Each character is checked with SecurityCodeNumbers.IsValid; every invalid one
                // adds a line to the error text, with 1-based positions.
                for (int i = 0; i < block.Text.Length; i++) {
                    if (!SecurityCodeNumbers.IsValid(block.Text[i])) {
                        if (details.Length > 0)
                            details.Append(Environment.NewLine);
                        details.AppendFormat("<{1}> in Position {2} ist ungültig!", Environment.NewLine, block.Text[i], i + 1);
                    }

                }

                // With no invalid characters, the error is cleared and the wizard can go on.
                // Otherwise the icon is drawn inside the right edge of the box, with a negative
                // padding of icon width plus 2, and the wizard controller is disabled until the
                // code is valid.
                if (details.Length == 0) {
                    errorProvider1.SetError(block, null);
                    WizController.Enabled = true;
                }
                else {
                    errorProvider1.SetError(block, details.ToString());
                    errorProvider1.SetIconAlignment(block, ErrorIconAlignment.MiddleRight);
                    errorProvider1.SetIconPadding(block, -(errorProvider1.Icon.Width + 2));
                    WizController.Enabled = false;
                }
            }
            finally {
                InsideLicenseCodeBlock_Validate = false;
            }
        }
        /// <summary>
        /// Runs before a page is shown. Each case applies SetupHints presets only when hints exist
        /// and only once, then decides whether the page should be skipped.
        /// </summary>
        private void OkNavigatorContent_Selecting(object sender, OfficeKit.Krypton.Navigator.KryptonPageCancelEventArgs e) {
            switch (e.Item.Name) {
                #region PageMigration
                case PageName_Migration:
                    // Without SetupHints, every page counts as visible. With hints, a false
                    // MigrationVis makes the page skip itself below.
                    bool isSetupHinted = SetupHints != null;
                    bool isMigrationVisibilityHinted = !isSetupHinted || this.SetupHints.MigrationVis;

                    bool isMigrationHandlingRequired = KeineDatenuebernahme.Checked || this.MigrationAutoFilled;

                    // The preset is applied only if the user has not already chosen "no migration"
                    // and it was not auto-filled before. Only "nomig" has an effect, yet any value
                    // marks it as auto-filled.
                    if (isSetupHinted && !isMigrationHandlingRequired && !string.IsNullOrEmpty(this.SetupHints.MigrationPre)) {
                        switch (this.SetupHints.MigrationPre.ToLower().Trim()) {
                            case "nomig":
                                KeineDatenuebernahme.Checked = true;
                                break;

                        }
                        this.MigrationAutoFilled = true;
                    }

                    // Migration is impossible for client installs or when Wo5_Daten.lw already
                    // exists in the data folder, so an explanation replaces the migration options,
                    // moved to a fixed position.
                    if (this.OptionClient.Checked || File.Exists(InfoDirData.Text + @"\Wo5_Daten.lw")) {
                        if (this.OptionClient.Checked)
                            RtfNoDatenuebernahmeInfo.Rtf = RtfNoDatenuebernahmeInfo_WrongVersion;
                        else
                            RtfNoDatenuebernahmeInfo.Rtf = RtfNoDatenuebernahmeInfo_AlreadyDone;

                        DatenuebernahmeContentOk4.Visible = false;
                        DatenuebernahmeIniOk.Visible = false;
                        KeineDatenuebernahme.Visible = false;

                        DatenuebernahmeContentFalse.Location = new Point(30, 43);
                        DatenuebernahmeContentFalse.Visible = true;
                        DatenuebernahmeContentFalse.BringToFront();
                    }
                    else {
                        DatenuebernahmeContentFalse.Visible = false;
                        KeineDatenuebernahme.Visible = true;

                        DatenuebernahmeContentOk4.Visible = true;
                        DatenuebernahmeIniOk.Visible = true;
                        DatenuebernahmeContentOk4.BringToFront();
                        DatenuebernahmeIniOk.BringToFront();
                        this.GUIUpdate_PageMigration();
                    }

                    // BeginInvoke defers Next until the current selection has finished instead of
                    // navigating inside it. The page is hidden only if Next succeeds.
                    if (!isMigrationVisibilityHinted) {
                        BeginInvoke((Action<object>)(x => {
                            if (this.WizController.Next()) {
                                this.PageMigration.Visible = false;
                            }
                        }), new object[] { null });
                    }

                    break;
                #endregion PageMigration

                #region PageVersion
                case PageName_Version:

                    bool isVersionHinted = SetupHints != null;
                    bool isVersionVisibilityHinted = !isVersionHinted || this.SetupHints.VersionVis;
                    
                    // Presets apply only while no license details exist and only on the first
                    // visit. Unknown values select the test version. Online and client are checked
                    // only if supported; otherwise the setting is false and the current choice
                    // remains.
                    bool isLizenzFreigeschaltet = LicenseDetails.HasValue;
                    if (isVersionHinted && !isLizenzFreigeschaltet && (!PageVersion_Visited)) {

                        switch(this.SetupHints.VersionPre.ToLower().Trim())
                        {
                            case "file":
                                this.OptionVollversion.Checked = true;
                                break;
                            case "test":
                                this.OptionTestversion.Checked = true;
                                break;
                            case "online":
                                this.OptionOnlineversion.Checked = OfficeKitConsts.Supports(OfficeKitConsts.SoftwareVersionSwitches.EncryptedLicenses);
                                break;
                            case "client":
                                this.OptionClientversion.Checked = OfficeKitConsts.Supports(OfficeKitConsts.SoftwareVersionSwitches.SharedLicensing);
                                break;
                            default:
                                this.OptionTestversion.Checked = true;
                                break;
                        }
                    }
                    // The page is refreshed on every selection, whether or not hints were applied.
                    GUIUpdate_Version(null, EventArgs.Empty);
                    if (!isVersionVisibilityHinted) {
                        BeginInvoke((Action<object>)(x => {
                            if (this.WizController.Next()) {
                                this.PageVersion.Visible = false;
                            }
                        }), new object[] { null });
                    }
                    // Marking the visit keeps later visits from overwriting choices the user made.
                    PageVersion_Visited = true;
                    break;
                #endregion PageVersion

                #region PageEinsatzsart
                case PageName_Einsatzsart:
                    bool isEinsatzsartherHinted = SetupHints != null;
                    bool isEinsatzsartVisiblityHinted = !isEinsatzsartherHinted || this.SetupHints.EinsatzVis;
                    // Presets are skipped when a non-single-user mode already has a data folder.
                    // Option_Click is called explicitly because setting Checked in code does not
                    // raise Click, and the panels would otherwise not follow.
                    bool isEinsatzsartHandlingRequired = !this.OptionEinzelplatz.Checked && !string.IsNullOrEmpty(this.InfoDirData.Text);

                    if (isEinsatzsartherHinted && !isEinsatzsartHandlingRequired && !PagePageEinsatzsart_Visited) {
                        switch (this.SetupHints.EinsatzPre.ToLower().Trim()) {
                            case "server":
                                this.OptionServer.Checked = true;
                                this.Option_Click(this.OptionServer, EventArgs.Empty);
                                break;
                            case "client":
                                this.OptionClient.Checked = true;
                                this.Option_Click(this.OptionClient, EventArgs.Empty);
                                break;
                            case "einzelplatz":
                                this.OptionEinzelplatz.Checked = true;
                                this.Option_Click(this.OptionEinzelplatz, EventArgs.Empty);
                                break;
                            default:
                                this.OptionEinzelplatz.Checked = true;
                                this.Option_Click(this.OptionEinzelplatz, EventArgs.Empty);
                                break;
                        }
                    }
                    // A client install is never auto-skipped, even when the hints hide this page.
                    if (!isEinsatzsartVisiblityHinted && !this.OptionClient.Checked) {
                        BeginInvoke((Action<object>)(x => {
                            if (this.WizController.Next()) {
                                this.PageEinsatzsart.Visible = false;
                            }
                        }), new object[] { null });
                    }
                    PagePageEinsatzsart_Visited = true;
                    break;
                #endregion PageEinsatzsart
            }
        }

        private void SearchWo4x_Click(object sender, EventArgs e) {
            // Starts in C:\WOPRO. A cancelled dialog or a path that does not exist leaves the text
            // unchanged.
            string path = UserRequestHandlers.SelectFile("Alte WinOffice pro 4 Datenbank auswählen", "Wo4dat.lw |*.lw", "C:\\WOPRO", false);
            if (File.Exists(path)) {
                this.InfoWo4x.Text = path;
            }
        }

        private void SearchWo5x_Click(object sender, EventArgs e) {

            string path = String.Empty;
            // Starts browsing in the newest version folder that exists: 5.2, then 5.1, otherwise
            // 5.0 without checking it.
            if(Directory.Exists(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase_Version52+"\\Daten"))) {
                path = UserRequestHandlers.SelectFile("Alte WinOffice pro 5.2 Datenbank auswählen", "Wo5_Daten.lw |*.lw", OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase_Version52+"\\Daten"), false);
            }
            else if (Directory.Exists(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase_Version51+"\\Daten"))) {
                path = UserRequestHandlers.SelectFile("Alte WinOffice pro 5.1 Datenbank auswählen", "Wo5_Daten.lw |*.lw", OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase_Version51+"\\Daten"), false);
            }
            else {
                path = UserRequestHandlers.SelectFile("Alte WinOffice pro 5.0 Datenbank auswählen", "Wo5_Daten.lw |*.lw", OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase_Version5+"\\Daten"), false);
            }
            if (File.Exists(path)) {
                this.InfoWo5x.Text = path;
            }

        }

        private void SearchWo4xIni_Click(object sender, EventArgs e) {
            string path = UserRequestHandlers.SelectFile("Alte WinOffice pro Inidatei auswählen", "WO4.INI |*.ini", "C:\\Windows", false);
            if (File.Exists(path)) {
                this.InfoWo4xIni.Text = path;
            }

        }

        private void SearchDbBenutzer_Click(object sender, EventArgs e) {
            string path = String.Empty;

            // Browsing starts at the current server path, if one is entered.
            if (this.InfoDbBenutzer.Text.Length > 0) {
                path = this.InfoDbBenutzer.Text;
            }
            string pathRequested = UserRequestHandlers.SelectFile("Wo5_Benutzer.lw auf dem Server auswählen", "Wo5_Benutzer.lw |*.lw", path, true);

            if (File.Exists(pathRequested)) {
                string filename = Path.GetFileName(pathRequested);
                // The file name must match exactly, case included. Any other file is rejected with
                // a warning and the field is cleared.
                if (filename == "Wo5_Benutzer.lw") {
                    InfoDbBenutzer.Text = pathRequested;
                }
                else {
                    MessageBox.Show("Die Datei '" + filename + "' die Sie ausgewählt haben ist keine Benutzerdatenbank 'Wo5_Benutzer.lw' " + Environment.NewLine + Environment.NewLine + "Bitte wählen Sie die korrekte Datei aus!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    InfoDbBenutzer.Text = String.Empty;
                }
            }
        }

        private void ChooseDbDatenDir_Click(object sender, EventArgs e) {
            string path = String.Empty;
            if (this.InfoDirData.Text.Length > 0) {
                path = this.InfoDirData.Text;
            }
            // Network folders are offered only when the sender is a control whose Tag is the same
            // object as NetworkSelectTag; the cast to object makes this a reference comparison.
            bool isRemoteAcceptable = (sender is Control) && ((Control)sender).Tag == (object)NetworkSelectTag;
            string pathRequested = UserRequestHandlers.SelectFolder("WinOffice pro 5.3 Datenverzeichnis wählen.", path, true, isRemoteAcceptable);
            if (Directory.Exists(pathRequested)) {
                this.InfoDirData.Text = pathRequested;
            }

        }

        /// <summary>
        /// The components container is disposed only on an explicit dispose, before the base class
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
