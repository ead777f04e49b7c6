// Part 026, UI: the view models' rules below their WPF views (no WPF object is created: PresentationFramework does not load under Mono).
using System;
using System.Collections.Generic;
using System.IO;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.UI.ViewModel.ArcGISOnline;
using Xunit;

namespace IxdaVan.Tests.UI
{
    public class ViewModelTests
    {
        [Fact]
        public void ASeparatorChangeIsNotifiedByItsNameAndAReadOnlyItemRefusesIt()
        {
            var vm = new NumberDecimalSeparatorItemViewModel("Comma", ",");
            var names = new List<string>();
            vm.PropertyChanging += (s, e) => names.Add("-" + e.PropertyName);
            vm.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            vm.Separator = ".";
            vm.Separator = ".";
            Assert.Equal(new[] { "-Separator", "Separator" }, names);

            vm.AsReadonly();
            Assert.Equal("IsReadOnly", names[2]);
            Assert.Throws<InvalidOperationException>(() => vm.Separator = ",");
        }

        [Fact]
        public void MessagesKeepEachSeverityApartDropBlankOnesAndTellWhatChanged()
        {
            var vm = new NumberDecimalSeparatorItemViewModel("Comma", ",");
            var changed = new List<string>();
            vm.ErrorsChanged += (s, e) => changed.Add(e.PropertyName);

            vm.Messages.SetErrors("Code", "first", " ", "second");
            vm.Messages.SetWarnings("Code", "check");
            Assert.Equal("first" + Environment.NewLine + "second", vm.Error);
            Assert.Equal("check", vm.Warning);

            vm.Messages.ClearErrors("Code");
            Assert.False(vm.Messages.HasErrors());
            Assert.True(vm.HasErrors);
            vm.Messages.ClearErrors("Code");
            vm.Messages.Clear();
            Assert.False(vm.HasErrors);
            Assert.Equal(new[] { "Code", "Code", "Code", "" }, changed);
        }

        [Fact]
        public void AFavoriteAddedAgainMovesToTheTopTheOldestFallsOffAndTheListIsSavedAndRead()
        {
            var file = "UITests." + Guid.NewGuid() + ".xml";
            var items = FavoritesItems.LoadFromXml(file);
            try
            {
                items.Size = 2;
                items.Add(new FavoriteItem { Guid = "a", Name = "A" });
                items.Add(new FavoriteItem { Guid = "b", Name = "B" });
                items.Add(new FavoriteItem { Guid = "A", Name = "A2" });
                items.Add(new FavoriteItem { Guid = "c", Name = "C" });

                var read = FavoritesItems.LoadFromXml(file);
                Assert.Equal(new[] { "C", "A2" }, System.Linq.Enumerable.Select(read.Items, i => i.Name));
            }
            finally
            {
                File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SoldeVik", "IxdaVan", "ARCGIS_ONLINE", file));
            }
        }
    }
}
