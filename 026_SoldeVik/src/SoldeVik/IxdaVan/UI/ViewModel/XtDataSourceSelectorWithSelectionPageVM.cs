/*
 * Extends the data source selector page so that toggling UseSelectedObjects on its DataContext
 * updates the tool's parameters. When the page set through SetHandler is a grid definition page,
 * that page also recomputes its raster extent. The subscription uses PropertyChangedEventManager's
 * weak events and is removed on dispose.
 */
using System.ComponentModel;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Service;
using SoldeVik.IxdaVan.UI.Util;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtDataSourceSelectorWithSelectionPageVM : XtDataSourceSelectorPageVM
    {
        private XtBaseParamPageVM _pageVM;

        public XtDataSourceSelectorWithSelectionPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName) : base(tool, toolVM, primaryParamName)
        {
            // The handler fires only for changes to UseSelectedObjects.
            PropertyChangedEventManager.AddHandler(DataContext, OnUseSelectedObjectsChanged, nameof(DataContext.UseSelectedObjects));
        }

        /// <summary>
        /// Until this is called, changes to UseSelectedObjects are ignored.
        /// </summary>
        public void SetHandler(XtBaseParamPageVM pageVM)
        {
            _pageVM = pageVM;
        }
        
        public void OnUseSelectedObjectsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_pageVM == null)
            {
                return;
            }
            // The parameters are updated first so the extent is recomputed from current values.
            _tool.UpdateParameters(_toolVM.Parameters);
            // Only the two grid definition page types get an extent update. Other handler pages
            // see only the parameter update.
            if (_pageVM is XtGridFromPointsGridDefinitionPageVM vm)
            {
                vm.UpdateRasterExtent();
            }
            if (_pageVM is XtGridFromContoursGridDefinitionPageVM cm)
            {
                cm.UpdateRasterExtent();
            }
        }
        protected override void Dispose(bool disposing)
        {
            // The handler is removed only once, on an explicit dispose. The base dispose runs in
            // every case.
            if (!IsDisposed && disposing)
            {
                if (DataContext != null)
                {
                    PropertyChangedEventManager.RemoveHandler(DataContext, OnUseSelectedObjectsChanged, nameof(DataContext.UseSelectedObjects));
                }
            }
            base.Dispose(disposing);
        }
    }
}
