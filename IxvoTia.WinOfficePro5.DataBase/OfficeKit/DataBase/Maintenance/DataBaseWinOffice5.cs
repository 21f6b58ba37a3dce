/*
 * Checks and repairs the application database through a single static method,
 * ReorganizeStructureIndifferences. The method works in fixed stages. First it compares the result
 * of GetCount for many _FixedChoice and availability tables against minimum values, and hands any
 * table that falls short to DbUtil.DeleteTable. Next it resets orphaned or empty foreign keys to
 * defaults, removes duplicate group assignments and country codes, and restores template records
 * that were flagged deleted. Finally it fills missing dates, deadlines and amounts with plain SQL
 * updates. One DataTable and one StringBuilder are reused as scratch buffers throughout, and the
 * method returns true if any check flagged a problem.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Data;
using System.Data.OleDb;
using ADOX;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Data;

namespace IxvoTia.OfficeKit.DataBase.Maintenance
{
    public partial class DataBaseWinOffice5
    {
        #region Methods (1) 

        // Internal Methods (1) 

        /// <summary>
        /// Bietet verschiedene Programm Adaptionen für Datenbank Kontruktions-Unterschiede.
        /// ====================
        /// Die Anpassung und Überprüfung ist bei Updates und im Servicefall auszufüllen.!
        /// </summary>
        internal static bool ReorganizeStructureIndifferences(IxvoTia.OfficeKit.Data.IDbAccessHelpers Db, IxvoTia.WinOfficePro5.DataBase.IDataBaseUtil DbUtil, StringBuilder sErrors)
        {
            #region Declare (4)

            // Counter holds each GetCount result in turn and later also serves as the loop index
            // over articles, so its value only matters right after the assignment that precedes
            // each comparison.
            int Counter = 0;
            // Starts false and is only ever set to true, never back to false, so the returned
            // value is true if at least one check anywhere in the method tripped.
            Boolean bRuntimeError = false;
            // Shared scratch table for every query in the method; each use is preceded by Clear()
            // or handed to GetCount, so rows from an earlier query must not be relied on later.
            DataTable dt = new DataTable();
            // Shared SQL buffer; every query is built after resetting Length to 0, so forgetting
            // that reset would append the new statement to the previous one.
            StringBuilder sq = new StringBuilder();
            int lPersonID = -1;
            // Second scratch table, used where an outer loop still needs the rows in dt while a
            // per-row detail query runs.
            DataTable dtDetail = new DataTable();
            DataColumn dcArtikel = null;

            #endregion Declare

            #region Tabellen auf verwendbare Kennung trimmen (2)

            // A stage label pair is passed to SendMessage before each group of checks; the first
            // string stays the same and the second names the area being examined.
            Db.SendMessage("Fehler suchen...", "Preisgruppen", KitMessageType.Info);
            // Only a count strictly between zero and the minimum trips a check. For example, with
            // a minimum of 5, a count of 3 trips it, while 0 or 5 leaves the table alone. An empty
            // table is therefore never deleted here.
            Counter = GetCount(Db, dt, sq, "TArtikelPreisGruppe_FixedChoice", "ArtikelPreisGruppe_FixedChoiceID");
            if (Counter > 0 && Counter < 5)
            {
                // This price group check is the only one in the method that writes text to
                // sErrors; all other checks only set the return flag.
                sErrors.AppendLine("Bitte prüfen Sie Ihre Preisgruppen-Einstellungen");
                sErrors.AppendLine("================================================================");
                sErrors.AppendLine("Aufruf: (Menü -> Grundeinstellungen -> Preisgruppen)");
                sErrors.Append(System.Environment.NewLine);
                sErrors.Append(System.Environment.NewLine);
                // The table is handed to DbUtil.DeleteTable only after the message is appended, so
                // the caller gets the hint even though the table itself is gone.
                DbUtil.DeleteTable(Db, "TArtikelPreisGruppe_FixedChoice");
                bRuntimeError = true;                
            }
            Db.SendMessage("Fehler suchen...", "Auswahl-Listen", KitMessageType.Info);
            // Same rule as above with a minimum of 2, so any table holding exactly one row is the
            // only case that trips it.
            Counter = GetCount(Db, dt, sq, "TVorgangZuschlagAbzugZeitpunkt_FixedChoice", "VorgangZuschlagAbzugZeitpunkt_FixedChoiceID");
            if (Counter > 0 && Counter < 2)
            {
                DbUtil.DeleteTable(Db, "TVorgangZuschlagAbzugZeitpunkt_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TVorgangEingangTyp_FixedChoice", "VorgangEingangTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 2)
            {
                DbUtil.DeleteTable(Db, "TVorgangEingangTyp_FixedChoice");
                bRuntimeError = true;
            }

            // Minimum of 3: counts of 1 or 2 trip the check.
            Counter = GetCount(Db, dt, sq, "TPersonBewertung_FixedChoice", "PersonBewertung_FixedChoiceID");
            if (Counter > 0 && Counter < 3)
            {
                DbUtil.DeleteTable(Db, "TPersonBewertung_FixedChoice");
                bRuntimeError = true;
            }

            // Minimum of 8. For example, a table with 7 rows is handed to DeleteTable, while one
            // with 8 or more is kept.
            Counter = GetCount(Db, dt, sq, "TPersonTyp_FixedChoice", "PersonTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 8)
            {
                DbUtil.DeleteTable(Db, "TPersonTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TPersonAdresseTyp_FixedChoice", "PersonAdresseTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 2)
            {
                DbUtil.DeleteTable(Db, "TPersonAdresseTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TArtikelTyp_FixedChoice", "ArtikelTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 8)
            {
                DbUtil.DeleteTable(Db, "TArtikelTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TVorgangStatus_FixedChoice", "VorgangStatus_FixedChoiceID");
            if (Counter > 0 && Counter < 6)
            {
                DbUtil.DeleteTable(Db, "TVorgangStatus_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TVorgangZusaetzeTyp_FixedChoice", "VorgangZusaetzeTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 5)
            {
                DbUtil.DeleteTable(Db, "TVorgangZusaetzeTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TVorgangEingangZusaetzeTyp_FixedChoice", "VorgangEingangZusaetzeTyp_FixedChoiceID");
            // Unlike the other checks this one has no upper bound, so any nonzero count trips it
            // and the table is handed to DeleteTable whenever it holds rows at all.
            if (Counter > 0)
            {
                DbUtil.DeleteTable(Db, "TVorgangEingangZusaetzeTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TVorgangDetailTyp_FixedChoice", "VorgangDetailTyp_FixedChoiceID");
            // Minimum of 13: counts from 1 through 12 trip the check.
            if (Counter > 0 && Counter < 13)
            {
                DbUtil.DeleteTable(Db, "TVorgangDetailTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TBerechnungsGruppe_FixedChoice", "BerechnungsGruppe_FixedChoiceID");
            if (Counter > 0 && Counter < 3)
            {
                DbUtil.DeleteTable(Db, "TBerechnungsGruppe_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TInventurTyp_FixedChoice", "InventurTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 2)
            {
                DbUtil.DeleteTable(Db, "TInventurTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TZahlungsverkehrKontoTyp_FixedChoice", "ZahlungsverkehrKontoTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 6)
            {
                DbUtil.DeleteTable(Db, "TZahlungsverkehrKontoTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TZahlungsverkehrVorgangTyp_FixedChoice", "ZahlungsverkehrVorgangTyp_FixedChoiceID");
            // Minimum of 12: counts from 1 through 11 trip the check.
            if (Counter > 0 && Counter < 12)
            {
                DbUtil.DeleteTable(Db, "TZahlungsverkehrVorgangTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TNummerKodierungTyp_FixedChoice", "NummerKodierungTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 3)
            {
                DbUtil.DeleteTable(Db, "TNummerKodierungTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TVorgangTyp_FixedChoice", "VorgangTyp_FixedChoiceID");
            // Highest minimum among the _FixedChoice tables: any count from 1 to 24 trips the
            // check.
            if (Counter > 0 && Counter < 25)
            {
                DbUtil.DeleteTable(Db, "TVorgangTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TKorrespondenzTyp_FixedChoice", "KorrespondenzTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 8)
            {
                DbUtil.DeleteTable(Db, "TKorrespondenzTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TKorrespondenzTextVorlagenTyp_FixedChoice", "KorrespondenzTextVorlagenTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 2)
            {
                DbUtil.DeleteTable(Db, "TKorrespondenzTextVorlagenTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TKassenBuchDetailTyp_FixedChoice", "KassenBuchDetailTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 5)
            {
                DbUtil.DeleteTable(Db, "TKassenBuchDetailTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TKassenBuchTyp_FixedChoice", "KassenBuchTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 4)
            {
                DbUtil.DeleteTable(Db, "TKassenBuchTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice", "KassenBuchZaehlprotokollZahlungsmittel_FixedChoiceID");
            // Minimum of 15: counts from 1 through 14 trip the check.
            if (Counter > 0 && Counter < 15)
            {
                DbUtil.DeleteTable(Db, "TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TVorgangDatumTyp_FixedChoice", "VorgangDatumTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 5)
            {
                DbUtil.DeleteTable(Db, "TVorgangDatumTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TVorgangMahnungStufe_FixedChoice", "VorgangMahnungStufe_FixedChoiceID");
            if (Counter > 0 && Counter < 5)
            {
                DbUtil.DeleteTable(Db, "TVorgangMahnungStufe_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TVorgangMahnungDetail_FixedChoice", "VorgangMahnungDetail_FixedChoiceID");
            if (Counter > 0 && Counter < 3)
            {
                DbUtil.DeleteTable(Db, "TVorgangMahnungDetail_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TFreieBerechnungsListeTyp_FixedChoice", "FreieBerechnungsListeTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 2)
            {
                DbUtil.DeleteTable(Db, "TFreieBerechnungsListeTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TSettingsEditorTyp_FixedChoice", "SettingsEditorTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 3)
            {
                DbUtil.DeleteTable(Db, "TSettingsEditorTyp_FixedChoice");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TTagesDrucklisteTyp_FixedChoice", "TagesDrucklisteTyp_FixedChoiceID");
            if (Counter > 0 && Counter < 2)
            {
                DbUtil.DeleteTable(Db, "TTagesDrucklisteTyp_FixedChoice");
                bRuntimeError = true;
            }

            #endregion Tabellen auf verwendbare Kennung trimmen

            #region Tabellen auf verwendbare Zusatzfelder trimmen (2)

            // The next two checks apply the same count rule to availability tables rather than
            // _FixedChoice tables.
            Db.SendMessage("Fehler suchen...", "Verfügbare Zusaetze", KitMessageType.Info);

            Counter = GetCount(Db, dt, sq, "TVorgangZusaetzeVerfuegbarFuerVorgangTyp", "VorgangZusaetzeVerfuegbarFuerVorgangTypID");
            // Minimum of 72. For example, 71 rows trip the check, while 72 or more leave the table
            // in place.
            if (Counter > 0 && Counter < 72)
            {
                DbUtil.DeleteTable(Db, "TVorgangZusaetzeVerfuegbarFuerVorgangTyp");
                bRuntimeError = true;
            }

            Counter = GetCount(Db, dt, sq, "TVorgangEingangZusaetzeVerfuegbarFuerVorgangTyp", "VorgangEingangZusaetzeVerfuegbarFuerVorgangTypID");
            if (Counter > 0 && Counter < 2)
            {
                DbUtil.DeleteTable(Db, "TVorgangEingangZusaetzeVerfuegbarFuerVorgangTyp");
                bRuntimeError = true;
            }

            #endregion Tabellen auf verwendbare Zusatzfelder trimmen

            #region Tabellen Beziehungstips trimmen (10x2 = 20)

            // Relationship repairs start here. Unlike the checks above, they change rows directly
            // and do not touch the return flag.
            Db.SendMessage("Fehler suchen...", "Konten Zuordnung (eigene)", KitMessageType.Info);
            // Die eigenen Konten kann nur zur eigenen PersonID passen:
            Db.ExecuteQueryExt("UPDATE TPersonEigenZusaetze INNER JOIN TZahlungsverkehrKonto ON TPersonEigenZusaetze.ZahlungsverkehrKontoID = TZahlungsverkehrKonto.ZahlungsverkehrKontoID SET TPersonEigenZusaetze.ZahlungsverkehrKontoID = Null WHERE (((TPersonEigenZusaetze.PersonID)<>[TZahlungsverkehrKonto].[PersonID]));");

            // Any order whose VorgangBestellArt_FixedChoiceID no longer exists in its choice table
            // is reset to 1. Rows where the column is NULL are not matched, because NULL NOT IN
            // (...) evaluates to unknown in SQL, so empty references stay empty.
            Db.ExecuteQueryExt("UPDATE TVorgang SET TVorgang.VorgangBestellArt_FixedChoiceID = 1 WHERE (((TVorgang.VorgangBestellArt_FixedChoiceID) Not In (Select VorgangBestellArt_FixedChoiceID From TVorgangBestellArt_FixedChoice)));");
            // Same orphan reset to 1 for the payment-type reference of TVorgang; NULL values are
            // again left as they are.
            Db.ExecuteQueryExt("UPDATE TVorgang SET TVorgang.VorgangZahlungsArt_FixedChoiceID = 1 WHERE (((TVorgang.VorgangZahlungsArt_FixedChoiceID) Not In (Select VorgangZahlungsArt_FixedChoiceID From TVorgangZahlungsArt_FixedChoice)));");
            Db.ExecuteQueryExt("UPDATE TVorgang SET TVorgang.VorgangVersandArt_FixedChoiceID = 1 WHERE (((TVorgang.VorgangVersandArt_FixedChoiceID) Not In (Select VorgangVersandArt_FixedChoiceID From TVorgangVersandArt_FixedChoice)));");
            // The next two statements apply the same orphan reset to articles, for the unit and
            // the VAT choice tables.
            Db.ExecuteQueryExt("UPDATE TArtikel SET TArtikel.ArtikelEinheit_FixedChoiceID = 1 WHERE (((TArtikel.ArtikelEinheit_FixedChoiceID) Not In (Select ArtikelEinheit_FixedChoiceID From TArtikelEinheit_FixedChoice)));");
            Db.ExecuteQueryExt("UPDATE TArtikel SET TArtikel.ArtikelMWSt_FixedChoiceID = 1 WHERE (((TArtikel.ArtikelMWSt_FixedChoiceID) Not In (Select ArtikelMWSt_FixedChoiceID From TArtikelMWSt_FixedChoice)));");

            #endregion Tabellen Beziehungstips trimmen

            #region Tabellen Beziehungstips trimmen (Dopplungen)

            // The duplicate search groups by PersonID and group ID and keeps only pairs seen more
            // than once. For example, person 7 assigned to group 2 three times yields one row with
            // a count of 3.
            Db.SendMessage("Fehler suchen...", "Gruppen", KitMessageType.Info);
            sq.Length = 0;
            sq.Append("SELECT TPersonGruppenZuordnung.PersonID, TPersonGruppenZuordnung.PersonGruppe_FixedChoiceID, Count(TPersonGruppenZuordnung.PersonGruppe_FixedChoiceID) AS AnzahlvonPersonGruppe_FixedChoiceID ");
            sq.Append("FROM TPerson INNER JOIN TPersonGruppenZuordnung ON TPerson.PersonID = TPersonGruppenZuordnung.PersonID ");
            sq.Append("GROUP BY TPersonGruppenZuordnung.PersonID, TPersonGruppenZuordnung.PersonGruppe_FixedChoiceID ");
            sq.Append("HAVING (((Count(TPersonGruppenZuordnung.PersonGruppe_FixedChoiceID))>1));");
            // dt is cleared before FillTable, so the result holds only this query's rows and
            // nothing left over from the GetCount checks.
            dt.Clear();
            Db.FillTable(dt, sq.ToString());
            // Each duplicate pair in dt triggers its own detail query into dtDetail, which keeps
            // dt intact while its rows are iterated.
            if (dt != null && dt.Rows.Count > 0)
            {
                // Es gibt welche, die gelöscht werden können:
                for (int Row = 0; Row < dt.Rows.Count; Row++)
                {
                    sq.Length = 0;
                    dtDetail.Clear();
                    sq.Append("SELECT TPersonGruppenZuordnung.PersonGruppenZuordnungID, TPersonGruppenZuordnung.PersonID ");
                    sq.Append("FROM TPersonGruppenZuordnung ");
                    sq.Append("WHERE TPersonGruppenZuordnung.PersonID= ");
                    // PersonID and the group ID are written into the SQL text with ToString, so
                    // both values end up as literals in the statement.
                    sq.Append(dt.Rows[Row]["PersonID"].ToString());
                    sq.Append(" AND TPersonGruppenZuordnung.PersonGruppe_FixedChoiceID= ");
                    sq.Append(dt.Rows[Row]["PersonGruppe_FixedChoiceID"].ToString());
                    sq.Append(" ORDER BY TPersonGruppenZuordnung.PersonGruppenZuordnungID");
                    Db.FillTable(dtDetail, sq.ToString());
                    // Assignments are read in ascending ID order, so row 0 is the oldest and is
                    // kept. Every later assignment for this PersonID and group is deleted. For example, IDs
                    // 4, 9 and 12 leave only 4.
                    if (dtDetail != null && dtDetail.Rows.Count > 1)
                    {
                        // Die erste (kleinste) muß überleben, alle anderen werden gelöscht:
                        for (int Row2 = 1; Row2 < dtDetail.Rows.Count; Row2++)
                        {
                            sq.Length = 0;
                            // The statement names a column in the Access style, but its WHERE
                            // clause matches one assignment ID, so one assignment row is removed
                            // per statement.
                            sq.Append("DELETE TPersonGruppenZuordnung.PersonGruppenZuordnungID ");
                            sq.Append("FROM TPersonGruppenZuordnung ");
                            sq.Append("WHERE TPersonGruppenZuordnung.PersonGruppenZuordnungID= ");
                            sq.Append(dtDetail.Rows[Row2]["PersonGruppenZuordnungID"].ToString());
                            Db.ExecuteQueryExt(sq.ToString());
                        }
                    }
                }
            }

            // Same duplicate cleanup as above, applied to article group assignments: the smallest
            // assignment ID per article and group survives.
            sq.Length = 0;
            sq.Append("SELECT TArtikelGruppenZuordnung.ArtikelID, TArtikelGruppenZuordnung.ArtikelGruppe_FixedChoiceID, Count(TArtikelGruppenZuordnung.ArtikelGruppe_FixedChoiceID) AS AnzahlvonArtikelGruppe_FixedChoiceID ");
            sq.Append("FROM TArtikel INNER JOIN TArtikelGruppenZuordnung ON TArtikel.ArtikelID = TArtikelGruppenZuordnung.ArtikelID ");
            sq.Append("GROUP BY TArtikelGruppenZuordnung.ArtikelID, TArtikelGruppenZuordnung.ArtikelGruppe_FixedChoiceID ");
            sq.Append("HAVING (((Count(TArtikelGruppenZuordnung.ArtikelGruppe_FixedChoiceID))>1));");
            dt.Clear();
            Db.FillTable(dt, sq.ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
                // Es gibt welche, die gelöscht werden können:
                for (int Row = 0; Row < dt.Rows.Count; Row++)
                {
                    sq.Length = 0;
                    dtDetail.Clear();
                    sq.Append("SELECT TArtikelGruppenZuordnung.ArtikelGruppenZuordnungID, TArtikelGruppenZuordnung.ArtikelID ");
                    sq.Append("FROM TArtikelGruppenZuordnung ");
                    sq.Append("WHERE TArtikelGruppenZuordnung.ArtikelID= ");
                    sq.Append(dt.Rows[Row]["ArtikelID"].ToString());
                    sq.Append(" AND TArtikelGruppenZuordnung.ArtikelGruppe_FixedChoiceID= ");
                    sq.Append(dt.Rows[Row]["ArtikelGruppe_FixedChoiceID"].ToString());
                    sq.Append(" ORDER BY TArtikelGruppenZuordnung.ArtikelGruppenZuordnungID");
                    Db.FillTable(dtDetail, sq.ToString());
                    // Row 0 of dtDetail is the lowest assignment ID because the detail query
                    // orders by it, so the loop below starts at index 1 and removes only the later
                    // duplicates.
                    if (dtDetail != null && dtDetail.Rows.Count > 1)
                    {
                        // Die erste (kleinste) muß überleben, alle anderen werden gelöscht:
                        for (int Row2 = 1; Row2 < dtDetail.Rows.Count; Row2++)
                        {
                            sq.Length = 0;
                            sq.Append("DELETE TArtikelGruppenZuordnung.ArtikelGruppenZuordnungID ");
                            sq.Append("FROM TArtikelGruppenZuordnung ");
                            sq.Append("WHERE TArtikelGruppenZuordnung.ArtikelGruppenZuordnungID= ");
                            sq.Append(dtDetail.Rows[Row2]["ArtikelGruppenZuordnungID"].ToString());
                            Db.ExecuteQueryExt(sq.ToString());
                        }
                    }
                }
            }

            #endregion Tabellen Beziehungstips trimmen

            #region Personen ohne Gruppen bekommen einen Kunden-Eintrag, Artikel auch

            // Every person is loaded, and each one lacking an assignment to group 1 gets one. This
            // runs after the duplicate removal, so the insert cannot create a second copy of an
            // existing pair.
            dt.Clear();
            Db.FillTable(dt, "SELECT TPerson.PersonID FROM TPerson");

            if (dt != null && dt.Rows.Count > 0)
            {
                lPersonID = -1;

                for (int Row = 0; Row < dt.Rows.Count; Row++)
                {
                    // The unboxing cast requires the PersonID column to arrive as Int32; any other
                    // type raises InvalidCastException.
                    lPersonID = (int)dt.Rows[Row]["PersonID"];
                    // TestExistance is checked before InsertData, so running the method twice does
                    // not add a second group 1 row for the same person.
                    if (!Db.TestExistance("TPersonGruppenZuordnung", new string[]{"PersonID", "PersonGruppe_FixedChoiceID"}, new object[] { lPersonID, 1 }))
                    {
                        Db.InsertData("TPersonGruppenZuordnung", new string[]{"PersonID", "PersonGruppe_FixedChoiceID"}, new object[] { lPersonID, 1 });
                    }
                }                
            }

            dt.Clear();
            Db.FillTable(dt, "SELECT TArtikel.ArtikelID FROM TArtikel");
            if (dt != null && dt.Rows.Count > 0)
            {
                Db.Open();
                // The column object is fetched once and used as the row indexer inside the loop.
                dcArtikel = dt.Columns["ArtikelID"];
                string [] Fields = new string[] { "ArtikelID", "ArtikelGruppe_FixedChoiceID"};
                // One array is reused for every article: slot 0 is overwritten with each
                // ArticleID, while slot 1 stays at group 1.
                object[] Zuordnung = new object[] { null, 1 };
                // Counter is reused as the loop index here, so its earlier GetCount value is
                // overwritten; the next count check assigns it again before comparing.
                for (Counter = 0; Counter < dt.Rows.Count; Counter++)
                {
                    Zuordnung[0] = dt.Rows[Counter][dcArtikel];
                    if (!Db.TestExistance("TArtikelGruppenZuordnung", Fields, Zuordnung))
                    {
                        Db.InsertData("TArtikelGruppenZuordnung", Fields, Zuordnung);
                    }
                }
            }
            #endregion Personen ohne Gruppen bekommen einen Kunden-Eintrag, Artikel auch

            #region Tabellen Nummernkreise trimmen (10 x Anzahl Kunden)

            Db.SendMessage("Fehler suchen...", "Nummernkreise", KitMessageType.Info);
            dt.Clear();
            sq.Length = 0;
            // Counts persons with PersonTyp_FixedChoiceID 7, and the number-range checks below
            // scale with that count.
            sq.Append("SELECT Count(TPerson.PersonID) AS Anz ");
            sq.Append("FROM TPerson ");
            sq.Append("WHERE (((TPerson.PersonTyp_FixedChoiceID)=7));");
            Db.FillTable(dt, sq.ToString());

            int lAnz = 0;
            
            if (dt != null && dt.Rows.Count > 0)
            {
                // Anz is read into lAnz before the same table is passed to GetCount on the next
                // line. The unboxing cast only succeeds if the count arrives as Int32.
                lAnz = (int)dt.Rows[0]["Anz"];
                Counter = GetCount(Db, dt, sq, "TVorgangNummer", "VorgangNummerID");
                // The threshold is seven rows per counted person. For example, with lAnz 2 a count
                // from 1 to 13 sets the flag. With lAnz 0 the bound is 0, so nothing can trip.
                // This check only sets the flag and deletes nothing.
                if (Counter > 0 && Counter < 7 * lAnz)
                {
                    bRuntimeError = true;
                }

                Counter = GetCount(Db, dt, sq, "TPersonNummer", "PersonNummerID");
                // Three rows per counted person: with lAnz 2, counts from 1 to 5 set the flag.
                if (Counter > 0 && Counter < 3 * lAnz)
                {
                    bRuntimeError = true;
                }
            }

            #endregion Tabellen Nummernkreise trimmen (10 x Anzahl Kunden)

            #region Tabellen Datensätze 'aktiv' machen

            // Die Bar kann nicht geändert werden (auch nicht gelöscht in REV < 5.1.0):
            Db.ExecuteQueryExt("UPDATE TVorgang LEFT JOIN TVorgangZahlungsArt_FixedChoice ON TVorgang.VorgangZahlungsArt_FixedChoiceID = TVorgangZahlungsArt_FixedChoice.VorgangZahlungsArt_FixedChoiceID SET TVorgang.VorgangZahlungsArt_FixedChoiceID = 2 WHERE (((TVorgangZahlungsArt_FixedChoice.VorgangZahlungsArt_FixedChoiceID)=3) AND ((TVorgangZahlungsArt_FixedChoice.Bezeichnung)='Bar') AND ((TVorgangZahlungsArt_FixedChoice.Geloescht)=False) AND ((TVorgang.VorgangZahlungsArt_FixedChoiceID)=3));");
            // Runs after the update above, because that update joins to choice row 3 'Bar' to find
            // the affected orders. Deleting the row first would leave those orders pointing at an
            // ID that no longer exists.
            Db.ExecuteQueryExt("DELETE TVorgangZahlungsArt_FixedChoice.VorgangZahlungsArt_FixedChoiceID, TVorgangZahlungsArt_FixedChoice.Bezeichnung FROM TVorgangZahlungsArt_FixedChoice WHERE (((TVorgangZahlungsArt_FixedChoice.VorgangZahlungsArt_FixedChoiceID)=3) AND ((TVorgangZahlungsArt_FixedChoice.Bezeichnung)='Bar'));");

            // Fills an empty reminder deadline by stage: stage 2 gets 7, stage 3 gets 14, stage 4
            // gets 21 and stage 5 gets 28. Rows of any other stage keep a NULL Frist.
            Db.ExecuteQueryExt("UPDATE TVorgangMahnungDetail_FixedChoice SET TVorgangMahnungDetail_FixedChoice.Frist = 7 WHERE (((TVorgangMahnungDetail_FixedChoice.Frist) Is Null) AND ((TVorgangMahnungDetail_FixedChoice.VorgangMahnungStufe_FixedChoiceID)=2));");
            Db.ExecuteQueryExt("UPDATE TVorgangMahnungDetail_FixedChoice SET TVorgangMahnungDetail_FixedChoice.Frist = 14 WHERE (((TVorgangMahnungDetail_FixedChoice.Frist) Is Null) AND ((TVorgangMahnungDetail_FixedChoice.VorgangMahnungStufe_FixedChoiceID)=3));");
            Db.ExecuteQueryExt("UPDATE TVorgangMahnungDetail_FixedChoice SET TVorgangMahnungDetail_FixedChoice.Frist = 21 WHERE (((TVorgangMahnungDetail_FixedChoice.Frist) Is Null) AND ((TVorgangMahnungDetail_FixedChoice.VorgangMahnungStufe_FixedChoiceID)=4));");
            Db.ExecuteQueryExt("UPDATE TVorgangMahnungDetail_FixedChoice SET TVorgangMahnungDetail_FixedChoice.Frist = 28 WHERE (((TVorgangMahnungDetail_FixedChoice.Frist) Is Null) AND ((TVorgangMahnungDetail_FixedChoice.VorgangMahnungStufe_FixedChoiceID)=5));");
            // The two clamps run after the defaults and keep Frist within 0 to 100. For example,
            // -3 becomes 0 and 150 becomes 100; NULL values match neither comparison.
            Db.ExecuteQueryExt("UPDATE TVorgangMahnungDetail_FixedChoice SET TVorgangMahnungDetail_FixedChoice.Frist = 0 WHERE (((TVorgangMahnungDetail_FixedChoice.Frist)<0));");
            Db.ExecuteQueryExt("UPDATE TVorgangMahnungDetail_FixedChoice SET TVorgangMahnungDetail_FixedChoice.Frist = 100 WHERE (((TVorgangMahnungDetail_FixedChoice.Frist)>100));");

            // A reminder procedure that is NULL or 0 is set to 1, so both empty forms end up with
            // the same value.
            Db.ExecuteQueryExt("UPDATE TVorgangMahnungDetail_FixedChoice SET TVorgangMahnungDetail_FixedChoice.VorgangMahnungVorgehen_FixedChoiceID = 1 WHERE (((TVorgangMahnungDetail_FixedChoice.VorgangMahnungVorgehen_FixedChoiceID) Is Null Or (TVorgangMahnungDetail_FixedChoice.VorgangMahnungVorgehen_FixedChoiceID)=0));");

            // Gelöscht markierte Vorlagen wieder aktiv setzen:
            Db.ExecuteQueryExt("UPDATE TVorgang INNER JOIN TVorgangTyp_FixedChoice ON TVorgang.VorgangTyp_FixedChoiceID = TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID SET TVorgang.Geloescht = False WHERE (((TVorgangTyp_FixedChoice.IsTemplate)=True) AND ((TVorgang.Geloescht)=True));");
            // The next statements apply the same template restore to free calculation lists,
            // inventories, cash books, correspondence, text templates, persons, incoming orders
            // and payment transactions, each joined to its own type table's IsTemplate flag.
            Db.ExecuteQueryExt("UPDATE TFreieBerechnungsListe INNER JOIN TFreieBerechnungsListeTyp_FixedChoice ON TFreieBerechnungsListe.FreieBerechnungsListeTyp_FixedChoiceID = TFreieBerechnungsListeTyp_FixedChoice.FreieBerechnungsListeTyp_FixedChoiceID SET TFreieBerechnungsListe.Geloescht = False WHERE (((TFreieBerechnungsListe.Geloescht)=True) AND ((TFreieBerechnungsListeTyp_FixedChoice.IsTemplate)=True));");
            Db.ExecuteQueryExt("UPDATE TInventur INNER JOIN TInventurTyp_FixedChoice ON TInventur.InventurTyp_FixedChoiceID = TInventurTyp_FixedChoice.InventurTyp_FixedChoiceID SET TInventur.Geloescht = False WHERE (((TInventur.Geloescht)=True) AND ((TInventurTyp_FixedChoice.IsTemplate)=True));");
            Db.ExecuteQueryExt("UPDATE TKassenBuch INNER JOIN TKassenBuchTyp_FixedChoice ON TKassenBuch.KassenBuchTyp_FixedChoiceID = TKassenBuchTyp_FixedChoice.KassenBuchTyp_FixedChoiceID SET TKassenBuch.Geloescht = False WHERE (((TKassenBuch.Geloescht)=True) AND ((TKassenBuchTyp_FixedChoice.IsTemplate)=True));");
            Db.ExecuteQueryExt("UPDATE TKorrespondenz INNER JOIN TKorrespondenzTyp_FixedChoice ON TKorrespondenz.KorrespondenzTyp_FixedChoiceID = TKorrespondenzTyp_FixedChoice.KorrespondenzTyp_FixedChoiceID SET TKorrespondenz.Geloescht = False WHERE (((TKorrespondenz.Geloescht)=True) AND ((TKorrespondenzTyp_FixedChoice.IsTemplate)=True));");
            Db.ExecuteQueryExt("UPDATE TKorrespondenzTextVorlagen INNER JOIN TKorrespondenzTextVorlagenTyp_FixedChoice ON TKorrespondenzTextVorlagen.KorrespondenzTextVorlagenTyp_FixedChoiceID = TKorrespondenzTextVorlagenTyp_FixedChoice.KorrespondenzTextVorlagenTyp_FixedChoiceID SET TKorrespondenzTextVorlagen.Geloescht = False WHERE (((TKorrespondenzTextVorlagen.Geloescht)=True) AND ((TKorrespondenzTextVorlagenTyp_FixedChoice.IsTemplate)=True));");
            Db.ExecuteQueryExt("UPDATE TPerson INNER JOIN TPersonTyp_FixedChoice ON TPerson.PersonTyp_FixedChoiceID = TPersonTyp_FixedChoice.PersonTyp_FixedChoiceID SET TPerson.Geloescht = False WHERE (((TPerson.Geloescht)=True) AND ((TPersonTyp_FixedChoice.IsTemplate)=True));");
            Db.ExecuteQueryExt("UPDATE TVorgangEingang INNER JOIN TVorgangEingangTyp_FixedChoice ON TVorgangEingang.VorgangEingangTyp_FixedChoiceID = TVorgangEingangTyp_FixedChoice.VorgangEingangTyp_FixedChoiceID SET TVorgangEingang.Geloescht = False WHERE (((TVorgangEingang.Geloescht)=True) AND ((TVorgangEingangTyp_FixedChoice.IsTemplate)=True));");
            Db.ExecuteQueryExt("UPDATE TZahlungsverkehrVorgang INNER JOIN TZahlungsverkehrVorgangTyp_FixedChoice ON TZahlungsverkehrVorgang.ZahlungsverkehrVorgangTyp_FixedChoiceID = TZahlungsverkehrVorgangTyp_FixedChoice.ZahlungsverkehrVorgangTyp_FixedChoiceID SET TZahlungsverkehrVorgang.Geloescht = False WHERE (((TZahlungsverkehrVorgang.Geloescht)=True) AND ((TZahlungsverkehrVorgangTyp_FixedChoice.IsTemplate)=True));");

            // Recomputes the discount amount as the pre-discount total times Rabatt. For example,
            // 200 with Rabatt 0.1 gives 20. Only non-template types whose type row is not flagged
            // deleted are included, and only where Rabatt is greater than zero.
            Db.ExecuteQueryExt("UPDATE TVorgangEingang INNER JOIN TVorgangEingangTyp_FixedChoice ON TVorgangEingang.VorgangEingangTyp_FixedChoiceID = TVorgangEingangTyp_FixedChoice.VorgangEingangTyp_FixedChoiceID SET TVorgangEingang.Rabattbetrag = [TVorgangEingang].[BetragGesamtVorRabatt]*[TVorgangEingang].[Rabatt] WHERE (((TVorgangEingangTyp_FixedChoice.IsTemplate)=False) AND ((TVorgangEingangTyp_FixedChoice.Geloescht)=False) AND (Not (TVorgangEingang.Rabatt) Is Null) AND ([Rabatt]>0));");
            // Adds one detail row for each incoming order that has none, using the pre-discount
            // total as gross and the VAT choice's Wert as rate. Orders without a matching VAT
            // choice are skipped because of the inner join.
            Db.ExecuteQueryExt("INSERT INTO TVorgangEingangDetail ( Brutto_Betrag, MWSt, VorgangEingangID ) SELECT TVorgangEingang.BetragGesamtVorRabatt, TArtikelMWSt_FixedChoice.Wert, TVorgangEingang.VorgangEingangID FROM (TVorgangEingang INNER JOIN TArtikelMWSt_FixedChoice ON TVorgangEingang.ArtikelMWSt_FixedChoiceID = TArtikelMWSt_FixedChoice.ArtikelMWSt_FixedChoiceID) LEFT JOIN TVorgangEingangDetail ON TVorgangEingang.VorgangEingangID = TVorgangEingangDetail.VorgangEingangID WHERE (((TVorgangEingangDetail.VorgangEingangID) Is Null));");
            // Runs after the insert above, so the new detail rows also get a net amount. Net is
            // gross divided by one plus the rate: gross 119 with MWSt 0.19 gives 100. Only rows
            // whose net is NULL or 0 and whose type is not a template are changed.
            Db.ExecuteQueryExt("UPDATE (TVorgangEingang LEFT JOIN TVorgangEingangDetail ON TVorgangEingang.VorgangEingangID = TVorgangEingangDetail.VorgangEingangID) INNER JOIN TVorgangEingangTyp_FixedChoice ON TVorgangEingang.VorgangEingangTyp_FixedChoiceID = TVorgangEingangTyp_FixedChoice.VorgangEingangTyp_FixedChoiceID SET TVorgangEingangDetail.Netto_Betrag = [TVorgangEingangDetail].[Brutto_Betrag]/(1+[TVorgangEingangDetail].[MWSt]) WHERE (((TVorgangEingangDetail.Netto_Betrag) Is Null Or (TVorgangEingangDetail.Netto_Betrag)=0) AND ((TVorgangEingangTyp_FixedChoice.IsTemplate)=False));");
            // The concatenation produces "= 1" in the SQL text, giving every cash book detail
            // without a type the type ID 1.
            Db.ExecuteQueryExt("UPDATE TKassenBuchDetail SET TKassenBuchDetail.KassenBuchDetailTyp_FixedChoiceID = " + 1 + " WHERE (((TKassenBuchDetail.KassenBuchDetailTyp_FixedChoiceID) Is Null));");
            // Every detail of a template cash book gets the running number '1', whatever value it
            // held before.
            Db.ExecuteQueryExt("UPDATE (TKassenBuch INNER JOIN TKassenBuchDetail ON TKassenBuch.KassenBuchID = TKassenBuchDetail.KassenBuchID) INNER JOIN TKassenBuchTyp_FixedChoice ON TKassenBuch.KassenBuchTyp_FixedChoiceID = TKassenBuchTyp_FixedChoice.KassenBuchTyp_FixedChoiceID SET TKassenBuchDetail.LaufendeNummer = '1'  WHERE (((TKassenBuchTyp_FixedChoice.IsTemplate)=True));");
            // Detail types 1, 2 and 3 without a calculation group get group 1; rows of other
            // detail types are not touched.
            Db.ExecuteQueryExt("UPDATE TVorgangDetail SET TVorgangDetail.BerechnungsGruppe_FixedChoiceID = 1 WHERE (((TVorgangDetail.BerechnungsGruppe_FixedChoiceID) Is Null) AND ((TVorgangDetail.VorgangDetailTyp_FixedChoiceID)=1 Or (TVorgangDetail.VorgangDetailTyp_FixedChoiceID)=2 Or (TVorgangDetail.VorgangDetailTyp_FixedChoiceID)=3));");
            // Start is set to 0 on every row of both number-range tables, with no condition.
            Db.ExecuteQueryExt("UPDATE TVorgangNummer SET TVorgangNummer.Start = 0;");
            Db.ExecuteQueryExt("UPDATE TPersonNummer SET TPersonNummer.Start = 0;");

            #endregion Tabellen Datensätze 'aktiv' machen

            #region Tabellen Preisfindung Gruppen trimmen

            sq.Length = 0;
            // Groups country lookups by Kuerzel and returns, for each code that appears more than
            // once, the ID that First() picks in that group.
            sq.Append("SELECT TPersonLand_LookUp.Kuerzel, First(TPersonLand_LookUp.PersonLand_LookUpID) AS ErsterWertvonPersonLand_LookUpID, Count(TPersonLand_LookUp.Kuerzel) AS AnzahlvonKuerzel ");
            sq.Append("FROM TPersonLand_LookUp ");
            sq.Append("GROUP BY TPersonLand_LookUp.Kuerzel ");
            sq.Append("HAVING (((Count(TPersonLand_LookUp.Kuerzel))>1));");
            dt.Clear();
            Db.FillTable(dt, sq.ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
                // Es gibt welche, die gelöscht werden können:
                for (int Row = 0; Row < dt.Rows.Count; Row++)
                {
                    // One row is removed per duplicate code on each run. For example, a code
                    // present three times still has two rows afterwards, and a later run removes
                    // one more.
                    sq.Length = 0;
                    sq.Append("DELETE TPersonLand_LookUp.PersonLand_LookUpID ");
                    sq.Append("FROM TPersonLand_LookUp ");
                    sq.Append("WHERE TPersonLand_LookUp.PersonLand_LookUpID= ");
                    sq.Append(dt.Rows[Row]["ErsterWertvonPersonLand_LookUpID"].ToString());
                    Db.ExecuteQueryExt(sq.ToString());
                }
            }

            #endregion Tabellen Preisfindung Gruppen trimmen

            #region Tabellen Vorgang Sondertreatment

            // Reserviert für: Beim Löschen einer Vorlage oder Imports fährt EF offensichtlich neue Nummernkreise hoch:
            Db.ExecuteQueryExt("UPDATE TVorgang INNER JOIN TVorgangTyp_FixedChoice ON TVorgang.VorgangTyp_FixedChoiceID = TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID SET TVorgang.VorgangNummer = Null WHERE (((TVorgangTyp_FixedChoice.IsTemplate)=True) AND (Not (TVorgang.VorgangNummer) Is Null));");

            // Unsichtbare Details von Vorlagen löschen:
            sq.Length = 0;
            // Targets details with Sichtbar False that belong to a Vorgang whose type is a
            // template.
            sq.Append("DELETE TVorgangDetail.*, TVorgangTyp_FixedChoice.IsTemplate, TVorgangDetail.Sichtbar ");
            sq.Append("FROM (TVorgang INNER JOIN TVorgangDetail ON TVorgang.VorgangID = TVorgangDetail.VorgangID) INNER JOIN TVorgangTyp_FixedChoice ON TVorgang.VorgangTyp_FixedChoiceID = TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID ");
            sq.Append("WHERE (((TVorgangTyp_FixedChoice.IsTemplate)=True) AND ((TVorgangDetail.Sichtbar)=False));");
            dtDetail.Clear();
            Db.FillTable(dtDetail, sq.ToString());

            sq.Length = 0;
            // For each template Vorgang that has more than one detail, the query returns the count
            // and the detail ID that Last() picks.
            sq.Append("SELECT TVorgangDetail.VorgangID, Count(TVorgangDetail.VorgangID) AS AnzahlvonVorgangID, Last(TVorgangDetail.VorgangDetailID) AS DetailID ");
            sq.Append("FROM (TVorgang INNER JOIN TVorgangTyp_FixedChoice ON TVorgang.VorgangTyp_FixedChoiceID = TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID) INNER JOIN TVorgangDetail ON TVorgang.VorgangID = TVorgangDetail.VorgangID ");
            sq.Append("WHERE (((TVorgangTyp_FixedChoice.IsTemplate)=True)) ");
            sq.Append("GROUP BY TVorgangDetail.VorgangID ");
            sq.Append("HAVING (((Count(TVorgangDetail.VorgangID))>1));");
            dtDetail.Clear();
            Db.FillTable(dtDetail, sq.ToString());
            if (dtDetail != null && dtDetail.Rows.Count >= 1)
            {
                // Es gibt welche, die gelöscht werden können:
                for (int Row = 0; Row < dtDetail.Rows.Count; Row++)
                {
                    // The HAVING clause already limits rows to counts above 1, so this test
                    // repeats that bound. The cast requires the count column to arrive as Int32.
                    if ((int)dtDetail.Rows[Row]["AnzahlvonVorgangID"] > 1)
                    {
                        sq.Length = 0;
                        sq.Append("DELETE TVorgangDetail.VorgangDetailID ");
                        sq.Append("FROM TVorgangDetail ");
                        sq.Append("WHERE TVorgangDetail.VorgangID= ");
                        sq.Append(dtDetail.Rows[Row]["VorgangID"].ToString());
                        // Removes every detail of that Vorgang except the one returned as
                        // DetailID. For example, if a template has details 10, 11 and 12 and
                        // Last() gives 12, then 10 and 11 are deleted.
                        sq.Append(" AND TVorgangDetail.VorgangDetailID<> ");
                        sq.Append(dtDetail.Rows[Row]["DetailID"].ToString());
                        Db.ExecuteQueryExt(sq.ToString());
                    }
                }
            }

            // Das Schrotten von Vorlagen führte zu leere Daten-Einträge:
            sq.Length = 0;
            sq.Append("DELETE TVorgangDatum.Datum ");
            sq.Append("FROM TVorgangDatum ");
            sq.Append("WHERE (((TVorgangDatum.Datum) Is Null));");
            Db.ExecuteQueryExt(sq.ToString());

            // Bis einschl. REv. 5.1.1 gab es paradoxerweise kein Feld mit Sperrungsdatum:
            sq.Length = 0;
            // Copies Datum into an empty DatumSperrung for non-template orders with status 4, 5 or
            // 6 whose type ID is 11, 13, 15, 17, 27 or 29. Orders that already have a
            // DatumSperrung are left as they are.
            sq.Append("UPDATE TVorgang INNER JOIN TVorgangTyp_FixedChoice ON TVorgang.VorgangTyp_FixedChoiceID = TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID SET TVorgang.DatumSperrung = [TVorgang].[Datum] ");
            sq.Append("WHERE (((TVorgangTyp_FixedChoice.IsTemplate)=False) AND ((TVorgang.VorgangStatus_FixedChoiceID)=4 Or (TVorgang.VorgangStatus_FixedChoiceID)=5 Or (TVorgang.VorgangStatus_FixedChoiceID)=6) AND ((TVorgang.DatumSperrung) Is Null) AND ((TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID)=11 Or (TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID)=13 Or (TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID)=15 Or (TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID)=17 Or (TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID)=27 Or (TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID)=29));");
            Db.ExecuteQueryExt(sq.ToString());


            sq.Length = 0;
            sq.Append("SELECT TVorgangDatum.VorgangID, TVorgangDatum.VorgangDatumTyp_FixedChoiceID, First(TVorgangDatum.VorgangDatumTyp_FixedChoiceID) AS ErsterWertvonVorgangDatumTyp_FixedChoiceID ");
            sq.Append("FROM TVorgangDatum ");
            sq.Append("GROUP BY TVorgangDatum.VorgangID, TVorgangDatum.VorgangDatumTyp_FixedChoiceID ");
            sq.Append("HAVING (((TVorgangDatum.VorgangDatumTyp_FixedChoiceID)>1))");
            dt.Clear();
            Db.FillTable(dt, sq.ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int Row = 0; Row < dt.Rows.Count; Row++)
                {
                    sq.Length = 0;
                    sq.Append("SELECT TVorgangDatum.VorgangID ");
                    sq.Append("FROM TVorgangDatum ");
                    sq.Append("WHERE TVorgangDatum.VorgangID= ");
                    sq.Append(dt.Rows[Row]["ErsterWertvonVorgangDatumTyp_FixedChoiceID"].ToString());
                    Db.ExecuteQueryExt(sq.ToString());
                }
            }


            #endregion Tabellen Vorgang Sondertreatment

            #region Tabellen Kassenbuch und Bezeichnungen nachziehen

            // The statements below fill gaps only for cash books of type 3: currency 1, user 1 and
            // person 5 where those columns are NULL.
            Db.ExecuteQueryExt("UPDATE TKassenBuch SET TKassenBuch.Waehrung_FixedChoiceID = 1 WHERE (((TKassenBuch.KassenBuchTyp_FixedChoiceID)=3) AND ((TKassenBuch.Waehrung_FixedChoiceID) Is Null));");
            Db.ExecuteQueryExt("UPDATE TKassenBuch SET TKassenBuch.BenutzerID = 1 WHERE (((TKassenBuch.KassenBuchTyp_FixedChoiceID)=3) AND ((TKassenBuch.BenutzerID) Is Null));");
            Db.ExecuteQueryExt("UPDATE TKassenBuch SET TKassenBuch.PersonID = 5 WHERE (((TKassenBuch.KassenBuchTyp_FixedChoiceID)=3) AND ((TKassenBuch.PersonID) Is Null));");
            // DatumStart comes from TouchDate when it exists; the next statement uses Now() only
            // where TouchDate is NULL. Because the two conditions do not overlap, each empty
            // DatumStart is filled by exactly one of them.
            Db.ExecuteQueryExt("UPDATE TKassenBuch SET TKassenBuch.DatumStart = [TKassenBuch].[TouchDate] WHERE (((TKassenBuch.DatumStart) Is Null) AND ((TKassenBuch.KassenBuchTyp_FixedChoiceID)=3) AND (Not (TKassenBuch.TouchDate) Is Null));");
            Db.ExecuteQueryExt("UPDATE TKassenBuch SET TKassenBuch.DatumStart = Now() WHERE (((TKassenBuch.DatumStart) Is Null) AND ((TKassenBuch.KassenBuchTyp_FixedChoiceID)=3) AND ((TKassenBuch.TouchDate) Is Null));");
            // Sets the reminder stage of every reminder from its detail choice, with no WHERE
            // clause, so existing stage values are overwritten as well.
            Db.ExecuteQueryExt("UPDATE TVorgangMahnung INNER JOIN TVorgangMahnungDetail_FixedChoice ON TVorgangMahnung.VorgangMahnungDetail_FixedChoiceID = TVorgangMahnungDetail_FixedChoice.VorgangMahnungDetail_FixedChoiceID SET TVorgangMahnung.VorgangMahnungStufe_FixedChoiceID = [TVorgangMahnungDetail_FixedChoice].[VorgangMahnungStufe_FixedChoiceID];");
            // The person price group with the same ID as an article price group takes over that
            // group's Bezeichnung, keeping the two labels in line.
            Db.ExecuteQueryExt("UPDATE TPersonPreisGruppe_FixedChoice INNER JOIN TArtikelPreisGruppe_FixedChoice ON TPersonPreisGruppe_FixedChoice.PersonPreisGruppe_FixedChoiceID = TArtikelPreisGruppe_FixedChoice.ArtikelPreisGruppe_FixedChoiceID SET TPersonPreisGruppe_FixedChoice.Bezeichnung = [TArtikelPreisGruppe_FixedChoice].[Bezeichnung];");

            #endregion Tabellen Kassenbuch und Bezeichnungen nachziehen

            // True when any count check or number-range check tripped, even though the repair
            // statements after them ran in every case.
            return bRuntimeError;
        }

        #endregion Methods
    }
}
