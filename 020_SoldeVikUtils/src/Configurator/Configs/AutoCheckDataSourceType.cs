/*
 * Lists choices for automatic data source checking, with display names taken from
 * ChangeDatasourcesConfig resource keys.
 */
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    /// <summary>
    /// Values are implicit, 0 to 2 in declaration order, so reordering members changes them.
    /// </summary>
    public enum AutoCheckDataSourceType
    {
        [DisplayNameLocalizable(typeof(Resource), "ChangeDatasourcesConfig_CheckOpenedDocumet_DisplayName")]
        CheckOpenedDocumet,

        [DisplayNameLocalizable(typeof(Resource), "ChangeDatasourcesConfig_ShowFixes_DisplayName")]
        ShowFixes,

        [DisplayNameLocalizable(typeof(Resource), "ChangeDatasourcesConfig_DontCheckDocument_DisplayName")]
        DontCheckDocument
        
    }
}
