using System;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

using SoldeVik.Geoprocessing.Properties;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
	/// <summary>
	/// Represents a geoprocessing parameter of type <code>SoldeVikGPFeatureClassAndRasterDatasetParameter</code>.
	/// </summary>
	public sealed class SoldeVikGPFeatureClassAndRasterDatasetParameter : SoldeVikGPParameterBase
	{
		/// <summary>
		/// Set when the last output name failed both checks. While it is set, Validate runs again
		/// even after the framework marks the parameter validated, so the error is re-checked.
		/// </summary>
		private bool m_hasNotValidated;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPFeatureClassAndRasterDatasetParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="displayName">The display name of the parameter.</param>
		public SoldeVikGPFeatureClassAndRasterDatasetParameter(string name, string displayName) : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired) {}
		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPFeatureClassAndRasterDatasetParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="displayName">The display name of the parameter.</param>
		/// <param name="type">The type of the parameter: either Required, Optional or Derived.</param>
		public SoldeVikGPFeatureClassAndRasterDatasetParameter(string name, string displayName, esriGPParameterType type) : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput) {}
		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPFeatureClassAndRasterDatasetParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="displayName">The display name of the parameter.</param>
		/// <param name="type">The type of the parameter: either Required, Optional or Derived.</param>
		/// <param name="direction">The direction of the parameter.</param>
		public SoldeVikGPFeatureClassAndRasterDatasetParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction) : base(name, displayName)
		{
			// The parameter accepts either a feature layer or a raster layer, so one value can
			// resolve to either kind below.
			GPCompositeDataTypeClass composite = new GPCompositeDataTypeClass();
			composite.AddDataType(new GPFeatureLayerTypeClass());
			composite.AddDataType(new GPRasterLayerTypeClass());
			this.DataType = composite;
			this.ParameterType = type;
			this.Direction = direction;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the selected layer of this paramter.
		/// </summary>
		public ILayer Layer
		{
			get
			{
				IGPValue value = this.GpValue;
				if (value.IsEmpty()) return null;
				// The value is read as a layer name first, and only if that fails as a dataset.
				ILayer layer = GeoprocessingHelper.GetLayerFromString(value);
				if (layer == null)
					layer = GeoprocessingHelper.GetLayerFromDataset(value);
				return layer;
			}
		}
		/// <summary>
		/// Gets the dataset of the layer.
		/// </summary>
		public IGeoDataset Dataset
		{
			get
			{
				IGPValue value = this.GpValue;
				if (value.IsEmpty()) return null;
				// Feature class is tried first. Null comes back when neither a feature class nor a
				// raster dataset can be resolved.
				IFeatureClass fc = GeoprocessingHelper.GetFeatureClassFromString(value);
				if (fc != null) return fc as IGeoDataset;
				return GeoprocessingHelper.GetRasterDatasetFromString(value) as IGeoDataset;
			}
		}

		#endregion

		#region Overridden Functions

		/// <summary>
		/// Validates the parameter.
		/// </summary>
		/// <param name="paramValues"></param>
		/// <param name="environmentManager"></param>
		/// <param name="messages"></param>
		public override void Validate(IArray paramValues, IGPEnvironmentManager environmentManager, IGPMessages messages)
		{
			// Only output parameters are checked, because the checks only ask whether a new
			// feature class or raster dataset name can be made.
			if (this.Direction != esriGPParameterDirection.esriGPParameterDirectionOutput) return;
			IGPParameter parameter = this.UnpackParameter(paramValues);
			IGPValue gpValue = this.UnpackValue(paramValues);
			if (gpValue.IsEmpty() || parameter.HasBeenValidated && !this.m_hasNotValidated) return;
			this.m_hasNotValidated = false;
			string output = gpValue.GetAsText();
			try
			{
				// A name valid for either kind is accepted. The error is raised only when both
				// calls throw.
				GpUtilities.CreateFeatureClassName(output);
			}
			catch
			{
				try
				{
					GpUtilities.CreateRasterDatasetName(output);
				}
				catch
				{
					this.m_hasNotValidated = true;
					// ReplaceError, rather than an added error, leaves one message for this
					// parameter however often validation runs.
					messages.ReplaceError(this.Index, 0x2dc, String.Format("{0}: {1}", this.DisplayName, String.Format(Resources.sf, output)));
				}
			}
		}

		#endregion
	}
}
