/*
 * Builds SQL text as a tree of statement objects. Each object appends its fragment to a shared
 * StringBuilder and returns that same builder, so calls chain. SQLClause joins SELECT, FROM, an
 * optional WHERE and a raw trailing string, in that order. WHERE holds one condition, which
 * AddWithAND and AddWithOR grow into flat AND or OR groups whose children are each wrapped in
 * parentheses. Condition objects from the Data.Conditions namespace are rendered through
 * DbAccessHelpers for a chosen database type, and ContainsData lets parents skip parts that would
 * render nothing.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data;

namespace IxvoTia.OfficeKit.DataBase
{
    /// <summary>
    /// Base for every SQL fragment; the StringBuilder overload appends to the builder it is given
    /// and returns that same builder.
    /// </summary>
    public abstract class sqlStatement
    {
        /// <summary>
        /// Renders into a fresh builder and returns the finished text.
        /// </summary>
        public string CreateSQLClause()
        {
            return CreateSQLClause(new StringBuilder()).ToString();
        }

        public abstract StringBuilder CreateSQLClause(StringBuilder sb);
        public abstract bool ContainsData { get; }
    }
    /// <summary>
    /// Raw SQL text, written as is with one trailing space; null or empty text renders nothing.
    /// </summary>
    public sealed class sqlString : sqlStatement
    {
        public string Value;
        public sqlString(string sqlString)
        {
            Value = sqlString;
        }
        public override StringBuilder CreateSQLClause(StringBuilder sb)
        {
            if (ContainsData)
                sb.Append(Value).Append(' ');
            return sb;
        }
        public override bool ContainsData
        {
            get
            {
                return !string.IsNullOrEmpty(Value);
            }
        }
    }
    public abstract class sqlCondition : sqlStatement
    {
    }
    /// <summary>
    /// Adapts a boolean condition object to this tree; rendering goes to
    /// DbAccessHelpers.RenderSqlCondition with the stored database type and the Parameters list
    /// reference given at construction.
    /// </summary>
    public sealed class sqlConditionObjectWrapper : sqlCondition
    {
        public SqlConditionObject<bool> Value;
        DataBaseTypes RendererType;
        List<object> Parameters;
        /// <summary>
        /// Resolves the database type from Db once, at construction, and chains to the other
        /// constructor.
        /// </summary>
        public sqlConditionObjectWrapper(SqlConditionObject<bool> Condition, DbAccessHelpers Db, List<object> Parameters):this(Condition,Db.GetDbType(),Parameters)
        {

        }
        public sqlConditionObjectWrapper(SqlConditionObject<bool> Condition, DataBaseTypes DbType, List<object> Parameters)
        {
            Value = Condition;
            RendererType = DbType;
            this.Parameters = Parameters;
        }
        public override StringBuilder CreateSQLClause(StringBuilder sb)
        {
            // A null Value renders nothing and leaves the builder unchanged.
            if (ContainsData)
                return DbAccessHelpers.RenderSqlCondition(RendererType, sb, Value,Parameters);
                
            return sb;
        }
        public override bool ContainsData
        {
            get
            {
                return Value != null;
            }
        }
    }
    public sealed class SQLClause : sqlStatement
    {
        public sqlSELECT Select;
        public sqlFROM From;
        public sqlWHERE Where;
        public sqlStatement Rest;
        public SQLClause(sqlSELECT select, sqlFROM from, sqlWHERE where, string rest)
        {
            Select = select;
            From = from;
            Where = where;
            // Rest is always wrapped in sqlString, so a null or empty rest string renders nothing.
            Rest = new sqlString(rest);
        }
        public override StringBuilder CreateSQLClause(StringBuilder sb)
        {
            if (Select != null)
                Select.CreateSQLClause(sb);
            if (From != null)
                From.CreateSQLClause(sb);
            if (Where != null)
                Where.CreateSQLClause(sb);
            if (Rest != null)
                Rest.CreateSQLClause(sb);
            return sb;
        }
        public override bool ContainsData
        {
            get
            {
                // WHERE and Rest are optional; only a present, non-empty SELECT and FROM make the
                // query count as having data.
                return Select != null && From != null && Select.ContainsData && From.ContainsData;
            }
        }
    }
    public sealed class sqlSELECT : sqlStatement
    {
        public List<string> Selects;
        public sqlSELECT(List<string> selects)
        {
            Selects = selects;
        }
        public override StringBuilder CreateSQLClause(StringBuilder sb)
        {
            sb.Append("SELECT ");
            foreach (string s in Selects)
                sb.Append(s).Append(',');
            // Overwrites the trailing comma with a space: ["a","b"] gives "SELECT a,b ". With no
            // entries it overwrites the space after SELECT, leaving "SELECT ".
            sb[sb.Length - 1] = ' ';
            return sb;
        }
        public override bool ContainsData
        {
            get
            {
                return Selects.Count > 0;
            }
        }
    }
    public sealed class sqlFROM : sqlStatement
    {
        public List<string> Sources;
        public sqlFROM(string Source)
        {
            Sources = new List<string>();
            Sources.Add(Source);
        }
        public sqlFROM(List<string> sources)
        {
            Sources = sources;
        }
        public override StringBuilder CreateSQLClause(StringBuilder sb)
        {
            sb.Append("FROM ");
            foreach (string s in Sources)
                sb.Append(s).Append(',');
            // Same trailing-comma replacement as in sqlSELECT: ["t1","t2"] gives "FROM t1,t2 ".
            sb[sb.Length - 1] = ' ';
            return sb;
        }
        public override bool ContainsData
        {
            get
            {
                return Sources.Count > 0;
            }
        }
    }
    public sealed class sqlWHERE : sqlStatement
    {
        public sqlCondition Condition;
        /// <summary>
        /// Starts with an empty AND group, so ContainsData is false until a condition is added, and
        /// the first AddWithAND or AddWithOR simply replaces it.
        /// </summary>
        public sqlWHERE()
        {
            Condition = new sqlAND(new List<sqlCondition>());
        }
        public sqlWHERE(sqlCondition condition)
        {
            Condition = condition;
        }
        public void AddWithAND(sqlCondition Condition)
        {
            // With nothing to combine, the new condition becomes the whole WHERE condition,
            // whatever its type.
            if (!this.Condition.ContainsData)
            {
                this.Condition = Condition;
                return;
            }
            // An incoming AND group is flattened, so its children join the current list instead of
            // the group itself: current "a=1" plus AND[b=2, c=3] gives AND[a=1, b=2, c=3],
            // rendered "(a=1) AND (b=2) AND (c=3)".
            if (Condition is sqlAND)
            {
                if (!(this.Condition is sqlAND))
                {
                    sqlAND a = new sqlAND(new List<sqlCondition>());
                    a.Conditions.Add(this.Condition);
                    this.Condition = a;
                }
                ((sqlAND)this.Condition).Conditions.AddRange(((sqlAND)Condition).Conditions);
                return;
            }
            // Any other condition, including an OR group, is added as one child. A current
            // condition that is not an AND, such as an OR, is first wrapped as the sole child of a
            // new AND, so it stays grouped in parentheses.
            if (!(this.Condition is sqlAND))
            {
                sqlAND a = new sqlAND(new List<sqlCondition>());
                a.Conditions.Add(this.Condition);
                this.Condition = a;
            }
            ((sqlAND)this.Condition).Conditions.Add(Condition);
        }
        /// <summary>
        /// Mirrors AddWithAND for OR: OR groups are flattened into one OR list, and anything else
        /// becomes a single child.
        /// </summary>
        public void AddWithOR(sqlCondition Condition)
        {
            if (!this.Condition.ContainsData)
            {
                this.Condition = Condition;
                return;
            }
            if (Condition is sqlOR)
            {
                if (!(this.Condition is sqlOR))
                {
                    sqlOR a = new sqlOR(new List<sqlCondition>());
                    a.Conditions.Add(this.Condition);
                    this.Condition = a;
                }
                ((sqlOR)this.Condition).Conditions.AddRange(((sqlOR)Condition).Conditions);
                return;
            }
            if (!(this.Condition is sqlOR))
            {
                sqlOR a = new sqlOR(new List<sqlCondition>());
                a.Conditions.Add(this.Condition);
                this.Condition = a;
            }
            ((sqlOR)this.Condition).Conditions.Add(Condition);
        }
        public override StringBuilder CreateSQLClause(StringBuilder sb)
        {
            if (!ContainsData)
                return sb;
            
            // Surrounds the condition with " WHERE " and a trailing space so it fits between FROM
            // and the rest text; an empty condition writes no WHERE at all.
            return Condition.CreateSQLClause(sb.Append(" WHERE ")).Append(' ');
        }
        public override bool ContainsData
        {
            get
            {
                return Condition.ContainsData;
            }
        }
    }
    public sealed class sqlAND : sqlCondition
    {
        public List<sqlCondition> Conditions;
        public sqlAND(List<sqlCondition> ANDConditions)
        {
            Conditions = ANDConditions;
        }
        public override StringBuilder CreateSQLClause(StringBuilder sb)
        {
            // Each child is wrapped in parentheses and joined by " AND ": [x=1, y=2] gives "(x=1)
            // AND (y=2)". The last child is written after the loop so no separator trails, and an
            // empty list renders nothing.
            for (int i = 0; i < Conditions.Count - 1; i++)
            {
                Conditions[i].CreateSQLClause(sb.Append('(')).Append(") AND ");
            }
            if (Conditions.Count > 0)
                Conditions[Conditions.Count - 1].CreateSQLClause(sb.Append('(')).Append(')');

            return sb;
        }
        public override bool ContainsData
        {
            get
            {
                return Conditions.Count > 0;
            }
        }
    }
    public sealed class sqlOR : sqlCondition
    {
        public List<sqlCondition> Conditions;
        public sqlOR(List<sqlCondition> ORConditions)
        {
            Conditions = ORConditions;
        }
        public override StringBuilder CreateSQLClause(StringBuilder sb)
        {
            // Same scheme as sqlAND, with " OR " as the separator.
            for (int i = 0; i < Conditions.Count - 1; i++)
            {
                Conditions[i].CreateSQLClause(sb.Append('(')).Append(") OR ");
            }
            if (Conditions.Count > 0)
                Conditions[Conditions.Count - 1].CreateSQLClause(sb.Append('(')).Append(')');
            
            return sb;
        }
        public override bool ContainsData
        {
            get
            {
                return Conditions.Count > 0;
            }
        }
    }
    /// <summary>
    /// Tests a column against a list of values that are written verbatim into the SQL text.
    /// </summary>
    public sealed class sqlIN : sqlCondition
    {
        public string left;
        public List<string> right;
        public sqlIN(string ColumnName, List<string> AllowedValues)
        {
            left = ColumnName;
            right = AllowedValues;
        }
        /// <summary>
        /// Each value is converted with ToString before it is stored.
        /// </summary>
        public sqlIN(string ColumnName, List<object> AllowedValues)
        {
            left = ColumnName;
            right = new List<string>();
            foreach (var t in AllowedValues)
                right.Add(t.ToString());
        }
        public override StringBuilder CreateSQLClause(StringBuilder sb)
        {
            sb.Append(left).Append(" IN(");
            // Marks the position right after "IN(", so the code can tell whether any value was
            // written.
            int start = sb.Length;
            if (right.Count > 0)
            {
                foreach (string s in right)
                    if (s != "")//WICHTIG damit leere Werte nicht auftauchen können.
                        sb.Append(s).Append(',');
            }
            // When no non-empty value was written, " -1 " is appended so the parentheses are never
            // empty.
            if (sb.Length == start)
                sb.Append(" -1 ");
            // Turns the last character into the closing parenthesis: "id IN(1,2," becomes "id
            // IN(1,2)", and the fallback gives "id IN( -1)".
            sb[sb.Length - 1] = ')';
            return sb;
        }
        public override bool ContainsData
        {
            get
            {
                // A list holding only empty strings still counts as data here, although rendering
                // then uses the fallback.
                return !string.IsNullOrEmpty(left) && right.Count > 0;
            }
        }
    }
    /// <summary>
    /// Verbatim condition text; unlike sqlString, it adds no trailing space.
    /// </summary>
    public sealed class sqlConditionString : sqlCondition
    {
        public string Condition;
        public sqlConditionString(string Condition)
        {
            this.Condition = Condition;
        }
        public override StringBuilder CreateSQLClause(StringBuilder sb)
        {
            return sb.Append(Condition);
        }
        public override bool ContainsData
        {
            get
            {
                return !string.IsNullOrEmpty(Condition);
            }
        }
    }

}
