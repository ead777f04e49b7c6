/*
 * Contract for building a hull from points, with an optional per-step progress callback.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Utilities.ConvexHull
{
    public interface IHullConstructor
    {
        IEnumerable<XtHullPoint> ConstructHull(XtHullPoint[] points, Action<int> stepAction = null);
    }
}
