using System;
using System.Data;
using System.Data.Common;

namespace IxvoTia.OfficeKit.Data
{
	/// <summary>
	/// The kinds of database the data access works with. All Access/Jet kinds run on the Jet
	/// engine stand-in.
	/// </summary>
	[Serializable]
	public enum DataBaseTypes
	{
		Access = 0,
		Access2000,
		MSAccess,
		MSAccess2000,
		MSAccess2003,
		MSAccess2007,
		MsAccess,
		Jet,
		Jet40,
		AccessWorkgroup,
		SqlServer,
		CommonXmlDb,
	}

	/// <summary>
	/// What the data access needs to know about a database kind.
	/// </summary>
	public static class DataBaseTypeProperties
	{
		/// <summary>
		/// The invariant name of the provider of the Jet engine stand-in.
		/// </summary>
		public const string JetProvider = IxvoTia.Jet.JetProviderFactory.InvariantName;

		static DataBaseTypeProperties()
		{
			IxvoTia.Jet.JetProviderFactory.Register();
		}

		/// <summary>
		/// True for the kinds stored in Access (.lw/.mdb) files.
		/// </summary>
		public static bool IsAccess(DataBaseTypes DbType)
		{
			switch (DbType)
			{
				case DataBaseTypes.SqlServer:
				case DataBaseTypes.CommonXmlDb:
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// The invariant provider name to hand to DbProviderFactories.
		/// </summary>
		public static string GetDbProvider(DataBaseTypes DbType)
		{
			switch (DbType)
			{
				case DataBaseTypes.SqlServer:
					return "System.Data.SqlClient";
				default:
					return JetProvider;
			}
		}

		/// <summary>
		/// The provider factory of the kind, without a lookup in the configuration.
		/// </summary>
		public static DbProviderFactory GetDbProviderFactory(DataBaseTypes DbType)
		{
			if (DbType == DataBaseTypes.SqlServer)
				return System.Data.SqlClient.SqlClientFactory.Instance;
			return IxvoTia.Jet.JetProviderFactory.Instance;
		}
	}

	/// <summary>
	/// How a database fits the running software, as <see cref="IDbAccessHelpers.WorksWithCurrentSoftware"/>
	/// finds it from the TVersion table.
	/// </summary>
	[Serializable]
	public enum VersionDerivatCompatibility
	{
		Ja = 0,
		Nein,
		Vielleicht,
		NeedToBeConvertedToCurrentVersion,
		BreakOutByConfusion,
		SaveDbIsTooNew,
		SaveDbIsTooOld,
		DbVersionOrDerivatDifference,
		DerivatNotCompatible,
		DerivatCompatibleButVersionTooOld,
		DerivatCompatibleButVersionTooNew,
	}

	/// <summary>
	/// Thrown when a database does not fit the running software.
	/// </summary>
	[Serializable]
	public class VersionDerivatCompatibilityException : Exception
	{
		public VersionDerivatCompatibilityException(string Message)
			: base(Message)
		{
		}

		public VersionDerivatCompatibilityException(string Message, Exception InnerException)
			: base(Message, InnerException)
		{
		}

		protected VersionDerivatCompatibilityException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}
