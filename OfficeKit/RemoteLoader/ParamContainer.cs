using System;

namespace IxvoTia.OfficeKit.RemoteLoader
{
    /// <summary>
    /// The constructor or call parameters sent to another AppDomain; converts to and from object[].
    /// </summary>
    [Serializable]
    public sealed class ParamContainer
    {
        private readonly object[] Params;

        public ParamContainer(params object[] Params)
        {
            this.Params = Params ?? new object[0];
        }

        public static implicit operator ParamContainer(object[] Params)
        {
            return Params == null ? null : new ParamContainer(Params);
        }

        public static explicit operator object[](ParamContainer Container)
        {
            return Container == null ? new object[0] : Container.Params;
        }
    }
}
