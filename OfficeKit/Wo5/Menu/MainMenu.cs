using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.Wo5.GUITools;

using MenuEntryInfo = IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo.MenuEntryInfo;

namespace IxvoTia.Wo5.Menu
{
    /// <summary>
    /// The main menu: one navigator page per menu category, each listing the menu entries of
    /// that category. A double click or Enter on an entry asks the host to open its plug-in.
    /// </summary>
    [GUIPlugin("KIT", "MainMenu", "Default", typeof(IMainMenu),
        "Hauptmenü", "", "Zeigt die Programme nach Kategorien und startet sie", "#0F5090")]
    public class MainMenu : MainMenuBase
    {
        private const string CreationIndex_ColumnName = "CreationIndex";
        private const string DisplayText_ColumnName = "DisplayText";

        private OKNavigator CategoryNavigator;
        private OKPage CategoryPagePrototype;
        private DataGridView MenuEntriesGrid;
        private MenuInfoCreationSession Session;

        public MainMenu(MenuEntryInfo[] MenuEntries)
            : base(MenuEntries)
        {
            this.InitializeComponent();
            this.ShowFileMenu();
        }

        /// <summary>
        /// The window base hides the file menu and its client, import and user management commands
        /// for every window; the main menu is where they belong, so it shows them again. The licence
        /// entry keeps what the base's Initialize decides for it.
        /// </summary>
        private void ShowFileMenu()
        {
            this.DateiMenu.Visible = true;
            foreach (ToolStripItem Item in this.DateiMenu.DropDownItems)
            {
                OKToolStripMenuItem MenuItem = Item as OKToolStripMenuItem;
                if (MenuItem != null && MenuItem.OKCommand != null)
                {
                    MenuItem.OKCommand.Visible = true;
                }
                else
                {
                    Item.Visible = true;
                }
            }
        }

        private void InitializeComponent()
        {
            this.CategoryNavigator = new OKNavigator();
            this.CategoryPagePrototype = new OKPage();
            this.MenuEntriesGrid = new DataGridView();
            ((ISupportInitialize)(this.OkHeaderGroupMain)).BeginInit();
            this.OkHeaderGroupMain.Panel.SuspendLayout();
            this.OkHeaderGroupMain.SuspendLayout();
            ((ISupportInitialize)(this.CategoryNavigator)).BeginInit();
            ((ISupportInitialize)(this.MenuEntriesGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // OkHeaderGroupMain.Panel
            // 
            this.OkHeaderGroupMain.Panel.Controls.Add(this.CategoryNavigator);
            // In front of the button bar, so the bar docks first and the navigator fills the rest.
            this.CategoryNavigator.BringToFront();
            // 
            // CategoryNavigator
            // 
            this.CategoryNavigator.Dock = DockStyle.Fill;
            this.CategoryNavigator.Name = "CategoryNavigator";
            this.CategoryNavigator.TabIndex = 0;
            // 
            // CategoryPagePrototype
            // 
            this.CategoryPagePrototype.Name = "ProtoType";
            this.CategoryPagePrototype.Text = "ProtoType";
            // 
            // MenuEntriesGrid
            // 
            this.MenuEntriesGrid.AllowUserToAddRows = false;
            this.MenuEntriesGrid.AllowUserToDeleteRows = false;
            this.MenuEntriesGrid.AllowUserToResizeRows = false;
            this.MenuEntriesGrid.AutoGenerateColumns = true;
            this.MenuEntriesGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.MenuEntriesGrid.BackgroundColor = Color.White;
            this.MenuEntriesGrid.BorderStyle = BorderStyle.None;
            this.MenuEntriesGrid.ColumnHeadersVisible = false;
            this.MenuEntriesGrid.Dock = DockStyle.Fill;
            this.MenuEntriesGrid.MultiSelect = false;
            this.MenuEntriesGrid.Name = "MenuEntriesGrid";
            this.MenuEntriesGrid.ReadOnly = true;
            this.MenuEntriesGrid.RowHeadersVisible = false;
            this.MenuEntriesGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.MenuEntriesGrid.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.MenuEntriesGrid_DataBindingComplete);
            this.MenuEntriesGrid.CellDoubleClick += new DataGridViewCellEventHandler(this.MenuEntriesGrid_CellDoubleClick);
            this.MenuEntriesGrid.KeyDown += new KeyEventHandler(this.MenuEntriesGrid_KeyDown);
            // 
            // MainMenu
            // 
            this.Name = "MainMenu";
            ((ISupportInitialize)(this.CategoryNavigator)).EndInit();
            ((ISupportInitialize)(this.MenuEntriesGrid)).EndInit();
            this.OkHeaderGroupMain.Panel.ResumeLayout(false);
            ((ISupportInitialize)(this.OkHeaderGroupMain)).EndInit();
            this.OkHeaderGroupMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.Session != null)
            {
                this.Session.Dispose();
                this.Session = null;
            }
            base.Dispose(disposing);
        }

