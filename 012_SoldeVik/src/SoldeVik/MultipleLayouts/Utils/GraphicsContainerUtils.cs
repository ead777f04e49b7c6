using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;

namespace SoldeVik.MultipleLayouts.Utils
{
    /// <summary>
    /// Defines extension methods for <see cref="IGraphicsContainer"/> objects.
    /// </summary>
    public static class GraphicsContainerUtils
    {
        #region Generic Extension Methods

        /// <summary>
        /// Adds map frame elements to the <c>IPageLayout</c> object.
        /// </summary>
        /// <param name="pageLayout">The <c>IPageLayout</c> object.</param>
        /// <param name="frames">A <c>IEnumerable&lt;IMapFrame></c> object containing the map frames to add.</param>
        public static void AddMapFrameElements(this IPageLayout pageLayout, IEnumerable<IMapFrame> frames)
        {
            // Enumerable.Cast is lazy, so each frame is converted inside the AddElements loop. A
            // null frames argument throws from Cast itself, with parameter name "source", before
            // AddElements runs. Null frames pass through Cast as null and are then skipped.
            AddElements(pageLayout, frames.Cast<IElement>());
        }

        /// <summary>
        /// Adds elements to the <c>IPageLayout</c> object.
        /// </summary>
        /// <param name="pageLayout">The <c>IPageLayout</c> object.</param>
        /// <param name="elements">A <c>IEnumerable&lt;IElement></c> object containing the elements to add.</param>
        public static void AddElements(this IPageLayout pageLayout, IEnumerable<IElement> elements)
        {
            if (pageLayout == null)
                throw new ArgumentNullException("pageLayout");
            if (elements == null)
                throw new ArgumentNullException("elements");

            // The page layout must also implement IGraphicsContainer and IPageLayout3, because
            // both are reached through "as" casts that are not checked.
            IGraphicsContainer container = pageLayout as IGraphicsContainer;
            // DelayEvents is raised for the whole batch and lowered in finally, so a failing add
            // or a throwing sequence does not leave events delayed. It is always set back to
            // false, whatever it was before the call.
            try
            {
                (pageLayout as IPageLayout3).DelayEvents = true;
                // The sequence is enumerated inside the try, so a lazy source runs while events
                // are delayed.
                foreach (IElement element in elements)
                {
                    // Null entries are skipped here, whereas AddElement throws on a null element.
                    if (element == null)
                        continue;

                    //Add element
                    container.AddElement(element, 0);
                }
            }
            finally
            {
                (pageLayout as IPageLayout3).DelayEvents = false;
            }
        }

        /// <summary>
        /// Adds an element to the <c>IPageLayout</c> object.
        /// </summary>
        /// <param name="pageLayout">The <c>IPageLayout</c> object.</param>
        /// <param name="element">The element to add.</param>
        public static void AddElement(this IPageLayout pageLayout, IElement element)
        {
            // There is no DelayEvents handling here, so layout events fire for this single add.
            if (pageLayout == null)
                throw new ArgumentNullException("pageLayout");
            if (element == null)
                throw new ArgumentNullException("element");

            //Add element
            (pageLayout as IGraphicsContainer).AddElement(element, 0);
        }


        /// <summary>
        /// Returns the <see cref="IFrameElement"/> object that associates with specified frame.
        /// </summary>
        /// <param name="pageLayout">The <see cref="IPageLayout"/> object.</param>
        /// <param name="frameObject">The primary frame object, such as a <see cref="ESRI.ArcGIS.Carto.IMap"/> object.</param>
        /// <returns>A <see cref="IFrameElement"/> instance.</returns>
        public static IFrameElement FindFrameElement(this IPageLayout pageLayout, object frameObject)
        {
            // frameObject is passed to FindFrame unchecked, and a frame that is not on this layout
            // gives null.
            if (pageLayout == null)
                throw new ArgumentNullException("pageLayout");

            return (pageLayout as IGraphicsContainer).FindFrame(frameObject);
        }

        /// <summary>
        /// Returns the map frame of the specified map.
        /// </summary>
        /// <param name="pageLayout">The <see cref="IPageLayout"/> object.</param>
        /// <param name="map">The map.</param>
        /// <returns>An <see cref="IMapFrame"/> instance, or <c>null</c> if no frame is found.</returns>
        public static IMapFrame FindMapFrame(this IPageLayout pageLayout, IMap map)
        {
            if (pageLayout == null)
                throw new ArgumentNullException("pageLayout");
            if (map == null)
                throw new ArgumentNullException("map");

            // A null from FindFrame stays null through the cast. A found frame that is not an
            // IMapFrame throws InvalidCastException.
            return (IMapFrame)FindFrameElement(pageLayout, map);
        }

        /// <summary>
        /// Gets the collection of elements in the <see cref="IPageLayout"/> object.
        /// </summary>
        /// <param name="pageLayout">The <see cref="IPageLayout"/> object.</param>
        /// <returns>A enumerable collection of <see cref="IElement"/> objects.</returns>
        public static IEnumerable<IElement> GetElements(this IPageLayout pageLayout)
        {
            // These overloads are iterators or return one, so no argument check runs at the call.
            // A null or non-container layout fails only on the first MoveNext.
            foreach (IElement element in GetElements(pageLayout as IGraphicsContainer))
                yield return element;
        }

