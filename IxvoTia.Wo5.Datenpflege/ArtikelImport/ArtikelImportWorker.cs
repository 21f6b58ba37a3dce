/*
 * Imports articles through the import framework. The row copy job finds its target columns lazily
 * in the first target table. The row validator turns VAT and unit text into fixed-choice row IDs,
 * adding rows to the lookup tables when needed. It records whether each one resolved to an int.
 * SetValidateStandardValues reads those flags to fill session defaults only where nothing
 * resolved. It also adds and links the child rows and fills other missing values before base
 * validation runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using IxvoTia.GUITools.ImportFramework;
using IxvoTia.OfficeKit.ImportFramework;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;

namespace IxvoTia.Wo5.Datenpflege.ArtikelImport
{
	sealed class ArtikelImportWorker : ImportWorkerForms
	{
		public ArtikelImportWorker(ArtikelImportSession Session) : base(Session) { }

		#region special properties

		internal new ArtikelImportSession Session
		{
			get
			{
				return (ArtikelImportSession)base.Session;
			}
		}

		#endregion special properties

		#region GroupHandler

		/// <summary>
		/// Gives the base group handler the article group table and column names.
		/// </summary>
		sealed class ArtikelGroupHandler : StdALLEGroupHandler
		{
			public ArtikelGroupHandler(DataSet FillDataSet, int[] SelectedGroupIDs)
				: base(FillDataSet, SelectedGroupIDs, "TArtikelGruppenZuordnung",
				"ArtikelID", "ArtikelGruppe_FixedChoiceID", "TArtikelGruppe_FixedChoice", "Bezeichnung") { }
		}

		#endregion

		protected override GroupHandler GetGroupHandler()
		{
			return new ArtikelGroupHandler(Session.FillDataSet, Session.SelectedGroupIDs);
		}

		#region validators

		sealed class ArtikelMappingInfosValid : MappingInfosValid
		{
			public static ArtikelMappingInfosValid Create(ArtikelImportWorker Owner)
			{
				Owner.Session.Mapping.GetMappingTargetTables(Owner.Session.FillDataSet);
				DataColumn[] target = new DataColumn[0], source = new DataColumn[0];
				return new ArtikelMappingInfosValid(target, source);
			}

			ArtikelMappingInfosValid(DataColumn[] Target, DataColumn[] Source) : base(Target, Source) { }

			public override bool IsCollectionValid
			{
				get
				{
					return base.IsCollectionValid;
				}
			}

			public override bool IsItemValid(MappingListItem Item)
			{
				return base.IsItemValid(Item);
			}
		}

		protected override MappingInfosValid GetMappingListValidator()
		{
			return ArtikelMappingInfosValid.Create(this);
		}

		sealed class ArtikelRowImportValid : RowImportValid
		{
			ArtikelRowCopyJob RowCopyJob;

			public ArtikelRowImportValid(ArtikelRowCopyJob RCJ)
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

			public override bool IsItemValid(MappingJob Item)
			{
				// Replaces the mapped raw value with the resolved ID, or null. The Checked flag is
				// set only when an int ID came back.
				if (Item.TargetColumn.Equals(RowCopyJob.MWStColumn))
				{
					Item.Value = GetMWSt(Item.ValueString, RowCopyJob.TargetTables[0].DataSet);
					if (Item.Value is int)
						MWStChecked = true;
				}
				else if (Item.TargetColumn.Equals(RowCopyJob.EinheitColumn))
				{
					Item.Value = GetEinheit(Item.ValueString, RowCopyJob.TargetTables[0].DataSet);
					if (Item.Value is int)
						EinheitChecked = true;
				}
				return base.IsItemValid(Item);
			}

			#region IsItemValid im Detail

			DataColumn DC_MWStBezeichnung, DC_MWStWert;
			DataTable T_MWStFC;
			object GetMWSt(string valString, DataSet Set)
			{
				// Valid is worked out before trimming, so whitespace-only input counts as Valid,
				// while "" does not.
				bool Valid = !string.IsNullOrEmpty(valString);

				valString = valString == null ? null : valString.Trim();
				double? mwst = null;
				double v;
				// Example: "19%" becomes 0.19, "0.19" stays 0.19, and "19" stays 19. TryParse uses
				// the current culture.
				if (valString != null && valString.Contains("%"))
				{
					if (double.TryParse(valString.Replace("%", "").Trim(), out v))
					{
						mwst = v / 100.0;
					}
				}
				else if (valString != null && double.TryParse(valString.Trim(), out v))
				{
					mwst = v;
				}

				// Caches the lookup table and its columns, and reloads them when a different
				// DataSet is passed in.
				if (T_MWStFC == null || !object.ReferenceEquals(T_MWStFC.DataSet, Set))
				{
					T_MWStFC = Set.Tables["TArtikelMWSt_FixedChoice"];
					DC_MWStBezeichnung = DataColumnParser.FindColumn("Bezeichnung", T_MWStFC);
					DC_MWStWert = DataColumnParser.FindColumn("Wert", T_MWStFC);
				}

				if (mwst != null)
				{
					// Formats the value with the invariant culture so the filter reads e.g.
					// "[Wert]=0.19" whatever the UI culture.
					string strFilter = string.Format("[{0}]={1}", DC_MWStWert.ColumnName
						, ((double)mwst).ToString(CultureInfo.InvariantCulture.NumberFormat));
					var rowsM = T_MWStFC.Select(strFilter);
					if (rowsM.Length > 0)
					{
						return (int)rowsM[0][DbManager.EnsurePrimaryKey(T_MWStFC)[0]];
					}

					// ergänzen
					DataRow mwstrow = T_MWStFC.NewRow();
					// An unknown rate adds a lookup row; 0.19 gets the label "19%" from the
					// "0.##%" format.
					T_MWStFC.Rows.Add(mwstrow);
					mwstrow[DC_MWStWert.ColumnName] = mwst;
					mwstrow["Geloescht"] = false;
					mwstrow[DC_MWStBezeichnung.ColumnName] = ((double)mwst).ToString("0.##%");

					return (int)mwstrow[DbManager.EnsurePrimaryKey(T_MWStFC)[0]];
				}
				else if (!string.IsNullOrEmpty(valString))
				{
					// Text that is not a number is cut to the column's MaxLength, and its quotes
					// are doubled for the filter. Unlike GetEinheit, a miss returns null instead
					// of adding a row.
					string mwstname = (valString.Length > DC_MWStBezeichnung.MaxLength ? valString.Substring(0, DC_MWStBezeichnung.MaxLength).TrimEnd() : valString);
					var rowsS = T_MWStFC.Select(string.Format("[{0}]='{1}'", DC_MWStBezeichnung.ColumnName, mwstname.Replace("'", "''")));

					if (rowsS.Length > 0)
					{
						return (int)rowsS[0][DbManager.EnsurePrimaryKey(T_MWStFC)[0]];
					}
					else
					{
						return null;
					}
				}
				else if (Valid || (valString != null && RowCopyJob.UseEmptyMWSt))
				{
					DbManager.EnsurePrimaryKey(T_MWStFC);
					if (T_MWStFC.Rows.Find(1) != null)
					{
						return 1;
					}
				}
				return null;
			}

			#region Einheit
			DataColumn DC_EinheitBezeichnung;
			DataTable T_EinheitFC;
			object GetEinheit(string valString, DataSet Set)
			{
				bool Valid = !string.IsNullOrEmpty(valString);

				if (T_EinheitFC == null || !object.ReferenceEquals(T_EinheitFC.DataSet, Set))
				{
					T_EinheitFC = Set.Tables["TArtikelEinheit_FixedChoice"];
					DC_EinheitBezeichnung = DataColumnParser.FindColumn("Bezeichnung", T_EinheitFC);
				}

				valString = valString == null ? null : valString.Trim();
				// Unknown unit text adds a new lookup row, so any non-empty text resolves to an
				// ID.
				if (!string.IsNullOrEmpty(valString))
				{
					string einheit = (valString.Length > DC_EinheitBezeichnung.MaxLength ? valString.Substring(0, DC_EinheitBezeichnung.MaxLength).TrimEnd() : valString);
					DataRow[] rows = T_EinheitFC.Select(string.Format("[{0}]='{1}'", DC_EinheitBezeichnung, einheit.Replace("'", "''")));

					if (rows.Length > 0)
					{
						return (int)rows[0][DbManager.EnsurePrimaryKey(T_EinheitFC)[0]];
					}
					else
					{
						DataRow row = T_EinheitFC.NewRow();
						T_EinheitFC.Rows.Add(row);
						row[DC_EinheitBezeichnung] = einheit;
						row["Geloescht"] = false;
						return (int)row[DbManager.EnsurePrimaryKey(T_EinheitFC)[0]];
					}
				}
				else if (Valid || (valString != null && RowCopyJob.UseEmptyEinheit))
				{
					// force correct detection of PK (does not matter here)
					DbManager.EnsurePrimaryKey(T_EinheitFC);

					if (T_EinheitFC.Rows.Find(1) != null)
					{
						return 1;
					}
				}
				return null;
			}
			#endregion Einheit


			#endregion IsItemValid im Detail
			public bool MWStChecked { get; set;}
			public bool EinheitChecked { get; set;}

		}

		protected override RowImportValid GetRowImportValidator(RowCopyJob RCJ)
		{
			return new ArtikelRowImportValid((ArtikelRowCopyJob)RCJ);
		}

		public sealed class ArtikelRowCopyJob : RowCopyJob
		{
			DataColumn _TouchDateColumn, _ArtikelTypColumn, _NachkommaStellenColumn, _MWStColumn, _EinheitColumn;

			/// <summary>
			/// Each column is looked up once in TargetTables[0] and kept for later calls.
			/// </summary>
			public DataColumn TouchDateColumn
			{
				get
				{
					if (_TouchDateColumn == null)
					{
						_TouchDateColumn = DataColumnParser.FindColumn("TouchDate", this.TargetTables[0]);
					}
					return _TouchDateColumn;
				}
			}

			public DataColumn ArtikelTypColumn
			{
				get
				{
					if (_ArtikelTypColumn == null)
					{
						_ArtikelTypColumn = DataColumnParser.FindColumn("ArtikelTyp", this.TargetTables[0]);
					}
					return _ArtikelTypColumn;
				}
			}

			public DataColumn NachkommaStellenColumn
			{
				get
				{
					if (_NachkommaStellenColumn == null)
					{
						_NachkommaStellenColumn = DataColumnParser.FindColumn("Nachkommastellen", this.TargetTables[0]);
					}
					return _NachkommaStellenColumn;
				}
			}

			public DataColumn MWStColumn
			{
				get
				{
					if (_MWStColumn == null)
					{
						_MWStColumn = DataColumnParser.FindColumn("MWSt", this.TargetTables[0]);
					}
					return _MWStColumn;
				}
			}

			public DataColumn EinheitColumn
			{
				get
				{
					if (_EinheitColumn == null)
					{
						_EinheitColumn = DataColumnParser.FindColumn("Einheit", this.TargetTables[0]);
					}
					return _EinheitColumn;
				}
			}

			public bool UseEmptyEinheit { get; set; }
			public bool UseEmptyMWSt { get; set; }
		}

		protected override RowCopyJob CreateRowCopyJob()
		{
			return new ArtikelRowCopyJob();
		}

		protected override bool SetValidateStandardValues(RowCopyJob RCJ)
		{
			ArtikelRowCopyJob ircj = (ArtikelRowCopyJob)RCJ;
			// NewTargetRows runs in step with TargetTables; index 0 is the parent row that the
			// child rows get linked to.
			DataRow parent = ircj.NewTargetRows[0];

			for (int tablecount = 0; tablecount < RCJ.TargetTables.Length; tablecount++)
			{
				DataTable t = ircj.TargetTables[tablecount];
				DataRow row = ircj.NewTargetRows[tablecount];

				switch (t.TableName)
				{
					case "TArtikel":
						{
							row[ircj.TouchDateColumn] = ircj.TouchDate;
							row[ircj.ArtikelTypColumn] = 1;

							object val = row[ircj.NachkommaStellenColumn];
							if (val == null || val is System.DBNull)
							{
								row[ircj.NachkommaStellenColumn] = this.Session.Nachkommastellen;
							}

							// Session defaults go in only when IsItemValid didn't resolve an int
							// ID for that column.
							ArtikelRowImportValid validor = (ArtikelRowImportValid)ircj.ImportValidator;
							if (!validor.MWStChecked)
							{
								row["MWSt_FixedChoiceID"] = this.Session.MWSt;
							}
							if (!validor.EinheitChecked)
							{
								row["Einheit_FixedChoiceID"] = this.Session.Einheit;
							}
							t.Rows.Add(row);
						}
						break;
					case "TArtikelZusaetze":
						// A child table's row may be null, in which case nothing gets added for
						// that table.
						if (row != null)
						{
							t.Rows.Add(row);
							row.SetParentRow(parent);

							object val = row["Gewicht"];
							if (val == null || val is System.DBNull)
							{
								row["Gewicht"] = 0;
							}
						}
						break;
					case "TArtikelEinkauf":
						if (row != null)
						{
							t.Rows.Add(row);
							row.SetParentRow(parent);
						}
						break;
					case "TArtikelPreisVK":
						if (row != null)
						{
							// Example: a TArtikelPreisVK table at index 3 gets price group 1.
							int pk = tablecount - 2; //PK beginnt bei 0, 1 Allgemeinpreis wird übersprungen
							t.Rows.Add(row);
							row["_ArtikelPreisgruppe_FixedChoiceID"] = pk;
							row.SetParentRow(parent);

							object val = row["_vprc_Prozentualer Aufschlag"];
							if (val == null || val is System.DBNull)
							{
								// Uses the parent price group's Prozent as the default markup;
								// this works only because the group ID is set just above.
								row["_vprc_Prozentualer Aufschlag"] = row.GetParentRow("TArtikelPreisVK_TArtikelPreisgruppe_FixedChoice")["Prozent"];
							}
						}
						break;
				}
			}
			return base.SetValidateStandardValues(RCJ);
		}

		protected override bool HandleSync(IxvoTia.OfficeKit.Data.IDbAccessHelpers Db, RowCopyJob RCJ, Dictionary<DataRow, object> ListForSimpleSync)
		{
			return base.HandleSync(Db, RCJ, ListForSimpleSync);
		}

		protected override bool HandleAmbigousSync(IxvoTia.OfficeKit.Data.IDbAccessHelpers Db, RowCopyJob RCJ, Dictionary<DataRow, object[]> ListForMultiSync)
		{
			return base.HandleAmbigousSync(Db, RCJ, ListForMultiSync);
		}

		#endregion validators
	}
}
