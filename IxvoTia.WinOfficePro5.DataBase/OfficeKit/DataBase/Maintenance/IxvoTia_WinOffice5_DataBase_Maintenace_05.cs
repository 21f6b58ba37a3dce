/*
 * Builds and maintains the WinOffice 5 user and permission database. CreateDB makes an empty
 * password-protected Access 2000 file, the two CheckStructure overloads bring its schema to
 * version 1.3, and UpdateStandardDataBase seeds the administrator login, the rights lookups, a
 * default computer profile and the standard data database entry. The schema check starts with a
 * software compatibility test. It may then take a fast path that trusts the stored version number;
 * otherwise it drops legacy tables and checks every table and column in turn. The full check ends
 * by recording version 1.3 for the current company, which is what lets the fast path succeed on
 * the next call.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Security.AccessControl;
using System.Security.Principal;

using IxvoTia.OfficeKit.Security;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Data;
using IxvoTia.WinOfficePro5.DataBase;

namespace IxvoTia.OfficeKit.DataBase.Maintenance
{
    #region WinOffice5
    /// <summary>
    /// Hält die Methoden zum erzeugen und überprüfen der WinOffice 5 Datenbank Strukturen
    /// </summary>
    public partial class DataBaseWinOffice5
    {
        internal enum Insertpoint
        {
            Repair,
            Pre,
            Post_WithoutMigration,
            Post_WithMigration,
        }
    }
    #endregion


    /// <summary>
    /// Stateless holder of static methods that act on the user database. Every method works through
    /// the passed IDbAccessHelpers or the file path, so the caller chooses which database is
    /// touched.
    /// </summary>
    public class DataBaseWinOffice5Benutzer
    {
        #region Konstanten
        /// <summary>
        /// Table names used by the schema check and by the seeding code; renaming one here renames
        /// the table that CheckTable creates.
        /// </summary>
        const string TVersion = "TVersion";
        const string TBenutzer = "TBenutzer";
        const string TAuthentifizierung = "TAuthentifizierung";
        const string TDataBasesForAuthentifizierung = "TDataBasesForAuthentifizierung";

        const string TAuthentifizierungRightScope = "TAuthentifizierungRightScope";
        const string TScope_Choice = "TScope_Choice";
        const string TAuthentifizierungRightScopeDetail = "TAuthentifizierungRightScopeDetail";
        const string TRight_FixedChoice = "TRight_FixedChoice";

        const string TComputer = "TComputer";
        const string TComputerComputerProfil = "TComputerComputerProfil";
        const string TComputerProfil = "TComputerProfil";
        const string TComputerFirstLoginLog = "TComputerFirstLoginLog";

        const string TRestrictions = "TRestrictions";
        const string TRestrictionsRightScope = "TRestrictionsRightScope";
        const string TRestrictionsRightScopeDetail = "TRestrictionsRightScopeDetail";

        const string TComputerProfilConnections = "TComputerProfilConnections";
        const string TDataBase = "TDataBase";
        const string TConnection = "TConnection";
        const string TNetzwerkverteilung = "TNetzwerkverteilung";
        const string TUniqueDbId = "TUniqueDbId";

        /// <summary>
        /// Primary key and foreign key column names. The same constant serves as the key in its own
        /// table and as the link column in other tables, for example cAuthentifizierungID in
        /// TAuthentifizierung, TDataBasesForAuthentifizierung and TRestrictions.
        /// </summary>
        const string cVersionID = "VersionID";
        const string cBenutzerID = "BenutzerID";
        const string cAuthentifizierungID = "AuthentifizierungID";
        const string cDataBasesForAuthentifizierungID = "DataBasesForAuthentifizierungID";
        const string cDataBaseID = "DataBaseID";

        const string cAuthentifizierungRightScopeID = "AuthentifizierungRightScopeID";
        const string cScope_ChoiceID = "Scope_ChoiceID";
        const string cAuthentifizierungRightScopeDetailID = "AuthentifizierungRightScopeDetailID";
        const string cRight_FixedChoiceID = "Right_FixedChoiceID";

        const string cComputerID = "ComputerID";
        const string cComputerComputerProfilID = "ComputerComputerProfilID";
        const string cComputerProfilID = "ComputerProfilID";
        const string cComputerFirstLoginLogID = "ComputerFirstLoginLogID";

        const string cRestrictionsID = "RestrictionsID";
        const string cRestrictionsRightScopeID = "RestrictionsRightScopeID";
        const string cRestrictionsRightScopeDetailID = "RestrictionsRightScopeDetailID";
        const string cComputerProfilConnectionsID = "ComputerProfilConnectionsID";
        const string cConnectionID = "ConnectionID";
        const string cNetzwerkverteilungID = "NetzwerkverteilungID";
        const string cUniqueDbIdID = "UniqueDbIdID";

        /// <summary>
        /// Data column names. cUniqueDBID holds the same text as the table name TUniqueDbId and is
        /// used as a column both in TDataBase and in TUniqueDbId.
        /// </summary>
        const string cVersion = "Version";
        const string cName = "Name";
        const string cVisible = "Visible";
        const string cVorName = "VorName";
        const string cNachName = "NachName";
        const string cAbteilung = "Abteilung";
        const string cTelefon = "Telefon";
        const string cGeloescht = "Geloescht";
        const string cSignatur = "Signatur";
        const string cEmail = "Email";
        const string cNickName = "NickName";
        const string cPWDHash = "PWDHash";
        const string cKeyHash = "KeyHash";
        const string cBezeichnung = "Bezeichnung";
        const string cSelected = "Selected";
        const string cIdentityCode = "IdentityCode";
        const string cCheckedByAdmin = "CheckedByAdmin";
        const string cConnectionString = "ConnectionString";
        const string cDbProvider = "DbProvider";
        const string cCompanyId = "CompanyId";
        const string cZeitStempel = "ZeitStempel";
        const string cUniqueDBID = "UniqueDbId";
        #endregion


        /// <summary>
        /// Creates the database file only when it does not exist yet; an existing file at the path
        /// is left untouched and its schema is not checked here. Any DataBaseType other than
        /// Access2000 throws NotSupportedException, even when the file already exists.
        /// </summary>
        public static void CreateDB(string Wo5BenutzerFilePath, DataBaseTypes DataBaseType, string Password)
        {
            switch (DataBaseType)
            {
                case DataBaseTypes.Access2000:
                    #region Access
                    if (!System.IO.File.Exists(Wo5BenutzerFilePath))
                    {
                        // The password passed here becomes the database password of the new file;
                        // later connections have to supply it.
                        MSAccess.CreateEmptyDatabase(Wo5BenutzerFilePath, Password, MSAccess.DbVersions.Access2000);
                        // Resets the file attributes, then grants FullControl so that other users
                        // of the machine can open and write the shared file.
                        OfficeKitHelpers.SetFileNormal(Wo5BenutzerFilePath);
                        OfficeKitHelpers.AddFileSecurity(Wo5BenutzerFilePath, FileSystemRights.FullControl, AccessControlType.Allow);
                    }
                    #endregion
                    break;

                default:
                    throw new NotSupportedException(DataBaseType.ToString());
            }
        }

        #region Überprüfen/Erzeugen von Datenbank-Strukturen
        /// <summary>
        /// überprüft die vorhandene Datenbank-Struktur gegen den Soll-Zustand
        /// durch die Versions-Nummer
        /// </summary>
        /// <param name="Db"></param>
        /// <returns>true => Datenbank stimmt</returns>
        internal static bool CheckStructure(IDbAccessHelpers Db, IDataBaseUtil DbUtil, bool withVersionCheck)
        {
            // Compatibility is tested before anything else, so an incompatible database throws
            // even when withVersionCheck is false. Only the three listed outcomes throw; any other
            // value falls through to the checks below.
            switch (Db.WorksWithCurrentSoftware("WinOffice"))
            {
                case VersionDerivatCompatibility.DerivatCompatibleButVersionTooNew:
                    throw new VersionDerivatCompatibilityException("Die angebundene Datenbank ist nicht mit der Software kompatibel.");

                case VersionDerivatCompatibility.DerivatCompatibleButVersionTooOld:
                    throw new VersionDerivatCompatibilityException("Die angebundene Datenbank ist nicht mit der Software kompatibel.");

                case VersionDerivatCompatibility.DerivatNotCompatible:
                    throw new VersionDerivatCompatibilityException("Die angebundene Datenbank ist nicht mit der Software kompatibel.");
            }

            // Fast path: a stored version of at least 1.3 for the current company skips the whole
            // structure check. For example, Version 1.3 returns true at once, while Version 1.2 or
            // a missing row goes on to the full check.
            if (withVersionCheck)
            {
                DataTable data = new DataTable("tempTable");

                try
                {
                    #region schneller versuch über die Version
                    // The company id is written into the SQL text, so only the row of the current
                    // company is read; TVersion can hold one row per company.
                    Db.FillTable(data, string.Format("SELECT Version, CompanyId, ZeitStempel FROM TVersion WHERE CompanyId = '{0}'", OfficeKitHelpers.CompanyID));

                    if (data != null && data.Rows.Count > 0)
                    {
                        // The cast unboxes the cell as a double. Any other stored type throws, the
                        // empty catch swallows it, and the full check runs instead. The threshold
                        // 1.3 must match the version that the full check writes.
                        if ((double)(data.Rows[0][cVersion]) >= 1.3)
                        {
                            return true;
                        }
                    }
                    #endregion
                }
                catch
                { }
            }

            // Reached when the fast path is disabled or did not confirm version 1.3; the result is
            // the result of the full check.
            return CheckStructure(Db, DbUtil);
        }


        /// <summary>
        /// überprüft die vorhandene Datenbank-Struktur gegen den Soll-Zustand
        /// durch der Überprüfung der einzelnen Strukturen
        /// </summary>
        /// <param name="Db"></param>
        /// <returns>true => Datenbank stimmt</returns>
        internal static bool CheckStructure(IDbAccessHelpers Db, IDataBaseUtil DbUtil)
        {
            #region alte Tabellen löschen
            // Drops tables of the older role-based rights model before the current tables are
            // checked. TComputerProfilVerweigerteRechte is passed twice, so DeleteTable receives
            // the same name twice in a row.
            DbUtil.DeleteTable(Db, "TBenutzerRollen");
            DbUtil.DeleteTable(Db, "TRolle");
            DbUtil.DeleteTable(Db, "TRolleDetail");
            DbUtil.DeleteTable(Db, "TRecht");
            DbUtil.DeleteTable(Db, "TComputerProfilVerweigerteRechte");
            DbUtil.DeleteTable(Db, "TComputerProfilVerweigerteRechte");
            #endregion



            #region Überprüfung der Tabellen
            // Each table is checked before its columns, so CheckColumn always runs against an
            // existing table. The ID column of each table is the only one passed the two trailing
            // true flags.
            DbUtil.CheckTable(Db, TVersion);
            DbUtil.CheckColumn(Db, TVersion, cVersionID, "int", true, true);
            DbUtil.CheckColumn(Db, TVersion, cVersion, "float");
            DbUtil.CheckColumn(Db, TVersion, cCompanyId, "nvarchar(10)");
            DbUtil.CheckColumn(Db, TVersion, cZeitStempel, "smalldatetime");
            DbUtil.CheckColumn(Db, TVersion, "Derivat", "nvarchar(30)");

            // One status message goes out after each table. This lets a caller show progress
            // through the long sequence of checks.
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TVersion), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TBenutzer);
            DbUtil.CheckColumn(Db, TBenutzer, cBenutzerID, "int", true, true);
            DbUtil.CheckColumn(Db, TBenutzer, cVorName, "nvarchar(50)");
            DbUtil.CheckColumn(Db, TBenutzer, cNachName, "nvarchar(50)");
            DbUtil.CheckColumn(Db, TBenutzer, cAbteilung, "nvarchar(50)");
            DbUtil.CheckColumn(Db, TBenutzer, cTelefon, "nvarchar(50)");
            DbUtil.CheckColumn(Db, TBenutzer, cGeloescht, "bit");
            DbUtil.CheckColumn(Db, TBenutzer, cSignatur, "nvarchar(255)");
            DbUtil.CheckColumn(Db, TBenutzer, cEmail, "nvarchar(100)");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TBenutzer), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TAuthentifizierung);
            DbUtil.CheckColumn(Db, TAuthentifizierung, cAuthentifizierungID, "int", true, true);
            DbUtil.CheckColumn(Db, TAuthentifizierung, cNickName, "nvarchar(50)");
            DbUtil.CheckColumn(Db, TAuthentifizierung, cBenutzerID, "int");
            DbUtil.CheckColumn(Db, TAuthentifizierung, cPWDHash, "varbinary(50)");
            DbUtil.CheckColumn(Db, TAuthentifizierung, cKeyHash, "varbinary(50)");
            DbUtil.CheckColumn(Db, TAuthentifizierung, cVisible, "bit");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TAuthentifizierung), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TDataBasesForAuthentifizierung);
            DbUtil.CheckColumn(Db, TDataBasesForAuthentifizierung, cDataBasesForAuthentifizierungID, "int", true, true);
            DbUtil.CheckColumn(Db, TDataBasesForAuthentifizierung, cAuthentifizierungID, "int");
            DbUtil.CheckColumn(Db, TDataBasesForAuthentifizierung, cDataBaseID, "int");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TDataBasesForAuthentifizierung), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TAuthentifizierungRightScope);
            DbUtil.CheckColumn(Db, TAuthentifizierungRightScope, cAuthentifizierungRightScopeID, "int", true, true);
            DbUtil.CheckColumn(Db, TAuthentifizierungRightScope, cAuthentifizierungID, "int");
            DbUtil.CheckColumn(Db, TAuthentifizierungRightScope, cScope_ChoiceID, "int");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TAuthentifizierungRightScope), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TAuthentifizierungRightScopeDetail);
            DbUtil.CheckColumn(Db, TAuthentifizierungRightScopeDetail, cAuthentifizierungRightScopeDetailID, "int", true, true);
            DbUtil.CheckColumn(Db, TAuthentifizierungRightScopeDetail, cAuthentifizierungRightScopeID, "int");
            DbUtil.CheckColumn(Db, TAuthentifizierungRightScopeDetail, cRight_FixedChoiceID, "int");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TAuthentifizierungRightScopeDetail), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TScope_Choice);
            DbUtil.CheckColumn(Db, TScope_Choice, cScope_ChoiceID, "int", true, true);
            DbUtil.CheckColumn(Db, TScope_Choice, cBezeichnung, "nvarchar(255)");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TScope_Choice), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TRight_FixedChoice);
            DbUtil.CheckColumn(Db, TRight_FixedChoice, cRight_FixedChoiceID, "int", true, true);
            DbUtil.CheckColumn(Db, TRight_FixedChoice, cBezeichnung, "nvarchar(255)");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TRight_FixedChoice), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TComputer);
            DbUtil.CheckColumn(Db, TComputer, cComputerID, "int", true, true);
            DbUtil.CheckColumn(Db, TComputer, cBezeichnung, "nvarchar(255)");
            DbUtil.CheckColumn(Db, TComputer, cIdentityCode, "varbinary(50)");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TComputer), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TComputerComputerProfil);
            DbUtil.CheckColumn(Db, TComputerComputerProfil, cComputerComputerProfilID, "int", true, true);
            DbUtil.CheckColumn(Db, TComputerComputerProfil, cComputerProfilID, "int");
            DbUtil.CheckColumn(Db, TComputerComputerProfil, cComputerID, "int");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TComputerComputerProfil), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TComputerProfil);
            DbUtil.CheckColumn(Db, TComputerProfil, cComputerProfilID, "int", true, true);
            DbUtil.CheckColumn(Db, TComputerProfil, cBezeichnung, "nvarchar(255)");
            
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TComputerProfil), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TComputerFirstLoginLog);
            DbUtil.CheckColumn(Db, TComputerFirstLoginLog, cComputerFirstLoginLogID, "int", true, true);
            DbUtil.CheckColumn(Db, TComputerFirstLoginLog, cBezeichnung, "nvarchar(255)");
            DbUtil.CheckColumn(Db, TComputerFirstLoginLog, cIdentityCode, "varbinary(20)");
            DbUtil.CheckColumn(Db, TComputerFirstLoginLog, cAuthentifizierungID, "int");
            DbUtil.CheckColumn(Db, TComputerFirstLoginLog, cCheckedByAdmin, "bit");
            // ComputerID_redirect stores a second computer id next to the log entry's own key.
            DbUtil.CheckColumn(Db, TComputerFirstLoginLog, "ComputerID_redirect", "int");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TComputerFirstLoginLog), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TRestrictions);
            DbUtil.CheckColumn(Db, TRestrictions, cRestrictionsID, "int", true, true);
            DbUtil.CheckColumn(Db, TRestrictions, cComputerProfilID, "int");
            DbUtil.CheckColumn(Db, TRestrictions, cAuthentifizierungID, "int");
            DbUtil.CheckColumn(Db, TRestrictions, cDataBaseID, "int");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TRestrictions), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TRestrictionsRightScope);
            DbUtil.CheckColumn(Db, TRestrictionsRightScope, cRestrictionsRightScopeID, "int", true, true);
            DbUtil.CheckColumn(Db, TRestrictionsRightScope, cRestrictionsID, "int");
            DbUtil.CheckColumn(Db, TRestrictionsRightScope, cScope_ChoiceID, "int");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TRestrictionsRightScope), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TRestrictionsRightScopeDetail);
            DbUtil.CheckColumn(Db, TRestrictionsRightScopeDetail, cRestrictionsRightScopeDetailID, "int", true, true);
            DbUtil.CheckColumn(Db, TRestrictionsRightScopeDetail, cRestrictionsRightScopeID, "int");
            DbUtil.CheckColumn(Db, TRestrictionsRightScopeDetail, cRight_FixedChoiceID, "int");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TRestrictionsRightScopeDetail), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TComputerProfilConnections);
            DbUtil.CheckColumn(Db, TComputerProfilConnections, cComputerProfilConnectionsID, "int", true, true);
            DbUtil.CheckColumn(Db, TComputerProfilConnections, cComputerProfilID, "int");
            DbUtil.CheckColumn(Db, TComputerProfilConnections, cConnectionID, "int");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TComputerProfilConnections), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TConnection);
            DbUtil.CheckColumn(Db, TConnection, cConnectionID, "int", true, true);
            DbUtil.CheckColumn(Db, TConnection, cDataBaseID, "int");
            DbUtil.CheckColumn(Db, TConnection, cConnectionString, "nvarchar(255)");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TConnection), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);

            DbUtil.CheckTable(Db, TDataBase);
            DbUtil.CheckColumn(Db, TDataBase, cDataBaseID, "int", true, true);
            DbUtil.CheckColumn(Db, TDataBase, cDbProvider, "nvarchar(255)");
            DbUtil.CheckColumn(Db, TDataBase, cBezeichnung, "nvarchar(255)");
            DbUtil.CheckColumn(Db, TDataBase, cUniqueDBID, "varbinary(50)");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüfen bzw. erzeugt.", TDataBase), "Benutzer-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Status);
                        
            // TNetzwerkverteilung and TUniqueDbId are checked without a status message.
            DbUtil.CheckTable(Db, TNetzwerkverteilung);
            DbUtil.CheckColumn(Db, TNetzwerkverteilung, cNetzwerkverteilungID, "int", true, true);
            DbUtil.CheckColumn(Db, TNetzwerkverteilung, cIdentityCode, "varbinary(20)");
            DbUtil.CheckColumn(Db, TNetzwerkverteilung, "ShareTimeStamp", "smalldatetime");
            DbUtil.CheckColumn(Db, TNetzwerkverteilung, "Typ", "nvarchar(20)");
            DbUtil.CheckColumn(Db, TNetzwerkverteilung, "State", "int");
            // The Daten column uses the image type for binary payloads, alongside the type, state
            // and owner id columns.
            DbUtil.CheckColumn(Db, TNetzwerkverteilung, "Daten", "image");
            DbUtil.CheckColumn(Db, TNetzwerkverteilung, "NetzwerkverteilungID_Owner", "int");

            DbUtil.CheckTable(Db, TUniqueDbId);
            DbUtil.CheckColumn(Db, TUniqueDbId, cUniqueDbIdID, "int", true, true);
            DbUtil.CheckColumn(Db, TUniqueDbId, cUniqueDBID, "varbinary(50)");

            // When DbUtil is a DbVerifyUtil, the method stops after the table and column checks
            // and writes neither the version row nor the unique id.
            if (DbUtil is DbVerifyUtil == false)
            {
                // Upsert of the version row for the current company. An existing row gets the new
                // version and timestamp; otherwise a new row is inserted below.
                if (Db.TestExistance(TVersion, new string[] { cCompanyId }, OfficeKitHelpers.CompanyID))
                {
                    // With no software package id, the update leaves the Derivat column as it is;
                    // with one, Derivat is overwritten with it.
                    if (string.IsNullOrEmpty(OfficeKitHelpers.SoftwarePackageID) == true)
                    {
                        // CURRENT_TIMESTAMP is wrapped in SqlInjection so that it goes into the
                        // statement as SQL text rather than as a string parameter, and the
                        // database server supplies the time.
                        Db.UpdateData(TVersion, "WHERE " + "CompanyId = @_" + cCompanyId,
                            new string[] { cVersion, cZeitStempel },
                                new object[] { 1.3, new DbAccessHelpers.SqlInjection("CURRENT_TIMESTAMP") },
                                    Db.CreateParameter(OfficeKitHelpers.CompanyID, "_" + cCompanyId));
                    }
                    else
                    {
                        Db.UpdateData(TVersion, "WHERE " + "CompanyId = @_" + cCompanyId,
                            new string[] { cVersion, cZeitStempel, "Derivat" },
                                new object[] { 1.3, new DbAccessHelpers.SqlInjection("CURRENT_TIMESTAMP"), OfficeKitHelpers.SoftwarePackageID },
                                    Db.CreateParameter(OfficeKitHelpers.CompanyID, "_" + cCompanyId));
                    }
                }
                else
                {
                    // A new row always gets a Derivat value, taken directly from SoftwarePackageID
                    // even when that is empty.
                    Db.InsertData(TVersion,
                        new string[] { cVersion, cCompanyId, cZeitStempel, "Derivat" },
                            1.3, OfficeKitHelpers.CompanyID, new DbAccessHelpers.SqlInjection("CURRENT_TIMESTAMP"),
                            OfficeKitHelpers.SoftwarePackageID);
                }

                // The random database id is created once. When TestExistance reports a row in
                // TUniqueDbId, the stored id is kept, so repeated checks never change it.
                if (!Db.TestExistance(TUniqueDbId))
                {
                    // Stores 20 random bytes as the identity of this database.
                    Db.InsertData(TUniqueDbId, new string[] { cUniqueDBID }, CryptingHelpers.CreateRandomArray(20));
                }
            }

            #endregion

            // Every failure in this method surfaces as an exception, so a call that returns always
            // returns true.
            return true;
        }
        #endregion

        #region Datenbankserstellung von OfficeKit.Forms.DataBaseParameterWinOffice5
        /// <summary>
        /// gibt auf der Datenbank die Standard-Authentifizierung auf der angegeben Datenbank frei
        /// </summary>
        /// <param name="Db"></param>
        /// <param name="Bezeichnung"></param>
        /// <param name="ConnectionString"></param>
        /// <param name="DbProvider"></param>
        /// <param name="InstallationKey"></param>
        /// <param name="reuseBenutzer"></param>
        /// <param name="reuseDaten"></param>
        internal static void UpdateStandardDataBase(IDbAccessHelpers Db, string Bezeichnung, string ConnectionString, string DbProvider, byte[] InstallationKey, bool reuseBenutzer, bool reuseDaten)
        {
            // KeyHash stores the hash of the installation key itself. PWDHash below is a hash of
            // an empty password combined with the same key, so the administrator starts with an
            // empty password.
            byte[] InstallationKeyHash = CryptingHelpers.CreateSHAHash(InstallationKey);

            #region Authentifizierung
            // Seeding runs only on an empty authentication table. With existing logins,
            // reuseBenutzer decides between keeping them and throwing.
            if (Db.TestExistance(TAuthentifizierung))
            {
                if (reuseBenutzer == false)
                {
                    throw new Exception(string.Format("Es existieren bereits Anmeldungsdaten!{0}Das hinzufügen weiterer Anmeldungsdaten ist aus Sicherheitsgründen nur nach erfolgreichem Login möglich!", Environment.NewLine));
                }
                else
                {
                    Db.SendMessage("Anmeldungs- und Berechtigungsdaten wurden beibehalten.", "Voreinstellungen", KitMessageType.Status);
                }
            }
            else
            {
                // The administrator login links to the Benutzerkennung.Administrator user id and
                // is stored as invisible.
                Db.InsertData(TAuthentifizierung,
                    new string[] { cNickName, cPWDHash, cKeyHash, cBenutzerID, cVisible },
                        "Administrator", CryptingHelpers.CreateSHAHash(string.Empty, InstallationKey), InstallationKeyHash, (int)Benutzerkennung.Administrator, (int)Visible.Unsichtbar);


                // A sample user is inserted only when no row with Geloescht = false exists, so a
                // database with active users keeps them.
                if (!Db.TestExistance(TBenutzer, new string[] { cGeloescht },
                         false))
                {
                    Db.InsertData(
                        TBenutzer,
                        new string[] { cVorName, cNachName, cAbteilung, cTelefon, cGeloescht, cSignatur, cEmail },
                            new object[] { "Klaus", "Mustermann", "Abteilung Muster", "", false, "KM", "" }, false);
                }

                // The literal 1 values link rows by ID and assume that the first rows of the
                // referenced tables got ID 1. Here the administrator login is linked to database
                // 1, which the DataBase region below inserts.
                Db.InsertData(
                    TDataBasesForAuthentifizierung,
                    new string[] { cAuthentifizierungID, cDataBaseID },
                        1, 1);

                // Gives authentication 1 the first scope choice. Scope choice 1 is the first entry
                // of DbScopeEnumProp.GetAll, which is written to TScope_Choice a few steps later.
                Db.InsertData(
                    TAuthentifizierungRightScope,
                    new string[] { cAuthentifizierungID, cScope_ChoiceID },
                        1, 1);

                // Gives right scope 1 the first fixed right, which is the first entry of
                // DbRightEnumProp.GetAll inserted below.
                Db.InsertData(
                    TAuthentifizierungRightScopeDetail,
                    new string[] { cAuthentifizierungRightScopeID, cRight_FixedChoiceID },
                        1, 1);

                // Fills the scope lookup with the database name of each scope, in GetAll order.
                // That order decides which IDs the rows receive.
                foreach (UserAccessRights.DbScopeEnumProp p in UserAccessRights.DbScopeEnumProp.GetAll())
                {
                    Db.InsertData(
                        TScope_Choice,
                        new string[] { cBezeichnung },
                            p.DbName);
                }

                // Fills the rights lookup the same way. The order decides which right ends up with
                // ID 1 and is granted above.
                foreach (UserAccessRights.DbRightEnumProp p in UserAccessRights.DbRightEnumProp.GetAll())
                {
                    Db.InsertData(
                        TRight_FixedChoice,
                        new string[] { cBezeichnung },
                            p.DbName);
                }

                // A placeholder computer with an empty identity code, so that unknown machines can
                // still be mapped to a profile.
                Db.InsertData(
                    TComputer,
                    new string[] { cBezeichnung, cIdentityCode },
                        "Unbekannter Computer", new Byte[] { });

                Db.InsertData(
                    TComputerProfil,
                    new string[] { cBezeichnung },
                        "Unbekannter-Rechner");

                // Links computer 1 to profile 1, then profile 1 to connection 1, which is the
                // connection inserted in the DataBase region.
                Db.InsertData(
                    TComputerComputerProfil,
                    new string[] { cComputerProfilID, cComputerID },
                        1, 1);

                Db.InsertData(
                    TComputerProfilConnections,
                    new string[] { cComputerProfilID, cConnectionID },
                        1, 1);

                Db.SendMessage("Standard Anmeldung und Berechtigungen wurden erzeugt.", "Voreinstellungen", KitMessageType.Status);
            }
            #endregion

            #region DataBase
            // Existing rows in either TDataBase or TConnection count as an existing standard
            // database. This check runs after the authentication region, so rows seeded there are
            // already written when it throws.
            if (Db.TestExistance(TDataBase) || Db.TestExistance(TConnection))
            {
                // Both reuse flags must be true to keep an existing database. For example,
                // reuseBenutzer true with reuseDaten false still throws.
                if (reuseBenutzer == false || reuseDaten == false)
                {
                    throw new Exception(string.Format("Es existiert bereits eine Standard-Datenbank!{0}Das hinzufügen weiterer Datenbanken ist aus Sicherheitsgründen nur nach erfolgreichem Login möglich!", Environment.NewLine));
                }
                else
                {
                    Db.SendMessage("Die vorhandene Standard-Datenbank wurde beibehalten.", "Voreinstellungen", KitMessageType.Status);
                }
            }
            else
            {
                // The data database is recorded with its display name and provider; its connection
                // string goes into TConnection below.
                Db.InsertData(
                    TDataBase,
                    new string[] { cBezeichnung, cDbProvider },
                        Bezeichnung, DbProvider);

                // The connection points at DataBaseID 1, assuming that the row just inserted
                // received ID 1.
                Db.InsertData(
                    TConnection,
                    new string[] { cDataBaseID, cConnectionString },
                        1, ConnectionString);

                Db.SendMessage("Die Standard-Datenbank wurden eingetragen.", "Voreinstellungen", KitMessageType.Status);
            }
            #endregion
        }
        #endregion
    }
}
