/*
 * Wraps a field's spatial reference as an editable coordinate-system property for the modify-table
 * view, starting from an unknown spatial reference. Every set of Value, whether from the command,
 * from ReadXmlInternal or from a direct assignment, goes through the overridden setter. That
 * setter rebuilds SpatialReferenceInfo, a label-to-text dictionary of projection, geographic and
 * spheroid details, and raises change notifications so bound views refresh together. ReadInternal
 * takes the reference from a field's geometry definition. The XML round trip stores it as WKT
 * inside a CDATA section and parses that text back.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Xml;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
    public sealed class XtFieldCoordinateSystemPropertyVM : XtFieldPropertyVM<IXtSpatialReference>
    {
        #region Fields

        /// <summary>
        /// Created lazily on first get and then reused for the lifetime of the view model.
        /// </summary>
        private ICommand _setCoordinateSystemCmd;

        /// <summary>
        /// Replaced with a new dictionary on every rebuild rather than edited in place, so bindings
        /// see a new reference each time.
        /// </summary>
        private IDictionary<string, string> _spatialRefInfo;

        #endregion

        #region Constructor

        public XtFieldCoordinateSystemPropertyVM() 
            : base(FieldPropertyType.CoordinateSystem)
        {
            // Assigning through the overridden setter builds the info dictionary for the unknown
            // reference right away instead of leaving it empty.
            Value = XtAoFactory.Instance.ConstructXtUnknownSpatialReference();
        }

        #endregion

        #region Commands

        public ICommand SetCoordinateSystemCommand
        {
            get
            {
                // The parameter is cast with as, so a parameter that is not a spatial reference
                // sets Value to null; UpdateSpatialRefInfo then returns early and the previous
                // info dictionary stays.
                return _setCoordinateSystemCmd ??= new RelayCommand(p             => Value                  = p as IXtSpatialReference);
            }
        }

        #endregion

        #region IXtFieldPropertyVM<IXtSpatialReference>

        public override IXtSpatialReference Value
        {
            get => base.Value;

            set
            {
                // The changing notification is raised before the base value is stored and the info
                // is rebuilt between, so the changed notifications after it describe a Value and
                // info that already match.
                OnPropertyChanging(global::IxdaVan.StringLookup.Decrypt("", 58226));
                base.Value = value;
                UpdateSpatialRefInfo();
                OnPropertyChanged(global::IxdaVan.StringLookup.Decrypt("", 58226));
                OnPropertyChanged(global::IxdaVan.StringLookup.Decrypt("", 57928));
            }
        }

        public IDictionary<string, string> SpatialReferenceInfo
        {
            get => _spatialRefInfo;
            private set
            {
                // The comparison is by reference; because UpdateSpatialRefInfo always builds a new
                // dictionary, each rebuild raises a notification.
                if (_spatialRefInfo != value)
                {
                    _spatialRefInfo = value;
                    OnPropertyChanged(global::IxdaVan.StringLookup.Decrypt("", 60803));
                }
            }
        }

        /// <summary>
        /// Copies name, authority and code from the reference itself, and takes projection, datum
        /// and spheroid details from an XtSprtialReferenceInfo built over it; a null Value keeps
        /// the last dictionary.
        /// </summary>
        private void UpdateSpatialRefInfo()
        {
            var value = Value;

            if (value == null)
                return;

            var info = new XtSprtialReferenceInfo(value);

            // The alias and its surrounding text are appended only when the alias is non-empty;
            // with an empty alias the entry is just the name.
            var dic = new Dictionary<string, string>
            {
                [Resources.SpatialRefInfo_Name] =
                    value.Name + (string.IsNullOrEmpty(value.Alias) ? string.Empty : global::IxdaVan.StringLookup.Decrypt("", 63552) + value.Alias + global::IxdaVan.StringLookup.Decrypt("", 59605))
            };
            dic[Resources.SpatialRefInfo_Authority] = value.AuthorityName;
            // The same lookup format string is reused for the code, both semi-axes and the
            // flattening value.
            dic[Resources.SpatialRefInfo_WKID] = string.Format(global::IxdaVan.StringLookup.Decrypt("", 63247), value.FactoryCode);
            dic[Resources.SpatialRefInfo_Projection] = info.ProjectionName;
            dic[Resources.SpatialRefInfo_FalseEasting_Northing]
                = string.Format(global::IxdaVan.StringLookup.Decrypt("", 61083), info.FalseEasting, info.FalseNorthing);
            // Central meridian and standard parallel share one format string.
            dic[Resources.SpatialRefInfo_CentralMeridian] = string.Format(global::IxdaVan.StringLookup.Decrypt("", 57784),
                                                                          info.CentralMeridian);
            dic[Resources.SpatialRefInfo_StandardParallel] = string.Format(global::IxdaVan.StringLookup.Decrypt("", 57784),
                                                                           info.StandardParallel);
            dic[Resources.SpatialRefInfo_LinearUnit] = info.LinearUnit;
            dic[Resources.SpatialRefInfo_GCS_Name] = info.GCSName;
            dic[Resources.SpatialRefInfo_AngularUnit] = info.AngularUnit;
            dic[Resources.SpatialRefInfo_PrimeMeridian] = info.PrimeMeridian;
            dic[Resources.SpatialRefInfo_Datum] = info.Datum;
            dic[Resources.SpatialRefInfo_Spheroid] = info.Spheroid;
            dic[Resources.SpatialRefInfo_SemiMajorAxis] = string.Format(global::IxdaVan.StringLookup.Decrypt("", 63247), info.SemiMajorAxis);
            dic[Resources.SpatialRefInfo_SemiMinorAxis] = string.Format(global::IxdaVan.StringLookup.Decrypt("", 63247), info.SemiMinorAxis);
            dic[Resources.SpatialRefInfo_InverseFlattening] = string.Format(global::IxdaVan.StringLookup.Decrypt("", 63247), info.Flattening);
            SpatialReferenceInfo = dic;
        }

        public string CoordinateSystemName
        {
            get
            {
                var val = Value;
                return val?.Name;
            }
        }

        /// <summary>
        /// A null Value counts as unknown, as does a reference whose type is Unknown.
        /// </summary>
        public bool IsUnknown
        {
            get
            {
                return
                    Value == null ||
                    Value.SpatialReferenceType == XtSpatialReferenceType.Unknown;
            }
        }

        /// <summary>
        /// A field without a geometry definition yields null; the field itself must not be null.
        /// </summary>
        protected override IXtSpatialReference ReadInternal(IXtField field)
        {
            var geoDef = field.GeometryDef;
            return geoDef?.SpatialReference;
        }

        protected override void WriteInternal(IXtField field, IXtSpatialReference value)
        {
            return;
        }

        protected override void ReadXmlInternal(XmlReader reader)
        {
            // MoveToContent skips whitespace, comments and declarations; if the reader is not then
            // on an element, Value is left as it was.
            if (reader.MoveToContent() != XmlNodeType.Element)
                return;

            // ReadString returns the element's text, including CDATA content, so it reads back
            // what WriteXmlInternal wrote; empty text leaves Value unchanged.
            var nodeString = reader.ReadString();
            if (!string.IsNullOrEmpty(nodeString))
                Value = XtSpatialReference.Create(nodeString) ?? XtAoFactory.Instance.ConstructXtUnknownSpatialReference();
        }

        protected override void WriteXmlInternal(XmlWriter writer)
        {
            var value = Value;
            // A null Value or empty WKT writes nothing, and an empty element then leaves Value at
            // its default when read back.
            var cData = value?.ToWKT();
            if (!string.IsNullOrEmpty(cData))
                writer.WriteCData(cData);
        }

        #endregion
    }
}
