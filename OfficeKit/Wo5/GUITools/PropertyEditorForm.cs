/*
 * Hosts a PropertyGrid on a given object above a bottom bar of three buttons. The grid writes each
 * edit straight into that object, so the changes are in the object however the dialog ends.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Shows the properties of one object in a property grid, where they are edited in place.
    /// "Übernehmen" raises ApplyChanges without closing; OK and Abbrechen close the dialog.
    /// </summary>
    public class PropertyEditorForm : KryptonForm
    {
        private PropertyGrid PropertyGridObject;
        private Panel PanelButtons;
        private Button ButtonOK;
        private Button ButtonCancel;
        private Button ButtonApply;

        public PropertyEditorForm(object SelectedObject)
        {
            this.InitializeComponent();
            this.PropertyGridObject.SelectedObject = SelectedObject;
        }

        /// <summary>
        /// The object shown in the grid.
        /// </summary>
        public object SelectedObject
        {
            get { return this.PropertyGridObject.SelectedObject; }
            set { this.PropertyGridObject.SelectedObject = value; }
        }

        /// <summary>
        /// Raised by the "Übernehmen" button; the subscriber applies the edited object.
        /// </summary>
        public event EventHandler ApplyChanges;

        private void ButtonApply_Click(object sender, EventArgs e)
        {
            // Copied to a local so that an unsubscribe between the check and the call cannot leave
            // a null delegate.
            EventHandler Handler = this.ApplyChanges;
            if (Handler != null)
            {
                Handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The grid is added before the panel. Docking starts from the last added control, so the
        /// panel takes the bottom 40 pixels first and the grid fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.PropertyGridObject = new PropertyGrid();
            this.PanelButtons = new Panel();
            this.ButtonOK = new Button();
            this.ButtonCancel = new Button();
            this.ButtonApply = new Button();
            this.PanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // PropertyGridObject
            // 
            this.PropertyGridObject.Dock = DockStyle.Fill;
            this.PropertyGridObject.Name = "PropertyGridObject";
            this.PropertyGridObject.TabIndex = 0;
            // 
            // PanelButtons
            // 
            this.PanelButtons.Controls.Add(this.ButtonOK);
            this.PanelButtons.Controls.Add(this.ButtonCancel);
            this.PanelButtons.Controls.Add(this.ButtonApply);
            this.PanelButtons.Dock = DockStyle.Bottom;
            this.PanelButtons.Height = 40;
            this.PanelButtons.Name = "PanelButtons";
            // 
            // ButtonOK
            // 
            this.ButtonOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ButtonOK.DialogResult = DialogResult.OK;
            this.ButtonOK.Location = new Point(146, 8);
            this.ButtonOK.Size = new Size(75, 23);
            this.ButtonOK.TabIndex = 1;
            this.ButtonOK.Text = "OK";
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ButtonCancel.DialogResult = DialogResult.Cancel;
            this.ButtonCancel.Location = new Point(227, 8);
            this.ButtonCancel.Size = new Size(75, 23);
            this.ButtonCancel.TabIndex = 2;
            this.ButtonCancel.Text = "Abbrechen";
            // 
            // ButtonApply
            // 
            this.ButtonApply.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ButtonApply.Location = new Point(308, 8);
            this.ButtonApply.Size = new Size(75, 23);
            this.ButtonApply.TabIndex = 3;
            this.ButtonApply.Text = "Übernehmen";
            this.ButtonApply.Click += new EventHandler(this.ButtonApply_Click);
            // 
            // PropertyEditorForm
            // 
            this.AcceptButton = this.ButtonOK;
            this.CancelButton = this.ButtonCancel;
            this.ClientSize = new Size(392, 480);
            this.Controls.Add(this.PropertyGridObject);
            this.Controls.Add(this.PanelButtons);
            this.MinimizeBox = false;
            this.Name = "PropertyEditorForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.PanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
