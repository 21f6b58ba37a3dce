/*
 * Provides four workflow tasks that copy property values between configured accessors when the
 * platform raises an event. Each task overrides Invoke, fetches its accessors by Parameters index
 * through the base indexer, and returns a FlowDescision that tells the caller which side was
 * written. The one-way binder always copies the event's parent value into a single target. The
 * two-way and combo box binders set a per-instance flag for the length of Invoke, so a nested
 * Invoke returns NoFlowAction instead of writing back. The combo box binders also push a data
 * source and display member onto the list as they sync the selection.
 */
using System;

using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.Business.TypeDescription;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.DebugHelpers;
using ChoiceBusinessObject = IxvoTia.OfficeKit.Business.BusinessObjects.BusinessClassBase.ChoiceBusinessObject;


namespace KIT.GlobalTasks.Binding
{
    /// <summary>
    /// This Plugin executes Value Bindings based on Events
    /// </summary>
            /// 
            /// Source Event must be ProvideValue
            /// Target will be set
            /// Unidirectional Binding
    [TaskDescriptionAttribute("Allows Binding one Property to another based on a ProvideValue Event of the Source Property")]
    [TaskEventAttribute(null, null, typeof(object), EventAccessCategory.ProvideValueEvent, "ParentProperties Value of the Event is copied to Target Parameter")]
    [TaskParameterAttribute((int)Parameters.BindingTarget, typeof(object), true, false, true, "Target for Binding")]
    [TaskFlowDescisionAttribute(FlowDescision.EventSuccessfull, "not used")]
    public sealed class ValueEventToTargetBinder : OfficeKit.IxvoTia.GlobalTasks.OfficeKit_GlobalTasks_Task
    {
        /// <summary>
        /// Each value is the index used both in the TaskParameterAttribute above and in the
        /// this[...] lookups in Invoke, so the two must stay in step.
        /// </summary>
        internal enum Parameters : int
        {
            BindingTarget = 0
        }
        public ValueEventToTargetBinder()
        {
        }
        /// <summary>
        /// Reads the value of the property that raised the event and converts it with
        /// Convert.ChangeType to the target's declared PropertyType before writing it. The value
        /// must be IConvertible and convertible to that type, or ChangeType throws.
        /// </summary>
        public override IxvoTia.OfficeKit.Business.Logic.FlowDescision Invoke(IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IEventAccess EventArgs)
        {
            ((IPropertyAccessSetValue)this[(int)Parameters.BindingTarget]).Value = Convert.ChangeType(((IPropertyAccessGetValue)EventArgs.ParentPropertyAccess).Value, this[(int)Parameters.BindingTarget].PropertyType);
            // Success is returned whenever the write completes, even if the value was unchanged.
            return FlowDescision.EventSuccessfull;
        }
    }
    

    /// <summary>
    /// This Plugin executes Value Bindings based on Events
    /// </summary>
    [TaskDescriptionAttribute("Allows Binding two Properties to each other based on their ProvideValue Events.")]
    [TaskEventAttribute(null, null, null, EventAccessCategory.Initialization, "Triggers Initialization")]
    [TaskEventAttribute(null, null, typeof(object), EventAccessCategory.ProvideValueEvent, "ParentProperties Value of the Event is copied to Target Parameter")]
    [TaskParameterAttribute((int)Parameters.BindingTarget1, typeof(object), true, true, true, "GUITarget for Binding")]
    [TaskParameterAttribute((int)Parameters.BindingTarget2, typeof(object), true, true, true, "DBTarget/Source for Binding")]
    [TaskFlowDescisionAttribute(FlowDescision.NoFlowAction, "no binding occurred")]
    [TaskFlowDescisionAttribute(FlowDescision.EventSuccessfull, "bound to Target1")]
    [TaskFlowDescisionAttribute(FlowDescision.UnsuccessfulValidation, "bound to Target2")]
    [TaskFlowDescisionAttribute(FlowDescision.AbortEvent, "bound to both Targets")]
    public sealed class BidirectionalValueEventToTargetBinder : OfficeKit.IxvoTia.GlobalTasks.OfficeKit_GlobalTasks_Task
    {
        internal enum Parameters : int
        {
            BindingTarget1 = 0,
            BindingTarget2 = 1
        }
        /// <summary>
        /// True only while Invoke runs; the finally block clears it even when a write throws.
        /// </summary>
        bool RecursionLocked;

