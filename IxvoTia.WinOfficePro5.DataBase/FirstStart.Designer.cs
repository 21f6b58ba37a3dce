namespace IxvoTia.WinOfficePro5.DataBase
{
    using System.Drawing;
    using System.Windows.Forms;
    using IxvoTia.OfficeKit.Krypton.Navigator;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.Wo5.GUITools;

    public partial class FirstStart
    {
        #region designer layout
        /// <summary>
        /// builds the wizard pages and their controls
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new Properties.PlaceholderResources(typeof(FirstStart));
            this.errorProvider1 = new ErrorProvider(this.components);
            this.OkNavigatorContent = new OKNavigator();
            this.PageWillkommen = new OKPage();
            this.GrpWelcomeContent = new GroupBox();
            this.PicWelcome = new PictureBox();
            this.RtfWelcomeInfo = new OKRichTextBox();
            this.PageVersion = new OKPage();
            this.GrpVersion = new GroupBox();
            this.OptionClientversion = new OKRadioButton();
            this.OptionTestversion = new OKRadioButton();
            this.OptionOnlineversion = new OKRadioButton();
            this.OptionVollversion = new OKRadioButton();
            this.pnlVersionProps = new Panel();
            this.grbTestVersion = new GroupBox();
            this.Rtf60TageVersion = new OKRichTextBox();
            this.OnlineLicenseRequest = new GroupBox();
            this.LblLizenzInfo = new OKLabel();
            this.okRichTextBox1 = new OKRichTextBox();
            this.OnlineLicenseHolen = new OKLinkLabel();
            this.LizenzEingabe = new LisenceKeyControl();
            this.PageEinsatzsart = new OKPage();
            this.GrpEinsatzart = new GroupBox();
            this.PanelDatenOrdner = new Panel();
            this.GrpDatenOrdner = new GroupBox();
            this.okLabel1 = new OKLabel();
            this.RtfVerzeichnis = new OKRichTextBox();
            this.ChooseDbDatenDirNet = new KryptonButton();
            this.ChooseDbDatenDir = new KryptonButton();
            this.InfoDirData = new OKTextboxLight();
            this.PanelDatendatei = new Panel();
            this.GrpDatendatei = new GroupBox();
            this.InfoDbBenutzer = new OKTextboxLight();
            this.SearchDbBenutzer = new KryptonButton();
            this.RtfDatendateiInfo = new OKRichTextBox();
            this.GrpArten = new OKGroup();
            this.okBorderEdge1 = new OKBorderEdge();
            this.EinzelplatzInfo = new TextBox();
            this.ArbeitsplatzInfo = new TextBox();
            this.OptionClient = new OKRadioButton();
            this.OptionEinzelplatz = new OKRadioButton();
            this.ServerInfo = new TextBox();
            this.OptionServer = new OKRadioButton();
            this.PageMigration = new OKPage();
            this.GrpDatenuebernahme = new GroupBox();
            this.DatenuebernahmeContentOk5 = new GroupBox();
            this.RtfDatenuebernahmeInfo5 = new OKRichTextBox();
            this.InfoWo5x = new OKTextboxLight();
            this.BtnDeleteWo5Path = new ButtonSpecAny();
            this.SearchWo5x = new KryptonButton();
            this.DatenuebernahmeAusVersionX = new GroupBox();
            this.opDatenAusWinOfficePro5 = new OKRadioButton();
            this.opDatenAusWinOfficePro4 = new OKRadioButton();
            this.DatenuebernahmeIniOk = new GroupBox();
            this.RtfDatenuebernahmeIniInfo = new OKRichTextBox();
            this.InfoWo4xIni = new OKTextboxLight();
            this.BtnDeleteWo4IniPath = new ButtonSpecAny();
            this.SearchWo4xIni = new KryptonButton();
            this.DatenuebernahmeContentOk4 = new GroupBox();
            this.RtfDatenuebernahmeInfo = new OKRichTextBox();
            this.InfoWo4x = new OKTextboxLight();
            this.BtnDeleteWo4Path = new ButtonSpecAny();
            this.SearchWo4x = new KryptonButton();
            this.KeineDatenuebernahme = new OKCheckBox();
            this.DatenuebernahmeContentFalse = new GroupBox();
            this.RtfNoDatenuebernahmeInfo = new OKRichTextBox();
            this.PageStart = new OKPage();
            this.GrpStartEinrichtung = new GroupBox();
            this.PicStart = new PictureBox();
            this.RtfStartInfo = new OKRichTextBox();
            this.StartDebugMode = new KryptonButton();
            this.WizController = new OKWizardController();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).BeginInit();
            this.OkNavigatorContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PageWillkommen)).BeginInit();
            this.PageWillkommen.SuspendLayout();
            this.GrpWelcomeContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicWelcome)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageVersion)).BeginInit();
            this.PageVersion.SuspendLayout();
            this.GrpVersion.SuspendLayout();
            this.pnlVersionProps.SuspendLayout();
            this.grbTestVersion.SuspendLayout();
            this.OnlineLicenseRequest.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PageEinsatzsart)).BeginInit();
            this.PageEinsatzsart.SuspendLayout();
            this.GrpEinsatzart.SuspendLayout();
            this.PanelDatenOrdner.SuspendLayout();
            this.GrpDatenOrdner.SuspendLayout();
            this.PanelDatendatei.SuspendLayout();
            this.GrpDatendatei.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GrpArten)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GrpArten.Panel)).BeginInit();
            this.GrpArten.Panel.SuspendLayout();
            this.GrpArten.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PageMigration)).BeginInit();
            this.PageMigration.SuspendLayout();
            this.GrpDatenuebernahme.SuspendLayout();
            this.DatenuebernahmeContentOk5.SuspendLayout();
            this.DatenuebernahmeAusVersionX.SuspendLayout();
            this.DatenuebernahmeIniOk.SuspendLayout();
            this.DatenuebernahmeContentOk4.SuspendLayout();
            this.DatenuebernahmeContentFalse.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PageStart)).BeginInit();
            this.PageStart.SuspendLayout();
            this.GrpStartEinrichtung.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicStart)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // OkNavigatorContent
            // 
            this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
            this.OkNavigatorContent.Bar.BarMinimumHeight = 30;
            this.OkNavigatorContent.Bar.ItemMinimumSize = new Size(20, 25);
            this.OkNavigatorContent.Bar.TabBorderStyle = TabBorderStyle.RoundedEqualMedium;
            this.OkNavigatorContent.Bar.TabStyle = TabStyle.StandardProfile;
            this.OkNavigatorContent.Button.ButtonDisplayLogic = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
            this.OkNavigatorContent.Button.CloseButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.CloseButtonAction.None;
            this.OkNavigatorContent.Button.CloseButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
            this.OkNavigatorContent.Dock = DockStyle.Fill;
            this.OkNavigatorContent.Group.GroupBackStyle = PaletteBackStyle.ControlClient;
            this.OkNavigatorContent.Group.GroupBorderStyle = PaletteBorderStyle.ControlClient;
            this.OkNavigatorContent.Location = new Point(0, 0);
            this.OkNavigatorContent.Name = "OkNavigatorContent";
            this.OkNavigatorContent.PageBackStyle = PaletteBackStyle.PanelClient;
            this.OkNavigatorContent.Pages.AddRange(new KryptonPage[] {
                this.PageWillkommen,
                this.PageVersion,
                this.PageEinsatzsart,
                this.PageMigration,
                this.PageStart});
            this.OkNavigatorContent.PaletteMode = PaletteMode.ProfessionalSystem;
            this.OkNavigatorContent.Size = new Size(704, 562);
            this.OkNavigatorContent.StateCommon.HeaderGroup.Border.DrawBorders = PaletteDrawBorders.Top;
            this.OkNavigatorContent.StateCommon.HeaderGroup.Border.Width = 1;
            this.OkNavigatorContent.StateNormal.Page.Color1 = Color.FromArgb(237, 237, 237);
            this.OkNavigatorContent.StateNormal.Tab.Back.Color1 = Color.FromArgb(237, 237, 237);
            this.OkNavigatorContent.StateSelected.Tab.Back.Color1 = Color.FromArgb(237, 237, 237);
            this.OkNavigatorContent.TabIndex = 14;
            this.OkNavigatorContent.Text = "okNavigator1";
            // 
            // PageWillkommen
            // 
            this.PageWillkommen.Controls.Add(this.GrpWelcomeContent);
            this.PageWillkommen.MinimumSize = new Size(50, 50);
            this.PageWillkommen.Name = PageName_Willkommen;
            this.PageWillkommen.Padding = new Padding(25);
            this.PageWillkommen.Size = new Size(704, 531);
            this.PageWillkommen.Text = "Willkommen";
            this.PageWillkommen.TextDescription = "";
            this.PageWillkommen.TextTitle = "";
            this.PageWillkommen.ToolTipTitle = "Page ToolTip";
            this.PageWillkommen.UniqueName = "5B87B76CA3C142A35B87B76CA3C142A3";
            // 
            // GrpWelcomeContent
            // 
            this.GrpWelcomeContent.BackColor = Color.FromArgb(237, 237, 237);
            this.GrpWelcomeContent.Controls.Add(this.PicWelcome);
            this.GrpWelcomeContent.Controls.Add(this.RtfWelcomeInfo);
            this.GrpWelcomeContent.Dock = DockStyle.Fill;
            this.GrpWelcomeContent.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.GrpWelcomeContent.ForeColor = Color.SteelBlue;
            this.GrpWelcomeContent.Location = new Point(25, 25);
            this.GrpWelcomeContent.Name = "GrpWelcomeContent";
            this.GrpWelcomeContent.Padding = new Padding(48, 58, 48, 25);
            this.GrpWelcomeContent.Size = new Size(654, 481);
            this.GrpWelcomeContent.TabIndex = 7;
            this.GrpWelcomeContent.TabStop = false;
            this.GrpWelcomeContent.Text = "Willkommen...";
            // 
            // PicWelcome
            // 
            this.PicWelcome.BackgroundImage = IxvoTia.WinOfficePro5.DataBase.Properties.Resources.Wizard_64;
            this.PicWelcome.Location = new Point(25, 50);
            this.PicWelcome.Name = "PicWelcome";
            this.PicWelcome.Size = new Size(64, 64);
            this.PicWelcome.SizeMode = PictureBoxSizeMode.StretchImage;
            this.PicWelcome.TabIndex = 2;
            this.PicWelcome.TabStop = false;
            // 
            // RtfWelcomeInfo
            // 
            this.RtfWelcomeInfo.BackColor = Color.FromArgb(237, 237, 237);
            this.RtfWelcomeInfo.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.RtfWelcomeInfo.ForeColor = Color.Black;
            this.RtfWelcomeInfo.Location = new Point(89, 134);
            this.RtfWelcomeInfo.Name = "RtfWelcomeInfo";
            this.RtfWelcomeInfo.ReadOnly = true;
            this.RtfWelcomeInfo.ScrollBars = RichTextBoxScrollBars.Both;
            this.RtfWelcomeInfo.Size = new Size(435, 326);
            this.RtfWelcomeInfo.StateCommon.Content.Color1 = Color.Black;
            this.RtfWelcomeInfo.StateCommon.Content.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.RtfWelcomeInfo.TabIndex = 1;
            this.RtfWelcomeInfo.TabStop = false;
            this.RtfWelcomeInfo.Text = "";
            // 
            // PageVersion
            // 
            this.PageVersion.Controls.Add(this.GrpVersion);
            this.PageVersion.MinimumSize = new Size(50, 50);
            this.PageVersion.Name = PageName_Version;
            this.PageVersion.Padding = new Padding(25);
            this.PageVersion.Size = new Size(704, 531);
            this.PageVersion.Text = "Version";
            this.PageVersion.ToolTipTitle = "Page ToolTip";
            this.PageVersion.UniqueName = "A33721EB79134A87A33721EB79134A87";
            // 
            // GrpVersion
            // 
            this.GrpVersion.BackColor = Color.FromArgb(237, 237, 237);
            this.GrpVersion.Controls.Add(this.OptionClientversion);
            this.GrpVersion.Controls.Add(this.OptionTestversion);
            this.GrpVersion.Controls.Add(this.OptionOnlineversion);
            this.GrpVersion.Controls.Add(this.OptionVollversion);
            this.GrpVersion.Controls.Add(this.pnlVersionProps);
            this.GrpVersion.Dock = DockStyle.Fill;
            this.GrpVersion.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Bold);
            this.GrpVersion.ForeColor = Color.SteelBlue;
            this.GrpVersion.Location = new Point(25, 25);
            this.GrpVersion.Name = "GrpVersion";
            this.GrpVersion.Size = new Size(654, 481);
            this.GrpVersion.TabIndex = 63;
            this.GrpVersion.TabStop = false;
            this.GrpVersion.Text = "Vollversion, oder Testversion";
            // 
            // OptionClientversion
            // 
            this.OptionClientversion.AutoSize = false;
            this.OptionClientversion.Location = new Point(37, 152);
            this.OptionClientversion.Name = "OptionClientversion";
            this.OptionClientversion.Size = new Size(176, 19);
            this.OptionClientversion.StateCommon.ShortText.Color1 = Color.Black;
            this.OptionClientversion.StateCommon.ShortText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OptionClientversion.TabIndex = 65;
            this.OptionClientversion.Values.Text = "Lizenzübernahme (Client)";
            this.OptionClientversion.CheckedChanged += new System.EventHandler(this.GUIUpdate_Version);
            // 
            // OptionTestversion
            // 
            this.OptionTestversion.AutoSize = false;
            this.OptionTestversion.Checked = true;
            this.OptionTestversion.Location = new Point(37, 127);
            this.OptionTestversion.Name = "OptionTestversion";
            this.OptionTestversion.Size = new Size(168, 19);
            this.OptionTestversion.StateCommon.ShortText.Color1 = Color.Black;
            this.OptionTestversion.StateCommon.ShortText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OptionTestversion.TabIndex = 65;
            this.OptionTestversion.Values.Text = "Testversion";
            this.OptionTestversion.CheckedChanged += new System.EventHandler(this.GUIUpdate_Version);
            // 
            // OptionOnlineversion
            // 
            this.OptionOnlineversion.AutoSize = false;
            this.OptionOnlineversion.Location = new Point(37, 102);
            this.OptionOnlineversion.Name = "OptionOnlineversion";
            this.OptionOnlineversion.Size = new Size(168, 19);
            this.OptionOnlineversion.StateCommon.ShortText.Color1 = Color.Black;
            this.OptionOnlineversion.StateCommon.ShortText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OptionOnlineversion.TabIndex = 63;
            this.OptionOnlineversion.Values.Text = "Vollversion (Online)";
            this.OptionOnlineversion.CheckedChanged += new System.EventHandler(this.GUIUpdate_Version);
            // 
            // OptionVollversion
            // 
            this.OptionVollversion.AutoSize = false;
            this.OptionVollversion.Location = new Point(37, 77);
            this.OptionVollversion.Name = "OptionVollversion";
            this.OptionVollversion.Size = new Size(168, 19);
            this.OptionVollversion.StateCommon.ShortText.Color1 = Color.Black;
            this.OptionVollversion.StateCommon.ShortText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OptionVollversion.TabIndex = 63;
            this.OptionVollversion.Values.Text = "Vollversion (CD)";
            this.OptionVollversion.CheckedChanged += new System.EventHandler(this.GUIUpdate_Version);
            // 
            // pnlVersionProps
            // 
            this.pnlVersionProps.Controls.Add(this.grbTestVersion);
            this.pnlVersionProps.Controls.Add(this.OnlineLicenseRequest);
            this.pnlVersionProps.Controls.Add(this.LizenzEingabe);
            this.pnlVersionProps.Location = new Point(219, 40);
            this.pnlVersionProps.Name = "pnlVersionProps";
            this.pnlVersionProps.Size = new Size(418, 435);
            this.pnlVersionProps.TabIndex = 70;
            // 
            // grbTestVersion
            // 
            this.grbTestVersion.BackColor = Color.Transparent;
            this.grbTestVersion.Controls.Add(this.Rtf60TageVersion);
            this.grbTestVersion.Dock = DockStyle.Fill;
            this.grbTestVersion.Location = new Point(0, 0);
            this.grbTestVersion.Name = "grbTestVersion";
            this.grbTestVersion.Padding = new Padding(10);
            this.grbTestVersion.Size = new Size(418, 435);
            this.grbTestVersion.TabIndex = 68;
            this.grbTestVersion.TabStop = false;
            // 
            // Rtf60TageVersion
            // 
            this.Rtf60TageVersion.BackColor = Color.FromArgb(237, 237, 237);
            this.Rtf60TageVersion.Dock = DockStyle.Fill;
            this.Rtf60TageVersion.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.Rtf60TageVersion.ForeColor = Color.Black;
            this.Rtf60TageVersion.Location = new Point(10, 34);
            this.Rtf60TageVersion.Name = "Rtf60TageVersion";
            this.Rtf60TageVersion.ReadOnly = true;
            this.Rtf60TageVersion.ScrollBars = RichTextBoxScrollBars.Both;
            this.Rtf60TageVersion.Size = new Size(398, 391);
            this.Rtf60TageVersion.StateCommon.Content.Color1 = Color.Black;
            this.Rtf60TageVersion.StateCommon.Content.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.Rtf60TageVersion.TabIndex = 65;
            this.Rtf60TageVersion.Text = "";
            // 
            // OnlineLicenseRequest
            // 
            this.OnlineLicenseRequest.Controls.Add(this.LblLizenzInfo);
            this.OnlineLicenseRequest.Controls.Add(this.okRichTextBox1);
            this.OnlineLicenseRequest.Controls.Add(this.OnlineLicenseHolen);
            this.OnlineLicenseRequest.Dock = DockStyle.Fill;
            this.OnlineLicenseRequest.Font = new Font("Microsoft Sans Serif", 10F);
            this.OnlineLicenseRequest.Location = new Point(0, 0);
            this.OnlineLicenseRequest.Name = "OnlineLicenseRequest";
            this.OnlineLicenseRequest.Size = new Size(418, 435);
            this.OnlineLicenseRequest.TabIndex = 69;
            this.OnlineLicenseRequest.TabStop = false;
            this.OnlineLicenseRequest.Text = "Online Lizenz holen";
            // 
            // LblLizenzInfo
            // 
            this.LblLizenzInfo.AutoSize = false;
            this.LblLizenzInfo.Location = new Point(15, 176);
            this.LblLizenzInfo.Name = "LblLizenzInfo";
            this.LblLizenzInfo.Size = new Size(171, 25);
            this.LblLizenzInfo.TabIndex = 70;
            this.LblLizenzInfo.TabStop = false;
            this.LblLizenzInfo.Values.Text = "bisher keine Lizenz ermittelt";
            // 
            // okRichTextBox1
            // 
            this.okRichTextBox1.BackColor = Color.FromArgb(237, 237, 237);
            this.okRichTextBox1.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.okRichTextBox1.ForeColor = Color.Black;
            this.okRichTextBox1.Location = new Point(15, 22);
            this.okRichTextBox1.Name = "okRichTextBox1";
            this.okRichTextBox1.ReadOnly = true;
            this.okRichTextBox1.ScrollBars = RichTextBoxScrollBars.Both;
            this.okRichTextBox1.Size = new Size(401, 148);
            this.okRichTextBox1.StateCommon.Content.Color1 = Color.Black;
            this.okRichTextBox1.StateCommon.Content.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.okRichTextBox1.TabIndex = 0;
            this.okRichTextBox1.Text = resources.GetString("okRichTextBox1.Text");
            // 
            // OnlineLicenseHolen
            // 
            this.OnlineLicenseHolen.Location = new Point(293, 176);
            this.OnlineLicenseHolen.Name = "OnlineLicenseHolen";
            this.OnlineLicenseHolen.Size = new Size(106, 20);
            this.OnlineLicenseHolen.TabIndex = 1;
            this.OnlineLicenseHolen.Values.Text = "Jetzt Lizenz holen";
            this.OnlineLicenseHolen.LinkClicked += new System.EventHandler(this.OnlineLicenseHolen_LinkClicked);
            // 
            // LizenzEingabe
            // 
            this.LizenzEingabe.Dock = DockStyle.Fill;
            this.LizenzEingabe.Location = new Point(0, 0);
            this.LizenzEingabe.Margin = new Padding(1, 2, 1, 2);
            this.LizenzEingabe.Name = "LizenzEingabe";
            this.LizenzEingabe.Size = new Size(418, 435);
            this.LizenzEingabe.TabIndex = 67;
            // 
            // PageEinsatzsart
            // 
            this.PageEinsatzsart.Controls.Add(this.GrpEinsatzart);
            this.PageEinsatzsart.MinimumSize = new Size(50, 50);
            this.PageEinsatzsart.Name = PageName_Einsatzsart;
            this.PageEinsatzsart.Padding = new Padding(25);
            this.PageEinsatzsart.Size = new Size(704, 531);
            this.PageEinsatzsart.Text = "Einsatzart";
            this.PageEinsatzsart.ToolTipTitle = "Page ToolTip";
            this.PageEinsatzsart.UniqueName = "AD7673471A7D485CAD7673471A7D485C";
            // 
            // GrpEinsatzart
            // 
            this.GrpEinsatzart.BackColor = Color.FromArgb(237, 237, 237);
            this.GrpEinsatzart.Controls.Add(this.PanelDatenOrdner);
            this.GrpEinsatzart.Controls.Add(this.PanelDatendatei);
            this.GrpEinsatzart.Controls.Add(this.GrpArten);
            this.GrpEinsatzart.Dock = DockStyle.Fill;
            this.GrpEinsatzart.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Bold);
            this.GrpEinsatzart.ForeColor = Color.SteelBlue;
            this.GrpEinsatzart.Location = new Point(25, 25);
            this.GrpEinsatzart.Name = "GrpEinsatzart";
            this.GrpEinsatzart.Size = new Size(654, 481);
            this.GrpEinsatzart.TabIndex = 0;
            this.GrpEinsatzart.TabStop = false;
            this.GrpEinsatzart.Text = "Einzelplatz, oder Netzwerkeinsatz";
            // 
            // PanelDatenOrdner
            // 
            this.PanelDatenOrdner.BackColor = Color.FromArgb(255, 192, 128);
            this.PanelDatenOrdner.Controls.Add(this.GrpDatenOrdner);
            this.PanelDatenOrdner.Location = new Point(6, 255);
            this.PanelDatenOrdner.Name = "PanelDatenOrdner";
            this.PanelDatenOrdner.Size = new Size(544, 183);
            this.PanelDatenOrdner.TabIndex = 1;
            // 
            // GrpDatenOrdner
            // 
            this.GrpDatenOrdner.Controls.Add(this.okLabel1);
            this.GrpDatenOrdner.Controls.Add(this.RtfVerzeichnis);
            this.GrpDatenOrdner.Controls.Add(this.ChooseDbDatenDirNet);
            this.GrpDatenOrdner.Controls.Add(this.ChooseDbDatenDir);
            this.GrpDatenOrdner.Controls.Add(this.InfoDirData);
            this.GrpDatenOrdner.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.GrpDatenOrdner.ForeColor = Color.Black;
            this.GrpDatenOrdner.Location = new Point(31, 8);
            this.GrpDatenOrdner.Name = "GrpDatenOrdner";
            this.GrpDatenOrdner.Size = new Size(507, 168);
            this.GrpDatenOrdner.TabIndex = 79;
            this.GrpDatenOrdner.TabStop = false;
            this.GrpDatenOrdner.Text = "Verzeichnis für Datendatei wählen";
            // 
            // okLabel1
            // 
            this.okLabel1.AutoSize = false;
            this.okLabel1.Location = new Point(13, 106);
            this.okLabel1.Name = "okLabel1";
            this.okLabel1.Size = new Size(199, 25);
            this.okLabel1.TabIndex = 65;
            this.okLabel1.TabStop = false;
            this.okLabel1.Values.Text = "Verzeichnis ändern - suchen in ...";
            // 
            // RtfVerzeichnis
            // 
            this.RtfVerzeichnis.BackColor = Color.FromArgb(237, 237, 237);
            this.RtfVerzeichnis.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.RtfVerzeichnis.ForeColor = Color.Black;
            this.RtfVerzeichnis.Location = new Point(13, 28);
            this.RtfVerzeichnis.Name = "RtfVerzeichnis";
            this.RtfVerzeichnis.ReadOnly = true;
            this.RtfVerzeichnis.ScrollBars = RichTextBoxScrollBars.Both;
            this.RtfVerzeichnis.Size = new Size(481, 70);
            this.RtfVerzeichnis.StateCommon.Content.Color1 = Color.Black;
            this.RtfVerzeichnis.StateCommon.Content.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.RtfVerzeichnis.TabIndex = 64;
            this.RtfVerzeichnis.Text = "";
            // 
            // ChooseDbDatenDirNet
            // 
            this.ChooseDbDatenDirNet.ButtonStyle = ButtonStyle.Form;
            this.ChooseDbDatenDirNet.Location = new Point(414, 105);
            this.ChooseDbDatenDirNet.Name = "ChooseDbDatenDirNet";
            this.ChooseDbDatenDirNet.OverrideFocus.Back.Color1 = Color.LightGray;
            this.ChooseDbDatenDirNet.OverrideFocus.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.ChooseDbDatenDirNet.OverrideFocus.Border.Color2 = Color.FromArgb(64, 64, 64);
            this.ChooseDbDatenDirNet.OverrideFocus.Border.DrawBorders = PaletteDrawBorders.All;
            this.ChooseDbDatenDirNet.OverrideFocus.Content.ShortText.Color1 = Color.Navy;
            this.ChooseDbDatenDirNet.Size = new Size(80, 28);
            this.ChooseDbDatenDirNet.StateCommon.Back.Color1 = Color.LightGray;
            this.ChooseDbDatenDirNet.StateCommon.Back.ColorStyle = PaletteColorStyle.Solid;
            this.ChooseDbDatenDirNet.StateCommon.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.ChooseDbDatenDirNet.StateCommon.Border.Color2 = Color.FromArgb(64, 64, 64);
            this.ChooseDbDatenDirNet.StateCommon.Border.DrawBorders = PaletteDrawBorders.All;
            this.ChooseDbDatenDirNet.StateCommon.Content.ShortText.Color1 = Color.Black;
            this.ChooseDbDatenDirNet.StateTracking.Back.Color1 = Color.WhiteSmoke;
            this.ChooseDbDatenDirNet.StateTracking.Back.Color2 = Color.WhiteSmoke;
            this.ChooseDbDatenDirNet.StateTracking.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.ChooseDbDatenDirNet.StateTracking.Border.DrawBorders = PaletteDrawBorders.All;
            this.ChooseDbDatenDirNet.StateTracking.Content.ShortText.Color1 = Color.Navy;
            this.ChooseDbDatenDirNet.TabIndex = 0;
            this.ChooseDbDatenDirNet.Values.Text = "Netzwerk";
            // 
            // ChooseDbDatenDir
            // 
            this.ChooseDbDatenDir.ButtonStyle = ButtonStyle.Form;
            this.ChooseDbDatenDir.Location = new Point(325, 105);
            this.ChooseDbDatenDir.Name = "ChooseDbDatenDir";
            this.ChooseDbDatenDir.OverrideFocus.Back.Color1 = Color.LightGray;
            this.ChooseDbDatenDir.OverrideFocus.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.ChooseDbDatenDir.OverrideFocus.Border.Color2 = Color.FromArgb(64, 64, 64);
            this.ChooseDbDatenDir.OverrideFocus.Border.DrawBorders = PaletteDrawBorders.All;
            this.ChooseDbDatenDir.OverrideFocus.Content.ShortText.Color1 = Color.Navy;
            this.ChooseDbDatenDir.Size = new Size(83, 28);
            this.ChooseDbDatenDir.StateCommon.Back.Color1 = Color.LightGray;
            this.ChooseDbDatenDir.StateCommon.Back.ColorStyle = PaletteColorStyle.Solid;
            this.ChooseDbDatenDir.StateCommon.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.ChooseDbDatenDir.StateCommon.Border.Color2 = Color.FromArgb(64, 64, 64);
            this.ChooseDbDatenDir.StateCommon.Border.DrawBorders = PaletteDrawBorders.All;
            this.ChooseDbDatenDir.StateCommon.Content.ShortText.Color1 = Color.Black;
            this.ChooseDbDatenDir.StateTracking.Back.Color1 = Color.WhiteSmoke;
            this.ChooseDbDatenDir.StateTracking.Back.Color2 = Color.WhiteSmoke;
            this.ChooseDbDatenDir.StateTracking.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.ChooseDbDatenDir.StateTracking.Border.DrawBorders = PaletteDrawBorders.All;
            this.ChooseDbDatenDir.StateTracking.Content.ShortText.Color1 = Color.Navy;
            this.ChooseDbDatenDir.TabIndex = 0;
            this.ChooseDbDatenDir.Values.Text = "Computer";
            // 
            // InfoDirData
            // 
            this.InfoDirData.Chars_Allowed = "";
            this.InfoDirData.Location = new Point(13, 137);
            this.InfoDirData.MarkTextOnEnter = true;
            this.InfoDirData.Name = "InfoDirData";
            this.InfoDirData.ProvidedInfo = "";
            this.InfoDirData.ReadOnly = true;
            this.InfoDirData.Size = new Size(481, 20);
            this.InfoDirData.StateCommon.Back.Color1 = Color.FromArgb(237, 237, 237);
            this.InfoDirData.StateCommon.Content.Color1 = Color.FromArgb(64, 64, 64);
            this.InfoDirData.TabIndex = 62;
            this.InfoDirData.TabOnEnterKey = true;
            // 
            // PanelDatendatei
            // 
            this.PanelDatendatei.BackColor = Color.FromArgb(255, 128, 128);
            this.PanelDatendatei.Controls.Add(this.GrpDatendatei);
            this.PanelDatendatei.Location = new Point(23, 261);
            this.PanelDatendatei.Name = "PanelDatendatei";
            this.PanelDatendatei.Size = new Size(546, 208);
            this.PanelDatendatei.TabIndex = 0;
            // 
            // GrpDatendatei
            // 
            this.GrpDatendatei.Controls.Add(this.InfoDbBenutzer);
            this.GrpDatendatei.Controls.Add(this.SearchDbBenutzer);
            this.GrpDatendatei.Controls.Add(this.RtfDatendateiInfo);
            this.GrpDatendatei.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.GrpDatendatei.ForeColor = Color.Black;
            this.GrpDatendatei.Location = new Point(14, 3);
            this.GrpDatendatei.Name = "GrpDatendatei";
            this.GrpDatendatei.Size = new Size(507, 202);
            this.GrpDatendatei.TabIndex = 78;
            this.GrpDatendatei.TabStop = false;
            this.GrpDatendatei.Text = "mit bestehenden Daten verbinden";
            // 
            // InfoDbBenutzer
            // 
            this.InfoDbBenutzer.Chars_Allowed = "";
            this.InfoDbBenutzer.Location = new Point(13, 172);
            this.InfoDbBenutzer.MarkTextOnEnter = true;
            this.InfoDbBenutzer.Name = "InfoDbBenutzer";
            this.InfoDbBenutzer.ProvidedInfo = "";
            this.InfoDbBenutzer.ReadOnly = true;
            this.InfoDbBenutzer.Size = new Size(481, 20);
            this.InfoDbBenutzer.StateCommon.Back.Color1 = Color.FromArgb(237, 237, 237);
            this.InfoDbBenutzer.StateCommon.Content.Color1 = Color.FromArgb(64, 64, 64);
            this.InfoDbBenutzer.TabIndex = 67;
            this.InfoDbBenutzer.TabOnEnterKey = true;
            // 
            // SearchDbBenutzer
            // 
            this.SearchDbBenutzer.ButtonStyle = ButtonStyle.Form;
            this.SearchDbBenutzer.Location = new Point(13, 139);
            this.SearchDbBenutzer.Name = "SearchDbBenutzer";
            this.SearchDbBenutzer.OverrideFocus.Back.Color1 = Color.LightGray;
            this.SearchDbBenutzer.OverrideFocus.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.SearchDbBenutzer.OverrideFocus.Border.Color2 = Color.FromArgb(64, 64, 64);
            this.SearchDbBenutzer.OverrideFocus.Border.DrawBorders = PaletteDrawBorders.All;
            this.SearchDbBenutzer.OverrideFocus.Content.ShortText.Color1 = Color.Navy;
            this.SearchDbBenutzer.Size = new Size(140, 28);
            this.SearchDbBenutzer.StateCommon.Back.Color1 = Color.LightGray;
            this.SearchDbBenutzer.StateCommon.Back.ColorStyle = PaletteColorStyle.Solid;
            this.SearchDbBenutzer.StateCommon.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.SearchDbBenutzer.StateCommon.Border.Color2 = Color.FromArgb(64, 64, 64);
            this.SearchDbBenutzer.StateCommon.Border.DrawBorders = PaletteDrawBorders.All;
            this.SearchDbBenutzer.StateCommon.Content.ShortText.Color1 = Color.Black;
            this.SearchDbBenutzer.StateTracking.Back.Color1 = Color.WhiteSmoke;
            this.SearchDbBenutzer.StateTracking.Back.Color2 = Color.WhiteSmoke;
            this.SearchDbBenutzer.StateTracking.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.SearchDbBenutzer.StateTracking.Border.DrawBorders = PaletteDrawBorders.All;
            this.SearchDbBenutzer.StateTracking.Content.ShortText.Color1 = Color.Navy;
            this.SearchDbBenutzer.TabIndex = 0;
            this.SearchDbBenutzer.Values.Text = "Datei suchen...";
            // 
            // RtfDatendateiInfo
            // 
            this.RtfDatendateiInfo.BackColor = Color.FromArgb(237, 237, 237);
            this.RtfDatendateiInfo.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.RtfDatendateiInfo.ForeColor = Color.Black;
            this.RtfDatendateiInfo.Location = new Point(13, 28);
            this.RtfDatendateiInfo.Name = "RtfDatendateiInfo";
            this.RtfDatendateiInfo.ReadOnly = true;
            this.RtfDatendateiInfo.ScrollBars = RichTextBoxScrollBars.Both;
            this.RtfDatendateiInfo.Size = new Size(481, 104);
            this.RtfDatendateiInfo.StateCommon.Content.Color1 = Color.Black;
            this.RtfDatendateiInfo.StateCommon.Content.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.RtfDatendateiInfo.TabIndex = 65;
            this.RtfDatendateiInfo.Text = "";
            // 
            // GrpArten
            // 
            this.GrpArten.Location = new Point(37, 40);
            this.GrpArten.Name = "GrpArten";
            this.GrpArten.Panel.Controls.Add(this.okBorderEdge1);
            this.GrpArten.Panel.Controls.Add(this.EinzelplatzInfo);
            this.GrpArten.Panel.Controls.Add(this.ArbeitsplatzInfo);
            this.GrpArten.Panel.Controls.Add(this.OptionClient);
            this.GrpArten.Panel.Controls.Add(this.OptionEinzelplatz);
            this.GrpArten.Panel.Controls.Add(this.ServerInfo);
            this.GrpArten.Panel.Controls.Add(this.OptionServer);
            this.GrpArten.Size = new Size(507, 210);
            this.GrpArten.StateCommon.Back.Color1 = Color.FromArgb(237, 237, 237);
            this.GrpArten.StateCommon.Border.Color1 = Color.DimGray;
            this.GrpArten.StateCommon.Border.DrawBorders = PaletteDrawBorders.All;
            this.GrpArten.StateCommon.Border.Rounding = 3;
            this.GrpArten.TabIndex = 0;
            // 
            // okBorderEdge1
            // 
            this.okBorderEdge1.BorderStyle = PaletteBorderStyle.HeaderPrimary;
            this.okBorderEdge1.Location = new Point(18, 75);
            this.okBorderEdge1.Name = "okBorderEdge1";
            this.okBorderEdge1.Size = new Size(460, 1);
            this.okBorderEdge1.StateCommon.Color1 = Color.Silver;
            this.okBorderEdge1.TabIndex = 83;
            this.okBorderEdge1.TabStop = false;
            this.okBorderEdge1.Text = "okBorderEdge1";
            // 
            // EinzelplatzInfo
            // 
            this.EinzelplatzInfo.BackColor = SystemColors.Control;
            this.EinzelplatzInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.EinzelplatzInfo.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.EinzelplatzInfo.Location = new Point(120, 15);
            this.EinzelplatzInfo.Multiline = true;
            this.EinzelplatzInfo.Name = "EinzelplatzInfo";
            this.EinzelplatzInfo.ReadOnly = true;
            this.EinzelplatzInfo.Size = new Size(358, 55);
            this.EinzelplatzInfo.TabIndex = 81;
            this.EinzelplatzInfo.TabStop = false;
            this.EinzelplatzInfo.Text = "Info";
            // 
            // ArbeitsplatzInfo
            // 
            this.ArbeitsplatzInfo.BackColor = SystemColors.Control;
            this.ArbeitsplatzInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ArbeitsplatzInfo.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ArbeitsplatzInfo.ForeColor = SystemColors.WindowText;
            this.ArbeitsplatzInfo.Location = new Point(120, 146);
            this.ArbeitsplatzInfo.Multiline = true;
            this.ArbeitsplatzInfo.Name = "ArbeitsplatzInfo";
            this.ArbeitsplatzInfo.ReadOnly = true;
            this.ArbeitsplatzInfo.Size = new Size(358, 54);
            this.ArbeitsplatzInfo.TabIndex = 82;
            this.ArbeitsplatzInfo.TabStop = false;
            this.ArbeitsplatzInfo.Text = "Info";
            // 
            // OptionClient
            // 
            this.OptionClient.Location = new Point(18, 146);
            this.OptionClient.Name = "OptionClient";
            this.OptionClient.Size = new Size(93, 19);
            this.OptionClient.StateCommon.ShortText.Color1 = Color.Black;
            this.OptionClient.StateCommon.ShortText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OptionClient.TabIndex = 2;
            this.OptionClient.Values.Text = "Arbeitsplatz";
            // 
            // OptionEinzelplatz
            // 
            this.OptionEinzelplatz.Checked = true;
            this.OptionEinzelplatz.Location = new Point(18, 14);
            this.OptionEinzelplatz.Name = "OptionEinzelplatz";
            this.OptionEinzelplatz.Size = new Size(88, 19);
            this.OptionEinzelplatz.StateCommon.ShortText.Color1 = Color.Black;
            this.OptionEinzelplatz.StateCommon.ShortText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OptionEinzelplatz.TabIndex = 0;
            this.OptionEinzelplatz.Values.Text = "Einzelplatz";
            // 
            // ServerInfo
            // 
            this.ServerInfo.BackColor = SystemColors.Control;
            this.ServerInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ServerInfo.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ServerInfo.Location = new Point(120, 83);
            this.ServerInfo.Multiline = true;
            this.ServerInfo.Name = "ServerInfo";
            this.ServerInfo.ReadOnly = true;
            this.ServerInfo.Size = new Size(358, 53);
            this.ServerInfo.TabIndex = 80;
            this.ServerInfo.TabStop = false;
            this.ServerInfo.Text = "Info";
            // 
            // OptionServer
            // 
            this.OptionServer.Location = new Point(18, 83);
            this.OptionServer.Name = "OptionServer";
            this.OptionServer.Size = new Size(62, 19);
            this.OptionServer.StateCommon.ShortText.Color1 = Color.Black;
            this.OptionServer.StateCommon.ShortText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OptionServer.TabIndex = 1;
            this.OptionServer.Values.Text = "Server";
            // 
            // PageMigration
            // 
            this.PageMigration.Controls.Add(this.GrpDatenuebernahme);
            this.PageMigration.MinimumSize = new Size(50, 50);
            this.PageMigration.Name = PageName_Migration;
            this.PageMigration.Padding = new Padding(25);
            this.PageMigration.Size = new Size(704, 531);
            this.PageMigration.Text = "Datenübernahme";
            this.PageMigration.ToolTipTitle = "Page ToolTip";
            this.PageMigration.UniqueName = "61BEA6EDF241477B61BEA6EDF241477B";
            // 
            // GrpDatenuebernahme
            // 
            this.GrpDatenuebernahme.BackColor = Color.FromArgb(237, 237, 237);
            this.GrpDatenuebernahme.Controls.Add(this.DatenuebernahmeContentOk5);
            this.GrpDatenuebernahme.Controls.Add(this.DatenuebernahmeAusVersionX);
            this.GrpDatenuebernahme.Controls.Add(this.DatenuebernahmeIniOk);
            this.GrpDatenuebernahme.Controls.Add(this.DatenuebernahmeContentOk4);
            this.GrpDatenuebernahme.Controls.Add(this.KeineDatenuebernahme);
            this.GrpDatenuebernahme.Controls.Add(this.DatenuebernahmeContentFalse);
            this.GrpDatenuebernahme.Dock = DockStyle.Fill;
            this.GrpDatenuebernahme.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Bold);
            this.GrpDatenuebernahme.ForeColor = Color.SteelBlue;
            this.GrpDatenuebernahme.Location = new Point(25, 25);
            this.GrpDatenuebernahme.Name = "GrpDatenuebernahme";
            this.GrpDatenuebernahme.Size = new Size(654, 481);
            this.GrpDatenuebernahme.TabIndex = 67;
            this.GrpDatenuebernahme.TabStop = false;
            this.GrpDatenuebernahme.Text = "Datenübernahme aus altem WinOffice pro";
            // 
            // DatenuebernahmeContentOk5
            // 
            this.DatenuebernahmeContentOk5.Controls.Add(this.RtfDatenuebernahmeInfo5);
            this.DatenuebernahmeContentOk5.Controls.Add(this.InfoWo5x);
            this.DatenuebernahmeContentOk5.Controls.Add(this.SearchWo5x);
            this.DatenuebernahmeContentOk5.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.DatenuebernahmeContentOk5.ForeColor = Color.SteelBlue;
            this.DatenuebernahmeContentOk5.Location = new Point(47, 129);
            this.DatenuebernahmeContentOk5.Name = "DatenuebernahmeContentOk5";
            this.DatenuebernahmeContentOk5.Size = new Size(507, 129);
            this.DatenuebernahmeContentOk5.TabIndex = 90;
            this.DatenuebernahmeContentOk5.TabStop = false;
            this.DatenuebernahmeContentOk5.Text = "Wählen Sie Ihre alte WinOffice pro  5.x Datendatei aus";
            // 
            // RtfDatenuebernahmeInfo5
            // 
            this.RtfDatenuebernahmeInfo5.BackColor = Color.FromArgb(237, 237, 237);
            this.RtfDatenuebernahmeInfo5.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.RtfDatenuebernahmeInfo5.ForeColor = Color.Black;
            this.RtfDatenuebernahmeInfo5.Location = new Point(13, 31);
            this.RtfDatenuebernahmeInfo5.Name = "RtfDatenuebernahmeInfo5";
            this.RtfDatenuebernahmeInfo5.ReadOnly = true;
            this.RtfDatenuebernahmeInfo5.ScrollBars = RichTextBoxScrollBars.Both;
            this.RtfDatenuebernahmeInfo5.Size = new Size(481, 55);
            this.RtfDatenuebernahmeInfo5.StateCommon.Content.Color1 = Color.Black;
            this.RtfDatenuebernahmeInfo5.StateCommon.Content.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.RtfDatenuebernahmeInfo5.TabIndex = 69;
            this.RtfDatenuebernahmeInfo5.Text = "";
            // 
            // InfoWo5x
            // 
            this.InfoWo5x.ButtonSpecs.AddRange(new ButtonSpecAny[] {
                this.BtnDeleteWo5Path});
            this.InfoWo5x.Chars_Allowed = "";
            this.InfoWo5x.Location = new Point(144, 96);
            this.InfoWo5x.MarkTextOnEnter = true;
            this.InfoWo5x.Name = "InfoWo5x";
            this.InfoWo5x.ProvidedInfo = "";
            this.InfoWo5x.ReadOnly = true;
            this.InfoWo5x.Size = new Size(350, 20);
            this.InfoWo5x.StateCommon.Back.Color1 = Color.FromArgb(237, 237, 237);
            this.InfoWo5x.StateCommon.Content.Color1 = Color.FromArgb(64, 64, 64);
            this.InfoWo5x.TabIndex = 68;
            this.InfoWo5x.TabOnEnterKey = true;
            // 
            // BtnDeleteWo5Path
            // 
            this.BtnDeleteWo5Path.Type = PaletteButtonSpecStyle.Close;
            this.BtnDeleteWo5Path.UniqueName = "52987BBC9B4847B552987BBC9B4847B5";
            // 
            // SearchWo5x
            // 
            this.SearchWo5x.ButtonStyle = ButtonStyle.Form;
            this.SearchWo5x.Location = new Point(13, 91);
            this.SearchWo5x.Name = "SearchWo5x";
            this.SearchWo5x.OverrideFocus.Back.Color1 = Color.LightGray;
            this.SearchWo5x.OverrideFocus.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.SearchWo5x.OverrideFocus.Border.Color2 = Color.FromArgb(64, 64, 64);
            this.SearchWo5x.OverrideFocus.Border.DrawBorders = PaletteDrawBorders.All;
            this.SearchWo5x.OverrideFocus.Content.ShortText.Color1 = Color.Navy;
            this.SearchWo5x.Size = new Size(125, 28);
            this.SearchWo5x.StateCommon.Back.Color1 = Color.LightGray;
            this.SearchWo5x.StateCommon.Back.ColorStyle = PaletteColorStyle.Solid;
            this.SearchWo5x.StateCommon.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.SearchWo5x.StateCommon.Border.Color2 = Color.FromArgb(64, 64, 64);
            this.SearchWo5x.StateCommon.Border.DrawBorders = PaletteDrawBorders.All;
            this.SearchWo5x.StateCommon.Content.ShortText.Color1 = Color.Black;
            this.SearchWo5x.StateTracking.Back.Color1 = Color.WhiteSmoke;
            this.SearchWo5x.StateTracking.Back.Color2 = Color.WhiteSmoke;
            this.SearchWo5x.StateTracking.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.SearchWo5x.StateTracking.Border.DrawBorders = PaletteDrawBorders.All;
            this.SearchWo5x.StateTracking.Content.ShortText.Color1 = Color.Navy;
            this.SearchWo5x.TabIndex = 67;
            this.SearchWo5x.Values.Text = "Datei auswählen...";
            // 
            // DatenuebernahmeAusVersionX
            // 
            this.DatenuebernahmeAusVersionX.Controls.Add(this.opDatenAusWinOfficePro5);
            this.DatenuebernahmeAusVersionX.Controls.Add(this.opDatenAusWinOfficePro4);
            this.DatenuebernahmeAusVersionX.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.DatenuebernahmeAusVersionX.ForeColor = Color.SteelBlue;
            this.DatenuebernahmeAusVersionX.Location = new Point(37, 67);
            this.DatenuebernahmeAusVersionX.Name = "DatenuebernahmeAusVersionX";
            this.DatenuebernahmeAusVersionX.Size = new Size(507, 56);
            this.DatenuebernahmeAusVersionX.TabIndex = 89;
            this.DatenuebernahmeAusVersionX.TabStop = false;
            this.DatenuebernahmeAusVersionX.Text = "Aus welcher Version sollen Daten übernommen werden?";
            // 
            // opDatenAusWinOfficePro5
            // 
            this.opDatenAusWinOfficePro5.Location = new Point(260, 24);
            this.opDatenAusWinOfficePro5.Name = "opDatenAusWinOfficePro5";
            this.opDatenAusWinOfficePro5.Size = new Size(125, 19);
            this.opDatenAusWinOfficePro5.StateCommon.ShortText.Color1 = Color.Black;
            this.opDatenAusWinOfficePro5.StateCommon.ShortText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.opDatenAusWinOfficePro5.TabIndex = 89;
            this.opDatenAusWinOfficePro5.Values.Text = "WinOffice pro 5.x";
            // 
            // opDatenAusWinOfficePro4
            // 
            this.opDatenAusWinOfficePro4.Checked = true;
            this.opDatenAusWinOfficePro4.Location = new Point(55, 24);
            this.opDatenAusWinOfficePro4.Name = "opDatenAusWinOfficePro4";
            this.opDatenAusWinOfficePro4.Size = new Size(115, 19);
            this.opDatenAusWinOfficePro4.StateCommon.ShortText.Color1 = Color.Black;
            this.opDatenAusWinOfficePro4.StateCommon.ShortText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.opDatenAusWinOfficePro4.TabIndex = 88;
            this.opDatenAusWinOfficePro4.Values.Text = "WinOffice pro 4";
            // 
            // DatenuebernahmeIniOk
            // 
            this.DatenuebernahmeIniOk.Controls.Add(this.RtfDatenuebernahmeIniInfo);
            this.DatenuebernahmeIniOk.Controls.Add(this.InfoWo4xIni);
            this.DatenuebernahmeIniOk.Controls.Add(this.SearchWo4xIni);
            this.DatenuebernahmeIniOk.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.DatenuebernahmeIniOk.ForeColor = Color.SteelBlue;
            this.DatenuebernahmeIniOk.Location = new Point(37, 264);
            this.DatenuebernahmeIniOk.Name = "DatenuebernahmeIniOk";
            this.DatenuebernahmeIniOk.Size = new Size(507, 205);
            this.DatenuebernahmeIniOk.TabIndex = 87;
            this.DatenuebernahmeIniOk.TabStop = false;
            this.DatenuebernahmeIniOk.Text = "Wählen Sie Ihre alte WinOffice pro 4 Ini Datei aus";
            // 
            // RtfDatenuebernahmeIniInfo
            // 
            this.RtfDatenuebernahmeIniInfo.BackColor = Color.FromArgb(237, 237, 237);
            this.RtfDatenuebernahmeIniInfo.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.RtfDatenuebernahmeIniInfo.ForeColor = Color.Black;
            this.RtfDatenuebernahmeIniInfo.Location = new Point(13, 31);
            this.RtfDatenuebernahmeIniInfo.Name = "RtfDatenuebernahmeIniInfo";
            this.RtfDatenuebernahmeIniInfo.ReadOnly = true;
            this.RtfDatenuebernahmeIniInfo.ScrollBars = RichTextBoxScrollBars.Both;
            this.RtfDatenuebernahmeIniInfo.Size = new Size(481, 130);
            this.RtfDatenuebernahmeIniInfo.StateCommon.Content.Color1 = Color.Black;
            this.RtfDatenuebernahmeIniInfo.StateCommon.Content.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.RtfDatenuebernahmeIniInfo.TabIndex = 69;
            this.RtfDatenuebernahmeIniInfo.Text = "";
            // 
            // InfoWo4xIni
            // 
            this.InfoWo4xIni.ButtonSpecs.AddRange(new ButtonSpecAny[] {
                this.BtnDeleteWo4IniPath});
            this.InfoWo4xIni.Chars_Allowed = "";
            this.InfoWo4xIni.Location = new Point(144, 172);
            this.InfoWo4xIni.MarkTextOnEnter = true;
            this.InfoWo4xIni.Name = "InfoWo4xIni";
            this.InfoWo4xIni.ProvidedInfo = "";
            this.InfoWo4xIni.ReadOnly = true;
            this.InfoWo4xIni.Size = new Size(350, 20);
            this.InfoWo4xIni.StateCommon.Back.Color1 = Color.FromArgb(237, 237, 237);
            this.InfoWo4xIni.StateCommon.Content.Color1 = Color.FromArgb(64, 64, 64);
            this.InfoWo4xIni.TabIndex = 68;
            this.InfoWo4xIni.TabOnEnterKey = true;
            // 
            // BtnDeleteWo4IniPath
            // 
            this.BtnDeleteWo4IniPath.Type = PaletteButtonSpecStyle.Close;
            this.BtnDeleteWo4IniPath.UniqueName = "5F89E38CB96847205F89E38CB9684720";
            // 
            // SearchWo4xIni
            // 
            this.SearchWo4xIni.ButtonStyle = ButtonStyle.Form;
            this.SearchWo4xIni.Location = new Point(13, 167);
            this.SearchWo4xIni.Name = "SearchWo4xIni";
            this.SearchWo4xIni.OverrideFocus.Back.Color1 = Color.LightGray;
            this.SearchWo4xIni.OverrideFocus.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.SearchWo4xIni.OverrideFocus.Border.Color2 = Color.FromArgb(64, 64, 64);
            this.SearchWo4xIni.OverrideFocus.Border.DrawBorders = PaletteDrawBorders.All;
            this.SearchWo4xIni.OverrideFocus.Content.ShortText.Color1 = Color.Navy;
            this.SearchWo4xIni.Size = new Size(125, 28);
            this.SearchWo4xIni.StateCommon.Back.Color1 = Color.LightGray;
            this.SearchWo4xIni.StateCommon.Back.ColorStyle = PaletteColorStyle.Solid;
            this.SearchWo4xIni.StateCommon.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.SearchWo4xIni.StateCommon.Border.Color2 = Color.FromArgb(64, 64, 64);
            this.SearchWo4xIni.StateCommon.Border.DrawBorders = PaletteDrawBorders.All;
            this.SearchWo4xIni.StateCommon.Content.ShortText.Color1 = Color.Black;
            this.SearchWo4xIni.StateTracking.Back.Color1 = Color.WhiteSmoke;
            this.SearchWo4xIni.StateTracking.Back.Color2 = Color.WhiteSmoke;
            this.SearchWo4xIni.StateTracking.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.SearchWo4xIni.StateTracking.Border.DrawBorders = PaletteDrawBorders.All;
            this.SearchWo4xIni.StateTracking.Content.ShortText.Color1 = Color.Navy;
            this.SearchWo4xIni.TabIndex = 67;
            this.SearchWo4xIni.Values.Text = "Datei auswählen...";
            // 
            // DatenuebernahmeContentOk4
            // 
            this.DatenuebernahmeContentOk4.Controls.Add(this.RtfDatenuebernahmeInfo);
            this.DatenuebernahmeContentOk4.Controls.Add(this.InfoWo4x);
            this.DatenuebernahmeContentOk4.Controls.Add(this.SearchWo4x);
            this.DatenuebernahmeContentOk4.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.DatenuebernahmeContentOk4.ForeColor = Color.SteelBlue;
            this.DatenuebernahmeContentOk4.Location = new Point(37, 129);
            this.DatenuebernahmeContentOk4.Name = "DatenuebernahmeContentOk4";
            this.DatenuebernahmeContentOk4.Size = new Size(507, 129);
            this.DatenuebernahmeContentOk4.TabIndex = 86;
            this.DatenuebernahmeContentOk4.TabStop = false;
            this.DatenuebernahmeContentOk4.Text = "Wählen Sie Ihre alte WinOffice pro  4.x Datendatei aus";
            // 
            // RtfDatenuebernahmeInfo
            // 
            this.RtfDatenuebernahmeInfo.BackColor = Color.FromArgb(237, 237, 237);
            this.RtfDatenuebernahmeInfo.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.RtfDatenuebernahmeInfo.ForeColor = Color.Black;
            this.RtfDatenuebernahmeInfo.Location = new Point(13, 31);
            this.RtfDatenuebernahmeInfo.Name = "RtfDatenuebernahmeInfo";
            this.RtfDatenuebernahmeInfo.ReadOnly = true;
            this.RtfDatenuebernahmeInfo.ScrollBars = RichTextBoxScrollBars.Both;
            this.RtfDatenuebernahmeInfo.Size = new Size(481, 55);
            this.RtfDatenuebernahmeInfo.StateCommon.Content.Color1 = Color.Black;
            this.RtfDatenuebernahmeInfo.StateCommon.Content.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.RtfDatenuebernahmeInfo.TabIndex = 69;
            this.RtfDatenuebernahmeInfo.Text = "";
            // 
            // InfoWo4x
            // 
            this.InfoWo4x.ButtonSpecs.AddRange(new ButtonSpecAny[] {
                this.BtnDeleteWo4Path});
            this.InfoWo4x.Chars_Allowed = "";
            this.InfoWo4x.Location = new Point(144, 96);
            this.InfoWo4x.MarkTextOnEnter = true;
            this.InfoWo4x.Name = "InfoWo4x";
            this.InfoWo4x.ProvidedInfo = "";
            this.InfoWo4x.ReadOnly = true;
            this.InfoWo4x.Size = new Size(350, 20);
            this.InfoWo4x.StateCommon.Back.Color1 = Color.FromArgb(237, 237, 237);
            this.InfoWo4x.StateCommon.Content.Color1 = Color.FromArgb(64, 64, 64);
            this.InfoWo4x.TabIndex = 68;
            this.InfoWo4x.TabOnEnterKey = true;
            // 
            // BtnDeleteWo4Path
            // 
            this.BtnDeleteWo4Path.Type = PaletteButtonSpecStyle.Close;
            this.BtnDeleteWo4Path.UniqueName = "52987BBC9B4847B552987BBC9B4847B5";
            // 
            // SearchWo4x
            // 
            this.SearchWo4x.ButtonStyle = ButtonStyle.Form;
            this.SearchWo4x.Location = new Point(13, 91);
            this.SearchWo4x.Name = "SearchWo4x";
            this.SearchWo4x.OverrideFocus.Back.Color1 = Color.LightGray;
            this.SearchWo4x.OverrideFocus.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.SearchWo4x.OverrideFocus.Border.Color2 = Color.FromArgb(64, 64, 64);
            this.SearchWo4x.OverrideFocus.Border.DrawBorders = PaletteDrawBorders.All;
            this.SearchWo4x.OverrideFocus.Content.ShortText.Color1 = Color.Navy;
            this.SearchWo4x.Size = new Size(125, 28);
            this.SearchWo4x.StateCommon.Back.Color1 = Color.LightGray;
            this.SearchWo4x.StateCommon.Back.ColorStyle = PaletteColorStyle.Solid;
            this.SearchWo4x.StateCommon.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.SearchWo4x.StateCommon.Border.Color2 = Color.FromArgb(64, 64, 64);
            this.SearchWo4x.StateCommon.Border.DrawBorders = PaletteDrawBorders.All;
            this.SearchWo4x.StateCommon.Content.ShortText.Color1 = Color.Black;
            this.SearchWo4x.StateTracking.Back.Color1 = Color.WhiteSmoke;
            this.SearchWo4x.StateTracking.Back.Color2 = Color.WhiteSmoke;
            this.SearchWo4x.StateTracking.Border.Color1 = Color.FromArgb(64, 64, 64);
            this.SearchWo4x.StateTracking.Border.DrawBorders = PaletteDrawBorders.All;
            this.SearchWo4x.StateTracking.Content.ShortText.Color1 = Color.Navy;
            this.SearchWo4x.TabIndex = 67;
            this.SearchWo4x.Values.Text = "Datei auswählen...";
            // 
            // KeineDatenuebernahme
            // 
            this.KeineDatenuebernahme.Location = new Point(50, 38);
            this.KeineDatenuebernahme.Name = "KeineDatenuebernahme";
            this.KeineDatenuebernahme.Size = new Size(418, 20);
            this.KeineDatenuebernahme.TabIndex = 85;
            this.KeineDatenuebernahme.TabStop = false;
            this.KeineDatenuebernahme.Values.Text = "Keine Daten übernehmen. (Datenübernahme später nicht mehr möglich)";
            // 
            // DatenuebernahmeContentFalse
            // 
            this.DatenuebernahmeContentFalse.Controls.Add(this.RtfNoDatenuebernahmeInfo);
            this.DatenuebernahmeContentFalse.Location = new Point(47, 254);
            this.DatenuebernahmeContentFalse.Name = "DatenuebernahmeContentFalse";
            this.DatenuebernahmeContentFalse.Size = new Size(507, 225);
            this.DatenuebernahmeContentFalse.TabIndex = 83;
            this.DatenuebernahmeContentFalse.TabStop = false;
            // 
            // RtfNoDatenuebernahmeInfo
            // 
            this.RtfNoDatenuebernahmeInfo.BackColor = Color.FromArgb(237, 237, 237);
            this.RtfNoDatenuebernahmeInfo.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.RtfNoDatenuebernahmeInfo.ForeColor = Color.Black;
            this.RtfNoDatenuebernahmeInfo.Location = new Point(22, 28);
            this.RtfNoDatenuebernahmeInfo.Name = "RtfNoDatenuebernahmeInfo";
            this.RtfNoDatenuebernahmeInfo.ReadOnly = true;
            this.RtfNoDatenuebernahmeInfo.ScrollBars = RichTextBoxScrollBars.Both;
            this.RtfNoDatenuebernahmeInfo.Size = new Size(462, 183);
            this.RtfNoDatenuebernahmeInfo.StateCommon.Content.Color1 = Color.Black;
            this.RtfNoDatenuebernahmeInfo.StateCommon.Content.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.RtfNoDatenuebernahmeInfo.TabIndex = 65;
            this.RtfNoDatenuebernahmeInfo.Text = "";
            // 
            // PageStart
            // 
            this.PageStart.Controls.Add(this.GrpStartEinrichtung);
            this.PageStart.MinimumSize = new Size(50, 50);
            this.PageStart.Name = PageName_Start;
            this.PageStart.Padding = new Padding(25);
            this.PageStart.Size = new Size(704, 531);
            this.PageStart.Text = "Komplett";
            this.PageStart.ToolTipTitle = "Page ToolTip";
            this.PageStart.UniqueName = "36778BC62581471336778BC625814713";
            // 
            // GrpStartEinrichtung
            // 
            this.GrpStartEinrichtung.BackColor = Color.FromArgb(237, 237, 237);
            this.GrpStartEinrichtung.Controls.Add(this.PicStart);
            this.GrpStartEinrichtung.Controls.Add(this.RtfStartInfo);
            this.GrpStartEinrichtung.Controls.Add(this.StartDebugMode);
            this.GrpStartEinrichtung.Dock = DockStyle.Fill;
            this.GrpStartEinrichtung.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Bold);
            this.GrpStartEinrichtung.ForeColor = Color.SteelBlue;
            this.GrpStartEinrichtung.Location = new Point(25, 25);
            this.GrpStartEinrichtung.Name = "GrpStartEinrichtung";
            this.GrpStartEinrichtung.Padding = new Padding(48, 58, 48, 25);
            this.GrpStartEinrichtung.Size = new Size(654, 481);
            this.GrpStartEinrichtung.TabIndex = 1;
            this.GrpStartEinrichtung.TabStop = false;
            this.GrpStartEinrichtung.Text = "Die Einrichtung kann beginnen...";
            // 
            // PicStart
            // 
            this.PicStart.BackgroundImage = IxvoTia.WinOfficePro5.DataBase.Properties.Resources.Verify_Document_64;
            this.PicStart.Location = new Point(25, 50);
            this.PicStart.Name = "PicStart";
            this.PicStart.Size = new Size(64, 64);
            this.PicStart.SizeMode = PictureBoxSizeMode.StretchImage;
            this.PicStart.TabIndex = 67;
            this.PicStart.TabStop = false;
            // 
            // RtfStartInfo
            // 
            this.RtfStartInfo.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.RtfStartInfo.ForeColor = Color.Black;
            this.RtfStartInfo.Location = new Point(89, 133);
            this.RtfStartInfo.Name = "RtfStartInfo";
            this.RtfStartInfo.ReadOnly = true;
            this.RtfStartInfo.ScrollBars = RichTextBoxScrollBars.Both;
            this.RtfStartInfo.Size = new Size(435, 327);
            this.RtfStartInfo.StateCommon.Content.Color1 = Color.Black;
            this.RtfStartInfo.StateCommon.Content.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.RtfStartInfo.TabIndex = 66;
            this.RtfStartInfo.Text = "";
            // 
            // StartDebugMode
            // 
            this.StartDebugMode.Location = new Point(399, 18);
            this.StartDebugMode.Name = "StartDebugMode";
            this.StartDebugMode.Size = new Size(168, 25);
            this.StartDebugMode.TabIndex = 65;
            this.StartDebugMode.Values.Text = "OK bei Start in Debugmode";
            this.StartDebugMode.Click += new System.EventHandler(this.WizController_OKClick);
            // 
            // WizController
            // 
            this.WizController.BackColor = Color.Gainsboro;
            this.WizController.ControllerHeight = 30;
            this.WizController.Dock = DockStyle.Bottom;
            this.WizController.InfoText = "";
            this.WizController.Location = new Point(0, 562);
            this.WizController.Name = "WizController";
            this.WizController.ShowInfo = false;
            this.WizController.ShowSettings = false;
            this.WizController.Size = new Size(704, 30);
            this.WizController.TabIndex = 0;
            // 
            // FirstStart
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(704, 592);
            this.Controls.Add(this.OkNavigatorContent);
            this.Controls.Add(this.WizController);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new Size(720, 630);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(720, 630);
            this.Name = "FirstStart";
            this.PaletteMode = PaletteMode.ProfessionalSystem;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "FirstStart";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).EndInit();
            this.OkNavigatorContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PageWillkommen)).EndInit();
            this.PageWillkommen.ResumeLayout(false);
            this.GrpWelcomeContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PicWelcome)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageVersion)).EndInit();
            this.PageVersion.ResumeLayout(false);
            this.GrpVersion.ResumeLayout(false);
            this.pnlVersionProps.ResumeLayout(false);
            this.grbTestVersion.ResumeLayout(false);
            this.OnlineLicenseRequest.ResumeLayout(false);
            this.OnlineLicenseRequest.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PageEinsatzsart)).EndInit();
            this.PageEinsatzsart.ResumeLayout(false);
            this.GrpEinsatzart.ResumeLayout(false);
            this.PanelDatenOrdner.ResumeLayout(false);
            this.GrpDatenOrdner.ResumeLayout(false);
            this.GrpDatenOrdner.PerformLayout();
            this.PanelDatendatei.ResumeLayout(false);
            this.GrpDatendatei.ResumeLayout(false);
            this.GrpDatendatei.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GrpArten.Panel)).EndInit();
            this.GrpArten.Panel.ResumeLayout(false);
            this.GrpArten.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GrpArten)).EndInit();
            this.GrpArten.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PageMigration)).EndInit();
            this.PageMigration.ResumeLayout(false);
            this.GrpDatenuebernahme.ResumeLayout(false);
            this.GrpDatenuebernahme.PerformLayout();
            this.DatenuebernahmeContentOk5.ResumeLayout(false);
            this.DatenuebernahmeContentOk5.PerformLayout();
            this.DatenuebernahmeAusVersionX.ResumeLayout(false);
            this.DatenuebernahmeAusVersionX.PerformLayout();
            this.DatenuebernahmeIniOk.ResumeLayout(false);
            this.DatenuebernahmeIniOk.PerformLayout();
            this.DatenuebernahmeContentOk4.ResumeLayout(false);
            this.DatenuebernahmeContentOk4.PerformLayout();
            this.DatenuebernahmeContentFalse.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PageStart)).EndInit();
            this.PageStart.ResumeLayout(false);
            this.GrpStartEinrichtung.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PicStart)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion designer layout
    }
}
