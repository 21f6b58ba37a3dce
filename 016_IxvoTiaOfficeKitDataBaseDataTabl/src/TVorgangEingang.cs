using System;
using IxvoTia.OfficeKit.Remoting;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Incoming orders use configured deletion.
/// </summary>
[Serializable]
public sealed class TVorgangEingang : INTConfDelTT {
}
}
