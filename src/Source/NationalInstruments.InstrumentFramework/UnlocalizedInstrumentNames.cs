namespace NationalInstruments.InstrumentFramework
{
    /// <summary>
    /// This class holds unlocalized instrument family names for all driver families that support InstrumentStudio upgrade to Soft Front Panel.
    /// These constants are referenced in various driver metadata XML files, and cannot be changed for backwards compatibility reasons.
    /// </summary>
    internal static class UnlocalizedInstrumentNames
    {
        /// <summary>
        /// Metadata files and the launcher's /instrument argument carry these string values, so a
        /// field may be renamed but each value must stay exactly as written.
        /// </summary>
        public const string Dmm = "NationalInstruments.InstrumentFramework.Dmm";

        public const string Fgen = "NationalInstruments.InstrumentFramework.Fgen";

        public const string RFSigAn = "NationalInstruments.InstrumentFramework.RFSigAn";

        public const string RFSigGen = "NationalInstruments.InstrumentFramework.RFSigGen";

        public const string Scope = "NationalInstruments.InstrumentFramework.Scope";

        public const string Vps = "NationalInstruments.InstrumentFramework.Vps";

        public const string RmxPS = "NationalInstruments.InstrumentFramework.RmxPS";

        public const string RmxEload = "NationalInstruments.InstrumentFramework.RmxEload";
    }
}
