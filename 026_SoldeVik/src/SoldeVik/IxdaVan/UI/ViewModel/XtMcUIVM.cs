/*
 * Declares delegates that work with ThematicMapper types. One updates a renderer from a
 * ThemeLayer, one adds a label class with a selectSymbol flag, and one edits a label symbol by
 * index. The first two return bool.
 */
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public delegate bool UpdateRendererFromSelectedSymbol(SoldeVik.IxdaVan.Tools.ThematicMapper.ThemeLayer rule);
    public delegate bool AddLabelClass(SoldeVik.IxdaVan.Tools.ThematicMapper.LabelingData labelingData, SoldeVik.IxdaVan.Tools.ThematicMapper.AnnotationClass annoClass, bool selectSymbol);
    public delegate void EditLabelSymbol(SoldeVik.IxdaVan.Tools.ThematicMapper.LabelingData labelingData, int index);
}
