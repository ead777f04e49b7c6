/*
 * A real function of one variable, evaluated through Value.
 */
namespace Bravania.Util {
	public interface IRealFunction {
		double Value(double x);
	}
}
