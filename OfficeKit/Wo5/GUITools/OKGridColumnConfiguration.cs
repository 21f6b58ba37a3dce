/*
 * Holds the display and behaviour settings of one grid column, and writes them to and reads them
 * from a compact binary stream. GetSerializationContext packs the three boolean settings into a
 * BitVector32, along with one presence flag per optional value. SerializeOwnedData writes that
 * vector first and then only the values whose flags ask for them. DeserializeOwnedData reads the
 * vector and the same values back in the same order. Name, DataPropertyName and HeaderText share
 * state: when they are equal, or when HeaderText can be parsed back from DataPropertyName, the
 * duplicate string is left out of the stream and rebuilt on reading.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections.Specialized;
using SimmoTech.Utils.Serialization;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Memento;
using System.ComponentModel;

namespace IxvoTia.Wo5.GUITools
{
	/// <summary>
	/// Every property is a plain stored value with no side effects; the serializer, ToString and
	/// the property grid categories are the only readers shown here.
	/// </summary>
	[Serializable]
    public class OKGridColumnConfiguration : 
		IOwnedDataSerializableAndRecreatable,
		ISerializationDataNesting
    {
        /// <summary>
        /// The Column DataProperty which will be bound to.
        /// </summary>
		[Category("KIT.Advanced")]
		[Description("Do not change this!")]
		public String DataPropertyName { get; set; } = string.Empty;

		/// <summary>
		/// Compared with DataPropertyName and HeaderText when serializing; an empty Name is not
		/// written to the stream.
		/// </summary>
		[Description("Do not change this!")]
		[Category("KIT.Advanced")]
		public String Name { get; set; } = string.Empty;

		/// <summary>
		/// The Column HeaderText.
		/// </summary>
		[Category("KIT.ColumnDesign")]
		public String HeaderText
		{
			get { return _HeaderText; }
			set { _HeaderText = value; }
		}
		private String _HeaderText = string.Empty;

		/// <summary>
		/// Is this Column readonly in the UI?
		/// </summary>
		[Category("KIT.ColumnBehavior")]
		public Boolean ReadOnly
		{
			get { return _ReadOnly; }
			set { _ReadOnly = value; }
		}
		private bool _ReadOnly;

		/// <summary>
		/// Index of Column in the Grid
		/// </summary>
		[Category("KIT.ColumnDesign")]
		public int DisplayIndex { get; set; } = -1;

		/// <summary>
		/// Width of the Columns in pixel.
		/// </summary>
        [Category("KIT.ColumnDesign")]
		public int Width
		{
			get { return _Width; }
			set { _Width = value; }
		}
		private int _Width;

		[Category("KIT.ColumnDesign")]
		public DataGridViewAutoSizeColumnMode AutoSizeColumnMode
		{
			get { return _AutoSizeColumnMode; }
			set { _AutoSizeColumnMode = value; }
		}
		private DataGridViewAutoSizeColumnMode _AutoSizeColumnMode;

		[Category("KIT.ColumnDesign")]
		public DataGridViewContentAlignment Alignment
		{
			get { return _Alignment; }
			set { _Alignment = value; }
		}
		private DataGridViewContentAlignment _Alignment;

		/// <summary>
		/// 100 counts as unset: that value is never written, and it is restored when the flag is
		/// clear on reading.
		/// </summary>
		[Category("KIT.ColumnDesign")]
		public float FillWeight { get; set; } = 100f;

		[Category("KIT.ColumnBehavior")]
		public SortOrder SortOrder
		{
			get { return _SortOrder; }
			set { _SortOrder = value; }
		}
		private SortOrder _SortOrder;

		[Category("KIT.ColumnDesign")]
		public Boolean Visible
		{
			get { return _Visible; }
			set { _Visible = value; }
		}
		/// <summary>
		/// Has no initializer, so a new instance starts with Visible false; the visible bit is
		/// written on every serialization, so the value always round-trips.
		/// </summary>
		private Boolean _Visible;

        /// <summary>
        /// Is this column frozen (will the velues visible when scrolling horz)
        /// </summary>
		[Category("KIT.ColumnBehavior")]
		public Boolean Frozen
		{
			get { return _Frozen; }
			set { _Frozen = value; }
		}
		private Boolean _Frozen;

		[Category("KIT.ColumnDesign")]
		public System.Drawing.Font Font
		{
			get { return _Font; }
			set { _Font = value; }
		}
		private System.Drawing.Font _Font;

		[Category("KIT.ColumnDesign")]
		public System.Drawing.Color BackColor
		{
			get { return _BackColor; }
			set { _BackColor = value; }
		}
		private System.Drawing.Color _BackColor;


		[Category("KIT.ColumnDesign")]
		public System.Drawing.Color ForeColor
		{
			get { return _ForeColor; }
			set { _ForeColor = value; }
		}
		private System.Drawing.Color _ForeColor;

		[Category("KIT.ColumnDesign")]
		public System.Drawing.Color SelectionForeColor
		{
			get { return _SelectionColor; }
			set { _SelectionColor = value; }
		}
		private System.Drawing.Color _SelectionColor;





		#region constructor(s)

		public OKGridColumnConfiguration()
			: base()
		{}

		#endregion
		#region methods

		/// <summary>
		/// Joins DataPropertyName, HeaderText and Name in that order; for example "Price", "Price",
		/// "colPrice", index 2, read-only, width 80, no sort gives
		/// "Price|Price|colPrice|DIdx:2|RO:True|W:80|SO:None".
		/// </summary>
		public override string ToString()
		{
			return String.Format(
				"{0}|{1}|{2}|DIdx:{3}|RO:{4}|W:{5}|SO:{6}",
				DataPropertyName,
				HeaderText,
				Name,
				DisplayIndex,
				ReadOnly,
				Width,
				SortOrder
				);
		}

		/// <summary>
		/// Builds the header that decides what SerializeOwnedData writes. The bit constants here
		/// must keep the same values as those in SerializeOwnedData and DeserializeOwnedData,
		/// because the stream carries only the packed number.
		/// </summary>
		private BitVector32 GetSerializationContext()
		{
            BitVector32 bits = new BitVector32();
			const Int32 IsReadOnly = 0x01;
			const Int32 IsVisible = 0x02;
			const Int32 NameIsDataProperty = 0x04;
			const Int32 NameIsHeaderText = 0x08;
			const Int32 ParsedNameIsHeaderText = 0x10;
            const Int32 HasDisplayIndex = 0x20;
			const Int32 HasWidth = 0x40;
			const Int32 HasSortOrder = 0x80;
			const Int32 HasName = 0x100;
			const Int32 IsFrozen = 0x200;
			const Int32 HasAutoSizeMode = 0x400;
			const Int32 HasFillWeight = 0x800;
			const Int32 HasFont = 0x1000;
			const Int32 HasBackColor = 0x2000;
			const Int32 HasForeColor = 0x4000;
			const Int32 HasSelectionForeColor = 0x8000;
			const Int32 HasAlignment = 0x10000;

            bits[IsReadOnly] = ReadOnly;
            bits[IsVisible] = Visible;
			bits[IsFrozen] = Frozen;

            // HasName and NameIsDataProperty are set independently. With Name and DataPropertyName
            // both empty, HasName is clear but NameIsDataProperty is set, so neither string is
            // written, and reading copies the unread Name into DataPropertyName.
            bits[HasName] = !String.IsNullOrEmpty(Name);
            bits[NameIsDataProperty] = Name == DataPropertyName;

            // The assignment inside the condition both stores whether Name equals HeaderText and
            // branches on it; on a match the parsed check is skipped and its bit cleared, since
            // the reader then rebuilds HeaderText from Name.
            if (bits[NameIsHeaderText] = Name == HeaderText)
			{
				bits[ParsedNameIsHeaderText] = false;
			}
			else
			{
				String DataName;
                String parsedHeaderText;

				// HeaderText is compared with the header text that DataColumnParser derives from
				// DataPropertyName. The reader repeats this same call, so a match lets HeaderText
				// be omitted; the derived data name is not used here.
				DataColumnParser.GetDataColumnFlags(DataPropertyName, out parsedHeaderText, out DataName);

				bits[ParsedNameIsHeaderText] = parsedHeaderText == HeaderText;
			}

			// Each Has flag is set only when the value differs from its default: DisplayIndex -1,
			// Width 0 or less, FillWeight 100, no sort, no font or an empty color leave their bits
			// clear, and nothing is written for them.
			bits[HasDisplayIndex] = DisplayIndex >= 0;
			bits[HasAutoSizeMode] = AutoSizeColumnMode != DataGridViewAutoSizeColumnMode.NotSet;
			bits[HasFillWeight] = FillWeight != 100.0f;
			bits[HasWidth] = Width > 0;
			bits[HasSortOrder] = SortOrder != SortOrder.None;
			bits[HasFont] = Font != null;

			bits[HasBackColor] = BackColor != System.Drawing.Color.Empty;
			bits[HasForeColor] = ForeColor != System.Drawing.Color.Empty;
			bits[HasSelectionForeColor] = SelectionForeColor != System.Drawing.Color.Empty;

			bits[HasAlignment] = Alignment != DataGridViewContentAlignment.NotSet;


            return bits;
		}

		#endregion
		#region IOwnedDataSerializable

		/// <summary>
		/// Writes the header from GetSerializationContext and then the flagged values. The write
		/// order here must equal the read order in DeserializeOwnedData; the context argument is
		/// not used.
		/// </summary>
		public void SerializeOwnedData(SerializationWriter writer, object context)
		{
			const Int32 IsReadOnly = 0x01;
			const Int32 IsVisible = 0x02;
			const Int32 NameIsDataProperty = 0x04;
			const Int32 NameIsHeaderText = 0x08;
			const Int32 ParsedNameIsHeaderText = 0x10;
            const Int32 HasDisplayIndex = 0x20;
			const Int32 HasWidth = 0x40;
			const Int32 HasSortOrder = 0x80;
			const Int32 HasName = 0x100;
			const Int32 IsFrozen = 0x200;
			const Int32 HasAutoSizeMode = 0x400;
			const Int32 HasFillWeight = 0x800;
			const Int32 HasFont = 0x1000;
			const Int32 HasBackColor = 0x2000;
			const Int32 HasForeColor = 0x4000;
			const Int32 HasSelectionForeColor = 0x8000;
			const Int32 HasAlignment = 0x10000;

			BitVector32 bits = GetSerializationContext();

			writer.WriteOptimized(bits);

			if (bits[HasName])
			{
				writer.WriteOptimized(Name);
			}

			if (!bits[NameIsDataProperty])
			{
				writer.WriteOptimized(DataPropertyName);
			}
			// HeaderText is written only when neither shortcut applies, that is, when it differs
			// from Name and from the text parsed out of DataPropertyName.
			if (!bits[NameIsHeaderText] && !bits[ParsedNameIsHeaderText])
			{
				writer.WriteOptimized(HeaderText);
			}

			
            if (bits[HasDisplayIndex])
			{
                writer.WriteOptimized(DisplayIndex);
			}

			if (bits[HasWidth])
			{
				writer.WriteOptimized(Width);
			}

			if (bits[HasSortOrder])
			{
				writer.WriteOptimized((Int32)SortOrder);
			}

			if (bits[HasAutoSizeMode])
			{
				writer.WriteOptimized((Int32)AutoSizeColumnMode);
			}

			if (bits[HasFillWeight])
			{
				writer.Write(FillWeight);
			}

			// A font is stored as its name, size and style rather than as an object, and is
			// rebuilt from those three values on reading.
			if (bits[HasFont])
			{
				writer.WriteOptimized(Font.Name);
				writer.Write(Font.Size);
				writer.WriteOptimized((Int32)Font.Style);
			}

			// Colors are stored as 32-bit ARGB integers.
			if (bits[HasBackColor])
			{
				writer.Write(BackColor.ToArgb());
			}

			if (bits[HasForeColor])
			{
				writer.Write(ForeColor.ToArgb());
			}

			if (bits[HasSelectionForeColor])
			{
				writer.Write(SelectionForeColor.ToArgb());
			}

			if (bits[HasAlignment])
			{
				writer.WriteOptimized((Int32)(Alignment));
			}

        }
		/// <summary>
		/// Reads the header and then the values in the order SerializeOwnedData wrote them.
		/// Properties with an else branch are reset to their default when their flag is clear;
		/// Name, DisplayIndex, Width and SortOrder are assigned only when flagged, and otherwise
		/// keep their current values.
		/// </summary>
		public void DeserializeOwnedData(SerializationReader reader, object context)
		{
			const Int32 IsReadOnly = 0x01;
			const Int32 IsVisible = 0x02;
			const Int32 NameIsDataProperty = 0x04;
			const Int32 NameIsHeaderText = 0x08;
			const Int32 ParsedNameIsHeaderText = 0x10;
			const Int32 HasDisplayIndex = 0x20;
			const Int32 HasWidth = 0x40;
			const Int32 HasSortOrder = 0x80;
			const Int32 HasName = 0x100;
			const Int32 IsFrozen = 0x200;
			const Int32 HasAutoSizeMode = 0x400;
			const Int32 HasFillWeight = 0x800;
			const Int32 HasFont = 0x1000;
			const Int32 HasBackColor = 0x2000;
			const Int32 HasForeColor = 0x4000;
			const Int32 HasSelectionForeColor = 0x8000;
			const Int32 HasAlignment = 0x10000;

			BitVector32 bits = reader.ReadOptimizedBitVector32();

			Visible = bits[IsVisible];
			ReadOnly = bits[IsReadOnly];

			Frozen = bits[IsFrozen];

			if (bits[HasName])
			{
				Name = reader.ReadOptimizedString();
			}
			// Name must already be restored here, because a set NameIsDataProperty bit copies it
			// into DataPropertyName.
			if (!bits[NameIsDataProperty])
			{
				DataPropertyName = reader.ReadOptimizedString();
			}
			else
			{
				DataPropertyName = Name;
			}
			


			// Needs both Name and DataPropertyName restored first, since HeaderText is rebuilt
			// from one or the other.
			if (!bits[NameIsHeaderText])
			{

				if (!bits[ParsedNameIsHeaderText])
				{

					HeaderText = reader.ReadOptimizedString();

				}
				else
				{
					String temp;
					// The parsed header text goes straight into the backing field, because a
					// property cannot be passed as an out argument; the data name output is
					// discarded.
					DataColumnParser.GetDataColumnFlags(DataPropertyName, out this._HeaderText, out temp);
				}


			}
			else
			{
				HeaderText = Name;
			}


			if (bits[HasDisplayIndex])
			{
                DisplayIndex = reader.ReadOptimizedInt32();
			}

			if (bits[HasWidth])
			{
				Width = reader.ReadOptimizedInt32();
			}

			if (bits[HasSortOrder])
			{
				SortOrder = (SortOrder)reader.ReadOptimizedInt32();
			}

			if (bits[HasAutoSizeMode])
			{
				AutoSizeColumnMode = (DataGridViewAutoSizeColumnMode)reader.ReadOptimizedInt32();
			}
			else
			{
				AutoSizeColumnMode = DataGridViewAutoSizeColumnMode.NotSet;
			}

			if (bits[HasFillWeight])
			{
				FillWeight = reader.ReadSingle();
			}
			else
			{
				FillWeight = 100.0f;
			}


			if (bits[HasFont])
			{
				String fontName = reader.ReadOptimizedString();
				float fontSize = reader.ReadSingle();
				System.Drawing.FontStyle fontStyle = (System.Drawing.FontStyle)reader.ReadOptimizedUInt32();

				Font = new System.Drawing.Font(fontName, fontSize, fontStyle);
			}
			else
			{
				Font = null;
			}

			if (bits[HasBackColor])
			{
				// FromArgb rebuilds the color from its ARGB value, so a named color such as
				// Color.Red comes back as an unnamed color with the same components.
				BackColor = System.Drawing.Color.FromArgb(reader.ReadInt32());
			}
			else
			{
				BackColor = System.Drawing.Color.Empty;
			}

			if (bits[HasForeColor])
			{
				ForeColor = System.Drawing.Color.FromArgb(reader.ReadInt32());
			}
			else
			{
				ForeColor = System.Drawing.Color.Empty;
			}

			if (bits[HasSelectionForeColor])
			{
				SelectionForeColor = System.Drawing.Color.FromArgb(reader.ReadInt32());
			}
			else
			{
				SelectionForeColor = System.Drawing.Color.Empty;
			}

			if (bits[HasAlignment])
			{
				Alignment = (DataGridViewContentAlignment)reader.ReadOptimizedInt32();
			}
			else
			{
				Alignment = DataGridViewContentAlignment.NotSet;
			}

		}

		#endregion
		#region ISerializationDataNesting Members

		/// <summary>
		/// Yields nothing: the column exposes no internal accessors.
		/// </summary>
		public IEnumerable<Memento.Accessor> GetInternalData()
		{
			yield break;
		}

		/// <summary>
		/// Yields nothing: the column has no nested objects; the owning grid configuration lists
		/// each column as its own nested data.
		/// </summary>
		public IEnumerable<gnesteddel> GetNestedData()
		{
			yield break;
		}

		#endregion
    }
}
