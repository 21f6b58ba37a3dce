/*
 * Resolves the paths of the hyphenation dictionary and the spelling affix and dictionary files
 * that SpellingService loads. GetInfo first tries to restore a saved instance from the per-user
 * application-data folder. It then fills any empty path with a default in the shared "Spelling"
 * folder. When that default is missing there but present in the installation folder, it copies the
 * file over. SerializeOwnedData writes only an empty flags vector, never the path fields.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Memento;
using NHunspell;
using SimmoTech.Utils.Serialization;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.Wo5.Tools
{
    /// <summary>
    /// Holds three full file paths; an instance is only complete after GetInfo has filled in any
    /// empty path.
    /// </summary>
    internal sealed class NHunspellInfo : NeitherNestedNorInternalDataMemento, IOwnedDataSerializableAndRecreatable
    {
        /// <summary>
        /// Default file names, looked up first in the shared Spelling folder and then in the
        /// installation folder when a path is empty.
        /// </summary>
        internal const string HyphenStandardDIC = "hyph_de_DE.dic";
        internal const string SpellStandardDIC = "de_DE.dic";
        internal const string SpellStandardAFF = "de_DE.aff";

        /// <summary>
        /// Name der Lokal-Config in der die NHunspellInfo steht.
        /// </summary>
        internal const string LocalConfigName = "NHunspell.info";
        public NHunspellInfo() {}
        /// <summary>
        /// Null or empty means GetInfo replaces the value with the default under the shared folder.
        /// </summary>
        internal string Spelling_AFF_Filename = null;
        internal string Spelling_DIC_Filename = null;
        internal string Hyphen_DIC_Filename = null;

        /// <summary>
        /// Per-user application-data folder of the assembly that holds SpellingService; the saved
        /// info file is read from here.
        /// </summary>
        internal static string AppDataPath
        {
            get
            {
                return System.IO.Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase),
                                              OfficeKitHelpers.GetAssemblyStorageFolder(typeof (SpellingService).Assembly));
            }
        }
        /// <summary>
        /// Installation folder of the same assembly, used only as the source of the default
        /// dictionary files.
        /// </summary>
        internal static string InstallDataPath
        {
            get
            {
                return System.IO.Path.Combine(OfficeKitHelpers.GetInstallationBasePath(),
                                              OfficeKitHelpers.GetAssemblyStorageFolder(typeof(SpellingService).Assembly));
            }
        }
        internal static string NHunspellInfoPath
        {
            get
            {
                return System.IO.Path.Combine(AppDataPath, LocalConfigName);
            }
        }

        /// <summary>
        /// Each path is handled on its own, so a saved instance can keep some custom paths while
        /// the others fall back to defaults. A default path is assigned even when neither copy
        /// exists, so callers can receive a path to a missing file.
        /// </summary>
        internal static NHunspellInfo GetInfo()
        {
            string InfoPath = NHunspellInfo.NHunspellInfoPath;
            NHunspellInfo Info = null;
            if (File.Exists(InfoPath))
                Info = IxvoTia.OfficeKit.Memento.Memento.Deserializer.FromDisk(InfoPath, false) as NHunspellInfo;
            if (Info == null)
                Info = new NHunspellInfo();

            string SharedFileFolder = Path.Combine(PrincipalAccess.SharedFileFolderPath, "Spelling");
            if (string.IsNullOrEmpty(Info.Hyphen_DIC_Filename))
            {
                Info.Hyphen_DIC_Filename = Path.Combine(SharedFileFolder, HyphenStandardDIC);
                if (!File.Exists(Info.Hyphen_DIC_Filename))
                {
                    //ermittle Filename aus Installationsverzeichnis...
                    string DefaultHunspellDicPath = Path.Combine(InstallDataPath, HyphenStandardDIC);
                    if (File.Exists(DefaultHunspellDicPath))
                        using (new OfficeKitHelpers.AllUsersFullFile(Info.Hyphen_DIC_Filename, true, true))
                            File.Copy(DefaultHunspellDicPath, Info.Hyphen_DIC_Filename);
                }
            }
            if (string.IsNullOrEmpty(Info.Spelling_AFF_Filename))
            {
                Info.Spelling_AFF_Filename = Path.Combine(SharedFileFolder, SpellStandardAFF);
                if (!File.Exists(Info.Spelling_AFF_Filename))
                {
                    //ermittle Filename aus Installationsverzeichnis...
                    string DefaultHunspellDicPath = Path.Combine(InstallDataPath, SpellStandardAFF);
                    if (File.Exists(DefaultHunspellDicPath))
                        using (new OfficeKitHelpers.AllUsersFullFile(Info.Spelling_AFF_Filename, true, true))
                            File.Copy(DefaultHunspellDicPath, Info.Spelling_AFF_Filename);
                }
            }
            if (string.IsNullOrEmpty(Info.Spelling_DIC_Filename))
            {
                Info.Spelling_DIC_Filename = Path.Combine(SharedFileFolder, SpellStandardDIC);
                if (!File.Exists(Info.Spelling_DIC_Filename))
                {
                    //ermittle Filename aus Installationsverzeichnis...
                    string DefaultHunspellDicPath = Path.Combine(InstallDataPath, SpellStandardDIC);
                    if (File.Exists(DefaultHunspellDicPath))
                        using (new OfficeKitHelpers.AllUsersFullFile(Info.Spelling_DIC_Filename, true, true))
                            File.Copy(DefaultHunspellDicPath, Info.Spelling_DIC_Filename);
                }
            }

            return Info;
        }

        #region IOwnedDataSerializableAndRecreatable Members

        /// <summary>
        /// Reports the interface type rather than a concrete owner type.
        /// </summary>
        public override Type MementoOwnerType
        {
            get { return typeof (IMementoOwner); }
        }

        private BitVector32 GetSerializationContext()
        {
            return new BitVector32();
        }

        /// <summary>
        /// Writes only the flags built by GetSerializationContext, which has no bits set.
        /// </summary>
        public void SerializeOwnedData(SerializationWriter writer, object context)
        {
            BitVector32 Flags = this.GetSerializationContext();
            writer.WriteOptimized(Flags);
        }

        /// <summary>
        /// Must read exactly what SerializeOwnedData wrote, so the reader stays aligned for any
        /// data that follows.
        /// </summary>
        public void DeserializeOwnedData(SerializationReader reader, object context)
        {
            BitVector32 Flags = reader.ReadOptimizedBitVector32();
        }

        #endregion

    }
}
