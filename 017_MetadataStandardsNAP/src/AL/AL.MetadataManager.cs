/*
 * Converts data quality elements between XML nodes and DQ_Element objects for the NAP metadata
 * manager. ReadQualityElement takes a wrapper node and picks a concrete DQ subclass from its
 * single child's local name. It then fills that object from the child's own children and passes
 * result elements to ReadQuantitativeResult or ReadConformanceResult. WriteQualityElement works
 * the other way: it builds an element through base.CreateNode from the object's runtime type name,
 * then appends gmd child elements in a fixed order. ReadConformanceResult accepts either the
 * conformance element itself or a wrapper around it.
 */
using MetadataEditor.Common.AL;
using System;
using System.Linq;
using System.Xml;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// Metadata manager for the NAP standard
    /// </summary>
    public partial class MetadataManager : MetadataManagerBase
    {
        /// <summary>
        /// Returns null instead of throwing when the wrapper is null, has no children or has more
        /// than one child. It also returns null when the child's local name matches none of the
        /// fourteen supported types.
        /// </summary>
        private DQ_Element ReadQualityElement(XmlNode xnDQ)
        {
            DQ_Element dq = null;
            string sType = "";
            if (xnDQ == null || xnDQ.ChildNodes.Count == 0)
                return null;
            if (xnDQ.ChildNodes.Count > 1)
                return null;
            // From here on xnDQ points at the concrete DQ element, not the wrapper, so the loop
            // below reads that element's properties.
            xnDQ = xnDQ.ChildNodes[0];
            switch (xnDQ.LocalName)
            {
                case "DQ_CompletenessCommission":
                    dq = new DQ_CompletenessCommission();
                    break;
                case "DQ_CompletenessOmission":
                    dq = new DQ_CompletenessOmission();
                    break;
                case "DQ_ConceptualConsistency":
                    dq = new DQ_ConceptualConsistency();
                    break;
                case "DQ_DomainConsistency":
                    dq = new DQ_DomainConsistency();
                    break;
                case "DQ_FormatConsistency":
                    dq = new DQ_FormatConsistency();
                    break;
                case "DQ_TopologicalConsistency":
                    dq = new DQ_TopologicalConsistency();
                    break;
                case "DQ_AbsoluteExternalPositionalAccuracy":
                    dq = new DQ_AbsoluteExternalPositionalAccuracy();
                    break;
                case "DQ_GriddedDataPositionalAccuracy":
                    dq = new DQ_GriddedDataPositionalAccuracy();
                    break;
                case "DQ_RelativeInternalPositionalAccuracy":
                    dq = new DQ_RelativeInternalPositionalAccuracy();
                    break;
                case "DQ_ThematicClassificationCorrectness":
                    dq = new DQ_ThematicClassificationCorrectness();
                    break;
                case "DQ_NonQuantitativeAttributeAccuracy":
                    dq = new DQ_NonQuantitativeAttributeAccuracy();
                    break;
                case "DQ_QuantitativeAttributeAccuracy":
                    dq = new DQ_QuantitativeAttributeAccuracy();
                    break;
                case "DQ_AccuracyOfATimeMeasurement":
                    dq = new DQ_AccuracyOfATimeMeasurement();
                    break;
                case "DQ_TemporalConsistency":
                    dq = new DQ_TemporalConsistency();
                    break;
            }
            // An unrecognised element name leaves dq null, so the whole element is dropped
            // silently.
            if (dq == null)
                return null;
            foreach (XmlNode X in xnDQ.ChildNodes)
            {
                sType = X.LocalName;
                switch (sType)
                {
                    case "result":
                        {
                            // Only a result with exactly one child is read. A child of any other
                            // name leaves both QResult and CResult untouched. Because each result
                            // element is handled on its own, one quantitative and one conformance
                            // result can both be filled.
                            if (X.ChildNodes.Count == 1)
                            {
                                XmlNode child = X.ChildNodes[0];
                                if (child.LocalName == "DQ_QuantitativeResult")
                                    dq.QResult = ReadQuantitativeResult(child);
                                else if (child.LocalName == "DQ_ConformanceResult")
                                    dq.CResult = ReadConformanceResult(child);
                            }
                        }
                        break;
                    case "measureIdentification":
                        {
                            // An identification without a gmd:code child is skipped entirely.
                            // `continue` moves on to the next property element, not out of the
                            // switch. ReadIdentifier still receives the outer
                            // measureIdentification node.
                            XmlNode xNode = SelectSingleNode(X, "gmd:code");
                            if (xNode == null)
                                continue;
                            dq.MeasureIdentification = ReadIdentifier(X);
                        }
                        break;
                    case "measureDescription":
                        dq.MeasureDescription = ReadString(X);
                        break;
                    case "evaluationMethodType":
                        dq.EvaluationMethodType = ParseEvaluationMethodTypeCode(X);
                        break;
                    case "evaluationMethodDescription":
                        dq.EvaluationMethodDescription = ReadString(X);
                        break;
                    case "nameOfMeasure":
                        // nameOfMeasure and dateTime add to lists, so repeated elements
                        // accumulate. For the scalar properties a later element overwrites an
                        // earlier one.
                        dq.NameOfMeasure.Add(ReadString(X));
                        break;
                    case "evaluationProcedure":
                        {
                            // ParseCitation is given the CI_Citation node itself, whereas
                            // ReadString and the other readers get the property element.
                            XmlNode x = SelectSingleNode(X, "gmd:CI_Citation");
                            if (x == null)
                                continue;
                            dq.EvaluationProcedure = ParseCitation(x);
                        }
                        break;
                    case "dateTime":
                        dq.DateTime.Add(ReadDateTime(X));
                        break;
                }
            }
            return dq;
        }

        #region Create DQ from Node

        /// <summary>
        /// Null checks run node first, then element, so a call with both null reports the node.
        /// </summary>
        private void WriteQualityElement(DQ_Element dq, XmlNode xn)
        {
            if (xn == null)
                throw new ArgumentNullException("");
            if (dq == null)
                throw new ArgumentNullException("");

            // set the DQ node
            XmlNode xnDQ = base.CreateNode(xn, "DQ_Completeness", dq.GetType().Name, "gmd:dataQualityInfo");
            XmlNode parent = xnDQ;

            // list of name of measures
            foreach (NapString S in dq.NameOfMeasure)
                WriteString(CreateGMDNode(parent, "nameOfMeasure"), S);

            // measure identification
            WriteIdentifier(CreateGMDNode(parent, "measureIdentification"), dq.MeasureIdentification, false);

            // measure description
            WriteString(CreateGMDNode(parent, "measureDescription"), dq.MeasureDescription);

            // evaluation method type
            WriteEvaluationMethodTypeCode(CreateGMDNode(parent, "evaluationMethodType"), dq.EvaluationMethodType);


            // evaluation method description
            WriteString(CreateGMDNode(parent, "evaluationMethodDescription"), dq.EvaluationMethodDescription);

            // evaluation procedure
            WriteCitation(CreateGMDNode(parent, "evaluationProcedure"), dq.EvaluationProcedure, false);

            // Dates and results come after the scalar properties. Because of this order, every
            // list entry becomes its own sibling dateTime element.
            foreach (NapDateTime dt in dq.DateTime)
                WriteDateTime(CreateGMDNode(parent, "dateTime"), dt);

            // When both results are set, two separate result elements are written, quantitative
            // first. Here the result object comes before the node, which is the reverse of the
            // other writers.
            if (dq.QResult != null)
                WriteQuantitativeResult(dq.QResult, CreateGMDNode(parent, "result"));

            if (dq.CResult != null)
                WriteConformanceResult(dq.CResult, CreateGMDNode(parent, "result"));
        }

        private DQ_ConformanceResult ReadConformanceResult(XmlNode x)
        {
            if (x == null)
                return null;
            // Unwraps one level. For example, a result node whose sole child is
            // DQ_ConformanceResult is replaced by that child, while the conformance element itself
            // is used as given.
            if (x.ChildNodes.Count == 1 && x.ChildNodes[0].LocalName == "DQ_ConformanceResult")
                x = x.ChildNodes[0];
            DQ_ConformanceResult o = new DQ_ConformanceResult();
            foreach (XmlNode X in x.ChildNodes)
            {
                switch (X.LocalName)
                {
                    case "specification":
                        XmlNode x2 = SelectSingleNode(X, "gmd:CI_Citation");
                        // A specification without a CI_Citation is skipped. `continue` moves on to
                        // the next child node.
                        if (x2 == null)
                            continue;
                        o.Specification = ParseCitation(x2);
                        break;
                    case "explanation":
                        o.Explanation = ReadString(X);
                        break;
                    case "pass":
                        // pass, explanation and specification each keep the last occurrence if
                        // they are repeated.
                        o.Pass  = ReadBoolean(X);
                        break;
                }
            }
            return o;
        }
        #endregion
    }
}
