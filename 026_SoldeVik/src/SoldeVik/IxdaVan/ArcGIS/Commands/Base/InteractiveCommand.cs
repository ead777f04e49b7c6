/*
 * Base class for editing commands that act on the current map selection. OnClick records usage and
 * statistics, then returns early if the extension helper is missing, the license check fails or
 * Check rejects the selection. Otherwise it sets the cursor and status bar and calls DoExecute.
 * The statistics properties are released in a finally block on every path. Enabled is true only
 * while an edit session with a workspace is active.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Editor;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.Utils.AL;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Statistics;
using ESRI.ArcGIS.Framework;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.Commands.Base
{
    public abstract class InteractiveCommand : SoldeVikPaidCommand
    {
        /// <summary>
        /// The default accepts every geometry type, and subclasses narrow it by overriding
        /// GeometryType.
        /// </summary>
        readonly XtGeometryType geomType = XtGeometryType.All;
        private IEditor editor;

        protected virtual XtGeometryType GeometryType
        {
            get
            {
                return geomType;
            }
        }

        /// <summary>
        /// The resource keys come from the name, so "Merge" reads "Merge_Description" and
        /// "Merge_Caption". The tooltip reuses the caption.
        /// </summary>
        protected InteractiveCommand(String internalName)
        {
            _name = internalName;
            _message = Resources.ResourceManager.GetString(_name + "_Description",
                               ConfigurationManager.CurrentUiCulture);
            _caption = Resources.ResourceManager.GetString(_name + "_Caption",
                               ConfigurationManager.CurrentUiCulture);
            _bitmap = ImageManager.GetBitmap(_name);
            _toolTip = _caption;
        }

        protected InteractiveCommand(IXtTool tool)
            : base(tool)
        {
        }

        /// <summary>
        /// The editor is cached after the first lookup, but a null result is looked up again on the
        /// next access.
        /// </summary>
        protected IEditor Editor
        {
            get
            {
                return editor ?? (editor = ArcGisUtils.FindEditorExtension(Application));
            }
        }

        /// <summary>
        /// Enabled looks up the editor each time instead of using the cached Editor.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return ArcGisUtils.FindEditorExtension(Application) is { EditState: not esriEditState.esriStateNotEditing, EditWorkspace: not null };
            }
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure, showing a message.
        /// Features without a shape are left out of the geometry test. A selection of exactly 300
        /// features needs no prompt, and 301 asks for confirmation.
        /// </summary>
        protected virtual bool Check()
        {
            if (Document is not IMxDocument doc)
                return false;

            var features = LayerExtensions.GetSelectedFeatures(doc.FocusMap).ToArray();
            if (!features.Any())
            {
                MessageBox.Show(Owner, Resources.LocalizedText339, Caption);
                return false;
            }
            var featureLayers = doc.FocusMap.GetLayers(null, true, null).OfType<IFeatureLayer>().Where(x => x.HasSelection()).ToArray();
            // Every layer that has a selection must belong to the current edit workspace.
            if (featureLayers.Any(IsNotEditing))
            {
                MessageBox.Show(Owner, Resources.LocalizedText349, Caption);
                return false;
            }
            var featuresWithGeometry = features.Where(x => x.Shape != null).ToArray();
            if (!featuresWithGeometry.Any())
            {
                MessageBox.Show(Owner, Resources.LocalizedText239, Caption);
                return false;
            }
            if (featuresWithGeometry.Where(HasUnsupportedGeometry).Any())
            {
                MessageBox.Show(Owner, Resources.LocalizedText359, Caption);
                return false;
            }
            if (features.Length > 300 && MessageBox.Show(Owner, Resources.LocalizedText369, Caption, MessageBoxButtons.YesNo) == DialogResult.No)
                return false;

            return true;
        }

        protected internal override void OnClick()
        {
            UsageCounter.TryRecord(Name);
            StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.Click, 1);
            try
            {
                // When the helper is null, the click is only logged and the command does nothing
                // further.
                if (IxdaVanExtensionHelper == null)
                {
                    Logger.Info("Requested command '{0}', but version check is incomplete. Proceeding anyway.", Name);
                    return;
                }
                IxdaVanExtensionHelper.CheckUpdateInfo();
                if (!IsLicenseValid())
                    return;
                if (!Check())
                    return;

                new MouseCursorClass().SetCursor(2);
                Application.StatusBar.Message[0] = String.Format(Resources.LocalizedText329, Caption);
                Application.RefreshWindow();
                DoExecute();
            }
            finally
            {
                // This runs on early returns and on exceptions as well.
                StatisticsRegistry.ReleaseProperties(StatisticsName, false, new StatisticsPropertyType[0]);
            }
        }

        /// <summary>
        /// Keeps only the layers that have a selection and are being edited.
        /// </summary>
        protected IFeatureLayer[] PrepareLayersForEditing(IEnumerable<IFeatureLayer> layers)
        {
            return layers.Where(x => x.HasSelection()).Where(x => x.IsEditing()).ToArray();
        }

        bool IsNotEditing(IFeatureLayer layer)
        {
            IDataset ds = layer.FeatureClass as IDataset;
            // A feature class that is not an IDataset yields null, which differs from any non-null
            // edit workspace.
            return (ds == null ? null : ds.Workspace) != Editor.EditWorkspace;
        }

        bool HasUnsupportedGeometry(IFeature feature)
        {
            // Converts the feature's geometry type to a flag and checks it against GeometryType.
            return !GeometryType.HasFlag(feature.Shape.GeometryType.ToXtGeometryType());
        }
    }
}
