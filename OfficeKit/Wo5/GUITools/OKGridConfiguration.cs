/*
 * Keeps a grid's saved layout: the list of column configurations and the default row height, with
 * OKGrid reported as the memento owner. Serialization writes a two-bit header, then the column
 * count, then each column's owned data in list order, then the row height if it is not Normal.
 * Deserialization reads the same sequence and appends one new column object per entry.
 * GetNestedData exposes every column as nested data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Collections.Specialized;
using SimmoTech.Utils;
using SimmoTech.Utils.Serialization;
using System.Collections;
using IxvoTia.OfficeKit.Memento;
using System.ComponentModel;

namespace IxvoTia.Wo5.GUITools
{
	[Serializable]
    public class OKGridConfiguration : 
		NoInternalDataMemento, 
		IOwnedDataSerializableAndRecreatable
    {
        

        [Category("KIT.ColumnDesign")]
        public List<OKGridColumnConfiguration> ColumnConfList
        {
            get { return _ColumnConfList; }
			private set { _ColumnConfList = value; }
        }
		/// <summary>
		/// Created empty in the constructor and replaced only through the private setter, so
		/// callers add and remove columns on this same list.
		/// </summary>
		private List<OKGridColumnConfiguration> _ColumnConfList;

        [Category("KIT.RowDesign")]
		public OKGrid.RowHeightEnum DefaultRowHeight
        {
            get { return _DefaultRowHeight; }
            set { _DefaultRowHeight = value; }
        }
		private OKGrid.RowHeightEnum _DefaultRowHeight;




		#region constructor(s)

		public OKGridConfiguration()
			: base()
		{
			ColumnConfList = new List<OKGridColumnConfiguration>();
		}

		#endregion
		#region methods

		public override string ToString()
		{
            StringBuilder ret = new StringBuilder();

			ret.Append("OKGridConfiguration\n");
			foreach (OKGridColumnConfiguration item in ColumnConfList)
			{
                // Format index 1 is the column and index 0 the newline, so each line is two tabs,
                // the column's ToString, then a line break.
                ret.AppendFormat("\t\t{1}{0}", Environment.NewLine, item);
			}

			ret.AppendFormat("\tRowHeight:{1}{0}", Environment.NewLine, DefaultRowHeight);

			return ret.ToString();
		}

		#endregion
		#region properties
        /// <summary>
        /// Der MementoOwner ist das OKGrid, welches die OKGridConfigurationen inhaltlich überprägt
        /// </summary>
		public override Type MementoOwnerType
		{
			get { return typeof(OKGrid); }
		}

		#endregion
		#region IOwnedDataSerializable

		/// <summary>
		/// A null or empty list clears HasColumnList, so no count is written, and reading adds no
		/// columns.
		/// </summary>
		private BitVector32 GetSerializationContext()
		{
            BitVector32 bits = new BitVector32();
			const Int32 HasDefaultRowHeight = 0x01;
			const Int32 HasColumnList = 0x02;

			bits[HasDefaultRowHeight] = DefaultRowHeight != OKGrid.RowHeightEnum.Normal;
            bits[HasColumnList] = ColumnConfList != null && ColumnConfList.Count > 0;

            return bits;
		}

		public void SerializeOwnedData(SerializationWriter writer, object context)
		{
			const Int32 HasDefaultRowHeight = 0x01;
			const Int32 HasColumnList = 0x02;

			BitVector32 bits = GetSerializationContext();

			writer.WriteOptimized(bits);

			// Columns come before the row height in the stream, and DeserializeOwnedData must read
			// them in this same order; each column gets a null context.
			if (bits[HasColumnList])
			{
				writer.WriteOptimized(ColumnConfList.Count);
				for (Int32 index = 0; index < ColumnConfList.Count; index++)
				{
					ColumnConfList[index].SerializeOwnedData(writer, null);
				}
			}

			if (bits[HasDefaultRowHeight])
			{
				writer.WriteOptimized((Int32)DefaultRowHeight);
			}


        }
		/// <summary>
		/// Read columns are appended to ColumnConfList without clearing it, so on a fresh instance
		/// the list ends up with exactly the stored count. When the row height bit is clear,
		/// DefaultRowHeight keeps its current value.
		/// </summary>
		public void DeserializeOwnedData(SerializationReader reader, object context)
		{
			const Int32 HasDefaultRowHeight = 0x01;
			const Int32 HasColumnList = 0x02;

			BitVector32 bits = reader.ReadOptimizedBitVector32();

			if (bits[HasColumnList])
			{
				Int32 columnCount = reader.ReadOptimizedInt32();
				for (Int32 index = 0; index < columnCount; index++)
				{
					OKGridColumnConfiguration conf = new OKGridColumnConfiguration();
					conf.DeserializeOwnedData(reader, null);
					ColumnConfList.Add(conf);
				}
			}

			if (bits[HasDefaultRowHeight])
			{
				DefaultRowHeight = (OKGrid.RowHeightEnum)reader.ReadOptimizedInt32();
			}

		}
		#endregion
		#region ISerializationNestingData Members

		public override IEnumerable<gnesteddel> GetNestedData()
		{
			if (ColumnConfList != null)
			{
				foreach (OKGridColumnConfiguration item in ColumnConfList)
				{
					// The foreach variable is new on each iteration, so each delegate returns the
					// column it was created for.
					yield return new gnesteddel(() => { return item; });
				}
			}
		}
		#endregion
    }
}
