using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Security.Permissions;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Security;

namespace IxvoTia.Wo5.GUITools {
  /// <summary>
  /// Binding source whose list, current, current-item and position notifications can be paused.
  /// Pauses nest, so each SuspendListChangedEvents needs a matching ResumeListChangedEvents.
  /// </summary>
  public class OKBindingSource : BindingSource {
    private int SuspendEventCount;
    private bool RaiseListChangedHelper;
    public OKBindingSource() {
    }

    public OKBindingSource(IContainer container)
      : base(container) {
    }

    public OKBindingSource(object dataSource, string dataMember)
      : base(dataSource, dataMember) {}

    private bool SecureContext = true;

    private void CheckContext() {
      Type ti = this.GetType();
      AssemblyName dummy;
      SecureContext = (Equals(ti, typeof(OKBindingSource)) || FrameworkSecurityHelper.IsSaveAssembly(ti.Assembly, out dummy));
    }

    public bool IsEventSuspended {
      get {
        return SuspendEventCount > 0;
      }
    }

    public virtual void SuspendListChangedEvents() {
      // Only the outermost call saves RaiseListChangedEvents. Nested calls just count, so the
      // value restored is the one from before the first pause.
      if (SuspendEventCount++ == 0) {
        RaiseListChangedHelper = RaiseListChangedEvents;
        RaiseListChangedEvents = false;
      }
    }

    public virtual void ResumeListChangedEvents() {
      // Only the resume that brings the count back to zero restores the saved flag.
      if (--SuspendEventCount == 0) {
        RaiseListChangedEvents = RaiseListChangedHelper;
      }
    }

    public override int Add(object value) {
      return base.Add(value);
    }

