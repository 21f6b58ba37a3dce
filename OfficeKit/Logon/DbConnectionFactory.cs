/*
 * Hands out database connections, provider factories and access helpers from one shared instance
 * created on first use. Each keyed method first asks the inherited lookup. If that returns null,
 * it falls back to the SQL Server provider, and any exception in that fallback ends in null.
 */
using System.Data.Common;
using DataBaseTypeProperties = IxvoTia.OfficeKit.Data.DataBaseTypeProperties;
using DataBaseTypes = IxvoTia.OfficeKit.Data.DataBaseTypes;
using DbAccessHelpers = IxvoTia.OfficeKit.Data.DbAccessHelpers;
namespace IxvoTia.OfficeKit.Logon
{

    /// <summary>
    /// Fabrik für einen DbConnection
    /// </summary>
    /// <remarks>
    /// Rufen sie im Client dies auf um eine Verbindung zur Datenbank zu bekommen!
    /// </remarks>
    internal sealed class DbConnectionFactory : PrincipalAccess
    {
        private static DbConnectionFactory _Instance;
        private DbConnectionFactory()
        { }

        internal static DbConnectionFactory Instance
        {
            get
            {
                // Created on first access; later calls return the same instance.
                if (_Instance == null)
                {
                    _Instance = new DbConnectionFactory();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Erzeugt (neu) eine Verbindung zur Standard-&lt;Datenbank&gt;.
        /// </summary>
        internal DbConnection CreateDbConnection()
        {
            // Uses the database selected in the inherited state.
            return _CreateDbConnection(SelectedDataBase);
        }

        /// <summary>
        /// DbProvider für den aktuellen Datenbankzugriff
        /// </summary>
        internal DbProviderFactory GetDbProviderFactory()
        {
            return _GetDbProviderFactory(SelectedDataBase);
        }
        internal DbProviderFactory GetDbProviderFactory(string ConnectionKey)
        {
            // A non-null result from the inherited lookup wins; the SQL Server factory is only a
            // fallback.
            var factory = _GetDbProviderFactory(ConnectionKey);
            if (factory != null)
                return factory;
            try
            {
                string prov = DataBaseTypeProperties.GetDbProvider(DataBaseTypes.SqlServer);
                return DbProviderFactories.GetFactory(prov);
            }
            catch
            { }
            return null;
        }
        internal Data.IDbAccessHelpers GetDbAccessHelpers(string Name, string ConnectionKey)
        {
            // The inherited creation runs outside the try, so its exceptions propagate; only the
            // SQL Server fallback is guarded.
            Data.IDbAccessHelpers helpers = _CreateDbAccessHelper(Name, ConnectionKey);
            try
            {
                if (helpers != null) return helpers;
                helpers = DbAccessHelpers.New(Name, ConnectionKey, DataBaseTypes.SqlServer);
                return helpers;
            }
            catch
            { }
            return null;
        }
        internal DbConnection CreateDbConnection(string ConnectionKey)
        {
            DbConnection conn = _CreateDbConnection(ConnectionKey);
            if (conn != null)
                return conn;
            try
            {
                // The fallback uses ConnectionKey itself as the connection string. If no factory
                // is found, calling CreateConnection on null throws, and the catch returns null.
                var f = GetDbProviderFactory(ConnectionKey);
                conn = f.CreateConnection();
                conn.ConnectionString = ConnectionKey;
                return conn;
            }
            catch
            { }
            return null;
        }
    }
}
