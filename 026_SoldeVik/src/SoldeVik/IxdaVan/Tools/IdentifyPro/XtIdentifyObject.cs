/*
 * Wraps one result of an identify operation together with the map layer or standalone table it
 * came from, as the shared base for concrete identify results. The parent table-of-contents item
 * is built lazily through the factory from whichever source is set, and ParentTocItemTag unwraps
 * it to its underlying object. Attributes are built on first read by the subclass's
 * BuildAttributes and then cached. Relate, attachment and hyperlink queries default to unsupported
 * and empty, while editing, selection and geometry are left abstract.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Windows;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
    public abstract class XtIdentifyObject : IObjectAttributes, global::IxdaVan.IAttachmentHost, global::IxdaVan.IRelateHost, global::IxdaVan.IHyperlinkHost, IXtIdentifyObject
    {
        #region Members

        /// <summary>
        /// Wrapped identify result; DisplayName reads its Name, and subclasses cast it to their own
        /// identify interfaces.
        /// </summary>
        protected IIdentifyObj _identifyObject;
        /// <summary>
        /// Each constructor sets only one of the layer or the table and leaves the other null,
        /// which is how ParentTocItem picks the factory method to call.
        /// </summary>
        protected ILayer _layer;
        protected IStandaloneTable _table;

        private readonly object _row;
        private IXtTocItem _parentTocItem;
        private object _parentTocItemTag;

        /// <summary>
        /// Cache for the Attributes getter; null means not yet built.
        /// </summary>
        private IXtAttribute[] _attributes;

        #endregion

        protected XtIdentifyObject(IIdentifyObj obj, ILayer layer)
        {
            this._identifyObject = obj;
            _layer = layer;
        }

        protected XtIdentifyObject(IIdentifyObj obj, IStandaloneTable table)
        {
            this._identifyObject = obj;
            _table = table;
        }

        public virtual string DisplayName { get { return _identifyObject?.Name; } }

        public virtual string Name { get { return string.Empty; } }

        public virtual object Row { get { return _row; } }

        public IXtTocItem ParentTocItem
        {
            get
            {
                // Cached after the first successful build; if both layer and table are null, the
                // result stays null and the build is tried again on every read.
                if (_parentTocItem == null)
                {
                    ILayer layer = _layer;
                    if (layer != null)
                    {
                        _parentTocItem = (IXtTocItem)XtAoFactory.Instance.ConstructLayer(_layer);
                    }
                    if (_table != null)
                    {
                        _parentTocItem = (IXtTocItem)XtAoFactory.Instance.ConstructStandaloneTable(_table);
                    }
                }

                return _parentTocItem;
            }
        }

        public object ParentTocItemTag
        {
            get
            {
                IXtTocItem parentTocItem = ParentTocItem;

                // A layer item whose original object is null falls through to the table check,
                // fails it, and null is returned.
                IXtLayer xtLayer = parentTocItem as IXtLayer;
                if (xtLayer != null)
                {
                    if (xtLayer.OriginalObject != null)
                    {
                        return xtLayer.OriginalObject;
                    }
                }
                IXtStandaloneTable standaloneTable = parentTocItem as IXtStandaloneTable;
                if (standaloneTable != null)
                {
                    return standaloneTable.OriginalObject;
                }

                return null;
            }
        }

        public IXtAttribute[] Attributes
        {
            // BuildAttributes runs once per instance unless it returns null, in which case the
            // next read calls it again.
            get { return _attributes ?? (_attributes = BuildAttributes()); }
        }

        #region Abstract members

        public abstract bool Deleteable { get; }

        public abstract bool Selectable { get; }

        public abstract bool IsSelected { get; }

        public abstract void Save();

        public abstract void Discard();

        internal abstract IXtAttribute[] BuildAttributes();

        public abstract IGeometry Geometry { get; }

        public abstract void AddAttachment(Attachment attachment);
        public abstract void UpdateAttachment(Attachment attachment);
        public abstract void DeleteAttachment(Attachment attachment);

        public abstract void AddHyperlink(Hyperlink link);
        public abstract void DeleteHyperlink(Hyperlink link);

        public abstract bool Delete(out string error);

        #endregion

        #region Relates

        /// <summary>
        /// By default there is no relate support; HasRelates and GetRelates return false and an
        /// empty array rather than null, so callers can loop over the result without a null check.
        /// </summary>
        public virtual bool CanRelate { get { return false; } }

        public virtual bool HasRelates(IXtIdentifyObject parentRelate)
        {
            return false;
        }

        public virtual IXtIdentifyObject[] GetRelates(IXtIdentifyObject parentRelate)
        {
            return new IXtIdentifyObject[0];
        }

        #endregion

        
        #region Attachments

        /// <summary>
        /// Attachments and hyperlinks follow the same defaults: no editing, no content and empty
        /// arrays.
        /// </summary>
        public virtual bool CanEditAttachments { get { return false; } }

        public virtual bool HasAttachments { get { return false; } }

        public virtual Attachment[] GetAttachments()
        {
            return new Attachment[0];
        }

        #endregion

        #region Hyperlinks

        public virtual bool CanEditHyperlinks { get { return false; } }

        public virtual bool HasHyperlinks { get { return false; } }

        public virtual Hyperlink[] GetHyperlinks()
        {
            return new Hyperlink[0];
        }

        #endregion
    }
}
