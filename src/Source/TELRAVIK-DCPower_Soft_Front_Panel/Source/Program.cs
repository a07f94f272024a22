using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentStudio.ApplicationLauncher.Internal;

namespace NationalInstruments.InstrumentStudio.ApplicationLauncher
{
    /// <summary>
    /// This application is responsible for launching InstrumentStudio with the appropriate command line arguments to open a Soft Front Panel.
    /// </summary>
    public static class App
    {
        private const string InstrumentStudioExeName = "InstrumentStudio.exe";
        private const string InstrumentCommandLineArgument = "/instrument";

        private const string LegacyPathKey = "LegacyPath";

        private const string NationalInstrumentsRegistryKey = @"SOFTWARE\National Instruments";
        private const string InstrumentStudioRegistryKeyPrefix = "InstrumentStudio";
        private const string CurrentVersionKey = "CurrentVersion";
        private const string PathKey = "Path";
        private const string VersionKey = "Version";

        [STAThread]
        private static void Main()
        {
            // Converts the command-line array into a string, so we can propogate any command-line argument that were specified to our instrument driver.
            var argumentsToPass = ConvertCommandLineArray(Environment.GetCommandLineArgs());

            var instrumentStudioPath = string.Empty;
            if (TryGetInstrumentStudioPath(out instrumentStudioPath))
            {
                // If we find InstrumentStudio, start its SFP mode by using the /instrument command line argument to tell InstrumentStudio what to open.
                if (string.IsNullOrEmpty(argumentsToPass))
                {
                    // Default arguments are used only when the launcher got none; any arguments
                    // given are passed on instead of these.
                    argumentsToPass = $"{InstrumentCommandLineArgument} {SoftFrontPanelInformation.ProductFamily}";
                }
            }
            else
            {
                // If we can't find InstrumentStudio, check for the legacy SFP path that 22.x drivers will leave in the registry.
                instrumentStudioPath = GetLegacySfpPath();
            }

            var startProcess = new Process();
            try
            {
                startProcess.StartInfo.UseShellExecute = false;
                startProcess.StartInfo.FileName = instrumentStudioPath;
                startProcess.StartInfo.CreateNoWindow = true;
                startProcess.StartInfo.Arguments = argumentsToPass;
                startProcess.Start();
            }
            catch (Exception e)
            {
                // A launch error is only written to the console, and the launcher then exits.
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Will attempt to find the latest version of InstrumentStudio.
        /// </summary>
        /// <param name="instrumentStudioPath">The full path to InstrumentStudio.exe if this method returned true. Is String.Empty if this method returned false.</param>
        /// <returns>Returns true if it succeeds in finding the path, false if it fails.</returns>
        private static bool TryGetInstrumentStudioPath(out string instrumentStudioPath)
        {
            instrumentStudioPath = string.Empty;
            try
            {
                using (var nationalInstrumentsKey = Registry.LocalMachine.OpenSubKey(NationalInstrumentsRegistryKey))
                {
                    var latestVersion = new Version();
                    var latestPath = string.Empty;

                    // If the root key is absent this is null, and enumerating it throws into the
                    // catch, which returns false.
                    var instrumentStudioSubKeyNames = nationalInstrumentsKey?.GetSubKeyNames().Where(subkey => subkey.StartsWith(InstrumentStudioRegistryKeyPrefix, StringComparison.OrdinalIgnoreCase));
                    foreach (var subkey in instrumentStudioSubKeyNames)
                    {
                        var currentVersionKeyPath = Path.Combine(NationalInstrumentsRegistryKey, subkey, CurrentVersionKey);
                        using (var currentVersionKey = Registry.LocalMachine.OpenSubKey(currentVersionKeyPath))
                        {
                            var readVersion = currentVersionKey?.GetValue(VersionKey)?.ToString() ?? string.Empty;
                            if (!string.IsNullOrEmpty(readVersion))
                            {
                                // An unparsable version string throws here, which ends the whole
                                // search and returns false.
                                var version = new Version(readVersion);
                                // Versions compare numerically, so "10.1" beats "2.0". Strict
                                // comparison keeps the first key seen on a tie.
                                if (version > latestVersion)
                                {
                                    latestVersion = version;
                                    // The path comes from the same key as the highest version,
                                    // never from an older install.
                                    latestPath = currentVersionKey?.GetValue(PathKey)?.ToString();
                                }
                            }
                        }
                    }

                    if (latestVersion <= new Version("0.0.0.0") ||
                        string.IsNullOrEmpty(latestPath))
                    {
                        // Failed to find InstrumentStudio.
                        return false;
                    }

                    instrumentStudioPath = Path.Combine(latestPath, InstrumentStudioExeName);
                    // A registry entry whose executable is missing yields false, so the legacy
                    // path is tried.
                    return File.Exists(instrumentStudioPath);
                }
            }
            catch (Exception)
            {
                // Nothing to do if reading from the registry fails
            }

            return false;
        }

        private static string GetLegacySfpPath()
        {
            try
            {
                using (RegistryKey sfpKey = Registry.LocalMachine.OpenSubKey(SoftFrontPanelInformation.SfpRegistryKey))
                {
                    // The legacy SFP executable carries the same name as this application.
                    string sfpExecutableName = AppDomain.CurrentDomain.FriendlyName;

                    // A non-string LegacyPath value makes this cast throw, and the method returns
                    // null.
                    var instrumentDriverLegacyPath = (string)sfpKey?.GetValue(LegacyPathKey);
                    if (instrumentDriverLegacyPath != null)
                    {
                        return Path.Combine(instrumentDriverLegacyPath, sfpExecutableName);
                    }
                }
            }
            catch (Exception)
            {
                // Nothing to do if reading from the registry fails
            }

            return null;
        }

        private static string ConvertCommandLineArray(string[] commandLineArray)
        {
            //Start at index 1 given that we don't need the executable path in the return string
            string returnString = string.Empty;
            for (int i = 1; i < commandLineArray.Length; i++)
            {
                string argument = commandLineArray[i];
                if (argument.Contains(" "))
                {
                    // Arguments containing spaces are quoted so they stay single arguments. For
                    // example, app.exe, "a b" and c become "a b" c.
                    returnString += $"\"{argument}\" ";
                }
                else
                {
                    returnString += $"{argument} ";
                }
            }
            return returnString.Trim();
        }
    }
}
