using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace EvnoLio {
    /// <summary>安装向导窗口：欢迎 → 选项 → 安装 → 完成。</summary>
    public class InstallerForm : Form {
        TitleBar topBar; SidebarPanel sidebar; Panel right;
        WelcomePage welcome; OptionsPage options; ProgressPage progress; FinishPage finish;
        PillButton primary, secondary; LanguageSwitch languageSwitch;
        /// <summary>
        /// step: 0 welcome, 1 options, 2 installing, 3 finished. working covers the span from
        /// StartInstall to the worker's posted result. installed is set only on success.
        /// </summary>
        int step; bool working; InstallOptions installed;

        [DllImport("dwmapi.dll")]
        static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        public InstallerForm(string targetDir) {
            Text = Localizer.S("安装 Norreria", "Install Norreria");
            FormBorderStyle = FormBorderStyle.None; StartPosition = FormStartPosition.CenterScreen;
            // With AutoScaleMode.None the fixed pixel layout below is never rescaled.
            ClientSize = new Size(920, 600); BackColor = Theme.Ink; AutoScaleMode = AutoScaleMode.None;
            try { Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }
            topBar = new TitleBar(); topBar.Bounds = new Rectangle(0, 0, 920, 38); Controls.Add(topBar);
            var close = new WindowGlyph(); close.IsClose = true; close.Bounds = new Rectangle(882, 0, 38, 38); close.Click += delegate { Close(); }; topBar.Controls.Add(close);
            var minimize = new WindowGlyph(); minimize.Bounds = new Rectangle(844, 0, 38, 38); minimize.Click += delegate { WindowState = FormWindowState.Minimized; }; topBar.Controls.Add(minimize);
            languageSwitch = new LanguageSwitch(); languageSwitch.Bounds = new Rectangle(728, 0, 56, 38); languageSwitch.LanguageChanged += delegate { ApplyLanguage(); }; topBar.Controls.Add(languageSwitch);
            sidebar = new SidebarPanel(); sidebar.Bounds = new Rectangle(0, 38, 282, 562); Controls.Add(sidebar);
            right = new Panel(); right.Bounds = new Rectangle(282, 38, 638, 562); right.BackColor = Theme.Paper;
            right.Paint += (s, e) => { using (var pen = new Pen(Theme.Line)) e.Graphics.DrawLine(pen, 48, 480, 590, 480); };
            Controls.Add(right);
            welcome = new WelcomePage(); options = new OptionsPage(); progress = new ProgressPage(); finish = new FinishPage();
            foreach (Panel page in new Panel[] { welcome, options, progress, finish }) { page.Bounds = new Rectangle(0, 0, 638, 470); right.Controls.Add(page); }
            options.Path.Text = string.IsNullOrEmpty(targetDir) ? InstallEngine.DefaultInstallDir() : targetDir;
            options.Browse.Click += delegate {
                using (var dialog = new FolderBrowserDialog()) {
                    dialog.SelectedPath = options.Path.Text;
                    if (dialog.ShowDialog(this) == DialogResult.OK) options.Path.Text = dialog.SelectedPath;
                }
            };
            primary = new PillButton(); primary.Bounds = new Rectangle(448, 500, 160, 46); primary.Click += PrimaryClick; right.Controls.Add(primary);
            secondary = new PillButton(); secondary.Primary = false; secondary.Bounds = new Rectangle(342, 500, 116, 46);
            // On the options step this goes back; on the welcome step it cancels by closing.
            secondary.Click += delegate { if (step == 1) ShowStep(0); else Close(); }; right.Controls.Add(secondary);
            // Handle exists by Load, so the DWM call goes here rather than in the constructor.
            Load += delegate { ApplyLanguage(); ShowStep(0); EnableRoundedCorners(); };
            // While working is true, every close path, including the close glyph, is cancelled, so
            // the window cannot be closed mid-install.
            FormClosing += (s, e) => { if (working) e.Cancel = true; };
        }

        void EnableRoundedCorners() {
            // The HRESULT is ignored and the catch covers a missing dwmapi.dll, so the form opens
            // either way.
            try { int pref = 2; DwmSetWindowAttribute(Handle, 33, ref pref, sizeof(int)); } catch { }
        }

        protected override CreateParams CreateParams {
            get { CreateParams cp = base.CreateParams; cp.ClassStyle |= 0x20000; return cp; } // CS_DROPSHADOW
        }

        /// <summary>只显示某一步的页面与按钮，不执行安装。</summary>
        public void Preview(int step) { ShowStep(step); }

        void ApplyLanguage() {
            Text = Localizer.S("安装 Norreria", "Install Norreria");
            topBar.Caption = Localizer.S("Norreria 安装", "Norreria Setup");
            sidebar.StepLabels = new[] { Localizer.S("开始安装", "Start"), Localizer.S("安装选项", "Options"), Localizer.S("正在安装", "Installing"), Localizer.S("完成", "Done") };
            welcome.ApplyLanguage(); options.ApplyLanguage(); progress.ApplyLanguage(); finish.ApplyLanguage();
            primary.Font = Theme.F(11.5f); secondary.Font = Theme.F(11.5f);
            UpdateButtons();
            Invalidate(true);
        }

        /// <summary>
        /// Step 2 needs no text because both buttons are hidden then. On step 3 only primary is
        /// visible.
        /// </summary>
        void UpdateButtons() {
            if (step == 0) { primary.Text = Localizer.S("下一步", "Next"); secondary.Text = Localizer.S("取消", "Cancel"); }
            else if (step == 1) { primary.Text = Localizer.S("安装", "Install"); secondary.Text = Localizer.S("上一步", "Back"); }
            else if (step == 3) primary.Text = Localizer.S("完成", "Finish");
        }

        void ShowStep(int value) {
            step = value;
            welcome.Visible = value == 0; options.Visible = value == 1; progress.Visible = value == 2; finish.Visible = value == 3;
            // Primary is hidden while installing. Secondary shows only on welcome and options.
            primary.Visible = value != 2; secondary.Visible = value < 2;
            sidebar.ActiveStep = value;
            UpdateButtons();
            right.Invalidate();
        }

        void PrimaryClick(object sender, EventArgs e) {
            if (step == 0) ShowStep(1);
            else if (step == 1) StartInstall();
            else if (step == 3) {
                // installed stays null unless the install succeeded. A launch failure is ignored
                // and the window closes anyway.
                if (installed != null && installed.LaunchAfter)
                    try { Process.Start(new ProcessStartInfo(Path.Combine(installed.TargetDir, "Norreria.exe")) { WorkingDirectory = installed.TargetDir }); } catch { }
                Close();
            }
        }

        void StartInstall() {
            // A whitespace-only path counts as empty. Other bad paths only surface as an install
            // error.
            string dir = options.Path.Text.Trim();
            if (dir.Length == 0) {
                options.ErrorLabel.Text = Localizer.S("请选择安装位置。", "Choose an install location.");
                options.ErrorLabel.Visible = true;
                return;
            }
            // The choices are copied into a snapshot here, so the worker thread never reads
            // controls from the UI thread.
            var opts = new InstallOptions();
            opts.TargetDir = dir; opts.DesktopShortcut = options.DesktopToggle.Checked; opts.LaunchAfter = options.LaunchToggle.Checked;
            // The language switch is locked because ProgressPage.ApplyLanguage resets the status
            // line to "Preparing to install", which would overwrite the live status until the next
            // report arrives.
            working = true; languageSwitch.Enabled = false;
            ShowStep(2);
            var worker = new Thread(() => InstallThread(opts)); worker.IsBackground = true; worker.Start();
        }

        void InstallThread(InstallOptions opts) {
            try {
                InstallEngine.Install(opts, (p, s, f) => {
                    // This callback runs on the worker thread. BeginInvoke queues the UI update
                    // without making the copy wait for it. A post that fails after the form is
                    // gone is swallowed.
                    if (IsDisposed) return;
                    try { BeginInvoke(new Action(() => progress.SetProgress(p, s, f))); } catch { }
                });
                // installed is assigned only here, which is what enables launch-after on the
                // Finish step.
                BeginInvoke(new Action(() => { working = false; installed = opts; languageSwitch.Enabled = true; ShowStep(3); }));
            } catch (Exception ex) {
                // On failure the wizard returns to the options step, so another location can be
                // chosen and the install retried. Files already written are left in place.
                BeginInvoke(new Action(() => {
                    working = false; languageSwitch.Enabled = true; ShowStep(1);
                    MessageBox.Show(this, Localizer.S("安装未完成：\r\n", "Setup did not finish:\r\n") + ex.Message,
                        Localizer.S("安装 Norreria", "Install Norreria"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }
        }
    }

    /// <summary>把内嵌的应用写入安装目录，并登记卸载信息与快捷方式。</summary>
    public static class InstallEngine {
        public static string DefaultInstallDir() { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Norreria"); }

        /// <summary>
        /// Progress runs 2 (close app), 5–84 (files), 88 (registry), 94 (shortcuts), 100. Any
        /// exception aborts the remaining steps and reaches the caller.
        /// </summary>
        public static void Install(InstallOptions opts, Action<int, string, string> report) {
            report(2, Localizer.S("正在关闭 Norreria", "Closing Norreria"), "");
            // The running app is closed before any file is overwritten, so its files are not in
            // use during the copy.
            SetupUtil.KillApp();
            Directory.CreateDirectory(opts.TargetDir);
            using (var zip = new ZipArchive(Assembly.GetExecutingAssembly().GetManifestResourceStream("payload.zip"))) {
                int done = 0;
                foreach (ZipArchiveEntry entry in zip.Entries) {
                    // The integer formula spreads the entries over 5–84%. With 40 entries the
                    // first reports 5, the 21st reports 5 + 80*20/40 = 45, and the last reports
                    // 83. An empty archive skips the loop, so nothing is divided by zero.
                    report(5 + 80 * done++ / zip.Entries.Count, Localizer.S("正在写入应用文件", "Writing application files"), entry.FullName);
                    string path = Path.Combine(opts.TargetDir, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // File.Create throws on a read-only file, so the attribute is cleared first.
                    if (File.Exists(path)) File.SetAttributes(path, FileAttributes.Normal);
                    // File.Create truncates an existing file. Files that are not in the payload
                    // are left untouched.
                    using (Stream from = entry.Open()) using (Stream to = File.Create(path)) from.CopyTo(to);
                }
            }
            report(88, Localizer.S("正在登记卸载信息", "Registering the uninstaller"), "");
            // The path is quoted because the install directory usually contains spaces.
            string uninstall = "\"" + Path.Combine(opts.TargetDir, "Uninstall.exe") + "\"";
            // The 64-bit view is named explicitly, so the uninstall entry lands in the same place
            // whatever the process bitness. Writing under LocalMachine needs administrator rights;
            // otherwise the exception reaches InstallThread's catch.
            using (RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (RegistryKey key = root.CreateSubKey(SetupUtil.UninstallKey)) {
                key.SetValue("DisplayName", "Norreria"); key.SetValue("DisplayVersion", BuildInfo.Version); key.SetValue("InstallLocation", opts.TargetDir);
                key.SetValue("UninstallString", uninstall); key.SetValue("QuietUninstallString", uninstall + " /S");
            }
            report(94, Localizer.S("正在创建快捷方式", "Creating shortcuts"), "");
            string exe = Path.Combine(opts.TargetDir, "Norreria.exe");
            // The Start menu shortcut is always created; the desktop one only when its toggle is
            // on.
            Shortcut(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), "Programs", "Norreria.lnk"), exe);
            if (opts.DesktopShortcut) Shortcut(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory), "Norreria.lnk"), exe);
            Localizer.SaveForInstall();
            report(100, Localizer.S("安装完成", "Setup complete"), "");
        }

        /// <summary>通过 Windows Shell (WScript.Shell) 创建 .lnk；没有 Shell 时跳过。</summary>
        static void Shortcut(string lnk, string target) {
            try {
                // The COM object is late-bound through the ProgID. Any failure is swallowed, so a
                // missing shortcut never fails the install.
                object shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
                object link = shell.GetType().InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { lnk });
                link.GetType().InvokeMember("TargetPath", BindingFlags.SetProperty, null, link, new object[] { target });
                link.GetType().InvokeMember("WorkingDirectory", BindingFlags.SetProperty, null, link, new object[] { Path.GetDirectoryName(target) });
                link.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, link, null);
            } catch { }
        }
    }
}
