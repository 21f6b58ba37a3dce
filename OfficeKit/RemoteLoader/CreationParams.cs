using System;
using System.Runtime.Remoting.Messaging;

namespace IxvoTia.OfficeKit.RemoteLoader
{
    /// <summary>
    /// What a remote loader needs to create one plug-in: its host info and the constructor parameters.
    /// </summary>
    [Serializable]
    public sealed class CreationParams
    {
        private readonly PluginHostInfo _HostInfo;
        private readonly ParamContainer _CtorParams;

        public CreationParams(PluginHostInfo HostInfo, ParamContainer CtorParams)
        {
            _HostInfo = HostInfo;
            _CtorParams = CtorParams ?? new ParamContainer();
        }

        public PluginHostInfo HostInfo
        {
            get { return _HostInfo; }
        }

        public ParamContainer CtorParams
        {
            get { return _CtorParams; }
        }
    }

    /// <summary>
    /// Why a plug-in could not be created. The remote loader puts it into the logical call context, so
    /// it flows back to the caller with the (null) result of GetPlugin.
    /// </summary>
    [Serializable]
    public sealed class PluginFailReasonMessage : ILogicalThreadAffinative
    {
        private const string CallContextKey = "IxvoTia.OfficeKit.PluginFailReason";
        private readonly string Reason;

        private PluginFailReasonMessage(string Reason)
        {
            this.Reason = Reason;
        }

        internal static void SetPluginFailReason(string Reason)
        {
            CallContext.SetData(CallContextKey, new PluginFailReasonMessage(Reason));
        }

        /// <summary>
        /// Takes the reason out of the call context; "unbekannt" when none was set.
        /// </summary>
        public static PluginFailReasonMessage RemovePluginFailReason()
        {
            PluginFailReasonMessage message = CallContext.GetData(CallContextKey) as PluginFailReasonMessage;
            CallContext.FreeNamedDataSlot(CallContextKey);
            return message ?? new PluginFailReasonMessage("unbekannt");
        }

        public override string ToString()
        {
            return Reason;
        }
    }

    /// <summary>
    /// The host's handler for plug-in creation requests from the domains (ComponentManager).
    /// </summary>
    public delegate System.Runtime.Remoting.ObjRef RequestPluginHandler(string PluginCreationId, ParamContainer CtorParams);
}
