using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvnoLio
{
    /// <summary>A rounded button: filled when Primary, else outlined.</summary>
    public class PillButton : Control
    {
        public bool Primary = true;

        public PillButton()
        {
            DoubleBuffered = true;
            BackColor = Theme.Paper;
            Cursor = Cursors.Hand;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Theme.Quality(e.Graphics);
            Rectangle pill = new Rectangle(0, 0, Width - 1, Height - 1);
            if (Primary)
            {
                Theme.FillRound(e.Graphics, pill, Height / 2, Theme.Ink);
            }
            else
            {
                Theme.FillRound(e.Graphics, pill, Height / 2, Theme.Card);
                Theme.StrokeRound(e.Graphics, pill, Height / 2, Theme.Line, 1f);
            }
            Theme.TextCenter(e.Graphics, Text, Font, Primary ? Theme.Cream : Theme.Ink, ClientRectangle);
        }
    }
}
