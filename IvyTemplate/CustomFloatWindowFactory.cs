/*
 * Lets a dock panel build its floating windows through this factory so that panes floated through
 * it get a resizable tool-window frame. Both creation overloads, with and without initial bounds,
 * build the same nested subclass, whose constructors only set the border style.
 */
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace IvyTemplate
{
    /// <summary>Floating panes get a sizable tool window frame.</summary>
    public class CustomFloatWindowFactory : DockPanelExtender.IFloatWindowFactory
    {
        public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane)
        {
            return new CustomFloatWindow(dockPanel, pane);
        }

        public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds)
        {
            return new CustomFloatWindow(dockPanel, pane, bounds);
        }

        /// <summary>
        /// Both constructors hand their arguments to the base unchanged and differ only in whether
        /// the base gets initial bounds.
        /// </summary>
        class CustomFloatWindow : FloatWindow
        {
            public CustomFloatWindow(DockPanel dockPanel, DockPane pane) : base(dockPanel, pane)
            {
                FormBorderStyle = FormBorderStyle.SizableToolWindow;
            }

            public CustomFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds) : base(dockPanel, pane, bounds)
            {
                FormBorderStyle = FormBorderStyle.SizableToolWindow;
            }
        }
    }
}
