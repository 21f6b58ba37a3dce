using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools;
using Xunit;

namespace IxvoTia.Tests.Part019
{
    /// <summary>
    /// A list grid wider than its window, with hidden columns before the last one (as the day list of own transfers
    /// with its tick column): the horizontal scroll bar brings the last column into view and a click there keeps it in
    /// view, as in WinForms.
    /// </summary>
    public class GridScrollTests
    {
        static void Click(Control On, System.Drawing.Point At)
        {
            foreach (string step in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(On, new object[] { new MouseEventArgs(MouseButtons.Left, 1, At.X, At.Y, 0) });
        }

        [Fact]
        public void TheScrollBarBringsTheLastColumnIntoViewAndAClickThereKeepsIt()
        {
            using (var form = new Form { Width = 500, Height = 300 })
            {
                var t = new DataTable("T");
                for (int i = 0; i < 10; i++) t.Columns.Add("_v_c" + i, typeof(string));
                t.Columns.Add("_vw_f_X", typeof(bool));
                t.Rows.Add("a");
                t.Rows.Add("b");
                var grid = new OKGrid { Dock = DockStyle.Fill, AllowUserToAddRows = false, EditMode = DataGridViewEditMode.EditOnEnter };
                var list = new OKBindingSource { DataSource = new DataSet { Tables = { t } }, DataMember = "T" };
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = list;
                list.ResetBindings(false);
                Application.DoEvents();
                for (int i = 0; i < 6; i++) grid.Columns[i].Visible = false;
                Application.DoEvents();
                DataGridViewColumn tick = grid.Columns["_vw_f_X"];
                Func<int> right = () => grid.GetCellDisplayRectangle(tick.Index, 0, false).Right;
                Assert.True(right() <= 0 || right() > grid.ClientSize.Width);

                // the user drags the bar to its end
                var bar = (ScrollBar)typeof(DataGridView).GetProperty("HorizontalScrollBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid, null);
                int end = bar.Maximum - bar.LargeChange + 1;
                bar.Value = end;
                typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(bar, new object[] { new ScrollEventArgs(ScrollEventType.ThumbPosition, 0, end, ScrollOrientation.HorizontalScroll) });
                Application.DoEvents();
                int shown = right();
                Assert.InRange(shown, tick.Width, grid.ClientSize.Width);

                // and clicks the tick of both rows where the bar brought them: the columns stay where they are
                System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(tick.Index, 0, false);
                for (int row = 0; row < 2; row++)
                {
                    Click(grid, new System.Drawing.Point(cell.Left + cell.Width / 2, cell.Top + row * cell.Height + cell.Height / 2));
                    Application.DoEvents();
                }
                Assert.Equal(new[] { tick.Index, 1 }, new[] { grid.CurrentCell.ColumnIndex, grid.CurrentCell.RowIndex });
                Assert.Equal(shown, right());
            }
        }
    }
}
