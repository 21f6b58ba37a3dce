/*
 * Holds the state objects that VorgangEingang saves and restores: one for search fields and one
 * for the window, plus an enum for a calculation direction. Both state classes serialize by first
 * writing a BitVector32 of presence flags and then only the fields whose flag is set, so reading
 * must test the same flags in the same order. The search state exposes its two byte arrays through
 * getter and setter pairs and can be split into a user part or merged from static and user parts.
 * The window state exposes its two nested mementos through delegates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Vorgang.Properties;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.ImportFramework;

namespace IxvoTia.Wo5.Vorgang
{
    public sealed partial class VorgangEingang : Wo5MaskOnlyInputWindow
    {
        #region Search States

        private sealed class VorgangEingangSearchStates : Memento,
            SimmoTech.Utils.Serialization.IOwnedDataSerializableAndRecreatable,
            SimmoTech.Utils.Serialization.IOwnedDataSerializable,
            ISerializationDataNesting
        {
            #region Fields

            /// <summary>
            /// Flag masks used as BitVector32 indices; each must be a distinct single bit, because
            /// the same constants mark presence both when writing and when reading.
            /// </summary>
            private const Int32 HasMWSt_Search = 1 << 0;
            public Byte[] MWStSearch;

            private const Int32 HasBezugAuf_Search = 1 << 1;
            public Byte[] BezugAufSearch;
            
            #endregion

            #region Constructors
            public VorgangEingangSearchStates() : base() { }
            #endregion

            #region Code for memento pattern

            public override Type MementoOwnerType
            {
                get { return typeof(VorgangEingang); }
            }
            
            private BitVector32 GetSerializationContext()
            {
                BitVector32 tmp = new BitVector32();

                // An empty array counts as absent, so it is not written and comes back as null
                // after a round trip.
                tmp[HasMWSt_Search] = this.MWStSearch != null && this.MWStSearch.Length > 0;
                tmp[HasBezugAuf_Search] = this.BezugAufSearch != null && this.BezugAufSearch.Length > 0;

                return tmp;
            }

            public void SerializeOwnedData(SimmoTech.Utils.Serialization.SerializationWriter writer, object context)
            {
                BitVector32 serializationContext = this.GetSerializationContext();
                // The flag word goes first because DeserializeOwnedData reads it before anything
                // else to learn which arrays follow.
                writer.WriteOptimized(serializationContext);

                if (serializationContext[HasMWSt_Search])
                {
                    writer.Write(MWStSearch);
                }

                if (serializationContext[HasBezugAuf_Search])
                {
                    writer.Write(BezugAufSearch);
                }
            }

            public void DeserializeOwnedData(SimmoTech.Utils.Serialization.SerializationReader reader, object context)
            {
                // Arrays are read in the same order they were written; a field whose flag is unset
                // keeps its current value.
                BitVector32 deserializationContext = reader.ReadOptimizedBitVector32();

                if (deserializationContext[HasMWSt_Search])
                    this.MWStSearch = reader.ReadByteArray();

                if (deserializationContext[HasBezugAuf_Search])
                    this.BezugAufSearch = reader.ReadByteArray();
            }

            public static VorgangEingangSearchStates SeperateUserFromStaticState(VorgangEingangSearchStates FullState)
            {
                if (FullState == null)
                    return null;

                // Returns a fresh, empty state for any non-null input, so the user part carries no
                // search data.
                VorgangEingangSearchStates state = new VorgangEingangSearchStates();

                // nothing to seperate

                return state;
            }

            public static Memento MergeStaticWithUserState(VorgangEingangSearchStates Static, VorgangEingangSearchStates User)
            {

                if (Static == null)
                    return User;

                if (User == null)
                    return Static;

                // For each field, a non-null user value wins over the static one. For example, a
                // null User.MWStSearch and a set Static.MWStSearch give the static array, while an
                // empty but non-null user array still wins.
                VorgangEingangSearchStates state = new VorgangEingangSearchStates()
                {
                    MWStSearch = User.MWStSearch != null ? User.MWStSearch : Static.MWStSearch,
                    BezugAufSearch = User.BezugAufSearch != null ? User.BezugAufSearch : Static.BezugAufSearch
                };
                

                return state;
            }

            public override IEnumerable<Accessor> GetInternalData()
            {
                // Yields the two arrays as getter and setter pairs in a fixed order, MWSt first
                // and then BezugAuf.
                yield return new Accessor(GetMWStSearch, SetMWStSearch);

                yield return new Accessor(GetBezugAufSearch, SetBezugAufSearch);
            }

            public override IEnumerable<gnesteddel> GetNestedData()
            {
                // There are no nested mementos, so the sequence is empty.
                yield break;
            }

            #endregion

            #region Accessors

            private byte[] GetMWStSearch()
            {
                return this.MWStSearch;
            }

            private void SetMWStSearch(byte[] data)
            {
                this.MWStSearch = data;
            }

            private byte[] GetBezugAufSearch()
            {
                return this.BezugAufSearch;
            }

            private void SetBezugAufSearch(byte[] data)
            {
                this.BezugAufSearch = data;
            }

            #endregion
        }
        #endregion

        #region Window States

        private sealed class VorgangEingangState : NoInternalDataMemento,
            SimmoTech.Utils.Serialization.IOwnedDataSerializableAndRecreatable,
            SimmoTech.Utils.Serialization.IOwnedDataSerializable,
            ISerializationDataNesting
        {

            #region internal Fields

            /// <summary>
            /// 1 equals 1 &lt;&lt; 0, so the two masks are distinct bits, just like the masks of
            /// the search state.
            /// </summary>
            private const int HasDetailGridState = 1;
            internal Memento DetailGridState;

            private const int HasBezugAufState = 1 << 1;
            internal Memento BezugAufState;

            #endregion

            #region public Fields

            /// <summary>
            /// These two mementos are not covered by the flag word and are not written by
            /// SerializeOwnedData.
            /// </summary>
            public Memento VorgangEingangSearchStates;
            public Memento MaskSearchState;
            #endregion
         

            #region Constructors
            public VorgangEingangState() : base() { }
            #endregion

            #region Code for memento pattern

            public override Type MementoOwnerType
            {
                get { return typeof(VorgangEingang); }
            }
            
            private BitVector32 GetSerializationContext()
            {
                BitVector32 tmp = new BitVector32();

                // Presence here is a plain null check, unlike the search state, which also treats
                // empty arrays as absent.
                tmp[HasDetailGridState] = this.DetailGridState != null;
                tmp[HasBezugAufState] = this.BezugAufState != null;

                return tmp;
            }

            public void SerializeOwnedData(SimmoTech.Utils.Serialization.SerializationWriter writer, object context)
            {
                BitVector32 serializationContext = this.GetSerializationContext();
                writer.WriteOptimized(serializationContext);

                if (serializationContext[HasDetailGridState])
                {
                    // The nested mementos are written as objects; on reading, the as cast turns
                    // anything that is not a Memento into null.
                    writer.WriteObject(DetailGridState);
                }

                if (serializationContext[HasBezugAufState])
                {
                    writer.WriteObject(BezugAufState);
                }
            }

            public void DeserializeOwnedData(SimmoTech.Utils.Serialization.SerializationReader reader, object context)
            {
                BitVector32 deserializationContext = reader.ReadOptimizedBitVector32();

                if (deserializationContext[HasDetailGridState])
                    this.DetailGridState = reader.ReadObject() as Memento;

                if (deserializationContext[HasBezugAufState])
                    this.BezugAufState = reader.ReadObject() as Memento;
            }

            public override System.Collections.Generic.IEnumerable<gnesteddel> GetNestedData()
            {
                // Each nested state is offered through a delegate that reads the field when it is
                // invoked rather than when the sequence is built, and null states are skipped.
                if (this.DetailGridState != null)
                    yield return new gnesteddel(delegate
                    {
                        return this.DetailGridState;
                    });

                if (this.BezugAufState != null)
                    yield return new gnesteddel(delegate
                    {
                        return this.BezugAufState;
                    });
            }

            #endregion
        }
        #endregion

        #region CalculationDirection enum
        /// <summary>
        /// NotSet has the default value 0, so an unassigned field of this type reads as NotSet.
        /// </summary>
        private enum CalculationDirection
        {
            NotSet,
            FromPercentToValue,
            FromValueToPercent
        }
        #endregion
    }
}
