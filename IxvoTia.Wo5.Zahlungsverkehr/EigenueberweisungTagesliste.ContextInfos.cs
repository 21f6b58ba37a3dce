using System;
using IxvoTia.OfficeKit.GUIBase.BaseForms;

namespace IxvoTia.Wo5.Zahlungsverkehr
{
    public sealed partial class EigenueberweisungTagesliste : Wo5MasterDetailFiltered
    {
        /// <summary>
        /// The status bar shows what this window is for until a control sends its own info.
        /// </summary>
        private void AttachContextInfos()
        {
            ContextInformation = "Bedrucken Sie Eigenüberweisungsvordrucke von Ihren Tagesvorgängen.";
        }
    }
}
