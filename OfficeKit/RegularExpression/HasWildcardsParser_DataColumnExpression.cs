/*
 * Finds a single wildcard-like character that is not directly preceded by '['. The runner from the
 * factory does the work. FindFirstChar locates a candidate character, and Go applies the '['
 * look-back before capturing that one character.
 */
using System.Text.RegularExpressions;

namespace IxvoTia.RegularExpression {
    internal class HasWildcardsParser_DataColumnExpressionRunner : RegexRunner {
        private const string WildcardClass = "\0\u000C\0\"$%&'(*+?@_`";

        protected override void Go() {
            int pos = runtextpos;
            // Applies the pattern's (?<!\[) lookbehind: in "[x", a candidate at index 1 is
            // rejected because index 0 holds '[', and the engine retries from the next position.
            // The pos > runtextbeg test keeps the look-back inside the searched text.
            if (pos > runtextbeg && runtext[pos - 1] == '[') {
                return;
            }
            if (pos < runtextend && CharInClass(runtext[pos], WildcardClass)) {
                Capture(0, pos, pos + 1);
                runtextpos = pos + 1;
            }
        }

        /// <summary>
        /// The scan does not check the preceding character, so a candidate right after '[' costs
        /// one Go call that captures nothing before the search moves on.
        /// </summary>
        protected override bool FindFirstChar() {
            int pos = runtextpos;
            if (pos >= runtextend) {
                return false;
            }
            while (pos < runtextend) {
                if (CharInClass(runtext[pos], WildcardClass)) {
                    runtextpos = pos;
                    return true;
                }
                pos++;
            }
            runtextpos = pos;
            return false;
        }

        protected override void InitTrackCount() {
            runtrackcount = 7;
        }
    }

    /// <summary>
    ///     A DataColumnExpression can have:
    ///     - _expr_like :wildcard_expr_ (no brackets!)
    ///     - [expr_with_brackets]
    /// </summary>
    internal class HasWildcardsParser_DataColumnExpressionFactory : RegexRunnerFactory {
        protected override RegexRunner CreateInstance() {
            return new HasWildcardsParser_DataColumnExpressionRunner();
        }
    }

    public class HasWildcardsParser_DataColumnExpression : Regex {
        public HasWildcardsParser_DataColumnExpression() {
            pattern =
                "(?<!\\[)(\\*|\\?|\\#|\\%|_|\\\"|\\')";
            // ExplicitCapture and capsize 1 leave group 0 as the only group, which agrees with the
            // runner's single Capture(0, ...) call.
            roptions = RegexOptions.ExplicitCapture;
            factory = new HasWildcardsParser_DataColumnExpressionFactory();
            capsize = 1;
            InitializeReferences();
        }
    }
}
