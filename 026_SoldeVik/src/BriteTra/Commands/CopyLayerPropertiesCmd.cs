/*
 * Lets the user choose property mappings in a dialog and applies them to the feature layer
 * currently selected in ArcMap. The command is enabled only while the document's selected layer is
 * a feature layer. DoExecute seeds the dialog from the shared PropertyMappingCollection singleton
 * and saves that singleton when the user confirms. It then passes the chosen mappings and the
 * still-selected layer to the singleton's DoMapping.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.Utils.UI;
using System.Windows.Forms;
using System.Collections.Generic;
using SoldeVik.Utils.Logging;
using BriteTra.UI.Dialogs;

namespace BriteTra.Commands
{
    /// <summary>
    /// 拷贝图层属性命令类
    /// </summary>
    [ProgId("BriteTra.Commands.CopyLayerPropertiesCmd")]
    [Guid("3139a621-de3f-4fdd-b41e-2ab9ed04d466")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class CopyLayerPropertiesCmd : SoldeVik.Common.SoldeVikBaseCommand
    {
        /// <summary>
        /// Holds the same text that the constructor assigns to _name, so the two must be changed
        /// together.
        /// </summary>
        public const string _Name = "SoldeVik_CopyLayerPropertiesCmd";

        #region Class Constructor

        /// <summary>
        /// 初始化 CopyLayerPropertiesCmd 类的新实例
        /// </summary>
        public CopyLayerPropertiesCmd()
        {
            _name = "SoldeVik_CopyLayerPropertiesCmd";
            _caption = Resources.Resource.CopyLayerPropertiesCmd_Caption;
            _toolTip = Resources.Resource.CopyLayerPropertiesCmd_ToolTip;
            _message = Resources.Resource.CopyLayerPropertiesCmd_Message;

            // The toolbar image comes from the project's embedded resources, not from the Resource
            // string table used for the texts above.
            _bitmap = BriteTra.Properties.Resources.dbq;
        }

        #endregion

        #region Overriden Class Methods

        /// <summary>
        /// 获取一个值，指示此命令是否已启用。
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (base.Application == null)
                {
                    return false;
                }
                IMxDocument doc = base.Application.Document as IMxDocument;
                // The `as` cast gives null when the document is not an IMxDocument, which disables
                // the command instead of throwing.
                return doc != null && doc.SelectedLayer is IFeatureLayer;
            }
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        protected override void DoExecute()
        {
            if (base.Application == null)
            {
                return;
            }
            ICollection<PropertyMapping> mappingsResult = null;
            DialogResult result;
            using (var form = new CopyLayerPropertiesForm())
            {
                // The form receives a new list built from the singleton's current entries, not the
                // singleton itself.
                form.Mappings = new List<PropertyMapping>(PropertyMappingCollection.Instance);
                // The dialog is shown through GuiSettingsManager under the key
                // "CopyLayerPropertiesForm", with base.Owner as its owner window.
                result = GuiSettingsManager.ShowDialog("CopyLayerPropertiesForm", form, base.Owner);
                if (result == DialogResult.OK)
                {
                    mappingsResult = form.MappingsResult;
                    // The collection is saved on every OK, even when MappingsResult comes back
                    // empty.
                    PropertyMappingCollection.Instance.Save();
                }
            }
            // mappingsResult stays null when the dialog was cancelled; an empty result also ends
            // the command without touching any layer.
            if (mappingsResult != null && mappingsResult.Count > 0)
            {
                IMxDocument doc = base.Application.Document as IMxDocument;
                if (doc == null)
                {
                    return;
                }
                // The selected layer is read again after the dialog closes; if it is no longer a
                // feature layer, nothing is applied.
                IFeatureLayer featureLayer = doc.SelectedLayer as IFeatureLayer;
                if (featureLayer != null)
                {
                    PropertyMappingCollection.Instance.DoMapping(mappingsResult, featureLayer);
                }
            }
        }

        #endregion
    }
}
