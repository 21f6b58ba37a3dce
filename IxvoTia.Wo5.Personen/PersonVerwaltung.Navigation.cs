/*
 * Handles the person administration form's linked-file detail grid and the reaction to page
 * changes in its two navigators. Renaming a linked file asks the user for a new base name and can
 * clean that name. It refuses to overwrite an existing file and then refreshes the current detail
 * page. Opening a file hands its path to the shell. Selecting a main or detail page relabels the
 * article pages and grid sort headers. It then resets the command buttons from the user's access
 * rights for that page.
 */
using System;
using System.Windows.Forms;
using System.Security.AccessControl;

using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Plugin;
using UserAccessRights = IxvoTia.OfficeKit.UserAccessRights;
using StandardScopes = IxvoTia.OfficeKit.UserAccessRights.StandardScopes;
using Right = IxvoTia.OfficeKit.UserAccessRights.Right;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Data;
using IxvoTia.Wo5.GUITools;

using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using IxvoTia.OfficeKit.Krypton.Toolkit;


namespace IxvoTia.Wo5.Personen
{
	/// <summary>
	/// PersonVerwaltung - Klasse
	/// </summary>
	public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
	{ 
		#region OnDemandQuery

		/// <summary>
		/// Renames the file behind the current row of the linked-files grid; the original extension
		/// and folder are always kept, so only the base name changes.
		/// </summary>
		private void ChangeNameVerknuepfteDatei(object sender, EventArgs e)
		{
			// Renaming needs the Verwaltung right; without it nothing happens.
			if (GUIHelpers.HasUserRight(StandardScopes.OKWO5Administration, UserAccessRights.Right.Verwaltung, true))
			{
				if (DGVDetailVerknuepfteDateien.Rows.Count > 0 && DGVDetailVerknuepfteDateien.CurrentRow != null)
				{
					// The full file path comes from the row's colDateiPath cell, which is also
					// used to open the file.
					string aktDatei = DGVDetailVerknuepfteDateien.CurrentRow.Cells["colDateiPath"].Value.ToString();

					String fileExtension;
					bool abbruch = false;

					if (aktDatei != null)
					{
						VerknuepfteDateienUmbenennen umbenennen = new VerknuepfteDateienUmbenennen();

						fileExtension = Path.GetExtension(aktDatei);
						// The dialog shows the old base name and starts with it as the proposed
						// new name.
						umbenennen.lblAlterNameInfo.Text = Path.GetFileNameWithoutExtension(aktDatei);
						umbenennen.NeuerName.Text = umbenennen.lblAlterNameInfo.Text;
						// The finally block disposes the dialog whether the user confirms, cancels
						// or an exception escapes.
						try
						{
							if (umbenennen.ShowDialog(this) == DialogResult.OK)
							{
								string dateiNameNeu;
								string neuerDateiName;
								string neueDatei;
								string dateiOrdner;

								neuerDateiName = umbenennen.NeuerName.Text;
								dateiNameNeu = neuerDateiName;

								// Case is ignored here, so the prompt appears only when cleaning
								// would change more than letter case; the default button is No.
								if (OfficeKitHelpers.CleanFileName(dateiNameNeu).ToLower() != dateiNameNeu.ToLower())
								{
									if (MessageBox.Show("Der von Ihnen gewählte Dateinamen enthält Zeichen, die nicht verwendet werden dürfen!" + Environment.NewLine + Environment.NewLine + "Soll der Dateinamen gesäubert und dann verwendet werden?", "Verknüpfte Dateien", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
															MessageBoxDefaultButton.Button2) == DialogResult.Yes)
									{
										dateiNameNeu = OfficeKitHelpers.CleanFileName(neuerDateiName);
									}
									else
									{
										// Declining the cleanup cancels the whole rename.
										abbruch = true;
									}

								}
								if (!abbruch)
								{
									// A name that is empty, typed or after cleaning, is skipped
									// without a message.
									if (dateiNameNeu.Length >= 1)
									{
										dateiOrdner = Path.GetDirectoryName(aktDatei);
										// For example, old path C:\Docs\Alt.pdf with new name
										// Rechnung gives C:\Docs\Rechnung.pdf.
										neueDatei = Path.Combine(dateiOrdner, dateiNameNeu + fileExtension);

										// An existing target is never overwritten; the user is
										// told and the file keeps its name.
										if (File.Exists(neueDatei))
										{
											MessageBox.Show("Es existiert schon eine Datei mit dem gewünschten Namen. Der ursprüngliche Dateiname kann daher nicht verändert werden.", "Verknüpfte Dateien", MessageBoxButtons.OK);
										}
										else
										{
											OfficeKitHelpers.Rename(aktDatei, neueDatei, true);
											// Reloads the selected detail page with
											// RefreshData.Always so the grid shows the new path.
											UpdateOnDemandDetailDataHandler(TriggerTyp.ActualDetailPage, RefreshData.Always, this.OkNavigatorDetail.SelectedPage.Name);
										}
									}
								}
							}
						}
						finally
						{
							umbenennen.Dispose();
						}
					}
				}
			}
		}

		private void DGVDetailVerknuepfteDateien_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// RowIndex is -1 for header clicks, which are ignored; other double-clicks open the
			// current row's file.
			if (e.RowIndex != -1)
			{
				ShowVerknuepfteDatei(null, new EventArgs());
			}
		}

