/*
 * Resolves a service interface, given by its full name, to a type in this assembly. It gets either
 * the shared instance (for singleton-marked types) or a new instance built from Parameters, and
 * returns it as a remoting object reference, or null when no type matches.
 */
namespace IxvoTia.OfficeKit.Plugins.Services
{
    using IxvoTia.OfficeKit.ErrorHandling;
    using IxvoTia.OfficeKit.LifetimeServices;
    using IxvoTia.OfficeKit.Plugin;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows.Forms;

    [ServicePlugin("KIT", "WindowingServices", "Default")]
    [KitSingletonService()]
    public sealed class WindowingServices : KitService
    {
        public override System.Runtime.Remoting.ObjRef GetService(
            string ServiceTypeFullName, object[] Parameters)
        {
            List<Type> Types = new List<Type>(this.GetType().Assembly.GetTypes());
            // GetInterface matches by interface name, and Find takes the first matching type in
            // GetTypes order.
            Type FoundType = Types.Find(delegate (Type ST) { return ST.GetInterface(ServiceTypeFullName) != null; });
            if (FoundType == null)
            {
                return null;
            }
            MarshalByRefObject service = null;
            if (Attribute.IsDefined(FoundType,
                typeof(KitSingletonServiceAttribute)))
            {
                service = base.GetSingletonService(FoundType, Parameters);
            }
            else
            {
                service = Activator.CreateInstance(FoundType, Parameters) as MarshalByRefObject;
            }
            return KitService.ServiceToObjRef(Type.GetType(ServiceTypeFullName), service);
        }
    }
}
