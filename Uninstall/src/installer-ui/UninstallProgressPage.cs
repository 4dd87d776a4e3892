/*
 * Shows uninstall progress as a large percentage label, a status line and a rounded bar. The title
 * and the bar are painted in OnPaint, while the percentage and status are child labels.
 * SetProgress updates both labels and the stored bar value together and then repaints.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EvnoLio
{
    public class UninstallProgressPage : Panel
    {
        public Label Percent;
        public Label Status;

        /// <summary>
        /// Last percentage received, used only to size the painted bar fill.
        /// </summary>
        private int barValue;

        public UninstallProgressPage()
        {
            DoubleBuffered = true;
            BackColor = Theme.Paper;

            Percent = new Label();
            Percent.Bounds = new Rectangle(48, 92, 300, 78);
            Percent.Font = Theme.Latin(56f, FontStyle.Bold);
            Percent.ForeColor = Theme.Ink;
            Percent.BackColor = Theme.Paper;
            Percent.Text = "0%";
            Controls.Add(Percent);

            Status = new Label();
            Status.Bounds = new Rectangle(48, 178, 520, 26);
            Status.Font = Theme.F(12f);
            Status.ForeColor = Theme.Muted;
            Status.BackColor = Theme.Paper;
            Status.Text = Localizer.S("正在移除应用文件", "Removing application files");
            Controls.Add(Status);
        }

        /// <summary>Called from the uninstall thread through Control.BeginInvoke.</summary>
        public void SetProgress(int value, string status)
        {
            Percent.Text = value + "%";
            Status.Text = status;
            barValue = value;
            Invalidate();
        }

        /// <summary>Refreshes the fixed status texts after the language is switched.</summary>
        public void ApplyLanguage()
        {
            // Resets the status line to its default text, replacing whatever the last SetProgress
            // call showed until the next report arrives.
            Status.Text = Localizer.S("正在移除应用文件", "Removing application files");
            Percent.Font = Theme.Latin(56f, FontStyle.Bold);
            Status.Font = Theme.F(12f);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Theme.Quality(e.Graphics);
            using (SolidBrush paper = new SolidBrush(Theme.Paper)) e.Graphics.FillRectangle(paper, ClientRectangle);

            using (Font title = Theme.F(29f, FontStyle.Bold))
            TextRenderer.DrawText(e.Graphics, Localizer.S("正在卸载 Norreria", "Uninstalling Norreria"), title,
                new Rectangle(48, 38, 540, 44), Theme.Ink,
                TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);

            Rectangle track = new Rectangle(48, 242, 532, 9);
            Theme.FillRound(e.Graphics, track, 4, Color.FromArgb(232, 226, 217));
            // The fill is proportional to the 532-pixel track: 37 gives 532*37/100 = 196.84,
            // truncated to 196 pixels; at 0 the width is 0 and no fill is drawn.
            int fill = (int)(532 * barValue / 100f);
            if (fill > 0) Theme.FillRound(e.Graphics, new Rectangle(48, 242, fill, 9), 4, Theme.Accent);
        }
    }
}
