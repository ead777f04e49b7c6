using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    /// <summary>
    /// Helper methods for feature classes with representations
    /// </summary>
    internal static class RepresentationHelper
    {
        private static IAoInitialize arcgisLicenceInit;
        private static int arcgisLicenceLevel;

        /// <summary>
        /// Checks whether the initialized ArcGIS product is Standard or Advanced.
        /// The product is read once and kept for later calls.
        /// </summary>
        /// <returns>true if the product level is Standard or Advanced; otherwise false.</returns>
        public static bool IsLicensed()
        {
            if (arcgisLicenceInit is null)
            {
                arcgisLicenceInit = new AoInitializeClass();
                arcgisLicenceLevel = (int)arcgisLicenceInit.InitializedProduct();
            }

            if (arcgisLicenceLevel == (int)esriLicenseProductCode.esriLicenseProductCodeStandard)
            {
                return true;
            }

            return arcgisLicenceLevel == (int)esriLicenseProductCode.esriLicenseProductCodeAdvanced;
        }

        /// <summary>
        /// Finds the representation class for a feature class in its own workspace
        /// </summary>
        /// <param name="featureClass">The feature class to check for representation classes.</param>
        /// <param name="representationClassName"></param>
        /// <returns>IRepresentationClass if the class has representations; otherwise null.</returns>
        public static IRepresentationClass GetRepresentationClass(this IFeatureClass featureClass,
            string representationClassName)
        {
            // Get workspace extension
            while (featureClass is not null)
            {
                var featureClassWorkspace = ((IDataset)featureClass).Workspace;

                while ((featureClassWorkspace as IWorkspaceExtensionManager) is { } extensionManager)
                {
                    if (extensionManager.FindExtension(new UIDClass { Value = Constants.ExtensionIDs.RepresentationClassWorkspaceExtensionGuid })
                            is not IRepresentationWorkspaceExtension representationWorkspaceExtension)
                    {
                        return null;
                    }

                    if (!representationWorkspaceExtension.get_FeatureClassHasRepresentations(featureClass))
                    {
                        return null;
                    }

                    var representationClassDatasetName = representationWorkspaceExtension.FindRepresentationName(representationClassName, featureClass);

                    return representationWorkspaceExtension.OpenRepresentationClass(representationClassDatasetName.Name);
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// Finds the dataset name of a representation class by name, ignoring case.
        /// For feature classes only the related representation classes are inspected.
        /// Otherwise search in the whole Workspace.
        /// </summary>
        /// <returns>The dataset name or null if no dataset with the given name is found.</returns>
        public static IDatasetName FindRepresentationName(this IRepresentationWorkspaceExtension extension,
            string datasetName, IFeatureClass featureClass = null)
        {
            return (featureClass is not null ? extension.get_FeatureClassRepresentationNames(featureClass) : extension.RepresentationClassNames)
                .AsEnumerable()
                .FirstOrDefault(d => string.Compare(d.Name, datasetName, StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// Copies all representation classes of fromDataset to the toDataset.
        /// </summary>
        /// <param name="fromDataset">The feature dataset with the representation classes source.</param>
        /// <param name="toDataset">The feature dataset to copy the representation classes to.</param>
        /// <param name="modelFieldsIndex">Fields index in the dataset fields collection from which representation names should be constructed.</param>
        /// <returns>A dictionary of the source representation names and the new names of the classes.</returns>
        public static IDictionary<string, string> CopyRepresentations(IFeatureClass fromDataset, IFeatureClass toDataset, List<int> modelFieldsIndex)
        {
            var resultList = new Dictionary<string, string>();

            if (fromDataset is null || toDataset is null)
            {
                return resultList;
            }
            var fromWorkspace = ((IDataset)fromDataset).Workspace;
            var toWorkspace = ((IDataset)toDataset).Workspace;

            if (fromWorkspace is null ||
                toWorkspace is null)
            {
                return resultList;
            }

            if (!(fromWorkspace is IWorkspaceExtensionManager fromWorkspaceExtensionManager) ||
                !(toWorkspace is IWorkspaceExtensionManager toWorkspaceExtensionManager))
            {
                return resultList;
            }

            var fromWorkspaceExtensionUid = UIDUtils.MakeUid(Constants.ExtensionIDs.RepresentationClassWorkspaceExtensionGuid);

            var representationWorkspaceExtension =
                fromWorkspaceExtensionManager.FindExtension(fromWorkspaceExtensionUid) as IRepresentationWorkspaceExtension;
            var representationToWorkspaceExtension =
                toWorkspaceExtensionManager.FindExtension(fromWorkspaceExtensionUid) as IRepresentationWorkspaceExtension;

            if (representationWorkspaceExtension is null ||
                representationToWorkspaceExtension is null)
            {
                return resultList;
            }

            if (!representationWorkspaceExtension.get_FeatureClassHasRepresentations(fromDataset))
            {
                return resultList;
            }

            foreach (var datasetName in representationWorkspaceExtension.get_FeatureClassRepresentationNames(fromDataset).AsEnumerable())
            {
                try
                {
                    var representationClass = representationWorkspaceExtension.OpenRepresentationClass(datasetName.Name);
                    var newName = ((IDataset)representationClass).Name;
                    var newNameFc = GetRepresentationFeatureName(newName, toWorkspace, representationToWorkspaceExtension);

                    resultList.Add(newName, newNameFc);
                    var ruleIdFieldIndex = representationClass.RuleIDFieldIndex;
                    var ruleIdFieldName = toDataset.Fields.get_Field(modelFieldsIndex.IndexOf(ruleIdFieldIndex)).Name;

                    var overrideFieldIndex = representationClass.OverrideFieldIndex;
                    var overrideFieldName = toDataset.Fields.get_Field(modelFieldsIndex.IndexOf(overrideFieldIndex)).Name;
                    var requireShapeOverride = representationClass.RequireShapeOverride;
                    var representationRules = representationClass.RepresentationRules;
                    var representationOverrideGraphicAttributes = representationClass.GraphicAttributes;

                    representationToWorkspaceExtension.CreateRepresentationClass(toDataset, newNameFc, ruleIdFieldName,
                        overrideFieldName, requireShapeOverride, representationRules, representationOverrideGraphicAttributes);
                } catch (Exception ex)
                {
                    Logger.Error(ex, "Copying representation classes");
                }
            }

            return resultList;
        }

        /// <summary>
        /// Generates a feature class new name based on a representation dataset name so it fits with the maximum number of characters of a feature class name <see cref="WorkspaceExtensions.GetMaxFeatureClassNameLength"/>.
        /// A numbered suffix is added while the name is already used in the workspace.
        /// <returns>The new name</returns>
        /// </summary>
        private static string GetRepresentationFeatureName(string representationName, IWorkspace workspace,
            IRepresentationWorkspaceExtension returnWorkspaceExtension)
        {
            var newNameFc = representationName;
            var baseName = representationName;

            var maxLength = workspace.GetMaxFeatureClassNameLength();

            if (representationName.Length > maxLength)
                newNameFc = baseName = representationName.Substring(0, maxLength);

            var randomIndex = 0;

            while (FindRepresentationName(returnWorkspaceExtension, newNameFc) is not null)
            {
                var suffix = "_" + randomIndex;
                var candidate = baseName + suffix;

                if (candidate.Length > maxLength)
                    baseName = candidate.Substring(0, maxLength - suffix.Length);

                newNameFc = baseName + suffix;
                randomIndex++;
            }

            return newNameFc;
        }
    }
}
