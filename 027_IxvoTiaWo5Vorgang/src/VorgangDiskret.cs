using System;
using IxvoTia.OfficeKit.GUIBase.BaseForms;

namespace IxvoTia.Wo5.Vorgang
{
    public sealed partial class VorgangDiskret : Wo5MaskOnlyInputWindow
    {
    }
}
