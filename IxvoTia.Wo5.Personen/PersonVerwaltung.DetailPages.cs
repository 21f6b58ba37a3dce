/*
 * Fills the detail pages of the person master-detail form: a correspondence preview, a customer's
 * sales, a representative's customers, open items, and files linked to the person. The data-backed
 * pages follow one pattern. A Refresh method stores the master ID in PersonIDMaster, builds an
 * equality condition from it, queries a session that is created on first use and cached, and
 * attaches the result to a detail grid. Because each refresh overwrites PersonIDMaster and the
 * shared condition fields, those fields hold whatever the most recent refresh set. The
 * linked-files page works on the file system instead. It resolves a per-person folder into
 * _path_VerknuepfteDateien_Detail, and both listing and adding files rely on that value.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Personen
{
	public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
	{
		#region DetailKorrespondenz

		/// <summary>
		/// Rebuilds the correspondence preview whenever the current row changes. It shows the
		/// stored rich text and, for the short-letter type only, a second box listing the checked
		/// short-letter options.
		/// </summary>
		private void DataSource_CurrentItemChanged(object sender, System.EventArgs e)
		{
			DataRowView dataRow;
			int colIndex;
			System.String currentValueFullText = System.String.Empty;

			// A colIndex of -1 is treated as "no current correspondence row", and both text boxes
			// are cleared further down.
			base.DetermineAttachInformations(this.DGVDetailKorrespondenz, Col_ColumnName_KorrespondenzID, out dataRow, out colIndex);

			// The previous IsRefreshing value is saved and restored in the outer finally, so a
			// nested refresh puts back the earlier state instead of forcing false.
			this.WasRefreshing = this.IsRefreshing;
			this.IsRefreshing = true;
			try
			{
				this.LPDetailKorrespondenz.SuspendLayout();

				try
				{
					if (colIndex != -1)
					{
						currentValueFullText = IDH.GetStr(Col_Text.ColumnName, dataRow.Row);

						// A temporary box is used only to turn the stored RtfExt text into plain
						// Rtf. The using block disposes it straight away.
						using (OKRichTextBox oKRichTextBox = new OKRichTextBox())
						{
							oKRichTextBox.RtfExt = currentValueFullText;
							this.RtfDetailKorrespondenz.Rtf = oKRichTextBox.Rtf;
						}

						int id_Type = IDH.GetInt(Col_KorrespondenzTyp_FixedChoiceID.ColumnName, dataRow.Row);

						// Only the short-letter type gives layout row 1 half the panel by percent.
						// Every other type collapses that row to an absolute height of 0 and hides
						// the box.
						if (id_Type == (int)IxvoTia.OfficeKit.DataBase.DataTableTyping.TKorrespondenzTyp_FixedChoice.ID.Kurzbrief)
						{
							this.RtfDetailKurzBrief.Show();
							this.LPDetailKorrespondenz.RowStyles[1].SizeType = SizeType.Percent;
							this.LPDetailKorrespondenz.RowStyles[1].Height = 50;
							this.HDetailKorrespondenz.Values.Heading = "Kurzbriefoptionen und Text";


							// DocBuilder is a member reused on every call, so it is emptied before
							// StartDoc writes the document header.
							DocBuilder.Length = 0;
							IDH.StartDoc(DocBuilder, _Size.DIN5, RtfDetailKorrespondenz.Font.Name.ToString());

							// The value read from this column is treated as a set of short-letter
							// flags; zero or a negative value builds no flag text and empties the
							// short-letter box.
							Int32 intA = IDH.GetInt(Col_PNr.ColumnName, dataRow.Row);
							if (intA > 0)
							{
								// sBTemp collects the paragraphs of one heading group at a time
								// and must start empty.
								sBTemp.Remove(0, sBTemp.Length);
								// Each test requires every bit of the flag to be set. For example,
								// a value holding Zeichnung and Kopie lists exactly those two
								// lines, in the fixed order of these tests.
								if ((intA & (Int32)KITPerson.Kurzbrief.Zeichnung) == (Int32)KITPerson.Kurzbrief.Zeichnung)
									IDH.AddParagraph(sBTemp, "Zeichnung", FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);
								if ((intA & (Int32)KITPerson.Kurzbrief.Original) == (Int32)KITPerson.Kurzbrief.Original)
									IDH.AddParagraph(sBTemp, "Original", FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);
								if ((intA & (Int32)KITPerson.Kurzbrief.Kopie) == (Int32)KITPerson.Kurzbrief.Kopie)
									IDH.AddParagraph(sBTemp, "Kopie", FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);
								if ((intA & (Int32)KITPerson.Kurzbrief.Prospekt) == (Int32)KITPerson.Kurzbrief.Prospekt)
									IDH.AddParagraph(sBTemp, "Prospekt", FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);
								if ((intA & (Int32)KITPerson.Kurzbrief.Muster) == (Int32)KITPerson.Kurzbrief.Muster)
									IDH.AddParagraph(sBTemp, "Muster", FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);
								if ((intA & (Int32)KITPerson.Kurzbrief.CD) == (Int32)KITPerson.Kurzbrief.CD)
									IDH.AddParagraph(sBTemp, "CD", FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);
								// The enclosure flag does not add a fixed label. It adds the free
								// text from the Anlage column.
								if ((intA & (Int32)KITPerson.Kurzbrief.Anlage) == (Int32)KITPerson.Kurzbrief.Anlage)
									IDH.AddParagraph(sBTemp, IDH.GetVal(Col_Anlage.ColumnName, dataRow.Row), FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);

								// The "Als Anlage erhalten Sie" heading appears only if at least
								// one enclosure flag produced text. sBTemp is cleared after
								// copying so the request group below starts empty.
								if (sBTemp.Length > 0)
								{
									IDH.AddSingleText(DocBuilder, "Als Anlage erhalten Sie", FontStyle.Regular, _Color.Blue);
									IDH.AddParagraph(DocBuilder, EmptyRendering.Always);
									IDH.CopySB1ToSB2(sBTemp, DocBuilder);
									sBTemp.Remove(0, sBTemp.Length);

									IDH.AddParagraph(DocBuilder, EmptyRendering.Always);
								}

								if ((intA & (Int32)KITPerson.Kurzbrief.RueckSprache) == (Int32)KITPerson.Kurzbrief.RueckSprache)
									IDH.AddParagraph(sBTemp, "Ruecksprache", FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);
								if ((intA & (Int32)KITPerson.Kurzbrief.Kenntnisnahme) == (Int32)KITPerson.Kurzbrief.Kenntnisnahme)
									IDH.AddParagraph(sBTemp, "Kenntnisnahme", FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);
								if ((intA & (Int32)KITPerson.Kurzbrief.Erledigung) == (Int32)KITPerson.Kurzbrief.Erledigung)
									IDH.AddParagraph(sBTemp, "Erledigung", FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);
								if ((intA & (Int32)KITPerson.Kurzbrief.Zusendung) == (Int32)KITPerson.Kurzbrief.Zusendung)
									IDH.AddParagraph(sBTemp, "Zusendung", FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);
								if ((intA & (Int32)KITPerson.Kurzbrief.Stellungnahme) == (Int32)KITPerson.Kurzbrief.Stellungnahme)
									IDH.AddParagraph(sBTemp, "Stellungnahme", FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);
								if ((intA & (Int32)KITPerson.Kurzbrief.Anruf) == (Int32)KITPerson.Kurzbrief.Anruf)
									IDH.AddParagraph(sBTemp, "Anruf", FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);
								// The request flag adds the free text from the Bitte column,
								// matching how Anlage is handled above.
								if ((intA & (Int32)KITPerson.Kurzbrief.Bitte) == (Int32)KITPerson.Kurzbrief.Bitte)
									IDH.AddParagraph(sBTemp, IDH.GetVal(Col_Bitte.ColumnName, dataRow.Row), FontStyle.Regular, _Color.NoColor, _Indent.One, EmptyRendering.Never);

								// The second group gets its "Mit der Bitte um" heading only when a
								// request flag matched. sBTemp is not cleared here; it is cleared
								// at the start of the next positive build.
								if (sBTemp.Length > 0)
								{
									IDH.AddSingleText(DocBuilder, "Mit der Bitte um", FontStyle.Regular, _Color.Blue);
									IDH.AddParagraph(DocBuilder, EmptyRendering.Always);
									IDH.CopySB1ToSB2(sBTemp, DocBuilder);
								}
								// EndDoc runs even when neither group matched, so the box receives
								// a document with no option lines.
								IDH.EndDoc(DocBuilder);
								this.RtfDetailKurzBrief.Rtf = DocBuilder.ToString();
							}
							else
							{
								this.RtfDetailKurzBrief.Rtf = string.Empty;
							}
						}
						else
						{
							this.RtfDetailKurzBrief.Hide();
							this.LPDetailKorrespondenz.RowStyles[1].SizeType = SizeType.Absolute;
							this.LPDetailKorrespondenz.RowStyles[1].Height = 0;
							this.HDetailKorrespondenz.Values.Heading = "Text";
						}
					}
					else
					{
						// With no current row only the texts are cleared. The layout row and
						// heading keep whatever the last shown row set.
						this.RtfDetailKorrespondenz.Rtf = string.Empty;
						this.RtfDetailKurzBrief.Rtf = string.Empty;
					}
				}
				finally
				{
					// Layout is resumed in finally so the panel is not left suspended if reading
					// the row throws.
					this.LPDetailKorrespondenz.ResumeLayout();
				}
			}
			finally
			{
				this.IsRefreshing = this.WasRefreshing;
			}
		}
		#endregion

		#region  DetailUmsaetzeEinesKunden

		/// <summary>
		/// Created on first access from the select string registered under "Umsätze" with
		/// UmsaetzeEinesKundenSorting, then cached for every later refresh.
		/// </summary>
		public DbManager.ISession SessionUmsaetzeEinesKunden
		{
			get
			{
				if (_SessionUmsaetzeEinesKunden == null)
				{
					string sqlSelect = System.String.Empty;
					string sqlJoin = System.String.Empty;
					this.GetDataSetAccessStrings("Umsätze", out sqlSelect, out sqlJoin);
					_SessionUmsaetzeEinesKunden = DbManager.CreateSession(this.ObjectBag.DataBaseManager, sqlSelect, UmsaetzeEinesKundenSorting);
				}
				return _SessionUmsaetzeEinesKunden;
			}
		}

		/// <summary>
		/// Shows a wait cursor, filters sales by the master ID, attaches them to the sales grid,
		/// then recomputes both totals. The cursor is reset in finally.
		/// </summary>
		private void RefreshDetailUmsaetzeAndAttach(DataRowView drv, int ID)
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			try
			{
				this.PersonIDMaster = new LITERAL<int>(ID);
				this.PersonID_FremdDetailGleichMaster = new EQUAL<int>(PersonID_FremdDetailVorgang, this.PersonIDMaster);

				// The condition compares PersonID_FremdDetailVorgang with the literal master ID,
				// and no further argument is passed.
				DataSet ds = this.SessionUmsaetzeEinesKunden.GetDataSet(PersonID_FremdDetailGleichMaster, null);

				base.AttachDataToDetailGrid(ds, TableName_Vorgang, this.DGVDetailUmsaetze, "Umsätze");

				// The totals are computed only after the grid has been given the new data set.
				CalculateNettoerloese();
				CalculateZahlungsbetraege();
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Adds three computed decimal columns to the first table so credit rows can be shown apart
		/// from ordinary sales. The expressions assume all three source columns are found.
		/// </summary>
		private void AdjustDetailUmsaetzeDataSet(DataSet ds)
		{
			DataTable table = ds.Tables[0];

			#region Spalten mit Ausdrücken hinzufügen

			DataColumn dc_Amount = DataColumnParser.FindColumn("Nettoerlös", table);

			DataColumn dc_ReceiptAmount = DataColumnParser.FindColumn("Zahlungsbetrag", table);

			DataColumn dc_Type = DataColumnParser.FindColumn("Typ", table);

			// Rows whose type is 15 or 17 count as credit rows in the expressions below.
			const System.Int32 rB_Guthaben = 15;
			const System.Int32 rB_Gutschrift = 17;

			// Worked examples of the three columns: a type-17 row with Nettoerlös -50 gets Positiv
			// NULL and Negativ 50. A type-15 row with Zahlungsbetrag 30 gets -30, while any other
			// type keeps 30 unchanged.
			table.Columns.AddRange(new DataColumn[] {
														new DataColumn("_vecy_fs_ExprNettoerlösPositiv", typeof(System.Decimal),
														               string.Format("IIF([{0}] IN({1},{2}),NULL,([{3}]))", dc_Type, rB_Guthaben, rB_Gutschrift,
														                             dc_Amount)),
														new DataColumn("_vecy_fs_ExprNettoerlösNegativ", typeof(System.Decimal),
														               string.Format("IIF([{0}] IN({1},{2}),IIF([{3}]>0,([{3}]),-[{3}]),NULL)", dc_Type, rB_Guthaben,
														                             rB_Gutschrift, dc_Amount)),
														new DataColumn("_iecy_fs_ExprZahlungsbetrag", typeof(System.Decimal),
														               string.Format("IIF([{0}] IN({1},{2}),IIF([{3}]>0,(-[{3}]),[{3}]),([{3}]))", dc_Type, rB_Guthaben,
														                             rB_Gutschrift, dc_ReceiptAmount))
													});

			#endregion
		}

		#endregion

		#region DetailKundeVonVAnzeige

		/// <summary>
		/// Lazily built from the "KundenVonV" select string with no sorting, then reused on later
		/// calls.
		/// </summary>
		public DbManager.ISession SessionKundenEinesVertreters
		{
			get
			{
				if (_SessionKundenEinesVertreters == null)
				{
					string sqlSelect = System.String.Empty;
					string sqlJoin = System.String.Empty;
					this.GetDataSetAccessStrings("KundenVonV", out sqlSelect, out sqlJoin);
					_SessionKundenEinesVertreters = DbManager.CreateSession(this.ObjectBag.DataBaseManager, sqlSelect, null);
				}
				return _SessionKundenEinesVertreters;
			}
		}


		/// <summary>
		/// Lists persons whose PersonID_Related equals the master ID in the representative's
		/// customer grid.
		/// </summary>
		private void RefreshDetailKundeVonVAndAttach(DataRowView drv, int ID)
		{
			this.PersonIDMaster = new LITERAL<int>(ID);
			this.PersonID_RelatedGleichMaster = new EQUAL<int>(PersonID_Related, this.PersonIDMaster);

			DataSet ds = this.SessionKundenEinesVertreters.GetDataSet(PersonID_RelatedGleichMaster, null);
			base.AttachDataToDetailGrid(ds, TableName_PersonRelationZuPerson, this.DGVDetailKundenVonV);
		}

		#endregion

		#region  DetailOffenePostenEinesKunden

		/// <summary>
		/// Lazily built from the open-items select string with OffenePostenEinesKundenSorting.
		/// </summary>
		public DbManager.ISession SessionOffenePostenEinesKunden
		{
			get
			{
				if (_SessionOffenePostenEinesKunden == null)
				{
					string sqlSelect = System.String.Empty;
					string sqlJoin = System.String.Empty;
					this.GetDataSetAccessStrings(DataSetKey_OffenePosten, out sqlSelect, out sqlJoin);
					_SessionOffenePostenEinesKunden = DbManager.CreateSession(this.ObjectBag.DataBaseManager, sqlSelect, OffenePostenEinesKundenSorting);
				}
				return _SessionOffenePostenEinesKunden;
			}
		}

		/// <summary>
		/// Uses the same master filter as the sales page. The target grid depends on the selected
		/// page: the master-data page gets the simple grid with its own empty-text, and any other
		/// page gets the full grid.
		/// </summary>
		private void RefreshDetailOffenePostenAndAttach(DataRowView drv, int ID)
		{
			this.PersonIDMaster = new LITERAL<int>(ID);
			this.PersonID_FremdDetailGleichMaster = new EQUAL<int>(PersonID_FremdDetailVorgang, this.PersonIDMaster);

			DataSet ds = this.SessionOffenePostenEinesKunden.GetDataSet(PersonID_FremdDetailGleichMaster, null);
			if (this.OkNavigatorDetail.SelectedPage == this.PageDetailStammdatenFremd)
			{
				base.AttachDataToDetailGrid(ds, TableName_Vorgang, this.DGVDetailOffenePostenSimple);
				if (ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
					this.DGVDetailOffenePostenSimple.InfoGridNoData = "";
				else
					this.DGVDetailOffenePostenSimple.InfoGridNoData = "Keine offene Rechnung";
			}
			else
				base.AttachDataToDetailGrid(ds, TableName_Vorgang, this.DGVDetailOffenePosten);
		}

		#endregion

		#region DetailVerknüpfteDateien
		/// <summary>
		/// Resolves the linked-files folder of one person. The field is reset to empty first, so an
		/// early return, or a missing row with no existing folder, leaves no path.
		/// </summary>
		private void Path_VerknuepfteDateien_Detail(DataRowView drv, int masterID)
		{
			System.String pathPathName = System.String.Empty;
			System.String pathVerknuepfteDateien = System.String.Empty;
			System.String idTag = System.String.Empty;
			_path_VerknuepfteDateien_Detail = string.Empty;
			pathPathName = PrincipalAccess.SharedFileFolderPath;
			if (System.String.IsNullOrEmpty(pathPathName) ||
				!System.IO.Directory.Exists(pathPathName))
			{
				// Returning here also skips creating the person's folder at the end.
				MessageBox.Show("Es ist ein Fehler bei der Bestimmung des Verknüpfte-Dateien Detailordners aufgetreten.", "Verknüpfte Dateien", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			pathVerknuepfteDateien = System.IO.Path.Combine(PrincipalAccess.SharedFileFolderPath, "Verknuepfte_Dateien");
			// The ID is padded to eight digits, so 42 becomes "00000042".
			idTag = Convert.ToString(masterID).ToString().PadLeft(8, '0');

			if (!System.IO.Directory.Exists(pathVerknuepfteDateien))
				this.ensure_Path_VerknuepfteDateien_Root_exists(pathVerknuepfteDateien);

			if (System.IO.Directory.Exists(pathVerknuepfteDateien))
			{
				// Any subfolder whose name ends with "_00000042" matches, whatever its prefix. A
				// folder still matches after the company or surname changes, and if several match,
				// the first one returned is used.
				string[] FoundPaths = System.IO.Directory.GetDirectories(pathVerknuepfteDateien, "*_" + idTag);
				if (FoundPaths.Length > 0)
				{
					_path_VerknuepfteDateien_Detail = FoundPaths[0];
				}
				else
				{
					if (drv != null)
					{
						System.String[] colValues = new String[3];
						colValues[0] = IDH.GetStr(this.Col_FFirma.ColumnName, drv.Row);
						colValues[1] = IDH.GetStr(this.Col_FNachname.ColumnName, drv.Row);
						colValues[2] = idTag;

						System.String tPathName = OfficeKitHelpers.ConcatStrings(colValues, "_");
						// Company, surname and tag are joined with "_", passed through
						// CleanPathName, and any spaces become underscores. For example, "Alpha
						// Beta", "Gamma" and 42 give "Alpha_Beta_Gamma_00000042", assuming those
						// characters pass CleanPathName unchanged.
						_path_VerknuepfteDateien_Detail = System.IO.Path.Combine(pathVerknuepfteDateien, OfficeKitHelpers.CleanPathName(tPathName, ' ').Replace(" ", "_"));
					}
				}
			}
			this.ensure_path_VerknuepfteDateien_Detail_exists();
		}

		/// <summary>
		/// Read, write and attribute rights are added only when EnsureDirectoryExists reports
		/// success.
		/// </summary>
		private void ensure_Path_VerknuepfteDateien_Root_exists(string Path_VerknuepfteDateien_Root)
		{
			if (OfficeKitHelpers.EnsureDirectoryExists(Path_VerknuepfteDateien_Root, true))
			{
				OfficeKitHelpers.AddDirectorySecurity(Path_VerknuepfteDateien_Root, System.Security.AccessControl.FileSystemRights.ReadData | System.Security.AccessControl.FileSystemRights.WriteData | System.Security.AccessControl.FileSystemRights.ReadExtendedAttributes | System.Security.AccessControl.FileSystemRights.ReadAttributes | System.Security.AccessControl.FileSystemRights.ReadPermissions, System.Security.AccessControl.AccessControlType.Allow);
			}
		}

		/// <summary>
		/// Returns true whenever a path has been resolved, even if creating the directory did not
		/// succeed. Callers still check that the directory exists.
		/// </summary>
		private bool ensure_path_VerknuepfteDateien_Detail_exists()
		{
			if (this._path_VerknuepfteDateien_Detail != System.String.Empty)
			{
				if (OfficeKitHelpers.EnsureDirectoryExists(_path_VerknuepfteDateien_Detail, true))
				{
					OfficeKitHelpers.AddDirectorySecurity(_path_VerknuepfteDateien_Detail,
					                                      System.Security.AccessControl.FileSystemRights.ReadData |
					                                      System.Security.AccessControl.FileSystemRights.WriteData |
					                                      System.Security.AccessControl.FileSystemRights.ReadExtendedAttributes |
					                                      System.Security.AccessControl.FileSystemRights.ReadAttributes |
					                                      System.Security.AccessControl.FileSystemRights.ReadPermissions,
					                                      System.Security.AccessControl.AccessControlType.Allow);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Re-resolves the folder, then fills the grid with one row per file: name without
		/// extension, extension, creation time and full path.
		/// </summary>
		private void RefreshDetailVerknuepfteDateien(DataRowView dataRowView, int masterID)
		{
			this.Path_VerknuepfteDateien_Detail(dataRowView, masterID);

			bool Found = false;
			// Rows are cleared first, so a missing folder leaves an empty grid with the no-data
			// text.
			this.DGVDetailVerknuepfteDateien.Rows.Clear();
			if (this._path_VerknuepfteDateien_Detail != System.String.Empty &&
				System.IO.Directory.Exists(this._path_VerknuepfteDateien_Detail))
			{
				string sExt = System.String.Empty;
				System.String[] sFileInfo;
				string[] FileNames;
				FileNames = System.IO.Directory.GetFiles(this._path_VerknuepfteDateien_Detail);
				if (FileNames.Length > 0)
				{
					this.DGVDetailVerknuepfteDateien.SuspendLayout();
					try
					{
						for (int i = 0; i < FileNames.Length; i++)
						{
							sExt = System.IO.Path.GetExtension(FileNames[i]);
							// ".pdf" becomes "PDF". An extension that is empty or just "." is left
							// as it is.
							if (sExt.Length > 1)
							{
								sExt = sExt.Substring(1, sExt.Length - 1);
								sExt = sExt.ToUpper();
							}

							sFileInfo = new String[4];
							sFileInfo[0] = System.IO.Path.GetFileNameWithoutExtension(FileNames[i]);
							sFileInfo[1] = sExt;
							sFileInfo[2] = Convert.ToString(System.IO.File.GetCreationTime(FileNames[i]));
							sFileInfo[3] = FileNames[i];

							this.DGVDetailVerknuepfteDateien.Rows.Add(sFileInfo);
						}
						// Found is set only when the folder contains at least one file.
						Found = true;
					}
					finally
					{
						this.DGVDetailVerknuepfteDateien.ResumeLayout(false);
					}
				}
			}

			if (Found)
				this.DGVDetailVerknuepfteDateien.InfoGridNoData = "";
			else
				this.DGVDetailVerknuepfteDateien.InfoGridNoData = "Keine verknüpfte Dateien";
		}

		/// <summary>
		/// Requires Modify rights on base objects. It copies one chosen file into the folder
		/// resolved by the last refresh, then forces a refresh of the current detail page so the
		/// grid shows the new file.
		/// </summary>
		private void NewVerknuepfteDatei()
		{
			if (GUIHelpers.HasUserRight(StandardScopes.BaseObjects, UserAccessRights.Right.Modify, true))
			{
				if (this.ensure_path_VerknuepfteDateien_Detail_exists())
				{
					using (OpenFileDialog openFileDialog = new OpenFileDialog())
					{
						openFileDialog.Title = "Datei für Ablage in 'Verknüpfte Dateien' auswählen.";
						openFileDialog.CheckFileExists = true;
						openFileDialog.DereferenceLinks = true;
						openFileDialog.CheckPathExists = true;
						openFileDialog.CheckFileExists = true;
						openFileDialog.Multiselect = false;

						System.Windows.Forms.DialogResult dialogResult = openFileDialog.ShowDialog(this);
						if (dialogResult == System.Windows.Forms.DialogResult.OK || dialogResult == System.Windows.Forms.DialogResult.Yes)
						{
							// Only the file name is kept, so the copy always lands inside the
							// person's folder.
							string destFile = System.IO.Path.Combine(this._path_VerknuepfteDateien_Detail, System.IO.Path.GetFileName(openFileDialog.FileName));

							if (System.IO.File.Exists(destFile))
							{
								// The default button is No, so confirming with Enter keeps the
								// existing file.
								if (MessageBox.Show("Die Datei: '" + openFileDialog.FileName + "' wurde bereits dem ausgewählten Datensatz hinzugefügt!" + System.Environment.NewLine + System.Environment.NewLine +
													"Soll die bestehende Datei überschrieben werden?"
													, "Verknüpfte Dateien", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No)
								{
									return;
								}
							}
							System.IO.File.Copy(openFileDialog.FileName, System.IO.Path.Combine(this._path_VerknuepfteDateien_Detail, destFile), true);
							// RefreshData.Always reloads the page even when nothing else changed,
							// which re-lists the folder.
							this.UpdateOnDemandDetailDataHandler(TriggerTyp.ActualDetailPage, RefreshData.Always, this.OkNavigatorDetail.SelectedPage.Name);
						}
					}
				}
			}
		}

		#endregion
	}
}
