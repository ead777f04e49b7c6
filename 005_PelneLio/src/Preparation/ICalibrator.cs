using System;
using PelneLio.Transformation;

namespace PelneLio.Preparation
{
  /// <summary>Represents a mapping which can map <see cref="System.Object"/> values into a real field (see
  /// <see cref="System.Double"/>)</summary>
  /// <remarks><para>Use that interface only if speed of conversion to double is not needed because
  /// calculated double value arguments then must be boxed.
  /// Therefore use <see cref="IRealCalibrator"/> interface and its implementing classes that work with double
  /// values and thus are faster.</para>
  /// <para>For example, typical use of such interface for statistical and numerical data preparation is conversion
  /// of nominal data (usually strings) to numbers.</para>
  /// <para>An implementation of this interface (as well as of IRealCalibrator and ICategoryCalibrator) is free to
  /// map both integer and real domains for the given domain.</para>
  /// <para>In the common case, inverted mapping (if available, see <see cref="IRealCalibrator.BackCalibrate"/>)
  /// can be used just before saving the resulting tables so that the result may be presented in the original domain.
  /// That property is used in particular by <see cref="NominalCalibrator"/>, a general-purpose mapping for nominal
  /// data.</para></remarks>
  public interface ICalibrator
  {
    /// <summary>Maps a given data object into a real value.</summary>
    /// <param name="v">The data object to be mapped.</param>
    double CalibrateObject(object v);
  }

  /// <summary>Represents a mapping which can map <see cref="System.Double"/> values into a another
  /// real field (see <see cref="System.Double"/>)</summary>
  /// <remarks><para>For example, typical use of such interface for statistical and numerical data preparation is
  /// linear scaling of numeric data.</para>
  /// <para>An implementation of this interface (as well as of ICalibrator and ICategoryCalibrator) is free to map
  /// both integer and real domains for the given domain.</para>
  /// <para>Any <see cref="IRealCalibrator"/> object can be casted into an <see cref="ICalibrator"/> object,
  /// but not vice versa.</para></remarks>
  public interface IRealCalibrator: ICalibrator
  {
    /// <summary>Maps a given double value into a real value.</summary>
    /// <param name="v">The double to be mapped.</param>
    double Calibrate(double v);

    /// <summary>Maps a given mapped double value into an original one.</summary>
    /// <param name="v">Mapped double to be mapped back.</param>
    /// <remarks><para>Can be called only after mapping via <see cref="Calibrate"/> method has been performed at
    /// least one time.</para>
    /// <para>May of may not (throwing an exception in that last case) perform a back mapping because it can be
    /// impossible for some implementations of this interface (in particular, for
    /// <see cref="NominalCalibrator"/> if <see cref="NominalCalibrator.CloneSearchMode"/>. <see cref="NominalCalibrator.Mode"/>
    /// is true, that indicates a real impossibility to do this task).</para></remarks>
    double BackCalibrate(double v);
  }
}
