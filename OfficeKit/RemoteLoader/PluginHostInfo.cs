using System;
using static IxvoTia.OfficeKit.UserAccessRights;

namespace IxvoTia.OfficeKit.RemoteLoader
{
    /// <summary>
    /// What the host knows about one registered plug-in (one plug-in attribute of one class): where it
    /// is, how it is created and how it is shown. Filled by the remote loader while scanning.
    /// </summary>
    [Serializable]
    public sealed class PluginHostInfo
    {
        /// <summary>
        /// Start info a plug-in gets with Initialize: its creation id parts and its GUI description.
        /// </summary>
        [Serializable]
        public sealed class PluginInitInfo
        {
            private readonly string _CompanyId;
            private readonly string _PluginId;
            private readonly string _ConfigurationId;
            private readonly GuiInfo _GuiInfo;

            public PluginInitInfo(string CompanyId, string PluginId, string ConfigurationId, GuiInfo GuiInfo)
            {
                _CompanyId = CompanyId;
                _PluginId = PluginId;
                _ConfigurationId = ConfigurationId;
                _GuiInfo = GuiInfo;
            }

            public string CompanyId
            {
                get { return _CompanyId; }
            }

            public string PluginId
            {
                get { return _PluginId; }
            }

            public string ConfigurationId
            {
                get { return _ConfigurationId; }
            }

            /// <summary>Company.PluginId.ConfigurationId</summary>
            public string PluginCreationId
            {
                get { return string.Format("{0}.{1}.{2}", _CompanyId, _PluginId, _ConfigurationId); }
            }

            /// <summary>Null for service plug-ins; a MenuEntryInfo for plug-ins listed in the menu.</summary>
            public GuiInfo GuiInfo
            {
                get { return _GuiInfo; }
            }
        }

        /// <summary>
        /// Texts and colour of a GUI plug-in.
        /// </summary>
        [Serializable]
        public class GuiInfo
        {
            private readonly string _PluginTitle;
            private readonly string _PluginSubTitle;
            private readonly string _Description;
            private readonly string _HtmlColor;

            public GuiInfo(string PluginTitle, string PluginSubTitle, string Description, string HtmlColor)
            {
                _PluginTitle = PluginTitle;
                _PluginSubTitle = PluginSubTitle;
                _Description = Description;
                _HtmlColor = HtmlColor;
            }

            public string PluginTitle
            {
                get { return _PluginTitle; }
            }

            public string PluginSubTitle
            {
                get { return _PluginSubTitle; }
            }

            public string Description
            {
                get { return _Description; }
            }

            /// <summary>The plug-in's colour, given as HTML colour (e.g. "#8A19CA"); Empty when none is given.</summary>
            public System.Drawing.Color Color
            {
                get
                {
                    if (string.IsNullOrEmpty(_HtmlColor)) return System.Drawing.Color.Empty;
                    try
                    {
                        return System.Drawing.ColorTranslator.FromHtml(_HtmlColor);
                    }
                    catch (Exception)
                    {
                        return System.Drawing.Color.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// A GUI plug-in's entry in the main menu.
        /// </summary>
        [Serializable]
        public sealed class MenuEntryInfo : GuiInfo
        {
            private readonly string _Category;
            private readonly int _CategoryIndex;
            private readonly string _DisplayText;
            private readonly string _MenuSortIndex;
            private readonly StandardScopes _Scope;
            private readonly Right _MinimalRight;
            private readonly string _RequiredLicense;
            private readonly byte[] _GUID;
            private readonly byte[] _PublicKeyHash;

            public MenuEntryInfo(string PluginTitle, string PluginSubTitle, string Description, string HtmlColor,
                string Category, int CategoryIndex, string DisplayText, string MenuSortIndex,
                StandardScopes Scope, Right MinimalRight, string RequiredLicense, byte[] GUID, byte[] PublicKeyHash)
                : base(PluginTitle, PluginSubTitle, Description, HtmlColor)
            {
                _Category = Category;
                _CategoryIndex = CategoryIndex;
                _DisplayText = DisplayText;
                _MenuSortIndex = MenuSortIndex;
                _Scope = Scope;
                _MinimalRight = MinimalRight;
                _RequiredLicense = RequiredLicense;
                _GUID = GUID;
                _PublicKeyHash = PublicKeyHash;
            }

            public string Category
            {
                get { return _Category; }
            }

            public int CategoryIndex
            {
                get { return _CategoryIndex; }
            }

            public string DisplayText
            {
                get { return _DisplayText; }
            }

            public string MenuSortIndex
            {
                get { return _MenuSortIndex; }
            }

            public StandardScopes Scope
            {
                get { return _Scope; }
            }

            public Right MinimalRight
            {
                get { return _MinimalRight; }
            }

            public string RequiredLicense
            {
                get { return _RequiredLicense; }
            }

            /// <summary>Identifies the entry across starts (hash of the creation id).</summary>
            public byte[] GUID
            {
                get { return _GUID; }
            }

            /// <summary>Public key token of the plug-in's assembly (empty when unsigned).</summary>
            public byte[] PublicKeyHash
            {
                get { return _PublicKeyHash; }
            }
        }

        private readonly string _AssemblyPath;
        private readonly string _AssemblyName;
        private readonly string _TypeName;
        private readonly string _MarshalTypeName;
        private readonly PluginInitInfo _InitInfo;
        private readonly bool _IsSignedWithSaveKey;
        private bool _PutInRequiredComponents;

        public PluginHostInfo(string AssemblyPath, string AssemblyName, string TypeName, string MarshalTypeName, PluginInitInfo InitInfo, bool IsSignedWithSaveKey)
        {
            _AssemblyPath = AssemblyPath;
            _AssemblyName = AssemblyName;
            _TypeName = TypeName;
            _MarshalTypeName = MarshalTypeName;
            _InitInfo = InitInfo;
            _IsSignedWithSaveKey = IsSignedWithSaveKey;
        }

        public string AssemblyPath
        {
            get { return _AssemblyPath; }
        }

        public string AssemblyName
        {
            get { return _AssemblyName; }
        }

        /// <summary>Full name of the plug-in class.</summary>
        public string TypeName
        {
            get { return _TypeName; }
        }

        /// <summary>Assembly-qualified name of the type instances are marshalled as, or null.</summary>
        public string MarshalTypeName
        {
            get { return _MarshalTypeName; }
        }

        public PluginInitInfo InitInfo
        {
            get { return _InitInfo; }
        }

        public bool IsSignedWithSaveKey
        {
            get { return _IsSignedWithSaveKey; }
        }

        /// <summary>Set by the host for plug-ins that run in the shared domain of the required components.</summary>
        public bool PutInRequiredComponents
        {
            get { return _PutInRequiredComponents; }
            set { _PutInRequiredComponents = value; }
        }

        /// <summary>
        /// Remote plug-in servers are not configured in this installation, so plug-ins are always
        /// created in a local AppDomain.
        /// </summary>
        public bool AllowsRemoteServer
        {
            get { return false; }
        }

        public bool RemoteServerAvailable
        {
            get { return false; }
        }

        public bool ShouldBeServer
        {
            get { return false; }
        }

        public string RemoteServerUri
        {
            get { return null; }
        }

        /// <summary>Name of the remote server; none is configured.</summary>
        public string key
        {
            get { return null; }
        }
    }
}
