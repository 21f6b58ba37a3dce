namespace IxvoTia.Wo5.Vorgang
{
    partial class VorgangBezug
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows-Formular-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.BtnCancel = new IxvoTia.Wo5.GUITools.OKButton();
            this.BtnOk = new IxvoTia.Wo5.GUITools.OKButton();
            this.SplitContainer = new IxvoTia.Wo5.GUITools.OKSplitContainer();
            this.okSearchBar1 = new IxvoTia.Wo5.GUITools.OKSearchBar();
            this.okPreselectBar1 = new IxvoTia.Wo5.GUITools.OKPreselectBar();
            this.HGrpVorgaenge = new IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.okPanel1 = new IxvoTia.Wo5.GUITools.OKPanel();
            this.okSplitContainer1 = new IxvoTia.Wo5.GUITools.OKSplitContainer();
            this.DGVVorgaenge = new IxvoTia.Wo5.GUITools.OKGrid();
            this.DGVDetails = new IxvoTia.Wo5.GUITools.OKGrid();
            this.HGrpOptions = new IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.ChbKopfUndFußUebernehmen = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.ChbBenennungszeile = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.ChbLeerzeile = new IxvoTia.Wo5.GUITools.OKCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer.Panel1)).BeginInit();
            this.SplitContainer.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer.Panel2)).BeginInit();
            this.SplitContainer.Panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpVorgaenge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpVorgaenge.Panel)).BeginInit();
            this.HGrpVorgaenge.Panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.okPanel1)).BeginInit();
            this.okPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.okSplitContainer1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.okSplitContainer1.Panel1)).BeginInit();
            this.okSplitContainer1.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.okSplitContainer1.Panel2)).BeginInit();
            this.okSplitContainer1.Panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVVorgaenge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpOptions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpOptions.Panel)).BeginInit();
            this.HGrpOptions.Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(826, 532);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(90, 28);
            this.BtnCancel.TabIndex = 2;
            this.BtnCancel.Values.Text = "Abbrechen";
            // 
            // BtnOk
            // 
            this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOk.Location = new System.Drawing.Point(725, 532);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(90, 28);
            this.BtnOk.TabIndex = 1;
            this.BtnOk.Values.Text = "OK";
            // 
            // SplitContainer
            // 
            this.SplitContainer.ContainerBackStyle = ((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle)(52));
            this.SplitContainer.Cursor = System.Windows.Forms.Cursors.Default;
            this.SplitContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.SplitContainer.Location = new System.Drawing.Point(0, 0);
            this.SplitContainer.Name = "SplitContainer";
            this.SplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // SplitContainer.Panel1
            // 
            this.SplitContainer.Panel1.Controls.Add(this.okSearchBar1);
            this.SplitContainer.Panel1.Controls.Add(this.okPreselectBar1);
            this.SplitContainer.Panel1.Controls.Add(this.HGrpVorgaenge);
            this.SplitContainer.Panel1.Padding = new System.Windows.Forms.Padding(15, 42, 15, 0);
            this.SplitContainer.Panel1.StateCommon.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            // 
            // SplitContainer.Panel2
            // 
            this.SplitContainer.Panel2.Controls.Add(this.HGrpOptions);
            this.SplitContainer.Panel2.Padding = new System.Windows.Forms.Padding(15, 15, 15, 5);
            this.SplitContainer.Panel2.StateCommon.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.SplitContainer.Size = new System.Drawing.Size(931, 525);
            this.SplitContainer.SplitterDistance = 397;
            this.SplitContainer.TabIndex = 0;
            // 
            // okSearchBar1
            // 
            this.okSearchBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.okSearchBar1.BackColor = System.Drawing.Color.Gainsboro;
            this.okSearchBar1.CombinationColumns = new string[0];
            this.okSearchBar1.Location = new System.Drawing.Point(15, 3);
            this.okSearchBar1.Name = "okSearchBar1";
            this.okSearchBar1.SearchBarHeight = 40;
            this.okSearchBar1.ShowTopBorder = false;
            this.okSearchBar1.Size = new System.Drawing.Size(533, 40);
            this.okSearchBar1.TabIndex = 1;
            this.okSearchBar1.GUIRefreshNeeded += new System.EventHandler(this.okSearchBar1_GUIRefreshNeeded);
            // 
            // okPreselectBar1
            // 
            this.okPreselectBar1.Location = new System.Drawing.Point(542, 3);
            this.okPreselectBar1.Name = "okPreselectBar1";
            this.okPreselectBar1.PreselectBarHeight = 40;
            this.okPreselectBar1.ShowTopBorder = false;
            this.okPreselectBar1.Size = new System.Drawing.Size(374, 40);
            this.okPreselectBar1.TabIndex = 2;
            this.okPreselectBar1.PreselectChanged += new System.EventHandler(this.okPreselectBar1_ApplyPreselect);
            this.okPreselectBar1.ApplyPreselect += new IxvoTia.Wo5.GUITools.OKCombobox.EditButtonClickHandler(this.okPreselectBar1_ApplyPreselect);
            // 
            // HGrpVorgaenge
            // 
            this.HGrpVorgaenge.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HGrpVorgaenge.GroupBackStyle = ((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle)(21));
            this.HGrpVorgaenge.GroupBorderStyle = ((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle)(21));
            this.HGrpVorgaenge.HeaderVisibleSecondary = false;
            this.HGrpVorgaenge.Location = new System.Drawing.Point(15, 42);
            this.HGrpVorgaenge.Name = "HGrpVorgaenge";
            // 
            // HGrpVorgaenge.Panel
            // 
            this.HGrpVorgaenge.Panel.Controls.Add(this.okPanel1);
            this.HGrpVorgaenge.Size = new System.Drawing.Size(901, 355);
            this.HGrpVorgaenge.TabIndex = 0;
            this.HGrpVorgaenge.ValuesPrimary.Heading = "Vorgänge...";
            this.HGrpVorgaenge.ValuesPrimary.Image = null;
            // 
            // okPanel1
            // 
            this.okPanel1.Controls.Add(this.okSplitContainer1);
            this.okPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.okPanel1.Location = new System.Drawing.Point(0, 0);
            this.okPanel1.Name = "okPanel1";
            this.okPanel1.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.okPanel1.Size = new System.Drawing.Size(897, 327);
            this.okPanel1.StateCommon.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.okPanel1.TabIndex = 1;
            // 
            // okSplitContainer1
            // 
            this.okSplitContainer1.Cursor = System.Windows.Forms.Cursors.Default;
            this.okSplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.okSplitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.okSplitContainer1.Location = new System.Drawing.Point(0, 15);
            this.okSplitContainer1.Name = "okSplitContainer1";
            this.okSplitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // okSplitContainer1.Panel1
            // 
            this.okSplitContainer1.Panel1.Controls.Add(this.DGVVorgaenge);
            // 
            // okSplitContainer1.Panel2
            // 
            this.okSplitContainer1.Panel2.Controls.Add(this.DGVDetails);
            this.okSplitContainer1.Panel2.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.okSplitContainer1.Panel2.StateCommon.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.okSplitContainer1.Size = new System.Drawing.Size(897, 312);
            this.okSplitContainer1.SplitterDistance = 126;
            this.okSplitContainer1.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.okSplitContainer1.TabIndex = 1;
            // 
            // DGVVorgaenge
            // 
            this.DGVVorgaenge.AllowUserToOrderColumns = true;
            this.DGVVorgaenge.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVVorgaenge.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGVVorgaenge.DrawInfoNoData = false;
            this.DGVVorgaenge.Location = new System.Drawing.Point(0, 0);
            this.DGVVorgaenge.Name = "DGVVorgaenge";
            this.DGVVorgaenge.NonSortableMode = false;
            this.DGVVorgaenge.RowHeadersWidth = 20;
            this.DGVVorgaenge.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVVorgaenge.Size = new System.Drawing.Size(897, 126);
            this.DGVVorgaenge.TabIndex = 0;
            this.DGVVorgaenge.OwnBindingComplete += new System.EventHandler(this.DGVVorgaenge_OwnBindingComplete);
            // 
            // DGVDetails
            // 
            this.DGVDetails.AllowUserToAddRows = false;
            this.DGVDetails.AllowUserToDeleteRows = false;
            this.DGVDetails.AllowUserToOrderColumns = true;
            this.DGVDetails.AllowUserToResizeRows = false;
            this.DGVDetails.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGVDetails.DrawInfoNoData = false;
            this.DGVDetails.Location = new System.Drawing.Point(0, 15);
            this.DGVDetails.MultiSelect = false;
            this.DGVDetails.Name = "DGVDetails";
            this.DGVDetails.NonSortableMode = false;
            this.DGVDetails.ReadOnly = true;
            this.DGVDetails.RowHeadersVisible = false;
            this.DGVDetails.RowHeadersWidth = 20;
            this.DGVDetails.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVDetails.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetails.ShowRowErrors = false;
            this.DGVDetails.Size = new System.Drawing.Size(897, 166);
            this.DGVDetails.TabIndex = 0;
            // 
            // HGrpOptions
            // 
            this.HGrpOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HGrpOptions.GroupBackStyle = ((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle)(21));
            this.HGrpOptions.GroupBorderStyle = ((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle)(21));
            this.HGrpOptions.HeaderVisibleSecondary = false;
            this.HGrpOptions.Location = new System.Drawing.Point(15, 15);
            this.HGrpOptions.Name = "HGrpOptions";
            // 
            // HGrpOptions.Panel
            // 
            this.HGrpOptions.Panel.Controls.Add(this.ChbKopfUndFußUebernehmen);
            this.HGrpOptions.Panel.Controls.Add(this.ChbBenennungszeile);
            this.HGrpOptions.Panel.Controls.Add(this.ChbLeerzeile);
            this.HGrpOptions.Size = new System.Drawing.Size(901, 103);
            this.HGrpOptions.TabIndex = 0;
            this.HGrpOptions.ValuesPrimary.Heading = "Optionen";
            this.HGrpOptions.ValuesPrimary.Image = null;
            // 
            // ChbKopfUndFußUebernehmen
            // 
            this.ChbKopfUndFußUebernehmen.Location = new System.Drawing.Point(437, 18);
            this.ChbKopfUndFußUebernehmen.Name = "ChbKopfUndFußUebernehmen";
            this.ChbKopfUndFußUebernehmen.Size = new System.Drawing.Size(180, 16);
            this.ChbKopfUndFußUebernehmen.TabIndex = 2;
            this.ChbKopfUndFußUebernehmen.Values.Text = "Kopf und Fußtext übernehmen.";
            // 
            // ChbBenennungszeile
            // 
            this.ChbBenennungszeile.Location = new System.Drawing.Point(20, 41);
            this.ChbBenennungszeile.Name = "ChbBenennungszeile";
            this.ChbBenennungszeile.Size = new System.Drawing.Size(157, 16);
            this.ChbBenennungszeile.TabIndex = 1;
            this.ChbBenennungszeile.Values.Text = "Benennungszeile einfügen";
            // 
            // ChbLeerzeile
            // 
            this.ChbLeerzeile.Location = new System.Drawing.Point(20, 18);
            this.ChbLeerzeile.Name = "ChbLeerzeile";
            this.ChbLeerzeile.Size = new System.Drawing.Size(270, 16);
            this.ChbLeerzeile.TabIndex = 0;
            this.ChbLeerzeile.Values.Text = "Leerzeile vor jedem neuen Lieferschein einfügen.";
            // 
            // VorgangBezug
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.ClientSize = new System.Drawing.Size(931, 568);
            this.Controls.Add(this.SplitContainer);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.BtnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VorgangBezug";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Auf Vorgang beziehen";
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer.Panel1)).EndInit();
            this.SplitContainer.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer.Panel2)).EndInit();
            this.SplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpVorgaenge.Panel)).EndInit();
            this.HGrpVorgaenge.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.HGrpVorgaenge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.okPanel1)).EndInit();
            this.okPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.okSplitContainer1.Panel1)).EndInit();
            this.okSplitContainer1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.okSplitContainer1.Panel2)).EndInit();
            this.okSplitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.okSplitContainer1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVVorgaenge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpOptions.Panel)).EndInit();
            this.HGrpOptions.Panel.ResumeLayout(false);
            this.HGrpOptions.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpOptions)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private GUITools.OKButton BtnCancel;
        private GUITools.OKButton BtnOk;
        private GUITools.OKHeaderGroupForMask HGrpOptions;
        public GUITools.OKSplitContainer SplitContainer;
        public GUITools.OKHeaderGroupForMask HGrpVorgaenge;
        public GUITools.OKGrid DGVVorgaenge;
        internal GUITools.OKCheckBox ChbBenennungszeile;
        internal GUITools.OKCheckBox ChbLeerzeile;
        private GUITools.OKPanel okPanel1;
        private GUITools.OKSplitContainer okSplitContainer1;
        public GUITools.OKGrid DGVDetails;
        private GUITools.OKSearchBar okSearchBar1;
        private GUITools.OKPreselectBar okPreselectBar1;
        internal GUITools.OKCheckBox ChbKopfUndFußUebernehmen;


    }


}
