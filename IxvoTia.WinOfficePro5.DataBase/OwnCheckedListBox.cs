using System;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.WinOfficePro5.DataBase
{
    /// <summary>
    /// A checked list whose items carry a description that the owner supplies per item through
    /// <see cref="SetContent"/> (the rights list of the user dialog describes each right for the
    /// selected scope). The description of the item under the mouse is shown as its tooltip.
    /// </summary>
    internal class OwnCheckedListBox : OKCheckListBox
    {
        /// <summary>
        /// Fills the content of the item at Index; Content arrives with the item's text as
        /// ShortText and the handler sets its LongText.
        /// </summary>
        internal delegate void SetContentHandler(ViewDrawButton Button, FixedContentValue Content, int Index);

        private readonly ToolTip DescriptionTip = new ToolTip();
        private int TipIndex = -1;

        internal SetContentHandler SetContent { get; set; }

        /// <summary>
        /// The description of the item at Index, or null when no handler is set.
        /// </summary>
        internal string GetItemDescription(int Index)
        {
            if (SetContent == null || Index < 0 || Index >= Items.Count)
                return null;
            FixedContentValue content = new FixedContentValue(GetItemText(Items[Index]), null);
            SetContent(new ViewDrawButton(GetItemRectangle(Index)), content, Index);
            return content.LongText;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int index = IndexFromPoint(e.Location);
            if (index != TipIndex)
            {
                TipIndex = index;
                DescriptionTip.SetToolTip(this, index == System.Windows.Forms.ListBox.NoMatches ? null : GetItemDescription(index));
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            TipIndex = -1;
            DescriptionTip.SetToolTip(this, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DescriptionTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
