/*
 * Presents a workspace configuration keyword through IXtWorkspaceConfiguartionKeyword. Every
 * property is read from a bridge on each access, and parameters are wrapped one by one as
 * ConfigurationParameter objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core;


namespace IxdaVan {
	internal sealed class ConfigurationKeyword : IXtWorkspaceConfiguartionKeyword {
		private readonly IXtWorkspaceConfiguartionKeywordBridge _bridge;

		public ConfigurationKeyword(IXtWorkspaceConfiguartionKeywordBridge bridge) {
			if(bridge == null)
				throw new ArgumentNullException("bridge");
			_bridge = bridge;
		}

		public string Comments {
			get {
				return _bridge.Comments;
			}
		}

		public IEnumerable<IXtWorkspaceConfiguartionKeywordParameter> ConfigurationParameters {
			get {
				// Select is deferred, so each enumeration re-reads the bridge sequence and builds
				// fresh wrappers.
				return _bridge.ConfigurationParameters.Select(x => new ConfigurationParameter(x));
			}
		}

		public string Description {
			get {
				return _bridge.Description;
			}
		}

		public string Name {
			get {
				return _bridge.Name;
			}
		}

		public XtWorkspaceConfiguartionKeywordType Type {
			get {
				return _bridge.Type;
			}
		}
	}
}
