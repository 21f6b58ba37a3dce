/*
 * Extends the Krypton data grid with four pieces of behaviour that work together. A sort-info
 * context menu lists the columns in display order and sorts on click; it is attached through
 * provider setups when the grid first becomes visible. Paint suspension nests: the first
 * SuspendPaint snapshots the control into a bitmap that OnPaint draws instead, and the matching
 * last ResumePaint restores scrollbars, bound list events and any pending repaint. Cell navigation
 * stores the last key, click and edit state in packed bit sections. After an edit ends or a cell
 * validates, it computes a target cell and applies it later through a posted call. Data errors,
 * clipboard keys, Return and Escape are also routed through dialogs and events.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Dynamic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

using IxvoTia.Wo5.GUITools.Helpers;
using IxvoTia.Wo5.GUITools.Properties;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton;
using IxvoTia.OfficeKit.Helpers;
using static IxvoTia.OfficeKit.Shared.DataColumnParser;

namespace IxvoTia.Wo5.GUITools
{
#pragma warning disable CS8625
  /// <summary>
  /// Keeps its own right-click menu (KitContextMenuItems, shown through KitContextMenu). It exposes
  /// events that let a derived grid or a form change navigation targets, row wrapping, Return and
  /// Escape handling, and the position of editing controls.
  /// </summary>
  public class OKGridBase : KryptonDataGridView, IKitContextMenuProvider, IPositionEditingControlEventProvider
  {
    /// <summary>
    /// Container created by InitializeComponent and disposed together with the grid.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Disposes the component container only on an explicit dispose, then lets the base release the
    /// control.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
    }

    #region encapsulation types
    /// <summary>
    /// Ties one context-menu provider entry to a grid. Once attached, opening its menu rebuilds the
    /// grid's SortInfoMenu under this setup's HeaderText. Attach and Remove must be called in pairs
    /// with the same grid, because Remove clears the owner that the trigger handler uses.
    /// </summary>
    public class SortByColumnInfoProviderSetup : KitContextMenuProviderBase.ContextMenuProviderSetup
    {
      private OKGridBase Owner;

      public SortByColumnInfoProviderSetup() { }

      public SortByColumnInfoProviderSetup(IKitContextMenuProvider Provider, int ContextMenuIndex)
        : base(Provider, ContextMenuIndex)
      { }

      public SortByColumnInfoProviderSetup(KitContextMenuProviderBase.MenuAccess MenuAccess)
        : base(MenuAccess)
      { }

      internal void Attach(OKGridBase Owner) {
        this.Owner = Owner;
        this.Attach(Owner.SortInfoMenu);
      }

      /// <summary>
      /// Runs when the provider's menu is opened; Owner is set only between Attach and Remove.
      /// </summary>
      protected override void ContextMenuAccess_ContextMenuTriggered(object sender, EventArgs e) {
        Owner.SortInfoMenuTriggered(this.HeaderText);
      }

      internal void Remove(OKGridBase Owner) {
        this.Remove(Owner.SortInfoMenu);
        this.Owner = null;
      }
    }

    /// <summary>
    /// Passed to CalculateNavigationTarget handlers. A handler that sets Handled must also set
    /// Target, because CalculateNavigationTargetCellAddress then returns Target as it is, and
    /// Target starts as Point.Empty, column 0 and row 0.
    /// </summary>
    public class CalcCellNavEventArgs : HandledEventArgs
    {
      private Point _OriginalCellAdress;
      private Point _Target;
      private CellNav_StandardAction _Action;
      public CalcCellNavEventArgs(Point OriginalCellAdress, CellNav_StandardAction Action)
        : base(false)
      {
        this._OriginalCellAdress = OriginalCellAdress;
        this._Action = Action;
        this.Target = Point.Empty;
      }
      public Point OriginalCellAdress
      {
        get
        {
          return _OriginalCellAdress;
        }
      }
      public Point Target
      {
        get
        {
          return _Target;
        }
        set
        {
          _Target = value;
        }
      }
      public CellNav_StandardAction Action
      {
        get
        {
          return _Action;
        }
      }
    }

    public delegate void CalcCellNavEventHandler(object sender, CalcCellNavEventArgs e);

    /// <summary>
    /// Kept in a 3-bit section of CellNavigationFlags, so only values 0 to 7 can be stored.
    /// </summary>
    protected enum CellNav_Click : int
    {
      None = 0,
      Unknown = 1,
      Left = 2,
      DblLeft = 3,
      Right = 4,
      DblRight = 5,
      Middle = 6,
      DblMiddle = 7,
    }

    /// <summary>
    /// Kept in a 2-bit section. OnCellBeginEdit sets Editing, OnCellValidated sets Commit,
    /// OnCellEndEdit turns anything but Commit into Cancel, and OnCellEnter resets it to None.
    /// </summary>
    protected enum CellNav_EditState : int
    {
      None = 0,
      Cancel = 1,
      Commit = 2,
      Editing = 3,
    }

    /// <summary>
    /// Several names share a value: HasFocus and Focussed are 1, HasChanged and LostFocus are 2. A
    /// stored value reads back as whichever name the cast yields, and the section holds 0 to 3.
    /// </summary>
    protected enum CellNav_Focus : int
    {
      HasFocus = 1,
      UnFocussed = 0,
      Focussed = 1,
      HasChanged = 2,
      LostFocus = 2,
      GotFocus = 3,
    }

    /// <summary>
    /// Stored in a 4-bit section holding 0 to 15. CellNavigation_PreviewKeyDown sets it and
    /// CellNavigation_StandardAction maps it to an action.
    /// </summary>
    protected enum CellNav_Keys : int
    {
      None = 0,
      Up = 1,
      Down = 2,
      Left = 3,
      Right = 4,
      PageUp = 5,
      PageDown = 6,
      Enter = 7,
      Escape = 8,
      Tab = 9,
      ShiftTab = 10,
    }

    /// <summary>
    /// Directions use even values so that bit 0, DoWrap, can be added. Tab gives Right | DoWrap = 8
    /// | 1 = 9, and masking with ~DoWrap gets back 8 for the switch in
    /// CalculateNavigationTargetCellAddress.
    /// </summary>
    public enum CellNav_StandardAction : int
    {
      None = 0,
      DoWrap = 1,
      Up = 2,
      Down = 4,
      Left = 6,
      Right = 8,
      Top = 10,
      Bottom = 12,
      First = 14,
      Last = 16,
    }
    #endregion

    #region ContextMenu

    private bool _HideKontextMenu;

    [DefaultValue(false)]
    [Category("KIT.Appearance"), Description("If set no KontextMenu was shown")]
    public bool HideKontextMenu
    {
      get { return _HideKontextMenu; }
      set { _HideKontextMenu = value; }
    }

    /// <summary>
    /// Hidden from the designer and from serialization, and its setter ignores the value. The
    /// alternating back colour is changed through AlternateRowBackColor instead.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    EditorBrowsable(EditorBrowsableState.Never),
    Browsable(false)]
    new public DataGridViewCellStyle AlternatingRowsDefaultCellStyle
    {
      get { return base.AlternatingRowsDefaultCellStyle; }
      set { }
    }

    /// <summary>
    /// Builds the heading and the items of the sort-info menu.
    /// </summary>
    protected ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();

    #endregion

    #region DrawInfo

    private bool _DrawInfoNoData = false;
    private Color _AlternateRowBackColor = Color.FromArgb(245, 245, 240);
    private string _ProvidedInfo = string.Empty;

    private Font _InfoFontNoData = new Font("Arial", 12);
    private Brush _InfoBrushNoData = Brushes.DarkGray;
    private string _InfoGridNoData = string.Empty;

    private Font _InfoGridFont = new Font("Arial", 12, FontStyle.Regular);
    private Brush _InfoGridBrush = Brushes.Navy;
    private string _InfoGrid = string.Empty;

    /// <summary>
    /// InfoRectangle is where the info text is drawn. UpdateRectangle is the area below the column
    /// headers that is repainted when the text changes. UpdateInfoRectangle fills both in during
    /// background painting.
    /// </summary>
    private RectangleF InfoRectangle;
    private Rectangle UpdateRectangle = new Rectangle();
    private OKInfoEventArgs OkIEArg = new OKInfoEventArgs();
    /// <summary>
    /// Data rows take the Krypton data cell back colour, alternate rows take the
    /// AlternateRowBackColor default, and row headers are fixed at 20 pixels wide.
    /// </summary>
    public OKGridBase() {
      InitializeComponent();

      this.RowsDefaultCellStyle.BackColor = this.StateCommon.DataCell.Back.Color1;

      this.AlternatingRowsDefaultCellStyle.BackColor = this.AlternateRowBackColor;
      this.RowHeadersWidth = 20;
      this.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;

      // The provider is created with one menu title and GetKitContextMenu as its menu source. Its
      // trigger interface comes back through the out parameter, and OnMouseClick calls it on a
      // right click.
      _KitContextMenu = new KitContextMenuProvider(
        ["Haupt Kontextmenü"],
        GetKitContextMenu,
        out var _KitContextMenuTriggers);
      KitContextMenuTriggers = _KitContextMenuTriggers;
    }

    /// <summary>
    /// If InfoNoData should be drawn or not.
    /// </summary>
    [Category("KIT.Appearance"), Description("if InfoNoData should be drawn or not.")]
    public bool DrawInfoNoData
    {
      get { return _DrawInfoNoData; }
      set { _DrawInfoNoData = value; }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    EditorBrowsable(EditorBrowsableState.Never),
    Description("Font used with InfoGridNoData.")]
    public Font InfoFontNoData
    {
      get { return _InfoFontNoData; }
      set { _InfoFontNoData = value; }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    EditorBrowsable(EditorBrowsableState.Never),
    Description("Brush used with InfoGridNoData.")]
    public Brush InfoBrushNoData
    {
      get { return _InfoBrushNoData; }
      set { _InfoBrushNoData = value; }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    EditorBrowsable(EditorBrowsableState.Never),
    Description("InfoGridNoData is drawn on the Grid-Background.")]
    public string InfoGridNoData
    {
      get { return _InfoGridNoData; }
      // Repaints only when the text actually changes. Before the first background paint
      // UpdateRectangle is still empty, so the whole client area is invalidated; after that only
      // the area below the headers is.
      set
      {
        if (_InfoGridNoData != value)
        {
          _InfoGridNoData = value;
          Invalidate(UpdateRectangle.IsEmpty ? ClientRectangle : UpdateRectangle);
        }
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    EditorBrowsable(EditorBrowsableState.Never),
    Description("Font used with InfoGrid.")]
    public Font InfoGridFont
    {
      get { return _InfoGridFont; }
      set { _InfoGridFont = value; }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    EditorBrowsable(EditorBrowsableState.Never),
    Description("Brush used with InfoGrid.")]
    public Brush InfoGridBrush
    {
      get { return _InfoGridBrush; }
      set { _InfoGridBrush = value; }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    EditorBrowsable(EditorBrowsableState.Never),
    Description("InfoGrid is drawn on the Grid-Background.")]
    public string InfoGrid
    {
      get { return _InfoGrid; }
      set
      {
        // Uses the same invalidation rule as InfoGridNoData. When both texts are set, this one is
        // the one drawn.
        if (_InfoGrid != value)
        {
          _InfoGrid = value;
          Invalidate(UpdateRectangle.IsEmpty ? ClientRectangle : UpdateRectangle);
        }
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    EditorBrowsable(EditorBrowsableState.Never),
    Description("BackColor from the alternate Row.")]
    public Color AlternateRowBackColor
    {
      get { return _AlternateRowBackColor; }
      set
      {
        // Writes through to the base alternating style, because that style's own property setter
        // here ignores its value.
        this.AlternatingRowsDefaultCellStyle.BackColor = value;
        _AlternateRowBackColor = value;
      }
    }

    /// <summary>
    /// Provides Info Text for ProvideInfo Event. Use it for Context-Informations provided in OKStatusBar.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    EditorBrowsable(EditorBrowsableState.Never),
    Description("Provides Info Text for ProvideInfo Event. Use it for Context-Informations provided in OKStatusBar.")]
    public string ProvidedInfo
    {
      get { return _ProvidedInfo; }
      // Does not raise ProvidInfo at once: AssignProvidInfo(false) only sets a flag, and the event
      // fires on the next OnPaint that is not suspended.
      set
      {
        _ProvidedInfo = value;
        AssignProvidInfo(false);
      }
    }

    /// <summary>
    /// Filled by the designer through content serialization. Only the entries that
    /// AttachSortInfoProviders attaches take effect.
    /// </summary>
    private List<SortByColumnInfoProviderSetup> _SortInfoProviders = new List<SortByColumnInfoProviderSetup>();

    private KryptonContextMenuItems _SortInfoMenu;
    /// <summary>
    /// Created on first use and shared by every attached provider; SortInfoMenuTriggered rebuilds
    /// its items each time the menu opens.
    /// </summary>
    public KryptonContextMenuItems SortInfoMenu
    {
      get
      {
        if (_SortInfoMenu == null)
          _SortInfoMenu = new KryptonContextMenuItems();
        return _SortInfoMenu;
      }
    }

    // SortInfo steuern:
    [Category("KIT.SortingByColumn"), Description("Provider of the ContextMenu in which the SortInfo")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public List<SortByColumnInfoProviderSetup> SortInfoProviders { get { return _SortInfoProviders; } }

    private string _SortInfoDefaultHeader;
    [Category("KIT.SortingByColumn"), Description("Provider of the ContextMenu in which the SortInfo")]
    [DefaultValue(null)]
    public string SortInfoDefaultHeader
    {
      get { return _SortInfoDefaultHeader; }
      set { _SortInfoDefaultHeader = value; }
    }

    /// <summary>
    /// Rebuilds SortInfoMenu from scratch. Columns are first placed by DisplayIndex, which the grid
    /// keeps unique from 0 to Count-1, so the menu follows the on-screen order. A column appears
    /// only when its DataPropertyName parses as grid-visible, grid-editable or filter-visible.
    /// After every 15 entries a vertical separator starts a new menu column: 20 listed columns give
    /// 15 items, a separator, then 5 items.
    /// </summary>
    private void SortInfoMenuTriggered(string Header) {
      // A hidden grid hides the menu instead of listing columns that cannot be seen.
      if (!this.Visible)
      {
        SortInfoMenu.Visible = false;
        return;
      }
      SortInfoMenu.Visible = true;

      int imax = 15, i = 0;

      SortInfoMenu.Items.Clear();
      // An empty header from the provider falls back to SortInfoDefaultHeader.
      SortInfoMenu.Items.Add(CMCHelper.CreateMenuHeading(String.IsNullOrEmpty(Header) ? this.SortInfoDefaultHeader : Header));

      KryptonContextMenuItems Sims = this.SortInfoMenu;
      DataGridViewColumn[] columns = new DataGridViewColumn[this.Columns.Count];
      foreach (DataGridViewColumn S in this.Columns)
        columns[S.DisplayIndex] = S;

      foreach (DataGridViewColumn S in columns)
      {
        DataColumnParseResult r = new DataColumnParseResult(S.DataPropertyName);
        if (r.IsGridVisible || r.IsGridEditable || r.IsFilterVisible)
        {
          // Only columns with automatic sorting get a clickable item with a glyph for the current
          // sort direction; the other listed columns appear as disabled items.
          if (S.SortMode == DataGridViewColumnSortMode.Automatic)
          {
            if (i > (imax - 1))
            {
              KryptonContextMenuSeparator K = new KryptonContextMenuSeparator();
              K.Horizontal = false;
              Sims.Items.Add(K);
              i = 0;
            }

            String Text = S.HeaderText;
            // A listed column that is not grid-visible gets a suffix: "(ausgeblendet)" when it is
            // editable, "(unsichtbar)" otherwise.
            if (!r.IsGridVisible)
            {
              if (r.IsGridEditable) Text += " (ausgeblendet)";
              else Text += " (unsichtbar)";
            }

            var KI = CMCHelper.CreatePictureItem(Text, S, GetSortInfoImage(S.HeaderCell.SortGlyphDirection), (sender, e) => SortInfoItem_Click(sender, e));
            Sims.Items.Add(KI);
            i++;
          }
          else
          {
            if (i > (imax - 1))
            {
              KryptonContextMenuSeparator K = new KryptonContextMenuSeparator();
              K.Horizontal = false;
              Sims.Items.Add(K);
              i = 0;
            }

            var KI = CMCHelper.CreateItem(S.HeaderText, S, null);
            KI.Enabled = false;
            Sims.Items.Add(KI);
            i++;
          }
        }
      }
    }

    /// <summary>
    /// The column comes from the item's Tag, set when CreatePictureItem built the item. Ascending
    /// switches to descending; descending or unsorted sorts ascending.
    /// </summary>
    private void SortInfoItem_Click(object sender, EventArgs e) {
      KryptonContextMenuItem? O = sender as KryptonContextMenuItem;
      if (O == null) return;

      DataGridViewColumn? S = O.Tag as DataGridViewColumn;
      if (S == null) return;

      SortOrder order = S.HeaderCell.SortGlyphDirection;
      this.Sort(S, (order == SortOrder.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending);
    }

    /// <summary>
    /// An unsorted column gets no image.
    /// </summary>
    private Image? GetSortInfoImage(SortOrder sortOrder) {
      switch (sortOrder)
      {
        case SortOrder.Ascending:
          return Resources.UpBlue_16;
        case SortOrder.Descending:
          return Resources.DownBlue_16;
        default:
          return null;
      }
    }

    /// <summary>
    /// Null means nothing is attached; OnVisibleChanged relies on that to attach on first showing.
    /// </summary>
    private SortByColumnInfoProviderSetup[]? AttachedSortInfoProviders;
    /// <summary>
    /// Detaches any previous set first, so calling this again never attaches an entry twice.
    /// Entries whose ContextMenuAccess has no owner name are skipped and stay unattached.
    /// </summary>
    public void AttachSortInfoProviders() {
      if (this.AttachedSortInfoProviders != null)
        this.RemoveSortInfoProviders();

      var sets = new List<SortByColumnInfoProviderSetup>();
      foreach (SortByColumnInfoProviderSetup si in SortInfoProviders)
      {
        if (!String.IsNullOrEmpty(si.ContextMenuAccess.OwnerAsString))
        {
          si.Attach(this);
          sets.Add(si);
        }
      }
      AttachedSortInfoProviders = sets.ToArray();
    }
    /// <summary>
    /// Attaches on becoming visible, and again only after RemoveSortInfoProviders has cleared the
    /// array.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e) {
      if (this.Visible && AttachedSortInfoProviders == null)
        this.AttachSortInfoProviders();
      base.OnVisibleChanged(e);
    }

    /// <summary>
    /// Returns at once when nothing is attached. After removal, the next visible change attaches
    /// the providers again.
    /// </summary>
    public void RemoveSortInfoProviders() {
      if (AttachedSortInfoProviders == null)
        return;
      foreach (SortByColumnInfoProviderSetup si in AttachedSortInfoProviders)
        si.Remove(this);
      AttachedSortInfoProviders = null;
    }

    private DataGridViewCellStyle _EditableColumnCellStyle = new DataGridViewCellStyle();

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
    public DataGridViewCellStyle EditableColumnCellStyle
    {
      get { return _EditableColumnCellStyle; }
      set { _EditableColumnCellStyle = value; }
    }

    /// <summary>
    /// A column whose cells can be edited (neither the grid nor the column is read-only) gets a
    /// grey header with dark blue text. Any other column has its header style cleared.
    /// </summary>
    public void ApplySpecialColumnCellStyle(DataGridViewColumn Column) {
      if (!this.ReadOnly && !Column.ReadOnly)
      {
        Column.HeaderCell.Style.BackColor = Color.FromArgb(230, 230, 230);
        Column.HeaderCell.Style.ForeColor = Color.DarkBlue;
      }
      else
      {
        Column.HeaderCell.Style = null;
      }
    }
    #endregion

    #region Suppress Exceptions
    /// <summary>
    /// Keyed by exception type plus message. Once the user chooses Ignore or Abort for an error,
    /// every later data error with the same pair is handled silently.
    /// </summary>
    private Dictionary<IxvoTia.OfficeKit.Helpers.ArrayKey, Exception> SuppressedGridExceptions = new Dictionary<IxvoTia.OfficeKit.Helpers.ArrayKey, Exception>();
    #endregion

    #region Events
    /// <summary>
    /// If a control has ProvidedInfo set and gets the focus.
    /// </summary>
    [Category("KIT.Event"), Description("If a control has ProvidedInfo set and gets the focus.")]
    public event ProvidInfoHandler? ProvidInfo;
    public delegate void ProvidInfoHandler(object sender, OKInfoEventArgs e);

    /// <summary>
    /// Set when ProvidedInfo changes and read in OnPaint.
    /// </summary>
    private bool ProvidedInfoNeedsCommit;

    /// <summary>
    /// With commit true, raises ProvidInfo only when there is a subscriber and the text is not
    /// empty. The same event-args instance is reused for every raise.
    /// </summary>
    private void AssignProvidInfo(bool commit) {
      if (commit)
      {
        if (ProvidInfo != null && ProvidedInfo.Length > 0)
        {
          OkIEArg.ProvidedInfo = this.ProvidedInfo;
          ProvidInfo(this, OkIEArg);
        }
      }
      else
      {
        ProvidedInfoNeedsCommit = true;
      }
    }

    /// <summary>
    /// Returns false and nothing is drawn unless InfoGrid is set, or DrawInfoNoData is on with a
    /// no-data text. The text is centred in the area below the headers. For a 400 by 300 grid with
    /// 30-pixel headers and a 100 by 20 text: X = 200 - 50 = 150, and Y = 270 / 2 - 10 + 30 = 155.
    /// </summary>
    private bool UpdateInfoRectangle(System.Drawing.Graphics g) {
      // Reads as (DrawInfoNoData and a no-data text) or an InfoGrid text, so InfoGrid is shown
      // even when DrawInfoNoData is off.
      if (DrawInfoNoData && (_InfoGridNoData.Length > 0) || _InfoGrid.Length > 0) {
        SizeF fontsize;
        // InfoGrid takes precedence, matching the choice made in PaintBackground.
        if (_InfoGrid.Length > 0)
          fontsize = g.MeasureString(_InfoGrid, InfoGridFont);
        else
          fontsize = g.MeasureString(_InfoGridNoData, InfoFontNoData);
        int columnheadersheight = ColumnHeadersVisible ? ColumnHeadersHeight : 0;
        InfoRectangle.Height = fontsize.Height;
        InfoRectangle.Width = fontsize.Width;
        UpdateRectangle.Height = ClientRectangle.Height - columnheadersheight;
        UpdateRectangle.Width = ClientRectangle.Width;
        InfoRectangle.X = this.Width / 2 - fontsize.Width / 2;
        InfoRectangle.Y = (this.Height - columnheadersheight) / 2 - fontsize.Height / 2 + columnheadersheight;
        UpdateRectangle.X = this.ClientRectangle.Left;
        UpdateRectangle.Y = this.ClientRectangle.Top + columnheadersheight;
        return true;
      }
      return false;
    }

    #region CellEditingButtonClick
    public event CellEditingButtonClickEventHandler? CellEditingButtonClick;

    /// <summary>
    /// Called by drop-down cells when their editing button is pressed; the grid re-raises it with
    /// itself as the sender.
    /// </summary>
    internal void OnCellEditingButtonClick(OKChoiceDropDownCell Cell, OKChoiceDropDownEditingControl EditingControl) {
      if (CellEditingButtonClick != null)
        CellEditingButtonClick(this, new CellEditingButtonClickEventArgs(Cell, EditingControl));
    }
    #endregion

    #endregion

    #region Suspend / Resume Paint
    /// <summary>
    /// Suspension nests. Only the step from 0 to 1 takes the snapshot, and only the step back to 0
    /// restores painting.
    /// </summary>
    protected bool PaintSuspended { get { return PaintSuspendCount > 0; } }

    /// <summary>
    /// Snapshot that OnPaint draws while suspended. It is set by the outermost SuspendPaint and
    /// cleared by the matching ResumePaint.
    /// </summary>
    private Bitmap? PaintSuspendImg;
    private int PaintSuspendCount = 0;

    /// <summary>
    /// True when the outermost SuspendPaint also suspended list-change events on an OKGrid's data
    /// source, so ResumePaint knows to resume them.
    /// </summary>
    protected bool PaintSuspendedWithSuspendListChangedEvents = false;

    /// <summary>
    /// Last data source seen, used to move the list-event suspension when the source is replaced.
    /// </summary>
    private object? lastDS;

    /// <summary>
    /// While suspended with list events held back, a new data source would otherwise be live while
    /// the old one kept its events suspended. So the suspension is handed from the old
    /// OKBindingSource to the new one.
    /// </summary>
    protected override void OnDataSourceChanged(EventArgs e)
    {
      object ds = this.DataSource;
      if (this.PaintSuspendedWithSuspendListChangedEvents && !object.ReferenceEquals(lastDS, ds))
      {
        if (lastDS is OKBindingSource)
          ((OKBindingSource)lastDS).ResumeListChangedEvents();

        if (ds is OKBindingSource)
          ((OKBindingSource)ds).SuspendListChangedEvents();
      }
      lastDS = ds;
      base.OnDataSourceChanged(e);
    }

    public void SuspendPaint() {
      SuspendPaint(true);
    }

    /// <summary>
    /// On the first suspension of a live control, an OKGrid also suspends its data source's
    /// list-change events and the current look is captured into PaintSuspendImg. When
    /// DisableScrollbars is true, the scrollbars are also remembered and hidden. In every other
    /// case, including a disposed grid, only the counter rises, so each call needs exactly one
    /// matching ResumePaint.
    /// </summary>
    public void SuspendPaint(bool DisableScrollbars) {
      // The error trace reports a counter that has gone below zero through more ResumePaint than
      // SuspendPaint calls.
      if (IxvoTia.OfficeKit.RemoteLoader.Loader.PublicTrace.TraceError)
      {
        Trace.WriteLineIf(PaintSuspendCount < 0, "SuspendPaint: #Error# PaintSuspendCount < 0", "OKGridBase");
      }
      if (!IsDisposed && !Disposing && !PaintSuspended)
      {
        if (this is OKGrid)
        {
          OKGrid mdp = (OKGrid)this;
          if (mdp.DataSource != null)
          {
            mdp.DataSource.SuspendListChangedEvents();
            PaintSuspendedWithSuspendListChangedEvents = true;
          }
          else
          {
            PaintSuspendedWithSuspendListChangedEvents = false;
          }
        }

        if (PaintSuspendImg == null)
        {
          if (IxvoTia.OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
          {
            Trace.WriteLine(string.Format("SuspendPaint: -> do suspend (DisableScrollbars({0}))", DisableScrollbars), "OKGridBase");
          }
          CreatePaintSuspendImg();
          PaintSuspendCount++;
          if (DisableScrollbars)
          {
            SuspendedScrollBars = base.ScrollBars;
            base.ScrollBars = ScrollBars.None;
          }
          else
          {
            // -1 is not a ScrollBars value. It marks that the scrollbars were left alone, so
            // ResumePaint does not restore them.
            SuspendedScrollBars = (System.Windows.Forms.ScrollBars)(-1);
          }
          return ;
        }
      }

      PaintSuspendCount++;
    }

    /// <summary>
    /// A zero-sized grid gets a 1 by 1 bitmap, since a Bitmap cannot be created with a zero
    /// dimension. Otherwise the handle is created if needed and the window is asked through
    /// SendMessage to draw itself into the bitmap's device context. The device context is released
    /// in finally, even if the message throws.
    /// </summary>
    private void CreatePaintSuspendImg() {
      if (this.Width == 0 || this.Height == 0)
      {
        this.PaintSuspendImg = new Bitmap(1, 1);
        return ;
      }
      if (!this.IsHandleCreated)
      {
        this.CreateHandle();
      }
      int wi = Width;
      int hi = Height;
      Bitmap img = new Bitmap(wi, hi);
      using (Graphics g = Graphics.FromImage(img))
      {
        IntPtr hdc = g.GetHdc();
        try
        {
          IxvoTia.Wo5.GUITools.Helpers.PI.SendMessage(new System.Runtime.InteropServices.HandleRef(this, this.Handle), 791, hdc, (IntPtr)30);
        }
        finally
        {
          g.ReleaseHdcInternal(hdc);
        }
      }
      PaintSuspendImg = img;
    }

    private ScrollBars SuspendedScrollBars;
    /// <summary>
    /// Hides the base property. While paint is suspended, reads and writes go to
    /// SuspendedScrollBars, the value that ResumePaint restores, so no scrollbars appear over the
    /// snapshot.
    /// </summary>
    public new ScrollBars ScrollBars
    {
      get
      {
        if (this.PaintSuspended)
        {
          return this.SuspendedScrollBars;
        }
        return base.ScrollBars;
      }
      set
      {
        if (this.PaintSuspended)
        {
          this.SuspendedScrollBars = value;
        }
        else
        {
          base.ScrollBars = value;
        }
      }
    }

    public void ResumePaint() {
      ResumePaint(true);
    }

    /// <summary>
    /// Only the call that brings the counter back to zero, with a snapshot present, does the
    /// restore. It disposes the snapshot and restores the remembered scrollbars. It resumes the
    /// data source's list events, resetting bindings when DataSourceResetBindings is true, and
    /// repaints if OnPaint was skipped in the meantime.
    /// </summary>
    public void ResumePaint(bool DataSourceResetBindings) {
      PaintSuspendCount--;
      if (!IsDisposed && !Disposing && !PaintSuspended && PaintSuspendImg != null)
      {
        PaintSuspendImg.Dispose();
        PaintSuspendImg = null;
        if (IxvoTia.OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
        {
          Trace.WriteLine(string.Format("ResumePaint: -> do resume (ResetBindings({0}))", DataSourceResetBindings), "OKGridBase");
        }
        // Restores only when the bars are still hidden and SuspendPaint was the one that hid them.
        // Otherwise the warning trace tells the -1 marker apart from a change made to
        // base.ScrollBars during the suspension.
        if (base.ScrollBars == ScrollBars.None && SuspendedScrollBars != (System.Windows.Forms.ScrollBars)(-1))
        {
          base.ScrollBars = this.SuspendedScrollBars;
          if (base.ScrollBars == ScrollBars.None)
          {
            base.PerformLayout();
            base.Invalidate();
          }
        }
        else if (IxvoTia.OfficeKit.RemoteLoader.Loader.PublicTrace.TraceWarning)
        {
          Trace.WriteLine(base.ScrollBars == ScrollBars.None ? "ResumePaint: -> ScrollBars: SuspendedScrollBars == -1!" : "ResumePaint: -> ScrollBars: External Scrollbar Change!", "OKGridBase");
        }

        if (this is OKGrid)
        {
          OKGrid mdp = (OKGrid)this;
          if (mdp.DataSource != null && PaintSuspendedWithSuspendListChangedEvents)
          {
            mdp.DataSource.ResumeListChangedEvents();
            if (DataSourceResetBindings)
            {
              mdp.DataSource.ResetBindings(false);
            }
          }
          PaintSuspendedWithSuspendListChangedEvents = false;
        }

        // A paint that arrived during suspension drew only the snapshot, so the real grid is
        // painted now. This happens synchronously, inside a layout suspension that performs layout
        // on resume only when bindings were reset.
        if (this.PaintRequested)
        {
          this.SuspendLayout();
          try
          {
            using (Graphics g = this.CreateGraphics())
            {
              OnPaint(new PaintEventArgs(g, this.Bounds));
            }
          }
          finally
          {
            this.ResumeLayout(DataSourceResetBindings);
          }
        }
      }
      if (IxvoTia.OfficeKit.RemoteLoader.Loader.PublicTrace.TraceError)
      {
        Trace.WriteLineIf(PaintSuspendCount < 0, "ResumePaint: #Error# PaintSuspendCount < 0", "OKGridBase");
      }
    }

    protected override void OnPaintBackground(PaintEventArgs pevent) {
      base.OnPaintBackground(pevent);
      pevent.Graphics.FillRectangle(Brushes.DarkMagenta, pevent.ClipRectangle);
    }

    /// <summary>
    /// Set when a paint was answered with the snapshot; cleared by the next real paint.
    /// </summary>
    private bool PaintRequested = false;
    /// <summary>
    /// While suspended, the snapshot is drawn instead of the grid, and any part of the clip below
    /// the snapshot is filled with WhiteSmoke. A real paint also delivers a pending ProvidedInfo.
    /// After either kind of paint, a showing tooltip is brought back to the front.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e) {
      if (!PaintSuspended)
      {
        base.OnPaint(e);
        PaintRequested = false;
        if (ProvidedInfoNeedsCommit)
          AssignProvidInfo(true);
      }
      else
      {
        e.Graphics.DrawImage(PaintSuspendImg, 0, 0);
        Rectangle rc = e.ClipRectangle;
        if (rc.Height > PaintSuspendImg.Height)
        {
          e.Graphics.FillRectangle(Brushes.WhiteSmoke, 0, PaintSuspendImg.Height, e.ClipRectangle.Width, e.ClipRectangle.Height - PaintSuspendImg.Height);
        }
        PaintRequested = true;
      }
      if (this.ShowingToolTip)
        this.BringToolTipToFront();
    }

    /// <summary>
    /// Draws the info text over the normal background on every background paint, after
    /// UpdateInfoRectangle has recomputed its place for the current size.
    /// </summary>
    protected override void PaintBackground(Graphics graphics, Rectangle clipBounds, Rectangle gridBounds) {
      base.PaintBackground(graphics, clipBounds, gridBounds);
      if (UpdateInfoRectangle(graphics))
      {
        RectangleF imgr = RectangleF.Intersect(graphics.ClipBounds, UpdateRectangle);
        if (_InfoGrid.Length > 0)
          graphics.DrawString(this._InfoGrid, InfoGridFont, InfoGridBrush, InfoRectangle);
        else
          graphics.DrawString(this._InfoGridNoData, InfoFontNoData, InfoBrushNoData, InfoRectangle);
      }
    }
    #endregion

    #region DataGridView Special Events
    /// <summary>
    /// A repeat of the error already being handled (same type and message, raised again from inside
    /// this handler) is neither thrown nor shown. A FormatException lets the user retry or restore
    /// the original value. An error from CurrencyManager's indexer is cancelled silently. Any other
    /// error shows an Abort/Retry/Ignore dialog, unless the user earlier chose to suppress its type
    /// and message.
    /// </summary>
    protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e) {
      ArrayKey etype = new ArrayKey(e.Exception.GetType(), e.Exception.Message);
      // CurrentDataError is non-null only while an outer call is still running, because the
      // finally block resets it.
      if (etype.Equals(CurrentDataError))
      {
        e.ThrowException = false;
        displayErrorDialogIfNoHandler = false;
      }
      CurrentDataError = etype;

      try
      {
        #region FormatException
        if (e.Exception is FormatException)
        {
          string cellname = e.ColumnIndex >= 0 && e.ColumnIndex < Columns.Count ? "das Feld " + Columns[e.ColumnIndex].HeaderText : "dieses Feld";
          DialogResult D = MessageBox.Show(this, "Ihre Eingabe ist für " + cellname + " nicht gültig!", "Eingabefehler!", MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk);

          // Retry leaves the rejected text in the editor to be corrected; Cancel restores the
          // original value.
          switch (D) {
            case DialogResult.OK:
            case DialogResult.Retry:
            case DialogResult.Yes:
              e.ThrowException = false;
              break;
            default:
              // Das Editingcontrol setzt seinen Wert immer wenn der Zelleninhalt
              // gesetzt wird. Das muss in unserem Fall aber verhindert werden.

              if (EditingControl != null)
                ((IDataGridViewEditingControl)EditingControl).EditingControlValueChanged = false;
              // The dirty flag is cleared before EndEdit with InitialValueRestoration, so the edit
              // ends on the original value rather than pushing the rejected text again.
              NotifyCurrentCellDirty(false);

              this.EndEdit(DataGridViewDataErrorContexts.InitialValueRestoration);
              e.ThrowException = false;
              break;
          }
          return;
        }
        #endregion

        // An index error raised by CurrencyManager's get_Item is cancelled without a dialog; base
        // is still called for its own handling.
        if (e.Exception.TargetSite != null &&
          e.Exception.TargetSite.Name == "get_Item" &&
          e.Exception.TargetSite.DeclaringType == typeof(CurrencyManager))
        {
          e.Cancel = true;
          e.ThrowException = false;
          base.OnDataError(false, e);
          return;
        }

        // Retry keeps ThrowException true and breaks into an attached debugger. Ignore records the
        // error for suppression but still throws this time. Abort turns off both throwing and the
        // dialog, then also records the error through the goto.
        if (!SuppressedGridExceptions.ContainsKey(etype))
        {
          e.ThrowException = true;
          switch (MessageBox.Show(e.Exception.Message + Environment.NewLine + Environment.NewLine + 
"Sie haben die Wahl zwischen:Wiederholen:" + Environment.NewLine + 
" Details Anzeigen und diesen Fehler weiterhin melden."
                             + (Debugger.IsAttached ? " (Ein Debugger-Breakpoint wird angesprungen)" : string.Empty) + Environment.NewLine +
"" + Environment.NewLine + 
"Ignorieren:" + Environment.NewLine + 
" Details Anzeigen und diesen Fehler in Zukunft unterdrücken." + Environment.NewLine + 
"" + Environment.NewLine + 
"Abbrechen:" + Environment.NewLine + 
" Keine Details und diesen Fehler in Zukunft unterdrücken." + Environment.NewLine + 
Environment.NewLine, "Grid-Fehler", MessageBoxButtons.AbortRetryIgnore)) {
            case DialogResult.Retry:
              if (Debugger.IsAttached)
              {
                Debugger.Break();
              }
              break;
            case DialogResult.Ignore:
              SuppressedGridExceptions[etype] = e.Exception;
              break;
            default:
              e.ThrowException = false;
              displayErrorDialogIfNoHandler = false;
              goto case DialogResult.Ignore;
            }
        }
        else
        {
          e.ThrowException = false;
          displayErrorDialogIfNoHandler = false;
        }

        base.OnDataError(displayErrorDialogIfNoHandler, e);  // wegen Logging
      }
      finally
      {
        CurrentDataError = null;
      }
    }

    private ArrayKey? CurrentDataError;

    /// <summary>
    /// Occurs before the CellValidating event.  (Sic!)
    /// </summary>
    internal event DataGridViewCellValidatingEventHandler? CellPreValidating;
    /// <summary>
    /// CellPreValidating handlers run before the base raises CellValidating, so they can set Cancel
    /// first.
    /// </summary>
    protected override void OnCellValidating(DataGridViewCellValidatingEventArgs e) {
      CellPreValidating?.Invoke(this, e);
      base.OnCellValidating(e);
    }

    /// <summary>
    /// A right click asks the provider to show menu 0, and the base click handling is skipped when
    /// that trigger returns true. HideKontextMenu turns this off.
    /// </summary>
    protected override void OnMouseClick(MouseEventArgs e) {
      if (e.Button == MouseButtons.Right && !HideKontextMenu && KitContextMenuTriggers.ContextMenuTrigger(0))
      {
        return ;
      }
      base.OnMouseClick(e);
    }

    /// <summary>
    /// Warning!! Use of obsolete prototype
    /// </summary>
    [Browsable(false)]
    public override ContextMenu ContextMenu
    {
      // Both legacy menu properties always read null and clear the base value on every get or set,
      // so only the Krypton context menu is used.
      get
      {
        base.ContextMenu = null;
        return null;
      }
      set
      {
        base.ContextMenu = null;
      }
    }

    /// <summary>
    /// Warning!! Use of obsolete prototype
    /// </summary>
    [Browsable(false)]
    public override ContextMenuStrip ContextMenuStrip
    {
      get
      {
        base.ContextMenuStrip = null;
        return null;
      }
      set
      {
        base.ContextMenuStrip = null;
      }
    }

    #endregion

    #region KIT ContextMenu Interface

    private KryptonContextMenuItems _KitContextMenuItems = new KryptonContextMenuItems();

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public KryptonContextMenuItems KitContextMenuItems
    {
      get { return _KitContextMenuItems; }
    }

    /// <summary>
    /// Menu source for the provider. Id 0 is the grid's own item list and is offered only when it
    /// has at least one item; any other id, or an empty list, yields null.
    /// </summary>
    private KryptonContextMenuItems? GetKitContextMenu(int MenuId) {
      if (MenuId == 0 && _KitContextMenuItems.Items.Count > 0)
        return _KitContextMenuItems;
      return null;
    }
    #endregion

    #region CellNavigation
    private KitContextMenuProvider _KitContextMenu;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public KitContextMenuProviderBase KitContextMenu
    {
      get { return _KitContextMenu; }
    }

    /// <summary>
    /// Set once in the constructor from the provider's out parameter.
    /// </summary>
    private KitContextMenuProvider.ITriggerAccess KitContextMenuTriggers;

    /// <summary>
    /// Packs four small fields into one BitVector32, each section placed after the one before:
    /// Focus takes 2 bits (mask 3), Click 3 bits (7), EditState 2 bits (3) and Key 4 bits (15), 11
    /// bits in all.
    /// </summary>
    private static BitVector32.Section CellNavigationSection_Focus = BitVector32.CreateSection(3);
    private static BitVector32.Section CellNavigationSection_Click = BitVector32.CreateSection(7 /*0b111*/, CellNavigationSection_Focus);
    private static BitVector32.Section CellNavigationSection_EditState = BitVector32.CreateSection(3, CellNavigationSection_Click);
    private static BitVector32.Section CellNavigationSection_Key = BitVector32.CreateSection(15 /*0b1111*/, CellNavigationSection_EditState);

    private BitVector32 CellNavigationFlags = new BitVector32();
    protected CellNav_Focus CellNavigation_Focus
    {
      get
      {
        return (CellNav_Focus)CellNavigationFlags[CellNavigationSection_Focus];
      }
      set
      {
        CellNavigationFlags[CellNavigationSection_Focus] = (int)value;
      }
    }
    protected CellNav_Click CellNavigation_CellClick
    {
      get
      {
        return (CellNav_Click)CellNavigationFlags[CellNavigationSection_Click];
      }
      set
      {
        CellNavigationFlags[CellNavigationSection_Click] = (int)value;
      }
    }
    protected CellNav_Keys CellNavigation_CellKey
    {
      get
      {
        return (CellNav_Keys)CellNavigationFlags[CellNavigationSection_Key];
      }
      set
      {
        CellNavigationFlags[CellNavigationSection_Key] = (int)value;
      }
    }
    protected CellNav_EditState CellNavigation_EditState
    {
      get
      {
        return (CellNav_EditState)CellNavigationFlags[CellNavigationSection_EditState];
      }
      set
      {
        CellNavigationFlags[CellNavigationSection_EditState] = (int)value;
      }
    }

    /// <summary>
    /// Maps the last recorded key to an action. Enter and Tab move right with wrap, Shift+Tab moves
    /// left with wrap, and the plain arrows move without wrap. PageUp and PageDown go to the top
    /// and bottom row. Escape and no key do nothing. Derived grids can override the mapping.
    /// </summary>
    protected virtual CellNav_StandardAction CellNavigation_StandardAction
    {
      get
      {
        switch (CellNavigation_CellKey) {
          case CellNav_Keys.Up:
            return CellNav_StandardAction.Up;
          case CellNav_Keys.Down:
            return CellNav_StandardAction.Down;
          case CellNav_Keys.Left:
            return CellNav_StandardAction.Left;
          case CellNav_Keys.ShiftTab:
            return CellNav_StandardAction.Left | CellNav_StandardAction.DoWrap;
          case CellNav_Keys.Right:
            return CellNav_StandardAction.Right;
          case CellNav_Keys.Enter:
          case CellNav_Keys.Tab:
            return CellNav_StandardAction.Right | CellNav_StandardAction.DoWrap;
          case CellNav_Keys.PageUp:
            return CellNav_StandardAction.Top;
          case CellNav_Keys.PageDown:
            return CellNav_StandardAction.Bottom;
          case CellNav_Keys.Escape:
          default:
            return CellNav_StandardAction.None;
        }
      }
    }

    public event CalcCellNavEventHandler? CalculateNavigationTarget;
    public event DataGridViewCellCancelEventHandler? CalculateNavigationWrapsRow;

    /// <summary>
    /// Asks CalculateNavigationTarget handlers first and returns their Target if one sets Handled.
    /// Otherwise it works on visible rows and on visible, non-read-only columns, and returns the
    /// start address when there is nowhere to go. Example: Tab in the last editable column of row 3
    /// yields the first editable column of the next visible row, say row 4, unless a
    /// CalculateNavigationWrapsRow handler cancels.
    /// </summary>
    protected Point CalculateNavigationTargetCellAddress(Point OriginalCellAdress, CellNav_StandardAction Action) {
      CalcCellNavEventArgs e = new CalcCellNavEventArgs(OriginalCellAdress, Action);
      OnCalculateNavigationTarget(e);
      if (e.Handled)
      {
        return e.Target;
      }

      int rindex = OriginalCellAdress.Y;
      // With no current row the first displayed cell is chosen, or (-1, -1) for an empty grid.
      if (rindex == -1 || OriginalCellAdress.Y == -1)
      {
        if (RowCount > 0 && ColumnCount > 0)
          return new Point(this.FirstDisplayedScrollingColumnIndex, this.FirstDisplayedScrollingRowIndex);
        return new Point(-1, -1);
      }
      else
      {
        DataGridViewColumn ccol = this.Columns[OriginalCellAdress.X];
        // DoWrap is masked off so that Right | DoWrap (9) matches the Right case (8).
        switch (Action & ~CellNav_StandardAction.DoWrap) {
          case CellNav_StandardAction.Up:
            rindex = this.Rows.GetPreviousRow(OriginalCellAdress.Y, DataGridViewElementStates.Visible);
            if (rindex == -1)
            {
              return OriginalCellAdress;
            }
            return new Point(ccol.Index, rindex);
          case CellNav_StandardAction.Down:
            {
              rindex = this.Rows.GetNextRow(OriginalCellAdress.Y, DataGridViewElementStates.Visible);

              if (rindex == -1)
                return OriginalCellAdress;

              return new Point(ccol.Index, rindex);
            }
          case CellNav_StandardAction.Right:
            ccol = this.Columns.GetNextColumn(ccol, DataGridViewElementStates.Visible, DataGridViewElementStates.ReadOnly);
            if (ccol == null)
            {
              if ((Action & CellNav_StandardAction.DoWrap) == CellNav_StandardAction.DoWrap)
              {
                // Wrapping off the new row first flags its current cell dirty, so the grid treats
                // that row as edited when the move leaves it.
                if (OriginalCellAdress.Y == NewRowIndex)
                  NotifyCurrentCellDirty(true);

                rindex = this.Rows.GetNextRow(OriginalCellAdress.Y, DataGridViewElementStates.Visible);

                // Handlers receive the target row with column -1 and can set Cancel to keep the
                // cursor where it is. ccol then stays null and the start address is returned.
                DataGridViewCellCancelEventArgs e2 = new DataGridViewCellCancelEventArgs(-1, rindex);
                if (this.CalculateNavigationWrapsRow != null)
                  CalculateNavigationWrapsRow(this, e2);
                if (!e2.Cancel)
                  ccol = this.Columns.GetFirstColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.ReadOnly);
              }
              // Also stops on the last visible row, where GetNextRow returns -1.
              if (ccol == null || rindex == -1)
              {
                return OriginalCellAdress;
              }
            }
            return new Point(ccol.Index, rindex);
          case CellNav_StandardAction.Left:
            ccol = this.Columns.GetPreviousColumn(ccol, DataGridViewElementStates.Visible, DataGridViewElementStates.ReadOnly);
            if (ccol == null)
            {
              // Same as the Right case in the other direction, except that the new row is not
              // flagged dirty before wrapping back.
              if ((Action & CellNav_StandardAction.DoWrap) == CellNav_StandardAction.DoWrap)
              {
                rindex = this.Rows.GetPreviousRow(OriginalCellAdress.Y, DataGridViewElementStates.Visible);

                DataGridViewCellCancelEventArgs e2 = new DataGridViewCellCancelEventArgs(-1, rindex);
                if (this.CalculateNavigationWrapsRow != null)
                  CalculateNavigationWrapsRow(this, e2);
                if (!e2.Cancel)
                  ccol = this.Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.ReadOnly);
              }
              if (ccol == null || rindex == -1)
                return OriginalCellAdress;
            }
            return new Point(ccol.Index, rindex);
          // Top and Bottom keep the column and jump to the first or last visible row.
          case CellNav_StandardAction.Top:
            rindex = this.Rows.GetFirstRow(DataGridViewElementStates.Visible);
            return new Point(ccol.Index, rindex);
          case CellNav_StandardAction.Bottom:
            rindex = this.Rows.GetLastRow(DataGridViewElementStates.Visible);
            return new Point(ccol.Index, rindex);
          case CellNav_StandardAction.None:
            return OriginalCellAdress;
          // First and Last stay on the same row. With no editable visible column, X is -1, which
          // CellNavigation_Invoke ignores.
          case CellNav_StandardAction.First:
            {
              ccol = this.Columns.GetFirstColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.ReadOnly);
              if (ccol == null)
              {
                return new Point(-1, rindex);
              }
              return new Point(ccol.Index, rindex);
            }
          case CellNav_StandardAction.Last:
            {
              ccol = this.Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.ReadOnly);
              if (ccol == null)
              {
                return new Point(-1, rindex);
              }
              return new Point(ccol.Index, rindex);
            }
          default:
            return OriginalCellAdress;
        }
      }
    }

    private void OnCalculateNavigationTarget(CalcCellNavEventArgs args) {
      if (CalculateNavigationTarget != null)
        CalculateNavigationTarget(this, args);
    }


    protected override void OnCellLeave(DataGridViewCellEventArgs e) {
      base.OnCellLeave(e);
    }

    /// <summary>
    /// Called after an edit ends or a cell validates, and from the key preview on the new row. The
    /// move is posted with BeginInvoke instead of being made inside the current event. A fresh
    /// ticket is stored each time, so if several moves are posted before the first runs, only the
    /// last takes effect.
    /// </summary>
    protected void CellNavigation_Invoke(DataGridViewCellEventArgs e) {
      Point pnext, pstart;
      pstart = new Point(e.ColumnIndex, e.RowIndex);
      pnext = CalculateNavigationTargetCellAddress(pstart, this.CellNavigation_StandardAction);
      if (pnext.Equals(pstart))
      {
        return ;
      }

      if (pnext.X != -1 && pnext.Y != -1)
      {
        BeginInvoke(new CellNavigationPerformWithTicketDelegate(CellNavigation_PerformWithTicket), pnext, CellNavigation_PerformTicket = new IxvoTia.OfficeKit.Remoting.Helpers.InvokeTicket());
      }
    }

    private object? CellNavigation_PerformTicket = null;

    /// <summary>
    /// Drops a posted move whose ticket a later CellNavigation_Invoke has replaced.
    /// </summary>
    private void CellNavigation_PerformWithTicket(Point NextCellAddress, object Ticket) {
      if (!object.ReferenceEquals(CellNavigation_PerformTicket, Ticket))
      {
        return ;
      }

      CellNavigation_PerformTicket = null;
      CellNavigation_Perform(NextCellAddress);
      CellNavigation_PerformTicket = null;
    }

    /// <summary>
    /// Setting CurrentCell raises cell events that can call back into navigation;
    /// CellNavigationInProgress makes such nested calls return at once. Exceptions from changing
    /// the cell are swallowed.
    /// </summary>
    protected void CellNavigation_Perform(Point NextCellAddress) {
      if (CellNavigationInProgress != null)
        return;

      this.CellNavigationInProgress = NextCellAddress;
      try {
        this.CurrentCell = this[NextCellAddress.X, NextCellAddress.Y];
      }
      catch
      {
      }
      finally { 
        this.CellNavigationInProgress = null;
      }
    }
    private delegate void CellNavigationPerformWithTicketDelegate(Point NextCellAddress, object Ticket);

    private Point? CellNavigationInProgress = null;

    /// <summary>
    /// Records how a click on a different cell arrived. Right and Middle map to their own values,
    /// no pressed button to None, and any other button to Unknown. The key is cleared and the focus
    /// noted. A click on the current cell leaves this state untouched.
    /// </summary>
    protected override void OnCellClick(DataGridViewCellEventArgs e) {
      if (this.CurrentCellAddress.X != e.ColumnIndex || this.CurrentCellAddress.Y != e.RowIndex)
      {
        CellNav_Click action = CellNav_Click.Left;
        switch (MouseButtons) {
          case MouseButtons.None:
            action = CellNav_Click.None;
            break;
          case MouseButtons.Right:
            action = CellNav_Click.Right;
            break;
          case MouseButtons.Middle:
            action = CellNav_Click.Middle;
            break;
          default:
            action = CellNav_Click.Unknown;
            break;
        }
        this.CellNavigation_CellClick = action;
        this.CellNavigation_CellKey = CellNav_Keys.None;
        this.CellNavigation_Focus = this.Focused ? CellNav_Focus.Focussed : CellNav_Focus.UnFocussed;
      }

      base.OnCellClick(e);
    }

    /// <summary>
    /// One-line summary of the navigation state, for diagnostics.
    /// </summary>
    private string CellNavigationInfo
    {
      get
      {
        return string.Format("{0}<Focus({1}), EditState({2}), CellKey({3}), CellClick({4})>", CellNavigation_StandardAction, CellNavigation_Focus, CellNavigation_EditState, CellNavigation_CellKey, CellNavigation_CellClick);
      }
    }

    /// <summary>
    /// Each newly entered cell starts with edit state, key and click cleared; the focus value is
    /// kept.
    /// </summary>
    protected override void OnCellEnter(DataGridViewCellEventArgs e) {
      base.OnCellEnter(e);

      this.CellNavigation_EditState = CellNav_EditState.None;
      this.CellNavigation_CellKey = CellNav_Keys.None;
      this.CellNavigation_CellClick = CellNav_Click.None;
    }

    protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e) {
      base.OnCellBeginEdit(e);
      if (!e.Cancel)
        CellNavigation_EditState = CellNav_EditState.Editing;
    }

    /// <summary>
    /// An edit that ends without a validation commit counts as cancelled. The editor's key hook is
    /// removed before navigating, and the key recorded during the edit still decides the move.
    /// </summary>
    protected override void OnCellEndEdit(DataGridViewCellEventArgs e) {
      base.OnCellEndEdit(e);
      if (CellNavigation_EditState != CellNav_EditState.Commit)
        CellNavigation_EditState = CellNav_EditState.Cancel;

      this.CellNavigation_RemoveEditingControlEvents();
      this.CellNavigation_EditingControl = null;

      this.CellNavigation_Invoke(e);
    }

    /// <summary>
    /// Marks the edit as committed. If no edit was running, OnCellEndEdit will not follow, so
    /// navigation starts here. During an edit it is left to OnCellEndEdit, which will then see
    /// Commit.
    /// </summary>
    protected override void OnCellValidated(DataGridViewCellEventArgs e) {
      base.OnCellValidated(e);

      bool isOldInOwnOnCellEndEdit = this.CellNavigation_EditState != CellNav_EditState.Editing;
      this.CellNavigation_EditState = CellNav_EditState.Commit;
      if (isOldInOwnOnCellEndEdit)
      {
        CellNavigation_Invoke(e);
      }
    }

    private Control? CellNavigation_EditingControl = null;

    /// <summary>
    /// Keys typed in an editor go to the editing control rather than the grid, so the control's
    /// PreviewKeyDown is hooked to record them.
    /// </summary>
    protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e) {
      base.OnEditingControlShowing(e);

      CellNavigation_EditingControl = e.Control;
      CellNavigation_AttachEditingControlEvents();
    }

    protected override void OnCurrentCellChanged(EventArgs e) {
      base.OnCurrentCellChanged(e);
    }

    private void CellNavigation_AttachEditingControlEvents() {
      CellNavigation_EditingControl.PreviewKeyDown += CellNavigation_PreviewKeyDown;
    }

    private void CellNavigation_RemoveEditingControlEvents() {
      if (CellNavigation_EditingControl != null)
      {
        CellNavigation_EditingControl.PreviewKeyDown -= CellNavigation_PreviewKeyDown;
      }
    }

    /// <summary>
    /// Keys pressed on the grid itself are recorded the same way.
    /// </summary>
    protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e) {
      base.OnPreviewKeyDown(e);

      CellNavigation_PreviewKeyDown(this, e);
    }

    /// <summary>
    /// Ctrl+V pastes into a writable current cell, Ctrl+C copies the current value, and Delete arms
    /// a one-time KeyUp handler.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e) {
      base.OnKeyDown(e);

      if (e.Modifiers == (Keys.Control) && e.KeyCode == Keys.V)
      {
        if (!this.ReadOnly && !e.Handled && !e.SuppressKeyPress && this.CurrentCell != null)
        {
          if (!this.Columns[this.CurrentCellAddress.X].ReadOnly && !this.CurrentCell.ReadOnly)
          {
            // First tries clipboard data already of the cell's value type. The cell value is set
            // only long enough to get its formatted text for the editor, then restored, so the new
            // value reaches the cell only through the editor. ValueCopyEnd is posted to commit it.
            object Clipped = Clipboard.GetDataObject().GetData(this.CurrentCell.ValueType);
            if (Clipped != null)
            {
              this.BeginEdit(true);
              try
              {
                object oldval = this.CurrentCell.Value;
                try
                {
                  this.CurrentCell.Value = Convert.ChangeType(Clipped, this.CurrentCell.ValueType);
                  ((IDataGridViewEditingControl)EditingControl).EditingControlFormattedValue = this.CurrentCell.FormattedValue;
                }
                finally
                {
                  this.CurrentCell.Value = oldval;
                }
              }
              finally
              {
                BeginInvoke(new System.Threading.ThreadStart(ValueCopyEnd));
              }
              e.SuppressKeyPress = true;
              e.Handled = true;
              return;
            }

            // Otherwise clipboard text is converted to the value type and stored directly, marking
            // the cell dirty. If conversion fails, the text is put into the editor as typed, and
            // the edit is cancelled if the editor rejects it.
            object? Clipped2 = Clipboard.GetDataObject().GetData(typeof(string));
            if (Clipped2 != null)
            {

              try
              {
                Clipped = Convert.ChangeType(Clipped2, this.CurrentCell.ValueType);
                if (Clipped != null)
                {
                  this.CurrentCell.Value = Clipped;
                  this.NotifyCurrentCellDirty(true);
                  e.SuppressKeyPress = true;
                  e.Handled = true;
                  return;
                }
              }
              catch
              {
              }

              this.BeginEdit(true);
              try
              {
                ((IDataGridViewEditingControl)EditingControl).EditingControlFormattedValue = Clipped2;
              }
              catch
              {
                CancelEdit();
              }
            }
          }
        }
      }
      else if (e.Modifiers == (Keys.Control) && e.KeyCode == Keys.C && this.CurrentCell != null)
      {
        if (!e.Handled || !e.SuppressKeyPress)
        {
          IDataObject Data2 = new DataObject();
          Data2.SetData(this.CurrentCell.ValueType, this.CurrentCell.Value);
          // Keeps the data on the clipboard after the program exits, and retries up to 3 times, 10
          // ms apart, when the clipboard is busy.
          Clipboard.SetDataObject(Data2, true, 3, 10);

          e.SuppressKeyPress = true;
          e.Handled = true;
        }
      }

      // Removing before adding keeps at most one subscription, however often Delete repeats; any
      // other key disarms it.
      if (e.Modifiers == Keys.None && e.KeyCode == Keys.Delete)
      {
        this.KeyUp -= OKGridBase_DeleteKeyUp;
        this.KeyUp += OKGridBase_DeleteKeyUp;
      }
      else
      {
        this.KeyUp -= OKGridBase_DeleteKeyUp;
      }
    }

    /// <summary>
    /// Runs after the paste handler has returned. It moves the current cell away: to the first
    /// visible column, to the last one if the first is current, or to none. That ends the edit and
    /// commits the pasted text, and then the cell is selected again. Failures are ignored.
    /// </summary>
    private void ValueCopyEnd() {
      if (EditingControl == null) return;

      var curcel = this.CurrentCell;
      try {
        var col_first = this.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
        if (col_first == null || col_first.Index == CurrentCellAddress.X)
          col_first = this.Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None);

        if (col_first != null && col_first.Index != CurrentCellAddress.X) {
          //Kurz und unsauber
          this.CurrentCell = this[col_first.Index, CurrentCellAddress.Y];
        }
        else
        {
          this.CurrentCell = null;
        }

        this.CurrentCell = curcel;
      }
      catch { }
    }
    /// <summary>
    /// Records the key for CellNavigation_StandardAction; any key not listed leaves None.
    /// </summary>
    private void CellNavigation_PreviewKeyDown(object? sender, PreviewKeyDownEventArgs e) {
      this.CellNavigation_CellKey = CellNav_Keys.None;
      switch (e.KeyData) {
        case Keys.Right:
          this.CellNavigation_CellKey = CellNav_Keys.Right;
          break;
        case Keys.Left:
          this.CellNavigation_CellKey = CellNav_Keys.Left;
          break;
        case Keys.Down:
          this.CellNavigation_CellKey = CellNav_Keys.Down;
          break;
        case Keys.Up:
          this.CellNavigation_CellKey = CellNav_Keys.Up;
          break;
        case Keys.Return:
          this.CellNavigation_CellKey = CellNav_Keys.Enter;
          break;
        case Keys.Escape:
          this.CellNavigation_CellKey = CellNav_Keys.Escape;
          break;
        case Keys.Tab:
          this.CellNavigation_CellKey = CellNav_Keys.Tab;
          break;
        // LButton (1) | Back (8) is 9, the value of Tab, so this case is Shift+Tab.
        case Keys.LButton | Keys.Back | Keys.Shift:
          this.CellNavigation_CellKey = CellNav_Keys.ShiftTab;
          break;
        case Keys.Next:
          this.CellNavigation_CellKey = CellNav_Keys.PageDown;
          break;
        case Keys.Prior:
          this.CellNavigation_CellKey = CellNav_Keys.PageUp;
          break;
      }

      // On the new row, navigation is started directly from the key press, unless an open standard
      // or Krypton combo box drop-down has the key.
      if (NewRowIndex == this.CurrentCellAddress.Y)
      {
        if (!(EditingControl is ComboBox && ((ComboBox)EditingControl).DroppedDown))
        {
          if (!(EditingControl is KryptonComboBox && ((KryptonComboBox)EditingControl).DroppedDown))
          {
            CellNavigation_Invoke(new DataGridViewCellEventArgs(CurrentCellAddress.X, CurrentCellAddress.Y));
          }
        }
      }
    }

    /// <summary>
    /// Fires once per Delete press, since it unsubscribes itself first. It raises
    /// CellDeleteKeyExecuted only when no cell is in edit mode, which leaves Delete inside an
    /// editor to that editor.
    /// </summary>
    private void OKGridBase_DeleteKeyUp(object sender, KeyEventArgs e) {
      this.KeyUp -= OKGridBase_DeleteKeyUp;
      if (this.IsCurrentCellInEditMode)
        return;

      if (e.Modifiers == Keys.None && e.KeyCode == Keys.Delete && CellDeleteKeyExecuted != null)
      {
        CellDeleteKeyExecuted(sender, e);
      }
    }

    public event KeyEventHandler? CellDeleteKeyExecuted;

    /// <summary>
    /// Moves on as the Tab (Shift+Tab) last pressed in the current cell's editor moves; false when
    /// the key last pressed there was another.
    /// </summary>
    internal bool CellNavigation_RepeatTab() {
      if (CellNavigation_CellKey != CellNav_Keys.Tab && CellNavigation_CellKey != CellNav_Keys.ShiftTab)
        return false;
      // Replays the key through ProcessDataGridViewKey, so the grid's own Tab handling moves to
      // the next or previous cell.
      ProcessDataGridViewKey(new KeyEventArgs(CellNavigation_CellKey == CellNav_Keys.Tab ? Keys.Tab : Keys.Tab | Keys.Shift));
      return true;
    }

    /// <summary>
    /// Escape and Return go to DGVKey_Escape and DGVKey_Return first, and a handler that sets
    /// Handled consumes the key. An unhandled Return is processed as a Tab key and moves to the
    /// next cell.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData) {
      HandledEventArgs e = new HandledEventArgs(false);
      switch (keyData) {
        case Keys.Escape:
          DGVKey_Escape?.Invoke(this, e);
          break;
        case Keys.Return:
          DGVKey_Return?.Invoke(this, e);
          break;
      }

      if (e.Handled)
      {
        return true;
      }

      if (keyData == Keys.Return)
      {
        return base.ProcessTabKey(keyData);
      }

      return base.ProcessDialogKey(keyData);
    }

    protected override bool ProcessDataGridViewKey(KeyEventArgs e) {
      // Mono's OnKeyDown hands on a key that a KeyDown handler has handled, WinForms does not: the
      // drop-down search's list, disposed with its search by the Return that took its row, moved on
      // as from its last cell and found no form.
      if (e.Handled)
        return true;

      HandledEventArgs e2 = new HandledEventArgs(false);
      switch (e.KeyCode) {
        case Keys.Escape:
          DGVKey_Escape?.Invoke(this, e2);
          break;
        case Keys.Return:
          DGVKey_Return?.Invoke(this, e2);
          break;
      }

      if (e2.Handled)
      {
        return true;
      }

      // Return moves like Tab. When there is no next cell, focus moves on to the next control in
      // tab order. Return is always reported as handled.
      if (e.KeyCode == Keys.Return)
      {
        bool tkres = base.ProcessTabKey(e.KeyCode);
        if (!tkres)
        {
          GUIHelpers.GoToNextControlInTabOrder(this, true);
        }
        return true;
      }
      return base.ProcessDataGridViewKey(e);
    }

    /// <summary>
    /// Handlers set Handled to take the key away from the grid's default handling.
    /// </summary>
    public event HandledEventHandler? DGVKey_Escape;
    public event HandledEventHandler? DGVKey_Return;

    #endregion

    #region IPositionEditingControlEventProvider implementation
    /// <summary>
    /// Allows to influence the position of the editing Control
    /// </summary>
    [Description("Allows to influence the position of the editing Control")]
    public event PositionEditingControlEventHandler? PositionEditingControlEvent;

    /// <summary>
    /// Forwards the request with the cell as sender, so handlers can tell which cell's editor is
    /// being positioned.
    /// </summary>
    public void Raise(object senderCell, PositionEditingControlEventArgs e) {
      PositionEditingControlEvent?.Invoke(senderCell, e);
    }

    #endregion
  }
#pragma warning restore CS8625

}
