/*
 * Wraps a MethodInfo so that calls are redirected. Reflection metadata such as name, attributes,
 * parameters, declaring type and handle is read straight from the wrapped method. Invoke does not
 * run the method on the object it receives. That object is treated as an
 * IBusinessTypeDescriptorForward and asked for the forward object at a stored index, and the real
 * method runs on that object instead. ForwardingPropertyInfo uses these wrappers for property
 * accessors so the same redirection applies there.
 */
using System;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using System.Reflection;
using System.Globalization;

namespace IxvoTia.OfficeKit.Business.TypeDescription
{
    internal sealed class ForwardingMethodInfo : System.Reflection.MethodInfo
    {
        private System.Reflection.MethodInfo RealMethodInfo;
        /// <summary>
        /// The index passed to GetForwardObject; the one-argument constructor uses 0.
        /// </summary>
        private int ForwardObjectIdentityIndex;

        public ForwardingMethodInfo(System.Reflection.MethodInfo BaseMethod)
            :this(BaseMethod, 0)
        {
        }

        public ForwardingMethodInfo(System.Reflection.MethodInfo BaseMethod, int ForwardObjectIdentityIndex)
        {
            RealMethodInfo = BaseMethod;
            this.ForwardObjectIdentityIndex = ForwardObjectIdentityIndex;
        }

        /// <summary>
        /// This and the members below return the wrapped method's values unchanged; only Invoke
        /// behaves differently.
        /// </summary>
        public override System.Reflection.MethodInfo GetBaseDefinition()
        {
            return RealMethodInfo.GetBaseDefinition();
        }

        public override System.Reflection.ICustomAttributeProvider ReturnTypeCustomAttributes
        {
            get { return RealMethodInfo.ReturnTypeCustomAttributes; }
        }

        public override System.Reflection.MethodAttributes Attributes
        {
            get
            {
                return RealMethodInfo.Attributes;
            }
        }

        public override System.Reflection.MethodImplAttributes GetMethodImplementationFlags()
        {
            return RealMethodInfo.GetMethodImplementationFlags();
        }

        public override ParameterInfo[] GetParameters()
        {
            return RealMethodInfo.GetParameters();
        }
        
        /// <summary>
        /// obj must implement IBusinessTypeDescriptorForward, or the cast throws. When no forward
        /// object is returned, the call is skipped and null is returned, which for a void method
        /// looks the same as a completed call.
        /// </summary>
        public override object Invoke(object obj, BindingFlags invokeAttr, Binder binder, object[] parameters, CultureInfo culture)
        {
            object Forwarded = ((IBusinessTypeDescriptorForward)obj).GetForwardObject(this.ForwardObjectIdentityIndex);
            if (Forwarded == null) return null;
            return RealMethodInfo.Invoke(Forwarded, invokeAttr, binder, parameters, culture);
        }

        public override RuntimeMethodHandle MethodHandle
        {
            get { return RealMethodInfo.MethodHandle; }
        }

        public override Type DeclaringType
        {
            get { return RealMethodInfo.DeclaringType; }
        }

        public override object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            return RealMethodInfo.GetCustomAttributes(attributeType, inherit);
        }

        public override object[] GetCustomAttributes(bool inherit)
        {
            return RealMethodInfo.GetCustomAttributes(inherit);
        }

        public override bool IsDefined(Type attributeType, bool inherit)
        {
            return RealMethodInfo.IsDefined(attributeType, inherit);
        }

        public override string Name
        {
            get { return RealMethodInfo.Name; }
        }

        public override Type ReflectedType
        {
            get { return RealMethodInfo.ReflectedType; }
        }
    }
}
