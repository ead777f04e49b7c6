// Part 026, BriteTra: a map document's properties as a map extract or a document search carries them.
using System;
using BriteTra.DatasetAssociations;
using Xunit;

namespace IxdaVan.Tests.BriteTra
{
    public class DocumentInfoTests
    {
        [Fact]
        public void ADocumentsPropertiesAreCarriedToAnotherDocument()
        {
            var source = new DocumentInfo("/maps/roads.mxd") { Author = "Ann", Credits = "Survey", RelativePaths = true };

            var info = DocumentInfo.FromEsriDocumentInfo("/out/extract.mxd", source);
            var target = new DocumentInfo("/out/extract.mxd");
            info.CopyToEsriDocumentInfo(target);

            Assert.Equal(("Ann", "Survey", true, "roads"), (target.Author, target.Credits, target.RelativePaths, info.Name));
            Assert.Throws<ArgumentNullException>(() => DocumentInfo.FromEsriDocumentInfo2(null, source));
        }

        [Fact]
        public void AnUnsetDocumentDateIsNoDate()
        {
            Assert.Null(DocumentInfo.ConvertToDateTime(0.0));
            Assert.Equal(new DateTime(2020, 1, 2), DocumentInfo.ConvertToDateTime(new DateTime(2020, 1, 2).ToOADate()));
        }
    }
}
