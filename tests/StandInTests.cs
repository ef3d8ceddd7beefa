/*
 * Drives a BrightIdeasSoftware TreeListView and a WeifenLuo DockPanel inside real, shown Windows
 * Forms. Each fact wraps its work in Ui.Run, and the class belongs to the "Windows" xUnit
 * collection, so it does not run in parallel with other members of that collection. The tree fact
 * uses a small Node model, which the tree reaches only through getter delegates. It also uses a
 * Tree subclass that fakes a drag by calling the protected drag handlers in order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BrightIdeasSoftware;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace IvyTests
{
    [Collection("Windows")]
    public class StandInTests
    {
        /// <summary>
        /// Holds only a name and children; the tree learns its structure through CanExpandGetter
        /// and ChildrenGetter.
        /// </summary>
        class Node
        {
            public string Name { get; set; }
            public List<Node> Children = new List<Node>();
        }

        /// <summary>
        /// Derives from TreeListView to reach the protected OnDragOver and OnDragDrop methods.
        /// </summary>
        class Tree : TreeListView
        {
            /// <summary>
            /// Simulates dropping model onto the target row without a mouse.
            /// </summary>
            public void DragTo(object model, OLVListItem target)
            {
                // Selects the dragged model's row first, because the data object below carries
                // SelectedObjects.
                SelectedIndex = Items.IndexOf(ModelToItem(model));
                // Aims five pixels inside the target's left edge and halfway down, converted to
                // screen coordinates as DragEventArgs expects.
                Point p = PointToScreen(new Point(target.Bounds.Left + 5, target.Bounds.Top + target.Bounds.Height / 2));
                var e = new DragEventArgs(new DataObject(typeof(TreeListView).FullName, SelectedObjects), 0, p.X, p.Y, DragDropEffects.All, DragDropEffects.None);
                // DragOver comes before DragDrop, as in a real drag, so the drop sink has a target
                // and an effect when the drop arrives.
                OnDragOver(e);
                OnDragDrop(e);
            }
        }

        [Fact]
        public void TreeListViewShowsExpandsSelectsAndMovesByDragAndDrop()
        {
            Ui.Run(() =>
            {
                var apple = new Node { Name = "Apple" };
                var fruit = new Node { Name = "Fruit", Children = { apple } };
                var veg = new Node { Name = "Veg" };
                // IsSimpleDropSink attaches the drop sink that raises ModelCanDrop and
                // ModelDropped.
                var tree = new Tree { Dock = DockStyle.Fill, IsSimpleDropSink = true };
                tree.Columns.Add(new OLVColumn { AspectName = "Name", Width = 200 });
                var form = new Form();
                form.Controls.Add(tree);
                form.Show();
                tree.CanExpandGetter = x => ((Node)x).Children.Count > 0;
                tree.ChildrenGetter = x => ((Node)x).Children;
                tree.Roots = new[] { fruit, veg };
                // Items that can expand show a "+ " marker, and the others show two spaces in its
                // place.
                Assert.Equal(new[] { "+ Fruit", "  Veg" }, tree.Items.Cast<ListViewItem>().Select(i => i.Text));
                tree.ExpandAll();
                // Apple, one level down, carries a deeper indent.
                Assert.Equal("      Apple", tree.Items[1].Text);
                int selections = 0;
                // The handler is subscribed before the change so that the change is counted.
                tree.SelectionChanged += (s, e) => selections++;
                tree.SelectedIndex = 1;
                Assert.Same(apple, tree.SelectedObject);
                Assert.True(selections > 0);
                tree.Collapse(fruit);
                // Collapsing Fruit removes Apple's row, leaving two.
                Assert.Equal(2, tree.Items.Count);
                Assert.False(tree.IsExpanded(fruit));
                // Fruit is expanded again so that Apple has a row to drag.
                tree.Expand(fruit);

                // Refuses a drop onto the dragged model's own row and allows a move anywhere else.
                tree.ModelCanDrop += (s, e) => e.Effect = e.DropTargetItem.RowObject == e.SourceModels[0] ? DragDropEffects.None : DragDropEffects.Move;
                tree.ModelDropped += (s, e) =>
                {
                    var moved = (Node)e.SourceModels[0];
                    // Apple starts under Fruit, so it is removed from there before being added to
                    // the target.
                    fruit.Children.Remove(moved);
                    ((Node)e.DropTargetItem.RowObject).Children.Add(moved);
                    // RefreshObjects updates the rows, so the moved model shows under its new
                    // parent.
                    e.RefreshObjects();
                };
                tree.DragTo(apple, tree.ModelToItem(veg));
                tree.Expand(veg);
                Assert.Same(apple, veg.Children.Single());
                // The rows are now Fruit, Veg and Apple, with Apple indented as Veg's child.
                Assert.Equal("      Apple", tree.Items[2].Text);
                form.Close();
            });
        }

        [Fact]
        public void DockPanelWithTheThemeShowsDockedNestedAndDocumentPanes()
        {
            Ui.Run(() =>
            {
                // IsMdiContainer is set on the form that hosts the dock panel's document area.
                var form = new Form { Size = new Size(1000, 700), IsMdiContainer = true };
                var dockPanel = new DockPanel { Dock = DockStyle.Fill };
                form.Controls.Add(dockPanel);
                dockPanel.Theme = new VS2015BlueTheme();
                form.Show();
                var left = new DockContent { Text = "Left" };
                var nested = new DockContent { Text = "Nested" };
                var right = new DockContent { Text = "Right" };
                var document = new DockContent { Text = "Document" };
                left.Show(dockPanel, DockState.DockLeft);
                // Nested splits Left's pane, taking the lower half.
                nested.Show(left.Pane, DockAlignment.Bottom, 0.5);
                right.Show(dockPanel, DockState.DockRight);
                document.Show(dockPanel, DockState.Document);
                // DoEvents lets pending layout messages run before sizes and positions are
                // checked.
                Application.DoEvents();

                foreach (var content in new[] { left, nested, right, document })
                {
                    // The content's text is the failure message, naming the pane that failed.
                    Assert.True(content.Visible, content.Text);
                    Assert.True(content.Width > 50 && content.Height > 50, content.Text);
                }
                Assert.NotSame(left.Pane, nested.Pane);
                Assert.True(nested.Pane.Top > left.Pane.Top);
                // The right-docked pane's screen x lies past the document area's.
                Assert.True(right.PointToScreen(Point.Empty).X > document.PointToScreen(Point.Empty).X);
                Assert.Equal(DockState.Document, document.DockState);
                form.Close();
            });
        }
    }
}
