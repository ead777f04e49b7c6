using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using IxdaVan.Host;
using ApplicationContext = SoldeVik.MultipleLayouts.ApplicationContext;
using SoldeVik.MultipleLayouts.DockableWindow;
using Xunit;

namespace IxdaVan.Tests.SoldeVik012
{
    // The layout list is internal to the product: reached by reflection. ApplicationContext.Current is not used here:
    // it makes the host's application object through COM, which aborts Mono.
    [Collection("WinForms")]
    public class MultipleLayoutsTests
    {
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly HostApplication application = new HostApplication();
        private IMxDocument Document => (IMxDocument)application.Document;

        [Fact]
        public void TheHostStartsBothLayoutExtensions()
        {
            using (new HostWindow(new Registry(typeof(ApplicationContext).Assembly), application))
            {
                var started = application.Extensions.Values.Select(e => e.Name).ToList();
                Assert.Contains("SoldeVik.MultipleLayouts", started);
                Assert.Contains("SoldeVik Multiple Layouts Extension", started);
            }
            foreach (var extension in application.Extensions.Values)
                extension.Shutdown();
        }

        [Fact]
        public void SwitchingLayoutsShowsEachOnesPageLayoutAndFocusesTheChosenFrame()
        {
            var first = Document.PageLayout;
            var map = new MapClass { Name = "Rivers" };
            ((IGraphicsContainer)first).AddElement(new MapFrameClass { Map = map }, 0);
            var manager = NewManager();
            var layouts = Get(manager, "Layouts");
            var start = Get(manager, "ActiveDocument");
            var second = Call(manager, "CreateDocumentFromTemplate", "Second", null, null);
            Call(layouts, "Add", second);

            Call(manager, "SetActiveDocument", second, null);
            Assert.Same(Get(second, "Layout"), Document.PageLayout);
            Assert.False((bool)Get(start, "IsActive"));

            var frame = ((IEnumerable)Get(start, "Frames")).Cast<object>().Single();
            Call(manager, "SetActiveDocument", start, frame);
            Assert.Same(first, Document.PageLayout);
            Assert.Same(map, Document.FocusMap);
            Assert.Equal("Rivers", Get(frame, "Name"));
        }

        [Fact]
        public void ASavedLayoutComesBackUnderItsNameOnTheDocumentsPageLayout()
        {
            // One layout is saved as its name only. (Two or more are saved with their page layouts through
            // Marshal.IsTypeVisibleFromCom, which Mono does not implement.)
            var manager = NewManager();
            Get(manager, "ActiveDocument").GetType().GetProperty("Name").SetValue(Get(manager, "ActiveDocument"), "Main");
            var stream = new QueueStream();
            Call(manager, "SaveState", stream);

            var loaded = NewManager(load: stream);
            var layout = ((IEnumerable)Get(loaded, "Layouts")).Cast<object>().Single();
            Assert.Equal("Main", Get(layout, "Name"));
            Assert.Same(layout, Get(loaded, "ActiveDocument"));
            Assert.Same(Document.PageLayout, Get(layout, "Layout"));
        }

        [Fact]
        public void TheWindowListsTheLayoutsAndFollowsTheList()
        {
            var window = (IDockableWindowDef)new MultipleLayoutsDockableWindow();
            var control = (Control)window.UserData;
            var manager = NewManager();
            control.GetType().GetProperty("Document", All).SetValue(control, manager);
            var root = Tree(control).Nodes[0];
            Assert.Equal(new[] { "StringResource02" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));

            Call(Get(manager, "Layouts"), "Add", Call(manager, "CreateDocumentFromTemplate", "Second", null, null));
            Assert.Equal(new[] { "StringResource02", "Second" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            window.OnDestroy();
        }

        [Fact]
        public void TheLayoutListGuardsItsRules()
        {
            var manager = NewManager();
            var layouts = Get(manager, "Layouts");
            Assert.Throws<ArgumentNullException>(() => Call(manager, "SetActiveDocument", null, null));

            // Removing the active layout makes the one that slides into its place active.
            var second = Call(manager, "CreateDocumentFromTemplate", "Second", null, null);
            Call(layouts, "Add", second);
            Call(layouts, "RemoveAt", 0);
            Assert.Same(second, Get(manager, "ActiveDocument"));

            // With two listeners, a listener may not change the list while it is told of a change.
            var changed = layouts.GetType().GetEvent("CollectionChanged");
            var tryAdd = typeof(MultipleLayoutsTests).GetMethod(nameof(AddWhileNotified), BindingFlags.NonPublic | BindingFlags.Static);
            for (int i = 0; i < 2; i++)
                changed.AddEventHandler(layouts, Delegate.CreateDelegate(changed.EventHandlerType, tryAdd.MakeGenericMethod(second.GetType())));
            var error = Assert.Throws<InvalidOperationException>(() => Call(layouts, "Add", Call(manager, "CreateDocumentFromTemplate", "Third", null, null)));
            Assert.Equal("Layout collection locked", error.Message);
        }

        private static void AddWhileNotified<T>(object sender, EventArgs e)
        {
            ((IList<T>)sender).Add(((IList<T>)sender)[0]);
        }

        private object NewManager(IVariantStream load = null)
        {
            var type = typeof(ApplicationContext).Assembly.GetType("App.Documents.LayoutManager");
            var manager = Activator.CreateInstance(type, All, null, new object[] { new ApplicationContext(application) }, null);
            if (load == null)
                Call(manager, "InitializeDocument", string.Empty);
            else
                Call(manager, "LoadState", load);
            return manager;
        }

        private static TreeView Tree(Control control)
        {
            return control as TreeView ?? control.Controls.Cast<Control>().Select(Tree).FirstOrDefault(t => t != null);
        }

        private static object Get(object target, string property)
        {
            return target.GetType().GetProperty(property, All).GetValue(target);
        }

        private static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethods(All).Single(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private sealed class QueueStream : IVariantStream
        {
            private readonly Queue<object> items = new Queue<object>();
            public object Read() => items.Dequeue();
            public void Write(object Value) => items.Enqueue(Value);
        }
    }
}