    /// <summary>
    /// The AddingNew handlers (DataTableInBindingSourceTools.AddingNewHandler) hand back a row view the DataView
    /// itself added; Mono's BindingSource.AddNew adds that object to the list once more, which a DataView refuses.
    /// A handler that added it with the list's change events off (OKGridRowSorting) kept it from Mono's grid, which
    /// then looks for its row in vain: its addition is told once the events are on again.
    /// </summary>
    public override object AddNew() {
      DataView view = List as DataView;
      if (view == null)
        return base.AddNew();
      EndEdit();
      AddingNewEventArgs e = new AddingNewEventArgs();
      ItemAddedTold = false;
      OnAddingNew(e);
      DataRowView row = e.NewObject as DataRowView ?? view.AddNew();
      if (!ItemAddedTold && e.NewObject is DataRowView && RaiseListChangedEvents)
        OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, IndexOf(row)));
      Position = IndexOf(row);
      return row;
    }
    private bool ItemAddedTold;

    /// <summary>
    /// Mono's BindingSource takes no bracketed column names ("[Bezeichnung]") in a sort: ArgumentException "value".
    /// Nor a sort while its list can't sort (a relation's list before the parent has a current row): as .NET's
    /// BindingSource it is kept for the list that comes (set on its Reset).
    /// </summary>
    public new string Sort {
      get { return base.Sort; }
      set {
        string Columns = value == null ? null : value.Replace("[", "").Replace("]", "");
        IBindingList Sortable = List as IBindingList;
        PendingSort = Columns == null || (Sortable != null && Sortable.SupportsSorting) ? null : Columns;
        if (PendingSort == null)
          base.Sort = Columns;
      }
    }
    private string PendingSort;

    /// <summary>
    /// Mono: a relation's list (DataSource a BindingSource, DataMember a relation) whose parent has no current row
    /// yet is a placeholder, its items' properties the DataView's; .NET gives an empty view of the child table.
    /// </summary>
    public override PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors) {
      if ((listAccessors == null || listAccessors.Length == 0) && DataSource is BindingSource && !(List is ITypedList)) {
        DataTable Child = this.GetAttachedDataTable();
        if (Child != null)
          return ((ITypedList)Child.DefaultView).GetItemProperties(null);
      }
      return base.GetItemProperties(listAccessors);
    }

    /// <summary>
    /// Mono: such a placeholder list is taken again only on a Reset of the parent, and a Reset of the parent (its
    /// filter changed: another page of the list) leaves the rows of the row that was current before; .NET follows the
    /// parent's current row, as here, and gives the empty view when the parent has none. The list is taken again by
    /// Mono's own ResetList: taking the member anew bound the list to the parent for a moment, which cleared its filter.
    /// </summary>
    protected override void OnDataSourceChanged(EventArgs e) {
      BindingSource Parent = DataSource as BindingSource;
      if (Parent != null && Parent != FollowedParent) {
        FollowedParent = Parent;
        Action<bool> Follow = Reset => {
          if (!Following && DataSource == Parent && ((Reset && Parent.Current != null) || (List is ITypedList) == (Parent.Current == null))) {
            Following = true;
            try {
              string Sorting = PendingSort;
              PendingSort = null;
              typeof(BindingSource).GetMethod("ResetList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);
              if (Sorting != null)
                Sort = Sorting;
            } finally {
              Following = false;
            }
          }
        };
        Parent.CurrentChanged += delegate { Follow(false); };
        Parent.ListChanged += (s, a) => Follow(a.ListChangedType == ListChangedType.Reset);
      }
      base.OnDataSourceChanged(e);
    }
    private BindingSource FollowedParent;
    private bool Following;

    protected override void OnCurrentChanged(EventArgs e) {
      if (!IsEventSuspended) {
        base.OnCurrentChanged(e);
      }
    }

    protected override void OnPositionChanged(EventArgs e) {
      if (!IsEventSuspended) {
        base.OnPositionChanged(e);
      }
    }

    private string LastFilter;
    [System.Diagnostics.DebuggerStepThrough()]
    protected override void OnListChanged(ListChangedEventArgs e) {
      if (!IsEventSuspended) {
        ItemAddedTold |= e.ListChangedType == ListChangedType.ItemAdded;
        // FilterChanged is checked only on a Reset. It fires once per distinct Filter, compared
        // with the value seen at the previous Reset.
        if (e.ListChangedType == ListChangedType.Reset) {
          if (PendingSort != null && List is IBindingList && ((IBindingList)List).SupportsSorting) {
            this.Sort = PendingSort;
          }
          if (!string.Equals(LastFilter, this.Filter)) {
            OnFilterChanged(EventArgs.Empty);
            LastFilter = this.Filter;
          }
        }

        CheckContext();
        if (this.SecureContext) {
          PermissionSet OurPermissionSet = new PermissionSet(PermissionState.Unrestricted);
          OurPermissionSet.Assert();
        }

        // Mono's currency manager tells no current change when a Reset (a filter that matches nothing) empties the
        // list, .NET's does: the detail pages that follow the current row (022's Stammdaten) are written then.
        bool Emptied = e.ListChangedType == ListChangedType.Reset && Count == 0 && CurrencyManager != null && Position != -1;
        base.OnListChanged(e);
        if (Emptied && Position == -1) {
          OnCurrentChanged(EventArgs.Empty);
          OnCurrentItemChanged(EventArgs.Empty);
        }
      }
    }

    private EventHandler fl;
    protected void OnFilterChanged(EventArgs eventArgs) {
      if (fl != null) {
        fl(this, eventArgs);
      }
    }
    public event EventHandler FilterChanged {
      // Lock-free add that retries until no other thread replaced the delegate between the read
      // and the CompareExchange.
      add {
        EventHandler handler2;
        EventHandler fl = this.fl;
        do {
          handler2 = fl;
          EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
          fl = System.Threading.Interlocked.CompareExchange(ref this.fl, handler3, handler2);
        } while (fl != handler2);
      }
      remove {
        EventHandler handler2;
        EventHandler fl = this.fl;
        do {
          handler2 = fl;
          EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
          fl = System.Threading.Interlocked.CompareExchange(ref this.fl, handler3, handler2);
        } while (fl != handler2);
      }
    }

    protected override void OnCurrentItemChanged(EventArgs e) {
      if (!IsEventSuspended) {
        base.OnCurrentItemChanged(e);
      }
    }
  }
}
