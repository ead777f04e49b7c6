/*
 * Serializable choice of regression method numbered 0 to 4, each with a localizable description
 * key that ends in its member name. LinearRadialConstantTending is 0, so it is the
 * default(RegressionMethod) value.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs {
    [System.Serializable]
    public enum RegressionMethod {
        [DescriptionLocalizable(typeof(Resource), "RegressionMethod_LinearRadialConstantTending")]
        LinearRadialConstantTending = 0,
        [DescriptionLocalizable(typeof(Resource), "RegressionMethod_LinearRadialLinearTending")]
        LinearRadialLinearTending = 1,
        [DescriptionLocalizable(typeof(Resource), "RegressionMethod_QuadraticRadialLinearTending")]
        QuadraticRadialLinearTending = 2,
        [DescriptionLocalizable(typeof(Resource), "RegressionMethod_CubicRadialLinearTending")]
        CubicRadialLinearTending = 3,
        /// <summary>
        /// MultiLinearPositiveDefinite is the one member whose name does not follow the Radial and
        /// Tending pattern.
        /// </summary>
        [DescriptionLocalizable(typeof(Resource), "RegressionMethod_MultiLinearPositiveDefinite")]
        MultiLinearPositiveDefinite = 4
    }
}
