using System;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;


namespace IxdaVan
{
    /// <summary>
    /// Extension methods for the IPageLayout interface and related interfaces (currently: IGraphicsContainer).
    /// </summary>
    internal static class PageLayoutExtensions
    {
        #region --- Retrieving frame elements in a page layout ---

        private static IEnumerable<T> Elements<T>(IGraphicsContainer contents, Predicate<T> filter)
            where T : class
        {
            if (contents == null)
                throw new ArgumentNullException("contents");

            contents.Reset();

            IElement e = null;
            while ((e = contents.Next()) != null)
            {
                T te = e as T;
                if (te == null)
                    continue;

                if (filter == null || filter(te))
                    yield return te;
            }
        }

        /// <summary>
        /// Adds the given map frames to the given pagelayout.
        /// </summary>
        public static void AddElements(this IPageLayout layout, IEnumerable<IMapFrame> frameElements)
        {
            layout.AddElements(frameElements.Cast<IElement>());
        }

        /// <summary>
        /// Adds the given elements to the given pagelayout.
        /// </summary>
        public static void AddElements(this IPageLayout layout, IEnumerable<IElement> frameElements)
        {
            if (layout == null)
                throw new ArgumentNullException("layout");
            if (frameElements == null)
                throw new ArgumentNullException("frameElements");

            try
            {
                ((IPageLayout3)layout).DelayEvents = true;
                IGraphicsContainer g = layout as IGraphicsContainer;

                foreach (IElement e in frameElements)
                {
                    if (e != null)
                        g.AddElement(e, 0);
                }
            }
            finally
            {
                ((IPageLayout3)layout).DelayEvents = false;
            }
        }

        /// <summary>
        /// Adds the given element to the given pagelayout.
        /// </summary>
        public static void AddElement2(this IPageLayout layout, IElement frameElement)
        {
            if (layout == null)
                throw new ArgumentNullException("layout");
            if (frameElement == null)
                throw new ArgumentNullException("frameElement");

            ((IGraphicsContainer)layout).AddElement(frameElement, 0);
        }

        public static IFrameElement FindFrame2(this IPageLayout layout, object item)
        {
            if (layout == null)
                throw new ArgumentNullException("layout");

            return ((IGraphicsContainer)layout).FindFrame(item);
        }

        public static IMapFrame FindMapFrame(this IPageLayout layout, IMap map)
        {
            if (layout == null)
                throw new ArgumentNullException("layout");

            if (map == null)
                throw new ArgumentNullException("map");

            return (IMapFrame)layout.FindFrame2((object)map);
        }

        /// <summary>
        /// Gets all frame elements in the given pagelayout.
        /// </summary>
        public static IEnumerable<IElement> Elements(this IPageLayout layout)
        {
            return Elements<IElement>(layout as IGraphicsContainer, null as Predicate<IElement>);
        }

        /// <summary>
        /// Gets all frame elements in the given graphics container.
        /// </summary>
        public static IEnumerable<IElement> Elements(this IGraphicsContainer container)
        {
            return Elements<IElement>(container, null as Predicate<IElement>);
        }

        /// <summary>
        /// Gets all frame elements in the given pagelayout that match the given filter
        /// </summary>
        public static IEnumerable<IElement> Elements(this IPageLayout layout, Predicate<IElement> filter)
        {
            return Elements<IElement>(layout as IGraphicsContainer, filter);
        }

        /// <summary>
        /// Gets all frame elements in the given graphics container that match the given filter
        /// </summary>
        public static IEnumerable<IElement> Elements(this IGraphicsContainer container, Predicate<IElement> filter)
        {
            return Elements<IElement>(container, filter);
        }

