/*
 * Walks an expression tree and lazily yields INotifyPropertyChanged objects: each instance that a
 * property is read from, when its static type implements the interface, and each element of any
 * property typed as a sequence of such objects. Owners are found by compiling and invoking their
 * subexpressions, so results reflect the values current at enumeration time. Node kinds not
 * handled here, and null, yield nothing, and duplicates are not removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace IxdaVan {
    internal static class ExpressionScanner {
        /// <summary>
        /// Being an iterator, it does nothing until enumerated and re-evaluates on every
        /// enumeration. Take order.Customer.Name, where both objects notify and order is a captured
        /// local: the customer is yielded first, then order from the recursion, then nothing more,
        /// since order is a closure field and not a property.
        /// </summary>
        public static IEnumerable<INotifyPropertyChanged> EnumerateDependencies(this Expression expression) {
            if (expression is MemberExpression) {
                var member = (MemberExpression) expression;
                if (member.Member is PropertyInfo && member.Expression != null && typeof(INotifyPropertyChanged).GetTypeInfo().IsAssignableFrom(member.Expression.Type.GetTypeInfo())) {
                    // The owner is compiled as a parameterless delegate, so it must not reference
                    // lambda parameters or compiling fails.
                    yield return Expression.Lambda<Func<INotifyPropertyChanged>>(member.Expression).Compile()();
                }
                // The property's declared type is tested, so through covariance a list of some
                // class implementing the interface also qualifies.
                if (member.Member is PropertyInfo && typeof(IEnumerable<INotifyPropertyChanged>).GetTypeInfo().IsAssignableFrom(((PropertyInfo) member.Member).PropertyType.GetTypeInfo())) {
                    // A static property has no owner expression, so GetValue receives null as its
                    // target.
                    var owner = member.Expression == null ? null : Expression.Lambda<Func<object>>(member.Expression).Compile()();
                    // A null collection makes this foreach throw.
                    foreach (var item in (IEnumerable<INotifyPropertyChanged>) ((PropertyInfo) member.Member).GetValue(owner)) {
                        yield return item;
                    }
                }
                // Recursion continues up the owner chain and ends at null or at an unhandled node
                // such as a constant or parameter.
                foreach (var dependency in ExpressionScanner.EnumerateDependencies(member.Expression)) {
                    yield return dependency;
                }
            }
            if (expression is UnaryExpression) {
                var unary = (UnaryExpression) expression;
                foreach (var dependency in ExpressionScanner.EnumerateDependencies(unary.Operand)) {
                    yield return dependency;
                }
            }
            if (expression is BinaryExpression) {
                var binary = (BinaryExpression) expression;
                // Results from the left operand come before the right.
                foreach (var dependency in ExpressionScanner.EnumerateDependencies(binary.Left).Concat(ExpressionScanner.EnumerateDependencies(binary.Right))) {
                    yield return dependency;
                }
            }
            if (expression is ConditionalExpression) {
                var conditional = (ConditionalExpression) expression;
                foreach (var dependency in ExpressionScanner.EnumerateDependencies(conditional.Test).Concat(ExpressionScanner.EnumerateDependencies(conditional.IfTrue)).Concat(ExpressionScanner.EnumerateDependencies(conditional.IfFalse))) {
                    yield return dependency;
                }
            }
            if (expression is BlockExpression) {
                var block = (BlockExpression) expression;
                foreach (var dependency in block.Expressions.SelectMany(ExpressionScanner.EnumerateDependencies)) {
                    yield return dependency;
                }
            }
            if (expression is NewArrayExpression) {
                var newArray = (NewArrayExpression) expression;
                foreach (var dependency in newArray.Expressions.SelectMany(ExpressionScanner.EnumerateDependencies)) {
                    yield return dependency;
                }
            }
            // Only the indexed object is searched, not the index arguments.
            if (expression is IndexExpression) {
                var index = (IndexExpression) expression;
                foreach (var dependency in ExpressionScanner.EnumerateDependencies(index.Object)) {
                    yield return dependency;
                }
            }
            if (expression is LoopExpression) {
                var loop = (LoopExpression) expression;
                foreach (var dependency in ExpressionScanner.EnumerateDependencies(loop.Body)) {
                    yield return dependency;
                }
            }
            if (expression is MethodCallExpression) {
                var call = (MethodCallExpression) expression;
                // A static call has a null Object, which contributes nothing; the instance comes
                // before the arguments.
                foreach (var dependency in ExpressionScanner.EnumerateDependencies(call.Object).Concat(call.Arguments.SelectMany(ExpressionScanner.EnumerateDependencies))) {
                    yield return dependency;
                }
            }
            if (expression is SwitchExpression) {
                var switchExpression = (SwitchExpression) expression;
                // Order is switch value, default body, case bodies, then case test values.
                foreach (var dependency in ExpressionScanner.EnumerateDependencies(switchExpression.SwitchValue).Concat(ExpressionScanner.EnumerateDependencies(switchExpression.DefaultBody)).Concat(switchExpression.Cases.SelectMany(c => ExpressionScanner.EnumerateDependencies(c.Body))).Concat(switchExpression.Cases.SelectMany(c => c.TestValues.SelectMany(ExpressionScanner.EnumerateDependencies)))) {
                    yield return dependency;
                }
            }
            if (expression is TryExpression) {
                var tryExpression = (TryExpression) expression;
                // Body, fault and finally are searched in that order.
                foreach (var dependency in ExpressionScanner.EnumerateDependencies(tryExpression.Body).Concat(ExpressionScanner.EnumerateDependencies(tryExpression.Fault)).Concat(ExpressionScanner.EnumerateDependencies(tryExpression.Finally))) {
                    yield return dependency;
                }
            }
        }
    }
}
