// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Navigator): the navigator and its pages on plain
// WinForms panels. A strip of tab buttons (a ToolStrip) on top selects which page fills the rest; hidden pages
// get no tab. Bar, button, group, header and panel settings are kept as values.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.OfficeKit.Krypton.Navigator
{
    public enum NavigatorMode { BarTabGroup, BarTabOnly, BarCheckButtonGroupOutside, Panel, Group, HeaderGroup }

    public enum MapKryptonPageText { None, Text, TextTitle, TextDescription }

    public enum MapKryptonPageImage { None, Small, Medium, Large }

    public enum BarItemSizing { Individual, SameHeight, SameWidth, SameWidthAndHeight }

    public enum ButtonDisplay { Hide, ShowDisabled, ShowEnabled, Logic }

    public enum ButtonDisplayLogic { None, Context, NextPrevious, ContextNextPrevious }

    public enum CloseButtonAction { None, RemovePage, RemovePageAndDispose, HidePage }

    public enum ContextButtonAction { None, SelectPage }

    public enum DirectionButtonAction { None, ModeAppropriateAction, SelectPage, MoveBar }

    /// <summary>Arguments naming a page and its index.</summary>
    public class KryptonPageEventArgs : EventArgs
    {
        public KryptonPageEventArgs(KryptonPage page, int index)
        {
            Item = page;
            Index = index;
        }

        public KryptonPage Item { get; private set; }
        public int Index { get; private set; }
    }

    /// <summary>Cancellable arguments naming a page and its index.</summary>
    public class KryptonPageCancelEventArgs : CancelEventArgs
    {
        public KryptonPageCancelEventArgs(KryptonPage page, int index)
        {
            Item = page;
            Index = index;
        }

        public KryptonPage Item { get; private set; }
        public int Index { get; private set; }
    }

    /// <summary>Values of one navigator or page state.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PaletteNavigatorState
    {
        private readonly PaletteBack _back = new PaletteBack();
        private readonly PaletteBack _panel = new PaletteBack();
        private readonly PaletteBack _page = new PaletteBack();
        private readonly PaletteHeaderGroup _headerGroup = new PaletteHeaderGroup();
        private readonly PaletteTriple _tab = new PaletteTriple();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBack Back { get { return _back; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBack Panel { get { return _panel; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBack Page { get { return _page; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteHeaderGroup HeaderGroup { get { return _headerGroup; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple Tab { get { return _tab; } }
    }

    /// <summary>Settings of the tab bar.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NavigatorBar
    {
        public NavigatorBar()
        {
            BarMapText = MapKryptonPageText.TextTitle;
            BarMapImage = MapKryptonPageImage.Small;
            ItemMinimumSize = new Size(20, 20);
            BarMinimumHeight = 21;
        }

        /// <summary>
        /// Of these bar settings the stub reads only BarMapText and BarMapImage; item sizing, tab
        /// and check button styles, insets and minimum sizes have no effect, whereas Krypton
        /// applies them when laying out the bar.
        /// </summary>
        public MapKryptonPageText BarMapText { get; set; }
        public MapKryptonPageText BarMapExtraText { get; set; }
        public MapKryptonPageImage BarMapImage { get; set; }
        public ButtonStyle CheckButtonStyle { get; set; }
        public Size ItemMinimumSize { get; set; }
        public BarItemSizing ItemSizing { get; set; }
        public TabBorderStyle TabBorderStyle { get; set; }
        public TabStyle TabStyle { get; set; }
        public int BarFirstItemInset { get; set; }
        public int BarMinimumHeight { get; set; }
    }

    /// <summary>Settings of the close, context and direction buttons.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NavigatorButton
    {
        /// <summary>
        /// These settings are only stored: the stub shows no close, context, next or previous
        /// buttons, whereas Krypton draws them on the bar and acts on them according to these
        /// values.
        /// </summary>
        public ButtonDisplayLogic ButtonDisplayLogic { get; set; }
        public CloseButtonAction CloseButtonAction { get; set; }
        public ButtonDisplay CloseButtonDisplay { get; set; }
        public ContextButtonAction ContextButtonAction { get; set; }
        public ButtonDisplay ContextButtonDisplay { get; set; }
        public MapKryptonPageImage ContextMenuMapImage { get; set; }
        public MapKryptonPageText ContextMenuMapText { get; set; }
        public DirectionButtonAction NextButtonAction { get; set; }
        public ButtonDisplay NextButtonDisplay { get; set; }
        public DirectionButtonAction PreviousButtonAction { get; set; }
        public ButtonDisplay PreviousButtonDisplay { get; set; }
    }

    /// <summary>Group styles.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NavigatorGroup
    {
        public PaletteBackStyle GroupBackStyle { get; set; }
        public PaletteBorderStyle GroupBorderStyle { get; set; }
    }

    /// <summary>Header styles.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NavigatorHeader
    {
        public HeaderStyle HeaderStyleBar { get; set; }
        public HeaderStyle HeaderStylePrimary { get; set; }
        public HeaderStyle HeaderStyleSecondary { get; set; }
    }

    /// <summary>Panel style.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NavigatorPanel
    {
        public PaletteBackStyle PanelBackStyle { get; set; }
    }

    /// <summary>A page of a navigator.</summary>
    [ToolboxItem(false)]
    public class KryptonPage : Panel, ISupportInitialize
    {
        private readonly PaletteNavigatorState _stateCommon = new PaletteNavigatorState();
        private readonly PaletteNavigatorState _stateNormal = new PaletteNavigatorState();
        private readonly PaletteNavigatorState _stateSelected = new PaletteNavigatorState();
        private readonly PaletteNavigatorState _stateDisabled = new PaletteNavigatorState();
        private readonly PaletteNavigatorState _stateTracking = new PaletteNavigatorState();
        private readonly PaletteNavigatorState _statePressed = new PaletteNavigatorState();
        private readonly PaletteNavigatorState _overrideFocus = new PaletteNavigatorState();
        private string _textTitle = string.Empty;
        private string _textDescription = string.Empty;
        private Image _imageSmall;
        private bool _visible = true;

        public KryptonPage()
        {
            UniqueName = Guid.NewGuid().ToString("N").ToUpperInvariant();
            ToolTipTitle = string.Empty;
            ToolTipBody = string.Empty;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public KryptonPage(string text) : this()
        {
            Text = text;
        }

        internal KryptonNavigator Navigator { get; set; }

        public string UniqueName { get; set; }

        public string TextTitle
        {
            get { return _textTitle; }
            set { _textTitle = value ?? string.Empty; Changed(); }
        }

        public string TextDescription
        {
            get { return _textDescription; }
            set { _textDescription = value ?? string.Empty; Changed(); }
        }

        public Image ImageSmall
        {
            get { return _imageSmall; }
            set { _imageSmall = value; Changed(); }
        }

        public string ToolTipTitle { get; set; }
        public string ToolTipBody { get; set; }
        public LabelStyle ToolTipStyle { get; set; }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Changed(); }
        }

        /// <summary>False: the page has no tab and is not shown.</summary>
        public new bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value) return;
                _visible = value;
                if (Navigator != null)
                    Navigator.PageVisibilityChanged(this);
                else
                    base.Visible = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState StateSelected { get { return _stateSelected; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState StateDisabled { get { return _stateDisabled; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState StateTracking { get { return _stateTracking; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState StatePressed { get { return _statePressed; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState OverrideFocus { get { return _overrideFocus; } }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(true);
        }

        /// <summary>Shows or hides the page's panel without touching its page visibility.</summary>
        internal void SetShown(bool shown)
        {
            base.Visible = shown;
        }

        private void Changed()
        {
            if (Navigator != null)
                Navigator.PageChanged(this);
        }

        /// <summary>
        /// Only the Normal and Common page backgrounds are drawn here; the Selected, Disabled,
        /// Tracking, Pressed and focus states are never consulted, unlike Krypton, which picks the
        /// state matching the page.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            var nav = Navigator;
            if (!PaletteDraw.FillBack(e.Graphics, ClientRectangle, _stateNormal.Page, _stateCommon.Page,
                nav != null ? nav.StateNormal.Page : null, nav != null ? nav.StateCommon.Page : null))
                base.OnPaintBackground(e);
        }
    }

    /// <summary>The pages of a navigator.</summary>
    public class KryptonPageCollection : Collection<KryptonPage>
    {
        private readonly KryptonNavigator _owner;

        internal KryptonPageCollection(KryptonNavigator owner)
        {
            _owner = owner;
        }

        /// <summary>The page with the given name, or null.</summary>
        public KryptonPage this[string name]
        {
            get
            {
                foreach (var p in this)
                    if (p.Name == name || p.UniqueName == name)
                        return p;
                return null;
            }
        }

        public void AddRange(KryptonPage[] pages)
        {
            foreach (var p in pages)
                Add(p);
        }

        protected override void InsertItem(int index, KryptonPage item)
        {
            base.InsertItem(index, item);
            _owner.PageAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            var p = this[index];
            base.RemoveItem(index);
            _owner.PageRemoved(p);
        }

        protected override void ClearItems()
        {
            var pages = new KryptonPage[Count];
            CopyTo(pages, 0);
            base.ClearItems();
            foreach (var p in pages)
                _owner.PageRemoved(p);
        }

        protected override void SetItem(int index, KryptonPage item)
        {
            var old = this[index];
            base.SetItem(index, item);
            _owner.PageRemoved(old);
            _owner.PageAdded(item);
        }
    }

    /// <summary>A set of pages with a tab strip selecting the shown one.</summary>
    public class KryptonNavigator : Panel, VisualControlBase, ISupportInitialize
    {
        private readonly KryptonPageCollection _pages;
        private readonly ToolStrip _bar = new ToolStrip
        {
            Dock = DockStyle.Top,
            GripStyle = ToolStripGripStyle.Hidden,
            RenderMode = ToolStripRenderMode.System,
            CanOverflow = true,
            ShowItemToolTips = false,       // Krypton shows page tooltips only with AllowPageToolTips, which no caller sets
            TabStop = false
        };
        private readonly Panel _content = new Panel { Dock = DockStyle.Fill };
        private readonly NavigatorBar _barSettings = new NavigatorBar();
        private readonly NavigatorButton _button = new NavigatorButton();
        private readonly NavigatorGroup _group = new NavigatorGroup();
        private readonly NavigatorHeader _header = new NavigatorHeader();
        private readonly NavigatorPanel _panel = new NavigatorPanel();
        private readonly PaletteNavigatorState _stateCommon = new PaletteNavigatorState();
        private readonly PaletteNavigatorState _stateNormal = new PaletteNavigatorState();
        private readonly PaletteNavigatorState _stateDisabled = new PaletteNavigatorState();
        private readonly PaletteNavigatorState _stateSelected = new PaletteNavigatorState();
        private readonly PaletteNavigatorState _stateTracking = new PaletteNavigatorState();
        private readonly PaletteNavigatorState _statePressed = new PaletteNavigatorState();
        private readonly PaletteNavigatorState _overrideFocus = new PaletteNavigatorState();
        private KryptonPage _selectedPage;
        private NavigatorMode _mode = NavigatorMode.BarTabGroup;

        public KryptonNavigator()
        {
            _pages = new KryptonPageCollection(this);
            PaletteMode = PaletteMode.Global;
            PageBackStyle = PaletteBackStyle.ControlClient;
            Controls.Add(_content);
            Controls.Add(_bar);
        }

        /// <summary>Raised before a page is selected; cancel to keep the current page.</summary>
        public event EventHandler<KryptonPageCancelEventArgs> Selecting;

        /// <summary>Raised after a page was selected.</summary>
        public event EventHandler<KryptonPageEventArgs> Selected;

        /// <summary>Raised before the current page is left; cancel to stay.</summary>
        public event EventHandler<KryptonPageCancelEventArgs> Deselecting;

        /// <summary>Raised after the current page was left.</summary>
        public event EventHandler<KryptonPageEventArgs> Deselected;

        /// <summary>Raised when SelectedPage changed.</summary>
        public event EventHandler SelectedPageChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public KryptonPageCollection Pages { get { return _pages; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NavigatorBar Bar { get { return _barSettings; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NavigatorButton Button { get { return _button; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NavigatorGroup Group { get { return _group; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NavigatorHeader Header { get { return _header; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NavigatorPanel Panel { get { return _panel; } }

        [DefaultValue(PaletteBackStyle.ControlClient)]
        public PaletteBackStyle PageBackStyle { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        /// <summary>Modes without a bar show only the selected page.</summary>
        [DefaultValue(NavigatorMode.BarTabGroup)]
        public NavigatorMode NavigatorMode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                // The modes differ here only in whether the tab strip is shown: Group and
                // HeaderGroup draw no group border or header, and BarCheckButtonGroupOutside shows
                // the same tab strip instead of check buttons, unlike Krypton.
                _bar.Visible = value != NavigatorMode.Panel && value != NavigatorMode.Group && value != NavigatorMode.HeaderGroup;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState StateDisabled { get { return _stateDisabled; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState StateSelected { get { return _stateSelected; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState StateTracking { get { return _stateTracking; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState StatePressed { get { return _statePressed; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteNavigatorState OverrideFocus { get { return _overrideFocus; } }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        /// <summary>The shown page; null when there is no visible page.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public KryptonPage SelectedPage
        {
            get { return _selectedPage; }
            set { Select(value); }
        }

        /// <summary>Index of the shown page in Pages, or -1; an index outside Pages leaves the shown page.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get { return _selectedPage == null ? -1 : _pages.IndexOf(_selectedPage); }
            set { if (value >= 0 && value < _pages.Count) Select(_pages[value]); }
        }

        /// <summary>
        /// Also holds the pages at the sizes the designer code gives them until EndInit, so that the pages' anchored
        /// children keep their distances to those sizes.
        /// </summary>
        public void BeginInit()
        {
            SuspendLayout();
            _content.SuspendLayout();
        }

        public void EndInit()
        {
            UpdateBar();
            _content.ResumeLayout(false);
            ResumeLayout(true);
        }

        protected virtual void OnDeselecting(KryptonPageCancelEventArgs e)
        {
            var h = Deselecting;
            if (h != null) h(this, e);
        }

        protected virtual void OnDeselected(KryptonPageEventArgs e)
        {
            var h = Deselected;
            if (h != null) h(this, e);
        }

        protected virtual void OnSelecting(KryptonPageCancelEventArgs e)
        {
            var h = Selecting;
            if (h != null) h(this, e);
        }

        protected virtual void OnSelected(KryptonPageEventArgs e)
        {
            var h = Selected;
            if (h != null) h(this, e);
        }

        protected virtual void OnSelectedPageChanged(EventArgs e)
        {
            var h = SelectedPageChanged;
            if (h != null) h(this, e);
        }

        /// <summary>Selects the page unless a Deselecting or Selecting handler cancels; true when selected.</summary>
        private bool Select(KryptonPage page)
        {
            if (page == _selectedPage) return true;
            if (page != null && (!_pages.Contains(page) || !page.Visible)) return false;

            var old = _selectedPage;
            if (old != null)
            {
                var de = new KryptonPageCancelEventArgs(old, _pages.IndexOf(old));
                OnDeselecting(de);
                if (de.Cancel) return false;
            }
            if (page != null)
            {
                var se = new KryptonPageCancelEventArgs(page, _pages.IndexOf(page));
                OnSelecting(se);
                if (se.Cancel) return false;
            }

            _selectedPage = page;
            if (old != null) old.SetShown(false);
            if (page != null) page.SetShown(true);
            UpdateBar();

            if (old != null)
                OnDeselected(new KryptonPageEventArgs(old, _pages.IndexOf(old)));
            if (page != null)
                OnSelected(new KryptonPageEventArgs(page, _pages.IndexOf(page)));
            OnSelectedPageChanged(EventArgs.Empty);
            return true;
        }

        internal void PageAdded(KryptonPage page)
        {
            page.Navigator = this;
            page.Dock = DockStyle.Fill;
            page.SetShown(false);
            _content.Controls.Add(page);
            if (_selectedPage == null && page.Visible)
                Select(page);
            else
                UpdateBar();
        }

        internal void PageRemoved(KryptonPage page)
        {
            page.Navigator = null;
            _content.Controls.Remove(page);
            if (page == _selectedPage)
            {
                _selectedPage = null;
                SelectFirstVisible();
            }
            UpdateBar();
        }

        internal void PageVisibilityChanged(KryptonPage page)
        {
            if (!page.Visible && page == _selectedPage)
            {
                page.SetShown(false);
                _selectedPage = null;
                SelectFirstVisible();
            }
            else if (page.Visible && _selectedPage == null)
            {
                Select(page);
            }
            UpdateBar();
        }

        internal void PageChanged(KryptonPage page)
        {
            UpdateBar();
        }

        private void SelectFirstVisible()
        {
            foreach (var p in _pages)
                if (p.Visible && Select(p))
                    return;
            OnSelectedPageChanged(EventArgs.Empty);
        }

        private string BarText(KryptonPage page)
        {
            switch (_barSettings.BarMapText)
            {
                case MapKryptonPageText.None: return string.Empty;
                // TextTitle prefers the title and falls back to Text here, whereas in Krypton this
                // value uses Text first and falls back to TextTitle.
                case MapKryptonPageText.TextTitle: return page.TextTitle.Length > 0 ? page.TextTitle : page.Text;
                case MapKryptonPageText.TextDescription: return page.TextDescription.Length > 0 ? page.TextDescription : page.Text;
                default: return page.Text;
            }
        }

        /// <summary>
        /// One tab button per visible page, the selected one checked. The buttons stay while the pages do: a button
        /// rebuilt under the mouse left the overflow drop-down it was chosen from open on screen.
        /// </summary>
        private void UpdateBar()
        {
            _bar.SuspendLayout();
            int count = 0;
            bool same = true;
            foreach (var p in _pages)
            {
                if (!p.Visible) continue;
                same = same && count < _bar.Items.Count && _bar.Items[count].Tag == p;
                count++;
            }
            if (!same || count != _bar.Items.Count)
            {
                _bar.Items.Clear();
                foreach (var p in _pages)
                {
                    if (!p.Visible) continue;
                    var page = p;
                    var item = new ToolStripButton { Tag = page };
                    item.Click += delegate { Select(page); };
                    _bar.Items.Add(item);
                }
            }
            foreach (ToolStripButton item in _bar.Items)
            {
                var page = (KryptonPage)item.Tag;
                item.Text = BarText(page);
                // Medium and Large also give the small image, since pages in this stub hold only
                // ImageSmall, whereas Krypton uses ImageMedium or ImageLarge for them.
                item.Image = _barSettings.BarMapImage != MapKryptonPageImage.None ? page.ImageSmall : null;
                item.Checked = page == _selectedPage;
                item.Enabled = page.Enabled;
                item.Font = item.Checked ? new Font(_bar.Font, FontStyle.Bold) : null;
            }
            _bar.ResumeLayout(true);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (!PaletteDraw.FillBack(e.Graphics, ClientRectangle, _stateNormal.Back, _stateCommon.Back, _stateNormal.Panel, _stateCommon.Panel))
                base.OnPaintBackground(e);
        }
    }
}
