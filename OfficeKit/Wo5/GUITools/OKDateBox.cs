/*
 * A text box for dates: a button beside the text opens a menu of quick dates (tomorrow, today, the
 * earlier days of the current week, each day of last week) and of steps by a day, month or year,
 * and letter keys pressed in the field run the same steps. Every one of these actions writes a
 * short date string into Text. The Date property parses Text back under the current culture and
 * caches the result in LastDate. Shorthand input such as a bare day or day.month is filled out
 * against DateReference when a step runs or when the field is validated. Validation refuses text
 * that still does not parse and keeps the focus in the field.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Business;
using System.ComponentModel;

namespace IxvoTia.Wo5.GUITools {
    /// <summary>
    /// Keeps the date only as text; Date, the steps and validation all convert to and from Text.
    /// </summary>
    public class OKDateBox : OKTextbox, INotifyPropertyChanged
    {
        /// <summary>
        /// Any DateTime passed to the Date setter that is earlier than this value clears the field
        /// instead of being shown.
        /// </summary>
        public static DateTime NullBorder = new DateTime(1899, 12, 31);
        /// <summary>
        /// A DateTime equal to this value makes the Date setter show today's date. It holds the
        /// same moment as NullBorder, so it is not cleared: the setter's check is strictly less
        /// than.
        /// </summary>
        public static DateTime TodayValue = new DateTime(1899, 12, 31);
        ButtonSpecAny ButtonDate;
        protected IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenu ContextMenuDate;
        private System.ComponentModel.IContainer components;
        private ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();
        /// <summary>
        /// Holds the value the Date getter last produced: a boxed DateTime, or null when Text is
        /// empty or does not parse. OnValidating reads it right after calling that getter.
        /// </summary>
        object LastDate;
        /// <summary>
        /// The day on which ContextMenuDate was built; AddContextMenuDate compares it with today to
        /// decide whether to rebuild.
        /// </summary>
        DateTime ContextMenuDateDay;

        public OKDateBox()
        {
            InitializeComponent();
            AddButtonDate();
        }

        /// <summary>
        /// Opens the quick-date menu below the field, aligned to its left edge. It does nothing in
        /// the designer or when the field is read-only.
        /// </summary>
        protected void ButtonDate_Click(object sender, EventArgs e) {
            if (!DesignMode) {
                if (this.ReadOnly) {
                    return;
                }
                // Must run before Show: on the first click ContextMenuDate is still null, and
                // after midnight the labels would be stale.
                AddContextMenuDate();
                ContextMenuDate.Show(this.RectangleToScreen(this.ClientRectangle), IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuPositionH.Left, IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuPositionV.Below);
            }
        }

        protected virtual void AddContextMenuDate()
        {
            // The menu is built once per day and then reused. It is rebuilt when the day changes,
            // so its labels match the dates that clicks compute from the current day via the tag.
            if(ContextMenuDate == null || ContextMenuDateDay != DateTime.Today)
            {
            OKContextMenu ctxMenuDatum = new OKContextMenu();
            KryptonContextMenuItems cmD1 = new KryptonContextMenuItems();
            ctxMenuDatum.PaletteMode = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteMode.Inherit;
            ctxMenuDatum.Tag = null;

            IxvoTia.OfficeKit.DateOffset DateOf = new DateOffset();
            DateOf.Amount = new TimeSpanExtra(TimeSpan.FromDays(-1));
            DateOf.StartPoint = DateOffset.OffsetStartPoint.WeekStart;
            // MaxDay is the whole number of days from the date the offset yields to today. It
            // controls how many past days of this week get items and where the day counts for last
            // week start.
            TimeSpan t1 = DateTime.Today - DateOf.GetResultDateTime();
            int MaxDay = t1.Days;

            IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem kcmiM;
            IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem kcmiH;

            string DF = "dd.MM";
            cmD1.Items.Add(CMCHelper.CreateMenuHeading("Aktuelle Woche"));
            
            // Tomorrow and today get their own handlers; every other day item shares
            // ZurueckliegenderTag_Click and is told apart only by its day count.
            kcmiM = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem(DateTime.Today.AddDays(1).ToString(DF) + ": Morgen");
            kcmiM.Click += new EventHandler(Morgen_Click);
            cmD1.Items.Add(kcmiM);
            
            cmD1.Items.Add(CMCHelper.CreateSeparator(true));

            kcmiH = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem(DateTime.Today.ToString(DF) + ": &Heute");
            kcmiH.ShortcutKeys = Keys.H;
            kcmiH.Click += new EventHandler(Heute_Click);
            cmD1.Items.Add(kcmiH);

            // Adds MaxDay-1 items with day counts 1 to MaxDay-1, i.e. yesterday backwards. For
            // example, with MaxDay = 3 this adds counts 1 and 2, and the Sunday of last week below
            // gets count 3.
            for (int i =0; i<MaxDay-1; i++)
                cmD1.Items.Add(CMCHelper.CreateItem(DateTime.Today.AddDays(-(i + 1)).ToString(DF) + ": " + DateTime.Today.AddDays(-(i + 1)).ToString("dddd"), i + 1, ZurueckliegenderTag_Click));

            cmD1.Items.Add(CMCHelper.CreateSeparator(false));
            DateOf.Amount = new TimeSpanExtra(TimeSpan.FromDays(-7));
            DateOf.StartPoint = DateOffset.OffsetStartPoint.WeekStart;
            DateTime LastWeek = DateOf.GetResultDateTime();
            cmD1.Items.Add(CMCHelper.CreateMenuHeading("Letzte Woche"));
            // Last week's days go from Sunday back to Monday with counts MaxDay to MaxDay+6. Each
            // click subtracts that count from today, while the label comes from LastWeek plus an
            // offset, so both must describe the same day.
            cmD1.Items.Add(CMCHelper.CreateItem(LastWeek.AddDays(6).ToString(DF) + ": Sonntag", MaxDay, ZurueckliegenderTag_Click));
            cmD1.Items.Add(CMCHelper.CreateItem(LastWeek.AddDays(5).ToString(DF) + ": Samstag", MaxDay + 1, ZurueckliegenderTag_Click));
            cmD1.Items.Add(CMCHelper.CreateItem(LastWeek.AddDays(4).ToString(DF) + ": Freitag", MaxDay + 2, ZurueckliegenderTag_Click));
            cmD1.Items.Add(CMCHelper.CreateItem(LastWeek.AddDays(3).ToString(DF) + ": Donnerstag", MaxDay + 3, ZurueckliegenderTag_Click));
            cmD1.Items.Add(CMCHelper.CreateItem(LastWeek.AddDays(2).ToString(DF) + ": Mittwoch", MaxDay + 4, ZurueckliegenderTag_Click));
            cmD1.Items.Add(CMCHelper.CreateItem(LastWeek.AddDays(1).ToString(DF) + ": Dienstag", MaxDay + 5, ZurueckliegenderTag_Click));
            cmD1.Items.Add(CMCHelper.CreateItem(LastWeek.ToString(DF) + ": Montag", MaxDay + 6, ZurueckliegenderTag_Click));

            cmD1.Items.Add(CMCHelper.CreateSeparator(false));
            cmD1.Items.Add(CMCHelper.CreateMenuHeading("Datum ändern"));
            // The shortcut keys shown on these items match the letters OnKeyDown handles directly
            // while the field has the focus: T, M and J step forward, and with Shift they step
            // back.
            IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem kcmiTagPlus = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem("Tag+1");
            kcmiTagPlus.ShortcutKeys = Keys.T;
            kcmiTagPlus.Click += new EventHandler(TagPlus_Click);
            cmD1.Items.Add(kcmiTagPlus);
            IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem kcmiTagMinus = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem("Tag-1");
            kcmiTagMinus.ShortcutKeys = Keys.T | Keys.Shift;
            kcmiTagMinus.Click += new EventHandler(TagMinus_Click);
            cmD1.Items.Add(kcmiTagMinus);

            cmD1.Items.Add(CMCHelper.CreateSeparator());
            IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem kcmiMonatPlus = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem("Monat+1");
            kcmiMonatPlus.ShortcutKeys = Keys.M;
            kcmiMonatPlus.Click += new EventHandler(MonatPlus_Click);
            cmD1.Items.Add(kcmiMonatPlus);
            IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem kcmiMonatMinus = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem("Monat-1");
            kcmiMonatMinus.ShortcutKeys = Keys.M | Keys.Shift;
            kcmiMonatMinus.Click += new EventHandler(MonatMinus_Click);
            cmD1.Items.Add(kcmiMonatMinus);

            cmD1.Items.Add(CMCHelper.CreateSeparator());
            IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem kcmiJahrPlus = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem("Jahr+1");
            kcmiJahrPlus.ShortcutKeys = Keys.J;
            kcmiJahrPlus.Click += new EventHandler(JahrPlus_Click);
            cmD1.Items.Add(kcmiJahrPlus);
            IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem kcmiJahrMinus = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem("Jahr-1");
            kcmiJahrMinus.ShortcutKeys = Keys.J | Keys.Shift;
            kcmiJahrMinus.Click += new EventHandler(JahrMinus_Click);
            cmD1.Items.Add(kcmiJahrMinus);

            ctxMenuDatum.Items.Add(cmD1);

            // Saved only when fully built, together with the day it belongs to, so the next click
            // reuses it until the date changes.
            ContextMenuDate = ctxMenuDatum;
            ContextMenuDateDay = DateTime.Today;
            }
        }

        /// <summary>
        /// Adds the calendar-like button to the text box's ButtonSpecs, using three embedded
        /// images. The pressed state reuses the normal image, tracking shows the hover image, and
        /// disabled shows the grey image.
        /// </summary>
        void AddButtonDate()
        {
            ButtonDate = new ButtonSpecAny();
            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream imageNStream = assembly.GetManifestResourceStream("IxvoTia.Wo5.GUITools.Resources.DateButtonN.png");
            Bitmap bitmapNormal = new Bitmap(imageNStream);
            Stream imageHStream = assembly.GetManifestResourceStream("IxvoTia.Wo5.GUITools.Resources.DateButtonH.png");
            Bitmap bitmapH = new Bitmap(imageHStream);
            Stream imageDStream = assembly.GetManifestResourceStream("IxvoTia.Wo5.GUITools.Resources.DateButtonD.png");
            Bitmap bitmapD = new Bitmap(imageDStream);
            ButtonDate.Type = PaletteButtonSpecStyle.Generic;
            ButtonDate.ImageStates.ImageNormal = bitmapNormal;
            ButtonDate.ImageStates.ImagePressed = bitmapNormal;
            ButtonDate.ImageStates.ImageTracking = bitmapH;
            ButtonDate.ImageStates.ImageDisabled = bitmapD;
            ButtonDate.Style = PaletteButtonStyle.InputControl;
            this.ButtonSpecs.Add(ButtonDate);
            // Attached after the spec is added; every click goes through ButtonDate_Click, so
            // read-only and design mode checks apply.
            ButtonDate.Click +=new EventHandler(ButtonDate_Click);
        }

        void AddCalendar()
        {
        }

        /// <summary>
        /// Accepts anything whose ToString parses under the current culture, except
        /// DateTime.MinValue and DateTime.MaxValue, which count as no date. Parse exceptions are
        /// caught and reported as false.
        /// </summary>
        private static bool IsDate(object obj)
        {
            string strDate = obj.ToString();
            try
            {
                DateTime dt = DateTime.Parse(strDate);
                if (dt != DateTime.MinValue && dt != DateTime.MaxValue)
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        

        #region ButtonEvents

        
        /// <summary>
        /// Writes the date that lies the item's Tag in days before today. For example, Tag 2 gives
        /// the day before yesterday.
        /// </summary>
        protected void ZurueckliegenderTag_Click(object sender, EventArgs e)
        {
            int TagD = 0;
            if (sender is KryptonContextMenuItem)
            {
                TagD = (int)((KryptonContextMenuItem)sender).Tag;
                // Taking .Date of Now minus the count gives the same day as Today minus the count;
                // the short date string drops the time.
                this.Text = DateTime.Now.AddDays(-TagD).Date.ToShortDateString(); 
            }

        }

        protected void Heute_Click(object sender, EventArgs e)
        {
            this.Text = DateTime.Today.ToShortDateString();
        }

        protected void Morgen_Click(object sender, EventArgs e)
        {
            this.Text = DateTime.Now.AddDays(1).Date.ToShortDateString();
        }

        /// <summary>
        /// Used by the K key; it opens the same quick-date menu as the button.
        /// </summary>
        protected void Kalender_Click(object sender, EventArgs e)
        {
            ButtonDate_Click(null, EventArgs.Empty);
        }

        /// <summary>
        /// On an empty field this starts from today, so the result is tomorrow. Otherwise shorthand
        /// is expanded first, e.g. "5.3" becomes day 5 of month 3 in DateReference's year, and then
        /// becomes day 6. Text that still does not parse is left unchanged.
        /// </summary>
        protected void TagPlus_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = DateTime.Now.AddDays(1).Date.ToShortDateString();
                return;
            }
            string strD = ExpandShortCutDateString(this.Text);

            if (IsDate(strD))
            {
                this.Text = DateTime.Parse(strD).AddDays(1).Date.ToShortDateString(); 
            }
        }

        protected void TagMinus_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = DateTime.Now.AddDays(-1).Date.ToShortDateString();
                return;
            }
            string strD = ExpandShortCutDateString(this.Text);

            if (IsDate(strD))
            {
                this.Text = DateTime.Parse(strD).AddDays(-1).Date.ToShortDateString(); 
            }
        }

        /// <summary>
        /// Same pattern as the day step, using DateTime.AddMonths. That call clamps to the month's
        /// last day, so day 31 of month 1 becomes the last day of month 2.
        /// </summary>
        protected void MonatPlus_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = DateTime.Now.AddMonths(1).Date.ToShortDateString();
                return;
            }string strD = ExpandShortCutDateString(this.Text);
            
            if (IsDate(strD))
            {
                this.Text = DateTime.Parse(strD).AddMonths(1).Date.ToShortDateString(); 
            }
        }

        protected void MonatMinus_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = DateTime.Now.AddMonths(-1).Date.ToShortDateString();
                return;
            }
            string strD = ExpandShortCutDateString(this.Text);

            if (IsDate(strD))
            {
                this.Text = DateTime.Parse(strD).AddMonths(-1).Date.ToShortDateString(); 
            }
        }

        /// <summary>
        /// Year step; AddYears likewise turns day 29 of month 2 into day 28 when the target year is
        /// not a leap year.
        /// </summary>
        protected void JahrPlus_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = DateTime.Now.AddYears(1).Date.ToShortDateString();
                return;
            }
            string strD = ExpandShortCutDateString(this.Text);

            if (IsDate(strD))
            {
                this.Text = DateTime.Parse(strD).AddYears(1).Date.ToShortDateString(); 
            }
        }

        protected void JahrMinus_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = DateTime.Now.AddYears(-1).Date.ToShortDateString();
                return;
            }
            string strD = ExpandShortCutDateString(this.Text);

            if (IsDate(strD))
            {
                this.Text = DateTime.Parse(strD).AddYears(-1).Date.ToShortDateString(); 
            }
        }

        #endregion ButtonEvents

        #region Event:TextBoxEvents

        /// <summary>
        /// Lets through only control characters (backspace, Enter and the like), digits and
        /// punctuation such as the dot separator. Letters and spaces never reach the text, which
        /// leaves letters free to act as shortcuts in OnKeyDown. In read-only mode every character
        /// is swallowed.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (ReadOnly)
            {
                e.Handled = true;
            }
            else
            {
                if (!char.IsControl(e.KeyChar) &&
                        !char.IsNumber(e.KeyChar) && !char.IsPunctuation(e.KeyChar))
                    e.Handled = true;
            }
            base.OnKeyPress(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (ReadOnly)
            {
                e.Handled = true;
            }
            else
            {
                // Ctrl+Enter opens the quick-date menu. The letter checks below ignore Ctrl, so
                // Ctrl+H still acts like H.
                if (e.Control && e.KeyCode == Keys.Return)
                {
                    ButtonDate_Click(ButtonDate, null);
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.H)
                {
                    Heute_Click(this, null);
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.K)
                {
                    Kalender_Click(this, null);
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.T)
                {
                    // Shift selects the backward step; the key itself is already known to be T
                    // here.
                    if (e.KeyCode == Keys.T && e.Shift)
                    {
                        TagMinus_Click(this, null);
                    }
                    else
                    {
                        TagPlus_Click(this, null);
                    }
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.M)
                {
                    if (e.KeyCode == Keys.M && e.Shift)
                    {
                        MonatMinus_Click(this, null);
                    }
                    else
                    {
                        MonatPlus_Click(this, null);
                    }
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.J)
                {
                    if (e.KeyCode == Keys.J && e.Shift)
                    {
                        JahrMinus_Click(this, null);
                    }
                    else
                    {
                        JahrPlus_Click(this, null);
                    }
                    e.Handled = true;
                }
            }
            // Called for every key, including handled ones, so the base class still sees the
            // event.
            base.OnKeyDown(e);
        }

        #endregion Event:TextBoxEvents

        #region Properties

        /// <summary>
        /// Typed as object so that it can be null for an empty or unreadable field. The attribute
        /// marks DateTime as its underlying type.
        /// </summary>
        [LateBinderType(typeof(DateTime))]
        public object Date
        {
            // Each read also refreshes LastDate, so reading Date has a side effect that
            // OnTextChanged and OnValidating depend on.
            get
            {
                if (string.IsNullOrEmpty(this.Text))
                {
                    LastDate = null;
                    return null;
                }
                DateTime dt;
                if (DateTime.TryParse(this.Text, out dt))
                {
                    return LastDate = dt;
                }
                else
                {
                    LastDate = null;
                    return null;
                }
            }
            set
            {
                // Clears the field for null or for a DateTime earlier than NullBorder; the &&
                // binds tighter than ||, so the comparison only runs for a DateTime.
                if (value == null || value is DateTime && (DateTime)value < NullBorder)
                {
                    this.Text = string.Empty;
                }
                else if (value is DateTime)
                {
                    if ((DateTime)value == TodayValue)
                    {
                        this.Text = DateTime.Today.ToShortDateString();
                    }
                    else
                    {
                        this.Text = ((DateTime)value).ToShortDateString();
                    }
                }
                else
                {
                    // A value of any other type is converted to a string and parsed; if parsing
                    // fails the field is cleared instead of showing raw text.
                    var dtstr = value.ToString();
                    DateTime dt;
                    if (DateTime.TryParse(dtstr, out dt))
                    {
                        this.Text = dt.ToShortDateString();
                    }
                    else
                    {
                        this.Text = string.Empty;
                    }
                }
            }
        }

        public event EventHandler DateChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (Object.Equals(LastDate, this.Date is DateTime ? LastDate : LastDate))
            {
                return;
            }
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Date"));
            }
            if (DateChanged != null)
            {
                DateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Set from a refused check until the field has the focus again.</summary>
        private bool Refocusing;

        /// <summary>
        /// Runs only when base validation did not cancel and the field has text; an empty field
        /// always passes.
        /// </summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            if (!e.Cancel && !string.IsNullOrEmpty(this.Text))
            {
                // Text that is not a date, or that has fewer than two dots, is taken as shorthand.
                // For example, "15" has no dot and becomes day 15 of DateReference's month, and
                // "15.3" with one dot becomes day 15 of month 3.
                if (!IsDate(this.Text) || ((this.Text.Length - this.Text.Replace(".", string.Empty).Length) < 2))
                {
                    this.Text = ExpandShortCutDateString(this.Text);
                }
                // this.Date is read first, which updates LastDate; only then is LastDate checked,
                // so null there means the expanded text does not parse.
                if (Object.Equals(this.Date, DateTime.MinValue) || LastDate == null)
                {
                    // A failed check keeps focus in the field: the text is selected and validation
                    // is cancelled, so the user must correct the date or clear it.
                    // Mono asks again within the same click into a text box: that second check shows no box.
                    if (!Refocusing)
                        MessageBox.Show(this, "Bitte geben Sie ein gültiges Datum ein oder lassen Sie das Feld leer.", "Datum");
                    this.SelectAll();
                    e.Cancel = true;
                    // Mono: the box took the focus, and the refused move makes the field the active control again
                    // without focusing it; the field takes the focus once the move has ended.
                    Refocusing = true;
                    // BeginInvoke defers both steps until the current focus change has been
                    // handled, so Focus is not undone by it.
                    BeginInvoke((MethodInvoker)delegate { Refocusing = false; Focus(); });
                }
            }
        }

        /// <summary>
        /// DateTime.MinValue here means no reference was set; the getter then falls back to today.
        /// </summary>
        private DateTime _DateReference = DateTime.MinValue;
        /// <summary>
        /// The year and month used to fill out shorthand input. Unless set, it follows today and so
        /// moves with the clock.
        /// </summary>
        public DateTime DateReference
        {
            get
            {
                if (_DateReference == DateTime.MinValue)
                    return DateTime.Today;
                return _DateReference;
            }
            set
            {
                _DateReference = value;
            }
        }

        /// <summary>
        /// Follows the WinForms ShouldSerialize naming, so the designer writes DateReference only
        /// when it was set to a day other than today.
        /// </summary>
        private bool ShouldSerializeDateReference()
        {
            if (_DateReference == DateTime.MinValue)
                return false;
            return _DateReference != DateTime.Today;
        }

        /// <summary>
        /// Expands "d.m" or a bare "d" into a full short date string in DateReference's year (and,
        /// for a bare day, its month). It returns the input unchanged when the day or month is out
        /// of range or the parts are not numbers.
        /// </summary>
        private string ExpandShortCutDateString(string DateText)
        {
            if (DateText.Contains("."))
            {
                var tChars = DateText.Split('.');
                // Exactly two parts means day.month. Text such as "5.3.24" has three parts, so it
                // is returned unchanged and left to DateTime parsing.
                if (tChars.Length == 2)
                {
                    int iMonat = -1;
                    if (int.TryParse(tChars[1].Trim(), out iMonat) && iMonat < 13 && iMonat > 0)
                    {
                        int iTag = -1;
                        if (int.TryParse(tChars[0].Trim(), out iTag))
                        {
                            // Checks the day against the month's length in the reference year, so
                            // "29.2" expands only when that year is a leap year and is returned
                            // unchanged otherwise.
                            if (iTag <= DateTime.DaysInMonth(DateReference.Year, iMonat) && iTag > 0)
                            {
                                return new DateTime(DateReference.Year, iMonat, iTag).ToShortDateString();
                            }
                        }
                    }
                }
            }
            else
            {
                int iTag = -1;
                if (int.TryParse(DateText.Trim(), out iTag))
                {
                    // A bare "31" with a 30-day reference month fails this check and comes back
                    // unchanged, so validation then refuses it.
                    if (iTag <= DateTime.DaysInMonth(DateReference.Year, DateReference.Month) && iTag > 0)
                    {
                        return new DateTime(DateReference.Year, DateReference.Month, iTag).ToShortDateString();
                    }
                }
            }
            return DateText;

        }
        #endregion Properties

        #region INotifyPropertyChanged members

        
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged members

        #region Component Designer generated code
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes only the designer container; the base class disposes the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        #endregion
    }
}
