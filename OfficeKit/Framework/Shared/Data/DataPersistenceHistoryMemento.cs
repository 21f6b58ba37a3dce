/*
 * Wraps a DataSet as a memento and carries it through owned-data serialization. SerializeOwnedData
 * writes a BitVector32 flag word and then the data set when its HasData bit is set;
 * DeserializeOwnedData reads them back in the same order. GetInternalData and GetNestedData yield
 * nothing, so the data set travels only through these two methods.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using SimmoTech.Utils.Data;
using SimmoTech.Utils.Serialization;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Data;

namespace IxvoTia.OfficeKit.Framework.Shared.Data
{
    public class DataPersistenceHistoryMemento : Memento.Memento, IOwnedDataSerializableAndRecreatable, ISerializationDataNesting
    {
        #region Data

        DataSet Data;

        public DataPersistenceHistoryMemento() { }
        public DataPersistenceHistoryMemento(DataSet Data)
        {
            this.Data = Data;
        }

        #endregion
        #region Serialization

        const Int32 HasData = 1;

        /// <summary>
        /// HasData is set only when the first table has a row, so a data set with no tables or an
        /// empty first table is written as the flag word alone, even if later tables hold rows.
        /// </summary>
        private BitVector32 GetSerializationState()
        {
            return new BitVector32()
            {
                [HasData] =
                    Data != null && Data.Tables.Count > 0 && Data.Tables[0].Rows.Count > 0
            };
        }

        public void SerializeOwnedData(SerializationWriter writer, Object context)
        {
            BitVector32 serState = GetSerializationState();
            writer.WriteOptimized(serState);
            if (serState[HasData])
                AdoNetHelper.SerializeDataSet(Data, writer);
        }
        /// <summary>
        /// When the bit is clear, Data keeps its current value, which is null after the
        /// parameterless constructor.
        /// </summary>
        public void DeserializeOwnedData(SerializationReader reader, Object context)
        {
            BitVector32 serState = reader.ReadBitVector32();
            if (serState[HasData])
                Data = AdoNetHelper.DeserializeDataSet(new FastSerializableDataSet(), reader);
        }

        #endregion
        #region Memento Interface

        public override Type MementoOwnerType { get { return typeof(DataPersistenceHistoryMemento); } }

        public override IEnumerable<Accessor> GetInternalData()
        {
            yield break;
        }

        public override IEnumerable<gnesteddel> GetNestedData()
        {
            yield break;
        }

        #endregion
    }
}
