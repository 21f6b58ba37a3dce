/*
 * Reports '*' or '?' wildcards with the same runner scheme. The constructor assigns pattern,
 * options, factory and capsize before calling InitializeReferences. The factory's runner then
 * performs the scan and the one-character capture.
 */
using System.Text.RegularExpressions;

namespace IxvoTia.RegularExpression {
    internal class HasWildcardsParser_StandardRunner : RegexRunner {
        private const string WildcardClass = "\0\u0004\0*+?@";

        /// <summary>
        /// Unlike the DataColumnExpression runner, there is no look-back here, so every candidate
        /// that FindFirstChar stops on becomes a match.
        /// </summary>
        protected override void Go() {
            int pos = runtextpos;
            if (pos < runtextend && CharInClass(runtext[pos], WildcardClass)) {
                Capture(0, pos, pos + 1);
                runtextpos = pos + 1;
            }
        }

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

        /// <summary>
        /// Sets the tracking count the base runner uses to size its stacks before matching; Go here
        /// pushes nothing onto them.
        /// </summary>
        protected override void InitTrackCount() {
            runtrackcount = 3;
        }
    }

    /// <summary>
    ///     Standard Wildcards
    /// </summary>
    internal class HasWildcardsParser_StandardFactory : RegexRunnerFactory {
        protected override RegexRunner CreateInstance() {
            return new HasWildcardsParser_StandardRunner();
        }
    }

    public class HasWildcardsParser_Standard : Regex {
        public HasWildcardsParser_Standard() {
            pattern =
                "\\*|\\?";
            roptions = RegexOptions.ExplicitCapture;
            factory = new HasWildcardsParser_StandardFactory();
            capsize = 1;
            InitializeReferences();
        }
    }
}
