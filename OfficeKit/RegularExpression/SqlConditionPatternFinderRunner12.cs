/*
 * Finds a '{', one or more characters passing a single class test, and a '}', capturing the span
 * as group 0. FindFirstChar jumps to the next '{' and Go tries a match there. Go takes the class
 * characters greedily and records a code 2 entry, so Backtrack can give them back one at a time
 * while it retries the '}' check.
 */
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// Custom runner backcomp class
	/// </summary>
	internal class SqlConditionPatternFinderRunner12 : RegexRunner
{
	protected override void Go()
	{
		const int Start = 0;
		const int Close = 1;
		const int Backtrack = 2;

		SqlConditionPatternFinderRunner12 ThisRef = this;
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
					// The start position under code 0 lets a total failure restore runtextpos; the
					// runstack push is group 0's start.
					runtrack_local[--runtrackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 0;
					runstack_local[--runstackpos_local] = runtextpos_local;
					runtrack_local[--runtrackpos_local] = 1;
					// Requires '{' and at least one more character before that character is read.
					if (runtextpos_local >= runtextend_local || runtext_local[runtextpos_local++] != '{' || 1 > runtextend_local - runtextpos_local)
					{
						step = Backtrack;
						break;
					}
					runtextpos_local++;
					matched = true;
					// Tests the single mandatory class character, which already sits just behind
					// runtextpos.
					for (cap_count = 1; cap_count > 0; cap_count--)
					{
						if (!RegexRunner.CharInClass(runtext_local[runtextpos_local - cap_count], "\0\x0002\0\x0041\x005b"))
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
					// Greedy run over the rest of the text; cap_count ends as the unused
					// iterations, so temp_int - cap_count is the number taken. With 5 remaining
					// and 3 taken, cap_count is 2 and the entry stores 2, the characters that can
					// still be given back after the first.
					temp_int = runtextend_local - runtextpos_local;
					cap_count = temp_int + 1;
					while (--cap_count > 0)
					{
						if (!RegexRunner.CharInClass(runtext_local[runtextpos_local++], "\0\x0002\0\x0041\x005b"))
						{
							runtextpos_local--;
							break;
						}
					}
					if (temp_int > cap_count)
					{
						runtrack_local[--runtrackpos_local] = temp_int - cap_count - 1;
						runtrack_local[--runtrackpos_local] = runtextpos_local - 1;
						runtrack_local[--runtrackpos_local] = 2;
					}
					step = Close;
					break;

				case Close:
					// Requires the closing '}', then captures group 0 from the saved '{' position
					// and returns with runtextpos at the match end.
					if (runtextpos_local >= runtextend_local || runtext_local[runtextpos_local++] != '}')
					{
						step = Backtrack;
						break;
					}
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
					switch (runtrack_local[runtrackpos_local++])
					{
						case 1:
							runstackpos_local++;
							break;
						case 2:
							// Retries Close one character earlier and re-pushes itself while the
							// count shows characters left to give back.
							runtextpos_local = runtrack_local[runtrackpos_local++];
							cap_count = runtrack_local[runtrackpos_local++];
							if (cap_count > 0)
							{
								runtrack_local[--runtrackpos_local] = cap_count - 1;
								runtrack_local[--runtrackpos_local] = runtextpos_local - 1;
								runtrack_local[--runtrackpos_local] = 2;
							}
							step = Close;
							break;
						case 3:
							runstack_local[--runstackpos_local] = runtrack_local[runtrackpos_local++];
							ThisRef.Uncapture();
							break;
						default:
							// Code 0: returns to the attempt's start without a capture.
							runtextpos = runtrack_local[runtrackpos_local++];
							return;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Moves runtextpos to the next '{' at or after it; if there is none, moves it to runtextend
	/// and returns false, so Go is not run.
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
				case '{':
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
		// Initial track count for the base runner's storage sizing.
		runtrackcount = 4;
	}
}

}
