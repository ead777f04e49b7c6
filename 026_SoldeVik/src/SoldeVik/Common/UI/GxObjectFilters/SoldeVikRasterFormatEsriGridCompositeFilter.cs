/*
 * Composite catalog filter for Esri GRID rasters that hands save and name checks to one of its
 * child raster filters, chosen by location type. A folder goes to the GridRasterFilter child; a
 * database goes to the child whose UID matches the class ID of that database's workspace factory.
 * Name and Description return the same fixed label.
 */
using System;
using System.Linq;

using ESRI.ArcGIS.Catalog;

using SoldeVik.Common.UI.GxObjectFilters.Base;
using IxdaVan;

namespace SoldeVik.Common.UI.GxObjectFilters
{
    public sealed class SoldeVikRasterFormatEsriGridCompositeFilter : BaseSoldeVikGxCompositeObjectFilter
    {
        private const string RasterFormatEsri = "Esri GRID";

        /// <summary>
        /// Static, so every instance shares these four child filter objects; the same array goes to
        /// the base class and is searched by the overrides below.
        /// </summary>
        private static readonly IGxObjectFilter[] ChildFilters = new IGxObjectFilter[] {new GridRasterFilter(), new FileGeodatabaseRasterFilter(), new PersonalGeodatabaseRasterFilter(),new SdeRasterFilter()};

        public SoldeVikRasterFormatEsriGridCompositeFilter(): base(ChildFilters)
        {
        }

        public override bool CanSaveObject(IGxObject location, string newObjectName, ref bool objectAlreadyExists)
        {
            var locationAsFolder = location as IGxFolder;
            if (locationAsFolder != null)
            {
                var item = ChildFilters.OfType<GridRasterFilter>().FirstOrDefault();

                if (item != null && item.CanSaveObject(location, newObjectName, ref objectAlreadyExists))
                {
                    // The name must also contain no space: "dem 1" is refused even when the grid
                    // filter accepts it, while "dem_1" passes.
                    return newObjectName.IndexOf(' ') < 0;
                }
            }
            else
            {
                var podWorkspace = location as IGxDatabase;
                if (podWorkspace != null)
                {
                    // Picks the first child whose UID equals the workspace factory class ID and
                    // that is also an IGxObjectFilter; if no child matches, the method falls
                    // through to false.
                    var objectNameChecker = ChildFilters.OfType<IUidProvider>().Where(f => ((ESRI.ArcGIS.esriSystem.IUID)f.Uid).Compare(podWorkspace.WorkspaceName.WorkspaceFactory.GetClassID())).OfType<IGxObjectFilter>().FirstOrDefault();
                    if (objectNameChecker != null)
                    {
                        return objectNameChecker.CanSaveObject(location, newObjectName, ref objectAlreadyExists);
                    }
                }
            }

            // Also reached when the grid filter refuses the name, or when the location is neither
            // a folder nor a database.
            return false;
        }

        /// <summary>
        /// Validate the object name for the location.
        /// </summary>
        /// <param name="finalLocation">The location where the new object should be saved.</param>
        /// <param name="inputName">Input name of the new object.</param>
        /// <param name="validName">New object name</param>
        /// <returns>
        /// Returns <c>True</c> if name is correct, otherwise <c>False</c>.
        /// </returns>
        protected override bool ValidateNameInternal(IGxObject finalLocation, String inputName, out string validName)
        {
            // Set first so that the out value holds the input name unchanged on every path that
            // returns true without delegating.
            validName = inputName;

            var folder = finalLocation as IGxFolder;
            if (folder == null)
            {
                var podWorkspace = finalLocation as IGxDatabase;
                if (podWorkspace != null)
                {
                    // Uses the same UID match as CanSaveObject, but the chosen child must
                    // implement INameValidator.
                    var filter = ChildFilters.OfType<IUidProvider>().Where(
                        f => ((ESRI.ArcGIS.esriSystem.IUID)f.Uid).Compare(podWorkspace.WorkspaceName.WorkspaceFactory.GetClassID())).OfType<INameValidator>().FirstOrDefault();

                    if (filter != null)
                    {
                        return filter.Validate(finalLocation, inputName, out validName);
                    }
                }
            }
            else
            {
                var filter = ChildFilters.OfType<GridRasterFilter>().FirstOrDefault();
                if (filter != null)
                {
                    return filter.Validate(finalLocation, inputName, out validName);
                }
            }

            // Unlike CanSaveObject, a location with no matching child accepts the name as given.
            return true;
        }

        public override String Description
        {
            get { return RasterFormatEsri; }
        }

        public override String Name
        {
            get { return RasterFormatEsri; }
        }
    }
}
