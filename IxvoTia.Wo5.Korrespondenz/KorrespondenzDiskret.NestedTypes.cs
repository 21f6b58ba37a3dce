/*
 * Supplies the inner declarations of the correspondence window: enumerations for the kind of
 * correspondence, insertion placement and layout detail, an empty business class, a context-menu
 * handler for quiet e-mail, and a memento that saves and restores the window's search state. The
 * memento writes a flag word first and then only the parts that flag word marks as present.
 * Reading consumes the same flag word and the same parts in the same order. The handler and the
 * memento both deal with a quiet-e-mail setting, but this code never passes a value between them.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.Generic;

using System.Data.SqlClient;
using System.Data.Common;


using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;

// Application-specific
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;
using SimmoTech.Utils.Serialization;

using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.UserAccessRights;

using IxvoTia.OfficeKit.GUIBase.BaseForms;

using IxvoTia.Wo5.Constants;

using IxvoTia.Wo5.GUIBase;


namespace IxvoTia.Wo5.Korrespondenz
{
    public sealed partial class KorrespondenzDiskret : Wo5MaskOnlyInputWindow
    {
        // ############################################ io : CallType #############################################

        #region enum Local_CallType
        private enum Local_CallType { EigeneDaten = 1, BenutzerDaten = 2, }
        #endregion

        #region KorrespondenzTyp
        /// <summary>
        /// None carries null for all three attributes. Brief and Kurzbrief share the Description
        /// "Print", while Email and Fax each have their own Description. Every DefaultValue except
        /// None's is a dotted key string ending in "+" and the display text.
        /// </summary>
        internal enum KorrespondenzTyp
        {
            /// <summary>
            /// Typ unbekannt.
            /// </summary>
            [Description(null), EnumDisplayText(null), DefaultValue(null)]
            None,
            /// <summary>
            /// Brief.
            /// </summary>
            [Description("Print"), EnumDisplayText("Brief"), DefaultValue("KIT.KorrespondenzDiskret.Print+Brief")]
            Brief,
            /// <summary>
            /// Kurzbrief.
            /// </summary>
            [Description("Print"), EnumDisplayText("Kurzbrief"), DefaultValue("KIT.KorrespondenzDiskret.Print+Kurzbrief")]
            Kurzbrief,
            /// <summary>
            /// EMail.
            /// </summary>
            [Description("SendAsEMail"), EnumDisplayText("EMail"), DefaultValue("KIT.KorrespondenzDiskret.Print+EMail")]  
            Email,
            /// <summary>
            /// Fax.
            /// </summary>
            [Description("SendAsFax"), EnumDisplayText("Fax"), DefaultValue("KIT.KorrespondenzDiskret.Print+Fax")]
            Fax,

        }
        #endregion

        #region EinfuegeOption
        /// <summary>
        /// This enum declares no values, so its members number from zero: NichtEinfügen is 0 and
        /// AmEndeEinfuegen is 3.
        /// </summary>
        enum EinfuegeOption
        {
            NichtEinfügen,
            AmAnfangEinfuegen,
            Ersetzen,
            AmEndeEinfuegen,
        }
        #endregion

        #region LayoutStyle
        /// <summary>
        /// The members are implicitly numbered 0 to 2, so none is also the default value of a
        /// LayoutStyle field.
        /// </summary>
        private enum LayoutStyle
        {
            none,
            simple,
            detailed,
        }
        #endregion
        
        #region public class KurzBriefBusinessClass
        /// <summary>
        /// This class adds no members. It exists only as a distinct subtype of BusinessClassBase.
        /// </summary>
        public class KurzBriefBusinessClass : BusinessClassBase
        {
            public KurzBriefBusinessClass() { }
        }
        #endregion


        #region on_Quiet_email_selected
        /// <summary>
        /// The sender must be a KryptonContextMenuItem, or the cast throws InvalidCastException.
        /// </summary>
        private void on_Quiet_email_selected(object s, EventArgs args)
        {
            // The stored value is the negation of the item's Checked state, so a checked item
            // yields false and an unchecked item yields true.
            IsQuietEmail = !((KryptonContextMenuItem)s).Checked;
        }
        #endregion

        #region private class SearchConfigMemento
        /// <summary>
        /// The memento holds opaque byte blobs, an optional nested memento and one boolean. It
        /// persists them through the owned-data serialization interface.
        /// </summary>
        private sealed class SearchConfigMemento : NoInternalDataMemento, IOwnedDataSerializableAndRecreatable
        {
            #region SerializationContext Values
            /// <summary> The information is present inside this stream (not null) </summary>
            const int HasLetzterAnEmpfaenger = 0x01;
            /// <summary> The information is present inside this stream (not null) </summary>
            const int HasLetzterInhalt = 0x02;

            /// <summary> The information is present inside this stream (not null) </summary>
            const int HasStandardBrief = 0x04;
            /// <summary> The information is present inside this stream (not null) </summary>
            const int HasAnEmpfaenger = 0x08;

            /// <summary> The information is present inside this stream (not null) </summary>
            const int HasKorrespondenz = 0x10;
            /// <summary> The information is present inside this stream (not null) </summary>
            const int HasMaskSearchConfig = 0x20;

            /// <summary>
            /// Unlike the Has flags, this bit carries the boolean itself, and no data follows it in
            /// the stream.
            /// </summary>
            const int IsQuietEmail = 0x40;
            #endregion

            #region Storage Variables
            /// <summary>
            /// A null array and a zero-length array are both treated as absent and are not written.
            /// After a round trip into a fresh instance, an empty array therefore comes back as
            /// null.
            /// </summary>
            internal byte[] LetzterAnEmpfaenger;
            internal byte[] LetzterInhalt;
            internal byte[] StandardBrief;
            internal byte[] AnEmpfaenger;
            internal byte[] Korrespondenz;

            /// <summary>
            /// When MaskSearchConfig is present, it is serialized as a full object. It is also the
            /// only thing GetNestedData reports.
            /// </summary>
            internal Memento MaskSearchConfig;
            internal bool QuietEmail;

            #endregion

            #region Public Methods
            public SearchConfigMemento() { }

            /// <summary>
            /// The BitVector32 int indexer treats each constant as a bit mask. Example: with only
            /// LetzterInhalt non-empty and QuietEmail true, the result is 0x02 | 0x40 = 0x42.
            /// </summary>
            BitVector32 GetSerializationContext()
            {
                return new BitVector32 {
                    [HasLetzterAnEmpfaenger] = (LetzterAnEmpfaenger != null && LetzterAnEmpfaenger.Length > 0),
                    [HasLetzterInhalt]       = (LetzterInhalt != null && LetzterInhalt.Length > 0),
                    [HasStandardBrief]       = (StandardBrief != null && StandardBrief.Length > 0),
                    [HasAnEmpfaenger]        = (AnEmpfaenger != null && AnEmpfaenger.Length > 0),                    
                    [HasKorrespondenz]       = (Korrespondenz != null && Korrespondenz.Length > 0),
                    
                    [HasMaskSearchConfig]    = !ReferenceEquals(MaskSearchConfig, null),
                    [IsQuietEmail]           = QuietEmail
                };
            }
            /// <summary>
            /// The context word is written before any data because DeserializeOwnedData needs it to
            /// know which parts follow.
            /// </summary>
            public void SerializeOwnedData(SerializationWriter writer, 
                object context)
            {
                // create context
                BitVector32 e = GetSerializationContext();

                // write context
                writer.WriteOptimized(e);

                // write data
                if (e[HasLetzterAnEmpfaenger])  writer.Write(LetzterAnEmpfaenger);
                // The write order here must stay identical to the read order in
                // DeserializeOwnedData. Reordering either side would make the reader assign the
                // wrong bytes to the wrong fields.
                if (e[HasLetzterInhalt])        writer.Write(LetzterInhalt);
                if (e[HasStandardBrief])        writer.Write(StandardBrief);
                if (e[HasAnEmpfaenger])         writer.Write(AnEmpfaenger);
                if (e[HasKorrespondenz])        writer.Write(Korrespondenz);
                if (e[HasMaskSearchConfig])     writer.WriteObject(MaskSearchConfig);
            }
            /// <summary>
            /// Fields whose flag is clear are left untouched rather than reset to null.
            /// </summary>
            public void DeserializeOwnedData(SerializationReader reader, 
                object context)
            {
                // Get the context
                BitVector32 e = reader.ReadOptimizedBitVector32();
                // QuietEmail is always assigned from the flag, so a cleared bit sets it to false.
                QuietEmail = e[IsQuietEmail];

                // read data
                if (e[HasLetzterAnEmpfaenger]) LetzterAnEmpfaenger = reader.ReadByteArray();
                if (e[HasLetzterInhalt]) LetzterInhalt = reader.ReadByteArray();
                if (e[HasStandardBrief]) StandardBrief = reader.ReadByteArray();
                if (e[HasAnEmpfaenger]) AnEmpfaenger = reader.ReadByteArray();
                if (e[HasKorrespondenz]) Korrespondenz = reader.ReadByteArray();
                // The cast assumes the stored object is a Memento and throws InvalidCastException
                // otherwise.
                if (e[HasMaskSearchConfig]) MaskSearchConfig = (Memento)reader.ReadObject();
            }

            /// <summary>
            /// Gets the type of the object that created this memento instance.
            /// </summary>
            public override Type MementoOwnerType { get { return typeof(KorrespondenzDiskret); } }

            /// <summary>
            /// This yields at most one entry. When MaskSearchConfig is null, the sequence is empty.
            /// </summary>
            public override IEnumerable<gnesteddel> GetNestedData()
            {
                // The delegate captures this instance, so it returns whatever MaskSearchConfig
                // holds at the moment it is invoked.
                if (!ReferenceEquals(MaskSearchConfig, null))
                    yield return new gnesteddel(delegate { return MaskSearchConfig; });
            }
            #endregion
        }
        #endregion
    }
}
