using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Configurator;
using MetadataEditor.Common.UI;
using MetadataEditor.Common.Utils;
using Microsoft.Win32;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Base;
using Xunit;
using static IxdaVan.Tests.Security.SecurityTests;

// The tests stand as an installed metadata standard: the editor looks for standards beside the product assembly.
[assembly: StandardDescription("Tests", "Test standard", "no default layout")]

namespace IxdaVan.Tests.MetadataEditor
{
    [Collection("WinForms")]
    public class MetadataEditorTests : IDisposable
    {
        private readonly string standard = Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            // The configs' registry key: a hidden string, whose stand-in gives its number.
            Registry.CurrentUser.DeleteSubKeyTree("58087", false);
            if (Directory.Exists(TemplatesStorage.GenerateTemplateStoragePath(standard)))
                Directory.Delete(TemplatesStorage.GenerateTemplateStoragePath(standard), true);
        }

        [MetadataPanel("History")]
        public class HistoryPanel : MetadataPanelBase
        {
            public override AbstractData GetRelatedDataFrom(MetadataManagerBase manager) => manager.GetHistoryData();

            public override void SetRelatedDataTo(MetadataManagerBase manager, AbstractData data) { }

            public AbstractData Shown;

            public override void SetMetadata(AbstractData data) => Shown = data;
        }

        private sealed class Editor : IMetadataEditor
        {
            public readonly List<MetadataPanelBase> Panels = new List<MetadataPanelBase>();
            public HelpProvider Helper { get; } = new HelpProvider();
            public void AddPanel(string groupKey, string groupName, MetadataPanelBase panel) => Panels.Add(panel);
        }

        internal sealed class Manager : MetadataManagerBase
        {
            public override MetadataManagerBase MakeFunctionalClone() => new Manager();
            public override string SecurityDataPath => "metadata/secinfo";
            public override string HistoryDataPath => "metadata/history";
            public void Set(string name, string value, bool encrypt) =>
                UpdateOptionalNode(SelectOrCreateSingleNode("metadata/idinfo"), name, value, encrypt);
        }

        private static MetadataEditorInitSettings Layout(params PanelSettings[] panels) => new MetadataEditorInitSettings
        {
            AssemblyFile = Path.GetFileName(typeof(HistoryPanel).Assembly.Location),
            Groups = new[] { new GroupPanelSettings { GroupName = "Описание", Settings = panels } }
        };

        [Fact]
        public void TheUsersTemplateIsTheLayoutTheEditorOpensWith()
        {
            var storage = new TemplatesStorage(standard);
            storage.SaveTemplate("Мой", Layout(new PanelSettings { Name = "История", Type = typeof(HistoryPanel).FullName }));

            Assert.Equal(new[] { "Мой" }, storage.GetTemplatesNames());
            var loaded = MetadataEditorCreator.LoadSettings(standard, "Мой");
            Assert.Equal("История", loaded.Groups.Single().Settings.Single().Name);
            Assert.Empty(MetadataEditorCreator.LoadSettings(standard, "Чужой").Groups);
        }

