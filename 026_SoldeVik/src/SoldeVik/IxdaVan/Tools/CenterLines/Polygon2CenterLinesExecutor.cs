using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Tools.Properties;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using static SoldeVik.Common.Licensing.License;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.CenterLines
{
    public class Polygon2CenterLinesExecutor
    {
        private static TrackCancelHelper currentTrackCancelHelper;

        public IFeatureLayer InputFeatureLayer { get; set; }
        public bool UseSelectedFeatures { get; set; }
        public object OutputStorage { get; set; }
        public string OutputFeatureClassName { get; set; }
        public ISpatialReference OutputSpatialReference { get; set; }
        public bool AddIdField { get; set; }
        public string IdFieldName { get; set; }

        private IWorkspace OutputWorkspace
        {
            get
            {
                // Workspace for OutputStorage
                IWorkspace wsOut = OutputStorage as IWorkspace;
                if (wsOut == null)
                    wsOut = ((IFeatureDataset) OutputStorage).Workspace;
                return wsOut;
            }
        }

        public IFeatureClass Execute(ITrackCancel trackCancel = null, IGPMessages gpMessages = null)
        {
#if !Debug
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                int? _hostId = TimeLimitedLicense.Lic.HostID;
                if (!_hostId.HasValue || _hostId.Value != MachineIdentity.MachineCode)
                    throw new SysFault122();
            }

            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    DateTime _activationDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1),
                             _startDate = DateTime.MinValue,
                             _endDate = DateTime.MaxValue;
                    if (_startDate < _activationDate)
                        _startDate = _activationDate;
                    if (TimeLimitedLicense.Lic.CreationDate != null && _startDate < TimeLimitedLicense.Lic.CreationDate.Value)
                        _startDate = TimeLimitedLicense.Lic.CreationDate.Value;
                    if (TimeLimitedLicense.Lic.ActivationDate != null && _startDate < TimeLimitedLicense.Lic.ActivationDate.Value)
                        _startDate = TimeLimitedLicense.Lic.ActivationDate.Value;
                    if (TimeLimitedLicense.Lic.ActivationDate != null &&
                        TimeLimitedLicense.Lic.ActivationLimit != null && TimeLimitedLicense.Lic.ActivationLimit.Value > 0 &&
                        _endDate > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                        _endDate = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                    if (TimeLimitedLicense.Lic.ExpirationDate != null && TimeLimitedLicense.Lic.UseExpirationDate &&
                        _endDate > TimeLimitedLicense.Lic.ExpirationDate.Value)
                        _endDate = TimeLimitedLicense.Lic.ExpirationDate.Value;
                    if (TimeLimitedLicense.Lic.DayLimit != null && TimeLimitedLicense.Lic.DayLimit.Value > 0 &&
                        _endDate > _activationDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                        _endDate = _activationDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);

                    TimeSpan _delta = new TimeSpan(1, 0, 0, 0);
                    DateTime _date = DateTime.Now;
                    _activationDate = _date.ToUniversalTime();
                    if (_startDate > _activationDate + _delta || _activationDate > _endDate)
                        throw new InvalidOperationException();
                    if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                        throw new NotSupportedFault123();
                    break;

                case LicenseUsageType.Subscription:
                    if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null &&
                        TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0)
                    {
                        if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null ||
                            TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
                            throw new NotImplFault124();
                    }

                    break;

                case LicenseUsageType.None:
                    throw new InvalidOperationException();

                default:
                    throw new GenericFault125();
            }
