/*
 * Shows a read-only grid bound to an OKBindingSource. It lists either the child rows of a relation
 * or a single column of the result table. The constructor decides which one: it sets IsRelation
 * from the attached table's child relations and, when the name is not a relation, resolves it to a
 * column through DataColumnParser.FindColumn. Connect binds only once and DisConnect unbinds, and
 * the Connected flag makes repeated calls do nothing, so the grid stays empty until Connect runs.
 */
using System;
using System.Data;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Tools
{
    /// <summary>
    /// Extra view of the search window (ExtraView.Grid): a read-only grid below the result list.
    /// When the configured name is a child relation of the result table, the grid lists the
    /// child rows of the current result row; otherwise it lists the configured column of the
    /// results.
    /// </summary>
    public class GridView : ExtraControlBase
    {
        private System.ComponentModel.IContainer components;
        private DataGridView Grid;
        private BindingSource GridSource;
        private bool Connected;
        private OKBindingSource Source;
        private string DataMember;
        /// <summary>
        /// Stays false when no table is attached or the name is empty; Connect then binds the whole
        /// source.
        /// </summary>
        private bool IsRelation;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Grid = new DataGridView();
            this.GridSource = new BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.Grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GridSource)).BeginInit();
            this.SuspendLayout();
            // 
            // Grid
            // 
            this.Grid.AllowUserToAddRows = false;
            this.Grid.AllowUserToDeleteRows = false;
            this.Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.Grid.BorderStyle = BorderStyle.None;
            this.Grid.Dock = DockStyle.Fill;
            this.Grid.Name = "Grid";
            this.Grid.ReadOnly = true;
            this.Grid.RowHeadersVisible = false;
            this.Grid.TabIndex = 0;
            // 
            // GridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Controls.Add(this.Grid);
            this.Name = "GridView";
            this.Size = new System.Drawing.Size(502, 220);
            ((System.ComponentModel.ISupportInitialize)(this.GridSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Grid)).EndInit();
            this.ResumeLayout(false);
        }

        private GridView()
        {
            InitializeComponent();
        }

        public GridView(OKBindingSource GridSource
            , OfficeKit.Shared.DataBaseSearch.ExtraViewSettings Settings)
            : this()
        {
            DrawBorder = false;
            HeaderText = Settings.HeaderText;
            Description = Settings.Description;
            Source = GridSource;
            DataMember = Settings.ViewColumnName;
            // A child relation of the attached table wins over a column of the same name.
            DataTable WorkingTable = DataTableInBindingSourceTools.GetAttachedDataTable(GridSource);
            if (WorkingTable != null && !string.IsNullOrEmpty(DataMember))
            {
                IsRelation = WorkingTable.ChildRelations.Contains(DataMember);
                if (!IsRelation)
                {
                    DataColumn Col = OfficeKit.Shared.DataColumnParser.FindColumn(DataMember, WorkingTable);
                    if (Col != null)
                    {
                        // Stores the column's actual ColumnName, so the exact string comparison
                        // with DataPropertyName in Connect can match.
                        DataMember = Col.ColumnName;
                    }
                }
            }
        }

        /// <summary>
        /// Binds the grid; until then it stays empty.
        /// </summary>
        public override void Connect()
        {
            if (Connected)
            {
                return;
            }
            Connected = true;
            if (IsRelation)
            {
                this.GridSource.DataSource = Source;
                // With DataMember set to the relation name, the BindingSource lists the related
                // child rows instead of the source's own rows.
                this.GridSource.DataMember = DataMember;
            }
            else
            {
                this.GridSource.DataSource = Source;
            }
            this.Grid.DataSource = this.GridSource;
            // The grid generates its columns when DataSource is set, so hiding happens afterwards.
            // If no column matches DataMember, every column ends up hidden.
            if (!IsRelation && !string.IsNullOrEmpty(DataMember))
            {
                foreach (DataGridViewColumn Column in this.Grid.Columns)
                {
                    Column.Visible = Column.DataPropertyName == DataMember;
                }
            }
        }

        public override void DisConnect()
        {
            if (!Connected)
            {
                return;
            }
            Connected = false;
            // Both sources are cleared, so a later Connect rebinds from scratch and generates the
            // columns again.
            this.Grid.DataSource = null;
            this.GridSource.DataSource = null;
        }
    }
}
