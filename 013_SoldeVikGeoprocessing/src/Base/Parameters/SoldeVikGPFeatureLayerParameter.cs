/*
 * Wraps a feature layer geoprocessing parameter whose readable properties depend on its direction.
 * FeatureClass and FeatureLayer decode an input value, while LayerName and OutputStorage parse an
 * output location into a feature class name. CheckDirection throws NotSupportedException when a
 * property is read on the wrong direction. Validate applies only to outputs: it checks that the
 * location text can become a feature class name and reports an error if it cannot. _updatePending
 * carries a failed check forward, so a parameter already marked validated is still checked again.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Runtime.InteropServices;
using SoldeVik.Geoprocessing.Properties;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
	public sealed class SoldeVikGPFeatureLayerParameter : SoldeVikGPParameterBase
	{
		/// <summary>
		/// Set when the last output name check failed, and cleared when a check succeeds.
		/// </summary>
		private bool _updatePending;

		#region Public Constructors

		public SoldeVikGPFeatureLayerParameter(
			string name,
			string displayName)
			: this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired) { }

		public SoldeVikGPFeatureLayerParameter(
			string name,
			string displayName,
			esriGPParameterType type)
			: this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput) { }

		public SoldeVikGPFeatureLayerParameter(
			string name,
			string displayName,
			esriGPParameterType type,
			esriGPParameterDirection direction)
			: base(name, displayName)
		{
			Domain = new GPFeatureClassDomainClass();
			DataType = new GPFeatureLayerTypeClass() as IGPDataType;
			GpValue = new GPFeatureLayerClass();
			ParameterType = type;
			Direction = direction;
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// This parameter will decode the value of the parameter to return the Feature Class
		/// it points to.
		/// </summary>
		/// <value>The feature class.</value>
		public IFeatureClass FeatureClass
		{
			get
			{
				CheckDirection(esriGPParameterDirection.esriGPParameterDirectionInput);

				IGPValue layerVariable = GpValue;

				if (layerVariable.IsEmpty())
					return null;

				// COM failures during decoding become null, so callers cannot tell an undecodable
				// value from an empty one.
				try
				{
					IFeatureClass ft;
					IQueryFilter filter;
					
					GpUtilities.DecodeFeatureLayer(layerVariable, out ft, out filter);
					
					return ft;
				}
				catch (COMException)
				{
					return null;
				}
			}
		}

		public IFeatureLayer FeatureLayer
		{
			get
			{
				CheckDirection(esriGPParameterDirection.esriGPParameterDirectionInput);

				IGPValue layerVariable = GpValue;

				if (layerVariable.IsEmpty())
					return null;

				try
				{
					return (IFeatureLayer)GpUtilities.DecodeLayer(layerVariable);
				}
				catch (COMException)
				{
					return null;
				}
			}
		}

		public string LayerName
		{
			get
			{
				CheckDirection(esriGPParameterDirection.esriGPParameterDirectionOutput);

				string locationUrl = GpValue.GetAsText();
				var featureClassName = GpUtilities.CreateFeatureClassName(locationUrl) as IDatasetName;

				// A location that yields no feature class name gives an empty string.
				return featureClassName == null ? String.Empty : featureClassName.Name;
			}
		}

		public object OutputStorage
		{
			get
			{
				CheckDirection(esriGPParameterDirection.esriGPParameterDirectionOutput);

				string locationUrl = GpValue.GetAsText();
				var wFeatureClassName = GpUtilities.CreateFeatureClassName(locationUrl) as IDatasetName;

				if (wFeatureClassName == null)
					return null;

				// Returns the opened workspace that the output location names, not the feature
				// class itself.
				return ((IName)wFeatureClassName.WorkspaceName).Open();
			}
		}

		#endregion
		#region Public Methods

		public override void Validate(
			IArray paramValues,
			IGPEnvironmentManager environmentManager,
			IGPMessages messages)
		{
			if (Direction != esriGPParameterDirection.esriGPParameterDirectionOutput)
				return;

			IGPParameter inputParam = UnpackParameter(paramValues);

			// If the input gp value is invalid (i.e. a database path not yet created),
			// don't try to validate the output parameter
			// Note: These inputs are dependent on existence. If they are reset/null valued,
			// the output param must be revalidated whenever the dependency is set to an
			// existing value
			IGPValue val = UnpackValue(paramValues);

			// Empty values are skipped. Parameters already marked validated are also skipped
			// unless the previous check failed: after a failure sets _updatePending, a validated
			// parameter is checked again on the next call.
			if (val.IsEmpty() || inputParam.HasBeenValidated && !_updatePending) 
				return;

			try
			{
				// Only a thrown exception matters here; the returned name is discarded, and any
				// exception counts as an invalid location.
				GpUtilities.CreateFeatureClassName(val.GetAsText());

				_updatePending = false;
			}
			catch
			{
				_updatePending = true;

				// ReplaceError overwrites the message at this parameter's Index instead of adding
				// a second one.
				messages.ReplaceError(Index, 
					732, 
					String.Format(
						Resources.TID_InvalidNamePattern, DisplayName, String.Format(Resources.TID_GPInvalidParameterStructure, val.GetAsText())));
			}
		}

		public void AddFilter(esriGeometryType type)
		{
			((IGPFeatureClassDomain)Domain).AddType(type);
		}

		public void RemoveFilter(esriGeometryType type)
		{
			((IGPFeatureClassDomain)Domain).DeleteType(type);
		}

		#endregion

		private void CheckDirection(esriGPParameterDirection direction)
		{
			if (Direction != direction)
				throw new NotSupportedException(Resources.TID_NotSupportedPorperty);
		}
	}
}
