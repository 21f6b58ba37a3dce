using System.Text.RegularExpressions;
namespace IxvoTia.RegularExpression {
	/// <summary>
	/// Class SelectParser_NoQueries.
	/// </summary>
	public class SelectParser_NoQueries : Regex {
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SelectParser_NoQueries"/> class.
		/// </summary>
		public SelectParser_NoQueries()
		    : base("^(?>SELECT\\s(?>((?>(?<Field>(?>\\[(?>\\w(\\s?\\w)*)\\]\\.\\[(?>\\w(\\s?\\w)*)\\]))(\\sAS\\s(?>\\[(?<FieldAlias>(?>\\w(\\s?\\w)*))\\]|(?<FieldAlias>(?>\\w+)))|(?<FieldAlias>))),)*)(?>(?<Field>(?>\\[(?>\\w(\\s?\\w)*)\\]\\.\\[(?>\\w(\\s?\\w)*)\\]))(\\sAS\\s(?>\\[(?<FieldAlias>(?>\\w(\\s?\\w)*))\\]|(?<FieldAlias>(?>\\w+)))|(?<FieldAlias>)))\\sFROM\\s)\\(*(?<Tables>((?>\\[(?<MainTable>(?>\\w(\\s?\\w)*))\\])(\\sAS\\s(?>\\[(?<MainTableAlias>(?>\\w(\\s?\\w)*))\\]))?)(\\s(?>(?<JoinType>LEFT|INNER|RIGHT))\\sJOIN\\s((?>(?>((?>\\[(?<JoinTable>(?>\\w(\\s?\\w)*))(?<JoinSubSelectConditionField>)(?<JoinSubSelectConditionValue>)\\])|(?>\\(SELECT\\s\\*\\sFROM\\s\\[(?<JoinTable>(?>\\w(\\s?\\w)*))\\]\\sWHERE\\s(?<JoinSubSelectConditionField>(\\[(?>\\w(\\s?\\w)*)\\])|((?>\\[(?>\\w(\\s?\\w)*)\\]\\.\\[(?>\\w(\\s?\\w)*)\\])))=(?<JoinSubSelectConditionValue>(?>\\d+))\\))))((?>\\sAS\\s(?>\\[(?<JoinTableAlias>(?>\\w(\\s?\\w)*))\\]))|(?<JoinTableAlias>)))\\sON\\s(?<ParentKey>(?>\\[(?>\\w(\\s?\\w)*)\\]\\.\\[(?>\\w(\\s?\\w)*)\\]))\\s=\\s(?<ChildKey>(?>\\[(?>\\w(\\s?\\w)*)\\]\\.\\[(?>\\w(\\s?\\w)*)\\])))\\)?)*)$", RegexOptions.ExplicitCapture)
		{
		}
	}
}
