using System;
using System.Data;
using System.IO;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.Maintenance;

namespace IxvoTia.OfficeKit.DataBase.Migration
{
    public partial class ImportWinOfficePro4xToMSAccess
    {
        /// <summary>
        /// The reference table PostSettings reads: old record number -> new record number of the
        /// own company's data.
        /// </summary>
        private const string PersonEigenReferences = "A_PersonEigen_References";

        private bool disposed = false;

        /// <summary>
        /// Opens the old WinOffice pro 4 database and its ini file, creates the new data database
        /// at the target path and opens it. Returns false (after a message to the feedback) when
        /// the old file is missing or a database cannot be opened or created.
        /// </summary>
        public bool Preparations(string Password)
        {
            try
            {
                if (!File.Exists(_Wo4FilePath))
                {
                    Feedback.SendMessage(string.Format("Die alte Datendatei '{0}' wurde nicht gefunden.", _Wo4FilePath), "Import Vorbereitungen", Helpers.KitMessageType.Error);
                    return false;
                }

                Feedback.SendMessage("Die alte Datendatei wird geöffnet.", "Import Vorbereitungen", Helpers.KitMessageType.Wait);
                Wo4Con = DbAccessHelpers.New("DbMig_Wo4", MSAccess.GetConnectionString(_Wo4FilePath, string.Empty, MSAccess.DbVersions.Access2000, false), DataBaseTypes.MSAccess2000);
                Wo4Con.Open();

                // Without an ini file PostSettings keeps its default values.
                if (!string.IsNullOrEmpty(_Wo4IniFilePath) && File.Exists(_Wo4IniFilePath))
                {
                    Wo4Ini = new Wo5.GUITools.IniFile(_Wo4IniFilePath);
                }

                Feedback.SendMessage("Die neue Datendatei wird erzeugt.", "Import Vorbereitungen", Helpers.KitMessageType.Wait);
                DataBaseWinOffice5.CreateDB(_Wo5FilePath, DataBaseTypes.Access2000, Password);
                Wo5ConString = MSAccess.GetConnectionString(_Wo5FilePath, Password, MSAccess.DbVersions.Access2000, false);
                Wo5Con = DbAccessHelpers.New("DbMig_Wo5", Wo5ConString, DataBaseTypes.MSAccess2000);
                Wo5Con.Message += new DbAccessHelpers.DbAccessMessageHandler(Feedback.SendMessageHandler);
                Wo5Con.Open();
                return true;
            }
            catch (Exception exc)
            {
                Feedback.SendMessage(exc.Message, "Import Vorbereitungen", Helpers.KitMessageType.Error);
                return false;
            }
        }

        /// <summary>
        /// Gives the new database the WinOffice 5 structure and its preset rows, copies the old
        /// tables into it (prefixed "Wo4_", removed again by Postmigration) and creates the
        /// reference table PostSettings reads. LogoNeedsNewInsert is true when the old data holds
        /// a logo: old logos are not taken over.
        /// </summary>
        public bool Migrate(DataBaseTypes DbType, out string ConnectionString, out bool LogoNeedsNewInsert)
        {
            ConnectionString = null;
            LogoNeedsNewInsert = false;

            switch (DbType)
            {
                case DataBaseTypes.Access2000:
                case DataBaseTypes.MSAccess2000:
                    break;
                default:
                    throw new NotSupportedException(DbType.ToString());
            }

            try
            {
                Feedback.SendMessage("Die neue Datenstruktur wird erzeugt.", "Import", Helpers.KitMessageType.Wait);
                DataBaseWinOffice5.CheckStructure(Wo5Con, DbUpdateUtil);
                DataBaseWinOffice5.Inserts(Wo5Con, DbUpdateUtil, DataBaseWinOffice5.Insertpoint.Pre);

                Feedback.SendMessage("Die bisherigen Daten werden übernommen.", "Import", Helpers.KitMessageType.Wait);
                ImportWo4xData();

                DbUpdateUtil.CheckTable(Wo5Con, PersonEigenReferences);
                DbUpdateUtil.CheckColumn(Wo5Con, PersonEigenReferences, "OldRefNr", "int");
                DbUpdateUtil.CheckColumn(Wo5Con, PersonEigenReferences, "NewRefNr", "int");

                foreach (DataRow table in Wo4Con.GetUserTables().Rows)
                {
                    foreach (DataRow column in Wo4Con.GetColumns(table["TABLE_NAME"].ToString()).Rows)
                    {
                        if (column["COLUMN_NAME"].ToString().IndexOf("Logo", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            LogoNeedsNewInsert = true;
                        }
                    }
                }

                ConnectionString = Wo5ConString;
                return true;
            }
            catch (Exception exc)
            {
                Feedback.SendMessage(exc.Message, "Import", Helpers.KitMessageType.Error);
                return false;
            }
        }

        /// <summary>
        /// Closes both database connections; Postmigration may have closed the new one already.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;
            disposed = true;
            if (disposing)
            {
                if (Wo4Con != null)
                {
                    Wo4Con.Dispose();
                    Wo4Con = null;
                }
                if (Wo5Con != null)
                {
                    Wo5Con.Dispose();
                    Wo5Con = null;
                }
            }
        }
    }
}
