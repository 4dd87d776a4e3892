/*
 * Hosts the three-stage uninstall window: a confirmation page, a progress page fed by a background
 * thread, and a completion page. All three are stacked in the same spot of the right-hand panel,
 * and ShowStep shows one at a time. The integer step drives page visibility, button captions and
 * the sidebar highlight. Pressing the primary button on the confirm page starts a worker thread
 * that calls UninstallEngine.Uninstall, passing a callback that queues progress updates onto the
 * UI thread with BeginInvoke. While that runs, the working flag blocks every way of closing the
 * window; after a successful removal, closing hands the application directory to
 * UninstallEngine.StartCleanup.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvnoLio
{
    public class UninstallForm : Form
    {
        private TitleBar topBar;
        private SidebarPanel sidebar;
        private Panel right;
        private Panel confirm;
        private UninstallProgressPage progress;
        private Panel done;
        private PillButton primary;
        private PillButton secondary;
        private LanguageSwitch languageSwitch;

        /// <summary>
        /// Current page index: 0 confirm, 1 progress, 2 done; the same value indexes the three
        /// sidebar labels.
        /// </summary>
        private int step;
        private Thread worker;
        private string dir;
        /// <summary>
        /// Set while the worker runs; the close glyph, the Cancel button and FormClosing all check
        /// it so the window cannot go away mid-removal.
        /// </summary>
        private bool working;

        /// <summary>True once the uninstall itself completed.</summary>
        private bool removed;

        /// <summary>
        /// Used only by EnableRoundedCorners; its return code is ignored.
        /// </summary>
        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        public UninstallForm()
        {
            Text = Localizer.S("卸载 Norreria", "Uninstall Norreria");
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(920, 600);
            BackColor = Theme.Ink;
            AutoScaleMode = AutoScaleMode.None;
            // If the executable's icon cannot be read, the form keeps its default icon.
            try { Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }

            topBar = new TitleBar();
            topBar.Caption = Localizer.S("Norreria 卸载", "Norreria Uninstall");
            topBar.Bounds = new Rectangle(0, 0, 920, 38);
            Controls.Add(topBar);
            WindowGlyph close = new WindowGlyph();
            close.IsClose = true;
            close.Bounds = new Rectangle(882, 0, 38, 38);
            close.Click += delegate { if (!working) Close(); };
            topBar.Controls.Add(close);
            WindowGlyph minimize = new WindowGlyph();
            minimize.Bounds = new Rectangle(844, 0, 38, 38);
            minimize.Click += delegate { WindowState = FormWindowState.Minimized; };
            topBar.Controls.Add(minimize);
            languageSwitch = new LanguageSwitch();
            languageSwitch.Bounds = new Rectangle(728, 0, 56, 38);
            // A language switch re-captions and repaints every part of the window through
            // ApplyLanguage.
            languageSwitch.LanguageChanged += delegate { ApplyLanguage(); };
            topBar.Controls.Add(languageSwitch);

            sidebar = new SidebarPanel();
            sidebar.Bounds = new Rectangle(0, 38, 282, 562);
            Controls.Add(sidebar);

            right = new Panel();
            right.Bounds = new Rectangle(282, 38, 638, 562);
            right.BackColor = Theme.Paper;
            right.Paint += delegate(object s, PaintEventArgs e)
            {
                // Separator between the 470-pixel page area and the button row at y 500.
                using (Pen line = new Pen(Theme.Line)) e.Graphics.DrawLine(line, 48, 480, 590, 480);
            };
            Controls.Add(right);

            confirm = new Panel();
            // The confirm, progress and done pages share these bounds, and ShowStep keeps exactly
            // one of them visible.
            confirm.Bounds = new Rectangle(0, 0, 638, 470);
            confirm.BackColor = Theme.Paper;
            confirm.Paint += ConfirmPaint;
            right.Controls.Add(confirm);

            progress = new UninstallProgressPage();
            progress.Bounds = new Rectangle(0, 0, 638, 470);
            progress.Visible = false;
            right.Controls.Add(progress);

            done = new Panel();
            done.Bounds = new Rectangle(0, 0, 638, 470);
            done.BackColor = Theme.Paper;
            done.Paint += DonePaint;
            done.Visible = false;
            right.Controls.Add(done);

            primary = new PillButton();
            primary.Bounds = new Rectangle(448, 500, 160, 46);
            primary.Click += PrimaryClick;
            right.Controls.Add(primary);
            secondary = new PillButton();
            secondary.Primary = false;
            secondary.Bounds = new Rectangle(342, 500, 116, 46);
            secondary.Click += delegate { if (!working) Close(); };
            right.Controls.Add(secondary);

            // The uninstaller lives next to the application it removes.
            dir = Path.GetDirectoryName(Application.ExecutablePath);

            sidebar.ActiveStep = 0;

            // ApplyLanguage runs first so the sidebar already has the three uninstall labels
            // instead of its default installer steps when the first page is shown.
            Load += delegate
            {
                ApplyLanguage();
                ShowStep(0);
                EnableRoundedCorners();
            };
            // Cancelling here also stops closes that do not come through the in-window buttons
            // while removal is running.
            FormClosing += delegate(object s, FormClosingEventArgs e) { if (working) e.Cancel = true; };

            // Hand the application directory over to the background cleanup once the
            // window closes after a completed removal.
            FormClosed += delegate { if (removed) UninstallEngine.StartCleanup(dir); };
        }

        private void EnableRoundedCorners()
        {
            try
            {
                int pref = 2;
                // Any exception from the interop call is swallowed, so a failure only leaves the
                // default window corners.
                DwmSetWindowAttribute(Handle, 33, ref pref, sizeof(int));
            }
            catch { }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= 0x20000; // CS_DROPSHADOW
                return cp;
            }
        }

        private void ApplyLanguage()
        {
            Text = Localizer.S("卸载 Norreria", "Uninstall Norreria");
            topBar.Caption = Localizer.S("Norreria 卸载", "Norreria Uninstall");
            // Replaces the sidebar's default installer labels with the three uninstall stages;
            // this assignment alone does not repaint, which is why sidebar.Invalidate follows
            // below.
            sidebar.StepLabels = new string[]
            {
                Localizer.S("确认卸载", "Confirm"), Localizer.S("正在卸载", "Removing"), Localizer.S("完成", "Done")
            };
            progress.ApplyLanguage();
            primary.Font = Theme.F(11.5f);
            secondary.Font = Theme.F(11.5f);
            UpdateButtons();
            confirm.Invalidate();
            done.Invalidate();
            topBar.Invalidate();
            sidebar.Invalidate();
            languageSwitch.Invalidate();
            right.Invalidate();
            Invalidate();
        }

        private void UpdateButtons()
        {
            // Only steps 0 and 2 have captions; during step 1 both buttons are hidden, so their
            // text is left unchanged.
            if (step == 0)
            {
                primary.Text = Localizer.S("卸载", "Uninstall");
                secondary.Text = Localizer.S("取消", "Cancel");
            }
            else if (step == 2)
            {
                primary.Text = Localizer.S("完成", "Finish");
            }
        }

        private void ConfirmPaint(object sender, PaintEventArgs e)
        {
            Theme.Quality(e.Graphics);
            using (Font title = Theme.F(28f, FontStyle.Bold))
            TextRenderer.DrawText(e.Graphics, Localizer.S("卸载 Norreria", "Uninstall Norreria"), title,
                new Rectangle(48, 36, 540, 42), Theme.Ink,
                TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);

            using (Font body = Theme.F(12f))
            TextRenderer.DrawText(e.Graphics, Localizer.S("这会把 Norreria 从这台电脑上移除。",
                "This will remove Norreria from this PC."), body, new Rectangle(48, 88, 540, 26),
                Theme.Muted, TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);

            using (Font soft = Theme.F(11.5f))
            TextRenderer.DrawText(e.Graphics, Localizer.S(
                "项目文件、模型配置、历史对话和本地数据不会被删除。重新安装后可以继续使用原有项目。",
                "Project files, model settings, chat history and local data will be kept. Reinstall and your projects are still there."),
                soft, new Rectangle(48, 132, 540, 58), Color.FromArgb(92, 85, 77),
                TextFormatFlags.Left | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);

            Rectangle card = new Rectangle(48, 208, 532, 78);
            Theme.FillRound(e.Graphics, card, 10, Theme.Card);
            Theme.StrokeRound(e.Graphics, card, 10, Theme.Line, 1f);
            using (Font small = Theme.F(9.5f))
            TextRenderer.DrawText(e.Graphics, Localizer.S("应用位置", "Application location"), small,
                new Rectangle(68, 222, 490, 18), Theme.Muted,
                TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            using (Font path = Theme.F(10.5f))
            TextRenderer.DrawText(e.Graphics, dir, path, new Rectangle(68, 244, 490, 22), Theme.Ink,
                TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
        }

        private void DonePaint(object sender, PaintEventArgs e)
        {
            Theme.Quality(e.Graphics);
            Rectangle mark = new Rectangle(48, 54, 68, 68);
            Theme.FillRound(e.Graphics, mark, 34, Theme.Ink);
            Theme.Check(e.Graphics, new Rectangle(64, 68, 36, 36), Theme.Cream);
            using (Font title = Theme.F(27f, FontStyle.Bold))
            TextRenderer.DrawText(e.Graphics, Localizer.S("Norreria 已卸载", "Norreria is uninstalled"), title,
                new Rectangle(136, 64, 440, 42), Theme.Ink,
                TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            using (Font soft = Theme.F(11.5f))
            TextRenderer.DrawText(e.Graphics, Localizer.S(
                "应用和快捷方式已经移除。你的项目与本地数据仍然保留，可以随时重新安装。",
                "The app and shortcuts are gone. Your projects and local data are still here; reinstall anytime."),
                soft, new Rectangle(48, 154, 532, 66), Color.FromArgb(92, 85, 77),
                TextFormatFlags.Left | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
        }

        private void ShowStep(int value)
        {
            step = value;
            confirm.Visible = value == 0;
            progress.Visible = value == 1;
            done.Visible = value == 2;
            // Together with the two blocks below: step 0 shows both buttons, step 1 neither, and
            // step 2 only the primary Finish button.
            primary.Visible = value < 2;
            secondary.Visible = value < 2;
            sidebar.ActiveStep = value;

            if (value == 1)
            {
                primary.Visible = false;
                secondary.Visible = false;
            }
            if (value == 2)
            {
                primary.Visible = true;
                primary.Bounds = new Rectangle(448, 500, 160, 46);
                secondary.Visible = false;
            }
            UpdateButtons();
            right.Invalidate();
        }

        private void PrimaryClick(object sender, EventArgs e)
        {
            if (step == 0)
            {
                // The flag is raised and the language switch disabled before the thread starts, so
                // no close or switch can slip in while the worker gets under way.
                working = true;
                languageSwitch.Enabled = false;
                ShowStep(1);
                worker = new Thread(UninstallThread);
                // A background thread does not keep the process alive on its own if the form goes
                // away.
                worker.IsBackground = true;
                worker.Start();
            }
            else if (step == 2)
            {
                working = false;
                Close();
            }
        }

        private void UninstallThread()
        {
            try
            {
                // Runs on the worker thread and only queues SetProgress onto the UI thread.
                // Queuing throws once the window handle is gone, and that is swallowed so a
                // progress report never aborts the removal.
                Action<int, string> report = delegate(int pct, string status)
                {
                    if (IsDisposed) return;
                    try { BeginInvoke(new Action<int, string>(delegate(int p, string s) { progress.SetProgress(p, s); }), pct, status); }
                    catch { }
                };
                // removed is set before the completion step is queued, so FormClosed sees the
                // result. A false return still leads to the done page, but closing then starts no
                // cleanup. If Uninstall throws, removed stays false.
                removed = UninstallEngine.Uninstall(dir, report);
                BeginInvoke(new Action(delegate
                {
                    working = false;
                    languageSwitch.Enabled = true;
                    ShowStep(2);
                }));
            }
            catch (Exception ex)
            {
                // On failure the user goes back to the confirm page with the exception message and
                // can press Uninstall again.
                BeginInvoke(new Action(delegate
                {
                    working = false;
                    languageSwitch.Enabled = true;
                    ShowStep(0);
                    MessageBox.Show(this,
                        Localizer.S("卸载未完成：\r\n", "Uninstall did not finish:\r\n") + ex.Message,
                        Localizer.S("卸载 Norreria", "Uninstall Norreria"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }
        }
    }
}
