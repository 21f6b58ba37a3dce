/*
 * Declares a modal first-start wizard window, registered as a service plugin under "KIT",
 * "DbAdminTools", "FirstStart", that implements the modal UI plugin and modal dialog handling
 * interfaces. This part holds the page-name constants, the German notice texts, the callback and
 * hint objects, the visit and auto-fill flags, two connection strings and the controls. The pages
 * are welcome, version, usage type, migration and start, and the navigator and wizard controller
 * fields sit alongside them.
 */
using System;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.WinOfficePro5.DataBase
{
    [ServicePluginAttribute("KIT", "DbAdminTools", "FirstStart")]
    public partial class FirstStart : IxvoTia.OfficeKit.GUIBase.BaseForms.KitWindow, IxvoTia.OfficeKit.Plugin.PluginInterfaces.IModalUIPlugin, IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling
    {
        /// <summary>
        /// Page identifiers kept as strings, so a rename of a page must be matched here.
        /// </summary>
        const string PageName_Willkommen = "PageWillkommen";
        const string PageName_Version = "PageVersion";
        const string PageName_Einsatzsart = "PageEinsatzsart";
        const string PageName_Migration = "PageMigration";
        const string PageName_Start = "PageStart";
        /// <summary>
        /// Notice text (German): unlocking the full version requires buying a data medium with the
        /// full version and installing it.
        /// </summary>
        const string Info_OnlyTestVersion = "Für das Freischalten der Vollversion müssen Sie einen Datenträger mit der Vollversion erwerben und diese Version installieren.";
        /// <summary>
        /// Notice text (German): license takeover on clients needs a machine on the network already
        /// activated for license distribution.
        /// </summary>
        const string Info_ClientInstallRequiresLicenseSharing = "Für das Nutzen der Lizenzübernahme bei Clients muss bereits ein Rechner im Netz zur Lizenzverteilung aktiviert sein.";

        const string NetworkSelectTag = "Network";

        /// <summary>
        /// Starts as null, so code that reads these three objects must cope with them being unset.
        /// </summary>
        CallbackMessages<int> LicDetailsCallback = null;
        FirstStartInfo FirstStartCallbacks = null;
        SetupHint SetupHints = null;

        /// <summary>
        /// All three flags start false.
        /// </summary>
        bool MigrationAutoFilled = false;
        bool PageVersion_Visited = false;
        bool PagePageEinsatzsart_Visited = false;

        /// <summary>
        /// Both connection strings start as null rather than empty, so null means not yet set.
        /// </summary>
        string _BenutzerConString = null;
        string _DatenDbConString = null;

        bool InsideLicenseCodeBlock_Validate = false;

        /// <summary>
        /// Standard Windows Forms container for designer components, which are released together
        /// when the form is disposed.
        /// </summary>
        System.ComponentModel.IContainer components;
        /// <summary>
        /// Protected, unlike the other controls, so derived forms can reach the navigator.
        /// </summary>
        protected OKNavigator OkNavigatorContent;
        OKWizardController WizController;
        ErrorProvider errorProvider1;
        GroupBox GrpWelcomeContent;
        OKRichTextBox RtfWelcomeInfo;
        GroupBox GrpEinsatzart;
        GroupBox GrpStartEinrichtung;
        KryptonButton StartDebugMode;
        Panel PanelDatendatei;
        Panel PanelDatenOrdner;
        GroupBox GrpDatenOrdner;
        OKRichTextBox RtfVerzeichnis;
        OKTextboxLight InfoDirData;
        GroupBox GrpDatendatei;
        OKRichTextBox RtfDatendateiInfo;
        GroupBox GrpVersion;
        OKRadioButton OptionTestversion;
        OKRadioButton OptionVollversion;
        OKGroup GrpArten;
        OKBorderEdge okBorderEdge1;
        TextBox EinzelplatzInfo;
        TextBox ArbeitsplatzInfo;
        OKRadioButton OptionClient;
        OKRadioButton OptionEinzelplatz;
        TextBox ServerInfo;
        OKRadioButton OptionServer;
        KryptonButton ChooseDbDatenDir;
        KryptonButton SearchDbBenutzer;
        OKTextboxLight InfoDbBenutzer;
        LisenceKeyControl LizenzEingabe;
        GroupBox grbTestVersion;
        OKRichTextBox Rtf60TageVersion;
        GroupBox GrpDatenuebernahme;
        GroupBox DatenuebernahmeContentFalse;
        OKRichTextBox RtfNoDatenuebernahmeInfo;
        OKRichTextBox RtfStartInfo;
        PictureBox PicWelcome;
        PictureBox PicStart;
        OKCheckBox KeineDatenuebernahme;
        OKPage PageWillkommen;
        OKPage PageVersion;
        OKPage PageEinsatzsart;
        OKPage PageStart;
        OKPage PageMigration;
        GroupBox DatenuebernahmeContentOk4;
        GroupBox DatenuebernahmeIniOk;
        OKRichTextBox RtfDatenuebernahmeIniInfo;
        OKTextboxLight InfoWo4xIni;
        ButtonSpecAny BtnDeleteWo4IniPath;
        KryptonButton SearchWo4xIni;
        OKRichTextBox RtfDatenuebernahmeInfo;
        OKTextboxLight InfoWo4x;
        ButtonSpecAny BtnDeleteWo4Path;
        KryptonButton SearchWo4x;
        GroupBox DatenuebernahmeAusVersionX;
        /// <summary>
        /// Two options choosing whether data is taken over from WinOfficePro 5 or 4. Each source
        /// has its own path box, search button and delete button.
        /// </summary>
        OKRadioButton opDatenAusWinOfficePro5;
        OKRadioButton opDatenAusWinOfficePro4;
        GroupBox DatenuebernahmeContentOk5;
        OKRichTextBox RtfDatenuebernahmeInfo5;
        OKTextboxLight InfoWo5x;
        ButtonSpecAny BtnDeleteWo5Path;
        KryptonButton SearchWo5x;
        OKLabel okLabel1;
        KryptonButton ChooseDbDatenDirNet;
        OKRadioButton OptionClientversion;
        OKRadioButton OptionOnlineversion;
        GroupBox OnlineLicenseRequest;
        OKRichTextBox okRichTextBox1;
        OKLinkLabel OnlineLicenseHolen;
        OKLabel LblLizenzInfo;
        Panel pnlVersionProps;
    }
}
