/*
 * Queries the article lines booked for one person and shows them in the detail grids of the person
 * master form. Each refresh method reads the grid's selected filter and ANDs it with an equality
 * on a person id column. It then passes the condition to a query builder and hands the resulting
 * DataSet to AttachDataToDetailGrid. The builders create the shared database access object dbAH on
 * first use and store their final SQL in the sqlSelect field.
 */
using System;
using System.Data;
using System.Windows.Forms;

using System.Collections.Generic;

using System.Text;

using System.Linq;
using Objects = IxvoTia.OfficeKit.Data.Conditions.Objects;
using Logic = IxvoTia.OfficeKit.Data.Conditions.Logic;
using Compare = IxvoTia.OfficeKit.Data.Conditions.Compare;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using Sorting = IxvoTia.OfficeKit.Data.Conditions.Sorting;
using DataTableTyping = IxvoTia.OfficeKit.DataBase.DataTableTyping;
using Plugin = IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Personen
{
    using IxvoTia.OfficeKit.GUIBase.BaseForms;

    public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
    {
        #region Detail ArtikelN -------------------------------------------------

        /// <summary>
        /// Returns a DataSet holding one table named "Artikel". It groups transaction detail lines
        /// by number, description, price and a Netto/Brutto label, with total quantity and the
        /// earliest and latest transaction date per group.
        /// </summary>
        private DataSet DirectQueryArtikel0(SqlConditionObject<bool> Where, Sorting.SORT Sorting)
        {
            var ds = new DataSet();
            var dt = new DataTable("Artikel");

            // dbAH is created only while null, so later calls from either builder reuse the same
            // access object.
            if (dbAH == null)
            {
                dbAH = Plugin.DbManager.CreateMainDbAccess("PV_shared(RfrDtArt0)");
            }

            //Build SQL
            var @params = new List<object>();
            var sb = new StringBuilder();

            // The fixed WHERE part leaves the parenthesis opened right after WHERE unclosed and
            // ends in "AND ", so the rendered filter condition must follow directly.
            sb.Append(
                "SELECT Sum(TVorgangDetail.Anzahl) AS Gesamtanzahl, TVorgangDetail.Nummer AS _ve_f_Nummer, TVorgangDetail.Bezeichnung AS _ve_f_Bezeichnung, " +
                "TVorgangDetail.Preis AS _vecy_f_Preis, IIf([VorgangTyp_FixedChoiceID]=3,'Netto','Brutto') AS Art, Min(TVorgang.Datum) AS Von, " +
                "Max(TVorgang.Datum) AS Bis " +
                "FROM TVorgang INNER JOIN TVorgangDetail ON TVorgang.VorgangID = TVorgangDetail.VorgangID " +
                "WHERE ((Not (TVorgangDetail.Anzahl) Is Null And (TVorgangDetail.Anzahl)>0) AND ((TVorgang.VorgangTyp_FixedChoiceID)=3 Or " +
                 "(TVorgang.VorgangTyp_FixedChoiceID)=5) AND ((TVorgangDetail.VorgangDetailTyp_FixedChoiceID)<3) " +
                 "AND ((TVorgang.Geloescht)=False) AND ");

            // The leading ")" closes the parenthesis left open after WHERE, before GROUP BY
            // starts.
            DbAccessHelpers.RenderSqlCondition(dbAH.GetDbType(), sb, Where, @params)
                .Append(") GROUP BY TVorgangDetail.Nummer, TVorgangDetail.Bezeichnung, TVorgangDetail.Preis, IIf([VorgangTyp_FixedChoiceID]=3,'Netto','Brutto') ORDER BY TVorgangDetail.Nummer;");

            // Bracketed prefixed names are reduced to bare names, e.g. [_ve_f_Nummer] becomes
            // [Nummer], and the date filter column name becomes Datum; the unbracketed aliases in
            // the SELECT list keep their prefixes.
            sqlSelect = sb.Replace(ColumnName_ArtikelDatumsFilter, nameof(Datum)).Replace("[_vecy_f_", "[").Replace("[_ve_f_", "[").ToString();

            dbAH.FillTable(dt, sqlSelect);

            ds.Tables.Add(dt);

            return ds;
        }

        /// <summary>
        /// Builds the condition for the first article grid, limited to transactions whose
        /// PersonID_Fremd equals ID, then queries and attaches the result.
        /// </summary>
        private void RefreshDetailArtikel0AndAttach(DataRowView drv, int ID)
        {
            FilteredDataSetManager.DataTableFilterInfo filterInfo = base.filteredDataSetManager[DGVDetailArtikel0];

            SqlConditionObject<bool> where = null;
            // A filter is read only when the grid has filter info and a selected filter name; the
            // as-cast yields null if the stored object is not a boolean SQL condition.
            if (filterInfo != null && !string.IsNullOrEmpty(filterInfo.FilterService.SelectedFilter))
            {
                where = filterInfo.FilterService.Objects[filterInfo.FilterService.SelectedFilter] as SqlConditionObject<bool>;
            }
            // A null or constant TRUE filter adds nothing, so only the person test is used;
            // otherwise both are ANDed, e.g. ID 42 with filter F gives PersonID_Fremd = 42 AND F.
            if (where != null && where != Objects.CONST_LITERAL.TRUE_BOOL)
            {
                where =
                    new Logic.AND(
                        new Compare.EQUAL<int>(
                            new Objects.FULLYQUALIFIEDFIELD<int>("TVorgang.PersonID_Fremd"),
                            new Objects.LITERAL<int>(ID)
                        ),
                        where
                    );
            }
            else
            {
                where =
                    new Compare.EQUAL<int>(
                        new Objects.FULLYQUALIFIEDFIELD<int>("TVorgang.PersonID_Fremd"),
                        new Objects.LITERAL<int>(ID)
                    );
            }

            // Row order comes from the ORDER BY in the SQL, not from the sort argument.
            var ds = DirectQueryArtikel0(where, Sorting.SORT.Empty);
            base.AttachDataToDetailGrid(ds, ds.Tables[0].TableName, DGVDetailArtikel0, DataSetKey_ArtikelMitAllenPreisen0);
        }

        /// <summary>
        /// Selects the supplier branch of the shared builder.
        /// </summary>
        private DataSet DirectQueryArtikel1(SqlConditionObject<bool> Where, Sorting.SORT Sorting)
            => DirectQueryArtikel(Where, Sorting, false);

        /// <summary>
        /// Selects the customer branch of the shared builder.
        /// </summary>
        private DataSet DirectQueryArtikel(SqlConditionObject<bool> Where, Sorting.SORT Sorting)
            => DirectQueryArtikel(Where, Sorting, true);

        /// <summary>
        /// With isKunde true this aggregates sold article lines like DirectQueryArtikel0, but with
        /// other transaction and detail type ids. With false it lists articles with supplier
        /// number, net purchase price and free stock.
        /// </summary>
        private DataSet DirectQueryArtikel(SqlConditionObject<bool> Where, Sorting.SORT Sorting, bool isKunde)
        {
            var ds = new DataSet();
            // The second argument sets the table namespace to the typed TArtikel class name.
            var dt = new DataTable("TArtikel", typeof(DataTableTyping.TArtikel).FullName);

            //Build SQL
            var sb = new StringBuilder();
            var @params = new List<object>();

            if (dbAH == null)
            {
                dbAH = Plugin.DbManager.CreateMainDbAccess("PV_shared(RfrDtArt)");
            }

            if (isKunde)
            {
                sb.Append(
                    "SELECT Sum(TVorgangDetail.Anzahl) AS Gesamtanzahl, TVorgangDetail.Nummer AS _v_f_Nummer, TVorgangDetail.Bezeichnung AS _v_f_Bezeichnung, " +
                    "TVorgangDetail.Preis AS _vecy_f_Preis, IIf([VorgangTyp_FixedChoiceID]=11,'Netto','Brutto') AS Art, Min(TVorgang.Datum) AS Von, " +
                    "Max(TVorgang.Datum) AS Bis " +
                    "FROM TVorgang INNER JOIN TVorgangDetail ON TVorgang.VorgangID = TVorgangDetail.VorgangID " +
                    "WHERE ((Not (TVorgangDetail.Anzahl) Is Null And (TVorgangDetail.Anzahl)>0) AND" +
                    " ((TVorgang.VorgangTyp_FixedChoiceID)=11 Or (TVorgang.VorgangTyp_FixedChoiceID)=13 Or " +
                     "(TVorgang.VorgangTyp_FixedChoiceID)=27 Or (TVorgang.VorgangTyp_FixedChoiceID)=29) AND " +
                    "((TVorgangDetail.VorgangDetailTyp_FixedChoiceID)=1 Or (TVorgangDetail.VorgangDetailTyp_FixedChoiceID)=3)" +
                    " AND ((TVorgang.Geloescht)=False) AND ");

                // As in the first builder, the appended ")" closes the parenthesis opened after
                // WHERE.
                DbAccessHelpers.RenderSqlCondition(dbAH.GetDbType(), sb, Where, @params)
                    .Append(") ")
                    .Append("GROUP BY TVorgangDetail.Nummer, TVorgangDetail.Bezeichnung, TVorgangDetail.Preis, IIf([VorgangTyp_FixedChoiceID]=11,'Netto','Brutto') ")
                    .Append("ORDER BY TVorgangDetail.Nummer;");

                // Applies the same bracket prefix stripping and date column renaming as the first
                // builder.
                sqlSelect = sb.Replace(ColumnName_ArtikelDatumsFilter, nameof(Datum)).Replace("[_v_f_", "[").Replace("[_vecy_f_", "[").ToString();
            }
            else
            {
                sb.Append(
                    "SELECT TArtikel.ArtikelID, TArtikel.Nummer AS _v_f_Nummer, TArtikelEinkauf.Nummer AS [_v_f_Nummer bei Lieferant], TArtikel.Bezeichnung AS _v_f_Bezeichnung, " +
                    "TArtikelEinkauf.Netto AS _vecy_f_EK, TArtikelBestand.BestandFrei AS _v_f_Bestand " +
                    "FROM (TArtikel LEFT JOIN TArtikelBestand ON TArtikel.ArtikelID = TArtikelBestand.ArtikelID) " +
                    "LEFT JOIN TArtikelEinkauf ON TArtikel.ArtikelID = TArtikelEinkauf.ArtikelID " +
                    "WHERE ");

                // This WHERE opens no parenthesis, so the condition is followed directly by ORDER
                // BY.
                DbAccessHelpers.RenderSqlCondition(dbAH.GetDbType(), sb, Where, @params).Append(" ORDER BY TArtikel.Nummer;");

                // This branch needs no renaming, so the SQL is used as built.
                sqlSelect = sb.ToString();
            }

            dbAH.FillTable(dt, sqlSelect);

            ds.Tables.Add(dt);

            return ds;
        }

        /// <summary>
        /// Chooses the query branch, person column and target grid from the navigator page that is
        /// currently selected.
        /// </summary>
        private void RefreshDetailArtikelAndAttach(DataRowView drv, int ID)
        {
            // Only the page whose name equals PageName_Kunden counts as a customer page; any other
            // page takes the supplier branch.
            bool isKunde = ((OkNavigatorContent.SelectedPage.Name == PageName_Kunden));

            SqlConditionObject<bool> where = null;
            string tableColName;

            // Only the customer branch reads a grid filter; otherwise where stays null and the
            // person test stands alone.
            if (isKunde)
            {
                FilteredDataSetManager.DataTableFilterInfo filterInfo = base.filteredDataSetManager[DGVDetailArtikel];

                if (filterInfo != null && !string.IsNullOrEmpty(filterInfo.FilterService.SelectedFilter))
                {
                    where = filterInfo.FilterService.Objects[filterInfo.FilterService.SelectedFilter] as SqlConditionObject<bool>;
                }

                tableColName = "TVorgang.PersonID_Fremd";
            }
            else
            {
                // Because the person test is on TArtikelEinkauf, articles without a purchase row
                // for this person drop out despite the LEFT JOIN.
                tableColName = "TArtikelEinkauf.PersonID";
            }

            if (where != null && where != Objects.CONST_LITERAL.TRUE_BOOL)
            {
                where =
                    new Logic.AND(
                        new Compare.EQUAL<int>(
                            new Objects.FULLYQUALIFIEDFIELD<int>(tableColName),
                            new Objects.LITERAL<int>(ID)
                        ),
                        where
                    );
            }
            else
            {
                where =
                    new Compare.EQUAL<int>(
                        new Objects.FULLYQUALIFIEDFIELD<int>(tableColName),
                        new Objects.LITERAL<int>(ID)
                    );
            }

            // isKunde is passed on so the builder produces the SQL that matches the column chosen
            // above.
            var ds = DirectQueryArtikel(where, Sorting.SORT.Empty, isKunde);

            // Both branches adjust the page layout first, then attach to their own grid under
            // their own dataset key.
            if (isKunde)
            {
                AdjustLayout_PageDetailArtikel();
                base.AttachDataToDetailGrid(ds, ds.Tables[0].TableName, DGVDetailArtikel, DataSetKey_ArtikelMitAllenPreisen);
            }
            else
            {
                AdjustLayout_PageDetailArtikel();
                base.AttachDataToDetailGrid(ds, ds.Tables[0].TableName, DGVDetailArtikel1, DataSetKey_ArtikelMitAllenPreisen1);
            }
        }

        #endregion Detail ArtikelN
    }
}
