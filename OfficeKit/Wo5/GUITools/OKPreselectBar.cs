/*
 * A Windows Forms bar that shows a label and, right-aligned beside it, a drop-down of named
 * preselections, each holding SQL conditions keyed by data set. Callers load the list and restore
 * the chosen index through SessionState, then read the condition for one data set through the
 * string indexer, which falls back to a true literal. A committed change of selection raises
 * PreselectChanged, and if a handler throws, the previous index is put back. Layout sizes are kept
 * per DPI and rescaled before AdjustLayout positions the child controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data.Conditions;
using Objects = IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.Constants;
using Label = System.Windows.Forms.Label;
using UserControl = System.Windows.Forms.UserControl;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class OKPreselectBar : UserControl
    {
        /// <summary>
        /// Pairs the preselection list with the selected index so a bar's state can be read out and
        /// later restored through SessionState.
        /// </summary>
        public struct SessionInfo
        {
            public int SelectionIndex;
            public BindingList<Preselection> ConditionSource;

            public SessionInfo(int SelectionIndex, params Preselection[] ConditionSource)
            {
                this.SelectionIndex = SelectionIndex;
                // The params array is wrapped in a new BindingList, which the combo box then uses
                // directly as its DataSource.
                this.ConditionSource = new BindingList<Preselection>(ConditionSource);
                this.ConditionSource.AllowNew = true;
            }
        }
        public class Preselection
        {
            string _DisplayText;
            /// <summary>
            /// Keys are data set keys that the indexer looks up. There is no setter, so callers
            /// fill this map through the WhereConditions getter.
            /// </summary>
            Dictionary<string, SqlConditionObject<bool>> _WhereConditions = new Dictionary<string, SqlConditionObject<bool>>();
            public Preselection(string DisplayText)
            {
                _DisplayText = DisplayText;
                
            }

            public string DisplayText
            {
                get { return _DisplayText; }
            }

            public Dictionary<string, SqlConditionObject<bool>> WhereConditions
            {
                get {
                    
                    return _WhereConditions; }
            }
        }

        bool _ShowTopBorder;
        /// <summary>
        /// The default value has a null ConditionSource and index 0, so assigning it to
        /// SessionState leaves the selection unchanged.
        /// </summary>
        SessionInfo _Session = new SessionInfo();

        /// <summary>
        /// These four sizes are pixels at the DPI stored in ConstsAtDpi. AdjustConstsToDpi rescales
        /// them in place.
        /// </summary>
        int _PreselectBarHeight = 40;  //default
        int cComboboxHeight = 23;  //default
        int cPaddingBetweenRelatedControls = 3;  //default
        int cPaddingLeftRight = 15;  //default
        SizeF ConstsAtDpi = new SizeF(96, 96);
        /// <summary>
        /// Set only while the old index is being restored after a failing handler, so that the
        /// reset cannot raise PreselectChanged again.
        /// </summary>
        bool ErrorRecursionLock = false;
        /// <summary>
        /// Starts at -1, so the first committed selection always differs from it and raises the
        /// event.
        /// </summary>
        int LastSelected = -1;
        public event EventHandler PreselectChanged;

        private IContainer components = null;
        private OKPanel OkPanelContainer;
        public OKCombobox OkComboBoxPreselect;
        private OKBorderEdge TopBorder;
        public ImageList imgList;
        private Label LabelInfo;
        

        public OKPreselectBar()
        {
            this.SuspendLayout();
            InitializeComponent();
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ResumeLayout(false);
            this.CreateHandle();
            LabelInfo.ForeColor = Wo5Colors.DescriptionLableForeColor;
            if (this.DesignMode)
            {
                AdjustLayout();
            }
            OkComboBoxPreselect.ProvidedInfo = "Wählen Sie aus, welche Daten aus der Datenbank geholt werden sollen.";
            this.OkComboBoxPreselect.SelectionChangeCommitted += new EventHandler(this.OkComboBoxPreselect_SelectionChangeCommitted);
            ((ButtonSpec)this.OkComboBoxPreselect.EditButton).Image = imgList.Images[0];
            this.OkComboBoxPreselect.EditButton.Checked = ButtonCheckState.NotCheckButton;
        }

        /// <summary>
        /// Rescales the layout sizes by the ratio of the current DPI to the stored one. For
        /// example, at 144 DPI the factor is 1.5: 40 becomes 60, 3 becomes 4 and 15 becomes 22, and
        /// 23 becomes 34, because Math.Round rounds halves to even. It returns false when the DPI
        /// has not changed, so the values are never scaled twice.
        /// </summary>
        private bool AdjustConstsToDpi()
        {
            if (object.Equals(ConstsAtDpi,CurrentAutoScaleDimensions))
            {
                return false;
            }
            float FactorHeight = CurrentAutoScaleDimensions.Height / ConstsAtDpi.Height;
            float FactorWidth = CurrentAutoScaleDimensions.Width / ConstsAtDpi.Width;
            _PreselectBarHeight = (int)Math.Round(_PreselectBarHeight * FactorHeight);
            cComboboxHeight = (int)Math.Round(cComboboxHeight * FactorHeight);
            cPaddingBetweenRelatedControls = (int)Math.Round(cPaddingBetweenRelatedControls * FactorWidth);
            cPaddingLeftRight = (int)Math.Round(cPaddingLeftRight * FactorWidth);
            ConstsAtDpi = CurrentAutoScaleDimensions;
            return true;
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // The base scaling runs only when the DPI actually changed, so that child controls and
            // the layout sizes stay in step.
            if (AdjustConstsToDpi())
            {
                base.ScaleControl(factor, specified);
            }
        }

        private void OKPreselectBar_Layout(object sender, LayoutEventArgs e)
        {
            // Layout events that name no control or no property do not reposition anything.
            if (e.AffectedControl != null && e.AffectedProperty != null)
            {
                AdjustLayout();
            }
        }

        private void AdjustLayout()
        {
            TopBorder.Visible = ShowTopBorder;
            int CenterLineY = _PreselectBarHeight / 2;
            this.SuspendLayout();
            try
            {
                this.Height = _PreselectBarHeight;
                OkComboBoxPreselect.Top = ControlTop(OkComboBoxPreselect.Height, CenterLineY);
                OkComboBoxPreselect.Left = this.Width - cPaddingLeftRight - OkComboBoxPreselect.Width;
                OkComboBoxPreselect.Height = cComboboxHeight;
                LabelInfo.Top = ControlTop(LabelInfo.Height, CenterLineY);
                LabelInfo.Left = this.Width - cPaddingLeftRight - OkComboBoxPreselect.Width - cPaddingBetweenRelatedControls - LabelInfo.Width;
                OkComboBoxPreselect.DropDownWidth = OkComboBoxPreselect.Width;
            }
            finally
            {
                this.ResumeLayout(true);
            }
            
        }

        /// <summary>
        /// Centres a control on the bar's middle line and moves it down by the border's height when
        /// the border is shown. For example, with a bar height of 40, a control height of 20 and
        /// the 1-pixel border: 20 - 10 + 1 = 11.
        /// </summary>
        private int ControlTop(int ControlHeight, int CenterLineY)
        {
            if (_ShowTopBorder)
            {
                return CenterLineY - ControlHeight / 2 + TopBorder.Height;
            }
            else
            {
                return CenterLineY - ControlHeight / 2;
            }
        }

        public SessionInfo SessionState
        {
            // The list and index are read back from the combo box. A DataSource of any other type
            // gives a null ConditionSource. As a struct, the result is a copy that still refers to
            // the same list.
            get {
                _Session.ConditionSource = OkComboBoxPreselect.DataSource as BindingList<Preselection>;
                _Session.SelectionIndex = OkComboBoxPreselect.SelectedIndex;
                return _Session;
            }
            set {
                _Session = value;
                ((System.Windows.Forms.Control)OkComboBoxPreselect).SuspendLayout();
                
                try
                {
                    // DataSource is assigned before DisplayMember, and a null source clears the
                    // items.
                    OkComboBoxPreselect.DataSource = value.ConditionSource;
                    OkComboBoxPreselect.DisplayMember = "DisplayText";
                    if (value.ConditionSource != null && value.ConditionSource.Count > 0)
                    {
                        // An index beyond the list falls back to the first entry. A null or empty
                        // source leaves the selection as it is.
                        OkComboBoxPreselect.SelectedIndex = value.SelectionIndex < value.ConditionSource.Count ? value.SelectionIndex : 0;
                    }
                }
                finally
                {
                    ((System.Windows.Forms.Control)OkComboBoxPreselect).ResumeLayout();
                }
            }
        }


        /// <summary>
        /// Raises PreselectChanged only for a new index. LastSelected is updated only after every
        /// handler has returned. If a handler throws, the exception is swallowed and the combo box
        /// goes back to the last index that was accepted.
        /// </summary>
        private void OkComboBoxPreselect_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (ErrorRecursionLock)
            {
                return;
            }
            if (LastSelected != OkComboBoxPreselect.SelectedIndex)
            {
                try
                {
                    if (PreselectChanged != null)
                    {
                        PreselectChanged(sender, e);
                    }
                    LastSelected = OkComboBoxPreselect.SelectedIndex;
                }
                catch
                {
                    ErrorRecursionLock = true;
                    try
                    {
                        OkComboBoxPreselect.SelectedIndex = LastSelected;
                    }
                    finally
                    {
                        ErrorRecursionLock = false;
                    }
                }
            }
        }

        /// <summary>
        /// Subscriptions are forwarded to the combo box's edit button, the one that shows the first
        /// image of imgList.
        /// </summary>
        public event OKCombobox.EditButtonClickHandler ApplyPreselect
        {
            add
            {
                this.OkComboBoxPreselect.EditButtonClick += value;
            }
            remove
            {
                this.OkComboBoxPreselect.EditButtonClick -= value;
            }
        }

        /// <summary>
        /// Returns the selected preselection's condition for the key, or the true literal when
        /// nothing is selected or the key is missing. When called from another thread, it runs on
        /// the UI thread through Invoke. The local Condition is captured and written by the
        /// delegate.
        /// </summary>
        public SqlConditionObject<bool> this[string DataSetKey]
        {
            get {
                SqlConditionObject<bool> Condition = Objects.CONST_LITERAL.TRUE_BOOL;
                ThreadStart v = delegate
                {
                    Preselection selected = OkComboBoxPreselect.SelectedItem as Preselection;
                    if (selected == null)
                    {
                        Condition = Objects.CONST_LITERAL.TRUE_BOOL;
                    }
                    else
                    {
                        if (!selected.WhereConditions.TryGetValue(DataSetKey, out Condition))
                        {
                            // TryGetValue sets the out value to null on a miss, so the fallback
                            // has to be assigned again here.
                            Condition = Objects.CONST_LITERAL.TRUE_BOOL;
                        }
                    }
                };
                if (InvokeRequired)
                {
                    Invoke(v);
                }
                else
                {
                    v();
                }
                return Condition;
            }
        }


        [Category("KIT.Appearance"),
        Description("Decide if the TopBorder should be visible"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowTopBorder
        {
            get { return _ShowTopBorder; }
            // Only stores the flag. The border's visibility and the offsets follow at the next
            // AdjustLayout.
            set
            {
                _ShowTopBorder = value;
            }
        }
        [Category("KIT.Appearance"),
        Description("Sets the height of the Control.")]
        public int PreselectBarHeight
        {
            get { return _PreselectBarHeight; }
            // Not rescaled here. AdjustConstsToDpi scales it only when the DPI changes.
            set
            {
                _PreselectBarHeight = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // imgList was created with components, so it is disposed here as well.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes here are at 96 DPI. The constructor later sets AutoScaleMode to Dpi, replacing the
        /// Inherit value set at the end of this method.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new IxvoTia.Wo5.GUITools.Properties.PlaceholderComponentResourceManager(typeof(OKPreselectBar));
            this.OkPanelContainer = new OKPanel();
            this.LabelInfo = new Label();
            this.TopBorder = new OKBorderEdge();
            this.OkComboBoxPreselect = new OKCombobox();
            this.imgList = new ImageList(this.components);
            ((ISupportInitialize)this.OkPanelContainer).BeginInit();
            this.OkPanelContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkPanelContainer
            // 
            this.OkPanelContainer.Controls.Add(this.LabelInfo);
            this.OkPanelContainer.Controls.Add(this.TopBorder);
            this.OkPanelContainer.Controls.Add(this.OkComboBoxPreselect);
            this.OkPanelContainer.Dock = DockStyle.Fill;
            this.OkPanelContainer.Location = new Point(0, 0);
            this.OkPanelContainer.Name = "OkPanelContainer";
            this.OkPanelContainer.PanelBackStyle = PaletteBackStyle.PanelAlternate;
            this.OkPanelContainer.Size = new Size(401, 39);
            this.OkPanelContainer.TabIndex = 0;
            // 
            // LabelInfo
            // 
            this.LabelInfo.BackColor = Color.Transparent;
            this.LabelInfo.Location = new Point(3, 12);
            this.LabelInfo.Name = "LabelInfo";
            this.LabelInfo.Size = new Size(139, 20);
            this.LabelInfo.TabIndex = 14;
            this.LabelInfo.Text = "Vorauswahl:";
            this.LabelInfo.TextAlign = ContentAlignment.MiddleRight;
            // 
            // TopBorder
            // 
            this.TopBorder.Dock = DockStyle.Top;
            this.TopBorder.Location = new Point(0, 0);
            this.TopBorder.Name = "TopBorder";
            this.TopBorder.Size = new Size(401, 1);
            this.TopBorder.StateCommon.Color1 = Color.DarkGray;
            this.TopBorder.StateCommon.ColorStyle = PaletteColorStyle.Solid;
            this.TopBorder.StateCommon.Width = 1;
            this.TopBorder.TabIndex = 13;
            this.TopBorder.TabStop = false;
            this.TopBorder.Text = "okBorderEdge1";
            // 
            // OkComboBoxPreselect
            // 
            this.OkComboBoxPreselect.AllowButtonSpecToolTips = true;
            this.OkComboBoxPreselect.AlwaysActive = false;
            this.OkComboBoxPreselect.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.OkComboBoxPreselect.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.OkComboBoxPreselect.DropDownStyle = ComboBoxStyle.DropDownList;
            this.OkComboBoxPreselect.DropDownWidth = 200;
            this.OkComboBoxPreselect.FormattingEnabled = false;
            this.OkComboBoxPreselect.Location = new Point(148, 12);
            this.OkComboBoxPreselect.MarkTextOnEnter = false;
            this.OkComboBoxPreselect.Name = "OkComboBoxPreselect";
            this.OkComboBoxPreselect.ProvidedInfo = "";
            this.OkComboBoxPreselect.ShowEditButton = true;
            this.OkComboBoxPreselect.Size = new Size(240, 20);
            this.OkComboBoxPreselect.TabIndex = 10;
            this.OkComboBoxPreselect.TabOnEnterKey = true;
            // 
            // imgList
            // 
            this.imgList.ImageStream = (ImageListStreamer)resources.GetObject("imgList.ImageStream");
            this.imgList.TransparentColor = Color.Transparent;
            this.imgList.Images.SetKeyName(0, "Refresh_16.png");
            // 
            // OKPreselectBar
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.OkPanelContainer);
            this.Name = "OKPreselectBar";
            this.Size = new Size(401, 39);
            this.Layout += new LayoutEventHandler(this.OKPreselectBar_Layout);
            ((ISupportInitialize)this.OkPanelContainer).EndInit();
            this.OkPanelContainer.ResumeLayout(false);
            this.OkPanelContainer.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
