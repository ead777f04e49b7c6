/*
 * Describes a scale range: its IScale mapping, minimum and maximum scales, separate display
 * bounds, and change events. Callers report a TOC element's minimum or maximum scale change
 * through the two notification methods.
 */
using System;

using SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager;

namespace SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager
{
    public interface IScaleRange
    {
        event EventHandler ScaleChanged;
        event EventHandler MinimumScaleChanged;
        event EventHandler MaximumScaleChanged;

        IScale Scale { get; }

        double MinimumScale { get; }
        double MaximumScale { get; }
        double DisplayMinimumScale { get; }
        double DisplayMaximumScale { get; }

        void OnTocElementMinimumScaleChanged(TocElement tocElement);
        void OnTocElementMaximumScaleChanged(TocElement tocElement);
    }
}
