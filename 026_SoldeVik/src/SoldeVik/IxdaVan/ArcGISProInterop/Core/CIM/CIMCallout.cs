using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM
{
    #region CIMBackgroundCallout object
    /// <summary>
    /// Represents a point symbol callout that has a line attached to the callout symbol. Instances of this object specify background representations of the callout. 
    /// </summary>
    /// <seealso cref="CIMCallout"/>
    [Serializable]
    [DataContract(Name = "CIMBackgroundCallout")]
    internal sealed class CIMBackgroundCallout : CIMLineCallout
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)
        /// <summary>
        ///  Gets or sets the accentBarSymbol.
        /// </summary>
        /// <value>The accentBarSymbol.</value>
        [DataMember(Name = "accentBarSymbol")]
        internal CIMLineSymbol AccentBarSymbol { get; set; }

        /// <summary>
        /// Gets or sets the visible background symbol use for the label.
        /// </summary>
        /// <value>The type of the text background.</value>
        [DataMember(Name = "backgroundSymbol")]
        internal CIMPolygonSymbol BackgroundSymbol { get; set; }

        /// <summary>
        /// Gets or sets a CIMTextMargin value, representing the margins of this CIMBackgroundCallout.
        /// </summary>
        /// <value>A CIMTextMargin value representing the margins of this CIMBackgroundCallout.</value>
        [DataMember(Name = "margin")]
        internal CIMTextMargin Margin { get; set; }
        #endregion
    }
    #endregion

    #region CIMBalloonCallout object
    /// <summary>
    /// Represents a callout for labeling a map feature. Defines a callout that displays the label using a balloon Symbolizer. 
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMBalloonCallout")]
    internal sealed class CIMBalloonCallout : CIMCallout
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)
        /// <summary>
        /// Gets or sets the style of the balloon callout.
        /// </summary>
        /// <value>A BalloonCalloutStyle value.</value>
        [DataMember(Name = "balloonStyle")]
        internal BalloonCalloutStyle BalloonStyle { get; set; }

        /// <summary>
        /// Gets or sets the visible background symbol use for the label.
        /// </summary>
        [DataMember(Name = "backgroundSymbol")]
        internal CIMPolygonSymbol BackgroundSymbol { get; set; }

        /// <summary>
        /// Gets or sets a CIMTextMargin value, representing the margins of this CIMBalloonCallout.
        /// </summary>
        /// <value>A CIMTextMargin value representing the margins of this CIMBalloonCallout.</value>
        [DataMember(Name = "margin")]
        internal CIMTextMargin Margin { get; set; }
        #endregion
    }
    #endregion

    #region CIMCallout object
    /// <summary>
    /// Callouts are used for label callouts. Represents a callout for labeling a map feature.
    /// </summary>
    /// <remarks>By default, instances of this class specify a balloon styled callout.</remarks>
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMPointSymbolCallout))]
    [KnownType(typeof(CIMSimpleLineCallout))]
    [KnownType(typeof(CIMBalloonCallout))]
    [KnownType(typeof(CIMBackgroundCallout))]
    [KnownType(typeof(CIMLineCallout))]
    internal class CIMCallout
    {
        #region ArcGIS Object Model Methods (without implementation)
        /// <summary>
        /// Gets or sets the leader tolerance.
        /// </summary>
        [DataMember(Name = "leaderTolerance")]
        internal double LeaderTolerance { get; set; }

        /// <summary>
        /// Gets or sets the leader offset.
        /// </summary>
        [DataMember(Name = "leaderOffset")]
        internal double LeaderOffset { get; set; }
        #endregion
    }
    #endregion

    #region CIMLineCallout object
    /// <summary>
    /// Defines a callout that has an attached line.
    /// Callouts are used for label callouts.
    /// Represents a callout for labeling a map feature.
    /// Backgrounds not supported for CIMSimpleLineCallout.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(CIMBackgroundCallout))]
    [KnownType(typeof(CIMPointSymbolCallout))]
    internal class CIMLineCallout : CIMCallout
    {
        #region ArcGIS Object Model Methods (without implementation)
        /// <summary>
        /// Gets or sets the leader line symbol.
        /// </summary>
        [DataMember(Name = "leaderLineSymbol")]
        internal CIMLineSymbol LeaderLineSymbol { get; set; }

        /// <summary>
        /// Gets or sets the gap between the callout leader line and the anchor.
        /// </summary>
        [DataMember(Name = "gap")]
        internal double Gap { get; set; }

        /// <summary>
        ///  Gets or sets the CIMCallout line style
        /// </summary>
        [DataMember(Name = "lineStyle")]
        internal LeaderLineStyle LineStyle { get; set; }
        #endregion
    }
    #endregion

    #region CIMPointSymbolCallout object
    /// <summary>
    /// Represents a symbol drawn for a callout.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMPointSymbolCallout")]
    internal sealed class CIMPointSymbolCallout : CIMLineCallout
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)
        /// <summary>
        /// Gets or sets the CIMPointSymbol for this callout.
        /// </summary>
        /// <value>An array of CIMPointSymbol.</value>
        [DataMember(Name = "pointSymbol")]
        internal CIMPointSymbol PointSymbol { get; set; }

        /// <summary>
        /// Gets or sets the background scale to use for point symbol callout.
        /// </summary>
        [DataMember(Name = "backgroundScale")]
        internal PointSymbolCalloutScale BackgroundScale { get; set; }
        #endregion
    }
    #endregion

    #region CIMSimpleLineCallout object
    /// <summary>
    /// Represents a simple line callout.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMSimpleLineCallout")]
    internal sealed class CIMSimpleLineCallout : CIMCallout
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)
        /// <summary>
        /// Gets or sets the leader line symbol used for the callout. 
        /// </summary>
        [DataMember(Name = "lineSymbol")]
        internal CIMLineSymbol LineSymbol { get; set; }
  
        /// <summary>
        /// Gets or sets whether leader lines are snapped to the label bounding box.
        /// </summary>
        [DataMember(Name = "autoSnap")]
        internal bool AutoSnap { get; set; }
        #endregion
    }
    #endregion

    #region CIMTextMargin object
    /// <summary>
    /// Define a margin controls the spacing of a background in relation to its text. Default values and a default constructor assumes mm units at font size (10 or 20pt)
    /// </summary>
    [Serializable]
    [DataContract(Name = "CIMTextMargin")]
    internal sealed class CIMTextMargin
    {
        #region ArcGIS Object Model Properties and Methods (without implementation)
        /// <summary>
        /// Gets or sets a double value, representing the left margin.
        /// </summary>
        /// <value>A double value representing the left margin.</value>
        [DataMember(Name = "left")]
        internal double Left { get; set; }

        /// <summary>
        /// Gets or sets a double value, representing the right margin.
        /// </summary>
        /// <value>A double value representing the right margin.</value>
        [DataMember(Name = "right")]
        internal double Right { get; set; }

        /// <summary>
        /// Gets or sets a double value, representing the top margin.
        /// </summary>
        /// <value>A double value representing the top margin.</value>
        [DataMember(Name = "top")]
        internal double Top { get; set; }

        /// <summary>
        /// Gets or sets a double value, representing the bottom margin.
        /// </summary>
        /// <value>A double value representing the bottom margin.</value>
        [DataMember(Name = "bottom")]
        internal double Bottom { get; set; }
        #endregion
    }
    #endregion
}
