/*
 * Paints the dark left-hand column of the setup windows. The column shows a brand mark and name, a
 * two-line tagline, a vertical list of numbered steps and a version footer. Everything is drawn in
 * OnPaint with no child controls. The only state is the label array and the index of the current
 * step, and assigning ActiveStep repaints the panel. The step list is drawn from StepLabels, so a
 * host such as UninstallForm can swap in its own labels, but it must call Invalidate itself
 * because assigning that field does not repaint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EvnoLio
{
    public class SidebarPanel : Panel
    {
        /// <summary>
        /// Built once, when the class is first used, so these labels reflect the language active at
        /// that moment; a later language switch does not rebuild them.
        /// </summary>
        private static readonly string[] Steps = new string[] { Localizer.S("开始安装", "Start"), Localizer.S("安装选项", "Options"), Localizer.S("正在安装", "Installing"), Localizer.S("完成", "Done") };

        private int activeStep;

        public int ActiveStep
        {
            get { return activeStep; }
            set
            {
                activeStep = value;
                // Repaint so the highlighted dot and bold label follow the new index; there is no
                // range check, so an index past the last label shows every step as done.
                Invalidate();
            }
        }

        /// <summary>
        /// Starts out pointing at the shared static array, which every instance uses; assign a
        /// whole new array rather than editing its elements.
        /// </summary>
        public string[] StepLabels = Steps;

        public SidebarPanel()
        {
            // The whole panel, background included, is repainted on each OnPaint, and double
            // buffering keeps that from flickering.
            DoubleBuffered = true;
            BackColor = Theme.Ink;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Theme.Quality(e.Graphics);
            using (SolidBrush ink = new SolidBrush(Theme.Ink)) e.Graphics.FillRectangle(ink, ClientRectangle);

            // Subtle quiet contour lines in the lower half.
            using (Pen line = new Pen(Color.FromArgb(52, 106, 139, 156), 1f))
            {
                e.Graphics.DrawLine(line, -20, Height - 80, 140, Height + 60);
            }
            using (Pen line = new Pen(Color.FromArgb(34, 106, 139, 156), 1f))
            {
                e.Graphics.DrawLine(line, 40, Height - 40, Width, Height - 170);
            }

            // Brand.
            Rectangle logo = new Rectangle(28, 32, 46, 46);
            Theme.Logo(e.Graphics, logo, Theme.Card, Theme.Ink);
            using (Font brand = Theme.Latin(24f, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, "Norreria", brand, new Rectangle(86, 32, 160, 32),
                    Theme.Cream, TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            }
            using (Font small = Theme.Latin(7.5f))
            {
                TextRenderer.DrawText(e.Graphics, "V E L O C   D E S K T O P", small, new Rectangle(87, 64, 180, 16),
                    Theme.Soft, TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            }

            // Thesis.
            using (SolidBrush accent = new SolidBrush(Theme.Accent))
            {
                e.Graphics.FillRectangle(accent, 28, 112, 38, 2);
            }
            using (Font p1 = Theme.F(11.5f))
                TextRenderer.DrawText(e.Graphics, Localizer.S("AI 写代码", "AI writes code"), p1,
                    new Rectangle(28, 128, 210, 20), Theme.Cream, TextFormatFlags.Left | TextFormatFlags.NoPadding);
            using (Font p2 = Theme.F(9.5f))
                TextRenderer.DrawText(e.Graphics, Localizer.S("Norreria 对交付负责", "Norreria owns the delivery"), p2,
                    new Rectangle(28, 150, 210, 20), Theme.Soft, TextFormatFlags.Left | TextFormatFlags.NoPadding);

            // Steps.
            int top = 214;
            // The rail joins the first and last dots: with three labels it runs at x 35 from y 224
            // down to 214 + 2*58 + 10 = 340.
            using (Pen rail = new Pen(Color.FromArgb(73, 66, 58), 1f))
            e.Graphics.DrawLine(rail, 35, top + 10, 35, top + (StepLabels.Length - 1) * 58 + 10);

            for (int i = 0; i < StepLabels.Length; i++)
            {
                // Rows sit 58 pixels apart, so three steps start at y 214, 272 and 330.
                int y = top + i * 58;
                bool active = i == activeStep;
                bool done = i < activeStep;
                Rectangle dot = new Rectangle(26, y, 20, 20);
                // The current step gets a filled cream dot plus a thin accent bar at the far left
                // edge, earlier steps get a filled accent dot, and later steps get only an outline
                // ring.
                if (active)
                {
                    using (SolidBrush cream = new SolidBrush(Theme.Cream)) e.Graphics.FillEllipse(cream, dot);
                    using (SolidBrush accent = new SolidBrush(Theme.Accent)) e.Graphics.FillRectangle(accent, 4, y - 3, 3, 26);
                }
                else if (done)
                {
                    using (SolidBrush accent = new SolidBrush(Theme.Accent)) e.Graphics.FillEllipse(accent, dot);
                }
                else
                {
                    using (Pen ring = new Pen(Color.FromArgb(96, 88, 79))) e.Graphics.DrawEllipse(ring, dot);
                }

                using (Font number = Theme.Latin(8f, FontStyle.Bold))
                {
                    // Finished steps show a check mark and the others a two-digit number, so the
                    // second row reads 02.
                    string mark = done ? "✓" : string.Format("{0:00}", i + 1);
                    Theme.TextCenter(e.Graphics, mark, number, active ? Theme.Ink : Theme.Soft, dot);
                }
                using (Font label = Theme.F(active ? 11f : 10f, active ? FontStyle.Bold : FontStyle.Regular))
                {
                    TextRenderer.DrawText(e.Graphics, StepLabels[i], label, new Rectangle(58, y - 2, 200, 24),
                        active ? Theme.Cream : Color.FromArgb(151, 142, 132),
                        TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
                }
            }

            // Footer.
            using (Font footer = Theme.Latin(8f))
            {
                TextRenderer.DrawText(e.Graphics, "v1.0.0   ·   Windows x64",
                    footer, new Rectangle(28, Height - 44, 220, 18), Color.FromArgb(118, 108, 96),
                    TextFormatFlags.Left | TextFormatFlags.NoPadding);
            }

            // The faint logo starts 50 pixels from the right edge but is 88 wide, so part of it
            // falls outside the panel and is clipped.
            Theme.Logo(e.Graphics, new Rectangle(Width - 50, Height - 126, 88, 88), Theme.Ink, Color.FromArgb(55, 49, 42));
        }
    }
}
