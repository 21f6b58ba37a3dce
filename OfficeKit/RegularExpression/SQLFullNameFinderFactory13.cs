/*
 * RegexRunnerFactory whose CreateInstance returns a fresh SQLFullNameFinderRunner13 on every call,
 * so runners never share matching state.
 */
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// Custom runner backcomp factory
	/// </summary>
	internal class SQLFullNameFinderFactory13 : RegexRunnerFactory
{
	protected override RegexRunner CreateInstance()
	{
		return new SQLFullNameFinderRunner13();
	}
}

}
