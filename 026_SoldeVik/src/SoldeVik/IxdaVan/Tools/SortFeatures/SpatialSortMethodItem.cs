/*
 * Pairs a spatial sort order value with the text shown for it in the UI, and can also carry a
 * shorter label.
 */
using System;
using SoldeVik.Utils.Configurator.Configs;
using BriteTra.UI.Common;

namespace SoldeVik.IxdaVan.Tools.SortFeatures
{
	internal sealed class SpatialSortMethodItem : EnumUIItem<SpatialSortOrder>
	{
		public string ShortDisplayName { get; private set; }

		public SpatialSortMethodItem(SpatialSortOrder method) : base(method)
		{
		}

		public SpatialSortMethodItem(SpatialSortOrder method, string displayName) : base(method, displayName)
		{
		}

		/// <summary>
		/// Only this constructor sets ShortDisplayName and rejects a null or empty value with an
		/// exception; the other two constructors leave it null.
		/// </summary>
		public SpatialSortMethodItem(SpatialSortOrder method, string displayName, string shortDisplayName) : base(method, displayName)
		{
			if (shortDisplayName == null)
			{
				throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 61480));
			}
			if (shortDisplayName.Length == 0)
			{
				throw new ArgumentException(global::IxdaVan.StringLookup.Decrypt("", 58077), global::IxdaVan.StringLookup.Decrypt("", 61480));
			}
			ShortDisplayName = shortDisplayName;
		}
	}
}
