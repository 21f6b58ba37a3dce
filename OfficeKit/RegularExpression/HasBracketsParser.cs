/*
 * A Regex whose pattern names '[' and ']' but whose matching runs through a hand-written runner.
 * HasBracketsParser sets its pattern, options, factory and capsize, then calls
 * InitializeReferences. The Regex engine gets its runner from that factory. In the runner,
 * FindFirstChar locates a candidate character, and Go turns it into a one-character match.
 */
using System.Text.RegularExpressions;

namespace IxvoTia.RegularExpression {
    internal class HasBracketsParserRunner : RegexRunner {
        private const string BracketClass = "\0\u0004\0[\\]^";

        /// <summary>
        /// Records group 0 as the single character at runtextpos and advances past it; if that
        /// character fails the class test, nothing is captured.
        /// </summary>
        protected override void Go() {
            int pos = runtextpos;
            if (pos < runtextend && CharInClass(runtext[pos], BracketClass)) {
                Capture(0, pos, pos + 1);
                runtextpos = pos + 1;
            }
        }

        /// <summary>
        /// Moves runtextpos to the next character in the class and returns true, or to runtextend
        /// and returns false, which ends the search without calling Go.
        /// </summary>
        protected override bool FindFirstChar() {
            int pos = runtextpos;
            if (pos >= runtextend) {
                return false;
            }
            while (pos < runtextend) {
                if (CharInClass(runtext[pos], BracketClass)) {
                    runtextpos = pos;
                    return true;
                }
                pos++;
            }
            runtextpos = pos;
            return false;
        }

        protected override void InitTrackCount() {
            runtrackcount = 3;
        }
    }

    /// <summary>
    ///     A DataColumnExpression can have:
    ///     - _expr_like :wildcard_expr_ (no brackets!)
    ///     - [expr_with_brackets]
    /// </summary>
    internal class HasBracketsParserFactory : RegexRunnerFactory {
        protected override RegexRunner CreateInstance() {
            return new HasBracketsParserRunner();
        }
    }

    public class HasBracketsParser : Regex {
        public HasBracketsParser() {
            pattern = "\\[|\\]";
            roptions = RegexOptions.ExplicitCapture;
            factory = new HasBracketsParserFactory();
            capsize = 1;
            InitializeReferences();
        }
    }
}
