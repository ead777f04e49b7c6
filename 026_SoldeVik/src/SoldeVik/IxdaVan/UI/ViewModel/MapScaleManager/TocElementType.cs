/*
 * Three kinds of TOC entry: group layer, feature layer or label class.
 */
using System;

namespace SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager
{
    [Serializable]
    public enum TocElementType
    {
        GroupLayer,
        FeatureLayer,
        LabelClass
    }
}
