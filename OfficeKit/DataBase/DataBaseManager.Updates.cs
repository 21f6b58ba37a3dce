/*
 * Declares ExecutedQueryEventHandler, a delegate that takes one message string and returns
 * nothing, next to an empty DataBaseManager part in the same namespace.
 */
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Common;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Data;

using static IxvoTia.OfficeKit.Helpers.OperationThread;

namespace IxvoTia.OfficeKit.DataBase
{
    public delegate void ExecutedQueryEventHandler(string msg);

    partial class DataBaseManager
    {

    }
}
