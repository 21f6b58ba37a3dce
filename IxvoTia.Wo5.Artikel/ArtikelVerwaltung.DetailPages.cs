/*
 * Fills the detail panes of an article master-detail form for the selected row. Most refresh
 * methods build RTF text into the shared builders sB and sBTemp and assign it to rich text boxes;
 * the others load article-combination rows or order-document rows into detail grids. The text
 * refreshers save IsRefreshing into Helper, set it to true and restore it in a finally block. They
 * also overwrite shared scratch fields (s, sLines, dt, Rows), so their calls must not interleave.
 * An ID of -1 means no row: each text box is set to the empty builder's text. Navigator event
 * handlers route tab changes to command and button updates and to on-demand detail refreshes.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools;

#endregion

namespace IxvoTia.Wo5.Artikel
{
	public sealed partial class ArtikelVerwaltung
		: Wo5MasterDetailFiltered
	{
		/// <summary>
		/// Writes three RTF boxes: the description, purchase and sales prices (with supplier and
		/// markup), and extras (visible groups, EAN, match code, weight and dimensions). Header
		/// fields come from drv.Row; price and group rows are looked up by ID in the Artikel data
		/// set.
		/// </summary>
		private void RefreshDetailDetailsAndAttach(DataRowView drv, int ID)
		{
			string sResult = string.Empty;
			decimal dPreis;
			double dWert;
			bool bWrite = false;
			int iPersonID = -1;

			// The previous flag is kept so that the outer finally restores it rather than forcing
			// it to false.
			this.Helper = this.IsRefreshing;
			this.IsRefreshing = true;

			try
			{
				this.LPDetail.SuspendLayout();

				try
				{
					#region rtf Beschreibung

					// Clearing the builder first means that with ID -1 the box gets an empty
					// string, because nothing else is appended.
					this.sB.Length = 0;

					if (ID != -1)
					{
						IDH.StartDoc(this.sB, _Size._11, this.RtfDetailBeschreibung.Font.Name.ToString());

						this.s = IDH.GetVal(this.Col_Bezeichnung.ColumnName, drv.Row);
						if (this.s.Length > 0)
						{
							// Only the first element of s is split by rgxLines, and each resulting
							// line becomes its own paragraph.
							this.sLines = rgxLines.Split(this.s[0]);
							for (int x = 0; x < this.sLines.Length; x++)
							{
								IDH.AddParagraph(this.sB, this.sLines[x], FontStyle.Regular);
							}
						}

						IDH.EndDoc(this.sB);
					}

					this.RtfDetailBeschreibung.Rtf = this.sB.ToString();

					#endregion

					#region rtf VK & EK

					this.sB.Length = 0;
					this.sBTemp.Remove(0, this.sBTemp.Length);

					if (ID != -1)
					{
						// The decimal-place count is read as a double and converted through its
						// string form, e.g. 2.0 becomes "2" and then 2, which then selects the
						// currency format for every price below.
						int iNachkomma = Convert.ToInt16(IDH.GetDouble(this.Col_Nachkommastellen.ColumnName, drv.Row).ToString());
						string sPreisFormat = FloatFormatHelpers.GetCurrencyFormat(iNachkomma, SettingsManager.GetSettings());

						// Two documents are built side by side: sB feeds the purchase box and
						// sBTemp feeds the sales box. The purchase loop also writes markup lines
						// into sBTemp, so those appear above the price group table.
						IDH.StartDoc(this.sB, _Size._11, this.RtfDetailEinkauf.Font.Name.ToString());
						IDH.StartDoc(this.sBTemp, _Size._11, this.RtfDetailVerkauf.Font.Name.ToString());

						//EK
						this.dt = new DataTable("Einkauf");
						this.dt = this.GetDataSet("Artikel").Tables[TableName_ArtikelEinkauf];

						// The ID is an int, so the filter needs no quoting, e.g. "ArtikelID=42"
						// when the column constant holds that name.
						this.Rows = this.dt.Select(String.Format("{0}={1}", Col_ColumnName_ArtikelID, ID));
						if (this.Rows.Length > 0)
						{
							// Each purchase row appends its own block, so an article with several
							// purchase rows lists them one after another in the same box.
							foreach (DataRow dr in this.Rows)
							{
								#region -- LArtikelnummer --

								this.s = IDH.GetVal(this.Col_LArtikelNummer.ColumnName, dr);
								if (this.s.Length > 0)
								{
									IDH.AddSingleText(this.sB, "BestellNr.: ", FontStyle.Regular, _Color.Black);
									IDH.Tab(this.sB);
									IDH.AddParagraph(this.sB, this.s);
								}

								#endregion

								#region -- Nettoeinkaufspreis --

								dWert = IDH.GetDouble(this.Col_NettoEK.ColumnName, dr);
								sResult = dWert.ToString(sPreisFormat);
								if (sResult.Length > 0)
								{
									IDH.AddSingleText(this.sB, "EK (Netto): ", FontStyle.Regular, _Color.Black);
									IDH.Tab(this.sB);
									IDH.AddParagraph(this.sB, sResult, FontStyle.Bold);
								}

								#endregion

								#region -- Lieferant --

								iPersonID = IDH.GetInt(this.Col_LPersonID.ColumnName, dr);
								// The supplier block appears only for a positive person ID. Its
								// address fields use EmptyRendering.NbsLine instead of being
								// skipped when empty.
								if (iPersonID > 0)
								{
									IDH.AddParagraph(this.sB);
									IDH.AddParagraph(this.sB, "Lieferant:", FontStyle.Regular, _Color.Black);
									IDH.AddParagraph(this.sB, IDH.GetVal(this.Col_LFirma.ColumnName, dr), FontStyle.Bold, EmptyRendering.NbsLine);
									IDH.AddParagraph(this.sB, IDH.GetVal(new string[] { this.Col_LAnrede.ColumnName, this.Col_LTitel.ColumnName, this.Col_LVorname.ColumnName }, dr), EmptyRendering.NbsLine);
									IDH.AddParagraph(this.sB, IDH.GetVal(this.Col_LNachname.ColumnName, dr), FontStyle.Regular, EmptyRendering.NbsLine);
									IDH.AddParagraph(this.sB, IDH.GetVal(this.Col_LZusatz1.ColumnName, dr), EmptyRendering.NbsLine);
									IDH.AddParagraph(this.sB, IDH.GetVal(this.Col_LZusatz2.ColumnName, dr), EmptyRendering.NbsLine);
									IDH.AddParagraph(this.sB, IDH.GetVal(this.Col_LStrasse.ColumnName, dr), EmptyRendering.NbsLine);
									IDH.AddParagraph(this.sB, IDH.GetVal(new string[] { this.Col_LLand.ColumnName, this.Col_LPLZ.ColumnName, this.Col_LOrt.ColumnName }, dr), EmptyRendering.NbsLine);
								}

								#endregion

								#region -- Marge --

								this.s = IDH.GetVal(this.Col_Marge.ColumnName, dr);
								dWert = IDH.GetDouble(this.Col_Marge.ColumnName, dr);
								sResult = dWert.ToString(sPreisFormat);
								if (sResult.Length > 0)
								{
									IDH.AddSingleText(this.sBTemp, "fester Aufschlag: ", FontStyle.Regular, _Color.Black);
									IDH.AddParagraph(this.sBTemp, sResult);
								}

								#endregion
							}
						}


						//VK
						this.dt = new DataTable("VKs");
						this.dt = this.GetDataSet("Artikel").Tables[TableName_ArtikelPreisVK];

						// Rows are sorted by the price group column, so the table lists groups in
						// that order.
						this.Rows = this.dt.Select(Col_ColumnName_ArtikelID + " = " + ID, this.Col_Preisgruppe.ColumnName);
						if (this.Rows.Length > 0)
						{
							bool bFirst = true;

							sResult = String.Empty;

							foreach (DataRow dr in this.Rows)
							{
								#region -- Header --

								// The header is written once, before the first price row. sResult
								// is still empty here, so the final AddParagraph only ends the
								// header line.
								if (bFirst)
								{
									IDH.AddParagraph(this.sBTemp);

									IDH.AddSingleText(this.sBTemp, "Preisgr: ", FontStyle.Regular, _Color.Black);
									IDH.Tab(this.sBTemp);
									IDH.AddSingleText(this.sBTemp, "VK (Netto - Brutto): ", FontStyle.Regular, _Color.Black);
									IDH.AddParagraph(this.sBTemp, sResult);

									bFirst = false;
									// bWrite is reset before the groups section below, so this
									// value does not carry into the extras box.
									bWrite = true;
								}

								#endregion

								// Preisgruppe
								sResult = IDH.GetStr(this.Col_Preisgruppe.ColumnName, dr);
								if (sResult.Length > 0)
								{
									IDH.AddSingleText(this.sBTemp, sResult, FontStyle.Regular, _Color.Automatic);
								}

								// Two tabs after the group name line up the net and gross prices
								// under the header's second column.
								IDH.Tab(this.sBTemp, 2);

								// Nettopreis
								dWert = IDH.GetDouble(this.Col_NettoVK.ColumnName, dr);
								sResult = dWert.ToString(sPreisFormat);
								IDH.AddSingleText(this.sBTemp, sResult, FontStyle.Regular, _Color.Automatic);

								IDH.AddSingleText(this.sBTemp, " - ", FontStyle.Regular, _Color.Automatic);

								// Bruttopreis
								dWert = IDH.GetDouble(this.Col_BruttoVK.ColumnName, dr);
								sResult = dWert.ToString(sPreisFormat);
								IDH.AddParagraph(this.sBTemp, sResult, EmptyRendering.NbsLine);
							}
						}

						// Both documents are closed only when ID is not -1. Otherwise both
						// builders stay empty and both boxes are cleared below.
						IDH.EndDoc(this.sB);
						IDH.EndDoc(this.sBTemp);
					}

					#region -- Write Content --

					this.RtfDetailVerkauf.Rtf = this.sBTemp.ToString();
					this.RtfDetailEinkauf.Rtf = this.sB.ToString();

					#endregion

					#endregion

					#region rtf Zusaetze

					this.sB.Length = 0;
					{
						if (ID != -1)
						{
							IDH.StartDoc(this.sB, _Size._11, this.RtfDetailZusaetze.Font.Name.ToString());
							// bWrite now tracks whether the groups section wrote anything, so that
							// a blank separator line follows it.
							bWrite = false;

							#region Gruppen

							this.dt = new DataTable("Gruppen");
							this.dt = this.GetDataSet("Artikel").Tables[TableName_ArtikelGruppenZuordnung];

							this.Rows = this.dt.Select(Col_ColumnName_ArtikelID + " = " + ID, this.Col_GBezeichnung.ColumnName);
							if (this.Rows.Length > 0)
							{
								bool bFirst = true;

								foreach (DataRow dr in this.Rows)
								{
									// Hidden groups are skipped. The "Gruppen:" heading is written
									// at the first visible group, so if every group is hidden
									// there is neither a heading nor a separator.
									if (IDH.GetBool(this.Col_GVisible.ColumnName, dr))
									{
										if (bFirst)
										{
											IDH.AddParagraph(this.sB, "Gruppen:", FontStyle.Regular, _Color.Black);
											bFirst = false;
											bWrite = true;
										}

										IDH.Tab(this.sB);

										IDH.AddSingleText(this.sB, "+ ", FontStyle.Bold, _Color.Automatic);
										IDH.AddParagraph(this.sB, IDH.GetVal(this.Col_GBezeichnung.ColumnName, dr), EmptyRendering.NbsLine);
									}
								}
							}

							if (bWrite)
							{
								IDH.AddParagraph(this.sB);
							}

							#endregion

							// bWrite is reused to decide whether EAN or match code output needs a
							// separator line after it.
							bWrite = false;

							#region EAN

							this.s = IDH.GetVal(this.Col_EANCode.ColumnName, drv.Row);
							if (this.s.Length > 0)
							{
								IDH.AddSingleText(this.sB, "EAN Code: ", FontStyle.Regular, _Color.Black);
								IDH.Tab(this.sB);
								IDH.AddParagraph(this.sB, this.s);

								bWrite = true;
							}

							#endregion

							#region Matchcode

							this.s = IDH.GetVal(this.Col_Matchcode.ColumnName, drv.Row);
							if (this.s.Length > 0)
							{
								IDH.AddSingleText(this.sB, "Matchcode: ", FontStyle.Regular, _Color.Black);
								IDH.Tab(this.sB);
								IDH.AddParagraph(this.sB, this.s);

								bWrite = true;
							}

							#endregion

							// Weight uses the three-decimal numeric format from the global
							// settings; width, height and depth use the one-decimal format.
							string sFormat1Numeric = (string)SettingsManager.GetSetting(SettingsManager.GlobalSetting.Format1Numeric);
							string sFormat3Numeric = (string)SettingsManager.GetSetting(SettingsManager.GlobalSetting.Format3Numeric);

							if (bWrite) // grafische Zeilenabtrennung nach EAN oder Matchcode
							{
								IDH.AddParagraph(this.sB, String.Empty);
							}

							bWrite = false;

							#region Ausmaße

							// Weight is read as a decimal, unlike the dimensions, which are read
							// as doubles.
							dPreis = IDH.GetDecimal(this.Col_Gewicht.ColumnName, drv.Row);

							// A zero or negative value leaves the line out, so missing
							// measurements produce no empty labels.
							if (dPreis > 0)
							{
								sResult = dPreis.ToString(sFormat3Numeric);
								IDH.AddSingleText(this.sB, "Gewicht: ", FontStyle.Regular, _Color.Black);
								IDH.Tab(this.sB);
								IDH.AddParagraph(this.sB, sResult);
							}

							dWert = IDH.GetDouble(this.Col_Breite.ColumnName, drv.Row);

							if (dWert > 0)
							{
								sResult = dWert.ToString(sFormat1Numeric);
								IDH.AddSingleText(this.sB, "Breite: ", FontStyle.Regular, _Color.Black);
								IDH.Tab(this.sB, 2);
								IDH.AddParagraph(this.sB, sResult);
							}

							dWert = IDH.GetDouble(this.Col_Hoehe.ColumnName, drv.Row);

							if (dWert > 0)
							{
								sResult = dWert.ToString(sFormat1Numeric);
								IDH.AddSingleText(this.sB, "Höhe: ", FontStyle.Regular, _Color.Black);
								IDH.Tab(this.sB, 2);
								IDH.AddParagraph(this.sB, sResult);
							}

							dWert = IDH.GetDouble(this.Col_Tiefe.ColumnName, drv.Row);

							if (dWert > 0)
							{
								sResult = dWert.ToString(sFormat1Numeric);
								IDH.AddSingleText(this.sB, "Tiefe: ", FontStyle.Regular, _Color.Black);
								IDH.Tab(this.sB, 2);
								IDH.AddParagraph(this.sB, sResult);
							}

							#endregion

							IDH.EndDoc(this.sB);
						}

						// This runs even when ID is -1, clearing the extras box.
						this.RtfDetailZusaetze.Rtf = this.sB.ToString();
					}

					#endregion
				}
				finally
				{
					// Layout resumes even if building or assigning RTF throws.
					this.LPDetail.ResumeLayout();
				}
			}
			finally
			{
				this.IsRefreshing = this.Helper;
			}
		}

		/// <summary>
		/// Free-text variant of the description and extras boxes. Unlike the detail version, the
		/// "Gruppenzugehörigkeit:" heading is written whenever any group row exists, even when no
		/// visible group follows it.
		/// </summary>
		private void RefreshDetailFreitextAndAttach(DataRowView drv, int ID)
		{
			this.Helper = this.IsRefreshing;
			this.IsRefreshing = true;

			try
			{
				this.LPText.SuspendLayout();

				try
				{
					#region rtf Beschreibung
					this.sB.Length = 0;

					if (ID != -1)
					{
						IDH.StartDoc(this.sB, _Size._11, this.RtfDetailTextBeschreibung.Font.Name.ToString());

						this.s = IDH.GetVal(this.Col_Bezeichnung.ColumnName, drv.Row);
						if (this.s.Length > 0)
						{
							this.sLines = rgxLines.Split(this.s[0]);
							for (int x = 0; x < this.sLines.Length; x++)
							{
								IDH.AddParagraph(this.sB, this.sLines[x], FontStyle.Regular);
							}
						}

						IDH.EndDoc(this.sB);
					}

					this.RtfDetailTextBeschreibung.Rtf = this.sB.ToString();
					#endregion

					#region rtf Zusaetze

					// The builder is reset again because sB still holds the description document
					// written above.
					this.sB.Length = 0;

					if (ID != -1)
					{
						IDH.StartDoc(this.sB, _Size._11, this.RtfDetailTextZusaetze.Font.Name.ToString());

						#region Gruppen

						this.dt = new DataTable("Gruppen");
						this.dt = this.GetDataSet("Artikel").Tables[TableName_ArtikelGruppenZuordnung];

						// Rows are sorted by group name, so visible groups appear alphabetically
						// under the heading.
						this.Rows = this.dt.Select(Col_ColumnName_ArtikelID + " = " + ID, this.Col_GBezeichnung.ColumnName);
						if (this.Rows.Length > 0)
						{
							IDH.AddParagraph(this.sB, "Gruppenzugehörigkeit:", FontStyle.Regular, _Color.Black);

							foreach (DataRow dr in this.Rows)
							{
								if (IDH.GetBool(this.Col_GVisible.ColumnName, dr))
								{
									IDH.AddParagraph(this.sB, IDH.GetVal(this.Col_GBezeichnung.ColumnName, dr), EmptyRendering.NbsLine);
								}
							}
						}

						IDH.EndDoc(this.sB);
					}

					this.RtfDetailTextZusaetze.Rtf = this.sB.ToString();

					#endregion
					#endregion
				}
				finally
				{
					this.LPText.ResumeLayout();
				}
			}
			finally
			{
				this.IsRefreshing = this.Helper;
			}
		}

		private void RefreshDetailAuswertungAndAttach(DataRowView drv, int ID)
		{
		}

		/// <summary>
		/// The session is created on the first get and cached in the backing field. Later reads
		/// return the same instance.
		/// </summary>
		public DbManager.ISession SessionArtikelEinerArtikelkombination
		{
			get
			{

				if (this._SessionArtikelEinerArtikelkombination == null)
				{
					string sTableName, sSearchTag;
					this.GetDataSetAccessStrings(DataSetKey_ArtikelEinerArtikelkombination, out sTableName, out sSearchTag);
					this._SessionArtikelEinerArtikelkombination = DbManager.CreateSession(this.ObjectBag.DataBaseManager, sTableName, ArtikelEinerArtikelkombination);
				}

				return this._SessionArtikelEinerArtikelkombination;
			}
		}

		/// <summary>
		/// Builds the condition ArtikelID_Kopf equal to ID, stores both parts in fields, and fills
		/// the selection grid from the combination session. ID -1 is not special-cased here; it
		/// goes into the condition as is.
		/// </summary>
		private void RefreshDetailAuswahlArtikelAndAttach(DataRowView drv, int ID)
		{
			this.ArtikelIDMaster = new LITERAL<int>(ID);
			this.ArtikelIDMaster_Gleich_ArtikelID_Kopf = new EQUAL<int>(ArtikelID_Kopf, this.ArtikelIDMaster);

			DataSet ds = this.SessionArtikelEinerArtikelkombination.GetDataSet(this.ArtikelIDMaster_Gleich_ArtikelID_Kopf);

			this.AttachDataToDetailGrid(ds, TableName_ArtikelSetDetail, this.DGVDetailArtikelAuswahl);
		}

		/// <summary>
		/// Lists non-deleted order documents whose detail rows reference this article, newest
		/// number first. The article type in the filter depends on the selected content page.
		/// </summary>
		private void RefreshDetailEnthaltenInAndAttach(DataRowView drv, int ID)
		{
			// With ID -1 no query runs, and this empty table is attached, which clears the grid.
			this.dt = new DataTable("Vorgänge");

			if (ID != -1)
			{
				switch (this.OkNavigatorContent.SelectedPage.Name)
				{
					case PageName_Artikel:
						// The filter values are an enum value and the integer ID, both written
						// straight into the SQL text.
						this.sqlSelect = "SELECT TVorgang.VorgangID, TVorgang.VorgangTyp_FixedChoiceID, TVorgangDetail.Anzahl, TVorgang.VorgangNummer AS Vorgangsnummer, TVorgang.Datum AS Vorgangsdatum, TVorgangTyp_FixedChoice.Bezeichnung AS Vorgangstyp, TVorgang.NachName AS Nachname, TVorgang.Firma, TVorgang.Zusatz1 FROM (TVorgang INNER JOIN TVorgangTyp_FixedChoice ON TVorgang.VorgangTyp_FixedChoiceID = TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID) INNER JOIN (TVorgangDetail INNER JOIN TArtikel ON TVorgangDetail.ArtikelID = TArtikel.ArtikelID) ON TVorgang.VorgangID = TVorgangDetail.VorgangID WHERE (((TVorgang.Geloescht)=False) AND ((TArtikel.ArtikelTyp_FixedChoiceID)= " + (int)IxvoTia.OfficeKit.DataBase.DataTableTyping.TArtikelTyp_FixedChoice.ID.Artikel + ") AND ((TVorgangDetail.ArtikelID)= " + ID.ToString() + ")) ORDER BY TVorgang.VorgangNummer DESC, TVorgang.Datum;";
						break;

					case "Freitext":
						this.sqlSelect = "SELECT TVorgang.VorgangID, TVorgang.VorgangTyp_FixedChoiceID, TVorgangDetail.Anzahl, TVorgang.VorgangNummer AS Vorgangsnummer, TVorgang.Datum AS Vorgangsdatum, TVorgangTyp_FixedChoice.Bezeichnung AS Vorgangstyp, TVorgang.NachName AS Nachname, TVorgang.Firma, TVorgang.Zusatz1 FROM (TVorgang INNER JOIN TVorgangTyp_FixedChoice ON TVorgang.VorgangTyp_FixedChoiceID = TVorgangTyp_FixedChoice.VorgangTyp_FixedChoiceID) INNER JOIN (TVorgangDetail INNER JOIN TArtikel ON TVorgangDetail.ArtikelID = TArtikel.ArtikelID) ON TVorgang.VorgangID = TVorgangDetail.VorgangID WHERE (((TVorgang.Geloescht)=False) AND ((TArtikel.ArtikelTyp_FixedChoiceID)= " + (int)IxvoTia.OfficeKit.DataBase.DataTableTyping.TArtikelTyp_FixedChoice.ID.Freitext + ") AND ((TVorgangDetail.ArtikelID)= " + ID.ToString() + ")) ORDER BY TVorgang.VorgangNummer DESC, TVorgang.Datum;";
						break;

					default:
						// A page other than the article page or "Freitext" aborts with an
						// exception before any query runs.
						throw new Exception("Für diese Tabreiterseite kann die '... enthalten in' - Auswertung nicht erstellt werden.");
				}

				// The database access object is created on first use and reused for later queries.
				if (this.dbAH == null)
				{
					this.dbAH = DbManager.CreateMainDbAccess("ArtV_Shared(RfrDtEntIn)");
				}

				this.dbAH.FillTable(this.dt, this.sqlSelect);
			}

			this.AttachDataToDetailGrid(this.dt, this.DGVDetailEnthaltenIn);
		}

		private void OkPreselectBarMaster_ApplyPreselect(object sender, EventArgs e)
		{
			// Applying a preselection rebuilds the filtered data set manager for the master grid.
			this.InitFilteredDataSetManager();
		}

		#region Navigator Events

		private void OkNavigatorContent_Selecting(object sender, KryptonPageCancelEventArgs e)
		{
			// The first sort provider's header text takes the name of the page being selected, and
			// the commands are updated before the switch completes.
			this.DGVMainArtikel.SortInfoProviders[0].HeaderText = e.Item.Name;
			this.SetCmdsInAddictionToTabPageContext(e.Item.Name);
		}

		private void OkNavigatorContent_SelectedPageChanged(object sender, EventArgs e)
		{
			// SelectedPage can be null while pages change, so commands are only updated when a
			// page is set.
			if (this.OkNavigatorContent.SelectedPage != null)
			{
				this.SetCmdsInAddictionToTabPageContext(this.OkNavigatorContent.SelectedPage.Name);
			}
		}

		private void OkNavigatorDetail_Selected(object sender, KryptonPageEventArgs e)
		{
			// Selecting a detail page always reloads its data, using the page name as the target,
			// before that page's extra buttons are set.
			this.UpdateOnDemandDetailDataHandler(TriggerTyp.ActualDetailPage, RefreshData.Always, e.Item.Name);
			this.SetAdditionalDetailButtons(e.Item.Name);
		}

		private void OkNavigatorDetail_SelectedPageChanged(object sender, EventArgs e)
		{
			// Only the buttons are updated here. The data reload happens in the Selected handler.
			if (this.OkNavigatorDetail.SelectedPage != null)
			{
				this.SetAdditionalDetailButtons(this.OkNavigatorDetail.SelectedPage.Name);
			}
		}

		#endregion
	}
}
