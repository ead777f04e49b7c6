using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using SoldeVik.IxdaVan.UI.WinFormsControls.Dialogs;
using Xunit;

namespace IxdaVan.Tests.WinFormsControls
{
    [Collection("WinForms")]
    public class WinFormsControlsTests
    {
        [Fact]
        public void ProgressRunStopsWhenItsDialogIsCancelled()
        {
            using (var worker = new ProgessableWorker())
            {
                var dialog = new SingleProgressDialog { ProgressStyle = ProgressBarStyle.Continuous };
                worker.ProgressViewer = dialog;
                // The dialog stays up after Cancel until the work has stopped and closes it.
                dialog.CancelClick += (sender, e) => ((FormClosingEventArgs)e).Cancel = true;
                var done = 0;

                var result = worker.RunWork(new WorkHandler(delegate
                {
                    while (!dialog.Displayed)
                        Thread.Sleep(10);
                    worker.ProgressViewer.ProgressMaximum = 100;
                    for (; done < 100 && !worker.CancellationPending; done++)
                    {
                        worker.ProgressViewer.ProgressValue = done;
                        worker.ProgressViewer.Description = "step " + done;
                        if (done == 3)
                            dialog.BeginInvoke(new MethodInvoker(dialog.Controls.OfType<Button>().Single().PerformClick));
                        Thread.Sleep(20);
                    }
                    return done;
                }));

                Assert.True(worker.CancellationPending);
                Assert.Null(result);
                Assert.InRange(done, 4, 99);
            }
        }

        [Fact]
        public void ProgressRunReturnsTheResultOrRethrowsTheError()
        {
            using (var worker = new ProgessableWorker())
                Assert.Equal(42, worker.RunWork(new ParameterizedWorkHandler(argument => (int)argument * 2), 21));
            using (var worker = new ProgessableWorker { ProgressViewer = new global::ObriNo.UI.Controls.Dialogs.SingleProgressDialog() })
            {
                var error = Assert.Throws<InvalidOperationException>(() => worker.RunWork(new SimpleWorkHandler(() => { throw new InvalidOperationException("failed"); })));
                Assert.Equal("failed", error.Message);
                Assert.False(worker.IsBusy);
            }
        }

        [Fact]
        public void YesNoFormHostsAControlAndAnswersOk()
        {
            using (var form = new YesNoForm())
            {
                var hosted = new TextBox();
                form.AddManageControl(hosted);
                form.SetSize(new Size(400, 300));
                Assert.Equal(new Size(420, 350), form.ClientSize);
                form.Shown += delegate { form.Controls.OfType<Button>().Single(b => b.Name == "_okButton").PerformClick(); };

                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.Same(form, hosted.FindForm());
            }
        }

        [Fact]
        public void ObjectSelectorSelectsWhatItsCreatorMakesUnlessTheChangeIsCancelled()
        {
            using (var selector = new SmartObjectSelector())
            {
                selector.AddCreator("new", "make one", null, () => "made");
                selector.AddSelectionObject("first", "the first", null, "first");
                Assert.Equal("first", selector.SelectedItem);

                var creator = selector.Items.OfType<ToolStripSplitButton>().Single().DropDownItems[0];
                creator.PerformClick();
                Assert.Equal("made", selector.SelectedItem);
                Assert.Equal(2, selector.ObjectsCount);

                selector.SelectedItemChanging += (sender, e) => e.Cancel = true;
                selector.SelectedIndex = 0;
                Assert.Equal("made", selector.SelectedItem);
            }
        }

        [Fact]
        public void StringComposerJoinsTheCheckedItems()
        {
            using (var box = new StringComposerBox { Separator = "; " })
            {
                box.AddItem("A", true);
                box.AddItem("B", false);
                box.AddItem("C", true);
                Assert.Equal("A; C", box.Text);

                box.SetItemChecked("B", true);
                box.RemoveItem("A");
                Assert.Equal("B; C", box.Text);
                Assert.Equal(new object[] { "B", "C" }, box.CheckedItems);
            }
        }

        [Fact]
        public void FontFamilyComboBoxSelectsAFamilyByName()
        {
            using (var box = new FontFamilyComboBox())
            {
                var last = FontFamily.Families.Last();
                box.SelectedFontFamily = new FontFamily(last.Name);
                Assert.Equal(last.Name, box.SelectedFontFamily.Name);
                Assert.Equal(FontFamily.Families.Length, box.Items.Count);
            }
        }

        [Fact]
        public void SmartComboBoxFindsItsItemsByValue()
        {
            using (var combo = new SmartComboBox())
            {
                combo.Items.Add(new SmartComboBox.ComboBoxItem<int>(1, "one"));
                combo.Items.Add(new SmartComboBox.ComboBoxItem<int>(2, "two", null, 1));

                combo.SelectedItem = new SmartComboBox.ComboBoxItem<int>(2);
                Assert.Equal(1, combo.SelectedIndex);
                Assert.Equal("two", combo.SelectedItem.ToString());
                Assert.Equal(2, (int)(SmartComboBox.ComboBoxItem<int>)combo.SelectedItem);
            }
        }

        [Fact]
        public void CreatableComboBoxRemovesItemsAndAsksForNewOnes()
        {
            using (var form = new Form())
            {
                var combo = new CreatableComboBox();
                combo.Items.AddRange(new object[] { "a", "b" });
                form.Controls.Add(combo);
                form.Show();
                int removed = 0, wanted = 0;
                combo.ItemRemoved += delegate { removed++; };
                combo.NewItemNeeded += delegate { wanted++; };

                typeof(ComboBox).GetMethod("OnDropDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { EventArgs.Empty });
                var panel = (Control)typeof(CreatableComboBox).GetField("_popupPanel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(combo);
                Assert.Equal(new[] { "a", "b", "<new>" }, panel.Controls.Cast<Control>().Select(c => c.Text));

                panel.Controls[0].Controls.OfType<Button>().Single().PerformClick();
                Assert.Equal(new object[] { "b" }, combo.Items.Cast<object>());
                Assert.Equal(1, removed);

                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel.Controls[1], new object[] { EventArgs.Empty });
                Assert.Equal(1, wanted);
            }
        }
    }
}
