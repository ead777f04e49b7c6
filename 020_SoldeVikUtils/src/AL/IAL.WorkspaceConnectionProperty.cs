/*
 * Holds the key names of ArcGIS workspace connection properties and wraps reads and writes of
 * those properties so that failures come back as null or false instead of exceptions. GetProperty
 * and SetProperty work on any property set, such as the one returned by the
 * GetConnectionProperties extensions for a workspace or a workspace name. Those extensions and
 * HasValidPath throw only for a null receiver and swallow every other exception.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Diagnostics;

namespace SoldeVik.Utils.AL {
    public static class WorkspaceConnectionProperty {
        /// <summary>
        /// Keys meant as the propertyName argument of GetProperty and SetProperty below.
        /// </summary>
        public const string Server = "SERVER";
        public const string Instance = "INSTANCE";
        public const string Database = "DATABASE";
        public const string DbClient = "DBCLIENT";
        public const string Project = "PROJECT_INSTANCE";
        public const string User = "USER";
        public const string Password = "PASSWORD";
        public const string AuthenticationMode = "AUTHENTICATION_MODE";
        public const string Version = "VERSION";
        public const string HistoricalName = "HISTORICAL_NAME";
        public const string HistoricalTimestamp = "HISTORICAL_TIMESTAMP";

        [DebuggerStepThrough]
        public static object GetProperty(IPropertySet connectionProperties, string propertyName) {
            try {
                // Any exception, such as one for an absent key, yields null, so a missing property
                // and a property stored as null look the same to callers.
                return connectionProperties.GetProperty(propertyName);
            } catch (Exception) {
            }
            return null;
        }

        [DebuggerStepThrough]
        public static void SetProperty(IPropertySet connectionProperties, string propertyName, object value) {
            try {
                // Failures are dropped without a trace; a caller that must know whether the value
                // was stored has to read it back with GetProperty.
                connectionProperties.SetProperty(propertyName, value);
            } catch (Exception) {
            }
        }

        [DebuggerHidden]
        public static IPropertySet GetConnectionProperties(this IWorkspace workspace) {
            // Only a null receiver throws; a failure while reading ConnectionProperties returns
            // null instead.
            if (workspace == null) {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("环翪깽餦雽陏똚禅㥦欙㹈愴㤩鬕똁轝慍", 58287));
            }
            try {
                return workspace.ConnectionProperties;
            } catch (Exception) {
            }
            return null;
        }

        [DebuggerHidden]
        public static IPropertySet GetConnectionProperties(this IWorkspaceName workspaceName) {
            if (workspaceName == null) {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("辦胗◽錦踙飪籯錎佨efh哬乎寚돠烤⥆崤毨攜", 62963));
            }
            try {
                return workspaceName.ConnectionProperties;
            } catch (Exception) {
            }
            return null;
        }

        [DebuggerHidden]
        public static bool HasValidPath(this IWorkspaceName workspaceName) {
            if (workspaceName == null) {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.blr("辦胗◽錦踙飪籯錎佨efh哬乎寚돠烤⥆崤毨攜", 62963));
            }
            try {
                // A path counts as valid only if it exists on disk as a directory or a file and
                // the workspace's own factory accepts it; an exception from PathName,
                // WorkspaceFactory or IsWorkspace gives false.
                if ((System.IO.Directory.Exists(workspaceName.PathName) || System.IO.File.Exists(workspaceName.PathName)) && workspaceName.WorkspaceFactory.IsWorkspace(workspaceName.PathName)) {
                    return true;
                }
            } catch (Exception) {
            }
            return false;
        }
    }
}
