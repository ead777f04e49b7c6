/*
 * Names an archived layer file by path. Open creates an ArchiveLayerFile, opens the stored path
 * with it and returns its Layer. The Guid is what GetClassID reports for persisted instances.
 */
using System;
using System.Runtime.InteropServices;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.ProInterop
{
    [Guid("8F1AFBF6-734E-43CB-A52D-C38BE0A1125F")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.ProInterop.LpkxObjectName")]
    [ComVisible(true)]
    public sealed class LpkxObjectName : BaseObjectName
    {
        public LpkxObjectName() { }

        public LpkxObjectName(string path) : base(path) { }

        public override object Open()
        {
            var l = new global::IxdaVan.ArchiveLayerFile();
            l.Open(_path);
            return l.Layer;
        }
    }
}
