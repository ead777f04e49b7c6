using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using DorbeLia.AL;
using Xunit;

namespace IxdaVan.Tests.DorbeLiaAL
{
    public class DorbeLiaALTests
    {
        [Fact]
        public void AFavouriteChangeIsToldOnceToEachListenerUntilTheActionIsDisposed()
        {
            var action = new SoldeVikAction { Name = "Export2ExcelCmd" };
            var told = new List<SoldeVikActionPropertyChangedEventArgs>();
            EventHandler<SoldeVikActionPropertyChangedEventArgs> listener = (s, e) => told.Add(e);
            action.PropertyChanged += (s, e) => throw new InvalidOperationException();
            action.PropertyChanged += listener;
            action.PropertyChanged += listener;

            action.IsFavorite = true;
            action.IsFavorite = true;
            action.Dispose();
            action.IsFavorite = false;

            var change = Assert.Single(told);
            Assert.Equal(new object[] { SoldeVikActionPropertyType.Favorite, action, false, true },
                new[] { change.Type, change.Action, change.OldValue, change.NewValue });
            Assert.Equal(0, action.RaiseCount);
            Assert.Throws<ArgumentNullException>(() => action.Caption = null);
            Assert.Throws<ArgumentNullException>(() => new SoldeVikActionPropertyChangedEventArgs(SoldeVikActionPropertyType.Enabled, null, false, true));
        }

        [Fact]
        public void TheManagersSettingsComeBackFromXml()
        {
            var settings = new DorbeLiaManagerSettings
            {
                NavigatorSettings = new[] { new NavigatorSettings { Name = "DorbeLia", Settings = "Details" } },
                ActionSettings = new[] { new SoldeVikActionSettings("Export2ExcelCmd", true) }
            };
            var serializer = new XmlSerializer(typeof(DorbeLiaManagerSettings));
            var xml = new StringWriter();
            serializer.Serialize(xml, settings);

            var read = (DorbeLiaManagerSettings)serializer.Deserialize(new StringReader(xml.ToString()));

            Assert.Equal(new object[] { "DorbeLia", "Details", "Export2ExcelCmd", true }, new[] { read.NavigatorSettings[0].Name,
                read.NavigatorSettings[0].Settings, read.ActionSettings[0].Name, read.ActionSettings[0].IsFavorite });
            Assert.Throws<ArgumentNullException>(() => new SoldeVikActionSettings(null, false));
        }

        [Fact]
        public void CachedActionSettingsAreReadBackThroughTheBinder()
        {
            var data = new MemoryStream();
            new BinaryFormatter().Serialize(data, new SoldeVikActionSettings("OpenTableCmd", true));
            data.Position = 0;

            var read = (SoldeVikActionSettings)new BinaryFormatter { Binder = new CustomBinder() }.Deserialize(data);

            Assert.Equal(new object[] { "OpenTableCmd", true }, new object[] { read.Name, read.IsFavorite });
            Assert.Null(new CustomBinder().BindToType("IxdaVan.NET", "DorbeLia.AL.NoSuchSettings"));
        }
    }
}
