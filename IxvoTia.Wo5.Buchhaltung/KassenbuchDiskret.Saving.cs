/*
 * Validates and saves a cash book form whose detail rows keep a change history, and also holds its
 * grid lookup and row calculation handlers. On closing, OnValidateOnExit checks the input or asks
 * about unsaved changes, and OnSaveOnExit then runs SaveWorkingDataSetImpl. That method checks for
 * pending grid edits and for the write lock held through KBSH. It stamps a touch date and has
 * AdjustDetails4History turn edited detail rows into added history copies. It then sends
 * WorkingDataSet through the refresh service inside the scope returned by
 * RemoveDetailHistorie4Save. The define keeps the Trace.TraceWarning calls compiled in, because
 * those methods are conditional on TRACE.
 */
#define TRACE

#region NameSpaceImports

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using IxvoTia.Wo5.GUITools;

using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using PD = IxvoTia.OfficeKit.Plugin.DbManager;

using static IxvoTia.Wo5.GUITools.OKDataBaseSearch;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using Wo5Const = IxvoTia.Wo5.Constants;
using System.Data;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Data;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.Logon;

using IxvoTia.OfficeKit.Printing;
#endregion

namespace IxvoTia.Wo5.Buchhaltung
{
	public sealed partial class KassenbuchDiskret : Wo5MaskOnlyInputWindow
	{
		#region NonDeterministic
		/// <summary>
		/// Siehe Doku in BasisForm.
		/// </summary>
		protected override void OnValidateOnExit(FormClosingEventArgs e)
		{
			// Nothing is checked if an earlier handler has already cancelled the closing.
			if (!e.Cancel)
			{
				StringBuilder sB = new StringBuilder();
				if (this.DialogResult == DialogResult.OK)
				{

					// Only an OK close is validated, and only outside the "Grundeinstellung"
					// configuration: an empty description cancels the close and moves focus to the
					// first needed control.
					if (this.ConfigIdP != "Grundeinstellung" && string.IsNullOrEmpty(Beschreibung.Text))
					{

						sB.Append("Damit das Kassenbuch gespeichert werden kann muß mindestens in der Beschreibung etwas eingegeben werden.");
						MessageBox.Show(sB.ToString(), "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						this.FocusFirstNeededControl(string.Empty);
						e.Cancel = true;
						return;
					}
				}
				else
				{
					// Any non-OK close with unsaved edits asks first; the default button is No, so
					// pressing Enter keeps the form open.
					if (this.IsDirty)
					{
						// DATENSET HAT AENDERUNGEN - Benutzer fragen
						sB.Append("Es sind Änderungen in dem Kassenbuch die noch nicht gespeichert wurden.");
						sB.Append(Environment.NewLine);
						sB.Append(Environment.NewLine);
						sB.Append("Wollen Sie wirklich abbrechen?");
						DialogResult antwort = MessageBox.Show(sB.ToString(), "Bestätigung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
						if (antwort == DialogResult.No)
						{
							// ABBRUCH FORM CLOSING VERMEIDEN
							e.Cancel = true;
						}
					}
				}
			}
		}


		/// <summary>
		/// Siehe Doku in BasisForm.
		/// </summary>
		protected override void OnSaveOnExit(FormClosingEventArgs e)
		{
			if (!IsRemote)
			{
				// When the second split panel is shown, the history button's check state is
				// flipped before its click handler runs, so the handler sees the state a user
				// click would produce.
				if (!this.OkSplitContainer_MasterDetail.Panel2Collapsed)
				{
					this.BtnHistorie.Checked = !this.BtnHistorie.Checked;
					this.BtnHistorie_Click(this.BtnHistorie, EventArgs.Empty);
				}
			}

			// The base class runs first; if it cancels, neither saving nor releasing the lock
			// happens below.
			base.OnSaveOnExit(e);

			if (!e.Cancel)
			{
				if (this.DialogResult == DialogResult.OK)
				{
					// Saves and releases the write lock; a failed save cancels the close so the
					// edits stay on screen.
					e.Cancel = !this.SaveWorkingDataSetImpl(true);
				}
				else
				{
					// A cancelled close never reaches SaveWorkingDataSetImpl, so the lock is
					// released here instead.
					if (!IsRemote)
					{
						// frei werden für neues Forum
						// in SaveWorkingData nicht wegen extra Button.
						KBSH.FreeWriteAccessInDataSet(true);
					}
				}
			}

			// Cleanup and notification run only when the form really closes.
			if (!e.Cancel)
			{
				if (this.WorkingDataSet_RefreshService != null)
				{
					this.WorkingDataSet_RefreshService.Dispose();
				}

				// The callback gets the primary key of the first row of the first table, which
				// after a save of a new book is the key the database assigned.
				if (this.NewKassenBuchID_Callback != null && this.WorkingDataSet != null && this.WorkingDataSet.Tables[0].Rows.Count > 0)
				{
					this.NewKassenBuchID_Callback.SendMessage(new TypedTableTypedKey<TKassenBuch, int>((int)this.WorkingDataSet.Tables[0].Rows[0][this.WorkingDataSet.Tables[0].PrimaryKey[0]]));
				}

				if (!IsRemote)
				{
					// gerade wo die Dinge erledigt sind 
					// und die Kassenbuch DLG als Modal offen ist AppStart Konfiguration speichern
					try
					{
						// A failure while saving the state is only shown, so it cannot stop the
						// form from closing.
						this.SaveState();
					}
					catch (Exception excp)
					{
						ErrorHandler.ShowError(excp, "Kassenbuch Konfigurationsfehler!");
					}
				}
			}
		}

		/// <summary>
		/// Gathers the binding sources of both grids, plus those of the counting protocol when it
		/// is still alive. It passes them with the history columns to the helper, and the caller
		/// keeps the returned object in a using block around the database update.
		/// </summary>
		private IDisposable RemoveDetailHistorie4Save()
		{
			DataTable dtKassenBuchDetails = this.WorkingDataSet.Tables["TKassenBuchDetail"];
			List<OKBindingSource> OKBindingSources = new List<OKBindingSource>(new OKBindingSource[] { this.DGVPositionen.DataSource, this.DGVHistorie.DataSource });
			if (this.zaehlProt != null && !this.zaehlProt.IsDisposed)
			{
				OKBindingSources.AddRange(this.zaehlProt.BindingSources4Cleanup4Save);
			}
			return KassenbuchDetailHelper.RemoveSession.RemoveDetailHistory4Save(OKBindingSources.ToArray(), dtKassenBuchDetails, Rel_DetailHistorie, this.KBDID_calcInit, this.KBD_iscurr, this.KBD_numEditsAll);
		}

		/// <summary>
		/// For every modified detail row of the current book whose checked columns really differ,
		/// the edit is either reverted (locked rows) or moved into a new added row. The original
		/// row returns to its stored values. Rows added by hand only get their author and timestamp
		/// set.
		/// </summary>
		private void AdjustDetails4History(DateTime touchDate)
		{
			DataTable dtKassenBuch = this.WorkingDataSet.Tables[0];
			DataRow kassenBuchDataRow = dtKassenBuch.Rows[0];
			DataTable dtDetails = this.WorkingDataSet.Tables["TKassenBuchDetail"];
			DataColumn colSperrDatum = DataColumnParser.FindColumn("DatumSperrung", dtDetails);

			// ModifiedCurrent picks edited rows; the second select picks added rows without an
			// initial detail ID, that is, rows entered by hand rather than history copies.
			DataRow[] detailRows_modified = dtDetails.Select(string.Format("[KassenBuchID]={0}", kassenBuchDataRow[PD.EnsurePrimaryKey(dtKassenBuch)[0]]), null, DataViewRowState.ModifiedCurrent);
			DataRow[] detailRows_addedManual = dtDetails.Select(string.Format("[KassenBuchID]={0} AND [{1}] IS NULL", kassenBuchDataRow[PD.EnsurePrimaryKey(dtKassenBuch)[0]], "KassenBuchDetailID_Initial"), null, DataViewRowState.Added);

			List<DataRow> detailRows_HistAdded = new List<DataRow>();

			DataColumn colKBDInitial = dtDetails.Columns["KassenBuchDetailID_Initial"];
			DataColumn colBenutzerID = dtDetails.Columns[FieldName_BenutzerID];
			int currentBenutzerID = PrincipalAccess.CurrentIdentity.BenutzerID;

			for (int i = 0; i < detailRows_modified.Length; i++)
			{
				DataRow detailRow = detailRows_modified[i];
				// wir checken nur Felder aus wenn die sich auch unterscheiden nach den Modifications
				bool isModifiedAndNeedsHistory = false;
				// The list of compared columns is built once and cached. It leaves out added
				// columns, expression columns, read-only columns, the lock date and Kassenbericht,
				// so changes only in those never create history.
				if (this.CheckModifiedColumns == null)
				{
					List<DataColumn> columns = new List<DataColumn>(dtDetails.Columns.Count - this.AddedColumnNames.Count);
					DataColumn colKassenBericht = DataColumnParser.FindColumn("Kassenbericht", dtDetails);
					foreach (DataColumn DCol in dtDetails.Columns)
					{
						if (!this.AddedColumnNames.Contains(DCol.ColumnName) && string.IsNullOrEmpty(DCol.Expression)
							&& !DCol.ReadOnly && DCol != RTH.colSperrDatum && DCol != colKassenBericht)
						{
							columns.Add(DCol);
						}
					}
					this.CheckModifiedColumns = columns.ToArray();
				}
				foreach (DataColumn dataCol in this.CheckModifiedColumns)
				{
					// object.Equals treats two DBNull values as equal, so a cell that stays empty
					// does not count as a change.
					if (!object.Equals(detailRow[dataCol, DataRowVersion.Current], detailRow[dataCol, DataRowVersion.Original]))
					{
						isModifiedAndNeedsHistory = true;
						break;
					}
				}

				if (isModifiedAndNeedsHistory)
				{
					// Danach wird der Datensatz genullt und mit gefülltem afterimageinfo als history eingefügt
					// der neue Datensatz ist wieder vollständig dem defaultzustand
					// aber bleibt ein addedrecord!
					object colKBDInitialValue = detailRow[this.KBDID_calcInit];
					// A row whose stored version already had a lock date must not change, so its
					// edits are dropped and only a trace warning remains.
					if (detailRow[colSperrDatum, DataRowVersion.Original] is DateTime)
					{
						Trace.TraceWarning("KassenBuchDiskret: DetailDataRow wurde modifiziert, obwohl sie bereits gesperrt war!  Die Bearbeitung wird rückgängig gemacht!");
						detailRow.RejectChanges();
					}
					else
					{
						// If the stored row was still in its default state, no history copy is
						// needed: the row itself becomes a normal entry by the current user.
						if (IsDefaultRow(detailRow, kassenBuchDataRow, dtKassenBuch, DataRowVersion.Original, false))
						{
							// remove initial value
							// use current benutzer as author
							detailRow[colKBDInitial] = DBNull.Value;
							detailRow[colBenutzerID] = currentBenutzerID;

							detailRows_HistAdded.Add(detailRow);
							continue;
						}

						// detailRow hat bereits irgendwelche felder umgeschrieben
						// und muß auch in die Historie verschoben werden
						DataRow detailRowHistory = detailRow.Table.NewRow();
						// neue Datenzeile wird als Identisch übernommen
						object[] itemArray = (object[])detailRow.ItemArray.Clone();
						// beim primary key wird vorzeichen umgedreht
						// somit eindeutigkeit des primary key!
						itemArray[0] = -(int)itemArray[0];
						// ItemArray returns the current, edited values, so the copy carries the
						// edit while the negated key (17 becomes -17) keeps it apart from the
						// original row.
						detailRowHistory.ItemArray = itemArray;
						// hinzufügen dieser zeile ins datenset 
						detailRow.Table.Rows.Add(detailRowHistory);

						// der datensatz wird wieder auf die original werte gesetzt
						detailRow.RejectChanges();

						// die detailRow wird nun als Informationszeile komplettiert
						detailRow = detailRowHistory;

						// This value was read before RejectChanges, so the history copy points
						// back to the initial detail ID of the row it replaces.
						detailRow[colKBDInitial] = colKBDInitialValue;

						// Historie wird anschließend als BenutzerEigen markiert 
						detailRow[colBenutzerID] = currentBenutzerID;
						// SetAdded requires an unchanged row, so the copy is accepted first and
						// then marked as added again, which keeps it an insert with its current
						// values.
						detailRow.AcceptChanges();
						detailRow.SetAdded();

						// die detailRow wird nun mit dem aktuellen Zeitstempel versehen
						detailRows_HistAdded.Add(detailRow);
					}
				}
				else if (object.Equals(detailRow[RTH.colSperrDatum, DataRowVersion.Current], detailRow[RTH.colSperrDatum, DataRowVersion.Original]) || detailRow[RTH.colSperrDatum, DataRowVersion.Original] is DateTime)
				{
					// The row differs only in unchecked columns. It is accepted, so nothing is
					// sent, when the lock date is unchanged or was already set. A newly set lock
					// date leaves it modified so that date gets saved.
					detailRow.AcceptChanges();
				}
			}

			// normale datenzeilen erzeugt
			foreach (DataRow dataRow in detailRows_addedManual)
			{
				// Rows entered by hand get no initial ID and carry the current user as author.
				dataRow[colKBDInitial] = DBNull.Value;
				dataRow[colBenutzerID] = currentBenutzerID;
			}

			// platziere den von uns erzeugten history rows 
			this.ApplyTouchDate("ZeitStempel", touchDate, detailRows_HistAdded.ToArray());

			// platziere den normalen datenrows 
			this.ApplyTouchDate("ZeitStempel", touchDate, detailRows_addedManual);

			// The history columns are recalculated because rows were just added and reverted.
			KassenbuchDetailHelper.CalculateHistoryColumns(dtDetails, this.KBDID_calcInit, this.KBD_iscurr, this.KBD_numEditsAll);
		}

		/// <summary>
		/// Saves without releasing the write lock so editing can go on after printing, then
		/// refreshes the counting protocol so it shows the saved data.
		/// </summary>
		private bool SaveWorkingDataSet4Printing()
		{
			bool result = this.SaveWorkingDataSetImpl(false);
			if (this.zaehlProt != null && !this.zaehlProt.IsDisposed)
			{
				this.zaehlProt.InvokeRefreshData();
			}
			return result;
		}

		/// <summary>
		/// Returns true when there is nothing to save. It returns false when a grid edit is
		/// pending, the write lock was lost, or the update fails; an exception from the update is
		/// thrown on.
		/// </summary>
		private bool SaveWorkingDataSetImpl(bool FreeWriteAccessLock)
		{
			// Ergebnis der Operation
			bool result = true; ;
			if (this.WorkingDataSet != null)
			{
				// A pending edit in an unbound column is only a display flag and is cleared. If
				// the grid is still dirty afterwards, the user must finish or drop the edit first.
				if (this.DGVPositionen.IsCurrentCellDirty || this.DGVPositionen.IsCurrentRowDirty)
				{
					if (!this.DGVPositionen.Columns[this.DGVPositionen.CurrentCellAddress.X].IsDataBound)
					{
						this.DGVPositionen.NotifyCurrentCellDirty(false);
					}

					if (this.DGVPositionen.IsCurrentCellDirty || this.DGVPositionen.IsCurrentRowDirty)
					{
						MessageBox.Show(
							"Bitte beenden Sie die aktuelle Bearbeitung in den Kassenbuchpositionen" + Environment.NewLine +
							"durch verlassen der Zeile (Akzeptieren der Eingabe)" + Environment.NewLine +
							"oder drücken Sie die ESC-Taste (Verwerfen der Eingabe)." + Environment.NewLine + Environment.NewLine +
							"Führen Sie Anschließend den Vorgang erneut aus.",
							"Kassenbuch / Kassenbericht - Speichern",
							MessageBoxButtons.OK,
							MessageBoxIcon.Asterisk);
						return false;
					}
				}

				if (this.WorkingDataSet.HasChanges())
				{
					// Another session has taken the write lock, so the form is locked and nothing
					// is written.
					if (!IsRemote && !this.KBSH.IsMyWriteAccess)
					{
						result = false;
						this.SetGUISperrung(true);

						PrincipalAccess.OfficeKitIdentity currentlyInUseBy = this.KBSH.CurrentlyInUseBy;

						// The other user is named only when the lock holder is known and is not
						// the current user.
						MessageBox.Show(
							"Ihre Bearbeitung des Kassenbuchs hat zu lange gedauert!" +
							Environment.NewLine +
							((currentlyInUseBy == null || currentlyInUseBy.BenutzerID.Equals(PrincipalAccess.CurrentIdentity.BenutzerID)) ? "Ein Benutzer" : ("Der Benutzer " + currentlyInUseBy.Name)) +
							" hat zwischenzeitlich ihren exklusiven Zugriff übernommen!" +
							Environment.NewLine +
							"Von Ihnen aktuell bearbeitete Daten dürfen daher nicht gespeichert werden und werden verworfen." +
							Environment.NewLine +
							"Durch die Übernahme Ihrer Änderungen wäre die Steuergesetzkonformität des Kassenbuchs nicht mehr gegeben." +
							Environment.NewLine +
							Environment.NewLine +
							"Bitte öffnen Sie das Kassenbuch erneut, um an der aktuellen Version Änderungen durchzuführen!",
							"Kassenbuch: Exklusiver Zugriff",
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
					}
					else
					{
						// The flag marks the update in progress and is cleared in the outer
						// finally, even on an exception.
						this.WorkingDataSet_IsInsideUpdate = true;
						try
						{
							// One timestamp is taken here and reused for the detail rows, so the
							// header and its history rows carry the same time.
							DateTime touchDate = this.ApplyTouchDate("TouchDate");
							// Base settings keep no detail history.
							if (!this.IsGrundeinstellungen)
							{
								this.AdjustDetails4History(touchDate);
							}
							if (this.KassenBuchWirdGesperrt)
							{
								this.PersistPersonEigen();
							}
							// The inner finally, which accepts changes and recalculates the
							// history columns, runs before this scope is disposed.
							using (this.RemoveDetailHistorie4Save())
							{

								if (!IsRemote)
								{
									// When closing, the lock is released before the update; a
									// failed save of a new book requests it again below.
									if (FreeWriteAccessLock)
									{
										this.KBSH.FreeWriteAccessInDataSet(false);
									}
								}

								try
								{
									if (this.WorkingDataSet_RefreshService != null)
									{
										// The result of the update decides success; without a
										// refresh service, result stays true.
										result = this.WorkingDataSet_RefreshService.UpdateDataSet(this.WorkingDataSet, null, RefreshType.Precise);
										if (this.SortHelper != null)
										{
											this.CalculateSorting();
										}

										if (this.WorkingDataSet.Tables.Count > 0 && this.WorkingDataSet.Tables[0].Rows.Count > 0)
										{
											// CtorID takes the key of the saved header row, which
											// is new after the first save.
											this.CtorID = new TypedTableTypedKey<TKassenBuch, int>((int)this.WorkingDataSet.Tables[0].Rows[0][this.WorkingDataSet.Tables[0].PrimaryKey[0]]);
										}
									}

								}
								catch (Exception excpt)
								{
									result = false;
									if (!IsRemote)
									{
										if (FreeWriteAccessLock)
										{
											// A header row still in Added state means a new book
											// was not stored, so the write lock released above is
											// requested again before the exception is thrown on.
											if (this.WorkingDataSet != null && this.WorkingDataSet.Tables.Count > 0 && this.WorkingDataSet.Tables[0].Rows.Count > 0 && this.WorkingDataSet.Tables[0].Rows[0].RowState == DataRowState.Added)
											{
												this.KBSH.RequestWriteAccess();
											}
										}
									}
									// rethrow
									throw excpt;
								}
								finally
								{
									// Failure goes to the concurrency handling; success accepts
									// all changes. IsDirty follows the result either way.
									if (!result)
									{
										GUIHelpers.KonkurrenzSimpleHandling(this);
									}
									else
									{
										this.WorkingDataSet.AcceptChanges();
									}
									this.IsDirty = !result;
									DataTable dtDetails = this.WorkingDataSet.Tables["TKassenBuchDetail"];
									// Recalculated after both outcomes, because accepting or
									// keeping changes alters the row states that the history
									// columns depend on.
									KassenbuchDetailHelper.CalculateHistoryColumns(dtDetails, this.KBDID_calcInit, this.KBD_iscurr, this.KBD_numEditsAll);
								}
							}
						}
						finally
						{
							// Fail-Safe
							if (result)
							{
								// Changes that are still pending after a successful update are
								// accepted, so the form does not report unsaved data.
								if (this.WorkingDataSet.HasChanges())
								{
									this.WorkingDataSet.AcceptChanges();
								}
							}
							this.WorkingDataSet_IsInsideUpdate = false;
						}
					}
				}
			}
			return result;
		}


		#endregion None-Deterministic


		#region Events

		/// <summary>
		/// Each time a cell is entered, drop-down search in the Bezeichnung, MWSt and Konto columns
		/// is turned on only when that column is editable.
		/// </summary>
		private void DGVPositionen_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			DataGridViewColumn sender_col = this.DGVPositionen.Columns[e.ColumnIndex];
			bool backUpDGV_ReadOnly = sender_col.ReadOnly;

			if (sender_col is IColumnSearchDropDownHandling && (
				sender_col.Name == ColBezeichnung.ColumnName ||
				sender_col.Name == ColMWSt.ColumnName ||
				sender_col.Name == ColKonto.ColumnName)
				)
			{
				IColumnSearchDropDownHandling col2 = (IColumnSearchDropDownHandling)sender_col;
				col2.IsDropDownSearch = !backUpDGV_ReadOnly;
			}

		}

		// Wird benötigt damit die zugeordneten Werte auch bei "normaler" Suche zugeordnet werden
		private void searchTrigger_KontoLookup_BeforeSearchCall(object sender, CancelEventArgs e)
		{
			// Immer 
			searchTrigger_KontoLookup._InitialSearchText = "*";

			Lookup_Konto_Definition.SearchSession.MaxRowCount = int.MinValue;
			// Joins the account lookup table with up to 100 account names used in detail rows.
			// Their MAX detail IDs are negated so they cannot clash with lookup IDs, and ordering
			// by that ID descending keeps the most recently used names. The {1} placeholder is
			// left in the string.
			string sql =
				"SELECT [TKassenBuchKonto_LookUp].[LookUpID] AS [KassenBuchKonto_LookUpID], [TKassenBuchKonto_LookUp].[Bezeichnung] AS [_vew_fs_Bezeichnung] FROM (SELECT [x].[KassenBuchKonto_LookUpID] AS [LookUpID], [x].[Bezeichnung] AS [Bezeichnung] FROM [TKassenBuchKonto_LookUp] AS x UNION SELECT (-[ID]) AS [LookUpID], [Bezeichnung] FROM (SELECT TOP " + 100 + " [ID], [Bezeichnung] FROM (SELECT MAX([a].[KassenBuchDetailID]) AS [ID], [a].[Konto] AS [Bezeichnung] FROM [TKassenBuchDetail] AS [a] WHERE [Konto]<>'' AND NOT [KONTO] IS NULL GROUP BY [a].[Konto]) AS [b] ORDER BY [b].[ID] DESC)) AS [TKassenBuchKonto_LookUp] WHERE {1} ORDER BY [Bezeichnung]";

			PD.SearchSessionSetMainSelect(Lookup_Konto_Definition.SearchSession, sql);
			// Sets the drop-down width from the sender, with 300 passed as the value.
			DBSHelpers.SetOptimalDropDownWidth(sender, 300);
		}

		// in dieser Methode können Werte, die nicht definitionsgemäß geliefert werden bereinigt oder aufbereitet werden
		private void searchTrigger_KontoLookup_SearchResultDataAvailable(object sender, SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			// Zuordnung der Suchergebnisse: e.DsWithResult ist die Tabelle aus der man einen Rückgabewert heraussuchen soll.
			DBSHelpers.AssignColumnSearchResult(e, (SearchTrigger_DGVColumn)searchTrigger_KontoLookup, "Bezeichnung");
		}


		// Wird benötigt damit die zugeordneten Werte auch bei "normaler" Suche zugeordnet werden
		private void searchTrigger_MWStLookup_BeforeSearchCall(object sender, CancelEventArgs e)
		{
			// The search always starts from "*" and the stored VAT lookup configuration.
			this.searchTrigger_MWStLookup._InitialSearchText = "*";
			this.searchTrigger_MWStLookup.Owner.SearchMemento = SearchConfig.MWSt_Lookup;
			DBSHelpers.SetOptimalDropDownWidth(sender, 200);
		}

		// in dieser Methode können Werte, die nicht definitionsgemäß geliefert werden bereinigt oder aufbereitet werden
		private void searchTrigger_MWStLookup_SearchResultDataAvailable(object sender, SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			// Zuordnung der Suchergebnisse: e.DsWithResult ist die Tabelle aus der man einen Rückgabewert heraussuchen soll.
			DBSHelpers.AssignColumnSearchResult(e, (SearchTrigger_DGVColumn)searchTrigger_MWStLookup, "Wert");
		}


		private void searchTrigger_VerwendungLookup_BeforeSearchCall(object sender, CancelEventArgs e)
		{
			this.searchTrigger_VerwendungLookup._InitialSearchText = "*";
			this.searchTrigger_VerwendungLookup.Owner.SearchMemento = SearchConfig.Verwendung_Lookup;


			this.Lookup_Verwendung_Definition.SearchSession.MaxRowCount = int.MinValue;
			// Same pattern as the account lookup, but it also returns MWSt and Konto. It draws
			// only on detail rows without a VorgangID, grouped by purpose, VAT and account.
			string sql =
				"SELECT [TKassenBuchVerwendung_LookUp].[LookUpID] AS [KassenBuchVerwendung_LookUpID], [TKassenBuchVerwendung_LookUp].[Bezeichnung] AS [_vew_fs_Bezeichnung], [TKassenBuchVerwendung_LookUp].[MWSt] AS [_vprc_MWSt], [Konto] FROM (SELECT [x].[KassenBuchVerwendung_LookUpID] AS [LookUpID], [x].[Bezeichnung] AS [Bezeichnung], [x].[MWSt] AS [MWSt], [x].[Konto] AS [Konto] FROM [TKassenBuchVerwendung_LookUp] AS x UNION SELECT (-[ID]) AS [LookUpID], [Bezeichnung], [MWSt], [Konto] FROM (SELECT TOP " + 100 + " [ID], [Bezeichnung], [MWSt], [Konto] FROM (SELECT MAX([a].[KassenBuchDetailID]) AS [ID], [a].[Verwendung] AS [Bezeichnung], [a].[MWSt], [a].[Konto] FROM [TKassenBuchDetail] AS [a] WHERE [VorgangID] IS NULL GROUP BY [a].[Verwendung], [a].[MWSt], [a].[Konto]) AS [b] ORDER BY [b].[ID] DESC)) AS [TKassenBuchVerwendung_LookUp] WHERE {1} ORDER BY [Bezeichnung]";

			// The combined select is set only while the checkbox is checked; otherwise the session
			// keeps the main select it already has.
			if (this.Beschreibung_AdditionalValues.Checked)
			{
				PD.SearchSessionSetMainSelect(Lookup_Verwendung_Definition.SearchSession, sql);
			}
			DBSHelpers.SetOptimalDropDownWidth(sender, 700);
		}

		// in dieser Methode können Werte, die nicht definitionsgemäß geliefert werden bereinigt oder aufbereitet werden
		private void searchTrigger_VerwendungLookup_SearchResultDataAvailable(object sender, SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			DataGridViewColumn mwstColumn = this.DGVPositionen.Columns[this.ColMWSt.ColumnName];
			// A read-only grid takes no values from the lookup.
			if (this.DGVPositionen.ReadOnly)
			{
				return;
			}
			// The VAT is copied only when its column is editable; Bezeichnung and Konto are
			// assigned in both cases.
			if (!mwstColumn.ReadOnly)
			{
				// Zuordnung der Suchergebnisse: e.DsWithResult ist die Tabelle aus der man einen Rückgabewert heraussuchen soll.
				DBSHelpers.AssignColumnSearchResults(e, searchTrigger_VerwendungLookup, new string[][] { new string[] { "Bezeichnung", "Beschreibung" }, new string[] { "Konto" }, new string[] { "MWSt" } });
			}
			else
			{
				// Zuordnung der Suchergebnisse: e.DsWithResult ist die Tabelle aus der man einen Rückgabewert heraussuchen soll.
				DBSHelpers.AssignColumnSearchResults(e, searchTrigger_VerwendungLookup, new string[][] { new string[] { "Bezeichnung", "Beschreibung" }, new string[] { "Konto" } });
			}
		}


		/// <summary>
		/// Eventhandler für das Ändern des DateTimePickers.
		/// </summary>
		/// <param name="sender">Von dem Control der das Event auslöst.</param>
		/// <param name="e">Die Parameter.</param>
		private void DatumStart_DateChanged(object sender, EventArgs e)
		{
			// March gives "3/" plus the four-digit year, with no leading zero on the month.
			DateTime DatumStartTemp = (DateTime)this.DatumStart.Date;
			string labelDaten = string.Empty;
			labelDaten = DatumStartTemp.Month + "" + @"/" + DatumStartTemp.Year;
			this.LblDatumStart.Text = labelDaten;

		}

		/// <summary>
		/// Berechnet die Werte der Zeile.
		/// </summary>
		/// <param name="DR">Die Zeile die berechnet werden soll.</param>
		private void CalculateRow(DataRow DR)
		{
			// A null row is ignored.
			if (DR != null)
			{
				object einnahme = DR[this.ColEin];
				object ausgabe = DR[this.ColAus];
				object mwSt = DR[this.ColMWSt];
				// A VAT value that is not a double, such as DBNull, is treated as 0.
				if (!(mwSt is double))
				{
					mwSt = 0.00d;
				}
				if (einnahme is decimal)
				{
					// The VAT is stored as a double and converted to decimal for the calculation.
					DR[this.ColMWStEin] = Calculations.ContainedMWSt((decimal)einnahme, (decimal)(double)mwSt);
				}
				else
				{
					// An emptied amount empties its VAT too (as a book opened anew has it), so the sums leave it out.
					DR[this.ColMWStEin] = DBNull.Value;
				}
				if (ausgabe is decimal)
				{
					DR[this.ColMWStAus] = Calculations.ContainedMWSt((decimal)ausgabe, (decimal)(double)mwSt);
				}
				else
				{
					DR[this.ColMWStAus] = DBNull.Value;
				}
				// Income minus expense: income 100 and expense 30 give 70, only expense 30 gives
				// -30, only income 100 gives 100, and neither gives DBNull.
				DR[ColName_Bestandsänderung] = einnahme is decimal ? ((decimal)einnahme - (ausgabe is decimal ? (decimal)ausgabe : 0.0m)) : (ausgabe is decimal ? (-(decimal)ausgabe) : DBNull.Value);
			}
		}
		#endregion
	}
}
