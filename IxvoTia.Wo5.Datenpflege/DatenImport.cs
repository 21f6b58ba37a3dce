/*
 * Runs one of four imports chosen by ConfigId: "DATANORM", "Adressen", "ArtikelBestand", and
 * anything else as the article import. It builds a session on a database target, loads the file
 * through a CSV reader, and shows DatenImportDialog with choices that fit the session type. It
 * then runs the worker that matches the session. The order matters: data is loaded before any
 * mapping is read or the dialog opens, and the dialog's choices reach the session only when it
 * closes with OK, before Worker.Import runs.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.ImportFramework;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.Datenpflege.ArtikelImport;
using IxvoTia.Wo5.Datenpflege.DATANORMImport;

namespace IxvoTia.Wo5.Datenpflege
{
	/// <summary>
	/// Start of the imports of the Datenpflege menu: the session on the import target of this part
	/// (TargetAccess_Wo5Db on KIT.ArtikelImport.Allgemein), the file through 003's CSV reader, the
	/// user's choices in DatenImportDialog, then the session's worker.
	/// </summary>
	[MenuListedPluginExt("KIT", "DatenImport", "Artikel", "Datenimport", "Artikel", "Importieren Sie Artikel aus einer CSV-Datei.", PluginColors.Datenpflege, MenuCategorys.Datenpflege, "Artikel importieren...", "KIT1.0000", StandardScopes.Artikel, Right.Write)]
	[MenuListedPluginExt("KIT", "DatenImport", "DATANORM", "Datenimport", "DATANORM", "Importieren Sie Artikel aus einer DATANORM-Datei.", PluginColors.Datenpflege, MenuCategorys.Datenpflege, "DATANORM importieren...", "KIT1.0001", StandardScopes.Artikel, Right.Write)]
	[MenuListedPluginExt("KIT", "DatenImport", "Adressen", "Datenimport", "Adressen", "Importieren Sie Adressen aus einer CSV-Datei.", PluginColors.Datenpflege, MenuCategorys.Datenpflege, "Adressen importieren...", "KIT1.0003", StandardScopes.Personen, Right.Write)]
	[MenuListedPluginExt("KIT", "DatenImport", "ArtikelBestand", "Datenimport", "Artikelbestand", "Importieren Sie Artikelbestände aus einer CSV-Datei.", PluginColors.Datenpflege, MenuCategorys.Datenpflege, "Artikelbestände importieren...", "KIT1.0002", StandardScopes.Artikel, Right.Write)]
	public sealed class DatenImport : KitService
	{
		private const string TargetUri = "grid://localhost/Plugins/015_IxvoTia/KIT.ArtikelImport.Allgemein";
		private const string PersonTargetUri = "grid://localhost/Plugins/015_IxvoTia/KIT.PersonImport.Allgemein";

		public override Type PluginType
		{
			get { return typeof(IModalServicePlugin); }
		}

		public override KitServiceResult InvokeService(params object[] Params)
		{
			IDataBaseManager Manager = ObjectBag.DataBaseManager;
			// Only "Adressen" uses PersonTargetUri. Every other ConfigId, including an unknown
			// one, uses TargetUri.
			TargetAccess Access = new TargetAccess_Wo5Db(DbManager.CreateSession(Manager, ConfigId == "Adressen" ? PersonTargetUri : TargetUri, null), Manager);
			// the reader writes Schema.ini and import.csv there by fixed names: a folder of this process's own, which another
			// program's import at the same time (a second instance, another user's) does not overwrite
			string ReaderPath = Path.Combine(Path.GetTempPath(), "Wo5Import_" + System.Diagnostics.Process.GetCurrentProcess().Id);
			// CreateDirectory does nothing if the folder already exists, so every import in the
			// same process reuses it.
			Directory.CreateDirectory(ReaderPath);

			ImportSession Session;
			ImportDataSetReader Reader;
			// This stays null except for DATANORM, and the check before LoadImportMapping relies
			// on that.
			InstalledDefinitions Definitions = null;
			// The default branch covers "Artikel" and any ConfigId not listed, so an unknown name
			// still opens the article import.
			switch (ConfigId)
			{
				case "DATANORM":
					Session = new ArtikelDATANORMSession(Access, SettingsManager.GetSettings());
					Definitions = new InstalledDefinitions("DATANORM");
					// This reader takes its file layout from the installed DATANORM.schema.ini
					// rather than from a fixed delimiter.
					Reader = ImportDataSetReader_CSV.Create(ReaderPath, CSVFormat.Installed, Definitions);
					// only the A records of a DATANORM file are articles
					Session.CustomSourceFilter = "[F1] = 'A'";
					break;
				case "Adressen":
					// The first line of the file is read as the field names, and fields are
					// separated by semicolons. The DATANORM session leaves this flag unset.
					Session = new PersonImportSession(Access) { FirstRowContainsFieldlNames = true };
					Reader = new ImportDataSetReader_CSV(ReaderPath, CSVFormat.SemiColonDelimited);
					break;
				case "ArtikelBestand":
					Session = new ArtikelBestandImportSession(Access) { FirstRowContainsFieldlNames = true };
					Reader = new ImportDataSetReader_CSV(ReaderPath, CSVFormat.SemiColonDelimited);
					break;
				default:
					Session = new ArtikelImportSession(Access, SettingsManager.GetSettings()) { FirstRowContainsFieldlNames = true };
					Reader = new ImportDataSetReader_CSV(ReaderPath, CSVFormat.SemiColonDelimited);
					break;
			}
			((ImportSession_GroupSupport)Session).SelectedGroupIDs = new int[0];

			// A null ImportDataSet after loading means no data arrived. The service then ends as
			// NotExecuted without showing the dialog.
			Session.LoadImportData(Reader);
			if (Session.ImportDataSet == null)
				return KitServiceResult.NotExecuted;
			// Only DATANORM gets a mapping from its installed .mapping file. The other imports
			// start with the session's own mapping, which the user can edit or load in the dialog.
			if (Definitions != null)
				Session.LoadImportMapping(Definitions.GetImportMappingLines());

			ImportWorker Worker;
			// Worker is assigned in every branch below before ShowDialog, so it is always set when
			// Import runs after the dialog is disposed.
			using (DatenImportDialog Dialog = new DatenImportDialog(Session))
			{
				Dialog.Text = PluginInit.GuiInfo.PluginTitle + " - " + PluginInit.GuiInfo.PluginSubTitle;
				// This is the default mode. The "Abgleich" choice can override it on OK, but the
				// stock import offers no such choice and keeps AddAndSync.
				Session.SynchronizationMode = ImportSyncType.AddAndSync;
				if (Session is ArtikelImportSession)
				{
					ArtikelImportSession S = (ArtikelImportSession)Session;
					// The lambdas run only when the dialog closes with OK. Each one casts the
					// selected ValueMember value to int.
					Dialog.AddChoice("MWSt", S.MWStView, S.MWStBS_DisplayMember, S.MWStBS_ValueMember, v => S.MWSt = (int)v);
					Dialog.AddChoice("Einheit", S.EinheitView, S.EinheitBS_DisplayMember, S.EinheitBS_ValueMember, v => S.Einheit = (int)v);
					Worker = new ArtikelImportWorker(S);
				}
				else if (Session is ArtikelDATANORMSession)
				{
					ArtikelDATANORMSession S = (ArtikelDATANORMSession)Session;
					Dialog.AddChoice("MWSt", S.MWStBS, S.MWStBS_DisplayMember, S.MWStBS_ValueMember, v => S.MWSt = (int)v);
					Dialog.AddChoice("Einheit", S.EinheitBS, S.EinheitBS_DisplayMember, S.EinheitBS_ValueMember, v => S.Einheit = (int)v);
					Worker = new ArtikelDATANORMWorker(S);
				}
				else if (Session is PersonImportSession)
				{
					PersonImportSession S = (PersonImportSession)Session;
					// The price group list comes from the session's fill data set. The chosen ID
					// becomes S.Preisgruppe, which PersonImportWorker writes into each new
					// additions row.
					Dialog.AddChoice("Preisgruppe", new DataView(S.FillDataSet.Tables["TArtikelPreisGruppe_FixedChoice"]), "Bezeichnung", "ArtikelPreisGruppe_FixedChoiceID", v => S.Preisgruppe = (int)v);
					Worker = new PersonImportWorker(S);
				}
				else
				{
					// The switch creates only four session types, so the only one left at this
					// point is ArtikelBestandImportSession.
					ArtikelBestandImportSession S = (ArtikelBestandImportSession)Session;
					// No display or value member is given, so the dialog passes the selected enum
					// value itself, and the lambda casts it back.
					Dialog.AddChoice("Bestand", Enum.GetValues(typeof(BestandValueMode)), null, null, v => S.ValueMode = (BestandValueMode)v);
					Dialog.AddChoice("leerer Lagerort", Enum.GetValues(typeof(BestandNullMode)), null, null, v => S.EmptyMode = (BestandNullMode)v);
					Worker = new ArtikelBestandImportWorker(S);
				}
				// Every import except the stock import lets the user pick one of three sync modes.
				if (!(Session is ArtikelBestandImportSession))
					Dialog.AddChoice("Abgleich", new[] { ImportSyncType.AddAndSync, ImportSyncType.AddUnmatchedData, ImportSyncType.SynchronizeMatchedData }, null, null, v => Session.SynchronizationMode = (ImportSyncType)v);

				// Any close other than OK returns Cancel, so the worker never runs.
				if (Dialog.ShowDialog() != DialogResult.OK)
					return KitServiceResult.Cancel;
			}
			return Worker.Import(new OperationThread.OperationFeedback(null)) ? KitServiceResult.Success : KitServiceResult.Error;
		}

		/// <summary>
		/// The definitions installed beside this part: &lt;Name&gt;.schema.ini (the text driver's schema of the file)
		/// and &lt;Name&gt;.mapping (the mapping of its fields).
		/// </summary>
		private sealed class InstalledDefinitions : IImportDefinitions
		{
			private readonly string Name;
			/// <summary>
			/// Both definition files are looked up in the folder of this assembly's local path.
			/// </summary>
			private readonly string Folder = Path.GetDirectoryName(new Uri(typeof(DatenImport).Assembly.CodeBase).LocalPath);

			public InstalledDefinitions(string Name)
			{
				this.Name = Name;
			}

			public string GetSchemaIni()
			{
				// File.ReadAllText throws if the file is missing, and nothing here catches that.
				return File.ReadAllText(Path.Combine(Folder, Name + ".schema.ini"));
			}

			public string[] GetImportMappingLines()
			{
				return File.ReadAllLines(Path.Combine(Folder, Name + ".mapping"));
			}

			public string GetName()
			{
				return Name;
			}
		}
	}
}
