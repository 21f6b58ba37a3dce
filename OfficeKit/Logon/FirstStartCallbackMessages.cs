/*
 * Callback message channels that keep the last message they received during first-start setup. The
 * generic base stores each message in Value and IsSet after an optional ExtraHandler has run, and
 * clears both if that handler throws. The license channel uses this hook to turn an incoming code
 * into license bytes and extra info, or to fetch an online license when the message is empty. It
 * then checks the package's validity window and reports computer and user counts through the
 * details-request channel, provided that channel already holds a reply channel. LicenseInfo packs
 * the two byte arrays for serialization.
 */
using IxvoTia.OfficeKit.Plugin.Communication;
using SimmoTech.Utils.Serialization;
using System;
using System.Threading;

namespace IxvoTia.OfficeKit.Logon
{
    internal class FirstStartCallbackMessages<Type> : CallbackMessages<Type>, ICallbackMessages<Type>
    {
        public FirstStartCallbackMessages(object Owner) : base(Owner, null)
        {
            // The handler is registered in the constructor, so every received message passes
            // through CallbackHandler.
            SetHandler(CallbackHandler);
        }

        private Type value;
        public Type Value
        {
            get
            {
                return value;
            }
        }
        private bool isset;
        public bool IsSet
        {
            get
            {
                return isset;
            }
        }

        /// <summary>
        /// Subclasses hook in here to check or process a message before it is stored; throwing
        /// rejects the message.
        /// </summary>
        protected event CallbackMessageHandler<Type> ExtraHandler;

        private void CallbackHandler(CallbackMessages<Type> sender, Type Message)
        {
            try
            {
                if (ExtraHandler != null)
                {
                    ExtraHandler(sender, Message);
                }

                // Value and IsSet change only after ExtraHandler returns without throwing, so a
                // rejected message is never reported as set.
                value = Message;
                isset = true;
            }
            catch
            {
                // A failed message also discards any earlier value, then the exception is rethrown
                // to the caller.
                isset = false;
                value = default(Type);
                throw;
            }
        }
    }

    /// <summary>
    /// Its stored Value is a channel on which license details are sent back as a single int.
    /// </summary>
    internal sealed class FirstStartLicenseDetailsRequestMessages : FirstStartCallbackMessages<ICallbackMessages<int>>
    {
        public FirstStartLicenseDetailsRequestMessages(object Owner) : base(Owner) { }
    }

    internal sealed class FirstStartLicenseCallbackMessages : FirstStartCallbackMessages<byte[]>
    {
        public FirstStartLicenseCallbackMessages(object Owner, FirstStartLicenseDetailsRequestMessages DetailsRequest)
            : base(Owner)
        {
            this.ExtraHandler += FirstStartLicenseCallbackMessages_ExtraHandler;
            this.DetailsRequest = DetailsRequest;
        }

        /// <summary>
        /// LicBytes and XInfo are filled by the extra handler and read by LicenseBytes, ExtraInfos
        /// and GetLicenseInfoBytes.
        /// </summary>
        private FirstStartLicenseDetailsRequestMessages DetailsRequest;
        private byte[] LicBytes;
        private byte[] XInfo;

        private void FirstStartLicenseCallbackMessages_ExtraHandler(CallbackMessages<byte[]> sender, byte[] Message)
        {
            // A null message is rejected outright, unlike an empty one.
            if (Message == null) { throw new Exception("Nur Client Einrichtung zulassen!"); }

            // An empty message takes the online path only when online licensing is supported;
            // otherwise it goes through the install-key lookup like any code.
            if (Message.Length == 0 && OfficeKitConsts.Supports(OfficeKitConsts.SoftwareVersionSwitches.OnlineLicensing))
            {
                //trigger online lizenz!
                if (!FirstStartTools.GetOnlineLicense(out LicBytes))
                {
                    LicBytes = null;
                    XInfo = null;
                    throw new Exception("Keine Online-Lizenz empfangen!");
                }
                // Online license bytes are read back as License, while the install-key path below
                // uses License_53.
                TrySendLicDetails<License>();
            }
            else
            {
                LicBytes = InstallKeyHandling.InstallKeyHandling.GetLizenceBytes(Message, out XInfo);

                if (LicBytes == null)
                {
                    System.Threading.Thread.Sleep(3000);
                    throw new NullReferenceException("Für den angegebenen Lizenzcode liegt keine gültige Lizenz vor!");
                }

                InstallKeyHandling.InstallKeyHandling.ExtraInfo xtraNfo = OfficeKit.Memento.Memento.Deserializer.FromBuffer(XInfo) as InstallKeyHandling.InstallKeyHandling.ExtraInfo;

                // Extra info that is missing or whose ValidUntill equals DateTime.MinValue skips
                // the validity-window check.
                if (xtraNfo != null && DateTime.Compare(DateTime.MinValue, xtraNfo.ValidUntill) != 0)
                {
                    // Rejects the package when today is after ValidUntill or before CreationDate;
                    // a package valid until yesterday therefore gives Compare > 0 and throws.
                    if (DateTime.Compare(DateTime.Today, xtraNfo.ValidUntill) > 0 || DateTime.Compare(DateTime.Today, xtraNfo.CreationDate) < 0)
                    {
                        Thread.Sleep(3000);
                        throw new Exception("Das vorhandene Lizenzpaket ist nicht mehr gültig. Bereits installierte Lizenzen aus diesem Paket behalten jedoch ihre Gültigkeit. Bitte aktualisieren Sie ggf. Ihr Lizenzpaket." + Environment.NewLine + "Bemerkungen aus dem Paket: " + xtraNfo.Remarks);
                    }
                }

                TrySendLicDetails<License_53>();
            }
        }