#endif

            Validate();

            TrackCancelHelper _trackCancelHelper = new TrackCancelHelper(trackCancel);
            try
            {
                _trackCancelHelper.Message = Resources.LocalizedText0411;

                IFeatureClass _inputFeatureClass = InputFeatureLayer.FeatureClass;
                if (OutputSpatialReference == null)
                    OutputSpatialReference = ((IGeoDataset) (object) _inputFeatureClass).SpatialReference ??
                                             ((IGeoDataset) InputFeatureLayer).SpatialReference;

                // Handle the case where OutputFeatureClassName is a path and not just a name
                IWorkspace _workspaceOut = OutputWorkspace;
                string _outputFeatureClassName = DatasetUtils.CorrectDatasetName(_workspaceOut,
                                                                                 OutputFeatureClassName, true);
                if (DatasetUtils.NameExists(_workspaceOut, esriDatasetType.esriDTFeatureClass,
                                            _outputFeatureClassName))
                    DatasetUtils.RemoveDatasetForcibly(_workspaceOut, esriDatasetType.esriDTFeatureClass,
                                                       _outputFeatureClassName);

                GxTableType _outputTableType = TableUtils.DetectGxTableType((IDataset) _workspaceOut);
                esriGeometryType _outputShapeType = esriGeometryType.esriGeometryPolyline;
                IList<int> _indices = new List<int>();
                IFields _inputFields = _inputFeatureClass.Fields;
                IFields _outputFields =
                    _inputFields.CloneFields(_outputTableType, _outputShapeType, _indices);
                _outputFields.UpdateAliases(InputFeatureLayer as ILayerFields);
                if (AddIdField)
                {
                    IField _idField = FieldExtensionMethods.CreateIdField(IdFieldName);
                    ((IFieldsEdit) _outputFields).AddField(_idField);
                    _indices.Add(_inputFields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0));
                }
                _outputFields.ResetServiceFieldsMapping(_indices);
                DatasetUtils.CorrectFieldNames(((IDataset) _inputFeatureClass).Workspace, _workspaceOut,
                                               _outputTableType, ref _outputFields);
                IFeatureClass _outputFeatureClass = FeatureClassUtils.CreateFeatureClass(OutputStorage,
                                                                                         _outputFeatureClassName, OutputSpatialReference
                                                                                       , _inputFeatureClass.FeatureType, _outputShapeType, _outputFields, true);
                _outputFields.UpdateFieldMappingEx(_outputFeatureClass.Fields,
                                                   _workspaceOut as ISQLSyntax, _indices);

                // Open workspace edit session
                using (LoadOnlyScope _loadOnlyScope = new LoadOnlyScope(_outputFeatureClass))
                {
                    ShapefileWorkspaceEditor _workspaceEditor = new ShapefileWorkspaceEditor(_workspaceOut);
                    bool _failed = false;
                    _workspaceEditor.SetEditingState(false);
                    try
                    {
                        Execute(_outputFeatureClass, _indices, _trackCancelHelper, gpMessages);
                    }
                    catch (Exception)
                    {
                        _failed = true;
                        throw;
                    }
                    finally
                    {
                        _workspaceEditor.SetEditingState(_failed, "");
                    }
                }
                _trackCancelHelper.VerifyCancellation<OperationCanceledException>();
                if (TableUtils.IsShapefileDataset((IDataset) _outputFeatureClass))
                {
                    _trackCancelHelper.Message = Resources.LocalizedText0511;
                    FeatureClassUtils.CreateSpatialIndex(_outputFeatureClass);
                }
                return _outputFeatureClass;
            }
            finally
            {
                if (_trackCancelHelper != null) _trackCancelHelper.Dispose();
            }
        }

        private void Execute(IFeatureClass fcOut, IList<int> copyFieldsIndices,
                             TrackCancelHelper trackCancelHelper, IGPMessages gpMessages)
        {
            #region Set track cancel parameters

            int _selectedCount, _totalCount;
            SoldeVik.Utils.AL.LayerUtils.CountLayerFeatures(InputFeatureLayer, out _selectedCount, out _totalCount);
            int _count = UseSelectedFeatures ? _selectedCount : _totalCount;
            trackCancelHelper.SetProgressorValues(0, _count, 1);
            trackCancelHelper.Message = string.Format(Resources.LocalizedText0311,
                                      _count);
            currentTrackCancelHelper = trackCancelHelper;
            #endregion

            ISpatialReference _sr = ((IGeoDataset)(object)InputFeatureLayer.FeatureClass).SpatialReference;
            bool _hasZ = FeatureClassUtils.GetHasZ(fcOut), _hasM = FeatureClassUtils.GetHasM(fcOut);
            PolylineClass _plBuffer = new PolylineClass { SpatialReference = _sr, ZAware = _hasZ, MAware = _hasM };
            GeometrySerializer _geometrySerializer = null;
            IFeatureCursor _outputFeatureCursor = null;
            try
            {
                IFeatureBuffer _outputFeatureBuffer = fcOut.CreateFeatureBuffer();
                _outputFeatureCursor = fcOut.Insert(true);
                _geometrySerializer = new GeometrySerializer(_sr, new GeometrySerializer.CancelPredicate(OnStepProgressor));
                IFeatureCursor _featureCursor = SearchFeatures(InputFeatureLayer, UseSelectedFeatures);
                IFeature _feature;
                while ((_feature = _featureCursor.NextFeature()) != null)
                {
                    IGeometry _shapeCopy = GeometryUtils.Clone<IGeometry>(_feature.Shape);
                    GeometryUtils.Simplify<IGeometry>(_shapeCopy);
                    if (!GeometryUtils.IsNullOrEmpty(_shapeCopy))
                    {
                        trackCancelHelper.VerifyCancellation<OperationCanceledException>();
                        bool _hasZInDataset = ((IZAware) _shapeCopy).ZAware;
                        foreach (IGeometry _polylineGeometry in _geometrySerializer.EnumerateParts(_shapeCopy))
                        {
                            if (_hasZInDataset)
                            {
                                if (_polylineGeometry != null)
                                {
                                    ((IZAware) _polylineGeometry).ZAware = true;
                                    IPointCollection _points = _polylineGeometry as IPointCollection;
                                    if (_points != null)
                                    {
                                        IEnumVertex _enumVertex = _points.EnumVertices;
                                        _enumVertex.Reset();
                                        int _partIndex, _vertexIndex;
                                        IPoint _point;
                                        _enumVertex.Next(out _point, out _partIndex, out _vertexIndex);
                                        while (_point != null)
                                        {
                                            _enumVertex.put_Z(0);
                                            _enumVertex.Next(out _point, out _partIndex, out _vertexIndex);
                                        }
                                    }
                                }
                            }
                            _outputFeatureBuffer.Shape = _polylineGeometry ?? _plBuffer;
                            RowBufferExtensions.CopyFieldValues(_outputFeatureBuffer, copyFieldsIndices, _feature);
                            _outputFeatureCursor.InsertFeature(_outputFeatureBuffer);
                        }
                        trackCancelHelper.Step();
                    }
                }
            }
            finally
            {
                if (_outputFeatureCursor != null)
                    Marshal.ReleaseComObject(_outputFeatureCursor);
                if (_geometrySerializer != null)
                    _geometrySerializer.ResetSerializer();
            }
        }

        private static IFeatureCursor SearchFeatures(IFeatureLayer featureLayer, bool selectionOnly)
        {
            if (featureLayer == null) return null;
            QueryFilterClass _qf = new QueryFilterClass();
            bool _recycling = true;
            IFeatureCursor _featureCursor = null;
            if (selectionOnly)
            {
                ICursor _inputCursor;
                SoldeVik.Utils.AL.LayerUtils.GetSelectionSet(featureLayer).Search(_qf, _recycling, out _inputCursor);
                _featureCursor = (IFeatureCursor) _inputCursor;
            }
            else
            {
                if (featureLayer is IDisplayTable)
                {
                    IDisplayTable _displayTable = featureLayer as IDisplayTable;
                    _featureCursor =
                        (IFeatureCursor) _displayTable.SearchDisplayTable(_qf, _recycling);
                }
                else
                    _featureCursor = featureLayer.Search(_qf, _recycling);
            }

            return _featureCursor;
        }

        private static bool OnStepProgressor(int position)
        {
            TrackCancelHelper _trackCancelHelper = currentTrackCancelHelper;
            _trackCancelHelper.VerifyCancellation<OperationCanceledException>();
            currentTrackCancelHelper.Position = position;
            return true;
        }

        private void Validate()
        {
            if (InputFeatureLayer == null)
                throw new RequiredParameterNullException(nameof(InputFeatureLayer));
            if (OutputStorage == null)
                throw new RequiredParameterNullException(nameof(OutputStorage));
            if (OutputFeatureClassName == null)
                throw new RequiredParameterNullException(nameof(OutputFeatureClassName));
            if (OutputFeatureClassName.Length == 0)
                throw new InvalidRequiredParameterException(nameof(OutputFeatureClassName));
        }
    }
}
