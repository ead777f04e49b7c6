/*
 * Registers a simple tool in the components customization group and exposes two settings, the
 * attribute table open mode and the feature image drawing mode, as properties that hold no state
 * of their own but read and write the shared Configs.Instance.OpenAttributeTable object, so a
 * change made through the tool is seen by every other reader of that configuration.
 */
using System.Windows.Forms;
using global::ESRI.ArcGIS.Geodatabase;
using global::ESRI.ArcGIS.Framework;
using global::ESRI.ArcGIS.esriSystem;


using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Interfaces;
using SoldeVik.IxdaVan.Tools.Customization;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Open the Attribute Table Tool.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, RegistryKey = "OpenTable")]
    sealed class XtOpenAttributeTableTool : XtBaseSimpleTool
    {
        #region //////////// Constructor /////////////
        /// <summary>
        /// Initializes a new instance of <see cref="XtOpenAttributeTableTool"/> class.
        /// </summary>
        public XtOpenAttributeTableTool() : base("")
        {
        }
        #endregion

        #region //////// Customizable Properties ////////
        /// <summary>
        /// The attribute pairs this property with the registry key DefaultOpenTableMode and a
        /// default of Auto.
        /// </summary>
        [XtCustomizableProperty(OpenAttributeTableMode.Auto, RegistryKey = "DefaultOpenTableMode")]
        public OpenAttributeTableMode OpenAttributeTableMode
        {
            // Reads the shared setting on each call rather than a stored copy.
            get { return Configs.Instance.OpenAttributeTable.OpenAttributeTableMode; }
            set { Configs.Instance.OpenAttributeTable.OpenAttributeTableMode = value; }
        }

        /// <summary>
        /// Defaults to ControlledTables under the registry key DrawFeatureImageMode.
        /// </summary>
        [XtCustomizableProperty(DrawFeatureImageMode.ControlledTables, RegistryKey = "DrawFeatureImageMode")]
        public DrawFeatureImageMode DrawFeatureImageMode
        {
            get { return Configs.Instance.OpenAttributeTable.DrawFeatureImageMode; }
            set { Configs.Instance.OpenAttributeTable.DrawFeatureImageMode = value; }
        }
        #endregion

    }
}
