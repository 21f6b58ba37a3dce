using System;
using IxvoTia.OfficeKit.Helpers;

namespace IxvoTia.OfficeKit.Data
{
	/// <summary>
	/// A message of the data access, e.g. an executed statement or an error, with the name of the
	/// access helper that sent it.
	/// </summary>
	[Serializable]
	public class DbMessage : KitMessage
	{
		public readonly string HelperName;

		public DbMessage(string HelperName, string Message, string Context, KitMessageType Type)
			: base(Message, Context, Type)
		{
			this.HelperName = HelperName;
		}

		public DbMessage(string HelperName, string Message, string Context, KitMessageType Type, string DebugInfo)
			: base(Message, Context, Type, DebugInfo)
		{
			this.HelperName = HelperName;
		}
	}

	/// <summary>
	/// Told when a registered transaction of a data access helper ends.
	/// </summary>
	public delegate bool DbTransactionEventHandler(DbAccessHelpers Db);
}
