using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;
using Xunit;

namespace IxvoTia.Tests.Part025
{
    /// <summary>025's window of the free calculation lists (freie Berechnungslisten verwalten).</summary>
    public class ListTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void ThePrintButtonOpensItsMenu()
        {
            // Drucken (a drop button) builds its menu as it drops down
            var w = (Form)Activator.CreateInstance(SortingTests.Plugin("IxvoTia.Wo5.Sonstiges").GetType("IxvoTia.Wo5.Sonstiges.FreieBerechnungslisteVerwalten", true));
            try
            {
                var button = (OKSplitButton)w.GetType().GetField("OkButtonPrintSplit", Any).GetValue(w);
                typeof(OKSplitButton).GetMethod("ShowDropDown", Any).Invoke(button, null);
                Assert.Equal(new[] { "drucken", "Vorschau", "als EMail senden" }, button.KitContextMenuItems.Items.OfType<KryptonContextMenuItem>().Select(i => i.Text));
            }
            finally { w.Dispose(); }
        }
    }
}
