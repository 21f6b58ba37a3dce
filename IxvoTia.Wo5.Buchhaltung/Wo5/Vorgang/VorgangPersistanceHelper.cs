/*
 * Reads the person, rounding and currency fields of a persisted data row and writes them into a
 * settings container. The combined entry point runs the three steps in a fixed order, and returns
 * whether the row's person matches the global direct-print person, plus the person and currency
 * IDs now in effect. Column names and the currency relation name can be overridden.
 */
using System;
using System.Data;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools.ArtikelGridHelpers;

namespace IxvoTia.Wo5.Vorgang
{
	public static class VorgangPersistanceHelper
	{
		public static void InitGlobalSettingsWithPersistanceData(DataRow MainRow, SettingsDictionaryContainer Settings, out bool IsEigenEqual, 
			out int PersonEigenID, out int WaehrungID, bool AdjustEigenSettings = true, PrintJobPersonEigenFremdHandling PersonEigenFremd = null)
		{
			IsEigenEqual = InitPersonEigenSettings(MainRow, Settings, out PersonEigenID, AdjustEigenSettings, PersonEigenFremd);
			InitRoundingSettings(MainRow, Settings);
			WaehrungID = InitWaehrungSettings(MainRow, Settings);
		}
		
		public static bool InitPersonEigenSettings(DataRow MainRow, SettingsDictionaryContainer Settings, out int PersonEigenID, bool AdjustSettings = true, 
			PrintJobPersonEigenFremdHandling PersonEigenFremd = null, string FieldName_PersonID_Eigen = "Person(Eigen)")
		{
			object personEigenID = MainRow[DataColumnParser.FindColumn(FieldName_PersonID_Eigen, MainRow.Table)];
			bool IsPersonEigenEqual = true;

			// The row's value is compared against the global SettingsManager, not the passed
			// container. A non-int value such as DBNull leaves the result true.
			if (personEigenID is int && (int)SettingsManager.GetSetting(GlobalSetting.PersonID_DirectPrint) != (int)personEigenID)
				IsPersonEigenEqual = false;

			// Clearing happens only on a real mismatch, so the handler's person rows are kept when
			// the IDs agree or the row has no ID.
			if (PersonEigenFremd != null && !IsPersonEigenEqual)
				PersonEigenFremd.PersonEigen.Rows.Clear();

			// The raw row value is written even when it is not an int.
			if (AdjustSettings)
				Settings.Customize(GlobalSetting.PersonID_DirectPrint, personEigenID);

            // Read back from the container, so with AdjustSettings false this is whatever the
            // container already held.
            PersonEigenID = (int)Settings[GlobalSetting.PersonID_DirectPrint];
			return IsPersonEigenEqual;
		}


        public static void InitRoundingSettings(DataRow MainRow, SettingsDictionaryContainer Settings, bool ChangeRowIfMissing = true)
        {
            ArtikelCalculationManager.InitRoundingSettings(Settings, MainRow, ChangeRowIfMissing);
        }

        public static int InitWaehrungSettings(DataRow MainRow, SettingsDictionaryContainer Settings, 
			string FieldName_Waehrung_FixedChoiceID = "Waehrung", string WaehrungRelationName = "TVorgang_TWaehrung_FixedChoice")
        {
            object Waehrung_FixedChoiceID = MainRow[DataColumnParser.FindColumn(FieldName_Waehrung_FixedChoiceID, MainRow.Table)];
            if (Waehrung_FixedChoiceID is int)
            {
                // Symbol and abbreviation come from the parent currency row only when the table
                // has that relation. Otherwise only the ID is set.
                if (MainRow.Table.ParentRelations.Contains(WaehrungRelationName))
                {
                    DataRow WaehrungRow = MainRow.GetParentRow(WaehrungRelationName);
                    SettingsManagerHelpers.SetStandardWaehrung(Settings, (int)Waehrung_FixedChoiceID, WaehrungRow["Symbol"].ToString(), WaehrungRow["Kuerzel"].ToString());
                }
                else
                    SettingsManagerHelpers.SetStandardWaehrung(Settings, (int)Waehrung_FixedChoiceID);

                return (int)Waehrung_FixedChoiceID;
            }
            // No int currency in the row, so the container is left unchanged and its default
            // currency ID is returned.
            return (int)Settings[GlobalSetting.Default_Waehrung_ID];
        }
	}
}
