/*
 * Shows the import before it runs. One grid holds the rows of the first import table, a second
 * holds the session's mapping table with editable targets and sync flags, and below them sit combo
 * boxes added by the caller. The caller adds its choices with AddChoice before ShowDialog. On OK,
 * OnFormClosing first commits pending edits in the mapping grid and then passes each chosen value
 * to its Apply delegate, in the order the choices were added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using IxvoTia.OfficeKit.ImportFramework;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.Datenpflege
{
	/// <summary>
	/// What the user decides before an import: the rows of the file to import (the session's selection
	/// column), the mapping of its fields to the target fields (the session's mapping table, or a mapping
	/// file) and the defaults the session offers.
	/// </summary>
	public sealed class DatenImportDialog : KryptonForm
	{
		private readonly ImportSession Session;
		private readonly KryptonDataGridView GridMapping = new KryptonDataGridView();
		private readonly FlowLayoutPanel Choices = new FlowLayoutPanel();
		/// <summary>
		/// Each entry pairs a combo box with the delegate that receives its value on OK.
		/// </summary>
		private readonly List<KeyValuePair<ComboBox, Action<object>>> Applies = new List<KeyValuePair<ComboBox, Action<object>>>();

		public DatenImportDialog(ImportSession Session)
		{
			this.Session = Session;
			ImportMapping Mapping = Session.Mapping;

			KryptonDataGridView GridData = new KryptonDataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
			// Only Tables[0] is shown. Other tables in the import data set do not appear.
			GridData.DataSource = Session.ImportDataSet.Tables[0];

			GridMapping.Dock = DockStyle.Fill;
			GridMapping.AllowUserToAddRows = false;
			GridMapping.AllowUserToDeleteRows = false;
			// With auto-generation off, the grid shows only the three columns added below.
			GridMapping.AutoGenerateColumns = false;
			GridMapping.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Importfeld", DataPropertyName = Mapping.MappingSourceNameCol.ColumnName, ReadOnly = true, Width = 200 });
			// The cell holds a target ID from MappingTargetIDCol. The list shows each target's
			// display text, so a stored ID missing from MappingTargets cannot be displayed.
			GridMapping.Columns.Add(new DataGridViewComboBoxColumn
			{
				HeaderText = "Zielfeld", DataPropertyName = Mapping.MappingTargetIDCol.ColumnName, Width = 250,
				DataSource = Mapping.MappingTargets, ValueMember = Mapping.MappingTargetsIDCol.ColumnName, DisplayMember = Mapping.MappingTargetDisp.ColumnName
			});
			GridMapping.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Abgleich (*)", DataPropertyName = Mapping.MappingUse4Sync.ColumnName, Width = 80 });
			// The data source is set after the columns exist, so each column binds through its
			// DataPropertyName.
			GridMapping.DataSource = Mapping.MappingTable;

			Choices.Dock = DockStyle.Fill;
			Choices.AutoSize = true;

			KryptonButton BtnLoad = new KryptonButton { Text = "Zuordnung laden...", AutoSize = true };
			BtnLoad.Click += BtnLoad_Click;
			KryptonButton BtnOK = new KryptonButton { Text = "Importieren", DialogResult = DialogResult.OK, AutoSize = true };
			KryptonButton BtnCancel = new KryptonButton { Text = "Abbrechen", DialogResult = DialogResult.Cancel, AutoSize = true };
			FlowLayoutPanel Buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
			// With RightToLeft flow, Cancel sits furthest right, then OK, then the load button.
			Buttons.Controls.AddRange(new Control[] { BtnCancel, BtnOK, BtnLoad });

			// Rows 1 and 3 hold the two grids, which share the remaining height equally. The other
			// rows size to their content.
			TableLayoutPanel Layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 6 };
			Layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			Layout.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
			Layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			Layout.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
			Layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			Layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			Layout.Controls.Add(new KryptonLabel { Text = "Datensätze aus " + Session.SourceInfo, AutoSize = true }, 0, 0);
			Layout.Controls.Add(GridData, 0, 1);
			Layout.Controls.Add(new KryptonLabel { Text = "Zuordnung der Felder (* = Abgleich mit vorhandenen Daten)", AutoSize = true }, 0, 2);
			Layout.Controls.Add(GridMapping, 0, 3);
			Layout.Controls.Add(Choices, 0, 4);
			Layout.Controls.Add(Buttons, 0, 5);
			Controls.Add(Layout);

			AcceptButton = BtnOK;
			CancelButton = BtnCancel;
			StartPosition = FormStartPosition.CenterScreen;
			Size = new System.Drawing.Size(800, 600);
		}

		/// <summary>A choice of the session: a combo box over the list; Apply takes the chosen value on OK.</summary>
		public void AddChoice(string Label, object DataSource, string DisplayMember, string ValueMember, Action<object> Apply)
		{
			ComboBox Box = new KryptonComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
			// When DisplayMember is null, items show as their own text and ValueMember stays
			// empty. OnFormClosing then uses SelectedItem, as for the enum lists of the stock
			// import.
			if (DisplayMember != null)
			{
				Box.DisplayMember = DisplayMember;
				Box.ValueMember = ValueMember;
			}
			// The members are set before the data source, so the binding uses them from the start.
			Box.DataSource = DataSource;
			Choices.Controls.Add(new KryptonLabel { Text = Label, AutoSize = true, Anchor = AnchorStyles.Left });
			Choices.Controls.Add(Box);
			Applies.Add(new KeyValuePair<ComboBox, Action<object>>(Box, Apply));
		}

		private void BtnLoad_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog OFD = new OpenFileDialog { Title = "Import-Zuordnung laden", Filter = "Import-Zuordnung|*.*" })
			{
				if (OFD.ShowDialog(this) == DialogResult.OK)
					Session.LoadImportMapping(new FileInfo(OFD.FileName));
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				// A cell still being edited has not reached the table yet. Ending the edit and
				// then the current row edit makes the last change part of the mapping the worker
				// reads.
				GridMapping.EndEdit();
				BindingContext[Session.Mapping.MappingTable].EndCurrentEdit();
				foreach (KeyValuePair<ComboBox, Action<object>> Choice in Applies)
				{
					// A box with no selection, such as one over an empty list, gives null. Its
					// Apply is skipped, and the session keeps its earlier value.
					object Value = Choice.Key.ValueMember.Length > 0 ? Choice.Key.SelectedValue : Choice.Key.SelectedItem;
					if (Value != null)
						Choice.Value(Value);
				}
			}
			base.OnFormClosing(e);
		}
	}
}
