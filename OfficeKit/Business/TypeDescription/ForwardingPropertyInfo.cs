/*
 * Wraps a PropertyInfo so that reads and writes happen on a substitute object while metadata still
 * comes from the wrapped property. GetValue and SetValue treat the given object as an
 * IBusinessTypeDescriptorForward and fetch the forward object at ForwardObjectIdentityIndex. They
 * then use the real property on that forward object. Accessors obtained through GetAccessors,
 * GetGetMethod and GetSetMethod are wrapped in ForwardingMethodInfo with the same index. Invoking
 * those accessors therefore reaches the same forward object as GetValue and SetValue do.
 */
using System;
using System.Reflection;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using System.Globalization;

namespace IxvoTia.OfficeKit.Business.TypeDescription
{
    internal sealed class ForwardingPropertyInfo : System.Reflection.PropertyInfo
    {
        private System.Reflection.PropertyInfo RealPropertyInfo;
        private int _ForwardObjectIdentityIndex;

        public ForwardingPropertyInfo(System.Reflection.PropertyInfo BaseProperty)
            : this(BaseProperty, 0)
        {
        }
        public ForwardingPropertyInfo(System.Reflection.PropertyInfo BaseProperty, int ForwardObjectIdentityIndex)
        {
            RealPropertyInfo = BaseProperty;
            this.ForwardObjectIdentityIndex = ForwardObjectIdentityIndex;
        }

        /// <summary>
        /// Set only by the constructors through the private setter, so it stays fixed for the
        /// wrapper's lifetime.
        /// </summary>
        public int ForwardObjectIdentityIndex
        {
            get { return _ForwardObjectIdentityIndex; }
            private set { _ForwardObjectIdentityIndex = value; }
        }

        public override PropertyAttributes Attributes
        {
            get
            {
                return RealPropertyInfo.Attributes;
            }
        }


        public override bool CanRead
        {
            get { return RealPropertyInfo.CanRead; }
        }

        public override bool CanWrite
        {
            get { return RealPropertyInfo.CanWrite; }
        }

        /// <summary>
        /// The array from the real property is changed in place, with each accessor replaced by a
        /// forwarding wrapper carrying this index.
        /// </summary>
        public override MethodInfo[] GetAccessors(bool nonPublic)
        {
            MethodInfo[] Retval = RealPropertyInfo.GetAccessors(nonPublic);
            for (int i = 0; i < Retval.Length; i++)
            {
                Retval[i] = new ForwardingMethodInfo(Retval[i], ForwardObjectIdentityIndex);
            }
            return Retval;
        }

        /// <summary>
        /// A missing getter is returned as null; any other getter is wrapped like any other method.
        /// </summary>
        public override MethodInfo GetGetMethod(bool nonPublic)
        {
            MethodInfo Getter = RealPropertyInfo.GetGetMethod(nonPublic);
            if (Getter == null) return null;
            return new ForwardingMethodInfo(Getter, ForwardObjectIdentityIndex);
        }

        public override ParameterInfo[] GetIndexParameters()
        {
            return RealPropertyInfo.GetIndexParameters();
        }

        /// <summary>
        /// A missing setter stays null rather than being wrapped, matching GetGetMethod.
        /// </summary>
        public override MethodInfo GetSetMethod(bool nonPublic)
        {
            MethodInfo Setter = RealPropertyInfo.GetSetMethod(nonPublic);
            if (Setter == null) return null;
            return new ForwardingMethodInfo(Setter, ForwardObjectIdentityIndex);
        }

        /// <summary>
        /// Like ForwardingMethodInfo.Invoke, a null forward object yields null instead of being
        /// passed to the real GetValue.
        /// </summary>
        public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
        {
            // obj must implement IBusinessTypeDescriptorForward, or the cast throws
            // InvalidCastException.
            object ForwardObject = ((IBusinessTypeDescriptorForward)obj).GetForwardObject(ForwardObjectIdentityIndex);
            if (ForwardObject == null) return null;
            return RealPropertyInfo.GetValue(ForwardObject, invokeAttr, binder, index, culture);
        }

        public override Type PropertyType
        {
            get { return RealPropertyInfo.PropertyType; }
        }

        /// <summary>
        /// The forward object is passed on without a null check, so a null one reaches the real
        /// SetValue as its target; for an instance property, reflection then throws
        /// TargetException.
        /// </summary>
        public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
        {
            RealPropertyInfo.SetValue(((IBusinessTypeDescriptorForward)obj).GetForwardObject(ForwardObjectIdentityIndex), value, invokeAttr, binder, index, culture);
        }

        /// <summary>
        /// Declaring type, reflected type and attributes describe the wrapped property, not the
        /// forward object's runtime type.
        /// </summary>
        public override Type DeclaringType
        {
            get { return RealPropertyInfo.DeclaringType; }
        }

        public override object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            return RealPropertyInfo.GetCustomAttributes(attributeType, inherit);
        }

        public override object[] GetCustomAttributes(bool inherit)
        {
            return RealPropertyInfo.GetCustomAttributes(inherit);
        }

        public override bool IsDefined(Type attributeType, bool inherit)
        {
            return RealPropertyInfo.IsDefined(attributeType, inherit);
        }

        public override string Name
        {
            get
            {
                return RealPropertyInfo.Name;
            }
        }

        public override Type ReflectedType
        {
            get { return RealPropertyInfo.ReflectedType; }
        }
    }
}
