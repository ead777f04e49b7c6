/*
 * Holds the settings for one near-analysis run as plain auto-properties with no checks or
 * defaults. Most optional outputs come as a Use flag followed by the name of the field it
 * controls.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.Configurator.Configs;

namespace IxdaVan
{
	internal sealed class NearOptions
    {
		public bool ShowLines { get; set; }
		public bool ShowPoints { get; set; }
		
		/// <summary>
		/// Nullable, so "no value" can be told apart from any number; nothing here sets a value.
		/// </summary>
		public Nullable<int> MaxResults { get; set; }
		public Nullable<double> SearchRadius { get; set; }
		
		public esriUnits RadiusUnits { get; set; }
		
		public bool UseGeodesic { get; set; }
		public string OutputPath { get; set; }
		
		public LengthMeasurementType LengthType { get; set; }
		
		public esriUnits DistanceUnits { get; set; }
		
		public bool AppendToTable { get; set; }
		public string TableName { get; set; }
		
		public bool OverwriteExisting { get; set; }
		public string InputFieldName { get; set; }
		
		/// <summary>
		/// Nothing enforces that a field name is set when its flag is true; whoever reads these
		/// settings must check both.
		/// </summary>
		public bool UseInputFid { get; set; }
		public string InputFidField { get; set; }
		
		public bool UseDatasetPath { get; set; }
		public string DatasetPathField { get; set; }
		
		public bool UseXField { get; set; }
		public string XFieldName { get; set; }
		
		public bool UseYField { get; set; }
		public string YFieldName { get; set; }
		
		public bool UseInputXField { get; set; }
		public string InputXFieldName { get; set; }
		
		public bool UseInputYField { get; set; }
		public string InputYFieldName { get; set; }
		
		public bool UseAngleField { get; set; }
		public string AngleFieldName { get; set; }
		
		public bool UseDistanceAlongField { get; set; }
		public string DistanceAlongFieldName { get; set; }
    }
}
