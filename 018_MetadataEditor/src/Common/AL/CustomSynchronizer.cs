/*
 * Base for synchronizers that copy an item's values into an ESRI property set through the abstract
 * Synchronize.
 */
using ESRI.ArcGIS.esriSystem;

namespace MetadataEditor.Common.AL
{
    public abstract class CustomSynchronizer
    {
        public abstract void Synchronize(object item, IPropertySet propertySet);

        /// <summary>
        /// When inputObj is an object array, returns its first non-null element; a null, non-array,
        /// empty or all-null input gives false and null.
        /// </summary>
        protected static bool TryGetFirstNotNullObject(object inputObj, out object outputObj)
        {
            var arr = inputObj as object[];

            if (arr != null)
            {
                foreach (var item in arr)
                {
                    if (item != null)
                    {
                        outputObj = item;
                        return true;
                    }
                }
            }

            outputObj = null;
            return false;
        }
    }
}
