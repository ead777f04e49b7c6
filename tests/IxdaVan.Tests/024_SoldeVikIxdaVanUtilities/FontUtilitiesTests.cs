using System.Drawing;
using SoldeVik.IxdaVan.Utilities;
using Xunit;

namespace IxdaVan.Tests.Utilities
{
    public class FontUtilitiesTests
    {
        [Fact]
        public void CreateFontByStyleNameSetsBoldAndItalic()
        {
            var font = FontUtilities.CreateFont("Arial", "Bold Italic", 12.5);

            Assert.Equal("Arial", font.Name);
            Assert.Equal(12.5m, font.Size);
            Assert.True(font.Bold && font.Italic);
            Assert.False(FontUtilities.CreateFont("Arial", "Regular", 8).Bold);
        }

        [Fact]
        public void CreateFontByFontStyleSetsEachFlag()
        {
            var font = FontUtilities.CreateFont("Arial", FontStyle.Underline | FontStyle.Strikeout, 10);

            Assert.Equal(10m, font.Size);
            Assert.True(font.Underline && font.Strikethrough);
            Assert.False(font.Bold || font.Italic);
        }
    }
}
