using System;
using System.Reflection;
using IxvoTia.OfficeKit.LifetimeServices;

namespace IxvoTia.OfficeKit.RemoteLoader
{
    /// <summary>
    /// Marks objects that are created by a server object factory and may live on a plug-in server.
    /// </summary>
    public interface IServerObject
    {
    }

    /// <summary>
    /// Marks the static factory methods GetServerObject may call.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public sealed class ServerObjectFactoryAttribute : Attribute
    {
    }

    /// <summary>
    /// Creates server objects through their factory, where the server is (locally when there is none).
    /// </summary>
    public interface IServerObjectAccess
    {
        ServerObjectType GetServerObject<ServerObjectType>(MethodInfo Factory, ParamContainer Params) where ServerObjectType : class;
    }

    /// <summary>
    /// Server access that forwards to the access set with SetAccess, or runs the factory in its own
    /// domain when none is set.
    /// </summary>
    public sealed class ServerObjectAccess : KITMarshalByRefObject, IServerObjectAccess
    {
        private IServerObjectAccess Access;

        public ServerObjectAccess(IServerObjectAccess Access)
        {
            this.Access = Access;
        }

        public void SetAccess(IServerObjectAccess Access)
        {
            // Never forward to itself.
            this.Access = object.ReferenceEquals(Access, this) ? null : Access;
        }

        public ServerObjectType GetServerObject<ServerObjectType>(MethodInfo Factory, ParamContainer Params) where ServerObjectType : class
        {
            IServerObjectAccess access = Access;
            if (access != null)
            {
                return access.GetServerObject<ServerObjectType>(Factory, Params);
            }
            return CreateLocal<ServerObjectType>(Factory, Params);
        }

        internal static ServerObjectType CreateLocal<ServerObjectType>(MethodInfo Factory, ParamContainer Params) where ServerObjectType : class
        {
            if (Factory == null) throw new ArgumentNullException("Factory");
            if (!Factory.IsStatic || !Attribute.IsDefined(Factory, typeof(ServerObjectFactoryAttribute)))
            {
                throw new ArgumentException(string.Format("{0}.{1} ist keine Server-Objekt-Fabrik.", Factory.DeclaringType, Factory.Name), "Factory");
            }
            try
            {
                return Factory.Invoke(null, (object[])Params) as ServerObjectType;
            }
            catch (TargetInvocationException ex)
            {
                if (ex.InnerException != null) throw ex.InnerException;
                throw;
            }
        }
    }

    /// <summary>
    /// Plug-in servers of the host. No server is configured in this installation: plug-ins run in
    /// local domains, and server objects are created locally (ServerObjectAccess without access).
    /// </summary>
    public static class ServerPluginAccess
    {
        private static ServerObjectAccess DbServerAccess;

        /// <summary>Short program name used for server names and channels.</summary>
        public static string ProgShortName { get; set; }

        public static void SetDbServerAccess(ServerObjectAccess Access)
        {
            DbServerAccess = Access;
        }

        /// <summary>
        /// Starts a plug-in server for the domain. Without a configured server there is nothing to
        /// start.
        /// </summary>
        public static void TryCreateServer(PluginHostInfo PHI, AppDomain Domain, IRemoteLoader RemoteLoader)
        {
            if (PHI == null || !PHI.ShouldBeServer) return;
            System.Diagnostics.Trace.WriteLineIf(Loader.PublicTrace.TraceInfo, "Kein Plugin-Server konfiguriert: " + PHI.InitInfo.PluginCreationId, "ServerPluginAccess");
        }

        /// <summary>
        /// The remote loader published by a plug-in server under its URI.
        /// </summary>
        public static IRemoteLoader GetRemoteLoader(string ServerName, string RemoteLoaderUri)
        {
            if (string.IsNullOrEmpty(RemoteLoaderUri))
            {
                throw new InvalidOperationException(string.Format("Für den Server '{0}' ist kein Plugin-Server konfiguriert.", ServerName));
            }
            return (IRemoteLoader)Activator.GetObject(typeof(IRemoteLoader), RemoteLoaderUri);
        }
    }
}
