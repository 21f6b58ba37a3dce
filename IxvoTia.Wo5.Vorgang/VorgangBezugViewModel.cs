/*
 * Shows a dialog for choosing an existing process ("Vorgang") from a grid whose DataSource is a
 * BindingSource over a DataTable, and confirms the choice with OK or a row double-click. InitGUI
 * must run after that DataSource is set: it points the search bar at the table's "_Search" column
 * and fills the preselect bar with fourteen date presets, each stored under the key "_". Whenever
 * the search text or the chosen preset changes, the refresh handler rebuilds the BindingSource's
 * Filter as "[_Search] AND (preset expression)", so a row must pass both. The three option
 * checkboxes are saved and restored through a memento that packs them into a BitVector32.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using System.Windows.Forms;


using SimmoTech.Utils.Serialization;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Memento;


using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Vorgang
{
    /// <summary>
    /// Benutzeroberfläche für das Übernehmen von Daten aus einem bestehendem Vorgang
    /// </summary>
    public sealed partial class VorgangBezug : KryptonForm
    { 
        /// <summary>
        /// Key is the lookup for the preset condition in the refresh handler; InitGUI stores every
        /// condition under the literal "_", so the two must stay equal or the lookup finds no
        /// condition.
        /// </summary>
        private const string Key = "_";

        public VorgangBezug()
        {
            // Layout is suspended while the designer code runs, then the form switches from the
            // designer's Inherit mode to Dpi scaling against a 96 DPI base, so the fixed pixel
            // positions grow with the display DPI.
            SuspendLayout();
            InitializeComponent();
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ResumeLayout(false);

            // The preselect combo shows no edit button, so its ApplyPreselect event, wired in the
            // designer, is not raised by that button.
            okPreselectBar1.OkComboBoxPreselect.ShowEditButton = false;
            DGVVorgaenge.CellDoubleClick += new DataGridViewCellEventHandler(DGVVorgaenge_CellDoubleClick);
        }

        /// <summary>
        /// Double-clicking a row confirms the selection just like the OK button. Header cells,
        /// where the row index is -1, are ignored.
        /// </summary>
        void DGVVorgaenge_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            // Setting DialogResult on a modally shown form closes it with that result, the same as
            // pressing BtnOk.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Memento holding the three option checkbox flags of the dialog, serialized by hand
        /// through the owned-data interfaces.
        /// </summary>
        private sealed class VorgangBezugUserSettings : NeitherNestedNorInternalDataMemento, IOwnedDataSerializableAndRecreatable, IOwnedDataSerializable, ISerializationDataNesting
        {
            /// <summary>
            /// These are bit masks, not indexes: BitVector32's int indexer tests and sets the bits
            /// of the mask, so each flag needs its own power of two. With all three checked,
            /// Booleans.Data is 1+2+4 = 7; a fourth flag would need 8.
            /// </summary>
            private const int cEmptyLine = 1;
            private const int cDescription = 2;
            private const int cKopfFußtextUebernahme = 4;

            /// <summary>
            /// Mask in the separate context vector, not in Booleans; it records whether the flag
            /// vector follows in the stream.
            /// </summary>
            private const int HasBooleans = 1;

            private BitVector32 Booleans = new BitVector32();


            public VorgangBezugUserSettings()
            { }
            

            /// <summary>
            /// Identifies the dialog type this memento belongs to.
            /// </summary>
            public override System.Type MementoOwnerType
            {
                get { return typeof(VorgangBezug); }
            }

            public bool UseEmptyLine
            {
                set { Booleans[cEmptyLine] = value; }
                get { return Booleans[cEmptyLine]; }
            }
            public bool UseDescription
            {
                set { Booleans[cDescription] = value; }
                get { return Booleans[cDescription]; }
            }
            public bool UseKopfFußtextUebernahme
            {
                set { Booleans[cKopfFußtextUebernahme] = value; }
                get { return Booleans[cKopfFußtextUebernahme]; }
            }


            /// <summary>
            /// HasBooleans is set only when at least one flag is set. With all three unchecked,
            /// Data is 0, the flag is false and the flag vector is not written at all.
            /// </summary>
            private BitVector32 GetSerializationContext()
            {
                BitVector32 context = new BitVector32();

                context[HasBooleans] = Booleans.Data != 0;

                return context;
            }


            /// <summary>
            /// Writes the context first and the flags only when the context says so;
            /// DeserializeOwnedData reads in exactly this order, so both must change together.
            /// </summary>
            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                BitVector32 ownedContext = this.GetSerializationContext();
                writer.WriteOptimized(ownedContext);

                if (ownedContext[HasBooleans])
                    writer.Write(this.Booleans);
            }

            /// <summary>
            /// When HasBooleans is clear, Booleans keeps its default empty vector, so all three
            /// properties read false, matching the zero vector the writer skipped.
            /// </summary>
            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                BitVector32 ownedContext = reader.ReadOptimizedBitVector32();

                if (ownedContext[HasBooleans])
                    Booleans = reader.ReadBitVector32();

            }

        }

        /// <summary>
        /// Snapshots the current checkbox states into a new memento.
        /// </summary>
        public Memento GetUserState()
        {
            VorgangBezugUserSettings result = new VorgangBezugUserSettings();
            result.UseDescription = this.ChbBenennungszeile.Checked;
            result.UseEmptyLine = this.ChbLeerzeile.Checked;
            result.UseKopfFußtextUebernahme = this.ChbKopfUndFußUebernehmen.Checked;
            return result;
        }

        /// <summary>
        /// Returns false and leaves the checkboxes untouched if the memento is null or of another
        /// type; otherwise copies all three flags and returns true.
        /// </summary>
        public bool SetUserState(Memento UserState)
        {
            VorgangBezugUserSettings settings = UserState as VorgangBezugUserSettings;
            if (settings == null)
                return false;

            this.ChbLeerzeile.Checked = settings.UseEmptyLine;
            this.ChbBenennungszeile.Checked = settings.UseDescription;
            this.ChbKopfUndFußUebernehmen.Checked = settings.UseKopfFußtextUebernahme;

            return true;
        }

        private void okSearchBar1_GUIRefreshNeeded(object sender, EventArgs e)
        {
            ((BindingSource)DGVVorgaenge.DataSource).Filter = (string)null;

            // sqlParams stays null and is passed as such to Render.
            List<object> sqlParams = null;

            // The preselect bar's entry for Key is cast to SqlConditionObject and rendered with
            // EXPRESSION_RenderingAttribute; its text is wrapped in parentheses so that an OR
            // inside the preset cannot escape the AND with the _Search column.
            string filter = String.Format("[_Search] AND ({0})", ((SqlConditionObject)okPreselectBar1[Key]).Render<EXPRESSION_RenderingAttribute>(new StringBuilder(), sqlParams, null).ToString());

            ((BindingSource)DGVVorgaenge.DataSource).Filter = filter;
        }

        /// <summary>
        /// Wired to the grid's OwnBindingComplete event in the designer; it does nothing.
        /// </summary>
        private void DGVVorgaenge_OwnBindingComplete(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Requires DGVVorgaenge.DataSource to be a BindingSource with an attached DataTable
        /// holding a "_Search" column and a column found for "Vorgangsdatum"; each preset looks
        /// that column up again by name.
        /// </summary>
        internal void InitGUI()
        {
            DataTable table = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DGVVorgaenge.DataSource);


            // The search bar works in DataColumnExpression mode against the "_Search" column that
            // the filter string later refers to.
            okSearchBar1.Init(OKSearchBar.Mode.DataColumnExpression, table, "_Search");

            // Search criteria show the grid's column display names.
            okSearchBar1.ActualSearchFilter.SetActualDisplayNames(DGVVorgaenge.Columns);


            OKPreselectBar.Preselection psAlle = new OKPreselectBar.Preselection("Alle");

            // "Alle" uses a constant true, so the filter is left to the search column alone.
            psAlle.WhereConditions["_"] = CONST_LITERAL.TRUE_BOOL;

            OKPreselectBar.Preselection ps7Tage = new OKPreselectBar.Preselection("letzen 7 Tage");

            // Keeps rows whose Vorgangsdatum is on or after today's start of day minus seven days;
            // at any time of day, the bound is midnight seven days back.
            ps7Tage.WhereConditions["_"] = new MOREOREQUAL<DateTime>(
                new DBFIELD<DateTime>(
                    OfficeKit.Shared.DataColumnParser.FindColumn("Vorgangsdatum", table).ColumnName
                    ),
                new RELATIVEDATELITERAL(
                    new OfficeKit.DateOffset(TimeSpan.FromDays(-7), OfficeKit.DateOffset.OffsetStartPoint.Today_BeginOfDay)
                    )
                );


            OKPreselectBar.Preselection ps14Tage = new OKPreselectBar.Preselection("letzten 14 Tage");

            ps14Tage.WhereConditions["_"] = new MOREOREQUAL<DateTime>(
                new DBFIELD<DateTime>(
                    OfficeKit.Shared.DataColumnParser.FindColumn("Vorgangsdatum", table).ColumnName
                    ),
                new RELATIVEDATELITERAL(
                    new OfficeKit.DateOffset(TimeSpan.FromDays(-14), OfficeKit.DateOffset.OffsetStartPoint.Today_BeginOfDay)
                    )
                );

            // Month and year offsets use TimeSpanExtra, because a TimeSpan has no month or year
            // unit.
            OKPreselectBar.Preselection ps1Monat = new OKPreselectBar.Preselection("seit 1 Monat");

            ps1Monat.WhereConditions["_"] = new MOREOREQUAL<DateTime>(
                new DBFIELD<DateTime>(
                    OfficeKit.Shared.DataColumnParser.FindColumn("Vorgangsdatum", table).ColumnName
                    ),
                new RELATIVEDATELITERAL(
                    new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(months: -1), OfficeKit.DateOffset.OffsetStartPoint.Today_BeginOfDay)
                    )
                );

            OKPreselectBar.Preselection ps3Monat = new OKPreselectBar.Preselection("seit 3 Monaten");

            ps3Monat.WhereConditions["_"] = new MOREOREQUAL<DateTime>(
                new DBFIELD<DateTime>(
                    OfficeKit.Shared.DataColumnParser.FindColumn("Vorgangsdatum", table).ColumnName
                    ),
                new RELATIVEDATELITERAL(
                    new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(months: -3), OfficeKit.DateOffset.OffsetStartPoint.Today_BeginOfDay)
                    )
                );

            OKPreselectBar.Preselection ps1Jahr = new OKPreselectBar.Preselection("seit 1 Jahr");

            ps1Jahr.WhereConditions["_"] = new MOREOREQUAL<DateTime>(
                new DBFIELD<DateTime>(
                    OfficeKit.Shared.DataColumnParser.FindColumn("Vorgangsdatum", table).ColumnName
                    ),
                new RELATIVEDATELITERAL(
                    new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(years: -1), OfficeKit.DateOffset.OffsetStartPoint.Today_BeginOfDay)
                    )
                );

            OKPreselectBar.Preselection psDieseWoche = new OKPreselectBar.Preselection("aktuelle Woche");

            // With a zero offset, the bound is the start point itself, the Monday start of day
            // named by EndOfLastWeek_MondayBeginOfDay, so the preset spans the current week.
            psDieseWoche.WhereConditions["_"] = new MOREOREQUAL<DateTime>(
                new DBFIELD<DateTime>(
                    OfficeKit.Shared.DataColumnParser.FindColumn("Vorgangsdatum", table).ColumnName
                    ),
                new RELATIVEDATELITERAL(
                    new OfficeKit.DateOffset(TimeSpan.FromDays(0), OfficeKit.DateOffset.OffsetStartPoint.EndOfLastWeek_MondayBeginOfDay)
                    )
                );

            OKPreselectBar.Preselection psDiesenMonat = new OKPreselectBar.Preselection("aktueller Monat");

            psDiesenMonat.WhereConditions["_"] = new MOREOREQUAL<DateTime>(
                new DBFIELD<DateTime>(
                    OfficeKit.Shared.DataColumnParser.FindColumn("Vorgangsdatum", table).ColumnName
                    ),
                new RELATIVEDATELITERAL(
                    new OfficeKit.DateOffset(TimeSpan.FromDays(0), OfficeKit.DateOffset.OffsetStartPoint.EndOfLastMonth_BeginOfDay)
                    )
                );


            OKPreselectBar.Preselection psDiesesQuartal = new OKPreselectBar.Preselection("aktuelles Quartal");

            // The quarter and year presets pass a TimeSpanExtra without arguments together with
            // their own start points.
            psDiesesQuartal.WhereConditions["_"] = new MOREOREQUAL<DateTime>(
                new DBFIELD<DateTime>(
                    OfficeKit.Shared.DataColumnParser.FindColumn("Vorgangsdatum", table).ColumnName
                    ),
                new RELATIVEDATELITERAL(
                    new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(), OfficeKit.DateOffset.OffsetStartPoint.EndOfLastQuarter_BeginOfDay)
                    )
                );


            OKPreselectBar.Preselection psDiesesJahr = new OKPreselectBar.Preselection("aktuelles Jahr");

            psDiesesJahr.WhereConditions["_"] = new MOREOREQUAL<DateTime>(
                new DBFIELD<DateTime>(
                    OfficeKit.Shared.DataColumnParser.FindColumn("Vorgangsdatum", table).ColumnName
                    ),
                new RELATIVEDATELITERAL(
                    new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(), OfficeKit.DateOffset.OffsetStartPoint.EndOfLastYear_BeginOfDay)
                    )
                );



            OKPreselectBar.Preselection psLetzteWoche = new OKPreselectBar.Preselection("letzte Woche");

            // "Last week" takes dates from seven days before the current week's bound and excludes
            // the current week by negating the psDieseWoche condition object. That object must
            // therefore be built first, and changing it changes both presets.
            psLetzteWoche.WhereConditions["_"] = new AND(
                new MOREOREQUAL<DateTime>(
                    new DBFIELD<DateTime>(
                        OfficeKit.Shared.DataColumnParser.FindColumn("Vorgangsdatum", table).ColumnName
                        ),
                    new RELATIVEDATELITERAL(
                        new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(days: -7), OfficeKit.DateOffset.OffsetStartPoint.EndOfLastWeek_MondayBeginOfDay)
                        )
                    ),
                new NOT(
                psDieseWoche.WhereConditions["_"]
                )
            );


            OKPreselectBar.Preselection psLetzterMonat = new OKPreselectBar.Preselection("letzter Monat");

            psLetzterMonat.WhereConditions["_"] = new AND(
                new MOREOREQUAL<DateTime>(
                    new DBFIELD<DateTime>(
                        OfficeKit.Shared.DataColumnParser.FindColumn("Vorgangsdatum", table).ColumnName
                        ),
                    new RELATIVEDATELITERAL(
                        new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(months: -1), OfficeKit.DateOffset.OffsetStartPoint.EndOfLastMonth_BeginOfDay)
                        )
                    ),
                new NOT(
                psDiesenMonat.WhereConditions["_"]
                )
            );


            OKPreselectBar.Preselection psLetztesQuartal = new OKPreselectBar.Preselection("letztes Quartal");

            // Same pattern for the quarter: three months before the current quarter's bound, minus
            // the current quarter itself.
            psLetztesQuartal.WhereConditions["_"] = new AND(
                new MOREOREQUAL<DateTime>(
                    new DBFIELD<DateTime>(
                        OfficeKit.Shared.DataColumnParser.FindColumn("Vorgangsdatum", table).ColumnName
                        ),
                    new RELATIVEDATELITERAL(
                        new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(months: -3), OfficeKit.DateOffset.OffsetStartPoint.EndOfLastQuarter_BeginOfDay)
                        )
                    ),
                new NOT(
                psDiesesQuartal.WhereConditions["_"]
                )
            );


            OKPreselectBar.Preselection psLetztesJahr = new OKPreselectBar.Preselection("letztes Jahr");

            psLetztesJahr.WhereConditions["_"] = new AND(
                new MOREOREQUAL<DateTime>(
                    new DBFIELD<DateTime>(
                        OfficeKit.Shared.DataColumnParser.FindColumn("Vorgangsdatum", table).ColumnName
                        ),
                    new RELATIVEDATELITERAL(
                        new OfficeKit.DateOffset(new OfficeKit.TimeSpanExtra(years: -1), OfficeKit.DateOffset.OffsetStartPoint.EndOfLastYear_BeginOfDay)
                        )
                    ),
                new NOT(
                psDiesesJahr.WhereConditions["_"]
                )
            );


            // Registers the fourteen presets together in a new session state, passed in the order
            // listed here.
            okPreselectBar1.SessionState = new OKPreselectBar.SessionInfo(
                0,
                psAlle, ps7Tage, ps14Tage, ps1Monat, ps3Monat, ps1Jahr, psDieseWoche, psLetzteWoche, psDiesenMonat, psLetzterMonat, psDiesesQuartal, psLetztesQuartal, psDiesesJahr, psLetztesJahr);
        }

        /// <summary>
        /// Handles both PreselectChanged and ApplyPreselect: a preset change rebuilds the grid
        /// filter exactly as a search change does.
        /// </summary>
        private void okPreselectBar1_ApplyPreselect(object sender, EventArgs e)
        {
            okSearchBar1_GUIRefreshNeeded(sender, e);

        }      

    }
}
