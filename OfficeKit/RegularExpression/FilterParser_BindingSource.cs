/*
 * Matches filter text like "[Is Active] = True" or "[Status]=3", capturing Field plus either a
 * numeric Index or a Bool.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace IxvoTia.RegularExpression {
    public class FilterParser_BindingSource : Regex {
        public FilterParser_BindingSource()
            : base("\\[(?<Field>\\w+(\\s+\\w+)*)\\]\\s*=\\s*((?<Index>\\d+)|(?<Bool>True|False))", RegexOptions.ExplicitCapture)
        {
        }
    }
}
