/*
 * Builds polyline contour features from a raster band after a license check. Execute checks the
 * license window, derives the contour levels from BaseContour, ContourInterval and TotalContours,
 * and creates an output feature class with a double contour field. It then reads the band through
 * CachedRasterReader and lets ContourGenerator trace every grid cell, then writes one feature per
 * traced line. Every input comes from the public properties, so they must be set before Execute is
 * called.
 */
using System;
using System.Collections.Generic;
using ObriNo.Licensing.Core;
using IxdaVan;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesRaster;
using IFeatureBuffer = ESRI.ArcGIS.Geodatabase.IFeatureBuffer;
using IField = ESRI.ArcGIS.Geodatabase.IField;
using IFields = ESRI.ArcGIS.Geodatabase.IFields;
using IFieldsEdit = ESRI.ArcGIS.Geodatabase.IFieldsEdit;
using ISpatialReference = ESRI.ArcGIS.Geometry.ISpatialReference;

namespace SoldeVik.IxdaVan.Tools.ContourFromGrid
{
    public sealed class AdvancedContourer
    {
        #region Public properties
        public object OutputStorage { get; set; }
        public string OutputFeatureClassName { get; set; }
        public ISpatialReference OutputSpatialReference { get; set; }
        public string ContourFieldName { get; set; }
        public long TotalContours { get; set; }
        public double BaseContour { get; set; }
        public double ContourInterval { get; set; }
        public IRasterBand RasterBand { get; set; }
        public double ZFactor { get; set; }
        public bool ClipBoundingContours { get; set; }
        #endregion Public properties

        #region Private methods
        /// <summary>
        /// Starts from the standard feature class required fields, sets the geometry field to
        /// polyline in the given spatial reference, and appends a nullable double field named cfn.
        /// Because that field is added last, cfri is FieldCount - 1; it stays -1 only until the add
        /// succeeds.
        /// </summary>
        private static IFieldsEdit GetRequiredFields(string cfn, ISpatialReference sr, out int cfri)
        {
            cfri = -1;
            IFieldsEdit fe = (IFieldsEdit)((IObjectClassDescription)new FeatureClassDescriptionClass()).RequiredFields;
            int shapefieldindex = ((IFields)fe).FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0);
            if (shapefieldindex >= 0)
            {
                IFieldEdit f = (IFieldEdit)fe.get_Field(shapefieldindex);
                IGeometryDefEdit gd = (IGeometryDefEdit)f.GeometryDef;
                gd.GeometryType = esriGeometryType.esriGeometryPolyline;
                gd.SpatialReference = sr;
                f.GeometryDef = (IGeometryDef)gd;
            }
            IFieldEdit fNew = new FieldClass();
            fNew.Type = esriFieldType.esriFieldTypeDouble;
            fNew.Name = cfn;
            fNew.AliasName = cfn;
            fNew.Editable = true;
            fNew.IsNullable = true;
            fe.AddField((IField)fNew);
            cfri = fe.FieldCount - 1;
            return fe;
        }
        #endregion Private methods

