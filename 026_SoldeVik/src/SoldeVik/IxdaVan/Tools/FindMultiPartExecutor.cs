using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using System;
using System.Runtime.InteropServices;



namespace SoldeVik.IxdaVan.Tools
{
    using SoldeVik.IxdaVan.Utilities;
    using SoldeVik.IxdaVan.Logging;
    using License = SoldeVik.Common.Licensing.License;
    using SoldeVik.Utils.AL;
    using SoldeVik.Common;
    using SoldeVik.Common.Converters;
    using BriteTra.Resources;
    using System.Linq;

    public sealed class FindMultiPartExecutor
    {
        #region Properties
        private IMap mMap = null;
        /// <summary>Gets or sets the map used to find and diaplay features.</summary>
        /// <value>The <see cref="IMap"/> to represent.</value>
        public IMap Map
        {
            get { return mMap; }
            set { mMap = value; }
        }

        private IFeatureLayer mLayer = null;
        /// <summary>Gets or sets the layer to search for multi-part features.</summary>
        /// <value>The <see cref="IFeatureLayer"/> to search.</value>
        public IFeatureLayer Layer
        {
            get { return mLayer; }
            set { mLayer = value; }
        }

        private Boolean mUseSelectedFeatures = false;
        /// <summary>Gets or sets a boolean value indicating whether the processing should consider only the selected features
        /// of the <see cref="Layer"/>.</summary>
        /// <value>True if the selected features should be processed, otherwise false.</value>
        public Boolean UseSelectedFeatures
        {
            get { return mUseSelectedFeatures; }
            set { mUseSelectedFeatures = value; }
        }

        private Boolean mZoomToFeatures = false;
        /// <summary>Gets or sets a boolean value indicating whether the processing should zoom to the result after Execute is called.</summary>
        /// <value>True if the map should zoom to the result, otherwise false.</value>
        public Boolean ZoomToFeatures
        {
            get { return mZoomToFeatures; }
            set { mZoomToFeatures = value; }
        }

        private Boolean mSelectResult = false;
        /// <summary>Gets or sets a boolean value indicating whether the processing should select the result after Execute is called.</summary>
        /// <value>True if the result should be selected, otherwise false.</value>
        public Boolean SelectResult
        {
            get { return mSelectResult; }
            set { mSelectResult = value; }
        }

        private Boolean mAddField = false;
        /// <summary>Gets or sets a boolean value indicating whether output should be added in a new field to the target feature class.</summary>
        /// <value>True if output should be added in a new field, otherwise false.</value>
        public Boolean AddField
        {
            get { return mAddField; }
            set { mAddField = value; }
        }

        private String mFieldName = null;
        /// <summary>Gets or sets the name of the field to hold statics.</summary>
        /// <value>The name of the field.</value>
        /// <remarks>This property is ignored unless <see cref="AddField"/> is set to true.</remarks>
        public String FieldName
        {
            get { return mFieldName; }
            set { mFieldName = value; }
        }

        private IEnvelope mExtent = null;
        /// <summary>Gets or sets the extent in which to limit the operation.</summary>
        /// <value>The extent to use, or null if the entire datasource must be considered.</value>
        public IEnvelope Extent
        {
            get { return mExtent; }
            set { mExtent = value; }
        }
        #endregion
        #region Methods
        /// <summary>Executes the processing for counting multi-part features.</summary>
        /// <param name="trackCancel">An <see cref="ITrackCancel"/> object used to cancel the operation
        /// (or null to disable cancelation).</param>
        /// <returns>The number of multi-part features found and optionally added (in <see cref="FieldName"/>).</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if the field to hold the output could not be found or added.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the license is bound to another host, or a selection could not be traversed.</exception>
        /// <exception cref="OperationCanceledException">Thrown if <paramref name="trackCancel"/> was
        /// used to cancel this operation.</exception>
        /// <exception cref="RequiredParameterNullException">Thrown if a required parameter has not been set.</exception>
        /// <exception cref="InvalidRequiredParameterException">Thrown if a required parameter has not be set correctly.</exception>
        public Int32 Execute(ITrackCancel trackCancel = null)
        {
            // Verify that we are licensed to run!
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                if ((License.TimeLimitedLicense.Lic.HostID == null) || ((Int32)License.TimeLimitedLicense.Lic.HostID != global::IxdaVan.MachineIdentity.MachineCode))
                {
                    throw new InvalidOperationException();
                }
            }

