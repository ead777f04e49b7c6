/*
 * Adapts a TIN identify result into the program's identify-object model as a read-only point. The
 * constructor casts the base's identify object to ITinIdentifyObj2 and captures its location once;
 * Geometry and Equals use that point. Editing, selection and attachment or hyperlink members
 * either report false or throw NotSupportedException. BuildAttributes reads the TIN's
 * property/value pairs into simple attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
    public class XtTinIdentifyObject : XtIdentifyObject, ISpatialObject
    {
        private ITinIdentifyObj2 IdentifyObject;
        private IPoint location;

        public XtTinIdentifyObject(IIdentifyObj obj)
            : base(obj, obj.Layer)
        {
            this.IdentifyObject = (ITinIdentifyObj2)this._identifyObject;
            // Location is read only here, so the stored point reflects the TIN result at
            // construction time.
            IdentifyObject.Location(out this.location);
        }

        public override bool Deleteable
        {
            get
            {
                return false;
            }
        }

        public override bool Selectable
        {
            get
            {
                return false;
            }
        }

        public override bool IsSelected
        {
            get
            {
                return false;
            }
        }

        public override IGeometry Geometry
        {
            get
            {
                return this.location;
            }
        }

        /// <summary>
        /// TIN results cannot be saved, discarded, deleted or given attachments or hyperlinks; each
        /// such call throws.
        /// </summary>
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

        public override void AddAttachment(Attachments.Attachment attachment)
        {
            throw new NotSupportedException();
        }

        public override void UpdateAttachment(Attachments.Attachment attachment)
        {
            throw new NotSupportedException();
        }

        public override void DeleteAttachment(Attachments.Attachment attachment)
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

        /// <summary>
        /// Two results match when they share a parent TOC tag and exact X and Y; Z and the TIN
        /// values are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is XtTinIdentifyObject))
                return false;

            var tinIdObj = (XtTinIdentifyObject)obj;

            return (this.ParentTocItemTag == tinIdObj.ParentTocItemTag
                 && this.location.X == tinIdObj.location.X
                 && this.location.Y == tinIdObj.location.Y);
        }

        internal override IXtAttribute[] BuildAttributes()
        {
            var list = new List<XtSimpleAttribute>();

            this.IdentifyObject.SetupEntity();

            // There is no count, so indexes rise from zero until GetPropAndValues throws; any
            // exception ends the loop, so if index 0 fails the result is empty and a failure
            // midway drops all later pairs.
            for (int i = 0; true; i++)
            {
                try
                {
                    string property;
                    string value;

                    this.IdentifyObject.GetPropAndValues(i, out property, out value);
                    // Each property/value pair becomes one XtSimpleAttribute, in index order.
                    list.Add(new XtSimpleAttribute(property, value, null, null));
                }
                catch
                {
                    break;
                }
            }

            return list.ToArray();
        }
    }
}
