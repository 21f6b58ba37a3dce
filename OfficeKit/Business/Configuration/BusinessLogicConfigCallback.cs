/*
 * Wraps one BusinessLogic instance and its configuration file under the installation base path,
 * and applies configuration messages sent to it. The constructor switches the debugger on and
 * caches the saved settings and naming mementos. Each message may reset the logic to new or saved
 * settings, save to disk, end the session by disposing, and set the debugger state. The
 * ITypeComparer members resolve types from assembly-qualified names and open modal editors for
 * initial values through TypeInitContainer and TypeInitContainerEditor<T>. Settings live at
 * ConfigPath, names at ConfigPath + ".Names", and a fallback copy at ConfigPath + ".Template".
 */
using System;
using System.IO;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Helpers;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxvoTia.OfficeKit.Business.Configuration
{
	/// <summary>
	/// Current design is to wait until the form is disposed and all messages are read. 
	/// After dosposing the AppDomain calls Unwrap on the proxy and receives a valid reference.
	/// Using this reference is now safe.
	/// </summary>
	public sealed class BusinessLogicConfigCallback : KITDisposableMarshalByRefObject, ICallbackMessages<BusinessLogicConfigCallback.BLConfigCallbackMessage>, ITypeComparer, IBusinessLogicConfigCallback
	{
		#region Setup and Cleanup
		/// <summary>
		/// Saved settings read at construction; null when no file existed at ConfigPath then.
		/// </summary>
		private IMemento _OriginalBusinessLogicInfo;
		private IMemento _OriginalBusinessLogicNamingInfo;
		private BusinessLogic BL;
		private string ConfigPath;
		private string ConfigNamesPath;
		
		public BusinessLogicConfigCallback (BusinessLogic BL, string ConfigPath)
		{
			// The debugger is switched on before the saved files are read; a failing read throws
			// out of the constructor with the debugger already on.
			BL.UseDebugger(true);
			this.BL = BL;
			this.ConfigPath = ConfigPath;
			// For example, "BL.cfg" gives "BL.cfg.Names".
			this.ConfigNamesPath = ConfigPath + ".Names";
			
			this._OriginalBusinessLogicInfo = TryGetActualSavedConfigForConfig();
			this._OriginalBusinessLogicNamingInfo = TryGetActualSavedConfigNamesForConfig();
		}

		public IMemento OriginalBusinessLogicInfo {
			get { return _OriginalBusinessLogicInfo; }
		}

		public IMemento OriginalBusinessLogicNamingInfo
		{
			get
			{
			    return _OriginalBusinessLogicNamingInfo;
			}
		}
		#endregion
		#region Communication
		/// <summary>
		/// Resolves ConfigPath against the installation base path and returns null when no file is
		/// there. If reading the file throws, the ".Template" file beside it is read instead;
		/// without a template the exception is rethrown.
		/// </summary>
		private IMemento TryGetActualSavedConfigForConfig()
		{
            string BaseTarget = OfficeKitHelpers.GetInstallationBasePath();
			string Target = Path.Combine(BaseTarget, this.ConfigPath);

            if (File.Exists(Target))
            {
                IMemento ReturnSettings;
                try
                {
                    // Only the main file goes through ConvertSettingsForDomainCrossing; the
                    // template fallback is returned as read.
                    ReturnSettings = BusinessLogic.ConvertSettingsForDomainCrossing(Memento.Memento.Deserializer.FromDisk(Target, false));
                }
                catch (Exception ex)
                {
                    string template = Target + ".Template";
                    if (File.Exists(template))
                    {
                        ReturnSettings = Memento.Memento.Deserializer.FromDisk(template, false);
                    }
                    else
                    {
                        throw ex;
                    }
                }
                return ReturnSettings;
            }
            else 
			    return null;
			
		}

		/// <summary>
		/// Unlike the settings file, the names file has no template fallback, so read errors reach
		/// the caller.
		/// </summary>
		private IMemento TryGetActualSavedConfigNamesForConfig()
		{
			string BaseTarget = OfficeKitHelpers.GetInstallationBasePath();
			string Target = Path.Combine(BaseTarget, this.ConfigNamesPath);

			if(File.Exists(Target))
			    return Memento.Memento.Deserializer.FromDisk(Target, false);
			else
			    return null;
		}

		/// <summary>
		/// The switch only sets flags. They are then applied in a fixed order: save, dispose, set
		/// the debugger, then warn if reinitialisation did not report success.
		/// </summary>
		void ICallbackMessages<BLConfigCallbackMessage>.SendMessage(BLConfigCallbackMessage theMessage)
		{
			bool NeedReinit = false;
			bool DoSave = false;
			bool FinishDebugging = false;
			// Tests the Debug bit. For example, ResetBLToSavedDebug (7) has it, but
			// ConfigCancelAndResetToSaved (10) and ConfigExitAndApply (12) do not, so those end
			// with the debugger off.
			bool needDebugger = (theMessage.MessageType & MessageType.Debug) == MessageType.Debug;

			switch (theMessage.MessageType)
			{
				// Debug variants share the plain handling; they differ only in needDebugger.
				case MessageType.ResetBLWithMementoDebug:
					goto case MessageType.ResetBLWithMemento;
				case MessageType.ResetBLWithMementoAndSaveDebug:
					goto case MessageType.ResetBLWithMementoAndSave;
				case MessageType.ResetBLWithMemento:
					BL.SetState(theMessage.Settings);
                    // Naming infos are replaced only when the message carries them.
                    if (theMessage.Names != null)
						BusinessLogic.SetNamingInfos(BL, theMessage.Names);

					// NeedReinit keeps the trigger's result; false shows the warning box at the
					// end.
					NeedReinit = BL.InvokeInitializeTrigger();
					break;
				case MessageType.ResetBLWithMementoAndSave:
					// DoSave is set before the jump, so the shared reset path keeps it.
					DoSave = true;
					goto case MessageType.ResetBLWithMemento;
				case MessageType.ResetBLToSavedDebug:
					goto case MessageType.ResetBLToSaved;	
				// Reloads from disk on each call rather than using the mementos cached in the
				// constructor. Naming infos are reloaded only for the debug variant.
				case MessageType.ResetBLToSaved:
					try
					{
						IMemento SavedBusinessLogic = TryGetActualSavedConfigForConfig();
						BL.SetState(SavedBusinessLogic);
						if(needDebugger)
						{
							IMemento SavedNamingInfos = TryGetActualSavedConfigNamesForConfig();
							BusinessLogic.SetNamingInfos(BL, SavedNamingInfos);
						}
						
						NeedReinit = BL.InvokeInitializeTrigger();
					}
					catch(Exception)
					{
						FinishDebugging = true;
					}
					break;
				
				case MessageType.ConfigCancel:
					FinishDebugging = true;
					break;
				case MessageType.ConfigCancelAndResetToSaved:
					// FinishDebugging is set before the jump; the reset path never clears it.
					FinishDebugging = true;
					goto case MessageType.ResetBLToSaved;
				case MessageType.ConfigExitAndApply:
					// Applies and saves the message settings, then ends the session.
					FinishDebugging = true;
					goto case MessageType.ResetBLWithMementoAndSave;
				default:
					break;
			}
			
			if(DoSave)
			{
				string BaseTarget = OfficeKitHelpers.GetInstallationBasePath();
				IMemento ActualBLState = BL.GetState();
				string Target = Path.Combine(BaseTarget, this.ConfigPath);
				ActualBLState.SerializeToDisk(Target);
				theMessage.Settings.SerializeToDisk(Path.Combine(BaseTarget, this.ConfigPath) + ".Template");

                if (theMessage.Names != null)
					theMessage.Names.SerializeToDisk(Path.Combine(BaseTarget, this.ConfigNamesPath));
			}
			if(FinishDebugging)
			{
				// Disposing turns the debugger off and drops BL, so the later UseDebugger call
				// throws and is swallowed.
				this.Dispose();
			}
			
			try
			{
				// The debugger stays on only for a debug variant that does not end the session.
				BL.UseDebugger(needDebugger && !FinishDebugging);
			}
			catch
			{}

			if(!NeedReinit)
			{
				MessageBox.Show("BL-InitTrigger failed! Try closing and reopening the plugin!");
			}
		}
		#endregion

		/// <summary>
		/// Turns the debugger off and releases the logic and path references before the base
		/// cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				BL.UseDebugger(false);
				BL = null;
				ConfigPath = null;
			}
			base.Dispose (disposing);
		}
		#region TypeComparator

		/// <summary>
		/// Compares the two names as strings first, so equal names need no type loading. Otherwise
		/// both types are loaded, throwing when one is not found. Checks run in order: identity,
		/// subclass either way, then interface either way. For example, IList against ICollection
		/// gives Implementor_Interface, because IList's interfaces include ICollection.
		/// </summary>
		TypeRelationship ITypeComparer.GetTypeRelationship(string Type1_AssemblyQualifiedName, string Type2_AssemblyQualifiedName)
		{
			if(Type1_AssemblyQualifiedName == Type2_AssemblyQualifiedName)
				return TypeRelationship.Identity;
			
			Type Type1 = Type.GetType(Type1_AssemblyQualifiedName, throwOnError: true, ignoreCase: true);
			Type Type2 = Type.GetType(Type2_AssemblyQualifiedName, throwOnError: true, ignoreCase: true);
			if(Type1 == Type2)
				return TypeRelationship.Identity;
			
			if(Type1.IsSubclassOf(Type2))
				return TypeRelationship.Derived_Base;
				
			if(Type2.IsSubclassOf(Type1))
				return TypeRelationship.Base_Derived;
				
			if(Type1.IsInterface)
			{
				List<Type> Interfaces = new List<Type>(Type2.GetInterfaces());
	
				if(Interfaces.Contains(Type1))
				    return TypeRelationship.Interface_Implementor;
	         
			}
			
	        if (Type2.IsInterface)
			{
				List<Type> Interfaces = new List<Type>(Type1.GetInterfaces());
	
				if(Interfaces.Contains(Type2))
				    return TypeRelationship.Implementor_Interface;
				
			}
			
			return TypeRelationship.None;
		}
		
		/// <summary>
		/// Loads the type reflection-only and returns its short Name without namespace.
		/// </summary>
		string ITypeComparer.GetTypeName(string AssemblyQualifiedName)
		{
			Type Type = Type.ReflectionOnlyGetType(AssemblyQualifiedName, throwIfNotFound: true, ignoreCase: true);
			return Type.Name;
		}

		bool ITypeComparer.Initializable(string AssemblyQualifiedName)
		{
			Type Type = Type.ReflectionOnlyGetType(AssemblyQualifiedName, throwIfNotFound: true, ignoreCase: true);

			// The result is just whether the type is marked serializable.
			bool returnValue = Type.IsSerializable;

			Type.GetConstructor(Type.EmptyTypes);
            
			Attribute.IsDefined(Type, typeof(System.ComponentModel.EditorAttribute));

			return returnValue;
		}
		
		/// <summary>
		/// With no buffer, a new empty container is built for the named type; otherwise the earlier
		/// container is read back from the buffer. After the modal editor closes, a null value
		/// gives "&lt;null&gt;" and clears the buffer. Otherwise the value's ToString is returned
		/// along with the re-serialised container.
		/// </summary>
		void ITypeComparer.InitType(string AssemblyQualifiedName, out string ValueAsString, ref byte[] ValueSerialized)
		{
			TypeInitContainer t;
			if (ValueSerialized == null)
			{
				Type Type = Type.GetType(AssemblyQualifiedName, throwOnError: true, ignoreCase: true);	
				t = new TypeInitContainer(Type);
			}
			else
			{
			    // The `as` cast yields null when the buffer holds some other memento type.
			    t = Memento.Memento.Deserializer.FromBuffer(ValueSerialized) as TypeInitContainer;
			}
			t.Editor();
            if (t.InitValue == null)
            {
                ValueAsString = "<null>";
                ValueSerialized = null;
                return;
            }
            ValueAsString = t.InitValue.ToString();
			ValueSerialized = ((Memento.Memento)t).SerializeToBuffer();
		}

		/// <summary>
		/// Returns the stored container with its value replaced by its string form, or null when
		/// the buffer holds no TypeInitContainer.
		/// </summary>
		IMemento ITypeComparer.InitType(string AssemblyQualifiedName, byte[] ValueSerialized)
		{
			var test = Memento.Memento.Deserializer.FromBuffer(ValueSerialized);

			TypeInitContainer m = test as TypeInitContainer;
			if(m != null)
			{
				m.InitValue = m.InitValue.ToString();
			}
			return m;
		}

		/// <summary>
		/// The editor updates the task in place; the task's resulting InitState is returned.
		/// </summary>
		byte[] ITypeComparer.EditTaskInitState(IConfigTaskInfo Task)
		{
			TaskInitStateEditor.Edit(Task);
			return Task.InitState;
		}

		#endregion
		public static bool RegisterProjectSaving(IPlugin Owner, BusinessLogicConfigCallback Callback, GetProjectStructurePathHandler PathHandler)
		{
			return false;
		}

        public static void UnregisterProjectSaving(IPlugin Owner)
        {
        }

        public delegate string GetProjectStructurePathHandler(string ProgrammStructurePath);
        /// <summary>
        /// Each Debug variant is its base value plus the Debug bit (1). For example, 6 + 1 = 7.
        /// </summary>
        public enum MessageType
		{
			Debug = 1,
			ResetBLWithMemento = 2,
			ResetBLWithMementoDebug = ResetBLWithMemento + Debug, // 3
			ResetBLWithMementoAndSave = 4,
            ResetBLWithMementoAndSaveDebug = ResetBLWithMementoAndSave + Debug, //5
			ResetBLToSaved = 6,
			ResetBLToSavedDebug = ResetBLToSaved + Debug, // 7
			ConfigCancel = 8,
			/// <summary>
			/// 8 + 6 = 10; the switch treats it as its own case, not as a flag test.
			/// </summary>
			ConfigCancelAndResetToSaved = ConfigCancel + ResetBLToSaved, // 10
			ConfigExitAndApply = 12
        }

        /// <summary>
        /// Serializable so the message can be passed by value to the callback.
        /// </summary>
        [Serializable]
		public sealed class BLConfigCallbackMessage
	    {
	    	internal MessageType MessageType;
	    	internal IxvoTia.OfficeKit.Memento.IMemento Settings;
            internal IxvoTia.OfficeKit.Memento.IMemento Names;

			public BLConfigCallbackMessage (MessageType MessageType, IMemento Settings)
			{
				this.MessageType = MessageType;
				this.Settings = Settings;
			}

            public BLConfigCallbackMessage(MessageType MessageType, IMemento Settings, IMemento Names)
                : this(MessageType, Settings)
            {
                this.Names = Names;
            }
	    }
	}

	/// <summary>
	/// A memento holding one initial value and the type that its editor is built for.
	/// </summary>
	[Serializable]
	internal sealed class TypeInitContainer : NoInternalDataMemento, ITypeInitContainer
	{
		Type InitValueType;
		object _InitValue;

		internal TypeInitContainer(Type InitValueType)
		{
			this.InitValueType = InitValueType;
		}

		public TypeInitContainer(object Value, Type InitValueType) : this(InitValueType)
		{
			this._InitValue = Value;
		}

		public override System.Type MementoOwnerType {
			get { return typeof(TypeInitContainer); }
		}
		 
		public object InitValue
		{
			get { return _InitValue; }
			set { _InitValue = value; }
		}

		/// <summary>
		/// Builds a TypeInitContainerEditor for the stored type through reflection, passes in the
		/// current value, shows the dialog and reads the value back. For strings left null, the
		/// user can choose string.Empty instead.
		/// </summary>
		public void Editor()
		{
			Type GenericForm = typeof(TypeInitContainerEditor<>);
			object InitContainterFormImpl = Activator.CreateInstance(GenericForm.MakeGenericType(InitValueType));
			(InitContainterFormImpl as ITypeInitContainer).InitValue = _InitValue;
			(InitContainterFormImpl as ITypeInitContainer).Editor();
			this.InitValue = (InitContainterFormImpl as ITypeInitContainer).InitValue;
			if(InitValueType == typeof(string) && this.InitValue == null)
			{
				if(MessageBox.Show("Use string.Empty instead of null?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
					this.InitValue = string.Empty;
			}
		}

		public override System.Collections.Generic.IEnumerable<gnesteddel> GetNestedData ()
		{
			// The nested data is a single delegate that reads InitValue when it is called.
			yield return new gnesteddel(() => InitValue);
		}
	}

    /// <summary>
    /// Typed editor state for one value; the untyped InitValue converts between object and
    /// TypeToEdit.
    /// </summary>
    public sealed class TypeInitContainerEditor<TypeToEdit> : ITypeInitContainer
    {
        private TypeToEdit _TypedInitValue;

        public TypeToEdit TypedInitValue
        {
            get { return _TypedInitValue; }
            set { _TypedInitValue = value; }
        }

        public void Editor()
        {
            // The dialog is modal, and the form is disposed once it closes.
            using (TypeInitContainerEditorForm Form = new TypeInitContainerEditorForm(this))
            {
                Form.ShowDialog();
            }
        }

        object ITypeInitContainer.InitValue
        {
            get
            {
                return _TypedInitValue;
            }
            set
            {
                try
                {
                    // If the cast fails, the previous value is kept and a message box shows it.
                    _TypedInitValue = (TypeToEdit)value;
                }
                catch
                {
                    MessageBox.Show(string.Format("Setting InitValue failed. Value is now {1}", Environment.NewLine, _TypedInitValue == null ? "null" : _TypedInitValue.ToString()));
                }
            }
        }
    }
}
