/*
 * Two scopes for input features, All or Selected, with All at value 0 as the default. Their
 * resource keys use the XtFindFeatures_InputFeaturesConstraint_ prefix rather than the enum's own
 * name.
 */
using System;

using SoldeVik.IxdaVan.Core;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.UI.Properties;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    [Serializable]
    public enum XtInputFeaturesConstraintType
    {
        [DisplayNameLocalizable(typeof(Resources), "XtFindFeatures_InputFeaturesConstraint_All_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtFindFeatures_InputFeaturesConstraint_All_Description")]
        All,
        [DisplayNameLocalizable(typeof(Resources), "XtFindFeatures_InputFeaturesConstraint_Selected_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtFindFeatures_InputFeaturesConstraint_Selected_Description")]
        Selected
    }
}
