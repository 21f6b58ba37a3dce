using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IxvoTia.Tests.Part011
{
    /// <summary>
    /// The user of an import through 015's DatenImportDialog, answering the forms open at each timer tick: the file dialogs
    /// get the queued files (the data, then the mapping), the dialog loads the mapping (where one is queued) and then
    /// imports, and the boxes are confirmed.
    /// </summary>
    public sealed class ImportUser
    {
        readonly Queue<string> Files;
        bool Mapped, Clicked;

        public ImportUser(Queue<string> Files, bool WithMapping)
        {
            this.Files = Files;
            Mapped = !WithMapping;
        }

        public void Answer(Form g)
        {
            List<Control> all = StartTests.Inside.All(g);
            if (g.GetType().FullName.Contains("DialogForm") && Files.Count > 0)
            {
                all.OfType<ComboBox>().Last(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = Files.Dequeue();
                all.OfType<Button>().First(c => c.Text == "Open" || c.Text == "Öffnen").PerformClick();
            }
            else if (g.GetType().Name == "DatenImportDialog" && !Clicked)
            {
                // clicked after this tick: the mapping's file dialog is answered by the next ticks
                Clicked = true;
                Button button = all.OfType<Button>().First(c => c.Text == (Mapped ? "Importieren" : "Zuordnung laden..."));
                g.BeginInvoke((Action)(() => { button.PerformClick(); Mapped = true; Clicked = false; }));
            }
            else if (g.GetType().Name.Contains("MessageBox"))
                g.DialogResult = DialogResult.OK;
        }
    }
}