        #region Public methods
        /// <summary>
        /// Returns null when no contour levels result, otherwise the new feature class;
        /// cancellation through trackCancel surfaces as UserCancelException from
        /// VerifyCancellation.
        /// </summary>
        public IFeatureClass Execute(ITrackCancel trackCancel = null)
        {
            // When the license is bound to a host, a missing HostID or one that differs from
            // MachineCode stops the run before any output is created.
            if (Lic.NeedHostID)
            {
                int? hostId = Lic.HostID;
                if (!hostId.HasValue || hostId.Value != MachineIdentity.MachineCode)
                    throw new InvalidCastFault026();
            }
            switch (Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                {
                    // sbd becomes the latest of the protection, creation and activation dates, and
                    // sbpd the earliest of activation plus ActivationLimit, the expiration date
                    // (only when UseExpirationDate is set) and protection date plus DayLimit. A
                    // missing protection date falls back to 1/1/0001.
                    DateTime sd = Lic.ProtectionData.ProtectionDate != null ? Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);
                    var sbd = DateTime.MinValue;
                    var sbpd = DateTime.MaxValue;
                    if (sbd < sd)
                        sbd = sd;
                    if (Lic.CreationDate != null)
                        if (sbd < Lic.CreationDate.Value)
                            sbd = Lic.CreationDate.Value;
                    if (Lic.ActivationDate != null)
                    {
                        if (sbd < Lic.ActivationDate.Value)
                            sbd = Lic.ActivationDate.Value;
                        // Limits of zero or less are ignored, so they never shorten the window.
                        if (Lic.ActivationLimit != null && Lic.ActivationLimit.Value > 0)
                            if (sbpd > Lic.ActivationDate.Value.AddDays(Lic.ActivationLimit.Value))
                                sbpd = Lic.ActivationDate.Value.AddDays(Lic.ActivationLimit.Value);
                    }
                    if (Lic.ExpirationDate != null && Lic.UseExpirationDate)
                        if (sbpd > Lic.ExpirationDate.Value)
                            sbpd = Lic.ExpirationDate.Value;
                    if (Lic.DayLimit != null && Lic.DayLimit.Value > 0)
                        if (sbpd > sd.AddDays(Lic.DayLimit.Value))
                            sbpd = sd.AddDays(Lic.DayLimit.Value);
                    var udec = new TimeSpan(1, 0, 0, 0);
                    var now = DateTime.Now.ToUniversalTime();
                    // The start date may lie up to one day after now (udec). For example, sbd on
                    // the 10th still passes on the 9th, but now must not be past sbpd.
                    if (!(sbd <= now + udec && now <= sbpd))
                        throw new NullReferenceException();
                    if (Lic.UsageType == LicenseUsageType.None)
                        throw new MemberAccessFault027();
                    break;
                }
                case LicenseUsageType.Subscription:
                    // An exhausted subscription still passes while extra days remain; it fails
                    // only when those are also missing or zero.
                    if (Lic.DaysLeftByUsageType != null && Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0.0)
                    {
                        if (Lic.ExtraDaysLeftByUsageType == null || Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0.0)
                            throw new NotImplFault028();
                    }
                    break;
                case LicenseUsageType.None:
                    throw new Exception();
                default:
                    throw new InvalidCastFault029();
            }
            // Levels are BaseContour + ContourInterval * i. For example, base 100, interval 10 and
            // TotalContours 3 give 100, 110 and 120.
            var il = new List<double>((int)TotalContours);
            for (int i = 0; i < TotalContours; ++i)
            {
                il.Add(BaseContour + ContourInterval * i);
            }
            // With TotalContours of zero, nothing is created and null is returned.
            if (il.Count <= 0)
            {
                return null;
            }
            string cfn = ContourFieldName;
            int cindex;
            IFields fields = (IFields)GetRequiredFields(cfn, OutputSpatialReference, out cindex);
            // OutputStorage must be either a workspace or a feature dataset; any other object
            // fails the IFeatureDataset cast.
            IWorkspace workspace = OutputStorage as IWorkspace;
            if (workspace == null)
            {
                workspace = ((IFeatureDataset)OutputStorage).Workspace;
            }
            bool nameInvalid;
            if (workspace.IsSdeWorkspace() && !FieldExtensionMethods.IsSdeFieldNameValid(cfn))
                nameInvalid = true;
            else if (workspace.IsPersonalGdbWorkspace() || workspace.IsFileGdbWorkspace() || workspace.IsInMemoryWorkspace())
                nameInvalid = !FieldExtensionMethods.IsLocalGdbFieldNameValid(cfn);
            else
                nameInvalid = false;
            // An invalid name is replaced by a unique generated one before the fields reach
            // CorrectFields.
            if (nameInvalid)
            {
                var field = (IFieldEdit)fields.get_Field(cindex);
                field.Name = cfn = FieldExtensionMethods.GenerateUniqueFieldName(cfn, fields);
            }
            DatasetUtils.CorrectFields(workspace, ref fields);
            // The name is read back at cindex because CorrectFields may have altered it, and that
            // name is used to find the field again after creation.
            cfn = fields.get_Field(cindex).Name;
            ISpatialReference sr = OutputSpatialReference;
            var output = OutputStorage;
            var featureClassName = OutputFeatureClassName;
            var outputFs = FeatureClassUtils.CreateFeatureClass(output, featureClassName, sr, esriFeatureType.esriFTSimple, esriGeometryType.esriGeometryPolyline, fields, true);
            // The index is looked up on the created class, since its field order includes the
            // required fields; a result below zero skips writing values.
            cindex = outputFs.FindField(cfn);
            IEnvelope env = ((IRasterProps)RasterBand).Extent;
            IPnt ycs = ((IRasterProps)RasterBand).MeanCellSize();
            // The origin and span use cell centres. For example, XMin 0, XMax 100 and cell size 10
            // give x0 = 5 and dx = 90.
            var x0 = env.XMin + 0.5 * ycs.X;
            var dx = env.XMax - 0.5 * ycs.X - x0;
            var y0 = env.YMin + 0.5 * ycs.Y;
            var dy = env.YMax - 0.5 * ycs.Y - y0;
            var ctiora = new CachedRasterReader(RasterBand, ZFactor);
            ctiora.Read();
            IFeatureCursor contourCursor = null;
            try
            {
                var dzpoints = ctiora.Width;
                var dsections = ctiora.Height;
                // The spacing between cell centres: with 10 columns and dx 90, dpointx is 10. A
                // single row or column divides by zero.
                var dpointx = dx / (dzpoints - 1);
                var dpointy = dy / (dsections - 1);
                bool clip = ClipBoundingContours;
                var isolines = new ContourGenerator(ctiora, il, x0, y0, dpointx, dpointy) { IsOpen = clip };
                using (var trackcc = new TrackCancelHelper(trackCancel))
                {
                    // The progress total is one step per row of cells (dsections - 1) plus one
                    // step per contour level, matching the two loops below.
                    trackcc.SetProgressorValues(0, dsections - 1 + il.Count, 1);
                    trackcc.Message = BriteTra.Resources.Resource.BuildingСontours;
                    // Each (pos, section) names the cell between adjacent rows and columns, so
                    // (Width - 1) * (Height - 1) cells are traced, with rows walked from the last
                    // down to zero.
                    for (var section = dsections - 2; 0 <= section; --section)
                    {
                        for (int pos = 0, count = dzpoints - 1; pos < count; ++pos)
                        {
                            trackcc.VerifyCancellation<UserCancelException>();
                            isolines.TraceCells(pos, section);
                        }
                        trackcc.Step();
                    }
                    IFeatureBuffer buffer = outputFs.CreateFeatureBuffer();
                    contourCursor = outputFs.Insert(useBuffering: true);
                    // One polyline, one point collection and one feature buffer are reused for
                    // every feature; the shape is set on the buffer each time before the insert.
                    IPolyline polyline = new PolylineClass { SpatialReference = ((IGeoDataset)outputFs).SpatialReference };
                    var pc = (IPointCollection4)polyline;
                    var geometryBridge = (IGeometryBridge2)GeometryUtils.GetGeometryEnvironment();
                    var contourCount = il.Count;
                    for (var cc = 0; cc < contourCount; ++cc)
                    {
                        foreach (var el in isolines.GetCellLines(cc))
                        {
                            // The polyline is emptied first; without this, each line would keep
                            // the points of the previous one.
                            polyline.SetEmpty();
                            WKSPoint[] wkspoints = new WKSPoint[el.Count];
                            for (int epc = 0, wpc = el.Count; epc < wpc; ++epc)
                            {
                                trackcc.VerifyCancellation<UserCancelException>();
                                // Generator points are in grid units and are mapped back to map
                                // coordinates. For example, X = 2.5 with x0 5 and dpointx 10 gives
                                // 30.
                                wkspoints[epc].X = x0 + dpointx * el[epc].X;
                                wkspoints[epc].Y = y0 + dpointy * el[epc].Y;
                            }
                            geometryBridge.AddWKSPoints(pc, ref wkspoints);
                            buffer.Shape = (IGeometry)polyline;
                            // The level value written is il[cc], so every line from
                            // GetCellLines(cc) is tagged with the same contour level.
                            if (0 <= cindex)
                            {
                                buffer.set_Value(cindex, il[cc]);
                            }
                            contourCursor.InsertFeature(buffer);
                        }
                        trackcc.Step();
                    }
                }
            }
            finally
            {
                // The buffered insert cursor is a COM object and is released even when
                // cancellation or an error leaves the loop early.
                if (contourCursor != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(contourCursor);
            }
            return outputFs;
        }
        #endregion Public methods
    }
}