        /// <summary>
        /// Gets all map surround frames for the given map in the given pagelayout.
        /// </summary>
        public static IEnumerable<IMapSurroundFrame> FindMapSurroundFrames(this IPageLayout layout, IMap map)
        {
            if (layout == null)
                throw new ArgumentNullException("layout");

            if (map == null)
                throw new ArgumentNullException("map");

            IGraphicsContainer container = layout as IGraphicsContainer;
            for (int i = 0; i < map.MapSurroundCount; ++i)
            {
                IMapSurround ms = map.get_MapSurround(i);

                IMapSurroundFrame msf = container.FindFrame(ms) as IMapSurroundFrame;
                if (msf == null)
                    continue;

                yield return msf;
            }
        }

        /// <summary>
        /// Gets all mapframes in the given pagelayout.
        /// </summary>
        public static IEnumerable<IMapFrame> MapFrames(this IPageLayout layout)
        {
            return Elements<IMapFrame>(layout as IGraphicsContainer, null as Predicate<IMapFrame>);
        }

        #endregion

        #region --- Removing frame elements from a page layout ---

        /// <summary>
        /// Removes the given mapframes from the given pagelayout
        /// </summary>
        public static void RemoveElements(this IPageLayout layout, IEnumerable<IMapFrame> mapFrames)
        {
            if (layout == null)
                throw new ArgumentNullException("layout");
            if (mapFrames == null)
                throw new ArgumentNullException("mapFrames");

            try
            {
                ((IPageLayout3)layout).DelayEvents = true;
                IGraphicsContainer g = layout as IGraphicsContainer;
                foreach (IElement e in mapFrames)
                {
                    g.DeleteElement(e);
                }
            }
            finally
            {
                ((IPageLayout3)layout).DelayEvents = false;
            }
        }

        /// <summary>
        /// Removes all mapframes from the given pagelayout
        /// </summary>
        public static void ClearMapFrames(this IPageLayout layout)
        {
            if (layout == null)
                throw new ArgumentNullException("layout");

            List<IMapFrame> mapFrames = new List<IMapFrame>(layout.MapFrames());
            layout.RemoveElements(mapFrames);
        }

        /// <summary>
        /// Removes all frames matching the given filter from the given pagelayout
        /// </summary>
        public static void RemoveElements(this IPageLayout layout, Predicate<IElement> filter)
        {
            if (layout == null)
                throw new ArgumentNullException("layout");

            List<IElement> frameElements = new List<IElement>(layout.Elements(filter));
            if (frameElements.Count == 0)
                return;

            try
            {
                ((IPageLayout3)layout).DelayEvents = true;
                IGraphicsContainer g = layout as IGraphicsContainer;
                foreach (IElement e in frameElements)
                {
                    g.DeleteElement(e);
                }
            }
            finally
            {
                ((IPageLayout3)layout).DelayEvents = false;
            }
        }
        
        /// <summary>
        /// Removes given frame elements from the given pagelayout
        /// </summary>
        public static void RemoveElements(this IPageLayout layout, IEnumerable<IElement> frameElements)
        {
            if (layout == null)
                throw new ArgumentNullException("layout");
            if (frameElements == null)
                throw new ArgumentNullException("frameElements");
            
            ICollection<IElement> collection = frameElements as ICollection<IElement>;
            if (collection != null)
            {
                if (collection.Count == 0)
                    // nothing to do
                    return;
            }
            
            bool wasDelaying = ((IPageLayout3)layout).DelayEvents;

            try
            {
                if (!wasDelaying)
                    ((IPageLayout3)layout).DelayEvents = true;

                IGraphicsContainer g = layout as IGraphicsContainer;
                foreach (IElement frameElement in frameElements)
                {
                    g.DeleteElement(frameElement);
                }
            }
            finally
            {
                if (!wasDelaying) 
                    ((IPageLayout3)layout).DelayEvents = false;
            }
        }

        /// <summary>
        /// Removes all frame elements from the given pagelayout
        /// </summary>
        public static void ClearElements(this IPageLayout layout)
        {
            if (layout == null)
                throw new ArgumentNullException("layout");

            (layout as IGraphicsContainer).DeleteAllElements();
        }

        #endregion

    }
}
