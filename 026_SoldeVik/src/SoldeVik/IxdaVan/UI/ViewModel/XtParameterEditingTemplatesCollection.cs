/*
 * Typed list of editing templates that the selector's Templates property holds.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    internal sealed class XtParameterEditingTemplatesCollection : List<XtParameterEditingTemplate>
    {
        
    }
}
