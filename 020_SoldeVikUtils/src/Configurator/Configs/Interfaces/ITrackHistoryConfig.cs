/*
 * Settings contract of five read-write flags: EnableHistory and four flags that each name a kind
 * of change.
 */
namespace SoldeVik.Utils.Configurator.Configs.Interfaces {
    public interface ITrackHistoryConfig : IConfig {
        bool EnableHistory { get; set; }
        bool ChangesInMXD { get; set; }
        bool EditSessions { get; set; }
        bool ChangesInMetadata { get; set; }
        bool ChangesMadeWithIdentifyPro { get; set; }
    }
}
