/*
 * Checks the 008 Regex-derived parsers by matching sample strings of the kinds their callers pass
 * and reading the named groups and captures. Each test builds a parser and runs Match, Matches,
 * IsMatch or Replace on one sample. It then compares the groups with the values that sample must
 * give. Captures is the one helper the tests share; they share no state.
 */
using System.Linq;
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;
using Xunit;

namespace IxvoTia.Tests.Part008
{
    /// <summary>The 008 parsers on inputs their callers in 003, 005, 009, 019, 023 and 026 pass.</summary>
    public class ParserTests
    {
        /// <summary>
        /// Groups[group].Value holds only the last repetition, so this lists every capture in
        /// order. For example, Sub on "0001.0020:0300" gives "0020" and then "0300". A group that
        /// never took part gives an empty array.
        /// </summary>
        static string[] Captures(Match m, string group) => m.Groups[group].Captures.Cast<Capture>().Select(c => c.Value).ToArray();

        [Fact]
        public void SelectParsersSplitFieldsTablesAndJoins()
        {
            // Two fields, and only the second has an alias, so this also tests how the alias group
            // behaves when a field has none.
            const string sql = "SELECT [TPerson].[Name],[TPerson].[LandID] AS [Land] FROM [TPerson] LEFT JOIN [TLand] ON [TPerson].[LandID] = [TLand].[LandID]";
            Match m = new SelectParser_NoQueries().Match(sql);
            Assert.True(m.Success);
            Assert.Equal(new[] { "[TPerson].[Name]", "[TPerson].[LandID]" }, Captures(m, "Field"));
            // The empty string for the first field shows that FieldAlias captures once per field,
            // so the two capture arrays pair up by index.
            Assert.Equal(new[] { "", "Land" }, Captures(m, "FieldAlias"));
            Assert.Equal("TPerson", m.Groups["MainTable"].Value);
            Assert.Equal("LEFT", m.Groups["JoinType"].Value);
            Assert.Equal("TLand", m.Groups["JoinTable"].Value);

            // The join target here is a sub-select with one WHERE condition, which only the
            // Queries variant reads into JoinTable, the condition groups and the alias.
            const string sub = "SELECT [TVorgang].[Nummer] FROM [TVorgang] INNER JOIN (SELECT * FROM [TPerson] WHERE [TPerson].[PersonTypID]=2) AS [Kunde] ON [TVorgang].[PersonID] = [Kunde].[PersonID]";
            m = new SelectParser_Queries().Match(sub);
            Assert.True(m.Success);
            Assert.Equal("TPerson", m.Groups["JoinTable"].Value);
            Assert.Equal("[TPerson].[PersonTypID]", m.Groups["JoinSubSelectConditionField"].Value);
            Assert.Equal("2", m.Groups["JoinSubSelectConditionValue"].Value);
            Assert.Equal("Kunde", m.Groups["JoinTableAlias"].Value);
            // ParentKeyTable comes from the left side of ON, and ChildKeyName comes from the
            // column on the alias side, [Kunde].[PersonID].
            Assert.Equal("TVorgang", m.Groups["ParentKeyTable"].Value);
            Assert.Equal("PersonID", m.Groups["ChildKeyName"].Value);
        }

        [Fact]
        public void FullNameFinderFindsEveryQualifiedName()
        {
            // The brackets let qualifier and name hold spaces. The quoted 'x' and IS NULL are not
            // names, so exactly two matches come back.
            var ms = new SQLFullNameFinder().Matches("[TPerson].[Name] = 'x' AND [T Land].[Land Name] IS NULL");
            Assert.Equal(2, ms.Count);
            Assert.Equal("T Land", ms[1].Groups["Qualifier"].Value);
            Assert.Equal("Land Name", ms[1].Groups["Name"].Value);
        }

        [Fact]
        public void DataColumnNameParserReadsPrefixAndPostfix()
        {
            var r = new DataColumnNameParser();
            // Flag letters and a type sit between the underscores before the name. The trailing
            // digit of the type "cy2" is also read as Decimals, and the single "f" segment is read
            // as Filter.
            Match m = r.Match("_vewcy2_f_Betrag");
            Assert.True(m.Groups["Visible"].Success);
            Assert.True(m.Groups["UserEdit"].Success);
            Assert.True(m.Groups["Writable"].Success);
            Assert.Equal("cy2", m.Groups["ColumnType"].Value);
            Assert.Equal("2", m.Groups["Decimals"].Value);
            Assert.Equal("f", m.Groups["Filter"].Value);

            // With Matches the postfix parts come as separate matches, and the last one carries
            // the text after _PersonID_ as IDExtra.
            var post = r.Matches("Kunde_PersonID_Lieferant");
            Assert.Equal("Lieferant", post[post.Count - 1].Groups["IDExtra"].Value);
            Assert.True(r.Match("Anrede_ChoiceID").Groups["Postfix"].Success);
            // "_i_Name" still has a prefix, but without the flag that sets Visible.
            Assert.False(r.Match("_i_Name").Groups["Visible"].Success);
        }

