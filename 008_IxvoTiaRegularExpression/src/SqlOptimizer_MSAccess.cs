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
{
	pattern = "(?<time>CURRENT_TIMESTAMP)|(?<memo>(nvarchar\\(MAX\\))|(nvarchar\\(max\\)))|(?<param>@\\w+)";
	roptions = System.Text.RegularExpressions.RegexOptions.ExplicitCapture;
	factory = new SqlOptimizer_MSAccessFactory14();
	capnames = new Hashtable();
	capnames.Add("0", 0);
	capnames.Add("param", 3);
	capnames.Add("memo", 2);
	capnames.Add("time", 1);
	capslist = new System.String[] {
		"0", 
		"time", 
		"memo", 
		"param"};
	capsize = 4;
	InitializeReferences();
}
}
}
