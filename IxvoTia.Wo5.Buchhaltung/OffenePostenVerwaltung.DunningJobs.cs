/*
 * Turns a dunning choice from a menu item or button into a print, PDF or e-mail job, keeps the
 * booked flag and booking date of open items in step through virtual grid cells, and supplies the
 * dataset, session and layout helpers around them. Prepare_MahnJob reads the call type from the
 * sender's Tag and sets the shared fields CreateMahndetails, PrintCopyOfMahnDetail and
 * wantedMahnstufe. It then hands the category and display name to PrintMahnJob under PrintLock.
 * GetNeededMahnungAktionDetails reads wantedMahnstufe, so its result depends on what
 * Prepare_MahnJob last stored there. Booking dates live in child rows of the relation
 * TVorgang_TVorgangDatum, which GetBuchungsDatumRow finds or creates for the cell handlers.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Printing;

using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Constants;

using static IxvoTia.OfficeKit.UserAccessRights;



namespace IxvoTia.Wo5.Buchhaltung
{
	/// <summary>Bearbeiten Sie alle offenen Posten aller Kunden und bereiten Sie Mahnungsvorgänge vor.</summary>
	public sealed partial class OffenePostenVerwaltung : Wo5MasterDetailFiltered
	{
		#region MahnJobs
		
		//Hier wird die Auswahl von Aktionen und den dazugehörigen Daten zentralisiert
		

		private bool Prepare_MahnJob(object sender, EventArgs e)
		{
			// While a modal plugin is open the method reports true without preparing anything;
			// false is returned only when there is no data or the chosen history row cannot be
			// used.
			if (ModalPluginOpened)
			{
				return true;
			}

			if (!DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMainOffenePosten.DataSource))
			{
				return false;
			}

			// This default is used when the sender is neither a KryptonContextMenuItem nor a
			// Control whose Tag holds the enum.
			Local_CallType_OffenePostenMahnen callType = Local_CallType_OffenePostenMahnen.Zahlungserinnerung_Print;
			if (sender is KryptonContextMenuItem)
			{
				// The unboxing cast requires the menu item's Tag to be a
				// Local_CallType_OffenePostenMahnen; any other Tag throws here.
				callType = (Local_CallType_OffenePostenMahnen)((KryptonContextMenuItem)sender).Tag;
			} 
			else if (sender is Control && ((Control)sender).Tag is Local_CallType_OffenePostenMahnen) {
				callType = (Local_CallType_OffenePostenMahnen)((Control)sender).Tag;
			}

			string PrintCategory = string.Empty;
			string PrintDisplay = string.Empty;

			// Every case except the copy cases and the default keeps this true. The new-level
			// cases leave PrintCopyOfMahnDetail untouched.
			CreateMahndetails = true;

			switch (callType)
			{
				case Local_CallType_OffenePostenMahnen.BestehendenMahnvorgang_AsPDF:
				case Local_CallType_OffenePostenMahnen.BestehendenMahnvorgang_Print:
				case Local_CallType_OffenePostenMahnen.BestehendenMahnvorgang_AsEMail:
				{
					PrintCopyOfMahnDetail = true;
					CreateMahndetails = false;
					
					// A copy is built from the row at the history grid's current cell; with no
					// current row GetDataRow yields null and the method stops.
					DataRow TheRowDetail = DataTableInBindingSourceTools.GetDataRow((BindingSource)DGVDetailMahnungsverlauf.DataSource, DGVDetailMahnungsverlauf.CurrentCellAddress.Y);
					if (TheRowDetail == null)
					{
						return false;
					}
					
					var x = TheRowDetail["PersonEigenHistorieID"];
					// A history row whose PersonEigenHistorieID is not an int, for example DBNull,
					// cannot be reissued, so the user is told and nothing is printed.
					if (!(x is int))
					{
						MessageBox.Show(string.Format(@"Dieser Mahnvorgang stammt aus einer älteren Version dieser Software.{0}Es wurden noch nicht alle Daten gespeichert, die für eine erneute Ausgabe nötig sind.", Environment.NewLine), @"Mahnwesen: Kopie eines bestehenden Mahnvorgangs", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return false;
					}
					
					// The level stored in the history row, not the call type, decides category,
					// display name and wantedMahnstufe, so a copy always comes out at the original
					// level; an unknown level aborts.
					switch ((TVorgangMahnungStufe_FixedChoice.ID)(int)TheRowDetail["Mahnstufe_FixedChoiceID"])
					{
						case TVorgangMahnungStufe_FixedChoice.ID.Zahlungserinnerung:
							PrintCategory = PrintCategory_Zahlungserinnerung;
							PrintDisplay = PrintDisplay_Zahlungserinnerung;
							wantedMahnstufe = (int)TVorgangMahnungStufe_FixedChoice.ID.Zahlungserinnerung;
							break;
						case TVorgangMahnungStufe_FixedChoice.ID.ErsteMahnung:
							PrintCategory = PrintCategory_ErsteMahnung;
							PrintDisplay = PrintDisplay_ErsteMahnung;
							wantedMahnstufe = (int)TVorgangMahnungStufe_FixedChoice.ID.ErsteMahnung;
							break;
						case TVorgangMahnungStufe_FixedChoice.ID.ZweiteMahnung:
							PrintCategory = PrintCategory_ZweiteMahnung;
							PrintDisplay = PrintDisplay_ZweiteMahnung;
							wantedMahnstufe = (int)TVorgangMahnungStufe_FixedChoice.ID.ZweiteMahnung;
							break;
						case TVorgangMahnungStufe_FixedChoice.ID.DritteMahnung:
							PrintCategory = PrintCategory_DritteMahnung;
							PrintDisplay = PrintDisplay_DritteMahnung;
							wantedMahnstufe = (int)TVorgangMahnungStufe_FixedChoice.ID.DritteMahnung;
							break;
						default:
							return false; //Abbrechen
					}
				} 
				break;
				
				case Local_CallType_OffenePostenMahnen.Zahlungserinnerung_Print:
				case Local_CallType_OffenePostenMahnen.Zahlungserinnerung_AsPDF:
				case Local_CallType_OffenePostenMahnen.Zahlungserinnerung_AsEMail:
				{
					PrintCategory = PrintCategory_Zahlungserinnerung;
					PrintDisplay = PrintDisplay_Zahlungserinnerung;
					wantedMahnstufe = (int)TVorgangMahnungStufe_FixedChoice.ID.Zahlungserinnerung;
				} 
				break;
				case Local_CallType_OffenePostenMahnen.ErsteMahnung_Print:
				case Local_CallType_OffenePostenMahnen.ErsteMahnung_AsPDF:
				case Local_CallType_OffenePostenMahnen.ErsteMahnung_AsEMail:
				{
					PrintCategory = PrintCategory_ErsteMahnung;
					PrintDisplay = PrintDisplay_ErsteMahnung;
					wantedMahnstufe = (int)TVorgangMahnungStufe_FixedChoice.ID.ErsteMahnung;
				} 
				break;
				
				case Local_CallType_OffenePostenMahnen.ZweiteMahnung_Print:
				case Local_CallType_OffenePostenMahnen.ZweiteMahnung_AsPDF:
				case Local_CallType_OffenePostenMahnen.ZweiteMahnung_AsEMail:
				{
					PrintCategory = PrintCategory_ZweiteMahnung;
					PrintDisplay = PrintDisplay_ZweiteMahnung;
					wantedMahnstufe = (int)TVorgangMahnungStufe_FixedChoice.ID.ZweiteMahnung;
				} 
				break;
				
				case Local_CallType_OffenePostenMahnen.DritteMahnung_Print:
				case Local_CallType_OffenePostenMahnen.DritteMahnung_AsPDF:
				case Local_CallType_OffenePostenMahnen.DritteMahnung_AsEMail:
				{
					PrintCategory = PrintCategory_DritteMahnung;
					PrintDisplay = PrintDisplay_DritteMahnung;
					wantedMahnstufe = (int)TVorgangMahnungStufe_FixedChoice.ID.DritteMahnung;
				} 
				break;
				
				// This default and the default of the second switch cover the same values, because
				// both switches list the same fifteen call types. Any other call type therefore
				// ends in the NotImplementedException below.
				default:
					CreateMahndetails = false;
					PrintCopyOfMahnDetail = false;
					break;
			} // switch (callType)


			// The owner key joins company, plugin and category with dots, e.g. company 3, plugin
			// 12 and category "Mahn1" give "3.12.Mahn1".
			string PrintOwner = string.Format("{0}.{1}.{2}", base.PluginInit.CompanyId, base.PluginInit.PluginId, PrintCategory);

			//mögliche Outputs:
			PrintJob.Targets OutputTarget = PrintJob.Targets.NoOutput;
			switch (callType)
			{
				case Local_CallType_OffenePostenMahnen.Zahlungserinnerung_Print:
				case Local_CallType_OffenePostenMahnen.ErsteMahnung_Print:
				case Local_CallType_OffenePostenMahnen.ZweiteMahnung_Print:
				case Local_CallType_OffenePostenMahnen.DritteMahnung_Print:
				case Local_CallType_OffenePostenMahnen.BestehendenMahnvorgang_Print:
					OutputTarget = PrintJob.Targets.Printer;
					break;
				//
				case Local_CallType_OffenePostenMahnen.Zahlungserinnerung_AsPDF:
				case Local_CallType_OffenePostenMahnen.ErsteMahnung_AsPDF:
				case Local_CallType_OffenePostenMahnen.ZweiteMahnung_AsPDF:
				case Local_CallType_OffenePostenMahnen.DritteMahnung_AsPDF:
				case Local_CallType_OffenePostenMahnen.BestehendenMahnvorgang_AsPDF:
					OutputTarget = PrintJob.Targets.PDFFile;
					break;
				//
				case Local_CallType_OffenePostenMahnen.Zahlungserinnerung_AsEMail:
				case Local_CallType_OffenePostenMahnen.ErsteMahnung_AsEMail:
				case Local_CallType_OffenePostenMahnen.ZweiteMahnung_AsEMail:
				case Local_CallType_OffenePostenMahnen.DritteMahnung_AsEMail:
				case Local_CallType_OffenePostenMahnen.BestehendenMahnvorgang_AsEMail:
					OutputTarget = PrintJob.Targets.EMail;
					break;
				default:
					throw new NotImplementedException(@"Diese Druck-Ausgabe wird nicht unterstützt.");
			}

			if (OutputTarget != PrintJob.Targets.NoOutput)
			{
				// PrintContext is assigned and the job is run while holding PrintLock, so other
				// code that takes the same lock does not see PrintContext change during this
				// print.
				lock (PrintLock)
				{
					PrintContext = callType;
					// No DataSet is passed, and the returned KitPrintJobResult is not used here.
					PrintMahnJob(PrintOwner, PrintDisplay, OutputTarget, PrintJob.Types.SingleObject, null);
				}
			}
			return true;
		}
		
		private KitPrintJobResult PrintMahnJob(string PrintOwner, string DisplayName, PrintJob.Targets Target, PrintJob.Types ProjectType, DataSet Data)
		{
			// The wait cursor covers only building the job; the finally block restores it before
			// HandlePrintJob runs the output.
			Cursor.Current = Cursors.WaitCursor;
			IPrintAdapter printSession;
			PrintJob job;
			printSession = PrintManager.GetPrintSession(this.Handle);
			try
			{
				// E-mail and PDF jobs come from factory methods; any other target gets a plain
				// PrintJob with its target set explicitly.
				if (Target == PrintJob.Targets.EMail)
				{
					job = PrintJob.NewEmail(PrintOwner, DisplayName, Data, ProjectType);

				}
				else if (Target == PrintJob.Targets.PDFFile)
				{
					string DefaultFileName = DisplayName;
					// The PDF file name defaults to the display name and the folder to the current
					// user's desktop.
					job = PrintJob.NewPDFDocument(PrintOwner, DisplayName, Data, ProjectType, DefaultFileName: DefaultFileName, DefaultPath: Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

				}
				else
				{
					job = new PrintJob(PrintOwner, DisplayName, Data);
					job.OutputTarget = Target;
				}
				// Output type and single-document mode are set the same way for all three job
				// kinds.
				job.OutputType = ProjectType;
				job.PrintAsList = false;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			return this.HandlePrintJob(printSession, job, true);
		}
		
		/// <summary>
		/// Both ref values are overwritten in every branch, so their incoming values are ignored;
		/// the result depends only on wantedMahnstufe.
		/// </summary>
		private void GetNeededMahnungAktionDetails(ref int VorgangMahnungDetail_FixedChoiceID, ref int VorgangMahnungStufe_FixedChoiceID)
		{
			switch (wantedMahnstufe)
			{
				case (int)TVorgangMahnungStufe_FixedChoice.ID.Zahlungserinnerung:
					VorgangMahnungDetail_FixedChoiceID = (int)TVorgangMahnungDetail_FixedChoice.ID.Erinnerung;
					VorgangMahnungStufe_FixedChoiceID = (int)TVorgangMahnungStufe_FixedChoice.ID.Zahlungserinnerung;
					break;
				case (int)TVorgangMahnungStufe_FixedChoice.ID.ErsteMahnung:
					VorgangMahnungDetail_FixedChoiceID = (int)TVorgangMahnungDetail_FixedChoice.ID.MahnungErste;
					VorgangMahnungStufe_FixedChoiceID = (int)TVorgangMahnungStufe_FixedChoice.ID.ErsteMahnung;
					break;
				case (int)TVorgangMahnungStufe_FixedChoice.ID.ZweiteMahnung:
					VorgangMahnungDetail_FixedChoiceID = (int)TVorgangMahnungDetail_FixedChoice.ID.MahnungZweite;
					VorgangMahnungStufe_FixedChoiceID = (int)TVorgangMahnungStufe_FixedChoice.ID.ZweiteMahnung;
					break;
				case (int)TVorgangMahnungStufe_FixedChoice.ID.DritteMahnung:
					VorgangMahnungDetail_FixedChoiceID = (int)TVorgangMahnungDetail_FixedChoice.ID.MahnungDritte;
					VorgangMahnungStufe_FixedChoiceID = (int)TVorgangMahnungStufe_FixedChoice.ID.DritteMahnung;
					break;
				// An unset or unknown wantedMahnstufe falls back to a payment reminder.
				default:
				{
					VorgangMahnungDetail_FixedChoiceID = (int)TVorgangMahnungDetail_FixedChoice.ID.Erinnerung;
					VorgangMahnungStufe_FixedChoiceID = (int)TVorgangMahnungStufe_FixedChoice.ID.Zahlungserinnerung;
					break;
				}
			}

		} // GetNeededMahnungAktionDetails



		#endregion

		#region Datasets der Buchhaltung

		public DbManager.ISession SessionMahnung
		{
			get
			{
				// The session is created on first access from the ObjectBag's database manager and
				// cached in _SessionMahnung for later calls.
				if (_SessionMahnung == null)
				{
					_SessionMahnung = DbManager.CreateSession((DbManager)base.ObjectBag.DataBaseManager, this.GetDataSetURL(DataSetKey_Mahnen), MahnungSorting);
				}
				return _SessionMahnung;
			}
		}
		
		private DataSet GetDataSet_Mahnung(int iVorgangID, DataGridViewRow actualRow)
		{
			// The condition objects are kept in fields and rebuilt on each call. The result is an
			// ALL over one EQUAL test, so it selects rows whose VorgangID equals iVorgangID.
			AktVorgangID = new IxvoTia.OfficeKit.Data.Conditions.Objects.LITERAL<int>(iVorgangID);
			AktVorgangID_Gleich_VorgangID = new IxvoTia.OfficeKit.Data.Conditions.Compare.EQUAL<int>(AktVorgangID, VorgangID);
			Mahnung_Condition = new IxvoTia.OfficeKit.Data.Conditions.Logic.ALL(new IxvoTia.OfficeKit.Data.Conditions.SqlConditionObjectArray<bool>(new IxvoTia.OfficeKit.Data.Conditions.SqlConditionObject<bool>[] { AktVorgangID_Gleich_VorgangID }));

			//Daten laden
			DataSet DS = this.SessionMahnung.GetDataSet(Mahnung_Condition, null);
			
			// When the grid's table has a "Betrag gezahlt" column, its value in the given grid row
			// is copied into BetragGezahlt of the first loaded row. This requires at least one row
			// in DS.Tables[0].
			DataTable DTMerge = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)actualRow.DataGridView.DataSource);
			DataColumn FromPath = DataColumnParser.FindColumn("Betrag gezahlt", DTMerge);
			if(FromPath != null)
			{
				DataTable DTMain = DS.Tables[0];
				DataColumn ToPath = DataColumnParser.FindColumn("BetragGezahlt", DTMain);
				DTMain.Rows[0][ToPath] = actualRow.Cells[FromPath.ColumnName].Value;
			}

			return DS;
		} // GetDataSet_Mahnung

		private string GetDataSetURL(string DataSetKey)
		{
			//das XML File für diese Datenzugriffe
			string DataSetFileName = string.Format("{0}.{1}.{2}", "KIT", "OffenePostenVerwaltung", DataSetKey);
			// For key "Mahnen" this yields "KIT.OffenePostenVerwaltung.Mahnen" in the calling
			// assembly's folder, which is then turned into a URI for the bin-folder target.
			string DataSetFullFileName = Path.Combine(OfficeKitHelpers.GetCallerAssemblyFolder(), DataSetFileName);
			return OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.BinFolder, DataSetFullFileName);
		}


		#endregion

		#region Layout

		protected override void SplitContainerMasterDetail_SplitterMoved(object sender, SplitterEventArgs e)
		{
			// Dragging the splitter below the local minimum snaps it back; the base handler is not
			// called.
			if (OkSplitContainerMasterDetail.SplitterDistance < localSplitContainerMasterDetailMinSplitterDistance) 
			{
				OkSplitContainerMasterDetail.SplitterDistance = localSplitContainerMasterDetailMinSplitterDistance;
			}
		}

		void AdjustLayout()
		{
			// Layout is suspended so the size changes are applied together; ResumeLayout(false)
			// does not force an immediate layout pass.
			this.SuspendLayout();
			try
			{//Hauptformular
				DGVMainOffenePosten.Location = new Point(0, 0);
				// The main grid fills Panel1 except for the footer panel's height.
				DGVMainOffenePosten.Height = OkSplitContainerMasterDetail.Panel1.Height - PanelFuss.Height;
				DGVMainOffenePosten.Width = OkSplitContainerMasterDetail.Panel1.Width;
				DGVMainOffenePosten.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);

				DGVDetailMahnungsverlauf.Height = this.GPDetailMahnungsverlauf.Height - this.OkDetailButtonBar.Height;
				DGVDetailMahnungsverlauf.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			}
			finally
			{
				this.ResumeLayout(false);
			}
		}

		#endregion

		/// <summary>
		/// Supplies values for the two virtual columns: the booked flag is derived from
		/// VorgangStatus and the booking date comes from the child date row.
		/// </summary>
		private void DGVMainOffenePosten_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			const bool defaultBuchungsValueIfMinSet = true; //Beim neuladen kann eine gebuchtes Datum existieren = true
			// Header cells report index -1 and get no value.
			if ((e.ColumnIndex == -1) || (e.RowIndex == -1))
			{
				return;
			}
			if (object.ReferenceEquals(DGVMainOffenePosten.Columns[e.ColumnIndex], GebuchtColumn))
			{
				DataTable table = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DGVMainOffenePosten.DataSource);
				DataRowView rowView = ((BindingSource)DGVMainOffenePosten.DataSource)[e.RowIndex] as DataRowView;
				if (rowView != null)
				{
					{
						e.Value = object.Equals(rowView[DataColumnParser.FindColumn("VorgangStatus", table).ColumnName], (int)TVorgangStatus_FixedChoice.ID.gebucht);
					}

					// Reading the date can add a new child date row when none exists yet, so
					// painting this cell may change the child table.
					object BuchungsDatum = this.GetBuchungsDatum(e.RowIndex);

					var value = (bool) e.Value;
					// Not booked with no date is consistent. A MinValue date is replaced by the
					// statement date but still flagged, and any real date is flagged as an error.
					if (value == false)
					{
						if (BuchungsDatum == DBNull.Value)
						{
							//gut
							DataRowErrorHandling.SetCalculationError(rowView.Row, table.PrimaryKey[0], null);
						} 
						else if (BuchungsDatum.Equals(DateTime.MinValue))
						{
							//egal, Datum setzen
							this.SetBuchungsDatum(e.RowIndex, this.DatumKonoauszug);
							DataRowErrorHandling.SetCalculationError(rowView.Row, table.PrimaryKey[0], "Der Vorgang ist nicht gebucht, aber es existiert ein Buchungsdatum!");
						} 
						else
						{
							//Fehler!
							DataRowErrorHandling.SetCalculationError(rowView.Row, table.PrimaryKey[0], "Der Vorgang ist nicht gebucht, aber es existiert ein Buchungsdatum!");
						}
					} 
					else if (value == defaultBuchungsValueIfMinSet)
					{
						if (BuchungsDatum == DBNull.Value)
						{
							//Fehler!
							DataRowErrorHandling.SetCalculationError(rowView.Row, table.PrimaryKey[0], "Der Vorgang ist gebucht, aber es existiert kein Buchungsdatum!");
						}
						else if (BuchungsDatum.Equals(DateTime.MinValue))
						{
							this.SetBuchungsDatum(e.RowIndex, this.DatumKonoauszug);
							//gut
							DataRowErrorHandling.SetCalculationError(rowView.Row, table.PrimaryKey[0], null);
						}
						else
						{
							//gut
							DataRowErrorHandling.SetCalculationError(rowView.Row, table.PrimaryKey[0], null);
						}
					}

				}
			} 
			else if (object.ReferenceEquals(DGVMainOffenePosten.Columns[e.ColumnIndex], GebuchtDatumColumn))
			{
				e.Value = this.GetBuchungsDatum(e.RowIndex);
			}
		} // DGVMainOffenePosten_CellValueNeeded

		/// <summary>
		/// Writes the user's edits of the virtual columns back into the row and its child date row.
		/// </summary>
		private void DGVMainOffenePosten_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
		{
			bool iBuchung = true;
			if ((e.ColumnIndex == -1) || (e.RowIndex == -1))
			{
				return;
			}


			if (object.ReferenceEquals(DGVMainOffenePosten.Columns[e.ColumnIndex], GebuchtColumn))
			{
				DataTable table = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DGVMainOffenePosten.DataSource);
				DataRowView rowView = ((BindingSource)DGVMainOffenePosten.DataSource)[e.RowIndex] as DataRowView;
				// Column lookups go through the mapping dictionary, so the display names must
				// exist in the table's mapping.
				DataRow row = rowView.Row;
				DataColumnParser.ColumnMappingDictionary Mappings = DataColumnParser.GetMappingDictionary(table);
				DataColumn VorgangStatus = Mappings["VorgangStatus"];
				DataColumn Betrag_gezahlt = Mappings["Betrag gezahlt"];
				DataColumn Zahlungsbetrag = Mappings[CalcSourceColumnName];

				object BuchungsDatum = this.GetBuchungsDatum(e.RowIndex);

				var value = (bool)e.Value;
				// Unchecking sets status 4 and clears the paid amount. Checking first ensures a
				// booking date, then sets status 5 and copies the amount from the column named by
				// CalcSourceColumnName into the paid amount.
				if (value == false)
				{
					row[VorgangStatus] = 4;
					row[Betrag_gezahlt] = DBNull.Value;
					// Marks the current cell as changed so the grid treats the row as edited.
					this.DGVMainOffenePosten.NotifyCurrentCellDirty(true);

				} else if (value == iBuchung)
				{
					if (!(BuchungsDatum is DateTime))
					{
						this.SetBuchungsDatum(e.RowIndex, this.DatumKonoauszug);
					}
					row[VorgangStatus] = 5;
					row[Betrag_gezahlt] = row[Zahlungsbetrag];
					this.DGVMainOffenePosten.NotifyCurrentCellDirty(true);
				}


				// Repaints so the virtual date column shows a date that may have just been set.
				DGVMainOffenePosten.Refresh(); //Plus Buchungsdatum
			
			}
			else if (object.ReferenceEquals(DGVMainOffenePosten.Columns[e.ColumnIndex], GebuchtDatumColumn))
			{
				// A null or DBNull value clears the date; the main row's Änderungsdatum is stamped
				// with the current time either way.
				this.SetBuchungsDatum(e.RowIndex, e.Value);

				DataRow row = DataTableInBindingSourceTools.GetDataRow((BindingSource)DGVMainOffenePosten.DataSource, e.RowIndex);
				row[DataColumnParser.FindColumn("Änderungsdatum", row.Table)] = DateTime.Now;

				//Aktuelle Zeile Hervorheben
				DGVMainOffenePosten.BeginInvoke((ThreadStart)delegate() { DGVMainOffenePosten.Refresh(); });
			}
		} //DGVMainOffenePosten_CellValuePushed


		/// <summary>
		/// Clearing a date on a row that is still in Added state deletes that row, which removes it
		/// from the table; rows that already existed keep their row and only get Datum set to
		/// DBNull.
		/// </summary>
		private void SetBuchungsDatum(int RowIndex, object dateTime)
		{
			DataRow row = GetBuchungsDatumRow(RowIndex);

			//DateTime zunichte machen
			if ((dateTime is DBNull) || (dateTime == null))
			{
				if (row.RowState == DataRowState.Added)
				{
					row.Delete();
				}
				else
				{
					row[DataColumnParser.FindColumn("Datum", row.Table)] = DBNull.Value;
				}
				// Any other value is cast to DateTime, so a value of another type throws here.
				return;
			}
			
			//true DateTime?
			row[DataColumnParser.FindColumn("Datum", row.Table)] = (DateTime)dateTime;
		


		
		} // SetBuchungsDatum

		/// <summary>
		/// Returns the raw Datum value: DBNull, a DateTime, or whatever the column holds.
		/// </summary>
		private object GetBuchungsDatum(int RowIndex)
		{
			DataRow row = GetBuchungsDatumRow(RowIndex);
			return row[DataColumnParser.FindColumn("Datum", row.Table)];
			
		} // GetBuchungsDatum



		DataRow GetBuchungsDatumRow(int RowIndex)
		{ 
			// Only the first parent and child columns of the relation are used, so a single-column
			// key is assumed.
			DataRow row = DataTableInBindingSourceTools.GetDataRow((BindingSource)DGVMainOffenePosten.DataSource, RowIndex);

			DataRelation BondedToVorgangRow = row.Table.ChildRelations["TVorgang_TVorgangDatum"];

			object Value4ForeignKey = row[BondedToVorgangRow.ParentColumns[0]]; //IDSpalte(n) des Eltern-Rows
			string ChildKeyColumn = BondedToVorgangRow.ChildColumns[0].ColumnName; //"VorgangID";

			// The child table is filtered on a column named like the primary key of the date-type
			// fixed-choice table.
			string ConstantColumn = ((AnyTable)new TVorgangDatumTyp_FixedChoice()).PrimaryKey;
			int BuchungsDatumTypID = (int)TVorgangDatumTyp_FixedChoice.ID.Buchungs_Datum;

			// With parent key 17 the filter reads ([VorgangID]=17) AND ([key
			// column]=Buchungs_Datum id); the key value is inserted unquoted.
			string InBrackets = string.Format("([{0}]={1}) AND ([{2}]={3})", ChildKeyColumn, Value4ForeignKey, ConstantColumn, BuchungsDatumTypID);
			DataRow[] Found = BondedToVorgangRow.ChildTable.Select(InBrackets);
			

			DataRow BuchungsDatumRow;
			// With no match, a new row receives the filter through ApplyFiltersToRow and is added
			// to the child table in Added state, which SetBuchungsDatum relies on to remove it
			// again.
			if (Found.Length == 0)
			{
				BuchungsDatumRow = BondedToVorgangRow.ChildTable.NewRow();

				DataTableInBindingSourceTools.ApplyFiltersToRow(BuchungsDatumRow, new string[] {InBrackets});

				BondedToVorgangRow.ChildTable.Rows.Add(BuchungsDatumRow); 
			}
			else
			{
				// With several matches the first one is used.
				BuchungsDatumRow = Found[0];
			}

			return BuchungsDatumRow;
		} // GetBuchungsDatumRow

		#region Globale Properties

		DateTime DatumKonoauszug
		{
			get
			{
				// The statement date falls back to today when DatumBuchung.Date is null or
				// DateTime.MinValue.
				bool bSetDefaultValue = (DatumBuchung.Date == null || ((DateTime)DatumBuchung.Date == DateTime.MinValue) ? true : false);
				if (bSetDefaultValue)
				{
					return DateTime.Today;
				}
				else
				{
					return (DateTime) ((object)DatumBuchung.Date);
				}
			}
		} // DatumKonoauszug

		#endregion

		private void BindCalculation(OKBindingSource BS)
		{
			// Removing before adding keeps exactly one subscription of CalculateAllRowsSum,
			// however often the same source is bound.
			BS.ListChanged -= this.CalculateAllRowsSum;
			BS.ListChanged += this.CalculateAllRowsSum;
		}

		private void UnbindCalculation(OKBindingSource BS)
		{
			BS.ListChanged -= this.CalculateAllRowsSum;
		}

		bool IsDisposing
		{
			get
			{
				// True while disposal is running or the flag is set, but false once the form is
				// fully disposed; the setter changes only the flag.
				return (this.Disposing || this.isDisposing) && !this.IsDisposed;
			}
			set
			{
				this.isDisposing = value;
			}
		}

	} // class OffenePostenVerwaltung

} // namespace
