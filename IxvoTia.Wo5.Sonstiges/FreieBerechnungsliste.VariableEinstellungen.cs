/*
 * Dialog for picking two calculation operators and six column captions, which the caller reads and
 * writes through the public control fields. The constructor applies DPI scaling, label colours and
 * a 30-character limit on each caption box. FillRechenoperatorenBoxen must be called before
 * showing the dialog, so that both operator combo boxes are loaded from the database.
 */
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUITools.Helpers;
using System;
using System.Windows.Forms;
using System.Data;
using IxvoTia.Wo5.Constants;

namespace IxvoTia.Wo5.Sonstiges {
	public sealed partial class VariableEinstellungen : KryptonForm {
		/// <summary>
		/// Returns the operators that are not deleted, sorted by Bezeichnung. The two selected
		/// columns become each box's value and display members.
		/// </summary>
		const String sqlSelect = "SELECT TFreieBerechnungsListeOperator_FixedChoice.FreieBerechnungsListeOperator_FixedChoiceID, TFreieBerechnungsListeOperator_FixedChoice.Bezeichnung FROM TFreieBerechnungsListeOperator_FixedChoice WHERE (((TFreieBerechnungsListeOperator_FixedChoice.Geloescht)=False)) ORDER BY TFreieBerechnungsListeOperator_FixedChoice.Bezeichnung;";

		DataTable dtOperator1;
		DataTable dtOperator2;

		public VariableEinstellungen() {
			SuspendLayout();
			InitializeComponent();
			// DPI scaling is set here because the designer code leaves AutoScaleMode on Inherit.
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			ResumeLayout(false);

			// Textfarben
			lblSpalte1.ForeColor = Wo5Colors.DescriptionLableForeColor;
			lblSpalte2.ForeColor = Wo5Colors.DescriptionLableForeColor;
			lblDatumseingaben.ForeColor = Wo5Colors.DescriptionLableForeColor;
			lblBeschreibungstext.ForeColor = Wo5Colors.DescriptionLableForeColor;
			// Maximale ZeichenLänge
			Datumseingaben.MaxLength = 30;
			Beschreibungstext.MaxLength = 30;
			Anzahl.MaxLength = 30;
			Einzelpreis.MaxLength = 30;
			Berechnungswert.MaxLength = 30;
			Gesamtsumme.MaxLength = 30;
		}

		public void FillRechenoperatorenBoxen() {
			dtOperator1 = new DataTable("Operator1");
			dtOperator2 = new DataTable("Operator2");
			using(OfficeKit.Data.IDbAccessHelpers dbAccess = DbManager.CreateMainDbAccess("BL_VrblEinst")) {
				dbAccess.FillTable(dtOperator1, sqlSelect);
				// Each box gets its own copy of the table. Two combo boxes bound to one DataTable
				// share a CurrencyManager, so picking in one would move the other.
				dtOperator2 = dtOperator1.Copy();
			}
			// An empty operator table raises an exception rather than showing empty boxes, so
			// callers must handle it.
			if(dtOperator1 != null && dtOperator1.Rows.Count > 0) {
				Rechenoperator1.DataSource = dtOperator1;
				Rechenoperator1.DisplayMember = "Bezeichnung";
				Rechenoperator1.ValueMember = "FreieBerechnungsListeOperator_FixedChoiceID";
				Rechenoperator2.DataSource = dtOperator2;
				Rechenoperator2.DisplayMember = "Bezeichnung";
				Rechenoperator2.ValueMember = "FreieBerechnungsListeOperator_FixedChoiceID";
			} else
				throw new Exception("Es konnte keine Rechenoperatoren-Information gefunden werden!");
		}
	}
}
