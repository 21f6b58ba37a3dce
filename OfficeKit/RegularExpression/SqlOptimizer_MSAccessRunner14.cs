/*
 * At each start position it tries three alternatives in order: the literal CURRENT_TIMESTAMP
 * (group 1), nvarchar(MAX) or nvarchar(max) (group 2), and '@' followed by one or more
 * class-checked characters (group 3). Group 0 is recorded for whichever alternative succeeds
 * first. The comparisons are ordinal, so only these exact casings match. Go chains the
 * alternatives through backtrack codes: a failing branch pops the code its predecessor pushed,
 * which restores the start position and jumps to the next branch.
 */
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// Custom runner backcomp class
	/// </summary>
	internal class SqlOptimizer_MSAccessRunner14 : RegexRunner
{
	protected override void Go()
	{
		const int Start = 0;
		const int MemoUpper = 1;
		const int MemoLower = 2;
		const int MemoCapture = 3;
		const int Param = 4;
		const int ParamCapture = 5;
		const int Whole = 6;
		const int Backtrack = 7;

		SqlOptimizer_MSAccessRunner14 ThisRef = this;
		string runtext_local = runtext;
		int runtextend_local = runtextend;
		int runtextpos_local = runtextpos;
		int[] runtrack_local = runtrack;
		int runtrackpos_local = runtrackpos;
		int[] runstack_local = runstack;
		int runstackpos_local = runstackpos;
		int cap_count;
		int cap_pos;
		int temp_int;
		bool matched;
		int step = Start;

		while (true)
		{
			switch (step)
			{
				case Start:
					// Code 0 under the start position ends the whole attempt; the runstack pushes
					// that follow hold the starts of group 0 and group 1.
					runtrack_local[--runtrackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 0;
					runstack_local[--runstackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 1;
					// Code 2 with the start position: if the timestamp branch fails, Backtrack
					// rewinds here and tries MemoUpper.
					runtrack_local[--runtrackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 2;
					runstack_local[--runstackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 1;
					// The length check comes first, so CompareOrdinal never reads past runtextend.
					if (17 > runtextend_local - runtextpos_local
						|| string.CompareOrdinal(runtext_local, runtextpos_local, "CURRENT_TIMESTAMP", 0, 17) != 0)
					{
						step = Backtrack;
						break;
					}
					runtextpos_local += 17;
					cap_pos = runstack_local[runstackpos_local++];
					ThisRef.Capture(1, cap_pos, runtextpos_local);
					runtrack_local[--runtrackpos_local] = cap_pos;
					runtrack_local[--runtrackpos_local] = 3;
					step = Whole;
					break;

				case MemoUpper:
					// Code 4 sends a later failure to Param from this position. Code 5, pushed
					// after the memo group's start, sends an upper-case mismatch to MemoLower with
					// that start kept on runstack.
					runtrack_local[--runtrackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 4;
					runstack_local[--runstackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 1;
					runtrack_local[--runtrackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 5;
					if (13 > runtextend_local - runtextpos_local
						|| string.CompareOrdinal(runtext_local, runtextpos_local, "nvarchar(MAX)", 0, 13) != 0)
					{
						step = Backtrack;
						break;
					}
					runtextpos_local += 13;
					step = MemoCapture;
					break;

				case MemoLower:
					// Reached only through code 5, with runtextpos rewound and the memo start
					// still on runstack.
					if (13 > runtextend_local - runtextpos_local
						|| string.CompareOrdinal(runtext_local, runtextpos_local, "nvarchar(max)", 0, 13) != 0)
					{
						step = Backtrack;
						break;
					}
					runtextpos_local += 13;
					step = MemoCapture;
					break;

				case MemoCapture:
					cap_pos = runstack_local[runstackpos_local++];
					ThisRef.Capture(2, cap_pos, runtextpos_local);
					runtrack_local[--runtrackpos_local] = cap_pos;
					runtrack_local[--runtrackpos_local] = 3;
					step = Whole;
					break;

				case Param:
					runstack_local[--runstackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 1;
					// '@' and at least one more character must be present before the mandatory
					// class character is tested.
					if (runtextpos_local >= runtextend_local || runtext_local[runtextpos_local++] != '@' || 1 > runtextend_local - runtextpos_local)
					{
						step = Backtrack;
						break;
					}
					runtextpos_local++;
					matched = true;
					for (cap_count = 1; cap_count > 0; cap_count--)
					{
						if (!RegexRunner.CharInClass(runtext_local[runtextpos_local - cap_count], ""))
						{
							matched = false;
							break;
						}
					}
					if (!matched)
					{
						step = Backtrack;
						break;
					}
					// Greedy rest of the parameter; if 4 characters are taken, code 6 stores 3 and
					// the position one character back, so each backtrack shortens the capture by
					// one.
					temp_int = runtextend_local - runtextpos_local;
					cap_count = temp_int + 1;
					while (--cap_count > 0)
					{
						if (!RegexRunner.CharInClass(runtext_local[runtextpos_local++], ""))
						{
							runtextpos_local--;
							break;
						}
					}
					if (temp_int > cap_count)
					{
						runtrack_local[--runtrackpos_local] = temp_int - cap_count - 1;
						runtrack_local[--runtrackpos_local] = runtextpos_local - 1;
						runtrack_local[--runtrackpos_local] = 6;
					}
					step = ParamCapture;
					break;

				case ParamCapture:
					cap_pos = runstack_local[runstackpos_local++];
					ThisRef.Capture(3, cap_pos, runtextpos_local);
					runtrack_local[--runtrackpos_local] = cap_pos;
					runtrack_local[--runtrackpos_local] = 3;
					step = Whole;
					break;

				case Whole:
					// Group 0 runs from the attempt's start; runtextpos reports the match end.
					cap_pos = runstack_local[runstackpos_local++];
					ThisRef.Capture(0, cap_pos, runtextpos_local);
					runtrack_local[--runtrackpos_local] = cap_pos;
					runtrack_local[--runtrackpos_local] = 3;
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
					// Codes 2, 4 and 5 switch to the next alternative, 3 undoes a capture and
					// restores its runstack value, 6 gives back one parameter character and
					// retries ParamCapture, and code 0 returns unmatched.
					switch (runtrack_local[runtrackpos_local++])
					{
						case 1:
							runstackpos_local++;
							break;
						case 2:
							runtextpos_local = runtrack_local[runtrackpos_local++];
							step = MemoUpper;
							break;
						case 3:
							runstack_local[--runstackpos_local] = runtrack_local[runtrackpos_local++];
							ThisRef.Uncapture();
							break;
						case 4:
							runtextpos_local = runtrack_local[runtrackpos_local++];
							step = Param;
							break;
						case 5:
							runtextpos_local = runtrack_local[runtrackpos_local++];
							step = MemoLower;
							break;
						case 6:
							runtextpos_local = runtrack_local[runtrackpos_local++];
							cap_count = runtrack_local[runtrackpos_local++];
							if (cap_count > 0)
							{
								runtrack_local[--runtrackpos_local] = cap_count - 1;
								runtrack_local[--runtrackpos_local] = runtextpos_local - 1;
								runtrack_local[--runtrackpos_local] = 6;
							}
							step = ParamCapture;
							break;
						default:
							runtextpos = runtrack_local[runtrackpos_local++];
							return;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Walks from runtextpos until a character passes the class test; tempInt is post-incremented,
	/// so the final decrement puts runtextpos on that character. If none is found, runtextpos moves
	/// to runtextend. With no characters left at all, it returns false and leaves runtextpos
	/// unchanged.
	/// </summary>
	protected override bool FindFirstChar()
	{
		int tempInt = runtextpos;
		string tempStr= runtext;
		int tempInt2 = runtextend - tempInt;
		if (tempInt2 > 0)
		{
			while (true)
			{
				tempInt2--;
				if (!RegexRunner.CharInClass(
					tempStr[tempInt++], 
					"\0\x0006\0@ACDno"
					))
				{
					if (tempInt2 > 0) continue;
					runtextpos = runtextend;
					return false;
				}
				break;
			}
			tempInt--;
			runtextpos = tempInt;
			return true;
		}
		return false;
	}

	protected override void InitTrackCount()
	{
		// Initial track count the base runner uses when sizing its backtracking storage.
		runtrackcount = 16;
	}
}

}
