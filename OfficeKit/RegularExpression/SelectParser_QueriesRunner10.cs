/*
 * Lets a match be tried only at runtextbeg: FindFirstChar rejects later positions by moving
 * runtextpos to runtextend, and InitTrackCount sets runtrackcount.
 */
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// Custom runner backcomp class
	/// </summary>
	internal partial class SelectParser_QueriesRunner10 : RegexRunner
{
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
		runtrackcount = 307;
	}
}

}
