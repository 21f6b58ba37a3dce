using System;
using System.Drawing;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// The edit button of a drop-down cell was clicked while the cell was edited.
    /// </summary>
    public class CellEditingButtonClickEventArgs : EventArgs
    {
        public CellEditingButtonClickEventArgs(OKChoiceDropDownCell Cell, OKChoiceDropDownEditingControl EditingControl)
        {
            this.Cell = Cell;
            this.EditingControl = EditingControl;
        }

        public OKChoiceDropDownCell Cell { get; private set; }

        public OKChoiceDropDownEditingControl EditingControl { get; private set; }
    }

    public delegate void CellEditingButtonClickEventHandler(object sender, CellEditingButtonClickEventArgs e);

    /// <summary>
    /// Lets a handler move or resize the editing control a cell is about to place.
    /// </summary>
    public class PositionEditingControlEventArgs : EventArgs
    {
        public PositionEditingControlEventArgs(Rectangle CellBounds, Rectangle EditingControlBounds)
        {
            this.CellBounds = CellBounds;
            this.EditingControlBounds = EditingControlBounds;
        }

        public Rectangle CellBounds { get; private set; }

        /// <summary>
        /// Where the editing control goes; handlers may change it.
        /// </summary>
        public Rectangle EditingControlBounds { get; set; }
    }

    public delegate void PositionEditingControlEventHandler(object senderCell, PositionEditingControlEventArgs e);

    /// <summary>
    /// A grid whose cells report where they place their editing control.
    /// </summary>
    public interface IPositionEditingControlEventProvider
    {
        event PositionEditingControlEventHandler PositionEditingControlEvent;

        void Raise(object senderCell, PositionEditingControlEventArgs e);
    }

    /// <summary>
    /// An editing control that has to let go of its cell before the cell detaches it.
    /// </summary>
    public interface IEditingControlDetaching
    {
        void Detach();
    }
}
