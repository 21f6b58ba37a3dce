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
}
