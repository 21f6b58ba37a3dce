/*
 * Rewrites the text of a report definition and serializes a set of report containers.
 * CodePullupHelper splits the definition bytes into a leading part, a run of User variable lines
 * and a trailing part. ChangeStart can rewrite the leading part line by line through a callback
 * such as BriefPapierStartLinePullup, and GetRenderedPageInfos joins the parts again with the
 * variables renumbered. GetVarDictionary hands out the GUI variable dictionary, filled out on a
 * copy for some versions. ReportContainerPack writes only fields that differ from their defaults,
 * behind a flag word, and bases equality and hashing on those bytes.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Security;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Printing;
using SimmoTech.Utils.Serialization;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using combit.ListLabel12;
using IxvoTia.Wo5.GUIBase;

namespace IxvoTia.Wo5.PrintManager
{
	internal partial class LL12PrintAdapter : KITDisposableMarshalByRefObject, IPrintAdapter
	{
		internal sealed partial class ReportContainer : NeitherNestedNorInternalDataMemento
		{
			#region "CodePullupHelper"

			private sealed class CodePullupHelper
			{
				public delegate string ModifyLineCallback(string Line, string Block, string Identifier, string OldVersion);

				public sealed class VariableInfo
				{
					public string Name;
					public int Number;
					public string Formula;
					public Match MatchInfo;
					/// <summary>
					/// Reads the named groups of a ParseLine match; int.Parse throws
					/// OverflowException when the digits exceed the int range.
					/// </summary>
					public VariableInfo(Match m)
					{
						MatchInfo = m;
						Name = m.Groups["Name"].Value;
						Number = int.Parse(m.Groups["Num"].Value);
						Formula = m.Groups["Value"].Value;
					}
					public VariableInfo(VariableInfo VI)
					{
						Name = VI.Name;
						Formula = VI.Formula;
					}
				}

				private const string UserVarFormat = " User{0}=@{1};{2}";

				public Dictionary<string, VariableInfo> VariableInfos = new Dictionary<string, VariableInfo>();
				private string UnchangedStart;
				private string UnchangedEnd;
				private string ChangedStart;

				/// <summary>
				/// Lines before the first User variable line go to UnchangedStart, the
				/// uninterrupted run of matching lines fills VariableInfos, and the first
				/// non-matching line plus everything after it goes to UnchangedEnd. Without any
				/// match, UnchangedStart holds all lines and UnchangedEnd stays empty. A repeated
				/// variable name makes Dictionary.Add throw.
				/// </summary>
				public CodePullupHelper(byte[] PageInfos)
				{
					using (MemoryStream MS = new MemoryStream(PageInfos))
					{
						using (StreamReader SR = new StreamReader(MS, Encoding.Default))
						{
							StringBuilder SB = new StringBuilder();
							Match m = null;
							String Zeile;

							while (!SR.EndOfStream)
							{
								Zeile = SR.ReadLine();
								m = ParseLine.Match(Zeile);
								if (m.Success)
									break;
								SB.AppendLine(Zeile);
							}
							UnchangedStart = SB.ToString();
							SB.Length = 0;

							if (m !=null && m.Success)
							{
								VariableInfo VI = new VariableInfo(m);
								VariableInfos.Add(VI.Name, VI);
							}

							while (!SR.EndOfStream)
							{
								string Line = SR.ReadLine();
								m = ParseLine.Match(Line);
								if (m.Success)
								{
									VariableInfo VI = new VariableInfo(m);
									VariableInfos.Add(VI.Name, VI);
								}
								else
								{
									SB.AppendLine(Line);
									break;
								}
							}

							while (!SR.EndOfStream)
							{
								SB.AppendLine(SR.ReadLine());
							}
							UnchangedEnd = SB.ToString();
						}
					}
				}

				/// <summary>
				/// Fügt in den vorgegebenen Codeteil die User-Variablen ein.
				/// </summary>
				public byte[] GetRenderedPageInfos()
				{
					using (MemoryStream MS = new MemoryStream())
					{
						using (StreamWriter SW = new StreamWriter(MS, Encoding.Default))
						{
							// ChangedStart, once set by ChangeStart, replaces the original leading
							// part; the same Encoding.Default as for reading is used.
							if (ChangedStart != null)
								SW.Write(ChangedStart);
							else
								SW.Write(UnchangedStart);
							RenderVariableBlock(SW);
							SW.Write(UnchangedEnd);
						}

						// ToArray is taken after the writer is disposed, so its buffered text has
						// been flushed into the stream.
						return MS.ToArray();
					}
				}

				private void RenderVariableBlock(StreamWriter SW)
				{
					// Sorting by name gives an output order independent of the order the lines
					// were read in.
					SortedList<string, VariableInfo> VariableInfos = new SortedList<string, VariableInfo>(); 
					foreach (VariableInfo Var in this.VariableInfos.Values)
					{
						VariableInfos.Add(Var.Name, Var);
					}

					// Numbers are reassigned from 1 in name order, and entries with Number -1 are
					// left out without using a number: A read as User7 and B read as User2 become
					// User1=@A and User2=@B.
					int counter = 1;
					foreach (VariableInfo Var in VariableInfos.Values)
					{
						if (Var.Number != -1)
						{
							SW.WriteLine(string.Format(UserVarFormat, counter++, Var.Name, Var.Formula));
						}
					}
				}

				/// <summary>
				/// Passt den unveränderten Startblock der Reportdefinition in Abhängigkeit der Einstellungen im Briefpapier an.
				/// </summary>
				public void ChangeStart(ModifyLineCallback Callback, string OldVersion)
				{
					// Always starts from UnchangedStart, so a second call replaces ChangedStart
					// instead of building on the first result.
					using (StringReader SW = new StringReader(UnchangedStart))
					{
						StringBuilder SB = new StringBuilder();
						string Block = null;
						string Identifier = null;

						string Line = SW.ReadLine();
						while (Line != null)
						{
							// A bracketed header line starts a new block and clears the identifier
							// of the previous object.
							if (Line.Length > 1 && Line[0] == '[' && Line[Line.Length - 1] == ']')
							{
								Block = Line;
								Identifier = null;
							}
							else if (Line.StartsWith(" Identifier="))
							{
								// 12 is the length of " Identifier=".
								Identifier = Line.Substring(12);
							}

							// Every line, headers included, goes through the callback with the
							// current block and identifier; a null return drops the line.
							string NewLine = Callback(Line, Block, Identifier, OldVersion);
							if (NewLine != null)
								SB.AppendLine(NewLine);
							Line = SW.ReadLine();
						}
						ChangedStart = SB.ToString();
					}
				}

				/// <summary>
				/// Matches a User variable line led by one whitespace character, capturing its
				/// number, its full name with optional prefix, group and type parts, and the
				/// formula after the semicolon.
				/// </summary>
				private static Regex ParseLine = new Regex(@"^\sUser(?<Num>\d+)=@(?<Name>(?<Prefix>X_|_)?(G(?<Group>[0-9][0-9])_)?((?<Type>(SÜ|SpaltenÜberschrift|SB|SpaltenBreite|FB|FeldBreite|FT|FeldBezeichnung|Bool|Boolwert))_)?(?<DispName>\w+));(?<Value>.*)",
					RegexOptions.ExplicitCapture);
			}
			#endregion CodePullupHelper

			#region LogoSetupHelper
			private sealed class LogoSetupHelper
			{
				public bool New_LogoBreite;
				public bool New_LogoHoehe;
				public bool New_LogoAutoSize;
				public List<CodePullupHelper.VariableInfo> LogoBreiteInfo;
				public List<CodePullupHelper.VariableInfo> LogoHoeheInfo;
				public List<CodePullupHelper.VariableInfo> LogoAutoSize;

				public int? GUILogoBreite_override;
				public int? GUILogoHoehe_override;
				public bool? GUILogoAutoSize_override;

				public bool Inkonsistent;
				public LogoSetupHelper()
				{
					New_LogoBreite = false;
					New_LogoHoehe = false;
					New_LogoAutoSize = false;
					LogoBreiteInfo = null;
					LogoHoeheInfo = null;
					LogoAutoSize = null;

					GUILogoBreite_override = null;
					GUILogoHoehe_override = null;
					GUILogoAutoSize_override = null;

					Inkonsistent = false;
				}
			}
			#endregion

			#region Report Version Modifications
#pragma warning disable IDE0060 // Entfernen Sie den nicht verwendeten Parameter.
			/// <summary>
			/// For the listed version strings only, wraps Condition lines of [Object] blocks so
			/// that the object is also hidden when its Bool_Briefpapier flag is set; Substring(11)
			/// skips " Condition=". The lower-cased containment checks skip lines that already
			/// carry the wrapping, so a line is changed once. Other lines and versions come back
			/// unchanged.
			/// </summary>
			private static string BriefPapierStartLinePullup(string Line, string Block, string Identifier, string Version)
			{
				// do not modify any lines not matching version
				switch (Version)
				{
					case "0:0:0":
					case "0:0:1":
					case "0:0:2":
					case "0:0:3":
					case "0:0:4":
					case "0:0:5":
					case "0:0:6":
					case "0:0:7":
					case "0:0:8":
					case "1:0:9":
					case "0:0:10":
					case "0:0:11":
					case "1:0:12":
						if (Block == "[Object]" && Line.StartsWith(" Condition="))
						{
							string c = Line.Substring(11);
							switch (Identifier)
							{
								case "Faltmarke":
								case "Mitte":
									if (c.ToLower().Contains(@"((NOT @Bool_Briefpapier_ILFaltmarken_ausblendenJI) AND Global.Einstellungen.Document_FaltUndLochermarkierungen)".ToLower()))
										break;
									Line = Line.Replace(@"Global.Einstellungen.Document_FaltUndLochermarkierungen", @"((NOT @Bool_Briefpapier_ILFaltmarken_ausblendenJI) AND Global.Einstellungen.Document_FaltUndLochermarkierungen)");
									break;
								case "Logo":
									if (c.ToLower().Contains(@"((NOT @Bool_Briefpapier_ILLogo_ausblendenJI) AND Dokument.Eigendaten.Print_AbsenderHeaderLogo)".ToLower()))
										break;
									Line = Line.Replace(@"Dokument.Eigendaten.Print_AbsenderHeaderLogo", @"((NOT @Bool_Briefpapier_ILLogo_ausblendenJI) AND Dokument.Eigendaten.Print_AbsenderHeaderLogo)");
									break;
								case "Adresse_Eigen":
									if (c.ToLower().Contains(@"((NOT @Bool_Briefpapier_ILEigene_Daten_ausblendenJI) AND @Zeige_Eigene_Daten)".ToLower()))
										break;
									Line = Line.Replace(@"@Zeige_Eigene_Daten", @"((NOT @Bool_Briefpapier_ILEigene_Daten_ausblendenJI) AND @Zeige_Eigene_Daten)");
									break;
								case "Fuß":
									if (c.ToLower().Contains(@"(NOT @Bool_Briefpapier_ILFußzeilen_ausblendenJI)".ToLower()))
										break;
									// A condition of True becomes (NOT
									// @Bool_Briefpapier_ILFußzeilen_ausblendenJI); a condition X
									// becomes (X) AND (NOT
									// @Bool_Briefpapier_ILFußzeilen_ausblendenJI).
									if (c.ToLower().Equals(@"True".ToLower()))
										Line = Line.Replace(@"True", @"(NOT @Bool_Briefpapier_ILFußzeilen_ausblendenJI)");
									else
										Line = @" Condition=(" + c + @") AND (NOT @Bool_Briefpapier_ILFußzeilen_ausblendenJI)";
									break;
							}
						}
						break;
				}
				return Line;
			}
#pragma warning restore IDE0060 // Entfernen Sie den nicht verwendeten Parameter.
			#endregion

			internal Dictionary<string, object> GetVarDictionary()
			{
				// Returns the stored dictionary itself when the comparison with the latest version
				// gives 0 or any of the three version parts is above 0; otherwise the properties
				// are rewritten into a copy.
				if (CompareToLatestVersion() == 0 || MajorVersion > 0 || MinorVersion > 0 || BuildVersion > 0)
					return Page_GUIVariables;
				// If the contained version belongs to the latest build, we can ensure that all used variables are in this
				// dictionary.
				Dictionary<string, object> VarDic = new Dictionary<string, object>(Page_GUIVariables);
				Dictionary<string, object> SaveVD = Page_GUIVariables;
				try
				{
					// Page_GUIVariables points at the copy while the property assignments run, and
					// finally puts the original reference back even if one of them throws.
					Page_GUIVariables = VarDic;
					EnsureAllValuesInDictionary();
					return VarDic;
				}
				finally
				{
					Page_GUIVariables = SaveVD;
				}
			}

			private void EnsureAllValuesInDictionary()
			{
				// Each property is assigned its own value so that its setter runs once.
				AbsBreite = AbsBreite;
				AbsHoehe = AbsHoehe;
				AbsOben = AbsOben;
				AbsRechts = AbsRechts;
				BorderBottom = BorderBottom;
				BorderLeft = BorderLeft;
				BorderRight = BorderRight;
				BorderTop = BorderTop;
				ObererRandAbSeite2 = ObererRandAbSeite2;
				EmpBreite = EmpBreite;
				EmpHoehe = EmpHoehe;
				EmpLinks = EmpLinks;
				EmpOben = EmpOben;
				LogoAutomaticSize = LogoAutomaticSize;
				LogoBreite = LogoBreite;
				LogoHoehe = LogoHoehe;
				LogoOben = LogoOben;
				LogoRechts = LogoRechts;
				LinieStaerkeDick = LinieStaerkeDick;
				LinieStaerkeDuenn = LinieStaerkeDuenn;
				FaltUndLochermarkierungen = FaltUndLochermarkierungen;
			}

			internal void SetVarDictionary(Dictionary<string, object> VarDic)
			{
				Page_GUIVariables = VarDic;
			}
		}

		internal sealed class ReportContainerPack : NoInternalDataMemento, IOwnedDataSerializable
		{
			/// <summary>
			/// Bit masks in the flag word written ahead of the data; each set bit says that its
			/// field follows, in this order.
			/// </summary>
			private const int HasReports = 1;
			private const int HasProjectType = 2;
			private const int HasPrintPluginFriendlyName = 4;
			private const int HasPrintPluginCreationID = 8;

			public ReportContainer[] Reports;
			public LlProject ProjectType = LlProject.List;
			public string PrintPluginFriendlyName;
			public string PrintPluginCreationID;

			public override Type MementoOwnerType
			{
				get { return typeof(LL12PrintAdapter); }
			}

			/// <summary>
			/// Yields one delegate per non-null report; a null array yields nothing.
			/// </summary>
			public override IEnumerable<gnesteddel> GetNestedData()
			{
				if (Reports != null)
					foreach (ReportContainer item in Reports)
						if (item != null)
							yield return delegate { return item; };
			}


			/// <summary>
			/// A bit is set only when its field differs from its default, so null or empty arrays
			/// and strings and LlProject.List are not written. Example: no reports, List and only a
			/// friendly name give flag 4 followed by the name.
			/// </summary>
			private BitVector32 GetSerializationContext()
			{
				BitVector32 bv = new BitVector32();
				bv[HasReports] = Reports != null && Reports.Length > 0;
				bv[HasProjectType] = ProjectType != LlProject.List;
				bv[HasPrintPluginFriendlyName] = !string.IsNullOrEmpty(PrintPluginFriendlyName);
				bv[HasPrintPluginCreationID] = !string.IsNullOrEmpty(PrintPluginCreationID);
				return bv;
			}
			public void SerializeOwnedData(SerializationWriter writer, object context)
			{
				BitVector32 bv = GetSerializationContext();

				writer.WriteOptimized(bv);

				if (bv[HasReports])
					writer.WriteTypedArray(Reports);
				if (bv[HasProjectType])
					writer.WriteOptimized((int)ProjectType);
				if (bv[HasPrintPluginFriendlyName])
					writer.WriteOptimized(PrintPluginFriendlyName);
				if (bv[HasPrintPluginCreationID])
					writer.WriteOptimized(PrintPluginCreationID);
			}

			public void DeserializeOwnedData(SerializationReader reader, object context)
			{
				// Fields whose bit is clear keep their current values, so an empty string, which
				// was not written, comes back as null on a new object.
				BitVector32 bv = reader.ReadOptimizedBitVector32();

				if (bv[HasReports])
					Reports = (ReportContainer[])(object)reader.ReadTypedArray();
				if (bv[HasProjectType])
					ProjectType = (LlProject)reader.ReadOptimizedInt32();
				if (bv[HasPrintPluginFriendlyName])
					PrintPluginFriendlyName = reader.ReadOptimizedString();
				if (bv[HasPrintPluginCreationID])
					PrintPluginCreationID = reader.ReadOptimizedString();
			}

			public override bool Equals(object obj)
			{
				if (obj == null) return false;	// Not the same type --> unequal
				if (obj.GetType() != GetType()) return false; // Not even same type? Do not compare anything!

				// get serialization data for this and serialize the other
				using (SerializationWriter ThisWriter = new SerializationWriter(), OtherWriter = new SerializationWriter())
				{
					// Two packs are equal when their serialized bytes are equal, so a null and an
					// empty string field compare equal.
					this.SerializeOwnedData(ThisWriter, null);

					((IOwnedDataSerializable)obj).SerializeOwnedData(OtherWriter, null);

					return CryptingHelpers.ByteArraysEqual(ThisWriter.ToArray(), OtherWriter.ToArray());
				}
			}
			public override int GetHashCode()
			{
				SerializationWriter ThisWriter = new SerializationWriter();
				SerializeOwnedData(ThisWriter, null);

				// XORs the serialized bytes into the type's hash as big-endian 32-bit words, with
				// leftover bytes filled in from the top: for 6 bytes, bytes 0 to 3 form one word,
				// then byte 4 is shifted by 24 and byte 5 by 16.
				uint hash = (uint)this.GetType().GetHashCode();
				byte[] hashable = ThisWriter.ToArray();
				int i;
				for (i = 0; i <= hashable.Length - 4; i += 4)
				{
					hash ^= ((uint)hashable[i] << 24) | ((uint)hashable[i + 1] << 16) | ((uint)hashable[i + 2] << 8) | hashable[i + 3];
				}
				int j = 0;
				while (i < hashable.Length)
				{
					hash ^= (uint)hashable[i] << (8 * (3 - j));
					i++;
					j++;
				}
				return (int)hash;
			}

		}
	}
}
