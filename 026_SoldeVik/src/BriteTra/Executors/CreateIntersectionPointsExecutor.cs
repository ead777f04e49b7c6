using System;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Utils.AL;
using BriteTra.Resources;
using ObriNo.UI.Controls;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using ObriNo.UI.Controls.Dialogs;
using System.Runtime.InteropServices;
using SoldeVik.Utils.Logging;

namespace BriteTra.Executors
{
    /// <summary>
    /// Builds a point feature class at every place where a shape of InputLayer crosses a shape of
    /// OverlayLayer. Every input shape is tested against every overlay shape, so the work grows as
    /// input count times overlay count.
    /// </summary>
    public class CreateIntersectionPointsExecutor
    {
        #region Private Fields
        private bool showProgress = true;
	
		private IMxDocument mpDocument;
		
		private bool mpInputLayerUseSelectedFeatures;
		
		private ILayer mpInputLayer;
		
		private ILayer mpOverlayLayer;
		
		private bool mpOverlayLayerUseSelectedFeatures;
		
		private object mpOutputStorage;
		
		private string mpOutputLayerName;
		
		private bool mpAddToTheMap;
		
		private bool mpCreateSpatialIndex;
		
		private bool mpRemoveDuplicates;
		
		private IProgessableViewer mpProgressViewer;
        #endregion

        #region Public Properties
        /// <summary>
		/// true if the progress information dialog should be displayed.  Defaults to true.
		/// If this is false the ProgressViewer is ignored.
		/// </summary>
		public bool ShowProgress
		{
			get { return showProgress; }
			set { showProgress = value; }
		}
	
		public IMxDocument Document
		{
			get { return mpDocument; }
			set { mpDocument = value; }
		}
		
		public ILayer InputLayer
		{
			get { return mpInputLayer; }
			set { mpInputLayer = value; }
		}
		
		public bool InputLayerUseSelectedFeatures
		{
			get { return mpInputLayerUseSelectedFeatures; }
			set { mpInputLayerUseSelectedFeatures = value; }
		}
		
		public ILayer OverlayLayer
		{
			get { return mpOverlayLayer; }
			set { mpOverlayLayer = value; }
		}
		
		public bool OverlayLayerUseSelectedFeatures
		{
			get { return mpOverlayLayerUseSelectedFeatures; }
			set { mpOverlayLayerUseSelectedFeatures = value; }
		}
		
		public object OutputStorage
		{
			get { return mpOutputStorage; }
			set { mpOutputStorage = value; }
		}
		
		public string OutputLayerName
		{
			get { return mpOutputLayerName; }
			set { mpOutputLayerName = value; }
		}

		public bool AddToTheMap
		{
			get { return mpAddToTheMap; }
			set { mpAddToTheMap = value; }
		}
		
		public bool CreateSpatialIndex
		{
			get { return mpCreateSpatialIndex; }
			set { mpCreateSpatialIndex = value; }
		}
		
		public bool RemoveDuplicates
		{
			get { return mpRemoveDuplicates; }
			set { mpRemoveDuplicates = value; }
		}
		
		/// <summary>
		/// The viewer that will be used to display progress while the operation is underway.
		/// </summary>
		public IProgessableViewer ProgressViewer
		{
			get { return mpProgressViewer; }
			set { mpProgressViewer = value; }
		}
	
		/// <summary>
		/// This is the number of features to be operated on by the executor.  This will depend upon the
		/// configuration of the other properties. (Selection etc)
		/// This will be read-only
		/// </summary>
		private int InputFeatureCount
		{
			get
			{
				int totalFeatureCounter;
				int selectedFeatureCounter;
				LayerUtils.CountLayerFeatures(this.InputLayer, out selectedFeatureCounter, out totalFeatureCounter);
				if (this.InputLayerUseSelectedFeatures) return selectedFeatureCounter; 
				else return totalFeatureCounter;
			}
		}
		
