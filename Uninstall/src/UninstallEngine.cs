/*
 * Removes an installed Norreria copy and reports a percent and a message through a callback. It
 * clears shortcuts and registry entries first, then each file under the install directory, then
 * empty directories. The running executable survives that pass, and StartCleanup deletes the
 * directory after this process exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace EvnoLio
{
    public static class UninstallEngine
    {
        /// <summary>
        /// Returns false, deleting no files, when the directory or its Norreria.exe is missing;
        /// otherwise true, even if some deletions failed.
        /// </summary>
        public static bool Uninstall(string dir, Action<int, string> report)
        {
            report(3, Localizer.S("正在关闭 Norreria", "Closing Norreria"));
            SetupUtil.KillApp();
            report(8, Localizer.S("正在移除快捷方式", "Removing shortcuts"));
            TryDelete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory), "Norreria.lnk"));
            TryDelete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), "Programs", "Norreria.lnk"));

            report(14, Localizer.S("正在清理注册信息", "Cleaning registry entries"));
            SetupUtil.RemoveRegistry();

            if (!Directory.Exists(dir)) { report(100, Localizer.S("应用已经移除", "Application files removed")); return false; }
            if (!File.Exists(Path.Combine(dir, "Norreria.exe"))) { report(100, Localizer.S("应用已经移除", "Application files removed")); return false; }
            string self = Path.GetFullPath(Application.ExecutablePath);
            string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
            int total = files.Length; if (total < 1) total = 1;
            int idx = 0;
            foreach (string f in files)
            {
                idx++;
                // The running executable stays locked while this process runs, so it is skipped.
                if (string.Equals(Path.GetFullPath(f), self, StringComparison.OrdinalIgnoreCase)) continue;
                try { File.SetAttributes(f, FileAttributes.Normal); File.Delete(f); } catch { }
                // Progress runs from 16 to 86: with 10 files, idx 5 gives 16 + 350/10 = 51, which
                // is reported since 51 % 3 == 0.
                int percent = 16 + (int)(70L * idx / total);
                if (percent % 3 == 0) report(percent, Localizer.S("正在移除 ", "Removing ") + Path.GetFileName(f));
            }
            report(90, Localizer.S("正在清理目录", "Cleaning directories"));
            foreach (string d in Directory.GetDirectories(dir, "*", SearchOption.AllDirectories))
            {
                // A non-recursive delete removes only directories that are already empty, and any
                // failure is ignored.
                try { Directory.Delete(d, false); } catch { }
            }
            report(100, Localizer.S("卸载完成", "Uninstall complete"));
            return true;
        }

        static void TryDelete(string path)
        {
            try { if (File.Exists(path)) File.Delete(path); } catch { }
        }

        public static void StartCleanup(string dir)
        {
            try
            {
                // Three pings wait about two seconds so this process can exit before rd removes
                // the directory along with its executable.
                string args = "/c ping 127.0.0.1 -n 3 >nul & rd /s /q \"%NORRERIA_CLEANUP_DIR%\"";
                var psi = new ProcessStartInfo("cmd.exe", args);
                psi.CreateNoWindow = true; psi.UseShellExecute = false; psi.WindowStyle = ProcessWindowStyle.Hidden;
                // The path arrives through an environment variable with quotes stripped, so it
                // cannot close the quoted rd argument.
                psi.EnvironmentVariables["NORRERIA_CLEANUP_DIR"] = dir.Replace("\"", "");
                Process.Start(psi);
            }
            catch { }
        }
    }
}
