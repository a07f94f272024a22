using NationalInstruments.InstrumentFramework;

namespace NationalInstruments.InstrumentStudio.ApplicationLauncher.Internal
{
    internal static class SoftFrontPanelInformation
    {
        /// <summary>
        /// The product family used in InstrumentStudio's Instrument List and Virtual Panel.
        /// </summary>
        public const string ProductFamily = UnlocalizedInstrumentNames.Vps;

        /// <summary>
        /// Opened under HKEY_LOCAL_MACHINE; its LegacyPath value names the folder holding the
        /// legacy executable.
        /// </summary>
        public const string SfpRegistryKey = @"SOFTWARE\National Instruments\TELRAVIK-DCPower\SFP";
    }
}
