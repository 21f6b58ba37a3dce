/*
 * Sets up the first-start setup wizard window in its constructor. After the designer layout is
 * built, it colors the info panels and read-only rich text boxes and fills them with German RTF
 * texts, composed piece by piece in one shared StringBuilder. It prefills the import path fields
 * with older data and ini files found at fixed or per-version locations. Several finished RTF
 * documents are only stored in string fields, for use outside the constructor. The navigator is
 * then handed to WizController, the back and forward buttons are styled, the welcome page is
 * selected and the event handlers are wired, in that order.
 */
#region Usings .............................................................
using System;
using System.IO;
using System.ComponentModel.Design;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.XPath;

using IxvoTia.Wo5.GUITools;
using RTFCreator = IxvoTia.Wo5.GUITools.IDH;
using IxvoTia.Wo5.Constants;

using IxvoTia.OfficeKit.Helpers;

using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;

using IxvoTia.OfficeKit.GUIBase.BaseForms;

using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;

using IxvoTia.OfficeKit.LifetimeServices;


using ADOX;

#endregion Usings

namespace IxvoTia.WinOfficePro5.DataBase
{
    public partial class FirstStart : KitWindow, IModalUIPlugin, IKitLifetimeHandling
	{
        #region Constants ..........................................................
        //
        private string RtfTestVersionText = String.Empty;
        /// <summary>
        /// Together with RtfTestVersionText above, these hold complete RTF documents. They stay
        /// empty until the constructor composes them, and the constructor only stores them here
        /// without giving any of them to a control.
        /// </summary>
        private string RtfInfo_OnlyTestVersion = String.Empty;
        private string RtfInfo_ClientInstallRequiresLicenseSharing = String.Empty;
        private string RtfNoDatenuebernahmeInfo_AlreadyDone = String.Empty;
        private string RtfNoDatenuebernahmeInfo_WrongVersion = String.Empty;
        //
        private System.Drawing.Color cSectionColor = System.Drawing.Color.FromArgb (237, 237, 237);
        /// <summary>
        /// The active and inactive text colors show which deployment option is current. The
        /// constructor starts with EinzelplatzInfo in the active color and the server and client
        /// descriptions in gray.
        /// </summary>
        private System.Drawing.Color cActiveForeColor = System.Drawing.Color.Black;
        private System.Drawing.Color cInActiveForeColor = System.Drawing.Color.DimGray;
        /// <summary>
        /// Starts without a value, and nothing in the constructor assigns it.
        /// </summary>
        private System.Nullable<int> LicenseDetails = null;
        #endregion Constants

