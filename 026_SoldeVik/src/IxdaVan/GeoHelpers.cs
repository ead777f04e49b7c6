using System.Collections.Generic;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Tools.Many2One;
using SoldeVik.Utils.AL;
using BriteTra.Resources;

namespace IxdaVan
{
	/// <summary>
	/// Layer, spatial reference, field and graphics helper methods.
	/// </summary>
	static class GeoHelpers
	{
		/// <summary>
		/// Returns the display feature class if the layer is a GeoFeatureLayer,
		/// otherwise the feature class of a valid FeatureLayer.
		/// </summary>
		/// <param name="layer">Layer to inspect</param>
		/// <returns>IFeatureClass, or null if the layer is not a valid feature layer</returns>
		public static IFeatureClass GetFeatureClass( ILayer layer )
		{
			IFeatureLayer featureLayer = layer as IFeatureLayer;

			// Returns null for null input, for non-feature layers and for layers that fail the
			// validity check.
			if ( featureLayer != null && LayerChecker.IsLayerValid(featureLayer, true) )
			{
				// A GeoFeatureLayer answers with its DisplayFeatureClass rather than FeatureClass,
				// so the caller gets the class the layer actually displays.
				IGeoFeatureLayer geoFeatureLayer = featureLayer as IGeoFeatureLayer;

				if (geoFeatureLayer != null)
				{
					return geoFeatureLayer.DisplayFeatureClass;
				}

				return featureLayer.FeatureClass;
			}

			return null;
		}

		/// <summary>
		/// Gets the spatial reference for an object that supports it, or null if the object does not support it.
		/// </summary>
		/// <param name="dataset">A dataset, or object that implements IGeoDataset.</param>
		/// <returns>An ISpatialReference instance. If the object does not support IGeoDataset, it returns null.</returns>
		public static ISpatialReference GetSpatialReference( IDataset dataset )
		{
			IGeoDataset geoDataset = dataset as IGeoDataset;

			if ( geoDataset != null )
			{
				// The dataset's own spatial reference is returned, not a copy, and may itself be
				// null.
				return geoDataset.SpatialReference;
			}

			return null;
		}

		/// <summary>
		/// <c>SpatialReference</c> Helpers to ensure correct XY Tolerance setting.
		/// </summary>
		/// <param name="spatialReference">ISpatialReference</param>
		/// <param name="tolerance">requested tolerance</param>
		/// <returns>Copy of the ISpatialReference with the requested XY tolerance</returns>
		public static ISpatialReference WithXYTolerance( ISpatialReference spatialReference, double tolerance )
		{
			// Cloning first leaves the caller's spatial reference untouched; every tolerance
			// change below goes to the copy only.
			IClone     c = spatialReference as IClone;
			ISpatialReference d = c.Clone( ) as ISpatialReference;

			ISpatialReferenceTolerance e = d as ISpatialReferenceTolerance;

			if ( e != null )
			{
				// Reset the tolerance settings of the copy unless the current tolerance is too large.
				if ( e .XYToleranceValid != esriSRToleranceEnum.esriSRToleranceTooLarge)
				{
					// Minimum then default tolerance resets the copy to the spatial reference's
					// own default before the requested value is applied. This reset is skipped
					// when the current tolerance is already flagged too large.
					e.SetMinimumXYTolerance( );
					e.SetDefaultXYTolerance( );
				}

				// Set the spatial reference tolerance to the requested tolerance.
				e.XYTolerance = tolerance;
			}

			// The copy is returned even when it lacks ISpatialReferenceTolerance, in which case
			// its tolerance is unchanged from the source.
			return d;
		}

		/// <summary>
		/// Convenience method to convert the tolerance specified by the user to the
		/// units of the spatial reference, and set the spatial reference Tolerances properly.
		/// </summary>
		/// <param name="spatialReference">spatial reference to be modified</param>
		/// <param name="userTolerance">tolerance value and units</param>
		public static void ApplyTolerance( ref ISpatialReference spatialReference, Tolerance userTolerance )
		{
			// Convert to units of the dataset if user specified a unit.
			double tolerance = ( userTolerance.Units != esriUnits.esriUnknownUnits ) ?

								// Convert to the units of the spatial reference.
								UnitConverter.ConvertUnits( userTolerance.Value, userTolerance.Units, (ISpatialReferenceInfo) spatialReference ) :

								// Unknown units: pass it along as-is.
								userTolerance.Value;

			// Overwrite the current tolerances, get back a clone of modified spatial reference.
			spatialReference = WithXYTolerance( spatialReference, tolerance );
		}

