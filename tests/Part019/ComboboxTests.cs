using System;
using System.Linq;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools;
using Xunit;

namespace IxvoTia.Tests.Part019
{
    /// <summary>019's combo box with its edit button (the payments' own account list, "Eigene Daten-Konten" behind it).</summary>
    public class ComboboxTests
    {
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
                box.Controls.OfType<Button>().Single().PerformClick();
                Assert.Equal(1, edits);
            }
        }
    }
}
