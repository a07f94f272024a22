using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace NationalInstruments.InstrumentStudio.ApplicationLauncher.Tests
{
    /// <summary>
    /// Runs the built launcher as a process, with the registry that Mono keeps under MONO_REGISTRY_PATH,
    /// and reads what it printed.
    /// </summary>
    public class AppTests
    {
        private static readonly string BuildFolder = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void StartsNothingAndSaysWhyWithAnEmptyRegistry()
        {
            Assert.Equal(new[] { "Cannot start process because a file name has not been provided." }, Launch(NewFolder(), string.Empty));
        }

        private static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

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
                return launcher.StandardOutput.ReadToEnd().Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
    }
}
