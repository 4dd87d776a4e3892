extern alias uninstall;

using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the tests do as a user would: run a program, click, wait for the window.</summary>
static class Ui
{
    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "norreria-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Runs an exe as `mono exe args` and returns its exit code.</summary>
    public static int Run(string exe, string args)
    {
        // The exe path is quoted so a path with spaces stays one argument to mono.
        using (Process process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false }))
        {
            // A hung process fails the test after 60 seconds instead of blocking the run.
            Assert.True(process.WaitForExit(60000), exe + " did not end");
            return process.ExitCode;
        }
    }

    public static RegistryKey UninstallEntry()
    {
        // The subkey stays usable after the view is disposed, and the caller disposes it. This
        // gives null when the entry is absent.
        using (RegistryKey view = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            return view.OpenSubKey(uninstall::EvnoLio.SetupUtil.UninstallKey);
    }

    public static void Click(Control control)
    {
        // Calling OnClick raises Click even on a disabled control, which a real mouse click would
        // not.
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
    }

    /// <summary>
    /// This is a depth-first search that returns the first match in Controls order, or null.
    /// </summary>
    public static T Find<T>(Control root, Func<T, bool> match = null) where T : Control
    {
        foreach (Control child in root.Controls)
        {
            T found = child as T;
            if (found != null && (match == null || match(found))) return found;
            found = Find(child, match);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>Runs the window's messages until the condition holds.</summary>
    public static void Until(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "the window did not get there");
            // Pumping messages lets work posted back to the UI thread complete.
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }
}
