using System.Collections;
using System.Text.RegularExpressions;

namespace IxvoTia.RegularExpression {
    /// <summary>
    ///     Get the DataColumn- properties like ColumnType etc.
    /// </summary>
    internal class DataColumnNameParserFactory : RegexRunnerFactory {
        protected override RegexRunner CreateInstance() {
            return new DataColumnNameParserRunner();
        }
    }

    public class DataColumnNameParser : Regex {
        public DataColumnNameParser() {
            pattern = "(?<Prefix>^_(?<Grid>((?<Visible>v)|i)(?<UserEdit>e)?(?<Writable>w)?(?<ColumnType>dt|((cy|prc|flt|combi|kg)(?<Decimals>S?\\d)?)|rtf|int|img)?_)?((?<Filter>fs?)_)?)|(?<Postfix>(_FixedChoiceID|_ChoiceID|(ID(_(?<IDExtra>\\w+))?))$)";
            roptions = RegexOptions.ExplicitCapture;
            factory = new DataColumnNameParserFactory();
            capnames = new Hashtable();
            capnames.Add("ColumnType", 6);
            capnames.Add("0", 0);
            capnames.Add("UserEdit", 4);
            capnames.Add("Postfix", 9);
            capnames.Add("Prefix", 1);
            capnames.Add("Visible", 3);
            capnames.Add("Writable", 5);
            capnames.Add("Grid", 2);
            capnames.Add("IDExtra", 10);
            capnames.Add("Filter", 8);
            capnames.Add("Decimals", 7);
            capslist = new string[11] {
                "0",
                "Prefix",
                "Grid",
                "Visible",
                "UserEdit",
                "Writable",
                "ColumnType",
                "Decimals",
                "Filter",
                "Postfix",
                "IDExtra"
            };
            capsize = 11;
            InitializeReferences();
        }
    }
}
