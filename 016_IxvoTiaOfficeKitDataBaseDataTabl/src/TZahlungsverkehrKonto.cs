using System;
using IxvoTia.OfficeKit.Remoting;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Payment accounts use configured deletion.
/// </summary>
[Serializable]
public sealed class TZahlungsverkehrKonto : INTConfDelTT {
}
}