		/// <summary>
		/// This is the number of features to be operated on by the executor.  This will depend upon the
		/// configuration of the other properties. (Selection etc)
		/// This will be read-only
		/// </summary>
		private int OverlayFeatureCount
		{
			get
			{
				int totalFeatureCounter;
				int selectedFeatureCounter;
				LayerUtils.CountLayerFeatures(this.OverlayLayer, out selectedFeatureCounter, out totalFeatureCounter);
				if (this.OverlayLayerUseSelectedFeatures) return selectedFeatureCounter; 
				else return totalFeatureCounter;
			}
		}
        #endregion

	
		#region Public Methods
		/// <summary>
		/// Executes the command.  This will throw an exception if there are invalid or insuficient 
		/// properties set.  
		/// </summary>
		public void Execute()
		{
			// A caller-supplied viewer wins; otherwise a centered SingleProgressDialog is created
			// for this run.
			IProgessableViewer viewer = this.mpProgressViewer;
			if (viewer == null)
			{
				SingleProgressDialog dialog = new SingleProgressDialog();
				dialog.StartPosition = FormStartPosition.CenterParent;
				viewer = dialog;
			}
			viewer.Caption = Resource.CreateIntersectionPointsCmd_Caption;
			using (ProgessableWorker worker = new ProgessableWorker())
			{
				worker.ProgressViewer = viewer;
				
				try 
				{
                    IFeatureClass fc;
                    if (showProgress)
                    {
                        // With progress shown, the work runs through the worker and the result is
                        // cast back. It is null when the run was cancelled.
                        fc = worker.RunWork(() => Execute(worker)) as IFeatureClass;
                    }
                    else
                    {
                        fc = Execute(worker);
                    }

					// The inner Execute returns null on cancel, so nothing half-built is ever
					// added to the map.
					if (!worker.CancellationPending && this.AddToTheMap && fc != null)
					{
						FeatureClassUtils.AddFeatureClassToTheMap(Document, fc);
					}
				} 
				catch ( Exception ex ) 
				{
					Logger.Error( ex );
					throw;
				}
			}
		}
		
