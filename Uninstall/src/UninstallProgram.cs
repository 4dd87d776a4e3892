/*
 * Any --silent or /S argument, case-insensitive, runs the uninstall on the executable's own
 * directory with no progress output and no window; otherwise UninstallForm is shown. Silent mode
 * exits with code 1 if the uninstall throws and 0 otherwise, and starts the delayed cleanup only
 * when files were removed.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EvnoLio
{
    public static class UninstallProgram
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Localizer.Init();
            bool silent = false;
            foreach (string a in args)
            {
                if (string.Equals(a, "--silent", StringComparison.OrdinalIgnoreCase) || string.Equals(a, "/S", StringComparison.OrdinalIgnoreCase)) silent = true;
            }
            string dir = Path.GetDirectoryName(Application.ExecutablePath);
            if (silent)
            {
                bool removed = false;
                try { removed = UninstallEngine.Uninstall(dir, (p, s) => { }); } catch { Environment.Exit(1); }
                if (removed) UninstallEngine.StartCleanup(dir);
                Environment.Exit(0);
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new UninstallForm());
        }
    }
}
