/*
 * Names a layer file by path. Open creates a LayerFile, opens the stored path and returns its
 * Layer. The Guid is what the base GetClassID reports when the name is persisted.
 */
using System;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.ArcGISProInterop;

namespace SoldeVik.IxdaVan.ArcGIS.ProInterop
{
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.ProInterop.LyrxObjectName")]
    [Guid("8788BDAE-BC12-4DAA-ADA7-6C8E9ED41727")]
    [ComVisible(true)]
    public sealed class LyrxObjectName : BaseObjectName
    {
        public LyrxObjectName() { }

        public LyrxObjectName(string path) : base(path) { }

        public override object Open()
        {
            var l = new LayerFile();
            l.Open(_path);
            return l.Layer;
        }
    }
}
