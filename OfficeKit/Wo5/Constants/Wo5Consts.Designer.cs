using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using IxvoTia.OfficeKit.Data.Conditions.Objects;

namespace IxvoTia.Wo5.Constants
{
    /// <summary>
    /// General constants of the component Wo5 Version 5
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "subject to refactoring")]
    public static class Wo5Consts
    {
        public const string InfoMsgGridDefaults = "Voreinstellungen für neue Datenzeilen im:{0}- {1} -{0}{0}Die Einstellungen, die Sie in dieser Tabellenzeile vornehmen werden{0}bei jeder neuen Zeile {2} {1} als Voreinstellung verwendet.";

        #region Standardkonstanten
        public const string cPWd = "";

        #endregion

        public const string PrgName_Short_Version5 = "Wo5";
        public const string PrgName_Short_Version51 = "Wo51";
        public const string PrgName_Short_Version52 = "Wo52";
        public const string PrgName_Short_Version53 = "Wo53";
        public const string PrgDerivat = "WinOffice";

        public const string PrgName_Short = PrgName_Short_Version53;

        public static string PrgSectionBase
        {
            get
            {
                return Wo5Consts.PrgName_Short;
            }
        }
        public static string PrgSectionBase_Version5
        {
            get
            {
                return Wo5Consts.PrgName_Short_Version5;
            }
        }
        public static string PrgSectionBase_Version51
        {
            get
            {
                return Wo5Consts.PrgName_Short_Version51;
            }
        }
        public static string PrgSectionBase_Version52
        {
            get
            {
                return Wo5Consts.PrgName_Short_Version52;
            }
        }
        public static string PrgSectionBase_Version53
        {
            get
            {
                return Wo5Consts.PrgName_Short_Version53;
            }
        }
        public static string PrgSectionLogging
        {
            get
            {
                return  PrgName_Short_Version53 + @"\LogBuch";
            }
        }
        public const string PrgName_Full			= PrgDerivat + " pro 5.3";

        public const string PrgSubVersion_Test	= "60-Tage";
        public const string PrgSubVersion_Standard	= "Einzelplatz";
        public const string PrgSubVersion_Professional = "Mehrplatz";
        public const string PrgSubVersion_Premium = "Mehrplatz +6";

        public const string InternName_DBData   = PrgName_Short_Version5 + "_Standard";
        public const string PluginsCacheFile = "Plugins.cache";


        // Urheberschaft
        public const string Copyright = "Copyright 2007-2016";

        // Verzeichnis-Namen
        public const string DirName_StandardFreigabe = PrgName_Short_Version53 + "_Daten";
        public const string DirName_Data = "Daten";
        public const string DirName_Backup = "Backup";
        public const string DirName_Logging = "LogBuch";
        public const string DirName_Plugins = "Plugins";
        public const string DirName_Verknuepfte_Dateien = "Verknuepfte_Dateien";

        // Datenbank-Namen [DATA]\...
        public const string FileName_DBWo4x					= "Wo4dat" + FileExt_DB; // Datei der Vorgängerversion
        public const string FileName_DBData					= PrgName_Short_Version5 + "_Daten" + FileExt_DB;
        public const string FileName_DBBenutzer				= PrgName_Short_Version5 + "_Benutzer" + FileExt_DB;
        public const string FileName_Handbuch				= PrgDerivat + "Pro53 Handbuch.pdf";
        public const string FileName_Force_Update_Deployment_And_PluginsScan = "_ForceDeploymentAndPluginsScan.txt";

        public const string FileExt_DB			= ".lw";
        public const string FileExt_DB_LogFile	= ".ldb";

        // Name der Infodatei der angemeldeten Benutzer (erhält m IniFile der Freigabe das Verzeichnis, in dem die Datei liegt)
        public const string FileName_UsersInfo_Name = "Users.info";


        public const double Version_DBData          = 1.95;
        public const double Version_DBBenutzer      = 1.30;

        public const string Version_Wo5		= "5.313";	// Flüchtige Programmversion

        public const string OrderURL		= "http://www.shop.example/store/ShowGruppenartikel.aspx?grp=143&ref=wo5direkt_";


        // Inhalt der .INI des Backups
        public const string Backup_Info_FileName = "Backup_Info.ini";
        public const string IniKey_AktBackupDate = "AktBackupDate";
        public const string IniKey_LastBackupDate = "LastBackupDate";
        public const string IniKey_BackupDir = "BackupDir";
        public const string IniKey_BackupStrategie = "BackupStrategie";
        public const string IniKey_BackupErinnern = "BackupErinnern";
        public const string IniKey_BackupErinnernStartDate = "BackupErinnernStartDate";
        public const string IniKey_BackupErinnernAlleXTage = "BackupErinnernAlleXTage";


        // String-Konstanten der 1.INI unserers Backups
        public const string KeyValue_BackupStrategie_Alternate = "Alternate";
        public const string KeyValue_BackupStrategie_Diskret = "Diskret";

        // String-Konstanten der Backup-Datei
        public const string Backup_Ext = FileExt_DB + ".gz";
        public const string Backup_AktuellSubDir = "Aktuell";
        public const string Backup_LetzteSubDir = "Letzte";
        public const string Backup_RestoreBackupSubDir = "Restore";


        public const string NickName_Administrator			= "Administrator";

        // Strings
        public const string VorgangHistorySeperator		= " - ";
        public const string VorgangHistorySeperator2		= " — ";
    }

    public static class DTI
    {
        #region Relative Daten
        public static RELATIVEDATELITERAL LastSevenDays = new RELATIVEDATELITERAL(new OfficeKit.DateOffset(TimeSpan.FromDays(-7)));
        public static RELATIVEDATELITERAL ThisMonth = new RELATIVEDATELITERAL(new OfficeKit.DateOffset(TimeSpan.Zero, OfficeKit.DateOffset.OffsetStartPoint.IntervalMonth));
        public static RELATIVEDATELITERAL LastMonth = new RELATIVEDATELITERAL(new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(0, -1, 0), OfficeKit.DateOffset.OffsetStartPoint.IntervalMonth));
        public static RELATIVEDATELITERAL ThisQuarterYear = new RELATIVEDATELITERAL(new OfficeKit.DateOffset(TimeSpan.Zero, OfficeKit.DateOffset.OffsetStartPoint.IntervalQuarterYear));
        public static RELATIVEDATELITERAL ThisHalfYear = new RELATIVEDATELITERAL(new OfficeKit.DateOffset(TimeSpan.Zero, OfficeKit.DateOffset.OffsetStartPoint.IntervalHalfYear));
        public static RELATIVEDATELITERAL ThisYear = new RELATIVEDATELITERAL(new OfficeKit.DateOffset(TimeSpan.Zero, OfficeKit.DateOffset.OffsetStartPoint.IntervalYear));
        public static RELATIVEDATELITERAL LastYear = new RELATIVEDATELITERAL(new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(-1, 0, 0), OfficeKit.DateOffset.OffsetStartPoint.IntervalYear));
        public static RELATIVEDATELITERAL Last12Month = new RELATIVEDATELITERAL(new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(0, -12, 0), OfficeKit.DateOffset.OffsetStartPoint.Point));
        public static RELATIVEDATELITERAL Last24Month = new RELATIVEDATELITERAL(new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(0, -24, 0), OfficeKit.DateOffset.OffsetStartPoint.Point));
        public static RELATIVEDATELITERAL Last36Month = new RELATIVEDATELITERAL(new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(0, -36, 0), OfficeKit.DateOffset.OffsetStartPoint.Point));
        #endregion
    }

    /// <summary>
    /// A custom TypeEditor with ARGB-Value Closed Choice field with FItness for all kind of WO5-Indorm.
    /// </summary>
    [
    DebuggerDisplay("{NameAndARGBValue}"),
    Editor("System.Drawing.Design.ColorEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)),
    TypeConverter(typeof(ColorConverter)),
    Serializable()
    ]
    public struct Wo5Colors
    {
        static Wo5Colors()
        {
        }

        #region Eingabefelder
        public static Color InputControlActiveBack
        {
            get { return Color.Lavender; }
        }
        public static Color InputControlInActiveBack
        {
            get { return Color.White; }
        }
        #endregion

        #region Administration
        public static Color BorderColorAdminWindows
        {
            get { return Color.Silver; }
        }
        #endregion

        #region Dividers
        public static Color DividerColorActive
        {
            get { return Color.Gray; }
        }
        public static Color DividerColorInActive
        {
            get { return Color.LightGray; }
        }
        #endregion

        #region Icons in quadratic mask header
        public static Color HeaderGroupForMaskColorActive
        {
            get { return Color.Gainsboro; }
        }
        public static Color HeaderGroupForMaskColorInActive
        {
            get { return Color.FromArgb(237, 237, 237); }
        }
        #endregion

        #region Textlables where we need some calm visibility
        public static Color DescriptionLableForeColor
        {
            get { return Color.FromArgb(64, 64, 64); }
        }
        #endregion

        #region Main Menu
        public static Color MainMenuForeColor
        {
            get { return Color.Black; }
        }
        public static Color MainMenuBackColor
        {
            get { return Color.LightSteelBlue; }
        }
        #endregion

        #region SubPageList
        public static Color SeparatorColor
        {
            get { return Color.Silver; }
        }
        #endregion

        /// <summary>
        /// The Margin-Color arround headers and footers activties in detail window quadratic layout.
        /// </summary>
        public static Color DetailAreaMarginColor
        {
            get { return Color.LightGray; }
        }
        /// <summary>
        /// The Margin-Color arround headers and footers activties in detail window quadratic layout.
        /// </summary>
        public static Color HeaderFooterAdminColor
        {
            get { return Color.Gainsboro; }
        }

        #region TableList
        public static Color CurrencyColumnColor
        {
            get { return Color.Blue; }
        }

        public static Color FrozenColumnBackColor
        {
            get { return Color.Blue; }
        }
        #endregion

        #region Info-BackColor
        public static Color InfoForeColor
        {
            get { return Color.Black; }
        }
        public static Color InfoBackColor
        {
            get { return Color.Gainsboro; }
        }
        #endregion

        #region Filter
        public static Color FilterInfoColor
        {
            get { return Color.DarkGreen; }
        }
        #endregion
    }
}
