/*
 * Builds Krypton context-menu parts: separators, headings, checkable items and plain or picture
 * items. Most item overloads fill in defaults and pass down to the five-argument CreateItem. That
 * overload sets text, tag, image and shortcut text, turns checking off and attaches the click
 * handler only when one is given.
 */
using System;

using IxvoTia.OfficeKit.Krypton.Toolkit;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class ContextMenuCreationHelper
    {

        /// <summary>
        /// Defaults to a horizontal separator.
        /// </summary>
        public KryptonContextMenuSeparator CreateSeparator()
        {
            return CreateSeparator(true);
        }
        public KryptonContextMenuSeparator CreateSeparator(bool horizontal)
        {
            return new KryptonContextMenuSeparator() { Horizontal = horizontal };
        }

        /// <summary>
        /// CheckOnClick makes a click flip Checked and raise checkedChanged. AutoClose is off here,
        /// whereas CreatePictureItem turns it on. A null handler is simply not attached.
        /// </summary>
        public KryptonContextMenuItem CreateCheckItem(string text, object tag, bool isChecked, EventHandler checkedChanged)
        {

            KryptonContextMenuItem kcmi = new KryptonContextMenuItem();
            kcmi.Text = text;
            kcmi.Tag = tag;

            kcmi.Checked = isChecked;
            kcmi.AutoClose = false;
            kcmi.CheckOnClick = true;
            if (checkedChanged != null)
            {
                kcmi.CheckedChanged += checkedChanged;
            }

            return kcmi;
        }

        /// <summary>
        /// Goes through the (text, tag, click) overload, so the shortcut text is empty, then
        /// replaces the null image with Img.
        /// </summary>
        public KryptonContextMenuItem CreatePictureItem(string text, object tag, Image Img, EventHandler click)
        {
            KryptonContextMenuItem kcmi = CreateItem(text, tag, click);
            kcmi.AutoClose = true;
            kcmi.Image = Img;
            return kcmi;
        }
        /// <summary>
        /// Shorthand with empty extra text and no tag or image.
        /// </summary>
        public KryptonContextMenuHeading CreateMenuHeading(string text)
        {
            return CreateMenuHeading(text, string.Empty, null, null);
        }
        public KryptonContextMenuHeading CreateMenuHeading(string text, string extraText, object tag, Image image)
        {

            KryptonContextMenuHeading kcmh = new KryptonContextMenuHeading();
            kcmh.Text = text;
            kcmh.ExtraText = extraText;
            kcmh.Tag = tag;
            kcmh.Image = image;

            return kcmh;
        }
        public KryptonContextMenuItem CreateItem(string text)
        {
            return CreateItem(text, String.Empty);
        }

        /// <summary>
        /// Because the second argument is a string, the two nulls bind to the string-shortcut
        /// overload rather than the Image one, so no tag and no click handler are set.
        /// </summary>
        public KryptonContextMenuItem CreateItem(string text, string ShortcutKeyDisplayString)
        {
            return CreateItem(text, ShortcutKeyDisplayString, null, null);
            
        }

        public KryptonContextMenuItem CreateItem(string text, object tag, EventHandler click)
        {
            return CreateItem(text, String.Empty, null, tag, click);
        }

        public KryptonContextMenuItem CreateItem(string text, string ShortcutKeyDisplayString, object tag, EventHandler click)
        {
            return CreateItem(text, ShortcutKeyDisplayString, null, tag, click);
        }

        /// <summary>
        /// Unlike the five-argument overload, this leaves ShortcutKeyDisplayString at the item's
        /// default.
        /// </summary>
        public KryptonContextMenuItem CreateItem(string text, Image img, object tag, EventHandler click)
        {

            KryptonContextMenuItem kcmi = new KryptonContextMenuItem();
            kcmi.Text = text;
            kcmi.Tag = tag;
            kcmi.Image = img;

            kcmi.Checked = false;
            kcmi.CheckOnClick = false;

            if (click != null)
            {
                kcmi.Click += click;
            }

            return kcmi;
        }
        public KryptonContextMenuItem CreateItem(string text, string ShortcutKeyDisplayString, Image img, object tag, EventHandler click)
        {

            KryptonContextMenuItem kcmi = new KryptonContextMenuItem();
            kcmi.Text = text;
            kcmi.Tag = tag;
            kcmi.Image = img;
            
            kcmi.Checked = false;
            kcmi.ShortcutKeyDisplayString = ShortcutKeyDisplayString;
            kcmi.CheckOnClick = false;

            if (click != null)
            {
                kcmi.Click += click;
            }

            return kcmi;
        }
    }
}
