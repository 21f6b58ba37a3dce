/*
 * Lets the owner supply the standard-menu-parts delegate when the provider is built, and falls
 * back to the base implementation when none is given. The constructor stores that delegate first
 * and only then runs InitializeFromContextMenuNames, so the overridden GetStandardMenuParts
 * already returns the caller's delegate during initialization. Callers get an ITriggerAccess
 * through an out parameter instead of the provider itself. That access object forwards every
 * trigger call to the provider it wraps.
 */
using System;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Menuprovider mit eigenem <see cref="GetStandardMenuParts"/>-Delegate...
    /// </summary>
    public sealed class KitContextMenuProvider : KitContextMenuProviderBaseImp
    {
        #region OwnersStandardMenuParts
        /// <summary>
        /// Set im Constructor!
        /// <see cref="KitContextMenuProviderBaseImp.GetStandardContextMenuPartDelegate"/>-Delegate...
        /// </summary>
        private GetStandardContextMenuPartDelegate OwnersStandardMenuParts;
        /// <summary>
        /// Überlädt: <see cref="KitContextMenuProviderBaseImp.GetStandardMenuParts"/>
        /// </summary>
        protected sealed override GetStandardContextMenuPartDelegate GetStandardMenuParts
        {
            get
            {
                // A null delegate passed to the constructor ends up here and keeps the base
                // class's standard parts.
                if (OwnersStandardMenuParts != null)
                {
                    return OwnersStandardMenuParts;
                }
                else
                {
                    return base.GetStandardMenuParts;
                }
            }
        }
        #endregion
        /// <param name="ContextMenuNames">Namen aller zu erstellenden Menus</param>
        /// <param name="GetStandardContextMenuParts"><see cref="KitContextMenuProviderBaseImp.GetStandardContextMenuPartDelegate"/>-Delegate...</param>
        /// <param name="ContextMenuTriggers">Zugriff auf die Auslöser der Menus.</param>
        public KitContextMenuProvider(string[] ContextMenuNames, GetStandardContextMenuPartDelegate GetStandardContextMenuParts, out ITriggerAccess ContextMenuTriggers)
            : base(ContextMenuNames)
        {
            // This has to come before InitializeFromContextMenuNames, because the property
            // override reads this field. Setting it afterwards would leave the property on the
            // base delegate during initialization.
            this.OwnersStandardMenuParts = GetStandardContextMenuParts;
            InitializeFromContextMenuNames();
            // The provider only exposes the trigger methods through this wrapper, handed back via
            // the out parameter.
            ContextMenuTriggers = new TriggerAcess(this);
        }
        /// <summary>
        /// Interface für den Zugriff des Supportformulars auf den Menuprovider...
        /// </summary>
        public interface ITriggerAccess
        {
            /// <summary>
            /// Each overload picks a menu by MenuId and optionally an anchor point or rectangle,
            /// horizontal and vertical placement, keyboard activation and a constraint flag. The
            /// bool comes straight from the provider's matching method.
            /// </summary>
            bool ContextMenuTrigger(int MenuId);
            bool ContextMenuTrigger(int MenuId, Point ScreenPoint);
            bool ContextMenuTrigger(int MenuId, Rectangle ScreenRectangle);
            bool ContextMenuTrigger(int MenuId, KryptonContextMenuPositionH HorzPos, KryptonContextMenuPositionV VertPos);
            bool ContextMenuTrigger(int MenuId, Point ScreenPoint, KryptonContextMenuPositionH HorzPos, KryptonContextMenuPositionV VertPos);
            bool ContextMenuTrigger(int MenuId, Rectangle ScreenRectangle, KryptonContextMenuPositionH HorzPos, KryptonContextMenuPositionV VertPos);
            bool ContextMenuTrigger(int MenuId, Rectangle ScreenRectangle, KryptonContextMenuPositionH HorzPos, KryptonContextMenuPositionV VertPos, bool KeyboardActivated, bool Constraint);
            KryptonContextMenu GetContextMenuForShowing(int MenuId);
        }
        /// <summary>
        /// Public Zugriff auf alle nützlichen Funktionen die der Dienstleister bietet.
        /// </summary>
        private sealed class TriggerAcess : ITriggerAccess
        {
            /// <summary>
            /// The wrapper keeps a strong reference, so the provider stays reachable as long as a
            /// caller holds this access object.
            /// </summary>
            private KitContextMenuProvider Owner;
            public TriggerAcess(KitContextMenuProvider Owner)
            {
                this.Owner = Owner;
            }
            #region ITriggerAccess Members
            /// <summary>
            /// Every trigger member passes its arguments unchanged to the provider overload with
            /// the same signature.
            /// </summary>
            public bool ContextMenuTrigger(int MenuId)
            {
                return Owner.ContextMenuTrigger(MenuId);
            }
            public bool ContextMenuTrigger(int MenuId, Point ScreenPoint)
            {
                return Owner.ContextMenuTrigger(MenuId, ScreenPoint);
            }
            public bool ContextMenuTrigger(int MenuId, Rectangle ScreenRectangle)
            {
                return Owner.ContextMenuTrigger(MenuId, ScreenRectangle);
            }
            public bool ContextMenuTrigger(int MenuId, KryptonContextMenuPositionH HorzPos, KryptonContextMenuPositionV VertPos)
            {
                return Owner.ContextMenuTrigger(MenuId, HorzPos, VertPos);
            }
            public bool ContextMenuTrigger(int MenuId, Point ScreenPoint, KryptonContextMenuPositionH HorzPos, KryptonContextMenuPositionV VertPos)
            {
                return Owner.ContextMenuTrigger(MenuId, ScreenPoint, HorzPos, VertPos);
            }
            public bool ContextMenuTrigger(int MenuId, Rectangle ScreenRectangle, KryptonContextMenuPositionH HorzPos, KryptonContextMenuPositionV VertPos)
            {
                return Owner.ContextMenuTrigger(MenuId, ScreenRectangle, HorzPos, VertPos);
            }
            public bool ContextMenuTrigger(int MenuId, Rectangle ScreenRectangle, KryptonContextMenuPositionH HorzPos, KryptonContextMenuPositionV VertPos, bool KeyboardActivated, bool Constraint)
            {
                return Owner.ContextMenuTrigger(MenuId, ScreenRectangle, HorzPos, VertPos, KeyboardActivated, Constraint);
            }
            public KryptonContextMenu GetContextMenuForShowing(int MenuId)
            {
                // The menu is always built, but it is only returned when DoShow accepts it.
                // Otherwise the caller gets null and must check for it before showing anything.
                var MyMenu = Owner.CreateMenuForShowing(MenuId);
                if (!Owner.DoShow(MyMenu))
                {
                    return null;
                }
                else
                {
                    return MyMenu;
                }
            }
            #endregion
        }
    }
}
