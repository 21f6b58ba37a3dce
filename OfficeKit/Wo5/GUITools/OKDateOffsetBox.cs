/*
 * A date box whose context menu gets an extra group for choosing a start point, such as today or
 * the start of this week, month, quarter, half year or year. The chosen start point lives in
 * CurrentOffset and is marked as the one checked menu item. DateOffset_Value turns the typed date
 * into a DateOffset relative to that start point, and the setter shows the resulting date and
 * restores the start point.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using IxvoTia.OfficeKit.Helpers;

namespace IxvoTia.Wo5.GUITools
{
    public class OKDateOffsetBox : OKDateBox
    {
        /// <summary>
        /// Casting these values to OfficeKit.DateOffset.OffsetStartPoint relies on their numbers
        /// matching that enum's members. Enum.GetValues sorts by number, so the menu lists Year (9)
        /// before HalfYear (10).
        /// </summary>
        private enum DateOffsets
        {
            [Description("heute")]
            Day = 5,
            [Description("Anfang dieser Woche")]
            Week = 6,
            [Description("Anfang dieses Monats")]
            Month = 7,
            [Description("Anfang dieses Quartals")]
            QuarterYear = 8,
            [Description("Anfang dieses Halbjahres")]
            HalfYear = 10,
            [Description("Anfang dieses Jahres")]
            Year = 9,
        }
        /// <summary>
        /// Starts as 0, which is no member of the enum, so no menu item is checked until one is
        /// clicked or a value is set.
        /// </summary>
        private DateOffsets CurrentOffset;
        private OfficeKit.Krypton.Toolkit.KryptonContextMenuItem[] items = null;
        private OfficeKit.Krypton.Toolkit.KryptonContextMenuItems MenuGroup = null;

        public OKDateOffsetBox()
            : base()
        {
        }

        /// <summary>
        /// Builds the offset menu group once and keeps reusing the same items.
        /// </summary>
        protected override void AddContextMenuDate()
        {
            base.AddContextMenuDate();
            if (items == null)
            {
                MenuGroup = new OfficeKit.Krypton.Toolkit.KryptonContextMenuItems();
                MenuGroup.Items.Add(new OfficeKit.Krypton.Toolkit.KryptonContextMenuHeading("relativen Datums-Offset berechnen von"));
                List<OfficeKit.Krypton.Toolkit.KryptonContextMenuItem> Results = new List<OfficeKit.Krypton.Toolkit.KryptonContextMenuItem>();
                foreach (DateOffsets off in Enum.GetValues(typeof(DateOffsets)))
                {
                    OfficeKit.Krypton.Toolkit.KryptonContextMenuItem item = new OfficeKit.Krypton.Toolkit.KryptonContextMenuItem();
                    item.Tag = off;
                    AdjustText(item);
                    item.Click += new EventHandler(item_Click);
                    MenuGroup.Items.Add(item);
                    Results.Add(item);
                    // Lets the menu stay open after the click, so the checked mark can be seen
                    // changing.
                    item.AutoClose = false;
                }
                items = Results.ToArray();
            }
            // The date box builds its menu anew on a new day; the new menu gets the group too.
            if (!ContextMenuDate.Items.Contains(MenuGroup))
                ContextMenuDate.Items.Add(MenuGroup);
        }

        void item_Click(object sender, EventArgs e)
        {
            OfficeKit.Krypton.Toolkit.KryptonContextMenuItem item = sender as OfficeKit.Krypton.Toolkit.KryptonContextMenuItem;
            CurrentOffset = (DateOffsets)item.Tag;
            AdjustCheckedState();
        }

        /// <summary>
        /// Checks exactly the item whose Tag equals CurrentOffset and unchecks the rest, changing
        /// Checked only where it differs. items must already exist.
        /// </summary>
        private void AdjustCheckedState()
        {
            foreach (OfficeKit.Krypton.Toolkit.KryptonContextMenuItem item in items)
            {
                if (item.Checked && !item.Tag.Equals(CurrentOffset))
                {
                    item.Checked = false;
                }
                else if (!item.Checked && item.Tag.Equals(CurrentOffset))
                {
                    item.Checked = true;
                }
            }
        }

        private void AdjustText(OfficeKit.Krypton.Toolkit.KryptonContextMenuItem item)
        {
            item.Text = EnumProperties<DateOffsets>.GetDescription((DateOffsets)item.Tag);
        }

        public object Value
        {
            get
            {
                return DateOffset_Value;
            }
            set
            {
                // A value that is not a DateOffset becomes null, which the DateOffset_Value setter
                // treats as a zero offset.
                DateOffset_Value = value as OfficeKit.DateOffset;
            }
        }

        public OfficeKit.DateOffset DateOffset_Value
        {
            get
            {
                // Makes sure the menu items exist before they might be used.
                AddContextMenuDate();
                OfficeKit.DateOffset.OffsetStartPoint Start = (OfficeKit.DateOffset.OffsetStartPoint)CurrentOffset;
                DateTime start = new OfficeKit.DateOffset(TimeSpan.Zero, Start).GetResultDateTime();
                TimeSpan diffValue;
                // For example a typed date three days after the start point gives a three-day
                // offset, and text that does not parse gives a zero offset.
                try { diffValue = DateTime.Parse(Text).Subtract(start); }
                catch { diffValue = TimeSpan.Zero; }
                return new OfficeKit.DateOffset(diffValue, Start);
            }
            set
            {
                // A null value is replaced by a zero offset, whose default start point is then
                // used.
                if (value == null) value = new OfficeKit.DateOffset(TimeSpan.Zero);
                CurrentOffset = (DateOffsets)value.StartPoint;
                AdjustCheckedState();
                base.Text = value.GetResultDateTime().ToShortDateString();
            }
        }
    }
}
