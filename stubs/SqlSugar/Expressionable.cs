// Stand-in for the SqlSugar library's condition builder, which no package registry serves:
// joins where-lambdas with AND into one lambda.
using System;
using System.Linq.Expressions;

namespace SqlSugar
{
    public static class Expressionable
    {
        public static Expressionable<T> Create<T>() where T : class, new() => new Expressionable<T>();
    }

    /// <summary>
    /// Only And is offered here, while SqlSugar's Expressionable also has Or, AndIF and OrIF.
    /// </summary>
    public class Expressionable<T> where T : class, new()
    {
        private Expression<Func<T, bool>> expr;

        public Expressionable<T> And(Expression<Func<T, bool>> exp)
        {
            if (expr == null) expr = exp;
            else
            {
                var body = new Rebind(exp.Parameters[0], expr.Parameters[0]).Visit(exp.Body);
                expr = Expression.Lambda<Func<T, bool>>(Expression.AndAlso(expr.Body, body), expr.Parameters);
            }
            return this;
        }

        public Expression<Func<T, bool>> ToExpression() => expr ?? (p => true);

        private class Rebind : ExpressionVisitor
        {
            private readonly ParameterExpression from, to;
            public Rebind(ParameterExpression from, ParameterExpression to) { this.from = from; this.to = to; }
            protected override Expression VisitParameter(ParameterExpression node) => node == from ? to : node;
        }
    }
}
