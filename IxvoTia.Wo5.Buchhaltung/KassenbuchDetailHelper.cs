/*
 * Groups cash book detail rows into edit histories and marks the current row of each. Each row's
 * group key is its KassenBuchDetailID_Initial value, or its own key when that is not an int.
 * CreateHistoryFilterFramework and CreateEditCountingFramework create or reuse the helper columns.
 * CalculateHistoryColumns and InitNewRow fill those columns. GetHistoryRowFilter and
 * GetHistorieDataView then find rows by those same column names. CleanUpDataSource detaches a grid
 * from its bound view.
 */
using System;
using System.Collections.Generic;
using System.Data;

using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Remoting.Data;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Buchhaltung
{
	static class KassenbuchDetailHelper
	{
		/// <summary>
		/// für Grid: FK (Vater -> Kind)
		/// für Datenabzug: PK (Kind -> Eltern)
		/// </summary>
		internal const string relDetailHistory = "DetailHistorie";
		/// <summary>
		/// The calcInit and IsCurrent names are both created by CreateHistoryFilterFramework and
		/// read by name in GetHistoryRowFilter and GetHistorieDataView, so renaming one means
		/// changing both sides.
		/// </summary>
		internal const string colKassenBuchDetailID = "KassenBuchDetailID",
			colBenutzerID = "BenutzerID",
			colKassenBuchDetailID_init = "KassenBuchDetailID_Initial",
			colKassenBuchDetailID_calcInit = "KassenBuchDetailID_calcInit",
			colKassenBuchDetailID_currTemp1 = "KassenBuchDetailID_currTemp1",
			colKassenBuchDetailID_current = "KassenBuchDetailID_current",
			colIsCurrent = "IsCurrent";

		internal const string colNumEdits1 = "_edits1", colNumEdits2 = "_edits2";
		/// <summary>
		/// Name of the edit counter column that CreateEditCountingFramework creates or reuses.
		/// </summary>
		internal const string colNumEditsAll = "Änderungen";


		#region setup columns and relations

		/// <summary>
		/// Kassenbuch bzw. KassenbuchDetail muss bereits gelesen sein.
		/// </summary>
		/// <param name="TKassenBuchDetail"></param>
		internal static void GetHistoryRelation(DataTable TKassenBuchDetail, out DataRelation Relation_DetailHistorie)
		{
			Relation_DetailHistorie = null;
		}


		/// <summary>
		/// Needs the columns from CreateHistoryFilterFramework; pass the column from
		/// CreateEditCountingFramework to fill edit counts as well.
		/// </summary>
		internal static void CalculateHistoryColumns(DataTable TKassenBuchDetail
			, DataColumn KassenBuchDetailID_calcInit, DataColumn IsCurrent
			, DataColumn KBD_numEditsAll = null
			)
		{
			// Suspends notifications and constraint checks while every row gets written; the
			// finally block turns them back on.
			TKassenBuchDetail.BeginLoadData();
			try
			{
				DataColumn KBD_KassenBuchDetailID_init = TKassenBuchDetail.Columns[colKassenBuchDetailID_init];
				DataColumn KBD_KassenBuchDetailID = DbManager.EnsurePrimaryKey(TKassenBuchDetail)[0];

				Dictionary<int, List<DataRow>> dict = new Dictionary<int, List<DataRow>>();
				// Remembers each row's state before the writes, so rows that were only touched by
				// these computed columns can be reset afterwards.
				Stack<KeyValuePair<DataRow, DataRowState>> changes = new Stack<KeyValuePair<DataRow, DataRowState>>();

				// CurrentRows leaves out deleted rows, so they join no group; Select returns an
				// array, so writing to rows in the loop is allowed.
				foreach (DataRow DetailRow in TKassenBuchDetail.Select(null, null, DataViewRowState.CurrentRows))
				{
					changes.Push(new KeyValuePair<DataRow, DataRowState>(DetailRow, DetailRow.RowState));
					object val = DetailRow[KBD_KassenBuchDetailID_init];
					// Example: a row with key 57 and KassenBuchDetailID_Initial 42 goes into group
					// 42; a row with no int initial value starts its own group.
					int targetID = (val is int ? (int)val : (int)DetailRow[KBD_KassenBuchDetailID]);

					List<DataRow> list;
					if (!dict.TryGetValue(targetID, out list))
					{
						list = new List<DataRow>();
						dict.Add(targetID, list);
					}
					list.Add(DetailRow);
					if (val is int)
					{
						DetailRow[KassenBuchDetailID_calcInit] = val;
					}
					else
					{
						val = DetailRow[KBD_KassenBuchDetailID];
						DetailRow[KassenBuchDetailID_calcInit] = val;
					}
					DetailRow[IsCurrent] = false;
				}

				var EditCounting = (KBD_numEditsAll != null);

				foreach (var keyvp in dict)
				{
					var lastIndex = keyvp.Value.Count - 1;
					int currID = keyvp.Key;
					DataRow currRow = null;
					for (int ind = 0; ind < keyvp.Value.Count; ind++)
					{
						DataRow row1 = keyvp.Value[ind];
						int ID = (int)row1[KBD_KassenBuchDetailID];
						// Starting from the group key, the row with the largest key at or above it
						// becomes current. If every key in the group is lower, no row is marked.
						if (ID >= currID)
						{
							currID = ID;
							currRow = row1;
						}
						if (EditCounting)
						{
							// Each row gets its group size minus one, e.g. three rows in a group
							// each get 2.
							row1[KBD_numEditsAll] = lastIndex; 
						}
					}
					if (currRow != null)
					{
						currRow[IsCurrent] = true;
					}
				}


				// A row that went from Unchanged to Modified is accepted again, so the computed
				// values don't make it look edited. Any other state change throws.
				while (changes.Count > 0)
				{
					var change = changes.Pop();
					DataRowState RS = change.Key.RowState;
					if (RS == change.Value)
						continue;
					switch (RS)
					{
						case DataRowState.Detached:
						case DataRowState.Unchanged:
						case DataRowState.Detached | DataRowState.Unchanged:
						case DataRowState.Added:
						case DataRowState.Deleted:
						default:
							throw new InvalidOperationException("In der aktuellen Funktion darf eine Änderung zum folgenden RowState nicht vorkommen: " + RS);
						case DataRowState.Modified:
							if (change.Value == DataRowState.Unchanged)
							{
								change.Key.AcceptChanges();
							}
							else
							{ 
								throw new InvalidOperationException("In der aktuellen Funktion darf eine Änderung von " + change.Value + " zum folgenden RowState nicht vorkommen: " + RS);
							}
							break;
					}
				}
			}
			finally
			{
				TKassenBuchDetail.EndLoadData();
			}
		}

		/// <summary>
		/// temporärer Wert für Bearbeitung
		/// </summary>
		/// <param name="DetailRow"></param>
		/// <param name="KassenBuchDetailID_calcInit"></param>
		/// <param name="IsCurrent"></param>
		internal static void InitNewRow(DataRow DetailRow, DataColumn KassenBuchDetailID_calcInit, DataColumn IsCurrent
			, DataColumn KBD_numEditsAll = null
			)
		{
			DataTable KBD = DetailRow.Table;
			DataColumn PK = DbManager.EnsurePrimaryKey(KBD)[0];
			// Gives the new row the same values CalculateHistoryColumns gives a one-row group: its
			// own key, current, and 0 edits.
			DetailRow[KassenBuchDetailID_calcInit] = DetailRow[PK];
			DetailRow[IsCurrent] = true;
			if (KBD_numEditsAll != null)
				DetailRow[KBD_numEditsAll] = 0;
		}

		/// <summary>
		/// unterscheidet Historie-Einträge und initialisiert andere Spalten
		/// </summary>
		/// <param name="TKassenBuchDetail"></param>
		/// <param name="Relation_DetailHistorie"></param>
		/// <param name="KassenBuchDetailID_calcInit"></param>
		/// <param name="IsCurrent"></param>
		internal static void CreateHistoryFilterFramework(DataTable TKassenBuchDetail
			, out DataRelation Relation_DetailHistorie
			, out DataColumn KassenBuchDetailID_calcInit
			, out DataColumn IsCurrent)
		{
			GetHistoryRelation(TKassenBuchDetail, out Relation_DetailHistorie);
			// Reuses an existing column, because Columns.Add with a name already in the table
			// throws DuplicateNameException.
			if (TKassenBuchDetail.Columns.Contains(colKassenBuchDetailID_calcInit))
			{
				KassenBuchDetailID_calcInit = TKassenBuchDetail.Columns[colKassenBuchDetailID_calcInit];
			}
			else
			{
				KassenBuchDetailID_calcInit = TKassenBuchDetail.Columns.Add(colKassenBuchDetailID_calcInit, typeof(int));
			}

			if (TKassenBuchDetail.Columns.Contains(colIsCurrent))
			{
				IsCurrent = TKassenBuchDetail.Columns[colIsCurrent];
			}
			else
			{
				IsCurrent = TKassenBuchDetail.Columns.Add(colIsCurrent, typeof(bool));
			}
		}

		/// <summary>
		/// Zähler für Änderungen, die unterschiedlich verrechnet werden sollen
		/// </summary>
		/// <param name="TKassenBuchDetail"></param>
		/// <param name="Relation_DetailHistorie"></param>
		/// <param name="KBD_numEditsAll"></param>
		internal static void CreateEditCountingFramework(DataTable TKassenBuchDetail
			, out DataRelation Relation_DetailHistorie
			, out DataColumn KBD_numEditsAll)
		{
			GetHistoryRelation(TKassenBuchDetail, out Relation_DetailHistorie);
			if (TKassenBuchDetail.Columns.Contains(colNumEditsAll))
			{
				KBD_numEditsAll = TKassenBuchDetail.Columns[colNumEditsAll];
			}
			else
			{
				KBD_numEditsAll = TKassenBuchDetail.Columns.Add(colNumEditsAll, typeof(int));
			}
		}


		#endregion setup columns and relations

		internal static string GetHistoryRowFilter(bool includeDeleted)
		{
			return GetHistoryRowFilter(includeDeleted,
				colIsCurrent, "Geloescht");
		}

		internal static string GetHistoryRowFilter(bool includeDeleted, string IsCurrentColumnName, string GeloeschtColumnName)
		{
			// Example: includeDeleted false gives "[IsCurrent] AND ([Geloescht]<>True)".
			string filter = "[" + IsCurrentColumnName + "]";

			if (!includeDeleted)
				filter += " AND ([" + GeloeschtColumnName + "]<>True)";
			return filter;
		}


		/// <summary>
		/// liefert eine DataView auf die Historie der übergebenen Zeile.
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		internal static DataView GetHistorieDataView(DataRow row)
		{
			object val;
			// Returns null while calcInit is still DBNull, i.e. before CalculateHistoryColumns or
			// InitNewRow has filled it.
			if (!((val = row[colKassenBuchDetailID_calcInit]) is int))
				return null;
			// Example: calcInit 42 gives filter "[KassenBuchDetailID_calcInit]=42", sorted by
			// ZeitStempel. The row states include original versions of modified rows and leave out
			// added and deleted ones.
			return new DataView(row.Table,
				string.Format("[{0}]={1}", colKassenBuchDetailID_calcInit, val),
				"ZeitStempel",
				DataViewRowState.Unchanged | DataViewRowState.ModifiedOriginal);
		}


		/// <summary>
		/// cleans the Datasource used by the grid
		/// </summary>
		/// <param name="DGV"></param>
		internal static void CleanUpDataSource(OKGrid DGV)
		{

			DataView dv = DataTableInBindingSourceTools.GetAttachedDataView(DGV.DataSource);
			if (dv != null)
			{
				// Unbinds the inner source and then the grid before the view gets cleaned.
				DGV.DataSource.DataSource = null;
				DGV.DataSource = null;
				DataSetHelpers.CleanDV(dv);
			}
		}

		internal sealed class RemoveSession : IDisposable
		{
			/// <summary>
			/// The private constructor means instances come only from RemoveDetailHistory4Save.
			/// </summary>
			private RemoveSession()
			{
			}

			bool Disposed;

			#region IDisposable Members

			public void Dispose()
			{
			}

			#endregion

			internal static RemoveSession RemoveDetailHistory4Save(OKBindingSource[] bs,
				DataTable dt, DataRelation Rel_DetailHistorie,
				DataColumn KBDID_calcInit, DataColumn KBD_iscurr, DataColumn KBD_numEditsAll,
				DataColumn KBD_temp = null, DataColumn KBD_curr = null,
				DataColumn KBD_numEditsTemp1 = null, DataColumn KBD_numEditsTemp2 = null)
			{
				return new RemoveSession();
			}
		}
	}
}
