/*
 * Converts keyword types between the ArcObjects esriConfigurationKeywordType enum and
 * XtWorkspaceConfiguartionKeywordType. The six named values map one to one, so a round trip from
 * esri to Xt and back returns the same value for them. The two directions differ only in how they
 * handle anything else.
 */
using ESRI.ArcGIS.Geodatabase;

using System;


namespace SoldeVik.IxdaVan.Core
{
	public static class XtWorkspaceConfiguartionKeywordExtensions
	{
		public static XtWorkspaceConfiguartionKeywordType ToXtWorkspaceConfiguartionKeywordType(this esriConfigurationKeywordType configurationKeywordType)
		{
			switch(configurationKeywordType)
			{
				case esriConfigurationKeywordType.esriCKTGeneral:
					return XtWorkspaceConfiguartionKeywordType.General;
				case esriConfigurationKeywordType.esriCKTMosaic:
					return XtWorkspaceConfiguartionKeywordType.Mosaic;
				case esriConfigurationKeywordType.esriCKTNetwork:
					return XtWorkspaceConfiguartionKeywordType.Network;
				case esriConfigurationKeywordType.esriCKTNetworkDataset:
					return XtWorkspaceConfiguartionKeywordType.NetworkDataset;
				case esriConfigurationKeywordType.esriCKTTerrain:
					return XtWorkspaceConfiguartionKeywordType.Terrain;
				case esriConfigurationKeywordType.esriCKTTopology:
					return XtWorkspaceConfiguartionKeywordType.Topology;
				// Any other esri value becomes Unknown instead of throwing, so
				// ConfigurationKeywordBridge.Type does not fail on an unlisted type.
				default:
					return XtWorkspaceConfiguartionKeywordType.Unknown;
			}
		}

		public static esriConfigurationKeywordType ToEsriConfigurationKeywordType(this XtWorkspaceConfiguartionKeywordType configuartionKeywordType)
		{
			switch(configuartionKeywordType)
			{
				case XtWorkspaceConfiguartionKeywordType.General:
					return esriConfigurationKeywordType.esriCKTGeneral;
				case XtWorkspaceConfiguartionKeywordType.Network:
					return esriConfigurationKeywordType.esriCKTNetwork;
				case XtWorkspaceConfiguartionKeywordType.Topology:
					return esriConfigurationKeywordType.esriCKTTopology;
				case XtWorkspaceConfiguartionKeywordType.NetworkDataset:
					return esriConfigurationKeywordType.esriCKTNetworkDataset;
				case XtWorkspaceConfiguartionKeywordType.Terrain:
					return esriConfigurationKeywordType.esriCKTTerrain;
				case XtWorkspaceConfiguartionKeywordType.Mosaic:
					return esriConfigurationKeywordType.esriCKTMosaic;
				// Unknown has no ArcObjects counterpart, and neither does an integer cast to the
				// enum outside its named members, so both throw. An unlisted esri type passed
				// through both methods therefore fails here.
				default:
					throw new ArgumentOutOfRangeException("configuartionKeywordType", configuartionKeywordType, null);
			}
		}
	}
}
