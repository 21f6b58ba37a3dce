/*
 * A menu item that can mirror an OKCommand: assigning the command copies its state into the item
 * and subscribes to its PropertyChanged, after which each named property change is copied over.
 * Clicking runs the command in place of the normal click after closing the menu from its top-level
 * item, and a Checked change on the item is written back to the command. Dispose unsubscribes,
 * removes the item from ToolStripManager's internal list when that method exists, and disposes the
 * drop-down.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Represents a selectable option displayed on a ToolStripDropDown.
    /// </summary>
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.All)]
    public sealed class OKToolStripMenuItem : ToolStripMenuItem
    {
        private int _CategoryId;
        private Keys _ShortcutKeysStorage;
        private OKCommand command;

        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(null)]
        public OKCommand OKCommand
        {
            get { return command; }
            set
            {
                // Assigning the same command again does nothing; the old command is unsubscribed
                // first so it no longer updates this item.
                if (command != value)
                {
                    if (command != null)
                    {
                        command.PropertyChanged -= command_PropertyChanged;
                    }
                    command = value;
                    // Setting null only detaches; the item keeps the last copied text, image and
                    // state.
                    if (command != null)
                    {
                        command.PropertyChanged += command_PropertyChanged;
                        Bind();
                    }
                }
            }
        }

        private void command_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these eight property names are copied; any other name changes nothing, and a
            // null or empty name matches none of them.
            if (e.PropertyName == "Enabled")
            {
                this.Enabled = command.Enabled;
            }
            if (e.PropertyName == "Text")
            {
                this.Text = command.Text;
            }
            if (e.PropertyName == "ImageSmall")
            {
                this.Image = command.ImageSmall;
            }
            if (e.PropertyName == "Checked")
            {
                this.Checked = command.Checked;
            }
            if (e.PropertyName == "Visible")
            {
                this.Visible = command.Visible;
            }
            if (e.PropertyName == "ShowShortcutKeys")
            {
                this.ShowShortcutKeys = command.ShowShortcutKeys;
            }
            if (e.PropertyName == "ShortcutKeyDisplayString")
            {
                this.ShortcutKeyDisplayString = command.ShortcutKeyDisplayString;
            }
            if (e.PropertyName == "ShortcutKeys")
            {
                this.ShortcutKeys = command.ShortcutKeys;
            }
        }

        private void Bind()
        {
            // Checked is copied here as well; afterwards it follows the command through the Checked
            // change event.
            this.Enabled = command.Enabled;
            this.Checked = command.Checked;
            this.Text = command.Text;
            this.Image = command.ImageSmall;
            this.Visible = command.Visible;
            this.ShowShortcutKeys = command.ShowShortcutKeys;
            this.ShortcutKeyDisplayString = command.ShortcutKeyDisplayString;
            this.ShortcutKeys = command.ShortcutKeys;
        }

        protected override void OnClick(EventArgs e)
        {
            if (command != null)
            {
                // Mono closes the menu in ToolStripMenuItem.OnClick, which a command skips: the drop-down stayed open
                // and kept the mouse while the command's box ran (Datei, Benutzerverwaltung...: its question took no click).
                ToolStripItem root = this;
                while (root.OwnerItem != null) root = root.OwnerItem;
                (root as ToolStripDropDownItem)?.HideDropDown();
                // With a command, the menu is hidden from its top-level item first and the base
                // click handling does not run.
                command.PerformExecute();
            }
            else
            {
                // Without a command, the item behaves as a normal menu item.
                base.OnClick(e);
            }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (command != null)
            {
                // The comparison stops an endless loop: if the command reports its Checked change,
                // the handler sets the item's Checked to the same value, which raises no further
                // change.
                if (this.Checked != command.Checked)
                {
                    command.Checked = this.Checked;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (command != null)
                {
                    command.PropertyChanged -= command_PropertyChanged;
                }
                // Mono leaves the item in its static shortcut list and its drop-down (a window of its own) undisposed
                typeof(ToolStripManager).GetMethod("RemoveToolStripMenuItem", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)?.Invoke(null, new object[] { this });
            }
            // The drop-down is read before base.Dispose and disposed after it, and only when
            // disposing with drop-down items present.
            ToolStripDropDown dropDown = disposing && HasDropDownItems ? DropDown : null;
            base.Dispose(disposing);
            if (dropDown != null) dropDown.Dispose();
        }

        /// <summary>
        /// Only stored here; the item itself never reads it.
        /// </summary>
        [Category("KIT")]
        [Description("could be used to store additional Information to a MenuItem")]
        public int CategoryId
        {
            get { return _CategoryId; }
            set { _CategoryId = value; }
        }

        /// <summary>
        /// Also only stored; ShortcutKeys is not changed by it.
        /// </summary>
        [Description("could be used to store ShortcuKey temporarly")]
        [Category("KIT")]
        public Keys ShortcutKeysStorage
        {
            get { return _ShortcutKeysStorage; }
            set { _ShortcutKeysStorage = value; }
        }
    }
}
