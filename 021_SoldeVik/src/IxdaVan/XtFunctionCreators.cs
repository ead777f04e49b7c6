/*
 * Adapts plain delegates into expression nodes, so that functions taking zero to three arguments
 * can run inside an expression tree. Each node evaluates its child expressions against the current
 * row and returns null if any child yields null. Otherwise it converts each child value to the
 * delegate's parameter type with ChangeType and calls the delegate. A node reports its type by
 * mapping TResult through SystemType2Type. The creator classes check the argument count and types
 * with ValidateParameters before building a node, so each node receives an argument list that
 * already matches its arity.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
    /// <summary>
    /// Ignores the row and the wrap flag, and calls the delegate afresh on every Calculate, so its
    /// result is never cached.
    /// </summary>
    internal sealed class ZeroArgDelegateExpression<TResult> : XtExpression
    {
        ValueFactory<TResult> func;

        public ZeroArgDelegateExpression(ValueFactory<TResult> func)
        {
            this.func = func;
        }

        public override object Calculate(IXtRow row, bool wrap)
        {
            return func();
        }

        public override ExpressionDataType ExprType()
        {
            return XtExpression.SystemType2Type(typeof(TResult));
        }
    }

    internal sealed class UnaryDelegateExpression<TResult, TP0> : XtExpression
    {
        ValueConverter<TResult, TP0> func;
        /// <summary>
        /// The argument list handed over by the creator, held by reference rather than copied; only
        /// index 0 is read.
        /// </summary>
        List<XtExpression> exprs;

        public UnaryDelegateExpression(ValueConverter<TResult, TP0> func, List<XtExpression> paras)
        {
            this.func = func;
            this.exprs = paras;
        }

        public override object Calculate(IXtRow row, bool wrap)
        {
            TP0 res;
            // Only a real null short-circuits here; DBNull.Value from a field passes on to
            // ChangeType.
            object obj = exprs[0].Calculate(row, wrap);
            if (obj == null) return null;
            res = ChangeType<TP0>(obj);
            return func(res);
        }

        public override ExpressionDataType ExprType()
        {
            return XtExpression.SystemType2Type(typeof(TResult));
        }
    }

    internal sealed class BinaryDelegateExpression<TResult, TP0, TP1> : XtExpression
    {
        BinaryCombiner<TResult, TP0, TP1> func;
        List<XtExpression> exprs;

        public BinaryDelegateExpression(BinaryCombiner<TResult, TP0, TP1> func, List<XtExpression> paras)
        {
            this.func = func;
            this.exprs = paras;
        }

        public override object Calculate(IXtRow row, bool wrap)
        {
            object one, two;
            TP0 res1;
            TP1 res2;

            // Both arguments are evaluated before the null test, so the second is computed even
            // when the first is null.
            one = exprs[0].Calculate(row, wrap);
            two = exprs[1].Calculate(row, wrap);
            if (one == null || two == null) return null;
            res1 = ChangeType<TP0>(one);
            res2 = ChangeType<TP1>(two);
            return func(res1, res2);
        }

        public override ExpressionDataType ExprType()
        {
            return XtExpression.SystemType2Type(typeof(TResult));
        }
    }

    internal sealed class TernaryDelegateExpression<TResult, TP0, TP1, TP2> : XtExpression
    {
        TernaryCombiner<TResult, TP0, TP1, TP2> func;
        List<XtExpression> exprs;

        public TernaryDelegateExpression(TernaryCombiner<TResult, TP0, TP1, TP2> func, List<XtExpression> paras)
        {
            this.func = func;
            this.exprs = paras;
        }

        public override object Calculate(IXtRow row, bool wrap)
        {
            object one, two, three;
            TP0 res1; TP1 res2; TP2 res3;

            // All three children are evaluated in order before the null check, and a null from any
            // one of them makes the whole call return null.
            one = exprs[0].Calculate(row, wrap);
            two = exprs[1].Calculate(row, wrap);
            three = exprs[2].Calculate(row, wrap);
            if (one == null || two == null || three == null) return null;
            res1 = ChangeType<TP0>(one);
            res2 = ChangeType<TP1>(two);
            res3 = ChangeType<TP2>(three);
            return func(res1, res2, res3);
        }

        public override ExpressionDataType ExprType()
        {
            return XtExpression.SystemType2Type(typeof(TResult));
        }
    }

    internal sealed class ZeroArgFunctionCreator<TResult> : FunctionCreator
    {
        ValueFactory<TResult> func;

        public ZeroArgFunctionCreator(ValueFactory<TResult> func)
        {
            this.func = func;
        }

        public override XtExpression Create(string funcName, List<XtExpression> args)
        {
            // Passing null as the type list is allowed, because ValidateParameters reads that list
            // only when the expected count is above zero.
            ValidateParameters(funcName, 0, args, null);
            return new ZeroArgDelegateExpression<TResult>(func);
        }
    }

    internal sealed class UnaryFunctionCreator<TResult, TP0> : FunctionCreator
    {
        ValueConverter<TResult, TP0> func;

        public UnaryFunctionCreator(ValueConverter<TResult, TP0> func)
        {
            this.func = func;
        }

        public override XtExpression Create(string funcName, List<XtExpression> args)
        {
            // The argument's type must equal TP0's mapping exactly; being convertible is not
            // enough. With TP0 double, the argument must report Numeric, and a String argument
            // throws. A TP0 outside the mapping table, such as float, maps to Unknown.
            ValidateParameters(funcName, 1, args, new List<ExpressionDataType>() { XtExpression.SystemType2Type(typeof(TP0)) });
            return new UnaryDelegateExpression<TResult, TP0>(func, args);
        }
    }
}
