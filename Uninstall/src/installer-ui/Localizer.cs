using Microsoft.Win32;
using System;
using System.Globalization;

namespace EvnoLio
{
    /// <summary>
    /// Two-language support (简体中文 / English) for the graphical installer and
    /// uninstaller.  The choice is remembered across runs — under
    /// HKEY_CURRENT_USER for the setup itself, and under HKEY_LOCAL_MACHINE once
    /// the installer saves it for the installed application.
    /// </summary>
    public static class Localizer
    {
        private const string NorreriaKey = @"Software\Norreria";
        private static bool? current;

        /// <summary>True when the active language is simplified Chinese.</summary>
        public static bool IsZh
        {
            get
            {
                if (current == null) current = Detect();
                return current.Value;
            }
        }

        /// <summary>The language identifier as recorded between processes: "zh" or "en".</summary>
        public static string Code
        {
            get { return IsZh ? "zh" : "en"; }
        }

        /// <summary>Picks the provided string for the active language.</summary>
        public static string S(string zh, string en)
        {
            return IsZh ? zh : en;
        }

        /// <summary>Reads the saved choice if one has not been loaded yet.</summary>
        public static void Init()
        {
            if (current == null) current = Detect();
        }

        /// <summary>Switches between the two languages and remembers the new choice.</summary>
        public static void Toggle()
        {
            Set(!IsZh);
        }

        /// <summary>Sets and remembers an explicit language.</summary>
        public static void Set(bool zh)
        {
            // The in-memory choice changes before the write, so a failed registry write still
            // switches this run; it just is not remembered.
            current = zh;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(NorreriaKey))
                {
                    if (key != null) key.SetValue("SetupLanguage", Code);
                }
            }
            catch { }
        }

        /// <summary>
        /// Copies the chosen language into the machine-wide location so that every
        /// user of this machine sees the right language.
        /// </summary>
        public static void SaveForInstall()
        {
            try
            {
                // Writing under HKEY_LOCAL_MACHINE needs elevation; any failure is swallowed,
                // leaving only the per-user choice.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                    .CreateSubKey(NorreriaKey))
                {
                    if (key != null) key.SetValue("Language", Code);
                }
            }
            catch { }
        }

        /// <summary>Reads the language an earlier setup run left behind.</summary>
        private static bool Detect()
        {
            // Order matters: this setup's own per-user choice wins over the language saved for the
            // installed application, and both win over the UI culture.
            string saved = ReadValue(RegistryHive.CurrentUser, "SetupLanguage");
            if (saved == null) saved = ReadValue(RegistryHive.LocalMachine, "Language");
            // A saved value that starts with neither "zh" nor "en" is ignored, and detection falls
            // through to the UI culture.
            if (saved != null)
            {
                if (saved.StartsWith("zh", StringComparison.OrdinalIgnoreCase)) return true;
                if (saved.StartsWith("en", StringComparison.OrdinalIgnoreCase)) return false;
            }
            try
            {
                string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                return string.Equals(code, "zh", StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                // If the culture cannot be read, Chinese is the default.
                return true;
            }
        }

        /// <summary>Reads one string value out of Software\Norreria.</summary>
        private static string ReadValue(RegistryHive hive, string name)
        {
            try
            {
                // The 64-bit view is used for both reads and writes, so a 32-bit process reads the
                // same key that SaveForInstall wrote.
                using (RegistryKey view = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
                using (RegistryKey key = view.OpenSubKey(NorreriaKey))
                {
                    if (key == null) return null;
                    object value = key.GetValue(name);
                    // Non-string registry values are turned into text, so the prefix checks in
                    // Detect still apply.
                    return value == null ? null : Convert.ToString(value);
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
