/*
 * Tests the rendering of condition objects in two dialects: Access SQL with ? placeholders whose
 * values are collected into a list, and DataColumn expressions with values written inline. Kinds
 * feeds the theory one case per condition kind. Each case gives the expected SQL, the parameter
 * values, the expression and the number of rows the expression selects from a three-row table, so
 * every expression is also run through DataTable.Select. The facts cover the SQL Server dialect
 * and inline literals through DbAccessHelpers, SORT output including its inverted form and ORDER
 * BY handling, and detail conditions. Those render as EXISTS subqueries in SQL and, in
 * expressions, use a helper column of the detail table recorded in an info list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Convert;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Math;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using Xunit;

namespace IxvoTia.Tests.Part005
{
    /// <summary>
    /// Each kind of condition object rendered as Access SQL with parameters (WHERE_RenderingAttribute)
    /// and as a DataColumn expression (EXPRESSION_RenderingAttribute); the expression is run by a
    /// DataTable on three rows, so it must be one the DataTable takes.
    /// </summary>
    public class ConditionRenderingTests
    {
        /// <summary>
        /// A field given with its table: SQL keeps the [TPerson] prefix, while expressions write
        /// the bare column [Name].
        /// </summary>
        static readonly FULLYQUALIFIEDFIELD<string> Name = new FULLYQUALIFIEDFIELD<string>("[TPerson].[Name]");
        /// <summary>
        /// A plain column, written as [Betrag] in both dialects.
        /// </summary>
        static readonly DBFIELD<decimal> Betrag = new DBFIELD<decimal>("Betrag");
        /// <summary>
        /// The date for date comparisons; the test rows' Datum values lie one day before it, on it
        /// and one day after it.
        /// </summary>
        static readonly DateTime May = new DateTime(2024, 5, 1);

        /// <summary>
        /// Wraps a condition into a bool-typed one, so it can be an operand of OR in the and-or
        /// case.
        /// </summary>
        static SqlConditionObject<bool> B(SqlConditionObject c) { return new WrappedSqlConditionObject(c); }

        /// <summary>
        /// Each case lists: name, condition, expected SQL, expected parameter values, expected
        /// expression, and how many of the three test rows the expression selects.
        /// </summary>
        public static IEnumerable<object[]> Kinds()
        {
            // name, condition, SQL, parameters, expression, rows the expression selects (Meier 10, Müller 20, NULL 30)
            yield return new object[] { "equal", new EQUAL<string>(Name, new PARAMETER<string>("Meier")), "([TPerson].[Name] = ?)", new object[] { "Meier" }, "([Name] = 'Meier')", 1 };
            // A LITERAL is written into the SQL itself, so no parameter is collected; only Betrag
            // 20 and 30 pass >= 20.
            yield return new object[] { "compare-literal", new MOREOREQUAL<decimal>(Betrag, new LITERAL<decimal>(20m)), "([Betrag] >= 20)", new object[0], "([Betrag] >= 20)", 2 };
            // A DateTime PARAMETER becomes ? in SQL, while the expression writes the date between
            // # signs, month first; only the first row's date lies before it.
            yield return new object[] { "less-date", new LESS<DateTime>(new DBFIELD<DateTime>("Datum"), new PARAMETER<DateTime>(May)), "([Datum] < ?)", new object[] { May }, "([Datum] < #05/01/2024 00:00:00#)", 1 };
            // TRUE_BIT is True in SQL and TRUE in the expression; the third row, with Aktiv false,
            // is the only one unequal.
            yield return new object[] { "notequal-bit", new NOTEQUAL<eBit>(new DBFIELD<eBit>("Aktiv"), CONST_LITERAL.TRUE_BIT), "([Aktiv] <> True)", new object[0], "([Aktiv] <> TRUE)", 1 };
            // The collected SQL value has * turned into %, while the expression keeps *; only the
            // first row's name starts with Me.
            yield return new object[] { "like", new LIKE(Name, new PARAMETER<string>("Me*")), "([TPerson].[Name] LIKE ?)", new object[] { "Me%" }, "([Name] LIKE 'Me*')", 1 };
            // The literal's quote is doubled in both outputs, and its * becomes % only in SQL. NOT
            // LIKE selects just the first row, because the second starts with O' and the third
            // row's null name is selected by neither LIKE nor NOT LIKE.
            yield return new object[] { "notlike-quote", new NOTLIKE(Name, new LITERAL<string>("O'*")), "([TPerson].[Name] NOT LIKE 'O''%')", new object[0], "([Name] NOT LIKE 'O''*')", 1 };
            // Only the third row has a null name.
            yield return new object[] { "isnull", new ISNULL<string>(Name), "([TPerson].[Name] IS NULL)", new object[0], "([Name] IS NULL)", 1 };
            yield return new object[] { "notnull", new NOTNULL<string>(Name), "([TPerson].[Name] IS NOT NULL)", new object[0], "([Name] IS NOT NULL)", 2 };
            // The null item is left out, so the SQL has two ? and two values; the rows with 10 and
            // 30 match.
            yield return new object[] { "in", new IN<decimal>(Betrag, new PARAMETER<decimal>(10m), null, new PARAMETER<decimal>(30m)), "([Betrag] IN (?, ?))", new object[] { 10m, 30m }, "([Betrag] IN (10, 30))", 2 };
            // With no items, IN is an always-false condition, (1=0) in SQL and FALSE in the
            // expression, and selects no rows.
            yield return new object[] { "in-empty", new IN<decimal>(Betrag), "(1=0)", new object[0], "FALSE", 0 };
            // Every operand of the nested AND and OR gets its own parentheses. Rows one and two
            // have names, and both have Betrag 10 or more than 15, so two rows pass.
            yield return new object[] { "and-or", new AND(new NOTNULL<string>(Name), new OR(B(new EQUAL<decimal>(Betrag, new LITERAL<decimal>(10m))), B(new MORE<decimal>(Betrag, new LITERAL<decimal>(15m))))),
                "((([TPerson].[Name] IS NOT NULL)) AND (((([Betrag] = 10)) OR (([Betrag] > 15)))))", new object[0],
                "((([Name] IS NOT NULL)) AND (((([Betrag] = 10)) OR (([Betrag] > 15)))))", 2 };
            // The null operand is left out, so AND with one side renders as that side alone.
            yield return new object[] { "and-one-side", new AND(null, new ISNULL<string>(Name)), "([TPerson].[Name] IS NULL)", new object[0], "([Name] IS NULL)", 1 };
            // ALL with only null operands renders as the neutral true condition and selects all
            // three rows.
            yield return new object[] { "all-empty", new ALL(null, null), "(1=1)", new object[0], "TRUE", 3 };
            // NOT over ANY drops rows with a null name or Betrag up to 10, which leaves only the
            // second row.
            yield return new object[] { "not-any", new NOT(new ANY(new ISNULL<string>(Name), new LESSOREQUAL<decimal>(Betrag, new LITERAL<decimal>(10m)))),
                "(NOT ((([TPerson].[Name] IS NULL)) OR (([Betrag] <= 10))))", new object[0], "(NOT ((([Name] IS NULL)) OR (([Betrag] <= 10))))", 1 };
            // (Betrag + 1.5) * 2 > 30 holds for 20 (giving 43) and 30 (giving 63) but not for 10
            // (giving 23); the factor is ? in SQL and inline in the expression.
            yield return new object[] { "math", new MORE<decimal>(new MUL<decimal>(new ADD<decimal>(Betrag, new LITERAL<decimal>(1.5m)), new PARAMETER<decimal>(2m)), new LITERAL<decimal>(30m)),
                "((([Betrag] + 1.5) * ?) > 30)", new object[] { 2m }, "((([Betrag] + 1.5) * 2) > 30)", 2 };
            // TOSTRING is CStr in Access SQL and Convert to System.String in the expression; only
            // 20 starts with 2.
            yield return new object[] { "tostring", new LIKE(new TOSTRING<decimal>(Betrag), new LITERAL<string>("2*")), "(CStr([Betrag]) LIKE '2%')", new object[0], "(Convert([Betrag], 'System.String') LIKE '2*')", 1 };
        }

        [Theory]
        [MemberData(nameof(Kinds))]
        public void EachKindRendersToSqlWithParametersAndToAWorkingExpression(string Kind, SqlConditionObject<bool> Condition, string Sql, object[] Parameters, string Expression, int Rows)
        {
            List<object> parameters = new List<object>();
            // The WHERE rendering fills the list in the order the parameters appear.
            Assert.Equal(Sql, Condition.Render<WHERE_RenderingAttribute>(new StringBuilder(), parameters, null).ToString());
            Assert.Equal(Parameters, parameters.ToArray());
            // Rendered into the same list, so the count check below shows that the expression
            // added no parameters.
            Assert.Equal(Expression, Condition.Render<EXPRESSION_RenderingAttribute>(new StringBuilder(), parameters, null).ToString());
            Assert.Equal(Parameters.Length, parameters.Count);      // expressions write values inline

            DataTable t = new DataTable();
            t.Columns.Add("Name", typeof(string));
            t.Columns.Add("Betrag", typeof(decimal));
            t.Columns.Add("Datum", typeof(DateTime));
            t.Columns.Add("Aktiv", typeof(bool));
            // Test rows: names first, second and null; Betrag 10, 20, 30; dates before, on and
            // after May; Aktiv true, true, false.
            t.Rows.Add("Meier", 10m, May.AddDays(-1), true);
            t.Rows.Add("O'Brien", 20m, May, true);
            t.Rows.Add(null, 30m, May.AddDays(1), false);
            // Kind is the assertion message, so a failure names its case.
            Assert.True(Rows == t.Select(Expression).Length, Kind);
        }

        [Fact]
        public void SqlServerDialectAndInlineLiterals()
        {
            // A bit comparison, a date parameter and a LIKE over a number turned into text, so
            // each dialect difference shows in one string.
            var c = new AND(new EQUAL<eBit>(new DBFIELD<eBit>("Aktiv"), CONST_LITERAL.TRUE_BIT),
                new OR(new LESS<DateTime>(new DBFIELD<DateTime>("Datum"), new PARAMETER<DateTime>(May)), new LIKE(new TOSTRING<int>(new DBFIELD<int>("Nr")), new PARAMETER<string>("1*"))));
            List<object> p = new List<object>();
            // SQL Server gets named parameters @P0 and @P1 in order, 1 for the true bit and
            // CONVERT(nvarchar(255), ...) for the conversion; the collected LIKE value has *
            // turned into %.
            Assert.Equal("((([Aktiv] = 1)) AND (((([Datum] < @P0)) OR ((CONVERT(nvarchar(255), [Nr]) LIKE @P1)))))",
                DbAccessHelpers.RenderSqlCondition(DataBaseTypes.SqlServer, new StringBuilder(), c, p).ToString());
            Assert.Equal(new object[] { May, "1%" }, p.ToArray());
            // without a parameter list, values go inline; a null condition is the neutral one
            Assert.Equal("((([Aktiv] = 1)) AND (((([Datum] < '2024-05-01T00:00:00')) OR ((CONVERT(nvarchar(255), [Nr]) LIKE '1%')))))",
                DbAccessHelpers.RenderSqlCondition(DataBaseTypes.SqlServer, new StringBuilder(), c, null).ToString());
            // A null condition renders as the neutral true condition.
            Assert.Equal("(1=1)", DbAccessHelpers.RenderSqlCondition(DataBaseTypes.Access2000, new StringBuilder(), null, p).ToString());
            // Access writes dates between # signs, month first.
            Assert.Equal("#05/01/2024 00:00:00#", DbAccessHelpers.RenderSqlLiteral(DataBaseTypes.Access2000, new StringBuilder(), May).ToString());
            // Inside a SQL Server string literal, ] stays as it is.
            Assert.Equal("'a]b'", DbAccessHelpers.RenderSqlLiteral(DataBaseTypes.SqlServer, new StringBuilder(), "a]b").ToString());
        }

        [Fact]
        public void SortingRendersKeysInvertedAndOrderByOnlyWithKeys()
        {
            // Null keys in a SORT are left out of its output.
            var sort = new SORT(new ASC<string>(Name), null, new DESC<decimal>(Betrag));
            // WHERE rendering keeps the table prefix and separates keys with a comma and a space.
            Assert.Equal("[TPerson].[Name] ASC, [Betrag] DESC", sort.Render<WHERE_RenderingAttribute>(new StringBuilder(), null, null).ToString());
            // Inverted rendering swaps each key's direction, here in the expression dialect
            // without the table prefix.
            Assert.Equal("[Name] DESC, [Betrag] ASC", sort.RenderInverted<EXPRESSION_RenderingAttribute>(new StringBuilder(), null, null).ToString());
            // With keys, a space, ORDER BY and the keys are appended to the given statement.
            Assert.Equal("SELECT * ORDER BY [TPerson].[Name] ASC, [Betrag] DESC", sort.RenderIncludingORDERBY<WHERE_RenderingAttribute>(new StringBuilder("SELECT *"), false, null).ToString());
            // An empty SORT leaves the statement unchanged, as does one of only null keys with the
            // flag set.
            Assert.Equal("SELECT *", SORT.Empty.RenderIncludingORDERBY<WHERE_RenderingAttribute>(new StringBuilder("SELECT *"), false, null).ToString());
            Assert.Equal("SELECT *", new SORT(null, null).RenderIncludingORDERBY<WHERE_RenderingAttribute>(new StringBuilder("SELECT *"), true, null).ToString());
        }

        [Fact]
        public void DetailConditionsRenderExistsInSqlAndChildSumsInExpressions()
        {
            // Joins master TVorgang to detail TVorgangDetail on VorgangID; its RelationName is
            // reused for the DataRelation below.
            var rel = new RELATION<int>(new FULLYQUALIFIEDFIELD<int>("TVorgang", "VorgangID"), new FULLYQUALIFIEDFIELD<int>("TVorgangDetail", "VorgangID"));
            // Helper field _H on the detail side, which the expression rendering refers to.
            var helper = new RELATEDFIELD<int>(rel, new DBFIELD<int>("_H"));
            // The test applied to each detail row: Menge more than 2.
            var test = new MORE<decimal>(new RELATEDFIELD<decimal>(rel, new DBFIELD<decimal>("Menge")), new LITERAL<decimal>(2m));
            List<object> infos = new List<object>();

            // DtlCONTAINS means at least one detail row passes, so it becomes EXISTS over the join
            // and the test.
            Assert.Equal("(EXISTS (SELECT * FROM [TVorgangDetail] WHERE [TVorgangDetail].[VorgangID] = [TVorgang].[VorgangID] AND (([TVorgangDetail].[Menge] > 2))))",
                new DtlCONTAINS<decimal>(helper, test).Render<WHERE_RenderingAttribute>(new StringBuilder(), null, null).ToString());
            // DtlALL means no detail row fails, so it becomes NOT EXISTS over the join and the
            // negated test.
            Assert.Equal("(NOT EXISTS (SELECT * FROM [TVorgangDetail] WHERE [TVorgangDetail].[VorgangID] = [TVorgang].[VorgangID] AND NOT (([TVorgangDetail].[Menge] > 2))))",
                new DtlALL<decimal>(helper, test).Render<WHERE_RenderingAttribute>(new StringBuilder(), null, null).ToString());

            // the expression sums a helper column of the detail table, which the sub-select info sets up
            string expr = new DtlALL<decimal>(helper, test).Render<EXPRESSION_RenderingAttribute>(new StringBuilder(), null, infos).ToString();
            // The expression rendering records exactly one sub-select info in the list.
            Assert.Single(infos);
            DataSet ds = new DataSet();
            DataTable master = ds.Tables.Add("TVorgang");
            master.Columns.Add("VorgangID", typeof(int));
            DataTable detail = ds.Tables.Add("TVorgangDetail");
            detail.Columns.Add("VorgangID", typeof(int));
            detail.Columns.Add("Menge", typeof(decimal));
            ds.Relations.Add(rel.RelationName, master.Columns[0], detail.Columns[0]);
            // The helper column is set up by hand with the test as its expression: 1 where Menge
            // exceeds 2, else 0.
            detail.Columns.Add("_H", typeof(int), "IIF([Menge] > 2, 1, 0)");
            master.Rows.Add(1); master.Rows.Add(2); master.Rows.Add(3);
            // Master 1 has Menge 3 and 5 (both pass), master 2 has 3 and 1 (one fails), and master
            // 3 has no details.
            detail.Rows.Add(1, 3m); detail.Rows.Add(1, 5m); detail.Rows.Add(2, 3m); detail.Rows.Add(2, 1m);
            Assert.Equal(new[] { 1, 3 }, Array.ConvertAll(master.Select(expr), r => (int)r[0]));     // 3 has no details: all pass
        }
    }
}
