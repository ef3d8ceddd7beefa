// Stand-in for DockPanelSuite's VS2015 blue theme (the theme package is not served; DockPanelSuite
// itself is). It takes the factories of DockPanelSuite's own default theme and adds a plain pane
// caption and tab strip, and an auto-hide strip of no size, which draw under Mono/X11.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class VS2015BlueTheme : ThemeBase
    {
        /// <summary>
        /// Takes the default theme's extender settings, palette, images and painting, where
        /// DockPanelSuite's VS2015 blue theme brings its own blue palette and images.
        /// </summary>
        public VS2015BlueTheme()
        {
            Type defaultTheme = typeof(ThemeBase).Assembly.GetType("WeifenLuo.WinFormsUI.Docking.DefaultTheme");
            var defaults = (ThemeBase)Activator.CreateInstance(defaultTheme, true);
            foreach (PropertyInfo p in typeof(DockPanelExtender).GetProperties().Where(p => p.CanWrite))
                p.SetValue(Extender, p.GetValue(defaults.Extender, null), null);
            ColorPalette = defaults.ColorPalette;
            ImageService = defaults.ImageService;
            PaintingService = defaults.PaintingService;
            var factory = new Factory();
            Extender.AutoHideStripFactory = factory;
            Extender.DockPaneCaptionFactory = factory;
            Extender.DockPaneStripFactory = factory;
        }

        class Factory : DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IDockPaneCaptionFactory, DockPanelExtender.IDockPaneStripFactory
        {
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new HiddenStrip(panel); }
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new TabStrip(pane); }
        }

        /// <summary>
        /// Auto-hidden contents get no tabs here, so they can't be brought out from the strip,
        /// unlike the VS2015 theme's strip, which draws a tab for each.
        /// </summary>
        class HiddenStrip : AutoHideStripBase
        {
            public HiddenStrip(DockPanel panel) : base(panel) { }
            protected override int MeasureHeight() { return 0; }
            protected override Rectangle GetTabBounds(Tab tab) { return Rectangle.Empty; }
            protected override IDockContent HitTest(Point point) { return null; }

            /// <summary>The panel lays the strip over its whole area; it keeps no size, so the panes show.</summary>
            protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
            {
                base.SetBoundsCore(0, 0, 0, 0, specified);
            }
        }

        /// <summary>The pane's title on a blue bar; dragging it moves the pane.</summary>
        class Caption : DockPaneCaptionBase
        {
            public Caption(DockPane pane) : base(pane) { }
            protected override int MeasureHeight() { return Font.Height + 6; }

            protected override void OnPaint(PaintEventArgs e)
            {
                bool active = DockPane.IsActivated;
                using (var back = new SolidBrush(active ? Color.FromArgb(0, 122, 204) : Color.FromArgb(77, 96, 130)))
                    e.Graphics.FillRectangle(back, ClientRectangle);
                if (DockPane.CaptionText != null)
                    TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, new Rectangle(4, 3, Width - 8, Height - 6), Color.White, TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }

            protected override void OnRefreshChanges() { Invalidate(); }
        }

        /// <summary>One tab a content, each as wide as its text; a click selects it.</summary>
        class TabStrip : DockPaneStripBase
        {
            public TabStrip(DockPane pane) : base(pane) { }
            protected override int MeasureHeight() { return Font.Height + 8; }
            /// <summary>
            /// Does nothing, so a tab past the strip's width stays out of view, where the VS2015
            /// theme's strip brings such a tab into view.
            /// </summary>
            protected override void EnsureTabVisible(IDockContent content) { }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int x = 0;
                using (var g = CreateGraphics())
                    for (int i = 0; i < Tabs.Count; i++)
                    {
                        int width = TextRenderer.MeasureText(g, Tabs[i].Content.DockHandler.TabText ?? "", Font).Width + 16;
                        if (Tabs[i] == tab)
                            return new Rectangle(x, 0, width, Height);
                        x += width;
                    }
                return Rectangle.Empty;
            }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                    if (GetTabBounds(Tabs[i]).Contains(point))
                        return i;
                return -1;
            }

            public override GraphicsPath GetOutline(int index)
            {
                var path = new GraphicsPath();
                Rectangle tab = RectangleToScreen(GetTabBounds(Tabs[index]));
                path.AddRectangle(DockPane.RectangleToClient(tab));
                return path;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(Color.FromArgb(41, 57, 85));
                for (int i = 0; i < Tabs.Count; i++)
                {
                    Rectangle r = GetTabBounds(Tabs[i]);
                    bool active = Tabs[i].Content == DockPane.ActiveContent;
                    using (var back = new SolidBrush(active ? Color.FromArgb(255, 242, 157) : Color.FromArgb(77, 96, 130)))
                        e.Graphics.FillRectangle(back, r.X, r.Y, r.Width - 1, r.Height);
                    TextRenderer.DrawText(e.Graphics, Tabs[i].Content.DockHandler.TabText ?? "", Font, r, active ? Color.Black : Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }

            protected override void OnRefreshChanges() { Invalidate(); }
        }
    }
}
