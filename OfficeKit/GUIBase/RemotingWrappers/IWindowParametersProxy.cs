using System.Drawing;

namespace IxvoTia.OfficeKit.GUIBase.RemotingWrappers
{
    /// <summary>
    /// A window parameter wrapper that can store and restore size, bounds and the working area,
    /// so the window handling can put a window back after maximizing or minimizing it.
    /// </summary>
    public interface IWindowParametersProxy : IWindowParameters
    {
        void RestoreSize();
        void StoreSize();
        void EmptySizeBuffer();
        Size StoredSize { get; set; }
        void StoreWorkingArea();
        Rectangle StoredWorkingArea { get; set; }
        void RestoreBounds();
        void StoreBounds();
        void EmptyBoundsBuffer();
        Rectangle StoredBounds { get; set; }
    }
}
