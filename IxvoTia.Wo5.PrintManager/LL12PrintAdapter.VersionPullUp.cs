/*
 * Reads stored letterhead report containers and migrates them to the version held by the current
 * template instance. DeserializeOwnedData restores fields in one of two layouts, chosen by a flag
 * bit, and marks the older layout as version 0:0:0. Copy and Equals both work by serializing to
 * bytes, so they cover exactly what SerializeOwnedData writes. VersionPullUp snapshots the page
 * and calls VersionPullUpImp; on success it writes the snapshot to a backup file, and on failure
 * it puts the snapshot back. VersionPullUpImp merges the template's report variables into the
 * page, applies their values to the page's properties, and stamps the page with the template's
 * version. Defining TRACE keeps the Trace.WriteLine warnings compiled in, whatever the build
 * settings.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Security;
using IxvoTia.OfficeKit.RemoteLoader;
using SimmoTech.Utils.Serialization;

namespace IxvoTia.Wo5.PrintManager
{
	/// <summary>
	/// Implementationsklasse von IPrintAdapter
	/// </summary>
	internal sealed partial class LL12PrintAdapter : KITDisposableMarshalByRefObject, IPrintAdapter
	{
		#region ReportContainer
		internal sealed partial class ReportContainer : NeitherNestedNorInternalDataMemento, IOwnedDataSerializableAndRecreatable
		{
			#region OwnedDataSerializable Members
			/// <summary>
			/// The reader is sequential, so the fields must be read in the same order and under the
			/// same flag bits as SerializeOwnedData writes them. A field whose bit is clear is not
			/// read, and its property keeps whatever value it already had.
			/// </summary>
			public void DeserializeOwnedData(SerializationReader reader, object context)
			{
				// One bit vector tells which optional fields follow and which layout is in use.
				System.Collections.Specialized.BitVector32 BV = reader.ReadOptimizedBitVector32();
				DeletingAllowed = BV[IsDeletable];
				EditingAllowed = BV[IsEditable];
				// Each byte array is stored as a length prefix followed by that many raw bytes.
				if(BV[HasReportFile]) { int l = reader.ReadOptimizedInt32(); ReportFile = reader.ReadBytesDirect(l); }
				if(BV[HasPreviewFile]) { int l = reader.ReadOptimizedInt32(); PreviewFile = reader.ReadBytesDirect(l); }
				if(BV[HasPrinterFile]) { int l = reader.ReadOptimizedInt32(); PrinterFile = reader.ReadBytesDirect(l); }
				if(BV[HasDisplayName]) DisplayName = reader.ReadOptimizedString();
				// The version bit picks the layout. The newer layout holds the version and the GUI
				// variable dictionary instead of the individual margin, address and logo fields.
				if(BV[HasVersion])
				{//"neueres" Format mit Version
					{
						MajorVersion = reader.ReadOptimizedInt32();
						MinorVersion = reader.ReadOptimizedInt32();
						BuildVersion = reader.ReadOptimizedInt32();
					}
					{
						// The dictionary is read only when its own bit is set as well, so a
						// versioned container can carry no variables.
						if(BV[HasVariableDictionary]) Page_GUIVariables = reader.ReadDictionary<String, Object>();
					}
				}
				else
				{//"alteres" Format ohne Version
					// In the older layout the layout values live as separate fields. Any that are
					// absent stay at their current values, usually 0 for a fresh instance, and the
					// zero checks in VersionPullUpImp then fill them from the template.
					if(BV[HasBorderTop]) BorderTop = reader.ReadOptimizedInt32();
					if(BV[HasBorderBottom]) BorderBottom = reader.ReadOptimizedInt32();
					if(BV[HasBorderLeft]) BorderLeft = reader.ReadOptimizedInt32();
					if(BV[HasBorderRight]) BorderRight = reader.ReadOptimizedInt32();
					if(BV[HasObererRandAbSeite2]) ObererRandAbSeite2 = reader.ReadOptimizedInt32();
					if(BV[HasLinieStaerkeDuenn]) LinieStaerkeDuenn = reader.ReadSingle();
					if(BV[HasLinieStaerkeDick]) LinieStaerkeDick = reader.ReadSingle();
					if(BV[HasFaltUndLochermarkierungen]) FaltUndLochermarkierungen = reader.ReadBoolean();
					if(BV[HasEmpOben]) EmpOben = reader.ReadOptimizedInt32();
					if(BV[HasEmpLinks]) EmpLinks = reader.ReadOptimizedInt32();
					if(BV[HasEmpBreite]) EmpBreite = reader.ReadOptimizedInt32();
					if(BV[HasEmpHoehe]) EmpHoehe = reader.ReadOptimizedInt32();
					if(BV[HasAbsOben]) AbsOben = reader.ReadOptimizedInt32();
					if(BV[HasAbsRechts]) AbsRechts = reader.ReadOptimizedInt32();
					if(BV[HasAbsBreite]) AbsBreite = reader.ReadOptimizedInt32();
					if(BV[HasAbsHoehe]) AbsHoehe = reader.ReadOptimizedInt32();
					if(BV[HasLogoOben]) LogoOben = reader.ReadOptimizedInt32();
					if(BV[HasLogoRechts]) LogoRechts = reader.ReadOptimizedInt32();
					if(BV[HasLogoBreite]) LogoBreite = reader.ReadOptimizedInt32();
					if(BV[HasLogoHoehe]) LogoHoehe = reader.ReadOptimizedInt32();
					if(BV[HasLogoAutomaticSize]) LogoAutomaticSize = reader.ReadBoolean();
					// Forcing version 0:0:0 is what makes VersionPullUpImp choose its "0:0:0"
					// migration case for containers in the older layout.
					MajorVersion = MinorVersion = BuildVersion = 0;
				}
			}
			#endregion

			#region Helpers
			/// <summary>
			/// Makes a deep copy by writing this instance to bytes and reading them back into a new
			/// container. Any state not handled by SerializeOwnedData is not carried over.
			/// </summary>
			internal ReportContainer Copy()
			{
				ReportContainer res = new ReportContainer();

				using(SerializationWriter writer = new SerializationWriter())
				{
					// A null context is passed both here and to DeserializeOwnedData below.
					SerializeOwnedData(writer, null);
					using(SerializationReader sr = new SerializationReader(writer.ToArray()))
					{
						res.DeserializeOwnedData(sr, null);
						// Returning from inside the using blocks still disposes both the writer
						// and the reader.
						return res;
					}
				}
			}

			/// <summary>
			/// Two containers are equal when their exact runtime types match and their serialized
			/// bytes are identical. A subclass instance is therefore never equal to a base
			/// instance.
			/// </summary>
			public override bool Equals(object obj)
			{
				if(obj == null) return false;
				else if(obj.GetType() != this.GetType()) return false;

				// Both objects are serialized the same way, so equal field values give equal byte
				// arrays.
				using(SerializationWriter own = new SerializationWriter(), other = new SerializationWriter())
				{
					this.SerializeOwnedData(own, null);
					((IOwnedDataSerializable)obj).SerializeOwnedData(other, null);

					return CryptingHelpers.ByteArraysEqual(own.ToArray(), other.ToArray());
				}
			}

			/// <summary>
			/// Vergleicht den Versionsstand mit dem neuesten Versionsstand
			/// </summary>
			/// <returns>Wert kleiner 0 bedeutet, der Briefpapierzustand ist neuer
			/// als die Briefpapiersystemversion</returns>
			internal int CompareToLatestVersion()
			{
				// Compares this instance's version field by field against major 1, minor 0 and
				// build cBuildVersion. For example, MajorVersion 0 gives 1 - 0 = 1, so the result
				// is 1 (older); MajorVersion 2 gives -1 (newer).
				int Res = 1 - MajorVersion;
				
				if(Res != 0) return Math.Sign(Res);

				// This step is reached only when major is 1. A minor of 0 falls through to the
				// build check, and a minor of 3 gives -3, so the result is -1.
				Res = -MinorVersion;

				if(Res != 0) return Math.Sign(Res);

				// If cBuildVersion is 13 and BuildVersion is 9, the result is 4, so the method
				// returns 1. Equal values give 0.
				Res = cBuildVersion - BuildVersion;

				return Math.Sign(Res);
			}

			/// <summary>
			/// Setzt das Rückgabegfäss <paramref name="Page"/> auf den neuesten Versionsstand
			/// </summary>
			/// <param name="Page">Zu migrierendes Briefpapier; bei einem Fehler wird der ursprüngliche Stand wiederhergestellt</param>
			/// <returns>True, wenn eine Migration durchgeführt wurde</returns>
			/// <remarks>Erhoeht die Versionsnummer im passenden Umstand auch der Rückgabegsvariable</remarks>
			internal bool VersionPullUp(ref ReportContainer Page)
			{
				// The snapshot is taken before any change, because VersionPullUpImp edits Page in
				// place.
				ReportContainer Old = Page.Copy();
				bool Res = false;
				try
				{
					Res = VersionPullUpImp(Page);
				}
				catch(Exception)
				{
					// Because Page is passed by ref, the caller's variable is pointed at the
					// snapshot. The object that was partly migrated keeps its changes but is no
					// longer referenced through this variable.
					Page = Old;
					throw;
				}
				if(Res)
				{
					DateTime Jetzt = DateTime.Now;
					// Only arguments 1 and 2 are used: the short date and short time. Dots and
					// colons are replaced with underscores, so a time of 14:30 becomes 14_30. Two
					// migrations in the same minute produce the same file name.
					String FileName = String.Format("{1}_{2}.backup", "List", Jetzt.ToShortDateString().Replace(".", "_"), Jetzt.ToShortTimeString().Replace(":", "_"));
					// The backup goes to the BriefpapierBackup subfolder of the shared file
					// folder.
					String Fullname = System.IO.Path.Combine(PrincipalAccess.SharedFileFolderPath, @"BriefpapierBackup/" + FileName);
					using(OfficeKitHelpers.AllUsersRWFile OldBackup = new OfficeKitHelpers.AllUsersRWFile(Fullname, true, true))
					{
						// The backup holds the state from before the migration, so a migrated
						// letterhead can be restored from it.
						Old.SerializeToDisk(OldBackup.File);
					}
				}
				return Res;
			}
			private bool VersionPullUpImp(ReportContainer Page)
			{
				// The check uses this template instance's version, not the page's. Migration runs
				// only when the result is 0 or 1, meaning the template is not newer than the
				// latest known version.
				if(CompareToLatestVersion() > -1)
				{
					string ppVersion;
					// The page's version is formatted as "major:minor:build" so the switch below
					// can match it, for example "0:0:0" for the older layout.
					ppVersion = String.Format("{0}:{1}:{2}", Page.MajorVersion, Page.MinorVersion, Page.BuildVersion);
					switch(ppVersion)
					{
						// These versions need no field fixes and go straight on to the variable
						// merge below.
						case "1:0:9": case "1:0:12": case "1:0:13":
							{
								#region Version 1.0.0.9 bis 13
								break;
								#endregion
							}
						case "0:0:0":
							{
								#region Version "alt"
								// The automatic size flag is set from the template and then
								// changed again below. The logo offsets keep the stored values
								// for the zero check below.
								Page.LogoAutomaticSize = this.LogoAutomaticSize;
								// Zero counts as "not set", so each zeroed position or size is
								// taken from the template and every non-zero stored value is kept.
								Page.AbsBreite = Page.AbsBreite == 0? this.AbsBreite: Page.AbsBreite;
								Page.AbsHoehe = Page.AbsHoehe == 0? this.AbsHoehe: Page.AbsHoehe;
								Page.AbsOben = Page.AbsOben == 0? this.AbsOben: Page.AbsOben;
								Page.AbsRechts = Page.AbsRechts == 0? this.AbsRechts: Page.AbsRechts;
								Page.EmpBreite = Page.EmpBreite == 0? this.EmpBreite: Page.EmpBreite;
								Page.EmpHoehe = Page.EmpHoehe == 0? this.EmpHoehe: Page.EmpHoehe;
								Page.EmpLinks = Page.EmpLinks == 0? this.EmpLinks: Page.EmpLinks;
								Page.EmpOben = Page.EmpOben == 0? this.EmpOben: Page.EmpOben;
								Page.BorderLeft = Page.BorderLeft;
								Page.BorderTop = Page.BorderTop;
								Page.BorderRight = Page.BorderRight;
								Page.BorderBottom = Page.BorderBottom;
								Page.ObererRandAbSeite2 = Page.ObererRandAbSeite2 == 0? 0: Page.ObererRandAbSeite2;
								Page.FaltUndLochermarkierungen = Page.FaltUndLochermarkierungen;
								Page.LinieStaerkeDick = Page.LinieStaerkeDick;
								Page.LinieStaerkeDuenn = Page.LinieStaerkeDuenn;
								// This must run before the width and height are filled in below.
								// Automatic size is turned on only when both stored logo
								// dimensions are 0.
								Page.LogoAutomaticSize = Page.LogoBreite == 0 && Page.LogoHoehe == 0;
								// Width and height use > 0 rather than == 0, so a negative stored
								// value is also replaced with the template's value.
								Page.LogoBreite = Page.LogoBreite > 0? Page.LogoBreite: this.LogoBreite;
								Page.LogoHoehe = Page.LogoHoehe > 0? Page.LogoHoehe: this.LogoHoehe;
								Page.LogoOben = Page.LogoOben == 0? this.LogoOben: Page.LogoOben;
								Page.LogoRechts = Page.LogoRechts == 0? this.LogoRechts: Page.LogoRechts;
								#endregion
								break;
							}
					}
					// LL12Page parses the template's report variables and LL12PageNew parses the
					// page's. Each variable of the template is then matched by name against the
					// page.
					ReportContainer.CodePullupHelper LL12Page = new ReportContainer.CodePullupHelper(ReportFile);
					ReportContainer.CodePullupHelper LL12PageNew = new ReportContainer.CodePullupHelper(Page.ReportFile);
					ReportContainer.LogoSetupHelper helper = new ReportContainer.LogoSetupHelper();
					foreach(ReportContainer.CodePullupHelper.VariableInfo vi in LL12Page.VariableInfos.Values)
					{
						ReportContainer.CodePullupHelper.VariableInfo newvi;
						// A variable with the same name in the page is updated in place. Otherwise
						// the template's variable is added to the page below.
						if(LL12PageNew.VariableInfos.TryGetValue(vi.Name, out newvi))
						{//Variable im neuen Format gefunden
							// The variable number always comes from the template, even when the
							// formulas match.
							newvi.Number = vi.Number;
							
							// Formulas are compared after trimming, so differences only in
							// surrounding whitespace count as equal and leave the page's variable
							// untouched.
							if(string.Equals(newvi.Formula.Trim(), vi.Formula.Trim()))
							{// Formel im Bestand wie im neuen BP formel
								//nichts tun gleich direkt next
							}
							else
							{
								// The switch key is the template's formula. When it names one of
								// the layout variables, the page's formula is read as a literal
								// value and written to the matching Page property.
								string key = vi.Formula.Trim();
								switch(key)
								{
									case LL12PrintAdapter.VarName_LogoAutomaticSize:
										{
											bool logoAutoSize;
											if(bool.TryParse(newvi.Formula.Trim(), out logoAutoSize))
											{
												// The first value seen creates the list and sets the
												// override. The next branch only applies when the
												// list was created by the new-variable path below,
												// which sets no override. Later values that disagree
												// mark the helper as inconsistent.
												if(helper.LogoAutoSize == null)
												{
													helper.LogoAutoSize = new List<ReportContainer.CodePullupHelper.VariableInfo>();
													helper.LogoAutoSize.Add(newvi);
													helper.GUILogoAutoSize_override = logoAutoSize;
												}
												else if(!helper.GUILogoAutoSize_override.HasValue && helper.New_LogoAutoSize)
												{
													helper.LogoAutoSize.Add(newvi);
													helper.GUILogoAutoSize_override = logoAutoSize;
												}
												else if(helper.GUILogoAutoSize_override.HasValue && helper.GUILogoAutoSize_override != logoAutoSize)
												{
													helper.Inkonsistent = true;
													if(Loader.PublicTrace.TraceWarning)
														Trace.WriteLine("LogoAutosize in Briefpapier inkonsistent!", @"Briefpapier Versions-Migration");
												}
											}
											break;
										}
									case LL12PrintAdapter.VarName_LogoBreite: 
										{
											float parsedBreite; int logoBreite;
											if(float.TryParse(newvi.Formula.Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out parsedBreite))
											{
												// The value is parsed with the invariant culture and
												// rounded with Math.Round's default to-even rule.
												// For example, "42.6" gives 43 and "42.5" gives 42.
												logoBreite = (int)Math.Round(parsedBreite);
												if(helper.LogoBreiteInfo == null)
												{
													helper.LogoBreiteInfo = new List<ReportContainer.CodePullupHelper.VariableInfo>();
													helper.LogoBreiteInfo.Add(newvi);
													helper.GUILogoBreite_override = logoBreite;
												}
												else if(!helper.GUILogoBreite_override.HasValue && helper.New_LogoBreite)
												{
													helper.LogoBreiteInfo.Add(newvi);
													helper.GUILogoBreite_override = logoBreite;
												}
												else if(helper.GUILogoBreite_override.HasValue && helper.GUILogoBreite_override != logoBreite)
												{
													helper.Inkonsistent = true;
													if(Loader.PublicTrace.TraceWarning)
														Trace.WriteLine("LogoBreite in Briefpapier inkonsistent!", @"Briefpapier Versions-Migration");
												}
											}
											break;
										}
									case LL12PrintAdapter.VarName_LogoHoehe:
										{
											float parsedHoehe; int logoHoehe;
											if(float.TryParse(newvi.Formula.Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out parsedHoehe))
											{
												logoHoehe = (int)Math.Round(parsedHoehe);
												if(helper.LogoHoeheInfo == null)
												{
													helper.LogoHoeheInfo = new List<ReportContainer.CodePullupHelper.VariableInfo>();
													helper.LogoHoeheInfo.Add(newvi);
													helper.GUILogoHoehe_override = logoHoehe;
												}
												else if(!helper.GUILogoHoehe_override.HasValue && helper.New_LogoHoehe)
												{
													helper.LogoHoeheInfo.Add(newvi);
													helper.GUILogoHoehe_override = logoHoehe;
												}
												else if(helper.GUILogoHoehe_override.HasValue && helper.GUILogoHoehe_override != logoHoehe)
												{
													helper.Inkonsistent = true;
													if(Loader.PublicTrace.TraceWarning)
														Trace.WriteLine("LogoHöhe in Briefpapier inkonsistent!", @"Briefpapier Versions-Migration");
												}
											}
											break;
										}
									case LL12PrintAdapter.VarName_LogoOben:
										{
											int Neu;
											// Integer layout values must be plain integers. If
											// parsing fails, for example on "12.5", the Page
											// property keeps its value, but the page formula is
											// still overwritten at the end of the branch.
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.LogoOben = Neu;
											}
											break;
										}
									case LL12PrintAdapter.VarName_LogoRechts:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.LogoRechts = Neu;
											}
											break;
										}
									case LL12PrintAdapter.VarName_EmpBreite:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.EmpBreite = Neu;
											}
											break;
										}
									case LL12PrintAdapter.VarName_EmpHoehe:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.EmpHoehe = Neu;
											}
											break;
										}
									case LL12PrintAdapter.VarName_EmpLinks:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.EmpLinks = Neu;
											}
											break;
										}
									case LL12PrintAdapter.VarName_EmpOben:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.EmpOben = Neu;
											}
											break;
										}
									case LL12PrintAdapter.VarName_AbsBreite:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.AbsBreite = Neu;
											}
											break;
										}
									case LL12PrintAdapter.VarName_AbsHoehe:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.AbsHoehe = Neu;
											}
											break;
										}
									case LL12PrintAdapter.VarName_AbsOben:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.AbsOben = Neu;
											}
											break;
										}
									case LL12PrintAdapter.VarName_AbsRechts:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.AbsRechts = Neu;
											}
											break;
										}
									case LL12PrintAdapter.VarName_BorderBottom:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.BorderBottom = Neu;
											}
											break;
										}
									case LL12PrintAdapter.VarName_BorderLeft:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.BorderLeft = Neu;
											}
											break;
										}
									case LL12PrintAdapter.VarName_BorderRight:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.BorderRight = Neu;
											}
											break;
										}
									case LL12PrintAdapter.VarName_BorderTop:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.BorderTop = Neu;
											}
											break;
										}
									case  LL12PrintAdapter.VarName_ObererRandAbSeite2:
										{
											int Neu;
											if(int.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.ObererRandAbSeite2 = Neu;
											}
											break;
										}
									case  LL12PrintAdapter.VarName_LinieStaerkeDick:
										{
											float Neu;
											// Line widths keep their fractional part, parsed with
											// the invariant culture so that "0.5" reads the same
											// under any locale.
											if(float.TryParse(newvi.Formula.Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out Neu))
											{
												Page.LinieStaerkeDick = Neu;
											}
											break;
										}
									case  LL12PrintAdapter.VarName_LinieStaerkeDuenn:
										{
											float Neu;
											if(float.TryParse(newvi.Formula.Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out Neu))
											{
												Page.LinieStaerkeDuenn = Neu;
											}
											break;
										}
									case  LL12PrintAdapter.VarName_FaltUndLochermarkierungen:
										{
											bool Neu;
											if(bool.TryParse(newvi.Formula.Trim(), out Neu))
											{
												Page.FaltUndLochermarkierungen = Neu;
											}
											break;
										}
									default:
										{
											// When the template formula is not a known variable
											// name, a few variables are handled by their own name.
											switch(vi.Name)
											{
												case "Default_Dokument_Rand_Oben":
												case "Tabellen_ZusatzAbstand_Oben":
												case "Tabellen_ZusatzAbstand_Unten":
												case "_ZeigeNur_SeitenNummern":
												case "Fuß_Höhe":
													{
														string FussFormel = "if(Dokument.Eigendaten.Print_Fusszeilen Or Val(Page$())>0,¤      If(Page() > 1,5,0)¤   + If(Len (Dokument.Eigendaten.Fusszeilentext1)>0  AND (Not @_ZeigeNur_SeitenNummern),4.6,0)¤   + If(Len (Dokument.Eigendaten.Fusszeilentext2)>0 AND (Not @_ZeigeNur_SeitenNummern),4.6,0)¤   + If(Len (Dokument.Eigendaten.Fusszeilentext3)>0 AND (Not @_ZeigeNur_SeitenNummern),4.6,0)¤   + If(Len (Dokument.Eigendaten.Fusszeilentext4)>0 AND (Not @_ZeigeNur_SeitenNummern),4.6,0),0)¤";
														// For these five names, a page formula that differs
														// from this exact text skips the rest of the loop
														// body. The page keeps its own formula, and only a
														// page formula equal to this text is replaced by the
														// template's.
														if(newvi.Formula != FussFormel)
															continue;
														break;
													}
												case "Logo_Breite":
													{
														float parsedBreite; int logoBreite;
														if(float.TryParse(newvi.Formula.Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out parsedBreite))
														{
															logoBreite = (int)Math.Round(parsedBreite);
															if(helper.LogoBreiteInfo == null)
															{
																helper.LogoBreiteInfo = new List<ReportContainer.CodePullupHelper.VariableInfo>();
																helper.LogoBreiteInfo.Add(newvi);
																helper.GUILogoBreite_override = logoBreite;
															}
															else if(!helper.GUILogoBreite_override.HasValue && helper.New_LogoBreite)
															{
																helper.LogoBreiteInfo.Add(newvi);
																helper.GUILogoBreite_override = logoBreite;
															}
															else if(helper.GUILogoBreite_override.HasValue && helper.GUILogoBreite_override != logoBreite)
															{
																helper.Inkonsistent = true;
																if(Loader.PublicTrace.TraceWarning)
																	Trace.WriteLine("LogoBreite in Briefpapier inkonsistent!", @"Briefpapier Versions-Migration");
															}
														}
														break;
													}
												case "Logo_Höhe":
													{
														float parsedHoehe; int logoHoehe;
														if(float.TryParse(newvi.Formula.Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out parsedHoehe))
														{
															logoHoehe = (int)Math.Round(parsedHoehe);
															if(helper.LogoHoeheInfo == null)
															{
																helper.LogoHoeheInfo = new List<ReportContainer.CodePullupHelper.VariableInfo>();
																helper.LogoHoeheInfo.Add(newvi);
																helper.GUILogoHoehe_override = logoHoehe;
															}
															else if(!helper.GUILogoHoehe_override.HasValue && helper.New_LogoHoehe)
															{
																helper.LogoHoeheInfo.Add(newvi);
																helper.GUILogoHoehe_override = logoHoehe;
															}
															else if(helper.GUILogoHoehe_override.HasValue && helper.GUILogoHoehe_override != logoHoehe)
															{
																helper.Inkonsistent = true;
																if(Loader.PublicTrace.TraceWarning)
																	Trace.WriteLine("LogoHöhe in Briefpapier inkonsistent!", @"Briefpapier Versions-Migration");
															}
														}
														break;
													}
											}
											break;
										}
								}
								// Apart from the skipped case above, every mismatched page formula
								// is replaced by the template's formula, after any value has been
								// read from it.
								newvi.Formula = vi.Formula;
							}
						}
						else // neue variable, noch nicht im Bestand vorhanden
						{
							// The template's VariableInfo object itself is added to the page's
							// dictionary, not a copy.
							LL12PageNew.VariableInfos.Add(vi.Name, vi);
							switch(vi.Name)
							{
								case "Logo_Automatische_Groesse":
									{
										// Marks the variable as newly added, so a later parsed
										// value may still set the override without causing a
										// conflict.
										helper.New_LogoAutoSize = true;
										if(helper.LogoAutoSize == null) 
											helper.LogoAutoSize = new List<ReportContainer.CodePullupHelper.VariableInfo>();
										helper.LogoAutoSize.Add(vi);
										break;
									}
								case "Logo_Breite": 
									{
										helper.New_LogoBreite = true;
										if(helper.LogoBreiteInfo == null) 
											helper.LogoBreiteInfo = new List<ReportContainer.CodePullupHelper.VariableInfo>();
										helper.LogoBreiteInfo.Add(vi);
										break;
									}
								case "Logo_Höhe":
									{
										helper.New_LogoHoehe = true;
										if(helper.LogoHoeheInfo == null) 
											helper.LogoHoeheInfo = new List<ReportContainer.CodePullupHelper.VariableInfo>();
										helper.LogoHoeheInfo.Add(vi);
										break;
									}
							}
						}
					}
					// When the results are consistent, the logo size is applied only if all three
					// overrides were found. If any one is missing, the page keeps its logo size.
					if(!helper.Inkonsistent)
					{
						if(helper.GUILogoAutoSize_override.HasValue && helper.GUILogoBreite_override.HasValue && helper.GUILogoHoehe_override.HasValue)
						{
							Page.LogoAutomaticSize = (bool)helper.GUILogoAutoSize_override;
							Page.LogoBreite = (int)helper.GUILogoBreite_override;
							Page.LogoHoehe = (int)helper.GUILogoHoehe_override;
						}
					}
					else
					{
						// An inconsistency only causes a modal warning. The migration still
						// completes and returns true, so the caller writes the backup.
						MessageBox.Show(string.Format(
							@"Die Versions-Migration des Briefpapiers zeigt Inkonsistenzen{0}in der Logo-Größenbehandlung!{0}{0}Bitte testen Sie die Druckberichte mit Briefpapier{0}Und passen Sie die Logo-Größe notfalls erneut an.{0}Benutzen Sie hierfür möglichst die im Briefpapier{0}und im Eigendatensatz zur Verfügung gestellten Mittel.",
							Environment.NewLine), @"Briefpapier Versions-Migration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					// These steps run even after the warning, so the page always ends up with the
					// template's version and a rebuilt report file.
					Page.EnsureAllValuesInDictionary();
					// The page's old version string is passed along when the start of the report
					// is changed.
					LL12PageNew.ChangeStart(BriefPapierStartLinePullup, ppVersion);
					// The page takes this template's version, so a later call reaches the switch
					// above with the new version string.
					Page.MajorVersion = MajorVersion;
					Page.MinorVersion = MinorVersion;
					Page.BuildVersion = BuildVersion;
					// The merged variables are rendered back into the page's report bytes.
					// VariableInfo changes made above take effect only here.
					Page.ReportFile = LL12PageNew.GetRenderedPageInfos();
					return true;
				}
				// When the template is newer than the latest known version, nothing is changed and
				// no backup is written.
				return false;
			}
			#endregion
		}
		#endregion
	}
}
