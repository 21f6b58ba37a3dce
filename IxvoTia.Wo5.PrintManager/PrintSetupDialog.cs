/*
 * Lets the user pick a report name, an output and a copy count for one print adapter, and writes
 * the choice into the adapter's setup. The constructor builds the controls and calls FillChoice,
 * which loads the current setup into them. TakeChoice writes the controls back into the setup,
 * either after OK in ShowDialogWithShortCut or when the save-as-default button is clicked, just
 * before the adapter saves its settings. Outputs come from a fixed table of six entries, each
 * pairing a print mode with an optional export plugin name. TakeTarget maps a job's target flags
 * to one of these entries without showing the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using combit.ListLabel12;
using IxvoTia.OfficeKit.Printing;

namespace IxvoTia.Wo5.PrintManager
{
	/// <summary>
	/// The print setup of an adapter: the report (layout) of the job's owner, the output (printer,
	/// preview, PDF, Excel, e-mail) and the number of copies. OK writes the choice into the
	/// adapter's <see cref="LL12PrintAdapter.Setup"/>.
	/// </summary>
	internal sealed class PrintSetupDialog : IxvoTia.OfficeKit.Krypton.Toolkit.KryptonForm
	{
		/// <summary>An output: its display text, print mode and export plugin.</summary>
		private sealed class Target
		{
			internal readonly string Text;
			internal readonly LlPrintMode Mode;
			internal readonly string ExportPlugin;

			internal Target(string Text, LlPrintMode Mode, string ExportPlugin)
			{
				this.Text = Text;
				this.Mode = Mode;
				this.ExportPlugin = ExportPlugin;
			}

			public override string ToString()
			{
				return Text;
			}
		}

		/// <summary>
		/// Order matters: TakeTarget picks entries by index (0 printer, 1 preview, 2 PDF, 3 Excel,
		/// 4 e-mail, 5 fax), and FillChoice selects by position.
		/// </summary>
		private static readonly Target[] Targets =
		{
			new Target("Drucker", LlPrintMode.LL_PRINTMODE_PRINT, null),
			new Target("Vorschau", LlPrintMode.Preview, null),
			new Target("PDF", LlPrintMode.Export, "PDF"),
			new Target("Excel", LlPrintMode.Export, "XLS"),
			new Target("E-Mail", LlPrintMode.Export, "EMAIL"),
			new Target("Fax", LlPrintMode.Export, "MSFAX"),
		};

		/// <summary>
		/// Sets the output a job's target names (Excel before PDF: the address list's Excel export names both).
		/// </summary>
		internal static void TakeTarget(LL12PrintAdapter.PrintSetup Setup, PrintJob.Targets JobTarget)
		{
			// Flags are tested in a fixed order and the first match wins, so a job with both Mail
			// and PDF set goes to e-mail; if none of the tested flags is set, the printer entry
			// stays.
			Target target = Targets[0];
			if ((JobTarget & PrintJob.Targets.Mail) == PrintJob.Targets.Mail)
				target = Targets[4];
			else if ((JobTarget & PrintJob.Targets.Fax) == PrintJob.Targets.Fax)
				target = Targets[5];
			else if ((JobTarget & PrintJob.Targets.Excel) == PrintJob.Targets.Excel)
				target = Targets[3];
			else if ((JobTarget & PrintJob.Targets.PDF) == PrintJob.Targets.PDF)
				target = Targets[2];
			else if ((JobTarget & PrintJob.Targets.Preview) == PrintJob.Targets.Preview)
				target = Targets[1];
			Setup.PrintMode = target.Mode;
			Setup.ExportPlugin = target.ExportPlugin;
		}

		private readonly LL12PrintAdapter Adapter;
		private readonly ComboBox ReportBox = new ComboBox();
		private readonly ComboBox TargetBox = new ComboBox();
		private readonly NumericUpDown CopiesBox = new NumericUpDown();

		/// <summary>
		/// Slot of a printer in the two-slot arrays of printer settings: 0 for all pages (or the
		/// printer the layout was designed with), 1 for the first page.
		/// </summary>
		internal static int PrinterIndexMap(LlPrinterIndex Index)
		{
			// Every index other than First maps to slot 0.
			return Index == LlPrinterIndex.First ? 1 : 0;
		}

		public PrintSetupDialog(LL12PrintAdapter Adapter)
		{
			this.Adapter = Adapter;
			Label reportLabel = new Label();
			Label targetLabel = new Label();
			Label copiesLabel = new Label();
			Button defaultButton = new Button();
			Button okButton = new Button();
			Button cancelButton = new Button();
			SuspendLayout();

			reportLabel.AutoSize = true;
			reportLabel.Location = new System.Drawing.Point(12, 15);
			reportLabel.Text = "Druckbericht:";
			ReportBox.DropDownStyle = ComboBoxStyle.DropDownList;
			ReportBox.Location = new System.Drawing.Point(110, 12);
			ReportBox.Size = new System.Drawing.Size(250, 21);
			ReportBox.TabIndex = 0;

			targetLabel.AutoSize = true;
			targetLabel.Location = new System.Drawing.Point(12, 45);
			targetLabel.Text = "Ausgabe:";
			TargetBox.DropDownStyle = ComboBoxStyle.DropDownList;
			TargetBox.Location = new System.Drawing.Point(110, 42);
			TargetBox.Size = new System.Drawing.Size(250, 21);
			TargetBox.TabIndex = 1;

			copiesLabel.AutoSize = true;
			copiesLabel.Location = new System.Drawing.Point(12, 75);
			copiesLabel.Text = "Exemplare:";
			CopiesBox.Location = new System.Drawing.Point(110, 72);
			CopiesBox.Size = new System.Drawing.Size(70, 20);
			CopiesBox.Minimum = 1;
			CopiesBox.Maximum = 99;
			CopiesBox.TabIndex = 2;

			defaultButton.Location = new System.Drawing.Point(12, 110);
			defaultButton.Size = new System.Drawing.Size(150, 26);
			defaultButton.Text = "Als Standard speichern";
			defaultButton.TabIndex = 3;
			// The choice is copied into the setup first, so the saved defaults match what the
			// controls currently show.
			defaultButton.Click += delegate
			{
				TakeChoice();
				this.Adapter.SaveSettingsAsDefault();
			};

			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new System.Drawing.Point(190, 110);
			okButton.Size = new System.Drawing.Size(80, 26);
			okButton.Text = "OK";
			okButton.TabIndex = 4;

			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new System.Drawing.Point(280, 110);
			cancelButton.Size = new System.Drawing.Size(80, 26);
			cancelButton.Text = "Abbrechen";
			cancelButton.TabIndex = 5;

			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new System.Drawing.Size(375, 148);
			Controls.AddRange(new Control[] { reportLabel, ReportBox, targetLabel, TargetBox, copiesLabel, CopiesBox, defaultButton, okButton, cancelButton });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			// A plain title is used when the adapter has no job infos; otherwise the adapter
			// supplies the title.
			Text = Adapter.PrintJobInfos == null ? "Druckeinstellungen" : Adapter.GetSetupDialogTitle();
			ResumeLayout(false);
			PerformLayout();

			FillChoice();
		}

		private void FillChoice()
		{
			LL12PrintAdapter.PrintSetup setup = Adapter.Setup;
			List<string> names = new List<string>();
			// Report names are collected only when job infos exist. Null packs, null report lists,
			// null or empty display names and duplicates are skipped, and the first occurrence
			// keeps its place.
			if (Adapter.PrintJobInfos != null)
			{
				foreach (LL12PrintAdapter.ReportContainerPack pack in Adapter.GetReports())
				{
					if (pack == null || pack.Reports == null)
						continue;
					foreach (LL12PrintAdapter.ReportContainer report in pack.Reports)
					{
						if (report != null && !string.IsNullOrEmpty(report.DisplayName) && !names.Contains(report.DisplayName))
							names.Add(report.DisplayName);
					}
				}
			}
			// The report in the setup is offered even when no pack holds it (yet).
			if (!string.IsNullOrEmpty(setup.ReportName) && !names.Contains(setup.ReportName))
				names.Add(setup.ReportName);
			foreach (string name in names)
				ReportBox.Items.Add(name);
			// If the name is not in the list, SelectedIndex stays -1 and the first entry is chosen
			// instead; an empty list stays without a selection.
			ReportBox.SelectedItem = setup.ReportName;
			if (ReportBox.SelectedIndex < 0 && ReportBox.Items.Count > 0)
				ReportBox.SelectedIndex = 0;

			TargetBox.Items.AddRange(Targets);
			// Index 0 (printer) is the fallback. The loop picks the entry whose mode and plugin
			// both match the setup; string.Equals treats two nulls as equal, so printer and
			// preview match a null plugin.
			TargetBox.SelectedIndex = 0;
			for (int i = 0; i < Targets.Length; i++)
			{
				if (Targets[i].Mode == setup.PrintMode && string.Equals(Targets[i].ExportPlugin, setup.ExportPlugin))
					TargetBox.SelectedIndex = i;
			}

			// The value is clamped to the box's 1..99 range, because setting Value outside it
			// throws; for example, 0 copies shows as 1 and 150 shows as 99.
			CopiesBox.Value = Math.Min(Math.Max(setup.NumOfOriginalCopies, (int)CopiesBox.Minimum), (int)CopiesBox.Maximum);
		}

		private void TakeChoice()
		{
			LL12PrintAdapter.PrintSetup setup = Adapter.Setup;
			// With nothing selected, the setup keeps its previous report name.
			if (ReportBox.SelectedItem != null)
				setup.ReportName = (string)ReportBox.SelectedItem;
			Target target = TargetBox.SelectedItem as Target;
			if (target != null)
			{
				setup.PrintMode = target.Mode;
				setup.ExportPlugin = target.ExportPlugin;
			}
			setup.NumOfOriginalCopies = (int)CopiesBox.Value;
		}

		/// <summary>
		/// Shows the dialog; Enter takes the choice (OK), Escape cancels.
		/// </summary>
		internal DialogResult ShowDialogWithShortCut(IWin32Window Owner)
		{
			KeyPreview = true;
			DialogResult result = ShowDialog(Owner);
			// The choice is written to the setup only on OK; any other result leaves it untouched
			// by this call.
			if (result == DialogResult.OK)
				TakeChoice();
			return result;
		}
	}
}
