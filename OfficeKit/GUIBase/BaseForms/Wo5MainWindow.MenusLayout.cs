/*
 * Opens plugins in modal edit or remote-printing mode from a typed primary key, and reads the
 * primary key of the grid row under the cursor. It also handles the standard OK, Close, Cancel,
 * manual and about commands, and builds menu entries that switch navigator tab pages with
 * Ctrl+digit shortcuts. The window title is put together from the license level, the own company's
 * name and the selected database. The content header group is laid out between the menu strip and
 * the status bar, either filling the client area or centred at a fixed optimised size.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.Wo5;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Framework.Shared.GUIBase.Wo5.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.DataBase;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{

    public partial class Wo5MainWindow : Wo5BasisWindow
    {

        #region Edit- oder Remote-Plugins öffnen

        /// <summary>
        /// Opens the plugin given by CreationID with PKey as its only creation parameter and
        /// returns the key it ends with, or -1 while another modal plugin is open. Edit mode shows
        /// a modal UI plugin. Remote mode starts remote printing. Only the two NoResult modes are
        /// accepted.
        /// </summary>
        protected int EditRemote_FromPKey<TableType>(TypedTableTypedKey<TableType, int> PKey,
                                                     string CreationID,
                                                     CallMode Mode) where TableType : AnyTable, new()
        {
            // das Problem ist das man der Zwischenebene nicht die TableDefinition als Parameter weitergeben
            // kann um dem CreationListener die entsprechenede Rückgabe zuzuordnen. Also tun wir dies um-
            // gekehrt. Wir stecken ihn in einer Klasse und bauen auch noch eine ETX3-kompatible 
            // Messages-Queue ein um dann eine gemeinsame Schnittstelle für die Plugins zu haben
            if (ModalPluginOpened)
            {
                // Plugin ist schon geöffnet
                return -1;
            }
            // ModalPluginOpened blocks nested calls, and the finally block clears it again on
            // every exit path, including the ArgumentException thrown for an unsupported mode.
            ModalPluginOpened = true;
            try
            {
                int ID = 0;
                // If the plugin reports a key through this callback while it runs, that key
                // replaces ID. Disposing the listener at the end of the using block stops further
                // updates.
                using (var CL = new CallbackMessages<TypedTableTypedKey<TableType, int>>(
                    this,
                    (sender, Message) => ID = Message.TypedKey))
                {
                    // Cursor Darstellung ändern
                    Cursor.Current = Cursors.WaitCursor;
                    object[] Params = null;
                    // ID starts as the passed key, so the call returns the original key when the
                    // plugin never reports back.
                    switch (Mode)
                    {
                        case CallMode.Edit_NoResult:
                        case CallMode.Remoting_NoResult:
                            {
                                ID = PKey.TypedKey;
                                Params = new object[] { PKey };
                                break;
                            }
                        default:
                            {
                                throw new ArgumentException(
                                    "Für diesen CallMode ist ein EditRemote_FromPKey-Aufruf nicht möglich!");
                            }
                    }

                    var localLoader = Loader.GetLocalLoader();
                    // The remote path only acts on plugin instances that implement IDisposable.
                    // Any other instance is created and then left without being used.
                    if (Mode == CallMode.Remoting_NoResult)
                    {
                        var plg = localLoader.CreatePluginInstance(CreationID, Params);
                        if (plg is IDisposable)
                        {
                            using (var obj = (IDisposable)plg)
                            {
                                using (var mpm = new PluginContainer<IPrintRemoter>((MarshalByRefObject)plg))
                                {
                                    // Printing is invoked with this window's handle. The listed
                                    // print results all lead to the same empty branch, so the
                                    // outcome does not change the return value.
                                    switch (mpm.Plugin.InvokeRemotePrinting(Handle, true))
                                    {
                                        case KitPrintJobResult.SucessDelivered:
                                        case KitPrintJobResult.NotSupported:
                                        case KitPrintJobResult.Failed:
                                            {

                                                break;
                                            }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The created instance is wrapped as a modal UI plugin. OpenModal blocks
                        // until the plugin's dialog closes, and disposing the container afterwards
                        // releases it.
                        using (var mp = new PluginContainer<IModalUIPlugin>((MarshalByRefObject)localLoader.CreatePluginInstance(CreationID, Params)))
                        {
                            // A container without a plugin makes the method return 0 instead of
                            // the key.
                            if (mp.Plugin == null) return 0;
                            // Wirklich anzeigen
                            mp.Plugin.OpenModal();
                        }
                    }



                    // Cursor Darstellung zurücksetzen
                    Cursor.Current = Cursors.Default;

                    // Returns either the original key or the last key reported through the
                    // callback.
                    return ID;
                }

            }

            finally
            {
                ModalPluginOpened = false;
            }
        }

        /// <summary>
        /// Reads the current row of the grid's data source and wraps its primary-key value in a
        /// typed key for TableType. Returns null when there is no data source, no current position
        /// or no DataRowView.
        /// </summary>
        protected static TypedTableTypedKey<TableType, int> GetPrimaryKeyOfCurrentRow<TableType>(OKGrid DGV) where TableType : AnyTable, new()
        {
            var bs = DGV.DataSource;
            if (bs == null || bs.Position < 0)
                return null;

            var drv = bs.Current as DataRowView;
            if (drv == null)
                return null;

            DataTable table = drv.Row.Table;
            object keyValue = null;
            // For a concrete table type whose definition does not match the bound table (the
            // Namespace comparison), the key column is found by name from a fresh TableType
            // instance. For AnyTable, or a matching table, the table's first primary-key column is
            // used.
            if (typeof(TableType) != typeof(AnyTable) && table.Namespace != typeof(TableType).FullName)
            {
                string pkName = new TableType().PrimaryKey;
                if (drv.Row.Table.Columns.Contains(pkName))
                {
                    keyValue = drv.Row[drv.Row.Table.Columns[pkName]];
                }
                else
                {
                    // A bound table without the expected key column is rejected rather than
                    // returning a key from the wrong table.
                    throw new ArgumentException("Der angebundene Table entspricht nicht dem erwarteten Table!");
                }
            }
            else
            {
                keyValue = drv.Row[DbManager.EnsurePrimaryKey(drv.Row.Table)[0]];
            }

            // The "as" cast gives null if the created key is not an int key of TableType.
            return TableKeyCreator.CreateTypedTableKey(typeof(TableType), keyValue) as TypedTableTypedKey<TableType, int>;
        }

        #endregion



        #region allgemeine Standard-Button-Klick-Events

        private void ClosePlugin(object sender, EventArgs e)
        {
            Close();
        }

        protected virtual void CmdOK_Execute(object sender, EventArgs e)
        {
            // A modal window closes through its DialogResult (Mono raises FormClosing when it is set);
            // a second Close() would run the closing checks again after they refused.
            DialogResult = DialogResult.OK;
            if (!Modal) ClosePlugin(sender, e);
        }

        /// <summary>
        /// Close confirms with OK, just like CmdOK_Execute. Only a non-modal window is closed
        /// explicitly.
        /// </summary>
        protected virtual void CmdClose_Execute(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            if (!Modal) ClosePlugin(sender, e);
        }

        /// <summary>
        /// Cancel sets DialogResult.Cancel, which ends a modal dialog by itself. A non-modal window
        /// is closed directly.
        /// </summary>
        protected virtual void CmdCancel_Execute(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            if (!Modal) ClosePlugin(sender, e);
        }

        private void ShowHandbuch(object sender, EventArgs e)
        {
            string appPath = OfficeKitHelpers.GetInstallationBasePath();
            // The manual PDF is looked up in the installation base folder. If it is missing, an
            // information box is shown instead.
            string path = Path.Combine(appPath, "WinOfficePro53 Handbuch.pdf");
            if (File.Exists(path))
            {
                // Process.Start on the file path opens it with the program associated with PDF
                // files.
                Process.Start(path);
            }
            else
            {
                MessageBox.Show("Das Handbuch konnte nicht gefunden werden. Eventuell wurde es gelöscht oder verschoben.",
                                 "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void About(object sender, EventArgs e)
        {
            var F = new Wo5About();
            // The about box is shown modally and disposed as soon as it closes.
            F.ShowDialog();
            F.Dispose();
        }

        #endregion

        #region Wo5-Toolstripdingsbums-Methode

        /// <summary>
        /// Separator names are built from a prefix plus the index, so index 3 gives "Div3".
        /// </summary>
        protected ToolStripSeparator CreateMenuSeparator(int i)
        {
            return new ToolStripSeparator() { Name = "Div" + i };
        }

        protected ToolStripSeparator CreateMenuSeparator(string Name)
        {
            return new ToolStripSeparator() { Name = Name };
        }

        /// <summary>
        /// The item's name is the prefix plus the command's text. The command is cast to OKCommand,
        /// so any other KryptonCommand subtype throws InvalidCastException here.
        /// </summary>
        protected OKToolStripMenuItem CreateMenuItem(KryptonCommand Cmd, string NamePreFix)
        {
            return new OKToolStripMenuItem() { Name = NamePreFix + Cmd.Text, OKCommand = (OKCommand)Cmd };
        }

        protected OKToolStripMenuItem CreateMenuItem(string name, string text, EventHandler eH, int tabPageNumber)
        {
            var t = new OKToolStripMenuItem();
            t.Name = name;
            t.Text = text;
            t.Click += eH;
            // Tag holds the zero-based page index, so tab page number 1 stores 0.
            t.Tag = tabPageNumber - 1;
            return t;
        }

        /// <summary>
        /// Builds the entries for the main navigator (Ctrl+digit shortcuts) and runs the before and
        /// after hooks.
        /// </summary>
        protected void CreateAndAttachTabMenuEntries(OKNavigator okNavigator, EventHandler eH)
        {
            CreateAndAttachTabMenuEntries(okNavigator, eH, false);
        }

        protected void CreateAndAttachTabMenuEntries(OKNavigator okNavigator, EventHandler eH, bool detailTabPages)
        {
            // Pages are numbered from 1 in navigator order. That number selects the shortcut, and
            // minus one it becomes the Tag index used by the click handler.
            var k = 1;
            TabPagesMenu.Text = TabPagesMainMenuText;
            if (detailTabPages == false)
            {
                // The before and after hooks run only for main tab pages. Detail navigators add
                // their entries without them.
                BeforeFirstMainTabPagesItem();
            }
            // Menüeinträge für alle Seiten des NB erstellen und die Klickevents richtig verdrahten
            foreach (KryptonPage KP in okNavigator.Pages)
            {
                // Entries are appended to TabPagesMenu. Earlier entries are kept, so calling this
                // twice lists the pages twice.
                TabPagesMenu.DropDownItems.Add(CreateMenuItem(KP.Text.ToString(), k, eH, detailTabPages));
                k += 1;
            }
            if (detailTabPages == false)
            {
                AfterLastMainTabPagesItem();
            }
        }

        private OKToolStripMenuItem CreateMenuItem(string MenuText, int tabPageNumber, EventHandler eH, bool detailTabPages)
        {
            string ShortcutStr;

            var t = new OKToolStripMenuItem();
            // The name comes from the page text, so pages with the same caption get items with the
            // same name.
            t.Name = "TabPagesItem" + MenuText;
            // With no command attached, the click is handled only by the passed event handler.
            t.OKCommand = null;
            t.Text = MenuText;
            t.Tag = tabPageNumber - 1;
            // Bei Detail-NBs Strg-Umschalten gerückt
            t.ShortcutKeys = GetPageRelatedShortcutKeys(tabPageNumber, out ShortcutStr, detailTabPages);
            // The display text is set separately because it shows the German key names, "Strg" for
            // Ctrl and "Umschalt" for Shift.
            t.ShortcutKeyDisplayString = ShortcutStr;
            t.Click += eH;
            return t;
        }

        /// <summary>
        /// Returns the shortcut for a one-based tab page number: Ctrl+digit for main pages,
        /// Ctrl+Shift+digit for detail pages. The text to show for it comes back through
        /// ShortcutString.
        /// </summary>
        protected Keys GetPageRelatedShortcutKeys(int TabPageNumber, out string ShortcutString, bool detailTabPages)
        {
            // The display text is built for every number, including numbers that get no shortcut
            // key.
            if (detailTabPages == false)
                ShortcutString = "Strg+" + TabPageNumber.ToString();
            else
                ShortcutString = "Strg+Umschalt+" + TabPageNumber.ToString();

            // The OR-ed Keys flags add up to the digit key codes. For example, LButton (1) +
            // ShiftKey (16) + Space (32) = 49, which is Keys.D1. Page 8 uses Back (8) + 48 = 56,
            // which is Keys.D8.
            switch (TabPageNumber)
            {
                case 1:
                    {
                        if (detailTabPages)
                            return Keys.LButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control;
                        else
                            return Keys.LButton | Keys.ShiftKey | Keys.Space | Keys.Control;
                    }
                case 2:
                    {
                        if (detailTabPages)
                            return Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control;
                        else
                            return Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Control;
                    }
                case 3:
                    {
                        if (detailTabPages)
                            return Keys.LButton | Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control;
                        else
                            return Keys.LButton | Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Control;
                    }
                case 4:
                    {
                        if (detailTabPages)
                            return Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control;
                        else
                            return Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Control;
                    }
                case 5:
                    {
                        if (detailTabPages)
                            return Keys.LButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control;
                        else
                            return Keys.LButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Control;
                    }
                case 6:
                    {
                        if (detailTabPages)
                            return Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control;
                        else
                            return Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Control;
                    }
                case 7:
                    {
                        if (detailTabPages)
                            return Keys.LButton | Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space |
                                   Keys.Shift |
                                   Keys.Control;
                        else
                            return Keys.LButton | Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Control;
                    }
                case 8:
                    {
                        if (detailTabPages)
                            return Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control;
                        else
                            return Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Control;
                    }
                case 9:
                    {
                        if (detailTabPages)
                            return Keys.LButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control;
                        else
                            return Keys.LButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Control;
                    }
                // Only pages 1 to 9 get a digit shortcut. From the tenth page on, Keys.None is
                // returned, but the display string still reads "Strg+10" and so on.
                default:
                    {
                        return Keys.None;
                    }
            }
        }

        /// <summary>
        /// Builds the title as product name, license level in brackets, own company info and the
        /// selected database. Example: a professional license with person info "A, B" and database
        /// "X" gives "WinOffice pro 5.3 (Mehrplatz)  -  A, B  -  Mandant: X".
        /// </summary>
        public string MainTitle
        {
            get
            {

                StringBuilder sb = new StringBuilder();

                sb.Append("WinOffice pro 5.3");

                // A test license gets no license suffix.
                if (!PrincipalAccess.IsTestLicense)
                {
                    string lic;


                    // Premium is checked before professional, so a principal that reports both is
                    // shown as "Mehrplatz +6".
                    if (PrincipalAccess.IsPremiumLicense)
                    {
                        lic = "Mehrplatz +6";
                    }
                    else if (PrincipalAccess.IsProfessionalLicense)
                    {
                        lic = "Mehrplatz";
                    }
                    else
                    {
                        lic = "Einzelplatz";
                    }

                    sb.Append(" (");
                    sb.Append(lic);
                    sb.Append(")");


                }

                // Any exception while reading the person info or the database name is swallowed.
                // The title then keeps whatever was appended before the failure, at least the
                // product and license part.
                try
                {
                    // An empty person info leaves out its separator, but the database part is
                    // always appended when no exception occurs.
                    var info = GetEigPersonInfo();

                    if (!string.IsNullOrEmpty(info))
                    {
                        sb.Append("  -  ");
                        sb.Append(info);
                    }

                    sb.Append("  -  ");
                    sb.Append($"Mandant: {PrincipalAccess.SelectedDataBase}");
                }
                catch
                {
                    // whatever
                }

                return sb.ToString();

            }
        }
        #endregion


        public string GetEigPersonInfo()
        {
            var s = SettingsManager.GetSettings();
            // The own-person ID comes from the global settings. The unboxing cast requires the
            // stored value to be an int, otherwise it throws InvalidCastException.
            return GetEigPersonInfo((int)s[SettingsManager.GlobalSetting.EigenPersonId]);
        }

        protected override void OnNonClientPaint(IntPtr hWnd)
        {
            // The title is computed lazily on the first non-client paint. A Text set explicitly
            // beforehand is kept.
            if (string.IsNullOrEmpty(Text))
            {
                Text = MainTitle;
            }


            base.OnNonClientPaint(hWnd);
        }


        /// <summary>
        /// Funktion liefert die kompletten Adressen-Daten für Eigenpersonen (zuweisungsfrei).
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public string GetEigPersonInfo(int EigRefNr)
        {
            StringBuilder sb = new StringBuilder();
            // Returns an empty string when the ID is 0 or negative, or when no person row is
            // found.
            if ((EigRefNr > 0))
            {

                DataTable datatable = new DataTable("dtTemp");
                using (var cnn = DbManager.CreateMainDbAccess("MW_GEgPrsInf"))
                {
                    // The RIGHT JOIN keeps the person row even when it has no history entry. The
                    // history columns are then DBNull, and their ToString() is empty.
                    var sql = string.Format("SELECT TPerson.Firma, TPerson.NachName, TPersonEigenHistorie.Firma AS Firma_Persistiert, TPersonEigenHistorie.NachName AS NachName_Persistiert, TPerson.PersonID FROM TPersonEigenHistorie RIGHT JOIN TPerson ON TPersonEigenHistorie.PersonEigenHistorieID = TPerson.PersonEigenHistorieID WHERE TPerson.PersonID={0};", EigRefNr);
                    cnn.FillTable(datatable, sql);
                }

                if (datatable != null && datatable.Rows.Count > 0)
                {

                    var nachname = string.Empty;
                    // A non-empty company name stored in the history has priority. In that case,
                    // company and last name are both taken from the history, and only otherwise
                    // from the person row. Only the first row is used.
                    if (datatable.Rows[0]["Firma_Persistiert"].ToString().Length > 0)
                    {
                        sb.Append(datatable.Rows[0]["Firma_Persistiert"].ToString());
                        nachname = datatable.Rows[0]["NachName_Persistiert"].ToString();
                    }
                    else
                    {
                        sb.Append(datatable.Rows[0]["Firma"].ToString());
                        nachname = datatable.Rows[0]["NachName"].ToString();
                    }

                    // The comma goes in only when both parts are present: "A" and "B" give "A, B",
                    // while "A" and an empty name give "A".
                    if (nachname.Length > 0 && sb.Length > 0)
                        sb.Append(", ");
                    sb.Append(nachname);


                }
            }
            return sb.ToString();
        }

        protected virtual void OpenSettingsPluign(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(PluginInit.CompanyId);
            sb.Append(".");
            sb.Append(PluginInit.PluginId);
            sb.Append(".");
            sb.Append("Grundeinstellung");
            sb.Append("+");
            sb.Append(ConfigIdF);
            // The plugin ID is built as CompanyId.PluginId.Grundeinstellung+ConfigIdF and opened
            // modally.
            OpenPluginModal(sb.ToString());
        }

        #region Resize-Layout-Verhalten

        private void Wo5MainWindow_Layout(object sender, LayoutEventArgs e)
        {
            // Only layout passes caused by a Bounds change of some control re-position the header
            // group. Other property changes are ignored.
            if (e.AffectedControl != null && e.AffectedProperty != null)
            {
                if (e.AffectedProperty.ToString() == "Bounds")
                {
                    AdjustOkHeaderGroupMain();
                }
            }
        }

        /// <summary>
        /// Die Zentralfunktion um die Resize-Events so "abzufangen", dass das Gesamtbild
        /// immer wieder auf die erwartete optimierte Auflösung zurückgebracht wird.
        /// </summary>
        /// <remarks></remarks>
        private void AdjustLayout()
        {
            // Hier machen wir es uns einfach: Der gesamte Client kann zu einem temporären Single-Base-Layout zusammengefasst werden. Soll heißen: alle AnchorPanels werden für die
            // Berechnung der Positionierungswerte hier an dieser Stelle neu berechnet und dann auch sofort positioniert. Die Gummibänder-Geschichte wird jedoch dadurch
            // nicht aufgehoben sond nach wie vor genutzt um eine kontinuierliche, bzw. der vollbildschirmfüllenden Anpassung der Masken an die tatsächlichen 
            // Verhältnisse auch nach Windows-Event, abzubilden.
            SuspendLayout();
            try
            {

                // Docks the menu panel at the top, the status bar at the bottom and the button bar
                // on the right, and applies the configured heights and widths. The status bar gets
                // the button bar width to line up with it.
                Wo5StatusBarMain.ButtonBarWidth = ButtonBarWidth;

                OkPanelMenuStrip.Dock = DockStyle.Top;
                OkPanelMenuStrip.Height = MenuStripHeight;
                MenuStripMain.Dock = DockStyle.Fill;

                // The header group is positioned after the menu height is set and before the
                // status bar height is applied, so it uses MenuStripHeight and StatusBarHeight as
                // they are at that moment.
                AdjustOkHeaderGroupMain();

                if (Wo5StatusBarMain.Height != StatusBarHeight)
                {
                    Wo5StatusBarMain.Height = StatusBarHeight;
                }

                Wo5StatusBarMain.Dock = DockStyle.Bottom;
                OkPanelButtonBar.Dock = DockStyle.Right;
                if (OkPanelButtonBar.Width != ButtonBarWidth)
                {
                    OkPanelButtonBar.Width = ButtonBarWidth;
                }

                OkBorderEdgeButtonBar.Dock = DockStyle.Right;
            }
            finally
            {
                // ResumeLayout(false) ends the batch without forcing an immediate layout pass.
                ResumeLayout(false);
            }
        }

        private void AdjustOkHeaderGroupMain()
        {
            // Returns quietly while the header group does not exist yet.
            if (OkHeaderGroupMain == null)
                return;
            SuspendLayout();
            try
            {
                var FrameWidth = OkHeaderGroupMain.StateCommon.Border.Width; // Der Rahmen um die PrimaryHeader (der Content-Area wird im folgenden verwendet)
                var HeaderPrimaryFrameWidth = OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.Width; // Der Rahmen um die Content-Area (die PrimaryHeader wird im folgenden verwendet)
                                                                                                        // Basisberechnung

                int ndLeft = 0;
                int ndTop = 0;
                int ndPrefWidth = 0;
                int ndPrefHeight = 0;

                int FormWidth = 0;
                int FormHeight = 0;
                // In fixed-size mode, the content keeps the optimised resolution and is centred as
                // long as the form is at least that large in width or height. Otherwise, and
                // outside fixed-size mode, it fills the client area.
                if (ContentAreaFixedSize)
                {
                    // Wenn die Gesamtbreite der Maske kleiner ist als die erwartete Resolution wird
                    // die Maske minimiert. In diesem Falle müssen die FormWidth und - Height ungleich
                    // Null sein ...
                    if (Width >= OptimizedResolution.Width + OkHeaderGroupMain.StateNormal.Border.Width | Height >= OptimizedResolution.Height + OkHeaderGroupMain.StateNormal.Border.Width)
                    {
                        // FormWidth and FormHeight are the non-client overhead (frame and caption)
                        // of the window.
                        FormWidth = Width - ClientSize.Width;
                        FormHeight = Height - ClientSize.Height;
                        if (ContentAreaBorders)
                        {
                            // Preferred size is the optimised resolution minus the overhead, plus
                            // the border width when borders are drawn. Example without borders:
                            // 1024x768 optimised with 16x39 overhead gives 1008x729.
                            ndPrefWidth = OptimizedResolution.Width - FormWidth + OkHeaderGroupMain.StateNormal.Border.Width;
                            ndPrefHeight = OptimizedResolution.Height - FormHeight + OkHeaderGroupMain.StateNormal.Border.Width;
                        }
                        else
                        {
                            ndPrefWidth = OptimizedResolution.Width - FormWidth;
                            ndPrefHeight = OptimizedResolution.Height - FormHeight;
                        }

                        // The preferred size is clamped to the client area, so the content never
                        // grows larger than the space available.
                        if (ndPrefWidth > ClientSize.Width)
                            ndPrefWidth = ClientSize.Width;
                        // Max Width
                        if (ndPrefHeight > ClientSize.Height)
                            ndPrefHeight = ClientSize.Height;
                        // Max Height
                        ndLeft = (ClientSize.Width - ndPrefWidth) / 2;
                        // Centering example: a client width of 1264 and a preferred width of 1008
                        // gives left = (1264 - 1008) / 2 = 128.
                        if (ndLeft < 0)
                            ndLeft = 0;
                        // The top is shifted down by the menu strip height. With a menu strip
                        // present, the top is kept at least StatusBarHeight.
                        ndTop = (ClientSize.Height - ndPrefHeight) / 2 + MenuStripHeight;
                        if (!(MenuStripHeight == 0) && ndTop < StatusBarHeight)
                            ndTop = StatusBarHeight;
                    }
                    else
                    {
                        // Fill mode covers the whole client area and starts directly below the
                        // menu strip.
                        ndPrefWidth = ClientSize.Width; // Max Width
                        ndPrefHeight = ClientSize.Height;
                        // Max Height
                        ndLeft = 0;
                        ndTop = MenuStripHeight;
                    }
                }
                else
                {
                    ndPrefWidth = ClientSize.Width; // Max Width
                    ndPrefHeight = ClientSize.Height;
                    // Max Height
                    ndLeft = 0;
                    ndTop = MenuStripHeight;
                }

                OkHeaderGroupMain.Location = new Point(ndLeft, ndTop);
                // Menu strip and status bar heights are taken off the preferred height. Example:
                // 729 - 24 - 22 = 683 for a 24 high menu and a 22 high status bar.
                OkHeaderGroupMain.Height = ndPrefHeight - MenuStripHeight - StatusBarHeight;
                OkHeaderGroupMain.Width = ndPrefWidth;

                // Rahmenstärke innen auf Null
                OkHeaderGroupMain.StateNormal.Border.DrawBorders = PaletteDrawBorders.None;
                // Borders are switched off first. They only come back in the branch below,
                // depending on which axis has room left.
                OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.None;
                // Wenn die Rahmen beider Container-Elemente gingen
                if (ContentAreaBorders && ContentAreaFixedSize)
                {
                    // Borders are drawn only in fixed-size mode with content borders, and only
                    // when the form is larger than the optimised size.
                    if (Width > OptimizedResolution.Width || Height > OptimizedResolution.Height)
                    {
                        // Die Basis-Annahme ist für alle Fälle, dass der Rahmen um den Gesamtcontent (OkHeaderGroupMain) gehen soll
                        // ist die Basis aber gleich groß wie die erwartete Resolution und ist die Größe (des mit
                        // hinzubemessenden Clients) gleich, dann kann hier ein Schnitt gemacht werden, denn dann
                        // ist die für mich - inkl. seines Rahmen bemessene Client-Area so groß wie der mit hinzu-
                        // bemessende Client. D.h. aber auch, dass eine Restdifferenz keinesfalls angekommen ist.
                        // Um dann die vorhandene Eigenbalance der Maske um den Gesamtcontent in dieser Situation
                        // herzustellen muss von der bisher angenommenen Resolution der Rahmen [OkHeaderGroupMain]
                        // an dieser Stelle abgezogen werden.          
                        bool XDifferent = false;
                        bool YDifferent = false;
                        // An axis counts as different when the form exceeds the optimised size on
                        // that axis and the space inside the frame is larger than the content on
                        // it.
                        if (Width > OptimizedResolution.Width && Width - FormWidth > ndPrefWidth)
                        {
                            // Rahmen um X-Achsensbreite muss geschätzt werden
                            XDifferent = true;
                        }
                        if (Height > OptimizedResolution.Height && Height - FormHeight > ndPrefHeight)
                        {
                            // Rahmen um Y-Achsenhöhe muss geschätzt werden
                            YDifferent = true;
                        }

                        // Both axes with room give all borders. Only X gives left and right
                        // borders (plus the header's bottom edge). Only Y gives top and bottom
                        // borders.
                        if (XDifferent & YDifferent)
                        {
                            OkHeaderGroupMain.StateNormal.Border.DrawBorders = PaletteDrawBorders.All;
                            OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.All;
                        }
                        else if (XDifferent & YDifferent == false)
                        {
                            // rechter Rand
                            OkHeaderGroupMain.StateNormal.Border.DrawBorders = PaletteDrawBorders.Left | PaletteDrawBorders.Right;
                            OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.Bottom | PaletteDrawBorders.Left | PaletteDrawBorders.Right;

                        }
                        else if (XDifferent == false)
                        {
                            if (YDifferent)
                            {
                                // rechter Rand gleich Resolution, der Untere nicht gleich Resolution
                                OkHeaderGroupMain.StateNormal.Border.DrawBorders = PaletteDrawBorders.Top | PaletteDrawBorders.Bottom;
                                OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.Top | PaletteDrawBorders.Bottom;
                            }
                        }

                    }
                }

                // Anchoring to all four sides lets the group stretch with the form between two
                // recalculations.
                OkHeaderGroupMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }
            finally
            {
                // As in AdjustLayout, the batch ends without forcing an immediate layout pass.
                ResumeLayout(false);
            }
        }

        #endregion


    }
}
