using IxvoTia.OfficeKit.Memento;

namespace IxvoTia.Wo5.GUIBase.Helpers
{
    /// <summary>
    /// The configuration levels the list windows store their settings on.
    /// </summary>
    public static class OKConfigLevels
    {
        /// <summary>
        /// Filters of a list are kept per user, like the page states of the window.
        /// </summary>
        public const DbConfigLevel FilterConfig = DbConfigLevel.User;
    }
}
