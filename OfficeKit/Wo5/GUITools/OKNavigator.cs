using IxvoTia.OfficeKit.Krypton.Navigator;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Krypton navigator whose page selection can be held while pages are changed: between
    /// SuspendSelect and the matching ResumeSelect the layout and the Selected event are held, and
    /// ResumeSelect can name the page to select then.
    /// </summary>
    public class OKNavigator : KryptonNavigator
    {
        private int SelectSuspendCount;
        private KryptonPageEventArgs HeldSelected;

        public OKNavigator()
            : base()
        {
        }

        public bool IsSelectSuspended
        {
            get { return SelectSuspendCount > 0; }
        }

        public void SuspendSelect()
        {
            if (SelectSuspendCount++ == 0)
                SuspendLayout();
        }

        public void ResumeSelect()
        {
            ResumeSelect((KryptonPage)null);
        }

        public void ResumeSelect(string PageName)
        {
            ResumeSelect(string.IsNullOrEmpty(PageName) ? null : Pages[PageName]);
        }

        /// <summary>
        /// Ends one SuspendSelect; the given page (if it belongs to this navigator and is
        /// visible) becomes the selected one, else a held Selected of the page selected now is raised.
        /// </summary>
        public void ResumeSelect(KryptonPage Page)
        {
            if (SelectSuspendCount > 0 && --SelectSuspendCount == 0)
                ResumeLayout(true);
            if (Page != null && Pages.Contains(Page) && Page.Visible && !object.ReferenceEquals(SelectedPage, Page))
                SelectedPage = Page;
            else if (!IsSelectSuspended && HeldSelected != null && object.ReferenceEquals(HeldSelected.Item, SelectedPage))
                base.OnSelected(HeldSelected);
            if (!IsSelectSuspended)
                HeldSelected = null;
        }

        /// <summary>While the selection is suspended, pages selected on the way are not yet shown as selected.</summary>
        protected override void OnSelected(KryptonPageEventArgs e)
        {
            if (IsSelectSuspended)
                HeldSelected = e;
            else
                base.OnSelected(e);
        }

        /// <summary>
        /// Selects the first visible page after the given one; Wrap starts again at the first.
        /// </summary>
        public bool SelectNextPage(KryptonPage From, bool Wrap)
        {
            return SelectPage(From, 1, Wrap);
        }

        /// <summary>
        /// Selects the first visible page before the given one; Wrap starts again at the last.
        /// </summary>
        public bool SelectPreviousPage(KryptonPage From, bool Wrap)
        {
            return SelectPage(From, -1, Wrap);
        }

        private bool SelectPage(KryptonPage From, int Step, bool Wrap)
        {
            int count = Pages.Count;
            if (count == 0)
                return false;
            int start = From == null ? (Step > 0 ? -1 : count) : Pages.IndexOf(From);
            for (int n = 1; n <= count; n++)
            {
                int i = start + Step * n;
                if (i < 0 || i >= count)
                {
                    if (!Wrap)
                        return false;
                    i = ((i % count) + count) % count;
                }
                if (Pages[i].Visible)
                {
                    SelectedPage = Pages[i];
                    return true;
                }
            }
            return false;
        }
    }
}
