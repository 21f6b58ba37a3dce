/*
 * Splits a column name into a leading flag prefix and a trailing ID suffix; for "_vecy2_Price" the
 * Prefix "_vecy2_" sets Visible, UserEdit, ColumnType "cy2" and Decimals "2".
 */
using System.Collections;
using System.Text.RegularExpressions;

namespace IxvoTia.RegularExpression {
    /// <summary>
    ///     Get the DataColumn- properties like ColumnType etc.
    /// </summary>
    public class DataColumnNameParser : Regex {
        public DataColumnNameParser()
            : base("(?<Prefix>^_(?<Grid>((?<Visible>v)|i)(?<UserEdit>e)?(?<Writable>w)?(?<ColumnType>dt|((cy|prc|flt|combi|kg)(?<Decimals>S?\\d)?)|rtf|int|img)?_)?((?<Filter>fs?)_)?)|(?<Postfix>(_FixedChoiceID|_ChoiceID|(ID(_(?<IDExtra>\\w+))?))$)", RegexOptions.ExplicitCapture)
        {
        }
    }
}