		/// <summary>
		/// Opens the current row's file with the program the shell associates with it; needs the
		/// Lesen right.
		/// </summary>
		private void ShowVerknuepfteDatei(object sender, EventArgs e)
		{
			if (GUIHelpers.HasUserRight(StandardScopes.OKWO5Administration, UserAccessRights.Right.Lesen, true))
			{
				if (DGVDetailVerknuepfteDateien.Rows.Count > 0 && DGVDetailVerknuepfteDateien.CurrentRow != null)
				{
					string aktDatei = DGVDetailVerknuepfteDateien.CurrentRow.Cells["colDateiPath"].Value.ToString();

					if (aktDatei != null)
					{
						Process versuch = new Process();
						versuch.StartInfo.FileName = aktDatei;
						// Shell execution is what lets a document path, not just an executable, be
						// started.
						versuch.StartInfo.UseShellExecute = true;
						versuch.StartInfo.CreateNoWindow = true;
						try
						{
							// Any start failure is reduced to a message box; disposing the Process
							// object in finally does not close the launched program.
							versuch.Start();
						}
						catch (Exception)
						{
							MessageBox.Show("Es ist ein Fehler bei dem Anzeigen der ausgewählten Datei aufgetreten", "Verknüpfte Dateien", MessageBoxButtons.OK);
						}
						finally
						{
							versuch.Dispose();
						}
					}
				}
			}
		}

		#endregion OnDemandQuery

		#region Structure

		private void OkPreselectBarMaster_ApplyPreselect(object sender, EventArgs e)
		{
			//Filterung der Daten der Tabellen:
			InitFilteredDataSetManager();
		}

		/// <summary>
		/// Runs before the switch, so e.Item is the page being entered; the article tabs are
		/// relabelled for suppliers versus all other pages.
		/// </summary>
		private void OkNavigatorContent_Selecting(object sender, KryptonPageCancelEventArgs e)
		{
			if (e.Item.Name == PageName_Lieferanten)
			{
				PageDetailArtikel.Text = PrintDisplay_ArtikelVon_Lieferant;
			}
			else
			{
				PageDetailArtikel0.Text = PrintDisplay_ArtikelAngeboten_Kunde;
				PageDetailArtikel.Text = PrintDisplay_ArtikelBezug_Kunde;
			}

			//GUI:
			this.DGVMainPersonenFremd.SortInfoProviders[0].HeaderText = e.Item.Name;
			this.DGVMainPersonenEigen.SortInfoProviders[0].HeaderText = e.Item.Name;

			SetCmdsInAddictionToTabPageContext(e.Item.Name);
		}

		private void OkNavigatorContent_SelectedPageChanged(object sender, EventArgs e)
		{
			if (OkNavigatorContent.SelectedPage != null)
			{
				// Repeats the command setup after the change has completed, guarding against no
				// selected page.
				SetCmdsInAddictionToTabPageContext(OkNavigatorContent.SelectedPage.Name);
			}
		}

		private void OkNavigatorDetail_Selected(object sender, KryptonPageEventArgs e)
		{
			// The detail data is reloaded here only while Wo5MasterDetailFiltered_Created is null;
			// the extra detail buttons are set in every case.
			if (Wo5MasterDetailFiltered_Created == null)
			{
				UpdateOnDemandDetailDataHandler(TriggerTyp.ActualDetailPage, RefreshData.Always, e.Item.Name);
			}

			SetAdditionalDetailButtons(e.Item.Name);
		}

		private void OkNavigatorDetail_SelectedPageChanged(object sender, EventArgs e)
		{
			if (OkNavigatorDetail.SelectedPage != null)
			{
				SetAdditionalDetailButtons(OkNavigatorDetail.SelectedPage.Name);
			}
		}

