/*
 * Names a map document by path. Open loads the stored path through a MapDocumentLoader and returns
 * the loader's Map. Its Guid attribute gives the class ID the base reports when persisting.
 */
using System;
using System.Runtime.InteropServices;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.ProInterop
{
    [ProgId("SoldeVik.IxdaVan.ArcGIS.ProInterop.MapxObjectName")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8646C96C-C8DF-43F5-A8D8-4E3E20D52B90")]
    public sealed class MapxObjectName : BaseObjectName
    {
        public MapxObjectName() { }

        public MapxObjectName(string path) : base(path) { }

        public override object Open()
        {
            var loader = new global::IxdaVan.MapDocumentLoader();
            loader.Load(_path);
            return loader.Map;
        }
    }
}
