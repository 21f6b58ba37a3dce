using System;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonEigen
    {
        /// <summary>
        /// The parts of the configuration id this window is opened with (see the plug-in
        /// attributes): the part after "+" names the shown record and page (the address part's
        /// ConfigIdFragment values), "Grundeinstellung" before "+" opens the defaults record.
        /// </summary>
        private static class CofigIdValues
        {
            public const string CShownPage_EigeneDaten = ConfigIdFragment.EigeneDaten;
            public const string CShownPage_AktuelleEigeneDaten = ConfigIdFragment.EigeneDatenDirekt;
            public const string CShownPage_AktuelleEigeneDaten_Konten = ConfigIdFragment.EigeneDatenDirekt_Konten;
            public const string CShownPage_AktuelleEigeneDaten_EMail = ConfigIdFragment.EigeneDatenDirekt_EMail;
            public const string CShownPage_Grundeinstellung = "Grundeinstellung";
        }

        public PersonEigen()
        {
            // Scaling is set between suspend and resume so the designer layout is scaled once for
            // the screen DPI.
            SuspendLayout();
            InitializeComponent();
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ResumeLayout(false);

            AttachContextInfos();
        }

        #region Vom Designer generierter Code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PageAllgemein = new OKPage();
            this.HGrpStammdaten = new OKHeaderGroupForMask();
            this.Stammdaten = new OKMaskSearch();
            this.UStIdLbl = new System.Windows.Forms.Label();
            this.UStIdNr = new OKTextboxLight();
            this.HGrpZusaetze = new OKHeaderGroupForMask();
            this.Telefon1Lbl = new System.Windows.Forms.Label();
            this.Telefon1 = new OKTextboxLight();
            this.Telefon2Lbl = new System.Windows.Forms.Label();
            this.Telefon2 = new OKTextboxLight();
            this.MobilLbl = new System.Windows.Forms.Label();
            this.Mobil = new OKTextboxLight();
            this.FaxLbl = new System.Windows.Forms.Label();
            this.Fax = new OKTextboxLight();
            this.EMailLbl = new System.Windows.Forms.Label();
            this.EMail = new OKTextboxLight();
            this.WwwLbl = new System.Windows.Forms.Label();
            this.Www = new OKTextboxLight();
            this.HGrpBriefAuftrag = new OKHeaderGroupForMask();
            this.EigeneAnschriftInAdrLbl = new System.Windows.Forms.Label();
            this.EigeneAnschriftInAdr = new OKTextbox();
            this.UnterschriftFloskelLbl = new System.Windows.Forms.Label();
            this.UnterschriftFloskel = new OKTextboxLight();
            this.Fusszeile1Lbl = new System.Windows.Forms.Label();
            this.Fusszeile1 = new OKTextboxLight();
            this.Fusszeile2Lbl = new System.Windows.Forms.Label();
            this.Fusszeile2 = new OKTextboxLight();
            this.Fusszeile3Lbl = new System.Windows.Forms.Label();
            this.Fusszeile3 = new OKTextboxLight();
            this.Fusszeile4Lbl = new System.Windows.Forms.Label();
            this.Fusszeile4 = new OKTextboxLight();
            this.ChBxStandarddaten = new OKCheckBox();
            this.ChBxStandarddatenFax = new OKCheckBox();
            this.ChBxLogo = new OKCheckBox();
            this.ChBxFusszeilen = new OKCheckBox();
            this.ChBxLeerzeile = new OKCheckBox();
            this.PageLogoKonten = new OKPage();
            this.HGrpKonten = new OKHeaderGroupForMask();
            this.KontenBeschreibungLbl = new System.Windows.Forms.Label();
            this.Konten = new OKListBox();
            this.KontoDetail = new OKRichTextBox();
            this.ChIsStandard = new OKCheckBox();
            this.BtnKontoNew = new OKButton();
            this.BtnKontoEdit = new OKButton();
            this.BtnKontoDelete = new OKButton();
            this.BE_Left_Konto = new OKBorderEdge();
            this.BE_Right_Konto = new OKBorderEdge();
            this.BE_Bottom_Konto = new OKBorderEdge();
            this.HGrpLogo = new OKHeaderGroupForMask();
            this.GEigenLogo = new OKGroup();
            this.BtnLogoFromFile = new OKButton();
            this.BtnLogoAusZW = new OKButton();
            this.BtnLogoLeeren = new OKButton();
            this.Logo_DPILbl = new System.Windows.Forms.Label();
            this.Logo_DPI = new OKNumericUpDown();
            this.Logo_DruckBreiteLbl = new System.Windows.Forms.Label();
            this.Logo_DruckBreite = new OKFormatBox();
            this.Logo_DruckHoeheLbl = new System.Windows.Forms.Label();
            this.Logo_DruckHoehe = new OKFormatBox();
            this.LblFesteGroesseInfo = new System.Windows.Forms.Label();
            this.BtnTestdruck = new OKButton();
            this.PageEMailSettings = new OKPage();
            this.HGrpEMailSMTP = new OKHeaderGroupForMask();
            this.EMailLbl1 = new System.Windows.Forms.Label();
            this.EMail1 = new OKTextboxLight();
            this.LblEMailAnzeigeName = new System.Windows.Forms.Label();
            this.EMailAnzeigeName = new OKTextboxLight();
            this.SmtpServerLbl = new System.Windows.Forms.Label();
            this.SmtpServer = new OKTextboxLight();
            this.SmtpPortLbl = new System.Windows.Forms.Label();
            this.SmtpPort = new OKTextboxLight();
            this.SmtpUserLbl = new System.Windows.Forms.Label();
            this.SmtpUser = new OKTextboxLight();
            this.SmtpPasswordLbl = new System.Windows.Forms.Label();
            this.SmtpPassword = new OKTextboxLight();
            this.SmtpSSL = new OKCheckBox();
            this.PopBeforeSmtp = new OKCheckBox();
            this.HGrpEMailPOP3 = new OKHeaderGroupForMask();
            this.PopServerLbl = new System.Windows.Forms.Label();
            this.PopServer = new OKTextboxLight();
            this.PopPortLbl = new System.Windows.Forms.Label();
            this.PopPort = new OKTextboxLight();
            this.PopUserLbl = new System.Windows.Forms.Label();
            this.PopUser = new OKTextboxLight();
            this.PopPasswordLbl = new System.Windows.Forms.Label();
            this.PopPassword = new OKTextboxLight();
            this.PopSSL = new OKCheckBox();
            this.Logo = new OKLogoBox();
            this.PanelInternetzugang = new OKPanel();
            this.LblInternetzugangEinrichten = new System.Windows.Forms.Label();
            this.BtnInternetzugang = new OKButton();
            this.PersonID = new OKTextbox();
            this.ZahlungsverkehrKontoID = new OKTextbox();
            this.dummy = new OKTextbox();
            this.CreateAnrede = new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny();
            this.BtnSpcWizardAusfuehren = new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecHeaderGroup();
            this.ErrProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.PersonKommunikationsDatenToControlBinder = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder();
            this.DB_Telefon1 = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Telefon2 = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Fax = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Mobil = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Email = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_WWW = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.EigenZusätzeToControlBinder = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder();
            this.DB_FusszeilenText1 = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_FusszeilenText2 = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_FusszeilenText3 = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_FusszeilenText4 = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Signatur = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_AnschriftAbsenderKurz = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Logo = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Logo_DPI = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_IsStandard = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Print_AbsenderHeaderData = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Print_AbsenderFaxData = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Print_AbsenderHeaderLogo = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Print_Fusszeilen = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Print_AdresseNachDIN = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.EMailSettingsToControlBinder = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder();
            this.DB_SenderEmail = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_SenderAnzeigeName = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_SmtpServer = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_SmtpPort = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_SmtpUser = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_SmtpPassword = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_SmtpSSL = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_PopBeforeSmtp = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_PopServer = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_PopPort = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_PopUser = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_PopPassword = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_PopSSL = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.lateBinder1 = new IxvoTia.OfficeKit.Business.LateBinder();
            ((System.ComponentModel.ISupportInitialize)(this.Stammdaten)).BeginInit();
            this.SuspendLayout();
            // 
            // Stammdaten
            // 
            this.Stammdaten.Location = new System.Drawing.Point(10, 8);
            this.Stammdaten.Name = "Stammdaten";
            this.Stammdaten.ShowMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Mode.input;
            this.Stammdaten.ViewMode = IxvoTia.Wo5.GUITools.OKMaskSearch.View.StammdatenEigen;
            this.Stammdaten.Size = new System.Drawing.Size(440, 230);
            this.Stammdaten.TabIndex = 0;
            // 
            // UStIdLbl
            // 
            this.UStIdLbl.Location = new System.Drawing.Point(10, 247);
            this.UStIdLbl.Name = "UStIdLbl";
            this.UStIdLbl.Size = new System.Drawing.Size(140, 19);
            this.UStIdLbl.Text = "USt-IdNr.:";
            // 
            // UStIdNr
            // 
            this.UStIdNr.Location = new System.Drawing.Point(155, 244);
            this.UStIdNr.Name = "UStIdNr";
            this.UStIdNr.Size = new System.Drawing.Size(285, 20);
            this.UStIdNr.TabIndex = 2;
            // 
            // HGrpStammdaten
            // 
            this.HGrpStammdaten.Panel.Controls.Add(this.Stammdaten);
            this.HGrpStammdaten.Panel.Controls.Add(this.UStIdLbl);
            this.HGrpStammdaten.Panel.Controls.Add(this.UStIdNr);
            this.HGrpStammdaten.Location = new System.Drawing.Point(0, 0);
            this.HGrpStammdaten.Name = "HGrpStammdaten";
            this.HGrpStammdaten.Size = new System.Drawing.Size(460, 310);
            this.HGrpStammdaten.ValuesPrimary.Heading = "Stammdaten";
            // 
            // Telefon1Lbl
            // 
            this.Telefon1Lbl.Location = new System.Drawing.Point(10, 11);
            this.Telefon1Lbl.Name = "Telefon1Lbl";
            this.Telefon1Lbl.Size = new System.Drawing.Size(140, 19);
            this.Telefon1Lbl.Text = "Telefon 1:";
            // 
            // Telefon1
            // 
            this.Telefon1.Location = new System.Drawing.Point(155, 8);
            this.Telefon1.Name = "Telefon1";
            this.Telefon1.Size = new System.Drawing.Size(285, 20);
            this.Telefon1.TabIndex = 1;
            // 
            // Telefon2Lbl
            // 
            this.Telefon2Lbl.Location = new System.Drawing.Point(10, 37);
            this.Telefon2Lbl.Name = "Telefon2Lbl";
            this.Telefon2Lbl.Size = new System.Drawing.Size(140, 19);
            this.Telefon2Lbl.Text = "Telefon 2:";
            // 
            // Telefon2
            // 
            this.Telefon2.Location = new System.Drawing.Point(155, 34);
            this.Telefon2.Name = "Telefon2";
            this.Telefon2.Size = new System.Drawing.Size(285, 20);
            this.Telefon2.TabIndex = 3;
            // 
            // MobilLbl
            // 
            this.MobilLbl.Location = new System.Drawing.Point(10, 63);
            this.MobilLbl.Name = "MobilLbl";
            this.MobilLbl.Size = new System.Drawing.Size(140, 19);
            this.MobilLbl.Text = "Mobil:";
            // 
            // Mobil
            // 
            this.Mobil.Location = new System.Drawing.Point(155, 60);
            this.Mobil.Name = "Mobil";
            this.Mobil.Size = new System.Drawing.Size(285, 20);
            this.Mobil.TabIndex = 5;
            // 
            // FaxLbl
            // 
            this.FaxLbl.Location = new System.Drawing.Point(10, 89);
            this.FaxLbl.Name = "FaxLbl";
            this.FaxLbl.Size = new System.Drawing.Size(140, 19);
            this.FaxLbl.Text = "Fax:";
            // 
            // Fax
            // 
            this.Fax.Location = new System.Drawing.Point(155, 86);
            this.Fax.Name = "Fax";
            this.Fax.Size = new System.Drawing.Size(285, 20);
            this.Fax.TabIndex = 7;
            // 
            // EMailLbl
            // 
            this.EMailLbl.Location = new System.Drawing.Point(10, 115);
            this.EMailLbl.Name = "EMailLbl";
            this.EMailLbl.Size = new System.Drawing.Size(140, 19);
            this.EMailLbl.Text = "EMail:";
            // 
            // EMail
            // 
            this.EMail.Location = new System.Drawing.Point(155, 112);
            this.EMail.Name = "EMail";
            this.EMail.Size = new System.Drawing.Size(285, 20);
            this.EMail.TabIndex = 9;
            // 
            // WwwLbl
            // 
            this.WwwLbl.Location = new System.Drawing.Point(10, 141);
            this.WwwLbl.Name = "WwwLbl";
            this.WwwLbl.Size = new System.Drawing.Size(140, 19);
            this.WwwLbl.Text = "Internet:";
            // 
            // Www
            // 
            this.Www.Location = new System.Drawing.Point(155, 138);
            this.Www.Name = "Www";
            this.Www.Size = new System.Drawing.Size(285, 20);
            this.Www.TabIndex = 11;
            // 
            // HGrpZusaetze
            // 
            this.HGrpZusaetze.Panel.Controls.Add(this.Telefon1Lbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.Telefon1);
            this.HGrpZusaetze.Panel.Controls.Add(this.Telefon2Lbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.Telefon2);
            this.HGrpZusaetze.Panel.Controls.Add(this.MobilLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.Mobil);
            this.HGrpZusaetze.Panel.Controls.Add(this.FaxLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.Fax);
            this.HGrpZusaetze.Panel.Controls.Add(this.EMailLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.EMail);
            this.HGrpZusaetze.Panel.Controls.Add(this.WwwLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.Www);
            this.HGrpZusaetze.Location = new System.Drawing.Point(0, 316);
            this.HGrpZusaetze.Name = "HGrpZusaetze";
            this.HGrpZusaetze.Size = new System.Drawing.Size(460, 204);
            this.HGrpZusaetze.ValuesPrimary.Heading = "Kommunikation";
            // 
            // EigeneAnschriftInAdrLbl
            // 
            this.EigeneAnschriftInAdrLbl.Location = new System.Drawing.Point(10, 11);
            this.EigeneAnschriftInAdrLbl.Name = "EigeneAnschriftInAdrLbl";
            this.EigeneAnschriftInAdrLbl.Size = new System.Drawing.Size(140, 19);
            this.EigeneAnschriftInAdrLbl.Text = "Absender im Adressfeld:";
            // 
            // EigeneAnschriftInAdr
            // 
            this.EigeneAnschriftInAdr.Location = new System.Drawing.Point(155, 8);
            this.EigeneAnschriftInAdr.Name = "EigeneAnschriftInAdr";
            this.EigeneAnschriftInAdr.Size = new System.Drawing.Size(285, 20);
            this.EigeneAnschriftInAdr.TabIndex = 1;
            // 
            // UnterschriftFloskelLbl
            // 
            this.UnterschriftFloskelLbl.Location = new System.Drawing.Point(10, 37);
            this.UnterschriftFloskelLbl.Name = "UnterschriftFloskelLbl";
            this.UnterschriftFloskelLbl.Size = new System.Drawing.Size(140, 19);
            this.UnterschriftFloskelLbl.Text = "Unterschrift:";
            // 
            // UnterschriftFloskel
            // 
            this.UnterschriftFloskel.Location = new System.Drawing.Point(155, 34);
            this.UnterschriftFloskel.Name = "UnterschriftFloskel";
            this.UnterschriftFloskel.Size = new System.Drawing.Size(285, 20);
            this.UnterschriftFloskel.TabIndex = 3;
            // 
            // Fusszeile1Lbl
            // 
            this.Fusszeile1Lbl.Location = new System.Drawing.Point(10, 63);
            this.Fusszeile1Lbl.Name = "Fusszeile1Lbl";
            this.Fusszeile1Lbl.Size = new System.Drawing.Size(140, 19);
            this.Fusszeile1Lbl.Text = "Fußzeile 1:";
            // 
            // Fusszeile1
            // 
            this.Fusszeile1.Location = new System.Drawing.Point(155, 60);
            this.Fusszeile1.Name = "Fusszeile1";
            this.Fusszeile1.Size = new System.Drawing.Size(285, 20);
            this.Fusszeile1.TabIndex = 5;
            // 
            // Fusszeile2Lbl
            // 
            this.Fusszeile2Lbl.Location = new System.Drawing.Point(10, 89);
            this.Fusszeile2Lbl.Name = "Fusszeile2Lbl";
            this.Fusszeile2Lbl.Size = new System.Drawing.Size(140, 19);
            this.Fusszeile2Lbl.Text = "Fußzeile 2:";
            // 
            // Fusszeile2
            // 
            this.Fusszeile2.Location = new System.Drawing.Point(155, 86);
            this.Fusszeile2.Name = "Fusszeile2";
            this.Fusszeile2.Size = new System.Drawing.Size(285, 20);
            this.Fusszeile2.TabIndex = 7;
            // 
            // Fusszeile3Lbl
            // 
            this.Fusszeile3Lbl.Location = new System.Drawing.Point(10, 115);
            this.Fusszeile3Lbl.Name = "Fusszeile3Lbl";
            this.Fusszeile3Lbl.Size = new System.Drawing.Size(140, 19);
            this.Fusszeile3Lbl.Text = "Fußzeile 3:";
            // 
            // Fusszeile3
            // 
            this.Fusszeile3.Location = new System.Drawing.Point(155, 112);
            this.Fusszeile3.Name = "Fusszeile3";
            this.Fusszeile3.Size = new System.Drawing.Size(285, 20);
            this.Fusszeile3.TabIndex = 9;
            // 
            // Fusszeile4Lbl
            // 
            this.Fusszeile4Lbl.Location = new System.Drawing.Point(10, 141);
            this.Fusszeile4Lbl.Name = "Fusszeile4Lbl";
            this.Fusszeile4Lbl.Size = new System.Drawing.Size(140, 19);
            this.Fusszeile4Lbl.Text = "Fußzeile 4:";
            // 
            // Fusszeile4
            // 
            this.Fusszeile4.Location = new System.Drawing.Point(155, 138);
            this.Fusszeile4.Name = "Fusszeile4";
            this.Fusszeile4.Size = new System.Drawing.Size(285, 20);
            this.Fusszeile4.TabIndex = 11;
            // 
            // ChBxStandarddaten
            // 
            this.ChBxStandarddaten.Location = new System.Drawing.Point(155, 164);
            this.ChBxStandarddaten.Name = "ChBxStandarddaten";
            this.ChBxStandarddaten.Size = new System.Drawing.Size(285, 20);
            this.ChBxStandarddaten.TabIndex = 12;
            this.ChBxStandarddaten.Values.Text = "Absenderdaten im Briefkopf drucken";
            // 
            // ChBxStandarddatenFax
            // 
            this.ChBxStandarddatenFax.Location = new System.Drawing.Point(155, 188);
            this.ChBxStandarddatenFax.Name = "ChBxStandarddatenFax";
            this.ChBxStandarddatenFax.Size = new System.Drawing.Size(285, 20);
            this.ChBxStandarddatenFax.TabIndex = 13;
            this.ChBxStandarddatenFax.Values.Text = "Absender-Faxdaten drucken";
            // 
            // ChBxLogo
            // 
            this.ChBxLogo.Location = new System.Drawing.Point(155, 212);
            this.ChBxLogo.Name = "ChBxLogo";
            this.ChBxLogo.Size = new System.Drawing.Size(285, 20);
            this.ChBxLogo.TabIndex = 14;
            this.ChBxLogo.Values.Text = "Logo im Briefkopf drucken";
            // 
            // ChBxFusszeilen
            // 
            this.ChBxFusszeilen.Location = new System.Drawing.Point(155, 236);
            this.ChBxFusszeilen.Name = "ChBxFusszeilen";
            this.ChBxFusszeilen.Size = new System.Drawing.Size(285, 20);
            this.ChBxFusszeilen.TabIndex = 15;
            this.ChBxFusszeilen.Values.Text = "Fußzeilen drucken";
            // 
            // ChBxLeerzeile
            // 
            this.ChBxLeerzeile.Location = new System.Drawing.Point(155, 260);
            this.ChBxLeerzeile.Name = "ChBxLeerzeile";
            this.ChBxLeerzeile.Size = new System.Drawing.Size(285, 20);
            this.ChBxLeerzeile.TabIndex = 16;
            this.ChBxLeerzeile.Values.Text = "Adresse nach DIN (Leerzeile)";
            // 
            // HGrpBriefAuftrag
            // 
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.EigeneAnschriftInAdrLbl);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.EigeneAnschriftInAdr);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.UnterschriftFloskelLbl);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.UnterschriftFloskel);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.Fusszeile1Lbl);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.Fusszeile1);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.Fusszeile2Lbl);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.Fusszeile2);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.Fusszeile3Lbl);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.Fusszeile3);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.Fusszeile4Lbl);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.Fusszeile4);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.ChBxStandarddaten);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.ChBxStandarddatenFax);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.ChBxLogo);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.ChBxFusszeilen);
            this.HGrpBriefAuftrag.Panel.Controls.Add(this.ChBxLeerzeile);
            this.HGrpBriefAuftrag.Location = new System.Drawing.Point(0, 526);
            this.HGrpBriefAuftrag.Name = "HGrpBriefAuftrag";
            this.HGrpBriefAuftrag.Size = new System.Drawing.Size(460, 324);
            this.HGrpBriefAuftrag.ValuesPrimary.Heading = "Briefkopf und Fußzeilen";
            // 
            // PageAllgemein
            // 
            this.PageAllgemein.Controls.Add(this.HGrpStammdaten);
            this.PageAllgemein.Controls.Add(this.HGrpZusaetze);
            this.PageAllgemein.Controls.Add(this.HGrpBriefAuftrag);
            this.PageAllgemein.AutoScroll = true;
            this.PageAllgemein.Name = "PageAllgemein";
            this.PageAllgemein.Size = new System.Drawing.Size(470, 856);
            this.PageAllgemein.Text = "Allgemein";
            // 
            // KontenBeschreibungLbl
            // 
            this.KontenBeschreibungLbl.Location = new System.Drawing.Point(10, 11);
            this.KontenBeschreibungLbl.Name = "KontenBeschreibungLbl";
            this.KontenBeschreibungLbl.Size = new System.Drawing.Size(430, 19);
            this.KontenBeschreibungLbl.Text = "Ihre Bankverbindungen:";
            // 
            // Konten
            // 
            this.Konten.Location = new System.Drawing.Point(10, 30);
            this.Konten.Name = "Konten";
            this.Konten.Size = new System.Drawing.Size(440, 100);
            this.Konten.TabIndex = 1;
            // 
            // KontoDetail
            // 
            this.KontoDetail.Location = new System.Drawing.Point(10, 136);
            this.KontoDetail.Name = "KontoDetail";
            this.KontoDetail.Size = new System.Drawing.Size(440, 90);
            this.KontoDetail.TabIndex = 2;
            // 
            // ChIsStandard
            // 
            this.ChIsStandard.Location = new System.Drawing.Point(155, 232);
            this.ChIsStandard.Name = "ChIsStandard";
            this.ChIsStandard.Size = new System.Drawing.Size(285, 20);
            this.ChIsStandard.TabIndex = 3;
            this.ChIsStandard.Values.Text = "Standardkonto";
            // 
            // BtnKontoNew
            // 
            this.BtnKontoNew.Location = new System.Drawing.Point(155, 256);
            this.BtnKontoNew.Name = "BtnKontoNew";
            this.BtnKontoNew.Size = new System.Drawing.Size(150, 26);
            this.BtnKontoNew.TabIndex = 4;
            this.BtnKontoNew.Values.Text = "Neu";
            // 
            // BtnKontoEdit
            // 
            this.BtnKontoEdit.Location = new System.Drawing.Point(155, 286);
            this.BtnKontoEdit.Name = "BtnKontoEdit";
            this.BtnKontoEdit.Size = new System.Drawing.Size(150, 26);
            this.BtnKontoEdit.TabIndex = 5;
            this.BtnKontoEdit.Values.Text = "Bearbeiten";
            // 
            // BtnKontoDelete
            // 
            this.BtnKontoDelete.Location = new System.Drawing.Point(155, 316);
            this.BtnKontoDelete.Name = "BtnKontoDelete";
            this.BtnKontoDelete.Size = new System.Drawing.Size(150, 26);
            this.BtnKontoDelete.TabIndex = 6;
            this.BtnKontoDelete.Values.Text = "Löschen";
            // 
            // BE_Left_Konto
            // 
            this.BE_Left_Konto.Location = new System.Drawing.Point(10, 346);
            this.BE_Left_Konto.Name = "BE_Left_Konto";
            this.BE_Left_Konto.Size = new System.Drawing.Size(1, 1);
            // 
            // BE_Right_Konto
            // 
            this.BE_Right_Konto.Location = new System.Drawing.Point(10, 353);
            this.BE_Right_Konto.Name = "BE_Right_Konto";
            this.BE_Right_Konto.Size = new System.Drawing.Size(1, 1);
            // 
            // BE_Bottom_Konto
            // 
            this.BE_Bottom_Konto.Location = new System.Drawing.Point(10, 360);
            this.BE_Bottom_Konto.Name = "BE_Bottom_Konto";
            this.BE_Bottom_Konto.Size = new System.Drawing.Size(1, 1);
            // 
            // HGrpKonten
            // 
            this.HGrpKonten.Panel.Controls.Add(this.KontenBeschreibungLbl);
            this.HGrpKonten.Panel.Controls.Add(this.Konten);
            this.HGrpKonten.Panel.Controls.Add(this.KontoDetail);
            this.HGrpKonten.Panel.Controls.Add(this.ChIsStandard);
            this.HGrpKonten.Panel.Controls.Add(this.BtnKontoNew);
            this.HGrpKonten.Panel.Controls.Add(this.BtnKontoEdit);
            this.HGrpKonten.Panel.Controls.Add(this.BtnKontoDelete);
            this.HGrpKonten.Panel.Controls.Add(this.BE_Left_Konto);
            this.HGrpKonten.Panel.Controls.Add(this.BE_Right_Konto);
            this.HGrpKonten.Panel.Controls.Add(this.BE_Bottom_Konto);
            this.HGrpKonten.Location = new System.Drawing.Point(0, 0);
            this.HGrpKonten.Name = "HGrpKonten";
            this.HGrpKonten.Size = new System.Drawing.Size(460, 407);
            this.HGrpKonten.ValuesPrimary.Heading = "Konten";
            // 
            // GEigenLogo
            // 
            this.GEigenLogo.Location = new System.Drawing.Point(10, 8);
            this.GEigenLogo.Name = "GEigenLogo";
            this.GEigenLogo.Size = new System.Drawing.Size(440, 120);
            this.GEigenLogo.TabIndex = 0;
            // 
            // BtnLogoFromFile
            // 
            this.BtnLogoFromFile.Location = new System.Drawing.Point(155, 134);
            this.BtnLogoFromFile.Name = "BtnLogoFromFile";
            this.BtnLogoFromFile.Size = new System.Drawing.Size(150, 26);
            this.BtnLogoFromFile.TabIndex = 1;
            this.BtnLogoFromFile.Values.Text = "Aus Datei ...";
            // 
            // BtnLogoAusZW
            // 
            this.BtnLogoAusZW.Location = new System.Drawing.Point(155, 164);
            this.BtnLogoAusZW.Name = "BtnLogoAusZW";
            this.BtnLogoAusZW.Size = new System.Drawing.Size(150, 26);
            this.BtnLogoAusZW.TabIndex = 2;
            this.BtnLogoAusZW.Values.Text = "Aus Zwischenablage";
            // 
            // BtnLogoLeeren
            // 
            this.BtnLogoLeeren.Location = new System.Drawing.Point(155, 194);
            this.BtnLogoLeeren.Name = "BtnLogoLeeren";
            this.BtnLogoLeeren.Size = new System.Drawing.Size(150, 26);
            this.BtnLogoLeeren.TabIndex = 3;
            this.BtnLogoLeeren.Values.Text = "Leeren";
            // 
            // Logo_DPILbl
            // 
            this.Logo_DPILbl.Location = new System.Drawing.Point(10, 227);
            this.Logo_DPILbl.Name = "Logo_DPILbl";
            this.Logo_DPILbl.Size = new System.Drawing.Size(140, 19);
            this.Logo_DPILbl.Text = "Auflösung (DPI):";
            // 
            // Logo_DPI
            // 
            this.Logo_DPI.Location = new System.Drawing.Point(155, 224);
            this.Logo_DPI.Maximum = new decimal(new int[] { 2400, 0, 0, 0 });
            this.Logo_DPI.Minimum = new decimal(new int[] { 72, 0, 0, 0 });
            this.Logo_DPI.Value = new decimal(new int[] { 300, 0, 0, 0 });
            this.Logo_DPI.Name = "Logo_DPI";
            this.Logo_DPI.Size = new System.Drawing.Size(285, 20);
            this.Logo_DPI.TabIndex = 5;
            // 
            // Logo_DruckBreiteLbl
            // 
            this.Logo_DruckBreiteLbl.Location = new System.Drawing.Point(10, 253);
            this.Logo_DruckBreiteLbl.Name = "Logo_DruckBreiteLbl";
            this.Logo_DruckBreiteLbl.Size = new System.Drawing.Size(140, 19);
            this.Logo_DruckBreiteLbl.Text = "Druckbreite (cm):";
            // 
            // Logo_DruckBreite
            // 
            this.Logo_DruckBreite.Format = IxvoTia.Wo5.GUITools.FormatTyp.Float;
            this.Logo_DruckBreite.FormatString = "#,##0.00";
            this.Logo_DruckBreite.ReadOnly = true;
            this.Logo_DruckBreite.Location = new System.Drawing.Point(155, 250);
            this.Logo_DruckBreite.Name = "Logo_DruckBreite";
            this.Logo_DruckBreite.Size = new System.Drawing.Size(285, 20);
            this.Logo_DruckBreite.TabIndex = 7;
            // 
            // Logo_DruckHoeheLbl
            // 
            this.Logo_DruckHoeheLbl.Location = new System.Drawing.Point(10, 279);
            this.Logo_DruckHoeheLbl.Name = "Logo_DruckHoeheLbl";
            this.Logo_DruckHoeheLbl.Size = new System.Drawing.Size(140, 19);
            this.Logo_DruckHoeheLbl.Text = "Druckhöhe (cm):";
            // 
            // Logo_DruckHoehe
            // 
            this.Logo_DruckHoehe.Format = IxvoTia.Wo5.GUITools.FormatTyp.Float;
            this.Logo_DruckHoehe.FormatString = "#,##0.00";
            this.Logo_DruckHoehe.ReadOnly = true;
            this.Logo_DruckHoehe.Location = new System.Drawing.Point(155, 276);
            this.Logo_DruckHoehe.Name = "Logo_DruckHoehe";
            this.Logo_DruckHoehe.Size = new System.Drawing.Size(285, 20);
            this.Logo_DruckHoehe.TabIndex = 9;
            // 
            // LblFesteGroesseInfo
            // 
            this.LblFesteGroesseInfo.Location = new System.Drawing.Point(10, 305);
            this.LblFesteGroesseInfo.Name = "LblFesteGroesseInfo";
            this.LblFesteGroesseInfo.Size = new System.Drawing.Size(430, 19);
            this.LblFesteGroesseInfo.Text = "Das Logo wird in fester Größe gedruckt.";
            // 
            // BtnTestdruck
            // 
            this.BtnTestdruck.Location = new System.Drawing.Point(155, 324);
            this.BtnTestdruck.Name = "BtnTestdruck";
            this.BtnTestdruck.Size = new System.Drawing.Size(150, 26);
            this.BtnTestdruck.TabIndex = 11;
            this.BtnTestdruck.Values.Text = "Testdruck";
            // 
            // HGrpLogo
            // 
            this.HGrpLogo.Panel.Controls.Add(this.GEigenLogo);
            this.HGrpLogo.Panel.Controls.Add(this.BtnLogoFromFile);
            this.HGrpLogo.Panel.Controls.Add(this.BtnLogoAusZW);
            this.HGrpLogo.Panel.Controls.Add(this.BtnLogoLeeren);
            this.HGrpLogo.Panel.Controls.Add(this.Logo_DPILbl);
            this.HGrpLogo.Panel.Controls.Add(this.Logo_DPI);
            this.HGrpLogo.Panel.Controls.Add(this.Logo_DruckBreiteLbl);
            this.HGrpLogo.Panel.Controls.Add(this.Logo_DruckBreite);
            this.HGrpLogo.Panel.Controls.Add(this.Logo_DruckHoeheLbl);
            this.HGrpLogo.Panel.Controls.Add(this.Logo_DruckHoehe);
            this.HGrpLogo.Panel.Controls.Add(this.LblFesteGroesseInfo);
            this.HGrpLogo.Panel.Controls.Add(this.BtnTestdruck);
            this.HGrpLogo.Location = new System.Drawing.Point(0, 413);
            this.HGrpLogo.Name = "HGrpLogo";
            this.HGrpLogo.Size = new System.Drawing.Size(460, 394);
            this.HGrpLogo.ValuesPrimary.Heading = "Logo";
            // 
            // PageLogoKonten
            // 
            this.PageLogoKonten.Controls.Add(this.HGrpKonten);
            this.PageLogoKonten.Controls.Add(this.HGrpLogo);
            this.PageLogoKonten.AutoScroll = true;
            this.PageLogoKonten.Name = "PageLogoKonten";
            this.PageLogoKonten.Size = new System.Drawing.Size(470, 813);
            this.PageLogoKonten.Text = "Logo und Konten";
            // 
            // EMailLbl1
            // 
            this.EMailLbl1.Location = new System.Drawing.Point(10, 11);
            this.EMailLbl1.Name = "EMailLbl1";
            this.EMailLbl1.Size = new System.Drawing.Size(140, 19);
            this.EMailLbl1.Text = "EMail-Adresse:";
            // 
            // EMail1
            // 
            this.EMail1.Location = new System.Drawing.Point(155, 8);
            this.EMail1.Name = "EMail1";
            this.EMail1.Size = new System.Drawing.Size(285, 20);
            this.EMail1.TabIndex = 1;
            // 
            // LblEMailAnzeigeName
            // 
            this.LblEMailAnzeigeName.Location = new System.Drawing.Point(10, 37);
            this.LblEMailAnzeigeName.Name = "LblEMailAnzeigeName";
            this.LblEMailAnzeigeName.Size = new System.Drawing.Size(140, 19);
            this.LblEMailAnzeigeName.Text = "Anzeigename:";
            // 
            // EMailAnzeigeName
            // 
            this.EMailAnzeigeName.Location = new System.Drawing.Point(155, 34);
            this.EMailAnzeigeName.Name = "EMailAnzeigeName";
            this.EMailAnzeigeName.Size = new System.Drawing.Size(285, 20);
            this.EMailAnzeigeName.TabIndex = 3;
            // 
            // SmtpServerLbl
            // 
            this.SmtpServerLbl.Location = new System.Drawing.Point(10, 63);
            this.SmtpServerLbl.Name = "SmtpServerLbl";
            this.SmtpServerLbl.Size = new System.Drawing.Size(140, 19);
            this.SmtpServerLbl.Text = "Server:";
            // 
            // SmtpServer
            // 
            this.SmtpServer.Location = new System.Drawing.Point(155, 60);
            this.SmtpServer.Name = "SmtpServer";
            this.SmtpServer.Size = new System.Drawing.Size(285, 20);
            this.SmtpServer.TabIndex = 5;
            // 
            // SmtpPortLbl
            // 
            this.SmtpPortLbl.Location = new System.Drawing.Point(10, 89);
            this.SmtpPortLbl.Name = "SmtpPortLbl";
            this.SmtpPortLbl.Size = new System.Drawing.Size(140, 19);
            this.SmtpPortLbl.Text = "Port:";
            // 
            // SmtpPort
            // 
            this.SmtpPort.Location = new System.Drawing.Point(155, 86);
            this.SmtpPort.Name = "SmtpPort";
            this.SmtpPort.Size = new System.Drawing.Size(285, 20);
            this.SmtpPort.TabIndex = 7;
            // 
            // SmtpUserLbl
            // 
            this.SmtpUserLbl.Location = new System.Drawing.Point(10, 115);
            this.SmtpUserLbl.Name = "SmtpUserLbl";
            this.SmtpUserLbl.Size = new System.Drawing.Size(140, 19);
            this.SmtpUserLbl.Text = "Benutzername:";
            // 
            // SmtpUser
            // 
            this.SmtpUser.Location = new System.Drawing.Point(155, 112);
            this.SmtpUser.Name = "SmtpUser";
            this.SmtpUser.Size = new System.Drawing.Size(285, 20);
            this.SmtpUser.TabIndex = 9;
            // 
            // SmtpPasswordLbl
            // 
            this.SmtpPasswordLbl.Location = new System.Drawing.Point(10, 141);
            this.SmtpPasswordLbl.Name = "SmtpPasswordLbl";
            this.SmtpPasswordLbl.Size = new System.Drawing.Size(140, 19);
            this.SmtpPasswordLbl.Text = "Kennwort:";
            // 
            // SmtpPassword
            // 
            this.SmtpPassword.Location = new System.Drawing.Point(155, 138);
            this.SmtpPassword.Name = "SmtpPassword";
            this.SmtpPassword.Size = new System.Drawing.Size(285, 20);
            this.SmtpPassword.TabIndex = 11;
            // 
            // SmtpSSL
            // 
            this.SmtpSSL.Location = new System.Drawing.Point(155, 164);
            this.SmtpSSL.Name = "SmtpSSL";
            this.SmtpSSL.Size = new System.Drawing.Size(285, 20);
            this.SmtpSSL.TabIndex = 12;
            this.SmtpSSL.Values.Text = "SSL-Verschlüsselung";
            // 
            // PopBeforeSmtp
            // 
            this.PopBeforeSmtp.Location = new System.Drawing.Point(155, 188);
            this.PopBeforeSmtp.Name = "PopBeforeSmtp";
            this.PopBeforeSmtp.Size = new System.Drawing.Size(285, 20);
            this.PopBeforeSmtp.TabIndex = 13;
            this.PopBeforeSmtp.Values.Text = "POP vor SMTP";
            // 
            // HGrpEMailSMTP
            // 
            this.HGrpEMailSMTP.Panel.Controls.Add(this.EMailLbl1);
            this.HGrpEMailSMTP.Panel.Controls.Add(this.EMail1);
            this.HGrpEMailSMTP.Panel.Controls.Add(this.LblEMailAnzeigeName);
            this.HGrpEMailSMTP.Panel.Controls.Add(this.EMailAnzeigeName);
            this.HGrpEMailSMTP.Panel.Controls.Add(this.SmtpServerLbl);
            this.HGrpEMailSMTP.Panel.Controls.Add(this.SmtpServer);
            this.HGrpEMailSMTP.Panel.Controls.Add(this.SmtpPortLbl);
            this.HGrpEMailSMTP.Panel.Controls.Add(this.SmtpPort);
            this.HGrpEMailSMTP.Panel.Controls.Add(this.SmtpUserLbl);
            this.HGrpEMailSMTP.Panel.Controls.Add(this.SmtpUser);
            this.HGrpEMailSMTP.Panel.Controls.Add(this.SmtpPasswordLbl);
            this.HGrpEMailSMTP.Panel.Controls.Add(this.SmtpPassword);
            this.HGrpEMailSMTP.Panel.Controls.Add(this.SmtpSSL);
            this.HGrpEMailSMTP.Panel.Controls.Add(this.PopBeforeSmtp);
            this.HGrpEMailSMTP.Location = new System.Drawing.Point(0, 0);
            this.HGrpEMailSMTP.Name = "HGrpEMailSMTP";
            this.HGrpEMailSMTP.Size = new System.Drawing.Size(460, 252);
            this.HGrpEMailSMTP.ValuesPrimary.Heading = "Postausgang (SMTP)";
            // 
            // PopServerLbl
            // 
            this.PopServerLbl.Location = new System.Drawing.Point(10, 11);
            this.PopServerLbl.Name = "PopServerLbl";
            this.PopServerLbl.Size = new System.Drawing.Size(140, 19);
            this.PopServerLbl.Text = "Server:";
            // 
            // PopServer
            // 
            this.PopServer.Location = new System.Drawing.Point(155, 8);
            this.PopServer.Name = "PopServer";
            this.PopServer.Size = new System.Drawing.Size(285, 20);
            this.PopServer.TabIndex = 1;
            // 
            // PopPortLbl
            // 
            this.PopPortLbl.Location = new System.Drawing.Point(10, 37);
            this.PopPortLbl.Name = "PopPortLbl";
            this.PopPortLbl.Size = new System.Drawing.Size(140, 19);
            this.PopPortLbl.Text = "Port:";
            // 
            // PopPort
            // 
            this.PopPort.Location = new System.Drawing.Point(155, 34);
            this.PopPort.Name = "PopPort";
            this.PopPort.Size = new System.Drawing.Size(285, 20);
            this.PopPort.TabIndex = 3;
            // 
            // PopUserLbl
            // 
            this.PopUserLbl.Location = new System.Drawing.Point(10, 63);
            this.PopUserLbl.Name = "PopUserLbl";
            this.PopUserLbl.Size = new System.Drawing.Size(140, 19);
            this.PopUserLbl.Text = "Benutzername:";
            // 
            // PopUser
            // 
            this.PopUser.Location = new System.Drawing.Point(155, 60);
            this.PopUser.Name = "PopUser";
            this.PopUser.Size = new System.Drawing.Size(285, 20);
            this.PopUser.TabIndex = 5;
            // 
            // PopPasswordLbl
            // 
            this.PopPasswordLbl.Location = new System.Drawing.Point(10, 89);
            this.PopPasswordLbl.Name = "PopPasswordLbl";
            this.PopPasswordLbl.Size = new System.Drawing.Size(140, 19);
            this.PopPasswordLbl.Text = "Kennwort:";
            // 
            // PopPassword
            // 
            this.PopPassword.Location = new System.Drawing.Point(155, 86);
            this.PopPassword.Name = "PopPassword";
            this.PopPassword.Size = new System.Drawing.Size(285, 20);
            this.PopPassword.TabIndex = 7;
            // 
            // PopSSL
            // 
            this.PopSSL.Location = new System.Drawing.Point(155, 112);
            this.PopSSL.Name = "PopSSL";
            this.PopSSL.Size = new System.Drawing.Size(285, 20);
            this.PopSSL.TabIndex = 8;
            this.PopSSL.Values.Text = "SSL-Verschlüsselung";
            // 
            // HGrpEMailPOP3
            // 
            this.HGrpEMailPOP3.Panel.Controls.Add(this.PopServerLbl);
            this.HGrpEMailPOP3.Panel.Controls.Add(this.PopServer);
            this.HGrpEMailPOP3.Panel.Controls.Add(this.PopPortLbl);
            this.HGrpEMailPOP3.Panel.Controls.Add(this.PopPort);
            this.HGrpEMailPOP3.Panel.Controls.Add(this.PopUserLbl);
            this.HGrpEMailPOP3.Panel.Controls.Add(this.PopUser);
            this.HGrpEMailPOP3.Panel.Controls.Add(this.PopPasswordLbl);
            this.HGrpEMailPOP3.Panel.Controls.Add(this.PopPassword);
            this.HGrpEMailPOP3.Panel.Controls.Add(this.PopSSL);
            this.HGrpEMailPOP3.Location = new System.Drawing.Point(0, 258);
            this.HGrpEMailPOP3.Name = "HGrpEMailPOP3";
            this.HGrpEMailPOP3.Size = new System.Drawing.Size(460, 176);
            this.HGrpEMailPOP3.ValuesPrimary.Heading = "Posteingang (POP3)";
            // 
            // PageEMailSettings
            // 
            this.PageEMailSettings.Controls.Add(this.HGrpEMailSMTP);
            this.PageEMailSettings.Controls.Add(this.HGrpEMailPOP3);
            this.PageEMailSettings.AutoScroll = true;
            this.PageEMailSettings.Name = "PageEMailSettings";
            this.PageEMailSettings.Size = new System.Drawing.Size(470, 440);
            this.PageEMailSettings.Text = "EMail";
            // 
            // Logo
            // 
            this.GEigenLogo.Panel.Controls.Add(this.Logo);
            this.Logo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Logo.Name = "Logo";
            this.Logo.TabIndex = 0;
            // 
            // LblInternetzugangEinrichten
            // 
            this.LblInternetzugangEinrichten.Location = new System.Drawing.Point(20, 20);
            this.LblInternetzugangEinrichten.Name = "LblInternetzugangEinrichten";
            this.LblInternetzugangEinrichten.Size = new System.Drawing.Size(400, 19);
            this.LblInternetzugangEinrichten.Text = "Für den Versand von EMails ist noch kein Internetzugang eingerichtet.";
            // 
            // BtnInternetzugang
            // 
            this.BtnInternetzugang.Location = new System.Drawing.Point(20, 45);
            this.BtnInternetzugang.Name = "BtnInternetzugang";
            this.BtnInternetzugang.Size = new System.Drawing.Size(200, 28);
            this.BtnInternetzugang.TabIndex = 0;
            this.BtnInternetzugang.Values.Text = "Internetzugang einrichten ...";
            this.BtnInternetzugang.Click += new System.EventHandler(this.BtnInternetzugang_Click);
            // 
            // PanelInternetzugang
            // 
            this.PanelInternetzugang.Controls.Add(this.LblInternetzugangEinrichten);
            this.PanelInternetzugang.Controls.Add(this.BtnInternetzugang);
            this.PanelInternetzugang.Name = "PanelInternetzugang";
            this.PanelInternetzugang.Visible = false;
            this.PageEMailSettings.Controls.Add(this.PanelInternetzugang);
            // 
            // PersonID
            // 
            this.PersonID.Name = "PersonID";
            this.PersonID.Visible = false;
            this.HGrpStammdaten.Panel.Controls.Add(this.PersonID);
            // 
            // ZahlungsverkehrKontoID
            // 
            this.ZahlungsverkehrKontoID.Name = "ZahlungsverkehrKontoID";
            this.ZahlungsverkehrKontoID.Visible = false;
            this.HGrpStammdaten.Panel.Controls.Add(this.ZahlungsverkehrKontoID);
            // 
            // dummy
            // 
            this.dummy.Name = "dummy";
            this.dummy.Visible = false;
            this.HGrpStammdaten.Panel.Controls.Add(this.dummy);
            // 
            // CreateAnrede
            // 
            this.CreateAnrede.Text = "Aus Stammdaten";
            this.EigeneAnschriftInAdr.ButtonSpecs.Add(this.CreateAnrede);
            this.CreateAnrede.Click += new System.EventHandler(this.CreateAnrede_Click);
            // 
            // BtnSpcWizardAusfuehren
            // 
            this.BtnSpcWizardAusfuehren.Text = "Assistent";
            this.HGrpEMailSMTP.ButtonSpecs.Add(this.BtnSpcWizardAusfuehren);
            this.BtnSpcWizardAusfuehren.Click += new System.EventHandler(this.BtnSpcWizardAusfuehren_Click);
            // 
            // ErrProvider
            // 
            this.ErrProvider.ContainerControl = this;
            // 
            // PersonKommunikationsDatenToControlBinder
            // 
            this.DB_Telefon1.ColumnName = "Telefon1";
            this.DB_Telefon1.Owner = this.PersonKommunikationsDatenToControlBinder;
            this.PersonKommunikationsDatenToControlBinder.ExposedBindingDetails.Add(this.DB_Telefon1);
            this.DB_Telefon2.ColumnName = "Telefon2";
            this.DB_Telefon2.Owner = this.PersonKommunikationsDatenToControlBinder;
            this.PersonKommunikationsDatenToControlBinder.ExposedBindingDetails.Add(this.DB_Telefon2);
            this.DB_Fax.ColumnName = "Fax";
            this.DB_Fax.Owner = this.PersonKommunikationsDatenToControlBinder;
            this.PersonKommunikationsDatenToControlBinder.ExposedBindingDetails.Add(this.DB_Fax);
            this.DB_Mobil.ColumnName = "Mobil";
            this.DB_Mobil.Owner = this.PersonKommunikationsDatenToControlBinder;
            this.PersonKommunikationsDatenToControlBinder.ExposedBindingDetails.Add(this.DB_Mobil);
            this.DB_Email.ColumnName = "Email";
            this.DB_Email.Owner = this.PersonKommunikationsDatenToControlBinder;
            this.PersonKommunikationsDatenToControlBinder.ExposedBindingDetails.Add(this.DB_Email);
            this.DB_WWW.ColumnName = "WWW";
            this.DB_WWW.Owner = this.PersonKommunikationsDatenToControlBinder;
            this.PersonKommunikationsDatenToControlBinder.ExposedBindingDetails.Add(this.DB_WWW);
            // 
            // EigenZusätzeToControlBinder
            // 
            this.DB_FusszeilenText1.ColumnName = "FusszeilenText1";
            this.DB_FusszeilenText1.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_FusszeilenText1);
            this.DB_FusszeilenText2.ColumnName = "FusszeilenText2";
            this.DB_FusszeilenText2.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_FusszeilenText2);
            this.DB_FusszeilenText3.ColumnName = "FusszeilenText3";
            this.DB_FusszeilenText3.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_FusszeilenText3);
            this.DB_FusszeilenText4.ColumnName = "FusszeilenText4";
            this.DB_FusszeilenText4.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_FusszeilenText4);
            this.DB_Signatur.ColumnName = "Signatur";
            this.DB_Signatur.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Signatur);
            this.DB_AnschriftAbsenderKurz.ColumnName = "AnschriftAbsenderKurz";
            this.DB_AnschriftAbsenderKurz.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_AnschriftAbsenderKurz);
            this.DB_Logo.ColumnName = "Logo";
            this.DB_Logo.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Logo);
            this.DB_Logo_DPI.ColumnName = "Logo_DPI";
            // no DPI stored (or no row yet) reads as the 300 DPI the window and the print start from
            this.DB_Logo_DPI.NullValue = 300M;
            this.DB_Logo_DPI.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Logo_DPI);
            this.DB_IsStandard.ColumnName = "ZahlungsverkehrKontoID";
            this.DB_IsStandard.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_IsStandard);
            this.DB_Print_AbsenderHeaderData.ColumnName = "Print_AbsenderHeaderData";
            this.DB_Print_AbsenderHeaderData.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Print_AbsenderHeaderData);
            this.DB_Print_AbsenderFaxData.ColumnName = "Print_AbsenderFaxData";
            this.DB_Print_AbsenderFaxData.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Print_AbsenderFaxData);
            this.DB_Print_AbsenderHeaderLogo.ColumnName = "Print_AbsenderHeaderLogo";
            this.DB_Print_AbsenderHeaderLogo.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Print_AbsenderHeaderLogo);
            this.DB_Print_Fusszeilen.ColumnName = "Print_Fusszeilen";
            this.DB_Print_Fusszeilen.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Print_Fusszeilen);
            this.DB_Print_AdresseNachDIN.ColumnName = "Print_AdresseNachDIN";
            this.DB_Print_AdresseNachDIN.Owner = this.EigenZusätzeToControlBinder;
            this.EigenZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Print_AdresseNachDIN);
            // 
            // EMailSettingsToControlBinder
            // 
            this.DB_SenderEmail.ColumnName = "SenderEmail";
            this.DB_SenderEmail.Owner = this.EMailSettingsToControlBinder;
            this.EMailSettingsToControlBinder.ExposedBindingDetails.Add(this.DB_SenderEmail);
            this.DB_SenderAnzeigeName.ColumnName = "AnzeigeName";
            this.DB_SenderAnzeigeName.Owner = this.EMailSettingsToControlBinder;
            this.EMailSettingsToControlBinder.ExposedBindingDetails.Add(this.DB_SenderAnzeigeName);
            this.DB_SmtpServer.ColumnName = "SmtpServer";
            this.DB_SmtpServer.Owner = this.EMailSettingsToControlBinder;
            this.EMailSettingsToControlBinder.ExposedBindingDetails.Add(this.DB_SmtpServer);
            this.DB_SmtpPort.ColumnName = "SmtpPort";
            this.DB_SmtpPort.Owner = this.EMailSettingsToControlBinder;
            this.EMailSettingsToControlBinder.ExposedBindingDetails.Add(this.DB_SmtpPort);
            this.DB_SmtpUser.ColumnName = "SmtpUser";
            this.DB_SmtpUser.Owner = this.EMailSettingsToControlBinder;
            this.EMailSettingsToControlBinder.ExposedBindingDetails.Add(this.DB_SmtpUser);
            this.DB_SmtpPassword.ColumnName = "SmtpPassword";
            this.DB_SmtpPassword.Owner = this.EMailSettingsToControlBinder;
            this.EMailSettingsToControlBinder.ExposedBindingDetails.Add(this.DB_SmtpPassword);
            this.DB_SmtpSSL.ColumnName = "SmtpSSL";
            this.DB_SmtpSSL.Owner = this.EMailSettingsToControlBinder;
            this.EMailSettingsToControlBinder.ExposedBindingDetails.Add(this.DB_SmtpSSL);
            this.DB_PopBeforeSmtp.ColumnName = "PopBeforeSmtp";
            this.DB_PopBeforeSmtp.Owner = this.EMailSettingsToControlBinder;
            this.EMailSettingsToControlBinder.ExposedBindingDetails.Add(this.DB_PopBeforeSmtp);
            this.DB_PopServer.ColumnName = "PopServer";
            this.DB_PopServer.Owner = this.EMailSettingsToControlBinder;
            this.EMailSettingsToControlBinder.ExposedBindingDetails.Add(this.DB_PopServer);
            this.DB_PopPort.ColumnName = "PopPort";
            this.DB_PopPort.Owner = this.EMailSettingsToControlBinder;
            this.EMailSettingsToControlBinder.ExposedBindingDetails.Add(this.DB_PopPort);
            this.DB_PopUser.ColumnName = "PopUser";
            this.DB_PopUser.Owner = this.EMailSettingsToControlBinder;
            this.EMailSettingsToControlBinder.ExposedBindingDetails.Add(this.DB_PopUser);
            this.DB_PopPassword.ColumnName = "PopPassword";
            this.DB_PopPassword.Owner = this.EMailSettingsToControlBinder;
            this.EMailSettingsToControlBinder.ExposedBindingDetails.Add(this.DB_PopPassword);
            this.DB_PopSSL.ColumnName = "PopSSL";
            this.DB_PopSSL.Owner = this.EMailSettingsToControlBinder;
            this.EMailSettingsToControlBinder.ExposedBindingDetails.Add(this.DB_PopSSL);
            // 
            // lateBinder1
            // 
            this.lateBinder1.BindingEvents.Add(new GUIEventAccess { Event = "Load", EventCategory = EventAccessCategory.Initialization, Name = "PersonEigen.Load", Owner = this });
            this.lateBinder1.BindingProperties.AddRange(new IPropertyAccess[] {
                new GUIPropertyAccess { Name = "Stammdaten._Anrede.Text", Owner = this.Stammdaten._Anrede, Property = "Text" },
                new GUIPropertyAccess { Name = "Stammdaten._Titel.Text", Owner = this.Stammdaten._Titel, Property = "Text" },
                new GUIPropertyAccess { Name = "Stammdaten._Vorname.Text", Owner = this.Stammdaten._Vorname, Property = "Text" },
                new GUIPropertyAccess { Name = "Stammdaten._Nachname.Text", Owner = this.Stammdaten._Nachname, Property = "Text" },
                new GUIPropertyAccess { Name = "Stammdaten._Firma.Text", Owner = this.Stammdaten._Firma, Property = "Text" },
                new GUIPropertyAccess { Name = "Stammdaten._Zusatz1.Text", Owner = this.Stammdaten._Zusatz1, Property = "Text" },
                new GUIPropertyAccess { Name = "Stammdaten._Zusatz2.Text", Owner = this.Stammdaten._Zusatz2, Property = "Text" },
                new GUIPropertyAccess { Name = "Stammdaten._Strasse.Text", Owner = this.Stammdaten._Strasse, Property = "Text" },
                new GUIPropertyAccess { Name = "Stammdaten._PLZ.Text", Owner = this.Stammdaten._PLZ, Property = "Text" },
                new GUIPropertyAccess { Name = "Stammdaten._Ort.Text", Owner = this.Stammdaten._Ort, Property = "Text" },
                new GUIPropertyAccess { Name = "Stammdaten._Land.Text", Owner = this.Stammdaten._Land, Property = "Text" },
                new GUIPropertyAccess { Name = "UStIdNr.Text", Owner = this.UStIdNr, Property = "Text" },
                new GUIPropertyAccess { Name = "PersonKommunikationsDatenToControlBinder.DataSource", Owner = this.PersonKommunikationsDatenToControlBinder, Property = "DataSource" },
                new GUIPropertyAccess { Name = "DB_Telefon1.ValueObject", Owner = this.DB_Telefon1, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Telefon1.Text", Owner = this.Telefon1, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_Telefon2.ValueObject", Owner = this.DB_Telefon2, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Telefon2.Text", Owner = this.Telefon2, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_Fax.ValueObject", Owner = this.DB_Fax, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Fax.Text", Owner = this.Fax, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_Mobil.ValueObject", Owner = this.DB_Mobil, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Mobil.Text", Owner = this.Mobil, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_Email.ValueObject", Owner = this.DB_Email, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "EMail.Text", Owner = this.EMail, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_WWW.ValueObject", Owner = this.DB_WWW, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Www.Text", Owner = this.Www, Property = "Text" },
                new GUIPropertyAccess { Name = "EigenZusätzeToControlBinder.DataSource", Owner = this.EigenZusätzeToControlBinder, Property = "DataSource" },
                new GUIPropertyAccess { Name = "DB_FusszeilenText1.ValueObject", Owner = this.DB_FusszeilenText1, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Fusszeile1.Text", Owner = this.Fusszeile1, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_FusszeilenText2.ValueObject", Owner = this.DB_FusszeilenText2, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Fusszeile2.Text", Owner = this.Fusszeile2, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_FusszeilenText3.ValueObject", Owner = this.DB_FusszeilenText3, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Fusszeile3.Text", Owner = this.Fusszeile3, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_FusszeilenText4.ValueObject", Owner = this.DB_FusszeilenText4, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Fusszeile4.Text", Owner = this.Fusszeile4, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_Signatur.ValueObject", Owner = this.DB_Signatur, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "UnterschriftFloskel.Text", Owner = this.UnterschriftFloskel, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_AnschriftAbsenderKurz.ValueObject", Owner = this.DB_AnschriftAbsenderKurz, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "EigeneAnschriftInAdr.Text", Owner = this.EigeneAnschriftInAdr, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_Logo.ValueObject", Owner = this.DB_Logo, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Logo.LogoData", Owner = this.Logo, Property = "LogoData" },
                new GUIPropertyAccess { Name = "DB_Logo_DPI.ValueObject", Owner = this.DB_Logo_DPI, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Logo_DPI.Value", Owner = this.Logo_DPI, Property = "Value" },
                new GUIPropertyAccess { Name = "DB_IsStandard.ValueObject", Owner = this.DB_IsStandard, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "ZahlungsverkehrKontoID.Text", Owner = this.ZahlungsverkehrKontoID, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_Print_AbsenderHeaderData.ValueObject", Owner = this.DB_Print_AbsenderHeaderData, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "ChBxStandarddaten.Checked", Owner = this.ChBxStandarddaten, Property = "Checked" },
                new GUIPropertyAccess { Name = "DB_Print_AbsenderFaxData.ValueObject", Owner = this.DB_Print_AbsenderFaxData, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "ChBxStandarddatenFax.Checked", Owner = this.ChBxStandarddatenFax, Property = "Checked" },
                new GUIPropertyAccess { Name = "DB_Print_AbsenderHeaderLogo.ValueObject", Owner = this.DB_Print_AbsenderHeaderLogo, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "ChBxLogo.Checked", Owner = this.ChBxLogo, Property = "Checked" },
                new GUIPropertyAccess { Name = "DB_Print_Fusszeilen.ValueObject", Owner = this.DB_Print_Fusszeilen, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "ChBxFusszeilen.Checked", Owner = this.ChBxFusszeilen, Property = "Checked" },
                new GUIPropertyAccess { Name = "DB_Print_AdresseNachDIN.ValueObject", Owner = this.DB_Print_AdresseNachDIN, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "ChBxLeerzeile.Checked", Owner = this.ChBxLeerzeile, Property = "Checked" },
                new GUIPropertyAccess { Name = "EMailSettingsToControlBinder.DataSource", Owner = this.EMailSettingsToControlBinder, Property = "DataSource" },
                new GUIPropertyAccess { Name = "DB_SenderEmail.ValueObject", Owner = this.DB_SenderEmail, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "EMail1.Text", Owner = this.EMail1, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_SenderAnzeigeName.ValueObject", Owner = this.DB_SenderAnzeigeName, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "EMailAnzeigeName.Text", Owner = this.EMailAnzeigeName, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_SmtpServer.ValueObject", Owner = this.DB_SmtpServer, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "SmtpServer.Text", Owner = this.SmtpServer, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_SmtpPort.ValueObject", Owner = this.DB_SmtpPort, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "SmtpPort.Text", Owner = this.SmtpPort, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_SmtpUser.ValueObject", Owner = this.DB_SmtpUser, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "SmtpUser.Text", Owner = this.SmtpUser, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_PopServer.ValueObject", Owner = this.DB_PopServer, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "PopServer.Text", Owner = this.PopServer, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_PopPort.ValueObject", Owner = this.DB_PopPort, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "PopPort.Text", Owner = this.PopPort, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_PopUser.ValueObject", Owner = this.DB_PopUser, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "PopUser.Text", Owner = this.PopUser, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_SmtpPassword.ValueObject", Owner = this.DB_SmtpPassword, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "SmtpPasswordBytes", Owner = this, Property = "SmtpPasswordBytes" },
                new GUIPropertyAccess { Name = "DB_SmtpSSL.ValueObject", Owner = this.DB_SmtpSSL, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "SmtpSSL.Checked", Owner = this.SmtpSSL, Property = "Checked" },
                new GUIPropertyAccess { Name = "DB_PopBeforeSmtp.ValueObject", Owner = this.DB_PopBeforeSmtp, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "PopBeforeSmtp.Checked", Owner = this.PopBeforeSmtp, Property = "Checked" },
                new GUIPropertyAccess { Name = "DB_PopPassword.ValueObject", Owner = this.DB_PopPassword, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "PopPasswordBytes", Owner = this, Property = "PopPasswordBytes" },
                new GUIPropertyAccess { Name = "DB_PopSSL.ValueObject", Owner = this.DB_PopSSL, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "PopSSL.Checked", Owner = this.PopSSL, Property = "Checked" } });
            // 
            // PersonEigen
            // 
            this.OkNavigatorContent.Pages.Add(this.PageAllgemein);
            this.OkNavigatorContent.Pages.Add(this.PageLogoKonten);
            this.OkNavigatorContent.Pages.Add(this.PageEMailSettings);
            this.BtnKontoNew.Click += new System.EventHandler(this.BtnKontoNew_Click);
            this.BtnKontoEdit.Click += new System.EventHandler(this.BtnKontoEdit_Click);
            this.BtnKontoDelete.Click += new System.EventHandler(this.BtnKontoDelete_Click);
            this.Konten.SelectedIndexChanged += new System.EventHandler(this.Konten_SelectedIndexChanged);
            this.Konten.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Konten_MouseDoubleClick);
            this.ChIsStandard.Click += new System.EventHandler(this.ChIsStandard_Click);
            this.BtnLogoFromFile.Click += new System.EventHandler(this.BtnLogoFromFile_Click);
            this.BtnLogoAusZW.Click += new System.EventHandler(this.BtnLogoAusZW_Click);
            this.BtnLogoLeeren.Click += new System.EventHandler(this.BtnLogoLeeren_Click);
            this.Logo_DPI.ValueChanged += new System.EventHandler(this.Logo_DPI_ValueChanged);
            this.BtnTestdruck.Click += new System.EventHandler(this.CmdPrint_Execute);
            this.EMail.Leave += new System.EventHandler(this.EMail_Leave);
            this.EMail.TextChanged += new System.EventHandler(this.EMail_TextChanged);
            this.PopBeforeSmtp.CheckedChanged += new System.EventHandler(this.PopBeforeSmtp_CheckedChanged);
            this.OkNavigatorContent.SelectedPageChanged += new System.EventHandler(this.OkNavigatorContent_SelectedPageChanged);
            this.Name = "PersonEigen";
            this.Text = "Eigene Daten";
            ((System.ComponentModel.ISupportInitialize)(this.Stammdaten)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Print_AbsenderHeaderData;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Print_AbsenderFaxData;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Print_AbsenderHeaderLogo;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Print_Fusszeilen;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Print_AdresseNachDIN;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Logo_DPI;
    }
}
