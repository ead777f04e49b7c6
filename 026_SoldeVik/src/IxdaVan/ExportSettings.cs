/*
 * Groups the choices for one export of a feature layer into a mutable bag of properties with no
 * validation, so each value keeps its type's default until set.
 */
namespace IxdaVan
{
   using System;
   using System.Collections.Generic;

   using ESRI.ArcGIS.Carto;

   using SoldeVik.GPX;
   using SoldeVik.IxdaVan.Core.Enums;

   internal class ExportSettings
   {
      #region Public Properties

      public IFeatureLayer FeatureLayer { get; set; }

      public bool IncludeAllFeatures { get; set; }

      public string OutputPath { get; set; }

      public GpxFeatureType FeatureType { get; set; }

      /// <summary>
      /// Starts out null, because nothing here creates the dictionary.
      /// </summary>
      public IDictionary<GPXAttributeTypes, string> AttributeNameOverrides { get; set; }

      public bool UseLocalTime { get; set; }

      public TimeZoneInfo TimeZone { get; set; }

      public bool IncludeExtensions { get; set; }

      #endregion
   }
}
