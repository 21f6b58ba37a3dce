// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): the context menu and its items.
// The menu keeps its item tree and shows it as a plain WinForms ContextMenuStrip built when it opens.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Krypton.Toolkit
{
    /// <summary>Base of all context menu entries.</summary>
    [ToolboxItem(false)]
    public abstract class KryptonContextMenuItemBase : Component
    {
        protected KryptonContextMenuItemBase()
        {
            Visible = true;
        }

        [DefaultValue(true)]
        public bool Visible { get; set; }

        [DefaultValue(null)]
        public object Tag { get; set; }

        /// <summary>Adds the WinForms entries of this item to the given list.</summary>
        internal abstract void AddTo(ToolStripItemCollection target, KryptonContextMenu menu);
    }

    /// <summary>A list of context menu entries.</summary>
    public class KryptonContextMenuCollection : Collection<KryptonContextMenuItemBase>
    {
        public void AddRange(KryptonContextMenuItemBase[] items)
        {
            foreach (var item in items)
                Add(item);
        }

        internal void AddTo(ToolStripItemCollection target, KryptonContextMenu menu)
        {
            foreach (var item in this)
                if (item.Visible && !(item is KryptonContextMenuItem entry && entry.KryptonCommand != null && !entry.KryptonCommand.Visible))
                    item.AddTo(target, menu);
        }
    }

    /// <summary>A group of entries shown one after the other.</summary>
    public class KryptonContextMenuItems : KryptonContextMenuItemBase
    {
        private readonly KryptonContextMenuCollection _items = new KryptonContextMenuCollection();

        public KryptonContextMenuItems()
        {
        }

        public KryptonContextMenuItems(KryptonContextMenuItemBase[] children) : this()
        {
            _items.AddRange(children);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public KryptonContextMenuCollection Items { get { return _items; } }

        internal override void AddTo(ToolStripItemCollection target, KryptonContextMenu menu)
        {
            _items.AddTo(target, menu);
        }
    }

    /// <summary>A clickable entry, optionally with a sub menu.</summary>
    public class KryptonContextMenuItem : KryptonContextMenuItemBase
    {
        private readonly KryptonContextMenuCollection _items = new KryptonContextMenuCollection();
        private bool _checked;

        public KryptonContextMenuItem()
        {
            Text = string.Empty;
            ExtraText = string.Empty;
            ShortcutKeyDisplayString = string.Empty;
            Enabled = true;
            AutoClose = true;
            ImageTransparentColor = Color.Empty;
        }

        public KryptonContextMenuItem(string initialText) : this()
        {
            Text = initialText ?? string.Empty;
        }

        public KryptonContextMenuItem(string initialText, EventHandler clickHandler) : this(initialText)
        {
            if (clickHandler != null)
                Click += clickHandler;
        }

        public KryptonContextMenuItem(string initialText, Image initialImage, EventHandler clickHandler) : this(initialText, clickHandler)
        {
            Image = initialImage;
        }

        /// <summary>Raised when the entry is clicked.</summary>
        public event EventHandler Click;

        /// <summary>Raised when Checked changes.</summary>
        public event EventHandler CheckedChanged;

        [DefaultValue("")]
        public string Text { get; set; }

        [DefaultValue("")]
        public string ExtraText { get; set; }

        public Image Image { get; set; }

        public Color ImageTransparentColor { get; set; }

        [DefaultValue(true)]
        public bool Enabled { get; set; }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value) return;
                _checked = value;
                var h = CheckedChanged;
                if (h != null) h(this, EventArgs.Empty);
            }
        }

        [DefaultValue(false)]
        public bool CheckOnClick { get; set; }

        /// <summary>Check state; Checked and Indeterminate show the entry checked.</summary>
        [DefaultValue(CheckState.Unchecked)]
        public CheckState CheckState
        {
            // Indeterminate is not kept: the setter stores it as Checked, so reading CheckState
            // back gives Checked. Krypton keeps Indeterminate and draws it differently.
            get { return _checked ? CheckState.Checked : CheckState.Unchecked; }
            set { Checked = value != CheckState.Unchecked; }
        }

        /// <summary>True: the menu closes when the entry is clicked.</summary>
        [DefaultValue(true)]
        public bool AutoClose { get; set; }

        [DefaultValue(Keys.None)]
        public Keys ShortcutKeys { get; set; }

        [DefaultValue("")]
        public string ShortcutKeyDisplayString { get; set; }

        /// <summary>Command executed on click; gives text, image, Enabled and Checked.</summary>
        [DefaultValue(null)]
        public KryptonCommand KryptonCommand { get; set; }

        /// <summary>Entries of the sub menu.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public KryptonContextMenuCollection Items { get { return _items; } }

        /// <summary>Raises Click (toggling Checked first when CheckOnClick) and executes the command.</summary>
        public void PerformClick()
        {
            if (CheckOnClick)
                Checked = !Checked;
            OnClick(EventArgs.Empty);
            if (KryptonCommand != null)
                KryptonCommand.PerformExecute();
        }

        protected virtual void OnClick(EventArgs e)
        {
            var h = Click;
            if (h != null) h(this, e);
        }

        internal override void AddTo(ToolStripItemCollection target, KryptonContextMenu menu)
        {
            var cmd = KryptonCommand;
            string text = cmd != null && cmd.Text.Length > 0 ? cmd.Text : Text;
            string extra = cmd != null && cmd.ExtraText.Length > 0 ? cmd.ExtraText : ExtraText;
            var entry = new ToolStripMenuItem(extra.Length > 0 ? text + " " + extra : text)
            {
                Image = cmd != null && cmd.ImageSmall != null ? cmd.ImageSmall : Image,
                Enabled = Enabled && (cmd == null || cmd.Enabled),
                Checked = Checked || (cmd != null && cmd.Checked),
                ShortcutKeyDisplayString = ShortcutKeyDisplayString.Length > 0 ? ShortcutKeyDisplayString : null,
                Tag = Tag
            };
            var keys = ShortcutKeys != Keys.None ? ShortcutKeys : cmd != null ? cmd.ShortcutKeys : Keys.None;
            if (keys != Keys.None && ToolStripManager.IsValidShortcut(keys))
                entry.ShortcutKeys = keys;
            if (cmd != null && !cmd.ShowShortcutKeys)
                entry.ShowShortcutKeys = false;
            if (ImageTransparentColor != Color.Empty)
                entry.ImageTransparentColor = ImageTransparentColor;
            if (_items.Count > 0)
                _items.AddTo(entry.DropDownItems, menu);
            entry.Click += delegate
            {
                if (!AutoClose && menu != null)
                    menu.KeepOpenOnce();
                PerformClick();
            };
            target.Add(entry);
        }
    }

    /// <summary>A heading line.</summary>
    public class KryptonContextMenuHeading : KryptonContextMenuItemBase
    {
        public KryptonContextMenuHeading()
        {
            Text = string.Empty;
            ExtraText = string.Empty;
        }

        public KryptonContextMenuHeading(string initialText) : this()
        {
            Text = initialText ?? string.Empty;
        }

        [DefaultValue("")]
        public string Text { get; set; }

        [DefaultValue("")]
        public string ExtraText { get; set; }

        public Image Image { get; set; }

        internal override void AddTo(ToolStripItemCollection target, KryptonContextMenu menu)
        {
            // A heading becomes a bold ToolStripLabel on a light back colour rather than being
            // drawn with Krypton's heading palette.
            var label = new ToolStripLabel(ExtraText.Length > 0 ? Text + " " + ExtraText : Text)
            {
                Image = Image,
                Font = new Font(Control.DefaultFont, FontStyle.Bold),
                BackColor = SystemColors.ControlLight
            };
            target.Add(label);
        }
    }

    /// <summary>A separator line.</summary>
    public class KryptonContextMenuSeparator : KryptonContextMenuItemBase
    {
        public KryptonContextMenuSeparator()
        {
            Horizontal = true;
        }

        /// <summary>
        /// Horizontal is ignored: AddTo always adds a horizontal ToolStripSeparator, while Krypton
        /// draws a vertical separator when Horizontal is false.
        /// </summary>
        [DefaultValue(true)]
        public bool Horizontal { get; set; }

        internal override void AddTo(ToolStripItemCollection target, KryptonContextMenu menu)
        {
            target.Add(new ToolStripSeparator());
        }
    }

    /// <summary>A context menu, shown as a WinForms ContextMenuStrip.</summary>
    [ToolboxItem(false)]
    public class KryptonContextMenu : Component
    {
        private readonly KryptonContextMenuCollection _items = new KryptonContextMenuCollection();
        private ContextMenuStrip _strip;
        private bool _keepOpen;

        public KryptonContextMenu()
        {
            PaletteMode = PaletteMode.Global;
        }

        /// <summary>Raised before the menu opens; cancel to keep it closed.</summary>
        public event CancelEventHandler Opening;

        /// <summary>Raised after the menu opened.</summary>
        public event EventHandler Opened;

        /// <summary>Raised before the menu closes; cancel to keep it open.</summary>
        public event CancelEventHandler Closing;

        /// <summary>Raised after the menu closed.</summary>
        public event ToolStripDropDownClosedEventHandler Closed;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public KryptonContextMenuCollection Items { get { return _items; } }

        /// <summary>
        /// PaletteMode is stored but not used. The ContextMenuStrip built in Show is drawn by the
        /// WinForms renderer, while Krypton draws the menu with the palette chosen here.
        /// </summary>
        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DefaultValue(null)]
        public object Tag { get; set; }

        /// <summary>Shows the menu at the mouse position.</summary>
        public bool Show()
        {
            return Show(Control.MousePosition);
        }

        /// <summary>Shows the menu at the given screen point.</summary>
        public bool Show(Point screenPt)
        {
            return Show(new Rectangle(screenPt, Size.Empty));
        }

        /// <summary>Shows the menu below the given screen rectangle.</summary>
        public bool Show(Rectangle screenRect)
        {
            return Show(screenRect, KryptonContextMenuPositionH.Left, KryptonContextMenuPositionV.Below);
        }

        /// <summary>Shows the menu at the mouse position, placed as given.</summary>
        public bool Show(KryptonContextMenuPositionH horz, KryptonContextMenuPositionV vert)
        {
            return Show(Control.MousePosition, horz, vert);
        }

        /// <summary>Shows the menu at the given screen point, placed as given.</summary>
        public bool Show(Point screenPt, KryptonContextMenuPositionH horz, KryptonContextMenuPositionV vert)
        {
            return Show(new Rectangle(screenPt, Size.Empty), horz, vert);
        }

        /// <summary>Shows the menu next to the given screen rectangle, placed as given.</summary>
        public bool Show(Rectangle screenRect, KryptonContextMenuPositionH horz, KryptonContextMenuPositionV vert)
        {
            return Show(screenRect, horz, vert, false, true);
        }

        /// <summary>
        /// Shows the menu next to the given screen rectangle, placed as given; with keyboardActivated the first
        /// entry is selected, with constrain the menu is kept on the screen. False when cancelled or empty.
        /// </summary>
        public bool Show(Rectangle screenRect, KryptonContextMenuPositionH horz, KryptonContextMenuPositionV vert, bool keyboardActivated, bool constrain)
        {
            var cancel = new CancelEventArgs();
            var h = Opening;
            if (h != null) h(this, cancel);
            if (cancel.Cancel) return false;

            Close();
            _strip = new ContextMenuStrip();
            _items.AddTo(_strip.Items, this);
            if (_strip.Items.Count == 0)
            {
                _strip.Dispose();
                _strip = null;
                return false;
            }
            _strip.Opened += Strip_Opened;
            _strip.Closing += Strip_Closing;
            _strip.Closed += Strip_Closed;

            var size = _strip.GetPreferredSize(Size.Empty);
            int x, y;
            switch (horz)
            {
                case KryptonContextMenuPositionH.Right: x = screenRect.Right - size.Width; break;
                case KryptonContextMenuPositionH.Before: x = screenRect.Left - size.Width; break;
                case KryptonContextMenuPositionH.After: x = screenRect.Right; break;
                default: x = screenRect.Left; break;
            }
            switch (vert)
            {
                case KryptonContextMenuPositionV.Above: y = screenRect.Top - size.Height; break;
                case KryptonContextMenuPositionV.Top: y = screenRect.Top; break;
                case KryptonContextMenuPositionV.Bottom: y = screenRect.Bottom - size.Height; break;
                default: y = screenRect.Bottom; break;
            }
            if (constrain)
            {
                var area = Screen.GetWorkingArea(new Point(x, y));
                x = Math.Max(area.Left, Math.Min(x, area.Right - size.Width));
                y = Math.Max(area.Top, Math.Min(y, area.Bottom - size.Height));
            }
            _strip.Show(new Point(x, y));
            if (keyboardActivated && _strip.Items.Count > 0)
                _strip.Items[0].Select();
            return true;
        }

        /// <summary>Closes the menu if it is shown.</summary>
        public void Close()
        {
            Close(ToolStripDropDownCloseReason.CloseCalled);
        }

        /// <summary>Closes the menu if it is shown, for the given reason.</summary>
        public void Close(ToolStripDropDownCloseReason reason)
        {
            if (_strip != null)
            {
                var s = _strip;
                _strip = null;
                s.Closing -= Strip_Closing;
                s.Close(reason);
                s.Dispose();
            }
        }

        internal void KeepOpenOnce()
        {
            _keepOpen = true;
        }

        private void Strip_Opened(object sender, EventArgs e)
        {
            var h = Opened;
            if (h != null) h(this, EventArgs.Empty);
        }

        private void Strip_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (_keepOpen && e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
                e.Cancel = true;
            _keepOpen = false;
            if (e.Cancel) return;
            var args = new CancelEventArgs();
            var h = Closing;
            if (h != null) h(this, args);
            e.Cancel = args.Cancel;
        }

        private void Strip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            var h = Closed;
            if (h != null) h(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }
}