        #region Constructors & Destructors .........................................
        //
        public FirstStart()
		{
			// SuspendLayout pairs with the ResumeLayout call below, so creating all designer
			// controls and changing the scale settings do not each trigger their own layout pass.
			this.SuspendLayout();

			InitializeComponent();
			
			// Declares that the layout was designed at 96 DPI. In Dpi mode, WinForms scales the
			// controls by the screen DPI divided by this value; on a 144 DPI display that is 144 /
			// 96 = 1.5.
			this.AutoScaleDimensions = new System.Drawing.SizeF (96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			// Passing false resumes layout without forcing an immediate pass; the pending layout
			// runs at the next layout event instead.
			this.ResumeLayout (false);

			// These rich text boxes only display prepared texts. Removing them from the Tab order
			// lets keyboard focus move directly between the real input controls.
			RtfWelcomeInfo.TabStop = false;
			RtfVerzeichnis.TabStop = false;
			RtfDatendateiInfo.TabStop = false;
			Rtf60TageVersion.TabStop = false;
			RtfNoDatenuebernahmeInfo.TabStop = false;
			RtfDatenuebernahmeInfo.TabStop = false;
			RtfDatenuebernahmeInfo5.TabStop = false;
			RtfStartInfo.TabStop = false;
			RtfDatenuebernahmeIniInfo.TabStop = false;

            // This handler is attached before the welcome page is selected further down, so that
            // first selection change already passes through it.
            OkNavigatorContent.Deselecting += new System.EventHandler <KryptonPageCancelEventArgs> (OkNavigatorContent_Deselecting);

            // The panels and the data-file info box all use the shared light gray section color,
            // so the RTF boxes styled below blend into them.
            PanelDatenOrdner.BackColor = this.cSectionColor;
            PanelDatendatei.BackColor = this.cSectionColor;
            EinzelplatzInfo.BackColor = this.cSectionColor;
            ServerInfo.BackColor = this.cSectionColor;
            ArbeitsplatzInfo.BackColor = this.cSectionColor;
            RtfDatendateiInfo.BackColor = this.cSectionColor;

            // Each RTF box gets the section color both as its background and as its border color,
            // so its border is invisible against the fill. BottomLeft, BottomRight, Top and Left
            // together name every side of the box. The same three settings repeat for each box
            // below.
            RtfWelcomeInfo.StateCommon.Back.Color1 = this.cSectionColor;
            RtfWelcomeInfo.StateCommon.Border.Color1 = this.cSectionColor;
            RtfWelcomeInfo.StateCommon.Border.DrawBorders = ((PaletteDrawBorders.BottomLeft | PaletteDrawBorders.BottomRight) 
                                                                                  | PaletteDrawBorders.Top) 
                                                                                 | PaletteDrawBorders.Left;

            RtfVerzeichnis.StateCommon.Back.Color1 = this.cSectionColor;
            RtfVerzeichnis.StateCommon.Border.Color1 = this.cSectionColor;
            RtfVerzeichnis.StateCommon.Border.DrawBorders = ((PaletteDrawBorders.BottomLeft | PaletteDrawBorders.BottomRight) 
                                                                                  | PaletteDrawBorders.Top) 
                                                                                 | PaletteDrawBorders.Left;

            RtfDatendateiInfo.StateCommon.Back.Color1 = this.cSectionColor;
            RtfDatendateiInfo.StateCommon.Border.Color1 = this.cSectionColor;
            RtfDatendateiInfo.StateCommon.Border.DrawBorders = ((PaletteDrawBorders.BottomLeft | PaletteDrawBorders.BottomRight) 
                                                                                     | PaletteDrawBorders.Top) 
                                                                                    | PaletteDrawBorders.Left;

            Rtf60TageVersion.StateCommon.Back.Color1 = this.cSectionColor;
            Rtf60TageVersion.StateCommon.Border.Color1 = this.cSectionColor;
            Rtf60TageVersion.StateCommon.Border.DrawBorders = ((PaletteDrawBorders.BottomLeft | PaletteDrawBorders.BottomRight) 
                                                                                    | PaletteDrawBorders.Top) 
                                                                                   | PaletteDrawBorders.Left;

            // okRichTextBox1 gets the same styling even though this constructor gives it no text.
            okRichTextBox1.StateCommon.Back.Color1 = this.cSectionColor;
            okRichTextBox1.StateCommon.Border.Color1 = this.cSectionColor;
            okRichTextBox1.StateCommon.Border.DrawBorders = ((PaletteDrawBorders.BottomLeft | PaletteDrawBorders.BottomRight) 
                                                                                  | PaletteDrawBorders.Top) 
                                                                                 | PaletteDrawBorders.Left;

            RtfNoDatenuebernahmeInfo.StateCommon.Back.Color1 = this.cSectionColor;
            RtfNoDatenuebernahmeInfo.StateCommon.Border.Color1 = this.cSectionColor;
            RtfNoDatenuebernahmeInfo.StateCommon.Border.DrawBorders = ((PaletteDrawBorders.BottomLeft | PaletteDrawBorders.BottomRight) 
                                                                                            | PaletteDrawBorders.Top) 
                                                                                           | PaletteDrawBorders.Left;

            RtfDatenuebernahmeInfo.StateCommon.Back.Color1 = this.cSectionColor;
            RtfDatenuebernahmeInfo.StateCommon.Border.Color1 = this.cSectionColor;
            RtfDatenuebernahmeInfo.StateCommon.Border.DrawBorders = ((PaletteDrawBorders.BottomLeft | PaletteDrawBorders.BottomRight) 
                                                                                           | PaletteDrawBorders.Top) 
                                                                                          | PaletteDrawBorders.Left;

            RtfDatenuebernahmeInfo5.StateCommon.Back.Color1 = this.cSectionColor;
            RtfDatenuebernahmeInfo5.StateCommon.Border.Color1 = this.cSectionColor;
            RtfDatenuebernahmeInfo5.StateCommon.Border.DrawBorders = ((PaletteDrawBorders.BottomLeft | PaletteDrawBorders.BottomRight) 
                                                                                            | PaletteDrawBorders.Top) 
                                                                                           | PaletteDrawBorders.Left;

            RtfDatenuebernahmeIniInfo.StateCommon.Back.Color1 = this.cSectionColor;
            RtfDatenuebernahmeIniInfo.StateCommon.Border.Color1 = this.cSectionColor;
            RtfDatenuebernahmeIniInfo.StateCommon.Border.DrawBorders = ((PaletteDrawBorders.BottomLeft | PaletteDrawBorders.BottomRight) 
                                                                                              | PaletteDrawBorders.Top) 
                                                                                             | PaletteDrawBorders.Left;

            RtfStartInfo.StateCommon.Back.Color1 = this.cSectionColor;
            RtfStartInfo.StateCommon.Border.Color1 = this.cSectionColor;
            RtfStartInfo.StateCommon.Border.DrawBorders = ((PaletteDrawBorders.BottomLeft | PaletteDrawBorders.BottomRight) 
                                                                                 | PaletteDrawBorders.Top) 
                                                                                | PaletteDrawBorders.Left;

            // Seite Willkommen
            GrpWelcomeContent.Text = "Herzlich Willkommen zu WinOffice pro 5.3";

            // One StringBuilder is reused for every RTF document. Each later block first sets
            // Length to 0 to discard the previous document; without that reset, the next StartDoc
            // would append to the old text. On this freshly created builder, the reset below has
            // no effect.
            StringBuilder RichText = new StringBuilder();
            RichText.Length = 0;
            // StartDoc takes the font name of the box the document is meant for, so the RTF text
            // names the same font as the control. EndDoc closes the document before ToString is
            // read.
            RTFCreator.StartDoc (RichText, _Size.Rtf_Small, RtfWelcomeInfo.Font.Name.ToString());
            RTFCreator.AddParagraph (RichText, "... vielen Dank, daß Sie sich für WinOffice pro 5.3 entschieden haben.", 
                                     EmptyRendering.Default);
            // Paragraph calls without text add blank lines, used here only for vertical spacing.
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, "Mit Hilfe dieses Fensters werden Sie schrittweise durch die", 
                                     EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, "WinOffice pro 5.3 Einrichtung geführt.", EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, "Die folgenden Punkte können Sie auf den Einrichtungsseiten bestimmen:", 
                                     FontStyle.Bold, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            // Each bullet pairs a bold "+ " fragment from AddSingleText with a following paragraph
            // passed EmptyRendering.Continue. Plain paragraphs elsewhere pass
            // EmptyRendering.Default.
            RTFCreator.AddSingleText (RichText, "+ ", FontStyle.Bold, _Color.None);
            RTFCreator.AddParagraph (RichText, "Version (Vollversion, Testversion).", EmptyRendering.Continue);
            RTFCreator.AddSingleText (RichText, "+ ", FontStyle.Bold, _Color.None);
            RTFCreator.AddParagraph (RichText, "Einsatzart (Netzwerkeinrichtung bzw. Einzelplatzeinrichtung).", 
                                     EmptyRendering.Continue);
            RTFCreator.AddSingleText (RichText, "+ ", FontStyle.Bold, _Color.None);
            RTFCreator.AddParagraph (RichText, "Festlegen des Datenverzeichnisses.", EmptyRendering.Continue);
            RTFCreator.AddSingleText (RichText, "+ ", FontStyle.Bold, _Color.None);
            RTFCreator.AddParagraph (RichText, "Datenübernahmen aus älteren WinOffice pro Versionen.", 
                                     EmptyRendering.Continue);
            RTFCreator.EndDoc (RichText);

            // Assigning Rtf replaces the whole content of the welcome box with the finished
            // document.
            RtfWelcomeInfo.Rtf = RichText.ToString();

            // Seite Einrichtungsart -> Einzelplatz / Server / Client
            InfoDirData.Text = OfficeKitHelpers.GetApplicationDataPath (Wo5Consts.PrgSectionBase + "\\Daten");

            // The single-place option starts as the active choice. Its description uses the active
            // color and the other two descriptions use the gray inactive color. InfoDirData, set
            // just above, starts with the application data path plus the Daten subfolder.
            EinzelplatzInfo.ForeColor = this.cActiveForeColor;
            ServerInfo.ForeColor = this.cInActiveForeColor;
            ArbeitsplatzInfo.ForeColor = this.cInActiveForeColor;

            // The three descriptions explain the deployment options: data and program on this
            // machine only, this machine as the server holding the data, or this machine as a
            // client workstation.
            EinzelplatzInfo.Text = "Benutzen Sie diese Programm - Einsatzart, falls Sie WinOffice pro 5.3 " 
                        + "nur auf diesem Rechner benutzen wollen.";
            ServerInfo.Text = "Benutzen Sie diese Programm - Einsatzart, falls Sie WinOffice pro 5.3 im "
                        + "Netzwerk betreiben wollen und  Ihre Daten auf diesem Rechner liegen sollen.";
            ArbeitsplatzInfo.Text = "Benutzen Sie diese Programm - Einsatzart, falls Sie WinOffice pro 5.3 im "
                        + "Netzwerk betreiben wollen und dieser Rechner ein Arbeitsplatz (Client) Rechner ist.";

            // Seite Datendatei
            PanelDatendatei.Visible = false;
            // The data-folder panel starts visible and in front, and the data-file panel starts
            // hidden. This matches the single-place option, which is active at start.
            PanelDatenOrdner.Visible = true;
            PanelDatenOrdner.BringToFront();

            // Builds the folder hint. The red fragment highlights the word that limits changing
            // the data folder to cases where it is really needed.
            RichText.Length = 0;
            RTFCreator.StartDoc (RichText, _Size.Rtf_Small, RtfVerzeichnis.Font.Name.ToString());
            RTFCreator.AddSingleText (RichText, "Bitte ändern Sie das Verzeichnis, in dem die WinOffice pro 5.3 "
                                                + "Daten gespeichert werden", FontStyle.Regular, _Color.Black);
            RTFCreator.AddSingleText (RichText, "nur,", FontStyle.Regular, _Color.Red);
            RTFCreator.AddParagraph (RichText, "falls unbedingt notwendig.", FontStyle.Regular, _Color.Black, 
                                     EmptyRendering.Default);
            RTFCreator.EndDoc (RichText);

            RtfVerzeichnis.Rtf = RichText.ToString();

            RichText.Length = 0;
            // Builds the data-file hint for a client machine. It names the user database file to
            // pick on the server and says its folder must be shared as a network drive, with both
            // key terms in red.
            RTFCreator.StartDoc (RichText, _Size.Rtf_Small, RtfDatendateiInfo.Font.Name.ToString());
            RTFCreator.AddSingleText (RichText, "Wählen Sie auf Ihrem Server Rechner die Datei", 
                                      FontStyle.Regular, _Color.Black);
            RTFCreator.AddSingleText (RichText, "Wo5_Benutzer.lw", FontStyle.Regular, _Color.Red);
            RTFCreator.AddParagraph (RichText, "aus, damit WinOffice pro 5.3 auf Ihre Daten zugreifen kann.", 
                                     FontStyle.Regular, _Color.Black, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddSingleText (RichText, "Das Verzeichnis, in dem diese Datei liegt muß von Ihnen als", 
                                      FontStyle.Regular, _Color.Black);
            RTFCreator.AddSingleText (RichText, "Netzwerklaufwerk,", FontStyle.Regular, _Color.Red);
            RTFCreator.AddParagraph (RichText, "freigegeben sein.", FontStyle.Regular, _Color.Black, 
                                     EmptyRendering.Default);
            RTFCreator.EndDoc (RichText);

            RtfDatendateiInfo.Rtf = RichText.ToString();

            RichText.Length = 0;
            // Builds the trial-version text in the font of Rtf60TageVersion. The result goes only
            // into RtfTestVersionText and is not shown in the box here.
            RTFCreator.StartDoc (RichText, _Size.Rtf_Small, Rtf60TageVersion.Font.Name.ToString());
            RTFCreator.AddParagraph (RichText, "Sie können die Testversion 60 Tage lange verwenden.", 
                                     FontStyle.Regular, _Color.Black, EmptyRendering.Default);
            RTFCreator.AddSingleText (RichText, "Falls Sie sich später für eine", FontStyle.Regular, _Color.Black);
            RTFCreator.AddSingleText (RichText, "Vollversion", FontStyle.Regular, _Color.Red);
            RTFCreator.AddParagraph (RichText, "entschließen können Sie die", FontStyle.Regular, _Color.Black, 
                                     EmptyRendering.Default);
            RTFCreator.AddSingleText (RichText, "Daten", FontStyle.Regular, _Color.Red);
            RTFCreator.AddParagraph (RichText, "aus der Testversion weiterverwenden.", FontStyle.Regular, 
                                     _Color.Black, EmptyRendering.Default);
            RTFCreator.EndDoc (RichText);

            RtfTestVersionText = RichText.ToString();

            RichText.Length = 0;
            // Builds the same trial text with Info_OnlyTestVersion and a blank line in front. It
            // is stored in its own field, so the prefaced and plain variants exist side by side.
            RTFCreator.StartDoc (RichText, _Size.Rtf_Small, Rtf60TageVersion.Font.Name.ToString());
            RTFCreator.AddParagraph (RichText, Info_OnlyTestVersion, FontStyle.Regular, _Color.None, 
                                     EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, "Sie können die Testversion 60 Tage lange verwenden.", 
                                     FontStyle.Regular, _Color.Black, EmptyRendering.Default);
            RTFCreator.AddSingleText (RichText, "Falls Sie sich später für eine", FontStyle.Regular, _Color.Black);
            RTFCreator.AddSingleText (RichText, "Vollversion", FontStyle.Regular, _Color.Red);
            RTFCreator.AddParagraph (RichText, "entschließen können Sie die", FontStyle.Regular, _Color.Black, 
                                     EmptyRendering.Default);
            RTFCreator.AddSingleText (RichText, "Daten", FontStyle.Regular, _Color.Red);
            RTFCreator.AddParagraph (RichText, "aus der Testversion weiterverwenden.", FontStyle.Regular, 
                                     _Color.Black, EmptyRendering.Default);
            RTFCreator.EndDoc (RichText);

            RtfInfo_OnlyTestVersion = RichText.ToString();

            RichText.Length = 0;
            // Wraps Info_ClientInstallRequiresLicenseSharing in a one-paragraph RTF document,
            // stored without being displayed.
            RTFCreator.StartDoc (RichText, _Size.Rtf_Small, Rtf60TageVersion.Font.Name.ToString());
            RTFCreator.AddParagraph (RichText, Info_ClientInstallRequiresLicenseSharing, FontStyle.Regular, 
                                     _Color.None, EmptyRendering.Default);
            RTFCreator.EndDoc (RichText);

            RtfInfo_ClientInstallRequiresLicenseSharing = RichText.ToString();

            // Reacts to the version 4 import option being checked or unchecked.
            opDatenAusWinOfficePro4.CheckedChanged += new System.EventHandler(opDatenAusWinOfficePro4_CheckedChanged);

            // The field is prefilled only when the old data file exists at this fixed path.
            // Otherwise InfoWo4x keeps the text it received from the designer.
            string wo4path = "C:\\WOPRO\\Wo4dat.lw";

            if (System.IO.File.Exists (wo4path))
            {
                InfoWo4x.Text = wo4path;
            }

            RichText.Length = 0;
            // The import hints use the smaller RTF size, unlike the page texts above, which use
            // Rtf_Small.
            RTFCreator.StartDoc (RichText, _Size.Rtf_Smaller, RtfDatenuebernahmeInfo.Font.Name.ToString());
            RTFCreator.AddSingleText (RichText, "Sie finden die bisherige Datendatei", FontStyle.Regular, 
                                      _Color.None);
            RTFCreator.AddSingleText (RichText, "wo4dat.lw", FontStyle.Regular, _Color.Red);
            RTFCreator.AddParagraph (RichText, "normalerweise in Ihrem", FontStyle.Regular, _Color.None, 
                                     EmptyRendering.Default);
            RTFCreator.AddSingleText (RichText, "WinOffice pro 4 Arbeitsverzeichnis:", FontStyle.Regular, 
                                      _Color.None);
            // In C# this literal is C:\\WOPRO. with two backslashes. RTF treats a backslash as the
            // start of a control word and shows a doubled backslash as one, so the box displays a
            // single backslash.
            RTFCreator.AddParagraph (RichText, "C:\\\\WOPRO.", FontStyle.Regular, _Color.None, 
                                     EmptyRendering.Default);
            RTFCreator.EndDoc (RichText);

            RtfDatenuebernahmeInfo.Rtf = RichText.ToString();

            // Three candidate data files are checked, one per earlier 5.x version. Each path is
            // built as the version's application data path plus Daten and Wo5_Daten.lw.
            string sPath = OfficeKitHelpers.GetApplicationDataPath (Wo5Consts.PrgSectionBase_Version5 + "\\Daten");
            string wofilepath = Path.Combine (sPath, "Wo5_Daten.lw");

            if (System.IO.File.Exists (wofilepath))
            {
                InfoWo5x.Text = wofilepath;
            }
            //
            string sPath_Version51 = OfficeKitHelpers.GetApplicationDataPath (Wo5Consts.PrgSectionBase_Version51 
                                                                              + "\\Daten");
            string wofilepath_Version51 = Path.Combine (sPath_Version51, "Wo5_Daten.lw");

            // The checks run in the order base version, 5.1, 5.2, and every file found overwrites
            // InfoWo5x, so the newest existing one wins. For example, if only the base and 5.2
            // files exist, the field shows the 5.2 path.
            if (System.IO.File.Exists (wofilepath_Version51))
            {
                InfoWo5x.Text = wofilepath_Version51;
            }
            //
            string sPath_Version52 = OfficeKitHelpers.GetApplicationDataPath (Wo5Consts.PrgSectionBase_Version52 
                                                                              + "\\Daten");
            string wofilepath_Version52 = Path.Combine (sPath_Version52, "Wo5_Daten.lw");

            if (System.IO.File.Exists (wofilepath_Version52))
            {
                InfoWo5x.Text = wofilepath_Version52;
            }

            RichText.Length = 0;
            // Builds a short hint asking the user to pick the earlier Wo5_Daten.lw file, with the
            // file name in red.
            RTFCreator.StartDoc (RichText, _Size.Rtf_Smaller, RtfDatenuebernahmeInfo5.Font.Name.ToString());
            RTFCreator.AddSingleText (RichText, "Wählen Sie Ihre bisherige Datendatei", FontStyle.Regular, 
                                      _Color.None);
            RTFCreator.AddSingleText (RichText, "Wo5_Daten.lw aus.", FontStyle.Regular, _Color.Red);
            RTFCreator.EndDoc (RichText);

            RtfDatenuebernahmeInfo5.Rtf = RichText.ToString();

            // Same prefill rule as the data file above: InfoWo4xIni is set only if the old ini
            // file exists at this fixed path.
            string wo4inipath = "C:\\WINDOWS\\Wo4.ini";

            if (System.IO.File.Exists (wo4inipath))
            {
                InfoWo4xIni.Text = wo4inipath;
            }

            // Builds the ini hint. Besides the usual location, it lists example defaults that are
            // applied when no ini file is given: country code, currency and continuous numbering.
            RichText.Length = 0;
            RTFCreator.StartDoc (RichText, _Size.Rtf_Smaller, RtfDatenuebernahmeIniInfo.Font.Name.ToString());
            RTFCreator.AddSingleText (RichText, "Sie finden die Inidatei", FontStyle.Regular, _Color.None);
            RTFCreator.AddSingleText (RichText, "wo4.ini", FontStyle.Regular, _Color.Red);
            RTFCreator.AddParagraph (RichText, "normalerweise in Ihrem", FontStyle.Regular, _Color.None, 
                                     EmptyRendering.Default);
            RTFCreator.AddSingleText (RichText, "Windows Verzeichnis:", FontStyle.Regular, _Color.None);
            // The backslash is doubled for the same RTF reason as in the data-file hint above.
            RTFCreator.AddParagraph (RichText, "C:\\\\WINDOWS.", FontStyle.Regular, _Color.None, 
                                     EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, "Ohne Inidatei werden Standardwerte gesetzt (z.B.):", 
                                     FontStyle.Regular, EmptyRendering.Default);
            RTFCreator.AddSingleText (RichText, "-> ", FontStyle.Bold, _Color.None);
            RTFCreator.AddParagraph (RichText, "Länderkürzel: DE", EmptyRendering.Continue);
            RTFCreator.AddSingleText (RichText, "-> ", FontStyle.Bold, _Color.None);
            RTFCreator.AddParagraph (RichText, "Währung: EURO", EmptyRendering.Continue);
            RTFCreator.AddSingleText (RichText, "-> ", FontStyle.Bold, _Color.None);
            RTFCreator.AddParagraph (RichText, "Vorgangsnummernvergabe: fortlaufend", EmptyRendering.Continue);
            RTFCreator.EndDoc (RichText);

            RtfDatenuebernahmeIniInfo.Rtf = RichText.ToString();

            RichText.Length = 0;
            // Builds the text explaining that data can only be imported in single-place or server
            // mode, and that a server installation must come first for network use. It is stored
            // in RtfNoDatenuebernahmeInfo_WrongVersion and not shown here.
            RTFCreator.StartDoc (RichText, _Size.Rtf_Small, RtfNoDatenuebernahmeInfo.Font.Name.ToString());
            RTFCreator.AddParagraph (RichText, "Eine Datenübernahme von alten WinOffice pro "
                                               + "Daten kann nur mit der Einsatzart:", 
                                     FontStyle.Regular, _Color.None, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddSingleText (RichText, "+ ", FontStyle.Bold, _Color.None);
            RTFCreator.AddParagraph (RichText, "Einzelplatz oder.", EmptyRendering.Continue);
            RTFCreator.AddSingleText (RichText, "+ ", FontStyle.Bold, _Color.None);
            RTFCreator.AddParagraph (RichText, "Server durchgeführt werden.", EmptyRendering.Continue);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddSingleText (RichText, "Falls Sie WinOffice pro 5.3 im", FontStyle.Regular, _Color.None);
            RTFCreator.AddSingleText (RichText, "Netzwerk", FontStyle.Regular, _Color.Red);
            RTFCreator.AddSingleText (RichText, "installieren wollen führen Sie bitte zuerst", 
                                      FontStyle.Regular, _Color.None);
            RTFCreator.AddSingleText (RichText, "die", FontStyle.Regular, _Color.None);
            RTFCreator.AddSingleText (RichText, "Serverinstallation", FontStyle.Regular, _Color.Red);
            RTFCreator.AddParagraph (RichText, "durch.", FontStyle.Regular, _Color.None, EmptyRendering.Default);
            RTFCreator.EndDoc (RichText);

            RtfNoDatenuebernahmeInfo_WrongVersion = RichText.ToString();

            RichText.Length = 0;
            // Builds the text explaining that old data cannot be imported because the selected
            // data file is already a current-version data file. It is stored in
            // RtfNoDatenuebernahmeInfo_AlreadyDone and not shown here.
            RTFCreator.StartDoc (RichText, _Size.Rtf_Small, RtfNoDatenuebernahmeInfo.Font.Name.ToString());
            RTFCreator.AddParagraph (RichText, "Es wurde bereits eine WinOffice pro 5.3 "
                                               + "Datendatei angelegt.", FontStyle.Regular, 
                                     _Color.None, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, "Sie haben diese Datei als Datendatei "
                                               + "ausgewählt.", FontStyle.Regular, 
                                     _Color.None, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, "Die alten WinOffice pro Daten können daher "
                                               + "nicht importiert werden.", FontStyle.Regular, 
                                     _Color.None, EmptyRendering.Default);
            RTFCreator.EndDoc (RichText);

            RtfNoDatenuebernahmeInfo_AlreadyDone = RichText.ToString();

            // Seite Start
            RichText.Length = 0;
            // Builds the closing page text: a bold note that the settings are complete, a block
            // with two help links between dashed rules, and a bold warning that the setup may take
            // a few minutes.
            RTFCreator.StartDoc (RichText, _Size.Rtf_Small, RtfStartInfo.Font.Name.ToString());
            RTFCreator.AddParagraph (RichText, "Die Einstellungen für den Startvorgang sind jetzt vollständig.", 
                                     FontStyle.Bold, _Color.None, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, "Sollten während des arbeitens mit WinOffice pro 5.3", 
                                     FontStyle.Regular, _Color.None, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, "technische Fragen auftreten finden Sie unter:", 
                                     FontStyle.Regular, _Color.None, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, "---------------------------------------------------------------------------------", 
                                     EmptyRendering.Default);
            RTFCreator.AddSingleText (RichText, "+", FontStyle.Bold, _Color.None);
            RTFCreator.AddSingleText (RichText, "Faq:", FontStyle.Regular, _Color.None);
            // The label before the first link gets two tabs and the longer label before the second
            // gets one, so the two link texts line up.
            RTFCreator.Tab (RichText, 2);
            RTFCreator.AddParagraph (RichText, "www.office-help.example/faq", FontStyle.Underline, 
                                     _Color.Red, EmptyRendering.Default);
            RTFCreator.AddSingleText (RichText, "+", FontStyle.Bold, _Color.None);
            RTFCreator.AddSingleText (RichText, "Forum:", FontStyle.Regular, _Color.None);
            RTFCreator.Tab (RichText, 1);
            RTFCreator.AddParagraph (RichText, "www.office-help.example/forum", FontStyle.Underline, 
                                     _Color.Red, EmptyRendering.Default);

            RTFCreator.AddParagraph (RichText, "---------------------------------------------------------------------------------", 
                                     EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, "zahlreiche aktuelle Hilfestellungen.", FontStyle.Regular, 
                                     _Color.None, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, EmptyRendering.Default);
            RTFCreator.AddParagraph (RichText, "Die folgende Einrichtung kann einige Minuten benötigen.", 
                                     FontStyle.Bold, _Color.None, EmptyRendering.Default);
            RTFCreator.EndDoc (RichText);

            RtfStartInfo.Rtf = RichText.ToString();

            // Sets the window caption, which is separate from the welcome group title set earlier.
            this.Text = "WinOffice pro 5.3 - erster Start";

            // controller anlegen und
            // rückwärts und weiter Tasten korrekt belegen
            WizController.Init (OKWizardController.Mode.Wizard, OkNavigatorContent);
            //
            // backward user
            Font BackwardUserFont = new Font (FontFamily.GenericSansSerif, 10, FontStyle.Regular);
            // Styles the back button: a solid fill and no border in every state and override, all
            // using the same regular font. In the disabled state, the text color equals the
            // Gainsboro background, so the label is invisible whenever the button is disabled.
            WizController.ButtonBack.StateNormal.Back.Color1 = System.Drawing.Color.Gainsboro;
            WizController.ButtonBack.StateNormal.Back.ColorStyle = PaletteColorStyle.Solid;
            WizController.ButtonBack.StateNormal.Border.Draw = InheritBool.False;
            WizController.ButtonBack.StateNormal.Content.ShortText.Font = BackwardUserFont;
            WizController.ButtonBack.StateDisabled.Back.Color1 = System.Drawing.Color.Gainsboro;
            WizController.ButtonBack.StateDisabled.Back.ColorStyle = PaletteColorStyle.Solid;
            WizController.ButtonBack.StateDisabled.Content.ShortText.Color1 = System.Drawing.Color.Gainsboro;
            WizController.ButtonBack.StateDisabled.Border.Draw = InheritBool.False;
            WizController.ButtonBack.StateDisabled.Content.ShortText.Font = BackwardUserFont;
            // The pressed, tracking and default fills use the same 237, 237, 237 gray as
            // cSectionColor, written out again as a literal here.
            WizController.ButtonBack.StatePressed.Back.Color1 = System.Drawing.Color.FromArgb (237, 237, 237);
            WizController.ButtonBack.StatePressed.Back.ColorStyle = PaletteColorStyle.Solid;
            WizController.ButtonBack.StatePressed.Border.Draw = InheritBool.False;
            WizController.ButtonBack.StatePressed.Content.ShortText.Font = BackwardUserFont;
            WizController.ButtonBack.StateTracking.Content.ShortText.Color1 = System.Drawing.Color.Blue;
            WizController.ButtonBack.StateTracking.Back.Color1 = System.Drawing.Color.FromArgb (237, 237, 237);
            WizController.ButtonBack.StateTracking.Back.ColorStyle = PaletteColorStyle.Solid;
            WizController.ButtonBack.StateTracking.Border.Draw = InheritBool.False;
            WizController.ButtonBack.StateTracking.Content.ShortText.Font = BackwardUserFont;
            WizController.ButtonBack.OverrideFocus.Back.Color1 = System.Drawing.Color.Gainsboro;
            WizController.ButtonBack.OverrideFocus.Back.ColorStyle = PaletteColorStyle.Solid;
            WizController.ButtonBack.OverrideFocus.Border.Draw = InheritBool.False;
            WizController.ButtonBack.OverrideFocus.Content.ShortText.Font = BackwardUserFont;
            WizController.ButtonBack.OverrideDefault.Back.Color1 = System.Drawing.Color.FromArgb (237, 237, 237);
            WizController.ButtonBack.OverrideDefault.Back.ColorStyle = PaletteColorStyle.Solid;
            WizController.ButtonBack.OverrideDefault.Border.Draw = InheritBool.False;
            WizController.ButtonBack.OverrideDefault.Content.ShortText.Font = BackwardUserFont;

            // Styles the forward button with a bold font and no borders: RoyalBlue when normal,
            // LightSteelBlue when pressed and CornflowerBlue while the mouse tracks over it. When
            // focused, its text switches to white. That override sets Border.Draw to true but
            // keeps DrawBorders at None.
            Font ForwardUserFont = new Font (FontFamily.GenericSansSerif, 10, FontStyle.Bold);
            WizController.ButtonForward.StateNormal.Back.Color1 = System.Drawing.Color.RoyalBlue;
            WizController.ButtonForward.StateNormal.Content.ShortText.Color1 = System.Drawing.Color.Black;
            WizController.ButtonForward.StateNormal.Back.ColorStyle = PaletteColorStyle.Solid;
            WizController.ButtonForward.StateNormal.Border.Draw = InheritBool.False;
            WizController.ButtonForward.StateNormal.Border.DrawBorders = PaletteDrawBorders.None;
            WizController.ButtonForward.StateNormal.Content.ShortText.Font = ForwardUserFont;
            WizController.ButtonForward.StatePressed.Back.Color1 = System.Drawing.Color.LightSteelBlue;
            WizController.ButtonForward.StatePressed.Content.ShortText.Color1 = System.Drawing.Color.Black;
            WizController.ButtonForward.StatePressed.Back.ColorStyle = PaletteColorStyle.Solid;
            WizController.ButtonForward.StatePressed.Border.Draw = InheritBool.False;
            WizController.ButtonForward.StatePressed.Border.DrawBorders = PaletteDrawBorders.None;
            WizController.ButtonForward.StatePressed.Content.ShortText.Font = ForwardUserFont;
            WizController.ButtonForward.StateTracking.Content.ShortText.Color1 = System.Drawing.Color.Black;
            WizController.ButtonForward.StateTracking.Back.Color1 = System.Drawing.Color.CornflowerBlue;
            WizController.ButtonForward.StateTracking.Back.ColorStyle = PaletteColorStyle.Solid;
            WizController.ButtonForward.StateTracking.Border.Draw = InheritBool.False;
            WizController.ButtonForward.StateTracking.Border.DrawBorders = PaletteDrawBorders.None;
            WizController.ButtonForward.StateTracking.Content.ShortText.Font = ForwardUserFont;
            WizController.ButtonForward.OverrideFocus.Back.Color1 = System.Drawing.Color.RoyalBlue;
            WizController.ButtonForward.OverrideFocus.Content.ShortText.Color1 = System.Drawing.Color.White;
            WizController.ButtonForward.OverrideFocus.Back.ColorStyle = PaletteColorStyle.Solid;
            WizController.ButtonForward.OverrideFocus.Border.Draw = InheritBool.True;
            WizController.ButtonForward.OverrideFocus.Border.DrawBorders = PaletteDrawBorders.None;
            WizController.ButtonForward.OverrideFocus.Content.ShortText.Font = ForwardUserFont;
            WizController.ButtonForward.OverrideDefault.Back.Color1 = System.Drawing.Color.RoyalBlue;
            WizController.ButtonForward.OverrideDefault.Content.ShortText.Color1 = System.Drawing.Color.Black;
            WizController.ButtonForward.OverrideDefault.Back.ColorStyle = PaletteColorStyle.Solid;
            WizController.ButtonForward.OverrideDefault.Border.Draw = InheritBool.False;
            WizController.ButtonForward.OverrideDefault.Border.DrawBorders = PaletteDrawBorders.None;
            WizController.ButtonForward.OverrideDefault.Content.ShortText.Font = ForwardUserFont;

            // Wizard initialisiert -> jetzt kann mit der 
            // Konfiguration des Wizards begonnen werden
            OkNavigatorContent.SelectedPage = PageWillkommen;

            // Reacts when the no-import option changes its checked state.
            KeineDatenuebernahme.CheckedChanged += new System.EventHandler(KeineDatenuebernahme_CheckedChanged);

            // generic events
            WizController.OKClick += new System.EventHandler(WizController_OKClick);
            // OK and Cancel arrive as events from the controller rather than from buttons on the
            // form.
            WizController.CancelClick += new System.EventHandler(WizController_CancelClick);

            // Selecting is attached only after the welcome page has been selected above, so that
            // initial selection does not reach this handler.
            OkNavigatorContent.Selecting += new EventHandler<KryptonPageCancelEventArgs>(OkNavigatorContent_Selecting);
            //
            OptionEinzelplatz.Click += new System.EventHandler(this.Option_Click);
            OptionServer.Click += new System.EventHandler(this.Option_Click);
            OptionClient.Click += new System.EventHandler(this.Option_Click);

            SearchDbBenutzer.Click += new System.EventHandler(this.SearchDbBenutzer_Click);
            ChooseDbDatenDir.Click += new System.EventHandler(this.ChooseDbDatenDir_Click);
            // Both folder buttons share one handler. Only the network button carries
            // NetworkSelectTag, so its Tag is the one difference the handler can read from the
            // sender.
            ChooseDbDatenDirNet.Click += new System.EventHandler(this.ChooseDbDatenDir_Click);
            ChooseDbDatenDirNet.Tag = NetworkSelectTag;
            // Each import path field has its own search button and handler: version 4 data,
            // version 4 ini and 5.x data.
            SearchWo4x.Click += new System.EventHandler(this.SearchWo4x_Click);
            SearchWo4xIni.Click += new System.EventHandler(this.SearchWo4xIni_Click);
            SearchWo5x.Click += new System.EventHandler(this.SearchWo5x_Click);

            // A delete button sits next to each of the three import path fields, each with its own
            // handler.
            this.BtnDeleteWo4Path.Click += new EventHandler(BtnDeleteWo4Path_Click);
            this.BtnDeleteWo4IniPath.Click += new EventHandler(BtnDeleteWo4IniPath_Click);
            this.BtnDeleteWo5Path.Click += new EventHandler(BtnDeleteWo5Path_Click);

            // zum Abschluss noch zum Forward-Button springen
            if (WizController.ButtonForward.CanFocus)
            {
                // Focus is requested only when CanFocus is true. While the window is not yet
                // shown, the button cannot take focus, and Focus would just return false.
                WizController.ButtonForward.Focus();
            }

            // alle Merkmale sind initialisiert
            BasePath = OfficeKitHelpers.GetInstallationBasePath();
		}
        #endregion Constructors & Destructors
    }
}
