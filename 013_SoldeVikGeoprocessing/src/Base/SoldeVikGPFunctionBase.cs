/*
 * Base for geoprocessing tools: a subclass supplies its metadata, its parameter list and the
 * actual work, and this class implements the IGPFunction plumbing around them. ParameterInfo
 * builds and caches the parameter array from GetParameters and gives each parameter its Index;
 * Validate and Execute use that list afterwards, so ParameterInfo has to be read before either.
 * Validate runs the PreValidate hooks, then the standard GPUtilities validation, then each
 * parameter's Validate hook. Execute copies incoming values into the parameters, calls DoExecute
 * and drops the cache, so the next ParameterInfo read builds fresh parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common;
using SoldeVik.Common.UI;
using SoldeVik.Geoprocessing.Base.Parameters;
using SoldeVik.Geoprocessing.Properties;
using SoldeVik.Utils.Logging;

namespace SoldeVik.Geoprocessing.Base {
	public abstract class SoldeVikGPFunctionBase : IGPFunction {
		/// <summary>
		/// A shared factory passed as the owner of every function name this class builds.
		/// Constructing it instantiates every concrete function type in the assembly.
		/// </summary>
		private static readonly SoldeVikGPFunctionFactory _gpFactory = new SoldeVikGPFunctionFactory();
		protected static readonly GPUtilitiesClass _gpUtilities = new GPUtilitiesClass();
		private IArray _parameterInfo;
		private IList<SoldeVikGPParameterBase> _parameters;

		/// <summary>
		/// Copies the function's category, description, display name and internal name into a new
		/// name object owned by factory; throws when function is null.
		/// </summary>
		internal static IGPName GetFunctionName(SoldeVikGPFunctionBase function, object factory) {
			if (function == null)
				throw new ArgumentNullException("function");

			IGPName functionName = new GPFunctionNameClass();

			functionName.Category = function.Category;
			functionName.Description = function.Description;
			functionName.DisplayName = function.DisplayName;
			functionName.Name = function.Name;
			functionName.Factory = factory;

			return functionName;
		}

		#region Public interface

		public IArray ParameterInfo {
			get {
				if (_parameterInfo != null)
					return _parameterInfo;

				do {
					IList<SoldeVikGPParameterBase> parameters = GetParameters();

					Contract.Assume(parameters != null);

					_parameters = parameters;
				} while (false);

				// Do not use a for loop here, as initialization may occur in the Parameters getter, which means that
				// the _parameters.Count can change between loop elements!

				_parameterInfo = new ArrayClass();

				int i = 0;

				while (i < _parameters.Count) {
					SoldeVikGPParameterBase parameter = _parameters[i];

					// A parameter's position here becomes the index later used to read its slot in
					// the values arrays.
					parameter.Index = i;
					_parameterInfo.Add(parameter.GpParameter);
					++i;
				}

				return _parameterInfo;
			}
		}

		public abstract string Name { get; }
		public abstract string DisplayName { get; }

		public UID DialogCLSID {
			get { return null; }
		}

		public abstract string Category { get; }
		public abstract int HelpContext { get; }

		public virtual string Description {
			get { return string.Empty; }
		}

		public IName FullName {
			get { return (IName)GetFunctionName(this, _gpFactory); }
		}

		public string HelpFile {
			get { return global::IxdaVan.HelpService.Instance.HelpFilePath; }
		}

		public string MetadataFile {
			// For example, the Name "ExportToExcelWorkbook_soldevik" gives
			// "ExportToExcelWorkbook_soldevik.xml".
			get { return Name + @".xml"; }
		}

		public object GetRenderer(IGPParameter pParam) {
			return null;
		}

		public bool IsLicensed() {
			return NativeMethods.CheckLicenseSilent();
		}

		[ContractVerification(true)]
		public void Execute(IArray paramvalues, ITrackCancel trackCancel, IGPEnvironmentManager envMgr, IGPMessages message) {
			// Values arrive in paramvalues, so each parameter copies its own slot before DoExecute
			// reads it.
			try {
				foreach (SoldeVikGPParameterBase parameter in _parameters)
					parameter.UpdateValue(paramvalues);

				DoExecute(trackCancel, envMgr, message);
			} catch (Exception ex) {
				Logger.Error(ex, "Failed to perform execute function {0}", Name);
				message.AddError(0, ex.ToString());
			}

			// Clearing the cache makes the next ParameterInfo read call GetParameters again and
			// rebuild every parameter object.
			_parameterInfo = null;
		}

		public virtual IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr) {
			Contract.Assert(_parameters != null);

			do {
				if (!updateValues)
					break;

				SoldeVikGPFunctionBase thisFunction = this;
				IArray parameterValues = paramvalues;

				thisFunction.UpdateParameters(parameterValues, envMgr);
			} while (false);

			// This runs after PreValidate has had a chance to change parameter values, and before
			// the custom Validate hooks can add or replace messages.
			IGPMessages validationMessages = _gpUtilities.InternalValidate(_parameterInfo, paramvalues, updateValues, true,
			                                                               envMgr);

			UpdateMessages(paramvalues, envMgr, validationMessages);

			return validationMessages;
		}

		[ContractVerification(true)]
		public virtual void UpdateParameters(IArray paramvalues, IGPEnvironmentManager pEnvMgr) {
			foreach (SoldeVikGPParameterBase parameter in _parameters) {
				try {
					parameter.PreValidate(paramvalues, pEnvMgr);
				} catch (Exception ex) {
					Logger.Error(ex, "Failed to pre-validated parameter {0}", parameter.Name);
				}
			}
		}

		public virtual void UpdateMessages(IArray paramvalues, IGPEnvironmentManager pEnvMgr, IGPMessages messages) {
			foreach (SoldeVikGPParameterBase parameter in _parameters) {
				try {
					parameter.Validate(paramvalues, pEnvMgr, messages);
				} catch (Exception ex) {
					Logger.Error(ex, "Failed to validate parameter {0}", parameter.Name);

					// An exception in one parameter's hook replaces the message at that
					// parameter's Index, and the loop goes on with the remaining parameters.
					messages.ReplaceError(parameter.Index, 0, string.Format(Resources.uk, parameter.DisplayName, ex.Message));
				}
			}
		}

		#endregion


		protected abstract IList<SoldeVikGPParameterBase> GetParameters();
		public abstract void DoExecute(ITrackCancel trackCancel, IGPEnvironmentManager envMgr, IGPMessages message);
	}
}
