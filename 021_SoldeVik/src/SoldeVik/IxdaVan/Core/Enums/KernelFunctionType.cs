namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KernelFunctionType Enum

    /// <summary>
    /// Types of kernel functions
    /// </summary>
    [Serializable]
    public enum KernelFunctionType
    {
        /// <summary>
        /// No kernel is 0, so an unset value of this type applies no kernel. It uses the shared
        /// SoldeVik_NoAction icon.
        /// </summary>
        [IconResourceKey("SoldeVik_NoAction")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KernelFunctionType_NONE_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KernelFunctionType_NONE")]
        NONE = 0,
        /// <summary>
        /// Quartic is the only kernel shape listed. A new kernel should take the next number so
        /// that saved settings still mean the same thing.
        /// </summary>
        [IconResourceKey("SoldeVik_Density_KernelFunction_Quartic")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KernelFunctionType_QUARTIC_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KernelFunctionType_QUARTIC")]
        QUARTIC = 1,
    }

    #endregion KernelFunctionType Enum
}
