/*
 * Declares contracts for searching the items of a control. FindItem and FindItems take a match
 * predicate and an IValueRetriever, and each IItemSearchResult carries an index, a value and the
 * item. IListItemConverter converts items between a master list and a target list in both
 * directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.UI.View
{
    public interface IItemSearchControl
    {
        object FindItem(Predicate<object> match, IValueRetriever valueRetriever);
        IEnumerable<IItemSearchResult> FindItems(Predicate<object> match, IValueRetriever valueRetriever);
    }

    public interface IItemSearchResult
    {
        int Index { get; }
        object Value { get; }

        object Item { get; }
    }

    public interface IListItemConverter
    {
        object Convert(object masterListItem);
        object ConvertBack(object targetListItem);
    }

    public interface IValueRetriever
    {
        object GetValue(object item);
    }
}
