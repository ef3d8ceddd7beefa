/*
 * Draws a PDF parser's pages on one tall canvas inside a scrolling panel and turns mouse input
 * into token selection, column borders and a drawn selection rectangle. Page placement comes from
 * pageTop, which pageAt, onCanvas, layoutPages and painting all share, so canvas points and page
 * points convert the same way everywhere. Selecting a token updates this panel, then the parser's
 * current token, then the model. Find, Enter and closing also report back to the model. Border
 * changes go out through ColumnBordersChanged, and cursor moves through CursorLocationChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SytaNix;
using WeifenLuo.WinFormsUI.Docking;

namespace IvyTemplate
{
    /// <summary>
    /// A PDF or IPB document with its parser: the pages one under another at one pixel a point,
    /// with their lines, images and tokens. Tokens outside the parser's filter are grey, the
    /// trace is yellow, the current token has a red frame and the selected one a blue frame. A
    /// click selects a token, Shift+click sets a column border (Shift+right-click clears them),
    /// and while the selection rectangle shows, dragging draws it.
    /// </summary>
    public class PreviewPanel : DockContent
    {
        public delegate void CursorLocationEventHandler(float X, float Y, string message);
        public delegate void ColumnBordersChangedHandler(double[] borders);

        public event CursorLocationEventHandler CursorLocationChanged;
        public event ColumnBordersChangedHandler ColumnBordersChanged;

        /// <summary>
        /// Pixels of grey above each page and to the left of all pages; layoutPages also adds one
        /// gap to the right and below the last page.
        /// </summary>
        const int PageGap = 10;

        readonly EditorModel model;
        /// <summary>
        /// Scrolls the canvas, which is sized to hold every page, so scroll offsets are in canvas
        /// pixels.
        /// </summary>
        readonly Panel scroller = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.DimGray };
        readonly Canvas canvas = new Canvas();
        readonly Panel findPanel = new Panel { Dock = DockStyle.Top, Height = 30, Visible = false };
        readonly TextBox txtFind = new TextBox { Left = 4, Top = 4, Width = 200 };
        /// <summary>
        /// X positions in page points, kept in ascending order and drawn at the same X on every
        /// page.
        /// </summary>
        readonly List<double> columnBorders = new List<double>();
        /// <summary>
        /// True from ShowSelectionRectangle until HideSelectionRectangle. While it is set, a left
        /// drag draws UserRect instead of selecting a token.
        /// </summary>
        bool selecting;
        /// <summary>
        /// The corner, in page points, where the current drag began.
        /// </summary>
        Point dragStart;

        public int ID { get; private set; }
        public string FileName { get; private set; }
        public PdfParser PdfParser { get; private set; }
        public Token selectedToken;
        /// <summary>
        /// The index of selectedToken in PdfParser.Tokens, or -1 when nothing is selected.
        /// </summary>
        public int selectedTokenCollectionIndex = -1;
        public ContextMenuStrip contextMenuStripToken;
        /// <summary>The selection rectangle, in page points.</summary>
        public Rectangle UserRect;

        /// <summary>
        /// Builds the find strip and the canvas, then sizes the canvas. findPanel is added after
        /// scroller, so it is docked first at the top and the filling scroller takes the rest of
        /// the space.
        /// </summary>
        public PreviewPanel(EditorModel model, PdfParser parser, string fileName, int id)
        {
            this.model = model;
            PdfParser = parser;
            FileName = fileName;
            ID = id;
            Text = fileName;
            TabText = System.IO.Path.GetFileName(fileName);
            var cmdFind = new Button { Text = "Find", Left = 210, Top = 3, Width = 60 };
            cmdFind.Click += (s, e) => find();
            txtFind.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) find(); };
            findPanel.Controls.Add(txtFind);
            findPanel.Controls.Add(cmdFind);
            canvas.Paint += (s, e) => paint(e.Graphics);
            canvas.MouseDown += canvas_MouseDown;
            canvas.MouseMove += canvas_MouseMove;
            scroller.Controls.Add(canvas);
            Controls.Add(scroller);
            Controls.Add(findPanel);
            layoutPages();
        }

        /// <summary>
        /// A subclass is needed because DoubleBuffered is protected on Control. Double buffering
        /// stops the whole document flickering on each repaint.
        /// </summary>
        class Canvas : Control
        {
            public Canvas()
            {
                DoubleBuffered = true;
                BackColor = Color.DimGray;
            }
        }

        /// <summary>
        /// Pages are numbered from 1. A page's top is one gap plus, for each earlier page, its
        /// height and a gap. For example, pages 800 and 600 high put page 1 at 10, page 2 at 820,
        /// and the position past the end at 1430. Heights are truncated to whole pixels, and each
        /// call loops over all earlier pages.
        /// </summary>
        int pageTop(int page)
        {
            int top = PageGap;
            for (int i = 1; i < page; i++)
                top += (int)PdfParser.PageSizesY[i - 1] + PageGap;
            return top;
        }

        void layoutPages()
        {
            int pages = PdfParser.GetPageCount();
            // The width is the widest page plus a gap on each side; DefaultIfEmpty keeps Max from
            // throwing when there are no pages. The height is the top of the page after the last,
            // which includes the gap below it.
            canvas.Size = new Size((int)PdfParser.PageSizesX.DefaultIfEmpty(0).Max() + 2 * PageGap, pageTop(pages + 1));
        }

        /// <summary>The page under a canvas point and the point in that page's coordinates.</summary>
        int pageAt(Point p, out PointF onPage)
        {
            for (int page = 1; page <= PdfParser.GetPageCount(); page++)
            {
                int top = pageTop(page);
                if (p.Y >= top && p.Y < top + PdfParser.PageSizesY[page - 1] + PageGap)
                {
                    onPage = new PointF(p.X - PageGap, p.Y - top);
                    return page;
                }
            }
            onPage = PointF.Empty;
            return 0;
        }

        RectangleF onCanvas(int page, double x, double y, double width, double height)
        {
            // The inverse of pageAt: page points move right by one gap and down by the page's top.
            // Sizes pass through unchanged, since the scale is one pixel a point.
            return new RectangleF((float)x + PageGap, (float)y + pageTop(page), (float)width, (float)height);
        }

        public void Redraw()
        {
            Token current = PdfParser.Token;
            if (current != null)
            {
                RectangleF r = onCanvas(current.Page, current.X, current.Y, current.Width, current.Height);
                // The view scrolls only when the current token lies above or below the visible
                // part. AutoScrollPosition reads back negative and is set with positive values,
                // hence the negations. The token then sits a third of the viewport from the top,
                // clamped at 0; with a 600-pixel viewport and a token at 2000, the view scrolls to
                // 1800.
                if (r.Top < -scroller.AutoScrollPosition.Y || r.Bottom > -scroller.AutoScrollPosition.Y + scroller.ClientSize.Height)
                    scroller.AutoScrollPosition = new Point(-scroller.AutoScrollPosition.X, Math.Max(0, (int)r.Top - scroller.ClientSize.Height / 3));
            }
            canvas.Invalidate();
        }

        void paint(Graphics g)
        {
            // The sets compare by reference, so two tokens with equal contents stay distinct,
            // whatever equality Token itself defines.
            var filtered = new HashSet<Token>(PdfParser.Tokens, ReferenceComparer.Instance);
            var trace = new HashSet<Token>(PdfParser.Trace, ReferenceComparer.Instance);
            // Fonts are cached by pixel size, built when first needed and disposed after the token
            // loop, so one repaint makes at most one font for each distinct token height.
            var fonts = new Dictionary<float, Font>();
            using (var linePen = new Pen(Color.Silver))
            using (var borderPen = new Pen(Color.RoyalBlue) { DashStyle = DashStyle.Dash })
            {
                // Page backgrounds and column borders are drawn first, so images, lines and text
                // paint over both.
                for (int page = 1; page <= PdfParser.GetPageCount(); page++)
                {
                    RectangleF r = onCanvas(page, 0, 0, PdfParser.PageSizesX[page - 1], PdfParser.PageSizesY[page - 1]);
                    g.FillRectangle(Brushes.White, r);
                    foreach (double x in columnBorders)
                        g.DrawLine(borderPen, (float)x + PageGap, r.Top, (float)x + PageGap, r.Bottom);
                }
                foreach (IvyImage image in PdfParser.IvyDocument.Images)
                    g.DrawImage(image.Bitmap, onCanvas(image.Page, image.X, image.Y, image.Width, image.Height));
                foreach (LineF line in PdfParser.IvyDocument.Lines)
                {
                    // A line has two points on one page, so the page top is added by hand here
                    // instead of through onCanvas.
                    int top = pageTop(line.Page);
                    g.DrawLine(linePen, (float)line.X1 + PageGap, (float)line.Y1 + top, (float)line.X2 + PageGap, (float)line.Y2 + top);
                }
            }
            // Every token is drawn, not just the filtered ones; whether a token passes the filter
            // only picks its brush.
            foreach (Token t in PdfParser.AllTokens)
            {
                RectangleF r = onCanvas(t.Page, t.X, t.Y, t.Width, t.Height);
                if (trace.Contains(t))
                    g.FillRectangle(Brushes.LightYellow, r);
                Font font;
                // The text size is three quarters of the token's height in pixels, at least 1. For
                // example, a token 12 high gets 9-pixel Arial.
                float size = Math.Max(1, t.Height * 0.75f);
                if (!fonts.TryGetValue(size, out font))
                    fonts[size] = font = new Font("Arial", size, GraphicsUnit.Pixel);
                g.DrawString(t.Text, font, filtered.Contains(t) ? Brushes.Black : Brushes.LightGray, r.Location);
            }
            foreach (Font font in fonts.Values)
                font.Dispose();
            frame(g, PdfParser.Token, Color.Red);
            // Blue is drawn after red on the same frame, so a token that is both current and
            // selected shows blue.
            frame(g, selectedToken, Color.Blue);
            if (selecting)
            {
                // UserRect holds page points but no page, so it is drawn on the page of the
                // selected token, else of the current token, else on page 1.
                Token anchor = selectedToken ?? PdfParser.Token;
                int page = anchor == null ? 1 : anchor.Page;
                using (var pen = new Pen(Color.Green, 2) { DashStyle = DashStyle.Dash })
                    g.DrawRectangle(pen, Rectangle.Round(onCanvas(page, UserRect.X, UserRect.Y, UserRect.Width, UserRect.Height)));
            }
        }

        /// <summary>
        /// Draws a 2-pixel frame one point outside the token on each side, rounded to whole pixels.
        /// A null token draws nothing.
        /// </summary>
        void frame(Graphics g, Token t, Color color)
        {
            if (t == null)
                return;
            using (var pen = new Pen(color, 2))
                g.DrawRectangle(pen, Rectangle.Round(onCanvas(t.Page, t.X - 1, t.Y - 1, t.Width + 2, t.Height + 2)));
        }

        /// <summary>The token of the parser's view under a canvas point, or -1.</summary>
        int tokenAt(Point p)
        {
            PointF onPage;
            int page = pageAt(p, out onPage);
            // Only tokens in the parser's view can be hit, and edges count as inside. Where tokens
            // overlap, the first match in list order wins.
            return PdfParser.Tokens.FindIndex(t => t.Page == page && onPage.X >= t.X && onPage.X <= t.X + t.Width && onPage.Y >= t.Y && onPage.Y <= t.Y + t.Height);
        }

        /// <summary>
        /// Selects the token at an index of the parser's view, makes it the parser's current token
        /// and shows its properties.
        /// </summary>
        public void SelectToken(int index)
        {
            // A negative index clears this panel's selection but leaves the parser's current token
            // as it was; the model is still told, with null.
            selectedTokenCollectionIndex = index;
            selectedToken = index < 0 ? null : PdfParser.Tokens[index];
            if (selectedToken != null)
                PdfParser.Token = selectedToken;
            model.SelectToken(selectedToken);
            canvas.Invalidate();
        }

        /// <summary>
        /// Handled in priority order: Shift edits column borders; otherwise, while the rectangle
        /// shows, a left press starts a drag; otherwise the click selects a token.
        /// </summary>
        void canvas_MouseDown(object sender, MouseEventArgs e)
        {
            PointF onPage;
            pageAt(e.Location, out onPage);
            // ModifierKeys must equal Shift exactly, so a Ctrl+Shift or Alt+Shift click falls
            // through to the later branches.
            if (ModifierKeys == Keys.Shift)
            {
                if (e.Button == MouseButtons.Right)
                    columnBorders.Clear();
                else
                {
                    // Borders are rounded to a tenth of a point and re-sorted, so listeners get
                    // ascending values. Clicking the same X twice adds it twice.
                    columnBorders.Add(Math.Round(onPage.X, 1));
                    columnBorders.Sort();
                }
                // Listeners get a copy of the list, so they cannot change the panel's own list.
                ColumnBordersChanged?.Invoke(columnBorders.ToArray());
                canvas.Invalidate();
                return;
            }
            if (selecting && e.Button == MouseButtons.Left)
            {
                // The drag anchor and an empty rectangle there, both in page points. The page
                // under the press is not kept; painting picks the page from a token.
                dragStart = Point.Round(onPage);
                UserRect = new Rectangle(dragStart, Size.Empty);
                return;
            }
            int index = tokenAt(e.Location);
            // A left click on empty space deselects with -1. A right click changes the selection
            // only when it hits a token, so the context menu opens on that token.
            if (index >= 0 || e.Button == MouseButtons.Left)
                SelectToken(index);
            if (index >= 0 && e.Button == MouseButtons.Right && contextMenuStripToken != null)
                contextMenuStripToken.Show(canvas, e.Location);
        }

        void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            PointF onPage;
            int page = pageAt(e.Location, out onPage);
            // Reports page coordinates, rounded to whole points in the message. Off the pages it
            // reports page 0 at 0,0.
            CursorLocationChanged?.Invoke(onPage.X, onPage.Y, "Page " + page + "  X: " + onPage.X.ToString("0") + "  Y: " + onPage.Y.ToString("0"));
            if (selecting && e.Button == MouseButtons.Left)
            {
                Point p = Point.Round(onPage);
                // Puts the smaller coordinates first, so the rectangle has a non-negative size
                // whichever way the drag goes.
                UserRect = Rectangle.FromLTRB(Math.Min(p.X, dragStart.X), Math.Min(p.Y, dragStart.Y), Math.Max(p.X, dragStart.X), Math.Max(p.Y, dragStart.Y));
                canvas.Invalidate();
            }
        }

        /// <summary>Shows the rectangle for the range filters, first around the selected token.</summary>
        public void ShowSelectionRectangle()
        {
            Token anchor = selectedToken ?? PdfParser.Token;
            // The rectangle starts 20 points beyond the token on each side. A token at 100,200
            // sized 50 by 10 gives 80,180 to 170,230. With no token, it is 100 by 50 at the page
            // origin.
            UserRect = anchor == null ? new Rectangle(0, 0, 100, 50) : Rectangle.Round(RectangleF.FromLTRB(anchor.X - 20, anchor.Y - 20, anchor.X + anchor.Width + 20, anchor.Y + anchor.Height + 20));
            selecting = true;
            canvas.Invalidate();
        }

        public void HideSelectionRectangle()
        {
            selecting = false;
            // Redraw, rather than a bare Invalidate, also scrolls the current token back into
            // view.
            Redraw();
        }

        public void ShowFindPanel()
        {
            findPanel.Visible = true;
            txtFind.Focus();
        }

        void find()
        {
            try
            {
                // Find moves the parser's current token. The model is told and the view scrolls to
                // it; any exception is shown as a message and leaves the view as it was.
                PdfParser.Find(txtFind.Text);
                model.SelectToken(PdfParser.Token);
                Redraw();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Focus entering the panel makes it current; the model's visibility handler covers
            // selection without Enter.
            model.Select(this);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The model forgets the panel before the base raises FormClosed, so handlers of that
            // event no longer find it listed.
            model.Close(this);
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Uses reference identity and the runtime's identity hash, ignoring any Equals or
        /// GetHashCode override on Token.
        /// </summary>
        class ReferenceComparer : IEqualityComparer<Token>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Token x, Token y) { return ReferenceEquals(x, y); }
            public int GetHashCode(Token obj) { return RuntimeHelpers.GetHashCode(obj); }
        }
    }
}
