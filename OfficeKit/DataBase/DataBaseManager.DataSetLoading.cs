/*
 * Routes the base class's dataset loading and refresh hooks to this manager's own RefreshService
 * and DataSetFactory. Each refresh override casts the service to the concrete RefreshService and
 * throws if the cast fails, so only services of that type work here. A URL-based load resolves a
 * DataSetFactory and passes a boolean condition to its GetDataSet with all choices enabled.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Data;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;

using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.RegularExpression;
using System.Data.Common;

namespace IxvoTia.OfficeKit.DataBase
{
  #region DataBase Manager
  public sealed partial class DataBaseManager : DataBaseManagerBase, IDataBaseManager
  {
    #region IDataBaseManager specific

    /// <summary>
    /// Namespace of the typing classes, taken from AnyTable's type when the class is initialized
    /// rather than written as a literal.
    /// </summary>
    private static readonly string TableTypingNamespace = typeof(DataTableTyping.AnyTable).Namespace;

    #region IDataBaseManager - Methods
    /// <summary>
    /// A null service and a service of another type both fail the as-cast, so both end in the
    /// exception below.
    /// </summary>
    protected override DataSetInfos GetDataSetInfos(IRefreshService Service, SORT Sorting, GetDataSetMode Mode)
    {
      RefreshService r = Service as RefreshService;
      if (r == null)
        throw new Exception("RefreshService fehlt oder stammt nicht aus dem benutzen DataBaseManager!");
      return r.GetDataSet_FastLoad(Sorting, Mode);
    }
    /// <summary>
    /// Both overloads pass refresh data to the RefreshService fast-load path, one as serialized
    /// bytes and one as a live DataSet, after the same type check.
    /// </summary>
    protected override void ProvideDataSetForRefresh(byte[] SerializedDS, IRefreshService Service)
    {
      RefreshService r = Service as RefreshService;
      if (r == null)
        throw new Exception("RefreshService fehlt oder stammt nicht aus dem benutzen DataBaseManager!");
      r.ProvideDataSet_FastLoad(SerializedDS);
    }
    protected override void ProvideDataSetForRefresh(DataSet DataSetForRefresh, IRefreshService Service)
    {
      RefreshService r = Service as RefreshService;
      if (r == null)
        throw new Exception("RefreshService fehlt oder stammt nicht aus dem benutzen DataBaseManager!");
      r.ProvideDataSet_FastLoad(DataSetForRefresh);
    }
    #endregion
    #region IDataBaseManager Imp

    #region URLScan
    /// <summary>
    /// One static parser instance, built when the class is initialized and shared by every manager.
    /// </summary>
    private static Regex URLScan = new URLParser_DataSetDefinition();
    /// <summary>
    /// The type check comes before the cast so that a non-boolean condition raises a readable error
    /// rather than an InvalidCastException.
    /// </summary>
    private DataSet GetDataSetImpl(DataSetFactory DSF, SqlConditionObject Condition, SORT Sorting, bool GetAllChoices, string URL, RefreshService RefreshServiceToIgnore)
    {
      if (!(Condition is SqlConditionObject<bool>))
        throw new Exception("Daten Zugriffs Bedingung ist kein Wahrheits-Typ!");
      return DSF.GetDataSet((SqlConditionObject<bool>)Condition, Sorting, GetAllChoices);
    }

    /// <summary>
    /// The condition is checked before GetDataSetFactory runs, so a bad condition fails before any
    /// factory lookup for the URL.
    /// </summary>
    protected override DataSet GetDataSetImpl(string URL, SqlConditionObject Condition, SORT Sorting, IDbAccessHelpers Db)
    {
      if (!(Condition is SqlConditionObject<bool>))
        throw new Exception("Daten Zugriffs Bedingung ist kein Wahrheits-Typ!");

      string Identifier;
      DataSetFactory DSF = GetDataSetFactory(URL, Db, out Identifier);

      // GetAllChoices is true, so every child reached through a Choice relation is flagged
      // isChoice when the tree is built.
      return GetDataSetImpl(DSF, Condition, Sorting, true, URL, null);
    }
    #endregion // URLScan



    #endregion IDataBaseManager Imp
    #endregion IDataBaseManager specific

  }
  #endregion // DBM
}