        /// <summary>
        /// Gets the collection of elements in the <see cref="IGraphicsContainer"/> object.
        /// </summary>
        /// <param name="container">The <see cref="IGraphicsContainer"/> object.</param>
        /// <returns>A enumerable collection of <see cref="IElement"/> objects.</returns>
        public static IEnumerable<IElement> GetElements(this IGraphicsContainer container)
        {
            foreach (IElement element in GetElements(container, null))
                yield return element;
        }

        /// <summary>
        /// Gets the collection of elements in the <see cref="IPageLayout"/> object.
        /// </summary>
        /// <param name="pageLayout">The <see cref="IPageLayout"/> object.</param>
        /// <param name="predicate">A predicate accepting <see cref="IElement"/> objects.</param>
        /// <returns>A enumerable collection of <see cref="IElement"/> objects.</returns>
        public static IEnumerable<IElement> GetElements(this IPageLayout pageLayout, Predicate<IElement> predicate)
        {
            foreach (IElement element in GetElements(pageLayout as IGraphicsContainer, predicate))
                yield return element;
        }

        /// <summary>
        /// Gets the collection of elements in the <see cref="IGraphicsContainer"/> object.
        /// </summary>
        /// <param name="container">The <see cref="IGraphicsContainer"/> object.</param>
        /// <param name="predicate">A predicate accepting <see cref="IElement"/> objects.</param>
        /// <returns>A enumerable collection of <see cref="IElement"/> objects.</returns>
        public static IEnumerable<IElement> GetElements(this IGraphicsContainer container, Predicate<IElement> predicate)
        {
            return GetElements<IElement>(container, predicate);
        }

        /// <summary>
        /// Gets the collection of elements of the specified type in the <see cref="IGraphicsContainer"/> object.
        /// </summary>
        /// <typeparam name="T">The type of the elements.</typeparam>
        /// <param name="container">The <see cref="IGraphicsContainer"/> object.</param>
        /// <param name="predicate">A predicate accepting objects of type <typeparamref name="T"/>.</param>
        /// <returns>A enumerable collection of <typeparamref name="T"/> objects.</returns>
        private static IEnumerable<T> GetElements<T>(IGraphicsContainer container, Predicate<T> predicate) where T : class
        {
            // This check runs lazily, on the first MoveNext, because this method is an iterator.
            if (container == null)
                throw new ArgumentNullException("container");

            // The container has one shared Reset/Next cursor. Two enumerations of the same
            // container interfere, and adding or deleting during a walk disturbs it, which is why
            // the delete helpers copy results into a list first.
            container.Reset();
            IElement element;
            while ((element = container.Next()) != null)
            {
                // Elements that are not of type T are skipped. A null predicate accepts every
                // element of type T.
                T e = element as T;
                if (e != null && (predicate == null || predicate(e)))
                    yield return e;
            }
        }

        /// <summary>
        /// Finds elements associated with the specified frame.
        /// </summary>
        /// <param name="pageLayout">The <see cref="IPageLayout"/> object.</param>
        /// <param name="map">The <see cref="IMap"/> object associated to the needed elements.</param>
        /// <returns>A <see cref="IEnumerable&lt;IMapSurroundFrame>"/> containing the matching map surrounds. Empty if no matches.</returns>
        public static IEnumerable<IMapSurroundFrame> GetMapSurroundElements(this IPageLayout pageLayout, IMap map)
        {
            // This method is an iterator, so these checks run on the first MoveNext, not at the
            // call.
            if (pageLayout == null)
                throw new ArgumentNullException("pageLayout");
            if (map == null)
                throw new ArgumentNullException("map");

            // This is a hard cast, unlike the other helpers, so a layout that is not a graphics
            // container throws InvalidCastException.
            IGraphicsContainer container = (IGraphicsContainer)pageLayout;
            for (int i = 0; i < map.MapSurroundCount; i++)
            {
                IMapSurround mapSurround = map.get_MapSurround(i);
                // Surrounds of the map that have no frame on this layout are left out. Results
                // follow the map's surround order.
                IMapSurroundFrame msFrame = (IMapSurroundFrame)container.FindFrame(mapSurround);
                if (msFrame != null)
                    yield return msFrame;
            }
        }

        /// <summary>
        /// Gets the collection of map frames in the <see cref="IPageLayout"/> object.
        /// </summary>
        /// <param name="pageLayout">The <see cref="IPageLayout"/> object.</param>
        /// <returns>A enumerable collection of <see cref="IMapFrame"/> objects.</returns>
        public static IEnumerable<IMapFrame> GetMapFrameElements(this IPageLayout pageLayout)
        {
            // Only elements that implement IMapFrame are returned.
            foreach (IMapFrame element in GetElements<IMapFrame>(pageLayout as IGraphicsContainer, null))
                yield return element;
        }