        public BidirectionalValueEventToTargetBinder()
        {
        }
        /// <summary>
        /// On Initialization, copies Target2 into Target1. On any other event, writes the parent
        /// value into whichever targets did not raise the event and encodes which ones it wrote in
        /// the returned FlowDescision.
        /// </summary>
        public override IxvoTia.OfficeKit.Business.Logic.FlowDescision Invoke(IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IEventAccess EventArgs)
        {
            if (RecursionLocked == true)
            {
                return FlowDescision.NoFlowAction;
            }
            // Set only after the check above, so the nested call that found the lock leaves it for
            // the outer call's finally to clear.
            RecursionLocked = true;
            try
            {                
                // The as casts yield null when a parameter is not configured or does not support
                // both get and set, and later steps test for that null.
                IPropertyAccessGetSetValue Access1 = this[(int)Parameters.BindingTarget1] as IPropertyAccessGetSetValue;
                IPropertyAccessGetSetValue Access2 = this[(int)Parameters.BindingTarget2] as IPropertyAccessGetSetValue;

                // Initialization copies in one direction only, from Target2 into Target1.
                if (EventArgs.EventCategory == EventAccessCategory.Initialization)
                {                   
                    if (Access2 == null)
                    {
                        // no Target configured on binding -> done
                        return FlowDescision.NoFlowAction;
                    }

                    //Update sourceproperty                         
                    object Value = BL_DEBUG.GetValue(Access2);
                    // Target1's current value is read so that an unchanged value causes no write
                    // and so no change on the target.
                    object OldValue = BL_DEBUG.GetValue(Access1);
                    if (object.Equals(OldValue,Value))
                    {
                        // no change -> done
                        return FlowDescision.NoFlowAction;
                    }
                    // Fire Only Changed Event                    
                    Type targetType = Access1.PropertyType;

                    // For example, a null Target2 value with an int Target1 leaves Target1
                    // untouched rather than resetting it to 0.
                    if (( Value == null ) && ( targetType.IsValueType ))
                    {
                        // no real changes -> done
                        return FlowDescision.NoFlowAction;
                    }

                    // An assignable value is written as is. Anything else goes through
                    // Convert.ChangeType: an int 5 into a string target becomes "5".
                    if ((Value != null) && targetType.IsAssignableFrom(Value.GetType()))
                    {
                        BL_DEBUG.SetValue(Access1, Value);
                    }
                    else
                    {
                        BL_DEBUG.SetValue(Access1, Convert.ChangeType(Value, targetType));
                    }
                    return FlowDescision.EventSuccessfull;
                }
                              
                // In the event path, the parent value is the source for both targets.
                IPropertyAccess parentProperty = EventArgs.ParentPropertyAccess;
                object parentPropertyValue = BL_DEBUG.GetValue((IPropertyAccessGetValue)parentProperty);
                // Bit 1 records a write to Target1 and bit 2 a write to Target2. The switch below
                // maps the sum to a FlowDescision.
                int Ticker = 0;
                // Accessors are compared with object.Equals, so the target that raised the event
                // is never written back to.
                if ((Access1 != null) && (!object.Equals(Access1, parentProperty)))
                {
                    object OldValue = BL_DEBUG.GetValue(Access1);
                    // Asign opposit Value
                    Type targetType = Access1.PropertyType;
                    object val = parentPropertyValue;
                    // An unchanged Target1 returns at once, and Target2 is then not examined in
                    // this call.
                    if ( object.Equals( OldValue, val ) )
                    {
                        // no change anymore -> done
                        return FlowDescision.NoFlowAction;
                    }
                    // A null val with a value-type target gets the type's default, as for Target2.
                    if ((val == null && ! targetType.IsValueType)|| (val != null && targetType.IsAssignableFrom(val.GetType()))) 
                    {
                        // A null is written directly only to a reference-type target. Any value
                        // whose runtime type is assignable is written unchanged.
                        BL_DEBUG.SetValue(Access1, val);
                    }
                    else if (val == null)
                    {
                        // Activator.CreateInstance on a value type gives its default, for example
                        // 0 for int.
                        BL_DEBUG.SetValue(Access1, Activator.CreateInstance(targetType));
                    }
                    else if (val is IConvertible )
                    {
                        // Convertible values are changed to the target type, for example a string
                        // "12" into an int target becomes 12.
                        BL_DEBUG.SetValue(Access1, Convert.ChangeType(val, targetType));
                    }
                    else
                    {
                        // try to asign from secondary source
                        val = BL_DEBUG.GetValue(Access2);

                        
                        // The fallback takes Target2's current value instead of the event value
                        // and applies the same unchanged-value check.
                        if (object.Equals(OldValue, val))
                        {
                            // no change anymore -> done
                            return FlowDescision.NoFlowAction;
                        }

                        if ((val == null && !targetType.IsValueType) || (targetType.IsAssignableFrom(val.GetType())))
                        {
                            BL_DEBUG.SetValue(Access1, val);
                        }
                        else
                        {
                            BL_DEBUG.SetValue(Access1, Convert.ChangeType(val, targetType));
                        }

                        // This path returns before the Target2 block, so Target2 is not written.
                        return FlowDescision.EventSuccessfull;
                    }
                    Ticker++;
                }
                // Mirrors the Target1 block for Target2, using the same event value.
                if ((Access2 != null) && (!object.Equals(Access2, parentProperty)))
                {
                    // Asign opposit Value

                    object OldValue2 = BL_DEBUG.GetValue(Access2);
                  
                    Type targetType = Access2.PropertyType;
                    object val = parentPropertyValue;
                    // An unchanged Target2 returns NoFlowAction even when Target1 was already
                    // written above, so that write is not reported.
                    if (object.Equals(OldValue2, val))
                    {
                        // no change anymore -> done
                        return FlowDescision.NoFlowAction;
                    }
                    // Workaround
                    if ((val == null && ! targetType.IsValueType)
                        || (val != null && targetType.IsAssignableFrom(val.GetType())))
                    {
                        BL_DEBUG.SetValue(Access2,val );
                    }
                    else if (( val == null ) && ( targetType.IsValueType ))
                    {
                        // Set Default Value
                        BL_DEBUG.SetValue(Access2,Activator.CreateInstance(targetType));
                    }
                    else
                    {
                        // Values that are neither null nor assignable are passed to
                        // Convert.ChangeType, which throws if no conversion exists.
                        BL_DEBUG.SetValue(Access2, Convert.ChangeType(val, targetType));
                    }
                    Ticker += 2;
                }
                
                // For example, an event from Target1 with a new value writes only Target2, so
                // Ticker is 2 and the result is UnsuccessfulValidation. An event from a third
                // property that changes both gives 3, which maps to AbortEvent.
                switch (Ticker)
                {
                    case 1:
                        return FlowDescision.EventSuccessfull;
                    case 2:
                        return FlowDescision.UnsuccessfulValidation;
                    case 3:
                        return FlowDescision.AbortEvent;
                    default:
                        return FlowDescision.NoFlowAction;
                
                }
            }
            finally
            {
                RecursionLocked = false;
            }
        }
    }
    /// <summary>
    /// Keeps a combo box's integer selection and a choice object's ChoiceIndex in step. The
    /// choice's Choices collection becomes the combo box data source, and the display member is set
    /// to a fixed property name.
    /// </summary>
    [TaskParameterAttribute((int)ComboBoxIDValueBinder.Parameters.ComboBoxSelectedIndex, typeof(int), true, true, false, "ComboBox.SelectedIndex for Binding")]
    [TaskParameterAttribute((int)ComboBoxIDValueBinder.Parameters.ChoiceBindingTarget, typeof(ChoiceBusinessObject), false, true, false, "ID_BindingTarget for Binding")]
    [TaskParameterAttribute((int)ComboBoxIDValueBinder.Parameters.DisplayMember, typeof(string), true, false, false, "ComboBox.DisplayMember: Property of Source to use for Display")]
    [TaskParameterAttribute((int)ComboBoxIDValueBinder.Parameters.SourceTarget, typeof(object), true, false, false, "ComboBox.DataSource for DropDown")]
    [TaskFlowDescisionAttribute(FlowDescision.NoFlowAction, "no binding occurred")]
    [TaskFlowDescisionAttribute(FlowDescision.EventSuccessfull, "bound to ComboBox Value")]
    [TaskFlowDescisionAttribute(FlowDescision.UnsuccessfulValidation,"bound to ID BindingTarget")]   
    [TaskFlowDescisionAttribute(FlowDescision.AbortEvent, "bound to Both")]
    [TaskDescriptionAttribute("Allows Binding an Index Property to the ValueMember of a ComboBox, while Displaying the Displaymember of the given Source")]
    [TaskEventAttribute(null, null, null, EventAccessCategory.Initialization,"the Event used to trigger Initialization")]
    [TaskEventAttribute(null, null, typeof(object), EventAccessCategory.ProvideValueEvent, "ParentProperties Value of the Event is copied to Target Parameter")]
    public sealed class ComboBoxIDValueBinder : OfficeKit.IxvoTia.GlobalTasks.OfficeKit_GlobalTasks_Task
    {
        internal enum Parameters : int
        {
            ComboBoxSelectedIndex = 0,
            ChoiceBindingTarget = 1,
            DisplayMember = 2,
            SourceTarget = 3        
        }
        // Set by Initialize. It is checked only when an int value arrives, so the list source is
        // loaded once before the first sync; the null-value and non-matching paths reinitialize
        // every time.
        bool Initialized;
        bool RecursionLocked;

