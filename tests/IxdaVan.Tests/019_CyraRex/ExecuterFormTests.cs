using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CyraRex;
using CyraRex.Settings;
using Xunit;

namespace IxdaVan.Tests.CyraRexTests
{
    public class ExecuterFormTests
    {
        [Fact]
        public void RunsEachEntryAndCollectsTheMissingSource()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "IN", "SUB"));
            File.WriteAllText(Path.Combine(dir, "IN", "A.TXT"), "a");
            File.WriteAllText(Path.Combine(dir, "IN", "SUB", "B.TXT"), "b");
            File.WriteAllText(Path.Combine(dir, "OLD.TXT"), "old");
            string xml = string.Format(@"<CyraRexSettings><Actions>
                <Copy From=""{0}/IN"" To=""{0}/OUT"" Recursive=""true"" />
                <Move From=""{0}/NONE.TXT"" To=""{0}/X.TXT"" />
                <Rename Path=""{0}/OUT/A.TXT"" NewName=""C.TXT"" />
                <Move From=""{0}/OUT/SUB/B.TXT"" To=""{0}/MOVED/B.TXT"" />
                <Delete Path=""{0}/OLD.TXT"" />
                </Actions></CyraRexSettings>", dir);
            var settings = (CyraRexSettings)new XmlSerializer(typeof(CyraRexSettings)).Deserialize(new StringReader(xml));

            var ex = Assert.Throws<MultipleException>(() => new ExecuterForm().Init(settings));

            Assert.IsType<SourceNotFoundException>(ex.Exeptions.Single());
            Assert.Equal("a", File.ReadAllText(Path.Combine(dir, "OUT", "C.TXT")));
            Assert.False(File.Exists(Path.Combine(dir, "OUT", "A.TXT")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(dir, "MOVED", "B.TXT")));
            Assert.False(File.Exists(Path.Combine(dir, "OUT", "SUB", "B.TXT")));
            Assert.False(File.Exists(Path.Combine(dir, "OLD.TXT")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ExpandsMacroTemplatesInPaths()
        {
            var settings = new CyraRexSettings();
            settings.Add(new Copy("{UserProfile}/a.txt", "{Personal}/b", true));

            new MacroGenerator().UpdateSettings(settings);

            var copy = (Copy)settings.Actions[0];
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/A.TXT", copy.From);
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/B", copy.To);
        }
    }
}
