using System;

namespace Metadata.Standards.NAP.General
{
    /// <summary>
    /// ISO19115 Topic category code wrapper
    /// Value Domain: (INSPIRE_C.2.13) A high-level classification scheme to assist in the grouping and search of available geographic data sets.
    /// Value Domain: (ISO US1b) Theme
    /// </summary>
    [Serializable]
    public class MD_TopicCategoryCode
    {
        private Codes _code;

        public MD_TopicCategoryCode() : this(Codes.biota)
        {
        }

        public MD_TopicCategoryCode(Codes code)
        {
            _code = code;
        }


        /// <summary>
        /// Topic category code
        /// </summary>
        public Codes Code
        {
            get { return _code; }
            set { _code = value; }
        }

        public string Description
        {
            get { return GetDescription(_code); }
        }

        /// <summary>
        /// Gets the description of Topic category codes
        /// </summary>
        public static string GetDescription()
        {
            return Properties.Resources.dtcc;
        }

        public static string GetName(Codes code)
        {
            switch (code)
            {
                case Codes.farming:
                    return EnumResources.ResourceString227;
                case Codes.biota:
                    return EnumResources.ResourceString221;
                case Codes.boundaries:
                    return EnumResources.ResourceString222;
                case Codes.climatologyMeteorologyAtmosphere:
                    return EnumResources.ResourceString223;
                case Codes.economy:
                    return EnumResources.ResourceString224;
                case Codes.elevation:
                    return EnumResources.ResourceString225;
                case Codes.environment:
                    return EnumResources.ResourceString226;
                case Codes.geoscientificInformation:
                    return EnumResources.ResourceString228;
                case Codes.health:
                    return EnumResources.ResourceString229;
                case Codes.imageryBaseMapsEarthCover:
                    return EnumResources.ResourceString230;
                case Codes.intelligenceMilitary:
                    return EnumResources.ResourceString232;
                case Codes.inlandWater:
                    return EnumResources.ResourceString231;
                case Codes.location:
                    return EnumResources.ResourceString233;
                case Codes.oceans:
                    return EnumResources.ResourceString234;
                case Codes.planningCadastre:
                    return EnumResources.ResourceString235;
                case Codes.society:
                    return EnumResources.ResourceString236;
                case Codes.structure:
                    return EnumResources.ResourceString237;
                case Codes.transportation:
                    return EnumResources.ResourceString238;
                case Codes.utilitiesCommunication:
                    return EnumResources.ResourceString239;
                default:
                    return String.Empty;
            }
        }
        public static string GetDescription(Codes code)
        {
            switch (code)
            {
                case Codes.farming:
                    return Properties.Resources.fm;
                case Codes.biota:
                    return Properties.Resources.bt;
                case Codes.boundaries:
                    return Properties.Resources.bu;
                case Codes.climatologyMeteorologyAtmosphere:
                    return Properties.Resources.cy;
                case Codes.economy:
                    return Properties.Resources.ey;
                case Codes.elevation:
                    return Properties.Resources.el;
                case Codes.environment:
                    return Properties.Resources.ev;
                case Codes.geoscientificInformation:
                    return Properties.Resources.gl;
                case Codes.health:
                    return Properties.Resources.ht;
                case Codes.imageryBaseMapsEarthCover:
                    return Properties.Resources.im;
                case Codes.intelligenceMilitary:
                    return Properties.Resources.im1;
                case Codes.inlandWater:
                    return Properties.Resources.ln;
                case Codes.location:
                    return Properties.Resources.ln1;
                case Codes.oceans:
                    return Properties.Resources.oa;
                case Codes.planningCadastre:
                    return Properties.Resources.pg;
                case Codes.society:
                    return Properties.Resources.sy;
                case Codes.structure:
                    return Properties.Resources.st;
                case Codes.transportation:
                    return Properties.Resources.tn;
                case Codes.utilitiesCommunication:
                    return Properties.Resources.us;
                default:
                    return String.Empty;
            }
        }

        #region enums
	
