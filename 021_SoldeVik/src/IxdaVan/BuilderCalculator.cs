/*
 * Two function creators check that a call has the expected argument count and argument types, then
 * wrap their stored combiner delegate and the arguments in a delegate expression node. The
 * argument types come from T1 and T2, or from T1 through T3. T0 is not part of that check.
 */
namespace IxdaVan {

	using System.Collections.Generic;

	using SoldeVik.IxdaVan.Core;

	internal sealed class TwoArgFunctionCreator<T0, T1, T2> : FunctionCreator {
		private readonly BinaryCombiner<T0, T1, T2> context;
		public TwoArgFunctionCreator(BinaryCombiner<T0, T1, T2> context) {
			this.context = context;
		}
		public override XtExpression Create(string funcName, List<XtExpression> args) {
			// The expected types are derived from the generic parameters, so a
			// TwoArgFunctionCreator<double, int, string> accepts only arguments whose types map
			// from int and from string.
			ValidateParameters(funcName, 2, args, new List<ExpressionDataType> { XtExpression.SystemType2Type(typeof(T1)), XtExpression.SystemType2Type(typeof(T2)) });

			return new BinaryDelegateExpression<T0, T1, T2>(this.context, args);
		}
	}
	internal sealed class ThreeArgFunctionCreator<T0, T1, T2, T3> : FunctionCreator {
		private readonly TernaryCombiner<T0, T1, T2, T3> context;
		public ThreeArgFunctionCreator(TernaryCombiner<T0, T1, T2, T3> context) {
			this.context = context;
		}
		public override XtExpression Create(string funcName, List<XtExpression> args) {
			ValidateParameters(funcName, 3, args, new List<ExpressionDataType> { XtExpression.SystemType2Type(typeof(T1)), XtExpression.SystemType2Type(typeof(T2)), XtExpression.SystemType2Type(typeof(T3)) });

			return new TernaryDelegateExpression<T0, T1, T2, T3>(this.context, args);
		}
	}
}
