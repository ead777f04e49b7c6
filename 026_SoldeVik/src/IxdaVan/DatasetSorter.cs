/*
 * Orders renaming datasets by a caller-supplied key. None and Ascending both sort ascending,
 * Descending sorts descending, and any other value returns the input unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriteTra.Executors;

namespace IxdaVan
{
	internal static class DatasetSorter
	{
	  internal static IEnumerable<RenamingDataset> OrderDatasets<TKey>(this IEnumerable<RenamingDataset> datasets, Func<RenamingDataset, TKey> keySelector, SortOrder sortOrder)
		{
	    switch (sortOrder)
	    {
        case SortOrder.None:
	        return datasets.OrderBy(keySelector);
        case SortOrder.Ascending:
	        return datasets.OrderBy(keySelector);
        case SortOrder.Descending:
	        return datasets.OrderByDescending(keySelector);
        default:
	        return datasets;
	    }
		}
	}
}
