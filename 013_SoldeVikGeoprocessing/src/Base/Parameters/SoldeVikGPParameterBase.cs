/*
 * Wraps one geoprocessing GPParameterClass so that subclasses and the function base can treat a
 * parameter as a typed object. Every property reads from the wrapped parameter and writes through
 * its IGPParameterEdit2 interface, so the only state kept here is the wrapped object and Index.
 * The owning function assigns Index when it builds its parameter array. UpdateValue, UnpackValue
 * and UnpackParameter then use Index to find this parameter's slot in a values array. PreValidate
 * and Validate are empty hooks that derived parameters override.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.Logging;

namespace SoldeVik.Geoprocessing.Base.Parameters {
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
	public abstract class SoldeVikGPParameterBase {
		/// <summary>
		/// One GPUtilitiesClass shared by every parameter instance and used to unpack values.
		/// </summary>
		protected static readonly GPUtilitiesClass GpUtilities = new GPUtilitiesClass();

		/// <summary>
		/// A value of -1 means no position has been assigned yet, and UpdateValue then falls back
		/// to a search by name.
		/// </summary>
		private int _index = -1;
		private readonly GPParameterClass _gpParameter = new GPParameterClass();


		protected SoldeVikGPParameterBase(string name, string displayName) {
			Name = name;
			DisplayName = displayName;

			ParameterType = esriGPParameterType.esriGPParameterTypeRequired;
			Direction = esriGPParameterDirection.esriGPParameterDirectionInput;
		}

		protected IGPParameterEdit2 GpParameterEdit {
			get { return _gpParameter; }
		}

		public int Index {
			get { return _index; }
			internal set { _index = value; }
		}

		public IGPParameter GpParameter {
			get { return _gpParameter; }
		}

		public IGPValue GpValue {
			get { return GpUtilities.UnpackGPValue(_gpParameter.Value); }
			internal set { GpParameterEdit.Value = value; }
		}

		public string Name {
			get { return _gpParameter.Name; }
			set { GpParameterEdit.Name = value; }
		}

		public bool Enabled {
			get { return _gpParameter.Enabled; }
			set { GpParameterEdit.Enabled = value; }
		}

		[Localizable(true)]
		public string DisplayName {
			get { return _gpParameter.DisplayName; }
			set { GpParameterEdit.DisplayName = value; }
		}

		public esriGPParameterType ParameterType {
			get { return _gpParameter.ParameterType; }
			set { GpParameterEdit.ParameterType = value; }
		}

		public esriGPParameterDirection Direction {
			get { return _gpParameter.Direction; }
			set { GpParameterEdit.Direction = value; }
		}

		public bool Altered {
			get { return _gpParameter.Altered; }
			set { GpParameterEdit.Altered = value; }
		}

		public string Category {
			get { return _gpParameter.Category; }
			set { GpParameterEdit.Category = value; }
		}

		public IGPChoiceList ChoiceList {
			get { return _gpParameter.ChoiceList; }
			set { GpParameterEdit.ChoiceList = value; }
		}

		public UID ControlClsid {
			get { return _gpParameter.ControlCLSID; }
			set { GpParameterEdit.ControlCLSID = value; }
		}

		public IGPDataType DataType {
			get { return _gpParameter.DataType; }
			set { GpParameterEdit.DataType = value; }
		}

		public string DefaultEnvironmentName {
			get { return _gpParameter.DefaultEnvironmentName; }
			set { GpParameterEdit.DefaultEnvironmentName = value; }
		}

		public int DisplayOrder {
			get { return _gpParameter.DisplayOrder; }
			set { GpParameterEdit.DisplayOrder = value; }
		}

		public IGPDomain Domain {
			get { return _gpParameter.Domain; }
			set { GpParameterEdit.Domain = value; }
		}

		public bool HasBeenValidated {
			get { return _gpParameter.HasBeenValidated; }
			set { GpParameterEdit.HasBeenValidated = value; }
		}

		public bool Managed {
			get { return _gpParameter.Managed; }
			set { GpParameterEdit.Managed = value; }
		}

		public IEnumerable<string> ParameterDependencies {
			get {
				// The getter is read again on every enumeration, so the sequence reflects
				// dependencies added since the last read.
				IEnumBSTR iEnumBst   = _gpParameter.ParameterDependencies;

				string    parameterName;

				// The do/while(false) lets a null list leave with break and yield nothing;
				// otherwise names are yielded until Next returns null or an empty string.
				do {
					if (iEnumBst == null)
						break;

					// Ensure we are at the start of the list
					iEnumBst.Reset();

					// Read all dependencies
					while (!string.IsNullOrEmpty(parameterName = iEnumBst.Next()))
						yield return parameterName;
				} while (false);
			}
		}

		public bool HasDependencies {
			get { return ParameterDependencies.Any(); }
		}

		[ContractVerification(false)]
		public void AddDependency(SoldeVikGPParameterBase parent) {
			// parent must not be null. A name already in the list is not added a second time, so
			// repeated calls leave one entry.
			string parentname = parent.Name;

			if (ParameterDependencies.Contains(parentname))
				return;

			_gpParameter.AddDependency(parentname);
		}

		public bool IsDependentOn(string paramName) {
			// Null or empty names return false. Other names are compared with string.Equals, which
			// is ordinal and case-sensitive, so "InTable" does not match "intable".
			return string.IsNullOrEmpty(paramName)
				       ? false
				       : ParameterDependencies.Any(paramName.Equals);
		}


		public void UpdateValue(IArray paramValues) {
			int i;

			// Assume index is always set correctly
			if (Index >= 0 && Index < paramValues.Count) {
				GpParameterEdit.Value = GpUtilities.UnpackGPValue(paramValues.Element[Index]);

				return;
			}

			// Find the param
			for (i = 0; i < paramValues.Count; ++i) {
				var parameter = (IGPParameter)paramValues.Element[i];

				if (!string.Equals(parameter.Name, Name))
					continue;

				GpParameterEdit.Value = GpUtilities.UnpackGPValue(parameter);

				return;
			}
		}

		public virtual void PreValidate(IArray paramValues, IGPEnvironmentManager environmentManager) {
			// Do nothing, to be defined in derived class
		}

		public virtual void Validate(IArray paramValues, IGPEnvironmentManager environmentManager,
		                             IGPMessages messages) {
			// Do nothing, to be defined in derived class
		}


		public IGPValue UnpackValue(IArray paramValues) {
			// This relies on Index having been assigned; unlike UpdateValue, it has no fallback by
			// name.
			return GpUtilities.UnpackGPValue(paramValues.Element[Index]);
		}

		public IGPParameter UnpackParameter(IArray paramValues) {
			// Returns null when the element at Index is not an IGPParameter.
			return paramValues.Element[Index] as IGPParameter;
		}
	}
}
