/*
 * Pairs a zero-based raster band index with a feature-class field name, and groups such pairs for
 * one raster layer. The pair constructor rejects a negative band and a null field name. The
 * collection's Add also rejects a band at or beyond the layer's BandCount. It silently drops any
 * pair whose band or field name is already present, so each band and each field name appears at
 * most once per collection. RasterToPointExecutor reads the RasterLayer and enumerates the pairs
 * of each collection to decide which band values go into which field.
 */
namespace BriteTra.Executors
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using ESRI.ArcGIS.Carto;

    /// <summary>
    /// 波段与要素类字段对，用于指定要素类获取栅格波段值
    /// </summary>
    [Serializable]
    public struct RasterBandFieldPair : IEquatable<RasterBandFieldPair>
    {
        /// <summary>
        /// 波段号
        /// <para>Note that: Index for this starts at zero.</para>
        /// </summary>
        private int _band;
        /// <summary>
        /// This is non-null whenever the pair was built through the constructor.
        /// </summary>
        private string _fieldName;

        /// <summary>
        /// 初始化一个波段与要素类字段对的新实例
        /// </summary>
        /// <param name="band">波段号</param>
        /// <param name="fieldName">字段名</param>
        public RasterBandFieldPair(int band, string fieldName)
        {
            // Only the sign is checked here; the upper bound depends on a particular raster and is
            // enforced in RasterBandFieldMapping.Add.
            if (band < 0)
            {
                throw new ArgumentOutOfRangeException("band");
            }
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }
            _band = band;
            _fieldName = fieldName;
        }

        /// <summary>
        /// 获取波段号
        /// <para>Note that: Index for this starts at zero.</para>
        /// </summary>
        public int Band
        {
            get { return _band; }
        }

        /// <summary>
        /// 获取字段名
        /// </summary>
        public string FieldName
        {
            get { return _fieldName; }
        }

        /// <summary>
        /// 确定指定的Object是否等于当前的对象
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj is RasterBandFieldPair)
            {
                return Equals((RasterBandFieldPair) obj);
            }
            return false;
        }

        /// <summary>
        /// 返回当前对象的哈希代码
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The band hash is XOR-ed with the field-name hash, so two pairs that are Equal also
            // get equal hash codes.
            return (_band.GetHashCode() ^ _fieldName.GetHashCode());
        }

        /// <summary>
        /// 返回一个表示当前对象的字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // For example, band 2 with field "B3" gives "[2:B3]".
            sb.Append('[').Append(_band).Append(":").Append(_fieldName).Append(']');
            return sb.ToString();
        }

        /// <summary>
        /// 判断此对象是否等于指定的对象。
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(RasterBandFieldPair other)
        {
            // string.Equals(string) compares ordinally and is case-sensitive, so ("Red", 0) and
            // ("RED", 0) are different pairs.
            return _band.Equals(other._band) && _fieldName.Equals(other._fieldName);
        }
    }

    /// <summary>
    /// 栅格波段与要素类字段映射集合
    /// <para>指定栅格对象的各波段对应要素类中的哪些字段</para>
    /// <para>Band index starts at zero.</para>
    /// </summary>
    public class RasterBandFieldMapping : ICollection<RasterBandFieldPair>
    {
        /// <summary>
        /// Kept in insertion order, which is the order in which the executor visits the bands.
        /// </summary>
        private readonly List<RasterBandFieldPair> _pairs;
        private IRasterLayer _rasterLayer;

        /// <summary>
        /// 获取或设置包含栅格对象的栅格图层
        /// </summary>
        public IRasterLayer RasterLayer
        {
            get { return _rasterLayer; }
            private set { _rasterLayer = value; }
        }

        /// <summary>
        /// 初始化一个空的集合
        /// </summary>
        public RasterBandFieldMapping(IRasterLayer rasterLayer)
        {
            if (rasterLayer == null)
            {
                throw new ArgumentNullException("rasterLayer");
            }
            this.RasterLayer = rasterLayer;
            // The initial capacity is BandCount, because at most one pair per band can ever be
            // accepted.
            _pairs = new List<RasterBandFieldPair>(rasterLayer.BandCount);
        }

        /// <see cref="ICollection{RasterBandFieldPair}.Add" />
        /// <exception cref="ArgumentOutOfRangeException">band无效</exception>
        public void Add(RasterBandFieldPair item)
        {
            // The band must lie in [0, BandCount). With a 3-band raster, bands 0 to 2 pass and
            // band 3 throws. BandCount is read from the layer on every call.
            if (item.Band < 0 || item.Band >= RasterLayer.BandCount)
            {
                throw new ArgumentOutOfRangeException("band", "band info is not valid for the related IRasterLayer");
            }
            // A pair is dropped without error if any existing pair shares its band or its field
            // name. With (0, "R") present, both (0, "X") and (1, "R") are ignored.
            if (_pairs.Exists(a => a.Band.Equals(item.Band) || a.FieldName.Equals(item.FieldName)))
            {
                return;
            }
            _pairs.Add(item);
        }

        /// <see cref="ICollection{RasterBandFieldPair}.Add" />
        public void Add(int band, string fieldName)
        {
            // The pair constructor throws for a negative band or a null name before the range
            // check in Add runs.
            RasterBandFieldPair item = new RasterBandFieldPair(band, fieldName);
            this.Add(item);
        }

        /// <see cref="ICollection{RasterBandFieldPair}.Clear" />
        public void Clear()
        {
            _pairs.Clear();
        }

        /// <see cref="ICollection{RasterBandFieldPair}.Contains" />
        public bool Contains(RasterBandFieldPair item)
        {
            // Matching uses the struct's Equals, so both the band and the field name must be
            // equal.
            return _pairs.Contains(item);
        }

        /// <see cref="ICollection{RasterBandFieldPair}.CopyTo" />
        void ICollection<RasterBandFieldPair>.CopyTo(RasterBandFieldPair[] array, int arrayIndex)
        {
            _pairs.CopyTo(array, arrayIndex);
        }

        /// <see cref="ICollection{RasterBandFieldPair}.Count" />
        public int Count
        {
            get { return _pairs.Count; }
        }

        /// <see cref="ICollection{RasterBandFieldPair}.IsReadOnly" />
        bool ICollection<RasterBandFieldPair>.IsReadOnly
        {
            get { return false; }
        }

        /// <see cref="ICollection{RasterBandFieldPair}.Remove" />
        public bool Remove(RasterBandFieldPair item)
        {
            // Like Contains, this removes only a pair whose band and field name both match.
            return _pairs.Remove(item);
        }

        /// <see cref="ICollection{RasterBandFieldPair}.GetEnumerator" />
        public IEnumerator<RasterBandFieldPair> GetEnumerator()
        {
            return _pairs.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator simply delegates to the generic one over the same list.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
