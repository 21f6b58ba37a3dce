// Stand-in for the SimmoTech fast serialization library (SimmoTech.Utils.Data), which cannot be had here.
// Own code written from the callers in this tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using SimmoTech.Utils.Serialization;

namespace SimmoTech.Utils.Data
{
    /// <summary>
    /// Writes DataSets into the serializer streams and reads them back: the XML schema followed by
    /// the data as DiffGram, so row states and original values are kept.
    /// </summary>
    public static class AdoNetHelper
    {
        public static void SerializeDataSet(DataSet dataSet, SerializationWriter writer)
        {
            // Values the writer writes as null (IFastSerializeAsNull: caches of the writing domain,
            // such as a row's business object) are no data to send: their columns are left out.
            dataSet = WithoutAsNullColumns(dataSet);
            // Tables in XML namespaces (a typed table's namespace names its type) would be written
            // as one schema fragment per namespace, which ReadXmlSchema does not read back in table
            // order: schema and data are written without them, the namespaces follow.
            string[] namespaces = SetNamespaces(dataSet, null);
            try
            {
                using (StringWriter schema = new StringWriter())
                using (StringWriter data = new StringWriter())
                {
                    dataSet.WriteXmlSchema(schema);
                    dataSet.WriteXml(data, XmlWriteMode.DiffGram);
                    writer.WriteOptimized(schema.ToString());
                    writer.WriteOptimized(data.ToString());
                }
            }
            finally
            {
                SetNamespaces(dataSet, namespaces);
            }
            writer.WriteOptimized(namespaces);
            // ReadXmlSchema does not keep the order of the relations, which callers index by
            // position (DataTable.ChildRelations): their names follow in the data set's order.
            string[] relations = new string[dataSet.Relations.Count];
            for (int i = 0; i < relations.Length; i++)
                relations[i] = dataSet.Relations[i].RelationName;
            writer.WriteOptimized(relations);
            // The schema gives the data set's own extended properties back as text: those of a
            // simple type follow with their type.
            List<DictionaryEntry> properties = new List<DictionaryEntry>();
            foreach (DictionaryEntry property in dataSet.ExtendedProperties)
                if (property.Key is string && property.Value != null && Type.GetTypeCode(property.Value.GetType()) != TypeCode.Object)
                    properties.Add(property);
            writer.WriteOptimized(properties.Count);
            foreach (DictionaryEntry property in properties)
            {
                writer.WriteObject(property.Key);
                writer.WriteObject(property.Value);
            }
        }

        /// <summary>
        /// The data set itself, or a copy of it without the columns whose type is IFastSerializeAsNull.
        /// </summary>
        private static DataSet WithoutAsNullColumns(DataSet dataSet)
        {
            DataSet copy = null;
            for (int i = 0; i < dataSet.Tables.Count; i++)
                foreach (DataColumn column in dataSet.Tables[i].Columns)
                    if (typeof(IFastSerializeAsNull).IsAssignableFrom(column.DataType))
                    {
                        if (copy == null)
                            copy = dataSet.Copy();
                        copy.Tables[i].Columns.Remove(column.ColumnName);
                    }
            return copy ?? dataSet;
        }

        /// <summary>
        /// Adds the relations of dataSet again in the order of Names.
        /// </summary>
        private static void SetRelationOrder(DataSet dataSet, string[] Names)
        {
            DataRelation[] relations = new DataRelation[Names.Length];
            for (int i = 0; i < Names.Length; i++)
                relations[i] = dataSet.Relations[Names[i]];
            if (Array.IndexOf(relations, null) >= 0 || relations.Length != dataSet.Relations.Count)
                return;
            foreach (DataRelation relation in relations)
                dataSet.Relations.Remove(relation);
            dataSet.Relations.AddRange(relations);
        }

        /// <summary>
        /// Sets the namespaces of the DataSet and its tables (in table order) to Values, or to none
        /// when Values is null; returns the ones they had.
        /// </summary>
        private static string[] SetNamespaces(DataSet dataSet, string[] Values)
        {
            string[] old = new string[dataSet.Tables.Count + 1];
            old[0] = dataSet.Namespace;
            dataSet.Namespace = Values == null ? string.Empty : Values[0];
            for (int i = 0; i < dataSet.Tables.Count; i++)
            {
                old[i + 1] = dataSet.Tables[i].Namespace;
                dataSet.Tables[i].Namespace = Values == null ? string.Empty : Values[i + 1];
            }
            return old;
        }

        /// <summary>
        /// Fills dataSet (whose tables are created from the written schema unless it already
        /// has tables, as a typed DataSet does) and returns it.
        /// </summary>
        public static DataSet DeserializeDataSet(DataSet dataSet, SerializationReader reader)
        {
            string schema = reader.ReadOptimizedString();
            string data = reader.ReadOptimizedString();
            string[] namespaces = reader.ReadOptimizedStringArray();
            string[] relations = reader.ReadOptimizedStringArray();
            DictionaryEntry[] properties = new DictionaryEntry[reader.ReadOptimizedInt32()];
            for (int i = 0; i < properties.Length; i++)
                properties[i] = new DictionaryEntry(reader.ReadObject(), reader.ReadObject());
            // the tables of a typed DataSet read the data without their namespaces, as written
            string[] own = SetNamespaces(dataSet, null);
            if (dataSet.Tables.Count == 0)
            {
                using (StringReader schemaReader = new StringReader(schema))
                    dataSet.ReadXmlSchema(schemaReader);
                SetRelationOrder(dataSet, relations);
            }
            bool enforce = dataSet.EnforceConstraints;
            dataSet.EnforceConstraints = false;
            using (StringReader dataReader = new StringReader(data))
                dataSet.ReadXml(dataReader, XmlReadMode.DiffGram);
            dataSet.EnforceConstraints = enforce;
            SetNamespaces(dataSet, namespaces.Length == dataSet.Tables.Count + 1 ? namespaces : own);
            foreach (DictionaryEntry property in properties)
                dataSet.ExtendedProperties[property.Key] = property.Value;
            return dataSet;
        }

        /// <summary>
        /// The DataSet as a byte array; DeserializeDataSet(byte[]) reads it back.
        /// </summary>
        public static byte[] SerializeDataSet(DataSet dataSet)
        {
            using (SerializationWriter writer = new SerializationWriter())
            {
                SerializeDataSet(dataSet, writer);
                return writer.ToArray();
            }
        }

        public static DataSet DeserializeDataSet(byte[] data)
        {
            return DeserializeDataSet(new FastSerializableDataSet(), data);
        }

        internal static DataSet DeserializeDataSet(DataSet dataSet, byte[] data)
        {
            using (SerializationReader reader = new SerializationReader(data))
                return DeserializeDataSet(dataSet, reader);
        }

        /// <summary>
        /// A typed DataSet as compressed bytes; DeserializeTypedCompressedDataSet reads it back.
        /// </summary>
        public static byte[] SerializeTypedDataSetCompressed(DataSet dataSet)
        {
            byte[] data = SerializeDataSet(dataSet);
            using (MemoryStream target = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(target, CompressionMode.Compress, true))
                    zip.Write(data, 0, data.Length);
                return target.ToArray();
            }
        }

        public static DataSet DeserializeTypedCompressedDataSet(Type dataSetType, byte[] data)
        {
            using (MemoryStream source = new MemoryStream(data, false))
            using (GZipStream zip = new GZipStream(source, CompressionMode.Decompress))
            using (MemoryStream target = new MemoryStream())
            {
                zip.CopyTo(target);
                return DeserializeDataSet((DataSet)Activator.CreateInstance(dataSetType), target.ToArray());
            }
        }
    }
}
