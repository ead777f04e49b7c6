/*
 * Immutable record of one scale edit, holding the old and new scale values and which range bound
 * changed, all fixed at construction and exposed read-only, with a localized text form.
 */
using System;

namespace SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager
{
    public sealed class ScaleChange : IMapScaleManagerChange
    {
        private readonly double _oldScale;
        private readonly double _newScale;
        private readonly ScaleRangeBound _bound;

        public ScaleChange(double oldScale, double newScale, ScaleRangeBound bound)
        {
            _oldScale = oldScale;
            _newScale = newScale;
            _bound = bound;
        }

        public double OldScale
        {
            get { return _oldScale; }
        }

        public double NewScale
        {
            get { return _newScale; }
        }

        public ScaleRangeBound Bound
        {
            get { return _bound; }
        }

        public override string ToString()
        {
            // The localized format receives Bound, OldScale and NewScale as arguments 0, 1 and 2,
            // in that order.
            return String.Format(Properties.Resources.ScaleChange_ToString, Bound, OldScale, NewScale);
        }
    }
}
