/*
 * Presents a keyword parameter's name and configuration string by reading them from a bridge on
 * each access. A null bridge is rejected up front.
 */
using System;
using SoldeVik.IxdaVan.Core;


namespace IxdaVan {
	internal sealed class ConfigurationParameter : IXtWorkspaceConfiguartionKeywordParameter {
		private readonly IXtWorkspaceConfiguartionKeywordParameterBridge _bridge;

		public ConfigurationParameter(IXtWorkspaceConfiguartionKeywordParameterBridge bridge) {
			if(bridge == null)
				throw new ArgumentNullException("bridge");
			_bridge = bridge;
		}

		public string ConfigurationString {
			get {
				return _bridge.ConfigurationString;
			}
		}

		public string Name {
			get {
				return _bridge.Name;
			}
		}
	}
}
