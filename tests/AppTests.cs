/*
 * Each test starts from a cleared National Instruments key, writes only the entries it needs with
 * SetValue, puts copies of the printing program into fresh temporary folders with StandIn, and
 * then runs the launcher through Launch. Because the started program prints its own path and then
 * each argument on a line of its own, every test compares one array: the executable that was
 * chosen, followed by the arguments it got.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace NationalInstruments.InstrumentStudio.ApplicationLauncher.Tests
{
    /// <summary>
    /// Runs the built launcher as a process, with the registry that Mono keeps under MONO_REGISTRY_PATH,
    /// and reads what it printed, or what the InstrumentStudio stand-in that it started printed.
    /// </summary>
    public class AppTests
    {
        private const string NationalInstrumentsKey = @"SOFTWARE\National Instruments";
        private static readonly string BuildFolder = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Created once for the whole class and shared by every test, which is why the constructor
        /// has to clear the key again.
        /// </summary>
        private static readonly string RegistryFolder = NewFolder();

        public AppTests()
        {
            // Points this process's Registry.LocalMachine at the same folder that Launch hands to
            // the launcher, so values written here are the ones the launcher reads.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", RegistryFolder);
            // Passing false lets the call succeed when the key is missing, as it is on the first
            // run.
            Registry.LocalMachine.DeleteSubKeyTree(NationalInstrumentsKey, false);
        }

        [Fact]
        public void StartsNothingAndSaysWhyWithAnEmptyRegistry()
        {
            // A fresh empty folder serves as the registry, so the launcher finds no entries at
            // all.
            Assert.Equal(new[] { "Cannot start process because a file name has not been provided." }, Launch(NewFolder(), string.Empty));
        }

        [Fact]
        public void StartsTheNewestInstrumentStudioOnTheDriversInstrumentFamily()
        {
            AddInstrumentStudio("InstrumentStudio 2023", "23.5.0", StandIn("InstrumentStudio.exe"));
            var newest = StandIn("InstrumentStudio.exe");
            // Of the two versions, 23.5.0 and 24.1.0, the expected path is the one in the 2024
            // key; with no arguments given, the launcher adds the /instrument pair itself.
            AddInstrumentStudio("InstrumentStudio 2024", "24.1.0", newest);

            var expected = new[] { Path.Combine(newest, "InstrumentStudio.exe"), "/instrument", "NationalInstruments.InstrumentFramework.Vps" };
            Assert.Equal(expected, Launch(RegistryFolder, string.Empty));
        }

        [Fact]
        public void PassesItsArgumentsOnToInstrumentStudio()
        {
            var folder = StandIn("InstrumentStudio.exe");
            AddInstrumentStudio("InstrumentStudio 2023", "23.5.0", folder);

            var expected = new[] { Path.Combine(folder, "InstrumentStudio.exe"), "/session", "my session.sfp" };
            // The quotes keep "my session.sfp" together as one argument.
            Assert.Equal(expected, Launch(RegistryFolder, "/session \"my session.sfp\""));
        }

        [Fact]
        public void StartsTheLegacySoftFrontPanelWhenInstrumentStudioIsNotInstalled()
        {
            // The registered folder contains no InstrumentStudio.exe, so the launcher falls back
            // to LegacyPath.
            AddInstrumentStudio("InstrumentStudio 2023", "23.5.0", NewFolder());
            var legacy = StandIn("TELRAVIK-DCPower_Soft_Front_Panel.exe");
            SetValue(@"TELRAVIK-DCPower\SFP", "LegacyPath", legacy);

            var expected = new[] { Path.Combine(legacy, "TELRAVIK-DCPower_Soft_Front_Panel.exe"), "/session" };
            Assert.Equal(expected, Launch(RegistryFolder, "/session"));
        }

        private static void AddInstrumentStudio(string key, string version, string path)
        {
            SetValue($@"{key}\CurrentVersion", "Version", version);
            SetValue($@"{key}\CurrentVersion", "Path", path);
        }

        private static void SetValue(string key, string name, string value)
        {
            using (var registryKey = Registry.LocalMachine.CreateSubKey($@"{NationalInstrumentsKey}\{key}"))
            {
                registryKey.SetValue(name, value);
                registryKey.Flush(); // Mono writes a changed key to its files only seconds later otherwise.
            }
        }

        private static string StandIn(string fileName)
        {
            var folder = NewFolder();
            // Each call gets its own new folder, so two installs never share a path.
            File.Copy(Path.Combine(BuildFolder, "InstrumentStudio.exe"), Path.Combine(folder, fileName));
            return folder;
        }

        private static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

        /// <summary>
        /// Splitting on both '\r' and '\n' yields an empty piece for every CRLF pair, and
        /// RemoveEmptyEntries drops those pieces.
        /// </summary>
        private static string[] Launch(string registryFolder, string arguments)
        {
            var startInfo = new ProcessStartInfo(Path.Combine(BuildFolder, "TELRAVIK-DCPower_Soft_Front_Panel.exe"), arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            startInfo.EnvironmentVariables["MONO_REGISTRY_PATH"] = registryFolder;
            using (var launcher = Process.Start(startInfo))
            {
                // The stand-in inherits the launcher's standard output: reading it to its end waits for both.
                return launcher.StandardOutput.ReadToEnd().Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
    }
}
