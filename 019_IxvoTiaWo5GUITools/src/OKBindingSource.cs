using System;
using System.Collections.Concurrent;
using System.ComponentModel;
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
        // FilterChanged is checked only on a Reset. It fires once per distinct Filter, compared
        // with the value seen at the previous Reset.
        if (e.ListChangedType == ListChangedType.Reset) {
          if (!string.Equals(LastFilter, this.Filter)) {
            OnFilterChanged(EventArgs.Empty);
            LastFilter = this.Filter;
          }
        }

        if (this.SecureContext) {
          PermissionSet OurPermissionSet = new PermissionSet(PermissionState.Unrestricted);
          OurPermissionSet.Assert();
        }

        base.OnListChanged(e);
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
