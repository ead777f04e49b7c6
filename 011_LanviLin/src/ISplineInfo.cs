using PelneLio;
using PelneLio.Transformation;
using PelneLio.Approximation;
using Bravania.Matrices;

namespace LanviLin
{
    /// <summary>
    /// The main interface to spline design.
    /// </summary>
    /// <remarks>
    /// <see cref="SplineFactory"/>
    /// </remarks>
	public interface ISplineInfo : IApproximatorInfo
	{
        /// <summary>
        /// Specifies whether this <b>ISplineInfo</b> can be passed as a parameter to <see cref="SplineFactory.Create"/>.
        /// </summary>
        bool IsSplineFactorySupported { get; }
	}
}
