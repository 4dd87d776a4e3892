extern alias uninstall;

using System.IO;
using Microsoft.Win32;
using uninstall::EvnoLio;
using Xunit;

public class UninstallTests
{
    /// <summary>A folder as setup leaves it: Norreria.exe (when asked), a file, a subfolder, and Uninstall.exe.</summary>
    static string LayOut(bool withApp)
    {
        string dir = Ui.TempDir();
        if (withApp) File.WriteAllText(Path.Combine(dir, "Norreria.exe"), "app");
        File.WriteAllText(Path.Combine(dir, "app.config"), "settings");
        Directory.CreateDirectory(Path.Combine(dir, "lib"));
        File.WriteAllText(Path.Combine(dir, "lib", "part.dll"), "part");
        // The uninstaller assembly itself is copied in, so it runs from the laid-out folder.
        File.Copy(typeof(UninstallProgram).Assembly.Location, Path.Combine(dir, "Uninstall.exe"));
        return dir;
    }

    [Fact]
    public void SilentUninstallRemovesTheAppAndItsEntryButKeepsItself()
    {
        string dir = LayOut(true);
        // The entry is created first so the test can see the uninstaller delete it.
        using (RegistryKey view = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
        using (RegistryKey entry = view.CreateSubKey(SetupUtil.UninstallKey))
            entry.SetValue("DisplayName", "Norreria");

        Assert.Equal(0, Ui.Run(Path.Combine(dir, "Uninstall.exe"), "/S"));

        Assert.Equal(new[] { Path.Combine(dir, "Uninstall.exe") }, Directory.GetFileSystemEntries(dir));
        Assert.Null(Ui.UninstallEntry());
    }

    [Fact]
    public void AFolderWithoutNorreriaIsLeftAlone()
    {
        string dir = LayOut(false);
        // Without Norreria.exe nothing is removed, yet the exit code is still 0. This case uses
        // the --silent spelling.
        Assert.Equal(0, Ui.Run(Path.Combine(dir, "Uninstall.exe"), "--silent"));
        Assert.True(File.Exists(Path.Combine(dir, "lib", "part.dll")));
        Assert.True(File.Exists(Path.Combine(dir, "app.config")));
    }

    [Fact]
    public void TheWindowRemovesTheFolderAndReachesDone()
    {
        string dir = LayOut(true);
        using (UninstallForm form = new UninstallForm())
        {
            // The window removes the folder it was started from; here, the one laid out above.
            typeof(UninstallForm).GetField("dir", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(form, dir);
            form.Show();
            PillButton primary = Ui.Find<PillButton>(form, b => b.Primary);
            Ui.Click(primary);
            Ui.Until(() => Ui.Find<SidebarPanel>(form).ActiveStep == 2);

            Assert.False(File.Exists(Path.Combine(dir, "Norreria.exe")));
            Assert.False(Directory.Exists(Path.Combine(dir, "lib")));
            // The expected text follows whichever language Localizer currently has.
            Assert.Equal(Localizer.S("完成", "Finish"), primary.Text);
            Ui.Click(primary);
            Assert.True(form.IsDisposed);
        }
    }

    [Fact]
    public void TheLanguageSwitchFlipsTheWindowAndIsRemembered()
    {
        using (UninstallForm form = new UninstallForm())
        {
            form.Show();
            bool zh = Localizer.IsZh;
            LanguageSwitch languageSwitch = Ui.Find<LanguageSwitch>(form);
            Ui.Click(languageSwitch);

            Assert.Equal(zh ? "Uninstall Norreria" : "卸载 Norreria", form.Text);
            Assert.Equal(zh ? "Cancel" : "取消", Ui.Find<PillButton>(form, b => !b.Primary).Text);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Norreria"))
                Assert.Equal(zh ? "en" : "zh", key.GetValue("SetupLanguage"));

            // While it is disabled (during the removal) a click changes nothing.
            languageSwitch.Enabled = false;
            // Ui.Click bypasses Enabled, so only the switch's own check can ignore this click.
            Ui.Click(languageSwitch);
            // The language is still the one set by the first click.
            Assert.Equal(!zh, Localizer.IsZh);
            languageSwitch.Enabled = true;
            // Switching back restores the language for later tests.
            Ui.Click(languageSwitch);
        }
    }
}
