/*
 * Imports item lines into the TVorgangDetail table, where an item's type, tax rate and unit may
 * come from the source or from session defaults. For each row copy job a row validator checks
 * every mapped value. It turns group and type names into IDs and tax, deduction and price text
 * into decimals, and it records which of these fields were supplied. SetValidateStandardValues
 * then reads those flags to set the line type and to fill the missing tax rate and unit before
 * adding the row. The copy job finds its target columns lazily in the first target table, and
 * grouping is not supported.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxvoTia.GUITools.ImportFramework;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.ImportFramework;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Vorgang.ArtikelImport
{
    internal sealed class ArtikelImportWorker : ImportWorkerForms {

        /// <summary>
        /// Types that count as item lines when the source supplies the type itself; only these get
        /// a default tax rate and unit.
        /// </summary>
        private static TVorgangDetailTyp_FixedChoice.ID[] ArtikelTypen = new TVorgangDetailTyp_FixedChoice.ID[] {
            TVorgangDetailTyp_FixedChoice.ID.Artikel,
            TVorgangDetailTyp_FixedChoice.ID.WarenPositionMaterial,
            TVorgangDetailTyp_FixedChoice.ID.Dienstleistung
        };

        public ArtikelImportWorker(ArtikelImportSession Session)
            : base(Session) {
            NeedsSyncFields = false;
        }

        internal ArtikelImportSession Session {
            // The constructor only accepts an ArtikelImportSession, so this cast matches the
            // object passed to the base.
            get { return (ArtikelImportSession)base.Session; }
        }

        protected override ImportWorker.GroupHandler GetGroupHandler() {
            return ImportWorker.GroupHandler.GroupsNotSupported();
        }

        protected override ImportWorker.MappingInfosValid GetMappingListValidator() {
            // The validator it creates lists no required or stale columns, so mapping checks rest
            // on the base rules alone.
            return ArtikelMappingInfosValid.Create(this);
        }

        //*****************************************************************
        //  ValidateItems...
        //*****************************************************************
        protected override bool SetValidateStandardValues(ImportWorker.RowCopyJob RCJ) {
            // Reads the flags the row validator set while checking each item, so the items of this
            // job must be checked before this method runs.
            ArtikelRowCopyJob job = (ArtikelRowCopyJob)RCJ;
            DataRow MainRow = job.NewTargetRows[0];

            // Target tables and new rows are paired by index; only the TVorgangDetail row is
            // filled with defaults and added here.
            for (int i = 0; i < RCJ.TargetTables.Length; i++) {
                DataTable TargetTable = job.TargetTables[i];
                DataRow NewRow = job.NewTargetRows[i];
                switch (TargetTable.TableName) {
                    case "TVorgangDetail":
                        ArtikelRowImportValid Valid=(ArtikelRowImportValid)job.ImportValidator;
                        // Any mapped unit, quantity, tax rate, deduction or price marks the line
                        // as an item rather than free text.
                        bool gesetzt = Valid.EinheitChecked || Valid.AnzahlChecked || Valid.MWStChecked || Valid.PreisChecked || Valid.AbzugChecked;
                        // Without a mapped type, the line becomes an item if any of those fields
                        // was supplied, otherwise free text: a row mapping only a description ends
                        // up as Freitext.
                        if (!Valid.ArtikelTypChecked) {
                            NewRow[job.ArtikelTypColumn]=gesetzt? (int)TVorgangDetailTyp_FixedChoice.ID.Artikel:(int)TVorgangDetailTyp_FixedChoice.ID.Freitext;
                        } else {
                            // With a mapped type, only item, material or service lines count as
                            // items, whatever else was mapped.
                            gesetzt=Array.Exists(ArtikelTypen, typ => typ==(TVorgangDetailTyp_FixedChoice.ID)NewRow[job.ArtikelTypColumn]);
                        }
                        if (!Valid.MWStChecked) {
                            if(gesetzt) {
                                // The session tax rate is used only for item lines whose tax rate
                                // was not mapped, so free text lines keep no rate.
                                NewRow[job.MWStColumn]=Session.MWSt;
                            }
                        }
                        // The unit default applies only when the session has one and the line is
                        // an item line.
                        if (!Valid.EinheitChecked && Session.Einheit!=null ) {
                            if (gesetzt) {
                                NewRow[job.EinheitColumn]=Session.Einheit;
                            }
                        }
                        // The row is added only after the defaults are set, so it goes in with
                        // them.
                        TargetTable.Rows.Add(NewRow);
                        break;
                   }
            }
            return base.SetValidateStandardValues(RCJ);
        }

        protected override ImportWorker.RowImportValid GetRowImportValidator(ImportWorker.RowCopyJob RCJ) {
            return new ArtikelRowImportValid((ArtikelRowCopyJob)RCJ);
        }

        sealed class ArtikelMappingInfosValid : ImportWorker.MappingInfosValid {
            public static ArtikelMappingInfosValid Create(ArtikelImportWorker Owner) {
                // Asks the mapping for its target tables in the fill data set, then builds a
                // validator with no required and no stale columns.
                Owner.Session.Mapping.GetMappingTargetTables(Owner.Session.FillDataSet);
                DataColumn[] ValidRequired = new DataColumn[0];
                DataColumn[] ValidBaseStaleColumns = new DataColumn[0];
                return new ArtikelMappingInfosValid(ValidRequired, ValidBaseStaleColumns);
            }

            private ArtikelMappingInfosValid(DataColumn[] Target, DataColumn[] Source)
                : base(Target, Source) {
            }

            public override bool IsCollectionValid {

                get {
                    if(!base.IsCollectionValid) {
                        return false;
                    }
                    return true;
                }

            }

            public override bool IsItemValid(ImportWorker.MappingListItem Item) {
                return base.IsItemValid(Item);
            }
        }


        /// <summary>
        /// Converts mapped values and records, per instance, which item fields arrived with a
        /// value. It keeps the group and type lookup tables cached between calls.
        /// </summary>
        class ArtikelRowImportValid : ImportWorker.RowImportValid {
            ArtikelRowCopyJob RowCopyJob;
            DataColumn DC_GruppeBezeichnung;
            DataTable T_BerechnungsGruppe;
            DataColumn DC_TypBezeichnung;
            DataTable T_ArtikelTyp;
            public ArtikelRowImportValid(ArtikelRowCopyJob RCJ) {
                this.RowCopyJob=RCJ;
            }

            public override bool IsCollectionValid {

                get {
                    return base.IsCollectionValid;
                }
            }

            public override bool IsItemValid(ImportWorker.MappingJob Item) {

                if (Item.TargetColumn.Equals(RowCopyJob.BerechnungsGruppeColumn)) {
                    // An empty or unknown group name gives the Neutral enum value. A boxed enum is
                    // not an int, so only a name found in the table sets the flag.
                    Item.Value=GetBerechnungsGruppe(Item.ValueString, RowCopyJob.TargetTables[0].DataSet);
                    if(Item.Value is int) {
                        BerechnungsGruppeChecked=true;
                    }
                } else if(Item.TargetColumn.Equals(RowCopyJob.MWStColumn)) { 
                    // Tax rate text is tried as a plain decimal first, then in percent format,
                    // then as text under the current settings. If all three fail, the string stays
                    // in Value. The flag is set either way, so a supplied tax rate blocks the
                    // session default.
                    if (Item.Value!=null && !(Item.Value is DBNull)) {
                        MWStChecked=true;
                        if (Item.Value is string) {
                            decimal tempVal;
                            if (decimal.TryParse(Item.ValueString, out tempVal)) {
                                Item.Value=tempVal;
                            } else if (FloatFormatHelpers.TryParse<decimal>(Item.ValueString, FormatTyp.Percent, SettingsManager.GetSettings(), out tempVal)) {
                                Item.Value=tempVal;
                            } else if (FloatFormatHelpers.TryParse<decimal>(Item.ValueString, FormatTyp.Text, SettingsManager.GetSettings(), out tempVal)) {
                                Item.Value=tempVal;
                            }
                        }
                    }
                } else if(Item.TargetColumn.Equals(RowCopyJob.AbzugColumn)) { 
                    // Deductions are parsed with the same three-step order as the tax rate.
                    if (Item.Value!=null && !(Item.Value is DBNull)) {
                        AbzugChecked=true;
                        if (Item.Value is string) {
                            decimal tempVal;
                            if (decimal.TryParse(Item.ValueString, out tempVal)) {
                                Item.Value=tempVal;
                            } else if (FloatFormatHelpers.TryParse<decimal>(Item.ValueString, FormatTyp.Percent, SettingsManager.GetSettings(), out tempVal)) {
                                Item.Value=tempVal;
                            } else if (FloatFormatHelpers.TryParse<decimal>(Item.ValueString, FormatTyp.Text, SettingsManager.GetSettings(), out tempVal)) {
                                Item.Value=tempVal;
                            }
                        }
                    }
                } else if(Item.TargetColumn.Equals(RowCopyJob.EinheitColumn)) {
                    if (Item.Value!=null && !(Item.Value is DBNull)) {
                        EinheitChecked=true;
                    }
                } else if(Item.TargetColumn.Equals(RowCopyJob.ArtikelTypColumn)) {
                    // An unknown or empty type name yields null and leaves the flag off, so
                    // SetValidateStandardValues derives the type itself.
                    Item.Value=GetArtikelTyp(Item.ValueString, RowCopyJob.TargetTables[0].DataSet);
                    if(Item.Value is int) {
                        ArtikelTypChecked=true;
                    }
                } else if(Item.TargetColumn.Equals(RowCopyJob.AnzahlColumn)) { 
                    if (Item.Value!=null && !(Item.Value is DBNull)) {
                        AnzahlChecked=true;
                    }
                } else if (Item.TargetColumn.Equals(RowCopyJob.PreisColumn) ||
                        Item.TargetColumn.Equals(RowCopyJob.NettoColumn) ||
                        Item.TargetColumn.Equals(RowCopyJob.BruttoColumn)) {
                        if (Item.Value!=null && !(Item.Value is DBNull)) { 
                            PreisChecked=true;
                            if (Item.Value is string) {
                            decimal tempVal;
                            if (decimal.TryParse(Item.ValueString, out tempVal)) {
                                Item.Value=tempVal;
                            } else if (FloatFormatHelpers.TryParse<decimal>(Item.ValueString, FormatTyp.Float, SettingsManager.GetSettings(), out tempVal)) {
                                Item.Value=tempVal;
                            } else if (FloatFormatHelpers.TryParse<decimal>(Item.ValueString, FormatTyp.Text, SettingsManager.GetSettings(), out tempVal)) {
                                Item.Value=tempVal;
                            }
                        }
                        }
                }
                return base.IsItemValid(Item);
            }

            /// <summary>
            /// Returns the group ID as an int when the name matches a row of the group lookup
            /// table, otherwise the Neutral enum value.
            /// </summary>
            private object GetBerechnungsGruppe(string valString, DataSet Set) {
                if (String.IsNullOrEmpty(valString))
                    return TBerechnungsGruppe_FixedChoice.ID.Neutral;
                // The lookup table and its description column are fetched again whenever the
                // target data set changes, so a cache from an earlier data set is not reused.
                if (T_BerechnungsGruppe==null || !Object.ReferenceEquals(T_BerechnungsGruppe.DataSet, Set)) {
                    T_BerechnungsGruppe=Set.Tables["TBerechnungsGruppe_FixedChoice"];
                    DC_GruppeBezeichnung=DataColumnParser.FindColumn("Bezeichnung", T_BerechnungsGruppe);
                }
                valString=valString.Trim();
                if (!String.IsNullOrEmpty(valString)) {
                    // Input longer than the description column is cut to its maximum length and
                    // trimmed: with a maximum of 5, "Standard" becomes "Stand".
                    String val=valString.Length>DC_GruppeBezeichnung.MaxLength ? valString.Substring(0, DC_GruppeBezeichnung.MaxLength).TrimEnd() : valString;
                    // Single quotes are doubled for the Select filter syntax, so "O'Neil" is
                    // searched as 'O''Neil'.
                    DataRow[] rows=T_BerechnungsGruppe.Select(string.Format("[{0}]='{1}'", DC_GruppeBezeichnung, val.Replace("'", "''")));
                    if (rows.Length > 0) {
                        // The ID is read from the first primary key column of the first matching
                        // row.
                        DataColumn[] pks=DbManager.EnsurePrimaryKey(T_BerechnungsGruppe);
                        return (int)rows[0][pks[0]];
                    }
                }
                return TBerechnungsGruppe_FixedChoice.ID.Neutral;
            }

            /// <summary>
            /// Works like the group lookup on the detail type table, but returns null instead of a
            /// default when nothing matches.
            /// </summary>
            private object GetArtikelTyp(string valString, DataSet Set) {
                if (String.IsNullOrEmpty(valString))
                    return null;
                if (T_ArtikelTyp==null || !Object.ReferenceEquals(T_ArtikelTyp.DataSet, Set)) {
                    T_ArtikelTyp=Set.Tables["TVorgangDetailTyp_FixedChoice"];
                    DC_TypBezeichnung=DataColumnParser.FindColumn("Bezeichnung", T_ArtikelTyp);
                }
                valString=valString.Trim();
                if (!String.IsNullOrEmpty(valString)) {
                    String val=valString.Length>DC_TypBezeichnung.MaxLength ? valString.Substring(0, DC_TypBezeichnung.MaxLength).TrimEnd() : valString;
                    DataRow[] rows=T_ArtikelTyp.Select(string.Format("[{0}]='{1}'", DC_TypBezeichnung, val.Replace("'", "''")));
                    if (rows.Length > 0) {
                        DataColumn[] pks=DbManager.EnsurePrimaryKey(T_ArtikelTyp);
                        return (int)rows[0][pks[0]];
                    }
                }
                return null;
            }

            /// <summary>
            /// These flags tell SetValidateStandardValues which fields came from the source and so
            /// must not be replaced by session defaults.
            /// </summary>
            public bool MWStChecked { get; set; }

            public bool EinheitChecked { get; set; }

            public bool BerechnungsGruppeChecked { get; set; }

            public bool ArtikelTypChecked { get; set; }

            public bool AnzahlChecked { get; set; }

            public bool PreisChecked { get; set; }

            public bool AbzugChecked { get; set; }
        }

        protected override ImportWorker.RowCopyJob CreateRowCopyJob() {
            return new ArtikelRowCopyJob();
        }

        /// <summary>
        /// Finds each target column by name in the first target table on first access and keeps it.
        /// TargetTables must be set before any of these properties is read.
        /// </summary>
        public sealed class ArtikelRowCopyJob : ImportWorker.RowCopyJob {
            public DataColumn MWStColumn {
                get {
                    if (_MWStColumn==null) {
                        _MWStColumn=DataColumnParser.FindColumn("MWSt", TargetTables[0]);
                    }
                    return _MWStColumn;
                }
            }
            public DataColumn ArtikelTypColumn {
                get {
                    if (_ArtikelTypColumn==null) {
                        _ArtikelTypColumn=DataColumnParser.FindColumn("Typ", TargetTables[0]);
                    }
                    return _ArtikelTypColumn;
                }
            }
            public DataColumn AnzahlColumn {
                get {
                    if (_AnzahlColumn==null) {
                        _AnzahlColumn=DataColumnParser.FindColumn("Anzahl", TargetTables[0]);
                    }
                    return _AnzahlColumn;
                }
            }
            public DataColumn BerechnungsGruppeColumn {
                get {
                    if (_BerechnungsGruppeColumn==null) {
                        _BerechnungsGruppeColumn=DataColumnParser.FindColumn("Gruppe", TargetTables[0]);
                    }
                    return _BerechnungsGruppeColumn;
                }
            }
            public DataColumn EinheitColumn {
                get {
                    if (_EinheitColumn==null) {
                        _EinheitColumn=DataColumnParser.FindColumn("Einheit", TargetTables[0]);
                    }
                    return _EinheitColumn;
                }
            }
            public DataColumn PreisColumn {
                get {
                    if (_PreisColumn==null) {
                        _PreisColumn=DataColumnParser.FindColumn("Preis", TargetTables[0]);
                    }
                    return _PreisColumn;
                }
            }
            public DataColumn NettoColumn {
                get {
                    if (_NettoColumn==null) {
                        _NettoColumn=DataColumnParser.FindColumn("Netto", TargetTables[0]);
                    }
                    return _NettoColumn;
                }
            }
            public DataColumn BruttoColumn {
                get {
                    if (_BruttoColumn==null) {
                        _BruttoColumn=DataColumnParser.FindColumn("Brutto", TargetTables[0]);
                    }
                    return _BruttoColumn;
                }
            }
            public DataColumn AbzugColumn {
                get {
                    if (_AbzugColumn==null) {
                        _AbzugColumn=DataColumnParser.FindColumn("Abzug", TargetTables[0]);
                    }
                    return _AbzugColumn;
                }
            }
            private DataColumn _MWStColumn;
            private DataColumn _ArtikelTypColumn;
            private DataColumn _AnzahlColumn;
            private DataColumn _BerechnungsGruppeColumn;
            private DataColumn _EinheitColumn;
            private DataColumn _PreisColumn;
            private DataColumn _NettoColumn;
            private DataColumn _BruttoColumn;
            private DataColumn _AbzugColumn;
        }

        /// <summary>
        /// Both sync overrides only pass on to the base behaviour.
        /// </summary>
        protected override bool HandleSync(IDbAccessHelpers Db, ImportWorker.RowCopyJob RCJ, Dictionary<DataRow, object> ListForSimpleSync) {
            return base.HandleSync(Db, RCJ, ListForSimpleSync);
        }

        protected override bool HandleAmbigousSync(IDbAccessHelpers Db, ImportWorker.RowCopyJob RCJ, Dictionary<DataRow, object[]> ListForMultiSync) {
            return base.HandleAmbigousSync(Db, RCJ, ListForMultiSync);
        }
    }
}
