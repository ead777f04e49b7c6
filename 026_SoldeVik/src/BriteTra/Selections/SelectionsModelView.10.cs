/*
 * Exposes the selection manager's items as wrappers, built lazily as the sequence is enumerated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using IxdaVan;

namespace BriteTra.Selections
{
    internal sealed partial class SelectionsModelView : DependencyObject, IDisposable, INotifyPropertyChanged, IDragSource2, IDropTarget2
    {
        private IEnumerable<SelectionExtensionItemWrapper> Selections
        {
            get
            {
                foreach (SelectionExtensionItem item in _selectionManagerExtension.Items)
                {
                    // Each wrapper receives the layers as a deferred LINQ query plus _mxDocument;
                    // every enumeration of Selections builds fresh wrappers.
                    SelectionExtensionItemWrapper newItem = new SelectionExtensionItemWrapper(item, Layers.Select(al => al.Layer), _mxDocument);

                    yield return newItem;
                }
            }
        }
    }
}
