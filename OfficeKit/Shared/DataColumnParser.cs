/*
 * Encodes display and ID metadata for data columns inside the column name and decodes it again.
 * GetDataColumnFlags splits a raw name into a bare name, an optional ID extension and a
 * BitVector32 of flags. CreateDataColumn goes the other way by wrapping name and flags in a
 * DataColumnParseResult and reading its properties, whose getters apply defaults for names without
 * a prefix. DataColumnParseResult holds flags, name and extension as its state, and its setters
 * keep dependent flags consistent and raise change events. A ColumnMappingDictionary cached in a
 * table's ExtendedProperties maps parsed names to DataColumn objects for FindColumn.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Data;
using System.Text.RegularExpressions;
using SimmoTech.Utils.Serialization;

namespace IxvoTia.OfficeKit.Shared
{
	public static class DataColumnParser
	{
		#region Parse Result

		/// <summary>
		/// Without a prefix the getters report a visible, read-only grid column of type Standard;
		/// the setters switch on the prefix or grid bit whenever a value could not be represented
		/// otherwise.
		/// </summary>
		public sealed class DataColumnParseResult : INotifyPropertyChanged
		{
			#region Constructor

			/// <summary>
			/// Parsing runs in the DataColumn setter, which raises no PropertyChanged event.
			/// </summary>
			public DataColumnParseResult(String DataColumn)
			{
				this.DataColumn = DataColumn;
			}
			/// <summary>
			/// Assigning the name through DataColumn runs it through the parser, so markers found
			/// in it become flags that are ORed with Flags; a plain name yields zero flags, leaving
			/// just Flags.
			/// </summary>
			public DataColumnParseResult(String DataColumnName, BitVector32 Flags)
			{
				DataColumn = DataColumnName;
				this.Flags = new BitVector32(this.Flags.Data | Flags.Data);
			}
			public DataColumnParseResult(String DataColumnName, BitVector32 Flags, String IDExtension)
				: this(DataColumnName, Flags)
			{
				_IDExtension = IDExtension;
			}

			#endregion

			#region Working Variables

			private BitVector32 Flags;
			private String _DataColumnName;
			private String _IDExtension;

			#endregion

			#region Data Column Elements

			public String DataColumnName
			{
				get { return _DataColumnName; }
				set
				{
					if (DataColumnName != value)
					{
						_DataColumnName = value;
						OnPropertyChanged("DataColumnName");
					}
				}
			}
			/// <summary>
			/// Key used by the mapping dictionary: name "Customer" with extension "Alt" gives
			/// "Customer(Alt)", without an extension just "Customer".
			/// </summary>
			public String ExtDataColumnName
			{
				get
				{
					if (_IDExtension == null)
						return _DataColumnName;
					return String.Format("{0}({1})", _DataColumnName, _IDExtension);
				}
			}
			public String IDExtension { get { return _IDExtension; } }
			public String TableName
			{
				get
				{
					// Only IDType decides the table: a Standard ID on "Customer" gives
					// "TCustomer", Choice gives "TCustomer_Choice", None gives null.
					switch (IDType)
					{
						case IDTypes.None:
							return null;
						case IDTypes.Standard:
							return String.Format("T{0}", DataColumnName);
						case IDTypes.Choice:
							return String.Format("T{0}_Choice", DataColumnName);
						case IDTypes.FixedChoice:
							return String.Format("T{0}_FixedChoice", DataColumnName);
						default:
							return null;
					}
				}
			}

			public bool HasPrefix
			{
				get { return Flags[PreFix] == 1; }
				set
				{
					if (HasPrefix != value)
					{
						Flags[PreFix] = value ? 1 : 0;
						OnPropertyChanged("HasPrefix");
					}
				}
			}

			/// <summary>
			/// A name without prefix counts as a grid column, so setting false has to switch on the
			/// prefix; otherwise the getter would keep returning true.
			/// </summary>
			public bool IsGridColumn
			{
				get { return Flags[GridColumn] == 1 || !HasPrefix; }
				set
				{
					Boolean rflag = IsGridColumn;
					if (!value)
						HasPrefix = true;
					Flags[GridColumn] = value ? 1 : 0;
					if (rflag != value)
					{
						OnPropertyChanged("IsGridColumn");
					}
				}
			}
			/// <summary>
			/// Visible is the default without prefix, so hiding such a column sets the grid and
			/// prefix bits to get the hidden state encoded; with a prefix every assignment also
			/// marks a grid column.
			/// </summary>
			public bool IsGridVisible
			{
				get { return Flags[GridVisibleDefault] == 1 || !HasPrefix; }
				set
				{
					Boolean rflag = IsGridVisible;
					if (HasPrefix)
						IsGridColumn = true;
					else
					{
						if (!value)
						{
							IsGridColumn = true;
							HasPrefix = true;
						}
					}
					Flags[GridVisibleDefault] = value ? 1 : 0;
					if (rflag != value)
						OnPropertyChanged("IsGridVisible");
				}
			}
			/// <summary>
			/// Editable needs the prefix; every assignment marks a grid column, and true also
			/// switches the prefix on.
			/// </summary>
			public bool IsGridEditable
			{
				get { return Flags[GridVisibleStateEditable] == 1 && HasPrefix; }
				set
				{
					Boolean rflag = IsGridEditable;
					IsGridColumn = true;
					if (value)
						HasPrefix = true;
					Flags[GridVisibleStateEditable] = value ? 1 : 0;
					if (rflag != value)
						OnPropertyChanged("IsGridEditable");
				}
			}
			/// <summary>
			/// Stored inverted: the GridWritable bit set means writable. The column is read-only
			/// unless that bit, the prefix and the grid bit are all set, so making it writable
			/// switches on the prefix and the grid bit.
			/// </summary>
			public bool IsReadOnly
			{
				get { return Flags[GridWritable] == 0 || !HasPrefix || !IsGridColumn; }
				set
				{
					Boolean rflag = IsReadOnly;
					IsGridColumn = true;
					if (!value)
						HasPrefix = true;
					Flags[GridWritable] = value ? 0 : 1;
					if (rflag != value)
						OnPropertyChanged("IsReadOnly");
				}
			}

			public bool IsFilterVisible
			{
				get { return Flags[FilterDesignerVisible] == 1 && HasPrefix; }
				set
				{
					Boolean rflag = IsFilterVisible;
					if (value)
						HasPrefix = true;
					Flags[FilterDesignerVisible] = value ? 1 : 0;
					if (rflag != value)
						OnPropertyChanged("IsFilterVisible");
				}
			}
			/// <summary>
			/// Showing the search bar also shows the filter, since CreateDataColumn writes 's' only
			/// inside the filter marker.
			/// </summary>
			public bool IsSearchBarVisible
			{
				get { return Flags[SearchBarVisible] == 1 && HasPrefix; }
				set
				{
					Boolean rflag = IsSearchBarVisible;
					if (value)
						IsFilterVisible = true;
					Flags[SearchBarVisible] = value ? 1 : 0;
					if (rflag != value)
						OnPropertyChanged("IsSearchBarVisible");
				}
			}

			/// <summary>
			/// Without prefix the type reads as Standard, so any other type switches on the grid
			/// and prefix bits; choosing Currency also sets the numeric parameter to 2.
			/// </summary>
			public ColumnTypes GridColumnType
			{
				get
				{
					if (!HasPrefix)
						return ColumnTypes.Standard;
					return (ColumnTypes)Flags[DataColumnParser.GridColumnType];
				}
				set
				{
					if (GridColumnType != value)
					{
						Flags[DataColumnParser.GridColumnType] = (int)value;
						if (value == ColumnTypes.Currency) // Default currency
							TypeNumParameter = 2;
						if (value != ColumnTypes.Standard)
						{
							IsGridColumn = true;
							HasPrefix = true;
						}
						OnPropertyChanged("GridColumnType");
					}
				}
			}
			/// <summary>
			/// Magnitude and sign sit in separate sections: -2 is stored as 2 with the sign bit set
			/// and read back as -1 * 2.
			/// </summary>
			public int TypeNumParameter
			{
				get { return (Flags[GridColumnTypeNumParamSign] == 1 ? -1 : 1) * Flags[GridColumnTypeNumParam]; }
				set
				{
					if (TypeNumParameter != value)
					{
						Flags[GridColumnTypeNumParam] = unchecked((ushort)Math.Abs(value)); // Parameter max. im Bereich ushort
						Flags[GridColumnTypeNumParamSign] = value < 0 ? 1 : 0;
						OnPropertyChanged("TypeNumParameter");
					}
				}
			}

			/// <summary>
			/// DataColumn is composed from every other property, so each change is also reported as
			/// a change of DataColumn.
			/// </summary>
			private void OnPropertyChanged(String PropertyName)
			{
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
					PropertyChanged(this, new PropertyChangedEventArgs("DataColumn"));
				}
			}

			public IDTypes IDType { get { return (IDTypes)Flags[DataColumnParser.IDType]; } }

			#endregion

			#region Raw Data Column String Interface

			/// <summary>
			/// Reading composes the full string from the current state; writing reparses it and
			/// replaces flags, name and extension at once without raising events.
			/// </summary>
			public String DataColumn
			{
				get { return DataColumnParser.CreateDataColumn(DataColumnName, Flags, IDExtension); }
				set { Flags = DataColumnParser.GetDataColumnFlags(value, out _DataColumnName, out _IDExtension); }
			}


			#endregion

			#region Constants

			private const Int32 CurrencyStandardParam = 2;

			#endregion

			public event PropertyChangedEventHandler PropertyChanged;
		}

		#endregion

		#region Mapping Dictionary

		/// <summary>
		/// Maps ExtDataColumnName to its column; built by CreateMappingDictionary and cached in the
		/// table's ExtendedProperties.
		/// </summary>
		public sealed class ColumnMappingDictionary : Dictionary<String, DataColumn>,
			IFastSerializeAsNull
		{
			public ColumnMappingDictionary() { }
		}

		#endregion

		#region Enumerations

		public enum ColumnTypes { Standard = 0, Date, Rtf, Integer, Float, Currency, Percent, Combination, Image, Weight_Kg, Time, Blind, }
		public enum IDTypes { None = 0, Standard, Choice, FixedChoice }

		#endregion

		#region Invocation

		/// <summary>
		/// A missing key returns null; a null ClearName makes the dictionary throw
		/// ArgumentNullException, which is not caught.
		/// </summary>
		public static DataColumn DoMapping(String ClearName, ColumnMappingDictionary Mapping)
		{
			try { return Mapping[ClearName]; }
			catch (KeyNotFoundException)
			{
				return null;
			}
		}

		/// <summary>
		/// Walks the regex matches in order, treating each as a prefix or a postfix. A prefix fills
		/// the display flags and sets the name's start; a postfix sets the ID type and cuts the
		/// name where it begins. With no match the whole string is the name, the flags are zero and
		/// IDExtension is null.
		/// </summary>
		public static BitVector32 GetDataColumnFlags(String DataColumn, out String DataColumnName, out String IDExtension)
		{
			BitVector32 pflags = new BitVector32();
			MatchCollection matches = PrePostFixParser.Matches(DataColumn);
			DataColumnName = DataColumn;
			Int32 nameMin = 0, nameMax = DataColumn.Length;
			IDExtension = null;

			foreach (Match match in matches)
			{
				var prefix = match.Groups[GN_Prefix];
				var postfix = match.Groups[GN_Postfix];

				if (prefix.Success)
				{
					pflags[PreFix] = 1;

					if (match.Groups[GN_Grid].Success)
					{
						pflags[GridColumn] = 1;
						if (match.Groups[GN_Visible].Success)
							pflags[GridVisibleDefault] = 1;
						if (match.Groups[GN_UserEdit].Success)
							pflags[GridVisibleStateEditable] = 1;
						if (match.Groups[GN_Writable].Success)
							pflags[GridWritable] = 1;
						var columnTypeRaw = match.Groups[GN_ColumnType];
						if (columnTypeRaw.Success)
						{
							var columnType = ColumnTypes.Standard;
							UInt16 decimals = 0;
							Boolean hasNumParam = true;
							// The first character picks the type; the second tells "in" (Integer)
							// from other 'i' codes (Image) and "cy" (Currency) from other 'c'
							// codes (Combination). '#' keeps Standard but still takes decimals, an
							// unknown character throws FormatException, and Date, Rtf, Integer and
							// Image ignore decimals.
							switch (columnTypeRaw.Value[0])
							{
								case 'd': columnType = ColumnTypes.Date; hasNumParam = false; break;
								case 'r': columnType = ColumnTypes.Rtf; hasNumParam = false; break;
								case 'i': if (columnTypeRaw.Value[1] == 'n') columnType = ColumnTypes.Integer; else columnType = ColumnTypes.Image; hasNumParam = false; break;
								case 'c': if (columnTypeRaw.Value[1] == 'y') { columnType = ColumnTypes.Currency; } else { columnType = ColumnTypes.Combination; } break;
								case 'p': columnType = ColumnTypes.Percent; break;
								case 'f': columnType = ColumnTypes.Float; break;
								case 'k': columnType = ColumnTypes.Weight_Kg; break;
								case '#': break;
								default: throw new FormatException("Invalid Column-Prefix Format!");
							}
							var decimalsCaputure = match.Groups[GN_Decimals];
							// A leading 'S' marks a negative parameter: "S2" gives 2 with the sign
							// bit set, which TypeNumParameter reads as -2. UInt16.Parse throws on
							// text that is not a number in the UInt16 range.
							if (hasNumParam && decimalsCaputure.Success)
							{
								var str = decimalsCaputure.Value;
								if (str.StartsWith("S"))
								{
									decimals = UInt16.Parse(str.Substring(1));
									pflags[GridColumnTypeNumParamSign] = 1;
								}
								else
								{
									decimals = UInt16.Parse(str);
									pflags[GridColumnTypeNumParamSign] = 0;
								}
							}
							pflags[GridColumnType] = (int)columnType;
							pflags[GridColumnTypeNumParam] = decimals;
						}
					}

					var filterCapture = match.Groups[GN_Filter];
					if (filterCapture.Success)
						switch (filterCapture.Value)
						{
							case "fs": pflags[SearchBarVisible] = 1;
								goto case "f";
							case "f": pflags[FilterDesignerVisible] = 1; break;
						}

					nameMin = prefix.Length; // Name beginnt am ersten Buchstaben hinter dem letzten Postfix
				}
				else if (postfix.Success)
				{
					// A postfix starting with '_' is a choice ID, FixedChoice when the next
					// character is 'F'; any other postfix is a Standard ID, the only kind that
					// takes an extension.
					String p = postfix.Value;
					if (p[0] == '_')
						if (p[1] == 'F')
							pflags[IDType] = (int)IDTypes.FixedChoice;
						else
							pflags[IDType] = (int)IDTypes.Choice;

					else // Standard-Poxtfix!
					{
						pflags[IDType] = (int)IDTypes.Standard;
						var idExtension = match.Groups[GN_IDExtra];
						if (idExtension.Success)
							IDExtension = idExtension.Value;
					}

					DataColumnName = DataColumnName.Substring(0, postfix.Index); // Name endet am ersten Buchstaben des ersten Postfixes
					nameMax = postfix.Index;
				}
			}
			if (matches.Count > 0)
				DataColumnName = DataColumnName.Substring(nameMin, nameMax - nameMin);
			return pflags;
		}

		public static String CreateDataColumn(String DataColumnName, BitVector32 Flags)
		{
			DataColumnParseResult pr = new DataColumnParseResult(DataColumnName, Flags);
			return CreateDataColumn(pr);
		}
		public static String CreateDataColumn(String DataColumnName, BitVector32 Flags, String IDExtension)
		{
			DataColumnParseResult pr = new DataColumnParseResult(DataColumnName, Flags, IDExtension);
			return CreateDataColumn(pr);
		}
		/// <summary>
		/// Reads state only through the property getters, so defaults for unprefixed names apply.
		/// Example: prefix, visible writable grid column, Currency with parameter 2, name "Price",
		/// Standard ID with extension "Alt" give "_vwcy2_PriceID_Alt".
		/// </summary>
		private static String CreateDataColumn(DataColumnParseResult ParseResult)
		{
			var sb = new StringBuilder();

			if (ParseResult.HasPrefix)
			{
				sb.Append('_');

				if (ParseResult.IsGridColumn)
				{
					// A grid column always gets 'v' or 'i', so a hidden column is encoded by 'i'
					// rather than by omission.
					if (ParseResult.IsGridVisible)
						sb.Append('v');
					else
						sb.Append('i');
					if (ParseResult.IsGridEditable)
						sb.Append('e');
					if (!ParseResult.IsReadOnly)
						sb.Append('w');

					// Standard and types without a case here add no code and no numeric parameter.
					// A parameter of 0 adds nothing, a negative one is written as 'S' and its
					// magnitude, e.g. -3 as "S3".
					switch (ParseResult.GridColumnType)
					{
						case ColumnTypes.Date: sb.Append("dt"); break;
						case ColumnTypes.Rtf: sb.Append("rtf"); break;
						case ColumnTypes.Integer: sb.Append("int"); break;
						case ColumnTypes.Image: sb.Append("img"); break;
						case ColumnTypes.Currency:
							sb.Append("cy");
							if (ParseResult.TypeNumParameter > 0)
								sb.Append(ParseResult.TypeNumParameter);
							else if (ParseResult.TypeNumParameter < 0)
								sb.Append('S').Append(-ParseResult.TypeNumParameter);
							break;
						case ColumnTypes.Percent:
							sb.Append("prc");
							if (ParseResult.TypeNumParameter > 0)
								sb.Append(ParseResult.TypeNumParameter);
							else if (ParseResult.TypeNumParameter < 0)
								sb.Append('S').Append(-ParseResult.TypeNumParameter);
							break;
						case ColumnTypes.Float:
							sb.Append("flt");
							if (ParseResult.TypeNumParameter > 0)
								sb.Append(ParseResult.TypeNumParameter);
							else if (ParseResult.TypeNumParameter < 0)
								sb.Append('S').Append(-ParseResult.TypeNumParameter);
							break;
						case ColumnTypes.Weight_Kg:
							sb.Append("kg");
							if (ParseResult.TypeNumParameter > 0)
								sb.Append(ParseResult.TypeNumParameter);
							else if (ParseResult.TypeNumParameter < 0)
								sb.Append('S').Append(-ParseResult.TypeNumParameter);
							break;
						case ColumnTypes.Combination:
							sb.Append("combi");
							if (ParseResult.TypeNumParameter > 0)
								sb.Append(ParseResult.TypeNumParameter);
							else if (ParseResult.TypeNumParameter < 0)
								sb.Append('S').Append(-ParseResult.TypeNumParameter);
							break;
					}

					sb.Append('_');
				}
				if (ParseResult.IsFilterVisible)
				{
					sb.Append('f');
					if (ParseResult.IsSearchBarVisible)
						sb.Append('s');
					sb.Append('_');
				}
			}

			sb.Append(ParseResult.DataColumnName);
			// Choice and FixedChoice carry no extension; a null or empty extension adds nothing
			// after "ID".
			switch (ParseResult.IDType)
			{
				case IDTypes.Standard:
					sb.Append("ID");
					if (!String.IsNullOrEmpty(ParseResult.IDExtension))
						sb.Append('_').Append(ParseResult.IDExtension);
					break;
				case IDTypes.Choice: sb.Append("_ChoiceID"); break;
				case IDTypes.FixedChoice: sb.Append("_FixedChoiceID"); break;
				default: break;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Looks up by the parsed name as ExtDataColumnName gives it. A miss on an already cached
		/// dictionary rebuilds it once, so columns added or renamed since caching are found; when
		/// the dictionary was just built, a miss returns null.
		/// </summary>
		public static DataColumn FindColumn(String Name, DataTable Table)
		{
			var mappingDictionary = GetMappingDictionary(Table, create: false);
			var newDict = mappingDictionary == null;
			if (newDict)
				mappingDictionary = GetMappingDictionary(Table, create: true);

			DataColumn foundColumn;
			if (mappingDictionary.TryGetValue(Name, out foundColumn))
				return foundColumn;

			if (!newDict)
				mappingDictionary = GetMappingDictionary(Table, create: true);

			if (mappingDictionary.TryGetValue(Name, out foundColumn))
				return foundColumn;
			return null;
		}

		/// <summary>
		/// Returns the cached dictionary as it is and builds one only when none is cached; unlike
		/// FindColumn it never rebuilds a stale one.
		/// </summary>
		public static ColumnMappingDictionary GetMappingDictionary(this DataTable Table)
		{
			var dic = GetMappingDictionary(Table, create: false);
			if (dic == null)
				Table.ExtendedProperties[MappingTableID] = dic = CreateMappingDictionary(Table);
			return dic;
		}

		/// <summary>
		/// return null if not found and create is false
		/// </summary>
		public static ColumnMappingDictionary GetMappingDictionary(DataTable Table, Boolean create)
		{
			// True always rebuilds and overwrites the cache; a value under the key that is not a
			// ColumnMappingDictionary reads as null.
			if (create)
				return (Table.ExtendedProperties[MappingTableID] = CreateMappingDictionary(Table))
					as ColumnMappingDictionary;
			return Table.ExtendedProperties[MappingTableID] as ColumnMappingDictionary;
		}

		private static ColumnMappingDictionary CreateMappingDictionary(DataTable Table)
		{
			var mapping = new ColumnMappingDictionary();
			// Columns with equal parsed names share one key, and the later column in Table.Columns
			// wins.
			foreach (DataColumn col in Table.Columns)
			{
				var pr = new DataColumnParseResult(col.ColumnName);
				mapping[pr.ExtDataColumnName] = col;
			}
			return mapping;
		}

		#endregion

		#region Parser

		// Constants
		private const String GN_Prefix = "Prefix", GN_Postfix = "Postfix",
			GN_Grid = "Grid", GN_Filter = "Filter", GN_Visible = "Visible",
			GN_UserEdit = "UserEdit", GN_Writable = "Writable",
			GN_ColumnType = "ColumnType", GN_Decimals = "Decimals", GN_IDExtra = "IDExtra";
		private const String MappingTableID = "DataColumnParser_MappingTable";
		private static Regex PrePostFixParser = new RegularExpression.DataColumnNameParser();
		/// <summary>
		/// Sections are laid out back to back: one-bit sections take a bit each and
		/// CreateSection(15, ...) takes four bits (0 to 15), giving PreFix bit 0, GridColumnType
		/// bits 5 to 8, GridColumnTypeNumParam bits 9 to 12, FilterDesignerVisible 13,
		/// SearchBarVisible 14, IDType bits 15 to 18 and the sign at bit 19.
		/// </summary>
		private static BitVector32.Section
			PreFix = BitVector32.CreateSection(1),
			GridColumn = BitVector32.CreateSection(1, PreFix),
			GridVisibleDefault = BitVector32.CreateSection(1, GridColumn),
			GridVisibleStateEditable = BitVector32.CreateSection(1, GridVisibleDefault),
			GridWritable = BitVector32.CreateSection(1, GridVisibleStateEditable),
			GridColumnType = BitVector32.CreateSection(15, GridWritable),
			GridColumnTypeNumParam = BitVector32.CreateSection(15, GridColumnType),
			FilterDesignerVisible = BitVector32.CreateSection(1, GridColumnTypeNumParam),
			SearchBarVisible = BitVector32.CreateSection(1, FilterDesignerVisible),
			IDType = BitVector32.CreateSection(15, SearchBarVisible),
			GridColumnTypeNumParamSign = BitVector32.CreateSection(1, IDType);

		/// <summary>
		/// + binds tighter than &lt;&lt;, so this is 1 &lt;&lt; (19 + 1) = 1048576, the value just
		/// above the highest flag bit.
		/// </summary>
		public static Int32 DataColumnFlagsMaxBit = 1 << GridColumnTypeNumParamSign.Offset + 1;
		#endregion
	}
}
