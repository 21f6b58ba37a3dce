/*
 * Builds static SQL condition objects for the open-items form over the Vorgang table: date windows
 * on its [Datum] column, a VorgangID filter, and a condition for finished invoice-type records.
 * All of them are static and shared by every instance of the form. Static initializers run in
 * textual order, so the table-name fields must stay above the fields that use them. A nested enum
 * lists the print, PDF, Excel and e-mail actions for the main list and the dunning stages.
 */
using System;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;

using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;

namespace IxvoTia.Wo5.Buchhaltung
{
    public sealed partial class OffenePostenVerwaltung : Wo5MasterDetailFiltered
    {
        /// <summary>
        /// Table names are read from fresh table-type instances rather than written as literals.
        /// </summary>
        private static string TableVorgang = new TVorgang().Name;
        private static string TableVorgangMahnung = new TVorgangMahnung().Name;

        /// <summary>
        /// The date column shared by every time-window condition below.
        /// </summary>
        private static FULLYQUALIFIEDFIELD<DateTime> TouchDateOffenePosten = new FULLYQUALIFIEDFIELD<DateTime>(TableVorgang, "[Datum]");

        private static SqlConditionObject<bool> LastSevenDaysOffenePosten = new MOREOREQUAL<DateTime>(TouchDateOffenePosten, DTI.LastSevenDays);
        private static SqlConditionObject<bool> ThisQuarterYearOffenePosten = new MOREOREQUAL<DateTime>(TouchDateOffenePosten, DTI.ThisQuarterYear);
        private static SqlConditionObject<bool> ThisHalfYearOffenePosten = new MOREOREQUAL<DateTime>(TouchDateOffenePosten, DTI.ThisHalfYear);
        private static SqlConditionObject<bool> ThisYearOffenePosten = new MOREOREQUAL<DateTime>(TouchDateOffenePosten, DTI.ThisYear);
        /// <summary>
        /// Half-open range from DTI.LastYear up to but excluding DTI.ThisYear, combined through
        /// ALL, so it shares no boundary date with ThisYearOffenePosten or
        /// BeforeLastYearOffenePosten.
        /// </summary>
        private static SqlConditionObject<bool> LastYearOffenePosten = new ALL(new SqlConditionObjectArray<bool>(new SqlConditionObject<bool>[] {
            new MOREOREQUAL<DateTime>(TouchDateOffenePosten, DTI.LastYear),
            new LESS<DateTime>(TouchDateOffenePosten, DTI.ThisYear) }));
        private static SqlConditionObject<bool> BeforeLastYearOffenePosten = new LESS<DateTime>(TouchDateOffenePosten, DTI.LastYear);

        private static FULLYQUALIFIEDFIELD<int> ZaehlerOffenePosten = new FULLYQUALIFIEDFIELD<int>(TableVorgang, "VorgangID");

        /// <summary>
        /// Compares VorgangID with the literal -1, so it selects no rows unless a record carries
        /// that ID.
        /// </summary>
        private static SqlConditionObject<bool> NoOffenePosten = new EQUAL<int>(ZaehlerOffenePosten, new LITERAL<int>(-1));

        /// <summary>
        /// Selects records whose status equals fertig and whose type is one of six invoice kinds:
        /// invoice, correction invoice and final invoice, each as net and gross. The primary-key
        /// names of the fixed-choice tables serve as column names on TVorgang.
        /// </summary>
        private static AND CondOffenerPosten = new AND(
            new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(new TVorgang().Name, new TVorgangStatus_FixedChoice().PrimaryKey), new LITERAL<int>((int)TVorgangStatus_FixedChoice.ID.fertig)),
            new IN<int>(new FULLYQUALIFIEDFIELD<int>(new TVorgang().Name, new TVorgangTyp_FixedChoice().PrimaryKey),
                new SqlConditionObjectArray<int>(new SqlConditionObject<int>[] {
                new LITERAL<int>((int)TVorgangTyp_FixedChoice.ID.Rechnung_netto),
                new LITERAL<int>((int)TVorgangTyp_FixedChoice.ID.Rechnung_brutto),
                new LITERAL<int>((int)TVorgangTyp_FixedChoice.ID.Korrekturrechnung_netto),
                new LITERAL<int>((int)TVorgangTyp_FixedChoice.ID.Korrekturrechnung_brutto),
                new LITERAL<int>((int)TVorgangTyp_FixedChoice.ID.Schlussrechnung_netto),
                new LITERAL<int>((int)TVorgangTyp_FixedChoice.ID.Schlussrechnung_brutto) })));

        private static FULLYQUALIFIEDFIELD<int> VorgangID = new FULLYQUALIFIEDFIELD<int>("TVorgang", "VorgangID");



        private static SORT MahnungSorting = null;

        /// <summary>
        /// Values are not consecutive within a group, for example Zahlungserinnerung uses 4, 5 and
        /// 14. Map each action by its name or explicit number, never by its position.
        /// </summary>
        private enum Local_CallType_OffenePostenMahnen
        {
            Print_Main_List = 1,
            Print_Main_ListAsPDF = 2,
            Print_Main_ListAsEXCEL = 3,

            Zahlungserinnerung_Print = 4,
            Zahlungserinnerung_AsPDF = 5,
            Zahlungserinnerung_AsEMail = 14,

            ErsteMahnung_Print = 6,
            ErsteMahnung_AsPDF = 7,
            ErsteMahnung_AsEMail = 15,

            ZweiteMahnung_Print = 8,
            ZweiteMahnung_AsPDF = 9,
            ZweiteMahnung_AsEMail = 16,

            DritteMahnung_Print = 10,
            DritteMahnung_AsPDF = 11,
            DritteMahnung_AsEMail = 17,

            BestehendenMahnvorgang_AsPDF = 12,
            BestehendenMahnvorgang_Print = 13,
            BestehendenMahnvorgang_AsEMail = 18,
        }
    }
}