		/// <summary>
		/// This method perform the task, the progress viewer and the work handler are created
		/// by the 'Execute()' method that handles the UI and threading.
		/// </summary>
		private IFeatureClass Execute(ProgessableWorker handler)
		{
            int totalFeatureCount = this.InputFeatureCount;
            int totalOverlayFeatureCount = this.OverlayFeatureCount;
            // Total pair count used to scale progress, e.g. 200 input shapes and 30 overlay shapes
            // give 6000 pairs.
            double totalFeatureCountOperation = totalFeatureCount * totalOverlayFeatureCount;

			IProgessableViewer viewer = handler.ProgressViewer;
			viewer.ProgressValue = 0;
			viewer.Description = Resource.Executor_ValidatingParameters;

			// Validate that the required parameters have been set
			this.Validate();

            viewer.ProgressValue = 1;
			viewer.Description = Resource.CreateIntersectionPointsExecutor_Description2;

            // The output takes the required fields, with a point geometry def cloned from the
            // input shape field. This is null when the input is not a usable feature layer.
            IFields fdef = ValidateAndModifyFieldsForPointFeature(InputLayer as IFeatureLayer);
            ISpatialReference sr = null;
            if (fdef != null)
            {
                IField geometryField = fdef.GetFields().FirstOrDefault(IsGeometryField);
                if (geometryField != null && geometryField.GeometryDef != null)
                    sr = geometryField.GeometryDef.SpatialReference;
            }
            // The focus map's spatial reference is used only when the input gave none.
            if (sr == null && Document != null && Document.FocusMap != null)
                sr = Document.FocusMap.SpatialReference;

            // Setup the destination
            IFeatureClass oFC = FeatureClassUtils.CreateFeatureClass(OutputStorage, OutputLayerName, sr, esriFeatureType.esriFTSimple, esriGeometryType.esriGeometryPoint, fdef);

            // Defaults to reprojecting. It is skipped only when both layers report the same
            // factory code.
            bool reprojectOverlay = true;
            if (InputLayer is IGeoDataset && OverlayLayer is IGeoDataset)
            {
                try
                {
                    ISpatialReference sr1 = ((IGeoDataset)InputLayer).SpatialReference;
                    ISpatialReference sr2 = ((IGeoDataset)OverlayLayer).SpatialReference;
                    reprojectOverlay = sr1.FactoryCode != sr2.FactoryCode;
                }
                catch (NotImplementedException nie)
                {
                    // If a layer cannot report its spatial reference, reprojection stays on.
                    Logger.Error(nie, "GUI Instable: This error should never occur, I think");
                }
            }

			// Starting work
			viewer.ProgressValue = 5;
			viewer.Description = Resource.CreateIntersectionPointsExecutor_Description3;

			// Iterate all the features, write them to the output class.
			int inCount = -1;
            // MinValue makes the first pass update the progress at once.
            DateTime updateTime = DateTime.MinValue;
            foreach (IGeometry g in InputLayer.SelectShapes(InputLayerUseSelectedFeatures))
            {
                inCount++;

                // Update progress only every 50ms, because the UI invoke can slow down the execution
                if ((DateTime.UtcNow - updateTime).TotalMilliseconds > 50)
                {
                    updateTime = DateTime.UtcNow;
                    // Update the progress viewer description
                    viewer.Description = string.Format(Resource.CreateIntersectionPointsExecutor_Description4, inCount, totalFeatureCount);
                    // Update the percentage complete
                    viewer.ProgressValue = 5 + (int)(90 * (inCount * totalOverlayFeatureCount / totalFeatureCountOperation));
                }

                // Check to see if the user has cancelled
                if (handler.CancellationPending) return null;

                // Geometries that are not topological operators are skipped without output.
                if (g is ITopologicalOperator feature)
                {
                    if (!feature.IsSimple)
                    {
                        // Clearing IsKnownSimple makes Simplify recompute rather than trust the
                        // cached flag, so Intersect receives a simple geometry.
                        ITopologicalOperator2 feature2 = feature as ITopologicalOperator2;
                        if (feature2 != null) feature2.IsKnownSimple = false;
                        feature.Simplify();
                    }


                    int overlayFeatureCount = 0;
                    // The overlay layer is queried again for each input shape.
                    foreach (IGeometry g2 in OverlayLayer.SelectShapes(OverlayLayerUseSelectedFeatures))
                    {
                        // Projects the overlay shape in place into the input shape's reference, so
                        // the intersection points come out in the input's coordinates.
                        if (reprojectOverlay)
                            g2.Project(g.SpatialReference);

                        overlayFeatureCount++;

                        // Update progress only every 50ms, because the UI invoke can slow down the execution
                        if ((DateTime.UtcNow - updateTime).TotalMilliseconds > 50)
                        {
                            updateTime = DateTime.UtcNow;
                            // Update the progress viewer description
                            viewer.Description = string.Format(Resource.CreateIntersectionPointsExecutor_Description4, inCount, totalFeatureCount);
                            // Update the percentage complete
                            viewer.ProgressValue = 5 + (int)(90 * (inCount * totalOverlayFeatureCount + overlayFeatureCount) / totalFeatureCountOperation);
                        }

                        // Check to see if the user has cancelled
                        if (handler.CancellationPending) return null;

                        try
                        {
                            // A zero-dimension intersect yields the crossing points as a point
                            // collection, possibly empty.
                            IPointCollection pts = (IPointCollection)feature.Intersect(g2, esriGeometryDimension.esriGeometry0Dimension);
                            if (pts.PointCount > 0)
                            {
                                for (int j = pts.PointCount - 1; j >= 0; j--)
                                {
                                    IPoint p = pts.get_Point(j);

                                    // Exists searches the output class itself. A point is
                                    // therefore dropped if any earlier pair of this run already
                                    // stored one at that location.
                                    if (!this.RemoveDuplicates || !Exists(oFC, p))
                                    {
                                        IFeature oF = oFC.CreateFeature();
                                        oF.Shape = p;
                                        oF.Store();
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing pair is logged and skipped. The remaining pairs still run.
                            Logger.Error(ex);
                        }
                    }
                }
            }
            // A cancel after the loop also returns null, so no index is built.
            if (handler.CancellationPending) return null;

            // Index the feature class if requested.
            if (this.CreateSpatialIndex)
            {
                viewer.Description = Resource.CreateIntersectionPointsExecutor_Description5;
                FeatureClassUtils.CreateSpatialIndex(oFC);
            }
            viewer.ProgressValue = 100;
            viewer.Description = Resource.OperationComplete;
            return oFC;
		}

        /// <summary>
        /// Returns the required fields of a new feature class, whose geometry def is the input's
        /// with the type changed to point. Returns null when the layer is invalid or lacks a
        /// feature class, shape field or geometry def. The loop runs at most once; each break is an
        /// early exit to null.
        /// </summary>
        private static IFields ValidateAndModifyFieldsForPointFeature(IFeatureLayer fl)
        {
            while (fl != null && fl.Valid)
            {

                var fc = fl.FeatureClass;
                if (fc == null) break;
                int shapeFieldIdx = fc.FindField(fc.ShapeFieldName);
                if (shapeFieldIdx < 0) break;
                var inputGeometryDef = fc.Fields.get_Field(shapeFieldIdx).GeometryDef;
                if (inputGeometryDef == null) break;

                var fd = new FeatureClassDescriptionClass() as IObjectClassDescription;
                IFields fields = fd.RequiredFields;
                IField oGeometryField = fields.GetFields().FirstOrDefault(f => f.Type == esriFieldType.esriFieldTypeGeometry);
                // With no geometry field to adjust, the required fields are returned as they are.
                if (oGeometryField == null) return fields;


                // Cloned so the input feature class's own geometry def is not altered.
                IGeometryDefEdit gdNew = ((IClone)inputGeometryDef).Clone() as IGeometryDefEdit;
                gdNew.GeometryType = esriGeometryType.esriGeometryPoint; // Set the feature type of the field
                ((IFieldEdit)oGeometryField).GeometryDef = gdNew; // Now assign the cloned geometry back to the field
                
                return fields;
            }
            return null;
        }
		#endregion
		
		#region Private Methods
        /// <summary>
        /// This method validates that the execution parameters are provided as needed and throws
        /// if one of them is missing.
        /// </summary>
        private void Validate()
		{
			if (this.mpInputLayer == null) throw new RequiredParameterNullException("InputLayer");
			if (this.mpOverlayLayer == null) throw new RequiredParameterNullException("OverlayLayer");
			if (this.mpOutputStorage == null) throw new RequiredParameterNullException("OutputStorage");
			// Only null is rejected here; an empty name passes through to CreateFeatureClass.
			if (this.mpOutputLayerName == null) throw new RequiredParameterNullException("OutputLayerName");
		}
		
		/// <summary>
		/// True when any output feature already intersects the point. Only the first row is read,
		/// so a recycling cursor is enough. The cursor is released in finally so the COM object is
		/// freed even if the search throws.
		/// </summary>
		private static bool Exists(IFeatureClass fc, IPoint p)
		{
			ISpatialFilter sf = new SpatialFilterClass()
			{
				Geometry = p,
				GeometryField = fc.ShapeFieldName,
				SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects
			};
			IFeatureCursor cursor = null;
            try
            {
                cursor = fc.Search(sf, true);
                return cursor.NextFeature() != null;
			} 
			finally
			{
				if (cursor != null) Marshal.ReleaseComObject(cursor);
			}
		}
		
		private static bool IsGeometryField(IField field)
		{
			return field.Type == esriFieldType.esriFieldTypeGeometry;
		}
		#endregion
	}
}
