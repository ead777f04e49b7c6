using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    /// <summary>
    /// Helpers for acting on the map view.
    /// </summary>
    internal static class ViewHelpers
    {
        /// <summary>
        /// Flash a feature on the screen display of the given view.
        /// </summary>
        /// <param name="activeView"></param>
        /// <param name="feature"></param>
        public static void FlashFeature(IActiveView activeView, IFeature feature)
        {
            try
            {
                IFeatureIdentifyObj featureIdentify = new FeatureIdentifyObjectClass();
                featureIdentify.Feature = feature;
                IIdentifyObj identifyObj = featureIdentify as IIdentifyObj;
                if (identifyObj != null)
                    identifyObj.Flash(activeView.ScreenDisplay);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zoom the application's active view to the given shapes.
        /// </summary>
        /// <param name="application"></param>
        /// <param name="shapes"></param>
        public static void RunHookActions(IApplication application, object[] shapes)
        {
            IHookHelper hookHelper = null;
            try
            {
                hookHelper = new HookHelperClass();
                hookHelper.Hook = application;
                if (hookHelper.ActiveView == null)
                    hookHelper = null;
            }
            catch
            {
                hookHelper = null;
            }

            IArray array = new ArrayClass();
            foreach (object shape in shapes)
                array.Add(shape);

            IHookActions hookActions = hookHelper as IHookActions;
            if (hookActions == null)
                return;

            if (hookActions.get_ActionSupportedOnMultiple(array, esriHookActions.esriHookActionsZoom))
                hookActions.DoActionOnMultiple(array, esriHookActions.esriHookActionsZoom);
        }
    }
}
