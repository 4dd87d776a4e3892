using System.Drawing;
using System.Windows.Forms;

namespace EvnoLio
{
    /// <summary>The minimize glyph of the title bar, or the close glyph when IsClose is set.</summary>
    public class WindowGlyph : Control
    {
        public bool IsClose;

        public WindowGlyph()
        {
            DoubleBuffered = true;
            BackColor = Theme.Ink;
            Cursor = Cursors.Hand;
        }

        /// <summary>
        /// The glyph is centred: on a 30 by 30 control, x and y are 15, so each cross arm runs from
        /// 10,10 to 20,20 and the minus sign from 10 to 20.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Theme.Quality(e.Graphics);
            int x = Width / 2;
            int y = Height / 2;
            using (Pen pen = new Pen(Theme.Cream, 1.2f))
            {
                if (IsClose)
                {
                    e.Graphics.DrawLine(pen, x - 5, y - 5, x + 5, y + 5);
                    e.Graphics.DrawLine(pen, x + 5, y - 5, x - 5, y + 5);
                }
                else
                {
                    e.Graphics.DrawLine(pen, x - 5, y, x + 5, y);
                }
            }
        }
    }
}
