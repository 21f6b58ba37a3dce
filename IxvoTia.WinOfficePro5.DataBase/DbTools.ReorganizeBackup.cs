/*
 * Runs database maintenance for the dialog: reorganising the user and data databases, and backing
 * up the data database. OnShown focuses the button that matches the ConfigId the dialog was opened
 * with, and OpenModal shows the form modally on its UI thread. The reorganise handler first
 * compacts the user database. It then reads the list of data-database connections from it, purges
 * each one, drops its "_tmp" tables and compacts it. Results are collected as RTF through std.IDH,
 * and every report must start with StartDoc and be closed with EndDoc before it is assigned to a
 * rich text box. The backup handler checks the main folder and keeps two generations in its
 * "Aktuell" and "Letzte" subfolders, archiving from a temporary copy of the data database and
 * recording dates in the Backup_Info INI file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Security.AccessControl;
using System.Text;
using System.Windows.Forms;

using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.WinForms;
using std = IxvoTia.Wo5.GUITools;
using Clr = IxvoTia.Wo5.GUITools._Color;

namespace IxvoTia.WinOfficePro5.DataBase
{
	public partial class DbTools : KitWindow, IModalUIPlugin
	{
		/// <summary>
		/// Puts focus on the button for the action the dialog was opened for, so Enter starts it
		/// right away; an unknown ConfigId leaves the default focus, and the CanFocus checks skip
		/// buttons that cannot take focus, such as hidden or disabled ones.
		/// </summary>
		protected override void OnShown(System.EventArgs e)
		{
			base.OnShown(e);

			switch (base.ConfigId)
			{
				case "DB_Reorganize":
					if (BtnDB_Reorganize.CanFocus)
					{
						BtnDB_Reorganize.Focus();
					}
					break;

				// Manual and automatic backup share one button; the automatic case differs only in
				// the extra INI settings and dialog close at the end of BtnDB_Backup_Click.
				case "DB_Backup":
				case "DB_BackupAutomatic":
					if (BtnDB_Backup.CanFocus)
					{
						BtnDB_Backup.Focus();
					}
					break;

				case "DB_RestoreBackup":
					if (BtnDB_RestoreBackup.CanFocus)
					{
						BtnDB_RestoreBackup.Focus();
					}
					break;

				case "DB_MdacMsjetRepair":
					if (BtnDB_MdacMsjetRepair.CanFocus)
					{
						BtnDB_MdacMsjetRepair.Focus();
					}
					break;
			}
		}

		#region Schnittstelle IModalUIPlugin

		/// <summary>
		/// When called from a thread other than the form's own, re-enters itself through Invoke on
		/// the UI thread and passes that result back; otherwise ModalDialogUIHandling does the
		/// showing.
		/// </summary>
		public KitDialogResult OpenModal()
		{
			if (this.InvokeRequired)
			{
				return (KitDialogResult)this.Invoke(new OpenModalDelegate(OpenModal));
			}
			else
			{

				return ModalDialogUIHandling.OpenModal(this);
			}
		}

		#endregion Schnittstelle IModalUIPlugin
		/// <summary>
		/// Compacts the user database, then purges and compacts every data database listed in it,
		/// writing one green "+" or red "-" line per database into the report shown in
		/// RtfDbReorganize_After.
		/// </summary>
		private void BtnDB_Reorganize_Click(object sender, EventArgs e)
		{
			StringBuilder outStr = new StringBuilder();
			outStr.Length = 0;

			string query = string.Empty;

			// The report uses A3 size here, while the backup report uses A4; all Add calls below
			// append to outStr until EndDoc in the finally block.
			std.IDH.StartDoc(outStr, std._Size.A3, RtfDbReorganize_After.Font.Name.ToString());
			std.IDH.AddParagraph(outStr, "Ergebnis der Reorganisation:", FontStyle.Bold,
				std.EmptyRendering.no);
			std.IDH.AddParagraph(outStr, std.EmptyRendering.no);
			std.IDH.AddParagraph(outStr, std.EmptyRendering.no);


			// The finally block runs after the early return and after exceptions as well, so the
			// report is always closed, the completion message always appears and the button is
			// always disabled.
			try
			{
				//Cursor auf Warten setzen
				Cursor.Current = Cursors.WaitCursor;
				// The user database must be openable exclusively before it is compacted; if not,
				// the user is warned and the report keeps only its heading.
				if (!OfficeKitHelpers.CanOpenDatabase_Exclusive(DBBenutzer_Path))
				{
					string myText = string.Format("Die Datei '{0}' konnte nicht repariert werden. {1}Bitte schließen Sie alle offenen {2} Anwendungen und führen danach die Reparatur nochmals durch.",
						DBBenutzer_Path, System.Environment.NewLine, "WinOffice");
					MessageBox.Show(myText, "Datei reparieren", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				// Only after the user database has been compacted are the connections read from
				// it; on failure no data database is touched and a red line is written instead.
				if (OfficeKitHelpers.RepaireDatabase_With_JetComp(DBBenutzer_Path))
				{
					std.IDH.AddSingleText(outStr, "+ ", FontStyle.Bold, Clr.Green);
					std.IDH.AddParagraph(outStr, "Die Benutzer-Datenbank konnte reorganisiert werden.",
						std.EmptyRendering.yes);

					// One row per data database, holding its connection string and label, in
					// ConnectionID order, so the report lists the databases in a stable order.
					string ConString = "SELECT TConnection.ConnectionString, TDataBase.Bezeichnung "
							 + "FROM TConnection INNER JOIN TDataBase ON TConnection.DataBaseID = TDataBase.DataBaseID "
							 + "ORDER BY TConnection.ConnectionID;";

					System.Data.DataTable myDt = new DataTable("dtConnections");
					// This connection stays open until every data database in the loop has been
					// processed.
					using (IDbAccessHelpers obj = DbAccessHelpers.New("ReorgUser", ConStr_DBBenutzer, DataBaseTypes.AccessWorkgroup))
					{
						obj.FillTable(myDt, ConString);
						bool hasTitle = false;
						string myTitle = string.Empty;
						if (myDt != null)
						{
							if (myDt.Rows.Count > 0)
							{
								// Labels are used only when there are two or more rows: with one
								// data database the generic "Die Daten-Datenbank …" texts are
								// written, while with three each line begins with that row's
								// Bezeichnung.
								if (myDt.Rows.Count > 1)
								{
									hasTitle = true;
								}

								DbConnectionStringBuilder dataSource = new DbConnectionStringBuilder();
								string diskAccess = string.Empty;

								for (int i = 0; i < myDt.Rows.Count; i++)
								{
									// The builder, path and title are reset for every row so that
									// nothing from the previous database carries over.
									dataSource.Clear();
									diskAccess = string.Empty;
									myTitle = string.Empty;

									dataSource.ConnectionString = myDt.Rows[i]["ConnectionString"].ToString();

									//Falls mehrere Datenbanken vorhanden sind, einen Titel angeben
									if (hasTitle)
									{
										myTitle = myDt.Rows[i]["Bezeichnung"].ToString();
									}
									// The file path is taken from the "Data Source" key; any
									// exception here is not caught and ends the loop, with the
									// finally block still reporting.
									diskAccess = dataSource["Data Source"].ToString();
									//diskAccess heißt der Pfad, wo die Daten-Datenbank gefunden wird.

									if (File.Exists(diskAccess))
									{
										// All purge statements run on this connection, which is
										// disposed before the exclusive check and the compaction
										// below, so the space freed by the deletes can be
										// reclaimed.
										using (IDbAccessHelpers obj2 = DbAccessHelpers.New("ReorgData", dataSource.ConnectionString, DataBaseTypes.AccessWorkgroup))
										{
											//Datensätze löschen
											StringBuilder sqlCondition = new StringBuilder();
											// Each statement clears the shared builder before
											// appending, so the text passed to ExecuteQueryExt
											// holds exactly one SQL statement.
											sqlCondition.Remove(0, sqlCondition.Length);
											// Removes persons flagged Geloescht whose type is not
											// a template and whose type id is not 7.
											sqlCondition.Append("DELETE TPerson.*, TPersonTyp_FixedChoice.IsTemplate, TPersonTyp_FixedChoice.PersonTyp_FixedChoiceID, TPerson.Geloescht ");
											sqlCondition.Append("FROM TPerson INNER JOIN TPersonTyp_FixedChoice ON TPerson.PersonTyp_FixedChoiceID = TPersonTyp_FixedChoice.PersonTyp_FixedChoiceID ");
											sqlCondition.Append("WHERE (((TPersonTyp_FixedChoice.IsTemplate)=False) AND ((TPersonTyp_FixedChoice.PersonTyp_FixedChoiceID)<>7) AND ((TPerson.Geloescht)=True));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());

											sqlCondition.Remove(0, sqlCondition.Length);
											// The nulling of dangling person references must
											// follow the person delete above, so that references
											// to the rows just deleted are cleared too.
											sqlCondition.Append("UPDATE TZahlungsverkehrVorgang SET TZahlungsverkehrVorgang.PersonID_Fremd = Null ");
											sqlCondition.Append("WHERE (((TZahlungsverkehrVorgang.PersonID_Fremd) Not In (Select PersonID From TPerson)));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());

											sqlCondition.Remove(0, sqlCondition.Length);
											sqlCondition.Append("UPDATE TVorgang SET TVorgang.PersonID_Fremd = Null ");
											sqlCondition.Append("WHERE (((TVorgang.PersonID_Fremd) Not In (Select PersonID From TPerson)));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());

											sqlCondition.Remove(0, sqlCondition.Length);
											sqlCondition.Append("UPDATE TArtikelEinkauf SET TArtikelEinkauf.PersonID = Null ");
											sqlCondition.Append("WHERE (((TArtikelEinkauf.PersonID) Not In (Select PersonID From TPerson)));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());


											//(x) VORGÄNGE
											sqlCondition.Remove(0, sqlCondition.Length);
											// Same pattern as for persons: only flagged rows whose
											// type is not a template are removed.
											sqlCondition.Append("DELETE TVorgang.*, TVorgangTyp_FixedChoice.IsTemplate, TVorgang.Geloescht ");
											sqlCondition.Append("FROM TVorgang INNER JOIN TVorgangTyp_FixedChoice ON TVorgang.VorgangTyp_FixedChoiceID = TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID ");
											sqlCondition.Append("WHERE (((TVorgangTyp_FixedChoice.IsTemplate)=False) AND ((TVorgang.Geloescht)=True));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());

											sqlCondition.Remove(0, sqlCondition.Length);
											// History rows are removed on the Geloescht flag
											// alone, without a template check.
											sqlCondition.Append("DELETE TVorgangHistorie.*, TVorgangHistorie.Geloescht ");
											sqlCondition.Append("FROM TVorgangHistorie ");
											sqlCondition.Append("WHERE (((TVorgangHistorie.Geloescht)=True));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());


											//(x) VORGÄNGE-EINGANG
											sqlCondition.Remove(0, sqlCondition.Length);
											sqlCondition.Append("DELETE TVorgangEingang.*, TVorgangEingangTyp_FixedChoice.IsTemplate, TVorgangEingang.Geloescht ");
											sqlCondition.Append("FROM TVorgangEingang INNER JOIN TVorgangEingangTyp_FixedChoice ON TVorgangEingang.VorgangEingangTyp_FixedChoiceID = TVorgangEingangTyp_FixedChoice.VorgangEingangTyp_FixedChoiceID ");
											sqlCondition.Append("WHERE (((TVorgangEingangTyp_FixedChoice.IsTemplate)=False) AND ((TVorgangEingang.Geloescht)=True));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());

											sqlCondition.Remove(0, sqlCondition.Length);
											// Like the other person references, this runs after
											// the person delete and so also clears references to
											// persons removed in this pass.
											sqlCondition.Append("UPDATE TVorgangEingang SET TVorgangEingang.PersonID_Fremd = Null ");
											sqlCondition.Append("WHERE (((TVorgangEingang.PersonID_Fremd) Not In (Select PersonID From TPerson)));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());


											//(x) KORRESPONDENZ
											sqlCondition.Remove(0, sqlCondition.Length);
											sqlCondition.Append("DELETE TKorrespondenz.*, TKorrespondenzTyp_FixedChoice.IsTemplate, TKorrespondenz.Geloescht ");
											sqlCondition.Append("FROM TKorrespondenz INNER JOIN TKorrespondenzTyp_FixedChoice ON TKorrespondenz.KorrespondenzTyp_FixedChoiceID = TKorrespondenzTyp_FixedChoice.KorrespondenzTyp_FixedChoiceID ");
											sqlCondition.Append("WHERE (((TKorrespondenzTyp_FixedChoice.IsTemplate)=False) AND ((TKorrespondenz.Geloescht)=True));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());

											//(x) KORRESPONDENZ-TEXTVORLAGEN
											sqlCondition.Remove(0, sqlCondition.Length);
											sqlCondition.Append("DELETE TKorrespondenzTextVorlagen.*, TKorrespondenzTextVorlagenTyp_FixedChoice.IsTemplate, TKorrespondenzTextVorlagen.Geloescht ");
											sqlCondition.Append("FROM TKorrespondenzTextVorlagen INNER JOIN TKorrespondenzTextVorlagenTyp_FixedChoice ON TKorrespondenzTextVorlagen.KorrespondenzTextVorlagenTyp_FixedChoiceID = TKorrespondenzTextVorlagenTyp_FixedChoice.KorrespondenzTextVorlagenTyp_FixedChoiceID ");
											sqlCondition.Append("WHERE (((TKorrespondenzTextVorlagenTyp_FixedChoice.IsTemplate)=False) AND ((TKorrespondenzTextVorlagen.Geloescht)=True));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());


											//(x) FREIE-BERECHNUNG-LISTEN
											sqlCondition.Remove(0, sqlCondition.Length);
											sqlCondition.Append("DELETE TFreieBerechnungsListe.*, TFreieBerechnungsListeTyp_FixedChoice.IsTemplate, TFreieBerechnungsListe.Geloescht ");
											sqlCondition.Append("FROM TFreieBerechnungsListe INNER JOIN TFreieBerechnungsListeTyp_FixedChoice ON TFreieBerechnungsListe.FreieBerechnungsListeTyp_FixedChoiceID = TFreieBerechnungsListeTyp_FixedChoice.FreieBerechnungsListeTyp_FixedChoiceID ");
											sqlCondition.Append("WHERE (((TFreieBerechnungsListeTyp_FixedChoice.IsTemplate)=False) AND ((TFreieBerechnungsListe.Geloescht)=True));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());


											//(x) ZAHLUNGSVERKEHR:
											sqlCondition.Remove(0, sqlCondition.Length);
											sqlCondition.Append("DELETE TZahlungsverkehrVorgang.*, TZahlungsverkehrVorgangTyp_FixedChoice.IsTemplate, TZahlungsverkehrVorgang.Geloescht ");
											sqlCondition.Append("FROM TZahlungsverkehrVorgang INNER JOIN TZahlungsverkehrVorgangTyp_FixedChoice ON TZahlungsverkehrVorgang.ZahlungsverkehrVorgangTyp_FixedChoiceID = TZahlungsverkehrVorgangTyp_FixedChoice.ZahlungsverkehrVorgangTyp_FixedChoiceID ");
											sqlCondition.Append("WHERE (((TZahlungsverkehrVorgangTyp_FixedChoice.IsTemplate)=False) AND ((TZahlungsverkehrVorgang.Geloescht)=True));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());

											sqlCondition.Remove(0, sqlCondition.Length);
											// Payment records that point to an account missing
											// from TZahlungsverkehrKonto get Null as their
											// own-account reference.
											sqlCondition.Append("UPDATE TZahlungsverkehrVorgang SET TZahlungsverkehrVorgang.ZahlungsverkehrKontoID_Eigen = Null ");
											sqlCondition.Append("WHERE (((TZahlungsverkehrVorgang.ZahlungsverkehrKontoID_Eigen) Not In (Select ZahlungsverkehrKontoID From TZahlungsverkehrKonto)));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());

											//(x) KASSENBUCH
											sqlCondition.Remove(0, sqlCondition.Length);
											sqlCondition.Append("DELETE TKassenBuch.*, TKassenBuchTyp_FixedChoice.IsTemplate, TKassenBuch.Geloescht ");
											sqlCondition.Append("FROM TKassenBuch INNER JOIN TKassenBuchTyp_FixedChoice ON TKassenBuch.KassenBuchTyp_FixedChoiceID = TKassenBuchTyp_FixedChoice.KassenBuchTyp_FixedChoiceID ");
											sqlCondition.Append("WHERE (((TKassenBuchTyp_FixedChoice.IsTemplate)=False) AND ((TKassenBuch.Geloescht)=True));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());

											sqlCondition.Remove(0, sqlCondition.Length);
											// Runs after the Vorgang delete, so cash book details
											// that pointed to a Vorgang removed in this pass also
											// lose their reference.
											sqlCondition.Append("UPDATE TKassenBuchDetail SET TKassenBuchDetail.VorgangID = Null ");
											sqlCondition.Append("WHERE (((TKassenBuchDetail.VorgangID) Not In (Select VorgangID From TVorgang)));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());


											//(x) INVENTUR
											sqlCondition.Remove(0, sqlCondition.Length);
											sqlCondition.Append("DELETE TInventur.*, TInventurTyp_FixedChoice.IsTemplate, TInventur.Geloescht ");
											sqlCondition.Append("FROM TInventur INNER JOIN TInventurTyp_FixedChoice ON TInventur.InventurTyp_FixedChoiceID = TInventurTyp_FixedChoice.InventurTyp_FixedChoiceID ");
											sqlCondition.Append("WHERE (((TInventurTyp_FixedChoice.IsTemplate)=False) AND ((TInventur.Geloescht)=True));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());


											//(x) ARTIKEL
											sqlCondition.Remove(0, sqlCondition.Length);
											// Removes set-detail rows whose ArtikelID no longer
											// exists in TArtikel.
											sqlCondition.Append("DELETE TArtikelSetDetail.ArtikelID ");
											sqlCondition.Append("FROM TArtikelSetDetail ");
											sqlCondition.Append("WHERE (((TArtikelSetDetail.ArtikelID) Not In (Select ArtikelID From TArtikel)));");
											obj2.ExecuteQueryExt(sqlCondition.ToString());


											#region Letzter Schritt: Temp Tabellen löschen
											DataTable myDtTemp = new DataTable("dtTemp");

											const string delPräfix = "_tmp";
											string delTableName = string.Empty;

											// Any exception while listing or dropping tables is
											// swallowed by the empty catch, so an error stops the
											// remaining drops but not the compaction that follows.
											try
											{
												// The table list from GetTables replaces the empty
												// table created above; each row's TABLE_NAME is
												// checked.
												myDtTemp = obj2.GetTables();

												if (myDtTemp != null && myDtTemp.Rows.Count != 0)
												{
													for (int a1 = 0; (a1 < myDtTemp.Rows.Count); a1++)
													{
														delTableName = myDtTemp.Rows[a1]["TABLE_NAME"].ToString();

														// The first four characters are compared ordinally
														// and case-sensitively: "_tmpImport" is dropped,
														// while "_TMPImport" and "tmp_x" are kept.
														if (OfficeKitHelpers.LeftString(delTableName, 4) == delPräfix)
														{
															// Brackets let names that contain spaces or special
															// characters be dropped.
															query = "DROP TABLE [" + delTableName + "];";
															obj2.ExecuteQueryExt(query);
														}
													}
												}
											}
											catch { }
											#endregion Letzter Schritt: Temp Tabellen löschen
										}

										// A data file that cannot be opened exclusively gets a
										// warning box but no report line, and the loop continues
										// with the next database.
										if (!OfficeKitHelpers.CanOpenDatabase_Exclusive(diskAccess))
										{
											string myText1 = string.Format("Die Datei '{0}' konnte nicht repariert werden. {1}Bitte schließen Sie alle offenen {2} Anwendungen und führen danach die Reparatur nochmals durch.",
												diskAccess, System.Environment.NewLine, "WinOffice");
											MessageBox.Show(myText1, "Datei reparieren", MessageBoxButtons.OK, MessageBoxIcon.Warning);
										}
										else if (OfficeKitHelpers.RepaireDatabase_With_JetComp(diskAccess))
										{
											std.IDH.AddSingleText(outStr, "+ ", FontStyle.Bold, Clr.Green);
											if (myTitle.Length > 0)
											{
												std.IDH.AddParagraph(outStr, myTitle + " konnte reorganisiert werden.",
													std.EmptyRendering.yes);
											}
											else
											{
												std.IDH.AddParagraph(outStr, "Die Daten-Datenbank konnte reorganisiert werden.",
													std.EmptyRendering.yes);
											}
										}
										else
										{
											std.IDH.AddSingleText(outStr, "- ", FontStyle.Bold, Clr.Red);
											if (myTitle.Length > 0)
											{
												std.IDH.AddParagraph(outStr, myTitle + " konnte nicht reorganisiert werden.",
													std.EmptyRendering.yes);
											}
											else
											{
												std.IDH.AddParagraph(outStr, "Die Daten-Datenbank konnte nicht reorganisiert werden.",
													std.EmptyRendering.yes);
											};
										};
									}
									else
									{
										std.IDH.AddSingleText(outStr, "- ", FontStyle.Bold, Clr.Red);
										if (myTitle.Length > 0)
										{
											std.IDH.AddParagraph(outStr, myTitle + " konnte nicht gefunden werden.",
												std.EmptyRendering.yes);
										}
										else
										{
											std.IDH.AddParagraph(outStr, "Die Daten-Datenbank konnte nicht gefunden werden.",
												std.EmptyRendering.yes);
										}

									};
								};
							}
						}
					}
				}
				else
				{
					std.IDH.AddSingleText(outStr, "- ", FontStyle.Bold, Clr.Red);
					std.IDH.AddParagraph(outStr, "Die Benutzer-Datenbank konnte nicht reorganisiert werden.",
						std.EmptyRendering.yes);
				};
			}
			finally
			{
				//Cursor freigeben
				Cursor.Current = Cursors.Default;

				// EndDoc must come before ToString, otherwise the rich text box would receive an
				// unterminated RTF document.
				std.IDH.EndDoc(outStr);
				RtfDbReorganize_After.Rtf = outStr.ToString();

				System.Windows.Forms.MessageBox.Show("Die Reorganisation ist abgeschlossen!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);

				// The button is disabled in every outcome, so reorganisation can run only once per
				// opening of the dialog.
				BtnDB_Reorganize.Enabled = false;
			}
		}

		#region Backup-Einstellung

		/// <summary>
		/// Only fills the text box with the default path; nothing is written to the INI file until
		/// a backup actually runs.
		/// </summary>
		private void SetDefaultBackupDir_Click(object sender, EventArgs e)
		{
			InfoDirBackup.Text = GetDefaultBackupPath();
		}

		#region Starten

		/// <summary>
		/// Creates the compressed archive of the data database, rotates the previous one into
		/// "Letzte", records the dates in Backup_Info and reports into RtfBackup_After.
		/// </summary>
		private void BtnDB_Backup_Click(object sender, EventArgs e)
		{

			Cursor.Current = Cursors.WaitCursor;

			try
			{
				StringBuilder outStr = new StringBuilder();
				outStr.Length = 0;
				std.IDH.StartDoc(outStr, std._Size.A4, RtfBackup_After.Font.Name.ToString());
				std.IDH.AddParagraph(outStr, "Ergebnis der Sicherung:", FontStyle.Bold, std.EmptyRendering.no);

				//Texteingabefeld mit dem Hauptsicherungsverzeichnis übernehmen
				BackupDir_Main = InfoDirBackup.Text;

				//aktuelle (neueste) Sicherung
				string BackupDir_Akt = String.Empty;
				//letzte (nächst ältere) Sicherung
				string BackupDir_Last = String.Empty;

				DateTime myDate = DateTime.Now;

				//Prüfe Letzt-Angaben
				if (BackupDir_Main.Length <= 3)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show("Bitte wählen Sie ein gültiges Hauptsicherungsverzeichnis aus!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
					SelectBackupHauptverzeichnis(null, EventArgs.Empty);
					BtnAbbrechen.Visible = true;
					return;
				}
				else
				{
					String dirDataDatabse = Path.GetDirectoryName(DBDaten_Path);
					// The comparison ignores case, and only the default "<data folder>\Backup"
					// location is created automatically and given FullControl; any other folder
					// must already exist.
					if (String.Compare(InfoDirBackup.Text, Path.Combine(dirDataDatabse, "Backup"), true) == 0)
					{
						//Hier wird unter der Daten-Datenbank ein Backup-Verzeichnis erstellt.
						if (OfficeKitHelpers.EnsureDirectoryExists(BackupDir_Main, true))
						{
							OfficeKitHelpers.AddDirectorySecurity(BackupDir_Main, FileSystemRights.FullControl, AccessControlType.Allow);
						}
					}
					else if (!Directory.Exists(BackupDir_Main))
					{
						//Hier wird geprüft ob der benutzerdefinierte Verzeichnispfad tatsächlich gefunden wird.
						Cursor.Current = Cursors.Default;
						MessageBox.Show("Das von Ihnen gewählte Hauptsicherungsverzeichnis existiert nicht mehr!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						SelectBackupHauptverzeichnis(null, EventArgs.Empty);
						BtnAbbrechen.Visible = true;
						return;
					}

					//VERZEICHNIS "Aktuell": 
					BackupDir_Akt = Path.Combine(BackupDir_Main, "Aktuell");
					//Wenn das Verzeichnis noch nicht existiert, wird es neu erstellt
					if (OfficeKitHelpers.EnsureDirectoryExists(BackupDir_Akt, true))
					{
						OfficeKitHelpers.AddDirectorySecurity(BackupDir_Akt, FileSystemRights.FullControl, AccessControlType.Allow);
					}

					//Verzeichnis "Letzte"
					BackupDir_Last = Path.Combine(BackupDir_Main, "Letzte");
					//Wenn das Verzeichnis noch nicht existiert, wird es neu erstellt
					if (OfficeKitHelpers.EnsureDirectoryExists(BackupDir_Last, true))
					{
						OfficeKitHelpers.AddDirectorySecurity(BackupDir_Last, FileSystemRights.FullControl, AccessControlType.Allow);
					}
				}

				//Eine temporäre Datei erstellen.
				TempFile_DBDaten = System.IO.Path.GetTempFileName();


				// The archive name is fixed: "Wo5_Daten" plus ".lw.gz" gives "Wo5_Daten.lw.gz",
				// whatever the actual file name in DBDaten_Path.
				FileName_DBDaten_WithoutExt = Path.GetFileNameWithoutExtension("Wo5_Daten.lw");
				FileName_DBDaten_Backup = FileName_DBDaten_WithoutExt + ".lw.gz";

				try
				{
					//Die temporäre Datei wird von der neuesten Datenbank erstellt.
					if (File.Exists(DBDaten_Path))
					{
						File.Copy(DBDaten_Path, TempFile_DBDaten, true);
					}
					else
					{
						BtnAbbrechen.Visible = true;
						// The inner finally deletes the temporary file, the exception leaves the
						// method without any INI write, and the button stays enabled.
						throw new Exception("Die Daten-Datenbank wurde nicht gefunden.");
					}

					//Wenn die Datei noch vorhanden ist, kopieren, andernfalls nichts tun.
					if (File.Exists(System.IO.Path.Combine(BackupDir_Akt, FileName_DBDaten_Backup)))
					{
						File.Copy(System.IO.Path.Combine(BackupDir_Akt, FileName_DBDaten_Backup),
								  System.IO.Path.Combine(BackupDir_Last, FileName_DBDaten_Backup), true);
					}

					//Backup erstellen.
					CreateBackup(TempFile_DBDaten, System.IO.Path.Combine(BackupDir_Akt, FileName_DBDaten_Backup));

				}


				finally
				{
					//Nach dem Erstellen der Kopie wird die temporäre Datei wieder gelöscht.
					if (File.Exists(TempFile_DBDaten))
					{
						File.Delete(TempFile_DBDaten);
					}
				};

				//Informationsdatei einlesen
				if (Backup_Info == null)
				{
					// The INI object is created once and reused by later backups in the same
					// dialog.
					Backup_Info = new IniFile(Backup_Info_Path);
				}

				//Das aktuell im INI-File aufberwahrte Datum wird in die letzte Zeile kopiert.
				string AtkDateValue_INI = Backup_Info.ReadString(IniSection_DBName, "AktBackupDate");


				// Both dates are written with the current culture's short and long formats, so
				// their text depends on the system settings.
				Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnernStartDate", DateTime.Today.ToShortDateString());
				Backup_Info.IniWriteValue(IniSection_DBName, "AktBackupDate", myDate.ToLongDateString() + " " + myDate.ToShortTimeString());

				//Der alte Wert am anderes Parameter übergeben
				Backup_Info.IniWriteValue(IniSection_DBName, "LastBackupDate", AtkDateValue_INI);

				//Aktuelles Verzeichnis schreiben 
				Backup_Info.IniWriteValue(IniSection_DBName, "BackupDir", InfoDirBackup.Text);

				//Sonstiges
				Backup_Info.IniWriteValue(IniSection_DBName, "BackupStrategie", "Alternate");

				std.IDH.AddParagraph(outStr, std.EmptyRendering.no);
				std.IDH.AddSingleText(outStr, "+ ", FontStyle.Bold, Clr.Green);
				std.IDH.AddParagraph(outStr, "Die Daten wurden gesichert", FontStyle.Regular, Clr.Green, std.EmptyRendering.yes);

				std.IDH.EndDoc(outStr);

				RtfBackup_After.Rtf = outStr.ToString();
				// The before-box is cleared so that only the result remains visible after a
				// successful backup.
				RtfBackup_Before.Rtf = string.Empty;

				MessageBox.Show("Die Datensicherung ist abgeschlossen!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);

				//Automatik-Backup, zusätzliche Aktionen
				if (base.ConfigId == "DB_BackupAutomatic")
				{
					//Die Einstellungen zur Benachrichtigung werden gespeichert...
					if (BackupBenachrichtigung.Checked)
					{
						Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnernAlleXTage", BackupNachXTagen.Value.ToString());
						Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnern", "-1");
					}
					else
					{
						Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnern", "0");
					}
					this.DialogResult = DialogResult.Cancel;
				}
				// The button is disabled only on success; after the validation returns or an
				// exception it stays enabled for another attempt.
				BtnDB_Backup.Enabled = false;

			}
			finally
			{
				//Cursor freigeben
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Also called directly with a null sender from the validation paths; the picker starts at
		/// the current text, and cancelling leaves the text unchanged.
		/// </summary>
		private void SelectBackupHauptverzeichnis(object sender, EventArgs e)
		{
			//Für das Hauptverzeichnis kann eine eigene Einstellung gewählt werden.
			using (FolderBrowserDialog fd = new FolderBrowserDialog())
			{
				fd.Description =
					"Sie können hier ein eigenes Hauptverzeichnis wählen, in das die " + System.Environment.NewLine +
					"WinOffice pro 5.3 Backup-Dateien gespeichert werden.";
				fd.SelectedPath = InfoDirBackup.Text;

				if (fd.ShowDialog() == DialogResult.OK)
				{
					InfoDirBackup.Text = fd.SelectedPath;
				}
			};
		}

		private string CreateNewBackupPath(string BackupPath, string BackupFileName, DateTime AttachTimeStamp)
		{
			throw new Exception("Vorsicht Diskret Backup ist im Moment nicht implementiert.");
		}

		#endregion Starten

		#endregion Backup-Einstellung
	}
}
