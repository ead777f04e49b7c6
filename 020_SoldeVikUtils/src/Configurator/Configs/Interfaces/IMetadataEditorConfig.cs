/*
 * Settings contract holding a metadata standard name, an editor template, a list of template
 * customizer strings and a nested track-history settings object.
 */
using System.Collections.Generic;
using SoldeVik.Utils.Configurator.Configs.Interfaces;

namespace SoldeVik.Utils.Configurator.Configs.Interfaces {
    public interface IMetadataEditorConfig : IConfig {
        string MetadataStandard { get; set; }
        string MetadataEditorTemplate { get; set; }
        List<string> MetadataTemplateCustomizer { get; set; }

        ITrackHistoryConfig TrackHistory { get; set; }
    }
}
