/*
 * Declares a customizable tool in the Components group whose settings are a domain name, domain
 * type, field type and split and merge policies, each with the default given in its attribute. It
 * builds a fresh, empty parameter set and passes validation results through unchanged. On request
 * it opens a workspace from a path and wraps the resulting ArcObjects workspace in the tool's own
 * workspace type.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools
{
  [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
  public sealed class XtDomainManagerTool : XtBaseTool
  {
    public XtDomainManagerTool() : base("soldeVikDomainManagerTool", Resources.LocalizedText253)
    {
    }

    public override IXtParameters ConstructParameters()
    {
      return new XtParameters();
    }

    /// <summary>
    /// No checks are added here: the incoming result is returned as is, so it holds only what the
    /// caller already put into it.
    /// </summary>
    protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, Core.Geoprocessing.XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
    {
      return result;
    }

    [XtCustomizableProperty("Domain")]
    public string DomainName { get; set; }

    [XtCustomizableProperty(XtDomainType.IntegerCodedValueDomain)]
    public XtDomainType DomainType { get; set; }

    /// <summary>
    /// The Values list limits the choice to six field types, with SmallInteger as the default.
    /// </summary>
    [XtCustomizableProperty(XtFieldType.SmallInteger, Values = new object[] { XtFieldType.SmallInteger, XtFieldType.Integer, XtFieldType.Single, XtFieldType.Double, XtFieldType.String, XtFieldType.Date })]
    public XtFieldType FieldType { get; set; }

    [XtCustomizableProperty(XtDomainSplitPolicy.DefaultValue)]
    public XtDomainSplitPolicy SplitPolicy { get; set; }

    [XtCustomizableProperty(XtDomainMergePolicy.DefaultValue)]
    public XtDomainMergePolicy MergePolicy { get; set; }

    /// <summary>
    /// When the helper cannot open the path and returns null, this method returns null instead of
    /// wrapping, so callers must check for null.
    /// </summary>
    public IXtWorkspace GetWorkspace(string workspacePath)
    {
      IWorkspace ws = global::IxdaVan.LayerGeometryHelpers.OpenWorkspace(workspacePath);

      if (ws != null)
        return XtAoFactory.Instance.ConstructXtWorkspace(ws);
      else
        return null;
    }
  }
}
