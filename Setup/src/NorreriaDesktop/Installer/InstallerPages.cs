/*
 * Draws the pages and owner-drawn controls of a setup wizard in WinForms: a sidebar that marks the
 * active step, then welcome, options, progress and finish pages, plus the small widgets those
 * pages host. Each page panel fills its own background and draws text in OnPaint at fixed pixel
 * positions, using Theme colours and fonts and choosing Chinese or English strings through
 * Localizer. The pages expose ApplyLanguage, and some also ApplyFonts, so that text and fonts can
 * be refreshed after the language changes. Progress enters through ProgressPage.SetProgress, which
 * passes one value to the percentage label, the bar and the ring. InstallOptions holds a target
 * path and two flags, the same values the options page collects.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace EvnoLio {
    /// <summary>安装向导左侧栏：Logo、标语与步骤指示。</summary>
    public class SidebarPanel : Panel {
        /// <summary>
        /// These labels are built once, when the type is first used, so Localizer.S runs only at
        /// that moment. To relabel the sidebar after a language switch, assign a new array to
        /// StepLabels.
        /// </summary>
        static readonly string[] Steps = { Localizer.S("开始安装", "Start"), Localizer.S("安装选项", "Options"), Localizer.S("正在安装", "Installing"), Localizer.S("完成", "Done") };
        int activeStep;
        /// <summary>
        /// The setter repaints at once. There is no range check: a value past the last index shows
        /// every step as done, with none highlighted.
        /// </summary>
        public int ActiveStep { get { return activeStep; } set { activeStep = value; Invalidate(); } }
        public string[] StepLabels = Steps;
        public SidebarPanel() { DoubleBuffered = true; BackColor = Theme.Ink; }
        protected override void OnPaint(PaintEventArgs e) {
            Theme.Quality(e.Graphics);
            // The panel paints its own full background so that the double-buffered frame starts
            // from a known colour.
            using (var fill = new SolidBrush(Theme.Ink)) e.Graphics.FillRectangle(fill, ClientRectangle);
            // 底部两条半透明细斜线，只作低对比装饰。
            using (var pen = new Pen(Color.FromArgb(52, 106, 139, 156), 1f)) e.Graphics.DrawLine(pen, -20, Height - 80, 140, Height + 60);
            using (var pen = new Pen(Color.FromArgb(34, 106, 139, 156), 1f)) e.Graphics.DrawLine(pen, 40, Height - 40, Width, Height - 170);
            // The header block puts a 46px logo at the left, the name and a spaced tagline to its
            // right, and a short accent rule at y=112 below them.
            Theme.Logo(e.Graphics, new Rectangle(28, 32, 46, 46), Theme.Card, Theme.Ink);
            using (var f = Theme.Latin(24f, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, "Norreria", f, new Rectangle(86, 32, 160, 32), Theme.Cream, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            using (var f = Theme.Latin(7.5f, FontStyle.Regular))
                TextRenderer.DrawText(e.Graphics, "V E L O C   D E S K T O P", f, new Rectangle(87, 64, 180, 16), Theme.Soft, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            using (var fill = new SolidBrush(Theme.Accent)) e.Graphics.FillRectangle(fill, 28, 112, 38, 2);
            using (var f = Theme.F(11.5f))
                TextRenderer.DrawText(e.Graphics, Localizer.S("AI 写代码", "AI writes code"), f, new Rectangle(28, 128, 210, 20), Theme.Cream, TextFormatFlags.NoPadding);
            using (var f = Theme.F(9.5f))
                TextRenderer.DrawText(e.Graphics, Localizer.S("Norreria 对交付负责", "Norreria owns the delivery"), f, new Rectangle(28, 150, 210, 20), Theme.Soft, TextFormatFlags.NoPadding);
            // 步骤指示
            int y = 214;
            // The connector joins the centres of the first and last dots, since each dot is 20px
            // tall and its centre sits at cy+10. With four labels it runs from y=224 to y=398. The
            // dots are drawn afterwards, so they cover the line where they overlap.
            using (var pen = new Pen(Color.FromArgb(73, 66, 58), 1f)) e.Graphics.DrawLine(pen, 35, y + 10, 35, y + (StepLabels.Length - 1) * 58 + 10);
            for (int i = 0; i < StepLabels.Length; i++) {
                // Rows are 58px apart, so the four default steps sit at y=214, 272, 330 and 388.
                int cy = y + i * 58;
                // Every row falls into exactly one of three cases. For example, with activeStep=2,
                // rows 0 and 1 are done, row 2 is current and row 3 is pending.
                bool cur = i == activeStep;
                bool done = i < activeStep;
                var dot = new Rectangle(26, cy, 20, 20);
                if (cur) {
                    using (var fill = new SolidBrush(Theme.Cream)) e.Graphics.FillEllipse(fill, dot);
                    // A thin accent bar at the left edge, slightly taller than the dot, marks the
                    // current row as well as the filled cream dot.
                    using (var fill = new SolidBrush(Theme.Accent)) e.Graphics.FillRectangle(fill, 4, cy - 3, 3, 26);
                } else if (done) {
                    using (var fill = new SolidBrush(Theme.Accent)) e.Graphics.FillEllipse(fill, dot);
                } else {
                    using (var pen = new Pen(Color.FromArgb(96, 88, 79))) e.Graphics.DrawEllipse(pen, dot);
                }
                using (var f = Theme.Latin(8f, FontStyle.Bold))
                    Theme.TextCenter(e.Graphics, done ? "✓" : string.Format("{0:00}", i + 1), f, cur ? Theme.Ink : Theme.Soft, dot);
                // The current label is larger, bold and cream, while the other labels use a dimmer
                // fixed colour.
                using (var f = Theme.F(cur ? 11f : 10f, cur ? FontStyle.Bold : FontStyle.Regular))
                    TextRenderer.DrawText(e.Graphics, StepLabels[i], f, new Rectangle(58, cy - 2, 200, 24), cur ? Theme.Cream : Color.FromArgb(151, 142, 132), TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            }
            using (var f = Theme.Latin(8f, FontStyle.Regular))
                TextRenderer.DrawText(e.Graphics, "v1.0.0   ·   Windows x64", f, new Rectangle(28, Height - 44, 220, 18), Color.FromArgb(118, 108, 96), TextFormatFlags.NoPadding);
            // 右下角 Logo 水印
            Theme.Logo(e.Graphics, new Rectangle(Width - 50, Height - 126, 88, 88), Theme.Ink, Color.FromArgb(55, 49, 42));
        }
    }

    /// <summary>
    /// A plain holder for the install choices. TargetDir has no default and stays null until set,
    /// while both flags start true, matching the two toggles on OptionsPage, which are created
    /// checked.
    /// </summary>
    public class InstallOptions {
        public string TargetDir;
        public bool DesktopShortcut = true;
        public bool LaunchAfter = true;
    }
    /// <summary>首页：标题 + 介绍 + 3 张特性卡。</summary>
    public class WelcomePage : Panel {
        /// <summary>
        /// All four text arrays are indexed by card position 0 to 2, so each array must hold at
        /// least three entries.
        /// </summary>
        static readonly string[] ZhTitles = { "从需求到验收", "项目留在本机", "真实验收交付" };
        static readonly string[] EnTitles = { "Brief to sign-off", "Stays on-device", "Real acceptance" };
        static readonly string[] ZhDescs = {
            "六个阶段，一条完整交付链路",
            "代码、配置和项目文件不出本机",
            "运行准备完成后再进入验收"
        };
        static readonly string[] EnDescs = {
            "Six stages, one delivery path",
            "Code and projects stay on your PC",
            "Acceptance after a real local run"
        };
        FeatureCard[] cards = new FeatureCard[3];
        public WelcomePage() {
            DoubleBuffered = true; BackColor = Theme.Paper;
            // Cards are 166px wide at a 182px pitch, leaving 16px gaps. The third card spans x=412
            // to 578, inside the 532px content column that runs from 48 to 580.
            for (int i = 0; i < 3; i++) {
                var c = new FeatureCard();
                // Index is 1-based because FeatureCard prints it as the "01"-style number.
                c.Index = i + 1;
                c.Bounds = new Rectangle(48 + i * 182, 218, 166, 106);
                Controls.Add(c);
                cards[i] = c;
            }
            ApplyLanguage();
        }
        /// <summary>
        /// This reads Localizer.IsZh directly, so it must run again after each language change.
        /// </summary>
        public void ApplyLanguage() {
            for (int i = 0; i < cards.Length; i++) {
                cards[i].Title = Localizer.IsZh ? ZhTitles[i] : EnTitles[i];
                cards[i].Desc = Localizer.IsZh ? ZhDescs[i] : EnDescs[i];
                // Title and Desc are plain fields with no setter logic, so each card has to be
                // invalidated explicitly to show the new text.
                cards[i].Invalidate();
            }
            Invalidate();
        }
        protected override void OnPaint(PaintEventArgs e) {
            Theme.Quality(e.Graphics);
            using (var fill = new SolidBrush(Theme.Paper)) e.Graphics.FillRectangle(fill, ClientRectangle);
            using (var f = Theme.F(31f, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, Localizer.S("安装 Norreria", "Install Norreria"), f, new Rectangle(48, 38, 520, 44), Theme.Ink, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            using (var f = Theme.F(14.5f))
                TextRenderer.DrawText(e.Graphics, Localizer.S("AI 写代码，Norreria 对交付负责。", "AI writes code. Norreria owns the delivery."), f, new Rectangle(48, 90, 540, 26), Theme.Muted, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            using (var f = Theme.F(11.5f)) {
                Rectangle desc = new Rectangle(48, 138, 532, 58);
                TextRenderer.DrawText(e.Graphics,
                    Localizer.S("从需求、原型、技术方案，到真实运行与人工验收。项目始终留在你的电脑上，安装过程不会改动已有项目。",
                        "Requirements, prototype, tech plan, a real run and acceptance — one flow. Projects stay on your machine and setup never modifies existing work."),
                    f, desc, Color.FromArgb(92, 85, 77), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
            }
            // This 1px rule at y=350 sits below the card row, which ends at y=324, and separates
            // it from the closing note.
            using (var fill = new SolidBrush(Theme.Line)) e.Graphics.FillRectangle(fill, 48, 350, 532, 1);
            using (var f = Theme.F(10f))
                TextRenderer.DrawText(e.Graphics, Localizer.S("建议关闭正在运行的 Norreria。安装会覆盖应用文件，但不会触碰你的项目数据。", "Close Norreria before installing. Setup replaces app files but never touches your project data."), f, new Rectangle(48, 365, 532, 42), Theme.Soft, TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
            Theme.Logo(e.Graphics, new Rectangle(500, 30, 72, 72), Theme.Card, Color.FromArgb(236, 231, 223));
        }
    }
    /// <summary>安装选项页：安装路径 + 两个开关 + 信息卡。</summary>
    public class OptionsPage : Panel {
        public PathField Path; public PillButton Browse;
        public BrandToggle DesktopToggle; public BrandToggle LaunchToggle;
        public InfoCard Info;
        public Label ErrorLabel;
        public OptionsPage() {
            DoubleBuffered = true; BackColor = Theme.Paper;
            // The error label sits at y=182, in the gap between the path field (132 to 176) and
            // the first toggle (from 212), so showing it does not shift other controls.
            Path = new PathField(); Path.Bounds = new Rectangle(48, 132, 420, 44); Controls.Add(Path);
            Browse = new PillButton(); Browse.Primary = false; Browse.Bounds = new Rectangle(480, 132, 100, 44); Controls.Add(Browse);
            // Both toggles start checked, matching the defaults in InstallOptions.
            DesktopToggle = new BrandToggle(); DesktopToggle.Checked = true; DesktopToggle.Bounds = new Rectangle(48, 212, 360, 28); Controls.Add(DesktopToggle);
            LaunchToggle = new BrandToggle(); LaunchToggle.Checked = true; LaunchToggle.Bounds = new Rectangle(48, 252, 360, 28); Controls.Add(LaunchToggle);
            Info = new InfoCard(); Info.Bounds = new Rectangle(48, 304, 532, 82); Controls.Add(Info);
            ErrorLabel = new Label(); ErrorLabel.AutoSize = false; ErrorLabel.Bounds = new Rectangle(48, 182, 532, 20);
            ErrorLabel.ForeColor = Theme.Danger; ErrorLabel.BackColor = Theme.Paper; ErrorLabel.Visible = false; Controls.Add(ErrorLabel);
            ApplyLanguage();
        }
        /// <summary>
        /// This hides any visible error so that a message in the previous language does not stay on
        /// screen.
        /// </summary>
        public void ApplyLanguage() {
            Browse.Text = Localizer.S("浏览…", "Browse…");
            DesktopToggle.Text = Localizer.S("创建桌面快捷方式", "Create desktop shortcut");
            LaunchToggle.Text = Localizer.S("安装完成后启动 Norreria", "Launch Norreria after setup");
            ErrorLabel.Visible = false;
            ApplyFonts();
            Invalidate();
        }
        /// <summary>
        /// The fonts are fetched from Theme again here rather than kept from construction, so each
        /// call picks up whatever Theme.F returns now.
        /// </summary>
        public void ApplyFonts() {
            Browse.Font = Theme.F(11.5f);
            DesktopToggle.Font = Theme.F(11.5f);
            LaunchToggle.Font = Theme.F(11.5f);
            ErrorLabel.Font = Theme.F(9.5f);
        }
        protected override void OnPaint(PaintEventArgs e) {
            Theme.Quality(e.Graphics);
            using (var fill = new SolidBrush(Theme.Paper)) e.Graphics.FillRectangle(fill, ClientRectangle);
            using (var f = Theme.F(29f, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, Localizer.S("安装选项", "Setup options"), f, new Rectangle(48, 32, 520, 44), Theme.Ink, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            using (var f = Theme.F(11.5f))
                TextRenderer.DrawText(e.Graphics, Localizer.S("选择安装位置，以及安装完成后要做的事。", "Choose where to install, and what happens after setup."), f, new Rectangle(48, 82, 540, 24), Theme.Muted, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            using (var f = Theme.F(10f, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, Localizer.S("安装位置", "Install location"), f, new Rectangle(48, 110, 300, 18), Theme.Ink, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
        }
    }
    /// <summary>安装进度页：大号百分比 + 进度条 + 当前文件 + 圆环进度。</summary>
    public class ProgressPage : Panel {
        public Label Percent, Status, FileLabel;
        public ProgressRing Ring;
        int barValue;
        public ProgressPage() {
            DoubleBuffered = true; BackColor = Theme.Paper;
            // The percentage starts at "0%" and the status at the preparing text until the first
            // SetProgress call.
            Percent = new Label(); Percent.Bounds = new Rectangle(48, 108, 330, 78); Percent.Font = Theme.Latin(58f, FontStyle.Bold); Percent.ForeColor = Theme.Ink; Percent.BackColor = Theme.Paper; Percent.Text = "0%"; Controls.Add(Percent);
            Status = new Label(); Status.Bounds = new Rectangle(50, 194, 390, 26); Status.Font = Theme.F(12f); Status.ForeColor = Theme.Muted; Status.BackColor = Theme.Paper; Status.Text = Localizer.S("正在准备安装", "Preparing to install"); Controls.Add(Status);
            // AutoEllipsis truncates long file paths with "…" instead of wrapping them into the
            // divider below.
            FileLabel = new Label(); FileLabel.Bounds = new Rectangle(50, 302, 520, 24); FileLabel.Font = Theme.F(9.5f); FileLabel.ForeColor = Theme.Soft; FileLabel.BackColor = Theme.Paper; FileLabel.Text = ""; FileLabel.AutoEllipsis = true; Controls.Add(FileLabel);
            Ring = new ProgressRing(); Ring.Bounds = new Rectangle(434, 96, 150, 150); Controls.Add(Ring);
        }
        /// <summary>
        /// Only a 532x14 strip around the 10px-high bar is invalidated, so a progress tick does not
        /// repaint the whole page.
        /// </summary>
        public int BarValue { get { return barValue; } set { barValue = value; Invalidate(new Rectangle(48, 268, 532, 14)); } }
        /// <summary>
        /// One call updates all four displays, keeping them in step. The value is not clamped here,
        /// so callers pass 0 to 100.
        /// </summary>
        public void SetProgress(int value, string status, string file) {
            Percent.Text = value + "%"; Ring.Value = value; BarValue = value; Status.Text = status; FileLabel.Text = file;
        }
        /// <summary>
        /// This resets Status to the preparing text, which replaces any status string that
        /// SetProgress has already shown.
        /// </summary>
        public void ApplyLanguage() { Status.Text = Localizer.S("正在准备安装", "Preparing to install"); ApplyFonts(); Invalidate(); }
        public void ApplyFonts() { Percent.Font = Theme.Latin(58f, FontStyle.Bold); Status.Font = Theme.F(12f); FileLabel.Font = Theme.F(9.5f); }
        protected override void OnPaint(PaintEventArgs e) {
            Theme.Quality(e.Graphics);
            using (var fill = new SolidBrush(Theme.Paper)) e.Graphics.FillRectangle(fill, ClientRectangle);
            using (var f = Theme.F(29f, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, Localizer.S("正在安装 Norreria", "Installing Norreria"), f, new Rectangle(48, 38, 540, 42), Theme.Ink, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            using (var f = Theme.F(11.5f))
                TextRenderer.DrawText(e.Graphics, Localizer.S("正在把应用文件写入本机，请保持安装窗口打开。", "Writing application files to this PC. Please keep setup open."), f, new Rectangle(48, 88, 540, 24), Theme.Muted, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            Rectangle track = new Rectangle(48, 268, 532, 10);
            Theme.FillRound(e.Graphics, track, 5, Color.FromArgb(232, 226, 217));
            // The fill width scales the 532px track by percent. For example, 37 gives 532*37/100 =
            // 196.84, truncated to 196px.
            int fillWidth = (int)(532 * barValue / 100f);
            // The guard skips drawing when the width is 0 or less, which also avoids a zero-width
            // rounded rectangle at 0%.
            if (fillWidth > 0) Theme.FillRound(e.Graphics, new Rectangle(48, 268, fillWidth, 10), 5, Theme.Accent);
            using (var pen = new Pen(Theme.Line)) e.Graphics.DrawLine(pen, 48, 344, 580, 344);
            using (var f = Theme.F(9.5f))
                TextRenderer.DrawText(e.Graphics, Localizer.S("项目数据不会被修改  ·  可随时取消并重新安装", "Project data is never modified  ·  Cancel and reinstall anytime"), f, new Rectangle(48, 356, 540, 24), Theme.Soft, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
        }
    }
    /// <summary>完成页：大号对勾 + 标题 + 安心文案 + 官网链接 + 一条下一步提示。</summary>
    public class FinishPage : Panel {
        public LinkLabel SiteLink;
        public FinishPage() {
            DoubleBuffered = true; BackColor = Theme.Paper;
            SiteLink = new LinkLabel(); SiteLink.LinkBehavior = LinkBehavior.HoverUnderline;
            SiteLink.LinkColor = Theme.Ink; SiteLink.ActiveLinkColor = Theme.Accent; SiteLink.VisitedLinkColor = Theme.Ink; SiteLink.BackColor = Theme.Paper;
            SiteLink.Bounds = new Rectangle(48, 356, 280, 24);
            // A click passes the site address straight to Process.Start.
            SiteLink.LinkClicked += (s, a) => Process.Start("https://norreria.example"); Controls.Add(SiteLink);
            ApplyLanguage();
        }
        public void ApplyLanguage() { SiteLink.Text = Localizer.S("访问 norreria.example 官网", "Visit norreria.example"); SiteLink.Font = Theme.F(10.5f); Invalidate(); }
        protected override void OnPaint(PaintEventArgs e) {
            Theme.Quality(e.Graphics);
            using (var fill = new SolidBrush(Theme.Paper)) e.Graphics.FillRectangle(fill, ClientRectangle);
            Rectangle badge = new Rectangle(48, 54, 76, 76);
            // A corner radius of 38 on a 76px square makes the badge a full circle.
            Theme.FillRound(e.Graphics, badge, 38, Theme.Ink);
            Theme.Check(e.Graphics, new Rectangle(66, 70, 40, 40), Theme.Cream);
            using (var f = Theme.F(29f, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, Localizer.S("Norreria 已安装", "Norreria is installed"), f, new Rectangle(148, 66, 440, 44), Theme.Ink, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            using (var f = Theme.F(12f))
                TextRenderer.DrawText(e.Graphics, Localizer.S("环境已经准备好，可以开始推进项目了。", "Everything is ready. Time to move your project forward."), f, new Rectangle(150, 112, 440, 26), Theme.Muted, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            using (var f = Theme.F(11.5f))
                TextRenderer.DrawText(e.Graphics, Localizer.S("你的项目仍然保存在本机。Norreria 不会在升级或重装时删除代码、模型配置和项目数据。", "Your projects stay on this machine. Upgrading or reinstalling Norreria never deletes code, model settings or project data."), f, new Rectangle(48, 176, 532, 56), Color.FromArgb(92, 85, 77), TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
            Rectangle hint = new Rectangle(48, 248, 532, 76);
            Theme.FillRound(e.Graphics, hint, 12, Theme.Card);
            Theme.StrokeRound(e.Graphics, hint, 12, Theme.Line, 1f);
            using (var f = Theme.F(10f))
                TextRenderer.DrawText(e.Graphics, Localizer.S("接下来可以新建项目、连接模型，或打开已有项目继续开发。", "Create a new project, connect a model, or open an existing project to continue."), f, new Rectangle(68, 268, 492, 40), Theme.Muted, TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
        }
    }
    /// <summary>首页特性卡：编号、标题与一句说明。</summary>
    public class FeatureCard : Control {
        /// <summary>
        /// These are public fields with no change notification, so an owner must call Invalidate
        /// after setting them, as WelcomePage.ApplyLanguage does.
        /// </summary>
        public int Index; public string Title, Desc;
        public FeatureCard() { DoubleBuffered = true; BackColor = Theme.Paper; }
        protected override void OnPaint(PaintEventArgs e) {
            Theme.Quality(e.Graphics);
            // The rectangle is one pixel smaller than the control so that the 1px stroke on the
            // right and bottom edges stays inside the client area.
            var card = new Rectangle(0, 0, Width - 1, Height - 1);
            Theme.FillRound(e.Graphics, card, 12, Theme.Card); Theme.StrokeRound(e.Graphics, card, 12, Theme.Line, 1f);
            using (var f = Theme.Latin(12f, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, string.Format("{0:00}", Index), f, new Rectangle(16, 14, 60, 18), Theme.Accent, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            using (var f = Theme.F(11.5f, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, Title, f, new Rectangle(16, 38, Width - 32, 22), Theme.Ink, TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding);
            using (var f = Theme.F(9f))
                TextRenderer.DrawText(e.Graphics, Desc, f, new Rectangle(16, 64, Width - 32, 36), Theme.Muted, TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
        }
    }
    /// <summary>圆角输入框，Text 即安装位置。</summary>
    public class PathField : Control {
        /// <summary>
        /// The borderless TextBox does the text editing, and this control only draws the rounded
        /// frame around it.
        /// </summary>
        TextBox box = new TextBox();
        public PathField() {
            DoubleBuffered = true; BackColor = Theme.Paper;
            box.BorderStyle = BorderStyle.None; box.BackColor = Theme.Card; box.ForeColor = Theme.Ink; box.Font = Theme.Latin(14f); Controls.Add(box);
        }
        /// <summary>
        /// Text is forwarded to the inner TextBox, so reading or setting the path always goes
        /// through the box and never through Control's own text.
        /// </summary>
        public override string Text { get { return box.Text; } set { box.Text = value; } }
        /// <summary>
        /// Clicks on the rounded padding outside the TextBox still move focus into it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) { box.Focus(); base.OnMouseDown(e); }
        /// <summary>
        /// The box keeps its own font-driven height and is centred vertically, inset 16px on each
        /// side. For example, a height of 44 with a 25px box gives a top of 9.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e) { box.Bounds = new Rectangle(16, (Height - box.Height) / 2, Width - 32, box.Height); base.OnSizeChanged(e); }
        protected override void OnPaint(PaintEventArgs e) {
            Theme.Quality(e.Graphics);
            var field = new Rectangle(0, 0, Width - 1, Height - 1);
            Theme.FillRound(e.Graphics, field, 10, Theme.Card); Theme.StrokeRound(e.Graphics, field, 10, Theme.Line, 1f);
        }
    }
    /// <summary>开关 + 文字；点击切换 Checked。</summary>
    public class BrandToggle : Control {
        bool isChecked;
        /// <summary>
        /// The setter repaints, so both clicks and code changes update the knob.
        /// </summary>
        public bool Checked { get { return isChecked; } set { isChecked = value; Invalidate(); } }
        public BrandToggle() { DoubleBuffered = true; BackColor = Theme.Paper; Cursor = Cursors.Hand; }
        /// <summary>
        /// Checked is flipped before base.OnClick raises Click, so Click handlers already see the
        /// new value.
        /// </summary>
        protected override void OnClick(EventArgs e) { Checked = !Checked; base.OnClick(e); }
        /// <summary>
        /// Text is drawn by OnPaint rather than by a child label, so a change of text needs a
        /// repaint.
        /// </summary>
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnPaint(PaintEventArgs e) {
            Theme.Quality(e.Graphics);
            // The track is a 40x22 pill with radius 11, centred vertically, and the label begins
            // at x=54.
            var track = new Rectangle(0, (Height - 22) / 2, 40, 22);
            Theme.FillRound(e.Graphics, track, 11, isChecked ? Theme.Ink : Color.FromArgb(232, 226, 217));
            // The 16px knob sits 3px inside the track: at x+3 when off, or at Right-19, which is
            // x=21 to 37, when on.
            using (var fill = new SolidBrush(Theme.Card)) e.Graphics.FillEllipse(fill, isChecked ? track.Right - 19 : track.X + 3, track.Y + 3, 16, 16);
            // This uses the control's own Font, which OptionsPage sets through ApplyFonts.
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(54, 0, Width - 54, Height), Theme.Ink, TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
        }
    }
    /// <summary>选项页信息卡：说明安装会做什么。</summary>
    public class InfoCard : Control {
        public InfoCard() { DoubleBuffered = true; BackColor = Theme.Paper; }
        protected override void OnPaint(PaintEventArgs e) {
            Theme.Quality(e.Graphics);
            var card = new Rectangle(0, 0, Width - 1, Height - 1);
            Theme.FillRound(e.Graphics, card, 12, Theme.Card); Theme.StrokeRound(e.Graphics, card, 12, Theme.Line, 1f);
            // The accent bar is inset 18px top and bottom. On the 82px card it runs from y=18 to
            // 64.
            using (var fill = new SolidBrush(Theme.Accent)) e.Graphics.FillRectangle(fill, 20, 18, 3, Height - 36);
            using (var f = Theme.F(10f))
                TextRenderer.DrawText(e.Graphics, Localizer.S("安装只写入应用文件、开始菜单和桌面快捷方式，不会改动你的项目和模型配置。", "Setup writes the app files and the Start menu and desktop shortcuts. Your projects and model settings stay untouched."), f, new Rectangle(36, 14, Width - 56, Height - 28), Theme.Muted, TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
        }
    }
    /// <summary>圆环进度：Value 0–100 画成一段圆弧。</summary>
    public class ProgressRing : Control {
        int value;
        public int Value { get { return value; } set { this.value = value; Invalidate(); } }
        public ProgressRing() { DoubleBuffered = true; BackColor = Theme.Paper; }
        protected override void OnPaint(PaintEventArgs e) {
            Theme.Quality(e.Graphics);
            // The rectangle is inset 8px and shrunk by 17 so that the 10px pen, which extends 5px
            // either side of the path, stays inside the control. For a 150px control the ring
            // spans 8 to 141.
            var ring = new Rectangle(8, 8, Width - 17, Height - 17);
            using (var pen = new Pen(Color.FromArgb(232, 226, 217), 10f)) e.Graphics.DrawEllipse(pen, ring);
            // The arc starts at -90 degrees, which is 12 o'clock, and sweeps 3.6 degrees per
            // percent clockwise. For example, 25 gives a 90-degree quarter and 100 gives a full
            // circle. At 0 nothing is drawn.
            using (var pen = new Pen(Theme.Accent, 10f)) if (value > 0) e.Graphics.DrawArc(pen, ring, -90, 3.6f * value);
            // A 44px logo is centred in the ring.
            Theme.Logo(e.Graphics, new Rectangle(Width / 2 - 22, Height / 2 - 22, 44, 44), Theme.Ink, Theme.Cream);
        }
    }
}
