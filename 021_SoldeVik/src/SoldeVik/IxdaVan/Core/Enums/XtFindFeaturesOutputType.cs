/*
 * Lists seven output modes for a find-features result. Some act on the current selection (new,
 * add, remove, subset, symmetric difference) and others create a selection layer or a new feature
 * class. Each member pairs a _DisplayName key with a _Description key from EnumRes.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum XtFindFeaturesOutputType
    {
        /// <summary>
        /// NewSelection is value 0 and the default. The others follow by position up to
        /// CreateNewFeatureClass = 6.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_NewSelection_DisplayName"), DescriptionLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_NewSelection_Description")]
        NewSelection,
        [DisplayNameLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_AddToCurrentSelection_DisplayName"), DescriptionLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_AddToCurrentSelection_Description")]
        AddToCurrentSelection,
        [DisplayNameLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_RemoveFromCurrentSelection_DisplayName"), DescriptionLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_RemoveFromCurrentSelection_Description")]
        RemoveFromCurrentSelection,
        [DisplayNameLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_SelectSubsetFromCurrentSelection_DisplayName"), DescriptionLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_SelectSubsetFromCurrentSelection_Description")]
        SelectSubsetFromCurrentSelection,
        [DisplayNameLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_SymmetricDifferenceWithCurrentSelection_DisplayName"), DescriptionLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_SymmetricDifferenceWithCurrentSelection_Description")]
        SymmetricDifferenceWithCurrentSelection,
        /// <summary>
        /// CreateSelectionLayer is 5 and CreateNewFeatureClass is 6. Adding members after the last
        /// one keeps all existing numbers stable, while inserting one earlier renumbers everything
        /// below it.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_CreateSelectionLayer_DisplayName"), DescriptionLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_CreateSelectionLayer_Description")]
        CreateSelectionLayer,
        [DisplayNameLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_CreateNewFeatureClass_DisplayName"), DescriptionLocalizable(typeof(EnumRes), "XtFindFeaturesOutputType_CreateNewFeatureClass_Description")]
        CreateNewFeatureClass
    }
}
