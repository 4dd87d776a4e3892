/*
 * Runs an installer: it stops on 32-bit Windows, reads command-line switches, then either installs
 * silently and exits with a status code or opens the installer window. In silent mode the install
 * goes to the given or default folder with a desktop shortcut, and can start the installed program
 * afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace EvnoLio
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Localizer.Init();
            if (!Environment.Is64BitOperatingSystem)
            {
                // Localizer.Init must run first, because this message is picked from its Chinese
                // and English texts.
                MessageBox.Show(Localizer.S("Norreria 需要 64 位 Windows 10 或更高版本。",
                    "Norreria requires 64-bit Windows 10 or later."),
                    Localizer.S("Norreria 安装", "EvnoLio"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            bool silent = false, relaunch = false;
            string targetDir = null;
            int preview = -1;
            // Switches match without regard to case. If both /D= and --dir= are given, the later
            // one wins, and quotes around the path are removed.
            foreach (string a in args)
            {
                if (string.Equals(a, "/S", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(a, "--silent", StringComparison.OrdinalIgnoreCase)) silent = true;
                if (string.Equals(a, "--relaunch", StringComparison.OrdinalIgnoreCase)) relaunch = true;
                if (a.StartsWith("/D=", StringComparison.OrdinalIgnoreCase))
                    targetDir = a.Substring(3).Trim('"');
                if (a.StartsWith("--dir=", StringComparison.OrdinalIgnoreCase))
                    targetDir = a.Substring(6).Trim('"');
                if (a.StartsWith("--preview=", StringComparison.OrdinalIgnoreCase))
                    try { preview = int.Parse(a.Substring(10)); } catch { }
            }

            if (silent)
            {
                var opts = new InstallOptions();
                opts.TargetDir = string.IsNullOrEmpty(targetDir) ? InstallEngine.DefaultInstallDir() : targetDir;
                opts.DesktopShortcut = true;
                opts.LaunchAfter = relaunch;
                try
                {
                    // Silent mode shows no progress, so the callback ignores every update.
                    InstallEngine.Install(opts, (p, s, f) => { });
                    if (relaunch)
                    {
                        string exe = Path.Combine(opts.TargetDir, "Norreria.exe");
                        if (File.Exists(exe)) Process.Start(new ProcessStartInfo(exe) { WorkingDirectory = Path.GetDirectoryName(exe) });
                    }
                }
                catch { Environment.Exit(1); }
                Environment.Exit(0);
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var form = new InstallerForm(targetDir);
            if (preview >= 0 && preview <= 3)
                form.Shown += delegate { form.Preview(preview); };
            Application.Run(form);
        }
    }
}
