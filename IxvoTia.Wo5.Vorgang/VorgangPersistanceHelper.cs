/*
 * Copies the values saved on a Vorgang main row into a per-document SettingsDictionaryContainer:
 * the own-person choice, rounding and currency. InitGlobalSettingsWithPersistanceData runs the
 * three initialisers in a fixed order and passes their results out as IsEigenEqual, PersonEigenID
 * and WaehrungID. Each value is read from a column that DataColumnParser.FindColumn locates by
 * name, with "Person(Eigen)" and "Waehrung" as the default names. Rounding is handed on to
 * ArtikelCalculationManager together with the row.
 */
using System;
using System.Data;

using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools.ArtikelGridHelpers;
using IxvoTia.OfficeKit;

namespace IxvoTia.Wo5.Vorgang
{
    public static class VorgangPersistanceHelper
    {
        public static void InitGlobalSettingsWithPersistanceData(DataRow MainRow, SettingsDictionaryContainer Settings, out Boolean IsEigenEqual, out Int32 PersonEigenID,
            out Int32 WaehrungID, Boolean AdjustEigenSettings = true, PrintJobPersonEigenFremdHandling PersonEigenFremd = null)
        {
            IsEigenEqual = VorgangPersistanceHelper.InitPersonEigenSettings(MainRow, Settings, out PersonEigenID, AdjustEigenSettings, PersonEigenFremd);
            VorgangPersistanceHelper.InitRoundingSettings(MainRow, Settings);
            WaehrungID = VorgangPersistanceHelper.InitWaehrungSettings(MainRow, Settings);
        }

        public static Boolean InitPersonEigenSettings(DataRow MainRow, SettingsDictionaryContainer Settings, out Int32 PersonEigenID, Boolean AdjustSettings = true,
            PrintJobPersonEigenFremdHandling PersonEigenFremd = null, String FieldName_PersonID_Eigen = "Person(Eigen)")
        {
            // Eigenperson des Vorgangs einstellen
            Object oPersonEigenIDChoice = MainRow[DataColumnParser.FindColumn(FieldName_PersonID_Eigen, MainRow.Table)];
            // IsEigenEqual starts true, so a column holding no Int32, such as DBNull, never counts
            // as a mismatch. For example, a global choice of 3 and a stored 5 gives false, while a
            // stored 3 gives true.
            Boolean IsEigenEqual = true;
            if (oPersonEigenIDChoice is Int32
                && (Int32)SettingsManager.GetSetting(GlobalSetting.AktuelleWo5EigenPersonChoice) != (Int32)oPersonEigenIDChoice)
            {
                IsEigenEqual = false;
                // Wenn in den anderen Mandanten die EigenPerson nicht bereits in der Adressbuchdatenbank vorhanden ist,
                // dann muss PersonEigenFremd in dem Dokument nicht vorhanden sein, deswegen muss es leeren Inhalt haben.
                // Wenn schon in den anderen Mandanten die Eigenperson in der Adreßbuchdatenbank vorhanden ist,
                // dann in den anderen Mandanten 2 Eigenpersonen in der Adreßbuchdatenbank,
                // dann wird Primary Key Violation Fehler entstehen.
                if (PersonEigenFremd != null)
                    PersonEigenFremd.PersonEigen.Rows.Clear();
            }

            // With AdjustSettings false the container is not changed here, and PersonEigenID comes
            // from whatever own-person choice it already holds.
            if (AdjustSettings)
                Settings.Customize(GlobalSetting.AktuelleWo5EigenPersonChoice, oPersonEigenIDChoice);

            // The cast needs the container entry to hold an Int32 after the optional Customize
            // step, or it throws.
            PersonEigenID = (Int32)Settings[GlobalSetting.AktuelleWo5EigenPersonChoice];

            return IsEigenEqual;
        }

        public static void InitRoundingSettings(DataRow MainRow, SettingsDictionaryContainer Settings, Boolean ChangeRowIfMissing = true)
        {
            ArtikelCalculationManager.InitRoundingSettings(Settings, MainRow, ChangeRowIfMissing);
        }

        public static Int32 InitWaehrungSettings(DataRow MainRow, SettingsDictionaryContainer Settings, String FieldName_Waehrung_FixedChoiceID = "Waehrung",
            String WaehrungRelationName = "TVorgang_TWaehrung_FixedChoice")
        {
            // Währung übernehmen
            Object oWaehrung_FixedChoiceID = MainRow[DataColumnParser.FindColumn(FieldName_Waehrung_FixedChoiceID, MainRow.Table)];
            // A stored Int32 currency on the row replaces the standard currency. Any other value
            // leaves the container alone and returns its current StandardWaehrung_FixedChoiceId.
            if (oWaehrung_FixedChoiceID is Int32)
            {
                // When the relation exists, the parent currency row's Symbol and Kuerzel are
                // passed on with the ID. Without the relation only the ID is set.
                if (MainRow.Table.ParentRelations.Contains(WaehrungRelationName))
                {
                    DataRow drTWaehrung_Fixed = MainRow.GetParentRow(WaehrungRelationName);
                    SettingsManagerHelpers.SetStandardWaehrung(Settings, (Int32)oWaehrung_FixedChoiceID, drTWaehrung_Fixed["Symbol"].ToString(), drTWaehrung_Fixed["Kuerzel"].ToString());
                }
                else
                    SettingsManagerHelpers.SetStandardWaehrung(Settings, (Int32)oWaehrung_FixedChoiceID);
                return (Int32)oWaehrung_FixedChoiceID;
            }
            else
                return (Int32)Settings[GlobalSetting.StandardWaehrung_FixedChoiceId];
        }
    }
}
