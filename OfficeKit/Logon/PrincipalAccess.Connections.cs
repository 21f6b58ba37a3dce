using System;
using System.Data.Common;
using IxvoTia.OfficeKit.Data;

namespace IxvoTia.OfficeKit.Logon
{
    public abstract partial class PrincipalAccess
    {
        /// <summary>
        /// The data database of the logon when ConnectionKey names it (SelectedDataBase);
        /// null for any other key.
        /// </summary>
        private static OfficeKitPrincipal PrincipalFor(string ConnectionKey)
        {
            OfficeKitPrincipal principal = Current;
            if (principal == null || String.IsNullOrEmpty(principal.Connection))
                return null;
            if (!String.Equals(principal.DataBaseName, ConnectionKey, StringComparison.Ordinal))
                return null;
            return principal;
        }

        /// <summary>
        /// The provider factory of the database ConnectionKey names; null when unknown.
        /// </summary>
        protected DbProviderFactory _GetDbProviderFactory(string ConnectionKey)
        {
            OfficeKitPrincipal principal = PrincipalFor(ConnectionKey);
            if (principal == null)
                return null;
            try
            {
                return DbProviderFactories.GetFactory(DataBaseTypeProperties.GetDbProvider(principal.DBType));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A new (closed) connection to the database ConnectionKey names; null when unknown.
        /// </summary>
        protected DbConnection _CreateDbConnection(string ConnectionKey)
        {
            OfficeKitPrincipal principal = PrincipalFor(ConnectionKey);
            DbProviderFactory factory = _GetDbProviderFactory(ConnectionKey);
            if (principal == null || factory == null)
                return null;
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = principal.Connection;
            return connection;
        }

        /// <summary>
        /// Data access to the database ConnectionKey names; null when unknown.
        /// </summary>
        protected IDbAccessHelpers _CreateDbAccessHelper(string Name, string ConnectionKey)
        {
            OfficeKitPrincipal principal = PrincipalFor(ConnectionKey);
            if (principal == null)
                return null;
            return DbAccessHelpers.New(Name, principal.Connection, principal.DBType);
        }
    }
}
