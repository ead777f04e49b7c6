// Part 026, BriteTra: a layer's definition queries (the layer extension that keeps them) and how they are saved with the document.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BriteTra.DefinitionQuery;
using ESRI.ArcGIS.esriSystem;
using Xunit;

namespace IxdaVan.Tests.BriteTra
{
    public class DefinitionQueryExtensionTests
    {
        [Fact]
        public void TheCurrentQueryFollowsRemovalsAndIsSavedAndLoadedWithThePreviousOne()
        {
            var queries = new DefinitionQueryExtension();
            var changed = new List<int>();
            queries.CurrentIndexChanged += index => changed.Add(index);
            queries.Add("all", "1=1", null);
            queries.Add(" big ", " POP > 1000 ", null);
            queries.Add("small", "POP < 10", null);
            queries.CurrentIndex = 1;
            queries.CurrentIndex = 2;
            Assert.Equal(new[] { -1, 1 }, changed);
            queries.Remove(0);
            Assert.Equal(1, queries.CurrentIndex);
            Assert.Equal(0, queries.PreviousIndex);

            var stream = new MemoryBlobStreamClass();
            ((IPersistStream)queries).Save(stream, 1);
            Assert.Throws<COMException>(() => ((IPersistStream)queries).IsDirty());
            var loaded = new DefinitionQueryExtension();
            ((IPersistStream)loaded).Load(stream);
            Assert.Equal(2, loaded.Count);
            Assert.Equal("big", loaded.get_Name(0));
            Assert.Equal("POP > 1000", loaded.get_Expression(0));
            Assert.Equal(1, loaded.CurrentIndex);
            Assert.Equal(0, loaded.PreviousIndex);
        }

        [Fact]
        public void AQueryOutsideTheListIsRefused()
        {
            var queries = new DefinitionQueryExtension();
            queries.Add("all", "1=1", null);
            Assert.Throws<ArgumentOutOfRangeException>(() => queries.CurrentIndex = 1);
            Assert.Throws<ArgumentOutOfRangeException>(() => queries.get_Expression(-1));
            queries.CurrentIndex = 0;
            queries.Clear();
            Assert.Equal(-1, queries.CurrentIndex);
            Assert.True(queries.IsEmpty);
        }
    }
}
