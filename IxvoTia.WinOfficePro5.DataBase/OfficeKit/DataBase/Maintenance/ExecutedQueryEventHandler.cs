/*
 * Defines a callback that receives a single message string about an executed query.
 */
namespace IxvoTia.OfficeKit.DataBase.Maintenance
{
  public delegate void ExecutedQueryEventHandler(string msg);
}//NameSpace
