using Microsoft.Win32;
using System.Diagnostics;

namespace EvnoLio
{
    /// <summary>What setup and the uninstaller both do to the machine outside the application folder.</summary>
    public static class SetupUtil
    {
        /// <summary>The entry that Windows' Apps &amp; features lists; setup writes it, the uninstaller removes it.</summary>
        public const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Norreria";

        /// <summary>Ends every running Norreria so that its files can be replaced or removed.</summary>
        public static void KillApp()
        {
            foreach (Process process in Process.GetProcessesByName("Norreria"))
            {
                try
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                catch { }
            }
        }

        /// <summary>Deletes the uninstall entry; projects, settings and Software\Norreria stay.</summary>
        public static void RemoveRegistry()
        {
            try
            {
                using (RegistryKey view = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    view.DeleteSubKeyTree(UninstallKey, false);
                }
            }
            catch { }
        }
    }
}
