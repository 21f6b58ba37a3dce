/*
 * Adds a bar of wizard buttons under a paged navigator. It moves the selection back and forward,
 * skipping pages the user has unchecked in a settings context menu, and marks skipped pages with a
 * cross icon. Init must run first with a navigator, outside design mode. It builds one checkable
 * menu item per page, in page order, so that item index i matches page index i. It then hooks the
 * navigator's Selected event, so each page change or check toggle goes through UpdateGUI to set
 * button visibility, texts and enabled state. On the last reachable page in Wizard mode, the
 * buttons switch to OK/Cancel and raise OKClick or CancelClick instead of navigating.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class OKWizardController : UserControl, GUIHelpers.ICustomTabOrder
	{
		#region Private-Member
        /// <summary>
        /// Default label text set by the designer; UpdateGUI replaces it with _InfoText (empty by
        /// default) once a navigator with several pages is attached.
        /// </summary>
        private const string StandardInfoText = "Schließen Sie Registerseiten aus der normalen Bearbeitungsreihenfolge aus bzw. wieder ein:";
		private const string cOKText = "OK";
        private const string cCancelText = "Abbrechen";

		private OKNavigator _ControlledNavigator;
		private Mode _WizardMode = Mode.InputMask;
		private bool _ShowSettings;
		private bool _ShowInfo;
		private int _ControllerHeight = 30;
		private string _InfoText = string.Empty;
		/// <summary>
		/// Layout sizes in pixels at the DPI held in ConstsAtDpi; AdjustConstsToDpi rescales them
		/// in place.
		/// </summary>
		private int cButtonHeight = 30;
        private int cPaddingLeft = 10;
		private int cPaddingRight;
		private int cHorizontalPaddingBetweenControls = 5;
        private SizeF ConstsAtDpi = new SizeF(96f, 96f);

		private IContainer components;
		private OKContextMenu ContextMenuePages;
		private KryptonContextMenuHeading ContextMenuePagesHeading;
		private KryptonContextMenuItems ContextMenuePagesItems;
		private System.Windows.Forms.ImageList ImageList;
		private OKPanel OkPanelContainer;
		private OKLabel LabelInfo;
		private OKButton ButtonSettings;
		private OKBorderEdge OkBorderEdgeTop;
		public OKButton ButtonForward;
		public OKButton ButtonBack;

		public enum Mode
		{
			Wizard,
			InputMask
		}
		#endregion
		#region CTOR / Init / ___ Private Methods ___
		public OKWizardController()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Same as the two-argument Init, but also reports the first page to start on, which
		/// FirstAvailableTabPageIndex currently gives as 0.
		/// </summary>
		public void Init(Mode WizardMode, OKNavigator ControlledNavigator, ref int FirstPossibleIndex)
		{
            Init(WizardMode, ControlledNavigator);
            FirstPossibleIndex = FirstAvailableTabPageIndex();
        }

        /// <summary>
        /// Does nothing in the designer or with a null navigator, so the control stays inert until
        /// a real navigator is passed. The menu must be built before ShowHideSkipPics and
        /// UpdateGUI, because both read its items by page index.
        /// </summary>
        public void Init(Mode WizardMode, OKNavigator ControlledNavigator)
        {
			if (!this.DesignMode)
			{ 
			if (ControlledNavigator != null)
			{
			_ControlledNavigator = ControlledNavigator;
			_WizardMode = WizardMode;
				
			this.BackColor = Color.Gainsboro;
			ButtonSettings.Values.Image = ImageList.Images["CrossDoc_16.png"];
			CreateContextMenuPagesItems();
			ShowHideSkipPics();
			AttachEvents();
			UpdateGUI();
			AdjustLayout();
			}
			}
        }

        /// <summary>
        /// Places the label under the top border edge, the settings button to its right, and the
        /// back/forward pair flush right, then anchors them so later resizes keep that arrangement.
        /// </summary>
        private void AdjustLayout()
		{
			this.SuspendLayout();
            try
            {
                int vVerticalPaddingBetweenControls = 0;
				vVerticalPaddingBetweenControls = 0;

				{
                    this.Height = _ControllerHeight;
                    LabelInfo.Top = OkBorderEdgeTop.Height;
                    LabelInfo.Left = cPaddingLeft;
                    LabelInfo.Height = _ControllerHeight - OkBorderEdgeTop.Height;

                    ButtonSettings.Top = vVerticalPaddingBetweenControls ;
					ButtonSettings.Left = LabelInfo.Width + cPaddingLeft + cHorizontalPaddingBetweenControls;
					ButtonSettings.Height = cButtonHeight;

					ButtonBack.Top = vVerticalPaddingBetweenControls;
					// Example at Width 906, buttons 100 wide, right padding 0 and gap 5: forward
					// sits at 806 and back at 701.
					ButtonBack.Left = this.Width - ButtonBack.Width - ButtonForward.Width - cPaddingRight - cHorizontalPaddingBetweenControls ;
					ButtonBack.Height = cButtonHeight;

					ButtonForward.Top = vVerticalPaddingBetweenControls;
					ButtonForward.Left = this.Width - ButtonForward.Width - cPaddingRight;
					ButtonForward.Height = cButtonHeight;

                    this.LabelInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right ;
					this.ButtonSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left;
					this.ButtonBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
					this.ButtonForward.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                }
			}
            finally
            {
                this.ResumeLayout(true);
            }
		}


		#region DPI-Anpassung
		/// <summary>
		/// Scales the control only when the DPI constants actually changed; at the stored DPI, base
		/// scaling is skipped entirely.
		/// </summary>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			if (AdjustConstsToDpi())
			{
				_ControllerHeight = (int)Math.Round(_ControllerHeight * factor.Height);
				
				base.ScaleControl(factor, specified);                
			}
		}
		private bool AdjustConstsToDpi()
		{
			// AutoScaleMode is switched to Dpi so that CurrentAutoScaleDimensions reports the real
			// DPI. It is set back to Inherit only on the rescale path.
			AutoScaleMode = AutoScaleMode.Dpi ;
            if (Equals(ConstsAtDpi, CurrentAutoScaleDimensions))
                return false;
			// Example at 144 DPI: factor 1.5, so button height 30 becomes 45, left padding 10
			// becomes 15, and the gap 5 becomes 8 (7.5 rounded to even).
			var factor = new SizeF(CurrentAutoScaleDimensions.Width / ConstsAtDpi.Width, CurrentAutoScaleDimensions.Height / ConstsAtDpi.Height);
			AutoScaleMode = AutoScaleMode.Inherit;
			
			cButtonHeight = (int)Math.Round(cButtonHeight * factor.Height);
			cHorizontalPaddingBetweenControls = (int)Math.Round(cHorizontalPaddingBetweenControls * factor.Width);
            cPaddingLeft = (int)Math.Round(cPaddingLeft * factor.Width);
			cPaddingRight = (int)Math.Round(cPaddingRight * factor.Width);

			ConstsAtDpi = CurrentAutoScaleDimensions;
			return true;
		}
		#endregion

		/// <summary>
		/// Before Init, the navigator is null and nothing changes. With a single page, every button
		/// and the label are hidden.
		/// </summary>
		private void UpdateGUI()
		{
			bool ForwardVisible = true;
			if (!this.DesignMode && _ControlledNavigator != null)
			{
				if (_ControlledNavigator.Pages.Count == 1)
				{
					LabelInfo.Visible = false;
                    ButtonSettings.Visible = false;
                    ButtonBack.Enabled = false;
					ButtonForward.Enabled = false;
					ButtonBack.Visible = false;
					ButtonForward.Visible = false;
					ForwardVisible = false;
				}
				else
				{
					if (!_ShowSettings)
					{
						LabelInfo.Visible = _ShowInfo;
                        ButtonSettings.Visible = false;
					}
					else
					{
						LabelInfo.Visible = true;
						ButtonSettings.Visible = true;
					}
					LabelInfo.Values.Text = _InfoText;
					ButtonBack.Enabled = true;
					ButtonForward.Enabled = true;
					ButtonForward.Visible = true;
					
					// On the first page, back stays disabled unless it already reads Cancel;
					// forward is hidden when no checked page follows.
					if (_ControlledNavigator.SelectedIndex == 0)
					{
						if (ButtonBack.Text != cCancelText) ButtonBack.Enabled = false;
						if (NextAvailableTabPageIndex(true) == -1)
						{
							ButtonForward.Visible = false;
							ForwardVisible = false;
						}
					}
					else
						if ((_ControlledNavigator.SelectedIndex == _ControlledNavigator.Pages.Count - 1) || (NextAvailableTabPageIndex(true) == -1))
						
			{
                            // Last page, or no checked page ahead: Wizard mode turns the pair into
                            // Cancel/OK, while InputMask hides forward.
                            if (_WizardMode == Mode.Wizard)
                            {
                            ButtonForward.Visible = true;
                            ButtonBack.Text = cCancelText;
							ButtonForward.Text = cOKText;
						}
						else
						{
							ButtonForward.Visible = false;
						}
						ForwardVisible = false;
					}
				}

				// InputMask never shows a back button and uses the Custom1 button style.
				if (_WizardMode == Mode.InputMask)
				{
					ButtonBack.Visible = false;
					ButtonSettings.ButtonStyle = ButtonStyle.Custom1;
					ButtonBack.ButtonStyle = ButtonStyle.Custom1;
					ButtonForward.ButtonStyle = ButtonStyle.Custom1;
				}
				else
				{
					ButtonBack.Visible = true;
				}

				// The control is a tab stop only while forward navigation is still possible.
				this.TabStop = ForwardVisible;
			}
		}

		/// <summary>
		/// Items are added in page order with Tag set to the page index. A separator and a Close
		/// entry follow, so page items always come first.
		/// </summary>
		private void CreateContextMenuPagesItems()
		{
			if (_ControlledNavigator != null)
			{
				ContextMenuePagesItems.Items.Clear();
				for (int i = 0; i < _ControlledNavigator.Pages.Count; i++)
				{ 
					var item = new KryptonContextMenuItem();
					// AutoClose false keeps the menu open while several pages are toggled; only
					// the Close entry closes it.
					item.AutoClose = false;
					item.Checked = true;
					item.CheckOnClick = true;
					item.CheckState = CheckState.Checked;
					item.ImageTransparentColor = Color.Empty;
					item.Text = _ControlledNavigator.Pages[i].Text;
					item.Tag = i;
					item.CheckedChanged += OnCheckChanged;
					ContextMenuePagesItems.Items.Add(item);
				}

				var itemSeparator = new KryptonContextMenuSeparator();
				ContextMenuePagesItems.Items.Add(itemSeparator);

				var itemClose = new KryptonContextMenuItem("Schließen");
				itemClose.Checked = false;
				itemClose.CheckOnClick = false;
				itemClose.AutoClose = true;
				ContextMenuePagesItems.Items.Add(itemClose);
			}
		}
		#endregion
		#region Event-Handling
		private void OnPageSelected(object sender, KryptonPageEventArgs e)
		{
			if (_ControlledNavigator != null)
			{
				UpdateGUI();
			}
		}

		/// <summary>
		/// Toggling a page refreshes its cross icon and re-evaluates whether forward/back are still
		/// reachable.
		/// </summary>
		private void OnCheckChanged(object sender, EventArgs e)
		{
			ShowHideSkipPics();
			UpdateGUI();
		}

		private void AttachEvents()
		{
			if (_ControlledNavigator != null)
			{
				_ControlledNavigator.Selected += OnPageSelected;
			}
		}

		private void ShowHideSkipPics()
		{
			int TabPage = 0;
			// The Count - 1 bound leaves out the trailing Close entry. The separator fails the
			// type test, so TabPage advances only on page items.
			for (int i = 0; i < ContextMenuePagesItems.Items.Count - 1; i++)
			{
				if (ContextMenuePagesItems.Items[i] is KryptonContextMenuItem)
				{
					if (((KryptonContextMenuItem)ContextMenuePagesItems.Items[i]).Checked)
					{ 
					_ControlledNavigator.Pages[TabPage].ImageSmall = null;
					}
					else
					{ 
					_ControlledNavigator.Pages[TabPage].ImageSmall = ImageList.Images["CrossDoc_16.png"];
					}
					TabPage++;
				}
			}
		}

        /// <summary>
        /// Both buttons share this handler and are told apart by control name; a Cancel/OK text
        /// raises the event instead of navigating.
        /// </summary>
        private void ButtonClick(object sender, EventArgs e)
		{ 
		int TargetIndex = 0;
		if ((((OKButton)sender).Name) == "ButtonBack")
			{
			if (ButtonBack.Text == cCancelText)
			{
				OnCancelClick();
				return;
			}
			// Example: four pages on index 3 with page 2 unchecked gives target 1, and
			// SelectPreviousPage is called from page 2.
			TargetIndex = NextAvailableTabPageIndex(false);
			if (TargetIndex == _ControlledNavigator.Pages.Count - 1)
				TargetIndex = -1;
			if (TargetIndex != -1)
			{
            _ControlledNavigator.SelectPreviousPage(_ControlledNavigator.Pages[TargetIndex + 1], false);
			_ControlledNavigator.SelectedIndex = TargetIndex;
			_ControlledNavigator.SelectNextControl(_ControlledNavigator.SelectedPage, true, true, true, false);
			}
			}
		else
			{
			if (ButtonForward.Text == cOKText)
			{
					OnOKClick();
					return;
			}
            // Example: on index 0 with page 1 unchecked, the target is 2, and SelectNextPage
            // starts from page 1.
            TargetIndex = NextAvailableTabPageIndex(true);
			if (TargetIndex == 0)
				TargetIndex = _ControlledNavigator.Pages.Count;
			if (TargetIndex != -1)
			{
			// A hidden target page is made visible with selection suspended, so the navigator does
			// not select it before the explicit move below.
			if (!_ControlledNavigator.Pages[TargetIndex].Visible)
			{
				_ControlledNavigator.SuspendSelect();
				_ControlledNavigator.Pages[TargetIndex].Visible = true;
				_ControlledNavigator.ResumeSelect(_ControlledNavigator.Pages[TargetIndex].Name);
			}
			_ControlledNavigator.SelectNextPage(_ControlledNavigator.Pages[TargetIndex - 1], false);
			_ControlledNavigator.SelectedIndex = TargetIndex;
			_ControlledNavigator.SelectNextControl(_ControlledNavigator.SelectedPage, true, true, true, false);
			}
			}
		}


		/// <summary>
		/// Walks from the selected index one page at a time in the given direction and returns the
		/// first page whose menu item is checked, or -1 if none.
		/// </summary>
		private int NextAvailableTabPageIndex(Boolean Forward)
		{
			int Start = _ControlledNavigator.SelectedIndex;
			int Current = Start;
			if (!Forward)
			{
				while (Current > 0)
				{
					{
						Current = Current - 1;
						if (((KryptonContextMenuItem)ContextMenuePagesItems.Items[Current]).Checked == true) return Current;
					}
				}
			}
			else
			{
				while (Current < _ControlledNavigator.Pages.Count - 1)
				{
					{
						Current = Current + 1;
						if (((KryptonContextMenuItem)ContextMenuePagesItems.Items[Current]).Checked == true) return Current;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Always 0; the first page counts as available whether or not it is checked.
		/// </summary>
		private int FirstAvailableTabPageIndex()
		{
			return 0;
		}

		/// <summary>
		/// Opens the page menu below the button's right edge, using the button's client rectangle
		/// mapped to screen coordinates.
		/// </summary>
		private void ButtonSettings_Click(object sender, EventArgs e)
		{
			ContextMenuePages.Show(((OKButton)sender).RectangleToScreen(((OKButton)sender).ClientRectangle), KryptonContextMenuPositionH.Right, KryptonContextMenuPositionV.Bottom);
			ShowHideSkipPics();

		}
		#endregion

		[Category("KIT.Event")]
		[EditorBrowsable()]
		[Browsable(true)]
		public event EventHandler OKClick;
		/// <summary>
		/// Raised only when forward reads OK, which UpdateGUI sets in Wizard mode on the last
		/// reachable page.
		/// </summary>
		private void OnOKClick()
		{
            OKClick?.Invoke(this, EventArgs.Empty);
        }

		[Category("KIT.Event")]
		[Browsable(true)]
		[EditorBrowsable()]		 
		public event EventHandler CancelClick;
		/// <summary>
		/// Raised only when back reads Cancel.
		/// </summary>
		private void OnCancelClick()
		{
            CancelClick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Setters in this group call UpdateGUI only on an actual change; before Init that call has
        /// no effect.
        /// </summary>
        [Category("KIT.Behavior")]
        [Description("Text that is displayed in the Info-Label.")]
		public string InfoText 
		{
			get { return _InfoText; }
			set
			{
				if (_InfoText != value)
				{
				_InfoText = value;
			    UpdateGUI();
				}
			}
		}

       [Category("KIT.Behavior")]
       [Description("Determine, if you want to show the Info Label outside Settings Context.")]
        public bool ShowInfo
        {
			get { return _ShowInfo; }
			set
			{
				if (_ShowInfo != value)
				{ 
				_ShowInfo = value;
				UpdateGUI();
				}
			}
		}
		
        [Category("KIT.Behavior")]
        [Description("Determine, if you want to show the Skip-Settings ore not.")]
        public bool ShowSettings
        {
			get { return _ShowSettings; }
			set
			{
				if (_ShowSettings != value)
				{ 
				_ShowSettings = value;
				UpdateGUI();
				}
			}
		}

        /// <summary>
        /// Stored for the custom tab-order interface; this class does not read these values itself.
        /// </summary>
        [Category("KIT.Behavior")]
		[Description("Next Control or ControlContainer in TAB-Order")]
        [DefaultValue(null)]
		public Control NextTabControl { get => _NextTabControl; set => _NextTabControl = value; }
        private Control _NextTabControl;

        [Category("KIT.Behavior")]
        [Description("Previous Control or ControlContainer in TAB-Order")]
        [DefaultValue(null)]
        public Control PreviousTabControl { get => _PreviousTabControl; set => _PreviousTabControl = value; }
        private Control _PreviousTabControl;

        [Category("KIT.Appearance")]
        [Description("Sets the height of the Control.")]
		public int ControllerHeight
		{
			get { return _ControllerHeight; }
			// Also re-runs the layout, because label height and control height both derive from
			// this value.
			set { if (_ControllerHeight != value)
				{
					_ControllerHeight = value;
					UpdateGUI();
					AdjustLayout();
				}
			}
		}

		/// <summary>
		/// Lets callers advance as if forward were clicked; it returns false when forward is hidden
		/// or disabled, and may raise OKClick.
		/// </summary>
		public bool Next()
		{ 
			if ((ButtonForward.Enabled == true) && (ButtonForward.Visible == true) ) 
				{ ButtonClick(ButtonForward, EventArgs.Empty);
				return true; }
			else return false;
		}

		#region Designer
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The CrossDoc_16.png key in this image list serves both as the settings button image and
		/// as the skipped-page marker.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new IxvoTia.Wo5.GUITools.Properties.PlaceholderComponentResourceManager(typeof(OKWizardController));
			this.ImageList = new System.Windows.Forms.ImageList(this.components);
			this.OkPanelContainer = new OKPanel();
			this.OkBorderEdgeTop = new OKBorderEdge();
			this.LabelInfo = new OKLabel();
			this.ButtonSettings = new OKButton();
			this.ButtonForward = new OKButton();
			this.ButtonBack = new OKButton();
			this.ContextMenuePages = new OKContextMenu();
			this.ContextMenuePagesHeading = new KryptonContextMenuHeading();
			this.ContextMenuePagesItems = new KryptonContextMenuItems();
			((System.ComponentModel.ISupportInitialize)(this.OkPanelContainer)).BeginInit();
			this.OkPanelContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// ImageList
			// 
			this.ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList.ImageStream")));
			this.ImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.ImageList.Images.SetKeyName(0, "Annotate_16.png");
			this.ImageList.Images.SetKeyName(1, "RightDocBlue_16.png");
			this.ImageList.Images.SetKeyName(2, "CrossDoc_16.png");
			// 
			// OkPanelContainer
			// 
			this.OkPanelContainer.Controls.Add(this.OkBorderEdgeTop);
			this.OkPanelContainer.Controls.Add(this.LabelInfo);
			this.OkPanelContainer.Controls.Add(this.ButtonSettings);
			this.OkPanelContainer.Controls.Add(this.ButtonForward);
			this.OkPanelContainer.Controls.Add(this.ButtonBack);
			this.OkPanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.OkPanelContainer.Location = new System.Drawing.Point(0, 0);
			this.OkPanelContainer.Name = "OkPanelContainer";
			this.OkPanelContainer.PanelBackStyle = PaletteBackStyle.PanelAlternate;
			this.OkPanelContainer.Size = new System.Drawing.Size(906, 51);
			this.OkPanelContainer.StateCommon.Color1 = System.Drawing.Color.Gainsboro;
			this.OkPanelContainer.TabIndex = 0;
			// 
			// OkBorderEdgeTop
			// 
			this.OkBorderEdgeTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.OkBorderEdgeTop.Location = new System.Drawing.Point(0, 0);
			this.OkBorderEdgeTop.Name = "OkBorderEdgeTop";
			this.OkBorderEdgeTop.Size = new System.Drawing.Size(906, 1);
			this.OkBorderEdgeTop.StateCommon.Color1 = System.Drawing.Color.Silver;
			this.OkBorderEdgeTop.StateCommon.Color2 = System.Drawing.Color.Silver;
			this.OkBorderEdgeTop.TabIndex = 15;
			this.OkBorderEdgeTop.TabStop = false;
			this.OkBorderEdgeTop.Text = "okBorderEdge1";
			// 
			// LabelInfo
			// 
			this.LabelInfo.AutoSize = false;
			this.LabelInfo.Location = new System.Drawing.Point(14, 11);
			this.LabelInfo.Name = "LabelInfo";
			this.LabelInfo.Size = new System.Drawing.Size(670, 37);
			this.LabelInfo.StateCommon.ShortText.MultiLine = InheritBool.True;
			this.LabelInfo.StateCommon.ShortText.MultiLineH = PaletteRelativeAlign.Far;
			this.LabelInfo.StateCommon.ShortText.TextH = PaletteRelativeAlign.Near;
			this.LabelInfo.StateCommon.ShortText.TextV = PaletteRelativeAlign.Center;
			this.LabelInfo.TabIndex = 14;
			this.LabelInfo.TabStop = false;
			this.LabelInfo.Values.Text = StandardInfoText;
			// 
			// ButtonSettings
			// 
			this.ButtonSettings.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.ButtonSettings.Location = new System.Drawing.Point(499, 11);
			this.ButtonSettings.Name = "ButtonSettings";
			this.ButtonSettings.Size = new System.Drawing.Size(136, 27);
			this.ButtonSettings.TabIndex = 13;
			this.ButtonSettings.TabStop = false;
			this.ButtonSettings.Values.Text = "Ein- / Ausschließen";
			this.ButtonSettings.Click += new System.EventHandler(this.ButtonSettings_Click);
			// 
			// ButtonForward
			// 
			this.ButtonForward.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.ButtonForward.Location = new System.Drawing.Point(799, 9);
			this.ButtonForward.Name = "ButtonForward";
			this.ButtonForward.Size = new System.Drawing.Size(100, 27);
			this.ButtonForward.TabIndex = 11;
			this.ButtonForward.Values.Text = "weiter >>";
			this.ButtonForward.Click += new System.EventHandler(this.ButtonClick);
			// 
			// ButtonBack
			// 
			this.ButtonBack.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.ButtonBack.Location = new System.Drawing.Point(690, 9);
			this.ButtonBack.Name = "ButtonBack";
			this.ButtonBack.Size = new System.Drawing.Size(100, 27);
			this.ButtonBack.TabIndex = 12;
			this.ButtonBack.TabStop = false;
			this.ButtonBack.Values.Text = "<< zurück";
			this.ButtonBack.Click += new System.EventHandler(this.ButtonClick);
			// 
			// ContextMenuePages
			// 
			this.ContextMenuePages.Items.AddRange(new KryptonContextMenuItemBase[] {
			this.ContextMenuePagesHeading,
			this.ContextMenuePagesItems});
			this.ContextMenuePages.Tag = null;
			// 
			// ContextMenuePagesHeading
			// 
			this.ContextMenuePagesHeading.ExtraText = "";
			this.ContextMenuePagesHeading.Text = "Registerseiten aus der\r\nBearbeitungsreihenfolge\r\nEin- / Ausschließen.";
			// 
			// OKWizardController
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.Controls.Add(this.OkPanelContainer);
			this.Name = "OKWizardController";
			this.Size = new System.Drawing.Size(906, 51);
			((System.ComponentModel.ISupportInitialize)(this.OkPanelContainer)).EndInit();
			this.OkPanelContainer.ResumeLayout(false);
			this.OkPanelContainer.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