        [Fact]
        public void FilterParserReadsIndexOrBool()
        {
            var r = new FilterParser_BindingSource();
            // A number after "=" goes to Index and True goes to Bool. The two groups exclude each
            // other, as the second match shows.
            Match m = r.Match("[Person Typ] = 3");
            Assert.Equal("Person Typ", m.Groups["Field"].Value);
            Assert.Equal("3", m.Groups["Index"].Value);
            m = r.Match("[Aktiv]=True");
            Assert.Equal("True", m.Groups["Bool"].Value);
            Assert.False(m.Groups["Index"].Success);
        }

        [Fact]
        public void ListLabelFieldParsersSplitRelationsAndField()
        {
            // "@" splits the parent relation from the child relation, and ":" splits off the
            // field.
            Match m = new LL12_RelationFieldParser().Match("TVorgang.Positionen@TVorgangPosition.Artikel:Bezeichnung");
            Assert.True(m.Success);
            Assert.Equal("TVorgang.Positionen", m.Groups["Parent"].Value);
            Assert.Equal("TVorgangPosition.Artikel", m.Groups["Child"].Value);
            Assert.Equal("Bezeichnung", m.Groups["Field"].Value);
            m = new LL12_FieldParser().Match("TPerson.Land.Name(Kurz)");
            // Path keeps its trailing dot, and the parenthesised suffix stays part of Field.
            Assert.Equal("TPerson.Land.", m.Groups["Path"].Value);
            Assert.Equal("Name(Kurz)", m.Groups["Field"].Value);
        }

        [Fact]
        public void CompiledRunnersMatchTheirPatterns()
        {
            Match m = new SortStringParser().Match("0001.0020:0300");
            Assert.True(m.Success);
            Assert.Equal("0001", m.Groups["Main"].Value);
            Assert.Equal(new[] { "0020", "0300" }, Captures(m, "Sub"));
            // The main part differs from the first sample only in having three digits, so this
            // match fails.
            Assert.DoesNotMatch(new SortStringParser(), "001.0020");

            // Major, minor and revision come from the underscore-separated numbers just before the
            // .ConfigPack extension of a full path.
            m = new ConfigPackParser_Version().Match("/opt/Wo5/Deploy/KIT.Settings_5_2_17.ConfigPack");
            Assert.True(m.Success);
            Assert.Equal("5", m.Groups["major"].Value);
            Assert.Equal("2", m.Groups["minor"].Value);
            Assert.Equal("17", m.Groups["revision"].Value);

            // Each wildcard is a match of its own, so Replace brackets "*" and "%" one by one and
            // leaves the letters around them as they were.
            Assert.Equal("Mü[*]ller[%]", new HasWildcardsParser_DataColumnExpression().Replace("Mü*ller%", x => "[" + x.Value + "]"));
            // IsMatch starts the search at index 1. The "?" at index 3 is found, while the "*" at
            // index 0 lies before the start, so the second input does not match.
            Assert.True(new HasWildcardsParser_Standard().IsMatch("Mei?er", 1));
            Assert.False(new HasWildcardsParser_Standard().IsMatch("*Meier", 1));
            // The braced placeholder is the whole match, braces included.
            Assert.Equal("{A}", new SqlConditionPatternFinder().Match("x {A} y").Value);
        }

        [Fact]
        public void MementoFileExtensionParserMatchesOnlyTheExtension()
        {
            var r = new MementoFileExtensionParser();
            // Only the extension at the end of the name counts. The earlier dots in these names
            // are not enough, and upper case "GRID" is accepted.
            Assert.True(r.IsMatch("KassenbuchDiskret.Static.mem"));
            Assert.True(r.IsMatch("KIT.LookupSession.PLZ.GRID"));
            Assert.False(r.IsMatch("Tabelle.xlsx"));
            // ".memo" begins like ".mem" but is not taken, so the extension must end the name.
            Assert.False(r.IsMatch("Kunden.memo"));
        }

        [Fact]
        public void AccessOptimizerFindsTimestampMemoAndParameters()
        {
            // The three matches come in input order, and each sets one named group: time, then
            // memo, then param.
            var ms = new SqlOptimizer_MSAccess().Matches("DEFAULT CURRENT_TIMESTAMP, Text nvarchar(MAX), @PersonID");
            Assert.True(ms[0].Groups["time"].Success);
            Assert.True(ms[1].Groups["memo"].Success);
            Assert.Equal("@PersonID", ms[2].Groups["param"].Value);
        }
    }
}
