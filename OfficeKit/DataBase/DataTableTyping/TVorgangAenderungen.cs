/*
 * Binds AenderungenTableType to TVorgang, so OwnerPrimaryKey and OwnerTableName report the values
 * of TVorgang.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TVorgangAenderungen : AenderungenTableType<TVorgang> {
}
}
