/*
 * Wraps an ArcGIS geoprocessing parameter object and exposes its settings as typed properties.
 * Getters read from the IGPParameter, and setters write through the IGPParameterEdit2 cast of the
 * same object. Values are unpacked and, when they are expressions, resolved against a variable
 * manager; if resolving gives nothing, the unresolved value is used. Methods that take a parameter
 * array find this parameter's element by Index, which must be set first; UpdateValue is the one
 * that searches by name when Index is out of range. Dependencies are stored as the names of other
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
	// Base Class for a Parameter which wraps the IGPParameter interface from
	// the Geoprocessing framework.
	public class SoldeVikGPParameterBase
	{
		/// <summary>
		/// A value of -1 means no array position has been assigned; UpdateValue then searches by
		/// name, while PackValue, UnpackValue, UnpackParameter and EmptyValue index with it
		/// directly.
		/// </summary>
		private int _index = -1;
		/// <summary>
		/// The accessors below read and write whichever object is current, so replacing it through
		/// GpParameter redirects all of them.
		/// </summary>
		protected IGPParameter _gpParameter = new GPParameterClass();

		protected SoldeVikGPParameterBase()
		{
		}

		/// <summary>
		/// Name and display name are written through the edit interface, so the wrapped object must
		/// already exist, which the field initializer ensures.
		/// </summary>
		protected SoldeVikGPParameterBase(string name, string displayName)
		{
			Name = name;
			DisplayName = displayName;
			Direction = esriGPParameterDirection.esriGPParameterDirectionInput;
			ParameterType = esriGPParameterType.esriGPParameterTypeRequired;
		}

		/// <summary>
		/// Cast again from the current object on each access, so an assigned parameter lacking
		/// IGPParameterEdit2 throws InvalidCastException here.
		/// </summary>
		protected IGPParameterEdit2 GpParameterEdit
		{
			get { return (IGPParameterEdit2)_gpParameter; }
		}

		public int Index
		{
			get { return _index; }
			set { _index = value; }
		}
	
		// this this is the IGPParameter which we are wrapping
		public IGPParameter GpParameter
		{
			get
			{
				return _gpParameter;
			}
			set
			{
				_gpParameter = value;
			}
		}

		public IGPValue GpValue
		{
			get
			{
				// Non-expression values come back as unpacked; expressions are resolved, and a
				// null resolution falls back to the expression itself.
				var exp = GpUtilities.UnpackGPValue(GpParameter.Value);
				var res = exp as IGPValueExpression;

				var value =
					res != null ? res.ResolveValue(GpUtilities.VariableManager) : null;
				return value ?? exp;
			}
			set
			{
				IGPValue exp = value;

				// Null empties the current value in place instead of storing null; an already
				// empty value returns early and leaves HasBeenValidated unchanged.
				if (value == null)
				{
					if (HasEmptyValue)
						return;

					exp = GpValue;
					EmptyGpValue(ref exp);
				}

				GpUtilities.PackGPValue(exp, GpParameter);
				// Any write clears the validated flag so the framework will validate the parameter
				// again.
				HasBeenValidated = false;
			}
		}

		public string Name
		{
			get { return _gpParameter.Name; }
			set { GpParameterEdit.Name = value; }
		}

		public bool Enabled
		{
			get { return _gpParameter.Enabled; }
			set { GpParameterEdit.Enabled = value; }
		}

		[Localizable(true)]
		public string DisplayName
		{
			get { return _gpParameter.DisplayName; }
			set { GpParameterEdit.DisplayName = value; }
		}

		public esriGPParameterType ParameterType
		{
			get { return _gpParameter.ParameterType; }
			set { GpParameterEdit.ParameterType = value; }
		}

		public esriGPParameterDirection Direction
		{
			get { return _gpParameter.Direction; }
			set { GpParameterEdit.Direction = value; }
		}

		public bool Altered
		{
			get { return _gpParameter.Altered; }
			set { GpParameterEdit.Altered = value; }
		}

		public string Category
		{
			get { return _gpParameter.Category; }
			set { GpParameterEdit.Category = value; }
		}

		public IGPChoiceList ChoiceList
		{
			get { return _gpParameter.ChoiceList; }
			set { GpParameterEdit.ChoiceList = value; }
		}

		public UID ControlClsid
		{
			get { return _gpParameter.ControlCLSID; }
			set { GpParameterEdit.ControlCLSID = value; }
		}

		public IGPDataType DataType
		{
			get { return _gpParameter.DataType; }
			set { GpParameterEdit.DataType = value; }
		}

		public string DefaultEnvironmentName
		{
			get { return _gpParameter.DefaultEnvironmentName; }
			set { GpParameterEdit.DefaultEnvironmentName = value; }
		}

		public int DisplayOrder
		{
			get { return _gpParameter.DisplayOrder; }
			set { GpParameterEdit.DisplayOrder = value; }
		}

		public IGPDomain Domain
		{
			get { return _gpParameter.Domain; }
			set { GpParameterEdit.Domain = value; }
		}

		public bool HasBeenValidated
		{
			get { return _gpParameter.HasBeenValidated; }
			set { GpParameterEdit.HasBeenValidated = value; }
		}

		public bool Managed
		{
			// Read through IGPParameter2 but written through IGPParameterEdit2.
			get { return ((IGPParameter2)_gpParameter).Managed; }
			set { GpParameterEdit.Managed = value; }
		}

		public IEnumerable<string> ParameterDependencies
		{
			get
			{
				string name;
				// Evaluated lazily; each enumeration resets the shared enumerator and stops at the
				// first null or empty name.
				var en = _gpParameter.ParameterDependencies;
				if (en != null)
				{
					en.Reset();
					while (!string.IsNullOrEmpty(name = en.Next()))
					{
						yield return name;
					}
				}
			}
		}

		public bool HasDependencies
		{
			get { return ParameterDependencies.Any(); }
		}

		public void AddDependency(SoldeVikGPParameterBase parent)
		{
			var dep = parent.Name;
			// Skipping names already listed keeps repeated calls from adding duplicates.
			if (!ParameterDependencies.Contains(dep))
				GpParameterEdit.AddDependency(dep);
		}

		public void ResetDependencies()
		{
			GpParameterEdit.ParameterDependencies = new EnumBSTRClass();
		}

		public bool IsDependentOn(string paramName)
		{
			// Ordinal, case-sensitive match; a null or empty name gives false.
			return !string.IsNullOrEmpty(paramName) && ParameterDependencies.Any(paramName.Equals);
		}

		public void UpdateValue(IArray paramValues, IGPEnvironmentManager envMgr)
		{
			// A valid Index writes Value directly, which leaves HasBeenValidated untouched. envMgr
			// is used as the variable manager only if it also implements that interface; otherwise
			// the default manager is used.
			if (Index >= 0 && Index < paramValues.Count)
			{
				var gpValue = UnpackValue(paramValues, envMgr as IGPVariableManager);
				GpParameterEdit.Value = gpValue;
			}
			else
			{
				// Fallback by name goes through the GpValue setter, which resets validation; if no
				// name matches, nothing changes.
				for (int i = 0; i < paramValues.Count; i++)
				{
					var param = (IGPParameter)paramValues.Element[i];
					if (string.Equals(param.Name, Name))
					{
						GpValue = GpUtilities.UnpackGPValue(param);
						return;
					}
				}
			}
		}

		public void SetDataType(XtGpDataType type)
		{
			switch (type)
			{
				case XtGpDataType.FeatureClass:
					GpParameterEdit.DataType = new DEFeatureClassTypeClass();
					break;
				case XtGpDataType.ShapeFile:
					GpParameterEdit.DataType = new ESRI.ArcGIS.DataSourcesFile.DEShapeFileTypeClass();
					break;
				case XtGpDataType.Table:
					GpParameterEdit.DataType = new DETableTypeClass();
					break;
				case XtGpDataType.Workspace:
					GpParameterEdit.DataType = new DEWorkspaceTypeClass();
					break;
			}
			// The current value's text is rebuilt as a value of the new type; for unlisted cases
			// the type stays as it was but the value is still rebuilt.
			GpValue = GpUtilities.CreateParameterValue(GpValue.GetAsText(), GpParameter.DataType, GpParameter.Direction);
		}

		public bool IsRasterType
		{
			// Raster is recognised either by the parameter's data type class or by the type name
			// of its value.
			get { return GpParameter.DataType is DERasterDatasetClass || GpParameter.Value.DataType.Name == "ty_DERasterDataset"; }
		}

		public bool IsFileType(params string[] extensions)
		{
			// Extension includes the dot: "C:\data\roads.SHP" gives ".SHP", which matches "shp"
			// below ignoring case.
			var str = GpValue == null || GpValue.IsEmpty() ? string.Empty : Path.GetExtension(GpValue.GetAsText());
			if (GpParameter.DataType is DEFileTypeClass ||
				GpParameter.DataType.Name == "mx_DEMapServerFile" ||
				GpParameter.DataType is DEMapDocumentTypeClass ||
				GpParameter.DataType.Name == "ty_DEMapDocument")
			{
				// No extensions means any file-like type counts.
				if (extensions == null || extensions.Count() == 0)
					return true;

				if (str != null)
					foreach (var ext in extensions)
						if (string.Equals(str, ("." + ext), StringComparison.OrdinalIgnoreCase))
							return true;

				// When the value's extension does not match, the file domain is checked, taken
				// directly or as the first file domain inside a composite domain; its types are
				// compared without a dot.
				if (Domain != null)
				{
					var fileDomain = Domain as IGPFileDomain;
					if (fileDomain == null)
					{
						var compDom = Domain as IGPCompositeDomain;
						if (compDom != null)
							for (int i = 0; i < compDom.Count; i++)
							{
								fileDomain = compDom.Domain[i] as IGPFileDomain;
								if (fileDomain != null) break;
							}
					}
					if (fileDomain != null)
						for (int i = 0; i < fileDomain.Count; i++)
						{
							var dom = fileDomain.Type[i];
							foreach (var ext in extensions)
								if (dom.Equals(ext, StringComparison.OrdinalIgnoreCase))
									return true;
						}
				}
			}
			// Parameters whose type is not file-like give false whatever the extensions.
			return false;
		}

		/// <summary>
		/// Hook for subclasses; the base does nothing.
		/// </summary>
		public virtual void PreValidate(IArray paramValues, IGPEnvironmentManager environmentManager)
		{
		}

		public void PackValue(IArray paramValues, IGPValue gpValue)
		{
			GpUtilities.PackGPValue(gpValue, paramValues.Element[Index]);
		}

		public IGPValue UnpackValue(IArray paramValues, IGPVariableManager variableManager = null)
		{
			var exp = GpUtilities.UnpackGPValue(paramValues.Element[Index]);
			var res = exp as IGPValueExpression;

			var value = res != null
				            ? res.ResolveValue(variableManager ?? GpUtilities.VariableManager)
				            : null;
			return value ?? exp;
		}

		public IGPParameter UnpackParameter(IArray paramValues)
		{
			return paramValues.Element[Index] as IGPParameter;
		}

		public void EmptyValue(IArray paramValues)
		{
			var gpValue = GpUtilities.UnpackGPValue(paramValues.Element[Index]);
			EmptyGpValue(ref gpValue);
			PackValue(paramValues, gpValue);
		}

		public bool IsValueNullOrEmpty(IArray paramValues)
		{
			// Uses the default variable manager, since none is passed.
			var gpValue = UnpackValue(paramValues);
			return gpValue == null || gpValue.IsEmpty();
		}

		public bool HasEmptyValue
		{
			get
			{
				var gpValue = _gpParameter.Value;
				return gpValue == null || gpValue.IsEmpty();
			}
		}

		/// <summary>
		/// Passed by ref so subclasses can substitute a different value object; EmptyValue and the
		/// GpValue setter store whatever comes back.
		/// </summary>
		protected internal virtual void EmptyGpValue(ref IGPValue gpValue)
		{
			gpValue.Empty();
		}

		protected internal virtual void SetAsText(ref IGPValue gpValue, string text)
		{
			gpValue.SetAsText(text);
		}

		public SoldeVikGPParameterBase Clone()
		{
			// GetUninitializedObject skips constructors and field initializers, so both base
			// fields are set explicitly below and any subclass fields stay at their defaults.
			SoldeVikGPParameterBase clone = (SoldeVikGPParameterBase)FormatterServices.GetUninitializedObject(this.GetType());
			clone._gpParameter = (IGPParameter)((IClone)_gpParameter).Clone();
			// The value is cloned separately and assigned to the copy, giving the clone its own
			// value object.
			clone.GpParameterEdit.Value = (IGPValue)((IClone)GpParameter.Value).Clone();
			clone.Index = this.Index;
			return clone;
		}
	}
}