        private bool TrySendLicDetails<LicType>() where LicType : License
        {
            // Details are sent only once the request channel has received its reply channel;
            // otherwise nothing is sent and false is returned.
            if (DetailsRequest != null && DetailsRequest.IsSet)
            {
                LicType lic2 = OfficeKit.Memento.Memento.Deserializer.FromBuffer(LicBytes) as LicType;

                int bts = -1;

                if (lic2 != null)
                {
                    // Computer count goes in bits 8–15 and user count in bits 0–7, each capped at
                    // 255; 3 computers and 10 users give 3<<8 | 10 = 778. If the bytes don't
                    // deserialize as LicType, -1 is sent.
                    bts = Math.Min(255, lic2.ComputerCount) << 8 | Math.Min(255, lic2.UserCount);
                }

                DetailsRequest.Value.SendMessage(bts);

                return true;
            }
            else
            {
                return false;
            }
        }

        public byte[] LicenseBytes
        {
            get
            {
                return LicBytes;
            }
        }

        public byte[] ExtraInfos
        {
            get
            {
                return XInfo;
            }
        }

        public byte[] GetLicenseInfoBytes()
        {
            // Both fields may be null if no message has been accepted yet.
            return new LicenseInfo(LicBytes, XInfo).SerializeToBuffer();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooks the handler added in the constructor before base disposal.
                this.ExtraHandler -= FirstStartLicenseCallbackMessages_ExtraHandler;
            }

            base.Dispose(disposing);
        }
    }

    internal sealed class LicenseInfo : Memento.Memento, IOwnedDataSerializableAndRecreatable, IOwnedDataSerializable, Memento.ISerializationDataNesting
    {
        public byte[] LicenseBytes;
        public byte[] ExtraInfoBytes;

        public LicenseInfo()
        {
        }
        internal LicenseInfo(byte[] LisenceBytes, byte[] ExtraInfoBytes)
        {
            this.ExtraInfoBytes = ExtraInfoBytes;
            LicenseBytes = LisenceBytes;
        }

        /// <summary>
        /// Writes both arrays in the same order that DeserializeOwnedData reads them.
        /// </summary>
        public void SerializeOwnedData(SerializationWriter writer, object context)
        {
            ((System.IO.BinaryWriter)writer).Write(LicenseBytes);
            ((System.IO.BinaryWriter)writer).Write(ExtraInfoBytes);
        }

        public void DeserializeOwnedData(SerializationReader reader, object context)
        {
            LicenseBytes = reader.ReadByteArray();
            ExtraInfoBytes = reader.ReadByteArray();
        }

        public override System.Type MementoOwnerType
        {
            get
            {
                return null; //muss nicht erst nach AppEvent angefordert werden.
            }
        }

        /// <summary>
        /// Exposes each array as a getter/setter pair, in the same order as the binary
        /// serialization.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<Memento.Memento.Accessor> GetInternalData()
        {
            yield return new Memento.Memento.Accessor(delegate { return LicenseBytes; }, delegate(byte[] data) { LicenseBytes = data; });
            yield return new Memento.Memento.Accessor(delegate { return ExtraInfoBytes; }, delegate(byte[] data) { ExtraInfoBytes = data; });
        }

        public override System.Collections.Generic.IEnumerable<Memento.gnesteddel> GetNestedData()
        {
            yield break;
        }
    }
}
