/*
 * Raster dataset parameter that defaults to a required input, installs a raster data type and
 * seeds GpValue with a raster dataset element. Its properties give the value as a raster layer, a
 * raster dataset, or path pieces. The string properties return an empty string for a null or empty
 * value or one that is not a data element. Workspace feeds WorkspacePath to a location lookup and
 * opens either a workspace name or a file workspace, returning null otherwise.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Carto;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using ESRI.ArcGIS.esriSystem;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
	public class SoldeVikGPRasterDatasetParameter : SoldeVikGPParameterBase
	{
		public SoldeVikGPRasterDatasetParameter() : this("", "")
		{
		}
		public SoldeVikGPRasterDatasetParameter(string name, string displayName) : this(name, displayName, ESRI.ArcGIS.Geoprocessing.esriGPParameterType.esriGPParameterTypeRequired)
		{
		}
		public SoldeVikGPRasterDatasetParameter(string name, string displayName, esriGPParameterType type) : this(name, displayName, type, ESRI.ArcGIS.Geoprocessing.esriGPParameterDirection.esriGPParameterDirectionInput)
		{
		}
		public SoldeVikGPRasterDatasetParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction) : base(name, displayName)
		{
			base.DataType = new DERasterDatasetTypeClass();
			this.GpValue = new DERasterDatasetClass();
			this.ParameterType = type;
			this.Direction = direction;
		}

		public IRasterLayer RasterLayer
		{
			get
			{
				IGPValue gpValue = this.GpValue;
				// GpValue is not null-checked here, unlike in the string properties, because the
				// constructor seeds it.
				if (gpValue.IsEmpty())
				{
					return null;
				}
				// The as cast yields null when the extracted object is not an IRasterLayer.
				return GpUtils.ExtractRasterLayer(gpValue) as IRasterLayer;
			}
		}

		public IRasterDataset RasterDataset
		{
			get
			{
				IGPValue gpValue = this.GpValue;
				if (gpValue.IsEmpty())
				{
					return null;
				}
				return GpUtils.ExtractRasterDataset(gpValue);
			}
		}

		public string WorkspacePath
		{
			get
			{
				IGPValue gpValue = this.GpValue;
				if (gpValue == null || gpValue.IsEmpty())
				{
					return string.Empty;
				}
				IDataElement dataElement = gpValue as IDataElement;
				if (dataElement != null)
				{
					// GetPath gives the containing location, which Workspace then opens.
					return dataElement.GetPath();
				}
				return string.Empty;
			}
		}

		public string DatasetName
		{
			get
			{
				IGPValue gpValue = this.GpValue;
				if (gpValue == null || gpValue.IsEmpty())
				{
					return string.Empty;
				}
				IDataElement dataElement = gpValue as IDataElement;
				if (dataElement != null)
				{
					// GetBaseName gives the dataset's name without the path and without the
					// extension.
					return dataElement.GetBaseName();
				}
				return string.Empty;
			}
		}

		public string Extension
		{
			get
			{
				IGPValue gpValue = this.GpValue;
				if (gpValue == null || gpValue.IsEmpty())
				{
					return string.Empty;
				}
				IDataElement dataElement = gpValue as IDataElement;
				if (dataElement != null)
				{
					return dataElement.GetExtension();
				}
				return string.Empty;
			}
		}

		public IWorkspace Workspace
		{
			get
			{
				try
				{
					// An empty or unset value yields an empty path here, and the lookup on it ends
					// in null.
					string workspacePath = this.WorkspacePath;
					IName name = GpUtilities.GetNameObjectFromLocation(workspacePath);
					// A workspace name is opened directly; a file name sends the same path to the
					// raster file-workspace opener.
					if (name is IWorkspaceName)
					{
						return (IWorkspace)name.Open();
					}
					if (name is IFileName)
					{
						return SoldeVik.Utils.AL.Rasters.OpenFileWorkspace(workspacePath) as IWorkspace;
					}
				}
				catch (Exception)
				{
				}
				// Also reached when the name is neither a workspace name nor a file name.
				return null;
			}
		}
	}
}
