/*
 * Defines a required input parameter holding a multi-value list of fields, limited by a field
 * domain whose accepted types AddFilter and RemoveFilter change. SelectedFields copies the text of
 * each member into a new list. PreValidate clears the value of the unpacked parameter when a
 * parameter it depends on has not yet been validated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
    public sealed class SoldeVikGPFieldsListParameter : SoldeVikGPParameterBase
    {
        #region Public Constructors

		public SoldeVikGPFieldsListParameter(
			string name,
			string displayName)
			: base(name, displayName)
		{
			Domain = new GPFieldDomainClass();
			ParameterType = esriGPParameterType.esriGPParameterTypeRequired;
			Direction = esriGPParameterDirection.esriGPParameterDirectionInput;
			DataType = new GPMultiValueTypeClass { MemberDataType = new FieldTypeClass() };
			GpValue = new GPMultiValueClass();
			ControlClsid = (new UIDClass { Value = "{91C31ED1-2B71-11D3-9DFF-0000F8780597}" });
		}

		#endregion
        #region Public Properties

		public List<string> SelectedFields
		{
			get
			{
				var mv = (IGPMultiValue)GpValue;
				// A new list is built on every read, so changes to it do not reach the parameter.
				var fields = new List<string>(mv.Count);

				for (int i = 0; i < mv.Count; i++)
					fields.Add(mv.Value[i].GetAsText());

				return fields;
			}
		}

		#endregion
        #region Public Methods

		public override void PreValidate(
			IArray paramValues,
			IGPEnvironmentManager environmentManager)
		{
			int valueCount = paramValues.Count;

			for (int value = 0; value < valueCount; value++)
			{
				var param = (IGPParameter)paramValues.get_Element(value);

				// Only the first matching dependency is considered, and the method returns after
				// it either way. The value is left alone if the unpacked parameter is not yet
				// validated.
				if (IsDependentOn(param.Name) && !param.HasBeenValidated)
				{
					IGPParameter dependentParam = UnpackParameter(paramValues);

					if (!dependentParam.HasBeenValidated)
						return;

					dependentParam.Value.Empty();

					return;
				}
			}
		}

		public void AddFilter(esriFieldType type)
		{
			((IGPFieldDomain)Domain).AddType(type);
		}

		public void RemoveFilter(esriFieldType type)
		{
			((IGPFieldDomain)Domain).DeleteType(type);
		}
		#endregion
    }
}
