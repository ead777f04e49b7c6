using System;
using System.ComponentModel;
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

        [Fact]
        public void TheGeneralMetadataPanelEditsTheDocumentAndFlagsAnEmptyIdentifier()
        {
            var manager = new MetadataManager();
            manager.SetXml(Iso);
            using (var panel = new GeneralMetadataPanel())
            {
                panel.InitMetadata(panel.GetRelatedDataFrom(manager));
                Control identifier = panel.Controls.Find("textBoxMetadataIdentifier", true).Single();
                Assert.Equal("kaart-17", identifier.Text);
                Assert.Equal("dut", panel.Controls.Find("comboBoxMetadataLanguage", true).Single().Text.Split('(', ')')[1]);

                identifier.Text = "kaart-18";
                panel.SetRelatedDataTo(manager, panel.GetMetadata());
                Assert.Contains(">kaart-18</gco:CharacterString></gmd:fileIdentifier>", manager.GetXml());
                Assert.Contains(">dut</gco:CharacterString></gmd:language>", manager.GetXml());

                identifier.Text = string.Empty;
                typeof(Control).GetMethod("OnValidating", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(identifier, new object[] { new CancelEventArgs() });
                Assert.NotEmpty(panel.ErrorProvider.GetError(identifier));
            }
        }

        [Fact]
        public void AContactEditedInItsPanelKeepsItsRoleAddressAndOnlineResource()
        {
            var contact = new CI_ResponsibleParty { OrganizationName = "Kadaster", Role = new CI_RoleCode(CI_RoleCode.Codes.pointOfContact) };
            contact.ContactInfo.Address = new CI_Address { City = "Apeldoorn" };
            contact.ContactInfo.Phone = new CI_Telephone();
            contact.ContactInfo.OnlineResource = new CI_OnlineResource { Linkage = "https://example.nl/kaart" };
            using (var panel = new ResponsiblePartyPanel())
            {
                panel.SetMetadata(contact);
                panel.Controls.Find("positionNameTextBox", true).Single().Text = "GIS";

                CI_ResponsibleParty edited = panel.GetMetadata();
                Assert.Equal("Kadaster", edited.OrganizationName.Value);
                Assert.Equal("GIS", edited.PositionName.Value);
                Assert.Equal(CI_RoleCode.Codes.pointOfContact, edited.Role.Code);
                Assert.Equal("Apeldoorn", edited.ContactInfo.Address.City.Value);
                Assert.Equal("https://example.nl/kaart", edited.ContactInfo.OnlineResource.Linkage.Value);
            }
        }

        [Fact]
        public void TheDataIdentificationPanelShowsTheDocumentsAbstractAndLanguages()
        {
            var manager = new MetadataManager();
            manager.SetXml(Iso.Replace("</gmd:MD_Metadata>", "<gmd:identificationInfo><gmd:MD_DataIdentification>"
                + "<gmd:abstract><gco:CharacterString>Kadastrale kaart</gco:CharacterString></gmd:abstract>"
                + "<gmd:language><gco:CharacterString>dut</gco:CharacterString></gmd:language><gmd:language><gco:CharacterString>fry</gco:CharacterString></gmd:language>"
                + "</gmd:MD_DataIdentification></gmd:identificationInfo></gmd:MD_Metadata>"));
            using (var panel = new GeneralDataIdentificationPanel())
            {
                panel.InitMetadata(panel.GetRelatedDataFrom(manager));

                var shown = (GeneralDataIdentificationData)panel.GetMetadata();
                Assert.Equal("Kadastrale kaart", shown.Abstract.Value);
                Assert.Equal(new[] { "dut", "fry" }, shown.Language.Select(l => l.Value).OrderBy(l => l));
            }
        }
    }
}