        [Fact]
        public void ReadOnlyTemplatesStayAndARenameOverwritesNoTemplate()
        {
            var storage = new TemplatesStorage(standard);
            storage.SaveTemplate("Один", Layout());
            storage.SaveTemplate("Два", Layout());
            File.SetAttributes(TemplatesStorage.GenerateTemplateStoragePath(standard) + "/Один.mexml", FileAttributes.ReadOnly);

            Assert.Throws<ReadOnlyException>(() => storage.SaveTemplate("Один", Layout()));
            Assert.Throws<ReadOnlyException>(() => storage.DeleteTemplate("Один"));
            Assert.Throws<DuplicateNameException>(() => storage.RenameTemplate("Два", "Один"));
            storage.RenameTemplate("Два", "Три");
            Assert.Equal(new[] { "Один", "Три" }, storage.GetTemplatesNames().OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public void TheEditorGetsTheLayoutsPanelsWithTheirDefaultValues()
        {
            var history = new HistoryData();
            history.Log.Add(new HistoryData.Entry { Comment = "создано" });
            var editor = new Editor();

            MetadataEditorCreator.InitializeSettings(editor, Layout(
                new PanelSettings { Name = "История", Type = typeof(HistoryPanel).FullName, DefaultValue = Convert.ToBase64String(DataSerializer.Serialize(history)) },
                new PanelSettings { Name = "Испорченная", Type = typeof(HistoryPanel).FullName, DefaultValue = "AAAA" },
                new PanelSettings { Name = "Нет такой", Type = "Missing.Panel" }));

            Assert.Equal(new[] { "История", "Испорченная" }, editor.Panels.Select(p => p.Text));
            Assert.Equal("создано", ((HistoryData)editor.Panels[0].DefaultData).Log.Single().Comment);
            Assert.Null(editor.Panels[1].DefaultData);
            Assert.Throws<ArgumentNullException>(() => DataSerializer.Serialize(null));
        }

        [Fact]
        public void TheStandardsPlugInsAndTheirPanelsAreFound()
        {
            var plugin = AddInManager.GetMetadataPluginsAssemblies().Single();

            Assert.Equal("Test standard", plugin.ToString());
            Assert.Equal(new[] { "History" }, AddInManager.GetMetadataPanels(plugin).Select(p => p.Name));
            Assert.Equal("IxdaVan.Tests", Configs.Instance.MetadataEditor.MetadataStandard);
            Assert.Equal(MetadataEditorConfig.TemplateXMLVersion, MetadataEditorCreator.LoadDefaultSettings("IxdaVan.Tests").Version);
        }

        [Fact]
        public void HistoryTrackingTurnedOnInTheConfiguratorIsSaved()
        {
            var grid = ConfigConverter.CreateConfigDynamicObject((TopConfig)Configs.Instance.MetadataEditor);
            grid.GetProperties()["TrackHistory"].SetValue(grid, true);
            grid.WrappedTypedObject.ApplyChanges();

            var saved = (MetadataEditorConfig)ConfigConverter.CreateConfigDynamicObject(grid.WrappedTypedObject).WrappedTypedObject;
            Assert.True(saved.TrackHistory.EnableHistory);
        }

        [Fact]
        public void HistoryEntriesAreWrittenIntoTheMetadataAndReadBack()
        {
            var manager = new Manager();
            manager.SetHistoryData(new HistoryData.Entry { Changeset = "0", User = "Иванов", Comment = "создано" });
            manager.SetHistoryData(new HistoryData.Entry { Changeset = manager.GetNewHistoryDataChangeset().ToString(), Comment = "правка" });
            string saved = null;
            manager.MetadataSaving += (sender, e) => saved = e.Metadata;
            manager.Save();

            var opened = new Manager();
            opened.SetXml(saved);
            Assert.Equal(new[] { "0 Иванов создано", "1  правка" }, opened.GetHistoryData().Log.Select(e => $"{e.Changeset} {e.User} {e.Comment}"));
            Assert.Equal(2, opened.GetNewHistoryDataChangeset());
            Assert.Throws<ArgumentNullException>(() => opened.SetHistoryData(null));
        }

        [Fact]
        public void APanelFilledWithItsDefaultsIsDirtyUntilUndoneToTheManagersData()
        {
            var manager = new Manager();
            manager.SetHistoryData(new HistoryData.Entry { Comment = "сохранено" });
            var panel = new HistoryPanel { DefaultData = new HistoryData() };
            var changes = 0;
            panel.MetadataChanged += (sender, e) => changes++;

            panel.InitMetadata(null);
            Assert.True(panel.IsDataDirty);
            Gui.UndoMetadataPanel(manager, panel);

            Assert.False(panel.IsDataDirty);
            Assert.Equal("сохранено", ((HistoryData)panel.Shown).Log.Single().Comment);
            Assert.NotNull(panel.DefaultData);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void MarkedElementsAreSavedEncryptedAndOpenOnlyWithThePassword()
        {
            var manager = new Manager { ItemName = "карта" };
            manager.Set("title", "секрет", true);
            manager.Set("abstract", "открыто", false);
            var xml = Answer(() => manager.GetXml(), form =>
            {
                Type(form, "tbUserName", "Иванов");
                Type(form, "tbPassword", "пароль");
                Type(form, "tbRetypePassword", "пароль");
                ((Button)form.Controls["btnCreate"]).PerformClick();
            });
            Assert.DoesNotContain("секрет", xml);
            Assert.Contains("открыто", xml);

            var opened = new Manager();
            opened.SetXml(xml);
            Assert.Contains("секрет", Answer(() => opened.GetUnprotectedXml(),
                form => { Type(form, "tbPassword", "пароль"); form.AcceptButton.PerformClick(); }));
            var refused = new Manager();
            refused.SetXml(xml);
            Assert.DoesNotContain("секрет", Answer(() => refused.GetUnprotectedXml(),
                form => form.CancelButton.PerformClick(), message => message.Close()));
        }

        [Fact]
        public void AnEmptyRequiredFieldIsMarkedUntilItIsFilled()
        {
            var box = new TextBox { Width = 100 };
            var provider = new ErrorProvider();

            Validators.ValidateEmptyString(box, provider);
            Assert.Equal("ErrormessageRequired", provider.GetError(box));
            Assert.Equal(new[] { 10, 90 }, new[] { box.Left, box.Width });
            box.Text = "имя";
            Validators.ValidateEmptyString(box, provider);
            Assert.Equal("", provider.GetError(box));
            Assert.Equal(new[] { 0, 100 }, new[] { box.Left, box.Width });
        }
    }
}
