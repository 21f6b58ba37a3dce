#pragma warning disable 1591
namespace IxvoTia.Wo5.Artikel
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.OfficeKit.Krypton.Navigator;
    using IxvoTia.Wo5.GUITools;
    
    public sealed partial class ArtikelDiskret
    {
        #region  Vom Komponentendesigner generierter Code

        private void InitializeComponentPart2()
        {
            this.BtnSpcTiefeInfo.ToolTipTitle = "Keine Weiterverarbeitung";
            this.BtnSpcTiefeInfo.UniqueName = "247AC10FB5264C5F247AC10FB5264C5F";
            // 
            // Hoehe
            // 
            this.Hoehe.AllowButtonSpecToolTips = true;
            this.Hoehe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Hoehe.ButtonSpecs.AddRange(new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny[] {
            this.BtnSpcHoeheInfo});
            this.Hoehe.Chars_Allowed = "";
            this.Hoehe.Format = IxvoTia.Wo5.GUITools.FormatTyp.Float;
            this.Hoehe.Location = new System.Drawing.Point(116, 271);
            this.Hoehe.MarkTextOnEnter = true;
            this.Hoehe.Name = "Hoehe";
            this.Hoehe.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.Hoehe.ProvidedInfo = "";
            this.Hoehe.Size = new System.Drawing.Size(100, 20);
            this.Hoehe.TabIndex = 4;
            this.Hoehe.TabOnEnterKey = true;
            this.Hoehe.ValueText = 0;
            // 
            // BtnSpcHoeheInfo
            // 
            this.BtnSpcHoeheInfo.Image = global::IxvoTia.Wo5.Artikel.Properties.Resources.InfoVista_16;
            this.BtnSpcHoeheInfo.Style = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteButtonStyle.ButtonSpec;
            this.BtnSpcHoeheInfo.ToolTipBody = "Der Inhalt dieses Feldes wird im Moment\r\nnicht weiterverarbeitet.\r\n\r\nSie können aber d" +
                "ie Daten für eine \r\nkommende Version schon eingeben.";
            this.BtnSpcHoeheInfo.ToolTipStyle = IxvoTia.OfficeKit.Krypton.Toolkit.LabelStyle.InfoHeading;
            this.BtnSpcHoeheInfo.ToolTipTitle = "Keine Weiterverarbeitung";
            this.BtnSpcHoeheInfo.UniqueName = "957C8AD4D84C41CF957C8AD4D84C41CF";
            // 
            // BestandFrei
            // 
            this.BestandFrei.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BestandFrei.Chars_Allowed = "";
            this.BestandFrei.Format = IxvoTia.Wo5.GUITools.FormatTyp.Float;
            this.BestandFrei.Location = new System.Drawing.Point(108, 266);
            this.BestandFrei.MarkTextOnEnter = true;
            this.BestandFrei.Name = "BestandFrei";
            this.BestandFrei.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.BestandFrei.ProvidedInfo = "";
            this.BestandFrei.Size = new System.Drawing.Size(114, 20);
            this.BestandFrei.TabIndex = 3;
            this.BestandFrei.TabOnEnterKey = true;
            this.BestandFrei.ValueText = 0;
            // 
            // Gruppen
            // 
            this.Gruppen.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.Gruppen.CheckOnClick = true;
            this.Gruppen.CommonMember = null;
            this.Gruppen.DataSource = null;
            this.Gruppen.DisplayMember = "";
            this.Gruppen.Filter = null;
            this.Gruppen.Location = new System.Drawing.Point(28, 362);
            this.Gruppen.Name = "Gruppen";
            this.Gruppen.ResultDataSource = null;
            this.Gruppen.Size = new System.Drawing.Size(303, 133);
            this.Gruppen.TabIndex = 6;
            this.Gruppen.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.Gruppen_PreviewKeyDown);
            // 
            // FixedSizeBindingList_PreisGruppe
            // 
            this.FixedSizeBindingList_PreisGruppe.DeleteIfEmpty = true;
            this.FixedSizeBindingList_PreisGruppe.RowFilters = new string[] {
            "[ArtikelPreisGruppe_FixedChoiceID]=1",
            "[ArtikelPreisGruppe_FixedChoiceID]=2",
            "[ArtikelPreisGruppe_FixedChoiceID]=3",
            "[ArtikelPreisGruppe_FixedChoiceID]=4",
            "[ArtikelPreisGruppe_FixedChoiceID]=5"};
            // 
            // ArtikelnummerBeiLieferantLbl
            // 
            this.ArtikelnummerBeiLieferantLbl.BackColor = System.Drawing.Color.Transparent;
            this.ArtikelnummerBeiLieferantLbl.Location = new System.Drawing.Point(19, 128);
            this.ArtikelnummerBeiLieferantLbl.Name = "ArtikelnummerBeiLieferantLbl";
            this.ArtikelnummerBeiLieferantLbl.Size = new System.Drawing.Size(161, 19);
            this.ArtikelnummerBeiLieferantLbl.TabIndex = 0;
            this.ArtikelnummerBeiLieferantLbl.Text = "Artikelnummer bei Lieferant:";
            this.ArtikelnummerBeiLieferantLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PageAllgemein
            // 
            this.PageAllgemein.Controls.Add(this.HGrpZusaetze);
            this.PageAllgemein.Controls.Add(this.HGrpHauptdaten);
            this.PageAllgemein.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageAllgemein.Name = PageName_PageAllgemein;
            this.PageAllgemein.Size = new System.Drawing.Size(905, 592);
            this.PageAllgemein.Text = "Allgemein";
            this.PageAllgemein.TextDescription = "";
            this.PageAllgemein.TextTitle = "";
            this.PageAllgemein.ToolTipTitle = "Page ToolTip";
            this.PageAllgemein.UniqueName = "07D42EF9AA9F457207D42EF9AA9F4572";
            // 
            // HGrpZusaetze
            // 
            this.HGrpZusaetze.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.HGrpZusaetze.HeaderVisibleSecondary = false;
            this.HGrpZusaetze.Location = new System.Drawing.Point(514, 15);
            this.HGrpZusaetze.Name = "HGrpZusaetze";
            // 
            // HGrpZusaetze.Panel
            // 
            this.HGrpZusaetze.Panel.Controls.Add(this.EANCodePlusLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.EANCodeStellenInfoLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.EANCodeErgebnisLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.EANCodePruefziffer);
            this.HGrpZusaetze.Panel.Controls.Add(this.EANCodePruefzifferLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.GruppenEdit);
            this.HGrpZusaetze.Panel.Controls.Add(this.Tiefe);
            this.HGrpZusaetze.Panel.Controls.Add(this.TiefeLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.Hoehe);
            this.HGrpZusaetze.Panel.Controls.Add(this.Breite);
            this.HGrpZusaetze.Panel.Controls.Add(this.BreiteLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.HoeheLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.GewichtLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.Gewicht);
            this.HGrpZusaetze.Panel.Controls.Add(this.EANCode);
            this.HGrpZusaetze.Panel.Controls.Add(this.GruppenLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.Gruppen);
            this.HGrpZusaetze.Panel.Controls.Add(this.Matchcode);
            this.HGrpZusaetze.Panel.Controls.Add(this.MatchcodeLbl);
            this.HGrpZusaetze.Panel.Controls.Add(this.EANCodeLbl);
            this.HGrpZusaetze.Size = new System.Drawing.Size(374, 553);
            this.HGrpZusaetze.TabIndex = 1;
            this.HGrpZusaetze.ValuesPrimary.Heading = "Zusätze";
            this.HGrpZusaetze.ValuesPrimary.Image = null;
            // 
            // EANCodePlusLbl
            // 
            this.EANCodePlusLbl.BackColor = System.Drawing.Color.Transparent;
            this.EANCodePlusLbl.Location = new System.Drawing.Point(241, 62);
            this.EANCodePlusLbl.Name = "EANCodePlusLbl";
            this.EANCodePlusLbl.Size = new System.Drawing.Size(21, 19);
            this.EANCodePlusLbl.TabIndex = 0;
            this.EANCodePlusLbl.Text = "+";
            this.EANCodePlusLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // EANCodeStellenInfoLbl
            // 
            this.EANCodeStellenInfoLbl.BackColor = System.Drawing.Color.Transparent;
            this.EANCodeStellenInfoLbl.Location = new System.Drawing.Point(113, 62);
            this.EANCodeStellenInfoLbl.Name = "EANCodeStellenInfoLbl";
            this.EANCodeStellenInfoLbl.Size = new System.Drawing.Size(103, 19);
            this.EANCodeStellenInfoLbl.TabIndex = 0;
            this.EANCodeStellenInfoLbl.Text = "(7 bzw. 12 Stellen)";
            this.EANCodeStellenInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // EANCodeErgebnisLbl
            // 
            this.EANCodeErgebnisLbl.BackColor = System.Drawing.Color.Transparent;
            this.EANCodeErgebnisLbl.Location = new System.Drawing.Point(113, 107);
            this.EANCodeErgebnisLbl.Name = "EANCodeErgebnisLbl";
            this.EANCodeErgebnisLbl.Size = new System.Drawing.Size(215, 19);
            this.EANCodeErgebnisLbl.TabIndex = 0;
            this.EANCodeErgebnisLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EANCodePruefziffer
            // 
            this.EANCodePruefziffer.Chars_Allowed = "";
            this.EANCodePruefziffer.Location = new System.Drawing.Point(303, 84);
            this.EANCodePruefziffer.MarkTextOnEnter = true;
            this.EANCodePruefziffer.Name = "EANCodePruefziffer";
            this.EANCodePruefziffer.ProvidedInfo = "";
            this.EANCodePruefziffer.Size = new System.Drawing.Size(25, 20);
            this.EANCodePruefziffer.TabIndex = 0;
            this.EANCodePruefziffer.TabOnEnterKey = true;
            this.EANCodePruefziffer.TabStop = false;
            this.EANCodePruefziffer.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // EANCodePruefzifferLbl
            // 
            this.EANCodePruefzifferLbl.BackColor = System.Drawing.Color.Transparent;
            this.EANCodePruefzifferLbl.Location = new System.Drawing.Point(247, 62);
            this.EANCodePruefzifferLbl.Name = "EANCodePruefzifferLbl";
            this.EANCodePruefzifferLbl.Size = new System.Drawing.Size(81, 19);
            this.EANCodePruefzifferLbl.TabIndex = 0;
            this.EANCodePruefzifferLbl.Text = "Prüfziffer:";
            this.EANCodePruefzifferLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GruppenEdit
            // 
            this.GruppenEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.GruppenEdit.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Standalone;
            this.GruppenEdit.Location = new System.Drawing.Point(337, 470);
            this.GruppenEdit.Name = "GruppenEdit";
            this.GruppenEdit.Size = new System.Drawing.Size(25, 25);
            this.GruppenEdit.TabIndex = 0;
            this.GruppenEdit.TabStop = false;
            this.GruppenEdit.Values.Text = ". . .";
            // 
            // TiefeLbl
            // 
            this.TiefeLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.TiefeLbl.BackColor = System.Drawing.Color.Transparent;
            this.TiefeLbl.Location = new System.Drawing.Point(25, 294);
            this.TiefeLbl.Name = "TiefeLbl";
            this.TiefeLbl.Size = new System.Drawing.Size(88, 19);
            this.TiefeLbl.TabIndex = 0;
            this.TiefeLbl.Text = "Tiefe:";
            this.TiefeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // BreiteLbl
            // 
            this.BreiteLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BreiteLbl.BackColor = System.Drawing.Color.Transparent;
            this.BreiteLbl.Location = new System.Drawing.Point(25, 249);
            this.BreiteLbl.Name = "BreiteLbl";
            this.BreiteLbl.Size = new System.Drawing.Size(88, 19);
            this.BreiteLbl.TabIndex = 0;
            this.BreiteLbl.Text = "Breite:";
            this.BreiteLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // HoeheLbl
            // 
            this.HoeheLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.HoeheLbl.BackColor = System.Drawing.Color.Transparent;
            this.HoeheLbl.Location = new System.Drawing.Point(58, 272);
            this.HoeheLbl.Name = "HoeheLbl";
            this.HoeheLbl.Size = new System.Drawing.Size(55, 19);
            this.HoeheLbl.TabIndex = 0;
            this.HoeheLbl.Text = "Höhe:";
            this.HoeheLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GewichtLbl
            // 
            this.GewichtLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.GewichtLbl.BackColor = System.Drawing.Color.Transparent;
            this.GewichtLbl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.GewichtLbl.Location = new System.Drawing.Point(25, 218);
            this.GewichtLbl.Name = "GewichtLbl";
            this.GewichtLbl.Size = new System.Drawing.Size(88, 19);
            this.GewichtLbl.TabIndex = 0;
            this.GewichtLbl.Text = "Gewicht:";
            this.GewichtLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GruppenLbl
            // 
            this.GruppenLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.GruppenLbl.BackColor = System.Drawing.Color.Transparent;
            this.GruppenLbl.Location = new System.Drawing.Point(28, 339);
            this.GruppenLbl.Name = "GruppenLbl";
            this.GruppenLbl.Size = new System.Drawing.Size(266, 19);
            this.GruppenLbl.TabIndex = 0;
            this.GruppenLbl.Text = "Artikel gehört zu folgenden Gruppen:";
            this.GruppenLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MatchcodeLbl
            // 
            this.MatchcodeLbl.BackColor = System.Drawing.Color.Transparent;
            this.MatchcodeLbl.Location = new System.Drawing.Point(25, 26);
            this.MatchcodeLbl.Name = "MatchcodeLbl";
            this.MatchcodeLbl.Size = new System.Drawing.Size(88, 19);
            this.MatchcodeLbl.TabIndex = 0;
            this.MatchcodeLbl.Text = "Matchcode:";
            this.MatchcodeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EANCodeLbl
            // 
            this.EANCodeLbl.BackColor = System.Drawing.Color.Transparent;
            this.EANCodeLbl.Location = new System.Drawing.Point(3, 85);
            this.EANCodeLbl.Name = "EANCodeLbl";
            this.EANCodeLbl.Size = new System.Drawing.Size(110, 19);
            this.EANCodeLbl.TabIndex = 0;
            this.EANCodeLbl.Text = "EAN8 bzw. EAN13 :";
            this.EANCodeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // HGrpHauptdaten
            // 
            this.HGrpHauptdaten.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.HGrpHauptdaten.HeaderVisibleSecondary = false;
            this.HGrpHauptdaten.Location = new System.Drawing.Point(15, 15);
            this.HGrpHauptdaten.Name = "HGrpHauptdaten";
            // 
            // HGrpHauptdaten.Panel
            // 
            this.HGrpHauptdaten.Panel.Controls.Add(this.CalculateWeiterPreise);
            this.HGrpHauptdaten.Panel.Controls.Add(this.BerechungsInfoLbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.BE_Preis);
            this.HGrpHauptdaten.Panel.Controls.Add(this.VK5Lbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.VK4Lbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.VK3Lbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.VK2Lbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.VK1Lbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.BruttoVK5);
            this.HGrpHauptdaten.Panel.Controls.Add(this.BruttoVK4);
            this.HGrpHauptdaten.Panel.Controls.Add(this.BruttoVK3);
            this.HGrpHauptdaten.Panel.Controls.Add(this.BruttoVK2);
            this.HGrpHauptdaten.Panel.Controls.Add(this.NettoVK5);
            this.HGrpHauptdaten.Panel.Controls.Add(this.NettoVK4);
            this.HGrpHauptdaten.Panel.Controls.Add(this.NettoVK3);
            this.HGrpHauptdaten.Panel.Controls.Add(this.NettoVK2);
            this.HGrpHauptdaten.Panel.Controls.Add(this.LagerortLbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.Lagerort);
            this.HGrpHauptdaten.Panel.Controls.Add(this.MWSt);
            this.HGrpHauptdaten.Panel.Controls.Add(this.Einheit);
            this.HGrpHauptdaten.Panel.Controls.Add(this.BezeichnungLbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.Bezeichnung);
            this.HGrpHauptdaten.Panel.Controls.Add(this.BruttoLbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.NettoLbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.EKLbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.BestandFreiLbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.MWStWert);
            this.HGrpHauptdaten.Panel.Controls.Add(this.MWStLbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.EinheitLbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.ArtikelnummerLbl);
            this.HGrpHauptdaten.Panel.Controls.Add(this.BestandFrei);
            this.HGrpHauptdaten.Panel.Controls.Add(this.Artikelnummer);
            this.HGrpHauptdaten.Panel.Controls.Add(this.EK);
            this.HGrpHauptdaten.Panel.Controls.Add(this.BruttoVK1);
            this.HGrpHauptdaten.Panel.Controls.Add(this.NettoVK1);
            this.HGrpHauptdaten.Size = new System.Drawing.Size(487, 553);
            this.HGrpHauptdaten.TabIndex = 0;
            this.HGrpHauptdaten.ValuesPrimary.Heading = "Hauptdaten";
            this.HGrpHauptdaten.ValuesPrimary.Image = null;
            // 
            // CalculateWeiterPreise
            // 
            this.CalculateWeiterPreise.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CalculateWeiterPreise.BackColor = System.Drawing.Color.Transparent;
            this.CalculateWeiterPreise.Cursor = System.Windows.Forms.Cursors.Hand;
            this.CalculateWeiterPreise.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CalculateWeiterPreise.ForeColor = System.Drawing.Color.RoyalBlue;
            this.CalculateWeiterPreise.Location = new System.Drawing.Point(140, 481);
            this.CalculateWeiterPreise.Name = "CalculateWeiterPreise";
            this.CalculateWeiterPreise.Size = new System.Drawing.Size(203, 18);
            this.CalculateWeiterPreise.TabIndex = 11;
            this.CalculateWeiterPreise.Text = "Weitere Preise kalkulieren...";
            this.CalculateWeiterPreise.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BerechungsInfoLbl
            // 
            this.BerechungsInfoLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BerechungsInfoLbl.BackColor = System.Drawing.Color.Transparent;
            this.BerechungsInfoLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BerechungsInfoLbl.Location = new System.Drawing.Point(55, 326);
            this.BerechungsInfoLbl.Name = "BerechungsInfoLbl";
            this.BerechungsInfoLbl.Size = new System.Drawing.Size(389, 18);
            this.BerechungsInfoLbl.TabIndex = 10;
            this.BerechungsInfoLbl.Text = "Falls der EK leer bleibt wird VK1 als Berechnungsgrundlage verwendet!";
            this.BerechungsInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BE_Preis
            // 
            this.BE_Preis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BE_Preis.BorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.HeaderGroupSeparatorSecondary;
            this.BE_Preis.Location = new System.Drawing.Point(58, 379);
            this.BE_Preis.Name = "BE_Preis";
            this.BE_Preis.Size = new System.Drawing.Size(409, 1);
            this.BE_Preis.TabIndex = 0;
            this.BE_Preis.TabStop = false;
            this.BE_Preis.Text = "okBorderEdge1";
            // 
            // VK5Lbl
            // 
            this.VK5Lbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.VK5Lbl.BackColor = System.Drawing.Color.Transparent;
            this.VK5Lbl.Location = new System.Drawing.Point(384, 385);
            this.VK5Lbl.Name = "VK5Lbl";
            this.VK5Lbl.Size = new System.Drawing.Size(84, 19);
            this.VK5Lbl.TabIndex = 0;
            this.VK5Lbl.Text = "VK5";
            this.VK5Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // VK4Lbl
            // 
            this.VK4Lbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.VK4Lbl.BackColor = System.Drawing.Color.Transparent;
            this.VK4Lbl.Location = new System.Drawing.Point(301, 385);
            this.VK4Lbl.Name = "VK4Lbl";
            this.VK4Lbl.Size = new System.Drawing.Size(84, 19);
            this.VK4Lbl.TabIndex = 0;
            this.VK4Lbl.Text = "VK4";
            this.VK4Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // VK3Lbl
            // 
            this.VK3Lbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.VK3Lbl.BackColor = System.Drawing.Color.Transparent;
            this.VK3Lbl.Location = new System.Drawing.Point(219, 385);
            this.VK3Lbl.Name = "VK3Lbl";
            this.VK3Lbl.Size = new System.Drawing.Size(84, 19);
            this.VK3Lbl.TabIndex = 0;
            this.VK3Lbl.Text = "VK3";
            this.VK3Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // VK2Lbl
            // 
            this.VK2Lbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.VK2Lbl.BackColor = System.Drawing.Color.Transparent;
            this.VK2Lbl.Location = new System.Drawing.Point(137, 385);
            this.VK2Lbl.Name = "VK2Lbl";
            this.VK2Lbl.Size = new System.Drawing.Size(84, 19);
            this.VK2Lbl.TabIndex = 0;
            this.VK2Lbl.Text = "VK2";
            this.VK2Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // VK1Lbl
            // 
            this.VK1Lbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.VK1Lbl.BackColor = System.Drawing.Color.Transparent;
            this.VK1Lbl.Location = new System.Drawing.Point(55, 385);
            this.VK1Lbl.Name = "VK1Lbl";
            this.VK1Lbl.Size = new System.Drawing.Size(84, 19);
            this.VK1Lbl.TabIndex = 6;
            this.VK1Lbl.Text = "VK1";
            this.VK1Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // BruttoVK5
            // 
            this.BruttoVK5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BruttoVK5.Chars_Allowed = "";
            this.BruttoVK5.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.BruttoVK5.Location = new System.Drawing.Point(387, 452);
            this.BruttoVK5.MarkTextOnEnter = true;
            this.BruttoVK5.Name = "BruttoVK5";
            this.BruttoVK5.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.BruttoVK5.ProvidedInfo = "";
            this.BruttoVK5.Size = new System.Drawing.Size(81, 20);
            this.BruttoVK5.TabIndex = 0;
            this.BruttoVK5.TabOnEnterKey = true;
            this.BruttoVK5.TabStop = false;
            this.BruttoVK5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BruttoVK5.ValueText = 0;
            // 
            // BruttoVK4
            // 
            this.BruttoVK4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BruttoVK4.Chars_Allowed = "";
            this.BruttoVK4.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.BruttoVK4.Location = new System.Drawing.Point(304, 452);
            this.BruttoVK4.MarkTextOnEnter = true;
            this.BruttoVK4.Name = "BruttoVK4";
            this.BruttoVK4.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.BruttoVK4.ProvidedInfo = "";
            this.BruttoVK4.Size = new System.Drawing.Size(81, 20);
            this.BruttoVK4.TabIndex = 0;
            this.BruttoVK4.TabOnEnterKey = true;
            this.BruttoVK4.TabStop = false;
            this.BruttoVK4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BruttoVK4.ValueText = 0;
            // 
            // BruttoVK3
            // 
            this.BruttoVK3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BruttoVK3.Chars_Allowed = "";
            this.BruttoVK3.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.BruttoVK3.Location = new System.Drawing.Point(222, 452);
            this.BruttoVK3.MarkTextOnEnter = true;
            this.BruttoVK3.Name = "BruttoVK3";
            this.BruttoVK3.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.BruttoVK3.ProvidedInfo = "";
            this.BruttoVK3.Size = new System.Drawing.Size(81, 20);
            this.BruttoVK3.TabIndex = 0;
            this.BruttoVK3.TabOnEnterKey = true;
            this.BruttoVK3.TabStop = false;
            this.BruttoVK3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BruttoVK3.ValueText = 0;
            // 
            // BruttoVK2
            // 
            this.BruttoVK2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BruttoVK2.Chars_Allowed = "";
            this.BruttoVK2.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.BruttoVK2.Location = new System.Drawing.Point(140, 452);
            this.BruttoVK2.MarkTextOnEnter = true;
            this.BruttoVK2.Name = "BruttoVK2";
            this.BruttoVK2.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.BruttoVK2.ProvidedInfo = "";
            this.BruttoVK2.Size = new System.Drawing.Size(81, 20);
            this.BruttoVK2.TabIndex = 0;
            this.BruttoVK2.TabOnEnterKey = true;
            this.BruttoVK2.TabStop = false;
            this.BruttoVK2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BruttoVK2.ValueText = 0;
            // 
            // NettoVK5
            // 
            this.NettoVK5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.NettoVK5.Chars_Allowed = "";
            this.NettoVK5.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.NettoVK5.Location = new System.Drawing.Point(387, 406);
            this.NettoVK5.MarkTextOnEnter = true;
            this.NettoVK5.Name = "NettoVK5";
            this.NettoVK5.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.NettoVK5.ProvidedInfo = "";
            this.NettoVK5.Size = new System.Drawing.Size(81, 20);
            this.NettoVK5.TabIndex = 0;
            this.NettoVK5.TabOnEnterKey = true;
            this.NettoVK5.TabStop = false;
            this.NettoVK5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NettoVK5.ValueText = 0;
            // 
            // NettoVK4
            // 
            this.NettoVK4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.NettoVK4.Chars_Allowed = "";
            this.NettoVK4.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.NettoVK4.Location = new System.Drawing.Point(304, 406);
            this.NettoVK4.MarkTextOnEnter = true;
            this.NettoVK4.Name = "NettoVK4";
            this.NettoVK4.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.NettoVK4.ProvidedInfo = "";
            this.NettoVK4.Size = new System.Drawing.Size(81, 20);
            this.NettoVK4.TabIndex = 0;
            this.NettoVK4.TabOnEnterKey = true;
            this.NettoVK4.TabStop = false;
            this.NettoVK4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NettoVK4.ValueText = 0;
            // 
            // NettoVK3
            // 
            this.NettoVK3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.NettoVK3.Chars_Allowed = "";
            this.NettoVK3.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.NettoVK3.Location = new System.Drawing.Point(222, 406);
            this.NettoVK3.MarkTextOnEnter = true;
            this.NettoVK3.Name = "NettoVK3";
            this.NettoVK3.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.NettoVK3.ProvidedInfo = "";
            this.NettoVK3.Size = new System.Drawing.Size(81, 20);
            this.NettoVK3.TabIndex = 0;
            this.NettoVK3.TabOnEnterKey = true;
            this.NettoVK3.TabStop = false;
            this.NettoVK3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NettoVK3.ValueText = 0;
            // 
            // NettoVK2
            // 
            this.NettoVK2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.NettoVK2.Chars_Allowed = "";
            this.NettoVK2.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.NettoVK2.Location = new System.Drawing.Point(140, 406);
            this.NettoVK2.MarkTextOnEnter = true;
            this.NettoVK2.Name = "NettoVK2";
            this.NettoVK2.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.NettoVK2.ProvidedInfo = "";
            this.NettoVK2.Size = new System.Drawing.Size(81, 20);
            this.NettoVK2.TabIndex = 0;
            this.NettoVK2.TabOnEnterKey = true;
            this.NettoVK2.TabStop = false;
            this.NettoVK2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NettoVK2.ValueText = 0;
            // 
            // LagerortLbl
            // 
            this.LagerortLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LagerortLbl.BackColor = System.Drawing.Color.Transparent;
            this.LagerortLbl.Location = new System.Drawing.Point(14, 290);
            this.LagerortLbl.Name = "LagerortLbl";
            this.LagerortLbl.Size = new System.Drawing.Size(88, 19);
            this.LagerortLbl.TabIndex = 0;
            this.LagerortLbl.Text = "Lagerort:";
            this.LagerortLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // BezeichnungLbl
            // 
            this.BezeichnungLbl.BackColor = System.Drawing.Color.Transparent;
            this.BezeichnungLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BezeichnungLbl.Location = new System.Drawing.Point(11, 48);
            this.BezeichnungLbl.Name = "BezeichnungLbl";
            this.BezeichnungLbl.Size = new System.Drawing.Size(91, 19);
            this.BezeichnungLbl.TabIndex = 0;
            this.BezeichnungLbl.Text = "Bezeichnung:";
            this.BezeichnungLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // BruttoLbl
            // 
            this.BruttoLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BruttoLbl.BackColor = System.Drawing.Color.Transparent;
            this.BruttoLbl.Location = new System.Drawing.Point(9, 453);
            this.BruttoLbl.Name = "BruttoLbl";
            this.BruttoLbl.Size = new System.Drawing.Size(43, 19);
            this.BruttoLbl.TabIndex = 0;
            this.BruttoLbl.Text = "Brutto:";
            this.BruttoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // NettoLbl
            // 
            this.NettoLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.NettoLbl.BackColor = System.Drawing.Color.Transparent;
            this.NettoLbl.Location = new System.Drawing.Point(6, 407);
            this.NettoLbl.Name = "NettoLbl";
            this.NettoLbl.Size = new System.Drawing.Size(46, 19);
            this.NettoLbl.TabIndex = 0;
            this.NettoLbl.Text = "Netto:";
            this.NettoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EKLbl
            // 
            this.EKLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.EKLbl.BackColor = System.Drawing.Color.Transparent;
            this.EKLbl.Location = new System.Drawing.Point(6, 351);
            this.EKLbl.Name = "EKLbl";
            this.EKLbl.Size = new System.Drawing.Size(46, 19);
            this.EKLbl.TabIndex = 0;
            this.EKLbl.Text = "EK:";
            this.EKLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // BestandFreiLbl
            // 
            this.BestandFreiLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BestandFreiLbl.BackColor = System.Drawing.Color.Transparent;
            this.BestandFreiLbl.Location = new System.Drawing.Point(14, 267);
            this.BestandFreiLbl.Name = "BestandFreiLbl";
            this.BestandFreiLbl.Size = new System.Drawing.Size(88, 19);
            this.BestandFreiLbl.TabIndex = 0;
            this.BestandFreiLbl.Text = "Bestand:";
            this.BestandFreiLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // MWStLbl
            // 
            this.MWStLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MWStLbl.BackColor = System.Drawing.Color.Transparent;
            this.MWStLbl.Location = new System.Drawing.Point(9, 430);
            this.MWStLbl.Name = "MWStLbl";
            this.MWStLbl.Size = new System.Drawing.Size(43, 19);
            this.MWStLbl.TabIndex = 0;
            this.MWStLbl.Text = "MWSt:";
            this.MWStLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EinheitLbl
            // 
            this.EinheitLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.EinheitLbl.BackColor = System.Drawing.Color.Transparent;
            this.EinheitLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EinheitLbl.Location = new System.Drawing.Point(14, 236);
            this.EinheitLbl.Name = "EinheitLbl";
            this.EinheitLbl.Size = new System.Drawing.Size(88, 19);
            this.EinheitLbl.TabIndex = 0;
            this.EinheitLbl.Text = "Einheit:";
            this.EinheitLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ArtikelnummerLbl
            // 
            this.ArtikelnummerLbl.BackColor = System.Drawing.Color.Transparent;
            this.ArtikelnummerLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ArtikelnummerLbl.Location = new System.Drawing.Point(8, 26);
            this.ArtikelnummerLbl.Name = "ArtikelnummerLbl";
            this.ArtikelnummerLbl.Size = new System.Drawing.Size(94, 19);
            this.ArtikelnummerLbl.TabIndex = 0;
            this.ArtikelnummerLbl.Text = "Artikelnummer:";
            this.ArtikelnummerLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PagePreiskalkulation
            // 
            this.PagePreiskalkulation.Controls.Add(this.HGrpKalkulation);
            this.PagePreiskalkulation.Controls.Add(this.HGrpLieferant);
            this.PagePreiskalkulation.MinimumSize = new System.Drawing.Size(50, 50);
            this.PagePreiskalkulation.Name = PageName_PageKalkulationUndLieferant;
            this.PagePreiskalkulation.Size = new System.Drawing.Size(905, 592);
            this.PagePreiskalkulation.Text = "Preiskalkulation und Lieferant";
            this.PagePreiskalkulation.TextDescription = "";
            this.PagePreiskalkulation.TextTitle = "";
            this.PagePreiskalkulation.ToolTipTitle = "Page ToolTip";
            this.PagePreiskalkulation.UniqueName = "580833E7ECF74E71580833E7ECF74E71";
            // 
            // HGrpKalkulation
            // 
            this.HGrpKalkulation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.HGrpKalkulation.HeaderVisibleSecondary = false;
            this.HGrpKalkulation.Location = new System.Drawing.Point(15, 15);
            this.HGrpKalkulation.Name = "HGrpKalkulation";
            // 
            // HGrpKalkulation.Panel
            // 
            this.HGrpKalkulation.Panel.Controls.Add(this.FesterAufschlagInfoLbl);
            this.HGrpKalkulation.Panel.Controls.Add(this.BtnVorhandeneErzeugen);
            this.HGrpKalkulation.Panel.Controls.Add(this.BtnAlleErzeugen);
            this.HGrpKalkulation.Panel.Controls.Add(this.PreisGruppenEdit);
            this.HGrpKalkulation.Panel.Controls.Add(this.BtnPreiseBerechnen);
            this.HGrpKalkulation.Panel.Controls.Add(this.KalkulationInfoLbl);
            this.HGrpKalkulation.Panel.Controls.Add(this.BtnStandardPreisStufenEinlesen);
            this.HGrpKalkulation.Panel.Controls.Add(this.Decimalplaces);
            this.HGrpKalkulation.Panel.Controls.Add(this.DecimalplacesLbl);
            this.HGrpKalkulation.Panel.Controls.Add(this.KalkulationLbl);
            this.HGrpKalkulation.Panel.Controls.Add(this.MWSt1);
            this.HGrpKalkulation.Panel.Controls.Add(this.GroupKalkulation);
            this.HGrpKalkulation.Panel.Controls.Add(this.FesterAufschlagLbl);
            this.HGrpKalkulation.Panel.Controls.Add(this.MWStWert1);
            this.HGrpKalkulation.Panel.Controls.Add(this.MWSt1Lbl);
            this.HGrpKalkulation.Panel.Controls.Add(this.EK1Lbl);
            this.HGrpKalkulation.Panel.Controls.Add(this.Marge);
            this.HGrpKalkulation.Panel.Controls.Add(this.EK1);
            this.HGrpKalkulation.Panel.Padding = new System.Windows.Forms.Padding(15);
            this.HGrpKalkulation.Size = new System.Drawing.Size(873, 323);
            this.HGrpKalkulation.TabIndex = 0;
            this.HGrpKalkulation.ValuesPrimary.Heading = "Kalkulation";
            this.HGrpKalkulation.ValuesPrimary.Image = null;
            // 
            // FesterAufschlagInfoLbl
            // 
            this.FesterAufschlagInfoLbl.BackColor = System.Drawing.Color.Transparent;
            this.FesterAufschlagInfoLbl.Location = new System.Drawing.Point(286, 65);
            this.FesterAufschlagInfoLbl.Name = "FesterAufschlagInfoLbl";
            this.FesterAufschlagInfoLbl.Size = new System.Drawing.Size(293, 19);
            this.FesterAufschlagInfoLbl.TabIndex = 7;
            this.FesterAufschlagInfoLbl.Text = "fester Aufschlag Info";
            this.FesterAufschlagInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnVorhandeneErzeugen
            // 
            this.BtnVorhandeneErzeugen.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Standalone;
            this.BtnVorhandeneErzeugen.Location = new System.Drawing.Point(640, 155);
            this.BtnVorhandeneErzeugen.Name = "BtnVorhandeneErzeugen";
            this.BtnVorhandeneErzeugen.Size = new System.Drawing.Size(203, 28);
            this.BtnVorhandeneErzeugen.TabIndex = 6;
            this.BtnVorhandeneErzeugen.TabStop = false;
            this.BtnVorhandeneErzeugen.Values.Text = "Vorhandene Preise neu berechnen";
            // 
            // BtnAlleErzeugen
            // 
            this.BtnAlleErzeugen.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Standalone;
            this.BtnAlleErzeugen.Location = new System.Drawing.Point(640, 121);
            this.BtnAlleErzeugen.Name = "BtnAlleErzeugen";
            this.BtnAlleErzeugen.Size = new System.Drawing.Size(203, 28);
            this.BtnAlleErzeugen.TabIndex = 5;
            this.BtnAlleErzeugen.TabStop = false;
            this.BtnAlleErzeugen.Values.Text = "Alle Preise berechnen bzw. erzeugen";
            // 
            // PreisGruppenEdit
            // 
            this.PreisGruppenEdit.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Standalone;
            this.PreisGruppenEdit.Location = new System.Drawing.Point(818, 226);
            this.PreisGruppenEdit.Name = "PreisGruppenEdit";
            this.PreisGruppenEdit.Size = new System.Drawing.Size(25, 28);
            this.PreisGruppenEdit.TabIndex = 0;
            this.PreisGruppenEdit.TabStop = false;
            this.PreisGruppenEdit.Values.Text = ". . .";
            // 
            // BtnPreiseBerechnen
            // 
            this.BtnPreiseBerechnen.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Standalone;
            this.BtnPreiseBerechnen.Location = new System.Drawing.Point(640, 47);
            this.BtnPreiseBerechnen.Name = "BtnPreiseBerechnen";
            this.BtnPreiseBerechnen.Size = new System.Drawing.Size(203, 28);
            this.BtnPreiseBerechnen.TabIndex = 0;
            this.BtnPreiseBerechnen.TabStop = false;
        }

        #endregion
    }
}
#pragma warning restore 1591