            switch (License.TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                    {
                        DateTime baseDate = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(0001, 01, 01);
                        DateTime releaseDate = DateTime.MinValue;
                        DateTime expirationDate = DateTime.MaxValue;

                        if (releaseDate < baseDate)
                            releaseDate = baseDate;

                        if (License.TimeLimitedLicense.Lic.CreationDate != null && releaseDate < License.TimeLimitedLicense.Lic.CreationDate)
                            releaseDate = (DateTime)License.TimeLimitedLicense.Lic.CreationDate;

                        if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                        {
                            if (releaseDate < License.TimeLimitedLicense.Lic.ActivationDate)
                                releaseDate = (DateTime)License.TimeLimitedLicense.Lic.ActivationDate;

                            if (License.TimeLimitedLicense.Lic.ActivationLimit != null && (Int32)License.TimeLimitedLicense.Lic.ActivationLimit > 0)
                            {
                                if (expirationDate > ((DateTime)License.TimeLimitedLicense.Lic.ActivationDate).AddDays((Int32)License.TimeLimitedLicense.Lic.ActivationLimit))
                                {
                                    expirationDate = ((DateTime)License.TimeLimitedLicense.Lic.ActivationDate).AddDays((Int32)License.TimeLimitedLicense.Lic.ActivationLimit);
                                }
                            }
                        }

                        if (License.TimeLimitedLicense.Lic.ExpirationDate != null)
                        {
                            if (License.TimeLimitedLicense.Lic.UseExpirationDate)
                            {
                                if (expirationDate > (DateTime)License.TimeLimitedLicense.Lic.ExpirationDate)
                                {
                                    expirationDate = (DateTime)License.TimeLimitedLicense.Lic.ExpirationDate;
                                }
                            }
                        }

                        if (License.TimeLimitedLicense.Lic.DayLimit != null && (Int32)License.TimeLimitedLicense.Lic.DayLimit > 0)
                        {
                            if (expirationDate > baseDate.AddDays((Int32)License.TimeLimitedLicense.Lic.DayLimit))
                            {
                                expirationDate = baseDate.AddDays((Int32)License.TimeLimitedLicense.Lic.DayLimit);
                            }
                        }

                        TimeSpan timeBuffer = new TimeSpan(1, 0, 0, 0);

                        DateTime ntp = DateTime.Now.ToUniversalTime();

                        if (!(releaseDate <= (ntp + timeBuffer) && ntp <= expirationDate))
                            throw new OutOfMemoryException();

                        if (License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                            throw new global::IxdaVan.SysFault082();

                        break;
                    }
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null && ((TimeSpan)License.TimeLimitedLicense.Lic.DaysLeftByUsageType).TotalSeconds <= 0)
                    {
                        if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null || ((TimeSpan)License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType).TotalSeconds <= 0)
                        {
                            throw new global::IxdaVan.NotImplFault083();
                        }
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new global::IxdaVan.InvalidCastFault084();
                default:
                    throw new NotSupportedException();
            }

            if (Layer == null) { throw new RequiredParameterNullException(@"Layer"); }
            if (!LayerChecker.IsFeatureLayerValid(Layer, true)) { throw new InvalidRequiredParameterException(@"Layer"); }

            TrackCancelHelper tch = new TrackCancelHelper(trackCancel);

            IFeatureClass fc = Layer.FeatureClass;

