/*
 * Content description for coverage data: a plain-string attribute description, a content type code
 * and a list of range dimensions. There is no constructor, so Dimension is null until assigned.
 * MD_ImageDescription builds on this type.
 */
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_CoverageDescription (identificatie.md).
    /// </summary>
    [System.Serializable]
    public class MD_CoverageDescription : MD_ContentInformation
    {
        private string _attributeDescription;
        private General.MD_CoverageContentTypeCode _contentType;
	    private List<MD_RangeDimension> _Dimension;

	    public string AttributeDescription { get { return _attributeDescription; } set { _attributeDescription = value; } }
	    public General.MD_CoverageContentTypeCode ContentType { get { return _contentType; } set { _contentType = value; } }
	    public List<MD_RangeDimension> Dimension { get { return _Dimension; } set { _Dimension = value; } }
    }
}
