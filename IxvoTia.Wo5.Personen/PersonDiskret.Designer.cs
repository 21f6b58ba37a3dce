using System;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonDiskret
    {
        /// <summary>
        /// The single string argument of InvokeService that saves the open record and closes the
        /// window.
        /// </summary>
        private const string InvokeSaveAndExit = "SaveAndExit";

        #region Vom Designer generierter Code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PageStammdaten = new Wo5.GUITools.OKPage();
            this.HGrpStammdaten = new Wo5.GUITools.OKHeaderGroupForMask();
            this.Stammdaten = new Wo5.GUITools.OKMaskSearch();
            this.BriefanredeLbl = new System.Windows.Forms.Label();
            this.Briefanrede = new Wo5.GUITools.OKTextbox();
            this.HGrpZusaetze = new Wo5.GUITools.OKHeaderGroupForMask();
            this.Telefon1Lbl = new System.Windows.Forms.Label();
            this.Telefon1 = new Wo5.GUITools.OKTextboxLight();
            this.Telefon2Lbl = new System.Windows.Forms.Label();
            this.Telefon2 = new Wo5.GUITools.OKTextbox();
            this.MobilLbl = new System.Windows.Forms.Label();
            this.Mobil = new Wo5.GUITools.OKTextboxLight();
            this.FaxLbl = new System.Windows.Forms.Label();
            this.Fax = new Wo5.GUITools.OKTextbox();
            this.EMailLbl = new System.Windows.Forms.Label();
            this.EMail = new Wo5.GUITools.OKTextboxLight();
            this.WwwLbl = new System.Windows.Forms.Label();
            this.Www = new Wo5.GUITools.OKTextboxLight();
            this.MeineKundennummerDortLbl = new System.Windows.Forms.Label();
            this.MeineKundennummerDort = new Wo5.GUITools.OKTextboxLight();
            this.HGrpBemerkungen = new Wo5.GUITools.OKHeaderGroupForMask();
            this.SuchnotizLbl = new System.Windows.Forms.Label();
            this.Suchnotiz = new Wo5.GUITools.OKTextboxLight();
            this.SuchnotizInfoLbl = new System.Windows.Forms.Label();
            this.BemerkungLbl = new System.Windows.Forms.Label();
            this.Bemerkung = new Wo5.GUITools.OKTextboxLight();
            this.PreisgruppeLbl = new System.Windows.Forms.Label();
            this.Preisgruppe = new Wo5.GUITools.OKCombobox();
            this.BewertungLbl = new System.Windows.Forms.Label();
            this.Bewertung = new Wo5.GUITools.OKCombobox();
            this.BewertungPicture = new System.Windows.Forms.PictureBox();
            this.GruppenLbl = new System.Windows.Forms.Label();
            this.Gruppen = new Wo5.GUITools.OKCheckListBox();
            this.GruppenEdit = new Wo5.GUITools.OKButton();
            this.PageLieferadresse = new Wo5.GUITools.OKPage();
            this.HGrpLieferAnschrift = new Wo5.GUITools.OKHeaderGroupForMask();
            this.Lieferanschrift = new Wo5.GUITools.OKMaskSearch();
            this.PanelLieferanschriftBtn = new Wo5.GUITools.OKPanel();
            this.PageKontoUndVertreter = new Wo5.GUITools.OKPage();
            this.HGrpKonto = new Wo5.GUITools.OKHeaderGroupForMask();
            this.Konto = new Wo5.GUITools.OKMaskSearch();
            this.HGrpVertreter = new Wo5.GUITools.OKHeaderGroupForMask();
            this.Vertreter = new Wo5.GUITools.OKMaskSearch();
            this.DatenAusRechnungsanschrift = new Wo5.GUITools.OKButton();
            this.LieferanschriftLeeren = new Wo5.GUITools.OKButton();
            this.CreateAnrede = new ButtonSpecAny();
            this.InheritFromTel1_To_Tel2 = new ButtonSpecAny();
            this.InheritFromTel1_To_Fax = new ButtonSpecAny();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.ErrProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.KorrespondenzToControlBinder = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder();
            this.DB_LieferAnrede = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_LieferTitel = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_LieferNachname = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_LieferVorname = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_LieferFirma = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_LieferZusatz1 = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_LieferZusatz2 = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_LieferStrasse = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_LieferPLZ = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_LieferOrt = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_LieferLand = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.PersonFremdZusätzeToControlBinder = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder();
            this.DB_Bemerkung = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_SuchNotiz = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Nummer = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_NummerBeiPerson = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_PersonPreisGruppe = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Bewertung = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.PersonKommunikationsDatenToControlBinder = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder();
            this.DB_Telefon1 = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Telefon2 = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Fax = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Mobil = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Email = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_WWW = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.PersonRelationZuPersonToControlBinder = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder();
            this.DB_PersonID_Related = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.ZahlungsverkehrKontoToControlBinder = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder();
            this.DB_KontoBeschreibung = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_KontoInhaber = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Bank = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_BLZ = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Konto = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_IBAN = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_BIC = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_StandardWährung = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_MandatsrefNr = new OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.lateBinder1 = new OfficeKit.Business.LateBinder();
            ((System.ComponentModel.ISupportInitialize)(this.Stammdaten)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lieferanschrift)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Konto)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Vertreter)).BeginInit();
            this.SuspendLayout();
            // 
            // Stammdaten
            // 
            this.Stammdaten.Location = new System.Drawing.Point(10, 8);
            this.Stammdaten.Name = "Stammdaten";
            this.Stammdaten.ShowMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Mode.input;
            this.Stammdaten.ViewMode = IxvoTia.Wo5.GUITools.OKMaskSearch.View.Stammdaten;
            this.Stammdaten.Size = new System.Drawing.Size(440, 230);
            this.Stammdaten.TabIndex = 0;
            // 
            // BriefanredeLbl
            // 
            this.BriefanredeLbl.Location = new System.Drawing.Point(10, 247);
            this.BriefanredeLbl.Name = "BriefanredeLbl";
            this.BriefanredeLbl.Size = new System.Drawing.Size(140, 19);
            this.BriefanredeLbl.Text = "Briefanrede:";
            // 
            // Briefanrede
            // 
            this.Briefanrede.Location = new System.Drawing.Point(155, 244);
            this.Briefanrede.Name = "Briefanrede";
            this.Briefanrede.Size = new System.Drawing.Size(285, 20);
            this.Briefanrede.TabIndex = 2;
            // 
            // HGrpStammdaten
            // 
            this.HGrpStammdaten.Panel.Controls.Add(this.Stammdaten);
            this.HGrpStammdaten.Panel.Controls.Add(this.BriefanredeLbl);
            this.HGrpStammdaten.Panel.Controls.Add(this.Briefanrede);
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
            // MeineKundennummerDortLbl
            // 
            this.MeineKundennummerDortLbl.Location = new System.Drawing.Point(10, 167);
            this.MeineKundennummerDortLbl.Name = "MeineKundennummerDortLbl";
            this.MeineKundennummerDortLbl.Size = new System.Drawing.Size(140, 30);
            this.MeineKundennummerDortLbl.Text = "Meine Kundennummer dort:";
            // 
            // MeineKundennummerDort
            // 
            this.MeineKundennummerDort.Location = new System.Drawing.Point(155, 164);
            this.MeineKundennummerDort.Name = "MeineKundennummerDort";
            this.MeineKundennummerDort.Size = new System.Drawing.Size(285, 20);
            this.MeineKundennummerDort.TabIndex = 13;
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
            this.HGrpZusaetze.Panel.Controls.Add(this.MeineKundennummerDortLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.MeineKundennummerDort);
            this.HGrpZusaetze.Location = new System.Drawing.Point(0, 316);
            this.HGrpZusaetze.Name = "HGrpZusaetze";
            this.HGrpZusaetze.Size = new System.Drawing.Size(460, 230);
            this.HGrpZusaetze.ValuesPrimary.Heading = "Kommunikation";
            // 
            // SuchnotizLbl
            // 
            this.SuchnotizLbl.Location = new System.Drawing.Point(10, 11);
            this.SuchnotizLbl.Name = "SuchnotizLbl";
            this.SuchnotizLbl.Size = new System.Drawing.Size(140, 19);
            this.SuchnotizLbl.Text = "Suchnotiz:";
            // 
            // Suchnotiz
            // 
            this.Suchnotiz.Location = new System.Drawing.Point(155, 8);
            this.Suchnotiz.Name = "Suchnotiz";
            this.Suchnotiz.Size = new System.Drawing.Size(285, 20);
            this.Suchnotiz.TabIndex = 1;
            // 
            // SuchnotizInfoLbl
            // 
            this.SuchnotizInfoLbl.Location = new System.Drawing.Point(10, 37);
            this.SuchnotizInfoLbl.Name = "SuchnotizInfoLbl";
            this.SuchnotizInfoLbl.Size = new System.Drawing.Size(430, 19);
            this.SuchnotizInfoLbl.Text = "Die Suchnotiz wird bei der Suche nach Adressen mit durchsucht.";
            // 
            // BemerkungLbl
            // 
            this.BemerkungLbl.Location = new System.Drawing.Point(10, 59);
            this.BemerkungLbl.Name = "BemerkungLbl";
            this.BemerkungLbl.Size = new System.Drawing.Size(140, 19);
            this.BemerkungLbl.Text = "Bemerkung:";
            // 
            // Bemerkung
            // 
            this.Bemerkung.Location = new System.Drawing.Point(155, 56);
            this.Bemerkung.Name = "Bemerkung";
            this.Bemerkung.Size = new System.Drawing.Size(285, 20);
            this.Bemerkung.TabIndex = 4;
            // 
            // PreisgruppeLbl
            // 
            this.PreisgruppeLbl.Location = new System.Drawing.Point(10, 85);
            this.PreisgruppeLbl.Name = "PreisgruppeLbl";
            this.PreisgruppeLbl.Size = new System.Drawing.Size(140, 19);
            this.PreisgruppeLbl.Text = "Preisgruppe:";
            // 
            // Preisgruppe
            // 
            this.Preisgruppe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Preisgruppe.Location = new System.Drawing.Point(155, 82);
            this.Preisgruppe.Name = "Preisgruppe";
            this.Preisgruppe.ShowEditButton = false;
            this.Preisgruppe.Size = new System.Drawing.Size(285, 20);
            this.Preisgruppe.TabIndex = 6;
            // 
            // BewertungLbl
            // 
            this.BewertungLbl.Location = new System.Drawing.Point(10, 111);
            this.BewertungLbl.Name = "BewertungLbl";
            this.BewertungLbl.Size = new System.Drawing.Size(140, 19);
            this.BewertungLbl.Text = "Bewertung:";
            // 
            // Bewertung
            // 
            this.Bewertung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Bewertung.Location = new System.Drawing.Point(155, 108);
            this.Bewertung.Name = "Bewertung";
            this.Bewertung.ShowEditButton = false;
            this.Bewertung.Size = new System.Drawing.Size(285, 20);
            this.Bewertung.TabIndex = 8;
            // 
            // BewertungPicture
            // 
            this.BewertungPicture.Location = new System.Drawing.Point(10, 134);
            this.BewertungPicture.Name = "BewertungPicture";
            this.BewertungPicture.Size = new System.Drawing.Size(16, 16);
            this.BewertungPicture.TabIndex = 9;
            // 
            // GruppenLbl
            // 
            this.GruppenLbl.Location = new System.Drawing.Point(10, 159);
            this.GruppenLbl.Name = "GruppenLbl";
            this.GruppenLbl.Size = new System.Drawing.Size(430, 19);
            this.GruppenLbl.Text = "Gruppen:";
            // 
            // Gruppen
            // 
            this.Gruppen.Location = new System.Drawing.Point(10, 178);
            this.Gruppen.Name = "Gruppen";
            this.Gruppen.Size = new System.Drawing.Size(440, 100);
            this.Gruppen.TabIndex = 11;
            // 
            // GruppenEdit
            // 
            this.GruppenEdit.Location = new System.Drawing.Point(155, 284);
            this.GruppenEdit.Name = "GruppenEdit";
            this.GruppenEdit.Size = new System.Drawing.Size(150, 26);
            this.GruppenEdit.TabIndex = 12;
            this.GruppenEdit.Values.Text = "Gruppen bearbeiten";
            // 
            // HGrpBemerkungen
            // 
            this.HGrpBemerkungen.Panel.Controls.Add(this.SuchnotizLbl);
            this.HGrpBemerkungen.Panel.Controls.Add(this.Suchnotiz);
            this.HGrpBemerkungen.Panel.Controls.Add(this.SuchnotizInfoLbl);
            this.HGrpBemerkungen.Panel.Controls.Add(this.BemerkungLbl);
            this.HGrpBemerkungen.Panel.Controls.Add(this.Bemerkung);
            this.HGrpBemerkungen.Panel.Controls.Add(this.PreisgruppeLbl);
            this.HGrpBemerkungen.Panel.Controls.Add(this.Preisgruppe);
            this.HGrpBemerkungen.Panel.Controls.Add(this.BewertungLbl);
            this.HGrpBemerkungen.Panel.Controls.Add(this.Bewertung);
            this.HGrpBemerkungen.Panel.Controls.Add(this.BewertungPicture);
            this.HGrpBemerkungen.Panel.Controls.Add(this.GruppenLbl);
            this.HGrpBemerkungen.Panel.Controls.Add(this.Gruppen);
            this.HGrpBemerkungen.Panel.Controls.Add(this.GruppenEdit);
            this.HGrpBemerkungen.Location = new System.Drawing.Point(0, 552);
            this.HGrpBemerkungen.Name = "HGrpBemerkungen";
            this.HGrpBemerkungen.Size = new System.Drawing.Size(460, 354);
            this.HGrpBemerkungen.ValuesPrimary.Heading = "Bemerkungen und Gruppen";
            // 
            // PageStammdaten
            // 
            this.PageStammdaten.Controls.Add(this.HGrpStammdaten);
            this.PageStammdaten.Controls.Add(this.HGrpZusaetze);
            this.PageStammdaten.Controls.Add(this.HGrpBemerkungen);
            this.PageStammdaten.AutoScroll = true;
            this.PageStammdaten.Name = "PageStammdaten";
            this.PageStammdaten.Size = new System.Drawing.Size(470, 912);
            this.PageStammdaten.Text = "Stammdaten";
            // 
            // Lieferanschrift
            // 
            this.Lieferanschrift.Location = new System.Drawing.Point(10, 8);
            this.Lieferanschrift.Name = "Lieferanschrift";
            this.Lieferanschrift.ShowMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Mode.input;
            this.Lieferanschrift.ViewMode = IxvoTia.Wo5.GUITools.OKMaskSearch.View.LieferAnschrift;
            this.Lieferanschrift.Size = new System.Drawing.Size(440, 230);
            this.Lieferanschrift.TabIndex = 0;
            // 
            // PanelLieferanschriftBtn
            // 
            this.PanelLieferanschriftBtn.Location = new System.Drawing.Point(10, 244);
            this.PanelLieferanschriftBtn.Name = "PanelLieferanschriftBtn";
            this.PanelLieferanschriftBtn.Size = new System.Drawing.Size(440, 34);
            this.PanelLieferanschriftBtn.TabIndex = 1;
            // 
            // HGrpLieferAnschrift
            // 
            this.HGrpLieferAnschrift.Panel.Controls.Add(this.Lieferanschrift);
            this.HGrpLieferAnschrift.Panel.Controls.Add(this.PanelLieferanschriftBtn);
            this.HGrpLieferAnschrift.Location = new System.Drawing.Point(0, 0);
            this.HGrpLieferAnschrift.Name = "HGrpLieferAnschrift";
            this.HGrpLieferAnschrift.Size = new System.Drawing.Size(460, 324);
            this.HGrpLieferAnschrift.ValuesPrimary.Heading = "Lieferanschrift";
            // 
            // PageLieferadresse
            // 
            this.PageLieferadresse.Controls.Add(this.HGrpLieferAnschrift);
            this.PageLieferadresse.AutoScroll = true;
            this.PageLieferadresse.Name = "PageLieferadresse";
            this.PageLieferadresse.Size = new System.Drawing.Size(470, 330);
            this.PageLieferadresse.Text = "Lieferadresse";
            // 
            // Konto
            // 
            this.Konto.Location = new System.Drawing.Point(10, 8);
            this.Konto.Name = "Konto";
            this.Konto.ShowMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Mode.input;
            this.Konto.ViewMode = IxvoTia.Wo5.GUITools.OKMaskSearch.View.Konto;
            this.Konto.Size = new System.Drawing.Size(440, 230);
            this.Konto.TabIndex = 0;
            // 
            // HGrpKonto
            // 
            this.HGrpKonto.Panel.Controls.Add(this.Konto);
            this.HGrpKonto.Location = new System.Drawing.Point(0, 0);
            this.HGrpKonto.Name = "HGrpKonto";
            this.HGrpKonto.Size = new System.Drawing.Size(460, 274);
            this.HGrpKonto.ValuesPrimary.Heading = "Bankverbindung";
            // 
            // Vertreter
            // 
            this.Vertreter.Location = new System.Drawing.Point(10, 8);
            this.Vertreter.Name = "Vertreter";
            this.Vertreter.SearchMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Search.Vertreter;
            this.Vertreter.ShowMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Mode.search_not_editable_with_clearbutton;
            this.Vertreter.ViewMode = IxvoTia.Wo5.GUITools.OKMaskSearch.View.Info;
            this.Vertreter.Size = new System.Drawing.Size(440, 120);
            this.Vertreter.TabIndex = 0;
            // 
            // HGrpVertreter
            // 
            this.HGrpVertreter.Panel.Controls.Add(this.Vertreter);
            this.HGrpVertreter.Location = new System.Drawing.Point(0, 280);
            this.HGrpVertreter.Name = "HGrpVertreter";
            this.HGrpVertreter.Size = new System.Drawing.Size(460, 174);
            this.HGrpVertreter.ValuesPrimary.Heading = "Vertreter";
            // 
            // PageKontoUndVertreter
            // 
            this.PageKontoUndVertreter.Controls.Add(this.HGrpKonto);
            this.PageKontoUndVertreter.Controls.Add(this.HGrpVertreter);
            this.PageKontoUndVertreter.AutoScroll = true;
            this.PageKontoUndVertreter.Name = "PageKontoUndVertreter";
            this.PageKontoUndVertreter.Size = new System.Drawing.Size(470, 460);
            this.PageKontoUndVertreter.Text = "Konto und Vertreter";
            // 
            // DatenAusRechnungsanschrift
            // 
            this.PanelLieferanschriftBtn.Controls.Add(this.DatenAusRechnungsanschrift);
            this.DatenAusRechnungsanschrift.Location = new System.Drawing.Point(5, 3);
            this.DatenAusRechnungsanschrift.Name = "DatenAusRechnungsanschrift";
            this.DatenAusRechnungsanschrift.Size = new System.Drawing.Size(200, 28);
            this.DatenAusRechnungsanschrift.TabIndex = 0;
            this.DatenAusRechnungsanschrift.Values.Text = "Aus Rechnungsanschrift";
            // 
            // LieferanschriftLeeren
            // 
            this.PanelLieferanschriftBtn.Controls.Add(this.LieferanschriftLeeren);
            this.LieferanschriftLeeren.Location = new System.Drawing.Point(215, 3);
            this.LieferanschriftLeeren.Name = "LieferanschriftLeeren";
            this.LieferanschriftLeeren.Size = new System.Drawing.Size(200, 28);
            this.LieferanschriftLeeren.TabIndex = 1;
            this.LieferanschriftLeeren.Values.Text = "Leeren";
            // 
            // CreateAnrede
            // 
            this.CreateAnrede.Text = "Aus Stammdaten";
            this.Briefanrede.ButtonSpecs.Add(this.CreateAnrede);
            // 
            // InheritFromTel1_To_Tel2
            // 
            this.InheritFromTel1_To_Tel2.Text = "in Telefon 2";
            this.Telefon1.ButtonSpecs.Add(this.InheritFromTel1_To_Tel2);
            // 
            // InheritFromTel1_To_Fax
            // 
            this.InheritFromTel1_To_Fax.Text = "in Fax";
            this.Telefon1.ButtonSpecs.Add(this.InheritFromTel1_To_Fax);
            // 
            // imgList
            // 
            this.imgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imgList.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // ErrProvider
            // 
            this.ErrProvider.ContainerControl = this;
            // 
            // KorrespondenzToControlBinder
            // 
            this.DB_LieferAnrede.ColumnName = "Anrede";
            this.DB_LieferAnrede.Owner = this.KorrespondenzToControlBinder;
            this.KorrespondenzToControlBinder.ExposedBindingDetails.Add(this.DB_LieferAnrede);
            this.DB_LieferTitel.ColumnName = "Titel";
            this.DB_LieferTitel.Owner = this.KorrespondenzToControlBinder;
            this.KorrespondenzToControlBinder.ExposedBindingDetails.Add(this.DB_LieferTitel);
            this.DB_LieferNachname.ColumnName = "NachName";
            this.DB_LieferNachname.Owner = this.KorrespondenzToControlBinder;
            this.KorrespondenzToControlBinder.ExposedBindingDetails.Add(this.DB_LieferNachname);
            this.DB_LieferVorname.ColumnName = "VorName";
            this.DB_LieferVorname.Owner = this.KorrespondenzToControlBinder;
            this.KorrespondenzToControlBinder.ExposedBindingDetails.Add(this.DB_LieferVorname);
            this.DB_LieferFirma.ColumnName = "Firma";
            this.DB_LieferFirma.Owner = this.KorrespondenzToControlBinder;
            this.KorrespondenzToControlBinder.ExposedBindingDetails.Add(this.DB_LieferFirma);
            this.DB_LieferZusatz1.ColumnName = "Zusatz1";
            this.DB_LieferZusatz1.Owner = this.KorrespondenzToControlBinder;
            this.KorrespondenzToControlBinder.ExposedBindingDetails.Add(this.DB_LieferZusatz1);
            this.DB_LieferZusatz2.ColumnName = "Zusatz2";
            this.DB_LieferZusatz2.Owner = this.KorrespondenzToControlBinder;
            this.KorrespondenzToControlBinder.ExposedBindingDetails.Add(this.DB_LieferZusatz2);
            this.DB_LieferStrasse.ColumnName = "Strasse";
            this.DB_LieferStrasse.Owner = this.KorrespondenzToControlBinder;
            this.KorrespondenzToControlBinder.ExposedBindingDetails.Add(this.DB_LieferStrasse);
            this.DB_LieferPLZ.ColumnName = "PLZ";
            this.DB_LieferPLZ.Owner = this.KorrespondenzToControlBinder;
            this.KorrespondenzToControlBinder.ExposedBindingDetails.Add(this.DB_LieferPLZ);
            this.DB_LieferOrt.ColumnName = "Ort";
            this.DB_LieferOrt.Owner = this.KorrespondenzToControlBinder;
            this.KorrespondenzToControlBinder.ExposedBindingDetails.Add(this.DB_LieferOrt);
            this.DB_LieferLand.ColumnName = "Land";
            this.DB_LieferLand.Owner = this.KorrespondenzToControlBinder;
            this.KorrespondenzToControlBinder.ExposedBindingDetails.Add(this.DB_LieferLand);
            // 
            // PersonFremdZusätzeToControlBinder
            // 
            this.DB_Bemerkung.ColumnName = "Bemerkung";
            this.DB_Bemerkung.Owner = this.PersonFremdZusätzeToControlBinder;
            this.PersonFremdZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Bemerkung);
            this.DB_SuchNotiz.ColumnName = "SuchNotiz";
            this.DB_SuchNotiz.Owner = this.PersonFremdZusätzeToControlBinder;
            this.PersonFremdZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_SuchNotiz);
            this.DB_Nummer.ColumnName = "Nummer";
            this.DB_Nummer.Owner = this.PersonFremdZusätzeToControlBinder;
            this.PersonFremdZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Nummer);
            this.DB_NummerBeiPerson.ColumnName = "NummerBeiPerson";
            this.DB_NummerBeiPerson.Owner = this.PersonFremdZusätzeToControlBinder;
            this.PersonFremdZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_NummerBeiPerson);
            this.DB_PersonPreisGruppe.ColumnName = "PersonPreisGruppe_FixedChoiceID";
            this.DB_PersonPreisGruppe.NullValue = System.DBNull.Value;
            this.DB_PersonPreisGruppe.Owner = this.PersonFremdZusätzeToControlBinder;
            this.PersonFremdZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_PersonPreisGruppe);
            this.DB_Bewertung.ColumnName = "PersonBewertung_FixedChoiceID";
            this.DB_Bewertung.NullValue = System.DBNull.Value;
            this.DB_Bewertung.Owner = this.PersonFremdZusätzeToControlBinder;
            this.PersonFremdZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Bewertung);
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
            // PersonRelationZuPersonToControlBinder
            // 
            this.DB_PersonID_Related.ColumnName = "PersonID_Related";
            this.DB_PersonID_Related.Owner = this.PersonRelationZuPersonToControlBinder;
            this.PersonRelationZuPersonToControlBinder.ExposedBindingDetails.Add(this.DB_PersonID_Related);
            // 
            // ZahlungsverkehrKontoToControlBinder
            // 
            this.DB_KontoBeschreibung.ColumnName = "Bezeichnung";
            this.DB_KontoBeschreibung.Owner = this.ZahlungsverkehrKontoToControlBinder;
            this.ZahlungsverkehrKontoToControlBinder.ExposedBindingDetails.Add(this.DB_KontoBeschreibung);
            this.DB_KontoInhaber.ColumnName = "Inhaber";
            this.DB_KontoInhaber.Owner = this.ZahlungsverkehrKontoToControlBinder;
            this.ZahlungsverkehrKontoToControlBinder.ExposedBindingDetails.Add(this.DB_KontoInhaber);
            this.DB_Bank.ColumnName = "Bank";
            this.DB_Bank.Owner = this.ZahlungsverkehrKontoToControlBinder;
            this.ZahlungsverkehrKontoToControlBinder.ExposedBindingDetails.Add(this.DB_Bank);
            this.DB_BLZ.ColumnName = "BLZ";
            this.DB_BLZ.Owner = this.ZahlungsverkehrKontoToControlBinder;
            this.ZahlungsverkehrKontoToControlBinder.ExposedBindingDetails.Add(this.DB_BLZ);
            this.DB_Konto.ColumnName = "Konto";
            this.DB_Konto.Owner = this.ZahlungsverkehrKontoToControlBinder;
            this.ZahlungsverkehrKontoToControlBinder.ExposedBindingDetails.Add(this.DB_Konto);
            this.DB_IBAN.ColumnName = "IBAN";
            this.DB_IBAN.Owner = this.ZahlungsverkehrKontoToControlBinder;
            this.ZahlungsverkehrKontoToControlBinder.ExposedBindingDetails.Add(this.DB_IBAN);
            this.DB_BIC.ColumnName = "BIC";
            this.DB_BIC.Owner = this.ZahlungsverkehrKontoToControlBinder;
            this.ZahlungsverkehrKontoToControlBinder.ExposedBindingDetails.Add(this.DB_BIC);
            this.DB_StandardWährung.ColumnName = "Waehrung_FixedChoiceID";
            this.DB_StandardWährung.Owner = this.ZahlungsverkehrKontoToControlBinder;
            this.ZahlungsverkehrKontoToControlBinder.ExposedBindingDetails.Add(this.DB_StandardWährung);
            this.DB_MandatsrefNr.ColumnName = "MandatsrefNr";
            this.DB_MandatsrefNr.Owner = this.ZahlungsverkehrKontoToControlBinder;
            this.ZahlungsverkehrKontoToControlBinder.ExposedBindingDetails.Add(this.DB_MandatsrefNr);
            // 
            // lateBinder1
            // 
            this.lateBinder1.BindingEvents.Add(new GUIEventAccess { Event = "Load", EventCategory = EventAccessCategory.Initialization, Name = "PersonDiskret.Load", Owner = this });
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
                new GUIPropertyAccess { Name = "Stammdaten._UStId.Text", Owner = this.Stammdaten._UStId, Property = "Text" },
                new GUIPropertyAccess { Name = "Briefanrede.Text", Owner = this.Briefanrede, Property = "Text" },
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
                new GUIPropertyAccess { Name = "Stammdaten._Fax.Text", Owner = this.Stammdaten._Fax, Property = "Text" },
                new GUIPropertyAccess { Name = "Stammdaten._EMail.Text", Owner = this.Stammdaten._EMail, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_WWW.ValueObject", Owner = this.DB_WWW, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Www.Text", Owner = this.Www, Property = "Text" },
                new GUIPropertyAccess { Name = "KorrespondenzToControlBinder.DataSource", Owner = this.KorrespondenzToControlBinder, Property = "DataSource" },
                new GUIPropertyAccess { Name = "DB_LieferAnrede.ValueObject", Owner = this.DB_LieferAnrede, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Lieferanschrift._LieferAnrede.Text", Owner = this.Lieferanschrift._LieferAnrede, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_LieferTitel.ValueObject", Owner = this.DB_LieferTitel, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Lieferanschrift._LieferTitel.Text", Owner = this.Lieferanschrift._LieferTitel, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_LieferVorname.ValueObject", Owner = this.DB_LieferVorname, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Lieferanschrift._LieferVorname.Text", Owner = this.Lieferanschrift._LieferVorname, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_LieferNachname.ValueObject", Owner = this.DB_LieferNachname, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Lieferanschrift._LieferNachname.Text", Owner = this.Lieferanschrift._LieferNachname, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_LieferFirma.ValueObject", Owner = this.DB_LieferFirma, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Lieferanschrift._LieferFirma.Text", Owner = this.Lieferanschrift._LieferFirma, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_LieferZusatz1.ValueObject", Owner = this.DB_LieferZusatz1, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Lieferanschrift._LieferZusatz1.Text", Owner = this.Lieferanschrift._LieferZusatz1, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_LieferZusatz2.ValueObject", Owner = this.DB_LieferZusatz2, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Lieferanschrift._LieferZusatz2.Text", Owner = this.Lieferanschrift._LieferZusatz2, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_LieferStrasse.ValueObject", Owner = this.DB_LieferStrasse, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Lieferanschrift._LieferStrasse.Text", Owner = this.Lieferanschrift._LieferStrasse, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_LieferPLZ.ValueObject", Owner = this.DB_LieferPLZ, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Lieferanschrift._LieferPLZ.Text", Owner = this.Lieferanschrift._LieferPLZ, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_LieferOrt.ValueObject", Owner = this.DB_LieferOrt, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Lieferanschrift._LieferOrt.Text", Owner = this.Lieferanschrift._LieferOrt, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_LieferLand.ValueObject", Owner = this.DB_LieferLand, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Lieferanschrift._LieferLand.Text", Owner = this.Lieferanschrift._LieferLand, Property = "Text" },
                new GUIPropertyAccess { Name = "PersonFremdZusätzeToControlBinder.DataSource", Owner = this.PersonFremdZusätzeToControlBinder, Property = "DataSource" },
                new GUIPropertyAccess { Name = "DB_Nummer.ValueObject", Owner = this.DB_Nummer, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Stammdaten._Kundennummer.Text", Owner = this.Stammdaten._Kundennummer, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_SuchNotiz.ValueObject", Owner = this.DB_SuchNotiz, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Suchnotiz.Text", Owner = this.Suchnotiz, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_Bemerkung.ValueObject", Owner = this.DB_Bemerkung, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Bemerkung.Text", Owner = this.Bemerkung, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_NummerBeiPerson.ValueObject", Owner = this.DB_NummerBeiPerson, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "MeineKundennummerDort.Text", Owner = this.MeineKundennummerDort, Property = "Text" },
                new GUIPropertyAccess { Name = "Bewertung.DisplayMember", Owner = this.Bewertung, Property = "DisplayMember" },
                new GUIPropertyAccess { Name = "Bewertung.ValueMember", Owner = this.Bewertung, Property = "ValueMember" },
                new GUIPropertyAccess { Name = "Bewertung.DataSource", Owner = this.Bewertung, Property = "DataSource" },
                new GUIPropertyAccess { Name = "Bewertung.SelectedValue", Owner = this.Bewertung, Property = "SelectedValue" },
                new GUIPropertyAccess { Name = "DB_Bewertung.ParentData", Owner = this.DB_Bewertung, Property = "ParentData" },
                new GUIPropertyAccess { Name = "DB_Bewertung.ValueObject", Owner = this.DB_Bewertung, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Preisgruppe.DisplayMember", Owner = this.Preisgruppe, Property = "DisplayMember" },
                new GUIPropertyAccess { Name = "Preisgruppe.ValueMember", Owner = this.Preisgruppe, Property = "ValueMember" },
                new GUIPropertyAccess { Name = "Preisgruppe.DataSource", Owner = this.Preisgruppe, Property = "DataSource" },
                new GUIPropertyAccess { Name = "Preisgruppe.SelectedValue", Owner = this.Preisgruppe, Property = "SelectedValue" },
                new GUIPropertyAccess { Name = "DB_PersonPreisGruppe.ParentData", Owner = this.DB_PersonPreisGruppe, Property = "ParentData" },
                new GUIPropertyAccess { Name = "DB_PersonPreisGruppe.ValueObject", Owner = this.DB_PersonPreisGruppe, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "ZahlungsverkehrKontoToControlBinder.DataSource", Owner = this.ZahlungsverkehrKontoToControlBinder, Property = "DataSource" },
                new GUIPropertyAccess { Name = "DB_KontoBeschreibung.ValueObject", Owner = this.DB_KontoBeschreibung, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Konto._Beschreibung.Text", Owner = this.Konto._Beschreibung, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_KontoInhaber.ValueObject", Owner = this.DB_KontoInhaber, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Konto._Inhaber.Text", Owner = this.Konto._Inhaber, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_Bank.ValueObject", Owner = this.DB_Bank, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Konto._Bank.Text", Owner = this.Konto._Bank, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_BLZ.ValueObject", Owner = this.DB_BLZ, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Konto._BLZ.Text", Owner = this.Konto._BLZ, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_Konto.ValueObject", Owner = this.DB_Konto, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Konto._Kontonummer.Text", Owner = this.Konto._Kontonummer, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_IBAN.ValueObject", Owner = this.DB_IBAN, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Konto._IBAN.Text", Owner = this.Konto._IBAN, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_BIC.ValueObject", Owner = this.DB_BIC, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Konto._BIC.Text", Owner = this.Konto._BIC, Property = "Text" },
                new GUIPropertyAccess { Name = "DB_MandatsrefNr.ValueObject", Owner = this.DB_MandatsrefNr, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Konto._MandatsrefNr.Text", Owner = this.Konto._MandatsrefNr, Property = "Text" },
                new GUIPropertyAccess { Name = "PersonRelationZuPersonToControlBinder.DataSource", Owner = this.PersonRelationZuPersonToControlBinder, Property = "DataSource" },
                new GUIPropertyAccess { Name = "DB_PersonID_Related.ValueObject", Owner = this.DB_PersonID_Related, Property = "ValueObject" },
                new GUIPropertyAccess { Name = "Vertreter.PersonID", Owner = this.Vertreter, Property = "PersonID" },
                new GUIPropertyAccess { Name = "Gruppen.DisplayMember", Owner = this.Gruppen, Property = "DisplayMember" },
                new GUIPropertyAccess { Name = "Gruppen.CommonMember", Owner = this.Gruppen, Property = "CommonMember" },
                new GUIPropertyAccess { Name = "Gruppen.ResultDataSource", Owner = this.Gruppen, Property = "ResultDataSource" },
                new GUIPropertyAccess { Name = "Gruppen.Filter", Owner = this.Gruppen, Property = "Filter" } });
            // 
            // PersonDiskret
            // 
            this.OkNavigatorContent.Pages.Add(this.PageStammdaten);
            this.OkNavigatorContent.Pages.Add(this.PageLieferadresse);
            this.OkNavigatorContent.Pages.Add(this.PageKontoUndVertreter);
            this.Name = "PersonDiskret";
            this.Text = "Adresse";
            ((System.ComponentModel.ISupportInitialize)(this.Stammdaten)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lieferanschrift)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Konto)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Vertreter)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
