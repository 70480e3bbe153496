/*
 * Joins two predicate expressions into one lambda, so the result stays an expression tree that a
 * LINQ provider such as Entity Framework can translate.
 */
using System.Linq.Expressions;
using System.Linq;

namespace Valvovo.PosSmartDeviceSpecialOffers.Extensions
{
    public static class ExpressionCombiner
    {
        public static Expression<System.Func<T, bool>> And<T>(this Expression<System.Func<T, bool>> exp, Expression<System.Func<T, bool>> newExp)
        {
            // Rewrites newExp to use exp's parameter, so the joined body refers to one bound
            // parameter; for example, x => x.A with y => y.B becomes x => x.A & x.B.
            newExp = new ParameterUpdateVisitor(newExp.Parameters.First(), exp.Parameters.First()).Visit(newExp) as Expression<System.Func<T, bool>>;
            // Expression.And does not short-circuit, so both sides are evaluated when compiled.
            return Expression.Lambda<System.Func<T, bool>>(Expression.And(exp.Body, newExp.Body), newExp.Parameters);
        }
        public static Expression<System.Func<T, bool>> Or<T>(this Expression<System.Func<T, bool>> exp, Expression<System.Func<T, bool>> newExp)
        {
            newExp = new ParameterUpdateVisitor(newExp.Parameters.First(), exp.Parameters.First()).Visit(newExp) as Expression<System.Func<T, bool>>;
            return Expression.Lambda<System.Func<T, bool>>(Expression.Or(exp.Body, newExp.Body), newExp.Parameters);
        }
        private class ParameterUpdateVisitor : ExpressionVisitor
        {
            private ParameterExpression _oldParameter;
            private ParameterExpression _newParameter;
            public ParameterUpdateVisitor(ParameterExpression oldParameter, ParameterExpression newParameter)
            {
                _oldParameter = oldParameter;
                _newParameter = newParameter;
            }
            /// <summary>
            /// Matching is by reference, so only the exact ParameterExpression object from newExp
            /// is swapped.
            /// </summary>
            protected override Expression VisitParameter(ParameterExpression node)
            {
                if (node == _oldParameter)
                    return _newParameter;
                return base.VisitParameter(node);
            }
        }
    }
}
