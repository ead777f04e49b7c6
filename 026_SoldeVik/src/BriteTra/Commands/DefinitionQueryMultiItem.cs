/*
 * Builds an ArcMap multi-item menu that lists the definition queries of the selected feature
 * layer. Popup runs when the menu opens: it reads the selected layer, checks it through the
 * helper, checks the license and extension state, caches the layer's definition query extension
 * and returns the item count. That count is two fixed items (manage, clear) plus one per stored
 * query. The caption, checked, enabled, message and click callbacks then map an index to those
 * items, using index - 2 as the query position and reading the fields Popup set.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using SoldeVik.Common;
using SoldeVik.Common.Extensions;
using BriteTra.DefinitionQuery;
using BriteTra.Resources;

namespace BriteTra.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("851FF828-D3CA-4DBD-9243-ADB5D905A65F")]
    [ComVisible(true)]
    [ProgId("BriteTra.Commands.DefinitionQueryMultiItem")]
    public sealed class DefinitionQueryMultiItem : SoldeVikBaseMultiItem
    {
        public const string NAME = "SoldeVik_DefinitionQueryMultiItem";

        #region Private Fields

        /// <summary>
        /// Created lazily on the first Popup that has an application, then reused for later popups
        /// and clicks.
        /// </summary>
        private ExtensionHelper helper;
        /// <summary>
        /// Set only on the Popup path that returns 2 or more, which is the only case in which
        /// callbacks for index 1 and above can arise.
        /// </summary>
        private DefinitionQueryExtension extension;
        /// <summary>
        /// Snapshot of the selected layer taken in Popup, so clicks act on the layer the menu was
        /// built for even if the selection changes.
        /// </summary>
        private IFeatureLayer currentLayer;

        #endregion

        #region Public Constructors

        public DefinitionQueryMultiItem()
        {
            Caption = Resource.DefinitionQueryMultiItem_Caption;
            Message = Resource.DefinitionQueryMultiItem_Message;
            Name = NAME;
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Yields null when there is no application, the document is not an IMxDocument, or the
        /// selected layer is not a feature layer.
        /// </summary>
        private IFeatureLayer CurrentLayer
        {
            get
            {
                IApplication application = Application;

                if (application != null)
                {
                    IMxDocument mxDoc = Application.Document as IMxDocument;

                    if (mxDoc != null)
                    {
                        return mxDoc.SelectedLayer as IFeatureLayer;
                    }
                }

                return null;
            }
        }

        #endregion

        #region Protected Methods

        protected override int Popup(object hook)
        {
            IApplication application = Application;

            // Every path in the body returns, so this loop runs at most once and acts as a null
            // check.
            while (application != null)
            {
                ExtensionHelper helper = this.helper;

                if (helper == null)
                {
                    helper = this.helper = new ExtensionHelper(Application);
                }

                DefinitionQueryMultiItem multiple = this;
                IFeatureLayer layer = CurrentLayer;

                multiple.currentLayer = layer;

                if (!helper.IsValidFacilityLayer(currentLayer))
                {
                    // No items are offered for a missing or invalid layer.
                    return 0;
                }

                if (!NativeMethods.CheckLicenseSilent())
                {
                    // A count of 1 exposes only index 0, the manage item.
                    return 1;
                }

                if (!IxdaVanExtensionHelper.Enabled)
                {
                    return 1;
                }

                // cache the definition query extension instance
                extension = helper.GetDefinitionQuery(currentLayer);

                // For example, 3 stored queries give 5 items: manage at 0, clear at 1, and queries
                // at 2, 3 and 4, which map to query positions 0, 1 and 2.
                return 2 + extension.Count;
            }

            return 0;
        }

        protected override void ItemClick(int index)
        {
            switch (index)
            {
                case 0:
                    // manage definition queries
                    helper.ManageDefinitionQueries(currentLayer);
                    break;
                case 1:
                    // clear definition query
                    helper.ManageDefinitionQueries(currentLayer, -1);
                    break;
                default:
                    // select definition query
                    helper.ManageDefinitionQueries(currentLayer, index - 2);
                    break;
            }
        }

        protected override string GetItemCaption(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        return Resource.DefinitionQueryMultiItem_Manage_Queries_Caption;
                    }
                case 1:
                    {
                        return Resource.DefinitionQueryMultiItem_Empty_Query_Caption;
                    }
                default:
                    {
                        // Falls back to the expression text when the query has no name.
                        string name = extension.get_Name(index - 2);

                        if (String.IsNullOrEmpty(name))
                        {
                            name = extension.get_Expression(index - 2);
                        }

                        return TrimCaption(name);
                    }
            }
        }

        protected override bool GetItemChecked(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        // the Manage Definitions item should never be checked
                        return false;
                    }
                case 1:
                    {
                        // Clear is checked only when no stored query is current and the layer
                        // carries no definition expression.
                        if (extension.CurrentIndex < 0)
                        {
                            return !helper.HasDefinitionExpression(currentLayer);
                        }

                        return false;
                    }
                default:
                    {
                        return extension.CurrentIndex == index - 2;
                    }
            }
        }

        protected override bool GetItemEnabled(int index)
        {
            // While Locked, only the manage item is disabled; clear and the query items stay
            // usable.
            return (index != 0 || !Locked);
        }

        protected override string GetItemMessage(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        return Resource.DefinitionQueryMultiItem_Manage_Queries_Message;
                    }
                case 1:
                    {
                        return Resource.DefinitionQueryMultiItem_Empty_Query_Message;
                    }
                default:
                    {
                        // display the definition query expression in the item message
                        string expression = extension.get_Expression(index - 2);

                        if (!String.IsNullOrEmpty(expression))
                        {
                            return String.Format(CultureInfo.InvariantCulture,
                                Resource.DefinitionQueryMultiItem_Query_Message, expression);
                        }

                        // Queries without an expression get an empty status message.
                        return String.Empty;
                    }

            }
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Caps captions at 50 characters: a 60-character value becomes its first 47 characters
        /// plus "...", giving 50. Values of 50 or fewer are returned unchanged, and null is
        /// returned as null.
        /// </summary>
        private static string TrimCaption(string value)
        {
            // Acts as a null check; the body always returns on its first pass.
            while (value != null)
            {
                // trim the caption
                if (value.Length > 50)
                {
                    return value.Substring(0, 47) + "...";
                }

                return value;
            }

            return value;
        }

        #endregion
    }
}
