/*
 * Runs database searches for one session and carries search requests and answers between the host
 * application and a search-window plugin that is loaded through the remote loader. Settings,
 * results and live remote-control messages are each packed into byte arrays as a bit vector of
 * presence flags followed by only the flagged fields, and each unpack method must read the fields
 * in exactly the order its pack method wrote them. ModelessSearchSession hooks a host text box,
 * forwards text, caret and navigation keys to the plugin, and pumps the message loop until the
 * plugin stops running. Instances of DataBaseSearch hold a session's current and initial result
 * sets and share a static cache of initial results per session. They also build filter conditions
 * from parsed input and cut a result set down to selected rows plus their related parent and
 * detail rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Shared
{
	/// <summary>
	/// Performs DataBase Search with specified Session.
	/// </summary>
	/// <remarks>It is guaranteed that if an MS Office Application is involved, the Search will always allow the Main-Office Thread to continue its workload.</remarks>
	public class DataBaseSearch
	{
		#region Packing
		#region SearchResultInfos
		/// <summary>
		/// Presence flags for packing SearchResultInfos. Each is a distinct power of two, so
		/// BitVector32's indexer treats it as a single-bit mask. The bit positions are part of the
		/// byte layout that PackResult writes and UnpackResult reads, so changing one value makes
		/// bytes packed before the change unreadable.
		/// </summary>
		private const int SR_HasResultSet			= 1;
		private const int SR_HasAction				= 2;
		private const int SR_HasActionSubType		= 4;
		private const int SR_HasExtraControlResult	= 8;
		private const int SR_HasSearchDialogMemento	= 16;
		private const int SR_HasExtraViewMemento	= 32;

		/// <summary>
		/// The second group continues the same mask sequence. SR_IsInitWithFullSet is different
		/// from the others: it carries the boolean value itself and no field follows it in the
		/// stream.
		/// </summary>
		private const int SR_HasSearchText			= 64;
		private const int SR_HasSearchColumn		= 128;
		private const int SR_IsInitWithFullSet		= 256;
		private const int SR_HasSortString			= 512;
		/// <summary>
		/// Decides which result fields are worth writing. Null or zero-length strings and byte
		/// arrays count as absent, Cancel counts as no action, and an ActionSubType of zero or less
		/// is dropped. Absent fields are not written, so UnpackResult restores them as defaults.
		/// For example, a result with Action Cancel and an empty SearchText comes back with Action
		/// Cancel and SearchText null.
		/// </summary>
		private static System.Collections.Specialized.BitVector32 GetResultPackingState(SearchResultInfos Result)
		{
			return new System.Collections.Specialized.BitVector32
			{
				[SR_HasResultSet] = Result.ResultSet != null,
				[SR_HasAction] = Result.Action != RequestedAction.Cancel,
				[SR_HasActionSubType] = Result.ActionSubType > 0,
				[SR_HasExtraControlResult] = Result.ExtraControlResult != null,
				[SR_HasSearchDialogMemento] = Result.SearchDialogMemento != null && Result.SearchDialogMemento.Length > 0,
				[SR_HasExtraViewMemento] = Result.ExtraViewMemento != null && Result.ExtraViewMemento.Length > 0,
				[SR_HasSearchText] = Result.SearchText != null && Result.SearchText.Length > 0,
				[SR_HasSearchColumn] = Result.SearchColumn != null && Result.SearchColumn.Length > 0,
				[SR_IsInitWithFullSet] = Result.InitWithFullSet,
				[SR_HasSortString] = Result.SortString != null && Result.SortString.Length > 0
			};
		}

		/// <summary>
		/// Writes the flag vector first, then each flagged field in a fixed order that UnpackResult
		/// mirrors step by step. Byte arrays go out as a length followed by the raw bytes, because
		/// the reader needs that count for ReadBytesDirect. The extra control result writes its own
		/// nested block into the same stream.
		/// </summary>
		public static byte[] PackResult(SearchResultInfos Result)
		{
			using (SimmoTech.Utils.Serialization.SerializationWriter writer = new SimmoTech.Utils.Serialization.SerializationWriter())
			{
				System.Collections.Specialized.BitVector32 packed = GetResultPackingState(Result);
				writer.WriteOptimized(packed);
				if (packed[SR_HasResultSet])
				{
					writer.WriteObject(Result.ResultSet);
					// RemoteCall is published through remoting under the RemoteSearchSessionCall
					// type, and a null reference is written when there is none. It is written only
					// inside the result-set block, so a RemoteCall on a result without a ResultSet
					// is not packed at all.
					System.Runtime.Remoting.ObjRef rref = Result.RemoteCall == null ? null : System.Runtime.Remoting.RemotingServices.Marshal(Result.RemoteCall, null, typeof(RemoteSearchSessionCall));
					writer.WriteObject(rref);
				}
				// Cancel is the unflagged default, so a cancelled result costs no bytes here and
				// UnpackResult sets Cancel back explicitly when the bit is clear.
				if (packed[SR_HasAction])
					writer.WriteOptimized((int)Result.Action);
				if (packed[SR_HasActionSubType])
					writer.WriteOptimized(Result.ActionSubType);
				// The extra control result appends its own flag vector and fields at the current
				// stream position, so its layout is nested inside this one and must be read back
				// at the same point.
				if (packed[SR_HasExtraControlResult])
					Result.ExtraControlResult.SerializeOwnedData(writer, null);
				if (packed[SR_HasSearchDialogMemento])
				{
					writer.WriteOptimized(Result.SearchDialogMemento.Length);
					writer.WriteBytesDirect(Result.SearchDialogMemento);
				}
				if (packed[SR_HasExtraViewMemento])
				{
					writer.WriteOptimized(Result.ExtraViewMemento.Length);
					writer.WriteBytesDirect(Result.ExtraViewMemento);
				}
				if (packed[SR_HasSearchText])
					writer.WriteOptimized(Result.SearchText);
				if (packed[SR_HasSearchColumn])
					writer.WriteOptimized(Result.SearchColumn);
				if (packed[SR_HasSortString])
					writer.WriteOptimized(Result.SortString);
				return writer.ToArray();
			}
		}

		/// <summary>
		/// Rebuilds a result from PackResult bytes by reading the flag vector and then only the
		/// flagged fields, in the same order they were written; reading any field out of order
		/// would shift every later read. InitWithFullSet comes straight from its bit. A clear
		/// action bit yields Cancel, while other missing fields keep the struct defaults.
		/// </summary>
		public static SearchResultInfos UnpackResult(byte[] PackedResult)
		{
			SearchResultInfos Result = new SearchResultInfos();
			using (SimmoTech.Utils.Serialization.SerializationReader reader = new SimmoTech.Utils.Serialization.SerializationReader(PackedResult))
			{
				System.Collections.Specialized.BitVector32 packed = reader.ReadOptimizedBitVector32();
				Result.InitWithFullSet = packed[SR_IsInitWithFullSet];
				if (packed[SR_HasResultSet])
				{
					Result.ResultSet = (System.Data.DataSet)reader.ReadObject();
					Result.RemoteCall = (RemoteSearchSessionCall)reader.ReadObject();
				}
				if (packed[SR_HasAction])
					Result.Action = (RequestedAction)reader.ReadOptimizedInt32();
				else Result.Action = RequestedAction.Cancel;
				if (packed[SR_HasActionSubType])
					Result.ActionSubType = reader.ReadOptimizedInt32();
				if (packed[SR_HasExtraControlResult])
				{
					// A new ExtraControlResult is created and reads its own nested flag vector and
					// fields from the current reader position, leaving the reader after its block
					// for the memento reads that follow.
					Result.ExtraControlResult = new ExtraControlResult();
					Result.ExtraControlResult.DeserializeOwnedData(reader, null);
				}
				if (packed[SR_HasSearchDialogMemento])
					Result.SearchDialogMemento = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
				if (packed[SR_HasExtraViewMemento])
					Result.ExtraViewMemento = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
				if (packed[SR_HasSearchText])
					Result.SearchText = reader.ReadOptimizedString();
				if (packed[SR_HasSearchColumn])
					Result.SearchColumn = reader.ReadOptimizedString();
				if (packed[SR_HasSortString])
					Result.SortString = reader.ReadOptimizedString();
				return Result;
			}
		}
		/// <summary>
		/// Remotable helper handed out with a packed result so that the receiving side can ask for
		/// further data sets. At construction it records only the MaxRowCount of the session it is
		/// given, and GetDataSet applies that limit to whatever session is passed in later.
		/// </summary>
		public sealed class RemoteSearchSessionCall : IxvoTia.OfficeKit.LifetimeServices.KITDisposableMarshalByRefObject
		{
			private int MaxCount;
			public RemoteSearchSessionCall(IxvoTia.OfficeKit.Plugin.DbManager.ISession Session)
			{
				// Only the row limit is kept; the session object itself is not stored in this
				// helper.
				this.MaxCount = Session.MaxRowCount;
			}
			/// <summary>
			/// Returns null for a null session. Otherwise it imposes the stored row limit on the
			/// given session, queries through an injection created for that session with a
			/// five-second TimeSpan, and disposes the injection once the data set has been
			/// obtained.
			/// </summary>
			public System.Data.DataSet GetDataSet(IxvoTia.OfficeKit.Plugin.DbManager.ISession Session, Data.Conditions.SqlConditionObject<bool> Condition)
			{
				if (Session == null)
					return null;
				// The caller's session is changed in place, so its MaxRowCount keeps the stored
				// value after this call returns.
				Session.MaxRowCount = MaxCount;
				using (var inj = IxvoTia.OfficeKit.Plugin.DbManager.CreateSearchSessionMainDbInjection("RmtSrchSssCl.gDs", Session, TimeSpan.FromSeconds(5)))
				{
					return inj.Session.GetDataSet(Condition, null, false);
				}
			}
		}
		#endregion

		#region SearchSettings
		/// <summary>
		/// Presence flags for packing SearchSettings, each a single bit; the last three carry
		/// boolean values directly rather than marking a field. The highest, 2097152, is bit 21,
		/// well inside the 32 bits a BitVector32 holds.
		/// </summary>
		private const int SS_HasSearchSession			= 1;
		private const int SS_HasHeaderText				= 2;
		private const int SS_HasDescription				= 4;
		private const int SS_HasCombiColumns			= 8;
		private const int SS_HasSelectedColumn			= 16;
		private const int SS_HasInitialSearchtext		= 32;
		private const int SS_HasDropDownBounds			= 64;
		private const int SS_HasDropDownMaxSize			= 128;
		private const int SS_HasDropDownDescription		= 256;
		private const int SS_HasDropDownNewButtonText	= 512;
		private const int SS_HasSearchDialogMemento		= 1024;
		private const int SS_HasExtraSelectionControl	= 2048;
		private const int SS_HasExtraControlSettings	= 4096;
		private const int SS_HasExtraDetailView			= 8192;
		private const int SS_HasExtraDetailViewSettings	= 16384;
		private const int SS_HasNewButtonSubTypes		= 32768;
		private const int SS_HasPrimaryKey				= 65536;
		private const int SS_HasBehavior				= 131072;
		private const int SS_HasPreselect				= 262144;
		private const int SS_IsEditButtonEnabled		= 524288;
		private const int SS_IsInitWithFullSet			= 1048576;
		private const int SS_IsInitWithFullSetVisible	= 2097152;

		/// <summary>
		/// Decides which settings fields PackSettings writes. Some bits depend on others. The
		/// initial search text is recorded only with a selected column. The drop-down size and
		/// texts are recorded only with non-empty drop-down bounds. The extra control or view
		/// settings are recorded only when their kind is not None. Values set without their parent
		/// are therefore dropped in packing and in Copy.
		/// </summary>
		private static System.Collections.Specialized.BitVector32 GetSettingPackingState(SearchSettings Settings)
		{
			System.Collections.Specialized.BitVector32 packed = new System.Collections.Specialized.BitVector32();
			// The assignment inside the condition both stores the bit and tests it; when there is
			// no session, every bit except the three flags below stays clear and only the bit
			// vector is written.
			if (packed[SS_HasSearchSession] = Settings.SearchSession != null)
			{
				// A PrimaryKey of -1 marks no key and is not written; UnpackSettings restores -1
				// whenever this bit is clear, so both -1 and any real key such as 0 round-trip.
				packed[SS_HasPrimaryKey] = Settings.PrimaryKey != -1;
				packed[SS_HasHeaderText] = !string.IsNullOrEmpty(Settings.HeaderText);
				packed[SS_HasDescription] = !string.IsNullOrEmpty(Settings.Description);
				packed[SS_HasCombiColumns] = Settings.CombiColumns != null && Settings.CombiColumns.Length > 0;
				if (packed[SS_HasSelectedColumn] = !string.IsNullOrEmpty(Settings.SelectedColumn))
					packed[SS_HasInitialSearchtext] = !string.IsNullOrEmpty(Settings.InitialSearchtext);
				if (packed[SS_HasDropDownBounds] = Settings.Bounds_DropDownMode != System.Drawing.Rectangle.Empty)
				{
					packed[SS_HasDropDownMaxSize] = Settings.MaxSize_DropDownMode != System.Drawing.Size.Empty;
					packed[SS_HasDropDownDescription] = !string.IsNullOrEmpty(Settings.Description_DropDownMode);
					packed[SS_HasDropDownNewButtonText] = !string.IsNullOrEmpty(Settings.NewButtonText_DropDownMode);
				}
				packed[SS_HasSearchDialogMemento] = Settings.SearchDialogMemento != null && Settings.SearchDialogMemento.Length > 0;
				if (packed[SS_HasExtraSelectionControl] = Settings.ExtraSelectionControl != SearchSettings.ExtraSelection.None)
					packed[SS_HasExtraControlSettings] = !Settings.ExtraControlInitSettings.Equals(ExtraControlSettings.Empty);
				if (packed[SS_HasExtraDetailView] = Settings.ExtraDetailView != SearchSettings.ExtraView.None)
					packed[SS_HasExtraDetailViewSettings] = !Settings.ExtraDetailInitSettings.Equals(ExtraViewSettings.Empty);
				packed[SS_HasNewButtonSubTypes] = Settings.NewButtonSubTypes != null && Settings.NewButtonSubTypes.Length > 0;
				// Search is the field initializer's value and stays unflagged, so the default
				// behaviour costs no bytes.
				packed[SS_HasBehavior] = Settings.SearchBehavior != SearchSettings.Behavior.Search;
				// Preselect is packed only when IsNullOrTRUE rejects it; the cast to the boolean
				// condition type must succeed for any Preselect that is set.
				packed[SS_HasPreselect] = !OfficeKit.Data.Conditions.SqlConditionObject<bool>.IsNullOrTRUE((OfficeKit.Data.Conditions.SqlConditionObject<bool>)Settings.Preselect);

			}
			// These three flags are set for every settings object, with or without a session, and
			// UnpackSettings reads them before checking the session bit.
			packed[SS_IsEditButtonEnabled] = Settings.UseEditButton;
			packed[SS_IsInitWithFullSet] = Settings.InitWithFullSet;
			packed[SS_IsInitWithFullSetVisible] = Settings.InitWithFullSetVisible;
			return packed;
		}

		/// <summary>
		/// Serializes settings for the search-window plugin and for Copy. It writes the flag
		/// vector, and then, only when a session exists, the session object followed by each
		/// flagged field. Nested flags are written inside their parent's block, and UnpackSettings
		/// reads the identical nesting.
		/// </summary>
		private static byte[] PackSettings(SearchSettings Settings)
		{
			using (SimmoTech.Utils.Serialization.SerializationWriter writer = new SimmoTech.Utils.Serialization.SerializationWriter())
			{
				System.Collections.Specialized.BitVector32 packed = GetSettingPackingState(Settings);
				writer.WriteOptimized(packed);
				if (packed[SS_HasSearchSession])
				{
					// The session is written as a general object, so its runtime type must be one
					// the writer can serialize; every later field follows it in the stream.
					writer.WriteObject(Settings.SearchSession);

					if (packed[SS_HasPrimaryKey])
						writer.WriteOptimized(Settings.PrimaryKey);
					if (packed[SS_HasHeaderText])
						writer.WriteOptimized(Settings.HeaderText);
					if (packed[SS_HasDescription])
						writer.WriteOptimized(Settings.Description);
					if (packed[SS_HasCombiColumns])
						writer.WriteTypedArray(Settings.CombiColumns);
					if (packed[SS_HasSelectedColumn])
					{
						writer.WriteOptimized(Settings.SelectedColumn);
						if (packed[SS_HasInitialSearchtext])
							writer.WriteOptimized(Settings.InitialSearchtext);
					}
					if (packed[SS_HasDropDownBounds])
					{
						// X and Y use plain Write while width and height use WriteOptimized.
						// UnpackSettings must read them with the matching pair of methods in the
						// same order, because the two encodings differ.
						writer.Write(Settings.Bounds_DropDownMode.X);
						writer.Write(Settings.Bounds_DropDownMode.Y);
						writer.WriteOptimized(Settings.Bounds_DropDownMode.Width);
						writer.WriteOptimized(Settings.Bounds_DropDownMode.Height);
						if (packed[SS_HasDropDownMaxSize])
						{
							writer.WriteOptimized(Settings.MaxSize_DropDownMode.Width);
							writer.WriteOptimized(Settings.MaxSize_DropDownMode.Height);
						}
						if (packed[SS_HasDropDownDescription])
							writer.WriteOptimized(Settings.Description_DropDownMode);
						if (packed[SS_HasDropDownNewButtonText])
							writer.WriteOptimized(Settings.NewButtonText_DropDownMode);
					}
					if (packed[SS_HasSearchDialogMemento])
					{
						writer.WriteOptimized(Settings.SearchDialogMemento.Length);
						writer.WriteBytesDirect(Settings.SearchDialogMemento);
					}
					if (packed[SS_HasExtraSelectionControl])
					{
						writer.WriteOptimized((int)Settings.ExtraSelectionControl);
						if (packed[SS_HasExtraControlSettings])
							((SimmoTech.Utils.Serialization.IOwnedDataSerializable)Settings.ExtraControlInitSettings).SerializeOwnedData(writer, null);
					}
					if (packed[SS_HasExtraDetailView])
					{
						writer.WriteOptimized((int)Settings.ExtraDetailView);
						if (packed[SS_HasExtraDetailViewSettings])
							((SimmoTech.Utils.Serialization.IOwnedDataSerializable)Settings.ExtraDetailInitSettings).SerializeOwnedData(writer, null);
					}
					if (packed[SS_HasNewButtonSubTypes])
						writer.WriteTypedArray(Settings.NewButtonSubTypes);
					if (packed[SS_HasBehavior])
						writer.WriteOptimized((int)Settings.SearchBehavior);
					if (packed[SS_HasPreselect])
						writer.WriteObject(Settings.Preselect);
				}
				return writer.ToArray();
			}
		}

		/// <summary>
		/// Builds a new settings object from PackSettings bytes. Fields whose bits are clear keep
		/// the SearchSettings field initializers, except PrimaryKey, which is set to -1 when its
		/// bit is clear. With no session bit, only the three boolean flags are taken from the bytes
		/// and PrimaryKey keeps its default of 0.
		/// </summary>
		public static SearchSettings UnpackSettings(byte[] PackedSettings)
		{
			using (SimmoTech.Utils.Serialization.SerializationReader reader = new SimmoTech.Utils.Serialization.SerializationReader(PackedSettings))
			{
				SearchSettings Settings = new SearchSettings();
				System.Collections.Specialized.BitVector32 packed = reader.ReadOptimizedBitVector32();
				// The three flags are applied before the session check because
				// GetSettingPackingState sets them whether or not a session exists.
				Settings.InitWithFullSetVisible = packed[SS_IsInitWithFullSetVisible];
				Settings.InitWithFullSet = packed[SS_IsInitWithFullSet];
				Settings.UseEditButton = packed[SS_IsEditButtonEnabled];
				if (packed[SS_HasSearchSession])
				{
					// The session comes back as whatever object the reader produces and is cast to
					// ISession; every following read depends on this object having been consumed
					// completely.
					Settings.SearchSession = (IxvoTia.OfficeKit.Plugin.DbManager.ISession)reader.ReadObject();

					if (packed[SS_HasPrimaryKey])
						Settings.PrimaryKey = reader.ReadOptimizedInt32();
					else Settings.PrimaryKey = -1;
					if (packed[SS_HasHeaderText])
						Settings.HeaderText = reader.ReadOptimizedString();
					if (packed[SS_HasDescription])
						Settings.Description = reader.ReadOptimizedString();
					if (packed[SS_HasCombiColumns])
						Settings.CombiColumns = (string[])reader.ReadTypedArray();
					if (packed[SS_HasSelectedColumn])
					{
						Settings.SelectedColumn = reader.ReadOptimizedString();
						if (packed[SS_HasInitialSearchtext])
							Settings.InitialSearchtext = reader.ReadOptimizedString();
					}
					if (packed[SS_HasDropDownBounds])
					{
						// C# evaluates arguments left to right, so the four reads match the X, Y,
						// width, height order that PackSettings wrote.
						Settings.Bounds_DropDownMode = new System.Drawing.Rectangle(reader.ReadInt32(), reader.ReadInt32(), reader.ReadOptimizedInt32(), reader.ReadOptimizedInt32());
						if (packed[SS_HasDropDownMaxSize])
							Settings.MaxSize_DropDownMode = new System.Drawing.Size(reader.ReadOptimizedInt32(), reader.ReadOptimizedInt32());
						if (packed[SS_HasDropDownDescription])
							Settings.Description_DropDownMode = reader.ReadOptimizedString();
						if (packed[SS_HasDropDownNewButtonText])
							Settings.NewButtonText_DropDownMode = reader.ReadOptimizedString();
					}
					if (packed[SS_HasSearchDialogMemento])
						Settings.SearchDialogMemento = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
					if (packed[SS_HasExtraSelectionControl])
					{
						Settings.ExtraSelectionControl = (SearchSettings.ExtraSelection)reader.ReadOptimizedInt32();
						if (packed[SS_HasExtraControlSettings])
						{
							// The explicit interface implementation is reached through an
							// interface-typed local, then the filled object is stored back as
							// ExtraControlSettings; the same pattern follows for the view
							// settings.
							SimmoTech.Utils.Serialization.IOwnedDataSerializable settings = new ExtraControlSettings();
							settings.DeserializeOwnedData(reader, null);
							Settings.ExtraControlInitSettings = (ExtraControlSettings)settings;
						}
					}
					if (packed[SS_HasExtraDetailView])
					{
						Settings.ExtraDetailView = (SearchSettings.ExtraView)reader.ReadOptimizedInt32();
						if (packed[SS_HasExtraDetailViewSettings])
						{
							SimmoTech.Utils.Serialization.IOwnedDataSerializable settings = new ExtraViewSettings();
							settings.DeserializeOwnedData(reader, null);
							Settings.ExtraDetailInitSettings = (ExtraViewSettings)settings;
						}
					}
					if (packed[SS_HasNewButtonSubTypes])
						Settings.NewButtonSubTypes = (string[])reader.ReadTypedArray();
					if (packed[SS_HasBehavior])
						Settings.SearchBehavior = (SearchSettings.Behavior)reader.ReadOptimizedInt32();
					if (packed[SS_HasPreselect])
						Settings.Preselect = (OfficeKit.Data.Conditions.SqlConditionObject<bool>)reader.ReadObject();
				}
				return Settings;
			}
		}

		/// <summary>
		/// Mutable bag of options for one search window, exposed to the property grid through the
		/// attributes and SearchSettingsTypeConverter. Most properties are thin wrappers over
		/// public fields with other names. PackSettings and UnpackSettings read and write those
		/// fields directly, so a new field must be added to both and to the flag list, or it is
		/// lost in Copy and never reaches the plugin.
		/// </summary>
		[System.ComponentModel.TypeConverter(typeof(SearchSettingsTypeConverter))]
		public sealed class SearchSettings
		{
			/// <summary>
			/// -1 marks no key in packing; the field has no initializer, so a new instance starts
			/// at 0.
			/// </summary>
			public int PrimaryKey;
			/// <summary>
			/// Declared as the non-generic condition type, but packing casts it to the boolean
			/// condition type.
			/// </summary>
			public OfficeKit.Data.Conditions.SqlConditionObject Preselect;
			public IxvoTia.OfficeKit.Plugin.DbManager.ISession SearchSession;

			public string _HeaderText = null;
			public string _Description = null;
			/// <summary>
			/// Column names for the combined search; packed only when the array is non-null and
			/// non-empty.
			/// </summary>
			public string[] CombiColumns = null;
			/// <summary>
			/// Read as a comma-separated column list by the modeless session, which maps
			/// comma-separated parts of the typed text onto it; InitialSearchtext is packed only
			/// when this is non-empty.
			/// </summary>
			public string SelectedColumn = null;
			public string InitialSearchtext = null;
			/// <summary>
			/// Search is the unpacked default; any other value is written as its int.
			/// </summary>
			public Behavior SearchBehavior = Behavior.Search;
			/// <summary>
			/// Rectangle.Empty means no drop-down bounds; only with non-empty bounds are the
			/// drop-down size, description and New-button text packed.
			/// </summary>
			public System.Drawing.Rectangle Bounds_DropDownMode = System.Drawing.Rectangle.Empty;
			public System.Drawing.Size MaxSize_DropDownMode = System.Drawing.Size.Empty;
			public string Description_DropDownMode = null;
			public string NewButtonText_DropDownMode = null;
			/// <summary>
			/// Raw state bytes of the search dialog; null and zero-length are both treated as
			/// absent when packing.
			/// </summary>
			public byte[] SearchDialogMemento = null;
			public ExtraSelection ExtraSelectionControl = ExtraSelection.None;
			public ExtraView ExtraDetailView = ExtraView.None;
			public string[] NewButtonSubTypes = null;

			/// <summary>
			/// The type converter shows this text after the prefix "Search: " as the settings'
			/// caption in the property grid.
			/// </summary>
			[System.ComponentModel.Category(@"KIT.Common")]
			[System.ComponentModel.DefaultValue(null)]
			[System.ComponentModel.NotifyParentProperty(true)]
			public string HeaderText
			{
				get
				{
					return _HeaderText;
				}
				set
				{
					_HeaderText = value;
				}
			}
			/// <summary>
			/// A description for the Search-Dialog
			/// </summary>
			[System.ComponentModel.NotifyParentProperty(true)]
			[System.ComponentModel.Category(@"KIT.FullSearch")]
			[System.ComponentModel.DefaultValue(null)]
			public string Description
			{
				get
				{
					return _Description;
				}
				set
				{
					_Description = value;
				}
			}
			[System.ComponentModel.NotifyParentProperty(true)]
			[System.ComponentModel.Category(@"KIT.Extras")]
			[System.ComponentModel.DefaultValue(null)]
			public string[] CombiSearchColumns
			{
				get
				{
					return CombiColumns;
				}
				set
				{
					CombiColumns = value;
				}
			}
			[System.ComponentModel.DefaultValue(null)]
			[System.ComponentModel.Category(@"KIT.Extras")]
			[System.ComponentModel.NotifyParentProperty(true)]
			public string[] NewButtonSplitEntries
			{
				get
				{
					return NewButtonSubTypes;
				}
				set
				{
					NewButtonSubTypes = value;
				}
			}
			[System.ComponentModel.NotifyParentProperty(true)]
			[System.ComponentModel.DefaultValue(ExtraSelection.None)]
			[System.ComponentModel.Category(@"KIT.Extras")]
			public ExtraSelection ExtraSelectionControlType
			{
				get
				{
					return this.ExtraSelectionControl;
				}
				set
				{
					this.ExtraSelectionControl = value;
				}
			}
			[System.ComponentModel.NotifyParentProperty(true)]
			[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
			[System.ComponentModel.Category(@"KIT.Extras")]
			public ExtraControlSettings ExtraSelectionSettings
			{
				get
				{
					return this.ExtraControlInitSettings;
				}
			}

			[System.ComponentModel.NotifyParentProperty(true)]
			[System.ComponentModel.Category(@"KIT.Extras")]
			[System.ComponentModel.DefaultValue(ExtraView.None)]
			public ExtraView ExtraViewControlType
			{
				get
				{
					return this.ExtraDetailView;
				}
				set
				{
					this.ExtraDetailView = value;
				}
			}
			[System.ComponentModel.Category(@"KIT.Extras")]
			[System.ComponentModel.NotifyParentProperty(true)]
			[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
			public ExtraViewSettings ExtraViewSettings
			{
				get
				{
					return this.ExtraDetailInitSettings;
				}
			}

			/// <summary>
			/// Has no DefaultValue attribute, so the designer relies on
			/// ShouldSerializeDropDown_MaxSize below to decide whether to save it.
			/// </summary>
			[System.ComponentModel.NotifyParentProperty(true)]
			[System.ComponentModel.Category(@"KIT.DropDownSearch")]
			public System.Drawing.Size DropDown_MaxSize
			{
				get
				{
					return MaxSize_DropDownMode;
				}
				set
				{
					MaxSize_DropDownMode = value;
				}
			}
			/// <summary>
			/// Found by the designer through its name pattern; only a non-empty size is saved, so
			/// Size.Empty is treated as the default.
			/// </summary>
			private bool ShouldSerializeDropDown_MaxSize()
			{
				return MaxSize_DropDownMode != System.Drawing.Size.Empty;
			}
			/// <summary>
			/// A description for the Search-Dialog, that should be displayed ...
			/// </summary>
			[System.ComponentModel.NotifyParentProperty(true)]
			[System.ComponentModel.Category(@"KIT.DropDownSearch")]
			[System.ComponentModel.DefaultValue(null)]
			public string DropDown_Description
			{
				get
				{
					return Description_DropDownMode;
				}
				set
				{
					Description_DropDownMode = value;
				}
			}
			/// <summary>
			/// The Text of the New-Button in DropDown-Mode
			/// </summary>
			[System.ComponentModel.Category(@"KIT.DropDownSearch")]
			[System.ComponentModel.DefaultValue(null)]
			[System.ComponentModel.NotifyParentProperty(true)]
			public string DropDown_NewButtonText
			{
				get
				{
					return NewButtonText_DropDownMode;
				}
				set
				{
					NewButtonText_DropDownMode = value;
				}
			}
			[System.ComponentModel.DefaultValue(Behavior.Search)]
			[System.ComponentModel.Category(@"KIT.DropDownSearch")]
			[System.ComponentModel.NotifyParentProperty(true)]
			public Behavior SearchType
			{
				get
				{
					return SearchBehavior;
				}
				set
				{
					SearchBehavior = value;
				}
			}

			/// <summary>
			/// All three default to true and are packed for every settings object, with or without
			/// a session.
			/// </summary>
			public bool InitWithFullSet = true;
			public bool InitWithFullSetVisible = true;
			public bool UseEditButton = true;

			/// <summary>
			/// Produces a deep copy by round-tripping through PackSettings and UnpackSettings, so
			/// only packed fields carry over. Values that packing drops come back as defaults.
			/// Examples are an initial search text without a selected column and drop-down texts
			/// without drop-down bounds. Any field other than the three flags is also dropped when
			/// no session is set.
			/// </summary>
			public SearchSettings Copy()
			{
				return UnpackSettings(PackSettings(this));
			}

			/// <summary>
			/// Both start as empty instances rather than null, so a new settings object gives
			/// GetSettingPackingState non-null objects to call Equals on.
			/// </summary>
			public ExtraControlSettings ExtraControlInitSettings = new ExtraControlSettings();
			public ExtraViewSettings ExtraDetailInitSettings = new ExtraViewSettings();

			#region Additional Enums
			/// <summary>
			/// Values are written to packed settings as their int positions, so reordering members
			/// changes what bytes packed earlier mean. The last three names are aliases sharing the
			/// values of Search, MultiSelectSearch and ComboBox, so a switch case on an alias also
			/// matches the original member.
			/// </summary>
			public enum Behavior
			{
				Search, ComboBox, AutoComplete, MultiSelectSearch,
				// Kinds of search window the callers ask for.
				Full, Lookup, FastDropDown, SimpleSearch, Modeless, SearchResultOnly,
				// How the window answers and positions.
				BasicAways, DefaultReturn, AllColumnsOrIdOrFilter, ShowDefaultView,
				// The search window's names for the first members: a search narrows the list by the
				// typed text, a multi-select search lets the user pick several rows, a combo box takes
				// the drop-down's row as its selection.
				ByCurrentPosition = Search, AskUserForSelectionList = MultiSelectSearch, SetDropDownIndexAsSelection = ComboBox
			}

			/// <summary>
			/// ButtonDownList aliases ButtonSelector, so Radiogroup takes the next value, 2;
			/// packing writes these ints.
			/// </summary>
			public enum ExtraSelection
			{
				None, ButtonSelector,
				ButtonDownList = ButtonSelector, Radiogroup
			}

			/// <summary>
			/// The three aliases share the values of Text, RTF and Grid; packing writes the int
			/// value, so the order None, Text, RTF, Grid must stay as it is.
			/// </summary>
			public enum ExtraView
			{
				None, Text, RTF, Grid,
				OKTextBox = Text, RichText = RTF, SelectionPreviewGrid = Grid
			}
			#endregion
		}
		/// <summary>
		/// Gives the property grid a one-line caption for settings objects while keeping them
		/// expandable through the base ExpandableObjectConverter.
		/// </summary>
		public sealed class SearchSettingsTypeConverter : System.ComponentModel.ExpandableObjectConverter
		{
			/// <summary>
			/// Answers true for any destination type when the grid's instance is one of the three
			/// settings classes; ConvertTo still produces text only for a string destination and
			/// defers everything else to the base.
			/// </summary>
			public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
			{
				if (context != null)
				{
					Type ContextType = context.Instance.GetType();
					if (ContextType == typeof(SearchSettings) || ContextType == typeof(ExtraControlSettings) || ContextType == typeof(ExtraViewSettings))
						return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			/// <summary>
			/// Builds the caption from a prefix and the title. For example, settings with
			/// HeaderText Customers show as "Search: Customers", and a null title leaves only the
			/// prefix, because concatenating null adds nothing.
			/// </summary>
			public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value, Type destinationType)
			{
				if (destinationType == typeof(string))
				{
					if (value is SearchSettings)
					{
						SearchSettings Settings = (SearchSettings)value;
						return @"Search: " + Settings.HeaderText;
					}
					else if (value is ExtraViewSettings)
					{
						ExtraViewSettings Settings = (ExtraViewSettings)value;
						return @"View: " + Settings.Title;
					}
					else if (value is ExtraControlSettings)
					{
						ExtraControlSettings Settings = (ExtraControlSettings)value;
						return @"Control: " + Settings.Title;
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		#endregion
		#endregion

		#region Additional Settings/Controls
		/// <summary>
		/// Contains the Configuration of the Extra-Detail-Display
		/// </summary>
		[System.ComponentModel.TypeConverter(typeof(SearchSettingsTypeConverter))]
		public sealed class ExtraViewSettings : SimmoTech.Utils.Serialization.IOwnedDataSerializable, OfficeKit.Memento.ISerializationDataNesting
		{
			/// <summary>
			/// Title of the Extra View
			/// </summary>
			[System.ComponentModel.Description("Title of the Extra View")]
			[System.ComponentModel.DefaultValue(null)]
			public string Title
			{
				get
				{
					return this.HeaderText;
				}
				set
				{
					this.HeaderText = value;
				}
			}
			/// <summary>
			/// Description of the Extra-View
			/// </summary>
			[System.ComponentModel.Description("Description for the Extra View")]
			[System.ComponentModel.DefaultValue(null)]
			public string DescriptionText
			{
				get
				{
					return this.Description;
				}
				set
				{
					this.Description = value;
				}
			}
			/// <summary>
			/// The Viewed MainTableColumn for the Extra-View
			/// </summary>
			[System.ComponentModel.Description("MainColumn to which the view is related")]
			[System.ComponentModel.DefaultValue(null)]
			public string ColumnName
			{
				get
				{
					return this.ViewColumnName;
				}
				set
				{
					this.ViewColumnName = value;
				}
			}

			/// <summary>
			/// The public fields hold the data; the properties above only rename them for the
			/// designer and share their values.
			/// </summary>
			public string HeaderText;
			public string Description;
			public string ViewColumnName;
			/// <summary>
			/// Raw bytes of the view's state; GetInternalData also exposes them to the memento
			/// code.
			/// </summary>
			public byte[] ExtraViewMemento;
			#region ISerializationNestedData Members
			/// <summary>
			/// Bit masks for this class's own nested flag vector, independent of the outer settings
			/// flags.
			/// </summary>
			private const int HasHeader = 1, HasDescription = 2, HasViewColumnName = 4, HasViewControlMemento = 8;
			/// <summary>
			/// Everything depends on the column name. When ViewColumnName is null or empty, no
			/// other bit is set and only the empty flag vector is written, so a title, description
			/// or memento without a column is lost in packing.
			/// </summary>
			private System.Collections.Specialized.BitVector32 GetSerializationContext()
			{
				System.Collections.Specialized.BitVector32 context = new System.Collections.Specialized.BitVector32();
				if (context[HasViewColumnName] = !string.IsNullOrEmpty(this.ViewColumnName))
				{
					context[HasHeader] = !string.IsNullOrEmpty(this.HeaderText);
					context[HasDescription] = !string.IsNullOrEmpty(this.Description);
					context[HasViewControlMemento] = this.ExtraViewMemento != null && this.ExtraViewMemento.Length > 0;
				}
				return context;
			}
			/// <summary>
			/// Writes the flag vector and, when a column is named, the column, header, description
			/// and length-prefixed memento in that order; DeserializeOwnedData mirrors this
			/// exactly.
			/// </summary>
			void SimmoTech.Utils.Serialization.IOwnedDataSerializable.SerializeOwnedData(SimmoTech.Utils.Serialization.SerializationWriter writer, object context)
			{
				System.Collections.Specialized.BitVector32 serializationContext = GetSerializationContext();
				writer.WriteOptimized(serializationContext);
				if (serializationContext[HasViewColumnName])
				{
					writer.WriteOptimized(this.ViewColumnName);
					if (serializationContext[HasHeader])
						writer.WriteOptimized(this.HeaderText);
					if (serializationContext[HasDescription])
						writer.WriteOptimized(this.Description);
					if (serializationContext[HasViewControlMemento])
					{
						writer.WriteOptimized(this.ExtraViewMemento.Length);
						writer.WriteBytesDirect(this.ExtraViewMemento);
					}
				}
			}
			/// <summary>
			/// Reads into this existing instance; fields whose bits are clear are left as they were
			/// rather than reset to null.
			/// </summary>
			void SimmoTech.Utils.Serialization.IOwnedDataSerializable.DeserializeOwnedData(SimmoTech.Utils.Serialization.SerializationReader reader, object context)
			{
				System.Collections.Specialized.BitVector32 serializationContext = reader.ReadOptimizedBitVector32();
				if (serializationContext[HasViewColumnName])
				{
					this.ViewColumnName = reader.ReadOptimizedString();
					if (serializationContext[HasHeader])
						this.HeaderText = reader.ReadOptimizedString();
					if (serializationContext[HasDescription])
						this.Description = reader.ReadOptimizedString();
					if (serializationContext[HasViewControlMemento])
						this.ExtraViewMemento = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
				}
			}
			#endregion

			/// <summary>
			/// Returns a new instance on every call, so callers may modify it, and comparisons
			/// against it go through Equals rather than reference identity.
			/// </summary>
			public static ExtraViewSettings Empty
			{
				get
				{
					return new ExtraViewSettings();
				}
			}

			/// <summary>
			/// Compares the three strings by value and the memento byte by byte through
			/// ArrayEquals, where two null arrays match but a null and an empty array do not.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is ExtraViewSettings))
					return false;
				ExtraViewSettings Settings = (ExtraViewSettings)obj;
				return object.Equals(this.HeaderText, Settings.HeaderText) && object.Equals(this.Description, Settings.Description) && object.Equals(this.ViewColumnName, Settings.ViewColumnName) && ArrayEquals(this.ExtraViewMemento, Settings.ExtraViewMemento);
			}
			/// <summary>
			/// Combines only the three strings. Leaving out the memento still gives equal objects
			/// equal hashes, because Equals requires the strings to match.
			/// </summary>
			public override int GetHashCode()
			{
				return (this.HeaderText == null ? 0 : this.HeaderText.GetHashCode()) ^ (this.Description == null ? 0 : this.Description.GetHashCode()) ^ (this.ViewColumnName == null ? 0 : this.ViewColumnName.GetHashCode());
			}
			#region Memento
			/// <summary>
			/// Yields one getter and setter pair over ExtraViewMemento when it is not null; the
			/// closures read and replace the bytes on this instance.
			/// </summary>
			public IEnumerable<IxvoTia.OfficeKit.Memento.Memento.Accessor> GetInternalData()
			{
				if (this.ExtraViewMemento != null)
					yield return new IxvoTia.OfficeKit.Memento.Memento.Accessor(delegate() { return this.ExtraViewMemento; }, delegate(byte[] data) { this.ExtraViewMemento = data; });
			}

			/// <summary>
			/// The view settings have no nested objects, so the iterator ends at once.
			/// </summary>
			public IEnumerable<IxvoTia.OfficeKit.Memento.gnesteddel> GetNestedData()
			{
				yield break;
			}
			#endregion
		}

		/// <summary>
		/// Contains the Configuration of the Extra-Selection-Displays
		/// </summary>
		[System.ComponentModel.TypeConverter(typeof(SearchSettingsTypeConverter))]
		public sealed class ExtraControlSettings : SimmoTech.Utils.Serialization.IOwnedDataSerializable, OfficeKit.Memento.ISerializationDataNesting
		{
			/// <summary>
			/// Title of the Extra-Control
			/// </summary>
			[System.ComponentModel.DefaultValue(null)]
			public string Title
			{
				get
				{
					return this.HeaderText;
				}
				set
				{
					this.HeaderText = value;
				}
			}
			/// <summary>
			/// Description of the Extra-Control
			/// </summary>
			[System.ComponentModel.DefaultValue(null)]
			public string DescriptionText
			{
				get
				{
					return this.Description;
				}
				set
				{
					this.Description = value;
				}
			}
			/// <summary>
			/// SelectionText
			/// </summary>
			[System.ComponentModel.DefaultValue(null)]
			public string[] Selections
			{
				get
				{
					return this.SelectionDisplayText;
				}
				set
				{
					this.SelectionDisplayText = value;
				}
			}

			public string HeaderText;
			public string Description;
			public string[] SelectionDisplayText;
			/// <summary>
			/// Jagged arrays that Equals compares inner array by inner array and GetHashCode hashes
			/// recursively through ArrayHash.
			/// </summary>
			public string[][] SelectionExtraText;
			public int[][] SelectionExtraValues;
			#region ISerializationNestedData Members
			private const int HasHeader = 1, HasDescription = 2, HasSelectionDisplayText = 4, HasSelectionExtraText = 8, HasSelectionExtraValues = 16;
			/// <summary>
			/// Unlike the view settings, each field has its own independent bit, and both null and
			/// empty strings or arrays leave the bit clear.
			/// </summary>
			private System.Collections.Specialized.BitVector32 GetSerializationContext()
			{
				System.Collections.Specialized.BitVector32 context = new System.Collections.Specialized.BitVector32();
				context[HasHeader] = !string.IsNullOrEmpty(this.HeaderText);
				context[HasDescription] = !string.IsNullOrEmpty(this.Description);
				context[HasSelectionDisplayText] = this.SelectionDisplayText != null && this.SelectionDisplayText.Length > 0;
				context[HasSelectionExtraText] = this.SelectionExtraText != null && this.SelectionExtraText.Length > 0;
				context[HasSelectionExtraValues] = this.SelectionExtraValues != null && this.SelectionExtraValues.Length > 0;
				return context;
			}
			/// <summary>
			/// Writes header, description and then the three arrays in flag order, each array as a
			/// typed array, for DeserializeOwnedData to read back in the same order.
			/// </summary>
			void SimmoTech.Utils.Serialization.IOwnedDataSerializable.SerializeOwnedData(SimmoTech.Utils.Serialization.SerializationWriter writer, object context)
			{
				System.Collections.Specialized.BitVector32 serializationContext = GetSerializationContext();
				writer.WriteOptimized(serializationContext);
				if (serializationContext[HasHeader])
					writer.WriteOptimized(this.HeaderText);
				if (serializationContext[HasDescription])
					writer.WriteOptimized(this.Description);
				if (serializationContext[HasSelectionDisplayText])
					writer.WriteTypedArray(this.SelectionDisplayText);
				if (serializationContext[HasSelectionExtraText])
					writer.WriteTypedArray(this.SelectionExtraText);
				if (serializationContext[HasSelectionExtraValues])
					writer.WriteTypedArray(this.SelectionExtraValues);
			}
			/// <summary>
			/// Casts the typed arrays back to their declared jagged types, so the reader must
			/// return arrays of the same types that were written.
			/// </summary>
			void SimmoTech.Utils.Serialization.IOwnedDataSerializable.DeserializeOwnedData(SimmoTech.Utils.Serialization.SerializationReader reader, object context)
			{
				System.Collections.Specialized.BitVector32 serializationContext = reader.ReadOptimizedBitVector32();
				if (serializationContext[HasHeader])
					this.HeaderText = reader.ReadOptimizedString();
				if (serializationContext[HasDescription])
					this.Description = reader.ReadOptimizedString();
				if (serializationContext[HasSelectionDisplayText])
					this.SelectionDisplayText = (string[])reader.ReadTypedArray();
				if (serializationContext[HasSelectionExtraText])
					this.SelectionExtraText = (string[][])reader.ReadTypedArray();
				if (serializationContext[HasSelectionExtraValues])
					this.SelectionExtraValues = (int[][])reader.ReadTypedArray();
			}
			#endregion

			public static ExtraControlSettings Empty
			{
				get
				{
					return new ExtraControlSettings();
				}
			}

			/// <summary>
			/// Inner arrays are compared by passing the array overload of ArrayEquals as the
			/// element test, so two settings match only when every inner array has the same length
			/// and equal elements.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is ExtraControlSettings))
					return false;
				ExtraControlSettings Settings = (ExtraControlSettings)obj;
				return string.Equals(this.HeaderText, Settings.HeaderText) && string.Equals(this.Description, Settings.Description)
					&& ArrayEquals(this.SelectionDisplayText, Settings.SelectionDisplayText)
					&& ArrayEquals(this.SelectionExtraText, Settings.SelectionExtraText, new EqualTest<string[]>(ArrayEquals))
					&& ArrayEquals(this.SelectionExtraValues, Settings.SelectionExtraValues, new EqualTest<int[]>(ArrayEquals));
			}
			/// <summary>
			/// XORs the hashes of the non-null members; ArrayHash recurses into inner arrays
			/// through reflection, so the jagged arrays hash by content rather than by reference.
			/// </summary>
			public override int GetHashCode()
			{
				int ret = 0;
				if (this.HeaderText != null)
					ret ^= this.HeaderText.GetHashCode();
				if (this.Description != null)
					ret ^= this.Description.GetHashCode();
				if (this.SelectionDisplayText != null)
					ret ^= ArrayHash(this.SelectionDisplayText);
				if (this.SelectionExtraText != null)
					ret ^= ArrayHash(this.SelectionExtraText);
				if (this.SelectionExtraValues != null)
					ret ^= ArrayHash(this.SelectionExtraValues);
				return ret;
			}
			#region Memento
			/// <summary>
			/// These settings hold no raw state bytes and no nested objects, so both memento
			/// iterators are empty.
			/// </summary>
			public IEnumerable<IxvoTia.OfficeKit.Memento.Memento.Accessor> GetInternalData()
			{
				yield break;
			}

			public IEnumerable<IxvoTia.OfficeKit.Memento.gnesteddel> GetNestedData()
			{
				yield break;
			}
			#endregion
		}

		/// <summary>
		/// Contains the Result of the Extra-Selection-Display
		/// </summary>
		public sealed class ExtraControlResult : SimmoTech.Utils.Serialization.IOwnedDataSerializable, OfficeKit.Memento.ISerializationDataNesting
		{
			/// <summary>
			/// Results of the extra selection control as jagged text and integer arrays; null and
			/// empty arrays are not packed.
			/// </summary>
			public string[][] TextResults;
			public int[][] IntResults;
			#region ISerializationNestedData Members
			private const int HasTextResults = 1, HasIntResults = 2;
			/// <summary>
			/// The initializer lists the integer flag first, but each entry sets its own bit mask,
			/// so the order of the entries does not change the vector.
			/// </summary>
			private System.Collections.Specialized.BitVector32 GetSerializationContext()
			{
				return new System.Collections.Specialized.BitVector32
				{
					[HasIntResults] = this.IntResults != null && this.IntResults.Length > 0,
					[HasTextResults] = this.TextResults != null && this.TextResults.Length > 0
				};
			}
			/// <summary>
			/// Writes the flag vector, then the text results, then the integer results;
			/// DeserializeOwnedData mirrors this order, and PackResult calls this through the
			/// interface-typed result field.
			/// </summary>
			public void SerializeOwnedData(SimmoTech.Utils.Serialization.SerializationWriter writer, object context)
			{
				System.Collections.Specialized.BitVector32 serializationContext = GetSerializationContext();
				writer.WriteOptimized(serializationContext);
				if (serializationContext[HasTextResults])
					writer.WriteTypedArray(this.TextResults);
				if (serializationContext[HasIntResults])
					writer.WriteTypedArray(this.IntResults);
			}
			public void DeserializeOwnedData(SimmoTech.Utils.Serialization.SerializationReader reader, object context)
			{
				System.Collections.Specialized.BitVector32 serializationContext = reader.ReadOptimizedBitVector32();
				if (serializationContext[HasTextResults])
					this.TextResults = (string[][])reader.ReadTypedArray();
				if (serializationContext[HasIntResults])
					this.IntResults = (int[][])reader.ReadTypedArray();
			}
			#endregion

			#region Memento
			public IEnumerable<IxvoTia.OfficeKit.Memento.Memento.Accessor> GetInternalData()
			{
				yield break;
			}

			public IEnumerable<IxvoTia.OfficeKit.Memento.gnesteddel> GetNestedData()
			{
				yield break;
			}
			#endregion
		}

		/// <summary>
		/// Contract for a control that can hand back its ExtraControlResult.
		/// </summary>
		public interface IResultProvider
		{
			ExtraControlResult GetResult();
		}

		/// <summary>
		/// Maps each DataTable to the set of its rows already gathered for a minimized data set.
		/// Rows are stored as both key and value, so each inner dictionary acts as a set with fast
		/// lookup.
		/// </summary>
		private sealed class RequiredRowCollection : Dictionary<System.Data.DataTable, RequiredRowCollection.RowsForTable>
		{
			public sealed class RowsForTable : Dictionary<System.Data.DataRow, System.Data.DataRow>
			{
				/// <summary>
				/// Adds the rows not yet present and returns only those newly added, in input
				/// order. Null rows and duplicates, including duplicates within the same input, are
				/// skipped. For example, adding A, B, A when A is already held returns just B.
				/// </summary>
				public System.Collections.Generic.Queue<System.Data.DataRow> AddRange(IEnumerable<System.Data.DataRow> Rows)
				{
					Queue<System.Data.DataRow> notAddedRows = new Queue<System.Data.DataRow>();
					foreach (System.Data.DataRow row in Rows)
					{
						if (row != null && !this.Contains(row))
						{
							this.Add(row, row);
							notAddedRows.Enqueue(row);
						}
					}
					return notAddedRows;
				}
				public bool Contains(System.Data.DataRow Row)
				{
					return this.ContainsKey(Row);
				}
			}
		}
		#endregion

		#region Testing
		/// <summary>
		/// Element comparison used by ArrayEquals; passing ArrayEquals itself as the test lets
		/// jagged arrays be compared level by level.
		/// </summary>
		public delegate bool EqualTest<TestedType>(TestedType val1, TestedType val2);
		/// <summary>
		/// Calls the instance Equals of val1, so val1 must not be null; for arrays of strings this
		/// means no element may be null.
		/// </summary>
		public static bool Equals<TestedType>(TestedType val1, TestedType val2)
		{
			return val1.Equals(val2);
		}
		/// <summary>
		/// Compares arrays element by element with the default test above.
		/// </summary>
		public static bool ArrayEquals<TestedType>(TestedType[] val1, TestedType[] val2)
		{
			return ArrayEquals<TestedType>(val1, val2, new EqualTest<TestedType>(Equals<TestedType>));
		}
		/// <summary>
		/// The same reference, including both null, counts as equal. If only one is null or the
		/// lengths differ, the arrays are unequal. Otherwise the first element pair that fails the
		/// test ends the loop. For example, {1,2} and {1,3} fail at index 1, while {1,2} and {1,2}
		/// pass.
		/// </summary>
		public static bool ArrayEquals<ArrayType>(ArrayType[] val1, ArrayType[] val2, EqualTest<ArrayType> EqualTest)
		{
			if (object.ReferenceEquals(val1, val2))
				return true;
			if (val1 == null || val2 == null || val1.Length != val2.Length)
				return false;
			for (int i = 0; i < val1.Length; i++)
			{
				if (!EqualTest(val1[i], val2[i]))
					return false;
			}
			return true;
		}
		/// <summary>
		/// Cached generic method definition of ArrayHash, closed over an element type at run time
		/// so that inner arrays can be hashed by calling it through reflection.
		/// </summary>
		private static System.Reflection.MethodInfo ArrayHashMI = typeof(DataBaseSearch).GetMethod("ArrayHash", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
		/// <summary>
		/// Starts from the length's hash and XORs in each element's hash; for array elements it
		/// calls itself through reflection with the inner element type, so a string[][] hashes
		/// every string. vals must not be null, and neither may any element that is not an array.
		/// XOR ignores order, so {"x","y"} and {"y","x"} hash alike, which is allowed because equal
		/// arrays still hash equally.
		/// </summary>
		public static int ArrayHash<TestedType>(TestedType[] vals)
		{
			int ret = vals.Length.GetHashCode();
			//unpack for arrays to make reflection look only in the single branches
			if (typeof(TestedType).IsArray)
			{
				Type type = typeof(TestedType).GetElementType();
				System.Reflection.MethodInfo hashMI = ArrayHashMI.MakeGenericMethod(type);
				foreach (TestedType val in vals)
					ret ^= (int)hashMI.Invoke(null, new object[] { val });
			}
			else
			{
				foreach (TestedType val in vals)
					ret ^= val.GetHashCode();
			}
			return ret;
		}
		#endregion

		#region Search-Communication Handling

		#region Remoting from GUI
		/// <summary>
		/// Grid commands the text box forwards to the search window. The ordinary values run from 0
		/// to 10 in declaration order. MoveInsideSelectionOnly is a separate bit that is ORed onto
		/// the vertical moves, so the combined value is not itself a named member.
		/// </summary>
		public enum GUIRemoting
		{
			None,
			GridSelection_Up, GridSelection_Down, GridSelection_Left, GridSelection_Right, GridSelection_Top, GridSelection_Bottom, GridSelection_None, FullSearchDialog, DropDownSearchDialog, CancelOnInactive,
			/// <summary>
			/// 1 &lt;&lt; 4 is 16, above every ordinary value, so ORing it keeps the low bits
			/// readable; GridSelection_Down with this flag is 18.
			/// </summary>
			MoveInsideSelectionOnly = 1 << 4
		}

		#region Keys
		/// <summary>
		/// Key combinations matched against KeyData in the preview and key-down handlers; as
		/// constants they can serve as case labels. Up, Down, PageUp and PageDown move the grid,
		/// and the same keys with Shift are mapped to moves with MoveInsideSelectionOnly.
		/// </summary>
		public const Keys Keys_GridLeft = Keys.Left | Keys.Control;
		public const Keys Keys_GridRight = Keys.Right | Keys.Control;
		public const Keys Keys_GridUp = Keys.Up;
		public const Keys Keys_GridDown = Keys.Down;
		public const Keys Keys_GridTop = Keys.PageUp;
		public const Keys Keys_GridBottom = Keys.PageDown;
		public const Keys Keys_GridUpSelected = Keys.Up | Keys.Shift;
		public const Keys Keys_GridDownSelected = Keys.Down | Keys.Shift;
		public const Keys Keys_GridTopSelected = Keys.PageUp | Keys.Shift;
		public const Keys Keys_GridBottomSelected = Keys.PageDown | Keys.Shift;
		public const Keys Keys_CmdNew = Keys.N | Keys.Control;
		public const Keys Keys_AllShift = Keys.LButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Shift;
		public const Keys Keys_AllCntrl = Keys.LControlKey | Keys.RControlKey | Keys.ControlKey | Keys.Control;
		public const Keys Keys_AllAlt = Keys.LMenu | Keys.RMenu | Keys.Menu | Keys.Alt;
		public const Keys Keys_AllModifiers = Keys.Modifiers | Keys.LaunchApplication2;
		#endregion

		#region Packing
		/// <summary>
		/// Presence flags for the small SearchRemoting messages the text box sends to the search
		/// window on edits, caret moves and command keys.
		/// </summary>
		private const int SRm_HasGUIRemote			= 1;
		private const int SRm_HasAction				= 2;
		private const int SRm_HasActionSubType		= 4;
		private const int SRm_HasSearchText			= 8;
		private const int SRm_HasSearchColumn		= 16;
		private const int SRm_HasHighlightColumn	= 32;
		/// <summary>
		/// Here None, not Cancel, is the unflagged action. SearchText and HighlightColumn are
		/// flagged whenever they are non-null, so an empty string is still sent and arrives as
		/// empty rather than null. SearchColumn needs a non-empty value to be sent.
		/// </summary>
		private static System.Collections.Specialized.BitVector32 GetRemoterPackingState(SearchRemoting Remoter)
		{
			return new System.Collections.Specialized.BitVector32
			{
				[SRm_HasGUIRemote] = Remoter.GUIRemote != GUIRemoting.None,
				[SRm_HasAction] = Remoter.Action != RequestedAction.None,
				[SRm_HasActionSubType] = Remoter.ActionSubType > 0,
				[SRm_HasSearchText] = Remoter.SearchText != null,
				[SRm_HasSearchColumn] = Remoter.SearchColumn != null && Remoter.SearchColumn.Length > 0,
				[SRm_HasHighlightColumn] = Remoter.HighlightColumn != null
			};
		}
		/// <summary>
		/// Writes the flag vector, then the GUI command, action, subtype and the three strings in
		/// that order, each only when its bit is set.
		/// </summary>
		public static byte[] PackRemoter(SearchRemoting Remoter)
		{
			using (SimmoTech.Utils.Serialization.SerializationWriter writer = new SimmoTech.Utils.Serialization.SerializationWriter())
			{
				System.Collections.Specialized.BitVector32 packed = GetRemoterPackingState(Remoter);
				writer.WriteOptimized(packed);
				if (packed[SRm_HasGUIRemote])
					writer.WriteOptimized((int)Remoter.GUIRemote);
				if (packed[SRm_HasAction])
					writer.WriteOptimized((int)Remoter.Action);
				if (packed[SRm_HasActionSubType])
					writer.WriteOptimized(Remoter.ActionSubType);
				if (packed[SRm_HasSearchText])
					writer.WriteOptimized(Remoter.SearchText);
				if (packed[SRm_HasSearchColumn])
					writer.WriteOptimized(Remoter.SearchColumn);
				if (packed[SRm_HasHighlightColumn])
					writer.WriteOptimized(Remoter.HighlightColumn);
				return writer.ToArray();
			}
		}

		/// <summary>
		/// Mirrors PackRemoter. A missing GUI command or action is set to None, and missing strings
		/// stay null. For example, a message that only carried a highlight column arrives with null
		/// SearchText.
		/// </summary>
		public static SearchRemoting UnpackRemoter(byte[] PackedResult)
		{
			SearchRemoting Remoter = new SearchRemoting();
			using (SimmoTech.Utils.Serialization.SerializationReader reader = new SimmoTech.Utils.Serialization.SerializationReader(PackedResult))
			{
				System.Collections.Specialized.BitVector32 packed = reader.ReadOptimizedBitVector32();
				if (packed[SRm_HasGUIRemote])
					Remoter.GUIRemote = (GUIRemoting)reader.ReadOptimizedInt32();
				else Remoter.GUIRemote = GUIRemoting.None;
				if (packed[SRm_HasAction])
					Remoter.Action = (RequestedAction)reader.ReadOptimizedInt32();
				else Remoter.Action = RequestedAction.None;
				if (packed[SRm_HasActionSubType])
					Remoter.ActionSubType = reader.ReadOptimizedInt32();
				if (packed[SRm_HasSearchText])
					Remoter.SearchText = reader.ReadOptimizedString();
				if (packed[SRm_HasSearchColumn])
					Remoter.SearchColumn = reader.ReadOptimizedString();
				if (packed[SRm_HasHighlightColumn])
					Remoter.HighlightColumn = reader.ReadOptimizedString();
				return Remoter;
			}
		}
		#endregion

		#region Remoting from Application
		/// <summary>
		/// Runs a search-window plugin alongside a host form while the user keeps typing in the
		/// host's text box. The constructor creates four callback channels on the owner form and
		/// loads the plugin with packed settings. ShowDialog then wires text box and form events
		/// and forwards input as packed SearchRemoting messages through the RemoteControl channel
		/// the plugin sends back. It loops on DoEvents until the plugin stops and returns the last
		/// result received. Dispose releases the channels and the plugin container and unhooks the
		/// handlers.
		/// </summary>
		public sealed class ModelessSearchSession : IDisposable, System.Windows.Forms.IWin32Window
		{
			#region class members
			/// <summary>
			/// Reading this property casts the owner form to IPlugin, so ShowDialog requires a form
			/// that implements that interface.
			/// </summary>
			private OfficeKit.Plugin.PluginInterfaces.IPlugin SearchOwner { get { return (OfficeKit.Plugin.PluginInterfaces.IPlugin)this.ownerform; } }
			private System.Windows.Forms.Form ownerform;
			private SearchSettings Settings;
			private OfficeKit.LifetimeServices.PluginContainer<OfficeKit.Plugin.PluginInterfaces.IModelessUIPlugin> PC;
			/// <summary>
			/// Channels created on the owner form; through them the plugin sends results, its
			/// remote-control channel, forwarded keys and its window handle.
			/// </summary>
			private IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<byte[]> ResultNotify;
			private IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<IxvoTia.OfficeKit.Plugin.Communication.ICallbackMessages<byte[]>> RequestRemoteControl;
			private IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<System.Windows.Forms.Keys> GetFocusWithKey;
			/// <summary>
			/// When set, an intermediate result is confirmed with Ok automatically, and ShowDialog
			/// returns at once if a result is already held.
			/// </summary>
			private bool UseAutoOK;
			/// <summary>
			/// Turns forwarded Keys values into the text GetFocusHandlerImp inserts into the search
			/// field.
			/// </summary>
			private System.Windows.Forms.KeysConverter kc = new System.Windows.Forms.KeysConverter();
			private System.Windows.Forms.TextBoxBase SearchTextBox;
			/// <summary>
			/// Caret position and selection length last sent to the search window.
			/// TextBoxSelectionStartChangedHandler compares against them to skip unchanged
			/// positions, and GetFocusHandlerImp restores them before inserting a forwarded key.
			/// </summary>
			private int SelectionStart, SelectionLength;
			/// <summary>
			/// Set by ResultMessageHandler when a result arrives; ShowDialog's loop and its auto-OK
			/// decision read it.
			/// </summary>
			private bool ResultReceived = false;
			private SearchResultInfos Result = new SearchResultInfos();
			/// <summary>
			/// Window handle of the search window, reported by the plugin through GetHWnd and
			/// returned by Handle.
			/// </summary>
			private IntPtr SearchHWnd;
			private IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<IntPtr> GetHWnd;
			/// <summary>
			/// Channel for messages to the search window. It is null until the plugin delivers it
			/// through RequestRemoteControl, and ShowDialog wires the text box only once it is set.
			/// </summary>
			private IxvoTia.OfficeKit.Plugin.Communication.ICallbackMessages<byte[]> RemoteControl;
			// the keys typed after the key that ends the search go to the control that has the focus once it has ended
			private OfficeKit.WinForms.DoEventsKeyPreview KeyPreview;
			#endregion

			/// <summary>
			/// Creates the callback channels bound to the owner form and loads the modeless
			/// search-window plugin with the packed settings and those channels. It hands back
			/// CancelReasonHandler through CancelRequest so that a caller can cancel the search
			/// from outside. The text box events are not wired here but in ShowDialog.
			/// </summary>
			public ModelessSearchSession(System.Windows.Forms.Form SearchOwner, System.Windows.Forms.TextBoxBase SearchTextBox, SearchSettings Settings, bool UseAutoOK, out EventHandler CancelRequest)
			{
				this.ownerform = SearchOwner;
				this.SearchTextBox = SearchTextBox;
				this.Settings = Settings;
				this.UseAutoOK = UseAutoOK;
				this.ResultNotify = new IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<byte[]>(SearchOwner, ResultMessageHandler);
				this.RequestRemoteControl = new IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<IxvoTia.OfficeKit.Plugin.Communication.ICallbackMessages<byte[]>>(SearchOwner, ReceiveRemoteControlHandler);
				this.GetFocusWithKey = new IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<Keys>(SearchOwner, GetFocusHandler);
				this.GetHWnd = new IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<IntPtr>(SearchOwner, GetHWndHandler);
				// The plugin receives the settings as bytes, so changes made to Settings
				// afterwards do not reach it; the loaded instance is wrapped in a container that
				// Dispose releases.
				this.PC = new OfficeKit.LifetimeServices.PluginContainer<OfficeKit.Plugin.PluginInterfaces.IModelessUIPlugin>((MarshalByRefObject)(OfficeKit.RemoteLoader.Loader.GetLocalLoader().CreatePluginInstance(@"KIT.SearchWindow.Modeless", PackSettings(Settings), this.ResultNotify, this.RequestRemoteControl, this.GetFocusWithKey, this.GetHWnd) as OfficeKit.Plugin.PluginInterfaces.IModelessUIPlugin));
				CancelRequest = new EventHandler(CancelReasonHandler);
			}

			/// <summary>
			/// Returns the stored result without running anything when a result has already arrived
			/// and auto-OK is on. Otherwise, if the remote channel exists, it clears an earlier
			/// result and re-subscribes the text box handlers. It then starts the plugin and pumps
			/// messages every 100 ms until the plugin leaves the Running state. The handlers and
			/// click subscriptions are removed in the finally block.
			/// </summary>
			public SearchResultInfos ShowDialog()
			{
				// An owner that implements ISuppressUnFocusRendering is told to suspend that
				// rendering for the whole call and to resume it in the outer finally block.
				if (this.SearchOwner is ISuppressUnFocusRendering)
					((ISuppressUnFocusRendering)this.SearchOwner).SuspendUnfocusRendering(this);
				try
				{
					if (!ResultReceived || !UseAutoOK)
					{
						// Without the remote channel nothing can be sent to the plugin, so the
						// method skips the loop and returns the current result.
						if (RemoteControl != null)
						{
							if (ResultReceived)
							{
								this.ResultReceived = false;
								this.Result = new SearchResultInfos();
							}
							// Each handler is removed before being added, so a repeated ShowDialog
							// on the same session does not subscribe it twice; removing a handler
							// that is not attached has no effect.
							this.SearchTextBox.TextChanged -= new System.EventHandler(this.TextBoxTextChangedHandler);
							this.SearchTextBox.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.TextBoxKeyDownHandler);
							this.SearchTextBox.PreviewKeyDown -= new System.Windows.Forms.PreviewKeyDownEventHandler(this.TextBoxPreviewKeyDownHandler);
							this.SearchTextBox.KeyUp -= new System.Windows.Forms.KeyEventHandler(this.TextBoxSelectionStartChangedHandler);
							this.SearchTextBox.Click -= new System.EventHandler(this.TextBoxSelectionStartChangedHandler);
							this.SearchTextBox.TextChanged += new System.EventHandler(this.TextBoxTextChangedHandler);
							this.SearchTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxKeyDownHandler);
							this.SearchTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.TextBoxPreviewKeyDownHandler);
							this.SearchTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TextBoxSelectionStartChangedHandler);
							this.SearchTextBox.Click += new System.EventHandler(this.TextBoxSelectionStartChangedHandler);
							// Hiding, disabling or reparenting the text box, and closing, moving
							// or resizing the owner form, all route to CancelReasonHandler and
							// cancel the search.
							this.SearchTextBox.VisibleChanged += new System.EventHandler(this.CancelReasonHandler);
							this.SearchTextBox.EnabledChanged += new System.EventHandler(this.CancelReasonHandler);
							this.SearchTextBox.ParentChanged += new System.EventHandler(this.CancelReasonHandler);
							this.ownerform.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CancelReasonHandler);
							this.ownerform.LocationChanged += new System.EventHandler(this.CancelReasonHandler);
							this.ownerform.SizeChanged += new System.EventHandler(this.CancelReasonHandler);

							// The form and every visible control in it get a Click handler that
							// cancels, except for the clicks that CancelReasonHandler recognises
							// as clicks on the search field itself.
							System.Windows.Forms.Control[] Panels = AddClickPanel(ownerform);
							try
							{
								// The text box gets the focus before the plugin starts, so typing
								// keeps going to the host field while the search window is shown.
								if (!SearchTextBox.Focused)
								{
									if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
										System.Diagnostics.Trace.WriteLine(String.Format(@"ShowDialog(): Before SearchTextBox Focus: {0}", DateTime.Now.Millisecond), @"DataBaseSearch.ModelessSearchSession");
									this.SearchTextBox.Focus();
									if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
										System.Diagnostics.Trace.WriteLine(String.Format(@"ShowDialog(): After SearchTextBox Focus-Focused={1}: {0}", DateTime.Now.Millisecond, SearchTextBox.Focused), @"DataBaseSearch.ModelessSearchSession");
								}
								this.PC.Plugin.Start();
								// Sends the initial caret and highlight column. The stored
								// position starts at 0 and 0, so this call sends nothing if the
								// text box caret is also at 0 with no selection.
								TextBoxSelectionStartChangedHandler(null, System.EventArgs.Empty);
								// The key preview is created for the text box and lives only for
								// the loop; the preview key handler calls HoldKeys on it after a
								// finishing key.
								using (this.KeyPreview = new OfficeKit.WinForms.DoEventsKeyPreview(this.SearchTextBox))
								while (this.PC.Plugin.PluginState == OfficeKit.Plugin.HandlingInterfaces.State.Running)
								{
									// DoEvents processes the host form's pending messages between
									// polls; with the 100 ms sleep the loop checks the plugin
									// state about ten times a second.
									System.Windows.Forms.Application.DoEvents();

									System.Threading.Thread.Sleep(100);
									// A result whose action is None is intermediate. With auto-OK
									// the window is told to confirm it with Ok. Without auto-OK it
									// is discarded, so the loop keeps waiting for a final answer.
									if (this.ResultReceived && this.Result.Action == RequestedAction.None && this.UseAutoOK)
										this.RemoteControl.SendMessage(PackRemoter(new SearchRemoting { Action = RequestedAction.Ok }));
									else if (this.ResultReceived && this.Result.Action == RequestedAction.None)
									{
										this.ResultReceived = false;
										this.Result = new SearchResultInfos();
									}
								}
							}
							finally
							{
								// Besides undoing the wiring above, the finally block removes the
								// Leave handler and the owner's VisibleChanged and Click handlers
								// that other paths may have added; removing absent handlers has no
								// effect.
								this.SearchTextBox.TextChanged -= new System.EventHandler(this.TextBoxTextChangedHandler);
								this.SearchTextBox.Leave -= new System.EventHandler(this.CancelReasonHandler);
								this.SearchTextBox.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.TextBoxKeyDownHandler);
								this.SearchTextBox.PreviewKeyDown -= new System.Windows.Forms.PreviewKeyDownEventHandler(this.TextBoxPreviewKeyDownHandler);
								this.SearchTextBox.KeyUp -= new System.Windows.Forms.KeyEventHandler(this.TextBoxSelectionStartChangedHandler);
								this.SearchTextBox.Click -= new System.EventHandler(this.TextBoxSelectionStartChangedHandler);
								this.SearchTextBox.VisibleChanged -= new System.EventHandler(this.CancelReasonHandler);
								this.SearchTextBox.EnabledChanged -= new System.EventHandler(this.CancelReasonHandler);
								this.SearchTextBox.ParentChanged -= new System.EventHandler(this.CancelReasonHandler);
								this.ownerform.FormClosed -= new System.Windows.Forms.FormClosedEventHandler(this.CancelReasonHandler);
								this.ownerform.LocationChanged -= new System.EventHandler(this.CancelReasonHandler);
								this.ownerform.SizeChanged -= new System.EventHandler(this.CancelReasonHandler);
								this.ownerform.VisibleChanged -= new System.EventHandler(this.CancelReasonHandler);
								this.ownerform.Click -= new System.EventHandler(this.CancelReasonHandler);
								RemoveClickPanel(ownerform, Panels);
							}
						}
					}
					// Returns the result last stored, which is the default with action None when
					// no message arrived.
					return this.Result;
				}
				finally
				{
					if (this.SearchOwner is ISuppressUnFocusRendering)
						((ISuppressUnFocusRendering)this.SearchOwner).ResumeUnfocusRendering();
				}
			}

			#region ControlHandling-helper methods
			/// <summary>
			/// Undoes AddClickPanel for exactly the controls collected then, so controls that
			/// became visible in the meantime are not touched.
			/// </summary>
			private void RemoveClickPanel(System.Windows.Forms.Form ownerform, System.Windows.Forms.Control[] Panels)
			{
				foreach (System.Windows.Forms.Control panel in Panels)
					panel.Click -= new System.EventHandler(CancelReasonHandler);
			}
			/// <summary>
			/// Collects the form and its visible descendants depth-first, subscribes each one's
			/// Click to CancelReasonHandler, and returns the list for RemoveClickPanel.
			/// </summary>
			private System.Windows.Forms.Control[] AddClickPanel(System.Windows.Forms.Form ownerform)
			{
				List<System.Windows.Forms.Control> Panels = new List<System.Windows.Forms.Control>();
				Panels.Add(ownerform);
				GetPanels(ownerform, Panels);
				foreach (System.Windows.Forms.Control panel in Panels)
					panel.Click += new System.EventHandler(CancelReasonHandler);
				return Panels.ToArray();
			}
			/// <summary>
			/// A hidden control is skipped together with its whole subtree, because recursion only
			/// continues below visible children.
			/// </summary>
			private void GetPanels(System.Windows.Forms.Control owner, List<System.Windows.Forms.Control> Panels)
			{
				foreach (System.Windows.Forms.Control child in owner.Controls)
				{
					if (child.Visible)
					{
						Panels.Add(child);
						GetPanels(child, Panels);
					}
				}
			}
			#endregion

			#region Remote Service
			/// <summary>
			/// Accepts a result when none is held or the held one has action None, so the first
			/// final answer sticks. For example, after an Ok result, a following Cancel message
			/// does not replace it.
			/// </summary>
			private void ResultMessageHandler(IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<byte[]> sender, byte[] Message)
			{
				if (!ResultReceived || Result.Action == RequestedAction.None)
				{
					Result = UnpackResult(Message);
					if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
						System.Diagnostics.Trace.WriteLine(String.Format(@"ResultMessageHandler: -> ResultMessageReceived: {0}", Result.Action), @"DataBaseSearch.ModelessSearchSession");
					ResultReceived = true;
				}
			}
			/// <summary>
			/// Stores the handle the plugin reports; Handle returns it while the plugin container
			/// exists.
			/// </summary>
			private void GetHWndHandler(IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<IntPtr> sender, IntPtr HWnd)
			{
				if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
					System.Diagnostics.Trace.WriteLine(String.Format(@"GetHWndHandler: -> SearchWindow Handle received: {0}", (int)HWnd), @"DataBaseSearch.ModelessSearchSession");
				this.SearchHWnd = HWnd;
			}
			/// <summary>
			/// The channel arrives from the plugin through a callback; until then the text box
			/// handlers have nothing to send to, and ShowDialog does not wire them.
			/// </summary>
			private void ReceiveRemoteControlHandler(IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<IxvoTia.OfficeKit.Plugin.Communication.ICallbackMessages<byte[]>> sender, OfficeKit.Plugin.Communication.ICallbackMessages<byte[]> Remote)
			{
				if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
					System.Diagnostics.Trace.WriteLine(@"ReceiveRemoteControlHandler: -> RemoteControl received", @"DataBaseSearch.ModelessSearchSession");
				this.RemoteControl = Remote;
			}
			/// <summary>
			/// BeginInvoke queues the real work on the owner form's thread, where the text box may
			/// be changed, and this callback returns without waiting.
			/// </summary>
			private void GetFocusHandler(IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<System.Windows.Forms.Keys> sender, System.Windows.Forms.Keys Key)
			{
				if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
					System.Diagnostics.Trace.WriteLine(String.Format(@"GetFocusHandler: -> invoke Focus-Owner with Keys {0}", Key), @"DataBaseSearch.ModelessSearchSession");
				ownerform.BeginInvoke(new IxvoTia.OfficeKit.Plugin.Communication.CallbackMessageHandler<System.Windows.Forms.Keys>(GetFocusHandlerImp), new object[] { sender, Key });
			}
			/// <summary>
			/// A key other than None is a keystroke forwarded by the search window. The owner form
			/// is activated, its deactivation handlers are armed, and the key is applied to the
			/// text box at the last known caret. With None, the focus stays where it is if the
			/// owner is active and the field focused; otherwise the search is cancelled.
			/// </summary>
			private void GetFocusHandlerImp(IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<System.Windows.Forms.Keys> sender, System.Windows.Forms.Keys Key)
			{
				if (Key != Keys.None)
				{
					if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
						System.Diagnostics.Trace.WriteLine(String.Format(@"GetFocusHandlerImp: -> key [{0}] causes reactivate/focus search-text", Key), @"DataBaseSearch.ModelessSearchSession");
					if (System.Windows.Forms.Form.ActiveForm != ownerform)
						ownerform.Activate();

					// leaving notifications
					ownerform.Deactivate -= new EventHandler(OwnerFormDeactivateHander);
					ownerform.Deactivate += new EventHandler(OwnerFormDeactivateHander);
					ownerform.LostFocus -= new EventHandler(OwnerFormDeactivateHander);
					ownerform.LostFocus += new EventHandler(OwnerFormDeactivateHander);

					// The converter yields a single character for plain letter and digit keys and
					// a longer name for other keys such as Back, which selects the branch below.
					string KeyText = this.kc.ConvertToString(Key);
					// The caret last reported to the search window is restored, so the key lands
					// where the user left off.
					this.SearchTextBox.Select(SelectionStart, SelectionLength);
					// A single-character name replaces the current selection and is lowercased
					// unless the Shift bit is set; for example, Keys.A inserts a.
					if (KeyText.Length == 1)
						this.SearchTextBox.SelectedText = (Key & Keys.Shift) == Keys.Shift ? KeyText : KeyText.ToLower();
					else
					{
						switch (Key)
						{
							// Back removes the character before the caret when nothing is selected
							// and does nothing at position 0; with a selection it removes the
							// selection. For example, "Meyr" with the caret at 4 becomes "Mey".
							case Keys.Back:
								if (this.SearchTextBox.SelectionLength == 0)
								{
									if (this.SearchTextBox.SelectionStart <= 0)
										break;
									this.SearchTextBox.Select(this.SearchTextBox.SelectionStart - 1, 1);

									this.SearchTextBox.SelectedText = string.Empty;
								}
								else this.SearchTextBox.SelectedText = string.Empty;
								break;
							// Delete removes the character after the caret, or nothing when the
							// caret is at the end of the text, or the selection if there is one.
							case Keys.Delete:
								if (this.SearchTextBox.SelectionLength == 0)
								{
									if (this.SearchTextBox.SelectionStart >= this.SearchTextBox.Text.Length)
										break;
									this.SearchTextBox.SelectionLength = 1;
									this.SearchTextBox.SelectedText = string.Empty;
								}
								else this.SearchTextBox.SelectedText = string.Empty;
								break;
							case Keys.Space:
								this.SearchTextBox.SelectedText = " ";
								break;
							// Left moves the caret one place back, never below 0, and drops any
							// selection.
							case Keys.Left:
								this.SearchTextBox.Select(System.Math.Max(0, this.SearchTextBox.SelectionStart - 1), 0);
								break;
							// Right moves to the end of the selection or one place forward,
							// whichever is further, capped at the text length. For example, caret
							// 2 with a selection of 3 in a ten-character text goes to 5.
							case Keys.Right:
								this.SearchTextBox.Select(System.Math.Min(this.SearchTextBox.Text.Length, System.Math.Max(this.SearchTextBox.SelectionStart + this.SearchTextBox.SelectionLength, this.SearchTextBox.SelectionStart + 1)), 0);
								break;
						}
						// Caret moves raise no TextChanged, so the new position is reported here;
						// text edits above also report through TextChanged.
						TextBoxSelectionStartChangedHandler(this.SearchTextBox, System.EventArgs.Empty);
					}

					// leaving notifications
					SearchTextBox.Leave -= new System.EventHandler(this.CancelReasonHandler);
					SearchTextBox.Leave += new System.EventHandler(this.CancelReasonHandler);
				}
				else if (System.Windows.Forms.Form.ActiveForm == ownerform && SearchTextBox.Focused)
				{
					if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
						System.Diagnostics.Trace.WriteLine(@"GetFocusHandlerImp: -> focus search-text", @"DataBaseSearch.ModelessSearchSession");
					// The focus is already in place, so only the Deactivate and Leave handlers are
					// re-armed, each removed first to avoid a double subscription.
					ownerform.Deactivate -= new EventHandler(OwnerFormDeactivateHander);
					ownerform.Deactivate += new EventHandler(OwnerFormDeactivateHander);
					SearchTextBox.Leave -= new System.EventHandler(this.CancelReasonHandler);
					SearchTextBox.Leave += new System.EventHandler(this.CancelReasonHandler);
				}
				else
				{
					if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
						System.Diagnostics.Trace.WriteLine(@"GetFocusHandlerImp: -> cancel search: focus lost!", @"DataBaseSearch.ModelessSearchSession");
					// There is neither a key nor an active, focused field, so the search is
					// cancelled through the same path as a click elsewhere.
					CancelReasonHandler(null, System.EventArgs.Empty);
				}
			}
			#endregion

			#region textbox event handling
			/// <summary>
			/// Reports the caret first and then sends the whole current text, so each edit causes
			/// up to two messages to the search window.
			/// </summary>
			private void TextBoxTextChangedHandler(object sender, System.EventArgs e)
			{
				TextBoxSelectionStartChangedHandler(null, System.EventArgs.Empty);
				this.RemoteControl.SendMessage(PackRemoter(new SearchRemoting { SearchText = SearchTextBox.Text }));
			}

			/// <summary>
			/// Translates navigation keys into GUI commands and finishing keys into actions. Tab,
			/// Return, Escape and Ctrl+N send their action at once and call HoldKeys on the key
			/// preview. Ctrl with Tab or Return also clears the grid selection while confirming
			/// with Ok. Keys without a mapping send nothing.
			/// </summary>
			private void TextBoxPreviewKeyDownHandler(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
			{
				GUIRemoting gr = GUIRemoting.None;
				// KeyData includes the modifiers, so Up and Shift+Up reach different cases.
				switch (e.KeyData)
				{
					case Keys_GridDown:
						gr = GUIRemoting.GridSelection_Down;
						break;
					case Keys_GridUp:
						gr = GUIRemoting.GridSelection_Up;
						break;
					case Keys_GridTop:
						gr = GUIRemoting.GridSelection_Top;
						break;
					case Keys_GridBottom:
						gr = GUIRemoting.GridSelection_Bottom;
						break;
					case Keys_GridUpSelected:
						gr = GUIRemoting.GridSelection_Up | GUIRemoting.MoveInsideSelectionOnly;
						break;
					case Keys_GridDownSelected:
						gr = GUIRemoting.GridSelection_Down | GUIRemoting.MoveInsideSelectionOnly;
						break;
					case Keys_GridTopSelected:
						gr = GUIRemoting.GridSelection_Top | GUIRemoting.MoveInsideSelectionOnly;
						break;
					case Keys_GridBottomSelected:
						gr = GUIRemoting.GridSelection_Bottom | GUIRemoting.MoveInsideSelectionOnly;
						break;
					case Keys_GridLeft:
						gr = GUIRemoting.GridSelection_Left;
						break;
					case Keys_GridRight:
						gr = GUIRemoting.GridSelection_Right;
						break;
					// Ctrl+Delete clears the grid selection without sending an action.
					case Keys.Delete | Keys.Control:
						gr = GUIRemoting.GridSelection_None;
						break;
					case Keys.Tab | Keys.Control:
					case Keys.Return | Keys.Control:
						this.RemoteControl.SendMessage(PackRemoter(new SearchRemoting { GUIRemote = GUIRemoting.GridSelection_None, Action = RequestedAction.Ok }));
						// KeyPreview is null until ShowDialog's loop first creates it, hence the
						// null-conditional call.
						this.KeyPreview?.HoldKeys();
						return;
					case Keys.Tab:
					case Keys.Return:
						this.RemoteControl.SendMessage(PackRemoter(new SearchRemoting { Action = RequestedAction.Ok }));
						this.KeyPreview?.HoldKeys();
						return;
					case Keys.Escape:
						this.RemoteControl.SendMessage(PackRemoter(new SearchRemoting { Action = RequestedAction.Cancel }));
						this.KeyPreview?.HoldKeys();
						return;
					case Keys_CmdNew:
						this.RemoteControl.SendMessage(PackRemoter(new SearchRemoting { Action = RequestedAction.New }));
						this.KeyPreview?.HoldKeys();
						return;
				}
				if (gr != GUIRemoting.None)
					this.RemoteControl.SendMessage(PackRemoter(new SearchRemoting { GUIRemote = gr }));
			}
			/// <summary>
			/// Marks the keys that the preview handler maps as handled and suppresses their key
			/// press, so the text box neither moves its caret nor inserts a character; Tab is not
			/// in this list. For other keys the caret report is queued with BeginInvoke, so it runs
			/// after the text box has applied the key.
			/// </summary>
			private void TextBoxKeyDownHandler(object sender, System.Windows.Forms.KeyEventArgs e)
			{
				switch (e.KeyData)
				{
					case Keys_GridDown:
					case Keys_GridUp:
					case Keys.Return:
					case Keys_GridTop:
					case Keys_GridBottom:
					case Keys_GridTopSelected:
					case Keys_GridBottomSelected:
					case Keys_GridUpSelected:
					case Keys_GridDownSelected:
					case Keys.Escape:
					case Keys_GridLeft:
					case Keys_GridRight:
					case Keys.Return | Keys.Control:
					case Keys.Delete | Keys.Control:
					case Keys_CmdNew:
						e.Handled = e.SuppressKeyPress = true;
						return;
				}
				this.SearchTextBox.BeginInvoke(new System.Windows.Forms.KeyEventHandler(TextBoxSelectionStartChangedHandler), new object[] { sender, e });
			}

			/// <summary>
			/// Sends the column to highlight whenever the caret or selection differ from the last
			/// values sent; in ComboBox behaviour it also sends the text. An unchanged position
			/// sends nothing.
			/// </summary>
			private void TextBoxSelectionStartChangedHandler(object sender, System.EventArgs e)
			{
				if (this.SelectionStart == this.SearchTextBox.SelectionStart && this.SelectionLength == this.SearchTextBox.SelectionLength)
					return;
				this.SelectionStart = this.SearchTextBox.SelectionStart;
				this.SelectionLength = this.SearchTextBox.SelectionLength;

				// SelectedColumn is read as a comma list that matches comma-separated parts of the
				// typed text; the column to highlight is the one for the part holding the caret.
				// For example, with columns "Name,City" and text "Mey,Ber" and the caret at 5, the
				// comma at 3 is before the caret, so City is highlighted. A null SelectedColumn
				// counts as empty.
				string[] Columns = (this.Settings.SelectedColumn ?? string.Empty).Split(new char[] { ',' });
				// The first column is the fallback. Split always returns at least one element, so
				// with no columns configured the highlight is an empty string.
				string HighlightColumn = Columns.Length > 0 ? Columns[0] : string.Empty;
				int nextColumn = 0, nextSep = this.SearchTextBox.Text.IndexOf(',');
				// The loop walks the commas of the text. While a comma lies before the caret and
				// more columns remain, the highlight moves to the next column. When no further
				// comma exists, it takes the column at the current index and stops. With caret 2
				// in "Mey,Ber" the first comma lies after the caret, so the first column stays
				// highlighted.
				for (; (nextSep == -1 && nextColumn < Columns.Length) || (nextSep < this.SelectionStart && nextColumn < Columns.Length - 1); nextSep = this.SearchTextBox.Text.IndexOf(',', nextSep + 1))
				{
					if (nextSep == -1)
					{
						HighlightColumn = Columns[nextColumn++];
						break;
					}
					else HighlightColumn = Columns[++nextColumn];
				}

				// Spaces around a column name are trimmed, so "Name, City" behaves like
				// "Name,City".
				SearchRemoting remote = new SearchRemoting { HighlightColumn = HighlightColumn.Trim() };
				// Only ComboBox behaviour adds the current text to the caret report.
				if (this.Settings.SearchBehavior == SearchSettings.Behavior.ComboBox)
					remote.SearchText = this.SearchTextBox.Text;
				this.RemoteControl.SendMessage(PackRemoter(remote));
			}

			/// <summary>
			/// In ComboBox behaviour a click in the search field resends the caret and the whole
			/// text; other behaviours ignore the click.
			/// </summary>
			private void HandleSearchTextBoxClick()
			{
				if (Settings.SearchType == SearchSettings.Behavior.ComboBox)
					TextBoxTextChangedHandler(null, null);
			}

			#endregion

			#region Cleanup helpers
			/// <summary>
			/// Shared handler for every event that should end the search. It cancels unless the
			/// event is a mouse click on the search field itself, either directly or on the grid
			/// cell whose editing control is the search text box. Before sending Cancel it detaches
			/// itself from the field's Leave event, so a later leave does not send a second cancel.
			/// </summary>
			private void CancelReasonHandler(object sender, System.EventArgs e)
			{
				// handle different click-cases and do not cancel them
				System.Windows.Forms.DataGridView grid;
				System.Windows.Forms.DataGridView.HitTestInfo hitTest;
				System.Windows.Forms.MouseEventArgs mea;
				if (sender is System.Windows.Forms.DataGridView && e is System.Windows.Forms.MouseEventArgs)
				{
					grid = (System.Windows.Forms.DataGridView)sender;
					if (object.ReferenceEquals(grid.EditingControl, SearchTextBox))
					{
						mea = (System.Windows.Forms.MouseEventArgs)e;
						hitTest = grid.HitTest(mea.X, mea.Y);

						// Only a click on the grid's current cell, the one holding the search
						// editor, counts as a click on the search field; a click on any other cell
						// cancels.
						if (hitTest.ColumnIndex == grid.CurrentCellAddress.X && hitTest.RowIndex == grid.CurrentCellAddress.Y)
						{
							HandleSearchTextBoxClick();
							return;
						}
					}
				}
				else if (object.ReferenceEquals(sender, SearchTextBox) && e is System.Windows.Forms.MouseEventArgs)
				{
					HandleSearchTextBoxClick();
					return;
				}

				//Click auf anderem Control als Suchfeld // close by cancel
				ownerform.Deactivate -= new EventHandler(CancelReasonHandler);
				this.SearchTextBox.Leave -= new System.EventHandler(this.CancelReasonHandler);

				this.RemoteControl.SendMessage(PackRemoter(new SearchRemoting { Action = RequestedAction.Cancel }));
			}
			/// <summary>
			/// Sends the CancelOnInactive GUI command, not a Cancel action, when the owner form
			/// deactivates or loses focus.
			/// </summary>
			private void OwnerFormDeactivateHander(object sender, System.EventArgs e)
			{
				this.RemoteControl.SendMessage(PackRemoter(new SearchRemoting { GUIRemote = GUIRemoting.CancelOnInactive }));
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
			/// <summary>
			/// Makes Dispose idempotent; a second call returns at once.
			/// </summary>
			private bool Disposed;
			/// <summary>
			/// Runs once. On explicit disposal it disposes the four channels and then the plugin
			/// container, unhooks the key and text handlers and the owner's deactivation handlers,
			/// and clears every reference. When called from the finalizer it only attempts the
			/// event removals.
			/// </summary>
			private void Dispose(bool disposing)
			{
				if (Disposed)
					return;
				this.Disposed = true;
				if (disposing)
				{
					this.GetFocusWithKey.Dispose();
					this.GetFocusWithKey = null;
					this.RequestRemoteControl.Dispose();
					this.RequestRemoteControl = null;
					this.ResultNotify.Dispose();
					this.ResultNotify = null;
					this.GetHWnd.Dispose();
					this.GetHWnd = null;
					this.PC.Dispose();
					this.PC = null;
					this.SearchTextBox.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.TextBoxKeyDownHandler);
					this.SearchTextBox.PreviewKeyDown -= new System.Windows.Forms.PreviewKeyDownEventHandler(this.TextBoxPreviewKeyDownHandler);
					this.SearchTextBox.TextChanged -= new System.EventHandler(this.TextBoxTextChangedHandler);
					this.SearchTextBox.Leave -= new System.EventHandler(this.CancelReasonHandler);
					this.SearchTextBox = null;
					this.ownerform.Deactivate -= new System.EventHandler(this.OwnerFormDeactivateHander);
					this.ownerform.LostFocus -= new System.EventHandler(this.OwnerFormDeactivateHander);
					this.ownerform = null;
					this.kc = null;
					this.RemoteControl = null;
					this.Settings = null;
					return;
				}

				#region Unlikely case for no dispose, but deadlock!
				// use all those tries to ensure deleting of search-events,
				// because if not, the GC may impose event-handler to Office
				// and then will keep too many control references
				try
				{
					this.SearchTextBox.PreviewKeyDown -= new System.Windows.Forms.PreviewKeyDownEventHandler(this.TextBoxPreviewKeyDownHandler);
				}
				catch { }
				try
				{
					this.SearchTextBox.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.TextBoxKeyDownHandler);
				}
				catch { }
				try
				{
					this.SearchTextBox.TextChanged -= new System.EventHandler(this.TextBoxTextChangedHandler);
				}
				catch { }
				try
				{
					this.SearchTextBox.Leave -= new System.EventHandler(this.CancelReasonHandler);
				}
				catch { }
				try
				{
					this.ownerform.Deactivate -= new System.EventHandler(this.CancelReasonHandler);
				}
				catch { }
				try
				{
					this.ownerform.LostFocus -= new System.EventHandler(this.OwnerFormDeactivateHander);
				}
				catch { }
				#endregion
			}

			/// <summary>
			/// Runs only when Dispose was not called and passes false, so the managed channels and
			/// container are not touched from the finalizer thread.
			/// </summary>
			~ModelessSearchSession()
			{
				Dispose(false);
			}
			#endregion

			/// <summary>
			/// Implements IWin32Window so the session can be used as a window owner. It returns
			/// zero once the plugin container is gone; otherwise it returns the handle reported by
			/// the plugin, which is zero until GetHWndHandler runs.
			/// </summary>
			public IntPtr Handle
			{
				get
				{
					if (this.PC == null || this.PC.Plugin == null)
						return IntPtr.Zero;
					return this.SearchHWnd;
				}
			}
		}
		#endregion
		#endregion
		#endregion

		#region Test
		/// <summary>
		/// One message from the text box to the search window. Default fields mean nothing to send,
		/// because PackRemoter skips None, zero and null values.
		/// </summary>
		public struct SearchRemoting
		{
			public RequestedAction Action;
			public int ActionSubType;
			public GUIRemoting GUIRemote;
			public string SearchText, SearchColumn, HighlightColumn;
		}
		/// <summary>
		/// Answers and requests exchanged with the search window, packed as ints. The aliases share
		/// the values of New through Cancel, so the further members continue from Cancel: Search is
		/// 6 and Autosearch is 24. Inserting or reordering members shifts these values.
		/// </summary>
		public enum RequestedAction
		{
			None, New, Edit, Delete, Ok, Cancel,
			// Names the search window and its callers use for the same answers.
			SingleRecordSelect = Ok, SelectionMade = Ok, Select = Ok, HaveSelection = Ok, Fertig = Ok, ReturnResult = Ok, ContinueOperation = Ok,
			CreateNewRecord = New, EditRecord = Edit, DeleteRecord = Delete, Abort = Cancel,
			// Further answers of particular searches.
			Search, Preview, Export, Ignore_AlreadyExists, CancelAutoAssignment,
			NoResult, ReturnBoolean, ReturnDBValue, ReturnList, ExecutedByTrigger,
			SearchstringNotFound, SearchstringGoToList, SearchWithoutList, SearchLoad, SearchExcact, SearchCall,
			LoadFullDataSet, DBSearchInstead, Autosearch
		}
		/// <summary>
		/// Answer of a search window. As a struct it is copied on assignment, but its data set,
		/// arrays and remote call remain shared references. The default value has Action None,
		/// while an unpacked result without an action bit gets Cancel.
		/// </summary>
		public struct SearchResultInfos
		{
			public System.Data.DataSet ResultSet;
			public RequestedAction Action;
			public int ActionSubType;
			public SimmoTech.Utils.Serialization.IOwnedDataSerializable ExtraControlResult;
			public RemoteSearchSessionCall RemoteCall;
			public byte[] SearchDialogMemento;
			public byte[] ExtraViewMemento;
			public string SearchText, SearchColumn;
			public bool InitWithFullSet;
			/// <param name="Sortstring">Die Sortierstring als Kopie, die anzuzeigen ist (Wichtig!)</param>
			public string SortString;
		}

		#endregion

		#region Session-Handling
		/// <summary>
		/// First table of the data set loaded by an Initialize call. DoSearch with a null condition
		/// falls back to its data set, and DoSearch avoids cleaning it when it replaces the current
		/// result.
		/// </summary>
		private System.Data.DataTable InitTable;
		private IxvoTia.OfficeKit.Plugin.DbManager.ISession SearchSession;
		/// <summary>
		/// Current result set; its first table is what SearchResultDisplay exposes.
		/// </summary>
		private System.Data.DataSet SearchResult;
		/// <summary>
		/// The column-description delegate is required and checked. The session is stored without a
		/// check and is used for every query and as the key of the static cache.
		/// </summary>
		public DataBaseSearch(IxvoTia.OfficeKit.Plugin.DbManager.ISession SearchSession, GetColumnDescriptionDelegate GetColumnDescriptionHandler)
		{
			if (GetColumnDescriptionHandler == null)
				throw new ArgumentNullException(@"GetColumnDescriptionHandler", "Ein Delegate zur Ermittlung der FilterColumns muss angegeben werden!");
			this.SearchSession = SearchSession;
			this.GetColumnDescription = GetColumnDescriptionHandler;
		}
		/// <summary>
		/// Loads everything the TRUE condition matches and keeps it as the initial table; this path
		/// neither reads nor fills the cache.
		/// </summary>
		public void InitializeGetAll()
		{
			DoSearch(Data.Conditions.Objects.CONST_LITERAL.TRUE_BOOL);
			InitTable = SearchResultDisplay;
		}
		/// <summary>
		/// Reuses the data set cached for this session if there is one. Otherwise it queries with
		/// the FALSE condition, which matches no rows and so yields the result structure, and
		/// caches that data set. The cache is static and keyed by session, so all DataBaseSearch
		/// instances on the same session share the data set.
		/// </summary>
		public void Initialize()
		{
			if (InitFromCache())
				return;
			DoSearch(Data.Conditions.Objects.CONST_LITERAL.FALSE_BOOL);
			InitTable = SearchResultDisplay;
			// The dictionary is only touched under its own lock; two instances that both missed
			// the cache may both query, and the later one's data set replaces the earlier entry.
			lock (InitCache)
				InitCache[SearchSession] = InitTable.DataSet;
		}

		#region Initialcaching
		/// <summary>
		/// Process-wide cache guarded by locking the dictionary itself; Cleanup leaves any data set
		/// found here untouched so that other instances can keep using it.
		/// </summary>
		private static System.Collections.Generic.Dictionary<IxvoTia.OfficeKit.Plugin.DbManager.ISession, System.Data.DataSet> InitCache = new Dictionary<IxvoTia.OfficeKit.Plugin.DbManager.ISession, System.Data.DataSet>();
		/// <summary>
		/// On a hit, the cached data set becomes both the current result and the initial table, the
		/// column description is built if none exists, and the refresh event is raised. All of this
		/// happens while the cache lock is held, so event handlers run under it.
		/// </summary>
		private bool InitFromCache()
		{
			System.Data.DataSet ds;
			lock (InitCache)
			{
				if (InitCache.TryGetValue(SearchSession, out ds))
				{
					this.SearchResult = ds;
					InitTable = SearchResultDisplay;
					#region update contents & view
					if (this._SearchColumnDescription == null)
						TryCreateSearchColumnDescription();
					OnRefreshSearchResultBinding(EventArgs.Empty);
					#endregion
					return true;
				}
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Loads the rows matching the given condition as the initial table; a null condition makes
		/// DoSearch fall back to InitTable, which must then already exist.
		/// </summary>
		public void Initialize(Data.Conditions.SqlConditionObject<bool> Preselect)
		{
			DoSearch(Preselect);
			this.InitTable = this.SearchResultDisplay;
		}
		/// <summary>
		/// Loads the row with the given key, ANDed with the preselect when IsNullOrTRUE rejects it.
		/// For example, key 42 with a TRUE preselect queries only the key field equal to 42.
		/// </summary>
		public void Initialize(Data.Conditions.Objects.FULLYQUALIFIEDFIELD<int> PrimaryKeyField, int PrimaryKey, Data.Conditions.SqlConditionObject<bool> Preselect)
		{
			if (Data.Conditions.SqlConditionObject<bool>.IsNullOrTRUE(Preselect))
				DoSearch(new Data.Conditions.Compare.EQUAL<int>(PrimaryKeyField, new Data.Conditions.Objects.LITERAL<int>(PrimaryKey)));
			else DoSearch(new Data.Conditions.Logic.AND(new Data.Conditions.Compare.EQUAL<int>(PrimaryKeyField, new Data.Conditions.Objects.LITERAL<int>(PrimaryKey)), Preselect));
			this.InitTable = this.SearchResultDisplay;
		}

		/// <summary>
		/// Name of the int column added to tables of a minimized data set; it records the order of
		/// the selected rows.
		/// </summary>
		public const string SearchSortColumnName = "__SearchSort";

		/// <summary>
		/// Queries the session with the condition, or with a null condition reuses the initial
		/// table's data set. It then builds the column description if missing and raises
		/// RefreshSearchResultBinding. The previous result is cleaned only afterwards, and only
		/// when it differs from both the new result and the initial data set, so bindings switch
		/// before the old data is released.
		/// </summary>
		public void DoSearch(Data.Conditions.SqlConditionObject<bool> SearchCondition)
		{
			System.Data.DataSet OldResult = SearchResult;
			if (SearchCondition != null)
				SearchResult = SearchSession.GetDataSet(SearchCondition, null);
			else SearchResult = InitTable.DataSet;
			if (this._SearchColumnDescription == null)
				TryCreateSearchColumnDescription();
			OnRefreshSearchResultBinding(EventArgs.Empty);
			if (OldResult != null && SearchResult != OldResult && InitTable.DataSet != OldResult)
				CleanDS(OldResult);
		}

		#region Search-Results
		public event EventHandler RefreshSearchResultBinding;
		protected virtual void OnRefreshSearchResultBinding(EventArgs e)
		{
			if (RefreshSearchResultBinding != null)
				RefreshSearchResultBinding(this, e);
		}
		/// <summary>
		/// The first table of the current result, or null before any search has run.
		/// </summary>
		public System.Data.DataTable SearchResultDisplay
		{ get { return SearchResult == null ? null : SearchResult.Tables[0]; } }
		/// <summary>
		/// Switches the current result to the initial data set without raising the refresh event;
		/// returns false when no initial table exists.
		/// </summary>
		public bool SetInitTableAsSearchResultDisplay()
		{
			if (this.InitTable == null)
				return false;
			SearchResult = this.InitTable.DataSet;
			return true;
		}
		#endregion
		#region Search-FilterColumns
		/// <summary>
		/// Built lazily from the current result through the delegate; stays null while no search
		/// has run.
		/// </summary>
		public System.Data.DataTable SearchColumnDescription
		{
			get
			{
				if (_SearchColumnDescription == null)
					TryCreateSearchColumnDescription();
				return _SearchColumnDescription;
			}
		}
		private System.Data.DataTable _SearchColumnDescription = null;
		/// <summary>
		/// Names of the columns inside the description table, replaced by whatever the delegate
		/// returns. They are static, so each description build overwrites the names that
		/// CreateFilter and Parse read for every instance.
		/// </summary>
		private static string _ColumnDisplay = "Disp";
		private static string _ColumnName = "Nam";
		private static string _ColumnType = "Tp";
		/// <summary>
		/// Does nothing without a result. Otherwise it asks the delegate for the description table
		/// and the three column names, then raises RefreshSearchColumnDescriptionBinding.
		/// </summary>
		private void TryCreateSearchColumnDescription()
		{
			if (SearchResult == null)
				return;
			#region create description
			this._SearchColumnDescription = GetColumnDescription(SearchResult, out _ColumnDisplay, out _ColumnName, out _ColumnType);
			if (this.RefreshSearchColumnDescriptionBinding != null)
				this.RefreshSearchColumnDescriptionBinding(this, System.EventArgs.Empty);
			#endregion
		}

		public event EventHandler RefreshSearchColumnDescriptionBinding;
		private GetColumnDescriptionDelegate GetColumnDescription;
		/// <summary>
		/// Given a result data set, returns a table describing its searchable columns and names the
		/// three columns of that table that hold the display name, the column name and the Type.
		/// </summary>
		public delegate System.Data.DataTable GetColumnDescriptionDelegate(System.Data.DataSet ResultDataSetStructure, out string ColumnName_DisplayName, out string ColumnName_Name, out string ColumnName_Type);
		#endregion
		#endregion

		#region Dataset Filtering
		/// <summary>
		/// Comparison used for each column filter; Parse accepts LIKE and NOT_LIKE only on string
		/// columns.
		/// </summary>
		public enum FilterFilters
		{
			EQUAL, LIKE, NOT_LIKE
		}

		/// <summary>
		/// Gets the resolution of the result aliases to their database fields.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, string> GetAliasResolve()
		{
			// Resolves against the current display table, so the mapping reflects the latest
			// search.
			return IxvoTia.OfficeKit.Plugin.DbManager.GetAliasToDbFieldDictionary(SearchSession, SearchResultDisplay);
		}

		/// <summary>
		/// Builds one condition per filter pair and joins them with ALL when MatchAll is set,
		/// otherwise with ANY. A pair whose value is itself a pair array becomes a nested filter
		/// with MatchAll inverted, so the levels alternate between all and any. Pairs with null
		/// values are skipped, and an empty list yields ALL or ANY over no conditions.
		/// </summary>
		public static Data.Conditions.SqlConditionObject<bool> CreateFilter(KeyValuePair<System.Data.DataRow, object>[] EqualityList, bool MatchAll, FilterFilters Mode, bool useParameters, System.Collections.Generic.Dictionary<string, string> AliasToField)
		{
			Type FULLYQUALIFIEDfieldType = typeof(Data.Conditions.Objects.FULLYQUALIFIEDFIELD<>);
			Type DBfieldType = typeof(Data.Conditions.Objects.DBFIELD<>);
			// PARAMETER or LITERAL is chosen once and wraps every compared value below.
			Type LiteralParameterType = useParameters ? typeof(Data.Conditions.Objects.PARAMETER<>) : typeof(Data.Conditions.Objects.LITERAL<>);

			Type RelationType;
			// EQUAL is generic and closed per column type below, while LIKE and NOTLIKE are used
			// as they are; any other mode falls back to EQUAL.
			switch (Mode)
			{
				case FilterFilters.EQUAL:
				default:
					RelationType = typeof(Data.Conditions.Compare.EQUAL<>);
					break;
				case FilterFilters.LIKE:
					RelationType = typeof(Data.Conditions.Compare.LIKE);
					break;
				case FilterFilters.NOT_LIKE:
					RelationType = typeof(Data.Conditions.Compare.NOTLIKE);
					break;
			}

			System.Collections.Generic.List<Data.Conditions.SqlConditionObject<bool>> Filters = new System.Collections.Generic.List<Data.Conditions.SqlConditionObject<bool>>(EqualityList.Length);
			foreach (KeyValuePair<System.Data.DataRow, object> FilterPair in EqualityList)
				if (FilterPair.Value != null)
				{
					if (FilterPair.Value is KeyValuePair<System.Data.DataRow, object>[])
						Filters.Add(CreateFilter((KeyValuePair<System.Data.DataRow, object>[])FilterPair.Value, !MatchAll, Mode, useParameters, AliasToField));
					else
					{
						// The description row's type column selects the path: a value of exactly
						// that type is compared directly, and anything else goes to the
						// column-format branch below.
						Type type = (Type)FilterPair.Key[_ColumnType];
						if (type == FilterPair.Value.GetType())
						{
							#region calculate columns
							Type NamedFieldObject = LiteralParameterType.MakeGenericType(type);
							Type fType = RelationType.IsGenericTypeDefinition ? RelationType.MakeGenericType(type) : RelationType;
							string ColumnName = (string)FilterPair.Key[_ColumnName];
							string FieldDescription;
							// Without an alias the column name is bracketed. A dotted field
							// description becomes a qualified table and field pair, and anything
							// else becomes a plain field. For example, an alias City resolving to
							// Addr.City gives table Addr and field City, while an unmapped City
							// becomes the field [City]; parts after a second dot are ignored.
							if (AliasToField == null || !AliasToField.TryGetValue(ColumnName, out FieldDescription))
								FieldDescription = String.Format(@"[{0}]", ColumnName);
							string[] FieldClasses = FieldDescription.Split(new char[] { '.' });
							Data.Conditions.SqlConditionObject FieldObject;
							if (FieldClasses.Length > 1)
							{
								Type NamedFieldType = FULLYQUALIFIEDfieldType.MakeGenericType(type);
								FieldObject = (Data.Conditions.SqlConditionObject)Activator.CreateInstance(NamedFieldType, new object[] { FieldClasses[0], FieldClasses[1] });
							}
							else
							{
								Type NamedFieldType = DBfieldType.MakeGenericType(type);
								FieldObject = (Data.Conditions.SqlConditionObject)Activator.CreateInstance(NamedFieldType, new object[] { FieldDescription });
							}

							Data.Conditions.SqlConditionObject pairObject = (Data.Conditions.SqlConditionObject)Activator.CreateInstance(NamedFieldObject, new object[] { FilterPair.Value });
							// The relation object is created by reflection with the field and the
							// value as constructor arguments, so each relation type must offer
							// that two-argument constructor.
							Data.Conditions.SqlConditionObject<bool> Filter = (Data.Conditions.SqlConditionObject<bool>)Activator.CreateInstance(fType, new object[] { FieldObject, pairObject });

							// A lone * or %, ignoring surrounding spaces, widens the filter. Under
							// LIKE the field may also be null, under NOT_LIKE it must also be not
							// null, and EQUAL keeps the plain comparison.
							if (FilterPair.Value is string)
								if (((string)FilterPair.Value).Trim().Equals("*") || ((string)FilterPair.Value).Trim().Equals("%"))
								{
									Type orType = null, matchTypeType = null;
									switch (Mode)
									{
										case FilterFilters.EQUAL:
											break;
										case FilterFilters.LIKE:
											orType = typeof(Data.Conditions.Logic.OR);
											matchTypeType = typeof(Data.Conditions.Compare.ISNULL<>).MakeGenericType(type);
											break;
										case FilterFilters.NOT_LIKE:
											orType = typeof(Data.Conditions.Logic.AND);
											matchTypeType = typeof(Data.Conditions.Compare.NOTNULL<>).MakeGenericType(type);
											break;
									}
									if (orType != null)
										Filter = (Data.Conditions.SqlConditionObject<bool>)Activator.CreateInstance(orType, Filter, Activator.CreateInstance(matchTypeType, FieldObject));
								}
							Filters.Add(Filter);
							#endregion
						}
						else
						{
							// The column name is parsed for a display format; only percent columns
							// with string input produce a filter, and every other format adds
							// nothing for this pair.
							DataColumnParser.DataColumnParseResult pr = new DataColumnParser.DataColumnParseResult((string)FilterPair.Key[_ColumnName]);
							var columnType = pr.GridColumnType;
							#region switch (columnType)
							switch (columnType)
							{
								case DataColumnParser.ColumnTypes.Percent:
									if (FilterPair.Value is string)
									{
										double _literalValue = 0;
										// The input is stripped of a [%] marker and of one
										// trailing and one leading star, which are remembered. A
										// number that does not parse becomes 0. For example,
										// "*12*" gives 12 with stars on both sides.
										string str = ((string)FilterPair.Value).Replace("[%]", string.Empty).Trim();
										bool appendAny = str.Length > 0 ? str[str.Length - 1].Equals('*') : false;
										if (appendAny)
											str = str.Substring(0, str.Length - 1);
										bool prependAny = str.Length > 0 ? str[0].Equals('*') : false;
										if (prependAny)
											str = str.Substring(1);
										double.TryParse(str, out _literalValue);
										Type literalType = LiteralParameterType.MakeGenericType(typeof(double));
										Type fieldType = RelationType.IsGenericTypeDefinition ? RelationType.MakeGenericType(typeof(string)) : RelationType;
										string ColumnName = (string)FilterPair.Key[_ColumnName];
										string FieldDescription;
										if (AliasToField == null || !AliasToField.TryGetValue(ColumnName, out FieldDescription))
											FieldDescription = String.Format(@"[{0}]", ColumnName);
										string[] FieldClasses = FieldDescription.Split(new char[] { '.' });
										Data.Conditions.SqlConditionObject<double> FieldObject;
										if (FieldClasses.Length > 1)
										{
											Type NamedFieldType = FULLYQUALIFIEDfieldType.MakeGenericType(type);
											FieldObject = (Data.Conditions.SqlConditionObject<double>)Activator.CreateInstance(NamedFieldType, new object[] { FieldClasses[0], FieldClasses[1] });
										}
										else
										{
											Type NamedFieldType = DBfieldType.MakeGenericType(type);
											FieldObject = (Data.Conditions.SqlConditionObject<double>)Activator.CreateInstance(NamedFieldType, new object[] { FieldDescription });
										}
										Data.Conditions.SqlConditionObject<double> _hundred = (Data.Conditions.SqlConditionObject<double>)Activator.CreateInstance(literalType, new object[] { 100 });
										// The stored value is multiplied by 100 and turned into
										// text, and the right side is the parsed number as text
										// with the remembered stars, so the relation compares
										// strings; input 12 is compared with the text of the
										// stored value times 100.
										Data.Conditions.SqlConditionObject<string> _temp = new Data.Conditions.Convert.TOSTRING<double>(new Data.Conditions.Math.MUL<double>(FieldObject, _hundred));

										Data.Conditions.SqlConditionObject<double> _FilterPairValue = (Data.Conditions.SqlConditionObject<double>)Activator.CreateInstance(literalType, new object[] { _literalValue });
										Data.Conditions.SqlConditionObject<string> _rightObject;
										if (prependAny)
										{
											Data.Conditions.Objects.LITERAL<string> lit = new Data.Conditions.Objects.LITERAL<string>("*");
											if (appendAny)
												_rightObject = new Data.Conditions.Math.ADD<string>(lit, new Data.Conditions.Math.ADD<string>(new Data.Conditions.Convert.TOSTRING<double>(_FilterPairValue), lit));
											else _rightObject = new Data.Conditions.Math.ADD<string>(lit, new Data.Conditions.Convert.TOSTRING<double>(_FilterPairValue));
										}
										else if (appendAny)
											_rightObject = new Data.Conditions.Math.ADD<string>(new Data.Conditions.Convert.TOSTRING<double>(_FilterPairValue), new Data.Conditions.Objects.LITERAL<string>("*"));
										else _rightObject = new Data.Conditions.Convert.TOSTRING<double>(_FilterPairValue);

										Data.Conditions.SqlConditionObject<bool> filter = (Data.Conditions.SqlConditionObject<bool>)Activator.CreateInstance(fieldType, new object[] { _temp, _rightObject });
										Filters.Add(filter);
									}
									// continue moves on to the next pair whether or not a percent
									// filter was added.
									continue;
								case DataColumnParser.ColumnTypes.Currency:
								case DataColumnParser.ColumnTypes.Standard:
								case DataColumnParser.ColumnTypes.Date:
								case DataColumnParser.ColumnTypes.Rtf:
								case DataColumnParser.ColumnTypes.Integer:
								case DataColumnParser.ColumnTypes.Float:
								case DataColumnParser.ColumnTypes.Combination:
								case DataColumnParser.ColumnTypes.Image:
								default:
									continue;
							}
							#endregion
						}
					}
				}

			#region calculate final condition
			// ALL and ANY receive all collected filters as one array.
			Data.Conditions.SqlConditionObjectArray<bool> FilterArray = new OfficeKit.Data.Conditions.SqlConditionObjectArray<bool>(Filters.ToArray());
			if (MatchAll)
				return new Data.Conditions.Logic.ALL(FilterArray);
			return new Data.Conditions.Logic.ANY(FilterArray);
			#endregion
		}
		/// <summary>
		/// Parses the SearchInput string for the specified mandatory Search-Columns with the given separators.
		/// </summary>
		/// <param name="Columns">The mandatory Column-DataRows to use for filtering.</param>
		/// <param name="SearchInput">The SearchInput String to parse for the Columns.</param>
		/// <param name="Seperators">The Seperator-Characters.</param>
		/// <param name="Mode">The Filter-Mode</param>
		/// <returns>An Array of FilterPairs, that pair each parsed Keyword with its specified Column DataRow.</returns>
		public static KeyValuePair<System.Data.DataRow, object>[] Parse(System.Data.DataRow[] Columns, string SearchInput, string[] Seperators, FilterFilters Mode)
		{
			System.Collections.Generic.List<KeyValuePair<System.Data.DataRow, object>> result = new System.Collections.Generic.List<KeyValuePair<System.Data.DataRow, object>>();
			// Split keeps empty parts, and an empty part skips one column without adding a filter.
			// For example, with three text columns, "Meyer,,Berlin" pairs Meyer with the first
			// column, skips the second, and pairs Berlin with the third.
			string[] splittedInput = SearchInput.Split(Seperators, StringSplitOptions.None);
			// Parts and columns advance together: each part is tried on the columns from j onward,
			// and the first column whose type accepts the conversion takes it. A part that no
			// column accepts adds nothing, and the loop ends when either the parts or the columns
			// run out.
			for (int i = 0, j = 0; i < splittedInput.Length && j < Columns.Length; i++)
				if (splittedInput[i] == string.Empty)
					j++;
				else for (int k = j; k < Columns.Length; k++)
					{
						#region check wether LIKE-Pattern-Query and Columns-Datatype pass
						// In LIKE modes any non-string column among those tried aborts the whole
						// parse with an exception instead of being skipped.
						Type type = (Type)Columns[k][_ColumnType];
						//check wether the type is compatible to the LikeQueryMode and is a string!
						if (Mode != FilterFilters.EQUAL && type != typeof(string))
							throw new InvalidCastException(@"Mustersuchen (LIKE) funktionieren nur mit Text Datentypen!");
						#endregion
						try
						{
							// ChangeType uses the current culture, so "1,5" converts to a double
							// only where the comma is the decimal separator; a failed conversion
							// moves on to the next column.
							object obj = System.Convert.ChangeType(splittedInput[i], type);
							result.Add(new KeyValuePair<System.Data.DataRow, object>(Columns[k], obj));
							//if successful, continue with next InputString-Part
							j = k + 1;
						}
						#region if not successful, parse the next Column for the same input-part
						catch { /* since this means the Seperator seems to has to add no restrictions */ continue; }
						#endregion
						//Since not already left by continuing, it is the parseable column
						break;
					}
			return result.ToArray();
		}

		#endregion

		#region data selection methods
		/// <summary>
		/// Gets a sub-DataSet for the current search-result initiated by the given search-result row.
		/// </summary>
		/// <param name="SelectedSearchResult">The Search-Result row to start with.</param>
		public System.Data.DataSet GetMinimizedDataSetForRow(System.Data.DataRow SelectedSearchResult)
		{
			// Only rows of the current display table are accepted, and the minimized set always
			// includes detail rows.
			if (!object.ReferenceEquals(SelectedSearchResult.Table, SearchResultDisplay))
				throw new ArgumentException("Die übergebene DatenZeile muss aus den Suchergebnissen stammen!");
			return GetMinimizedDataSetForRow(SelectedSearchResult, SearchResult);
		}
		/// <summary>
		/// Gets a sub-DataSet for the current search-result initiated by the given search-result rows.
		/// </summary>
		/// <param name="SelectedSearchResults">The Search-Result rows to start with.</param>
		public System.Data.DataSet GetMinimizedDataSetForRow(System.Data.DataRow[] SelectedSearchResults)
		{
			// Only the first row is checked here, so the array must hold at least one row;
			// GetMinimizedDataSetForRows then checks every row against the data set.
			if (!object.ReferenceEquals(SelectedSearchResults[0].Table, SearchResultDisplay))
				throw new ArgumentException("Die übergebene DatenZeile muss aus den Suchergebnissen stammen!");
			return GetMinimizedDataSetForRows(SelectedSearchResults, SearchResult, true);
		}
		/// <summary>
		/// Get a sub-DataSet containing the desired row as well as its related rows.
		/// </summary>
		/// <param name="SelectedSearchResult"></param>
		/// <param name="SearchResultSet"></param>
		/// <returns></returns>
		public static System.Data.DataSet GetMinimizedDataSetForRow(System.Data.DataRow SelectedSearchResult, System.Data.DataSet SearchResultSet)
		{
			return GetMinimizedDataSetForRows(new System.Data.DataRow[] { SelectedSearchResult }, SearchResultSet, true);
		}

		/// <summary>
		/// Copies the selected rows into a clone of the source schema together with every parent
		/// row their relations need. With IncludeDetails it also adds the rows of detail relations,
		/// round after round, until no new rows appear. Selected rows of the main table get a
		/// __SearchSort value for their position. Without details, empty tables below others are
		/// dropped with their relations.
		/// </summary>
		public static System.Data.DataSet GetMinimizedDataSetForRows(System.Data.DataRow[] SelectedRows, System.Data.DataSet SourceDataSet, bool IncludeDetails)
		{
			foreach (System.Data.DataRow row in SelectedRows)
				if (!object.ReferenceEquals(row.Table.DataSet, SourceDataSet))
					throw new ArgumentException("Die übergebenen DatenZeilen müssen aus dem Suchergebnis-DataSet stammen!");
			// Clone copies the tables, relations and constraints but no rows.
			System.Data.DataSet ResultDataSet = SourceDataSet.Clone();
			// RequiredRows accumulates every row already taken, per table; NewlyNeedRows holds the
			// rows of the current round whose parents still have to be looked up.
			RequiredRowCollection RequiredRows = new RequiredRowCollection();
			RequiredRowCollection NewlyNeedRows = new RequiredRowCollection();
			System.Data.DataTable mainDT = null;
			#region fill NewlyNeedsRows in two steps: first the for all SelectedRows and if it is wanted also the details-rows
			if (SelectedRows.Length > 0)
			{
				RequiredRowCollection.RowsForTable newRows = new RequiredRowCollection.RowsForTable();
				foreach (System.Data.DataRow row in SelectedRows)
					newRows.Add(row, row);
				// The first selected row's table is treated as the main table; only this table
				// gets the ordering logic below.
				mainDT = SelectedRows[0].Table;
				NewlyNeedRows.Add(mainDT, newRows);
				// The detail rows found here are registered in NewlyNeedRows itself, so they are
				// processed in the first round together with the selection.
				if (IncludeDetails)
					GetWantedDetailRowsForSelected(SelectedRows, mainDT, NewlyNeedRows);
			}
			#endregion
			//cumulate the RequiredRowsTables until no more can be added to NewlyNeedRows
			for (bool cumulateNewlyNeededRows = NewlyNeedRows.Count > 0; cumulateNewlyNeededRows; )
			{
				// Each round moves the pending rows into RequiredRows and, for those not held
				// before, collects their parent rows recursively.
				System.Collections.Generic.List<System.Data.DataRow> allNewRows = new List<DataRow>();
				foreach (System.Collections.Generic.KeyValuePair<System.Data.DataTable, RequiredRowCollection.RowsForTable> newTablePair in NewlyNeedRows)
				{
					RequiredRowCollection.RowsForTable requiredTable;
					if (!RequiredRows.TryGetValue(newTablePair.Key, out requiredTable))
					{
						requiredTable = new RequiredRowCollection.RowsForTable();
						RequiredRows.Add(newTablePair.Key, requiredTable);
					}
					// AddRange returns only rows not held before, so a row reached twice is
					// expanded once; this is what stops the expansion on cyclic relations.
					System.Collections.Generic.List<System.Data.DataRow> notAddedRows = new List<DataRow>(requiredTable.AddRange(newTablePair.Value.Keys));
					foreach (System.Data.DataRow row in notAddedRows)
						allNewRows.AddRange(GetNeededRowsForSelected(row, RequiredRows));
					// Only the inner set is cleared; the table entry stays, so later rounds can
					// refill it.
					NewlyNeedRows[newTablePair.Key].Clear();//still references only in requiredTable
				}
				// Without details a single round suffices, because parent lookups already recurse
				// inside GetNeededRowsForSelected.
				cumulateNewlyNeededRows = false;
				if (IncludeDetails)
				{
					//cumulate the detail rows for all desired rows but mark with cumulateNewlyNeededRows if something was added
					//cumulateNewlyNeededRows is also set if another row is wanted
					#region order the rows by respective table wherein they are stored
					System.Collections.Generic.Dictionary<System.Data.DataTable, System.Collections.Generic.List<System.Data.DataRow>> TableOrder = new Dictionary<DataTable, List<DataRow>>();
					// The parents found in this round are grouped by table so that their detail
					// rows can be looked up per table.
					foreach (System.Data.DataRow row in allNewRows)
					{
						System.Collections.Generic.List<System.Data.DataRow> rowSet;
						if (!TableOrder.TryGetValue(row.Table, out rowSet))
						{
							rowSet = new List<DataRow>();
							TableOrder.Add(row.Table, rowSet);
						}
						rowSet.Add(row);
					}
					foreach (System.Collections.Generic.KeyValuePair<DataTable, List<DataRow>> tableEnumeration in TableOrder)
					{
						System.Collections.Generic.Dictionary<System.Data.DataTable, System.Data.DataRow[]> DetailRows = GetWantedDetailRowsForSelected(tableEnumeration.Value.ToArray(), tableEnumeration.Key, RequiredRows);
						foreach (System.Collections.Generic.KeyValuePair<System.Data.DataTable, System.Data.DataRow[]> rowSet in DetailRows)
						{
							RequiredRowCollection.RowsForTable requiredTable;
							if (!NewlyNeedRows.TryGetValue(rowSet.Key, out requiredTable))
							{
								requiredTable = new RequiredRowCollection.RowsForTable();
								NewlyNeedRows.Add(rowSet.Key, requiredTable);
							}
							requiredTable.AddRange(rowSet.Value);
							// Another round runs when any detail lookup produced rows.
							cumulateNewlyNeededRows |= rowSet.Value.Length > 0;
						}
					}
					#endregion
				}
			}
			#region import & make consistent all required-rows
			// Constraints are off while rows are imported table by table in arbitrary order, so a
			// child may arrive before its parent; the source's setting is restored at the end.
			ResultDataSet.EnforceConstraints = false;
			foreach (System.Collections.Generic.KeyValuePair<DataTable, RequiredRowCollection.RowsForTable> requiredTable in RequiredRows)
			{
				System.Data.DataTable desiredTable = ResultDataSet.Tables[requiredTable.Key.TableName, requiredTable.Key.Namespace];
				// Each imported table gets the __SearchSort int column if the schema lacks it;
				// rows outside the selected set keep it null.
				System.Data.DataColumn ordering = desiredTable.Columns[SearchSortColumnName];
				if (ordering == null)
					ordering = desiredTable.Columns.Add(SearchSortColumnName, typeof(int));
				desiredTable.BeginLoadData();
				// Ordering applies only when the main table holds exactly the selected rows, with
				// no parent or detail rows of the main table itself. For example, selecting rows
				// 7, 3 and 9 gives them __SearchSort 0, 1 and 2 in that order.
				if (object.ReferenceEquals(requiredTable.Key, mainDT) && SelectedRows.Length == requiredTable.Value.Count)
				{
					// Ensuring a primary key on the copy lets Rows.Find locate each imported row
					// by its key value.
					IxvoTia.OfficeKit.Plugin.DbManager.EnsurePrimaryKey(desiredTable);
					for (int order = 0; order < SelectedRows.Length; order++)
					{
						DataRow row = SelectedRows[order];
						desiredTable.ImportRow(row);
						System.Data.DataColumn[] PrimKey = IxvoTia.OfficeKit.Plugin.DbManager.EnsurePrimaryKey(row.Table);
						// Ordering needs a single-column key on the source table; composite or
						// missing keys are reported through trace, and those rows keep no order
						// value.
						if (PrimKey != null && PrimKey.Length == 1)
						{
							object prim = row[PrimKey[0]];
							System.Data.DataRow newRow = desiredTable.Rows.Find(prim);
							if (newRow != null)
								newRow[ordering] = order;
							else System.Diagnostics.Trace.TraceError(@"##ERROR##: GetMinimizedData(): Imported Row not found: " + desiredTable.TableName);
						}
						else System.Diagnostics.Trace.TraceError(@"##ERROR##: GetMinimizedData(): Table without PrimaryKey Definition: " + desiredTable.TableName);
					}
				}
				else foreach (System.Data.DataRow row in requiredTable.Value.Keys)
						desiredTable.ImportRow(row);
				desiredTable.EndLoadData();
			}
			#endregion
			#region prune unnecessary DataTables with no DataRows
			// Pruning runs only without details. It removes empty tables that have a parent
			// relation, except those whose child relations lead down to the main table.
			if (!IncludeDetails)
			{
				System.Data.DataTable mainTable = ResultDataSet.Tables[0];
				System.Collections.Generic.Stack<System.Data.DataTable> pruneDTs = new Stack<DataTable>();
				for (int i = 0; i < ResultDataSet.Tables.Count; i++)
				{
					System.Data.DataTable currentDT = ResultDataSet.Tables[i];
					// The main table is always kept, as are root tables without parent relations
					// and tables that hold rows.
					if (!object.ReferenceEquals(mainTable, currentDT) && currentDT.ParentRelations.Count > 0 && currentDT.Rows.Count == 0)
						if (currentDT.ChildRelations.Count <= 0 || !ChildrenContainTable(currentDT.ChildRelations, mainTable))//do not hit main-table
							pruneDTs.Push(currentDT);
				}
				while (pruneDTs.Count > 0)
				{
					System.Data.DataTable dt = pruneDTs.Pop();
					System.Collections.Generic.Stack<System.Data.DataRelation> pruneRelations = new Stack<DataRelation>();
					// Relations are copied onto a stack first, because removing them while
					// enumerating the collection would fail.
					foreach (System.Data.DataRelation relation in dt.ParentRelations)
						pruneRelations.Push(relation);
					while (pruneRelations.Count > 0)
						RemoveRelation(ResultDataSet, pruneRelations.Pop());
					foreach (System.Data.DataRelation relation in dt.ChildRelations)
						pruneRelations.Push(relation);
					while (pruneRelations.Count > 0)
						RemoveRelation(ResultDataSet, pruneRelations.Pop());

					// Once its relations and their constraints are gone, the table can be removed.
					ResultDataSet.Tables.Remove(dt);
				}
			}
			#endregion
			ResultDataSet.EnforceConstraints = SourceDataSet.EnforceConstraints;
			return ResultDataSet;
		}
		/// <summary>
		/// Removes the relation together with its foreign key constraint, as .NET's Relations.Remove does
		/// (Mono's keeps the constraint, which then stops the table's removal).
		/// </summary>
		private static void RemoveRelation(System.Data.DataSet Set, System.Data.DataRelation Relation)
		{
			System.Data.ForeignKeyConstraint constraint = Relation.ChildKeyConstraint;
			Set.Relations.Remove(Relation);
			// The constraint is read before the relation is removed and dropped only if still
			// present, so the call works whether or not removing the relation already took it.
			if (constraint != null && Relation.ChildTable.Constraints.Contains(constraint.ConstraintName))
				Relation.ChildTable.Constraints.Remove(constraint);
		}
		/// <summary>
		/// Starts the search with an empty list of visited relations.
		/// </summary>
		private static bool ChildrenContainTable(System.Data.DataRelationCollection ChildRelations, System.Data.DataTable MainTable) { return ChildrenContainTable(ChildRelations, MainTable, new List<DataRelation>()); }
		/// <summary>
		/// Depth-first search along child relations for the main table; reaching an already visited
		/// relation ends the scan of that level with false, which keeps cycles from recursing
		/// forever.
		/// </summary>
		private static bool ChildrenContainTable(System.Data.DataRelationCollection ChildRelations, System.Data.DataTable MainTable, System.Collections.Generic.List<System.Data.DataRelation> AlreadyChecked)
		{
			foreach (System.Data.DataRelation relation in ChildRelations)
			{
				if (AlreadyChecked.Contains(relation))
					return false;
				if (object.ReferenceEquals(relation.ChildTable, MainTable))
					return true;
				AlreadyChecked.Add(relation);
				if (ChildrenContainTable(relation.ChildTable.ChildRelations, MainTable, AlreadyChecked))
					return true;
			}
			return false;
		}
		/// <summary>
		/// For each child relation named after the containing table with an underscore, selects the
		/// detail rows whose first child column matches one of the selected rows' first
		/// parent-column values. It records them in RequiredRows and returns only the new ones per
		/// detail table. It then recurses into each detail table that gave rows and appends the
		/// deeper rows under tables that are also direct details.
		/// </summary>
		private static System.Collections.Generic.Dictionary<System.Data.DataTable, System.Data.DataRow[]> GetWantedDetailRowsForSelected(System.Data.DataRow[] SelectedRows, System.Data.DataTable ContainingTable, RequiredRowCollection RequiredRows)
		{
			System.Text.StringBuilder filter = new StringBuilder();
			System.Collections.Generic.Dictionary<System.Data.DataTable, System.Data.DataRow[]> GottenRows = new Dictionary<DataTable, DataRow[]>();
			System.Data.DataTable mainTable = ContainingTable;
			#region determine result rows
			foreach (System.Data.DataRelation relation in mainTable.ChildRelations)
			{
				System.Data.DataTable detailDT = relation.ChildTable;
				// Only relations named after the parent table with an underscore, such as
				// "Order_Items" for "Order", count as detail relations.
				if (relation.RelationName.Length > mainTable.TableName.Length && relation.RelationName[mainTable.TableName.Length] == '_' && relation.RelationName.StartsWith(mainTable.TableName))
				{
					IxvoTia.OfficeKit.Shared.DataBaseSearch.RequiredRowCollection.RowsForTable DetailDTRequiredRows;
					if (!RequiredRows.TryGetValue(detailDT, out DetailDTRequiredRows))
					{
						DetailDTRequiredRows = new RequiredRowCollection.RowsForTable();
						RequiredRows.Add(detailDT, DetailDTRequiredRows);
					}
					System.Data.DataColumn prim = relation.ParentColumns[0];
					filter.Length = 0;
					// Only the first column of each relation is used. For ids 5 and 8 on a child
					// column OrderId the expression reads ([OrderId] IN(5, 8)), and null or DBNull
					// ids are left out.
					filter.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, @"([{0}] IN(", relation.ChildColumns[0].ColumnName);
					int DetailCount = 0;
					for (int i = 0; i < SelectedRows.Length; i++)
					{
						DataRow row = SelectedRows[i];
						object id = row[prim];
						if (id != null && !(id is System.DBNull))
						{
							if (DetailCount > 0)
								filter.Append(@", ");
							filter.Append(id);
							DetailCount++;
						}
					}
					filter.Append(@"))");
					// With no usable id no Select runs and the detail set is empty; AddRange still
					// registers the table in RequiredRows.
					System.Data.DataRow[] DetailRows = DetailCount > 0 ? detailDT.Select(filter.ToString()) : new System.Data.DataRow[] { };
					GottenRows.Add(detailDT, DetailDTRequiredRows.AddRange(DetailRows).ToArray());
				}
			}
			#endregion
			System.Collections.Generic.Dictionary<System.Data.DataTable, System.Collections.Generic.List<System.Data.DataRow[]>> ChildrenTableOrder = new Dictionary<DataTable, List<DataRow[]>>();
			foreach (System.Collections.Generic.KeyValuePair<DataTable, DataRow[]> detail in GottenRows)
				if (detail.Value.Length > 0)
				{
					System.Collections.Generic.Dictionary<System.Data.DataTable, System.Data.DataRow[]> ChildDetailTables = GetWantedDetailRowsForSelected(detail.Value, detail.Key, RequiredRows);
					foreach (System.Collections.Generic.KeyValuePair<System.Data.DataTable, System.Data.DataRow[]> table in ChildDetailTables)
					{
						System.Collections.Generic.List<System.Data.DataRow[]> i;
						if (!ChildrenTableOrder.TryGetValue(table.Key, out i))
						{
							i = new List<DataRow[]>();
							ChildrenTableOrder.Add(table.Key, i);
						}
						i.Add(table.Value);
					}
				}
			// Deeper rows are merged only into tables that are also direct details of this level;
			// rows of other deeper tables are recorded in RequiredRows but not returned.
			foreach (System.Collections.Generic.KeyValuePair<DataTable, List<DataRow[]>> table in ChildrenTableOrder)
			{
				System.Data.DataRow[] i;
				if (GottenRows.TryGetValue(table.Key, out i))
				{
					System.Collections.Generic.List<System.Data.DataRow> arr = new List<DataRow>(i);
					foreach (System.Data.DataRow[] row in table.Value)
						arr.AddRange(row);
					GottenRows[table.Key] = arr.ToArray();
				}
			}
			return GottenRows;
		}
		/// <summary>
		/// Finds the parent rows one row depends on. For each parent relation keyed on the parent's
		/// primary key, or carrying a foreign-key constraint, it selects the parent rows matching
		/// the row's child column values and adds the new ones to RequiredRows. It then recurses
		/// into them and returns every newly added ancestor, nearest first.
		/// </summary>
		private static System.Collections.Generic.List<System.Data.DataRow> GetNeededRowsForSelected(System.Data.DataRow SelectedSearchResult, RequiredRowCollection RequiredRows)
		{
			System.Text.StringBuilder filter = new StringBuilder();
			System.Collections.Generic.List<System.Data.DataRow> ret = new List<DataRow>();
			System.Data.DataTable detailTable = SelectedSearchResult.Table;
			#region get needed rows
			// A parent related by another column than its key (a shared detail, e.g. the customer's additions of an
			// invoice) is needed too where the row's foreign key requires it, or the result's constraints fail.
			foreach (System.Data.DataRelation relation in detailTable.ParentRelations)
				if (relation.ParentColumns[0] == OfficeKit.Plugin.DbManager.EnsurePrimaryKey(relation.ParentTable)[0] || relation.ChildKeyConstraint != null)
				{
					System.Data.DataTable mainDT = relation.ParentTable;
					IxvoTia.OfficeKit.Shared.DataBaseSearch.RequiredRowCollection.RowsForTable mainDTRequiredRows;
					if (!RequiredRows.TryGetValue(mainDT, out mainDTRequiredRows))
					{
						mainDTRequiredRows = new RequiredRowCollection.RowsForTable();
						RequiredRows.Add(mainDT, mainDTRequiredRows);
					}
					filter.Length = 0;
					object val = SelectedSearchResult[relation.ChildColumns[0]];
					// The filter is built only when the first child value is an int, so DBNull and
					// other types add no parents. For example, a child value 12 and a parent
					// column Id give ([Id]=12).
					if (val.GetType() == typeof(int))
					{
						filter.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, @"([{0}]={1})", relation.ParentColumns[0].ColumnName, val);
						// Further key columns are ANDed on in the same form, without a type check.
						for (int i = 1; i < relation.ChildColumns.Length; i++)
						{
							val = SelectedSearchResult[relation.ChildColumns[i]];
							filter.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, @" AND ([{0}]={1})", relation.ParentColumns[i].ColumnName, val);
						}
						System.Data.DataRow[] relatedMainRows = mainDT.Select(filter.ToString());
						ret.AddRange(mainDTRequiredRows.AddRange(relatedMainRows));
					}
				}
			#endregion
			//allready contains newly added Rows here:
			System.Collections.Generic.List<System.Data.DataRow> newRows = new List<DataRow>();
			// Each new parent is expanded in turn; AddRange returns nothing for rows already held,
			// so the recursion stops at rows seen before.
			foreach (System.Data.DataRow row in ret)
				newRows.AddRange(GetNeededRowsForSelected(row, RequiredRows));
			ret.AddRange(newRows);
			return ret;
		}
		#endregion

		#region Clean (for permanent sessions)
		/// <summary>
		/// Releases the current and initial data sets unless a set is the one cached for this
		/// session, which stays usable by other instances; each reference released is set to null.
		/// </summary>
		public void Cleanup()
		{
			System.Data.DataSet ds = null;
			lock (InitCache)
				InitCache.TryGetValue(SearchSession, out ds);
			if (SearchResult != null && SearchResult != ds)
			{
				CleanDS(SearchResult);
				SearchResult = null;
			}
			if (InitTable != null && InitTable.DataSet != ds)
			{
				CleanDS(InitTable.DataSet);
				InitTable = null;
			}
		}

		/// <summary>
		/// Null-tolerant wrapper around the remoting helper that cleans a data set.
		/// </summary>
		public static void CleanDS(System.Data.DataSet ds)
		{
			if (ds != null)
			{
				IxvoTia.OfficeKit.Remoting.Data.DataSetHelpers.CleanDS(ds);
			}
		}
		#endregion

		#region Dialog call handling
		/// <summary>
		/// Opens the modal search window for a bare session and disposes the plugin container once
		/// OpenModal returns.
		/// </summary>
		public static SearchResultInfos Search(IxvoTia.OfficeKit.Plugin.DbManager.ISession SearchSession)
		{
			OfficeKit.Plugin.PluginInterfaces.IModalUIPlugin SWM = OfficeKit.RemoteLoader.Loader.GetLocalLoader().CreatePluginInstance(@"KIT.SearchWindow.Modal", SearchSession) as OfficeKit.Plugin.PluginInterfaces.IModalUIPlugin;
			SearchResultInfos Result = new SearchResultInfos();
			using (OfficeKit.LifetimeServices.PluginContainer<OfficeKit.Plugin.PluginInterfaces.IModalUIPlugin> PC = new OfficeKit.LifetimeServices.PluginContainer<OfficeKit.Plugin.PluginInterfaces.IModalUIPlugin>((MarshalByRefObject)SWM))
				PC.Plugin.OpenModal();
			return Result;
		}
		/// <summary>
		/// Opens the Search-Dialog in Modal Style and returns the Result-Informations that were received.
		/// </summary>
		/// <param name="Settings">The SearchSession-Settings, wherein modification will be observed (when the Dialog is closed), for following searches.</param>
		/// <returns>SearchResultInfos...</returns>
		public static SearchResultInfos Search(System.Windows.Forms.Form SearchOwner, SearchSettings Settings, bool UseAutoOK)
		{
			// Packs the settings and creates a callback channel whose handler stores each unpacked
			// result and sets ResultReceived. It opens the modal window unless a result already
			// arrived during creation and auto-OK is on. While the window is open the cursor is
			// the default arrow, and afterwards it is left as a wait cursor. The last result
			// received is returned, or the default with action None.
			byte[] PackedSettings = PackSettings(Settings);

			SearchResultInfos Result = new SearchResultInfos();
			bool ResultReceived = false;
			IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<byte[]> rr =
					new IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<byte[]>(SearchOwner, delegate(IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<byte[]> sender, byte[] Message) { Result = UnpackResult(Message); ResultReceived = true; });
			OfficeKit.Plugin.PluginInterfaces.IModalUIPlugin SWM = OfficeKit.RemoteLoader.Loader.GetLocalLoader().CreatePluginInstance(@"KIT.SearchWindow.Modal", PackedSettings, rr) as OfficeKit.Plugin.PluginInterfaces.IModalUIPlugin;
			// A result sent while the plugin was being created lets an auto-OK search finish
			// without the window being opened.
			if (!ResultReceived || !UseAutoOK)
				using (OfficeKit.LifetimeServices.PluginContainer<OfficeKit.Plugin.PluginInterfaces.IModalUIPlugin> PC = new OfficeKit.LifetimeServices.PluginContainer<OfficeKit.Plugin.PluginInterfaces.IModalUIPlugin>((MarshalByRefObject)SWM))
				{
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
					try { PC.Plugin.OpenModal(); }
					finally { System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor; }
				}
			return Result;
		}

		/// <summary>
		/// Lets a caller receive the session's cancel handler while the search runs and null once
		/// it has ended.
		/// </summary>
		public delegate void PublishedHandler(EventHandler Handler);
		/// <summary>
		/// Opens the Search-Dialog in SearchModus
		/// </summary>
		/// <param name="Settings">The SearchSession-Settings, wherein modification will be observed (when the Dialog is closed), for following searches.</param>
		/// <returns>SearchResultInfos...</returns>
		public static SearchResultInfos SearchModeless(System.Windows.Forms.Form SearchOwner, System.Windows.Forms.TextBoxBase SearchTextBox, SearchSettings Settings, bool UseAutoOK, PublishedHandler CancelRequestReceiver)
		{
			// Runs a modeless session for the text box. It publishes the cancel handler to the
			// caller and shows the session with the default cursor. It always revokes the handler
			// with null and restores the wait cursor before the using block disposes the session.
			if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
				System.Diagnostics.Trace.WriteLine(@"SearchModeless -> called", @"DataBaseSearch");
			EventHandler cancelRequest;
			using (DataBaseSearch.ModelessSearchSession SearchSession = new DataBaseSearch.ModelessSearchSession(SearchOwner, SearchTextBox, Settings, UseAutoOK, out cancelRequest))
			{
				if (CancelRequestReceiver != null)
					CancelRequestReceiver(cancelRequest);
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				try
				{
					if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
						System.Diagnostics.Trace.WriteLine(@"SearchModeless: -> ShowDialog", @"DataBaseSearch");
					// The return value is taken before the finally block and the disposal of the
					// session run.
					return SearchSession.ShowDialog();
				}
				finally
				{
					if (CancelRequestReceiver != null)
						CancelRequestReceiver(null);
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
					if (OfficeKit.RemoteLoader.Loader.PublicTrace.TraceVerbose)
						System.Diagnostics.Trace.WriteLine(@"SearchModeless -> finished", @"DataBaseSearch");
				}
			}
		}
		#endregion
	}
}
