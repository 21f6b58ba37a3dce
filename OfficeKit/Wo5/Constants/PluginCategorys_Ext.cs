/*
 * Reads the color and sort attributes back from MenuCategorys members by reflection and wraps each
 * member in a property object. It also defines those two attributes and the color constants they
 * take. Get builds a new wrapper on each call, and the instance properties hand off to static
 * lookups. Those lookups return fixed defaults when a value has no named member or no attribute.
 */
using System;
using System.Linq;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.RemoteLoader;
using System.Reflection;

namespace IxvoTia.Wo5.Constants
{
    public sealed class MenuCategoryProperties : EnumProperties<MenuCategorys>
    {
        public static MenuCategoryProperties Get(MenuCategorys value)
        {
            return new MenuCategoryProperties(value);
        }
        /// <summary>
        /// Enum.GetValues returns members in underlying-value order, which here is declaration
        /// order (MainMenu first, Test last), not Sort order, so callers who want menu order must
        /// sort by Sort themselves.
        /// </summary>
        public static MenuCategoryProperties[] GetAll()
        {
            MenuCategorys[] values = (MenuCategorys[])System.Enum.GetValues(typeof(MenuCategorys));
            MenuCategoryProperties[] collection = new MenuCategoryProperties[values.Length];
            for (int i = 0; i < collection.Length; i++)
            {
                collection[i] = Get(values[i]);
            }
            return collection;
        }
        /// <summary>
        /// Protected in a sealed class, so Get is the only way to create an instance.
        /// </summary>
        protected MenuCategoryProperties(MenuCategorys value)
          : base(value)
        {
        }

        public string HtmlColor
        {
            get
            {
                return GetHtmlColor(Enum);
            }
        }

        /// <summary>
        /// A value with no named member, e.g. (MenuCategorys)99, turns into the string "99",
        /// GetField returns null and the default comes back; that default is the same text as
        /// PluginColors.FallBack.
        /// </summary>
        public static string GetHtmlColor(MenuCategorys value)
        {
            FieldInfo fi = typeof(MenuCategorys).GetField(value.ToString());
            if (fi == null)
            {
                return "#0F5090";
            }

            // HtmlColorAttribute has AllowMultiple false, so there is at most one and the first is
            // taken.
            HtmlColorAttribute[] attributes = (HtmlColorAttribute[])fi.GetCustomAttributes(typeof(HtmlColorAttribute), false);

            if (attributes.Length > 0)
            {
                return attributes[0].HtmlColor;
            }
            else
            {
                return "#0F5090";
            }
        }


        public int Sort
        {
            get
            {
                return GetSort(Enum);
            }
        }

        /// <summary>
        /// Same lookup as GetHtmlColor; the default 10000 is above every declared Sort (1 to 16),
        /// so undefined or unattributed values come after all others in an ascending sort.
        /// </summary>
        public static int GetSort(MenuCategorys value)
        {
            FieldInfo fi = typeof(MenuCategorys).GetField(value.ToString());
            if (fi == null)
            {
                return 10000;
            }

            SortAttribute[] attributes = (SortAttribute[])fi.GetCustomAttributes(typeof(SortAttribute), false);

            if (attributes.Length > 0)
            {
                return attributes[0].Sort;
            }
            else
            {
                return 10000;
            }
        }


        /// <summary>
        /// If PluginHostInfo.MenuEntryInfo.Category=null then return translated and localized value from MenuEntryInfo.CategoryIndex otherwise return MenuEntryInfo.Category
        /// </summary>
        public static string GetCategoryDisplay(PluginHostInfo.MenuEntryInfo MenuInfo)
        {
            // An empty Category counts as missing just like null and falls through to the enum
            // text; CategoryIndex is cast without a range check.
            if (string.IsNullOrEmpty(MenuInfo.Category) == false)
                return MenuInfo.Category;

            return EnumProperties<MenuCategorys>.GetDisplay((MenuCategorys)MenuInfo.CategoryIndex);
        }
    }


    /// <summary>
    /// The class has no access modifier and an internal constructor, so only this assembly can
    /// apply it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    sealed class HtmlColorAttribute : Attribute
    {
        private string htmlColor;
        internal HtmlColorAttribute(string HtmlColor)
        {
            htmlColor = HtmlColor;
        }

        public string HtmlColor
        {
            get
            {
                return htmlColor;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    sealed class SortAttribute : Attribute
    {
        private int sort;
        internal SortAttribute(int Sort)
        {
            sort = Sort;
        }

        public int Sort
        {
            get
            {
                return sort;
            }
        }
    }

    /// <summary>
    /// Used to provide Html Color for Plugin Infos and Menu Infos.
    /// </summary>
    public static class PluginColors
    {
        /// <summary>
        /// WO5 #288087 } "MainMenu"
        /// </summary>
        public const string MainMenu = "#288087";
        public const string Artikel = "#A10038";
        public const string Buchhaltung = "#8A19CA";
        public const string Grundeinstellungen = "#561885";
        public const string Help = "#0F5090";
        public const string Korrespondenz = "#0F5090";
        public const string Personen = "#00A169";
        public const string Schnittstellen = "#8F4700";
        public const string Sonstiges = "#394906";
        public const string Toolanbieter = "#0F5090";
        public const string Vorgang = "#89A100";
        public const string Zahlungsverkehr = "#901241";
        public const string Administration = "#901241";
        public const string Datenpflege = "#628368";
        /// <summary>
        /// Help, Korrespondenz, Toolanbieter, Konfiguration and Test hold this same text, so those
        /// categories share the fallback color.
        /// </summary>
        public const string FallBack = "#0F5090";
        public const string Konfiguration = "#0F5090";
        public const string Test = "#0F5090";
    }
}
