/*
 * Matches names of the form major_minor_revision.ConfigPack and captures the three numbers as
 * named groups. The Regex subclass sets the pattern, options, capture names and numbers, and the
 * runner factory. For each search, the engine gets a runner from the factory, calls FindFirstChar
 * to skip ahead to a candidate start, then calls Go to try a match there. Go records captures only
 * after the suffix also matches, so a failed attempt leaves no partial groups.
 */
#pragma warning disable 1591

namespace IxvoTia.RegularExpression {
    using System.Collections;
    using System.Text.RegularExpressions;
    internal class ConfigPackParser_VersionRunner1 : System.Text.RegularExpressions.RegexRunner {
        protected override void Go() {
            string runtext = this.runtext;
            int textend = this.runtextend;
            int matchstart = this.runtextpos;
            int runtextpos = matchstart;
            // Index 0..2 in these arrays becomes capture number 1..3 at the end of Go.
            int[] groupstart = new int[3];
            int[] groupend = new int[3];

            // Three digit groups separated by '_'; a digit run can never absorb the
            // separator, so the greedy run is the only possible match.
            for (int group = 0; group < 3; group++) {
                if (group > 0) {
                    // Returning without Capture means no match at this start, and the engine moves
                    // on to the next position.
                    if (runtextpos >= textend || runtext[runtextpos] != '_') return;
                    runtextpos++;
                }
                groupstart[group] = runtextpos;
                while (runtextpos < textend && RegexRunner.CharInClass(runtext[runtextpos], "\0\u0002\00:")) {
                    runtextpos++;
                }
                // An empty run fails the one-or-more requirement, so "1__2.ConfigPack" fails at
                // the second group.
                if (runtextpos == groupstart[group]) return;
                groupend[group] = runtextpos;
            }

            const string suffix = ".ConfigPack";
            // The length check keeps CompareOrdinal within textend; the ordinal compare is
            // case-sensitive, so ".configpack" fails.
            if (suffix.Length > textend - runtextpos || string.CompareOrdinal(runtext, runtextpos, suffix, 0, suffix.Length) != 0) return;
            runtextpos += suffix.Length;

            for (int group = 0; group < 3; group++) {
                // These numbers must agree with those registered in capnames in the constructor.
                Capture(group + 1, groupstart[group], groupend[group]);
            }
            // For "v1_2_30.ConfigPack", FindFirstChar skips 'v', the groups span [1,2), [3,4) and
            // [5,7), and capture 0 spans [1,18).
            Capture(0, matchstart, runtextpos);
            this.runtextpos = runtextpos;
        }
        protected override bool FindFirstChar() {
            int tmp = this.runtextpos;
            string runtext = this.runtext;
            // Here textend holds the count of characters left to scan, not an end index.
            int textend = runtextend - tmp;
            if (textend > 0) {
                while (true) {
                    textend--;
                    if (RegexRunner.CharInClass(runtext[tmp++], "\0\u0002\00:")) break;
                    if (textend <= 0) {
                        this.runtextpos = tmp;
                        return false;
                    }
                }
                // tmp was already advanced past the matching character, so it steps back to make
                // that character the start.
                tmp--;
                this.runtextpos = tmp;
                return true;
            }
            else {
                this.runtextpos = tmp;
                return false;
            }
        }
        
        protected override void InitTrackCount() {
            runtrackcount = 12;
        }
        
        public ConfigPackParser_VersionRunner1() {
            {
            }
        }
    }
    internal class ConfigPackParser_VersionFactory1 : RegexRunnerFactory {
        protected override RegexRunner CreateInstance() {
            return new ConfigPackParser_VersionRunner1();
        }
        
        public ConfigPackParser_VersionFactory1() {
            {
            }
        }
    }
    
    /// <summary>
    /// <para>Search for version from ConfigPack filename</para>
    /// </summary>
    public class ConfigPackParser_Version : System.Text.RegularExpressions.Regex {
        
        public ConfigPackParser_Version() {
            this.pattern = "(?<major>[0-9]+)_(?<minor>[0-9]+)_(?<revision>[0-9]+)\\.ConfigPack";
            // With ExplicitCapture, only the named groups are captured.
            this.roptions = System.Text.RegularExpressions.RegexOptions.ExplicitCapture;
            this.factory = new ConfigPackParser_VersionFactory1();
            this.capnames = new System.Collections.Hashtable();
            this.capnames.Add("revision", 3);
            this.capnames.Add("minor", 2);
            this.capnames.Add("major", 1);
            this.capnames.Add("0", 0);
            this.capslist = new string[] {
                    "0",
                    "major",
                    "minor",
                    "revision"};
            // Four slots: the whole match plus the three named groups.
            this.capsize = 4;
            InitializeReferences();
        }
    }
}

#pragma warning restore 1591
