/*
 * Holds a static method that takes a database name and a password and returns without doing any
 * work.
 */
#region Using Directives

using System;

using IxvoTia.OfficeKit.Data;

#endregion

namespace IxvoTia.OfficeKit.DataBase.Maintenance
{
    public class MSSqlServer
    {
        #region Public Methods

        public static void CreateEmptyDatabase(String Name, String PassWord)
        {
        }

        #endregion Public Methods
    }
}
