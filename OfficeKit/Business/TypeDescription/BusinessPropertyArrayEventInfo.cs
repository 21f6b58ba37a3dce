using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace IxvoTia.OfficeKit.Business.TypeDescription
{
    /// <summary>
    /// Helperclass for Furnishing Childnodes with an valid Event-List
    /// </summary>
    public static class BusinessEventArrays
    {
        /// <summary>
        /// Valid types of Events
        /// </summary>
        public enum EventTypes
        {
            /// <summary>Valid for Array-Events: Fires before the current Value will be obtained</summary>
            beforeGet,
            /// <summary>Valid for Array-Events: Fires after the current Value has been obtained</summary>
            afterGet,


            /// <summary>Valid for Array-Events: Fires before the a Value will be changed by Code</summary>
            beforeChange,
            /// <summary>Valid for Array-Events: Fires after a Value has been changed by Code</summary>
            afterChange,


            /// <summary>Valid for Array-Events: Fires if an inner Content has been changed - can be seen as a Change-Bubbler</summary>
            contentChanged,


            /// <summary>Valid for Array-Events: Fires after the given Value of an Property has been validated</summary>
            validated,

            /// <summary>Valid for Array-Events: Fires if a given property should be validated</summary>
            validating
        }

        /// <summary>
        /// returns the matching BusinessArrayEventInfo-Object for the given EventType
        /// </summary>
        /// <param name="EventArray">The Array that hosts the delegate</param>
        /// <param name="Name">the exposed Name of the Event</param>
        /// <param name="EventTypeIndex">the DelegateType-Index</param>
        /// <param name="EventIndex">the Index of the Event</param>
        /// <returns></returns>
        public static EventInfo GetEventInfo(IBusinessEventArrays EventArray, string Name, int EventTypeIndex, int EventIndex)
        {
            // The closed generic type is built from the args type that the array reports for
            // EventTypeIndex. That type must derive from EventArgs, or MakeGenericType throws.
            Type ordType = typeof(BusinessArrayEventInfo<>).MakeGenericType
                (
                    EventArray.GetEventArgsType(EventTypeIndex)
                );

            // Activator finds the public (string, int, int) constructor, so Name, EventTypeIndex
            // and EventIndex must stay in that order.
            EventInfo ei = (EventInfo)Activator.CreateInstance
             (
                 ordType,
                 Name, EventTypeIndex, EventIndex
             );
            return ei;

        }

        /// <summary>
        /// returns the matching BusinessArrayEventInfo-Object for the EventArgsType
        /// </summary>
        /// <typeparam name="EventArgsType">the EventArgs-Type of the current Event</typeparam>
        /// <param name="Name">the exposed Name of the Event</param>
        /// <param name="EventTypeIndex">the DelegateType-Index</param>
        /// <param name="EventIndex">the Index of the Event</param>
        /// <returns></returns>
        public static EventInfo GetEventInfo<EventArgsType>(string Name, int EventTypeIndex, int EventIndex) where EventArgsType:EventArgs
        {
            // Use this overload when the args type is known at compile time; it needs no
            // reflection.
            return new BusinessArrayEventInfo<EventArgsType>
                (
                    Name, EventTypeIndex, EventIndex
                );
        }

        /// <summary>
        /// Delegate for Generic Constructor(instead of Reflection)
        /// </summary>
        /// <typeparam name="EventArgsType"></typeparam>
        /// <param name="Name"></param>
        /// <param name="EventTypeIndex"></param>
        /// <param name="EventIndex"></param>
        /// <returns></returns>
        public delegate EventInfo GetEventInfoDelegate<EventArgsType>(string Name, int EventTypeIndex, int EventIndex) where EventArgsType : EventArgs;
    }

    /// <summary>
    /// EventInfo for BusinessClass-Children
    /// </summary>
    /// <typeparam name="EventArgsType"></typeparam>
    sealed class BusinessArrayEventInfo<EventArgsType> : EventInfo where EventArgsType : EventArgs
    {
        /// <summary>
        /// Two-index address of the handler slot inside IBusinessEventArrays. Add and remove both
        /// pass it unchanged.
        /// </summary>
        int DelegateArrayIndex;
        int DelegateArrayType;
        MethodInfo MyAddMethod;
        MethodInfo MyRemoveMethod;

        /// <summary>
        /// Constructor for BusinessClass-Children
        /// </summary>
        /// <param name="Name">Name of the Event</param>
        /// <param name="DelegateArrayType">DelegateType-Index</param>
        /// <param name="DelegateArrayIndex">EventIndex</param>
        public BusinessArrayEventInfo(string Name, int DelegateArrayType, int DelegateArrayIndex)
        {
            _Name = Name;
            this.DelegateArrayIndex = DelegateArrayIndex;
            this.DelegateArrayType = DelegateArrayType;
            // Built once per event info and returned whatever nonPublic asks for.
            MyAddMethod = new BusinessChildEventMethodInfo(AddMethodWrapper);
            MyRemoveMethod = new BusinessChildEventMethodInfo(RemoveMethodWrapper);
        }

        #region MethodFunctions
        public override MethodInfo GetAddMethod(bool nonPublic)
        {
            return MyAddMethod;
        }
        public override MethodInfo GetRemoveMethod(bool nonPublic)
        {
            return MyRemoveMethod;
        }
        public override MethodInfo GetRaiseMethod(bool nonPublic)
        {
            // No raise method is exposed; callers get null.
            return null;
        }

        //These methods are invoked from "Add" methods of our event info. 
        void AddMethodWrapper(IBusinessEventArrays Target, EventHandler<EventArgs> Handler)
        {
            Target.AddHandler(DelegateArrayType, DelegateArrayIndex, Handler);
        }
        //These methods are invoked from "Remove" methods of our event info. 
        void RemoveMethodWrapper(IBusinessEventArrays Target, EventHandler<EventArgs> Handler)
        {
            Target.RemoveHandler(DelegateArrayType, DelegateArrayIndex, Handler);
        }

        delegate void EventMethodCall(IBusinessEventArrays Target, EventHandler<EventArgs> Handler);
        /// <summary>
        /// Wraps an add or remove delegate as a MethodInfo. Only Invoke and GetParameters answer;
        /// every other override throws, so callers must use only those two.
        /// </summary>
        sealed class BusinessChildEventMethodInfo : MethodInfo
        {
            EventMethodCall method;
            ParameterInfo[] parameters;

            public BusinessChildEventMethodInfo(EventMethodCall method)
            {
                this.method = method;
                this.parameters = BusinessChildEventParameterInfo.CreateParameterInfos
                    (
                        new Type[]
                            {
                                typeof(IBusinessEventArrays),
                                typeof(EventHandler<EventArgsType>)
                            }
                    );
            }
            public override object Invoke(object obj, BindingFlags invokeAttr, Binder binder, object[] parameters, CultureInfo culture)
            {
                // EventInfo.AddEventHandler and RemoveEventHandler pass the target as obj and the
                // handler as the only argument. Null is returned because add and remove return
                // nothing.
                method((IBusinessEventArrays)obj, ToBaseHandler((EventHandler<EventArgsType>)parameters[0]));
                return null;
            }

            static readonly System.Runtime.CompilerServices.ConditionalWeakTable<EventHandler<EventArgsType>, EventHandler<EventArgs>> Wrappers = new System.Runtime.CompilerServices.ConditionalWeakTable<EventHandler<EventArgsType>, EventHandler<EventArgs>>();

            // Returns one stable base-args delegate per handler instance, so remove finds the delegate that add stored;
            // an entry lives only as long as its handler.
            static EventHandler<EventArgs> ToBaseHandler(EventHandler<EventArgsType> handler)
            {
                EventHandler<EventArgs> direct = (object)handler as EventHandler<EventArgs>;
                if (handler == null || direct != null) return direct;
                lock (Wrappers)
                {
                    EventHandler<EventArgs> wrapper;
                    if (!Wrappers.TryGetValue(handler, out wrapper))
                    {
                        wrapper = delegate(object sender, EventArgs e) { handler(sender, (EventArgsType)e); };
                        Wrappers.Add(handler, wrapper);
                    }
                    return wrapper;
                }
            }

            public override MethodInfo GetBaseDefinition()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override ICustomAttributeProvider ReturnTypeCustomAttributes
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public override MethodAttributes Attributes
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public override MethodImplAttributes GetMethodImplementationFlags()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override ParameterInfo[] GetParameters()
            {
                return parameters;
            }

            public override RuntimeMethodHandle MethodHandle
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public override Type DeclaringType
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public override object[] GetCustomAttributes(Type attributeType, bool inherit)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override object[] GetCustomAttributes(bool inherit)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override bool IsDefined(Type attributeType, bool inherit)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override string Name
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public override Type ReflectedType
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }
            sealed class BusinessChildEventParameterInfo : ParameterInfo
            {
                internal static ParameterInfo[] CreateParameterInfos(Type[] ParameterTypes)
                {
                    ParameterInfo[] Result = new ParameterInfo[ParameterTypes.Length];
                    for (int i = 0; i < ParameterTypes.Length; i++)
                    {
                        Result[i] = new BusinessChildEventParameterInfo(ParameterTypes[i], i);
                    }
                    return Result;
                }

                internal BusinessChildEventParameterInfo(Type ParameterType, int Position)
                {
                    // PositionImpl and ClassImpl are the protected ParameterInfo fields behind
                    // Position and ParameterType.
                    PositionImpl = Position;
                    ClassImpl = ParameterType;
                }
            }
        }
        #endregion

        #region MemberInfo

        string _Name;
        public override string Name
        {
            get { return _Name; }
        }
        public override EventAttributes Attributes
        {
            get { return EventAttributes.None; }
        }

        /// <summary>
        /// Type of the class/interface declaring this member 
        /// </summary>
        public override Type DeclaringType
        {
            // Declaring and reflected type both report the interface, not the concrete business
            // class.
            get { return typeof(IBusinessEventArrays); }
        }

        public override object[] GetCustomAttributes(Type attributeType,
                                                         bool inherit)
        {
            // Empty arrays rather than null, so callers can iterate the result without a null
            // check.
            return new object[] { };
        }
        public override object[] GetCustomAttributes(bool inherit)
        {
            return new object[] { };
        }
        public override bool IsDefined(Type attributeType, bool inherit)
        {
            return false;
        }
        public override Type ReflectedType
        {
            get { return DeclaringType; }
        }

        #endregion
    }
}
