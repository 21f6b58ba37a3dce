using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Base of the extra views and selection controls the search window shows beside or below
    /// its result grid: a header text and a description drawn above the content, an optional
    /// border, and Connect/DisConnect for views that follow the current search result only while
    /// they are shown.
    /// </summary>
    public class ExtraControlBase : UserControl
    {
        private string _HeaderText = string.Empty;
        private string _Description = string.Empty;
        private bool _DrawBorder = true;

        /// <summary>
        /// Holds the content of the view, below the header and inside the border.
        /// </summary>
        protected OKPanel okPnlExtra;

        public ExtraControlBase()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            okPnlExtra = new OKPanel();
            okPnlExtra.Name = "okPnlExtra";
            okPnlExtra.Dock = DockStyle.Fill;
            Controls.Add(okPnlExtra);
            UpdatePadding();
        }

        public ExtraControlBase(string HeaderText, string Description)
            : this()
        {
            this.HeaderText = HeaderText;
            this.Description = Description;
        }

        [Category("KIT.Appearance"), DefaultValue("")]
        public string HeaderText
        {
            get { return _HeaderText; }
            set { _HeaderText = value ?? string.Empty; UpdatePadding(); Invalidate(); }
        }

        [Category("KIT.Appearance"), DefaultValue("")]
        public string Description
        {
            get { return _Description; }
            set { _Description = value ?? string.Empty; UpdatePadding(); Invalidate(); }
        }

        [Category("KIT.Appearance"), DefaultValue(true)]
        public bool DrawBorder
        {
            get { return _DrawBorder; }
            set { _DrawBorder = value; UpdatePadding(); Invalidate(); }
        }

        /// <summary>
        /// The configured column name matched to the column of the table attached to Source, as its
        /// exact ColumnName ("Text" finds "_i_Text"); without a table or a match, the name unchanged.
        /// </summary>
        protected static string AttachedColumnName(BindingSource Source, string Name)
        {
            DataTable WorkingTable = DataTableInBindingSourceTools.GetAttachedDataTable(Source);
            DataColumn Col = WorkingTable == null ? null : IxvoTia.OfficeKit.Shared.DataColumnParser.FindColumn(Name, WorkingTable);
            return Col != null ? Col.ColumnName : Name;
        }

        /// <summary>
        /// The view starts following the search result.
        /// </summary>
        public virtual void Connect()
        {
        }

        /// <summary>
        /// The view stops following the search result.
        /// </summary>
        public virtual void DisConnect()
        {
        }

        private int HeaderHeight
        {
            get
            {
                int height = 0;
                if (_HeaderText.Length > 0)
                    height += Font.Height + 4;
                if (_Description.Length > 0)
                    height += Font.Height + 2;
                return height;
            }
        }

        /// <summary>
        /// Docked content stays below the header and inside the border.
        /// </summary>
        private void UpdatePadding()
        {
            int border = _DrawBorder ? 1 : 0;
            Padding = new Padding(border, border + HeaderHeight, border, border);
        }

        /// <summary>
        /// Content docked straight onto the view rather than into okPnlExtra goes in front of the panel.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (okPnlExtra != null && e.Control != okPnlExtra)
                e.Control.BringToFront();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdatePadding();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int border = _DrawBorder ? 1 : 0;
            int y = border + 2;
            if (_HeaderText.Length > 0)
            {
                using (Font bold = new Font(Font, FontStyle.Bold))
                    TextRenderer.DrawText(e.Graphics, _HeaderText, bold, new Rectangle(border + 4, y, Width - 2 * border - 8, Font.Height + 2), ForeColor, TextFormatFlags.EndEllipsis);
                y += Font.Height + 4;
            }
            if (_Description.Length > 0)
            {
                TextRenderer.DrawText(e.Graphics, _Description, Font, new Rectangle(border + 4, y, Width - 2 * border - 8, Font.Height), SystemColors.GrayText, TextFormatFlags.EndEllipsis);
            }
            if (_DrawBorder)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