		/// <summary>
		/// Resets the main commands for the given page: five commands are disabled first, then
		/// re-enabled per page and right; detail navigator layout is suspended meanwhile and always
		/// resumed.
		/// </summary>
		void SetCmdsInAddictionToTabPageContext(string mainPageName)
		{
			this.OkNavigatorDetail.SuspendLayout();
			try
			{
				CmdNewSplit.Enabled = false;
				CmdNewAsCopy.Enabled = false;
				CmdEdit.Enabled = false;
				CmdDelete.Enabled = false;
				CmdSetEigenAsStandard.Enabled = false;

				switch (mainPageName)
				{
					// On the Eigen page, Loeschen gates delete, copy and split-new, Verwaltung
					// gates edit and set-as-standard, and the print split is hidden.
					case PageName_Eigen:
						CmdSetEigenAsStandard.Visible = true;
						CmdPrintSplit.Visible = false;

						if (UserAccessRights.HasUserRight(StandardScopes.OKWO5Administration, UserAccessRights.Right.Loeschen))
						{
							CmdDelete.Enabled = true;
							CmdNewAsCopy.Enabled = true;
							CmdNewSplit.Enabled = true;
						}
						else
						{
							CmdDelete.Enabled = false;
							CmdNewAsCopy.Enabled = false;
							CmdNewSplit.Enabled = false;
						}

						if (UserAccessRights.HasUserRight(StandardScopes.OKWO5Administration, UserAccessRights.Right.Verwaltung))
						{
							CmdEdit.Enabled = true;
							CmdSetEigenAsStandard.Enabled = true;
						}
						else
						{
							CmdEdit.Enabled = false;
							CmdSetEigenAsStandard.Enabled = false;
						}

						break;
					// Kunden, Lieferanten, Vertreter and any other page behave alike: Verwaltung
					// gates delete, Lesen gates new, copy, edit and print.
					case PageName_Kunden:
					case PageName_Lieferanten:
					case PageName_Vertreter:
						CmdSetEigenAsStandard.Visible = false;

						CmdPrintSplit.Visible = true;

						if (UserAccessRights.HasUserRight(StandardScopes.OKWO5Administration, UserAccessRights.Right.Verwaltung))
						{
							CmdDelete.Enabled = true;
						}
						else
						{
							CmdDelete.Enabled = false;
						}

						if (UserAccessRights.HasUserRight(StandardScopes.OKWO5Administration, UserAccessRights.Right.Lesen))
						{
							CmdNewSplit.Enabled = true;
							CmdNewAsCopy.Enabled = true;
							CmdEdit.Enabled = true;
							CmdPrintSplit.Enabled = true;
						}
						else
						{
							CmdNewSplit.Enabled = false;
							CmdNewAsCopy.Enabled = false;
							CmdEdit.Enabled = false;
							CmdPrintSplit.Enabled = false;
						}

						break;
					default:
						CmdSetEigenAsStandard.Visible = false;

						CmdPrintSplit.Visible = true;

						if (UserAccessRights.HasUserRight(StandardScopes.OKWO5Administration, UserAccessRights.Right.Verwaltung))
						{
							CmdDelete.Enabled = true;
						}
						else
						{
							CmdDelete.Enabled = false;
						}

						if (UserAccessRights.HasUserRight(StandardScopes.OKWO5Administration, UserAccessRights.Right.Lesen))
						{
							CmdNewSplit.Enabled = true;
							CmdNewAsCopy.Enabled = true;
							CmdEdit.Enabled = true;
							CmdPrintSplit.Enabled = true;
						}
						else
						{
							CmdNewSplit.Enabled = false;
							CmdNewAsCopy.Enabled = false;
							CmdEdit.Enabled = false;
							CmdPrintSplit.Enabled = false;
						}

						break;
				}
			}
			finally
			{
				this.OkNavigatorDetail.ResumeLayout();
			}
		}

		/// <summary>
		/// Only on the Eigen page with a bound grid, it counts non-deleted persons with
		/// PersonTyp_FixedChoiceID 7 and may disable split-new.
		/// </summary>
		private void SetAdditionalMainButtons(string MainPageName)
		{
			if (MainPageName == PageName_Eigen)
			{
				if (DGVMainPersonenEigen.DataSource != null)
				{
					var sql =
						"SELECT TPerson.PersonTyp_FixedChoiceID, TPerson.Geloescht FROM TPerson WHERE (((TPerson.PersonTyp_FixedChoiceID)=7) AND ((TPerson.Geloescht)=0));";

					CurrentTable = new DataTable("SichtbareEigenDatensaetze");

					// The database access is created on first use and then reused by later calls.
					if (dbAH == null)
					{
						dbAH = DbManager.CreateMainDbAccess("PV_SetAdditionalMainButtons");
					}

					dbAH.FillTable(CurrentTable, sql);

					// With 3 or more such rows split-new is disabled; with 2 it is left unchanged,
					// never enabled here.
					if (CurrentTable.Rows.Count >= 3)
					{
						CmdNewSplit.Enabled = false;
					}
				}
			}
		}

		#endregion Structure
	}
}
