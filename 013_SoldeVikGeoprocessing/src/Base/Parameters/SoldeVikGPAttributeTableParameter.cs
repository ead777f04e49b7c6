/*
 * Exposes a table-view geoprocessing parameter as an attribute table, a display name and a dataset
 * name. Table first looks up the parameter text among map layers, then among map tables, and only
 * then decodes the table view itself. A decoded feature class is wrapped in a new visible feature
 * layer, and any other table in a new standalone table. PreValidate validates a non-derived input
 * once its value exists, and marks it validated when no error comes back.
 */
using System;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
    public sealed class SoldeVikGPAttributeTableParameter : SoldeVikGPParameterBase
    {
        public SoldeVikGPAttributeTableParameter(
			string name,
			string displayName)
			: this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired) { }
        #region Public Constructors

		public SoldeVikGPAttributeTableParameter(
			string name,
			string displayName,
			esriGPParameterType type)
			: this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput) { }

		public SoldeVikGPAttributeTableParameter(
			string name,
			string displayName,
			esriGPParameterType type,
			esriGPParameterDirection direction)
			: base(name, displayName)
		{
			DataType = new GPTableViewTypeClass();
			GpValue = new GPTableViewClass();
			ParameterType = type;
			Direction = direction;
		}

		#endregion
		#region Public Properties

		public IAttributeTable Table
		{
			get
			{
				// A layer that is not a feature layer falls through to the map-table lookup.
				var layer = GpUtilities.FindMapLayer(GpValue.GetAsText()) as IFeatureLayer;
				if (layer != null)
					return layer as IAttributeTable;

                object table = GpUtilities.FindMapTable(GpValue.GetAsText());
                if (table != null)
                    return (IAttributeTable)table;

				ITable t;
				IQueryFilter f;

				GpUtilities.DecodeTableView(GpValue, out t, out f);

				IFeatureClass featureClass = t as IFeatureClass;

				if (featureClass != null)
				{
					// Name falls back to the dataset name only when AliasName is null; an empty
					// alias is kept.
					var layer1 = new FeatureLayerClass
					{
						FeatureClass = featureClass,
						Name = featureClass.AliasName ?? ((IDataset)featureClass).Name,
						Visible = true
					};

					return layer1;
				}

				if (t != null)
				{
					var sTable = new StandaloneTableClass { Table = t };

					return sTable;
				}

				// Null when the decode yields no table.
				return null;
			}
		}

		public string TableName
		{
			get
			{
				string locationUrl = GpValue.GetAsText();

				// The lookup order matches Table: map layer, then map table, then the dataset
				// named by the location. Text that none of these resolve gives an empty string
				// rather than null.
				object tableObj = GpUtilities.FindMapLayer(locationUrl);
				var layer = tableObj as IFeatureLayer;

				if (layer != null) return layer.Name;

				var sTable = GpUtilities.FindMapTable(locationUrl) as IStandaloneTable;

				if (sTable != null) return sTable.Name;

				// Return the name of the dataset referenced by the table

				var sName = GpUtilities.GetNameObjectFromLocation(locationUrl) as IDatasetName;

				return sName == null ? String.Empty : sName.Name;
			}
		}

		public IDatasetName DatasetName
		{
			get
			{
				string locationUrl = GpValue.GetAsText();

				return GpUtilities.CreateTableName(locationUrl) as IDatasetName;
			}
		}

		#endregion
        #region Public Methods
        public override void PreValidate(
			IArray paramValues,
			IGPEnvironmentManager environmentManager)
		{
			IGPParameter param = UnpackParameter(paramValues);

			var edit = param as IMdParameter;

			// Derived parameters and parameters already marked validated are skipped, so Validate
			// is not run again until HasBeenValidated is cleared.
			if (edit != null && !edit.Derived && !param.HasBeenValidated)
			{
				// Check to see if the object is valid before calling validate

				IGPValue lvobj = UnpackValue(paramValues);

				if (GpUtilities.Exists(lvobj))
				{
					IGPMessage vmessage = edit.Validate();

					if (vmessage != null)
					{
						// An error message leaves HasBeenValidated false, so the next pass tries
						// again.
						if (!vmessage.IsError())
						{
							((IGPParameterEdit)param).HasBeenValidated = true;
						}
					}
				}
			}
		}
        #endregion
    }
}
