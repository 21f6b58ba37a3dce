/*
 * Describes plug-in classes through attributes that carry a three-part creation id, the type an
 * instance is handed out as and, for windowed plug-ins, display and menu data. Each level of the
 * hierarchy adds read-only fields set once in its constructor. PluginAttribute holds the ids and
 * the marshal type. GUIPluginAttribute adds title, subtitle, description and colour, and
 * MenuListedPluginAttribute adds category, sort, scope, right and licence. Overloads without a
 * MarshalType pass null, and overloads taking an int sort index turn it into a string, so each
 * MenuListedPluginAttribute overload ends in the one taking both MarshalType and SortCode.
 */
using System;
using static IxvoTia.OfficeKit.UserAccessRights;

namespace IxvoTia.OfficeKit.Plugin
{
    /// <summary>
    /// Common part of the plug-in attributes: the creation id parts and the type a created instance is
    /// marshalled as. The remote loader registers one plug-in per attribute under UniqueId.
    /// </summary>
    [Serializable]
    public abstract class PluginAttribute : Attribute
    {
        private readonly string _CompanyId;
        private readonly string _PluginId;
        private readonly string _ConfigurationId;
        /// <summary>
        /// Null when an overload without a MarshalType was used.
        /// </summary>
        private readonly Type _MarshalType;

        /// <summary>
        /// Protected, so only the derived attributes create one; every value is stored as given,
        /// with no check for null or empty.
        /// </summary>
        protected PluginAttribute(string CompanyId, string PluginId, string ConfigurationId, Type MarshalType)
        {
            _CompanyId = CompanyId;
            _PluginId = PluginId;
            _ConfigurationId = ConfigurationId;
            _MarshalType = MarshalType;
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

        /// <summary>
        /// Interface the instance is marshalled as, or null for the plug-in's own type.
        /// </summary>
        public Type MarshalType
        {
            get { return _MarshalType; }
        }

        /// <summary>
        /// The creation id: Company.PluginId.ConfigId, e.g. KIT.PersonVerwaltung.Allgemein+Kunde.
        /// </summary>
        public string UniqueId
        {
            // Built on every read from the three ids joined by dots: ("KIT", "PrintManager",
            // "Default") gives "KIT.PrintManager.Default". string.Format writes a null part as
            // empty text, so a null ConfigurationId gives "KIT.PrintManager.".
            get { return string.Format("{0}.{1}.{2}", _CompanyId, _PluginId, _ConfigurationId); }
        }
    }

    /// <summary>
    /// A plug-in without user interface, created by its creation id.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class ServicePluginAttribute : PluginAttribute
    {
        /// <summary>
        /// Without a marshal type the base receives null, which marks the plug-in's own type.
        /// </summary>
        public ServicePluginAttribute(string CompanyId, string PluginId, string ConfigurationId)
            : base(CompanyId, PluginId, ConfigurationId, null)
        {
        }

        public ServicePluginAttribute(string CompanyId, string PluginId, string ConfigurationId, Type MarshalType)
            : base(CompanyId, PluginId, ConfigurationId, MarshalType)
        {
        }
    }

    /// <summary>
    /// A plug-in with a window; title, subtitle, description and colour describe it in the GUI.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class GUIPluginAttribute : PluginAttribute
    {
        private readonly string _PluginTitle;
        private readonly string _PluginSubtitle;
        private readonly string _Description;
        private readonly string _HtmlColor;

        /// <summary>
        /// Forwards to the full overload with MarshalType null; the four display strings are stored
        /// unchanged.
        /// </summary>
        public GUIPluginAttribute(string CompanyId, string PluginId, string ConfigurationId, string PluginTitle, string PluginSubtitle, string Description, string HtmlColor)
            : this(CompanyId, PluginId, ConfigurationId, null, PluginTitle, PluginSubtitle, Description, HtmlColor)
        {
        }

        public GUIPluginAttribute(string CompanyId, string PluginId, string ConfigurationId, Type MarshalType, string PluginTitle, string PluginSubtitle, string Description, string HtmlColor)
            : base(CompanyId, PluginId, ConfigurationId, MarshalType)
        {
            _PluginTitle = PluginTitle;
            _PluginSubtitle = PluginSubtitle;
            _Description = Description;
            _HtmlColor = HtmlColor;
        }

        public string PluginTitle
        {
            get { return _PluginTitle; }
        }

        public string PluginSubtitle
        {
            get { return _PluginSubtitle; }
        }

        public string Description
        {
            get { return _Description; }
        }

        public string HtmlColor
        {
            get { return _HtmlColor; }
        }
    }

