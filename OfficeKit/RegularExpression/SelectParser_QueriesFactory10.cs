/*
 * Supplies SelectParser_QueriesRunner10 instances: every CreateInstance call constructs a new
 * runner with its own matching state.
 */
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// Custom runner backcomp factory
	/// </summary>
	internal class SelectParser_QueriesFactory10 : RegexRunnerFactory
{
	protected override RegexRunner CreateInstance()
	{
		return new SelectParser_QueriesRunner10();
	}
}

}
