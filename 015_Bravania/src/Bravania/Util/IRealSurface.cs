/*
 * A real function of two variables, evaluated through Value.
 */
namespace Bravania.Util {
	public interface IRealSurface {
		double Value(double x, double y);
	}
}