    /// <summary>
    /// A GUI plug-in that appears in the main menu, in a category, with its sort position and the rights
    /// and licence a user needs to see it.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class MenuListedPluginAttribute : GUIPluginAttribute
    {
        private readonly string _Category;
        private readonly string _DisplayText;
        private readonly int _CategoryIndex;
        private readonly string _SortCode;
        private readonly StandardScopes _Scope;
        private readonly Right _MinimalRight;
        private readonly string _RequiredLicense;

        /// <summary>
        /// SortIndex is written with the D4 format, zero-padded to at least four digits: 7 becomes
        /// "0007" and 123 becomes "0123", so for 0 to 9999 an ordinal comparison of the codes keeps
        /// the numeric order. 12345 gives five digits and -5 gives "-0005", and neither keeps that
        /// order.
        /// </summary>
        public MenuListedPluginAttribute(string CompanyId, string PluginId, string ConfigurationId, string PluginTitle, string PluginSubtitle, string Description, string HtmlColor, string Category, string DisplayText, int CategoryIndex, int SortIndex, StandardScopes Scope, Right MinimalRight, string RequiredLicense)
            : this(CompanyId, PluginId, ConfigurationId, null, PluginTitle, PluginSubtitle, Description, HtmlColor, Category, DisplayText, CategoryIndex, SortIndex.ToString("D4"), Scope, MinimalRight, RequiredLicense)
        {
        }

        /// <summary>
        /// Same D4 conversion as the overload above, with the MarshalType kept instead of null.
        /// </summary>
        public MenuListedPluginAttribute(string CompanyId, string PluginId, string ConfigurationId, Type MarshalType, string PluginTitle, string PluginSubtitle, string Description, string HtmlColor, string Category, string DisplayText, int CategoryIndex, int SortIndex, StandardScopes Scope, Right MinimalRight, string RequiredLicense)
            : this(CompanyId, PluginId, ConfigurationId, MarshalType, PluginTitle, PluginSubtitle, Description, HtmlColor, Category, DisplayText, CategoryIndex, SortIndex.ToString("D4"), Scope, MinimalRight, RequiredLicense)
        {
        }

        /// <summary>
        /// The SortCode string is stored unchanged, so a code such as "7" is not padded to the form
        /// the int overloads produce.
        /// </summary>
        public MenuListedPluginAttribute(string CompanyId, string PluginId, string ConfigurationId, string PluginTitle, string PluginSubtitle, string Description, string HtmlColor, string Category, string DisplayText, int CategoryIndex, string SortCode, StandardScopes Scope, Right MinimalRight, string RequiredLicense)
            : this(CompanyId, PluginId, ConfigurationId, null, PluginTitle, PluginSubtitle, Description, HtmlColor, Category, DisplayText, CategoryIndex, SortCode, Scope, MinimalRight, RequiredLicense)
        {
        }

        /// <summary>
        /// Every other MenuListedPluginAttribute overload ends in this constructor, and only it
        /// calls the GUIPluginAttribute base.
        /// </summary>
        public MenuListedPluginAttribute(string CompanyId, string PluginId, string ConfigurationId, Type MarshalType, string PluginTitle, string PluginSubtitle, string Description, string HtmlColor, string Category, string DisplayText, int CategoryIndex, string SortCode, StandardScopes Scope, Right MinimalRight, string RequiredLicense)
            : base(CompanyId, PluginId, ConfigurationId, MarshalType, PluginTitle, PluginSubtitle, Description, HtmlColor)
        {
            _Category = Category;
            _DisplayText = DisplayText;
            // CategoryIndex stays an int; only the sort index is turned into a string.
            _CategoryIndex = CategoryIndex;
            _SortCode = SortCode;
            _Scope = Scope;
            _MinimalRight = MinimalRight;
            // A null licence is stored as an empty string, so RequiredLicense never returns null;
            // the other strings keep null as given.
            _RequiredLicense = RequiredLicense ?? string.Empty;
        }

        public string Category
        {
            get { return _Category; }
        }

        public string DisplayText
        {
            get { return _DisplayText; }
        }

        public int CategoryIndex
        {
            get { return _CategoryIndex; }
        }

        public string SortCode
        {
            get { return _SortCode; }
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
    }
}
