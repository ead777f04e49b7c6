/*
 * Tests whether a catalog object's class ID matches the class ID mapped to any requested object
 * type. IsArcGISProObject reads the object's UID value as a string and compares it, ignoring case,
 * against the IDs that gxObjectTypeInfos gives for those types.
 */
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoldeVik.Utils.AL
{
    public static class ArcGISProUtils
    {
        #region ClassIds

        public static class ClassIds
        {
            public const string Layer = "{8115CAC4-592A-4735-ACDD-709A1267E864}";
            public const string LayerPackage = "{8B763DFB-3DA3-4B95-8DC0-945B76F6050D}";
            public const string Map = "{81096B9E-1941-47BA-A49D-B7373BA5DD02}";
        }

        #endregion

        public enum GxObjectType
        {
            Layer,
            LayerPackage,
            Map,
            MapPackage
        }

        /// <summary>
        /// MapPackage has no entry here, so a call asking only for MapPackage always returns false.
        /// </summary>
        static readonly Dictionary<GxObjectType, string> gxObjectTypeInfos = new Dictionary<GxObjectType, string>()
        {
            { GxObjectType.Layer,        ClassIds.Layer        },
            { GxObjectType.LayerPackage, ClassIds.LayerPackage },
            { GxObjectType.Map,          ClassIds.Map          }
        };

        public static bool IsArcGISProObject(IGxObject gxObject, params GxObjectType[] objectTypes)
        {
            if (gxObject == null)
            {
                return false;
            }

            string classId = null;

            // Any exception while reading the class ID leaves classId null, so the method returns
            // false instead of throwing.
            try
            {
                var uid = gxObject.ClassID;
                if (uid != null)
                {
                    classId = Convert.ToString(((IUID)uid).Value);
                }
            }
            catch { }

            if (string.IsNullOrWhiteSpace(classId))
            {
                return false;
            }

            // A null or empty objectTypes checks every enum value, so a call with only gxObject
            // tests Layer, LayerPackage and Map.
            var typesToProcess = (objectTypes != null && objectTypes.Any())
                               ? objectTypes
                               : Enum.GetValues(typeof(GxObjectType)).Cast<GxObjectType>();

            return typesToProcess.Where(gxObjectTypeInfos.ContainsKey)
                                 .Select(t => gxObjectTypeInfos[t])
                                 .Contains(classId, StringComparer.InvariantCultureIgnoreCase);
        }
    }
}
