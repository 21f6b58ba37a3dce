namespace IxvoTia.Wo5.Tools
{
    using IxvoTia.OfficeKit.Plugin;
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// The service plug-in "KIT.Tools.Services": hands out the services of this namespace, such as
    /// the window history and the spelling service, by the name of the interface asked for.
    /// </summary>
    [ServicePlugin("KIT", "Tools", "Services")]
    [KitSingletonService()]
    public sealed class ToolServices : KitService
    {
        private const BindingFlags ConstructorFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public override System.Runtime.Remoting.ObjRef GetService(
            string ServiceTypeFullName, object[] Parameters)
        {
            // Only the types of this namespace are candidates; other parts of the assembly may
            // implement the same interfaces for their own use.
            List<Type> Types = new List<Type>(this.GetType().Assembly.GetTypes());
            Type FoundType = Types.Find(delegate (Type ST)
            {
                return ST.Namespace == typeof(ToolServices).Namespace && ST.IsClass && !ST.IsAbstract
                    && ST.GetInterface(ServiceTypeFullName) != null;
            });
            if (FoundType == null)
            {
                return null;
            }
            // A service whose constructor takes the configuration id and the interface name in
            // front of the caller's parameters gets them; any other gets the parameters as given.
            object[] WithIds = new object[Parameters.Length + 2];
            WithIds[0] = this.ConfigId;
            WithIds[1] = ServiceTypeFullName;
            Array.Copy(Parameters, 0, WithIds, 2, Parameters.Length);
            object[] Args = TakesIds(FoundType, WithIds.Length) ? WithIds : Parameters;

            MarshalByRefObject service = null;
            // Types marked as singletons are created once and then shared; all others get a new
            // instance per request.
            if (Attribute.IsDefined(FoundType, typeof(KitSingletonServiceAttribute)))
            {
                service = base.GetSingletonService(FoundType, Args);
            }
            else
            {
                service = Activator.CreateInstance(FoundType, ConstructorFlags, null, Args, null) as MarshalByRefObject;
            }
            return KitService.ServiceToObjRef(FoundType.GetInterface(ServiceTypeFullName), service);
        }

        private static bool TakesIds(Type ServiceType, int ParameterCount)
        {
            foreach (ConstructorInfo Constructor in ServiceType.GetConstructors(ConstructorFlags))
            {
                ParameterInfo[] Infos = Constructor.GetParameters();
                if (Infos.Length == ParameterCount && Infos[0].ParameterType == typeof(string) && Infos[1].ParameterType == typeof(string))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
