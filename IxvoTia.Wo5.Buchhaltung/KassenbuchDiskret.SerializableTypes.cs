/*
 * Defines private nested types of the cash book window that save and restore their data in a
 * compact bit-flag format. Each type first writes a BitVector32 whose bits say which optional
 * parts follow, then writes only those parts, and reading must consume them in the same order.
 * ClipboardRowData carries a DataTable through the clipboard. KassenbuchDiskretSearchStates keeps
 * two lookup byte arrays. KassenbuchDiskretState bundles grid and search mementos plus one
 * boolean. The ISerializable members wrap the same owned-data format in a single byte array so
 * standard formatters can carry it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using SimmoTech.Utils.Data;
using SimmoTech.Utils.Serialization;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Remoting.Helpers;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.ErrorHandling;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using System.Text.RegularExpressions;

namespace IxvoTia.Wo5.Buchhaltung {
  public sealed partial class KassenbuchDiskret : Wo5MaskOnlyInputWindow {
    /// <summary>
    /// Matches only the run of digits at the very start of a string, e.g. "123abc" gives "123"
    /// while "abc123" gives no match.
    /// </summary>
    private static Regex StartingNumber = new Regex(@"^\d+");

    #region ClipboardRowData
    [Serializable]
    private sealed class ClipboardRowData : ISerializable, IOwnedDataSerializableAndRecreatable {
      const int HasData = 1 << 0;

      public DataTable SourceTable;

      public ClipboardRowData() {
      }
      /// <summary>
      /// HasData is set only when the table exists and Select() without a filter returns at least
      /// one row, so a null or empty table serializes as just the flag word and deserializes with
      /// SourceTable left null.
      /// </summary>
      BitVector32 GetContext() {
        return new BitVector32 {
          [HasData] = SourceTable != null && SourceTable.Select().Length > 0
        };
      }
      public void SerializeOwnedData(SerializationWriter writer, Object context) {
        var c = GetContext();
        writer.WriteOptimized(c);
        if (c[HasData]) {
          Debug.Assert(SourceTable.TableName.Length < Int32.MaxValue / 10, "Wo5.BuchhaltungDiskret.ClipboardRowData.SerializeOwnedData(): Wow, really long table name!");
          writer.WriteOptimized(SourceTable.TableName);
          // The whole DataSet that owns the table is written, not just the table; the name written
          // before it lets the reader pick the table back out, so name and DataSet must stay in
          // this order.
          AdoNetHelper.SerializeDataSet(SourceTable.DataSet, writer);
        }
      }
      public void DeserializeOwnedData(SerializationReader reader, Object context) {
        var c = reader.ReadOptimizedBitVector32();
        if (c[HasData]) {
          var s = reader.ReadOptimizedString();
          Debug.Assert(s.Length < Int32.MaxValue / 10, "Wo5.BuchhaltungDiskret.ClipboardRowData.DeserializeOwnedData(): Wow, really long table name!");
          // Rebuilds the DataSet into a fresh FastSerializableDataSet, then the table is looked up
          // by the name read just before.
          var ds = AdoNetHelper.DeserializeDataSet(new FastSerializableDataSet(), reader);
          Debug.Assert(ds.Tables.Contains(s), @"Wo5.BuchhaltungDiskret.ClipboardRowData.DeserializeOwnedData(): Die Tabelle wurde nicht serialisiert sondern scheinbar der untergeordnete DataSet!");

          SourceTable = ds.Tables[s];
        }
      }
      /// <summary>
      /// Used when an automatic clipboard serialization takes place
      /// </summary>
      ClipboardRowData(SerializationInfo info, StreamingContext context) {
        // All owned data sits in one byte array under the key "_", written by GetObjectData below;
        // this constructor decodes it with the same routine the fast serializer uses, so both
        // paths share one format.
        using (var r = new SerializationReader((Byte[])info.GetValue("_", typeof (Byte[])))) {
          this.DeserializeOwnedData(r, context);
        }
      }
      /// <summary>
      /// Used when an automatic clipboard serialization takes place
      /// </summary>
      [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
      public void GetObjectData(SerializationInfo info, StreamingContext context) {
        using (var w = new SerializationWriter()) {
          SerializeOwnedData(w, context);
          info.AddValue("_", w.ToArray());
        }
      }

      #region Implementation of ISerializationDataNesting
      public IEnumerable<Memento.Accessor> GetInternalData() { throw new NotSupportedException(); }
      public IEnumerable<gnesteddel> GetNestedData() { throw new NotSupportedException(); }
      #endregion
    }
    #endregion

    #region KassenbuchDiskretSearchStates
    private sealed class KassenbuchDiskretSearchStates : Memento, IOwnedDataSerializableAndRecreatable {
      const int HasMWSt_Lookup = 1 << 0;
      const int HasVerwendung_Lookup = 1 << 1;

      internal Byte[] MWSt_Lookup;
      internal Byte[] Verwendung_Lookup;

      public KassenbuchDiskretSearchStates() {
      }
      public override Type MementoOwnerType { get { return typeof (KassenbuchDiskret); } }

      /// <summary>
      /// Flags are set only for non-null, non-empty arrays, so an empty array is not written and
      /// comes back as null after a round trip.
      /// </summary>
      BitVector32 GetSerializationContext() {
        return new BitVector32 {
          [HasMWSt_Lookup] = MWSt_Lookup != null && MWSt_Lookup.Length > 0,
          [HasVerwendung_Lookup] = Verwendung_Lookup != null && Verwendung_Lookup.Length > 0
        };
      }

      public void SerializeOwnedData(SerializationWriter writer, Object context) {
        var c = GetSerializationContext();

        writer.WriteOptimized(c);
        // Byte arrays are written in flag order, MWSt then Verwendung, and DeserializeOwnedData
        // reads them back in that same order.
        if (c[HasMWSt_Lookup])
          writer.Write(MWSt_Lookup);
        if (c[HasVerwendung_Lookup])
          writer.Write(Verwendung_Lookup);
      }

      public void DeserializeOwnedData(SerializationReader reader, Object context) {
        var cf = reader.ReadOptimizedBitVector32();
        if (cf[HasMWSt_Lookup]) {
          MWSt_Lookup = reader.ReadByteArray();
        }
        if (cf[HasVerwendung_Lookup]) {
          Verwendung_Lookup = reader.ReadByteArray();
        }
      }

      public static KassenbuchDiskretSearchStates SeperateUserFromStaticState(KassenbuchDiskretSearchStates FullState) {
        if (FullState == null)
          return null;

        return null;
      }
      /// <summary>
      /// Null on either side yields the other side. Otherwise the choice rests on MWSt_Lookup
      /// alone: a user state with a non-empty MWSt_Lookup wins whole, including its
      /// Verwendung_Lookup, else the static state is returned.
      /// </summary>
      public static Memento MergeStaticWithUserState(KassenbuchDiskretSearchStates Static, KassenbuchDiskretSearchStates User) {
        if (Static == null)
          return User;
        if (User == null)
          return Static;

        if (User.MWSt_Lookup != null && User.MWSt_Lookup.Length > 0)
          return User;
        return Static;
      }

      #region ISerializationDataNesting
      public override IEnumerable<Accessor> GetInternalData() {
        // Each accessor pairs a getter and setter over one lookup array, letting memento code read
        // or replace the arrays directly.
        yield return new Accessor(() => MWSt_Lookup, data => MWSt_Lookup = data);
        yield return new Accessor(() => Verwendung_Lookup, data => Verwendung_Lookup = data);
      }
      public override IEnumerable<gnesteddel> GetNestedData() {
        yield break;
      }
      #endregion
    }
    #endregion

    #region KassenbuchDiskretState
    private sealed class KassenbuchDiskretState : NoInternalDataMemento, IOwnedDataSerializableAndRecreatable {
      const int HasPositionenGridState = 1 << 0;
      const int HasKassenbuchDiskretSearchStates = 1 << 1;
      const int HasExtraDescriptionValues = 1 << 2;
      const int HasHistoryGridState = 1 << 3;

      internal Memento PositionenGridState;
      internal Memento KassenbuchDiskretSearchStates;
      internal Memento HistoryGridState;
      /// <summary>
      /// Legacy versions did not have this. Because of that we need to reactivate it on loading.
      /// </summary>
      internal Boolean UseExtraDescriptionValues = true;

      public KassenbuchDiskretState() {
      }
      public override Type MementoOwnerType { get { return typeof (KassenbuchDiskret); } }

      /// <summary>
      /// Three bits mark which mementos follow in the stream, while the HasExtraDescriptionValues
      /// bit stores the boolean itself and has no payload.
      /// </summary>
      BitVector32 GetSerializationContext() {
        return new BitVector32 {
          [HasPositionenGridState] = PositionenGridState != null,
          [HasKassenbuchDiskretSearchStates] = KassenbuchDiskretSearchStates != null,
          [HasExtraDescriptionValues] = UseExtraDescriptionValues,
          [HasHistoryGridState] = HistoryGridState != null
        };
      }

      public void SerializeOwnedData(SerializationWriter writer, Object context) {
        var c = GetSerializationContext();

        // Mementos are written as objects in a fixed order, positions grid, search states, history
        // grid, which DeserializeOwnedData mirrors.
        writer.WriteOptimized(c);
        if (c[HasPositionenGridState])
          writer.WriteObject(PositionenGridState);
        if (c[HasKassenbuchDiskretSearchStates])
          writer.WriteObject(KassenbuchDiskretSearchStates);
        if (c[HasHistoryGridState])
          writer.WriteObject(HistoryGridState);
      }

      public void DeserializeOwnedData(SerializationReader reader, Object context) {
        var cf = reader.ReadOptimizedBitVector32();

        // The boolean comes straight from its bit, so it is false whenever the stored flag word
        // lacks that bit, overriding the field's true default.
        UseExtraDescriptionValues = cf[HasExtraDescriptionValues];
        if (cf[HasPositionenGridState]) {
          // A read object that is not a Memento becomes null through the as cast instead of
          // throwing.
          PositionenGridState = reader.ReadObject() as Memento;
        }
        if (cf[HasKassenbuchDiskretSearchStates]) {
          KassenbuchDiskretSearchStates = reader.ReadObject() as Memento;
        }
        if (cf[HasHistoryGridState]) {
          HistoryGridState = reader.ReadObject() as Memento;
        }
      }

      #region ISerializationDataNesting
      /// <summary>
      /// Only non-null mementos are yielded, so a state with none of them set produces an empty
      /// sequence.
      /// </summary>
      public override IEnumerable<gnesteddel> GetNestedData() {
        if (PositionenGridState != null) {
          yield return new gnesteddel(() => PositionenGridState);
        }
        if (KassenbuchDiskretSearchStates != null) {
          yield return new gnesteddel(() => KassenbuchDiskretSearchStates);
        }
        if (HistoryGridState != null) {
          yield return new gnesteddel(() => HistoryGridState);
        }
      }
      #endregion
    }
    #endregion
  }
}
