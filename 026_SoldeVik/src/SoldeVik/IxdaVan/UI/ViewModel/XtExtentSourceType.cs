/*
 * Six sources an extent can be taken from: a custom value, the map's full or current extent, a
 * layer or dataset, all graphics, or selected graphics. Custom is value 0, so it is what an
 * unassigned field of this type holds. Each member carries localizable display-name and
 * description keys in Resources.
 */
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public enum XtExtentSourceType
    {
        [DisplayNameLocalizable(typeof(Resources), "XtExtentSourceType_Custom_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExtentSourceType_Custom_Description")]
        Custom,
        [DisplayNameLocalizable(typeof(Resources), "XtExtentSourceType_MapFull_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExtentSourceType_MapFull_Description")]
        MapFull,
        [DisplayNameLocalizable(typeof(Resources), "XtExtentSourceType_MapCurrent_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExtentSourceType_MapCurrent_Description")]
        MapCurrent,
        [DisplayNameLocalizable(typeof(Resources), "XtExtentSourceType_LayerOrDataset_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExtentSourceType_LayerOrDataset_Description")]
        LayerOrDataset,
        [DisplayNameLocalizable(typeof(Resources), "XtExtentSourceType_Graphics_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExtentSourceType_Graphics_Description")]
        Graphics,
        /// <summary>
        /// The keys follow the pattern XtExtentSourceType_ plus the member name plus _DisplayName
        /// or _Description, and a new member would take the same pattern.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resources), "XtExtentSourceType_SelectedGraphics_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExtentSourceType_SelectedGraphics_Description")]
        SelectedGraphics
    }
}
