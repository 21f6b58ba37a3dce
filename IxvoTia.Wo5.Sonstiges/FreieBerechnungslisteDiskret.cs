/*
 * Edits one free calculation list row and its entry rows in a form.
 * HandleConfigIdPsOnInitialization loads the working data set for the config id, binds the name
 * box and the entry grid, and hooks the entry table's events. Each entry edit then recomputes that
 * entry's Summe and the list's GesamtSumme from the two operators stored on the list row, with the
 * shared InCalculation flag stopping the Summe write from re-triggering itself. The variable
 * settings button edits the captions and operators, then recalculates every entry. Closing with OK
 * requires a name, writes the data set with a touch date and sends the key through the callback
 * when one was given.
 */
using System;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Sonstiges
{
	/// <summary>
	/// Editor of one free calculation list: its name, the captions and operators of its columns
	/// (through <see cref="VariableEinstellungen"/>) and its entries. The list window
	/// (FreieBerechnungslisteVerwalten) opens it for a new list (callback only), a copy (key and
	/// callback) and for editing (key only).
	/// </summary>
	[GUIPlugin("KIT", "FreieBerechnungslisteDiskret", "NeuVonTemplate+Standard", "freie Berechnungsliste", "Neu", "Erstellen Sie eine neue freie Berechnungsliste.", "#394906")]
	[GUIPlugin("KIT", "FreieBerechnungslisteDiskret", "NeuAlsKopie+Standard", "freie Berechnungsliste", "Neu als Kopie", "Erstellen Sie eine neue freie Berechnungsliste als Kopie einer bestehenden.", "#394906")]
	[GUIPlugin("KIT", "FreieBerechnungslisteDiskret", "Bearbeiten+Standard", "freie Berechnungsliste", "bearbeiten", "Bearbeiten Sie diese freie Berechnungsliste.", "#394906")]
	public sealed partial class FreieBerechnungslisteDiskret : Wo5MaskOnlyInputWindow
	{
		#region "definition"

		private const string FieldName_Bezeichnung = "Bezeichnung";
		private const string FieldName_TouchDate = "TouchDate";
		private const string FieldName_GesamtSumme = "GesamtSumme";
		/// <summary>
		/// Operator 1 joins Anzahl to the inner result; operator 2 joins Einzelpreis and Faktor.
		/// </summary>
		private const string FieldName_Operator1 = "FreieBerechnungsListeOperator_FixedChoice(1)";
		private const string FieldName_Operator2 = "FreieBerechnungsListeOperator_FixedChoice(2)";

		// Entry columns and the header columns of the list row that hold their captions, in the
		// order of the list window's detail grid.
		private static readonly string[] DetailFields = { "Datum", "Bezeichnung", "Anzahl", "EinzelPreis", "Faktor", "Summe" };
		/// <summary>
		/// Index i of HeaderFields pairs with DetailFields[i], StandardHeaders[i] and the dialog's
		/// headerBoxes[i], so all four must keep the same length and order.
		/// </summary>
		private static readonly string[] HeaderFields = { "HeaderDatum", "HeaderBeschreibung", "HeaderAnzahl", "HeaderEinzelpreis", "HeaderFaktor", "HeaderSumme" };
		// Captions a new list starts with.
		private static readonly string[] StandardHeaders = { "Datum", "Beschreibung", "Anzahl", "Einzelpreis", "Faktor", "Summe" };

		/// <summary>
		/// GetOperator matches an operator id against column 0 of the result and reads the sign
		/// from column 1.
		/// </summary>
		private const string sqlOperators = "SELECT FreieBerechnungsListeOperator_FixedChoiceID, Operator FROM TFreieBerechnungsListeOperator_FixedChoice;";

		private System.ComponentModel.IContainer components;
		private OKPanel PanelKopf;
		private Label BezeichnungLbl;
		private OKTextbox Bezeichnung;
		private OKButton BtnVariableEinstellungen;
		private OKGrid DGVDetail;

		private OKBindingSource BSMain;
		private OKBindingSource BSDetail;

		// Key of the list to edit or copy; null for a new list.
		private TypedTableTypedKey<TFreieBerechnungsListe, int> CtorID;
		// Receives the key of the saved list; null when editing.
		private ICallbackMessages<TypedTableTypedKey<TFreieBerechnungsListe, int>> NewListID_Callback;

		private DataTable MainTable;
		private DataTable DetailTable;
		// Operator sign by operator id ("+", "-", "*", "/").
		private DataTable Operators;
		/// <summary>
		/// True only while CalculateRow writes Summe, so the ColumnChanged event raised by that
		/// write returns at once instead of recursing.
		/// </summary>
		private bool InCalculation;

		#endregion

		#region "constructing an destructing"

		public FreieBerechnungslisteDiskret()
		{
			this.SuspendLayout();
			InitializeComponent();
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ResumeLayout(false);

			// InitializeComponent does not wire this handler; it is attached here.
			this.BtnVariableEinstellungen.Click += new EventHandler(this.BtnVariableEinstellungen_Click);
		}

		/// <summary>
		/// New list; the key of the saved list goes back through the callback.
		/// </summary>
		public FreieBerechnungslisteDiskret(ICallbackMessages<TypedTableTypedKey<TFreieBerechnungsListe, int>> NewListID_Callback)
			: this(null, NewListID_Callback)
		{
		}

		/// <summary>
		/// Edit the list with this key.
		/// </summary>
		public FreieBerechnungslisteDiskret(TypedTableTypedKey<TFreieBerechnungsListe, int> ExistingID)
			: this(ExistingID, null)
		{
		}

		/// <summary>
		/// New list as a copy of the list with this key; the key of the saved copy goes back
		/// through the callback.
		/// </summary>
		public FreieBerechnungslisteDiskret(TypedTableTypedKey<TFreieBerechnungsListe, int> TemplateID, ICallbackMessages<TypedTableTypedKey<TFreieBerechnungsListe, int>> NewListID_Callback)
			: this()
		{
			// The constructors load nothing; CtorID is only read when
			// HandleConfigIdPsOnInitialization builds the working data set.
			CtorID = TemplateID;
			this.NewListID_Callback = NewListID_Callback;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region "hooking up"

		protected override void InitializeNavigation()
		{
			// OK gets tab index 0 and Cancel gets 1 within the button bar.
			InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonOK, OkButtonCancel });
			OkButtonOK.TabIndex = 0;
			OkButtonCancel.TabIndex = 1;
		}

		/// <summary>
		/// Loads the list for the config id: Bearbeiten the stored list, NeuAlsKopie a copy of it,
		/// NeuVonTemplate an empty list with the standard captions.
		/// </summary>
		protected override void HandleConfigIdPsOnInitialization()
		{
			base.HandleConfigIdPsOnInitialization();

			WorkingDataSetType workingType;
			// Any config id other than Bearbeiten and NeuAlsKopie, NeuVonTemplate included, gives
			// an empty list.
			switch (ConfigIdP)
			{
				case "Bearbeiten":
					workingType = WorkingDataSetType.Real;
					break;
				case "NeuAlsKopie":
					workingType = WorkingDataSetType.Copy;
					break;
				default:
					workingType = WorkingDataSetType.Empty;
					break;
			}

			WorkingDataSetUsesGeloeschtFlag = true;
			WorkingDataSet = GetWorkingDataSet<TFreieBerechnungsListe>(CtorID, workingType);
			RemoveInitCreatedDetailRows();

			MainTable = WorkingDataSet.Tables[0];
			DataRelation detailRelation = null;
			// The detail table is found by comparing child table names with the name of a new
			// TFreieBerechnungsListeDetail instance; without a match the grid stays unbound and no
			// calculation events are hooked.
			foreach (DataRelation relation in MainTable.ChildRelations)
			{
				if (relation.ChildTable.TableName == new TFreieBerechnungsListeDetail().Name)
				{
					detailRelation = relation;
					break;
				}
			}

			if (workingType == WorkingDataSetType.Empty)
			{
				// Only an empty list gets the standard captions; a copy keeps its template's
				// captions. For example, HeaderFields[1] HeaderBeschreibung is set to
				// StandardHeaders[1] Beschreibung.
				DataRow row = MainTable.Rows[0];
				for (int i = 0; i < HeaderFields.Length; i++)
				{
					DataColumn header = DataColumnParser.FindColumn(HeaderFields[i], MainTable);
					if (header != null)
					{
						row[header] = StandardHeaders[i];
					}
				}
			}

			BSMain.DataSource = WorkingDataSet;
			BSMain.DataMember = MainTable.TableName;
			DataColumn bezeichnung = DataColumnParser.FindColumn(FieldName_Bezeichnung, MainTable);
			// OnPropertyChanged writes every keystroke to the row, so the name check in
			// OnValidateOnExit sees the current text.
			Bezeichnung.DataBindings.Add("Text", BSMain, bezeichnung.ColumnName, false, DataSourceUpdateMode.OnPropertyChanged);

			if (detailRelation != null)
			{
				DetailTable = detailRelation.ChildTable;
				// Binding through BSMain with the relation name limits the grid to the children of
				// the current list row; CalculateTotal reuses this DataMember as the relation name
				// for GetChildRows.
				BSDetail.DataSource = BSMain;
				BSDetail.DataMember = detailRelation.RelationName;
				DGVDetail.DataSource = BSDetail;
				DetailTable.ColumnChanged += new DataColumnChangeEventHandler(this.DetailTable_ColumnChanged);
				DetailTable.RowDeleted += new DataRowChangeEventHandler(this.DetailTable_RowDeleted);
				DetailTable.RowChanged += new DataRowChangeEventHandler(this.DetailTable_RowChanged);
			}

			// SetHeaderText runs after the grid's DataSource is set, because it renames the grid
			// columns created by that binding.
			LoadOperators();
			SetHeaderText();
		}

		#endregion

		#region "column captions and operators"

		/// <summary>
		/// The captions stored in the list row head the entry columns.
		/// </summary>
		private void SetHeaderText()
		{
			if (DetailTable == null || MainTable.Rows.Count == 0)
			{
				return;
			}
			// The form edits a single list, so its row is always taken at index 0 here and in the
			// calculation methods.
			DataRow row = MainTable.Rows[0];
			for (int i = 0; i < DetailFields.Length; i++)
			{
				DataColumn field = DataColumnParser.FindColumn(DetailFields[i], DetailTable);
				DataColumn header = DataColumnParser.FindColumn(HeaderFields[i], MainTable);
				if (field == null || header == null)
				{
					continue;
				}
				// Columns are matched by DataPropertyName, so each caption lands on its bound
				// column whatever the grid order is.
				foreach (DataGridViewColumn col in DGVDetail.Columns)
				{
					if (col.DataPropertyName == field.ColumnName)
					{
						col.HeaderText = row[header].ToString();
					}
				}
			}
		}

		private void LoadOperators()
		{
			Operators = new DataTable("Operatoren");
			// The connection lives only for this one fill and is disposed by the using block.
			using (IDbAccessHelpers dbAccess = DbManager.CreateMainDbAccess("BL_FBListe"))
			{
				dbAccess.FillTable(Operators, sqlOperators);
			}
		}

		/// <summary>
		/// The captions and the two operators are set in the dialog of the variable settings.
		/// </summary>
		private void BtnVariableEinstellungen_Click(object sender, EventArgs e)
		{
			if (MainTable == null || MainTable.Rows.Count == 0)
			{
				return;
			}
			DataRow row = MainTable.Rows[0];

			using (VariableEinstellungen dialog = new VariableEinstellungen())
			{
				try
				{
					// If the operator boxes cannot be filled, the error is shown and the dialog
					// never opens, so nothing on the row changes.
					dialog.FillRechenoperatorenBoxen();
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, "Variable Einstellungen", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// This order must match HeaderFields: the dialog's six boxes are read and written
				// by the same index.
				OKTextbox[] headerBoxes = { dialog.Datumseingaben, dialog.Beschreibungstext, dialog.Anzahl, dialog.Einzelpreis, dialog.Berechnungswert, dialog.Gesamtsumme };
				for (int i = 0; i < HeaderFields.Length; i++)
				{
					DataColumn header = DataColumnParser.FindColumn(HeaderFields[i], MainTable);
					if (header != null)
					{
						headerBoxes[i].Text = row[header].ToString();
					}
				}
				DataColumn op1 = DataColumnParser.FindColumn(FieldName_Operator1, MainTable);
				DataColumn op2 = DataColumnParser.FindColumn(FieldName_Operator2, MainTable);
				// a list without operators computes with multiplication (GetOperator): the dialog offers it
				if (op1 != null)
				{
					dialog.Rechenoperator1.SelectedValue = row[op1] is DBNull ? (int)TFreieBerechnungsListeOperator_FixedChoice.ID.Mal : row[op1];
				}
				if (op2 != null)
				{
					dialog.Rechenoperator2.SelectedValue = row[op2] is DBNull ? (int)TFreieBerechnungsListeOperator_FixedChoice.ID.Mal : row[op2];
				}

				// Cancelling the dialog leaves the row untouched and skips the recalculation.
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}

				for (int i = 0; i < HeaderFields.Length; i++)
				{
					DataColumn header = DataColumnParser.FindColumn(HeaderFields[i], MainTable);
					if (header != null)
					{
						row[header] = headerBoxes[i].Text;
					}
				}
				// A null selection keeps the operator already stored on the row.
				if (op1 != null && dialog.Rechenoperator1.SelectedValue != null)
				{
					row[op1] = dialog.Rechenoperator1.SelectedValue;
				}
				if (op2 != null && dialog.Rechenoperator2.SelectedValue != null)
				{
					row[op2] = dialog.Rechenoperator2.SelectedValue;
				}
			}

			// New operators change every entry's Summe, so all entries are recomputed, not just
			// the current one.
			SetHeaderText();
			CalculateAll();
		}

		#endregion

		#region "calculation"

		/// <summary>
		/// Each entry's sum is "Anzahl operator1 (Einzelpreis operator2 Faktor)", as the formula in
		/// the variable settings shows; the list total is the sum of the entries.
		/// </summary>
		private void DetailTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			if (InCalculation)
			{
				return;
			}
			// The row is calculated before the total, because the total adds up the Summe values.
			CalculateRow(e.Row);
			CalculateTotal();
		}

		private void DetailTable_RowDeleted(object sender, DataRowChangeEventArgs e)
		{
			// A deleted entry only changes the total; the other entries' sums stay as they are.
			CalculateTotal();
		}

		/// <summary>
		/// An entry typed into the grid's new row is detached while it is edited; it is calculated when it is added.
		/// </summary>
		private void DetailTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			// Only the Add action is handled here; later edits to an added row arrive through
			// ColumnChanged.
			if (InCalculation || e.Action != DataRowAction.Add)
			{
				return;
			}
			CalculateRow(e.Row);
			CalculateTotal();
		}

		private void CalculateAll()
		{
			if (DetailTable == null)
			{
				return;
			}
			foreach (DataRow row in DetailTable.Rows)
			{
				// Deleted rows are skipped because reading their current values throws.
				if (row.RowState != DataRowState.Deleted)
				{
					CalculateRow(row);
				}
			}
			CalculateTotal();
		}

		private void CalculateRow(DataRow Row)
		{
			DataColumn summe = DataColumnParser.FindColumn("Summe", DetailTable);
			// Detached rows, such as the grid's new row while it is being typed, are calculated
			// later by DetailTable_RowChanged.
			if (summe == null || Row.RowState == DataRowState.Deleted || Row.RowState == DataRowState.Detached)
			{
				return;
			}
			double anzahl = GetValue(Row, "Anzahl");
			double einzelpreis = GetValue(Row, "EinzelPreis");
			double faktor = GetValue(Row, "Faktor");
			DataRow listRow = MainTable.Rows[0];

			// Example: Anzahl 3, operator 1 "+", Einzelpreis 10, operator 2 "*", Faktor 2 gives 3
			// + (10 * 2) = 23; with no operators set it gives 3 * (10 * 2) = 60.
			double value = Calculate(anzahl, GetOperator(listRow, FieldName_Operator1),
				Calculate(einzelpreis, GetOperator(listRow, FieldName_Operator2), faktor));

			// The finally block resets the flag even if the write throws, so later edits are still
			// calculated.
			InCalculation = true;
			try
			{
				Row[summe] = value;
			}
			finally
			{
				InCalculation = false;
			}
		}

		private void CalculateTotal()
		{
			DataColumn summe = DataColumnParser.FindColumn("Summe", DetailTable);
			DataColumn gesamt = DataColumnParser.FindColumn(FieldName_GesamtSumme, MainTable);
			if (summe == null || gesamt == null || MainTable.Rows.Count == 0)
			{
				return;
			}
			double total = 0d;
			// Entries whose Summe is DBNull add nothing to the total.
			foreach (DataRow row in MainTable.Rows[0].GetChildRows(BSDetail.DataMember))
			{
				if (!(row[summe] is DBNull))
				{
					total += Convert.ToDouble(row[summe]);
				}
			}
			MainTable.Rows[0][gesamt] = total;
		}

		private double GetValue(DataRow Row, string FieldName)
		{
			DataColumn column = DataColumnParser.FindColumn(FieldName, DetailTable);
			if (column == null || Row[column] is DBNull)
			{
				// A missing column or an empty cell counts as 0, so under multiplication an entry
				// with only Anzahl filled in sums to 0.
				return 0d;
			}
			return Convert.ToDouble(Row[column]);
		}

		/// <summary>
		/// The sign of the operator the list row names; multiplication when none is set.
		/// </summary>
		private string GetOperator(DataRow ListRow, string FieldName)
		{
			DataColumn column = DataColumnParser.FindColumn(FieldName, MainTable);
			// A missing column, an unset operator or operators that were never loaded all fall
			// back to multiplication.
			if (column == null || ListRow[column] is DBNull || Operators == null)
			{
				return "*";
			}
			foreach (DataRow op in Operators.Rows)
			{
				// Both ids are converted to int, so they match even when the two tables store the
				// key in different numeric types.
				if (Convert.ToInt32(op[0]) == Convert.ToInt32(ListRow[column]))
				{
					// Trimming lets a padded sign still match the cases in Calculate.
					return op[1].ToString().Trim();
				}
			}
			// An id not found in Operators also means multiplication.
			return "*";
		}

		private static double Calculate(double Left, string Operator, double Right)
		{
			switch (Operator)
			{
				case "+":
					return Left + Right;
				case "-":
					return Left - Right;
				case "/":
				case ":":
					// ":" divides like "/", and dividing by zero gives 0 instead of infinity or
					// NaN.
					return Right == 0d ? 0d : Left / Right;
				default:
					// Both "*" and any unrecognised sign multiply.
					return Left * Right;
			}
		}

		#endregion

		#region "closing"

		/// <summary>
		/// A list is saved only with a name.
		/// </summary>
		protected override void OnValidateOnExit(FormClosingEventArgs e)
		{
			// EndEdit pushes pending grid and text edits into the tables before the name check
			// here and before HasChanges in OnSaveOnExit.
			BSDetail.EndEdit();
			BSMain.EndEdit();

			// Only an OK close is checked; Cancel closes without requiring a name.
			if (!e.Cancel && DialogResult == DialogResult.OK && MainTable != null && MainTable.Rows.Count > 0)
			{
				DataColumn bezeichnung = DataColumnParser.FindColumn(FieldName_Bezeichnung, MainTable);
				if (MainTable.Rows[0][bezeichnung].ToString().Trim().Length == 0)
				{
					MessageBox.Show(this, "Bitte geben Sie eine Bezeichnung für die freie Berechnungsliste ein.", "freie Berechnungsliste", MessageBoxButtons.OK, MessageBoxIcon.Information);
					// Setting Cancel keeps the form open so a name can be entered.
					e.Cancel = true;
					if (Bezeichnung.CanFocus) { Bezeichnung.Focus(); }
				}
			}
			base.OnValidateOnExit(e);
		}

		/// <summary>
		/// With OK the list is written; a new list's key then goes back to the caller.
		/// </summary>
		protected override void OnSaveOnExit(FormClosingEventArgs e)
		{
			// The base class runs first; if it cancels the close, nothing is saved and no key is
			// sent.
			base.OnSaveOnExit(e);

			if (!e.Cancel && DialogResult == DialogResult.OK && WorkingDataSet != null && WorkingDataSet.HasChanges())
			{
				// A failed save cancels the close, so the user keeps the unsaved edits.
				e.Cancel = !SaveDataSet();
			}

			if (!e.Cancel)
			{
				if (DialogResult == DialogResult.OK && NewListID_Callback != null && MainTable != null && MainTable.Rows.Count > 0)
				{
					// Editing passes no callback, so a key is only sent for a new list or a copy;
					// it is read from the list row's first primary key column after saving.
					NewListID_Callback.SendMessage(new TypedTableTypedKey<TFreieBerechnungsListe, int>((int)MainTable.Rows[0][MainTable.PrimaryKey[0]]));
				}
				// The refresh service is disposed only when the form really closes.
				if (WorkingDataSet_RefreshService != null)
				{
					WorkingDataSet_RefreshService.Dispose();
				}
			}
		}

		private bool SaveDataSet()
		{
			bool success = false;
			WorkingDataSet_IsInsideUpdate = true;
			// The touch date is stamped before the update so that it is written with the rest of
			// the data set.
			ApplyTouchDate(FieldName_TouchDate);
			try
			{
				// Without a refresh service the save counts as failed.
				success = WorkingDataSet_RefreshService != null && WorkingDataSet_RefreshService.UpdateDataSet(WorkingDataSet, null, RefreshType.Acceptable);
			}
			finally
			{
				if (!success)
				{
					// This runs in finally, so concurrency handling also runs when the update
					// throws, and IsDirty stays true after any failure.
					GUIHelpers.KonkurrenzSimpleHandling(this);
				}
				IsDirty = !success;
				WorkingDataSet_IsInsideUpdate = false;
			}
			return success;
		}

		#endregion

		#region " Vom Komponenten-Designer generierter Code "

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.PanelKopf = new IxvoTia.Wo5.GUITools.OKPanel();
			this.BezeichnungLbl = new System.Windows.Forms.Label();
			this.Bezeichnung = new IxvoTia.Wo5.GUITools.OKTextbox();
			this.BtnVariableEinstellungen = new IxvoTia.Wo5.GUITools.OKButton();
			this.DGVDetail = new IxvoTia.Wo5.GUITools.OKGrid();
			this.BSMain = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
			this.BSDetail = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.DGVDetail)).BeginInit();
			this.PanelKopf.SuspendLayout();
			this.SuspendLayout();
			// 
			// PanelKopf
			// 
			this.PanelKopf.Controls.Add(this.BezeichnungLbl);
			this.PanelKopf.Controls.Add(this.Bezeichnung);
			this.PanelKopf.Controls.Add(this.BtnVariableEinstellungen);
			this.PanelKopf.Dock = System.Windows.Forms.DockStyle.Top;
			this.PanelKopf.Name = "PanelKopf";
			this.PanelKopf.Size = new System.Drawing.Size(600, 40);
			// 
			// BezeichnungLbl
			// 
			this.BezeichnungLbl.AutoSize = true;
			this.BezeichnungLbl.Location = new System.Drawing.Point(8, 12);
			this.BezeichnungLbl.Name = "BezeichnungLbl";
			this.BezeichnungLbl.Text = "Bezeichnung:";
			// 
			// Bezeichnung
			// 
			this.Bezeichnung.Location = new System.Drawing.Point(100, 8);
			this.Bezeichnung.MaxLength = 100;
			this.Bezeichnung.Name = "Bezeichnung";
			this.Bezeichnung.Size = new System.Drawing.Size(300, 22);
			this.Bezeichnung.TabIndex = 0;
			// 
			// BtnVariableEinstellungen
			// 
			this.BtnVariableEinstellungen.Location = new System.Drawing.Point(410, 6);
			this.BtnVariableEinstellungen.Name = "BtnVariableEinstellungen";
			this.BtnVariableEinstellungen.Size = new System.Drawing.Size(160, 26);
			this.BtnVariableEinstellungen.TabIndex = 1;
			this.BtnVariableEinstellungen.Values.Text = "Variable Einstellungen...";
			// 
			// DGVDetail
			// 
			this.DGVDetail.AllowUserToAddRows = true;
			this.DGVDetail.AllowUserToDeleteRows = true;
			this.DGVDetail.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DGVDetail.Name = "DGVDetail";
			this.DGVDetail.TabIndex = 2;
			// 
			// OkPanelContent
			// 
			this.OkPanelContent.Controls.Add(this.DGVDetail);
			this.OkPanelContent.Controls.Add(this.PanelKopf);
			// 
			// FreieBerechnungslisteDiskret
			// 
			this.ClientSize = new System.Drawing.Size(800, 500);
			this.CreateTabPagesMenu = false;
			this.MaskViewMode = IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow.ViewMode.Panel;
			this.Name = "FreieBerechnungslisteDiskret";
			this.Text = "freie Berechnungsliste";
			((System.ComponentModel.ISupportInitialize)(this.DGVDetail)).EndInit();
			this.PanelKopf.ResumeLayout(false);
			this.PanelKopf.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
