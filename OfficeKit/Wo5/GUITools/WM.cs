namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Window messages the controls look at in their WndProc.
    /// </summary>
    public enum WM
    {
        KEYFIRST = 0x0100,
        KEYDOWN = KEYFIRST,
        KEYUP = 0x0101,
        CHAR = 0x0102,
    }
}
