/*
 * Two IScale mappings between scale values and a relative position along a minimum-to-maximum
 * range. LinearScale interpolates values directly; LogarithmicScale interpolates their logarithms
 * in a fixed base, so equal position steps multiply the value by equal ratios. Both reject a
 * minimum above maximum, and GetRelativePosition also rejects values failing
 * XtMapScaleManagerTool.IsScaleInRange.
 */
using System;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager
{
    public sealed class LinearScale : IScale
    {
        /// <summary>
        /// Identity mapping: a linear scale's base space is the value itself.
        /// </summary>
        public double ConvertToScaleBase(double value)
        {
            return value;
        }

        public double ConvertFromScaleBase(double value)
        {
            return value;
        }

        public double GetRelativePosition(double value, double minimum, double maximum)
        {
            if (minimum > maximum)
            {
                throw new ArgumentException(Properties.Resources.Error_MinimumLargerThanMaximum);
            }

            if (!XtMapScaleManagerTool.IsScaleInRange(value, maximum, minimum))
            {
                throw new ArgumentException(Properties.Resources.Error_ValueOutOfRange, nameof(value));
            }
            
            // Example: minimum 1000, maximum 5000, value 2000 gives 1000 / 4000 = 0.25.
            return (value - minimum) / (maximum - minimum);
        }

        public double GetValueByRelativePosition(double position, double minimum, double maximum)
        {
            if (minimum > maximum)
            {
                throw new ArgumentException(Properties.Resources.Error_MinimumLargerThanMaximum);
            }

            // Only negative positions are rejected; a position above 1 is accepted and maps past
            // maximum.
            if (position < 0)
            {
                throw new ArgumentException(Properties.Resources.Error_NegativeNumber, nameof(position));
            }
            
            // Inverse of GetRelativePosition: position 0.25 on 1000 to 5000 gives 1000 + 4000 *
            // 0.25 = 2000.
            return minimum + (maximum - minimum) * position;
        }
    }

    public sealed class LogarithmicScale : IScale
    {
        /// <summary>
        /// Base for both Math.Log and Math.Pow, which makes the two conversions inverses of each
        /// other.
        /// </summary>
        private readonly double _logarithmBase;

        public LogarithmicScale(double logarithmBase)
        {
            _logarithmBase = logarithmBase;
        }

        public double ConvertToScaleBase(double value)
        {
            return Math.Log(value, _logarithmBase);
        }

        public double ConvertFromScaleBase(double value)
        {
            return Math.Pow(_logarithmBase, value);
        }

        public double GetRelativePosition(double value, double minimum, double maximum)
        {
            if (minimum > maximum)
            {
                throw new ArgumentException(Properties.Resources.Error_MinimumLargerThanMaximum);
            }

            var scaleInRange = XtMapScaleManagerTool.IsScaleInRange(value, maximum, minimum);
            if (!scaleInRange)
            {
                throw new ArgumentException(Properties.Resources.Error_ValueOutOfRange, nameof(value));
            }

            // Interpolation happens on logarithms: base 10, range 100 to 10000, value 1000 gives
            // logs 2, 4 and 3, so (3 - 2) / (4 - 2) = 0.5.
            value = Math.Log(value, _logarithmBase);
            maximum = Math.Log(maximum, _logarithmBase);
            minimum = Math.Log(minimum, _logarithmBase);

            return (value - minimum) / (maximum - minimum);
        }

        public double GetValueByRelativePosition(double position, double minimum, double maximum)
        {
            if (minimum > maximum)
            {
                throw new ArgumentException(Properties.Resources.Error_MinimumLargerThanMaximum);
            }

            if (position < 0)
            {
                throw new ArgumentException(Properties.Resources.Error_NegativeNumber, nameof(position));
            }
            
            minimum = Math.Log(minimum, _logarithmBase);
            maximum = Math.Log(maximum, _logarithmBase);

            // The interpolated logarithm is raised back to a value: position 0.5 on 100 to 10000
            // in base 10 gives 10^(2 + 2 * 0.5) = 1000.
            return Math.Pow(_logarithmBase, minimum + (maximum - minimum) * position);
        }
    }
}
