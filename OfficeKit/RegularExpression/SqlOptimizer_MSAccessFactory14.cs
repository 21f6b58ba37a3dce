/*
 * Provides SqlOptimizer_MSAccessRunner14 objects; each CreateInstance call returns a newly
 * constructed runner.
 */
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// Custom runner backcomp factory
	/// </summary>
	internal class SqlOptimizer_MSAccessFactory14 : RegexRunnerFactory
{
	protected override RegexRunner CreateInstance()
	{
		return new SqlOptimizer_MSAccessRunner14();
	}
}
}
