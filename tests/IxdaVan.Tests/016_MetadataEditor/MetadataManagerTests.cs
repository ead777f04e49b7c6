using System;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using Xunit;

namespace IxdaVan.Tests.MetadataEditor
{
    public class MetadataManagerTests
    {
        internal static MetadataManager Load(string body)
        {
            var manager = new MetadataManager();
            manager.SetXml("<metadata>" + body + "</metadata>");
            return manager;
        }

        [Fact]
        public void AGeographicCoordinateSystemIsReadAndWrittenBackInPlace()
        {
            var manager = Load("<idinfo><descript><abstract>Roads</abstract></descript></idinfo>" +
                "<spref><horizsys><geograph><latres>0.5</latres><longres>0.25</longres><geogunit>Decimal degrees</geogunit></geograph></horizsys></spref>");

            HorizontalCoordinateSystemData data = manager.GetHorizontalCoordinateSystemData();
            Assert.True(data.IsGeograph);
            Assert.False(data.IsLocal);
            Assert.Equal("0.25", data.Geograph.Longres);

            data.Geograph.Latres = "0.1";
            manager.SetHorizontalCoordinateSystemData(data);

            var reloaded = Load("");
            reloaded.SetXml(manager.GetXml());
            Assert.Equal("0.1", reloaded.GetHorizontalCoordinateSystemData().Geograph.Latres);
            Assert.Contains("<abstract>Roads</abstract>", manager.GetXml());
        }

        [Fact]
        public void ALocalCoordinateSystemReplacesNone()
        {
            var manager = Load("");
            Assert.Null(manager.GetHorizontalCoordinateSystemData());

            var data = new HorizontalCoordinateSystemData { IsLocal = true, Local = new LocalHorizontalCSDefData { Localdes = "Site grid", Localgeo = "Tied to a benchmark" } };
            manager.SetHorizontalCoordinateSystemData(data);

            var read = manager.GetHorizontalCoordinateSystemData();
            Assert.True(read.IsLocal);
            Assert.False(read.IsGeograph);
            Assert.Equal("Site grid", read.Local.Localdes);
        }

        [Fact]
        public void TheMetadataReferenceIsReadFromMetainfoAndWrittenBack()
        {
            var manager = Load("<metainfo><metd>20240101</metd><metstdn>FGDC Content Standard</metstdn>" +
                "<metsi><metscs>None</metscs><metsc>Unclassified</metsc></metsi></metainfo>");

            MetadataReferenceGeneralData data = manager.GetMetadataReferenceGeneralData();
            Assert.Equal("20240101", data.Metd);
            Assert.Equal("Unclassified", data.Metsc);

            data.Metstdv = "FGDC-STD-001-1998";
            manager.SetMetadataReferenceGeneralData(data);
            Assert.Equal("FGDC-STD-001-1998", manager.GetMetadataReferenceGeneralData().Metstdv);
        }

        [Fact]
        public void EntityTypesAndAttributesAreReadFromTheDetailedDescription()
        {
            var manager = Load("<eainfo><detailed><Enttyp><Enttypl>roads</Enttypl></Enttyp>" +
                "<Attr><Attrlabl>WIDTH</Attrlabl></Attr></detailed></eainfo>");

            DetailedData data = manager.GetDetailedData();
            DetailedData.Entry entry = Assert.Single(data.Items);
            Assert.Equal("roads", entry.Enttyp.Enttypl);
            Assert.Equal("WIDTH", Assert.Single(entry.Attrs).Attrlabl);
        }

        [Fact]
        public void TheDescriptionIsReadAndWrittenUnderIdentification()
        {
            var manager = Load("<idinfo><descript><abstract>Roads</abstract><purpose>Routing</purpose></descript></idinfo><metainfo><metd>20240101</metd></metainfo>");

            DescriptData data = manager.GetDescriptData();
            Assert.Equal("Roads", data.Abstract);

            data.Purpose = "Emergency routing";
            manager.SetDescriptData(data);
            Assert.Equal("Emergency routing", manager.GetDescriptData().Purpose);
            Assert.Equal("20240101", manager.GetMetadataReferenceGeneralData().Metd);
        }

        [Fact]
        public void RasterInformationIsReadByItsNodeNames()
        {
            var manager = Load("<spdoinfo><direct>Raster</direct><rasterinfo><rasttype>Grid Cell</rasttype><rowcount>480</rowcount><rastorig>Upper Left</rastorig></rasterinfo></spdoinfo>");

            SpdoinfoData data = manager.GetSpdoinfoData();
            Assert.Equal("Raster", data.Direct);
            Assert.Equal("Grid Cell", data.Rastinfo.Rasttype);
            Assert.Equal("480", data.Rastinfo.Rowcount);
            Assert.Equal("Upper Left", data.Rastinfo.Rastorig);
        }

        [Fact]
        public void TheCitationIsReadAndWrittenBackWithItsOriginators()
        {
            var manager = Load("<idinfo><citation><citeinfo><origin>County survey</origin><title>Roads</title><pubdate>2024</pubdate></citeinfo></citation></idinfo>");

            CitationFullInfoData data = manager.GetCitationInfoData();
            Assert.Equal("Roads", data.Title);
            Assert.Equal("County survey", Assert.Single(data.Origin));

            data.Edition = "2";
            data.Origin.Add("State agency");
            manager.SetCitationInfoData(data);
            var read = manager.GetCitationInfoData();
            Assert.Equal("2", read.Edition);
            Assert.Equal(new[] { "County survey", "State agency" }, read.Origin);
        }

        [Fact]
        public void MissingDataIsRefused()
        {
            var manager = Load("");
            Assert.Throws<ArgumentNullException>(() => manager.SetHorizontalCoordinateSystemData(null));
            Assert.Throws<ArgumentNullException>(() => manager.SetDescriptData(null));
            Assert.Throws<ArgumentNullException>(() => manager.SetMetadataReferenceGeneralData(null));
        }
    }
}