        public enum Codes
        {
            /// <summary>
            /// Rearing of animals and/or cultivation of plants. Examples: agriculture, irrigation, aquaculture, plantations, herding, pests and diseases affecting crops and livestock.
            /// </summary>
            farming,

            /// <summary>
            /// Flora and/or fauna in natural environment. Examples: wildlife, vegetation, biologically sensitive areas, habitat, species, migration routes.
            /// </summary>
            biota,

            /// <summary>
            /// Legal land descriptions. Example: political and administrative boundaries.
            /// </summary>
            boundaries,

            /// <summary>
            /// Processes and phenomena of the atmosphere. Examples: cloud cover, weather, climate, atmospheric conditions, climate change, precipitation.
            /// </summary>
            climatologyMeteorologyAtmosphere,

            /// <summary>
            /// Economic activities, conditions and employment. Examples: production, labour, revenue, commerce, industry, tourism and ecotourism, forestry, fisheries, commercial or subsistence hunting, exploration and exploitation of resources such as minerals, oil and gas.
            /// </summary>
            economy,

            /// <summary>
            /// Height above or below sea level. Example: altitude, bathymetry, digital elevation models, slope, derived products.
            /// </summary>
            elevation,

            /// <summary>
            /// Environmental resources, protection and conservation. Examples: environmental pollution, waste storage and treatment, environmental impact assessment, monitoring environmental risk, nature reserves, landscape.
            /// </summary>
            environment,

            /// <summary>
            /// Information pertaining to earth sciences. Examples: geophysical features and processes, geology, minerals, sciences dealing with the composition, structure and origin of the earth's rocks, risks of earthquakes, volcanic activity, landslides, gravity information, soils, permafrost, hydrogeology, erosion.
            /// </summary>
            geoscientificInformation,

            /// <summary>
            /// Health, health services, human ecology, and safety. Examples: disease and illness, factors affecting health, hygiene, substance abuse, mental and physical health, health services.
            /// </summary>
            health,

            /// <summary>
            /// Base maps. Examples: land cover, topographic maps, Imagery, non-geophysical maps, unclassified images, annotations.
            /// </summary>
            imageryBaseMapsEarthCover,

            /// <summary>
            /// Military bases, structures, activities. Examples: barracks, training grounds, military transportation, information collection.
            /// </summary>
            intelligenceMilitary,

            /// <summary>
            /// Inland water features, drainage systems and characteristics. Examples: rivers and glaciers, salt lakes, water utilization plans, dams, currents, floods, water quality, hydrographic charts.
            /// </summary>
            inlandWater,

            /// <summary>
            /// Positional information and services. Examples: addresses, geodetic networks, control points, postal zones and services, place names.
            /// </summary>
            location,

            /// <summary>
            /// Features and characteristics of salt water bodies (excluding inland waters). Examples: tides, tidal waves, coastal information, reefs.
            /// </summary>
            oceans,

            /// <summary>
            /// Information used for appropriate actions for future use of the land. Examples: land use maps, zoning maps, cadastral surveys, land ownership.
            /// </summary>
            planningCadastre,

            /// <summary>
            /// Characteristics of society and cultures. Examples: settlements, anthropology, demographics, crime and justice, recreational areas and activities, social impact assessments.
            /// </summary>
            society,

            /// <summary>
            /// Man-made construction. Examples: buildings, museums, churches, factories, housing, monuments, shops, towers.
            /// </summary>
            structure,

            /// <summary>
            /// Means and aids for conveying persons and/or goods. Examples: roads, airports/airstrips, shipping routes, tunnels, nautical charts, vehicle or vessel location, aeronautical charts, railways.
            /// </summary>
            transportation,

            /// <summary>
            /// Energy, water and waste systems and communications infrastructure and services. Examples: hydroelectricity, géothermal, solar and nuclear sources of energy, water purification and distribution, sewage collection and disposal, electricity and gas distribution, data communication, telecommunication, radio, communication networks.
            /// </summary>
            utilitiesCommunication
        }

        #endregion
    }
}
