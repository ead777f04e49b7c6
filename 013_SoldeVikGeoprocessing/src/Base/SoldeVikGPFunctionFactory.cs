/*
 * Registers with COM as a geoprocessing function factory and serves the tools of this assembly. At
 * construction it creates a second factory from a fixed GUID and uses reflection to instantiate
 * each concrete SoldeVikGPFunctionBase subclass, keyed by Name. Lookups try these local functions
 * first and, when the second factory exists, pass unmatched names to it. Name enumeration lists
 * the local functions followed by all of the second factory's.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Geoprocessing.Properties;
using SoldeVik.Utils;
using SoldeVik.Utils.Logging;

namespace SoldeVik.Geoprocessing.Base {
	[Guid("BC8FC068-2986-40BB-8A2E-7AA83C673FE3")]
	[ComVisible(true)]
	public sealed class SoldeVikGPFunctionFactory : IGPFunctionFactory {
		/// <summary>
		/// Kept sorted by function name, so local functions are enumerated in key order.
		/// </summary>
		private readonly SortedList<string, SoldeVikGPFunctionBase> _gpFunctionTypes =
			new SortedList<string, SoldeVikGPFunctionBase>();

		private readonly IGPFunctionFactory _xtProGpFactory;

		#region Constructors

		[ComRegisterFunction]
		private static void ComRegister(string regKey) {
			// Adds the class under the given registry key to the geoprocessing function factory
			// component category.
			GPFunctionFactories.Register(regKey);
		}

		[ComUnregisterFunction]
		private static void ComUnregister(string regKey) {
			GPFunctionFactories.Unregister(regKey);
		}

		public SoldeVikGPFunctionFactory() {
			_xtProGpFactory = ComUtils.CreateObjectByGuid<IGPFunctionFactory>("f92365e7-8852-40b8-8ce9-ed68953247dc");
			FetchFunctionTypes();
		}

		#endregion

		#region Private methods

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults",
			MessageId = "SoldeVik.Geoprocessing.Base.SoldeVikGPFunctionBase")]
		private void FetchFunctionTypes() {
			_gpFunctionTypes.Clear();

			Assembly assembly           = Assembly.GetExecutingAssembly();
			Type     baseType           = typeof (SoldeVikGPFunctionBase);
			Type[]   assemblyTypes      = assembly.GetTypes();

			foreach (Type assemblyType in assemblyTypes) {
				// Only non-abstract subclasses are instantiated. Each one needs a public
				// parameterless constructor, because GetConstructor otherwise returns null and the
				// call to Invoke would throw.
				if (assemblyType.IsAbstract || !assemblyType.IsSubclassOf(baseType))
					continue;

				var functionType =
					(SoldeVikGPFunctionBase)
					assemblyType.GetConstructor(Type.EmptyTypes).Invoke(null);

				// Two functions with the same Name make Add throw, and that exception fails the
				// constructor.
				_gpFunctionTypes.Add(functionType.Name, functionType);
			}
		}

		#endregion

		#region IGPFunctionFactory Members

		public IGPFunction GetFunction(string name) {
			SoldeVikGPFunctionBase gpFunctionType;
			if (_gpFunctionTypes.TryGetValue(name, out gpFunctionType))
				return gpFunctionType;

			if (_xtProGpFactory != null)
				return _xtProGpFactory.GetFunction(name);

			// Returns null when neither source knows the name.
			return null;
		}

		public IGPName GetFunctionName(string name) {
			SoldeVikGPFunctionBase gpFunctionType;
			if (_gpFunctionTypes.TryGetValue(name, out gpFunctionType))
				return SoldeVikGPFunctionBase.GetFunctionName(gpFunctionType, this);

			if (_xtProGpFactory != null)
				return _xtProGpFactory.GetFunctionName(name);

			return null;
		}

		public IEnumGPName GetFunctionNames() {
			IArray functionNameArray = new EnumGPNameClass();

			foreach (SoldeVikGPFunctionBase functionType in _gpFunctionTypes.Values)
				functionNameArray.Add(SoldeVikGPFunctionBase.GetFunctionName(functionType, this));

			if (_xtProGpFactory != null) {
				IEnumGPName nameEnumerator = _xtProGpFactory.GetFunctionNames();
				nameEnumerator.Reset();

				IGPName gpName;

				// These names are appended after the local ones; the enumerator is reset first so
				// that every entry is read.
				while ((gpName = nameEnumerator.Next()) != null)
					functionNameArray.Add(gpName);
			}

			return (IEnumGPName) functionNameArray;
		}

		public IEnumGPEnvironment GetFunctionEnvironments() {
			return null;
		}

		public UID CLSID {
			get {
				UID uid;
				var guid = new UIDClass();
				UIDClass uidClass = guid;
				// The "B" format puts the class GUID in braces, which is the form UID.Value takes.
				string guidValue = GetType().GUID.ToString("B");
				uidClass.Value = guidValue;
				uid = guid;
				return uid;
			}
		}

		public string Name {
			get { return Resources.tt; }
		}

		public string Alias {
			get { return Resources.tt; }
		}

		#endregion
	}
}
