/*
 * Detects GPX data in two ways. A path or URI is accepted when its normalized form has a gpx
 * extension and the root XML element is named gpx. A feature class is accepted when its workspace
 * factory's class ID matches the GPX plug-in data source ID.
 */
using ESRI.ArcGIS.Geodatabase;
using System;
using System.IO;
using System.Xml;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.Utils.AL
{
    public static class GpxUtils
    {
        public static bool IsGpx(string uri)
        {
            try
            {
                string str = UriUtilities.Normalize(uri);
                if (string.IsNullOrEmpty(str))
                    return false;

                if (!FileExtensions.Equals(Path.GetExtension(str), "gpx"))
                    return false;

                // The original uri is opened here, not the normalized string, and any read or
                // parse failure falls to the catch and returns false.
                using (XmlReader reader = XmlReader.Create(uri))
                {
                    if (reader.MoveToContent() != XmlNodeType.Element)
                        return false;

                    return reader.Name.ToLower() == "gpx";
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool IsGpx(this IFeatureClass featureClass)
        {
            // A null or non-dataset feature class, or a missing workspace or factory, yields false
            // instead of throwing.
            IDataset dataset = featureClass as IDataset;

            if (dataset is null)
                return false;

            IWorkspace workspace = dataset.Workspace;

            if (workspace is null)
                return false;

            IWorkspaceFactory factory = workspace.WorkspaceFactory;

            if (factory is null)
                return false;

            ESRI.ArcGIS.esriSystem.UID uid = factory.GetClassID();

            return uid?.Compare(UIDUtils.MakeUid(GpxPluginDatasourceUtilities.PluginDatasourceID)) ?? false;
        }

        public static class TypeNames
        {
            public const string FeatureDataset = "GPX Feature Dataset";
            public const string FeatureClass = "GPX Feature Class";
        }
    }
}