        public ComboBoxIDValueBinder()
        {
        }
        // Matching events either reinitialize the list when no int value arrives or copy the int
        // index to the side that did not raise the event. All other events only reinitialize.
        public override IxvoTia.OfficeKit.Business.Logic.FlowDescision Invoke(IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IEventAccess EventArgs)
        {
            if (RecursionLocked == true)
            {
                return FlowDescision.NoFlowAction;
            }
            IPropertyAccess ComboBoxTarget = this[(int)Parameters.ComboBoxSelectedIndex];
            IPropertyAccess ChoiceTarget = this[(int)Parameters.ChoiceBindingTarget];

            // The choice object is read before the lock and the branch, so every path below,
            // including Initialize, works on this one instance.
            ChoiceBusinessObject choiceValue = (ChoiceBusinessObject)((IPropertyAccessGetValue)ChoiceTarget).Value;
            RecursionLocked = true;
            try
            {
                // the list's own change comes as the window's Binder/UiEventOnValueChanged event, not as ProvideValueEvent
                if (EventArgs.EventCategory == EventAccessCategory.ProvideValueEvent || object.Equals(EventArgs.ParentPropertyAccess, ComboBoxTarget))
                {
                    IPropertyAccessGetValue ParentProperty = EventArgs.ParentPropertyAccess as IPropertyAccessGetValue;
                    object ProvidedValue = null;
                    if (ParentProperty != null)
                    {
                        // A choice object as the event value is reduced to its ChoiceIndex so that
                        // both sides are compared and written as an int.
                        ProvidedValue = ParentProperty.Value;
                        // Workaround for Bug
                        if (ProvidedValue is ChoiceBusinessObject)
                        {
                            ProvidedValue = ((ChoiceBusinessObject)ProvidedValue).ChoiceIndex;
                        }
                    }

                    // The first int value sets up the source while keeping the current combo
                    // selection. A null or non-int value reloads the source, takes the selection
                    // from the choice, and returns without syncing.
                    if (( ProvidedValue != null ) && ( ProvidedValue is int ))
                    {
                        if (Initialized == false)
                        {
                            Initialize(choiceValue, true);
                        }
                    }
                    else
                    {
                        Initialize(choiceValue, false);
                        // Event does not trigger other events. only initialization allowed
                        return FlowDescision.EventSuccessfull;
                    }

                    int Ticker = 0;
                    // The combo box is written unless it raised the event. The unboxing cast is
                    // valid because the branch above returned for anything other than int.
                    if ((ComboBoxTarget != null) && !object.Equals(ComboBoxTarget, ParentProperty))
                    {
                        // update sourceproperty (int)ChoiceIndex  -> ComboBoxBinding
                        // get Value from Indexerproperties
                        ((IPropertyAccessSetValue)ComboBoxTarget).Value = (int)ProvidedValue;
                        Ticker++;
                    }
                    // The choice is written only when its object exists and its accessor was not
                    // the event source.
                    if ((choiceValue != null) && !object.Equals(ChoiceTarget, ParentProperty))
                    {
                        // update sourceproperty (int)ChoiceIndex  -> ChoiceProperty
                        choiceValue.ChoiceIndex =((int)ProvidedValue);
                        Ticker+=2;
                    }


                    // Uses the same bit encoding as the two-way binder: 1 is the combo box, 2 is
                    // the choice, and 3 is both.
                    switch (Ticker)
                    {
                        case 1:
                            return FlowDescision.EventSuccessfull;
                        case 2:
                            return FlowDescision.UnsuccessfulValidation;
                        case 3:
                            return FlowDescision.AbortEvent;
                        default:
                            return FlowDescision.NoFlowAction;

                    }
                }
                else
                {
                    // For other events, such as Initialization, the list source is reloaded and
                    // the selection is taken from the choice's ChoiceIndex.
                    Initialize(choiceValue, false);
                    return FlowDescision.NoFlowAction;
                }
            }
            finally
            {
                RecursionLocked = false;
            }
        }
        // The order matters: the current selection is read before the data source is replaced.
        // When ValueProvided is true, that saved selection is written back after the swap;
        // otherwise the choice's ChoiceIndex is used.
        void Initialize(ChoiceBusinessObject ChoiceTarget, bool ValueProvided)
        {
            IPropertyAccessGetSetValue ComboSelectionValue = this[(int)Parameters.ComboBoxSelectedIndex] as IPropertyAccessGetSetValue;
            IPropertyAccessSetValue ChoiceDisplay = this[(int)Parameters.DisplayMember] as IPropertyAccessSetValue;            
            IPropertyAccessSetValue ComboboxSource = this[(int)Parameters.SourceTarget] as IPropertyAccessSetValue;
           
            object val = null;
            if (ValueProvided)
            {
                val = ComboSelectionValue.Value;
            }
            
            ComboboxSource.Value = ChoiceTarget.Choices;
            // The display member is a fixed property name, not the value of a parameter.
            ChoiceDisplay.Value = "Bezeichnung";

            if (!ValueProvided )
            {
                // Update with new Source as provided value is null
                ComboSelectionValue.Value = ChoiceTarget.ChoiceIndex;
            }
            else
            {
                ComboSelectionValue.Value = val;
            }

            // Any path that calls Initialize sets this flag, so later int events skip the initial
            // setup.
            Initialized = true;

        }
    }
    // Binds a combo box's selected value to a value on the data side. On every call it first
    // mirrors the data source, display member name and value member name from their source
    // parameters onto the combo box's binding targets, then syncs the selected value.
    [TaskParameterAttribute((int)ComboBoxValueBinder_Free.Parameters.ComboBoxSelectedValue, typeof(object), true, true, false, "ComboBox.SelectedIndex for Binding")]
    [TaskParameterAttribute((int)ComboBoxValueBinder_Free.Parameters.DBSelectedValue, typeof(object), true, true, false, "Integer DB.SelectedIndex for Binding")]
    [TaskParameterAttribute((int)ComboBoxValueBinder_Free.Parameters.ComboBoxSource, typeof(object), true, true, false, "ComboBox.DataSource for DropDown")]
    [TaskParameterAttribute((int)ComboBoxValueBinder_Free.Parameters.DBSource, typeof(object), false, true, false, "DB.DataSource for DropDown")]
    [TaskParameterAttribute((int)ComboBoxValueBinder_Free.Parameters.ComboBoxDisplayMember, typeof(string), true, true, false, "ComboBox.DisplayMember: BindingTarget for DisplayMember")]
    [TaskParameterAttribute((int)ComboBoxValueBinder_Free.Parameters.DisplayMember, typeof(string), false, true, false, "DisplayMember: Name of the Property used for Display")]
    [TaskParameterAttribute((int)ComboBoxValueBinder_Free.Parameters.ComboBoxValueMember, typeof(string), true, true, false, "ComboBox.ValueMember: BindingTarget for ValueMember")]
    [TaskParameterAttribute((int)ComboBoxValueBinder_Free.Parameters.ValueMember, typeof(string), false, true, false, "ValueMember: Name of the Property used as Value")]
    [TaskFlowDescisionAttribute(FlowDescision.EventSuccessfull, "ChangedEventBinding to ComboBox Value")]
    [TaskFlowDescisionAttribute(FlowDescision.UnsuccessfulValidation, "ChangedEventBinding to DB Value")]
    [TaskFlowDescisionAttribute(FlowDescision.AbortEvent, "initialized ComboBox from Db")]
    [TaskDescriptionAttribute("Allows Binding an Index Property to the ValueMember of a ComboBox, while Displaying the Displaymember of the given Source")]
    [TaskEventAttribute(null, null, null, EventAccessCategory.Initialization,"the Event used to trigger Initialization")]
    [TaskEventAttribute(null, null, typeof(object), EventAccessCategory.ProvideValueEvent, "ParentProperties Value of the Event is copied to Target Parameter")]
    public sealed class ComboBoxValueBinder_Free : OfficeKit.IxvoTia.GlobalTasks.OfficeKit_GlobalTasks_Task
    {
        internal enum Parameters : int
        {
            ComboBoxSelectedValue = 0,
            DBSelectedValue = 1,
            ComboBoxSource = 2,
            DBSource = 3,           
            ComboBoxDisplayMember = 4,
            DisplayMember = 5,
            ComboBoxValueMember = 6,      
            ValueMember = 7
        }
        // Guards against re-entry. It is set just before the first write in Invoke and cleared in
        // finally.
        bool IsRecursiveCall;

