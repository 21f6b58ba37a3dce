namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// A control that offers context menus to which others can add menu parts and whose showing
    /// they can follow (grids, filter buttons).
    /// </summary>
    public interface IKitContextMenuProvider
    {
        KitContextMenuProviderBase KitContextMenu { get; }
    }

    /// <summary>
    /// The menus of a context menu provider, by index or by name.
    /// </summary>
    public interface IMenuAccesses
    {
        KitContextMenuProviderBase.MenuAccess this[int MenuIndex] { get; }

        KitContextMenuProviderBase.MenuAccess this[string MenuName] { get; }
    }
}
