using System;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Tools
{
    partial class Suche
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private OKSearchBar SearchBar;
        private OKPanel ButtonContainer;
        private OKButton OkButtonCancel;
        private OKButton OkButtonOk;
        private OKButton OkButtonDelete;
        private OKButton OkButtonEdit;
        private OKSplitButton OkButtonNewSplit;
        private OKCommand CmdOk;
        private OKCommand CmdCancel;
        private OKCommand CmdNew;
        private OKCommand CmdEdit;
        private OKCommand CmdDelete;
        private OKCommand CmdSearch;
        private OKSplitContainer okSplitContainer1;
        private OKPanel okPnlSpecializedControl;
        private OKGroup SearchG;
        private OKCheckButton CheckButtonNew;
        private OKBorderEdge DivSearchNew;
        private OKGrid SearchDataGridView;
        private OKBorderEdge DivDropDownSearchDescription;
        private OKLabel DescriptionDropDownSearch;
        private OKButton OkButtonNew;
        private OKCheckBox CbxInitWithFullSet;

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

            if (disposing)
            {
                if (InjectDb != null)
                {
                    InjectDb.Dispose();
                }

                if (DbSearch != null)
                {
                    DbSearch.Cleanup();
                    DbSearch = null;
                }
            }

            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new IxvoTia.Wo5.GUITools.Properties.PlaceholderComponentResourceManager(typeof(Suche));
            this.ButtonContainer = new OKPanel();
            this.OkButtonNew = new OKButton();
            this.CmdNew = new OKCommand();
            this.OkButtonDelete = new OKButton();
            this.CmdDelete = new OKCommand();
            this.OkButtonEdit = new OKButton();
            this.CmdEdit = new OKCommand();
            this.OkButtonNewSplit = new OKSplitButton();
            this.OkButtonOk = new OKButton();
            this.CmdOk = new OKCommand();
            this.OkButtonCancel = new OKButton();
            this.CmdCancel = new OKCommand();
            this.SearchBar = new OKSearchBar();
            this.CmdSearch = new OKCommand();
            this.okSplitContainer1 = new OKSplitContainer();
            this.SearchG = new OKGroup();
            this.DescriptionDropDownSearch = new OKLabel();
            this.DivDropDownSearchDescription = new OKBorderEdge();
            this.CheckButtonNew = new OKCheckButton();
            this.DivSearchNew = new OKBorderEdge();
            this.SearchDataGridView = new OKGrid();
            this.okPnlSpecializedControl = new OKPanel();
            this.CbxInitWithFullSet = new OKCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.ButtonContainer)).BeginInit();
            this.ButtonContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.okSplitContainer1)).BeginInit();
            this.okSplitContainer1.Panel1.SuspendLayout();
            this.okSplitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SearchG)).BeginInit();
            this.SearchG.Panel.SuspendLayout();
            this.SearchG.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SearchDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.okPnlSpecializedControl)).BeginInit();
            this.SuspendLayout();

            // ButtonContainer
            this.ButtonContainer.Controls.Add(this.OkButtonNew);
            this.ButtonContainer.Controls.Add(this.OkButtonDelete);
            this.ButtonContainer.Controls.Add(this.OkButtonEdit);
            this.ButtonContainer.Controls.Add(this.OkButtonNewSplit);
            this.ButtonContainer.Controls.Add(this.OkButtonOk);
            this.ButtonContainer.Controls.Add(this.OkButtonCancel);
            this.ButtonContainer.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ButtonContainer.Location = new System.Drawing.Point(0, 452);
            this.ButtonContainer.Name = "ButtonContainer";
            this.ButtonContainer.Size = new System.Drawing.Size(665, 45);
            this.ButtonContainer.TabIndex = 1;
            
            // OkButtonNew
            this.OkButtonNew.KryptonCommand = this.CmdNew;
            this.OkButtonNew.Location = new System.Drawing.Point(7, 8);
            this.OkButtonNew.Name = "OkButtonNew";
            this.OkButtonNew.Size = new System.Drawing.Size(114, 29);
            this.OkButtonNew.TabIndex = 2;
            this.OkButtonNew.Values.Text = "okButton1";
            
            // CmdNew
            this.CmdNew.ActiveForAutomaticMenuGeneration = true;
            this.CmdNew.ExtraText = "";
            this.CmdNew.ImageLarge = null;
            this.CmdNew.ImageSmall = global::IxvoTia.Wo5.Tools.Properties.Resources.FileNew_16;
            this.CmdNew.ShortcutKeyDisplayString = "";
            this.CmdNew.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdNew.Text = "Neu...";
            this.CmdNew.TextLine1 = "";
            this.CmdNew.TextLine2 = "";
            this.CmdNew.Execute += new System.EventHandler(this.CmdNew_Execute);
            
            // OkButtonDelete
            this.OkButtonDelete.ButtonStyle = ButtonStyle.Custom1;
            this.OkButtonDelete.Enabled = false;
            this.OkButtonDelete.KryptonCommand = this.CmdDelete;
            this.OkButtonDelete.Location = new System.Drawing.Point(247, 8);
            this.OkButtonDelete.Name = "OkButtonDelete";
            this.OkButtonDelete.Size = new System.Drawing.Size(114, 29);
            this.OkButtonDelete.TabIndex = 4;
            this.OkButtonDelete.Values.Text = "okButton2";
            this.OkButtonDelete.Visible = false;
            
            // CmdDelete
            this.CmdDelete.ActiveForAutomaticMenuGeneration = true;
            this.CmdDelete.ExtraText = "";
            this.CmdDelete.ImageLarge = null;
            this.CmdDelete.ImageSmall = global::IxvoTia.Wo5.Tools.Properties.Resources.FileDelete_16;
            this.CmdDelete.ShortcutKeyDisplayString = "";
            this.CmdDelete.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdDelete.Text = "Löschen...";
            this.CmdDelete.TextLine1 = "";
            this.CmdDelete.TextLine2 = "";
            this.CmdDelete.Execute += new System.EventHandler(this.CmdDelete_Execute);
            
            // OkButtonEdit
            this.OkButtonEdit.ButtonStyle = ButtonStyle.Custom1;
            this.OkButtonEdit.KryptonCommand = this.CmdEdit;
            this.OkButtonEdit.Location = new System.Drawing.Point(127, 8);
            this.OkButtonEdit.Name = "OkButtonEdit";
            this.OkButtonEdit.Size = new System.Drawing.Size(114, 29);
            this.OkButtonEdit.TabIndex = 3;
            this.OkButtonEdit.Values.Text = "okButton2";
            
            // CmdEdit
            this.CmdEdit.ActiveForAutomaticMenuGeneration = true;
            this.CmdEdit.ExtraText = "";
            this.CmdEdit.ImageLarge = null;
            this.CmdEdit.ImageSmall = global::IxvoTia.Wo5.Tools.Properties.Resources.FileEdit_16;
            this.CmdEdit.ShortcutKeyDisplayString = "";
            this.CmdEdit.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdEdit.Text = "Bearbeiten...";
            this.CmdEdit.TextLine1 = "";
            this.CmdEdit.TextLine2 = "";
            this.CmdEdit.Execute += new System.EventHandler(this.CmdEdit_Execute);
            
            // OkButtonNewSplit
            this.OkButtonNewSplit.ButtonStyle = ButtonStyle.Custom1;
            this.OkButtonNewSplit.KryptonCommand = this.CmdNew;
            this.OkButtonNewSplit.Location = new System.Drawing.Point(7, 8);
            this.OkButtonNewSplit.Name = "OkButtonNewSplit";
            this.OkButtonNewSplit.Size = new System.Drawing.Size(114, 29);
            this.OkButtonNewSplit.Splitter = false;
            this.OkButtonNewSplit.TabIndex = 2;
            this.OkButtonNewSplit.Values.Text = "okButton2";
            
            // OkButtonOk
            this.OkButtonOk.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.OkButtonOk.KryptonCommand = this.CmdOk;
            this.OkButtonOk.Location = new System.Drawing.Point(424, 8);
            this.OkButtonOk.Name = "OkButtonOk";
            this.OkButtonOk.Size = new System.Drawing.Size(114, 29);
            this.OkButtonOk.TabIndex = 0;
            this.OkButtonOk.Values.Text = "okButton2";
            
            // CmdOk
            this.CmdOk.ActiveForAutomaticMenuGeneration = true;
            this.CmdOk.ExtraText = "";
            this.CmdOk.ImageLarge = null;
            this.CmdOk.ImageSmall = global::IxvoTia.Wo5.Tools.Properties.Resources.Check_16;
            this.CmdOk.ShortcutKeyDisplayString = "";
            this.CmdOk.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdOk.Text = "OK";
            this.CmdOk.TextLine1 = "";
            this.CmdOk.TextLine2 = "";
            this.CmdOk.Execute += new System.EventHandler(this.CmdOk_Execute);
            
            // OkButtonCancel
            this.OkButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.OkButtonCancel.KryptonCommand = this.CmdCancel;
            this.OkButtonCancel.Location = new System.Drawing.Point(544, 8);
            this.OkButtonCancel.Name = "OkButtonCancel";
            this.OkButtonCancel.Size = new System.Drawing.Size(114, 29);
            this.OkButtonCancel.TabIndex = 1;
            this.OkButtonCancel.Values.Text = "okButton1";
            
            // CmdCancel
            this.CmdCancel.ActiveForAutomaticMenuGeneration = true;
            this.CmdCancel.ExtraText = "";
            this.CmdCancel.ImageLarge = null;
            this.CmdCancel.ImageSmall = null;
            this.CmdCancel.ShortcutKeyDisplayString = "";
            this.CmdCancel.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdCancel.Text = "Abbrechen";
            this.CmdCancel.TextLine1 = "";
            this.CmdCancel.TextLine2 = "";
            this.CmdCancel.Execute += new System.EventHandler(this.CmdCancel_Execute);
            
            // SearchBar
            this.SearchBar.BackColor = System.Drawing.Color.Gainsboro;
            this.SearchBar.CombinationColumns = new string[] {  };
            this.SearchBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.SearchBar.Location = new System.Drawing.Point(0, 0);
            this.SearchBar.Name = "SearchBar";
            this.SearchBar.SearchBarHeight = 40;
            this.SearchBar.ShowTopBorder = false;
            this.SearchBar.Size = new System.Drawing.Size(665, 40);
            this.SearchBar.TabIndex = 0;
            
            // CmdSearch
            this.CmdSearch.ActiveForAutomaticMenuGeneration = true;
            this.CmdSearch.ExtraText = "";
            this.CmdSearch.ImageLarge = null;
            this.CmdSearch.ImageSmall = null;
            this.CmdSearch.ShortcutKeyDisplayString = "";
            this.CmdSearch.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdSearch.Text = "okCommand1";
            this.CmdSearch.TextLine1 = "";
            this.CmdSearch.TextLine2 = "";
            this.CmdSearch.Execute += new System.EventHandler(this.CmdSearch_Execute);
            
            // okSplitContainer1
            this.okSplitContainer1.Cursor = System.Windows.Forms.Cursors.Default;
            this.okSplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.okSplitContainer1.Location = new System.Drawing.Point(0, 40);
            this.okSplitContainer1.Name = "okSplitContainer1";
            this.okSplitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.okSplitContainer1.Panel1.Controls.Add(this.SearchG);
            this.okSplitContainer1.Panel1.Controls.Add(this.okPnlSpecializedControl);
            this.okSplitContainer1.Size = new System.Drawing.Size(665, 412);
            this.okSplitContainer1.SplitterDistance = 228;
            this.okSplitContainer1.TabIndex = 2;
            
            // SearchG
            this.SearchG.Location = new System.Drawing.Point(12, 25);
            this.SearchG.Name = "SearchG";

            this.SearchG.Panel.Controls.Add(this.DescriptionDropDownSearch);
            this.SearchG.Panel.Controls.Add(this.DivDropDownSearchDescription);
            this.SearchG.Panel.Controls.Add(this.CheckButtonNew);
            this.SearchG.Panel.Controls.Add(this.DivSearchNew);
            this.SearchG.Panel.Controls.Add(this.SearchDataGridView);
            this.SearchG.Size = new System.Drawing.Size(162, 181);
            this.SearchG.TabIndex = 7;
            
            // DescriptionDropDownSearch
            this.DescriptionDropDownSearch.AutoSize = false;
            this.DescriptionDropDownSearch.Location = new System.Drawing.Point(0, 103);
            this.DescriptionDropDownSearch.Name = "DescriptionDropDownSearch";
            this.DescriptionDropDownSearch.Size = new System.Drawing.Size(160, 76);
            this.DescriptionDropDownSearch.TabIndex = 12;
            this.DescriptionDropDownSearch.TabStop = false;
            this.DescriptionDropDownSearch.Values.Text = "";
            
            // DivDropDownSearchDescription
            this.DivDropDownSearchDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.DivDropDownSearchDescription.Location = new System.Drawing.Point(0, 1);
            this.DivDropDownSearchDescription.Name = "DivDropDownSearchDescription";
            this.DivDropDownSearchDescription.Size = new System.Drawing.Size(160, 1);
            this.DivDropDownSearchDescription.TabIndex = 11;
            this.DivDropDownSearchDescription.TabStop = false;
            this.DivDropDownSearchDescription.Text = "okBorderEdge1";
            
            // CheckButtonNew
            this.CheckButtonNew.ButtonStyle = ButtonStyle.NavigatorMini;
            this.CheckButtonNew.Location = new System.Drawing.Point(0, 75);
            this.CheckButtonNew.Name = "CheckButtonNew";
            this.CheckButtonNew.Size = new System.Drawing.Size(160, 27);
            this.CheckButtonNew.TabIndex = 10;
            this.CheckButtonNew.Values.Text = "AdditionalNew";
            
            // DivSearchNew
            this.DivSearchNew.Dock = System.Windows.Forms.DockStyle.Top;
            this.DivSearchNew.Location = new System.Drawing.Point(0, 0);
            this.DivSearchNew.Name = "DivSearchNew";
            this.DivSearchNew.Size = new System.Drawing.Size(160, 1);
            this.DivSearchNew.TabIndex = 9;
            this.DivSearchNew.TabStop = false;
            this.DivSearchNew.Text = "okBorderEdge1";
            
            // SearchDataGridView
            this.SearchDataGridView.AllowUserToAddRows = false;
            this.SearchDataGridView.AllowUserToDeleteRows = false;
            this.SearchDataGridView.AllowUserToOrderColumns = true;
            this.SearchDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.SearchDataGridView.DrawInfoNoData = false;
            this.SearchDataGridView.Location = new System.Drawing.Point(0, 0);
            this.SearchDataGridView.MultiSelect = false;
            this.SearchDataGridView.Name = "SearchDataGridView";
            this.SearchDataGridView.NonSortableMode = false;
            this.SearchDataGridView.ReadOnly = true;
            this.SearchDataGridView.RowHeadersVisible = false;
            this.SearchDataGridView.RowHeadersWidth = 20;
            this.SearchDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.SearchDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.SearchDataGridView.Size = new System.Drawing.Size(160, 74);
            this.SearchDataGridView.TabIndex = 3;
            this.SearchDataGridView.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.SearchDataGridView_CellMouseDoubleClick);
            this.SearchDataGridView.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.SearchDataGridView_RowPrePaint);
            
            // okPnlSpecializedControl
            this.okPnlSpecializedControl.Location = new System.Drawing.Point(502, 0);
            this.okPnlSpecializedControl.Name = "okPnlSpecializedControl";
            this.okPnlSpecializedControl.Size = new System.Drawing.Size(163, 226);
            this.okPnlSpecializedControl.StateCommon.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.okPnlSpecializedControl.TabIndex = 0;
            
            // CbxInitWithFullSet
            this.CbxInitWithFullSet.Location = new System.Drawing.Point(544, 12);
            this.CbxInitWithFullSet.Name = "CbxInitWithFullSet";
            this.CbxInitWithFullSet.Size = new System.Drawing.Size(106, 16);
            this.CbxInitWithFullSet.TabIndex = 1;
            this.CbxInitWithFullSet.Values.Text = "sofort alle Daten";
            
            // Suche
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(665, 497);
            this.ControlBox = false;
            this.Controls.Add(this.CbxInitWithFullSet);
            this.Controls.Add(this.okSplitContainer1);
            this.Controls.Add(this.ButtonContainer);
            this.Controls.Add(this.SearchBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(640, 420);
            this.Name = "Suche";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Suche";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.ButtonContainer)).EndInit();
            this.ButtonContainer.ResumeLayout(false);
            this.okSplitContainer1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.okSplitContainer1)).EndInit();
            this.okSplitContainer1.ResumeLayout(false);
            this.SearchG.Panel.ResumeLayout(false);
            this.SearchG.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SearchG)).EndInit();
            this.SearchG.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SearchDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.okPnlSpecializedControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
