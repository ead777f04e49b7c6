using System;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using ESRI.ArcGIS.Catalog;

namespace SoldeVik.IxdaVan.Tools.Utils
{
    /// <summary>
    /// Provides helper methods for the menu bar and commandbars.
    /// </summary>
    internal static class XtMenuUtilities
    {
        /// <summary>
        /// Get an ICommand from ArcMap.
        /// </summary>
        /// <param name="guid">The GUID for the requested command.</param>
        /// <returns>The ICommand.</returns>
        public static ICommand GetCommand(Guid guid)
        {
            return FindArcGISCommandItemByGuid(guid).Command;
        }

        /// <summary>
        /// Adds the command to the stored collection.
        /// </summary>
        /// <param name="guid">The GUID ID of the command.</param>
        public static void AddCommandItem(Guid guid)
        {
        }

        /// <summary>
        /// Finds the Guid in ArcGIS.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        /// <remarks>
        /// This approach is faster than enumerating since the ArcGIS COM API provides a method for us!
        /// </remarks>
        public static ICommandItem FindArcGISCommandItemByGuid(Guid guid, int subtype = 0)
        {
            try
            {
                IApplication app = ArcGisUtils.Application;
                UIDClass uid = new UIDClass
                {
                    Value = guid.ToString(global::IxdaVan.StringLookup.Decrypt("", 59038)),
                    SubType = subtype
                };
                var commandBars = app.Document.CommandBars;
                var item = commandBars.Find(uid, false, false);
                return item;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, string.Format(global::IxdaVan.StringLookup.Decrypt("", 61171), guid));
            }

            return null;
        }

        /// <summary>
        /// Gets a command item model for the arc gis command.
        /// </summary>
        /// <param name="guid">The GUID</param>
        /// <param name="subtype">The subtype (default is 0)</param>
        /// <returns>The CommandItemModel.</returns>
        public static CommandItemModel GetCommandItemModel(Guid guid, int subtype = 0)
        {
            return new CommandItemModel(FindArcGISCommandItemByGuid(guid, subtype));
        }
    }
}