            Int32 rowCount;
            if (AddField)
            {
                rowCount = fc.FeatureCount(new QueryFilter());
            }
            else if (UseSelectedFeatures && LayerUtils.HasSelection(Layer))
            {
                ISelectionSet selectionSet = ((IDisplayTable)Layer).DisplaySelectionSet;
                if (selectionSet != null) { rowCount = selectionSet.Count; }
                else { rowCount = 0; }
            }
            else
            {
                ITable table = Layer as ITable;
                if (table != null) { rowCount = table.RowCount(new QueryFilter()); }
                else { rowCount = ((IDisplayTable)Layer).DisplayTable.RowCount(new QueryFilter()); }
            }

            tch.SetProgressorValues(0, rowCount, 1);//Initialize with step (in case UpdateProgress is used later)

            Int32 fieldIndex = -1;
            tch.Message = Resource.FindMultiPart_LookForMultiPart;
            if (AddField)
            {
                fieldIndex = fc.FindField(FieldName);
                if (fieldIndex < 0)//if field does not exist create one
                {
                    tch.Message = Resource.FindMultiPart_AddingField;
                    IField field = GetFieldOfType(FieldName);
                    fieldIndex = AddFieldToFC(fc, field);
                }
            }
            tch.Message = Resource.FindMultiPart_Processing;

            global::IxdaVan.ShapefileWorkspaceEditor editSession = null;

            if (AddField) { editSession = new global::IxdaVan.ShapefileWorkspaceEditor(((IDataset)fc).Workspace); }

            Boolean hasError = false;

            try
            {
                if (AddField) { editSession.SetEditingState(false); }
                this.InspectLayer(fieldIndex, tch);
            }
            catch (Exception ex)
            {
                hasError = true;
                Logger.Error(ex, @"Error processing");
                throw;
            }
            finally
            {
                if (AddField) { editSession.SetEditingState(hasError, @""); }
            }

            if (ZoomToResult(mResultEnvelope, 1.2) | SelectResultingFeatures(mResultSelection))
            {
                ((IActiveView)Map).Refresh();
            }

            return this.mResultCount;
        }

        /// <summary>Gets a value indicating whether a feature layer could be used by <see cref="FindMultiPartExecutor"/>.</summary>
        /// <param name="layer">The layer to check.</param>
        /// <returns>True if the layer can be used, otherwise false.</returns>
        public static Boolean IsProperLayer(IFeatureLayer layer)
        {
            switch (LayerUtils.GetShapeType(layer))
            {
                case esriGeometryType.esriGeometryPolygon:
                case esriGeometryType.esriGeometryMultipoint:
                case esriGeometryType.esriGeometryPolyline:
                    return true;
                default:
                    return false;
            }
        }
        #endregion
        #region Locals

