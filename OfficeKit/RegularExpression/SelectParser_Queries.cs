using System;
using System.Collections;
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// This regular expression helps to parse a sql query
	/// </summary>
	public class SelectParser_Queries : Regex
	{
		/// <summary>Construct the regex</summary>
		public SelectParser_Queries()
		    : base("^(?>SELECT\\s(?>((?>(?<Field>(?>\\[(?<FieldTable>(?>\\w(\\s?\\w)*))\\]\\.\\[(?<FieldName>(?>\\w(\\s?\\w)*))\\]))(\\sAS\\s(?>\\[(?<FieldAlias>(?>\\w(\\s?\\w)*))\\]|(?<FieldAlias>(?>\\w+)))|(?<FieldAlias>))),)*)(?>(?<Field>(?>\\[(?<FieldTable>(?>\\w(\\s?\\w)*))\\]\\.\\[(?<FieldName>(?>\\w(\\s?\\w)*))\\]))(\\sAS\\s(?>\\[(?<FieldAlias>(?>\\w(\\s?\\w)*))\\]|(?<FieldAlias>(?>\\w+)))|(?<FieldAlias>)))\\sFROM\\s)\\(*(?<Tables>((?>\\[(?<MainTable>(?>\\w(\\s?\\w)*))\\])(\\sAS\\s(?>\\[(?<MainTableAlias>(?>\\w(\\s?\\w)*))\\]))?)(\\s(?>(?<JoinType>LEFT|INNER|RIGHT))\\sJOIN\\s(?>(?>(?>((?>\\[(?<JoinTable>(?>\\w(\\s?\\w)*))(?<JoinSubSelectConditionField>)(?<JoinSubSelectConditionValue>)\\])|(?>\\(SELECT\\s\\*\\sFROM\\s\\[(?<JoinTable>(?>\\w(\\s?\\w)*))\\]\\sWHERE\\s(?<JoinSubSelectConditionField>(\\[(?>\\w(\\s?\\w)*)\\])|((?>\\[(?>\\w(\\s?\\w)*)\\]\\.\\[(?>\\w(\\s?\\w)*)\\])))=(?<JoinSubSelectConditionValue>(?>\\d+))\\))))((?>\\sAS\\s(?>\\[(?<JoinTableAlias>(?>\\w(\\s?\\w)*))\\]))|(?<JoinTableAlias>)))\\sON\\s((?>(?<ParentKey>(?>\\[(?<ParentKeyTable>(?>\\w(\\s?\\w)*))\\]\\.\\[(?<ParentKeyName>(?>\\w(\\s?\\w)*))\\]))\\s=\\s(?<ChildKey>(?>\\[(?<ChildKeyTable>(?>\\w(\\s?\\w)*))\\]\\.\\[(?<ChildKeyName>(?>\\w(\\s?\\w)*))\\]))(?<JoinExtraConditionField1>)(?<JoinExtraConditionField2>))|(?>\\((?<ParentKey>(?>\\[(?<ParentKeyTable>(?>\\w(\\s?\\w)*))\\]\\.\\[(?<ParentKeyName>(?>\\w(\\s?\\w)*))\\]))\\s=\\s(?<ChildKey>(?>\\[(?<ChildKeyTable>(?>\\w(\\s?\\w)*))\\]\\.\\[(?<ChildKeyName>(?>\\w(\\s?\\w)*))\\]))\\sAND\\s(?>(?<JoinExtraConditionField1>(?>\\[(?>\\w(\\s?\\w)*)\\]\\.\\[(?>\\w(\\s?\\w)*)\\]))=(?<JoinExtraConditionField2>(?>\\[(?>\\w(\\s?\\w)*)\\]\\.\\[(?>\\w(\\s?\\w)*)\\])))\\))))\\)?)*)$", System.Text.RegularExpressions.RegexOptions.ExplicitCapture)
		{
}
}
}
