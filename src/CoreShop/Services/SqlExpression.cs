/*
 * Translates a LINQ lambda into an SQLite condition or value string, adding each captured value to
 * a shared parameter list. Where handles the boolean structure, Value handles operands and
 * comparisons, and Call handles Contains, StartsWith and EndsWith. Before translating any subtree,
 * UsesRow checks whether it refers to a mapped lambda parameter. If it does not, the subtree is
 * compiled and run in .NET, and its result becomes an @p parameter through Param. Parameter names
 * follow the list's count, so one list can be shared by several expressions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Linq.Expressions;

namespace CoreShop.Services
{
    /// <summary>Turns a lambda over an entity into SQL: members of the lambda's parameter become
    /// columns, everything else is evaluated and passed as a parameter.</summary>
    public class SqlExpression
    {
        /// <summary>
        /// Maps each row parameter of the lambda to its column prefix: "" for a single table, or
        /// "alias." for joined tables. A parameter not in this map is treated as a captured value.
        /// </summary>
        private readonly Dictionary<ParameterExpression, string> rows = new Dictionary<ParameterExpression, string>();
        public readonly List<SQLiteParameter> Parameters;

        public SqlExpression(ParameterExpression row, List<SQLiteParameter> parameters)
        {
            rows[row] = "";
            Parameters = parameters;
        }

        /// <summary>For a lambda over several joined tables: the members of each parameter become
        /// columns of the table under its alias (alias.[column]).</summary>
        public SqlExpression(IList<ParameterExpression> rows, IList<string> aliases, List<SQLiteParameter> parameters)
        {
            // Parameters and aliases are paired by index, so aliases needs at least as many
            // entries as rows.
            for (int i = 0; i < rows.Count; i++) this.rows[rows[i]] = aliases[i] + ".";
            Parameters = parameters;
        }

        /// <summary>A condition: ==, !=, &lt;, &gt;, &lt;=, &gt;=, &amp;&amp;, ||, !, bool members,
        /// list.Contains(column) (IN) and column.Contains/StartsWith/EndsWith(text) (LIKE).</summary>
        public string Where(Expression e)
        {
            if (e is LambdaExpression l) e = l.Body;
            // A subtree without a row is evaluated now and must yield a bool, so a captured false
            // flag becomes "1=0".
            if (!UsesRow(e)) return (bool)Evaluate(e) ? "1=1" : "1=0";
            switch (e.NodeType)
            {
                case ExpressionType.AndAlso:
                    return $"({Where(((BinaryExpression)e).Left)} AND {Where(((BinaryExpression)e).Right)})";
                case ExpressionType.OrElse:
                    return $"({Where(((BinaryExpression)e).Left)} OR {Where(((BinaryExpression)e).Right)})";
                case ExpressionType.Not:
                    return $"NOT {Where(((UnaryExpression)e).Operand)}";
                // A bare bool column such as p.isSpell becomes "[isSpell] = 1"; a Convert node, as
                // around a nullable bool, is unwrapped by Value.
                case ExpressionType.MemberAccess:
                case ExpressionType.Convert:
                    return $"{Value(e)} = 1";
                case ExpressionType.Call:
                    return Call((MethodCallExpression)e);
            }
            // Comparisons and anything else fall through to Value, which wraps binary expressions
            // in parentheses.
            return Value(e);
        }

        /// <summary>A value: a column, a parameter, or arithmetic/comparison of these.</summary>
        public string Value(Expression e)
        {
            // A captured operand becomes a parameter, so p.foodId == foodId with foodId 7 yields
            // "([foodId] = @p0)" with @p0 = 7.
            if (!UsesRow(e)) return Param(Evaluate(e));
            // Only a member taken directly on a row parameter is a column; a nested member such as
            // p.a.b reaches the final throw.
            if (e is MemberExpression m && m.Expression is ParameterExpression p && rows.TryGetValue(p, out string alias))
                return alias + "[" + m.Member.Name + "]";
            // Casts are dropped, so (long)p.id compares the raw column.
            if (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked)
                return Value(((UnaryExpression)e).Operand);
            if (e is BinaryExpression b)
            {
                // An && or || used as a value is sent back to Where.
                if (e.NodeType == ExpressionType.AndAlso || e.NodeType == ExpressionType.OrElse) return Where(e);
                // A comparison with a captured null becomes IS NULL or IS NOT NULL, because "=
                // NULL" matches nothing in SQL; so p.name == null gives "([name] IS NULL)". Other
                // operators with null bind DBNull as usual.
                bool leftNull = IsNull(b.Left), rightNull = IsNull(b.Right);
                if (leftNull || rightNull)
                {
                    string col = Value(leftNull ? b.Right : b.Left);
                    if (e.NodeType == ExpressionType.Equal) return $"({col} IS NULL)";
                    if (e.NodeType == ExpressionType.NotEqual) return $"({col} IS NOT NULL)";
                }
                string op;
                switch (e.NodeType)
                {
                    case ExpressionType.Equal: op = "="; break;
                    case ExpressionType.NotEqual: op = "<>"; break;
                    case ExpressionType.LessThan: op = "<"; break;
                    case ExpressionType.LessThanOrEqual: op = "<="; break;
                    case ExpressionType.GreaterThan: op = ">"; break;
                    case ExpressionType.GreaterThanOrEqual: op = ">="; break;
                    // string plus string uses SQLite's || concatenation; numbers keep +. Modulo
                    // and any other operator throw.
                    case ExpressionType.Add: op = b.Type == typeof(string) ? "||" : "+"; break;
                    case ExpressionType.Subtract: op = "-"; break;
                    case ExpressionType.Multiply: op = "*"; break;
                    case ExpressionType.Divide: op = "/"; break;
                    default: throw new NotSupportedException("Expression not supported in SQL: " + e);
                }
                return $"({Value(b.Left)} {op} {Value(b.Right)})";
            }
            if (e is MethodCallExpression c) return Call(c);
            throw new NotSupportedException("Expression not supported in SQL: " + e);
        }

        private string Call(MethodCallExpression c)
        {
            // Contains on any type other than string is treated as an IN test: the instance form
            // list.Contains(x) or the static form Enumerable.Contains(list, x).
            if (c.Method.Name == "Contains" && c.Method.DeclaringType != typeof(string))
            {
                // list.Contains(column) or Enumerable.Contains(list, column)
                Expression list = c.Object ?? c.Arguments[0], item = c.Object == null ? c.Arguments[1] : c.Arguments[0];
                // The list is evaluated in .NET and each element gets its own parameter, so ids
                // [3, 5] give "[id] IN (@p0,@p1)".
                var values = ((IEnumerable)Evaluate(list)).Cast<object>().ToList();
                // An empty list matches no row.
                if (values.Count == 0) return "1=0";
                return $"{Value(item)} IN ({string.Join(",", values.Select(Param))})";
            }
            // A string method with one argument maps to LIKE, so p.name.Contains(name) gives
            // "([name] LIKE '%'||@p0||'%')"; the argument can also be a column.
            if (c.Object != null && c.Object.Type == typeof(string) && c.Arguments.Count == 1)
            {
                string like = c.Method.Name == "Contains" ? "'%'||{0}||'%'" : c.Method.Name == "StartsWith" ? "{0}||'%'" : c.Method.Name == "EndsWith" ? "'%'||{0}" : null;
                if (like != null)
                    return $"({Value(c.Object)} LIKE {string.Format(like, Value(c.Arguments[0]))})";
            }
            // Any other method, including string methods with other argument counts, throws.
            throw new NotSupportedException("Method not supported in SQL: " + c);
        }

        private string Param(object value)
        {
            string name = "@p" + Parameters.Count;
            // Enums are bound as their Int64 value; a null value is bound as DBNull.
            if (value is Enum) value = Convert.ToInt64(value);
            Parameters.Add(new SQLiteParameter(name, value ?? DBNull.Value));
            return name;
        }

        /// <summary>
        /// An operand counts as null only when it involves no row and evaluates to null.
        /// </summary>
        private bool IsNull(Expression e) => !UsesRow(e) && Evaluate(e) == null;

        /// <summary>
        /// True when any node anywhere in e is one of the mapped row parameters; the parameters of
        /// a nested lambda are not mapped, so they do not count.
        /// </summary>
        private bool UsesRow(Expression e)
        {
            var finder = new RowFinder(rows);
            finder.Visit(e);
            return finder.Found;
        }

        private static object Evaluate(Expression e)
        {
            // Constants are returned as they are; any other node is compiled into a parameterless
            // lambda and invoked, so captured locals, fields and method calls run while the SQL is
            // built.
            if (e is ConstantExpression k) return k.Value;
            return Expression.Lambda(e).Compile().DynamicInvoke();
        }

        /// <summary>
        /// Visits the whole tree and only records whether a mapped parameter appears; it never
        /// rewrites a node.
        /// </summary>
        private class RowFinder : ExpressionVisitor
        {
            private readonly Dictionary<ParameterExpression, string> rows;
            public bool Found;
            public RowFinder(Dictionary<ParameterExpression, string> rows) { this.rows = rows; }
            protected override Expression VisitParameter(ParameterExpression node)
            {
                if (rows.ContainsKey(node)) Found = true;
                return node;
            }
        }
    }
}