        /// <summary>Performs thread-safe addition of a field to a feature class.</summary>
        /// <param name="fc">The feature class to which the field will be added.</param>
        /// <param name="field">The field to add.</param>
        /// <returns>The new index of the field added.</returns>
        private static Int32 AddFieldToFC(IFeatureClass fc, IField field)
        {
            ISchemaLock schemaLock = fc as ISchemaLock;
            try
            {
                if (schemaLock != null) { schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock); }
                fc.AddField(field);
            }
            finally
            {
                if (schemaLock != null) { schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock); }
            }
            return fc.FindField(field.Name);
        }

        /// <summary>Gets the selection set of features to process, and the set of the remaining features.</summary>
        /// <param name="layer">The layer containing the features to process.</param>
        /// <param name="useSelectedFeatures">A value indicating whether to only use the selected features of <paramref name="layer"/> as the input.</param>
        /// <param name="extent">The extent to process where the <see cref="IEnvelope.IsEmpty"/> property is False, or null (Nothing) to process all of the features.</param>
        /// <param name="selectResult">A value indicating whether the features are taken from the feature class rather than from the display table of <paramref name="layer"/>.</param>
        /// <param name="inputSelection">An output <see cref="ISelectionSet"/> indicating the input IFeatures processed.</param>
        /// <param name="outputSelection">An output <see cref="ISelectionSet"/> indicating the features that are not part of <paramref name="inputSelection"/>.</param>
        /// <remarks>The <paramref name="inputSelection"/> is filtered by the features intersecting <paramref name="extent"/> unless <paramref name="extent"/> is null (Nothing) or empty.</remarks>
        private static void GetSelectionSets(IFeatureLayer layer, Boolean useSelectedFeatures, IEnvelope extent, Boolean selectResult, out ISelectionSet inputSelection, out ISelectionSet outputSelection)
        {
            IEnvelope processExtent;
            IFeatureClass fc = layer.FeatureClass;

            ISelectionSet result;
            if (selectResult) //all features of the feature class
                result = fc.Select(new QueryFilter(), esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
            else
                result = ((IDisplayTable)layer).SelectDisplayTable(new QueryFilter(), esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);

            ISelectionSet inputs;
            if (useSelectedFeatures) //if processing selected
            {
                inputs = (selectResult ? ((IFeatureSelection)layer).SelectionSet : ((IDisplayTable)layer).DisplaySelectionSet);
                if (extent != null && !extent.IsEmpty) //...and there is a processing extent...
                {
                    processExtent = GeometryUtils.CloneAndProject(extent, ((IGeoDataset)layer).SpatialReference);
                    inputs = Select(inputs, fc.ShapeFieldName, processExtent);//...keep the selected features that intersect the processing extent.
                }
                inputSelection = inputs;
            }
            else //if processing all
            {
                inputSelection = (!selectResult ? result : ((IDisplayTable)layer).SelectDisplayTable(new QueryFilter(), esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null));
                if (extent != null && !extent.IsEmpty)
                {
                    processExtent = GeometryUtils.CloneAndProject(extent, ((IGeoDataset)fc).SpatialReference);
                    inputSelection = Select(inputSelection, fc.ShapeFieldName, processExtent);
                }
            }

            result.Combine(inputSelection, esriSetOperation.esriSetDifference, out outputSelection);
        }

        /// <summary>Gets an <see cref="ICursor"/> over the features of a selection set.</summary>
        /// <param name="append">A value indicating whether the cursor is an update cursor (true) or a search cursor (false).</param>
        /// <param name="selectionSet">The <see cref="ISelectionSet"/> with which to get the cursor.</param>
        /// <param name="recycling">A value indicating whether you will be recycling the cursor multiple times.</param>
        /// <returns>The <see cref="ICursor"/> to begin iterating with.</returns>
        private static ICursor GetCursor(Boolean append, ISelectionSet selectionSet, Boolean recycling)
        {
            ICursor cursor;
            if (append)
                ((ISelectionSet2)selectionSet).Update(new QueryFilter(), recycling, out cursor);
            else
                ((ISelectionSet2)selectionSet).Search(new QueryFilter(), recycling, out cursor);

            return cursor;
        }

        Int32 mCurrentPosition;
        /// <summary>Executes the <see cref="FindMultiPartExecutor"/>.</summary>
        /// <param name="fieldIndex">The zero-based index of the <see cref="IField"/> in which to store the number of multi-part parts.</param>
        /// <param name="tch">An <see cref="ITrackCancel"/> used to report or display progress of the processing.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if <see cref="AddField"/> is true and <paramref name="fieldIndex"/> is negative.</exception>
        private void InspectLayer(Int32 fieldIndex, TrackCancelHelper tch)
        {
            if (AddField && fieldIndex < 0) { throw new ArgumentOutOfRangeException(@"fieldIndex"); }

            // Setup selection stuff and envelope stuff
            mCurrentPosition = 0;
            mResultCount = 0;
            ISelectionSet input, output;
            IEnvelope outEnvelope = new EnvelopeClass();

            ISelectionSet resultSelection = ((IDisplayTable)Layer).SelectDisplayTable(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null);

            GetSelectionSets(Layer, UseSelectedFeatures, Extent, AddField, out input, out output);

            ICursor cursor = null;
            try
            {
                cursor = GetCursor(AddField, input, true);
                if (cursor == null) { throw new InvalidOperationException(@"The select set to evaluate was all deleted before traversing."); }
                this.InspectCursor((IFeatureCursor)cursor, AddField, fieldIndex, ZoomToFeatures, outEnvelope, SelectResult, resultSelection, tch, f => f.Shape is IGeometryCollection ? ((IGeometryCollection)f.Shape).GeometryCount : 0 );
            }
            finally
            {
                if (cursor != null)
                {
                    if (Marshal.IsComObject(cursor)) { Marshal.ReleaseComObject(cursor); }
                    cursor = null;
                }
            }

            try
            {
                cursor = GetCursor(AddField, output, true);
                if (cursor == null) { throw new InvalidOperationException(@"The select set to evaluate was all deleted before traversing."); }
                this.InspectCursor((IFeatureCursor)cursor, AddField, fieldIndex, false, null, false, null, tch, f => -1 );
            }
            finally
            {
                if (cursor != null)
                {
                    if (Marshal.IsComObject(cursor)) { Marshal.ReleaseComObject(cursor); }
                    cursor = null;
                }
            }

            mResultEnvelope = outEnvelope;
            mResultSelection = resultSelection;
        }

        private Int32 mResultCount;
        private IEnvelope mResultEnvelope = null;
        private ISelectionSet mResultSelection = null;

        /// <summary>Zooms to the bounding <see cref="IEnvelope"/> of the IFeatures processed.</summary>
        /// <param name="envelope">The envelope to zoom to.</param>
        /// <param name="expandFactor">The factor by which <paramref name="envelope"/> is expanded before zooming.</param>
        /// <returns>True if the <see cref="Map"/> was zoomed, otherwise false.</returns>
        private Boolean ZoomToResult(IEnvelope envelope, Double expandFactor)
        {
            if (ZoomToFeatures && expandFactor >= 0D && envelope != null && !envelope.IsEmpty)
            {
                IActiveView view = (IActiveView)Map;
                if (Map.SpatialReference != null) { envelope.Project(Map.SpatialReference); }
                if (!envelope.IsEmpty)
                {
                    envelope.Expand(expandFactor, expandFactor, true);
                    view.Extent = envelope;
                    return true; //refresh to show extent change...
                }
            }
            return false;
        }

        /// <summary>Selects the <see cref="IFeature"/>'s, resulting from an <see cref="FindMultiPartExecutor.Execute(ITrackCancel)"/>.</summary>
        /// <param name="selectionSet">The <see cref="ISelectionSet"/> to select on the <see cref="Layer"/>.</param>
        /// <returns>True if the <see cref="Layer"/> was updated, otherwise false.</returns>
        private Boolean SelectResultingFeatures(ISelectionSet selectionSet)
        {
            if (SelectResult) //only if the option is selected
            {
                if (AddField)
                {
                    //add this field to an empty query filter for the selecting cursor
                    QueryFilter q = new QueryFilter()
                    {
                        WhereClause = FieldName + @">0"
                    };

                    selectionSet = ((IDisplayTable)Layer).SelectDisplayTable(q, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null); //Use input layers class
                }

                if (selectionSet != null)
                {
                    ((IFeatureSelection)Layer).SelectionSet = selectionSet;//do this before we refresh the view...
                    ((IFeatureSelection)Layer).SelectionChanged();
                    return true;
                }
            }
            return false;
        }

        /// <summary>Selects the features of a selection set that intersect the specified <paramref name="envelope"/>.</summary>
        /// <param name="selections">The <see cref="ISelectionSet"/> to query.</param>
        /// <param name="shapeFieldName">The field name holding the geometry to use for the spatial relationship query.</param>
        /// <param name="envelope">The envelope to test for intersection.</param>
        /// <returns>The <see cref="ISelectionSet"/> where the <see cref="IFeature.Shape"/> intersects <paramref name="envelope"/>.</returns>
        private static ISelectionSet Select(ISelectionSet selections, String shapeFieldName, IEnvelope envelope)
        {
            IQueryFilter q = new SpatialFilterClass()
            {
                Geometry = envelope,
                GeometryField = shapeFieldName,
                SearchOrder = esriSearchOrder.esriSearchOrderSpatial,
                SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects
            };
            return selections.Select(q, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
        }

        /// <summary>Iterates the <see cref="IFeature"/>s of <paramref name="cursor"/>, evaluates each with <paramref name="transformer"/> and collects those with more than one part.</summary>
        /// <param name="append">A value indicating whether the <paramref name="cursor"/> is an update cursor whose features receive the evaluated value.</param>
        /// <param name="cursor">The <see cref="IFeatureCursor"/> to traverse.</param>
        /// <param name="fieldIndex">The zero-based index of the <see cref="IField"/> in which to store the number of multi-part parts.</param>
        /// <param name="zoomResult">True if a resulting <see cref="IEnvelope"/> should be calculated (it will be stored in <paramref name="outExtent"/>, otherwise false.</param>
        /// <param name="outExtent">The area that is the result of unioning all of the multi-part features traversed.</param>
        /// <param name="tch">An <see cref="ITrackCancel"/> used to report or display progress of the processing.</param>
        /// <exception cref="OperationCanceledException">Thrown if the <paramref name="tch"/> was
        /// used to cancel this operation.</exception>
        private void InspectCursor(IFeatureCursor cursor, Boolean append, Int32 fieldIndex, Boolean zoomResult, IEnvelope outExtent, Boolean selectResult, ISelectionSet resultSelection, TrackCancelHelper tch, Func<IFeature, Int32> transformer)
        {
            if (!append && !zoomResult && !selectResult)
                return;

            DateTime now = DateTime.UtcNow;
            TimeSpan elapsed;
            IFeature f;
            while ((f = cursor.NextFeature()) != null)
            {
                Int32 result = transformer( f );

                if (append)
                {
                    f.set_Value(fieldIndex, result);
                    cursor.UpdateFeature(f);
                }

                if (result > 1)
                {
                    if (zoomResult && outExtent != null) { outExtent.Union(f.Extent); }
                    if (selectResult && resultSelection != null) { if (!append) { resultSelection.Add(f.OID); } }

                    mResultCount++;
                }
                this.mCurrentPosition++;

                if ((elapsed = DateTime.UtcNow - now).TotalMilliseconds > 100D) //update only every 10th of a second
                {
                    now = DateTime.UtcNow;
                    tch.Position = mCurrentPosition;
                    tch.Message = string.Format(Resource.FindMultiPart_ProcessingState, mCurrentPosition, tch.MaxRange);
                }

                tch.VerifyCancellation<OperationCanceledException>();
            }
        }

        /// <summary>Creates a nullable integer <see cref="IField"/> with the specified name.</summary>
        /// <param name="name">The name to define.</param>
        /// <returns>The <see cref="IField"/> created.</returns>
        private static IField GetFieldOfType(String name)
        {
            FieldClass field = new FieldClass();
            ((IFieldEdit)field).Type = esriFieldType.esriFieldTypeInteger;
            ((IFieldEdit)field).Name = name;
            ((IFieldEdit)field).Required = false;
            ((IFieldEdit)field).IsNullable = true;
            ((IFieldEdit)field).Editable = true;
            ((IFieldEdit)field).DefaultValue = -1;
            return field;
        }
        #endregion
    }
}
