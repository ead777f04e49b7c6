/*
 * Represents one raster identify result, a location with its property values, as a read-only
 * identify object. The constructor keeps the identify object under both raster interfaces: the
 * location becomes the geometry, and BuildAttributes walks the property list by index until the
 * call fails. Every edit, delete, attachment and hyperlink operation throws NotSupportedException,
 * and the object is never deletable or selectable.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
    public class XtRasterIdentifyObject : XtIdentifyObject, ISpatialObject
    {
    	private IRasterIdentifyObj2 _rasterIdentifyObj2;
    	private IPoint _point;
    	
        /// <summary>
        /// The identify object must implement both raster identify interfaces, or the casts throw
        /// InvalidCastException; a null obj already fails when obj.Layer is read.
        /// </summary>
        public XtRasterIdentifyObject(IIdentifyObj obj) : base(obj, obj.Layer)
        {
            _rasterIdentifyObj2 = (IRasterIdentifyObj2)_identifyObject;
            _point = ((IRasterIdentifyObj)_identifyObject).Location;
        }

        #region XtIdentifyObject Members

        public override bool Deleteable {
        	get { return false;}
        }

        public override bool Selectable {
        	get { return false; }
        }

        public override bool IsSelected {
        	get { return false; }
        }

        public override IGeometry Geometry {
        	get { return _point; }
        }

        public override void Save()
        {
            throw new NotSupportedException();
        }

        public override void Discard()
        {
            throw new NotSupportedException();
        }

        public override bool Delete(out string error)
        {
            throw new NotSupportedException();
        }

        public override void AddAttachment(Attachment attachment)
        {
            throw new NotSupportedException();
        }

        public override void UpdateAttachment(Attachment attachment)
        {
            throw new NotSupportedException();
        }

        public override void DeleteAttachment(Attachment attachment)
        {
            throw new NotSupportedException();
        }

        public override void AddHyperlink(Hyperlinks.Hyperlink hyperlink)
        {
            throw new NotSupportedException();
        }

        public override void DeleteHyperlink(Hyperlinks.Hyperlink hyperlink)
        {
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Two raster results are equal when they share the same parent table-of-contents object,
        /// compared by reference, and exactly the same X and Y; no other point property is
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var rasterObject = obj as XtRasterIdentifyObject;
            if (rasterObject == null) return false;
            var other = (XtRasterIdentifyObject)obj;

            if (ParentTocItemTag != other.ParentTocItemTag) return false;
            if (_point.X != other._point.X) return false;
            if (_point.Y != other._point.Y) return false;
            return true;
        }

        internal override IXtAttribute[] BuildAttributes()
        {
            var attributes = new List<XtSimpleAttribute>();

            // No property count is queried, so the index rises until GetPropAndValues throws. With
            // three properties, indices 0 to 2 are added and index 3 ends the loop, giving three
            // attributes. Any exception, even one at index 0, ends the loop and keeps what was
            // read so far.
            for (int i = 0; ; i++)
            {
                string n, v;

                try
                {
                    _rasterIdentifyObj2.GetPropAndValues(i, out n, out v);
                    attributes.Add(new XtSimpleAttribute(n, v, null, null));
                }
                catch
                {
                    break;
                }
            }

            return attributes.ToArray();
        }
    }
}