        #region BuildPluginMenu

        /// <summary>
        /// Lets the session read the menu layout of the user from the database and build one page
        /// per category; the grid is bound once the session reports its data ready.
        /// </summary>
        protected override void BuildPluginMenu(MenuEntryInfo[] MenuEntries)
        {
            if (MenuEntries == null)
            {
                return;
            }
            // The session marshals onto this window's thread, so the handle must exist first.
            if (!this.IsHandleCreated)
            {
                var handle = this.Handle;
            }
            this.Session = new MenuInfoCreationSession(this, (DbManager)this.ObjectBag.DataBaseManager,
                this.CategoryNavigator, this.CategoryPagePrototype, this.MenuEntriesGrid, MenuEntries, null);
            this.Session.RecreatingMenuInfoSource += new EventHandler(this.Session_RecreatingMenuInfoSource);
            this.Session.ReadyForBinding += new EventHandler(this.Session_ReadyForBinding);
            this.MenuEntriesGrid.RowEnter += new DataGridViewCellEventHandler(this.Session.MenuInfoGrid_RowEnter);
            this.MenuEntriesGrid.RowPostPaint += new DataGridViewRowPostPaintEventHandler(this.Session.EntriesForCategory_RowPostPaint);
            this.Session.InitializeMenuSetupData();
        }

        private void Session_RecreatingMenuInfoSource(object sender, EventArgs e)
        {
            this.MenuEntriesGrid.DataSource = null;
        }

        private void Session_ReadyForBinding(object sender, EventArgs e)
        {
            this.MenuEntriesGrid.DataSource = this.Session.MenuInfoSource;
            // The grid sits on the selected category page; the session moves it on page changes.
            if (this.CategoryNavigator.SelectedPage != null && this.MenuEntriesGrid.Parent == null)
            {
                this.MenuEntriesGrid.Parent = this.CategoryNavigator.SelectedPage;
            }
        }

        /// <summary>
        /// Only the display text is shown; the other columns stay for the session, which reads
        /// them from the grid.
        /// </summary>
        private void MenuEntriesGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            foreach (DataGridViewColumn Column in this.MenuEntriesGrid.Columns)
            {
                Column.Visible = Column.Name == DisplayText_ColumnName;
                // Mono shares the width among hidden columns too: only the shown one fills
                Column.AutoSizeMode = Column.Visible ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.None;
            }
        }

        #endregion BuildPluginMenu

        #region Plugin-Aufruf

        private void MenuEntriesGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                // The window opens in its plug-in's domain while the button is still down: the grid
                // lets the mouse go first, else (Mono: one X connection per domain) it keeps every click.
                this.MenuEntriesGrid.Capture = false;
                this.RequestPlugin(e.RowIndex);
            }
        }

        private void MenuEntriesGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && this.MenuEntriesGrid.CurrentCellAddress.Y >= 0)
            {
                e.Handled = true;
                this.RequestPlugin(this.MenuEntriesGrid.CurrentCellAddress.Y);
            }
        }

        /// <summary>
        /// Separator rows open nothing; for an entry the index of its menu entry is passed on, and
        /// MenuPluginClick carries it to the host.
        /// </summary>
        private void RequestPlugin(int RowIndex)
        {
            if (this.Session == null || this.Session.IsSeperator(RowIndex))
            {
                return;
            }
            DataRowView Row = this.MenuEntriesGrid.Rows[RowIndex].DataBoundItem as DataRowView;
            if (Row == null || Row[CreationIndex_ColumnName] == DBNull.Value)
            {
                return;
            }
            this.OnPluginRequest((int)Row[CreationIndex_ColumnName]);
        }

        #endregion Plugin-Aufruf
    }
}
