/*
 * Turns the definition query of the feature layer selected in the table of contents on or off. The
 * work is delegated to a DefinitionQueryToggler created in OnCreate. Checked, Enabled and
 * DoExecute use it, so OnCreate must run before any of them.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using SoldeVik.Common;
using BriteTra.Properties;
using BriteTra.Resources;

namespace BriteTra.Commands
{
    [ProgId("BriteTra.Commands.ToggleDefinitionQueryCmd")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("7594B987-17C0-4896-BCA2-9113B932647F")]
    [ComVisible(true)]
    public sealed class ToggleDefinitionQueryCmd : SoldeVikBaseCommand
    {
        public const string _NAME = "SoldeVik_ToggleDefinitionQueryCmd";

        private DefinitionQueryToggler _toggler;

        public ToggleDefinitionQueryCmd()
        {
            _name = _NAME;
            _caption = Resource.ToggleDefinitionQueryCmd_Caption;
            _toolTip = Resource.ToggleDefinitionQueryCmd_Tooltip;
            _message = Resource.ToggleDefinitionQueryCmd_Message;
            _bitmap = Properties.Resources.toggle_definition_query_s;
        }

        /// <summary>
        /// Resolves to null when no layer is selected or the selected layer is not a feature layer.
        /// </summary>
        private IFeatureLayer _targetFeatureLayer
        {
            get
            {
                var doc = Application.Document as IMxDocument;
                if (doc == null)
                    return null;

                return doc.SelectedLayer as IFeatureLayer;
            }
        }

        /// <summary>
        /// Shows as checked when the layer's definition query extension has an active entry
        /// (CurrentIndex of 0 or more). A layer without the extension is checked when it has a
        /// definition expression.
        /// </summary>
        public override bool Checked
        {
            get
            {
                IFeatureLayer featureLayer = _targetFeatureLayer;
                if (_toggler.IsSupportedLayer(featureLayer))
                {
                    BriteTra.DefinitionQuery.DefinitionQueryExtension ext;
                    if (_toggler.TryGetExtension(featureLayer, out ext))
                        return ext.CurrentIndex >= 0;
                    return _toggler.HasDefinitionExpression(featureLayer);
                }
                return false;
            }
        }

        /// <summary>
        /// Enabled when the extension holds at least one stored query. Without the extension, the
        /// layer must currently have a definition expression.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                IFeatureLayer featureLayer = _targetFeatureLayer;
                if (_toggler.IsSupportedLayer(featureLayer))
                {
                    BriteTra.DefinitionQuery.DefinitionQueryExtension ext;
                    if (_toggler.TryGetExtension(featureLayer, out ext))
                        return ext.Count > 0;
                    return _toggler.HasDefinitionExpression(featureLayer);
                }
                return false;
            }
        }

        protected override void OnCreate()
        {
            _toggler = new DefinitionQueryToggler(Application);
        }

        /// <summary>
        /// The check is repeated here because the selected layer may have changed since Enabled was
        /// evaluated.
        /// </summary>
        protected override void DoExecute()
        {
            IFeatureLayer featureLayer = _targetFeatureLayer;
            if (featureLayer == null || !_toggler.IsSupportedLayer(featureLayer))
                return;
            _toggler.Toggle(featureLayer);
        }
    }
}
