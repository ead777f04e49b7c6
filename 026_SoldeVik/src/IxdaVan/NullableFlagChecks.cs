/*
 * Reports on the host ArcGIS environment: two opposite checks of the nullable 64-bit-install flag,
 * where a missing value counts as not set, and a check of whether an edit session is open.
 */
using ESRI.ArcGIS.Editor;

namespace IxdaVan
{
    internal static class NullableFlagChecks
    {
        public static bool IsFlagNotSet()
        {
            var flag = EnvironmentReports.ArcGisReport.Is64BitInstall;
            if (flag == null || !flag.Value)
            {
                return true;
            }
            return false;
        }

        public static bool IsFlagSet()
        {
            var flag = EnvironmentReports.ArcGisReport.Is64BitInstall;
            if (flag == null || !flag.Value)
            {
                return false;
            }
            return true;
        }

        public static bool IsEditInProgress()
        {
            var editor = SoldeVik.Utils.AL.ArcGisUtils.FindEditorExtension(null);
            // Any edit state other than not editing, such as editing or edit-unfocused, counts as
            // an edit in progress.
            return (editor.EditState != esriEditState.esriStateNotEditing);
        }
    }
}
