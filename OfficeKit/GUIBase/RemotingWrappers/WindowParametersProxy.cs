/*
 * Keeps snapshot buffers for the inherited size, bounds and working area. Store methods copy the
 * current values into a buffer, Restore methods write them back, and the Empty methods clear the
 * buffers. Calling a Restore before its Store, or after an Empty, leaves the window values
 * unchanged.
 */
using Krypton = IxvoTia.OfficeKit.Krypton.Toolkit;
using System.Windows.Forms;
using System.Drawing;
using IxvoTia.OfficeKit.Shared;

namespace IxvoTia.OfficeKit.GUIBase.RemotingWrappers
{
    public sealed class WindowParametersProxy : WindowParameters, IWindowParametersProxy
    {
        public WindowParametersProxy(IWindowParameters Owner)
            : base(Owner)
        { }
        public WindowParametersProxy(IWindowParameters Owner, bool MainWindowParameterHandling)
            : base(Owner, MainWindowParameterHandling)
        {
            // Only in main-window mode is the owner also assigned to the inherited window field.
            if (MainWindowParameterHandling)
            {
                window = Owner;
            }
        }
        #region IWindowParametersProxy Members
        public void RestoreSize()
        {
            // Size.Empty doubles as "nothing stored", so a stored 0x0 size is never restored.
            if (StoredSize != Size.Empty)
            {
                Size = StoredSize;
            }
        }
        public void StoreSize()
        {
            StoredSize = Size;
        }
        public void EmptySizeBuffer()
        {
            StoredSize = Size.Empty;
        }
        private Size _StoredSize = Size.Empty;
        public Size StoredSize
        {
            get
            {
                return _StoredSize;
            }
            set
            {
                _StoredSize = value;
            }
        }
        /// <summary>
        /// The working area is only captured; no method here restores or clears it.
        /// </summary>
        public void StoreWorkingArea()
        {
            StoredWorkingArea = WorkingArea;
        }
        private Rectangle _StoredWorkingArea = Rectangle.Empty;
        public Rectangle StoredWorkingArea
        {
            get { return _StoredWorkingArea; }
            set { _StoredWorkingArea = value; }
        }
        public void RestoreBounds()
        {
            // As with size, an all-zero stored rectangle counts as empty and is skipped.
            if (StoredBounds != Rectangle.Empty)
            {
                Bounds = StoredBounds;
            }
        }
        public void StoreBounds()
        {
            StoredBounds = Bounds;
        }
        public void EmptyBoundsBuffer()
        {
            StoredBounds = Rectangle.Empty;
        }
        private Rectangle _StoredBounds = Rectangle.Empty;
        public Rectangle StoredBounds
        {
            get { return _StoredBounds;}
            set { _StoredBounds = value;}
        }
        #endregion
    }
}
