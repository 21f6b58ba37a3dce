using System;
using System.Collections;
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// This expression is used to change the SQl code to the right syntax for MS Access
	/// </summary>
	public class SqlOptimizer_MSAccess : Regex
{
	/// <summary>
	/// construction routine the rexexp
	/// </summary>
	public SqlOptimizer_MSAccess()
	    : base("(?<time>CURRENT_TIMESTAMP)|(?<memo>(nvarchar\\(MAX\\))|(nvarchar\\(max\\)))|(?<param>@\\w+)", System.Text.RegularExpressions.RegexOptions.ExplicitCapture)
	{
}
}
}
