/*
 * Maps each concrete SoldeVikGPFunctionBase subclass in the executing assembly to its Name, then
 * serves functions and name objects from that map. Every public lookup first runs CollectFunctions
 * if the map is empty, then creates a new function instance per request. Name objects copy a fresh
 * instance's Category, Description, DisplayName and Name into a GPFunctionName COM object tied to
 * the caller's factory.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Framework;
using SoldeVik.IxdaVan.Utilities;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using System.Runtime.CompilerServices;
using IxdaVan;

namespace SoldeVik.IxdaVan.Geoprocessing.Base
{
	/// <summary>
	/// Collects the geoprocessing functions of this assembly and creates them and their names
	/// </summary>
	internal sealed class FunctionManager
	{
		private static FunctionManager _instance;
		/// <summary>
		/// Values are types, not instances, so each request gets a new object.
		/// </summary>
		private readonly Dictionary<string, Type> _managedGpFunctions = new Dictionary<string, Type>();

		private FunctionManager()
		{
		}

		public static FunctionManager Instance
		{
			get {
				if (_instance == null)
				{
					_instance = new FunctionManager();
				}
				return _instance;
			}
		}

		public IAoGPFunction GetFunction(string name, SoldeVikGPFunctionFactory factory)
		{
			Type functionType;

			if (name == null) return null;

			// Collection happens on first use; if the scan registers nothing, Count stays zero and
			// the scan reruns on every call.
			if (_managedGpFunctions.Count == 0)
			{
				CollectFunctions();
			}
			// Unknown names yield null rather than throwing.
			if (_managedGpFunctions.TryGetValue(name, out functionType))
			{
				// create our function object
				SoldeVikGPFunctionBase function = CreateInstance(functionType);
				// set the factory reference of the function object
				function.FunctionFactory = factory;
				return function;
			}
			return null;
		}

		public IAoGPName GetFunctionName(string name, SoldeVikGPFunctionFactory factory)
		{
			Type functionType;

			if (name == null) return null;

			if (_managedGpFunctions.Count == 0)
			{
				CollectFunctions();
			}
			if (_managedGpFunctions.TryGetValue(name, out functionType))
				return CreateName(functionType, factory);
			return null;
		}

		public INameProvider GetFunctionNames(SoldeVikGPFunctionFactory factory)
		{
			// The enumeration is a COM object created by CLSID, filled through IComItemList and
			// returned as INameProvider.
			IComItemList enumNames = (IComItemList)ComActivator.CreateComObject(typeof(EnumGPNameClass).GUID);
			if (_managedGpFunctions.Count == 0)
				CollectFunctions();
			foreach (var functionType in _managedGpFunctions.Values)
			{
				enumNames.Add(CreateName(functionType, factory));
			}
			return (INameProvider)enumNames;
		}

		private static IAoGPName CreateName(Type functionType, SoldeVikGPFunctionFactory factory)
		{
			if (functionType == null)
			{
				throw new ArgumentNullException("functionType");
			}
			SoldeVikGPFunctionBase func = CreateInstance(functionType);
			IAoGPName funcName = (IAoGPName)ComActivator.CreateComObject(typeof(GPFunctionNameClass).GUID);
			funcName.Category = func.Category;
			funcName.Description = func.Description;
			funcName.DisplayName = func.DisplayName;
			funcName.Name = func.Name;
			funcName.Factory = factory;
			((IComOptions)funcName).Code = 100;

			return funcName;
		}

		private static SoldeVikGPFunctionBase CreateInstance(Type functionType)
		{

			return (SoldeVikGPFunctionBase)Activator.CreateInstance(functionType);
		}

		private void CollectFunctions()
		{
			// Keeps a repeat call from re-adding names, which would make Add throw.
			if (_managedGpFunctions.Count > 0)
			{
				return;
			}
			try
			{
				Assembly thisAssembly = Assembly.GetExecutingAssembly() ;

				Type baseClass = typeof(SoldeVikGPFunctionBase);

				Type[] types;
				try
				{
					types = thisAssembly.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					// When some types fail to load, ex.Types still holds the loaded ones, with
					// null for each failed one; the check below skips those nulls.
					types = ex.Types;
				}

				for (int i = 0; i < types.Length; i++)
				{
					Type type = types[i];
					if (type == null || type.IsAbstract || type.IsSubclassOf(baseClass) == false)
					{
						continue;
					}

					// we found one: register it under the function's name
					SoldeVikGPFunctionBase func = CreateInstance(type);
					// A duplicate Name makes Add throw; the outer catch logs it, and any later
					// types stay unregistered.
					_managedGpFunctions.Add(func.Name, type);
				}
			}
			catch (Exception pEx)
			{
				SoldeVik.IxdaVan.Logging.Logger.Error(pEx, "Failed to collect the geoprocessing functions.");
			}
		}
	}
}
