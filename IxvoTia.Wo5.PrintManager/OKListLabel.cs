/*
 * Subclasses the ListLabel class, lets code in the same assembly call its PassDataStructure, and
 * renders the object as its Core value.
 */
using System;
using System.Data.Common;
using System.Windows.Forms;

namespace IxvoTia.Wo5.PrintManager
{
    internal sealed class OKListLabel : IxvoTia.combit.ListLabel12.ListLabel
    {
        internal void ExtraPassDataStructure()
        {
            this.PassDataStructure();
        }

        public override string ToString()
        {
            // The placeholder {1} picks this.Core, so the result is Core's text, or an empty
            // string when Core is null.
            return string.Format("{1}", Environment.NewLine, this.Core);
        }
    }
}