        public ComboBoxValueBinder_Free()
        {
        }
        public override IxvoTia.OfficeKit.Business.Logic.FlowDescision Invoke(IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IEventAccess EventArgs)
        {
            // A nested call made while the outer call writes below returns at once and changes
            // nothing.
            if ( IsRecursiveCall == true )
            {
                return FlowDescision.NoFlowAction;
            }
            try
            {
                IPropertyAccessGetSetValue Cmb = this[(int)Parameters.ComboBoxSelectedValue] as IPropertyAccessGetSetValue;
                IPropertyAccessGetSetValue Bnd = this[(int)Parameters.DBSelectedValue] as IPropertyAccessGetSetValue;

                IPropertyAccessGetValue SBPropertyCmbSource = this[(int)Parameters.DisplayMember] as IPropertyAccessGetValue;
                IPropertyAccessGetSetValue SPropertyCmbSourceProp = this[(int)Parameters.ComboBoxDisplayMember] as IPropertyAccessGetSetValue;
                IPropertyAccessGetValue SBPropertyCmbValue = this[(int)Parameters.ValueMember] as IPropertyAccessGetValue;
                IPropertyAccessGetSetValue SPropertyCmbValueProp = this[(int)Parameters.ComboBoxValueMember] as IPropertyAccessGetSetValue;
                IPropertyAccessGetValue SBPropertyAux = this[(int)Parameters.DBSource] as IPropertyAccessGetValue;
                IPropertyAccessGetSetValue SPropertyAux = this[(int)Parameters.ComboBoxSource] as IPropertyAccessGetSetValue;

                // The three source values are read before the flag is set, and each is compared
                // with its combo box counterpart before being written.
                object AuxValue = SBPropertyAux.Value;

                // The as casts turn non-string member names into null, which string.Equals then
                // compares like any other string.
                string vmString = SBPropertyCmbValue.Value as string;
                string cmstring = SBPropertyCmbSource.Value as string;

                // setzen wenn notwendig
                IsRecursiveCall = true;

                // Bei Bedarf Strings aktualisieren 
                if (!string.Equals(vmString, (string)SPropertyCmbValueProp.Value)) {
                    // Only a differing value is written, so an unchanged name causes no change on
                    // the combo box property.
                    SPropertyCmbValueProp.Value = vmString;
                }                   

                if (!string.Equals(cmstring, (string)SPropertyCmbSourceProp.Value)) {
                    SPropertyCmbSourceProp.Value = cmstring;
                }

                // The data source is compared with object.Equals, so the same list object, or one
                // its Equals treats as equal, is not reassigned.
                if (!object.Equals(AuxValue, SPropertyAux.Value))
                {
                    SPropertyAux.Value = AuxValue;
                }
                    
                if (EventArgs.EventCategory == EventAccessCategory.ProvideValueEvent)
                {
                    // Int to DB     
                    IPropertyAccessGetValue Parent = EventArgs.ParentPropertyAccess as IPropertyAccessGetValue;
                    // A change from the combo box goes to the data side, labelled by the
                    // attributes as the DB binding.
                    if (object.Equals(Parent,Cmb)) {
                        Bnd.Value = Cmb.Value;
                        return FlowDescision.UnsuccessfulValidation;
                    }
                    // A change from the data side goes to the combo box selection.
                    if (object.Equals(Parent,Bnd)) {
                        Cmb.Value = Bnd.Value;
                        return FlowDescision.EventSuccessfull;
                    }
                }

                // For any other event, or a ProvideValue from a third property, the data value is
                // copied into the combo box. AbortEvent is the label for this initialization path.
                Cmb.Value = Bnd.Value;
                return FlowDescision.AbortEvent;
            }
            finally
            {
                IsRecursiveCall = false;
            }
        }
       
    }
}
