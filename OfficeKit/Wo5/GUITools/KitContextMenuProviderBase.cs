/*
 * Lets callers attach items and listeners to context menus that a derived class owns, then shows a
 * chosen menu with lifecycle notifications. Listeners sit in per-menu handler arrays indexed by
 * menu id. The MenuAccess handle (owner plus index or name) adds to and removes from those arrays
 * and forwards menu-part registration to the owner. A trigger raises Triggered, fetches the menu,
 * wires one-shot Opening/Opened/Closing/Closed handlers that relay to the arrays, and shows the
 * menu only if it has items. ContextMenuProviderSetup binds to one menu of a provider by index and
 * attaches a single menu part to it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
	public abstract class KitContextMenuProviderBase : IMenuAccesses
	{
		/// <summary>
		/// One slot per menu id, and a null slot means no listener. No code here allocates these
		/// arrays, so they must exist with a slot for every menu id before a trigger or a
		/// subscription touches them.
		/// </summary>
		protected EventHandler[] ContextMenuTriggered;
		protected EventHandler[] ContextMenuShowing;
		protected EventHandler[] ContextMenuShown;
		protected EventHandler[] ContextMenuClosing;
		protected EventHandler[] ContextMenuClosed;
		/// <summary>
		/// Holds the Opening handler wired by the latest CreateMenuForShowing, so DoShow can unhook
		/// it when that menu ends up not being shown.
		/// </summary>
		CancelEventHandler Opening;

		public abstract string[] AvailableMenuNames { get; }

		public abstract int Count { get; }

		public abstract int RegisterMenuPart(string MenuName, KryptonContextMenuItems MenuPart);

		public abstract void RemoveMenuPart(string MenuName, int MenuPartId);

		public abstract void RemoveMenuPart(string MenuName, KryptonContextMenuItems MenuPart);

		protected abstract KryptonContextMenu GetContextMenu(int MenuId);

		public IMenuAccesses AvailableMenuAccesses
		{
			get { return this; }
		}

		/// <summary>
		/// Builds a fresh value handle on every read. All listener state lives in the owner's
		/// arrays, so any copy of the handle reaches the same listeners.
		/// </summary>
		MenuAccess IMenuAccesses.this[int MenuIndex]
		{
			get
			{
				return new MenuAccess(this, MenuIndex);
			}
		}

		MenuAccess IMenuAccesses.this[string MenuName]
		{
			get
			{
				return new MenuAccess(this, MenuName);
			}
		}

		/// <summary>
		/// CreateMenuForShowing runs first so Triggered listeners can fill the menu. DoShow then
		/// checks the result, and a null or empty menu returns false without Show being called. The
		/// other overloads follow the same order and differ only in the Show arguments.
		/// </summary>
		protected bool ContextMenuTrigger(int MenuId)
		{
			var ret = CreateMenuForShowing(MenuId);
			if (DoShow(ret) == false)
				return false;
			return ret.Show();
		}

		protected bool ContextMenuTrigger(int MenuId, Point ScreenPoint)
		{
			var ret = CreateMenuForShowing(MenuId);
			if (DoShow(ret) == false)
				return false;
			return ret.Show(ScreenPoint);
		}

		protected bool ContextMenuTrigger(int MenuId, Rectangle ScreenRectangle)
		{
			var ret = CreateMenuForShowing(MenuId);
			if (DoShow(ret) == false)
				return false;
			return ret.Show(ScreenRectangle);
		}

		protected bool ContextMenuTrigger(int MenuId, KryptonContextMenuPositionH HorzPos, KryptonContextMenuPositionV VertPos)
		{
			var ret = CreateMenuForShowing(MenuId);
			if (DoShow(ret) == false)
				return false;
			return ret.Show(HorzPos, VertPos);
		}

		protected bool ContextMenuTrigger(int MenuId, Point ScreenPoint, KryptonContextMenuPositionH HorzPos, KryptonContextMenuPositionV VertPos)
		{
			var ret = CreateMenuForShowing(MenuId);
			if (DoShow(ret) == false)
				return false;
			return ret.Show(ScreenPoint, HorzPos, VertPos);
		}

		protected bool ContextMenuTrigger(int MenuId, Rectangle ScreenRectangle, KryptonContextMenuPositionH HorzPos, KryptonContextMenuPositionV VertPos)
		{
			var ret = CreateMenuForShowing(MenuId);
			if (DoShow(ret) == false)
				return false;
			return ret.Show(ScreenRectangle, HorzPos, VertPos);
		}

		protected bool ContextMenuTrigger(int MenuId, Rectangle ScreenRectangle, KryptonContextMenuPositionH HorzPos, KryptonContextMenuPositionV VertPos, bool KeyboardActivated, bool Constraint)
		{
			var ret = CreateMenuForShowing(MenuId);
			if (DoShow(ret) == false)
				return false;
			return ret.Show(ScreenRectangle, HorzPos, VertPos, KeyboardActivated, Constraint);
		}

		/// <summary>
		/// Returns true only for a non-null menu with at least one item. Otherwise it detaches the
		/// pending Opening handler so it does not stay hooked into a later show, and it clears the
		/// field even when the menu is null.
		/// </summary>
		protected bool DoShow(KryptonContextMenu ContextMenu)
		{
			if ((ContextMenu == null) || (ContextMenu.Items.Count == 0))
			{
				if (Opening != null)
				{
					if (ContextMenu != null)
						ContextMenu.Opening -= Opening;
					Opening = null;
				}
				return false;
			}
			return true;

		}

		/// <summary>
		/// The sender passed to Triggered is the index-based MenuAccess for MenuId, and it fires
		/// before GetContextMenu. Each handler removes itself on first use, and the next stage is
		/// hooked only once the earlier one fires. Opening hooks Opened, and Opened hooks Closing
		/// and Closed. So each show wires a fresh set and nothing piles up across shows. For MenuId
		/// 2, ContextMenuShowing[2] runs on opening. If a listener sets e.Cancel, Opened is never
		/// hooked and Shown, Closing and Closed are not raised.
		/// </summary>
		protected KryptonContextMenu CreateMenuForShowing(int MenuId)
		{
			if (ContextMenuTriggered[MenuId] != null)
				ContextMenuTriggered[MenuId].DynamicInvoke(AvailableMenuAccesses[MenuId], EventArgs.Empty);
			var ContextMenu = GetContextMenu(MenuId);
			CancelEventHandler Closing = null;
			EventHandler Opened = null;
			ToolStripDropDownClosedEventHandler Closed = null;

			// Closing, Opened and Closed are declared null first so that each lambda can refer to
			// its own delegate and unsubscribe itself.
			Closing += (sender, e) =>
			{
				ContextMenu.Closing -= Closing;
				if (ContextMenuClosing[MenuId] != null)
					ContextMenuClosing[MenuId].DynamicInvoke(sender, e);
			};
			Closed += (sender, e) =>
			{
				ContextMenu.Closed -= Closed;
				if (ContextMenuClosed[MenuId] != null)
					ContextMenuClosed[MenuId].DynamicInvoke(sender, e);

			};
			Opened += (sender, e) =>
			{
				ContextMenu.Opened -= Opened;
				ContextMenu.Closed += Closed;
				ContextMenu.Closing += Closing;
				if (ContextMenuShown[MenuId] != null)
					ContextMenuShown[MenuId].DynamicInvoke(sender, e);
			};
			// Assigned to the field, not a local, so DoShow can detach it if the show is
			// abandoned. The lambda also clears the field when it runs.
			Opening = (sender, e) =>
			{
				ContextMenu.Opening -= Opening;
				Opening = null;
				if (ContextMenuShowing[MenuId] != null)
					ContextMenuShowing[MenuId].DynamicInvoke(sender, e);
				if (e.Cancel == false)
					ContextMenu.Opened += Opened;
			};
			// If GetContextMenu returns null, no handler is attached. DoShow then returns false
			// and clears Opening.
			if (ContextMenu != null)
				ContextMenu.Opening += Opening;

			return ContextMenu;
		}

		public bool IsOwnerOf(MenuAccess menuAccess)
		{
			return menuAccess.IsOwner(this);
		}

		/// <summary>
		/// A lightweight value handle. A default instance has a null Owner, so any member that goes
		/// through Owner fails on it.
		/// </summary>
		public struct MenuAccess
		{
			KitContextMenuProviderBase Owner;
			int _MenuAccessIndex;
			string _MenuAccessName;

			public MenuAccess(KitContextMenuProviderBase Owner, int MenuAccessIndex)
			{
				this.Owner = Owner;
				this._MenuAccessIndex = MenuAccessIndex;
				this._MenuAccessName = null;
			}

			/// <summary>
			/// The index becomes -1. The event accessors index the owner's arrays by
			/// MenuAccessIndex, so subscribing needs a handle built from an index.
			/// </summary>
			public MenuAccess(KitContextMenuProviderBase Owner, string MenuAccessName)
			{
				this.Owner = Owner;
				this._MenuAccessName = MenuAccessName;
				this._MenuAccessIndex = -1;
			}

			public int MenuAccessIndex
			{
				get { return _MenuAccessIndex; }
			}

			/// <summary>
			/// Falls back to the owner's name list when no name was stored. For example, index 1
			/// with names {"Edit","View"} yields "View".
			/// </summary>
			public string MenuAccessName
			{
				get
				{
					if (string.IsNullOrEmpty(_MenuAccessName))
						return Owner.AvailableMenuNames[_MenuAccessIndex];
					return _MenuAccessName;
				}
			}

			public string OwnerAsString
			{
				get { return Owner.ToString(); }
			}

			/// <summary>
			/// Resolves the name first, so both index-built and name-built handles register through
			/// the name-based abstract method.
			/// </summary>
			public int RegisterMenuPart(KryptonContextMenuItems MenuPart)
			{
				return Owner.RegisterMenuPart(MenuAccessName, MenuPart);
			}

			public void RemoveMenuPart(int MenuPartId)
			{
				Owner.RemoveMenuPart(MenuAccessName, MenuPartId);
			}

			public void RemoveMenuPart(KryptonContextMenuItems MenuPart)
			{
				Owner.RemoveMenuPart(MenuAccessName, MenuPart);
			}

			/// <summary>
			/// Combine with a null slot just stores value. RemoveAll takes out every occurrence of
			/// value's invocation list, and removing a handler that was never added leaves the slot
			/// unchanged.
			/// </summary>
			public event EventHandler ContextMenuTriggered
			{
				add
				{
					var OldDelegate = Owner.ContextMenuTriggered[MenuAccessIndex];
					Owner.ContextMenuTriggered[MenuAccessIndex] = (EventHandler)Delegate.Combine(OldDelegate, value);
				}
				remove
				{
					var OldDelegate = Owner.ContextMenuTriggered[MenuAccessIndex];
					Owner.ContextMenuTriggered[MenuAccessIndex] = (EventHandler)Delegate.RemoveAll(OldDelegate, value);
				}
			}

			public event EventHandler ContextMenuShowing
			{
				add
				{
					var OldDelegate = Owner.ContextMenuShowing[MenuAccessIndex];
					Owner.ContextMenuShowing[MenuAccessIndex] = (EventHandler)Delegate.Combine(OldDelegate, value);
				}
				remove
				{
					var OldDelegate = Owner.ContextMenuShowing[MenuAccessIndex];
					Owner.ContextMenuShowing[MenuAccessIndex] = (EventHandler)Delegate.RemoveAll(OldDelegate, value);
				}
			}

			public  event EventHandler ContextMenuShown
			{
				add
				{
					var OldDelegate = Owner.ContextMenuShown[MenuAccessIndex];
					Owner.ContextMenuShown[MenuAccessIndex] = (EventHandler)Delegate.Combine(OldDelegate, value);
				}
				remove
				{
					var OldDelegate = Owner.ContextMenuShown[MenuAccessIndex];
					Owner.ContextMenuShown[MenuAccessIndex] = (EventHandler)Delegate.RemoveAll(OldDelegate, value);
				}
			}

			public  event EventHandler ContextMenuClosing
			{
				add
				{
					var OldDelegate = Owner.ContextMenuClosing[MenuAccessIndex];
					Owner.ContextMenuClosing[MenuAccessIndex] = (EventHandler)Delegate.Combine(OldDelegate, value);
				}
				remove
				{
					var OldDelegate = Owner.ContextMenuClosing[MenuAccessIndex];
					Owner.ContextMenuClosing[MenuAccessIndex] = (EventHandler)Delegate.RemoveAll(OldDelegate, value);
				}
			}

			public  event EventHandler ContextMenuClosed
			{
				add
				{
					var OldDelegate = Owner.ContextMenuClosed[MenuAccessIndex];
					Owner.ContextMenuClosed[MenuAccessIndex] = (EventHandler)Delegate.Combine(OldDelegate, value);
				}
				remove
				{
					var OldDelegate = Owner.ContextMenuClosed[MenuAccessIndex];
					Owner.ContextMenuClosed[MenuAccessIndex] = (EventHandler)Delegate.RemoveAll(OldDelegate, value);
				}
			}

			/// <summary>
			/// Compares references, so two providers that compare equal by Equals still count as
			/// different owners.
			/// </summary>
			public bool IsOwner(KitContextMenuProviderBase Provider)
			{
				return object.ReferenceEquals(Owner, Provider);
			}
		}

		/// <summary>
		/// Remembers the registered part and its returned id so that Attach and Remove can replace
		/// or unregister it later.
		/// </summary>
		public abstract class ContextMenuProviderSetup
		{
			IKitContextMenuProvider _Provider;
			int _ContextMenuIndex;
			string _HeaderText;
			MenuAccess _ContextMenuAccess;
			object SortInfoMenuID = null;
			KryptonContextMenuItems MenuPart = null;

			public ContextMenuProviderSetup() {}

			/// <summary>
			/// The index is stored before Provider is set, so the Provider setter resolves the
			/// access using this index.
			/// </summary>
			public ContextMenuProviderSetup(IKitContextMenuProvider Provider, int ContextMenuIndex)
			{
				_ContextMenuIndex = ContextMenuIndex;
				this.Provider = Provider;
			}

			public ContextMenuProviderSetup(MenuAccess MenuAccess)
			{
				_ContextMenuAccess = MenuAccess;
			}

			[DefaultValue(null)]
			[Category("KIT.Data")]
			[Description("Component/object providing the ContextMenues used to show")]
			public IKitContextMenuProvider Provider
			{
				get { return _Provider; }
				set
				{
					// Re-assigning the same provider does nothing. A null provider resets the
					// access to the default handle. An index that is negative or at least Count
					// leaves the previous access in place.
					if (ReferenceEquals(value, this.Provider) == false)
					{
						_Provider = value;
						if (value == null)
						{
							_ContextMenuAccess = new MenuAccess();
						}
						else if (_ContextMenuIndex >= 0)
						{
							if (_ContextMenuIndex < _Provider.KitContextMenu.Count)
							{
								_ContextMenuAccess = value.KitContextMenu.AvailableMenuAccesses[_ContextMenuIndex];
							}
						}
					}
				}
			}

			[Category("KIT.Data")]
			[Description("Index of the ContextMenu to use for showing")]
			[DefaultValue(0)]
			public int ContextMenuIndex
			{
				get { return _ContextMenuIndex; }
				set
				{
					if (value != this.ContextMenuIndex)
					{
						if (_Provider != null)
						{
							// No range check happens here. Building a handle does not read the
							// owner's arrays, so an out-of-range index only fails once the handle
							// is used.
							_ContextMenuAccess = _Provider.KitContextMenu.AvailableMenuAccesses[value];
						}
						_ContextMenuIndex = value;
					}
				}
			}

			[Category("KIT.Design")]
			[Description("Header of the Entries within the ContextMenu. Null should use a predefined header.")]
			[DefaultValue(null)]
			public string HeaderText
			{
				get{return _HeaderText;}
				set { _HeaderText = value; }
			}

			[Description("Number of available ContextMenues in Provider")]
			[Category("KIT.Info")]
			public int ProvidersContextMenuAccessCount
			{
				get
				{
					if (_Provider == null)
						return 0;
					return _Provider.KitContextMenu.Count;
				}
			}

			[Description("Number of available ContextMenues in Provider")]
			[Category("KIT.Info")]
			public string ProvidersContextMenuAccessNames
			{
				// Lists the provider's menus by index, for example "<0>'Edit', <1>'View'". It
				// returns an empty string with no provider or with zero menus, and it expects
				// AvailableMenuNames to hold at least Count entries.
				get
				{
					if (_Provider == null)
						return string.Empty;
					if (_Provider.KitContextMenu.Count == 0)
						return string.Empty;

					System.Text.StringBuilder ret = new System.Text.StringBuilder();
					var names = _Provider.KitContextMenu.AvailableMenuNames;
					ret.AppendFormat("<{0}>'{1}'", 0, names[0]);
					for (int i = 1; i < _Provider.KitContextMenu.Count; i++)
					{
						ret.AppendFormat(", <{0}>'{1}'", i,names[i]);
					}
					return ret.ToString();
				}
			}

			[Description("ContextMenu used for showing")]
			[Category("KIT.Result")]
			public MenuAccess ContextMenuAccess
			{
				get { return _ContextMenuAccess; }
			}

		  /// <summary>
		  /// A second Attach first unregisters the part stored earlier. Remove uses the saved id,
		  /// not the argument, so the new part is not the one removed. The returned id is kept
		  /// boxed in an object field so that null can mean nothing is attached.
		  /// </summary>
		  protected void Attach(KryptonContextMenuItems MenuPart)
			{
				if (SortInfoMenuID != null)
					Remove(MenuPart);
				SortInfoMenuID = ContextMenuAccess.RegisterMenuPart(MenuPart);
				this.MenuPart = MenuPart;
				// Unsubscribing first keeps the handler from being added twice across repeated
				// Attach calls.
				ContextMenuAccess.ContextMenuTriggered -= this.ContextMenuAccess_ContextMenuTriggered;
				ContextMenuAccess.ContextMenuTriggered += this.ContextMenuAccess_ContextMenuTriggered;
			}

			protected abstract void ContextMenuAccess_ContextMenuTriggered(object sender, EventArgs e);

			/// <summary>
			/// Removes by saved id when there is one, and otherwise by the stored part reference.
			/// It then clears both fields and drops the Triggered subscription, so a following
			/// Attach starts fresh.
			/// </summary>
			internal void Remove(KryptonContextMenuItems MenuPart)
			{
				if (SortInfoMenuID != null)
					ContextMenuAccess.RemoveMenuPart((int)SortInfoMenuID);
			  else
					ContextMenuAccess.RemoveMenuPart(this.MenuPart);
				SortInfoMenuID = null;
				ContextMenuAccess.ContextMenuTriggered -= this.ContextMenuAccess_ContextMenuTriggered;
				this.MenuPart = null;
			}
		}
	}
}
