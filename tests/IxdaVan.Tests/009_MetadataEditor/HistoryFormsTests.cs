using System.Reflection;
using System.Windows.Forms;
using MetadataEditor.UI.Forms;
using Xunit;

namespace IxdaVan.Tests.MetadataEditor
{
    // The history asked for when metadata or layers are saved: a comment for the change, or an entry per edited layer.
    [Collection("WinForms")]
    public class HistoryFormsTests
    {
        private static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        [Fact]
        public void OnlyTheTickedLayersGetAHistoryEntryWithTheirComment()
        {
            using (var form = new DataHistoryForm())
            {
                form.InitLayers(new[] { "Roads", "Rivers" });
                form.Show();
                Field<ListView>(form, "listLayers").Items["Rivers"].Checked = true;
                Field<TextBox>(form, "edtComment").Text = "Dredged";
                Field<Button>(form, "buttOk").PerformClick();

                var entry = Assert.Single(form.RawdataHistory);
                Assert.Equal("Rivers", entry.Key);
                Assert.Equal("Dredged", entry.Value.Comment);
                Assert.Equal("Edited", entry.Value.ChangeType);
            }
        }

        [Fact]
        public void ABlankCommentCannotBeConfirmedAndAConfirmedOneIsTrimmed()
        {
            using (var form = new HistoryCommentForm())
            {
                form.Show();
                var ok = Field<Button>(form, "btnOk");
                var comment = Field<TextBox>(form, "txtComment");
                comment.Text = "   ";
                Assert.False(ok.Enabled);

                comment.Text = " Fixed the roads ";
                ok.PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("Fixed the roads", form.Entry.Comment);
            }
        }
    }
}
