using System.Text.RegularExpressions;
namespace IxvoTia.RegularExpression {
	/// <summary>
	/// Class SelectParser_NoQueriesFactory9.
	/// </summary>
	internal class SelectParser_NoQueriesFactory9 : RegexRunnerFactory {
		       protected override RegexRunner CreateInstance() { return new SelectParser_NoQueriesRunner9(); }
	}

	/// <summary>
	/// Class SelectParser_NoQueries.
	/// </summary>
	public class SelectParser_NoQueries : Regex {
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SelectParser_NoQueries"/> class.
		/// </summary>
		public SelectParser_NoQueries() {
			   // Empty FieldAlias, JoinSubSelectConditionField, JoinSubSelectConditionValue and
			   // JoinTableAlias alternatives always add a capture, so the Nth capture of each
			   // group lines up with the Nth Field or join even when no alias or sub-select is
			   // given. Atomic groups stop backtracking into names that have already matched.
			   pattern = "^(?>SELECT\\s(?>((?>(?<Field>(?>\\[(?>\\w(\\s?\\w)*)\\]\\.\\[(?>\\w(\\s?\\w)*)\\]))(\\sAS\\s(?>\\[(?<FieldAlias>(?>\\w(\\s?\\w)*))\\]|(?<FieldAlias>(?>\\w+)))|(?<FieldAlias>))),)*)(?>(?<Field>(?>\\[(?>\\w(\\s?\\w)*)\\]\\.\\[(?>\\w(\\s?\\w)*)\\]))(\\sAS\\s(?>\\[(?<FieldAlias>(?>\\w(\\s?\\w)*))\\]|(?<FieldAlias>(?>\\w+)))|(?<FieldAlias>)))\\sFROM\\s)\\(*(?<Tables>((?>\\[(?<MainTable>(?>\\w(\\s?\\w)*))\\])(\\sAS\\s(?>\\[(?<MainTableAlias>(?>\\w(\\s?\\w)*))\\]))?)(\\s(?>(?<JoinType>LEFT|INNER|RIGHT))\\sJOIN\\s((?>(?>((?>\\[(?<JoinTable>(?>\\w(\\s?\\w)*))(?<JoinSubSelectConditionField>)(?<JoinSubSelectConditionValue>)\\])|(?>\\(SELECT\\s\\*\\sFROM\\s\\[(?<JoinTable>(?>\\w(\\s?\\w)*))\\]\\sWHERE\\s(?<JoinSubSelectConditionField>(\\[(?>\\w(\\s?\\w)*)\\])|((?>\\[(?>\\w(\\s?\\w)*)\\]\\.\\[(?>\\w(\\s?\\w)*)\\])))=(?<JoinSubSelectConditionValue>(?>\\d+))\\))))((?>\\sAS\\s(?>\\[(?<JoinTableAlias>(?>\\w(\\s?\\w)*))\\]))|(?<JoinTableAlias>)))\\sON\\s(?<ParentKey>(?>\\[(?>\\w(\\s?\\w)*)\\]\\.\\[(?>\\w(\\s?\\w)*)\\]))\\s=\\s(?<ChildKey>(?>\\[(?>\\w(\\s?\\w)*)\\]\\.\\[(?>\\w(\\s?\\w)*)\\])))\\)?)*)$";
			   // ExplicitCapture keeps the unnamed groups from capturing, so only the twelve named
			   // groups plus group 0 get numbers.
			   roptions = RegexOptions.ExplicitCapture;
			   factory = new SelectParser_NoQueriesFactory9();
			   capnames = new System.Collections.Hashtable();
			   // These numbers must match the positions in capslist and the runner's group
			   // numbering.
			   capnames.Add("JoinTableAlias", 10);
			   capnames.Add("JoinSubSelectConditionField", 8);
			   capnames.Add("Field", 1);
			   capnames.Add("0", 0);
			   capnames.Add("JoinType", 6);
			   capnames.Add("FieldAlias", 2);
			   capnames.Add("Tables", 3);
			   capnames.Add("MainTable", 4);
			   capnames.Add("MainTableAlias", 5);
			   capnames.Add("JoinSubSelectConditionValue", 9);
			   capnames.Add("ChildKey", 12);
			   capnames.Add("ParentKey", 11);
			   capnames.Add("JoinTable", 7);
			   capslist = new string[] {"0", "Field", "FieldAlias", "Tables", "MainTable", "MainTableAlias", "JoinType" , "JoinTable" , "JoinSubSelectConditionField" , "JoinSubSelectConditionValue" , "JoinTableAlias" , "ParentKey" , "ChildKey"};
			   // Equals the length of capslist, from group 0 through ChildKey.
			   capsize = 13;

			   // Runs after the pattern, options and capture tables are all set.
			   InitializeReferences();
		}
	}
}
