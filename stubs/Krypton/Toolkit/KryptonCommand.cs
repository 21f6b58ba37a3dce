// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): KryptonCommand.
// A command shared by buttons and menu items: its Text, image, Enabled and Checked are taken over by them,
// and clicking one of them raises Execute.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Krypton.Toolkit
{
    [ToolboxItem(false)]
    [DefaultEvent("Execute")]
    public class KryptonCommand : Component
    {
        private string _text = string.Empty;
        private string _extraText = string.Empty;
        private Image _imageSmall;
        private Image _imageLarge;
        private bool _enabled = true;
        private bool _checked;

        private bool _visible = true;
        private Keys _shortcutKeys;
        private bool _showShortcutKeys = true;
        private string _shortcutKeyDisplayString = string.Empty;

        public KryptonCommand()
        {
            ImageTransparentColor = Color.Empty;
            TextLine1 = string.Empty;
            TextLine2 = string.Empty;
        }

        /// <summary>Raised when a button or menu item bound to this command is clicked.</summary>
        public event EventHandler Execute;

        /// <summary>Raised when Text, ExtraText, an image, Enabled or Checked changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        [DefaultValue("")]
        public string Text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; OnPropertyChanged("Text"); }
        }

        [DefaultValue("")]
        public string ExtraText
        {
            get { return _extraText; }
            set { _extraText = value ?? string.Empty; OnPropertyChanged("ExtraText"); }
        }

        [DefaultValue("")]
        public string TextLine1 { get; set; }

        [DefaultValue("")]
        public string TextLine2 { get; set; }

        [DefaultValue("")]
        public string ShortcutKeyDisplayString
        {
            get { return _shortcutKeyDisplayString; }
            set { _shortcutKeyDisplayString = value ?? string.Empty; OnPropertyChanged("ShortcutKeyDisplayString"); }
        }

        /// <summary>Shortcut of the menu entries bound to this command.</summary>
        [DefaultValue(Keys.None)]
        public Keys ShortcutKeys
        {
            get { return _shortcutKeys; }
            set { if (_shortcutKeys != value) { _shortcutKeys = value; OnPropertyChanged("ShortcutKeys"); } }
        }

        /// <summary>True: menu entries bound to this command show the shortcut.</summary>
        [DefaultValue(true)]
        public bool ShowShortcutKeys
        {
            get { return _showShortcutKeys; }
            set { if (_showShortcutKeys != value) { _showShortcutKeys = value; OnPropertyChanged("ShowShortcutKeys"); } }
        }

        /// <summary>False: buttons and menu entries bound to this command are hidden.</summary>
        [DefaultValue(true)]
        public bool Visible
        {
            get { return _visible; }
            set { if (_visible != value) { _visible = value; OnPropertyChanged("Visible"); } }
        }

        public Color ImageTransparentColor { get; set; }

        public Image ImageSmall
        {
            get { return _imageSmall; }
            set { _imageSmall = value; OnPropertyChanged("ImageSmall"); }
        }

        public Image ImageLarge
        {
            get { return _imageLarge; }
            set { _imageLarge = value; OnPropertyChanged("ImageLarge"); }
        }

        [DefaultValue(true)]
        public bool Enabled
        {
            get { return _enabled; }
            set { if (_enabled != value) { _enabled = value; OnPropertyChanged("Enabled"); } }
        }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return _checked; }
            set { if (_checked != value) { _checked = value; OnPropertyChanged("Checked"); } }
        }

        [DefaultValue(null)]
        public object Tag { get; set; }

        /// <summary>Raises Execute.</summary>
        public virtual void PerformExecute()
        {
            OnExecute(EventArgs.Empty);
        }

        protected virtual void OnExecute(EventArgs e)
        {
            var h = Execute;
            if (h != null)
                h(this, e);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var h = PropertyChanged;
            if (h != null)
                h(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
