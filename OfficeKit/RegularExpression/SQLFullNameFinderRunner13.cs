/*
 * Matches a '[', a qualifier, the three characters "].[", a name and a closing ']', capturing the
 * qualifier as group 1, the name as group 2 and the whole span as group 0. FindFirstChar moves
 * runtextpos to the next '[' and Go then makes one attempt there as a step machine. In that
 * machine runtrack holds backtrack codes with their saved values, and runstack holds group starts,
 * loop positions and atomic-group marks. Each failing step jumps to Backtrack, which pops the
 * newest code and resumes where that code says; code 0, pushed first, ends the attempt.
 */
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// Custom runner backcomp class
	/// </summary>
	internal class SQLFullNameFinderRunner13 : RegexRunner
{
	protected override void Go()
	{
		// Step numbers for the switch below; the Qualifier and Name steps mirror each other and
		// differ only in capture group number and in backtrack codes (3 to 5 versus 9 to 11).
		const int Start = 0;
		const int QualifierLoop = 1;
		const int QualifierChar = 2;
		const int QualifierCheck = 3;
		const int QualifierEnd = 4;
		const int NameLoop = 5;
		const int NameChar = 6;
		const int NameCheck = 7;
		const int NameEnd = 8;
		const int Backtrack = 9;

		SQLFullNameFinderRunner13 ThisRef = this;
		// Fields are copied to locals for speed. Backtrack and the success exit write positions
		// back, and the arrays must be reloaded after EnsureStorage because it may replace them.
		string runtext_local = runtext;
		int runtextend_local = runtextend;
		int runtextpos_local = runtextpos;
		int[] runtrack_local = runtrack;
		int runtrackpos_local = runtrackpos;
		int[] runstack_local = runstack;
		int runstackpos_local = runstackpos;
		int loop_limit;
		int loop_count;
		int cap_pos;
		int step = Start;

		while (true)
		{
			switch (step)
			{
				case Start:
					// Bottom of this attempt's backtrack stack: the start position sits under code
					// 0, so popping it restores runtextpos and returns with no capture.
					runtrack_local[--runtrackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 0;
					// Start of group 0; code 1 on backtrack discards this runstack entry.
					runstack_local[--runstackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 1;
					if (runtextpos_local >= runtextend_local || runtext_local[runtextpos_local++] != '[')
					{
						step = Backtrack;
						break;
					}
					// Start of the Qualifier capture, popped again in QualifierEnd.
					runstack_local[--runstackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 1;
					// Atomic group entry: stores the runtrack depth as a distance from the array's
					// end, which stays valid when EnsureStorage moves the entries into a larger
					// array, plus the current capture count from Crawlpos; code 2 drops both
					// entries.
					runstack_local[--runstackpos_local] = runtrack_local.Length - runtrackpos_local;
					runstack_local[--runstackpos_local] = ThisRef.Crawlpos();
					runtrack_local[--runtrackpos_local] = 2;
					// The qualifier must begin with one character passing this class test; any
					// later characters come from QualifierLoop and QualifierChar iterations.
					if (runtextpos_local >= runtextend_local || !RegexRunner.CharInClass(runtext_local[runtextpos_local++], ""))
					{
						step = Backtrack;
						break;
					}
					// -1 as the previous iteration start can never equal a text position, so the
					// first QualifierCheck always tries one more iteration.
					runstack_local[--runstackpos_local] = -1;
					runtrack_local[--runtrackpos_local] = 1;
					step = QualifierCheck;
					break;

				case QualifierLoop:
					// Optional single character: loop_limit is 1, or 0 at the end of the text (0
					// remaining gives loop_count 1 and no iteration). If a character was taken, a
					// code 3 entry with count 0 lets backtracking retry the iteration without it.
					loop_limit = runtextend_local - runtextpos_local;
					if (loop_limit >= 1) loop_limit = 1;
					loop_count = loop_limit + 1;
					while (--loop_count > 0)
					{
						if (!RegexRunner.CharInClass(runtext_local[runtextpos_local++], "\0\0\x0001d"))
						{
							runtextpos_local--;
							break;
						}
					}
					if (loop_limit > loop_count)
					{
						runtrack_local[--runtrackpos_local] = loop_limit - loop_count - 1;
						runtrack_local[--runtrackpos_local] = runtextpos_local - 1;
						runtrack_local[--runtrackpos_local] = 3;
					}
					step = QualifierChar;
					break;

				case QualifierChar:
					// Mandatory character of each iteration; on failure, backtracking first
					// reaches the code 3 entry if the optional character was taken.
					if (runtextpos_local >= runtextend_local || !RegexRunner.CharInClass(runtext_local[runtextpos_local++], ""))
					{
						step = Backtrack;
						break;
					}
					step = QualifierCheck;
					break;

				case QualifierCheck:
					// Pops where the previous iteration started; another iteration is tried only
					// if the position moved since then.
					cap_pos = runstack_local[runstackpos_local++];
					runtrack_local[--runtrackpos_local] = cap_pos;
					if (cap_pos != runtextpos_local)
					{
						// Code 4 lets backtracking abandon further iterations and go to
						// QualifierEnd from this position.
						runtrack_local[--runtrackpos_local] = runtextpos_local;
						runstack_local[--runstackpos_local] = runtextpos_local;
						runtrack_local[--runtrackpos_local] = 4;
						// Goes straight on only while both stacks keep more free slots than these
						// margins; otherwise code 5 routes through Backtrack, whose EnsureStorage
						// grows storage before QualifierLoop resumes.
						if (runtrackpos_local > 68 && runstackpos_local > 51)
						{
							step = QualifierLoop;
							break;
						}
						runtrack_local[--runtrackpos_local] = 5;
						step = Backtrack;
						break;
					}
					// No progress: code 6 restores the popped runstack entry if QualifierEnd is
					// later undone.
					runtrack_local[--runtrackpos_local] = 6;
					step = QualifierEnd;
					break;

				case QualifierEnd:
					// Closes the atomic group: pops the saved capture count, then cuts runtrack
					// back to the depth saved at entry, discarding every backtrack entry made
					// inside, so the qualifier cannot give characters back. Code 7 later undoes
					// captures made since entry.
					cap_pos = runstack_local[runstackpos_local++];
					runtrackpos_local = runtrack_local.Length - runstack_local[runstackpos_local++];
					runtrack_local[--runtrackpos_local] = cap_pos;
					runtrack_local[--runtrackpos_local] = 7;
					cap_pos = runstack_local[runstackpos_local++];
					// Group 1 runs from the saved start to here; a '[' at index 4 with the
					// qualifier ending at index 9 gives a capture from 5 to 9.
					ThisRef.Capture(1, cap_pos, runtextpos_local);
					runtrack_local[--runtrackpos_local] = cap_pos;
					runtrack_local[--runtrackpos_local] = 8;
					// Confirms at least three characters remain before indexing them, so the "].["
					// test cannot read past runtextend.
					if (3 > runtextend_local - runtextpos_local || runtext_local[runtextpos_local] != ']' || runtext_local[runtextpos_local + 1] != '.' || runtext_local[runtextpos_local + 2] != '[')
					{
						step = Backtrack;
						break;
					}
					runtextpos_local += 3;
					// The name starts here, with the same capture start, atomic-group entry and
					// first-character steps as the qualifier, leading into NameCheck.
					runstack_local[--runstackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 1;
					runstack_local[--runstackpos_local] = runtrack_local.Length - runtrackpos_local;
					runstack_local[--runstackpos_local] = ThisRef.Crawlpos();
					runtrack_local[--runtrackpos_local] = 2;
					if (runtextpos_local >= runtextend_local || !RegexRunner.CharInClass(runtext_local[runtextpos_local++], ""))
					{
						step = Backtrack;
						break;
					}
					runstack_local[--runstackpos_local] = -1;
					runtrack_local[--runtrackpos_local] = 1;
					step = NameCheck;
					break;

				// Mirrors QualifierLoop, with code 9 as the give-back entry.
				case NameLoop:
					loop_limit = runtextend_local - runtextpos_local;
					if (loop_limit >= 1) loop_limit = 1;
					loop_count = loop_limit + 1;
					while (--loop_count > 0)
					{
						if (!RegexRunner.CharInClass(runtext_local[runtextpos_local++], "\0\0\x0001d"))
						{
							runtextpos_local--;
							break;
						}
					}
					if (loop_limit > loop_count)
					{
						runtrack_local[--runtrackpos_local] = loop_limit - loop_count - 1;
						runtrack_local[--runtrackpos_local] = runtextpos_local - 1;
						runtrack_local[--runtrackpos_local] = 9;
					}
					step = NameChar;
					break;

				case NameChar:
					if (runtextpos_local >= runtextend_local || !RegexRunner.CharInClass(runtext_local[runtextpos_local++], ""))
					{
						step = Backtrack;
						break;
					}
					step = NameCheck;
					break;

				case NameCheck:
					// Same progress test as QualifierCheck, using codes 10 and 11 and continuing
					// to NameLoop or NameEnd.
					cap_pos = runstack_local[runstackpos_local++];
					runtrack_local[--runtrackpos_local] = cap_pos;
					if (cap_pos != runtextpos_local)
					{
						runtrack_local[--runtrackpos_local] = runtextpos_local;
						runstack_local[--runstackpos_local] = runtextpos_local;
						runtrack_local[--runtrackpos_local] = 10;
						if (runtrackpos_local > 68 && runstackpos_local > 51)
						{
							step = NameLoop;
							break;
						}
						runtrack_local[--runtrackpos_local] = 11;
						step = Backtrack;
						break;
					}
					runtrack_local[--runtrackpos_local] = 6;
					step = NameEnd;
					break;

				case NameEnd:
					// Closes the Name atomic group and captures group 2 the same way QualifierEnd
					// does for group 1.
					cap_pos = runstack_local[runstackpos_local++];
					runtrackpos_local = runtrack_local.Length - runstack_local[runstackpos_local++];
					runtrack_local[--runtrackpos_local] = cap_pos;
					runtrack_local[--runtrackpos_local] = 7;
					cap_pos = runstack_local[runstackpos_local++];
					ThisRef.Capture(2, cap_pos, runtextpos_local);
					runtrack_local[--runtrackpos_local] = cap_pos;
					runtrack_local[--runtrackpos_local] = 8;
					// Final ']'; group 0 then runs from the attempt's start to just after it, and
					// runtextpos reports the match end to the base runner.
					if (runtextpos_local >= runtextend_local || runtext_local[runtextpos_local++] != ']')
					{
						step = Backtrack;
						break;
					}
					cap_pos = runstack_local[runstackpos_local++];
					ThisRef.Capture(0, cap_pos, runtextpos_local);
					runtrack_local[--runtrackpos_local] = cap_pos;
					runtrack_local[--runtrackpos_local] = 8;
					runtextpos = runtextpos_local;
					return;

				case Backtrack:
					// Positions are published before EnsureStorage and both arrays are reloaded
					// after it, since it may grow and replace them.
					runtrackpos = runtrackpos_local;
					runstackpos = runstackpos_local;
					ThisRef.EnsureStorage();
					runtrackpos_local = runtrackpos;
					runstackpos_local = runstackpos;
					runtrack_local = runtrack;
					runstack_local = runstack;
					// Pops the newest code; cases that set no step leave step at Backtrack, so the
					// loop keeps popping until some entry resumes matching.
					switch (runtrack_local[runtrackpos_local++])
					{
						case 1:
							runstackpos_local++;
							break;
						case 2:
							runstackpos_local += 2;
							break;
						case 3:
							// Gives back the optional character and retries QualifierChar one
							// position earlier; the stored count is always 0 here, because at most
							// one character is taken, so it does not re-push itself.
							runtextpos_local = runtrack_local[runtrackpos_local++];
							loop_count = runtrack_local[runtrackpos_local++];
							if (loop_count > 0)
							{
								runtrack_local[--runtrackpos_local] = loop_count - 1;
								runtrack_local[--runtrackpos_local] = runtextpos_local - 1;
								runtrack_local[--runtrackpos_local] = 3;
							}
							step = QualifierChar;
							break;
						case 4:
							// Stops iterating at the saved position, drops that iteration's
							// runstack entry and closes the group.
							runtextpos_local = runtrack_local[runtrackpos_local++];
							runstackpos_local++;
							runtrack_local[--runtrackpos_local] = 6;
							step = QualifierEnd;
							break;
						case 5:
							step = QualifierLoop;
							break;
						case 6:
							runstack_local[--runstackpos_local] = runtrack_local[runtrackpos_local++];
							break;
						case 7:
							// Uncaptures until the capture count equals the one saved when the
							// atomic group was entered.
							cap_pos = runtrack_local[runtrackpos_local++];
							while (cap_pos != ThisRef.Crawlpos())
							{
								ThisRef.Uncapture();
							}
							break;
						case 8:
							// Restores a popped runstack value and removes the newest capture.
							runstack_local[--runstackpos_local] = runtrack_local[runtrackpos_local++];
							ThisRef.Uncapture();
							break;
						case 9:
							runtextpos_local = runtrack_local[runtrackpos_local++];
							loop_count = runtrack_local[runtrackpos_local++];
							if (loop_count > 0)
							{
								runtrack_local[--runtrackpos_local] = loop_count - 1;
								runtrack_local[--runtrackpos_local] = runtextpos_local - 1;
								runtrack_local[--runtrackpos_local] = 9;
							}
							step = NameChar;
							break;
						case 10:
							runtextpos_local = runtrack_local[runtrackpos_local++];
							runstackpos_local++;
							runtrack_local[--runtrackpos_local] = 6;
							step = NameEnd;
							break;
						case 11:
							step = NameLoop;
							break;
						default:
							// Code 0: restores runtextpos to the attempt's start and returns
							// without a group 0 capture, which reports no match at this position.
							runtextpos = runtrack_local[runtrackpos_local++];
							return;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Scans forward from runtextpos for '[' and leaves runtextpos on it; if none is left, it moves
	/// to runtextend and returns false so no further attempt is made.
	/// </summary>
	protected override bool FindFirstChar()
	{
		int stoppos;
		string runtext_local;
		int runtextpos_local;
		int temp_int;
		int tmp;
		runtext_local = runtext;
		stoppos = runtextend;
		for (temp_int = runtextpos + 0; temp_int < stoppos;)
		{
			switch (runtext_local[temp_int])
			{
				case '[':
					runtextpos_local = temp_int;
					runtextpos = runtextpos_local;
					return true;
			}
			tmp = 1;
			temp_int = tmp + temp_int;
		}
		runtextpos = runtextend;
		return false;
	}

	protected override void InitTrackCount()
	{
		// runtrackcount is read by the base runner when it first sizes its backtracking storage.
		runtrackcount = 17;
	}
}

}
