/*
 * Derives an article's sales prices per price group from one base price, kept as paired net and
 * gross values. GetPreisGruppenInfos loads the default rows of the requested groups.
 * GetPreisGruppeRow and GetPreisGruppenRows find or create the article's rows in the sales-price
 * table and settle the percentage stored on them. GetBaseVKs takes the base from a purchase row
 * (purchase price plus margin) or, failing that, back-calculates it from an existing sales row.
 * CalculatePreisGruppen then multiplies that base by each row's percentage, optionally rounding
 * one side to a price step and recomputing the other through the VAT rate. Columns are found by
 * mapped names through DataColumnParser and read through GetValueFromRow, which keeps the caller's
 * preset value when a cell cannot be read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.Constants;

namespace IxvoTia.Wo5.Artikel
{
    internal static class ArtikelDiskretCalculator
    {
        /// <summary>
        /// Decides between two values of the same type. GetBaseVKsFromVKs passes a stored net and
        /// gross price and reads true as "derive from net";
        /// UseNettoToBruttoCallbackHandler.Callback fits this shape.
        /// </summary>
        internal delegate bool ValidationCallback<ValType>(ValType Value1, ValType Value2);
        /// <summary>
        /// Maps a price and a VAT rate to the counterpart price; PreisGruppeNettoToBrutto and
        /// PreisGruppeBruttoToNetto have this shape.
        /// </summary>
        internal delegate ValType PreisGruppeCalculator<ValType>(ValType Source, ValType MWSt);
        /// <summary>
        /// Price steps for rounding. Each member's DefaultValue is the factor CalculatePreisGruppen
        /// multiplies by before rounding to zero places and divides by afterwards, so the step is
        /// its reciprocal; Description holds the display text.
        /// </summary>
        public enum RoundingShifts : int
        {
            /// <summary>
            /// The factor 0 is never applied, because CalculatePreisGruppen rounds only for members
            /// other than KeineRundung, which also keeps it from dividing by zero.
            /// </summary>
            [DefaultValue(0D)]
            [Description("Standard")]
            KeineRundung = 0,

            [Description("Ganzzahlig 1er Schritte")]
            [DefaultValue(1D)]
            VolleEuro = 1,

            [Description("Erste Nachkommastelle 0,1er Schritte")]
            [DefaultValue(10D)]
            ZehnCent = 2,

            /// <summary>
            /// Factor 2 gives 0.5 steps: a net price of 12.37 becomes 24.74, is rounded at zero
            /// places (to 25 when rounding to nearest) and divided by 2, giving 12.50.
            /// </summary>
            [Description("Erste Nachkommastelle 0,5er Schritte")]
            [DefaultValue(2D)]
            FünfzigCent = 3,

            [Description("Erste Nachkommastelle 0,2er Schritte")]
            [DefaultValue(5D)]
            ZwanzigCent = 4,

            [Description("Zweite Nachkommastelle 0,01er Schritte")]
            [DefaultValue(100D)]
            EinCent = 5,

            [Description("Zweite Nachkommastelle 0,05er Schritte")]
            [DefaultValue(20D)]
            FünfCent = 6,

            [Description("Zweite Nachkommastelle 0,02er Schritte")]
            [DefaultValue(50D)]
            ZweiCent = 7,

            [Description("Zweite Nachkommastelle 0,25er Schritte")]
            [DefaultValue(4D)]
            FünfundzwanzigCent = 8
        }
        /// <summary>
        /// Flags for GetPreisGruppeRow, combined with |. The two low bits choose how the percentage
        /// is treated, while 4 and 8 control creating missing rows.
        /// </summary>
        internal enum GetPreisGruppeOptions : int
        {
            /// <summary>
            /// With both low bits clear, an existing readable percentage is kept and only a missing
            /// or unreadable one receives the default.
            /// </summary>
            SetPercentageIfEmpty = 0,
            /// <summary>
            /// Value 3 sets both comparison bits. GetPreisGruppeRow masks the options with 3 and
            /// treats this combination as "always overwrite", not as "less or more"; for example
            /// CreateNewIfMissing | SetPercentage is 7, masks to 3 and overwrites.
            /// </summary>
            SetPercentage = 3,
            /// <summary>
            /// Raises the stored percentage to the default only when it is lower: stored 1.2 with
            /// default 1.3 becomes 1.3, while stored 1.5 stays.
            /// </summary>
            SetPercentageIfOldIsLess = 0x1,
            SetPercentageIfOldIsMore = 0x2,
            /// <summary>
            /// Without this flag, a group that has no row yields null.
            /// </summary>
            CreateNewIfMissing = 0x4,
            /// <summary>
            /// Only matters together with CreateNewIfMissing; without it a created row is filled in
            /// but stays detached, not part of tableVKs.Rows.
            /// </summary>
            AddNewRowsToTable = 0x8,
            /// <summary>
            /// The names the article batch uses: only the article id finds the rows (a missing
            /// percentage is filled), with percentages the given ones are written, missing rows
            /// are created and added to the table so that they are saved.
            /// </summary>
            OnlyArtikelId = SetPercentageIfEmpty,
            WithPercentages = SetPercentage,
            IncludeCreateMissing = CreateNewIfMissing,
            IncludeMissingQueryExtension = AddNewRowsToTable
        }
        /// <summary>
        /// Supplies a ValidationCallback&lt;decimal&gt; for GetBaseVKsFromVKs that settles whether
        /// a stored net/gross pair is read from the net side. The fields are set in the constructor
        /// but are not read-only, so they can be changed between calls.
        /// </summary>
        internal sealed class UseNettoToBruttoCallbackHandler
        {
            internal bool UseMessageBox;
            internal bool DefaultWhenNoMessageBox;
            internal decimal MWSt;
            /// <summary>
            /// Null until a question has been shown; afterwards holds whether the last answer was
            /// Yes.
            /// </summary>
            internal bool? LastMessageBoxDescision;
            internal int DecimalPlaces;
            public UseNettoToBruttoCallbackHandler(decimal MWSt, int DecimalPlaces, bool UseMessageBox, bool DefaultWhenNoMessageBox)
            {
                this.MWSt = MWSt;
                this.UseMessageBox = UseMessageBox;
                this.DefaultWhenNoMessageBox = DefaultWhenNoMessageBox;
                this.LastMessageBoxDescision = null;
                this.DecimalPlaces = DecimalPlaces;
            }
            /// <summary>
            /// Returns true for "calculate from net". A disabled dialog, or a pair that already
            /// agrees within the precision, yields DefaultWhenNoMessageBox without asking;
            /// otherwise the user is asked on every call.
            /// </summary>
            public bool Callback(decimal Netto, decimal Brutto)
            {
                if (this.UseMessageBox)
                {
                    decimal Delta = Math.Abs(Calculations.NettoToBrutto(Netto, this.MWSt) - Brutto);
                    // The tolerance is one unit of the last decimal place. With DecimalPlaces 2 it
                    // is 0.01, so a computed gross of 11.904 against a stored 11.90 (delta 0.004)
                    // counts as consistent, while 11.95 against 11.90 does not.
                    if (Delta < (decimal)Math.Pow(10, -DecimalPlaces))
                        return DefaultWhenNoMessageBox;
                    // The assignment records the answer, and .Value unwraps the same answer as the
                    // return value.
                    return (this.LastMessageBoxDescision = System.Windows.Forms.MessageBox.Show("Berechnung von Netto nach Brutto durchführen?", "Preisberechnung - Richtung", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes).Value;
                }
                else
                {
                    return this.DefaultWhenNoMessageBox;
                }
            }
        }
        /// <summary>
        /// Den Wert aus einer bestimmten Spalte interpretieren
        /// </summary>
        /// <typeparam name="ValType">Der Wert Typ</typeparam>
        /// <param name="row">Die Zeile</param>
        /// <param name="MappedName">Der Name in der ColMap Klasse</param>
        /// <param name="Value">Der Wert</param>
        /// <returns></returns>
        internal static bool GetValueFromRow<ValType>(DataRow row, string MappedName, ref ValType Value)
        {
            // A null row yields false and leaves Value unchanged, like the other failures in the
            // overload below.
            if (row != null)
            {
                return GetValueFromRow<ValType>(row, DataColumnParser.FindColumn(MappedName, row.Table), ref Value);
            }
            else
                return false;
        }
        /// <summary>
        /// Reads a cell into Value and returns true only when the cell already has type ValType or
        /// converts to it. DBNull, non-convertible values and failed conversions return false with
        /// Value untouched, which is why callers preset defaults such as 0 or 1.
        /// </summary>
        internal static bool GetValueFromRow<ValType>(DataRow row, DataColumn Column, ref ValType Value)
        {
            if (row != null)
            {
                object ColumnValue = row[Column];
                if (ColumnValue is ValType)
                {
                    Value = (ValType)ColumnValue;
                    return true;
                }
                if (ColumnValue != null)
                {
                    if (typeof(ValType).IsAssignableFrom(ColumnValue.GetType()))
                    {
                        Value = (ValType)ColumnValue;
                    }
                    else
                    {
                        // Excluding DBNull makes an empty cell count as missing rather than as a
                        // converted value.
                        if (ColumnValue is IConvertible && !Convert.IsDBNull(ColumnValue))
                        {
                            try
                            {
                                // Covers numeric type mismatches, e.g. a double 1.5 written by
                                // GetPreisGruppeRow is read back as decimal 1.5m. Any conversion
                                // exception is swallowed and reported as false.
                                Value = (ValType)Convert.ChangeType(ColumnValue, typeof(ValType));
                                return true;
                            }
                            catch { }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Eine Preisgruppen Zeile aus der Preisgruppen Tabelle herholen.
        /// Eventuell wird der Prozentsatz dieser Preisgruppe eine Preisgruppe gesetzt oder erhöht.
        /// </summary>
        /// <param name="tableVKs">Die Tabelle der Preisgruppen</param>
        /// <param name="Preisgruppe">Die Gruppe</param>
        /// <param name="DefaultPercentage">Der Standardwert mit dem der Prozentsatz gesetzt wird</param>
        /// <param name="Options">
        /// *SetPercentage: setzt den Prozentsatz auf den Standardwert<para />
        /// *SetPercentageIfOldIsLess: setzt den Prozentsatz auf den Standardwert, wenn der vorhandene Wert kleiner ist <para />
        /// *SetPercentageIfOldIsMore: setzt den Prozentsatz auf den Standardwert, wenn der vorhandene Wert größer ist<para />
        /// </param>
        /// <returns>Die Zeile oder null wenn es die Zeile nicht gibt.</returns>
        internal static DataRow GetPreisGruppeRow(TypedTableTypedKey<TArtikel, int> ArtikelID, DataTable tableVKs, TArtikelPreisGruppe_FixedChoice.ID Preisgruppe, double DefaultPercentage, GetPreisGruppeOptions Options)
        {
            // The argument checks throw, but a required column missing further down makes the
            // method return null instead.
            if (tableVKs == null)
                throw new ArgumentNullException("VKTable ist null!");
            if (ArtikelID == null)
                throw new ArgumentNullException("ArtikelID ist null!");

            DataColumn colFK = DataColumnParser.FindColumn("Artikel", tableVKs);
            if (colFK == null)
                return null;
            DataColumn colPreisGruppenID = DataColumnParser.FindColumn("ArtikelPreisGruppe", tableVKs);
            if (colPreisGruppenID == null)
                return null;
            DataColumn colPercentage = DataColumnParser.FindColumn(ColMap_VKProcOfEK, tableVKs);
            if (colPercentage == null)
                return null;

            // The filter combines the article key and the group's integer value, e.g. "[<article
            // column>]=42 AND [<group column>]=3". CurrentRows excludes deleted rows, so they are
            // not reused. When several rows match, the first one is taken.
            DataRow[] rows = tableVKs.Select(string.Format("[{0}]={1} AND [{2}]={3}", colFK.ColumnName, ArtikelID.TypedKey, colPreisGruppenID.ColumnName, (int)Preisgruppe), null, DataViewRowState.CurrentRows);
            DataRow row = null;
            if (rows.Length == 0)
            {
                // A new row gets only the foreign key and the group. Its percentage is empty
                // unless the column defines a default value, in which case the default percentage
                // below is written in every mode.
                if ((Options & GetPreisGruppeOptions.CreateNewIfMissing) == GetPreisGruppeOptions.CreateNewIfMissing)
                {
                    row = tableVKs.NewRow();
                    row[colFK] = ArtikelID.TypedKey;
                    row[colPreisGruppenID] = (int)Preisgruppe;
                    if ((Options & GetPreisGruppeOptions.AddNewRowsToTable) == GetPreisGruppeOptions.AddNewRowsToTable)
                    {
                        tableVKs.Rows.Add(row);
                    }
                }
                else
                    return null;
            }
            else
                row = rows[0];
            // Starts at the default and is overwritten only when the stored cell is readable.
            double percentage = DefaultPercentage;
            // Masking with SetPercentage (3) isolates the percentage mode, so the creation bits 4
            // and 8 do not affect it.
            switch (Options & GetPreisGruppeOptions.SetPercentage)
            {
                case GetPreisGruppeOptions.SetPercentage:
                    row[colPercentage] = DefaultPercentage;
                    break;
                default:
                    // An empty or unreadable percentage is replaced by the default whatever the
                    // comparison mode.
                    if (!GetValueFromRow<double>(row, colPercentage, ref percentage))
                    {
                        row[colPercentage] = DefaultPercentage;
                    }
                    else if ((Options & GetPreisGruppeOptions.SetPercentage) == GetPreisGruppeOptions.SetPercentageIfOldIsLess)
                    {
                        if (percentage < DefaultPercentage)
                            row[colPercentage] = DefaultPercentage;
                    }
                    else if ((Options & GetPreisGruppeOptions.SetPercentage) == GetPreisGruppeOptions.SetPercentageIfOldIsMore)
                    {
                        // Lowers the value to the default only when the stored value is higher.
                        // Mode 0 matches neither branch and leaves a readable value unchanged.
                        if (percentage > DefaultPercentage)
                            row[colPercentage] = DefaultPercentage;
                    }
                    break;
            }
            // The row is returned even when it was just created and not added to the table.
            return row;
        }

        /// <summary>
        /// Calls GetPreisGruppeRow once per group, with that group's percentage as the default.
        /// Groups without a row, and without creation, are dropped, so the result can be shorter
        /// than the input and positions need not match.
        /// </summary>
        internal static DataRow[] GetPreisGruppenRows(TypedTableTypedKey<TArtikel, int> ArtikelID, DataTable tableVKs, KeyValuePair<TArtikelPreisGruppe_FixedChoice.ID, double>[] PreisgruppenInfos, GetPreisGruppeOptions Options)
        {
            List<DataRow> Rows = new List<DataRow>();
            foreach (KeyValuePair<TArtikelPreisGruppe_FixedChoice.ID, double> PreisgruppenPercentageInfo in PreisgruppenInfos)
            {
                DataRow PGRow = GetPreisGruppeRow(ArtikelID, tableVKs, PreisgruppenPercentageInfo.Key, PreisgruppenPercentageInfo.Value, Options);
                if (PGRow != null)
                    Rows.Add(PGRow);
            }
            return Rows.ToArray();
        }

        /// <summary>
        /// Returns the default rows of the requested groups sorted by group id, or null when no
        /// groups are given. A passed table is used only when its Namespace equals the full type
        /// name of TArtikelPreisGruppe_FixedChoice; any other table, or null, leads to a database
        /// query.
        /// </summary>
        internal static DataRow[] GetPreisGruppenInfos(TArtikelPreisGruppe_FixedChoice.ID[] Gruppen, DataTable PreisgruppenDefaults)
        {
            if (PreisgruppenDefaults != null && string.Equals(PreisgruppenDefaults.Namespace, typeof(TArtikelPreisGruppe_FixedChoice).FullName))
            {
                if (Gruppen != null && Gruppen.Length > 0)
                {
                    StringBuilder strSelect = new StringBuilder();
                    // The IN list is built from the enum's integer values, e.g. groups 2 and 5
                    // give "[ArtikelPreisGruppe_FixedChoiceID] IN (2,5)".
                    strSelect.Append("[ArtikelPreisGruppe_FixedChoiceID] IN (").Append((int)Gruppen[0]);
                    for (int i = 1; i < Gruppen.Length; i++)
                    {
                        strSelect.Append(',').Append((int)Gruppen[i]);
                    }
                    strSelect.Append(')');
                    return PreisgruppenDefaults.Select(strSelect.ToString(), "[ArtikelPreisGruppe_FixedChoiceID]");
                }
            }
            else
            {
                if (Gruppen != null && Gruppen.Length > 0)
                {
                    StringBuilder strQuery = new StringBuilder("SELECT * FROM TArtikelPreisGruppe_FixedChoice WHERE [ArtikelPreisGruppe_FixedChoiceID] IN (");
                    strQuery.Append((int)Gruppen[0]);
                    for (int i = 1; i < Gruppen.Length; i++)
                    {
                        strQuery.Append(',').Append((int)Gruppen[i]);
                    }
                    strQuery.Append(')');
                    DataTable table;
                    // The access object is disposed right after the query; the returned table is
                    // used afterwards and sorted in memory by Select.
                    using (IDbAccessHelpers access = DbManager.CreateMainDbAccess("ArtDClc_GPGrInf"))
                    {
                        table = access.DbQueryTable(strQuery.ToString());
                    }
                    return table.Select(null, "[ArtikelPreisGruppe_FixedChoiceID]");
                }
            }
            // Reached in either branch when Gruppen is null or empty.
            return null;
        }

        /// <summary>
        /// This wrapper and the next one match PreisGruppeCalculator&lt;decimal&gt; and forward to
        /// Calculations.
        /// </summary>
        internal static decimal PreisGruppeNettoToBrutto(decimal Netto, decimal MWSt)
        {
            return Calculations.NettoToBrutto(Netto, MWSt);
        }
        internal static decimal PreisGruppeBruttoToNetto(decimal Brutto, decimal MWSt)
        {
            return Calculations.BruttoToNetto(Brutto, MWSt);
        }
        /// <summary>
        /// Finds the base prices first, then applies them to the group rows without rounding.
        /// </summary>
        internal static void CalculatePreisGruppen(TypedTableTypedKey<TArtikel, int> ArtikelID, DataRow rowEK, DataTable tableVKs, decimal MWSt, ValidationCallback<decimal> UseNettoToBruttoForGettingVKBase, DataRow[] rowsPreisgruppen)
        {
            decimal BaseNetto;
            decimal BaseBrutto;
            GetBaseVKs(ArtikelID, rowEK, tableVKs, MWSt, UseNettoToBruttoForGettingVKBase, out BaseNetto, out BaseBrutto);
            CalculatePreisGruppen(BaseNetto, BaseBrutto, rowsPreisgruppen);
        }
        /// <summary>
        /// Passes MWSt 0 together with KeineRundung. The rate is used only when rounding, so here
        /// it has no effect.
        /// </summary>
        internal static void CalculatePreisGruppen(decimal BaseNetto, decimal BaseBrutto, DataRow[] rowsPreisgruppen)
        {
            CalculatePreisGruppen(BaseNetto, BaseBrutto, rowsPreisgruppen, 0, RoundingShifts.KeineRundung, true);
        }
        /// <summary>
        /// For each non-null row with a readable percentage, net and gross are scaled separately
        /// from the base. Rows with an unreadable percentage are skipped and keep their prices.
        /// </summary>
        internal static void CalculatePreisGruppen(decimal BaseNetto, decimal BaseBrutto, DataRow[] rowsPreisgruppen, decimal MWSt, RoundingShifts RoundingType, bool ApplyRoundingToNetto)
        {
            bool Round = (RoundingType != RoundingShifts.KeineRundung);
            // EnumProperties supplies the DefaultValue attribute's double from RoundingShifts,
            // which becomes the decimal factor; for KeineRundung it is 0 and never applied.
            decimal Shifter = (decimal)(double)EnumProperties<RoundingShifts>.GetDefaultValue(RoundingType);
            foreach (DataRow rowPreisGruppe in rowsPreisgruppen)
            {
                if (rowPreisGruppe != null)
                {
                    decimal PercentPreisgruppe = 1;
                    // The preset 1 never reaches the calculation, because a failed read skips the
                    // row.
                    bool ColPercent_PreisGruppe = GetValueFromRow<decimal>(rowPreisGruppe, ColMap_VKProcOfEK, ref PercentPreisgruppe);
                    if (ColPercent_PreisGruppe)
                    {
                        decimal Netto, Brutto;
                        CalculatePreisGruppe(BaseNetto, BaseBrutto, PercentPreisgruppe, out Netto, out Brutto);
                        if (Round)
                        {
                            // Only one side is rounded; the other is recomputed from it with MWSt
                            // so the pair stays consistent, which means the recomputed side
                            // usually does not land on the step.
                            if (ApplyRoundingToNetto)
                            {
                                Netto = Calculations.Round(Netto * Shifter, 0) / Shifter;
                                Brutto = Calculations.NettoToBrutto(Netto, MWSt);
                            }
                            else
                            {
                                Brutto = Calculations.Round(Brutto * Shifter, 0) / Shifter;
                                Netto = Calculations.BruttoToNetto(Brutto, MWSt);
                            }
                        }
                        // Columns are looked up by name in each row's own table, so the rows may
                        // come from different tables.
                        rowPreisGruppe[DataColumnParser.FindColumn(ColMap_VKNetto, rowPreisGruppe.Table)] = Netto;
                        rowPreisGruppe[DataColumnParser.FindColumn(ColMap_VKBrutto, rowPreisGruppe.Table)] = Brutto;
                    }
                }
            }
        }

        /// <summary>
        /// Example: base net 10 and gross 11.90 with percentage 1.25 give 12.50 and 14.875; no
        /// rounding happens here.
        /// </summary>
        internal static void CalculatePreisGruppe(decimal BaseNetto, decimal BaseBrutto, decimal PercentPreisgruppe, out decimal Netto, out decimal Brutto)
        {
            Netto = BaseNetto * PercentPreisgruppe;
            Brutto = BaseBrutto * PercentPreisgruppe;
        }
        //Mapping columns
        private const string ColMap_EK = ColMap_VKNetto;
        private const string ColMap_Marge = "Marge";
        /// <summary>
        /// ColMap_EK refers to this constant, so the purchase price is read from the purchase row's
        /// column matched by "Netto".
        /// </summary>
        private const string ColMap_VKNetto = "Netto";
        private const string ColMap_VKBrutto = "Brutto";
        private const string ColMap_VKProcOfEK = "Prozent";
        /// <summary>
        /// Net base is the purchase price plus margin, and gross is derived from it with MWSt;
        /// purchase 8 and margin 2 give a base net of 10. Without a purchase row, with an
        /// unreadable purchase price, or when price and margin are both 0, the base comes from the
        /// article's sales rows instead.
        /// </summary>
        internal static void GetBaseVKs(TypedTableTypedKey<TArtikel, int> ArtikelID, DataRow rowEK, DataTable tableVKs, decimal MWSt, ValidationCallback<decimal> UseNettoToBruttoForGettingVKBase, out decimal BaseNetto, out decimal BaseBrutto)
        {
            if (rowEK == null)
            {
                GetBaseVKsFromVKs(ArtikelID, tableVKs, MWSt, UseNettoToBruttoForGettingVKBase, out BaseNetto, out BaseBrutto);
                return;
            }
            decimal netto = 0;
            bool Ok = GetValueFromRow<decimal>(rowEK, ColMap_EK, ref netto);
            decimal marge = 0;
            // The read result is ignored, so an unreadable margin counts as 0.
            GetValueFromRow<decimal>(rowEK, ColMap_Marge, ref marge);
            // A price of 0 with a margin of 3 still counts and yields a base net of 3.
            if ((netto == 0 && marge == 0) || !Ok)
            {
                GetBaseVKsFromVKs(ArtikelID, tableVKs, MWSt, UseNettoToBruttoForGettingVKBase, out BaseNetto, out BaseBrutto);
                return;
            }
            BaseNetto = netto + marge;
            BaseBrutto = Calculations.NettoToBrutto(BaseNetto, MWSt);
        }

        /// <summary>
        /// Back-calculates the base from the article's first sales row, in group-column order, that
        /// has a net or gross price. The price is divided by the row's percentage and the other
        /// side follows via MWSt; both outputs stay 0 when no row has a price.
        /// </summary>
        private static void GetBaseVKsFromVKs(TypedTableTypedKey<TArtikel, int> ArtikelID, DataTable tableVKs, decimal MWSt, ValidationCallback<decimal> UseNettoToBruttoForGettingVKBase, out decimal BaseNetto, out decimal BaseBrutto)
        {
            BaseNetto = 0;
            BaseBrutto = 0;
            DataColumn colNetto = DataColumnParser.FindColumn(ColMap_VKNetto, tableVKs);
            DataColumn colBrutto = DataColumnParser.FindColumn(ColMap_VKBrutto, tableVKs);
            DataColumn colPercentage = DataColumnParser.FindColumn(ColMap_VKProcOfEK, tableVKs);
            DataColumn colFK = DataColumnParser.FindColumn("Artikel", tableVKs);
            DataColumn colPreisGruppenID = DataColumnParser.FindColumn("ArtikelPreisGruppe", tableVKs);
            // Sorting ascending by the group column makes the choice repeatable: the lowest group
            // with a price wins.
            foreach (DataRow row in tableVKs.Select(string.Format("[{0}]={1}", colFK.ColumnName, ArtikelID.TypedKey), colPreisGruppenID.ColumnName, DataViewRowState.CurrentRows))
            {
                decimal _netto = 0;
                bool hasNetto = GetValueFromRow<decimal>(row, colNetto, ref _netto);

                decimal _brutto = 0;
                bool hasBrutto = GetValueFromRow<decimal>(row, colBrutto, ref _brutto);

                decimal percent = 1;
                bool hasPercent = GetValueFromRow<decimal>(row, colPercentage, ref percent);
                // A row without a readable percentage aborts the whole calculation, even if a
                // later row could be used, because this check runs before the price checks.
                if (!hasPercent)
                {
                    throw new InvalidDataException("Prozent von Einkauf+Zuschlag wurde nicht gesetzt oder versehentlich gelöscht! In diesem Context liegen nicht genügend information vor um die Daten wieder herzustellen!");
                }
                if (hasNetto)
                {
                    if (hasBrutto)
                    {
                        // Net wins if gross is 0, or if net is non-zero and the callback is absent
                        // or agrees; otherwise gross is used. When both are 0, net wins and the
                        // base is 0.
                        if (_brutto == 0 || (_netto != 0 && (UseNettoToBruttoForGettingVKBase == null || UseNettoToBruttoForGettingVKBase(_netto, _brutto))))
                        {
                            // E.g. net 12.50 at percentage 1.25 gives a base net of 10.
                            BaseNetto = _netto / percent;
                            BaseBrutto = Calculations.NettoToBrutto(BaseNetto, MWSt);
                        }
                        else
                        {
                            BaseBrutto = _brutto / percent;
                            BaseNetto = Calculations.BruttoToNetto(BaseBrutto, MWSt);
                        }
                        return;
                    }
                    else
                    {
                        BaseNetto = _netto / percent;
                        BaseBrutto = Calculations.NettoToBrutto(BaseNetto, MWSt);
                        return;
                    }
                }
                else
                {
                    // A row with neither price is skipped and the loop moves on to the next group.
                    if (hasBrutto)
                    {
                        BaseBrutto = _brutto / percent;
                        BaseNetto = Calculations.BruttoToNetto(BaseBrutto, MWSt);
                        return;
                    }
                }

            }
            // Reached only when no row had a price, leaving both bases at 0.
            return;
        }
    }
}
