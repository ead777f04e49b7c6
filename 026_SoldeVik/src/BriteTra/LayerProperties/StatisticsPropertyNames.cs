/*
 * Defines string keys that name individual layer properties and actions. Each key is a
 * dot-separated path: the first segment names a category (General, Group, Source, Display,
 * Definition Query, Labels, Joins & Relates) and later segments narrow it, as in
 * Labels.Class.TextSymbol.Font. Two shorter constants without dots are named as prefixes rather
 * than keys. Being public const fields, their values are compiled into code in other assemblies
 * that uses them, so changing a value means rebuilding those assemblies too.
 */
namespace BriteTra.LayerProperties
{
  public static class StatisticsPropertyNames
  {
    /// <summary>
    /// Because "LayerProps" is itself the leading part of "LayerPropsMS", a starts-with test
    /// against the shorter value also matches the longer one, so code that must tell them apart has
    /// to check the longer value first.
    /// </summary>
    public const string LayerPrepertiesPrefix = "LayerProps";
    public const string LayerPrepertiesMultiselectPrefix = "LayerPropsMS";

    /// <summary>
    /// General keys contain spaces, so they cannot double as identifiers.
    /// </summary>
    public const string Name = "General.Name";
    public const string Selectable = "General.Selectable";
    public const string MinimumScale = "General.Minimum Scale";
    public const string MaximumScale = "General.Maximum Scale";
    public const string CalculateFeatureCount = "General.Calculate Feature Count";

    public const string UseSymbolLevels = "Group.Use Symbol Levels";
    public const string AddLayerInGroup = "Group.Add Layer";
    public const string RemoveLayerFromGroup = "Group.Remove Layer";

    public const string DataSource = "Source.Data Source";

    /// <summary>
    /// Display keys; the Display Expression and Hyperlinks groups below add a third segment for
    /// their sub-properties.
    /// </summary>
    public const string ScaleSymbols = "Display.Scale Symbols";
    public const string Contrast = "Display.Contrast";
    public const string Brightness = "Display.Brightness";
    public const string Transparent = "Display.Transparent";
    public const string ShowMapTips = "Display.Show Map Tips";
    public const string ShowResolution = "Display.Show Resolution";
    public const string ResamplingType = "Display.Resampling Type";
    public const string DisplayQuality = "Display.Display Quality";

    public const string DisplayExpressionField = "Display.Display Expression.Field";
    public const string DisplayExpression = "Display.Display Expression.Expression";

    public const string HyperlinksType = "Display.Hyperlinks.Type";
    public const string HyperlinksField = "Display.Hyperlinks.Field";
    public const string HyperlinksExpression = "Display.Hyperlinks.Expression";

    public const string AllowInteractiveDisplay = "Display.Allow Interactive Display";

    /// <summary>
    /// The category segment here is "Definition Query" with a space, unlike the DefinitionQuery
    /// member of FeatureLayerCategory, so the two do not match by plain string comparison.
    /// </summary>
    public const string DefinitionQuery = "Definition Query.Expression";

    public const string DisplayAnnotation = "Labels.Display Annotation";
    public const string UseSymbolClasses = "Labels.Use Symbol Classes";
    public const string AddLabelClass = "Labels.Add Label Class";
    public const string RemoveLabelClass = "Labels.Remove Label Class";

    public const string LabelClassName = "Labels.Class.Name";
    public const string LabelClassEnabled = "Labels.Class.Enabled";
    public const string LabelClassSQLQuery = "Labels.Class.SQL Query";

    public const string LabelClassTextStringType = "Labels.Class.TextString.Type";
    public const string LabelClassTextStringField = "Labels.Class.TextString.Field";
    public const string LabelClassTextStringExpression = "Labels.Class.TextString.Expression";

    /// <summary>
    /// Labels.Class.TextSymbol is the leading part of the eight keys after it, so prefix matching
    /// on it also catches Font through Color.
    /// </summary>
    public const string LabelClassTextSymbol = "Labels.Class.TextSymbol";
    public const string LabelClassTextSymbolFont = "Labels.Class.TextSymbol.Font";
    public const string LabelClassTextSymbolPreview = "Labels.Class.TextSymbol.Preview";
    public const string LabelClassTextSymbolBold = "Labels.Class.TextSymbol.Bold";
    public const string LabelClassTextSymbolItalic = "Labels.Class.TextSymbol.Italic";
    public const string LabelClassTextSymbolUnderline = "Labels.Class.TextSymbol.Underline";
    public const string LabelClassTextSymbolStrikethrough = "Labels.Class.TextSymbol.Strikethrough";
    public const string LabelClassTextSymbolSize = "Labels.Class.TextSymbol.Size";
    public const string LabelClassTextSymbolColor = "Labels.Class.TextSymbol.Color";

    public const string LabelClassPlacement = "Labels.Class.Placement";

    public const string LabelClassMinimumScale = "Labels.Class.Minimum Scale";
    public const string LabelClassMaximumScale = "Labels.Class.Maximum Scale";
    public const string LabelClassStyles = "Labels.Class.Label Styles";

    /// <summary>
    /// The category segment "Joins &amp; Relates" holds spaces and an ampersand, whereas the
    /// matching FeatureLayerCategory member is JoinsRelates.
    /// </summary>
    public const string AddJoin = "Joins & Relates.Add Join";
    public const string RemoveJoin = "Joins & Relates.Remove Join";
    public const string RemoveAllJoins = "Joins & Relates.Remove All Joins";

    public const string AddRelate = "Joins & Relates.Add Relate";
    public const string RemoveRelate = "Joins & Relates.Remove Relate";
    public const string RemoveAllRelates = "Joins & Relates.Remove All Relates";
  }
}
