using System;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using Xunit;

namespace IxvoTia.Tests.Part018
{
    /// <summary>
    /// 018's window closing (KitWindow.OnFormClosing) with a save step that fails with an exception, as a data-base
    /// write that fails does: the program's error box reports it, the window stays open and can still be cancelled.
    /// </summary>
    public class ClosingTests
    {
        sealed class Window : KitWindow
        {
            public bool Fail = true;

            protected override void OnSaveOnExit(FormClosingEventArgs e)
            {
                base.OnSaveOnExit(e);
                if (Fail)
                    throw new InvalidOperationException("database is locked");
            }
        }

        sealed class Modeless : KitModelessWindow
        {
        }

        [Fact]
        public void AnOwnedWindowEndedGivesTheKeysBackToItsOwner()
        {
            // a cash book with its count protocol over it: the protocol is started, has the focus and is ended
            using (var owner = new Window { Fail = false })
            using (var owned = new Modeless { Owner = owner })
            {
                var box = new TextBox();
                owner.Controls.Add(box);
                owner.Show();
                box.Focus();
                var button = new Button();
                owned.Controls.Add(button);
                owned.Start();
                button.Focus();
                Application.DoEvents();
                Assert.False(box.Focused);
                owned.End();
                Application.DoEvents();
                Assert.True(box.Focused);
                owner.Hide();
            }
        }

        [Fact]
        public void AWindowGetsTheKeysBackWhenAMessageBoxOverItCloses()
        {
            // the count protocol's "Kasse ausgleichen" box over its count grid (so too a list's record window): confirmed,
            // the control that had the focus takes the next keys
            using (var window = new Window { Fail = false })
            {
                var box = new TextBox();
                window.Controls.Add(box);
                window.Show();
                box.Focus();
                Application.DoEvents();
                ConfirmedMessageBox("Das Kasse (Zählprotokoll <> Kasse) muss ausgeglichen werden, bevor gedruckt werden kann!", "Kasse ausgleichen");
                Assert.True(box.Focused);
                window.Hide();
            }
        }

        [Fact]
        public void AControlInsideSplitContainersKeepsTheFocusWhenAMessageBoxOverItCloses()
        {
            // the settings window's number grid in edit, inside two split containers, over its "Eingabefehler!" box:
            // focusing the outer container made the grid leave, end its edit and open the box again
            using (var window = new Window { Fail = false })
            {
                var outer = new SplitContainer { Dock = DockStyle.Fill };
                var panel = new Panel { Dock = DockStyle.Fill };
                var inner = new SplitContainer { Dock = DockStyle.Fill };
                var box = new TextBox();
                inner.Panel2.Controls.Add(box);
                panel.Controls.Add(inner);
                outer.Panel2.Controls.Add(panel);
                window.Controls.Add(outer);
                window.Show();
                box.Focus();
                Application.DoEvents();
                int left = 0;
                box.Leave += (s, e) => left++;
                ConfirmedMessageBox("Ihre Eingabe ist für das Feld Start nicht gültig!", "Eingabefehler!");
                Assert.Equal(0, left);
                Assert.True(box.Focused);
                window.Hide();
            }
        }

        static void ConfirmedMessageBox(string text, string caption)
        {
            var user = new Timer { Interval = 200 };
            user.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        f.DialogResult = DialogResult.OK;
                        break;
                    }
            };
            user.Start();
            try { MessageBox.Show(text, caption); }
            finally { user.Dispose(); }
            Application.DoEvents();
        }

        [Fact]
        public void AWindowWhoseSaveFailedCanStillBeCancelled()
        {
            FieldInfo host = typeof(ErrorHandler).GetField("CallToLocalErrorHandler", BindingFlags.NonPublic | BindingFlags.Static);
            string shown = null;
            host.SetValue(null, null);
            // the host's error box, answered with "Nochmal probieren"
            ErrorHandler.CallToLocalErrorHandler += (id, p) =>
            {
                if (id != "#Internal.ShowError")
                    return null;
                shown = (string)((object[])p)[2];
                throw new ErrorHandler.TryToHandleException();
            };
            try
            {
                using (var w = new Window())
                {
                    // the window runs modal, as the host opens it; Schließen, then Abbrechen
                    bool openAfterFailure = false;
                    int ticks = 0;
                    var timer = new Timer { Interval = 200 };
                    timer.Tick += (s, e) =>
                    {
                        if (++ticks == 1)
                            w.DialogResult = DialogResult.OK;
                        else if (ticks == 2)
                        {
                            openAfterFailure = w.Visible;
                            w.Fail = false;
                            w.DialogResult = DialogResult.Cancel;
                        }
                        else if (ticks == 10)
                            w.Hide();                   // not closed: end the test's modal loop
                    };
                    timer.Start();
                    DialogResult result = w.ShowDialog();
                    timer.Stop();
                    Assert.Contains("database is locked", shown);
                    Assert.True(openAfterFailure);
                    Assert.Equal(2, ticks);
                    Assert.Equal(DialogResult.Cancel, result);
                }
            }
            finally
            {
                host.SetValue(null, null);
            }
        }
    }
}
