using System;
using System.ComponentModel;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Drop button whose menu is built on each drop-down: the DropDown handlers fill
    /// KitContextMenuItems, then the menu is assembled from those items and the parts others
    /// registered through KitContextMenu (e.g. the filter menus of the grids).
    /// </summary>
    public class OKSplitButton : KryptonDropButton, IKitContextMenuProvider
    {
        private readonly KryptonContextMenuItems _KitContextMenuItems = new KryptonContextMenuItems();
        private readonly KitContextMenuProvider _KitContextMenu;
        private readonly KitContextMenuProvider.ITriggerAccess KitContextMenuTriggers;
        private EventHandler<ContextPositionMenuArgs> _DropDown;

        public OKSplitButton()
            : base()
        {
            _KitContextMenu = new KitContextMenuProvider(
                new string[] { "Haupt Kontextmenü" },
                GetKitContextMenu,
                out KitContextMenuTriggers);
        }

        /// <summary>
        /// The button's own menu items, shown first in its menu.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public KryptonContextMenuItems KitContextMenuItems
        {
            get { return _KitContextMenuItems; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public KitContextMenuProviderBase KitContextMenu
        {
            get { return _KitContextMenu; }
        }

        private KryptonContextMenuItems GetKitContextMenu(int MenuId)
        {
            if (MenuId == 0 && _KitContextMenuItems.Items.Count > 0)
                return _KitContextMenuItems;
            return null;
        }

        /// <summary>
        /// Raised before the menu opens, so the handler can fill KitContextMenuItems or cancel.
        /// </summary>
        public new event EventHandler<ContextPositionMenuArgs> DropDown
        {
            add { _DropDown += value; }
            remove { _DropDown -= value; }
        }

        protected override void ShowDropDown()
        {
            ContextPositionMenuArgs args = new ContextPositionMenuArgs(KryptonContextMenu, ContextMenuPositionH, ContextMenuPositionV);
            EventHandler<ContextPositionMenuArgs> handler = _DropDown;
            if (handler != null)
                handler(this, args);
            if (args.Cancel)
                return;
            KryptonContextMenu menu = KitContextMenuTriggers.GetContextMenuForShowing(0);
            if (menu == null)
                menu = args.KryptonContextMenu;
            if (menu != null)
                menu.Show(RectangleToScreen(ClientRectangle), args.PositionH, args.PositionV);
        }
    }
}
