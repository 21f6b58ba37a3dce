/*
 * Renders the form's own master-data entry into three rich-text panels and loads the per-person
 * detail grids for transactions and correspondence. RefreshDetailStammDatenEigenAndAttach builds
 * each panel's RTF in the shared DocBuilder through the IDH StartDoc, AddParagraph and EndDoc
 * calls, then assigns the text to its box. For an ID of -1 no document is built, so each panel
 * gets the cleared builder's empty text and the logo is removed. The two session properties create
 * their database session on first access and cache it. The grid refresh methods store an equality
 * condition on the person ID in shared fields, load a DataSet through the cached session and pass
 * it to AttachDataToDetailGrid.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Personen
{
	// Personen-Verwaltung
	public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
	{
		void RefreshDetailStammDatenEigenAndAttach(System.Data.DataRowView drv,
															 int ID)
		{
			string EKInhaber = string.Empty;
			// The previous flag is kept in the WasRefreshing field and put back in the outer
			// finally, so a refresh already in progress stays flagged after this method returns.
			WasRefreshing = this.IsRefreshing;
			this.IsRefreshing = true;
			try
			{
				// Layout stays suspended while the panels are filled, and the inner finally
				// resumes it even if building a document throws.
				this.LPDetailStammdatenEigen.SuspendLayout();
				try
				{
					// The builder is shared by all three documents and is cleared before each, so
					// no text from a previous panel carries over.
					DocBuilder.Length = 0;
					if (ID != -1)
					{
						IDH.StartDoc(DocBuilder, _Size.Gross, RtfDetailEigenHauptdaten.Font.Name.ToString());
						// Title and first name are taken from two columns and go into a single
						// paragraph.
						IDH.AddParagraph(DocBuilder, IDH.GetVal(
							new string[] { Col_ETitel.ColumnName, Col_EVorname.ColumnName },
							drv.Row),
								 EmptyRendering.Hiding);
						IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_ENachname.ColumnName, drv.Row),
								FontStyle.Bold,
								 EmptyRendering.Hiding);
						IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_EFirma.ColumnName, drv.Row),
								 EmptyRendering.NoSpace);
						IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_EZusatz1.ColumnName, drv.Row),
								 EmptyRendering.NoSpace);
						IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_EZusatz2.ColumnName, drv.Row),
								 EmptyRendering.NoSpace);
						IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_EStrasse.ColumnName, drv.Row),
								 EmptyRendering.NoSpace);
						// Country, postcode and town are also passed together as one value set for
						// one paragraph.
						IDH.AddParagraph(DocBuilder, IDH.GetVal(
							new string[] { Col_ELand.ColumnName, Col_EPLZ.ColumnName, Col_EOrt.ColumnName }
							, drv.Row), EmptyRendering.NoSpace);
						IDH.EndDoc(DocBuilder);
					}
					this.RtfDetailEigenHauptdaten.Rtf = DocBuilder.ToString();

					// Without a person the logo is set to null rather than left from the
					// previously shown row.
					if (ID != -1) this.PBEigenLogo.Image = IDH.GetImg(Col_ELogo.ColumnName, drv.Row, 74);
					else this.PBEigenLogo.Image = null;

					DocBuilder.Length = 0;
					if (ID != -1)
					{
						IDH.StartDoc(DocBuilder, _Size.Gross, RtfDetailEigenZusaetze.Font.Name.ToString());

						CurrentValues = IDH.GetVal(Col_EAnschriftAbsenderKurz.ColumnName, drv.Row);
						// The value comes back as a string array; an empty array means the column
						// has nothing to show. In that case two empty paragraphs take the place of
						// the label and its value.
						if (CurrentValues.Length > 0)
						{
							IDH.AddParagraph(DocBuilder, @"kurze Anschrift in Adressfeld: ",
									 FontStyle.Regular,
								_Color.DarkGray,
									 EmptyRendering.Hiding);
							IDH.AddParagraph(DocBuilder, CurrentValues,
									 EmptyRendering.NoSpace);
						}
						else
						{
							IDH.AddParagraph(DocBuilder, EmptyRendering.Hiding);
							IDH.AddParagraph(DocBuilder, EmptyRendering.Hiding);
						}
						IDH.AddParagraph(DocBuilder, EmptyRendering.Hiding);

						CurrentValues = IDH.GetVal(Col_ESignatur.ColumnName, drv.Row);
						if (CurrentValues.Length > 0)
						{
							IDH.AddParagraph(DocBuilder, @"Signatur: ",
									FontStyle.Regular,
									_Color.DarkGray,
									 EmptyRendering.Hiding);
							// Only the first value of the signature is used. rgxLines splits it
							// into lines, and each line becomes its own paragraph.
							sLines = rgxLines.Split(CurrentValues[0]);
							for (int I = 0; I < sLines.Length; I++)
							{
								IDH.AddParagraph(DocBuilder, sLines[I],
										 EmptyRendering.Hiding);
							}
						}
						else
						{
							IDH.AddParagraph(DocBuilder, EmptyRendering.Hiding);
							IDH.AddParagraph(DocBuilder, EmptyRendering.Hiding);
						}
						IDH.AddParagraph(DocBuilder, EmptyRendering.Hiding);
						string[] s1 = IDH.GetVal(Col_EFusszeilenText1.ColumnName, drv.Row);
						string[] s2 = IDH.GetVal(Col_EFusszeilenText2.ColumnName, drv.Row);
						string[] s3 = IDH.GetVal(Col_EFusszeilenText3.ColumnName, drv.Row);
						string[] s4 = IDH.GetVal(Col_EFusszeilenText4.ColumnName, drv.Row);
						// The label appears if any one of the four footer texts has a value. For
						// example, if only s3 is set, the label is followed by all four
						// paragraphs, three of them from empty arrays.
						if (s1.Length > 0 | s2.Length > 0 | s3.Length > 0 | s4.Length > 0)
						{
							IDH.AddParagraph(DocBuilder, @"Fußzeilentexte: ",
									 FontStyle.Regular, _Color.DarkGray,
									 EmptyRendering.Hiding);
							IDH.AddParagraph(DocBuilder, s1,
										 EmptyRendering.NoSpace);
							IDH.AddParagraph(DocBuilder, s2,
										 EmptyRendering.NoSpace);
							IDH.AddParagraph(DocBuilder, s3,
										 EmptyRendering.NoSpace);
							IDH.AddParagraph(DocBuilder, s4,
										 EmptyRendering.NoSpace);
						}
						IDH.AddParagraph(DocBuilder, EmptyRendering.Hiding);

						CurrentValues = IDH.GetVal(Col_EUStIdNr.ColumnName, drv.Row);
						if (CurrentValues.Length > 0)
						{
							// The label goes in as single text, and the VAT id follows as a
							// paragraph.
							IDH.AddSingleText(DocBuilder, @"UStId: ",
								 FontStyle.Regular,
								 _Color.DarkGray);
							IDH.AddParagraph(DocBuilder, CurrentValues,
								 EmptyRendering.NoSpace);
						}
						IDH.EndDoc(DocBuilder);
					}
					this.RtfDetailEigenZusaetze.Rtf = DocBuilder.ToString();

					DocBuilder.Length = 0;
					if (ID != -1)
					{
						IDH.StartDoc(DocBuilder, _Size.Gross, RtfDetailEigenKonto.Font.Name.ToString());
						CurrentTable = new DataTable("EigeneKonten");
						CurrentTable = GetDataSet(DataSetKey_PersonenEigen).Tables[
							TableName_ZahlungsverkehrKonto];
						// Selects the account rows whose person column equals ID, sorted by the
						// name column; for ID 42 the filter reads "<person column> = 42".
						DataRow[] dr = CurrentTable.Select(
							Col_ColumnName_PersonID + " = " + ID,
							Col_EKBezeichnung.ColumnName);
						if (dr.Length > 0)
						{
							foreach (DataRow d in dr)
							{
								IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_EKBezeichnung.ColumnName, d),
									FontStyle.Bold,
									EmptyRendering.NoSpace);
								IDH.AddSingleText(DocBuilder, @"KInh.:",
									FontStyle.Regular, _Color.DarkGray);
								IDH.Tab(DocBuilder, 1);
								// EKInhaber is reused as a scratch string for the holder, IBAN and
								// BIC. If an account has no holder, the person's last name from
								// the master row is shown instead.
								EKInhaber = IDH.GetStr(Col_EKInhaber.ColumnName, d);
								if (string.IsNullOrEmpty(EKInhaber))
								{
									IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_ENachname.ColumnName, drv.Row),
										 EmptyRendering.Hiding);
								}
								else
								{
									IDH.AddParagraph(DocBuilder, EKInhaber, EmptyRendering.Hiding);
								}

								IDH.AddSingleText(DocBuilder, @"BLZ: ",
									FontStyle.Regular, _Color.DarkGray);
								IDH.Tab(DocBuilder, 1);
								IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_EKBLZ.ColumnName, d),
									 EmptyRendering.Hiding);

								IDH.AddSingleText(DocBuilder, @"Bank: ",
									FontStyle.Regular, _Color.DarkGray);
								IDH.Tab(DocBuilder, 1);
								IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_EKBank.ColumnName, d),
									 EmptyRendering.Hiding);

								IDH.AddSingleText(DocBuilder, @"Konto: ",
									FontStyle.Regular, _Color.DarkGray);
								IDH.Tab(DocBuilder, 1);
								IDH.AddParagraph(DocBuilder, IDH.GetVal(Col_EKKonto.ColumnName, d),
									 EmptyRendering.Hiding);

								// Unlike BLZ, bank and account number, the IBAN and BIC lines are
								// written only when a value is present.
								EKInhaber = IDH.GetStr(Col_EKIBAN.ColumnName, d);
								if (!string.IsNullOrEmpty(EKInhaber))
								{
									IDH.AddSingleText(DocBuilder, @"IBAN:",
									FontStyle.Regular, _Color.DarkGray);
									IDH.Tab(DocBuilder, 1);
									IDH.AddParagraph(DocBuilder, EKInhaber,
										 EmptyRendering.Hiding);
								}

								EKInhaber = IDH.GetStr(Col_EKBIC.ColumnName, d);
								if (!string.IsNullOrEmpty(EKInhaber))
								{
									IDH.AddSingleText(DocBuilder, @"BIC:",
									FontStyle.Regular, _Color.DarkGray);
									IDH.Tab(DocBuilder, 1);
									IDH.AddParagraph(DocBuilder, EKInhaber,
										 EmptyRendering.Hiding); ;
								}
								// An empty paragraph after each account separates it from the
								// next.
								IDH.AddParagraph(DocBuilder, EmptyRendering.Hiding);
							}
						}
						IDH.EndDoc(DocBuilder);
					}
					this.RtfDetailEigenKonto.Rtf = DocBuilder.ToString();
				} finally
				{
					this.LPDetailStammdatenEigen.ResumeLayout();
				}
			} finally
			{
				// Runs after layout has been resumed, so the flag is restored last.
				this.IsRefreshing = WasRefreshing;
			}
		}


		/// <summary>
		/// The session is created on first access from the start expression for the transactions
		/// data set and the transactions sorting. It is then cached in the backing field, so later
		/// reads reuse it.
		/// </summary>
		public DbManager.ISession SessionVorgaengeEinesKunden
		{
			get
			{
				if (this._SessionVorgaengeEinesKunden == null)
				{
					string StartExpression = string.Empty;
					string Connector = string.Empty;
					GetDataSetAccessStrings(DataSetKey_Vorgaenge,
						 out StartExpression, out Connector);
					this._SessionVorgaengeEinesKunden =
						 DbManager.CreateSession(this.ObjectBag.DataBaseManager,
						 StartExpression,
						 VorgaengeEinesKundenSorting);
				}
				return this._SessionVorgaengeEinesKunden;
			}
		}
		void RefreshDetailVorgaengeAndAttach(DataRowView drv, int ID)
		{
			// Builds the condition "foreign person column = ID" and stores it in fields that the
			// correspondence refresh also overwrites; each call replaces them with the current ID.
			this.PersonIDMaster = new LITERAL<int>(ID);
			this.PersonID_FremdDetailGleichMaster = new EQUAL<int>(
				 PersonID_FremdDetailVorgang, this.PersonIDMaster);

			// Loads only the transactions of this person through the cached session.
			DataSet ds = this.SessionVorgaengeEinesKunden.GetDataSet(
				 this.PersonID_FremdDetailGleichMaster);
			this.AttachDataToDetailGrid(ds,
				 TableName_Vorgang,
				 this.DGVDetailVorgaenge,
				 DataSetKey_Vorgaenge);
		}

		/// <summary>
		/// Created lazily and cached in the same way as the transactions session, but with the
		/// correspondence data set and sorting.
		/// </summary>
		public DbManager.ISession SessionKorrespondenzEinesKunden
		{
			get
			{
				if (this._SessionKorrespondenzEinesKunden == null)
				{
					string StartExpression = string.Empty;
					string Connector = string.Empty;
					GetDataSetAccessStrings(DataSetKey_Korrespondenz,
						 out StartExpression, out Connector);
					this._SessionKorrespondenzEinesKunden =
						 DbManager.CreateSession(this.ObjectBag.DataBaseManager,
						 StartExpression,
						 KorrespondenzEinesKundenSorting);
				}
				return this._SessionKorrespondenzEinesKunden;
			}
		}
		void RefreshDetailKorrespondenzAndAttach(DataRowView drv, int ID)
		{
			this.PersonIDMaster = new LITERAL<int>(ID);
			this.PersonID_FremdDetailGleichMaster = new EQUAL<int>(
				 PersonID_FremdDetailKorrespondenz, this.PersonIDMaster);

			DataSet ds = this.SessionKorrespondenzEinesKunden.GetDataSet(
				 this.PersonID_FremdDetailGleichMaster);
			// The column mapping is looked up once, on the first load, while the type column is
			// still null. The table is found by the TKorrespondenz name, and the fields are then
			// read by key from the mapping dictionary.
			if (this.Col_KorrespondenzTyp_FixedChoiceID == null)
			{
				this.Table = ds.Tables[new TKorrespondenz().Name];
				this.Mapping = DataColumnParser.GetMappingDictionary(Table);
				this.Col_KorrespondenzTyp_FixedChoiceID = this.Mapping["Typ"];
				this.Col_Text = this.Mapping["Text"];
				this.Col_Anlage = this.Mapping["Anlage"];
				this.Col_Bitte = this.Mapping["Bitte"];
				this.Col_PNr = this.Mapping["PNr"];
			}
			this.AttachDataToDetailGrid(ds,
				 TableName_Korrespondenz,
				 this.DGVDetailKorrespondenz,
				 DataSetKey_Korrespondenz);
			// The handler is removed before it is added, so repeated refreshes leave exactly one
			// subscription on the data source. It is then called directly with null arguments to
			// match the current item of the newly attached data.
			if (this.DGVDetailKorrespondenz.DataSource != null)
			{
				this.DGVDetailKorrespondenz.DataSource.CurrentItemChanged -= DataSource_CurrentItemChanged;
				this.DGVDetailKorrespondenz.DataSource.CurrentItemChanged += DataSource_CurrentItemChanged;
				this.DataSource_CurrentItemChanged(null, null);
			}
		}
	}
}
