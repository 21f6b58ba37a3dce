/*
 * Round-trips a filter service's memento through a buffer and a file, and checks the
 * SerializationWriter and SerializationReader pair underneath. The first test builds two named
 * condition trees and restores them both ways. It compares the restored trees by their rendered
 * WHERE text, then checks the deserializer's disk cache and its null results for unusable input.
 * The second test writes many kinds of values in a fixed order and reads them back in that order.
 * It ends at the stream's end, so reads and writes must use the same number of bytes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Memento;
using SimmoTech.Utils.Serialization;
using Xunit;
using MementoBase = IxvoTia.OfficeKit.Memento.Memento;

namespace IxvoTia.Tests.Part010
{
    /// <summary>
    /// Mementos as the program writes them (the filter memento of 003, whose nested data are the
    /// serialized condition trees) and the fast serializer under them.
    /// </summary>
    public class MementoTests
    {
        /// <summary>
        /// The two filters mix LIKE, IN with parameters, and a comparison against a DateTime
        /// literal, so fields, parameters and literals all pass through serialization.
        /// </summary>
        static FilterService_DataTable Filters()
        {
            FilterService_DataTable f = new FilterService_DataTable();
            f.Objects["Kunden"] = new AND(new LIKE(new FULLYQUALIFIEDFIELD<string>("TPerson.Name"), new PARAMETER<string>("M*")),
                new IN<int>(new DBFIELD<int>("PersonTyp_FixedChoiceID"), new PARAMETER<int>(1), new PARAMETER<int>(2)));
            f.Objects["Offen"] = new MORE<DateTime>(new DBFIELD<DateTime>("Datum"), new LITERAL<DateTime>(new DateTime(2024, 5, 1, 8, 30, 0)));
            return f;
        }

        /// <summary>
        /// Restored trees are compared by their WHERE rendering, and the two null arguments are
        /// passed as they stand.
        /// </summary>
        static string Render(FilterService_DataTable Filter, string Name)
        {
            return Filter.Objects[Name].Render<WHERE_RenderingAttribute>(new StringBuilder(), null, null).ToString();
        }

        [Fact]
        public void MementoWithNestedDataRoundTripsThroughBufferAndDisk()
        {
            FilterService_DataTable original = Filters();
            IMemento memento = FilterService_DataTable.GetState(original);
            MementoBase.UpdateInternalData((ISerializationDataNesting)memento);         // walks the nested condition trees

            FilterService_DataTable fromBuffer = FilterService_DataTable.GetFilterService(MementoBase.Deserializer.FromBuffer(memento.SerializeToBuffer()));
            // Names are sorted because the service's order is not relied on.
            Assert.Equal(new[] { "Kunden", "Offen" }, Sorted(fromBuffer.GetAvailableFilterNames()));
            Assert.Equal(Render(original, "Kunden"), Render(fromBuffer, "Kunden"));
            Assert.Equal(Render(original, "Offen"), Render(fromBuffer, "Offen"));

            // The folder is unique, and the file goes into a "sub" folder that does not exist yet.
            string dir = Path.Combine(Path.GetTempPath(), "ixvotia_t10_" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(dir, "sub", "Filter.memento");
            try
            {
                memento.SerializeToDisk(file);                                              // creates the folder
                FilterService_DataTable fromDisk = new FilterService_DataTable();
                // This filter is not in the memento, so its absence afterwards shows that loading
                // replaces the old content.
                fromDisk.Objects["Alt"] = CONST_LITERAL.FALSE_BOOL;
                Assert.True(((IMementoOwner)fromDisk).DeserializeState(file));              // replaces what was there
                Assert.Equal(new[] { "Kunden", "Offen" }, Sorted(fromDisk.GetAvailableFilterNames()));
                Assert.Equal(Render(original, "Kunden"), Render(fromDisk, "Kunden"));

                // the cache keeps a file's content until the program writes it anew
                Assert.NotNull(MementoBase.Deserializer.FromDisk(file, true));
                // The six bytes are not a memento; they only replace the file's content on disk.
                File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4, 5, 6 });
                // The read with the cache flag still returns the content the program wrote
                // earlier.
                Assert.NotNull(MementoBase.Deserializer.FromDisk(file, true));
                // Without the flag the file is read again, and the foreign bytes give null.
                Assert.Null(MementoBase.Deserializer.FromDisk(file));
                // A write by the program renews the cached entry, so the cached read now gives the
                // empty service.
                FilterService_DataTable.GetState(new FilterService_DataTable()).SerializeToDisk(file);
                Assert.Empty(FilterService_DataTable.GetFilterService(MementoBase.Deserializer.FromDisk(file, true)).GetAvailableFilterNames());
            }
            finally
            {
                // The recursive delete also removes the "sub" folder and the file.
                Directory.Delete(dir, true);
            }

            // no memento: null, empty, foreign data, a missing file
            Assert.Null(MementoBase.Deserializer.FromBuffer(null));
            // Foreign bytes give null rather than an exception.
            Assert.Null(MementoBase.Deserializer.FromBuffer(Encoding.ASCII.GetBytes("not a memento")));
            // The folder was already deleted above, so this path is missing.
            Assert.Null(MementoBase.Deserializer.FromDisk(Path.Combine(dir, "missing")));
            Assert.False(FilterService_DataTable.SetState(new FilterService_DataTable(), null));
        }

        /// <summary>
        /// B is 300, above the byte range, and reading it back must keep both the enum type and the
        /// value.
        /// </summary>
        enum Kind { A = 3, B = 300 }

        [Fact]
        public void SerializerReadsBackEveryKindOfValueItsCallersWrite()
        {
            // The kind is Local on purpose; the read loop checks that the kind survives.
            DateTime when = new DateTime(2024, 5, 1, 8, 30, 15, DateTimeKind.Local);
            Guid guid = Guid.NewGuid();
            // The BitVector32 indexer takes a mask, so bits[1] sets bit 0 and bits[4] sets bit 2,
            // and Data becomes 5.
            BitVector32 bits = new BitVector32(0);
            bits[1] = true;
            bits[4] = true;
            var dict = new Dictionary<IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting, object>
            {
                { IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.SettingsRefreshAfter, 90 },
                { IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.UseMyDocuments, true },
                { IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.OpenMode, "Text" },
            };
            // The values cover nulls, type limits, negative numbers, non-ASCII text, an empty
            // string, a null inside an array, collections, a type and an enum. Each one goes
            // through WriteObject.
            object[] objects = { null, DBNull.Value, true, false, (byte)7, (sbyte)-7, 'ß', (short)-300, (ushort)60000, -1, 0, int.MaxValue, 4000000000u,
                long.MinValue, ulong.MaxValue, 1.5f, Math.PI, 12.34m, when, "", "Grüße", TimeSpan.FromMinutes(-90), guid, bits, new byte[] { 0, 255 },
                typeof(MementoTests), Kind.B, new[] { "a", null }, new List<int> { 1, 2 }, dict, new Version(1, 2) };

            byte[] buffer;
            using (SerializationWriter w = new SerializationWriter())
            {
                // Each direct write has a matching read below in the same order; any mismatch
                // shifts every read that follows.
                w.WriteOptimized(bits);
                w.WriteOptimized(-5);
                w.WriteOptimized(uint.MaxValue);
                w.WriteOptimized((string)null);
                w.WriteOptimized("Text");
                w.WriteOptimized(new[] { "x", null, "" });
                w.WriteOptimized(new[] { 1, -1 });
                w.Write(bits);
                // A null array and an empty array must stay distinct when read back.
                w.Write((byte[])null);
                w.Write(new byte[0]);
                w.Write(new List<string> { "a", "b" });
                w.Write(dict);
                // The typed array holds the first serialized element of the shared TRUE_BOOL
                // constant.
                w.WriteTypedArray(new[] { CONST_LITERAL.TRUE_BOOL.GetSqlConditionSerialization()[0] });
                w.WriteTypedArray(null);
                // The direct bytes carry no length, so the reader is given the count 2.
                w.WriteBytesDirect(new byte[] { 9, 8 });
                w.Write(3.25);
                foreach (object o in objects)
                    w.WriteObject(o);
                buffer = w.ToArray();
            }

            using (SerializationReader r = new SerializationReader(buffer))
            {
                Assert.Equal(bits, r.ReadOptimizedBitVector32());
                Assert.Equal(-5, r.ReadOptimizedInt32());
                Assert.Equal(uint.MaxValue, r.ReadOptimizedUInt32());
                Assert.Null(r.ReadOptimizedString());
                Assert.Equal("Text", r.ReadOptimizedString());
                Assert.Equal(new[] { "x", null, "" }, r.ReadOptimizedStringArray());
                Assert.Equal(new[] { 1, -1 }, r.ReadOptimizedInt32Array());
                Assert.Equal(bits, r.ReadBitVector32());
                Assert.Null(r.ReadByteArray());
                Assert.Empty(r.ReadByteArray());
                Assert.Equal(new List<string> { "a", "b" }, r.ReadList<string>());
                Assert.Equal(dict, r.ReadDictionary<IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting, object>());
                var conditions = (IOwnedDataSerializable[])r.ReadTypedArray();
                Assert.Same(CONST_LITERAL.TRUE_BOOL, SqlConditionObject.BuildObjectTree(conditions));             // truth constants come back as the shared ones
                Assert.Null(r.ReadTypedArray());
                Assert.Equal(new byte[] { 9, 8 }, r.ReadBytesDirect(2));
                Assert.Equal(3.25, r.ReadDouble());
                foreach (object o in objects)
                {
                    object back = r.ReadObject();
                    Assert.Equal(o, back);
                    // A value read back as another type, such as an sbyte returned as an int,
                    // fails here even where the values look the same.
                    Assert.Equal(o == null ? null : o.GetType(), back == null ? null : back.GetType());
                    if (o is DateTime)
                        Assert.Equal(DateTimeKind.Local, ((DateTime)back).Kind);
                }
                // The position must equal the length, so every written byte has been read.
                Assert.Equal(r.BaseStream.Length, r.BaseStream.Position);
            }
        }

        /// <summary>
        /// The sort is ordinal and in place, and the same array is returned for the assertions.
        /// </summary>
        static string[] Sorted(string[] Values)
        {
            Array.Sort(Values, StringComparer.Ordinal);
            return Values;
        }
    }
}
