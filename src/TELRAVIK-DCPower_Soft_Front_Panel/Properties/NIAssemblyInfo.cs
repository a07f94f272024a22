namespace NationalInstruments.Internal
{
    internal class NIAssemblyInfo
    {
        public const string Version = "23.0.0.0";
        public const string ReadableFileVersion = "23.5.0f950";
        public const string FileVersion = "23.5.0.50102";
        public const string ProductVersion = "2023 Q3";
        public const int FileBuildYear = 2023;
    }
}
