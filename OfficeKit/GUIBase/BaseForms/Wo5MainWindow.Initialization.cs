/*
 * Sets up a plugin main window and lays out its button bar. Layout constants start at 96 DPI
 * values and are scaled once for each new DPI before base scaling runs. Initialize applies base
 * setup, then styling (CustomSettings), then layout (CustomLayout). It then checks for a license
 * file, wires command Execute events to overridable handlers, and calls navigation setup,
 * ConfigIdF handling and ConfigIdP handling, in that order. ConfigIdP picks which of the four
 * registered init events to raise. Helpers open modal plugins through the local loader and stack
 * button-bar controls vertically while appending matching entries to the Aktionen menu.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Drawing;

using IxvoTia.Wo5.GUIBase.Properties;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Framework.Shared.GUIBase.Wo5.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
    public partial class Wo5MainWindow : Wo5BasisWindow
    {
        #region Felder

        // Zoom Konstanten der WO5-Forms
        private Size _OptimizedResolution = new Size(1024, 768);
        /// <summary>
        /// Sizes below are in pixels at the DPI stored in ConstsAtDpi; AdjustConstsToDpi rescales
        /// the numeric ones when the DPI changes.
        /// </summary>
        private bool _ContentAreaFixedSize = true;
        private bool _ContentAreaBorders = true;
        private int _ButtonBarWidth = 110;
        private int _ChildHeight = 28;
        private int _ChildDist = 5;
        private int _ChildNullDist = 10;
        private int _MenuStripHeight = 24;
        private int _StatusBarHeight = 24;
        /// <summary>
        /// Holds the text and print-owner values used elsewhere in the window; these are not DPI
        /// scaled.
        /// </summary>
        private string _TabPagesMainMenuText = "TabPages";
        private int _GridColumnHeadersHeight = 22;
        private string _PrintOwner = string.Empty;

        /// <summary>
        /// Records the DPI the constants currently match, starting at 96x96, the base of the
        /// literal values above; AdjustConstsToDpi compares against it to avoid scaling twice.
        /// </summary>
        private SizeF ConstsAtDpi = new SizeF(96, 96);

        #endregion

        /// <summary>
        /// After the designer builds the controls, hides several commands and separators;
        /// Initialize later decides separately whether Sep5 and the license command are shown.
        /// </summary>
        public Wo5MainWindow()
        {
            InitializeComponent();
            CmdImportWo4x.Visible = false;
            CmdNewMandant.Visible = false;
            CmdBenutzerverwaltung.Visible = false;
            Sep4.Visible = false;
            Sep1.Visible = false;
            CmdOpenMandant.Visible = false;
            Sep2.Visible = false;
            BtnSpecEigDatInfo.Visible = false;
        }

        /// <summary>
        /// Returns false and changes nothing when the constants already match
        /// CurrentAutoScaleDimensions. Otherwise it multiplies each constant by AutoScaleFactor and
        /// rounds the result. Widths and horizontal padding use the width factor; heights, gaps and
        /// vertical padding use the height factor. At factor 1.25, _ButtonBarWidth 110 becomes
        /// 137.5, which Math.Round takes to 138, and _ChildHeight 28 becomes 35.
        /// </summary>
        private bool AdjustConstsToDpi()
        {
            if (ConstsAtDpi.Equals(CurrentAutoScaleDimensions))
            {
                return (false);
            }
            _OptimizedResolution.Width = (int)(Math.Round(_OptimizedResolution.Width * AutoScaleFactor.Width));
            _OptimizedResolution.Height = (int)(Math.Round(_OptimizedResolution.Height * AutoScaleFactor.Height));

            _ButtonBarWidth = (int)(Math.Round(_ButtonBarWidth * AutoScaleFactor.Width));
            _ChildHeight = (int)(Math.Round(_ChildHeight * AutoScaleFactor.Height));
            _ChildDist = (int)(Math.Round(_ChildDist * AutoScaleFactor.Height));
            _ChildNullDist = (int)(Math.Round(_ChildNullDist * AutoScaleFactor.Height));
            _PaddingButtonBar.Top = (int)(Math.Round(_PaddingButtonBar.Top * AutoScaleFactor.Height));
            _PaddingButtonBar.Bottom = (int)(Math.Round(_PaddingButtonBar.Bottom * AutoScaleFactor.Height));
            _PaddingButtonBar.Left = (int)(Math.Round(_PaddingButtonBar.Left * AutoScaleFactor.Width));
            _PaddingButtonBar.Right = (int)(Math.Round(_PaddingButtonBar.Right * AutoScaleFactor.Width));
            _GridColumnHeadersHeight = (int)(Math.Round(_GridColumnHeadersHeight * AutoScaleFactor.Height));
            _MenuStripHeight = (int)(Math.Round(_MenuStripHeight * AutoScaleFactor.Height));
            _StatusBarHeight = (int)(Math.Round(_StatusBarHeight * AutoScaleFactor.Height));
            // Storing the new dimensions makes a repeat call at the same DPI return false, so the
            // constants are never multiplied by the same factor twice.
            ConstsAtDpi = CurrentAutoScaleDimensions;
            return (true);
        }

        /// <summary>
        /// Base control scaling runs only when AdjustConstsToDpi reports a DPI change, which keeps
        /// the controls and the layout constants scaled by the same factor.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            if (AdjustConstsToDpi())
            {
                base.ScaleControl(factor, specified);
            }
        }
        #region Initialisierung/Layout

        /// <summary>
        /// Base initialization runs first, so styling and layout can use its state. Event wiring
        /// comes before navigation setup and the ConfigId handlers, which may rely on the commands
        /// being hooked.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.CustomSettings();
            this.CustomLayout();

            // The license file in the installation base path enables the license-change command
            // and shows Sep5. The command is visible only if the user also holds the
            // LicenseManager right in the System scope.
            string lFilePath = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "License.Kit");
            bool lFazitFileExists = File.Exists(lFilePath);
            cmdFirstStartLicenseChange.Enabled = lFazitFileExists;
            cmdFirstStartLicenseChange.Visible = lFazitFileExists && UserAccessRights.HasUserRight(
                UserAccessRights.StandardScopes.System, UserAccessRights.Right.LicenseManager);
            Sep5.Visible = lFazitFileExists;

            // Eigene Events zuordnen
            CmdBenutzerverwaltung.Execute += new EventHandler(CmdBenutzerverwaltung_Execute);
            // Each command forwards to a virtual handler, so subclasses change behaviour by
            // overriding rather than rewiring.
            CmdClose.Execute += new System.EventHandler(ClosePlugin);
            CmdAbout.Execute += new System.EventHandler(About);

            // The four new/edit commands share one handler, which can tell them apart by sender;
            // both print commands likewise share CmdPrint_Execute.
            CmdNew.Execute += new System.EventHandler(CmdNewEditRemote_FromGrid);
            CmdNewSplit.Execute += new System.EventHandler(CmdNewEditRemote_FromGrid);
            CmdNewAsCopy.Execute += new System.EventHandler(CmdNewEditRemote_FromGrid);
            CmdEdit.Execute += new System.EventHandler(CmdNewEditRemote_FromGrid);
            CmdSendAsEMail.Execute += new System.EventHandler(CmdSend_Execute);
            CmdDelete.Execute += new System.EventHandler(CmdDelete_Execute);
            CmdPrint.Execute += new System.EventHandler(CmdPrint_Execute);
            CmdPrintSplit.Execute += new System.EventHandler(CmdPrint_Execute);
            CmdExport.Execute += new System.EventHandler(CmdExport_Execute);

            // ConfigIdF handling runs before ConfigIdP handling, whose PrintOwner value embeds
            // ConfigIdF.
            this.InitializeNavigation();
            this.HandleConfigIdFsOnInitialization();
            this.HandleConfigIdPsOnInitialization();

        }
        /// <summary>
        /// After the normal paint handling, the main header group is readjusted only when the
        /// request asks for a layout pass.
        /// </summary>
        protected override void OnNeedPaint(object sender, NeedLayoutEventArgs e)
        {
            base.OnNeedPaint(sender, e);
            if (e.NeedLayout)
            {
                AdjustOkHeaderGroupMain();
            }
        }
        /// <summary>
        /// Styles the menu strip and status bar, fills the status fields from the plugin user and
        /// context, and colours the header and button bar according to UsePluginColor and
        /// ButtonBarWithPluginColor.
        /// </summary>
        protected virtual void CustomSettings()
        {
            // Anpassungen im Panel für die Menüleiste
            OkPanelMenuStrip.StateNormal.Color1 = Color.Gainsboro;
            OkPanelMenuStrip.StateNormal.Color2 = Color.Silver;
            OkPanelMenuStrip.StateNormal.ColorStyle = PaletteColorStyle.OneNote;

            // Anpassung an die Statusleiste
            Wo5StatusBarMain.WorkInfo = string.Empty;
            Wo5StatusBarMain.UserInfo = PluginUser;
            Wo5StatusBarMain.ContextInfo = ContextInformation;
            // Refreshes the title values after the status bar fields are set.
            UpdatePluginTitelValues();

            // Genauer: Hilfe ist vorhanden
            OkHeaderGroupMain.ButtonSpecs["9C789A49D2E8490C9C789A49D2E8490C"].Visible = ShowHelpButton;

            // The header's first background colour takes the plugin colour only when
            // UsePluginColor is set; otherwise it keeps its designer value.
            if (this.UsePluginColor)
            {
                // PlugIn-Farbe setzen
                OkHeaderGroupMain.StateNormal.HeaderPrimary.Back.Color1 = this.PluginColor;
            }
            // Both branches give the header the same Rounding4 style, no border, and a second
            // colour equal to the plugin colour with luminance modified by 10. They differ only in
            // the button bar: a 180-degree QuarterPhase gradient from the plugin colour versus a
            // plain Gainsboro first colour.
            if (ButtonBarWithPluginColor)
            {
                // Anpassungen im Panel der Buttonleiste
                OkPanelButtonBar.StateNormal.ColorAngle = 180F;
                OkPanelButtonBar.StateNormal.ColorStyle = PaletteColorStyle.QuarterPhase;
                OkPanelButtonBar.StateNormal.Color1 = this.PluginColor;
                OkPanelButtonBar.StateNormal.Color2 = OKColorConverter.ModifyLuminance(this.PluginColor, 10);

                // Aus Elementen die im Header erscheinen die Umrandung entfernen und darauf achten daß beim mouseover eine Umrandung erscheint
                OkHeaderGroupMain.StateCommon.HeaderPrimary.Back.ColorStyle = PaletteColorStyle.Rounding4;
                OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.None;
                OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.Draw = InheritBool.False;
                OkHeaderGroupMain.StateNormal.HeaderPrimary.Back.Color2 = OKColorConverter.ModifyLuminance(this.PluginColor, 10);
            }
            else
            {
                OkPanelButtonBar.StateNormal.Color1 = Color.Gainsboro;
                // Hier den MouseOver Effekt nicht der Farbe sondern nur der Form nach ändern
                OkHeaderGroupMain.StateCommon.HeaderPrimary.Back.ColorStyle = PaletteColorStyle.Rounding4;
                OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.None;
                OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.Draw = InheritBool.False;
                OkHeaderGroupMain.StateNormal.HeaderPrimary.Back.Color2 = OKColorConverter.ModifyLuminance(this.PluginColor, 10);
            }
            // Die OkBorderEdges auf Standard setzen
            OkBorderEdgeButtonBar.Size = new System.Drawing.Size(3, 546);
            // The border edge beside the button bar gets the same fixed 3-pixel
            // Gainsboro-to-DimGray look whatever the plugin colour.
            OkBorderEdgeButtonBar.StateCommon.Color1 = Color.Gainsboro;
            OkBorderEdgeButtonBar.StateCommon.Color2 = Color.DimGray;
            OkBorderEdgeButtonBar.StateCommon.ColorAngle = 0F;
            OkBorderEdgeButtonBar.StateCommon.ColorStyle = PaletteColorStyle.Rounding5;
            OkBorderEdgeButtonBar.StateCommon.Width = 3;
        }
        /// <summary>
        /// An empty ProvidedInfo restores the window's default ContextInformation in the status
        /// bar; any other text replaces it until the next call.
        /// </summary>
        protected virtual void OnContextInformation(object sender, OKInfoEventArgs e)
        {
            if (e.ProvidedInfo.Length == 0)
            {
                Wo5StatusBarMain.ContextInfo = ContextInformation;
                return;
            }
            Wo5StatusBarMain.ContextInfo = e.ProvidedInfo;
        }
        /// <summary>
        /// The default layout is just AdjustLayout; an override that does not call the base skips
        /// it.
        /// </summary>
        protected virtual void CustomLayout()
        {
            AdjustLayout();
        }
        /// <summary>
        /// Called by the partial rebuild in InitializeNavigation once, before the first entry of a
        /// non-empty childs list.
        /// </summary>
        protected virtual void BeforeFirstAktionenItem()
        {
        }
        /// <summary>
        /// Called at the end of every partial rebuild, including one with an empty childs list.
        /// </summary>
        protected virtual void AfterLastAktionenItem()
        {
        }
        /// <summary>
        /// Receives the zero-based position of each menu item or separator just added. The full
        /// rebuild calls only this hook, never the Before or After-last hooks.
        /// </summary>
        protected virtual void AfterAktionenItem(int Index)
        {
        }
        protected virtual void BeforeFirstMainTabPagesItem()
        {
        }
        protected virtual void AfterLastMainTabPagesItem()
        {
        }
        /// <summary>
        /// Wird beim Initialisieren des Wo5MainWindow verwendet, um die Navigations-Funktionen der Buttonleiste zu initialisieren
        /// </summary>
        protected virtual void InitializeNavigation()
        {
        }

        #endregion

        /// <summary>
        /// PrintOwner is built only when PluginInit is set. For example, CompanyId 3, PluginId 7
        /// and ConfigIdF "Liste" give "3.7.Print+Liste". The switch then raises the event matching
        /// ConfigIdP, with null event arguments.
        /// </summary>
        protected virtual void HandleConfigIdPsOnInitialization()
        {
            if (PluginInit != null)
            {
                PrintOwner = string.Format("{0}.{1}.{2}", PluginInit.CompanyId, PluginInit.PluginId, "Print+" + ConfigIdF);
            }
            switch (ConfigIdP)
            {
                // Both new-style configurations raise the same InitNewCall event.
                case "NeuAlsKopie":
                case "NeuVonTemplate":
                    if (_InitNewIdPDelegate != null)
                    {
                        _InitNewIdPDelegate(this, null);
                    }
                    break;
                case "Bearbeiten":
                    if (_InitEditIdPDelegate != null)
                    {
                        _InitEditIdPDelegate(this, null);
                    }
                    break;
                case "Grundeinstellung":
                    if (_InitSettingsIdPDelegate != null)
                    {
                        _InitSettingsIdPDelegate(this, null);
                    }
                    // Settings mode additionally shows a properties icon and pads the header text
                    // to sit beside it.
                    OkHeaderGroupMain.ValuesPrimary.Image = Resources.Properties_16;
                    OkHeaderGroupMain.StateNormal.HeaderPrimary.Content.Padding = new Padding(7, 7, -1, 5);
                    break;
                case "VonSichSelbst":
                    if (_InitFromItselfIdPDelegate != null)
                    {
                        _InitFromItselfIdPDelegate(this, null);
                    }
                    break;
                // Print mode raises no event and leaves the header image and padding untouched.
                case "Print":
                    break;
                // Any other value, null included, clears the header image and resets the padding
                // to the no-icon form.
                default:
                    OkHeaderGroupMain.StateNormal.HeaderPrimary.Content.Padding = new Padding(-1, 7, -1, 5);
                    OkHeaderGroupMain.ValuesPrimary.Image = null;
                    break;
            }
        }
        protected virtual void HandleConfigIdFsOnInitialization()
        {
        }
        /// <summary>
        /// Empty default; subclasses supply printing for both print commands.
        /// </summary>
        protected virtual void CmdPrint_Execute(object sender, EventArgs e)
        {
        }
        protected virtual void CmdExport_Execute(object sender, EventArgs e)
        {
        }
        protected virtual void CmdSend_Execute(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// The default deletes nothing and only shows an exclamation message box.
        /// </summary>
        protected virtual void CmdDelete_Execute(object sender, EventArgs e)
        {
            MessageBox.Show("Das Löschen muß an dieser Stelle noch implementiert werden.", "WinOffice pro 5.3",
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        /// <summary>
        /// Empty default shared by the new, new-split, new-as-copy and edit commands.
        /// </summary>
        protected virtual void CmdNewEditRemote_FromGrid(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Behandelt alle vordefinierten Configurationen des Typs "ConfigIdP" welche beim Intialisieren des Wo5MainWindow
        /// vereinbart wurden. Programmatisch können die durch das Aufrufen der InitNew/InitEdit/InitSettings/InitFromItself Events
        /// behandelt werden. 
        /// Werden die Configurationen NeuAlsKopie, NeuVonTemplate, Bearbeiten, Print, Grundeinstellung, VonSichSelbst behandelt
        /// sieht der Entwickler on Design-Time nur entsprechende Events um die Daten an die Maske zu übergeben. Beispielsweise das
        /// InitEditCall Event, um für eine Eingabemaske einen bestimmten Datensatz zur Bearbeitung vorzugeben.
        /// 
        /// Der Entwickler kann beispielsweise programmatisch in der Print-Konfiguration das Druckwerk festlegen, welches verwendet
        /// werden soll. Welche Druckwerke für die Konfiguration zur Laufzeit zur Verfügung stehen, wird durch das Programmieren des
        /// CmdPrint_Execute Event festgelegt.
        /// </summary>
        [Category("KIT.Event")]
        [Description("This  event is triggered if a mask - plugin was called in a new case.")]
        public event InitNewIdPDelegate InitNewCall
        {
            // The accessors store subscribers in private delegate fields so
            // HandleConfigIdPsOnInitialization can check for null and invoke them directly.
            add { _InitNewIdPDelegate += value; }
            remove { _InitNewIdPDelegate -= value; }
        }
        [Category("KIT.Event")]
        [Description("This  event is triggered if a mask - plugin was called in a edit case.")]
        public event InitEditIdPDelegate InitEditCall
        {
            add { _InitEditIdPDelegate += value; }
            remove { _InitEditIdPDelegate -= value; }
        }
        [Category("KIT.Event")]
        [Description("This  event is triggered if a mask - plugin was called in a settings case.")]
        public event InitSettingsIdPDelegate InitSettingsCall
        {
            add { _InitSettingsIdPDelegate += value; }
            remove { _InitSettingsIdPDelegate -= value; }
        }
        [Category("KIT.Event")]
        [Description("This  event is triggered if a mask - plugin was called in a from its self case.")]
        public event InitFromItselfIdPDelegate InitFromitselfCall
        {
            add { _InitFromItselfIdPDelegate += value; }
            remove { _InitFromItselfIdPDelegate -= value; }
        }

        /// <summary>
        /// Öffnet ein Plugin modal über das Plugin-System des OfficeKits im RemoteLoader
        /// </summary>
        /// <param name="PluginCreationId">
        /// Plugin-Key des zu öffnenden PlugIns, welches als ModalUI vereinbart sein muß
        /// </param>
        protected void OpenPluginModal(string PluginCreationId)
        {
            // Passes an empty parameter array so the plugin is created with no constructor
            // arguments.
            this.OpenPluginModal(PluginCreationId, new object[0]);
        }

        /// <summary>
        /// Öffnet ein Plugin modal über das Plugin-System des OfficeKits im RemoteLoader
        /// </summary>
        /// <param name="PluginCreationId">
        /// Plugin-Key des zu öffnenden PlugIns, welches als ModalUI vereinbart sein muß
        /// </param>
        /// <param name="CtorParams">
        /// Übergabeparameter für den Konstruktor des zu öffnenden PlugIns
        /// </param>
        protected void OpenPluginModal(string PluginCreationId, params Object[] CtorParams)
        {
            // The wait cursor covers plugin creation. If the loader returns nothing that is a
            // MarshalByRefObject, the cursor is restored and the method returns without any
            // message.
            Cursor.Current = Cursors.WaitCursor;
            MarshalByRefObject lRemPlugin = Loader.GetLocalLoader().CreatePluginInstance(PluginCreationId, CtorParams) as MarshalByRefObject;
            if (lRemPlugin == null)
            {
                Cursor.Current = Cursors.Default;
                return;
            }
            // The container wraps the remote instance and is disposed as soon as the modal call
            // returns.
            using (PluginContainer<IModalUIPlugin> lPlugin = new PluginContainer<IModalUIPlugin>(lRemPlugin))
            {
                // The cursor is reset before OpenModal because that call blocks until the dialog
                // closes.
                Cursor.Current = Cursors.Default;
                ((IModalDialogUIHandling)lPlugin.Plugin).OpenModal();
            }
        }

        /// <summary>
        /// Initialisiert die Buttonbar neu und verwendet Menüpunkte
        /// </summary>
        /// <param name="parent">
        /// Enthält die Controls (Buttons oder Buttons und NULL-Controls [siehe Frage]), die angezeigt werden sollen.
        /// </param>
        /// <param name="childs">
        /// Enthält die Controls (auch NULL-Controls), die intialisiert werden sollen. Mit Hilfe dieses Parameters kann
        /// das Einfügen von Menüpunkten beschleunigt werden, wenn der Entwickler weiß, welche Controls neu gesetzt werden
        /// müssen.
        /// </param>
        protected void InitializeNavigation(Control parent, params Control[] childs)
        {
            // Each placed control gets the left padding, the bar width minus both side paddings,
            // and height ChildHeight. The next top then moves down by ChildHeight plus ChildDist.
            // With top padding 5, height 28 and gap 5, controls start at 5, 38 and 71.
            int iLeft = PaddingButtonBar.Left;
            int iTop = PaddingButtonBar.Top;
            int iWidth = parent.Width - PaddingButtonBar.Left - PaddingButtonBar.Right;
            int iMenuIndex = 0;

            // komplette Neuinizialisierung
            if (childs == null)
            {
                // Reached only when null is passed explicitly; a call with no extra arguments
                // yields an empty array and takes the partial path. This path walks the parent's
                // visible controls in collection order. Every button adds a menu item regardless
                // of ActiveForAutomaticMenuGeneration, and no separators are made. Entries are
                // appended to whatever AktionenMenu already holds.
                foreach (Control child in parent.Controls)
                {
                    // Nur Sichtbare behandeln
                    if (child.Visible)
                    {
                        // Buttons haben die Eigenschaft das die Aktionen aufgerufen werden
                        if (child is OKButton || child is OKSplitButton)
                        {
                            if (child is OKButton)
                            {
                                AktionenMenu.DropDownItems.Add(CreateMenuItem(((OKButton)child).KryptonCommand, "Aktionen"));
                            }
                            else
                            {
                                AktionenMenu.DropDownItems.Add(CreateMenuItem(((OKSplitButton)child).KryptonCommand, "Aktionen"));
                            }

                            AfterAktionenItem(iMenuIndex);
                            iMenuIndex++;
                        }

                        child.SetBounds(iLeft, iTop, iWidth, ChildHeight);
                        iTop += ChildHeight + ChildDist;
                    }
                }
            }
            // nur Neuinitalisierung über bestimmte Controls (kann auch NULL sein zum Verschieben der Controls)
            else
            {
                // bIsSeparator stops two separators from following each other. It starts false, so
                // a leading null still adds one. iSeparatorIndex counts every null entry from 1,
                // whether or not a separator was added.
                bool bIsSeparator = false;
                int iSeparatorIndex = 1;
                bool bAllNull = true;

                foreach (Control child in childs)
                {
                    // Das erste Steuerelement was verabeitet wird
                    if (bAllNull)
                    {
                        bAllNull = false;
                        BeforeFirstAktionenItem();
                    }

                    // Nur Auslassungsebenen oder Sichtbare behandeln
                    if (child != null)
                    {
                        // Buttons haben die Eigenschaft das die Aktionen aufgerufen werden
                        if (child is OKButton || child is OKSplitButton)
                        {
                            if (child is OKButton)
                            {
                                // A button without a command is shown directly. With a command,
                                // the command's Visible flag is set instead, and a menu item is
                                // added only if the command is marked for automatic menu
                                // generation.
                                if (((OKButton)child).KryptonCommand == null)
                                {
                                    child.Visible = true;
                                }
                                else
                                {
                                    OKCommand cmd = ((OKButton)child).KryptonCommand as OKCommand;
                                    if (cmd == null)
                                    {
                                        // Any attached command that is not an OKCommand aborts the
                                        // whole rebuild with an exception.
                                        throw new Exception("OKButton in ButtonBar can only attach OKCommands");
                                    }
                                    cmd.Visible = true;
                                    if (cmd.ActiveForAutomaticMenuGeneration)
                                    {
                                        AktionenMenu.DropDownItems.Add(CreateMenuItem(((OKButton)child).KryptonCommand, "Aktionen"));
                                        AfterAktionenItem(iMenuIndex);
                                        // A button that adds no menu item leaves bIsSeparator
                                        // unchanged, so nulls on both sides of it still yield just
                                        // one separator.
                                        bIsSeparator = false;    // Trennzeile ist mit dem Eintrag entstanden
                                        iMenuIndex++;
                                    }
                                }
                            }
                            else
                            {
                                if (((OKSplitButton)child).KryptonCommand == null)
                                {
                                    child.Visible = true;
                                }
                                else
                                {
                                    OKCommand cmd = ((OKSplitButton)child).KryptonCommand as OKCommand;
                                    if (cmd == null)
                                    {
                                        throw new Exception("OKSplitButton in ButtonBar can only attach OKCommands");
                                    }
                                    cmd.Visible = true;
                                    if (cmd.ActiveForAutomaticMenuGeneration)
                                    {
                                        AktionenMenu.DropDownItems.Add(CreateMenuItem(((OKSplitButton)child).KryptonCommand, "Aktionen"));
                                        AfterAktionenItem(iMenuIndex);
                                        bIsSeparator = false;    // Trennzeile ist mit dem Eintrag entstanden
                                        iMenuIndex++;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Non-button controls are shown and placed but add no menu entry; they
                            // still allow the next null to add a separator.
                            child.Visible = true;
                            bIsSeparator = false;
                        }
                        child.SetBounds(iLeft, iTop, iWidth, ChildHeight);
                        iTop += ChildHeight + ChildDist;
                    }
                    else
                    {
                        // A null entry adds a menu separator unless the previous entry already
                        // did.
                        if (!bIsSeparator)
                        {
                            AktionenMenu.DropDownItems.Add(CreateMenuSeparator(iSeparatorIndex));
                            AfterAktionenItem(iMenuIndex);
                            iMenuIndex++;
                        }

                        // The extra ChildNullDist gap is added for every null entry, even when no
                        // separator was created.
                        iTop += ChildNullDist;
                        iSeparatorIndex++;
                        bIsSeparator = true;
                    }
                }

                // Runs even when childs is empty, although BeforeFirstAktionenItem then never ran.
                AfterLastAktionenItem();
            }
        }
    }
}
