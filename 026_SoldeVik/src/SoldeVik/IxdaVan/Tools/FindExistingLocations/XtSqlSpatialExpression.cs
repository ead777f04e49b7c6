/*
 * Describes a spatial condition between the layer whose path goes to the base expression and a
 * second feature layer, which is captured at construction as its path, definition query and a
 * serialized byte copy. That second layer is rebuilt from the bytes only when first requested. A
 * distance is kept in Esri units and converted for a given spatial reference on request, and
 * Negate swaps the operator for its opposite.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using UnitConverter = SoldeVik.Utils.AL.UnitConverter;
using Units = SoldeVik.Utils.AL.Units;

namespace SoldeVik.IxdaVan.Tools.FindExistingLocations
{
	#region Public Structs and Classes

	public class XtSqlSpatialExpression : XtSqlExpression
	{
		#region Constructors

		public XtSqlSpatialExpression(IFeatureLayer featureLayer, XtSqlSpatialOperator spOper, IFeatureLayer otherFeatureLayer, Parameters parameters)
			: base(XtGpUtilities.GetDataSourceFullPath(featureLayer as IDataLayer)) 
		{
			// Checked before parameters is read, so a null throws with no field set.
			if (parameters == null)
				throw new ArgumentNullException();

			SpatialOperator = spOper;
			OtherDataSourcePath = XtGpUtilities.GetDataSourceFullPath(otherFeatureLayer as IDataLayer);
			// Only the serialized bytes are kept; the passed layer object itself is not stored.
			otherFeatureLayerSer = global::IxdaVan.SqlOperatorLookup.SerializeFeatureLayer(otherFeatureLayer);
            var otherFeatureLayerDef = otherFeatureLayer as IFeatureLayerDefinition;
			// Layers without IFeatureLayerDefinition give an empty query rather than null.
			DefinitionQuery = otherFeatureLayerDef != null ? otherFeatureLayerDef.DefinitionExpression : string.Empty;
			// Units are converted once here; GetDistance does the final conversion per spatial
			// reference.
			distUnits = UnitConverter.ConvertToEsriUnits(parameters.Units);
			distDistance = parameters.Distance;
			// Case-insensitive, so paths differing only in letter case count as one source.
			IsSelfContained = string.Compare(OtherDataSourcePath, DataSourcePath, true) == 0;
		}

		#endregion
        
		#region Properties

		public XtSqlSpatialOperator SpatialOperator { get; private set; }

		#endregion

		#region XtSqlExpression Overrides

		public override XtSqlExpressionType ExpressionType
		{
			get { return XtSqlExpressionType.Spatial; }
		}

		#endregion

		#region Public Properties
        
		public bool IsSelfContained { get; private set; }
        public string DefinitionQuery { get; private set; }

        public IFeatureLayer OtherFeatureLayer
		{ 
			get
			{
				// Deserialized on first access and cached; a null result is not cached, so the
				// next access tries again.
				return otherFeatureLayer ?? (otherFeatureLayer = global::IxdaVan.SqlOperatorLookup.DeserializeFeatureLayer(otherFeatureLayerSer));
			} 
		}

		#endregion

		#region Public Methods

		public override bool SpatialExpressionPresent(string dataSourcePath)
		{
			// Compares only against this expression's own data source, ignoring case; the other
			// layer's path is not checked.
			return string.Compare(dataSourcePath, DataSourcePath, true) == 0;
		}

		public override string OtherDataSourcePath { get; }

		public override void Negate()
		{
			// Operators absent from spatialNegateDict make the indexer throw KeyNotFoundException;
			// negating twice restores the original.
			SpatialOperator = spatialNegateDict[SpatialOperator];
		}

		public double GetDistance(ISpatialReference spatialRef)
		{
			var convertedDist = UnitConverter.ConvertUnits(distDistance, distUnits, spatialRef);
			return convertedDist;
		}

		#endregion

		#region Public Structs and Classes
		
		public sealed class Parameters
		{
			public double Distance { get; set; }

			public Units Units { get; set; }
		}
		
		#endregion
        
		#region Private Fields

		double distDistance;
		esriUnits distUnits;
		readonly byte[] otherFeatureLayerSer;
		IFeatureLayer otherFeatureLayer;

		#endregion
		
		#region Static

		static readonly Dictionary<XtSqlSpatialOperator, XtSqlSpatialOperator> spatialNegateDict = new Dictionary<XtSqlSpatialOperator,XtSqlSpatialOperator> 
		{
			{ XtSqlSpatialOperator.Contain,				XtSqlSpatialOperator.NotContain				},
			{ XtSqlSpatialOperator.NotContain,			XtSqlSpatialOperator.Contain				},
			{ XtSqlSpatialOperator.Cross,				XtSqlSpatialOperator.NotCross				},
			{ XtSqlSpatialOperator.NotCross,			XtSqlSpatialOperator.Cross					},
			{ XtSqlSpatialOperator.Overlap,				XtSqlSpatialOperator.NotOverlap				},
			{ XtSqlSpatialOperator.NotOverlap,			XtSqlSpatialOperator.Overlap				},
			{ XtSqlSpatialOperator.Within,	 			XtSqlSpatialOperator.NotWithin				},
			{ XtSqlSpatialOperator.NotWithin,	 		XtSqlSpatialOperator.Within					}
		};

		#endregion
	}

	#endregion
}
