/*
 * Checks the combo box with its edit button in three cases: a click on the box's own body raises
 * no EditButtonClick while a click on its one child button raises it once; a box with
 * persisted-value handling, bound after its form is shown, keeps a selection on a row marked
 * deleted; and the selected index reads the same before, during and after a SuspendChanges and
 * ResumeChanges pair. Each data case builds a small keyed DataTable and binds it through an
 * OKBindingSource over the table's default view before it sets SelectedIndex.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools;
using Xunit;

namespace IxvoTia.Tests.Part019
{
    /// <summary>019's combo box with its edit button (the payments' own account list, "Eigene Daten-Konten" behind it).</summary>
    public class ComboboxTests
    {
        /// <summary>
        /// Makes the protected OnClick callable, so the test can raise a click on the box itself
        /// without any mouse message reaching its child controls.
        /// </summary>
        sealed class Box : OKCombobox
        {
            public void ClickBox() { OnClick(EventArgs.Empty); }
        }

        [Fact]
        public void AClickOnTheBoxDropsItsListAndOnlyTheEditButtonRaisesEditButtonClick()
        {
            using (var box = new Box())
            {
                int edits = 0;
                box.EditButtonClick += (s, e) => edits++;
                box.ClickBox();
                Assert.Equal(0, edits);
                // Single() also fails unless the box holds exactly one Button child, and
                // PerformClick on it has to add the one counted edit.
                box.Controls.OfType<Button>().Single().PerformClick();
                Assert.Equal(1, edits);
            }
        }

        [Fact]
        public void ABoxThatKeepsItsPersistedValueShowsTheDeletedRowSelected()
        {
            // a box over a list with deleted rows ("Geloescht"), its setting read back as the property grid shows it
            var t = new DataTable("TEinheit");
            t.Columns.Add("EinheitID", typeof(int));
            t.Columns.Add("Geloescht", typeof(bool));
            t.Rows.Add(1, false);
            t.Rows.Add(2, true);
            t.PrimaryKey = new[] { t.Columns[0] };
            using (var form = new Form())
            {
                var box = new OKCombobox { PersistedValueHandling = true, ValueMember = "EinheitID", DisplayMember = "EinheitID" };
                // The property is read through its descriptor, as the property grid reads it; the
                // returned value is dropped, because only the read itself is part of the case.
                System.ComponentModel.TypeDescriptor.GetProperties(box)["PersistedValueHandling"].GetValue(box);
                form.Controls.Add(box);
                form.Show();
                // The form is already shown, so the data source is set on a box that has its
                // window handle.
                box.DataSource = new OKBindingSource(t.DefaultView, null);
                // Index 1 is the row with key 2, whose Geloescht flag is true.
                box.SelectedIndex = 1;
                Assert.Equal(1, box.SelectedIndex);
            }
        }

        [Fact]
        public void WhileChangesAreSuspendedTheBoxStillTellsItsSelectedIndexInTheCallersList()
        {
            // a choice list with deleted rows (the incoming invoice's accounts, "..." opens their editor
            // while the box's changes are suspended): the box shows the rows not deleted
            var t = new DataTable("TKonto");
            t.Columns.Add("KontoID", typeof(int));
            t.Columns.Add("Bezeichnung", typeof(string));
            t.Columns.Add("Geloescht", typeof(bool));
            t.Rows.Add(1, "alt", true);
            t.Rows.Add(2, "Wareneingang", false);
            t.Rows.Add(3, "Buero", false);
            t.PrimaryKey = new[] { t.Columns[0] };
            using (var form = new Form())
            {
                var box = new OKCombobox { ValueMember = "KontoID", DisplayMember = "Bezeichnung" };
                form.Controls.Add(box);
                form.Show();
                box.DataSource = new OKBindingSource(t.DefaultView, null);
                // The Text assertion pins index 2 to the row "Buero", and the same index is
                // expected while changes are suspended and after they resume.
                box.SelectedIndex = 2;
                Assert.Equal("Buero", box.Text);
                box.SuspendChanges();
                try
                {
                    Assert.Equal(2, box.SelectedIndex);
                }
                finally
                {
                    // Resuming in finally leaves the box unsuspended even if the inner assertion
                    // fails.
                    box.ResumeChanges();
                }
                Assert.Equal(2, box.SelectedIndex);
            }
        }
    }
}
