// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): the drop-down search of the grid's text
// columns. A text column whose IsDropDownSearch is set shows a search button at the right edge of its cell in the
// current row (the editor leaves room for it); the grid's owner starts the search through the column's SearchTrigger.
namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// A grid column whose cells can open a drop-down search while the user types: when
    /// IsDropDownSearch is set, the grid asks SearchTrigger to start the search.
    /// </summary>
    public interface IColumnSearchDropDownHandling
    {
        bool IsDropDownSearch { get; set; }

        IColumnSearchTrigger SearchTrigger { get; set; }
    }

    /// <summary>
    /// The search a grid column starts while the user types in it.
    /// </summary>
    public interface IColumnSearchTrigger
    {
        bool Searching { get; }

        /// <summary>
        /// Starts the search if the current cell belongs to the trigger; true when started.
        /// </summary>
        bool TryTriggerSearch();
    }
}
