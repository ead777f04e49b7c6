/*
 * Outcome of a catalog save dialog, covering the catalog, target location, name and replace flag,
 * plus a check on a candidate choice.
 */
using ESRI.ArcGIS.Catalog;

namespace SoldeVik.Common.UI
{
    public interface IGxDialogSaveObjectResult
    {
        IGxCatalog Catalog { get; }

        IGxObject FinalLocation { get; }

        string Name { get; }

        bool ReplacingObject { get; }

        bool Validate(IGxCatalog catalog, IGxObjectFilter filter, IGxObject finalLocation, string name, bool replacingObject);
    }
}
