/*
 * Settings contract pairing a read-write OpenAttributeTableMode with a read-write
 * DrawFeatureImageMode.
 */
using SoldeVik.Utils.Configurator.Configs.Interfaces;


namespace SoldeVik.Utils.Configurator.Configs.Interfaces
{
    public interface IOpenAttributeTable : IConfig
    {
        OpenAttributeTableMode OpenAttributeTableMode { get; set; }
        DrawFeatureImageMode DrawFeatureImageMode { get; set; }
    }
}
