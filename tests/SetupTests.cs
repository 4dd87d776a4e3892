extern alias setup;

using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using setup::EvnoLio;
using Xunit;

public class SetupTests
{
    /// <summary>
    /// The setup assembly itself, which Ui.Run starts under mono as a separate process.
    /// </summary>
    static readonly string SetupExe = typeof(Program).Assembly.Location;

    [Fact]
    public void SilentInstallIsRemovedByTheInstalledUninstaller()
    {
        string dir = Path.Combine(Ui.TempDir(), "Norreria");
        Assert.Equal(0, Ui.Run(SetupExe, "/S --dir=\"" + dir + "\""));

        string uninstaller = Path.Combine(dir, "Uninstall.exe");
        Assert.True(File.Exists(Path.Combine(dir, "Norreria.exe")));
        using (RegistryKey entry = Ui.UninstallEntry())
        {
            Assert.Equal(dir, entry.GetValue("InstallLocation"));
            Assert.Equal("\"" + uninstaller + "\" /S", entry.GetValue("QuietUninstallString"));
        }

        Assert.Equal(0, Ui.Run(uninstaller, "/S"));
        // Everything installed is gone and only the uninstaller remains, as it keeps itself.
        Assert.Equal(new[] { uninstaller }, Directory.GetFileSystemEntries(dir));
        Assert.Null(Ui.UninstallEntry());
    }

    [Fact]
    public void SilentInstallExitsWithOneWhenTheTargetCannotBeWritten()
    {
        string file = Path.Combine(Ui.TempDir(), "file");
        File.WriteAllText(file, "not a folder");
        // The target lies under a file, so the folder cannot be created. This case uses the /D=
        // form of the location, not --dir=.
        Assert.Equal(1, Ui.Run(SetupExe, "/S \"/D=" + Path.Combine(file, "Norreria") + "\""));
    }

    [Fact]
    public void TheWizardInstallsIntoTheTypedLocationAndReachesFinish()
    {
        string dir = Path.Combine(Ui.TempDir(), "Norreria");
        using (InstallerForm form = new InstallerForm(null))
        {
            form.Show();
            PillButton primary = Ui.Find<PillButton>(form, b => b.Primary);
            OptionsPage options = Ui.Find<OptionsPage>(form);
            Ui.Click(primary);
            Assert.True(options.Visible);

            // An empty location shows the error and installs nothing.
            options.Path.Text = " ";
            Ui.Click(primary);
            Assert.True(options.ErrorLabel.Visible);
            Assert.True(options.Visible);

            options.Path.Text = dir;
            Ui.Click(options.LaunchToggle);
            Ui.Click(primary);
            Ui.Until(() => Ui.Find<FinishPage>(form).Visible);

            Assert.True(File.Exists(Path.Combine(dir, "Norreria.exe")));
            Assert.True(File.Exists(Path.Combine(dir, "Uninstall.exe")));
            // The language is read from the 64-bit LocalMachine view.
            using (RegistryKey view = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (RegistryKey saved = view.OpenSubKey(@"Software\Norreria"))
                Assert.Equal(Localizer.Code, saved.GetValue("Language"));
            // On the finish page the primary button closes the form, which disposes it.
            Ui.Click(primary);
            Assert.True(form.IsDisposed);
        }
    }

    [Fact]
    public void TheLanguageSwitchFlipsThePages()
    {
        using (InstallerForm form = new InstallerForm(null))
        {
            form.Show();
            bool zh = Localizer.IsZh;
            Ui.Click(Ui.Find<LanguageSwitch>(form));

            Assert.Equal(zh ? "Browse…" : "浏览…", Ui.Find<OptionsPage>(form).Browse.Text);
            Assert.Equal(zh ? "Next" : "下一步", Ui.Find<PillButton>(form, b => b.Primary).Text);
            Assert.Equal(zh ? "Brief to sign-off" : "从需求到验收", Ui.Find<FeatureCard>(form).Title);
            // Switching back restores the shared Localizer state for later tests.
            Ui.Click(Ui.Find<LanguageSwitch>(form));
        }
    }

    [Fact]
    public void PreviewTwoOpensTheInstallingPage()
    {
        bool installing = false;
        // Program.Main blocks in the message loop until the form closes. The timer runs on that
        // loop, stops so it fires only once, checks the page and closes the form so Main can
        // return.
        Timer timer = new Timer { Interval = 300 };
        timer.Tick += delegate
        {
            timer.Stop();
            InstallerForm form = Application.OpenForms.OfType<InstallerForm>().Single();
            installing = Ui.Find<ProgressPage>(form).Visible && !Ui.Find<WelcomePage>(form).Visible;
            form.Close();
        };
        timer.Start();
        Program.Main(new[] { "--preview=2" });
        Assert.True(installing);
    }
}
