using System;
using IxvoTia.OfficeKit.Remoting;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Order history uses configured deletion.
/// </summary>
[Serializable]
public sealed class TVorgangHistorie : INTConfDelTT {
}
}
