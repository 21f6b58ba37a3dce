/*
 * Wraps one property of an object so that it can be read and written through reflection while the
 * BLSync reader/writer lock is held. An access is built either from a PropertyInfo and a fixed
 * owner, or from a provider that supplies the owner and a path prefix and announces owner changes.
 * Copies share the same accessor methods and subscribe to the same provider.
 * ParentBusinessPropertyAccess is itself such a provider: its current value becomes the owner of
 * its child accesses and its name becomes their prefix, so nested properties form names like
 * A.B.C. Validation and event arrays are resolved from the owner, following a forwarded object
 * when the owner forwards.
 */
using System;
using System.Collections.Generic;


using IxvoTia.OfficeKit.Business.Validation;
using System.Drawing.Design;
using System.Reflection;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUITools.Design;


namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects
{
	/// <summary>
	/// Dieses Objekt stellt einen Wrapper für eine fixe Variable statt und kann somit zu Testzwecken verwendet werden.
	/// </summary>
	public class BusinessPropertyAccess : PropertyAccess, IBusinessPropertyAccess, IPropertyAccessGetSetValue, IEventAccessProvider, IPropertyAccessValidation, IBusinessPropertyAccessInternal, IPropertyAccessGetValue, IPropertyAccessSetValue, IPropertyAccessEventArraySupport
	{
		/// <summary>
		/// initialisiert ein Objekt, das Getter und Setter Funktionalität besitzt. Somit lässt sich das Eigenschaftsobjekt
		/// zum Auslesen und zum festlegen von Werten verwenden.
		/// </summary>
		/// <param name="PropertyInfo">Eigenschaftsobjekt, aus dem Namen, Typ und Zugriffsmethoden bestimmt werden können.</param>
		/// <param name="Owner">Die Instanz, dessen Eigenschaften zu diesem Objekt zugeordnet werden soll.</param>
		public BusinessPropertyAccess(PropertyInfo Property, object Owner) : base(Property.Name, Property.PropertyType)
		{
			// With no provider, nothing reports owner changes, so this access stays bound to the
			// given owner.
			this.Owner = Owner;
			Provider = null;

			// Non-public accessors are included only when the property's reflected type lives in
			// the same assembly as this access class. For other assemblies only public getters and
			// setters are found; a missing one stays null, which turns off reading or writing.
			GetAccessor = Property.GetGetMethod(object.ReferenceEquals(Property.ReflectedType.Assembly, GetType().Assembly));
			SetAccessor = Property.GetSetMethod(object.ReferenceEquals(Property.ReflectedType.Assembly, GetType().Assembly));
		}

		private IBusinessTypeDescriptorProvider Provider;
		protected object Owner;
		private PropertyInfo PropertyInfo;
		private object cachedValue;
		public BusinessPropertyAccess(BusinessPropertyAccess ProtoType)
			: base(ProtoType.Name, ProtoType.PropertyType)
		{

			// A prototype without a provider hands over its fixed owner. With a provider, the copy
			// asks the provider for the current owner and registers its own OwnerChanged handler,
			// so every copy follows later owner changes independently.
			if (ProtoType.Provider == null)
			{
				//leider ist es durch die Reflectioneinteilung eines Providers nicht möglich eine Typbeschreibung über eine Handle auszutauschen
				//da die Gefahr besteht, dass Änderungen an einzelnen verwendeten Assemblies dann nicht mehr transparent möglich sind
				this.Owner = ProtoType.Owner;
				Provider = null;
			}
			else
			{
				this.Owner = ProtoType.Provider.GetOwner();
				Provider = ProtoType.Provider;
				Provider.OwnerChanged += new EventHandler(Provider_OwnerChanged);
			}
			GetAccessor = ProtoType.GetAccessor;
			SetAccessor = ProtoType.SetAccessor;
			PropertyInfo = ProtoType.PropertyInfo;
		}

		/// <summary>
		/// The name is the provider's path plus the property name: a provider path "Customer" and a
		/// property "Address" give "Customer.Address".
		/// </summary>
		protected internal BusinessPropertyAccess(IBusinessTypeDescriptorProvider Provider, PropertyInfo Property)
			: base(Provider.GetPath() + "." + Property.Name, Property.PropertyType)
		{
			Owner = Provider.GetOwner();
			this.Provider = Provider;
			Provider.OwnerChanged +=new EventHandler(Provider_OwnerChanged);

			GetAccessor = Property.GetGetMethod(object.ReferenceEquals(Property.ReflectedType.Assembly, GetType().Assembly));
			SetAccessor = Property.GetSetMethod(object.ReferenceEquals(Property.ReflectedType.Assembly, GetType().Assembly));
			PropertyInfo = Property;
		}

		/// <summary>
		/// Re-reads the owner from the provider whenever the provider reports a new one. Reads and
		/// writes then use the new owner.
		/// </summary>
		protected virtual void Provider_OwnerChanged(object sender, EventArgs e)
		{
			Owner = ((IBusinessTypeDescriptorProvider)sender).GetOwner();
		}

		private MethodInfo GetAccessor;
		private MethodInfo SetAccessor;

		/// <summary>
		/// Returns null without invoking anything when the property has no getter. Otherwise the
		/// getter runs on the current owner under the reader lock, and the result is also stored in
		/// cachedValue.
		/// </summary>
		public override object get()
		{
			if (GetAccessor == null)
				return null;
			object retVal = null;
			BLSync.AcquireReaderLock(60000);
			try
			{
				retVal = GetAccessor.Invoke(Owner, null);
			}
			finally
			{
				// A thread that already holds the writer lock may call get from inside a write, so
				// the finally releases whichever kind of lock the thread reports holding.
				if (BLSync.IsWriterLockHeld == true)
				{
					BLSync.ReleaseWriterLock();
				}
				else
				{
					BLSync.ReleaseReaderLock();
				}
			}
			cachedValue = retVal;
			return retVal;
		}

		/// <summary>
		/// Silently does nothing when the property has no setter.
		/// </summary>
		public override void set(object value)
		{
			if (SetAccessor == null)
				return;

			// When the calling thread already holds the reader lock, it is upgraded for the write
			// and downgraded afterwards through the LockCookie. Exceptions from the setter are not
			// caught on this path and reach the caller.
			if (BLSync.IsReaderLockHeld == true)
			{
				System.Threading.LockCookie lc = BLSync.UpgradeToWriterLock(60000);
				try
				{
					SetAccessor.Invoke(Owner, new object[] { value });
				}
				finally
				{
					BLSync.DowngradeFromWriterLock(ref lc);
				}

			}
			else
			{
				BLSync.AcquireWriterLock(60000);
				try
				{
					// On this path, exceptions thrown inside the setter arrive wrapped in
					// TargetInvocationException. They are written to the trace under the category
					// "BusinessPropertyAccess" and not rethrown, so the caller sees no error.
					try
					{
						SetAccessor.Invoke(Owner, new object[] { value });
					}
					catch (TargetInvocationException Ex)
					{
						Exception Error = Ex.InnerException;
						System.Text.StringBuilder Message = new System.Text.StringBuilder();
						Message.Append("set(")
							.Append(value == null ? "<NULL>" : value.ToString())
							.Append("): ErrorHandling -> ")
							.Append(Error.GetType().Name)
							.AppendLine(":")
							.Append(Error.Message);

						// For security failures, the message also lists every assembly found on
						// the current call stack.
						if (Error is System.Security.SecurityException)
						{
							System.Diagnostics.StackTrace CallStack = new System.Diagnostics.StackTrace();
							Dictionary<string, Assembly> CallerAssemblies = new Dictionary<string, Assembly>();
							for (int FrameIndex = 0; FrameIndex < CallStack.FrameCount; FrameIndex++)
							{
								Assembly CallerAssembly = CallStack.GetFrame(FrameIndex).GetMethod().DeclaringType.Assembly;
								// Keying by FullName lists an assembly only once, however many
								// frames come from it.
								CallerAssemblies[CallerAssembly.FullName] = CallerAssembly;
							}

							Message.AppendLine().AppendLine("Assemblies in Callstack:");
							foreach (string AssemblyName in CallerAssemblies.Keys)
							{
								Message.AppendLine(AssemblyName);
								Message.AppendLine();
							}
						}
						System.Diagnostics.Trace.WriteLine(Message.ToString(), "BusinessPropertyAccess");
					}
				}
				finally
				{
					BLSync.ReleaseWriterLock();
				}
			}
		}

		/// <summary>
		/// Copies keep the owner or provider binding and the accessors, so the copy reads and
		/// writes the same property.
		/// </summary>
		public override PropertyAccess CreateCopy()
		{
			return new BusinessPropertyAccess(this);
		}

		public override bool hasReadAccess
		{
			get { return GetAccessor != null; }
		}

		public override bool hasWriteAccess
		{
			get { return SetAccessor != null; }
		}

		#region IBusinessPropertyAccess-Members

		IBusinessPropertyAccess IBusinessPropertyAccess.CreateCopy()
		{
			return new BusinessPropertyAccess(this);
		}

		public object Value
		{
			get
			{
				return get();
			}
			set
			{
				set(value);
			}
		}

		object IPropertyAccessGetValue.Value
		{
			get
			{
				return get();
			}
		}

		object IPropertyAccessSetValue.Value
		{
			set
			{
				set(value);
			}
		}

		public IEventAccessCollection Events
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		#endregion

		#region IBusinessPropertyAccessInternal-Members

		/// <summary>
		/// A value of -1 means no index has been assigned. It doubles as the event array index, and
		/// ParentBusinessPropertyAccess registers change handlers only when the index is 0 or
		/// above.
		/// </summary>
		int SortIndex = -1;
		int IBusinessPropertyAccessInternal.SortIndex
		{
			get
			{
				return SortIndex;
			}
			set
			{
				 SortIndex = value;
			}
		}

		/// <summary>
		/// Returns null unless the stored PropertyInfo is a ForwardingPropertyInfo.
		/// </summary>
		ForwardingPropertyInfo IBusinessPropertyAccessInternal.GetPropertyInfo()
		{
			return PropertyInfo as ForwardingPropertyInfo;
		}

		#endregion

		#region IPropertyAccessValidation Members
		/// <summary>
		/// When the owner forwards, the validation manager is the forwarded object selected by the
		/// ForwardObjectIdentityIndex of this property's ForwardingPropertyInfo. Otherwise the
		/// owner itself must implement IValidationManager, or the cast throws.
		/// </summary>
		public override IxvoTia.OfficeKit.Business.Validation.IValidationManager ValidationManager
		{
			get
			{
				if (Owner is IBusinessTypeDescriptorForward)
					return (IValidationManager)((IBusinessTypeDescriptorForward)Owner).GetForwardObject((((IBusinessPropertyAccessInternal)(this)).GetPropertyInfo()).ForwardObjectIdentityIndex);
				return (IValidationManager)Owner;
			}
		}
		#endregion

		#region IPropertyAccessEventArraySupport Members

		int IPropertyAccessEventArraySupport.EventArrayIndex
		{
			get { return this.SortIndex; }
		}

		/// <summary>
		/// The object returned as validation manager must also implement IBusinessEventArrays, or
		/// this cast throws.
		/// </summary>
		IBusinessEventArrays IPropertyAccessEventArraySupport.EventArrayManager
		{
			get { return (IBusinessEventArrays)ValidationManager; }
		}

		#endregion
	}

	//Diese wird benutzt um den korrekten TransparentHandler für die Benachrichtigung bei Veränderungen zu finden
	/// <summary>
	/// Kapselt alle Informationen, die bei Eigenschaftszugriffen des Eigenschaftssubsystems benötigt wird.
	/// Damit muss für jeden Eigenschaftszugriff nur ein eigenes Zugriffsobjekt erstellt werden.
	/// Dieses Objekt unterstüzt geforwartete Objekte
	/// </summary>
	public sealed class ParentBusinessPropertyAccess : BusinessPropertyAccess, IBusinessTypeDescriptor, IBusinessTypeDescriptorProvider
	{
		/// <summary>
		/// Each constructor calls Init, so the change handler delegate exists before any owner
		/// change can be handled.
		/// </summary>
		public ParentBusinessPropertyAccess(PropertyInfo Property, object Owner) : base(Property, Owner){ Init(); }
		public ParentBusinessPropertyAccess(IBusinessTypeDescriptorProvider Provider, PropertyInfo Property) : base(Provider, Property){ Init(); }
		public ParentBusinessPropertyAccess(ParentBusinessPropertyAccess Prototype) : base(Prototype){ Init(); }

		/// <summary>
		/// The handler is removed from the old owner before the base class swaps the owner, and
		/// then added to the new owner. Reversing these steps would leave the old registration in
		/// place. The owner must implement IBusinessEventArrays whenever the sort index is
		/// assigned.
		/// </summary>
		protected override void Provider_OwnerChanged(object sender, EventArgs e)
		{
			if (((IBusinessPropertyAccessInternal)this).SortIndex >= 0)
			{
				((IBusinessEventArrays)this.Owner).RemoveHandler(BusinessEventArrays.EventTypes.afterChange, ((IBusinessPropertyAccessInternal)this).SortIndex, ChangedEventHandler);
			}
			base.Provider_OwnerChanged(sender, e);
			if (((IBusinessPropertyAccessInternal)this).SortIndex >= 0)
			{
				((IBusinessEventArrays)this.Owner).AddHandler(BusinessEventArrays.EventTypes.afterChange, ((IBusinessPropertyAccessInternal)this).SortIndex, ChangedEventHandler);
			}
		}

		protected void Init()
		{
			// One delegate is created per instance, so the exact delegate that was added can later
			// be passed to RemoveHandler.
			ChangedEventHandler = new EventHandler<EventArgs>(PropertyChangedHandler);
		}

		private void PropertyChangedHandler(object sender, EventArgs Args)
		{
		}

		private System.Delegate ChangedEventHandler;
		/// <summary>
		/// Built on the first call of any of the four descriptor methods below and reused by the
		/// other three.
		/// </summary>
		private BusinessTypeDescriptor.BusinessAccessSources Sources = null;

		public override PropertyAccess CreateCopy()
		{
			return new ParentBusinessPropertyAccess(this);
		}

		#region IBusinessTypeDescriptor-Members

		IBusinessPropertyAccessCollection IBusinessTypeDescriptor.GetProperties()
		{
			return BusinessTypeDescriptor.GetProperties(
				Sources ?? (Sources = BusinessTypeDescriptor.BusinessAccessSources.CreateChildSources(this)));
		}

		IBusinessPropertyAccessCollection IBusinessTypeDescriptor.GetDetailProperties()
		{
			return BusinessTypeDescriptor.GetDetailProperties(
				Sources ?? (Sources = BusinessTypeDescriptor.BusinessAccessSources.CreateChildSources(this)));
		}

		IBusinessPropertyAccessCollection IBusinessTypeDescriptor.GetChoiceProperties()
		{
			return BusinessTypeDescriptor.GetChoiceProperties(
				Sources ?? (Sources = BusinessTypeDescriptor.BusinessAccessSources.CreateChildSources(this)));
		}

		IBusinessEventAccessCollection IBusinessTypeDescriptor.GetEvents()
		{
			return BusinessTypeDescriptor.GetEvents(
				Sources ?? (Sources = BusinessTypeDescriptor.BusinessAccessSources.CreateChildSources(this)));
		}

		#endregion

		#region IBusinessTypeDescriptorProvider-Members

		/// <summary>
		/// Child accesses use this access's full name as their prefix, which makes nested names
		/// chain.
		/// </summary>
		string IBusinessTypeDescriptorProvider.GetPath()
		{
			return Name;
		}

		/// <summary>
		/// Each call invokes the getter under the reader lock, so children are bound to the
		/// property's current value.
		/// </summary>
		object IBusinessTypeDescriptorProvider.GetOwner()
		{
			return Value;
		}

		private event EventHandler OwnerChanged;

		event EventHandler IBusinessTypeDescriptorProvider.OwnerChanged
		{
			add { OwnerChanged += value; }
			remove { OwnerChanged -= value; }
		}
		#endregion

	}
}
