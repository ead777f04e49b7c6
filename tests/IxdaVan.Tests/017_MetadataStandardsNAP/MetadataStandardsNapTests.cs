using System;
using System.Linq;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using Metadata.Standards.NAP.UI.Panels;
using Xunit;

namespace IxdaVan.Tests.MetadataStandardsNap
{
    [Collection("WinForms")]
    public class MetadataStandardsNapTests
    {
        private const string Iso = "<gmd:MD_Metadata xmlns:gmd=\"http://www.isotc211.org/2005/gmd\" xmlns:gco=\"http://www.isotc211.org/2005/gco\">"
            + "<gmd:fileIdentifier><gco:CharacterString>kaart-17</gco:CharacterString></gmd:fileIdentifier>"
            + "<gmd:language><gco:CharacterString>dut</gco:CharacterString></gmd:language>"
            + "<gmd:dateStamp><gco:Date>2020-05-06</gco:Date></gmd:dateStamp>"
            + "</gmd:MD_Metadata>";

        [Fact]
        public void AnIsoDocumentIsReadIntoItsDataAndWrittenBack()
        {
            var manager = new MetadataManager();
            manager.SetXml(Iso);

            MD_MetadataAttibutes general = manager.GetGeneralMetadata();
            Assert.Equal("kaart-17", general.FileIdentifier.Value);
            Assert.Equal("dut", general.Language.Value);
            Assert.Equal(new DateTime(2020, 5, 6), general.DateStamp.DateTime);

            general.FileIdentifier = "kaart-18";
            general.CharacterSet = new MD_CharacterSetCode(MD_CharacterSetCode.Codes._8859part1);
            general.MetadataStandardName = "ISO 19115";
            general.ParentIdentifier = general.MetadataStandardVersion = general.DataSetURI = "";
            manager.SetGeneralMetadata(general);
            string written = manager.GetXml();
            Assert.Contains(">kaart-18</gco:CharacterString></gmd:fileIdentifier>", written);
            Assert.Contains(">ISO 19115</gco:CharacterString></gmd:metadataStandardName>", written);
            Assert.Contains(">2020-05-06</gco:Date></gmd:dateStamp>", written);
            Assert.DoesNotContain("kaart-17", written);
        }

        [Fact]
        public void ADocumentWithoutTheIsoPartsGivesNoDataAndNoDataIsNotWritten()
        {
            var manager = new MetadataManager();
            manager.SetXml("<metadata><idinfo/></metadata>");

            Assert.Null(manager.GetGeneralMetadata());
            Assert.Null(manager.GetDQ_DataQualityList());
            Assert.Throws<ArgumentNullException>(() => manager.SetGeneralMetadata(null));
        }

        [Fact]
        public void AnAddressEditedInItsPanelKeepsTheMailAddressesOfTheGrid()
        {
            var address = new CI_Address { City = "Utrecht", Country = "NL" };
            address.ElectronicMailAddress.Add("gis@example.nl");
            using (var panel = new AddressPanel())
            {
                panel.SetMetadata(address);
                var grid = panel.Controls.OfType<DataGridView>().Single();
                grid.Rows.Add("kaart@example.nl");

                CI_Address edited = panel.GetMetadata();
                Assert.Equal("Utrecht", edited.City.Value);
                Assert.Equal(new[] { "gis@example.nl", "kaart@example.nl" }, edited.ElectronicMailAddress.Select(m => m.Value));
                Assert.Throws<ArgumentNullException>(() => panel.SetMetadata(null));
            }
        }
    }
}
