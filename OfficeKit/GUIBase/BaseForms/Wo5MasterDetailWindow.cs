using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
    /// <summary>
    /// Main window with a master list above a detail area: the page navigator of the master
    /// pages, a search bar and a preselection bar side by side beneath it, and a split container
    /// whose upper panel holds the master grid and whose lower panel holds the details.
    /// </summary>
    public class Wo5MasterDetailWindow : Wo5MainWindow
    {
        #region Felder und Eigenschaften

        /// <summary>
        /// Width of the edge line between the content area and the button bar.
        /// </summary>
        private const int OkBorderEdgeButtonBarWidth = 3;

        /// <summary>
        /// The master grid and its footer keep at least this many pixels when the splitter is
        /// dragged.
        /// </summary>
        private const int SplitContainerMasterDetailMinSplitterDistance = 140;

        private bool _ShowOkNavigatorContent = true;
        private bool _ShowOkSearchBarMaster = true;
        private bool _ShowOkPreselectBarMaster = true;

        /// <summary>
        /// Counts the plugin calls handed out by GetPluginCall; each gets its own number.
        /// </summary>
        private int _LocalMenueIdentifier;

        #region Designer

        protected OKNavigator OkNavigatorContent;
        protected OKSearchBar OkSearchBarMaster;
        protected OKPreselectBar OkPreselectBarMaster;
        protected OKBorderEdge BorderSearchPreselectBottom;
        protected OKSplitContainer OkSplitContainerMasterDetail;

        #endregion

        /// <summary>
        /// Determine if the navigator with the master pages is shown. Without it the search and
        /// preselection bars move to the top of the content area.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("KIT.Appearance")]
        [Description("Determine if the navigator with the master pages is shown or not.")]
        public bool ShowOkNavigatorContent
        {
            get { return this._ShowOkNavigatorContent; }
            set
            {
                if (value != this._ShowOkNavigatorContent)
                {
                    this._ShowOkNavigatorContent = value;
                    this.AdjustLayout();
                }
            }
        }

        /// <summary>
        /// Determine if the search bar of the master list is shown. Without it the preselection
        /// bar stays on its own at the right.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("KIT.Appearance")]
        [Description("Determine if the search bar of the master list is shown or not.")]
        public bool ShowOkSearchBarMaster
        {
            get { return this._ShowOkSearchBarMaster; }
            set
            {
                if (value != this._ShowOkSearchBarMaster)
                {
                    this._ShowOkSearchBarMaster = value;
                    this.AdjustLayout();
                }
            }
        }

        /// <summary>
        /// Determine if the preselection bar is shown. Without it the search bar takes the whole
        /// width.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("KIT.Appearance")]
        [Description("Determine if the preselection bar of the master list is shown or not.")]
        public bool ShowOkPreselectBarMaster
        {
            get { return this._ShowOkPreselectBarMaster; }
            set
            {
                if (value != this._ShowOkPreselectBarMaster)
                {
                    this._ShowOkPreselectBarMaster = value;
                    this.AdjustLayout();
                }
            }
        }

        #endregion

        #region Konstruktor und InitializeComponent

        public Wo5MasterDetailWindow()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.OkNavigatorContent = new OKNavigator();
            this.OkSearchBarMaster = new OKSearchBar();
            this.OkPreselectBarMaster = new OKPreselectBar();
            this.BorderSearchPreselectBottom = new OKBorderEdge();
            this.OkSplitContainerMasterDetail = new OKSplitContainer();
            ((ISupportInitialize)(this.OkHeaderGroupMain)).BeginInit();
            this.OkHeaderGroupMain.Panel.SuspendLayout();
            this.OkHeaderGroupMain.SuspendLayout();
            ((ISupportInitialize)(this.OkNavigatorContent)).BeginInit();
            ((ISupportInitialize)(this.OkSplitContainerMasterDetail)).BeginInit();
            this.OkSplitContainerMasterDetail.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkHeaderGroupMain.Panel
            // 
            this.OkHeaderGroupMain.Panel.Controls.Add(this.OkSplitContainerMasterDetail);
            this.OkHeaderGroupMain.Panel.Controls.Add(this.BorderSearchPreselectBottom);
            this.OkHeaderGroupMain.Panel.Controls.Add(this.OkPreselectBarMaster);
            this.OkHeaderGroupMain.Panel.Controls.Add(this.OkSearchBarMaster);
            this.OkHeaderGroupMain.Panel.Controls.Add(this.OkNavigatorContent);
            this.OkHeaderGroupMain.Resize += new EventHandler(this.OkHeaderGroupMain_Resize);
            // 
            // OkNavigatorContent
            // 
            this.OkNavigatorContent.Location = new Point(0, 0);
            this.OkNavigatorContent.Name = "OkNavigatorContent";
            this.OkNavigatorContent.Size = new Size(903, 33);
            this.OkNavigatorContent.TabIndex = 0;
            // 
            // OkSearchBarMaster
            // 
            this.OkSearchBarMaster.Location = new Point(0, 33);
            this.OkSearchBarMaster.Name = "OkSearchBarMaster";
            this.OkSearchBarMaster.Size = new Size(554, 55);
            this.OkSearchBarMaster.TabIndex = 1;
            // 
            // OkPreselectBarMaster
            // 
            this.OkPreselectBarMaster.Location = new Point(554, 33);
            this.OkPreselectBarMaster.Name = "OkPreselectBarMaster";
            this.OkPreselectBarMaster.Size = new Size(349, 55);
            this.OkPreselectBarMaster.TabIndex = 2;
            // 
            // BorderSearchPreselectBottom
            // 
            this.BorderSearchPreselectBottom.Location = new Point(0, 88);
            this.BorderSearchPreselectBottom.Name = "BorderSearchPreselectBottom";
            this.BorderSearchPreselectBottom.Size = new Size(903, 1);
            // 
            // OkSplitContainerMasterDetail
            // 
            this.OkSplitContainerMasterDetail.Location = new Point(0, 89);
            this.OkSplitContainerMasterDetail.Name = "OkSplitContainerMasterDetail";
            this.OkSplitContainerMasterDetail.Orientation = Orientation.Horizontal;
            this.OkSplitContainerMasterDetail.Size = new Size(903, 557);
            this.OkSplitContainerMasterDetail.TabIndex = 3;
            this.OkSplitContainerMasterDetail.SplitterMoved += new SplitterEventHandler(this.SplitContainerMasterDetail_SplitterMoved);
            // 
            // Wo5MasterDetailWindow
            // 
            this.Name = "Wo5MasterDetailWindow";
            ((ISupportInitialize)(this.OkNavigatorContent)).EndInit();
            ((ISupportInitialize)(this.OkSplitContainerMasterDetail)).EndInit();
            this.OkSplitContainerMasterDetail.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.ResumeLayout(false);
            ((ISupportInitialize)(this.OkHeaderGroupMain)).EndInit();
            this.OkHeaderGroupMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Layout

        protected override void CustomLayout()
        {
            base.CustomLayout();
            this.AdjustLayout();
        }

        /// <summary>
        /// Stacks navigator, search and preselection bars, their bottom edge and the split
        /// container in the content area, leaving room for the button bar on the right.
        /// </summary>
        private void AdjustLayout()
        {
            if (this.OkSplitContainerMasterDetail == null)
            {
                return;
            }
            this.SuspendLayout();
            try
            {
                int ContentWidth = this.OkHeaderGroupMain.Panel.Width - OkBorderEdgeButtonBarWidth - this.OkPanelButtonBar.Width;
                int Top = 0;

                this.OkNavigatorContent.Visible = this._ShowOkNavigatorContent;
                if (this._ShowOkNavigatorContent)
                {
                    this.OkNavigatorContent.Location = new Point(0, 0);
                    this.OkNavigatorContent.Width = ContentWidth;
                    this.OkNavigatorContent.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    Top = this.OkNavigatorContent.Height;
                }

                // The search bar gets the width the preselection bar leaves over.
                this.OkSearchBarMaster.Visible = this._ShowOkSearchBarMaster;
                this.OkPreselectBarMaster.Visible = this._ShowOkPreselectBarMaster;
                int SearchBarWidth = this._ShowOkPreselectBarMaster ? ContentWidth - this.OkPreselectBarMaster.Width : ContentWidth;
                int BarHeight = 0;
                if (this._ShowOkSearchBarMaster)
                {
                    this.OkSearchBarMaster.Location = new Point(0, Top);
                    this.OkSearchBarMaster.Width = SearchBarWidth;
                    this.OkSearchBarMaster.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    BarHeight = this.OkSearchBarMaster.Height;
                }
                if (this._ShowOkPreselectBarMaster)
                {
                    this.OkPreselectBarMaster.Location = new Point(SearchBarWidth, Top);
                    this.OkPreselectBarMaster.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    BarHeight = Math.Max(BarHeight, this.OkPreselectBarMaster.Height);
                }
                Top += BarHeight;

                // The edge line below the bars goes with them.
                this.BorderSearchPreselectBottom.Visible = BarHeight > 0;
                if (BarHeight > 0)
                {
                    this.BorderSearchPreselectBottom.Location = new Point(0, Top);
                    this.BorderSearchPreselectBottom.Width = ContentWidth;
                    this.BorderSearchPreselectBottom.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    Top += this.BorderSearchPreselectBottom.Height;
                }

                this.OkSplitContainerMasterDetail.Location = new Point(0, Top);
                this.OkSplitContainerMasterDetail.Width = ContentWidth;
                this.OkSplitContainerMasterDetail.Height = Math.Max(0, this.OkHeaderGroupMain.Panel.Height - Top);
                this.OkSplitContainerMasterDetail.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                this.OkBorderEdgeButtonBar.BringToFront();
            }
            finally
            {
                this.ResumeLayout(false);
            }
        }

        private void OkHeaderGroupMain_Resize(object sender, EventArgs e)
        {
            this.AdjustLayout();
        }

        /// <summary>
        /// Keeps the master grid from being pushed below its minimum height when the splitter is
        /// dragged.
        /// </summary>
        protected virtual void SplitContainerMasterDetail_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (this.OkSplitContainerMasterDetail.SplitterDistance < SplitContainerMasterDetailMinSplitterDistance)
            {
                this.OkSplitContainerMasterDetail.SplitterDistance = SplitContainerMasterDetailMinSplitterDistance;
            }
        }

        #endregion

        #region Plugin-Aufruf

        /// <summary>
        /// Describes the call of a plugin for a menu item: the creation id is built from the
        /// parts, and each call gets its own local menu number.
        /// </summary>
        protected PluginCall GetPluginCall(string pluginId, string configIdPraefix, string idDiv, string configIdFragment, Wo5MainWindow.CallMode mode, OKGrid dgv, string colId_ColumnName)
        {
            return new PluginCall(pluginId, configIdPraefix, idDiv, configIdFragment, mode, dgv, colId_ColumnName, ++this._LocalMenueIdentifier);
        }

        /// <summary>
        /// The same call with a local menu number the caller chooses (027 tags its follow-up
        /// document entries with their menu identifier).
        /// </summary>
        protected PluginCall GetPluginCall(string pluginId, string configIdPraefix, string idDiv, string configIdFragment, Wo5MainWindow.CallMode mode, OKGrid dgv, string colId_ColumnName, int LocalMenueIdentifier)
        {
            return new PluginCall(pluginId, configIdPraefix, idDiv, configIdFragment, mode, dgv, colId_ColumnName, LocalMenueIdentifier);
        }

        #endregion

        #region Data-Set Hooks

        /// <summary>
        /// Gives auxiliary data a subclass keeps for a table of a data set; the base keeps none and
        /// returns null.
        /// </summary>
        protected virtual object DataSet_TryGetAux(string DataSetKey, string TableName)
        {
            return null;
        }

        #endregion
    }
}
