using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using IxvoTia.OfficeKit.Memento;
using SimmoTech.Utils.Serialization;

namespace IxvoTia.InstallKeyHandling
{
    /// <summary>
    /// The licence-code check of the first start and of the licence dialog: a code opens a
    /// licence package. The algorithm that opens a package is not part of this tree, so no code
    /// opens one: every code is refused.
    /// </summary>
    public static class InstallKeyHandling
    {
        /// <summary>
        /// Salt of the challenge hash of an install key (InstallKeyInfo.GetChallange).
        /// </summary>
        public static readonly byte[] Salt = Encoding.UTF8.GetBytes("IxvoTia.InstallKeyHandling");

        /// <summary>
        /// The licence bytes a licence code opens, with the extra information of its package.
        /// Returns null (and no extra information) for every code: the opening algorithm is not
        /// in this tree.
        /// </summary>
        public static byte[] GetLizenceBytes(byte[] LicenseCode, out byte[] ExtraInfoBytes)
        {
            ExtraInfoBytes = null;
            Trace.TraceWarning("Lizenzcode abgelehnt: kein Lizenzpaket zu diesem Code.");
            return null;
        }

        /// <summary>
        /// Extra information of a licence package: for whom it was issued, a reference, remarks,
        /// when it was made and until when new installations may use it (MinValue: not set).
        /// </summary>
        [Serializable]
        public sealed class ExtraInfo : Memento, IOwnedDataSerializableAndRecreatable, IOwnedDataSerializable, ISerializationDataNesting
        {
            public string User;
            public string UserNumber;
            public string Remarks;
            public DateTime CreationDate = DateTime.MinValue;
            public DateTime ValidUntill = DateTime.MinValue;

            public ExtraInfo()
            { }

            public override Type MementoOwnerType
            {
                get { return null; }
            }

            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                writer.WriteOptimized(User);
                writer.WriteOptimized(UserNumber);
                writer.WriteOptimized(Remarks);
                writer.Write(CreationDate.Ticks);
                writer.Write(ValidUntill.Ticks);
            }

            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                User = reader.ReadOptimizedString();
                UserNumber = reader.ReadOptimizedString();
                Remarks = reader.ReadOptimizedString();
                CreationDate = new DateTime(reader.ReadInt64());
                ValidUntill = new DateTime(reader.ReadInt64());
            }

            public override IEnumerable<Memento.Accessor> GetInternalData()
            {
                yield break;
            }

            public override IEnumerable<gnesteddel> GetNestedData()
            {
                yield break;
            }
        }
    }
}
