using System.Drawing;
using System.Windows.Forms;

namespace EvnoLio
{
    /// <summary>The strip across the top of the borderless window; dragging it moves the window.</summary>
    public class TitleBar : Panel
    {
        private string caption = "";
        private Point grab;

        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                Invalidate();
            }
        }

        public TitleBar()
        {
            DoubleBuffered = true;
            BackColor = Theme.Ink;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            grab = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Form form = FindForm();
            if (e.Button == MouseButtons.Left && form != null)
            {
                form.Location = new Point(form.Left + e.X - grab.X, form.Top + e.Y - grab.Y);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Theme.Quality(e.Graphics);
            Theme.Logo(e.Graphics, new Rectangle(14, 10, 18, 18), Theme.Cream, Theme.Ink);
            using (Font font = Theme.F(9.5f))
            {
                TextRenderer.DrawText(e.Graphics, caption, font, new Rectangle(42, 0, 400, Height), Theme.Soft,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            }
        }
    }
}
