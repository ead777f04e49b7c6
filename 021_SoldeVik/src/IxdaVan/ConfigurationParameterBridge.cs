/*
 * Adapts an ArcObjects IConfigurationParameter to IXtWorkspaceConfiguartionKeywordParameterBridge,
 * reading Name and ConfigurationString from the COM object on each access.
 */
using ESRI.ArcGIS.Geodatabase;

using System;

using SoldeVik.IxdaVan.Core;


namespace IxdaVan {
	internal sealed class ConfigurationParameterBridge : IXtWorkspaceConfiguartionKeywordParameterBridge {
		private readonly IConfigurationParameter _configurationParameter;

		public ConfigurationParameterBridge(IConfigurationParameter configurationParameter) {
			// Rejecting null here lets both getters assume a wrapped parameter.
			if(configurationParameter == null)
				throw new ArgumentNullException("configurationParameter");
			_configurationParameter = configurationParameter;
		}

		public string ConfigurationString {
			get {
				return _configurationParameter.ConfigurationString;
			}
		}

		public string Name {
			get {
				return _configurationParameter.Name;
			}
		}
	}
}
