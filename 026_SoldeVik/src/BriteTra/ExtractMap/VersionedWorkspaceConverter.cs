/*
 * Turns ArcGIS workspace and dataset objects into display strings for WPF bindings, and works in
 * one direction only. The workspace converter reads the DBCLIENT connection property and puts the
 * default version name in front of it when the workspace is versioned. The dataset converter
 * returns a dataset name. The multi-value converter takes a selected index and a
 * workspace-to-layers dictionary, then lists the dataset names of that entry's layers. Each
 * Convert returns an empty string instead of throwing when its input fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ProConnectionString = SoldeVik.Utils.AL.WorkspaceConnectionProperty;

namespace BriteTra.ExtractMap
{
    [ValueConversion(typeof(IWorkspace), typeof(string))]
    public class VersionedWorkspaceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This stays empty when the property lookup throws; if the property is not a string,
            // the as-cast makes it null.
            string result = string.Empty;

            // Add the workspace database name.
            try
            {
                result = ProConnectionString.GetConnectionProperties((IWorkspace)value)
                    .GetProperty("DBCLIENT") as string;
            }
            catch { }

            var versionedWorkspace = value as IVersionedWorkspace;

            // If a default version is present, return the name as <version> @ <workspace>.
            if (versionedWorkspace != null && versionedWorkspace.DefaultVersion != null)
            {
                return versionedWorkspace.DefaultVersion.VersionName + " @ " + result;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    [ValueConversion(typeof(IDataset), typeof(string))]
    public class Dataset2NameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return ((IDataset)value).Name;
            }
            catch
            {
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class WorkspaceDatasetsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The first binding value is the selected position and the second is the
                // dictionary; the position counts through the dictionary's enumeration order, and
                // a negative value means nothing is selected.
                var index = (int)values[0];
                var dic = values[1] as IDictionary<IWorkspace, IList<ILayer>>;
                var feClasses = index < 0
                    ? null
                    : dic?.Values.ElementAt(index).Select(l => SelectVersionedWorkspace.GetDataset(l));

                // Each name is followed by Environment.NewLine, so layers Roads and Parcels give
                // "Roads", newline, "Parcels", newline; Select is lazy, so a bad index or a
                // failing dataset lookup throws here inside the try and yields an empty string.
                return feClasses == null
                    ? string.Empty
                    : feClasses.Aggregate(
                        string.Empty,
                        (resultText, dataset) => resultText + dataset.Name + Environment.NewLine);
            }
            catch { }

            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