        /// <summary>
        /// Deletes the collection of <see cref="IMapFrame"/> objects from the <see cref="IPageLayout"/> object.
        /// </summary>
        /// <param name="pageLayout">The <see cref="IPageLayout"/> object.</param>
        /// <param name="elements">A collection of <see cref="IMapFrame"/> objects.</param>
        public static void DeleteMapFrameElements(this IPageLayout pageLayout, IEnumerable<IMapFrame> elements)
        {
            if (pageLayout == null)
                throw new ArgumentNullException("pageLayout");
            if (elements == null)
                throw new ArgumentNullException("elements");

            IGraphicsContainer container = pageLayout as IGraphicsContainer;
            try
            {
                (pageLayout as IPageLayout3).DelayEvents = true;
                // The foreach converts each IMapFrame to IElement, and an item that is not an
                // IElement throws InvalidCastException. The sequence is read while deleting, so it
                // must not be a live walk of this same container.
                foreach (IElement element in elements)
                {
                    container.DeleteElement(element);
                }
            }
            finally
            {
                (pageLayout as IPageLayout3).DelayEvents = false;
            }
        }

        /// <summary>
        /// Deletes all map frames from the <see cref="IPageLayout"/> object.
        /// </summary>
        /// <param name="pageLayout">The <see cref="IPageLayout"/> object.</param>
        public static void DeleteAllMapFrameElements(this IPageLayout pageLayout)
        {
            // The frames are copied into a list before deleting, because deleting while walking
            // the container's shared cursor would disturb the walk.
            if (pageLayout == null)
                throw new ArgumentNullException("pageLayout");

            //Copy collection
            List<IMapFrame> elements = new List<IMapFrame>(GetMapFrameElements(pageLayout));

            //Delete elements
            DeleteMapFrameElements(pageLayout, elements);
        }


        /// <summary>
        /// Deletes the collection of <see cref="IElement"/> objects from the <see cref="IPageLayout"/> object.
        /// </summary>
        /// <param name="pageLayout">The <see cref="IPageLayout"/> object.</param>
        /// <param name="predicate">A predicate accepting <see cref="IElement"/> objects.</param>
        public static void DeleteElements(this IPageLayout pageLayout, Predicate<IElement> predicate)
        {
            // This follows the same copy-before-delete rule as DeleteAllMapFrameElements.
            if (pageLayout == null)
                throw new ArgumentNullException("pageLayout");

            //Copy collection
            List<IElement> elements = new List<IElement>(GetElements(pageLayout, predicate));

            // When nothing matched, the method returns without touching DelayEvents.
            if (elements.Count == 0)
                return;

            //Delete elements
            try
            {
                (pageLayout as IPageLayout3).DelayEvents = true;
                IGraphicsContainer container = pageLayout as IGraphicsContainer;
                foreach (IElement element in elements)
                {
                    container.DeleteElement(element);
                }
            }
            finally
            {
                (pageLayout as IPageLayout3).DelayEvents = false;
            }
        }

        /// <summary>
        /// Deletes the collection of <see cref="IElement"/> objects from the <see cref="IPageLayout"/> object.
        /// </summary>
        /// <param name="pageLayout">The <see cref="IPageLayout"/> object.</param>
        /// <param name="elements">A collection of <see cref="IElement"/> objects.</param>
        public static void DeleteElements(this IPageLayout pageLayout, IEnumerable<IElement> elements)
        {
            if (pageLayout == null)
                throw new ArgumentNullException("pageLayout");
            if (elements == null)
                throw new ArgumentNullException("elements");

            // Only collections are checked for emptiness up front. An empty lazy sequence still
            // goes through the DelayEvents toggle, with no elements deleted.
            if (elements is ICollection<IElement> && (elements as ICollection<IElement>).Count == 0)
                return;

            // The caller's DelayEvents value is kept. Events are delayed and released here only if
            // they were not already delayed, so this can run inside an outer delayed block without
            // ending it early.
            bool preDelayed = (pageLayout as IPageLayout3).DelayEvents;
            try
            {
                if (!preDelayed)
                    (pageLayout as IPageLayout3).DelayEvents = true;
                IGraphicsContainer container = pageLayout as IGraphicsContainer;
                foreach (IElement element in elements)
                {
                    container.DeleteElement(element);
                }
            }
            finally
            {
                if (!preDelayed)
                    (pageLayout as IPageLayout3).DelayEvents = false;
            }
        }

        /// <summary>
        /// Deletes all elements from the <see cref="IPageLayout"/> object.
        /// </summary>
        /// <param name="pageLayout">The <see cref="IPageLayout"/> object.</param>
        public static void DeleteAllElements(this IPageLayout pageLayout)
        {
            if (pageLayout == null)
                throw new ArgumentNullException("pageLayout");

            // This removes every element, not only frames, and does not toggle DelayEvents.
            IGraphicsContainer container = pageLayout as IGraphicsContainer;
            container.DeleteAllElements();
        }

        #endregion
    }
}
