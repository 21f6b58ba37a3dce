/*
 * Presents a real event's metadata unchanged while handing out its add, remove and raise methods
 * wrapped in ForwardingMethodInfo, each tagged with ForwardObjectIdentityIndex. Name, attributes,
 * declaring and reflected type, and custom attributes all come straight from RealEventInfo, so
 * reflection callers see the original event. The index is fixed in the constructor and has no
 * public setter, so every accessor one instance hands out carries the same index.
 */
using System;
using System.Reflection;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.TypeDescription
{
    /// <summary>
    /// EventInfo whose add, remove and raise methods are forwarded to the delegate object of the
    /// instance they are called on.
    /// </summary>
    internal sealed class ForwardingEventInfo : System.Reflection.EventInfo
    {
        private System.Reflection.EventInfo RealEventInfo;
        private int _ForwardObjectIdentityIndex;

        /// <summary>
        /// Defaults the index to 0, the same default ForwardingPropertyInfo's one-argument
        /// constructor uses.
        /// </summary>
        public ForwardingEventInfo(System.Reflection.EventInfo BaseEvent)
            : this(BaseEvent, 0)
        {
        }
        /// <summary>
        /// The index is stored without any range check; it is only passed on to each
        /// ForwardingMethodInfo this instance creates.
        /// </summary>
        public ForwardingEventInfo(System.Reflection.EventInfo BaseEvent, int ForwardObjectIdentityIndex)
        {
            RealEventInfo = BaseEvent;
            this.ForwardObjectIdentityIndex = ForwardObjectIdentityIndex;
        }

        public int ForwardObjectIdentityIndex
        {
            get { return _ForwardObjectIdentityIndex; }
            private set { _ForwardObjectIdentityIndex = value; }
        }

        public override EventAttributes Attributes
        {
            get
            {
                return RealEventInfo.Attributes;
            }
        }


        /// <summary>
        /// Wrapping matters here because EventInfo.AddEventHandler calls through this method, so
        /// handlers attach to the forward object.
        /// </summary>
        public override MethodInfo GetAddMethod(bool nonPublic)
        {
            MethodInfo addMethod = RealEventInfo.GetAddMethod(nonPublic);
            return addMethod == null ? null : new ForwardingMethodInfo(addMethod, ForwardObjectIdentityIndex);
        }


        /// <summary>
        /// Events declared in C# usually have no raise method; in that case null is returned,
        /// not wrapped.
        /// </summary>
        public override MethodInfo GetRaiseMethod(bool nonPublic)
        {
            MethodInfo raiseMethod = RealEventInfo.GetRaiseMethod(nonPublic);
            return raiseMethod == null ? null : new ForwardingMethodInfo(raiseMethod, ForwardObjectIdentityIndex);
        }

        /// <summary>
        /// Uses the same index as GetAddMethod, so a handler removed through this event is matched
        /// against the object it was added to.
        /// </summary>
        public override MethodInfo GetRemoveMethod(bool nonPublic)
        {
            MethodInfo removeMethod = RealEventInfo.GetRemoveMethod(nonPublic);
            return removeMethod == null ? null : new ForwardingMethodInfo(removeMethod, ForwardObjectIdentityIndex);
        }

        /// <summary>
        /// Reports the real event's declaring type, not ForwardingEventInfo, so type comparisons on
        /// the result behave as for the unwrapped event.
        /// </summary>
        public override Type DeclaringType
        {
            get { return RealEventInfo.DeclaringType; }
        }

        public override object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            return RealEventInfo.GetCustomAttributes(attributeType, inherit);
        }

        public override object[] GetCustomAttributes(bool inherit)
        {
            return RealEventInfo.GetCustomAttributes(inherit);
        }

        public override bool IsDefined(Type attributeType, bool inherit)
        {
            return RealEventInfo.IsDefined(attributeType, inherit);
        }

        public override string Name
        {
            get
            {
                return RealEventInfo.Name;
            }
        }

        public override Type ReflectedType
        {
            get { return RealEventInfo.ReflectedType; }
        }
    }
}
