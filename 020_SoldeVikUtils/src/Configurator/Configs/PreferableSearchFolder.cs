/*
 * Folder search preferences numbered 0 to 2, each with a localizable display name whose key starts
 * with ChangeDatasourcesConfig. OriginalAndDocumentFolders is 0 and is therefore the default
 * value.
 */
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs {
    public enum PreferableSearchFolder {
        [DisplayNameLocalizable(typeof(Resource), "ChangeDatasourcesConfig_OriginalAndDocumentFolders_DisplayName")]
        OriginalAndDocumentFolders = 0,
        [DisplayNameLocalizable(typeof(Resource), "ChangeDatasourcesConfig_DocumentFolder_DisplayName")]
        DocumentFolder = 1,
        [DisplayNameLocalizable(typeof(Resource), "ChangeDatasourcesConfig_OriginalFolder_DisplayName")]
        OriginalFolder = 2
    }
}
