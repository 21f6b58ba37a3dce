/*
 * Keeps, for each of a fixed set of context menu names, a collection of registered menu item
 * groups keyed by an integer id, and builds one shared KryptonContextMenu from them on request. A
 * subclass constructor fixes the number of menus and their names. InitializeFromContextMenuNames
 * must then create the per-name collections before RegisterMenuPart, RemoveMenuPart or
 * GetContextMenu can find a menu; until then these lookups throw ArgumentException. GetContextMenu
 * puts an optional standard group from GetStandardMenuParts first and separates the groups with
 * separators.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Implements an easy way to construct a KitContextMenuProvider for any MainForm
    /// </summary>
    public abstract class KitContextMenuProviderBaseImp : KitContextMenuProviderBase
    {
        /// <summary>
        /// delegate to get the standard MenuPart
        /// </summary>
        public delegate KryptonContextMenuItems GetStandardContextMenuPartDelegate(int MenuId);

        /// <summary>
        /// delegate to get the standard MenuPart
        /// </summary>
        protected virtual GetStandardContextMenuPartDelegate GetStandardMenuParts
        {
            // Subclasses override this to supply a standard group per menu index; the default
            // returns null, which GetContextMenu takes as no standard section.
            get { return NoStandardContextMenuPartsAvailable; }
        }

        /// <summary>
        /// returns no standard MenuParts
        /// </summary>
        /// <param name="MenuId"></param>
        /// <returns></returns>
        private KryptonContextMenuItems NoStandardContextMenuPartsAvailable(int MenuId)
        {
            return null;
        }

        /// <summary>
        /// Indexed by menu id: position i names the menu whose parts GetMenuParts(i) looks up, and
        /// its length sets Count.
        /// </summary>
        private string[] _AvailableMenuNames;

        /// <summary>
        /// initializes the class
        /// </summary>
        /// <param name="ContextMenuCount"></param>
        protected KitContextMenuProviderBaseImp(int ContextMenuCount)
        {
            // Every per-menu array gets the same length, so a menu id is valid in the names and in
            // all five handler arrays alike; names stay null until InitializeContextMenuNames
            // fills them.
            _AvailableMenuNames = new string[ContextMenuCount];

            ContextMenuTriggered = new EventHandler[ContextMenuCount];

            ContextMenuClosing = new EventHandler[ContextMenuCount];

            ContextMenuClosed = new EventHandler[ContextMenuCount];

            ContextMenuShowing = new EventHandler[ContextMenuCount];

            ContextMenuShown = new EventHandler[ContextMenuCount];
        }

        /// <summary>
        /// initializes the class
        /// </summary>
        /// <param name="ContextMenuNames"></param>
        protected KitContextMenuProviderBaseImp(string[] ContextMenuNames)
        {
            int l = ContextMenuNames.Length;

            // The caller's array is kept, not copied, so later changes to it change the menu
            // names.
            _AvailableMenuNames = ContextMenuNames;

            this.ContextMenuTriggered = new EventHandler[l];

            this.ContextMenuClosing = new EventHandler[l];

            this.ContextMenuClosed = new EventHandler[l];

            this.ContextMenuShowing = new EventHandler[l];

            this.ContextMenuShown = new EventHandler[l];
        }

        /// <summary>
        /// initializes the _AvailableMenuNames Property with the given IEnumerable or Array
        /// </summary>
        /// <param name="ContextMenuNames"></param>
        protected void InitializeContextMenuNames(IEnumerable<string> ContextMenuNames)
        {
            // Names are written from index 0 in enumeration order; more names than the length set
            // in the constructor throws IndexOutOfRangeException, and fewer leave the remaining
            // entries unchanged.
            int i = 0;

            foreach (var s in ContextMenuNames)
            {
                _AvailableMenuNames[i] = s;
                i++;
            }
        }

        /// <summary>
        /// creates an empty MenuPart collection for every name in _AvailableMenuNames
        /// </summary>
        protected void InitializeFromContextMenuNames()
        {
            foreach (string s in _AvailableMenuNames)
            {
                // Existing collections are kept, so calling this again or with repeated names adds
                // no duplicates and drops no registered parts.
                if (!this.AddedMenuItems.ContainsKey(s))
                {
                    this.AddedMenuItems[s] = new Dictionary<int, KryptonContextMenuItems>();
                }
            }
        }

        public override string[] AvailableMenuNames
        {
            get { return _AvailableMenuNames; }
        }

        public override int Count
        {
            get { return _AvailableMenuNames.Length; }
        }

        /// <summary>
        /// The outer key is the menu name, the inner key the id that RegisterMenuPart returned.
        /// </summary>
        private Dictionary<string, Dictionary<int, KryptonContextMenuItems>> AddedMenuItems =
            new Dictionary<string, Dictionary<int, KryptonContextMenuItems>>();

        private Dictionary<int, KryptonContextMenuItems> GetMenuParts(int MenuId)
        {
            // An id outside the names array throws IndexOutOfRangeException before the name
            // lookup.
            return GetMenuParts(AvailableMenuNames[MenuId]);
        }

        private Dictionary<int, KryptonContextMenuItems> GetMenuParts(string MenuName)
        {
            Dictionary<int, KryptonContextMenuItems> d;

            if (!AddedMenuItems.TryGetValue(MenuName, out d))
            {
                throw new ArgumentException(string.Format("Das ContextMenue mit dem Namen {1} existiert nicht!",
                                                          Environment.NewLine, MenuName));
            }
            return d;
        }

        /// <summary>
        /// Registers another MenuPart to an existing ContextMenu
        /// </summary>
        /// <param name="MenuName"></param>
        /// <param name="MenuPart"></param>
        /// <returns></returns>
        public override int RegisterMenuPart(string MenuName, KryptonContextMenuItems MenuPart)
        {
            Dictionary<int, KryptonContextMenuItems> parts = GetMenuParts(MenuName);
            Random rnd = null;
            // The part's hash code is tried as the id first; when another part already holds it,
            // the id is XORed with a random number until a free slot or this same part is found,
            // e.g. a taken id 42 XOR 7 gives 45. The returned id is what RemoveMenuPart(name, id)
            // needs.
            int id = MenuPart.GetHashCode();
            while (true)
            {
                KryptonContextMenuItems cmparts;

                if (!parts.TryGetValue(id, out cmparts))
                {
                    parts.Add(id, MenuPart);
                    break;
                }
                // The same object already stored under this id is not added again, and its id is
                // returned.
                if (ReferenceEquals(cmparts, MenuPart))
                {
                    break;
                }
                if (rnd == null)
                {
                    rnd = new Random();
                }
                id ^= rnd.Next();
            }
            return id;
        }

        /// <summary>
        /// removes a MenuPart from a MenuName by id
        /// </summary>
        /// <param name="MenuName"></param>
        /// <param name="MenuPartId"></param>
        public override void RemoveMenuPart(string MenuName, int MenuPartId)
        {
            Dictionary<int, KryptonContextMenuItems> parts = GetMenuParts(MenuName);

            // An unknown id is ignored by Dictionary.Remove.
            parts.Remove(MenuPartId);
        }

        /// <summary>
        /// removes a MenuPart from a MenuName by a MenuPartObject
        /// </summary>
        /// <param name="MenuName"></param>
        /// <param name="MenuPart"></param>
        public override void RemoveMenuPart(string MenuName, KryptonContextMenuItems MenuPart)
        {
            Dictionary<int, KryptonContextMenuItems> parts = GetMenuParts(MenuName);

            int id = parts.GetHashCode();
            KryptonContextMenuItems matchingcmparts;

            if (parts.TryGetValue(id, out matchingcmparts) && ReferenceEquals(matchingcmparts, MenuPart))
            {
                parts.Remove(id);
                return;
            }
            // Breaks right after removing, which ends the enumeration before the changed
            // dictionary is read again; only the first entry holding this object is removed.
            foreach (KeyValuePair<int, KryptonContextMenuItems> kv in parts)
            {
                if (ReferenceEquals(kv.Value, MenuPart))
                {
                    parts.Remove(kv.Key);
                    break;
                }
            }
        }

        protected override KryptonContextMenu GetContextMenu(int MenuId)
        {
            var menuparts = GetMenuParts(MenuId);

            // The one ContextMenu instance is cleared and refilled on each call, so a menu
            // returned earlier shows the newest contents.
            this.ContextMenu.Items.Clear();

            var standartmenupart = this.GetStandardMenuParts(MenuId);
            if (standartmenupart != null)
            {
                this.ContextMenu.Items.Add(standartmenupart);
                this.ContextMenu.Items.Add(new KryptonContextMenuSeparator());
            }

            int i = 0;

            foreach (var kcmi in menuparts.Values)
            {
                this.ContextMenu.Items.Add(kcmi);
                // Separators go only between parts: three parts give part, separator, part,
                // separator, part.
                if (++i < menuparts.Count)
                {
                    this.ContextMenu.Items.Add(new KryptonContextMenuSeparator());
                }
            }
            return this.ContextMenu;
        }

        private KryptonContextMenu ContextMenu = new KryptonContextMenu();
    }
}
