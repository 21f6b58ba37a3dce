using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace IxvoTia.RegularExpression {
    internal partial class FilterParser_BindingSourceRunner : RegexRunner {
        protected override bool FindFirstChar() {
            int pos = runtextpos;
            while (pos < runtextend) {
                if (runtext[pos] == '[') {
                    runtextpos = pos;
                    return true;
                }
                pos++;
            }
            runtextpos = runtextend;
            return false;
        }

        protected override void InitTrackCount() {
            runtrackcount = 21;
        }
    }

    /// <summary>
    ///     Find out the filter index for a DataColumn
    /// </summary>
    internal class FilterParser_BindingSourceFactory : RegexRunnerFactory {
        protected override RegexRunner CreateInstance() {
            return new FilterParser_BindingSourceRunner();
        }
    }

    public class FilterParser_BindingSource : Regex {
        public FilterParser_BindingSource() {
            pattern =
                "\\[(?<Field>\\w+(\\s+\\w+)*)\\]\\s*=\\s*((?<Index>\\d+)|(?<Bool>True|False))";
            roptions = RegexOptions.ExplicitCapture;
            factory = new FilterParser_BindingSourceFactory();
            capnames = new Hashtable();
            capnames.Add("0", 0);
            capnames.Add("Field", 1);
            capnames.Add("Index", 2);
            capnames.Add("Bool", 3);
            capslist = new string[4] {
                "0",
                "Field",
                "Index",
                "Bool"
            };
            capsize = 4;
            InitializeReferences();
        }
    }
}