		/// <summary>
		/// Renames fields whose names are not valid for the target workspace type
		/// </summary>
		/// <param name="tableType">Which workspace type</param>
		/// <param name="fields">The fields to validate</param>
		/// <param name="log">Messages about the renamed fields</param>
		public static void ValidateFieldNames( GxTableType tableType, ref IFields fields, out string log )
		{
			// To write Bad fields to log
			StringBuilder d = new StringBuilder( );

			// Verify Fields before exporting.
			bool isLocalGdb = ( tableType == GxTableType.GxTableTypeFgeodatabase || tableType == GxTableType.GxTableTypePgeodatabase );

			// Fields are renamed in place through IFieldEdit, so the caller's fields collection
			// changes as well as the log. An empty collection leaves the log empty.
			foreach ( IField field in fields.AsEnumerable() )
			{
				string name = field.Name;

				// Not valid for SDE when exporting to SDE, or not valid for a local geodatabase
				bool isInvalid = ( tableType == GxTableType.GxTableTypeSde && !name.IsSdeFieldNameValid( ) ) ||
								 ( isLocalGdb && !name.IsLocalGdbFieldNameValid( ) );

				// Fields for other workspace types, or with names already valid for the target,
				// keep their names and add nothing to the log.
				if ( !isInvalid )
				{
					continue;
				}

				// Generate a new valid name for the field.
				string newName = name.GenerateUniqueFieldName( null );

				// Add messages to log
				d.AppendLine( string.Format( Resource.Many2OneBadFieldMessage, 
					name, 
					string.Format( Resource.ImportFromKmlFieldNameErrorReservedWord, name ) ) );
				// Each renamed field adds exactly two log lines: the bad name with its reason,
				// then the replacement name.
				d.AppendLine( string.Format( Resource.Many2OneCorrectedFieldMessage, newName ) );

				// Rename field
				((IFieldEdit) field).Name = newName;
			}

			// The log is an empty string when no field was renamed.
			log = d.ToString( );
		}

		/// <summary>
		/// Is the field type a simple numeric, text, date or object ID type
		/// </summary>
		/// <param name="fieldType">Field type to check</param>
		/// <returns>true if supported</returns>
		public static bool IsBasicFieldType( esriFieldType fieldType )
		{
			switch ( fieldType )
			{
				// Supported types
				case esriFieldType.esriFieldTypeSmallInteger:
				case esriFieldType.esriFieldTypeInteger:
				case esriFieldType.esriFieldTypeSingle:
				case esriFieldType.esriFieldTypeDouble:
				case esriFieldType.esriFieldTypeString:
				case esriFieldType.esriFieldTypeDate:
				case esriFieldType.esriFieldTypeOID:
					return true;

				// Geometry, blob, raster, GUID and every other non-simple type are rejected.
				default:
					return false;
			}
		}

		/// <summary>
		/// Adds a red circle marker element to the graphics container for each point
		/// </summary>
		/// <param name="graphicsContainer">Current map focus</param>
		/// <param name="points">List of IPoint to add to map document as elements</param>
		public static void AddPointMarkers( IGraphicsContainer graphicsContainer, List<IPoint> points )
		{
			IRgbColor highlightColor = new RgbColorClass( )
			{
				Red   = 255,
				Green = 0,
				Blue  = 0
			};

			// One symbol instance is shared by every marker element created below.
			ISimpleMarkerSymbol fillSymbol = new SimpleMarkerSymbolClass( )
			{
				Size     = 6,
				Color    = highlightColor,
				Outline  = false,
				Style    = esriSimpleMarkerStyle.esriSMSCircle,
				XOffset  = 0.0,
				YOffset  = 0.0
			};

			// Annotate the points
			foreach ( IPoint point in points )
			{
				IElement element = new MarkerElementClass( )
				{
					Symbol   = fillSymbol,
					Geometry = point,
				};

				// Every element is added with z-order 0, in list order. An empty list adds
				// nothing.
				graphicsContainer.AddElement( element, 0 );
			}
		}
	}
}
