/*
 * Imports Artikel stock into the target DataSet, adding a TArtikel row and an optional
 * TArtikelBestand row for each import row. The row validator turns the Lager text into a
 * TLagerOrt_FixedChoice key and creates a fixed-choice row if none matches.
 * SetValidateStandardValues then adds the rows, links them and fills fixed values. HandleSync
 * stores the imported Bestand and empty-Lager markers as XML in RowError, runs the base sync, and
 * then adds the amount to the stored Bestand or restores the old Lager. Before completion, newly
 * created Lager rows are shown to the user for confirmation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Data;

using Db = IxvoTia.OfficeKit.Plugin.DbManager;

using IxvoTia.GUITools.ImportFramework;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.ImportFramework;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Krypton.Toolkit;

#pragma warning disable 162

namespace IxvoTia.Wo5.Datenpflege
{
    internal class ArtikelBestandImportWorker : ImportWorkerForms
    {
        public ArtikelBestandImportWorker(ArtikelBestandImportSession Session)
            :
            base(Session)
            
        {
            // The session is fixed to add new rows and synchronise existing ones, whatever mode it
            // held before.
            Session.SynchronizationMode = ImportSyncType.AddAndSync;
        }

        internal new ArtikelBestandImportSession Session
        {
            get
            {
                return (ArtikelBestandImportSession)base.Session;
            }
        }

        protected override ImportWorker.GroupHandler GetGroupHandler()
        {
            // The empty ID array means no groups are preselected; group links go through the
            // connector table named in ArtikelGroupHandler.
            return new ArtikelGroupHandler(Session.FillDataSet, new int[0]);
        }

        protected override void HandleSyncRequirementsNotMet()
        {
            // When sync requirements are not met, the user sees the same stop message as for a
            // missing mapping.
            this.HandleNoMappingAvailable();
        }

        protected override void HandleNoMappingAvailable()
        {
            // This is a modal stop box with only an OK button; {0} in the text becomes a line
            // break and {1} is the same label used as the caption.
            MessageBox.Show(
                String.Format(
                @"Damit Artikelbestände aktualisiert werden können müßen bei der 'Felderzuordnung' mindestens die {0}'ImportFeld-er' für 'Artikelnummer' und 'Bestand' (aus Ihrer zu importierenden Datei) mit den entsprechenden{0}'ZielFeld-ern' (aus der {1} Datenbank) verknüpft werden.{0}{0}Bitte nehmen Sie jetzt die Verknüpfung vor.",
                Environment.NewLine,
                "WinOffice pro 5.3"
                ),
                "WinOffice pro 5.3",
                MessageBoxButtons.OK,
                MessageBoxIcon.Stop
                );
        }

        sealed class ArtikelGroupHandler
            :
            StdALLEGroupHandler
        {
            public ArtikelGroupHandler(DataSet FillDataSet, int[] SelectedGroupIDs)
                : base(
                FillDataSet,
                SelectedGroupIDs,
                GroupConnector_TableName: "TArtikelGruppenZuordnung",
                MainTableID_in_GroupConnector_ColumnName: "ArtikelID",
                GroupFixedChoiceID_in_GroupConnector_ColumnName: "ArtikelGruppe_FixedChoiceID",
                GroupFixedChoice_TableName: "TArtikelGruppe_FixedChoice",
                GroupName_ColumnName: "Bezeichnung"
                )
            {
                // The group name includes DateTime.Now in the current culture's default format, so
                // imports run at different times get different group names.
                this.Name_ImportGruppe = "Lager aktualisiert (" + DateTime.Now.ToString() + ")";
            }
		
        }

        protected override ImportWorker.MappingInfosValid GetMappingListValidator()
        {
            return ArtikelMappingInfosValid.Create(this);
        }
        
        protected override bool SetValidateStandardValues(ImportWorker.RowCopyJob RCJ)
        {
            // The code assumes that index 0 of the job's tables and rows is the TArtikel row; that
            // row becomes the parent of the Bestand row.
            var J = (ArtikelBestandRowCopyJob)RCJ;
            DataRow ArtikelRow = J.NewTargetRows[0];

            // Tables are handled by name, not by index; a table with any other name gets no row
            // added here.
            for (int i = 0; i < RCJ.TargetTables.Length; i++)
            {
                DataTable Table = J.TargetTables[i];
                DataRow NewTableRow = J.NewTargetRows[i];

                switch (Table.TableName)
                {
                    case "TArtikel":
                        // Every imported article gets the job's TouchDate and ArtikelTyp 1,
                        // whatever the import file held for those columns.
                        NewTableRow[J.TouchDateColumn] = J.TouchDate;
                        NewTableRow[J.ArtikelTypColumn] = 1;

                        Table.Rows.Add(NewTableRow);
                        break;
                    case "TArtikelBestand":
                        // A null Bestand row means only the TArtikel row is added for this import
                        // row.
                        if (NewTableRow != null)
                        {
                            // The row is added before SetParentRow, so both rows are already in
                            // their tables when the link is set.
                            Table.Rows.Add(NewTableRow);
                            NewTableRow.SetParentRow(ArtikelRow);

                            ArtikelBestandRowImportValid ABRIV = (ArtikelBestandRowImportValid)J.ImportValidator;
                            // LagerChecked stays false when the validator never saw the LagerOrt
                            // item or GetLager returned no int, for example null for a blank cell.
                            // In that case LagerOrt is set to DBNull.
                            if (ABRIV.LagerChecked == false)
                            {
                                NewTableRow[J.LagerColumn] = DBNull.Value;
                            }
                        }
                        break;
                }
            }

            return base.SetValidateStandardValues(RCJ);
        }
        
        protected override ImportWorker.RowImportValid GetRowImportValidator(ImportWorker.RowCopyJob RCJ)
        {
            // A new validator is created for each call, so LagerChecked starts false and the
            // fixed-choice cache starts empty each time.
            return new ArtikelBestandRowImportValid((ArtikelBestandRowCopyJob)RCJ);
        }
        
        sealed class ArtikelBestandRowImportValid
            :
            RowImportValid
        {
            /// <summary>
            /// These fields cache the Lager fixed-choice table and its Bezeichnung column; GetLager
            /// reloads them whenever it is passed a different DataSet.
            /// </summary>
            ArtikelBestandRowCopyJob RowCopyJob;
            DataColumn DC_LagerBezeichnung;
            DataTable T_LagerFC;

            public ArtikelBestandRowImportValid(ArtikelBestandRowCopyJob RCJ)
            {
                this.RowCopyJob = RCJ;
            }

            public override bool IsCollectionValid
            { 
                get
                {
                    return base.IsCollectionValid;
                }
            }

            public override bool IsItemValid( ImportWorker.MappingJob Item )
            {
                // Only the LagerOrt item is rewritten: its text is replaced by the fixed-choice
                // key, and LagerChecked records whether that key is an int.
                if (Item.TargetColumn.Equals(RowCopyJob.LagerColumn))
                {
                    Item.Value = GetLager(Item.ValueString, RowCopyJob.TargetTables[0].DataSet);
                    this.LagerChecked = (Item.Value is int);
                }

                return base.IsItemValid(Item);
            }

            /// <summary>
            /// Turns a Lager text into a TLagerOrt_FixedChoice key, using the first row with an
            /// equal Bezeichnung or else a newly added row. Blank text gives key 1 when the input
            /// was whitespace only or UseEmptyLager is set, provided a row with key 1 exists;
            /// otherwise the result is null.
            /// </summary>
            private object GetLager(string valString, DataSet Set)
            {
                // Orig is taken before trimming, so input made only of whitespace still counts as
                // given.
                bool Orig = !string.IsNullOrEmpty(valString);

                if ((this.T_LagerFC == null) || (object.ReferenceEquals(this.T_LagerFC.DataSet, Set) == false))
                {
                    this.T_LagerFC = Set.Tables["TLagerOrt_FixedChoice"];
                    this.DC_LagerBezeichnung = DataColumnParser.FindColumn("Bezeichnung", this.T_LagerFC);
                }

                valString = valString.Trim();

                if (!string.IsNullOrEmpty(valString))
                {
                    // Text longer than the column's MaxLength is cut and right-trimmed so it can
                    // match stored values; with MaxLength 6, "Lager Nord" becomes "Lager".
                    string ValToSearch = valString.Length > this.DC_LagerBezeichnung.MaxLength ? valString.Substring(0, this.DC_LagerBezeichnung.MaxLength).TrimEnd() : valString;

                    // Single quotes are doubled for the Select filter syntax, so A'B is searched
                    // as A''B.
                    DataRow[] LrFCs = this.T_LagerFC.Select(string.Format("[{0}]='{1}'", DC_LagerBezeichnung, ValToSearch.Replace("'", "''")));
                    if (LrFCs.Length > 0)
                    {
                        // If several rows share the same Bezeichnung, the first match is used.
                        return (int)LrFCs[0][Db.EnsurePrimaryKey(this.T_LagerFC)[0]];
                    }
                    else
                    {
                        // The row is added before its values are set, and its key is read right
                        // after. The int cast needs the key column to hold a value once the row is
                        // in the table. The row stays in Added state, which
                        // ValidateCompletedRowImport later lists for the user.
                        DataRow newLrFC = this.T_LagerFC.NewRow();
                        this.T_LagerFC.Rows.Add(newLrFC);

                        newLrFC[this.DC_LagerBezeichnung] = ValToSearch;
                        newLrFC["Geloescht"] = false;

                        return (int)newLrFC[Db.EnsurePrimaryKey(this.T_LagerFC)[0]];
                    }
                }
                else if (Orig || (valString != null && this.RowCopyJob.UseEmptyLager))
                {
                    // Rows.Find needs a primary key, so EnsurePrimaryKey is called before looking
                    // up key 1.
                    Db.EnsurePrimaryKey(T_LagerFC);
                    if (this.T_LagerFC.Rows.Find(1) != null)
                    {
                        return 1;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// IsItemValid sets this only for the LagerOrt item; SetValidateStandardValues reads it
            /// to clear LagerOrt when it is false.
            /// </summary>
            public bool LagerChecked
            {
                get;
                set;
            }
        }

        sealed class ArtikelMappingInfosValid
            :
            ImportWorker.MappingInfosValid
        {
            public static ArtikelMappingInfosValid Create(ArtikelBestandImportWorker Owner)
            {
                // GetMappingTargetTables runs on the session's FillDataSet before the validator is
                // built with empty target and source column arrays.
                Owner.Session.Mapping.GetMappingTargetTables(Owner.Session.FillDataSet);

                return new ArtikelMappingInfosValid(new DataColumn[0], new DataColumn[0]);
            }

            ArtikelMappingInfosValid(DataColumn[] Target, DataColumn[] Source)
                :
                base(Target, Source)
            {
            }

            public override bool IsCollectionValid
            {
                get
                {
                    return base.IsCollectionValid;
                }
            }

            public override bool IsItemValid(ImportWorker.MappingListItem Item)
            {
                return base.IsItemValid(Item);
            }
        }


        #region RCJ

        /// <summary>
        /// The job resolves TouchDate and ArtikelTyp from TargetTables[0], and BestandFrei and
        /// LagerOrt from TargetTables[1]. Each column is looked up on its first read and then
        /// cached. TargetTables must therefore be filled in that order before any of these
        /// properties is read.
        /// </summary>
        public sealed class ArtikelBestandRowCopyJob
            :
            ImportWorker.RowCopyJob
        {
            DataColumn _TouchDateColumn;
            DataColumn _ArtikelTypColumn;
            DataColumn _BestandColumn;
            DataColumn _LagerColumn;

            public DataColumn TouchDateColumn
            {
                get
                {
                    if (this._TouchDateColumn == null)
                    {
                        this._TouchDateColumn = DataColumnParser.FindColumn("TouchDate", this.TargetTables[0]);
                    }
                    return this._TouchDateColumn;
                }
            }

            public DataColumn ArtikelTypColumn
            {
                get
                {
                    if (this._ArtikelTypColumn == null)
                    {
                        this._ArtikelTypColumn = DataColumnParser.FindColumn("ArtikelTyp", this.TargetTables[0]);
                    }
                    return this._ArtikelTypColumn;
                }
            }

            public DataColumn BestandColumn
            {
                get
                {
                    if (this._BestandColumn == null)
                    {
                        this._BestandColumn = DataColumnParser.FindColumn("BestandFrei", this.TargetTables[1]);
                    }
                    return this._BestandColumn;
                }
            }

            public DataColumn LagerColumn
            {
                get
                {
                    if (this._LagerColumn == null)
                    {
                        this._LagerColumn = DataColumnParser.FindColumn("LagerOrt", this.TargetTables[1]);
                    }
                    return this._LagerColumn;
                }
            }

            public bool UseEmptyBestand
            {
                get;
                set;
            }

            /// <summary>
            /// GetLager reads this; when it is set, a blank Lager text resolves to key 1 if a row
            /// with that key exists.
            /// </summary>
            public bool UseEmptyLager
            {
                get;
                set;
            }

        }

        protected override ImportWorker.RowCopyJob CreateRowCopyJob()
        {
            // This supplies the job type that the casts in SetValidateStandardValues,
            // GetRowImportValidator and HandleSync require.
            return new ArtikelBestandRowCopyJob();
        }

        #endregion


        protected override bool HandleSync(IDbAccessHelpers Db, ImportWorker.RowCopyJob RCJ, Dictionary<DataRow, object> ListForSimpleSync)
        {
            // ValueCalc (Verrechnen) adds the imported Bestand to the stored one, and EmptyMode
            // (AltesBehalten) keeps the old LagerOrt when the stored LagerOrt is empty; both
            // decide which markers are written below.
            bool ValueCalc = this.Session.ValueMode == BestandValueMode.Verrechnen;
            bool EmptyMode = this.Session.EmptyMode == BestandNullMode.AltesBehalten;

            ArtikelBestandRowCopyJob ArBRCJ = (ArtikelBestandRowCopyJob)RCJ;

            DataSet T_BS = ArBRCJ.TargetTables[0].DataSet;

            ImportMapping Mapping = base.Session.Mapping;

            foreach (DataRow ImportRow in ListForSimpleSync.Keys)
            {
                // Only an import row with exactly one related Bestand row is handled; rows with
                // none or several related rows go to the base sync unchanged.
                DataRow[] BestandRows = Mapping.TargetRow_GetRelatedRows(T_BS, ImportRow, ArBRCJ.TargetTables[1], 1);
                if (BestandRows.Length == 1)
                {
                    DataRow BestandRow = BestandRows[0];
                    // DBNull.ToString() gives an empty string, so both null and empty LagerOrt
                    // count as empty here.
                    bool BestandLagerOrt_Empty = string.IsNullOrEmpty(BestandRow[ArBRCJ.LagerColumn].ToString());
                    BestandRow.RowError =
                        string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            "{0}" +
                            (
                                ValueCalc ?
                                @"<Calculate Column=""{1}"" Value=""{2}""/>" :
                                ""
                            ) +
                            (
                                EmptyMode && BestandLagerOrt_Empty ?
                                @"<Calculate Column=""{3}"" Value=""""/>" :
                                ""
                            ),
                            BestandRow.RowError,
                            ArBRCJ.BestandColumn.ColumnName,
                            BestandRow[ArBRCJ.BestandColumn],
                            ArBRCJ.LagerColumn.ColumnName
                        );
                    if (ValueCalc)
                    {
                        // The imported amount now lives only in the marker, and the column holds
                        // DBNull while the base sync runs.
                        BestandRow[ArBRCJ.BestandColumn] = DBNull.Value;
                    }
                }
            }

            bool SyncOke = base.HandleSync(Db, RCJ, ListForSimpleSync);

            if (SyncOke)
            {
                foreach (DataRow ImportRow in ListForSimpleSync.Keys)
                {
                    // Rows are looked up again after the base sync, using the same rule of exactly
                    // one related row.
                    DataRow[] BestandRows = Mapping.TargetRow_GetRelatedRows(T_BS, ImportRow, ArBRCJ.TargetTables[1], 1);
                    if (BestandRows.Length == 1)
                    {
                        DataRow BestandRow = BestandRows[0];
                        // Only rows whose RowError still holds a Calc marker are parsed. Wrapping
                        // the text in an Errors element lets several markers and any earlier error
                        // text load as one XML document.
                        if (BestandRow.HasErrors && BestandRow.RowError.Contains("<Calc"))
                        {
                            System.Xml.XmlDocument ErrorDoc = new System.Xml.XmlDocument();
                            ErrorDoc.LoadXml("<Errors>" + BestandRow.RowError + "</Errors>");
                            System.Xml.XmlNode ErrorList = ErrorDoc.FirstChild;
                            // Nodes are collected here and removed after the loop, because
                            // removing them inside the index loop would shift ChildNodes and skip
                            // the following node.
                            Stack<System.Xml.XmlNode> NodesToRemove = new Stack<System.Xml.XmlNode>();
                            for (int i = 0; i < ErrorList.ChildNodes.Count; i++)
                            {
                                System.Xml.XmlNode ErrorNode = ErrorList.ChildNodes[i];
                                if (ErrorNode.Name == "Calculate")
                                {
                                    if ((ValueCalc) && (ErrorNode.Attributes["Column"].Value == ArBRCJ.BestandColumn.ColumnName))
                                    {
                                        // The new total is the original Bestand plus the imported
                                        // amount: with an original of 10 and an import of 5, the
                                        // row ends at 15. A row without an Original version starts
                                        // from 0, and the cast requires the Bestand column to hold
                                        // a double.
                                        double BestandValue = System.Xml.XmlConvert.ToDouble(ErrorNode.Attributes["Value"].Value);
                                        double DiagnosticValue = BestandRow.HasVersion(DataRowVersion.Original) ? (double)BestandRow[ArBRCJ.BestandColumn, DataRowVersion.Original] : 0;
                                        NodesToRemove.Push(ErrorNode);
                                        BestandRow[ArBRCJ.BestandColumn] = DiagnosticValue + BestandValue;
                                    }
                                    else if ((EmptyMode) && (ErrorNode.Attributes["Column"].Value == ArBRCJ.LagerColumn.ColumnName))
                                    {
                                        // The marker is removed in either case, but LagerOrt is
                                        // only restored when its Value is empty.
                                        NodesToRemove.Push(ErrorNode);
                                        if (string.IsNullOrEmpty(ErrorNode.Attributes["Value"].Value))
                                        {
                                            // The original LagerOrt is restored, or DBNull for a
                                            // row without an Original version, so an empty
                                            // LagerOrt after sync falls back to the stored value.
                                            BestandRow[ArBRCJ.LagerColumn] = BestandRow.HasVersion(DataRowVersion.Original) ? BestandRow[ArBRCJ.LagerColumn, DataRowVersion.Original] : DBNull.Value;                                            
                                        }
                                    }
                                }
                            }
                            while (NodesToRemove.Count > 0)
                            {
                                ErrorList.RemoveChild(NodesToRemove.Pop());
                            }

                            // Whatever remains, such as earlier error text, becomes the RowError
                            // again; if nothing remains, RowError ends up empty.
                            BestandRow.RowError = ErrorList.InnerXml;
                        }

                    }
                }
            }

            return SyncOke;
        }

        protected override bool HandleAmbigousSync( IDbAccessHelpers Db, ImportWorker.RowCopyJob RCJ, Dictionary<DataRow, object[]> ListForMultiSync )
        {
            return base.HandleAmbigousSync(Db, RCJ, ListForMultiSync);
        }

        protected override bool ValidateCompletedRowImport(ImportWorker.RowCopyJob RCJ)
        {
            // The Lager fixed-choice table is taken from the same DataSet as the job's first
            // target table, which is where GetLager adds new rows.
            DataTable TLagerFC = RCJ.TargetTables[0].DataSet.Tables["TLagerOrt_FixedChoice"];
            DataColumn TLagerColumn = DataColumnParser.FindColumn("Bezeichnung", TLagerFC);
            // Rows in Added state have not been accepted yet; this includes Lager rows that
            // GetLager created during the import.
            DataRow[] NewLagerRows = TLagerFC.Select(null, null, DataViewRowState.Added);
            if ((NewLagerRows != null) && (NewLagerRows.Length > 0))
            {
                // The message lists each new Bezeichnung on its own line and asks for confirmation
                // with OK or Cancel.
                System.Text.StringBuilder SBAskUser = new System.Text.StringBuilder().AppendLine("Folgende Lagerorte sind noch nicht vorhanden:").AppendLine();

                foreach (DataRow LagerRow in NewLagerRows)
                {
                    SBAskUser.Append("- ").AppendLine(LagerRow[TLagerColumn].ToString());
                }

                SBAskUser.AppendLine().Append("Diese werden in ").Append("WinOffice pro 5.3").AppendLine(" hinzugefügt, wenn Sie den Vorgang nicht abbrechen.");

                System.Windows.Forms.DialogResult Antwort = System.Windows.Forms.MessageBox.Show(
                    SBAskUser.ToString(),
                    "Lager/Bestand: Unbekannte Lagerorte",
                    System.Windows.Forms.MessageBoxButtons.OKCancel,
                    System.Windows.Forms.MessageBoxIcon.Asterisk
                    );

                // An OKCancel box can only return OK or Cancel; the other listed results are also
                // treated as refusal, and only OK continues to the base check.
                switch (Antwort)
                {
                    case DialogResult.None:
                    case DialogResult.Cancel:
                    case DialogResult.Abort:
                    case DialogResult.Ignore:
                    case DialogResult.No:
                        return false;
                }
            }

            return base.ValidateCompletedRowImport(RCJ);
        }

    }
}
