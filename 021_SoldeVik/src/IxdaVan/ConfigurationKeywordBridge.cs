/*
 * Exposes an ArcObjects IConfigurationKeyword as an IXtWorkspaceConfiguartionKeywordBridge.
 * Strings pass through unchanged, the COM parameter enumerator becomes a lazy sequence of
 * ConfigurationParameterBridge objects, and the keyword type is translated by the extension
 * method.
 */
using ESRI.ArcGIS.Geodatabase;

using System;
using System.Collections;
using System.Collections.Generic;
using SoldeVik.IxdaVan.Core;


namespace IxdaVan
{
	internal sealed class ConfigurationKeywordBridge : IXtWorkspaceConfiguartionKeywordBridge
	{
		private readonly IConfigurationKeyword _configurationKeyword;

		public ConfigurationKeywordBridge(IConfigurationKeyword configurationKeyword)
		{
			if(configurationKeyword == null)
				throw new ArgumentNullException("configurationKeyword");
			_configurationKeyword = configurationKeyword;
		}

		public string Comments
		{
			get
			{
				return _configurationKeyword.Comments;
			}
		}

		public IEnumerable<IXtWorkspaceConfiguartionKeywordParameterBridge> ConfigurationParameters
		{
			get
			{
				IEnumConfigurationParameter parameters = _configurationKeyword.ConfigurationParameters;
				// A null enumerator yields an empty sequence instead of throwing.
				if(parameters != null)
				{
					// Reset rewinds the enumerator so every enumeration starts at the first
					// parameter. The loop stops at the first null from Next.
					parameters.Reset();
					IConfigurationParameter parameter;
					while((parameter = parameters.Next()) != null)
						yield return new ConfigurationParameterBridge(parameter);
				}
			}
		}

		public string Description
		{
			get
			{
				return _configurationKeyword.Description;
			}
		}

		public string Name
		{
			get
			{
				return _configurationKeyword.Name;
			}
		}

		public XtWorkspaceConfiguartionKeywordType Type
		{
			get
			{
				// ArcObjects types outside the mapped six become Unknown.
				return _configurationKeyword.KeywordType.ToXtWorkspaceConfiguartionKeywordType();
			}
		}
	}
}
