// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): the style and state enums the callers set.
// Plain WinForms stand-in written from the callers; the values only select between the styles the callers name.
using System;

namespace IxvoTia.OfficeKit.Krypton.Toolkit
{
    /// <summary>
    /// Only four palette modes are listed. Krypton's own PaletteMode also names its built-in Office
    /// and Sparkle palettes, which this stub leaves out.
    /// </summary>
    public enum PaletteMode { Inherit, Global, ProfessionalSystem, Custom }

    public enum PaletteState { Normal, Disabled, Tracking, Pressed, CheckedNormal, CheckedTracking, CheckedPressed, FocusOverride }

    public enum InheritBool { Inherit, True, False }

    [Flags]
    public enum PaletteDrawBorders
    {
        Inherit = 16,
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
        TopBottom = Top | Bottom,
        TopLeft = Top | Left,
        TopRight = Top | Right,
        BottomLeft = Bottom | Left,
        BottomRight = Bottom | Right,
        LeftRight = Left | Right,
        TopBottomLeft = Top | Bottom | Left,
        TopBottomRight = Top | Bottom | Right,
        TopLeftRight = Top | Left | Right,
        BottomLeftRight = Bottom | Left | Right,
        All = Top | Bottom | Left | Right
    }

    public enum PaletteColorStyle
    {
        Inherit, Solid, Switch25, Switch33, Switch50, Switch90, Linear, LinearDiagonal1, Rounding4, Rounding5, Sigma,
        OneNote, QuarterPhase, RadialProportional, SolidDiagonalBottomLeftToTopRight, SolidDiagonalTopLeftToBottomRight
    }

    public enum PaletteImageStyle { Inherit, Normal, Centre, TileFlipY }

    public enum PaletteGraphicsHint { Inherit, None, AntiAlias }

    public enum PaletteRelativeAlign { Inherit, Near, Center, Far }

    public enum PaletteTextTrim { Inherit, NoTextTrim, EllipsisWord }

    public enum PaletteButtonOrientation { Inherit, Auto, FixedTop, FixedBottom, FixedLeft, FixedRight }

    public enum PaletteButtonSpecStyle { Generic, Close, Context, Next, Previous, Arrow, NavigatorBack2 }

    /// <summary>
    /// Like the other style enums here, this lists only the styles the callers use, and Krypton's
    /// enum has many more. A numeric value therefore need not name the same style as in Krypton.
    /// </summary>
    public enum PaletteBackStyle
    {
        ButtonStandalone, ButtonAlternate, ButtonLowProfile, ButtonCustom1, ButtonCustom2, ButtonNavigatorStack, ButtonSpecGroupPopup,
        ControlClient, ControlAlternate, ControlGroupBox, ControlToolTip, ControlCustom1,
        FormMain, FormBold,
        GridBackgroundList, GridBackgroundSheet, GridBackgroundCustom1, GridBackingPlain, GridCustom1, GridLayout1List2,
        GroupClient, GroupToolTip, GroupWorkspace,
        HeaderPrimary, HeaderSecondary, HeaderCustom2,
        InputControlStandalone, InputControlRibbon, InputControlCustom1,
        PanelClient, PanelAlternate, PanelForm, PanelCustom1,
        RibbonGalleryBorder, RibbonGroupDialogBack
    }

    public enum PaletteBorderStyle
    {
        ButtonStandalone, ButtonAlternate, ButtonLowProfile, ButtonCustom1, ButtonCustom2, ButtonNavigatorStack, ButtonSpecGroupPopup,
        ControlClient, ControlAlternate, ControlGroupBox, ControlToolTip, ControlCustom1,
        GridCustom1,
        GroupClient, GroupOutline, GroupWorkspace,
        HeaderPrimary, HeaderSecondary, HeaderCustom2, HeaderForm, HeaderGroup, HeaderGroupSeparatorSecondary, HeaderProfessional, HeaderStrong,
        InputControlStandalone, InputAlwaysActive,
        LowProfileSeparator, ManagerCheckButtonNormal, RibbonGroup, SeparatorHighProfile
    }

    public enum PaletteContentStyle { LabelNormalControl, LabelLongText, LabelSmall, LabelSmallBold, InputControlStandalone }

    public enum PaletteButtonStyle
    {
        Inherit, Standalone, Alternate, LowProfile, ButtonLowProfile, ButtonSpec, Form, Gallery, InputControl,
        NavigatorForward, NavigatorStack, StackHighChromeAlwaysGlowing, StandaloneToolTip
    }

    public enum ButtonStyle { Standalone, Alternate, LowProfile, ButtonSpec, Command, Custom1, Form, InputControl, NavigatorMini, Ribbon }

    public enum HeaderStyle { Primary, Secondary, DockActive, DockInactive, Form }

    public enum LabelStyle { NormalControl, InfoHeading, SuperTip, TitleControl, ToolTip, ToolTipBold }

    public enum InputControlStyle { Standalone, Ribbon, Custom1 }

    public enum GridStyle { List, Sheet, Custom1 }

    public enum DataGridViewStyle { List, Sheet, Custom1 }

    public enum VisualOrientation { Top, Bottom, Left, Right }

    public enum HeaderGroupCollapsedTarget { CollapsedToPrimary, CollapsedToSecondary, CollapsedToBoth, HeaderPrimary }

    public enum TabStyle
    {
        HighProfile, HighProfileSoft, HighProfileSolid, StandardProfile, OneNote, Dock, DockActive, DockEnabled, DockAutoHidden, ButtonSpec, Ribbon, Custom1
    }

    public enum TabBorderStyle
    {
        RoundedFlat, RoundedEqualMedium, RoundedOutsizeMinimum, RoundedThinTop, RoundProportional, TabControlOneNote
    }

    public enum SeparatorStyle { LowProfile, HighProfile, HighInternalProfile }

    public enum ButtonEnabled { Container, True, False }

    public enum ButtonCheckState { NotCheckButton, Checked, Unchecked }

    public enum KryptonContextMenuPositionH { Left, Right, Before, After }

    public enum KryptonContextMenuPositionV { Above, Below, Top, Bottom }
}
