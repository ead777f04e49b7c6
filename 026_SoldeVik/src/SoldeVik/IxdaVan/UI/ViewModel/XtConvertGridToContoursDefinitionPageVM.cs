/*
 * Drives the contour-definition page of a grid-to-contours tool. It wraps the contour interval,
 * base contour and z-factor parameters in distance-control view models and derives a summary of
 * the contours the settings would produce. When the input raster changes, it reads the minimum and
 * maximum of the chosen band from its statistics, computing them if absent. It then resets the
 * base contour to the minimum and picks an interval that splits the range into the tool's default
 * count. Edits to the numeric values swap missing or non-positive entries for defaults, then
 * recompute the contour count and the lowest and highest contour values.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesRaster;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.MahApps.Metro.Data;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Extensibility;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtConvertGridToContoursDefinitionPageVM : XtBaseParamPageVM
    {
        #region Private fields
		
        private XtDoubleValueParameter _contourIntervalParam;
        private XtDoubleValueParameter _baseContourParam;
        private XtDoubleValueParameter _zFactorParam;

        private XtIntValueParameter _rasterBandParam;

        /// <summary>
        /// These cache the band's value range and the derived summary, and back the bound
        /// properties below.
        /// </summary>
        private double _zMinValue;
        private double _zMaxValue;
        private double _minContourValue;
        private double _maxContourValue;
        private double _totalContourValues;

        /// <summary>
        /// Set while UpdateAllValues runs, so a second bulk reset cannot start until the first one
        /// finishes.
        /// </summary>
        private bool _updating;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="XtConvertGridToContoursDefinitionPageVM"/>.
        /// </summary>
        public XtConvertGridToContoursDefinitionPageVM(IXtTool tool, XtBaseToolVM toolVM) : base (tool, toolVM)
		{
			_title = Resources.ConvertGridToContours_ContourDefinition;

			_rasterBandParam = (XtIntValueParameter)toolVM.Parameters[ToolConstants.PARAM_RASTER_BAND];

			_contourIntervalParam = (XtDoubleValueParameter)toolVM.Parameters[ToolConstants.PARAM_CONTOUR_INTERVAL];
			_baseContourParam = (XtDoubleValueParameter)toolVM.Parameters[ToolConstants.PARAM_BASE_CONTOUR];
			_zFactorParam = (XtDoubleValueParameter)toolVM.Parameters[ToolConstants.PARAM_Z_FACTOR];
			_zFactorParam.Interval = 0.1;

			// Each control hides its own label; the page gets the display names through the Title
			// properties instead.
			ContourIntervalVM = new XtDistanceControlVM(tool, toolVM, _contourIntervalParam) { ShowLabel = false };
			BaseContourVM = new XtDistanceControlVM(tool, toolVM, _baseContourParam) { ShowLabel = false };
			ZFactorVM = new XtDistanceControlVM(tool, toolVM, _zFactorParam) { ShowLabel = false };
		}

	    protected override UserControl ConstructView()
	    {
		    return new XtConvertGridToContoursDefinitionPage();
	    }
        #endregion
		
		#region XtBaseParamPageVM Overrides

        /// <summary>
        /// The page counts as complete only when the base checks pass and all three controls hold a
        /// value.
        /// </summary>
        public override bool Complete
        {
            get
            {
                return base.Complete &&
                       ContourIntervalVM.Value != null &&
                       BaseContourVM.Value != null &&
                       ZFactorVM.Value != null;
            }
        }

        /// <summary>
        /// Handles a change of a parameter property.
        /// </summary>
        /// <param name="parameter">The parameter that changed.</param>
        /// <param name="paramPropertyName">The name of the changed property.</param>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
	        // An input raster change reads the new range and resets every value, then returns
	        // before the numeric handling below. A null or empty property name counts as a change
	        // too.
	        if (parameter.Name == ToolConstants.PARAM_INPUT_RASTER)
	        {
		        if (string.IsNullOrEmpty(paramPropertyName) || string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Parameter.ValueAsText) == 0)
		        {
			        UpdateZMinMax(parameter as XtRasterLayerParameter);
			        UpdateAllValues();
			        return;
		        }
	        }

	        // Other parameters matter here only when their numeric Value changes.
	        if (string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Numeric.Value) != 0)
		        return;

	        switch (parameter.Name)
	        {
		        case ToolConstants.PARAM_CONTOUR_INTERVAL:
			        if (ContourIntervalVM.Value == null || ContourIntervalVM.Value <= 0)
			        {
				        // With range 100 to 500 and a default count of 5, the interval becomes
				        // (500 - 100) / 4 = 100.
				        ContourIntervalVM.Value = (ZMaxValue - ZMinValue) / (((XtConvertGridToContoursTool)_tool).DefaultTotalContourValues - 1);
			        }
			        UpdateResultValues();
					break;
		        case ToolConstants.PARAM_BASE_CONTOUR:
					// The base is only defaulted once a band has been picked from a raster:
					// UpdateZMinMax sets Altered on success and clears it when the raster is
					// removed.
					if (BaseContourVM.Value == null && _rasterBandParam.GpParameter.Altered)
					{
						BaseContourVM.Value = ZMinValue;
					}
					UpdateResultValues();
					break;
		        case ToolConstants.PARAM_Z_FACTOR:
			        if (ZFactorVM.Value == null || ZFactorVM.Value <= 0)
			        {
				        ZFactorVM.Value = 1;
			        }
			        UpdateResultValues();
					break;
	        }
	        
        }

        protected override void Dispose(bool disposing)
        {
	        if (!IsDisposed)
	        {
		        if (disposing)
		        {
			        if (ContourIntervalVM != null)
				        ContourIntervalVM.Dispose();
			        if (BaseContourVM != null)
				        BaseContourVM.Dispose();
			        if (ZFactorVM != null)
				        ZFactorVM.Dispose();
				}
				base.Dispose(disposing);
			}
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Summary rule: count = 1 + floor((ZMax - base) * zFactor / interval). For example, ZMax
        /// 500, base 100, z-factor 1 and interval 100 give 1 + 4 = 5, with the lowest contour at
        /// 100 and the highest at 100 + 100 * 4 = 500. Nothing changes while any value is missing
        /// or the interval is zero.
        /// </summary>
        private void UpdateResultValues()
        {
	        if (ZFactorVM.Value == null || BaseContourVM.Value == null || ContourIntervalVM.Value == null)
		        return;

	        double zFactor = ZFactorVM.Value.Value;
	        double baseContour = BaseContourVM.Value.Value;
	        double interval = ContourIntervalVM.Value.Value;

	        if (interval == 0)
		        return;

			var totalContourValues = 1 + Convert.ToInt32(Math.Floor((ZMaxValue - baseContour) * zFactor / interval));
	        TotalContourValues = totalContourValues;

	        MinContourValue = baseContour * zFactor;
            // An infinite interval makes the floor term 0, so the count is 1. Substituting 0 here
            // keeps the maximum equal to the minimum rather than infinity times zero.
            MaxContourValue = MinContourValue + (Double.IsInfinity(interval) ? 0 : interval) * (totalContourValues - 1);
        }

        /// <summary>
        /// Rereads the range from the band number already stored in the band parameter, then
        /// overwrites base and interval regardless of what the user entered.
        /// </summary>
        private void UpdateAllValues()
        {
	        if (_updating)
		        return;
	        _updating = true;
	        UpdatedZMinMaxValues(InputRasterParam);
	        BaseContourVM.Value = ZMinValue;
	        // Same default-interval formula as used when the interval is missing or non-positive.
	        ContourIntervalVM.Value = (ZMaxValue - ZMinValue) / (((XtConvertGridToContoursTool)_tool).DefaultTotalContourValues - 1);
	        UpdateResultValues();
	        _updating = false;
        }

        /// <summary>
        /// Updates the minimum and maximum values from the selected band of the input raster
        /// </summary>
        /// <param name="rasterLayerParam">The input raster layer parameter.</param>
        private void UpdatedZMinMaxValues(XtRasterLayerParameter rasterLayerParam)
        {
	        // Any early return here keeps the previous ZMin and ZMax, so the reset below uses the
	        // old range.
	        if (String.IsNullOrEmpty(InputRasterParam.DataSourcePath))
		        return;
	        // The band parameter holds a double; it is truncated to a band index.
	        int rasterBandNo = (int) _rasterBandParam.Value;
	        IXtRasterBand rasterBand = rasterLayerParam.GetRasterBand(rasterBandNo);
	        if (rasterBand == null)
		        return;
	        IXtRasterStatistics rasterStats = GetRasterStatistics(rasterBand);
	        if (rasterStats == null)
		        return;

	        ZMinValue = rasterStats.Minimum;
	        ZMaxValue = rasterStats.Maximum;
        }

        /// <summary>
        /// Updates the minimum and maximum values of the input raster
        /// </summary>
        /// <param name="rasterLayerParam">The input raster layer parameter.</param>
        private void UpdateZMinMax(XtRasterLayerParameter rasterLayerParam)
        {
	        // With no data source, every derived value is zeroed and the band parameter reset.
	        // Clearing Altered stops the base-contour default from firing until a new raster is
	        // read.
	        if (string.IsNullOrEmpty(InputRasterParam.DataSourcePath))
	        {
		        ZMinValue = 0d;
		        ZMaxValue = 0d;

		        TotalContourValues = 0d;
		        MinContourValue = 0d;
		        MaxContourValue = 0d;
		        _rasterBandParam.Value = 0d;
		        _rasterBandParam.GpParameter.Altered = false;
		        return;
	        }

	        int rasterBandNo;
	        // The band is chosen by the layer parameter and its number returned through the out
	        // value. Storing it below lets UpdatedZMinMaxValues read the same band later.
	        IXtRasterBand rasterBand = rasterLayerParam.GetXtRasterBand(out rasterBandNo);
            if (rasterBand == null)
		        return;

            IXtRasterStatistics rasterStats = GetRasterStatistics(rasterBand);
			if (rasterStats == null)
				return;

            ZMinValue = rasterStats.Minimum;
            ZMaxValue = rasterStats.Maximum;

			_rasterBandParam.Value = rasterBandNo;
            _rasterBandParam.GpParameter.Altered = true;
        }

        /// <summary>
        /// Statistics and histogram are computed only when the band has none. Any exception becomes
        /// null, which callers take as a reason to leave the range unchanged.
        /// </summary>
        private IXtRasterStatistics GetRasterStatistics(IXtRasterBand rasterBand)
        {
            try
            {
                if (!rasterBand.HasStatistics)
                    rasterBand.ComputeStatsAndHist();
                return rasterBand.Statistics;
            }
            catch (Exception)
            {
                return null;
            }
        }
		#endregion
		#region Properties

        /// <summary>
        /// Joins the base error with each control's error text, one per line. A control is included
        /// only when its messages report errors and the text is not blank. The final Trim drops the
        /// trailing line break.
        /// </summary>
        public override string Error
		{
			get
			{
				var sb = new System.Text.StringBuilder(base.Error);
                if (ContourIntervalVM.Messages.HasErrors())
                {
	                string error = ContourIntervalVM.Error;
	                if (!string.IsNullOrWhiteSpace(error))
		                sb.AppendLine(error);
                }
                if (BaseContourVM.Messages.HasErrors())
                {
	                string error = BaseContourVM.Error;
	                if (!string.IsNullOrWhiteSpace(error))
		                sb.AppendLine(error);
                }
                if (ZFactorVM.Messages.HasErrors())
                {
	                string error = ZFactorVM.Error;
	                if (!string.IsNullOrWhiteSpace(error))
		                sb.AppendLine(error);
                }
                return sb.ToString().Trim();
			}
		}

        /// <summary>
        /// Both setters raise changing and changed notifications under this tool's binding member
        /// names, so bound views refresh.
        /// </summary>
        public double ZMinValue
        {
            get { return _zMinValue; }
            set
            {
                OnPropertyChanging(ToolConstants.BindingMembers.XtConvertGridToContours.ZMinValue);
                _zMinValue = value;
                OnPropertyChanged(ToolConstants.BindingMembers.XtConvertGridToContours.ZMinValue);
            }
        }

        public double ZMaxValue
        {
            get { return _zMaxValue; }
            set
            {
                OnPropertyChanging(ToolConstants.BindingMembers.XtConvertGridToContours.ZMaxValue);
                _zMaxValue = value;
                OnPropertyChanged(ToolConstants.BindingMembers.XtConvertGridToContours.ZMaxValue);
            }
        }

		public string ContourIntervalTitle
		{
			get { return _contourIntervalParam.DisplayName; }
			
		}
		public string BaseContourTitle
		{ 
			get { return _baseContourParam.DisplayName; }
		}

		public string ZFactorTitle 
		{ 
			get { return _zFactorParam.DisplayName; }
		}

        public XtDistanceControlVM ContourIntervalVM { get; }

        public XtDistanceControlVM BaseContourVM { get; }

        public XtDistanceControlVM ZFactorVM { get; }


        /// <summary>
        /// Looked up from the tool's parameter set on every access rather than cached.
        /// </summary>
        private XtRasterLayerParameter InputRasterParam
        {
	        get { return (XtRasterLayerParameter)_toolVM.Parameters[ToolConstants.PARAM_INPUT_RASTER]; }
        }

		/// <summary>
		/// These use the shared output minimum and maximum binding names instead of tool-specific
		/// ones.
		/// </summary>
		public double MinContourValue
		{
			get { return _minContourValue; }
			set
			{
				OnPropertyChanging(ToolConstants.BindingMembers.OutputMinimumValue);
				_minContourValue = value;
				OnPropertyChanged(ToolConstants.BindingMembers.OutputMinimumValue);
			}
		}

		public double MaxContourValue
		{
			get { return _maxContourValue; }
			set
			{
				OnPropertyChanging(ToolConstants.BindingMembers.OutputMaximumValue);
				_maxContourValue = value;
				OnPropertyChanged(ToolConstants.BindingMembers.OutputMaximumValue);
			}
		}

        /// <summary>
        /// Held as a double, although UpdateResultValues always stores a whole count.
        /// </summary>
        public double TotalContourValues
        {
	        get { return _totalContourValues; }
	        set
	        {
		        OnPropertyChanging(ToolConstants.BindingMembers.XtConvertGridToContours.TotalContourValues);
		        _totalContourValues = value;
		        OnPropertyChanged(ToolConstants.BindingMembers.XtConvertGridToContours.TotalContourValues);
	        }
        }

        #endregion
    }
}
