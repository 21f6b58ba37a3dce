/*
 * Declares shared names for the person-management form: a private enum that numbers its print,
 * export and e-mail call types, a private delegate signature taking a page string, a DataRowView,
 * an int, a RefreshData and a bool, and a public static class of string constants. The enum and
 * delegate sit in one part of the sealed partial class, so every other part of that class can use
 * them. The constants class needs no instance.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Resources;
//
using Microsoft.Win32;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;
//
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Data.Conditions;
//
using IxvoTia.Wo5.Constants;
using static IxvoTia.OfficeKit.UserAccessRights;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
    {
        #region *** field-"names", query As target, that are necessary into this Source Code ***
        //
        private enum Local_CallType_PrintSend
        {
            /// <summary>
            /// Numbering starts at 1, and each later member is one higher than the one before it:
            /// Print_Main_ListAsPDF is 2, and Print_Detail_ArtikelAllePreise_ListAsExcel, the last
            /// of the thirty, is 30. No member has the value 0, so a default-initialized variable
            /// of this enum matches none of them.
            /// </summary>
            Print_Main_List = 1,
            Print_Main_ListAsPDF,
            Print_Main_ListAsEXCEL,
            Print_Detail_List,
            Print_Detail_ListAsPDF,
            Print_Detail_ListAsEXCEL,
            Print_Main_Distinct,
            Print_Main_DistinctAsPDF,
            Print_Main_DistinctAsEXCEL,
            Print_Detail_Distinct,
            Print_Detail_DistinctAsPDF,
            Print_Detail_DistinctAsEXCEL,
            Send_Main_DistinctAsEMail,
            Send_Detail_DistinctAsEMail,
            Print_Main_Stammdaten,
            Print_Main_StammdatenAsPDF,
            Print_Main_StammdatenAsEXCEL,
            Print_Main_Eti70x50_8_MitStammdaten,
            Print_Main_Eti70x42_2_MitStammdaten,
            Print_Main_Eti148x105_MitStammdaten,
            Print_Main_Visitenkarten,
            Print_Main_Stammdaten_JedesAufSeite,
            Print_Main_StammdatenAsPDF_JedesAufSeite,
            Print_Main_StammdatenAsEXCEL_JedesAufSeite,
            Print_Main_Eti70x50_8_MitLieferdaten,
            Print_Main_Eti70x42_2_MitLieferdaten,
            Print_Main_Eti148x105_MitLieferdaten,
            Print_Detail_ArtikelAllePreise_List,
            Print_Detail_ArtikelAllePreise_ListAsPDF,
            Print_Detail_ArtikelAllePreise_ListAsExcel,
        }
        #endregion
        //
        #region *** Delegate, die es benötigt, um besonderen Aufruf lösen zu können ***
        //
        //
        private delegate void RefreshOnDemandDetailInvoker(string page, DataRowView drv, int mID, RefreshData rd, bool iv);
        //
        #endregion
    }

    /// <summary>
    /// Holds only const strings, which the compiler copies into each caller, so a changed value
    /// reaches other assemblies only after they are rebuilt.
    /// </summary>
    public static class ConfigIdFragment
    {
        public const string Kunde = "Kunde";
        public const string Lieferant = "Lieferant";
        public const string Vertreter = "Vertreter";
        public const string EigeneDaten = "EigeneDaten";
        /// <summary>
        /// Name and value differ here: the string is AktuelleEigeneDaten, and the next two
        /// constants extend that value with _Konten and _EMail.
        /// </summary>
        public const string EigeneDatenDirekt = "AktuelleEigeneDaten";
        public const string EigeneDatenDirekt_Konten = "AktuelleEigeneDaten_Konten";
        public const string EigeneDatenDirekt_EMail = "AktuelleEigeneDaten_EMail";
        public const string Bemerkungen = "Bemerkungen";
        //
        #region *** Pages der legacy Zuordnung Artikel zu Person ode umgekehrt ***
        //
        public const string ArtikelbezugEinesKunden_AusArtikel = "ArtikelbezugEinesKundenAusArtikel";
        /// <summary>
        /// Values in this group join the name parts without the underscore; for example,
        /// ArtikelEinesLieferanten_AusArtikel holds ArtikelEinesLieferantenAusArtikel.
        /// </summary>
        public const string ArtikelEinesLieferanten_AusArtikel = "ArtikelEinesLieferantenAusArtikel";
        public const string ArtikelEinesVertreters_AusArtikel = "ArtikelEinesVertretersAusArtikel";
        public const string ArtikelbezugEinesKunden_AusMahnung = "ArtikelbezugEinesKundenAusMahnung";
        public const string ArtikelEinesLieferanten_AusMahnung = "ArtikelEinesLieferantenAusMahnung";
        public const string ArtikelEinesVertreters_AusMahnung = "ArtikelEinesVertretersAusMahnung";
        #endregion
        /// <summary>
        /// These two values equal their names, as Kunde through Bemerkungen do.
        /// </summary>
        public const string EigeneKonten = "EigeneKonten";
        public const string FremdeKonten = "FremdeKonten";
    }
}
