using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Threading;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Helpers;
using static IxvoTia.OfficeKit.Shared.DataColumnParser;
using static IxvoTia.OfficeKit.Shared.DataRowErrorHandling;
using IxvoTia.OfficeKit.Remoting.Caching;
using IxvoTia.OfficeKit.Memento;
using System.Diagnostics;
using System.Text;
using static IxvoTia.OfficeKit.UserAccessRights;
using System.Xml;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.Wo5.GUITools.Controls;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class OKGrid : OKGridBase, OfficeKit.Memento.IMementoOwner
    {
        static OKGrid()
        {
            RegisterWithAssemblyInfo.Register();
            CachedMethodResults<OKGrid, string, DataColumnParseResult>.Initialize(
                (name) => new DataColumnParseResult(name)
                );
        }

        public OKGrid()
        {
            DefaultValues();
            InitializeComponent();
            this.KitContextMenu.AvailableMenuAccesses[0].RegisterMenuPart(this.Zeilenhoehe);
            this.KitContextMenu.AvailableMenuAccesses[0].RegisterMenuPart(this.ColumnConfigAccess);
            this.KitContextMenu.AvailableMenuAccesses[0].ContextMenuTriggered += new EventHandler(OKGrid_ContextMenuTriggered);
        }

        [Category("KIT.ColumnVisibility")]
        [Description("Provider of the ContextMenu displaying the ColumnVisibility")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<ColumnVisibilityInfoProviderSetup> ColumnVisibilityProviders
        {
            get
            {
                return _ColumnVisibilityProviders;
            }
        }
        private List<ColumnVisibilityInfoProviderSetup> _ColumnVisibilityProviders = new List<ColumnVisibilityInfoProviderSetup>();

        [DefaultValue(null), Category("KIT.ColumnVisibility"), Description("Provider of the ContextMenu displaying the ColumnVisibility")]
        public string ColumnVisibilityDefaultHeader
        {
            get
            {
                return this._ColumnVisibilityDefaultHeader;
            }
            set
            {
                this._ColumnVisibilityDefaultHeader = value;
            }
        }
        private string _ColumnVisibilityDefaultHeader;
        
        ColumnVisibilityInfoProviderSetup[] AttachedColumnVisibilityProviders = null;

        public void AttachColumnVisibilityProviders()
        {
            if (this.AttachedColumnVisibilityProviders != null)
            {
                this.RemoveColumnVisibilityProviders();
            }

            var attachedproviders = new List<ColumnVisibilityInfoProviderSetup>();

            foreach (var pr in this.ColumnVisibilityProviders)
            {
                if (!string.IsNullOrEmpty(pr.ContextMenuAccess.OwnerAsString))
                {
                    pr.Attach(this);
                    attachedproviders.Add(pr);
                }
            }
            this.AttachedColumnVisibilityProviders = attachedproviders.ToArray();
        }

        public void RemoveColumnVisibilityProviders()
        {
            foreach (var v in AttachedColumnVisibilityProviders)
            {
                v.Remove(this);
            }
            AttachedColumnVisibilityProviders = null;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Visible && this.AttachedColumnVisibilityProviders == null)
            {
                this.AttachColumnVisibilityProviders();
            }
            this.OnVisibleChanged_RowHeightMode();

            base.OnVisibleChanged(e);
        }

        public class ColumnVisibilityInfoProviderSetup : KitContextMenuProviderBase.ContextMenuProviderSetup
        {
            OKGrid Owner;

            public ColumnVisibilityInfoProviderSetup()
            {
            }

            public ColumnVisibilityInfoProviderSetup(IKitContextMenuProvider Provider, int ContextMenuIndex) : base(Provider, ContextMenuIndex)
            {
            }

            public ColumnVisibilityInfoProviderSetup(KitContextMenuProviderBase.MenuAccess MenuAccess) : base(MenuAccess)
            {
            }

            internal void Attach(OKGrid Owner)
            {
                this.Owner = Owner;
                base.Attach(Owner.ColumnConfigAccess);
            }

            protected override void ContextMenuAccess_ContextMenuTriggered(object sender, EventArgs e)
            {
                Owner.OKGrid_ContextMenuTriggered(sender, e);
            }

            internal void Remove(OKGrid Owner)
            {
                base.Remove(Owner.ColumnConfigAccess);
                this.Owner = null;
            }
        }

        void ContextMenu_CreateMultiSelect(KryptonContextMenuItems MenuItems)
        {
            MenuItems.Items.Add(
                CMCHelper.CreateMenuHeading("Allgemein"));

            //	alles markieren, Zeilen Copy in Clipboard
            if (this.MultiSelect)
            {
                MenuItems.Items.Add(
                        CMCHelper.CreateItem("Alles markieren", null, this.SelectAllRowsInGrid));
                if (GUIHelpers.HasUserRight(StandardScopes.Wo5_Global, IxvoTia.OfficeKit.UserAccessRights.Right.Read, false))
                {
                    MenuItems.Items.Add(
                            CMCHelper.CreateItem(@"Zeilen kopieren", false, this.CopySelectRowsToClipBoard));
                    MenuItems.Items.Add(
                            CMCHelper.CreateItem("Zeilen kopieren (inklusive Überschriften)", true, this.CopySelectRowsToClipBoard));
                }
            }
            MenuItems.Items.Add(
                CMCHelper.CreateItem("Zelleninhalt kopieren", false, this.CopyCellContentToClipBoard));
        }

        void ContextMenu_CreateColumnVisibility(KryptonContextMenuItems MenuItems)
        {
            MenuItems.Items.Add(
                CMCHelper.CreateMenuHeading("Spalten Sichtbarkeit"));

            var subitem = CMCHelper.CreateItem("Spalten ein/ausblenden");
            var DropDown = new KryptonContextMenuItems();
            subitem.Items.Add(DropDown);
            MenuItems.Items.Add(subitem);

            if (ContextMenu_CreateColumnVisibilityItems(DropDown))
            {
                this.ColumnConfigAccess.Items.Add(
                    CMCHelper.CreateItem("Alle Spalten anzeigen", null, this.showAllCols));
            }
        }

        bool ContextMenu_CreateColumnVisibilityItems(KryptonContextMenuItems DropDown)
        {
            int i = 0;
            const int CountValue = 15;
            bool HasUnvisibleColumns = false;
            DataColumnParseResult colParseResult;
            bool Visible;
            foreach (DataGridViewColumn col in this.Columns)
            {
                colParseResult = new DataColumnParseResult(col.DataPropertyName);
                if (!colParseResult.IsGridEditable)
                {
                    continue;
                }
                Visible = col.Visible;
                if (!Visible)
                {
                    HasUnvisibleColumns = true;
                }
                if (i > CountValue - 1)
                {
                    DropDown.Items.Add(new KryptonContextMenuSeparator() { Horizontal = false });
                    i = 0;
                }
                var name = col.HeaderText;
                DropDown.Items.Add(
                        CMCHelper.CreateCheckItem(name, col, Visible, this.item_CheckedChanged)
                    );
                i++;
            }
            return HasUnvisibleColumns;
        }

        void OKGrid_ContextMenuTriggered(object sender, EventArgs e)
        {
            bool MainControlAccess = sender is KitContextMenuProviderBase.MenuAccess && ((KitContextMenuProviderBase.MenuAccess)sender).IsOwner(this.KitContextMenu);
            this.ColumnConfigAccess.Items.Clear();
            if (MainControlAccess)
            {
                ContextMenu_CreateMultiSelect(this.ColumnConfigAccess);

                //	create RowHeigh Items
                this.Zeilenhoehe.Items.Clear();
                if (RowHeightModeEditable)
                {
                    this.Zeilenhoehe.Items.Add(CMCHelper.CreateMenuHeading("Zeilenhöhe"));
                    this.Zeilenhoehe.Items.Add(new RowHeightToolStripMenuItem(this, RowHeightEnum.Normal));
                    this.Zeilenhoehe.Items.Add(new RowHeightToolStripMenuItem(this, RowHeightEnum.Optimal));
                }
            }
            if (MainControlAccess)
            {
                ContextMenu_CreateColumnVisibility(this.ColumnConfigAccess);
            }
            else
            {
                ContextMenu_CreateColumnVisibilityItems(this.ColumnConfigAccess);
            }
        }

        private void SelectAllRowsInGrid(object sender, EventArgs e)
        {
            this.SelectAll();
        }

        private void CopyCellContentToClipBoard(object sender, EventArgs e)
        {
            if (this.CurrentCellAddress.X < 0 || this.CurrentCellAddress.Y < 0)
            {
                return;
            }
            DataGridViewCell dg = this.Rows[this.CurrentCellAddress.Y].Cells[this.CurrentCellAddress.X];
            var text = dg.Value == null ? null : dg.Value.ToString();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            Clipboard.SetText(text);
        }

        private void CopySelectRowsToClipBoard(object sender, EventArgs e)
        {
            bool KeinFehler = true;

            if ((bool)((KryptonContextMenuItem)sender).Tag)
            {
                this.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            }
            else
            {
                this.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            }
            if (this.GetCellCount(DataGridViewElementStates.Selected) > 0)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    System.Windows.Forms.DataObject d = this.GetClipboardContent();
                    System.Windows.Forms.Clipboard.SetDataObject(d);
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    Cursor.Current = Cursors.Default;
                    KeinFehler = false;
                    System.Windows.Forms.MessageBox.Show(@"Es ist ein Fehler bei dem kopieren der Daten in die Zwischenablage aufgetreten. Bitte nochmals probieren", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                    if (KeinFehler)
                    {
                        System.Text.StringBuilder sb = new StringBuilder();
                        sb.Append(@"Die ausgewählten Daten wurden in die Zwischenablage kopiert.");
                        sb.AppendLine(Environment.NewLine);
                        sb.AppendLine(@"Sie können jetzt diese Daten (z.B. in Excel) direkt einfügen und verwenden.");
                        System.Windows.Forms.MessageBox.Show(sb.ToString(), "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
        }

        /// <summary>
        /// Zeigt alle Spalten wieder einmal an
        /// </summary>
        private void showAllCols(object sender, EventArgs e)
        {
            foreach (DataGridViewColumn col in this.Columns)
            {
                DataColumnParseResult colParseResult = new DataColumnParseResult(col.DataPropertyName);
                if (!colParseResult.IsGridEditable)
                {
                    continue;
                }
                col.Visible = true;
            }
        }

        /// <summary>
        /// hier wird der angeklickte Menu-Eintrag behandelt
        /// </summary>
        private void item_CheckedChanged(object sender, EventArgs e)
        {
            KryptonContextMenuItem item = sender as KryptonContextMenuItem;
            if (item == null)
            {
                return;
            }
            DataGridViewColumn col = item.Tag as DataGridViewColumn;
            if (col == null)
            {
                return;
            }
            col.Visible = item.Checked;
        }

        /// <summary>
        /// Liste alle Werte auf, die im this pro Default gesetzt werden sollen
        /// </summary>
        private void DefaultValues()
        {
            base.AllowUserToResizeRows = true;
            base.AllowUserToOrderColumns = true;
            base.AllowUserToDeleteRows = true;
            base.AllowUserToAddRows = true;

            base.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            this.defaultRowHeightMeasure = base.RowTemplate.Height - base.DefaultCellStyle.Padding.Vertical;

            base.RowTemplate.MinimumHeight = base.RowTemplate.Height;
        }
        int defaultRowHeightMeasure;

        /// <summary>
        /// Hebt die Registrierung der folgenden Events auf:
        /// - EditingControl_TextChanged
        /// - EditingControl_KeyUp
        /// - EditingControl_PreviewKeyDown
        /// - EditingControl_KeyPress
        /// Wichtig ist, dass die AKTUELLEN Werte der Felder die diese Werte auslösen,
        /// zur Verfügung stehen. Leider bietet die DataGrid-Klasse keine Events für
        /// die Changing-Ereignisse,
        /// daher musste dieser Weg gewählt wrden, um das aktuell änderbare
        /// Control zu finden !
        /// </summary>
        private void UnregisterEditingControlEvents()
        {
            if (this._EditingControl == null)
            {
                return;
            }
            this._EditingControl.TextChanged -= new EventHandler(EditingControl_TextChanged);
            this._EditingControl.PreviewKeyDown -= new PreviewKeyDownEventHandler(EditingControl_PreviewKeyDown);
            this._EditingControl.KeyDown -= new KeyEventHandler(EditingControl_KeyDown);
            this._EditingControl.KeyPress -= new KeyPressEventHandler(EditingControl_KeyPress);
            this._EditingControl.KeyUp -= new KeyEventHandler(EditingControl_KeyUp);
        }
        Control _EditingControl;

        /// <summary>
        /// Wird vor EditierungsBeginn aufgerufen. Das aktuell änderbare Control wird registriert,
        /// um die KeyUp, TextChanged ... Events erfassen zu können. Außerdem wird 
        /// die maximale Textlänge des EditingControls aus der Datenquelle übernommen.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
        {
            _EditingControl = e.Control;
            UnregisterEditingControlEvents();
            _EditingControl.TextChanged += new EventHandler(EditingControl_TextChanged);
            _EditingControl.PreviewKeyDown += new PreviewKeyDownEventHandler(EditingControl_PreviewKeyDown);
            _EditingControl.KeyDown += new KeyEventHandler(EditingControl_KeyDown);
            _EditingControl.KeyPress += new KeyPressEventHandler(EditingControl_KeyPress);
            _EditingControl.KeyUp += new KeyEventHandler(EditingControl_KeyUp);
            base.OnEditingControlShowing(e);

            //	Max Length behandeln
            var dgvCol = this.Columns[this.CurrentCellAddress.X];
            if (dgvCol.ValueType == typeof(string))
            {
                var tb = DataTableInBindingSourceTools.GetAttachedDataTable(this.DataSource);
                if (tb != null)
                {
                    var dc = tb.Columns[dgvCol.DataPropertyName];
                    var dcMaxLength = dc != null ? dc.MaxLength : 0;
                    if (dcMaxLength > 0)
                    {
                        if (e.Control is TextBoxBase)
                        {
                            ((TextBoxBase)e.Control).MaxLength = dcMaxLength;
                        }
                        else if (e.Control is KryptonTextBox)
                        {
                            ((KryptonTextBox)e.Control).MaxLength = dcMaxLength;
                        }
                        else if (e.Control is KryptonRichTextBox)
                        {
                            ((KryptonRichTextBox)e.Control).MaxLength = dcMaxLength;
                        }
                    }
                }
                else
                {
                    var cp = DataSource.Current;
                    if (cp is ISourcePropertyInfo)
                    {
                        var isp = (ISourcePropertyInfo)cp;
                        var pd = isp.GetProperty(dgvCol.DataPropertyName);
                        if (e.Control is TextBoxBase)
                        {
                            ((TextBoxBase)e.Control).MaxLength = isp.GetMaxLength(pd);
                        }
                        else if (e.Control is KryptonTextBox)
                        {
                            ((KryptonTextBox)e.Control).MaxLength = isp.GetMaxLength(pd);
                        }
                        else if (e.Control is KryptonRichTextBox)
                        {
                            ((KryptonRichTextBox)e.Control).MaxLength = isp.GetMaxLength(pd);
                        }
                    }
                }
            }
        }

        protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
        {
            UnregisterEditingControlEvents();
            _EditingControl = null;
            base.OnCellEndEdit(e);

            if (this.rowHeight == RowHeightEnum.Optimal)
            {
                this.AutoResizeRow(e.RowIndex, DataGridViewAutoSizeRowMode.AllCells);
            }
        }

        #region Events : EditingControlKeyUp, EditingControlKeyDown, EditingControlKeyPress, EditingControlPreviewKeyDown, EditingControlTextChanged

        public delegate void EditingControlStandardEventHandler(object sender, EditingControlStandardEventArgs e);

        /// <summary>
        /// Erstellt vom Typ KeyUp
        /// </summary>
        public event EditingControlStandardEventHandler EditingControlKeyUp;
        public class EditingControlStandardEventArgs : EventArgs
        {
            Control EditingControl;
            DataGridViewCell CurrentCell;
            EventArgs ChildEventArgs;
            public Control Control
            {
                get { return this.EditingControl; }
            }
            public DataGridViewCell Cell
            {
                get { return this.CurrentCell; }
            }
            public EventArgs InnerEventArgs
            {
                get { return this.ChildEventArgs; }
            }
            public EditingControlStandardEventArgs(Control EditingControl, DataGridViewCell CurrentCell, EventArgs ChildEventArgs)
            {
                this.EditingControl = EditingControl;
                this.CurrentCell = CurrentCell;
                this.ChildEventArgs = ChildEventArgs;
            }
        }
        private void EditingControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.EditingControl == null)
            {
                return;
            }
            if (EditingControlKeyUp != null)
            {
                EditingControlKeyUp(this, new EditingControlStandardEventArgs(this.EditingControl, this.CurrentCell, e));
            }
        }

        /// <summary>
        /// Erstellt von Typ KeyPress
        /// </summary>
        public event EditingControlStandardEventHandler EditingControlKeyPress;
        private void EditingControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (this.EditingControl == null)
            {
                return;
            }
            if (EditingControlKeyPress != null)
            {
                EditingControlKeyPress(this, new EditingControlStandardEventArgs(this.EditingControl, this.CurrentCell, e));
            }
        }

        /// <summary>
        /// Erstellt von Typ KeyDown
        /// </summary>
        public event EditingControlStandardEventHandler EditingControlKeyDown;
        private void EditingControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.EditingControl == null)
            {
                return;
            }
            if (EditingControlKeyDown != null)
            {
                EditingControlKeyDown(this, new EditingControlStandardEventArgs(this.EditingControl, this.CurrentCell, e));
            }
        }

        /// <summary>
        /// Erstellt von Typ PreviewKeyDown
        /// </summary>
        public event EditingControlStandardEventHandler EditingControlPreviewKeyDown;
        private void EditingControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (this.EditingControl == null)
            {
                return;
            }
            if (EditingControlPreviewKeyDown != null)
            {
                EditingControlPreviewKeyDown(this, new EditingControlStandardEventArgs(this.EditingControl, this.CurrentCell, e));
            }
        }

        /// <summary>
        /// Erstellt von Typ TextChanged
        /// </summary>
        public event EditingControlStandardEventHandler EditingControlTextChanged;
        private void EditingControl_TextChanged(object sender, EventArgs e)
        {
            if (this.EditingControl == null)
            {
                return;
            }
            if (EditingControlTextChanged != null)
            {
                EditingControlTextChanged(this, new EditingControlStandardEventArgs(this.EditingControl, this.CurrentCell, e));
            }
        }

        #endregion

        protected override void OnDataSourceChanged(EventArgs e)
        {
            //	防止 clear of columns by changing datasource
            this.AutoGenerateColumns = AutoGenerateColumns;
            if (!OKDataSourceSet)
            {
                if (!(((DataGridView)this).DataSource is OKBindingSource) && ((DataGridView)this).DataSource != null)
                {
                    throw new ArgumentException("OKGrid arbeitet nur mit OKBindingSource als DataSource!");
                }
                else
                {
                    this.RemoveBindingSource();
                    this.gridBS = (OKBindingSource)((DataGridView)this).DataSource;
                    this.AddBindingSource();
                }
            }

            base.OnDataSourceChanged(e);

            //	在前后设置自动列生成回复原来的状态
            CheckColumns = this.AutoGenerateColumns;

            this.PerserveState = false;
        }

        protected override void OnDataMemberChanged(EventArgs e)
        {
            //	防止 clear of columns by changing datamember
            this.AutoGenerateColumns = AutoGenerateColumns;
            base.OnDataMemberChanged(e);

            //	在前后设置自动列生成回复原来的状态
            CheckColumns = this.AutoGenerateColumns;

            this.PerserveState = false;
        }

        protected override void OnCreateControl()
        {
            //	防止 clear of columns by change to Visible true of Grid
            this.AutoGenerateColumns = AutoGenerateColumns;
            base.OnCreateControl();
            CheckColumns = this.AutoGenerateColumns;
        }

        private bool _AutoGenerateColumns = true;

        /// <summary>
        /// Bei gesetzter Eigenschaft "AutoGenerateColumns = true" führt JEDWEDE 
        /// Änderung der DataSource zu einer
        /// automatischen Columns-Initialisierung.
        /// Bei "AutoGenerateColumns = false" kann man DoOfficeKitColumnBinding außerordentlich
        /// vom Designer-Programmierer aufrufen.
        /// Dieser Mode ist sinnvoll, wenn man z.B. im Konstruktor 
        /// VOR dem DataBinding manuell die Columns einstellt.
        /// </summary>
        public bool AutoGenerateColumns
        {
            get
            {
                this._AutoGenerateColumns |= base.AutoGenerateColumns;
                return this._AutoGenerateColumns;
            }
            set
            {
                this._AutoGenerateColumns = value;
                base.AutoGenerateColumns = value;
            }
        }

        internal bool CheckColumns = true;

        private void AddBindingSource()
        {
        }

        private void RemoveBindingSource()
        {
        }

        private System.Collections.Hashtable PendingDataColumnAdding = new System.Collections.Hashtable();

        bool OKDataSourceSet;

        /// <summary>
        /// Das Binding des Grids
        /// </summary>
        public new OKBindingSource DataSource
        {
            get
            {
                return this.gridBS;
            }
            set
            {
                if (value != null)
                {
                    if (!object.ReferenceEquals(this.gridBS, value))
                    {
                        this.RemoveBindingSource();
                        this.gridBS = value;
                        this.AddBindingSource();
                        this.OKDataSourceSet = true;
                        try
                        {
                            ((DataGridView)this).DataSource = this.gridBS;
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            this.OKDataSourceSet = false;
                        }
                    }
                }
                else
                {
                    this.DataSource = new OKBindingSource(null, string.Empty);
                }
            }
        }

        protected override void OnCellErrorTextNeeded(DataGridViewCellErrorTextNeededEventArgs e)
        {
            try
            {
                if (e.RowIndex >= this.DataSource.Count)
                {
                    return;
                }
                var drv = this.DataSource[e.RowIndex] as System.Data.DataRowView;
                if (drv != null && drv.Row.HasErrors)
                {
                    var dgvCol = this.Columns[e.ColumnIndex];
                    if (dgvCol == null)
                    {
                        return;
                    }
                    if (!dgvCol.IsDataBound)
                    {
                        return;
                    }
                    this.RowErrorInfoCache = DataRowErrorInfo.GetActualDataErrorInfo(this.RowErrorInfoCache, drv.Row);
                    var TypeErrorDictionary = RowErrorInfoCache.GetTypedErrorInfos(dgvCol.DataPropertyName);
                    if (TypeErrorDictionary != null)
                    {
                        string s;
                        foreach (var ei in TypeErrorDictionary)
                        {
                            var node = ei.Value;
                            var sb = new StringBuilder();
                            var HelperCell = (DataGridViewCell)dgvCol.CellTemplate.Clone();
                            GetFormattedValueHelper gfu = null;
                            if (HelperCell is DataGridViewComboBoxCell)
                            {
                                gfu = (AttributeValue) =>
                                {
                                    var f = (DataGridViewComboBoxCell)HelperCell;
                                    var lst = f.DataSource as System.Collections.IList;
                                    if (lst.Count > 0)
                                    {
                                        var lPds = TypeDescriptor.GetProperties(lst[0]);
                                        var pdDisplay = lPds[f.DisplayMember];
                                        var pdValue = lPds[f.ValueMember];
                                        var value = pdValue.Converter.ConvertFromString(AttributeValue);
                                        foreach (var row in lst)
                                        {
                                            if (pdValue.GetValue(row).Equals(value))
                                            {
                                                return pdDisplay.GetValue(row) as string;
                                            }
                                        }
                                    }
                                    return AttributeValue;
                                };
                            }
                            else
                            {
                                gfu = (AttributeValue) =>
                                {
                                    HelperCell.Value = Convert.ChangeType(AttributeValue, HelperCell.ValueType);
                                    var FormattedValue = HelperCell.FormattedValue as string;
                                    if (!string.IsNullOrEmpty(FormattedValue))
                                    {
                                        return FormattedValue;
                                    }
                                    return AttributeValue;
                                };
                            }
                            foreach (XmlAttribute item in node.Attributes)
                            {
                                if (sb.Length > 0)
                                {
                                    sb.Append(", ");
                                }
                                sb.AppendFormat("{0}({1})", item.Name, gfu(item.Value));
                            }

                            s = sb.Insert(0, ei.Key + ": ").ToString();
                            e.ErrorText = e.ErrorText != s ? e.ErrorText + " - " + s : s;
                        }
                    }
                }
            }
            catch
            {
            }
#if DEBUG
            {
                if (Debugger.IsAttached && e.RowIndex == -1)
                {
                    Console.WriteLine(Environment.StackTrace);
                }
            }
#endif

            base.OnCellErrorTextNeeded(e);
        }

        delegate string GetFormattedValueHelper(string AttributValue);

        internal void InvokeAutoResizeRows()
        {
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new ParameterizedThreadStart(this.OwnAutoSize), this.OwnAutoSizeTicket = new OfficeKit.Remoting.Helpers.InvokeTicket());
            }
        }
        object OwnAutoSizeTicket = null;

        private void OwnAutoSize(object Ticket)
        {
            if (this.Disposing || this.IsDisposed || !object.ReferenceEquals(this.OwnAutoSizeTicket, Ticket))
            {
                return;
            }
            this.OwnAutoSizeTicket = null;
            if (this.rowHeight == RowHeightEnum.Optimal)
            {
                base.AutoResizeRows(System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells, true);
            }
        }

        private bool _RowHeightModeEditable;

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            var st = this.GetState();
            base.ScaleControl(factor, specified);
            this.actualScaleFactor = new SizeF(this.actualScaleFactor.Width * factor.Width, this.actualScaleFactor.Height * factor.Height);
            this.SetState(st);
        }

        private SizeF actualScaleFactor = new SizeF(1f, 1f);

        public enum RowMoveDirection
        {
            Up, Down
        }
        public void MoveRow(RowMoveDirection MRD)
        {
            var x1 = this.CurrentRow;
            var target = MRD == RowMoveDirection.Up ? x1.Index - 1 : x1.Index + 1;
            if (target < 0 || target >= this.Rows.Count)
            {
                return;
            }
            var x2 = this.Rows[target];
            for (int i = 0; i < x1.Cells.Count; i++)
            {
                if (!x1.Cells[i].ReadOnly)
                {
                    var v1 = x1.Cells[i].Value;
                    var v2 = x2.Cells[i].Value;
                    x1.Cells[i].Value = v2;
                    x2.Cells[i].Value = v1;
                }
            }
        }

        private void ZeilenHoeheSub_Click(object sender, EventArgs e)
        {
            SetRowHeightMode(((RowHeightToolStripMenuItem)sender).RowHeightEnumValue);
        }
        private sealed class RowHeightToolStripMenuItem : KryptonContextMenuItem
        {
            public RowHeightEnum RowHeightEnumValue;
            public RowHeightToolStripMenuItem(OKGrid parent, RowHeightEnum rowHeightEnumValue)
                : base(EnumProperties<RowHeightEnum>.GetDescription(rowHeightEnumValue), parent.ZeilenHoeheSub_Click)
            {
                RowHeightEnumValue = rowHeightEnumValue;
                this.Checked = parent.RowHeightMode == rowHeightEnumValue;
            }
        }

        protected override void OnScroll(ScrollEventArgs e)
        {
            if (e.ScrollOrientation == ScrollOrientation.VerticalScroll)
            {
                this.AutoSizeRows();
            }
            base.OnScroll(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            this.AutoSizeRows();
            base.OnSizeChanged(e);
        }

        internal void AutoSizeRows()
        {
            if (!this.inOnScroll && this.rowHeight == RowHeightEnum.Optimal)
            {
                this.inOnScroll = true;
                this.SetRowHeightMode(RowHeightEnum.Optimal);
            }
            this.inOnScroll = false;
        }
        bool inOnScroll;

        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            // Mono completes the binding of a new DataSource before it raises DataSourceChanged, which takes the source
            if (((DataGridView)this).DataSource is OKBindingSource)
            {
                this.gridBS = (OKBindingSource)((DataGridView)this).DataSource;
            }
            if (this.CheckColumns)
            {
                switch (e.ListChangedType)
                {
                    case ListChangedType.Reset:
                    case ListChangedType.PropertyDescriptorAdded:
                    case ListChangedType.PropertyDescriptorChanged:  //Dies wird in manchen Versionen für ein komplettes Reset genutzt
                        this.DoOwnBinding();
                        break;
                    default:
                        break;
                }
            }

            base.OnDataBindingComplete(e);
            this.InvokeAutoResizeRows();
            CreateInfo();
        }

        public override void Refresh()
        {
            base.Refresh();
            this.InvokeAutoResizeRows();
        }

        DataRowView GetDataRowViewItemAtIndex(int RowIndex)
        {
            var count = this.DataSource.Count;
            if (RowIndex < 0 || RowIndex >= count)
            {
                return null;
            }
            return this.DataSource[RowIndex] as DataRowView;
        }
        protected override void OnValidating(CancelEventArgs e)
        {
            this.ValidatingCell = this.CurrentCell;
            var drv = this.GetDataRowViewItemAtIndex(this.CurrentCellAddress.Y);
            var ValidatingCellIsNew = drv != null && drv.IsEdit && drv.IsNew;
            this.ValidatingCellIsNew = ValidatingCellIsNew;
            base.OnValidating(e);
            this.ValidatingCell = null;
            this.LeavingFromNewRow = false;
        }
        DataGridViewCell ValidatingCell;
        bool ValidatingCellIsNew;

        protected override void OnLeave(EventArgs e)
        {
            var drv = this.GetDataRowViewItemAtIndex(this.CurrentCellAddress.Y);
            var LeavingFromNewRow = drv != null && drv.IsEdit && drv.IsNew;
            this.LeavingFromNewRow = LeavingFromNewRow;
            this.LostFocusOnCellAddress = null;
            base.OnLeave(e);
        }

        bool LeavingFromNewRow;
        public Point? LostFocusOnCellAddress { get; private set; }
        protected override void OnSelectionChanged(EventArgs e)
        {
            if (this.ValidatingCell != null && !this.Focused && this.ValidatingCellIsNew && this.LeavingFromNewRow)
            {
                this.LastSelectionChangedCanBeTrusted = false;
                this.LostFocusOnCellAddress = new Point(ValidatingCell.ColumnIndex, ValidatingCell.RowIndex);
            }
            else
            {
                this.LastSelectionChangedCanBeTrusted = true;
                this.LostFocusOnCellAddress = null;
            }
            base.OnSelectionChanged(e);
            CreateInfo();
        }

        private void CreateInfo()
        {
            if (this.RowCount > 0)
            {
                if (this.RowCount == 1)
                {
                    if (this.Rows.GetRowCount(DataGridViewElementStates.Selected) == 1)
                    {
                        ProvidedInfo = "ein Datensatz vorhanden und markiert";
                    }
                    else
                    {
                        ProvidedInfo = "ein Datensatz vorhanden";
                    }
                }
                else
                {
                    if (this.Rows.GetRowCount(DataGridViewElementStates.Selected) == 0)
                    {
                        ProvidedInfo = string.Format("{0} Datensätze vorhanden", this.RowCount);
                    }
                    else if (this.Rows.GetRowCount(DataGridViewElementStates.Selected) == 1)
                    {
                        ProvidedInfo = string.Format("{0} Datensätze vorhanden, ein Datensatz markiert", this.RowCount);
                    }
                    else
                    {
                        ProvidedInfo = string.Format("{0} Datensätze vorhanden, {1} Datensätze markiert", this.RowCount, this.Rows.GetRowCount(DataGridViewElementStates.Selected));
                    }
                }
                InfoGridNoData = string.Empty;
            }
            else
            {
                var dt = DataTableInBindingSourceTools.GetAttachedDataTable(this.DataSource);
                var HasTooManyFound = dt != null && dt.ExtendedProperties.ContainsKey("TOMANYROWS");
                ProvidedInfo = HasTooManyFound ? "zu viele Datensätze" : "kein Datensatz";
                if (string.IsNullOrEmpty(InfoGridNoData))
                {
                    InfoGridNoData = HasTooManyFound ? "zu viele Datensätze vorhanden, bitte wählen Sie bei der Vorauswahl eine kleinere Gruppe aus" : "kein Datensatz vorhanden";
                }
            }
        }

        public void DoOfficeKitColumnBinding()
        {
            this.DoOwnBinding();
        }
        internal void DoOwnBinding()
        {
            if (this.DoingOwnBindings)
            {
                if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
                {
                    Trace.WriteLine("Recursive Grid.DoOwnBinding blocked!", "OKGrid");
                }
                return;
            }
            this.DoingOwnBindings = true;
            if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
            {
                Trace.WriteLine("(in) Grid.DoOwnBinding", "OKGrid");
            }
            this.SuspendPaint();
            base.SuspendLayout();
            try
            {
                var backupstate = ((this.PerserveState && !base.AutoGenerateColumns) ? this.GetState() : null);

                var manualColumns = new Stack<DataGridViewColumn>();
                var NewColumns = new List<DataGridViewColumn>();

                DataColumnParseResult parseResult;
                foreach (DataGridViewColumn col in this.Columns)
                {
                    parseResult = CachedMethodResults<OKGrid, string, IxvoTia.OfficeKit.Shared.DataColumnParser.DataColumnParseResult>.GetValueSynchronized(col.DataPropertyName);
                    if (!parseResult.IsGridColumn)
                    {
                        manualColumns.Push(col);
                    }
                    else
                    {
                        var cols = this.CheckColumn(col, parseResult);
                        var col2 = cols.Length > 0 ? cols[0] : null;
                        if (col2 != col)
                        {
                            manualColumns.Push(col);
                            if (col2 != null)
                            {
                                NewColumns.Add(col2);
                            }
                        }
                        for (int i = 1; i < cols.Length; i++)
                        {
                            NewColumns.Add(cols[i]);
                        }
                    }
                }

                while (manualColumns.Count > 0)
                {
                    this.Columns.Remove(manualColumns.Pop());
                }
                this.Columns.AddRange(NewColumns.ToArray());

                this.CheckColumns = false;
                foreach (DataGridViewColumn col in NewColumns)
                {
                    if (!col.IsDataBound)
                    {
                        base.AutoGenerateColumns = false;
                        this.DataSource.ResetBindings(false);
                        break;
                    }

                    ApplySpecialColumnCellStyle(col);
                }
                if (backupstate != null)
                {
                    this.SetState(backupstate);
                }
            }
            finally
            {
                base.ResumeLayout();
                this.ResumePaint(false);
                this.DoingOwnBindings = false;
                this.CheckColumns = false;
                base.AutoGenerateColumns = false;
            }
            this.PerserveState = true;
            if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
            {
                Trace.WriteLine("(out) Grid.DoOwnBinding", "OKGrid");
            }
            this.OnOwnBindingComplete(EventArgs.Empty);
        }
        bool DoingOwnBindings;
        bool PerserveState = false;

        public event EventHandler OwnBindingComplete;
        private void OnOwnBindingComplete(EventArgs eventArgs)
        {
            if (this.OwnBindingComplete != null)
            {
                this.OwnBindingComplete(this, eventArgs);
            }
        }

        protected override void OnCellEnter(DataGridViewCellEventArgs e)
        {
            if (this.DoingOwnBindings)
            {
                return;
            }
            base.OnCellEnter(e);
        }

        protected override void OnCellLeave(DataGridViewCellEventArgs e)
        {
            if (this.DoingOwnBindings)
            {
                return;
            }
            base.OnCellLeave(e);
        }

        protected override void OnCellValidated(DataGridViewCellEventArgs e)
        {
            if (this.DoingOwnBindings)
            {
                return;
            }
            base.OnCellValidated(e);
        }

        protected override void OnCellValidating(DataGridViewCellValidatingEventArgs e)
        {
            if (this.DoingOwnBindings)
            {
                return;
            }
            base.OnCellValidating(e);
        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            if (this.DoingOwnBindings)
            {
                return;
            }
            base.OnCurrentCellChanged(e);
        }

        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            if (this.DoingOwnBindings)
            {
                return;
            }
            base.OnCellBeginEdit(e);
        }

        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            if (this.DoingOwnBindings)
            {
                return;
            }
            base.OnCellValueChanged(e);

        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            if (this.DoingOwnBindings)
            {
                return;
            }
            base.OnCellFormatting(e);
        }

        protected override void OnCellParsing(DataGridViewCellParsingEventArgs e)
        {
            if (this.DoingOwnBindings)
            {
                return;
            }
            base.OnCellParsing(e);
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            if (this.DoingOwnBindings)
            {
                return;
            }
            base.OnCellValueNeeded(e);
            // .NET's image cell shows its column's Image for a cell without value (022's BewPic: a blank for a person
            // without rating), Mono's its error image.
            if (e.Value == null && Columns[e.ColumnIndex] is DataGridViewImageColumn ImageColumn)
                e.Value = ImageColumn.Image;
        }

        protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e)
        {
            if (this.DoingOwnBindings)
            {
                return;
            }
            base.OnCellValuePushed(e);

        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            if (this.DoingOwnBindings)
            {
                return;
            }
            base.OnCellPainting(e);
        }

        private DataGridViewColumn[] CheckColumn(DataGridViewColumn Column, DataColumnParseResult Result)
        {
            List<DataGridViewColumn> ReturnColumn = null;
            var ResultCol = Column;
            var align = DataGridViewContentAlignment.MiddleCenter;
            switch (Column.GetType().Name)
            {
                case "DataGridViewTextBoxColumn":
                    switch (Result.IDType)
                    {
                        case IDTypes.Standard:
                            ReturnColumn = CheckForDirectAddDetails(Column, Result);
                            ResultCol = null;
                            Column = null;
                            break;
                        case IDTypes.Choice:
                        case IDTypes.FixedChoice:
                            ResultCol = TryCreateDisplayColumn(Column, Result);
                            Column = null;
                            break;
                        default:
                            switch (Result.GridColumnType)
                            {
                                case ColumnTypes.Blind:
                                    ResultCol = new KryptonDataGridViewTextBoxColumn() { ValueType = Column.ValueType };
                                    if (Column.ValueType == typeof(string))
                                    {
                                        align = DataGridViewContentAlignment.MiddleRight;
                                    }
                                    else if (Column.ValueType == typeof(int) ||
                                        Column.ValueType == typeof(long) || Column.ValueType == typeof(byte))
                                    {
                                        align = DataGridViewContentAlignment.MiddleRight;
                                    }
                                    else if (Column.ValueType == typeof(decimal) ||
                                        Column.ValueType == typeof(float) || Column.ValueType == typeof(double))
                                    {
                                        align = DataGridViewContentAlignment.MiddleRight;
                                        var fnr = FloatFormatHelpers.GetFloatFormat(Result.TypeNumParameter, Settings);
                                        if (fnr != null)
                                        {
                                            ((KryptonDataGridViewTextBoxColumn)ResultCol).DefaultCellStyle.Format = fnr;
                                        }
                                    }
                                    break;
                                case ColumnTypes.Time:
                                    ResultCol = new KryptonDataGridViewTextBoxColumn() { ValueType = Column.ValueType };
                                    if (Column.ValueType == typeof(string))
                                    {
                                        align = DataGridViewContentAlignment.MiddleRight;
                                    }
                                    else if (Column.ValueType == typeof(int) ||
                                        Column.ValueType == typeof(long) || Column.ValueType == typeof(byte) ||
                                        Column.ValueType == typeof(decimal) ||
                                        Column.ValueType == typeof(float) || Column.ValueType == typeof(double))
                                    {
                                        align = DataGridViewContentAlignment.MiddleRight;
                                        ((KryptonDataGridViewTextBoxColumn)ResultCol).DefaultCellStyle.Format = (string)Settings[SettingsManager.GlobalSetting.Format_Time];
                                    }
                                    break;
                                case ColumnTypes.Standard:
                                    ResultCol = new KryptonDataGridViewTextBoxColumn() { ValueType = Column.ValueType };
                                    if (Column.ValueType == typeof(string))
                                    {
                                        align = DataGridViewContentAlignment.MiddleLeft;
                                    }
                                    else if (Column.ValueType == typeof(int) ||
                                        Column.ValueType == typeof(long) || Column.ValueType == typeof(byte))
                                    {
                                        align = DataGridViewContentAlignment.MiddleRight;
                                    }
                                    else if (Column.ValueType == typeof(decimal) ||
                                        Column.ValueType == typeof(float) || Column.ValueType == typeof(double))
                                    {
                                        align = DataGridViewContentAlignment.MiddleRight;
                                    }
                                    break;
                                case ColumnTypes.Rtf:
                                    ResultCol = new OKRichTextBoxDataGridViewColumn() { ValueType = Column.ValueType, };
                                    align = DataGridViewContentAlignment.MiddleLeft;
                                    break;
                                case ColumnTypes.Date:
                                    //	Parse DateFormats
                                    ResultCol = new OKDateColumn() { ValueType = Column.ValueType };
                                    break;
                                case ColumnTypes.Currency:
                                    if (this._PersistedGlobalSettings != null)
                                    {
                                        ResultCol = new OKCurrencyColumn(this._PersistedGlobalSettings) { ValueType = Column.ValueType };
                                    }
                                    else
                                    {
                                        ResultCol = new OKCurrencyColumn(this.Settings) { ValueType = Column.ValueType };
                                    }

                                    align = DataGridViewContentAlignment.MiddleRight;
                                    var fnc = FloatFormatHelpers.GetCurrencyFormat(Result.TypeNumParameter, Settings);
                                    if (fnc != null)
                                    {
                                        ((OKCurrencyColumn)ResultCol).DefaultCellStyle.Format = fnc;
                                    }
                                    break;
                                case ColumnTypes.Percent:
                                    ResultCol = new OKPercentColumn() { ValueType = Column.ValueType };
                                    align = DataGridViewContentAlignment.MiddleRight;
                                    var fnp = FloatFormatHelpers.GetPercentFormat(Result.TypeNumParameter, Settings);
                                    if (fnp != null)
                                    {
                                        ((OKPercentColumn)ResultCol).DefaultCellStyle.Format = fnp;
                                    }
                                    break;
                                case ColumnTypes.Float:
                                    ResultCol = new KryptonDataGridViewTextBoxColumn() { ValueType = Column.ValueType };
                                    align = DataGridViewContentAlignment.MiddleRight;
                                    if (Column.ValueType == typeof(decimal) ||
                                        Column.ValueType == typeof(float) || Column.ValueType == typeof(double))
                                    {
                                        var fnf = FloatFormatHelpers.GetFloatFormat(Result.TypeNumParameter, Settings);
                                        if (fnf != null)
                                        {
                                            ((KryptonDataGridViewTextBoxColumn)ResultCol).DefaultCellStyle.Format = fnf;
                                        }
                                    }
                                    break;
                                case ColumnTypes.Weight_Kg:
                                    ResultCol = new KryptonDataGridViewTextBoxColumn() { ValueType = Column.ValueType };
                                    if (Column.ValueType == typeof(string))
                                    {
                                        align = DataGridViewContentAlignment.MiddleRight;
                                    }
                                    else if (Column.ValueType == typeof(int) ||
                                        Column.ValueType == typeof(long) || Column.ValueType == typeof(byte))
                                    {
                                        align = DataGridViewContentAlignment.MiddleRight;
                                    }
                                    else if (Column.ValueType == typeof(decimal) ||
                                        Column.ValueType == typeof(float) || Column.ValueType == typeof(double))
                                    {
                                        align = DataGridViewContentAlignment.MiddleRight;
                                        var fnw = FloatFormatHelpers.GetWeight_KgFormat(Result.TypeNumParameter, Settings);
                                        if (fnw != null)
                                        {
                                            ((KryptonDataGridViewTextBoxColumn)ResultCol).DefaultCellStyle.Format = fnw;
                                        }
                                    }
                                    break;
                            }
                            break;
                    }
                    break;
                case "OKChoiceDropDownColumn":
                    // bound again to a newly loaded data set (another Vorauswahl): the column made at the first
                    // binding listed the choices of the data set loaded before, and its cells showed the raw ids
                    var choices = ((OKChoiceDropDownColumn)Column).DataSource as BindingSource;
                    var dtNow = GetSourceDataTable();
                    if (choices != null && dtNow != null && choices.DataSource != dtNow.DataSet && dtNow.DataSet.Tables.Contains(choices.DataMember))
                    {
                        ((OKChoiceDropDownColumn)Column).DataSource = new OKBindingSource(dtNow.DataSet, choices.DataMember);
                    }
                    break;
                case "DataGridViewButtonColumn":
                    ResultCol = new KryptonDataGridViewButtonColumn() { ValueType = Column.ValueType, };
                    break;
                case "DataGridViewCheckBoxColumn":
                    ResultCol = new KryptonDataGridViewCheckBoxColumn() { ValueType = Column.ValueType, };
                    break;
                case "DataGridViewLinkColumn":
                    ResultCol = new KryptonDataGridViewLinkColumn() { ValueType = Column.ValueType, };
                    break;
                default:
                    if (Result.IsGridColumn)
                    {
                        if (ResultCol is OKPercentColumn)
                        {
                            var fnp = FloatFormatHelpers.GetPercentFormat(Result.TypeNumParameter, Settings);
                            if (fnp != null)
                            {
                                ((OKPercentColumn)ResultCol).DefaultCellStyle.Format = fnp;
                            }
                        }
                        else if (ResultCol is OKCurrencyColumn)
                        {
                            if (this._PersistedGlobalSettings != null)
                            {
                                ((OKCurrencyColumn)Column).PersistedGlobalSettings = this._PersistedGlobalSettings;
                            }
                            else
                            {
                                ((OKCurrencyColumn)Column).Settings = this.Settings;
                            }
                        }
                    }
                    else
                    {
                        ResultCol = null;
                    }
                    break;
            }
            if ((ResultCol != null) && (Column != null) && (ResultCol != Column))
            {
                this.CopyColumnProperties(Column, ResultCol, Result);
                ResultCol.CellTemplate.Style.Alignment = align;
            }
            //	die Spalten-Objekte, die zurück gehen sollen ergänzen
            if (ReturnColumn == null)
            {
                ReturnColumn = new List<DataGridViewColumn>();
            }
            if (ResultCol != null)
            {
                ReturnColumn.Add(ResultCol);
            }

            //	die Spalten-Objekte, die zurück gehen sollen retournieren
            return ReturnColumn.ToArray();
        }

        private List<DataGridViewColumn> CheckForDirectAddDetails(DataGridViewColumn Column, DataColumnParseResult Result)
        {
            return null;
        }

        private System.Data.DataTable GetSourceDataTable()
        {
            return this.GetSourceDataTable(this.DataSource);
        }
        private System.Data.DataTable GetSourceDataTable(System.Windows.Forms.BindingSource DataSource)
        {
            return DataTableInBindingSourceTools.GetAttachedDataTable(DataSource);
        }

        private DataGridViewColumn TryCreateDisplayColumn(DataGridViewColumn Column, DataColumnParseResult Result)
        {
            try
            {
                var dt = GetSourceDataTable();
                if (dt == null)
                {
                    // bound before its data (the source has no table yet): the column stays, hidden, for the
                    // code that reads its cells
                    Column.Visible = false;
                    return Column;
                }
                System.Data.DataRelation ds = null;
                foreach (System.Data.DataRelation drel in dt.ParentRelations)
                {
                    if (drel.ChildColumns[0].ColumnName == Column.DataPropertyName)
                    {
                        ds = drel;
                        break;
                    }
                }
                if (ds == null)
                {
                    return null;
                }
                if (!ds.ParentTable.Columns.Contains("Bezeichnung"))
                {
                    return null;
                }

                var newGddv = new OKChoiceDropDownColumn();
                var binding = new OKBindingSource(dt.DataSet,ds.ParentTable.TableName);
                CopyColumnProperties(Column, newGddv, Result);
                newGddv.ValueType = Column.ValueType;
                newGddv.DataSource = binding;
                newGddv.DisplayMember = "Bezeichnung";
                newGddv.ValueMember = ds.ParentColumns[0].ColumnName;
                newGddv.ReadOnly = Column.ReadOnly || Result.IsReadOnly;
                return newGddv;
            }
            catch
            {
                return null;
            }
        }

        private void CopyColumnProperties(DataGridViewColumn Column, DataGridViewColumn ColNeu, DataColumnParseResult Result)
        {
            if (!string.IsNullOrEmpty(Column.DataPropertyName))
            {
                ColNeu.HeaderText = Result.DataColumnName;
                ColNeu.ReadOnly = Column.ReadOnly || Result.IsReadOnly;
                ColNeu.Visible = Result.IsGridVisible;
            }
            else
            {
                ColNeu.HeaderText = Column.HeaderText;
                ColNeu.ReadOnly = Column.ReadOnly;
                ColNeu.Visible = Column.Visible;
            }
            ColNeu.DataPropertyName = Column.DataPropertyName;
            ColNeu.DisplayIndex = Column.DisplayIndex;
            ColNeu.Name = Column.Name;
        }

        private OKPersistedGlobalSettings _PersistedGlobalSettings = null;

        [Category("KIT.Behavior"), DefaultValue(null), Description("If set, the PersistedSettings are used for Formatting")]
        public OKPersistedGlobalSettings PersistedGlobalSettings
        {
            get
            {
                return this._PersistedGlobalSettings;
            }
            set
            {
                this._PersistedGlobalSettings = value;
            }
        }

        private SettingsManager.SettingsDictionaryContainer _Settings = null;
        /// <summary>
        /// Returns the Settings used for Formatting. If PersistedGlobalSettings are set,
        /// their Settings are used.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public SettingsManager.SettingsDictionaryContainer Settings
        {
            get
            {
                if (this._PersistedGlobalSettings != null)
                {
                    this._Settings = this._PersistedGlobalSettings.Settings;
                }
                if (this._Settings == null)
                {
                    this._Settings = SettingsManager.GetSettings();
                }
                return this._Settings;
            }
            set
            {
                this._Settings = value;
            }
        }

        public bool LastSelectionChangedCanBeTrusted { get; private set; }

        /// <summary>
        /// Holt Eigenschaften des Grids
        /// </summary>
        public IMemento GetState()
        {
            if (this.DataSource == null || this.DataSource.DataSource == null)
            {
                return LastSetState;
            }
            return GetKonfiguration();
        }

        public bool SetLastState()
        {
            return this.SetState(LastSetState);
        }
        private IMemento LastSetState;

        /// <summary>
        /// Setzt gesamte Konfiguration des Grids
        /// </summary>
        public bool SetState(IMemento State)
        {
            OKGridConfiguration cos = State as OKGridConfiguration;
            this.LastSetState = State;
            if (cos == null)
            {
                return false;
            }
            if (this.DataSource == null)
            {
                return false;
            }
            this.SetKonfiguration(cos);
            return true;
        }

        public void SerializeState(string Path)
        {
            ((Memento)this.GetKonfiguration()).SerializeToDisk(Path);
        }

        public bool DeserializeState(string Path)
        {
            return this.SetState(Memento.Deserializer.FromDisk(Path, false));
        }
        DataRowErrorInfo RowErrorInfoCache;
        protected override void OnRowErrorTextNeeded(DataGridViewRowErrorTextNeededEventArgs e)
        {
            try
            {
                if (e.RowIndex >= this.DataSource.Count)
                {
                    return;
                }
                var drv = this.DataSource[e.RowIndex] as System.Data.DataRowView;
                if (drv != null && drv.Row.HasErrors)
                {
                    this.RowErrorInfoCache = DataRowErrorInfo.GetActualDataErrorInfo(this.RowErrorInfoCache, drv.Row);
                    e.ErrorText = this.RowErrorInfoCache.Error;
                }
            }
            catch
            {
                if (e.RowIndex >= this.DataSource.Count)
                {
                    return;
                }
            }
#if DEBUG
            {
                if (Debugger.IsAttached && e.RowIndex == -1)
                {
                    Console.WriteLine(Environment.StackTrace);
                }
            }
#endif

            base.OnRowErrorTextNeeded(e);
        }

        public enum RowHeightEnum
        {
            [Description("einzeilig")]
            Normal = 0,
            [Description("zweizeilig")]
            Double = 1,
            [Description("dreizeilig")]
            Triple = 2,
            [Description("optimal Höhe")]
            Optimal = 3,
        }
        RowHeightEnum rowHeight;

        [DefaultValue(RowHeightEnum.Normal), Description("Sets the Default RowHeight Mode. This value may be overriden by a user configuration."), Category("KIT.Design")]
        public RowHeightEnum RowHeightMode
        {
            get
            {
                return this.GetRowHeightMode();
            }
            set
            {
                if (base.Visible)
                {
                    this.SetRowHeightMode(value);
                }
                else
                {
                    this.RowHeightModeChanged = !(value == this.rowHeight);
                    this.rowHeight = value;
                }
            }
        }

        private void OnVisibleChanged_RowHeightMode()
        {
            if (base.Visible && this.RowHeightModeChanged)
            {
                this.SetRowHeightMode(this.rowHeight);
                this.RowHeightModeChanged = false;
            }
        }
        bool RowHeightModeChanged;

        [DefaultValue(false), Description("If true, RowHeightMode is available with ContextMenu."), Category("KIT.Design")]
        public bool RowHeightModeEditable
        {
            get
            {
                return _RowHeightModeEditable;
            }
            set
            {
                _RowHeightModeEditable = value;
            }
        }

        private void SetRowHeightMode(RowHeightEnum rh)
        {
            this.rowHeight = rh;
            switch (this.rowHeight)
            {
                case RowHeightEnum.Normal:
                    {
                        base.RowTemplate.Height = this.defaultRowHeightMeasure;
                    }
                    break;
                case RowHeightEnum.Double:
                    {
                        base.RowTemplate.Height = (this.defaultRowHeightMeasure - base.DefaultCellStyle.Padding.Vertical - 4) * 2 + base.DefaultCellStyle.Padding.Vertical + 4;
                    }
                    break;
                case RowHeightEnum.Triple:
                    {
                        base.RowTemplate.Height = (this.defaultRowHeightMeasure - base.DefaultCellStyle.Padding.Vertical - 4) * 3 + base.DefaultCellStyle.Padding.Vertical + 4;
                    }
                    break;
                case RowHeightEnum.Optimal:
                    {
                        base.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                        base.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.None;
                        base.AutoResizeRows(DataGridViewAutoSizeRowsMode.DisplayedCells, true);
                    }
                    break;
            }
            if (rh != RowHeightEnum.Optimal)
            {
                base.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.None;
                base.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
                this.gridBS.ResetBindings(false);
            }
        }

        private RowHeightEnum GetRowHeightMode()
        {
            return this.rowHeight;
        }

        private void SetKonfiguration(IxvoTia.Wo5.GUITools.OKGridConfiguration value)
        {
            if (value == null)
                return;
            if (value.ColumnConfList.Count == 0)
                return;

            if (this.RowHeightMode != value.DefaultRowHeight)
            {
                this.RowHeightMode = value.DefaultRowHeight;
            }

            bool Zusatzsortiert = false;
            int ZusatzNr = -1;
            System.ComponentModel.ListSortDirection LSD = System.ComponentModel.ListSortDirection.Ascending;
            value.ColumnConfList.Sort(delegate(OKGridColumnConfiguration c1, OKGridColumnConfiguration c2)
            {
                return Comparer<int>.Default.Compare(c1.DisplayIndex, c2.DisplayIndex);
            });

            foreach (DataGridViewColumn col in this.Columns)
            {
                col.Frozen = false;
            }

            foreach (OKGridColumnConfiguration col in value.ColumnConfList)
            {
                var dc = this.Columns[col.Name];
                if (dc == null)
                {
                    continue;
                }
                dc.DataPropertyName = col.DataPropertyName;
                dc.HeaderText = col.HeaderText;
                dc.Name = col.Name;
                try
                {
                    dc.ReadOnly = col.ReadOnly;
                }
                catch (Exception exc)
                {
                    Trace.TraceError(@"DataColumn : " + dc.Name + " => " + exc.Message);
                }
                dc.DisplayIndex = Math.Min(this.Columns.Count - 1, col.DisplayIndex);
                if (col.AutoSizeColumnMode == DataGridViewAutoSizeColumnMode.NotSet)
                {
                    dc.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                    dc.Width = this.actualScaleFactor.Width == 1 ? col.Width : (int)Math.Round(col.Width * this.actualScaleFactor.Width);
                }
                else
                {
                    dc.AutoSizeMode = col.AutoSizeColumnMode;
                    dc.FillWeight = col.FillWeight;
                }

                dc.Frozen = col.Frozen;
                dc.Visible = col.Visible;
                dc.HeaderCell.SortGlyphDirection = col.SortOrder;
                if (col.SortOrder != SortOrder.None)
                {
                    ZusatzNr = dc.Index;
                    Zusatzsortiert = true;
                    LSD = col.SortOrder == SortOrder.Ascending ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending;
                }
                dc.DefaultCellStyle.Font = col.Font;
                dc.DefaultCellStyle.BackColor = col.BackColor;
                dc.DefaultCellStyle.ForeColor = col.ForeColor;
                dc.DefaultCellStyle.SelectionForeColor = col.SelectionForeColor;
                dc.DefaultCellStyle.Alignment = col.Alignment;
                ApplySpecialColumnCellStyle(dc);
            }
            if (!this.NonSortableMode && Zusatzsortiert)
            {
                var pcol = this.Columns[ZusatzNr];
                if (pcol.IsDataBound)
                {
                    this.Sort(pcol, LSD);
                }
            }
            else if (this.gridBS.SupportsSorting && !this.NonSortableMode)
            {
                this.gridBS.RemoveSort();
            }
        }

        /// <summary>
        /// Gets Or Sets the Value that Prohibits Clicking on Headers
        /// to Sort the Grid.
        /// </summary>
        public bool NonSortableMode
        {
            get
            {
                return this.nonSortableMode;
            }
            set
            {
                this.nonSortableMode = value;
                var dcsm = this.nonSortableMode ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.Automatic;
                foreach (DataGridViewColumn col in this.Columns)
                {
                    if (col.Visible)
                    {
                        col.SortMode = dcsm;
                    }
                }
            }
        }
        bool nonSortableMode = false;

        /// <summary>
        /// Holt die aktuelle Konfiguration des Grids
        /// </summary>
        private OKGridConfiguration GetKonfiguration()
        {
            OKGridConfiguration res = new OKGridConfiguration();
            OKGridColumnConfiguration nc;
            foreach (DataGridViewColumn col in this.Columns)
            {
                nc = new OKGridColumnConfiguration();
                nc.DataPropertyName = col.DataPropertyName;
                nc.HeaderText = col.HeaderText;
                nc.Name = col.Name;
                nc.ReadOnly = col.ReadOnly;
                if (col.AutoSizeMode == DataGridViewAutoSizeColumnMode.NotSet)
                {
                    nc.AutoSizeColumnMode = DataGridViewAutoSizeColumnMode.NotSet;
                    nc.Width = this.actualScaleFactor.Width == 1 ? col.Width : (int)Math.Round((double)(col.Width / this.actualScaleFactor.Width));
                }
                else
                {
                    nc.AutoSizeColumnMode = col.AutoSizeMode;
                    nc.FillWeight = col.FillWeight;
                }
                if (col.HasDefaultCellStyle)
                {
                    nc.BackColor = col.DefaultCellStyle.BackColor;
                    nc.Font = col.DefaultCellStyle.Font;
                    nc.ForeColor = col.DefaultCellStyle.ForeColor;
                    nc.SelectionForeColor = col.DefaultCellStyle.SelectionForeColor;
                    nc.Alignment = col.DefaultCellStyle.Alignment;
                }

                nc.DisplayIndex = col.DisplayIndex;
                nc.Visible = col.Visible;
                nc.Frozen = col.Frozen;
                nc.SortOrder = col.HeaderCell.SortGlyphDirection;

                res.ColumnConfList.Add(nc);
            }
            res.DefaultRowHeight = this.GetRowHeightMode();
            return res;
        }

        public void Navigate(OKGridBase.CellNav_StandardAction NavigationAction)
        {
            this.CellNavigation_Perform(this.CalculateNavigationTargetCellAddress(base.CurrentCellAddress, NavigationAction));
        }

        public delegate void SortRequestHandler(object sender, SortRequestEventArgs e);

        /// <summary>
        /// Erstellt von Typ Sort auf ColumnHeader
        /// </summary>
        [Description("Allows to intercept the OkGrid.Sort() method")]
        public event SortRequestHandler SortRequest;
        public class SortRequestEventArgs : CancelEventArgs
        {
            public SortRequestEventArgs(DataGridViewColumn dataGridViewColumn, ListSortDirection direction)
                : base(false)
            {
                this._ColumnToSort = dataGridViewColumn;
                this._SortDirection = direction;
            }
            private DataGridViewColumn _ColumnToSort;
            public DataGridViewColumn ColumnToSort
            {
                get
                {
                    return this._ColumnToSort;
                }
            }
            private ListSortDirection _SortDirection;
            public ListSortDirection SortDirection
            {
                get
                {
                    return this._SortDirection;
                }
            }
        }
        private void OnSortRequest(SortRequestEventArgs e)
        {
            if (this.SortRequest != null)
            {
                this.SortRequest(this, e);
            }
        }
        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            this.HeaderClickSorting = true;
            try
            {
                base.OnColumnHeaderMouseClick(e);
            }
            finally
            {
                this.HeaderClickSorting = false;
            }
        }
        private bool HeaderClickSorting;

        public override void Sort(DataGridViewColumn dataGridViewColumn, ListSortDirection direction)
        {
            if (this.NonSortableMode)
            {
                dataGridViewColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                return;
            }
            var args = new SortRequestEventArgs(dataGridViewColumn, direction);
            this.OnSortRequest(args);
            if (!args.Cancel)
            {
                var olbd = dataGridViewColumn as OKChoiceDropDownColumn;
                if (olbd != null && (olbd.HasSortHelperColumn || olbd.CreateSortHelperColumn()))
                {
                    // sorted through its helper column, it is no SortedColumn of the grid, whose header click always asks for Ascending:
                    // the click turns the order its glyph shows
                    if (this.HeaderClickSorting && dataGridViewColumn.HeaderCell.SortGlyphDirection == SortOrder.Ascending)
                    {
                        direction = ListSortDirection.Descending;
                    }
                    var col = olbd.SortHelperColumn;
                    this.DataSource.Sort = direction == ListSortDirection.Ascending ? col.ColumnName : col.ColumnName + " DESC";
                    dataGridViewColumn.HeaderCell.SortGlyphDirection = direction == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
                }
                else
                {
                    base.Sort(dataGridViewColumn, direction);
                }
                if (this.DataSource.List is DataView && !string.Equals(this.DataSource.Sort, ((DataView)this.DataSource.List).Sort))
                {
                    this.DataSource.Sort = ((DataView)this.DataSource.List).Sort;
                }
            }
        }

        /// <summary>
        /// Component-Designer-Zugriff
        /// </summary>
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Zeilenhoehe = new KryptonContextMenuItems();
            this.GridKonfig = new KryptonContextMenuItems();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        KryptonContextMenuItems Zeilenhoehe;
        KryptonContextMenuItems GridKonfig;
        KryptonContextMenuItems ColumnConfigAccess = new KryptonContextMenuItems();

        private enum TextBoxColumnTypes
        {
            Text = 0,
            FixedChoiceIndex = 1,
            RTF = 2,
            DateTime = 3,
            Currency = 4,
            Blind = 5,	//no value
        }

        /// <summary>
        /// Das Binding des Grids
        /// </summary>
        private OKBindingSource gridBS = new OKBindingSource(null, string.Empty);
    }
}
