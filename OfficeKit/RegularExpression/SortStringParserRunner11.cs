/*
 * Matches the whole text as four class-checked characters followed by any number of parts, each a
 * separator character plus four more class-checked characters. It records group 1 for the first
 * block, groups 2 and 3 for every separator and block (Main, Seperator and Sub in
 * SortStringParser's capnames) and group 0 for the match. FindFirstChar allows one attempt, only
 * at runtextbeg. Go runs Start, alternates LoopCheck and NextPart, and finishes in EndCheck;
 * failures go through Backtrack, which pops codes from runtrack.
 */
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// Custom runner backcomp class
	/// </summary>
	internal class SortStringParserRunner11 : RegexRunner
{
	protected override void Go()
	{
		const int Start = 0;
		const int NextPart = 1;
		const int LoopCheck = 2;
		const int EndCheck = 3;
		const int Backtrack = 4;

		SortStringParserRunner11 ThisRef = this;
		string runtext_local = runtext;
		int runtextbeg_local = runtextbeg;
		int runtextend_local = runtextend;
		int runtextpos_local = runtextpos;
		int[] runtrack_local = runtrack;
		int runtrackpos_local = runtrackpos;
		int[] runstack_local = runstack;
		int runstackpos_local = runstackpos;
		int original_stack;
		int step = Start;

		while (true)
		{
			switch (step)
			{
				case Start:
					runtrack_local[--runtrackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 0;
					runstack_local[--runstackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 1;
					// Start anchor: an attempt at any position after runtextbeg fails at once.
					if (runtextpos_local > runtextbeg_local)
					{
						step = Backtrack;
						break;
					}
					runstack_local[--runstackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 1;
					// Main block: four consecutive characters must pass the class test, and each
					// read is first guarded against passing runtextend.
					if (
						runtextpos_local >= runtextend_local
						|| !RegexRunner.CharInClass(runtext_local[runtextpos_local++], "\0\0\x0001\x0009")
						|| runtextpos_local >= runtextend_local
						|| !RegexRunner.CharInClass(runtext_local[runtextpos_local++], "\0\0\x0001\x0009")
						|| runtextpos_local >= runtextend_local
						|| !RegexRunner.CharInClass(runtext_local[runtextpos_local++], "\0\0\x0001\x0009")
						|| runtextpos_local >= runtextend_local
						|| !RegexRunner.CharInClass(runtext_local[runtextpos_local++], "\0\0\x0001\x0009")
						)
					{
						step = Backtrack;
						break;
					}
					original_stack = runstack_local[runstackpos_local++];
					ThisRef.Capture(1, original_stack, runtextpos_local);
					runtrack_local[--runtrackpos_local] = original_stack;
					runtrack_local[--runtrackpos_local] = 2;
					// -1 marks that there is no previous iteration, so LoopCheck always tries at
					// least one NextPart.
					runstack_local[--runstackpos_local] = -1;
					runtrack_local[--runtrackpos_local] = 1;
					step = LoopCheck;
					break;

				case NextPart:
					// One separator character (group 2), then four class-checked characters (group
					// 3). A failure anywhere unwinds to the code 3 entry from LoopCheck, ending
					// the loop at this part's start.
					runstack_local[--runstackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 1;
					if (
						runtextpos_local >= runtextend_local
						|| !RegexRunner.CharInClass(runtext_local[runtextpos_local++], "\0\x0004\0./:;")
						)
					{
						step = Backtrack;
						break;
					}
					original_stack = runstack_local[runstackpos_local++];
					ThisRef.Capture(2, original_stack, runtextpos_local);
					runtrack_local[--runtrackpos_local] = original_stack;
					runtrack_local[--runtrackpos_local] = 2;
					runstack_local[--runstackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 1;
					if (
						runtextpos_local >= runtextend_local
						|| !RegexRunner.CharInClass(runtext_local[runtextpos_local++], "\0\0\x0001\x0009")
						|| runtextpos_local >= runtextend_local
						|| !RegexRunner.CharInClass(runtext_local[runtextpos_local++], "\0\0\x0001\x0009")
						|| runtextpos_local >= runtextend_local
						|| !RegexRunner.CharInClass(runtext_local[runtextpos_local++], "\0\0\x0001\x0009")
						|| runtextpos_local >= runtextend_local
						|| !RegexRunner.CharInClass(runtext_local[runtextpos_local++], "\0\0\x0001\x0009")
						)
					{
						step = Backtrack;
						break;
					}
					original_stack = runstack_local[runstackpos_local++];
					ThisRef.Capture(3, original_stack, runtextpos_local);
					runtrack_local[--runtrackpos_local] = original_stack;
					runtrack_local[--runtrackpos_local] = 2;
					step = LoopCheck;
					break;

				case LoopCheck:
					// Iterates again only if the position advanced since the previous iteration
					// began. If characters 4 to 8 form a valid part in a nine-character text, Main
					// ends at 4, the part takes 4 to 9, the next NextPart fails, and code 3
					// resumes EndCheck at 9.
					original_stack = runstack_local[runstackpos_local++];
					runtrack_local[--runtrackpos_local] = original_stack;
					if (original_stack != runtextpos_local)
					{
						runtrack_local[--runtrackpos_local] = runtextpos_local;
						runstack_local[--runstackpos_local] = runtextpos_local;
						runtrack_local[--runtrackpos_local] = 3;
						// Goes straight on only while both stacks have more free slots than these
						// margins; otherwise code 4 routes through Backtrack, so EnsureStorage
						// grows them before NextPart.
						if (runtrackpos_local > 44 && runstackpos_local > 33)
						{
							step = NextPart;
							break;
						}
						runtrack_local[--runtrackpos_local] = 4;
						step = Backtrack;
						break;
					}
					runtrack_local[--runtrackpos_local] = 5;
					step = EndCheck;
					break;

				case EndCheck:
					// End test: with runtextend 10, position 10 passes, position 9 passes only if
					// text[9] is '\n', and position 8 fails.
					if (runtextpos_local < runtextend_local - 1
						|| runtextpos_local < runtextend_local && runtext_local[runtextpos_local] != '\n')
					{
						step = Backtrack;
						break;
					}
					original_stack = runstack_local[runstackpos_local++];
					ThisRef.Capture(0, original_stack, runtextpos_local);
					runtrack_local[--runtrackpos_local] = original_stack;
					runtrack_local[--runtrackpos_local] = 2;
					runtextpos = runtextpos_local;
					return;

				case Backtrack:
					runtrackpos = runtrackpos_local;
					runstackpos = runstackpos_local;
					ThisRef.EnsureStorage();
					runtrackpos_local = runtrackpos;
					runstackpos_local = runstackpos;
					runtrack_local = runtrack;
					runstack_local = runstack;
					// Code 1 drops a runstack entry, 2 restores one and removes the newest
					// capture, 3 ends the loop and tries EndCheck, 4 resumes NextPart after
					// storage growth, and 5 restores a popped loop start.
					switch (runtrack_local[runtrackpos_local++])
					{
						case 1:
							runstackpos_local++;
							break;
						case 2:
							runstack_local[--runstackpos_local] = runtrack_local[runtrackpos_local++];
							ThisRef.Uncapture();
							break;
						case 3:
							runtextpos_local = runtrack_local[runtrackpos_local++];
							runstackpos_local++;
							runtrack_local[--runtrackpos_local] = 5;
							step = EndCheck;
							break;
						case 4:
							step = NextPart;
							break;
						case 5:
							runstack_local[--runstackpos_local] = runtrack_local[runtrackpos_local++];
							break;
						default:
							// Code 0: restores the attempt's start position and returns unmatched.
							runtextpos = runtrack_local[runtrackpos_local++];
							return;
					}
					break;
			}
		}
	}

	/// <summary>
	/// An attempt is allowed only at runtextbeg; any later position is moved to runtextend and
	/// rejected, which agrees with the start anchor in Go.
	/// </summary>
	protected override bool FindFirstChar()
	{
		if (runtextpos > runtextbeg)
		{
			runtextpos = runtextend;
			return false;
		}
		return true;
	}

	protected override void InitTrackCount()
	{
		// Initial track count the base runner uses to size its backtracking storage.
		runtrackcount = 11;
	}
}

}
