/*
 * Tests the schematic editor hosted in a multipletabs page on a shown form. It covers the
 * processor's toolbox, dropping blocks, linking ports under the processor's rules, swapping
 * blocks, waypoints, undo, zoom, pool resizing, and storing and loading a schematic. Drop and Link
 * pass this page's view and toolbox to the Gui helpers. The tests show that the toolbox and the
 * document stay in step: placing a block disables its item, and deleting, undoing or swapping the
 * block enables the item again. Each test builds its own form and page, and Dispose closes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BridaRa;
using IP.Components.Toolbox;
using Northwoods.Go;
using PPPGen1;
using Stud;
using Xunit;

namespace Tests
{
    public class SchematicTests : IDisposable
    {
        readonly Form host = new Form();
        readonly multipletabs page = new multipletabs(1, 2, 5);
        /// <summary>
        /// Every helper below works on this control and its view.
        /// </summary>
        FxStudCtrl Ctrl { get { return page.fxStudCtrl2; } }
        FxView View { get { return Ctrl.fxView1; } }

        public SchematicTests()
        {
            host.Size = new Size(900, 700);
            page.Dock = DockStyle.Fill;
            host.Controls.Add(page);
            host.Show();
        }

        public void Dispose()
        {
            host.Close();
        }

        Item ToolboxItem(string text)
        {
            // Searches all categories in order and throws if no item has that text.
            return page.hostToolbox1.Categories.SelectMany(t => t.Items.Cast<Item>()).First(i => i.Text == text);
        }

        GoObject Drop(string item, float x, float y)
        {
            return Gui.Drop(View, page.hostToolbox1, item, x, y);
        }

        void Link(GoPort from, GoPort to)
        {
            Gui.Link(View, from, to);
        }

        /// <summary>
        /// The list is rebuilt on each read, so a count taken right after a Link call reflects that
        /// call.
        /// </summary>
        List<BridaRaLink> Links { get { return Ctrl.Doc.Cast<GoObject>().OfType<BridaRaLink>().ToList(); } }

        [Fact]
        public void ToolboxIsFilledFromTheProcessor()
        {
            Assert.Equal(new[] { "Miscellaneous", "Input", "Output", "Filter" }, page.hostToolbox1.Categories.Select(t => t.Text));
            Assert.Equal(new[] { "Controller", "Input0", "Output0", "Output1", "Filter0", "Filter1", "Filter2", "Filter3", "Filter4" },
                page.hostToolbox1.Categories.SelectMany(t => t.Items.Cast<Item>()).Select(i => i.Text));
            Assert.IsType<Filter>(ToolboxItem("Filter3").Tag);
        }

        [Fact]
        public void DroppingDisablesTheItemAndDeletingEnablesIt()
        {
            GoObject f = Drop("Filter2", 100, 100);
            Assert.Equal("Filter2", ((Filter)f)._name);
            Assert.False(ToolboxItem("Filter2").Enabled);
            // A second drop of the now disabled item adds nothing to the document.
            Drop("Filter2", 200, 200);
            Assert.Single(Ctrl.Doc.Cast<GoObject>());

            View.Selection.Clear();
            View.Selection.Add(f);
            // Delete reaches the view through its OnKeyDown handler. This both removes the
            // selected block and re-enables its toolbox item.
            Gui.Raise(View, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.Empty(Ctrl.Doc.Cast<GoObject>());
            Assert.True(ToolboxItem("Filter2").Enabled);
        }

        [Fact]
        public void LinksFollowTheProcessorRules()
        {
            DataInput input = (DataInput)Drop("Input0", 50, 100);
            Filter f0 = (Filter)Drop("Filter0", 200, 50);
            Filter f1 = (Filter)Drop("Filter1", 200, 150);
            DataOutput o0 = (DataOutput)Drop("Output0", 350, 100);

            Link(input.OutputPort(), f0.InputPort());
            Assert.Single(Links);
            // A repeated link is refused. A second link into an input port that already has one is
            // also refused, so the count stays at one.
            Link(input.OutputPort(), f0.InputPort());
            Link(f1.OutputPort(), f0.InputPort());
            Assert.Single(Links);

            Link(f0.OutputPort(), o0.InputPort());
            Assert.Equal(2, Links.Count);
            // The output block's out port may not feed a filter, and IsValidLink reports that rule
            // without making a link. A filter's output into another filter's input is allowed.
            Link(o0.DataOut.OutputPort, f1.InputPort());
            Assert.Equal(2, Links.Count);
            Assert.False(o0.DataOut.OutputPort.IsValidLink(f1.InputPort()));
            Assert.True(f0.OutputPort().IsValidLink(f1.InputPort()));

            Filter f2 = (Filter)Drop("Filter2", 200, 250), f3 = (Filter)Drop("Filter3", 200, 350), f4 = (Filter)Drop("Filter4", 200, 450);
            Link(input.OutputPort(), f1.InputPort());
            Link(input.OutputPort(), f2.InputPort());
            Link(input.OutputPort(), f3.InputPort());
            // The input's output port takes four links. A fifth, to Filter4, is refused and leaves
            // Filter4's input unlinked.
            Assert.Equal(4, input.OutputPort().LinksCount);
            Link(input.OutputPort(), f4.InputPort());
            Assert.Equal(4, input.OutputPort().LinksCount);
            Assert.Equal(0, f4.InputPort().LinksCount);
        }

        [Fact]
        public void ContextMenuSwapsABlockWithAnUnplacedOne()
        {
            Filter f = (Filter)Drop("Filter1", 100, 100);
            MenuItem[] items = f.GetContextMenu(View).MenuItems.Cast<MenuItem>().ToArray();
            // The menu lists the pool's other filters and leaves out the block's own Filter1.
            // Choosing Filter3 renames the block in both ID and _name, and moves the disabled mark
            // from Filter1 to Filter3.
            Assert.Equal(new[] { "Filter0", "Filter2", "Filter3", "Filter4" }, items.Select(m => m.Text));
            items[2].PerformClick();
            Assert.Equal(new object[] { "Filter3", "Filter3" }, new object[] { f.ID, f._name });
            Assert.True(ToolboxItem("Filter1").Enabled);
            Assert.False(ToolboxItem("Filter3").Enabled);
        }

        [Fact]
        public void WaypointIsInsertedOnALink()
        {
            DataInput input = (DataInput)Drop("Input0", 50, 100);
            Filter f = (Filter)Drop("Filter0", 300, 200);
            Link(input.OutputPort(), f.InputPort());
            BridaRaLink link = Links.Single();
            int before = link.PointsCount;
            PointF mid = link.GetPoint(1);
            // The click point is 20 document units below the link's second point, converted to
            // view coordinates. The mouse move stores it in View.LastInput, which OnContextClick
            // then receives as the waypoint position.
            Point click = View.ConvertDocToView(new PointF(mid.X, mid.Y + 20));
            Gui.Raise(View, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, click.X, click.Y, 0));
            Gui.ChooseFromContextMenu(View, "Insert Waypoint", delegate { link.OnContextClick(View.LastInput, View); });
            // Inserting a waypoint adds two points to the link.
            Assert.Equal(before + 2, link.PointsCount);
        }

        [Fact]
        public void ArrowsNudgeUndoAndZoom()
        {
            GoObject f = Drop("Filter0", 100, 100);
            PointF at = f.Position;
            Gui.Raise(View, "OnKeyDown", new KeyEventArgs(Keys.Right));
            Gui.Raise(View, "OnKeyDown", new KeyEventArgs(Keys.Up));
            // Right moves the block one unit along x, and Up moves it one unit back along y.
            Assert.Equal(new PointF(at.X + 1, at.Y - 1), f.Position);

            // Each nudge is its own undo step. A third undo removes the dropped block and enables
            // its toolbox item again.
            View.Undo();
            Assert.Equal(new PointF(at.X + 1, at.Y), f.Position);
            View.Undo();
            Assert.Equal(at, f.Position);
            Assert.Contains(f, Ctrl.Doc.Cast<GoObject>());
            View.Undo();
            Assert.Empty(Ctrl.Doc.Cast<GoObject>());
            Assert.True(ToolboxItem("Filter0").Enabled);

            View.ZoomIn();
            // From 1.11, two ZoomOut calls land on 0.9, and ZoomNormal resets the scale to 1.
            Assert.Equal(1.11f, View.DocScale);
            View.ZoomOut();
            View.ZoomOut();
            Assert.Equal(0.9f, View.DocScale);
            View.ZoomNormal();
            Assert.Equal(1f, View.DocScale);
        }

        [Fact]
        public void PoolMembersAreAddedAndRemoved()
        {
            Drop("Filter4", 100, 100);
            // AddFilter appends Filter5. The two RemoveFilter calls drop Filter5 and then Filter4,
            // and removing Filter4 also takes its placed block out of the document.
            page.AddFilter();
            Assert.Equal("Filter5", page.hostToolbox1.Categories.Single(t => t.Text == "Filter").Items.Cast<Item>().Last().Text);
            page.RemoveFilter();
            page.RemoveFilter();
            Assert.Equal(new[] { "Filter0", "Filter1", "Filter2", "Filter3" }, page.hostToolbox1.Categories.Single(t => t.Text == "Filter").Items.Cast<Item>().Select(i => i.Text));
            Assert.Empty(Ctrl.Doc.Cast<GoObject>());

            Drop("Filter2", 100, 100);
            Drop("Filter3", 200, 100);
            // With Filter2 and Filter3 placed, the test expects this call to leave Filter0 and
            // Filter1 in the toolbox and to clear both placed blocks.
            Ctrl.RemoveFilterFromCtrl(2);
            Assert.Equal(new[] { "Filter0", "Filter1" }, page.hostToolbox1.Categories.Single(t => t.Text == "Filter").Items.Cast<Item>().Select(i => i.Text));
            Assert.Empty(Ctrl.Doc.Cast<GoObject>());
            page.RemoveOutput();
            // Removing the last input removes the Input category itself.
            page.RemoveInput();
            Assert.Equal(new[] { "Output0" }, page.hostToolbox1.Categories.Single(t => t.Text == "Output").Items.Cast<Item>().Select(i => i.Text));
            Assert.DoesNotContain(page.hostToolbox1.Categories, t => t.Text == "Input");
        }

        void Wire()
        {
            // Builds one chain of three links: Input0 to Filter2 to Filter0 to Output0.
            DataInput input = (DataInput)Drop("Input0", 50, 100);
            Filter f2 = (Filter)Drop("Filter2", 150, 100);
            Filter f0 = (Filter)Drop("Filter0", 250, 100);
            DataOutput o0 = (DataOutput)Drop("Output0", 350, 100);
            Link(input.OutputPort(), f2.InputPort());
            Link(f2.OutputPort(), f0.InputPort());
            Link(f0.OutputPort(), o0.InputPort());
        }

        [Fact]
        public void StoreThenLoadRestoresBlocksLinksAndComments()
        {
            Wire();
            Drop("Controller", 50, 250);
            MemoryStream saved = new MemoryStream();
            // The path is passed along with the stream. After loading, the document is named by
            // the file name alone.
            Ctrl.Store(saved, "/tmp/schematic.fsf");

            multipletabs other = new multipletabs(1, 2, 5);
            host.Controls.Add(other);
            // Loading into a second page shows that the stream alone rebuilds blocks, links, the
            // comment and the toolbox's disabled marks.
            other.fxStudCtrl2.Load(new MemoryStream(saved.ToArray()), "/tmp/schematic.fsf");
            FxStudDoc doc = other.fxStudCtrl2.Doc;
            Assert.False(doc.IsModified);
            // The assertions after Undo show that the load itself cannot be undone.
            other.fxStudCtrl2.fxView1.Undo();
            Assert.Equal("schematic.fsf", doc.Name);
            Assert.Equal(new[] { "Input0", "Filter2", "Filter0", "Output0" }, doc.Cast<GoObject>().OfType<BaseModule>().Select(m => m.ID));
            // The dropped Controller item comes back as a Comment carrying that text.
            Assert.Equal("Controller", doc.Cast<GoObject>().OfType<Comment>().Single().Text);
            Filter f0 = doc.Cast<GoObject>().OfType<Filter>().Single(f => f.ID == "Filter0");
            Assert.Equal(1, f0.InputPort().LinksCount);
            Assert.Equal(1, f0.OutputPort().LinksCount);
            Assert.Equal(3, doc.Cast<GoObject>().OfType<BridaRaLink>().Count());
            Assert.False(other.hostToolbox1.Categories.SelectMany(t => t.Items.Cast<Item>()).Single(i => i.Text == "Filter2").Enabled);

            int[] order = new int[5], outOrder = new int[2], inputs = new int[5], outputs = new int[2], valid = new int[2];
            // The arrays are sized to the toolbox's five filters and two outputs. Only the valid
            // array is checked, and it is expected to come back as 2 and 1.
            other.fxStudCtrl2.GenerateCode(order, outOrder, inputs, outputs, 1, 2, 5, valid);
            Assert.Equal(new[] { 2, 1 }, valid);
        }

        [Fact]
        public void AddinScanFindsBlocksProcessorAndTransformers()
        {
            Assert.Equal(new[] { "DataIn", "DataOut", "FilterOut" }, Ctrl.ElementHash.Keys.Cast<string>().OrderBy(k => k));
            Assert.Equal(new[] { "SpecificProcessor1" }, Ctrl.ProcessorHash.Keys.Cast<string>());
            // _transformers is private, so it is read through reflection.
            List<Type> transformers = (List<Type>)typeof(FxStudCtrl).GetField("_transformers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Ctrl);
            Assert.Contains(typeof(TransformFilter), transformers);
            Assert.Contains(typeof(TransformLink), transformers);
            Assert.Contains(typeof(TransformComment), transformers);
        }
    }
}
