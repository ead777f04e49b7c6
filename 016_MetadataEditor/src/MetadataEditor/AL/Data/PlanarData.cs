/*
 * Holds planar coordinate metadata as a serializable tree of plain data classes whose fields are
 * strings, string lists, bools or other nested classes. PlanarData keeps a list of Entry objects;
 * each Entry pairs a PlanarCoordinateInformationData block, which owns a DistbearData and a
 * CoordrepData, with an EncodingType value and an untyped EncodingData slot. The other nested
 * classes are separate field sets, and several contain one another: UtmData holds a TransmerData,
 * UpsData holds a PolarstData, ObqmercData holds an ObqlptData and an ObqlazimData, and ArcsysData
 * and SpcsData hold alternatives marked by bool flags. No property validates, converts or copies;
 * each stores and returns exactly what it is given.
 */
using System;
using System.Collections.Generic;
using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
    /// <summary>
    /// SerializableAttribute is not inherited, so every nested class carries its own attribute.
    /// Runtime serialization of a PlanarData also needs every object reachable from its fields to
    /// be serializable, including whatever sits in Entry.EncodingData.
    /// </summary>
    [Serializable]
    public class PlanarData : AbstractData
    {
        /// <summary>
        /// The list is created once and handed out directly, so callers add or remove entries on
        /// this same instance. Calling the setter replaces it wholesale, and null is accepted.
        /// </summary>
        private IList<Entry> _coordinateInfos;

        /// <summary>
        /// Starting with an empty list means CoordinateInfos is not null on a new object, and a
        /// loop over it simply runs zero times.
        /// </summary>
        public PlanarData()
        {
            _coordinateInfos = new List<Entry>();
        }

        public IList<Entry> CoordinateInfos { get { return _coordinateInfos; } set { _coordinateInfos = value; } }

        #region PlanarCoordinateInformationData
        /// <summary>
        /// The constructor allocates both child blocks, so Distbear and Coordrep can be
        /// dereferenced right after construction without a null check. Setters can still replace
        /// either child with another instance or with null.
        /// </summary>
        [Serializable]
        public class PlanarCoordinateInformationData
        {
            /// <summary>
            /// The fully qualified nested names resolve to the same types as the short names used
            /// in the constructor below.
            /// </summary>
            private PlanarData.PlanarCoordinateInformationData.DistbearData _distbearData;
            private PlanarData.PlanarCoordinateInformationData.CoordrepData _coordrepData;
            private string _plance;
            private string _plandu;
            /// <summary>
            /// Every string here starts as "" rather than null. Readers can call string members on
            /// a new object without checking, until a setter stores null.
            /// </summary>
            public PlanarCoordinateInformationData()
            {
                _distbearData = new DistbearData();
                _coordrepData = new CoordrepData();
                _plandu = "";
                _plance = "";
            }
            public PlanarData.PlanarCoordinateInformationData.DistbearData Distbear { get { return _distbearData; } set { _distbearData = value; } }
            public PlanarData.PlanarCoordinateInformationData.CoordrepData Coordrep { get { return _coordrepData; } set { _coordrepData = value; } }
            public string Plance { get { return _plance; } set { _plance = value; } }
            public string Plandu { get { return _plandu; } set { _plandu = value; } }

            #region CoordrepData
            /// <summary>
            /// Absres and Ordres are independent strings, both starting empty. Nothing requires
            /// them to be set together or to hold numeric text.
            /// </summary>
            [Serializable]
            public class CoordrepData
            {
                private string _absres;
                private string _ordres;
                public CoordrepData()
                {
                    _absres = "";
                    _ordres = "";
                }
                public string Absres { get { return _absres; } set { _absres = value; } }
                public string Ordres { get { return _ordres; } set { _ordres = value; } }
            }
            #endregion

            #region DistbearData
            /// <summary>
            /// All five fields start empty and are free text. No set of allowed values is enforced
            /// for Bearunit, Bearrefd or Bearrefm.
            /// </summary>
            [Serializable]
            public class DistbearData
            {
                private string _distres;
                private string _bearres;
                private string _bearunit;
                private string _bearrefd;
                private string _bearrefm;
                public DistbearData()
                {
                    _distres = "";
                    _bearres = "";
                    _bearunit = "";
                    _bearrefd = "";
                    _bearrefm = "";
                }
                public string Distres { get { return _distres; } set { _distres = value; } }
                public string Bearres { get { return _bearres; } set { _bearres = value; } }
                public string Bearunit { get { return _bearunit; } set { _bearunit = value; } }
                public string Bearrefd { get { return _bearrefd; } set { _bearrefd = value; } }
                public string Bearrefm { get { return _bearrefm; } set { _bearrefm = value; } }
            }
            #endregion
        }
        #endregion

        #region Entry
        /// <summary>
        /// One element of CoordinateInfos. A new Entry has EncodingType None and a fresh Planci
        /// block, while EncodingData is left null.
        /// </summary>
        [Serializable]
        public class Entry
        {
            /// <summary>
            /// Typed as object, so any value can be stored here. Entry never checks it against
            /// EncodingType, and code that reads it must cast it and handle null on a new Entry.
            /// </summary>
            private object _encodingData;
            private PlanarData.PlanarCoordinateInformationData _planci;
            /// <summary>
            /// Setting this leaves EncodingData untouched, and the reverse holds too, so the two
            /// change only when a caller sets both.
            /// </summary>
            private PlanarCoordinateEncodingType _encodingType;
            public Entry()
            {
                _encodingType = PlanarCoordinateEncodingType.None;
                _planci = new PlanarCoordinateInformationData();

            }
            public PlanarCoordinateInformationData Planci { get { return _planci; } set { _planci = value; } }
            public PlanarCoordinateEncodingType EncodingType { get { return _encodingType; } set { _encodingType = value; } }
            public object EncodingData { get { return _encodingData; } set { _encodingData = value; } }
        }
        #endregion

        #region AlbersData
        /// <summary>
        /// Stdparll is a list that starts empty, so any count of entries can be stored, including
        /// none. The other four fields start as empty strings. SpcsData.Lambertc is also typed as
        /// this class.
        /// </summary>
        [Serializable]
        public class AlbersData
        {
            private IList<string> _stdparll;
            private string _longcm;
            private string _latprjo;
            private string _feast;
            private string _fnorth;
            public AlbersData()
            {
                _stdparll = new List<string>();
                _longcm = "";
                _latprjo = "";
                _feast = "";
                _fnorth = "";
            }
            public IList<string> Stdparll { get { return _stdparll; } set { _stdparll = value; } }
            public string Longcm { get { return _longcm; } set { _longcm = value; } }
            public string Latprjo { get { return _latprjo; } set { _latprjo = value; } }
            public string Feast { get { return _feast; } set { _feast = value; } }
            public string Fnorth { get { return _fnorth; } set { _fnorth = value; } }
        }
        #endregion

        #region AzimequiData
        /// <summary>
        /// Four strings, each starting empty. The same type is used for ArcsysData.Azimequi and
        /// SpcsData.Polycon, so changing its fields changes both.
        /// </summary>
        [Serializable]
        public class AzimequiData
        {
            private string _longcm;
            private string _latprjo;
            private string _feast;
            private string _fnorth;
            public AzimequiData()
            {
                _longcm = "";
                _latprjo = "";
                _feast = "";
                _fnorth = "";
            }
            public string Longcm { get { return _longcm; } set { _longcm = value; } }
            public string Latprjo { get { return _latprjo; } set { _latprjo = value; } }
            public string Feast { get { return _feast; } set { _feast = value; } }
            public string Fnorth { get { return _fnorth; } set { _fnorth = value; } }
        }
        #endregion

        #region EquirectData
        /// <summary>
        /// Unlike AlbersData, Stdparll here is a single string, not a list. This class is the type
        /// of ArcsysData.Equirect.
        /// </summary>
        [Serializable]
        public class EquirectData
        {
            private string _stdparll;
            private string _longcm;
            private string _feast;
            private string _fnorth;
            public EquirectData()
            {
                _stdparll = "";
                _longcm = "";
                _feast = "";
                _fnorth = "";
            }
            public string Stdparll { get { return _stdparll; } set { _stdparll = value; } }
            public string Longcm { get { return _longcm; } set { _longcm = value; } }
            public string Feast { get { return _feast; } set { _feast = value; } }
            public string Fnorth { get { return _fnorth; } set { _fnorth = value; } }
        }
        #endregion

        #region GvnspData
        /// <summary>
        /// Five strings, each starting empty. Runtime serialization of a [Serializable] class
        /// records field names, so renaming _latprjc would affect stored data, while renaming the
        /// LatitudeOfProjectionCenter property would not.
        /// </summary>
        [Serializable]
        public class GvnspData
        {
            private string _heightpt;
            private string _longpc;
            private string _latprjc;
            private string _feast;
            private string _fnorth;
            public GvnspData()
            {
                _heightpt = "";
                _longpc = "";
                _latprjc = "";
                _feast = "";
                _fnorth = "";
            }
            public string Heightpt { get { return _heightpt; } set { _heightpt = value; } }
            public string Longpc { get { return _longpc; } set { _longpc = value; } }
            public string LatitudeOfProjectionCenter { get { return _latprjc; } set { _latprjc = value; } }
            public string Feast { get { return _feast; } set { _feast = value; } }
            public string Fnorth { get { return _fnorth; } set { _fnorth = value; } }
        }
        #endregion

        #region GnomonicData
        /// <summary>
        /// Has the same fields as GvnspData without Heightpt, and the same mapping of _latprjc to
        /// LatitudeOfProjectionCenter.
        /// </summary>
        [Serializable]
        public class GnomonicData
        {
            private string _longpc;
            private string _latprjc;
            private string _feast;
            private string _fnorth;
            public GnomonicData()
            {
                _longpc = "";
                _latprjc = "";
                _feast = "";
                _fnorth = "";
            }
            public string Longpc { get { return _longpc; } set { _longpc = value; } }
            public string LatitudeOfProjectionCenter { get { return _latprjc; } set { _latprjc = value; } }
            public string Feast { get { return _feast; } set { _feast = value; } }
            public string Fnorth { get { return _fnorth; } set { _fnorth = value; } }
        }
        #endregion

        #region MercatorData
        /// <summary>
        /// Both flags start false because the constructor leaves them at their C# default, and they
        /// share one Value string. Nothing here stops both flags being true or both false, so
        /// callers decide which one Value belongs to.
        /// </summary>
        [Serializable]
        public class MercatorData
        {
            private bool _isStdparll;
            private bool _isSfequat;
            private string _value;
            private string _longcm;
            private string _feast;
            private string _fnorth;
            public MercatorData()
            {
                _value = "";
                _longcm = "";
                _feast = "";
                _fnorth = "";
            }
            public bool IsStdparll { get { return _isStdparll; } set { _isStdparll = value; } }
            public bool IsSfequat { get { return _isSfequat; } set { _isSfequat = value; } }
            public string Value { get { return _value; } set { _value = value; } }
            public string Longcm { get { return _longcm; } set { _longcm = value; } }
            public string Feast { get { return _feast; } set { _feast = value; } }
            public string Fnorth { get { return _fnorth; } set { _fnorth = value; } }
        }
        #endregion

        #region ModsakData
        /// <summary>
        /// Holds only Feast and Fnorth, both starting empty.
        /// </summary>
        [Serializable]
        public class ModsakData
        {
            private string _feast;
            private string _fnorth;
            public ModsakData()
            {
                _feast = "";
                _fnorth = "";
            }
            public string Feast { get { return _feast; } set { _feast = value; } }
            public string Fnorth { get { return _fnorth; } set { _fnorth = value; } }
        }
        #endregion

        #region MillerData
        /// <summary>
        /// Holds Longcm, Feast and Fnorth, each starting empty.
        /// </summary>
        [Serializable]
        public class MillerData
        {
            private string _longcm;
            private string _feast;
            private string _fnorth;
            public MillerData()
            {
                _longcm = "";
                _feast = "";
                _fnorth = "";
            }
            public string Longcm { get { return _longcm; } set { _longcm = value; } }
            public string Feast { get { return _feast; } set { _feast = value; } }
            public string Fnorth { get { return _fnorth; } set { _fnorth = value; } }
        }
        #endregion

        #region ObqmercData
        /// <summary>
        /// The constructor always creates both child objects, whatever the flags say.
        /// IsObliqueLinePoint and IsObliqueLineAzimuth start false and are stored apart from the
        /// children, so a reader choosing between ObliqueLinePoint and ObliqueLineAzimuth has to
        /// test the flags itself.
        /// </summary>
        [Serializable]
        public class ObqmercData
        {
            private string _sfctrlin;
            private string _latprjo;
            private string _feast;
            private string _fnorth;
            private bool _isObqlpt;
            private bool _isObqlazim;
            /// <summary>
            /// The private field names differ from the public property names. Serialized data
            /// follows the field names.
            /// </summary>
            private PlanarData.ObqlptData _obqlpt;
            private PlanarData.ObqlazimData _obqlazim;
            public ObqmercData()
            {
                _sfctrlin = "";
                _latprjo = "";
                _feast = "";
                _fnorth = "";
                _obqlpt = new ObqlptData();
                _obqlazim = new ObqlazimData();
            }
            public string Sfctrlin { get { return _sfctrlin; } set { _sfctrlin = value; } }
            public string Latprjo { get { return _latprjo; } set { _latprjo = value; } }
            public string Feast { get { return _feast; } set { _feast = value; } }
            public string Fnorth { get { return _fnorth; } set { _fnorth = value; } }
            public bool IsObliqueLinePoint { get { return _isObqlpt; } set { _isObqlpt = value; } }
            public bool IsObliqueLineAzimuth { get { return _isObqlazim; } set { _isObqlazim = value; } }
            public PlanarData.ObqlptData ObliqueLinePoint { get { return _obqlpt; } set { _obqlpt = value; } }
            public PlanarData.ObqlazimData ObliqueLineAzimuth { get { return _obqlazim; } set { _obqlazim = value; } }
        }
        #endregion

        #region PolarstData
        /// <summary>
        /// Follows the MercatorData pattern: two bools starting false share one Value string, and
        /// Svlong, Feast and Fnorth start empty. UpsData uses this class as its child.
        /// </summary>
        [Serializable]
        public class PolarstData
        {
            private bool _isStdparll;
            private bool _isSfprjorg;
            private string _value;
            private string _svlong;
            private string _feast;
            private string _fnorth;
            public PolarstData()
            {
                _value = "";
                _svlong = "";
                _feast = "";
                _fnorth = "";
            }
            public bool IsStdparll { get { return _isStdparll; } set { _isStdparll = value; } }
            public bool IsScaleFactorAtProjectionOrigin { get { return _isSfprjorg; } set { _isSfprjorg = value; } }
            public string Value { get { return _value; } set { _value = value; } }
            public string Svlong { get { return _svlong; } set { _svlong = value; } }
            public string Feast { get { return _feast; } set { _feast = value; } }
            public string Fnorth { get { return _fnorth; } set { _fnorth = value; } }
        }
        #endregion

        #region RobinsonData
        /// <summary>
        /// Holds Longpc, Feast and Fnorth, each starting empty.
        /// </summary>
        [Serializable]
        public class RobinsonData
        {
            private string _longpc;
            private string _feast;
            private string _fnorth;
            public RobinsonData()
            {
                _longpc = "";
                _feast = "";
                _fnorth = "";
            }
            public string Longpc { get { return _longpc; } set { _longpc = value; } }
            public string Feast { get { return _feast; } set { _feast = value; } }
            public string Fnorth { get { return _fnorth; } set { _fnorth = value; } }
        }
        #endregion

        #region SpaceobqData
        /// <summary>
        /// Landsat and Pathnum are strings like every other field here, so numeric text is neither
        /// parsed nor range-checked.
        /// </summary>
        [Serializable]
        public class SpaceobqData
        {
            private string _landsat;
            private string _pathnum;
            private string _feast;
            private string _fnorth;
            public SpaceobqData()
            {
                _landsat = "";
                _pathnum = "";
                _feast = "";
                _fnorth = "";
            }
            public string Landsat { get { return _landsat; } set { _landsat = value; } }
            public string Pathnum { get { return _pathnum; } set { _pathnum = value; } }
            public string Feast { get { return _feast; } set { _feast = value; } }
            public string Fnorth { get { return _fnorth; } set { _fnorth = value; } }
        }
        #endregion

        #region TransmerData
        /// <summary>
        /// Five strings, each starting empty. Both UtmData.Transmer and SpcsData.Transmer reuse
        /// this class.
        /// </summary>
        [Serializable]
        public class TransmerData
        {
            private string _sfctrmer;
            private string _longcm;
            private string _latprjo;
            private string _feast;
            private string _fnorth;
            public TransmerData()
            {
                _sfctrmer = "";
                _longcm = "";
                _latprjo = "";
                _feast = "";
                _fnorth = "";
            }
            public string Sfctrmer { get { return _sfctrmer; } set { _sfctrmer = value; } }
            public string Longcm { get { return _longcm; } set { _longcm = value; } }
            public string Latprjo { get { return _latprjo; } set { _latprjo = value; } }
            public string Feast { get { return _feast; } set { _feast = value; } }
            public string Fnorth { get { return _fnorth; } set { _fnorth = value; } }
        }
        #endregion

        #region LocalPlanarData
        /// <summary>
        /// Two free-text strings, both starting empty.
        /// </summary>
        [Serializable]
        public class LocalPlanarData
        {
            private string _localpd;
            private string _localpgi;
            public LocalPlanarData()
            {
                _localpd = "";
                _localpgi = "";
            }
            public string Localpd { get { return _localpd; } set { _localpd = value; } }
            public string Localpgi { get { return _localpgi; } set { _localpgi = value; } }
        }
        #endregion

        #region ObqlazimData
        /// <summary>
        /// Two strings, both starting empty. ObqmercData.ObliqueLineAzimuth holds this class.
        /// </summary>
        [Serializable]
        public class ObqlazimData
        {
            private string _azimangl;
            private string _azimptl;
            public ObqlazimData()
            {
                _azimangl = "";
                _azimptl = "";
            }
            public string Azimangl { get { return _azimangl; } set { _azimangl = value; } }
            public string Azimptl { get { return _azimptl; } set { _azimptl = value; } }
        }
        #endregion

        #region ObqlptData
        /// <summary>
        /// Two numbered pairs of strings, all starting empty. ObqmercData.ObliqueLinePoint holds
        /// this class, and nothing requires both pairs to be filled.
        /// </summary>
        [Serializable]
        public class ObqlptData
        {
            private string _obqllat1;
            private string _obqllong1;
            private string _obqllat2;
            private string _obqllong2;
            public ObqlptData()
            {
                _obqllat1 = "";
                _obqllong1 = "";
                _obqllat2 = "";
                _obqllong2 = "";
            }
            public string Obqllat1 { get { return _obqllat1; } set { _obqllat1 = value; } }
            public string Obqllong1 { get { return _obqllong1; } set { _obqllong1 = value; } }
            public string Obqllat2 { get { return _obqllat2; } set { _obqllat2 = value; } }
            public string Obqllong2 { get { return _obqllong2; } set { _obqllong2 = value; } }
        }
        #endregion

        #region UtmData
        /// <summary>
        /// The constructor creates the TransmerData child, so Transmer is not null on a new object.
        /// Utmzone starts empty.
        /// </summary>
        [Serializable]
        public class UtmData
        {
            private string _utmzone;
            private PlanarData.TransmerData _transmer;
            public UtmData()
            {
                _utmzone = "";
                _transmer = new TransmerData();
            }
            public string Utmzone { get { return _utmzone; } set { _utmzone = value; } }
            public PlanarData.TransmerData Transmer { get { return _transmer; } set { _transmer = value; } }
        }
        #endregion

        #region UpsData
        /// <summary>
        /// The constructor creates the PolarstData child, so Polarst is not null on a new object.
        /// Upszone starts empty.
        /// </summary>
        [Serializable]
        public class UpsData
        {
            private string _upszone;
            private PlanarData.PolarstData _polarst;
            public UpsData()
            {
                _upszone = "";
                _polarst = new PolarstData();
            }
            public string Upszone { get { return _upszone; } set { _upszone = value; } }
            public PlanarData.PolarstData Polarst { get { return _polarst; } set { _polarst = value; } }
        }
        #endregion

        #region ArcsysData
        /// <summary>
        /// This class has no constructor, so on a new object Arczone, Equirect and Azimequi are
        /// null and both flags are false. Callers must assign the children before touching their
        /// members; for example, new ArcsysData().Equirect.Longcm throws a NullReferenceException.
        /// </summary>
        [Serializable]
        public class ArcsysData
        {
            private string _arczone;
            private bool _isEquirect;
            private bool _isAzimequi;
            private PlanarData.EquirectData _equirect;
            private PlanarData.AzimequiData _azimequi;

            public bool IsEquirect { get { return _isEquirect; } set { _isEquirect = value; } }
            public bool IsAzimequi { get { return _isAzimequi; } set { _isAzimequi = value; } }

            public string Arczone { get { return _arczone; } set { _arczone = value; } }
            public PlanarData.EquirectData Equirect { get { return _equirect; } set { _equirect = value; } }
            public PlanarData.AzimequiData Azimequi { get { return _azimequi; } set { _azimequi = value; } }
        }
        #endregion

        #region SpcsData
        /// <summary>
        /// This class also has no constructor. Spcszone and all four children start null, and all
        /// four flags start false. The flags are independent bools, so nothing here keeps exactly
        /// one of them set, and any child must be assigned before it is read through.
        /// </summary>
        [Serializable]
        public class SpcsData
        {
            private string _spcszone;
            private bool _isLambertc;
            private bool _isTransmer;
            private bool _isObqmerc;
            private bool _isPolycon;

            private PlanarData.AlbersData _lambertc;
            private PlanarData.TransmerData _transmer;
            private PlanarData.ObqmercData _obqmerc;
            private PlanarData.AzimequiData _polycon;

            public bool IsLambertc { get { return _isLambertc; } set { _isLambertc = value; } }
            public bool IsTransmer { get { return _isTransmer; } set { _isTransmer = value; } }
            public bool IsObliqueMercator { get { return _isObqmerc; } set { _isObqmerc = value; } }
            public bool IsPolycon { get { return _isPolycon; } set { _isPolycon = value; } }

            public string Spcszone { get { return _spcszone; } set { _spcszone = value; } }
            public PlanarData.AlbersData Lambertc { get { return _lambertc; } set { _lambertc = value; } }
            public PlanarData.TransmerData Transmer { get { return _transmer; } set { _transmer = value; } }
            public PlanarData.ObqmercData ObliqueMercator { get { return _obqmerc; } set { _obqmerc = value; } }
            public PlanarData.AzimequiData Polycon { get { return _polycon; } set { _polycon = value; } }
        }
        #endregion
    }
}
