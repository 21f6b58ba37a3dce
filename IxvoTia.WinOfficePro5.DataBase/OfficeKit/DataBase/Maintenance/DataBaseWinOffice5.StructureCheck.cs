/*
 * Brings the data database's schema up to structure version 1.95 in one long pass. CheckStructure
 * checks every table and its columns through the IDataBaseUtil it is given and reports each table
 * through Db.SendMessage. It then creates a view, drops three old objects, builds search indexes,
 * merges duplicate TConfigAccessString rows, adds foreign keys, seeds rows through Inserts and
 * finally writes the TVersion row of "KIT". Because that row comes last, MustCheckStructure in the
 * other part of this class keeps asking for a check until a run gets through every step. A
 * DbVerifyUtil run skips the seeding and the version write. Many column widths and types here must
 * hold what Inserts writes, such as three-character currency symbols and VAT rates stored as
 * fractions.
 */
using System;
using IxvoTia.WinOfficePro5.DataBase;
using System.Data;
using System.Data.Common;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Helpers;

namespace IxvoTia.OfficeKit.DataBase.Maintenance
{
    public partial class DataBaseWinOffice5
    {
        #region internal static bool CheckStructure(IDbAccessHelpers Db, IDataBaseUtil DbUtil, params object[] args)

        /// <summary>
        /// Schema check and repair for the office database. Each CheckTable or CheckColumn call
        /// either creates the missing object or leaves an existing one in place, so the whole
        /// method can run on every start. Apart from the string form of a view, the order follows
        /// dependencies: tables and columns first, then views, indexes, the duplicate merge,
        /// foreign keys, seed data and finally the version row. The result is always true, so
        /// callers never learn from the return value whether something failed.
        /// </summary>
        internal static bool CheckStructure(IDbAccessHelpers Db, IDataBaseUtil DbUtil, params object[] args)
        {
            // Handed by ref to each CheckForeignKey call further down. A value one call leaves in
            // it is what the next call receives. Unlike outMessage, nothing sets it back between
            // calls.
            bool CheckStatus = true;
            // Only the foreign key section uses this slot. The table, column and index checks
            // above it take no message argument at all.
            string outMessage = string.Empty;
            #region TVersion
            // TVersion comes first because the version row is written at the very end of the
            // method.
            DbUtil.CheckTable(Db, "TVersion");
            // The two true flags are passed only for the ID column of each table. That column is
            // the key the foreign keys below point at.
            DbUtil.CheckColumn(Db, "TVersion", "VersionID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVersion", "Version", "float");
            // This is the row key. Both MustCheckStructure and the version write at the end look
            // for the value "KIT", which fits easily within the ten characters allowed here.
            DbUtil.CheckColumn(Db, "TVersion", "CompanyId", "nvarchar(10)");
            // Filled with the server's CURRENT_TIMESTAMP by the version write. A smalldatetime
            // keeps that time only to the minute.
            DbUtil.CheckColumn(Db, "TVersion", "ZeitStempel", "smalldatetime");
            // Receives "WinOffice" from the version write, which uses nine of the thirty
            // characters allowed.
            DbUtil.CheckColumn(Db, "TVersion", "Derivat", "nvarchar(30)");
            #endregion
            // Each table check is followed by a progress message. The text is German and is shown
            // to the user.
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVersion"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            #region TLizenz

            // License records for each user name. This table and its sibling TLizenzComputer get
            // neither an index nor a foreign key anywhere in this method.
            DbUtil.CheckTable(Db, "TLizenzUser");
            DbUtil.CheckColumn(Db, "TLizenzUser", "LizenzUserID", "int", true, true);
            DbUtil.CheckColumn(Db, "TLizenzUser", "ZeitStempel", "smalldatetime");
            DbUtil.CheckColumn(Db, "TLizenzUser", "LizenzTyp", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TLizenzUser", "AnmeldeName", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TLizenzUser"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            DbUtil.CheckTable(Db, "TLizenzComputer");
            DbUtil.CheckColumn(Db, "TLizenzComputer", "LizenzComputerID", "int", true, true);
            DbUtil.CheckColumn(Db, "TLizenzComputer", "ZeitStempel", "smalldatetime");
            DbUtil.CheckColumn(Db, "TLizenzComputer", "LizenzTyp", "nvarchar(255)");
            // The computer identity is kept as up to 50 raw bytes rather than as text, so ADO.NET
            // hands it back as a byte array.
            DbUtil.CheckColumn(Db, "TLizenzComputer", "ComputerUID", "varbinary(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TLizenzComputer"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TConfig

            // Access level keys, looked up by user, computer profile, security level and company
            // key hash. Each of those four columns gets its own non-unique index further down.
            DbUtil.CheckTable(Db, "TConfigAccessLevelKeys");
            DbUtil.CheckColumn(Db, "TConfigAccessLevelKeys", "ConfigAccessLevelKeysID", "int", true, true);
            DbUtil.CheckColumn(Db, "TConfigAccessLevelKeys", "UserID", "int");
            DbUtil.CheckColumn(Db, "TConfigAccessLevelKeys", "ComputerProfileID", "int");
            DbUtil.CheckColumn(Db, "TConfigAccessLevelKeys", "SecurityLevel", "int");
            DbUtil.CheckColumn(Db, "TConfigAccessLevelKeys", "CompanyKeyHash", "varbinary(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TConfigAccessLevelKeys"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Configuration blobs. Each row names its access string through ConfigAccessStringID,
            // which is the link the duplicate merge rewrites and the last foreign key of the
            // method guards.
            DbUtil.CheckTable(Db, "TConfigData");
            DbUtil.CheckColumn(Db, "TConfigData", "ConfigDataID", "int", true, true);
            DbUtil.CheckColumn(Db, "TConfigData", "ConfigAccessLevelKeysID", "int");
            DbUtil.CheckColumn(Db, "TConfigData", "ConfigAccessStringID", "int");
            // VersionMajor and VersionMinor are indexed further down. VersionRevision is not.
            DbUtil.CheckColumn(Db, "TConfigData", "VersionMajor", "int");
            DbUtil.CheckColumn(Db, "TConfigData", "VersionMinor", "int");
            DbUtil.CheckColumn(Db, "TConfigData", "VersionRevision", "int");
            // The configuration payload itself, in an image (binary) column. Backup beside it is a
            // tinyint, so it holds a value from 0 to 255.
            DbUtil.CheckColumn(Db, "TConfigData", "Data", "image");
            DbUtil.CheckColumn(Db, "TConfigData", "Backup", "tinyint");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TConfigData"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Access strings shared by TConfigData rows. Later in this method, duplicates of the
            // same text are merged and rows no longer referenced are deleted, before AccessString
            // gets its unique index.
            DbUtil.CheckTable(Db, "TConfigAccessString");
            DbUtil.CheckColumn(Db, "TConfigAccessString", "ConfigAccessStringID", "int", true, true);
            DbUtil.CheckColumn(Db, "TConfigAccessString", "AccessString", "nvarchar(255)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TConfigAccessString"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TPerson

            // Person rows of every kind. Inserts tells the kinds apart only through
            // PersonTyp_FixedChoiceID, and twelve foreign keys further down use TPerson.PersonID
            // as their parent key.
            DbUtil.CheckTable(Db, "TPerson");
            DbUtil.CheckColumn(Db, "TPerson", "PersonID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPerson", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TPerson", "BenutzerID", "int");
            // Inserts finds template persons through this column alone, by calling TestExistance
            // on PersonTyp_FixedChoiceID. One existing row of a given *_Template type is therefore
            // enough to stop a second template of that type from being created.
            DbUtil.CheckColumn(Db, "TPerson", "PersonTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TPerson", "Anrede", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPerson", "AnredeInKorrespondenz", "nvarchar(100)"); //zum bestmöglichen Anreden (nicht 1:1 aus der lookup Tabelle)
            DbUtil.CheckColumn(Db, "TPerson", "Titel", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPerson", "VorName", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPerson", "NachName", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPerson", "Firma", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPerson", "Zusatz1", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPerson", "Zusatz2", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPerson", "PLZ", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TPerson", "Strasse", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPerson", "Ort", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPerson", "OrtsTeil", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPerson", "Land", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TPerson", "USTIdNr", "nvarchar(100)");
            // Inserts writes false here for every template person it creates. The column is also
            // indexed as ID_Geloescht further down.
            DbUtil.CheckColumn(Db, "TPerson", "Geloescht", "bit");
            // Points at a TPersonEigenHistorie row, and that row points back through its own
            // PersonID. Both directions get foreign keys near the end of the method, each with
            // false as the first flag.
            DbUtil.CheckColumn(Db, "TPerson", "PersonEigenHistorieID", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPerson"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Additions for persons other than the own data. The FK index on PersonID further down
            // is created unique. Inserts adds exactly one of these rows for each of the three
            // non-own template persons it creates.
            DbUtil.CheckTable(Db, "TPersonFremdZusaetze");
            DbUtil.CheckColumn(Db, "TPersonFremdZusaetze", "PersonFremdZusaetzeID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonFremdZusaetze", "PersonID", "int");
            // Refers to TPersonPreisGruppe_FixedChoice. Inserts copies those rows key for key from
            // the article price groups, so a person's price group ID equals the ID of the matching
            // article price group.
            DbUtil.CheckColumn(Db, "TPersonFremdZusaetze", "PersonPreisGruppe_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TPersonFremdZusaetze", "PersonBewertung_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TPersonFremdZusaetze", "Bemerkung", "nvarchar(MAX)");
            DbUtil.CheckColumn(Db, "TPersonFremdZusaetze", "SuchNotiz", "nvarchar(255)");
            // Nummer and NummerBeiPerson are 15 characters wide, the same width as
            // TVorgang.PersonNummer and TVorgang.NummerBeiPerson. A number copied onto a document
            // therefore keeps its full length.
            DbUtil.CheckColumn(Db, "TPersonFremdZusaetze", "Nummer", "nvarchar(15)");
            DbUtil.CheckColumn(Db, "TPersonFremdZusaetze", "NummerBeiPerson", "nvarchar(15)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonFremdZusaetze"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Number ranges for each person type. SettingsMappings opens this table as its own
            // page (editor type 3, sorted by PersonTyp_FixedChoiceID). The table name has no list
            // suffix, so the last loop of Inserts adds no reserved row 1 here.
            DbUtil.CheckTable(Db, "TPersonNummer");
            DbUtil.CheckColumn(Db, "TPersonNummer", "PersonNummerID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonNummer", "PersonID", "int");
            DbUtil.CheckColumn(Db, "TPersonNummer", "PersonTyp_FixedChoiceID", "int");
            // Start, Aktuell and Maximum are ints. The step size IncrementValue is a tinyint, so
            // it lies between 0 and 255.
            DbUtil.CheckColumn(Db, "TPersonNummer", "Start", "int");
            DbUtil.CheckColumn(Db, "TPersonNummer", "Aktuell", "int");
            DbUtil.CheckColumn(Db, "TPersonNummer", "Maximum", "int");
            DbUtil.CheckColumn(Db, "TPersonNummer", "IncrementValue", "tinyint");
            // The prefix, number format and suffix each allow 10 characters. TVorgangNummer uses
            // the same three widths.
            DbUtil.CheckColumn(Db, "TPersonNummer", "PraeFix", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TPersonNummer", "NummerFormat", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TPersonNummer", "PostFix", "nvarchar(10)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonNummer"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Own-company additions: footer texts, signature, logo and print switches. Inserts
            // gives the own-data template exactly one of these rows, which matches the unique FK
            // index on PersonID further down.
            DbUtil.CheckTable(Db, "TPersonEigenZusaetze");
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "PersonEigenZusaetzeID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "PersonID", "int");
            // Points at a TZahlungsverkehrKonto row. This method creates no foreign key for that
            // link.
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "ZahlungsverkehrKontoID", "int");
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "FusszeilenText1", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "FusszeilenText2", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "FusszeilenText3", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "FusszeilenText4", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "Signatur", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "AnschriftAbsenderKurz", "nvarchar(255)");
            // The logo bytes go into an image column, with Logo_DPI stored beside them as an int.
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "Logo", "image");
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "Logo_DPI", "int");
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "Print_AbsenderHeaderLogo", "bit");
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "Print_AbsenderHeaderData", "bit");
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "Print_AdresseNachDIN", "bit");
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "Print_Fusszeilen", "bit");
            DbUtil.CheckColumn(Db, "TPersonEigenZusaetze", "Print_AbsenderFaxData", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonEigenZusaetze"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // The history table repeats the columns of TPerson, TPersonEigenZusaetze and the
            // contact data, so documents can keep the sender details that applied when they were
            // written, even after the live rows change.
            DbUtil.CheckTable(Db, "TPersonEigenHistorie");
            // Key of the history rows. TPerson, TVorgang, TKassenBuch and TInventur each carry a
            // PersonEigenHistorieID with a foreign key to this column. TVorgangMahnung has the
            // same column but gets no key for it.
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "PersonEigenHistorieID", "int", true, true);
            // The person this snapshot belongs to. Its foreign key further down passes false as
            // the first flag, as does every key that touches this table.
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "PersonID", "int");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "ZahlungsverkehrKontoID", "int");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "FusszeilenText1", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "FusszeilenText2", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "FusszeilenText3", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "FusszeilenText4", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Signatur", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "AnschriftAbsenderKurz", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Logo", "image");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Logo_DPI", "int");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Print_AbsenderHeaderLogo", "bit");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Print_AbsenderHeaderData", "bit");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Print_AdresseNachDIN", "bit");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Print_Fusszeilen", "bit");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Print_AbsenderFaxData", "bit");
            // TouchDate is indexed as ID_TouchDate on this table, just as it is on TPerson.
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "BenutzerID", "int");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "PersonTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Anrede", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "AnredeInKorrespondenz", "nvarchar(100)"); //zum bestmöglichen Anreden (nicht 1:1 aus der lookup Tabelle)
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Titel", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "VorName", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "NachName", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Firma", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Zusatz1", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Zusatz2", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "PLZ", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Strasse", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Ort", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "OrtsTeil", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Land", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "USTIdNr", "nvarchar(100)");
            // This targets TPerson rather than TPersonEigenHistorie, so TPersonEigenHistorie gets
            // no Geloescht column from this block.
            DbUtil.CheckColumn(Db, "TPerson", "Geloescht", "bit");

            // The contact fields of TPersonKommunikationsDaten are repeated here, so each history
            // row stores the sender's contact data as it was at that time.
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Telefon1", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Telefon2", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Fax", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Mobil", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "Email", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPersonEigenHistorie", "WWW", "nvarchar(50)");

            // The message for the history table is sent only after its contact columns, so it
            // reports the whole block.
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonEigenHistorie"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            #endregion
            #region TEMailSettings

            // Mail setup, one per person, because the FK index on PersonID further down is created
            // unique.
            DbUtil.CheckTable(Db, "TEMailSettings");
            DbUtil.CheckColumn(Db, "TEMailSettings", "EMailSettingsID", "int", true, true);
            DbUtil.CheckColumn(Db, "TEMailSettings", "PersonID", "int");
            DbUtil.CheckColumn(Db, "TEMailSettings", "PopBeforeSmtp", "bit");
            DbUtil.CheckColumn(Db, "TEMailSettings", "PopServer", "nvarchar(50)");
            // The fourth argument is a default value for the column, here 110 for the POP port.
            DbUtil.CheckColumn(Db, "TEMailSettings", "PopPort", "int", false, false, "110");
            DbUtil.CheckColumn(Db, "TEMailSettings", "PopUser", "nvarchar(50)");
            // Both the POP and the SMTP password are kept in varbinary(50) columns, as bytes
            // rather than text.
            DbUtil.CheckColumn(Db, "TEMailSettings", "PopPassword", "varbinary(50)");
            DbUtil.CheckColumn(Db, "TEMailSettings", "SmtpServer", "nvarchar(50)");
            // The default value for the SMTP port is 25.
            DbUtil.CheckColumn(Db, "TEMailSettings", "SmtpPort", "int", false, false, "25");
            DbUtil.CheckColumn(Db, "TEMailSettings", "SmtpUser", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TEMailSettings", "SmtpPassword", "varbinary(50)");
            // An existing SenderEmail column is altered to nvarchar(100), because CheckColumn on
            // its own only adds a column that is missing. The same exists-then-alter pattern is
            // used further down for any column whose type or length has to be enforced on older
            // databases.
            if (!DataBaseUtils.ExistColumn(Db, "TEMailSettings", "SenderEmail"))
            {
                DbUtil.CheckColumn(Db, "TEMailSettings", "SenderEmail", "nvarchar(100)");
            }
            else
            {
                // The value AlterColumn returns is ignored here. In this method, only the
                // PercentOfTotal block acts on what AlterColumn returns.
                DbUtil.AlterColumn(Db, "TEMailSettings", "SenderEmail", "nvarchar(100)");
            }
            // SSL switches for POP and SMTP, followed by the reply-to and blind-copy flags, all
            // plain bit columns.
            DbUtil.CheckColumn(Db, "TEMailSettings", "PopSSL", "bit");
            DbUtil.CheckColumn(Db, "TEMailSettings", "SmtpSSL", "bit");
            DbUtil.CheckColumn(Db, "TEMailSettings", "AllowUserLevelSmtpSettings", "bit");
            DbUtil.CheckColumn(Db, "TEMailSettings", "AnswerToUser", "bit");
            DbUtil.CheckColumn(Db, "TEMailSettings", "AnswerToSender", "bit");
            DbUtil.CheckColumn(Db, "TEMailSettings", "BCCToSender", "bit");
            DbUtil.CheckColumn(Db, "TEMailSettings", "BCCToUser", "bit");
            DbUtil.CheckColumn(Db, "TEMailSettings", "AnzeigeName", "nvarchar(100)");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TEMailSettings"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TPersonKommunikationsDaten

            // Contact data. The six contact columns are repeated with the same names and widths in
            // TPersonEigenHistorie. The FK index on PersonID further down is created unique, so
            // each person has at most one contact row.
            DbUtil.CheckTable(Db, "TPersonKommunikationsDaten");
            DbUtil.CheckColumn(Db, "TPersonKommunikationsDaten", "PersonKommunikationsDatenID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonKommunikationsDaten", "PersonID", "int");
            DbUtil.CheckColumn(Db, "TPersonKommunikationsDaten", "Telefon1", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPersonKommunikationsDaten", "Telefon2", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPersonKommunikationsDaten", "Fax", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPersonKommunikationsDaten", "Mobil", "nvarchar(30)");
            // Email holds 100 characters. TPersonEigenHistorie.Email and
            // TKorrespondenzZusaetze.Email use the same width.
            DbUtil.CheckColumn(Db, "TPersonKommunikationsDaten", "Email", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPersonKommunikationsDaten", "WWW", "nvarchar(50)");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonKommunikationsDaten"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TPersonRelationZuPerson

            // Links two persons. Only PersonID gets a foreign key to TPerson further down;
            // PersonID_Related gets none in this method.
            DbUtil.CheckTable(Db, "TPersonRelationZuPerson");
            DbUtil.CheckColumn(Db, "TPersonRelationZuPerson", "PersonRelationZuPersonID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonRelationZuPerson", "PersonID", "int");
            DbUtil.CheckColumn(Db, "TPersonRelationZuPerson", "PersonID_Related", "int");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonRelationZuPerson"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TPersonBewertung_FixedChoice

            // Rating list referenced by TPersonFremdZusaetze.PersonBewertung_FixedChoiceID. It has
            // neither Geloescht nor IsTemplate, so the enum loop of Inserts, if it handles this
            // table, writes only the key and Bezeichnung.
            DbUtil.CheckTable(Db, "TPersonBewertung_FixedChoice");
            DbUtil.CheckColumn(Db, "TPersonBewertung_FixedChoice", "PersonBewertung_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonBewertung_FixedChoice", "Bezeichnung", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonBewertung_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            #endregion
            #region TPersonTyp_FixedChoice

            // Person kinds. Bezeichnung, IsTemplate and Geloescht exist but BezeichnungDefault
            // does not, so the enum loop of Inserts writes only one name column. For example,
            // member Kunde_Template becomes Bezeichnung "Kunde Template" with IsTemplate true and
            // Geloescht false.
            DbUtil.CheckTable(Db, "TPersonTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TPersonTyp_FixedChoice", "PersonTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPersonTyp_FixedChoice", "IsTemplate", "bit");
            DbUtil.CheckColumn(Db, "TPersonTyp_FixedChoice", "Geloescht", "bit");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TPersonGruppe_FixedChoice
            // Address groups. When the list is empty, Inserts writes row 1 "Alle Adressen" with
            // Visible true before its row-1 reservation loop runs. That loop then finds row 1
            // already present and adds no key-only row.
            DbUtil.CheckTable(Db, "TPersonGruppe_FixedChoice");
            DbUtil.CheckColumn(Db, "TPersonGruppe_FixedChoice", "PersonGruppe_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonGruppe_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPersonGruppe_FixedChoice", "Geloescht", "bit");
            DbUtil.CheckColumn(Db, "TPersonGruppe_FixedChoice", "Visible", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonGruppe_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Assignments of persons to groups. Every template person that Inserts creates gets
            // one row here, for group 1.
            DbUtil.CheckTable(Db, "TPersonGruppenZuordnung");
            DbUtil.CheckColumn(Db, "TPersonGruppenZuordnung", "PersonGruppenZuordnungID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonGruppenZuordnung", "PersonID", "int");
            DbUtil.CheckColumn(Db, "TPersonGruppenZuordnung", "PersonGruppe_FixedChoiceID", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonGruppenZuordnung"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            #endregion
            #region TPersonAdresse

            // Extra addresses. The FK index on PersonID further down is created unique, so a
            // person has at most one row here, whatever its PersonAdresseTyp.
            DbUtil.CheckTable(Db, "TPersonAdresse");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "PersonAdresseID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonAdresse", "PersonID", "int");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "PersonAdresseTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "Anrede", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "Titel", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "VorName", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "NachName", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "Firma", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "Zusatz1", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "Zusatz2", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "PLZ", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "Strasse", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "Ort", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "OrtsTeil", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPersonAdresse", "Land", "nvarchar(10)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonAdresse"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Address kinds, with the same column set as TPersonTyp_FixedChoice: IsTemplate and
            // Geloescht, but no BezeichnungDefault.
            DbUtil.CheckTable(Db, "TPersonAdresseTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TPersonAdresseTyp_FixedChoice", "PersonAdresseTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonAdresseTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPersonAdresseTyp_FixedChoice", "IsTemplate", "bit");
            DbUtil.CheckColumn(Db, "TPersonAdresseTyp_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonAdresseTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TPersonPreisGruppe_FixedChoice
            // Mirrors TArtikelPreisGruppe_FixedChoice. For each article group whose key is missing
            // here, Inserts copies its key, Bezeichnung, BezeichnungDefault and Geloescht. Both
            // name columns are nvarchar(50) on both tables, so a copied name always fits.
            DbUtil.CheckTable(Db, "TPersonPreisGruppe_FixedChoice");
            DbUtil.CheckColumn(Db, "TPersonPreisGruppe_FixedChoice", "PersonPreisGruppe_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonPreisGruppe_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPersonPreisGruppe_FixedChoice", "BezeichnungDefault", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TPersonPreisGruppe_FixedChoice", "Geloescht", "bit");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonPreisGruppe_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TPersonAnrede_LookUp
            // Salutations, listed in SettingsMappings as Person_Anrede. For that reason, the last
            // loop of Inserts adds a row 1 holding only its key if no row 1 exists.
            DbUtil.CheckTable(Db, "TPersonAnrede_LookUp");
            DbUtil.CheckColumn(Db, "TPersonAnrede_LookUp", "PersonAnrede_LookUpID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonAnrede_LookUp", "Bezeichnung", "nvarchar(50)");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonAnrede_LookUp"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TPersonTitel_LookUp
            // Titles, a look-up list that gets the same key-only row 1 from Inserts as the
            // salutations.
            DbUtil.CheckTable(Db, "TPersonTitel_LookUp");
            DbUtil.CheckColumn(Db, "TPersonTitel_LookUp", "PersonTitel_LookUpID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonTitel_LookUp", "Bezeichnung", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonTitel_LookUp"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            #endregion
            #region TPersonLand_LookUp
            // Countries. Kuerzel is two characters wide and gets a unique index further down,
            // while TPerson.Land and TVorgang.Land allow ten characters.
            DbUtil.CheckTable(Db, "TPersonLand_LookUp");
            DbUtil.CheckColumn(Db, "TPersonLand_LookUp", "PersonLand_LookUpID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPersonLand_LookUp", "Bezeichnung", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TPersonLand_LookUp", "Kuerzel", "nvarchar(2)");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPersonLand_LookUp"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TVorgang

            // Business documents. Thirteen foreign keys further down use TVorgang.VorgangID as
            // their parent. The recipient's address columns are stored on the document row itself.
            DbUtil.CheckTable(Db, "TVorgang");
            DbUtil.CheckColumn(Db, "TVorgang", "VorgangID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgang", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TVorgang", "Datum", "smalldatetime");
            DbUtil.CheckColumn(Db, "TVorgang", "BenutzerID", "int");
            // Refers to TWaehrung_FixedChoice, whose row 1 is the euro that Inserts seeds into an
            // empty currency list. This column is indexed further down.
            DbUtil.CheckColumn(Db, "TVorgang", "Waehrung_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgang", "PersonID_Eigen", "int");
            DbUtil.CheckColumn(Db, "TVorgang", "PersonID_Fremd", "int");
            // Indexed further down. The matching TVorgangTyp_FixedChoice row carries the
            // Dependency step that Inserts fills in.
            DbUtil.CheckColumn(Db, "TVorgang", "VorgangTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgang", "VorgangStatus_FixedChoiceID", "int");
            // Decimal places used for rounding positions and totals, stored as tinyints (0 to
            // 255).
            DbUtil.CheckColumn(Db, "TVorgang", "Rounding_Position_DecimalPlace", "tinyint");
            DbUtil.CheckColumn(Db, "TVorgang", "Rounding_Summen_DecimalPlace", "tinyint");
            DbUtil.CheckColumn(Db, "TVorgang", "VorgangBestellArt_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgang", "VorgangZahlungsArt_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgang", "VorgangVersandArt_FixedChoiceID", "int");
            // These amounts use smallmoney, which keeps four decimal places within a range of
            // about plus or minus 214,748.36.
            DbUtil.CheckColumn(Db, "TVorgang", "BetragGesamt", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgang", "BetragZahlung", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgang", "BetragGezahlt", "smallmoney");
            // Document number text of up to 50 characters, indexed as ID_VorgangNummer.
            DbUtil.CheckColumn(Db, "TVorgang", "VorgangNummer", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgang", "NettoErloes", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgang", "KopfText", "nvarchar(MAX)");
            DbUtil.CheckColumn(Db, "TVorgang", "FussText", "nvarchar(MAX)");
            DbUtil.CheckColumn(Db, "TVorgang", "Anrede", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TVorgang", "Titel", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TVorgang", "VorName", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgang", "NachName", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TVorgang", "Firma", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TVorgang", "Zusatz1", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TVorgang", "Zusatz2", "nvarchar(100)");
            // The postcode here allows 8 characters, two fewer than TPerson.PLZ and
            // TVorgangLieferAdresse.PLZ. A postcode copied onto a document must fit within 8.
            DbUtil.CheckColumn(Db, "TVorgang", "PLZ", "nvarchar(8)");

            // Older databases may have Strasse with a different type or length. AlterColumn brings
            // it to nvarchar(100) to match TPerson and the address tables.
            if (!DataBaseUtils.ExistColumn(Db, "TVorgang", "Strasse"))
            {
                DbUtil.CheckColumn(Db, "TVorgang", "Strasse", "nvarchar(100)");
            }
            else
            {
                DbUtil.AlterColumn(Db, "TVorgang", "Strasse", "nvarchar(100)");
            }
            DbUtil.CheckColumn(Db, "TVorgang", "Ort", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgang", "OrtsTeil", "nvarchar(50)");
            // Land is indexed as ID_Land on this table and on TVorgangLieferAdresse.
            DbUtil.CheckColumn(Db, "TVorgang", "Land", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TVorgang", "USTIdNr", "nvarchar(100)");
            // PersonNummer is indexed further down. Its width matches TPersonFremdZusaetze.Nummer.
            DbUtil.CheckColumn(Db, "TVorgang", "PersonNummer", "nvarchar(15)");
            DbUtil.CheckColumn(Db, "TVorgang", "NummerBeiPerson", "nvarchar(15)");

            // BestellNummer is forced to nvarchar(30) whether the column is new or already
            // present.
            if (!DataBaseUtils.ExistColumn(Db, "TVorgang", "BestellNummer"))
            {
                DbUtil.CheckColumn(Db, "TVorgang", "BestellNummer", "nvarchar(30)");
            }
            else
            {
                DbUtil.AlterColumn(Db, "TVorgang", "BestellNummer", "nvarchar(30)");
            }
            // Print counter stored as a tinyint, so it ranges from 0 to 255.
            DbUtil.CheckColumn(Db, "TVorgang", "GedrucktAnzahl", "tinyint");
            DbUtil.CheckColumn(Db, "TVorgang", "Geloescht", "bit");
            // History link. It gets a foreign key to TPersonEigenHistorie further down, with false
            // as the first flag.
            DbUtil.CheckColumn(Db, "TVorgang", "PersonEigenHistorieID", "int");


            // A smalldatetime DatumSperrung column also appears on TKassenBuch, TKassenBuchDetail,
            // TKassenbericht and TInventur.
            DbUtil.CheckColumn(Db, "TVorgang", "DatumSperrung", "smalldatetime");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgang"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // TVorgangAenderungen sends no progress message, unlike the tables around it.
            DbUtil.CheckTable(Db, "TVorgangAenderungen");
            // Change records for documents. Each holds an image blob, a time, a user and a
            // Persistiert bit. A document may have many of them, because the FK index further down
            // is not unique.
            DbUtil.CheckColumn(Db, "TVorgangAenderungen", "VorgangAenderungenID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangAenderungen", "VorgangID", "int");
            DbUtil.CheckColumn(Db, "TVorgangAenderungen", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TVorgangAenderungen", "Persistiert", "bit");
            DbUtil.CheckColumn(Db, "TVorgangAenderungen", "BenutzerID", "int");
            DbUtil.CheckColumn(Db, "TVorgangAenderungen", "Data", "image");

            // One remark per document. Two unique indexes are built on VorgangID here:
            // ID_VorgangID in the index section and FK_VorgangID in the key section.
            DbUtil.CheckTable(Db, "TVorgangBemerkung");
            DbUtil.CheckColumn(Db, "TVorgangBemerkung", "VorgangBemerkungID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangBemerkung", "VorgangID", "int");
            DbUtil.CheckColumn(Db, "TVorgangBemerkung", "Bemerkung", "nvarchar(MAX)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangBemerkung"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Cash discount for each document. The FK index further down is unique, so a document
            // has one row here. Frist is an int and Wert a float, the same types as in
            // TVorgangSkonto_Choice.
            DbUtil.CheckTable(Db, "TVorgangSkonto");
            DbUtil.CheckColumn(Db, "TVorgangSkonto", "VorgangSkontoID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangSkonto", "VorgangID", "int");
            DbUtil.CheckColumn(Db, "TVorgangSkonto", "Beschreibung", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TVorgangSkonto", "Frist", "int");
            DbUtil.CheckColumn(Db, "TVorgangSkonto", "Wert", "float");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangSkonto"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Payment term for each document, one row each because of the unique FK index. Datum
            // here is a full datetime, not a smalldatetime.
            DbUtil.CheckTable(Db, "TVorgangZahlungsZiel");
            DbUtil.CheckColumn(Db, "TVorgangZahlungsZiel", "VorgangZahlungsZielID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangZahlungsZiel", "VorgangID", "int");

            // Beschreibung is forced to nvarchar(255), the same width as
            // TVorgangSkonto.Beschreibung.
            if (!DataBaseUtils.ExistColumn(Db, "TVorgangZahlungsZiel", "Beschreibung"))
            {
                DbUtil.CheckColumn(Db, "TVorgangZahlungsZiel", "Beschreibung", "nvarchar(255)");
            }
            else
            {
                DbUtil.AlterColumn(Db, "TVorgangZahlungsZiel", "Beschreibung", "nvarchar(255)");
            }

            DbUtil.CheckColumn(Db, "TVorgangZahlungsZiel", "Frist", "int");
            DbUtil.CheckColumn(Db, "TVorgangZahlungsZiel", "Datum", "datetime");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangZahlungsZiel"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Delivery address, one per document because of the unique FK index. Its name and
            // address widths are the same as those of TPersonAdresse.
            DbUtil.CheckTable(Db, "TVorgangLieferAdresse");
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "VorgangLieferAdresseID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "VorgangID", "int");
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "Anrede", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "Titel", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "VorName", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "NachName", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "Firma", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "Zusatz1", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "Zusatz2", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "PLZ", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "Strasse", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "Ort", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "OrtsTeil", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgangLieferAdresse", "Land", "nvarchar(10)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangLieferAdresse"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Document lines, many per document because of the non-unique FK index. ArtikelID and
            // the line type are indexed for look-ups.
            DbUtil.CheckTable(Db, "TVorgangDetail");
            DbUtil.CheckColumn(Db, "TVorgangDetail", "VorgangDetailID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangDetail", "VorgangID", "int");
            // Internal position key of up to 14 characters, next to the visible Position column
            // checked below.
            DbUtil.CheckColumn(Db, "TVorgangDetail", "PositionIntern", "nvarchar(14)");
            // Position is forced to nvarchar(15), one character wider than PositionIntern.
            if (!DataBaseUtils.ExistColumn(Db, "TVorgangDetail", "Position"))
            {
                DbUtil.CheckColumn(Db, "TVorgangDetail", "Position", "nvarchar(15)");
            }
            else
            {
                DbUtil.AlterColumn(Db, "TVorgangDetail", "Position", "nvarchar(15)");
            }
            DbUtil.CheckColumn(Db, "TVorgangDetail", "Sichtbar", "bit");
            DbUtil.CheckColumn(Db, "TVorgangDetail", "ArtikelID", "int");
            DbUtil.CheckColumn(Db, "TVorgangDetail", "VorgangDetailTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgangDetail", "BerechnungsGruppe_FixedChoiceID", "int");
            // The quantity is a float and the price a smallmoney. MWSt and Abzug are floats.
            DbUtil.CheckColumn(Db, "TVorgangDetail", "Anzahl", "float");
            DbUtil.CheckColumn(Db, "TVorgangDetail", "Nummer", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgangDetail", "Einheit", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TVorgangDetail", "Bezeichnung", "nvarchar(MAX)");
            DbUtil.CheckColumn(Db, "TVorgangDetail", "Preis", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgangDetail", "MWSt", "float");
            DbUtil.CheckColumn(Db, "TVorgangDetail", "Abzug", "float");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangDetail"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Totals for each document. Several rows may share one VorgangID, because the FK index
            // is not unique.
            DbUtil.CheckTable(Db, "TVorgangSummen");
            DbUtil.CheckColumn(Db, "TVorgangSummen", "VorgangSummenID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangSummen", "VorgangID", "int");
            DbUtil.CheckColumn(Db, "TVorgangSummen", "BerechnungsGruppe_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgangSummen", "MWSt", "float");

            DbUtil.CheckColumn(Db, "TVorgangSummen", "CalculationType", "int");

            DbUtil.CheckColumn(Db, "TVorgangSummen", "Netto", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgangSummen", "Brutto", "smallmoney");
            // PercentOfTotal and its companion flag are created together on a fresh table.
            if (!DataBaseUtils.ExistColumn(Db, "TVorgangSummen", "PercentOfTotal"))
            {
                DbUtil.CheckColumn(Db, "TVorgangSummen", "PercentOfTotal", "float");
                DbUtil.CheckColumn(Db, "TVorgangSummen", "PercentOfTotalCalculated", "bit");
            }
            else
            {
                // If the alter to float succeeds and the flag column already exists, every row's
                // PercentOfTotalCalculated is reset to false, because values stored under the old
                // column type are no longer treated as calculated. If either condition fails, the
                // code only makes sure the flag column exists.
                if (DbUtil.AlterColumn(Db, "TVorgangSummen", "PercentOfTotal", "float") && DataBaseUtils.ExistColumn(Db, "TVorgangSummen", "PercentOfTotalCalculated"))
                {
                    // The empty string means there is no WHERE clause, so the update covers every
                    // row in TVorgangSummen.
                    Db.UpdateData("TVorgangSummen", string.Empty, new string[] { "PercentOfTotalCalculated" }, new object[] { false });
                }
                else
                {
                    DbUtil.CheckColumn(Db, "TVorgangSummen", "PercentOfTotalCalculated", "bit");
                }
            }

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangSummen"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);


            // Line kinds, referenced by both TVorgangDetail and TArtikelSetDetail.
            DbUtil.CheckTable(Db, "TVorgangDetailTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangDetailTyp_FixedChoice", "VorgangDetailTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangDetailTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgangDetailTyp_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangDetailTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Calculation groups with a three-character Kuerzel. TVorgangDetail, TVorgangSummen
            // and TArtikelSetDetail refer to them.
            DbUtil.CheckTable(Db, "TBerechnungsGruppe_FixedChoice");
            DbUtil.CheckColumn(Db, "TBerechnungsGruppe_FixedChoice", "BerechnungsGruppe_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TBerechnungsGruppe_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TBerechnungsGruppe_FixedChoice", "Kuerzel", "nvarchar(3)");
            DbUtil.CheckColumn(Db, "TBerechnungsGruppe_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TBerechnungsGruppe_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Conversion factor for each document, one row each because of the unique FK index.
            DbUtil.CheckTable(Db, "TVorgangUmrechnungsFaktor");
            DbUtil.CheckColumn(Db, "TVorgangUmrechnungsFaktor", "VorgangUmrechnungsFaktorID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangUmrechnungsFaktor", "VorgangID", "int");
            DbUtil.CheckColumn(Db, "TVorgangUmrechnungsFaktor", "UmrechnungsFaktor", "float");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangUmrechnungsFaktor"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Extra items attached to a document by type. A document may have many of them.
            DbUtil.CheckTable(Db, "TVorgangZusaetze");
            DbUtil.CheckColumn(Db, "TVorgangZusaetze", "VorgangZusaetzeID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangZusaetze", "VorgangID", "int");
            DbUtil.CheckColumn(Db, "TVorgangZusaetze", "VorgangZusaetzeTyp_FixedChoiceID", "int");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangZusaetze"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);


            // Types of extra items, with names of up to 150 characters.
            DbUtil.CheckTable(Db, "TVorgangZusaetzeTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangZusaetzeTyp_FixedChoice", "VorgangZusaetzeTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangZusaetzeTyp_FixedChoice", "Bezeichnung", "nvarchar(150)");
            DbUtil.CheckColumn(Db, "TVorgangZusaetzeTyp_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangZusaetzeTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Join table that says which extra-item types are offered for which document type.
            // Both IDs are indexed further down, and neither gets a foreign key in this method.
            DbUtil.CheckTable(Db, "TVorgangZusaetzeVerfuegbarFuerVorgangTyp");
            DbUtil.CheckColumn(Db, "TVorgangZusaetzeVerfuegbarFuerVorgangTyp", "VorgangZusaetzeVerfuegbarFuerVorgangTypID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangZusaetzeVerfuegbarFuerVorgangTyp", "VorgangTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgangZusaetzeVerfuegbarFuerVorgangTyp", "VorgangZusaetzeTyp_FixedChoiceID", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangZusaetzeVerfuegbarFuerVorgangTyp"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Surcharges and deductions on a document. Each has a fixed Wert, a Prozent value and
            // the calculation point it applies to.
            DbUtil.CheckTable(Db, "TVorgangZuschlagAbzug");
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzug", "VorgangZuschlagAbzugID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzug", "VorgangID", "int");
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzug", "Bezeichnung", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzug", "Wert", "float");
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzug", "Prozent", "float");
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzug", "VorgangZuschlagAbzugZeitpunkt_FixedChoiceID", "int");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangZuschlagAbzug"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // The calculation points, referenced both by TVorgangZuschlagAbzug and by the look-up
            // list below.
            DbUtil.CheckTable(Db, "TVorgangZuschlagAbzugZeitpunkt_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzugZeitpunkt_FixedChoice", "VorgangZuschlagAbzugZeitpunkt_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzugZeitpunkt_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzugZeitpunkt_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangZuschlagAbzugZeitpunkt_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Kinds of surcharges and deductions. SettingsMappings lists this table twice, once
            // before and once after the invoice amount. The last loop of Inserts therefore
            // reserves rows 1 and 2 here rather than row 1 alone.
            DbUtil.CheckTable(Db, "TVorgangZuschlagAbzugArt_LookUp");
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzugArt_LookUp", "VorgangZuschlagAbzugArt_LookUpID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzugArt_LookUp", "VorgangZuschlagAbzugZeitpunkt_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzugArt_LookUp", "Bezeichnung", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzugArt_LookUp", "Wert", "float");
            DbUtil.CheckColumn(Db, "TVorgangZuschlagAbzugArt_LookUp", "Prozent", "float");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangZuschlagAbzugArt_LookUp"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Dates for each document by type. The view A_Umsaetze_DatumBuchung reads this table,
            // and a unique index on VorgangID plus date type is built near the end.
            DbUtil.CheckTable(Db, "TVorgangDatum");
            DbUtil.CheckColumn(Db, "TVorgangDatum", "VorgangDatumID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangDatum", "VorgangID", "int");
            DbUtil.CheckColumn(Db, "TVorgangDatum", "VorgangDatumTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgangDatum", "Datum", "datetime");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangDatum"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Date kinds, with names of up to 20 characters. Type 4 is the one the booking view
            // keeps, besides NULL.
            DbUtil.CheckTable(Db, "TVorgangDatumTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangDatumTyp_FixedChoice", "VorgangDatumTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangDatumTyp_FixedChoice", "Bezeichnung", "nvarchar(20)");
            DbUtil.CheckColumn(Db, "TVorgangDatumTyp_FixedChoice", "Geloescht", "bit");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangDatumTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Histories of documents for a pair of persons (PersonID and PersonID_Fremd).
            // Documents join a history through TVorgangHistorieDetail.
            DbUtil.CheckTable(Db, "TVorgangHistorie");
            DbUtil.CheckColumn(Db, "TVorgangHistorie", "VorgangHistorieID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangHistorie", "PersonID", "int");
            DbUtil.CheckColumn(Db, "TVorgangHistorie", "PersonID_Fremd", "int");
            DbUtil.CheckColumn(Db, "TVorgangHistorie", "Bezeichnung", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TVorgangHistorie", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TVorgangHistorie", "Datum", "datetime");
            DbUtil.CheckColumn(Db, "TVorgangHistorie", "Nummer", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TVorgangHistorie", "Geloescht", "bit");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangHistorie"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Link rows between a history and its documents. Each side gets its own foreign key
            // near the end of the method.
            DbUtil.CheckTable(Db, "TVorgangHistorieDetail");
            DbUtil.CheckColumn(Db, "TVorgangHistorieDetail", "VorgangHistorieDetailID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangHistorieDetail", "VorgangHistorieID", "int");
            DbUtil.CheckColumn(Db, "TVorgangHistorieDetail", "VorgangID", "int");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangHistorieDetail"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Header text templates. TextSort is the sort field that the SettingsMappings entry
            // Vorgang_Kopftext names for this list.
            DbUtil.CheckTable(Db, "TVorgangKopfText_LookUp");
            DbUtil.CheckColumn(Db, "TVorgangKopfText_LookUp", "VorgangKopfText_LookUpID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangKopfText_LookUp", "Text", "nvarchar(MAX)");
            DbUtil.CheckColumn(Db, "TVorgangKopfText_LookUp", "TextSort", "nvarchar(50)");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangKopfText_LookUp"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Footer text templates, built the same way as the header ones and sorted by TextSort
            // as well.
            DbUtil.CheckTable(Db, "TVorgangFussText_LookUp");
            DbUtil.CheckColumn(Db, "TVorgangFussText_LookUp", "VorgangFussText_LookUpID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangFussText_LookUp", "Text", "nvarchar(MAX)");
            DbUtil.CheckColumn(Db, "TVorgangFussText_LookUp", "TextSort", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangFussText_LookUp"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Document types. The row-1 reservation loop in Inserts explicitly leaves this table
            // out, and Inserts writes Dependency only where it is still NULL.
            DbUtil.CheckTable(Db, "TVorgangTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangTyp_FixedChoice", "VorgangTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangTyp_FixedChoice", "Deletable", "bit");
            DbUtil.CheckColumn(Db, "TVorgangTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            // BezeichnungDefault exists here, so the enum loop of Inserts writes the member name,
            // with underscores turned into spaces, into both name columns.
            DbUtil.CheckColumn(Db, "TVorgangTyp_FixedChoice", "BezeichnungDefault", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgangTyp_FixedChoice", "IsTemplate", "bit");
            DbUtil.CheckColumn(Db, "TVorgangTyp_FixedChoice", "Geloescht", "bit");
            // The step of a document type within a history. Inserts groups type IDs by step: for
            // example, IDs 3, 5, 23 and 25 get 0, and IDs 15, 17, 19 and 21 get 3. Each is written
            // only while Dependency is still NULL.
            DbUtil.CheckColumn(Db, "TVorgangTyp_FixedChoice", "Dependency", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Status list with a Kuerzel of up to 50 characters.
            DbUtil.CheckTable(Db, "TVorgangStatus_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangStatus_FixedChoice", "VorgangStatus_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangStatus_FixedChoice", "Kuerzel", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgangStatus_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgangStatus_FixedChoice", "Geloescht", "bit");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangStatus_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Order, shipping and payment kinds all appear in SettingsMappings, so Inserts
            // reserves a key-only row 1 in each of these three lists.
            DbUtil.CheckTable(Db, "TVorgangBestellArt_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangBestellArt_FixedChoice", "VorgangBestellArt_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangBestellArt_FixedChoice", "Bezeichnung", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TVorgangBestellArt_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangBestellArt_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            DbUtil.CheckTable(Db, "TVorgangVersandArt_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangVersandArt_FixedChoice", "VorgangVersandArt_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangVersandArt_FixedChoice", "Bezeichnung", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TVorgangVersandArt_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangVersandArt_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            DbUtil.CheckTable(Db, "TVorgangZahlungsArt_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangZahlungsArt_FixedChoice", "VorgangZahlungsArt_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangZahlungsArt_FixedChoice", "Bezeichnung", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TVorgangZahlungsArt_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangZahlungsArt_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Payment terms to choose from. The _Choice suffix also falls under the row-1
            // reservation loop of Inserts.
            DbUtil.CheckTable(Db, "TVorgangZahlungsZiel_Choice");
            DbUtil.CheckColumn(Db, "TVorgangZahlungsZiel_Choice", "VorgangZahlungsZiel_ChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangZahlungsZiel_Choice", "Frist", "int");
            DbUtil.CheckColumn(Db, "TVorgangZahlungsZiel_Choice", "Bezeichnung", "nvarchar(255)");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangZahlungsZiel_Choice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Cash discount choices, with the same Frist int and Wert float as TVorgangSkonto.
            DbUtil.CheckTable(Db, "TVorgangSkonto_Choice");
            DbUtil.CheckColumn(Db, "TVorgangSkonto_Choice", "VorgangSkonto_ChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangSkonto_Choice", "Frist", "int");
            DbUtil.CheckColumn(Db, "TVorgangSkonto_Choice", "Wert", "float");
            DbUtil.CheckColumn(Db, "TVorgangSkonto_Choice", "Bezeichnung", "nvarchar(MAX)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangSkonto_Choice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TVorgangNummer

            // Document number ranges for each document type. Settings opens this table as its own
            // page, sorted by VorgangTyp_FixedChoiceID. Because the name has no list suffix,
            // Inserts reserves no row 1 here.
            DbUtil.CheckTable(Db, "TVorgangNummer");
            DbUtil.CheckColumn(Db, "TVorgangNummer", "VorgangNummerID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangNummer", "PersonID", "int");
            DbUtil.CheckColumn(Db, "TVorgangNummer", "VorgangTyp_FixedChoiceID", "int");
            // How the number is coded, as a reference into TNummerKodierungTyp_FixedChoice.
            DbUtil.CheckColumn(Db, "TVorgangNummer", "NummerKodierungTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgangNummer", "Start", "int");
            DbUtil.CheckColumn(Db, "TVorgangNummer", "Aktuell", "int");
            DbUtil.CheckColumn(Db, "TVorgangNummer", "Maximum", "int");
            // IncrementValue is a tinyint here as well, just as in TPersonNummer.
            DbUtil.CheckColumn(Db, "TVorgangNummer", "IncrementValue", "tinyint");
            DbUtil.CheckColumn(Db, "TVorgangNummer", "PraeFix", "nvarchar(10)");
            // Of the format parts, DateFormat is the only one that TPersonNummer does not have.
            DbUtil.CheckColumn(Db, "TVorgangNummer", "DateFormat", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TVorgangNummer", "NummerFormat", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TVorgangNummer", "PostFix", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TVorgangNummer", "AktuellKodiertesDatum", "smalldatetime");
            DbUtil.CheckColumn(Db, "TVorgangNummer", "Editierbar", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangNummer"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            DbUtil.CheckTable(Db, "TNummerKodierungTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TNummerKodierungTyp_FixedChoice", "NummerKodierungTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TNummerKodierungTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TNummerKodierungTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Locks used for number generation. The columns name a lock and record its time and a
            // binary request ID.
            DbUtil.CheckTable(Db, "TNummerLocking");
            DbUtil.CheckColumn(Db, "TNummerLocking", "NummerLockingID", "int", true, true);
            DbUtil.CheckColumn(Db, "TNummerLocking", "LockTimeStamp", "smalldatetime");

            // LockNumberName is forced to nvarchar(100).
            if (!DataBaseUtils.ExistColumn(Db, "TNummerLocking", "LockNumberName"))
            {
                DbUtil.CheckColumn(Db, "TNummerLocking", "LockNumberName", "nvarchar(100)");
            }
            else
            {
                DbUtil.AlterColumn(Db, "TNummerLocking", "LockNumberName", "nvarchar(100)");
            }

            // RequestUniqueID takes up to 50 bytes.
            DbUtil.CheckColumn(Db, "TNummerLocking", "RequestUniqueID", "varbinary(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TNummerLocking"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TVorgangMahnung

            // Dunning notices for documents, many per document. Each is tied to a detail row and a
            // stage and carries the amounts of the notice and its surcharge.
            DbUtil.CheckTable(Db, "TVorgangMahnung");
            DbUtil.CheckColumn(Db, "TVorgangMahnung", "VorgangMahnungID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangMahnung", "VorgangID", "int");
            DbUtil.CheckColumn(Db, "TVorgangMahnung", "VorgangMahnungDetail_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgangMahnung", "VorgangMahnungStufe_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgangMahnung", "Faellig", "datetime");
            DbUtil.CheckColumn(Db, "TVorgangMahnung", "BetragZahlung", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgangMahnung", "Datum", "datetime");
            DbUtil.CheckColumn(Db, "TVorgangMahnung", "BetragGezahlt", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgangMahnung", "Aufschlag", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgangMahnung", "PersonEigenHistorieID", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangMahnung"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // For each enum member whose Frist is still NULL, Inserts fills in the stage, a period
            // of 14, a surcharge of 0 and a procedure. The stage is the detail ID plus one, so
            // detail 1 gets stage 2.
            DbUtil.CheckTable(Db, "TVorgangMahnungDetail_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangMahnungDetail_FixedChoice", "VorgangMahnungDetail_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangMahnungDetail_FixedChoice", "VorgangMahnungStufe_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgangMahnungDetail_FixedChoice", "Frist", "int");
            // Aufschlag is smallmoney, which accepts the decimal 0 that Inserts writes here.
            DbUtil.CheckColumn(Db, "TVorgangMahnungDetail_FixedChoice", "Aufschlag", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgangMahnungDetail_FixedChoice", "TextOben", "nvarchar(MAX)");
            DbUtil.CheckColumn(Db, "TVorgangMahnungDetail_FixedChoice", "TextUnten", "nvarchar(MAX)");
            DbUtil.CheckColumn(Db, "TVorgangMahnungDetail_FixedChoice", "VorgangMahnungVorgehen_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgangMahnungDetail_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangMahnungDetail_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Dunning procedures. Inserts takes Frist_AufRechnungsdatum from this list's enum as
            // the default procedure for every detail row it fills.
            DbUtil.CheckTable(Db, "TVorgangMahnungVorgehen_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangMahnungVorgehen_FixedChoice", "VorgangMahnungVorgehen_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangMahnungVorgehen_FixedChoice", "Bezeichnung", "nvarchar(50)");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangMahnungVorgehen_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Dunning stages, with a five-character Kuerzel.
            DbUtil.CheckTable(Db, "TVorgangMahnungStufe_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangMahnungStufe_FixedChoice", "VorgangMahnungStufe_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangMahnungStufe_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgangMahnungStufe_FixedChoice", "Kuerzel", "nvarchar(5)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangMahnungStufe_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TVorgangEingang

            // Incoming invoices. Inserts keeps one Standard_Template row here, with LaufendeNummer
            // 0 and BestandGebucht false.
            DbUtil.CheckTable(Db, "TVorgangEingang");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "VorgangEingangID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangEingang", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "EigeneBestellung_VorgangNummer", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "VorgangID", "int");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "BestandGebucht", "bit");
            // The running number is an int here, unlike TKassenBuchDetail.LaufendeNummer, which is
            // stored as text.
            DbUtil.CheckColumn(Db, "TVorgangEingang", "LaufendeNummer", "int");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "PersonID_Eigen", "int");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "PersonID_Fremd", "int");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "VorgangEingangTyp_FixedChoiceID", "int");
            // Invoice number text. It is indexed as ID_RechnungsNummer, together with separate
            // indexes on BuchungsDatum and Geloescht.
            DbUtil.CheckColumn(Db, "TVorgangEingang", "RechnungsNummer", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "VorgangEingangKonto_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "RechnungsDatum", "smalldatetime");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "BuchungsDatum", "smalldatetime");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "FaelligkeitsDatum", "smalldatetime");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "LfdNrErzeugungsDatum", "smalldatetime");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "Rechnungsgegenstand", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "Bemerkung", "nvarchar(MAX)");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "BetragGesamtVorRabatt", "smallmoney");
            // The VAT is a reference into TArtikelMWSt_FixedChoice rather than a stored rate,
            // unlike TVorgangEingangDetail.MWSt, which is a float.
            DbUtil.CheckColumn(Db, "TVorgangEingang", "ArtikelMWSt_FixedChoiceID", "int");
            // The discount percentage is a float, and its amount Rabattbetrag a smallmoney.
            DbUtil.CheckColumn(Db, "TVorgangEingang", "Rabatt", "float");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "Rabattbetrag", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "Anzahlung", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "BetragZahlung", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgangEingang", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangEingang"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Accounts for incoming invoices. This is a Settings list (Vorgang_EingangKonto), so
            // Inserts reserves row 1 here.
            DbUtil.CheckTable(Db, "TVorgangEingangKonto_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangEingangKonto_FixedChoice", "VorgangEingangKonto_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangEingangKonto_FixedChoice", "Bezeichnung", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TVorgangEingangKonto_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangEingangKonto_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Subjects of incoming invoices, kept as a look-up list that also appears in
            // SettingsMappings.
            DbUtil.CheckTable(Db, "TVorgangEingangGegenstand_LookUp");
            DbUtil.CheckColumn(Db, "TVorgangEingangGegenstand_LookUp", "VorgangEingangGegenstand_LookUpID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangEingangGegenstand_LookUp", "Bezeichnung", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangEingangGegenstand_LookUp"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Incoming invoice types, with names of up to 20 characters and the IsTemplate flag.
            DbUtil.CheckTable(Db, "TVorgangEingangTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangEingangTyp_FixedChoice", "VorgangEingangTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangEingangTyp_FixedChoice", "Bezeichnung", "nvarchar(20)");
            DbUtil.CheckColumn(Db, "TVorgangEingangTyp_FixedChoice", "IsTemplate", "bit");
            DbUtil.CheckColumn(Db, "TVorgangEingangTyp_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangEingangTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Extra items for each incoming invoice, built the same way as TVorgangZusaetze.
            DbUtil.CheckTable(Db, "TVorgangEingangZusaetze");
            DbUtil.CheckColumn(Db, "TVorgangEingangZusaetze", "VorgangEingangZusaetzeID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangEingangZusaetze", "VorgangEingangID", "int");
            DbUtil.CheckColumn(Db, "TVorgangEingangZusaetze", "VorgangEingangZusaetzeTyp_FixedChoiceID", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangEingangZusaetze"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            DbUtil.CheckTable(Db, "TVorgangEingangZusaetzeTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TVorgangEingangZusaetzeTyp_FixedChoice", "VorgangEingangZusaetzeTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangEingangZusaetzeTyp_FixedChoice", "Bezeichnung", "nvarchar(150)");
            DbUtil.CheckColumn(Db, "TVorgangEingangZusaetzeTyp_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangEingangZusaetzeTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Which extra-item types each incoming invoice type offers. Both IDs are indexed
            // further down.
            DbUtil.CheckTable(Db, "TVorgangEingangZusaetzeVerfuegbarFuerVorgangTyp");
            DbUtil.CheckColumn(Db, "TVorgangEingangZusaetzeVerfuegbarFuerVorgangTyp", "VorgangEingangZusaetzeVerfuegbarFuerVorgangTypID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangEingangZusaetzeVerfuegbarFuerVorgangTyp", "VorgangEingangTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TVorgangEingangZusaetzeVerfuegbarFuerVorgangTyp", "VorgangEingangZusaetzeTyp_FixedChoiceID", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TVorgangEingangZusaetzeVerfuegbarFuerVorgangTyp"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Gross, net and VAT for each line of an incoming invoice. An invoice may have many
            // lines.
            DbUtil.CheckTable(Db, "TVorgangEingangDetail");
            DbUtil.CheckColumn(Db, "TVorgangEingangDetail", "VorgangEingangDetailID", "int", true, true);
            DbUtil.CheckColumn(Db, "TVorgangEingangDetail", "VorgangEingangID", "int");
            DbUtil.CheckColumn(Db, "TVorgangEingangDetail", "Brutto_Betrag", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgangEingangDetail", "Netto_Betrag", "smallmoney");
            DbUtil.CheckColumn(Db, "TVorgangEingangDetail", "MWSt", "float");

            // EingangListe
            DbUtil.CheckTable(Db, "TArtikel");
            // Articles and free texts share this table. Inserts finds their templates through
            // ArtikelTyp_FixedChoiceID alone.
            DbUtil.CheckColumn(Db, "TArtikel", "ArtikelID", "int", true, true);
            DbUtil.CheckColumn(Db, "TArtikel", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TArtikel", "ArtikelTyp_FixedChoiceID", "int");
            // Unit and VAT references. While both are NULL, Inserts sets the templates' VAT to 2,
            // and the unit to 2 for the article template or to 1 for the free-text template.
            DbUtil.CheckColumn(Db, "TArtikel", "ArtikelEinheit_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TArtikel", "ArtikelMWSt_FixedChoiceID", "int");
            // DecimalPlace is a tinyint.
            DbUtil.CheckColumn(Db, "TArtikel", "DecimalPlace", "tinyint");
            DbUtil.CheckColumn(Db, "TArtikel", "Nummer", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TArtikel", "Bezeichnung", "nvarchar(MAX)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TArtikel"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Article kinds, with a three-character Kuerzel and the IsTemplate flag.
            DbUtil.CheckTable(Db, "TArtikelTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TArtikelTyp_FixedChoice", "ArtikelTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TArtikelTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TArtikelTyp_FixedChoice", "Kuerzel", "nvarchar(3)");
            DbUtil.CheckColumn(Db, "TArtikelTyp_FixedChoice", "IsTemplate", "bit");
            DbUtil.CheckColumn(Db, "TArtikelTyp_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TArtikelTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Stock for each article. The FK index on ArtikelID further down is unique, so an
            // article has one stock row even though the row also names a storage place.
            DbUtil.CheckTable(Db, "TArtikelBestand");
            DbUtil.CheckColumn(Db, "TArtikelBestand", "ArtikelBestandID", "int", true, true);
            DbUtil.CheckColumn(Db, "TArtikelBestand", "ArtikelID", "int");
            DbUtil.CheckColumn(Db, "TArtikelBestand", "BestandFrei", "float");
            DbUtil.CheckColumn(Db, "TArtikelBestand", "LagerOrt_FixedChoiceID", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TArtikelBestand"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Purchase data for each article, one row each because of the unique FK index. It
            // holds a supplier PersonID, a net price and a margin.
            DbUtil.CheckTable(Db, "TArtikelEinkauf");
            DbUtil.CheckColumn(Db, "TArtikelEinkauf", "ArtikelEinkaufID", "int", true, true);
            DbUtil.CheckColumn(Db, "TArtikelEinkauf", "ArtikelID", "int");
            DbUtil.CheckColumn(Db, "TArtikelEinkauf", "PersonID", "int");
            DbUtil.CheckColumn(Db, "TArtikelEinkauf", "Netto", "smallmoney");
            DbUtil.CheckColumn(Db, "TArtikelEinkauf", "Marge", "float");
            DbUtil.CheckColumn(Db, "TArtikelEinkauf", "Nummer", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TArtikelEinkauf"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Sales prices, many per article because of the non-unique FK index. Each row carries
            // a price group reference.
            DbUtil.CheckTable(Db, "TArtikelPreisVK");
            DbUtil.CheckColumn(Db, "TArtikelPreisVK", "ArtikelPreisVKID", "int", true, true);
            DbUtil.CheckColumn(Db, "TArtikelPreisVK", "ArtikelID", "int");
            DbUtil.CheckColumn(Db, "TArtikelPreisVK", "Netto", "smallmoney");
            DbUtil.CheckColumn(Db, "TArtikelPreisVK", "Brutto", "smallmoney");
            DbUtil.CheckColumn(Db, "TArtikelPreisVK", "Prozent", "float");
            DbUtil.CheckColumn(Db, "TArtikelPreisVK", "ArtikelPreisGruppe_FixedChoiceID", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TArtikelPreisVK"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Article price groups. The row-1 reservation loop in Inserts leaves them out, and
            // Inserts copies each row into TPersonPreisGruppe_FixedChoice when that key is missing
            // there.
            DbUtil.CheckTable(Db, "TArtikelPreisGruppe_FixedChoice");
            DbUtil.CheckColumn(Db, "TArtikelPreisGruppe_FixedChoice", "ArtikelPreisGruppe_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TArtikelPreisGruppe_FixedChoice", "BezeichnungDefault", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TArtikelPreisGruppe_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TArtikelPreisGruppe_FixedChoice", "Prozent", "float");
            DbUtil.CheckColumn(Db, "TArtikelPreisGruppe_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TArtikelPreisGruppe_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Extra article data, one row per article because of the unique FK index. The 13
            // characters of EANCode fit an EAN-13 code exactly.
            DbUtil.CheckTable(Db, "TArtikelZusaetze");
            DbUtil.CheckColumn(Db, "TArtikelZusaetze", "ArtikelZusaetzeID", "int", true, true);
            DbUtil.CheckColumn(Db, "TArtikelZusaetze", "ArtikelID", "int");
            DbUtil.CheckColumn(Db, "TArtikelZusaetze", "EANCode", "nvarchar(13)");
            DbUtil.CheckColumn(Db, "TArtikelZusaetze", "MatchCode", "nvarchar(13)");
            DbUtil.CheckColumn(Db, "TArtikelZusaetze", "Gewicht", "float");
            DbUtil.CheckColumn(Db, "TArtikelZusaetze", "Breite", "float");
            DbUtil.CheckColumn(Db, "TArtikelZusaetze", "Hoehe", "float");
            DbUtil.CheckColumn(Db, "TArtikelZusaetze", "Tiefe", "float");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TArtikelZusaetze"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Lines of an article set. ArtikelID_Kopf is the set's own article and gets the
            // foreign key further down; ArtikelID, the part, gets none in this method.
            DbUtil.CheckTable(Db, "TArtikelSetDetail");
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "ArtikelSetDetailID", "int", true, true);
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "ArtikelID_Kopf", "int");
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "Sichtbar", "bit");
            // PositionIntern takes 4 characters here and Position 10, both narrower than the 14
            // and 15 used by TVorgangDetail.
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "PositionIntern", "nvarchar(4)");
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "Position", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "ArtikelID", "int");
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "VorgangDetailTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "BerechnungsGruppe_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "Anzahl", "float");
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "Nummer", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "Einheit", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "Bezeichnung", "nvarchar(MAX)");

            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "Netto", "smallmoney");
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "Brutto", "smallmoney");
            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "MWSt", "float");

            DbUtil.CheckColumn(Db, "TArtikelSetDetail", "Abzug", "float");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TArtikelSetDetail"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Units. Inserts fills an empty list with six names, the longest being "- ohne -" and
            // "Pauschal" at 8 characters each, well within the 15 allowed.
            DbUtil.CheckTable(Db, "TArtikelEinheit_FixedChoice");
            DbUtil.CheckColumn(Db, "TArtikelEinheit_FixedChoice", "ArtikelEinheit_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TArtikelEinheit_FixedChoice", "Bezeichnung", "nvarchar(15)");
            DbUtil.CheckColumn(Db, "TArtikelEinheit_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TArtikelEinheit_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // VAT rates. Wert is a float fraction, so the 0.19 that Inserts writes stands for 19
            // %, while Bezeichnung carries the text "19%".
            DbUtil.CheckTable(Db, "TArtikelMWSt_FixedChoice");
            DbUtil.CheckColumn(Db, "TArtikelMWSt_FixedChoice", "ArtikelMWSt_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TArtikelMWSt_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TArtikelMWSt_FixedChoice", "Wert", "float");
            DbUtil.CheckColumn(Db, "TArtikelMWSt_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TArtikelMWSt_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Storage places, referenced by TArtikelBestand and TInventurDetail.
            DbUtil.CheckTable(Db, "TLagerOrt_FixedChoice");
            DbUtil.CheckColumn(Db, "TLagerOrt_FixedChoice", "LagerOrt_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TLagerOrt_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TLagerOrt_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TLagerOrt_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Article groups. Inserts gives an empty list row 1 "Alle Artikel" with Visible true
            // before its row-1 reservation loop runs.
            DbUtil.CheckTable(Db, "TArtikelGruppe_FixedChoice");
            DbUtil.CheckColumn(Db, "TArtikelGruppe_FixedChoice", "ArtikelGruppe_FixedChoiceID", "int", true, true);
            // The group name is forced to nvarchar(100).
            if (!DataBaseUtils.ExistColumn(Db, "TArtikelGruppe_FixedChoice", "Bezeichnung"))
            {
                DbUtil.CheckColumn(Db, "TArtikelGruppe_FixedChoice", "Bezeichnung", "nvarchar(100)");
            }
            else
            {
                DbUtil.AlterColumn(Db, "TArtikelGruppe_FixedChoice", "Bezeichnung", "nvarchar(100)");
            }
            DbUtil.CheckColumn(Db, "TArtikelGruppe_FixedChoice", "Geloescht", "bit");
            DbUtil.CheckColumn(Db, "TArtikelGruppe_FixedChoice", "Visible", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TArtikelGruppe_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Group assignments of articles, many per article because of the non-unique FK index.
            DbUtil.CheckTable(Db, "TArtikelGruppenZuordnung");
            DbUtil.CheckColumn(Db, "TArtikelGruppenZuordnung", "ArtikelGruppenZuordnungID", "int", true, true);
            DbUtil.CheckColumn(Db, "TArtikelGruppenZuordnung", "ArtikelID", "int");
            DbUtil.CheckColumn(Db, "TArtikelGruppenZuordnung", "ArtikelGruppe_FixedChoiceID", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TArtikelGruppenZuordnung"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);



            #endregion
            #region TVorgangKorrespondenz
            // Currencies. Inserts gives an empty list four rows with the euro as row 1, and the
            // row-1 reservation loop leaves this table out.
            DbUtil.CheckTable(Db, "TWaehrung_FixedChoice");
            DbUtil.CheckColumn(Db, "TWaehrung_FixedChoice", "Waehrung_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TWaehrung_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TWaehrung_FixedChoice", "Kuerzel", "nvarchar(10)");
            // Symbol allows three characters, exactly the length of "Fr.", the longest symbol
            // Inserts writes.
            DbUtil.CheckColumn(Db, "TWaehrung_FixedChoice", "Symbol", "nvarchar(3)");
            // Among the four rows Inserts seeds, only the euro row has Basic set to true.
            DbUtil.CheckColumn(Db, "TWaehrung_FixedChoice", "Basic", "bit");
            DbUtil.CheckColumn(Db, "TWaehrung_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TWaehrung_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Letters, faxes, short letters and e-mails share this table. Inserts finds its four
            // templates through KorrespondenzTyp_FixedChoiceID.
            DbUtil.CheckTable(Db, "TKorrespondenz");
            DbUtil.CheckColumn(Db, "TKorrespondenz", "KorrespondenzID", "int", true, true);
            DbUtil.CheckColumn(Db, "TKorrespondenz", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TKorrespondenz", "BenutzerID", "int");
            DbUtil.CheckColumn(Db, "TKorrespondenz", "KorrespondenzTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TKorrespondenz", "PersonID_Eigen", "int");
            DbUtil.CheckColumn(Db, "TKorrespondenz", "PersonID_Fremd", "int");
            // Datum and Geloescht are indexed further down.
            DbUtil.CheckColumn(Db, "TKorrespondenz", "Datum", "datetime");
            DbUtil.CheckColumn(Db, "TKorrespondenz", "Betreff", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TKorrespondenz", "Anrede", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TKorrespondenz", "Text", "nvarchar(MAX)");
            DbUtil.CheckColumn(Db, "TKorrespondenz", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TKorrespondenz"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            DbUtil.CheckTable(Db, "TKorrespondenzTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TKorrespondenzTyp_FixedChoice", "KorrespondenzTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TKorrespondenzTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TKorrespondenzTyp_FixedChoice", "IsTemplate", "bit");
            DbUtil.CheckColumn(Db, "TKorrespondenzTyp_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TKorrespondenzTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Fax, e-mail and sending date for each letter, one row each because of the unique FK
            // index.
            DbUtil.CheckTable(Db, "TKorrespondenzZusaetze");
            DbUtil.CheckColumn(Db, "TKorrespondenzZusaetze", "KorrespondenzZusaetzeID", "int", true, true);
            DbUtil.CheckColumn(Db, "TKorrespondenzZusaetze", "KorrespondenzID", "int");
            DbUtil.CheckColumn(Db, "TKorrespondenzZusaetze", "Fax", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TKorrespondenzZusaetze", "Email", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TKorrespondenzZusaetze", "DatumVersand", "smalldatetime");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TKorrespondenzZusaetze"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Attachments, many per letter. StorageLocation holds up to 255 characters.
            DbUtil.CheckTable(Db, "TAttachment");
            DbUtil.CheckColumn(Db, "TAttachment", "AttachmentID", "int", true, true);
            DbUtil.CheckColumn(Db, "TAttachment", "KorrespondenzID", "int");
            DbUtil.CheckColumn(Db, "TAttachment", "Beschreibung", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TAttachment", "StorageLocation", "nvarchar(255)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TAttachment"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Short-letter fields, one row per letter because of the unique FK index.
            DbUtil.CheckTable(Db, "TKorrespondenzZusaetzeKurzbrief");
            DbUtil.CheckColumn(Db, "TKorrespondenzZusaetzeKurzbrief", "KorrespondenzZusaetzeKurzbriefID", "int", true, true);
            DbUtil.CheckColumn(Db, "TKorrespondenzZusaetzeKurzbrief", "KorrespondenzID", "int");
            DbUtil.CheckColumn(Db, "TKorrespondenzZusaetzeKurzbrief", "Anlage", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TKorrespondenzZusaetzeKurzbrief", "Bitte", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TKorrespondenzZusaetzeKurzbrief", "PNr", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TKorrespondenzZusaetzeKurzbrief"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Text templates. Inserts keeps one Normal_Template row here, and SchluesselWorte and
            // Geloescht are indexed further down.
            DbUtil.CheckTable(Db, "TKorrespondenzTextVorlagen");
            DbUtil.CheckColumn(Db, "TKorrespondenzTextVorlagen", "KorrespondenzTextVorlagenID", "int", true, true);
            DbUtil.CheckColumn(Db, "TKorrespondenzTextVorlagen", "KorrespondenzTextVorlagenTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TKorrespondenzTextVorlagen", "Betreff", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TKorrespondenzTextVorlagen", "Text", "nvarchar(MAX)");
            DbUtil.CheckColumn(Db, "TKorrespondenzTextVorlagen", "SchluesselWorte", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TKorrespondenzTextVorlagen", "GueltigBis", "datetime");
            DbUtil.CheckColumn(Db, "TKorrespondenzTextVorlagen", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TKorrespondenzTextVorlagen", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TKorrespondenzTextVorlagen"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            DbUtil.CheckTable(Db, "TKorrespondenzTextVorlagenTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TKorrespondenzTextVorlagenTyp_FixedChoice", "KorrespondenzTextVorlagenTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TKorrespondenzTextVorlagenTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TKorrespondenzTextVorlagenTyp_FixedChoice", "IsTemplate", "bit");
            DbUtil.CheckColumn(Db, "TKorrespondenzTextVorlagenTyp_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TKorrespondenzTextVorlagenTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region Zahlungsverkehr

            // Bank accounts, many per person because of the non-unique FK index.
            DbUtil.CheckTable(Db, "TZahlungsverkehrKonto");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKonto", "ZahlungsverkehrKontoID", "int", true, true);
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKonto", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKonto", "PersonID", "int");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKonto", "ZahlungsverkehrKontoTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKonto", "Waehrung_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKonto", "Inhaber", "nvarchar(50)");
            // IBAN allows 40 characters, more than the 34 an IBAN can have. BIC gets 15, more than
            // its 8 or 11.
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKonto", "IBAN", "nvarchar(40)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKonto", "BIC", "nvarchar(15)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKonto", "MandatsrefNr", "nvarchar(35)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKonto", "Bank", "nvarchar(50)");
            // Bank code and account number stay alongside IBAN and BIC, with 20 characters each.
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKonto", "BLZ", "nvarchar(20)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKonto", "Konto", "nvarchar(20)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKonto", "Bezeichnung", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TZahlungsverkehrKonto"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            DbUtil.CheckTable(Db, "TZahlungsverkehrKontoTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKontoTyp_FixedChoice", "ZahlungsverkehrKontoTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKontoTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKontoTyp_FixedChoice", "IsTemplate", "bit");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKontoTyp_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TZahlungsverkehrKontoTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Additions for each account, one row each because of the unique FK index.
            DbUtil.CheckTable(Db, "TZahlungsverkehrKontoZusaetze");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKontoZusaetze", "ZahlungsverkehrKontoZusaetzeID", "int", true, true);
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKontoZusaetze", "ZahlungsverkehrKontoID", "int");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKontoZusaetze", "Freischaltcode", "nvarchar(20)");
            // The fourth argument is the default stored in new rows.
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKontoZusaetze", "ScheckEinreicherSchlüsselNr", "nvarchar(5)", false, false, "70");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrKontoZusaetze", "VScheckNr", "nvarchar(15)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TZahlungsverkehrKontoZusaetze"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Payment orders. Two sets of account and address fields, prefixed E and F, are stored
            // on the row itself. Inserts adds one row for each payment type enum member whose name
            // ends in _Template.
            DbUtil.CheckTable(Db, "TZahlungsverkehrVorgang");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "ZahlungsverkehrVorgangID", "int", true, true);
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "ZahlungsverkehrVorgangTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "BenutzerID", "int");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "Waehrung_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "ZahlungsverkehrKontoID_Eigen", "int");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "EKontoInhaber", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "ENachName", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "EBLZ", "nvarchar(20)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "EKonto", "nvarchar(20)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "EBank", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "EBIC", "nvarchar(15)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "EIBAN", "nvarchar(40)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "PersonID_Fremd", "int");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FKontoInhaber", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FAnrede", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FTitel", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FVorName", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FNachName", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FFirma", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FZusatz1", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FZusatz2", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FPLZ", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FStrasse", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FOrt", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FOrtsTeil", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FLand", "nvarchar(10)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FBLZ", "nvarchar(20)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FKonto", "nvarchar(20)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FBank", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FIBAN", "nvarchar(40)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "FBIC", "nvarchar(15)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "Datum", "smalldatetime");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "Valuta", "smalldatetime");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "Betrag", "smallmoney");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "VScheckNr", "nvarchar(15)");
            // The same nvarchar(5) key as in TZahlungsverkehrKontoZusaetze, where the column gets
            // the default "70". This copy gets no default.
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "ScheckEinreicherSchlüsselNr", "nvarchar(5)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "Geloescht", "bit");
            // Gedruckt is a bit that Inserts sets to false on the template rows.
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgang", "Gedruckt", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TZahlungsverkehrVorgang"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            DbUtil.CheckTable(Db, "TZahlungsverkehrVorgangTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangTyp_FixedChoice", "ZahlungsverkehrVorgangTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangTyp_FixedChoice", "IsTemplate", "bit");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangTyp_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TZahlungsverkehrVorgangTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Lines of a payment order, many per order because of the non-unique FK index.
            DbUtil.CheckTable(Db, "TZahlungsverkehrVorgangDetail");

            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangDetail", "ZahlungsverkehrVorgangDetailID", "int", true, true);
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangDetail", "ZahlungsverkehrVorgangID", "int");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangDetail", "ZeilenNummer", "int");
            // Purpose text for each line, limited to 54 characters.
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangDetail", "VerwendungsZweck", "nvarchar(54)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangDetail", "Brutto", "smallmoney");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangDetail", "Skonto", "float");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangDetail", "ScheckNr", "nvarchar(15)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangDetail", "BLZ", "nvarchar(20)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangDetail", "Konto", "nvarchar(20)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TZahlungsverkehrVorgangDetail"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Extra data for each payment order, one row each because of the unique FK index.
            DbUtil.CheckTable(Db, "TZahlungsverkehrVorgangZusaetzeNN");

            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangZusaetzeNN", "ZahlungsverkehrVorgangZusaetzeNNID", "int", true, true);
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangZusaetzeNN", "ZahlungsverkehrVorgangID", "int");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangZusaetzeNN", "Bemerkung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TZahlungsverkehrVorgangZusaetzeNN", "Betrag", "smallmoney");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TZahlungsverkehrVorgangZusaetzeNN"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region Tabelle für FreieBerechnungsListe
            // TFreieBerechnungsListe
            DbUtil.CheckTable(Db, "TFreieBerechnungsListe");
            // Free calculation lists. Each has header texts for its six columns and two operator
            // references.
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "FreieBerechnungsListeID", "int", true, true);
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "PersonID", "int");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "FreieBerechnungsListeTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "Beschriftung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "Bezeichnung", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "HeaderDatum", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "HeaderBeschreibung", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "HeaderAnzahl", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "HeaderEinzelpreis", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "HeaderFaktor", "nvarchar(30)");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "HeaderSumme", "nvarchar(30)");
            // The two operator columns hold IDs from TFreieBerechnungsListeOperator_FixedChoice.
            // While Operator is NULL there, Inserts sets 1 to "*", 2 to "/", 3 to "-" and 4 to
            // "+".
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "FreieBerechnungsListeOperator_FixedChoiceID_1", "int");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "FreieBerechnungsListeOperator_FixedChoiceID_2", "int");
            // GesamtSumme is a float, not a smallmoney.
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "GesamtSumme", "float");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListe", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TFreieBerechnungsListe"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            DbUtil.CheckTable(Db, "TFreieBerechnungsListeDetail");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeDetail", "FreieBerechnungsListeDetailID", "int", true, true);
            // Lines of a list, many per list because of the non-unique FK index.
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeDetail", "FreieBerechnungsListeID", "int");

            // Datum here is free text of up to 50 characters, not a date type.
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeDetail", "Datum", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeDetail", "Bezeichnung", "nvarchar(255)");
            // Anzahl, EinzelPreis, Faktor and Summe are all floats.
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeDetail", "Anzahl", "float");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeDetail", "EinzelPreis", "float");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeDetail", "Faktor", "float");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeDetail", "Summe", "float");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TFreieBerechnungsListeDetail"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);


            DbUtil.CheckTable(Db, "TFreieBerechnungsListeOperator_FixedChoice");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeOperator_FixedChoice", "FreieBerechnungsListeOperator_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeOperator_FixedChoice", "Bezeichnung", "nvarchar(20)");
            // Operator holds up to three characters, and Inserts writes single signs into it.
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeOperator_FixedChoice", "Operator", "nvarchar(3)");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeOperator_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TFreieBerechnungsListeOperator_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            DbUtil.CheckTable(Db, "TFreieBerechnungsListeTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeTyp_FixedChoice", "FreieBerechnungsListeTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeTyp_FixedChoice", "IsTemplate", "bit");
            DbUtil.CheckColumn(Db, "TFreieBerechnungsListeTyp_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TFreieBerechnungsListeTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region Tabelle für Kassenbucheinträge

            // Cash books. Inserts creates the Normal_Template and Zusatz_Template books with
            // currency 1 and an opening balance of 0, each with one detail row.
            DbUtil.CheckTable(Db, "TKassenBuch");
            DbUtil.CheckColumn(Db, "TKassenBuch", "KassenBuchID", "int", true, true);
            DbUtil.CheckColumn(Db, "TKassenBuch", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TKassenBuch", "DatumSperrung", "smalldatetime");
            DbUtil.CheckColumn(Db, "TKassenBuch", "Waehrung_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TKassenBuch", "BenutzerID", "int");
            DbUtil.CheckColumn(Db, "TKassenBuch", "PersonID", "int");
            // The book type is how Inserts recognises an existing template book.
            DbUtil.CheckColumn(Db, "TKassenBuch", "KassenBuchTyp_FixedChoiceID", "int");

            DbUtil.CheckColumn(Db, "TKassenBuch", "DatumStart", "datetime");

            // Opening and closing balances, both smallmoney.
            DbUtil.CheckColumn(Db, "TKassenBuch", "BestandAnfang", "smallmoney");
            DbUtil.CheckColumn(Db, "TKassenBuch", "BestandEnde", "smallmoney");
            DbUtil.CheckColumn(Db, "TKassenBuch", "Beschriftung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TKassenBuch", "Geloescht", "bit");
            DbUtil.CheckColumn(Db, "TKassenBuch", "PersonEigenHistorieID", "int");
            // The three Offen_ columns hold a binary computer ID, a time and a user ID.
            DbUtil.CheckColumn(Db, "TKassenBuch", "Offen_ComputerID", "varbinary(50)");
            DbUtil.CheckColumn(Db, "TKassenBuch", "Offen_TimeStamp", "smalldatetime");
            DbUtil.CheckColumn(Db, "TKassenBuch", "Offen_BenutzerID", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TKassenBuch"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Cash book lines, many per book because of the non-unique FK index.
            DbUtil.CheckTable(Db, "TKassenBuchDetail");
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "KassenBuchDetailID", "int", true, true);
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "KassenBuchID", "int");
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "Datum", "datetime");
            // LaufendeNummer is text here, and Inserts writes the string "1" into the detail row
            // of each template book.
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "LaufendeNummer", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "Verwendung", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "Einnahme", "smallmoney");
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "Ausgabe", "smallmoney");
            // MWSt is a float fraction, so the detail row of a template book gets 0.19.
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "MWSt", "float");

            // The account column is widened to nvarchar(255) so it matches
            // TKassenBuchVerwendung_LookUp.Konto.
            if (!DataBaseUtils.ExistColumn(Db, "TKassenBuchDetail", "Konto"))
            {
                DbUtil.CheckColumn(Db, "TKassenBuchDetail", "Konto", "nvarchar(255)");
            }
            else
            {
                DbUtil.AlterColumn(Db, "TKassenBuchDetail", "Konto", "nvarchar(255)");
            }
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "VorgangID", "int");
            // Refers to another row of this same table and gets its own foreign key further down.
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "KassenBuchDetailID_Initial", "int");
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "ZeitStempel", "datetime");
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "Geloescht", "bit");
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "BenutzerID", "int");
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "DatumSperrung", "smalldatetime");

            // Line kind. The detail row of a template book gets Bar from the typed enum.
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "KassenBuchDetailTyp_FixedChoiceID", "int");
            // References TKassenbericht, but this method creates no foreign key for that link.
            DbUtil.CheckColumn(Db, "TKassenBuchDetail", "KassenberichtID", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TKassenBuchDetail"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            DbUtil.CheckTable(Db, "TKassenBuchDetailTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TKassenBuchDetailTyp_FixedChoice", "KassenBuchDetailTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TKassenBuchDetailTyp_FixedChoice", "Geloescht", "bit");
            DbUtil.CheckColumn(Db, "TKassenBuchDetailTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TKassenBuchDetailTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Account look-up for the cash book, listed in Settings as Kassenbuch_Konto.
            DbUtil.CheckTable(Db, "TKassenBuchKonto_LookUp");
            DbUtil.CheckColumn(Db, "TKassenBuchKonto_LookUp", "KassenBuchKonto_LookUpID", "int", true, true);

            // Bezeichnung is forced to nvarchar(255).
            if (!DataBaseUtils.ExistColumn(Db, "TKassenBuchKonto_LookUp", "Bezeichnung"))
            {
                DbUtil.CheckColumn(Db, "TKassenBuchKonto_LookUp", "Bezeichnung", "nvarchar(255)");
            }
            else
            {
                DbUtil.AlterColumn(Db, "TKassenBuchKonto_LookUp", "Bezeichnung", "nvarchar(255)");

            }

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TKassenBuchKonto_LookUp"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Cash book types, with the IsTemplate flag.
            DbUtil.CheckTable(Db, "TKassenBuchTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TKassenBuchTyp_FixedChoice", "KassenBuchTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TKassenBuchTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TKassenBuchTyp_FixedChoice", "IsTemplate", "bit");
            DbUtil.CheckColumn(Db, "TKassenBuchTyp_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TKassenBuchTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Purposes, each with a default VAT rate and an account. Konto is 255 characters, as
            // in TKassenBuchDetail.
            DbUtil.CheckTable(Db, "TKassenBuchVerwendung_LookUp");
            DbUtil.CheckColumn(Db, "TKassenBuchVerwendung_LookUp", "KassenBuchVerwendung_LookUpID", "int", true, true);
            // Bezeichnung is forced to nvarchar(255).
            if (!DataBaseUtils.ExistColumn(Db, "TKassenBuchVerwendung_LookUp", "Bezeichnung"))
            {
                DbUtil.CheckColumn(Db, "TKassenBuchVerwendung_LookUp", "Bezeichnung", "nvarchar(255)");
            }
            else
            {
                DbUtil.AlterColumn(Db, "TKassenBuchVerwendung_LookUp", "Bezeichnung", "nvarchar(255)");
            }
            DbUtil.CheckColumn(Db, "TKassenBuchVerwendung_LookUp", "MWSt", "float");
            DbUtil.CheckColumn(Db, "TKassenBuchVerwendung_LookUp", "Konto", "nvarchar(255)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TKassenBuchVerwendung_LookUp"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Coins and notes for the count protocol. Inserts fills an empty list with 15 values
            // from 0.01 to 500. Values below 1 are multiplied by 100 and named in cents, so 0.05
            // becomes "5 Cent", while 5 becomes "5 Euro".
            DbUtil.CheckTable(Db, "TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice");
            DbUtil.CheckColumn(Db, "TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice", "KassenBuchZaehlprotokollZahlungsmittel_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice", "Bezeichnung", "nvarchar(50)");
            // Wert_EURO is smallmoney, which holds every seeded value up to 500.
            DbUtil.CheckColumn(Db, "TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice", "Wert_EURO", "smallmoney");
            DbUtil.CheckColumn(Db, "TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // TKassenbericht and TZaehlprotokoll send no progress message.
            DbUtil.CheckTable(Db, "TKassenbericht");
            // Cash reports, many per book. The running number is stored as an int, unlike the text
            // running number of TKassenBuchDetail.
            DbUtil.CheckColumn(Db, "TKassenbericht", "KassenberichtID", "int", true, true);
            DbUtil.CheckColumn(Db, "TKassenbericht", "KassenBuchID", "int");
            DbUtil.CheckColumn(Db, "TKassenbericht", "Datum", "datetime");
            DbUtil.CheckColumn(Db, "TKassenbericht", "DatumSperrung", "smalldatetime");
            DbUtil.CheckColumn(Db, "TKassenbericht", "LaufendeNummer", "int");

            DbUtil.CheckTable(Db, "TZaehlprotokoll");
            // Count protocol lines: how many pieces of each coin or note belong to a cash report.
            // This table gets no foreign key in this method.
            DbUtil.CheckColumn(Db, "TZaehlprotokoll", "ZaehlprotokollID", "int", true, true);
            DbUtil.CheckColumn(Db, "TZaehlprotokoll", "KassenberichtID", "int");
            DbUtil.CheckColumn(Db, "TZaehlprotokoll", "KassenBuchZaehlprotokollZahlungsmittel_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TZaehlprotokoll", "Anzahl", "int");

            #endregion
            #region Inventur
            // Stock-takings, with a history link that gets a foreign key further down and a net
            // purchase total.
            DbUtil.CheckTable(Db, "TInventur");
            DbUtil.CheckColumn(Db, "TInventur", "InventurID", "int", true, true);
            DbUtil.CheckColumn(Db, "TInventur", "BenutzerID", "int");
            DbUtil.CheckColumn(Db, "TInventur", "TouchDate", "smalldatetime");
            DbUtil.CheckColumn(Db, "TInventur", "PersonID", "int");
            DbUtil.CheckColumn(Db, "TInventur", "InventurTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TInventur", "Waehrung_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TInventur", "Beschriftung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TInventur", "Bezeichnung", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TInventur", "BetragNettoEKGesamt", "smallmoney");
            DbUtil.CheckColumn(Db, "TInventur", "Geloescht", "bit");
            DbUtil.CheckColumn(Db, "TInventur", "PersonEigenHistorieID", "int");

            DbUtil.CheckColumn(Db, "TInventur", "DatumSperrung", "smalldatetime");

            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TInventur"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);


            // Stock-taking lines keep the article number, name, price and VAT as values, next to
            // the calculated and the verified stock.
            DbUtil.CheckTable(Db, "TInventurDetail");
            DbUtil.CheckColumn(Db, "TInventurDetail", "InventurDetailID", "int", true, true);
            DbUtil.CheckColumn(Db, "TInventurDetail", "InventurID", "int");
            DbUtil.CheckColumn(Db, "TInventurDetail", "MWSt", "float");
            DbUtil.CheckColumn(Db, "TInventurDetail", "Nummer", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TInventurDetail", "Bezeichnung", "nvarchar(255)");
            DbUtil.CheckColumn(Db, "TInventurDetail", "PreisEKNetto", "smallmoney");
            // Both stock figures are floats, so fractional quantities are kept.
            DbUtil.CheckColumn(Db, "TInventurDetail", "BestandLagerCalculated", "float");
            DbUtil.CheckColumn(Db, "TInventurDetail", "BestandLagerVerified", "float");
            DbUtil.CheckColumn(Db, "TInventurDetail", "LagerOrt_FixedChoiceID", "int");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TInventurDetail"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            DbUtil.CheckTable(Db, "TInventurTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TInventurTyp_FixedChoice", "InventurTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TInventurTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TInventurTyp_FixedChoice", "IsTemplate", "bit");
            DbUtil.CheckColumn(Db, "TInventurTyp_FixedChoice", "Geloescht", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TInventurTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            #endregion
            #region Tabelle für Menues / Menus

            // Menu entries for each user and plug-in, with a category, a sort code and a Hide
            // flag.
            DbUtil.CheckTable(Db, "TMenue");
            DbUtil.CheckColumn(Db, "TMenue", "MenueID", "int", true, true);
            DbUtil.CheckColumn(Db, "TMenue", "BenutzerID", "int");
            DbUtil.CheckColumn(Db, "TMenue", "PluginID", "int");
            DbUtil.CheckColumn(Db, "TMenue", "Category", "nvarchar(255)");
            // SortCode is varchar, the only non-Unicode text column in this method.
            DbUtil.CheckColumn(Db, "TMenue", "SortCode", "varchar(10)");
            DbUtil.CheckColumn(Db, "TMenue", "Hide", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TMenue"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            #endregion
            #region Tabelle für Plugins
            // Plug-ins, identified by a binary GUID and an assembly public key, each with a
            // UsageAllowed bit.
            DbUtil.CheckTable(Db, "TPlugin");
            DbUtil.CheckColumn(Db, "TPlugin", "PluginID", "int", true, true);
            DbUtil.CheckColumn(Db, "TPlugin", "GUID", "varbinary(50)");
            DbUtil.CheckColumn(Db, "TPlugin", "AssemblyPublicKey", "varbinary(50)");
            DbUtil.CheckColumn(Db, "TPlugin", "UsageAllowed", "bit");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TPlugin"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TableUpdateRequests
            // Change notices for each table name, indexed on TableName. The detail rows carry a
            // ComputerID and a LastCheckDate.
            DbUtil.CheckTable(Db, "TTableUpdateRequest");
            DbUtil.CheckColumn(Db, "TTableUpdateRequest", "TableUpdateRequestID", "int", true, true);
            DbUtil.CheckColumn(Db, "TTableUpdateRequest", "LastChange", "smalldatetime");
            DbUtil.CheckColumn(Db, "TTableUpdateRequest", "TableName", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TTableUpdateRequest", "ComputerID", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TTableUpdateRequest"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            DbUtil.CheckTable(Db, "TTableUpdateRequestDetail");
            DbUtil.CheckColumn(Db, "TTableUpdateRequestDetail", "TableUpdateRequestDetailID", "int", true, true);
            DbUtil.CheckColumn(Db, "TTableUpdateRequestDetail", "TableUpdateRequestID", "int");
            DbUtil.CheckColumn(Db, "TTableUpdateRequestDetail", "ComputerID", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TTableUpdateRequestDetail", "LastCheckDate", "smalldatetime");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TTableUpdateRequestDetail"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            // Change notices for each setting name, indexed on SettingName.
            DbUtil.CheckTable(Db, "TSettingUpdateRequest");
            DbUtil.CheckColumn(Db, "TSettingUpdateRequest", "SettingUpdateRequestID", "int", true, true);
            DbUtil.CheckColumn(Db, "TSettingUpdateRequest", "LastChange", "smalldatetime");
            DbUtil.CheckColumn(Db, "TSettingUpdateRequest", "SettingName", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TSettingUpdateRequest"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            #endregion
            #region TSettingsMapping

            // Settings categories. Inserts fills an empty table from SettingsMappings, writing
            // "KIT.Settings." plus the config name into CallID and the bare name into Config_Name.
            // The longest seeded GUI_Name has 37 characters, so it fits within the 50 allowed.
            DbUtil.CheckTable(Db, "TSettingsMapping");
            DbUtil.CheckColumn(Db, "TSettingsMapping", "SettingsMappingID", "int", true, true);
            DbUtil.CheckColumn(Db, "TSettingsMapping", "CallID", "nvarchar(100)");
            DbUtil.CheckColumn(Db, "TSettingsMapping", "SettingsEditorTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TSettingsMapping", "DataSetKey_Name", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TSettingsMapping", "GUI_Name", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TSettingsMapping", "Table_Name", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TSettingsMapping", "SortField_Name", "nvarchar(50)");
            DbUtil.CheckColumn(Db, "TSettingsMapping", "Config_Name", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TSettingsMapping"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            // Editor types, referenced by SettingsEditorTyp_FixedChoiceID. SettingsMappings uses
            // the values 1 and 3.
            DbUtil.CheckTable(Db, "TSettingsEditorTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TSettingsEditorTyp_FixedChoice", "SettingsEditorTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TSettingsEditorTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TSettingsEditorTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region TDruckListe

            // Daily print list entries, each with a type, both person IDs, a document ID and a
            // date.
            DbUtil.CheckTable(Db, "TTagesDruckliste");
            DbUtil.CheckColumn(Db, "TTagesDruckliste", "TagesDrucklisteID", "int", true, true);
            DbUtil.CheckColumn(Db, "TTagesDruckliste", "TagesDrucklisteTyp_FixedChoiceID", "int");
            DbUtil.CheckColumn(Db, "TTagesDruckliste", "PersonID_Eigen", "int");
            DbUtil.CheckColumn(Db, "TTagesDruckliste", "PersonID_Fremd", "int");
            DbUtil.CheckColumn(Db, "TTagesDruckliste", "VorgangID", "int");
            DbUtil.CheckColumn(Db, "TTagesDruckliste", "Datum", "datetime");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TTagesDruckliste"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            DbUtil.CheckTable(Db, "TTagesDrucklisteTyp_FixedChoice");
            DbUtil.CheckColumn(Db, "TTagesDrucklisteTyp_FixedChoice", "TagesDrucklisteTyp_FixedChoiceID", "int", true, true);
            DbUtil.CheckColumn(Db, "TTagesDrucklisteTyp_FixedChoice", "Bezeichnung", "nvarchar(50)");
            Db.SendMessage(string.Format("Tabelle {0} wurde überprüft bzw. erzeugt.", "TTagesDrucklisteTyp_FixedChoice"), "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region Views

            // The view keeps booking dates whose date type is either NULL or 4. GROUP BY over all
            // selected columns removes duplicate rows.
            DbUtil.CheckView(Db, "A_Umsaetze_DatumBuchung",
@"SELECT TVorgangDatum.VorgangID, TVorgangDatum.Datum, TVorgangDatum.VorgangDatumTyp_FixedChoiceID
FROM TVorgangDatum
WHERE (((TVorgangDatum.VorgangDatumTyp_FixedChoiceID) Is Null Or (TVorgangDatum.VorgangDatumTyp_FixedChoiceID)=4))
GROUP BY TVorgangDatum.VorgangID, TVorgangDatum.Datum, TVorgangDatum.VorgangDatumTyp_FixedChoiceID");

            #endregion
            #region Alte Tabellen entfernen / Drop old Tables
            // Datenbank cleanUp:
            // Temporäre Abfragen im WinOfficeVerwaltung werden immer erst beim Start der WinOfficeVerwaltung mit "CheckStructure(...)" erzeugt.
            // Der Verlauf ist aber nicht nachvollziehbar.
            DbUtil.DeleteTable(Db, "A_Umsaetze_Paragraph13b");
            // These objects are created on demand by other code, so they are dropped here and will
            // be rebuilt the next time they are needed.
            DbUtil.DeleteTable(Db, "A_TeilzahlungenSummen");
            DbUtil.DeleteTable(Db, "A_VorgangSummen");
            #endregion
            #region Indizien erstellen / create Indexes

            // The search indexes are non-unique (false), so existing duplicate data does not stop
            // them from being created.
            DbUtil.CheckIndex(Db, "TPerson", "NachName, PLZ, Strasse", "ID_NachName_PLZ_Strasse", false);
            // The composite indexes put NachName or Firma first, so look-ups that start with the
            // name or the company can use them.
            DbUtil.CheckIndex(Db, "TPerson", "Firma, PLZ", "ID_Firma_PLZ", false);
            DbUtil.CheckIndex(Db, "TPerson", "Geloescht", "ID_Geloescht", false);
            DbUtil.CheckIndex(Db, "TPerson", "TouchDate", "ID_TouchDate", false);

            DbUtil.CheckIndex(Db, "TPersonEigenHistorie", "TouchDate", "ID_TouchDate", false);

            // Articles are indexed by number and by type, the column Inserts uses to find
            // templates.
            DbUtil.CheckIndex(Db, "TArtikel", "Nummer", "ID_Nummer", false);
            DbUtil.CheckIndex(Db, "TArtikel", "ArtikelTyp_FixedChoiceID", "ID_ArtikelTyp_FixedChoiceID", false);
            DbUtil.CheckIndex(Db, "TArtikelGruppe_FixedChoice", "Geloescht", "ID_Geloescht", false);

            DbUtil.CheckIndex(Db, "TVorgang", "VorgangNummer", "ID_VorgangNummer", false);
            DbUtil.CheckIndex(Db, "TVorgang", "Datum", "ID_Datum", false);
            DbUtil.CheckIndex(Db, "TVorgang", "Firma, PLZ", "ID_Firma_PLZ", false);
            DbUtil.CheckIndex(Db, "TVorgang", "PersonNummer", "ID_PersonNummer", false);
            DbUtil.CheckIndex(Db, "TVorgang", "Geloescht", "ID_Geloescht", false);
            DbUtil.CheckIndex(Db, "TVorgang", "TouchDate", "ID_TouchDate", false);
            DbUtil.CheckIndex(Db, "TVorgang", "BenutzerID", "ID_BenutzerID", false);
            DbUtil.CheckIndex(Db, "TVorgang", "Waehrung_FixedChoiceID", "ID_Waehrung_FixedChoiceID", false);
            DbUtil.CheckIndex(Db, "TVorgang", "PersonID_Eigen", "ID_PersonID_Eigen", false);
            DbUtil.CheckIndex(Db, "TVorgang", "PersonID_Fremd", "ID_PersonID_Fremd", false);
            DbUtil.CheckIndex(Db, "TVorgang", "VorgangTyp_FixedChoiceID", "ID_VorgangTyp_FixedChoiceID", false);
            DbUtil.CheckIndex(Db, "TVorgang", "Land", "ID_Land", false);
            DbUtil.CheckIndex(Db, "TVorgang", "VorgangStatus_FixedChoiceID", "ID_VorgangStatus_FixedChoiceID", false);

            DbUtil.CheckIndex(Db, "TVorgangDetail", "ArtikelID", "ID_ArtikelID", false);
            DbUtil.CheckIndex(Db, "TVorgangDetail", "VorgangDetailTyp_FixedChoiceID", "ID_VorgangDetailTyp_FixedChoiceID", false);

            DbUtil.CheckIndex(Db, "TVorgangZusaetzeVerfuegbarFuerVorgangTyp", "VorgangTyp_FixedChoiceID", "ID_VorgangTyp_FixedChoiceID", false);
            DbUtil.CheckIndex(Db, "TVorgangZusaetzeVerfuegbarFuerVorgangTyp", "VorgangZusaetzeTyp_FixedChoiceID", "ID_VorgangZusaetzeTyp_FixedChoiceID", false);

            // IsTemplate is indexed on the document types, so template types can be picked out
            // without a full scan.
            DbUtil.CheckIndex(Db, "TVorgangTyp_FixedChoice", "IsTemplate", "ID_IsTemplate", false);

            DbUtil.CheckIndex(Db, "TVorgangEingang", "RechnungsNummer", "ID_RechnungsNummer", false);
            DbUtil.CheckIndex(Db, "TVorgangEingang", "BuchungsDatum", "ID_BuchungsDatum", false);
            DbUtil.CheckIndex(Db, "TVorgangEingang", "Geloescht", "ID_Geloescht", false);

            DbUtil.CheckIndex(Db, "TVorgangEingangZusaetzeVerfuegbarFuerVorgangTyp", "VorgangEingangTyp_FixedChoiceID", "ID_VorgangEingangTyp_FixedChoiceID", false);
            DbUtil.CheckIndex(Db, "TVorgangEingangZusaetzeVerfuegbarFuerVorgangTyp", "VorgangEingangZusaetzeTyp_FixedChoiceID", "ID_VorgangEingangZusaetzeTyp_FixedChoiceID", false);

            DbUtil.CheckIndex(Db, "TVorgangLieferAdresse", "Land", "ID_Land", false);

            // This unique index allows only one remark row per VorgangID.
            DbUtil.CheckIndex(Db, "TVorgangBemerkung", "VorgangID", "ID_VorgangID", true);

            DbUtil.CheckIndex(Db, "TVorgangHistorie", "Geloescht", "ID_Geloescht", false);
            DbUtil.CheckIndex(Db, "TVorgangHistorie", "PersonID", "ID_PersonID", false);
            DbUtil.CheckIndex(Db, "TVorgangHistorie", "PersonID_Fremd", "ID_PersonID_Fremd", false);
            DbUtil.CheckIndex(Db, "TVorgangHistorie", "TouchDate", "ID_TouchDate", false);

            DbUtil.CheckIndex(Db, "TKorrespondenz", "Datum", "ID_Datum", false);
            DbUtil.CheckIndex(Db, "TKorrespondenz", "Geloescht", "ID_Geloescht", false);

            DbUtil.CheckIndex(Db, "TKorrespondenzTextVorlagen", "Geloescht", "ID_Geloescht", false);
            DbUtil.CheckIndex(Db, "TKorrespondenzTextVorlagen", "SchluesselWorte", "ID_SchluesselWorte", false);

            DbUtil.CheckIndex(Db, "TInventur", "TouchDate", "ID_TouchDate", false);
            DbUtil.CheckIndex(Db, "TInventur", "Geloescht", "ID_Geloescht", false);

            DbUtil.CheckIndex(Db, "TKassenBuch", "DatumStart", "ID_DatumStart", false);
            // The index name ID_TKassenBuch differs from the ID_Geloescht pattern used on the
            // other tables. Any code that looks the index up by name must use this name.
            DbUtil.CheckIndex(Db, "TKassenBuch", "Geloescht", "ID_TKassenBuch", false);

            DbUtil.CheckIndex(Db, "TZahlungsverkehrVorgang", "Datum", "ID_Datum", false);
            DbUtil.CheckIndex(Db, "TZahlungsverkehrVorgang", "Geloescht", "ID_Geloescht", false);
            DbUtil.CheckIndex(Db, "TZahlungsverkehrVorgang", "TouchDate", "ID_TouchDate", false);

            DbUtil.CheckIndex(Db, "TFreieBerechnungsListe", "TouchDate", "ID_TouchDate", false);
            DbUtil.CheckIndex(Db, "TFreieBerechnungsListe", "Geloescht", "ID_Geloescht", false);
            // The update-request tables are indexed on TableName and SettingName and, for the
            // detail rows, on TableUpdateRequestID and ComputerID.
            DbUtil.CheckIndex(Db, "TTableUpdateRequest", "TableName", "ID_TableName", false);
            DbUtil.CheckIndex(Db, "TSettingUpdateRequest", "SettingName", "ID_SettingName", false);
            DbUtil.CheckIndex(Db, "TConfigAccessLevelKeys", "UserID", "ID_UserID", false);
            DbUtil.CheckIndex(Db, "TConfigAccessLevelKeys", "ComputerProfileID", "ID_ComputerProfileID", false);
            DbUtil.CheckIndex(Db, "TConfigAccessLevelKeys", "SecurityLevel", "ID_SecurityLevel", false);
            DbUtil.CheckIndex(Db, "TConfigAccessLevelKeys", "CompanyKeyHash", "ID_CompanyKeyHash", false);
            DbUtil.CheckIndex(Db, "TTableUpdateRequestDetail", "TableUpdateRequestID", "ID_TableUpdateRequestID", false);
            DbUtil.CheckIndex(Db, "TTableUpdateRequestDetail", "ComputerID", "ID_ComputerID", false);
            // This index is non-unique here because duplicate AccessString rows may still exist.
            // After the merge further down, it is checked again as unique.
            DbUtil.CheckIndex(Db, "TConfigAccessString", "AccessString", "ID_AccessString", false);
            // TConfigData gets indexes on its access-level key and on its major and minor version.
            // ConfigAccessStringID is indexed later, just before its foreign key.
            DbUtil.CheckIndex(Db, "TConfigData", "ConfigAccessLevelKeysID", "ID_ConfigAccessLevelKeysID", false);
            DbUtil.CheckIndex(Db, "TConfigData", "VersionMajor", "ID_VersionMajor", false);
            DbUtil.CheckIndex(Db, "TConfigData", "VersionMinor", "ID_VersionMinor", false);
            #region Aktion am AccessString durchführen
            // Duplicate merge for TConfigAccessString. Sorting by AccessString and then by ID puts
            // every group of equal strings next to each other, with the lowest ID first. That
            // lowest ID is kept, and every TConfigData row that points at a higher duplicate is
            // moved onto it.
            string sql = "SELECT TConfigAccessString.AccessString, TConfigAccessString.ConfigAccessStringID " +
                "FROM TConfigAccessString ORDER BY TConfigAccessString.AccessString, TConfigAccessString.ConfigAccessStringID;";
            // Holds every access string in the order the query sorted them. The grouping loop
            // below depends on that order.
            System.Data.DataTable Tbl = new System.Data.DataTable();
            Db.FillTable(Tbl, sql);
            // AccessStringEntry and ConfigAccessStringID keep the current group's text and its
            // surviving ID. The two new* variables hold the row being looked at.
            string AccessStringEntry = string.Empty;
            string newAccessString = string.Empty;
            int ConfigAccessStringID = -1;
            int newConfigAccessStringID = -1;
            // With no rows the merge is skipped, but the delete that follows still runs and
            // removes every access string that no TConfigData row refers to. Its subquery leaves
            // out NULL IDs because NOT IN against a list that contains NULL matches no row at all.
            if (Tbl != null && Tbl.Rows.Count > 0)
            {
                // The IDs are cast straight to int, so a NULL ConfigAccessStringID would throw
                // here. The ID column is created as int with the two true flags, the same flags
                // every key column in this file gets.
                for (int i = 0; i < Tbl.Rows.Count; i++)
                {
                    // A NULL AccessString becomes an empty string through DBNull's ToString, so it
                    // behaves like an empty text in the comparisons below.
                    newAccessString = Tbl.Rows[i]["AccessString"].ToString();
                    newConfigAccessStringID = (int)Tbl.Rows[i]["ConfigAccessStringID"];
                    // An empty AccessStringEntry means no group has started yet, so the first row
                    // becomes the survivor. A row whose AccessString is itself empty is treated
                    // the same way, so empty strings never get merged with each other.
                    if (AccessStringEntry == string.Empty)
                    {
                        AccessStringEntry = newAccessString;
                        ConfigAccessStringID = newConfigAccessStringID;
                    }
                    else if (AccessStringEntry == newAccessString)
                    {
                        //Reassign
                        sql = string.Format("UPDATE TConfigData SET TConfigData.ConfigAccessStringID = {0} " +
                            "WHERE (((TConfigData.ConfigAccessStringID)={1}));", ConfigAccessStringID, newConfigAccessStringID);
                        // Example: rows ("A",3), ("A",7), ("B",5). Row 3 is kept for "A", the
                        // update moves TConfigData rows from 7 to 3, and then "B" starts a new
                        // group with 5.
                        Db.ExecuteQueryExt(sql);
                    }
                    else
                    {
                        // A new string value starts a new group, and its first row, which has the
                        // lowest ID in that group, becomes the survivor.
                        AccessStringEntry = newAccessString;
                        ConfigAccessStringID = newConfigAccessStringID;
                    }
                }
            }
            //Delete all Cleaned Entries (which could have been cleaned in the past)
            Db.ExecuteQueryExt("DELETE TConfigAccessString.ConfigAccessStringID FROM TConfigAccessString " +
                "WHERE ((TConfigAccessString.ConfigAccessStringID) " +
                "Not In (Select ConfigAccessStringID From TConfigData Where ConfigAccessStringID Is Not Null));");
            //Reset Index
            DbUtil.CheckIndex(Db, "TConfigAccessString", "AccessString", "ID_AccessString", true);
            #endregion

            // Sent after the merge, so it covers both the indexes and the access-string cleanup.
            Db.SendMessage("Suchindizes wurden erzeugt", "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);
            #endregion
            #region Beziehungen erstellen /create Relationships

            // Before each foreign key, the child column gets an index. A true flag marks a
            // one-to-one child, such as an extra-data table, and false marks a one-to-many child.
            DbUtil.CheckIndex(Db, "TArtikelBestand", "ArtikelID", "FK_ArtikelID", true);
            outMessage = string.Empty;
            // The two true flags and the ref CheckStatus/outMessage pair follow the same form in
            // every foreign key call. outMessage is cleared before each call so one message does
            // not carry over into the next.
            DbUtil.CheckForeignKey(Db, "TArtikel", "ArtikelID", "TArtikelBestand", "ArtikelID", true, true, ref CheckStatus, ref outMessage);
            DbUtil.CheckIndex(Db, "TArtikelEinkauf", "ArtikelID", "FK_ArtikelID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TArtikel", "ArtikelID", "TArtikelEinkauf", "ArtikelID", true, true, ref CheckStatus, ref outMessage);
            // An article may have several group assignments, prices and set lines, so these
            // indexes are non-unique.
            DbUtil.CheckIndex(Db, "TArtikelGruppenZuordnung", "ArtikelID", "FK_ArtikelID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TArtikel", "ArtikelID", "TArtikelGruppenZuordnung", "ArtikelID", true, true, ref CheckStatus, ref outMessage);
            DbUtil.CheckIndex(Db, "TArtikelPreisVK", "ArtikelID", "FK_ArtikelID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TArtikel", "ArtikelID", "TArtikelPreisVK", "ArtikelID", true, true, ref CheckStatus, ref outMessage);
            DbUtil.CheckIndex(Db, "TArtikelSetDetail", "ArtikelID_Kopf", "FK_ArtikelID_Kopf", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TArtikel", "ArtikelID", "TArtikelSetDetail", "ArtikelID_Kopf", true, true, ref CheckStatus, ref outMessage);
            DbUtil.CheckIndex(Db, "TArtikelZusaetze", "ArtikelID", "FK_ArtikelID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TArtikel", "ArtikelID", "TArtikelZusaetze", "ArtikelID", true, true, ref CheckStatus, ref outMessage);
            DbUtil.CheckIndex(Db, "TFreieBerechnungsListeDetail", "FreieBerechnungsListeID", "FK_FreieBerechnungsListeID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TFreieBerechnungsListe", "FreieBerechnungsListeID", "TFreieBerechnungsListeDetail", "FreieBerechnungsListeID", true, true, ref CheckStatus, ref outMessage);
            DbUtil.CheckIndex(Db, "TPersonAdresse", "PersonID", "FK_PersonID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPerson", "PersonID", "TPersonAdresse", "PersonID", true, true, ref CheckStatus, ref outMessage);
            DbUtil.CheckIndex(Db, "TPersonEigenZusaetze", "PersonID", "FK_PersonID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPerson", "PersonID", "TPersonEigenZusaetze", "PersonID", true, true, ref CheckStatus, ref outMessage);
            DbUtil.CheckIndex(Db, "TPersonFremdZusaetze", "PersonID", "FK_PersonID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPerson", "PersonID", "TPersonFremdZusaetze", "PersonID", true, true, ref CheckStatus, ref outMessage);
            // Group assignments, numbers, relations, number ranges, bank accounts and letters may
            // each repeat a person, so those indexes are non-unique.
            DbUtil.CheckIndex(Db, "TPersonGruppenZuordnung", "PersonID", "FK_PersonID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPerson", "PersonID", "TPersonGruppenZuordnung", "PersonID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TPersonKommunikationsDaten", "PersonID", "FK_PersonID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPerson", "PersonID", "TPersonKommunikationsDaten", "PersonID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TPersonNummer", "PersonID", "FK_PersonID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPerson", "PersonID", "TPersonNummer", "PersonID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TPersonRelationZuPerson", "PersonID", "FK_PersonID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPerson", "PersonID", "TPersonRelationZuPerson", "PersonID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TVorgangNummer", "PersonID", "FK_PersonID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPerson", "PersonID", "TVorgangNummer", "PersonID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TZahlungsverkehrKonto", "PersonID", "FK_PersonID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPerson", "PersonID", "TZahlungsverkehrKonto", "PersonID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TEMailSettings", "PersonID", "FK_PersonID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPerson", "PersonID", "TEMailSettings", "PersonID", true, true, ref CheckStatus, ref outMessage);

            // The child column is PersonID_Fremd, although the index is still named FK_PersonID.
            // PersonID_Eigen of TKorrespondenz gets no foreign key in this method.
            DbUtil.CheckIndex(Db, "TKorrespondenz", "PersonID_Fremd", "FK_PersonID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPerson", "PersonID", "TKorrespondenz", "PersonID_Fremd", true, true, ref CheckStatus, ref outMessage);

            //Personenhistorie
            DbUtil.CheckIndex(Db, "TPersonEigenHistorie", "PersonID", "FK_PersonID", false);
            outMessage = string.Empty;
            // The history links are the only keys that pass false as the first flag. Every other
            // relationship in this method passes true there.
            DbUtil.CheckForeignKey(Db, "TPerson", "PersonID", "TPersonEigenHistorie", "PersonID", false, true, ref CheckStatus, ref outMessage);

            // TPerson's link to its current history row gets an index of its own before the key
            // pointing the other way is made.
            DbUtil.CheckIndex(Db, "TPerson", "PersonEigenHistorieID", "FK_PersonEigenHistorieID", false);
            outMessage = string.Empty;
            // TPerson and TPersonEigenHistorie point at each other, so both keys are created with
            // the first flag set to false.
            DbUtil.CheckForeignKey(Db, "TPersonEigenHistorie", "PersonEigenHistorieID", "TPerson", "PersonEigenHistorieID", false, true, ref CheckStatus, ref outMessage);


            // Documents, cash books and stock-takings each get a non-unique index and a key to
            // TPersonEigenHistorie, since many of them can share one history row.
            DbUtil.CheckIndex(Db, "TVorgang", "PersonEigenHistorieID", "FK_PersonEigenHistorieID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPersonEigenHistorie", "PersonEigenHistorieID", "TVorgang", "PersonEigenHistorieID", false, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TKassenBuch", "PersonEigenHistorieID", "FK_PersonEigenHistorieID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPersonEigenHistorie", "PersonEigenHistorieID", "TKassenBuch", "PersonEigenHistorieID", false, true, ref CheckStatus, ref outMessage);


            DbUtil.CheckIndex(Db, "TInventur", "PersonEigenHistorieID", "FK_PersonEigenHistorieID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TPersonEigenHistorie", "PersonEigenHistorieID", "TInventur", "PersonEigenHistorieID", false, true, ref CheckStatus, ref outMessage);


            // Country codes in the lookup table must be unique.
            DbUtil.CheckIndex(Db, "TPersonLand_LookUp", "Kuerzel", "ID_Kuerzel", true);


            DbUtil.CheckIndex(Db, "TZahlungsverkehrKontoZusaetze", "ZahlungsverkehrKontoID", "FK_ZahlungsverkehrKontoID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TZahlungsverkehrKonto", "ZahlungsverkehrKontoID", "TZahlungsverkehrKontoZusaetze", "ZahlungsverkehrKontoID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TZahlungsverkehrVorgangDetail", "ZahlungsverkehrVorgangID", "FK_ZahlungsverkehrVorgangID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TZahlungsverkehrVorgang", "ZahlungsverkehrVorgangID", "TZahlungsverkehrVorgangDetail", "ZahlungsverkehrVorgangID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TZahlungsverkehrVorgangZusaetzeNN", "ZahlungsverkehrVorgangID", "FK_ZahlungsverkehrVorgangID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TZahlungsverkehrVorgang", "ZahlungsverkehrVorgangID", "TZahlungsverkehrVorgangZusaetzeNN", "ZahlungsverkehrVorgangID", true, true, ref CheckStatus, ref outMessage);

            // Lines, totals, changes and dates may repeat a document, so these indexes are
            // non-unique. The one-to-one extras further down use unique ones.
            DbUtil.CheckIndex(Db, "TVorgangDetail", "VorgangID", "FK_VorgangID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgang", "VorgangID", "TVorgangDetail", "VorgangID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TVorgangSummen", "VorgangID", "FK_VorgangID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgang", "VorgangID", "TVorgangSummen", "VorgangID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TVorgangAenderungen", "VorgangID", "FK_VorgangID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgang", "VorgangID", "TVorgangAenderungen", "VorgangID", true, true, ref CheckStatus, ref outMessage);

            // This non-unique index sits beside the unique ID_VorgangID_DatumTyp that is built a
            // few calls later on the same table.
            DbUtil.CheckIndex(Db, "TVorgangDatum", "VorgangID", "FK_VorgangID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgang", "VorgangID", "TVorgangDatum", "VorgangID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TVorgangLieferAdresse", "VorgangID", "FK_VorgangID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgang", "VorgangID", "TVorgangLieferAdresse", "VorgangID", true, true, ref CheckStatus, ref outMessage);

            // VorgangID on TVorgangBemerkung now carries two unique indexes: ID_VorgangID from the
            // index section and this FK_VorgangID.
            DbUtil.CheckIndex(Db, "TVorgangBemerkung", "VorgangID", "FK_VorgangID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgang", "VorgangID", "TVorgangBemerkung", "VorgangID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TVorgangMahnung", "VorgangID", "FK_VorgangID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgang", "VorgangID", "TVorgangMahnung", "VorgangID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TVorgangSkonto", "VorgangID", "FK_VorgangID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgang", "VorgangID", "TVorgangSkonto", "VorgangID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TVorgangUmrechnungsFaktor", "VorgangID", "FK_VorgangID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgang", "VorgangID", "TVorgangUmrechnungsFaktor", "VorgangID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TVorgangZahlungsZiel", "VorgangID", "FK_VorgangID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgang", "VorgangID", "TVorgangZahlungsZiel", "VorgangID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TVorgangZusaetze", "VorgangID", "FK_VorgangID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgang", "VorgangID", "TVorgangZusaetze", "VorgangID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TVorgangZuschlagAbzug", "VorgangID", "FK_VorgangID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgang", "VorgangID", "TVorgangZuschlagAbzug", "VorgangID", true, true, ref CheckStatus, ref outMessage);


            // An incoming invoice may have several lines and extras, so both indexes are
            // non-unique.
            DbUtil.CheckIndex(Db, "TVorgangEingangDetail", "VorgangEingangID", "FK_VorgangEingangID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgangEingang", "VorgangEingangID", "TVorgangEingangDetail", "VorgangEingangID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TVorgangEingangZusaetze", "VorgangEingangID", "FK_VorgangEingangID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgangEingang", "VorgangEingangID", "TVorgangEingangZusaetze", "VorgangEingangID", true, true, ref CheckStatus, ref outMessage);

            // A unique index on (VorgangID, VorgangDatumTyp_FixedChoiceID) allows at most one date
            // of each type per transaction.
            DbUtil.CheckIndex(Db, "TVorgangDatum", "VorgangID, VorgangDatumTyp_FixedChoiceID", "ID_VorgangID_DatumTyp", true);
            // A stock-taking may have many lines, so this index is non-unique.
            DbUtil.CheckIndex(Db, "TInventurDetail", "InventurID", "FK_InventurID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TInventur", "InventurID", "TInventurDetail", "InventurID", true, true, ref CheckStatus, ref outMessage);
            // A book may have many lines and reports. The self-reference on
            // KassenBuchDetailID_Initial sits between their two keys.
            DbUtil.CheckIndex(Db, "TKassenBuchDetail", "KassenBuchID", "FK_KassenBuchID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TKassenBuch", "KassenBuchID", "TKassenBuchDetail", "KassenBuchID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TKassenBuchDetail", "KassenBuchDetailID_Initial", "FK_KassenBuchDetailID_Initial", false);
            outMessage = string.Empty;
            // Self-reference: KassenBuchDetailID_Initial points at the first version of a cash
            // book entry in the same table.
            DbUtil.CheckForeignKey(Db, "TKassenBuchDetail", "KassenBuchDetailID", "TKassenBuchDetail", "KassenBuchDetailID_Initial", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TKassenbericht", "KassenBuchID", "FK_KassenBuchID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TKassenBuch", "KassenBuchID", "TKassenbericht", "KassenBuchID", true, true, ref CheckStatus, ref outMessage);

            // Letter extras and short-letter data are one-to-one (unique), while attachments are
            // one-to-many.
            DbUtil.CheckIndex(Db, "TKorrespondenzZusaetze", "KorrespondenzID", "FK_KorrespondenzID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TKorrespondenz", "KorrespondenzID", "TKorrespondenzZusaetze", "KorrespondenzID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TKorrespondenzZusaetzeKurzbrief", "KorrespondenzID", "FK_KorrespondenzID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TKorrespondenz", "KorrespondenzID", "TKorrespondenzZusaetzeKurzbrief", "KorrespondenzID", true, true, ref CheckStatus, ref outMessage);

            DbUtil.CheckIndex(Db, "TAttachment", "KorrespondenzID", "FK_KorrespondenzID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TKorrespondenz", "KorrespondenzID", "TAttachment", "KorrespondenzID", true, true, ref CheckStatus, ref outMessage);

            // A history may have many link rows, so this side is non-unique.
            DbUtil.CheckIndex(Db, "TVorgangHistorieDetail", "VorgangHistorieID", "FK_VorgangHistorieID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgangHistorie", "VorgangHistorieID", "TVorgangHistorieDetail", "VorgangHistorieID", true, true, ref CheckStatus, ref outMessage);

            // This index is unique, so each VorgangID can appear in only one history detail row.
            DbUtil.CheckIndex(Db, "TVorgangHistorieDetail", "VorgangID", "FK_VorgangID", true);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TVorgang", "VorgangID", "TVorgangHistorieDetail", "VorgangID", true, true, ref CheckStatus, ref outMessage);

            // This foreign key comes after the merge and delete above, so every TConfigData
            // reference already points at an AccessString row that still exists.
            DbUtil.CheckIndex(Db, "TConfigData", "ConfigAccessStringID", "FK_ConfigAccessStringID", false);
            outMessage = string.Empty;
            DbUtil.CheckForeignKey(Db, "TConfigAccessString", "ConfigAccessStringID", "TConfigData", "ConfigAccessStringID", true, true, ref CheckStatus, ref outMessage);

            // Sent once, after the last foreign key.
            Db.SendMessage("Keys wurden erzeugt.", "Daten-Datenbank erzeugen bzw. überprüfen.", KitMessageType.Info);

            #endregion
            #region Inserts

            //Tables, which needed to be supervised uniquely!
            if (!(DbUtil is DbVerifyUtil))
            {
                // Seed rows are inserted only after all tables and keys exist, so they can refer
                // to the lookup tables created above.
                Inserts(Db, DbUtil, Insertpoint.Pre, null, args);
            }

            #endregion
            #region Update VersionsInformation
            // DbVerifyUtil runs skip both the seed inserts and the version write, so a
            // verification run never marks the database as upgraded.
            if (!(DbUtil is DbVerifyUtil))
            {
                // TVersion holds one row per CompanyId, here "KIT". An existing row is updated in
                // place, otherwise a new row is inserted, so repeated runs never add a second
                // version row.
                if (Db.TestExistance("TVersion", new string[] { "CompanyId" }, new object[] { "KIT" }))
                {
                    // The literal passed to string.IsNullOrEmpty is never empty, so the else
                    // branch is the one that runs and also writes Derivat.
                    if (string.IsNullOrEmpty("WinOffice"))
                    {
                        // This branch differs from the other only in leaving Derivat unset.
                        System.Data.Common.DbParameter paraCompanyID = Db.CreateParameter("KIT", "_CompanyId");
                        // ZeitStempel is set through SqlInjection("CURRENT_TIMESTAMP"), so the
                        // database server fills in its own time rather than the client's clock.
                        Db.UpdateData("TVersion", "WHERE CompanyId = @_CompanyId", new string[] {
                        "Version", "ZeitStempel"},
                        new object[] {
                            1.95, new DbAccessHelpers.SqlInjection("CURRENT_TIMESTAMP")}, paraCompanyID);
                    }
                    else
                    {
                        // The parameter carries "KIT", the same key that MustCheckStructure reads
                        // back.
                        System.Data.Common.DbParameter paraCompanyID = Db.CreateParameter("KIT", "_CompanyId");
                        // This literal must stay equal to StructureVersion. If the constant were
                        // raised to 1.96 while this stayed 1.95, MustCheckStructure would find
                        // 1.95 < 1.96 after every run and ask for the check again.
                        Db.UpdateData("TVersion", "WHERE CompanyId = @_CompanyId", new string[] {
                        "Version", "ZeitStempel", "Derivat"},
                        new object[] {
                            1.95, new DbAccessHelpers.SqlInjection("CURRENT_TIMESTAMP"), "WinOffice"}, paraCompanyID);
                    }
                }
                else
                {
                    // A new version row gets the same version number, company key and derivative
                    // as the update path, so both paths leave the same content behind.
                    Db.InsertData("TVersion", new string[] { "Version", "CompanyId", "ZeitStempel", "Derivat" }, new object[] { 1.95, "KIT", new DbAccessHelpers.SqlInjection("CURRENT_TIMESTAMP"), "WinOffice" }, false);
                }
            }
            #endregion
            // Every path returns true. The CheckStatus and outMessage values filled by
            // CheckForeignKey are never passed back to the caller.
            return true;
        }


        #endregion
    }
}
