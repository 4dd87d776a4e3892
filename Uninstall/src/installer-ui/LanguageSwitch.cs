using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvnoLio
{
    /// <summary>Shows the language to switch to; a click switches to it.</summary>
    public class LanguageSwitch : Control
    {
        public event EventHandler LanguageChanged;

        public LanguageSwitch()
        {
            DoubleBuffered = true;
            BackColor = Theme.Ink;
            Cursor = Cursors.Hand;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (!Enabled) return;
            Localizer.Toggle();
            Invalidate();
            if (LanguageChanged != null) LanguageChanged(this, EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Theme.Quality(e.Graphics);
            Rectangle pill = new Rectangle(4, 9, Width - 9, Height - 19);
            Theme.StrokeRound(e.Graphics, pill, pill.Height / 2, Enabled ? Theme.Soft : Color.FromArgb(73, 66, 58), 1f);
            using (Font font = Theme.Latin(11f))
            {
                Theme.TextCenter(e.Graphics, Localizer.IsZh ? "EN" : "中文", font, Enabled ? Theme.Cream : Theme.Soft, pill);
            }
        }
    }
}
