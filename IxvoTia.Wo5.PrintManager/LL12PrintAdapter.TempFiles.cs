/*
 * Moves report projects between the report store and a per-session temp folder so the List & Label
 * designer and print engine can work on them, then saves what they wrote back to the store.
 * CreateTempFiles writes the project, preview and printer files next to LL.AutoDesignerFile, or
 * opens the designer when no report exists. StoreTempFiles reads them back into a ReportContainer
 * and copies printer settings into per-owner folders. RefreshPreviewFile runs create, sketch,
 * store and remove in that order, with removal always last. Native printer and parameter queries
 * use a two-call pattern: one call to learn buffer sizes, one to fill the buffers.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using combit.ListLabel12;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Printing;
using ErrorHandler = IxvoTia.OfficeKit.ErrorHandling.ErrorHandler;
using IxvoTia.Wo5.Constants;

namespace IxvoTia.Wo5.PrintManager
{
	internal sealed partial class LL12PrintAdapter: KITDisposableMarshalByRefObject, IPrintAdapter
	{
		/// <summary>
		/// Exposes the GetReportExtHandlers delegate; OnGetReportExt asks it for a report before
		/// the store is used.
		/// </summary>
		internal event GetReportExtHandler GetReportExt
		{
			add { GetReportExtHandlers += value; }
			remove { GetReportExtHandlers -= value; }
		}

		/// <summary>
		/// Returns false only when the designer file is missing; any other path returns true. IsNew
		/// adds a new report, UpdateDesign rewrites all three files of the current report, and
		/// otherwise only a changed preview is saved.
		/// </summary>
		private bool StoreTempFiles(bool IsNew, bool UpdateDesign, bool RaiseFileEvents)
		{
			string BaseTempFile = LL.AutoDesignerFile;
			if(File.Exists(BaseTempFile))
			{
				// Sibling names replace the last extension character, for example
				// "PrintSession.lst" gives "PrintSession.lsv" (preview) and "PrintSession.lsp"
				// (printer).
				string BaseTempFileWithoutExt = BaseTempFile.Substring(0, BaseTempFile.Length - 1);
				string PreviewFile = BaseTempFileWithoutExt + "v";
				string PrinterFile = BaseTempFileWithoutExt + "p";

				// A handler that returns true has stored the files itself, so the built-in storage
				// is skipped.
				if(RaiseFileEvents && OnStoreTempFilesExt(IsNew, UpdateDesign, BaseTempFile, PreviewFile, PrinterFile))
					return true;
				
				// For "PrintSession.lsp" this is ".lsp", and it becomes the suffix of the
				// printer-setting storage names.
				string Ext = Path.GetExtension(PrinterFile);

				if(IsNew)
				{
					ReportContainer Report = new ReportContainer();
					string RepName = GetNewReportName();
					// An empty name from GetNewReportName means nothing is added and no printer
					// settings are stored.
					if(!string.IsNullOrEmpty(RepName))
					{
						Report.DisplayName = RepName;
						Report.ReportFile = File.ReadAllBytes(BaseTempFile);
						if(File.Exists(PreviewFile))
							Report.PreviewFile = File.ReadAllBytes(PreviewFile);
						// only for LL
						if(File.Exists(PrinterFile))
							Report.PrinterFile = File.ReadAllBytes(PrinterFile);

						AddReport(Report);
						// Settings are filed under the new display name, because Setup.ReportName
						// still refers to the previous report.
						StorePrinterTempFilesImp(PrinterFile, OfficeKitHelpers.ReplaceInvalidPathCharacters(Report.DisplayName + Ext, false));
					}
				}
				else
				{
					string StorageName = OfficeKitHelpers.ReplaceInvalidPathCharacters(Setup.ReportName + Ext, false);
					if(UpdateDesign)
					{
						// Only the first pack returned by GetReports is searched and written back.
						ReportContainerPack ReportPack = GetReports()[0];
						ReportContainer Report = GetReport(ReportPack, Setup.ReportName);
						if(Report != null)
						{
							Report.ReportFile = File.ReadAllBytes(BaseTempFile);
							if(File.Exists(PreviewFile))
								Report.PreviewFile = File.ReadAllBytes(PreviewFile);
							// only for LL
							if(File.Exists(PrinterFile))
								Report.PrinterFile = File.ReadAllBytes(PrinterFile);
							StoreReports(ReportPack);
							// Clearing the default "A"/"F" files lets the next
							// StorePrinterTempFilesImp write fresh defaults, since
							// SavePrinterSetting never overwrites an existing default.
							DeleteDefaultPrinterStorage(PrinterFile, StorageName);
						}
					}
					else
					{
						FileInfo fi = new FileInfo(PreviewFile);
						// The preview is saved only when its write time differs from its creation
						// time, meaning it was written again after being created.
						if(fi.Exists && fi.LastWriteTime != fi.CreationTime)
						{
							ReportContainerPack ReportPack = GetReports()[0];
							ReportContainer Report = GetReport(ReportPack, Setup.ReportName);
							if(Report != null)
							{
								Report.PreviewFile = File.ReadAllBytes(PreviewFile);
								StoreReports(ReportPack);
							}
						}
					}
					// Without a report name the storage file name would be just the extension, so
					// nothing is stored.
					if(!string.IsNullOrEmpty(Setup.ReportName))
						StorePrinterTempFilesImp(PrinterFile, StorageName);
				}

				return true;
			}
			else
				return false;
		}

		private void StorePrinterTempFiles(bool RaiseFileEvents)
		{
			StoreTempFiles(false, false, RaiseFileEvents);
		}

		/// <summary>
		/// The printer file sits in the session folder, so the storage base is two directory levels
		/// above it.
		/// </summary>
		private void StorePrinterTempFilesImp(string PrinterFile, string StorageName)
		{
			if(File.Exists(PrinterFile))
			{
				string StorageBaseDirectory = GetStorageBaseDirectory(PrinterFile);

				string FirstFolder = Path.Combine(StorageBaseDirectory, GetPrinterFileFolderFirst());
				string AllFolder = Path.Combine(StorageBaseDirectory, GetPrinterFileFolderAll());
				string LastFolder = Path.Combine(StorageBaseDirectory, GetLastUsedPrinterFileFolder());
				string DefaultFolder = Path.Combine(StorageBaseDirectory, GetDefaultPrinterFileFolder());

				PrinterSettings[] settings = GetPrinterSettingsFromPrinterFile(PrinterFile);
				// Slot 0 goes to files with suffix "A" and slot 1 to files with suffix "F", each
				// only when its target format is set. Each is written to the target folder, to the
				// last-used folder and, if none exists yet, to the default folder.
				if(settings[0] != null && _Setup.TargetFormat != null)
				{
					string StorageNameAllTemp = StorageName + "A";
					SavePrinterSetting(settings[0], Path.Combine(AllFolder, StorageNameAllTemp), true);
					SavePrinterSetting(settings[0], Path.Combine(LastFolder, StorageNameAllTemp), true);
					SavePrinterSetting(settings[0], Path.Combine(DefaultFolder, StorageNameAllTemp), false);
				}
				if(settings[1] != null && _Setup.TargetFormatFirst != null)
				{
					string StorageNameFirstTemp = StorageName + "F";
					SavePrinterSetting(settings[1], Path.Combine(FirstFolder, StorageNameFirstTemp), true);
					SavePrinterSetting(settings[1], Path.Combine(LastFolder, StorageNameFirstTemp), true);
					SavePrinterSetting(settings[1], Path.Combine(DefaultFolder, StorageNameFirstTemp), false);
				}
			}
		}

		/// <summary>
		/// Returns null when the file is missing, otherwise a two-slot array whose slots stay null
		/// when a lookup fails. The "All" printer is tried first with "SameAsDesigned" as fallback,
		/// then "First" is read separately.
		/// </summary>
		private PrinterSettings[] GetPrinterSettingsFromPrinterFile(string PrinterFile)
		{
			if(File.Exists(PrinterFile))
			{
				PrinterSettings[] settings = new PrinterSettings[2];
				PrinterSettings printerSettings;
				printerSettings = new PrinterSettings();
				if(LlGetPrinterFromPrinterFile(Setup.ProjectType, PrinterFile, LlPrinterIndex.All, printerSettings))
				{
					settings[PrintSetupDialog.PrinterIndexMap(LlPrinterIndex.All)] = printerSettings;
				}
				else
				{
					// A new PrinterSettings object is used for each attempt so a failed lookup
					// leaves no partial name or devmode behind.
					printerSettings = new PrinterSettings();
					if(LlGetPrinterFromPrinterFile(Setup.ProjectType, PrinterFile, LlPrinterIndex.SameAsDesigned, printerSettings))
						settings[PrintSetupDialog.PrinterIndexMap(LlPrinterIndex.SameAsDesigned)] = printerSettings;
				}
				printerSettings = new PrinterSettings();
				if(LlGetPrinterFromPrinterFile(Setup.ProjectType, PrinterFile, LlPrinterIndex.First, printerSettings))
					settings[PrintSetupDialog.PrinterIndexMap(LlPrinterIndex.First)] = printerSettings;
				return settings;
			}
			else
				return null;
		}

		/// <summary>
		/// Invalid or null settings are ignored. With overwrite false an existing file is kept,
		/// which gives first-writer-wins for the default folder.
		/// </summary>
		private void SavePrinterSetting(PrinterSettings PSettings, string Path, bool overwrite)
		{
			if(PSettings != null && PSettings.IsValid)
			{
				if(File.Exists(Path))
				{
					if(overwrite)
						File.Delete(Path);
					else
						return;
				}

				using(new OfficeKitHelpers.AllUsersFullFile(Path, true))
				{
					PrinterSettingContainer PSC = new PrinterSettingContainer(PSettings);
					PSC.SerializeToDisk(Path);
				}
			}
		}

		/// <summary>
		/// Deletes the default-folder "F" and "A" files for this storage name, if they exist.
		/// </summary>
		internal void DeleteDefaultPrinterStorage(string PrinterFile, string StorageName)
		{
			string StorageBaseDirectory = GetStorageBaseDirectory(PrinterFile);
			string DefaultFolder = Path.Combine(StorageBaseDirectory, GetDefaultPrinterFileFolder());
			string DefaultSettingPath = Path.Combine(DefaultFolder, StorageName);
			string DefaultTempPathAll = DefaultSettingPath + "A";
			string DefaultTempPathFirst = DefaultSettingPath + "F";
			if(File.Exists(DefaultTempPathFirst))
				File.Delete(DefaultTempPathFirst);
			if(File.Exists(DefaultTempPathAll))
				File.Delete(DefaultTempPathAll);
		}

		/// <summary>
		/// Example: "...\Temp(42)\PrintSession.lsp" gives the folder that contains "Temp(42)".
		/// </summary>
		private string GetStorageBaseDirectory(string PrinterFile)
		{
			return Path.GetDirectoryName(Path.GetDirectoryName(PrinterFile));
		}

		private bool OnGetReportExt(out ReportContainer Report)
		{
			// Report is null whenever the method returns false because no handler is attached.
			Report = null;
			if(GetReportExtHandlers == null)
				return false;
			return GetReportExtHandlers(this, out Report);
		}

		/// <summary>
		/// Returns false when CreateTempFiles opened the designer instead of writing an existing
		/// report. The finally block removes the temp files even if sketch creation or storing
		/// throws.
		/// </summary>
		internal bool RefreshPreviewFile(bool RaiseFileEvents)
		{
			bool Return = false;
			if(CreateTempFiles(RaiseFileEvents))
			{
				try
				{
					// Variables are defined before LlCreateSketch so the sketch can be generated
					// for the project type.
					LL_DefineVariables(null, null);
					LL.Core.LlCreateSketch(this.Setup.ProjectType, LL.AutoDesignerFile);

					// UpdateDesign true stores the project, preview and printer files back into
					// the report.
					Return = StoreTempFiles(false, true, RaiseFileEvents);
				}
				finally
				{
					RemoveTempFiles(RaiseFileEvents);
				}
			}
			return Return;
		}

		/// <summary>
		/// Sets LL.AutoDesignerFile
		/// </summary>
		/// <returns>
		/// True: report written to the temporary files
		/// False: report was designed
		/// </returns>
		private bool CreateTempFiles(bool RaiseFileEvents)
		{
			// Remove current temporary files
			if(!string.IsNullOrEmpty(LL.AutoDesignerFile))
				RemoveTempFiles(RaiseFileEvents);
			
			// The name includes the engine handle, so each handle gets its own "Temp(handle)"
			// session folder.
			string BaseTempFile = GetBaseTempFileName();
			if(!BaseTempFile.Equals(LL.AutoDesignerFile))
			{
				LL.AutoDesignerFile = BaseTempFile;
				// Clears any stale files left at the new location before they are written again.
				RemoveTempFiles(RaiseFileEvents);
			}
			
			string BaseTempFileWitoutExt = BaseTempFile.Substring(0, BaseTempFile.Length - 1);
			string PreviewFile = BaseTempFileWitoutExt + "v";
			string PrinterFile = BaseTempFileWitoutExt + "p";

			string TempOutputPath = GetTempSessionPath();

			ReportContainer Report;
			// A handler's report is used only when RaiseFileEvents is set and the handler returns
			// true. Otherwise the store is used, and the page report must also be copied into the
			// session folder.
			if (!RaiseFileEvents || !OnGetReportExt(out Report))
			{
				Report = GetReport(Setup.ReportName);

				string PageTempFile = Path.Combine(TempOutputPath, "Page" + Path.GetExtension(BaseTempFile));
				using(OfficeKitHelpers.AllUsersRWFile TempBaseFile = new OfficeKitHelpers.AllUsersRWFile(PageTempFile, true))
				{
					Page = GetPageReport(Setup.ProjectType);
					// A missing or empty page report throws before any project file is written.
					if(Page != null && Page.ReportFile != null && Page.ReportFile.Length > 0)
						File.WriteAllBytes(TempBaseFile.File, Page.ReportFile);
					else
					{
						throw new Exception("Zuerst Briefpapier erstellen, dann drucken!");
					}
				}
			}
			
			if(Report != null)
			{
				using(OfficeKitHelpers.AllUsersRWFile TempBaseFile = new OfficeKitHelpers.AllUsersRWFile(BaseTempFile, true))
					File.WriteAllBytes(BaseTempFile, Report.ReportFile);
				// The preview file is created even when the report has no preview bytes, but it is
				// left empty.
				using(OfficeKitHelpers.AllUsersRWFile TempPreviewFile = new OfficeKitHelpers.AllUsersRWFile(PreviewFile, true))
					if(Report.PreviewFile != null && Report.PreviewFile.Length > 0)
						File.WriteAllBytes(PreviewFile, Report.PreviewFile);
				// only for LL
				if (Setup.PrintMode != LlPrintMode.LlPrintWithPrinterDialog)
				{
					using(OfficeKitHelpers.AllUsersRWFile TempPrinterFile = new OfficeKitHelpers.AllUsersRWFile(PrinterFile, true))
					{
						if(Report.PrinterFile != null && Report.PrinterFile.Length > 0)
							File.WriteAllBytes(PrinterFile, Report.PrinterFile);
					}

					// Printer assignments are written only outside printer-dialog mode. With both
					// settings set, First and All are set separately; with only the main one,
					// SameAsDesigned is used.
					PrinterSettings TargetPS = Setup.PrinterSettings as PrinterSettings;
					PrinterSettings TargetPSs = Setup.PrinterSettingsFirst as PrinterSettings;
					if(TargetPS != null)
					{
						if(TargetPSs != null)
						{
							LL.Core.LlSetPrinterInPrinterFile(Setup.ProjectType, BaseTempFile, LlPrinterIndex.First, TargetPSs);
							LL.Core.LlSetPrinterInPrinterFile(Setup.ProjectType, BaseTempFile, LlPrinterIndex.All, TargetPS);
						}
						else
							LL.Core.LlSetPrinterInPrinterFile(Setup.ProjectType, BaseTempFile, LlPrinterIndex.SameAsDesigned, TargetPS);
					}
				}

				LL.Core.LlPreviewSetTempPath(EnsureTempOutputPath());
				return true;
			}
			else
			{
				// In design mode the designer opens without asking. In any other mode, an answer
				// other than Yes aborts through AbortException.
				switch(Setup.PrintMode)
				{
					default:
						DialogResult Result = MessageBox.Show(DialogOwner, "Angeforderter Bericht existiert nicht. Soll er erstellt werden?", "Druckbericht Fehler", MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
						if(Result != DialogResult.Yes)
							throw new ErrorHandler.AbortException();
						break;
					case LlPrintMode.LlPrintDesign:
						break;
				}
				using(OfficeKitHelpers.AllUsersRWFile TempBaseFile = new OfficeKitHelpers.AllUsersRWFile(BaseTempFile, true))
				using(OfficeKitHelpers.AllUsersRWFile TempPreviewFile = new OfficeKitHelpers.AllUsersRWFile(PreviewFile, true))
				using(OfficeKitHelpers.AllUsersRWFile TempPrinterFile = new OfficeKitHelpers.AllUsersRWFile(PrinterFile, true))
				{
					DesignerProhibits();
					// Resets the flag so variables are defined again for the next print, because
					// DesignerProhibits ran before Design.
					Done_LL_DefineVariables = false; // Do not DesignerProhibits() before Design
					LL.Core.LlPreviewSetTempPath(EnsureTempOutputPath());
					LL.Design();
				}
				StoreTempFiles(true, RaiseFileEvents);
				RemoveTempFiles(RaiseFileEvents);
				return false;
			}
		}

		public string LlPrintGetProjectParameter(string parameter, bool evaluated)
		{
			Int32 handle = LL.Core.Handle;
			UInt32 flags = 0;
			// The first call passes a null buffer to get the required length, terminator included.
			// The second call fills the buffer, and the terminator is dropped from the result. Any
			// nonzero result returns null.
			Int32 ret = LlCore.LlPrintGetProjectParameterW(handle, parameter, evaluated ? 1 : 0, null, 0, ref flags);
			char[] buffer = new char[ret];
			if((ret = LlCore.LlPrintGetProjectParameterW(handle, parameter, evaluated ? 1 : 0, buffer, ret, ref flags)) == 0)
			{
				return new StringBuilder().Append(buffer, 0, Math.Max(0, buffer.Length - 1)).ToString();
			}
			return null;
		}

		private bool LlGetPrinterFromPrinterFile(LlProject projectType, string projectFile, LlPrinterIndex printerIndex, PrinterSettings printerSettings)
		{
			UInt32 sizePrn = 0;
			UInt32 sizeDm = 0;
			// The size query fills sizePrn (characters) and sizeDm (bytes) for the name and
			// devmode buffers.
			LlCore.LlGetPrinterFromPrinterFileW(LL.Core.Handle, (int)projectType, projectFile, (int)printerIndex, null, ref sizePrn, IntPtr.Zero, ref sizeDm);
			char[] buffer = new char[sizePrn];
			IntPtr ptr = Marshal.AllocHGlobal((int)sizeDm);
			try
			{
				int ret = LlCore.LlGetPrinterFromPrinterFileW(LL.Core.Handle, (int)projectType, projectFile, (int)printerIndex, buffer, ref sizePrn, ptr, ref sizeDm);
				if(ret == 0)
				{
					printerSettings.PrinterName = new StringBuilder().Append(buffer, 0, buffer.Length - 1).ToString();
					// The devmode is applied to the printer and its default page settings only
					// when the returned name is a valid printer. The unmanaged buffer is freed in
					// every case.
					if(printerSettings.IsValid)
					{
						printerSettings.SetHdevmode(ptr);
						printerSettings.DefaultPageSettings.SetHdevmode(ptr);
						return true;
					}
				}
			}
			finally
			{
				Marshal.FreeHGlobal(ptr);
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the storage path that StorePrinterTempFilesImp writes to and returns [settings
		/// "A", settings "F"], either of which can be null.
		/// </summary>
		internal object GetPrinterSettings(string Printer, string KitType, global::combit.ListLabel12.LlPrintMode llPrintMode, string ExportPlugin)
		{
			string PrinterFileFolder = this.GetPrinterFileFolder(llPrintMode, Printer, ExportPlugin);
			string TempFilePath = System.IO.Path.Combine(System.IO.Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase), OfficeKitHelpers.GetAssemblyStorageFolder(this.GetType().Assembly)), PrinterFileFolder);

			string ext = this.GetFileExtension(this.LL.AutoProjectType);
			// Example: ReportName "Invoice" with extension "lst" gives "Invoice.lsp", matching the
			// printer file suffix.
			string PrinterFile = new StringBuilder().Append(Setup.ReportName).Append('.').Append(ext, 0, ext.Length - 1).Append('p').ToString();
			PrinterFile = OfficeKitHelpers.ReplaceInvalidPathCharacters(PrinterFile, false);
			string TempPath = System.IO.Path.Combine(TempFilePath, PrinterFile);

			return new PrinterSettings[] { 
				this.ReadPrinterSetting(TempPath + "A"),
				this.ReadPrinterSetting(TempPath + "F")
			};
		}

		/// <summary>
		/// Returns null when the file is missing or does not deserialize to a
		/// PrinterSettingContainer.
		/// </summary>
		private PrinterSettings ReadPrinterSetting(string Path)
		{
			PrinterSettingContainer psc = null;
			if (File.Exists(Path))
			{
				psc = Memento.Deserializer.FromDisk(Path, false) as PrinterSettingContainer;
			}
			return psc == null ? null : psc.PS;
		}

		private string GetLastUsedPrinterFileFolder()
		{
			return GetPrinterFileFolder(Setup.PrintMode, LASTPRINTER, Setup.ExportPlugin);
		}

		private string GetDefaultPrinterFileFolder()
		{
			return GetPrinterFileFolder(Setup.PrintMode, DEFAULTPRINTER, Setup.ExportPlugin);
		}

		private string GetPrinterFileFolderAll()
		{
			return GetPrinterFileFolder(Setup.PrintMode, Setup.TargetFormat, Setup.ExportPlugin);
		}

		private string GetPrinterFileFolderFirst()
		{
			return GetPrinterFileFolder(Setup.PrintMode, Setup.TargetFormatFirst, Setup.ExportPlugin);
		}

		/// <summary>
		/// The format is "owner/printer(mode_plugin)". A negative mode uses the LlPrintExportPlugin
		/// name. "$" is used for an empty printer, and for the plugin when Setup.ExportPlugin is
		/// empty.
		/// </summary>
		private string GetPrinterFileFolder(LlPrintMode Mode, string Printer, string Plugin)
		{
			return OfficeKitHelpers.ReplaceInvalidPathCharacters(string.Format(
				"{3}/{1}({0}_{2})",
				Mode < 0 ? LlPrintMode.LlPrintExportPlugin.ToString() : Mode.ToString(),
				string.IsNullOrEmpty(Printer) ? "$" : Printer,
				string.IsNullOrEmpty(Setup.ExportPlugin) ? "$" : Plugin,
				PrintJobInfos.PrintJobOwner
			), false);
		}

		private string GetBaseTempFileName()
		{
			// Example: for a list project this ends in "Temp(handle)\PrintSession.lst" under the
			// assembly's application-data folder.
			string fileext = GetFileExtension(LL.AutoProjectType);
			return Path.Combine(Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase), OfficeKitHelpers.GetAssemblyStorageFolder(this.GetType().Assembly)), string.Format(@"{0}({1})\{2}.{3}", "Temp", LL.Core.Handle, "PrintSession", fileext));
		}

		private string GetTempOutputPath()
		{
			return Path.Combine(GetTempSessionPath(), "OUTPUT"); 
		}

		private string GetTempSessionPath()
		{
			// While a designer file is set, its folder is the session folder; otherwise the folder
			// is derived from a newly built base name.
			if(!string.IsNullOrEmpty(LL.AutoDesignerFile))
				return Path.GetDirectoryName(LL.AutoDesignerFile);
			return Path.GetDirectoryName(GetBaseTempFileName());
		}

		private string GetFileExtension(LlProject llProject)
		{
			// Card, label and list map to "crd", "lbl" and "lst", and any other type maps to
			// "LLProj".
			switch (LL.AutoProjectType)
			{
				case LlProject.Card:
					return "crd";
				case LlProject.Label:
					return "lbl";
				case LlProject.List:
					return "lst";
				default:
					return "LLProj";
			}
		}

		private string EnsureTempOutputPath()
		{
			string TempPath = GetTempOutputPath();
			// Full-control access is added only when EnsureDirectoryExists returns true; the path
			// is returned either way.
			if (OfficeKitHelpers.EnsureDirectoryExists(TempPath))
				OfficeKitHelpers.AddDirectorySecurity(TempPath, System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
			return TempPath;
		}
	}
}
