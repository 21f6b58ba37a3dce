using System.Data;

using IxvoTia.GUITools.ImportFramework;
using IxvoTia.OfficeKit.ImportFramework;

namespace IxvoTia.Wo5.Datenpflege.ArtikelImport
{
	/// <summary>
	/// Address import: gives each new person the type chosen in its import row, the session's price
	/// group in its additions row, and links the detail rows to the new person row.
	/// </summary>
	sealed class PersonImportWorker : ImportWorkerForms
	{
		public PersonImportWorker(PersonImportSession Session) : base(Session) { }

		internal new PersonImportSession Session
		{
			get
			{
				return (PersonImportSession)base.Session;
			}
		}

		sealed class PersonGroupHandler : StdALLEGroupHandler
		{
			public PersonGroupHandler(DataSet FillDataSet, int[] SelectedGroupIDs)
				: base(FillDataSet, SelectedGroupIDs, "TPersonGruppenZuordnung",
				"PersonID", "PersonGruppe_FixedChoiceID", "TPersonGruppe_FixedChoice", "Bezeichnung") { }
		}

		protected override GroupHandler GetGroupHandler()
		{
			return new PersonGroupHandler(Session.FillDataSet, Session.SelectedGroupIDs);
		}

		/// <summary>
		/// NewTargetRows matches TargetTables by index; the person table comes first (PersonImportMapping).
		/// </summary>
		protected override bool SetValidateStandardValues(RowCopyJob RCJ)
		{
			DataRow parent = RCJ.NewTargetRows[0];

			for (int tablecount = 0; tablecount < RCJ.TargetTables.Length; tablecount++)
			{
				DataTable t = RCJ.TargetTables[tablecount];
				DataRow row = RCJ.NewTargetRows[tablecount];

				switch (t.TableName)
				{
					case "TPerson":
						row["_i_TouchDate"] = RCJ.TouchDate;
						row["_i_BenutzerID"] = RCJ.BenutzerID;
						row["_PersonTyp_FixedChoiceID"] = RCJ.ImportedRow[Session.TypeColumn];
						row["_i_Geloescht"] = false;
						t.Rows.Add(row);
						break;
					case "TPersonFremdZusaetze":
						// every address gets its additions row, which carries the chosen price group
						if (row == null)
							row = RCJ.NewTargetRows[tablecount] = t.NewRow();
						t.Rows.Add(row);
						row.SetParentRow(parent);
						row["_PersonPreisGruppe_FixedChoiceID"] = Session.Preisgruppe;
						break;
					default:
						if (row != null)
						{
							t.Rows.Add(row);
							row.SetParentRow(parent);
						}
						break;
				}
			}
			return base.SetValidateStandardValues(RCJ);
		}
	}
}
